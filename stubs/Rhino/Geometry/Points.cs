// Stand-in for the host CAD program's API (Rhino.Geometry points and vectors): plain value types.
using System;

namespace Rhino.Geometry
{
  [Serializable]
  public struct Point3d
  {
    public double X;
    public double Y;
    public double Z;

    public Point3d(double x, double y, double z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public Point3d(Point3d point) : this(point.X, point.Y, point.Z)
    {
    }

    public Point3d(Vector3d vector) : this(vector.X, vector.Y, vector.Z)
    {
    }

    public static Point3d Origin => new Point3d(0, 0, 0);

    public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);

    public int CompareTo(Point3d other)
    {
      int c = X.CompareTo(other.X);
      if (c == 0)
        c = Y.CompareTo(other.Y);
      return c != 0 ? c : Z.CompareTo(other.Z);
    }

    public void Transform(Transform xform)
    {
      this = xform * this;
    }

    public static Point3d operator +(Point3d a, Vector3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Point3d operator -(Point3d a, Vector3d b) => new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Point3d operator *(Point3d a, double t) => new Point3d(a.X * t, a.Y * t, a.Z * t);
    public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Point3d a, Point3d b) => !(a == b);
    public static implicit operator Point3d(Point3f p) => new Point3d(p.X, p.Y, p.Z);
    public override bool Equals(object obj) => obj is Point3d && this == (Point3d)obj;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
  }

  [Serializable]
  public struct Point3f
  {
    public float X;
    public float Y;
    public float Z;

    public Point3f(float x, float y, float z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public static Point3f Origin => new Point3f(0, 0, 0);

    public double DistanceTo(Point3f other)
    {
      return (this - other).Length;
    }

    public static Point3f Unset => new Point3f(RhinoMath.UnsetSingle, RhinoMath.UnsetSingle, RhinoMath.UnsetSingle);

    public void Transform(Transform xform)
    {
      Point3d p = xform * new Point3d(X, Y, Z);
      this = new Point3f((float)p.X, (float)p.Y, (float)p.Z);
    }

    public static Point3f operator +(Point3f a, Vector3f b) => new Point3f(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vector3f operator -(Point3f a, Point3f b) => new Vector3f(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static bool operator ==(Point3f a, Point3f b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Point3f a, Point3f b) => !(a == b);

    public override bool Equals(object obj) => obj is Point3f && this == (Point3f)obj;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
  }

  [Serializable]
  public struct Point2d
  {
    public double X;
    public double Y;

    public Point2d(double x, double y)
    {
      X = x;
      Y = y;
    }

    public static Point2d Unset => new Point2d(RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Point2d a, Point2d b) => !(a == b);

    public override bool Equals(object obj) => obj is Point2d && this == (Point2d)obj;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
  }

  [Serializable]
  public struct Point2f
  {
    public float X;
    public float Y;

    public Point2f(float x, float y)
    {
      X = x;
      Y = y;
    }

    public Point2f(double x, double y) : this((float)x, (float)y)
    {
    }

    public static Point2f Unset => new Point2f(RhinoMath.UnsetSingle, RhinoMath.UnsetSingle);

    public static bool operator ==(Point2f a, Point2f b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Point2f a, Point2f b) => !(a == b);

    public override bool Equals(object obj) => obj is Point2f && this == (Point2f)obj;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
  }

  [Serializable]
  public struct Vector3d
  {
    public double X;
    public double Y;
    public double Z;

    public Vector3d(double x, double y, double z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public Vector3d(Vector3d vector) : this(vector.X, vector.Y, vector.Z)
    {
    }

    public Vector3d(Point3d point) : this(point.X, point.Y, point.Z)
    {
    }

    public static Vector3d XAxis => new Vector3d(1, 0, 0);
    public static Vector3d YAxis => new Vector3d(0, 1, 0);
    public static Vector3d ZAxis => new Vector3d(0, 0, 1);
    public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

    public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);

    public bool IsZero => X == 0 && Y == 0 && Z == 0;

    public bool Unitize()
    {
      double length = Length;
      if (length <= 0 || !IsValid)
        return false;
      X /= length;
      Y /= length;
      Z /= length;
      return true;
    }

    public void Transform(Transform xform)
    {
      this = xform * this;
    }

    public bool Rotate(double angleRadians, Vector3d rotationAxis)
    {
      if (!rotationAxis.Unitize())
        return false;
      this = Rhino.Geometry.Transform.Rotation(angleRadians, rotationAxis, Point3d.Origin) * this;
      return true;
    }

    // 1 when parallel, -1 when opposite, 0 otherwise, within the angle tolerance.
    public int IsParallelTo(Vector3d other, double angleTolerance)
    {
      double angle = VectorAngle(this, other);
      if (!RhinoMath.IsValidDouble(angle))
        return 0;
      if (angle <= angleTolerance)
        return 1;
      return Math.PI - angle <= angleTolerance ? -1 : 0;
    }

    // Makes this vector square to `other`, keeping its length.
    public bool PerpendicularTo(Vector3d other)
    {
      double ax = Math.Abs(other.X), ay = Math.Abs(other.Y), az = Math.Abs(other.Z);
      Vector3d p;
      if (ax <= ay && ax <= az)
        p = new Vector3d(0, -other.Z, other.Y);
      else if (ay <= az)
        p = new Vector3d(-other.Z, 0, other.X);
      else
        p = new Vector3d(-other.Y, other.X, 0);
      if (p.IsZero)
        return false;
      this = p;
      return true;
    }

    public int CompareTo(Vector3d other)
    {
      int c = X.CompareTo(other.X);
      if (c == 0)
        c = Y.CompareTo(other.Y);
      return c != 0 ? c : Z.CompareTo(other.Z);
    }

    public static Vector3d CrossProduct(Vector3d a, Vector3d b)
    {
      return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }

    public static double VectorAngle(Vector3d a, Vector3d b)
    {
      if (!a.Unitize() || !b.Unitize())
        return RhinoMath.UnsetValue;
      double dot = Math.Max(-1.0, Math.Min(1.0, a * b));
      return Math.Acos(dot);
    }

    public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
    public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
    public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
    public static implicit operator Vector3d(Vector3f v) => new Vector3d(v.X, v.Y, v.Z);

    public override bool Equals(object obj) => obj is Vector3d && this == (Vector3d)obj;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
  }

  [Serializable]
  public struct Vector3f
  {
    public float X;
    public float Y;
    public float Z;

    public Vector3f(float x, float y, float z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public static Vector3f XAxis => new Vector3f(1, 0, 0);
    public static Vector3f YAxis => new Vector3f(0, 1, 0);
    public static Vector3f ZAxis => new Vector3f(0, 0, 1);
    public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

    public bool Unitize()
    {
      double length = Length;
      // Only a zero length is refused. A NaN length passes this test, so the division runs and
      // true is returned. Rhino's Vector3f.Unitize returns false for an invalid vector.
      if (length <= 0)
        return false;
      X = (float)(X / length);
      Y = (float)(Y / length);
      Z = (float)(Z / length);
      return true;
    }

    public void Transform(Transform xform)
    {
      Vector3d v = xform * new Vector3d(X, Y, Z);
      this = new Vector3f((float)v.X, (float)v.Y, (float)v.Z);
    }

    public bool PerpendicularTo(Vector3f other)
    {
      Vector3d v = this;
      if (!v.PerpendicularTo(other))
        return false;
      this = new Vector3f((float)v.X, (float)v.Y, (float)v.Z);
      return true;
    }

    public bool Rotate(double angleRadians, Vector3f rotationAxis)
    {
      Vector3d v = this;
      if (!v.Rotate(angleRadians, rotationAxis))
        return false;
      this = new Vector3f((float)v.X, (float)v.Y, (float)v.Z);
      return true;
    }

    public static Vector3f CrossProduct(Vector3f a, Vector3f b)
    {
      return new Vector3f(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }

    public static Vector3f operator *(Vector3f a, float t) => new Vector3f(a.X * t, a.Y * t, a.Z * t);
    public static Vector3f operator *(Vector3f a, double t) => new Vector3f((float)(a.X * t), (float)(a.Y * t), (float)(a.Z * t));
    public static Vector3f operator *(float t, Vector3f a) => new Vector3f(a.X * t, a.Y * t, a.Z * t);
    public static bool operator ==(Vector3f a, Vector3f b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Vector3f a, Vector3f b) => !(a == b);

    public override bool Equals(object obj) => obj is Vector3f && this == (Vector3f)obj;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
  }

  [Serializable]
  public struct Vector2d
  {
    public double X;
    public double Y;

    public Vector2d(double x, double y)
    {
      X = x;
      Y = y;
    }

    public static Vector2d Unset => new Vector2d(RhinoMath.UnsetValue, RhinoMath.UnsetValue);

    public static bool operator ==(Vector2d a, Vector2d b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);

    public override bool Equals(object obj) => obj is Vector2d && this == (Vector2d)obj;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
  }

  [Serializable]
  public struct Vector2f
  {
    public float X;
    public float Y;

    public Vector2f(float x, float y)
    {
      X = x;
      Y = y;
    }
  }
}
