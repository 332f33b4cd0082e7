// Stand-in for the host CAD program's API (Rhino.DocObjects.Custom.UserData): plug-in data attached to
// object attributes or geometry, copied with its owner, told of transforms, and written to the
// document file through the archive when it asks to be.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Rhino.DocObjects.Custom
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ClassIdAttribute : Attribute
  {
    public ClassIdAttribute(string id)
    {
      Id = new Guid(id);
    }

    public Guid Id { get; }
  }

  public abstract class UserData : IDisposable
  {
    protected UserData()
    {
      Transform = Transform.Identity;
    }

    // The transform applied to the owner since the data was attached.
    public Transform Transform { get; set; }

    public virtual string Description => GetType().Name;

    public virtual bool ShouldWrite => false;

    protected virtual void OnDuplicate(UserData source)
    {
    }

    protected virtual void OnTransform(Transform transform)
    {
      Transform = transform * Transform;
    }

    protected virtual bool Write(BinaryArchiveWriter archive)
    {
      return true;
    }

    protected virtual bool Read(BinaryArchiveReader archive)
    {
      return true;
    }

    internal void DoTransform(Transform transform) => OnTransform(transform);

    internal bool DoWrite(BinaryArchiveWriter archive) => Write(archive);

    internal bool DoRead(BinaryArchiveReader archive) => Read(archive);

    // A new instance of the same class, filled by OnDuplicate; null when the class has no public
    // constructor without arguments.
    internal UserData MakeCopy()
    {
      if (GetType().GetConstructor(Type.EmptyTypes) == null)
        return null;
      var copy = (UserData)Activator.CreateInstance(GetType());
      copy.Transform = Transform;
      copy.OnDuplicate(this);
      return copy;
    }

    // The id a class of user data is known by in files: its ClassId attribute, else its Guid
    // attribute, else one made from its full name (Mono gives a class without the attribute none).
    internal static Guid ClassIdOf(Type type)
    {
      var attribute = (ClassIdAttribute)Attribute.GetCustomAttribute(type, typeof(ClassIdAttribute));
      if (attribute != null)
        return attribute.Id;
      if (Attribute.IsDefined(type, typeof(GuidAttribute)))
        return type.GUID;
      using (var md5 = MD5.Create())
        return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(type.FullName)));
    }

    static readonly Dictionary<Guid, Type> g_types = new Dictionary<Guid, Type>();

    // The loaded user data class with that id. Types that do not load here (a base class from an
    // assembly this host lacks) are passed over.
    internal static Type FindType(Guid id)
    {
      Type found;
      if (g_types.TryGetValue(id, out found))
        return found;
      foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (assembly.IsDynamic)
          continue;
        foreach (var type in Runtime.HostUtils.ClassesOf(assembly, typeof(UserData), false))
        {
          if (ClassIdOf(type) == id)
          {
            g_types[id] = type;
            return type;
          }
        }
      }
      return null;
    }

    public virtual void Dispose()
    {
    }
  }

  public class UserDataList : IEnumerable<UserData>
  {
    readonly List<UserData> m_items = new List<UserData>();

    internal UserDataList()
    {
    }

    public bool Add(UserData userdata)
    {
      if (userdata == null || m_items.Contains(userdata))
        return false;
      if (m_items.Any(u => u.GetType() == userdata.GetType()))
        return false;
      m_items.Add(userdata);
      return true;
    }

    public bool Remove(UserData userdata)
    {
      return m_items.Remove(userdata);
    }

    public UserData Find(Type userdataType)
    {
      return m_items.FirstOrDefault(u => userdataType.IsInstanceOfType(u));
    }

    internal void CopyTo(UserDataList other)
    {
      foreach (var item in m_items)
      {
        UserData copy = item.MakeCopy();
        if (copy != null)
          other.Add(copy);
      }
    }

    internal void OnTransform(Transform xform)
    {
      foreach (var item in m_items.ToArray())
        item.DoTransform(xform);
    }

    // Each piece that asks to be written: its class id and the bytes its Write produced.
    internal void WriteTo(BinaryWriter writer)
    {
      var kept = new List<KeyValuePair<Guid, byte[]>>();
      foreach (var item in m_items)
      {
        if (!item.ShouldWrite)
          continue;
        var stream = new MemoryStream();
        if (item.DoWrite(new BinaryArchiveWriter(stream)))
          kept.Add(new KeyValuePair<Guid, byte[]>(UserData.ClassIdOf(item.GetType()), stream.ToArray()));
      }
      writer.Write(kept.Count);
      foreach (var item in kept)
      {
        writer.Write(item.Key.ToByteArray());
        writer.Write(item.Value.Length);
        writer.Write(item.Value);
      }
    }

    // Pieces whose class is not loaded are dropped, as are pieces whose Read fails.
    internal void ReadFrom(BinaryReader reader)
    {
      int count = reader.ReadInt32();
      for (int i = 0; i < count; i++)
      {
        var id = new Guid(reader.ReadBytes(16));
        byte[] bytes = reader.ReadBytes(reader.ReadInt32());
        Type type = UserData.FindType(id);
        if (type == null || type.GetConstructor(Type.EmptyTypes) == null)
          continue;
        var item = (UserData)Activator.CreateInstance(type);
        bool read;
        try
        {
          read = item.DoRead(new BinaryArchiveReader(new MemoryStream(bytes)));
        }
        catch (Exception e)
        {
          RhinoApp.WriteLine("Could not read user data {0}: {1}", type.Name, e.Message);
          read = false;
        }
        if (read)
          Add(item);
      }
    }

    public IEnumerator<UserData> GetEnumerator()
    {
      return m_items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_items.GetEnumerator();
    }
  }
}
