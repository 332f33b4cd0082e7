/*
 * Runs the update-check command by initializing an update view model with the toolkit's update
 * service and showing it modally. The command reports success whatever the dialog's outcome.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.Commands
{
  [System.Runtime.InteropServices.Guid("3fa382bd-c632-47fb-ad3c-5b36e2559e35")]
  public class CheckForUpdatesCommand : FlamingoCommand
  {
    public CheckForUpdatesCommand()
      : base(true, true)
    {
      // Instance holds the most recently constructed command object.
      Instance = this;
    }

    public static CheckForUpdatesCommand Instance { get; private set; }

    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoCheckForUpdates"); }
    }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      var check_for_updates = new ViewModels.CheckForUpdates();
      check_for_updates.Initialize(Toolkit.UpdateService);
      check_for_updates.ShowDialog("CheckForUpdates");
      return Result.Success;
    }
  }
}
