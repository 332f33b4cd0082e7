/*
 * A WPF button that lets the user pick an HDR file and shows a preview of it. A click runs
 * ButtonClicked through the Command. That method opens the HDR file dialog, stores the choice in
 * FileName and then copies it to OnButtonClicked. The FileName setter stores only names that
 * HdrImage can initialize, and a stored change rebuilds the Bitmap preview at the control's
 * current size. Each of the four dependency properties forwards its change callback to an instance
 * method that raises a matching bubbling routed event, so parent elements can listen for any of
 * them.
 */
using Flamingo.Geometry;
using Rhino.UI;
using RhinoWindows.Converters;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AppMessageBox = System.Windows.Forms.MessageBox;
using AppMessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using AppMessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using Localization = Rhino.UI.Localization;

namespace Flamingo.Windows.UserControls
{
    public partial class HdrButton : Button
    {
        /// <summary>
        /// The localized string defaults are looked up once, when the static fields initialize, not
        /// per instance.
        /// </summary>
        public static DependencyProperty OnButtonClickedProperty = DependencyProperty.Register("OnButtonClicked", typeof(string), typeof(HdrButton), new FrameworkPropertyMetadata(Localization.LocalizeString("Select HDR File", 276), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnOnButtonClickedChanged));
        public static readonly RoutedEvent OnButtonClickedChangedEvent = EventManager.RegisterRoutedEvent("OnButtonClickedChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(HdrButton));

        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(HdrButton), new FrameworkPropertyMetadata(Localization.LocalizeString("Select HDR File", 277), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));
        public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(HdrButton));

        public static DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(HdrButton), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFileNameChanged));
        public static readonly RoutedEvent FileNameChangedEvent = EventManager.RegisterRoutedEvent("FileNameChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(HdrButton));
        
        /// <summary>
        /// The default is null, so there is no preview until a readable FileName has been stored.
        /// </summary>
        public static DependencyProperty BitmapProperty = DependencyProperty.Register("Bitmap", typeof(BitmapImage), typeof(HdrButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBitmapChanged));
        public static readonly RoutedEvent BitmapChangedEvent = EventManager.RegisterRoutedEvent("BitmapChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<BitmapImage>), typeof(HdrButton));


        public HdrButton()
        {
            InitializeComponent();

            // Clicks reach ButtonClicked through the button's Command rather than a Click handler.
            Command = new RhinoWindows.Input.DelegateCommand(ButtonClicked, null);
        }


        public void ButtonClicked()
        {
            // The dialog opens on the current FileName. A cancel or any other non-success result
            // returns with every property unchanged.
            if (UI.FileDialog.GetHdrFileName(UI.Windows.MainRhinoWindow(), true, true, FileName, out var fileName) != Rhino.Commands.Result.Success)
            {
                return;
            }

            if (string.IsNullOrEmpty(fileName)) return;

            // This goes through the validating setter, so a file HdrImage rejects shows a message
            // box and leaves FileName as it was.
            FileName = fileName;
            // A mismatch means the setter refused the file, so the dialog opens again. This
            // repeats until the user picks a usable file or cancels. The comparison is ordinal and
            // case-sensitive.
            if (!fileName.Equals(FileName))
            {
                ButtonClicked();
                return;
            }
            // A dependency property runs its change callback only when the value actually changes.
            // Picking the same file as last time therefore raises no OnButtonClickedChanged event.
            OnButtonClicked = FileName;
        }


        public string OnButtonClicked
        {
            get { return (string)GetValue(OnButtonClickedProperty); }
            set { SetValue(OnButtonClickedProperty, value); }
        }

        /// <summary>
        /// Each property uses the same static callback pattern: cast the boxed old and new values
        /// and hand them to the instance overload, which raises the routed event.
        /// </summary>
        private static void OnOnButtonClickedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is HdrButton c)) return;

            var oldValue = (string)e.OldValue;
            var newValue = (string)e.NewValue;
            c.OnOnButtonClickedChanged(oldValue, newValue);
        }

        /// <summary>
        /// This CLR wrapper over the routed event lets handlers attach in XAML or code. Because the
        /// event bubbles, ancestors of the button can also handle it.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<string> OnButtonClickedChanged
        {
            add
            {
                AddHandler(OnButtonClickedChangedEvent, value);
            }
            remove
            {
                RemoveHandler(OnButtonClickedChangedEvent, value);
            }
        }

        private void OnOnButtonClickedChanged(string oldValue, string newValue)
        {
            var e = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue)
            {
                RoutedEvent = OnButtonClickedChangedEvent
            };
            RaiseEvent(e);
        }


        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is HdrButton c)) return;

            var oldValue = (string)e.OldValue;
            var newValue = (string)e.NewValue;
            c.OnTextChanged(oldValue, newValue);
        }

        public event RoutedPropertyChangedEventHandler<string> TextChanged
        {
            add
            {
                AddHandler(TextChangedEvent, value);
            }
            remove
            {
                RemoveHandler(TextChangedEvent, value);
            }
        }

        private void OnTextChanged(string oldValue, string newValue)
        {
            var e = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue)
            {
                RoutedEvent = TextChangedEvent
            };
            RaiseEvent(e);
        }


        public string FileName
        {
            get => (string)GetValue(FileNameProperty);
            set
            {
                // A temporary HdrImage checks that the file can be read before anything is stored,
                // and it is disposed when the block ends.
                using (var hdrImage = new HdrImage())
                {
                    if (!hdrImage.Initialize(value))
                    {
                        UI.MessageBox.Show(Localization.LocalizeString("Unsupported HDR file type", this, 278), Localization.LocalizeString("Bitmap Error", this, 279), AppMessageBoxButtons.OK, AppMessageBoxIcon.Exclamation);
                        return;
                    }
                    // Only this wrapper validates. Bindings and XAML write FileNameProperty
                    // through SetValue directly, so they skip the check.
                    SetValue(FileNameProperty, value);
                }
            }
        }

        private static void OnFileNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is HdrButton c)) return;

            var oldValue = e.OldValue as string;
            var newValue = e.NewValue as string;
            c.OnFileNameChanged(oldValue, newValue);
        }

        public event RoutedPropertyChangedEventHandler<string> FileNameChanged
        {
            add
            {
                AddHandler(FileNameChangedEvent, value);
            }
            remove
            {
                RemoveHandler(FileNameChangedEvent, value);
            }
        }

        private void OnFileNameChanged(string oldValue, string newValue)
        {
            var e = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue)
            {
                RoutedEvent = FileNameChangedEvent
            };
            // The event is raised before the preview is rebuilt, so FileNameChanged handlers still
            // see the old Bitmap.
            RaiseEvent(e);

            if (string.Equals(oldValue, newValue, StringComparison.Ordinal))
            {
                return;
            }

            // A name that Toolkit.FindFile cannot resolve clears the preview rather than leaving a
            // stale one.
            if (string.IsNullOrEmpty(Toolkit.FindFile(newValue)))
            {
                Bitmap = null;
                return;
            }

            using (var bitmap = new HdrImage())
            {
                // A file that exists but that HdrImage cannot read also clears the preview.
                if (!bitmap.Initialize(newValue))
                {
                    Bitmap = null;
                    return;
                }

                // Any exception during rendering or conversion is swallowed, and Bitmap then keeps
                // its previous value.
                try
                {
                    // The preview is sized to the control's current laid-out size, truncated to
                    // whole pixels. For example, a RenderSize of 120.7 by 80.2 gives a 120 by 80
                    // bitmap.
                    using (var imageBitmap = bitmap.ToBitmap(new System.Drawing.Size((int)RenderSize.Width, (int)RenderSize.Height)))
                    {
                        // Assigning Bitmap raises BitmapChanged, after FileNameChanged has already
                        // been raised for the same change.
                        Bitmap = new ImageConverter().Convert(imageBitmap, typeof(BitmapImage), null, null) as BitmapImage;
                    }

                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// This holds the preview built in OnFileNameChanged. It is null when the file could not be
        /// found or read.
        /// </summary>
        public BitmapImage Bitmap
        {
            get
            {
                return ((BitmapImage)GetValue(BitmapProperty));
            }
            set
            {
                SetValue(BitmapProperty, value);
            }
        }

        private static void OnBitmapChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is HdrButton c)) return;

            var oldValue = (BitmapImage)e.OldValue;
            var newValue = (BitmapImage)e.NewValue;
            c.OnBitmapChanged(oldValue, newValue);
        }

        public event RoutedPropertyChangedEventHandler<BitmapImage> BitmapChanged
        {
            add
            {
                AddHandler(BitmapChangedEvent, value);
            }
            remove
            {
                RemoveHandler(BitmapChangedEvent, value);
            }
        }

        private void OnBitmapChanged(BitmapImage oldValue, BitmapImage newValue)
        {
            var e = new RoutedPropertyChangedEventArgs<BitmapImage>(oldValue, newValue)
            {
                RoutedEvent = BitmapChangedEvent
            };
            RaiseEvent(e);
        }
    }
}
