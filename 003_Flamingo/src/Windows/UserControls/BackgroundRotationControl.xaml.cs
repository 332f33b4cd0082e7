/*
 * Draws and edits a circular direction picker: a circle fitted to the smaller side of MainCanvas
 * with nine vertical and nine horizontal grid lines, a draggable dot on the rim, a cone between
 * two edge lines that each carry a small flag triangle, and two more rim points taken from
 * ViewTopAngle and ViewBottomAngle. All angles are radians measured clockwise on screen from
 * straight up. RecalcLayout derives every position from the canvas size, and the change callbacks
 * of the public angle properties turn angles into rim points stored in protected dependency
 * properties for the visual elements to use. Mouse handlers hit-test the dot or a flag, capture
 * the mouse and write RotationAngle and WidthAngle back, which redraws through those same
 * callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Point = System.Windows.Point;
using Rhino;
using Vector = System.Windows.Vector;

namespace Flamingo.Windows.UserControls
{
    /// <summary>
    /// Interaction logic for BackgroundRotationControl.xaml
    /// </summary>
    public partial class BackgroundRotationControl
    {
        /// <summary>
        /// Starting value for both RotationAngle and WidthAngle, given in radians like every angle
        /// property here.
        /// </summary>
        private const double DEFAULT_RADIANS = 0.5235987755982988;

        /// <summary>
        /// Layout is recomputed on every size change. The direct call in the constructor usually
        /// returns early because RenderSize is still zero before the first layout pass, so the
        /// first real layout comes from the SizeChanged handler.
        /// </summary>
        public BackgroundRotationControl()
        {
            InitializeComponent();

            SizeChanged += (sender, e) => RecalcLayout();

            RecalcLayout();
        }

        /// <summary>
        /// Rebuilds all geometry from the canvas size, then refreshes the rim points, because
        /// PointOnCircle depends on CenterPoint and Radius. Example for a 300 x 200 canvas: size
        /// 200, margin 8, Diameter 184, Radius 92, CenterPoint (100,100), RightEdge and BottomEdge
        /// 200.
        /// </summary>
        private void RecalcLayout()
        {
            // Only the height is tested. A zero width with a positive height still gets through,
            // and then size, margin and Radius all come out as zero.
            if (MainCanvas == null || MainCanvas.RenderSize.Height <= 0) return;

            // Taking the smaller side keeps the circle round and flush with the top-left corner,
            // so on a wide canvas the spare width is left empty on the right.
            double size = Math.Min(MainCanvas.RenderSize.Width, MainCanvas.RenderSize.Height);
            // A margin of 4% of the side is left on each side of the circle, and it is reused
            // below as the size of the tracking dot and the flags.
            double margin = size * .04;

            Diameter = size - margin - margin;
            Radius = Diameter / 2;
            CenterPoint = new Point(margin + Radius, margin + Radius);
            CenterPointX = CenterPoint.X;
            CenterPointY = CenterPoint.Y;

            LeftEdge = margin;
            TopEdge = margin;
            // Right and bottom edges are the full side length, margin plus diameter plus margin,
            // and not the circle's outer edge.
            RightEdge = margin + Diameter + margin;
            BottomEdge = margin + Diameter + margin;

            // Both radii of the arc equal the circle radius, so arcs drawn with this size stay on
            // the circle.
            ArcSize = new Size(Radius, Radius);

            // These tracking-dot values are replaced by UpdateRotationAnglePoint at the end of
            // this method, which recentres the dot on the rim point for the current RotationAngle.
            TrackingPointDiameter = margin * 2;
            TrackingPointTop = CenterPoint.Y - Radius - margin / 2;
            TrackingPointLeft = CenterPoint.X - margin / 2;

            // The diameter is split into nine parts so that nine lines at offsets from -4 to +4
            // spacings stay inside the circle. With Diameter 184 the spacing is about 20.4 and the
            // outer lines sit about 81.8 from the centre, inside the radius of 92.
            double spacing = Diameter / 9;

            // Only X1 and X2 are set, so each vertical line is moved sideways and its Y extent is
            // left unchanged.
            VLine1.X1 = VLine1.X2 = CenterPointX - 4 * spacing;
            VLine2.X1 = VLine2.X2 = CenterPointX - 3 * spacing;
            VLine3.X1 = VLine3.X2 = CenterPointX - 2 * spacing;
            VLine4.X1 = VLine4.X2 = CenterPointX - spacing;
            VLine5.X1 = VLine5.X2 = CenterPointX;
            VLine6.X1 = VLine6.X2 = CenterPointX + spacing;
            VLine7.X1 = VLine7.X2 = CenterPointX + 2 * spacing;
            VLine8.X1 = VLine8.X2 = CenterPointX + 3 * spacing;
            VLine9.X1 = VLine9.X2 = CenterPointX + 4 * spacing;

            // Only Y1 and Y2 are set, so each horizontal line is moved up or down and its X extent
            // is left unchanged.
            HLine1.Y1 = HLine1.Y2 = CenterPointY - 4 * spacing;
            HLine2.Y1 = HLine2.Y2 = CenterPointY - 3 * spacing;
            HLine3.Y1 = HLine3.Y2 = CenterPointY - 2 * spacing;
            HLine4.Y1 = HLine4.Y2 = CenterPointY - spacing;
            HLine5.Y1 = HLine5.Y2 = CenterPointY;
            HLine6.Y1 = HLine6.Y2 = CenterPointY + spacing;
            HLine7.Y1 = HLine7.Y2 = CenterPointY + 2 * spacing;
            HLine8.Y1 = HLine8.Y2 = CenterPointY + 3 * spacing;
            HLine9.Y1 = HLine9.Y2 = CenterPointY + 4 * spacing;

            // The view rim points, the tracking dot and the cone edges are all recomputed, because
            // the callbacks that normally update them only run when their angle property changes,
            // not when the circle is resized.
            UpdateViewArc(true);
            UpdateViewArc(false);
            UpdateRotationAnglePoint();
            UpdateAngleArc();
        }

        #region Mouse Drag Events

        /// <summary>
        /// Set on mouse-down and cleared on mouse-up. While it is Nothing, mouse moves are ignored,
        /// so dragging happens only between a press on a handle and the release.
        /// </summary>
        private DragMode m_drag_mode;

        private void MainCanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartLineDrag(sender, e);
        }

        private void MainCanvasMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EndLineDrag(sender, e);
        }

        private void MainCanvasMouseMove(object sender, MouseEventArgs e)
        {
            TrackDrag(sender, e);
        }

        /// <summary>
        /// Chooses the drag mode from the element under the pointer, captures the mouse and applies
        /// the first position right away, so the value jumps to the press point without waiting for
        /// a move.
        /// </summary>
        private void StartLineDrag(object sender, MouseEventArgs e)
        {
            Point mousePoint = e.GetPosition(MainCanvas);

            // InputHitTest returns only the topmost hit element, so a handle covered by another
            // element cannot start a drag.
            IInputElement ie = MainCanvas.InputHitTest(mousePoint);

            m_drag_mode = DragMode.Nothing;

            // The tracking dot is checked first, then the LeftAnglePolygon flag (Top mode) and
            // then the RightAnglePolygon flag (Bottom mode). Any other hit leaves the mode at
            // Nothing.
            if (TrackingCircle.Equals(ie)) m_drag_mode = DragMode.Point;
            else if (LeftAnglePolygon.Equals(ie)) m_drag_mode = DragMode.Top;
            else if (RightAnglePolygon.Equals(ie)) m_drag_mode = DragMode.Bottom;

            if (m_drag_mode == DragMode.Nothing) return;

            // Capture keeps MouseMove and MouseLeftButtonUp coming to the canvas after the pointer
            // leaves it, so a drag that ends outside still finishes and releases.
            MainCanvas.CaptureMouse();

            TrackDrag(sender, e);
        }

        /// <summary>
        /// The release point is applied once more before the mode is cleared, so the final value
        /// matches where the button was released.
        /// </summary>
        private void EndLineDrag(object sender, MouseEventArgs e)
        {
            if (m_drag_mode == DragMode.Nothing) return;

            TrackDrag(sender, e);

            m_drag_mode = DragMode.Nothing;

            if (MainCanvas.IsMouseCaptured) MainCanvas.ReleaseMouseCapture();
        }

        /// <summary>
        /// Dispatches on the current drag mode. Top and Bottom share one routine and differ only in
        /// which cone edge follows the mouse.
        /// </summary>
        private void TrackDrag(object sender, MouseEventArgs e)
        {
            switch (m_drag_mode)
            {
                case DragMode.Nothing:
                    return;
                case DragMode.Point:
                    TrackPointDrag(sender, e);
                    return;
                case DragMode.Top:
                case DragMode.Bottom:
                    TrackAngle(m_drag_mode == DragMode.Top, sender, e);
                    return;
            }
        }

        /// <summary>
        /// Sets RotationAngle to the signed angle from straight up to the mouse, as seen from the
        /// centre. For example, a pointer directly right of the centre gives +90 degrees (π/2), and
        /// one directly left gives -90 degrees. The result stays within -π to π.
        /// </summary>
        private void TrackPointDrag(object sender, MouseEventArgs e)
        {
            if (m_drag_mode != DragMode.Point) return;

            Point mousePoint = e.GetPosition(MainCanvas);

            Vector vector1 = new Vector(0, -1);
            Vector vector2 = mousePoint - CenterPoint;

            double angle = Vector.AngleBetween(vector1, vector2);
            RotationAngle = RhinoMath.ToRadians(angle);

            UpdateAngleArc();
        }

        /// <summary>
        /// Moves one cone edge to the mouse while the opposite edge stays where it is, then
        /// recomputes the cone's centre direction and width. Top drags the left edge and keeps
        /// RightAngleLinePoint fixed. Bottom drags the right edge and keeps LeftAngleLinePoint
        /// fixed.
        /// </summary>
        private void TrackAngle(bool topAngle, object sender, MouseEventArgs e)
        {
            if (topAngle && m_drag_mode != DragMode.Top || !topAngle && m_drag_mode != DragMode.Bottom) return;

            Vector vector1 = e.GetPosition(MainCanvas) - CenterPoint;
            Vector vector2 = (topAngle ? RightAngleLinePoint : LeftAngleLinePoint) - CenterPoint;

            // The operands are ordered so that the angle is measured clockwise from the left edge
            // to the right edge in both modes. For example, a right edge at +45 degrees and the
            // mouse at -45 degrees give +90.
            double angle = Vector.AngleBetween(topAngle ? vector1 : vector2, topAngle ? vector2 : vector1);

            // A negative angle means the dragged edge has passed the fixed one. Adding 360 keeps
            // the width in the range 0 to 360, so the cone becomes the large remainder and does
            // not flip. Example: right edge at 45 degrees and mouse at 60 degrees give -15, which
            // becomes a width of 345.
            if (angle < 0)
            {
                angle = 360 + angle;
            }

            double halfAngle = angle * .5;

            // find vector from centerpoint to bisector tracking point:
            var matrix = Matrix.Identity;
            // The mouse vector is turned halfway toward the fixed edge: clockwise in Top mode and
            // anticlockwise in Bottom mode. Continuing the example, 60 + 172.5 = 232.5 degrees,
            // which AngleBetween reports as -127.5. The edges then come out at -127.5 ∓ 172.5,
            // which is 60 and 45 as required.
            matrix.Rotate(topAngle ? halfAngle : -halfAngle);
            Vector vector3 = matrix.Transform(vector1);

            // calc north angle:
            double north_angle = Vector.AngleBetween(new Vector(0, -1), vector3);

            // RotationAngle is written before WidthAngle, so its callback first lays out the edges
            // with the old width. The edges become consistent with both values once the WidthAngle
            // callback runs UpdateAngleArc again.
            RotationAngle = RhinoMath.ToRadians(north_angle);
            WidthAngle = RhinoMath.ToRadians(angle);
        }
        #endregion

        #region Dependency Properties

        #region ViewTopAngle Dependency Property

        // Using a DependencyProperty as the backing store for ViewTopAngle.  This enables animation, styling, binding, etc...
        public static DependencyProperty ViewTopAngleProperty = DependencyProperty.Register("ViewTopAngle", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(-1.0471975511965976, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewTopAngleChanged));

        /// <summary>
        /// Rim angle for LeftViewLinePoint. Its callback moves that point and then raises
        /// ViewTopAngleChanged.
        /// </summary>
        public double ViewTopAngle
        {
            get { return (double) GetValue(ViewTopAngleProperty); }
            set { SetValue(ViewTopAngleProperty, value); }
        }

        /// <summary>
        /// Static property-changed callbacks only unbox the old and new values and forward them to
        /// the matching instance method. WPF calls them only when the value actually changes, so
        /// setting the same value redraws nothing and raises no event.
        /// </summary>
        private static void OnViewTopAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rotationControl = sender as BackgroundRotationControl;
            if (rotationControl == null) return;

            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            rotationControl.OnViewTopAngleChanged(oldValue, newValue);
        }

        /// <summary>
        /// A bubbling routed event, so handlers on ancestor elements also receive the old and new
        /// values.
        /// </summary>
        public static readonly RoutedEvent ViewTopAngleChangedEvent = EventManager.RegisterRoutedEvent("ViewTopAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(BackgroundRotationControl));

        /// <summary>
        ///  Event raised when Angle is changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> ViewTopAngleChanged
        {
            add
            {
                AddHandler(ViewTopAngleChangedEvent, value);
            }
            remove
            {
                RemoveHandler(ViewTopAngleChangedEvent, value);
            }
        }

        /// <summary>
        /// The rim point is updated before the event is raised, so handlers see the new
        /// LeftViewLinePoint.
        /// </summary>
        private void OnViewTopAngleChanged(double oldValue, double newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
            {
                RoutedEvent = ViewTopAngleChangedEvent
            };
            UpdateViewArc(true);
            RaiseEvent(args);
        }


        #endregion

        #region ViewBottomAngle Dependency Property

        // Using a DependencyProperty as the backing store for ViewBottomAngle.  This enables animation, styling, binding, etc...
        public static DependencyProperty ViewBottomAngleProperty = DependencyProperty.Register("ViewBottomAngle", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(-0.5235987755982988, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewBottomAngleChanged));

        /// <summary>
        /// Rim angle for RightViewLinePoint. It is handled like ViewTopAngle, but through
        /// UpdateViewArc(false).
        /// </summary>
        public double ViewBottomAngle
        {
            get { return (double)GetValue(ViewBottomAngleProperty); }
            set { SetValue(ViewBottomAngleProperty, value); }
        }

        private static void OnViewBottomAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rotationControl = sender as BackgroundRotationControl;
            if (rotationControl == null) return;

            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            rotationControl.OnViewBottomAngleChanged(oldValue, newValue);
        }

        public static readonly RoutedEvent ViewBottomAngleChangedEvent = EventManager.RegisterRoutedEvent("ViewBottomAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(BackgroundRotationControl));

        /// <summary>
        ///  Event raised when Angle is changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> ViewBottomAngleChanged
        {
            add
            {
                AddHandler(ViewBottomAngleChangedEvent, value);
            }
            remove
            {
                RemoveHandler(ViewBottomAngleChangedEvent, value);
            }
        }

        /// <summary>
        /// As with the top angle, the rim point is moved before the event is raised.
        /// </summary>
        private void OnViewBottomAngleChanged(double oldValue, double newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
            {
                RoutedEvent = ViewBottomAngleChangedEvent
            };
            UpdateViewArc(false);
            RaiseEvent(args);
        }

        #endregion

        #region RotationAngle Dependency Property

        // Using a DependencyProperty as the backing store for RotationAngle.  This enables animation, styling, binding, etc...
        public static DependencyProperty RotationAngleProperty = DependencyProperty.Register("RotationAngle", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(DEFAULT_RADIANS, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnRotationAngleChanged));

        /// <summary>
        /// Direction of the cone's centre line and of the tracking dot. Two-way binding by default
        /// means drags in this control are written back to a bound source.
        /// </summary>
        public double RotationAngle
        {
            get { return (double)GetValue(RotationAngleProperty); }
            set { SetValue(RotationAngleProperty, value); }
        }

        private static void OnRotationAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rotationControl = sender as BackgroundRotationControl;
            if (rotationControl == null) return;

            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            rotationControl.OnRotationAngleChanged(oldValue, newValue);
        }

        public static readonly RoutedEvent RotationAngleChangedEvent = EventManager.RegisterRoutedEvent("RotationAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(BackgroundRotationControl));

        /// <summary>
        ///  Event raised when Angle is changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> RotationAngleChanged
        {
            add
            {
                AddHandler(RotationAngleChangedEvent, value);
            }
            remove
            {
                RemoveHandler(RotationAngleChangedEvent, value);
            }
        }

        /// <summary>
        /// Unlike the view angles, the event is raised before the dot and the cone edges move, so
        /// handlers still see the previous positions.
        /// </summary>
        private void OnRotationAngleChanged(double oldValue, double newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
            {
                RoutedEvent = RotationAngleChangedEvent
            };
            RaiseEvent(args);
            UpdateRotationAnglePoint();
            UpdateAngleArc();

        }

        #endregion

        #region WidthAngle Dependency Property

        public static DependencyProperty WidthAngleProperty = DependencyProperty.Register("WidthAngle", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(DEFAULT_RADIANS, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnWidthAngleChanged));

        /// <summary>
        /// Full opening of the cone in radians. The cone spans from RotationAngle minus half of
        /// this value to RotationAngle plus half of it.
        /// </summary>
        public double WidthAngle
        {
            get { return (double)GetValue(WidthAngleProperty); }
            set { SetValue(WidthAngleProperty, value); }
        }

        private static void OnWidthAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rotationControl = sender as BackgroundRotationControl;
            if (rotationControl == null) return;

            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            rotationControl.OnWidthAngleChanged(oldValue, newValue);
        }

        public static readonly RoutedEvent WidthAngleChangedEvent = EventManager.RegisterRoutedEvent("WidthAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(BackgroundRotationControl));

        /// <summary>
        ///  Event raised when Angle is changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> WidthAngleChanged
        {
            add
            {
                AddHandler(WidthAngleChangedEvent, value);
            }
            remove
            {
                RemoveHandler(WidthAngleChangedEvent, value);
            }
        }

        /// <summary>
        /// The large-arc flag is derived here, on every width change. For example, a width of 3.5
        /// rad is above π, so the cone's arc has to take the long way round.
        /// </summary>
        private void OnWidthAngleChanged(double oldValue, double newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue)
            {
                RoutedEvent = WidthAngleChangedEvent
            };
            RaiseEvent(args);

            // The value is written through SetValue directly, which has the same effect as the
            // protected property setter.
            SetValue(AngleConeIsLargeArcProperty, newValue > Math.PI);

            UpdateAngleArc();
        }
        #endregion

        #region IncludeViewCone Dependency Property

        public static DependencyProperty IncludeViewConeProperty = DependencyProperty.Register("IncludeViewCone", typeof(bool), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIncludeViewConeChanged));

        /// <summary>
        /// Shows or collapses the ViewCone element. The default is true.
        /// </summary>
        public bool IncludeViewCone
        {
            get { return (bool)GetValue(IncludeViewConeProperty); }
            set { SetValue(IncludeViewConeProperty, value); }
        }

        private static void OnIncludeViewConeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rotationControl = sender as BackgroundRotationControl;
            if (rotationControl == null) return;

            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;
            rotationControl.OnIncludeViewConeChanged(oldValue, newValue);
        }

        public static readonly RoutedEvent IncludeViewConeChangedEvent = EventManager.RegisterRoutedEvent("IncludeViewConeChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BackgroundRotationControl));

        /// <summary>
        ///  Event raised when Angle is changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> IncludeViewConeChanged
        {
            add
            {
                AddHandler(IncludeViewConeChangedEvent, value);
            }
            remove
            {
                RemoveHandler(IncludeViewConeChangedEvent, value);
            }
        }

        /// <summary>
        /// The visibility is written straight to the element, so a change made while ViewCone is
        /// still null raises the event but is never applied to the element afterwards.
        /// </summary>
        private void OnIncludeViewConeChanged(bool oldValue, bool newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue)
            {
                RoutedEvent = IncludeViewConeChangedEvent
            };
            RaiseEvent(args);

            // Returns before touching ViewCone when it does not exist yet; only the event above
            // has been raised.
            if (ViewCone == null) return;
            ViewCone.Visibility = newValue ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region IncludeAngleCone Dependency Property

        public static DependencyProperty IncludeAngleConeProperty = DependencyProperty.Register("IncludeAngleCone", typeof(bool), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIncludeAngleConeChanged));

        public bool IncludeAngleCone
        {
            get { return (bool)GetValue(IncludeAngleConeProperty); }
            set { SetValue(IncludeAngleConeProperty, value); }
        }

        private static void OnIncludeAngleConeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rotationControl = sender as BackgroundRotationControl;
            if (rotationControl == null) return;

            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;
            rotationControl.OnIncludeAngleConeChanged(oldValue, newValue);
        }

        public static readonly RoutedEvent IncludeAngleConeChangedEvent = EventManager.RegisterRoutedEvent("IncludeAngleConeChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BackgroundRotationControl));

        /// <summary>
        ///  Event raised when Angle is changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> IncludeAngleConeChanged
        {
            add
            {
                AddHandler(IncludeAngleConeChangedEvent, value);
            }
            remove
            {
                RemoveHandler(IncludeAngleConeChangedEvent, value);
            }
        }

        /// <summary>
        /// Same pattern as the view cone, applied to the AngleCone element.
        /// </summary>
        private void OnIncludeAngleConeChanged(bool oldValue, bool newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue)
            {
                RoutedEvent = IncludeAngleConeChangedEvent
            };
            RaiseEvent(args);

            if (AngleCone == null) return;
            AngleCone.Visibility = newValue ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region IncludeAngleFlags Dependency Property

        public static DependencyProperty IncludeAngleFlagsProperty = DependencyProperty.Register("IncludeAngleFlags", typeof(bool), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIncludeAngleFlagsChanged));

        public bool IncludeAngleFlags
        {
            get { return (bool)GetValue(IncludeAngleFlagsProperty); }
            set { SetValue(IncludeAngleFlagsProperty, value); }
        }

        private static void OnIncludeAngleFlagsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rotationControl = sender as BackgroundRotationControl;
            if (rotationControl == null) return;

            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;
            rotationControl.OnIncludeAngleFlagsChanged(oldValue, newValue);
        }

        public static readonly RoutedEvent IncludeAngleFlagsChangedEvent = EventManager.RegisterRoutedEvent("IncludeAngleFlagsChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BackgroundRotationControl));

        /// <summary>
        ///  Event raised when Angle is changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> IncludeAngleFlagsChanged
        {
            add
            {
                AddHandler(IncludeAngleFlagsChangedEvent, value);
            }
            remove
            {
                RemoveHandler(IncludeAngleFlagsChangedEvent, value);
            }
        }

        /// <summary>
        /// One flag shows or hides both edge lines and both flag triangles together. Each element
        /// is checked separately, so the ones that exist are updated even if others are null.
        /// </summary>
        private void OnIncludeAngleFlagsChanged(bool oldValue, bool newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue)
            {
                RoutedEvent = IncludeAngleFlagsChangedEvent
            };
            RaiseEvent(args);

            var visibility = newValue ? Visibility.Visible : Visibility.Collapsed;
            if (LeftLine != null) LeftLine.Visibility = visibility;
            if (LeftAnglePolygon != null) LeftAnglePolygon.Visibility = visibility;
            if (RightLine != null) RightLine.Visibility = visibility;
            if (RightAnglePolygon != null) RightAnglePolygon.Visibility = visibility;
        }
        #endregion

        #region Hidden Dependency Properties

        /// <summary>
        /// Protected layout values. Their defaults hold only until the first RecalcLayout that
        /// passes the size guard, and after that they follow the canvas size.
        /// </summary>
        protected static DependencyProperty LeftEdgeProperty = DependencyProperty.Register("LeftEdge", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double LeftEdge
        {
            get { return (double)GetValue(LeftEdgeProperty); }
            set { SetValue(LeftEdgeProperty, value); }
        }

        /// <summary>
        /// Equal to the margin after layout, like LeftEdge.
        /// </summary>
        protected static DependencyProperty TopEdgeProperty = DependencyProperty.Register("TopEdge", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(10.0,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double TopEdge
        {
            get { return (double)GetValue(TopEdgeProperty); }
            set { SetValue(TopEdgeProperty, value); }
        }

        /// <summary>
        /// After layout this equals the whole side length, margin plus diameter plus margin.
        /// </summary>
        protected static DependencyProperty RightEdgeProperty = DependencyProperty.Register("RightEdge", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(290.0,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double RightEdge
        {
            get { return (double)GetValue(RightEdgeProperty); }
            set { SetValue(RightEdgeProperty, value); }
        }

        protected static DependencyProperty BottomEdgeProperty = DependencyProperty.Register("BottomEdge", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(290.0,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double BottomEdge
        {
            get { return (double)GetValue(BottomEdgeProperty); }
            set { SetValue(BottomEdgeProperty, value); }
        }

        /// <summary>
        /// Kept in sync with CenterPointX and CenterPointY, which RecalcLayout sets from the same
        /// point, so the single coordinates can be used where a Point cannot.
        /// </summary>
        protected static DependencyProperty CenterPointProperty = DependencyProperty.Register("CenterPoint", typeof(Point), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(new Point(150,150),FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected Point CenterPoint
        {
            get { return (Point)GetValue(CenterPointProperty); }
            set { SetValue(CenterPointProperty, value); }
        }

        /// <summary>
        /// RecalcLayout always sets this together with Radius, and Radius is half of it.
        /// </summary>
        protected static DependencyProperty DiameterProperty = DependencyProperty.Register("Diameter", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(280.0,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double Diameter
        {
            get { return (double)GetValue(DiameterProperty); }
            set { SetValue(DiameterProperty, value); }
        }

        protected static DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(140.0,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,  null));

        protected double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// Rim point for ViewTopAngle, set only by UpdateViewArc(true).
        /// </summary>
        protected static DependencyProperty LeftViewLinePointProperty = DependencyProperty.Register("LeftViewLinePoint", typeof(Point), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(new Point(245, 50),FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected Point LeftViewLinePoint
        {
            get { return (Point)GetValue(LeftViewLinePointProperty); }
            set { SetValue(LeftViewLinePointProperty, value); }
        }

        protected static DependencyProperty RightViewLinePointProperty = DependencyProperty.Register("RightViewLinePoint", typeof(Point), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(new Point(245, 250),FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected Point RightViewLinePoint
        {
            get { return (Point)GetValue(RightViewLinePointProperty); }
            set { SetValue(RightViewLinePointProperty, value); }
        }

        /// <summary>
        /// The cone's anticlockwise edge point on the rim. It is the fixed edge during a Bottom
        /// drag and the base of the left flag.
        /// </summary>
        protected static DependencyProperty LeftAngleLinePointProperty = DependencyProperty.Register("LeftAngleLinePoint", typeof(Point), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(new Point(245, 50),FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected Point LeftAngleLinePoint
        {
            get { return (Point)GetValue(LeftAngleLinePointProperty); }
            set { SetValue(LeftAngleLinePointProperty, value); }
        }

        /// <summary>
        /// The cone's clockwise edge point on the rim. It is the fixed edge during a Top drag and
        /// the base of the right flag.
        /// </summary>
        protected static DependencyProperty RightAngleLinePointProperty = DependencyProperty.Register("RightAngleLinePoint", typeof(Point), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(new Point(245, 250),FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected Point RightAngleLinePoint
        {
            get { return (Point)GetValue(RightAngleLinePointProperty); }
            set { SetValue(RightAngleLinePointProperty, value); }
        }

        protected static DependencyProperty ArcSizeProperty = DependencyProperty.Register("ArcSize", typeof(Size), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(new Size(140, 140),FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected Size ArcSize
        {
            get { return (Size)GetValue(ArcSizeProperty); }
            set { SetValue(ArcSizeProperty, value); }
        }

        /// <summary>
        /// No code in this class assigns this flag, so it keeps its false default unless something
        /// outside sets it.
        /// </summary>
        protected static DependencyProperty ViewAngleConeIsLargeArcProperty = DependencyProperty.Register("ViewAngleConeIsLargeArc", typeof(bool), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected bool ViewAngleConeIsLargeArc
        {
            get { return (bool) GetValue(ViewAngleConeIsLargeArcProperty); }
            set
            {
                var val = value;
                SetValue(ViewAngleConeIsLargeArcProperty, val);
            }
        }

        /// <summary>
        /// Set by the WidthAngle callback whenever the width exceeds π.
        /// </summary>
        protected static DependencyProperty AngleConeIsLargeArcProperty =
            DependencyProperty.Register("AngleConeIsLargeArc", typeof(bool), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected bool AngleConeIsLargeArc
        {
            get { return (bool)GetValue(AngleConeIsLargeArcProperty); }
            set
            {
                var val = value;
                SetValue(AngleConeIsLargeArcProperty, val);
            }
        }

        /// <summary>
        /// Registered under the name TrackingPointDiameter. Both RecalcLayout and
        /// UpdateRotationAnglePoint read it as a full diameter.
        /// </summary>
        protected static DependencyProperty TrackingPointRadiusProperty = DependencyProperty.Register("TrackingPointDiameter", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double TrackingPointDiameter
        {
            get { return (double)GetValue(TrackingPointRadiusProperty); }
            set { SetValue(TrackingPointRadiusProperty, value); }
        }

        /// <summary>
        /// Canvas left of the tracking dot's bounding box, which puts the dot's centre on the rim
        /// point for RotationAngle.
        /// </summary>
        protected static DependencyProperty TrackingPointLeftProperty = DependencyProperty.Register("TrackingPointLeft", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(145.0,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double TrackingPointLeft
        {
            get { return (double)GetValue(TrackingPointLeftProperty); }
            set { SetValue(TrackingPointLeftProperty, value); }
        }

        protected static DependencyProperty TrackingPointTopProperty = DependencyProperty.Register("TrackingPointTop", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(5.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double TrackingPointTop
        {
            get { return (double)GetValue(TrackingPointTopProperty); }
            set { SetValue(TrackingPointTopProperty, value); }
        }

        /// <summary>
        /// Plain X coordinate of CenterPoint, also used as the centre for the vertical grid lines.
        /// </summary>
        protected static DependencyProperty CenterPointXProperty = DependencyProperty.Register("CenterPointX", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(150.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double CenterPointX
        {
            get { return (double)GetValue(CenterPointXProperty); }
            set { SetValue(CenterPointXProperty, value); }
        }

        protected static DependencyProperty CenterPointYProperty = DependencyProperty.Register("CenterPointY", typeof(double), typeof(BackgroundRotationControl), new FrameworkPropertyMetadata(150.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected double CenterPointY
        {
            get { return (double)GetValue(CenterPointYProperty); }
            set { SetValue(CenterPointYProperty, value); }
        }

        /// <summary>
        /// Registered under the name LeftAnglePolygonPointCollection, the same as the CLR property
        /// below, although the field uses a different word. This default collection object is
        /// shared by every instance, which UpdateAngleFlag never modifies because it assigns new
        /// collections.
        /// </summary>
        protected static DependencyProperty TopAnglePolygonPointCollectionProperty =
            DependencyProperty.Register("LeftAnglePolygonPointCollection", typeof(PointCollection), typeof(BackgroundRotationControl),
                new FrameworkPropertyMetadata(new PointCollection
                {
                    new Point(50, 50),
                    new Point(60, 50),
                    new Point(55, 45),
                    new Point(50, 50)
                }, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected PointCollection LeftAnglePolygonPointCollection
        {
            get { return (PointCollection) GetValue(TopAnglePolygonPointCollectionProperty); }
            set { SetValue(TopAnglePolygonPointCollectionProperty, value); }
        }

        /// <summary>
        /// Registered under the name RightAnglePolygonPointCollection. Like the left one, its
        /// shared default is replaced and never edited.
        /// </summary>
        protected static DependencyProperty BottomAnglePolygonPointCollectionProperty =
            DependencyProperty.Register("RightAnglePolygonPointCollection", typeof(PointCollection), typeof(BackgroundRotationControl),
                new FrameworkPropertyMetadata(new PointCollection
                {
                    new Point(50, 50),
                    new Point(60, 50),
                    new Point(55, 55),
                    new Point(50, 50)
                }, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

        protected PointCollection RightAnglePolygonPointCollection
        {
            get { return (PointCollection) GetValue(BottomAnglePolygonPointCollectionProperty); }
            set { SetValue(BottomAnglePolygonPointCollectionProperty, value); }
        }

        #endregion

        #endregion

        /// <summary>
        /// Converts the chosen view angle to a rim point. It must run again after any change to
        /// CenterPoint or Radius, which is why RecalcLayout calls it for both rim points.
        /// </summary>
        protected void UpdateViewArc(bool topArc)
        {
            Point angle_point = PointOnCircle(topArc ? ViewTopAngle : ViewBottomAngle);

            if (topArc) LeftViewLinePoint = angle_point;
            else RightViewLinePoint = angle_point;
        }

        /// <summary>
        /// Centres the tracking dot on the rim point for RotationAngle by moving its top-left
        /// corner back by half the dot diameter. Example with centre (100,100), Radius 92 and
        /// diameter 16: an angle of 0 gives rim point (100,8), so Left is 92 and Top is 0.
        /// </summary>
        protected void UpdateRotationAnglePoint()
        {
            Point angle_point = PointOnCircle(RotationAngle);

            double radius = TrackingPointDiameter / 2;

            TrackingPointLeft = angle_point.X - radius;
            TrackingPointTop = angle_point.Y - radius;
        }

        /// <summary>
        /// Places the two cone edges half the width on each side of the rotation and then rebuilds
        /// both flags. The flags read the edge points just assigned, so they must be updated after
        /// those points. Example: rotation 0 and width π/2 put the edges at -π/4 and +π/4.
        /// </summary>
        protected void UpdateAngleArc()
        {
            double angle = WidthAngle * .5;

            LeftAngleLinePoint = PointOnCircle(RotationAngle - angle);
            RightAngleLinePoint = PointOnCircle(RotationAngle + angle);

            UpdateAngleFlag(true);
            UpdateAngleFlag(false);
        }

        /// <summary>
        /// Rotates the top of the circle about the centre by the given angle. Positive angles turn
        /// clockwise on screen. Example with centre (100,100) and Radius 92: 0 gives (100,8), π/2
        /// gives (192,100) and -π/2 gives (8,100).
        /// </summary>
        protected Point PointOnCircle(double angleInRadians)
        {
            Matrix transform_matrix =
                new RotateTransform(RhinoMath.ToDegrees(angleInRadians), CenterPoint.X, CenterPoint.Y).Value;

            return Point.Multiply(new Point(CenterPoint.X, CenterPoint.Y - Radius), transform_matrix);
        }

        /// <summary>
        /// Builds a triangle from three points: the rim point, a point pushed outward from the rim
        /// along the edge direction, and a point sideways from that one. Each step is one unit
        /// shorter than the margin held in LeftEdge.
        /// </summary>
        protected void UpdateAngleFlag(bool leftArc)
        {
            Point linePoint = leftArc ? LeftAngleLinePoint : RightAngleLinePoint;

            Vector lineVector = linePoint - CenterPoint;
            // Normalizing makes the flag size depend only on the margin and not on how far the rim
            // point is from the centre.
            lineVector.Normalize();

            lineVector *= LeftEdge - 1;

            Point basePoint = linePoint + lineVector;

            Matrix matrix = Matrix.Identity;
            // For the left edge the sideways step turns a quarter turn anticlockwise, and for the
            // right edge clockwise, so each flag points away from the inside of the cone. At the
            // top of the circle the outward vector (0,-1) becomes (-1,0) for the left flag and
            // (1,0) for the right flag.
            matrix.Rotate(leftArc ? -90 : 90);

            Vector stubVector = matrix.Transform(lineVector);

            Point stubPoint = basePoint + stubVector;

            // A new collection is assigned each time. This replaces the property value, so its
            // change is reported, and the shared default collection is never modified.
            var flagArc = new PointCollection { linePoint, basePoint, stubPoint };

            if (leftArc) LeftAnglePolygonPointCollection = flagArc;
            else RightAnglePolygonPointCollection = flagArc;

        }

        /// <summary>
        /// Which handle the current drag moves: the tracking dot (Point), the LeftAnglePolygon flag
        /// (Top), the RightAnglePolygon flag (Bottom), or none (Nothing).
        /// </summary>
        private enum DragMode
        {
            Nothing,
            Point,
            Top,
            Bottom
        }


    }
}
