/*
 * Supplies generic helpers that let a concrete user data class copy itself and be fetched,
 * attached or removed, either on a Rhino object's attributes or on its geometry. Every lookup keys
 * on typeof(T).GUID, so the Guid given to T decides which attached data is found. Attribute
 * changes are made on a copy of the object's attributes and take effect through the document's
 * ModifyObjectAttributes. Geometry changes detach and attach directly on the geometry the object
 * returns. The archive subclass adds abstract Read and Write for binary persistence.
 */
using System;
using MIROZO.OpenNURBS;
using MIROZO.OpenNURBS.ValueTypes;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  public abstract class FlamingoNXtOnUserData<T> : OnUserData where T : FlamingoNXtOnUserData<T>, new()
  {
    #region Copy

    // Each Flamingo user data class must provide a CopyFrom function.
    // copies all data
    public abstract void CopyFrom(T other_ud);

    /// <summary>
    /// Bridges the untyped copy to the typed one. A null source throws, and a source of another
    /// type is ignored without error.
    /// </summary>
    public sealed override void CopyFrom(OnUserData other)
    {
      if(null == other)
        throw new ArgumentNullException("other");

      T other_ud = other as T;
      if (null != other_ud)
        CopyFrom(other_ud);
    }

    /// <summary>
    /// Creates a fresh T and fills it through the untyped CopyFrom, which casts this back to T and
    /// calls the subclass's typed copy.
    /// </summary>
    public T Duplicate()
    {
      FlamingoNXtOnUserData<T> ud = new T();
      if (null != ud)
        ud.CopyFrom(this);
      return ud as T;
    }

    #endregion

    #region Attribute User Data
    /// <summary>
    /// A null reference gives null. Otherwise the lookup goes through the object overload.
    /// </summary>
    public static T GetAttributeUserData(IRhinoObjRef obj_ref)
    {
      if (null == obj_ref)
        return null;

      return GetAttributeUserData(obj_ref.Object());
    }

    // This function exists, in Rhino4 you cannot get this user data from
    // the iRhinoObject class, here just for parity.
    public static T GetAttributeUserData(IRhinoObject obj)
    {
      // Data found under T's GUID that is not a T comes back as null through the as cast.
      if (null == obj) 
        return null;

      // Get UserData from attributes.
      return obj.Attributes().GetUserData(typeof(T).GUID) as T;
    }

    // This function exists, in Rhino4 you cannot remove this user data from
    // the iRhinoObject class, here just for parity.
    public static bool RemoveAttributeUserData(IRhinoObject obj)
    {
      return (null != obj && RemoveAttributeUserData(new MRhinoObjRef(obj)));
    }

    // Remove this user data from an object form attributes.
    public static bool RemoveAttributeUserData(IRhinoObjRef obj_ref)
    {
      bool rc = false;
      T ud = GetAttributeUserData(obj_ref);
      // When nothing is attached there is nothing to remove, and that counts as success.
      if (null == ud)
        return true;

      if (null != obj_ref)
      {
        IRhinoObject obj = obj_ref.Object();
        if (null != obj && null != obj.Document())
        {
          // The detach happens on a copy of the attributes and takes effect only once
          // ModifyObjectAttributes stores that copy back in the document.
          MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(obj.Attributes());
          if (null != attributes)
          {
            // The data is fetched again from the copy so that the instance detached is the one the
            // copy holds.
            ud = attributes.GetUserData(typeof(T).GUID) as T;
            if (null != ud)
            {
              if (attributes.DetachUserData(ud))
                rc = obj.Document().ModifyObjectAttributes(obj_ref, attributes);
            }
          }
        }
      }
      return rc;
    }

    // Attach this user data to an object attributes.
    public static bool AttachAttributeUserData(IRhinoObject obj, T ud)
    {
      return (null != obj && AttachAttributeUserData(new MRhinoObjRef(obj), ud));
    }
    public static bool AttachAttributeUserData(IRhinoObjRef obj_ref, T ud)
    {
      bool rc = false;
      if (null != obj_ref && null != ud)
      {
        IRhinoObject obj = obj_ref.Object();
        if (null != obj && null != obj.Document())
        {
          MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(obj.Attributes());
          if (null != attributes)
          {
            // Existing data of the same type is detached first, so the new instance replaces it
            // rather than sitting beside it.
            T user_data = attributes.GetUserData(typeof(T).GUID) as T;

            bool success = true;
            if (null != user_data)
            {
              success = attributes.DetachUserData(user_data);
            }
            user_data = null;

            if (success && attributes.AttachUserData(ud))
            {
              // The result is false if the object has no document or if the detach, the attach or
              // the document update fails.
              rc = obj.Document().ModifyObjectAttributes(obj_ref, attributes);
            }
          }
        }
      }
      return rc;
    }

    #endregion

    #region Geometry User Data

    public static T GetGeometryUserData(IRhinoObjRef obj_ref)
    {
      if (null == obj_ref)
        return null;

      return GetGeometryUserData(obj_ref.Object());
    }

    public static T GetGeometryUserData(IRhinoObject obj)
    {
      T rc = null;
      if(null != obj)
      {
        IOnGeometry geometry = obj.Geometry();
        if (null != geometry)
          rc = geometry.GetUserData(typeof(T).GUID) as T;
      }
      return rc;
    }

    // This function exists, in Rhino4 you cannot remove this user data from
    // the iRhinoObject class, here just for parity.
    public static bool RemoveGeometryUserData(IRhinoObject obj)
    {
      return (null != obj && RemoveGeometryUserData(new MRhinoObjRef(obj)));
    }

    public static bool RemoveGeometryUserData(IRhinoObjRef obj_ref)
    {
      bool rc = false;
      var ud = GetGeometryUserData(obj_ref);
      // Returns true when nothing is attached, as on the attribute path.
      if (null == ud)
        return true;
      
      if (null != obj_ref)
      {
        IRhinoObject obj = obj_ref.Object();
        if (null != obj && null != obj.Document())
        {
          // Unlike the attribute path, the data is detached straight from the geometry, with no
          // document update.
          IOnGeometry geometry = obj.Geometry();
          if (null != geometry)
            rc = geometry.DetachUserData(ud);
        }
      }
      return rc;
    }

    public static bool AttachGeometryUserData(IRhinoObject obj, T ud)
    {
      return (null != obj && AttachGeometryUserData(new MRhinoObjRef(obj), ud));
    }

    public static bool AttachGeometryUserData(IRhinoObjRef obj_ref, T ud)
    {
      bool rc = false;
      if (null != obj_ref && null != ud)
      {
        IRhinoObject obj = obj_ref.Object();
        if (null != obj && null != obj.Document())
        {
          IOnGeometry geometry = obj.Geometry();
          if (null != geometry)
          {
            // Any existing data of type T on the geometry is replaced. The result is false if the
            // old data cannot be detached.
            T user_data = geometry.GetUserData(typeof(T).GUID) as T;
            bool success = true;
            if (null != user_data)
            {
              success = geometry.DetachUserData(user_data);
            }
            user_data = null;

            rc = success && geometry.AttachUserData(ud);
            }
        }
      }
      return rc;
    }

    #endregion
  }

  // An archivable version of FlamingoNXtOnUserData
  public abstract class FlamingoNXtOnUserDataArchive<T> : 
    FlamingoNXtOnUserData<T>, ISupportsBinaryArchive
    where T : FlamingoNXtOnUserDataArchive<T>, new()
  {
    /// <summary>
    /// Each subclass defines its own serialized layout, and its Read has to accept what its Write
    /// produces.
    /// </summary>
    public abstract bool Write(OnBinaryArchive archive);
    public abstract bool Read(OnBinaryArchive archive);

    /// <summary>
    /// Always reports that the data should be written to an archive.
    /// </summary>
    public bool ShouldWrite { get { return true; } }
  }
}
