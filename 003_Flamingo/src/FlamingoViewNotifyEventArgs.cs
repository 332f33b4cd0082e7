namespace Flamingo
{
  using System;

  /// <summary>
  /// Event data for raytrace notifications; the integer action codes come from native code and are
  /// mapped to FlamingoViewNotifyAction.
  /// </summary>
  public class FlamingoViewNotifyEventArgs : EventArgs
  {
    /// <summary>
    /// The empty
    /// </summary>
    public static readonly FlamingoViewNotifyEventArgs Empty = new FlamingoViewNotifyEventArgs(FlamingoViewNotifyAction.Empty, 0, 0, 0);
    /// <summary>
    /// The action start
    /// </summary>
    public static readonly int ActionStart = UnsafeNativeMethods.CArRaytraceNotify_ActionStart();
    /// <summary>
    /// The action done
    /// </summary>
    public static readonly int ActionDone = UnsafeNativeMethods.CArRaytraceNotify_ActionDone();
    /// <summary>
    /// The action abnormaltermination
    /// </summary>
    public static readonly int ActionAbnormaltermination = UnsafeNativeMethods.CArRaytraceNotify_ActionAbnormalTerm();
    /// <summary>
    /// The action pass complete
    /// </summary>
    public static readonly int ActionPassComplete = UnsafeNativeMethods.CArRaytraceNotify_ActionPassComplete();
    /// <summary>
    /// The action resume
    /// </summary>
    public static readonly int ActionResume = UnsafeNativeMethods.CArRaytraceNotify_ActionResume();
    /// <summary>
    /// The action update
    /// </summary>
    public static readonly int ActionUpdate = UnsafeNativeMethods.CArRaytraceNotify_ActionUpdate();

    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoViewNotifyEventArgs" /> class.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="elapsedTime">The elapsed time.</param>
    /// <param name="pass">The pass.</param>
    /// <param name="scanLine">The scan line.</param>
    public FlamingoViewNotifyEventArgs(int action, uint elapsedTime, int pass, int scanLine)
    {
      this.Action = FlamingoViewNotifyActionFromInt(action);
      this.ElspsedTime = elapsedTime;
      this.Pass = pass;
      this.ScanLine = scanLine;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoViewNotifyEventArgs" /> class.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="elapsedTime">The elapsed time.</param>
    /// <param name="pass">The pass.</param>
    /// <param name="scanLine">The scan line.</param>
    public FlamingoViewNotifyEventArgs(FlamingoViewNotifyAction action, uint elapsedTime, int pass, int scanLine)
    {
      this.Action = action;
      this.ElspsedTime = elapsedTime;
      this.Pass = pass;
      this.ScanLine = scanLine;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the Notification should be cancelled or not.
    /// </summary>
    /// <value><c>true</c> if cancel; otherwise, <c>false</c>.</value>
    public bool Cancel { get; set; }

    /// <summary>
    /// Gets the Action.
    /// </summary>
    /// <value>The action.</value>
    public FlamingoViewNotifyAction Action { get; private set; }

    /// <summary>
    /// Gets the elpsed time.
    /// </summary>
    /// <value>The elspsed time.</value>
    public uint ElspsedTime { get; private set; }

    /// <summary>
    /// Gets the pass.
    /// </summary>
    /// <value>The pass.</value>
    public int Pass { get; private set; }

    /// <summary>
    /// Gets the scan-line.
    /// </summary>
    /// <value>The scan-line.</value>
    public int ScanLine { get; private set; }

    /// <summary>
    /// Compares against the native codes in order; 0 maps to Empty only if no native code equals 0,
    /// and any unmatched value maps to Unknown.
    /// </summary>
    internal static FlamingoViewNotifyAction FlamingoViewNotifyActionFromInt(int action)
    {
      if (action == ActionStart)
        return FlamingoViewNotifyAction.Start;
      if (action == ActionDone)
        return FlamingoViewNotifyAction.Done;
      if (action == ActionAbnormaltermination)
        return FlamingoViewNotifyAction.Abnormaltermination;
      if (action == ActionPassComplete)
        return FlamingoViewNotifyAction.PassComplete;
      if (action == ActionResume)
        return FlamingoViewNotifyAction.Resume;
      if (action == ActionUpdate)
        return FlamingoViewNotifyAction.Update;
      if (action == 0)
        return FlamingoViewNotifyAction.Empty;
      return FlamingoViewNotifyAction.Unknown;
    }

    /// <summary>
    /// Actions the tostring.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <returns></returns>
    public static string ActionTostring(FlamingoViewNotifyAction action)
    {
      var assembly = typeof (FlamingoView).Assembly;
      switch (action)
      {
        case FlamingoViewNotifyAction.Start:
          return (Rhino.UI.Localization.LocalizeString("Rendering started", assembly, 2));

        case FlamingoViewNotifyAction.Done:
          return (Rhino.UI.Localization.LocalizeString("Action done", assembly, 3));

        case FlamingoViewNotifyAction.Abnormaltermination:
          return (Rhino.UI.Localization.LocalizeString("Abnormal termination", assembly, 4));

        case FlamingoViewNotifyAction.PassComplete:
          return (Rhino.UI.Localization.LocalizeString("Pass complete", assembly, 5));

        case FlamingoViewNotifyAction.Resume:
          return (Rhino.UI.Localization.LocalizeString("Resume rendering", assembly, 6));

        case FlamingoViewNotifyAction.Update:
          return (Rhino.UI.Localization.LocalizeString("Updating", assembly, 7));

        case FlamingoViewNotifyAction.Empty:
          // Empty yields an empty string so nothing is shown.
          return string.Empty;
          
        default:
          return (Rhino.UI.Localization.LocalizeString("Unknown action", assembly, 8));
      }
    }

    /// <summary>
    /// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
    /// </returns>
    public override string ToString()
    {
      // Elapsed time is treated as milliseconds when formatted.
      return string.Format(Rhino.UI.Localization.LocalizeString("Action: {0} Pass: {1} Scan-line: {2} Elapsed time: {3}", 9),
        ActionTostring(this.Action), this.Pass, this.ScanLine, Convert.MillisecondsToTimeString(this.ElspsedTime));
    }
  }
}
