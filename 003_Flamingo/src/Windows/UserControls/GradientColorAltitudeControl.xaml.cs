/*
 * An angle-picker control built around a vertical half circle. Three draggable handles set a top,
 * a middle and a bottom angle, and two more angles bound a view cone. Each angle is stored twice:
 * as a public radian dependency property and as a protected degree property with the opposite
 * sign. The changed callback of either side writes the other, so a binding and a mouse drag end in
 * the same state. RecalcLayout rebuilds all point and size properties from the canvas height on
 * every resize. A left-button press on a handle captures the mouse on MainCanvas, and each move
 * goes through TrackLineDrag into the matching degree setter, which keeps the handles in order.
 * Changes to the angle, flag and visibility properties raise bubbling routed events with the old
 * and new value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Rhino;

namespace Flamingo.Windows.UserControls
{
    /// <summary>
    /// Interaction logic for GradientColorAltitudeControl.xaml
    /// </summary>
    public partial class GradientColorAltitudeControl : UserControl 
    {
        /// <summary>
        /// A quarter turn, π/2 radians. It is the limit in both directions for all five radian
        /// angle setters; MINMAX_DEGREES is the same limit in degrees.
        /// </summary>
        const double MINMAX_RADIANS = 0.5*Math.PI;
        /// <summary>
        /// Limits ViewTopAngleInDegrees, ViewBottomAngleInDegrees, BottomAngleInDegrees and the
        /// drag angle; the top degree setter writes the matching -90 as a literal.
        /// </summary>
        const double MINMAX_DEGREES = 90;
        /// <summary>
        /// (π/3)·0.5 is π/6, thirty degrees. It is the default for TopAngle and ViewTopAngle, and
        /// its negative is the default for BottomAngle and ViewBottomAngle.
        /// </summary>
        const double DEFAULT_RADIANS = (Math.PI / 3)*0.5;
        const double DEFAULT_DEGREES = 30;

        /// <summary>
        /// The metadata makes bindings two-way without setting Mode on the binding. While this is
        /// true, the top and bottom degree setters clamp against the middle angle instead of
        /// against each other.
        /// </summary>
        public static DependencyProperty IncludeMiddleAngleProperty = DependencyProperty.Register(
            "IncludeMiddleAngle", typeof(bool), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(true,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIncludeMiddleAngleChanged));

        /// <summary>
        /// Only a wrapper over the dependency property; the element visibility changes live in the
        /// changed callback, so they also run when a binding sets the value without passing through
        /// here.
        /// </summary>
        public bool IncludeMiddleAngle
        {
            get { return (bool)GetValue(IncludeMiddleAngleProperty); }
            set { SetValue(IncludeMiddleAngleProperty, value); }
        }

        /// <summary>
        /// Static callback taken by the registration. WPF calls it only when the stored value
        /// actually differs, and it unboxes the old and new flags for the instance overload.
        /// </summary>
        private static void OnIncludeMiddleAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            // The as-cast plus null test makes a sender of any other type a no-op instead of an
            // InvalidCastException.
            if (control == null) return;
            // Cast the values to the correct type.
            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;
            // Call our sender's instance method.
            control.OnIncludeMiddleAngleChanged(oldValue, newValue);
        }
        /// <summary>
        /// A bubbling routed event, so handlers can be attached on this control or on any ancestor
        /// through AddHandler with this identifier.
        /// </summary>
        public static readonly RoutedEvent IncludeMiddleAngleChangedEvent = EventManager.RegisterRoutedEvent(
            "IncludeMiddleAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(GradientColorAltitudeControl));

        /// <summary>
        /// Exposes the routed event as an ordinary C# event by mapping add and remove onto the
        /// element's handler store.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> IncludeMiddleAngleChanged
        {
            add { this.AddHandler(IncludeMiddleAngleChangedEvent, value); }
            remove { this.RemoveHandler(IncludeMiddleAngleChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the IncludeMiddleAngleChanged event.
        /// </summary>
        private void OnIncludeMiddleAngleChanged(bool oldValue, bool newValue)
        {
            //Raise the IncludeMiddleAngleChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue);
            // RaiseEvent uses this identifier to find which handlers to call, so it is set before
            // raising.
            args.RoutedEvent = IncludeMiddleAngleChangedEvent;
            // Subscribers run synchronously here, before the handle and line visibility below
            // change, so they still see the old visibility.
            this.RaiseEvent(args);

            // MidAnglePolygon and MidAngleLine are fields connected by InitializeComponent. A
            // change arriving before that finds them null and only raises the event.
            if (MidAnglePolygon != null)
                MidAnglePolygon.Visibility = newValue ? Visibility.Visible : Visibility.Collapsed;

            // Collapsed rather than Hidden takes the line out of layout as well as out of view.
            if (MidAngleLine != null)
                MidAngleLine.Visibility = newValue ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// Same two-way, default-true pattern as IncludeMiddleAngle, but it governs only the
        /// ViewCone element.
        /// </summary>
        public static DependencyProperty IncludeViewConeProperty = DependencyProperty.Register(
            "IncludeViewCone", typeof(bool), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(true,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIncludeViewConeChanged));

        public bool IncludeViewCone
        {
            get { return (bool)GetValue(IncludeViewConeProperty); }
            set { SetValue(IncludeViewConeProperty, value); }
        }

        private static void OnIncludeViewConeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;
            // Call our sender's instance method.
            control.OnIncludeViewConeChanged(oldValue, newValue);
        }
        public static readonly RoutedEvent IncludeViewConeChangedEvent = EventManager.RegisterRoutedEvent(
            "IncludeViewConeChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(GradientColorAltitudeControl));

        public event RoutedPropertyChangedEventHandler<bool> IncludeViewConeChanged
        {
            add { this.AddHandler(IncludeViewConeChangedEvent, value); }
            remove { this.RemoveHandler(IncludeViewConeChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the IncludeViewConeChanged event.
        /// </summary>
        private void OnIncludeViewConeChanged(bool oldValue, bool newValue)
        {
            //Raise the IncludeViewConeChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue);
            args.RoutedEvent = IncludeViewConeChangedEvent;
            this.RaiseEvent(args);

            // Unlike the middle-angle callback this returns early, so anything added after this
            // test is also skipped while ViewCone is still unset.
            if (ViewCone == null) return;
            ViewCone.Visibility = newValue ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The default π/6 matches the TopAngleInDegrees default of -30, because the two sides
        /// convert with opposite signs: positive radians lie above the level line, negative degrees
        /// lie above it on the y-down canvas.
        /// </summary>
        public static DependencyProperty TopAngleProperty = DependencyProperty.Register(
            "TopAngle", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(DEFAULT_RADIANS,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTopAngleChanged));

        public double TopAngle
        {
            get { return (double)GetValue(TopAngleProperty); }
            set {
                // Clamps to [-π/2, π/2], so 2.0 is stored as about 1.5708. Only assignments
                // through this wrapper are clamped; a binding or a direct SetValue stores the raw
                // value.
                var angle = Math.Min(MINMAX_RADIANS, Math.Max(-MINMAX_RADIANS, value));
                SetValue(TopAngleProperty, angle); }
            
        }

        /// <summary>
        /// Runs for every real change of TopAngle, including the write-backs from
        /// OnTopAngleInDegreesChanged.
        /// </summary>
        private static void OnTopAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnTopAngleChanged(oldValue, newValue);
        }
        public static readonly RoutedEvent TopAngleChangedEvent = EventManager.RegisterRoutedEvent(
            "TopAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        public event RoutedPropertyChangedEventHandler<double> TopAngleChanged
        {
            add { this.AddHandler(TopAngleChangedEvent, value); }
            remove { this.RemoveHandler(TopAngleChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the TopAngleChanged event.
        /// </summary>
        private void OnTopAngleChanged(double oldValue, double newValue)
        {
            //Raise the TopAngleChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = TopAngleChangedEvent;
            this.RaiseEvent(args);

            // Pushes the value into the degree side through the TopAngleInDegrees setter, which
            // limits it by the middle or bottom angle. If the limit changes the degree value, its
            // callback writes the limited angle back here. Example: degrees -30 and middle 0;
            // setting TopAngle to -π/3 gives 60, clamped to 0. The callback then sets TopAngle to
            // 0, and the following degree write finds 0 already stored, which ends the round trip.
            TopAngleInDegrees = RhinoMath.ToDegrees(-newValue);
        }

        /// <summary>
        /// Default 0 is level with the arc centre and matches MiddleAngleInDegrees' default of 0.
        /// </summary>
        public static DependencyProperty MiddleAngleProperty = DependencyProperty.Register(
            "MiddleAngle", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(0d,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMiddleAngleChanged));

        /// <summary>
        /// Public radian middle angle. It is kept even while IncludeMiddleAngle is false, and the
        /// degree setter still holds it between top and bottom.
        /// </summary>
        public double MiddleAngle
        {
            get { return (double)GetValue(MiddleAngleProperty); }
            set
            {
                // Same ±π/2 clamp as TopAngle, also applied only through this wrapper.
                var angle = Math.Min(MINMAX_RADIANS, Math.Max(-MINMAX_RADIANS, value));
                SetValue(MiddleAngleProperty, angle); 
            }
        }

        private static void OnMiddleAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnMiddleAngleChanged(oldValue, newValue);
        }
        public static readonly RoutedEvent MiddleAngleChangedEvent = EventManager.RegisterRoutedEvent(
            "MiddleAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        public event RoutedPropertyChangedEventHandler<double> MiddleAngleChanged
        {
            add { this.AddHandler(MiddleAngleChangedEvent, value); }
            remove { this.RemoveHandler(MiddleAngleChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the MiddleAngleChanged event.
        /// </summary>
        private void OnMiddleAngleChanged(double oldValue, double newValue)
        {
            //Raise the MiddleAngleChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = MiddleAngleChangedEvent;
            this.RaiseEvent(args);

            // Goes through the MiddleAngleInDegrees setter, which keeps the middle between
            // TopAngleInDegrees and BottomAngleInDegrees whatever IncludeMiddleAngle says, and
            // writes back here if that moves it.
            MiddleAngleInDegrees = RhinoMath.ToDegrees(-newValue);
        }

        /// <summary>
        /// The default -π/6, below the level line, corresponds to BottomAngleInDegrees' default of
        /// 30.
        /// </summary>
        public static DependencyProperty BottomAngleProperty = DependencyProperty.Register(
            "BottomAngle", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(-DEFAULT_RADIANS,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBottomAngleChanged));

        public double BottomAngle
        {
            get { return (double)GetValue(BottomAngleProperty); }
            set
            {
                var angle = Math.Min(MINMAX_RADIANS, Math.Max(-MINMAX_RADIANS, value));
                SetValue(BottomAngleProperty, angle);
            }
        }

        private static void OnBottomAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnBottomAngleChanged(oldValue, newValue);
        }
        public static readonly RoutedEvent BottomAngleChangedEvent = EventManager.RegisterRoutedEvent(
            "BottomAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        public event RoutedPropertyChangedEventHandler<double> BottomAngleChanged
        {
            add { this.AddHandler(BottomAngleChangedEvent, value); }
            remove { this.RemoveHandler(BottomAngleChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the BottomAngleChanged event.
        /// </summary>
        private void OnBottomAngleChanged(double oldValue, double newValue)
        {
            //Raise the BottomAngleChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = BottomAngleChangedEvent;
            this.RaiseEvent(args);

            // Flipped into BottomAngleInDegrees, whose setter keeps it at most 90 and no higher
            // than the middle or top angle. A limited value flows back into BottomAngle through
            // that property's callback.
            BottomAngleInDegrees = RhinoMath.ToDegrees(-newValue);
        }

        /// <summary>
        /// View cone upper bound in radians. Unlike the handle angles, nothing orders it against
        /// ViewBottomAngle.
        /// </summary>
        public static DependencyProperty ViewTopAngleProperty = DependencyProperty.Register(
            "ViewTopAngle", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(DEFAULT_RADIANS,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewTopAngleChanged));

        public double ViewTopAngle
        {
            get { return (double)GetValue(ViewTopAngleProperty); }
            set
            {
                // The setter writes both stores itself, radians and their degree mirror, so π/4
                // also stores -45 degrees.
                var angle = Math.Min(MINMAX_RADIANS, Math.Max(-MINMAX_RADIANS, value));
                SetValue(ViewTopAngleProperty, angle);
                // This direct SetValue skips the clamping degree setter, but the degree property's
                // changed callback still runs and moves the view arc start.
                SetValue(ViewTopAngleInDegreesProperty, RhinoMath.ToDegrees(-angle));
            }

        }

        /// <summary>
        /// The only static callback that filters out small changes before forwarding.
        /// </summary>
        private static void OnViewTopAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Changes no larger than RhinoMath.SqrtEpsilon stop here, so neither the routed event
            // nor the degree update happens for them; ViewBottomAngle's callback forwards every
            // change.
            if (Math.Abs(oldValue - newValue) > RhinoMath.SqrtEpsilon)
                // Call our sender's instance method.
                control.OnViewTopAngleChanged(oldValue, newValue);
        }
        public static readonly RoutedEvent ViewTopAngleChangedEvent = EventManager.RegisterRoutedEvent(
            "ViewTopAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        public event RoutedPropertyChangedEventHandler<double> ViewTopAngleChanged
        {
            add { this.AddHandler(ViewTopAngleChangedEvent, value); }
            remove { this.RemoveHandler(ViewTopAngleChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the ViewTopAngleChanged event.
        /// </summary>
        private void OnViewTopAngleChanged(double oldValue, double newValue)
        {
            //Raise the ViewTopAngleChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = ViewTopAngleChangedEvent;
            this.RaiseEvent(args);

            // Goes through the ViewTopAngleInDegrees setter, which limits to ±90 and rewrites the
            // radian store. The mutual writes stop as soon as a write leaves a value unchanged.
            ViewTopAngleInDegrees = RhinoMath.ToDegrees(-newValue);
        }

        /// <summary>
        /// View cone lower bound in radians; the default -π/6 is 30 degrees below the level line.
        /// </summary>
        public static DependencyProperty ViewBottomAngleProperty = DependencyProperty.Register(
            "ViewBottomAngle", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(-DEFAULT_RADIANS,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewBottomAngleChanged));

        public double ViewBottomAngle
        {
            get { return (double)GetValue(ViewBottomAngleProperty); }
            set
            {
                // Same clamp as ViewTopAngle, followed by the same pair of stores. For example,
                // -π/3 stores 60 in ViewBottomAngleInDegrees.
                var angle = Math.Min(MINMAX_RADIANS, Math.Max(-MINMAX_RADIANS, value));
                SetValue(ViewBottomAngleProperty, angle);
                SetValue(ViewBottomAngleInDegreesProperty, RhinoMath.ToDegrees(-angle));
            }
        }

        private static void OnViewBottomAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnViewBottomAngleChanged(oldValue, newValue);
        }
        public static readonly RoutedEvent ViewBottomAngleChangedEvent = EventManager.RegisterRoutedEvent(
            "ViewBottomAngleChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        public event RoutedPropertyChangedEventHandler<double> ViewBottomAngleChanged
        {
            add { this.AddHandler(ViewBottomAngleChangedEvent, value); }
            remove { this.RemoveHandler(ViewBottomAngleChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the ViewBottomAngleChanged event.
        /// </summary>
        private void OnViewBottomAngleChanged(double oldValue, double newValue)
        {
            //Raise the ViewBottomAngleChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = ViewBottomAngleChangedEvent;
            this.RaiseEvent(args);

            // Flips into degrees; the resulting degree callback calls UpdateViewArcBottom, so the
            // cone end follows radian changes made by a binding.
            ViewBottomAngleInDegrees = RhinoMath.ToDegrees(-newValue);
        }

        #region Internal Dependency Properties

        protected static readonly DependencyProperty MainCanvasWidthProperty = DependencyProperty.Register(
            "MainCanvasWidth", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(50d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected double MainCanvasWidth
        {
            get { return (double)GetValue(MainCanvasWidthProperty); }
            set { SetValue(MainCanvasWidthProperty, value); }
        }

        /// <summary>
        /// Degree mirror of TopAngle, negative above the level line because WPF rotations turn
        /// clockwise on a y-down canvas.
        /// </summary>
        protected static readonly DependencyProperty TopAngleInDegreesProperty = DependencyProperty.Register(
            "TopAngleInDegrees", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(-30d,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTopAngleInDegreesChanged));

        protected double TopAngleInDegrees
        {
            get { return (double)GetValue(TopAngleInDegreesProperty); }
            set
            {
                // The upper limit is the next handle down: the middle angle when it is included,
                // otherwise the bottom angle. With middle 0 and bottom 30, a value of 10 is stored
                // as 0 when the middle is included and as 10 when it is not.
                var maxValue = IncludeMiddleAngle ? MiddleAngleInDegrees : BottomAngleInDegrees;
                // -90 is straight up. A value of -120 becomes -90.
                var value2 = Math.Max(-90, Math.Min(maxValue, value));
                SetValue(TopAngleInDegreesProperty, value2);
            }
        }

        protected static void OnTopAngleInDegreesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnTopAngleInDegreesChanged(oldValue, newValue);
        }
        /// <summary>
        /// The identifier is private while the event is protected, so outside code cannot attach to
        /// it through AddHandler, but subclasses can through the event.
        /// </summary>
        static readonly RoutedEvent TopAngleInDegreesChangedEvent = EventManager.RegisterRoutedEvent(
            "TopAngleInDegreesChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        protected event RoutedPropertyChangedEventHandler<double> TopAngleInDegreesChanged
        {
            add { this.AddHandler(TopAngleInDegreesChangedEvent, value); }
            remove { this.RemoveHandler(TopAngleInDegreesChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the TopAngleInDegreesChanged event.
        /// </summary>
        protected void OnTopAngleInDegreesChanged(double oldValue, double newValue)
        {
            //Raise the TopAngleInDegreesChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = TopAngleInDegreesChangedEvent;
            this.RaiseEvent(args);

            // Writes back to TopAngle, which clamps to ±π/2. If the radian value changes,
            // OnTopAngleChanged sends the same degree value back, and that write stops because
            // nothing changed.
            TopAngle = RhinoMath.ToRadians(-newValue);
        }

        /// <summary>
        /// Visibility kept as text with default "Visible"; the callback parses it into the
        /// Visibility enum only to report changes.
        /// </summary>
        protected static readonly DependencyProperty MiddleAngleVisibilityProperty = DependencyProperty.Register(
            "MiddleAngleVisibility", typeof (string), typeof (GradientColorAltitudeControl), new FrameworkPropertyMetadata ("Visible",
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMiddleAngleVisibilityChanged));

        protected string MiddleAngleVisibility
        {
            get { return GetValue(MiddleAngleVisibilityProperty) as string; }
            set { SetValue(MiddleAngleVisibilityProperty, value); }
        }

        protected static void OnMiddleAngleVisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            Visibility oldVisibility, newVisibility;
            // TryParse leaves the default member, Visible, when the text names no member, so null
            // or unknown text reports as Visible.
            Enum.TryParse(e.OldValue as string, out oldVisibility);
            Enum.TryParse(e.NewValue as string, out newVisibility);
            // The enum is reported as its number: Visible 0, Hidden 1, Collapsed 2. A change from
            // "Visible" to "Collapsed" raises the event with 0 and 2.
            double oldValue = (double)oldVisibility;
            double newValue = (double)newVisibility;
            // Call our sender's instance method.
            control.OnMiddleAngleVisibilityChanged(oldValue, newValue);
        }
        /// <summary>
        /// Typed as a double event because the callback above reports the parsed enum as a number.
        /// </summary>
        static readonly RoutedEvent MiddleAngleVisibilityChangedEvent = EventManager.RegisterRoutedEvent(
            "MiddleAngleVisibilityChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        protected event RoutedPropertyChangedEventHandler<double> MiddleAngleVisibilityChanged
        {
            add { this.AddHandler(MiddleAngleVisibilityChangedEvent, value); }
            remove { this.RemoveHandler(MiddleAngleVisibilityChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the MiddleAngleVisibilityChanged event.
        /// </summary>
        protected void OnMiddleAngleVisibilityChanged(double oldValue, double newValue)
        {
            //Raise the MiddleAngleVisibilityChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = MiddleAngleVisibilityChangedEvent;
            // Only raises the event; no element visibility in this class is set from this
            // property.
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Degree form of MiddleAngle, default 0, level with the arc centre.
        /// </summary>
        protected static readonly DependencyProperty MiddleAngleInDegreesProperty = DependencyProperty.Register(
            "MiddleAngleInDegrees", typeof (double), typeof (GradientColorAltitudeControl), new FrameworkPropertyMetadata((double)0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMiddleAngleInDegreesChanged));

        protected double MiddleAngleInDegrees
        {
            get { return (double) GetValue(MiddleAngleInDegreesProperty); }
            set
            {
                // The bottom limit is applied first, then the top. With top -30 and bottom 30, -50
                // becomes -30 and 45 becomes 30. Because Max runs last, the top value wins if the
                // two limits ever cross.
                var value2 = Math.Max(TopAngleInDegrees, Math.Min(BottomAngleInDegrees, value));
                SetValue(MiddleAngleInDegreesProperty, value2);
            }
        }

        protected static void OnMiddleAngleInDegreesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnMiddleAngleInDegreesChanged(oldValue, newValue);
        }
        static readonly RoutedEvent MiddleAngleInDegreesChangedEvent = EventManager.RegisterRoutedEvent(
            "MiddleAngleInDegreesChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        protected event RoutedPropertyChangedEventHandler<double> MiddleAngleInDegreesChanged
        {
            add { this.AddHandler(MiddleAngleInDegreesChangedEvent, value); }
            remove { this.RemoveHandler(MiddleAngleInDegreesChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the MiddleAngleInDegreesChanged event.
        /// </summary>
        protected void OnMiddleAngleInDegreesChanged(double oldValue, double newValue)
        {
            //Raise the MiddleAngleInDegreesChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = MiddleAngleInDegreesChangedEvent;
            this.RaiseEvent(args);

            // Back to radians with the sign flipped. A middle value already held between top and
            // bottom passes MiddleAngle's ±π/2 clamp unchanged.
            MiddleAngle = RhinoMath.ToRadians(-newValue);
        }

        /// <summary>
        /// Degree form of BottomAngle; the default 30 lies below the level line.
        /// </summary>
        protected static readonly DependencyProperty BottomAngleInDegreesProperty = DependencyProperty.Register(
            "BottomAngleInDegrees", typeof (double), typeof (GradientColorAltitudeControl), new FrameworkPropertyMetadata((double)30,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBottomAngleInDegreesChanged));

        protected double BottomAngleInDegrees
        {
            get { return (double)GetValue(BottomAngleInDegreesProperty); }
            set
            {
                // The lower limit is the middle angle when included, otherwise the top angle, and
                // 90 (straight down) is the upper limit. With middle 0, a drag to -20 is stored as
                // 0, and 135 would become 90.
                var minValue = IncludeMiddleAngle ? MiddleAngleInDegrees : TopAngleInDegrees;
                var value2 = Math.Max(minValue, Math.Min(MINMAX_DEGREES, value));
                SetValue(BottomAngleInDegreesProperty, value2);
            }
        }

        protected static void OnBottomAngleInDegreesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnBottomAngleInDegreesChanged(oldValue, newValue);
        }
        static readonly RoutedEvent BottomAngleInDegreesChangedEvent = EventManager.RegisterRoutedEvent(
            "BottomAngleInDegreesChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        protected event RoutedPropertyChangedEventHandler<double> BottomAngleInDegreesChanged
        {
            add { this.AddHandler(BottomAngleInDegreesChangedEvent, value); }
            remove { this.RemoveHandler(BottomAngleInDegreesChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the BottomAngleInDegreesChanged event.
        /// </summary>
        protected void OnBottomAngleInDegreesChanged(double oldValue, double newValue)
        {
            //Raise the BottomAngleInDegreesChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = BottomAngleInDegreesChangedEvent;
            this.RaiseEvent(args);

            // Updates the public radian property; its callback sends the same degree value back,
            // which changes nothing.
            BottomAngle = RhinoMath.ToRadians(-newValue);
        }

        /// <summary>
        /// The geometry defaults here equal RecalcLayout's output for a 100-pixel-high canvas: unit
        /// 50 and a step of 10. TopArcLineStart sits one step below the top at (0, 10).
        /// </summary>
        protected static readonly DependencyProperty TopArcLineStartProperty = DependencyProperty.Register(
            "TopArcLineStart", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(0, 10),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point TopArcLineStart
        {
            get { return (Point)GetValue(TopArcLineStartProperty); }
            set { SetValue(TopArcLineStartProperty, value); }
        }

        /// <summary>
        /// One step above the bottom, (0, 90) at height 100.
        /// </summary>
        protected static readonly DependencyProperty BottomArcLineEndProperty = DependencyProperty.Register(
              "BottomArcLineEnd", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(0, 90),
                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point BottomArcLineEnd
        {
            get { return (Point)GetValue(BottomArcLineEndProperty); }
            set { SetValue(BottomArcLineEndProperty, value); }
        }

        /// <summary>
        /// RecalcLayout keeps this line level, from the arc centre (0, unit) to the arc edge (unit,
        /// unit); the defaults are that line for unit 50.
        /// </summary>
        protected static readonly DependencyProperty AngleLineX1Property = DependencyProperty.Register(
          "AngleLineX1", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(0d,
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected double AngleLineX1
        {
            get { return (double)GetValue(AngleLineX1Property); }
            set { SetValue(AngleLineX1Property, value); }
        }

        protected static readonly DependencyProperty AngleLineX2Property = DependencyProperty.Register(
          "AngleLineX2", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(50d,
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected double AngleLineX2
        {
            get { return (double)GetValue(AngleLineX2Property); }
            set { SetValue(AngleLineX2Property, value); }
        }

        protected static readonly DependencyProperty AngleLineY1Property = DependencyProperty.Register(
          "AngleLineY1", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(50d,
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected double AngleLineY1
        {
            get { return (double)GetValue(AngleLineY1Property); }
            set { SetValue(AngleLineY1Property, value); }
        }

        protected static readonly DependencyProperty AngleLineY2Property = DependencyProperty.Register(
          "AngleLineY2", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(50d,
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected double AngleLineY2
        {
            get { return (double)GetValue(AngleLineY2Property); }
            set { SetValue(AngleLineY2Property, value); }
        }

        /// <summary>
        /// Relative origin with y = unit / (unit + step/2). At height 100 this is 50 / 55 ≈ 0.909,
        /// which is this default.
        /// </summary>
        protected static readonly DependencyProperty AnglePolygonRenderTransformOriginProperty = DependencyProperty.Register(
          "AnglePolygonRenderTransformOrigin", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(0, .909),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point AnglePolygonRenderTransformOrigin
        {
            get { return (Point)GetValue(AnglePolygonRenderTransformOriginProperty); }
            set { SetValue(AnglePolygonRenderTransformOriginProperty, value); }
        }

        /// <summary>
        /// Closed triangle pt1, pt2, pt3, pt1 from RecalcLayout at height 100: base from (50, 50)
        /// to (60, 50), apex 5 above at (55, 45), pointing up.
        /// </summary>
        protected static readonly DependencyProperty TopAnglePolygonPointCollectionProperty = DependencyProperty.Register(
            "TopAnglePolygonPointCollection", typeof(PointCollection), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new PointCollection()
            {
                new Point(50,50),
                new Point(60,50),
                new Point(55,45),
                new Point(50,50), 
            },
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected PointCollection TopAnglePolygonPointCollection
        {
            get { return (PointCollection)GetValue(TopAnglePolygonPointCollectionProperty); }
            set { SetValue(TopAnglePolygonPointCollectionProperty, value); }
        }

        /// <summary>
        /// Closed diamond pt1, pt4, pt2, pt3, pt1 around the base midpoint, reaching 5 below and 5
        /// above it.
        /// </summary>
        protected static readonly DependencyProperty MiddleAnglePolygonPointCollectionProperty = DependencyProperty.Register(
            "MiddleAnglePolygonPointCollection", typeof(PointCollection), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new PointCollection()
            {
                new Point(50,50),
                new Point(55,55),
                new Point(60,50),
                new Point(55,45),
                new Point(50,50),  
            },
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected PointCollection MiddleAnglePolygonPointCollection
        {
            get { return (PointCollection)GetValue(MiddleAnglePolygonPointCollectionProperty); }
            set { SetValue(MiddleAnglePolygonPointCollectionProperty, value); }
        }

        /// <summary>
        /// Closed triangle pt1, pt4, pt2, pt1, the top handle mirrored so its apex points down to
        /// (55, 55).
        /// </summary>
        protected static readonly DependencyProperty BottomAnglePolygonPointCollectionProperty = DependencyProperty.Register(
            "BottomAnglePolygonPointCollection", typeof(PointCollection), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new PointCollection()
            {
                new Point(50,50),
                new Point(60,50),
                new Point(55,55),
                new Point(50,50), 
            },
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected PointCollection BottomAnglePolygonPointCollection
        {
            get { return (PointCollection)GetValue(BottomAnglePolygonPointCollectionProperty); }
            set { SetValue(BottomAnglePolygonPointCollectionProperty, value); }
        }

        /// <summary>
        /// Both radii equal unit, half the height. Since ArcStart and ArcEnd are two radii apart,
        /// any arc joining them with this size is a half circle.
        /// </summary>
        protected static readonly DependencyProperty ArcSizeProperty = DependencyProperty.Register(
          "ArcSize", typeof(Size), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Size(50, 50),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Size ArcSize
        {
            get { return (Size)GetValue(ArcSizeProperty); }
            set { SetValue(ArcSizeProperty, value); }
        }

        protected static readonly DependencyProperty ArcStartProperty = DependencyProperty.Register(
          "ArcStart", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(0, 0),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point ArcStart
        {
            get { return (Point)GetValue(ArcStartProperty); }
            set { SetValue(ArcStartProperty, value); }
        }

        protected static readonly DependencyProperty ArcEndProperty = DependencyProperty.Register(
          "ArcEnd", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(0, 100),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point ArcEnd
        {
            get { return (Point)GetValue(ArcEndProperty); }
            set { SetValue(ArcEndProperty, value); }
        }

        /// <summary>
        /// Pivot for the drag angle in TrackLineDrag and for both view-arc rotations. RecalcLayout
        /// always places it at x 0, halfway down.
        /// </summary>
        protected static readonly DependencyProperty ArcCenterProperty = DependencyProperty.Register(
          "ArcCenter", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(0, 50),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point ArcCenter
        {
            get { return (Point)GetValue(ArcCenterProperty); }
            set { SetValue(ArcCenterProperty, value); }
        }

        /// <summary>
        /// A centre tick one step long, half a step each side of ArcCenter: y 45 to 55 at height
        /// 100.
        /// </summary>
        protected static readonly DependencyProperty CenterLineStartProperty = DependencyProperty.Register(
          "CenterLineStart", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(0,45),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point CenterLineStart
        {
            get { return (Point)GetValue(CenterLineStartProperty); }
            set { SetValue(CenterLineStartProperty, value); }
        }

        protected static readonly DependencyProperty CenterLineEndProperty = DependencyProperty.Register(
          "CenterLineEnd", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(0, 55),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point CenterLineEnd
        {
            get { return (Point)GetValue(CenterLineEndProperty); }
            set { SetValue(CenterLineEndProperty, value); }
        }

        /// <summary>
        /// A level tick one step long ending on the arc edge, (40, 50) to (50, 50) at height 100.
        /// </summary>
        protected static readonly DependencyProperty ZeroDegreeLineStartProperty = DependencyProperty.Register(
          "ZeroDegreeLineStart", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(40d, 50d),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point ZeroDegreeLineStart
        {
            get { return (Point)GetValue(ZeroDegreeLineStartProperty); }
            set { SetValue(ZeroDegreeLineStartProperty, value); }
        }

        protected static readonly DependencyProperty ZeroDegreeLineEndProperty = DependencyProperty.Register(
          "ZeroDegreeLineEnd", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(50d, 50d),
              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point ZeroDegreeLineEnd
        {
            get { return (Point)GetValue(ZeroDegreeLineEndProperty); }
            set { SetValue(ZeroDegreeLineEndProperty, value); }
        }

        /// <summary>
        /// The constructor replaces this default with the rotated point, about (43.3, 25) for the
        /// default geometry.
        /// </summary>
        protected static readonly DependencyProperty ViewArcStartProperty = DependencyProperty.Register(
            "ViewArcStart", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(25,25),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point ViewArcStart
        {
            get { return (Point)GetValue(ViewArcStartProperty); }
            set { SetValue(ViewArcStartProperty, value); }
        }

        protected static readonly DependencyProperty ViewArcEndProperty = DependencyProperty.Register(
            "ViewArcEnd", typeof(Point), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(new Point(25,75),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected Point ViewArcEnd
        {
            get { return (Point)GetValue(ViewArcEndProperty); }
            set { SetValue(ViewArcEndProperty, value); }
        }

        /// <summary>
        /// Degree form of ViewTopAngle, default -30, above the level line.
        /// </summary>
        protected static readonly DependencyProperty ViewTopAngleInDegreesProperty = DependencyProperty.Register(
            "ViewTopAngleInDegrees", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata(-30d,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewTopAngleInDegreesChanged));

        protected double ViewTopAngleInDegrees
        {
            get { return (double)GetValue(ViewTopAngleInDegreesProperty); }
            set
            {
                // Clamped to ±90 only, with no ordering against ViewBottomAngleInDegrees. 100
                // stores 90 here and -π/2 in the radian store.
                var value2 = Math.Max(-MINMAX_DEGREES, Math.Min(MINMAX_DEGREES, value));
                SetValue(ViewTopAngleInDegreesProperty, value2);
                SetValue(ViewTopAngleProperty, RhinoMath.ToRadians(-value2));
            }
        }

        private static void OnViewTopAngleInDegreesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnViewTopAngleInDegreesChanged(oldValue, newValue);
        }
        protected static readonly RoutedEvent ViewTopAngleInDegreesChangedEvent = EventManager.RegisterRoutedEvent(
            "ViewTopAngleInDegreesChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        protected event RoutedPropertyChangedEventHandler<double> ViewTopAngleInDegreesChanged
        {
            add { this.AddHandler(ViewTopAngleInDegreesChangedEvent, value); }
            remove { this.RemoveHandler(ViewTopAngleInDegreesChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the ViewTopAngleInDegreesChanged event.
        /// </summary>
        protected void OnViewTopAngleInDegreesChanged(double oldValue, double newValue)
        {
            //Raise the ViewTopAngleInDegreesChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = ViewTopAngleInDegreesChangedEvent;
            this.RaiseEvent(args);

            // Keeps the radian side in step through the clamping ViewTopAngle setter. Once both
            // stores agree, the remaining writes leave values unchanged and fire nothing.
            ViewTopAngle = RhinoMath.ToRadians(-newValue);

            // Moves the cone start after each degree change. It reads ArcCenter and ArcSize, so
            // RecalcLayout also calls it after changing those.
            UpdateViewArcTop();
        }

        /// <summary>
        /// Degree form of ViewBottomAngle, default 30, below the level line.
        /// </summary>
        protected static readonly DependencyProperty ViewBottomAngleInDegreesProperty = DependencyProperty.Register(
            "ViewBottomAngleInDegrees", typeof(double), typeof(GradientColorAltitudeControl), new FrameworkPropertyMetadata((double)30,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewBottomAngleInDegreesChanged));

        protected double ViewBottomAngleInDegrees
        {
            get { return (double)GetValue(ViewBottomAngleInDegreesProperty); }
            set
            {
                // Same ±90 clamp and direct radian write as the top view angle, so -120 stores -90
                // and π/2.
                var value2 = Math.Max(-MINMAX_DEGREES, Math.Min(MINMAX_DEGREES, value));
                SetValue(ViewBottomAngleInDegreesProperty, value2);
                SetValue(ViewBottomAngleProperty, RhinoMath.ToRadians(-value2));
            }
        }

        private static void OnViewBottomAngleInDegreesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Cast the sender to the correct type.
            var control = sender as GradientColorAltitudeControl;
            if (control == null) return;
            // Cast the values to the correct type.
            double oldValue = (double)e.OldValue;
            double newValue = (double)e.NewValue;
            // Call our sender's instance method.
            control.OnViewBottomAngleInDegreesChanged(oldValue, newValue);
        }
        protected static readonly RoutedEvent ViewBottomAngleInDegreesChangedEvent = EventManager.RegisterRoutedEvent(
            "ViewBottomAngleInDegreesChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(GradientColorAltitudeControl));

        protected event RoutedPropertyChangedEventHandler<double> ViewBottomAngleInDegreesChanged
        {
            add { this.AddHandler(ViewBottomAngleInDegreesChangedEvent, value); }
            remove { this.RemoveHandler(ViewBottomAngleInDegreesChangedEvent, value); }
        }

        /// <summary>
        /// A method that raises the ViewBottomAngleInDegreesChanged event.
        /// </summary>
        protected void OnViewBottomAngleInDegreesChanged(double oldValue, double newValue)
        {
            //Raise the ViewBottomAngleInDegreesChanged event so any subscribers know it has changed.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = ViewBottomAngleInDegreesChangedEvent;
            this.RaiseEvent(args);

            ViewBottomAngle = RhinoMath.ToRadians(-newValue);

            // Moves the cone end after each degree change, including ones that began as a radian
            // change from a binding.
            UpdateViewArcBottom();
        }

        #endregion

        /// <summary>
        /// SizeChanged is attached before InitializeComponent; RecalcLayout returns early until
        /// MainCanvas exists and has a positive rendered height.
        /// </summary>
        public GradientColorAltitudeControl()
        {
            SizeChanged += (sender, e) => RecalcLayout();
            this.InitializeComponent();


            // Places the cone ends from the default geometry. Centre (0, 50), radius 50 and -30
            // degrees give ViewArcStart ≈ (43.3, 25); +30 gives ViewArcEnd ≈ (43.3, 75).
            UpdateViewArcTop();
            UpdateViewArcBottom();
        }

        /// <summary>
        /// Derives every geometry property from MainCanvas's rendered height and sets
        /// MainCanvas.Width to half of it. Nothing else in this class sets these point properties.
        /// </summary>
        private void RecalcLayout()
        {
            // Skips the pass while the canvas is missing or has not been measured, since a zero
            // height would make every point collapse onto the origin.
            if (MainCanvas == null || MainCanvas.RenderSize.Height <= 0) return;
            // Height-based layout
            double unit = (MainCanvas.RenderSize.Height - 0) / 2;
            // The canvas is made half as wide as tall, exactly the radius of an arc that spans its
            // full height.
            MainCanvas.Width = unit;
            double dim = unit + unit;
            // A tenth of the height, 10 at height 100. It sets the tick lengths and the size of
            // the handle shapes.
            double thirdWidth = dim * 0.1;

            // The radius equals unit, so ArcStart (0, 0) and ArcEnd (0, dim) lie one radius above
            // and below ArcCenter.
            ArcSize = new Size(unit, unit);

            // The edge ticks sit one step in from each end of the vertical edge: y 10 and y 90 at
            // height 100.
            TopArcLineStart = new Point(0, thirdWidth);
            ArcStart = new Point(0, 0);
            ArcCenter = new Point(0, unit);
            ArcEnd = new Point(0, dim);
            BottomArcLineEnd = new Point(0, dim - thirdWidth);

            // Reads ArcCenter, set just above, so these lines must stay after it.
            CenterLineStart = new Point(0, ArcCenter.Y - thirdWidth / 2);
            CenterLineEnd = new Point(0, ArcCenter.Y + thirdWidth / 2);

            // center-to-edge level line
            ZeroDegreeLineStart = new Point(0 + unit - thirdWidth, ArcCenter.Y);
            ZeroDegreeLineEnd = new Point(0 + unit, ArcCenter.Y);

            // Always level; any rotation to the current angle is not applied here.
            AngleLineX1 = 0;
            AngleLineY1 = ArcCenter.Y;
            AngleLineX2 = 0 + unit;
            AngleLineY2 = ArcCenter.Y;

            var wdth2 = thirdWidth / 2;
            // unit 50 and half-step 5 give 50 / 55 ≈ 0.909.
            AnglePolygonRenderTransformOrigin = new Point(0, unit / (unit + wdth2));

            // Handle vertices at the arc's right edge on the level line. pt1 is on the edge, pt2
            // one step further out, and pt3 and pt4 half a step above and below the midpoint: (50,
            // 50), (60, 50), (55, 45) and (55, 55) at height 100.
            var pt1 = new Point(0 + unit, ArcCenter.Y);
            var pt2 = new Point(0 + unit + thirdWidth, ArcCenter.Y);
            var pt3 = new Point(0 + unit + wdth2, ArcCenter.Y - wdth2);
            var pt4 = new Point(0 + unit + wdth2, ArcCenter.Y + wdth2);

            // The top handle points up, the middle is a diamond, and the bottom points down; each
            // collection repeats pt1 to close the outline.
            TopAnglePolygonPointCollection = new PointCollection() { pt1, pt2, pt3, pt1 };
            MiddleAnglePolygonPointCollection = new PointCollection() { pt1, pt4, pt2, pt3, pt1 };
            BottomAnglePolygonPointCollection = new PointCollection() { pt1, pt4, pt2, pt1 };

            // Must run after ArcCenter and ArcSize are set, because both rotations read them.
            UpdateViewArcTop();
            UpdateViewArcBottom();
        }

        /// <summary>
        /// Which handle is being dragged. It starts as None, is set by the hit test on press and is
        /// cleared on release; moves are ignored while it is None.
        /// </summary>
        private TrackingMode m_tracking_mode;
        private void StartLineDrag(object sender, MouseEventArgs e)
        {
            var posit = e.GetPosition(MainCanvas);
            // InputHitTest returns the topmost hit-testable element under the point, so a handle
            // starts a drag only where nothing lies over it.
            var ht = MainCanvas.InputHitTest(posit);

            // Handles are checked top, middle, bottom. A null hit or any other element leaves the
            // mode None, and the press does nothing.
            if (TopAnglePolygon.Equals(ht)) m_tracking_mode = TrackingMode.Top;
            else if (MidAnglePolygon.Equals(ht)) m_tracking_mode = TrackingMode.Middle;
            else if (BotAnglePolygon.Equals(ht)) m_tracking_mode = TrackingMode.Bottom;
            else m_tracking_mode = TrackingMode.None;

            if (m_tracking_mode == TrackingMode.None) return;

            // Capturing keeps move and button-up events coming to MainCanvas after the pointer
            // leaves it, so the drag can continue and end outside the canvas.
            MainCanvas.CaptureMouse();
            // Applies the press position at once, so the handle jumps to the pointer before any
            // move.
            TrackLineDrag(sender, e);
        }

        private void EndLineDrag(object sender, MouseEventArgs e)
        {
            // A release without an active drag, including one whose press missed the handles, is
            // ignored and leaves capture untouched.
            if (m_tracking_mode == TrackingMode.None) return;

            // The final position is applied before the mode is cleared, since TrackLineDrag does
            // nothing once the mode is None.
            TrackLineDrag(sender, e);
            m_tracking_mode = TrackingMode.None;

            // Checked first so a release after capture was already lost does not release it again.
            if (MainCanvas.IsMouseCaptured) MainCanvas.ReleaseMouseCapture();

        }

        private void TrackLineDrag(object sender, MouseEventArgs e)
        {
            // Mouse moves with no drag in progress end here, so plain hovering changes nothing.
            if (m_tracking_mode == TrackingMode.None) return;

            var mp = e.GetPosition(MainCanvas);
            Vector v1 = new Vector(1, 0);
            Vector v2 = mp - ArcCenter;
            // Angle from the level direction (1, 0) to the pointer, measured from ArcCenter;
            // AngleBetween is signed and negative above the centre. With centre (0, 50), pointer
            // (30, 20) gives vector (30, -30), which is -45. Pointer (-10, 40) gives -135, which
            // is clamped to -90.
            double angleInDegrees = Math.Max(-MINMAX_DEGREES, Math.Min(MINMAX_DEGREES, Vector.AngleBetween(v1, v2)));

            // Assigns through the degree setters so top, middle and bottom stay ordered. Their
            // callbacks then update the public radian properties and raise both events.
            switch (m_tracking_mode)
            {
                case TrackingMode.Top:
                    TopAngleInDegrees = angleInDegrees;
                    break;

                case TrackingMode.Middle:
                    MiddleAngleInDegrees = angleInDegrees;
                    break;

                case TrackingMode.Bottom:
                    BottomAngleInDegrees = angleInDegrees;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Left-button press on MainCanvas starts a drag when it lands on one of the three handles.
        /// </summary>
        private void MainCanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartLineDrag(sender, e);
        }

        /// <summary>
        /// Left-button release ends any active drag and frees the mouse capture.
        /// </summary>
        private void MainCanvasMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EndLineDrag(sender, e);
        }

        /// <summary>
        /// Fires on every move with or without a button pressed; TrackLineDrag returns at once
        /// unless a drag is active.
        /// </summary>
        private void MainCanvasMouseMove(object sender, MouseEventArgs e)
        {
            TrackLineDrag(sender, e);
        }

        /// <summary>
        /// Rotates the point one radius right of ArcCenter by ViewTopAngleInDegrees about
        /// ArcCenter. WPF rotates positive angles clockwise on screen, so -30 with centre (0, 50)
        /// and radius 50 lands at about (43.3, 25).
        /// </summary>
        protected void UpdateViewArcTop()
        {
            var t = new RotateTransform(ViewTopAngleInDegrees, ArcCenter.X, ArcCenter.Y);
            // ArcSize.Width serves as the radius; RecalcLayout sets it to unit, matching the arc.
            var pt = new Point(ArcCenter.X + ArcSize.Width, ArcCenter.Y);
            var pt2 = t.Transform(pt);

            ViewArcStart = pt2;
        }

        /// <summary>
        /// Same rotation using ViewBottomAngleInDegrees. 30 degrees with the default geometry gives
        /// about (43.3, 75), below the centre.
        /// </summary>
        protected void UpdateViewArcBottom()
        {
            var t = new RotateTransform(ViewBottomAngleInDegrees, ArcCenter.X, ArcCenter.Y);
            var pt = new Point(ArcCenter.X + ArcSize.Width, ArcCenter.Y);
            var pt2 = t.Transform(pt);

            ViewArcEnd = pt2;
        }

        /// <summary>
        /// None is 0, so a fresh m_tracking_mode field means no drag is active.
        /// </summary>
        private enum TrackingMode
        {
            None = 0,
            Top = 1,
            Middle = 2,
            Bottom = 3,
        }
    }
}
