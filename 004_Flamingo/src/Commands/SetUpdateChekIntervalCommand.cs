using System;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.UI;

namespace Flamingo.Commands
{
  /// <summary>
  /// Set the Flamingo update check interval.
  /// </summary>
  [CommandStyle(Style.Hidden)]
  [System.Runtime.InteropServices.Guid("237165be-163b-4135-8a5e-1f99d551d8a2")]
  public class SetUpdateChekIntervalCommand : FlamingoCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public SetUpdateChekIntervalCommand()
      : base(true, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static SetUpdateChekIntervalCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoSetUpdateCheckInterval"); }
    }

    /// <summary>
    /// runs the command
    /// </summary>
    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      // Without an update service there is no interval to read or set.
      if (null == Toolkit.UpdateService)
      {
        return Result.Failure;
      }

      TimeSpan current = Toolkit.UpdateService.CacheExpirationTime;

      // Only the hour, minute and second parts are offered, so days in the current interval are
      // dropped from the defaults.
      int hours = current.Hours;
      int minutes = current.Minutes;
      int seconds = current.Seconds;

      // prompt for any hours
      Result rc = RhinoGet.GetInteger(Localization.LocalizeString("Hours", 293), true, ref hours, 0, 10);
      if (rc != Result.Success)
      {
        return rc;
      }

      // prompt for any minutes
      rc = RhinoGet.GetInteger(Localization.LocalizeString("Minutes", 294), true, ref minutes, 0, 59);
      if (rc != Result.Success)
      {
        return rc;
      }

      // prompt for any seconds
      rc = RhinoGet.GetInteger(Localization.LocalizeString("Seconds", 295), true, ref seconds, (hours + minutes) < 1 ? 1 : 0, 59);
      if (rc != Result.Success)
      {
        return rc;
      }

      var updateCheckInterval = new TimeSpan(hours, minutes, seconds);

      // A second check that the interval is at least one second, in case the range limit above is
      // not enforced.
      if (updateCheckInterval.TotalSeconds < 1)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("The check interval must be greater than or equal to 1 second", 296));
        return Result.Failure;
      }

      Toolkit.UpdateService.CacheExpirationTime = updateCheckInterval;
      return Result.Success;
    }
  }
}
