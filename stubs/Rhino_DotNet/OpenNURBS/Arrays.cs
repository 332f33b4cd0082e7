// Stand-in for the host's older .NET SDK: the growable arrays of the geometry library (points, vectors,
// texture coordinates, mesh faces).
using System;
using System.Collections;
using System.Collections.Generic;

namespace MIROZO.OpenNURBS
{
  /// <summary>Common part of the arrays: a list of items made with new T() when the count grows.</summary>
  public abstract class OnArray<T> : IEnumerable<T> where T : class, new()
  {
    protected List<T> m_a = new List<T>();

    public T this[int i]
    {
      get { return m_a[i]; }
      set { m_a[i] = value; }
    }

    public int Count()
    {
      return m_a.Count;
    }

    public void Reserve(int capacity)
    {
      if (capacity > m_a.Capacity)
        m_a.Capacity = capacity;
    }

    public void SetCount(int count)
    {
      if (count < m_a.Count)
        m_a.RemoveRange(count, m_a.Count - count);
      while (m_a.Count < count)
        m_a.Add(new T());
    }

    public void Empty()
    {
      m_a.Clear();
    }

    /// <summary>
    /// Here Destroy only clears and keeps the capacity; in openNURBS it also frees the memory,
    /// which only Empty keeps.
    /// </summary>
    public void Destroy()
    {
      m_a.Clear();
    }

    /// <summary>
    /// Does nothing in this stub; the SDK's Dispose releases the native array.
    /// </summary>
    public void Dispose()
    {
    }

    public IEnumerator<T> GetEnumerator()
    {
      return m_a.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_a.GetEnumerator();
    }
  }

  /// <summary>A growable list of ints.</summary>
  public class Arrayint : IEnumerable<int>
  {
    private readonly List<int> m_a = new List<int>();

    public int Count()
    {
      return m_a.Count;
    }

    public void Append(int value)
    {
      m_a.Add(value);
    }

    public void Empty()
    {
      m_a.Clear();
    }

    public IEnumerator<int> GetEnumerator()
    {
      return m_a.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_a.GetEnumerator();
    }
  }

  public class IOn3dPointArray : OnArray<On3dPoint>
  {
  }

  public class ArrayOn3dPoint : IOn3dPointArray
  {
    public void Append(IOn3dPoint p)
    {
      m_a.Add(new On3dPoint(p));
    }

    public bool Transform(IOnXform xform)
    {
      foreach (On3dPoint p in m_a)
        p.Transform(xform);
      return true;
    }
  }

  public class On3dPointArray : ArrayOn3dPoint
  {
    public On3dPointArray()
    {
    }

    public On3dPointArray(int capacity)
    {
      Reserve(capacity);
    }
  }

  public class On2fPoint
  {
    public float x;
    public float y;

    public On2fPoint()
    {
    }

    public On2fPoint(float x_, float y_)
    {
      x = x_;
      y = y_;
    }

    /// <summary>Transforms (x, y, 0) and keeps x and y.</summary>
    public void Transform(IOnXform xform)
    {
      double[] r = xform.Apply(x, y, 0.0, 1.0);
      x = (float)r[0];
      y = (float)r[1];
    }
  }

  public class ArrayOn2fPoint : OnArray<On2fPoint>
  {
    public void Append(float x, float y)
    {
      m_a.Add(new On2fPoint(x, y));
    }

    public bool TryFastGet(int i, out float x, out float y)
    {
      x = y = 0f;
      if (i < 0 || i >= m_a.Count)
        return false;
      x = m_a[i].x;
      y = m_a[i].y;
      return true;
    }
  }

  public class ArrayOn2dPoint : OnArray<On2dPoint>
  {
  }

  public class ArrayOn3fPoint : OnArray<On3fPoint>
  {
    public void Append(IOn3dPoint p)
    {
      m_a.Add(new On3fPoint(p));
    }

    public void Append(On3fPoint p)
    {
      m_a.Add(new On3fPoint(p.x, p.y, p.z));
    }

    public bool TryFastGet(int i, out float x, out float y, out float z)
    {
      x = y = z = 0f;
      if (i < 0 || i >= m_a.Count)
        return false;
      x = m_a[i].x;
      y = m_a[i].y;
      z = m_a[i].z;
      return true;
    }
  }

  public class ArrayOn3fVector : OnArray<On3fVector>
  {
    public void Append(IOn3dVector v)
    {
      m_a.Add(new On3fVector(v));
    }

    public void Append(On3fVector v)
    {
      m_a.Add(new On3fVector(v.x, v.y, v.z));
    }

    public bool TryFastGet(int i, out float x, out float y, out float z)
    {
      x = y = z = 0f;
      if (i < 0 || i >= m_a.Count)
        return false;
      x = m_a[i].x;
      y = m_a[i].y;
      z = m_a[i].z;
      return true;
    }
  }

  /// <summary>A mesh face: four vertex indexes, the last two equal for a triangle.</summary>
  public class OnMeshFace
  {
    public int[] vi = new int[4];
  }

  public class ArrayOnMeshFace : OnArray<OnMeshFace>
  {
    public void AppendTriangle(int a, int b, int c)
    {
      AppendQuad(a, b, c, c);
    }

    public void AppendQuad(int a, int b, int c, int d)
    {
      OnMeshFace f = new OnMeshFace();
      f.vi[0] = a;
      f.vi[1] = b;
      f.vi[2] = c;
      f.vi[3] = d;
      m_a.Add(f);
    }

    public bool TryFastGet(int i, out int a, out int b, out int c, out int d)
    {
      a = b = c = d = 0;
      if (i < 0 || i >= m_a.Count)
        return false;
      int[] v = m_a[i].vi;
      a = v[0];
      b = v[1];
      c = v[2];
      d = v[3];
      return true;
    }
  }
}
