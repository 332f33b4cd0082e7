/*
 * Shows a scene rectangle fixed in the middle third of MainCanvas and an image rectangle whose
 * size and position come from XScale, YScale, XOffset and YOffset, and lets the user move or
 * resize the image rectangle with the left mouse button. A change to any of those four values or
 * to ShowGrid runs RecalcLayout and then raises a bubbling routed event with the old and new
 * value; a size change also runs RecalcLayout. RecalcLayout rebuilds both polygons, the image
 * placement and the optional grid lines. Mouse down hit-tests the image rectangle to pick a
 * DragMode, snapshots the four values and captures the mouse; each move recomputes them from that
 * snapshot with layout suppressed, and mouse up applies a last step and releases capture.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using MouseEventHandler=System.Windows.Input.MouseEventHandler;

using Point=System.Windows.Point;

using Cursors=System.Windows.Input.Cursors;

namespace Flamingo.Windows.UserControls
{
  public partial class Planar
  {
    /// <summary>
    /// Corners of the scene rectangle in MainCanvas coordinates, in the order RecalcLayout writes
    /// them: top-left, bottom-left, bottom-right, top-right, so indexes 0 and 2 are opposite
    /// corners. The 50 by 50 square is only the value before the first RecalcLayout.
    /// </summary>
    protected static DependencyProperty ScenePolygonPointCollectionProperty =
      DependencyProperty.Register("ScenePolygonPointCollection",
        typeof(PointCollection), typeof(Planar),
        new FrameworkPropertyMetadata(new PointCollection
        {
          new Point(0, 0),
          new Point(50, 0),
          new Point(50, 50),
          new Point(0, 50)
        }, FrameworkPropertyMetadataOptions.
          BindsTwoWayByDefault));

    protected PointCollection ScenePolygonPointCollection
    {
      get { return (PointCollection)GetValue(ScenePolygonPointCollectionProperty); }
      set { SetValue(ScenePolygonPointCollectionProperty, value); }
    }

    /// <summary>
    /// Corners of the image rectangle, in the same order as the scene polygon; HitTest reads them
    /// back through PointCollectionToRect, so dragging depends on that order.
    /// </summary>
    protected static DependencyProperty ImagePolygonPointCollectionProperty =
      DependencyProperty.Register("ImagePolygonPointCollection",
        typeof(PointCollection), typeof(Planar),
        new FrameworkPropertyMetadata(new PointCollection
        {
          new Point(0, 0),
          new Point(50, 0),
          new Point(50, 50),
          new Point(0, 50)
        }, FrameworkPropertyMetadataOptions.
          BindsTwoWayByDefault));

    protected PointCollection ImagePolygonPointCollection
    {
      get { return (PointCollection)GetValue(ImagePolygonPointCollectionProperty); }
      set { SetValue(ImagePolygonPointCollectionProperty, value); }
    }

    protected static DependencyProperty ScenePolygonStrokeColorProperty =
      DependencyProperty.Register("ScenePolygonStrokeColor",
                                  typeof(Color), typeof(Planar),
        new FrameworkPropertyMetadata(SceneRectangleEdgeColor,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected Color ScenePolygonStrokeColor
    {
      get { return (Color)GetValue(ScenePolygonStrokeColorProperty); }
      set { SetValue(ScenePolygonStrokeColorProperty, value); }
    }

    protected static DependencyProperty ScenePolygonFillColorProperty =
      DependencyProperty.Register("ScenePolygonFillColor",
                                  typeof(Color), typeof(Planar),
        new FrameworkPropertyMetadata(SceneRectangleFillColor,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected Color ScenePolygonFillColor
    {
      get { return (Color)GetValue(ScenePolygonFillColorProperty); }
      set { SetValue(ScenePolygonFillColorProperty, value); }
    }

    /// <summary>
    /// SetPolygonColors never touches the two background colors, so they keep these defaults when
    /// the control is disabled.
    /// </summary>
    protected static DependencyProperty BackgroundPolygonStrokeColorProperty =
      DependencyProperty.Register("BackgroundPolygonStrokeColor",
        typeof(Color), typeof(Planar),
        new FrameworkPropertyMetadata(BackgroundRectangleEdgeColor,
          FrameworkPropertyMetadataOptions.
            BindsTwoWayByDefault));

    protected Color BackgroundPolygonStrokeColor
    {
      get { return (Color)GetValue(BackgroundPolygonStrokeColorProperty); }
      set { SetValue(BackgroundPolygonStrokeColorProperty, value); }
    }

    protected static DependencyProperty BackgroundPolygonFillColorProperty =
      DependencyProperty.Register("BackgroundPolygonFillColor",
                                  typeof(Color), typeof(Planar),
        new FrameworkPropertyMetadata(BackgroundRectangleFillColor,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected Color BackgroundPolygonFillColor
    {
      get { return (Color)GetValue(BackgroundPolygonFillColorProperty); }
      set { SetValue(BackgroundPolygonFillColorProperty, value); }
    }

    protected static DependencyProperty ImagePolygonStrokeColorProperty =
      DependencyProperty.Register("ImagePolygonStrokeColor",
                                  typeof(Color), typeof(Planar),
        new FrameworkPropertyMetadata(ImageRectangleEdgeColor,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected Color ImagePolygonStrokeColor
    {
      get { return (Color)GetValue(ImagePolygonStrokeColorProperty); }
      set { SetValue(ImagePolygonStrokeColorProperty, value); }
    }

    protected static DependencyProperty ImagePolygonFillColorProperty =
      DependencyProperty.Register("ImagePolygonFillColor",
                                  typeof(Color), typeof(Planar),
        new FrameworkPropertyMetadata(ImageRectangleFillColor,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected Color ImagePolygonFillColor
    {
      get { return (Color)GetValue(ImagePolygonFillColorProperty); }
      set { SetValue(ImagePolygonFillColorProperty, value); }
    }

    /// <summary>
    /// Width of MainCanvas as of the last RecalcLayout; TrackDrag clamps the pointer to it and the
    /// vertical grid loops stop at it.
    /// </summary>
    protected static DependencyProperty RightEdgeProperty =
      DependencyProperty.Register("RightEdge", typeof(double), typeof(Planar),
        new FrameworkPropertyMetadata((double)100,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected double RightEdge
    {
      get { return (double)GetValue(RightEdgeProperty); }
      set { SetValue(RightEdgeProperty, value); }
    }

    /// <summary>
    /// Height of MainCanvas as of the last RecalcLayout, used like RightEdge on the vertical axis.
    /// </summary>
    protected static DependencyProperty BottomEdgeProperty =
      DependencyProperty.Register("BottomEdge", typeof(double), typeof(Planar),
        new FrameworkPropertyMetadata((double)100,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected double BottomEdge
    {
      get { return (double)GetValue(BottomEdgeProperty); }
      set { SetValue(BottomEdgeProperty, value); }
    }

    /// <summary>
    /// RecalcLayout sets this to the image polygon's top-left corner plus 1 px on each axis.
    /// </summary>
    protected static DependencyProperty ImageMarginProperty =
      DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(Planar),
        new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0),
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected Thickness ImageMargin
    {
      get { return (Thickness)GetValue(ImageMarginProperty); }
      set { SetValue(ImageMarginProperty, value); }
    }

    protected static DependencyProperty ImageWidthProperty =
      DependencyProperty.Register("ImageWidth", typeof(double), typeof(Planar),
        new FrameworkPropertyMetadata((double)50,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Both accessors clamp at zero because RecalcLayout passes the image width minus 2, which is
    /// negative for an image under 2 px wide; reads through this wrapper are nonnegative whatever
    /// value is stored.
    /// </summary>
    protected double ImageWidth
    {
      get { return Math.Max(0, (double)GetValue(ImageWidthProperty)); }
      set { SetValue(ImageWidthProperty, Math.Max(0, value)); }
    }

    protected static DependencyProperty ImageHeightProperty =
      DependencyProperty.Register("ImageHeight", typeof(double), typeof(Planar),
        new FrameworkPropertyMetadata((double)50,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected double ImageHeight
    {
      get { return Math.Max(0, (double)GetValue(ImageHeightProperty)); }
      set { SetValue(ImageHeightProperty, Math.Max(0, value)); }
    }

    /// <summary>
    /// Cursor for the image area; CalculateCursor rewrites it on every mouse move while no drag is
    /// running.
    /// </summary>
    protected static DependencyProperty ImagePolygonCursorProperty =
      DependencyProperty.Register("ImagePolygonCursor", typeof(Cursor),
                                  typeof(Planar),
        new FrameworkPropertyMetadata(Cursors.SizeAll,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    protected Cursor ImagePolygonCursor
    {
      get { return (Cursor)GetValue(ImagePolygonCursorProperty); }
      set { SetValue(ImagePolygonCursorProperty, value); }
    }

    /// <summary>
    /// Changing the source raises ImageSourceChanged but, unlike the scale, offset and grid
    /// properties, does not run RecalcLayout.
    /// </summary>
    public static DependencyProperty ImageSourceProperty =
      DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(Planar),
        new FrameworkPropertyMetadata(null,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
          OnImageSourceChanged));

    /// <summary>
    /// Each static callback unwraps the untyped old and new values and forwards them to the
    /// instance handler of the same name; a sender that is not a Planar is ignored.
    /// </summary>
    private static void OnImageSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var o = sender as Planar;
      if (null == o)
        return;

      var oldValue = (ImageSource)e.OldValue;
      var newValue = (ImageSource)e.NewValue;
      o.OnImageSourceChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<ImageSource>
      ImageSourceChanged { add { AddHandler(ImageSourceChangedEvent, value); }
        remove { RemoveHandler(ImageSourceChangedEvent, value); } }

    public static readonly RoutedEvent ImageSourceChangedEvent =
      EventManager.RegisterRoutedEvent("ImageSourceChanged",
        RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<System.Windows.Media.ImageSource>),
        typeof(Planar));

    private void OnImageSourceChanged(ImageSource oldValue, ImageSource newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<ImageSource>(oldValue, newValue)
      {
        RoutedEvent = ImageSourceChangedEvent
      };

      RaiseEvent(args);
    }

    public ImageSource ImageSource
    {
      get { return (ImageSource)GetValue(ImageSourceProperty); }
      set { SetValue(ImageSourceProperty, value); }
    }

    /// <summary>
    /// Scale of the image rectangle against the scene rectangle on X; 1 makes them equally wide.
    /// </summary>
    public static DependencyProperty XScaleProperty =
      DependencyProperty.Register("XScale", typeof(double), typeof(Planar),
        new FrameworkPropertyMetadata(1.0,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnXScaleChanged));

    private static void OnXScaleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var o = sender as Planar;
      if (null == o)
        return;

      var oldValue = (double)e.OldValue;
      var newValue = (double)e.NewValue;
      o.OnXScaleChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<double>
      XScaleChanged { add { AddHandler(XScaleChangedEvent, value); }
        remove { RemoveHandler(XScaleChangedEvent, value); } }

    public static readonly RoutedEvent XScaleChangedEvent =
      EventManager.RegisterRoutedEvent("XScaleChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>),
        typeof(Planar));

    /// <summary>
    /// Layout is rebuilt before the event is raised, so handlers see the new polygons. During
    /// TrackDrag, RecalcLayout is suppressed, and handlers then see the polygons from before that
    /// drag step.
    /// </summary>
    private void OnXScaleChanged(double oldValue, double newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
      {
        RoutedEvent = XScaleChangedEvent
      };

      RecalcLayout();
      RaiseEvent(args);
    }

    public double XScale
    {
      get { return (double)GetValue(XScaleProperty); }
      // Values below MinScale are raised to it, so 0.0004 is stored as 0.001 and the image width
      // cannot reach zero or turn negative through this setter.
      set { SetValue(XScaleProperty, Math.Max(MinScale, value)); }
    }

    public static DependencyProperty YScaleProperty =
      DependencyProperty.Register("YScale", typeof(double), typeof(Planar),
        new FrameworkPropertyMetadata(1.0,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnYScaleChanged));

    private static void OnYScaleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var o = sender as Planar;
      if (null == o)
        return;

      var oldValue = (double)e.OldValue;
      var newValue = (double)e.NewValue;
      o.OnYScaleChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<double>
      YScaleChanged { add { AddHandler(YScaleChangedEvent, value); }
        remove { RemoveHandler(YScaleChangedEvent, value); } }

    public static readonly RoutedEvent YScaleChangedEvent =
      EventManager.RegisterRoutedEvent("YScaleChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>),
        typeof(Planar));

    private void OnYScaleChanged(double oldValue, double newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
      {
        RoutedEvent = YScaleChangedEvent
      };

      RecalcLayout();
      RaiseEvent(args);
    }

    public double YScale
    {
      get { return (double)GetValue(YScaleProperty); }
      set { SetValue(YScaleProperty, Math.Max(MinScale, value)); }
    }

    /// <summary>
    /// Shift of the image's left edge from the scene's left edge, in image widths. RecalcLayout
    /// moves the edge by scene width × XOffset × XScale: with a 100 px scene, XScale 2 and XOffset
    /// 0.25, the image starts 50 px right of the scene.
    /// </summary>
    public static DependencyProperty XOffsetProperty =
      DependencyProperty.Register("XOffset", typeof(double), typeof(Planar),
        new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnXOffsetChanged));

    private static void OnXOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var o = sender as Planar;
      if (null == o)
        return;

      var oldValue = (double)e.OldValue;
      var newValue = (double)e.NewValue;
      o.OnXOffsetChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<double>
      XOffsetChanged { add { AddHandler(XOffsetChangedEvent, value); }
        remove { RemoveHandler(XOffsetChangedEvent, value); } }

    public static readonly RoutedEvent XOffsetChangedEvent =
      EventManager.RegisterRoutedEvent("XOffsetChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>),
        typeof(Planar));

    private void OnXOffsetChanged(double oldValue, double newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
      {
        RoutedEvent = XOffsetChangedEvent
      };

      RecalcLayout();
      RaiseEvent(args);
    }

    public double XOffset
    {
      get { return (double)GetValue(XOffsetProperty); }
      set { SetValue(XOffsetProperty, value); }
    }

    /// <summary>
    /// Upward shift of the image's bottom edge from the scene's bottom edge, in image heights;
    /// positive values move the image up although screen Y grows downward.
    /// </summary>
    public static DependencyProperty YOffsetProperty =
      DependencyProperty.Register("YOffset", typeof(double), typeof(Planar),
        new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnYOffsetChanged));

    private static void OnYOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var o = sender as Planar;
      if (null == o)
        return;

      var oldValue = (double)e.OldValue;
      var newValue = (double)e.NewValue;
      o.OnYOffsetChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<double>
      YOffsetChanged { add { AddHandler(YOffsetChangedEvent, value); }
        remove { RemoveHandler(YOffsetChangedEvent, value); } }

    public static readonly RoutedEvent YOffsetChangedEvent =
      EventManager.RegisterRoutedEvent("YOffsetChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>),
        typeof(Planar));

    private void OnYOffsetChanged(double oldValue, double newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
      {
        RoutedEvent = YOffsetChangedEvent
      };

      RecalcLayout();
      RaiseEvent(args);
    }

    public double YOffset
    {
      get { return (double)GetValue(YOffsetProperty); }
      set { SetValue(YOffsetProperty, value); }
    }

    /// <summary>
    /// When true, RecalcLayout repeats the image rectangle's edges across the whole canvas as faint
    /// lines.
    /// </summary>
    public static DependencyProperty ShowGridProperty =
      DependencyProperty.Register("ShowGrid", typeof(bool), typeof(Planar),
        new FrameworkPropertyMetadata(false,
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnShowGridChanged));

    private static void OnShowGridChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var o = sender as Planar;
      if (null == o)
        return;

      var oldValue = (bool)e.OldValue;
      var newValue = (bool)e.NewValue;
      o.OnShowGridChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<bool>
      ShowGridChanged { add { AddHandler(ShowGridChangedEvent, value); }
        remove { RemoveHandler(ShowGridChangedEvent, value); } }

    public static readonly RoutedEvent ShowGridChangedEvent =
      EventManager.RegisterRoutedEvent("ShowGridChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>),
        typeof(Planar));

    private void OnShowGridChanged(bool oldValue, bool newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue)
      {
        RoutedEvent = ShowGridChangedEvent
      };

      RecalcLayout();
      RaiseEvent(args);
    }

    public bool ShowGrid
    {
      get { return (bool)GetValue(ShowGridProperty); }
      set { SetValue(ShowGridProperty, value); }
    }

    /// <summary>
    /// Lower bound that the XScale and YScale setters apply.
    /// </summary>
    public static readonly double MinScale = 0.001;

    /// <summary>
    /// Lines the last RecalcLayout added to MainCanvas, kept so the next call removes exactly those
    /// and leaves the canvas's other children alone.
    /// </summary>
    private List<UIElement> m_grid = new List<UIElement>();
    /// <summary>
    /// Set by TrackDrag while it assigns several properties, so their change callbacks skip
    /// RecalcLayout until all of them are set.
    /// </summary>
    private bool m_disable_recalc_layout;
    /// <summary>
    /// The drag in progress; Nothing between drags, and then mouse moves only update the cursor.
    /// </summary>
    private DragMode m_drag_mode;
    /// <summary>
    /// Canvas position of the mouse down; every drag step measures the movement from here.
    /// </summary>
    private Point m_mouse_down_point;

    /// <summary>
    /// XScale/YScale and XOffset/YOffset as they were at mouse down. Each TrackDrag step adds the
    /// total movement to these rather than to the live values, so repeated move events do not
    /// compound.
    /// </summary>
    private readonly double[] m_drag_scale = {1, 1};
    private readonly double[] m_drag_offset = new double[2];

    public Planar()
    {
      // Creates the elements declared in markup, MainCanvas among them, so it must run before
      // anything touches MainCanvas.
      InitializeComponent();

      SizeChanged +=
        delegate { RecalcLayout(); };

      IsEnabledChanged +=
        delegate { SetPolygonColors(); };

      SetPolygonColors();
      // Usually returns at once because MainCanvas has no height before its first layout; the
      // SizeChanged handler then does the first real layout.
      RecalcLayout();
    }

    /// <summary>
    /// Switches the image and scene polygons to the system gray-text color while the control is
    /// disabled and back to the fixed colors when it is enabled. Grid lines take their color when
    /// AddLine creates them, so existing lines change only at the next RecalcLayout.
    /// </summary>
    private void SetPolygonColors()
    {
      ImagePolygonStrokeColor = IsEnabled
        ? ImageRectangleEdgeColor : SystemColors.GrayTextColor;

      ImagePolygonFillColor = IsEnabled
        ? ImageRectangleFillColor : SystemColors.GrayTextColor;

      ScenePolygonStrokeColor = IsEnabled
        ? SceneRectangleEdgeColor : SystemColors.GrayTextColor;

      ScenePolygonFillColor = IsEnabled
        ? SceneRectangleFillColor : SystemColors.GrayTextColor;
    }

    /// <summary>
    /// These colors are computed getters, not fields, so the static DependencyProperty initializers
    /// above can use them whatever the declaration order.
    /// </summary>
    static private Color ImageRectangleEdgeColor
    {
      get { return Colors.Red; }
    }

    static private Color ImageRectangleFillColor
    {
      // Red at alpha 100 of 255, so the scene shows through the image fill.
      get { return Color.FromArgb(100, 255, 0, 0); }
    }

    static private Color SceneRectangleEdgeColor
    {
      get { return Colors.Black; }
    }

    static private Color SceneRectangleFillColor
    {
      get { return Colors.DarkGray; }
    }

    static private Color BackgroundRectangleEdgeColor
    {
      get { return Colors.DarkGray; }
    }

    static private Color BackgroundRectangleFillColor
    {
      get { return Colors.LightGray; }
    }

    /// <summary>
    /// Rebuilds everything that derives from the canvas size and the four transform values:
    /// RightEdge and BottomEdge, both polygons, the image placement and the grid. Returns early
    /// while TrackDrag suppresses it.
    /// </summary>
    private void RecalcLayout()
    {
      if (m_disable_recalc_layout)
        return;

      // A height of zero means MainCanvas has not been laid out, so there is nothing to fit yet.
      if (MainCanvas.RenderSize.Height <= 0)
        return;

      RightEdge = MainCanvas.RenderSize.Width;
      BottomEdge = MainCanvas.RenderSize.Height;

      // The scene fills the middle third of the canvas on each axis: a 300 by 240 canvas gives x
      // 100 to 200 and y 80 to 160.
      var scene_r = RightEdge / 3;
      var scene_b = BottomEdge / 3;
      var scene_w = scene_r;
      var scene_h = scene_b;

      var scene = new PointCollection
      {
        new Point(scene_r, scene_b),
        new Point(scene_r, scene_b + scene_h),
        new Point(scene_r + scene_w, scene_b + scene_h),
        new Point(scene_r + scene_w, scene_b)
      };

      ScenePolygonPointCollection = scene;

      var image_w = scene_w;
      var image_h = scene_h;
      var image_r = scene_r;
      var image_b = scene_b;
      // This is only a shortcut: with offsets 0 and scales 1, the formulas below give back the
      // scene rectangle.
      if (0 != XOffset || 0 != YOffset || 1 != XScale || 1 != YScale)
      {
        image_w *= XScale;
        image_h *= YScale;
        // With the 300 by 240 canvas, XScale 2 and XOffset 0.25, the image spans x 150 to 350 and
        // runs past the canvas's right edge.
        image_r += scene_w * (XOffset * XScale);
        // The first three terms put the bottom edge on the scene's bottom and grow the image
        // upward; the last term lifts it by scene height × YOffset × YScale. With YScale 0.5 and
        // YOffset 0, the 240-high canvas gives y 120 to 160.
        image_b = scene_b + scene_h - scene_h * YScale + scene_h * (-YOffset * YScale);
      }

      var image = new PointCollection
      {
        new Point(image_r, image_b),
        new Point(image_r, image_b + image_h),
        new Point(image_r + image_w, image_b + image_h),
        new Point(image_r + image_w, image_b)
      };

      ImagePolygonPointCollection = image;

      // The image element sits 1 px inside the polygon on every side: it is offset by 1 at the
      // top-left and is 2 px narrower and shorter.
      ImageMargin = new Thickness(image_r + 1, image_b + 1, 0, 0);
      ImageWidth = image_w - 2;
      ImageHeight = image_h - 2;

      // Old grid lines are removed on every call, so turning ShowGrid off or changing the layout
      // leaves no stale lines.
      foreach (var element in m_grid)
        MainCanvas.Children.Remove(element);
      m_grid.Clear();

      if (!ShowGrid) return;

      // Each loop steps by the image size away from one image edge until it leaves the canvas, so
      // the lines continue the image's own edges. With the image at x 150 to 350 on a 300-wide
      // canvas, the first loop draws only x 150 and the second draws nothing, because 350 is
      // already off the canvas.
      for (var i = image_r; i > 0; i -= image_w) AddLine(i, 0, i, BottomEdge);
      for (var i = image_r + image_w; i < RightEdge; i += image_w) AddLine(i, 0, i, BottomEdge);
      for (var i = image_b; i > 0; i -= image_h) AddLine(0, i, RightEdge, i);
      for (var i = image_b + image_h; i < BottomEdge; i += image_h) AddLine(0, i, RightEdge, i);
    }

    /// <summary>
    /// Adds one half-pixel line in the image stroke color at alpha 64 and records it in m_grid so
    /// the next RecalcLayout can remove it.
    /// </summary>
    private void AddLine(double x1, double y1, double x2, double y2)
    {
      var line = new Line
      {
        X1 = x1, Y1 = y1, X2 = x2, Y2 = y2,
        StrokeThickness = 0.5,
        Stroke = new SolidColorBrush(Color.FromArgb(64, ImagePolygonStrokeColor.R, ImagePolygonStrokeColor.G, ImagePolygonStrokeColor.B))
      };
      m_grid.Add(line);
      MainCanvas.Children.Add(line);
    }

    /// <summary>
    /// Left button down starts a drag, button up ends it, and a move either steps the drag or
    /// updates the cursor.
    /// </summary>
    private void MainCanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      StartDrag(sender, e);
    }

    private void MainCanvasMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      EndDrag(sender, e);
    }

    private void MainCanvasMouseMove(object sender, MouseEventArgs e)
    {
      TrackDrag(e);
    }

    private void StartDrag(object sender, MouseEventArgs e)
    {
      m_mouse_down_point = e.GetPosition(MainCanvas);
      // The snapshot is taken even when the press misses the image, but only a hit captures the
      // mouse.
      m_drag_mode = HitTest(m_mouse_down_point);
      m_drag_scale[0] = XScale;
      m_drag_scale[1] = YScale;
      m_drag_offset[0] = XOffset;
      m_drag_offset[1] = YOffset;

      if (DragMode.Nothing == m_drag_mode)
        return;

      // Capture keeps mouse events going to MainCanvas while the pointer is outside it, so the
      // drag keeps tracking there.
      MainCanvas.CaptureMouse();
      // The pointer has not moved yet, so this first step sets the four values to their snapshot
      // and rebuilds the layout.
      TrackDrag(e);
    }

    private void EndDrag(object sender, MouseEventArgs e)
    {
      // A release with no drag in progress, such as after a press that missed the image, does
      // nothing.
      if (DragMode.Nothing == m_drag_mode)
        return;

      // Applies the release position before the drag ends, so movement after the last move event
      // still counts.
      TrackDrag(e);

      m_drag_mode = DragMode.Nothing;

      if (MainCanvas.IsMouseCaptured)
        MainCanvas.ReleaseMouseCapture();
    }

    private void TrackDrag(MouseEventArgs e)
    {
      var point = e.GetPosition(MainCanvas);

      if (DragMode.Nothing == m_drag_mode)
      {
        CalculateCursor(point);
        return;
      }

      // The pointer is clamped to the canvas bounds, so a captured pointer beyond the control's
      // edges drags only as far as the border.
      point.X = Math.Max(0, Math.Min(RightEdge, point.X));
      point.Y = Math.Max(0, Math.Min(BottomEdge, point.Y));

      // The previous flag value is restored afterwards rather than set to false, and one
      // RecalcLayout at the end rebuilds from all four new values; the change events still fire
      // for each property as it is set.
      var disable = m_disable_recalc_layout;
      m_disable_recalc_layout = true;

      // The scene rectangle is the unit for both scale and offset: a drag of one scene width
      // changes a scale by 1.
      var r = PointCollectionToRect(ScenePolygonPointCollection);

      // The DragMode bits say which values this drag changes: X or Y where the dragged edge is the
      // origin the offset moves (left, bottom), and Width or Height for a size.
      var move_x = 0 != ((int)WhatToDrag.X & (int)m_drag_mode);
      var move_y = 0 != ((int)WhatToDrag.Y & (int)m_drag_mode);
      var resize_w = 0 != ((int)WhatToDrag.Width & (int)m_drag_mode);
      var resize_h = 0 != ((int)WhatToDrag.Height & (int)m_drag_mode);

      if (resize_w)
      {
        // Dragging the right edge 50 px to the right over a 100 px scene turns a snapshot XScale
        // of 1 into 1.5. For the left edge the sign flips, so moving that edge left grows the
        // image.
        XScale = m_drag_scale[0] +
          ((move_x ? m_mouse_down_point.X - point.X : point.X - m_mouse_down_point.X)
             / r.Width);
      }

      if (resize_h)
      {
        // Screen Y grows downward, so raising the top edge (pointer Y falling) grows YScale. For
        // the bottom edge the sign flips, so moving that edge down grows the image.
        YScale = m_drag_scale[1] +
          ((move_y ? point.Y - m_mouse_down_point.Y : m_mouse_down_point.Y - point.Y)
             / r.Height);
      }

      if (move_x)
      {
        // The movement is divided by the scale just set because RecalcLayout multiplies the offset
        // by that scale. With a 100 px scene and XScale 2, a 50 px move adds 0.25 and the left
        // edge moves exactly 50 px.
        XOffset = m_drag_offset[0] + ((point.X - m_mouse_down_point.X) / r.Width / XScale);
      }

      if (move_y)
      {
        // The subtraction is reversed because YOffset counts upward. Moving the pointer down 20 px
        // over an 80 px scene at YScale 0.5 subtracts 0.5, which lowers the bottom edge by 20 px.
        YOffset = m_drag_offset[1] + ((m_mouse_down_point.Y - point.Y) / r.Height / YScale);
      }

      m_disable_recalc_layout = disable;
      RecalcLayout();
    }

    /// <summary>
    /// Maps the hover region to a move or resize cursor. It is called only while no drag is in
    /// progress, so the cursor stays fixed during a drag.
    /// </summary>
    private void CalculateCursor(Point point)
    {
      var hit = HitTest(point);

      switch (hit)
      {
        case DragMode.Nothing:
          ImagePolygonCursor = Cursors.Arrow;
          break;

        case DragMode.ClientArea:
          ImagePolygonCursor = Cursors.SizeAll;
          break;

        case DragMode.Left:
        case DragMode.Right:
          ImagePolygonCursor = Cursors.SizeWE;
          break;

        case DragMode.Top:
        case DragMode.Bottom:
          ImagePolygonCursor = Cursors.SizeNS;
          break;

        case DragMode.TopLeft:
        case DragMode.BottomRight:
          ImagePolygonCursor = Cursors.SizeNWSE;
          break;

        case DragMode.TopRight:
        case DragMode.BottomLeft:
          ImagePolygonCursor = Cursors.SizeNESW;
          break;
      }
    }

    /// <summary>
    /// Each hit region is the set of WhatToDrag values that its drag changes. Left and Bottom
    /// include X and Y because those edges are the origin that the offsets move, while Right and
    /// Top change size alone, and ClientArea only moves. TopLeft, for example, is Width | Height |
    /// X = 26.
    /// </summary>
    [Flags]
    protected enum DragMode
    {
      Nothing = 0,

      Left = (int)(WhatToDrag.Width | WhatToDrag.X),
      Right = (int)WhatToDrag.Width,

      Top = (int)WhatToDrag.Height,
      Bottom = (int)(WhatToDrag.Height | WhatToDrag.Y),

      TopLeft = (int)(WhatToDrag.Width | WhatToDrag.Height | WhatToDrag.X),
      TopRight = (int)(WhatToDrag.Width | WhatToDrag.Height),

      BottomLeft = (int)(WhatToDrag.Width | WhatToDrag.Height | WhatToDrag.X | WhatToDrag.Y),
      BottomRight = (int)(WhatToDrag.Width | WhatToDrag.Height | WhatToDrag.Y),

      ClientArea = (int)(WhatToDrag.X | WhatToDrag.Y),
    }

    /// <summary>
    /// Single-bit flags that TrackDrag tests with &amp;; the values only need to be distinct bits.
    /// </summary>
    [Flags]
    protected enum WhatToDrag
    {
      Width = 1 << 3,
      Height = 1 << 4,
      X = 1 << 1,
      Y = 1 << 2
    }

    /// <summary>
    /// Classifies a canvas point against the image rectangle with a 4 px tolerance on each side of
    /// its border. A point outside the rectangle grown by 4 px is Nothing, and a point inside it
    /// shrunk by 4 px is ClientArea. The 8 px band between them is split into edges and corners,
    /// and corners win where a column and a row overlap.
    /// </summary>
    protected DragMode HitTest(Point point)
    {
      var image = PointCollectionToRect(ImagePolygonPointCollection);

      if (image.IsEmpty)
        return DragMode.Nothing;

      var idr = image;
      idr.Inflate(4, 4);

      if (!idr.Contains(point))
        return DragMode.Nothing;

      // For an image under 8 px on a side, the shrunk rectangle is Rect.Empty, which contains no
      // point, so such an image has no ClientArea.
      var idr1 = image;
      idr1.Inflate(-4, -4);

      if (idr1.Contains(point))
        return DragMode.ClientArea;

      // Example: for an image at x 150 to 350 and y 120 to 160, the inner rectangle is x 154 to
      // 346 and y 124 to 156. The point (152, 140) is left of 154 with Y inside, giving Left, and
      // (152, 122) gives TopLeft.
      if (point.X <= idr1.Left)
      {
        if (point.Y <= idr1.Top)
          return DragMode.TopLeft;
        if (point.Y >= idr1.Bottom)
          return DragMode.BottomLeft;
        return DragMode.Left;
      }

      if (point.X >= idr1.Right)
      {
        if (point.Y <= idr1.Top)
          return DragMode.TopRight;
        if (point.Y >= idr1.Bottom)
          return DragMode.BottomRight;
        return DragMode.Right;
      }

      if (point.Y <= idr1.Top)
        return DragMode.Top;

      // Reached only for points between the two side columns and below the inner top, which is the
      // bottom strip.
      return DragMode.Bottom;
    }

    const float HIT_TEST_TOL = 4;

    /// <summary>
    /// Treats points 0 and 2 as opposite corners, matching the order RecalcLayout writes. Null or
    /// fewer than four points give Rect.Empty, which HitTest reads as nothing to hit.
    /// </summary>
    private static Rect PointCollectionToRect(IList<Point> points)
    {
      if (null == points || points.Count < 4)
        return Rect.Empty;

      var p0 = points[0];
      var p1 = points[2];
      return new Rect(p0, new Size(p1.X - p0.X, p1.Y-p0.Y));
    }
  }
}
