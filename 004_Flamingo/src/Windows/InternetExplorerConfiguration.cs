using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Flamingo.Windows
{
  /// <summary>
  /// Makes the WebBrowser controls of the host process use the browser's current engine instead of
  /// its oldest compatibility mode, by the per-user browser-emulation value of the host's program
  /// file, set before any WebBrowser is made.
  /// </summary>
  static class InternetExplorerConfiguration
  {
    const string FeatureKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
    const int CurrentEngine = 11001;

    public static void Initialize()
    {
      string program = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(FeatureKey))
      {
        if (key != null && !(key.GetValue(program) is int))
          key.SetValue(program, CurrentEngine, RegistryValueKind.DWord);
      }
    }
  }
}
