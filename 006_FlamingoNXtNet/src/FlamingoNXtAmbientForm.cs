/*
 * Dialog that edits a document's ambient multiplier. The constructor copies the multiplier into a
 * field and into the intensity spinner, and enables the indirect controls only when
 * IndirectLightingOn is above zero. OK writes the spinner value back and marks the document
 * modified, but only when the value differs.
 */
using System;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtAmbientForm : Form
  {
    FlamingoNXtAmbientForm()
    {
      InitializeComponent();
    }

    public FlamingoNXtAmbientForm(ref CFlamingoNXtArDoc doc)
    {
      m_doc = doc;
      InitializeComponent();

      m_fAmbientMultiplier = Doc.AmbientMultiplier;
      IntensityEdit.Value = Util.ClampDecimal(m_fAmbientMultiplier);
      IndirectLabel.Enabled = ((Doc.IndirectLightingOn > 0));
      Indirect.Enabled = ((Doc.IndirectLightingOn > 0));

      if (components == null) {
        components = new System.ComponentModel.Container();
      }

      this.m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      this.m_SetUpComponent.AttachedToForm = this;
    }

    public CFlamingoNXtArDoc Doc { get { return m_doc; } }

    private void buttonHelp_Click(object sender, EventArgs e)
    {
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      float intensity = (float)IntensityEdit.Value;
      // This is an exact float comparison. A document value of 1.0 with the spinner showing 1.000
      // counts as unchanged, so the document is left alone and the result is Cancel.
      bool bChanged = (intensity != m_fAmbientMultiplier);

      m_fAmbientMultiplier = intensity;

      DialogResult = (bChanged ? DialogResult.OK : DialogResult.Cancel);
      if (bChanged) {
        Doc.AmbientMultiplier = m_fAmbientMultiplier;
        Doc.SetRhinoDocModifiedFlag(true);
      }

      Close();
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    protected CFlamingoNXtArDoc m_doc;
    private float m_fAmbientMultiplier;
    private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

    /// <summary>
    /// Holds the spinner value from the last OK press, or the document's value if OK was never
    /// pressed.
    /// </summary>
    public float AmbientMultiplier { get { return m_fAmbientMultiplier; } }
  }
}
