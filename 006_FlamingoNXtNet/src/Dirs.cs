/*
 * Holds the folder defaults and search lists behind the Flamingo settings.
 * CFlamingoNxtNetDirectoryManager keeps the initial folders used by file dialogs and writes to the
 * options XML only those that differ from a fresh instance's defaults. It also builds folders
 * under the common application data tree, optionally per locale, creating them on demand.
 * CFlamingoNXtNetPaths holds the library and support search lists: its constructor seeds them with
 * default folders, and they are extended without duplicates through AddPaths or from registry
 * values. CFlamingoNXtNetLocaleLibList collects, only once, the numeric locale subkeys of a
 * machine registry key that carry a Libraries value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.IO;
using System.Reflection;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{  
    public class CFlamingoNxtNetDirectoryManager
    {
        /// <summary>
        /// Ends with a backslash, so the language or suffix appended after it needs no separator of
        /// its own. It is relative to a system folder, not a full path.
        /// </summary>
        private static string m_sTelteraFlamingoVerFolder = "TelteRa\\Flamingo nXt\\";

        /// <summary>
        /// These initializers run on every construction, including the temporary default instance
        /// in WriteSettings, and each BuildDefaultCommonAppPath call may create folders on disk.
        /// </summary>
        public string m_sInitialMaterialDirectory = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Materials", 512));
        /// <summary>
        /// The HDR default sits next to the executing assembly, in its Support\HDR subfolder.
        /// </summary>
        public string m_sInitialHdrDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Support\\HDR";
        public string m_sInitialPlantsDirectory = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Plants", 513));
        public string m_sInitialPostEffectsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public string m_sInitialIesDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public string m_sInitialNativeDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public string m_sInitialExrDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public string m_sInitialLightingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public string m_sInitialArMaterialDirectory = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Materials", 514));
        public string m_sInitialArPlantDirectory = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Plants", 801));
        public string m_sInitialBrowseAllDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        public string m_sInitialMaterialBrowserDirectory = CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Materials", 802));

        /// <summary>
        /// Read once when the class is first used. LanguageFolder may replace it with 1033, and
        /// that change stays for all later calls.
        /// </summary>
        static uint m_language_identifier  = CFlamingoNXtNetSettings.RhinoLanguageIdentifier;

        //*******************************************
        #region Method.WriteSettings
        //*******************************************
        public void WriteSettings(ref CFlamingoNXtXMLWriteXMLFile writer)
        {
            // Writes a DirectoryManagerSettings element and, under it, only the folders that
            // differ without case from a freshly built instance. Folders left at their defaults
            // are therefore recomputed by the field initializers on the next run instead of being
            // fixed in the file. ParseDriectoryManagerSettings in the options parser reads the
            // same element names back.
            if (writer != null)
            {
                XmlElement xml_settings = writer.SetElementInnerText(writer.Root, "DirectoryManagerSettings", "");
                if (xml_settings != null)
                {
                    // Comparing against a new instance rather than stored constants means the
                    // defaults follow the current language folder and machine folders.
                    CFlamingoNxtNetDirectoryManager directory_manager_default = new CFlamingoNxtNetDirectoryManager();

                    if (string.Compare(directory_manager_default.m_sInitialMaterialDirectory, m_sInitialMaterialDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialMaterialDirectory", m_sInitialMaterialDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialHdrDirectory, m_sInitialHdrDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialHdrDirectory", m_sInitialHdrDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialIesDirectory, m_sInitialIesDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialIesDirectory", m_sInitialIesDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialPostEffectsDirectory, m_sInitialPostEffectsDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialPostEffectsDirectory", m_sInitialPostEffectsDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialPlantsDirectory, m_sInitialPlantsDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialPlantsDirectory", m_sInitialPlantsDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialNativeDirectory, m_sInitialNativeDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialNativeDirectory", m_sInitialNativeDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialExrDirectory, m_sInitialExrDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialExrDirectory", m_sInitialExrDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialLightingDirectory, m_sInitialLightingDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialLightingDirectory", m_sInitialLightingDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialArMaterialDirectory, m_sInitialArMaterialDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialArMaterialDirectory", m_sInitialArMaterialDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialArPlantDirectory, m_sInitialArPlantDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialArPlantDirectory", m_sInitialArPlantDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialBrowseAllDirectory, m_sInitialBrowseAllDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialBrowseAllDirectory", m_sInitialBrowseAllDirectory);
                    }
                    if (string.Compare(directory_manager_default.m_sInitialMaterialBrowserDirectory, m_sInitialMaterialBrowserDirectory, true) != 0)
                    {
                        writer.SetElementInnerText(xml_settings, "InitialMaterialBrowserDirectory", m_sInitialMaterialBrowserDirectory);
                    }
                }
            }
        }
        #endregion
        //*******************************************
        #region Method.SetDirectoryFromFileName
        //*******************************************
        public static void SetDirectoryFromFileName(string sFileName, ref string sInitialDirectory)
        {
            // A null or empty file name resets to the user's Personal folder. Otherwise only the
            // folder part is kept, so C:\Mats\oak.xml gives C:\Mats.
            if (string.IsNullOrEmpty(sFileName))
            {
                sInitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                sInitialDirectory = Path.GetDirectoryName(sFileName);
            }
        }
        #endregion

        #region Properties.FlamingoVersionFolder
        /// <summary>
        /// Both properties return the same relative folder string.
        /// </summary>
        public static string FlamingoVersionFolder
        {
            get { return m_sTelteraFlamingoVerFolder; }
        }

        public static string TelteraFlamingoVerFolder
        {
            get { return m_sTelteraFlamingoVerFolder; }
        }
        #endregion

        //*******************************************
        #region Properties.LanguageFolder
        //*******************************************
        public static string LanguageFolder
        {
            get
            {
                // Any identifier outside the listed ones is replaced with 1033 in the static
                // field, so an unlisted Rhino language falls back to the en-US pack. The
                // identifier then becomes a culture name through CultureInfo; for example, 1031
                // gives Language Packs\de-DE.
                switch (m_language_identifier)
                {
                    case 1028: //Specific Culture:Chinese (Taiwan)  ,Neutral Culture: Chinese (Traditional)
                    case 1029: //Specific Culture:Czech_Czech Republic ,Neutral Culture: Czech
                    case 1031: //Specific Culture:German_Germany ,  Neutral Culture: German
                    case 1034: //Specific Culture:Spanish_Spain(Traditional_Sort),Neutral Culture:Spanish
                    case 1036: //Specific Culture:French_France , Neutral Culture Neutral French
                    case 1040: //Specific Culture:Italian_Italy, Neutral Culture is Italian
                    case 1041: //Specific Culture:Japanese_Japan ,  Neutral Culture is Japanese
                    case 1042: //Specific Culture:Korean_Korea ,  Neutral Culture:Korean
                    case 2052: //Specific Culture:  Chinese (PRC),
                        break;
                    default:
                        m_language_identifier = 1033;
                        break;
                }
                // Folder name for Resource must be in form Language Packs\\<cultureinfo.name>
                // The folder name used by .NET's ResourceManager is CultureInfo.Name.
                //
                // Lookup the culture specific name in the CultureInfo table.
                CultureInfo info = new CultureInfo((int)m_language_identifier);
                return "Language Packs\\" + info.Name;
            }
        }
        #endregion
        //*******************************************
        #region Method.BuildDefaultCommonAppPath
        //*******************************************
        public static string BuildDefaultCommonAppPath(string sSufix)
        {
            // Shorthand that always places the folder under the language pack folder.
            return BuildDefaultCommonAppPath(sSufix, true);
        }
        #endregion
        //*******************************************
        #region Method.BuildDefaultCommonAppPath
        //*******************************************
        public static string BuildDefaultCommonAppPath(string sSufix, bool bUseLocale)
        {
            // Example: with bUseLocale and 1033, sSufix "Materials" gives
            // "<CommonAppData>\TelteRa\Flamingo nXt\Language Packs\en-US\Materials".
            string sFolderName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                 "\\" + m_sTelteraFlamingoVerFolder + ((bUseLocale)?LanguageFolder+"\\":"") + sSufix;
            // An existing folder is returned at once. Otherwise creation is tried, and if the
            // folder still does not exist the bare CommonApplicationData folder is returned.
            // Callers always get a path, but not always the one requested. Without the locale,
            // Resources\Bitmaps gives <CommonAppData>\ followed by the version folder and
            // Resources\Bitmaps.
            if ( Directory.Exists(sFolderName) == true)
            {
                return sFolderName;
            }
            try
            {
                Directory.CreateDirectory(sFolderName);
            }
            catch (Exception ex)
            {
                // The failure is printed to the Rhino command line and not rethrown.
                RhUtil.RhinoApp().Print(string.Format(Localization.LocalizeString("Flamingo nXt exception creating directory \"{0}\"\nException: {1}\n", 612),
                                                      sFolderName, ex.Message));
            }
            if ( Directory.Exists(sFolderName) == true)
            {
                return sFolderName;
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }
        #endregion
    }

    #region Class.CFlamingoNXtNetPaths
    /// <summary>
    /// SearchLibFolders and SearchSupportFolders are public fields so the options parser can pass
    /// them by ref to AddPaths. The defaults added by the constructor come first, and later
    /// additions follow in the order they arrive.
    /// </summary>
    public class CFlamingoNXtNetPaths
    {
        public List<string> SearchLibFolders;
        public List<string> SearchSupportFolders;

        string m_sSupportFolder;
        string m_sLibrariesFolder;

        public CFlamingoNXtNetLocaleLibList m_LocaleLibList;

        //*******************************************
        #region Method.CFlamingoNXtNetPaths
        //*******************************************
        public CFlamingoNXtNetPaths(bool bLegacyPaths)
        {
            // The support folder is the assembly's folder plus Support. For C:\P\x.dll the last
            // backslash is at index 4, Substring(0, 5) gives C:\P\, and the result is
            // C:\P\Support. With no backslash past index 0 it becomes just \Support, and with an
            // empty location it stays empty.
            m_sSupportFolder = "";
            string sAssemblyLocation = Assembly.GetExecutingAssembly().Location;
            if ( sAssemblyLocation != null && sAssemblyLocation.Length > 0)
            {
                int index = sAssemblyLocation.LastIndexOf('\\');
                if ( index > 0)
                {
                    m_sSupportFolder = string.Format("{0}Support", sAssemblyLocation.Substring(0, index + 1));
                }
                else
                {
                    m_sSupportFolder += "\\Support";
                }
            }
            // Starts empty; only the LibrariesFolder setter fills it.
            m_sLibrariesFolder = "";

            m_LocaleLibList = new CFlamingoNXtNetLocaleLibList();

            SearchLibFolders = new List<string>();
            SearchSupportFolders = new List<string>();

            // The lists are seeded with the localized Materials folder and the non-localized
            // Resources\Bitmaps folder, both created on demand by BuildDefaultCommonAppPath.
            SearchLibFolders.Add(CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(Localization.LocalizeString("Materials", 803)));

            SearchSupportFolders.Add(CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath("Resources\\Bitmaps", false));
        }
        #endregion

        //*******************************************
        #region Method.AddPaths
        //*******************************************
        public void AddPaths(ref List<string> source_list, ref List<string> add_to_list)
        {
            // A null source adds nothing, because the loop condition checks it on every pass. Each
            // item goes through AddItemToPathList, so source order is kept and repeats are
            // dropped.
            for (int i = 0; source_list != null && i < source_list.Count; i++)
            {
                string sAddFolder = source_list[i];
                AddItemToPathList(ref sAddFolder, ref add_to_list);
            }
        }
        #endregion

        //*******************************************
        #region Method.AddItemToPathList
        //*******************************************
        protected void AddItemToPathList(ref string s, ref List<string> list)
        {
            // Skips null or empty strings and any entry already in the list, compared without case
            // by a linear scan; otherwise appends at the end. The list itself must not be null.
            if (!string.IsNullOrEmpty(s))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (string.Compare(s, list[i], true) == 0)
                    {
                        return;
                    }
                }
                list.Add(s);
            }
        }
        #endregion

        //*******************************************
        #region Method.BuildPathList
        //*******************************************
        protected bool BuildPathList(Microsoft.Win32.RegistryKey rkCU, Microsoft.Win32.RegistryKey rkLM, string sCountValueName, string sValueNamePrefix, ref List<string> list)
        {
            // The list is cleared first, so it is empty after every early false return. The
            // current-user key is read before the local-machine key, so user entries come first
            // and machine entries equal to them without case are dropped. Returns false for empty
            // names, when both keys are null, or when neither key holds a DWORD count value.
            list.Clear();
            if (sCountValueName == null || "" == sCountValueName || sValueNamePrefix == null || "" == sValueNamePrefix)
            {
                return false; // programmer error
            }
            if (rkLM == null && rkCU == null)
            {
                return false;
            }
            int iExceptionCount = 0;
            for (int j = 0; j < 2; j++)
            {
                int iCount = 0;
                Microsoft.Win32.RegistryKey rk = (j < 1 ) ? rkCU : rkLM;

                Microsoft.Win32.RegistryValueKind eValueKind = Microsoft.Win32.RegistryValueKind.Unknown;
                object RedGetValue = null;

                try
                {
                    if (rk != null)
                    {
                        string[] Names = rk.GetValueNames();
                        bool bFound = false;
                        if (Names != null)
                        {
                            // The loop body is empty. The increment part compares Names[i] with
                            // the count name without case and then advances i, and the condition
                            // stops the loop once a match is found.
                            for (int i = 0; bFound == false && i < Names.Length; bFound = (0 == string.Compare(Names[i], sCountValueName, true)), i++) 
                            { 
                            }
                        }
                        if (bFound == true)
                        {
                            eValueKind = rk.GetValueKind(sCountValueName);
                            RedGetValue = rk.GetValue(sCountValueName);
                        }
                    }
                }
                catch
                {
                }

                // A missing or non-DWORD count marks this key as failed and moves on to the next
                // key. A count below 1 is skipped without counting as a failure.
                if (Microsoft.Win32.RegistryValueKind.DWord != eValueKind || null == RedGetValue)
                {
                    ++iExceptionCount;
                    continue;
                }

                // A DWORD value comes back boxed as an int, so this cast matches the kind checked
                // above.
                iCount = (int)RedGetValue;
                if (iCount < 1)
                {
                    continue;
                }

                string sValueName = "";
                string sLM;
                for (int i = 0; i < iCount; i++)
                {
                    // A value name is the prefix, a dash and the index padded to at least two
                    // digits. For prefix Lib this gives Lib-00 through Lib-09, then Lib-10, and
                    // Lib-100 for index 100.
                    sValueName = string.Format("{0}-{1:d2}", sValueNamePrefix, i);
                    try
                    {
                        RedGetValue = rk.GetValue(sValueName);
                    }
                    catch
                    {
                    }
                    if (RedGetValue == null)
                    {
                        continue;
                    }
                    sLM = RedGetValue.ToString();
                    if (sLM == null || "" == sLM)
                    {
                        continue;
                    }
                    // A single trailing backslash is removed, so C:\Libs\ and C:\Libs count as one
                    // folder in the duplicate check.
                    if ("\\" == sLM.Substring(sLM.Length - 1))
                    {
                        sLM = sLM.Substring(0, sLM.Length - 1);
                    }
                    AddItemToPathList(ref sLM, ref list);
                }
            }
            // Each key without a usable count adds one, so false here means both keys failed; one
            // working key is enough to return true.
            if (iExceptionCount > 1)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Properties.SupportFolder
        //*******************************************
        public string SupportFolder
        {
            get { return m_sSupportFolder; }
            set { m_sSupportFolder = value; }
        }
        #endregion
        #region Properties.LibrariesFolder
        //*******************************************
        public string LibrariesFolder
        {
            get { return m_sLibrariesFolder; }
            set { m_sLibrariesFolder = value; }
        }
        #endregion
    }
    #endregion
    #region Class.CFlamingoNXtNetLocaleLibList
    /// <summary>
    /// m_LocaleLibList and m_LocaleLibLocaleList are parallel lists: the same index holds a subkey
    /// name and its parsed number.
    /// </summary>
    public class CFlamingoNXtNetLocaleLibList
    {
        private bool m_bInitialized;
        private int m_iCurLocale;
        
        public List<string> m_LocaleLibList;
        public List<int> m_LocaleLibLocaleList;

        //*******************************************
        #region Method.CFlamingoNXtNetLocaleLibList
        //*******************************************
        public CFlamingoNXtNetLocaleLibList()
        {
            m_LocaleLibList = new List<string>();
            m_LocaleLibLocaleList = new List<int>();
            m_iCurLocale = -1;
            m_bInitialized = false;
        }
        #endregion

        //*******************************************
        #region Method.BuildLocaleLibList
        //*******************************************
        public bool BuildLocaleLibList(string sPath, int iLocaleID)
        {
            // Runs only until one build succeeds; once Initialized is true, later calls return
            // true without reading the registry again. A subkey of the machine key is recorded
            // only when its name parses to a positive integer and its Libraries value is
            // non-empty, so 1033 is kept while 0 or abc is skipped. CurLocale is reset to -1 on
            // each rebuild. Initialized becomes true only if at least one entry was found.
            if (Initialized == false && sPath != null && "" != sPath)
            {
                Microsoft.Win32.RegistryKey rkLocale = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sPath);
                if (rkLocale != null)
                {
                    m_iCurLocale = -1;
                    m_LocaleLibList.Clear();
                    m_LocaleLibLocaleList.Clear();

                    foreach (string str in rkLocale.GetSubKeyNames())
                    {
                        str.Trim();
                        if (str == null || "" == str)
                        {
                            continue;
                        }
                        int iValue = -1;
                        if (int.TryParse(str, out iValue) == false || iValue < 1)
                        {
                            continue;
                        }
                        Microsoft.Win32.RegistryKey rkLocLang = rkLocale.OpenSubKey(str);
                        if (rkLocLang != null)
                        {
                            object value = rkLocLang.GetValue("Libraries");
                            if (value != null)
                            {
                                string sLibraries;
                                sLibraries = value.ToString();
                                if (sLibraries != null && "" != sLibraries)
                                {
                                    m_LocaleLibList.Add(str);
                                    m_LocaleLibLocaleList.Add(iValue);
                                }
                            }
                            // Each subkey handle is closed after its value is read, whether or not
                            // an entry was added.
                            rkLocLang.Close();
                        }
                    }
                    rkLocale.Close();
                }
                m_bInitialized = (m_LocaleLibList.Count > 0) ? true : false;
            }
            return Initialized;
        }
        #endregion

        #region Properties.Initialized
        //*******************************************
        public bool Initialized
        {
            get { return m_bInitialized; }
        }
        #endregion

        #region Properties.CurLocale
        //*******************************************
        public int CurLocale
        {
            get { return m_iCurLocale; }
            set { m_iCurLocale = value; }
        }
        #endregion
    }
    #endregion
}
