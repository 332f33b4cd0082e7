using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Rhino.DocObjects;

namespace Flamingo.Legacy
{
  /// <summary>
  /// Base class for ON_UserData derived objects from legacy .NET AR+nXt assembly
  /// </summary>
  abstract class FlamingoNXtOnUserData : FlamingoNXtLegacyBase
  {
    /// <summary>
    /// Protected constructor
    /// </summary>
    protected FlamingoNXtOnUserData(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable) { }

    /// <summary>
    /// Attempts instantiation of an instance of type T from a conforming RhinoObject. If unsuccessful, default(T) is returned. Note, GenericUserData(string legacyTypeString) is called 
    /// in order to attempt to reflectively acquire the generic .NET FlamingoNXtNet.dll type FlamingoNXtOnUserData<T> or FlamingoNXtCommonUserData<T> where T : ON_UserData.
    /// </summary>
    public static T FromObject<T>(string legacyTypeString, ObjRef objRef) where T : FlamingoNXtLegacyBase
    {
      // A null objRef, or one whose Object() is null, gives default(T), which is null for these
      // reference types.
      return ((null == objRef) ? default(T) : FromObject<T>(legacyTypeString, objRef.Object()));
    }

    /// <summary>
    /// Attempts to acquire export userdata .NET AR+nXt assembly instance types from the supplied rhinoObject and ON_UserData v5 string info.
    /// </summary>
    /// <returns>T which was determined from the rhinoObject and FlamingoNXtLegacyBase deriver T if found, null otherwise</returns>
    public static T FromObject<T>(string legacyTypeString, RhinoObject rhinoObject) where T : FlamingoNXtLegacyBase
    {
      if (null == rhinoObject)
        return default(T);

      MethodInfo getAttributesUserData = GetAttributeUserDataMethod(legacyTypeString);
      if (null == getAttributesUserData)
        return default(T);

      // The object reference is built from the object's Id together with the resolved method, so
      // the reference type matches the method's parameter.
      object objRef = FlamingoNXtUtil.MRhinoObjRefFromId(rhinoObject.Id, getAttributesUserData, 0);
      if (null == objRef)
        return default(T);

      // Static call. A null result means the object has no user data of this kind.
      object objOnAttribsUserData = getAttributesUserData.Invoke(null, new object[] { objRef });

      Type typeOfT = typeof(T);
      if (null == objOnAttribsUserData)
        return default(T);

      const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
      // T is built through its (object, bool) constructor, which may be non-public. isDisposable
      // is false because the user data belongs to the object's attributes, not to the wrapper.
      object objInstance = System.Activator.CreateInstance(typeOfT, flags, null, new object[] { objOnAttribsUserData, false }, CultureInfo.InvariantCulture);

      return (objInstance as T);
    }

    #region Class Specific Generic Implementation
    /// <summary>
    /// Gets generic ON_UserData class or derived exported class from legacy .NET AR+nXt assembly
    /// </summary>
    private static Type GenericUserData(string legacyTypeString)
    {
      Type typeUserDataDervied;
      // A null or unknown key leaves the out value null. TryGetValue throws on a null key, though.
      g_generic_user_data_type.TryGetValue(legacyTypeString, out typeUserDataDervied);

      if (null != typeUserDataDervied)
        return typeUserDataDervied;

      Type typeOnUserData = UserDataType(legacyTypeString);
      if (null == typeOnUserData)
        return null;
      // The generic user data type from the legacy assembly is looked up under either of two
      // names, and the first one found is used.
      Type type = typeOnUserData.Assembly.GetType("FlamingoNXtNet.FlamingoNXtOnUserData`1")
                  ?? typeOnUserData.Assembly.GetType("FlamingoNXtNet.FlamingoNXtCommonUserData`1");

      if ((null == type) || !type.IsGenericType)
        return null;

      Type[] types = type.GetGenericArguments();
      // The found type is closed over the requested user data type only when it takes exactly one
      // type argument.
      typeUserDataDervied = (1 == types.Length) ? type.MakeGenericType(typeOnUserData) : null;
      if (null != typeUserDataDervied)
      {
        // Only successful lookups are cached. Failures repeat the reflection on every call. The
        // dictionaries are not synchronized, so they expect a single thread.
        g_generic_user_data_type.Add(legacyTypeString, typeUserDataDervied);
      }

      return typeUserDataDervied;
    }

    private static Type UserDataType(string legacyTypeString)
    {
      Type cachedReference;
      g_user_data_type.TryGetValue(legacyTypeString, out cachedReference);

      if (null != cachedReference)
        return cachedReference;

      Type typeOnUserData;
      Assembly assembly = FlamingoNXtUtil.Assembly;
      typeOnUserData = (null == assembly) ? null : assembly.GetType(legacyTypeString);
      if (null != typeOnUserData)
      {
        g_user_data_type.Add(legacyTypeString, typeOnUserData);
      }
      return typeOnUserData;
    }

    private static MethodInfo GetAttributeUserDataMethod(string legacyTypeString)
    {
      MethodInfo getAttributesUserData;

      g_get_attributes_user_data.TryGetValue(legacyTypeString, out getAttributesUserData);
      if (null != getAttributesUserData)
        return getAttributesUserData;

      Type typeUserData = GenericUserData(legacyTypeString);

      if (null == typeUserData)
        return null;

      Type typeIRhinoObjRef = FlamingoNXtUtil.IRhinoObjRefType;
      // The IRhinoObjRef overload is preferred, and the overload taking a RhinoCommon ObjRef is
      // used only when it is not found.
      getAttributesUserData = ((null != typeIRhinoObjRef)
                              ? typeUserData.GetMethod("GetAttributeUserData", new Type[] { typeIRhinoObjRef })
                              : null)
                              ?? typeUserData.GetMethod("GetAttributeUserData", new Type[] { typeof(ObjRef) });

      if (null != getAttributesUserData)
      {
        g_get_attributes_user_data.Add(legacyTypeString, getAttributesUserData);
      }

      return getAttributesUserData;
    }

    private static readonly Dictionary<string, MethodInfo> g_get_attributes_user_data = new Dictionary<string, MethodInfo>();
    private static readonly Dictionary<string, Type> g_user_data_type = new Dictionary<string, Type>();
    private static readonly Dictionary<string, Type> g_generic_user_data_type = new Dictionary<string, Type>();
    #endregion
  }
}
