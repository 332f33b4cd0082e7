/*
 * Keeps the plug-in's process-wide state in one static instance, built once. Its constructor
 * clears stale temporary folders, creates the toolkit and settings, and hooks assembly resolution.
 * Later Rhino callbacks drive load, unload, open, save and close. It caches a single
 * CFlamingoNXtArDoc that ActiveDoc creates on first need and OnCloseRhinoDoc disposes. It also
 * records the name of the file being saved and recognises Flamingo plug-ins by fixed IDs.
 */
namespace FlamingoNXtNet
{
using Rhino.Render;

using System;
using System.Globalization;
using System.IO;
using System.Reflection;

  public class CFlamingoNXtNetApp
  {
    private static readonly CFlamingoNXtNetApp g_app = new CFlamingoNXtNetApp();
    public static CFlamingoNXtNetApp App { get { return g_app; } }

    private readonly bool m_rhino5_or_newer;

    private CFlamingoNXtRhinoEventWatcher m_event_watcher;
    private CFlamingoNXtArDoc m_active_flamingo_doc;

    public class Ids
    {
      public static readonly Guid PlugInId = new Guid("{8008880f-8d13-4b2d-92b0-727e12878a4c}");
      public static readonly Guid Flamingo2Dll = new Guid("{986549f4-e42d-11d3-84c8-0060975be130}");
      public static readonly Guid RaytracePlutIn = new Guid("{1a154f35-d3d0-4a7d-ae5a-17d78601099f}");
      public static readonly Guid PhotometricPlugIn = new Guid("{ac9610de-1a5b-46ab-9680-4a27ab9fb5fe}");
    }

    public enum Clamps
    {
      MinRenderResWidth = 32,
      MinRenderResHeight = 32
    }

    private CFlamingoNXtNetApp()
    {
      SavingFileNamed = null;
      CleanupOldTempFiles();
      Toolkit = new CFlamingoNXtArToolkit();
      AppSettings = new CFlamingoNXtNetSettings();
      AppDomain.CurrentDomain.AssemblyResolve += MyResolveEventHandler;
      string sServiceRelease = Rhino.RhinoApp.SdkServiceRelease.ToString(CultureInfo.InvariantCulture);
      // True when the SDK version passes a fixed threshold, or when the service release number's
      // last digit is 5 or higher. For example, a release of 15 ends in '5' and counts, while a
      // release of 3 does not.
      m_rhino5_or_newer = (Rhino.RhinoApp.SdkVersion > 201101010) || (sServiceRelease[sServiceRelease.Length - 1] >= '5');
      FlamingoNXtNet.EventWatchers.Document.NewDocument += Document_NewDocument;
    }

    /// <summary>
    /// Clears the recorded save name whenever the new-document event fires.
    /// </summary>
    void Document_NewDocument(object sender, EventArgs e)
    {
      SavingFileNamed = null;
    }

    public bool IsRhinoVersion5OrNewer { get { return m_rhino5_or_newer; } }

    /// <summary>
    /// TimeSpan.Days counts whole days, so a folder last accessed 3 days and 20 hours ago gives 3
    /// and is kept; deletion needs at least four full days. A folder that cannot be read or deleted
    /// is logged and skipped, so the rest are still tried.
    /// </summary>
    private static void CleanupOldTempFiles()
    {
      string[] folders = Directory.GetDirectories(Path.GetTempPath(), "nXt*");
      if (null == folders)
        return;
      DateTime now = DateTime.Now;
      foreach (string folder in folders)
      {
        try
        {
          if ((now - Directory.GetLastAccessTime(folder)).Days > 3)
            Directory.Delete(folder, true);
        }
        catch (Exception ex)
        {
          Util.DebugWriteException(ex);
        }
      }

    }

    /// <summary>
    /// The comma in the prefix limits the match to this exact assembly name. So "FlamingoNXtNet,
    /// Version=..." resolves to the running assembly whatever version is asked for, while
    /// "FlamingoNXtNetX" does not. Returning null leaves the request to other handlers or to
    /// failure.
    /// </summary>
    private static Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
    {
      if (args.Name.Length >= "FlamingoNXtNet,".Length &&
        "FlamingoNXtNet,".Equals(args.Name.Substring(0, "FlamingoNXtNet,".Length)))
        return Assembly.GetExecutingAssembly();
      return null; // Fail to load
    }

    public static FlamingoNXtNetPlugIn PlugIn { get { return FlamingoNXtNetPlugIn.Instance; } }

    public int OnLoadPlugIn(FlamingoNXtNetPlugIn plugin)
    {
      AppSettings.LoadSettings();
      AppSettings.V2Paths.CheckForLegacySearchPaths();
      // The watcher is created once and reused, but Register and Enable run on every load.
      if (null == m_event_watcher)
        m_event_watcher = new CFlamingoNXtRhinoEventWatcher();
      if (null != m_event_watcher)
      {
        m_event_watcher.Register();
        m_event_watcher.Enable();
      }
      // Creates the Flamingo document for the current Rhino document before listeners hear of the
      // load.
      ActiveDoc(Rhino.RhinoDoc.ActiveDoc);
      FlamingoNXtNet.EventWatchers.Application.SendOnLoad(this);
      return 1;
    }

    public void OnUnloadPlugIn()
    {
      // Only files directly inside the folder are deleted; subfolders remain, and a file that
      // cannot be deleted is logged and skipped.
      string folder = Util.TemporaryFileFolder(false); // Delete all files in nXt
      if (Directory.Exists(folder))
      {
        string[] files = Directory.GetFiles(folder);
        foreach (string file in files)
        {
          try
          {
            File.Delete(file);
          }
          catch (Exception ex)
          {
            Util.DebugWriteException(ex);
          }
        }
      }

      // Unloading runs when Rhino closes, and the settings are saved then.
      AppSettings.SaveSettings();
    }

    public CFlamingoNXtNetSettings AppSettings { get; protected set; }
    public CFlamingoNXtArToolkit Toolkit { get; private set; }

    /// <summary>
    /// Once a document is cached, pRhinoDoc is ignored and the cached one is returned until
    /// OnCloseRhinoDoc clears it. With no cache and no Rhino document, the result is null.
    /// </summary>
    public CFlamingoNXtArDoc ActiveDoc(Rhino.RhinoDoc pRhinoDoc)
    {
      if (null != m_active_flamingo_doc)
        return m_active_flamingo_doc;
      Rhino.RhinoDoc doc = pRhinoDoc ?? Rhino.RhinoDoc.ActiveDoc;
      if (null == doc)
        return m_active_flamingo_doc;
      m_active_flamingo_doc = new CFlamingoNXtArDoc();
      FlamingoNXtNet.EventWatchers.Document.SendNewDocument(m_active_flamingo_doc);
      return m_active_flamingo_doc;
    }

    public void OnCloseRhinoDoc(Rhino.RhinoDoc pRhinoDoc)
    {
      if (null != m_active_flamingo_doc)
        m_active_flamingo_doc.Dispose();
      m_active_flamingo_doc = null;
    }

    public string SavingFileNamed { get; private set; }

    public void OnEndOpenDocument(Rhino.RhinoDoc doc, ref string filename, bool bMerge, bool bReference)
    {
      CFlamingoNXtArDoc activeDoc = ActiveDoc(doc);
      // Legacy materials are scanned only for a plain open, not for a merge or a reference load.
      if (!bMerge && !bReference && null != activeDoc)
        activeDoc.Materials.ScanForLegacyMaterials();
    }

    public void OnBeginSaveDocument(Rhino.RhinoDoc doc, ref string filename, bool bExportSelected)
    {
      SavingFileNamed = filename;
    }

    public void OnEndSaveDocument(Rhino.RhinoDoc doc, ref string filename, bool bExportSelected)
    {
    }

    public bool IsCurrentRenderPlugIn()
    {
      return Rhino.Render.Utilities.DefaultRenderPlugInId.Equals(FlamingoNxtId);
    }

    /// <summary>
    /// Returns the state read back after the change, so it is false if Rhino did not take Flamingo
    /// as the default renderer.
    /// </summary>
    public bool MakeFlamingoTheCurrentRenderPlugIn()
    {
      if (!IsCurrentRenderPlugIn())
        Rhino.Render.Utilities.SetDefaultRenderPlugIn(FlamingoNxtId);
      return IsCurrentRenderPlugIn();
    }

    /// <summary>
    /// Trying versions 1 to 3 means the Flamingo2 DLL, raytrace, photometric and nXt IDs all match.
    /// Any other GUID, FlamingoNXtZooId included, gives false.
    /// </summary>
    public bool IsFlamingoUuid(Guid uuid)
    {
      for (int ver = 1; ver < 4; ver++)
      {
        if (IsFlamingoUuid(ver, uuid))
          return true;
      }
      return false;
    }

    public bool IsFlamingoUuid(int ver, Guid uuid)
    {
      if (uuid.CompareTo(Flamingo2DllId) == 0)
        return true;
      switch (ver)
      {
        case 1:
        case 2:
          return uuid == Flamingo2RaytracePlugInId || uuid.Equals(Flamingo2PhotometricPlugInId);
        // Version 3 and any other number accept only the nXt plug-in ID besides the DLL ID checked
        // above.
        default:
          return FlamingoNxtId.Equals(uuid);
      }
    }

    public Guid FlamingoNXtZooId { get { return new Guid("{20164CFD-558E-49FA-86FB-671443DE7BB2}"); } }
    public Guid FlamingoNxtId { get { return Ids.PlugInId; } }
    public Guid Flamingo2DllId { get { return Ids.Flamingo2Dll; } }
    public Guid Flamingo2RaytracePlugInId { get { return Ids.RaytracePlutIn; } }
    public Guid Flamingo2PhotometricPlugInId { get { return Ids.PhotometricPlugIn; } }

    public bool InBatchMode { get; set; }
  }
}
