using System;
using System.Drawing;
using System.Windows.Forms;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The dialog that edits a background's colours (its solid, two or three colour gradient and
  /// angles) with BackgroundColorUserControl; OK writes them to the document.
  /// </summary>
  public class BackgroundColorForm : Form
  {
    private readonly BackgroundColorUserControl m_color;
    private readonly Button m_OK = new Button();
    private readonly Button m_Cancel = new Button();
    private readonly int m_height_padding;

    public BackgroundColorForm(ref CFlamingoNXtArDoc doc, int which)
    {
      Text = Localization.LocalizeString("Background Colors", 0);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(320, 300);

      m_OK.Text = Localization.LocalizeString("OK", 0);
      m_OK.DialogResult = DialogResult.OK;
      m_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      m_OK.Location = new Point(ClientSize.Width - 170, ClientSize.Height - 32);
      m_OK.Click += ButtonOkClick;
      m_Cancel.Text = Localization.LocalizeString("Cancel", 0);
      m_Cancel.DialogResult = DialogResult.Cancel;
      m_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      m_Cancel.Location = new Point(ClientSize.Width - 85, ClientSize.Height - 32);
      AcceptButton = m_OK;
      CancelButton = m_Cancel;

      m_color = new BackgroundColorUserControl(ref doc, which);
      m_color.Location = new Point(0, 0);
      m_color.Width = ClientSize.Width;
      m_color.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      m_color.SizeChanged += ColorSizeChanged;
      m_height_padding = ClientSize.Height - m_color.Height;
      Controls.Add(m_color);
      Controls.Add(m_OK);
      Controls.Add(m_Cancel);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      m_color.SetHeightToContent();
      ColorSizeChanged(this, e);
    }

    private void ColorSizeChanged(object sender, EventArgs e)
    {
      ClientSize = new Size(ClientSize.Width, m_color.Height + m_height_padding);
    }

    private void ButtonOkClick(object sender, EventArgs e)
    {
      m_color.CollectSettings();
      m_color.CommitChanges();
    }
  }
}
