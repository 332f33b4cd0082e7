// Stand-in for the host's older .NET SDK: planes, lines, circles, arcs, spheres, cones, cylinders and
// bounding boxes of the geometry library (MIROZO.OpenNURBS), computed for real.
using System;

namespace MIROZO.OpenNURBS
{
  public class IOnPlane
  {
    public On3dPoint origin = new On3dPoint();
    public On3dVector xaxis = new On3dVector(1.0, 0.0, 0.0);
    public On3dVector yaxis = new On3dVector(0.0, 1.0, 0.0);
    public On3dVector zaxis = new On3dVector(0.0, 0.0, 1.0);

    public IOn3dVector Normal()
    {
      return zaxis;
    }

    /// <summary>
    /// Only the origin and unit axis lengths are checked here; openNURBS also rejects axes that are
    /// not a perpendicular right-handed frame.
    /// </summary>
    public bool IsValid()
    {
      return origin.IsValid() && xaxis.IsUnitVector() && yaxis.IsUnitVector() && zaxis.IsUnitVector();
    }

    public On3dPoint PointAt(double s, double t)
    {
      return origin + xaxis * s + yaxis * t;
    }

    public On3dPoint PointAt(double s, double t, double c)
    {
      return origin + xaxis * s + yaxis * t + zaxis * c;
    }

    /// <summary>Signed distance from the plane along its normal.</summary>
    public double DistanceTo(IOn3dPoint point)
    {
      return OnUtil.ON_DotProduct(point - origin, zaxis);
    }

    public On3dPoint ClosestPointTo(IOn3dPoint point)
    {
      return point - zaxis * DistanceTo(point);
    }

    /// <summary>The plane coordinates s, t of the point's projection.</summary>
    public bool ClosestPointTo(IOn3dPoint point, ref double s, ref double t)
    {
      On3dVector v = point - origin;
      s = OnUtil.ON_DotProduct(v, xaxis);
      t = OnUtil.ON_DotProduct(v, yaxis);
      return true;
    }
  }

  public class OnPlane : IOnPlane
  {
    public OnPlane()
    {
    }

    public OnPlane(IOnPlane plane)
    {
      origin = new On3dPoint(plane.origin);
      xaxis = new On3dVector(plane.xaxis);
      yaxis = new On3dVector(plane.yaxis);
      zaxis = new On3dVector(plane.zaxis);
    }

    /// <summary>The plane through origin with this normal; its x axis is any unit vector at right angles.</summary>
    public OnPlane(IOn3dPoint origin_, IOn3dVector normal)
    {
      CreateFromNormal(origin_, normal);
    }

    /// <summary>The plane through origin spanned by x_dir and y_dir (y made perpendicular to x).</summary>
    public OnPlane(IOn3dPoint origin_, IOn3dVector x_dir, IOn3dVector y_dir)
    {
      CreateFromFrame(origin_, x_dir, y_dir);
    }

    public bool CreateFromNormal(IOn3dPoint origin_, IOn3dVector normal)
    {
      origin = new On3dPoint(origin_);
      zaxis = new On3dVector(normal);
      bool rc = zaxis.Unitize();
      xaxis.PerpendicularTo(zaxis);
      yaxis = OnUtil.ON_CrossProduct(zaxis, xaxis);
      yaxis.Unitize();
      return rc;
    }

    public bool CreateFromFrame(IOn3dPoint origin_, IOn3dVector x_dir, IOn3dVector y_dir)
    {
      origin = new On3dPoint(origin_);
      xaxis = new On3dVector(x_dir);
      bool rc = xaxis.Unitize();
      yaxis = new On3dVector(y_dir - xaxis * OnUtil.ON_DotProduct(y_dir, xaxis));
      rc = yaxis.Unitize() && rc;
      zaxis = OnUtil.ON_CrossProduct(xaxis, yaxis);
      zaxis.Unitize();
      return rc;
    }

    public void SetOrigin(IOn3dPoint p)
    {
      origin = new On3dPoint(p);
    }

    public bool Transform(IOnXform xform)
    {
      On3dPoint o = xform * origin;
      On3dVector x = xform * (IOn3dVector)xaxis, y = xform * (IOn3dVector)yaxis;
      return CreateFromFrame(o, x, y);
    }

    public bool Rotate(double angle, IOn3dVector axis)
    {
      return Rotate(angle, axis, origin);
    }

    public bool Rotate(double angle, IOn3dVector axis, IOn3dPoint center)
    {
      OnXform rot = new OnXform();
      rot.Rotation(angle, axis, center);
      return Transform(rot);
    }

    /// <summary>
    /// Does nothing in this stub; the SDK's Dispose releases the native plane.
    /// </summary>
    public void Dispose()
    {
    }
  }

  public class IOnLine
  {
    public On3dPoint from = new On3dPoint();
    public On3dPoint to = new On3dPoint();

    public On3dVector Direction()
    {
      return to - from;
    }

    public double Length()
    {
      return from.DistanceTo(to);
    }

    public On3dPoint PointAt(double t)
    {
      return from + (to - from) * t;
    }

    /// <summary>The parameter of the closest point on the infinite line (0 at from, 1 at to).</summary>
    public double ClosestParameter(IOn3dPoint point)
    {
      On3dVector d = to - from;
      double l = OnUtil.ON_DotProduct(d, d);
      return l <= 0.0 ? 0.0 : OnUtil.ON_DotProduct(point - from, d) / l;
    }

    /// <summary>The closest point of the segment.</summary>
    public On3dPoint ClosestPointTo(IOn3dPoint point)
    {
      return PointAt(Math.Max(0.0, Math.Min(1.0, ClosestParameter(point))));
    }

    public bool GetTightBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      OnBoundingBox box = new OnBoundingBox();
      box.Set(from, true);
      box.Set(to, true);
      return IOnGeometry.Grow(ref bbox, bGrowBox, box);
    }
  }

  public class OnLine : IOnLine
  {
    public OnLine()
    {
    }

    public OnLine(IOn3dPoint from_, IOn3dPoint to_)
    {
      from = new On3dPoint(from_);
      to = new On3dPoint(to_);
    }

    public bool Transform(IOnXform xform)
    {
      from = xform * from;
      to = xform * to;
      return true;
    }
  }

  public class IOnCircle
  {
    public OnPlane plane = new OnPlane();
    public double radius = 1.0;

    public IOn3dPoint Center()
    {
      return plane.origin;
    }

    public bool IsValid()
    {
      return radius > 0.0 && plane.IsValid();
    }

    public On3dPoint PointAt(double t)
    {
      return plane.PointAt(radius * Math.Cos(t), radius * Math.Sin(t));
    }

    /// <summary>The angle in [0, 2pi) of the point's projection.</summary>
    public double ClosestParameter(IOn3dPoint point)
    {
      double s = 0.0, t = 0.0;
      plane.ClosestPointTo(point, ref s, ref t);
      double a = Math.Atan2(t, s);
      return a < 0.0 ? a + 2.0 * OnUtil.On_PI : a;
    }

    /// <summary>The box of 64 points along the curve.</summary>
    public bool GetBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      OnInterval d = this is IOnArc ? ((IOnArc)this).Domain() : new OnInterval(0.0, 2.0 * Math.PI);
      OnBoundingBox box = new OnBoundingBox();
      for (int i = 0; i <= 64; i++)
        box.Set(PointAt(d.ParameterAt(i / 64.0)), true);
      return IOnGeometry.Grow(ref bbox, bGrowBox, box);
    }

    public bool GetTightBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      return GetBoundingBox(ref bbox, bGrowBox);
    }
  }

  public class OnCircle : IOnCircle
  {
    public OnCircle()
    {
    }

    public OnCircle(IOnPlane plane_, double radius_)
    {
      Create(plane_, radius_);
    }

    public OnCircle(IOnCircle circle)
    {
      Create(circle.plane, circle.radius);
    }

    public bool Create(IOnPlane plane_, double radius_)
    {
      plane = new OnPlane(plane_);
      radius = radius_;
      return IsValid();
    }
  }

  public class IOnArc : IOnCircle
  {
    protected OnInterval m_angle = new OnInterval(0.0, 2.0 * Math.PI);

    public OnInterval Domain()
    {
      return new OnInterval(m_angle.m_t0, m_angle.m_t1);
    }

    /// <summary>The closest point of the arc (its nearer end when the projection falls outside).</summary>
    public On3dPoint ClosestPointTo(IOn3dPoint point)
    {
      double a = ClosestParameter(point);
      double a0 = m_angle.Min(), a1 = m_angle.Max();
      while (a < a0)
        a += 2.0 * OnUtil.On_PI;
      if (a > a1)
        return PointAt(a0).DistanceTo(point) <= PointAt(a1).DistanceTo(point) ? PointAt(a0) : PointAt(a1);
      return PointAt(a);
    }
  }

  public class OnArc : IOnArc
  {
    public OnArc()
    {
    }

    public OnArc(IOnArc arc)
    {
      plane = new OnPlane(arc.plane);
      radius = arc.radius;
      m_angle = arc.Domain();
    }

    public OnArc(IOnPlane plane_, double radius_, double angle_radians)
    {
      Create(plane_, radius_, angle_radians);
    }

    public bool Create(IOnPlane plane_, double radius_, double angle_radians)
    {
      plane = new OnPlane(plane_);
      radius = radius_;
      m_angle = new OnInterval(0.0, angle_radians);
      return IsValid();
    }
  }

  public class IOnSphere
  {
    public OnPlane plane = new OnPlane();
    public double radius = 1.0;

    public IOn3dPoint Center()
    {
      return plane.origin;
    }

    public bool IsValid()
    {
      return radius > 0.0 && plane.IsValid();
    }

    /// <summary>The point at longitude and latitude (radians).</summary>
    public On3dPoint PointAt(double longitude, double latitude)
    {
      return plane.PointAt(radius * Math.Cos(latitude) * Math.Cos(longitude), radius * Math.Cos(latitude) * Math.Sin(longitude), radius * Math.Sin(latitude));
    }

    public On3dPoint ClosestPointTo(IOn3dPoint point)
    {
      On3dVector v = point - plane.origin;
      if (!v.Unitize())
        return PointAt(0.0, 0.0);
      return plane.origin + v * radius;
    }

    /// <summary>The longitude and latitude (radians) of the closest point.</summary>
    public bool ClosestPointTo(IOn3dPoint point, ref double longitude, ref double latitude)
    {
      On3dVector v = point - plane.origin;
      if (!v.Unitize())
        return false;
      double x = OnUtil.ON_DotProduct(v, plane.xaxis), y = OnUtil.ON_DotProduct(v, plane.yaxis), z = OnUtil.ON_DotProduct(v, plane.zaxis);
      longitude = Math.Atan2(y, x);
      latitude = Math.Asin(Math.Max(-1.0, Math.Min(1.0, z)));
      return true;
    }
  }

  public class OnSphere : IOnSphere
  {
    public OnSphere()
    {
    }

    public OnSphere(IOn3dPoint center, double radius_)
    {
      Create(center, radius_);
    }

    public OnSphere(IOnSphere sphere)
    {
      plane = new OnPlane(sphere.plane);
      radius = sphere.radius;
    }

    public bool Create(IOn3dPoint center, double radius_)
    {
      plane = new OnPlane();
      plane.SetOrigin(center);
      radius = radius_;
      return IsValid();
    }

    public bool Rotate(double angle, IOn3dVector axis)
    {
      return Rotate(angle, axis, plane.origin);
    }

    public bool Rotate(double angle, IOn3dVector axis, IOn3dPoint center)
    {
      return Rotate(Math.Sin(angle), Math.Cos(angle), axis, center);
    }

    public bool Rotate(double sin_angle, double cos_angle, IOn3dVector axis)
    {
      return Rotate(sin_angle, cos_angle, axis, plane.origin);
    }

    public bool Rotate(double sin_angle, double cos_angle, IOn3dVector axis, IOn3dPoint center)
    {
      OnXform rot = new OnXform();
      rot.Rotation(sin_angle, cos_angle, axis, center);
      return Transform(rot);
    }

    public void Dispose()
    {
    }

    public bool Transform(IOnXform xform)
    {
      On3dPoint p = xform * PointAt(0.0, 0.0);
      bool rc = plane.Transform(xform);
      radius = plane.origin.DistanceTo(p);
      return rc;
    }
  }

  /// <summary>A cone: apex at plane.origin, axis along plane.zaxis, base circle of radius at height.</summary>
  public class OnCone
  {
    public OnPlane plane = new OnPlane();
    public double height = 1.0;
    public double radius = 1.0;

    public OnCone()
    {
    }

    public OnCone(IOnPlane plane_, double height_, double radius_)
    {
      Create(plane_, height_, radius_);
    }

    public OnCone(OnCone cone)
    {
      Create(cone.plane, cone.height, cone.radius);
    }

    public bool Create(IOnPlane plane_, double height_, double radius_)
    {
      plane = new OnPlane(plane_);
      height = height_;
      radius = radius_;
      return IsValid();
    }

    public bool IsValid()
    {
      return 0.0 != height && 0.0 != radius && plane.IsValid();
    }

    public IOn3dPoint ApexPoint()
    {
      return plane.origin;
    }

    public On3dPoint BasePoint()
    {
      return plane.origin + plane.zaxis * height;
    }

    /// <summary>The circle cut at height h (radius grows linearly from the apex).</summary>
    public OnCircle CircleAt(double h)
    {
      OnPlane p = new OnPlane(plane);
      p.SetOrigin(plane.origin + plane.zaxis * h);
      return new OnCircle(p, 0.0 == height ? radius : radius * h / height);
    }

    public bool Transform(IOnXform xform)
    {
      On3dPoint b = xform * BasePoint(), r = xform * CircleAt(height).PointAt(0.0);
      bool rc = plane.Transform(xform);
      height = plane.origin.DistanceTo(b);
      radius = b.DistanceTo(r);
      return rc;
    }
  }

  /// <summary>A cylinder on circle, from height[0] to height[1] along the circle's normal.</summary>
  public class OnCylinder
  {
    public OnCircle circle = new OnCircle();
    public double[] height = new double[2];

    public OnCylinder(IOnCircle circle_, double height_)
    {
      Create(circle_, height_);
    }

    public bool Create(IOnCircle circle_, double height_)
    {
      circle = new OnCircle(circle_);
      height[0] = 0.0;
      height[1] = height_;
      return IsValid();
    }

    public bool IsValid()
    {
      return circle.IsValid() && height[0] != height[1];
    }

    public OnCircle CircleAt(double h)
    {
      OnPlane p = new OnPlane(circle.plane);
      p.SetOrigin(circle.plane.origin + circle.plane.zaxis * h);
      return new OnCircle(p, circle.radius);
    }
  }

  public class IOnBoundingBox
  {
    public On3dPoint m_min = new On3dPoint(1.0, 0.0, 0.0);
    public On3dPoint m_max = new On3dPoint(-1.0, 0.0, 0.0);

    /// <summary>The corner at the min (0) or max (1) side in each direction.</summary>
    public On3dPoint Corner(int x_index, int y_index, int z_index)
    {
      return new On3dPoint(0 == x_index ? m_min.x : m_max.x, 0 == y_index ? m_min.y : m_max.y, 0 == z_index ? m_min.z : m_max.z);
    }

    public bool IsValid()
    {
      return m_min.x <= m_max.x && m_min.y <= m_max.y && m_min.z <= m_max.z && m_min.IsValid() && m_max.IsValid();
    }

    public void Dispose()
    {
    }

    public void Destroy()
    {
      m_min = new On3dPoint(1.0, 0.0, 0.0);
      m_max = new On3dPoint(-1.0, 0.0, 0.0);
    }

    public On3dPoint Center()
    {
      return (m_min + m_max) * 0.5;
    }

    public On3dVector Diagonal()
    {
      return m_max - m_min;
    }

    public void Set(IOn3dPoint min, IOn3dPoint max)
    {
      m_min = new On3dPoint(min);
      m_max = new On3dPoint(max);
    }

    public void Set(IOn3dPoint point, bool bGrowBox)
    {
      if (!bGrowBox || !IsValid())
      {
        Set(point, point);
        return;
      }
      for (int i = 0; i < 3; i++)
      {
        m_min[i] = Math.Min(m_min[i], point[i]);
        m_max[i] = Math.Max(m_max[i], point[i]);
      }
    }

    public bool Union(IOnBoundingBox box)
    {
      if (null == box || !box.IsValid())
        return IsValid();
      if (!IsValid())
      {
        Set(box.m_min, box.m_max);
        return true;
      }
      Set(box.m_min, true);
      Set(box.m_max, true);
      return true;
    }
  }

  public class OnBoundingBox : IOnBoundingBox
  {
    public OnBoundingBox()
    {
    }

    public OnBoundingBox(IOn3dPoint min, IOn3dPoint max)
    {
      Set(min, max);
    }

    public OnBoundingBox(IOnBoundingBox box)
    {
      Set(box.m_min, box.m_max);
    }
  }
}
