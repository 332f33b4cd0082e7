using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI;
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Flamingo.Geometry
{
  public abstract class FlamingoLight : FlamingoObject
  {
    #region constants

    private const int IDX_NAME = 0;
    private const int IDX_FILE_NAME = 1;
    private const float DEFAULT_WATTS = 100f;

    #endregion

    /// <summary>
    /// The type of the light.
    /// </summary>
    public readonly FlamingoLightType LightType;

    /// <summary>
    /// Duplicate this light.
    /// </summary>
    /// <returns></returns>
    public abstract FlamingoLight Duplicate();

    /// <summary>
    /// Gets the localized default name of the light.
    /// </summary>
    /// <returns></returns>
    public abstract string DefaultName();

    #region constructors

    /// <summary>
    /// Constructor, calls from concrete lights.
    /// </summary>
    /// <param name="source"></param>
    protected FlamingoLight(FlamingoLight source) : base(true, source.ConstPointer, IntPtr.Zero, IntPtr.Zero)
    {
      // Only the type is copied here; the native light itself is cloned from source.ConstPointer
      // by the base constructor.
      LightType = source.LightType;
    }

    /// <summary>
    /// Constructor, called from FlamingoLightUserData.GetFlamingoLight.
    /// </summary>
    /// <param name="lightType">Type of the light.</param>
    /// <param name="geometry">The geometry.</param>
    /// <param name="distribution">The distribution.</param>
    protected FlamingoLight(FlamingoLightType lightType, FlamingoLightGeometry geometry, FlamingoLightDistribution distribution) : base(true, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
    {
      LightType = lightType;
      // Every new light starts on channel 1, the default, even though MinChannel is 0.
      UnsafeNativeMethods.CArLight_SetChannel(ConstPointer, 1);
      UnsafeNativeMethods.CArLight_SetGeometry(ConstPointer, (int)geometry);
      UnsafeNativeMethods.CArLight_SetDistribution(ConstPointer, (int)distribution);
      // Shadow casting is added onto whatever flags the new native light already holds rather than
      // replacing them, so any default native flags survive.
      UnsafeNativeMethods.CArLight_SetFlags(ConstPointer, UnsafeNativeMethods.CArLight_Flags(ConstPointer) | (int)FlamingoLightFlags.CastShadows);
      // A new light starts at DEFAULT_WATTS converted to lumens: 100 W gives 100 * 17 = 1700 lm.
      UnsafeNativeMethods.CArLight_SetFlux(ConstPointer, WattsToLumens(DEFAULT_WATTS));
    }

    #endregion

    #region FlamingoObject overrides

    internal override IntPtr NativeNew(IntPtr source)
    {
      return UnsafeNativeMethods.CArLight_New(source);
    }

    internal override void NativeDelete(IntPtr pointer)
    {
      UnsafeNativeMethods.CArLight_Delete(pointer);
    }

    internal override void NativeToXmlString(IntPtr constPointer, bool includeHeader, IntPtr outputString)
    {
      UnsafeNativeMethods.CArLight_ToXmlString(constPointer, includeHeader, outputString);
    }

    internal override bool NativeFromXmlString(IntPtr pointer, string _string)
    {
      return UnsafeNativeMethods.CArLight_FromXmlString(pointer, _string);
    }

    internal override IntPtr NativeToXmlWriter(IntPtr doc, bool compress)
    {
      return UnsafeNativeMethods.CArLight_ToXmlWriter(doc, compress);
    }

    internal override bool NativeFromBytes(IntPtr p, byte[] bytes, int lenght)
    {
      return UnsafeNativeMethods.CArLight_FromBytes(p, bytes, lenght);
    }

    public override bool WriteToFile(string fileName, bool compressed)
    {
      return UnsafeNativeMethods.CArLight_ToFile(ConstPointer, fileName, compressed);
    }

    #endregion

    #region conversion

    /// <summary>
    /// Initializes a new instance from a Rhino light.
    /// </summary>
    /// <param name="rhinoLight">The light.</param>
    protected virtual void ConstructFromRhinoLight(Light rhinoLight)
    {
      // Starts from the current native flags so bits this method does not touch are kept. Shadows
      // are always forced on, and On follows the Rhino light's enabled state.
      var flags = UnsafeNativeMethods.CArLight_Flags(ConstPointer);
      flags |= (int)FlamingoLightFlags.CastShadows;
      if (rhinoLight.IsEnabled)
        flags |= (int)FlamingoLightFlags.On;
      else
        flags &= ~(int)FlamingoLightFlags.On;

      // Visibility defaults to true and the radius stays unset unless renderer data attached to
      // the Rhino light provides them.
      var visible = true;
      var radius = RhinoMath.UnsetSingle;
      var userData = FlamingoLightUserData.GetFlamingoUserData(rhinoLight);
      if (userData != null)
      {
        // The light built from user data is only a temporary source for these two values, so it is
        // disposed here.
        using (var lightToCopyFrom = userData.GetFlamingoLight())
        {
          if (lightToCopyFrom != null)
          {
            visible = lightToCopyFrom.Visible;
            radius = lightToCopyFrom.Radius; // Copy the radius from source flamingo light if there is one.
          }
        }
      }

      if (visible)
        flags |= (int)FlamingoLightFlags.Visible;
      else
        flags &= ~(int)FlamingoLightFlags.Visible;

      UnsafeNativeMethods.CArLight_SetFlags(ConstPointer, flags);
      // A Rhino light with zero or negative power falls back to DEFAULT_WATTS, for example 0 W
      // becomes 1700 lm instead of a dark light.
      UnsafeNativeMethods.CArLight_SetFlux(ConstPointer, rhinoLight.PowerWatts > 0 ? WattsToLumens((float)rhinoLight.PowerWatts) : WattsToLumens(DEFAULT_WATTS));
      UnsafeNativeMethods.CArLight_SetString(ConstPointer, IDX_NAME, rhinoLight.Name);
      UnsafeNativeMethods.CArLight_SetColor(ConstPointer, Convert.ToColor4F(rhinoLight.Diffuse));
      var pt = Convert.ToPoint3F(rhinoLight.Location);
      UnsafeNativeMethods.CArLight_SetLocation(ConstPointer, pt);
      // The radius is written only when user data supplied one, so an unset radius never
      // overwrites the native value.
      if (radius != RhinoMath.UnsetSingle)
        UnsafeNativeMethods.CArLight_SetRadius(ConstPointer, radius);
    }

    /// <summary>
    /// Updates a Rhino light with data from this FlamingoLight.
    /// </summary>
    /// <param name="rhinoLight">The light.</param>
    /// <param name="modifyLocation">if set to <c>true</c> the location is modified otherwise it's not.</param>
    /// <returns></returns>
    public virtual bool ModifyRhinoLight(Light rhinoLight, bool modifyLocation)
    {
      // Watts is not copied. Lumens is the only power value stored natively, and Rhino derives the
      // rest from it.
      rhinoLight.PowerLumens = Lumens;
      rhinoLight.IsEnabled = On;
      rhinoLight.Name = Name;
      rhinoLight.Diffuse = Color;
      // When modifyLocation is false the Rhino light keeps its position, and the overrides in
      // derived classes also skip direction and shape.
      if(modifyLocation)
        rhinoLight.Location = Location;
      return true;
    }

    #endregion

    #region private helpers

    /// <summary>
    /// Wraps UnsafeNativeMethods.CArLight_GetString
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    private string GetString(int index)
    {
      // The native side writes into the wrapper's buffer, and the wrapper is disposed once the
      // managed string has been copied out.
      using (var wrap = new FlamingoStringWrapper())
      {
        var strHolder = wrap.ConstPointer;
        UnsafeNativeMethods.CArLight_GetString(ConstPointer, index, strHolder);
        return wrap.ToString();
      }
    }

    /// <summary>
    /// Wraps UnsafeNativeMethods.CArLight_Flags
    /// </summary>
    /// <param name="flag">The flag.</param>
    /// <returns></returns>
    private bool GetFlag(FlamingoLightFlags flag)
    {
      var flags = UnsafeNativeMethods.CArLight_Flags(ConstPointer);
      // Returns true when any bit of the given flag is set in the native flags.
      return ((int)flag & flags) != 0;
    }

    /// <summary>
    /// Wraps UnsafeNativeMethods.CArLight_SetFlags
    /// </summary>
    /// <param name="flag">The flag.</param>
    /// <param name="value">if set to <c>true</c> [value].</param>
    private void SetFlag(FlamingoLightFlags flag, bool value)
    {
      // This is a read-modify-write of the whole flag word, so only the requested bit changes.
      var flags = UnsafeNativeMethods.CArLight_Flags(ConstPointer);
      if (value)
        flags |= (int)flag;
      else
        flags &= ~(int)flag;
      UnsafeNativeMethods.CArLight_SetFlags(NonConstPointer, flags);
    }

    #endregion

    #region static non-members

    /// <summary>
    /// Converts an integer to a Rhino.FlamingoLightType.
    /// </summary>
    /// <param name="lightType">Type of the light.</param>
    /// <returns>A Rhino.FlamingoLightType.</returns>
    public static FlamingoLightType FlamingoLightTypeFromInt(int lightType)
    {
      // The value 2 and anything outside 0..7 map to Unknown and are never cast through, so
      // CreateFlamingoLight returns null for them.
      if (0 == lightType ||
          1 == lightType ||
          (lightType >= 3 && lightType <= 7))
        return (FlamingoLightType)lightType;
      return FlamingoLightType.Unknown;
    }

    /// <summary>
    /// Creates the flamingo light.
    /// </summary>
    /// <param name="lightType">Type of the light.</param>
    /// <returns></returns>
    public static FlamingoLight CreateFlamingoLight(FlamingoLightType lightType)
    {
      // Unknown and any unlisted type return null, and callers must check for it.
      switch (lightType)
      {
        case FlamingoLightType.Spotlight:
          return new FlamingoSpotlight();
        case FlamingoLightType.Point:
          return new FlamingoPointLight();
        case FlamingoLightType.Rectangular:
          return new FlamingoRectangularLight();
        case FlamingoLightType.Linear:
          return new FlamingoLinearLight();
        case FlamingoLightType.Goniometric:
          return new FlamingoGoniometricLight();
        case FlamingoLightType.Daylight:
          return new FlamingoDaylightSource();
        case FlamingoLightType.RhinoObject:
          return new FlamingoRhinoObjectAsLight();
        default:
          return null;
      }
    }

    /// <summary>
    /// Converts the geometry of a Rhino Light to a Rhino.Geometry.Mesh.
    /// </summary>
    /// <param name="rhinoLight">The light.</param>
    /// <returns></returns>
    public static Mesh MeshFromRhinoLight(LightObject rhinoLight)
    {
      if (null == rhinoLight)
        return null;
      return MeshFromRhinoLight(rhinoLight.LightGeometry);
    }

    /// <summary>
    /// Converts the geometry of a Rhino Light to a Rhino.Geometry.Mesh.
    /// </summary>
    /// <param name="rhinoLight">The light.</param>
    /// <returns></returns>
    public static Mesh MeshFromRhinoLight(Light rhinoLight)
    {
      // The order of these checks decides which mesh a light gets if it reports more than one
      // style. A light that matches none, such as a directional light, yields null.
      if (rhinoLight.IsSpotLight)
        return FlamingoSpotlight.RhinoSpotightToMesh(rhinoLight);

      if (rhinoLight.IsRectangularLight)
        return FlamingoRectangularLight.RhinoRectangularLightToMesh(rhinoLight);

      if (rhinoLight.IsLinearLight)
        return FlamingoLinearLight.RhinoLinearLightToMesh(rhinoLight);

      if (rhinoLight.IsPointLight)
        return FlamingoPointLight.RhinoPointLightToMesh(rhinoLight);

      return null;
    }

    /// <summary>
    /// Converts a Rhino Light to its Flamingo equivalent.
    /// </summary>
    /// <param name="rhinoLight">The light.</param>
    /// <returns></returns>
    public static FlamingoLight CreateFlamingoLight(Light rhinoLight)
    {
      if (null == rhinoLight)
        return null;

      // Only the four Rhino light styles handled below are converted. Directional and other styles
      // return null.
      FlamingoLight light = null;
      if (rhinoLight.IsSpotLight)
        light = new FlamingoSpotlight();
      else if (rhinoLight.IsPointLight)
        light = new FlamingoPointLight();
      else if (rhinoLight.IsLinearLight)
        light = new FlamingoLinearLight();
      else if (rhinoLight.IsRectangularLight)
        light = new FlamingoRectangularLight();
      if (null == light)
        return null;

      // The name is set before ConstructFromRhinoLight, which sets it again. The IES conversion
      // runs last so it sees the file name that construction leaves in place.
      UnsafeNativeMethods.CArLight_SetString(light.ConstPointer, IDX_NAME, rhinoLight.Name);
      light.ConstructFromRhinoLight(rhinoLight);
      var userData = FlamingoLightUserData.GetFlamingoUserData(rhinoLight);
      if(null != userData)
        userData.ConvertLightToIes(light);
      return light;
    }

    /// <summary>
    /// Returns the default value in watts.
    /// </summary>
    public static float DefalultValueInWatts
    {
      get { return DEFAULT_WATTS; }
    }

    /// <summary>
    /// Converts watts to lumens.
    /// </summary>
    /// <param name="watts">The watts.</param>
    /// <returns></returns>
    public static float WattsToLumens(float watts)
    {
      // Fixed factor of 17 lumens per watt, for example 100 W gives 1700 lm. LumensToWatts is its
      // exact inverse.
      return watts * 17f;
    }

    /// <summary>
    /// Converts lumens to watts.
    /// </summary>
    /// <param name="lumens">The lumens.</param>
    /// <returns></returns>
    public static float LumensToWatts(float lumens)
    {
      return lumens / 17f;
    }

    /// <summary>
    /// Gets a distribution as a localized string.
    /// </summary>
    /// <param name="distribution">The distribution.</param>
    /// <returns></returns>
    public static string DistributionToString(FlamingoLightDistribution distribution)
    {
      var assembly = typeof(FlamingoLight).Assembly;
      switch (distribution)
      {
        case FlamingoLightDistribution.Isotropic:
          // The trailing numbers are localization string ids and must stay paired with their
          // English text.
          return Localization.LocalizeString("All Directions", assembly, 17);
        case FlamingoLightDistribution.Spot:
          return Localization.LocalizeString("Spot", assembly, 18);
        case FlamingoLightDistribution.Diffuse:
          return Localization.LocalizeString("Diffuse", assembly, 19);
        case FlamingoLightDistribution.Goniometric:
          return Localization.LocalizeString("From file", assembly, 20);
        case FlamingoLightDistribution.Daylight:
          return Localization.LocalizeString("Daylight", assembly, 21);
        default:
          // Distributions not listed, including Unknown, give an empty string rather than
          // throwing.
          return string.Empty;
      }
    }

    /// <summary>
    /// Gets a distribution from a Rhino light.
    /// </summary>
    /// <param name="light">The Rhino light.</param>
    /// <returns></returns>
    public static int DistributionFromRhinoLight(Light light)
    {
      // -1 means no renderer distribution applies: either a null light or an unsupported style.
      if (null == light)
        return -1;

      if (light.IsSpotLight)
        return (int)FlamingoLightDistribution.Spot;

      if (light.IsPointLight)
        return (int)FlamingoLightDistribution.Isotropic;

      if (light.IsLinearLight)
        return (int)FlamingoLightDistribution.Isotropic;

      if (light.IsRectangularLight)
        return (int)FlamingoLightDistribution.Diffuse;

      return -1;
    }

    /// <summary>
    /// Transforms a camera light for a specified camera position
    /// </summary>
    /// <param name="rhinoLight">The light to transform.</param>
    /// <param name="viewport">The camera position.</param>
    /// <returns>false for camera lights, true for all other lights.</returns>
    public static bool TransformCameraLight(Light rhinoLight, ViewportInfo viewport)
    {
      // Camera lights are transformed in place from camera space to world space but still report
      // false. Every other style is left untouched and reports true.
      var succeeded = false;

      switch (rhinoLight.LightStyle)
      {
        case LightStyle.CameraDirectional:
        case LightStyle.CameraPoint:
        case LightStyle.CameraSpot:
          {
            var xform = viewport.GetXform(rhinoLight.CoordinateSystem, CoordinateSystem.World);
            // An invalid transform leaves the light as it was.
            if (xform.IsValid)
              rhinoLight.Transform(xform);
            break;
          }
        default:
          succeeded = true;
          break;
      }

      return succeeded;
    }

    /// <summary>
    /// Maps a guid to an existing object id, lid or sun, or null if no match.
    /// </summary>
    /// <param name="doc">Rhino active doc.</param>
    /// <param name="id">Rhino id of the light or object to convert from.</param>
    /// <returns></returns>
    public static RhinoObject FromLightId(RhinoDoc doc, Guid id)
    {
      // Document objects are searched first. Only when nothing is found there is the light table
      // searched, including deleted lights.
      if (null == doc || id == Guid.Empty) return null;
      var rhinoObject = doc.Objects.Find(id);
      if (null != rhinoObject)
        return rhinoObject;
      var index = doc.Lights.Find(id, true); // Lights exist but not live or sun.
      if (index >= 0)
        return doc.Lights[index];
      return null;
    }

    /// <summary>
    /// Clamps the channel number to a valid value.
    /// </summary>
    /// <param name="value">The value to clamp.</param>
    /// <returns></returns>
    public static int ClampChannelValue(int value)
    {
      // Keeps the value in MinChannel..MaxChannel, 0..7. For example 9 becomes 7 and -2 becomes 0.
      return Math.Max(MinChannel, Math.Min(MaxChannel, value));
    }

    #endregion

    #region public methods

    /// <summary>
    /// Load the light data from a IES file.
    /// </summary>
    /// <param name="fileName">The IES file name.</param>
    /// <returns>true if file name could be opened.</returns>
    public bool LoadIesFile(string fileName)
    {
      // A positive native result counts as success. Zero or a negative value means the file could
      // not be loaded.
      return UnsafeNativeMethods.CArLight_LoadGoniometry(NonConstPointer, fileName) > 0;
    }

    #endregion

    #region FlamingoLight properties

    /// <summary>
    /// Gets or sets the display name of the light.
    /// </summary>
    public string Name
    {
      get { return GetString(IDX_NAME); }
      set { UnsafeNativeMethods.CArLight_SetString(NonConstPointer, IDX_NAME, value); }
    }

    /// <summary>
    /// Gets or sets the IES file name of the light.
    /// </summary>
    public string FileName
    {
      get { return GetString(IDX_FILE_NAME); }
      set { UnsafeNativeMethods.CArLight_SetString(NonConstPointer, IDX_FILE_NAME, value); }
    }

    /// <summary>
    /// Gets or sets the distribution of the light.
    /// </summary>
    public FlamingoLightDistribution Distribution
    {
      get
      {
        var dist = UnsafeNativeMethods.CArLight_Distribution(ConstPointer);
        // Only the native values 1, 2, 3, 5 and 32 are accepted as distributions. Any other value
        // reads back as Isotropic, so the getter can differ from what was set.
        if (dist >= 1 && dist <= 3 ||
            5 == dist ||
            32 == dist)
          return (FlamingoLightDistribution)dist;
        return FlamingoLightDistribution.Isotropic;
      }
      set { UnsafeNativeMethods.CArLight_SetDistribution(NonConstPointer, (int)value); }
    }

    /// <summary>
    /// Gets the distribution as a localized string.
    /// </summary>
    public string DistributionString
    {
      get { return DistributionToString(Distribution); }
    }

    /// <summary>
    /// Gets or sets the geometry of the light.
    /// </summary>
    public FlamingoLightGeometry Geometry
    {
      get
      {
        var geom = UnsafeNativeMethods.CArLight_Geometry(ConstPointer);
        // Native geometry codes outside 1..5 read back as Unknown.
        if (geom >= 1 && geom <= 5)
          return (FlamingoLightGeometry)geom;
        return FlamingoLightGeometry.Unknown;
      }
      set { UnsafeNativeMethods.CArLight_SetGeometry(NonConstPointer, (int)value); }
    }

    /// <summary>
    /// Gets or sets the channel number.
    /// </summary>
    public int Channel
    {
      get { return UnsafeNativeMethods.CArLight_Channel(ConstPointer); }
      set
      {
        // Channel starts at 0 but has its default value at 1.
        if (Settings.LightChannelIsValid(value))
          UnsafeNativeMethods.CArLight_SetChannel(NonConstPointer, value);
      }
    }

    /// <summary>
    /// Gets or sets the location of the light.
    /// </summary>
    public Point3f Location
    {
      get
      {
        var pt = new Point3f();
        UnsafeNativeMethods.CArLight_Location(ConstPointer, ref pt);
        return pt;
      }
      set { UnsafeNativeMethods.CArLight_SetLocation(NonConstPointer, value); }
    }

    /// <summary>
    /// Gets or sets the direction of the light.
    /// </summary>
    public Vector3f Direction
    {
      get
      {
        var v = new Vector3f();
        UnsafeNativeMethods.CArLight_Direction(ConstPointer, ref v);
        return v;
      }
      set { UnsafeNativeMethods.CArLight_SetDirection(NonConstPointer, value); }
    }

    /// <summary>
    /// Gets or sets the x axis of the light geometry.
    /// </summary>
    public Vector3f XAxis
    {
      get
      {
        var axis = new Vector3f();
        UnsafeNativeMethods.CArLight_XAxis(ConstPointer, ref axis);
        return axis;
      }
      set { UnsafeNativeMethods.CArLight_SetXAxis(NonConstPointer, value); }
    }
    
    /// <summary>
    /// Gets or sets the width of the light geometry.
    /// </summary>
    public float Width
    {
      get { return UnsafeNativeMethods.CArLight_Width(ConstPointer); }
      set { UnsafeNativeMethods.CArLight_SetWidth(NonConstPointer, value); }
    }

    /// <summary>
    /// Gets or sets the length of the light geometry.
    /// </summary>
    public float Length
    {
      get { return UnsafeNativeMethods.CArLight_Length(ConstPointer); }
      set { UnsafeNativeMethods.CArLight_SetLength(NonConstPointer, value); }
    }

    /// <summary>
    /// Gets or sets the beam angle in degrees.
    /// </summary>
    public float Beam
    {
      get { return UnsafeNativeMethods.CArLight_Beam(ConstPointer); }
      set { UnsafeNativeMethods.CArLight_SetBeam(NonConstPointer, value); }
    }

    /// <summary>
    /// Gets or sets whether the geometry of the light should be represented in the scene.
    /// </summary>
    public bool Visible
    {
      get { return GetFlag(FlamingoLightFlags.Visible); }
      set { SetFlag(FlamingoLightFlags.Visible, value); }
    }

    /// <summary>
    /// Gets or sets whether the brightness is taken from the file.
    /// </summary>
    public bool BrightnessFromFile
    {
      get { return GetFlag(FlamingoLightFlags.BrightnessFromFile); }
      set { SetFlag(FlamingoLightFlags.BrightnessFromFile, value); }
    }

    /// <summary>
    /// Gets or sets whether the light is on.
    /// </summary>
    public bool On
    {
      get { return GetFlag(FlamingoLightFlags.On); }
      set { SetFlag(FlamingoLightFlags.On, value); }
    }

    /// <summary>
    /// Gets or sets the radius of the light.
    /// </summary>
    public float Radius
    {
      get { return UnsafeNativeMethods.CArLight_Radius(ConstPointer); }
      set { UnsafeNativeMethods.CArLight_SetRadius(NonConstPointer, value); }
    }

    /// <summary>
    /// Gets or sets light output in lumens.
    /// </summary>
    public float Lumens
    {
      get { return UnsafeNativeMethods.CArLight_Flux(ConstPointer); }
      set { UnsafeNativeMethods.CArLight_SetFlux(NonConstPointer, value); }
    }

    /// <summary>
    /// Gets or sets light output in watts.
    /// </summary>
    public float Watts
    {
      get { return LumensToWatts(UnsafeNativeMethods.CArLight_Flux(ConstPointer)); }
      set { UnsafeNativeMethods.CArLight_SetFlux(NonConstPointer, WattsToLumens(value)); }
    }

    /// <summary>
    /// Gets or sets whether to use the color from the geometry.
    /// </summary>
    public bool UseObjectColor
    {
      get { return UnsafeNativeMethods.CArLight_UseObjectColor(ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArLight_SetUseObjectColor(NonConstPointer, value ? 1 : 0); }
    }

    /// <summary>
    /// Gets or sets the RGB color to use if UseObjectColor is false.
    /// </summary>
    public Color Color
    {
      get
      {
        // White is the starting value that the native call overwrites.
        var result = Color4f.White;
        UnsafeNativeMethods.CArLight_Color(ConstPointer, ref result);
        return result.AsSystemColor();
      }
      set
      {
        var c4F = new Color4f(value);
        UnsafeNativeMethods.CArLight_SetColor(NonConstPointer, c4F);
      }
    }

    /// <summary>
    /// Gets the min channel value.
    /// </summary>
    public static int MinChannel { get { return 0; } }

    /// <summary>
    /// Gets the max channel value.
    /// </summary>
    public static int MaxChannel { get { return 7; } }

    #endregion
  }

  public class FlamingoSpotlight : FlamingoLight
  {
    #region constructors
    public FlamingoSpotlight() : base(FlamingoLightType.Spotlight, FlamingoLightGeometry.Unknown, FlamingoLightDistribution.Spot)
    {
    }

    public FlamingoSpotlight(FlamingoSpotlight source) : base(source)
    {
    }

    #endregion

    protected override void ConstructFromRhinoLight(Light rhinoLight)
    {
      base.ConstructFromRhinoLight(rhinoLight);
      var dir = rhinoLight.Direction;
      dir.Unitize();
      UnsafeNativeMethods.CArLight_SetDirection(ConstPointer, Convert.ToVector3F(dir));
      var circle = Circle(rhinoLight);
      // The circle plane's X axis becomes the native X axis after a round trip through single
      // precision and renormalising.
      var yaxis = (Vector3d)Convert.ToVector3F(circle.Plane.XAxis);
      yaxis.Unitize();
      UnsafeNativeMethods.CArLight_SetXAxis(ConstPointer, Convert.ToVector3F(yaxis));
      // The native beam is the full cone angle, twice Rhino's half-angle. ModifyRhinoLight halves
      // it again on the way back.
      UnsafeNativeMethods.CArLight_SetBeam(ConstPointer, (float)(rhinoLight.SpotAngleRadians * 2.0));
      // The circle radius is used only when no user data exists. Otherwise the radius copied in
      // the base class is kept.
      if (null == FlamingoLightUserData.GetFlamingoUserData(rhinoLight))
        UnsafeNativeMethods.CArLight_SetRadius(ConstPointer, (float)circle.Radius);
    }

    public override bool ModifyRhinoLight(Light rhinoLight, bool modifyLocation)
    {
      var rc = base.ModifyRhinoLight(rhinoLight, modifyLocation);
      if (rc && modifyLocation)
      {
        rhinoLight.Direction = (Vector3d)Direction;
        rhinoLight.SpotAngleRadians = Beam * 0.5f;
      }
      return rc;
    }

    /// <summary>
    /// Duplicate this light.
    /// </summary>
    /// <returns></returns>
    public override FlamingoLight Duplicate()
    {
      return new FlamingoSpotlight(this);
    }

    public override string DefaultName()
    {
      return Localization.LocalizeString("Spotlight", this, 22);
    }

    public static Circle Circle(Light rhinoLight)
    {
      var center = rhinoLight.Location;
      var dir = rhinoLight.Direction;
      // The default radius is a tenth of the direction length, for example a direction of length
      // 10 gives radius 1. A radius from user data replaces it, even when that radius is unset.
      var radius = dir.Length * 0.1;

      var userData = FlamingoLightUserData.GetFlamingoUserData(rhinoLight);
      if (null != userData)
      {
        using (var light = userData.GetFlamingoLight())
        {
          if (null != light)
            radius = light.Radius;
        }
      }

      // When the direction is within 3 degrees of Z, crossing with Z is useless, so X is used
      // instead. Any other direction crosses with Z.
      var xAxisCross = dir.IsParallelTo(Vector3d.ZAxis, RhinoMath.ToRadians(3.0)) == 0 ? Vector3d.ZAxis : Vector3d.XAxis;

      var xAxis = Vector3d.CrossProduct(dir, xAxisCross);
      xAxis.Unitize();

      // This gives a right-handed frame perpendicular to the direction, so the circle lies across
      // the beam.
      var yAxis = Vector3d.CrossProduct(dir, xAxis);
      yAxis.Unitize();

      return new Circle(new Plane(center, xAxis, yAxis), radius);
    }

    public static Mesh RhinoSpotightToMesh(Light rhinoLight)
    {
      if (!rhinoLight.IsSpotLight)
        return null;
      // The circle is meshed with 120 segments.
      return FlamingoGeometry.MeshFromCircle(Circle(rhinoLight), 120);
    }
  }

  public class FlamingoPointLight : FlamingoLight
  {
    #region constructors
    public FlamingoPointLight() : base(FlamingoLightType.Point, FlamingoLightGeometry.Unknown, FlamingoLightDistribution.Isotropic)
    {
    }

    public FlamingoPointLight(FlamingoPointLight source) : base(source)
    {
    }
    #endregion

    /// <summary>
    /// Duplicate this light.
    /// </summary>
    /// <returns></returns>
    public override FlamingoLight Duplicate()
    {
      return new FlamingoPointLight(this);
    }

    public override string DefaultName()
    {
      return Localization.LocalizeString("Point", this, 23);
    }

    public static Sphere Sphere(Light rhinoLight)
    {
      // The display sphere always has radius 1 and ignores the stored light radius.
      return new Sphere(rhinoLight.Location, 1.0);
    }

    public static Mesh RhinoPointLightToMesh(Light rhinoLight)
    {
      if (!rhinoLight.IsPointLight)
        return null;

      var sphere = Sphere(rhinoLight);
      if (!sphere.IsValid)
        return null;

      return Mesh.CreateFromSphere(sphere, 25, 50);
    }
  }

  public class FlamingoRectangularLight : FlamingoLight
  {
    #region constructors
    public FlamingoRectangularLight() : base(FlamingoLightType.Rectangular, FlamingoLightGeometry.Unknown, FlamingoLightDistribution.Diffuse)
    {
    }

    public FlamingoRectangularLight(FlamingoRectangularLight source) : base(source)
    {
    }
    #endregion

    protected override void ConstructFromRhinoLight(Light rhinoLight)
    {
      base.ConstructFromRhinoLight(rhinoLight);
      // The rectangle length becomes the native X axis after unitizing, while its magnitude is
      // stored separately as Length. Only the width's magnitude is stored.
      var length = rhinoLight.Length;
      var len = length.Length;
      length.Unitize();
      var width = rhinoLight.Width.Length;
      var dir = rhinoLight.Direction;
      dir.Unitize();
      UnsafeNativeMethods.CArLight_SetWidth(ConstPointer, (float)width);
      UnsafeNativeMethods.CArLight_SetLength(ConstPointer, (float)len);
      UnsafeNativeMethods.CArLight_SetXAxis(ConstPointer, Convert.ToVector3F(length));
      UnsafeNativeMethods.CArLight_SetDirection(ConstPointer, Convert.ToVector3F(dir));
    }

    /// <summary>
    /// Duplicate this light.
    /// </summary>
    /// <returns></returns>
    public override FlamingoLight Duplicate()
    {
      return new FlamingoRectangularLight(this);
    }

    public override string DefaultName()
    {
      return Localization.LocalizeString("Rectangular", this, 24);
    }

    public static Mesh RhinoRectangularLightToMesh(Light rhinoLight)
    {
      if (!rhinoLight.IsRectangularLight)
        return null;

      // The quad is Location, +Length, +Length+Width, +Width. It is split into two triangles,
      // 0-1-2 and 0-2-3, and every vertex uses the light direction as its normal.
      var mesh = new Mesh();
      var pt = rhinoLight.Location;
      mesh.Vertices.Add(Convert.ToPoint3F(pt));
      mesh.Vertices.Add(Convert.ToPoint3F(pt + rhinoLight.Length));
      mesh.Vertices.Add(Convert.ToPoint3F(pt + rhinoLight.Length + rhinoLight.Width));
      mesh.Vertices.Add(Convert.ToPoint3F(pt + rhinoLight.Width));
      var normal = rhinoLight.Direction;
      for (var i = 0; i < 4; i++)
        mesh.Normals.Add(normal);

      var face = new MeshFace(0, 1, 2);
      mesh.Faces.AddFace(face);
      face.Set(0, 2, 3);
      mesh.Faces.AddFace(face);

      return mesh;
    }
  }

  public class FlamingoLinearLight : FlamingoLight
  {
    #region constructors
    public FlamingoLinearLight() : base(FlamingoLightType.Linear, FlamingoLightGeometry.Unknown, FlamingoLightDistribution.Isotropic)
    {
    }

    public FlamingoLinearLight(FlamingoLinearLight source) : base(source)
    {
    }
    #endregion

    protected override void ConstructFromRhinoLight(Light rhinoLight)
    {
      base.ConstructFromRhinoLight(rhinoLight);
      var length = rhinoLight.Length;
      length.Unitize();
      UnsafeNativeMethods.CArLight_SetXAxis(ConstPointer, Convert.ToVector3F(length));
    }

    public override bool ModifyRhinoLight(Light rhinoLight, bool modifyLocation)
    {
      var rc = base.ModifyRhinoLight(rhinoLight, modifyLocation);
      if (rc && modifyLocation)
      {
        // The direction is rescaled to the stored Length, for example unit direction times 5 gives
        // a Rhino vector of length 5.
        var dir = (Vector3d)Direction; // Direction is the aiming direction.
        dir.Unitize();
        rhinoLight.Direction = dir * Length;
      }
      return rc;
    }

    /// <summary>
    /// Duplicate this light.
    /// </summary>
    /// <returns></returns>
    public override FlamingoLight Duplicate()
    {
      return new FlamingoLinearLight(this);
    }

    public override string DefaultName()
    {
      return Localization.LocalizeString("Linear", this, 25);
    }

    public static Cylinder Cylinder(Light rhinoLight)
    {
      // This acts on a copy of the Length vector, so the cylinder height below is the full length
      // and the axis is not normalised.
      rhinoLight.Length.Unitize();
      return new Cylinder(new Circle(new Plane(rhinoLight.Location, rhinoLight.Length), rhinoLight.Width.Length), rhinoLight.Length.Length);
    }

    public static Mesh RhinoLinearLightToMesh(Light rhinoLight)
    {
      if (!rhinoLight.IsLinearLight)
        return null;

      var cylinder = Cylinder(rhinoLight);
      if (!cylinder.IsValid)
        return null;

      // A single segment along the axis and 50 around it.
      return Mesh.CreateFromCylinder(cylinder, 1, 50);
    }
  }

  public class FlamingoGoniometricLight : FlamingoLight
  {
    #region constructors
    public FlamingoGoniometricLight() : base(FlamingoLightType.Goniometric, FlamingoLightGeometry.Unknown, FlamingoLightDistribution.Goniometric)
    {
    }

    public FlamingoGoniometricLight(FlamingoGoniometricLight source) : base(source)
    {
    }
    #endregion

    /// <summary>
    /// Duplicate this light.
    /// </summary>
    /// <returns></returns>
    public override FlamingoLight Duplicate()
    {
      return new FlamingoGoniometricLight(this);
    }

    public override string DefaultName()
    {
      return Localization.LocalizeString("Goniometric", this, 26);
    }
  }

  public class FlamingoDaylightSource : FlamingoLight
  {
    #region constructors
    public FlamingoDaylightSource() : base(FlamingoLightType.Daylight, FlamingoLightGeometry.Unknown, FlamingoLightDistribution.Daylight)
    {
    }

    public FlamingoDaylightSource(FlamingoDaylightSource source) : base(source)
    {
    }
    #endregion

    /// <summary>
    /// Duplicate this light.
    /// </summary>
    /// <returns></returns>
    public override FlamingoLight Duplicate()
    {
      return new FlamingoDaylightSource(this);
    }

    public override string DefaultName()
    {
      return Localization.LocalizeString("Daylight", this, 27);
    }
  }

  public class FlamingoRhinoObjectAsLight : FlamingoLight
  {
    #region constructors
    public FlamingoRhinoObjectAsLight() : base(FlamingoLightType.RhinoObject, FlamingoLightGeometry.Unknown, FlamingoLightDistribution.Isotropic)
    {
      // A tagged-object light starts visible, on top of the defaults set by the base constructor.
      var flags = UnsafeNativeMethods.CArLight_Flags(ConstPointer);
      UnsafeNativeMethods.CArLight_SetFlags(ConstPointer, flags | (int)FlamingoLightFlags.Visible);
    }

    public FlamingoRhinoObjectAsLight(FlamingoRhinoObjectAsLight source) : base(source)
    {
    }
    #endregion

    /// <summary>
    /// Duplicate this light.
    /// </summary>
    /// <returns></returns>
    public override FlamingoLight Duplicate()
    {
      return new FlamingoRhinoObjectAsLight(this);
    }

    public override string DefaultName()
    {
      return Localization.LocalizeString("Tagged Object", this, 28);
    }
  }

  [FlamingoUserDataName("Flamingo nXt Light Data")]
  public class FlamingoLightUserData : FlamingoUserData
  {
    public static FlamingoLightUserData GetFlamingoUserData(ObjRef objRef)
    {
      return GetFlamingoUserData(objRef.Object());
    }

    public static FlamingoLightUserData GetFlamingoUserData(RhinoObject rhinoObject)
    {
      var lightObject = rhinoObject as LightObject;
      // For a light object, data on its light geometry is preferred. Otherwise the data is read
      // from the object itself.
      var userData = lightObject != null ? GetFlamingoUserData(lightObject.LightGeometry) : null;
      if (null != userData)
        return userData;

      userData = FromObject<FlamingoLightUserData>(rhinoObject);
      return userData;
    }

    /// <summary>
    /// Gets this flamingo light user data from the given light.
    /// </summary>
    /// <param name="light">The Rhino light.</param>
    /// <returns></returns>
    public static FlamingoLightUserData GetFlamingoUserData(Light light)
    {
      var data = FromObject<FlamingoLightUserData>(light);
      // A duplicate is returned, so edits do not reach the stored data until it is written back.
      return null == data ? null : data.Duplicate<FlamingoLightUserData>();
    }

    #region properties
    private int LightType
    {
      get { return FlamingoDictionary.GetInteger("LightType", (int)FlamingoLightType.Unknown); }
      set { FlamingoDictionary.Set("LightType", value); }
    }

    private string LightXxmlString
    {
      get { return FlamingoDictionary.GetString("LightXxmlString", string.Empty);}
      set { FlamingoDictionary.Set("LightXxmlString", value); }
    }

    /// <summary>
    /// Gets or sets whether user wants to use IES file.
    /// </summary>
    public bool UseIesFile
    {
      get { return FlamingoDictionary.GetBool("UseIESFile", false); }
      set { FlamingoDictionary.Set("UseIESFile", value); }
    }

    /// <summary>
    /// Gets or sets the radius of the light geometry.
    /// </summary>
    public float Radius
    {
      get { return FlamingoDictionary.GetFloat("Radius", RhinoMath.UnsetSingle); }
      set { FlamingoDictionary.Set("Radius", value); }
    }

    /// <summary>
    /// Gets get sets the direction.
    /// </summary>
    public Vector3d Direction
    {
      get { return FlamingoDictionary.GetVector3d("Direction", Vector3d.XAxis); }
      set { FlamingoDictionary.Set("Direction", value); }
    }

    /// <summary>
    /// Gets or sets whether the light is attached to the light.
    /// </summary>
    public bool AttachedToLight
    {
      get { return FlamingoDictionary.GetBool("AttachedToLight", false); }
      set { FlamingoDictionary.Set("AttachedToLight", value); }
    }

    #endregion

    public FlamingoLightUserData()
    {
    }

    #region public methods

    public FlamingoLight GetFlamingoLight()
    {
      // The stored type chooses the concrete class. An unknown type or an empty or unparsable
      // stored string gives null, and any partly built light is disposed.
      var light = FlamingoLight.CreateFlamingoLight(FlamingoLight.FlamingoLightTypeFromInt(LightType));
      if (null == light)
        return null;

      var xxmlString = LightXxmlString;
      if (!string.IsNullOrWhiteSpace(xxmlString) && light.FromXmlString(xxmlString))
        return light;

      light.Dispose();
      return null;
    }

    public void SetFlamingoLight(FlamingoLight value)
    {
      // Null clears the stored light by resetting the type to Unknown and emptying the string.
      if (null == value)
      {
        LightType = (int)FlamingoLightType.Unknown;
        LightXxmlString = string.Empty;
      }
      else
      {
        LightType = (int)value.LightType;
        LightXxmlString = value.ToXmlString(true);
      }
    }

    /// <summary>
    /// Converts a non IES light to an IES light light if an IES file is available.
    /// </summary>
    /// <param name="light">The light.</param>
    /// <returns></returns>
    public bool ConvertLightToIes(FlamingoLight light)
    {
      if (null == light || !UseIesFile)
        return false;

      var fileName = light.FileName;
      if (string.IsNullOrEmpty(fileName))
        return false;

      // The distribution is switched to Goniometric before loading and put back if loading fails,
      // so a failed load leaves the light's distribution unchanged.
      var distribution = light.Distribution;
      light.Distribution = FlamingoLightDistribution.Goniometric;
      var ok = light.LoadIesFile(fileName);
      if(!ok)
        light.Distribution = distribution;
      return ok;
    }

    public double RotateXAxis
    {
      get
      {
        double angle;
        // The key may be missing, in which case the rotation reads as 0.
        if (FlamingoDictionary.TryGetDouble("RotateXAxis", out angle))
          return angle;
        return 0.0;
      }
      set { FlamingoDictionary.Set("RotateXAxis", value);}
    }
    #endregion
  }
}
