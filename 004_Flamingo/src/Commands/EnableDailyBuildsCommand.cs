/*
 * Flips a daily-builds flag on the toolkit's update service and prints the new state to the
 * command line. The command fails without changing anything when no update service is present, and
 * otherwise always succeeds.
 */
using System;

using Rhino;
using Rhino.UI;
using Rhino.Commands;
using Rhino.FileIO;
using Rhino.Input;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Render;

using Flamingo;
using Flamingo.UI;

namespace Flamingo.Commands
{
  /// <summary>
  /// Toggles whether daily builds are offered by the update service
  /// </summary>
  [System.Runtime.InteropServices.Guid("1016aed4-515e-4873-8800-aa51e29d72a4")]
  [Rhino.Commands.CommandStyle(Rhino.Commands.Style.ScriptRunner)]
  public class EnableDailyBuildsCommand : FlamingoCommand
  {
    public EnableDailyBuildsCommand()
      : base(true, true)
    {
    }

    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoEnableDailyBuilds"); }
    }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      if (null == Flamingo.Toolkit.UpdateService)
      {
        return Rhino.Commands.Result.Failure;
      }
      // Each run inverts the current value, so running it twice restores the original setting.
      Flamingo.Toolkit.UpdateService.DailyBuildsEnabled = !Flamingo.Toolkit.UpdateService.DailyBuildsEnabled;
      // The message is chosen from the flag as read back after the change.
      if (Flamingo.Toolkit.UpdateService.DailyBuildsEnabled)
        RhinoApp.WriteLine(LOC.STR("Flamingo nXt daily builds are enabled."));
      else
        RhinoApp.WriteLine(LOC.STR("Flamingo nXt daily builds are disabled."));
      return Rhino.Commands.Result.Success;
    }
  }
}
