// Stand-in for the host CAD program's API (Rhino.Geometry planes, intervals and simple shapes).
using System;

namespace Rhino.Geometry
{
  [Serializable]
  public struct Interval
  {
    public double T0;
    public double T1;

    public Interval(double t0, double t1)
    {
      T0 = t0;
      T1 = t1;
    }
    public double Length => T1 - T0;

    public double ParameterAt(double normalizedParameter)
    {
      return T0 + (T1 - T0) * normalizedParameter;
    }
  }

  [Serializable]
  public struct Plane
  {
    Point3d m_origin;
    Vector3d m_x;
    Vector3d m_y;
    Vector3d m_z;

    public Plane(Plane other)
    {
      this = other;
    }

    public Plane(Point3d origin, Vector3d normal)
    {
      m_origin = origin;
      m_z = normal;
      m_z.Unitize();
      Vector3d seed = Math.Abs(m_z.Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis;
      m_x = Vector3d.CrossProduct(seed, m_z);
      m_x.Unitize();
      m_y = Vector3d.CrossProduct(m_z, m_x);
    }

    public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
    {
      m_origin = origin;
      m_x = xDirection;
      m_x.Unitize();
      m_z = Vector3d.CrossProduct(xDirection, yDirection);
      m_z.Unitize();
      m_y = Vector3d.CrossProduct(m_z, m_x);
    }

    public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

    public Point3d Origin { get { return m_origin; } set { m_origin = value; } }
    public Vector3d XAxis { get { return m_x; } set { m_x = value; } }
    public Vector3d YAxis { get { return m_y; } set { m_y = value; } }
    public Vector3d ZAxis { get { return m_z; } set { m_z = value; } }
    public Vector3d Normal => m_z;

    public bool IsValid => m_origin.IsValid && m_z.Length > 0;

    public Point3d PointAt(double u, double v)
    {
      return m_origin + m_x * u + m_y * v;
    }

    public Point3d ClosestPoint(Point3d point)
    {
      Vector3d d = point - m_origin;
      return point - m_z * (d * m_z);
    }

    public bool Transform(Transform xform)
    {
      Point3d o = xform * m_origin;
      this = new Plane(o, xform * m_x, xform * m_y);
      return true;
    }
  }

  [Serializable]
  public struct Circle
  {
    public Circle(Plane plane, double radius)
    {
      Plane = plane;
      Radius = radius;
    }

    public static Circle Unset => new Circle(new Plane(Point3d.Unset, Vector3d.XAxis, Vector3d.YAxis), RhinoMath.UnsetValue);

    public Plane Plane { get; set; }
    public double Radius { get; set; }
    public Point3d Center => Plane.Origin;
    public Vector3d Normal => Plane.Normal;
    public bool IsValid => Radius > 0 && RhinoMath.IsValidDouble(Radius) && Plane.IsValid;

    /// <summary>
    /// The box spans only the four quadrant points on the plane axes. For a circle tilted against
    /// the world axes it is smaller than the circle, unlike Rhino, which returns the tight box.
    /// </summary>
    public BoundingBox BoundingBox
    {
      get
      {
        BoundingBox box = BoundingBox.Empty;
        for (int i = 0; i < 4; i++)
          box.Union(PointAt(i * Math.PI / 2));
        return box;
      }
    }

    public Point3d PointAt(double t)
    {
      return Plane.PointAt(Radius * Math.Cos(t), Radius * Math.Sin(t));
    }
  }

  [Serializable]
  public struct Sphere
  {
    public Sphere(Point3d center, double radius) : this(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), radius)
    {
    }

    public Sphere(Plane equatorialPlane, double radius)
    {
      EquatorialPlane = equatorialPlane;
      Radius = radius;
    }

    public Plane EquatorialPlane { get; set; }
    public double Radius { get; set; }
    public bool IsValid => Radius > 0 && RhinoMath.IsValidDouble(Radius) && EquatorialPlane.IsValid;
  }

  [Serializable]
  public struct Cylinder
  {
    public Cylinder(Circle baseCircle, double height)
    {
      BaseCircle = baseCircle;
      Height1 = 0;
      Height2 = height;
    }

    public Circle BaseCircle { get; set; }
    public double Height1 { get; set; }
    public double Height2 { get; set; }
    public bool IsValid => BaseCircle.IsValid && Height2 != Height1;
  }

  [Serializable]
  public struct Line
  {
    public Point3d From;
    public Point3d To;

    public Line(Point3d from, Point3d to)
    {
      From = from;
      To = to;
    }

    public Vector3d Direction => To - From;
    public BoundingBox BoundingBox => BoundingBox.Union(new BoundingBox(From, From), new BoundingBox(To, To));

    public Point3d PointAt(double t)
    {
      return From + Direction * t;
    }
  }

  [Serializable]
  public struct BoundingBox
  {
    public Point3d Min;
    public Point3d Max;

    public BoundingBox(Point3d min, Point3d max)
    {
      Min = min;
      Max = max;
    }

    public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));

    public bool IsValid => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;

    public Point3d Center => (Min + Max) * 0.5;

    public Vector3d Diagonal => Max - Min;

    public void Union(Point3d point)
    {
      if (!IsValid)
      {
        Min = Max = point;
        return;
      }
      Min = new Point3d(Math.Min(Min.X, point.X), Math.Min(Min.Y, point.Y), Math.Min(Min.Z, point.Z));
      Max = new Point3d(Math.Max(Max.X, point.X), Math.Max(Max.Y, point.Y), Math.Max(Max.Z, point.Z));
    }

    public void Union(BoundingBox other)
    {
      if (!other.IsValid)
        return;
      Union(other.Min);
      Union(other.Max);
    }

    public static BoundingBox Union(BoundingBox a, BoundingBox b)
    {
      a.Union(b);
      return a;
    }

    public Point3d[] GetCorners()
    {
      var corners = new Point3d[8];
      for (int i = 0; i < 8; i++)
        corners[i] = new Point3d((i & 1) == 0 ? Min.X : Max.X, (i & 2) == 0 ? Min.Y : Max.Y, (i & 4) == 0 ? Min.Z : Max.Z);
      return corners;
    }
  }

  public enum ComponentIndexType
  {
    InvalidType = 0
  }

  [Serializable]
  public struct ComponentIndex
  {
    public ComponentIndex(ComponentIndexType type, int index)
    {
      ComponentIndexType = type;
      Index = index;
    }

    public ComponentIndexType ComponentIndexType { get; }
    public int Index { get; }
  }
}

namespace Rhino.Geometry.Intersect
{
  public static class Intersection
  {
    public static bool LinePlane(Line line, Plane plane, out double lineParameter)
    {
      double denominator = line.Direction * plane.Normal;
      lineParameter = 0;
      if (Math.Abs(denominator) < 1e-12)
        return false;
      lineParameter = ((plane.Origin - line.From) * plane.Normal) / denominator;
      return true;
    }
  }
}
