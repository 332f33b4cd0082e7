/*
 * Holds the plug-in's configuration and its runtime helpers. Settings exposes typed preferences
 * stored in Rhino's PersistentSettings for the plug-in id, each with a default and several clamped
 * on both read and write. Directories adds folder paths that can be overridden and fall back to
 * DefaultDirectories. DefaultDirectories builds per-locale folders under common application data
 * and creates them when they are missing. Runtime loads the native toolkit DLL on first use, hooks
 * assembly resolution for the license assembly, and launches the external image editor and farm
 * monitor. It reports failures on the command line or in message boxes, depending on the run mode
 * and the printErrors flag.
 */
#region Namespaces

using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Render;
using Rhino.Render.ChangeQueue;
using Flamingo.UI;
using Rhino.Runtime;
using Rhino.UI;

#endregion

namespace Flamingo
{
  public static class Settings
  {
    #region public static fields

    public static readonly FlamingoPaths Paths;
    public static readonly FlamingoPaths LegacyPaths;

    public static readonly Size MinimumRenderSize;
    public static readonly int MinimumLightChannel;
    public static readonly int MaximumLightChannel;

    #endregion

    /// <summary>
    /// Light channels run from 0 to 7 inclusive, giving eight valid channels.
    /// </summary>
    static Settings()
    {
      Paths = new FlamingoPaths(false);
      LegacyPaths = new FlamingoPaths(true);
      MinimumRenderSize = new Size(32, 32);
      MinimumLightChannel = 0;
      MaximumLightChannel = 7;
    }

    public static bool ShowSplashWindow
    {
      // The second argument is the value returned when no value is stored under the key.
      get { return FlamingoSettings.GetBool("ShowSplashWindow", true); }
      set { FlamingoSettings.SetBool("ShowSplashWindow", value); }
    }

    // ReSharper disable once InconsistentNaming
    internal static int RuiRevision
    {
      get { return FlamingoSettings.GetInteger("RuiRevision", 0); }
      // A negative value is stored as 0.
      set { FlamingoSettings.SetInteger("RuiRevision", Math.Max(0, value)); }
    }

    public static bool LinkMaterialImage
    {
      get { return FlamingoSettings.GetBool("LinkMaterialImage", true); }
      set { FlamingoSettings.SetBool("LinkMaterialImage", value); }
    }

    public static bool EmbedMaterialImage
    {
      get { return FlamingoSettings.GetBool("EmbedMaterialImage", false); }
      set { FlamingoSettings.SetBool("EmbedMaterialImage", value); }
    }

    public static bool WriteNativeImageFile
    {
      get { return FlamingoSettings.GetBool("WriteNativeImageFile", true); }
      set { FlamingoSettings.SetBool("WriteNativeImageFile", value); }
    }

    public static int MinInstanceReferenceCount
    {
      // Clamped on read as well as write, so a stored negative value still reads as 0; the default
      // is 3.
      get { return Math.Max(0, FlamingoSettings.GetInteger("MinInstanceReferenceCount", 3)); }
      set { FlamingoSettings.SetInteger("MinInstanceReferenceCount", Math.Max(0, value)); }
    }

    public static int FindFileRecursSubDirectoryMax
    {
      get { return Math.Max(0, FlamingoSettings.GetInteger("FindFileRecursSubDirectoryMax", 5)); }
      set { FlamingoSettings.SetInteger("FindFileRecursSubDirectoryMax", Math.Max(0, value)); }
    }

    public static uint RenderDisplayRefreshRate
    {
      // Defaults to 9000 when nothing is stored.
      get { return Math.Max(0u, FlamingoSettings.GetUnsignedInteger("RenderDisplayRefreshRate", 9000U)); }
      set { FlamingoSettings.SetUnsignedInteger("RenderDisplayRefreshRate", value); }
    }

    private static void VersionSafeCallAllObjectesChanged()
    {
      // Only the active document is notified; with no active document nothing happens.
      var doc = RhinoDoc.ActiveDoc;
      if (doc != null)
        CustomRenderMeshProvider.AllObjectsChanged(doc);
    }

    public static bool PlantCustomMeshProviderEnabled
    {
      get { return FlamingoSettings.GetBool("PlantCustomMeshProviderEnabled", false); }
      set
      {
        // The previous value is read before writing so that objects are flagged only on a real
        // change; setting false when it is already false does nothing.
        var current = PlantCustomMeshProviderEnabled;
        FlamingoSettings.SetBool("PlantCustomMeshProviderEnabled", value);
        if (current != value)
          VersionSafeCallAllObjectesChanged();
      }
    }

    public static bool QuickPreviewUsingOpenGl
    {
      get { return FlamingoSettings.GetBool("QuickPreviewUsingOpenGl", false); }
      set { FlamingoSettings.SetBool("QuickPreviewUsingOpenGl", value); }
    }

    public static bool PreviewTaskSleep
    {
      get { return FlamingoSettings.GetBool("PreviewTaskSleep", true); }
      set { FlamingoSettings.SetBool("PreviewTaskSleep", value); }
    }

    public static bool PreviewAsync
    {
      get { return FlamingoSettings.GetBool("PreviewAsync", false); }
      set { FlamingoSettings.SetBool("PreviewAsync", value); }
    }

    public static bool PreviewQuickWithLogo
    {
      get { return FlamingoSettings.GetBool("PreviewQuickWithLogo", false); }
      set { FlamingoSettings.SetBool("PreviewQuickWithLogo", value); }
    }

    public static int PreviewFinalPassCount
    {
      // Never below 3, so a stored 1 reads as 3; the default is 10.
      get { return Math.Max(3, FlamingoSettings.GetInteger("PreviewFinalPassCount", 10)); }
      set { FlamingoSettings.SetInteger("PreviewFinalPassCount", Math.Max(3, value)); }
    }

    public static bool PreviewEnvironmentTexture
    {
      get { return FlamingoSettings.GetBool("PreviewEnvironmentTexture", false); }
      set { FlamingoSettings.SetBool("PreviewEnvironmentTexture", value); }
    }
    
    public static bool ControlPanelAsTabs
    {
      get { return FlamingoSettings.GetBool("ControlPanelAsTabs", false); }
      set
      {
        var current = ControlPanelAsTabs;
        FlamingoSettings.SetBool("ControlPanelAsTabs", value);
        if (current != value)
          VersionSafeCallAllObjectesChanged();
      }
    }

    public static bool RenderTextureTransparecyMaskOn
    {
      get { return FlamingoSettings.GetBool("RenderTextureTransparecyMaskOn", true); }
      set { FlamingoSettings.SetBool("RenderTextureTransparecyMaskOn", value); }
    }

    public static Color RenderTextureTransparecyMaskDisplayColor
    {
      get { return FlamingoSettings.GetColor("RenderTextureTransparecyMaskDisplayColor", Color.Green); }
      set { FlamingoSettings.SetColor("RenderTextureTransparecyMaskDisplayColor", value); }
    }

    /// <summary>
    /// Not kept in the persistent settings, so it holds only for the life of the process and starts
    /// out false.
    /// </summary>
    public static bool AutoLoadLegacyPlugIn { get; set; }
    public static string HelpFile
    {
      get
      {
        // Looks first in the locale-specific Help folder under common application data; building
        // that path also creates the folder if it is missing.
        var result = Path.Combine(DefaultDirectories.BuildDefaultCommonAppPath("Help"), "Flamingo_nXt.chm");
        if (File.Exists(result))
          return result;

        // Fall back to the plug-in folder "Language Packs\en-US\Help"
        var local = DefaultDirectories.BuildDefaultCommonAppPath("Language Packs" + Path.DirectorySeparatorChar + "en-US" + Path.DirectorySeparatorChar + "Help", false);
        // The fallback path is built without the locale. If neither file exists, the first path is
        // returned anyway.
        var localFile = local + Path.DirectorySeparatorChar + "Flamingo_nXt.chm";
        return File.Exists(localFile) ? localFile : result;
      }
    }

    /// <summary>
    /// Gets the language id.
    /// </summary>
    /// <value>The language id.</value>
    public static int LanguageId
    {
      get
      {
        // Outside Rhino the identifier is always 1033.
        if (!HostUtils.RunningInRhino)
          return 1033; // English (United States)

        var result = Rhino.ApplicationSettings.AppearanceSettings.LanguageIdentifier;
        // Only the listed identifiers pass through; any other identifier Rhino reports maps to
        // 1033.
        switch (result)
        {
          case 1028: // Chinese (Traditional, Taiwan)
          case 1029: // Czech
          case 1031: // German
          case 1034: // Spanish
          case 1036: // French
          case 1040: // Italian
          case 1041: // Japanese
          case 1042: // Korean
          case 2052: // Chinese (Simplified, PRC)
            return result;
          default:
            return 1033; // English (United States)
        }
      }
    }

    #region public static methods

    public static bool LightChannelIsValid(int channel)
    {
      // Inclusive range, so 7 is valid and 8 is not.
      return channel >= MinimumLightChannel && channel <= MaximumLightChannel;
    }

    public static int ClampLightChannel(int channel)
    {
      // Clamps into 0..7, so -2 becomes 0 and 9 becomes 7.
      return Math.Max(MinimumLightChannel, Math.Min(MaximumLightChannel, channel));
    }

    #endregion
    
    #region internal static methods

    // ReSharper disable once InconsistentNaming
    private static PersistentSettings g_persistent_settings;
    private static PersistentSettings FlamingoSettings
    {
      // Created on first access and cached; every property and the nested Directories class share
      // this one store.
      get { return g_persistent_settings ?? (g_persistent_settings = PersistentSettings.FromPlugInId(FlamingoIds.PlugIn)); }
    }

    #endregion

    #region embedded types

    public static class Directories
    {
      public static string Materials
      {
        // A stored value overrides the default; the setters store any string without checking it.
        get { return FlamingoSettings.GetString("Directories.Materials", DefaultDirectories.Materials); }
        set { FlamingoSettings.SetString("Directories.Materials", value); }
      }

      public static string Hdr
      {
        get { return FlamingoSettings.GetString("Directories.Hdr", DefaultDirectories.Hdr); }
        set { FlamingoSettings.SetString("Directories.Hdr", value); }
      }

      public static string Plants
      {
        get { return FlamingoSettings.GetString("Directories.Plants", DefaultDirectories.Plants); }
        set { FlamingoSettings.SetString("Directories.Plants", value); }
      }

      public static string Ies
      {
        get { return FlamingoSettings.GetString("Directories.Ies", DefaultDirectories.Ies); }
        set { FlamingoSettings.SetString("Directories.Ies", value); }
      }

      public static string NativeFile
      {
        get { return FlamingoSettings.GetString("Directories.NativeFile", DefaultDirectories.NativeFile); }
        set { FlamingoSettings.SetString("Directories.NativeFile", value); }
      }

      public static string Exr
      {
        get { return FlamingoSettings.GetString("Directories.Exr", DefaultDirectories.Exr); }
        set { FlamingoSettings.SetString("Directories.Exr", value); }
      }

      public static string Lighting
      {
        get { return FlamingoSettings.GetString("Directories.Lighting", DefaultDirectories.Lighting); }
        set { FlamingoSettings.SetString("Directories.Lighting", value); }
      }
      
      public static string TextureSet
      {
        get { return FlamingoSettings.GetString("Directories.TextureSet", DefaultDirectories.TextureSet); }
        set { FlamingoSettings.SetString("Directories.TextureSet", value); }
      }

      #region public static methods

      public static void SetDirectoryFromFileName(string fileName, out string directory)
      {
        // A null or empty name yields the Personal folder; otherwise the folder part of the name
        // is used.
        directory = String.IsNullOrEmpty(fileName) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : Path.GetDirectoryName(fileName);
      }

      #endregion
    }

    public static class DefaultDirectories
    {
      #region public static readonly fields

      public static readonly string Materials;
      public static readonly string Hdr;
      public static readonly string Plants;
      public static readonly string NativeFile;
      public static readonly string Exr;
      public static readonly string Lighting;
      public static readonly string TextureSet;
      public static readonly string Ies;

      #endregion

      #region private static methods & fields

      // ReSharper disable once InconsistentNaming
      private static string g_libraries_folder;

      private static string FlamingoVersionFolder
      {
        // Relative path "McNeel\Flamingo nXt\" with a trailing separator, combined later under
        // common application data.
        get { return Path.Combine("McNeel", "Flamingo nXt") + Path.DirectorySeparatorChar; }
      }

      public static string LibrariesFolder
      {
        get
        {
          // Built once and cached, so a later change of LanguageId does not move the folder.
          if (!String.IsNullOrEmpty(g_libraries_folder))
            return g_libraries_folder;

          // With LanguageId 1031 the culture name is "de-DE", giving "Libraries\de-DE".
          var ci = new CultureInfo(Settings.LanguageId);
          g_libraries_folder = Path.Combine("Libraries", ci.Name);

          return g_libraries_folder;
        }
      }

      #endregion

      #region public static methods

      public static string BuildDefaultCommonAppPath(string sSufix)
      {
        return BuildDefaultCommonAppPath(sSufix, true);
      }

      /// <summary>
      /// Builds CommonApplicationData\McNeel\Flamingo nXt\, optionally adds
      /// Libraries\&lt;culture&gt;\, then the suffix, and creates the folder if it does not exist.
      /// For example, "Help" with language 1033 gives ...\Flamingo nXt\Libraries\en-US\Help.
      /// </summary>
      public static string BuildDefaultCommonAppPath(string sSufix, bool bUseLocale)
      {
        var strCommonLib = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), FlamingoVersionFolder);
        if (bUseLocale)
          strCommonLib = Path.Combine(strCommonLib, LibrariesFolder);
        strCommonLib = Path.Combine(strCommonLib, sSufix);
        if (Directory.Exists(strCommonLib))
          return strCommonLib;

        try
        {
          Directory.CreateDirectory(strCommonLib);
        }
        catch (Exception exception)
        {
          // A creation error is reported but not rethrown; the existence check below decides the
          // result.
          HostUtils.ExceptionReport(exception);
        }

        // If the folder still does not exist, the bare common application data folder is returned
        // instead.
        return !Directory.Exists(strCommonLib) ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : strCommonLib;
      }

      #endregion

      static DefaultDirectories()
      {
        // Materials and Plants use localized folder names under the locale path, so both depend on
        // LanguageId. Hdr sits in Support\HDR beside the assembly. The other defaults are the
        // Personal folder.
        Materials = BuildDefaultCommonAppPath(Localization.LocalizeString("Materials", 382));
        
        var strExePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        // ReSharper disable once AssignNullToNotNullAttribute
        Hdr = Path.Combine(strExePath, "Support" + Path.DirectorySeparatorChar + "HDR");
        Plants = BuildDefaultCommonAppPath(Localization.LocalizeString("Plants", 383));
        Ies = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        NativeFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        Exr = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        Lighting = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        TextureSet = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      }
    }

    #endregion
  }

  public static class Runtime
  {
    /// <summary>
    /// Guards Initialize so the DLL load and the resolve hook happen once.
    /// </summary>
    private static bool g_initialized;
    private static bool g_on_load_plugin;

    /// <summary>
    /// Tells LoadLibraryEx to look for the DLL's dependencies starting in the DLL's own folder,
    /// since it is given by full path.
    /// </summary>
    private const uint LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008;

    #region public static enums

    public enum RunEditorSuccess
    {
      SuccessFileModified,
      SuccessFileNotModified,
      NotInstalled,
      FileNotFound,
      ErrorStarting,
      ExceptionCaught,
      Error
    }

    public static class HostUtils
    {
      public static bool IsWindowEnabled(IntPtr hWndIntPtr)
      {
        return UnsafeNativeMethods.Interop_IsWindowEnabled(hWndIntPtr);
      }

      public static bool EnableWindow(IntPtr hWndIntPtr, bool enable)
      {
        return UnsafeNativeMethods.Interop_EnableWindow(hWndIntPtr, enable);
      }

      public static bool SetForegroundWindow(IntPtr hWndIntPtr)
      {
        return UnsafeNativeMethods.Interop_SetForegroundWindow(hWndIntPtr);
      }

      public static bool BringWindowToTop(IntPtr hWndIntPtr)
      {
        return UnsafeNativeMethods.Interop_BringWindowToTop(hWndIntPtr);
      }

      public static bool RestoreAndActivateWindow(IntPtr hWndIntPtr)
      {
        return UnsafeNativeMethods.Interop_RestoreAndActivateWindow(hWndIntPtr);
      }
    }

    #endregion

    #region static initialization

    /// <summary>
    /// Static constructor, called before class is used
    /// </summary>
    static Runtime()
    {
      // The first touch of any Runtime member runs Initialize and so loads the native DLL.
      Initialize();
    }
    #endregion

    [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx")]
    static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hReservedNull, uint dwFlags);

    private static void LoadCDll()
    {
      var filePath = Path.GetDirectoryName(typeof(Runtime).Assembly.Location);
      // Adds a trailing separator if it is missing before the platform subfolder is appended.
      if (null != filePath && !filePath.EndsWith(new string(new [] { Path.DirectorySeparatorChar })))
        filePath += Path.DirectorySeparatorChar;
      // The subfolder follows the process bitness: a 64-bit process loads <assembly
      // dir>\x64\Flamingo.Nxt.Toolkit_c.dll.
      ToolkitDll = Path.Combine(null == filePath ? String.Empty : Path.Combine(filePath, IsRunningAs64BitProcess ? "x64" : "x86"), "Flamingo.Nxt.Toolkit_c.dll");
      Log.WriteLine("Loading " + ToolkitDll);
      var iptr_dll = LoadLibraryEx(ToolkitDll, IntPtr.Zero, LOAD_WITH_ALTERED_SEARCH_PATH);
      // A failed load is only reported on the command line; no exception is thrown, and ToolkitDll
      // still holds the attempted path.
      if (IntPtr.Zero == iptr_dll)
        RhinoApp.WriteLine(String.Format(Localization.LocalizeString("Unable to load Flamingo DLL \"{0}\"", 70), ToolkitDll));
      else
        Log.WriteLine(ToolkitDll + " Loaded successfully");
    }

    // ReSharper disable once InconsistentNaming
    private const string FARM_KEY_PATH = @"Software\McNeel\nXtRenderFarm";
    // ReSharper disable once InconsistentNaming
    private const string FARM_KEY_PATH32 = @"SOFTWARE\Wow6432Node\McNeel\nXtRenderFarm";

    // ReSharper disable once InconsistentNaming
    private static string g_toolkit_version_string;

    public static string ToolkitDll { get; private set; }

    public static string ToolkitVersionString
    {
      get
      {
        // A non-empty result is cached; an empty result is computed again on the next call.
        if (!String.IsNullOrEmpty(g_toolkit_version_string))
          return g_toolkit_version_string;

        var filePath = Path.GetDirectoryName(typeof(UnsafeNativeMethods).Assembly.Location) ?? String.Empty;
        // Prefers the x64 core DLL and falls back to the x86 one; if neither exists the result is
        // empty.
        var target = Path.Combine(filePath, "x64" + Path.DirectorySeparatorChar + "ArCore64_001.dll");
        if (!File.Exists(target))
          target = Path.Combine(filePath, "x86" + Path.DirectorySeparatorChar + "ArCore_001.dll");

        if (!File.Exists(target))
          return String.Empty;

        // The wrapper owns the native string buffer that the interop call fills; its text is
        // copied out before the wrapper is disposed.
        using (var wrapper = new FlamingoStringWrapper())
        {
          var ptr = wrapper.ConstPointer;
          UnsafeNativeMethods.Interop_GetVersionString(target, ptr);
          g_toolkit_version_string = wrapper.ToString();
        }
        return g_toolkit_version_string;
      }
    }

    public static void Initialize()
    {
      // g_initialized is set even when loading throws, so a failed initialization is not retried.
      if (g_initialized)
        return;

      try
      {
        var major = RhinoApp.Version.Major;
        // The resolve handler is added only when the Rhino major version is above 5.
        if (major > 5)
        {
          var domain = AppDomain.CurrentDomain;
          if (domain != null)
            domain.AssemblyResolve += FlamingoAssemblyResolve;
        }

        LoadCDll();
      }
      catch (Exception ex)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }

      g_initialized = true;
    }

    // ReSharper disable once InconsistentNaming
    private static Assembly FlamingoAssemblyResolve(object sender, ResolveEventArgs args)
    {
      // Handles only requests whose name starts with "McNeel.License,"; the comma excludes
      // assemblies that merely share the prefix.
      if (args.Name == null || !args.Name.StartsWith("McNeel.License,", StringComparison.Ordinal))
        return null;

      var process = Process.GetCurrentProcess();
      if (process == null)
        return null;
      // Looks for the assembly beside the host executable.
      var target = Path.Combine(Path.GetDirectoryName(process.MainModule.FileName), "Mcneel.License.dll");

      if (!File.Exists(target))
        return null;

      try
      {
        var result = Assembly.LoadFile(target);
        if (result != null)
          AppDomain.CurrentDomain.AssemblyResolve -= FlamingoAssemblyResolve;
        return result;
      }
      catch (Exception)
      { }

      // Load errors are swallowed and null is returned, leaving resolution to other handlers.
      return null;
    }
    
    public static void OnPlugInLoaded()
    {
      if (g_on_load_plugin)
        return;
      g_on_load_plugin = true;
    }

    public static bool IsRunningAs64BitProcess
    {
      get
      {
        // Reports the bitness of the process. RunningInWin64 asks the OS instead, so a 32-bit
        // process on 64-bit Windows gets false here and true there.
        return Environment.Is64BitProcess;
      }
    }

    public static bool RunningInWin64
    {
      get { return UnsafeNativeMethods.Interop_RunningIn64BitWindows(); }
    }

    public static bool RunningInWin32
    {
      get { return !RunningInWin64; }
    }

    public static RunEditorSuccess RunImageEditor(RunMode mode, bool printErrors, string fileName)
    {
      // Set image editor path.
      var strImageEditor = "nXtImageEditor";
      // The platform follows OS bitness: on 64-bit Windows the path becomes <assembly
      // dir>\x64\nXtImageEditor64.exe.
      var platform = "x86";
      if (RunningInWin64)
      {
        platform = "x64";
        strImageEditor += "64";
      }
      strImageEditor = String.Format("{0}{1}{2}{1}{3}.exe", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
        Path.DirectorySeparatorChar, platform, strImageEditor);

      var caption = Localization.LocalizeString("Image Editor Error", 342);

      try
      {
        if (!File.Exists(strImageEditor))
        {
          RunErrorMessage(mode, printErrors, String.Format(Localization.LocalizeString("Image editor \"{0}\" is not installed.", 343), strImageEditor), caption);
          return RunEditorSuccess.NotInstalled;
        }

        RhinoApp.WriteLine(String.Format(Localization.LocalizeString("Loading image editor {0}", 344), strImageEditor));
        // Lets Rhino process pending messages so the command-line text appears before the launch.
        RhinoApp.Wait();

        var strArguments = String.Empty;
        if (!String.IsNullOrEmpty(fileName))
        {
          // The name is resolved through Toolkit.FindFile; an unresolved name returns FileNotFound
          // without launching.
          var foundFile = Toolkit.FindFile(fileName);
          if (String.IsNullOrEmpty(foundFile))
          {
            RunErrorMessage(mode, printErrors, String.Format(Localization.LocalizeString("Image file \"{0}\" not found.", 345), fileName), caption);
            return RunEditorSuccess.FileNotFound;
          }

          // The argument is the quoted path followed by /t.
          strArguments = String.Format(@"""{0}"" /t", foundFile);
        }

        // True either when no file was given, so both strings are empty, or when a file was found,
        // so both are non-empty.
        if (String.IsNullOrEmpty(fileName) == String.IsNullOrEmpty(strArguments))
        {
          var psi = new ProcessStartInfo(strImageEditor, strArguments);
          var process = Process.Start(psi);
          // A process that has already exited counts as a failed start.
          if (process == null || process.HasExited)
          {
            RunErrorMessage(mode, printErrors, String.Format(Localization.LocalizeString("Error starting external image editor \"{0}\".", 346), strImageEditor), caption);
            return RunEditorSuccess.ErrorStarting;
          }
        }
      }
      catch (Exception ex)
      {
        // Exception details reach the user only in interactive mode, even when printErrors is set.
        if (mode == RunMode.Interactive)
          RunErrorMessage(mode, printErrors, String.Format(Localization.LocalizeString("Exception caught: {0}\n\nStack trace:{1}\n", 347), ex.Message, ex.StackTrace), caption);
        return RunEditorSuccess.ExceptionCaught;
      }

      // The editor is started but not awaited, so this result does not reflect any edit.
      return RunEditorSuccess.SuccessFileNotModified;
    }

    public static RunEditorSuccess RunFarmMonitor(RunMode mode, bool printErrors)
    {
      var is64 = RunningInWin64;
      // On 64-bit Windows this is nXtFarmMonitor64.exe.
      var strFarmMonitor = "nXtFarmMonitor" + (is64 ? "64" : "") + ".exe";

      var strFarmMonitorFullPath = String.Empty;
      try
      {
        // The registry InstallPath is tried first; on 64-bit Windows the plain nXtFarmMonitor.exe
        // in the same folder is the fallback.
        using (var key = OpenFarmRegistryKey(false))
        {
          if (key != null)
          {
            if (key.GetValue("InstallPath") is string strInstallPath && !String.IsNullOrEmpty(strInstallPath))
            {
              var strFarmMonitorFullPath64 = Path.Combine(strInstallPath, strFarmMonitor);
              if (File.Exists(strFarmMonitorFullPath64))
                strFarmMonitorFullPath = strFarmMonitorFullPath64;
              else if (is64)
              {
                var strFarmMonitorFullPath32 = Path.Combine(strInstallPath, "nXtFarmMonitor.exe");
                if (File.Exists(strFarmMonitorFullPath32))
                  strFarmMonitorFullPath = strFarmMonitorFullPath32;
              }
            }
          }
        }
      }
      catch (Exception exception)
      {
        // Registry errors are reported, and the search falls through to the folders beside the
        // assembly.
        Rhino.Runtime.HostUtils.ExceptionReport(exception);
      }

      if (String.IsNullOrEmpty(strFarmMonitorFullPath))
      {
        // ReSharper disable once AssignNullToNotNullAttribute
        strFarmMonitorFullPath = Path.Combine(Path.Combine(
          Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
          is64 ? "x64" : "x86"), strFarmMonitor);

        // On 64-bit Windows, if the 64-bit monitor is missing, the plain executable in the x86
        // folder is used.
        if (!File.Exists(strFarmMonitorFullPath) && is64)
          strFarmMonitorFullPath = Path.Combine(Path.Combine(
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "x86"), "nXtFarmMonitor.exe");
      }

      var caption = Localization.LocalizeString("Farm Monitor Error", 348);

      try
      {
        if (!File.Exists(strFarmMonitorFullPath))
        {
          RunErrorMessage(mode, printErrors, String.Format(Localization.LocalizeString("Farm monitor \"{0}\" is not installed.", 349), strFarmMonitorFullPath), caption);
          return RunEditorSuccess.NotInstalled;
        }

        RhinoApp.WriteLine(String.Format(Localization.LocalizeString("Loading Farm Monitor {0}", 350), strFarmMonitorFullPath));
        RhinoApp.Wait();

        // Reuses a running instance only if its full path matches, ignoring case; the first match
        // wins.
        var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(strFarmMonitorFullPath));
        Process process = null;
        for (var i = 0; null == process && i < processes.Length; ++i)
          if (0 == String.Compare(processes[i].MainModule.FileName, strFarmMonitorFullPath, StringComparison.InvariantCultureIgnoreCase))
            process = processes[i];
        if (null != process)
        {
          // If the window cannot be restored and activated, a new instance is started instead.
          if (!Runtime.HostUtils.RestoreAndActivateWindow(process.MainWindowHandle))
            process = null;
        }

        var psi = new ProcessStartInfo(strFarmMonitorFullPath, "");
        var result = process ?? Process.Start(psi);
        if (result == null || result.HasExited)
          RunErrorMessage(mode, printErrors,
            String.Format(Localization.LocalizeString("Error starting external Farm Monitor \"{0}\"", 351),
              strFarmMonitorFullPath), caption);

        // ReSharper disable once RedundantConditionalExpressionChainedTernaryExpression
        return (result != null && !result.HasExited) ? RunEditorSuccess.SuccessFileNotModified : RunEditorSuccess.ErrorStarting;
        
      }
      catch (Exception ex)
      {
        if (mode == RunMode.Interactive)
          RunErrorMessage(mode, printErrors, String.Format(Localization.LocalizeString("Exception caught: {0}\n\nStack trace:{1}\n", 352), ex.Message, ex.StackTrace), caption);
        return RunEditorSuccess.ExceptionCaught;
      }
    }

    /// <summary>
    /// Opens the farm settings registry key.
    /// </summary>
    /// <returns>The registry key, or null if key not found.</returns>
    public static RegistryKey OpenFarmRegistryKey(bool writable)
    {
      // Tries HKLM, then HKCU for the plain path, then both again for the Wow6432Node path, and
      // returns the first key found. The caller must dispose the key.
      var result = Registry.LocalMachine.OpenSubKey(FARM_KEY_PATH, writable);
      if (result != null)
        return result;

      result = Registry.CurrentUser.OpenSubKey(FARM_KEY_PATH, writable);
      if (result != null)
        return result;

      result = Registry.LocalMachine.OpenSubKey(FARM_KEY_PATH32, writable);
      if (result != null)
        return result;

      result = Registry.CurrentUser.OpenSubKey(FARM_KEY_PATH32, writable);
      return result;
    }

    public static RegistryKey CreateFarmRegistryKey()
    {
      try
      {
        // Tries HKLM first and falls back to HKCU when access is denied; returns null if both
        // fail. Other exception types propagate to the caller.
        var result = Registry.LocalMachine.CreateSubKey(FARM_KEY_PATH);
        if (result != null)
          return result;
      }
      catch (SecurityException)
      { }
      catch (UnauthorizedAccessException)
      { }

      try
      {
        var result = Registry.CurrentUser.CreateSubKey(FARM_KEY_PATH);
        if (result != null)
          return result;
      }
      catch (SecurityException)
      { }
      catch (UnauthorizedAccessException)
      { }

      return null;
    }

    private static void RunErrorMessage(RunMode mode, bool printErrors, string message, string caption)
    {
      // printErrors controls command-line output, while the dialog depends only on interactive
      // mode, so both, either or neither can happen.
      if (printErrors)
        RhinoApp.WriteLine(message);
      if (mode == RunMode.Interactive)
        Flamingo.UI.MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
    }
  }
}
