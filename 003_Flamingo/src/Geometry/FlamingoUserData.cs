using System;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Flamingo.Geometry
{
  /// <summary>
  /// The base of the plug-in's object data (objects, lights, plants): named values in
  /// FlamingoDictionary, kept on an object's attributes or on a light, copied with its owner and
  /// written to the document file. A class names itself with FlamingoUserDataName.
  /// </summary>
  public abstract class FlamingoUserData : UserData
  {
    protected ArchivableDictionary FlamingoDictionary { get; private set; } = new ArchivableDictionary();

    public static event EventHandler<UserDataEventArgs> AttachedTo;
    public static event EventHandler<UserDataEventArgs> RemovedFrom;

    public override string Description
    {
      get
      {
        var name = (FlamingoUserDataName)Attribute.GetCustomAttribute(GetType(), typeof(FlamingoUserDataName));
        return null == name ? GetType().Name : name.Name;
      }
    }

    public override bool ShouldWrite
    {
      get { return true; }
    }

    protected override void OnDuplicate(UserData source)
    {
      var data = source as FlamingoUserData;
      if (null != data)
        FlamingoDictionary = data.FlamingoDictionary.Clone();
    }

    protected override bool Write(BinaryArchiveWriter archive)
    {
      archive.WriteDictionary(FlamingoDictionary);
      return true;
    }

    protected override bool Read(BinaryArchiveReader archive)
    {
      FlamingoDictionary = archive.ReadDictionary() ?? new ArchivableDictionary();
      return true;
    }

    /// <summary>
    /// A copy that is attached to nothing.
    /// </summary>
    public T Duplicate<T>() where T : FlamingoUserData, new()
    {
      var copy = new T();
      copy.OnDuplicate(this);
      return copy;
    }

    /// <summary>
    /// The transform the object has gone through since this class of data was attached to it.
    /// </summary>
    protected bool GetUserDataTransform(RhinoObject rhinoObject, out Transform transform)
    {
      var attached = null == rhinoObject ? null : rhinoObject.Attributes.UserData.Find(GetType());
      transform = (attached ?? this).Transform;
      return transform.IsValid;
    }

    public static T FromObject<T>(RhinoObject rhinoObject) where T : FlamingoUserData
    {
      return null == rhinoObject ? null : rhinoObject.Attributes.UserData.Find(typeof(T)) as T;
    }

    public static T FromObject<T>(Rhino.Geometry.Light light) where T : FlamingoUserData
    {
      return null == light ? null : light.UserData.Find(typeof(T)) as T;
    }

    public bool AttachTo(ObjRef objRef)
    {
      return null != objRef && AttachTo(objRef.Object());
    }

    /// <summary>
    /// Replaces the object's data of this class by this data and commits the object's attributes;
    /// replaced data is not taken off the object, so only AttachedTo is raised.
    /// </summary>
    public bool AttachTo(RhinoObject rhinoObject)
    {
      if (null == rhinoObject || null == rhinoObject.Document)
        return false;
      var attributes = rhinoObject.Attributes.Duplicate();
      var old = attributes.UserData.Find(GetType());
      if (null != old)
        attributes.UserData.Remove(old);
      if (!attributes.UserData.Add(this) || !rhinoObject.Document.Objects.ModifyAttributes(rhinoObject, attributes, true))
        return false;
      var attached = rhinoObject.Document.Objects.Find(rhinoObject.Id) ?? rhinoObject;
      if (null != AttachedTo)
        AttachedTo(this, new UserDataEventArgs(attached, this));
      return true;
    }

    /// <summary>
    /// Takes the object's data of this class off it and commits the object's attributes.
    /// </summary>
    public bool RemoveFrom(RhinoObject rhinoObject)
    {
      if (null == rhinoObject || null == rhinoObject.Document)
        return false;
      var attributes = rhinoObject.Attributes.Duplicate();
      var old = attributes.UserData.Find(GetType());
      if (null == old || !attributes.UserData.Remove(old) || !rhinoObject.Document.Objects.ModifyAttributes(rhinoObject, attributes, true))
        return false;
      if (null != RemovedFrom)
        RemovedFrom(this, new UserDataEventArgs(rhinoObject.Document.Objects.Find(rhinoObject.Id) ?? rhinoObject, old as FlamingoUserData));
      return true;
    }

    /// <summary>
    /// Replaces the light's data of this class by this data.
    /// </summary>
    public bool AttachTo(Rhino.Geometry.Light light)
    {
      if (null == light)
        return false;
      var old = light.UserData.Find(GetType());
      if (null != old)
        light.UserData.Remove(old);
      return light.UserData.Add(this);
    }

    public class UserDataEventArgs : EventArgs
    {
      public UserDataEventArgs(RhinoObject rhinoObject, FlamingoUserData userData)
      {
        RhinoObject = rhinoObject;
        UserData = userData;
      }

      public RhinoObject RhinoObject { get; private set; }
      public FlamingoUserData UserData { get; private set; }
    }
  }
}
