/*
 * Acts as the Rhino render plug-in. OnLoad registers content, panels, menu update handlers and a
 * light display conduit, then runs the optional start-up steps selected by FlamingoStartUp flags,
 * several of which defer their work to RhinoApp.Idle. Render commands first pass through
 * PreRunCommand, which can make Flamingo the current renderer and check the license; a RenderModel
 * is then initialized inside an FpuSloppyCall and handed to the RDK pipeline. OnSetCurrent and a
 * one-shot timer show or close the control panel as the current renderer changes. Version numbers,
 * the licensed owner and the add-environment method are looked up once and cached in fields, and
 * scene settings travel through the 3dm file as a versioned chunk holding an ArchivableDictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

using Rhino;
using Rhino.Collections;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.Render;
using Rhino.Runtime;
using Rhino.UI;

using Flamingo.Internal.Geometry;

namespace Flamingo
{
  public partial class FlamingonXtPlugIn : RenderPlugIn, Internal.LicenseAccess.IMethods, Internal.IPlugInAccess
  {
    /// <summary>
    /// Each value is cast to int and passed with Runtime.ToolkitDll to CreateShortcut, so it
    /// selects the icon the shortcut shows.
    /// </summary>
    public enum ShortcutIcon
    {
      FlamingoMaterials = 1,
      FlamingoPlants = 2,
      Rhino = 3
    }
    /// <summary>
    /// Sets the static Instance as soon as the plug-in object is built; MajorVersion,
    /// CreateShortcuts and the other statics that go through Instance work only after this.
    /// </summary>
    public FlamingonXtPlugIn()
    {
      Instance = this;
      PerferBasicContent = false;
    }
    
    /// <summary>Singleton access. Can only be called when the plug-in is loaded</summary>
    public static FlamingonXtPlugIn Instance { get; private set; }

    /// <summary>
    /// Counts idle passes of LoadLegacyOnIdle that failed to load the legacy plug-in; once it
    /// passes 10 the handler unsubscribes.
    /// </summary>
    private int m_legacy_load_attempts = 0;
    
    // Called when plug-in is being loaded
    protected override LoadReturnCode OnLoad(ref string errorMessage)
    {
      // Stays an error until panel registration succeeds, so an exception from Runtime.Initialize
      // or anything before it lands in the outer catch and the load still fails.
      LoadReturnCode rc = LoadReturnCode.ErrorShowDialog;
      // Read before anything else; each optional step further down runs only when its bit is set
      // in these flags.
      FlamingoStartUp.StartUpOptions startupOptions = FlamingoStartUp.GetStartUpOptions();

      try
      {
        Log.WriteLine("FlamingoBuildConstants");
        Log.WriteLine("VERSION_STRING=5.5.18353.6521");
        Log.WriteLine("MAJOR_MINOR_VERSION_STRING=5.5");
        Log.WriteLine("MAJOR_VERSION_STRING=5");
        Log.WriteLine("MAJOR_VERSION=5");
        Log.WriteLine("MINOR_VERSION=5");
        Log.WriteLine("SVN_VERSION=1010");
        Log.WriteLine("YEAR=2018");
        Log.WriteLine("MONTH=12");
        Log.WriteLine("DAY_OF_MONTH=19");
        Log.WriteLine("HOUR=6");
        Log.WriteLine("MINUTE=52");
        Log.WriteLine("PRE_RELEASE=False");
        
        Log.WriteLine("Previous version exists check");
        
        // The build time comes from the assembly's PE header through CompileDateTime and is
        // printed in the culture of the Flamingo language setting.
        string flamingoVersionString = FlamingonXtPlugIn.VersionString;
        DateTime flamingonxtCompileDateTime = CompileDateTime();
        CultureInfo ci = new CultureInfo(Flamingo.Settings.LanguageId);
        string dateTimeString = flamingonxtCompileDateTime.ToString(ci);
        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Loading {0} {1} built {2}", 24), Name, flamingoVersionString, dateTimeString));

        Log.WriteLine("Expired check");

        Log.WriteLine("Initialize runtime");
        Runtime.Initialize();

        try
        {
          Log.WriteLine("Is running 64-bit? " + System.Environment.Is64BitProcess.ToString());
          Type flamingo_common_type = typeof(Toolkit);
          Log.WriteLine("Register custom RDK content for the Flamingo.Common.dll");
          // Registration is keyed by this plug-in's Id and takes its types from the assembly that
          // holds Toolkit; if this or either panel registration throws, the inner catch ends the
          // load with an error.
          RenderContent.RegisterContent(flamingo_common_type.Assembly, this.Id);
          Log.WriteLine("Register custom mesh providers for the Flamingo.Common.dll");
          CustomRenderMeshProvider.RegisterProviders(flamingo_common_type.Assembly, this.Id);
          Log.WriteLine("Register Flamingo custom panels");

          // Register the panel class
          Type dock_bar_panel_host_type = Flamingo.Settings.ControlPanelAsTabs ? typeof(Windows.Legacy.PanelTabsUserControl) : typeof(Windows.Legacy.FlamingoNXtDockBarUserControlLighting);
          // The host type for the main panel is chosen from the ControlPanelAsTabs setting as it
          // stands at load time.
          Panels.RegisterPanel(this, dock_bar_panel_host_type, Localization.LocalizeString("Flamingo nXt", this, 262 /* Flamingo nXt */), Flamingo.Properties.Resources.prop_FlamingonXt);
          dock_bar_panel_host_type = typeof(Flamingo.Windows.UserControls.Render.RealTimePanel);
          Panels.RegisterPanel(this, dock_bar_panel_host_type, Localization.LocalizeString("RT Flamingo", this, 263), Flamingo.Properties.Resources.prop_FlamingonXt);
        }
        catch (Exception epanel)
        {
          Log.WriteLine(epanel.Message);
          Log.WriteLine(epanel.StackTrace);
          RhinoApp.WriteLine(Localization.LocalizeString("Error registering Flamingo render content, Flamingo will not run.", 119 /* Error registering Flamingo render content, Flamingo will not run. */));
          // Returned directly, so none of the later steps run.
          return LoadReturnCode.ErrorShowDialog;
        }

        // Everything after this point is non-critical and if it fails we don't abandon trying to run Flamingo
        rc = LoadReturnCode.Success;

        // Because rc is already Success, an exception from this or any later step is reported by
        // the outer catch, the remaining steps are skipped, and the load still succeeds.
        Runtime.OnPlugInLoaded();

        Log.WriteLine("Create the custom light display conduit");
        m_light_display_conduit = new Windows.Legacy.FlamingoNXtLightTaggedObjectDisplayConduit();
        // The conduit starts enabled unless the saved LightDisplayConduitEnabled setting says
        // otherwise; the property of the same name writes this setting back.
        bool enable_conduit = Settings.GetBool("LightDisplayConduitEnabled", true);
        m_light_display_conduit.Enabled = enable_conduit;

        Log.WriteLine("Initialize menu handlers");
        // Safe to reach more than once, since SetMenuUpdateHandlers returns early after its first
        // run.
        SetMenuUpdateHandlers();

        // Each optional step is a separate bit test on startupOptions, and the steps run in the
        // order written here.
        if ((startupOptions & FlamingoStartUp.StartUpOptions.Help) == FlamingoStartUp.StartUpOptions.Help)
        {
          Log.WriteLine("Initialize the Flamingo help system");
          InitializeHelp();
        }

        if ((startupOptions & FlamingoStartUp.StartUpOptions.DropTarget) == FlamingoStartUp.StartUpOptions.DropTarget)
        {
          Log.WriteLine("Initialize the material and plant file drop target");
          FileDropTarget.Initialize();
        }

        // Static handler: whenever Rhino deletes a rendered image file, side files named after it
        // are removed too.
        Rhino.Render.ImageFile.Deleted += RenderImageDeletedEvent;

        Log.WriteLine("Raise PlugInLoaded event");
        // Raised after content, panels, conduit and menus are set up, but before libraries,
        // shortcuts, legacy loading and the other later steps.
        if (PlugInLoaded != null)
          PlugInLoaded(this, EventArgs.Empty);

        if ((startupOptions & FlamingoStartUp.StartUpOptions.Libraries) == FlamingoStartUp.StartUpOptions.Libraries)
        {
          Log.WriteLine("Download and install the libraries for the current language version");
          // Where WPF cannot load (Mono), neither can the libraries class, which holds its progress
          // window: that is logged, and the steps after it still run.
          try
          {
            LoadLibraries();
          }
          catch (Exception ex)
          {
            Log.WriteLine(ex.Message);
          }
        }

        if ((startupOptions & FlamingoStartUp.StartUpOptions.CreateShorcuts) == FlamingoStartUp.StartUpOptions.CreateShorcuts)
        {
          Log.WriteLine("Create Flamingo content folder shortcuts");
          CreateShortcuts();
        }

        if ((startupOptions & FlamingoStartUp.StartUpOptions.RegisterLegacyPlugIn) == FlamingoStartUp.StartUpOptions.RegisterLegacyPlugIn)
        {
          Log.WriteLine("Register legacy plug-in");
          // Only subscribes an idle handler; the legacy plug-in itself loads later, on an idle
          // pass.
          RegisterLegacyPlugIn();
        }

        if ((startupOptions & FlamingoStartUp.StartUpOptions.InternetExplorerConfiguration) == FlamingoStartUp.StartUpOptions.InternetExplorerConfiguration)
        {
          Log.WriteLine("Make sure the WebBrowser controls IE version is set before using and instances of <WebBrowser>");
          Windows.InternetExplorerConfiguration.Initialize();
        }

        if ((startupOptions & FlamingoStartUp.StartUpOptions.ShellExtension) == FlamingoStartUp.StartUpOptions.ShellExtension)
        {
          Log.WriteLine("Register shell extension if necessary");
          // Also defers the actual registration to an idle handler.
          RegisterShellExtension();
        }

        if ((startupOptions & FlamingoStartUp.StartUpOptions.Splash) == FlamingoStartUp.StartUpOptions.Splash)
        {
          Log.WriteLine("Display Flamingo splash screen");
          ShowSplashScreen();
        }
      }
      catch (Exception ex)
      {
        Log.WriteLine(ex.Message);
        Log.WriteLine(ex.StackTrace);
        // Reports the exception to Rhino; rc keeps whatever value it had when the exception was
        // thrown.
        HostUtils.ExceptionReport(ex);
      }

      return rc;
    }

    // Apart from OnLoad: where the libraries class cannot load, a method that names it fails as a
    // whole, and OnLoad would not run at all.
    static void LoadLibraries()
    {
      Flamingo.Internal.Libraries.Load();
    }

    /// <summary>
    /// Deletes this plug-in's registration key under the current user and tells the user whether
    /// that worked.
    /// </summary>
    public void UnInstall()
    {
      // Uninstall the current user copy
      string registry_path = Windows.Interop.GetRhinoPlugInsRegistryPath(true);
      // The key name is the plug-in id in lower case with any braces trimmed, appended to the
      // plug-ins registry path.
      string registry_key = System.IO.Path.Combine(registry_path, FlamingoIds.PlugIn.ToString().ToLower(CultureInfo.InvariantCulture).TrimStart(new char[] { '{' }).TrimEnd(new char[] { '}' }));

      RegistryKey[] root_keys = new RegistryKey[2] { Registry.CurrentUser, Registry.CurrentUser };
      int delete_errors = 0;
      // Each attempt that throws, including one for a missing key, adds one error; the exception
      // itself is discarded.
      foreach (var root in root_keys)
      {
        try { root.DeleteSubKeyTree(registry_key); }
        catch { delete_errors += 1; }
      }

      // Success is reported when at least one attempt over root_keys did not throw; only when
      // every attempt failed does the error box show.
      if (delete_errors < root_keys.Length)
      {
        Flamingo.UI.MessageBox.Show(
          Localization.LocalizeString("Flamingo was successfully uninstalled and will not run after closing Rhino.", this, 159 /* Flamingo was successfully uninstalled and will not run after closing Rhino. */),
          Localization.LocalizeString("Flamingo Uninstalled", 160 /* Flamingo Uninstalled */));
      }
      else
      {
        Flamingo.UI.MessageBox.Show(
          Localization.LocalizeString("Unable to uninstall Flamingo", this, 198),
          Localization.LocalizeString("Flamingo Uninstall Error", 220 /* Flamingo Uninstall Error */));
      }
    }

    /// <summary>
    /// Does nothing when Rhino already knows the legacy plug-in id; otherwise loading is retried on
    /// each idle pass by LoadLegacyOnIdle.
    /// </summary>
    protected void RegisterLegacyPlugIn()
    {
      bool system_installed;
      bool user_copy_has_been_seen;
      bool id_exists = PlugIn.PlugInExists(Legacy.FlamingoNXtPlugInIds.nXt, out system_installed, out user_copy_has_been_seen);
      if (id_exists)
      {
        return;
      }

      RhinoApp.Idle += LoadLegacyOnIdle;
    }

    // Allow loading the Flamingo OEM plug-in on idle
    void LoadLegacyOnIdle(object sender, EventArgs e)
    {
      try
      {
        Log.WriteLine("LoadLegacyOnIdle Start");

        // Looks for Legacy\Flamingo.Legacy.dll beside this assembly; when the file is missing the
        // result stays ErrorUnknown and the pass counts as a failed attempt.
        string plug_in_folder_path = System.IO.Path.GetDirectoryName(typeof(FlamingonXtPlugIn).Assembly.Location);
        if (plug_in_folder_path == null)
          return;
        plug_in_folder_path = System.IO.Path.Combine(plug_in_folder_path, "Legacy");
        string legacy_plug_in_path = System.IO.Path.Combine(plug_in_folder_path, "Flamingo.Legacy.dll");
        LoadPlugInResult load_plugin_result = LoadPlugInResult.ErrorUnknown;
        if (System.IO.File.Exists(legacy_plug_in_path))
        {
          Guid plugin_id;
          load_plugin_result = PlugIn.LoadPlugIn(legacy_plug_in_path, out plugin_id);
        }

        // Only Success and SuccessAlreadyLoaded set load_state to 0; every other result leaves it
        // at -1.
        int load_state = -1;
        switch (load_plugin_result)
        {
          case LoadPlugInResult.Success:
          case LoadPlugInResult.SuccessAlreadyLoaded:
            load_state = 0; // happy because (PlugIn.LoadPlugIn(legacy_plug_in_path, out plugin_id) == LoadPlugInResult.Success)
            break;
        }

        // The counter increments only after a failure, because || stops at a true left side; the
        // eleventh failure raises it to 11 and unsubscribes, so at most 11 failing passes run.
        if ((load_state >= 0) || (++m_legacy_load_attempts > 10))
          RhinoApp.Idle -= LoadLegacyOnIdle; // Stop trying after success or too many attempts

        Log.WriteLine("LoadLegacyOnIdle end");
      }
      catch (Exception ex)
      {
        // Any exception also ends the retries.
        RhinoApp.Idle -= LoadLegacyOnIdle;
        Log.WriteLine(ex.Message);
        Log.WriteLine(ex.StackTrace);
      }
    }

    // Called when Rhino is being closed and plug-in will be unloaded
    protected override void OnShutdown()
    {
      // Check if there is any update for the plug-in and install it now if
      // there is an update.
      AskAndInstallUpdates();
    }

    /// <summary>
    /// Skipped when Rhino runs automated or no update is waiting; updates install only if the
    /// prompt closes with OK, and every exception is swallowed so shutdown continues.
    /// </summary>
    private void AskAndInstallUpdates()
    {
      try
      {
        if (RhinoApp.IsRunningAutomated) return;
        if (!Toolkit.IsUpdateAvailable) return;
        using (var dialog = new Flamingo.Windows.Forms.InstallNowPrompt())
        {
          dialog.ShowDialog();
          if (dialog.DialogResult != DialogResult.OK)
            return;
        }
        Toolkit.UpdateService.InstallUpdates();
        return;
      }
      catch (Exception)
      {
        return;
      }
    }

    /// <summary>
    /// Returns the registered server path under the shell extension's CLSID key, or empty when the
    /// key is missing or reading throws; a default value that is not a string gives null.
    /// </summary>
    protected string GetRegisterdShellExtension()
    {
      try
      {
        RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{3E9E6F24-D1B5-406E-AFE7-BCEC2702213C}\InprocServer32");
        if (key == null)
        {
          return string.Empty;
        }

        return key.GetValue(null) as string;
      }
      catch
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// True only when the local DLL exists and the registered path is null, empty or names a
    /// missing file; a registered path to another existing file returns false.
    /// </summary>
    protected bool NeedToInstallShellExtension(string currentShellExtension)
    {
      if (string.IsNullOrEmpty(currentShellExtension) || !System.IO.File.Exists(currentShellExtension))
      {
        return false;
      }

      string registeredShellExtension = GetRegisterdShellExtension();
      if (string.IsNullOrEmpty(registeredShellExtension) || !System.IO.File.Exists(registeredShellExtension))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Picks the x64 or x86 subfolder beside this assembly by process bitness, together with the
    /// DLL name that goes with it.
    /// </summary>
    protected void GetShellExtensionFileName(out string directory, out string fileName)
    {
      bool is_64 = Runtime.RunningInWin64;
      directory = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), is_64 ? "x64" : "x86");
      fileName = Path.Combine(directory, is_64 ? "ArMatThumb64.dll" : "ArMatThumb.dll");
    }

    /// <summary>
    /// Windows only; skipped when registration is not needed or ActiveUser.CanInstall is false, and
    /// otherwise deferred to the next idle pass. Exceptions are reported rather than thrown.
    /// </summary>
    protected void RegisterShellExtension()
    {
      try
      {
        if (!HostUtils.RunningOnWindows)
        {
          return;
        }

        string extension_plug_in_folder_path;
        string current_shell_extension;
        GetShellExtensionFileName(out extension_plug_in_folder_path, out current_shell_extension);
        if (!NeedToInstallShellExtension(current_shell_extension))
        {
          return;
        }

        if (!Flamingo.Internal.ActiveUser.CanInstall)
        {
          return;
        }

        RhinoApp.Idle += RegisterShellExtensionOnIdle;
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }

    // Register the shell extension on idle
    void RegisterShellExtensionOnIdle(object sender, EventArgs e)
    {
      try
      {
        // Unsubscribed first, so registration is attempted once even if a later step throws.
        RhinoApp.Idle -= RegisterShellExtensionOnIdle;

        // Users who are not administrators are warned before the elevation prompt that the runas
        // verb triggers.
        if (!Flamingo.Internal.ActiveUser.IsAdministrator)
          Flamingo.UI.MessageBox.Show(
            Localization.LocalizeString("Flamingo needs to install its thumbnail extenstion, close this dialog, then click on the \"Yes\" button when asked \"Allow this app to make changes to your PC\".", this, 153 /* Flamingo needs to install its thumbnail extenstion, close this dialog, then click on the "Yes" button when asked "Allow this app to make changes to your PC". */),
            Localization.LocalizeString("Installing Flamingo File Preview Plug-in", this, 313 /* Installing Flamingo File Preview Plug-in */),
            MessageBoxButtons.OK,
            MessageBoxIcon.Exclamation,
            MessageBoxDefaultButton.Button1,
            MessageBoxOptions.ServiceNotification);  // MB_SERVICE_NOTIFICATION - Show request to user regardless of whether the user is logged on or not.

        string extension_plug_in_folder_path;
        string current_shell_extension;
        GetShellExtensionFileName(out extension_plug_in_folder_path, out current_shell_extension);
        // regsvr32 with /s registers the DLL silently. The runas verb asks for elevation and needs
        // UseShellExecute true. Process.Start returns without waiting, so the outcome is not
        // checked here.
        ProcessStartInfo start_info = new ProcessStartInfo("regsvr32");
        start_info.Arguments = "/s \"" + current_shell_extension + "\"";
        start_info.Verb = "runas"; // elevate
        start_info.UseShellExecute = true;
        start_info.CreateNoWindow = true;
        start_info.WorkingDirectory = extension_plug_in_folder_path;
        Process.Start(start_info);
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// Shows the splash unless RecomendRhino5Sr13.ShowMessage returns true or the ShowSplashWindow
    /// setting is off.
    /// </summary>
    protected void ShowSplashScreen()
    {
      if (Flamingo.ViewModels.RecomendRhino5Sr13.ShowMessage())
        return; // user is being nasty and doesn't want to run a recommended version of Rhino

      if (Flamingo.Settings.ShowSplashWindow == false)
        return; // user is being nasty and doesn't want to see a nice new dialog box

      Flamingo.Windows.Wpf.Splash.ShowSplash();
    }

    /// <summary>
    /// Links the render content folder and the Flamingo library folders to each other. Two
    /// shortcuts go into the render content folder, and a back-link goes into the materials folder,
    /// the plants folder and their parent. Quits early when the render content folder is absent or
    /// Libraries.OutputDirectory fails.
    /// </summary>
    private static void CreateShortcuts()
    {
      try
      {
        string rdk_folder = GetDefaultRdkLibraryFolder();
        if (!Directory.Exists(rdk_folder))
        {
          return;
        }

        string rhino_content_folder;
        string flamingo_material_folder;
        string flamingo_plants_folder;
        if (!Flamingo.Internal.Libraries.OutputDirectory(out rhino_content_folder, out flamingo_material_folder, out flamingo_plants_folder))
        {
          return;
        }

        CreateFolderShortcut(Path.Combine(rdk_folder, Localization.LocalizeString("Flamingo Materials", Instance, 264) + ".lnk"), flamingo_material_folder, ShortcutIcon.FlamingoMaterials);
        CreateFolderShortcut(Path.Combine(rdk_folder, Localization.LocalizeString("Flamingo Plants", Instance, 265) + ".lnk"), flamingo_plants_folder, ShortcutIcon.FlamingoPlants);

        string rhino_render_content_folder_link = Localization.LocalizeString("Rhino Render Content", 270) + ".lnk";
        // The same localized link name is reused in all three folders that get a back-link.
        CreateFolderShortcut(Path.Combine(flamingo_material_folder, rhino_render_content_folder_link), rdk_folder, ShortcutIcon.Rhino);
        CreateFolderShortcut(Path.Combine(flamingo_plants_folder, rhino_render_content_folder_link), rdk_folder, ShortcutIcon.Rhino);
        // The parent of the materials folder also gets a back-link; GetDirectoryName returns null
        // for a root path, and then this step is skipped.
        string parent_folder = Path.GetDirectoryName(flamingo_material_folder);
        if (parent_folder != null)
        {
          CreateFolderShortcut(Path.Combine(parent_folder, rhino_render_content_folder_link), rdk_folder, ShortcutIcon.Rhino);
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
        return;
      }
    }

    /// <summary>
    /// Returns Render Content under the roaming profile language folder, or empty when that folder
    /// is blank; an empty path then fails the Directory.Exists test in CreateShortcuts.
    /// </summary>
    private static string GetDefaultRdkLibraryFolder()
    {
      string folderPath = Windows.Interop.RoamingProfileCurrentLanguageFolder;

      if (!String.IsNullOrWhiteSpace(folderPath))
      {
        return Path.Combine(folderPath, "Render Content");
      }
      return String.Empty;
    }

    /// <summary>
    /// Failures are swallowed per shortcut, so one link that cannot be made does not stop
    /// CreateShortcuts from making the rest.
    /// </summary>
    private static void CreateFolderShortcut(string lnkFileName, string folderLinkedTo, ShortcutIcon flamingoIcon)
    {
      try
      {
        Windows.Extensions.Interop.CreateShortcut(lnkFileName, folderLinkedTo, null, Runtime.ToolkitDll, (int)flamingoIcon);
      }
      catch (Exception)
      {
        return;
      }
    }

    // Deleting rendered files and any associated temporary files we may have generated - RH-31668
    private static void RenderImageDeletedEvent(object sender, ImageFileEventArgs e)
    {
      try
      {
        if (string.IsNullOrEmpty(e.FileName))
        {
          return;
        }

        string directory = System.IO.Path.GetDirectoryName(e.FileName);
        if (directory == null)
        {
          return;
        }

        // The pattern is the whole deleted file name plus .Flamingo*: for a deleted a.png it
        // matches a.png.Flamingo1 in the same folder but not a.Flamingo.
        string search_pattern = System.IO.Path.GetFileName(e.FileName) + ".Flamingo*";
        foreach (var file in System.IO.Directory.EnumerateFiles(directory, search_pattern))
        {
          // A delete that throws ends the loop, and any files not yet reached are left in place.
          System.IO.File.Delete(file);
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// Hooks control help requests, then registers three assemblies with the same product, version
    /// and language list: this one, the one holding FlamingoHelp and the one holding RMAUI_Util.
    /// </summary>
    private void InitializeHelp()
    {
      MIROZO.WinForms.RMAUI_Util.ControlHelpRequested += Flamingo.UI.FlamingoHelp.HelpFromControlParent;
      Flamingo.UI.Help.Initialize(Flamingo.UI.FlamingoHelp.Product, Flamingo.UI.FlamingoHelp.ProductVersion, this.GetType().Assembly, Flamingo.UI.FlamingoHelp.SupportedLanguages);
      Flamingo.UI.Help.Initialize(Flamingo.UI.FlamingoHelp.Product, Flamingo.UI.FlamingoHelp.ProductVersion, typeof(Flamingo.UI.FlamingoHelp).Assembly, Flamingo.UI.FlamingoHelp.SupportedLanguages);
      Flamingo.UI.Help.Initialize(Flamingo.UI.FlamingoHelp.Product, Flamingo.UI.FlamingoHelp.ProductVersion, typeof(MIROZO.WinForms.RMAUI_Util).Assembly, Flamingo.UI.FlamingoHelp.SupportedLanguages);
    }

    #region licensing
    
    /// <summary>
    /// Fetched lazily: one GetLicenseOwner call fills both the user and the company field. An empty
    /// result is not cached, so the lookup repeats on the next read.
    /// </summary>
    internal string LicensedUser
    {
      get
      {
        if (!String.IsNullOrEmpty(m_licensed_user))
          return m_licensed_user;
        this.GetLicenseOwner(out m_licensed_user, out m_licensed_company);
        return m_licensed_user;
      }
    }
    string m_licensed_user;

    /// <summary>
    /// Shares the cache with LicensedUser; whichever property is read first fills both fields.
    /// </summary>
    internal string LicensedCompany
    {
      get
      {
        if (!String.IsNullOrEmpty(m_licensed_company))
          return m_licensed_company;
        this.GetLicenseOwner(out m_licensed_user, out m_licensed_company);
        return m_licensed_company;
      }
    }
    string m_licensed_company;

    #endregion
    
    /// <summary>
    /// Registers only once, because the early return when m_menu_ids already has entries keeps
    /// handlers from being added twice.
    /// </summary>
    void SetMenuUpdateHandlers()
    {
      if (m_menu_ids.Count > 0)
        return;

      // Each key is a menu id, and each value lists the items in that menu whose enabled state
      // follows whether Flamingo is the current render plug-in.
      m_menu_ids.Add(new Guid("D58CEAE7-FDB0-4104-80DA-274B94AD44A9"), // Render menu
             new Guid[] { new Guid("b575c087-a3de-4cc6-80ce-7fddd0a71c43") }); // Render Preview

      Guid flamingo_menu_guid = new Guid("33a98200-e467-4e21-aaeb-1de533a12887");
      m_menu_ids.Add(flamingo_menu_guid,
                                new Guid[] { new Guid("b7a5fa96-c998-4af0-81e8-be25f842069f"), // Render
                                             new Guid("4d5b309d-5d81-4641-b057-c891aaa74d5e")}); // Automation Queue

      m_menu_ids.Add(new Guid("b3d79585-e155-4e89-a4f1-3ba798e9d3f8"),// Insert Menu
                                new Guid[] { new Guid("e50c9e5c-3a9d-42f1-bca9-920ef3b81dee"),// Environment
                                             new Guid("dac1f0ee-da5f-4e1d-a8a4-8aa27cf155fe"), // Ground Plane
                                             new Guid("55ff8da1-8d37-4570-aa60-59281f9ca206"), // Decal
                                             new Guid("43d0abb3-dbe2-4bbf-8625-8d0de4e9d526")});// Edit Decal

      m_menu_ids.Add(new Guid("5a9c233f-066a-42c7-a7c0-d382e867104f"),// Analysis Menu
                                new Guid[] { new Guid("4f5eea68-e2e7-464e-be13-f20af9e9198f"),// Background
                                             new Guid("fad91707-80da-463a-861b-3ef382586a02"), // Textures
                                             new Guid("317c8fc1-ab39-4800-a7ef-48a7a4b60017"), // Clipping Planes
                                             new Guid("c0eee16a-56e2-4683-8843-8ab3d1974ca0")});// Image
      m_menu_ids.Add(new Guid("8ae771b4-e935-4419-8b5c-847eaae658bf"),// Show Menu
                                new Guid[] { new Guid("d906dd3c-a720-42fe-8809-2ebee811edd8"),// Current
                                             new Guid("205f0a79-be1d-4da6-9351-bbd3237f5244"), // Hide
                                             new Guid("969d007d-9864-4840-8fb2-9ed5084aec56")});// View
      m_menu_ids.Add(new Guid("dc8fbfad-e33d-46d6-9087-f29607f0664d"),// Window Menu
                                new Guid[] { new Guid("d4464e2a-021d-40c4-83cf-d8d981f0ea6b"),// Panels
                                             new Guid("4cd7d733-f965-4c45-a348-050f8743bd5f"), // RhinoRender
                                             new Guid("f2d7d261-a94d-4708-9668-ad694481a2b7")});// Control Panel

      // Every listed item gets OnUpdateMenuItems, which finds its list again through cmdui.MenuId.
      foreach (KeyValuePair<Guid, Guid[]> pair in m_menu_ids)
      {
        foreach (Guid id in pair.Value)
        {
          RuiUpdateUi.RegisterMenuItem(m_rui_file_id, pair.Key, id, OnUpdateMenuItems);
        }
      }

      // These items get handlers of their own and are not in m_menu_ids, so OnUpdateMenuItems
      // leaves them unchanged.
      RuiUpdateUi.RegisterMenuItem(m_rui_file_id, flamingo_menu_guid,
                                  new Guid("bed6fb51-65dd-4129-a57d-8a47b7757046"), // Make Current Render Plug-in
                                  OnUpdateMakeCurrentMenuItem);

      RuiUpdateUi.RegisterMenuItem(m_rui_file_id, flamingo_menu_guid,
                                  new Guid("6fe13a05-f7bb-41b6-bf61-1ed5a7343003"), // Reatime Render Window
                                  OnUpdateRealtimeMenuItem);
      // The menu id repeats the first key in lower case; Guid parsing ignores case, so both name
      // the same menu.
      RuiUpdateUi.RegisterMenuItem(m_rui_file_id, new Guid("d58ceae7-fdb0-4104-80da-274b94ad44a9"), new Guid("924502fc-cee2-44e0-9aa7-90a42e326538"),
                                OnUpdatePanelsToggleFlamingoMenuItem
                                  /* Toggle Flamingo Control Panel */);
    }

    /// <summary>
    /// Menus not in m_menu_ids are ignored. Within a known menu, only the item matching
    /// cmdui.MenuItemId changes, and it is enabled exactly when Flamingo is the current render
    /// plug-in.
    /// </summary>
    public void OnUpdateMenuItems(object sender, RuiUpdateUi cmdui)
    {
      Guid[] ids;
      if (!m_menu_ids.TryGetValue(cmdui.MenuId, out ids))
        return;

      bool current = IsCurrentRenderPlugIn;
      foreach (Guid id in ids.Where(id => cmdui.MenuItemId == id))
      {
        cmdui.Enabled = current;
      }
    }

    /// <summary>
    /// Enabled only while Flamingo is current, and checked while the lighting dock bar panel is
    /// open.
    /// </summary>
    public void OnUpdatePanelsToggleFlamingoMenuItem(object sender, RuiUpdateUi cmdui)
    {
      bool current = IsCurrentRenderPlugIn;
      cmdui.Enabled = current;
      bool show = GetControlPanelVisibilityState();
      cmdui.Checked = show;
    }

    /// <summary>
    /// Once Flamingo is current, the item is disabled and checked, with text saying so. Otherwise
    /// it is enabled, unchecked and offers to make Flamingo current.
    /// </summary>
    public void OnUpdateMakeCurrentMenuItem(object sender, RuiUpdateUi cmdui)
    {
      bool current = IsCurrentRenderPlugIn;
      cmdui.Enabled = !current;
      cmdui.Checked = current;
      cmdui.Text = current
        ? Localization.LocalizeString("Current Render Plug-in Set to Flamingo", this, 257)
        : Localization.LocalizeString("Set Current Render Plug-in to Flamingo", this, 258);
    }

    /// <summary>
    /// Checked while a RealTimePanel is open, matched by the panel type's GUID; enabled only while
    /// Flamingo is current.
    /// </summary>
    public void OnUpdateRealtimeMenuItem(object sender, RuiUpdateUi cmdui)
    {
      bool current = IsCurrentRenderPlugIn;
      cmdui.Enabled = current;

      Type real_time_panel_type = typeof(Flamingo.Windows.UserControls.Render.RealTimePanel);
      Guid[] open_panels = Panels.GetOpenPanelIds();
      cmdui.Checked = open_panels.Contains(real_time_panel_type.GUID);
      cmdui.Enabled = IsCurrentRenderPlugIn;
    }

    public static bool GetControlPanelVisibilityState()
    {
      Guid id;
      var rc = GetControlPanelVisibilityState(out id);
      return rc;
    }

    /// <summary>
    /// Looks for the lighting dock bar panel by its type GUID among the open panels, and a null
    /// list counts as closed. The id is handed back so callers can close that panel.
    /// </summary>
    public static bool GetControlPanelVisibilityState(out Guid id)
    {
      Type flamingo_dock_bar_panel = typeof(Windows.Legacy.FlamingoNXtDockBarUserControlLighting);
      id = flamingo_dock_bar_panel.GUID;
      Guid[] open_panels = Panels.GetOpenPanelIds();
      var rc = ((open_panels != null) && open_panels.Contains(id));
      return rc;
    }
    
    protected override OptionsDialogPage RenderOptionsDialogPage(RhinoDoc doc)
    {
      return new Flamingo.UI.FlamingoDocumentPropertiesDialogPage(doc);
    }

    protected override void OptionsDialogPages(List<OptionsDialogPage> pages)
    {
      pages.Add(new Flamingo.UI.FlamingoOptionsPage());
    }

    /// <summary>
    /// Adds two pages: general object properties and light properties.
    /// </summary>
    protected override void ObjectPropertiesPages(List<ObjectPropertiesPage> pages)
    {
      pages.Add(new Flamingo.UI.FlamingoObjectPropertiesPage());
      pages.Add(new Flamingo.UI.FlamingoObjectPropertiesLightPage());
    }

    protected override void RegisterRenderTabs(RenderTabs tabs)
    {
      Type panel_host_type = typeof(FlamingoRenderPanelHost);
      tabs.RegisterTab(this, panel_host_type, Localization.LocalizeString("Flamingo", this, 219 /* Flamingo */), Flamingo.Properties.Resources.prop_FlamingonXt);
    }

    protected override void RegisterCustomRenderSaveFileTypes(CustomRenderSaveFileTypes saveFileTypes)
    {
      Flamingo.RDK.CustomRenderSaveFileTypeHelper.RegisterCustomRenderSaveFileTypes(saveFileTypes);
    }

    /// <summary>
    /// Null until OnLoad creates it, and stays null if OnLoad failed before that step.
    /// </summary>
    Windows.Legacy.FlamingoNXtLightTaggedObjectDisplayConduit m_light_display_conduit;

    /// <summary>
    /// The getter is false while the conduit is null. The setter returns when nothing changes and
    /// saves the value even without a conduit; otherwise it applies the value and redraws the
    /// active document's views so the change shows at once.
    /// </summary>
    public bool LightDisplayConduitEnabled
    {
      get { return ((m_light_display_conduit != null) && m_light_display_conduit.Enabled); }
      set
      {
        if (value == LightDisplayConduitEnabled)
        {
          return;
        }

        this.Settings.SetBool("LightDisplayConduitEnabled", value);
        if (m_light_display_conduit == null)
        {
          return;
        }

        m_light_display_conduit.Enabled = value;
        RhinoDoc doc = RhinoDoc.ActiveDoc;
        if (doc != null)
        {
          doc.Views.Redraw();
        }
      }
    }
    
    /// <summary>
    /// Static, so handlers can subscribe before the plug-in instance exists.
    /// </summary>
    public static event EventHandler PlugInLoaded;

    #region Internal to the Flamingo development team
    /// <summary>Don't call this from non-Flamingo code!!!</summary>
    static void ClearRdkTempCache()
    {
      string directory = System.IO.Path.GetTempPath();
      // Targets an RDK folder under the system temp path and removes its files and every
      // subfolder.
      string temporaryRdkDirectory = System.IO.Path.Combine(directory, @"McNeel" + System.IO.Path.DirectorySeparatorChar + "RDK");

      try
      {
        if (!Directory.Exists(temporaryRdkDirectory)) return;

        // http://stackoverflow.com/questions/109461/most-efficient-way-to-clear-out-a-directory-with-tons-of-files-in-c-sharp
        var all_directories = new List<string>() { temporaryRdkDirectory };
        // Walks the tree breadth first. Each folder's files are deleted and its subfolders are
        // appended to the list the loop is still reading, so the list ends up holding every
        // folder, with parents before children.
        for (int i = 0; i < all_directories.Count; ++i)
        {
          var folder = all_directories[i];
          foreach (var file in System.IO.Directory.GetFiles(folder))
            System.IO.File.Delete(file);

          var dirs = System.IO.Directory.GetDirectories(folder);
          all_directories.AddRange(dirs);
        }

        // Deleting in reverse order removes each child before its parent, so every
        // Directory.Delete meets an empty folder. Any exception ends the pass silently and leaves
        // the rest in place.
        for (int i = all_directories.Count - 1; i >= 0; --i)
          System.IO.Directory.Delete(all_directories[i]);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Reads the link time stamp from the Windows PE header of the assembly holding Beta. The first
    /// 2048 bytes are read, the int at offset 60 points to the PE signature, and 8 bytes past it
    /// sits the COFF TimeDateStamp, in seconds since the 1970 UTC epoch.
    /// </summary>
    public static DateTime CompileDateTime()
    {
      byte[] b = new byte[2048];
      System.IO.Stream s = null;
      int n;

      try
      {
        s = new System.IO.FileStream(typeof(Flamingo.Internal.Beta).Assembly.Location, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        n = s.Read(b, 0, b.Length);
      }
      finally
      {
        if (s != null)
          s.Close();
      }

      // A file shorter than the buffer yields DateTime.MinValue instead of a time.
      if (n != b.Length)
        return DateTime.MinValue;

      int i = System.BitConverter.ToInt32(b, 60);
      int val = System.BitConverter.ToInt32(b, i + 8);
      // For example, val 3600 gives one hour after the epoch, and in a zone at UTC+2 two more
      // hours are then added.
      DateTime compileDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
      compileDateTime = compileDateTime.AddSeconds(val);
      compileDateTime = compileDateTime.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(compileDateTime).Hours);

      return compileDateTime;
    }

    /// <summary>
    /// -1 marks the version fields as unread; the first read of MajorVersion or MinorVersion fills
    /// all four together through Instance.
    /// </summary>
    static int g_major_version = -1;
    static int g_minor_version;
    static int g_build;
    static int g_revision;
    /// <summary>
    /// 0 marks MajorMinorVersion as not yet parsed.
    /// </summary>
    static double g_major_minor_version;
    static string g_version_string;

    /// <summary>
    /// Copies Major, Minor, Build and Revision of this assembly's version into the four outputs, in
    /// that order.
    /// </summary>
    void GetAssemblyVersion(out int iMajor, out int iMajorRevision, out int iBuild, out int iRevision)
    {
      var assembly_name = this.GetType().Assembly.GetName();
      Version version = assembly_name.Version;
      iMajor = version.Major;
      iMajorRevision = version.Minor;
      iBuild = version.Build;
      iRevision = version.Revision;
    }
    
    /// <summary>Returns the major version of the loaded plug-in</summary>
    public static int MajorVersion
    {
      get
      {
        // Needs Instance to be set, that is, the plug-in to be constructed.
        if (g_major_version < 0)
          Instance.GetAssemblyVersion(out g_major_version, out g_minor_version, out g_build, out g_revision);

        return g_major_version;
      }
    }
    
    /// <summary>Returns the minor version of the loaded plug-in</summary>
    public static int MinorVersion
    {
      get
      {
        if (g_major_version < 0)
          Instance.GetAssemblyVersion(out g_major_version, out g_minor_version, out g_build, out g_revision);

        return g_minor_version;
      }
    }
    
    /// <summary>Returns the major version (i.e. 4.0 or 5.0 or...) of the loaded plug-in</summary>
    public static double MajorMinorVersion
    {
      get
      {
        // Builds "Major.Minor" in the invariant culture and parses it back; for example, 4 and 2
        // give the text 4.2 and the value 4.2. If parsing fails, the field stays 0 and the next
        // read tries again.
        if (g_major_minor_version == 0)
          double.TryParse(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", MajorVersion, MinorVersion), NumberStyles.Float, CultureInfo.InvariantCulture, out g_major_minor_version);
        return g_major_minor_version;
      }
    }

    /// <summary>Returns the build version (i.e. 4.0.15620.0 or 5.0.200010) of the loaded plug-in</summary>
    public static string VersionString
    {
      get
      {
        if (!string.IsNullOrEmpty(g_version_string))
          return g_version_string;

        g_version_string = string.Format("{0}.{1}.{2}.{3}", MajorVersion, MinorVersion, g_build, g_revision);

        return g_version_string;
      }
    }

    /// <summary>
    /// True when Rhino's default render plug-in id equals FlamingoIds.PlugIn.
    /// </summary>
    public static bool IsCurrentRenderPlugIn
    {
      get { return (Rhino.Render.Utilities.DefaultRenderPlugInId == FlamingoIds.PlugIn); }
    }

    /// <summary>
    /// Gate for render commands. With makeCurrent, it asks to make Flamingo current: No returns
    /// Failure, Cancel or closing returns Cancel, and Yes sets it and fails if that did not take.
    /// With getLicense, it fails when no license is obtained. With both flags false, it returns
    /// Success at once.
    /// </summary>
    internal static Result PreRunCommand(RhinoDoc doc, RunMode mode, bool makeCurrent, bool getLicense)
    {
      if (makeCurrent && !IsCurrentRenderPlugIn)
      {
        var result = Flamingo.UI.MessageBox.Show(
          Localization.LocalizeString("Flamingo is not the current render plug-in.\nFlamingo commands will not run if\nFlamingo is not the current render plug-in.\n\nMake Flamingo the current render plug-in?", 170 /* Flamingo is not the current render plug-in.\nFlamingo commands will not run if\nFlamingo is not the current render plug-in.\n\nMake Flamingo the current render plug-in? */),
          /* Make Flamingo Current */ Localization.LocalizeString("Make Flamingo Current", 171),
          MessageBoxButtons.YesNoCancel,
          MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button1);
        if (result != DialogResult.Yes)
        {
          if (result == DialogResult.No)
            return Result.Failure;
          return Result.Cancel;
        }
        Rhino.Render.Utilities.SetDefaultRenderPlugIn(FlamingoIds.PlugIn);
        if (!IsCurrentRenderPlugIn)
          return Result.Failure;
      }

      if (getLicense && !Toolkit.GetLicense())
        return Result.Failure;

      // Licenses that do not expire, and calls without getLicense, return Success here; an
      // expiring license goes on to the expiry message and is cancelled if it has expired by then.
      if (!getLicense || !Toolkit.Expires)
        return Result.Success;

      Toolkit.DisplayExpiredEvalMessage();
      // Loop in "DisplayExpiredEvalMessage" while user decides to get a new license or not
      return Toolkit.Expired ? Result.Cancel : Result.Success;
    }

    /// <summary>
    /// These explicit interface implementations let internal license code reach the protected base
    /// methods through LicenseAccess.IMethods; arguments are forwarded unchanged.
    /// </summary>
    bool Flamingo.Internal.LicenseAccess.IMethods.AskUserForLicense(LicenseBuildType productBuildType, bool standAlone, string textMask, object parentWindow, ValidateProductKeyDelegate validateProductKeyDelegate, OnLeaseChangedDelegate onLeaseChangedDelegate)
    {
      return base.AskUserForLicense(productBuildType, standAlone, textMask, parentWindow, validateProductKeyDelegate, onLeaseChangedDelegate);
    }

    bool Flamingo.Internal.LicenseAccess.IMethods.GetLicense(LicenseCapabilities licenseCapabilities, string textMask, ValidateProductKeyDelegate validateProductKeyDelegate, OnLeaseChangedDelegate leaseChangedDelegate)
    {
      return base.GetLicense(licenseCapabilities, textMask, validateProductKeyDelegate, leaseChangedDelegate);
    }

    /// <summary>
    /// Always refuses: shows a notice and returns false, leaving the properties as they were.
    /// </summary>
    protected override bool ShowDecalProperties(ref List<NamedValue> properties)
    {
      Flamingo.UI.MessageBox.Show(
        Localization.LocalizeString("Flamingo does not support decal property editing.", 26),
        Localization.LocalizeString("Flamingo nXt", 32));

      return false;
    }

    /// <summary>
    /// Features named here get a fixed answer; any other feature falls through to the base class.
    /// </summary>
    protected override bool SupportsFeature(RenderFeature feature)
    {
      switch (feature)
      {
        case RenderFeature.Preview:
        case RenderFeature.RenderWindow:
        case RenderFeature.Render:
        case RenderFeature.BackgroundStyle:
        case RenderFeature.GroundPlane:
        case RenderFeature.ClippingPlanes:
        case RenderFeature.PostEffects:
        case RenderFeature.MaterialRenderMesh:
          return true;
        case RenderFeature.RenderPreview:
          return true;
        case RenderFeature.ModelRenderMesh:
          return false; // not supported by Flamingo.
        case RenderFeature.DedicatedMenu:
          return true;
        case RenderFeature.StopRendering:
        case RenderFeature.RenderLights:
        case RenderFeature.AdvancedMaterials:
          return true;
        case RenderFeature.SupportsSettingsUI:
          return false;
        case RenderFeature.UseSceneEnvironment:
          return false; // can't support this flower - that piece of lies doesn't know about RDK and switching here doesn't switch there and causes all sorts of problems with our UI, etc
        case RenderFeature.AllowSceneEnvironmentOverride:
          return false;
        case RenderFeature.SupportsSuspendedRendering:
          return false;
        case RenderFeature.RenderWindowCrop:
          return false; // Flamingo supports it but we can't and don't want to add:     Rectangle Window = new Rectangle(100,100,100,100); renderer.RenderQuiet(new System.Drawing.Size(1000, 1000), Window);
        case RenderFeature.RenderWindowAutoScale:
        case RenderFeature.CustomSaveFileTypes:
          return false;
      }
      return base.SupportsFeature(feature);
    }

    protected override List<Rhino.FileIO.FileType> SupportedOutputTypes()
    {
      return base.SupportedOutputTypes();
    }

    /// <summary>
    /// Only Full quality renders a real preview. For other qualities the image is either left unset
    /// or filled with the logo or a plain white bitmap.
    /// </summary>
    protected override void CreatePreview(CreatePreviewEventArgs args)
    {
      if (args.Quality == PreviewSceneQuality.Full)
      {
        using (var content_preview = new Flamingo.Render.ContentPreview())
        {
          switch (args.Quality)
          {
            case PreviewSceneQuality.Medium:
              content_preview.RenderPasses = 3;
              break;
            case PreviewSceneQuality.Full:
              // Full quality uses the pass count from the PreviewFinalPassCount setting.
              content_preview.RenderPasses = Flamingo.Settings.PreviewFinalPassCount;
              break;
            default: // etc.Draft, etc.
              content_preview.RenderPasses = 1;
              break;
          }
          // A null result from GeneratePreviewBitmap falls back to the logo scaled to fit the
          // requested size.
          args.PreviewImage = content_preview.GeneratePreviewBitmap(args, null)
                              ?? ResizeImage(Flamingo.Properties.Resources.nxt_icon, args.PreviewImageSize);
        }
      }
      else
      {
        // Returns with PreviewImage unset when the OpenGL quick preview setting is on or the
        // preview was requested because the view changed.
        if (Flamingo.Settings.QuickPreviewUsingOpenGl || (args.Reason == CreatePreviewReason.ViewChanged))
          return;

        if (Flamingo.Settings.PreviewQuickWithLogo)
        {
          args.PreviewImage = ResizeImage(Flamingo.Properties.Resources.nxt_icon, args.PreviewImageSize);
        }
        else
        {
          // A white 24-bit bitmap of exactly the requested size.
          args.PreviewImage = new Bitmap(args.PreviewImageSize.Width, args.PreviewImageSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
          using (var gr = Graphics.FromImage(args.PreviewImage))
            gr.Clear(Color.FromArgb(255, Color.White));
        }
      }
    }

    /// <summary>
    /// Scales by the smaller of the width and height ratios, so the result keeps its aspect ratio
    /// and fits inside size. For example, a 256x128 image with a 64x64 target gets ratios 0.25 and
    /// 0.5, scale 0.25 and a result of 64x32, with sizes truncated to whole pixels.
    /// </summary>
    static Bitmap ResizeImage(Bitmap bitmapToResize, Size size)
    {
      var origWidth = bitmapToResize.Width;
      var origHeight = bitmapToResize.Height;
      float widthRatio = size.Width/(float)origWidth;
      float heightRatio = size.Height/(float)origHeight;
      float heightscale = heightRatio < widthRatio ? heightRatio : widthRatio;
      Bitmap result = new Bitmap((int)(origWidth*heightscale), (int)(origHeight*heightscale), bitmapToResize.PixelFormat);
      using (Graphics g = Graphics.FromImage(result))
      {
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        g.DrawImage(bitmapToResize, 0, 0, result.Width, result.Height);
      }

      return result;
    }

    /// <summary>
    /// Returns the type GUIDs of the Flamingo materials, the environment and the texture.
    /// </summary>
    protected override List<Guid> UiContentTypes()
    {
      // Could be moved to Rhino and shared with other render plug-ins
      var types = new List<Guid>();
      types.AddRange(new Guid[] {
          typeof(FlamingoAdvancedRenderMaterial).GUID,
          typeof(FlamingoClearFinishRenderMaterial).GUID,
          typeof(FlamingoGlassRenderMaterial).GUID,
          typeof(FlamingoGlassRenderMaterial).GUID,// I know but this is what Rhino does so...
          typeof(FlamingoGlossyRenderMaterial).GUID,
          typeof(FlamingoMetalRenderMaterial).GUID,
          typeof(FlamingoPlasticRenderMaterial).GUID,
          typeof(FlamingoSolidColorRenderMaterial).GUID,
          typeof(FlamingoTexturedRenderMaterial).GUID,
          typeof(FlamingoTextureSetRenderMaterial).GUID,
          typeof(FlamingoRenderEnvironment).GUID,
          typeof(FlamingoRenderTexture).GUID});
      return types;
    }
    
    protected override Result Render(RhinoDoc doc, RunMode mode, bool fastPreview)
    {
      return this.FlamingoRender(doc, mode, fastPreview, false);
    }

    /// <summary>
    /// Runs PreRunCommand asking for both current-renderer status and a license; any result other
    /// than Success is passed back unchanged.
    /// </summary>
    Result FlamingoRender(RhinoDoc doc, RunMode mode, bool fastPreview, bool quiet)
    {
      var pre_run_rc = PreRunCommand(doc, mode, true, true);
      if (pre_run_rc != Result.Success) return pre_run_rc;
      return FlamingoRenderLicensed(doc, mode, fastPreview, quiet);
    }

    // The render, once PreRunCommand has let it through.
    Result FlamingoRenderLicensed(RhinoDoc doc, RunMode mode, bool fastPreview, bool quiet)
    {
      // A document without a FlamingoDoc fails before anything else happens.
      FlamingoDoc flamingo_doc = FlamingoDoc.FromRhinoDoc(doc);
      if (flamingo_doc == null)
        return Result.Failure;

      // Render-farm automation hands the whole job to AutomateFarmRenderPipeline, and no local
      // render runs.
      if (flamingo_doc.AutomateRender.Enabled && (flamingo_doc.AutomateRender.Mode == Geometry.FlamingoAutomateRenderMode.RenderFarm))
        return Flamingo.RDK.AutomateFarmRenderPipeline.RenderToFarm(flamingo_doc, mode, this);

      Result rc = Result.Failure;

      try
      {
        using (var fpu_sloppy_call = new FpuSloppyCall())
        {
          using (var model = new Flamingo.Render.RenderModel(FlamingoDoc.FromRhinoDoc(doc)))
          {
            // Started before model initialization and the render, both of which run inside the
            // using block that disposes it.
            fpu_sloppy_call.Start();
            // The flags combine; for example, quiet with automation enabled and fastPreview gives
            // Quiet | AutomateRender | QuickRender.
            RenderModelFlags flags = RenderModelFlags.None;
            if (quiet)
              flags |= RenderModelFlags.Quiet;
            if (flamingo_doc.AutomateRender.Enabled)
              flags |= RenderModelFlags.AutomateRender;
            if (fastPreview)
              flags |= RenderModelFlags.QuickRender;

            // A model that fails to initialize leaves rc at Failure.
            if (model.Initialize(flags, null, System.Drawing.Rectangle.Empty, this.Id))
            {
              using (var renderer = new RDK.FlamingoRdkRenderPipeline(doc, mode, model, false))
              {
                if (quiet)
                {
                  // RenderQuiet(Size) is looked up by reflection and called with Size.Empty.
                  var m = renderer.GetType().GetMethod("RenderQuiet", new Type[] { typeof(Size) });
                  if (m != null)
                    m.Invoke(renderer, new Object[] { Size.Empty });
                }
                else
                  renderer.Render();
                rc = renderer.CommandResult();
              }
            }//if (model.Initialize
          }
        }//using (FpuSloppyCall())
      }
      catch (System.Exception ex)
      {
        // Exceptions are reported, and rc stays Failure.
        HostUtils.ExceptionReport(ex);
      }

      System.GC.Collect();
      return rc;
    }

    // Don't know of a better way to do this - RH-24120 (request)
    // Render the current view to specified cropping region
    public Result BatchRenderView(Flamingo.Render.RenderModel model, ViewportInfo viewportInfo, uint passess, string saveAs, bool saveWithAlpha, Size imageSize)
    {
      Result rc = Result.Failure;

      try
      {
        using (var fpu_sloppy_call = new FpuSloppyCall())
        {
          fpu_sloppy_call.Start();

          // Renders the given viewport quietly; a failed Initialize skips everything else and
          // returns Failure.
          if (model.Initialize(RenderModelFlags.Quiet | RenderModelFlags.UseSpecifiedView, viewportInfo, Rectangle.Empty, this.Id))
          {
            FlamingoView flamingoView = model.FlamingoView;
            // Sets the view's pass limit from passess and its time limit to 0.
            flamingoView.MaxPasses = (int)passess;
            flamingoView.MaxTime = 0;

            // The document's script pass constraint is saved, replaced with passess for this
            // render, and put back after the renderer is disposed.
            int passes = model.FlamingoDoc.RenderScriptConstraints.Passes;
            model.FlamingoDoc.RenderScriptConstraints.Passes = (int)passess;

            using (var renderer = new RDK.FlamingoRdkRenderPipeline(model.RhinoDoc, RunMode.Scripted, model, false))
            {
              try
              {
                // When RenderQuiet(Size) exists, the render uses imageSize; otherwise the plain
                // Render runs, and RhinoApp.Wait is called before the image is saved.
                var m = renderer.GetType().GetMethod("RenderQuiet", new Type[] { typeof(Size) });
                if (m == null) // Rhino 4
                  renderer.Render();
                else
                  m.Invoke(renderer, new Object[] { imageSize }); // RDK renderer.RenderQuiet(imageSize);

                rc = renderer.CommandResult();
                // Saves only when saveAs is not blank; saveWithAlpha is passed through as given.
                if (!string.IsNullOrWhiteSpace(saveAs))
                {
                  if (m == null) // Rhino 4 -= RenderQuiet had a built-in delay =-
                    RhinoApp.Wait();
                  renderer.SaveImage(saveAs, saveWithAlpha);
                }
              }
              finally
              {
                // The window closes even when the render or the save throws.
                renderer.CloseWindow();
              }
            }

            model.FlamingoDoc.RenderScriptConstraints.Passes = passes;
          }//if (model.Initialize
        } //using (FpuSloppyCall())
      }
      catch (System.Exception ex)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }

      System.GC.Collect();
      return rc;
    }

    /// <summary>
    /// Uses the same PreRunCommand gate as Render, then runs the region or in-view render.
    /// </summary>
    protected override Result RenderWindow(RhinoDoc doc, RunMode mode, bool fastPreview, RhinoView view, Rectangle rect, bool inWindow)
    {
      var pre_run_rc = PreRunCommand(doc, mode, true, true);
      if (pre_run_rc != Result.Success) return pre_run_rc;
      return RenderWindowLicensed(doc, mode, fastPreview, view, rect, inWindow);
    }

    // The render of a region or in a view, once PreRunCommand has let it through.
    Result RenderWindowLicensed(RhinoDoc doc, RunMode mode, bool fastPreview, RhinoView view, Rectangle rect, bool inWindow)
    {
      Result rc = Result.Failure;
      // Without a view there is no viewport and no ViewportInfo, so null is passed to Initialize.
      RhinoViewport viewport = (view == null) ? null : view.ActiveViewport;
      using (var fpu_sloppy_call = new FpuSloppyCall())
      {
        using (var model = new Flamingo.Render.RenderModel(FlamingoDoc.FromRhinoDoc(doc)))
        {
          using (var viewport_id = (viewport == null) ? null : new ViewportInfo(viewport))
          {
            fpu_sloppy_call.Start();

            // Only QuickRender and InWindow can be set here; quiet and automation flags are never
            // added on this path.
            RenderModelFlags flags = RenderModelFlags.None;
            if (fastPreview)
              flags |= RenderModelFlags.QuickRender;
            if (inWindow)
              flags |= RenderModelFlags.InWindow;

            if (model.Initialize(flags, viewport_id, rect, this.Id))
            {
              using (var renderer = new RDK.FlamingoRdkRenderPipeline(doc, mode, model, true))
              {
                bool in_render_window = renderer.InRenderWindow;
                // When inWindow is true, the pipeline's own Render is used; when it is false, the
                // view and rectangle go to RenderWindow.
                if (inWindow)
                {
                  renderer.Render();
                }
                else
                {
                  renderer.RenderWindow(view, rect, inWindow);
                }
                rc = renderer.CommandResult();
              }
            }
          }
        }
      }

      System.GC.Collect();
      return rc;
    }

    /// <summary>
    /// On the first activation ever, tracked by ShowControlPanelForTheFirstTime, the flag is
    /// cleared and the panel timer started. Becoming current also adds the default environment to
    /// the active document, and losing current status returns any license reservation.
    /// </summary>
    protected override void OnSetCurrent(bool current)
    {
      if (ShowControlPanelForTheFirstTime & current)
      {
        ShowControlPanelForTheFirstTime = false;
        UpdatePanelVisibility(current);
      }

      // NOTE: current can be false and this is still a current plugin
      if (current)
      {
        RhinoDoc rhino_doc = RhinoDoc.ActiveDoc;
        if (rhino_doc == null)
          return;
        FlamingoDoc flamingo_doc = FlamingoDoc.FromRhinoDoc(RhinoDoc.ActiveDoc);
        if (flamingo_doc != null)
        {
          FlamingoDocAddDefaultEnvironment(flamingo_doc, rhino_doc);
        }
      }
      else
      {
        // Return our license reservation/session if one exists.
        ReturnLicense();
      }
    }

    /// <summary>
    /// Cached lookup of the non-public AddDefaultEnvironment; a failed lookup is not cached and is
    /// tried again on the next call.
    /// </summary>
    static MethodInfo g_add_default_environment;
    static void FlamingoDocAddDefaultEnvironment(Flamingo.FlamingoDoc flamingoDoc, Rhino.RhinoDoc rhinoDoc)
    {
      if (g_add_default_environment == null)
      {
        // The DefaultEnvironment function is private since we don't officially support it right now.
        g_add_default_environment = flamingoDoc.GetType().GetMethod("AddDefaultEnvironment", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
        if (g_add_default_environment == null)
          return;
      }
      // The lookup includes Static only, so the method found is static and reflection ignores the
      // flamingoDoc target; only rhinoDoc reaches it, as its argument.
      g_add_default_environment.Invoke(flamingoDoc, new object[] { rhinoDoc });
    }
    
    /// <summary>
    /// Persisted in plug-in settings; true until OnSetCurrent clears it.
    /// </summary>
    internal bool ShowControlPanelForTheFirstTime
    {
      get { return Settings.GetBool("ShowControlPanelForTheFirstTime", true); }
      set { Settings.SetBool("ShowControlPanelForTheFirstTime", value); }
    }

    /// <summary>
    /// Created once by UpdatePanelVisibility and reused by later calls.
    /// </summary>
    System.Windows.Forms.Timer m_current_timer = null;

    /// <summary>
    /// Waits one second, then acts on whether Flamingo is current at the moment of the tick, not on
    /// flamingoIsCurrent. If it is current, the control panel is shown. Otherwise, whether the
    /// lighting panel was open is saved into ShowControlPanel, and that panel and the real-time
    /// panel are closed.
    /// </summary>
    protected void UpdatePanelVisibility(bool flamingoIsCurrent)
    {
      if (m_current_timer == null)
      {
        m_current_timer = new System.Windows.Forms.Timer();
        m_current_timer.Interval = 1000;
        m_current_timer.Enabled = true;
        m_current_timer.Tick += (a, b) =>
        {
          // Disabled on the first tick, so each start gives a single delayed action.
          m_current_timer.Enabled = false;
          m_current_timer.Stop();

          Guid id;
          var show = FlamingonXtPlugIn.GetControlPanelVisibilityState(out id);

          if (IsCurrentRenderPlugIn)
          {
            Commands.ControlPanelCommand.Helper(Commands.ControlPanelCommand.Mode.Show);
          }
          else
          {
            Settings.SetBool("ShowControlPanel", show);
            Panels.ClosePanel(id);
            Panels.ClosePanel(typeof(Flamingo.Windows.UserControls.Render.RealTimePanel));
          }
        };
        m_current_timer.Start();
      }
      else
      {
        // Enabling a timer that is already running changes nothing, so repeated calls before the
        // tick still produce a single tick.
        m_current_timer.Enabled = true;
        m_current_timer.Start();
      }
    }

    #region Loading And Saving

    /// <summary>
    /// Always true, so WriteDocument runs on every save.
    /// </summary>
    protected override bool ShouldCallWriteDocument(FileWriteOptions options) { return true; }

    /// <summary>
    /// Id of the RUI file whose menu items SetMenuUpdateHandlers registers.
    /// </summary>
    readonly Guid m_rui_file_id = new Guid("3F789056-6CB3-413F-8F3B-3F850D0E7430");
    /// <summary>
    /// Filled once by SetMenuUpdateHandlers; its count also serves as the already-registered flag.
    /// </summary>
    readonly Dictionary<Guid, Guid[]> m_menu_ids = new Dictionary<Guid, Guid[]>();

    // Flamingo scene settings are saved to the 3dm file
    const int CHUNK_MAJOR_VERSION = 1;

    protected override void WriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
    {
      // Nothing is written when the document has no FlamingoDoc; otherwise the whole FlamingoDoc
      // goes out as one ArchivableDictionary after the chunk version.
      var fdoc = FlamingoDoc.FromRhinoDoc(doc);
      if (fdoc == null)
        return;

      // Major version CHUNK_MAJOR_VERSION, minor 0; ReadDocument skips any chunk with another
      // major value.
      archive.Write3dmChunkVersion(CHUNK_MAJOR_VERSION, 0);
      var dict = new ArchivableDictionary();
      fdoc.Write(dict);
      archive.WriteDictionary(dict);
    }

    protected override void ReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options)
    {
      int major;
      int minor;
      // A chunk with a different major version is skipped before its dictionary is read.
      archive.Read3dmChunkVersion(out major, out minor);
      if (major != CHUNK_MAJOR_VERSION)
        return; // unknown chunk

      // Read before the mode test, so the dictionary is taken from the archive whether or not it
      // is used; only new and open reads apply it, and other read modes leave the document
      // unchanged.
      ArchivableDictionary dict = archive.ReadDictionary();
      if (!options.NewMode && !options.OpenMode)
        return;

      if (dict == null)
        return;

      var fdoc = FlamingoDoc.FromRhinoDoc(doc);
      if (fdoc == null)
        return;

      // read fields from the dictionary
      fdoc.Read(dict);
    }
    #endregion
    #endregion
  }
}
