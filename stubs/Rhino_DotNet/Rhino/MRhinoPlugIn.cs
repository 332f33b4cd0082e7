// Stand-in for the host's older .NET SDK: MRhinoPlugIn, the base of the older SDK's plug-ins.
using System;
using System.Collections.Generic;

namespace MIROZO.Rhino
{
  public abstract class MRhinoPlugIn
  {
    private static readonly List<MRhinoPlugIn> m_plugins = new List<MRhinoPlugIn>();

    protected MRhinoPlugIn()
    {
      m_plugins.Add(this);
    }

    public abstract Guid PlugInID();

    public abstract string PlugInName();

    public abstract string PlugInVersion();

    public virtual object GetPlugInObjectInterface(ref Guid iid)
    {
      return null;
    }

    public virtual int OnLoadPlugIn()
    {
      return 1;
    }

    public virtual void OnUnloadPlugIn()
    {
    }

    /// <summary>The loaded plug-in with this id, or null.</summary>
    public static MRhinoPlugIn Find(Guid id)
    {
      return m_plugins.Find(p => p.PlugInID() == id);
    }
  }

  public abstract class MRhinoUtilityPlugIn : MRhinoPlugIn
  {
  }
}
