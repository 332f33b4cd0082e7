using System;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Generic class to use as a base class when writing, reading, attaching and deleting
  /// custom user data classes as geometry or attributes. You must provide an empty constructor
  /// as well and handle OnTransform and Read/Write calls.
  /// </summary>
  public abstract class FlamingoNXtCommonUserDataArchive<T> : FlamingoNXtCommonUserData<T> where T : FlamingoNXtCommonUserDataArchive<T>, new()
  {
    protected FlamingoNXtCommonUserDataArchive() {}

    public override bool ShouldWrite
    {
      get { return true; }
    }
  }

  /// <summary>
  /// Generic class to use as a base class when attaching, deleting and accessing
  /// user information on geometry or attributes. Since this class is not
  /// archivable see FlamingoNXtCommonUserDataArchive for an archivable user data class
  /// you can derive from.
  /// </summary>
  public abstract class FlamingoNXtCommonUserData<T> : UserData where T : FlamingoNXtCommonUserData<T>, new()
  {
    protected FlamingoNXtCommonUserData() {}

    public abstract void CopyFrom(T otherUd);

    public override bool ShouldWrite
    {
      get { return false; }
    }

    /// <summary>
    /// Sources of another user data type are ignored silently; only a null source throws.
    /// </summary>
    protected override void OnDuplicate(UserData source)
    {
      if (null == source)
        throw new ArgumentNullException("other");

      var otherUd = source as T;
      if (null != otherUd)
        CopyFrom(otherUd);
    }

    /// <summary>
    /// Builds a fresh T and copies this into it through CopyFrom; the copy is not attached to any
    /// object.
    /// </summary>
    public T Duplicate()
    {
      var ud = new T();
      ud.OnDuplicate(this);
      return ud;
    }

    /// <summary>
    /// Exposes the protected OnTransform so Read can apply a transform that was pending when the
    /// data was loaded.
    /// </summary>
    public void DoTransform(Transform transform)
    {
      OnTransform(transform);
    }

    /// <summary>
    /// Try to get an attribute user data object from an object reference.
    /// </summary>
    /// <param name="objRef">The object reference to query.</param>
    /// <returns>The user date or null if none was found.</returns>
    public static T GetAttributeUserData(ObjRef objRef)
    {
      return null == objRef ? null : GetAttributeUserData(objRef.Object());
    }

    /// <summary>
    /// Try to get an attribute user data object from a RhinoObject
    /// </summary>
    /// <param name="obj">The rhino object to query.</param>
    /// <returns>The user date or null if none was found.</returns>
    public static T GetAttributeUserData(RhinoObject obj)
    {
      if (null == obj)
        return null;

      return (obj.Attributes.UserData.Find(typeof(T))) as T;
    }

    /// <summary>
    /// Removes an attribute user from a RhinoObject
    /// </summary>
    /// <param name="obj">RhinoObject to remove attribute user data from.</param>
    /// <returns>true if the user data was deleted or didn't exist, otherwise false.</returns>
    public static bool RemoveAttributeUserData(RhinoObject obj)
    {
      return null != obj && RemoveAttributeUserData(new ObjRef(obj));
    }
    /// <summary>
    /// Removes an attribute user from a RhinoObject
    /// </summary>
    /// <param name="objRef">ObjRef to remove attribute user data from.</param>
    /// <returns>true if the user data was deleted or didn't exist, otherwise false.</returns>
    public static bool RemoveAttributeUserData(ObjRef objRef)
    {
      if (null == objRef)
        return true;

      var userData = GetAttributeUserData(objRef);
      if (null == userData)
        return true;

      var obj = objRef.Object();
      if (null == obj || null == obj.Document)
        return false;

      return obj.Attributes.UserData.Remove(userData) && obj.CommitChanges();
    }

    /// <summary>
    /// Add a user data object to a RhinoObject's attributes.
    /// </summary>
    /// <param name="obj">Object to add data to</param>
    /// <param name="ud">user data to add</param>
    /// <returns>true on success, otherwise false.</returns>
    public static bool AttachAttributeUserData(RhinoObject obj, T ud)
    {
      return null != obj && AttachAttributeUserData(new ObjRef(obj), ud);
    }

    /// <summary>
    /// Add a user data object to a object's attributes.
    /// </summary>
    /// <param name="objRef">Object to add the data to.</param>
    /// <param name="ud">user data to add</param>
    /// <returns>true on success, otherwise false.</returns>
    public static bool AttachAttributeUserData(ObjRef objRef, T ud)
    {
      if (null == objRef)
        return false;

      var obj = objRef.Object();
      if (null == obj || null == obj.Document)
        return false;

      var existingUd = obj.Attributes.UserData.Find(typeof(T));
      if (null != existingUd)
        obj.Attributes.UserData.Remove(existingUd);

      return obj.Attributes.UserData.Add(ud) && obj.CommitChanges();
    }

    /// <summary>
    /// Try to get a geometry user data object from an object reference.
    /// </summary>
    /// <param name="objRef">The object reference to query.</param>
    /// <returns>The user date or null if none was found.</returns>
    public static T GetGeometryUserData(ObjRef objRef)
    {
      return null == objRef ? null : GetGeometryUserData(objRef.Object());
    }

    /// <summary>
    /// Try to get a geometry user data object from a RhinoObject
    /// </summary>
    /// <param name="obj">The rhino object to query.</param>
    /// <returns>The user date or null if none was found.</returns>
    public static T GetGeometryUserData(RhinoObject obj)
    {
      if (null == obj)
        return null;

      var geometry = obj.Geometry;

      return null == geometry ? null : geometry.UserData.Find(typeof(T)) as T;
    }

    /// <summary>
    /// Removes a geometry user from a RhinoObject
    /// </summary>
    /// <param name="obj">RhinoObject to remove geometry user data from.</param>
    /// <returns>true if the user data was deleted or didn't exist, otherwise false.</returns>
    public static bool RemoveGeometryUserData(RhinoObject obj)
    {
      return null != obj && RemoveGeometryUserData(new ObjRef(obj));
    }
    /// <summary>
    /// Removes a geometry user from a RhinoObject
    /// </summary>
    /// <param name="objRef">ObjRef to remove geometry user data from.</param>
    /// <returns>true if the user data was deleted or didn't exist, otherwise false.</returns>
    public static bool RemoveGeometryUserData(ObjRef objRef)
    {
      // Runs before the null check on objRef because lookup returns null for a null reference, so
      // a null ObjRef returns true.
      var userData = GetGeometryUserData(objRef);
      if (null == userData)
        return true;

      if (null == objRef)
        return false;

      var obj = objRef.Object();
      if (null == obj || null == obj.Document)
        return false;

      var geom = obj.Geometry;

      var existingUd = geom == null ? null : geom.UserData.Find(typeof(T));
      return existingUd != null && geom.UserData.Remove(existingUd) && obj.CommitChanges();
    }

    /// <summary>
    /// Add a user data object to a RhinoObject's geometry.
    /// </summary>
    /// <param name="obj">Object to add data to</param>
    /// <param name="ud">user data to add</param>
    /// <returns>true on success, otherwise false.</returns>
    public static bool AttachGeometryUserData(RhinoObject obj, T ud)
    {
      return null != obj && AttachGeometryUserData(new ObjRef(obj), ud);
    }

    /// <summary>
    /// Add a user data object to a object's geometry.
    /// </summary>
    /// <param name="objRef">Object to add the data to.</param>
    /// <param name="ud">user data to add</param>
    /// <returns>true on success, otherwise false.</returns>
    public static bool AttachGeometryUserData(ObjRef objRef, T ud)
    {
      if (null == objRef || null == ud)
        return false;

      var obj = objRef.Object();
      if (null == obj || null == obj.Document)
        return false;

      var geom = obj.Geometry;
      if (null == geom)
        return false;

      var existingUd = geom.UserData.Find(typeof(T));
      if (null != existingUd && !geom.UserData.Remove(existingUd))
        return false;

      return geom.UserData.Add(ud) && obj.CommitChanges();
    }
  }
}
