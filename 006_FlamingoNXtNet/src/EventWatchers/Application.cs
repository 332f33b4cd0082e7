using System;

namespace FlamingoNXtNet.EventWatchers
{
  /// <summary>
  /// Defines the object that provides event notification for Flamingo nXt application events.
  /// </summary>
  internal static class Application
  {
    /// <summary>
    /// Fired when the application is loaded.
    /// </summary>
    public static event EventHandler OnLoad;
    /// <summary>
    /// Raises OnLoad with the application object as sender.
    /// </summary>
    internal static void SendOnLoad(CFlamingoNXtNetApp app)
    {
      if (OnLoad != null) OnLoad(app, EventArgs.Empty);
    }
  }
}
