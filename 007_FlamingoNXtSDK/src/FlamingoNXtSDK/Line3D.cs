/*
 * Represents a 3D line segment as a value type with a start point and an end point. Two lines are
 * equal only when both their starts and their ends match. Ordering compares the start points first
 * and uses the end points only to break ties. Binary serialization stores the six coordinates
 * under named keys, and a private constructor reads them back.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace FlamingoNXtSDK
{
  #region struct Line3d

  [StructLayout(LayoutKind.Sequential, Pack=8, Size=48)]
  [Guid("24EE08E8-1BCC-4CC6-A147-FB1E4EDE561F")]
  [DebuggerDisplay("({m_start}, {m_end})")]
  [Serializable()]
  [ComVisible(true)]
  public struct Line3D : ISerializable, IEquatable<Line3D>, IComparable<Line3D>, IComparable
  {
    internal Point3D m_start;
    internal Point3D m_end;

    /// Constructor.
    public Line3D(Point3D start, Point3D end)
    {
      m_start = start;
      m_end = end;
    }

    /// Constructor.
    public Line3D(double[] start, double[] end)
    {
      if (start == null || start.Length < 2)
      {
        throw new ArgumentException("Start point must contain at least two numbers");
      }
      if (end == null || end.Length < 2)
      {
        throw new ArgumentException("End point must contain at least two numbers");
      }
      // Both ends are set to (0,0,0) first, so a two-number array leaves Z at zero: {1,2} becomes
      // (1,2,0). Struct fields must also be fully assigned before the indexer can write into them.
      m_start = m_end = Point3D.Empty;
      // Entries past the third are ignored, so {1,2,3,4} still yields (1,2,3).
      for (int i = 0, l = Math.Min(3, start.Length); i < l; i++)
      {
        m_start[i] = start[i];
      }
      for (int i = 0, l = Math.Min(3, end.Length); i < l; i++)
      {
        m_end[i] = end[i];
      }
    }

    /// <summary>
    /// if a.m_start==b.m_start and a.m_end==b.m_end, 
    /// return true. Otherwise return false.
    /// </summary>
    public static bool operator ==(Line3D a, Line3D b)
    {
      return (a.m_start == b.m_start && a.m_end == b.m_end);
    }

    /// <summary>
    /// if a.m_start!=b.m_start or a.m_end!=b.m_end, 
    /// return true.  Otherwise return false.
    /// </summary>
    public static bool operator !=(Line3D a, Line3D b)
    {
      return (a.m_start != b.m_start || a.m_end != b.m_end);
    }

    public override int GetHashCode()
    {
      // XOR of the endpoint hashes means a line and its reversed copy hash alike, but they are
      // still unequal under ==.
      return m_start.GetHashCode() ^ m_end.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      return (obj is Line3D && this == (Line3D)obj);
    }

    #region ISerializable Members
    /// <summary>
    /// The key names must match those written by GetObjectData, or GetDouble throws on
    /// deserialization.
    /// </summary>
    private Line3D(SerializationInfo info, StreamingContext context)
    {
      m_start.m_x = info.GetDouble("StartX");
      m_start.m_y = info.GetDouble("StartY");
      m_start.m_z = info.GetDouble("StartZ");
      m_end.m_x = info.GetDouble("EndX");
      m_end.m_y = info.GetDouble("EndY");
      m_end.m_z = info.GetDouble("EndZ");
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("StartX", m_start.m_x);
      info.AddValue("StartY", m_start.m_y);
      info.AddValue("StartZ", m_start.m_z);
      info.AddValue("EndX", m_end.m_x);
      info.AddValue("EndY", m_end.m_y);
      info.AddValue("EndZ", m_end.m_z);
    }
    #endregion

    #region IComparable, IEquatable Members
    public bool Equals(Line3D other)
    {
      return this == other;
    }

    int IComparable.CompareTo(object obj)
    {
      if (obj is Line3D)
      {
        return CompareTo((Line3D)obj);
      }
      throw new ArgumentException("Input must be of type Line3D", "obj");
    }

    public int CompareTo(Line3D other) 
    {
      // Lexicographic by start, then end: (0,0,0)-(5,0,0) against (0,0,0)-(1,0,0) has equal
      // starts, so the ends decide and the result is +1.
      int rc = m_start.CompareTo(other.m_start);
      if (rc == 0)
      {
        rc = m_end.CompareTo(other.m_end);
      }
      return rc;
    }

    #endregion

    /// <summary>
    /// Index 0 is the start and 1 is the end; any other value throws IndexOutOfRangeException.
    /// </summary>
    public Point3D this[int index]
    {
      get
      {
        if (index == 0)
        {
          return m_start;
        }
        else if (1 == index)
        {
          return m_end;
        }
        throw new System.IndexOutOfRangeException();
      }
      set
      {
        if (index == 0)
        {
          m_start = value;
        }
        else if (1 == index)
        {
          m_end = value;
        }
        else
        {
          throw new System.IndexOutOfRangeException();
        }
      }
    }

    public Point3D Start
    {
      get { return m_start; }
      set { m_start = value; }
    }
    public Point3D End
    {
      get { return m_end; }
      set { m_end = value; }
    }

  }

  #endregion
}
