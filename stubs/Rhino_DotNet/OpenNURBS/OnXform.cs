// Stand-in for the host's older .NET SDK: 4x4 transforms of the geometry library (MIROZO.OpenNURBS),
// computed for real (row-major, points are columns: p' = M p); products, inverses and plane scales by the
// host stand-in's transforms.
using System;
using MIROZO.OpenNURBS.ValueTypes;
using HostLink = MIROZO.Rhino.HostLink;
using Transform = Rhino.Geometry.Transform;

namespace MIROZO.OpenNURBS
{
  public class IOnXform
  {
    protected double[,] m = new double[4, 4];

    public double get_m_xform(int row, int column)
    {
      return m[row, column];
    }

    public bool IsValid()
    {
      foreach (double d in m)
        if (!OnUtil.ON_IsValid(d))
          return false;
      return true;
    }

    public bool IsIdentity()
    {
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          if (m[i, j] != (i == j ? 1.0 : 0.0))
            return false;
      return true;
    }

    /// <summary>M (x,y,z,w); a point (w = 1) comes back divided by its w.</summary>
    internal double[] Apply(double x, double y, double z, double w)
    {
      double[] r = new double[4];
      for (int i = 0; i < 4; i++)
        r[i] = m[i, 0] * x + m[i, 1] * y + m[i, 2] * z + m[i, 3] * w;
      if (0.0 != w && 0.0 != r[3] && 1.0 != r[3])
        for (int i = 0; i < 3; i++)
          r[i] /= r[3];
      return r;
    }

    public static On3dPoint operator *(IOnXform xform, IOn3dPoint p)
    {
      double[] r = xform.Apply(p.x, p.y, p.z, 1.0);
      return new On3dPoint(r[0], r[1], r[2]);
    }

    public static On3dVector operator *(IOnXform xform, IOn3dVector v)
    {
      double[] r = xform.Apply(v.x, v.y, v.z, 0.0);
      return new On3dVector(r[0], r[1], r[2]);
    }

    public static OnXform operator *(IOnXform a, IOnXform b)
    {
      return HostLink.FromHost(HostLink.ToHost(a) * HostLink.ToHost(b));
    }
  }

  public class OnXform : IOnXform, IDisposable
  {
    public OnXform()
    {
      Identity();
    }

    /// <summary>d on the diagonal (OnXform(1) is the identity).</summary>
    public OnXform(double d)
    {
      Diagonal(d);
    }

    public OnXform(IOnXform xform)
    {
      Set(xform);
    }

    public OnXform(Xform xform)
    {
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          m[i, j] = xform[i, j];
    }

    /// <summary>The 16 values row by row.</summary>
    public OnXform(double[] values)
    {
      for (int i = 0; i < 16; i++)
        m[i / 4, i % 4] = values[i];
    }

    public double this[int row, int column]
    {
      get { return m[row, column]; }
      set { m[row, column] = value; }
    }

    public void Set(IOnXform xform)
    {
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          m[i, j] = xform.get_m_xform(i, j);
    }

    public void Identity()
    {
      Diagonal(1.0);
    }

    public void Zero()
    {
      Array.Clear(m, 0, 16);
    }

    public void Diagonal(double d)
    {
      Zero();
      for (int i = 0; i < 4; i++)
        m[i, i] = d;
    }

    public void Scale(double x, double y, double z)
    {
      Identity();
      m[0, 0] = x;
      m[1, 1] = y;
      m[2, 2] = z;
    }

    /// <summary>Scales by x, y and z along the plane's axes, about its origin.</summary>
    public void Scale(IOnPlane plane, double x, double y, double z)
    {
      Set(HostLink.FromHost(Transform.Scale(HostLink.ToHost(plane), x, y, z)));
    }

    public void Translation(double x, double y, double z)
    {
      Identity();
      m[0, 3] = x;
      m[1, 3] = y;
      m[2, 3] = z;
    }

    public void Translation(IOn3dVector v)
    {
      Translation(v.x, v.y, v.z);
    }

    /// <summary>Rotation about axis through center (right hand rule).</summary>
    public void Rotation(double sin_angle, double cos_angle, IOn3dVector axis, IOn3dPoint center)
    {
      On3dVector a = new On3dVector(axis);
      Identity();
      if (!a.Unitize())
        return;
      double s = sin_angle, c = cos_angle, t = 1.0 - c;
      double x = a.x, y = a.y, z = a.z;
      m[0, 0] = t * x * x + c;
      m[0, 1] = t * x * y - s * z;
      m[0, 2] = t * x * z + s * y;
      m[1, 0] = t * x * y + s * z;
      m[1, 1] = t * y * y + c;
      m[1, 2] = t * y * z - s * x;
      m[2, 0] = t * x * z - s * y;
      m[2, 1] = t * y * z + s * x;
      m[2, 2] = t * z * z + c;
      for (int i = 0; i < 3; i++)
        m[i, 3] = center[i] - (m[i, 0] * center.x + m[i, 1] * center.y + m[i, 2] * center.z);
    }

    public void Rotation(double angle_radians, IOn3dVector axis, IOn3dPoint center)
    {
      Rotation(Math.Sin(angle_radians), Math.Cos(angle_radians), axis, center);
    }

    /// <summary>The rotation that takes v0 to v1 about center (both need not be unit).</summary>
    public bool Rotation(IOn3dVector v0, IOn3dVector v1, IOn3dPoint center)
    {
      On3dVector a = new On3dVector(v0), b = new On3dVector(v1);
      if (!a.Unitize() || !b.Unitize())
        return false;
      On3dVector axis = OnUtil.ON_CrossProduct(a, b);
      double s = axis.Length(), c = OnUtil.ON_DotProduct(a, b);
      if (s <= OnUtil.On_ZERO_TOLERANCE)
      {
        if (c > 0.0)
        {
          Identity();
          return true;
        }
        axis.PerpendicularTo(a);
        s = 0.0;
        c = -1.0;
      }
      Rotation(s, c, axis, center);
      return true;
    }

    public bool Invert()
    {
      Transform inverse;
      if (!HostLink.ToHost(this).TryGetInverse(out inverse))
        return false;
      Set(HostLink.FromHost(inverse));
      return true;
    }

    public void Dispose()
    {
    }
  }
}

namespace MIROZO.OpenNURBS.ValueTypes
{
  /// <summary>A 4x4 transform held by value, as user data receives it.</summary>
  public struct Xform
  {
    private double[] m_values;

    public Xform(IOnXform xform)
    {
      m_values = new double[16];
      for (int i = 0; i < 16; i++)
        m_values[i] = xform.get_m_xform(i / 4, i % 4);
    }

    public static Xform Identity
    {
      get { return new Xform(new OnXform()); }
    }

    public double this[int row, int column]
    {
      get { return null == m_values ? (row == column ? 1.0 : 0.0) : m_values[row * 4 + column]; }
    }

    public bool IsIdentity
    {
      get
      {
        for (int i = 0; i < 4; i++)
          for (int j = 0; j < 4; j++)
            if (this[i, j] != (i == j ? 1.0 : 0.0))
              return false;
        return true;
      }
    }
  }
}
