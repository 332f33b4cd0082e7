/*
 * Extends the standard combo box so that, after the base window procedure has handled each
 * message, focus loss and Escape or Enter key messages are reported through two public delegate
 * fields. Callers assign RMAUI_Leave and RMAUI_SpecialKeyDown directly, and either may be left
 * null.
 */
using System;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  public class RMAUIComboBox : ComboBox
  {
    public KeyEventHandler RMAUI_SpecialKeyDown;
    public EventHandler RMAUI_Leave;

    public RMAUIComboBox()
	  : base()
    { }
    protected override void WndProc(ref Message m)
    {
      // The base handler runs first, so the control has already processed the message before any
      // delegate sees it.
      base.WndProc(ref m);

      // Exceptions thrown by either delegate are discarded by the empty catch below, so they never
      // leave WndProc.
      try
      {
        int iMessage = m.Msg;

        switch (iMessage)
        {
          case 0x0008: // handle focus lost
            {
              if (null != RMAUI_Leave)
              {
                RMAUI_Leave(this, new EventArgs());
              }
            }
            break;
          // Both WM_KEYDOWN and WM_KEYUP reach the same test.
          case 0x0100: //handle special keydown
          case 0x0101:
            {
              // Only the low 32 bits of lParam are compared with the two values below.
              uint iLParam = unchecked((uint)m.LParam.ToInt64());

              if (iLParam == 3221291009) //0xC0010001 = Escape pressed
              {
                if (null != RMAUI_SpecialKeyDown)
                {
                  RMAUI_SpecialKeyDown(this, new KeyEventArgs(Keys.Escape));
                }
              }
              else if (iLParam == 3223060481) //0xC01C0001 = Enter pressed
              {
                if (null != RMAUI_SpecialKeyDown)
                {
                  RMAUI_SpecialKeyDown(this, new KeyEventArgs(Keys.Return));
                }
              }
            }
            break;
        }
      }
      catch
      {
      }
    }
  }
}
