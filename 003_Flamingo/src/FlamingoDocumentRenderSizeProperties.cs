using System;
using System.Linq.Expressions;
using System.Windows;
using Flamingo.ViewModel;
using Rhino.Collections;
using Rhino.DocObjects;

namespace Flamingo
{
  /// <summary>
  /// A class that publicly exposes a settings structure for the render dialog.
  /// </summary>
  public sealed class FlamingoDocumentRenderSizeProperties : FlamingoDocumentPropertiesBase
  {
    #region Static Variables

    /// <summary>
    /// Floor for TotalPixelsToRender; both the getter and the setter clamp to it, so stored values
    /// below it never surface.
    /// </summary>
    public static readonly int MinimumTotalPixelsToRender = 100;
    /// <summary>
    /// Floor in the current units for the custom width and height, applied on read and on write.
    /// </summary>
    public static readonly double MinimumCustomSize = 10.0;

    #endregion

    #region Constructors

    internal FlamingoDocumentRenderSizeProperties(FlamingoDoc owner)
      : base(owner)
    {
    }

    /// <summary>
    /// Dictionary-backed instance with no owner document, so setters store values but never raise
    /// PropertyChanged.
    /// </summary>
    internal FlamingoDocumentRenderSizeProperties(ArchivableDictionary dictionary)
      : base(dictionary)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Static, so handlers receive changes from every document; use the Doc field of the event args
    /// to tell them apart.
    /// </summary>
    public static event EventHandler<FlamingoDocumentPropertyChangedEventArgs> PropertyChanged;

    internal override string DictionaryName
    {
      get { return "RenderSizeProperties"; }
    }

    protected override bool PropertyChangedIsSet
    {
      get { return PropertyChanged != null; }
    }

    protected override void InvokePropertyChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (PropertyChanged == null)
        return;

      PropertyChanged(sender, e);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Merges the other instance's entries into this dictionary without raising any change
    /// notifications.
    /// </summary>
    internal void CopyFrom(FlamingoDocumentRenderSizeProperties other)
    {
      var props = Properties;
      var source = other.Properties;
      props.AddContentsFrom(source);
    }

    #endregion

    /// <summary>
    /// Gets or sets the viewport id of the viewport to calculate the
    /// render window size from the total pixels.
    /// </summary>
    public Guid RenderViewport
    {
      get { return Properties.GetGuid("RenderViewport", Guid.Empty); }
      set
      {
        var oldValue = RenderViewport;
        Properties.Set("RenderViewport", value);
        OnSetProperty(() => RenderViewport, oldValue, RenderViewport);
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether to render using the total
    /// pixels calculated from the <see cref="TotalPixelsToRender"/> and 
    /// <see cref="RenderViewport"/> properties.
    /// </summary>
    public bool RenderUsingTotalPixels
    {
      get { return Properties.GetBool("RenderUsingTotalPixels", true); }
      set
      {
        var oldValue = RenderUsingTotalPixels;
        Properties.Set("RenderUsingTotalPixels", value);
        OnSetProperty(() => RenderUsingTotalPixels, oldValue, RenderUsingTotalPixels);
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates whether to lock the render
    /// dialog aspect ratio when the width or height changes.
    /// </summary>
    public bool LockAspectRatio
    {
      get { return Properties.GetBool("LockAspectRatio", false); }
      set
      {
        var oldValue = LockAspectRatio;
        Properties.Set("LockAspectRatio", value);
        OnSetProperty(() => LockAspectRatio, oldValue, LockAspectRatio);
      }
    }

    /// <summary>
    /// Gets or sets the total pixels to render in the render dialog.
    /// </summary>
    public int TotalPixelsToRender
    {
      // Defaults to 300000 when the value is unset; reading clamps any stored value up to the
      // minimum.
      get { return Math.Max(MinimumTotalPixelsToRender, Properties.GetInteger("TotalPixelsToRender", 300000)); }
      set
      {
        var oldValue = TotalPixelsToRender;
        var sizeToSet = Math.Max(value, MinimumTotalPixelsToRender);

        Properties.Set("TotalPixelsToRender", sizeToSet);
        OnSetProperty(() => TotalPixelsToRender, oldValue, TotalPixelsToRender);
      }
    }

    /// <summary>
    /// Sets the size from the total pixels proportional to the given viewport information.
    /// </summary>
    /// <param name="viewportinfo">The viewport to base the portion rendering dialog width and height on.</param>
    /// <param name="size">The size to set proportionately based on the viewport.</param>
    public bool TryGetSizeFromTotalPixels(ViewportInfo viewportinfo, out Size size)
    {
      if (viewportinfo == null)
      {
        size = Size.Empty;
        return false;
      }

      // Calculate the height of a rectangle approximated from the screen port and
      // the total pixels to render.
      var screenPort = viewportinfo.GetScreenPort();
      // Scale factor that keeps the screen port's aspect ratio. For example, a 1000x500 port with
      // 300000 pixels gives sqrt(0.6) ≈ 0.775, so the size is about 775x387.
      var ratio = Math.Sqrt(TotalPixelsToRender / (screenPort.Width * (double)screenPort.Height));

      var height = screenPort.Height * ratio;
      // Width is derived from the height so that width times height equals the total pixel count
      // exactly.
      var width = TotalPixelsToRender / height;
      size = new Size(width, height);

      return true;
    }

    public FlamingoRenderImageSizeUnits ImageSizeUnits
    {
      get
      {
        var intValue = Properties.GetInteger("ImageSizeUnits", 0);
        FlamingoRenderImageSizeUnits setting;
        // Only 1 to 3 are accepted as stored values; 0, anything out of range, or a missing value
        // reads as Pixels.
        if (intValue >= 1 && intValue <= 3)
          setting = (FlamingoRenderImageSizeUnits)intValue;
        else
          setting = FlamingoRenderImageSizeUnits.Pixels;
        return setting;
      }
      set
      {
        var oldValue = ImageSizeUnits;
        Properties.Set("ImageSizeUnits", (int)value);
        OnSetProperty(() => ImageSizeUnits, oldValue, ImageSizeUnits);
      }
    }
    
    public double CustomImageDpi
    {
      // Defaults to 72 when unset; no range is enforced on this value.
      get { return Properties.GetDouble("CustomImageDpi", 72.0); }
      set
      {
        var oldValue = CustomImageDpi;
        Properties.Set("CustomImageDpi", value);
        OnSetProperty(() => CustomImageDpi, oldValue, CustomImageDpi);
      }
    }

    public double CustomRenderWidth
    {
      // Defaults to 640 by 480 when unset, and both dimensions are clamped to MinimumCustomSize.
      get { return Math.Max(MinimumCustomSize, Properties.GetDouble("CustomRenderWidth", 640)); }
      set
      {
        var oldValue = CustomRenderWidth;
        var sizeToSet = Math.Max(value, MinimumCustomSize);

        Properties.Set("CustomRenderWidth", sizeToSet);
        OnSetProperty(() => CustomRenderWidth, oldValue, CustomRenderWidth);
      }
    }
    public double CustomRenderHeight
    {
      get { return Math.Max(MinimumCustomSize, Properties.GetDouble("CustomRenderHeight", 480)); }
      set
      {
        var oldValue = CustomRenderHeight;
        var sizeToSet = Math.Max(value, MinimumCustomSize);

        Properties.Set("CustomRenderHeight", sizeToSet);
        OnSetProperty(() => CustomRenderHeight, oldValue, CustomRenderHeight);
      }
    }
  }
}
