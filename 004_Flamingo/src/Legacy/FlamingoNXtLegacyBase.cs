/*
 * Wraps one object from the assembly exposed by FlamingoNXtUtil.Assembly and reaches that object's
 * fields, properties and methods only through reflection. Derived classes supply the legacy type
 * name and pass their own MemberInfo or MethodInfo cache fields by ref, so each lookup by name
 * runs until it succeeds and is then reused. Setters turn Rhino point and vector values into the
 * matching legacy wrapper objects before assigning them. The isDisposable flag decides whether
 * Dispose releases the wrapped object, and the pointer helpers read its native pointer fields.
 */
using System;
using System.Reflection;

namespace Flamingo.Legacy
{
  /// <summary>
  /// Base class for interaction with the .NET AR+nXt assembly (FlamingoNXtNet.dll) that has been enclosed with the custom .NET c++ assembly
  /// which binds to c++ AR+nXt functionality exposed through the legacy c++ interfaces. 
  /// </summary>
  internal abstract class FlamingoNXtLegacyBase : System.IDisposable
  {
    /// <summary>
    /// string that denotes the legacy interface type string
    /// </summary>
    abstract public string LegacyTypeName { get; }

    /// <summary>
    /// Instance of the object within the .NET AR+nXt assembly (FlamingoNXtNet.dll) that has been enclosed with the custom .NET c++ assembly
    /// which binds to c++ AR+nXt functionality exposed through the legacy c++ interfaces
    /// </summary>
    internal readonly object LegacyObject;

    #region Construction & Destruction
    /// <summary>
    /// Protected constructor
    /// </summary>
    protected FlamingoNXtLegacyBase(object legacyObject, bool isDisposable)
    {
      LegacyObject = legacyObject;
      // Dispose releases LegacyObject only when this is true; Duplicate passes true, because the
      // copy it makes belongs to the new wrapper.
      m_is_disposable = isDisposable;
    }

    /// <summary>
    /// Duplicates legacy object 
    /// </summary>
    public FlamingoNXtLegacyBase Duplicate()
    {
      // Needs a public constructor on the legacy type that takes an instance of that type, and a
      // public (object, bool) constructor on the runtime type of this wrapper; otherwise Activator
      // throws.
      object legacy_object = System.Activator.CreateInstance(LegacyObject.GetType(), LegacyObject);
      return (System.Activator.CreateInstance(this.GetType(), legacy_object, true) as FlamingoNXtLegacyBase);
    }

    /// <summary>
    /// Records a completed release, so repeated Dispose calls release the wrapped object at most
    /// once.
    /// </summary>
    private bool DisposedOf
    {
      get;
      set;
    }

    private readonly bool m_is_disposable;

    /// <summary>
    /// IDisposable
    /// </summary>
    public void Dispose()
    {
      // A wrapper that does not own its object, or was already released, leaves the object
      // untouched.
      if (!m_is_disposable || DisposedOf)
        return;

      System.IDisposable disposable = LegacyObject as System.IDisposable;
      if (null == disposable)
        return;

      disposable.Dispose();

      // Set only after disposable.Dispose returns, so an exception there leaves the flag false; a
      // legacy object that is not IDisposable never sets it.
      DisposedOf = true;
    }
    #endregion

    #region Legacy Type

    /// <summary>
    /// Used to obtain type from assembly
    /// </summary>
    public static Type GetLegacyType(string typeName)
    {
      // Gives null when the assembly is not loaded or does not contain typeName, because
      // Assembly.GetType(string) does not throw on a missing type.
      Assembly assembly = FlamingoNXtUtil.Assembly;
      return ((null != assembly) ? assembly.GetType(typeName) : null);
    }

    /// <summary>
    /// Gets the type of the LegacyObject
    /// </summary>
    public Type LegacyType
    {
      get
      {
        // The runtime type of the instance comes first, since it can be a subclass of the named
        // type; the lookup by LegacyTypeName is used only when no instance is wrapped.
        if (null != LegacyObject)
          return LegacyObject.GetType();

        Assembly assembly = FlamingoNXtUtil.Assembly;
        return ((null != assembly) ? assembly.GetType(LegacyTypeName) : null);
      }
    }
    #endregion

    #region Common Methods
    /// <summary>
    /// Get method for the ToString interface method
    /// </summary>
    public string ToXmlString(bool includeXmlHeader)
    {
      // Gives an empty string when there is no ToXMLString(bool) method or it returns null; a
      // result that is not a string becomes null through the as cast.
      MethodInfo toXmlString = ToXmlStringMethod;
      if (null == toXmlString)
        return string.Empty;

      object objResult = toXmlString.Invoke(LegacyObject, new object[] { includeXmlHeader });

      if (null == objResult)
        return string.Empty;

      return (objResult as string);
    }

    /// <summary>
    /// Cached per instance, unlike the static caches that derived classes pass into
    /// GetLegacyMethod.
    /// </summary>
    private MethodInfo m_to_xml_string;

    private MethodInfo ToXmlStringMethod
    {
      get
      {
        if (null != m_to_xml_string)
          return m_to_xml_string;

        // Matches only the exact (bool) signature; a null result is not cached, so the lookup runs
        // again on every call until it succeeds.
        m_to_xml_string = LegacyObject.GetType().GetMethod("ToXMLString", new Type[] { typeof(bool) });

        return m_to_xml_string;
      }
    }

    /// <summary>
    /// Retrieves InternalPointer using reflection in order to load method into cached m_internal_pointer property
    /// </summary>
    private MethodInfo InternalPointerGetMethod
    {
      get
      {
        if (null != m_internal_pointer)
          return m_internal_pointer;

        // GetProperty and GetGetMethod find only public members, so a non-public InternalPointer
        // property counts as absent.
        PropertyInfo pointer = LegacyObject.GetType().GetProperty("InternalPointer");
        if (null != pointer)
        {
          m_internal_pointer = pointer.GetGetMethod();
        }

        return m_internal_pointer;
      }
    }

    private MethodInfo m_internal_pointer;

    /// <summary>
    /// Provides traditional legacy pointer info for the LegacyObject type
    /// </summary>
    public IntPtr InternalPointer
    {
      get
      {
        MethodInfo getInternalPointerMethod = InternalPointerGetMethod;
        // The getter's boxed result is unboxed to IntPtr; IntPtr.Zero means that no
        // InternalPointer getter was found.
        return (null != getInternalPointerMethod) ? (IntPtr)getInternalPointerMethod.Invoke(LegacyObject, new object [0]) : IntPtr.Zero;
      }
    }
    #endregion

    #region Member Methods & Properties Methods
    /// <summary>
    /// Generic method for obtaining method to invoke dynamically from legacy .NET based assembly (FlamingoNXtNet.dll) enclosed within
    /// the custom .NET c++ binding assembly
    /// </summary>
    protected MethodInfo GetLegacyMethod(string methodName, ref MethodInfo methodInfo)
    {
      // The ref field is filled on the first successful lookup and returned from then on; derived
      // classes pass static fields, so every instance of that class is expected to wrap the same
      // legacy type.
      if (methodInfo != null)
        return methodInfo;

      methodInfo = GetLegacyMethod(methodName);

      return methodInfo;
    }

    /// <summary>
    /// Retrieves cached (or initial) accessor MethodInfo for invoke dynamically from legacy .NET based assembly (FlamingoNXtNet.dll) enclosed within
    /// the custom .NET c++ binding assembly
    /// </summary>
    protected MethodInfo GetLegacyMethod(string methodName, ref MethodInfo methodInfo, System.Type[] types)
    {
      if (methodInfo != null)
        return methodInfo;

      // Overload resolution uses the given parameter types, so for example new Type[] { } picks
      // the parameterless overload.
      methodInfo = LegacyObject.GetType().GetMethod(methodName, types);

      return methodInfo;
    }

    /// <summary>
    /// Retrieves accessor MethodInfo for invoke dynamically from legacy .NET based assembly (FlamingoNXtNet.dll) enclosed within
    /// the custom .NET c++ binding assembly
    /// </summary>
    protected MethodInfo GetLegacyMethod(string methodName)
    {
      // Type.GetMethod(string) throws AmbiguousMatchException when the name is overloaded; the
      // overload that takes a type array avoids that.
      return LegacyObject.GetType().GetMethod(methodName);
    }

    protected object InvokeLegacyMethod(string methodName, ref MethodInfo methodInfo)
    {
      MethodInfo method = GetLegacyMethod(methodName, ref methodInfo);

      // A null return means either that the method was not found or that it returned null.
      return ((null != method) ? method.Invoke(LegacyObject, new object[0] { }) : null);
    }

    protected object InvokeLegacyMethod(string methodName, ref MethodInfo methodInfo, Type[] types, object[] arguments)
    {
      MethodInfo method = GetLegacyMethod(methodName, ref methodInfo, types);

      return ((null != method) ? method.Invoke(LegacyObject, arguments) : null);
    }

    protected object InvokeLegacyMethod(string methodName, ref MethodInfo methodInfo, object[] arguments)
    {
      MethodInfo method = GetLegacyMethod(methodName, ref methodInfo);

      return ((null != method) ? method.Invoke(LegacyObject, arguments) : null);
    }    
    #endregion

    #region Member Value Methods & Properties
    /// <summary>
    /// Generic method for obtaining value reflectively from legacy .NET based assembly (FlamingoNXtNet.dll) enclosed within
    /// the custom .NET c++ binding assembly
    /// </summary>
    protected object GetLegacyMemberValue(string memberName, string alternateName, ref MemberInfo memberInfo)
    {
      // Looks up public instance and static members named memberName and, only when there are
      // none, alternateName; for example m_iType is tried first and MappingType second. Exactly
      // one match is required, and only a field or property is cached, so a method or an
      // overloaded name yields null.
      if (null == memberInfo)
      {
        Type typeLegacy = LegacyType;

        if (null == typeLegacy)
          return null;

        MemberInfo[] members = typeLegacy.GetMember(memberName);

        if (1 > members.Length && !string.IsNullOrEmpty(alternateName))
          members = typeLegacy.GetMember(alternateName);

        if (1 != members.Length)
          return null;

        if (members[0].MemberType == MemberTypes.Field || members[0].MemberType == MemberTypes.Property)
          memberInfo = members[0];
      }

      if (null == memberInfo)
        return null;

      if (memberInfo.MemberType == MemberTypes.Field)
      {
        FieldInfo fieldInfo = memberInfo as FieldInfo;

        // Reads the field from LegacyObject; for a static field FieldInfo ignores the instance
        // argument.
        return (null != fieldInfo) ? fieldInfo.GetValue(LegacyObject) : null;
      }

      if (memberInfo.MemberType != MemberTypes.Property)
        return null;

      PropertyInfo propertyInfo = (PropertyInfo)memberInfo;

      return (null == propertyInfo) ? null : propertyInfo.GetValue(LegacyObject, null);
    }

    /// <summary>
    /// Generic method for getting value reflectively from legacy .NET based assembly (FlamingoNXtNet.dll) enclosed within
    /// the custom .NET c++ binding assembly. Extends upon nonextended version by supporting static and non public members...
    /// </summary>
    protected object GetLegacyMemberValueEx(string memberName, string alternateName, ref MemberInfo memberInfo)
    {
      // Also finds non-public and static members, and takes the first match when several share the
      // name instead of giving up; the pointer helpers use this to reach m_cptr and m_ptr.
      if (null == memberInfo)
      {
        Type typeLegacy = LegacyType;

        if (null == typeLegacy)
          return null;

        MemberInfo[] members = typeLegacy.GetMember(memberName, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        if (1 > members.Length && !string.IsNullOrEmpty(alternateName))
          members = typeLegacy.GetMember(alternateName, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        if (1 > members.Length)
          return null;

        if (members[0].MemberType == MemberTypes.Field || members[0].MemberType == MemberTypes.Property)
          memberInfo = members[0];
      }

      if (null == memberInfo)
        return null;

      if (memberInfo.MemberType == MemberTypes.Field)
      {
        FieldInfo fieldInfo = memberInfo as FieldInfo;

        return (null != fieldInfo) ? fieldInfo.GetValue(LegacyObject) : null;
      }

      if (memberInfo.MemberType != MemberTypes.Property)
        return null;

      PropertyInfo propertyInfo = (PropertyInfo)memberInfo;

      return (null == propertyInfo) ? null : propertyInfo.GetValue(LegacyObject, null);
    }

    /// <summary>
    /// Resolves the member the same way as GetLegacyMemberValue but writes fields only: a property
    /// is still cached, then the method returns false.
    /// </summary>
    protected bool SetLegacyMemberValue(string memberName, string alternateName, ref MemberInfo memberInfo, object value)
    {
      if (null == memberInfo)
      {
        Type typeLegacy = LegacyType;

        if (null == typeLegacy)
          return false;

        MemberInfo[] members = typeLegacy.GetMember(memberName);

        if (1 > members.Length && !string.IsNullOrEmpty(alternateName))
          members = typeLegacy.GetMember(alternateName);

        if (1 != members.Length)
          return false;

        if (members[0].MemberType == MemberTypes.Field || members[0].MemberType == MemberTypes.Property)
          memberInfo = members[0];
      }

      if (null == memberInfo)
        return false;

      if (memberInfo.MemberType != MemberTypes.Field)
        return false;

      FieldInfo fieldInfo = memberInfo as FieldInfo;
      if (fieldInfo == null)
        return false;

      // Null or a value of exactly the field's type is assigned directly. Otherwise a Rhino
      // Vector3f, Point3f, Vector3d or Point3d is wrapped in the legacy wrapper that matches the
      // field type, its LegacyObject is assigned, and the wrapper is disposed when the using block
      // ends.
      if (value == null || fieldInfo.FieldType == value.GetType())
      {
        fieldInfo.SetValue(LegacyObject, value);
      }
      else if (fieldInfo.FieldType == FlamingoNXtUtil.ArNxt3FVectorType && value is Rhino.Geometry.Vector3f)
      {
        using (ArNxt3FVector v = new ArNxt3FVector((Rhino.Geometry.Vector3f)value))
          fieldInfo.SetValue(LegacyObject, v.LegacyObject);
      }
      else if (fieldInfo.FieldType == FlamingoNXtUtil.ArNxt3FPointType && value is Rhino.Geometry.Point3f)
      {
        using (ArNxt3FPoint pt = new ArNxt3FPoint((Rhino.Geometry.Point3f)value))
          fieldInfo.SetValue(LegacyObject, pt.LegacyObject);
      }
      else if (fieldInfo.FieldType == FlamingoNXtUtil.On3DVectorType && value is Rhino.Geometry.Vector3d)
      {
        using (On3DVector v = new On3DVector((Rhino.Geometry.Vector3d)value))
          fieldInfo.SetValue(LegacyObject, v.LegacyObject);
      }
      else if (fieldInfo.FieldType == FlamingoNXtUtil.On3DPointType && value is Rhino.Geometry.Point3d)
      {
        using (On3DPoint pt = new On3DPoint((Rhino.Geometry.Point3d)value))
          fieldInfo.SetValue(LegacyObject, pt.LegacyObject);
      }
      else
      {
        // Any other value is handed to FieldInfo.SetValue as it is, which throws ArgumentException
        // when the value cannot be assigned to the field.
        fieldInfo.SetValue(LegacyObject, value);
      }
      return true;
    }
    #endregion

    #region Property Methods
    /// <summary>
    /// Uses only a public getter; the ref cache stays null and the result is null when the property
    /// or its getter is missing.
    /// </summary>
    protected object GetLegacayPropertyValue(string propertyName, ref MethodInfo methodInfo)
    {
      if (null == methodInfo)
        methodInfo = GetLegacayPropertyGetMethod(propertyName);

      return (null != methodInfo) ? methodInfo.Invoke(LegacyObject, new object[0] { }) : null;
    }

    /// <summary>
    /// Returns null when there is no public setter, when the setter does not take exactly one
    /// parameter, or when no conversion below applies; otherwise it returns the result of Invoke.
    /// </summary>
    protected object SetLegacayPropertyValue(string propertyName, ref MethodInfo methodInfo, object value)
    {
      if (null == methodInfo)
        methodInfo = GetLegacayPropertySetMethod(propertyName);

      if (null == methodInfo)
        return null;

      // A null value is passed straight to the setter without checking the parameter type.
      if (null == value)
        return methodInfo.Invoke(LegacyObject, new object[1] { null });

      ParameterInfo[] parameters = methodInfo.GetParameters();

      if (null == parameters || 1 != parameters.Length)
        return null;

      Type type0 = value.GetType();
      Type type1 = parameters[0].ParameterType;

      // IsAssignableFrom also accepts derived types and interface implementations, which is looser
      // than the exact type check in SetLegacyMemberValue.
      if (type1.IsAssignableFrom(type0))
        return methodInfo.Invoke(LegacyObject, new object[] { value });

      // Each Rhino value type is wrapped only when the parameter can hold the matching legacy
      // wrapper type, and the wrapper is disposed after the setter returns.
      if (type1.IsAssignableFrom(FlamingoNXtUtil.ArNxt3FVectorType) && value is Rhino.Geometry.Vector3f)
      {
        using (ArNxt3FVector v = new ArNxt3FVector((Rhino.Geometry.Vector3f)value))
          return methodInfo.Invoke(LegacyObject, new object[] { v.LegacyObject });
      }

      if (type1.IsAssignableFrom(FlamingoNXtUtil.ArNxt3FPointType) && value is Rhino.Geometry.Point3f)
      {
        using (ArNxt3FPoint pt = new ArNxt3FPoint((Rhino.Geometry.Point3f)value))
          return methodInfo.Invoke(LegacyObject, new object[] { pt.LegacyObject });
      }

      if (type1.IsAssignableFrom(FlamingoNXtUtil.On3DVectorType) && value is Rhino.Geometry.Vector3d)
      {
        using (On3DVector v = new On3DVector((Rhino.Geometry.Vector3d)value))
          return methodInfo.Invoke(LegacyObject, new object[] { v.LegacyObject });
      }

      if (type1.IsAssignableFrom(FlamingoNXtUtil.On3DPointType) && value is Rhino.Geometry.Point3d)
      {
        using (On3DPoint pt = new On3DPoint((Rhino.Geometry.Point3d)value))
          return methodInfo.Invoke(LegacyObject, new object[] { pt.LegacyObject });
      }

      return null;
    }

    protected PropertyInfo GetLegacyProperty(string propertyName)
    {
      // Public properties only; Type.GetProperty(string) throws AmbiguousMatchException when
      // several properties share the name.
      PropertyInfo prop_info = LegacyObject.GetType().GetProperty(propertyName);
      return prop_info;
    }

    protected MethodInfo GetLegacayPropertyGetMethod(string propertyName)
    {
      PropertyInfo prop_info = GetLegacyProperty(propertyName);
      return ((null != prop_info) ? prop_info.GetGetMethod() : null);
    }

    protected MethodInfo GetLegacayPropertySetMethod(string propertyName)
    {
      PropertyInfo prop_info = GetLegacyProperty(propertyName);
      // GetSetMethod gives null for a read-only property or a non-public setter, and
      // SetLegacayPropertyValue then returns null.
      return ((null != prop_info) ? prop_info.GetSetMethod() : null);
    }
    #endregion

    #region Pointer Binding Interop Methods
    internal unsafe IntPtr ConstPointer()
    {
      // Reflection returns a pointer-typed field boxed as System.Reflection.Pointer; null here
      // means m_cptr was not found or held null.
      object objOnLgyPtr = GetLegacyMemberValueEx("m_cptr", null, ref g_cptr);

      if (null == objOnLgyPtr)
        return IntPtr.Zero;

      // Pointer.Unbox throws ArgumentException if the value is not a boxed pointer; this needs the
      // assembly to be compiled with unsafe code enabled.
      void* ptr = System.Reflection.Pointer.Unbox(objOnLgyPtr);

      return new IntPtr(ptr);
    }

    internal unsafe IntPtr Pointer()
    {
      object objOnLgyPtr = GetLegacyMemberValueEx("m_ptr", null, ref g_ptr);

      if (null == objOnLgyPtr)
        return IntPtr.Zero;

      void* ptr = System.Reflection.Pointer.Unbox(objOnLgyPtr);

      return new IntPtr(ptr);
    }

    /// <summary>
    /// These static caches are shared by every class derived from this base, so the field found for
    /// the first wrapped type is reused for all of them.
    /// </summary>
    private static MemberInfo g_cptr;
    private static MemberInfo g_ptr;
    #endregion
  }
}
