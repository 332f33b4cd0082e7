/*
 * Registers the about command, which initializes an About view model and shows it as a modal
 * dialog, always reporting success. Each construction overwrites Instance with the newest command
 * object.
 */
using Rhino;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.Commands
{
  [System.Runtime.InteropServices.Guid("19ffcd14-7329-4c73-91e2-c1b272f559c1")]
  public class AboutCommand : FlamingoCommand
  {
    public AboutCommand()
      : base(true, true)
    {
      Instance = this;
    }

    public static AboutCommand Instance { get; private set; }

    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoAbout"); }
    }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      var about = new ViewModels.About();
      about.Initialize();
      about.ShowDialog("About");
      return Result.Success;
    }
  }
}
