/*
 * Exposes a legacy light's settings as Rhino geometry and plugin enums, reading and writing each
 * one through the base class property helpers. Getters turn legacy points and vectors into Point3f
 * and Vector3f through ArNxt3FPoint and ArNxt3FVector, and setters hand Rhino structs to
 * SetLegacayPropertyValue, which wraps them into legacy types when the setter needs that. Missing
 * or null values become unset coordinates, UnsetFloat, false, Diffuse or Unknown.
 */
using System;
using System.Reflection;
using Flamingo.Geometry;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Flamingo.Legacy
{
  internal class FlamingoNXtLight : FlamingoNXtLegacyBase
  {
    #region Private Constants
    private const string LEGACY_TYPE_STRING = "FlamingoNXtNet.CFlamingoNXtArLight";
    #endregion

    #region Constructors
    public FlamingoNXtLight(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    {
    }
    #endregion

    #region Properties
    public override string LegacyTypeName => LEGACY_TYPE_STRING;
    #endregion

    #region Public Functions

    /// <summary> Duplicates this light. </summary>
    /// <returns>   An instance of an FlamingoNXtLight object. </returns>
    public FlamingoNXtLight DuplicateLight()
    {
      // The empty Type array picks the parameterless Duplicate overload; the new wrapper owns the
      // copy, and null comes back when the method is missing or returns null.
      var legacy = InvokeLegacyMethod("Duplicate", ref g_duplicate, new Type[] { }, new object[] { });

      return null != legacy ? new FlamingoNXtLight(legacy, true) : null;
    }
    #endregion

    #region Properties

    public FlamingoLightDistribution Distribution
    {
      get
      {
        var value = GetLegacayPropertyValue("Distribution", ref g_distribution);

        var rc = FlamingoLightDistribution.Diffuse;

        if (null == value)
          return rc;

        var enum_value = (int)value;
        // Only 1, 2, 3, 5 and 32 are cast to FlamingoLightDistribution; any other value, such as
        // 4, keeps Diffuse.
        switch (enum_value)
        {
          case 1:
          case 2:
          case 3:
          case 5:
          case 32:
            rc = (FlamingoLightDistribution)enum_value;
            break;
        }

        return rc;
      }
    }

    public Point3f Location
    {
      get
      {
        // Gives UnsetPoint3F when the property is missing or null, or returns an object not of the
        // legacy 3f point type.
        return ArNxt3FPoint.Point3FFromArNxt3FPoint(GetLegacayPropertyValue("Location", ref g_get_location));
      }
      set { SetLegacayPropertyValue("Location", ref g_set_location, value); }
    }

    public Vector3f Direction
    {
      get
      {
        return ArNxt3FVector.Vector3FFromArNxt3FVector(GetLegacayPropertyValue("Direction", ref g_get_direction));
      }
      set { SetLegacayPropertyValue("Direction", ref g_set_direction, value); }
    }

    public Vector3f XAxis
    {
      get
      {
        return ArNxt3FVector.Vector3FFromArNxt3FVector(GetLegacayPropertyValue("XAxis", ref g_get_x_axis));
      }
      set { SetLegacayPropertyValue("XAxis", ref g_set_x_axis, value); }
    }

    public float Beam
    {
      get
      {
        var value = GetLegacayPropertyValue("Beam", ref g_get_beam);

        // A missing or null Beam reads as UnsetFloat.
        return null == value ? FlamingoGeometry.UnsetFloat : (float)value;
      }
      set { SetLegacayPropertyValue("Beam", ref g_set_beam, value); }
    }

    public bool On
    {
      get
      {
        var value = GetLegacayPropertyValue("On", ref g_get_on);

        // False both when the legacy value is false and when it cannot be read.
        return null != value && (bool)value;
      }
      set { SetLegacayPropertyValue("On", ref g_set_on, value); }
    }

    public bool Visible
    {
      get
      {
        var value = GetLegacayPropertyValue("Visible", ref g_get_visible);

        return null != value && (bool)value;
      }
      set { SetLegacayPropertyValue("Visible", ref g_set_visible, value); }
    }

    public FlamingoLightType LightType
    {
      get
      {
        var value = GetLegacayPropertyValue("FlamingoLightType", ref g_light_type);

        // A non-null value is cast to int and mapped by FlamingoLight.FlamingoLightTypeFromInt.
        return null == value
          ? FlamingoLightType.Unknown
          : FlamingoLight.FlamingoLightTypeFromInt((int)value);
      }
    }
    #endregion

    #region Private Variables
    /// <summary>
    /// Shared by every FlamingoNXtLight; getters and setters keep separate fields because each
    /// caches a different accessor.
    /// </summary>
    private static MethodInfo g_duplicate;
    private static MethodInfo g_distribution;
    private static MethodInfo g_get_location;
    private static MethodInfo g_set_location;
    private static MethodInfo g_get_direction;
    private static MethodInfo g_set_direction;
    private static MethodInfo g_get_x_axis;
    private static MethodInfo g_set_x_axis;
    private static MethodInfo g_get_beam;
    private static MethodInfo g_set_beam;
    private static MethodInfo g_get_on;
    private static MethodInfo g_set_on;
    private static MethodInfo g_get_visible;
    private static MethodInfo g_set_visible;
    private static MethodInfo g_light_type;
    #endregion
  }
}
