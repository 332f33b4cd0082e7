/*
 * Common base for wrappers around legacy user data attached to Rhino objects, together with the
 * generic FromObject that builds them. From a legacy type name it finds the legacy type, closes a
 * generic legacy base type over it and finds that type's static GetAttributeUserData method. Each
 * of these steps is cached per type name in a static dictionary, and only successful results are
 * stored, so a failed lookup is tried again next time. FromObject then turns the Rhino object's Id
 * into a legacy object reference, calls the method and wraps the result in T.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using Rhino;
using Rhino.Geometry;

namespace Flamingo.Legacy
{
  abstract class FlamingoNXtOnUserData : FlamingoNXtLegacyBase
  {
    protected FlamingoNXtOnUserData(object legacyObject, bool isDisposable) 
       : base(legacyObject, isDisposable) 
    {}

    /// <summary>
    /// Resolved GetAttributeUserData methods, keyed by legacy type string.
    /// </summary>
    static readonly Dictionary<string, MethodInfo> g_get_attributes_user_data = new Dictionary<string, MethodInfo>();

    public static T FromObject<T>(string legacyTypeString, Rhino.DocObjects.ObjRef objRef) where T:FlamingoNXtLegacyBase
    {
      // A null ObjRef gives null; otherwise the lookup runs on the object it refers to.
      return (null != objRef) ? FromObject<T>(legacyTypeString, objRef.Object()) : null;
    }

    public static T FromObject<T>(string legacyTypeString, Rhino.DocObjects.RhinoObject rhinoObject) where T : FlamingoNXtLegacyBase
    {
      if(null == rhinoObject)
        return null;

      MethodInfo get_attr_user_data = GetAttributeUserDataMethod(legacyTypeString);
      if (null == get_attr_user_data)
        return null;

      //UserData must stay - so don't dispose else we'll clear the associated object ID

      object obj_ref = FlamingoNXtUtil.MRhinoObjRefFromId(rhinoObject.Id, get_attr_user_data, 0);
      if (null == obj_ref)
        return null;

      // GetAttributeUserData is static, so the invoke target is null.
      object legacy_user_data = get_attr_user_data.Invoke(null, new object[] { obj_ref });
      Type type = typeof(T);
      // T is built by reflection with non-public constructors allowed and with the arguments
      // (legacy_user_data, false). Every T therefore needs a constructor taking (object, bool), or
      // CreateInstance throws.
      return null == legacy_user_data ? null : (Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { legacy_user_data, false }, System.Globalization.CultureInfo.InvariantCulture) as T);
    }

    static readonly Dictionary<string, Type> g_user_data_type = new Dictionary<string, Type>();
    static readonly Dictionary<string, Type> g_generic_user_data_type = new Dictionary<string, Type>();

    private static Type GenericUserData(string legacyTypeString)
    {
      Type generic_user_data_type;
      g_generic_user_data_type.TryGetValue(legacyTypeString, out generic_user_data_type);
      if (generic_user_data_type != null)
        return generic_user_data_type;

      Type user_data_type = UserDataType(legacyTypeString);
      if (null == user_data_type)
        return null;

      // The legacy assembly may expose the generic base under either name, and the first one found
      // is used.
      Type generic_base_user_data = 
                user_data_type.Assembly.GetType("FlamingoNXtNet.FlamingoNXtOnUserData`1") ??
                user_data_type.Assembly.GetType("FlamingoNXtNet.FlamingoNXtCommonUserData`1");

      if ((null == generic_base_user_data) || (! generic_base_user_data.IsGenericType))
        return null;

      Type[] tp = generic_base_user_data.GetGenericArguments();

      // Only a generic type with exactly one type parameter is closed. For example,
      // FlamingoNXtOnUserData`1 becomes FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData> for the
      // plant type.
      generic_user_data_type = tp.Length == 1 ? generic_base_user_data.MakeGenericType(new Type[] { user_data_type }) : null;
      if (null != generic_user_data_type)
        g_generic_user_data_type.Add(legacyTypeString, generic_user_data_type);

      return generic_user_data_type;
    }

    private static Type UserDataType(string legacyTypeString)
    {
      Type the_type;
      g_user_data_type.TryGetValue(legacyTypeString, out the_type);
      if (the_type != null)
        return the_type;

      Assembly legacy_assembly = FlamingoNXtUtil.Assembly;
      // Null when the legacy assembly is not loaded or does not contain the type.
      the_type = ((null == legacy_assembly) ? null : legacy_assembly.GetType(legacyTypeString));

      if (null != the_type)
        g_user_data_type.Add(legacyTypeString, the_type);

      return the_type;
    }

    private static MethodInfo GetAttributeUserDataMethod(string legacyTypeString)
    {
      MethodInfo method;
      g_get_attributes_user_data.TryGetValue(legacyTypeString, out method);
      if (method != null)
        return method;

      Type generic_user_data_type = GenericUserData(legacyTypeString);
      if(null == generic_user_data_type)
        return null;

      Type obj_ref_type = FlamingoNXtUtil.IRhinoObjRefType;
      // Prefers the overload that takes the legacy object-reference type. It falls back to the
      // overload that takes RhinoCommon's ObjRef when that type is unavailable or the first
      // overload is absent.
      method = ((null == obj_ref_type) ? null : generic_user_data_type.GetMethod("GetAttributeUserData", new Type[] { obj_ref_type }))
               ??
               generic_user_data_type.GetMethod("GetAttributeUserData", new Type[] { typeof(Rhino.DocObjects.ObjRef) });

      if (null != method)
        g_get_attributes_user_data.Add(legacyTypeString, method);

      return method;
    }
  }
}
