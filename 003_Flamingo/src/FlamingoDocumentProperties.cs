using System;
using System.Linq.Expressions;
using Flamingo.Geometry;
using Flamingo.ViewModel;
using Rhino.Collections;
using Rhino.Display;
using Rhino.DocObjects;

namespace Flamingo
{
  /// <summary>
  /// Document settings kept in a sub-dictionary of the document's dictionary, each under its
  /// property name; setting a changed value raises the class's PropertyChanged.
  /// </summary>
  public abstract class FlamingoDocumentPropertyBag : FlamingoDocumentPropertiesBase
  {
    internal FlamingoDocumentPropertyBag(FlamingoDoc owner)
      : base(owner)
    {
    }

    /// <summary>
    /// Returns defaultValue when the key is absent or when the stored object, once unboxed, is not
    /// a T. A float stored as 2 and read with Get("x", 0) gives 0, not 2, because a boxed float is
    /// not an int. So each getter's default must have the same type its setter stores.
    /// </summary>
    protected T Get<T>(string key, T defaultValue)
    {
      object value;
      return Properties.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
    }

    /// <summary>
    /// Enumerations are stored as their number.
    /// </summary>
    protected void Set<T>(Expression<Func<T>> property, T oldValue, T newValue)
    {
      // A boxed enum fails the "value is int" test in Get<int>. Without this conversion, the enum
      // getters, which read an int and cast it, would always see their default.
      object stored = newValue;
      if (newValue is Enum)
        stored = System.Convert.ToInt32(newValue);
      // The key is taken from the property named in the expression. Each getter's literal key must
      // therefore spell that property's name exactly, or reads miss what was written. Renaming a
      // property without its key string breaks the pair.
      Properties[NotificationObject.ExtractPropertyName(property)] = stored;
      // The value is in the dictionary before OnSetProperty runs, so anything it notifies reads
      // the new value back through the getter.
      OnSetProperty(property, oldValue, newValue);
    }
  }

  /// <summary>
  /// The render settings of a document: lighting, backgrounds, sky, tone and depth of field
  /// defaults, and what the render uses.
  /// </summary>
  public sealed class FlamingoDocumentProperties : FlamingoDocumentPropertyBag
  {
    /// <summary>
    /// The default for both the document's HdrFileName and each background's HdrFile.
    /// </summary>
    public static readonly string DefaultHdrFileName = "rnl_probe.hdr";

    /// <summary>
    /// GetBackground indexes this array by (int)channel. The order here must follow the enum,
    /// Visible, Reflected, Refracted, Lighting, and those four values must be 0 to 3.
    /// </summary>
    readonly Background[] m_backgrounds;

    internal FlamingoDocumentProperties(FlamingoDoc owner)
      : base(owner)
    {
      Sky = new SkyProperties(owner);
      m_backgrounds = new[]
      {
        new Background(owner, FlamingoBackgroundChannel.Visible),
        new Background(owner, FlamingoBackgroundChannel.Reflected),
        new Background(owner, FlamingoBackgroundChannel.Refracted),
        new Background(owner, FlamingoBackgroundChannel.Lighting)
      };
    }

    /// <summary>
    /// Static, so one event serves the settings of every document. A handler hears changes from all
    /// of them.
    /// </summary>
    public static event EventHandler<FlamingoDocumentPropertyChangedEventArgs> PropertyChanged;

    internal override string DictionaryName
    {
      get { return "DocumentProperties"; }
    }

    protected override bool PropertyChangedIsSet
    {
      get { return PropertyChanged != null; }
    }

    protected override void InvokePropertyChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (PropertyChanged != null)
        PropertyChanged(sender, e);
    }

    public SkyProperties Sky { get; private set; }

    public Background VisibleBackground { get { return m_backgrounds[0]; } }
    public Background ReflectedBackground { get { return m_backgrounds[1]; } }
    public Background RefractedBackground { get { return m_backgrounds[2]; } }

    /// <summary>
    /// The skylight channel is the lighting background; None has no background.
    /// </summary>
    public Background GetBackground(FlamingoBackgroundChannel channel)
    {
      if (channel == FlamingoBackgroundChannel.Skylight)
        channel = FlamingoBackgroundChannel.Lighting;
      // Channels below Visible or above Lighting give null, so callers must check the result, as
      // SetBackgroundHdrSaturation does.
      return channel < FlamingoBackgroundChannel.Visible || channel > FlamingoBackgroundChannel.Lighting ? null : m_backgrounds[(int)channel];
    }

    /// <summary>
    /// Does nothing for a channel that has no background.
    /// </summary>
    public void SetBackgroundHdrSaturation(float saturation, FlamingoBackgroundChannel channel)
    {
      var background = GetBackground(channel);
      if (null != background)
        background.HdrSaturation = saturation;
    }

    /// <summary>
    /// Setting a preset applies the lighting it names, as the toolkit's SetLightingFromPreset does:
    /// which of sun, sky, studio sky, luminaires and indirect light are on, the sky and ambient
    /// types and the indirect bounces. Custom (and the advanced mask) leave the lighting as it is.
    /// The preset is stored last: a lighting page that hears the sun change marks the lighting
    /// advanced (AdvancedMask) while it is applied. A document being made only names its preset
    /// and keeps its default lighting.
    /// </summary>
    public FlamingoLightingPresets LightingPresets
    {
      // Read as an int because Set stores enums as their number. The cast does not check the
      // value, so a stored number no member names still comes back as that number.
      get { return (FlamingoLightingPresets)Get("LightingPresets", (int)FlamingoLightingPresets.Studio); }
      set
      {
        // A null document counts as not under construction, so the preset's lighting is applied.
        if (Document == null || !Document.InConstructor)
          SetLightingFromPreset(value);
        // The old value passed here is read after SetLightingFromPreset has run. It therefore
        // reflects any change made to the preset while the lighting was being applied.
        Set(() => LightingPresets, LightingPresets, value);
      }
    }

    void SetLightingFromPreset(FlamingoLightingPresets preset)
    {
      // Interior shares the Exterior case below and differs only where this flag is tested.
      bool interior = preset == FlamingoLightingPresets.Interior;
      switch (preset)
      {
        case FlamingoLightingPresets.Studio:
          // Sun and sky off, studio sky on, luminaires off. The bounce count is left as it was.
          SetLighting(false, false, true, false, FlamingoAmbientLightType.Studio);
          Sky.SkyType = FlamingoSkyType.Hdr;
          break;
        case FlamingoLightingPresets.Artificial:
          // Changes neither the sky type nor the bounce count.
          SetLighting(false, false, false, true, FlamingoAmbientLightType.Interior);
          break;
        case FlamingoLightingPresets.Exterior:
        case FlamingoLightingPresets.Interior:
          // Exterior gives sun and sky on, luminaires off, exterior ambient and 1 bounce. Interior
          // gives the same plus luminaires, interior ambient and 3 bounces.
          SetLighting(true, true, false, interior, interior ? FlamingoAmbientLightType.Interior : FlamingoAmbientLightType.Exterior);
          Sky.SkyType = FlamingoSkyType.Automatic;
          NumberOfIndirectBounces = interior ? 3 : 1;
          break;
        default:
          // Returning here also skips the indirect-lighting line below, so any other preset value
          // changes nothing at all.
          return;
      }
      // Every preset turns indirect light on (mode 1, the Advanced page's "On").
      IndirectLightingMode = (FlamingoIndirectLightingMode)1;
    }

    void SetLighting(bool sun, bool sky, bool studio, bool luminaires, FlamingoAmbientLightType ambient)
    {
      // Without a document or a sun, only the sun step is skipped; the sky, luminaire and ambient
      // settings are still applied.
      if (Document != null && Document.Sun != null)
        Document.Sun.Enabled = sun;
      // Sky.On goes straight to the native document rather than the dictionary.
      Sky.On = sky;
      Sky.Studio = studio;
      Luminaires = luminaires;
      AmbientLightType = ambient;
    }

    public FlamingoAmbientLightType AmbientLightType
    {
      get { return (FlamingoAmbientLightType)Get("AmbientLightType", (int)FlamingoAmbientLightType.Studio); }
      set { Set(() => AmbientLightType, AmbientLightType, value); }
    }

    public float AmbientMultiplier
    {
      get { return Get("AmbientMultiplier", 1f); }
      set { Set(() => AmbientMultiplier, AmbientMultiplier, value); }
    }

    public FlamingoIndirectLightingMode IndirectLightingMode
    {
      // Stays Off until it is set directly or a preset with lighting is applied.
      get { return (FlamingoIndirectLightingMode)Get("IndirectLightingMode", (int)FlamingoIndirectLightingMode.Off); }
      set { Set(() => IndirectLightingMode, IndirectLightingMode, value); }
    }

    public int NumberOfIndirectBounces
    {
      get { return Get("NumberOfIndirectBounces", 1); }
      set { Set(() => NumberOfIndirectBounces, NumberOfIndirectBounces, value); }
    }

    public int ReflectiveBounces
    {
      get { return Get("ReflectiveBounces", 6); }
      set { Set(() => ReflectiveBounces, ReflectiveBounces, value); }
    }

    public int RefractiveBounces
    {
      get { return Get("RefractiveBounces", 6); }
      set { Set(() => RefractiveBounces, RefractiveBounces, value); }
    }

    public float ColorBleed
    {
      get { return Get("ColorBleed", 1f); }
      set { Set(() => ColorBleed, ColorBleed, value); }
    }

    public bool MonteCarloReflections
    {
      get { return Get("MonteCarloReflections", false); }
      set { Set(() => MonteCarloReflections, MonteCarloReflections, value); }
    }

    public bool BlurryReflections
    {
      get { return Get("BlurryReflections", true); }
      set { Set(() => BlurryReflections, BlurryReflections, value); }
    }

    public bool Shadows
    {
      get { return Get("Shadows", true); }
      set { Set(() => Shadows, Shadows, value); }
    }

    public bool Luminaires
    {
      get { return Get("Luminaires", true); }
      set { Set(() => Luminaires, Luminaires, value); }
    }

    public bool RenderMaterial
    {
      get { return Get("RenderMaterial", true); }
      set { Set(() => RenderMaterial, RenderMaterial, value); }
    }

    public bool RenderObjectColor
    {
      get { return Get("RenderObjectColor", false); }
      set { Set(() => RenderObjectColor, RenderObjectColor, value); }
    }

    public bool NoTransparentAlpha
    {
      get { return Get("NoTransparentAlpha", false); }
      set { Set(() => NoTransparentAlpha, NoTransparentAlpha, value); }
    }

    public bool DisableDecalCheckWhenRendering
    {
      get { return Get("DisableDecalCheckWhenRendering", false); }
      set { Set(() => DisableDecalCheckWhenRendering, DisableDecalCheckWhenRendering, value); }
    }

    public int GlowChannel
    {
      get { return Get("GlowChannel", 1); }
      set { Set(() => GlowChannel, GlowChannel, value); }
    }

    public string HdrFileName
    {
      // Kept apart from each background's HdrFile: a separate key in a separate dictionary, so the
      // two can differ.
      get { return Get("HdrFileName", DefaultHdrFileName); }
      set { Set(() => HdrFileName, HdrFileName, value); }
    }

    public float HdrIntensity
    {
      get { return Get("HdrIntensity", 1f); }
      set { Set(() => HdrIntensity, HdrIntensity, value); }
    }

    public float HdrRotation
    {
      get { return Get("HdrRotation", 0f); }
      set { Set(() => HdrRotation, HdrRotation, value); }
    }

    public bool CustomVisibleSky
    {
      get { return Get("CustomVisibleSky", false); }
      set { Set(() => CustomVisibleSky, CustomVisibleSky, value); }
    }

    public FlamingoReflectedSkyMode CustomReflectedSkyMode
    {
      get { return (FlamingoReflectedSkyMode)Get("CustomReflectedSkyMode", (int)FlamingoReflectedSkyMode.Default); }
      set { Set(() => CustomReflectedSkyMode, CustomReflectedSkyMode, value); }
    }

    public FlamingoRefractedSkyMode CustomRefractedSkyMode
    {
      get { return (FlamingoRefractedSkyMode)Get("CustomRefractedSkyMode", (int)FlamingoRefractedSkyMode.Sky); }
      set { Set(() => CustomRefractedSkyMode, CustomRefractedSkyMode, value); }
    }

    public FlamingoPlantSeason Season
    {
      get { return (FlamingoPlantSeason)Get("Season", (int)FlamingoPlantSeason.Summer); }
      set { Set(() => Season, Season, value); }
    }

    public float WorldAverageLuminance
    {
      get { return Get("WorldAverageLuminance", 0f); }
      set { Set(() => WorldAverageLuminance, WorldAverageLuminance, value); }
    }

    public float DefaultViewBrightness
    {
      get { return Get("DefaultViewBrightness", 0.5f); }
      set { Set(() => DefaultViewBrightness, DefaultViewBrightness, value); }
    }

    public float DefaultViewBurn
    {
      get { return Get("DefaultViewBurn", 0f); }
      set { Set(() => DefaultViewBurn, DefaultViewBurn, value); }
    }

    public float DefaultViewSaturation
    {
      get { return Get("DefaultViewSaturation", 1f); }
      set { Set(() => DefaultViewSaturation, DefaultViewSaturation, value); }
    }

    public bool DefaultViewLockToneOperator
    {
      get { return Get("DefaultViewLockToneOperator", false); }
      set { Set(() => DefaultViewLockToneOperator, DefaultViewLockToneOperator, value); }
    }

    public bool DepthOfFieldEnabled
    {
      get { return Get("DepthOfFieldEnabled", false); }
      set { Set(() => DepthOfFieldEnabled, DepthOfFieldEnabled, value); }
    }

    public float DepthOfField
    {
      get { return Get("DepthOfField", 0f); }
      set { Set(() => DepthOfField, DepthOfField, value); }
    }

    public float FocalDistance
    {
      get { return Get("FocalDistance", 0f); }
      set { Set(() => FocalDistance, FocalDistance, value); }
    }

    /// <summary>
    /// The sky that lights the scene.
    /// </summary>
    public sealed class SkyProperties : FlamingoDocumentPropertyBag
    {
      internal SkyProperties(FlamingoDoc owner)
        : base(owner)
      {
      }

      /// <summary>
      /// Static like the document's event: one event for the sky settings of every document.
      /// </summary>
      public static event EventHandler<FlamingoDocumentPropertyChangedEventArgs> PropertyChanged;

      internal override string DictionaryName
      {
        get { return "SkyProperties"; }
      }

      protected override bool PropertyChangedIsSet
      {
        get { return PropertyChanged != null; }
      }

      protected override void InvokePropertyChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e)
      {
        if (PropertyChanged != null)
          PropertyChanged(sender, e);
      }

      /// <summary>
      /// On and Intensity are the native document's, as a legacy document's import leaves them.
      /// </summary>
      public bool On
      {
        // Any positive native value reads as on, and zero or a negative reads as off. This value
        // is never written to the dictionary.
        get { return UnsafeNativeMethods.CArDoc_GetSkyOn(ConstPointer) > 0; }
        set
        {
          // Read before the native write, since afterwards On already returns the new value.
          var old_value = On;
          UnsafeNativeMethods.CArDoc_SetSkyOn(NonConstPointer, value ? 1 : 0);
          OnSetProperty(() => On, old_value, value);
        }
      }

      public FlamingoSkyType SkyType
      {
        get { return (FlamingoSkyType)Get("SkyType", (int)FlamingoSkyType.Automatic); }
        set { Set(() => SkyType, SkyType, value); }
      }

      public float Intensity
      {
        // Read straight from the native document; there is no dictionary default behind it.
        get { return UnsafeNativeMethods.CArDoc_GetSkyIntensity(ConstPointer); }
        set
        {
          var old_value = Intensity;
          UnsafeNativeMethods.CArDoc_SetSkyIntensity(NonConstPointer, value);
          OnSetProperty(() => Intensity, old_value, value);
        }
      }

      public int Channel
      {
        get { return Get("Channel", 0); }
        set { Set(() => Channel, Channel, value); }
      }

      public bool Visible
      {
        get { return Get("Visible", true); }
        set { Set(() => Visible, Visible, value); }
      }

      public bool Reflected
      {
        get { return Get("Reflected", true); }
        set { Set(() => Reflected, Reflected, value); }
      }

      public bool Studio
      {
        get { return Get("Studio", false); }
        set { Set(() => Studio, Studio, value); }
      }
    }

    /// <summary>
    /// The background of one channel: a colour or gradient, an image or an HDR image.
    /// </summary>
    public sealed class Background : FlamingoDocumentPropertyBag
    {
      readonly FlamingoBackgroundChannel m_channel;

      internal Background(FlamingoDoc owner, FlamingoBackgroundChannel channel)
        : base(owner)
      {
        m_channel = channel;
      }

      public static event EventHandler<FlamingoDocumentPropertyChangedEventArgs> PropertyChanged;

      internal override string DictionaryName
      {
        // The enum member's name forms the dictionary name, e.g. "VisibleBackground". Renaming a
        // channel member changes where that channel's settings are looked up.
        get { return m_channel + "Background"; }
      }

      protected override bool PropertyChangedIsSet
      {
        get { return PropertyChanged != null; }
      }

      protected override void InvokePropertyChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e)
      {
        if (PropertyChanged != null)
          PropertyChanged(sender, e);
      }

      public FlamingoBackgroundChannel Channel
      {
        get { return m_channel; }
      }

      public FlamingoBackgroundType BackgroundType
      {
        get { return (FlamingoBackgroundType)Get("BackgroundType", (int)FlamingoBackgroundType.Color); }
        set { Set(() => BackgroundType, BackgroundType, value); }
      }

      public FlamingoBackgroundColorType ColorType
      {
        get { return (FlamingoBackgroundColorType)Get("ColorType", (int)FlamingoBackgroundColorType.SolidColor); }
        set { Set(() => ColorType, ColorType, value); }
      }

      public float Multiplier
      {
        get { return Get("Multiplier", 1f); }
        set { Set(() => Multiplier, Multiplier, value); }
      }

      /// <summary>
      /// A solid background is its bottom colour, as an environment's solid colour is and as the
      /// colour pages show it.
      /// </summary>
      public Color4f SolidColor
      {
        // Goes through BottomColor, so setting the visible background's solid colour also reaches
        // the native document.
        get { return BottomColor; }
        set { BottomColor = value; }
      }

      public Color4f TopColor
      {
        get { return Get("TopColor", Color4f.White); }
        set { Set(() => TopColor, TopColor, value); }
      }

      public Color4f MiddleColor
      {
        get { return Get("MiddleColor", Color4f.White); }
        set { Set(() => MiddleColor, MiddleColor, value); }
      }

      /// <summary>
      /// The visible background's also goes to the native document, whose render shows it where a
      /// ray hits nothing (for a gradient or an image too).
      /// </summary>
      public Color4f BottomColor
      {
        get { return Get("BottomColor", Color4f.White); }
        set
        {
          // Only the visible channel feeds the native document. The other three keep their bottom
          // colour in the dictionary alone.
          if (m_channel == FlamingoBackgroundChannel.Visible)
            UnsafeNativeMethods.CArDoc_SetBackgroundColor(NonConstPointer, value);
          // The native value is already written by now, whatever OnSetProperty then does.
          Set(() => BottomColor, BottomColor, value);
        }
      }

      public float TopGradientAngle
      {
        get { return Get("TopGradientAngle", 0f); }
        set { Set(() => TopGradientAngle, TopGradientAngle, value); }
      }

      public float MiddleGradientAngle
      {
        get { return Get("MiddleGradientAngle", 0f); }
        set { Set(() => MiddleGradientAngle, MiddleGradientAngle, value); }
      }

      public float BottomGradientAngle
      {
        get { return Get("BottomGradientAngle", 0f); }
        set { Set(() => BottomGradientAngle, BottomGradientAngle, value); }
      }

      public string ImageFile
      {
        get { return Get("ImageFile", string.Empty); }
        set { Set(() => ImageFile, ImageFile, value); }
      }

      public FlamingoBackgroundProjection Projection
      {
        get { return (FlamingoBackgroundProjection)Get("Projection", (int)FlamingoBackgroundProjection.Planar); }
        set { Set(() => Projection, Projection, value); }
      }

      public float ImageRotation
      {
        get { return Get("ImageRotation", 0f); }
        set { Set(() => ImageRotation, ImageRotation, value); }
      }

      public float ImageXScale
      {
        get { return Get("ImageXScale", 1f); }
        set { Set(() => ImageXScale, ImageXScale, value); }
      }

      public float ImageYScale
      {
        get { return Get("ImageYScale", 1f); }
        set { Set(() => ImageYScale, ImageYScale, value); }
      }

      public float ImageXOffset
      {
        get { return Get("ImageXOffset", 0f); }
        set { Set(() => ImageXOffset, ImageXOffset, value); }
      }

      public float ImageYOffset
      {
        get { return Get("ImageYOffset", 0f); }
        set { Set(() => ImageYOffset, ImageYOffset, value); }
      }

      public float ImageTopAngle
      {
        get { return Get("ImageTopAngle", 0f); }
        set { Set(() => ImageTopAngle, ImageTopAngle, value); }
      }

      public float ImageBottomAngle
      {
        get { return Get("ImageBottomAngle", 0f); }
        set { Set(() => ImageBottomAngle, ImageBottomAngle, value); }
      }

      public float WidthAngle
      {
        get { return Get("WidthAngle", 0f); }
        set { Set(() => WidthAngle, WidthAngle, value); }
      }

      public string HdrFile
      {
        get { return Get("HdrFile", DefaultHdrFileName); }
        set { Set(() => HdrFile, HdrFile, value); }
      }

      public float HdrRotation
      {
        get { return Get("HdrRotation", 0f); }
        set { Set(() => HdrRotation, HdrRotation, value); }
      }

      public bool HdrMirrored
      {
        get { return Get("HdrMirrored", false); }
        set { Set(() => HdrMirrored, HdrMirrored, value); }
      }

      public float HdrSaturation
      {
        get { return Get("HdrSaturation", 1f); }
        set { Set(() => HdrSaturation, HdrSaturation, value); }
      }

      /// <summary>
      /// Takes the gradient angles (color) or the image angles and width from the view, as the
      /// environment editors do; a view that gives no angles leaves them as they are.
      /// </summary>
      public void AnglesFromView(ViewportInfo viewportInfo, bool color)
      {
        // A null viewport changes nothing.
        if (null == viewportInfo)
          return;
        float top, middle, bottom;
        if (color)
        {
          // A view without altitude angles leaves all three gradient angles, and in colour mode no
          // image setting is touched.
          if (!FlamingoView.AltitudeAnglesFromView(viewportInfo, true, out top, out middle, out bottom))
            return;
          TopGradientAngle = top;
          MiddleGradientAngle = middle;
          BottomGradientAngle = bottom;
          return;
        }
        float angle, width;
        // The width lookup and the altitude lookup are independent; either can apply without the
        // other.
        if (FlamingoView.WidthAnglesFromView(viewportInfo, out angle, out width))
        {
          ImageRotation = angle;
          WidthAngle = width;
        }
        // The middle altitude has no image counterpart and is dropped.
        if (FlamingoView.AltitudeAnglesFromView(viewportInfo, true, out top, out middle, out bottom))
        {
          ImageTopAngle = top;
          ImageBottomAngle = bottom;
        }
      }
    }
  }
}
