/*
 * Reads the Flamingo options XML file, from the all-users or the per-user application data folder,
 * into the application's settings object. ParseXmlFile hands the file to an XML parser with
 * ParseMainNodes as the callback. ParseMainNodes accepts only a node named Flamingo and walks its
 * children through ParseFlamingoNode. That method dispatches on element name to typed setters, or
 * to nested iterators for the texture dialog, directory manager and path sections. Library and
 * support folders and the two material image flags are gathered in instance fields during the walk
 * and applied only afterwards, so those fields are meaningful only within one ParseXmlFile call.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace FlamingoNXtNet
{
 /// <summary>
 /// Parse the Options files for Flamingo
 /// </summary>
 public class CFlamingoNXtParseOptionsFile
 {
  /// <summary>
  ///  Construct the XmlFile Name
  /// </summary>
  /// <param name="globalFileName"></param>
  public static String XmlFileName(Boolean globalFileName, Boolean createFolderIfNotFound)
  {
   // CommonApplicationData is shared by all users; ApplicationData belongs to the current user.
   string directory = globalFileName ?
    System.Environment.GetFolderPath(
    System.Environment.SpecialFolder.CommonApplicationData) :
    System.Environment.GetFolderPath(
    System.Environment.SpecialFolder.ApplicationData);

   if (String.IsNullOrEmpty(directory))
   {
    // either or folder path is fubar
    return null;
   }


   directory += @"\" + CFlamingoNxtNetDirectoryManager.TelteraFlamingoVerFolder;

   if (createFolderIfNotFound)
   {
    // If the directory doesn't exist then create it.
    if (!System.IO.Directory.Exists(directory))
    {
      // Directory.CreateDirectory also creates any missing parent folders.
      try
      {
       System.IO.Directory.CreateDirectory(directory);
      }
      catch (Exception ex)
      {
       Util.PrintExceptionMessage(ex,
        String.Format(
        Rhino.UI.Localization.LocalizeString("Flamingo settings error creating folder \"{0}\"general exception", 613), 
        directory));
      }
    }
   }

   // Full path, e.g. ...\TelteRa\Flamingo nXt\FlamingoOptions.xml. Returned even if the folder
   // could not be created.
   directory += @"\FlamingoOptions.xml";

   return directory;
  }//end of XmlFileName

  /// <summary>
  ///  Parse the Xml File
  /// </summary>
  /// <param name="bGlobalOptions"></param>
  public Boolean ParseXmlFile(Boolean bGlobalOptions)
  {
   // Stays false when no file name could be built, so the caller sees the same result as a failed
   // parse.
   Boolean bResult = false;

   // Cleared so folders gathered by an earlier call cannot be merged into this one.
   m_paths_lib.Clear();
   m_paths_support.Clear();

   // Passes false so reading never creates the options folder.
   string sFilename = XmlFileName(bGlobalOptions, false);
   if (!String.IsNullOrEmpty(sFilename))
   {
    CFlamingoNxtXmlParseXmlFile parse_xml_file = new CFlamingoNxtXmlParseXmlFile();

    bResult = parse_xml_file.ParseXmlFile(sFilename, ParseMainNodes);
    // Gathered folders are merged only when parsing reports success. AddPaths skips folders
    // already in the search lists, ignoring case, so reading both the global and the per-user file
    // adds each folder once.
    if (bResult)
    {
     CFlamingoNXtNetApp.App.AppSettings.NXtPaths.AddPaths(ref m_paths_lib,
      ref CFlamingoNXtNetApp.App.AppSettings.NXtPaths.SearchLibFolders);

     CFlamingoNXtNetApp.App.AppSettings.NXtPaths.AddPaths(ref m_paths_support,
      ref CFlamingoNXtNetApp.App.AppSettings.NXtPaths.SearchSupportFolders);
    }
   }

   // Cleared again so the gathered lists stay empty between calls.
   m_paths_lib.Clear();
   m_paths_support.Clear();

   return bResult;
  }/// <summary>
  ///  Parse the Xml nodes
  /// </summary>
  public void ParseMainNodes(ref XmlNode node)
  {
   // Any node not named Flamingo, ignoring case, applies no settings.
   if (String.IsNullOrEmpty(node.Name))
    return;

   // Must be Flamingo
   if (String.Compare(node.Name, "Flamingo", StringComparison.OrdinalIgnoreCase) != 0)
    return;

   CFlamingoNxtXmlNodeIterator iterator = new CFlamingoNxtXmlNodeIterator();
   iterator.IterateXmlNode(
    node.FirstChild,
    ParseFlamingoNode);

   // Applied after the whole Flamingo element is walked, so the order of EmbedMaterialImage and
   // LinkMaterialImage in the file does not matter. When neither appears, the values the fields
   // took from the settings at construction are passed back unchanged.
   CFlamingoNXtNetApp.App.AppSettings.SetLinkEmbedMaterialImage(
    m_link_material_image,
    m_embed_material_image);
  }// end of ParseMainNodes
 
  /// <summary>
  /// Compares the node name, ignoring case, with each known setting; the first match whose text
  /// parses assigns and returns. Text that fails to parse falls through the remaining checks,
  /// matches none of them and leaves the setting unchanged. Unknown names are ignored.
  /// </summary>
  public void ParseFlamingoNode(ref XmlNode node)
  {
   if (String.IsNullOrEmpty(node.Name))
    return;

   if (String.Compare(node.Name, "HelpFile", StringComparison.OrdinalIgnoreCase) == 0)
   {
    // Taken as raw text without checks, so an empty element sets an empty name.
    CFlamingoNXtNetApp.App.AppSettings.HelpFileName = node.InnerText; 
    return;
   }
  
   if (String.Compare(node.Name, "ToolBarFile", StringComparison.OrdinalIgnoreCase) == 0)
   {
    CFlamingoNXtNetApp.App.AppSettings.ToolBarFileName = node.InnerText;
    return;
   }
  
   Boolean bValue;
  
   if (String.Compare(node.Name, "ModelessRendering", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.ModelessRendering = bValue;
     return;
    }
   }

   int i_value = 0;
   if (String.Compare(node.Name, "MaxNumberOfMaterialPreviewPasses", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (int.TryParse(node.InnerText, out i_value))
    {
     // A parsed value of 16 returns without assigning, so the current setting is kept.
     if (i_value != 16)
      CFlamingoNXtNetApp.App.AppSettings.MaxNumberOfMaterialPreviewPasses = i_value;
     return;
    }
   }
  
   float fValue;
   if (String.Compare(node.Name, "DefaultMaterialPrevewScale", StringComparison.OrdinalIgnoreCase) == 0)
   {
    // The invariant culture is tried first, so 1.5 reads the same everywhere; the current-culture
    // retry also accepts forms like 1,5 where a comma is the decimal separator.
    if (float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) || float.TryParse(node.InnerText, out fValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.DefaultMaterialPrevewScale = fValue;
     return;
    }
   }

   if (String.Compare(node.Name, "RenderDisplayZoomInc", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) || float.TryParse(node.InnerText, out fValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.RenderDisplayZoomInc = fValue;
     return;
    }
   }

   if (String.Compare(node.Name, "ArrowKeyPanInc", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (int.TryParse(node.InnerText, out i_value))
    {
     CFlamingoNXtNetApp.App.AppSettings.ArrowKeyPanInc = i_value;
     return;
    }
   }

   if (String.Compare(node.Name, "FindFileRecursSubDirectoryMax", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (int.TryParse(node.InnerText, out i_value))
    {
     CFlamingoNXtNetApp.App.AppSettings.FindFileRecursSubDirectoryMax = i_value;
     return;
    }
   }

   if (String.Compare(node.Name, "ShowRenderWindowToolBar", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.ShowRenderWindowToolBar = bValue;
     return;
    }
   }

   if (String.Compare(node.Name, "ShowRenderWindowMenu", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.ShowRenderWindowMenu = bValue;
     return;
    }
   }

   if (String.Compare(node.Name, "InsertPlantsAsMeshes", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.InsertPlantsAsMeshes = bValue;
     return;
    }
   }
  
   if (String.Compare(node.Name, "AuditMaterialTableOnAddMaterial", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.AuditMaterialTableOnAddMaterial = bValue;
     return;
    }
   }
  
   if (String.Compare(node.Name, "ShowControlPanelWhenCurrentRenderPlugIn", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.ShowControlPanelWhenCurrentRenderPlugIn = bValue;
     return;
    }
   }
  
   if (String.Compare(node.Name, "EnableLightConduitWhenCurrentRenderPlugIn", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.EnableLightConduitWhenCurrentRenderPlugIn = bValue;
     return;
    }
   }

   if (String.Compare(node.Name, "MinInstanceReferenceCount", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (int.TryParse(node.InnerText, out i_value))
    {
     CFlamingoNXtNetApp.App.AppSettings.MinInstanceReferenceCount = i_value;
     return;
    }
   }

   if (String.Compare(node.Name, "RenderDisplayRefreshRate", StringComparison.OrdinalIgnoreCase) == 0)
   {
    uint ui_value;
    // uint.TryParse rejects negative text, so a negative rate leaves the setting unchanged.
    if (uint.TryParse(node.InnerText, out ui_value))
    {
     CFlamingoNXtNetApp.App.AppSettings.RenderDisplayRefreshRate = ui_value;
     return;
    }
   }

   if (String.Compare(node.Name, "DecalDragTransparency", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) || float.TryParse(node.InnerText, out fValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.DecalDragTransparency = fValue;
     return;
    }
   }

   if (String.Compare(node.Name, "RenderLegacyMaterials", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.RenderLegacyMaterials = bValue;
     return;
    }
   }

   if (String.Compare(node.Name, "EmbedMaterialImage", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     // The two image flags go to fields rather than to the settings, because ParseMainNodes
     // applies them as a pair after the walk.
     m_embed_material_image = bValue;
     return;
    }
   }

   if (String.Compare(node.Name, "LinkMaterialImage", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     m_link_material_image = bValue;
     return;
    }
   }

   if (String.Compare(node.Name, "DebugDocuentXMLLogging", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.DebugDocuentXmlLogging = bValue;
     return;
    }
   }

   if (String.Compare(node.Name, "WriteViewNotifyLogFile", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.WriteViewNotifyLogFile = bValue;
     return;
    }
   }

   // Texture Dialog Settings
   if (String.Compare(node.Name, "TextureDialogSettings", StringComparison.OrdinalIgnoreCase) == 0)
   {
    // Each section gets its own iterator over the element's children, with a handler for that
    // section.
    CFlamingoNxtXmlNodeIterator iterator = new CFlamingoNxtXmlNodeIterator();
    iterator.IterateXmlNode(
     node.FirstChild,
     ParseTextureDialogSettings);
    return;
   }

   if (String.Compare(node.Name, "DirectoryManagerSettings", StringComparison.OrdinalIgnoreCase) == 0)
   {
    CFlamingoNxtXmlNodeIterator iterator = new CFlamingoNxtXmlNodeIterator();
    iterator.IterateXmlNode(
     node.FirstChild,
     ParseDriectoryManagerSettings);
    return;
   }

   if (String.Compare(node.Name, "paths", StringComparison.OrdinalIgnoreCase) == 0)
   {
    CFlamingoNxtXmlNodeIterator iterator = new CFlamingoNxtXmlNodeIterator();
    iterator.IterateXmlNode(
     node.FirstChild,
     ParsePaths);
    return;
   }
  }// end of ParseFlamingoNode

  protected void ParsePaths(ref XmlNode node)
  {
   if (String.IsNullOrEmpty(node.Name))
    return;

   if (String.Compare(node.Name, "Library", StringComparison.OrdinalIgnoreCase) == 0)
   {
    // The mode flag tells AddLibAndSupportFolders which list gets each folder child. It is set
    // before each section is walked, so Library and Support sections may come in any order or
    // repeat.
    m_is_lib_path_mode = true;
    ParseLibAndSupporPaths(ref node);
    return;
   }
   if (String.Compare(node.Name, "Support", StringComparison.OrdinalIgnoreCase) == 0)
   {
    m_is_lib_path_mode = false;
    ParseLibAndSupporPaths(ref node);
    return;
   }
  }//end of ParsePaths
 
  protected void ParseTextureDialogSettings(ref XmlNode node)
  {
 
   Boolean bValue;
  
  
   // Texture Dialog Settings
   if (String.Compare(node.Name, "MainTabShowMaskedColors", StringComparison.OrdinalIgnoreCase) == 0)
   {
    if (Boolean.TryParse(node.InnerText, out bValue))
    {
     CFlamingoNXtNetApp.App.AppSettings.TextureDialog.MainTabShowMaskedColors = bValue;
     return;
    }
   }

   if (String.Compare(node.Name, "MainTabMakedColor", StringComparison.OrdinalIgnoreCase) == 0)
   {
    // A result equal to Color.Empty leaves the current mask color unchanged.
    System.Drawing.Color colorValue = FlamingoNXtNet.CFlamingoNXtStringUtils.ColorFromString(node.InnerText);
    if (colorValue != System.Drawing.Color.Empty)
    {
     CFlamingoNXtNetApp.App.AppSettings.TextureDialog.MainTabMakedColor = colorValue;
    }
   }

  }// end of ParseTextureDialogSettings
  
  protected void ParseDriectoryManagerSettings(ref XmlNode node)
  {
   // Empty text returns early, so an empty element never clears a stored directory.
   String sValue = node.InnerText;

   if (String.IsNullOrEmpty(sValue))
    return;
  
   if (String.Compare(node.Name, "InitialMaterialDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    // The settings field is passed by ref so SetPathString can assign it in place.
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialMaterialDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialHdrDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialHdrDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialIesDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialIesDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialPostEffectsDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialPostEffectsDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialPlantsDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialPlantsDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialNativeDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialNativeDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialExrDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialExrDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialLightingDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialLightingDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialArMaterialDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialArMaterialDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialArPlantDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialArPlantDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialBrowseAllDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialBrowseAllDirectory, sValue);
    return;
   }
  
   if (String.Compare(node.Name, "InitialMaterialBrowserDirectory", StringComparison.OrdinalIgnoreCase) == 0)
   {
    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.
     InitialMaterialBrowserDirectory, sValue);
    return;
   }
  
  }// end of ParseDriectoryManagerSettings
  
  protected void SetPathString(ref string path, String xmlString) 
  {
   // A folder that does not exist when the file is read keeps the current value, e.g. a saved path
   // on a drive that is no longer attached.
   if (!String.IsNullOrEmpty(xmlString) 
    && Directory.Exists(xmlString))
   {
    path = xmlString;
   }
  }

  protected void ParseLibAndSupporPaths(ref XmlNode node)
  {
   CFlamingoNxtXmlNodeIterator iterator = new CFlamingoNxtXmlNodeIterator();
   iterator.IterateXmlNode(
    node.FirstChild,
    AddLibAndSupportFolders);
  }

  /// <summary>
  /// Only elements named folder with non-empty text are kept. The text is stored as written, and
  /// duplicates are removed later by AddPaths during the merge.
  /// </summary>
  protected void AddLibAndSupportFolders(ref XmlNode node)
  {
   if (String.IsNullOrEmpty(node.Name))
    return;
   
   if (String.Compare(node.Name, "folder", StringComparison.OrdinalIgnoreCase) != 0)
    return;

   String value = node.InnerText;
   if (String.IsNullOrEmpty(value))
    return;

   if (m_is_lib_path_mode)
   {
    m_paths_lib.Add(value);
   }
   else
   {
    m_paths_support.Add(value);
   }
  }


  /// <summary>
  /// data
  /// </summary>
  Boolean m_link_material_image = CFlamingoNXtNetApp.App.AppSettings.LinkMaterialImage;
  /// <summary>
  /// Both flags start from the current settings when the parser object is built, not when
  /// ParseXmlFile runs.
  /// </summary>
  Boolean m_embed_material_image = CFlamingoNXtNetApp.App.AppSettings.EmbedMaterialImage;
 
  bool m_is_lib_path_mode = true;
  
  /// <summary>
  /// Filled during one walk, merged in ParseXmlFile, then cleared.
  /// </summary>
  System.Collections.Generic.List<String> m_paths_lib = new System.Collections.Generic.List<String>();
  
  System.Collections.Generic.List<String> m_paths_support = new System.Collections.Generic.List<String>();

 }//end of class CFlamingoNXtParseOptionsFile
}
