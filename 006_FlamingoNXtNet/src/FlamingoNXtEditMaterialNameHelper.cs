/*
 * Binds a material's name to a text box and checks the edited name before storing it. The
 * constructor fills the box from the file name without its extension when the material has an
 * editing file path, otherwise from the material's name. That path, captured at construction,
 * decides which check ApplyChanges runs. In file mode ApplyChanges builds a path in the same
 * folder with the new name and the old extension, and asks before overwriting an existing file.
 * Otherwise it rejects a name that a different material of the active document already uses. On
 * any rejection it shows a message, focuses the box and returns false without touching the
 * material.
 */
using System;
using System.Windows.Forms;
using System.IO;
using FlamingoNXtNet.UI;


namespace FlamingoNXtNet
{
    public class FlamingoNXtEditMaterialNameHelper
    {
        private CFlamingoNXtArMaterials.CArMaterial m_Material;
        private TextBox m_TextBox;
        /// <summary>
        /// Captured once; ApplyChanges later updates the material's path but not this field, so
        /// EditingMaterialFile and Name keep reflecting the starting path.
        /// </summary>
        private String m_sOriginalFileName;

        public FlamingoNXtEditMaterialNameHelper(ref CFlamingoNXtArMaterials.CArMaterial material, ref TextBox textBox)
        {
            m_Material = material;
            m_sOriginalFileName = material.m_EditingMaterialFile;
            m_TextBox = textBox;

            if (EditingMaterialFile)
            {
                // Example: a path ending in Red.mat shows "Red" in the box.
                m_TextBox.Text = Path.GetFileNameWithoutExtension(m_sOriginalFileName);
            }
            else
            {
                m_TextBox.Text = material.Name;
            }
        }

        public bool EditingMaterialFile
        {
            get
            {
                return !String.IsNullOrEmpty(m_sOriginalFileName);
            }
        }

        public string Name
        {
            get
            {
                // Returns the original file's base name, or null outside file mode; it never reads
                // the text box.
                return ((OriginalFileName == null) || ( OriginalFileName.Length == 0 )) ? 
                    (null) : (Path.GetFileNameWithoutExtension(OriginalFileName));
            }
        }

        public string OriginalFileName
        {
            get
            {
                return m_sOriginalFileName;
            }
        }

        public bool ApplyChanges()
        {
            // Check if the name is empty
            String sName = m_TextBox.Text;
            // Only null or empty text is refused; a name of spaces passes this check.
            if (String.IsNullOrEmpty(sName))
            {
                // Display an error if the name if empty
                MessageBox.Show(m_TextBox.Parent, FlamingoNXtNet.UI.Localization.LocalizeString("You must specify a name", 761),
                    FlamingoNXtNet.UI.Localization.LocalizeString("Edit Material Name Error", 762),//"Edit Material Name Error"
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);

                m_TextBox.Focus();
                return false; // Error
            }

            if (EditingMaterialFile)
            {
                // Rename the material file
                string sMatFile = Path.Combine(Path.GetDirectoryName(m_Material.m_EditingMaterialFile), sName + Path.GetExtension(m_Material.m_EditingMaterialFile));

                // Check if the file name already exists
                if (String.Compare(m_Material.m_EditingMaterialFile, sMatFile, true) != 0)
                {
                    // Reached only when the new path differs from the current one ignoring case,
                    // so renaming Red.mat to "red" skips the existence prompt.
                    if (File.Exists(sMatFile))
                    {
                        // Button2 makes No the default answer, so pressing Enter does not
                        // overwrite.
                        DialogResult dlgResult = MessageBox.Show(
                            m_TextBox.Parent,
                            string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("File \"{0}\" exists\n\nDo you want to overwrite?", 763),//File \"{0}\" exists\n\nDo you want to overwrite?
                            sName),
                            FlamingoNXtNet.UI.Localization.LocalizeString("Edit Material", 764),//"Edit Material"
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question, 
                            MessageBoxDefaultButton.Button2);

                        // Declining leaves both the material's path and its name unchanged.
                        if (dlgResult != DialogResult.Yes)
                        {
                            m_TextBox.Focus();
                            return false; // Error
                        }
                    }

                    // A free new name, or an existing file the user agrees to overwrite, is
                    // the path the material is saved under.
                    m_Material.m_EditingMaterialFile = sMatFile;
                }
            }
            else
            {
                // With no active document the uniqueness check is skipped and the name is
                // accepted.
                CFlamingoNXtArDoc rCArDoc = Util.ActiveDoc();
                if (rCArDoc != null)
                {
                    CFlamingoNXtArMaterials.ICArMaterial material = rCArDoc.Materials.Material(rCArDoc.Materials.MaterialIndex(sName));
                    if(material != null)
                    {
                        // A match only blocks the change when it is another material, so keeping a
                        // material's own name passes.
                        if ((material.ID != m_Material.ID))
                        {
                            // Name is in use
                            MessageBox.Show(m_TextBox.Parent, FlamingoNXtNet.UI.Localization.LocalizeString("Name is currently in use and must be unique", 765),
                                FlamingoNXtNet.UI.Localization.LocalizeString("Edit Material Name Error", 766),// "Edit Material Name Error"
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);

                            m_TextBox.Focus();
                            return false; // Error
                        }
                    }
                }
            }
            
            // Save the name
            m_Material.Name = sName;

            // Both modes reach here; in file mode the material now has the new path and the new
            // name.
            return true;
        }
   }
}
