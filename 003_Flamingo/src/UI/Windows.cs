using System;
using System.Windows.Forms;
using RhinoWindows.Forms.WindowsInterop;

namespace Flamingo.UI
{
  /// <summary>
  /// Windows dialog utilities
  /// </summary>
  public static class Windows
  {
    /// <summary>
    /// Return the main Rhino application window
    /// </summary>
    /// <returns></returns>
    public static IWin32Window MainRhinoWindow()
    {
      // A zero handle means there is no main window, and null is returned so that dialogs open
      // with no owner.
      IntPtr hWnd = Rhino.RhinoApp.MainWindowHandle();
      if (IntPtr.Zero == hWnd)
        return null;
      return new ProxyHwnd(hWnd);
    }
  }
}
