/*
 * Lets the user place a bitmap relative to a scene rectangle, which is the client area shrunk by a
 * third on every side. The image rectangle is derived from the scene through the offsets and
 * scales held in a Data object. RecalcLayout recomputes both rectangles, has Data rebuild a
 * display bitmap sized to the image rectangle, and works out which part of it lies inside the
 * scene. OnPaint then draws the frame, the scene, the optional tiling lines, that clipped part and
 * the image outline. Dragging an edge, corner or the interior changes offsets and scales against a
 * snapshot taken on mouse down, and ImageDragging is raised on every move and once more on
 * release.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  public class RMAUIBackgroundImageUserControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Holds the live placement and owns the display bitmap; every offset and scale property reads
    /// and writes it directly.
    /// </summary>
    protected RMAUIBackgroundImageUserControl.Data m_Data = new Data();
    protected System.Drawing.RectangleF m_rScene = System.Drawing.RectangleF.Empty;
    protected System.Drawing.RectangleF m_rImage = System.Drawing.RectangleF.Empty;

    protected System.Drawing.RectangleF m_rDrawDestination = System.Drawing.RectangleF.Empty;
    protected System.Drawing.Rectangle m_rDrawImageSource = System.Drawing.Rectangle.Empty;

    /// <summary>
    /// The values are sums of WhatToDrag bits: Left 10 = X+Width, Right 8 = Width, Top 20 =
    /// Y+Height, Bottom 16 = Height, TopLeft 30 = all four, BottomLeft 26 = X+Width+Height,
    /// TopRight 28 = Y+Width+Height, BottomRight 24 = Width+Height, ClientArea 6 = X+Y, and Invalid
    /// 0 changes nothing.
    /// </summary>
    protected enum HitTestResult
    {
      Invalid = 0, Top = 20, Bottom = 16, Right = 8, Left = 10,
      TopLeft = 30, BottomLeft = 26, TopRight = 28, BottomRight = 24,
      ClientArea = 6,
    }

    private bool m_bTileImage;

    public RMAUIBackgroundImageUserControl()
    {
      // UserPaint with AllPaintingInWmPaint leaves all drawing to OnPaint, ResizeRedraw repaints
      // on every resize, and double buffering draws off screen before copying.
      this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint
        | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
        System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
      this.BackColor = System.Drawing.SystemColors.Control;

      //This call is required by the Windows.Forms Designer.
      InitializeComponent();

      this.DoubleBuffered = true;
      // Computes the scene from the initial client size without refreshing, since the control is
      // not shown yet.
      RecalcLayout(false);

      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    #region override base class behavior

    //UserControl overrides dispose to clean up the component list.
    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null )
      {
        components.Dispose();
        if (m_Data != null)
        {
          m_Data.Dispose();
          m_Data = null;
        }
        if (m_OnMouseDownData != null)
        {
          m_OnMouseDownData.Dispose();
          m_OnMouseDownData = null;
        }
      }

      base.Dispose( disposing );
    }
    #endregion // #region override base class behavior

    #region drawing
    protected override void OnPaint(PaintEventArgs e)
    {
      System.Drawing.Graphics graphicsGC = e.Graphics;

      System.Drawing.Rectangle rectClient = this.ClientRectangle;
      // DrawRectangle covers width+1 by height+1 pixels, so shrinking by one keeps the frame
      // inside the client area.
      rectClient.Width--;
      rectClient.Height--;

      graphicsGC.DrawRectangle(this.Enabled ? System.Drawing.SystemPens.WindowText : System.Drawing.SystemPens.GrayText, rectClient);

      graphicsGC.FillRectangle(this.Enabled ? SystemBrushes.ControlDark : System.Drawing.SystemBrushes.GrayText, SceneRectangle);
      graphicsGC.DrawRectangle(this.Enabled ? System.Drawing.SystemPens.WindowText : System.Drawing.SystemPens.GrayText,
        SceneRectangle.X, SceneRectangle.Y, SceneRectangle.Width, SceneRectangle.Height);

      // With the default placement the two rectangles are equal, so the translucent red fill
      // (alpha 64) only appears once the image has been moved or scaled.
      if (!SceneRectangle.Equals(ImageRectangle))
      {
        using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(64, this.Enabled ? System.Drawing.Color.Red : System.Drawing.SystemColors.GrayText)))
        {
          graphicsGC.FillRectangle(brush, ImageRectangle);
        }
      }
      // No bitmap is drawn while disabled, or when the image lies entirely outside the scene.
      if (this.Enabled && (m_Data.DisplayBitmap != null) && (m_rDrawDestination.Width > 0f) && (m_rDrawDestination.Height > 0f))
      {
        System.Drawing.RectangleF rDest = m_rDrawDestination;
        System.Drawing.Rectangle rSrc = m_rDrawImageSource;
        // RecalcLayout gives the source and destination the same size, so this copies pixels
        // without further scaling.
        graphicsGC.DrawImage(m_Data.DisplayBitmap, rDest, rSrc, System.Drawing.GraphicsUnit.Pixel);
      }
      // Dotted lines repeat the image's edges outward to the client bounds. For example, with
      // image top 50, height 30 and client top 0, lines are drawn at 50 and 20, and the loop stops
      // at -10; the size > 0 checks keep the loops from running forever.
      if (TileImage)
      {
        using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(128, this.Enabled ? System.Drawing.Color.Red : System.Drawing.SystemColors.GrayText), 1.0f))
        {
          pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

          float left = this.ClientRectangle.Left;
          float right = this.ClientRectangle.Right;

          for (float y = ImageRectangle.Top; ImageRectangle.Height > 0f && y > this.ClientRectangle.Top; y -= ImageRectangle.Height)
            graphicsGC.DrawLine(pen, left, y, right, y);

          for (float y = ImageRectangle.Bottom; ImageRectangle.Height > 0f && y < this.ClientRectangle.Bottom; y += ImageRectangle.Height)
            graphicsGC.DrawLine(pen, left, y, right, y);

          float top = this.ClientRectangle.Top;
          float bottom = this.ClientRectangle.Bottom;
          for (float x = ImageRectangle.Left; ImageRectangle.Width > 0f && x > this.ClientRectangle.Left; x -= ImageRectangle.Width)
            graphicsGC.DrawLine(pen, x, top, x, bottom);

          for (float x = ImageRectangle.Right; ImageRectangle.Width > 0f && x < this.ClientRectangle.Right; x += ImageRectangle.Width)
            graphicsGC.DrawLine(pen, x, top, x, bottom);
        }
      }
      // The outline is drawn last so it stays on top of the bitmap and tiling lines.
      graphicsGC.DrawRectangle(this.Enabled ? System.Drawing.Pens.Red : System.Drawing.SystemPens.GrayText, ImageRectangle.X, ImageRectangle.Y, ImageRectangle.Width, ImageRectangle.Height);
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
      // Base runs first so ClientRectangle already has the new size when the layout is recomputed.
      base.OnSizeChanged(e);
      RecalcLayout(false);
      m_Data.RecalcDisplayImage(m_rImage);
      this.Refresh();
    }
    #endregion drawing

    #region Hit Detection and dragging
    protected enum WhatToDrag
    {
      X = 2,
      Y = 4,
      Width = 8,
      Height = 16,
    }

    /// <summary>
    /// done_dragging is false for each move and true on release; new_value is the live m_Data, and
    /// old_value is the snapshot from mouse down.
    /// </summary>
    public delegate void ImageDraggingEvent(RMAUIBackgroundImageUserControl sender, bool done_dragging,  RMAUIBackgroundImageUserControl.Data new_value, RMAUIBackgroundImageUserControl.Data old_value);
    public RMAUIBackgroundImageUserControl.ImageDraggingEvent ImageDragging;

    private RMAUIBackgroundImageUserControl.Data m_OnMouseDownData;
    /// <summary>
    /// A point within 3 pixels on either side of an image edge counts as being on that edge.
    /// </summary>
    private const float HitTestTol = 3.0f;
    private System.Drawing.PointF m_ptOnMouseDown = System.Drawing.PointF.Empty;
    private RMAUIBackgroundImageUserControl.HitTestResult m_ImageDraggingMode = RMAUIBackgroundImageUserControl.HitTestResult.Invalid;
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Button == System.Windows.Forms.MouseButtons.Left)
      {
        // The mode is stored even when it is Invalid, and a snapshot is taken only for a real hit.
        m_ImageDraggingMode = HitTest(e.Location);
        if (m_ImageDraggingMode != RMAUIBackgroundImageUserControl.HitTestResult.Invalid)
        {
          if (m_OnMouseDownData != null)
            m_OnMouseDownData.Dispose();
          m_OnMouseDownData = new RMAUIBackgroundImageUserControl.Data(m_Data); //we want to keep a copy of the scale and position at the time we started dragging
          m_ptOnMouseDown = (System.Drawing.PointF)e.Location;
        }
      }
    }

    /// <summary>
    /// Only runs when the image overlaps the client area. The band between the rectangle inflated
    /// by the tolerance and the one deflated by it is the edge zone, and the left and right columns
    /// are tested first so corners win. For example, with image (100,100,50,40) the inner rectangle
    /// is (103,103,44,34): point (99,120) gives Left, (125,101) gives Top, and (125,120) gives
    /// ClientArea.
    /// </summary>
    protected RMAUIBackgroundImageUserControl.HitTestResult HitTest(System.Drawing.Point pt)
    {
      System.Drawing.RectangleF rControlRect = new System.Drawing.RectangleF(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
      if (rControlRect.IntersectsWith(ImageRectangle))
      {
        System.Drawing.RectangleF rOuterLines = ImageRectangle; rOuterLines.Inflate(HitTestTol, HitTestTol);
        System.Drawing.RectangleF rInnerLines = ImageRectangle; rInnerLines.Inflate(-HitTestTol, -HitTestTol);

        if (rOuterLines.Contains(pt) && (!rInnerLines.Contains(pt)))
        {
          if ((pt.X >= rOuterLines.X) && (pt.X <= rInnerLines.X))
          {
            if ((pt.Y <= rInnerLines.Y))
              return RMAUIBackgroundImageUserControl.HitTestResult.TopLeft;
            if ((pt.Y >= rInnerLines.Bottom))
              return RMAUIBackgroundImageUserControl.HitTestResult.BottomLeft;
            return RMAUIBackgroundImageUserControl.HitTestResult.Left;
          }

          if ((pt.X <= rOuterLines.Right && (pt.X >= rInnerLines.Right)))
          {
            if ((pt.Y <= rInnerLines.Y))
              return RMAUIBackgroundImageUserControl.HitTestResult.TopRight;
            if ((pt.Y >= rInnerLines.Bottom))
              return RMAUIBackgroundImageUserControl.HitTestResult.BottomRight;
            return RMAUIBackgroundImageUserControl.HitTestResult.Right;
          }

          if ((pt.Y <= rInnerLines.Y))
            return RMAUIBackgroundImageUserControl.HitTestResult.Top;
          // Any point left in the band that is not in a side column or above the inner top must be
          // in the bottom strip.
          return RMAUIBackgroundImageUserControl.HitTestResult.Bottom;
        }
        if (rInnerLines.Contains(pt))
          return RMAUIBackgroundImageUserControl.HitTestResult.ClientArea;
      }
      return RMAUIBackgroundImageUserControl.HitTestResult.Invalid;
    }

    protected System.Windows.Forms.Cursor CursorFromHitTest(HitTestResult hit_test)
    {
      switch(hit_test)
      {
        case RMAUIBackgroundImageUserControl.HitTestResult.TopLeft:
        case RMAUIBackgroundImageUserControl.HitTestResult.BottomRight: return System.Windows.Forms.Cursors.SizeNWSE;
        case RMAUIBackgroundImageUserControl.HitTestResult.TopRight:
        case RMAUIBackgroundImageUserControl.HitTestResult.BottomLeft: return System.Windows.Forms.Cursors.SizeNESW;
        case RMAUIBackgroundImageUserControl.HitTestResult.Top:
        case RMAUIBackgroundImageUserControl.HitTestResult.Bottom: return this.Cursor = System.Windows.Forms.Cursors.SizeNS;
        case RMAUIBackgroundImageUserControl.HitTestResult.Left:
        case RMAUIBackgroundImageUserControl.HitTestResult.Right: return System.Windows.Forms.Cursors.SizeWE;
        case RMAUIBackgroundImageUserControl.HitTestResult.ClientArea: return System.Windows.Forms.Cursors.SizeAll;
      }
      return this.DefaultCursor;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // The mode is not reset on release, but the snapshot is, so after mouse up the hover branch
      // runs again.
      if (m_OnMouseDownData != null && (m_ImageDraggingMode != RMAUIBackgroundImageUserControl.HitTestResult.Invalid))
      {
        // Offsets are measured in scene widths; with a scene width of 100, dragging 25 pixels
        // right adds 0.25 to XOffset.
        bool left = ((int)RMAUIBackgroundImageUserControl.WhatToDrag.X & (int)m_ImageDraggingMode) != 0;
        if (left)
        {
          this.XOffset = m_OnMouseDownData.XOffset + (e.X - m_ptOnMouseDown.X) / SceneRectangle.Width;
        }
        bool top = ((int)RMAUIBackgroundImageUserControl.WhatToDrag.Y & (int)m_ImageDraggingMode) != 0;
        if (top)
        {
          this.YOffset = m_OnMouseDownData.YOffset + (e.Y - m_ptOnMouseDown.Y) / SceneRectangle.Height;
        }
        if (((int)RMAUIBackgroundImageUserControl.WhatToDrag.Width & (int)m_ImageDraggingMode) != 0)
        {
          // On left-side hits the pointer delta is negated, so moving the left edge outward to the
          // left grows the scale.
          this.XScale = m_OnMouseDownData.XScale + ((left ? m_ptOnMouseDown.X - e.X : e.X - m_ptOnMouseDown.X) / SceneRectangle.Width);
        }
        if (((int)RMAUIBackgroundImageUserControl.WhatToDrag.Height & (int)m_ImageDraggingMode) != 0)
        {
          this.YScale = m_OnMouseDownData.YScale + ((top ? m_ptOnMouseDown.Y - e.Y: e.Y - m_ptOnMouseDown.Y) / SceneRectangle.Height);
          // This overrides the YOffset set above so the opposite edge stays put. Layout puts the
          // image bottom at sceneBottom + H·YOffset·YScale, so a top drag keeps YOffset·YScale
          // constant. A bottom drag keeps YScale·(1 − YOffset), and with it the top, constant.
          this.YOffset = top ? (m_OnMouseDownData.YOffset * m_OnMouseDownData.YScale / this.YScale)
                             : (1f + m_OnMouseDownData.YScale * (m_OnMouseDownData.YOffset - 1f) / this.YScale);
        }

        if (ImageDragging != null)
          ImageDragging(this, false, m_Data, m_OnMouseDownData);
      }
      else
      {
        this.Cursor = this.CursorFromHitTest(HitTest(e.Location));
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Button == System.Windows.Forms.MouseButtons.Left)
      {
        // The final event still reports the snapshot as old_value, so a listener can undo or
        // record the whole drag.
        if (m_OnMouseDownData != null && ImageDragging != null)
          ImageDragging(this, true, m_Data, m_OnMouseDownData);

        if (m_OnMouseDownData != null)
        {
          // Disposing the snapshot only drops its reference to the shared source bitmap and frees
          // its own display bitmap.
          m_OnMouseDownData.Dispose();
          m_OnMouseDownData = null;
        }
      }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      // Leaving the control ends a drag by discarding the snapshot, without the done_dragging=true
      // call.
      if (m_OnMouseDownData != null)
      {
        m_OnMouseDownData.Dispose();
        m_OnMouseDownData = null;
      }
    }
    #endregion Hit Detection and dragging

    #region layout
    /// <summary>
    /// For example, a 301x301 client becomes 300x300 and is inflated by -100, giving the scene
    /// (100,100,100,100). With XScale 2 and XOffset 0.25 the image width is 200 and its X is
    /// 100+100·0.5 = 150; with YScale 1 and YOffset 0 its Y is 200-100 = 100.
    /// </summary>
    public void RecalcLayout(bool bRefresh)
    {
      m_rDrawDestination = System.Drawing.RectangleF.Empty;
      m_rDrawImageSource = System.Drawing.Rectangle.Empty;

      m_rScene = this.ClientRectangle;
      m_rScene.Width--;
      m_rScene.Height--;
      m_rScene.Inflate( - ( m_rScene.Width / 3), -(m_rScene.Height / 3));
      m_rImage = m_rScene;

      // With the default placement the transform is skipped and the image rectangle equals the
      // scene.
      if ((this.XOffset != 0f) || (this.YOffset != 0f) || (this.XScale != 1f) || (this.YScale != 1f))
      {
        m_rImage.Width *= this.XScale;
        m_rImage.Height *= this.YScale;
        m_rImage.X += (m_rScene.Width * (m_Data.XOffset * m_Data.XScale));
        m_rImage.Y = m_rScene.Bottom - (m_rScene.Height * (m_Data.YScale)) + (m_rScene.Height * (m_Data.YOffset * m_Data.YScale));
      }

      m_Data.RecalcDisplayImage(m_rImage);

      if (m_Data.DisplayBitmap != null)
      {
        // Only the part of the image inside the scene is drawn, so the destination is their
        // intersection.
        m_rDrawDestination = this.SceneRectangle;
        m_rDrawDestination.Intersect(ImageRectangle);
        if (m_rDrawDestination.Width > 0 && m_rDrawDestination.Height > 0)
        {
          float width = m_Data.DisplayBitmap.Width;
          float height = m_Data.DisplayBitmap.Height;
          // A negative XOffset crops that fraction of the bitmap width from the left (width 200
          // and XOffset -0.25 give source X 50). For Y, a negative YOffset takes the bottom rows,
          // otherwise it takes rows from the distance between the image top and the destination
          // top.
          m_rDrawImageSource = new System.Drawing.Rectangle((this.m_Data.XOffset < 0) ? (int)(width * -m_Data.XOffset) : 0,
                                                            (m_Data.YOffset < 0) ? (int)(height - m_rDrawDestination.Height) : (int)(m_rDrawDestination.Top - this.ImageRectangle.Top),
                                                            (int)m_rDrawDestination.Width, (int)m_rDrawDestination.Height);
        }
      }

      if (bRefresh && this.Visible)
        this.Refresh();
    }
    #endregion layout

    #region properties

    public float XOffset
    {
      get { return m_Data.XOffset; }
      set
      {
        // Unchanged values return early, so the display bitmap is not rebuilt needlessly.
        if (m_Data.XOffset != value)
        {
          m_Data.XOffset = value;
          RecalcLayout(true);
        }
      }
    }

    public float YOffset
    {
      get { return m_Data.YOffset; }
      set
      {
        if (m_Data.YOffset != value)
        {
          m_Data.YOffset = value;
          RecalcLayout(true);
        }
      }
    }

    public float XScale
    {
      get { return m_Data.XScale; }
      set
      {
        if (m_Data.XScale != value)
        {
          m_Data.XScale = value;
          RecalcLayout(true);
        }
      }
    }

    public float YScale
    {
      get { return m_Data.YScale; }
      set
      {
        if (m_Data.YScale != value)
        {
          m_Data.YScale = value;
          RecalcLayout(true);
        }
      }
    }

    public System.Drawing.RectangleF SceneRectangle { get { return m_rScene; } }
    public System.Drawing.RectangleF ImageRectangle { get { return m_rImage; } }
    /// <summary>
    /// Setting a bitmap discards the old display bitmap in Data, and RecalcLayout then rebuilds it
    /// at the current image size.
    /// </summary>
    public System.Drawing.Bitmap BitmapToPlace
    {
      get { return m_Data.BitmapToPlace; }
      set
      {
        m_Data.BitmapToPlace = value;
        RecalcLayout(false);
        if ((this.Handle != System.IntPtr.Zero) && this.Visible)
        {
          this.Refresh();
        }
      }
    }

    /// <summary>
    /// Only painting depends on this flag, so a refresh is enough and no layout is recomputed.
    /// </summary>
    public bool TileImage
    {
      get { return m_bTileImage; }
      set
      {
        if (m_bTileImage != value)
        {
          m_bTileImage = value;
          if (this.Visible)
          {
            this.Refresh();
          }
        }
      }
    }
    #endregion properties

    #region Component Designer generated code
    private System.ComponentModel.IContainer components;

    // NOTE: The following procedure is required by the Component Designer
    // It can be modified using the Component Designer.  
    // Do not modify it using the code editor.
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }
    #endregion Component Designer generated code

    /// <summary>
    /// Holds the placement (offsets and scales) and two bitmaps: the source, which it only
    /// references, and the resized display bitmap, which it creates and disposes.
    /// </summary>
    public class Data : IDisposable
    {
      /// <summary>
      /// Setting a scale of zero or less stores 0.001, so dragging cannot give the image a zero or
      /// flipped size.
      /// </summary>
      const float MinScale = 0.001f;
      float m_XOffset = 0f;
      float m_YOffset = 0f;
      float m_XScale = 1f;
      float m_YScale = 1f;
      System.Drawing.Bitmap m_SourceBitmap;
      System.Drawing.Bitmap m_DisplayBitmap;

      public Data() { }
      public Data(RMAUIBackgroundImageUserControl.Data other) { this.CopyFrom(other); }

      public void Dispose()
      {
        m_SourceBitmap = null;
        if (m_DisplayBitmap != null)
          m_DisplayBitmap.Dispose();
        m_DisplayBitmap = null;
      }

      public void CopyFrom(RMAUIBackgroundImageUserControl.Data other)
      {
        // A null or self copy is ignored; the display bitmap is dropped instead of shared, so each
        // Data disposes only the bitmap it made.
        if ((other != null) && (!object.ReferenceEquals(this, other)))
        {
          this.m_XOffset = other.m_XOffset;
          this.m_YOffset = other.m_YOffset;
          this.m_XScale = other.m_XScale;
          this.m_YScale = other.m_YScale;
          this.m_SourceBitmap = other.m_SourceBitmap;
          if (m_DisplayBitmap != null)
            m_DisplayBitmap.Dispose();
          m_DisplayBitmap = null;
        }
      }

      public float XOffset
      {
        get { return m_XOffset; }
        set { m_XOffset = value; }
      }
      public float YOffset
      {
        get { return m_YOffset; }
        set { m_YOffset = value; }
      }
      public float XScale
      {
        get { return m_XScale; } // 1 = full scene width, < 1 ... smaller , > 1 .. bigger
        set { m_XScale = System.Math.Max(MinScale, value); }
      }
      public float YScale
      {
        get { return m_YScale; }// 1 = full scene heigth, < 1 ... smaller , > 1 .. bigger
        set { m_YScale = System.Math.Max(MinScale, value); }
      }
      public System.Drawing.Bitmap BitmapToPlace
      {
        get { return m_SourceBitmap; }
        set
        {
          if (m_DisplayBitmap != null)
            m_DisplayBitmap.Dispose();
          m_DisplayBitmap = null;
          m_SourceBitmap = value;
        }
      }
      public System.Drawing.Bitmap DisplayBitmap
      {
        get { return m_DisplayBitmap; }
      }
      /// <summary>
      /// Redraws the whole source into a new premultiplied ARGB bitmap of r's size truncated to
      /// integers, using upper-left, upper-right and lower-left corner points. A width of 0.5
      /// passes IsEmpty but truncates to 0, so the Bitmap constructor throws, and the catch leaves
      /// DisplayBitmap null.
      /// </summary>
      public void RecalcDisplayImage(System.Drawing.RectangleF r)
      {
        try
        {
          if (m_DisplayBitmap != null)
            m_DisplayBitmap.Dispose();
          m_DisplayBitmap = null;
        
          if (BitmapToPlace != null && (!r.IsEmpty))
          {
            System.Drawing.Bitmap display = new System.Drawing.Bitmap((int)r.Width, (int)r.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Point[] destination = new Point[3];
            destination[0] = System.Drawing.Point.Empty;
            destination[1] = System.Drawing.Point.Empty; destination[1].X = display.Width;
            destination[2] = System.Drawing.Point.Empty; destination[2].Y = display.Height;
            using (System.Drawing.Graphics gx = System.Drawing.Graphics.FromImage(display))
            {
              gx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
              gx.DrawImage(this.BitmapToPlace, destination);
            }
            m_DisplayBitmap = display;
          }
        }
        catch { }
      }
    }
  }
}
