using System;
using System.Runtime.InteropServices;

namespace Flamingo.Windows
{
  /// <summary>
  /// The plug-in's calls into its native helper (Flamingo.Nxt.Rhino_c.dll, UnsafeNativeMethods).
  /// Strings come back through a caller-owned UTF-16 buffer of StringCapacity units.
  /// </summary>
  static class Interop
  {
    const int StringCapacity = 1024;

    static string ReadNativeString(Action<IntPtr> fill)
    {
      IntPtr buffer = Marshal.AllocHGlobal(StringCapacity * 2);
      try
      {
        Marshal.WriteInt16(buffer, 0);
        fill(buffer);
        return Marshal.PtrToStringUni(buffer);
      }
      finally
      {
        Marshal.FreeHGlobal(buffer);
      }
    }

    /// <summary>The host's registry key of its plug-ins, under HKEY_CURRENT_USER when fullPath is true.</summary>
    public static string GetRhinoPlugInsRegistryPath(bool fullPath)
    {
      return ReadNativeString(buffer => UnsafeNativeMethods.RhinoApp_GetRhinoPlugInsRegistryPath(fullPath ? 1 : 0, buffer));
    }

    /// <summary>The host's per-user folder of its current language.</summary>
    public static string RoamingProfileCurrentLanguageFolder
    {
      get { return ReadNativeString(UnsafeNativeMethods.CRhinoFileUtilities_GetRhinoRoamingProfileCurrentLanguageFolder); }
    }

    public static bool IsParentVisible(IntPtr hwnd)
    {
      return UnsafeNativeMethods.RealTimePreviewControl_IsParentVisible(hwnd);
    }
  }
}
