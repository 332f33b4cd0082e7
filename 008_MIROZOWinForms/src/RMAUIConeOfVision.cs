/*
 * Draws a sideways cone: a triangle with its apex at the right middle and its base on the left,
 * where a red top flag and a blue bottom flag mark angles in radians between MinAngle and
 * MaxAngle, measured at the apex. Every change to an angle, the flag size or the control size goes
 * through RecalcLayout, which rebuilds the cached rectangle, edge coordinates and flag paths and
 * regions that OnPaint and HitTest read. A drag starts in OnMouseDown through HitTest, sets
 * TopAngle or BottomAngle from the pointer in OnMouseMove, and ends on mouse up or leave. Optional
 * NumericUpDown buddies mirror both angles in degrees, with m_bEnableNumericSync stopping
 * ValueChanged echoes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  public class RMAUIConeOfVision : UserControl
  {
    private InitializeControlsComponent m_SetUpComponent;

    protected Region m_regionTop;
    protected GraphicsPath m_pathTop;
    protected Region m_regionBottom;
    protected GraphicsPath m_pathBottom;

    /// <summary>
    /// Flag height and width in pixels; the FlagSize setter keeps it at 4 or more, and it also
    /// widens the top and bottom margin RecalcLayout leaves so flags at the corners stay inside the
    /// control.
    /// </summary>
    protected int m_FlagSize = 6;

    /// <summary>
    /// Cached by RecalcLayout: m_LeftEdge is the x of the flags' outer edge, m_TopEdge and
    /// m_BottomEdge the y of the two angle lines, m_Middle the y of the apex.
    /// </summary>
    protected int m_LeftEdge = 0;
    protected int m_TopEdge = 0;
    protected int m_BottomEdge = 0;
    protected int m_Middle = 0;
    /// <summary>
    /// Distance from the triangle's top-left corner to the apex, set by RecalcLayout.
    /// </summary>
    protected double m_Radius = 0.0;

    /// <summary>
    /// Start at the full range; the setters keep BottomAngle no greater than TopAngle, both within
    /// MinAngle..MaxAngle.
    /// </summary>
    protected float m_TopAngle = MaxAngle;
    protected float m_BottomAngle = MinAngle;

    /// <summary>
    /// 0 when no flag is dragged, 1 while the top flag is, 2 while the bottom flag is, matching
    /// HitTest's return codes.
    /// </summary>
    protected int m_Tracking = 0;

    protected Rectangle m_rectTriangle = Rectangle.Empty;
    protected Rectangle m_rectText = Rectangle.Empty;
    protected Size m_sizeText = Size.Empty;

    protected NumericUpDown m_TopBuddy;
    protected NumericUpDown m_BottomBuddy;
    /// <summary>
    /// Cleared while the control writes a buddy's Value or applies a buddy's change, so the
    /// ValueChanged that follows is not fed back into the angles.
    /// </summary>
    protected bool m_bEnableNumericSync = true;

    public RMAUIConeOfVision()
    {
      InitializeComponent();

      // Avoid flickering.
      DoubleBuffered = true;

      // InitializeComponent does not create the container, so it is made here for the helper
      // component and disposed in Dispose.
      if (components == null)
        components = new System.ComponentModel.Container();

      m_SetUpComponent = new InitializeControlsComponent(components);
      m_SetUpComponent.AttachedToControl = this;

      // Builds the flag paths and regions before any paint or hit test reads them; false skips the
      // Refresh.
      RecalcLayout(false);

      // Provide a help hook for context sensitive help
      HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    public int FlagSize
    {
      get { return m_FlagSize; }
      set
      {
        // Values below 4 become 4, so setting 2 stores 4; an unchanged size skips the relayout.
        int iNewFlagSize = Math.Max(4, value);
        if (iNewFlagSize != FlagSize)
        {
          m_FlagSize = iNewFlagSize;
          RecalcLayout(true);
        }
      }
    }

    /// <summary>
    /// Marks a view angle as not set; it bypasses clamping, so it stays apart from every real angle
    /// in MinAngle..MaxAngle.
    /// </summary>
    protected const float UnsetAngle = float.MinValue;

    protected float m_ViewTopAngle = UnsetAngle;

    public float ViewTopAngle
    {
      get { return m_ViewTopAngle; }
      set 
      {
        // Setting ViewTopAngle to UnsetAngle also unsets ViewBottomAngle, because any other bottom
        // value is greater than float.MinValue; unsetting only the bottom leaves the top as it is.
        float newViewTopAngle = value == UnsetAngle ? value : ClampAngle(value);
        if (newViewTopAngle != m_ViewTopAngle)
        {
          m_ViewTopAngle = newViewTopAngle;
          RecalcLayout(true);

          // Check and adjust ViewAngles if needed.
          if (ViewBottomAngle > m_ViewTopAngle)
            ViewBottomAngle = ViewTopAngle;
        }
      }
    }


    protected float m_ViewBottomAngle = UnsetAngle;

    public float ViewBottomAngle
    {
      get { return m_ViewBottomAngle; }
      set
      {
        float newViewBottomAngle = value == UnsetAngle ? value : ClampAngle(value);
        if (newViewBottomAngle != m_ViewBottomAngle)
        {
          m_ViewBottomAngle = newViewBottomAngle;
          RecalcLayout(true);

          // Check and adjust ViewAngles if needed.
          if (ViewTopAngle < m_ViewBottomAngle)
            ViewTopAngle = m_ViewBottomAngle;
        }
      }
    }

    public float TopAngle
    {
      get { return m_TopAngle; }
      set
      {
        // An unchanged value returns early, which is what ends the mutual calls between TopAngle
        // and BottomAngle. Example: top 0.2 and bottom 0.1, setting top to 0 pulls bottom to 0,
        // whose setter then finds top not below it and stops.
        float newTopAngle = Math.Min(MaxAngle, Math.Max(MinAngle, value));
        if (newTopAngle != m_TopAngle)
        {
          m_TopAngle = newTopAngle;
          RecalcLayout(true);
          SyncTopBuddy();

          // Check and adjust angles if needed.
          if (BottomAngle > m_TopAngle)
            BottomAngle = TopAngle;
        }
      }
    }

    public float BottomAngle
    {
      get { return m_BottomAngle; }
      set
      {
        float newBottomAngle = Math.Min(MaxAngle, Math.Max(MinAngle, value));
        if (newBottomAngle != m_BottomAngle)
        {
          m_BottomAngle = newBottomAngle;
          RecalcLayout(true);
          SyncBottomBuddy();

          // Check and adjust angles if needed.
          if (TopAngle < m_BottomAngle)
            TopAngle = m_BottomAngle;
        }
      }
    }

    public NumericUpDown TopBuddy
    {
      get { return m_TopBuddy; }
      set
      {
        // The handler moves to the new buddy, which receives the current angle before it is
        // subscribed.
        if (m_TopBuddy != value)
        {
          if (m_TopBuddy != null)
            m_TopBuddy.ValueChanged -= new EventHandler(TopBuddy_ValueChanged);
          m_TopBuddy = value;
          SyncTopBuddy();
          if (m_TopBuddy != null)
            m_TopBuddy.ValueChanged += new EventHandler(TopBuddy_ValueChanged);
        }
      }
    }

    public NumericUpDown BottomBuddy
    {
      get { return m_BottomBuddy; }
      set
      {
        if (m_BottomBuddy != value)
        {
          if (m_BottomBuddy != null)
            m_BottomBuddy.ValueChanged -= new EventHandler(BottomBuddy_ValueChanged);
          m_BottomBuddy = value;
          SyncBottomBuddy();
          if (m_BottomBuddy != null)
            m_BottomBuddy.ValueChanged += new EventHandler(BottomBuddy_ValueChanged);
        }
      }
    }

    protected void SyncTopBuddy()
    {
      // Skipped while a buddy's own change is applied; the ValueChanged handlers catch up
      // afterwards.
      if (m_TopBuddy != null && m_bEnableNumericSync)
      {
        m_bEnableNumericSync = false;
        // TopAngle in degrees, clamped to the buddy's own Minimum..Maximum, since NumericUpDown
        // rejects a Value outside that range.
        m_TopBuddy.Value = (decimal)Math.Max(Decimal.ToSingle(m_TopBuddy.Minimum), Math.Min(Decimal.ToSingle(m_TopBuddy.Maximum), RMAUI_Util.RadianToDegree(TopAngle)));
        m_bEnableNumericSync = true;
      }
    }

    protected void SyncBottomBuddy()
    {
      if (m_BottomBuddy != null && m_bEnableNumericSync)
      {
        m_bEnableNumericSync = false;
        m_BottomBuddy.Value = (decimal)Math.Max(Decimal.ToSingle(m_BottomBuddy.Minimum), Math.Min(Decimal.ToSingle(m_BottomBuddy.Maximum), RMAUI_Util.RadianToDegree(BottomAngle)));
        m_bEnableNumericSync = true;
      }
    }


    #region static methods

    public static float MinAngle
    {
      get { return (float)(-Math.PI / 4); }
    }

    public static float MaxAngle
    {
      get { return (float)(Math.PI / 4); }
    }

    /// <summary>
    /// Used for the view angles; TopAngle and BottomAngle clamp inline the same way.
    /// </summary>
    public static float ClampAngle(float f)
    {
      return Math.Max(MinAngle, Math.Min(MaxAngle, f));
    }
    #endregion

    #region protected methods

    /// <summary>
    /// Rebuilds every cached geometry value from ClientRectangle, Font, FlagSize and the angles, so
    /// it must run after any of them changes; the setters and OnSizeChanged call it with bRefresh
    /// true.
    /// </summary>
    public void RecalcLayout(bool bRefresh)
    {
      // Compute triangle rectangle.
      m_rectTriangle = ClientRectangle;
      // 4 px at the sides, and 4 plus FlagSize at top and bottom for the flags.
      m_rectTriangle.Inflate(-4, -(4 + FlagSize));
      // The widest label sets the width of the label column left of the triangle.
      m_sizeText = TextRenderer.MeasureText("-45", Font);
      m_rectTriangle.Width -= m_sizeText.Width + 2;
      m_rectTriangle.X += m_sizeText.Width;
      // Keeps the height at least twice the width, shrinking the width from the left so the apex
      // stays at the right edge.
      if (m_rectTriangle.Width * 2 > m_rectTriangle.Height)
      {
        int right = m_rectTriangle.Right;
        m_rectTriangle.Width = m_rectTriangle.Height / 2;
        m_rectTriangle.X = right - m_rectTriangle.Width;
      }
      // Trims the height to twice the width, centred, so the corners sit at ±45° from the apex.
      // Example: a 100×200 client with FlagSize 6 and labels 20 wide gives 92×180 at (4,10), then
      // width 70 at x 24, then 70×140 at (24,30), with m_Middle 100.
      m_rectTriangle.Inflate(0, -(m_rectTriangle.Height - m_rectTriangle.Width * 2) / 2);
      m_Middle = m_rectTriangle.Top + m_rectTriangle.Height / 2;
      Point pt = new Point();

      m_Radius = RMAUI_Util.Distance(
            new PointF(m_rectTriangle.Left, m_rectTriangle.Top),
            new PointF(m_rectTriangle.Right, m_Middle));

      // Top line and flag.
      pt = PointFromAngle(TopAngle);
      m_TopEdge = pt.Y;

      // Bottom line and flag.
      pt = PointFromAngle(BottomAngle);
      m_BottomEdge = pt.Y;

      // The common flag position, left of the edges of triangle rectangle.
      int iTriangleRight = m_rectTriangle.Left;
      // Both flags end at the triangle's left side and reach FlagSize to its left.
      m_LeftEdge = iTriangleRight - FlagSize;

      // Top flag path.
      if (m_pathTop != null)
        m_pathTop.Dispose();
      m_pathTop = new GraphicsPath();
      // Top flag is a right triangle above its line: up from m_LeftEdge, a slope back down to the
      // triangle's left side, then along the line.
      m_pathTop.AddLine(m_LeftEdge, m_TopEdge, m_LeftEdge, m_TopEdge - FlagSize);
      m_pathTop.AddLine(m_LeftEdge, m_TopEdge - FlagSize, iTriangleRight, m_TopEdge);
      m_pathTop.AddLine(iTriangleRight, m_TopEdge, m_LeftEdge, m_TopEdge);
      if (m_regionTop != null)
        m_regionTop.Dispose();
      m_regionTop = new Region(m_pathTop);

      // Bottom flag path. Make sure path goes in the opposite direction.
      if (m_pathBottom != null)
        m_pathBottom.Dispose();
      m_pathBottom = new GraphicsPath();
      // Mirror image below the bottom line, FlagSize high.
      m_pathBottom.AddLine(m_LeftEdge, m_BottomEdge, iTriangleRight, m_BottomEdge);
      m_pathBottom.AddLine(iTriangleRight, m_BottomEdge, m_LeftEdge, m_BottomEdge + FlagSize);
      m_pathBottom.AddLine(m_LeftEdge, m_BottomEdge + FlagSize, m_LeftEdge, m_BottomEdge);
      if (m_regionBottom != null)
        m_regionBottom.Dispose();
      m_regionBottom = new Region(m_pathBottom);

      // Same height as the triangle and just to its left, so the top, centre and bottom aligned
      // labels in OnPaint fall level with the corners and the apex.
      m_rectText = m_rectTriangle;
      m_rectText.X -= m_sizeText.Width + 2;
      m_rectText.Width = m_sizeText.Width + 2;

      if (bRefresh && Visible && Handle != System.IntPtr.Zero)
        Refresh();
    }

    protected Point PointFromAngle(float angle)
    {
      // Always on the triangle's left side, where the line from the apex at this angle meets it:
      // middle minus tan(angle) times the width, as AngleFromPoint reads it back. Angle 0 lands at
      // apex height, and ±MaxAngle land on the top and bottom corners.
      return new Point(m_rectTriangle.Left, (int)Math.Round(m_Middle + (float)(-Math.Tan(angle) * m_rectTriangle.Width)));
    }
    #endregion

    #region protected methods UserControl
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      RecalcLayout(true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        Graphics g = e.Graphics;
        g.SmoothingMode = SmoothingMode.HighQuality;
        g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        // Forces full alpha so a translucent BackColor still paints the surface opaque.
        g.Clear(Color.FromArgb(255, BackColor));
        Pen pen;
        Brush brush;

        // Paint the main black triangle.
        pen = Enabled ? SystemPens.WindowText : SystemPens.GrayText;
        brush = Enabled ? SystemBrushes.WindowText : SystemBrushes.GrayText;
        Brush brText = brush;
        Brush brGray = SystemBrushes.GrayText;
        Pen penGray = SystemPens.GrayText;
        // Outline: top-left corner to apex, apex to bottom-left corner, then the left side.
        g.DrawLine(pen, m_rectTriangle.Left, m_rectTriangle.Top, m_rectTriangle.Right, m_Middle);
        g.DrawLine(pen, m_rectTriangle.Right, m_Middle, m_rectTriangle.Left, m_rectTriangle.Bottom);
        g.DrawLine(pen, m_rectTriangle.Left, m_rectTriangle.Bottom, m_rectTriangle.Left, m_rectTriangle.Top);

        // Paint the viewpoint, if set.
        if (ViewTopAngle != UnsetAngle && ViewBottomAngle != UnsetAngle)
        {
          // Wedge from the two view points on the left side to the apex, filled and then outlined.
          Point ptVT = PointFromAngle(ViewTopAngle);
          Point ptVB = PointFromAngle(ViewBottomAngle);
          using (GraphicsPath path = new GraphicsPath())
          {
            path.AddLine(ptVT.X, ptVT.Y, m_rectTriangle.Right, m_Middle);
            path.AddLine(m_rectTriangle.Right, m_Middle, ptVB.X, ptVB.Y);
            path.AddLine(ptVB, ptVT);
            using (Region rgViewAngle = new Region(path))
              g.FillRegion(Enabled ? SystemBrushes.ControlLight : brGray, rgViewAngle);
            g.DrawPath(pen, path);
          }
        }

        // Paint the short black middle line.
        g.DrawLine(pen, m_rectTriangle.Left, m_Middle, m_rectTriangle.Left + FlagSize, m_Middle);

        // Paint the top line and flag in red.
        pen = Enabled ? Pens.Red : penGray;
        brush = Enabled ? Brushes.Red : brGray;
        // The angle line runs level from the flag's outer edge to the apex's x, not along the
        // angle itself.
        g.DrawLine(pen, m_LeftEdge, m_TopEdge, m_rectTriangle.Right, m_TopEdge);
        if (m_regionTop != null)
          g.FillRegion(brush, m_regionTop);
        if (m_pathTop != null)
          g.DrawPath(pen, m_pathTop);

        // Paint the bottom line and flag in blue.
        pen = Enabled ? Pens.Blue : penGray;
        brush = Enabled ? Brushes.Blue : brGray;
        g.DrawLine(pen, m_LeftEdge, m_BottomEdge, m_rectTriangle.Right, m_BottomEdge);
        if (m_regionBottom != null)
          g.FillRegion(brush, m_regionBottom);
        if (m_pathBottom != null)
          g.DrawPath(pen, m_pathBottom);

        // Add text for the angles.
        using (StringFormat sf = new StringFormat())
        {
          sf.Alignment = StringAlignment.Far;
          sf.LineAlignment = StringAlignment.Near;
          // The label strings are fixed in degrees and do not follow MinAngle or MaxAngle.
          g.DrawString("45",  Font, brText, m_rectText, sf);
          sf.LineAlignment = StringAlignment.Center;
          g.DrawString("0",   Font, brText, m_rectText, sf);
          sf.LineAlignment = StringAlignment.Far;
          g.DrawString("-45", Font, brText, m_rectText, sf);
        }
      }
      catch
      {
      }
    }

    protected int HitTest(Point pt)
    {
      // The top flag is tested first, so where the flags overlap a press picks the top one.
      if (m_regionTop.IsVisible(pt))
        return 1;
      else if (m_regionBottom.IsVisible(pt))
        return 2;
      return 0;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Button == MouseButtons.Left)
      {
        m_Tracking = HitTest(e.Location);
        if (m_Tracking > 0)
          Cursor = Cursors.Hand;
      }
    }

    protected float AngleFromPoint(Point pt)
    {
      // Angle of pt seen from the apex, positive above m_Middle; the top-left corner gives
      // atan2(width, width) = π/4. Points right of the apex give angles beyond ±π/2, which the
      // angle setters clamp.
      return (float)Math.Atan2(m_Middle - pt.Y, m_rectTriangle.Right - pt.X);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // A dragged flag stops at the other flag instead of pushing it, unlike setting the property
      // directly.
      if (m_Tracking == 1)
        TopAngle = Math.Max(AngleFromPoint(e.Location), BottomAngle); // Max = less vertical distance
      else if (m_Tracking == 2)
        BottomAngle = Math.Min(AngleFromPoint(e.Location), TopAngle); // Min = more vertical distance
      else
        Cursor = (m_Tracking > 0 || HitTest(e.Location) > 0) ? Cursors.Hand : DefaultCursor;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Button == MouseButtons.Left)
        m_Tracking = 0;
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      // Leaving the control ends a drag even with the button still held.
      m_Tracking = 0;
    }
    private void TopBuddy_ValueChanged(System.Object sender, System.EventArgs e)
    {
      if (m_bEnableNumericSync && m_TopBuddy != null)
      {
        m_bEnableNumericSync = false;
        // Remembered because SyncBottomBuddy is skipped while the flag is cleared. Example: bottom
        // buddy at 10 and top buddy set to 5 make both angles 5°, and only the comparison below
        // brings the bottom buddy to 5.
        float fBottomAngle = BottomAngle;
        TopAngle = RMAUI_Util.DegreeToRadian(Decimal.ToSingle(m_TopBuddy.Value));
        m_bEnableNumericSync = true;
        // A top below the bottom pulled BottomAngle along, so its buddy is brought up to date here.
        if (BottomAngle != fBottomAngle)
          SyncBottomBuddy();
      }
    }

    private void BottomBuddy_ValueChanged(System.Object sender, System.EventArgs e)
    {
      if (m_bEnableNumericSync && m_BottomBuddy != null)
      {
        m_bEnableNumericSync = false;
        float fTopAngle = TopAngle;
        BottomAngle = RMAUI_Util.DegreeToRadian(Decimal.ToSingle(m_BottomBuddy.Value));
        m_bEnableNumericSync = true;
        // A bottom above the top pulled TopAngle along, so its buddy is brought up to date here.
        if (TopAngle != fTopAngle)
          SyncTopBuddy();
      }
    }
    #endregion

    #region UserControl stuff

    protected override void Dispose(bool disposing)
    {
      // Clean up any resources being used.
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    //Required by the Windows Form Designer

    private System.ComponentModel.IContainer components;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RMAUIConeOfVision));
      this.SuspendLayout();
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "RMAUIConeOfVision";
      this.ResumeLayout(false);
    }

    #endregion
    #endregion
  }
}
