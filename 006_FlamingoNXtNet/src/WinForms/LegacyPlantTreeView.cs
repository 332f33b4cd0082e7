/*
 * Fills a TreeView with legacy plant libraries. Folders are collected recursively from the given
 * roots, each .plib file found becomes a library node, and each library is opened and walked so
 * its folders and items become child nodes tagged with NodeTag. The default names set by
 * LoadLibraries steer which node ends up selected. Image index 0 marks libraries, 1 folders and 2
 * items.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;


namespace FlamingoNXtNet.WinForms
{
    public class LegacyPlantTreeView : TreeView
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Default library name, folder path and item name, set at the start of LoadLibraries and
        /// cleared at its end.
        /// </summary>
        private string m_sDefaultLib;
        private string m_sDefaultFolder;
        private string m_sDefaltItemName;

        /// <summary>
        /// Nodes that match the defaults within the library currently being loaded; they are reset
        /// before each library and used to pick the selection.
        /// </summary>
        private TreeNode m_tnDefLib = null;
        private TreeNode m_tnDefFolder = null;
        private TreeNode m_tnDefItem = null;

        public LegacyPlantTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Records sFolder and recurses into its subdirectories while iSubLevel is below 6, so
        /// roots (level 0) and folders up to six levels beneath them are collected. The dictionary
        /// both removes duplicates and stops a folder reached twice from being walked again.
        /// </summary>
        private void ProcessFolders(Dictionary<string, string> dictFolders, string sFolder, int iSubLevel)
        {
            if (dictFolders.ContainsKey(sFolder)) return;

            dictFolders.Add(sFolder, sFolder);

            if (iSubLevel < 6)
            {
                string[] folders = System.IO.Directory.GetDirectories(sFolder);

                if (null != folders)
                {
                    for (int i = 0, iMax = folders.Length; i < iMax; i++) ProcessFolders(dictFolders, folders[i], iSubLevel + 1);
                }
            }
        }

        public void LoadLibraries(System.Collections.Generic.List<string> sFolderToSearch, string sDefaultLib, string sDefaultFolder, string sDefaltItemName)
        {
            m_sDefaultLib = sDefaultLib;
            m_sDefaultFolder = sDefaultFolder;
            m_sDefaltItemName = sDefaltItemName;

            // Strips a four-letter extension ending in "lib" from the default library name, so
            // "Trees.plib" becomes "Trees". This is needed because the name is later compared
            // against file names without extension.
            if (!string.IsNullOrEmpty(m_sDefaultLib) && m_sDefaultLib.Length > 5)
            {
                string sExt = System.IO.Path.GetExtension(m_sDefaultLib);
                if (!string.IsNullOrEmpty(sExt) && sExt.Length == 5 && 0 == string.Compare(sExt.Substring(2), "lib", true))
                {
                    m_sDefaultLib = System.IO.Path.GetFileNameWithoutExtension(sDefaultLib);
                }

                if (string.IsNullOrEmpty(m_sDefaultLib)) m_sDefaultLib = sDefaultLib;
            }

            try
            {
                Nodes.Clear();
                if (null != sFolderToSearch)
                {
                    Dictionary<string, string> dictFolders = new Dictionary<string, string>();
                    for (int i = 0, iMax = sFolderToSearch.Count; i < iMax; i++)
                        if (!string.IsNullOrEmpty(sFolderToSearch[i]) && !dictFolders.ContainsKey(sFolderToSearch[i]))
                            ProcessFolders(dictFolders, sFolderToSearch[i], 0);

                    SortedList<string,string> slLibs = new SortedList<string,string>();
                    // Any failure while listing files ends the search, but the libraries already
                    // gathered are still loaded below.
                    try
                    {
                    foreach (KeyValuePair<string, string> kvp in dictFolders)
                    {
                        string[] sFiles = System.IO.Directory.GetFiles(kvp.Value, "*.plib");
                        if (null != sFiles)
                        {
                            for (int i = 0, iMax = sFiles.Length; i < iMax; i++)
                            {
                                string sKey = System.IO.Path.GetFileNameWithoutExtension(sFiles[i]);
                                while (slLibs.ContainsKey(sKey)) sKey = System.IO.Path.GetFileName(sFiles[i].Substring(0, Math.Max(0, sFiles[i].Length - sKey.Length - 6))) + System.IO.Path.DirectorySeparatorChar + sKey;
                                slLibs.Add(sKey, sFiles[i]);
                            }
                        }
                    }
                    }
                    catch { }

                    // The SortedList yields the libraries in sorted key order, so the root nodes
                    // appear in that order.
                    foreach (KeyValuePair<string, string> kvp in slLibs)
                    {
                        string sPath = kvp.Value;

                        m_tnDefLib = m_tnDefFolder = m_tnDefItem = null;

                        TallaVel.MArLegacyLib lib = new TallaVel.MArLegacyLib();

                        // Open returns a positive value on success. Opened libraries are closed
                        // after they are walked, and those that failed to open are disposed
                        // instead.
                        if (null != lib && lib.Open(sPath) > 0)
                        {
                            TreeNode tn = Nodes.Add(kvp.Key);

                            if (null != tn)
                            {
                                if (0 == string.Compare(m_sDefaultLib, System.IO.Path.GetFileNameWithoutExtension(sPath), true))
                                    m_tnDefLib = tn;

                                NodeTag tag = new NodeTag(NodeTag.kNodeType.Library, sPath, string.Empty, string.Empty);
                                tn.Tag = tag;
                                tn.SelectedImageIndex = tn.ImageIndex = 0;

                                Init(lib, tn, lib.ThisNode, sPath, string.Empty);

                                // The most specific match wins: item, then folder, then library.
                                // Because the matches are reset for each library, a later library
                                // that matches nothing leaves an earlier selection in place.
                                if (null != m_tnDefItem)
                                    SelectedNode = m_tnDefItem;
                                else if (null != m_tnDefFolder)
                                    SelectedNode = m_tnDefFolder;
                                else if (null != m_tnDefLib)
                                    SelectedNode = m_tnDefLib;
                            }

                            lib.Close();
                        }
                        else if (null != lib)
                        {
                            lib.Dispose();
                        }

                        lib = null;
                    }
                }
            }
            catch (Exception) { }

            m_sDefaultLib = string.Empty;
            m_sDefaultFolder = string.Empty;
            m_sDefaltItemName = string.Empty;
        }

        /// <summary>
        /// Walks the library cursor from iParent, first through the child folders and then through
        /// its items, adding nodes under parent. For each folder it recurses with the folder path
        /// extended, so a child "Small" under sParent "Shrubs" gets the path "Shrubs\Small".
        /// </summary>
        public void Init(TallaVel.MArLegacyLib lib, TreeNode parent, int iParent, string sLib, string sParent)
        {
            if (null != lib && null != parent)
            {
                int bres = lib.Child();
                if (0 < bres)
                {
                    for (int iRet = 1; 0 < iRet; iRet = lib.Next()) 
                    {
                        int iNode = lib.ThisNode;
                        string sKey = lib.Key;

                        if (!string.IsNullOrEmpty(sKey))
                        {
                            TreeNode tn = parent.Nodes.Add(sKey);
                            if (null != tn)
                            {
                                // A folder can become the default only inside the default library,
                                // and it is matched by its full path from the library root,
                                // ignoring case.
                                if (null != m_tnDefLib && !string.IsNullOrEmpty(m_sDefaultFolder))
                                {
                                    if (0 == string.Compare(string.IsNullOrEmpty(sParent) ? sKey : sParent + System.IO.Path.DirectorySeparatorChar + sKey, m_sDefaultFolder, true))
                                        m_tnDefFolder = tn;
                                }

                                tn.Tag = new NodeTag(NodeTag.kNodeType.Folder, sLib, sParent, sKey);
                                tn.ImageIndex = tn.SelectedImageIndex = 1;

                                // The recursion moves the library cursor, so the next line puts it
                                // back on this child before Next continues among its siblings.
                                Init(lib, tn, iNode, sLib, string.IsNullOrEmpty(sParent) ? sKey : sParent + System.IO.Path.DirectorySeparatorChar + sKey);
                                
                                lib.ThisNode = iNode;
                            }
                        }
                    }
                }

                // Repositions on iParent because the child loop left the cursor elsewhere; the
                // items are then enumerated with Leaf and Next.
                lib.ThisNode = iParent;
                if (lib.Leaf() > 0) 
                {
                    for (int iRet = 1; 0 < iRet; iRet = lib.Next()) 
                    {
                        string sKey = lib.Key;

                        if (!string.IsNullOrEmpty(sKey))
                        {
                            TreeNode tn = parent.Nodes.Add(sKey);
                            if (null != tn)
                            {
                                if (null != m_tnDefLib && !string.IsNullOrEmpty(m_sDefaltItemName))
                                {
                                    // An item matches when its folder path equals the default
                                    // folder and its key equals the default item name. Items
                                    // directly under the library have an empty sParent, so they
                                    // match an empty default folder.
                                    if (0 == string.Compare(m_sDefaultFolder, sParent, true) && 0 == string.Compare(sKey, m_sDefaltItemName, true))
                                        m_tnDefItem = tn;
                                }

                                tn.ImageIndex = tn.SelectedImageIndex = 2;
                                tn.Tag = new NodeTag(NodeTag.kNodeType.Item, sLib, sParent, sKey);
                            }
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Tag payload for each node: the library path, the parent folder path and the node's own
        /// key. Library nodes carry an empty folder and an empty name.
        /// </summary>
        public class NodeTag
        {
            private NodeTag.kNodeType m_NodeType = NodeTag.kNodeType.Folder;
            private string m_sLib;
            private string m_sFolder;
            private string m_sName;

            public NodeTag(kNodeType nt, string sLib, string sFolder, string sName)
            {
                m_NodeType = nt;
                m_sLib = sLib;
                m_sFolder = sFolder;
                m_sName = sName;
            }

            public NodeTag.kNodeType NodeType { get { return m_NodeType; } }
            public string Library { get { return m_sLib; } }
            public string Folder { get { return m_sFolder; } }
            public string Name { get { return m_sName; } }

            public enum kNodeType
            {
                Library,
                Folder,
                Item
            }
        }
    }
}
