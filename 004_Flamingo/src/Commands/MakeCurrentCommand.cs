/*
 * Makes Flamingo the current render plug-in and reports whether it was already current, has just
 * become current, or could not be set.
 */
using Flamingo.Render;
using Rhino;
using Rhino.Commands;
using Rhino.Render;
using Rhino.UI;
using System.Runtime.InteropServices;

namespace Flamingo.Commands
{
	[Guid("16a1e014-478c-4668-b965-5e041ce63e7a")]
	public class MakeCurrentCommand : FlamingoCommand
	{
		public MakeCurrentCommand() : base(false, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static MakeCurrentCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoMakeCurrent");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			if (FlamingonXtPlugIn.IsCurrentRenderPlugIn)
			{
				RhinoApp.WriteLine(Localization.LocalizeString("Flamingo was already the current render plug-in", this, 254));
				// Returns Nothing rather than Success when no change was needed.
				return Result.Nothing;
			}
			Utilities.SetDefaultRenderPlugIn(FlamingoIds.PlugIn);
			// The check is repeated after setting, because the call itself returns nothing that
			// shows whether it worked.
			if (FlamingonXtPlugIn.IsCurrentRenderPlugIn)
			{
				RhinoApp.WriteLine(Localization.LocalizeString("Flamingo is now the current render plug-in", this, 255));
				return Result.Success;
			}
			RhinoApp.WriteLine(Localization.LocalizeString("Unable to set Flamingo as the current render plug-in", this, 256));
			return Result.Failure;
		}
	}
}
