/*
 * Holds the plug-in's single application object, which a static field builds the first time the
 * class is used, so the constructor's side effects run once before App returns anything. The
 * constructor clears old temp and log files, hooks the WinForms localization delegates, creates
 * the toolkit and settings, installs an assembly resolver, works out the Rhino version and
 * subscribes to new-document events. OnLoadPlugIn then loads settings, help, the dock bar, the
 * Rhino event watcher and two drop targets, and it creates the active ArDoc. After that, the
 * document callbacks keep one cached ArDoc and the name of the file being saved, and the panel is
 * told about open and destroy events.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System;

using TallaVel;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.UI;
using MIROZO.WinForms;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  public class CFlamingoNXtNetApp
  {
    /// <summary>
    /// The application singleton.
    /// </summary>
    public static CFlamingoNXtNetApp App
    {
      get { return m_App; }
    }

    /// <summary>
    /// Get the currently loaded FlamingoNXt plugin.
    /// </summary>
    public static FlamingoNXtNetPlugIn PlugIn
    {
      get { return MIROZO.Rhino.RhUtil.GetPlugInInstance() as FlamingoNXtNetPlugIn; }
    }

    /// <summary>
    /// Private so that the static initializer of m_App is the only caller; temp cleanup runs first,
    /// before any settings or toolkit object exists.
    /// </summary>
    private CFlamingoNXtNetApp()
    {
      CleanupOldTempFiles();
      InitRDKStatics();
      InitWinFormsLocalizeDelegates();

      m_Toolkit = new CFlamingoNXtArToolkit(this);

      m_AppSettings = new CFlamingoNXtNetSettings();

      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(MyResolveEventHandler);

      String release = MIROZO.Rhino.RhUtil.RhinoApp().SdkServiceRelease().ToString();
      // True when the SDK version number is above 201101010 or the last character of the service
      // release string is '5' or higher; for example, a release ending in "4" with SdkVersion
      // exactly 201101010 gives false.
      m_bRhino5OrNewer = MIROZO.Rhino.RhUtil.RhinoApp().SdkVersion() > 201101010 || !(release[release.Length - 1] < '5');

      EventWatchers.Document.NewDocument += Document_NewDocument;
    }
    void Document_NewDocument(object sender, EventArgs e)
    {
      // Forget the last save name so SavingFileNamed never reports a file from a previous
      // document.
      m_sSavingFileNamed = null;
    }
    /// <summary>
    /// Check the Rhino version at run-time
    /// </summary>
    public bool IsRhinoVersion5OrNewer
    {
      get { return m_bRhino5OrNewer; }
    }

    void InitWinFormsLocalizeDelegates()
    {
      MIROZO.WinForms.Localize.DoLocalizeForm += Localize_DoLocalizeForm;
      MIROZO.WinForms.Localize.DoLocalizeString += Localize_DoLocalizeString;
    }

    void Localize_DoLocalizeForm(Control form)
    {
      Localization.LocalizeForm(form);
    }

    string Localize_DoLocalizeString(string english_str, int context_id)
    {
      // The context id and the assembly reported by GetCallingAssembly are passed through, so the
      // translation lookup can depend on both.
      return Localization.LocalizeString(english_str, System.Reflection.Assembly.GetCallingAssembly(), context_id);
    }

    void InitRDKStatics()
    {
    }

    /// <summary>
    /// Built during type initialization, so the first use of App, PlugIn or any other static member
    /// triggers the constructor.
    /// </summary>
    static CFlamingoNXtNetApp m_App = new CFlamingoNXtNetApp();

    void CleanUpOldRenderLogFiles()
    {
      // Deletes .txt logs last accessed more than 4 whole days ago; TimeSpan.Days truncates, so 4
      // days 23 hours still keeps the file. One try covers the whole loop, so the first failure
      // ends the sweep silently.
      try
      {
        if (Directory.Exists(CFlamingoNXtArView.LogFileFolder))
        {
          DateTime now = DateTime.Now;
          String[] files = Directory.GetFiles(CFlamingoNXtArView.LogFileFolder, "*.txt");
          foreach (String file in files)
            if ((now - File.GetLastAccessTime(file)).Days > 4)
              File.Delete(file);
        }
      }
      catch { }
    }

    void CleanupOldTempFiles()
    {
      String sTempFolder = System.IO.Path.GetTempPath();
      // Only folders directly in the temp path whose names start with "nXt" are candidates, and
      // each is removed recursively once its last access is more than 3 whole days old.
      String[] dirs = Directory.GetDirectories(sTempFolder, "nXt*");
      if (dirs != null)
      {
        DateTime now = DateTime.Now;
        for (int i = 0; i < dirs.Length; i++)
        {
          // The try is per directory, so a locked folder is skipped and the rest are still
          // checked.
          try
          {
            if ((now - Directory.GetLastAccessTime(dirs[i])).Days > 3)
            {
              Directory.Delete(dirs[i], true);
            }
          }
          catch { }
        }
      }
      CleanUpOldRenderLogFiles();
    }

    static System.Reflection.Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
    {
      String assemblyName = "FlamingoNXtNet,";
      // The trailing comma makes this match only the exact simple name followed by version or
      // culture details, e.g. "FlamingoNXtNet, Version=..." matches but "FlamingoNXtNetX" does
      // not; any version is answered with this running assembly, and null leaves other requests to
      // the runtime.
      if ((args.Name.Length >= assemblyName.Length) && (assemblyName.Equals(args.Name.Substring(0, assemblyName.Length))))
      {
        return System.Reflection.Assembly.GetExecutingAssembly();
      }
      return null;
    }

    bool m_bRhino5OrNewer;

    CFlamingoNXtPlugInDropTarget m_FlamingoDropTarget;
    CFlamingoNXtDropFileBrowserObject m_FlamingoDropFileBrowserObject;
    protected CFlamingoNXtNetSettings m_AppSettings;//Flamingo rendering settings to be added to materials and textures
    private CFlamingoNXtArToolkit m_Toolkit;
    protected FlamingoNXtLightTaggedObjectDisplayConduit m_LightTaggedObjectDisplayConduit = new FlamingoNXtLightTaggedObjectDisplayConduit();
    /// <summary>
    /// Adds/removes lights to and from the Rhino doc to simulate sun and environment lighting
    /// </summary>
    public readonly FlamingoNxtDisplayConduit DisplayConduit = new FlamingoNxtDisplayConduit();

    /// <summary>
    /// Static and created once; DockBar and ControlPanel read these, and the user control is always
    /// assigned before the dock bar.
    /// </summary>
    static FlamingoNXtDockBar m_DockBar = null;
    static FlamingoNXtDockBarUserControl m_DockBarUserControl = null;
    static bool m_bDockBarCreated = false;
    CFlamingoNXtRhinoEventWatcher m_EventWatcher;

    CFlamingoNXtArDoc m_ActiveFlnXtDoc;
    string m_sSavingFileNamed;

    /// <summary>
    /// Call this in your plug-in's OnLoadPlugIn() event.
    /// </summary>
    /// <param name="plugin">Your plug-in</param>
    /// <returns></returns>
    public int OnLoadPlugIn(FlamingoNXtNetPlugIn plugin)
    {
      // Settings are loaded before the help dictionary reads its help file path from
      // Util.AppSettings and before the dock bar is built.
      LanguagePacks.Load();
      AppSettings.LoadSettings();
      AppSettings.V2Paths.CheckForLegacySearchPaths();
      InitHelpDictionary();
      CreateDockBar(plugin);
      // The watcher is created on the first load only and reused afterwards, but Register and
      // Enable run on every call.
      if (m_EventWatcher == null)
        m_EventWatcher = new CFlamingoNXtRhinoEventWatcher();
      if (m_EventWatcher != null)
      {
        m_EventWatcher.Register();
        m_EventWatcher.Enable();
      }
      // Both drop targets get the same options except deselect-all-on-drag, which is off here and
      // on for the file browser object.
      m_FlamingoDropTarget = new CFlamingoNXtPlugInDropTarget();
      m_FlamingoDropTarget.EnableRhinoDropTarget(true);
      m_FlamingoDropTarget.EnableAllowDropOnObject(true);
      m_FlamingoDropTarget.EnableAllowDropOnRhinoView(true);
      m_FlamingoDropTarget.EnableAllowDropOnRhinoLayerListControl(true);
      m_FlamingoDropTarget.EnableDeselectAllOnDrag(false);
      m_FlamingoDropFileBrowserObject = new CFlamingoNXtDropFileBrowserObject();
      m_FlamingoDropFileBrowserObject.EnableRhinoDropTarget(true);
      m_FlamingoDropFileBrowserObject.EnableAllowDropOnObject(true);
      m_FlamingoDropFileBrowserObject.EnableAllowDropOnRhinoView(true);
      m_FlamingoDropFileBrowserObject.EnableAllowDropOnRhinoLayerListControl(true);
      m_FlamingoDropFileBrowserObject.EnableDeselectAllOnDrag(true);

      // Makes sure an ArDoc exists for whatever document is open at load time before listeners get
      // the load event.
      MRhinoDoc doc = MIROZO.Rhino.RhUtil.RhinoApp().ActiveDoc();
      ActiveDoc(ref doc);
      EventWatchers.Application.SendOnLoad(this);
      RMAUI_Util.ColorPicker = Util.ColorPicker;
      new InternalSDK();
      return 1;
    }

    void InitHelpDictionary()
    {
      String helpFile = Util.AppSettings.HelpFileFullPath;
      Rhino.UI.Help.HelpDictionary.Dictionary.InitializePlugIn(helpFile, ".FlamingoNXtHelp.h",
        ".FlamingoNxtHelpLinks.h", "IDH_FLAMINGO_UNDOCUMENTED", "FLAMINGO_UNDOCUMENTED");
    }

    /// <summary>
    /// Call this in the plug-in's OnSaveProfile() event
    /// </summary>
    /// <param name="lpszSection"></param>
    /// <param name="pc"></param>
    public void SaveProfile(string lpszSection, ref MIROZO.Rhino.MRhinoProfileContext pc)
    {
      AppSettings.SaveSettings();
    }

    /// <summary>
    /// Call this in the plug-in's OnUnloadPlugIn() event.
    /// </summary>
    public void OnUnloadPlugIn()
    {
      // Only the files directly in the temporary folder are removed, not subfolders, and a file
      // that cannot be deleted is skipped.
      String folder = Util.TemporaryFileFolder(false);
      if (Directory.Exists(folder))
      {
        String[] files = Directory.GetFiles(folder);
        foreach (String file in files)
          try
          {
            File.Delete(file);
          }
          catch
          {
          }
      }
    }

    /// <summary>
    /// Access FlamingoNXt settings from any materials, textures or objects
    /// </summary>
    public CFlamingoNXtNetSettings AppSettings
    {
      get { return m_AppSettings; }
    }

    public CFlamingoNXtArToolkit Toolkit
    {
      get { return m_Toolkit; }
    }

    /// <summary>
    /// The FlamingoNXt dock bar
    /// </summary>
    public static FlamingoNXtDockBar DockBar
    {
      get { return m_DockBar; }
    }

    /// <summary>
    /// The control panel user control - get the size for a dock bar
    /// </summary>
    public static FlamingoNXtDockBarUserControl ControlPanel
    {
      get { return m_DockBarUserControl; }
    }



    protected bool CreateDockBar(FlamingoNXtNetPlugIn plug_in)
    {
      // Creation happens only while no dock bar exists; later calls return the stored flag, and if
      // the user control were null the dock bar stays null and the flag keeps its previous value.
      if (m_DockBar == null)
      {
        // Create the user control that hosts the preview images
        m_DockBarUserControl = new FlamingoNXtDockBarUserControl();

        // Create an instance of the docking bar
        if (m_DockBarUserControl != null)
          m_DockBar = new FlamingoNXtDockBar(FlamingoNXtDockBar.ID(), plug_in.PlugInName(), m_DockBarUserControl);

        // Create the Rhino dock-able window
        if (m_DockBar != null)
          m_bDockBarCreated = MRhinoDockBarManager.CreateRhinoDockBar(plug_in, m_DockBar, false,
              MRhinoUiDockBar.DockLocation.floating,
              MRhinoUiDockBar.DockStyle.left | MRhinoUiDockBar.DockStyle.right);
      }

      return m_bDockBarCreated;
    }

    CFlamingoNXtRhinoEventWatcher EventWatcher
    {
      get { return m_EventWatcher; }
    }

    //This can create an ArDoc if one does not already exist.
    public CFlamingoNXtArDoc ActiveDoc(ref MRhinoDoc pRhinoDoc)
    {
      // Only one ArDoc is cached; the argument matters only when none exists yet, falling back to
      // Rhino's active document, and the result is null if neither document exists.
      if (m_ActiveFlnXtDoc == null)
      {
        MRhinoDoc rhinoDoc = pRhinoDoc;
        if (rhinoDoc == null)
          rhinoDoc = MIROZO.Rhino.RhUtil.RhinoApp().ActiveDoc();
        if (rhinoDoc != null)
        {
          m_ActiveFlnXtDoc = new CFlamingoNXtArDoc();
          EventWatchers.Document.SendNewDocument(m_ActiveFlnXtDoc);
        }
      }

      return m_ActiveFlnXtDoc;
    }

    public void OnCloseRhinoDoc(ref MRhinoDoc pRhinoDoc)
    {
      if (m_ActiveFlnXtDoc != null)
      {
        // The panel is notified only when the closing document is the one the ArDoc belongs to,
        // but the ArDoc is disposed and cleared in either case, so the next ActiveDoc call builds
        // a fresh one.
        if (m_ActiveFlnXtDoc.RhinoDoc == pRhinoDoc)
          OnDestroyArDoc(ref m_ActiveFlnXtDoc);
        m_ActiveFlnXtDoc.Dispose();
      }
      m_ActiveFlnXtDoc = null;
    }

    public string SavingFileNamed { get { return m_sSavingFileNamed; } }

    public void OnDestroyArDoc(ref CFlamingoNXtArDoc doc)
    {
      // Testing DockBar is enough because CreateDockBar only builds the dock bar after the user
      // control exists.
      if (DockBar != null)
        ControlPanel.OnDestroyArDoc(ref doc);
    }

    public void OnEndOpenDocument(ref MIROZO.Rhino.MRhinoDoc doc, ref string filename, bool bMerge, bool bReference)
    {
      if (DockBar != null)
        ControlPanel.OnEndOpenDocument(ref doc, ref filename, bMerge, bReference);
      // The panel is told first; legacy material scanning runs only for a plain open, not for a
      // merge or a reference load.
      CFlamingoNXtArDoc flndoc = ActiveDoc(ref doc);
      if (bMerge == false && bReference == false && flndoc != null)
        flndoc.Materials.ScanForLegacyMaterials();
    }

    public void OnBeginSaveDocument(ref MIROZO.Rhino.MRhinoDoc doc, ref string filename, bool bExportSelected)
    {
      // Kept for SavingFileNamed until the next save starts or a new document event clears it.
      m_sSavingFileNamed = filename;
    }

    public void OnEndSaveDocument(ref MIROZO.Rhino.MRhinoDoc doc, ref string filename, bool bExportSelected)
    {
    }

    public bool IsCurrentRenderPlugIn()
    {
      // True when Rhino's default render application id equals FlamingoNXtID.
      return MIROZO.Rhino.RhUtil.RhinoApp().GetDefaultRenderApp().Equals(FlamingoNXtID) ? true : false;
    }

    public bool MakeFlamingoTheCurrentRenderPlugIn()
    {
      // Returns the state after the attempt, so the result is false if Rhino did not accept the
      // change.
      if (!IsCurrentRenderPlugIn())
      {
        System.Guid id = FlamingoNXtID;
        MIROZO.Rhino.RhUtil.RhinoApp().SetDefaultRenderApp(ref id);
      }
      return IsCurrentRenderPlugIn();
    }

    public bool IsFlamingoUUID(System.Guid uuid)
    {
      // Tries versions 1 to 3; 1 and 2 share one case, so the loop covers both id groups.
      for (int i = 1; i <= 3; i++)
        if (IsFlamingoUUID(i, uuid))
          return true;
      return false;
    }
    public bool IsFlamingoUUID(int ver, System.Guid uuid)
    {
      // Flamingo2DllID counts as a match for every version number.
      if (uuid.CompareTo(Flamingo2DllID) == 0)
        return true;

      switch (ver)
      {
        case 1://(Version 1, 2)
        case 2:
          if (uuid == Flamingo2RaytracePlugInID || uuid.Equals(Flamingo2PhotometricPlugInID))
            return true;
          break;
        case 3://(Version 3)
        // Any version other than 1 or 2 is checked against FlamingoNXtID; for example, ver 3 with
        // Flamingo2RaytracePlugInID gives false.
        default:
          if (FlamingoNXtID.Equals(uuid))
            return true;
          break;
      }

      return false;
    }
    /// <summary>
    /// Each of these properties builds a new Guid from a fixed string on every read, so callers get
    /// equal values.
    /// </summary>
    public System.Guid FlamingoNXtZooID
    {
      get
      {
        return new System.Guid("{20164CFD-558E-49FA-86FB-671443DE7BB2}");
      }
    }
    public System.Guid FlamingoNXtID
    {
      get
      {
        return new System.Guid("{8008880f-8d13-4b2d-92b0-727e12878a4c}");
      }
    }
    public System.Guid Flamingo2DllID
    {
      get
      {
        return new System.Guid("{986549f4-e42d-11d3-84c8-0060975be130}");
      }
    }
    public System.Guid Flamingo2RaytracePlugInID
    {
      get
      {
        return new System.Guid("{1a154f35-d3d0-4a7d-ae5a-17d78601099f}");
      }
    }
    public System.Guid Flamingo2PhotometricPlugInID
    {
      get
      {
        return new System.Guid("{ac9610de-1a5b-46ab-9680-4a27ab9fb5fe}");
      }
    }

    protected MArMaterial m_DefaultMaterial;
    public MArMaterial DefaultArMaterial
    {
      get
      {
        // Built once from Rhino's default material on first read; the cached copy is returned
        // afterwards.
        if (m_DefaultMaterial == null)
        {
          m_DefaultMaterial = new MArMaterial();
          if (m_DefaultMaterial != null)
          {
            IRhinoMaterial mat = MIROZO.Rhino.RhUtil.RhinoApp().AppSettings().DefaultMaterial();
            Util.ArMaterialFromIOnMaterial(ref m_DefaultMaterial, mat, null);
          }
        }
        return m_DefaultMaterial;
      }
    }

    /// <summary>
    /// Minimum render resolution of 32 for both cx and cy.
    /// </summary>
    public enum clamps
    {
      // Clamps
      min_render_res_cx = 32,
      min_render_res_cy = 32,
    };

    public void About()
    {
      FlamingoNXtAboutForm frmAbout = new FlamingoNXtAboutForm();
      // Shown modeless with Rhino's main window as owner, so this call returns without waiting for
      // the form to close.
      frmAbout.Show(MIROZO.Rhino.RhUtil.RhinoApp().MainWnd());
    }

    public FlamingoNXtLightTaggedObjectDisplayConduit LightTaggedObjectDisplayConduit
    {
      get { return m_LightTaggedObjectDisplayConduit; }
    }

    bool m_bInBatchMode;

    public bool InBatchMode
    {
      get { return m_bInBatchMode; }
      // Only code in this assembly can switch batch mode.
      internal set { m_bInBatchMode = value; }
    }

    TestLicenseManager m_license_manager = null;

    public TestLicenseManager LicenseManager
    {
      get
      {
        // Created lazily on first read and reused afterwards.
        if (m_license_manager == null)
        {
          m_license_manager = new TestLicenseManager();
        }
        return m_license_manager;
      }
    }
  }

}
