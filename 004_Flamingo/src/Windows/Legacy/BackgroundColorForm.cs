/*
 * Dialog that hosts a BackgroundColorUserControl in place of a placeholder panel. The constructor
 * copies the panel's position, size, anchoring and tab settings onto the new control and hides the
 * panel. The form then sets its height to the control's height plus a fixed padding, both after
 * loading and whenever the control resizes. OK passes the edits to the control to commit.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Flamingo.Windows.Legacy
{
  internal partial class BackgroundColorForm : Form
  {
    private BackgroundColorForm()
    {
      InitializeComponent();
    }
    public BackgroundColorForm(FlamingoDoc doc, FlamingoBackgroundChannel which)
    {
      InitializeComponent();

      // Form height outside the panel, for example a 300-pixel form with a 220-pixel panel gives
      // 80. It must be measured before the control is added.
      m_height_padding = Height - panelColors.Height;

      m_color = new BackgroundColorUserControl(doc, which);
      m_color.SizeChanged += ColorSizeChanged;
      m_color.Location = panelColors.Location;
      m_color.Size = panelColors.Size;
      m_color.Anchor = panelColors.Anchor;
      m_color.AutoSize = panelColors.AutoSize;
      m_color.Visible = true;
      m_color.TabIndex = panelColors.TabIndex;
      m_color.TabStop = panelColors.TabStop;

      panelColors.Visible = false;
      Controls.Add(m_color);

      if (components == null)
        components = new System.ComponentModel.Container();

      m_set_up_component = new FlamingoNXtSetupFormOrUserControlComponent(components) {AttachedToForm = this};

      panelColors.Visible = false;
    }

    /// <summary>
    /// Fits the form's height to the color panel's content once the form has loaded.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);

      // Fits the color control to its content, then recomputes the form height from it.
      m_color.SetHeightToContent();
      ColorSizeChanged(this, e);
    }

    private void ColorSizeChanged(object sender, System.EventArgs e)
    {
      Height = m_color.Height + m_height_padding;
    }

    private void ButtonOkClick(object sender, System.EventArgs e)
    {
      // Settings are collected from the controls before they are committed.
      m_color.CollectSettings();
      m_color.CommitChanges();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BackgroundColorUserControl ColorPanel
    {
      get
      {
        return m_color;
      }
    }
  }
}
