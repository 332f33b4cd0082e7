using Rhino;
using Rhino.Commands;
using Rhino.UI;
using System.Runtime.InteropServices;

namespace Flamingo.Commands
{
	[Guid("c68ac6d7-b27f-48fa-a72b-4785e8269d6d")]
	public class HelpCommand : FlamingoCommand
	{
		public HelpCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static HelpCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoHelp");

		/// <summary>
		/// Opens help for this command and always reports success whatever the help call does.
		/// </summary>
		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			OnHelp();
			return Result.Success;
		}
	}
}
