using System;
using System.Reflection;
using Rhino.Geometry;

namespace Flamingo.Legacy
{
  /// <summary>
  /// Class for ON_UserData derived object CFlamingoNXtMappingOnUserData derived object from legacy .NET AR+nXt assembly
  /// </summary>
  class CFlamingoNXtMappingOnUserData : FlamingoNXtOnUserData
  {
    private CFlamingoNXtMappingOnUserData(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable) { }

    /// <summary>
    /// Overrides LegacyTypeName
    /// </summary>
    public override string LegacyTypeName
    {
      // The legacy type name is also the key for the static lookup caches in
      // FlamingoNXtOnUserData.
      get { return LEGACY_TYPE_STRING; }
    }

    private const string LEGACY_TYPE_STRING = "FlamingoNXtNet.CFlamingoNXtMappingOnUserData";

    /// <summary>
    /// Gets the legacy mapping user data attached to the referenced object
    /// </summary>
    public static CFlamingoNXtMappingOnUserData FromObject(Rhino.DocObjects.ObjRef objRef)
    {
      return FromObject<CFlamingoNXtMappingOnUserData>(LEGACY_TYPE_STRING, objRef);
    }

    /// <summary>
    /// Gets the legacy mapping user data attached to the object
    /// </summary>
    public static CFlamingoNXtMappingOnUserData FromObject(Rhino.DocObjects.RhinoObject rhinoObject)
    {
      return FromObject<CFlamingoNXtMappingOnUserData>(LEGACY_TYPE_STRING, rhinoObject);
    }

    private static MemberInfo g_map_type;

    /// <summary>
    /// Type of mapping
    /// </summary>
    public Flamingo.Geometry.FlamingoMappingType MappingType
    {
      get
      {
        object value = GetLegacyMemberValue("m_iType", "MappingType", ref g_map_type);
        // A missing member gives 0. A boxed non-int value makes the unboxing cast throw.
        int type = (null != value) ? (int) value : 0;
        // Only listed enum values pass through. Any other stored integer maps to the default
        // mapping type.
        switch (type)
        {
          case (int) Flamingo.Geometry.FlamingoMappingType.Planar:
          case (int) Flamingo.Geometry.FlamingoMappingType.Culinder:
          case (int) Flamingo.Geometry.FlamingoMappingType.Spherical:
          case (int) Flamingo.Geometry.FlamingoMappingType.Cubic:
          case (int) Flamingo.Geometry.FlamingoMappingType.Cube:
          case (int) Flamingo.Geometry.FlamingoMappingType.NaturalXML:
          case (int) Flamingo.Geometry.FlamingoMappingType.Explicit:
          case (int) Flamingo.Geometry.FlamingoMappingType.UV:
            return (Flamingo.Geometry.FlamingoMappingType) type;
        }

        return default(Flamingo.Geometry.FlamingoMappingType);
      }
    }

    private static MemberInfo g_origin;

    /// <summary>
    /// Provides mapping origin
    /// </summary>
    public Point3d Origin
    {
      // The legacy field is "m_ptOrigin", and "Origin" is tried only when that field does not
      // exist.
      get { return On3DPoint.Point3DFromOn3DPoint(GetLegacyMemberValue("m_ptOrigin", "Origin", ref g_origin)); }
    }

    private static MemberInfo g_xaxis;

    /// <summary>
    /// Provide origin step along x-axis
    /// </summary>
    public Vector3d XAxis
    {
      get { return On3DVector.Vector3DFromOn3DVector(GetLegacyMemberValue("m_XAxis", "XAxis", ref g_xaxis)); }
    }

    private static MemberInfo g_zaxis;

    /// <summary>
    /// Provide origin step along z-axis
    /// </summary>
    public Vector3d ZAxis
    {
      get { return On3DVector.Vector3DFromOn3DVector(GetLegacyMemberValue("m_ZAxis", "ZAxis", ref g_zaxis)); }
    }

    private static MemberInfo g_scale;

    /// <summary>
    /// Provide scaling factor
    /// </summary>
    public Vector3f Scale
    {
      get { return ArNxt3FVector.Vector3FFromArNxt3FVector(GetLegacyMemberValue("m_Scale", "Scale", ref g_scale)); }
    }

    private static MethodInfo g_transform;

    /// <summary>
    /// Transform
    /// </summary>
    public bool Transform(Transform transform)
    {
      MethodInfo dynamicMethod = GetLegacyMethod("Transform", ref g_transform, new Type[] { FlamingoNXtUtil.OnXformType });
      if (null == dynamicMethod)
        return false;

      using (System.IDisposable obj = FlamingoNXtUtil.OnXromFromTransform(transform))
      {
        if (null != obj)
          return (bool) g_transform.Invoke(LegacyObject, new object[] {obj});
      }
      return false;
    }

    private static MethodInfo g_is_default_placement;

    /// <summary>
    /// Determine whether the mapping is default (identity)
    /// </summary>
    public bool IsDefaultPlacement()
    {
      GetLegacyMethod("IsDefaultPlacement", ref g_is_default_placement, new Type[] { });
      return (bool)g_is_default_placement.Invoke(LegacyObject, new object[] { });
    }

    private static MethodInfo g_placement_changed;

    /// <summary>
    /// Determine whether the mapping has been changed
    /// </summary>
    public bool PlacementChanged()
    {
      GetLegacyMethod("PlacementChanged", ref g_placement_changed, new Type[] { });
      return (bool)g_placement_changed.Invoke(LegacyObject, new object[] { });
    }

    /// <summary>
    /// Construct a Flamingo.Geometry.MaterialMapping from the .NET AR+nXt ON_UserData derived CFlamingoNXtMappingOnUserData
    /// </summary>
    public Flamingo.Geometry.MaterialMapping ToMaterialMapping(FlamingoDoc doc)
    {
      if (null == doc)
        return null;

      Rhino.Geometry.Transform toMeter;
      // The transform is applied only when the document reports a model-to-meters conversion.
      bool useToMeterTransform = doc.GetFlamingoModelTransform(out toMeter);

      return ToMaterialMapping(useToMeterTransform, toMeter);
    }

    /// <summary>
    /// Construct a Flamingo.Geometry.MaterialMapping from the .NET AR+nXt ON_UserData derived CFlamingoNXtMappingOnUserData
    /// </summary>
    public Flamingo.Geometry.MaterialMapping ToMaterialMapping(bool useToMeterTransform, Transform toMeterTransform)
    {
      Flamingo.Geometry.MaterialMapping mapping = new Flamingo.Geometry.MaterialMapping();

      Point3d origin = Origin;
      // Only the origin is converted to meters. The axes are unitized directions and the scale is
      // relative, so neither changes with units.
      if (useToMeterTransform && toMeterTransform.IsValid)
        origin = toMeterTransform * origin;

      // The legacy X axis is passed as the Z direction and the legacy Z axis as the Y direction.
      // Keep this order, because Initialize takes its vectors in the order Y then Z.
      Vector3d vZ = XAxis;
      vZ.Unitize();
      Vector3d vY = ZAxis;
      vY.Unitize();
      // Scale is read three times, and each read goes through reflection again.
      Point3f scale = new Point3f(Scale.X, Scale.Y, Scale.Z);

      if (!mapping.Initialize(
              MappingType,
              Convert.ToPoint3F(origin),
              Convert.ToVector3F(vY),
              Convert.ToVector3F(vZ),
              scale))
      {
        // Null signals that the legacy values could not form a valid mapping.
        return null;
      }

      return mapping;
    }
  }
}
