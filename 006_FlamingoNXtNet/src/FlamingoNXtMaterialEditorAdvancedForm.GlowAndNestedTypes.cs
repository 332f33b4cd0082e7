/*
 * Handles part of the advanced material editor form. The saturation track bar, the glow numeric
 * box and track bar, and the blurry-transparency check box each write a new value into Material
 * and then redraw the preview, but only once m_bFormInitialized is set. Glow changes also call
 * SetSelfLumLabel before the redraw. The form also nests a few small types: a combo box item that
 * turns an editor template into a localized label, string and level/path holders for the material
 * tree, and a bump pattern enum. It also holds static lock flags for the marble and tile pages.
 */
using TallaVel;
using FlamingoNXtNet.UI;
using MIROZO.WinForms;
using System;
using System.Windows.Forms;

/// <summary>
/// Summary description for FlamingoNXtMaterialEditorAdvancedForm.
/// </summary>
namespace FlamingoNXtNet
{
	public partial class FlamingoNXtMaterialEditorAdvancedForm : Form
	{
        /// <summary>
        /// Combo box entry for one editor template. WinForms displays the ToString text, and
        /// Template returns the wrapped value.
        /// </summary>
        internal class CTemplateTypeComboBoxItem
        {
            protected MArMaterial.kEditorTemplate m_Template;
            public CTemplateTypeComboBoxItem(MArMaterial.kEditorTemplate mat_template)
            {
                m_Template = mat_template;
            }

            public override string ToString()
            {
                // Each known template maps to a localized label with its own string id, 405 to
                // 415. Any other value falls to the default and yields the "Unknown template type"
                // label, id 416.
                switch (m_Template)
                {
                    case (MArMaterial.kEditorTemplate.kTemplateNone):
                        return Localization.LocalizeString("Advanced", 405);
                    case (MArMaterial.kEditorTemplate.kTemplateClear):
                        return Localization.LocalizeString("Clear Finish", 406);
                    case (MArMaterial.kEditorTemplate.kTemplateFlat):
                        return Localization.LocalizeString("Solid color", 407);
                    case (MArMaterial.kEditorTemplate.kTemplateGlass):
                        return Localization.LocalizeString("Glass", 408);
                    case (MArMaterial.kEditorTemplate.kTemplateGlossy):
                        return Localization.LocalizeString("Glossy", 409);
                    case (MArMaterial.kEditorTemplate.kTemplateGranite):
                        return Localization.LocalizeString("Granite", 410);
                    case (MArMaterial.kEditorTemplate.kTemplateMarble):
                        return Localization.LocalizeString("Marble", 411);
                    case (MArMaterial.kEditorTemplate.kTemplateMetal):
                        return Localization.LocalizeString("Metal", 412);
                    case (MArMaterial.kEditorTemplate.kTemplatePlastic):
                        return Localization.LocalizeString("Plastic", 413);
                    case (MArMaterial.kEditorTemplate.kTemplateTextured):
                        return Localization.LocalizeString("Textured", 414);
                    case (MArMaterial.kEditorTemplate.kTemplateTextureSet):
                        return Localization.LocalizeString("Texture set", 415);
                    default:
                        return Localization.LocalizeString("Unknown template type", 416);
                }
            }
            public MArMaterial.kEditorTemplate Template
            {
                get { return m_Template; }
            }
        }

        private void trackBarSaturation_Scroll(object sender, EventArgs e)
        {
            // Events raised before m_bFormInitialized is set are ignored, so control changes made
            // then reach neither Material nor the preview.
            if (m_bFormInitialized)
            {
                float value = TrackBar0to1Pair_ValueChanged(trackBarSaturation, numericUpDownSaturation);
                // A negative result from the pair helper is treated as no value: Material keeps
                // its saturation and the preview is not redrawn.
                if (value >= 0)
                {
                    Material.DispSaturation = value;
                    UpdatePreviewImage();
                }
            }
        }

        private void numericUpDownGlow_ValueChanged(object sender, EventArgs e)
		{
            if (m_bFormInitialized)
            {
                // This mirrors trackBarGlow_Scroll with the two controls passed in the opposite
                // order, so either control of the pair can drive Glow.
                float value = NumericUpDown0to1Pair_ValueChanged(numericUpDownGlow, trackBarGlow);
                if (value >= 0)
                {
                    Material.Glow = value;
                    // SetSelfLumLabel runs after Glow is stored, so it sees the new value.
                    SetSelfLumLabel();
                    UpdatePreviewImage();
                }
            }
        }

        private void trackBarGlow_Scroll(object sender, System.EventArgs e)
		{
            if (m_bFormInitialized)
            {
                float value = TrackBar0to1Pair_ValueChanged(trackBarGlow, numericUpDownGlow);
                if (value >= 0)
                {
                    Material.Glow = value;
                    SetSelfLumLabel();
                    UpdatePreviewImage();
                }
            }
        }

        /// <summary>
        /// The shininess label, numeric box and track bar are usable only while blurry transparency
        /// is checked. The check box handler calls this after each change.
        /// </summary>
        private void EnableBlurryControls()
        {
            labelShininess.Enabled = checkBoxBlurryTrans.Checked;
            numericUpDownShininess.Enabled = checkBoxBlurryTrans.Checked;
            trackBarShininess.Enabled = checkBoxBlurryTrans.Checked;
        }

        private void checkBoxBlurryTrans_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bFormInitialized)
            {
                // Material is updated before EnableBlurryControls and the preview redraw, so the
                // redraw uses the new setting.
                Material.BlurryTransparency = checkBoxBlurryTrans.Checked;
                EnableBlurryControls();
                UpdatePreviewImage();
            }
        }

        #region "Woood tab page"

        protected void InitializeWoodTabPage()
        {
        }

        protected void LoadMaterial_WoodTab()
        {
        }
        #endregion

        #region "Marble tab page"

        /// <summary>
        /// Being static, the lock state is shared by every instance of the form and kept between
        /// openings within the process.
        /// </summary>
        static bool m_MarbleLockScale = false;

        #endregion

        #region "Tile tab page"
        /// <summary>
        /// Both tile lock flags start checked and, being static, are shared across form instances.
        /// </summary>
        static bool m_buttonTileLockTileChecked = true;
        static bool m_buttonTileLockJointChecked = true;
        #endregion

        #region "Material tree view" support
        /// <summary>
        /// Holds a node name and exactly two child strings. The array always has length 2, and the
        /// constructor fills both slots.
        /// </summary>
        protected class CMatTreeNodeStrings
        {
            public string m_sName = "";
            public string[] m_pChild = new string[2] { "", "" };
            public CMatTreeNodeStrings(string s1, string s2, string s3)
            {
                m_sName = s1;
                m_pChild[0] = s2;
                m_pChild[1] = s3;
            }
        }

        /// <summary>
        /// Identifies a tree node by two unsigned numbers, level and path. The public fields and
        /// the read-only properties return the same values.
        /// </summary>
        public class CMaterialTreeNode
        {
            public uint m_iLevel;
            public uint m_iPath;
            public CMaterialTreeNode(uint iLevel, uint iPath)
            {
                m_iLevel = iLevel;
                m_iPath = iPath;
            }
            public uint Level { get { return m_iLevel; } }
            public uint Path { get { return m_iPath; } }
        };
        #endregion

        #region "Bump tab page"
        /// <summary>
        /// Patterns are numbered 0 to 4 explicitly, and Invalid is 5, one past the last pattern.
        /// </summary>
        private enum BumpPattern
        {
            Sandpaper = 0,
            Rubble = 1,
            Pyramid = 2,
            Wrinkled = 3,
            Marbled = 4,
            Invalid = 5,
        };
        #endregion
    }
}
