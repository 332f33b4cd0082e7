// Stand-in for the host CAD program's API (Rhino.Geometry.GeometryBase, Point, PointCloud, Light): the
// geometry that document objects hold, each with its own user data.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;

namespace Rhino.Geometry
{
  [Serializable]
  public abstract class GeometryBase : IDisposable
  {
    [NonSerialized]
    UserDataList m_user_data;

    [NonSerialized]
    UserStringList m_user_strings;

    public UserDataList UserData => m_user_data ?? (m_user_data = new UserDataList());

    internal UserStringList UserStrings => m_user_strings ?? (m_user_strings = new UserStringList());

    public bool SetUserString(string key, string value) => UserStrings.Set(key, value);

    public string GetUserString(string key) => UserStrings.Get(key);

    public abstract GeometryBase Duplicate();

    public abstract BoundingBox GetBoundingBox(bool accurate);

    // Moves the geometry; its user data is told so.
    public virtual bool Transform(Transform xform)
    {
      UserData.OnTransform(xform);
      return true;
    }

    internal void ResetUserData()
    {
      m_user_data = null;
      m_user_strings = null;
    }

    protected void CopyUserDataTo(GeometryBase copy)
    {
      UserData.CopyTo(copy.UserData);
      copy.m_user_strings = new UserStringList(UserStrings);
    }

    public void Dispose()
    {
      // Nothing is freed here, unlike the host, whose geometry holds native memory that disposing
      // releases.
      Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
  }

  [Serializable]
  public class Point : GeometryBase
  {
    public Point(Point3d location)
    {
      Location = location;
    }

    public Point3d Location { get; set; }

    public override GeometryBase Duplicate()
    {
      var copy = new Point(Location);
      CopyUserDataTo(copy);
      return copy;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      return new BoundingBox(Location, Location);
    }

    public override bool Transform(Transform xform)
    {
      Location = xform * Location;
      return base.Transform(xform);
    }
  }

  public class ClippingPlaneSurface : GeometryBase
  {
    public ClippingPlaneSurface(Plane plane)
    {
      Plane = plane;
    }

    public Plane Plane { get; set; }

    public bool TryGetPlane(out Plane plane)
    {
      plane = Plane;
      return Plane.IsValid;
    }

    public override GeometryBase Duplicate()
    {
      var copy = new ClippingPlaneSurface(Plane);
      CopyUserDataTo(copy);
      return copy;
    }

    /// <summary>
    /// The box is the plane's origin alone, unlike the host, where a clipping plane surface has
    /// extents and its box covers them.
    /// </summary>
    public override BoundingBox GetBoundingBox(bool accurate)
    {
      return new BoundingBox(Plane.Origin, Plane.Origin);
    }

    public override bool Transform(Transform xform)
    {
      Plane p = Plane;
      p.Transform(xform);
      Plane = p;
      return base.Transform(xform);
    }
  }

  [Serializable]
  public class PointCloud : GeometryBase
  {
    readonly List<Point3d> m_points = new List<Point3d>();

    public PointCloud()
    {
    }

    public PointCloud(IEnumerable<Point3d> points)
    {
      m_points.AddRange(points);
    }

    public int Count => m_points.Count;

    public void Add(Point3d point)
    {
      m_points.Add(point);
    }

    public Point3d[] GetPoints()
    {
      return m_points.ToArray();
    }

    public override GeometryBase Duplicate()
    {
      var copy = new PointCloud(m_points);
      CopyUserDataTo(copy);
      return copy;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      BoundingBox box = BoundingBox.Empty;
      foreach (var p in m_points)
        box.Union(p);
      return box;
    }

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < m_points.Count; i++)
        m_points[i] = xform * m_points[i];
      return base.Transform(xform);
    }
  }

  public enum LightStyle
  {
    CameraDirectional = 4,
    CameraPoint = 5,
    CameraSpot = 6,
    WorldDirectional = 7,
    WorldPoint = 8,
    WorldSpot = 9,
    WorldLinear = 11,
    WorldRectangular = 12
  }

  [Serializable]
  public class Light : GeometryBase
  {
    public Light()
    {
      Id = Guid.NewGuid();
      LightStyle = LightStyle.WorldPoint;
      IsEnabled = true;
      Diffuse = Color.White;
      Direction = new Vector3d(0, 0, -1);
      Length = new Vector3d(1, 0, 0);
      Width = new Vector3d(0, 1, 0);
      SpotAngleRadians = Math.PI / 4;
      Intensity = 1.0;
      Name = string.Empty;
    }

    public Guid Id { get; set; }
    public string Name { get; set; }
    public LightStyle LightStyle { get; set; }
    public bool IsEnabled { get; set; }
    public Color Diffuse { get; set; }
    public Point3d Location { get; set; }
    public Vector3d Direction { get; set; }
    public Vector3d Length { get; set; }
    public Vector3d Width { get; set; }
    public double SpotAngleRadians { get; set; }
    public double Intensity { get; set; }

    // A light's power: 1 intensity stands for 100 watts; one watt gives 683 lumens.
    public double PowerWatts
    {
      get { return Intensity * 100.0; }
      set { Intensity = value / 100.0; }
    }

    public double PowerLumens
    {
      get { return PowerWatts * 683.0; }
      set { PowerWatts = value / 683.0; }
    }

    public CoordinateSystem CoordinateSystem
    {
      get
      {
        switch (LightStyle)
        {
          case LightStyle.CameraDirectional:
          case LightStyle.CameraPoint:
          case LightStyle.CameraSpot:
            return CoordinateSystem.Camera;
        }
        return CoordinateSystem.World;
      }
    }

    public bool IsPointLight => LightStyle == LightStyle.CameraPoint || LightStyle == LightStyle.WorldPoint;
    public bool IsSpotLight => LightStyle == LightStyle.CameraSpot || LightStyle == LightStyle.WorldSpot;
    public bool IsDirectionalLight => LightStyle == LightStyle.CameraDirectional || LightStyle == LightStyle.WorldDirectional;
    public bool IsLinearLight => LightStyle == LightStyle.WorldLinear;
    public bool IsRectangularLight => LightStyle == LightStyle.WorldRectangular;
    // A direction square to the light's direction.
    public Vector3d PerpendicularDirection
    {
      get
      {
        Vector3d d = Direction;
        Vector3d p = Math.Abs(d.Z) < 0.9 * d.Length ? Vector3d.CrossProduct(Vector3d.ZAxis, d) : Vector3d.CrossProduct(Vector3d.XAxis, d);
        p.Unitize();
        return p;
      }
    }

    public override GeometryBase Duplicate()
    {
      var copy = (Light)MemberwiseClone();
      copy.ResetUserData();
      CopyUserDataTo(copy);
      return copy;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      BoundingBox box = new BoundingBox(Location, Location);
      if (IsLinearLight || IsRectangularLight)
      {
        box.Union(Location + Length);
        if (IsRectangularLight)
        {
          box.Union(Location + Width);
          box.Union(Location + Length + Width);
        }
      }
      return box;
    }

    public override bool Transform(Transform xform)
    {
      Location = xform * Location;
      Direction = xform * Direction;
      Length = xform * Length;
      Width = xform * Width;
      return base.Transform(xform);
    }
  }
}
