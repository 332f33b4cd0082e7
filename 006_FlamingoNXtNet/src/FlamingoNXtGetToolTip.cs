/*
 * Keeps tooltip text and a Label for it; ShowToolTip always stores the text and calls HideToolTip
 * when the window is null, has no handle, or the text is null or empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
  public class FlamingoNXtGetToolTip
  {
    protected String m_sTipText;
    private Label m_label = new Label();

    public Label TipLabel
    {
      get { return m_label; }
    }

    public String TipText
    {
      get { return m_sTipText; }
      set { m_sTipText = value; }
    }

    public void ShowToolTip(System.Windows.Forms.IWin32Window wnd, String sText, Point location)
    {
      TipText = sText;
      if (wnd == null || wnd.Handle == System.IntPtr.Zero || (String.IsNullOrEmpty(TipText)))
      {
        HideToolTip();
      }
    }

    public void HideToolTip()
    {
    }
  }
}
