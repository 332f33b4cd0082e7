/*
 * Reads an earlier install's paths from the Windows registry into the inherited settings: support
 * folder, libraries folder and the support and library search lists. CheckForLegacySearchPaths
 * makes two passes, each with a registry reader for version 2.0 and the Rhino language ID. The
 * second pass uses the nested CCheckV2Registry. When it finds a Support value, it overwrites what
 * the first pass set and also builds the locale library list. The nested reader opens Paths and
 * language subkeys under both the current-user and local-machine hives, and it must be closed
 * after use.
 */
using System;

using Microsoft.Win32;

using TallaVel;

namespace FlamingoNXtNet
{
    public class CFlamingoNXtNetV2Paths : CFlamingoNXtNetPaths
    {
        public CFlamingoNXtNetV2Paths()
            : base(false)
        {
        }

        public void CheckForLegacySearchPaths()
        {
            // The Rhino language identifier picks the language subkey that each reader opens, and
            // it is also passed to the locale library list.
            int iSaveLangID = (int)CFlamingoNXtNetSettings.RhinoLanguageIdentifier;

            MCheckV2Registry regV2 = new MCheckV2Registry(2.0, iSaveLangID);

            if (regV2 != null)
            {
                // if this registry key exists, we know a version of Flamingo
                // was previously installed, given back the paths 
                // of that install.

                if (regV2.RegPathKeyOpened(false, true) || regV2.RegPathKeyOpened(false, false))
                {
                    String sVal = "";

                    // Nothing is copied unless a Support value exists; if it lacks a trailing
                    // backslash one is added, so D:\Data becomes D:\Data\, while an empty value
                    // stays empty because the emptiness check runs before Substring.
                    if(regV2.FetchString(false, "Support", ref sVal))
                    {
                        if (null != sVal && "" != sVal && "\\" != sVal.Substring(sVal.Length - 1))
                        {
                            sVal += "\\";
                        }

                        SupportFolder = sVal;

                        sVal = "";

                        // Libraries is looked up in the language key first; Default Libraries in
                        // the Paths key is the fallback.
                        if (!regV2.FetchString(true, "Libraries", ref sVal))
                        {
                            regV2.FetchString(false, "Default Libraries", ref sVal);
                        }

                        // When neither value is found, the libraries folder becomes the support
                        // folder set just above.
                        if (null == sVal || "" == sVal)
                        {                            
                            LibrariesFolder = SupportFolder;
                        }
                        else
                        {
                            LibrariesFolder = sVal;
                        }

                        sVal = "";

                        // Build the lists.
                        
                        regV2.BuildPathList("Support count", "Support", ref SearchSupportFolders);
                        regV2.BuildPathList("Library count", "Library", ref SearchLibFolders);
                    }
                }

                regV2.Close();
            }

            // Second pass with the nested reader for the same version; if it finds a Support
            // value, its folders and lists replace those from the first pass.
            CCheckV2Registry regV4 = new CCheckV2Registry(2.0, iSaveLangID);

            if (regV4 != null)
            {
                // if this registry key exists, we know a version of Flamingo
                // was previously installed, given back the paths 
                // of that install.

                if (regV4.RegPathKeyOpened(false, true) ||regV4.RegPathKeyOpened(false, false))
                {
                    String sVal = "";

                    if(regV4.FetchString(false, "Support", ref sVal))
                    {
                        if (null != sVal && "" != sVal && "\\" != sVal.Substring(sVal.Length - 1))
                        {
                            sVal += "\\";
                        }

                        SupportFolder = sVal;

                        sVal = "";

                        if (!regV4.FetchString(true, "Libraries", ref sVal))
                        {
                            regV4.FetchString(false, "Default Libraries", ref sVal);
                        }

                        if (null == sVal || "" == sVal)
                        {                            
                            LibrariesFolder = SupportFolder;
                        }
                        else
                        {
                            LibrariesFolder = sVal;
                        }

                        sVal = "";


                        // Changing string tables to corresponding
                        // individual language files.                        
                        m_LocaleLibList.BuildLocaleLibList(regV4.m_sRoot, iSaveLangID);

                        // Build the lists.                        
                        BuildPathList(regV4.m_rkCU, regV4.m_rk, "Support count", "Support", ref SearchSupportFolders);
                        // Unlike the first pass, the lists here are built by the inherited
                        // BuildPathList from the reader's current-user and local-machine Paths
                        // keys.
                        BuildPathList(regV4.m_rkCU, regV4.m_rk, "Library count", "Library", ref SearchLibFolders);
                    }
                }

                // Releases every key the reader opened; keys that were not found are null and
                // skipped.
                regV4.Close();
            }
        }


        /// <summary>
        /// Registry reader for one version's root that keeps its Paths and language subkeys open in
        /// both hives; the outer class reads m_sRoot, m_rk and m_rkCU directly.
        /// </summary>
        private class CCheckV2Registry
        {
            public String m_sRoot;
            public int m_iLangID;
            public RegistryKey m_rk;
            public RegistryKey m_rkCU;
            public RegistryKey m_rkLangID;
            public RegistryKey m_rkLangIDCU;


            public CCheckV2Registry(Double nVersion, int iLangID)
            {
                // The version is formatted with one decimal, so 2.0 gives "...\Flamingo\2.0". The
                // separator is always a dot, whatever the current culture.
                m_sRoot = String.Format(System.Globalization.CultureInfo.InvariantCulture, "SOFTWARE\\TelteRa\\Flamingo\\{0:n1}", nVersion);

                m_iLangID = iLangID;

                // OpenSubKey returns null when a key is missing, so any of the four key fields may
                // stay null.
                m_rk = Registry.LocalMachine.OpenSubKey(String.Format("{0}\\Paths", m_sRoot));
                m_rkCU = Registry.CurrentUser.OpenSubKey(String.Format("{0}\\Paths", m_sRoot));

                m_rkLangID = Registry.LocalMachine.OpenSubKey(String.Format("{0}\\{1}", m_sRoot, iLangID));
                m_rkLangIDCU = Registry.CurrentUser.OpenSubKey(String.Format("{0}\\{1}", m_sRoot, iLangID));

                // A missing language subkey falls back to the 1033 subkey, checked separately for
                // each hive.
                if (null == m_rkLangID)
                {
                    m_rkLangID = Registry.LocalMachine.OpenSubKey(String.Format("{0}\\{1}", m_sRoot, 1033)); 
                }
                
                if (null == m_rkLangIDCU)
                {
                    m_rkLangIDCU = Registry.CurrentUser.OpenSubKey(String.Format("{0}\\{1}", m_sRoot, 1033));
                }
            }

            public void Close()
            {
                if (null != m_rk)
                {
                    m_rk.Close();
                }

                if (null != m_rkCU)
                {
                    m_rkCU.Close();
                }

                if (null != m_rkLangID)
                {
                    m_rkLangID.Close();
                }

                if (null != m_rkLangIDCU)
                {
                    m_rkLangIDCU.Close();
                }
            }

            /// <summary>
            /// Reports whether one of the four keys exists: bLanguageKey chooses the language key
            /// over Paths, and bCU chooses current user over local machine.
            /// </summary>
            public bool RegPathKeyOpened(bool bLanguageKey, bool bCU)
            {
                if (bCU)
                {
                    return bLanguageKey ? (null != m_rkLangIDCU) : (null != m_rkCU);
                }

                return bLanguageKey ? (null != m_rkLangID) : (null != m_rk);
            }
            
            /// <summary>
            /// Searches current user first, then local machine, and returns the first match;
            /// sResult is left untouched if the name is null or empty or if neither hive holds the
            /// value.
            /// </summary>
            public bool FetchString(bool bUseLanguageKey, String sValueName, ref String sResult)
            {
                if (null == sValueName || "" == sValueName)
                {
                    return false;
                }

                // Pass 0 uses the current-user key and pass 1 the local-machine key;
                // RegPathKeyOpened skips a null key before GetValue is called.
                for (int i = 0; i < 2; ++i)
                {
                    if (RegPathKeyOpened(bUseLanguageKey, (i < 1)))
                    {
                        RegistryKey rk = null;

                        if (i < 1)
                        {
                            rk = bUseLanguageKey ? m_rkLangIDCU : m_rkCU;
                        }
                        else
                        {
                            rk = bUseLanguageKey ? m_rkLangID : m_rk;
                        }

                        Object o = rk.GetValue(sValueName);

                        if (null != o)
                        {
                            // The stored value is turned into text with ToString, so a DWORD of 5
                            // yields "5".
                            sResult = o.ToString();

                            return true;
                        }
                    }
                }

                return false;
            }
        }
    }
}
