using System.Runtime.InteropServices;
using Flamingo.Geometry;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.UI;

namespace Flamingo.Commands
{
	[Guid("9b65ee84-b9da-4266-ae05-273d4fd6525e")]
	public class ImageEditorCommand : FlamingoCommand
	{
		public ImageEditorCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static ImageEditorCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoImageEditor");
		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			var rc = Runtime.RunImageEditor(mode, true, string.Empty);
			// Both success results (file modified or not) count as success, so an editor closed
			// without changes does not fail the command.
			return rc <= Runtime.RunEditorSuccess.SuccessFileNotModified ? Result.Success : Result.Failure;
		}
	}
}
