// Stand-in for the host's older .NET SDK: points and vectors of the geometry library (MIROZO.OpenNURBS),
// computed for real. IOnX is the read access the SDK hands out, OnX the value the caller owns.
using System;

namespace MIROZO.OpenNURBS
{
  public class IOn2dPoint
  {
    public double x;
    public double y;

    public void Set(double x_, double y_)
    {
      x = x_;
      y = y_;
    }

    public static On2dVector operator -(IOn2dPoint a, IOn2dPoint b)
    {
      return new On2dVector(a.x - b.x, a.y - b.y);
    }

    public static On2dPoint operator +(IOn2dPoint a, IOn2dVector v)
    {
      return new On2dPoint(a.x + v.x, a.y + v.y);
    }

    public static On2dPoint operator -(IOn2dPoint a, IOn2dVector v)
    {
      return new On2dPoint(a.x - v.x, a.y - v.y);
    }
  }

  public class On2dPoint : IOn2dPoint
  {
    public On2dPoint()
    {
    }

    public On2dPoint(double x_, double y_)
    {
      Set(x_, y_);
    }

    /// <summary>The point's x and y; z is dropped.</summary>
    public static explicit operator On2dPoint(IOn3dPoint p)
    {
      return new On2dPoint(p.x, p.y);
    }
  }

  public class IOn2dVector
  {
    public double x;
    public double y;

    public double Length()
    {
      return Math.Sqrt(x * x + y * y);
    }

    public static On2dVector operator *(IOn2dVector v, double d)
    {
      return new On2dVector(v.x * d, v.y * d);
    }
  }

  public class On2dVector : IOn2dVector
  {
    public On2dVector()
    {
    }

    public On2dVector(double x_, double y_)
    {
      x = x_;
      y = y_;
    }

    public bool Unitize()
    {
      double d = Length();
      if (d <= 0.0)
        return false;
      x /= d;
      y /= d;
      return true;
    }

    /// <summary>Sets this to v turned a quarter turn counter-clockwise.</summary>
    public bool PerpendicularTo(IOn2dVector v)
    {
      double vx = v.x;
      x = -v.y;
      y = vx;
      return 0.0 != x || 0.0 != y;
    }
  }

  /// <summary>The coordinates IOn3dPoint and IOn3dVector share (the stand-in's common part of the two).</summary>
  public abstract class On3dCoordinates
  {
    private double m_x, m_y, m_z;

    /// <summary>The coordinates (properties: the host's other API reads them by reflection).</summary>
    public double x
    {
      get { return m_x; }
      set { m_x = value; }
    }

    public double y
    {
      get { return m_y; }
      set { m_y = value; }
    }

    public double z
    {
      get { return m_z; }
      set { m_z = value; }
    }

    /// <summary>Orders by x, then y, then z: -1, 0 or 1.</summary>
    public int CompareTo(On3dCoordinates other)
    {
      int c = x.CompareTo(other.x);
      if (0 == c)
        c = y.CompareTo(other.y);
      if (0 == c)
        c = z.CompareTo(other.z);
      return Math.Sign(c);
    }

    public double this[int i]
    {
      get { return 0 == i ? x : 1 == i ? y : z; }
      set { if (0 == i) x = value; else if (1 == i) y = value; else z = value; }
    }

    public void Set(double x_, double y_, double z_)
    {
      x = x_;
      y = y_;
      z = z_;
    }

    public override string ToString()
    {
      return string.Format("{0},{1},{2}", x, y, z);
    }
  }

  public class IOn3dPoint : On3dCoordinates
  {
    public bool IsValid()
    {
      return OnUtil.ON_IsValid(x) && OnUtil.ON_IsValid(y) && OnUtil.ON_IsValid(z);
    }

    public double DistanceTo(IOn3dPoint p)
    {
      double dx = p.x - x, dy = p.y - y, dz = p.z - z;
      return Math.Sqrt(dx * dx + dy * dy + dz * dz);
    }

    public void Set(IOn3dPoint p)
    {
      Set(p.x, p.y, p.z);
    }

    public void Transform(IOnXform xform)
    {
      double[] r = xform.Apply(x, y, z, 1.0);
      Set(r[0], r[1], r[2]);
    }

    public static On3dVector operator -(IOn3dPoint a, IOn3dPoint b)
    {
      return new On3dVector(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static On3dPoint operator +(IOn3dPoint a, IOn3dVector v)
    {
      return new On3dPoint(a.x + v.x, a.y + v.y, a.z + v.z);
    }

    public static On3dPoint operator -(IOn3dPoint a, IOn3dVector v)
    {
      return new On3dPoint(a.x - v.x, a.y - v.y, a.z - v.z);
    }

    public static On3dPoint operator +(IOn3dPoint a, IOn3dPoint b)
    {
      return new On3dPoint(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static On3dPoint operator *(IOn3dPoint a, double d)
    {
      return new On3dPoint(a.x * d, a.y * d, a.z * d);
    }
  }

  public class On3dPoint : IOn3dPoint
  {
    public On3dPoint()
    {
    }

    public On3dPoint(double x_, double y_, double z_)
    {
      Set(x_, y_, z_);
    }

    public On3dPoint(IOn3dPoint p)
    {
      Set(p);
    }

    public On3dPoint(IOn3dVector v)
    {
      Set(v.x, v.y, v.z);
    }

    public On3dPoint(On3fPoint p)
    {
      Set(p.x, p.y, p.z);
    }

    /// <summary>Disposes nothing: the value lives in managed memory (callers build it by reflection too).</summary>
    public void Dispose()
    {
    }
  }

  public class IOn3dVector : On3dCoordinates
  {
    public double Length()
    {
      return Math.Sqrt(x * x + y * y + z * z);
    }

    public bool IsUnitVector()
    {
      return Math.Abs(Length() - 1.0) <= OnUtil.On_SQRT_EPSILON;
    }

    public static On3dVector operator +(IOn3dVector a, IOn3dVector b)
    {
      return new On3dVector(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static On3dVector operator -(IOn3dVector a, IOn3dVector b)
    {
      return new On3dVector(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static On3dVector operator -(IOn3dVector a)
    {
      return new On3dVector(-a.x, -a.y, -a.z);
    }

    public static On3dVector operator *(IOn3dVector v, double d)
    {
      return new On3dVector(v.x * d, v.y * d, v.z * d);
    }

    /// <summary>The dot product.</summary>
    public static double operator *(IOn3dVector a, IOn3dVector b)
    {
      return OnUtil.ON_DotProduct(a, b);
    }
  }

  public class On3dVector : IOn3dVector
  {
    public On3dVector()
    {
    }

    public On3dVector(double x_, double y_, double z_)
    {
      Set(x_, y_, z_);
    }

    public On3dVector(IOn3dVector v)
    {
      Set(v.x, v.y, v.z);
    }

    public On3dVector(IOn3dPoint p)
    {
      Set(p.x, p.y, p.z);
    }

    public On3dVector(On3fVector v)
    {
      Set(v.x, v.y, v.z);
    }

    public bool Unitize()
    {
      double d = Length();
      if (d <= 0.0)
        return false;
      x /= d;
      y /= d;
      z /= d;
      return true;
    }

    public bool Rotate(double angle_radians, IOn3dVector axis)
    {
      return Rotate(Math.Sin(angle_radians), Math.Cos(angle_radians), axis);
    }

    public bool Rotate(double sin_angle, double cos_angle, IOn3dVector axis)
    {
      OnXform rot = new OnXform();
      rot.Rotation(sin_angle, cos_angle, axis, OnUtil.On_origin);
      Transform(rot);
      return true;
    }

    /// <summary>Vectors take only the linear part of the transform (no translation).</summary>
    public void Transform(IOnXform xform)
    {
      double[] r = xform.Apply(x, y, z, 0.0);
      Set(r[0], r[1], r[2]);
    }

    /// <summary>Sets this to a unit vector perpendicular to v.</summary>
    public bool PerpendicularTo(IOn3dVector v)
    {
      // Unlike this stub, the host's version does not unitize, so its result keeps a length set by
      // v. Here a true return always means length 1.
      double ax = Math.Abs(v.x), ay = Math.Abs(v.y), az = Math.Abs(v.z);
      if (ax <= ay && ax <= az)
        Set(0.0, -v.z, v.y);
      else if (ay <= az)
        Set(-v.z, 0.0, v.x);
      else
        Set(-v.y, v.x, 0.0);
      return Unitize();
    }

    public void Dispose()
    {
    }
  }

  public class On3fPoint
  {
    public float x;
    public float y;
    public float z;

    public On3fPoint()
    {
    }

    public On3fPoint(float x_, float y_, float z_)
    {
      Set(x_, y_, z_);
    }

    public On3fPoint(IOn3dPoint p)
    {
      Set((float)p.x, (float)p.y, (float)p.z);
    }

    public void Set(float x_, float y_, float z_)
    {
      x = x_;
      y = y_;
      z = z_;
    }

    public void Set(double x_, double y_, double z_)
    {
      Set((float)x_, (float)y_, (float)z_);
    }

    public double DistanceTo(On3fPoint p)
    {
      double dx = p.x - x, dy = p.y - y, dz = p.z - z;
      return Math.Sqrt(dx * dx + dy * dy + dz * dz);
    }

    public void Transform(IOnXform xform)
    {
      double[] r = xform.Apply(x, y, z, 1.0);
      Set(r[0], r[1], r[2]);
    }

    public static On3fVector operator -(On3fPoint a, On3fPoint b)
    {
      return new On3fVector(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static On3fPoint operator +(On3fPoint a, On3fVector v)
    {
      return new On3fPoint(a.x + v.x, a.y + v.y, a.z + v.z);
    }

    public void Dispose()
    {
    }
  }

  public class On3fVector
  {
    public float x;
    public float y;
    public float z;

    public On3fVector()
    {
    }

    public On3fVector(float x_, float y_, float z_)
    {
      Set(x_, y_, z_);
    }

    public On3fVector(IOn3dVector v)
    {
      Set((float)v.x, (float)v.y, (float)v.z);
    }

    public void Set(float x_, float y_, float z_)
    {
      x = x_;
      y = y_;
      z = z_;
    }

    public void Set(double x_, double y_, double z_)
    {
      Set((float)x_, (float)y_, (float)z_);
    }

    public double Length()
    {
      return Math.Sqrt(x * x + y * y + z * z);
    }

    public bool Unitize()
    {
      double d = Length();
      if (d <= 0.0)
        return false;
      Set(x / d, y / d, z / d);
      return true;
    }

    public void Transform(IOnXform xform)
    {
      double[] r = xform.Apply(x, y, z, 0.0);
      Set(r[0], r[1], r[2]);
    }

    /// <summary>Sets this to a unit vector perpendicular to v.</summary>
    public bool PerpendicularTo(On3fVector v)
    {
      // This inherits the unitizing above, which the host's single-precision version does not do.
      On3dVector d = new On3dVector();
      bool rc = d.PerpendicularTo(new On3dVector(v.x, v.y, v.z));
      Set(d.x, d.y, d.z);
      return rc;
    }
  }

  public class OnInterval
  {
    public double m_t0;
    public double m_t1;

    public OnInterval(double t0, double t1)
    {
      m_t0 = t0;
      m_t1 = t1;
    }

    public double Min()
    {
      return Math.Min(m_t0, m_t1);
    }

    public double Max()
    {
      return Math.Max(m_t0, m_t1);
    }

    public double Length()
    {
      return m_t1 - m_t0;
    }

    public double ParameterAt(double s)
    {
      return (1.0 - s) * m_t0 + s * m_t1;
    }
  }
}
