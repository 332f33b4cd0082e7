// Stand-in for the host's older .NET SDK: MRhinoApp, the application object, over the host stand-in (stubs/Rhino).
using System;

namespace MIROZO.Rhino
{
  public class MRhinoApp
  {
    /// <summary>
    /// Loads the plug-in with the id plugInId if it is not loaded yet, and returns the object that
    /// plug-in hands out for the interface id iid (null when no such plug-in is found).
    /// </summary>
    public object GetPlugInObjectInterface(ref Guid plugInId, ref Guid iid)
    {
      MRhinoPlugIn plugIn = MRhinoPlugIn.Find(plugInId);
      return null == plugIn ? null : plugIn.GetPlugInObjectInterface(ref iid);
    }
  }
}
