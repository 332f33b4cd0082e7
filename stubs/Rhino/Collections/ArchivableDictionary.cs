// Stand-in for the host CAD program's API (Rhino.Collections.ArchivableDictionary): a dictionary of
// typed values that an archive can write and read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Rhino.Collections
{
  public class ArchivableDictionary : IEnumerable<KeyValuePair<string, object>>
  {
    readonly Dictionary<string, object> m_items = new Dictionary<string, object>();

    public ArchivableDictionary()
    {
    }

    public string Name { get; set; } = string.Empty;

    public int Count => m_items.Count;

    public object this[string key]
    {
      get { return m_items[key]; }
      set { m_items[key] = value; }
    }

    public bool TryGetValue(string key, out object value) => m_items.TryGetValue(key, out value);

    public bool Remove(string key) => m_items.Remove(key);

    public void Clear() => m_items.Clear();

    bool SetValue(string key, object value)
    {
      if (string.IsNullOrEmpty(key))
        return false;
      m_items[key] = value;
      return true;
    }

    public bool Set(string key, bool val) => SetValue(key, val);
    public bool Set(string key, int val) => SetValue(key, val);
    public bool Set(string key, float val) => SetValue(key, val);
    public bool Set(string key, double val) => SetValue(key, val);
    public bool Set(string key, string val) => SetValue(key, val);
    public bool Set(string key, Guid val) => SetValue(key, val);
    public bool Set(string key, Point3d val) => SetValue(key, val);
    public bool Set(string key, Vector3d val) => SetValue(key, val);
    public bool Set(string key, byte[] val) => SetValue(key, val);
    public bool Set(string key, ArchivableDictionary val) => SetValue(key, val);

    public bool SetEnumValue<T>(string key, T enumValue) where T : struct, IConvertible
    {
      return SetValue(key, enumValue.ToString());
    }

    public bool TryGetEnumValue<T>(string key, out T enumValue) where T : struct, IConvertible
    {
      enumValue = default(T);
      object value;
      return m_items.TryGetValue(key, out value) && value is string && Enum.TryParse((string)value, out enumValue);
    }

    T Get<T>(string key, T defaultValue)
    {
      object value;
      if (!m_items.TryGetValue(key, out value))
        return defaultValue;
      if (value is T)
        return (T)value;
      try
      {
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
          return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
      }
      catch (Exception)
      {
      }
      return defaultValue;
    }
    public bool GetBool(string key, bool defaultValue) => Get(key, defaultValue);
    public int GetInteger(string key, int defaultValue) => Get(key, defaultValue);
    public int Getint(string key, int defaultValue) => Get(key, defaultValue);
    public float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
    public double GetDouble(string key, double defaultValue) => Get(key, defaultValue);
    public string GetString(string key, string defaultValue) => Get(key, defaultValue);
    public Guid GetGuid(string key, Guid defaultValue) => Get(key, defaultValue);
    public byte[] GetBytes(string key, byte[] defaultValue) => Get(key, defaultValue);
    public Point3d GetPoint3d(string key, Point3d defaultValue) => Get(key, defaultValue);
    public Vector3d GetVector3d(string key, Vector3d defaultValue) => Get(key, defaultValue);

    public bool TryGetDictionary(string key, out ArchivableDictionary value)
    {
      value = Get<ArchivableDictionary>(key, null);
      return value != null;
    }

    public bool TryGetDouble(string key, out double value)
    {
      object o;
      bool found = m_items.TryGetValue(key, out o) && o is double;
      value = found ? (double)o : 0;
      return found;
    }

    public bool AddContentsFrom(ArchivableDictionary source)
    {
      if (source == null)
        return false;
      foreach (var item in source.m_items)
      {
        if (m_items.ContainsKey(item.Key))
          return false;
        m_items[item.Key] = CopyValue(item.Value);
      }
      return true;
    }

    public void ReplaceContentsWith(ArchivableDictionary source)
    {
      m_items.Clear();
      if (source == null)
        return;
      foreach (var item in source.m_items)
        m_items[item.Key] = CopyValue(item.Value);
    }

    static object CopyValue(object value)
    {
      var dict = value as ArchivableDictionary;
      if (dict == null)
        return value;
      var copy = new ArchivableDictionary { Name = dict.Name };
      copy.ReplaceContentsWith(dict);
      return copy;
    }

    public ArchivableDictionary Clone()
    {
      return (ArchivableDictionary)CopyValue(this);
    }

    internal void WriteTo(BinaryWriter writer)
    {
      writer.Write(Name ?? string.Empty);
      writer.Write(m_items.Count);
      foreach (var item in m_items)
      {
        writer.Write(item.Key);
        ValueArchive.WriteValue(writer, item.Value);
      }
    }

    internal static ArchivableDictionary ReadFrom(BinaryReader reader)
    {
      var dict = new ArchivableDictionary { Name = reader.ReadString() };
      int count = reader.ReadInt32();
      for (int i = 0; i < count; i++)
      {
        string key = reader.ReadString();
        dict.m_items[key] = ValueArchive.ReadValue(reader);
      }
      return dict;
    }

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
    {
      return m_items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_items.GetEnumerator();
    }
  }
}
