/*
 * Keeps the starting folders for the plug-in's file dialogs. Each one defaults, at construction,
 * to the personal folder, the all-users application data folder, the Support folder beside the
 * assembly, or a localized folder under the all-users Flamingo folder. WriteSettings saves only
 * the folders that differ from a freshly built default instance, and the options parser reads them
 * back. Static helpers give the version folder name, the language pack folder for the display
 * language, and BuildDefaultCommonAppPath, which builds such a folder path and creates the folder
 * when it is missing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Globalization;
namespace FlamingoNXtNet
{
 public class CFlamingoNxtNetDirectoryManager
 {
  private const string TELTERA_FLAMINGO_VER_FOLDER = @"TelteRa\Flamingo nXt\";

  public void WriteSettings(ref CFlamingoNxtXmlWriteXmlFile writer)
  {
   if (null == writer)
    return;

   XmlElement element = writer.SetElementInnerText(
    writer.Root,
    "DirectoryManagerSettings",
    "");

   if (null == element)
    return;

   // a temporary instance of this class
   // to see if the values where changed by the user
   CFlamingoNxtNetDirectoryManager temp_initial_manager = new CFlamingoNxtNetDirectoryManager();

   // The comparison ignores case, so a path that differs only in letter case counts as unchanged
   // and is not written.
   if (String.Compare(temp_initial_manager.InitialMaterialDirectory, InitialMaterialDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialMaterialDirectory",
     InitialMaterialDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialHdrDirectory, InitialHdrDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialHdrDirectory",
     InitialHdrDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialIesDirectory, InitialIesDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialIesDirectory",
     InitialIesDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialPostEffectsDirectory, InitialPostEffectsDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialPostEffectsDirectory",
     InitialPostEffectsDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialPlantsDirectory, InitialPlantsDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialPlantsDirectory",
     InitialPlantsDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialNativeDirectory, InitialNativeDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialNativeDirectory",
     InitialNativeDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialExrDirectory, InitialExrDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialExrDirectory",
     InitialExrDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialLightingDirectory, InitialLightingDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialLightingDirectory",
     InitialLightingDirectory);
   }
   
   if (String.Compare(temp_initial_manager.InitialArMaterialDirectory, InitialArMaterialDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialArMaterialDirectory",
     InitialArMaterialDirectory);
   }
   
   if (String.Compare(temp_initial_manager.InitialArPlantDirectory, InitialArPlantDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialArPlantDirectory",
     InitialArPlantDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialBrowseAllDirectory, InitialBrowseAllDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialBrowseAllDirectory",
     InitialBrowseAllDirectory);
   }

   if (String.Compare(temp_initial_manager.InitialMaterialBrowserDirectory, InitialMaterialBrowserDirectory, StringComparison.OrdinalIgnoreCase) != 0)
   {
    writer.SetElementInnerText(
     element,
     "InitialMaterialBrowserDirectory",
     InitialMaterialBrowserDirectory);
   }


  }//end of Write Xml File

  
  // Global Uilities  ..................
  public static void SetDirectoryFromFileName(string fileName, out string initialDirectory)
  {
   // A null or empty name gives the personal documents folder; otherwise Path.GetDirectoryName
   // keeps the folder part, e.g. C:\a\b.3dm gives C:\a.
   if(String.IsNullOrEmpty(fileName))
   {
    initialDirectory = System.Environment.GetFolderPath(
     System.Environment.SpecialFolder.Personal);
   } 
   else
   {
    initialDirectory = Path.GetDirectoryName(fileName);
   }
  }//end of SetDirectoryFromFileName
 
  /// <summary>
  ///  Returns the Folder name for the flamingo version v5
  /// </summary>
  public static string FlamingoVersionFolder
  {
   // Same value as TelteraFlamingoVerFolder; both names stay in use.
   get { return TELTERA_FLAMINGO_VER_FOLDER; }
  }

  /// <summary>
  /// Returns the Folder name for the most recent flamingo v5 
  /// </summary>
  public static string TelteraFlamingoVerFolder
  {
   get { return TELTERA_FLAMINGO_VER_FOLDER; }
  }
  
  /// <summary>
  ///  Returns the language pack sub folder for the current display language.
  ///  Languages without a language pack fall back to English (US).
  /// </summary>
  public static string LanguageFolder
  {
   get
   {
    // g_language_identifier is static, so an unsupported id is overwritten with 1033 on the first
    // read and later reads go straight to English (US).
    switch (g_language_identifier)
    {
     case 1028: // Chinese Traditional
     case 1029: // Czech
     case 1031: // German
     case 1034: // Spanish
     case 1036: // French
     case 1040: // Italian
     case 1041: // Japanese
     case 1042: // Korean
     case 2052: // Chinese Simplified (PRC)
      break;
     default:
      g_language_identifier = 1033; // English (US)
      break;
    } // end of switch

    // CultureInfo.Name gives the culture tag used as the folder name, e.g. 1031 gives de-DE and
    // the result Language Packs\de-DE.
    CultureInfo language = new CultureInfo((int)g_language_identifier);
    return @"Language Packs\" + language.Name;
   } 
  }//end of get LanguageFolder

  /// <summary>
  /// Set once from CFlamingoNXtNetSettings when this type is initialized.
  /// </summary>
  static private uint g_language_identifier = CFlamingoNXtNetSettings.RhinoLanguageIdentifier;
 
  /// <summary>
  /// The directories
  /// </summary>
  public string InitialMaterialDirectory = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Rhino.UI.Localization.LocalizeString("Materials", 512));

  /// <summary>
  /// This default is not created on disk; it points at Support\HDR beside the plug-in assembly.
  /// </summary>
  public string InitialHdrDirectory =
   Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Support\HDR";
  
  public string InitialPlantsDirectory = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Rhino.UI.Localization.LocalizeString("Plants", 513));
  
  /// <summary>
  /// Five of the defaults use the user's personal documents folder.
  /// </summary>
  public string InitialPostEffectsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
  
  public string InitialIesDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
  
  public string InitialNativeDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
  
  public string InitialExrDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
  
  public string InitialLightingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
 
  public string InitialArMaterialDirectory =
   CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(
   Rhino.UI.Localization.LocalizeString("Materials", 514));//%FlamingoCommonAppPath%\Materials
  public string InitialArPlantDirectory =
   CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(
   Rhino.UI.Localization.LocalizeString("Plants", 801));//%FlamingoCommonAppPath%\Plants
 
  public string InitialBrowseAllDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
  
  public string InitialMaterialBrowserDirectory = 
   CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(
   Rhino.UI.Localization.LocalizeString("Materials", 802));//%FlamingoCommonAppPath%\Materials
 
  /// <summary>
  /// Uses the language pack folder, e.g. "Materials" becomes ...\TelteRa\Flamingo nXt\Language
  /// Packs\en-US\Materials.
  /// </summary>
  public static String BuildDefaultCommonAppPath(String sSufix)
  {
   return BuildDefaultCommonAppPath(sSufix, true);
  }

  /// <summary>
  /// Passing false for bUseLocale leaves out the language pack part, as CFlamingoNXtNetPaths does
  /// for Resources\Bitmaps.
  /// </summary>
  public static String BuildDefaultCommonAppPath(String sSufix, Boolean bUseLocale)
  {
   string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) +
    @"\" + TELTERA_FLAMINGO_VER_FOLDER + (bUseLocale ? LanguageFolder + @"\" : "") + sSufix;
   if (System.IO.Directory.Exists(sPath))
   {
    return sPath;
   }
   
   // Try building it so first time user has folder there..makes it a little easier on the next guy
   try
   {
    // Creation errors are only written to the Rhino command line; the second Exists check decides
    // what is returned.
    System.IO.Directory.CreateDirectory(sPath);
   }
   catch (Exception e0)
   {
    Rhino.RhinoApp.Write(string.Format(Rhino.UI.Localization.LocalizeString("Flamingo nXt exception creating directory \"{0}\"\nException: {1}\n", 612), sPath, e0.Message));
   }
   if (System.IO.Directory.Exists(sPath))
   {
    return sPath;
   }
   // When the folder can be neither found nor created, the bare all-users application data folder
   // is returned instead of the missing path.
   return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
  }
 }//end of class CFlamingoNxtNetDirectoryManager
}
