/*
 * Holds the plug-in's user options with their defaults, loads them and saves them as XML files.
 * LoadSettings first copies Rhino's language identifier into the registry, then parses the global
 * and the local options files. SaveSettings deletes and rewrites both files through two writer
 * callbacks. Each callback builds a fresh default instance and writes only the values that differ
 * from it. The two callbacks share the m_bPathsSavedToXML flag so that the search-path folder
 * lists are written once per save. A few properties do not store values; they read and switch
 * display conduits on the running app.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Settings object whose field initializers are the defaults; a new instance is used as the
  /// baseline when deciding which values to write.
  /// </summary>
  public class CFlamingoNXtNetSettings
  {
    #region Private vars
    /// <summary>
    /// Reset by SaveSettings and set by whichever write callback saves the path lists first, so the
    /// local callback only writes them when the global one failed to.
    /// </summary>
    private bool m_bPathsSavedToXML = false;
    private bool m_bModelessRendering = false;
    private int m_nMaxNumberOfMaterialPreviewPasses = 48;
    private float m_DefaultMaterialPrevewScale = 0.508f;
    private float m_fRenderDisplayZoomInc = 0.05f;
    private int m_iFindFileRecursSubDirectoryMax = 5;
    private int m_iArrowKeyPanInc = 5;
    private bool m_bShowRenderWindowToolBar = true;
    private bool m_bShowRenderWindowMenu = false;
    private bool m_bInsertPlantsAsMeshes = true;
    private bool m_bAuditMaterialTableOnAddMaterial = true;
    private bool m_bShowControlPanelWhenCurrentRenderPlugIn = false;
    private bool m_EnableLightConduitWhenCurrentRenderPlugIn = false;

    /// <summary>
    /// Owned sub-settings; TextureDialog and DiretoryManager expose these instances read-only, so
    /// callers change them in place rather than replacing them.
    /// </summary>
    private CFlamingoNXtNetTextureDialogSettings m_TextureDialog = new CFlamingoNXtNetTextureDialogSettings();
    private CFlamingoNxtNetDirectoryManager m_DiretoryManager = new CFlamingoNxtNetDirectoryManager();
    private string m_sHelpFileName = "Flamingo_nXt.chm";
    private string m_sHelpFileFullPath = null;
    private string m_sToolBarFileName = @"Flamingo nXt.tb";
    private string m_sToolBarFileFullPath = null;
    private int m_iMinInstRefCount = 3;
    private uint m_RenderDisplayRefreshRate = 9000;
    private float m_DecalDragTransparency = 0.75f;
    private bool m_bRenderLegacyMaterials = true;

    private bool m_bDebugDocuentXMLLogging = false;
    private bool m_bWriteViewNotifyLogFile = false;
    private bool m_bEmbedMaterialImage = false;
    private bool m_bLinkMaterialImage = false;

#endregion
    #region Public vars
    public CFlamingoNXtNetV2Paths V2Paths = null;
    public CFlamingoNXtNetPaths nXtPaths = null;
    #endregion

    /// <summary>
    /// The preview scale comes from a template material's PreviewScale, which replaces the 0.508
    /// field initializer. Every default instance built during saving runs this constructor too, so
    /// the baseline follows the material default.
    /// </summary>
    public CFlamingoNXtNetSettings()
    {
      //set the initital vaue of the defaultmaterial preview scale using the ArMaterial default value
      TallaVel.MArMaterial templateMaterial = new TallaVel.MArMaterial();
      m_DefaultMaterialPrevewScale = templateMaterial.PreviewScale;
      V2Paths = new CFlamingoNXtNetV2Paths();
      nXtPaths = new CFlamingoNXtNetPaths(false);
    }

    /// <summary>
    /// Returns the identifier Rhino reports when it is one of the nine listed values; any other
    /// value falls back to 1033.
    /// </summary>
    public static uint RhinoLanguageIdentifier
    {
      get
      {
        uint uRhinoLCID = RhUtil.RhinoApp().AppSettings().AppearanceSettings().m_language_identifier;
        switch (uRhinoLCID)
        {
          case 1028:
          case 1029:
          case 1031:
          case 1034:
          case 1036:
          case 1040:
          case 1041:
          case 1042:
          case 2052:
            return uRhinoLCID;
          default:
            return 1033;
        }
      }
    }

    /// <summary>
    /// Failures are ignored: when the key can't be opened or created it returns without writing,
    /// and any exception from the registry calls is caught and discarded.
    /// </summary>
    private void SynchToolkitLocaleID()
    {
      //Stores the Rhino language identifier in the registry so the toolkit
      //loads the matching language resources.
      try
      {
        Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\TelteRa\Flamingo nXt\Localize", true);
        if (key == null)
        {
          // Runs only when the key is missing; if creation also yields null, the next check leaves
          // the method.
          key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\TelteRa\Flamingo nXt\Localize",
           Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
        if (key == null)
        {
          return;
        }
        // Stored as a DWORD, matching the uint returned by RhinoLanguageIdentifier.
        key.SetValue("LCID", RhinoLanguageIdentifier, Microsoft.Win32.RegistryValueKind.DWord);
        key.Flush();
        key.Close();
      }
      catch (Exception)
      {

      }
    }

    /// <summary>
    /// Both files are always parsed, global (true) first and then local (false). The result is true
    /// when at least one parse succeeds and false only when both fail.
    /// </summary>
    public bool LoadSettings()
    {
      SynchToolkitLocaleID();

      bool bLoaded = false;
      {
        CFlamingoNXtParseOptionsFile parser = new CFlamingoNXtParseOptionsFile();
        if (parser != null)
        {
          if (parser.ParseXMLFile(true))
            bLoaded = true;
          if (parser.ParseXMLFile(false))
            bLoaded = true;
        }
      }
      return bLoaded;
    }

    /// <summary>
    /// Returns true when the local file is written with local settings, otherwise the result of the
    /// earlier global-settings writes. The result is false only when every write fails.
    /// </summary>
    public bool SaveSettings()
    {
      // Cleared so this save decides again where the path lists go; the global callback sets it on
      // success.
      m_bPathsSavedToXML = false;
      {
        string filename;
        CFlamingoNXtXMLWriteXMLFile writer = new CFlamingoNXtXMLWriteXMLFile();
        // Global file name; the existing file is deleted first, and a failed delete is ignored.
        filename = CFlamingoNXtParseOptionsFile.XmlFileName(true, true);
        try
        {
          // First delete it if it already exists...
          if (System.IO.File.Exists(filename))
            System.IO.File.Delete(filename);
        }
        catch { }
        bool bRet = writer.WriteXMLFile(filename, "Flamingo", CFlamingoNXtXMLWriteXMLFile.kEncoding.utf8, this.WriteXMLEvent_GlobalSettings); 
        // Save local settings...
        filename = CFlamingoNXtParseOptionsFile.XmlFileName(false, true);
        try
        {
          // First delete it if it already exists...
          if (System.IO.File.Exists(filename))
            System.IO.File.Delete(filename);
        }
        catch { }
        // When the global file could not be written, the global settings go into the local file
        // name instead. The next call then writes the local settings to that same file name.
        if (!bRet)
          bRet = writer.WriteXMLFile(filename, "Flamingo", CFlamingoNXtXMLWriteXMLFile.kEncoding.utf8, this.WriteXMLEvent_GlobalSettings); 
        if (!writer.WriteXMLFile(filename, "Flamingo", CFlamingoNXtXMLWriteXMLFile.kEncoding.utf8, this.WriteXMLEvent_LocalSettings))
          return (bRet);
        else
          return (true); //because the local universe is OK 
      }
     }

    /// <summary>
    /// Writes the assembly version as a root attribute, then each global option only when it
    /// differs from a fresh default instance. For example, with ArrowKeyPanInc at its default of 5
    /// no ArrowKeyPanInc element is written.
    /// </summary>
    private void WriteXMLEvent_GlobalSettings(ref CFlamingoNXtXMLWriteXMLFile writer)
    {
      CFlamingoNXtNetSettings defSettings = new CFlamingoNXtNetSettings();
      {
        int iMajor, iMinor, iBuild, iRevision;
        FlamingoNXtBuild.AssemblyVersion(out iMajor, out iMinor, out iBuild, out iRevision);
        writer.SetElementAttribute(writer.Root, "version", string.Format("{0}.{1}.{2}.{3}", iMajor, iMinor, iBuild, iRevision));
      }
      if (ArrowKeyPanInc != defSettings.ArrowKeyPanInc)
        writer.SetElementInnerText(writer.Root, "ArrowKeyPanInc", ArrowKeyPanInc);
      if (RenderDisplayZoomInc != defSettings.RenderDisplayZoomInc)
        writer.SetElementInnerText(writer.Root, "RenderDisplayZoomInc", RenderDisplayZoomInc);
      if (ModelessRendering != defSettings.ModelessRendering)
        writer.SetElementInnerText(writer.Root, "ModelessRendering", ModelessRendering);
      if (MaxNumberOfMaterialPreviewPasses != defSettings.MaxNumberOfMaterialPreviewPasses)
        writer.SetElementInnerText(writer.Root, "MaxNumberOfMaterialPreviewPasses", MaxNumberOfMaterialPreviewPasses);
      if (MinInstanceReferenceCount != defSettings.MinInstanceReferenceCount)
        writer.SetElementInnerText(writer.Root, "MinInstanceReferenceCount", MinInstanceReferenceCount);
      if (RenderDisplayRefreshRate != defSettings.RenderDisplayRefreshRate)
        writer.SetElementInnerText(writer.Root, "RenderDisplayRefreshRate", RenderDisplayRefreshRate);
      if (DecalDragTransparency != defSettings.DecalDragTransparency)
        writer.SetElementInnerText(writer.Root, "DecalDragTransparency", DecalDragTransparency);
      if (RenderLegacyMaterials != defSettings.RenderLegacyMaterials)
        writer.SetElementInnerText(writer.Root, "RenderLegacyMaterials", RenderLegacyMaterials);
      if (EmbedMaterialImage != defSettings.EmbedMaterialImage)
        writer.SetElementInnerText(writer.Root, "EmbedMaterialImage", EmbedMaterialImage);
      if (LinkMaterialImage != defSettings.LinkMaterialImage)
        writer.SetElementInnerText(writer.Root, "LinkMaterialImage", LinkMaterialImage);
      if (FindFileRecursSubDirectoryMax != defSettings.FindFileRecursSubDirectoryMax)
        writer.SetElementInnerText(writer.Root, "FindFileRecursSubDirectoryMax", FindFileRecursSubDirectoryMax);
      {
        // The texture dialog settings are written whenever TextureDialog is non-null, without a
        // default comparison. The path lists then go under the root, and the outcome is recorded
        // in m_bPathsSavedToXML.
        XmlElement pathsNode = writer.Root;
        if (TextureDialog != null)
          TextureDialog.WriteXML(ref writer);
        m_bPathsSavedToXML = SavePathSettings(ref writer, ref pathsNode);
      }
    }

    /// <summary>
    /// Writes the local options, a superset of window and plug-in switches, compared against a
    /// default instance in the same way. It adds the directory manager's settings and writes the
    /// path lists only when the global pass didn't.
    /// </summary>
    private void WriteXMLEvent_LocalSettings(ref CFlamingoNXtXMLWriteXMLFile writer)
    {
      CFlamingoNXtNetSettings defSettings = new CFlamingoNXtNetSettings();
      {
        int iMajor, iMinor, iBuild, iRevision;
        FlamingoNXtBuild.AssemblyVersion(out iMajor, out iMinor, out iBuild, out iRevision);
        writer.SetElementAttribute(writer.Root, "version", string.Format("{0}.{1}.{2}.{3}", iMajor, iMinor, iBuild, iRevision));
      }  
      if (ArrowKeyPanInc != defSettings.ArrowKeyPanInc)
        writer.SetElementInnerText(writer.Root, "ArrowKeyPanInc", ArrowKeyPanInc);
      if (DefaultMaterialPrevewScale != defSettings.DefaultMaterialPrevewScale)
        writer.SetElementInnerText(writer.Root, "DefaultMaterialPrevewScale", DefaultMaterialPrevewScale);
      if (RenderDisplayZoomInc != defSettings.RenderDisplayZoomInc)
        writer.SetElementInnerText(writer.Root, "RenderDisplayZoomInc", RenderDisplayZoomInc);
      if (MinInstanceReferenceCount != defSettings.MinInstanceReferenceCount)
        writer.SetElementInnerText(writer.Root, "MinInstanceReferenceCount", MinInstanceReferenceCount);
      if (RenderDisplayRefreshRate != defSettings.RenderDisplayRefreshRate)
        writer.SetElementInnerText(writer.Root, "RenderDisplayRefreshRate", RenderDisplayRefreshRate);
      if (DecalDragTransparency != defSettings.DecalDragTransparency)
        writer.SetElementInnerText(writer.Root, "DecalDragTransparency", DecalDragTransparency);
      if (RenderLegacyMaterials != defSettings.RenderLegacyMaterials)
        writer.SetElementInnerText(writer.Root, "RenderLegacyMaterials", RenderLegacyMaterials);
      // These switches are compared through the default instance's private fields; C# allows this
      // because it is the same class.
      if (m_bShowRenderWindowToolBar != defSettings.m_bShowRenderWindowToolBar)
        writer.SetElementInnerText(writer.Root, "ShowRenderWindowToolBar", m_bShowRenderWindowToolBar);
      if (m_bShowRenderWindowMenu != defSettings.m_bShowRenderWindowMenu)
        writer.SetElementInnerText(writer.Root, "ShowRenderWindowMenu", m_bShowRenderWindowMenu);
      if (m_bInsertPlantsAsMeshes != defSettings.m_bInsertPlantsAsMeshes)
        writer.SetElementInnerText(writer.Root, "InsertPlantsAsMeshes", m_bInsertPlantsAsMeshes);
      if (m_bAuditMaterialTableOnAddMaterial !=  defSettings.m_bAuditMaterialTableOnAddMaterial)
        writer.SetElementInnerText(writer.Root, "AuditMaterialTableOnAddMaterial", m_bAuditMaterialTableOnAddMaterial);
      if (DebugDocuentXMLLogging != defSettings.DebugDocuentXMLLogging)
        writer.SetElementInnerText(writer.Root, "DebugDocuentXMLLogging", DebugDocuentXMLLogging);
      if (WriteViewNotifyLogFile != defSettings.WriteViewNotifyLogFile)
        writer.SetElementInnerText(writer.Root, "WriteViewNotifyLogFile", WriteViewNotifyLogFile);     
      if (m_bShowControlPanelWhenCurrentRenderPlugIn != defSettings.m_bShowControlPanelWhenCurrentRenderPlugIn)
       writer.SetElementInnerText(writer.Root, "ShowControlPanelWhenCurrentRenderPlugIn", m_bShowControlPanelWhenCurrentRenderPlugIn);
      if (m_EnableLightConduitWhenCurrentRenderPlugIn != defSettings.m_EnableLightConduitWhenCurrentRenderPlugIn)
        writer.SetElementInnerText(writer.Root, "EnableLightConduitWhenCurrentRenderPlugIn", m_EnableLightConduitWhenCurrentRenderPlugIn);

      {
        // The baseline for this value is the conduit's DefaultEnabledState, not the default
        // instance. A missing conduit counts as disabled on both sides, so nothing is written
        // then.
        bool bEnabled = (CFlamingoNXtNetApp.App.LightTaggedObjectDisplayConduit != null && CFlamingoNXtNetApp.App.LightTaggedObjectDisplayConduit.DefaultEnabledState);
        if (DrawLightsOnTaggedLightObject != bEnabled)
          writer.SetElementInnerText(writer.Root, "DrawLightsOnTaggedLightObject", DrawLightsOnTaggedLightObject);
      }
      {
        bool bEnabled = (CFlamingoNXtNetApp.App.DisplayConduit != null && CFlamingoNXtNetApp.App.DisplayConduit.DefaultEnabledState);
        if (DisplayConduitEnabled != bEnabled)
          writer.SetElementInnerText(writer.Root, "DisplayConduitEnabled", DisplayConduitEnabled);
      }

      // Unlike the other values, the directory manager is always asked to write its settings here.
      DiretoryManager.WriteSettings(ref writer);

      // True when the global callback already saved the path lists in this SaveSettings call, so
      // they are skipped here.
      if (!m_bPathsSavedToXML)
      {
        XmlElement pathsNode = writer.Root;
        m_bPathsSavedToXML = SavePathSettings(ref writer, ref pathsNode);
      }
    }

    /// <summary>
    /// Finds or creates the sElement child under elemPaths and removes its existing Folder
    /// children. It then appends one Folder element per entry, in list order. Returns false without
    /// touching the XML when writer or elemPaths is null or sElement is empty. An empty list still
    /// returns true and leaves the element with no Folder children.
    /// </summary>
    private bool SavePathFolderList(ref CFlamingoNXtXMLWriteXMLFile writer, ref XmlElement elemPaths, string sElement, ref List<string> sFolders)
    {
      bool bRet = false;
      if (writer != null && elemPaths != null && !string.IsNullOrEmpty(sElement))
      {
        {
          XmlElement elemNode = elemPaths.SelectSingleNode(sElement) as XmlElement;
          if (elemNode == null)
            elemNode = writer.AppendElement(elemPaths, sElement, null, null);
          if (elemNode != null)
          {
            {
              XmlNodeList folderNodes = elemNode.SelectNodes("Folder");
              foreach (XmlNode folder in folderNodes)
              {
                elemNode.RemoveChild(folder);
              }
            }
            foreach (string sFolder in sFolders)
            {
              XmlElement elemFolder = writer.AppendElement(elemNode, "Folder", sFolder, null);
            }
            bRet = true;
          }
        }
      }
      return (bRet);
    }

    /// <summary>
    /// Reuses an existing Paths element or appends one. Returns true only when both the Library and
    /// the Support lists are written. Because of &amp;&amp;, Support is skipped when Library fails.
    /// Any exception, for example from a null nXtPaths, is swallowed and gives false.
    /// </summary>
    private bool SavePathSettings(ref CFlamingoNXtXMLWriteXMLFile writer, ref XmlElement root)
    {
      bool bRet = false;
      try
      {
        XmlElement pathsNode = root.SelectSingleNode("Paths") as XmlElement;
        if (pathsNode == null)
          pathsNode = writer.AppendElement(root, "Paths", null, null);
        if (pathsNode != null)
        {
          bRet =
          (SavePathFolderList(ref writer, ref pathsNode, "Library", ref nXtPaths.SearchLibFolders)
          && SavePathFolderList(ref writer, ref pathsNode, "Support", ref nXtPaths.SearchSupportFolders));
        }
      }
      catch { }
      return (bRet);
    }

    #region Properties

    public bool ModelessRendering
    {
      get { return (m_bModelessRendering); }
      set { m_bModelessRendering = value; }
    }

    public int MaxNumberOfMaterialPreviewPasses
    {
      get { return (m_nMaxNumberOfMaterialPreviewPasses); }
      // Negative values are clamped to 0, e.g. -3 is stored as 0.
      set { m_nMaxNumberOfMaterialPreviewPasses = Math.Max(0, value); }
    }

    public float DefaultMaterialPrevewScale
    {
      get { return m_DefaultMaterialPrevewScale; }
      // Clamped to at least 0.0001, so 0 or a negative value is stored as 0.0001.
      set { m_DefaultMaterialPrevewScale = Math.Max(0.0001f, value); }
    }

    public float RenderDisplayZoomInc
    {
      get { return (m_fRenderDisplayZoomInc); }
      // Zero or negative values are ignored and the old increment is kept, unlike the clamping
      // setters.
      set { if (value > 0f) m_fRenderDisplayZoomInc = value; }
    }

    public int FindFileRecursSubDirectoryMax
    {
      get { return m_iFindFileRecursSubDirectoryMax; }
      // Negative depths are clamped to 0.
      set { m_iFindFileRecursSubDirectoryMax = Math.Max(0, value); }
    }

    public int ArrowKeyPanInc
    {
      get { return m_iArrowKeyPanInc; }
      // Negative values are ignored and the current value is kept, rather than clamped to 0.
      set { if (value >= 0) m_iArrowKeyPanInc = value; }
    }

    public bool ShowRenderWindowToolBar
    {
      get { return m_bShowRenderWindowToolBar; }
      set { m_bShowRenderWindowToolBar = value; }
    }

    public bool ShowRenderWindowMenu
    {
      get { return m_bShowRenderWindowMenu; }
      set { m_bShowRenderWindowMenu = value; }
    }

    public bool InsertPlantsAsMeshes
    {
      get { return m_bInsertPlantsAsMeshes; }
      set { m_bInsertPlantsAsMeshes = value; }
    }

    public bool AuditMaterialTableOnAddMaterial
    {
      get { return m_bAuditMaterialTableOnAddMaterial; }
      set { m_bAuditMaterialTableOnAddMaterial = value; }
    }

    public bool ShowControlPanelWhenCurrentRenderPlugIn
    {
      get { return m_bShowControlPanelWhenCurrentRenderPlugIn; }
      set { m_bShowControlPanelWhenCurrentRenderPlugIn = value; }
    }

    public bool EnableLightConduitWhenCurrentRenderPlugIn
    {
      get { return m_EnableLightConduitWhenCurrentRenderPlugIn; }
      set { m_EnableLightConduitWhenCurrentRenderPlugIn = value; }
    }

    public CFlamingoNXtNetTextureDialogSettings TextureDialog
    {
      get { return m_TextureDialog; }
    }

    public CFlamingoNxtNetDirectoryManager DiretoryManager
    {
      get { return m_DiretoryManager; }
    }

    public string HelpFileName
    {
      get { return (m_sHelpFileName); }
      set
      {
        // Null or empty names are ignored. The full path is cached on first lookup, so a later
        // name change doesn't change HelpFileFullPath.
        if (!string.IsNullOrEmpty(value))
          m_sHelpFileName = value;
      }
    }

    public string HelpFileFullPath
    {
      get
      {
        // Passes true, so when the file is found in neither folder the common-folder path is still
        // returned.
        return (FormatFileFullPath(HelpFileName, "Help", true, ref m_sHelpFileFullPath));
      }
    }

    /// <summary>
    /// Resolves a file once and caches the result in sFileFullPath. It tries the common app folder
    /// under subFolder first, then the en-US language-pack folder. When neither exists it stores
    /// the common path only if returnLocaleFolderIfNotFound is set, otherwise it leaves the cache
    /// empty. An empty cache means a later call searches again and may return null.
    /// </summary>
    private string FormatFileFullPath(string sFileName, string subFolder, bool returnLocaleFolderIfNotFound, ref string sFileFullPath)
    {
      if (string.IsNullOrEmpty(sFileFullPath))
      {
        string commonPath =
        CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(subFolder) +
        System.IO.Path.DirectorySeparatorChar + sFileName;
        if (System.IO.File.Exists(commonPath))
        {
          sFileFullPath = commonPath;
        }
        else
        {
          // Fallback location: the same subFolder under Language Packs\en-US.
          string enUSPath =
          CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(@"Language Packs\en-US\" + subFolder, false) +
          System.IO.Path.DirectorySeparatorChar + sFileName;
          if (System.IO.File.Exists(enUSPath))
          {
            sFileFullPath = enUSPath;
          }
          else if (returnLocaleFolderIfNotFound)
          {
            sFileFullPath = commonPath;
          }
        }
      }
      return (sFileFullPath);
    }

    public string ToolBarFileName
    {
      get { return (m_sToolBarFileName); }
      set
      {
        if (!string.IsNullOrEmpty(value))
          m_sToolBarFileName = value;
      }
    }

		/// <summary>
		/// Returns the source folder Flamingo Tool Bar file path.
		/// </summary>
		public string ToolBarFileFullPathSource
    {
      get
      {
        // Passes false, so this returns null while the toolbar file exists in neither folder, and
        // every call searches the disk again.
        return (FormatFileFullPath(ToolBarFileName, "UI", false, ref m_sToolBarFileFullPath));
      }
    }

    public int MinInstanceReferenceCount
    {
      get { return (m_iMinInstRefCount); }
      // Negative counts are clamped to 0.
      set { m_iMinInstRefCount = Math.Max(0, value); }
    }

    public uint RenderDisplayRefreshRate
    {
      get { return (m_RenderDisplayRefreshRate); }
      set
      {
        // Stored without any range check, unlike the other numeric setters.
        m_RenderDisplayRefreshRate = value;
      }
    }

    public float DecalDragTransparency
    {
      get { return (m_DecalDragTransparency); }
      // Clamped into 0 to 0.95: 1.2 becomes 0.95 and -0.3 becomes 0.
      set { m_DecalDragTransparency = Math.Max(0f, (Math.Min(0.95f, value))); }
    }

    public bool RenderLegacyMaterials
    {
      get { return (m_bRenderLegacyMaterials); }
      set { m_bRenderLegacyMaterials = value;}
    }

    /// <summary>
    /// Stored nowhere in this class. The getter reports the conduit's live state and is false when
    /// there is no conduit.
    /// </summary>
    public bool DrawLightsOnTaggedLightObject
    {
      get
      {
        return (CFlamingoNXtNetApp.App.LightTaggedObjectDisplayConduit != null
        && CFlamingoNXtNetApp.App.LightTaggedObjectDisplayConduit.IsEnabled());
      }
      set
      {
        // Acts only when the conduit exists and the requested state differs. The active document
        // is then redrawn so viewports show the change, and the redraw is skipped when there is no
        // active document.
        if (CFlamingoNXtNetApp.App.LightTaggedObjectDisplayConduit != null
        && value != CFlamingoNXtNetApp.App.LightTaggedObjectDisplayConduit.IsEnabled())
        {
          if (value)
            CFlamingoNXtNetApp.App.LightTaggedObjectDisplayConduit.Enable();
          else
            CFlamingoNXtNetApp.App.LightTaggedObjectDisplayConduit.Disable();
          MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
          if (doc != null)
            doc.Redraw();
        }
      }
    }

    /// <summary>
    /// Same pattern as DrawLightsOnTaggedLightObject, applied to the app's main DisplayConduit.
    /// </summary>
    public bool DisplayConduitEnabled
    {
      get
      {
        return (CFlamingoNXtNetApp.App.DisplayConduit != null
        && CFlamingoNXtNetApp.App.DisplayConduit.IsEnabled());
      }
      set
      {
        if (CFlamingoNXtNetApp.App.DisplayConduit != null
        && value != CFlamingoNXtNetApp.App.DisplayConduit.IsEnabled())
        {
          if (value)
            CFlamingoNXtNetApp.App.DisplayConduit.Enable();
          else
            CFlamingoNXtNetApp.App.DisplayConduit.Disable();
          MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
          if (doc != null)
            doc.Redraw();
        }
      }
    }

    public bool DebugDocuentXMLLogging
    {
      get { return (m_bDebugDocuentXMLLogging); }
      set { m_bDebugDocuentXMLLogging = value; }
    }

    public bool WriteViewNotifyLogFile 
    {
      get { return (m_bWriteViewNotifyLogFile); }
      set { m_bWriteViewNotifyLogFile = value; }
    }

    /// <summary>
    /// Read-only; both image flags change together through SetLinkEmbedMaterialImage.
    /// </summary>
    public bool EmbedMaterialImage
    {
      get { return (m_bEmbedMaterialImage); }
    }

    public bool LinkMaterialImage
    {
      get { return (m_bLinkMaterialImage); }
    }

    /// <summary>
    /// Keeps at least one flag true: passing false, false stores link = true, embed = false. Both
    /// can be true together.
    /// </summary>
    public void SetLinkEmbedMaterialImage(bool bLink, bool bEmbed)
    { 
      // this function always make sures that settings are valid...
      if (!bLink && !bEmbed)
        bLink = true;
      m_bLinkMaterialImage = bLink;
      m_bEmbedMaterialImage = bEmbed;
    }
    #endregion
  }

  /// <summary>
  /// Texture dialog options written as a nested element by the global settings callback.
  /// </summary>
  public class CFlamingoNXtNetTextureDialogSettings
  {
    private bool m_bMainTabShowMaskedColors = true;
    private Color m_MainTabMakedColor = Color.Green;

    #region Properties

    public bool MainTabShowMaskedColors
    {
      get { return (m_bMainTabShowMaskedColors); }
      set { m_bMainTabShowMaskedColors = value; }
    }

    public Color MainTabMakedColor
    {
      get { return (m_MainTabMakedColor); }
      set { m_MainTabMakedColor = value; }
    }

    #endregion
    #region Writing

    /// <summary>
    /// Does nothing when writer is null. It creates or sets a TextureDialogSettings element with
    /// empty text under the root and writes both options as its children. Values here are always
    /// written, with no comparison against defaults.
    /// </summary>
    public void WriteXML(ref CFlamingoNXtXMLWriteXMLFile writer)
    {
      if (writer != null)
      {
        XmlElement textureDialogNode = writer.SetElementInnerText(writer.Root, "TextureDialogSettings", "");
        if (textureDialogNode != null)
        {
          writer.SetElementInnerText(textureDialogNode, "MainTabShowMaskedColors", this.m_bMainTabShowMaskedColors);
          writer.SetElementInnerText(textureDialogNode, "MainTabMakedColor", this.MainTabMakedColor);
        }
      }
    }

    #endregion
  }
}
