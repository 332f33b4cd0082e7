using System;

namespace Flamingo
{
  /// <summary>
  /// Numerically equal to UnsafeNativeMethods.ArMaterialNodeType (ConvertEnum casts between them).
  /// </summary>
  public enum FlamingoMaterialNodeType
  {
    Empty = -1,
    Marble = 0,
    Granite,
    Wood,
    Tile,
    Mask,
    Blend,
    ClearFinish,
    AngularBlend,
    Fractal = 11
  }

  /// <summary>
  /// The native editor template numbers (Legacy EditorTemplate); SolidColor is the flat template.
  /// </summary>
  public enum FlamingoMaterialTemplate
  {
    None = 0,
    Metal = 1,
    Glass = 2,
    Textured = 3,
    Clear = 4,
    SolidColor = 5,
    Plastic = 6,
    Glossy = 7,
    TextureSet = 8
  }

  /// <summary>
  /// Cast to UnsafeNativeMethods.CArMaterial_PtrPos.
  /// </summary>
  public enum FlamingoMaterialTreePostion
  {
    Root,
    Parent,
    FirstChild,
    SecondChild
  }

  public enum MaterialReflectiveShaderType
  {
    Balanced,
    Glossy,
    NoLightSourceReflections,
    NoLightSourceReflectionOrHighlights,
    NoHighlights,
    MonteCarlo
  }

  public enum FlamingoMaterialHighlightType
  {
    Plastic,
    Metallic,
    Custom
  }

  public enum FlamingoMaterialBumpPatternType
  {
    Sandpaper,
    Rubble,
    Wrinkled,
    Marbled,
    Pyramid
  }

  /// <summary>
  /// Standard, Normal and Displacement are the native map types; UV, Cylindrical and Spherical the
  /// projections a material image may carry instead.
  /// </summary>
  public enum FlamingoMaterialImageMapping
  {
    Standard,
    Normal,
    Displacement,
    UV,
    Cylindrical,
    Spherical
  }

  public enum FlamingoMaterialImageIndex
  {
    Invalid = -1,
    Index0,
    Index1,
    Index2,
    Index3,
    Count
  }

  public enum FlamingoMaterialIndex
  {
    Parent = -2
  }

  public enum FlamingoImageTransparencyMaskingType
  {
    None,
    Color,
    AlphaChannel
  }

  public enum FlamingoDecalProjection
  {
    Invalid = -1,
    Planar,
    Cylindrical,
    Spherical,
    UV
  }

  public enum FlamingoLightType
  {
    Spotlight,
    Point,
    Directional,
    Rectangular,
    Linear,
    Goniometric,
    Daylight,
    RhinoObject,
    Unknown = 0x0FFFFFFF
  }

  public enum FlamingoLightDistribution
  {
    Isotropic = 1,
    Spot = 2,
    Diffuse = 3,
    Directional = 4,
    Goniometric = 5,
    Daylight = 32
  }

  public enum FlamingoLightGeometry
  {
    Sphere = 1,
    Disk = 2,
    Rectangle = 3,
    Line = 4,
    General = 5,
    Unknown = General
  }

  [Flags]
  public enum FlamingoLightFlags
  {
    On = 1,
    Visible = 2,
    BrightnessFromFile = 4,
    CastShadows = 0x80
  }

  public enum FlamingoPlantSeason
  {
    EarlySpring,
    Spring,
    LateSpring,
    Summer,
    LateSummer,
    Autumn,
    Winter
  }

  public enum FlamingoViewNotifyAction
  {
    Unknown = -1,
    Empty = 0,
    Start = 1,
    Done = 2,
    Resume = 3,
    Abnormaltermination = 4,
    Update = 5,
    PassComplete = 6
  }

  /// <summary>
  /// Numbered as UnsafeNativeMethods.CArNativeImageProgressAction.
  /// </summary>
  public enum FlamingoNativeImageFileAction
  {
    Start = 1,
    Update,
    Done,
    Error
  }

  /// <summary>
  /// The channels of a background: kWhich of the native document; None and Skylight are the
  /// lighting pages' own.
  /// </summary>
  public enum FlamingoBackgroundChannel
  {
    None = -1,
    Visible,
    Reflected,
    Refracted,
    Lighting,
    Skylight
  }

  public enum FlamingoBackgroundType
  {
    Color,
    Image,
    Hdr,
    PlanarHdr,
    Planar,
    Hemispherical
  }

  public enum FlamingoBackgroundProjection
  {
    Cylindrical,
    Planar,
    Spherical
  }

  public enum FlamingoBackgroundColorType
  {
    SolidColor,
    TwoColor,
    ThreeColor
  }

  /// <summary>
  /// The native lighting presets (UnsafeNativeMethods.LightingPresets); AdvancedMask marks settings
  /// made on the advanced lighting page.
  /// </summary>
  public enum FlamingoLightingPresets
  {
    Studio = 0,
    Exterior = 3,
    Interior = 7,
    Artificial = 10,
    Custom = 12,
    AdvancedMask = 0x100
  }

  /// <summary>
  /// 0 is no sky; the others are the native sky types.
  /// </summary>
  public enum FlamingoSkyType
  {
    None,
    Automatic,
    Hdr,
    Color,
    Bitmap
  }

  public enum FlamingoAmbientLightType
  {
    None,
    Exterior,
    Interior,
    Studio
  }

  public enum FlamingoIndirectLightingMode
  {
    Off
  }

  public enum FlamingoPerspectiveProjection
  {
    Default = 1
  }

  public enum FlamingoRenderImageSizeUnits
  {
    Pixels,
    Inches,
    Millimeters
  }

  [Flags]
  public enum RenderConstraint
  {
    None = 0,
    Time = 2,
    Passes = 4
  }

  public enum RenderConstraintPropertyChanged
  {
    Constraint,
    Passes,
    Time
  }

  public enum RenderConstraintsType
  {
    Render,
    Window,
    Script
  }

  /// <summary>
  /// The render engine numbers a document keeps (FlamingoDoc.RenderEngine).
  /// </summary>
  public enum RenderEngine
  {
    Default = 0
  }

  /// <summary>
  /// The highlight a material template chooses: Phong reflection is the metallic highlight, in
  /// the base colour.
  /// </summary>
  public enum HighlightChoice
  {
    PhongReflection = FlamingoMaterialHighlightType.Metallic
  }

  /// <summary>
  /// The reflective shader a material template chooses: Custom is the glossy shader.
  /// </summary>
  public enum ReflectiveShaderChoice
  {
    Custom = MaterialReflectiveShaderType.Glossy
  }

  /// <summary>
  /// PreviouslyRun and the values after it count as a validated licence.
  /// </summary>
  public enum ValidateLicenseResult
  {
    Error,
    InvlidLicense,
    PreviouslyRun,
    HasBeenValidated,
    Success
  }
}

namespace Flamingo.Geometry
{
  /// <summary>
  /// Unknown to TiledSpherical are the native mapping types; Plane, Cylinder and Sphere name the same
  /// projections as the legacy user data does, ShrinkWrap, Linked and Free its other kinds.
  /// </summary>
  public enum FlamingoMappingType
  {
    None = -1,
    Unknown = 0,
    Default = 1,
    Box = 2,
    Planar = 3,
    Cylindrical = 4,
    Azimuthal = 5,
    Equirectangular = 6,
    UV = 7,
    TiledSpherical = 8,
    ShrinkWrap = 9,
    Linked = 10,
    Free = 11,
    Plane = Planar,
    Cylinder = Cylindrical,
    Sphere = TiledSpherical
  }

  /// <summary>
  /// Numbered as UnsafeNativeMethods.CArDocReflectedSkyOnMode.
  /// </summary>
  public enum FlamingoReflectedSkyMode
  {
    Default,
    Sky = Default,
    Custom,
    Visible
  }

  /// <summary>
  /// Numbered as UnsafeNativeMethods.CArDocRefractedSkyOnMode.
  /// </summary>
  public enum FlamingoRefractedSkyMode
  {
    Visible,
    Custom,
    Sky
  }

  public enum FlamingoAutomateRenderMode
  {
    Default,
    RenderFarm
  }
}
