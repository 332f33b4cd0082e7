// Stand-in for the host CAD program's API (Rhino.Geometry.Transform): a 4x4 matrix.
using System;

namespace Rhino.Geometry
{
  [Serializable]
  public struct Transform
  {
    public double M00, M01, M02, M03;
    public double M10, M11, M12, M13;
    public double M20, M21, M22, M23;
    public double M30, M31, M32, M33;

    public Transform(double diagonal) : this()
    {
      M00 = M11 = M22 = M33 = diagonal;
    }

    public static Transform Identity => new Transform(1.0);

    public static Transform ZeroTransformation => new Transform(0.0);

    public double this[int row, int column]
    {
      get
      {
        switch (row * 4 + column)
        {
          case 0: return M00; case 1: return M01; case 2: return M02; case 3: return M03;
          case 4: return M10; case 5: return M11; case 6: return M12; case 7: return M13;
          case 8: return M20; case 9: return M21; case 10: return M22; case 11: return M23;
          case 12: return M30; case 13: return M31; case 14: return M32; case 15: return M33;
        }
        throw new IndexOutOfRangeException();
      }
      set
      {
        switch (row * 4 + column)
        {
          case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
          case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
          case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
          case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; case 15: M33 = value; break;
          default: throw new IndexOutOfRangeException();
        }
      }
    }

    public bool IsIdentity => this == Identity;

    public bool IsValid
    {
      get
      {
        for (int i = 0; i < 16; i++)
          if (!RhinoMath.IsValidDouble(this[i / 4, i % 4]))
            return false;
        return true;
      }
    }

    public double Determinant
    {
      get
      {
        double d = 0;
        for (int c = 0; c < 4; c++)
          d += ((c % 2 == 0) ? 1 : -1) * this[0, c] * Minor(0, c);
        return d;
      }
    }

    double Minor(int row, int column)
    {
      double[] m = new double[9];
      int k = 0;
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          if (r != row && c != column)
            m[k++] = this[r, c];
      return m[0] * (m[4] * m[8] - m[5] * m[7]) - m[1] * (m[3] * m[8] - m[5] * m[6]) + m[2] * (m[3] * m[7] - m[4] * m[6]);
    }

    public bool TryGetInverse(out Transform inverse)
    {
      inverse = ZeroTransformation;
      double det = Determinant;
      if (Math.Abs(det) < 1e-300)
        return false;
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          inverse[c, r] = (((r + c) % 2 == 0) ? 1 : -1) * Minor(r, c) / det;
      return true;
    }

    public static Transform Translation(Vector3d motion)
    {
      Transform t = Identity;
      t.M03 = motion.X;
      t.M13 = motion.Y;
      t.M23 = motion.Z;
      return t;
    }

    public static Transform Translation(double dx, double dy, double dz)
    {
      return Translation(new Vector3d(dx, dy, dz));
    }

    public static Transform Scale(Point3d anchor, double scaleFactor)
    {
      return Scale(new Plane(anchor, Vector3d.XAxis, Vector3d.YAxis), scaleFactor, scaleFactor, scaleFactor);
    }

    public static Transform Scale(Plane plane, double x, double y, double z)
    {
      Transform toWorld = ChangeBasis(plane, Plane.WorldXY);
      Transform toPlane = ChangeBasis(Plane.WorldXY, plane);
      Transform s = Identity;
      s.M00 = x;
      s.M11 = y;
      s.M22 = z;
      return toWorld * s * toPlane;
    }

    public static Transform Rotation(double angleRadians, Vector3d axis, Point3d center)
    {
      axis.Unitize();
      double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians), t = 1 - c;
      double x = axis.X, y = axis.Y, z = axis.Z;
      Transform r = Identity;
      r.M00 = t * x * x + c; r.M01 = t * x * y - s * z; r.M02 = t * x * z + s * y;
      r.M10 = t * x * y + s * z; r.M11 = t * y * y + c; r.M12 = t * y * z - s * x;
      r.M20 = t * x * z - s * y; r.M21 = t * y * z + s * x; r.M22 = t * z * z + c;
      return Translation(new Vector3d(center)) * r * Translation(-new Vector3d(center));
    }

    // Maps coordinates in plane0 to coordinates in plane1.
    public static Transform ChangeBasis(Plane plane0, Plane plane1)
    {
      Transform from0 = Identity;
      from0.M00 = plane0.XAxis.X; from0.M01 = plane0.YAxis.X; from0.M02 = plane0.ZAxis.X; from0.M03 = plane0.Origin.X;
      from0.M10 = plane0.XAxis.Y; from0.M11 = plane0.YAxis.Y; from0.M12 = plane0.ZAxis.Y; from0.M13 = plane0.Origin.Y;
      from0.M20 = plane0.XAxis.Z; from0.M21 = plane0.YAxis.Z; from0.M22 = plane0.ZAxis.Z; from0.M23 = plane0.Origin.Z;
      Transform from1 = Identity;
      from1.M00 = plane1.XAxis.X; from1.M01 = plane1.YAxis.X; from1.M02 = plane1.ZAxis.X; from1.M03 = plane1.Origin.X;
      from1.M10 = plane1.XAxis.Y; from1.M11 = plane1.YAxis.Y; from1.M12 = plane1.ZAxis.Y; from1.M13 = plane1.Origin.Y;
      from1.M20 = plane1.XAxis.Z; from1.M21 = plane1.YAxis.Z; from1.M22 = plane1.ZAxis.Z; from1.M23 = plane1.Origin.Z;
      Transform to1;
      from1.TryGetInverse(out to1);
      return to1 * from0;
    }

    public static Transform Multiply(Transform a, Transform b)
    {
      return a * b;
    }

    public static Transform operator *(Transform a, Transform b)
    {
      Transform t = new Transform();
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          t[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
      return t;
    }

    public static Point3d operator *(Transform m, Point3d p)
    {
      double w = m.M30 * p.X + m.M31 * p.Y + m.M32 * p.Z + m.M33;
      if (w == 0)
        w = 1;
      return new Point3d(
        (m.M00 * p.X + m.M01 * p.Y + m.M02 * p.Z + m.M03) / w,
        (m.M10 * p.X + m.M11 * p.Y + m.M12 * p.Z + m.M13) / w,
        (m.M20 * p.X + m.M21 * p.Y + m.M22 * p.Z + m.M23) / w);
    }

    public static Vector3d operator *(Transform m, Vector3d v)
    {
      return new Vector3d(
        m.M00 * v.X + m.M01 * v.Y + m.M02 * v.Z,
        m.M10 * v.X + m.M11 * v.Y + m.M12 * v.Z,
        m.M20 * v.X + m.M21 * v.Y + m.M22 * v.Z);
    }

    public static bool operator ==(Transform a, Transform b)
    {
      for (int i = 0; i < 16; i++)
        if (a[i / 4, i % 4] != b[i / 4, i % 4])
          return false;
      return true;
    }

    public static bool operator !=(Transform a, Transform b) => !(a == b);

    public override bool Equals(object obj) => obj is Transform && this == (Transform)obj;
    public override int GetHashCode() => M00.GetHashCode() ^ M11.GetHashCode() ^ M22.GetHashCode() ^ M03.GetHashCode();
  }
}
