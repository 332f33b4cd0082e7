using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Flamingo.Windows.UserControls
{

    [TemplatePart(Name = "PART_Button", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_Image", Type = typeof(System.Windows.Controls.Image))]
    public class LockButton : Control
    {
        /// <summary>
        /// The names must match the x:Name values in the control template, or GetTemplateChild
        /// finds nothing.
        /// </summary>
        internal const string PART_Button = "PART_Button";
        internal const string PART_Image = "PART_Image";


        #region IsOnLeft Property

        /// <summary>
        /// Identifies the <see cref="F:Flamingo.Windows.UserControls.LockButton.IsOnLeftProperty"/> dependency property.
        /// </summary>
        public static DependencyProperty IsOnLeftProperty =
            DependencyProperty.Register("IsOnLeft", typeof(bool), typeof(LockButton),
                                        new FrameworkPropertyMetadata(true,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnIsOnLeftChanged));


        /// <summary>
        /// Gets or sets the IsOnLeft property. This dependency property 
        /// indicates IsOnLeft.
        /// </summary>
        public bool IsOnLeft
        {
            get { return (bool)GetValue(IsOnLeftProperty); }
            set { SetValue(IsOnLeftProperty, value); }
        }

        /// <summary>
        /// Handles changes to the IsOnLeft property.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnIsOnLeftChanged(
             DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as LockButton;
            if (control == null) return;
            var oldValue = (bool)e.OldValue;
            var newValue = (bool)e.NewValue;
            // The picture is refreshed before the routed event is raised, so handlers already see
            // the matching Source.
            control.SynchSource();
            control.OnIsOnLeftChanged(oldValue, newValue);
        }


        /// <summary>
        /// Identifies the <see cref="F:Flamingo.Windows.UserControls.LockButton.IsOnLeftProperty"/> routed event.
        /// </summary>
        public static readonly RoutedEvent
            IsOnLeftChangedEvent =
                EventManager.RegisterRoutedEvent("IsOnLeftChanged",
                                                 RoutingStrategy.Bubble,
                                                 typeof(RoutedPropertyChangedEventHandler<bool>),
                                                 typeof(LockButton));

        /// <summary>
        /// Occurs when the IsOnLeft property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> IsOnLeftChanged
        {
            add { AddHandler(IsOnLeftChangedEvent, value); }
            remove { RemoveHandler(IsOnLeftChangedEvent, value); }
        }

        /// <summary>
        /// Handles changes to the IsOnLeft property.
        /// </summary>
        /// <param name="oldValue">The old value of the IsOnLeft property.</param>
        /// <param name="newValue">The new value of the IsOnLeft property.</param>
        private void OnIsOnLeftChanged(
            bool oldValue, bool newValue)
        {
            // The routed event bubbles, so a parent panel can watch several lock buttons with one
            // handler.
            var args = new RoutedPropertyChangedEventArgs<bool>(
                oldValue, newValue)
            {
                RoutedEvent = IsOnLeftChangedEvent
            };
            RaiseEvent(args);
        }
        #endregion

        #region IsChecked Property

        /// <summary>
        /// Identifies the <see cref="F:Flamingo.Windows.UserControls.LockButton.IsCheckedProperty"/> dependency property.
        /// </summary>
        public static DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(LockButton),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnIsCheckedChanged));


        /// <summary>
        /// Gets or sets the IsChecked property. This dependency property 
        /// indicates IsChecked.
        /// </summary>
        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Handles changes to the IsChecked property.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnIsCheckedChanged(
             DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as LockButton;
            if (control == null) return;
            var oldValue = (bool?)e.OldValue;
            var newValue = (bool?)e.NewValue;
            // The picture is refreshed before the change is announced, so bubbling handlers read
            // the new Source.
            control.SynchSource();
            control.OnIsCheckedChanged(oldValue, newValue);
        }


        /// <summary>
        /// Identifies the <see cref="F:Flamingo.Windows.UserControls.LockButton.IsCheckedProperty"/> routed event.
        /// </summary>
        public static readonly RoutedEvent
            IsCheckedChangedEvent =
                EventManager.RegisterRoutedEvent("IsCheckedChanged",
                                                 RoutingStrategy.Bubble,
                                                 typeof(RoutedPropertyChangedEventHandler<bool?>),
                                                 typeof(LockButton));

        /// <summary>
        /// Occurs when the IsChecked property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool?> IsCheckedChanged
        {
            add { AddHandler(IsCheckedChangedEvent, value); }
            remove { RemoveHandler(IsCheckedChangedEvent, value); }
        }

        /// <summary>
        /// Handles changes to the IsChecked property.
        /// </summary>
        /// <param name="oldValue">The old value of the IsChecked property.</param>
        /// <param name="newValue">The new value of the IsChecked property.</param>
        private void OnIsCheckedChanged(
            bool? oldValue, bool? newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<bool?>(
                oldValue, newValue)
            {
                RoutedEvent = IsCheckedChangedEvent
            };
            RaiseEvent(args);
        }
        #endregion
        #region IsThreeState Property

        /// <summary>
        /// Identifies the <see cref="F:Flamingo.Windows.UserControls.LockButton.IsThreeStateProperty"/> dependency property.
        /// </summary>
        public static DependencyProperty IsThreeStateProperty =
            DependencyProperty.Register("IsThreeState", typeof(bool), typeof(LockButton),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnIsThreeStateChanged));


        /// <summary>
        /// Gets or sets the IsThreeState property. This dependency property 
        /// indicates IsThreeState.
        /// </summary>
        public bool IsThreeState
        {
            get { return (bool)GetValue(IsThreeStateProperty); }
            set { SetValue(IsThreeStateProperty, value); }
        }

        /// <summary>
        /// Handles changes to the IsThreeState property.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnIsThreeStateChanged(
             DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as LockButton;
            if (control == null) return;
            var oldValue = (bool)e.OldValue;
            var newValue = (bool)e.NewValue;
            // Three-state mode only affects the next click, so the picture is not refreshed here.
            // A current null value stays until a click or a set changes it.
            control.OnIsThreeStateChanged(oldValue, newValue);
        }


        /// <summary>
        /// Identifies the <see cref="F:Flamingo.Windows.UserControls.LockButton.IsThreeStateProperty"/> routed event.
        /// </summary>
        public static readonly RoutedEvent
            IsThreeStateChangedEvent =
                EventManager.RegisterRoutedEvent("IsThreeStateChanged",
                                                 RoutingStrategy.Bubble,
                                                 typeof(RoutedPropertyChangedEventHandler<bool>),
                                                 typeof(LockButton));

        /// <summary>
        /// Occurs when the IsThreeState property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> IsThreeStateChanged
        {
            add { AddHandler(IsThreeStateChangedEvent, value); }
            remove { RemoveHandler(IsThreeStateChangedEvent, value); }
        }

        /// <summary>
        /// Handles changes to the IsThreeState property.
        /// </summary>
        /// <param name="oldValue">The old value of the IsThreeState property.</param>
        /// <param name="newValue">The new value of the IsThreeState property.</param>
        private void OnIsThreeStateChanged(
            bool oldValue, bool newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<bool>(
                oldValue, newValue)
            {
                RoutedEvent = IsThreeStateChangedEvent
            };
            RaiseEvent(args);
        }
        #endregion
        #region Source Property

        /// <summary>
        /// Identifies the <see cref="F:Flamingo.Windows.UserControls.LockButton.SourceProperty"/> dependency property.
        /// </summary>
        public static DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(string), typeof(LockButton),
                                        new FrameworkPropertyMetadata(string.Empty,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnSourceChanged));


        /// <summary>
        /// Gets or sets the Source property. This dependency property 
        /// indicates Source.
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Handles changes to the Source property.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnSourceChanged(
             DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as LockButton;
            if (control == null) return;
            var oldValue = (string)e.OldValue;
            var newValue = (string)e.NewValue;
            control.OnSourceChanged(oldValue, newValue);
        }


        /// <summary>
        /// Identifies the <see cref="F:Flamingo.Windows.UserControls.LockButton.SourceProperty"/> routed event.
        /// </summary>
        public static readonly RoutedEvent
            SourceChangedEvent =
                EventManager.RegisterRoutedEvent("SourceChanged",
                                                 RoutingStrategy.Bubble,
                                                 typeof(RoutedPropertyChangedEventHandler<string>),
                                                 typeof(LockButton));

        /// <summary>
        /// Occurs when the Source property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<string> SourceChanged
        {
            add { AddHandler(SourceChangedEvent, value); }
            remove { RemoveHandler(SourceChangedEvent, value); }
        }

        /// <summary>
        /// Handles changes to the Source property.
        /// </summary>
        /// <param name="oldValue">The old value of the Source property.</param>
        /// <param name="newValue">The new value of the Source property.</param>
        private void OnSourceChanged(
            string oldValue, string newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<string>(
                oldValue, newValue)
            {
                RoutedEvent = SourceChangedEvent
            };
            RaiseEvent(args);
        }
        #endregion

        #region Members

        private ButtonBase _button;

        #endregion

        #region Constructor

        static LockButton()
        {
            // Points the default style key at this type, so the theme style with PART_Button and
            // PART_Image is looked up for LockButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LockButton), new FrameworkPropertyMetadata(typeof(LockButton)));
        }

        public LockButton()
            : base()
        {
            SetUpCommands();
        }

        /// <summary>
        /// Sets the first picture from the default values, then keeps it in step with enabled-state
        /// and checked-state changes. Placement changes are handled in the IsOnLeft callback.
        /// </summary>
        private void SetUpCommands()
        {
            SynchSource();
            // IsEnabled has no callback of its own here, so without this handler a disabled
            // control would keep the enabled picture.
            IsEnabledChanged += (sender, e) =>
                {
                    SynchSource();
                };
            IsCheckedChanged += (oldValue, newValue) =>
                {
                    SynchSource();
                };
        }

        /// <summary>
        /// Builds the pack-style resource path of the picture from IsChecked, IsOnLeft and
        /// IsEnabled, then stores it in Source. Any change to one of these three must call this
        /// method, or the picture goes stale.
        /// </summary>
        private void SynchSource()
        {
            string source = "/Flamingo.nXt.Common;component/Resources/";
            // Only false picks the unlinked picture, so both true and null (undecided) start from
            // "Linked"; null is told apart later by the "Indeterminate" suffix.
            source += IsChecked == false ? "UnLinked" : "Linked";
            source += IsOnLeft ? "Left" : "Right";
            // The suffix order is fixed as Disabled, then Indeterminate, then size, so the file
            // names must match it. For example, IsChecked null, IsOnLeft false and disabled give
            // "LinkedRightDisabledIndeterminate16x32.png".
            if (!IsEnabled) source += "Disabled";
            if (IsChecked == null) source += "Indeterminate";
            // Checked, on the left and enabled gives
            // "/Flamingo.nXt.Common;component/Resources/LinkedLeft16x32.png".
            source += "16x32.png";
            Source = source;
        }
        #endregion

        /// <summary>
        /// Swaps the templated button. The old button's handlers are detached first, so a
        /// re-applied template does not leave a stale button toggling this control.
        /// </summary>
        internal ButtonBase Button
        {
            get { return _button; }
            set
            {
                if (_button != null)
                {
                    _button.Click -= OnButtonClick;
                    _button.IsEnabledChanged -= OnButtonIsEnableChanged;
                }
                _button = value;

                if (_button != null)
                {
                    _button.Click += OnButtonClick;
                }
            }
        }

        /// <summary>
        /// Click handler of the templated button. It only writes IsChecked; the picture follows
        /// through the change callbacks.
        /// </summary>
        protected virtual void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // IsThreeState is read on each click, so switching it takes effect at the next click
            // without resetting IsChecked.
            if (IsThreeState)
            {
                // In three-state mode the cycle is null to false, false to true, true to null.
                // Each assignment raises IsCheckedChanged and refreshes the picture.
                if (IsChecked == null) IsChecked = false;
                else if (IsChecked == false) IsChecked = true;
                else IsChecked = null;
            }
            else
            {
                // In two-state mode the click only lands on true when the value was false. Both
                // true and null become false, so an undecided lock settles to unlinked.
                IsChecked = IsChecked != true && IsChecked != null;
            }
        }

        void OnButtonIsEnableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SynchSource();
        }

        #region Overrides of FrameworkElement
        public override void OnApplyTemplate()
        {
            // Runs each time a template is applied, so the button may be replaced during the
            // control's life.
            base.OnApplyTemplate();
            // The part is optional. When the template has no PART_Button, or it is not a
            // ButtonBase, Button becomes null and clicks do nothing.
            Button = GetTemplateChild(PART_Button) as ButtonBase;
        }

        #endregion
    }
}
