using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace FlamingoNXtSDK
{
  /// <summary>
  /// Point3d is the generic 3d point class.
  /// </summary>
  [Serializable()]
  [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 24)]
  [System.Diagnostics.DebuggerDisplay("({m_x}, {m_y}, {m_z})")]
  [Guid("F2A300EA-A36D-4B8B-8DCC-4E8510786C13")]
  [ComVisible(true)]
  public struct Point3D : ISerializable, IEquatable<Point3D>, IComparable<Point3D>, IComparable
  {
    /// <summary>
    /// The field order and the fixed 24-byte size (three 8-byte doubles) define the sequential
    /// layout, so adding or reordering fields changes that layout.
    /// </summary>
    internal double m_x, m_y, m_z;


    /// <summary>
    /// This has the same value as Origin, and each call builds a new value.
    /// </summary>
    public static Point3D Empty
    {
      get { return new Point3D(0, 0, 0); }
    }

    /// <summary>
    /// The origin (0,0,0) point.
    /// </summary>
    public static Point3D Origin
    {
      get { return new Point3D(0, 0, 0); }
    }

    /// <summary>
    /// The x-coordinate (1,0,0) point.
    /// </summary>
    public static Point3D XAxis
    {
      get { return new Point3D(1, 0, 0); }
    }

    /// <summary>
    /// The y-coordinate (0,1,0) point.
    /// </summary>
    public static Point3D YAxis
    {
      get { return new Point3D(0, 1, 0); }
    }

    /// <summary>
    /// The z-coordinate (0,0,1) point.
    /// </summary>
    public static Point3D ZAxis
    {
      get { return new Point3D(0, 0, 1); }
    }


    /// <summary>Constructor.</summary>
    public Point3D(double x, double y, double z)
    {
      m_x = x;
      m_y = y;
      m_z = z;
    }

    /// <summary>Constructor.</summary>
    public Point3D(double[] point)
    {
      // A two-number array gives Z = 0, and entries past the third are ignored, e.g. {4, 5, 6, 7}
      // gives (4, 5, 6).
      if (point == null || point.Length < 2)
      {
        throw new ArgumentException("Point must contain at least two numbers");
      }
      m_x = point[0];
      m_y = point[1];
      m_z = point.Length > 2 ? point[2] : 0.0;
    }


    public void Set(double x, double y, double z)
    {
      m_x = x;
      m_y = y;
      m_z = z;
    }

    /// <summary>
    /// if a.m_x==b.m_x and a.m_y==b.m_y and a.m_z==b.m_z, 
    /// return true.  Otherwise return false.
    /// </summary>
    public static bool operator ==(Point3D a, Point3D b)
    {
      // Coordinates are compared exactly, with no tolerance, and both Equals and Line3D equality
      // rely on this operator.
      return a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
    }

    /// <summary>
    /// if a.m_x!=b.m_x or a.m_y!=b.m_y or a.m_z!=b.m_z, 
    /// return true.  Otherwise return false.
    /// </summary>
    public static bool operator !=(Point3D a, Point3D b)
    {
      return (a.m_x != b.m_x || a.m_y != b.m_y || a.m_z != b.m_z);
    }

    /// <summary>
    /// Less than operator
    /// Comparison is first x, then y, then z.
    /// </summary>
    public static bool operator <(Point3D point1, Point3D point2)
    {
      // This is written out rather than built on CompareTo, but both order by X, then Y, then Z,
      // e.g. (1, 9, 9) < (2, 0, 0).
      if (point1.X < point2.X) return true;
      if (point1.X == point2.X)
      {
        if (point1.Y < point2.Y) return true;
        if (point1.Y == point2.Y && point1.Z < point2.Z) return true;
      }
      return false;
    }

    /// <summary>
    /// Less than or equal to operator
    /// Comparison is first x, then y, then z.
    /// </summary>
    public static bool operator <=(Point3D point1, Point3D point2)
    {
      return point1.CompareTo(point2) <= 0;
    }

    /// <summary>
    /// Greater than operator
    /// Comparison is first x, then y, then z.
    /// </summary>
    public static bool operator >(Point3D point1, Point3D point2)
    {
      if (point1.X > point2.X) return true;
      if (point1.X == point2.X)
      {
        if (point1.Y > point2.Y) return true;
        if (point1.Y == point2.Y && point1.Z > point2.Z) return true;
      }
      return false;
    }

    /// <summary>
    /// Greater than or equal to operator
    /// Comparison is first x, then y, then z.
    /// </summary>
    public static bool operator >=(Point3D point1, Point3D point2)
    {
      return point1.CompareTo(point2) >= 0;
    }

    public override int GetHashCode()
    {
      // XOR lets equal coordinates cancel, so (5, 5, 1) and (7, 7, 1) share a hash, as do
      // permutations such as (1, 2, 3) and (3, 2, 1).
      return m_x.GetHashCode() ^ m_y.GetHashCode() ^ m_z.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      return (obj is Point3D && this == (Point3D)obj);
    }

    #region ISerializable Members
    /// <summary>
    /// The formatter calls this, so every key read here must match a key written in GetObjectData.
    /// </summary>
    private Point3D(SerializationInfo info, StreamingContext context)
    {
      m_x = info.GetDouble("X");
      m_y = info.GetDouble("Y");
      m_z = info.GetDouble("Z");
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // These key names form the stored format, and Line3D writes its own keys rather than nesting
      // these.
      info.AddValue("X", m_x);
      info.AddValue("Y", m_y);
      info.AddValue("Z", m_z);
    }
    #endregion

    #region IComparable, IEquatable Members
    public bool Equals(Point3D other)
    {
      return this == other;
    }

    int IComparable.CompareTo(object obj)
    {
      if (obj is Point3D)
      {
        return CompareTo((Point3D)obj);
      }
      throw new ArgumentException("Input must be of type Point3D", "obj");
    }

    /// <summary>
    /// This returns only -1, 0 or +1, and a NaN coordinate is neither less nor greater, so that
    /// axis counts as equal.
    /// </summary>
    public int CompareTo(Point3D other)
    {
      // Two zeros are equal
      if (this.m_x < other.m_x) return -1;
      if (this.m_x > other.m_x) return +1;
      if (this.m_y < other.m_y) return -1;
      if (this.m_y > other.m_y) return +1;
      if (this.m_z < other.m_z) return -1;
      if (this.m_z > other.m_z) return +1;
      return 0;
    }
    #endregion

    /// <summary>
    /// Index 0, 1 or 2 maps to X, Y or Z, and any other index throws. The Line3D array constructor
    /// fills its points through this setter.
    /// </summary>
    public double this[int index]
    {
      get
      {
        if (index == 0)
        {
          return m_x;
        }
        else if (1 == index)
        {
          return m_y;
        }
        else if (2 == index)
        {
          return m_z;
        }
        throw new System.IndexOutOfRangeException();
      }
      set
      {
        if (index == 0)
        {
          m_x = value;
        }
        else if (1 == index)
        {
          m_y = value;
        }
        else if (2 == index)
        {
          m_z = value;
        }
        else
        {
          throw new System.IndexOutOfRangeException();
        }
      }
    }

    public double X
    {
      get { return m_x; }
      set { m_x = value; }
    }
    public double Y
    {
      get { return m_y; }
      set { m_y = value; }
    }
    public double Z
    {
      get { return m_z; }
      set { m_z = value; }
    }

  }
}
