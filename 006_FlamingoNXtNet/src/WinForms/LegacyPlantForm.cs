/*
 * Shows a modal dialog for picking a plant from legacy plant libraries and returns the choice
 * through ref strings. GetPlant builds a list of folders to search, hands it to the tree view
 * through LoadLibraries, shows the dialog and, on OK, copies Library, Folder and NodeName back to
 * the caller. CollectSettings checks the selection for both the double-click handler and
 * FormClosing, and stores the selected node's values in the fields the properties read. If the
 * tree has no root nodes when the form first becomes visible, the form shows a notice once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Rhino.UI.Help;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet.WinForms
{
    public partial class LegacyPlantForm : Form
    {
        #region Construction
        /// <summary>
        /// Returns nothing without showing the dialog when V2Paths is null, cancel when the dialog
        /// closes with anything but OK, and success otherwise. The incoming ref values only
        /// preselect a node and are overwritten on success.
        /// </summary>
        public static MIROZO.Rhino.IRhinoCommand.result GetPlant(IWin32Window parent, MIROZO.Rhino.MRhinoDoc rhinoDoc, ref string library, ref string folder, ref string plant)
        {
            if (Util.AppSettings.V2Paths == null)
                return MIROZO.Rhino.IRhinoCommand.result.nothing;

            using (LegacyPlantForm dlg = new LegacyPlantForm())
            {
                // create a list of folder to search for legacy plants - start with the legacy libraries folder
                List<string> searchLocations = new List<string>();

                if (string.IsNullOrEmpty(Util.AppSettings.V2Paths.LibrariesFolder) == false)
                    searchLocations.Add(Util.AppSettings.V2Paths.LibrariesFolder);

                // if multiple folders are specified using the $V2 notation add them all to the list
                if (Util.AppSettings.V2Paths.SearchLibFolders != null)
                    searchLocations.AddRange(Util.AppSettings.V2Paths.SearchLibFolders);

                // if nXt libraries folder is distinct add it to the search list
                if (Util.AppSettings.nXtPaths != null)
                {
                    if (string.IsNullOrEmpty(Util.AppSettings.nXtPaths.LibrariesFolder) == false)
                        searchLocations.Add(Util.AppSettings.nXtPaths.LibrariesFolder);
                }

                // if a the rhinoDoc is NULL attempt to get the active doc
                if (rhinoDoc == null)
                    rhinoDoc = MIROZO.Rhino.RhUtil.RhinoApp().ActiveDoc();

                // add the rhino file's folder if its not empty
                string sFolder = rhinoDoc == null ? string.Empty : rhinoDoc.GetPathName();
                // GetPathName gives the document's file path, so only its directory is added; an
                // empty path, such as when no document was found, adds nothing.
                if (string.IsNullOrEmpty(sFolder) == false)
                    searchLocations.Add(Path.GetDirectoryName(sFolder));

                // add the working directory as well, this is a good catch all on some Nvidia machines
                sFolder = Directory.GetCurrentDirectory();
                if (string.IsNullOrEmpty(sFolder) == false)
                    searchLocations.Add(sFolder);

                // load the found libraries
                dlg.LoadLibraries(searchLocations, library, folder, plant);

                // With no parent, the dialog is owned by the Rhino main window.
                dlg.ShowDialog(parent == null ? MIROZO.Rhino.RhUtil.RhinoApp().MainWnd() : parent);
                if (dlg.DialogResult != System.Windows.Forms.DialogResult.OK)
                    return MIROZO.Rhino.IRhinoCommand.result.cancel;

                // These fields were filled by CollectSettings(true) during FormClosing, which only
                // lets an OK close proceed once a plant item is selected.
                library = dlg.Library;
                folder = dlg.Folder;
                plant = dlg.NodeName;
            }

            return MIROZO.Rhino.IRhinoCommand.result.success;
        }

        public LegacyPlantForm()
        {
            InitializeComponent();

            // The setup and help components are registered in this container, so the designer's
            // Dispose override disposes them with the form.
            if (components == null)
                components = new System.ComponentModel.Container();

            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
            m_SetUpComponent.AttachedToForm = this;

            m_HelpComponent = HelpComponent.New(this, "IDH_LEGACY_PLANT_BROWSER", true,
                components);
        }

        public void LoadLibraries(List<string> sFolderToSearch, string sDefaultLib, string sDefaultFolder,
            string sDefaltItemName)
        {
            treeViewPlants.LoadLibraries(sFolderToSearch, sDefaultLib, sDefaultFolder, sDefaltItemName);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// An OK close, from the OK button or Enter through AcceptButton, is blocked with a warning
        /// unless a plant item is selected. Cancel closes without any check.
        /// </summary>
        private void LegacyPlantForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if ((DialogResult == System.Windows.Forms.DialogResult.OK) && (CollectSettings(true) == false))
                e.Cancel = true;
        }

        /// <summary>
        /// Double-clicking a library or folder node does nothing. On an item it closes with OK, and
        /// FormClosing then validates the same selection again.
        /// </summary>
        private void treeViewPlants_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (CollectSettings(false))
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Returns true only when the selected node's tag is a NodeTag of type Item, and then
        /// copies its library, folder and name into the fields. The flag decides whether a failure
        /// shows the warning box.
        /// </summary>
        bool CollectSettings(bool bDisplayNoItemError)
        {
            LegacyPlantTreeView.NodeTag nodeTag = treeViewPlants.SelectedNode == null ? null : treeViewPlants.SelectedNode.Tag as LegacyPlantTreeView.NodeTag;
            if ((nodeTag == null) || (nodeTag.NodeType != LegacyPlantTreeView.NodeTag.kNodeType.Item))
            {
                if (bDisplayNoItemError)
                    MessageBox.Show(this, Localization.LocalizeString("You must select a plant", 1255),
                        Localization.LocalizeString("Select Plant", 1256), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            m_sLibrary = nodeTag.Library;
            m_sFolder = nodeTag.Folder;
            m_sName = nodeTag.Name;
            return true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the full path to selected library. 
        /// </summary>
        public string Library { get { return m_sLibrary; } }

        /// <summary>
        /// Gets the selected folder path (sFullPath). Empty string indicates root of library. 
        /// </summary>
        public string Folder { get { return m_sFolder; } }

        /// <summary>
        /// Gets the selected item's name
        /// </summary>
        public string NodeName { get { return m_sName; } }
        #endregion

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            HelpDictionary.Dictionary.DoHelp("IDH_LEGACY_PLANT_BROWSER");
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // GetNodeCount(false) counts root nodes only, so the notice appears only when no
            // library was loaded at all.
            if ((Visible == false) || (m_DisplayEmptyMessage == false) || (treeViewPlants.GetNodeCount(false) > 0))
                return;

            m_DisplayEmptyMessage = false;
            MessageBox.Show(this, Localization.LocalizeString("Unable to locate legacy Flamingo plant libraries,\nplant browser will be empty.", 734),
                Localization.LocalizeString("No Legacy Flamingo Plants", 806), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #region Private data member access
        private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
        private HelpComponent m_HelpComponent;

        /// <summary>
        /// Cleared once the empty-library notice has been shown, so later visibility changes do not
        /// repeat it.
        /// </summary>
        private bool m_DisplayEmptyMessage = true;

        /// <summary>
        /// These stay null until CollectSettings succeeds.
        /// </summary>
        protected string m_sLibrary;
        protected string m_sFolder;
        protected string m_sName;
        #endregion
    }
}
