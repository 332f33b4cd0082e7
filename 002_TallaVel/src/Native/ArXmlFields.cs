using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TallaVel;

/// <summary>
/// Writes the value fields of a toolkit object to the toolkit's XML writer, one element a field, and reads them back
/// from a node of its reader. The element is the field's name without its prefix (m_f, m_i, m_sz ...): for example
/// m_fTransparency is written as &lt;Transparency&gt;0.5&lt;/Transparency&gt;. Pointers are left to their owners.
/// </summary>
internal static unsafe class ArXmlFields
{
  internal static void Write(CArXmlWriter* writer, string tag, void* obj, Type type)
  {
    Begin(writer, tag);
    foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
    {
      // Marshal.OffsetOf gives the offset in the unmanaged layout, which is the layout obj points
      // at.
      byte* p = (byte*)obj + (int)Marshal.OffsetOf(type, field.Name);
      FixedBufferAttribute fixedBuffer = field.GetCustomAttribute<FixedBufferAttribute>();
      Type t = field.FieldType;
      // The vtable pointer, raw pointers and handles are addresses of this process, so they are
      // never written. Read skips exactly the same fields, which keeps the two symmetric.
      if (field.Name == "m_vtbl" || t.IsPointer || t == typeof(IntPtr))
      {
        continue;
      }
      // Fixed buffers are tested first because their field type is a generated struct. Without
      // this check they would fall into the nested-struct branch below.
      if (fixedBuffer != null)
      {
        Value(writer, ElementName(field.Name), FixedText(p, fixedBuffer));
      }
      else if (IsScalar(t) || t == typeof(ArNxtColor) || t == typeof(ArNxt3fPoint) || t == typeof(ArNxt3fVector))
      {
        Value(writer, ElementName(field.Name), ScalarText(p, t));
      }
      else if (t.IsValueType && !t.IsPrimitive)
      {
        // Other structs become a child element named after the field, holding their own fields.
        Write(writer, ElementName(field.Name), p, t);
      }
    }
    End(writer);
  }

  /// <summary>
  /// Reads the fields found under node; fields without an element keep their value.
  /// </summary>
  internal static void Read(CArXmlNode* node, void* obj, Type type)
  {
    foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
    {
      Type t = field.FieldType;
      if (field.Name == "m_vtbl" || t.IsPointer || t == typeof(IntPtr))
      {
        continue;
      }
      CArXmlNode* child = Child(node, ElementName(field.Name));
      if (child == null)
      {
        continue;
      }
      byte* p = (byte*)obj + (int)Marshal.OffsetOf(type, field.Name);
      FixedBufferAttribute fixedBuffer = field.GetCustomAttribute<FixedBufferAttribute>();
      // The node text is copied into a managed string before any field is touched.
      string text = new string(ArNxtToolkitApi.ArXmlNode_Text(child));
      if (fixedBuffer != null)
      {
        SetFixed(p, fixedBuffer, text);
      }
      else if (IsScalar(t) || t == typeof(ArNxtColor) || t == typeof(ArNxt3fPoint) || t == typeof(ArNxt3fVector))
      {
        SetScalar(p, t, text);
      }
      else if (t.IsValueType && !t.IsPrimitive)
      {
        Read(child, p, t);
      }
    }
  }

  internal static void Begin(CArXmlWriter* writer, string tag)
  {
    fixed (char* pTag = tag)
    {
      ArNxtToolkitApi.ArXmlWriter_Begin(writer, pTag);
    }
  }

  internal static void End(CArXmlWriter* writer)
  {
    ArNxtToolkitApi.ArXmlWriter_End(writer);
  }

  internal static void Value(CArXmlWriter* writer, string tag, string value)
  {
    fixed (char* pTag = tag, pValue = value)
    {
      ArNxtToolkitApi.ArXmlWriter_Value(writer, pTag, pValue);
    }
  }

  internal static CArXmlNode* Child(CArXmlNode* node, string name)
  {
    fixed (char* pName = name)
    {
      return ArNxtToolkitApi.ArXmlNode_Child(node, pName);
    }
  }

  /// <summary>
  /// The first node named tag under parent (anywhere in the document when parent is null).
  /// </summary>
  internal static CArXmlNode* Find(CArXmlReader* reader, string tag, CArXmlNode* parent)
  {
    fixed (char* pTag = tag)
    {
      return ArNxtToolkitApi.ArXmlReader_FindNode(reader, pTag, parent, 0);
    }
  }

  /// <summary>
  /// The text of an object written alone by write, as a string of the toolkit's heap that the caller frees.
  /// </summary>
  internal static char* ToXmlString(bool includeHeader, Func<IntPtr, int> write)
  {
    CArXmlWriter* writer = ArNxtToolkitApi.ArXmlWriter_New();
    try
    {
      // When init or the callback reports less than 1, null is returned, and the caller then has
      // no string to free.
      if (ArNxtToolkitApi.ArXmlWriter_Init(writer, null) < 1 || write((IntPtr)writer) < 1)
      {
        return null;
      }
      return ArNxtToolkitApi.ArXmlWriter_Text(writer, includeHeader ? 1 : 0);
    }
    finally
    {
      // The writer is deleted on every path. The text from ArXmlWriter_Text is a separate block
      // that outlives it.
      ArNxtToolkitApi.ArXmlWriter_Delete(writer);
    }
  }

  /// <summary>
  /// Reads the object named tag from text with read.
  /// </summary>
  internal static int FromXmlString(string text, Func<IntPtr, int> read)
  {
    CArXmlReader reader;
    ArNxtToolkitApi.ArXmlReader_Construct(&reader);
    try
    {
      fixed (char* pText = text)
      {
        // fixed on a null string yields a null pointer without throwing; this test keeps that
        // pointer away from the toolkit.
        if (text == null || ArNxtToolkitApi.ArXmlReader_InitText(&reader, pText) < 1)
        {
          return 0;
        }
      }
      // The reader lives in this stack frame and is destructed in finally, so read must not keep
      // the pointer it is given.
      return read((IntPtr)(&reader));
    }
    finally
    {
      ArNxtToolkitApi.ArXmlReader_Destruct(&reader);
    }
  }

  static string ElementName(string field)
  {
    // For example, m_fTransparency skips "m_" and then "f", giving Transparency, and m_szName
    // gives Name. A name that is all lower case after its prefix, such as _count, is kept whole.
    int i = field.StartsWith("m_") ? 2 : field.StartsWith("_") ? 1 : 0;
    while (i < field.Length && char.IsLower(field[i]))
    {
      i++;
    }
    return i < field.Length ? field.Substring(i) : field;
  }

  static bool IsScalar(Type t)
  {
    return t == typeof(int) || t == typeof(uint) || t == typeof(float) || t == typeof(double) || t == typeof(long)
      || t == typeof(byte);
  }

  static string ScalarText(byte* p, Type t)
  {
    CultureInfo c = CultureInfo.InvariantCulture;
    if (t == typeof(int)) return (*(int*)p).ToString(c);
    if (t == typeof(uint)) return (*(uint*)p).ToString(c);
    // "R" with the invariant culture round-trips the value and always uses '.', so the ',' that
    // separates list items stays unambiguous.
    if (t == typeof(float)) return (*(float*)p).ToString("R", c);
    if (t == typeof(double)) return (*(double*)p).ToString("R", c);
    if (t == typeof(long)) return (*(long*)p).ToString(c);
    if (t == typeof(byte)) return (*p).ToString(c);
    // A colour is four floats and a point or vector three, for example "1,0.5,0,1".
    int n = t == typeof(ArNxtColor) ? 4 : 3;
    return List((float*)p, n);
  }

  static void SetScalar(byte* p, Type t, string text)
  {
    CultureInfo c = CultureInfo.InvariantCulture;
    // TryParse stores zero when the text does not parse. A present but malformed element therefore
    // zeroes the field, while a missing element leaves it unchanged.
    if (t == typeof(int)) int.TryParse(text, NumberStyles.Integer, c, out *(int*)p);
    else if (t == typeof(uint)) uint.TryParse(text, NumberStyles.Integer, c, out *(uint*)p);
    else if (t == typeof(float)) float.TryParse(text, NumberStyles.Float, c, out *(float*)p);
    else if (t == typeof(double)) double.TryParse(text, NumberStyles.Float, c, out *(double*)p);
    else if (t == typeof(long)) long.TryParse(text, NumberStyles.Integer, c, out *(long*)p);
    else if (t == typeof(byte)) byte.TryParse(text, NumberStyles.Integer, c, out *p);
    else SetList((float*)p, t == typeof(ArNxtColor) ? 4 : 3, text);
  }

  static string FixedText(byte* p, FixedBufferAttribute fixedBuffer)
  {
    Type e = fixedBuffer.ElementType;
    if (e == typeof(char) || e == typeof(ushort))
    {
      // The scan stops at the first NUL or at the buffer length, so an unterminated buffer is
      // never read past its end.
      return new string((char*)p, 0, Length((char*)p, fixedBuffer.Length));
    }
    if (e == typeof(float))
    {
      return List((float*)p, fixedBuffer.Length);
    }
    string[] items = new string[fixedBuffer.Length];
    for (int i = 0; i < items.Length; i++)
    {
      items[i] = ((int*)p)[i].ToString(CultureInfo.InvariantCulture);
    }
    return string.Join(",", items);
  }

  static void SetFixed(byte* p, FixedBufferAttribute fixedBuffer, string text)
  {
    Type e = fixedBuffer.ElementType;
    if (e == typeof(char) || e == typeof(ushort))
    {
      // One slot is kept for the terminator. With a buffer of 8, a 10-character text keeps 7
      // characters plus NUL.
      int n = Math.Min(text.Length, fixedBuffer.Length - 1);
      for (int i = 0; i < n; i++)
      {
        ((char*)p)[i] = text[i];
      }
      ((char*)p)[n] = '\0';
    }
    else if (e == typeof(float))
    {
      SetList((float*)p, fixedBuffer.Length, text);
    }
    else
    {
      string[] items = text.Split(',');
      for (int i = 0; i < fixedBuffer.Length && i < items.Length; i++)
      {
        int.TryParse(items[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out ((int*)p)[i]);
      }
    }
  }

  static int Length(char* s, int max)
  {
    int n = 0;
    while (n < max && s[n] != '\0')
    {
      n++;
    }
    return n;
  }

  static string List(float* f, int n)
  {
    string[] items = new string[n];
    for (int i = 0; i < n; i++)
    {
      items[i] = f[i].ToString("R", CultureInfo.InvariantCulture);
    }
    return string.Join(",", items);
  }

  static void SetList(float* f, int n, string text)
  {
    string[] items = text.Split(',');
    // Missing items leave the remaining elements unchanged, and extra items are ignored.
    for (int i = 0; i < n && i < items.Length; i++)
    {
      float.TryParse(items[i], NumberStyles.Float, CultureInfo.InvariantCulture, out f[i]);
    }
  }
}
