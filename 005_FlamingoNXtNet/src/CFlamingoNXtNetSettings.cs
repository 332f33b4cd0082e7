/*
 * Holds the plug-in's user options with their defaults and range checks, and moves them to and
 * from two XML files, one global and one local. Saving deletes both files and rebuilds each
 * through a writer callback. Each callback writes only values that differ from a freshly
 * constructed instance, so the files hold overrides only and a value reset to its default drops
 * out. The search-path folder lists are written by the global callback, and by the local one only
 * if the global one did not store them. Help and toolbar paths are resolved once and then cached.
 */
namespace FlamingoNXtNet
{
using TallaVel;

using System;
using System.IO;
using System.Xml;

public class CFlamingoNXtNetSettings
  {
    /// <summary>
    /// Set false at the start of SaveSettings and set by whichever callback stores the path lists
    /// first. The local callback reads it so it does not write them twice.
    /// </summary>
    private bool m_paths_saved_to_xml;
    /// <summary>
    /// Cache for the resolved help path; once it is non-empty, FormatFileFullPath returns it
    /// without checking the disk again.
    /// </summary>
    private string m_help_file_full_path;
    private string m_tool_bar_file_full_path;

    public CFlamingoNXtNetV2Paths V2Paths;
    public CFlamingoNXtNetPaths NXtPaths;

    public CFlamingoNXtNetSettings()
    {
      EmbedMaterialImage = false;
      LinkMaterialImage = false;
      WriteViewNotifyLogFile = false;
      DebugDocuentXmlLogging = false;

      EnableLightConduitWhenCurrentRenderPlugIn = false;
      ShowRenderWindowToolBar = true;
      ShowControlPanelWhenCurrentRenderPlugIn = false;
      AuditMaterialTableOnAddMaterial = false;
      InsertPlantsAsMeshes = false;
      MArMaterial mat = new MArMaterial();
      // Field initializers run before this body, so the preview-scale default comes from a new
      // MArMaterial rather than from the 0.508 initializer.
      m_default_material_prevew_scale = mat.PreviewScale;
      V2Paths = new CFlamingoNXtNetV2Paths();
      NXtPaths = new CFlamingoNXtNetPaths();
    }

    /// <summary>
    /// Passes through only the listed language identifiers and reports 1033 for any other, so every
    /// unsupported language shares one fallback.
    /// </summary>
    public static UInt32 RhinoLanguageIdentifier
    {
      get
      {
        uint rhinoLcid = (uint)Rhino.ApplicationSettings.AppearanceSettings.LanguageIdentifier;
        switch (rhinoLcid)
        {
          // Korean      : 1042 kr-KR
          // Japanese    : 1041 ja-JP
          // TraditionalChinese : 1028 zh-Hant_TW
          // SimplifiedChinese  : 2052 zh-Hans-CN
          case 1028:
          case 1029:
          case 1031:
          case 1034:
          case 1036:
          case 1040:
          case 1041:
          case 1042: 
          case 2052:
            return rhinoLcid;
          default:
            return 1033;
        }
      }
    }

    public bool LoadSettings()
    {
      // Both files are parsed, the call with true first; the result is true if either parse
      // succeeds.
      bool rc = false;
      CFlamingoNXtParseOptionsFile parser = new CFlamingoNXtParseOptionsFile();
      if (parser.ParseXmlFile(true))
        rc = true;
      if (parser.ParseXmlFile(false))
        rc = true;
      return rc;
    }

    public bool SaveSettings()
    {
      // Cleared so the global callback below decides afresh whether the path lists still need
      // writing.
      m_paths_saved_to_xml = false;
      CFlamingoNxtXmlWriteXmlFile xmlWriter = new CFlamingoNxtXmlWriteXmlFile();
      string global = CFlamingoNXtParseOptionsFile.XmlFileName(true, true);
      // Deleting first means the file holds only what this save writes. A failed delete is logged,
      // and the write is still attempted.
      try
      {
        if (File.Exists(global))
          File.Delete(global);
      }
      catch (Exception ex)
      {
        Util.DebugWriteException(ex);
      }
      bool rc = xmlWriter.WriteXmlFile(global, "Flamingo", CFlamingoNxtXmlWriteXmlFile.Encoding.Utf8, WriteXMLEvent_GlobalSettings);
      string local = CFlamingoNXtParseOptionsFile.XmlFileName(false, true);
      try
      {
        if (File.Exists(local))
          File.Delete(local);
      }
      catch (Exception ex)
      {
        Util.DebugWriteException(ex);
      }
      // When the global file could not be written, the global settings are written to the local
      // path before the local settings are written there.
      if (!rc)
        rc = xmlWriter.WriteXmlFile(local, "Flamingo", CFlamingoNxtXmlWriteXmlFile.Encoding.Utf8, WriteXMLEvent_GlobalSettings);
      // The result is true if any of the writes succeeded.
      rc |= xmlWriter.WriteXmlFile(local, "Flamingo", CFlamingoNxtXmlWriteXmlFile.Encoding.Utf8, WriteXMLEvent_LocalSettings);
      return rc;
    }

    private void WriteXMLEvent_GlobalSettings(ref CFlamingoNxtXmlWriteXmlFile writer)
    {
      // A default-built instance serves as the baseline, so only values that differ from it are
      // written.
      CFlamingoNXtNetSettings defaultsFor = new CFlamingoNXtNetSettings();
      writer.SetElementAttribute(writer.Root, "version", "5.5.18353.6521");
      if (ArrowKeyPanInc != defaultsFor.ArrowKeyPanInc)
        writer.SetElementInnerText(writer.Root, "ArrowKeyPanInc", m_arrow_key_pan_inc);
      if (RenderDisplayZoomInc != defaultsFor.RenderDisplayZoomInc)
        writer.SetElementInnerText(writer.Root, "RenderDisplayZoomInc", RenderDisplayZoomInc);
      if (ModelessRendering != defaultsFor.ModelessRendering)
        writer.SetElementInnerText(writer.Root, "ModelessRendering", ModelessRendering);
      if (MaxNumberOfMaterialPreviewPasses != defaultsFor.MaxNumberOfMaterialPreviewPasses)
        writer.SetElementInnerText(writer.Root, "MaxNumberOfMaterialPreviewPasses", m_max_number_of_material_preview_passes);
      if (MinInstanceReferenceCount != defaultsFor.MinInstanceReferenceCount)
        writer.SetElementInnerText(writer.Root, "MinInstanceReferenceCount", m_min_inst_ref_count);
      if (RenderDisplayRefreshRate != defaultsFor.RenderDisplayRefreshRate)
        writer.SetElementInnerText(writer.Root, "RenderDisplayRefreshRate", m_render_display_refresh_rate);
      if (DecalDragTransparency != defaultsFor.DecalDragTransparency)
        writer.SetElementInnerText(writer.Root, "DecalDragTransparency", m_decal_drag_transparency);
      if (RenderLegacyMaterials != defaultsFor.RenderLegacyMaterials)
        writer.SetElementInnerText(writer.Root, "RenderLegacyMaterials", m_render_legacy_materials);
      if (EmbedMaterialImage != defaultsFor.EmbedMaterialImage)
        writer.SetElementInnerText(writer.Root, "EmbedMaterialImage", EmbedMaterialImage);
      if (LinkMaterialImage != defaultsFor.LinkMaterialImage)
        writer.SetElementInnerText(writer.Root, "LinkMaterialImage", LinkMaterialImage);
      if (FindFileRecursSubDirectoryMax != defaultsFor.FindFileRecursSubDirectoryMax)
        writer.SetElementInnerText(writer.Root, "FindFileRecursSubDirectoryMax", FindFileRecursSubDirectoryMax);
      XmlElement root = writer.Root;
      // Texture dialog options go only into the global file, and this callback is the first chance
      // to store the path lists.
      if (null != TextureDialog)
        TextureDialog.WriteXml(ref writer);

      m_paths_saved_to_xml = SavePathSettings(ref writer, ref root);

    }

    private void WriteXMLEvent_LocalSettings(ref CFlamingoNxtXmlWriteXmlFile writer)
    {
      // Uses the same baseline scheme as the global callback. DefaultMaterialPrevewScale and the
      // window, debug and plug-in options below go only into the local file, while values such as
      // ArrowKeyPanInc appear in both.
      CFlamingoNXtNetSettings defaultsFor = new CFlamingoNXtNetSettings();
      writer.SetElementAttribute(writer.Root, "version", "5.5.18353.6521");
      if (ArrowKeyPanInc != defaultsFor.ArrowKeyPanInc)
        writer.SetElementInnerText(writer.Root, "ArrowKeyPanInc", m_arrow_key_pan_inc);
      if (DefaultMaterialPrevewScale != defaultsFor.DefaultMaterialPrevewScale)
        writer.SetElementInnerText(writer.Root, "DefaultMaterialPrevewScale", DefaultMaterialPrevewScale);
      if (RenderDisplayZoomInc != defaultsFor.RenderDisplayZoomInc)
        writer.SetElementInnerText(writer.Root, "RenderDisplayZoomInc", RenderDisplayZoomInc);
      if (MinInstanceReferenceCount != defaultsFor.MinInstanceReferenceCount)
        writer.SetElementInnerText(writer.Root, "MinInstanceReferenceCount", m_min_inst_ref_count);
      if (RenderDisplayRefreshRate != defaultsFor.RenderDisplayRefreshRate)
        writer.SetElementInnerText(writer.Root, "RenderDisplayRefreshRate", m_render_display_refresh_rate);
      if (DecalDragTransparency != defaultsFor.DecalDragTransparency)
        writer.SetElementInnerText(writer.Root, "DecalDragTransparency", m_decal_drag_transparency);
      if (RenderLegacyMaterials != defaultsFor.RenderLegacyMaterials)
        writer.SetElementInnerText(writer.Root, "RenderLegacyMaterials", m_render_legacy_materials);
      if (ShowRenderWindowToolBar != defaultsFor.ShowRenderWindowToolBar)
        writer.SetElementInnerText(writer.Root, "ShowRenderWindowToolBar", ShowRenderWindowToolBar);
      if (ShowRenderWindowMenu != defaultsFor.ShowRenderWindowMenu)
        writer.SetElementInnerText(writer.Root, "ShowRenderWindowMenu", ShowRenderWindowMenu);
      if (InsertPlantsAsMeshes != defaultsFor.InsertPlantsAsMeshes)
        writer.SetElementInnerText(writer.Root, "InsertPlantsAsMeshes", InsertPlantsAsMeshes);
      if (AuditMaterialTableOnAddMaterial != defaultsFor.AuditMaterialTableOnAddMaterial)
        writer.SetElementInnerText(writer.Root, "AuditMaterialTableOnAddMaterial", AuditMaterialTableOnAddMaterial);
      // The element name uses uppercase XML, unlike the property name, so anything reading it must
      // use this exact spelling.
      if (DebugDocuentXmlLogging != defaultsFor.DebugDocuentXmlLogging)
        writer.SetElementInnerText(writer.Root, "DebugDocuentXMLLogging", DebugDocuentXmlLogging);
      if (WriteViewNotifyLogFile != defaultsFor.WriteViewNotifyLogFile)
        writer.SetElementInnerText(writer.Root, "WriteViewNotifyLogFile", WriteViewNotifyLogFile);
      if (ShowControlPanelWhenCurrentRenderPlugIn != defaultsFor.ShowControlPanelWhenCurrentRenderPlugIn)
        writer.SetElementInnerText(writer.Root, "ShowControlPanelWhenCurrentRenderPlugIn", ShowControlPanelWhenCurrentRenderPlugIn);
      if (EnableLightConduitWhenCurrentRenderPlugIn != defaultsFor.EnableLightConduitWhenCurrentRenderPlugIn)
        writer.SetElementInnerText(writer.Root, "EnableLightConduitWhenCurrentRenderPlugIn", EnableLightConduitWhenCurrentRenderPlugIn);
      DiretoryManager.WriteSettings(ref writer);
      if (!m_paths_saved_to_xml)
      {
        XmlElement root = writer.Root;
        m_paths_saved_to_xml = SavePathSettings(ref writer, ref root);
      }
    }

    /// <summary>
    /// Finds the named child of elemPaths or appends one, removes its existing Folder children,
    /// then appends one Folder per entry in sFolders, in list order. The saved list therefore
    /// matches sFolders exactly. A null writer or parent, or an empty element name, gives false
    /// with no change.
    /// </summary>
    private static bool SavePathFolderList(ref CFlamingoNxtXmlWriteXmlFile writer, ref XmlElement elemPaths, string sElement, ref System.Collections.Generic.List<string> sFolders)
    {
      if (null == writer || null == elemPaths || string.IsNullOrEmpty(sElement))
        return false;
      XmlElement elemFolder = (elemPaths.SelectSingleNode(sElement) as XmlElement) ?? writer.AppendElement(elemPaths, sElement, null, null);
      if (null == elemFolder)
        return false;

      XmlNodeList folders = elemFolder.SelectNodes("Folder");
      foreach (XmlNode folder in folders)
        elemFolder.RemoveChild(folder);
      foreach (string folder in sFolders)
        writer.AppendElement(elemFolder, "Folder", folder, null);
      return true;
    }

    private bool SavePathSettings(ref CFlamingoNxtXmlWriteXmlFile writer, ref XmlElement root)
    {
      try
      {
        // Reuses an existing Paths element or appends one under root. The && means the support
        // list is not written when the library list fails, and any exception is logged and
        // reported as false.
        XmlElement elemPaths = (root.SelectSingleNode("Paths") as XmlElement) ?? writer.AppendElement(root, "Paths", null, null);
        if (null == elemPaths)
          return false;
        return SavePathFolderList(ref writer, ref elemPaths, "Library", ref NXtPaths.SearchLibFolders)
          && SavePathFolderList(ref writer, ref elemPaths, "Support", ref NXtPaths.SearchSupportFolders);
      }
      catch (Exception ex)
      {
        Util.DebugWriteException(ex);
      }
      return false;
    }

    public bool ModelessRendering { get; set; }
    private readonly CFlamingoNXtNetTextureDialogSettings m_texture_dialog = new CFlamingoNXtNetTextureDialogSettings();
    private int m_max_number_of_material_preview_passes = 48;
    public int MaxNumberOfMaterialPreviewPasses
    {
      get { return m_max_number_of_material_preview_passes; }
      // Negative values are raised to 0; for example, -3 stores 0.
      set
      {
        m_max_number_of_material_preview_passes = Math.Max(0, value);
      }
    }

    private float m_default_material_prevew_scale = 0.508f;
    public float DefaultMaterialPrevewScale
    {
      get { return m_default_material_prevew_scale; }
      // Values below 0.0001 are raised to it, so 0 or a negative stores 0.0001 and the scale never
      // reaches zero.
      set
      {
        m_default_material_prevew_scale = Math.Max(0.0001f, value);
      }
    }

    private float m_render_display_zoom_inc = 0.05f;
    public float RenderDisplayZoomInc
    {
      get { return m_render_display_zoom_inc; }
      // Zero or negative values are ignored and the previous increment stays, unlike the clamping
      // setters.
      set
      {
        if (value > 0.0f)
          m_render_display_zoom_inc = value;
      }
    }

    private int m_find_file_recurs_sub_directory_max = 5;
    public int FindFileRecursSubDirectoryMax
    {
      get { return m_find_file_recurs_sub_directory_max; }
      // A negative depth is raised to 0.
      set
      {
        m_find_file_recurs_sub_directory_max = Math.Max(0, value);
      }
    }

    private int m_arrow_key_pan_inc = 5;
    public int ArrowKeyPanInc
    {
      get { return m_arrow_key_pan_inc; }
      // A negative value is ignored and the old increment is kept.
      set
      {
        if (value >= 0)
          m_arrow_key_pan_inc = value;
      }
    }

    public bool ShowRenderWindowToolBar { get; set; }
    public bool ShowRenderWindowMenu { get; set; }

    public bool InsertPlantsAsMeshes { get; set; }

    public bool AuditMaterialTableOnAddMaterial { get; set; }

    public bool ShowControlPanelWhenCurrentRenderPlugIn { get; set; }

    public bool EnableLightConduitWhenCurrentRenderPlugIn { get; set; }

    public CFlamingoNXtNetTextureDialogSettings TextureDialog { get { return m_texture_dialog; } }

    private readonly CFlamingoNxtNetDirectoryManager m_diretory_manager = new CFlamingoNxtNetDirectoryManager();
    public CFlamingoNxtNetDirectoryManager DiretoryManager { get { return m_diretory_manager; } }

    private string m_help_file_name = "Flamingo_nXt.chm";
    public string HelpFileName
    {
      get { return m_help_file_name ?? string.Empty; }
      // Null or empty names are ignored and the previous name stays, so the getter's empty-string
      // fallback covers only a null field.
      set
      {
        if (!string.IsNullOrEmpty(value))
          m_help_file_name = value;
      }
    }
    /// <summary>
    /// Resolved once, so later changes to HelpFileName do not change the returned path while the
    /// cached value is non-empty.
    /// </summary>
    public string HelpFileFullPath { get { return FormatFileFullPath(HelpFileName, "Help", true, ref m_help_file_full_path); } }

    /// <summary>
    /// On first success, the path is stored through sFileFullPath and returned on every later call.
    /// The search tries subFolder under the common application path, then the en-US language pack
    /// folder. If neither file exists, returnLocaleFolderIfNotFound decides whether the first,
    /// missing path is cached and returned. Otherwise the cache stays empty and the next call
    /// searches again.
    /// </summary>
    private string FormatFileFullPath(string sFileName, string subFolder, bool returnLocaleFolderIfNotFound, ref string sFileFullPath)
    {
      if (!string.IsNullOrEmpty(sFileFullPath))
        return sFileFullPath;
      string sCommonHelpPath = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(subFolder);
      string sHelpFullPath = sCommonHelpPath + Path.DirectorySeparatorChar.ToString() + sFileName;
      if (File.Exists(sHelpFullPath))
      {
        sFileFullPath = sHelpFullPath;
      }
      else
      {
        string sEnglishHelpPath = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath("Language Packs\\en-US\\" + subFolder,
                                                                                           false);
        string sEnglishHelpFullPath = sEnglishHelpPath + Path.DirectorySeparatorChar.ToString() + sFileName;
        if (File.Exists(sEnglishHelpFullPath))
        {
          sFileFullPath = sEnglishHelpFullPath;
        }
        else
        {
          if (returnLocaleFolderIfNotFound)
            sFileFullPath = sHelpFullPath;
        }
      }
      return sFileFullPath;
    }

    public bool DebugDocuentXmlLogging { get; set; }
    public bool WriteViewNotifyLogFile { get; set; }

    private int m_min_inst_ref_count = 3;
    public int MinInstanceReferenceCount
    {
      get { return m_min_inst_ref_count; }
      // Negative counts are raised to 0.
      set { m_min_inst_ref_count = Math.Max(0, value); }
    }

    private uint m_render_display_refresh_rate = 9000;
    public uint RenderDisplayRefreshRate
    {
      get { return m_render_display_refresh_rate; }
      // Accepted as given, with no range check.
      set { m_render_display_refresh_rate = value; }
    }

    private float m_decal_drag_transparency = 0.75f;
    public float DecalDragTransparency
    {
      get { return m_decal_drag_transparency; }
      // Clamped to the range 0 to 0.95: 1.2 stores 0.95, and -0.1 stores 0.
      set { m_decal_drag_transparency = Math.Max(0.0f, Math.Min(0.95f, value)); }
    }

    private string m_tool_bar_file_name = "Flamingo nXt.tb";

    public string ToolBarFileName
    {
      get { return m_tool_bar_file_name; }
      set
      {
        if (!string.IsNullOrEmpty(value))
          m_tool_bar_file_name = value;
      }
    }
    /// <summary>
    /// Passes false, so when no file is found in either folder this returns the unset cache, which
    /// is null at first, rather than a path.
    /// </summary>
    public string ToolBarFileFullPathSource { get { return FormatFileFullPath(ToolBarFileName, "UI", false, ref m_tool_bar_file_full_path); } }

    private bool m_render_legacy_materials = true;
    public bool RenderLegacyMaterials
    {
      get { return m_render_legacy_materials; }
      set { m_render_legacy_materials = value; }
    }

    public bool EmbedMaterialImage { get; private set; }
    public bool LinkMaterialImage { get; private set; }
    /// <summary>
    /// Link and embed may both be on but never both off, because a call with both false turns
    /// linking on. The constructor starts both false, and within this class only this method
    /// changes them afterwards.
    /// </summary>
    public void SetLinkEmbedMaterialImage(bool bLink, bool bEmbed)
    {
      if (!bLink && !bEmbed)
        bLink = true;
      LinkMaterialImage = bLink;
      EmbedMaterialImage = bEmbed;
    }
  }
}
