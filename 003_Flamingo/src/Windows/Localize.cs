using System.Windows;
using System.Runtime.CompilerServices;
using RhinoWindows.WindowsLocalization;

// ReSharper disable once CheckNamespace
namespace Flamingo.Windows
{
  /// <summary>
  /// Localize a window when it is created
  /// </summary>
  public static class Localize
  {
    /// <summary>
    /// Call this on a newly created window to localize its text.
    /// </summary>
    public static void Window(Window window)
    {
      WpfExtensions.Localize(window, string.Empty);
    }
  }
}
