using System;
using System.Runtime.InteropServices;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.UI;
using Flamingo.Windows.UserControls.Render;
using Rhino.Display;

namespace Flamingo.Commands
{
	[Guid("e8497f1f-0a0a-438d-a090-6110affd5b37")]
	public class FlamingoRtCommand : FlamingoCommand
	{
		public FlamingoRtCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static FlamingoRtCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoRT");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			RhinoView the_view;
			var rc = RhinoGet.GetView(Localization.LocalizeString("Select View", this, 38), out the_view);
			if (rc != Result.Success)
				return rc;

			// The panel is looked up by the type GUID of the panel class, so the open and the
			// lookup refer to the same panel.
			var panelType = typeof(RealTimePanel);
			Panels.OpenPanel(panelType.GUID);
			if (null == Panels.GetPanel(panelType.GUID, doc.RuntimeSerialNumber))
			{
				RhinoApp.WriteLine(Localization.LocalizeString("Unable to open the RT display panel.", 222));
				return Result.Failure;
			}

			// Ensure Realtime Previewer knows about the new or changed document:
			Flamingo.Render.Realtime.Previewer.SetView(FlamingoDoc.RhinoDocRuntimeSerialNumber(doc), the_view);
			
			Flamingo.Render.Realtime.Previewer.Start();
			return Result.Success;
		}
	}
}
