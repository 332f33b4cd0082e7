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
	[Guid("8e1a976d-e88b-418f-a96f-8907b9dc6714")]
	public class PlantEditorCommand : FlamingoCommand
	{
		public PlantEditorCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static PlantEditorCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoPlantEditor");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			var rc = Plant.PlantEditor(mode, false, string.Empty);
			// Both success results (file modified or not) count as success, so closing the editor
			// without changes does not fail the command.
			return rc <= Runtime.RunEditorSuccess.SuccessFileNotModified ? Result.Success : Result.Failure;
		}
	}
}
