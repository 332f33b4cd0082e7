/*
 * Provides a half-circle control for editing three ordered angles (top, middle, bottom) in
 * radians, either by dragging flag-shaped handles with the mouse or through optional NumericUpDown
 * "buddies" that show degrees. Each angle is stored at index "enum value minus one" in m_Angles,
 * and the Int32 overloads repeat that bounds check. SetAngle is the single write path: it clamps
 * and then pushes the new value to the buddy. A per-angle m_bBuddies flag suppresses the buddy's
 * echoed ValueChanged while the control itself is writing. OnSizeChanged computes the circle
 * geometry that painting, hit-testing and the mouse handlers all depend on. A shaded view sector,
 * bounded by ViewTop and ViewBottom, is drawn behind the flags. AngleChanged fires after a user
 * edit from either source.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
    public class RMAUIColorGradientAnglesButton : UserControl
    {
        /// <summary>
        /// Bounds of the shaded sector in radians; the defaults are +45 and -45 degrees. These are
        /// never clamped or ordered; the sector is drawn only when ViewBottom &lt; ViewTop.
        /// </summary>
        protected float m_ViewTop = (float)Math.PI / 4.0f;
        protected float m_ViewBottom = -(float)Math.PI / 4.0f;
        /// <summary>
        /// Default angles are +22.5, 0 and -22.5 degrees, at indices 0 (top), 1 (mid) and 2
        /// (bottom).
        /// </summary>
        private float[] m_Angles = new float[] {(float)Math.PI / 8.0f,0.0f,-(float)Math.PI / 8.0f};
        private NumericUpDown [] m_Buddies = new NumericUpDown[3];
        /// <summary>
        /// When an entry is false, ValueChanged from that buddy is ignored. It is cleared around
        /// every write the control makes to the buddy, so the buddy's echo does not loop back into
        /// SetAngle.
        /// </summary>
        private Boolean[] m_bBuddies = new Boolean[] {true,true,true};
        private int m_iBorder = 4;
        private RectangleF m_rDraw = RectangleF.Empty;
        private PointF m_ptCenter = PointF.Empty;
        private float m_fRadius = 1.0f;
        protected bool m_bTwoColorGradient;

        private System.ComponentModel.IContainer components;
        private InitializeControlsComponent m_SetUpComponent;

        public RMAUIColorGradientAnglesButton()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            DoubleBuffered = true; // might make it less flickery?
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            // A helper component is created over the component container and attached to this
            // control; the container is disposed in Dispose.
            m_SetUpComponent = new InitializeControlsComponent(components);
            m_SetUpComponent.AttachedToControl = this;
            this.HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
        }

        public bool TwoColorGradient
        {
            get { return m_bTwoColorGradient; }
            set
            {
                // Repaints only when the value actually changes and the control is visible.
                Boolean bDirty = ((m_bTwoColorGradient != value) && Visible);
                m_bTwoColorGradient = value;
                if (bDirty)
                {
                    Invalidate();
                }
            }
        }

        public float ViewTop
        {
            get { return m_ViewTop; }
            set
            {
                // In the designer the field is written directly; at run time the change goes
                // through the protected setter, which subclasses can call. Neither path repaints.
                if (DesignMode)
                {
                    m_ViewTop = value;
                    return;
                }
                else
                {
                    SetViewTop(value);
                }
            }
        }

        protected void SetViewTop(float f)
        {
            m_ViewTop = f;
        }

        public float ViewBottom
        {
            get { return m_ViewBottom; }
            set
            {
                if (DesignMode)
                {
                    m_ViewBottom = value;
                    return;
                }
                else
                {
                    SetViewBottom(value);
                }
            }
        }

        protected void SetViewBottom(float f)
        {
            m_ViewBottom = f;
        }

        public float TopAngle
        {
            get
            {
                // In the designer the array is read and written directly. At run time the
                // accessors go through Angle and SetAngle, which limit the value to ±90 degrees
                // and update the buddy but do not enforce the angle order.
                if (DesignMode)
                {
                    return m_Angles[0];
                }
                else
                {
                    return Angle(kWhichAngle.kTop);
                }
            }
            set
            {
                if (DesignMode)
                {
                    m_Angles[0] = value;
                    return;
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
                if (DesignMode)
                {
                    return m_Angles[1];
                }
                else
                {
                    return Angle(kWhichAngle.kMid);
                }
            }
            set
            {
                if (DesignMode)
                {
                    m_Angles[1] = value;
                    return;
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
                if (DesignMode)
                {
                    return m_Angles[2];
                }
                else
                {
                    return Angle(kWhichAngle.kBottom);
                }
            }
            set
            {
                if (DesignMode)
                {
                    m_Angles[2] = value;
                    return;
                }
                else
                {
                    SetAngle(kWhichAngle.kBottom, value, false);
                }
            }
        }

        /// <summary>
        /// Valid values start at 1 so that kInvalid is 0; the mouse code tests "&gt; 0" for a valid
        /// angle. The short names are aliases with the same values.
        /// </summary>
        public enum kWhichAngle : int { kInvalid, kTopAngle, kMidAngle, kBottomAngle, kTop = kTopAngle, kMid = kMidAngle, kBottom = kBottomAngle };

        public float Angle(kWhichAngle iWhich)
        {
            return Angle((Int32)iWhich);
        }

        /// <summary>
        /// Any value other than 1..3 returns 0 instead of throwing.
        /// </summary>
        public float Angle(Int32 iWhich)
        {
            Int32 whichIndex = iWhich - 1;
            if ((whichIndex >= 0) && (whichIndex < m_Angles.Length))
            {
                return m_Angles[whichIndex];
            }
            return 0;
        }

        public void SetAngleBuddy(kWhichAngle iWhich, NumericUpDown buddy)
        {
            SetAngleBuddy((Int32)iWhich, buddy);
        }

        /// <summary>
        /// Swaps the NumericUpDown tied to one angle. The old buddy's handler is detached first, so
        /// a buddy is never hooked twice. The new one is initialised with a -90..90 range and the
        /// current angle in degrees, with notifications suppressed while this happens. Passing null
        /// just detaches.
        /// </summary>
        public void SetAngleBuddy(Int32 iWhich, NumericUpDown buddy)
        {
            Int32 whichIndex = iWhich - 1;
            if ((whichIndex >= 0) && (whichIndex < m_Buddies.Length))
            {
                // unhook any previous buddies
                if (m_Buddies[whichIndex] != null)
                {
                    switch (iWhich)
                    {
                        case (Int32)kWhichAngle.kTop:
                            m_Buddies[whichIndex].ValueChanged -= TopBuddy_ValueChanged;
                            break;
                        case (Int32)kWhichAngle.kMid:
                            m_Buddies[whichIndex].ValueChanged -= MidBuddy_ValueChanged;
                            break;
                        case (Int32)kWhichAngle.kBottom:
                            m_Buddies[whichIndex].ValueChanged -= BottomBuddy_ValueChanged;
                            break;
                        default:
                            break;
                    }
                }
                m_Buddies[whichIndex] = buddy;
                if (m_Buddies[whichIndex] != null)
                {
                    bool obTemp = m_bBuddies[whichIndex];
                    m_bBuddies[whichIndex] = false;
                    RMAUI_Util.InitNumericUpDownControl(m_Buddies[whichIndex], -90.0f, 90.0f, RMAUI_Util.RadianToDegree(m_Angles[whichIndex]));
                    switch (iWhich)
                    {
                        case (Int32)kWhichAngle.kTop:
                            m_Buddies[whichIndex].ValueChanged += TopBuddy_ValueChanged;
                            break;
                        case (Int32)kWhichAngle.kMid:
                            m_Buddies[whichIndex].ValueChanged += MidBuddy_ValueChanged;
                            break;
                        case (Int32)kWhichAngle.kBottom:
                            m_Buddies[whichIndex].ValueChanged += BottomBuddy_ValueChanged;
                            break;
                    }
                    m_bBuddies[whichIndex] = obTemp;
                }
            }
        }

        public Boolean SetAngle(kWhichAngle iWhich, float a, bool bClamp)
        {
            return SetAngle((Int32)iWhich, a, bClamp);
        }

        /// <summary>
        /// Stores a new angle and returns false for an index outside 1..3. With bClamp set, the
        /// value is also kept between its neighbours; otherwise it is only limited to ±π/2. The
        /// buddy is refreshed with the final value while its flag is cleared, and the flag is then
        /// restored to its previous state.
        /// </summary>
        public Boolean SetAngle(Int32 iWhich, float a, bool bClamp)
        {
            Int32 whichIndex = iWhich - 1;
            if ((whichIndex >= 0) && (whichIndex < m_Angles.Length))
            {
                Boolean bTemp = m_bBuddies[whichIndex];
                m_bBuddies[whichIndex] = false;
                if (bClamp)
                {
                    m_Angles[whichIndex] = Clamp(iWhich, a);
                }
                else
                {
                    m_Angles[whichIndex] = Clamp(a);
                }
                if (m_Buddies[whichIndex] != null)
                {
                    RMAUI_Util.InitNumericUpDownControl(m_Buddies[whichIndex], -90.0f, 90.0f, RMAUI_Util.RadianToDegree(m_Angles[whichIndex]));
                }
                m_bBuddies[whichIndex] = bTemp;
                return true;
            }
            return false;
        }

        protected float Clamp(float a)
        {
            // Limits an angle to the drawable half circle, -π/2 to +π/2.
            return Math.Max(-1.5707963267948966f, Math.Min(1.5707963267948966f, a));
        }

        protected float Clamp(kWhichAngle iWhich, float a)
        {
            return Clamp((Int32)iWhich, a);
        }

        /// <summary>
        /// Keeps bottom ≤ mid ≤ top. For example, with mid at 0, a request to set top to -0.3
        /// yields 0, and mid is squeezed into [bottom, top]. Unknown indices get only the ±π/2
        /// limit.
        /// </summary>
        protected float Clamp(Int32 iWhich, float a)
        {
            a = (float)Clamp(a);
            switch (iWhich)
            {
                case (Int32)kWhichAngle.kTop:
                    return Math.Max(MidAngle, a);
                case (Int32)kWhichAngle.kBottom:
                    return Math.Min(MidAngle, a);
                case (Int32)kWhichAngle.kMid:
                    return Math.Max(BottomAngle, Math.Min(TopAngle, a));
                default:
                    return a;
            }
        }

        /// <summary>
        /// Handles a user edit in a buddy: converts degrees to radians, applies the ordered clamp,
        /// raises AngleChanged, and repaints. Because SetAngle writes the clamped value back to the
        /// buddy, the flag is cleared first so that write is ignored. The flag is then set back to
        /// true, not to its earlier value.
        /// </summary>
        void BuddyValueChanged(Int32 iWhich, object sender, EventArgs e)
        {
            Int32 whichIndex = iWhich - 1;
            if ((whichIndex >= 0) && (whichIndex < m_Buddies.Length))
            {
                if (m_bBuddies[whichIndex] && m_Buddies[whichIndex] != null)
                {
                    m_bBuddies[whichIndex] = false; // don't respond to notifications because we are the ones setting numeric up/down controls!
                    SetAngle(iWhich, RMAUI_Util.DegreeToRadian((float)m_Buddies[whichIndex].Value), true);
                    if (AngleChanged != null)
                    {
                        // The event carries an empty MouseEventArgs and the sender of the buddy's
                        // event; listeners identify the angle by the integer argument.
                        AngleChanged(sender, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0), iWhich);
                    }
                    Invalidate();
                    m_bBuddies[whichIndex] = true;
                }
            }
        }

        void TopBuddy_ValueChanged(object sender, EventArgs e)
        {
            BuddyValueChanged((Int32)kWhichAngle.kTop, sender, e);
        }

        void MidBuddy_ValueChanged(object sender, EventArgs e)
        {
            BuddyValueChanged((Int32)kWhichAngle.kMid, sender, e);
        }

        void BottomBuddy_ValueChanged(object sender, EventArgs e)
        {
            BuddyValueChanged((Int32)kWhichAngle.kBottom, sender, e);
        }

        public delegate void AngleChangedEventHandler(object sender, MouseEventArgs e, Int32 iWhichAngle);
        public event AngleChangedEventHandler AngleChanged;

        public Int32 Border
        {
            get { return m_iBorder; }
            // Negative values become 0. A new border takes effect only at the next resize.
            set { m_iBorder = Math.Max(0, value); }
        }

        public PointF Center { get { return m_ptCenter; } }

        public RectangleF DrawRectangle { get { return m_rDraw; } }

        public float Radius { get { return m_fRadius; } }

        /// <summary>
        /// Builds a square from the client height minus twice the border and font height, then puts
        /// the circle's centre on its left edge so only the right half (+90 to -90) is drawn. For
        /// example, with a 200x150 client, border 4 and font height 13, the offset is 34. The
        /// square is 116x116 at (17,17), the radius is 58, the centre is (17,75), and the arc
        /// rectangle is moved to x = -41.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            float offset = ((float)Border + (float)Font.Height) * 2.0f;
            m_rDraw = (RectangleF)ClientRectangle;
            m_rDraw.Size -= new SizeF(offset, offset);
            m_rDraw.Size = new SizeF(m_rDraw.Height, m_rDraw.Height); // use height as default
            m_rDraw.Offset(offset / 2.0f, offset / 2.0f);
            m_fRadius = m_rDraw.Height / 2.0f;
            m_ptCenter.X = m_rDraw.Left;
            m_ptCenter.Y = m_rDraw.Top + m_fRadius; // place left center of circle, so we can see negative angles
            m_rDraw.Offset(-m_fRadius, 0); // place rectangle for circle - we adjust the Center to accomodate
        }

        /// <summary>
        /// Handle tips lie 10 pixels beyond the circle.
        /// </summary>
        private PointF PointFromAngle(float a, bool bControlPoint)
        {
            return PointFromAngle(a, Radius + (bControlPoint ? 10.0f : 0.0f));
        }

        /// <summary>
        /// Y is subtracted because screen Y grows downward, so positive angles point up and right.
        /// </summary>
        private PointF PointFromAngle(float a, float r)
        {
            return new PointF((float)Center.X + ((float)Math.Cos(a) * r),
                              (float)Center.Y + ((float)-Math.Sin(a) * r));
        }

        private PointF TriPointFromAngle(float a)
        {
            return PointFromAngle(a, Radius + 5.0f);
        }

        private void DrawAngleLine(Graphics g, Pen p, float a, bool bControlPoint)
        {
            g.DrawLine(p, Center, PointFromAngle(a, bControlPoint));
        }

        /// <summary>
        /// Builds a triangular handle for one angle. The corners are the tip 10 pixels outside the
        /// circle, a point 10 pixels to one side of that tip, and the point on the circle. Top and
        /// bottom flags turn to opposite sides. The middle flag first moves the tip 5 pixels to one
        /// side and then reaches 10 pixels back the other way, so it straddles its line. It returns
        /// null for kInvalid, and callers must dispose the region.
        /// </summary>
        private System.Drawing.Region FlagPoints(kWhichAngle iWhichAngle)
        {
            float a = Angle(iWhichAngle);
            PointF endpoint = PointFromAngle(a, true);
            RMAUI2dVector midpointRadiusVector = RMAUI2dVector.SubtractPoints(endpoint, Center);
            midpointRadiusVector.Unitize();
            switch (iWhichAngle)
            {
                case kWhichAngle.kTop:
                    midpointRadiusVector.Rotate(-Math.PI / 2.0);
                    midpointRadiusVector *= 10.0f;
                    break;
                case kWhichAngle.kMid:
                    midpointRadiusVector.Rotate(Math.PI / 2.0);
                    midpointRadiusVector *= 5.0f; // asymmetric flag shape on Middle slider
                    endpoint = midpointRadiusVector.PlusPoint(endpoint); // put the width at the same position as the radius
                    midpointRadiusVector.Unitize();
                    midpointRadiusVector.Rotate(Math.PI);
                    midpointRadiusVector *= 10.0f;
                    break;
                case kWhichAngle.kBottom:
                    midpointRadiusVector.Rotate(Math.PI / 2.0);
                    midpointRadiusVector *= 10.0f;
                    break;
                default:
                    return null;
            }
            PointF[] pts = new PointF[3];
            pts[0] = endpoint;
            pts[1] = midpointRadiusVector.PlusPoint(endpoint);
            pts[2] = PointFromAngle(a, false);
            using (GraphicsPath triangle = new GraphicsPath())
            {
                triangle.AddLine(pts[0], pts[1]);
                triangle.AddLine(pts[1], pts[2]);
                triangle.AddLine(pts[2], pts[0]);
                return new Region(triangle);
            }
        }

        private void DrawFlags(Graphics g, Pen pGray, Brush bGray, kWhichAngle iWhichAngle)
        {
            System.Drawing.Region r = FlagPoints(iWhichAngle);
            if ((r != null))
            {
                Pen p = null;
                Brush b = null;
                switch (iWhichAngle)
                {
                    case kWhichAngle.kTop:
                        p = Pens.Red;
                        b = Brushes.Red;
                        break;
                    case kWhichAngle.kMid:
                        p = Pens.LightGreen;
                        b = Brushes.LightGreen;
                        break;
                    case kWhichAngle.kBottom:
                        p = Pens.Blue;
                        b = Brushes.Blue;
                        break;
                    default:
                        return;
                }
                // Disabled controls draw every flag in gray instead of its red, green or blue.
                g.FillRegion(this.Enabled ? b : bGray, r);
                g.DrawLine(this.Enabled ? p : pGray, Center, PointFromAngle(Angle(iWhichAngle), true));
                r.Dispose();
            }
        }

        /// <summary>
        /// Paints back to front: the shaded view sector, the half-circle outline with ticks at +90,
        /// -90 and 0, a small cross at the centre, the degree labels, and finally the flags. The
        /// middle flag is drawn only when TwoColorGradient is off.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // ** draws background
            pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            pe.Graphics.Clear(Color.FromArgb(255, BackColor));

            // ** draws arcs and other things
            Pen p = new Pen(this.Enabled ? Color.FromKnownColor(KnownColor.WindowText) : Color.FromKnownColor(KnownColor.GrayText));
            Brush b = new SolidBrush(this.Enabled ? Color.FromKnownColor(KnownColor.WindowText) : Color.FromKnownColor(KnownColor.GrayText));
            Pen pGray = new Pen(Color.FromKnownColor(KnownColor.GrayText));
            Brush bGray = new SolidBrush(Color.FromKnownColor(KnownColor.GrayText));
            if (ViewBottom < ViewTop)
            {
                using (GraphicsPath pie = new GraphicsPath())
                {
                    pie.AddLine(Center, PointFromAngle(ViewTop, false));
                    if (ViewTop > ViewBottom)
                    {
                        if (!DrawRectangle.IsEmpty)
                        {
                            // GDI+ measures arc angles clockwise from the +X axis, so the start is
                            // the negated top angle and the sweep is top minus bottom. For
                            // example, ViewTop 45° and ViewBottom -45° give a start of -45 and a
                            // sweep of 90.
                            pie.AddArc(DrawRectangle, -RMAUI_Util.RadianToDegree(ViewTop), RMAUI_Util.RadianToDegree(ViewTop - ViewBottom));
                        }
                    }
                    pie.AddLine(PointFromAngle(ViewBottom, false), Center);
                    pe.Graphics.FillPath(this.Enabled ? Brushes.DarkGray : bGray, pie);
                    DrawAngleLine(pe.Graphics, p, ViewTop, false);
                    DrawAngleLine(pe.Graphics, p, ViewBottom, false);
                }
            }
            pe.Graphics.DrawArc(p, DrawRectangle, -90.0f, 180.0f);
            pe.Graphics.DrawLine(p, Center.X, Center.Y - Radius, 
                                    Center.X, Center.Y - Radius + 10.0f);
            pe.Graphics.DrawLine(p, Center.X, Center.Y + Radius, 
                                    Center.X, Center.Y + Radius - 10.0f);
            pe.Graphics.DrawLine(p, Center.X + Radius - 10.0f, Center.Y, 
                                    Center.X + Radius, Center.Y);

            pe.Graphics.DrawLine(p, Center.X, Center.Y - 10.0f, 
                                    Center.X           , Center.Y + 10.0f);
            pe.Graphics.DrawLine(p, Center.X, Center.Y       , 
                                    Center.X + 10.0f    , Center.Y);

            // draw text markers
            Font f = Font;
            if (f != null)
            {
                // Labels are centred on the arc ends and placed just outside the right-hand tip,
                // using the measured text size.
                Size textSize = TextRenderer.MeasureText("90", f);
                pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                pe.Graphics.DrawString("90", f, b, Center.X - (float)textSize.Width * 0.5f, Center.Y - Radius - (float)textSize.Height - 2.0f);

                textSize = TextRenderer.MeasureText("-90", f);
                pe.Graphics.DrawString("-90", f, b, Center.X - (float)textSize.Width*0.5f, Center.Y + Radius + 2.0f);

                textSize = TextRenderer.MeasureText("0", f);
                pe.Graphics.DrawString("0", f, b, Center.X + Radius + 2.0f, Center.Y - textSize.Height*0.5f);
            }
            pe.Graphics.SmoothingMode = SmoothingMode.Default;

            DrawFlags(pe.Graphics, pGray, bGray, kWhichAngle.kTop);
            if (!TwoColorGradient)
            {
                DrawFlags(pe.Graphics, pGray, bGray, kWhichAngle.kMid);
            }
            DrawFlags(pe.Graphics, pGray, bGray, kWhichAngle.kBottom);
            p.Dispose();
            b.Dispose();
            pGray.Dispose();
            bGray.Dispose();
        }

        /// <summary>
        /// Tests the flags in the order top, bottom, mid, and the first region containing the point
        /// wins where flags overlap. The middle flag is tested even when it is not drawn.
        /// </summary>
        private kWhichAngle HitTest(Point ptTest)
        {
            kWhichAngle[] kiWhich = new kWhichAngle[] {kWhichAngle.kTop, kWhichAngle.kBottom, kWhichAngle.kMid};
            for (Int32 i = 0; i < kiWhich.Length; i++)
            {
                using (Region r = FlagPoints(kiWhich[i]))
                {
                    if (r != null && r.IsVisible(ptTest))
                    {
                        return kiWhich[i];
                    }
                }
            }
            return kWhichAngle.kInvalid;
        }

        private kWhichAngle m_iMouseMode = kWhichAngle.kInvalid;

        /// <summary>
        /// Starts a drag only for the left button, on the right of the centre, over a flag.
        /// m_iMouseMode stays kInvalid otherwise, so later moves only update the cursor.
        /// </summary>
        private void ColorGradientAnglesButton_MouseDown(object sender, MouseEventArgs e)
        {
            m_iMouseMode = kWhichAngle.kInvalid;
            if (MouseButtons.Left == e.Button)
            {
                if (e.X >= Center.X)
                {
                    m_iMouseMode = HitTest(e.Location);
                    if (kWhichAngle.kInvalid != m_iMouseMode)
                    {
                        Cursor = Cursors.Hand;
                    }
                }
            }
        }

        private void ColorGradientAnglesButton_MouseMove(object sender, MouseEventArgs e)
        {
            // While dragging, the angle follows the pointer only when it is at or right of the
            // centre. Otherwise the cursor shows whether the pointer is over a flag.
            if (m_iMouseMode > 0)
            {
                if (Cursor != Cursors.Hand)
                {
                    Cursor = Cursors.Hand;
                }
                if (e.X >= Center.X)
                {
                    MyMouseHandler(sender, e, m_iMouseMode, true);
                }
            }
            else if (HitTest(e.Location) > 0)
            {
                if (Cursor != Cursors.Hand)
                {
                    Cursor = Cursors.Hand;
                }
            }
            else
            {
                if (Cursor != DefaultCursor)
                {
                    Cursor = DefaultCursor;
                }
            }
        }

        /// <summary>
        /// Ends the drag, updates the cursor, and applies the release position once more as the
        /// final angle.
        /// </summary>
        private void ColorGradientAnglesButton_MouseUp(object sender, MouseEventArgs e)
        {
            kWhichAngle oldInteraction = m_iMouseMode;
            m_iMouseMode = kWhichAngle.kInvalid;
            if (HitTest(e.Location) > 0)
            {
                if (Cursor != Cursors.Hand)
                {
                    Cursor = Cursors.Hand;
                }
            }
            else
            {
                if (Cursor != DefaultCursor)
                {
                    Cursor = DefaultCursor;
                }
            }
            if (oldInteraction > 0)
            {
                MyMouseHandler(sender, e, oldInteraction, true);
            }
        }

        /// <summary>
        /// Converts the pointer to an angle with Atan2, flipping Y so that up is positive; a point
        /// 10 right and 10 above the centre gives π/4. The angle is clamped against its neighbours.
        /// Repainting and AngleChanged happen only if the stored angle actually changed. The
        /// handler acts only when the event's button is Left.
        /// </summary>
        private void MyMouseHandler(object sender, MouseEventArgs e, kWhichAngle iMouseMode, Boolean bInvalidate)
        {
            if ((MouseButtons.Left == e.Button) && (iMouseMode > 0))
            {
                float dx, dy, old;
                dx = (float)(e.X - Center.X);
                dy = (float)(Center.Y - e.Y);
                old = Angle(iMouseMode);
                if (SetAngle(iMouseMode, Clamp(iMouseMode, (float)Math.Atan2(dy, dx)), true) && (old != Angle(iMouseMode)))
                {
                    if (bInvalidate)
                    {
                        Invalidate();
                    }
                    if (AngleChanged != null)
                    {
                        AngleChanged(sender, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0), (Int32)iMouseMode);
                    }
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RMAUIColorGradientAnglesButton));
            this.SuspendLayout();
            // 
            // ColorGradientAnglesButton
            //             
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorGradientAnglesButton";
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorGradientAnglesButton_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorGradientAnglesButton_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorGradientAnglesButton_MouseUp);
            this.ResumeLayout(false);
        }
    }
}
