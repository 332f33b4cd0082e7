// Stand-in for the host CAD program's API (Rhino.Runtime.HostUtils, Rhino.ApplicationSettings,
// Rhino.Collections.Point3dList): what the code asks of the running host.
using System;
using System.Collections.Generic;
using System.Globalization;
using Rhino.Geometry;

namespace Rhino.Runtime
{
  public static class HostUtils
  {
    // True once the host program has started (RhinoApp.Start), false when the code runs without it.
    public static bool RunningInRhino { get; internal set; }

    public static bool RunningOnWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

    // The types of a plug-in assembly that can be loaded here: those that need an assembly this host
    // lacks (WPF under Mono, for one) are left out.
    internal static Type[] LoadableTypes(System.Reflection.Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (System.Reflection.ReflectionTypeLoadException e)
      {
        return Array.FindAll(e.Types, t => t != null);
      }
    }

    // The classes of an assembly derived from baseType that can be made here (not abstract, with a
    // public constructor without arguments); those whose base does not load are passed over.
    internal static List<Type> ClassesOf(System.Reflection.Assembly assembly, Type baseType, bool exportedOnly)
    {
      var classes = new List<Type>();
      foreach (Type type in LoadableTypes(assembly))
      {
        try
        {
          if ((exportedOnly && !type.IsVisible) || type.IsAbstract || !baseType.IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
            continue;
        }
        catch (TypeLoadException)
        {
          continue;
        }
        catch (System.IO.FileNotFoundException)
        {
          continue;
        }
        classes.Add(type);
      }
      return classes;
    }

    public static void ExceptionReport(Exception ex)
    {
      if (ex != null)
        RhinoApp.WriteLine(ex.ToString());
    }
  }
}

namespace Rhino.ApplicationSettings
{
  public class AppearanceSettingsState
  {
    public System.Drawing.Color TrackingColor { get; set; } = System.Drawing.Color.White;
    public System.Drawing.Color LockedObjectColor { get; set; } = System.Drawing.Color.Gray;
  }

  public static class AppearanceSettings
  {
    static readonly AppearanceSettingsState g_state = new AppearanceSettingsState();

    // The host runs in English (1033).
    public static int LanguageIdentifier => CultureInfo.GetCultureInfo("en-US").LCID;

    public static AppearanceSettingsState GetCurrentState()
    {
      return g_state;
    }
  }

  public static class FileSettings
  {
    public static bool AutoSaveEnabled { get; set; }
  }
}

namespace Rhino.Collections
{
  public class Point3dList : List<Point3d>
  {
    public Point3dList()
    {
    }
  }
}
