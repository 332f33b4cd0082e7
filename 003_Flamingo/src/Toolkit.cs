/*
 * Sets up the native Flamingo toolkit once per process and wraps its functions for managed
 * callers. The static constructor calls Initialize, which registers ImportsFindFile as the native
 * file-lookup callback. With that callback, native code resolves file names through an asset
 * search, then the OnFindFile event, then the active document. Initialize also deletes an old
 * toolbar file whenever the stored revision changes. The remaining members forward to native
 * calls, LicenseManager or the update service.
 */
using Flamingo.Geometry;
using Flamingo.Internal;
using Rhino;
using Rhino.Geometry;
using Rhino.PlugIns;

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Flamingo
{
  public static class Toolkit
  {
    internal delegate int ToolkitFindFileCallback([MarshalAs(UnmanagedType.LPWStr)] string fileName, IntPtr pStringHolder);
    /// <summary>
    /// Keeps a reference to the delegate passed to native code, so the delegate is not garbage
    /// collected while native code can still call it.
    /// </summary>
    private static ToolkitFindFileCallback g_imports_find_file;
    private static FindFileHelper g_find_file_helper;

    static Toolkit() { Initialize(); }

    /// <summary>
    /// A method that can be called to ensure that no initialization function in any partial class of this class
    /// runs after this call.
    /// </summary>
    internal static void EnsureInitialized()
    {
    }

    internal static void Initialize()
    {
      // The callback field doubles as the initialized flag, so repeated calls from the static
      // constructor or FindFile do nothing.
      if (g_imports_find_file != null)
        return;

      Runtime.Initialize();

      g_find_file_helper = new FindFileHelper();
      g_imports_find_file = ImportsFindFile;
      UnsafeNativeMethods.CArToolkit_SetFindFile(g_imports_find_file);
      EventWatcherHooks.Initialize();
      DeletePreviousRuiFile();
    }

    /// <summary>
    /// Asks another plug-in, found by Guid, for its folder through a reflected static method. It
    /// falls back to SettingsDirectory when the plug-in, type or method is missing, or when the
    /// method returns null or empty.
    /// </summary>
    static string PlugInRuiFolder(PlugIn flamingoPlugIn)
    {
      string rui_folder = flamingoPlugIn.SettingsDirectory;
      var plugin_v6 = Rhino.PlugIns.PlugIn.Find(new Guid("DC297053-96C0-4883-A688-8326B4E024A8"));
      if (plugin_v6 == null)
        return rui_folder;

      var type = plugin_v6.Assembly.GetType("Toolbars.RhinoXmlUiRuiManager");
      if (type == null)
        return rui_folder;

      var method = type.GetMethod("PlugInRuiFolder",
        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic, null,
        new Type[] {typeof(Guid)}, null);

      if (method != null)
        rui_folder = method.Invoke(null, new object[] {flamingoPlugIn.Id}) as string;

      if (!string.IsNullOrEmpty(rui_folder))
        return rui_folder;

      return flamingoPlugIn.SettingsDirectory;
}

    private static void DeletePreviousRuiFile()
    {
      int revision = Settings.RuiRevision;
      // The revision is written before the deletion is tried, so a failed delete is not retried.
      // Example: a stored value of 9 becomes 10 and the file is deleted; on the next start the
      // stored 10 returns early.
      Settings.RuiRevision = 10;
      if (10 == revision)
        return;

      try
      {
        var plugin = PlugIn.Find(FlamingoIds.PlugIn);
        if (plugin == null)
          return;

        string rui_file_name = Path.GetFileNameWithoutExtension(plugin.Assembly.Location) + ".rui";
        string rui_file = Path.Combine( PlugInRuiFolder( plugin ), rui_file_name);

        if (!File.Exists(rui_file))
          return;

        File.Delete(rui_file);
      }
      catch (Exception e)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(e);
      }
    }

    internal static bool Archiving
    {
      get { return UnsafeNativeMethods.CFlamingoToolkit_Archiving(false, false); }
      // The first native argument chooses between setting and reading; when reading, the second
      // argument is ignored.
      set { UnsafeNativeMethods.CFlamingoToolkit_Archiving(true, value); }
    }

    /// <summary>
    /// Returns 1 and writes the resolved path into pStringHolder when any of the three sources
    /// finds the file; otherwise it returns 0 and writes nothing. A blank name stops at once.
    /// </summary>
    private static int ImportsFindFile([MarshalAs(UnmanagedType.LPWStr)] string fileName, IntPtr pStringHolder)
    {
      if (String.IsNullOrWhiteSpace(fileName))
        return 0;

      // First check to see if the file is an asset
      string found_file = g_find_file_helper.FindFile(fileName, true);

      // If searching the assets didn't turn anything up, call out to the
      // OnFindFile event.  This is what the renderer uses to get access to
      // textures, etc, located in Rhino.
      if (String.IsNullOrWhiteSpace(found_file) && OnFindFile != null)
        OnFindFile(fileName, ref found_file);

      // Falls back to the active document, when one exists.
      if (String.IsNullOrWhiteSpace(found_file) && RhinoDoc.ActiveDoc != null)
        found_file = RhinoDoc.ActiveDoc.FindFile(fileName);

      if (!String.IsNullOrWhiteSpace(found_file))
        FlamingoStringWrapper.SetStringOnPointer(pStringHolder, found_file);

      if (String.IsNullOrWhiteSpace(found_file))
        return 0;

      return 1;
    }

    public delegate bool FindFileEvent(string fileName, ref string foundFile);
    /// <summary>Event that can be used to search for materials referenced by a Rhino file
    /// that are not mentioned in the either the Rhino file or the Flamingo .out file.</summary>
    public static event FindFileEvent OnFindFile;

    public static string FindFile(string fileName)
    {
      // Calling Initialize here makes sure the native side has the callback registered before it
      // searches.
      Initialize();

      // Stays empty when the native search reports failure.
      var rc = String.Empty;
      using (var sh = new FlamingoStringWrapper())
      {
        var pString = sh.ConstPointer;
        if (UnsafeNativeMethods.CArToolkit_FindFile(fileName, pString))
          rc = sh.ToString();
      }

      return rc;
    }

    public static void SolarAngleCalculator(int dayOfYear, int minutes, int daylightTime, float latitude, float longitude, float timeZone, ref float azimuth, ref float altitude)
    {
      // Outputs are returned through azimuth and altitude by ref.
      UnsafeNativeMethods.CArToolkit_SolarAngleCalculator(dayOfYear, minutes, daylightTime, latitude, longitude, timeZone, ref azimuth, ref altitude);
    }

    /// <summary>Rebuild internal icon cache</summary>
    public static void RebuildBitmapCache()
    {
      UnsafeNativeMethods.CFlamingoToolkit_ReloadAllInternalImages();
    }

    /// <summary>Update service</summary>
    public static Windows.McNeelUpdateService UpdateService
    {
      get
      {
        return Internal.UpdateService.McNeelUpdateService;
      }
    }

    public static bool IsUpdateAvailable
    {
      get
      {
        return Internal.UpdateService.IsUpdateAvailable;
      }
    }

    /// <summary>Get license</summary>
    public static bool GetLicense()
    {
      return LicenseManager.GetLicense();
    }

    public static void DisplayExpiredEvalMessage()
    {
      LicenseManager.DisplayExpiredEvalMessage(false);
    }

    public static ValidateLicenseResult ValidateLicense()
    {
      return LicenseManager.RunValidateLicense(true);
    }

    public static int LastValidateLicenseError => LicenseManager.LastValidateLicenseError;

    public static FlamingoLicense License => LicenseManager.License;

    public static bool Expired => LicenseManager.Expired;

    public static bool Expires => LicenseManager.Expires;

    public static bool Evaluation => LicenseManager.Evaluation;

    public static bool Beta => LicenseManager.Beta;

    public static string TempFolder
    {
      get
      {
        // The native call fills the wrapper's string, which is read back before the wrapper is
        // disposed.
        using (var str = new FlamingoStringWrapper())
        {
          UnsafeNativeMethods.CFlamingoToolkit_TempFolder(str.ConstPointer);
          return str.ToString();
        }
      }
    }

  }
}
