using System;
using System.Drawing;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  /// <summary>
  /// A section heading: its text, followed by an etched line to the right edge.
  /// </summary>
  public class RMAUISeparatorLabel : Label
  {
    private bool m_bAutoSizeMinimumWidth;
    private bool m_bUseSpecialColor = true;

    private const int LineGap = 4;

    public RMAUISeparatorLabel()
    {
      this.HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    /// <summary>
    /// When set, the minimum width follows the text, so a layout that stretches the label never
    /// cuts its text off.
    /// </summary>
    public bool AutoSizeMinimumWidth
    {
      get { return m_bAutoSizeMinimumWidth; }
      set
      {
        m_bAutoSizeMinimumWidth = value;
        UpdateMinimumWidth();
      }
    }

    /// <summary>
    /// Draws the text in the heading colour (SystemColors.HotTrack) instead of ForeColor.
    /// </summary>
    public bool RMAUI_UseSpecialColor
    {
      get { return m_bUseSpecialColor; }
      set
      {
        m_bUseSpecialColor = value;
        Invalidate();
      }
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      UpdateMinimumWidth();
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);
      UpdateMinimumWidth();
    }

    private void UpdateMinimumWidth()
    {
      int width = m_bAutoSizeMinimumWidth ? TextRenderer.MeasureText(Text, Font).Width + Padding.Horizontal : 0;
      MinimumSize = new Size(width, MinimumSize.Height);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Rectangle r = ClientRectangle;
      Color color = !Enabled ? SystemColors.GrayText : (m_bUseSpecialColor ? SystemColors.HotTrack : ForeColor);
      TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine;
      TextRenderer.DrawText(e.Graphics, Text, Font, r, color, flags);

      int left = r.Left + (Text.Length > 0 ? TextRenderer.MeasureText(e.Graphics, Text, Font, r.Size, flags).Width + LineGap : 0);
      int y = r.Top + r.Height / 2;
      if (left < r.Right)
      {
        e.Graphics.DrawLine(SystemPens.ControlDark, left, y, r.Right, y);
        e.Graphics.DrawLine(SystemPens.ControlLightLight, left, y + 1, r.Right, y + 1);
      }
    }
  }
}
