/*
 * Draws a circular azimuth picker on a button and lets the user drag it. The picker shows a
 * tracking line, an optional view cone and a blue wedge of width WidthAngle centred on the
 * azimuth. RecalcLayout turns the client size, Padding, FlagSize and CirclePadding into a centre,
 * a grid square and a circle rectangle, which painting and hit-testing then read. Mouse handlers
 * turn drags into new Azimuth and WidthAngle values and raise the two change events. Optional
 * NumericUpDown buddies mirror both values in degrees, and the m_bUpdate flags stop the setters
 * and the buddy handlers from feeding back into each other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  #region Image Width Button
  /// <summary>
  /// An image button that draws an optional azimuth vector and width angle
  /// </summary>
  public class ImageWidthButton : Button
  {
    /// <summary>
    /// Identifies which wedge flag is meant. kStart and kEnd are cast to and from 0 and 1 in
    /// HitTest, so their order matters, and kInvalid means no flag.
    /// </summary>
    private enum kWhichAngle
    {
      kStart,
      kEnd,
      kInvalid
    }

    /// <summary>
    /// Both change events use this signature. A drag passes the real mouse arguments, while a buddy
    /// edit passes an empty MouseEventArgs with MouseButtons.None.
    /// </summary>
    public delegate void AzimuthChangedEventHandler(object sender, MouseEventArgs e);

    public event AzimuthChangedEventHandler AzimuthChanged;
    public event AzimuthChangedEventHandler WidthAngleChanged;

    /// <summary>
    /// Sentinel meaning "not set". The setters skip clamping it, buddy syncing skips it, and the
    /// view cone is hidden while either view angle holds it.
    /// </summary>
    public const float UnsetValue = -3.402823466e+038F;

    /// <summary>
    /// View angles are in radians within [-π, π]. Both start unset, so no cone is drawn until both
    /// are assigned.
    /// </summary>
    private float m_ViewStart = UnsetValue;

    private float m_ViewEnd = UnsetValue;

    /// <summary>
    /// Wedge width in radians, clamped by WidthAngle to [0, 2π]. The default is about 90°.
    /// </summary>
    private float m_WidthAngle = 1.57F;

    private bool m_bUseYAxisAsBase = true;

    private bool m_bDrawGrid = true;

    /// <summary>
    /// Each flag is true while its buddy may push a value into this control. It is cleared while
    /// values flow the other way, to stop recursion.
    /// </summary>
    private bool m_bUpdateAzimuthBuddy = true;

    private bool m_bUpdateWidthAngleBuddy = true;

    private float m_Azimuth;

    private bool m_bDrawWhiteHotSpot;

    private bool m_bDrawArrow;

    /// <summary>
    /// Never set in the constructor, so it stays 0 until FlagSize is assigned, and the setter
    /// raises any later value to at least 5.
    /// </summary>
    private int m_FlagSize;

    private Padding m_CirclePadding = new Padding(3);

    /// <summary>
    /// The flag grabbed by the left button at mouse down. It stays fixed for the whole drag so that
    /// a fast move off the flag does not lose it.
    /// </summary>
    private kWhichAngle m_MouseMode = kWhichAngle.kInvalid;

    /// <summary>
    /// Square around the centre with side equal to the smaller padded client dimension; the grid is
    /// drawn in it.
    /// </summary>
    private RectangleF m_Rectangle;

    /// <summary>
    /// The grid square shrunk for the flags and then for CirclePadding. The circle, the arc scale
    /// and the flag vectors all use it.
    /// </summary>
    private RectangleF m_RectangleCircle;

    private PointF m_Center;

    private float m_Radius;

    private System.Windows.Forms.NumericUpDown m_NumericUpDownAzimuthBuddy;

    private System.Windows.Forms.NumericUpDown m_NumericUpDownWidthAngleBuddy;
    private IContainer components;

    /// <summary>
    /// Default constructor
    /// </summary>
    public ImageWidthButton()
    {
      // Layout must exist before the first paint, because OnPaint reads DrawCenter and
      // DrawRectangle.
      InitializeComponent();

      // Initialize our drawing structures
      RecalcLayout();

      // Connect the handler so we can use Help.ShowHelp() on it
      HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    /// <summary>
    /// Every resize recomputes the centre and rectangles, so drawing and hit-testing stay in step
    /// with the new size.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); RecalcLayout(); }

    //--------------------------------------------------
    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;

      //clear to background
      g.Clear(this.BackColor);

      // In the designer an outline marks the bounds. Width and height are cut by one because
      // DrawRectangle covers width+1 pixels, and the right and bottom edges would otherwise be
      // clipped.
      if (this.DesignMode)
      {
        Rectangle r = this.ClientRectangle;
        r.Width -= 1; r.Height -= 1;
        g.DrawRectangle(Pens.Black, r);
      }
      g.SmoothingMode = SmoothingMode.HighQuality;

      // Grid mode draws axes, a cone, a wedge and a hotspot dot. Normal mode draws a filled disc
      // with the tracking line.
      if (DrawGrid)
        PaintGrid(g, BkGrndRectangle, DrawRectangle, DrawCenter);
      else
        PaintNormal(g, DrawRectangle, DrawCenter);
    }

    //--------------------------------------------------
    protected override void OnMouseDown(MouseEventArgs mevent)
    {
      base.OnMouseDown(mevent);

      // Only a left press on a flag triangle starts a flag drag. A left press anywhere else still
      // moves the azimuth in MouseHandler.
      m_MouseMode = mevent.Button == MouseButtons.Left ? HitTest(mevent.Location) : kWhichAngle.kInvalid;

      // With false, MouseHandler adds no Invalidate of its own, though the Azimuth setter still
      // repaints when visible.
      MouseHandler(this, mevent, false);
    }

    protected override void OnMouseUp(MouseEventArgs mevent)
    {
      base.OnMouseUp(mevent);

      // The release position is applied before the drag mode is cleared, so the last drag step
      // still counts as a flag drag.
      MouseHandler(this, mevent, true);

      if (mevent.Button == MouseButtons.Left)
      {
        // After the drag ends, the cursor reflects whether the pointer now rests on a flag.
        m_MouseMode = kWhichAngle.kInvalid;
        Cursor = HitTest(mevent.Location) == kWhichAngle.kInvalid ? DefaultCursor : Cursors.Hand;
      }
    }

    protected override void OnMouseMove(MouseEventArgs mevent)
    {
      base.OnMouseMove(mevent);

      MouseHandler(this, mevent, true);
    }


    //--------------------------------------------------
    private void PaintNormal(Graphics g, RectangleF r, PointF center)
    {
      // Red flags a negative azimuth, ForeColor is used for zero or more, and gray is used when
      // disabled, since the disabled test comes first.
      Color penColor = System.Drawing.Color.FromArgb(255, 255, 0, 0);

      if (!Enabled)
        penColor = SystemColors.GrayText;
      else if (Azimuth >= 0.0F)
        penColor = ForeColor;

      using (Pen classPen = new Pen(penColor))
      {
        classPen.Width = 2.0F;

        g.FillEllipse(Brushes.DarkGray, r);
        g.DrawEllipse(classPen, r);

        PointF targetPoint;
        PointF endPoint;
        // With false the line from the centre is drawn, plus an arrowhead if DrawArrow is set.
        PaintTrackingLine(g, r, center, classPen, false, out targetPoint, out endPoint);
        DrawViewCone(g, r, new PointF(r.Left + r.Width / 2.0F, r.Top + r.Height / 2.0F));
        DrawWidthAngle(g, DrawRectangle, DrawCenter);
      }
    }

    //--------------------------------------------------
    private void PaintGrid(Graphics g, RectangleF backgroundRect, RectangleF rect, PointF center)
    {
      // The circle pen is white when enabled and gray when disabled. The grid lines and outline
      // always use gray.
      using (Pen pen = new Pen(Enabled ? Color.White : SystemColors.GrayText, 1.0F))
      {
        System.Drawing.Pen outlinePen = Pens.Gray;
        System.Drawing.Brush backgroundBrush = Brushes.DarkGray;

        g.FillRectangle(backgroundBrush, backgroundRect);
        g.DrawRectangle(outlinePen, backgroundRect.Left, backgroundRect.Top, backgroundRect.Width, backgroundRect.Height);

        // The square is cut into six equal cells, and the loop draws the five inner lines on each
        // axis. Width is used for both because the square's sides match; for example, width 60
        // gives offset 10.
        int offset = (int)(backgroundRect.Width / 6.0F);
        for (int i = 1; i < 6; i++)
        {
          g.DrawLine(outlinePen, backgroundRect.Left + i * offset, backgroundRect.Top, backgroundRect.Left + i * offset, backgroundRect.Bottom);
          g.DrawLine(outlinePen, backgroundRect.Left, backgroundRect.Top + i * offset, backgroundRect.Right, backgroundRect.Top + i * offset);
        }

        // Despite its name this is the square's centre. From it a red line runs right (x-axis) and
        // a green line runs up (y-axis).
        PointF topCenter = new PointF(backgroundRect.Left + backgroundRect.Width / 2.0F, backgroundRect.Top + backgroundRect.Height * 0.5F);
        g.DrawLine(Pens.Red, topCenter.X, topCenter.Y, backgroundRect.Right, topCenter.Y);
        g.DrawLine(Pens.Green, topCenter.X, topCenter.Y, topCenter.X, backgroundRect.Top);

        g.DrawEllipse(pen, rect);

        DrawViewCone(g, rect, topCenter);

        DrawWidthAngle(g, rect, topCenter);

        PointF TargetPoint;
        PointF cameraPoint;
        // The tracking line is drawn only when DrawArrow is set. Otherwise just the hotspot dot
        // marks the azimuth, placed at the second out point.
        PaintTrackingLine(g, rect, center, pen, !DrawArrow, out TargetPoint, out cameraPoint);

        // The dot is a circle of HotSpotRadius around the returned point, so it is 8 or 12 pixels
        // across.
        RectangleF r = new RectangleF(cameraPoint.X - HotSpotRadius, cameraPoint.Y - HotSpotRadius, HotSpotRadius * 2, HotSpotRadius * 2);
        g.FillEllipse(HotspotBrush(true), r);
      }
    }

    /// <summary>
    /// Paints the hotspot dot at the centre of a caller-owned bitmap, sized and coloured as on the
    /// control. A null bitmap is ignored.
    /// </summary>
    public void DrawHotSpotInPreview(Bitmap preview)
    {
      if (preview != null)
      {
        using (Graphics g = Graphics.FromImage(preview))
        {
          PointF center = new PointF(preview.Width * 0.5F, preview.Height * 0.5F);
          RectangleF r = new RectangleF(center.X - HotSpotRadius, center.Y - HotSpotRadius, HotSpotRadius * 2, HotSpotRadius * 2);
          g.FillEllipse(HotspotBrush(true), r);
        }
      }
    }

    //--------------------------------------------------
    protected void GetAzimuthVectors(RectangleF r, PointF center, out RMAUI2dVector targetVector, out RMAUI2dVector cameraVector)
    {
      // Our scale for the 2d vectors.
      float scale = r.Width / 2.0F;

      // Azimuth 0 points up the screen. With UseYAxisAsBase the rotation sign is reversed so both
      // conventions match the Atan2 result in MouseHandler.
      targetVector = StartVector;
      if (UseYAxisAsBase)
        targetVector.Rotate(-Azimuth);
      else
        targetVector.Rotate(Azimuth);
      targetVector.Unitize();

      // Camera is target vector rotated 180°
      cameraVector = new RMAUI2dVector(targetVector.x, targetVector.y);
      cameraVector.Unitize();
      // The camera vector is the target direction turned half a turn, so it points directly
      // opposite.
      cameraVector.Rotate(Math.PI);

      // Finally we scale the vectors.
      targetVector = targetVector * scale;
      // Both vectors end up with length equal to half the circle rectangle's width, so adding them
      // to the centre lands on the circle.
      cameraVector = cameraVector * scale;
    }

    //--------------------------------------------------
    protected void PaintTrackingLine(Graphics g, 
                                      RectangleF r, 
                                      PointF center, 
                                      Pen p, 
                                      bool bUsePt2, 
                                      out PointF cameraPoint,
                                      out PointF targetPoint)
    {
      // The points are computed even when nothing is drawn, because PaintGrid uses one of them to
      // place the hotspot.
      RMAUI2dVector targetVector, cameraVector;
      GetAzimuthVectors(r, center, out targetVector, out cameraVector);

      targetPoint = targetVector.PlusPoint(center);
      cameraPoint = cameraVector.PlusPoint(center);

      if (!bUsePt2)
      {
        g.DrawLine(p, center, targetPoint);

        if (DrawArrow)
        {
          // The arrowhead is a triangle from the centre to two points beside a tip that lies 2 ×
          // HotSpotRadius along the line.
          RMAUI2dVector arrowDir = RMAUI2dVector.SubtractPoints(targetPoint, center);
          arrowDir.Unitize();

          PointF tip = (arrowDir * (HotSpotRadius * 2)).PlusPoint(center);

          // Turning the unit direction by 90° gives the sideways axis for the arrowhead's base.
          arrowDir.Rotate(Math.PI / 2);  // 90 deg
          arrowDir.Unitize();
          PointF left = (arrowDir * HotSpotRadius).PlusPoint(tip);
          PointF right = (-arrowDir).PlusPoint(tip);

          using (GraphicsPath path = new GraphicsPath())
          {
            path.AddLine(center, left);
            path.AddLine(left, right);
            path.AddLine(right, center);

            using (System.Drawing.Brush b = new SolidBrush(p.Color))
            {
              g.FillPath(b, path);
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps an angle measured from straight up to a GDI+ arc angle, which runs clockwise from the
    /// +x axis. For example 0 gives 1.5π (270°, straight up) and π/2 gives π.
    /// </summary>
    private float ComputeDrawArcAngle(float angle)
    {
      return (float)(1.5 * Math.PI - angle);
    }


    /// <summary>
    /// Both settings go through DrawViewCone2, and the axis convention is handled inside it.
    /// </summary>
    private void DrawViewCone(Graphics g, RectangleF r, PointF centerPoint)
    {
      if (UseYAxisAsBase)
      {
        DrawViewCone2(g, r, centerPoint);
      }
      else
      {
        DrawViewCone2(g, r, centerPoint);
      }
    }

    private void DrawViewCone1(Graphics g, RectangleF r, PointF ptCenter)
    {
      // The cone is drawn only when both view angles lie in range. ViewEnd must be strictly below
      // π.
      if (m_ViewStart >= -System.Math.PI &&
          m_ViewStart <= System.Math.PI &&
          m_ViewEnd >= -System.Math.PI &&
          m_ViewEnd < System.Math.PI)
      {
        RMAUI2dVector start = StartVector;
        if (UseYAxisAsBase)
          start.Rotate(-m_ViewStart);
        else
          start.Rotate(m_ViewStart);

        RMAUI2dVector end = StartVector;
        if (UseYAxisAsBase)
          end.Rotate(-m_ViewEnd);
        else
          end.Rotate(m_ViewEnd);

        float scale = r.Width / 2.0F;

        using (GraphicsPath path = new GraphicsPath())
        {
          PointF ptStart = (start * scale).PlusPoint(ptCenter);
          PointF ptEnd = (end * scale).PlusPoint(ptCenter);

          path.AddLine(ptCenter, ptStart);

          float newStart = ComputeDrawArcAngle(m_ViewStart);
          float newEnd = ComputeDrawArcAngle(m_ViewEnd);
          // The arc runs from the end angle toward the start angle, so its sweep is their
          // difference in degrees.
          path.AddArc(r, RMAUI_Util.RadianToDegree(newEnd), RMAUI_Util.RadianToDegree(newStart - newEnd));

          path.AddLine(ptEnd, ptCenter);

          using (System.Drawing.Brush b = new SolidBrush(System.Drawing.Color.FromArgb(75, Enabled ? Color.Black : SystemColors.GrayText)))
          {
            g.FillPath(b, path);
          }

          g.DrawLine(Pens.Yellow, ptCenter, ptStart);
          g.DrawLine(Pens.Orange, ptCenter, ptEnd);
        }
      }
    }

    private void DrawViewCone2(Graphics g, RectangleF r, PointF centerPoint)
    {
      if (m_ViewStart >= -System.Math.PI &&
          m_ViewStart <= System.Math.PI &&
          m_ViewEnd >= -System.Math.PI &&
          m_ViewEnd < System.Math.PI)
      {
        // With the y-axis base, a +x unit vector is turned by the GDI+ arc angle. Otherwise the up
        // vector is turned by the raw view angles, and 1.5π is added for the arc start.
        RMAUI2dVector startVector = UseYAxisAsBase ? new RMAUI2dVector(1, 0) : new RMAUI2dVector(StartVector);

        RMAUI2dVector start = new RMAUI2dVector(startVector);
        float angle = UseYAxisAsBase ? ComputeDrawArcAngle(m_ViewStart) : m_ViewEnd;
        start.Rotate(angle);

        RMAUI2dVector end = new RMAUI2dVector(startVector);
        float angle2 = UseYAxisAsBase ? ComputeDrawArcAngle(m_ViewEnd) : m_ViewStart;
        end.Rotate(angle2);

        float scale = r.Width / 2.0F;

        using (GraphicsPath path = new GraphicsPath())
        {
          PointF ptStart = (start * scale).PlusPoint(centerPoint);
          PointF ptEnd = (end * scale).PlusPoint(centerPoint);

          path.AddLine(centerPoint, ptStart);

          // The arc starts at the end edge's angle and sweeps by the signed difference. Between
          // the two edge lines it closes the shaded sector.
          path.AddArc(r, RMAUI_Util.RadianToDegree(angle2 + (UseYAxisAsBase ? 0 : 1.5F * (float)Math.PI)), RMAUI_Util.RadianToDegree(angle - angle2));

          path.AddLine(ptEnd, centerPoint);

          using (System.Drawing.Brush b = new SolidBrush(System.Drawing.Color.FromArgb(75, Enabled ? Color.Black : SystemColors.GrayText)))
          {
            g.FillPath(b, path);
          }
        }
      }
    }

    private void DrawWidthAngle(Graphics g, RectangleF r, PointF centerPoint)
    {
      // A zero width hides the wedge and both flags, so they can no longer be hit-tested visually,
      // although HitTest still builds their triangles.
      if (WidthAngle > 0.0F)
      {
        RMAUI2dVector flagStart;
        RMAUI2dVector flagEnd;
        // The flag vectors are rebuilt from the current Azimuth and WidthAngle rather than passed
        // in, so they always match the tracking line.
        GetFlagVectors(out flagStart, out flagEnd);

        using (GraphicsPath path = new GraphicsPath())
        {
          PointF ptStart = flagStart.PlusPoint(centerPoint);
          PointF ptEnd = flagEnd.PlusPoint(centerPoint);

          path.AddLine(centerPoint, ptStart);

          RMAUI2dVector unitX = new RMAUI2dVector(1, 0);

          // The arc starts at the end flag's direction and sweeps WidthAngle. This works only if
          // VectorAngle yields the clockwise screen angle matching GDI+.
          float angle = (float)RMAUI2dVector.VectorAngle(unitX, flagEnd, true);
          path.AddArc(r, RMAUI_Util.RadianToDegree(angle), RMAUI_Util.RadianToDegree(WidthAngle));

          path.AddLine(ptEnd, centerPoint);

          using (System.Drawing.Brush b = new SolidBrush(System.Drawing.Color.FromArgb(75, Enabled ? Color.Blue : SystemColors.GrayText)))
          {
            g.FillPath(b, path);
          }

          DrawFlag(g, Enabled ? Brushes.Magenta : SystemBrushes.GrayText, Enabled? Pens.Magenta : SystemPens.GrayText, kWhichAngle.kStart, ptStart);
          DrawFlag(g, Enabled ? Brushes.Blue : SystemBrushes.GrayText, Enabled ? Pens.Blue : SystemPens.GrayText, kWhichAngle.kEnd, ptEnd);
        }
      }
    }

    /// <summary>
    /// Draws the radial line to the flag and then the triangle. The triangle's position comes from
    /// GetFlagPoints, not from the point passed in.
    /// </summary>
    private void DrawFlag(Graphics g, Brush brush, Pen pen, kWhichAngle iWhichAngle, PointF pointOnCircle)
    {
      g.DrawLine(pen, DrawCenter, pointOnCircle);
      using (GraphicsPath path = GetFlagPoints(iWhichAngle))
      {
        using (Region r = new Region(path))
        {
          g.FillRegion(brush, r);
          g.DrawPath(pen, path);
        }
      }
    }

    /// <summary>
    /// Splits the wedge evenly around the target vector, turning by +WidthAngle/2 for start and
    /// -WidthAngle/2 for end. With the default width of 1.57, each flag sits about 45° either side
    /// of the azimuth.
    /// </summary>
    private void GetFlagVectors(out RMAUI2dVector start, out RMAUI2dVector end)
    {
      RMAUI2dVector target;
      RMAUI2dVector camera;
      GetAzimuthVectors(DrawRectangle, DrawCenter, out target, out camera);

      camera.Unitize();
      start = new RMAUI2dVector(target.x, target.y);

      // Flags are turned after the target is copied, so rotating one does not disturb the other.
      float angle = WidthAngle / 2;

      start.Rotate(angle);

      end = new RMAUI2dVector(target.x, target.y);
      end.Rotate(-angle);

      start.Unitize();

      float scale = DrawRectangle.Width / 2.0F;
      start = start * scale;

      end.Unitize();
      end = end * scale;
    }

    /// <summary>
    /// Returns the flag's screen position on the circle. HitTest, dragging and drawing share it.
    /// </summary>
    private PointF GetFlagPoint(kWhichAngle iWhichAngle)
    {
      RMAUI2dVector start;
      RMAUI2dVector end;
      GetFlagVectors(out start, out end);

      return ((iWhichAngle == kWhichAngle.kEnd) ? end : start).PlusPoint(DrawCenter);
    }

    /// <summary>
    /// The caller owns and must dispose the returned path.
    /// </summary>
    private GraphicsPath GetFlagPoints(kWhichAngle iWhichAngle)
    {
      PointF pt = GetFlagPoint(iWhichAngle);

      return GetFlagPoints(iWhichAngle, pt);
    }

    /// <summary>
    /// Builds a right triangle with one corner on the circle, one FlagSize further out along the
    /// radius, and one FlagSize sideways. kEnd turns -90° and kStart +90°, so the two flags point
    /// in opposite directions.
    /// </summary>
    private GraphicsPath GetFlagPoints(kWhichAngle iWhichAngle, PointF pointOnCircle)
    {
      RMAUI2dVector tangent = RMAUI2dVector.SubtractPoints(pointOnCircle, DrawCenter);
      tangent.Unitize();
      tangent *= FlagSize;

      PointF start = tangent.PlusPoint(pointOnCircle);

      if (iWhichAngle == kWhichAngle.kEnd)
        tangent.Rotate(-Math.PI / 2);
      else
        tangent.Rotate(Math.PI / 2);

      PointF end = tangent.PlusPoint(start);

      PointF[] pts = new PointF[3] { pointOnCircle, start, end };
      GraphicsPath p = new GraphicsPath();
      p.AddLine(pts[0], pts[1]);
      p.AddLine(pts[1], pts[2]);
      p.AddLine(pts[2], pts[0]);

      return p;
    }

    /// <summary>
    /// Tests the start flag first and then the end flag, stopping at the first hit. Where the
    /// triangles overlap, the start flag wins.
    /// </summary>
    private kWhichAngle HitTest(Point ptTest)
    {
      kWhichAngle iRtn = kWhichAngle.kInvalid;
      for (int i = 0;  (i < 2) && (kWhichAngle.kInvalid == iRtn); i++)
      {
        using (GraphicsPath path = GetFlagPoints((kWhichAngle)i))
        {
          if ((path != null) && (path.IsVisible(ptTest)))
            iRtn = (kWhichAngle)i;
        }
      }

      return iRtn;
    }

    private void MouseHandler(object sender, MouseEventArgs e, bool bInvalidate)
    {
      // During a left-button drag the flag chosen at mouse down is used. For other moves a fresh
      // hit test only decides the cursor.
      kWhichAngle iWhichFlag = (MouseButtons.Left == e.Button) ? m_MouseMode : HitTest(e.Location);

      if (iWhichFlag != kWhichAngle.kInvalid)
        Cursor = Cursors.Hand;
      else
        Cursor = DefaultCursor;

      if (MouseButtons.Left == e.Button)
      {
        PointF mousePos = new PointF(e.X, e.Y);
        RMAUI2dVector vecMouse = RMAUI2dVector.SubtractPoints(mousePos, DrawCenter);

        // Points within 4 pixels of the centre are ignored because their direction is unstable.
        if (vecMouse.Length() > 4.0D)
        {
          float fTempAzimuth = Azimuth;
          float fTempWidthAngle = WidthAngle;

          // When a flag is being dragged, the opposite flag stays fixed. The new width is the
          // angle from it to the mouse, and the azimuth is recentred on the new wedge.
          if ((int)m_MouseMode < (int)kWhichAngle.kInvalid)
          {
            vecMouse.Unitize();
            kWhichAngle iOpposite = (kWhichAngle.kStart == m_MouseMode) ? kWhichAngle.kEnd : kWhichAngle.kStart;
            RMAUI2dVector oppositeFlagPoint = RMAUI2dVector.SubtractPoints(GetFlagPoint(iOpposite), DrawCenter);
            oppositeFlagPoint.Unitize();

            double dWhichWay = RMAUI2dVector.VectorAngle(oppositeFlagPoint, vecMouse, (kWhichAngle.kEnd != m_MouseMode));
            // The raw angle is clamped to [0, 2π] before it reaches the setter, which clamps
            // again.
            float fWidthAngle = (float)Math.Max(0.0D, Math.Min(2.0 * Math.PI, dWhichWay));

            WidthAngle = fWidthAngle;

            // Turning the mouse vector back by half the width moves it from the dragged flag to
            // the wedge's middle. The azimuth is then read from that point.
            RMAUI2dVector retVector = RMAUI2dVector.SubtractPoints(mousePos, DrawCenter);
            if (kWhichAngle.kStart == m_MouseMode)
              retVector.Rotate(-(WidthAngle / 2));
            else if (m_MouseMode == kWhichAngle.kEnd)
              retVector.Rotate(WidthAngle / 2);

            mousePos = retVector.PlusPoint(DrawCenter);
          }

          // Atan2(dx, -dy) measures the angle from straight up, clockwise on screen. A point
          // directly right of the centre gives π/2, and -π/2 when UseYAxisAsBase is set.
          float fAzimuth = (float)Math.Atan2(mousePos.X - DrawCenter.X, DrawCenter.Y - mousePos.Y);
          if (UseYAxisAsBase)
            fAzimuth = -fAzimuth;

          fTempAzimuth = fAzimuth;

          // WidthAngle was already assigned above, so it is compared with the value saved before
          // the drag step. Events fire only for values that changed.
          if ((fTempAzimuth != Azimuth) || (fTempWidthAngle != WidthAngle))
          {
            if (fTempAzimuth != Azimuth)
            {
              Azimuth = fTempAzimuth;
              if (AzimuthChanged != null)
                AzimuthChanged(sender, e);
            }

            if (fTempWidthAngle != WidthAngle)
            {
              if (WidthAngleChanged != null)
                WidthAngleChanged(sender, e);
            }

            // The same sender is forwarded to the events, and mouse-move and mouse-up also request
            // a repaint here.
            if (bInvalidate)
              Invalidate();
          }
        }
      }
    }

    /// <summary>
    /// Must run after any change to size, Padding, FlagSize or CirclePadding, because every drawing
    /// and hit-test helper reads the cached results.
    /// </summary>
    private void RecalcLayout()
    {
      Rectangle r = ClientRectangle;
      r.Offset(Padding.Left, Padding.Top);
      r.Width -= (Padding.Left + Padding.Right);
      r.Height -= (Padding.Top + Padding.Bottom);

      // The centre uses integer division, so an odd size rounds down; for example a width of 101
      // gives 50.
      m_Center = new PointF(r.Left + r.Width / 2, r.Top + r.Height / 2);
      m_Radius = Math.Min(r.Width, r.Height) / 2.0F;

      // This is the background grid
      m_Rectangle = new RectangleF(m_Center.X - m_Radius, m_Center.Y - m_Radius, m_Radius * 2.0F, m_Radius * 2.0F);

      // Here is where we inflate our circle to make room for flags/vectors
      m_RectangleCircle = m_Rectangle;
      // Example: a client area of 100×80 with no Padding gives a grid of (10,0,80,80). FlagSize 5
      // shrinks that by 7 to (17,7,66,66), and CirclePadding 3 takes it to (20,10,60,60).
      m_RectangleCircle.Inflate(-(FlagSize + 2), -(FlagSize + 2));

      // Then we can apply padding
      m_RectangleCircle.X += CirclePadding.Left;
      m_RectangleCircle.Width -= (CirclePadding.Left + CirclePadding.Right);
      m_RectangleCircle.Y += CirclePadding.Top;
      m_RectangleCircle.Height -= (CirclePadding.Top + CirclePadding.Bottom);
    }

    private PointF DrawCenter { get { return m_Center; } }

    private RectangleF DrawRectangle { get { return m_RectangleCircle; } }

    private RectangleF BkGrndRectangle { get { return m_Rectangle; } }

    /// <summary>
    /// A new vector on every call pointing up the screen (negative y), so callers can rotate it
    /// freely.
    /// </summary>
    private RMAUI2dVector StartVector { get { return new RMAUI2dVector(0.0D, -1.0D); } }

    /// <summary>
    /// White or red per DrawWhiteHotSpot, and gray when the check is asked for and the control is
    /// disabled. The brushes are shared system brushes and must not be disposed.
    /// </summary>
    private Brush HotspotBrush(bool bCheckEnabled)
    {
      Brush b = DrawWhiteHotSpot ? Brushes.White : Brushes.Red;

      if (bCheckEnabled && !Enabled)
        b = Brushes.Gray;

      return b;
    }

    /// <summary>
    /// Returns a new semi-transparent pen, alpha 64, that the caller must dispose.
    /// </summary>
    private Pen HotspotPen(bool bCheckEnabled)
    {
      System.Drawing.Color c = DrawWhiteHotSpot ? Color.White : Color.Red;

      if (bCheckEnabled && !Enabled)
        c = Color.Gray;

      return new Pen(System.Drawing.Color.FromArgb(64, c));
    }

    /// <summary>
    /// Assigning a buddy detaches the old one's handler, primes the new one with the current
    /// azimuth in degrees, and then subscribes to it.
    /// </summary>
    public System.Windows.Forms.NumericUpDown NumericUpDownAzimuthBuddy
    {
      get { return m_NumericUpDownAzimuthBuddy; }
      set 
      {
        if (m_NumericUpDownAzimuthBuddy != null)
          m_NumericUpDownAzimuthBuddy.ValueChanged -= new System.EventHandler(this.NumericAzimuthBuddy_ValueChanged);

        m_NumericUpDownAzimuthBuddy = value; 

        if (m_NumericUpDownAzimuthBuddy != null)
        {
          // The buddy range is set before its value so an out-of-range value is not rejected. The
          // range is ±180 to match azimuth in degrees.
          RMAUI_Util.InitNumericUpDownControl(m_NumericUpDownAzimuthBuddy, -180.0F, 180.0F, RMAUI_Util.RadianToDegree(Azimuth));
          m_NumericUpDownAzimuthBuddy.ValueChanged += new System.EventHandler(this.NumericAzimuthBuddy_ValueChanged);
        }
      }
    }

    public System.Windows.Forms.NumericUpDown NumericUpDownWidthAngleBuddy
    {
      get { return m_NumericUpDownWidthAngleBuddy; }
      set
      {
        if (m_NumericUpDownWidthAngleBuddy != null)
          m_NumericUpDownWidthAngleBuddy.ValueChanged -= new System.EventHandler(this.NumericWidthAngleBuddy_ValueChanged);

        m_NumericUpDownWidthAngleBuddy = value;

        if (m_NumericUpDownWidthAngleBuddy != null)
        {
          RMAUI_Util.InitNumericUpDownControl(m_NumericUpDownWidthAngleBuddy, -180.0F, 180.0F, RMAUI_Util.RadianToDegree(WidthAngle));
          m_NumericUpDownWidthAngleBuddy.ValueChanged += new System.EventHandler(this.NumericWidthAngleBuddy_ValueChanged);
        }
      }
    }

    //--------------------------------------------------
    private void NumericAzimuthBuddy_ValueChanged(object sender, System.EventArgs e)
    {
      // Skipped while the Azimuth setter is writing to the buddy, so that programmatic updates do
      // not bounce back.
      if (m_bUpdateAzimuthBuddy)
      {
        if (m_NumericUpDownAzimuthBuddy != null)
        {
          // The flag stays cleared until the event and repaint finish, so a handler that sets
          // Azimuth cannot re-enter here.
          m_bUpdateAzimuthBuddy = false;
          Azimuth = RMAUI_Util.DegreeToRadian(decimal.ToSingle(m_NumericUpDownAzimuthBuddy.Value));

          // Buddy edits raise the same event as drags, with empty mouse arguments.
          if (AzimuthChanged != null)
            AzimuthChanged(sender, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));

          Invalidate();
          m_bUpdateAzimuthBuddy = true;
        }
      }
    }


    //--------------------------------------------------
    private void NumericWidthAngleBuddy_ValueChanged(object sender, System.EventArgs e)
    {
      // Works like the azimuth buddy, converting degrees to radians before the WidthAngle setter
      // clamps the value.
      if (m_bUpdateWidthAngleBuddy)
      {
        if (m_NumericUpDownWidthAngleBuddy != null)
        {
          m_bUpdateWidthAngleBuddy = false;
          WidthAngle = RMAUI_Util.DegreeToRadian(decimal.ToSingle(m_NumericUpDownWidthAngleBuddy.Value));

          if (WidthAngleChanged != null)
            WidthAngleChanged(sender, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));

          Invalidate();
          m_bUpdateWidthAngleBuddy = true;
        }
      }
    }
    
    //--------------------------------------------------
    public float Azimuth
    { 
      get { return m_Azimuth; } 
      set 
      {
        // The previous flag is saved and restored instead of being forced true, so a set made from
        // inside a buddy handler leaves that handler's guard in place.
        bool bTemp = m_bUpdateAzimuthBuddy;
        m_bUpdateAzimuthBuddy = false;

        m_Azimuth = value;

        if (m_NumericUpDownAzimuthBuddy != null)
        {
          // An unset azimuth leaves the buddy's value as it was.
          if (m_Azimuth != UnsetValue)
          {
            // Set this first because it might reduce the the value before we get to it
            m_NumericUpDownAzimuthBuddy.Minimum = (decimal)-180;
            m_NumericUpDownAzimuthBuddy.Maximum = (decimal)180;
            // The minimum and maximum are reassigned on each set, so a buddy reconfigured
            // elsewhere is brought back to ±180.
            m_NumericUpDownAzimuthBuddy.Value = RMAUI_Util.ClampDecimal(RMAUI_Util.RadianToDegree(m_Azimuth));
          }
        }

        m_bUpdateAzimuthBuddy = bTemp;

        // Unlike the other setters, Azimuth repaints even when the value is unchanged.
        if (this.Visible)
          Invalidate();
      }
    }

    //--------------------------------------------------
    public float WidthAngle
    {
      get { return m_WidthAngle; }
      set 
      {
        // The sentinel passes through unclamped. Any other value is clamped to [0, 2π]; for
        // example 7 becomes about 6.283 and -1 becomes 0.
        float fNewValue = UnsetValue;

        if (value != UnsetValue)
          fNewValue = Math.Max(0.0F, Math.Min(value, (float)(2.0F * Math.PI)));

        // Unchanged values do nothing, so assigning the current width neither touches the buddy
        // nor repaints.
        if (fNewValue != m_WidthAngle)
        {
          m_WidthAngle = fNewValue;
          bool bTemp = m_bUpdateWidthAngleBuddy;
          m_bUpdateWidthAngleBuddy = false;

          if (m_NumericUpDownWidthAngleBuddy != null)
          {
            if (m_WidthAngle != UnsetValue)
            {
              // The buddy range here is 0–360 degrees, and it replaces whatever range the buddy
              // property set.
              m_NumericUpDownWidthAngleBuddy.Minimum = (decimal)0;
              m_NumericUpDownWidthAngleBuddy.Maximum = (decimal)360;
              m_NumericUpDownWidthAngleBuddy.Value = RMAUI_Util.ClampDecimal(RMAUI_Util.RadianToDegree(m_WidthAngle));
            }
          }

          m_bUpdateWidthAngleBuddy = bTemp;

          if (this.Visible)
            Invalidate();
        }
      }
    }
    
    //--------------------------------------------------
    public float ViewStart
    {
      get { return m_ViewStart; } 
      set 
      {
        // Values above π are wrapped once by -2π and then clamped to [-π, π]. For example 4.0
        // becomes about -2.283, 7.0 becomes about 0.717, and 10 becomes 3.717 and is clamped to π.
        float fNewValue = value;

        if (value != UnsetValue)
        {
          if (fNewValue > System.Math.PI)
            fNewValue -= 2.0F * (float)System.Math.PI;

          fNewValue = (float)Math.Max(-1.0F * Math.PI, Math.Min(Math.PI, fNewValue));
        }

        if (fNewValue != m_ViewStart)
        {
          m_ViewStart = fNewValue; 

          if (this.Visible)
            Invalidate();
        }
      }
    }
    
    //--------------------------------------------------
    public float ViewEnd
    {
      get { return m_ViewEnd; } 
      set 
      {
        // Same wrap-and-clamp as ViewStart.
        float fNewValue = value;

        if (value != UnsetValue)
        {
          if (fNewValue > System.Math.PI)
            fNewValue -= 2.0F * (float)System.Math.PI;

          fNewValue = (float)Math.Max(-1.0F * Math.PI, Math.Min(Math.PI, fNewValue));
        }

        if (fNewValue != m_ViewEnd)
        {
          m_ViewEnd = fNewValue; 

          if (this.Visible)
            Invalidate();
        }
      }
    }
    
    //--------------------------------------------------
    public bool UseYAxisAsBase 
    { 
      get { return m_bUseYAxisAsBase; } 
      set 
      { 
        // Changing the base flips the rotation sign used for the azimuth and the cone. Refresh
        // repaints at once rather than queuing an invalidate.
        if (value != m_bUseYAxisAsBase)
        {
          m_bUseYAxisAsBase = value; 

          if (this.Visible)
            Refresh();
        }
      }
    }
    
    //--------------------------------------------------
    public bool DrawWhiteHotSpot 
    { 
      get { return m_bDrawWhiteHotSpot; } 
      set 
      {
        if (value != m_bDrawWhiteHotSpot)
        {
          m_bDrawWhiteHotSpot = value; 

          if (this.Visible)
            Refresh();
        }
      }
    }
    
    //--------------------------------------------------
    public bool DrawArrow 
    { 
      get { return m_bDrawArrow; } 
      set 
      {
        if (value != m_bDrawArrow)
        {
          m_bDrawArrow = value; 

          if (this.Visible)
            Refresh();
        }
      }
    }
    
    //--------------------------------------------------
    public bool DrawGrid 
    { 
      get { return m_bDrawGrid; } 
      set 
      {
        if (value != m_bDrawGrid)
        {
          m_bDrawGrid = value; 

          if (this.Visible)
            Refresh();
        }
      }
    }

    //--------------------------------------------------
    public int FlagSize
    {
      get { return m_FlagSize; } 
      set 
      {
        // Sizes below 5 are raised to 5. Layout is recomputed even while hidden, because the flag
        // size shrinks the circle rectangle.
        int iNewValue = Math.Max(5, value);

        if (m_FlagSize != iNewValue)
        {
          m_FlagSize = iNewValue;
          RecalcLayout();

          if (this.Visible)
            Invalidate();
        }
      }
    }

    //--------------------------------------------------
    public Padding CirclePadding
    {
      get { return m_CirclePadding; } 
      set 
      {
        // Padding has value equality, so only a real change triggers work. Layout is recomputed
        // only while visible, so a hidden control keeps its old circle rectangle until the next
        // resize or FlagSize change.
        if (value != m_CirclePadding)
        {
          m_CirclePadding = value;

          if (this.Visible)
          {
            RecalcLayout();
            Refresh();
          }
        }
      }
    }
    
    //--------------------------------------------------
    public float HotSpotRadius
    {
      get
      {
        // Larger when an arrowhead is drawn, because the arrow's size is derived from this radius.
        return DrawArrow ? 6.0F : 4.0F;
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Managed components are released only on an explicit Dispose, not when called from a
      // finalizer.
      if( disposing )
      {
				if (components != null) 
				{
					components.Dispose();
				}
      }
      base.Dispose( disposing );
    }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
		}
		#endregion
  }
  #endregion
}
