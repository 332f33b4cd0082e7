/*
 * Reads per-object render flags, such as alpha channel, caustics and shadow settings, from legacy
 * object user data. Unlike the OnUserData wrappers, it gets the legacy object from
 * FlamingoNXtUtil.GetObjectUserDataString, not through the generic GetAttributeUserData path. It
 * wraps that object with isDisposable false. Every flag is read through a property getter cached
 * in a static slot and reads false when the legacy property returns null.
 */
#pragma warning disable 1591

using System;

using System.Reflection;

using Rhino;

namespace Flamingo.Legacy
{
  class FlamingoNXtObectUserData : FlamingoNXtLegacyBase
  {
    /// <summary>
    /// Only reported by LegacyTypeName; FromObject does not use it for its lookup.
    /// </summary>
    const string LEGACY_TYPE_STRING = @"FlamingoNXtNet.CFlamingoNXtObjectUserData";

    private FlamingoNXtObectUserData(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    { }

    public override string LegacyTypeName
    {
      get { return LEGACY_TYPE_STRING; }
    }

    public static FlamingoNXtObectUserData FromObject(Rhino.DocObjects.ObjRef objRef)
    {
      // A null ObjRef gives null; otherwise the lookup runs on the Rhino object it refers to.
      return (null != objRef) ? FromObject(objRef.Object()) : null;
    }

    public static FlamingoNXtObectUserData FromObject(Rhino.DocObjects.RhinoObject rhinoObject)
    {
      object legacyUserData = FlamingoNXtUtil.GetObjectUserDataString(rhinoObject);

      // No legacy data means no wrapper.
      return null == legacyUserData ? null : new FlamingoNXtObectUserData(legacyUserData, false);
    }

    public bool AlphaChannel
    {
      get
      {
        object alphaChannel = GetLegacayPropertyValue("AlphaChannel", ref g_alpha_channel);
        // The null test comes first, so a missing value never reaches the unboxing cast.
        return (null != alphaChannel) && (bool)alphaChannel;
      }
    }

    public bool Caustics
    {
      get
      {
        object caustics = GetLegacayPropertyValue("Caustics", ref g_caustics);
        return (null != caustics) && (bool)caustics;
      }
    }

    public bool Thin
    {
      get
      {
        object thin = GetLegacayPropertyValue("Thin", ref g_thin);
        return (null != thin) && (bool)thin;
      }
    }

    public bool Daylight
    {
      get
      {
        object daylight = GetLegacayPropertyValue("Daylight", ref g_daylight);
        return (null != daylight) && (bool)daylight;
      }
    }

    public bool Faceted
    {
      get
      {
        object faceted = GetLegacayPropertyValue("Faceted", ref g_faceted);
        return (null != faceted) && (bool)faceted;
      }
    }

    public bool ReverseNormals
    {
      get
      {
        object reverse_normals = GetLegacayPropertyValue("ReverseNormals", ref g_reverse_normals);
        return (null != reverse_normals) && (bool)reverse_normals;
      }
    }

    public bool Glow
    {
      get
      {
        object glow = GetLegacayPropertyValue("Glow", ref g_glow);
        return (null != glow) && (bool)glow;
      }
    }

    public bool DontShadow
    {
      get
      {
        object dont_shadow = GetLegacayPropertyValue("DontShadow", ref g_dont_shadow);
        return (null != dont_shadow) && (bool)dont_shadow;
      }
    }

    public bool DontReceive
    {
      get
      {
        object receive_shadow = GetLegacayPropertyValue("DontReceive", ref g_dont_receive);
        // Reads the same way as the other flags and is true only when the legacy property returns
        // true.
        return (null != receive_shadow) && (bool)receive_shadow;
      }
    }

    /// <summary>
    /// Static slots handed by reference to GetLegacayPropertyValue and shared by all instances of
    /// this class.
    /// </summary>
    static MethodInfo g_alpha_channel = null;
    static MethodInfo g_caustics = null;
    static MethodInfo g_thin = null;
    static MethodInfo g_daylight = null;
    static MethodInfo g_faceted = null;
    static MethodInfo g_reverse_normals = null;
    static MethodInfo g_glow = null;
    static MethodInfo g_dont_shadow = null;
    static MethodInfo g_dont_receive = null;
  }
}
