/*
 * Wraps an object from the assembly exposed by FlamingoNXtUtil.Assembly and reaches its members
 * only through reflection. Subclasses pass static MethodInfo or MemberInfo fields by ref into the
 * get and set helpers, which resolve the member on first use and reuse it after that. Because
 * those caches are static, a member resolved on the first instance's runtime type is used for
 * every later instance of that subclass. Setters that receive Rhino points or vectors convert them
 * into the matching legacy wrapper first. Ownership is fixed at construction: only wrappers built
 * with isDisposable true dispose the wrapped object.
 */
using System;
using System.Reflection;
using Flamingo.Geometry;
using Rhino.Geometry;

namespace Flamingo.Legacy
{
  internal abstract partial class FlamingoNXtLegacyBase : IDisposable
  {
    #region Constructors

    /// <summary>
    /// The legacy object is stored as given, with no null check; only LegacyType handles a null
    /// object, while the method and property helpers call GetType on it.
    /// </summary>
    protected FlamingoNXtLegacyBase(object legacyObject, bool isDisposable)
    {
      LegacyObject = legacyObject;
      m_is_disposable = isDisposable;
    }

    #endregion

    #region Properties

    public abstract string LegacyTypeName { get; }
    #endregion

    #region Public Functions

    /// <summary>   Duplicates this object. </summary>
    /// <returns>   An instance of the same legacy wrapper type. </returns>
    public FlamingoNXtLegacyBase Duplicate()
    {
      // Copies the object through a legacy constructor that takes one argument of the object's own
      // type, so the legacy type must expose such a constructor.
      var legacyObject = Activator.CreateInstance(LegacyObject.GetType(), new[] { LegacyObject });

      // Every concrete wrapper needs a public (object, bool) constructor for this to succeed;
      // passing true makes the clone own, and later dispose, its fresh legacy copy.
      var clone = Activator.CreateInstance(GetType(), new[] { legacyObject, true }) as FlamingoNXtLegacyBase;

      return clone;
    }

    /// <summary>
    /// Disposes of this object.
    /// </summary>
    public void Dispose()
    {
      // Wrappers created with isDisposable false never touch the legacy object, and a second call
      // after a successful dispose does nothing.
      if (!m_is_disposable || DisposedOf) return;

      // DisposedOf stays false when the legacy object is not IDisposable, so such wrappers do
      // nothing on every call.
      if (!(LegacyObject is IDisposable the_object)) return;

      the_object.Dispose();
      DisposedOf = true;
    }


    /// <summary>
    /// Returns null when the assembly is not available, and also when it has no type of that name.
    /// </summary>
    public static Type GetLegacyType(string typeName)
    {
      var assembly = FlamingoNXtUtil.Assembly;
      return null == assembly ? null : assembly.GetType(typeName);
    }

    /// <summary>
    /// Returns an empty string when the legacy object has no ToXMLString(bool) method or the call
    /// returns null; a non-string result becomes null through the as cast.
    /// </summary>
    public string ToXmlString(bool includeXmlHeader)
    {
      var method = ToXmlStringMethod;

      if (null == method)
        return string.Empty;

      var rc = method.Invoke(LegacyObject, new object[] { includeXmlHeader });

      if (null == rc)
        return string.Empty;

      return rc as string;
    }

    #endregion

    #region Legacy Properties

    public Type LegacyType
    {
      get
      {
        // The wrapped object's runtime type wins, even if it is a derived type; LegacyTypeName is
        // looked up only when no object is wrapped.
        if (null != LegacyObject)
          return LegacyObject.GetType();

        var assembly = FlamingoNXtUtil.Assembly;
        return null == assembly ? null : assembly.GetType(LegacyTypeName);
      }
    }

    public IntPtr InternalPointer
    {
      get
      {
        var method = InternalPointerGetMethod;
        // Gives IntPtr.Zero when the legacy type has no public InternalPointer getter; that getter
        // is resolved once per wrapper instance.
        return null != method ? (IntPtr)method.Invoke(LegacyObject, new object[] { }) : IntPtr.Zero;
      }
    }
    #endregion

    #region Protected Functions

    #region Utilities

    /// <summary>
    /// A non-null cache is returned without checking its name, so each cache field must always be
    /// used with the same method name.
    /// </summary>
    protected MethodInfo GetLegacyMethod(string methodName, ref MethodInfo methodInfo)
    {
      if (null != methodInfo)
        return methodInfo;

      // Resolves by name alone through Type.GetMethod(string), which throws
      // AmbiguousMatchException when the legacy type has several public overloads of that name.
      methodInfo = GetLegacyMethod(methodName);

      return methodInfo;
    }

    protected MethodInfo GetLegacyMethod(string methodName, ref MethodInfo methodInfo, Type[] types)
    {
      if (null != methodInfo)
        return methodInfo;

      // The types array matters only on the first resolve; later calls sharing this cache get the
      // first match whatever types they pass.
      methodInfo = LegacyObject.GetType().GetMethod(methodName, types);

      return methodInfo;
    }

    protected MethodInfo GetLegacyMethod(string methodName)
    {
      return LegacyObject.GetType().GetMethod(methodName);
    }

    /// <summary>
    /// Invokes with no arguments, so the cached method must take no parameters; null comes back
    /// both for a missing method and for a void or null-returning one.
    /// </summary>
    protected object InvokeLegacyMethod(string methodName, ref MethodInfo methodInfo)
    {
      var method_info = GetLegacyMethod(methodName, ref methodInfo);

      return null != method_info ? method_info.Invoke(LegacyObject, new object[] { }) : null;
    }

    protected object InvokeLegacyMethod(string methodName, ref MethodInfo methodInfo, Type[] types, object[] arguments)
    {
      var method_info = GetLegacyMethod(methodName, ref methodInfo, types);

      return null != method_info ? method_info.Invoke(LegacyObject, arguments) : null;
    }

    /// <summary>
    /// The method is found by name alone, so argument count and types are checked only when
    /// MethodInfo.Invoke runs.
    /// </summary>
    protected object InvokeLegacyMethod(string methodName, ref MethodInfo methodInfo, object[] arguments)
    {
      var method_info = GetLegacyMethod(methodName, ref methodInfo);

      return null != method_info ? method_info.Invoke(LegacyObject, arguments) : null;
    }

    /// <summary>
    /// Looks up public members by memberName and tries alternateName only when the first name
    /// matches nothing. Exactly one match is required, so an overloaded name gives null; only a
    /// field or property is cached, so a name that resolves to a method is searched again on every
    /// call and still gives null. Example: ArNxt3FPoint.X tries "m_x" first and falls back to "X"
    /// when the type has no public m_x.
    /// </summary>
    protected object GetLegacyMemberValue(string memberName, string alternateName, ref MemberInfo memberInfo)
    {
      if (null == memberInfo)
      {
        var type = LegacyType;

        if (null == type)
          return null;

        var member_info = type.GetMember(memberName);

        if (member_info.Length < 1 && !string.IsNullOrEmpty(alternateName))
          member_info = type.GetMember(alternateName);

        if (member_info.Length != 1)
          return null;

        if (MemberTypes.Field == member_info[0].MemberType
          || MemberTypes.Property == member_info[0].MemberType)
          memberInfo = member_info[0];
      }

      if (null == memberInfo)
        return null;

      // Fields are read with FieldInfo.GetValue and properties with their non-indexed getter; any
      // other member kind falls through to null.
      if (MemberTypes.Field == memberInfo.MemberType)
      {
        if (memberInfo is FieldInfo field_info) return field_info.GetValue(LegacyObject);
      }
      else if (MemberTypes.Property == memberInfo.MemberType)
      {
        return ((PropertyInfo)memberInfo).GetValue(LegacyObject, null);
      }

      return null;
    }

    /// <summary>
    /// Unlike GetLegacyMemberValue, it also searches non-public and static members and takes the
    /// first match when several share the name; the pointer accessors use it for m_cptr and m_ptr.
    /// </summary>
    protected object GetLegacyMemberValueEx(string memberName, string alternateName, ref MemberInfo memberInfo)
    {
      if (null == memberInfo)
      {
        var type = LegacyType;

        if (null == type)
          return null;

        var member_info = type.GetMember(memberName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        if (member_info.Length < 1 && !string.IsNullOrEmpty(alternateName))
          member_info = type.GetMember(alternateName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        if (member_info.Length < 1)
          return null;

        if (MemberTypes.Field == member_info[0].MemberType
          || MemberTypes.Property == member_info[0].MemberType)
          memberInfo = member_info[0];
      }

      if (null == memberInfo)
        return null;

      if (MemberTypes.Field == memberInfo.MemberType)
      {
        if (memberInfo is FieldInfo field_info) return field_info.GetValue(LegacyObject);
      }
      else if (MemberTypes.Property == memberInfo.MemberType)
      {
        return ((PropertyInfo)memberInfo).GetValue(LegacyObject, null);
      }

      return null;
    }

    /// <summary>
    /// Resolves the member as GetLegacyMemberValue does but writes only fields: a resolved property
    /// is cached, yet every call then returns false. True is returned once SetValue has run,
    /// whichever branch ran.
    /// </summary>
    protected bool SetLegacyMemberValue(string memberName, string alternateName, ref MemberInfo memberInfo, object value)
    {
      if (null == memberInfo)
      {
        var type = LegacyType;

        if (null == type)
          return false;

        var member_info = type.GetMember(memberName);

        if (member_info.Length < 1 && !string.IsNullOrEmpty(alternateName))
          member_info = type.GetMember(alternateName);

        if (member_info.Length != 1)
          return false;

        if (MemberTypes.Field == member_info[0].MemberType
          || MemberTypes.Property == member_info[0].MemberType)
          memberInfo = member_info[0];
      }

      if (null == memberInfo)
        return false;

      if (MemberTypes.Field != memberInfo.MemberType)
        return false;

      if (!(memberInfo is FieldInfo field_info)) return false;

      // A null value, or one whose runtime type equals the field type exactly, is stored as is; a
      // derived type goes on to the branches below.
      if (null == value || field_info.FieldType == value.GetType())
      {
        field_info.SetValue(LegacyObject, value);
      }
      else if (field_info.FieldType == FlamingoNXtUtil.ArNxt3FVectorType && value is Vector3f)
      {
        using (var legacy_vector = new ArNxt3FVector((Vector3f)value))
          field_info.SetValue(LegacyObject, legacy_vector.LegacyObject);
      }
      else if (field_info.FieldType == FlamingoNXtUtil.ArNxt3FPointType && value is Point3f)
      {
        using (var legacy_point = new ArNxt3FPoint((Point3f)value))
          field_info.SetValue(LegacyObject, legacy_point.LegacyObject);
      }
      else if (field_info.FieldType == FlamingoNXtUtil.On3DVectorType && value is Vector3d)
      {
        using (var legacy_vector = new On3DVector((Vector3d)value))
          field_info.SetValue(LegacyObject, legacy_vector.LegacyObject);
      }
      else if (field_info.FieldType == FlamingoNXtUtil.On3DPointType && value is Point3d)
      {
        using (var legacy_point = new On3DPoint((Point3d)value))
          field_info.SetValue(LegacyObject, legacy_point.LegacyObject);
      }
      else
      {
        // Any other mismatch is left to FieldInfo.SetValue, which throws ArgumentException when
        // the value cannot be converted to the field type.
        field_info.SetValue(LegacyObject, value);
      }

      return true;
    }

    #endregion // Utilities

    #region Properties

    /// <summary>
    /// Resolves the public getter once into the caller's cache; null means the property or getter
    /// is missing or the getter returned null, and callers turn that into an unset or default
    /// value.
    /// </summary>
    protected object GetLegacayPropertyValue(string propertyName, ref MethodInfo methodInfo)
    {
      if (null == methodInfo)
        methodInfo = GetLegacayPropertyGetMethod(propertyName);

      return null == methodInfo ? null : methodInfo.Invoke(LegacyObject, new object[] { });
    }

    /// <summary>
    /// Returns whatever the setter invocation returns, which is null for a void setter, so the
    /// result does not tell success from failure.
    /// </summary>
    protected object SetLegacayPropertyValue(string propertyName, ref MethodInfo methodInfo, object value)
    {
      if (null == methodInfo)
        methodInfo = GetLegacayPropertySetMethod(propertyName);

      if (null == methodInfo)
        return null;

      // A null value goes straight to the setter without checking the parameter type.
      if (null == value)
        return methodInfo.Invoke(LegacyObject, new object[] { null });

      var parameters = methodInfo.GetParameters();

      // Setters with other than exactly one parameter, such as indexed ones, are not invoked.
      if (null == parameters || 1 != parameters.Length)
        return null;

      var value_type = value.GetType();

      var parameter_type = parameters[0].ParameterType;

      // The check is parameter type assignable from value type. It passes for an exact type match
      // and when the value's type derives from the parameter's type.
      if (parameter_type.IsAssignableFrom(value_type))
        return methodInfo.Invoke(LegacyObject, new[] { value });

      // Reached only when the value is not directly assignable; the Rhino struct is copied into a
      // fresh legacy instance, whose wrapper is disposed when the using block ends after the call.
      // Example: setting FlamingoNXtLight.Direction with a Vector3f lands here when the setter
      // takes the legacy 3f vector type.
      if (parameter_type.IsAssignableFrom(FlamingoNXtUtil.ArNxt3FVectorType) && value is Vector3f)
      {
        using (var legacy_vector = new ArNxt3FVector((Vector3f)value))
          return methodInfo.Invoke(LegacyObject, new[] { legacy_vector.LegacyObject });
      }

      if (parameter_type.IsAssignableFrom(FlamingoNXtUtil.ArNxt3FPointType) && value is Point3f)
      {
        using (var legacy_point = new ArNxt3FPoint((Point3f)value))
          return methodInfo.Invoke(LegacyObject, new[] { legacy_point.LegacyObject });
      }

      if (parameter_type.IsAssignableFrom(FlamingoNXtUtil.On3DVectorType) && value is Vector3d)
      {
        using (var legacy_vector = new On3DVector((Vector3d)value))
          return methodInfo.Invoke(LegacyObject, new[] { legacy_vector.LegacyObject });
      }

      if (parameter_type.IsAssignableFrom(FlamingoNXtUtil.On3DPointType) && value is Point3d)
      {
        using (var legacy_point = new On3DPoint((Point3d)value))
          return methodInfo.Invoke(LegacyObject, new[] { legacy_point.LegacyObject });
      }

      // Values that match neither the parameter type nor any of the four Rhino-to-legacy
      // conversions are not passed to the setter.
      return null;
    }

    /// <summary>
    /// Type.GetProperty by name alone throws AmbiguousMatchException when the legacy type has more
    /// than one public property of that name.
    /// </summary>
    protected PropertyInfo GetLegacyProperty(string propertyName)
    {
      var type = LegacyObject.GetType();
      return type.GetProperty(propertyName);
    }

    protected MethodInfo GetLegacayPropertyGetMethod(string propertyName)
    {
      var property = GetLegacyProperty(propertyName);

      // GetGetMethod and GetSetMethod return only public accessors, so a non-public accessor
      // yields null here.
      return null != property ? property.GetGetMethod() : null;
    }

    protected MethodInfo GetLegacayPropertySetMethod(string propertyName)
    {
      var property = GetLegacyProperty(propertyName);

      return null != property ? property.GetSetMethod() : null;
    }

    #endregion // Properties

    #endregion

    #region Private Properties

    /// <summary>
    /// Cached per instance, unlike the static caches in the subclasses.
    /// </summary>
    private MethodInfo InternalPointerGetMethod
    {
      get
      {
        if (null != m_internal_pointer)
          return m_internal_pointer;

        var property = LegacyObject.GetType().GetProperty("InternalPointer");

        if (null != property)
          m_internal_pointer = property.GetGetMethod();

        return m_internal_pointer;
      }
    }

    #endregion

    #region Private Variables
    /// <summary>
    /// Declared static on the base class, so one resolved member is shared by every wrapper
    /// subclass.
    /// </summary>
    private static MemberInfo g_cptr;
    private static MemberInfo g_ptr;
    private MethodInfo m_internal_pointer;
    private MethodInfo m_to_xml_string;
    /// <summary>
    /// False means the wrapper borrows the legacy object and Dispose leaves it alone.
    /// </summary>
    private readonly bool m_is_disposable;
    #endregion

    #region Public Fields
    internal readonly object LegacyObject;
    #endregion
  }
}
