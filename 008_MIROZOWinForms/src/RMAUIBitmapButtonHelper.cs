/*
 * Draws a bitmap-faced check box or radio button by painting a button frame whose look follows
 * mouse and checked state, then the bitmap, centered or shrunk to fit. RMAUIBitmapCheckBox and
 * RMAUIBitmapRadioButton each build one helper in their constructor and pass themselves in, and
 * the helper hooks the button's mouse and focus events to record hover, press and focus. Their
 * OnPaint asks DoOnPaint first and falls back to standard painting when no usable bitmap is set,
 * so ButtonBitmap must be assigned before the custom look appears.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MIROZO.WinForms
{
   public class RMAUIBitmapButtonHelper
  {
    protected RMAUIBitmapRadioButton m_RadioButton = null; // set if m_btn = RMAUIBitmapRadioButton
    protected RMAUIBitmapCheckBox m_CheckBox = null;       // set if m_btn = RMAUIBitmapCheckBox

    protected ButtonBase m__btn = null;

    protected ButtonBase m_btn { get { return m__btn; } }

    public RMAUIBitmapButtonHelper(ref ButtonBase btn)
    {
      m__btn = btn;
      m__btn.AutoSize = false;

      if (m__btn != null)
      {
        // Exact type match: a class derived further from either button sets neither field, and
        // IsButtonChecked then returns false.
        if (m__btn.GetType() == typeof(RMAUIBitmapRadioButton))
          m_RadioButton = (RMAUIBitmapRadioButton)m__btn;
        else if (m__btn.GetType() == typeof(RMAUIBitmapCheckBox))
          m_CheckBox = (RMAUIBitmapCheckBox)m__btn;
      }

      // These handlers only record state and call no Invalidate; DoOnPaint reads that state the
      // next time the control paints.
      m_btn.MouseDown += new MouseEventHandler(BitmapButton_MouseDown);
      m_btn.MouseUp += new MouseEventHandler(BitmapButton_MouseUp);
      m_btn.MouseEnter += new EventHandler(BitmapButton_MouseEnter);
      m_btn.MouseLeave += new EventHandler(BitmapButton_MouseLeave);
      m_btn.GotFocus += new EventHandler(BitmapButton_GotFocus);
      m_btn.LostFocus += new EventHandler(BitmapButton_LostFocus);
    }
  
    public bool IsButtonChecked()
    {
      if (m_RadioButton!=null)
        return m_RadioButton.Checked;
      else if (m_CheckBox != null)
        return m_CheckBox.Checked;
      return false;
    }
    #region Bitmap version
    public Bitmap ButtonBitmap
    {
      get { return m_Bitmap; }
      set { m_Bitmap = value; }
    }

    /// <summary>
    /// Adds a 4-pixel margin on each side, so a 16x16 bitmap gives a 24x24 button; returns false
    /// and leaves the size alone when no bitmap is set.
    /// </summary>
    public bool SizeToBitmap()
    {
      if (ButtonBitmap == null)
        return false;
      m_btn.Size = new Size(ButtonBitmap.Width + 8, ButtonBitmap.Height + 8);
      return true;
    }

    protected void BitmapButton_MouseEnter(object sender, EventArgs e) { m_bbsState = BitmapButtonState.bbs_mouse_over; }
    protected void BitmapButton_MouseLeave(object sender, EventArgs e) { m_bbsState = BitmapButtonState.bbs_normal; }
    protected void BitmapButton_MouseDown(object sender, MouseEventArgs e) { m_bbsState = BitmapButtonState.bbs_mouse_down; }
    /// <summary>
    /// Release goes back to hover, not normal; only MouseLeave resets to normal.
    /// </summary>
    protected void BitmapButton_MouseUp(object sender, MouseEventArgs e) { m_bbsState = BitmapButtonState.bbs_mouse_over; }

    private void BitmapButton_GotFocus(object sender, EventArgs e) { m_bGotFocus = true; }
    private void BitmapButton_LostFocus(object sender, EventArgs e) { m_bGotFocus = false; }

    protected enum BitmapButtonState { bbs_normal=0, bbs_mouse_over=1, bbs_mouse_down=2}
    protected Bitmap m_Bitmap = null;
    protected BitmapButtonState m_bbsState = BitmapButtonState.bbs_normal;
    protected bool m_bGotFocus = false;

    public bool DoOnPaint(PaintEventArgs pevent)
    {
      if(m_Bitmap==null || m_Bitmap.Size.Width<1 || m_Bitmap.Size.Height < 1)
        return false; // caller do the work

      pevent.Graphics.Clear(SystemColors.ButtonFace);
      ButtonState st = ButtonState.Flat;

      // Pressed draws Pushed; idle draws Pushed only when checked, else Flat; hover draws the
      // raised Normal frame even for a checked button.
      switch (m_bbsState)
      {
        case BitmapButtonState.bbs_mouse_down:
          st = ButtonState.Pushed;
          break;
        case BitmapButtonState.bbs_normal:
          if (IsButtonChecked())
            st = ButtonState.Pushed;
          break;
        case BitmapButtonState.bbs_mouse_over:
          st = ButtonState.Normal;
          break;
        default:
          if (IsButtonChecked())
            st = ButtonState.Pushed;
          break;
      }

      ControlPaint.DrawButton(pevent.Graphics,
        m_btn.ClientRectangle.X, m_btn.ClientRectangle.Y,
        m_btn.ClientRectangle.Width, m_btn.ClientRectangle.Height, st);

      int iDestX = 0;
      int iDestY = 0;
      int iDestWidth = m_Bitmap.Width;
      int iDestHeight = m_Bitmap.Height;

      // Per axis, a bitmap larger than the control is drawn from 0 and shrunk to the control size,
      // and a smaller one is centered: 16 px in a 24 px button starts at (24-16)/2 = 4.
      if (iDestWidth > m_btn.Width)
        iDestWidth = m_btn.Width;         //scale
      else
        iDestX = (m_btn.Width - m_Bitmap.Width) / 2;
      if (iDestHeight > m_btn.Height)
        iDestHeight = m_btn.Height;       //scale
      else
        iDestY = (m_btn.Height - m_Bitmap.Height) / 2;

      pevent.Graphics.DrawImage(m_Bitmap, iDestX, iDestY, iDestWidth, iDestHeight);

      // The focus rectangle sits 4 pixels inside the drawn bitmap area, e.g. at 8,8 with size 8x8
      // for a 16x16 bitmap drawn at 4,4.
      if (m_bGotFocus)
        ControlPaint.DrawFocusRectangle(pevent.Graphics, new Rectangle(iDestX+4, iDestY+4, iDestWidth-8, iDestHeight-8));

      return true;
    }
    #endregion
  }

  public class RMAUIBitmapCheckBox : CheckBox
  {
    protected RMAUIBitmapButtonHelper m_helper;
    public RMAUIBitmapCheckBox()
    {
      // A ref argument must be a variable of exactly ButtonBase, hence the local copy of this.
      ButtonBase btn = this;
      m_helper = new RMAUIBitmapButtonHelper(ref btn);
    }

    public RMAUIBitmapButtonHelper Helper { get { return m_helper; } }

    protected override void OnPaint(PaintEventArgs pevent)
    {
      // Standard CheckBox painting runs only when the helper had no usable bitmap and returned
      // false.
      if (!Helper.DoOnPaint(pevent))
        base.OnPaint(pevent);
    }
  }

  public class RMAUIBitmapRadioButton : RadioButton
  {
    protected RMAUIBitmapButtonHelper m_helper;

    public RMAUIBitmapRadioButton()
    {
        ButtonBase btn = this;
        m_helper = new RMAUIBitmapButtonHelper(ref btn);
    }
    public RMAUIBitmapButtonHelper Helper { get { return m_helper; } }

    protected override void OnPaint(PaintEventArgs pevent)
    {
      if (!Helper.DoOnPaint(pevent))
        base.OnPaint(pevent);
    }
  }

}
