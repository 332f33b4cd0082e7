using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Flamingo.Windows.Extensions
{
  /// <summary>
  /// Window and shell helpers. A window's parent is found through the WinForms control that owns
  /// its handle; a folder shortcut is a symbolic link named like the shortcut file.
  /// </summary>
  static class Interop
  {
    /// <summary>The handle of the window's parent, or zero for a top-level or unknown window.</summary>
    public static IntPtr GetWindowParent(IntPtr hwnd)
    {
      Control control = Control.FromHandle(hwnd);
      return control == null || control.Parent == null ? IntPtr.Zero : control.Parent.Handle;
    }

    /// <summary>
    /// Makes lnkFileName point at target, replacing an older link; arguments and the icon have no
    /// place in a symbolic link.
    /// </summary>
    public static void CreateShortcut(string lnkFileName, string target, string arguments, string iconFile, int iconIndex)
    {
      if (File.Exists(lnkFileName))
        File.Delete(lnkFileName);
      if (symlink(target, lnkFileName) != 0)
        throw new IOException("Cannot create the shortcut " + lnkFileName + " (error " + Marshal.GetLastWin32Error() + ")");
    }

    [DllImport("libc", SetLastError = true)]
    static extern int symlink(string target, string linkPath);
  }
}
