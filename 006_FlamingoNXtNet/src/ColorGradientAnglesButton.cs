/*
 * A user control that draws the right half of a circle with three draggable triangular flags
 * marking a top, a mid and a bottom angle, in radians within [-π/2, π/2], plus a shaded wedge
 * between ViewBottom and ViewTop. The angles can be changed by dragging a flag or through linked
 * NumericUpDown controls showing degrees, and both paths go through SetAngle, which clamps the
 * value and writes it back into the linked control. A per-angle flag stops that write-back from
 * being taken as new user input. OnSizeChanged computes the center, radius and arc rectangle that
 * painting and hit testing rely on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
public class ColorGradientAnglesButton : System.Windows.Forms.UserControl
{
    /// <summary>
    /// The numeric values matter: kTop, kMid and kBottom are 1 to 3, and subtracting 1 gives their
    /// index into m_Angles, m_Buddies and m_bBuddies, while kInvalid maps to -1 and is rejected by
    /// every index check.
    /// </summary>
    public enum kWhichAngle
    {
        kInvalid,
        kTop,
        kMid,
        kBottom
    };

    /// <summary>
    /// The third argument is the kWhichAngle value (1 to 3) of the angle that changed, passed as an
    /// int.
    /// </summary>
    public delegate void AngleChangedEventHandler(
      object sender, System.Windows.Forms.MouseEventArgs e, int iWhichAngle
    );
    private AngleChangedEventHandler m_AngleChanged;

    private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

    /// <summary>
    /// InitializeComponent runs first so the mouse handlers are wired; the container is created
    /// here when the designer code left it null, and Dispose releases it.
    /// </summary>
    public ColorGradientAnglesButton()
    {
        InitializeComponent();
        this.DoubleBuffered = true;
        if (components == null)
        {
            components = new System.ComponentModel.Container();
        }
        m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
        m_SetUpComponent.AttachedToUserControl = this;
    }

    public bool TwoColorGradient
    {
        get { return m_bTwoColorGradient; }
        set { m_bTwoColorGradient = value; }
    }

    protected bool m_bTwoColorGradient;

    protected float m_ViewTop = (float)Math.PI * 0.25f;
    public float ViewTop
    {
        get { return m_ViewTop; }
        set
        {
            // In the designer the value is stored as given; at run time it goes through
            // SetViewTop, which also just stores it, so neither path repaints or clamps.
            if (DesignMode) { m_ViewTop = value; }
            else            { SetViewTop(value); }
        }
    }
    protected void SetViewTop(float f)
    {
        m_ViewTop = f;
    }

    protected float m_ViewBottom = -(float)Math.PI * 0.25f;
    public float ViewBottom
    {
        get { return m_ViewBottom; }
        set
        {
            if (DesignMode) { m_ViewBottom = value; }
            else            { SetViewBottom(value); }
        }
    }
    protected void SetViewBottom(float f)
    {
        m_ViewBottom = f;
    }

    /// <summary>
    /// Defaults are π/4, 0 and -π/4 for top, mid and bottom; index 0 is top, 1 mid, 2 bottom.
    /// </summary>
    private float[] m_Angles = new float[] {0.5f * (float)Math.PI / 2, 0.0f, -0.5f * (float)Math.PI / 2};

    public float TopAngle
    {
        get
        {
            if (DesignMode) { return m_Angles[0]; }
            else            { return Angle(kWhichAngle.kTop); }
        }
        set
        {
            // In the designer the value is stored unclamped; at run time SetAngle with bClamp
            // false limits it to ±π/2 but does not keep it at or above the mid angle.
            if (DesignMode)
            {
                m_Angles[0] = value;
            }
            else
            {
                SetAngle(kWhichAngle.kTop, value, false);
            }
        }
    }

    public float MidAngle
    {
        get
        {
            if (DesignMode) { return m_Angles[1]; }
            else            { return Angle(kWhichAngle.kMid); }
        }
        set
        {
            if (DesignMode)
            {
                m_Angles[1] = value;
            }
            else
            {
                SetAngle(kWhichAngle.kMid, value, false);
            }
        }
    }

    public float BottomAngle
    {
        get
        {
            if (DesignMode) { return m_Angles[2]; }
            else            { return Angle(kWhichAngle.kBottom); }
        }
        set
        {
            if (DesignMode)
            {
                m_Angles[2] = value;
            }
            else
            {
                SetAngle(kWhichAngle.kBottom, value, false);
            }
        }
    }

    public float Angle(kWhichAngle iWhich)
    {
        return Angle((int)iWhich);
    }

    /// <summary>
    /// Converts the 1-based enum value to an array index; any value outside 1 to 3 yields 0.0
    /// instead of throwing.
    /// </summary>
    public float Angle(int iWhich)
    {
        int i = iWhich - 1;
        if (0 <= i && i < m_Angles.Length) { return m_Angles[i]; }
        return 0.0f;
    }

    private System.Windows.Forms.NumericUpDown[] m_Buddies = new System.Windows.Forms.NumericUpDown[3];
    /// <summary>
    /// While an entry is false, ValueChanged from that linked control is ignored, so values written
    /// into it by this class are not read back as user edits.
    /// </summary>
    private bool[] m_bBuddies = new bool[] {true, true, true};

    public void SetAngleBuddy(kWhichAngle iWhich, System.Windows.Forms.NumericUpDown buddy)
    {
        SetAngleBuddy((int)iWhich, buddy);
    }

    /// <summary>
    /// Detaches the handler from any previous control before storing the new one, so an old control
    /// stops driving this angle; passing null just unlinks. The new control gets a -90 to 90 degree
    /// range and the current angle converted to degrees, and its handler is attached only after
    /// that initial value is set.
    /// </summary>
    public void SetAngleBuddy(int iWhich, System.Windows.Forms.NumericUpDown buddy)
    {
        int i = iWhich - 1;
        if (0 <= i && i < m_Buddies.Length)
        {
            if (null != m_Buddies[i])
            {
                switch (iWhich)
                {
                    case (int)kWhichAngle.kTop:    m_Buddies[i].ValueChanged -= new EventHandler(TopBuddy_ValueChanged);    break;
                    case (int)kWhichAngle.kMid:    m_Buddies[i].ValueChanged -= new EventHandler(MidBuddy_ValueChanged);    break;
                    case (int)kWhichAngle.kBottom: m_Buddies[i].ValueChanged -= new EventHandler(BottomBuddy_ValueChanged); break;
                }
            }
            m_Buddies[i] = buddy;
            if (null != m_Buddies[i])
            {
                bool b = m_bBuddies[i];
                m_bBuddies[i] = false;
                Util.InitNumericUpDownControl(m_Buddies[i], -90.0f, 90.0f, Util.RadianToDegree(m_Angles[i]));
                switch (iWhich)
                {
                    case (int)kWhichAngle.kTop:    m_Buddies[i].ValueChanged += new EventHandler(TopBuddy_ValueChanged);    break;
                    case (int)kWhichAngle.kMid:    m_Buddies[i].ValueChanged += new EventHandler(MidBuddy_ValueChanged);    break;
                    case (int)kWhichAngle.kBottom: m_Buddies[i].ValueChanged += new EventHandler(BottomBuddy_ValueChanged); break;
                }
                m_bBuddies[i] = b;
            }
        }
    }

    public bool SetAngle(kWhichAngle iWhich, float a, bool bClamp)
    {
        return SetAngle((int)iWhich, a, bClamp);
    }

    /// <summary>
    /// bClamp true applies the ordering rules of Clamp(int, float); false only limits to ±π/2. The
    /// linked control is refreshed with the stored result, not the requested value, and the
    /// caller's flag state is restored afterwards. Returns false only for an index outside 1 to 3.
    /// </summary>
    public bool SetAngle(int iWhich, float a, bool bClamp)
    {
        int i = iWhich - 1;
        if (0 <= i && i < m_Angles.Length)
        {
            bool b = m_bBuddies[i];
            m_bBuddies[i] = false;
            if (bClamp)
            {
                m_Angles[i] = Clamp(iWhich, a);
            }
            else
            {
                m_Angles[i] = Clamp(a);
            }
            if (null != m_Buddies[i])
            {
                Util.InitNumericUpDownControl(m_Buddies[i], -90.0f, 90.0f, Util.RadianToDegree(m_Angles[i]));
            }
            m_bBuddies[i] = b;
            return true;
        }
        return false;
    }

    protected float Clamp(float a)
    {
        return Math.Max(-(float)Math.PI * 0.5f, Math.Min((float)Math.PI * 0.5f, a));
    }

    protected float Clamp(kWhichAngle iWhich, float a)
    {
        return Clamp((int)iWhich, a);
    }

    /// <summary>
    /// Limits to ±π/2, then keeps top ≥ mid ≥ bottom by clamping against the other two current
    /// angles. Example: with mid at 0.2, a top request of 0.1 returns 0.2, and a mid request of 1.0
    /// with top at 0.8 returns 0.8.
    /// </summary>
    protected float Clamp(int iWhich, float a)
    {
        a = Clamp(a);
        switch (iWhich)
        {
            case (int)kWhichAngle.kTop:    return Math.Max(MidAngle, a);
            case (int)kWhichAngle.kMid:    return Math.Max(BottomAngle, Math.Min(TopAngle, a));
            case (int)kWhichAngle.kBottom: return Math.Min(MidAngle, a);
        }
        return a;
    }

    /// <summary>
    /// Runs only while the flag for this angle is true; it clears the flag before SetAngle, so the
    /// write-back into the same control cannot re-enter. Input is clamped with ordering, so
    /// spinning top below mid snaps both the angle and the control to mid.
    /// </summary>
    private void BuddyValueChanged(int iWhich, object sender, System.EventArgs e)
    {
        int i = iWhich - 1;
        if (0 <= i && i < m_Buddies.Length)
        {
            if (m_bBuddies[i])
            {
                if (null != m_Buddies[i])
                {
                    m_bBuddies[i] = false;
                    SetAngle(iWhich, Util.DegreeToRadian((float)m_Buddies[i].Value), true);
                    if (null != m_AngleChanged)
                    {
                        // The MouseEventArgs here carries no button or position; listeners should
                        // use only the angle index.
                        m_AngleChanged(sender, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0), iWhich);
                    }
                    Invalidate();
                    m_bBuddies[i] = true;
                }
            }
        }
    }

    private void TopBuddy_ValueChanged(object sender, System.EventArgs e)
    {
        BuddyValueChanged((int)kWhichAngle.kTop, sender, e);
    }

    private void MidBuddy_ValueChanged(object sender, System.EventArgs e)
    {
        BuddyValueChanged((int)kWhichAngle.kMid, sender, e);
    }

    private void BottomBuddy_ValueChanged(object sender, System.EventArgs e)
    {
        BuddyValueChanged((int)kWhichAngle.kBottom, sender, e);
    }

    public event AngleChangedEventHandler AngleChanged
    {
        add    { m_AngleChanged += value; }
        remove { m_AngleChanged -= value; }
    }

    public int Border
    {
        get { return m_iBorder; }
        // Negative values become 0; the border is read only in OnSizeChanged, so a new value takes
        // effect on the next resize.
        set { m_iBorder = Math.Max(0, value); }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        // Reserves the border plus one font height on each side for the tick labels, then makes
        // the drawing square from the remaining height. Example: a 200x120 client, border 4 and
        // font height 13 give f = 34, a square of 86 at (17,17), radius 43 and center (17,60). The
        // final offset moves the rectangle to (-26,17) so it is centered on the left-edge center
        // point.
        float f = (this.Border + this.Font.Height) * 2.0f;
        m_rDraw = this.ClientRectangle;
        m_rDraw.Size -= new SizeF(f, f);
        m_rDraw.Size = new SizeF(m_rDraw.Height, m_rDraw.Height);
        m_rDraw.Offset(f * 0.5f, f * 0.5f);
        m_fRadius = m_rDraw.Height * 0.5f;
        m_ptCenter.X = m_rDraw.Left;
        m_ptCenter.Y = m_rDraw.Top + m_fRadius;
        m_rDraw.Offset(-m_fRadius, 0.0f);
    }

    private int m_iBorder = 4;

    private RectangleF m_rDraw = RectangleF.Empty;
    public RectangleF DrawRectangle
    {
        get { return m_rDraw; }
    }

    private PointF m_ptCenter = PointF.Empty;
    public System.Drawing.PointF Center
    {
        get { return m_ptCenter; }
    }

    private float m_fRadius = 1.0f;
    public float Radius
    {
        get { return m_fRadius; }
    }

    private PointF PointFromAngle(float a, bool bControlPoint)
    {
        return PointFromAngle(a, Radius + (bControlPoint ? 10 : 0));
    }

    /// <summary>
    /// Screen y grows downward, so the sine is negated to make positive angles point up.
    /// </summary>
    private PointF PointFromAngle(float a, float r)
    {
        PointF pt = Center;
        return new PointF(pt.X + (float)Math.Cos(a) * r, Center.Y + (float)(-Math.Sin(a)) * r);
    }

    private PointF TriPointFromAngle(float a)
    {
        return PointFromAngle(a, Radius + 5);
    }

    private void DrawAngleLine(Graphics g, Pen p, float a, bool bControlPoint)
    {
        g.DrawLine(p, Center, PointFromAngle(a, bControlPoint));
    }

    /// <summary>
    /// Builds a triangle with one vertex on the arc, one 10 pixels beyond it along the angle, and
    /// one 10 pixels sideways from that outer point. Top and bottom turn in opposite directions so
    /// their flags stay apart when the angles meet. Mid is shifted 5 pixels one way and then spans
    /// 10 back, centering it on its line. The caller owns the returned Region and must dispose it;
    /// kInvalid gives null.
    /// </summary>
    private Region FlagPoints(kWhichAngle iWhichAngle)
    {
        float a = Angle(iWhichAngle);
        PointF pt = PointFromAngle(a, true);
        MIROZO.WinForms.RMAUI2dVector v = MIROZO.WinForms.RMAUI2dVector.SubtractPoints(pt, Center);
        v.Unitize();
        PointF[] aP;
        switch (iWhichAngle)
        {
            case kWhichAngle.kTop:
                v.Rotate(-Math.PI * 0.5);
                v *= 10.0;
                break;
            case kWhichAngle.kMid:
                v.Rotate(+Math.PI * 0.5);
                v *= 5.0;
                pt = v.PlusPoint(pt);
                v.Unitize();
                v.Rotate(Math.PI);
                v *= 10.0;
                break;
            case kWhichAngle.kBottom:
                v.Rotate(+Math.PI * 0.5);
                v *= 10.0;
                break;
            default:
                return null;
        }
        aP = new PointF[] {
            pt,
            v.PlusPoint(pt),
            PointFromAngle(a, false)
        };
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        gp.AddLine(aP[0], aP[1]);
        gp.AddLine(aP[1], aP[2]);
        gp.AddLine(aP[2], aP[0]);
        return new Region(gp);
    }

    private void DrawFlags(Graphics g, Pen pGray, Brush bGray, kWhichAngle iWhichAngle)
    {
        Region r = FlagPoints(iWhichAngle);
        if (null != r)
        {
            Pen p = null;
            Brush b = null;
            switch (iWhichAngle)
            {
                case kWhichAngle.kTop:    p = Pens.Red;        b = Brushes.Red;        break;
                case kWhichAngle.kMid:    p = Pens.LightGreen; b = Brushes.LightGreen; break;
                case kWhichAngle.kBottom: p = Pens.Blue;       b = Brushes.Blue;       break;
                default:                  return;
            }
            // Stock Pens and Brushes are used for the colors, so only the region is disposed here.
            g.FillRegion((Enabled ? b : bGray), r);
            g.DrawLine((Enabled ? p : pGray), Center, PointFromAngle(Angle(iWhichAngle), true));
            r.Dispose();
        }
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
    {
        pe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        // Forcing alpha to 255 makes the clear opaque even when BackColor is transparent.
        pe.Graphics.Clear(Color.FromArgb(255, BackColor));
        Pen p = new Pen(Enabled ? Color.FromKnownColor(KnownColor.WindowText) : Color.FromKnownColor(KnownColor.GrayText));
        Brush b = new SolidBrush(Enabled ? Color.FromKnownColor(KnownColor.WindowText) : Color.FromKnownColor(KnownColor.GrayText));
        Pen pGray = new Pen(Color.FromKnownColor(KnownColor.GrayText));
        Brush bGray = new SolidBrush(Color.FromKnownColor(KnownColor.GrayText));
        // The wedge is drawn only when ViewBottom is below ViewTop. GDI+ arc angles are in
        // degrees, measured clockwise, so the arc starts at -ViewTop in degrees and sweeps down to
        // ViewBottom; the ±π/4 defaults give a start of -45 and a sweep of 90.
        if (ViewBottom < ViewTop)
        {
            System.Drawing.Drawing2D.GraphicsPath gp;
            Region r;

            gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLine(Center, PointFromAngle(ViewTop, false));
            gp.AddArc(DrawRectangle,  -Util.RadianToDegree(ViewTop), Util.RadianToDegree(ViewTop - ViewBottom));
            gp.AddLine(PointFromAngle(ViewBottom, false), Center);
            r = new Region(gp);
            if (null != r)
            {
                pe.Graphics.FillRegion((Enabled ? Brushes.DarkGray : bGray), r);
                r.Dispose();
            }

            DrawAngleLine(pe.Graphics, p, ViewTop,    false);
            DrawAngleLine(pe.Graphics, p, ViewBottom, false);
        }

        // Circle
        pe.Graphics.DrawArc(p, DrawRectangle, -90.0f, 180.0f);

        // Circle ticks
        pe.Graphics.DrawLine(p, Center.X, Center.Y - Radius, Center.X, Center.Y - Radius + 10);
        pe.Graphics.DrawLine(p, Center.X, Center.Y + Radius, Center.X, Center.Y + Radius - 10);
        pe.Graphics.DrawLine(p, Center.X + Radius - 10, Center.Y, Center.X + Radius, Center.Y);
        pe.Graphics.DrawLine(p, Center.X, Center.Y - 10, Center.X, Center.Y + 10);
        pe.Graphics.DrawLine(p, Center.X, Center.Y, Center.X + 10, Center.Y);

        Font f = Font;
        if (null != f)
        {
            Size s = TextRenderer.MeasureText("90", f);

            pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            pe.Graphics.DrawString("90",  f, b, (Center.X) - (s.Width * 0.5f), Center.Y - Radius - s.Height - 2);
            s = TextRenderer.MeasureText("-90",  f);
            pe.Graphics.DrawString("-90", f, b, (Center.X) - (s.Width * 0.5f), Center.Y + Radius + 2);
            s = TextRenderer.MeasureText("0",  f);
            pe.Graphics.DrawString("0",   f, b, (Center.X) + Radius + 2, (Center.Y) - (s.Height * 0.5f));
        }

        pe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
        // Mid is drawn first so the top and bottom flags paint over it where they overlap.
        DrawFlags(pe.Graphics, pGray, bGray, kWhichAngle.kMid);
        DrawFlags(pe.Graphics, pGray, bGray, kWhichAngle.kTop);
        DrawFlags(pe.Graphics, pGray, bGray, kWhichAngle.kBottom);

        p.Dispose();
        b.Dispose();
        pGray.Dispose();
        bGray.Dispose();
    }

    private kWhichAngle HitTest(Point ptTest)
    {
        // Top and bottom are tested before mid, so they win where flags overlap, matching the
        // paint order; FlagPoints returns a region for each of these three values.
        foreach (var which in new kWhichAngle[] {kWhichAngle.kTop, kWhichAngle.kBottom, kWhichAngle.kMid})
        {
            Region r = FlagPoints(which);
            Boolean b = (null != r ? r.IsVisible(ptTest) : false);
            r.Dispose();
            if (b) { return which; }
        }
        return kWhichAngle.kInvalid;
    }

    private kWhichAngle m_iMouseMode = kWhichAngle.kInvalid;
    private void ColorGradientAnglesButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        m_iMouseMode = kWhichAngle.kInvalid;
        if (MouseButtons.Left == e.Button)
        {
            // Only the right half holds the drawn arc and flags, so presses left of the center are
            // ignored.
            if(e.X >= Center.X)
            {
                m_iMouseMode = HitTest(e.Location);
                if (kWhichAngle.kInvalid != m_iMouseMode)
                {
                    Cursor = Cursors.Hand;
                }
            }
        }
    }

    /// <summary>
    /// While dragging, the angle follows the pointer only when it is on the right half; otherwise
    /// this only updates the hover cursor.
    /// </summary>
    private void ColorGradientAnglesButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (kWhichAngle.kInvalid != m_iMouseMode)
        {
            if (Cursor != Cursors.Hand)
            {
                Cursor = Cursors.Hand;
            }
            if(e.X >= Center.X)
            {
                MyMouseHandler(sender, e, m_iMouseMode, true);
            }
        }
        else
        {
            kWhichAngle which = HitTest(e.Location);
            if (kWhichAngle.kInvalid != which)
            {
                if (Cursor != Cursors.Hand)
                {
                    Cursor = Cursors.Hand;
                }
            }
            else if (Cursor != DefaultCursor)
            {
                Cursor = DefaultCursor;
            }
        }
    }

    private void ColorGradientAnglesButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // The drag mode is cleared before the final update, so a later move without a button press
        // only does hover feedback.
        kWhichAngle which = m_iMouseMode;
        m_iMouseMode = kWhichAngle.kInvalid;

        if (kWhichAngle.kInvalid != HitTest(e.Location))
        {
            if (Cursor != Cursors.Hand)
            {
                Cursor = Cursors.Hand;
            }
        }
        else if (Cursor != DefaultCursor)
        {
            Cursor = DefaultCursor;
        }

        if (kWhichAngle.kInvalid != which)
        {
            MyMouseHandler(sender, e, which, true);
        }
    }

    /// <summary>
    /// atan2 uses y measured upward, matching PointFromAngle; since callers pass only points with
    /// dx ≥ 0, the result lies in [-π/2, π/2]. Example: 30 pixels right of and 30 above the center
    /// gives π/4. The repaint and AngleChanged happen only when the stored angle actually changed,
    /// so dragging against a clamp limit raises no events.
    /// </summary>
    private void MyMouseHandler(object sender, System.Windows.Forms.MouseEventArgs e, kWhichAngle iMouseMode, bool bInvalidate)
    {
        if (MouseButtons.Left == e.Button)
        {
            if (kWhichAngle.kInvalid != iMouseMode)
            {
                float dx = (float)e.X - Center.X;
                float dy = Center.Y - (float)e.Y;
                float a = Angle(iMouseMode);
                
                if (SetAngle(iMouseMode, Clamp(iMouseMode, (float)Math.Atan2(dy, dx)), true) &&
                    (a != Angle(iMouseMode)))
                {
                    if (bInvalidate)
                    {
                        Invalidate();
                    }
                    if (null != m_AngleChanged)
                    {
                        m_AngleChanged(sender, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0), (int)iMouseMode);
                    }
                }
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Wires the three mouse handlers that implement dragging and hover feedback.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorGradientAnglesButton));
        
        this.SuspendLayout();
        // 
        // ColorGradientAnglesButton
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "ColorGradientAnglesButton";
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(ColorGradientAnglesButton_MouseMove);
        this.MouseDown += new System.Windows.Forms.MouseEventHandler(ColorGradientAnglesButton_MouseDown);
        this.MouseUp += new System.Windows.Forms.MouseEventHandler(ColorGradientAnglesButton_MouseUp);
        this.ResumeLayout(false);
        
    }
}

}
