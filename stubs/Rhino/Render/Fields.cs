// Stand-in for the host CAD program's API (Rhino.Render.Fields): named, typed values of a render content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.Render.Fields
{
  public abstract class Field
  {
    object m_value;

    protected Field(string name, string prompt, object value)
    {
      Name = name;
      Prompt = prompt;
      m_value = value;
    }

    public string Name { get; }

    public string Prompt { get; }

    internal RenderContent Owner { get; set; }

    public object ValueAsObject()
    {
      return m_value;
    }

    internal void SetValue(object value)
    {
      if (Equals(m_value, value))
        return;
      m_value = value;
      Owner?.OnFieldChanged(this);
    }

    protected T GetValue<T>()
    {
      return (T)m_value;
    }

    internal static Field Create(string name, string prompt, object value)
    {
      if (value is bool) return new BoolField(name, prompt, (bool)value);
      if (value is int) return new IntField(name, prompt, (int)value);
      if (value is float) return new FloatField(name, prompt, (float)value);
      if (value is double) return new DoubleField(name, prompt, (double)value);
      if (value is string) return new StringField(name, prompt, (string)value);
      if (value is Color4f) return new Color4fField(name, prompt, (Color4f)value);
      if (value is Color) return new Color4fField(name, prompt, new Color4f((Color)value));
      if (value is Vector2d) return new Vector2dField(name, prompt, (Vector2d)value);
      if (value is Vector3d) return new Vector3dField(name, prompt, (Vector3d)value);
      if (value is Point2d) return new Point2dField(name, prompt, (Point2d)value);
      if (value is Point3d) return new Point3dField(name, prompt, (Point3d)value);
      throw new ArgumentException("Unsupported field type " + (value == null ? "null" : value.GetType().Name));
    }
  }

  public class BoolField : Field
  {
    internal BoolField(string name, string prompt, bool value) : base(name, prompt, value) { }
    public bool Value { get { return GetValue<bool>(); } set { SetValue(value); } }
  }

  public class IntField : Field
  {
    internal IntField(string name, string prompt, int value) : base(name, prompt, value) { }
    public int Value { get { return GetValue<int>(); } set { SetValue(value); } }
  }

  public class FloatField : Field
  {
    internal FloatField(string name, string prompt, float value) : base(name, prompt, value) { }
    public float Value { get { return GetValue<float>(); } set { SetValue(value); } }
  }

  /// <summary>
  /// Unlike RhinoCommon's DoubleField, this stub has no Value property. Read the value through
  /// FieldDictionary.TryGetValue instead.
  /// </summary>
  public class DoubleField : Field
  {
    internal DoubleField(string name, string prompt, double value) : base(name, prompt, value) { }
  }

  public class StringField : Field
  {
    internal StringField(string name, string prompt, string value) : base(name, prompt, value) { }
    public string Value { get { return GetValue<string>(); } set { SetValue(value); } }
  }

  public class Color4fField : Field
  {
    internal Color4fField(string name, string prompt, Color4f value) : base(name, prompt, value) { }
    public Color4f Value { get { return GetValue<Color4f>(); } set { SetValue(value); } }
    public Color SystemColorValue { get { return Value.AsSystemColor(); } set { SetValue(new Color4f(value)); } }
  }

  /// <summary>
  /// Unlike RhinoCommon's Vector2dField, this stub has no Value property. Read the value through
  /// FieldDictionary.TryGetValue instead.
  /// </summary>
  public class Vector2dField : Field
  {
    internal Vector2dField(string name, string prompt, Vector2d value) : base(name, prompt, value) { }
  }

  public class Vector3dField : Field
  {
    internal Vector3dField(string name, string prompt, Vector3d value) : base(name, prompt, value) { }
    public Vector3d Value { get { return GetValue<Vector3d>(); } set { SetValue(value); } }
  }

  public class Point2dField : Field
  {
    internal Point2dField(string name, string prompt, Point2d value) : base(name, prompt, value) { }
    public Point2d Value { get { return GetValue<Point2d>(); } set { SetValue(value); } }
  }

  public class Point3dField : Field
  {
    internal Point3dField(string name, string prompt, Point3d value) : base(name, prompt, value) { }
    public Point3d Value { get { return GetValue<Point3d>(); } set { SetValue(value); } }
  }

  // The fields of one render content, by name.
  public class FieldDictionary : IEnumerable<Field>
  {
    readonly RenderContent m_owner;
    readonly List<Field> m_fields = new List<Field>();

    internal FieldDictionary(RenderContent owner)
    {
      m_owner = owner;
    }

    Field AddField(string key, object value, string prompt)
    {
      if (GetField(key) != null)
        throw new InvalidOperationException("Duplicate field key " + key);
      Field field = Field.Create(key, prompt, value);
      field.Owner = m_owner;
      m_fields.Add(field);
      return field;
    }

    public BoolField Add(string key, bool value, string prompt) => (BoolField)AddField(key, value, prompt);
    public IntField Add(string key, int value, string prompt) => (IntField)AddField(key, value, prompt);
    public FloatField Add(string key, float value) => Add(key, value, key);
    public FloatField Add(string key, float value, string prompt) => (FloatField)AddField(key, value, prompt);
    public DoubleField Add(string key, double value, string prompt) => (DoubleField)AddField(key, value, prompt);
    public StringField Add(string key, string value, string prompt) => (StringField)AddField(key, value ?? string.Empty, prompt);
    public Color4fField Add(string key, Color4f value, string prompt) => (Color4fField)AddField(key, value, prompt);
    public Color4fField Add(string key, Color value, string prompt) => (Color4fField)AddField(key, new Color4f(value), prompt);
    public Vector3dField Add(string key, Vector3d value, string prompt) => (Vector3dField)AddField(key, value, prompt);
    public Point2dField Add(string key, Point2d value, string prompt) => (Point2dField)AddField(key, value, prompt);
    public Field GetField(string fieldName)
    {
      foreach (var field in m_fields)
        if (field.Name == fieldName)
          return field;
      return null;
    }

    // Sets the value of a field, converted to the field's type; a field that is not there yet is added.
    internal void SetValue(string key, object value)
    {
      Field field = GetField(key);
      if (field == null)
        AddField(key, value, key);
      else
        field.SetValue(ConvertTo(value, field.ValueAsObject().GetType()));
    }

    public void Set(string key, bool value) => SetValue(key, value);
    public void Set(string key, int value) => SetValue(key, value);
    public void Set(string key, float value) => SetValue(key, value);
    public void Set(string key, double value) => SetValue(key, value);
    public void Set(string key, string value) => SetValue(key, value ?? string.Empty);
    public void Set(string key, Color4f value) => SetValue(key, value);
    public void Set(string key, Color value) => SetValue(key, new Color4f(value));
    public void Set(string key, Vector3d value) => SetValue(key, value);
    public void Set(string key, Point2d value) => SetValue(key, value);
    public void Set(string key, Point3d value) => SetValue(key, value);
    // Reads a field's value as T, converting between numbers, colors and 2d/3d points and vectors.
    public bool TryGetValue<T>(string key, out T value)
    {
      value = default(T);
      Field field = GetField(key);
      if (field == null)
        return false;
      object converted = ConvertTo(field.ValueAsObject(), typeof(T));
      if (!(converted is T))
        return false;
      value = (T)converted;
      return true;
    }

    internal static object ConvertTo(object value, Type type)
    {
      if (value == null || type.IsInstanceOfType(value))
        return value;
      if (value is Color && type == typeof(Color4f)) return new Color4f((Color)value);
      if (value is Color4f && type == typeof(Color)) return ((Color4f)value).AsSystemColor();
      if (value is Vector3d && type == typeof(Point3d)) return new Point3d((Vector3d)value);
      if (value is Point3d && type == typeof(Vector3d)) return new Vector3d((Point3d)value);
      if (value is Vector2d && type == typeof(Point2d)) return new Point2d(((Vector2d)value).X, ((Vector2d)value).Y);
      if (value is Point2d && type == typeof(Vector2d)) return new Vector2d(((Point2d)value).X, ((Point2d)value).Y);
      if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && type != typeof(string) && !(value is string))
        return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
      return value;
    }

    public IEnumerator<Field> GetEnumerator()
    {
      return m_fields.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_fields.GetEnumerator();
    }
  }
}
