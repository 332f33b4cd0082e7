using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;

namespace MIROZO.WinForms
{
  /// <summary>
  /// Selectable NumericUpDown control
  /// </summary>
  public class RMAUINumericUpDown : NumericUpDown
  {
    public KeyEventHandler RMAUI_SpecialKeyDown;
    public EventHandler RMAUI_Leave;

    [DllImport("User32", SetLastError = true)]
    static extern IntPtr
    LoadCursorFromFile(String fileName);

    /// <summary>
    /// Track cursor when dragging mouse pointer up or down
    /// </summary>
    static Cursor m_TrackUpDownCursor;

    protected int m_TrackingY;
    /// <summary>
    /// True when the mouse has been clicked left on the updown button
    /// </summary>
    private bool m_bLeftMouseDownOnUpDown;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer m_Timer;

    Control m_upDownButtons = null;

    /// <summary>
    /// RMAUINumericUpDown constructor.
    /// </summary>
    public RMAUINumericUpDown()
    {
      InitializeComponent();
      // If the private field is not found this stays null, and drag tracking is disabled by the
      // checks in OnMouseDown and IsMouseOverUpDownControl.
      m_upDownButtons = GetPrivateField<Control>("upDownButtons");
      this.HelpRequested += RMAUI_Util.OnControlHelpRequested;
    }

    protected override void OnEnter(EventArgs e)
    {
      // Select all editbox text
      this.Select(0, 1000);
      base.OnEnter(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (Visible && (e.Button == MouseButtons.Left) && (m_upDownButtons != null))
      {
        if (m_upDownButtons.Bounds.Contains(e.Location))
        {
          m_bLeftMouseDownOnUpDown = true;
          m_TrackingY = e.Y;
        }
      }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      // Leaving the control or releasing the button ends tracking and restores the default cursor.
      base.OnMouseLeave(e);
      ClearUpDownTimer();
      m_bLeftMouseDownOnUpDown = false;
    }

    protected override void OnMouseUp(MouseEventArgs mevent)
    {
      base.OnMouseUp(mevent);
      if (mevent.Button == MouseButtons.Left)
      {
        m_bLeftMouseDownOnUpDown = false;
        ClearUpDownTimer();
      }
    }

    /// <summary>
    ///Enable dragging mouse pointer up and down to change numeric control value using IDC_SIZENS cursor
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (m_bLeftMouseDownOnUpDown)
      {
        // m_upDownButtons is non-null here, because the flag is only set when it exists.
        Cursor desiredCursor = this.DefaultCursor;
        // If the drag has taken the cursor completely away from the up/down button, activate
        // track cursor handling.
        if (m_upDownButtons.Bounds.Contains(e.Location))
        {
          // Inside the buttons the baseline follows the pointer, so only movement outside them
          // changes the value.
          m_TrackingY = e.Y;
        }
        else
        {
          // Do cursor tracking during drags
          desiredCursor = TrackUpDownCursor;
          int deltaY = m_TrackingY - e.Y;
          m_TrackingY = e.Y;
          WrapMouseCursorAroundScreen();
          if (deltaY != 0)
          {
            // Work out new Value based on increment step
            // Newvalue = oldvalue + mouseamountmoved * increment
            Value = Math.Max(Minimum, Math.Min(Maximum, Value + (Decimal)deltaY * Increment));
          }
        }
        // The track cursor is null when it could not be loaded; the current cursor is then kept.
        if ((null != (object)desiredCursor))
        {
          this.Cursor = desiredCursor;
          Cursor.Current = desiredCursor;
        }
      }
    }

    /// <summary>
    ///Used to enable continuous cursor dragging when the cursor hits the bottom or top of the display.
    /// </summary>
    void WrapMouseCursorAroundScreen()
    {
      // Wrap mouse cursor from top to bottom of screen continuously while changing control value.
      // Get the current Screen that the mouse is over
      Point cp = Cursor.Position;
      Screen cscreen = Screen.FromPoint(Cursor.Position);
      if (cscreen != null)
      {
        Rectangle screenBounds = cscreen.Bounds;
        // Bounds.Bottom is exclusive, so shrinking the height by one makes Bottom the last
        // reachable row. Example: Top 0, Height 1080 gives Bottom 1079.
        screenBounds.Height -= 1;
        if (cp.Y == screenBounds.Top)
        {
          // Move to bottom of screen
          Cursor.Position = new System.Drawing.Point(cp.X, screenBounds.Bottom);
          // After jumping to the bottom, the next move reports a Y about 1079 pixels larger.
          // Raising the baseline by the same amount keeps the jump from counting as movement.
          m_TrackingY += screenBounds.Height;
        }
        else if (cp.Y == screenBounds.Bottom)
        {
          // Move to top of screen
          Cursor.Position = new System.Drawing.Point(cp.X, screenBounds.Top);
          m_TrackingY -= screenBounds.Height;
        }
      }
    }

    void ClearUpDownTimer()
    {
      m_Timer.Enabled = false;
      this.Cursor = this.DefaultCursor;
      Cursor.Current = Cursors.Default;
    }

    void Timer_Tick( object sender, EventArgs e )
    {
    }

    protected T GetPrivateField<T>( string fieldName ) where T : Control
    {
      // Looks only at UpDownBase's own fields; returns null if the field is missing or not a T.
      FieldInfo fi = typeof( UpDownBase ).GetField(
        fieldName,
        BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy );
      if ( fi == null )
        return default(T);
      return fi.GetValue( this ) as T;
    }

    protected ushort HIWORD(IntPtr iptr)
    {
        // Example: 0x02000123 gives HIWORD 0x0200 (512) and LOWORD 0x0123.
        return (ushort)((((long)iptr) >> 16) & 0xffff);
    }

    protected ushort LOWORD(IntPtr iptr)
    {
        return (ushort)((long)iptr & 0xffff);
    }

    protected bool IsMouseOverUpDownControl()
    {
      bool overUpDown = false;
      if ((null != m_upDownButtons) && ((Control.MouseButtons & MouseButtons.Left) != 0))
      {
        overUpDown = m_upDownButtons.Bounds.Contains(this.PointToClient(Cursor.Position));
      }
      return overUpDown;
    }

    // Mono's spin box gets no EN_KILLFOCUS (WM_COMMAND) from its edit box, which is how it leaves
    // below: there, losing the focus is leaving.
    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      if (Type.GetType("Mono.Runtime") != null && !IsMouseOverUpDownControl() && null != RMAUI_Leave)
        RMAUI_Leave(this, new EventArgs());
    }

    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);
      // Exceptions thrown by the RMAUI_Leave or RMAUI_SpecialKeyDown handlers are swallowed here.
      try
      {
        // Spy for Escape and Enter keys pressed to end editing
        switch (m.Msg)
        {
          case 8:	// WM_KILLFOCUS
            // Focus lost while the left button is held over the spin buttons is not reported as
            // leaving, so clicking them does not end a grid edit.
            if ((!(IsMouseOverUpDownControl()) && (null != RMAUI_Leave)))
              RMAUI_Leave(this, new EventArgs());
            break;

          case 256: // WM_KEYDOWN
          case 257:	// WM_KEYUP
            switch (unchecked((int)m.LParam.ToInt64()))
            {
              case -1073676287:   // escape
                if (null != RMAUI_SpecialKeyDown)
                  RMAUI_SpecialKeyDown(this, new KeyEventArgs(Keys.Escape));
                break;

              case -1071906815: // enter
                if (null != RMAUI_SpecialKeyDown)
                  RMAUI_SpecialKeyDown(this, new KeyEventArgs(Keys.Return));
                break;
            }
            break;

          case 273:	// WM_COMMAND
            // EN_KILLFOCUS from the edit box
            if (HIWORD(m.WParam) == 512)
            {
              // Is mouse is over the up down buttons they are in use
              if ((!(IsMouseOverUpDownControl()) && (null != RMAUI_Leave)))
                RMAUI_Leave(this, new EventArgs());
            }
            break;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    ///Provides a IDC_SIZENS (Size_North_South) windows cursor when tracking up and down mouse movement
    /// </summary>
    static Cursor TrackUpDownCursor
    {
      get
      {
        // The cursor is built once and shared by all instances. On any failure the exception is
        // swallowed and null is returned, so the next call tries again.
        if ( null == m_TrackUpDownCursor )
        {
          // Create IDC_SIZENS  track cursor
          try
          {
            string path = System.IO.Path.GetTempPath();
            if (System.IO.Directory.Exists(path))
            {
              // LoadCursorFromFile needs a file path, so the embedded resource is copied to a
              // temporary file that is deleted after loading.
              string cursorPath = path + System.IO.Path.DirectorySeparatorChar + "TrackUpDownCursor.cur";
              System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
              if (null != a)
              {
                Stream stream = RMAUI_Util.GetEmbeddedResourceStream("res.NumericUpDownTrack.cur");
                if (stream != null)
                {
                  BinaryReader rdr = new BinaryReader(stream);
                  if (rdr != null)
                  {
                    byte[] bytes = rdr.ReadBytes((int)stream.Length);
                    // The file is written only if the whole stream was read.
                    if (bytes != null && bytes.Length == stream.Length)
                    {
                      if (System.IO.File.Exists(cursorPath))
                      {
                        // FileMode.CreateNew throws if the file exists, so any leftover file is
                        // removed first.
                        System.IO.File.Delete(cursorPath);
                      }

                      System.IO.FileStream stm = new System.IO.FileStream(cursorPath, System.IO.FileMode.CreateNew);
                      if (stm != null)
                      {
                        stm.Write(bytes, 0, bytes.Length);
                        stm.Flush();
                        stm.Close();
                        stm.Dispose();
                      }
                    }
                    rdr.Close();
                  }
                  stream.Close();
                  stream.Dispose();
                }
              }
              if ( System.IO.File.Exists( cursorPath ) )
              {
                IntPtr hCursor = LoadCursorFromFile( cursorPath );
                if ( hCursor != System.IntPtr.Zero )
                {
                  m_TrackUpDownCursor = new Cursor( hCursor );
                  m_TrackUpDownCursor.GetType().InvokeMember( "handle", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, m_TrackUpDownCursor, new object[] { hCursor } );
                }
                System.IO.File.Delete( cursorPath );
              }
            }
          }
          catch
          {
          }
        }
        return m_TrackUpDownCursor;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_Timer = new System.Windows.Forms.Timer( this.components );
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // m_Timer
      // 
      this.m_Timer.Tick += new System.EventHandler( this.Timer_Tick );
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout( false );

    }
  }
}
