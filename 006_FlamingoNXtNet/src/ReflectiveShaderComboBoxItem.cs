/*
 * Lets a WinForms combo box list reflective shader choices. InitComboBox fills it with one item
 * per shader, and ToString supplies the localized text the box shows. SelectComboBoxItem selects
 * the item whose shader number matches a given int. InitComboBox has to run first, or
 * SelectComboBoxItem finds no item and leaves nothing selected.
 */
using TallaVel;
using FlamingoNXtNet.UI;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Wraps one shader value. ReflectiveShader exposes it as an int, the form SelectComboBoxItem
    /// compares against.
    /// </summary>
    class ReflectiveShaderComboBoxItem
    {
        MArMaterial.kReflectiveShader m_kShader;
        public ReflectiveShaderComboBoxItem(MArMaterial.kReflectiveShader kShader)
        {
            m_kShader = kShader;
        }
        public static void InitComboBox(ComboBox combo)
        {
            // Clearing first means repeated calls leave exactly six items in this order, so index
            // 0 is kBalanced and index 5 is kNoLightSourceReflections.
            combo.Items.Clear();
            combo.Items.Add(new ReflectiveShaderComboBoxItem(MArMaterial.kReflectiveShader.kBalanced));
            combo.Items.Add(new ReflectiveShaderComboBoxItem(MArMaterial.kReflectiveShader.kGlossy));
            combo.Items.Add(new ReflectiveShaderComboBoxItem(MArMaterial.kReflectiveShader.kMonteCarlo));
            combo.Items.Add(new ReflectiveShaderComboBoxItem(MArMaterial.kReflectiveShader.kNoHighlights));
            combo.Items.Add(new ReflectiveShaderComboBoxItem(MArMaterial.kReflectiveShader.kNoLightSourceReflectionOrHighlights));
            combo.Items.Add(new ReflectiveShaderComboBoxItem(MArMaterial.kReflectiveShader.kNoLightSourceReflections));
        }
        public static void SelectComboBoxItem(ComboBox combo, int iReflectiveShader)
        {
            int iComboItem = -1;
            // A linear search that stops at the first match, with entries of other types skipped
            // by the as cast. With the list from InitComboBox and the int of kGlossy, the result
            // is index 1.
            for (int i = 0; iComboItem < 0 && i < combo.Items.Count; i++) {
                ReflectiveShaderComboBoxItem item = combo.Items[i] as ReflectiveShaderComboBoxItem;
                if (item != null && item.ReflectiveShader == iReflectiveShader)
                {
                    iComboItem = i;
                }
            }
            // If nothing matched, -1 is assigned, which clears the selection instead of keeping
            // the old one.
            combo.SelectedIndex = iComboItem;
        }

        public override string ToString()
        {
            switch (m_kShader)
            {
                case (MArMaterial.kReflectiveShader.kBalanced):
                    return Localization.LocalizeString("Balanced", 855);
                case (MArMaterial.kReflectiveShader.kGlossy):
                    return Localization.LocalizeString("Glossy", 856);
                case (MArMaterial.kReflectiveShader.kMonteCarlo):
                    return Localization.LocalizeString("Monte Carlo", 857);
                case (MArMaterial.kReflectiveShader.kNoHighlights):
                    return Localization.LocalizeString("No Highlight", 858);
                case (MArMaterial.kReflectiveShader.kNoLightSourceReflectionOrHighlights):
                    return Localization.LocalizeString("No Light Source Reflection or Highlight", 859);
                case (MArMaterial.kReflectiveShader.kNoLightSourceReflections):
                    return Localization.LocalizeString("No Light Source Reflections", 860);
                default:
                    // Any shader not handled above is shown as its numeric value instead of a
                    // label.
                    return ((int)m_kShader).ToString();
            }
        }
        public int ReflectiveShader {
            get { return (int)m_kShader; }
        }
    }
}
