using System;
using Rhino;

using System.Windows.Forms;
using Flamingo.Legacy;
using Rhino.PlugIns;
using Rhino.UI;
using Flamingo.UI;
using Rhino.Runtime;
using Microsoft.Win32;
using System.IO;

#pragma warning disable 0162
#pragma warning disable 0219

namespace Flamingo.Internal
{
  /// <summary>
  /// Stub for beta expiry; Expired always returns false.
  /// </summary>
  internal sealed class Beta
  {
    public static bool Expired()
    {
      return false;
    }

    public static void ExpiredMessage()
    {
        string beta_expired_message = string.Format(Localization.LocalizeString("{0} beta has expired, a web page with update information will display in a moment\n", 29), FlamingonXtPlugIn.Instance.Name);
        
        // ServiceNotification lets the box display without an owner window.
        UI.MessageBox.Show(beta_expired_message, FlamingonXtPlugIn.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
    }

    public static void ShowExiredUrl()
    {
      CheckForUpdates.Update();
    }

    // Returns true iff the previous commercial versions are installed
    public static bool PreviousVersionExist()
    {
      bool loaded;
      bool unused;

      // Any installed nXt, Photometric or Raytrace plug-in, or the Roy settings key, counts as a
      // previous version.
      if (Rhino.PlugIns.PlugIn.PlugInExists(FlamingoNXtPlugInIds.nXt, out loaded, out unused))
        return true;

      if (Rhino.PlugIns.PlugIn.PlugInExists(FlamingoNXtPlugInIds.Photometric, out loaded, out unused))
        return true;

      if (Rhino.PlugIns.PlugIn.PlugInExists(FlamingoNXtPlugInIds.Raytrace, out loaded, out unused))
        return true;

      // Check for old Legacy settings.
      var roy_key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\McNeel\Flamingo\Roy");
      if (roy_key != null)
        return true;

      // If we are using Rhino 5 there can be no previous versions of Flamingo when Rhin6 64-bit was installed
      if (RhinoApp.ExeVersion < 6)
        return false;


      return CheckRegistryForLegacyFlamingo();
    }

    private static bool CheckRegistryForLegacyFlamingo()
    {
      // Test Rhino 5 registry for legacy Flamingo
      bool rhino5 = CheckRegistryForLegacyFlamingo(false, false);

      // Test Rhino 6 registry for legacy Flamingo
      bool rhino6 = CheckRegistryForLegacyFlamingo(false, true);

      return rhino5 || rhino6;
    }

    /// <summary>
    /// True when a matching version subkey's InstallPath holds at least one marker file and every
    /// installer file listed.
    /// </summary>
    private static bool CheckRegistryForLegacyFlamingo(bool flamingo2, bool useWow6432Node)
    {
      string subkey = useWow6432Node ? @"SOFTWARE\Wow6432Node\McNeel\Flamingo" : @"SOFTWARE\McNeel\Flamingo";
      var flamingo_key = Registry.LocalMachine.OpenSubKey(subkey);
      if (flamingo_key == null)
        return false;

      string check_name = flamingo2 ? "2.0" : "3.0";
      string[] child_keys = flamingo_key.GetSubKeyNames();

      // Monitor these files and their existence means that at least one set for
      // the Flamingo installer has already been moved.
      string[] files_to_check = flamingo2 ?
        new string[] { "FlamingoPostProcess.dll", "flamingo.key" } :    // Flamingo Optional
        new string[] { "FlamingonXtNet.rhp", "FlamingonXtNet64.rhp" };  // Flamingo Legacy

      // If one of these files are found we need to assume a major upgrade was performed but
      // the user canceled the new installer.
      string[] actual_installer_files = flamingo2 ?
        new string[] { "Flamingo2.0.dll", "FlamingoPhotometric2.rhp", "FlamingoRaytrace2.rhp" } :
        new string[] { "FlamingoNXtSDK.dll" };


      foreach (string child_key_name in child_keys)
      {
        if (!child_key_name.StartsWith(check_name))
          continue;

        var child_key = flamingo_key.OpenSubKey(child_key_name);
        if (child_key == null)
          continue;

        string install_path = child_key.GetValue("InstallPath") as string;
        if (string.IsNullOrEmpty(install_path) || !Directory.Exists(install_path))
          continue;

        // A trailing separator is ensured because file names are appended by plain concatenation.
        if (!install_path.EndsWith(new string(Path.DirectorySeparatorChar, 1)))
          install_path += Path.DirectorySeparatorChar;

        // Check for one of the lesser files
        int exist_count = Array.FindAll(files_to_check, delegate(string optionalFile) {
          return File.Exists(install_path + optionalFile);
        }).Length;

        if (exist_count < 1) // meaning there are no optional files in the folder
          continue;

        // are all the files in the actual installer there?
        int required_count = Array.FindAll(actual_installer_files, delegate(string requiredFile) {
          return File.Exists(install_path + requiredFile);
        }).Length;

        if (required_count == actual_installer_files.Length)
          return true;
      }

      return false;
    }
  }
}
