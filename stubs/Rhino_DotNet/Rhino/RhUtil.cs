// Stand-in for the host's older .NET SDK: RhUtil, the static entry point to the application object.
using System;

namespace MIROZO.Rhino
{
  public static class RhUtil
  {
    private static MRhinoApp m_app;

    /// <summary>The one application object, made on first use.</summary>
    public static MRhinoApp RhinoApp()
    {
      if (null == m_app)
        m_app = new MRhinoApp();
      return m_app;
    }
  }
}
