// Stand-in for the host's older .NET SDK: joins the host stand-in's events (stubs/Rhino) to MRhinoEventWatcher.
using System;

namespace MIROZO.Rhino
{
  internal static class HostEvents
  {
    private static bool m_hooked;

    /// <summary>Subscribes once to the host's document, object, table and view events.</summary>
    internal static void Hook()
    {
      if (m_hooked)
        return;
      m_hooked = true;
    }
  }
}
