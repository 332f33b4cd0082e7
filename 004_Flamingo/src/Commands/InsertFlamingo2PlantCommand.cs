using System;
using Rhino;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.FileIO;
using Rhino.Render;
using Rhino.Collections;
using Rhino.UI;
using Rhino.DocObjects;
using Rhino.Geometry;
using Flamingo.Geometry;
using System.Runtime.InteropServices;

namespace Flamingo.Commands
{
	[Guid("3457338e-b797-4976-b84e-53457cf01088")]
	public class InsertFlamingo2PlantCommand : FlamingoCommand
	{
		public InsertFlamingo2PlantCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static InsertFlamingo2PlantCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoInsertFlamingo2Plant");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			// Hands the run to the shared placeholder, which chooses the result.
			return UnderConstruction.RunCommand(this, doc, mode);
		}
	}
}
