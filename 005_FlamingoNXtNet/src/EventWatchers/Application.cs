/*
 * Raises OnLoad with the application object as sender when it has subscribers.
 */
using System;

namespace FlamingoNXtNet.EventWatchers
{
  static class Application
  {
    internal static void SendOnLoad(CFlamingoNXtNetApp app)
    {
      if (OnLoad != null)
        OnLoad(app, EventArgs.Empty);
    }

    public static event EventHandler OnLoad;
  }
}
