/*
 * Shows an image on a WPF button, taken either from a user-chosen image file or from a render
 * texture in a Rhino document, and can act as an eyedropper over that image. A normal click runs
 * the button's command, which prompts for a file; the FileName setter validates the path and the
 * change callback loads it into Bitmap, unless render texture mode is on. In that mode, changing
 * RenderTextureId looks up the texture in the document given by DocumentRuntimeSerialNumber and
 * builds a MaterialImage. That image is rasterized at the control's current size into Bitmap, and
 * redrawn on resize or masked-color changes. When IsColorPicker is set, mouse movement maps the
 * pointer to a texture pixel to update TrackingColor and the cursor, and a click over the image
 * raises ColorPicked instead of running the command. Every dependency property except
 * TextureImageCursor raises a matching bubbling routed event when its value changes.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Flamingo.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Render;
using Rhino.UI;
using RhinoWindows.Converters;
using RhinoWindows.Input;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Input.Cursors;
using FormsMessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using MediaStretch = System.Windows.Media.Stretch;
using Point = System.Windows.Point;
using Localization = Rhino.UI.Localization;

namespace Flamingo.Windows.UserControls
{
  public partial class BitmapButton : Button
  {
    /// <summary>
    /// Each public property below follows the same pattern: it registers with two-way binding by
    /// default, and its static change callback forwards typed old and new values to an instance
    /// method that raises the paired routed event. ButtonClicked writes the accepted path here, so
    /// two-way bindings on this property see each successful pick.
    /// </summary>
    public static DependencyProperty OnButtonClickedProperty = DependencyProperty.Register("OnButtonClicked", typeof(string), typeof(BitmapButton), new FrameworkPropertyMetadata(Localization.LocalizeString("Select Bitmap", 175), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnOnButtonClickedChanged));
    public static readonly RoutedEvent OnButtonClickedChangedEvent = EventManager.RegisterRoutedEvent("OnButtonClickedChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(BitmapButton));
    public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(BitmapButton), new FrameworkPropertyMetadata(Localization.LocalizeString("Select Bitmap", 176), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));
    public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(BitmapButton));
    public static DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(BitmapButton), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFileNameChanged));
    public static readonly RoutedEvent FileNameChangedEvent = EventManager.RegisterRoutedEvent("FileNameChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(BitmapButton));
    public static DependencyProperty BitmapProperty = DependencyProperty.Register("Bitmap", typeof(BitmapImage), typeof(BitmapButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBitmapChanged));
    public static readonly RoutedEvent BitmapChangedEvent = EventManager.RegisterRoutedEvent("BitmapChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<BitmapImage>), typeof(BitmapButton));
    public static DependencyProperty IsRenderTextureProperty = DependencyProperty.Register("IsRenderTexture", typeof(bool), typeof(BitmapButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsRenderTextureChanged));
    public static readonly RoutedEvent IsRenderTextureChangedEvent = EventManager.RegisterRoutedEvent("IsRenderTextureChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BitmapButton));
    /// <summary>
    /// Private cursor property with no change callback or routed event. PartImageOnMouseMove and
    /// ClearTrackingColor switch it between the dropper cursor and the arrow.
    /// </summary>
    private static readonly DependencyProperty g_texture_image_cursor_property = DependencyProperty.Register("TextureImageCursor", typeof(Cursor), typeof(BitmapButton), new FrameworkPropertyMetadata(Cursors.Arrow, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public static DependencyProperty ShowMaskedColorProperty = DependencyProperty.Register("ShowMaskedColor", typeof(bool), typeof(BitmapButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnShowMaskedColorChanged));
    public static readonly RoutedEvent ShowMaskedColorChangedEvent = EventManager.RegisterRoutedEvent("ShowMaskedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BitmapButton));
    public static DependencyProperty IsColorPickerProperty = DependencyProperty.Register("IsColorPicker", typeof(bool), typeof(BitmapButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsColorPickerChanged));
    public static readonly RoutedEvent IsColorPickerChangedEvent = EventManager.RegisterRoutedEvent("IsColorPickerChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BitmapButton));
    /// <summary>
    /// Used only when ShowMaskedColor is true, and then passed to MaterialImage.ToBitmap when the
    /// texture is rasterized.
    /// </summary>
    public static DependencyProperty MaskedColorProperty = DependencyProperty.Register("MaskedColor", typeof(System.Windows.Media.Color), typeof(BitmapButton), new FrameworkPropertyMetadata(Colors.Magenta, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMaskedColorChanged));
    public static readonly RoutedEvent MaskedColorChangedEvent = EventManager.RegisterRoutedEvent("MaskedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<System.Windows.Media.Color>), typeof(BitmapButton));
    public static DependencyProperty TrackingColorProperty = DependencyProperty.Register("TrackingColor", typeof(System.Windows.Media.Color), typeof(BitmapButton), new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTrackingColorChanged));
    public static readonly RoutedEvent TrackingColorChangedEvent = EventManager.RegisterRoutedEvent("TrackingColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<System.Windows.Media.Color>), typeof(BitmapButton));
    /// <summary>
    /// UpdateBitmapFromTexture sets this private property to Fill, because the texture bitmap is
    /// already rendered at the control's own size.
    /// </summary>
    private static readonly DependencyProperty TextureImageStretchModeProperty = DependencyProperty.Register("TextureImageStretchMode", typeof(System.Windows.Media.Stretch), typeof(BitmapButton), new FrameworkPropertyMetadata(System.Windows.Media.Stretch.Uniform, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextureImageStretchModeChanged));
    private static readonly RoutedEvent TextureImageStretchModeChangedEvent = EventManager.RegisterRoutedEvent("TextureImageStretchModeChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<System.Windows.Media.Stretch>), typeof(BitmapButton));
    /// <summary>
    /// Only selects the document that UpdateMaterialImage searches; changing it alone does not
    /// rebuild the image. Set it before RenderTextureId, or the texture lookup runs against the
    /// previous document.
    /// </summary>
    public static DependencyProperty DocumentRuntimeSerialNumberProperty = DependencyProperty.Register("DocumentRuntimeSerialNumber", typeof(uint), typeof(BitmapButton), new FrameworkPropertyMetadata(0U, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDocumentRuntimeSerialNumberChanged));
    public static readonly RoutedEvent DocumentRuntimeSerialNumberChangedEvent = EventManager.RegisterRoutedEvent("DocumentRuntimeSerialNumberChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<uint>), typeof(BitmapButton));
    /// <summary>
    /// Changing this is what triggers the texture lookup and the rasterization. Guid.Empty is the
    /// default, and a lookup that finds nothing leaves the button with no bitmap.
    /// </summary>
    public static DependencyProperty RenderTextureIdProperty = DependencyProperty.Register("RenderTextureId", typeof(Guid), typeof(BitmapButton), new FrameworkPropertyMetadata(Guid.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnRenderTextureIdChanged));
    public static readonly RoutedEvent RenderTextureIdChangedEvent = EventManager.RegisterRoutedEvent("RenderTextureIdChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Guid>), typeof(BitmapButton));
    /// <summary>
    /// Pixel size of the last texture rasterization, taken from RenderSize.
    /// BitmapPointFromMouseEventArgs passes it back to the material image to recover the draw
    /// scale.
    /// </summary>
    private System.Drawing.Size m_bitmap_size = System.Drawing.Size.Empty;
    /// <summary>
    /// Created in UpdateMaterialImage and disposed there when it is replaced. It stays null when
    /// the document, the content or a FlamingoRenderTexture cannot be found, and color picking
    /// needs it to be non-null.
    /// </summary>
    private MaterialImage m_material_image;
    /// <summary>
    /// The GDI bitmap that Bitmap is converted from. It is disposed and cleared at the start of
    /// each UpdateBitmapFromTexture, so it is non-null only after a successful rasterization.
    /// </summary>
    private Bitmap m_drawing_bitmap;
    /// <summary>
    /// Area inside the rasterized bitmap that the texture image occupies, as reported by ToBitmap.
    /// When it is empty, no mouse position maps to a pixel.
    /// </summary>
    private RectangleF m_drawing_rect = RectangleF.Empty;
    /// <summary>
    /// Lazily cached by DropperCursor.
    /// </summary>
    private Cursor m_dropper_cursor;

    #region Constructors

    public BitmapButton()
    {
      InitializeComponent();

      // A normal click runs this command through base.OnClick and opens the file prompt. In
      // color-picker mode, OnClick can raise ColorPicked and return before the command runs.
      Command = new DelegateCommand(ButtonClicked, null);
      SizeChanged += OnSizeChanged;
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      // Only texture bitmaps depend on the control size; file-based bitmaps are left for WPF to
      // stretch.
      if (IsRenderTexture == false)
        return;

      UpdateBitmapFromTexture();
    }

    #endregion

    /// <summary>
    /// Prompts for an image file, starting from the current FileName. The FileName setter may
    /// reject the file: it shows a message and leaves the old value in place. This method then
    /// finds the chosen name differs from FileName and prompts again. The loop ends when the user
    /// cancels, which gives an empty name, or picks a file that is accepted.
    /// </summary>
    public void ButtonClicked()
    {
      var file_name = RhinoGet.GetFileName(GetFileNameMode.OpenImage, FileName, Localization.LocalizeString("Bitmap Texture", 174), Flamingo.UI.Windows.MainRhinoWindow());

      if (string.IsNullOrEmpty(file_name))
        return;

      FileName = file_name;

      if (!file_name.Equals(FileName))
      {
        ButtonClicked();
        return;
      }

      // Reached only after the setter has stored the path, so OnButtonClicked always receives an
      // accepted file name.
      OnButtonClicked = FileName;
    }

    /// <summary>
    /// Gets or sets the OnButtonClicked property value
    /// </summary>
    public string OnButtonClicked
    {
      get { return (string)GetValue(OnButtonClickedProperty); }
      set { SetValue(OnButtonClickedProperty, value); }
    }

    /// <summary>
    /// WPF calls this only for BitmapButton instances in practice; the type check just guards the
    /// cast before the typed instance handler runs.
    /// </summary>
    private static void OnOnButtonClickedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (string)e.OldValue;
      var newValue = (string)e.NewValue;
      ctrl.OnOnButtonClickedChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<string> OnButtonClickedChanged
    {
      add { AddHandler(OnButtonClickedChangedEvent, value); }
      remove { RemoveHandler(OnButtonClickedChangedEvent, value); }
    }

    /// <summary>
    /// Raised after the property value has already changed, so handlers reading OnButtonClicked see
    /// the new value.
    /// </summary>
    private void OnOnButtonClickedChanged(string oldValue, string newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue) { RoutedEvent = OnButtonClickedChangedEvent };
      RaiseEvent(args);
    }

    /// <summary>
    /// Gets or sets the Text property value
    /// </summary>
    public string Text
    {
      get { return (string)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }

    private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (string)e.OldValue;
      var newValue = (string)e.NewValue;
      ctrl.OnTextChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<string> TextChanged
    {
      add { AddHandler(TextChangedEvent, value); }
      remove { RemoveHandler(TextChangedEvent, value); }
    }

    private void OnTextChanged(string oldValue, string newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue) { RoutedEvent = TextChangedEvent };
      RaiseEvent(args);
    }

    /// <summary>
    /// Gets or sets the FileName property value
    /// </summary>
    public string FileName
    {
      get { return (string)GetValue(FileNameProperty); }
      set
      {
        // ImageMap is used here only as a validity probe and is disposed at the end of the using
        // block. A file it cannot initialize never reaches the dependency property, so bindings
        // and FileNameChanged are not triggered.
        using (var image_map = new ImageMap())
        {
          if (image_map.Initialize(value) == false)
          {
            Flamingo.UI.MessageBox.Show(Localization.LocalizeString("Unsupported bitmap type", 177), Localization.LocalizeString("Bitmap Error", 178),
              System.Windows.Forms.MessageBoxButtons.OK, FormsMessageBoxIcon.Exclamation);
            return;
          }

          SetValue(FileNameProperty, value);
        }
      }
    }

    private static void OnFileNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (string)e.OldValue;
      var newValue = (string)e.NewValue;
      ctrl.OnFileNameChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<string> FileNameChanged
    {
      add { AddHandler(FileNameChangedEvent, value); }
      remove { RemoveHandler(FileNameChangedEvent, value); }
    }

    private void OnFileNameChanged(string oldValue, string newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue) { RoutedEvent = FileNameChangedEvent };
      RaiseEvent(args);

      // A null old value makes the conditional expression null, not true, so the first assignment
      // always goes on to load the file. Only an ordinal match of old and new stops the reload.
      if ((oldValue?.Equals(newValue, StringComparison.Ordinal)) == true)
        return;

      // FindFile turns the stored name into an existing path. If nothing is found, the displayed
      // bitmap is cleared rather than left showing a stale image.
      var resolved_path = Toolkit.FindFile(newValue);
      if (string.IsNullOrEmpty(resolved_path))
      {
        Bitmap = null;
        return;
      }

      // In render texture mode the picture comes from UpdateBitmapFromTexture, so a file name
      // change does not replace the texture bitmap.
      if (IsRenderTexture)
        return;

      var image = new BitmapImage();
      image.BeginInit();
      // The resolved path is used, because the Uri constructor needs an absolute path.
      image.UriSource = new Uri(resolved_path, UriKind.Absolute);
      // OnLoad decodes the whole file during EndInit, so the image does not keep reading from the
      // file after loading.
      image.CacheOption = BitmapCacheOption.OnLoad;
      image.EndInit();
      Bitmap = image;
    }

    /// <summary>
    /// Gets or sets the Bitmap property value
    /// </summary>
    public BitmapImage Bitmap
    {
      get { return (BitmapImage)GetValue(BitmapProperty); }
      set { SetValue(BitmapProperty, value); }
    }

    private static void OnBitmapChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (BitmapImage)e.OldValue;
      var newValue = (BitmapImage)e.NewValue;
      ctrl.OnBitmapChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<BitmapImage> BitmapChanged
    {
      add { AddHandler(BitmapChangedEvent, value); }
      remove { RemoveHandler(BitmapChangedEvent, value); }
    }

    private void OnBitmapChanged(BitmapImage oldValue, BitmapImage newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<BitmapImage>(oldValue, newValue) { RoutedEvent = BitmapChangedEvent };
      RaiseEvent(args);
    }

    /// <summary>
    /// Gets or sets the IsRenderTexture property value
    /// </summary>
    public bool IsRenderTexture
    {
      get { return (bool)GetValue(IsRenderTextureProperty); }
      set { SetValue(IsRenderTextureProperty, value); }
    }

    private static void OnIsRenderTextureChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (bool)e.OldValue;
      var newValue = (bool)e.NewValue;
      ctrl.OnIsRenderTextureChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<bool> IsRenderTextureChanged
    {
      add { AddHandler(IsRenderTextureChangedEvent, value); }
      remove { RemoveHandler(IsRenderTextureChangedEvent, value); }
    }

    private void OnIsRenderTextureChanged(bool oldValue, bool newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue) { RoutedEvent = IsRenderTextureChangedEvent };
      RaiseEvent(args);
    }

    private Cursor TextureImageCursor
    {
      get { return (Cursor)GetValue(g_texture_image_cursor_property); }
      set { SetValue(g_texture_image_cursor_property, value); }
    }

    public bool ShowMaskedColor
    {
      get { return (bool)GetValue(ShowMaskedColorProperty); }
      set { SetValue(ShowMaskedColorProperty, value); }
    }

    private static void OnShowMaskedColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (bool)e.OldValue;
      var newValue = (bool)e.NewValue;
      ctrl.OnShowMaskedColorChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<bool> ShowMaskedColorChanged
    {
      add { AddHandler(ShowMaskedColorChangedEvent, value); }
      remove { RemoveHandler(ShowMaskedColorChangedEvent, value); }
    }

    private void OnShowMaskedColorChanged(bool oldValue, bool newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue) { RoutedEvent = ShowMaskedColorChangedEvent };
      RaiseEvent(args);

      // Rasterizes again only if a texture bitmap already exists, so toggling this flag before any
      // texture has been drawn does nothing further.
      if (m_drawing_bitmap != null)
        UpdateBitmapFromTexture();
    }

    /// <summary>
    /// Gets or sets the IsColorPicker property value
    /// </summary>
    public bool IsColorPicker
    {
      get { return (bool)GetValue(IsColorPickerProperty); }
      set { SetValue(IsColorPickerProperty, value); }
    }

    private static void OnIsColorPickerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (bool)e.OldValue;
      var newValue = (bool)e.NewValue;
      ctrl.OnIsColorPickerChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<bool> IsColorPickerChanged
    {
      add { AddHandler(IsColorPickerChangedEvent, value); }
      remove { RemoveHandler(IsColorPickerChangedEvent, value); }
    }

    private void OnIsColorPickerChanged(bool oldValue, bool newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue) { RoutedEvent = IsColorPickerChangedEvent };
      RaiseEvent(args);
    }

    public System.Windows.Media.Color MaskedColor
    {
      get { return (System.Windows.Media.Color)GetValue(MaskedColorProperty); }
      set { SetValue(MaskedColorProperty, value); }
    }

    private static void OnMaskedColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (System.Windows.Media.Color)e.OldValue;
      var newValue = (System.Windows.Media.Color)e.NewValue;
      ctrl.OnMaskedColorChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<System.Windows.Media.Color> MaskedColorChanged
    {
      add { AddHandler(MaskedColorChangedEvent, value); }
      remove { RemoveHandler(MaskedColorChangedEvent, value); }
    }

    private void OnMaskedColorChanged(System.Windows.Media.Color oldValue, System.Windows.Media.Color newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<System.Windows.Media.Color>(oldValue, newValue) { RoutedEvent = MaskedColorChangedEvent };
      RaiseEvent(args);

      // The masked color has no visible effect while ShowMaskedColor is false, so a rerender is
      // skipped in that case.
      if (ShowMaskedColor && m_drawing_bitmap != null)
        UpdateBitmapFromTexture();
    }

    public System.Windows.Media.Color TrackingColor
    {
      get { return (System.Windows.Media.Color)GetValue(TrackingColorProperty); }
      set { SetValue(TrackingColorProperty, value); }
    }

    private static void OnTrackingColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (System.Windows.Media.Color)e.OldValue;
      var newValue = (System.Windows.Media.Color)e.NewValue;
      ctrl.OnTrackingColorChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<System.Windows.Media.Color> TrackingColorChanged
    {
      add { AddHandler(TrackingColorChangedEvent, value); }
      remove { RemoveHandler(TrackingColorChangedEvent, value); }
    }

    private void OnTrackingColorChanged(System.Windows.Media.Color oldValue, System.Windows.Media.Color newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<System.Windows.Media.Color>(oldValue, newValue) { RoutedEvent = TrackingColorChangedEvent };
      RaiseEvent(args);
    }

    private MediaStretch TextureImageStretchMode
    {
      get { return (MediaStretch)GetValue(TextureImageStretchModeProperty); }
      set { SetValue(TextureImageStretchModeProperty, value); }
    }

    private static void OnTextureImageStretchModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (MediaStretch)e.OldValue;
      var newValue = (MediaStretch)e.NewValue;
      ctrl.OnTextureImageStretchModeChanged(oldValue, newValue);
    }

    private event RoutedPropertyChangedEventHandler<MediaStretch> TextureImageStretchModeChanged
    {
      add { AddHandler(TextureImageStretchModeChangedEvent, value); }
      remove { RemoveHandler(TextureImageStretchModeChangedEvent, value); }
    }

    private void OnTextureImageStretchModeChanged(MediaStretch oldValue, MediaStretch newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<MediaStretch>(oldValue, newValue) { RoutedEvent = TextureImageStretchModeChangedEvent };
      RaiseEvent(args);
    }

    public uint DocumentRuntimeSerialNumber
    {
      get { return (uint)GetValue(DocumentRuntimeSerialNumberProperty); }
      set { SetValue(DocumentRuntimeSerialNumberProperty, value); }
    }

    private static void OnDocumentRuntimeSerialNumberChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (uint)e.OldValue;
      var newValue = (uint)e.NewValue;
      ctrl.OnDocumentRuntimeSerialNumberChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<uint> DocumentRuntimeSerialNumberChanged
    {
      add { AddHandler(DocumentRuntimeSerialNumberChangedEvent, value); }
      remove { RemoveHandler(DocumentRuntimeSerialNumberChangedEvent, value); }
    }

    private void OnDocumentRuntimeSerialNumberChanged(uint oldValue, uint newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<uint>(oldValue, newValue) { RoutedEvent = DocumentRuntimeSerialNumberChangedEvent };
      RaiseEvent(args);
    }

    public Guid RenderTextureId
    {
      get { return (Guid)GetValue(RenderTextureIdProperty); }
      set { SetValue(RenderTextureIdProperty, value); }
    }

    private static void OnRenderTextureIdChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = sender as BitmapButton;
      if (ctrl == null)
        return;

      var oldValue = (Guid)e.OldValue;
      var newValue = (Guid)e.NewValue;
      ctrl.OnRenderTextureIdChanged(oldValue, newValue);
    }

    public event RoutedPropertyChangedEventHandler<Guid> RenderTextureIdChanged
    {
      add { AddHandler(RenderTextureIdChangedEvent, value); }
      remove { RemoveHandler(RenderTextureIdChangedEvent, value); }
    }

    private void OnRenderTextureIdChanged(Guid oldValue, Guid newValue)
    {
      var args = new RoutedPropertyChangedEventArgs<Guid>(oldValue, newValue) { RoutedEvent = RenderTextureIdChangedEvent };
      RaiseEvent(args);

      // The order matters: UpdateBitmapFromTexture draws from m_material_image, so the material
      // image must be rebuilt first. Otherwise the old texture would be redrawn.
      UpdateMaterialImage();
      UpdateBitmapFromTexture();
    }

    /// <summary>
    /// Always discards the previous material image before the lookup. Any failed step, such as an
    /// unknown serial number, a missing content id or content that is not a FlamingoRenderTexture,
    /// leaves m_material_image null. UpdateBitmapFromTexture then clears Bitmap.
    /// </summary>
    private void UpdateMaterialImage()
    {
      if (m_material_image != null)
        m_material_image.Dispose();

      m_material_image = null;

      var doc = FlamingoDoc.RhinoDocFromRuntimeSerialNumber(DocumentRuntimeSerialNumber);
      if (doc == null)
        return;

      var content = RenderContent.FromId(doc, RenderTextureId);
      if (content == null)
        return;

      var texture = content as FlamingoRenderTexture;
      if (texture == null)
        return;

      m_material_image = texture.ToMaterialImage();
    }

    /// <summary>
    /// Rebuilds Bitmap from m_material_image at the control's current RenderSize. The size and
    /// drawing rectangle are reset first, so a missing material image leaves hit testing disabled
    /// and Bitmap null.
    /// </summary>
    private void UpdateBitmapFromTexture()
    {
      if (m_drawing_bitmap != null)
        m_drawing_bitmap.Dispose();

      m_drawing_bitmap = null;

      m_bitmap_size = System.Drawing.Size.Empty;
      m_drawing_rect = RectangleF.Empty;

      BitmapImage image = null;
      if (m_material_image != null)
      {
        TextureImageStretchMode = System.Windows.Media.Stretch.Fill;

        var size = RenderSize;
        // The cast truncates the layout size to whole pixels. For example, a RenderSize of 120.6
        // by 80.9 gives a 120 by 80 bitmap.
        m_bitmap_size.Width = (int)size.Width;
        m_bitmap_size.Height = (int)size.Height;

        // ToBitmap also reports, through m_drawing_rect, where the image landed inside the bitmap.
        // Mouse-to-pixel mapping depends on that rectangle.
        m_drawing_bitmap = m_material_image.ToBitmap(m_bitmap_size, ShowMaskedColor, Convert.ToDrawingColor(MaskedColor), out m_drawing_rect);
        if (m_drawing_bitmap != null)
          image = new RhinoWindows.Converters.ImageConverter().Convert(m_drawing_bitmap, typeof(BitmapImage), null, null) as BitmapImage;
      }

      Bitmap = image;
    }

    /// <summary>
    /// Maps a position in PartImage coordinates to a pixel of the material image. It subtracts the
    /// drawing rectangle's origin, divides by the scale the image was drawn at, and flips y so that
    /// row 0 is at the bottom. Example: rect Left 10, Top 5, Height 100, scale 0.5, point (30, 25).
    /// Then bx = 20 and by = 20, x = 40, y = 40, and the flipped y is round(100 / 0.5) - 40 - 1 =
    /// 159. Both outputs are -1 and the result is false when the rectangle is empty or does not
    /// contain the point.
    /// </summary>
    private bool BitmapPointFromMouseEventArgs(Point point, out int x, out int y)
    {
      x = y = -1;

      if (m_drawing_rect.IsEmpty)
        return false;

      if (!m_drawing_rect.Contains(new PointF((float)point.X, (float)point.Y)))
        return false;

      var bx = point.X - m_drawing_rect.Left;
      var by = point.Y - m_drawing_rect.Top;

      // Callers check m_material_image for null first. m_drawing_rect is non-empty only after a
      // rasterization from a non-null material image.
      var scale = m_material_image.ComputeToBitmapScale(m_bitmap_size);
      x = (int)Math.Round(bx / scale);
      y = (int)Math.Round(by / scale);
      y = (int)Math.Round(m_drawing_rect.Height / scale) - y - 1;

      // Rounding at the bottom edge can make the flipped y -1, so negative results are rejected
      // here. Callers then also rely on GetPixelColor to reject out-of-range pixels.
      return (x >= 0 && y >= 0);
    }

    /// <summary>
    /// Runs on mouse movement over PartImage, but only in color-picker mode with a texture loaded.
    /// A hit updates TrackingColor and shows the dropper cursor. Any miss, outside the image or an
    /// unreadable pixel, resets both through ClearTrackingColor.
    /// </summary>
    private void PartImageOnMouseMove(object sender, MouseEventArgs e)
    {
      if (m_material_image == null || IsColorPicker == false)
        return;

      var point = e.GetPosition(PartImage);
      int x, y;
      System.Drawing.Color color;
      if (BitmapPointFromMouseEventArgs(point, out x, out y) && m_material_image.GetPixelColor(x, y, out color))
      {
        TrackingColor = Convert.ToMediaColor(color);
        TextureImageCursor = DropperCursor;
      }
      else
      {
        ClearTrackingColor();
      }
    }

    /// <summary>
    /// Loads the cursor once from the Control stored in Resources under "DropperCursor" and caches
    /// it. If that resource is missing, it returns the arrow without caching, so the lookup is
    /// retried on every later call.
    /// </summary>
    private Cursor DropperCursor
    {
      get
      {
        if (m_dropper_cursor != null)
          return m_dropper_cursor;

        var ctrl = Resources["DropperCursor"] as Control;
        if (ctrl == null)
          return Cursors.Arrow;

        m_dropper_cursor = ctrl.Cursor;
        return m_dropper_cursor;
      }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      // Only color-picker mode changes TrackingColor or the cursor, so there is nothing to reset
      // otherwise.
      if (IsColorPicker == false)
        return;

      ClearTrackingColor();
    }

    /// <summary>
    /// Shared reset for a pointer that leaves the control or moves off the image.
    /// TrackingColorChanged fires only if the value actually changes.
    /// </summary>
    protected void ClearTrackingColor()
    {
      TrackingColor = System.Windows.Media.Color.FromArgb(0, 1, 2, 3);
      TextureImageCursor = Cursors.Arrow;
    }

    /// <summary>
    /// Carries the material image that was sampled, the pixel position in its coordinates, with y
    /// already flipped by BitmapPointFromMouseEventArgs, and that pixel's color.
    /// </summary>
    public class ColorPickedEventArgs : EventArgs
    {
      public ColorPickedEventArgs(MaterialImage materialImage, System.Drawing.Point point, System.Drawing.Color color)
      {
        Image = materialImage;
        Point = point;
        Color = color;
      }

      public MaterialImage Image { get; private set; }

      public System.Drawing.Point Point { get; private set; }

      public System.Drawing.Color Color { get; private set; }
    }

    /// <summary>
    /// While this has subscribers and color-picker mode is on, a click over the image is consumed
    /// as a pick and does not open the file prompt.
    /// </summary>
    public event EventHandler<ColorPickedEventArgs> ColorPicked;

    /// <summary>
    /// Samples the pixel under the mouse at click time. Only a successful mapping and color read
    /// raises ColorPicked and returns early. Any other case, such as no subscribers, no texture, a
    /// click outside the image or a failed pixel read, falls through to base.OnClick. That raises
    /// Click and executes the command that opens the file prompt.
    /// </summary>
    protected override void OnClick()
    {
      if (IsColorPicker && ColorPicked != null && m_material_image != null && m_drawing_rect.IsEmpty == false)
      {
        // Mouse.GetPosition is used because OnClick has no mouse arguments. It also covers a
        // keyboard-triggered click, which uses wherever the pointer currently is.
        var point = Mouse.GetPosition(PartImage);
        int x, y;
        System.Drawing.Color color;
        if (BitmapPointFromMouseEventArgs(point, out x, out y) && m_material_image.GetPixelColor(x, y, out color))
        {
          var args = new ColorPickedEventArgs(m_material_image, new System.Drawing.Point(x, y), color);
          ColorPicked(this, args);
          return;
        }
      }

      base.OnClick();
    }
  }
}
