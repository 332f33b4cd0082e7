// Stand-in for the host's older .NET SDK: OnUtil, the constants and free functions of the geometry library
// (MIROZO.OpenNURBS), computed for real.
using System;

namespace MIROZO.OpenNURBS
{
  public static class OnUtil
  {
    public const double On_PI = Math.PI;
    public const double On_SQRT_EPSILON = 1.490116119384765625e-8;
    public const double On_ZERO_TOLERANCE = 2.3283064365386962890625e-10;
    /// <summary>The marker of a double that was never set.</summary>
    public const double On_UNSET_VALUE = -1.23432101234321e+308;
    /// <summary>The marker of a float that was never set.</summary>
    public const float On_UNSET_FLOAT = -1.234321e+38f;
    /// <summary>The marker of a colour that was never set (as its packed value).</summary>
    public const uint On_UNSET_COLOR = 0xFFFFFFFF;

    public static IOn3dPoint On_origin
    {
      get { return new On3dPoint(0.0, 0.0, 0.0); }
    }

    public static IOn3dVector On_xaxis
    {
      get { return new On3dVector(1.0, 0.0, 0.0); }
    }

    public static IOn3dVector On_yaxis
    {
      get { return new On3dVector(0.0, 1.0, 0.0); }
    }

    public static IOn3dVector On_zaxis
    {
      get { return new On3dVector(0.0, 0.0, 1.0); }
    }

    /// <summary>Rounds half away from zero.</summary>
    public static int ON_Round(double x)
    {
      return (int)Math.Round(x, MidpointRounding.AwayFromZero);
    }

    /// <summary>False for the unset marker, NaN and infinity.</summary>
    public static bool ON_IsValid(double x)
    {
      return x != On_UNSET_VALUE && x != -On_UNSET_VALUE && !double.IsNaN(x) && !double.IsInfinity(x);
    }

    public static double ON_DotProduct(IOn3dVector a, IOn3dVector b)
    {
      return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public static On3dVector ON_CrossProduct(IOn3dVector a, IOn3dVector b)
    {
      return new On3dVector(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    /// <summary>Meters in one unit of u.</summary>
    private static double Meters(IOn.unit_system u)
    {
      switch (u)
      {
        case IOn.unit_system.millimeters: return 0.001;
        case IOn.unit_system.centimeters: return 0.01;
        case IOn.unit_system.kilometers: return 1000.0;
        case IOn.unit_system.inches: return 0.0254;
        case IOn.unit_system.feet: return 0.3048;
        case IOn.unit_system.miles: return 1609.344;
        default: return 1.0;
      }
    }

    /// <summary>The factor that turns a length in units_from into units_to (1 when either is unset).</summary>
    public static double UnitScale(IOn.unit_system units_from, IOn.unit_system units_to)
    {
      if (IOn.unit_system.no_unit_system == units_from || IOn.unit_system.no_unit_system == units_to)
        return 1.0;
      return Meters(units_from) / Meters(units_to);
    }

    /// <summary>Where the infinite line meets the plane, as the line parameter; false when parallel.</summary>
    public static bool ON_Intersect(IOnLine line, IOnPlane plane, ref double line_parameter)
    {
      double d0 = plane.DistanceTo(line.from), d1 = plane.DistanceTo(line.to);
      if (Math.Abs(d0 - d1) <= On_ZERO_TOLERANCE)
        return false;
      line_parameter = d0 / (d0 - d1);
      return true;
    }

    public static void ON_FPU_BeforeSloppyCall()
    {
    }

    public static void ON_FPU_AfterSloppyCall()
    {
    }

    /// <summary>The brep of a surface of revolution (reusing brep when given); null for an invalid surface.</summary>
    public static OnBrep ON_BrepRevSurface(ref OnRevSurface surface, bool bCapStart, bool bCapEnd, OnBrep brep)
    {
      if (null == surface || !surface.IsValid())
        return null;
      if (null == brep)
        brep = new OnBrep();
      brep.m_mesh = surface.Tessellate();
      return brep;
    }

    public static OnBrep ON_BrepCylinder(OnCylinder cylinder, bool bCapBottom, bool bCapTop)
    {
      if (null == cylinder || !cylinder.IsValid())
        return null;
      return new OnBrep(Frustum(cylinder.CircleAt(cylinder.height[0]), cylinder.CircleAt(cylinder.height[1]), bCapBottom, bCapTop));
    }

    public static OnBrep ON_BrepCone(OnCone cone, bool bCapBottom)
    {
      if (null == cone || !cone.IsValid())
        return null;
      return new OnBrep(Frustum(cone.CircleAt(0.0), cone.CircleAt(cone.height), false, bCapBottom));
    }

    /// <summary>The mesh between two parallel circles (32 steps around), capped as asked.</summary>
    private static OnMesh Frustum(OnCircle c0, OnCircle c1, bool bCap0, bool bCap1)
    {
      OnMesh mesh = new OnMesh();
      const int steps = 32;
      for (int i = 0; i <= steps; i++)
      {
        double t = 2.0 * On_PI * i / steps;
        mesh.m_V.Append(c0.PointAt(t));
        mesh.m_V.Append(c1.PointAt(t));
      }
      for (int i = 0; i < steps; i++)
        mesh.m_F.AppendQuad(2 * i, 2 * i + 2, 2 * i + 3, 2 * i + 1);
      OnCircle[] caps = { c0, c1 };
      bool[] capped = { bCap0, bCap1 };
      for (int k = 0; k < 2; k++)
      {
        if (!capped[k] || caps[k].radius <= 0.0)
          continue;
        int center = mesh.VertexCount();
        mesh.m_V.Append(caps[k].Center());
        for (int i = 0; i < steps; i++)
          mesh.m_F.AppendTriangle(center, 2 * i + k, 2 * i + 2 + k);
      }
      mesh.ComputeVertexNormals();
      return mesh;
    }

    /// <summary>The point of triangle abc closest to p.</summary>
    internal static On3dPoint ClosestPointOnTriangle(IOn3dPoint p, On3dPoint a, On3dPoint b, On3dPoint c)
    {
      On3dVector ab = b - a, ac = c - a, ap = p - a;
      double d1 = ON_DotProduct(ab, ap), d2 = ON_DotProduct(ac, ap);
      if (d1 <= 0.0 && d2 <= 0.0)
        return a;
      On3dVector bp = p - b;
      double d3 = ON_DotProduct(ab, bp), d4 = ON_DotProduct(ac, bp);
      if (d3 >= 0.0 && d4 <= d3)
        return b;
      double vc = d1 * d4 - d3 * d2;
      if (vc <= 0.0 && d1 >= 0.0 && d3 <= 0.0)
        return a + ab * (d1 / (d1 - d3));
      On3dVector cp = p - c;
      double d5 = ON_DotProduct(ab, cp), d6 = ON_DotProduct(ac, cp);
      if (d6 >= 0.0 && d5 <= d6)
        return c;
      double vb = d5 * d2 - d1 * d6;
      if (vb <= 0.0 && d2 >= 0.0 && d6 <= 0.0)
        return a + ac * (d2 / (d2 - d6));
      double va = d3 * d6 - d5 * d4;
      if (va <= 0.0 && d4 - d3 >= 0.0 && d5 - d6 >= 0.0)
        return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
      double denom = 1.0 / (va + vb + vc);
      return a + ab * (vb * denom) + ac * (vc * denom);
    }
  }
}
