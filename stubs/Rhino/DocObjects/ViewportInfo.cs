// Stand-in for the host CAD program's API (Rhino.DocObjects.ViewportInfo): a camera with a frustum and
// a screen port.
using System;
using System.Drawing;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
  /// <summary>
  /// Only World and Camera exist in this stub; Rhino's enum also has Clip and Screen.
  /// </summary>
  public enum CoordinateSystem
  {
    World = 0,
    Camera = 1
  }

  [Serializable]
  public class ViewportInfo : IDisposable
  {
    double m_left = -1, m_right = 1, m_bottom = -0.75, m_top = 0.75, m_near = 1, m_far = 1000;

    public ViewportInfo()
    {
      Id = Guid.NewGuid();
      IsPerspectiveProjection = true;
      CameraLocation = new Point3d(0, -20, 10);
      SetCameraDirection(new Vector3d(0, 20, -10));
      ScreenPort = new Rectangle(0, 0, 640, 480);
      m_near = 0.1;
      SetLensHeight(50);
    }

    public ViewportInfo(ViewportInfo other)
    {
      CopyFrom(other);
    }

    public ViewportInfo(RhinoViewport viewport) : this(viewport.Info)
    {
    }

    internal void CopyFrom(ViewportInfo other)
    {
      Id = other.Id;
      IsPerspectiveProjection = other.IsPerspectiveProjection;
      CameraLocation = other.CameraLocation;
      CameraDirection = other.CameraDirection;
      CameraUp = other.CameraUp;
      ScreenPort = other.ScreenPort;
      TargetPoint = other.TargetPoint;
      other.GetFrustum(out m_left, out m_right, out m_bottom, out m_top, out m_near, out m_far);
    }

    public Guid Id { get; set; }

    public bool IsPerspectiveProjection { get; set; }

    public bool IsParallelProjection
    {
      get { return !IsPerspectiveProjection; }
      set { IsPerspectiveProjection = !value; }
    }

    public Point3d CameraLocation { get; set; }

    public Vector3d CameraDirection { get; private set; }

    public Vector3d CameraUp { get; private set; } = Vector3d.ZAxis;

    public Point3d TargetPoint { get; set; }

    public Rectangle ScreenPort { get; set; }

    public double FrustumNear => m_near;

    // Unit camera axes: X to the right, Y up, Z pointing back at the viewer.
    public Vector3d CameraZ
    {
      get
      {
        Vector3d z = -CameraDirection;
        z.Unitize();
        return z;
      }
    }

    public Vector3d CameraX
    {
      get
      {
        Vector3d x = Vector3d.CrossProduct(CameraUp, CameraZ);
        if (!x.Unitize())
          x = Vector3d.XAxis;
        return x;
      }
    }

    public Vector3d CameraY => Vector3d.CrossProduct(CameraZ, CameraX);

    // Half the diagonal field of view.
    public double CameraAngle
    {
      get
      {
        double halfDiagonal = Math.Sqrt(Math.Max(m_right * m_right, m_left * m_left) + Math.Max(m_top * m_top, m_bottom * m_bottom));
        return Math.Atan2(halfDiagonal, m_near);
      }
    }

    public bool SetCameraDirection(Vector3d direction)
    {
      if (direction.Length <= 0)
        return false;
      CameraDirection = direction;
      Vector3d up = Vector3d.ZAxis;
      if (Vector3d.CrossProduct(direction, up).Length < 1e-9)
        up = Vector3d.YAxis;
      CameraUp = up;
      TargetPoint = CameraLocation + direction;
      return true;
    }

    public bool SetCameraTarget(Point3d target)
    {
      TargetPoint = target;
      return SetCameraDirection(target - CameraLocation);
    }

    public bool SetCameraUp(Vector3d up)
    {
      CameraUp = up;
      return true;
    }

    public Rectangle GetScreenPort()
    {
      return ScreenPort;
    }

    public bool SetScreenPort(Rectangle port)
    {
      ScreenPort = port;
      return true;
    }

    public bool GetFrustum(out double left, out double right, out double bottom, out double top, out double nearDistance, out double farDistance)
    {
      left = m_left;
      right = m_right;
      bottom = m_bottom;
      top = m_top;
      nearDistance = m_near;
      farDistance = m_far;
      return true;
    }

    public bool SetFrustum(double left, double right, double bottom, double top, double nearDistance, double farDistance)
    {
      if (left == right || bottom == top || nearDistance <= 0 || farDistance <= nearDistance)
        return false;
      m_left = left;
      m_right = right;
      m_bottom = bottom;
      m_top = top;
      m_near = nearDistance;
      m_far = farDistance;
      return true;
    }

    // A 35mm-equivalent lens: 24mm film height.
    public void SetLensHeight(double lensLength)
    {
      double halfHeight = 12.0 * m_near / lensLength;
      double aspect = ScreenPort.Height > 0 ? ScreenPort.Width / (double)ScreenPort.Height : 4.0 / 3.0;
      SetFrustum(-halfHeight * aspect, halfHeight * aspect, -halfHeight, halfHeight, m_near, m_far);
    }

    public bool GetCameraAngles(out double halfDiagonalAngle, out double halfVerticalAngle, out double halfHorizontalAngle)
    {
      halfDiagonalAngle = CameraAngle;
      halfVerticalAngle = Math.Atan2(Math.Max(Math.Abs(m_top), Math.Abs(m_bottom)), m_near);
      halfHorizontalAngle = Math.Atan2(Math.Max(Math.Abs(m_right), Math.Abs(m_left)), m_near);
      return IsPerspectiveProjection;
    }

    public Transform GetXform(CoordinateSystem sourceSystem, CoordinateSystem destinationSystem)
    {
      if (sourceSystem == destinationSystem)
        return Transform.Identity;
      var camera = new Plane(CameraLocation, CameraX, CameraY);
      if (sourceSystem == CoordinateSystem.Camera && destinationSystem == CoordinateSystem.World)
        return Transform.ChangeBasis(camera, Plane.WorldXY);
      if (sourceSystem == CoordinateSystem.World && destinationSystem == CoordinateSystem.Camera)
        return Transform.ChangeBasis(Plane.WorldXY, camera);
      return Transform.Identity;
    }

    /// <summary>
    /// Nothing is freed in this stub; in Rhino, Dispose releases the native viewport the object
    /// wraps.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
