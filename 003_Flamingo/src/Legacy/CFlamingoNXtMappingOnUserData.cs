/*
 * Wraps a mapping user-data object from the legacy assembly and reads its placement through
 * reflection, converting it to RhinoCommon types and to a MaterialMapping. Instances come only
 * from the FromObject overloads, which find the legacy data attached to a Rhino object. Each
 * getter passes a static cache slot by reference, so all instances share the same member and
 * method lookups. ToMaterialMapping gathers the mapping type, origin, axes and scale in one pass,
 * and can move the origin by a document transform first.
 */
#pragma warning disable 1591

using System;

using System.Reflection;
using Rhino.Geometry;

using Flamingo.Geometry;


namespace Flamingo.Legacy
{
  /// <summary>
  /// Flamingo legacy string type CFlamingoNXtMappingOnUserData custom OnUserData class.
  /// </summary>
  class CFlamingoNXtMappingOnUserData : FlamingoNXtOnUserData
  {
    #region Legacy Type

    /// <summary>
    /// Full name of the legacy type; passed to the base FromObject lookups and returned as
    /// LegacyTypeName.
    /// </summary>
    const string LEGACY_TYPE_STRING = @"FlamingoNXtNet.CFlamingoNXtMappingOnUserData";

    private CFlamingoNXtMappingOnUserData(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    { }

    public override string LegacyTypeName
    {
      get { return LEGACY_TYPE_STRING; }
    }

    public static new CFlamingoNXtMappingOnUserData FromObject(Rhino.DocObjects.ObjRef objRef)
    {
      return FromObject<CFlamingoNXtMappingOnUserData>(LEGACY_TYPE_STRING, objRef);
    }

    public static new CFlamingoNXtMappingOnUserData FromObject(Rhino.DocObjects.RhinoObject rhinoObject)
    {
      return FromObject<CFlamingoNXtMappingOnUserData>(LEGACY_TYPE_STRING, rhinoObject);
    }

    #endregion

    public FlamingoMappingType MappingType
    {
      get {
        object mapping_type = GetLegacyMemberValue("m_iType","MappingType", ref g_map_type);
        // A missing value is first turned into the integer for None before the switch.
        int imt = (null == mapping_type) ? (int)FlamingoMappingType.None : (int)mapping_type;
        // Only the listed mapping kinds are passed through as they are; any other stored integer
        // becomes Unknown.
        switch (imt)
        {
          case (int)FlamingoMappingType.Default:
          case (int)FlamingoMappingType.Sphere:
          case (int)FlamingoMappingType.Box:
          case (int)FlamingoMappingType.Cylinder:
          case (int)FlamingoMappingType.Plane:
          case (int)FlamingoMappingType.ShrinkWrap:
          case (int)FlamingoMappingType.Linked:
          case (int)FlamingoMappingType.Free:
            return (FlamingoMappingType)imt;
          default:
            return FlamingoMappingType.Unknown;
        }
      }
    }

    public Point3d Origin
    {
      get { return On3DPoint.Point3DFromOn3DPoint(GetLegacyMemberValue("m_ptOrigin","Origin", ref g_origin)); }
    }

    public Vector3d XAxis
    {
      get { return On3DVector.Vector3DFromOn3DVector(GetLegacyMemberValue("m_XAxis","XAxis", ref g_xaxis)); }
    }

    public Vector3d ZAxis
    {
      get { return On3DVector.Vector3DFromOn3DVector(GetLegacyMemberValue("m_ZAxis","ZAxis", ref g_zaxis)); }
    }

    public Vector3f Scale
    {
      get { return ArNxt3FVector.Vector3FFromArNxt3FVector(GetLegacyMemberValue("m_Scale","Scale", ref g_scale)); }
    }

    public bool Transform(Transform transform)
    {
      // The call is made through g_transform, the field handed to the lookup by reference. A
      // missing method or a failed conversion returns false without calling the legacy object.
      MethodInfo transform_method = GetLegacyMethod("Transform", ref g_transform, new Type[] { FlamingoNXtUtil.OnXformType });
      if (null == transform_method)
        return false;

      // The converted legacy transform lives only for the call and is disposed when the using
      // block ends.
      using (var xfrom = FlamingoNXtUtil.OnXromFromTransform(transform))
      {
        if (null == xfrom)
          return false;
        return (bool)g_transform.Invoke(LegacyObject, new object[] { xfrom });
      }
    }

    public bool IsDefaultPlacement()
    {
      // The call goes through the field passed by reference, so it relies on the lookup having
      // stored the legacy method there.
      GetLegacyMethod("IsDefaultPlacement",ref g_is_default_placement, new Type[] { });
      return (bool)g_is_default_placement.Invoke(LegacyObject,new object[] { });
    }

    public bool PlacementChanged()
    {
      // Same pattern as IsDefaultPlacement, with its own cache slot.
      GetLegacyMethod("PlacementChanged", ref g_placement_changed, new Type[] { });
      return (bool)g_placement_changed.Invoke(LegacyObject, new object[] { });
    }

    public MaterialMapping ToMaterialMapping(FlamingoDoc doc)
    {
      // Without a document there is no transform to use, so null is returned.
      if (null == doc)
        return null;

      Transform toMeterXform;
      // The bool returned by GetFlamingoModelTransform decides whether the out transform is
      // applied to the origin.
      return ToMaterialMapping(doc.GetFlamingoModelTransform(out toMeterXform), toMeterXform);
    }

    public MaterialMapping ToMaterialMapping(bool useToMeterTransform, Transform toMeterTransform)
    {
      MaterialMapping mapping = new MaterialMapping();

      Point3d origin = this.Origin;
      // Only the origin is moved; the axes are directions and are just unitized, and the scale is
      // copied unchanged. Example: a transform that scales by 0.001 turns an origin of (2000, 0,
      // 500) into (2, 0, 0.5).
      if( useToMeterTransform && toMeterTransform.IsValid )
        origin = toMeterTransform * origin;

      Vector3d xaxis = this.XAxis;
      xaxis.Unitize();
      Vector3d zaxis = this.ZAxis;
      zaxis.Unitize();
      // Converts the legacy float vector to a Point3f, the type Initialize expects for scale.
      Point3f scale = new Point3f(this.Scale.X, this.Scale.Y, this.Scale.Z);

      // Initialize takes the z axis before the x axis. If it rejects the values, null is returned
      // instead of a partly set mapping.
      if(mapping.Initialize(MappingType, Convert.ToPoint3F(origin), Convert.ToVector3F(zaxis), Convert.ToVector3F(xaxis), scale))
        return mapping;

      return null;
    }


    /// <summary>
    /// Lookup caches shared by every instance of this class and handed by reference to the base
    /// lookup helpers.
    /// </summary>
    static MemberInfo g_map_type = null;
    static MemberInfo g_origin = null;
    static MemberInfo g_xaxis = null;
    static MemberInfo g_zaxis = null;
    static MemberInfo g_scale = null;

    static MethodInfo g_transform = null;
    static MethodInfo g_is_default_placement = null;
    static MethodInfo g_placement_changed = null;
  }
}
