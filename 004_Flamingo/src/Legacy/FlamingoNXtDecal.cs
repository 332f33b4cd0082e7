/*
 * Wraps a legacy decal object that is reached only through reflection. It exposes the decal's
 * transform, frame sync, projection, flags, location, scales and name. Each member keeps its
 * legacy method in a static field that is handed by reference to the base-class helpers, so all
 * instances share one lookup. When the legacy call yields null, the getters return a fixed
 * default. FromObject checks a runtime object against the legacy decal type before it wraps it.
 */
using System;
using System.Reflection;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.FileIO;

namespace Flamingo.Legacy
{
  class FlamingoNXtDecal : FlamingoNXtLegacyBase
  {
    public FlamingoNXtDecal(object legacyObject, bool isDisposable) :
      base(legacyObject, isDisposable)
    {
    }

    /// <summary>
    /// Returns null for null input, or when the legacy decal type cannot be assigned to obj's
    /// runtime type. If DecalType is unresolved, IsAssignableFrom(null) is false, so the result is
    /// also null. A match is wrapped with isDisposable set to false.
    /// </summary>
    public static FlamingoNXtDecal FromObject(object obj)
    {
      if (obj == null) return null;
      Type objType = obj.GetType();
      Type decalType = DecalType;
      if (!objType.IsAssignableFrom(decalType))
        return null;
      return new FlamingoNXtDecal(obj, false);
    }

    public override string LegacyTypeName => "FlamingoNXtNet.FlamingoNXtArDecal";

    static MethodInfo g_transform = null;
    public bool Transform(Transform transform)
    {
      // The invoke below reads g_transform directly, so it relies on this helper having stored the
      // method it found in that field.
      MethodInfo m = GetLegacyMethod("Transform", ref g_transform, new[] { FlamingoNXtUtil.OnXformType });
      if (null == m) return false;

      // A null conversion gives false. Otherwise the converted transform is disposed when the
      // block ends, after the legacy call has returned.
      using (IDisposable onxform = FlamingoNXtUtil.OnXromFromTransform(transform))
      {
        if (onxform != null)
          return (bool)g_transform.Invoke(LegacyObject, new object[] { onxform });
      }
      return false;
    }

    static MethodInfo g_synch_decal_frame = null;
    public void SynchDecalFrame()
    {
      InvokeLegacyMethod("SynchDecalFrame", ref g_synch_decal_frame);
    }

    static MethodInfo g_get_projection = null;
    public int Projection
    {
      get
      {
        // If the legacy property yields null, 100 is returned as is.
        int projection = 100;
        object projObj = GetLegacayPropertyValue("Projection", ref g_get_projection);
        if (projObj != null) projection = (int)projObj;
        return projection;
      }
    }

    static MethodInfo g_get_flags = null;
    public int Flags
    {
      get
      {
        int flags = 0;
        object getFlags = GetLegacayPropertyValue("Flags", ref g_get_flags);
        if (getFlags != null) flags = (int)getFlags;
        return flags;
      }
    }

    static MethodInfo g_get_location = null;
    static MethodInfo g_set_location = null;
    public Point3f Location
    {
      get
      {
        return ArNxt3FPoint.Point3FFromArNxt3FPoint(GetLegacayPropertyValue("Location", ref g_get_location));
      }
      set
      {
        SetLegacayPropertyValue("Location", ref g_set_location, value);
      }
    }

    static MethodInfo g_get_x_scale = null;
    public float XScale
    {
      get
      {
        float scale = 0f;
        object o = GetLegacayPropertyValue("XScale", ref g_get_x_scale);
        if (o != null) scale = (float)o;
        return scale;
      }
    }

    static MethodInfo g_get_y_scale = null;
    public float YScale
    {
      get
      {
        float scale = 0f;
        object o = GetLegacayPropertyValue("YScale", ref g_get_y_scale);
        if (o != null) scale = (float)o;
        return scale;
      }
    }

    static MethodInfo g_get_z_scale = null;
    public float ZScale
    {
      get
      {
        float scale = 0f;
        object o = GetLegacayPropertyValue("ZScale", ref g_get_z_scale);
        if (o != null) scale = (float)o;
        return scale;
      }
    }

    static MethodInfo g_get_name = null;
    public string Name
    {
      get
      {
        object oName = GetLegacayPropertyValue("Name", ref g_get_name);
        // The as cast gives null both for a missing value and for a value that is not a string.
        return oName as string;
      }
    }

    private static Type g_decal_type = null;
    private static Type DecalType
    {
      get
      {
        // Only a type that was found is cached, so a failed lookup leaves the field null and is
        // retried on the next access.
        if (null != g_decal_type) return g_decal_type;
        g_decal_type = GetLegacyType("FlamingoNXtNet.FlamingoNXtArDecal");
        return g_decal_type;
      }
    }
  }
}
