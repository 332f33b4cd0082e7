/*
 * Wraps the legacy decal user data attached to a Rhino object and reaches it through reflection.
 * Both FromObject overloads hand the legacy type name and the object to the shared base factory.
 * DecalUserDataType and GenericDecalUserData resolve the legacy types and cache them, and the
 * second builds a closed generic over the first. Decals turns the legacy decal collection into
 * FlamingoNXtDecal wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.FileIO;

namespace Flamingo.Legacy
{
  class FlamingoNXtDecalUserData : FlamingoNXtOnUserData
  {
    override public string LegacyTypeName => LEGACY_TYPE_STRING;

    private const string LEGACY_TYPE_STRING = "FlamingoNXtNet.CFlamingoNXtDecalOnUserData";
    private FlamingoNXtDecalUserData(object legacyObject, bool isDisposable) : base(legacyObject, isDisposable)
    {
    }

    public static FlamingoNXtDecalUserData FromObject(ObjRef objRef)
    {
      return FlamingoNXtOnUserData.FromObject<FlamingoNXtDecalUserData>(LEGACY_TYPE_STRING, objRef);
    }

    public static FlamingoNXtDecalUserData FromObject(RhinoObject rhinoObject)
    {
      return FlamingoNXtOnUserData.FromObject<FlamingoNXtDecalUserData>(LEGACY_TYPE_STRING, rhinoObject);
    }

    static Type g_generic_decal_user_data_type = null;
    /// <summary>
    /// Looks in the decal data type's own assembly, trying FlamingoNXtOnUserData`1 first and then
    /// FlamingoNXtCommonUserData`1, and closes the type it finds over DecalUserDataType. If any
    /// step fails the field stays null, so the next access tries again.
    /// </summary>
    internal static Type GenericDecalUserData
    {
      get
      {
        if (null != g_generic_decal_user_data_type) return g_generic_decal_user_data_type;
        Type dataType = DecalUserDataType;
        if (null == dataType) return g_generic_decal_user_data_type;
        Type type = dataType.Assembly.GetType("FlamingoNXtNet.FlamingoNXtOnUserData`1") ?? dataType.Assembly.GetType("FlamingoNXtNet.FlamingoNXtCommonUserData`1");
        if (null == type || !type.IsGenericType) return g_generic_decal_user_data_type;
        Type[] args = type.GetGenericArguments();
        // The `1 suffix is the CLR name for a type with one parameter, and this check confirms
        // that before MakeGenericType is given exactly one type.
        if (args.Length == 1)
          g_generic_decal_user_data_type = type.MakeGenericType(new Type[] {dataType});
        return g_generic_decal_user_data_type;
      }
    }

    private static Type g_decal_user_data_type = null;
    internal static Type DecalUserDataType
    {
      get
      {
        if (null != g_decal_user_data_type) return g_decal_user_data_type;
        Assembly assembly = FlamingoNXtUtil.Assembly;
        // With no legacy assembly loaded, the result is null and nothing is cached.
        if (null != assembly)
          g_decal_user_data_type = assembly.GetType(LEGACY_TYPE_STRING);
        return g_decal_user_data_type;
      }
    }

    static MethodInfo g_decals = null;
    public FlamingoNXtDecal[] Decals
    {
      get
      {
        List<FlamingoNXtDecal> decals = new List<FlamingoNXtDecal>();
        object decals_list = base.GetLegacayPropertyValue("Decals", ref g_decals);
        // A null or non-enumerable value gives an empty array. Items that are not legacy decals
        // make FromObject return null and are filtered out.
        if (decals_list is IEnumerable)
        {
          decals.AddRange(
            from decal in ((IEnumerable)decals_list).Cast<object>()
            select FlamingoNXtDecal.FromObject(decal) into d where !(null == d) select d
            );
        }
        return decals.ToArray();
      }
    }

  }
}
