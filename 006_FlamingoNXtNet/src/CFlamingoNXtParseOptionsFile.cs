/*
 * Reads the Flamingo options XML file, either the shared one under the all-users application data
 * folder or the per-user one, and copies recognised values into
 * CFlamingoNXtNetApp.App.AppSettings. ParseXMLFile hands ParseMainNodes to the XML parser.
 * ParseMainNodes walks the children of a Flamingo element with ParseFlamingoNode, which dispatches
 * on the element name compared without case and passes nested sections to their own handlers
 * through the node iterator. Folder lists and the two material image flags are gathered in
 * instance fields and applied only after the walk: the flags at the end of ParseMainNodes, the
 * folders after a successful parse. Values that fail to parse leave the current setting unchanged.
 */
using MIROZO.Rhino;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    public class CFlamingoNXtParseOptionsFile
    {
        /// <summary>
        /// Starts from the current setting, and ParseFlamingoNode may overwrite it during the walk.
        /// ParseMainNodes passes it to SetLinkEmbedMaterialImage together with
        /// m_bEmbedMaterialImage, so a file that names only one of the two still sends the other's
        /// value as it was when this object was built.
        /// </summary>
        private bool m_bLinkMaterialImage = CFlamingoNXtNetApp.App.AppSettings.LinkMaterialImage;

        /// <summary>
        /// Counterpart of m_bLinkMaterialImage, gathered the same way and applied in the same
        /// single call.
        /// </summary>
        private bool m_bEmbedMaterialImage = CFlamingoNXtNetApp.App.AppSettings.EmbedMaterialImage;
        /// <summary>
        /// Tells AddLibAndSupportFolders which staging list a folder goes to. ParsePaths sets it
        /// before each Library or Support section is walked, so it must be set before that
        /// section's folder elements are read.
        /// </summary>
        protected bool m_bLibPathMode = true;

        // List of paths stored in a options file.
        private List<string> m_paths_lib = new List<string>();
        /// <summary>
        /// Folders from Support sections. Like m_paths_lib it is only a staging list: ParseXMLFile
        /// empties it at start and end, and merges it into SearchSupportFolders in between when
        /// parsing succeeds.
        /// </summary>
        private List<string> m_paths_support = new List<string>();

        /// <summary>
        /// Builds the options file path. bGlobalFileName picks the all-users CommonApplicationData
        /// folder, otherwise the per-user ApplicationData folder, and the Flamingo version folder
        /// is appended. Returns null when the system folder path comes back empty.
        /// </summary>
        public static string XmlFileName(bool bGlobalFileName, bool bCreateFolderIfNotFound)
        {
            string sFileName = null;
            if (bGlobalFileName == true)
            {
                sFileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
            else
            {
                sFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
            if (!string.IsNullOrEmpty(sFileName))
            {
                sFileName = sFileName + "\\" + CFlamingoNxtNetDirectoryManager.TelteraFlamingoVerFolder;
                // ParseXMLFile passes false here, so reading the options never creates the folder.
                if (bCreateFolderIfNotFound && !Directory.Exists(sFileName))
                {
                    try
                    {
                        Directory.CreateDirectory(sFileName);
                    }
                    catch (Exception ex)
                    {
                        // A failure is only reported; control falls through and the file path is
                        // returned anyway, so the folder may still be missing.
                        Util.PrintExceptionMessage(ex, string.Format(Localization.LocalizeString("Flamingo settings error creating folder \"{0}\"general exception", 613), sFileName));
                    }
                }
                // TelteraFlamingoVerFolder already ends with a backslash, so the path contains a
                // doubled separator, which Windows accepts.
                return sFileName + "\\FlamingoOptions.xml";
            }
            return null;
        }

        /// <summary>
        /// bGlobalOptions picks the file as in XmlFileName. The staging lists are emptied first so
        /// nothing from an earlier call leaks in. On success the collected folders are appended to
        /// the app-wide search lists. Returns false when the path is null or the parser reports
        /// failure, and in that case the search lists are left as they were.
        /// </summary>
        public bool ParseXMLFile(bool bGlobalOptions)
        {
            bool bRet = false;
            m_paths_lib.Clear();
            m_paths_support.Clear();

            string sFileName = XmlFileName(bGlobalOptions, false);
            if (!string.IsNullOrEmpty(sFileName))
            {
                CFlamingoNXtXMLParseXMLFile XMLParser = new CFlamingoNXtXMLParseXMLFile();
                if (XMLParser != null)
                {
                    // The delegate binds ParseMainNodes to this instance, so the staging lists and
                    // flags it fills are this object's fields.
                    bRet = XMLParser.ParseXMLFile(sFileName, new CFlamingoNXtXMLParseXMLFile.ParseXmlNode(ParseMainNodes));
                    XMLParser = null;

                    if (bRet == true)
                    {
                        // AddPaths skips empty entries and any folder already present, compared
                        // without case, so a folder named both in the file and in the defaults, or
                        // read again on a second call, is listed once. Example: the defaults hold
                        // C:\Lib and the file lists c:\lib and D:\More; only D:\More is appended.
                        CFlamingoNXtNetApp.App.AppSettings.nXtPaths.AddPaths(ref m_paths_lib, ref CFlamingoNXtNetApp.App.AppSettings.nXtPaths.SearchLibFolders);
                        CFlamingoNXtNetApp.App.AppSettings.nXtPaths.AddPaths(ref m_paths_support, ref CFlamingoNXtNetApp.App.AppSettings.nXtPaths.SearchSupportFolders);
                        bRet = true;
                    }
                }
            }

            // clear the temporary Library and Support path lists
            m_paths_lib.Clear();
            m_paths_support.Clear();

            return bRet;
        }

        //*******************************************
        #region Method.ParseMainNodes
        //*******************************************
        public void ParseMainNodes(ref System.Xml.XmlNode node)
        {
            // Acts only on an element named Flamingo, matched without case; any other node passed
            // here is ignored. Its children are walked starting at FirstChild. After the walk both
            // material image flags are applied in one call, so SetLinkEmbedMaterialImage sees the
            // values from the whole section rather than one at a time.
            if (node.Name != null && "" != node.Name && (string.Compare(node.Name, "Flamingo", true) == 0))
            {
                CFlamingoNXtXMLNodeIterator XMLIterate = new CFlamingoNXtXMLNodeIterator();
                if (XMLIterate != null)
                {
                    XMLIterate.IterateXmlNode(node.FirstChild, new CFlamingoNXtXMLNodeIterator.ParseXmlNode(ParseFlamingoNode));

                    // Runs even when the section holds neither flag, and then passes back the
                    // values read at construction.
                    CFlamingoNXtNetApp.App.AppSettings.SetLinkEmbedMaterialImage(m_bLinkMaterialImage, m_bEmbedMaterialImage);
                }
            }
        }
        #endregion

        //*******************************************
        #region Method.ParseFlamingoNode
        //*******************************************
        public void ParseFlamingoNode(ref System.Xml.XmlNode node)
        {
            // Handles one child of the Flamingo element. Names are matched without case and
            // unknown names fall through silently. Each value is parsed with TryParse, so a
            // malformed value leaves the setting at its current value instead of throwing.
            // HelpFile and ToolBarFile take the inner text as it is, even when it is empty.
            if (node.Name != null && "" != node.Name)
            {
                if (string.Compare(node.Name, "HelpFile", true) == 0)
                {
                    CFlamingoNXtNetApp.App.AppSettings.HelpFileName = node.InnerText;
                }
                else if (string.Compare(node.Name, "ToolBarFile", true) == 0)
                {
                    CFlamingoNXtNetApp.App.AppSettings.ToolBarFileName = node.InnerText;
                }
                else
                {
                    int iIntValue;
                    bool bBoolValue;
                    if (string.Compare(node.Name, "ModelessRendering", true) == 0)
                    {
                        // bool.TryParse accepts True or False in any case, with surrounding
                        // spaces. Text such as 1 or yes fails and is ignored.
                        if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                        {
                            CFlamingoNXtNetApp.App.AppSettings.ModelessRendering = bBoolValue;
                        }
                    }
                    else if (string.Compare(node.Name, "MaxNumberOfMaterialPreviewPasses", true) == 0)
                    {
                        // A parsed value of 16 is not stored and the setting keeps its current
                        // value; any other integer, including zero or a negative number, is
                        // stored.
                        if (int.TryParse(node.InnerText, out iIntValue) == true && iIntValue != 16)
                        {
                            CFlamingoNXtNetApp.App.AppSettings.MaxNumberOfMaterialPreviewPasses = iIntValue;
                        }
                    }
                    else
                    {
                        float fFloatValue;
                        if (string.Compare(node.Name, "DefaultMaterialPrevewScale", true) == 0)
                        {
                            // Example: on a German locale, 1,5 fails the invariant parse because
                            // NumberStyles.Float allows no group separator, and the
                            // current-culture parse then reads it as 1.5.
                            fFloatValue = CFlamingoNXtNetApp.App.AppSettings.DefaultMaterialPrevewScale;
                            // The invariant culture is tried first and the current culture after it,
                            // so "1.5" is read the same on every machine locale.
                            if (float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out fFloatValue) == true || float.TryParse(node.InnerText, out fFloatValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.DefaultMaterialPrevewScale = fFloatValue;
                            }
                        }
                        else if (string.Compare(node.Name, "RenderDisplayZoomInc", true) == 0)
                        {
                            fFloatValue = CFlamingoNXtNetApp.App.AppSettings.RenderDisplayZoomInc;
                            // Uses the same two-step parse as DefaultMaterialPrevewScale, with no
                            // range check here, so zero or negative increments are passed to the
                            // setting as given.
                            if (float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out fFloatValue) == true || float.TryParse(node.InnerText, out fFloatValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.RenderDisplayZoomInc = fFloatValue;
                            }
                        }
                        else if (string.Compare(node.Name, "ArrowKeyPanInc", true) == 0)
                        {
                            // int.TryParse here uses the current culture and the default integer
                            // style, so a value such as 10.5 fails and is skipped.
                            if (int.TryParse(node.InnerText, out iIntValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.ArrowKeyPanInc = iIntValue;
                            }
                        }
                        else if (string.Compare(node.Name, "FindFileRecursSubDirectoryMax", true) == 0)
                        {
                            if (int.TryParse(node.InnerText, out iIntValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.FindFileRecursSubDirectoryMax = iIntValue;
                            }
                        }
                        else if (string.Compare(node.Name, "ShowRenderWindowToolBar", true) == 0)
                        {
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.ShowRenderWindowToolBar = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "ShowRenderWindowMenu", true) == 0)
                        {
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.ShowRenderWindowMenu = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "InsertPlantsAsMeshes", true) == 0)
                        {
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {

                                CFlamingoNXtNetApp.App.AppSettings.InsertPlantsAsMeshes = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "AuditMaterialTableOnAddMaterial", true) == 0)
                        {
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.AuditMaterialTableOnAddMaterial = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "ShowControlPanelWhenCurrentRenderPlugIn", true) == 0)
                        {
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.ShowControlPanelWhenCurrentRenderPlugIn = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "EnableLightConduitWhenCurrentRenderPlugIn", true) == 0)
                        {
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.EnableLightConduitWhenCurrentRenderPlugIn = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "MinInstanceReferenceCount", true) == 0)
                        {
                            iIntValue = CFlamingoNXtNetApp.App.AppSettings.MinInstanceReferenceCount;
                            if (int.TryParse(node.InnerText, out iIntValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.MinInstanceReferenceCount = iIntValue;
                            }
                        }
                        else if (string.Compare(node.Name, "RenderDisplayRefreshRate", true) == 0)
                        {
                            uint uiValue = CFlamingoNXtNetApp.App.AppSettings.RenderDisplayRefreshRate;
                            // uint.TryParse rejects negative text such as -1, so such a value
                            // keeps the current refresh rate.
                            if (uint.TryParse(node.InnerText, out uiValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.RenderDisplayRefreshRate = uiValue;
                            }
                        }
                        else if (string.Compare(node.Name, "DecalDragTransparency", true) == 0)
                        {
                            fFloatValue = CFlamingoNXtNetApp.App.AppSettings.DecalDragTransparency;
                            if (float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out fFloatValue) == true || float.TryParse(node.InnerText, out fFloatValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.DecalDragTransparency = fFloatValue;
                            }
                        }

                        else if (string.Compare(node.Name, "RenderLegacyMaterials", true) == 0)
                        {
                            bBoolValue = CFlamingoNXtNetApp.App.AppSettings.RenderLegacyMaterials;
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.RenderLegacyMaterials = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "EmbedMaterialImage", true) == 0)
                        {
                            bBoolValue = CFlamingoNXtNetApp.App.AppSettings.EmbedMaterialImage;
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                // Kept in the field rather than written to AppSettings;
                                // ParseMainNodes applies it after the walk.
                                m_bEmbedMaterialImage = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "LinkMaterialImage", true) == 0)
                        {
                            bBoolValue = CFlamingoNXtNetApp.App.AppSettings.LinkMaterialImage;
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                // Also only staged here, for the same single call in
                                // ParseMainNodes.
                                m_bLinkMaterialImage = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "DrawLightsOnTaggedLightObject", true) == 0)
                        {
                            bBoolValue = CFlamingoNXtNetApp.App.AppSettings.DrawLightsOnTaggedLightObject;
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.DrawLightsOnTaggedLightObject = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "DisplayConduitEnabled", true) == 0)
                        {
                            bBoolValue = CFlamingoNXtNetApp.App.AppSettings.DisplayConduitEnabled;
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.DisplayConduitEnabled = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "DebugDocuentXMLLogging", true) == 0)
                        {
                            bBoolValue = CFlamingoNXtNetApp.App.AppSettings.DebugDocuentXMLLogging;
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.DebugDocuentXMLLogging = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "WriteViewNotifyLogFile", true) == 0)
                        {
                            bBoolValue = CFlamingoNXtNetApp.App.AppSettings.WriteViewNotifyLogFile;
                            if (bool.TryParse(node.InnerText, out bBoolValue) == true)
                            {
                                CFlamingoNXtNetApp.App.AppSettings.WriteViewNotifyLogFile = bBoolValue;
                            }
                        }
                        else if (string.Compare(node.Name, "TextureDialogSettings", true) == 0)
                        {
                            // Each nested section is walked from its first child with a handler of
                            // its own, so its child names are matched only against that handler's
                            // names and not against the ones above.
                            CFlamingoNXtXMLNodeIterator XMLIterate = new CFlamingoNXtXMLNodeIterator();
                            if (XMLIterate != null)
                            {
                                XMLIterate.IterateXmlNode(node.FirstChild, new CFlamingoNXtXMLNodeIterator.ParseXmlNode(ParseTextureDialogSettings));
                            }
                        }
                        else if (string.Compare(node.Name, "DirectoryManagerSettings", true) == 0)
                        {
                            CFlamingoNXtXMLNodeIterator XMLIterate = new CFlamingoNXtXMLNodeIterator();
                            if (XMLIterate != null)
                            {
                                XMLIterate.IterateXmlNode(node.FirstChild, new CFlamingoNXtXMLNodeIterator.ParseXmlNode(ParseDriectoryManagerSettings));
                            }
                        }
                        else if (string.Compare(node.Name, "paths", true) == 0)
                        {
                            // Library and Support folder lists under paths go into the staging
                            // lists, not straight into AppSettings.
                            CFlamingoNXtXMLNodeIterator XMLIterate = new CFlamingoNXtXMLNodeIterator();
                            if (XMLIterate != null)
                            {
                                XMLIterate.IterateXmlNode(node.FirstChild, new CFlamingoNXtXMLNodeIterator.ParseXmlNode(ParsePaths));
                            }
                        }
                    }
                }
            }
            return;
        }
        #endregion

        //*******************************************
        #region Method.ParsePaths
        //*******************************************
        protected void ParsePaths(ref System.Xml.XmlNode node)
        {
            // Only Library and Support children are acted on, and each sets m_bLibPathMode before
            // its folders are walked. For example,
            // <paths><Library><folder>D:\Mats</folder></Library></paths> puts D:\Mats into
            // m_paths_lib. Sections may appear in any order and may repeat, because the mode is
            // set again for each one.
            if (node.Name != null && "" != node.Name)
            {
                if (string.Compare(node.Name, "Library", true) == 0)
                {
                    m_bLibPathMode = true;
                    ParseLibAndSupporPaths(ref node);
                }
                else if (string.Compare(node.Name, "Support", true) == 0)
                {
                    m_bLibPathMode = false;
                    ParseLibAndSupporPaths(ref node);
                }
            }
            return;
        }
        #endregion

        //*******************************************
        #region Method.ParseTextureDialogSettings
        //*******************************************
        protected void ParseTextureDialogSettings(ref System.Xml.XmlNode node)
        {
            // This handler does not check node.Name for null or empty. string.Compare treats a
            // null name as unequal to both names, so such nodes are simply ignored.
            if (string.Compare(node.Name, "MainTabShowMaskedColors", true) == 0)
            {
                bool bValue;
                if (bool.TryParse(node.InnerText, out bValue) == true)
                {
                    CFlamingoNXtNetApp.App.AppSettings.TextureDialog.MainTabShowMaskedColors = bValue;
                }
            }
            else if (string.Compare(node.Name, "MainTabMakedColor", true) == 0)
            {
                // A result equal to Color.Empty is treated as a failed parse, which leaves the
                // current color in place.
                Color cValue = CFlamingoNXtStringUtils.ColorFromString(node.InnerText);
                if (cValue != Color.Empty)
                {
                    CFlamingoNXtNetApp.App.AppSettings.TextureDialog.MainTabMakedColor = cValue;
                }
            }
        }
        #endregion
        //*******************************************
        #region Method.ParseDriectoryManagerSettings
        //*******************************************
        protected void ParseDriectoryManagerSettings(ref System.Xml.XmlNode node)
        {
            // Empty inner text is skipped before any name is compared. Each known element writes
            // straight into the matching public field of the directory manager through
            // SetPathString. These are the same element names that the directory manager's
            // WriteSettings writes.
            string sValue = node.InnerText;
            if (!string.IsNullOrEmpty(sValue))
            {
                if (string.Compare(node.Name, "InitialMaterialDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialMaterialDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialHdrDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialHdrDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialIesDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialIesDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialPostEffectsDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialPostEffectsDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialPlantsDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialPlantsDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialNativeDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialNativeDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialExrDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialExrDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialLightingDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialLightingDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialArMaterialDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialArMaterialDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialArPlantDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialArPlantDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialBrowseAllDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialBrowseAllDirectory, sValue);
                }
                else if (string.Compare(node.Name, "InitialMaterialBrowserDirectory", true) == 0)
                {
                    SetPathString(ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialMaterialBrowserDirectory, sValue);
                }
            }
        }
        #endregion
        //*******************************************
        #region Method.SetPathString
        //*******************************************
        protected void SetPathString(ref string path, string xml_string)
        {
            // Only a folder that exists when the file is read is taken. A missing folder, or a
            // path that names a file (Directory.Exists is false for files), leaves path unchanged,
            // so the default stays.
            if (!string.IsNullOrEmpty(xml_string) && Directory.Exists(xml_string) == true)
            {
                path = xml_string;
            }
        }
        #endregion

        //*******************************************
        #region Method.ParseLibAndSupporPaths
        //*******************************************
        protected void ParseLibAndSupporPaths(ref System.Xml.XmlNode node)
        {
            // Walks the folder children of a Library or Support element. Which list they land in
            // depends on m_bLibPathMode, which ParsePaths sets just before this call.
            CFlamingoNXtXMLNodeIterator XMLIterate = new CFlamingoNXtXMLNodeIterator();
            if (XMLIterate != null)
            {
                XMLIterate.IterateXmlNode(node.FirstChild, new CFlamingoNXtXMLNodeIterator.ParseXmlNode(AddLibAndSupportFolders));
            }
        }
        #endregion

        //*******************************************
        #region Method.AddLibAndSupportFolders
        //*******************************************
        protected void AddLibAndSupportFolders(ref System.Xml.XmlNode node)
        {
            // Takes only elements named folder that have non-empty text. Duplicates are not
            // filtered here; AddPaths drops them later when the lists are merged.
            string sFolder;
            if (node.Name != null && "" != node.Name)
            {
                if (string.Compare(node.Name, "folder", true) == 0)
                {
                    sFolder = node.InnerText;
                    if (!string.IsNullOrEmpty(sFolder))
                    {
                        if (m_bLibPathMode == true)
                        {
                            m_paths_lib.Add(sFolder);
                        }
                        else
                        {
                            m_paths_support.Add(sFolder);
                        }
                    }
                }
            }
        }

        #endregion

        #region Empty Constructor
        //*******************************************
        public CFlamingoNXtParseOptionsFile()
        {
        }
        #endregion
    }
}
