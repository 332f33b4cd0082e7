// Stand-in for the host's older .NET SDK: the model's settings and table entries of the geometry library
// (MIROZO.OpenNURBS): viewports (cameras, computed for real), views, render settings, units, layers.
using System;

namespace MIROZO.OpenNURBS
{
  /// <summary>A camera: its frame, its frustum and the screen rectangle it fills.</summary>
  public class IOnViewport
  {
    internal bool m_perspective = true;
    internal On3dPoint m_camera = new On3dPoint(0.0, -10.0, 10.0);
    internal On3dVector m_camera_x = new On3dVector(1.0, 0.0, 0.0);
    internal On3dVector m_camera_y = new On3dVector(0.0, 1.0, 0.0);
    internal On3dVector m_camera_z = new On3dVector(0.0, 0.0, 1.0);
    internal double m_left = -0.5, m_right = 0.5, m_bottom = -0.5, m_top = 0.5, m_near = 1.0, m_far = 1000.0;
    internal int m_port_left, m_port_right = 640, m_port_top, m_port_bottom = 480;
    internal Guid m_viewport_id = Guid.NewGuid();

    public IOn.view_projection Projection()
    {
      return m_perspective ? IOn.view_projection.perspective_view : IOn.view_projection.parallel_view;
    }

    public Guid ViewportId()
    {
      return m_viewport_id;
    }

    public IOn3dPoint CameraLocation()
    {
      return m_camera;
    }

    /// <summary>Where the camera looks (minus its z axis).</summary>
    public On3dVector CameraDirection()
    {
      return -m_camera_z;
    }

    public On3dVector CameraX()
    {
      return new On3dVector(m_camera_x);
    }

    public On3dVector CameraY()
    {
      return new On3dVector(m_camera_y);
    }

    public On3dVector CameraZ()
    {
      return new On3dVector(m_camera_z);
    }

    public double FrustumNear()
    {
      return m_near;
    }

    public bool GetFrustum(ref double left, ref double right, ref double bottom, ref double top)
    {
      left = m_left;
      right = m_right;
      bottom = m_bottom;
      top = m_top;
      return true;
    }

    public bool GetScreenPort(ref int left, ref int right, ref int bottom, ref int top)
    {
      left = m_port_left;
      right = m_port_right;
      bottom = m_port_bottom;
      top = m_port_top;
      return true;
    }

    public bool GetScreenPort(ref int left, ref int right, ref int bottom, ref int top, ref int near, ref int far)
    {
      near = 0;
      far = 1;
      return GetScreenPort(ref left, ref right, ref bottom, ref top);
    }

    /// <summary>Half the diagonal, vertical and horizontal view angles (radians) of a perspective camera.</summary>
    public bool GetCameraAngle(ref double half_diagonal_angle, ref double half_vertical_angle, ref double half_horizontal_angle)
    {
      double w = 0.5 * Math.Abs(m_right - m_left), h = 0.5 * Math.Abs(m_top - m_bottom);
      half_horizontal_angle = Math.Atan(w / m_near);
      half_vertical_angle = Math.Atan(h / m_near);
      half_diagonal_angle = Math.Atan(Math.Sqrt(w * w + h * h) / m_near);
      return m_perspective;
    }

    private OnXform WorldToCamera()
    {
      OnXform x = new OnXform();
      for (int i = 0; i < 3; i++)
      {
        x[0, i] = m_camera_x[i];
        x[1, i] = m_camera_y[i];
        x[2, i] = m_camera_z[i];
      }
      for (int i = 0; i < 3; i++)
        x[i, 3] = -(x[i, 0] * m_camera.x + x[i, 1] * m_camera.y + x[i, 2] * m_camera.z);
      return x;
    }

    /// <summary>Camera coordinates to the clip cube -1..1 (z -1 at near).</summary>
    private OnXform CameraToClip()
    {
      OnXform x = new OnXform();
      x.Zero();
      double w = m_right - m_left, h = m_top - m_bottom, d = m_far - m_near;
      if (m_perspective)
      {
        x[0, 0] = 2.0 * m_near / w;
        x[0, 2] = (m_right + m_left) / w;
        x[1, 1] = 2.0 * m_near / h;
        x[1, 2] = (m_top + m_bottom) / h;
        x[2, 2] = -(m_far + m_near) / d;
        x[2, 3] = -2.0 * m_far * m_near / d;
        x[3, 2] = -1.0;
      }
      else
      {
        x[0, 0] = 2.0 / w;
        x[0, 3] = -(m_right + m_left) / w;
        x[1, 1] = 2.0 / h;
        x[1, 3] = -(m_top + m_bottom) / h;
        x[2, 2] = -2.0 / d;
        x[2, 3] = -(m_far + m_near) / d;
        x[3, 3] = 1.0;
      }
      return x;
    }

    /// <summary>The clip cube to pixels (y down from the port's top).</summary>
    private OnXform ClipToScreen()
    {
      OnXform x = new OnXform();
      x[0, 0] = 0.5 * (m_port_right - m_port_left);
      x[0, 3] = 0.5 * (m_port_right + m_port_left);
      x[1, 1] = -0.5 * (m_port_bottom - m_port_top);
      x[1, 3] = 0.5 * (m_port_bottom + m_port_top);
      return x;
    }

    private OnXform ToWorld(IOn.coordinate_system cs)
    {
      OnXform x = FromWorld(cs);
      x.Invert();
      return x;
    }

    private OnXform FromWorld(IOn.coordinate_system cs)
    {
      switch (cs)
      {
        case IOn.coordinate_system.camera_cs:
          return WorldToCamera();
        case IOn.coordinate_system.screen_cs:
          return ClipToScreen() * CameraToClip() * WorldToCamera();
        default:
          return new OnXform();
      }
    }

    /// <summary>The transform from one coordinate system to another.</summary>
    public bool GetXform(IOn.coordinate_system cs_from, IOn.coordinate_system cs_to, ref OnXform xform)
    {
      xform = FromWorld(cs_to) * ToWorld(cs_from);
      return xform.IsValid();
    }

    /// <summary>Pixels per world unit at the point.</summary>
    public bool GetWorldToScreenScale(IOn3dPoint point_in_frustum, ref double pixels_per_unit)
    {
      OnXform w2s = FromWorld(IOn.coordinate_system.screen_cs);
      On3dPoint a = w2s * point_in_frustum, b = w2s * (point_in_frustum + m_camera_x);
      pixels_per_unit = Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
      return pixels_per_unit > 0.0;
    }
  }

  public class OnViewport : IOnViewport
  {
    public OnViewport()
    {
    }

    public OnViewport(IOnViewport vp)
    {
      m_perspective = vp.m_perspective;
      m_camera = new On3dPoint(vp.m_camera);
      m_camera_x = new On3dVector(vp.m_camera_x);
      m_camera_y = new On3dVector(vp.m_camera_y);
      m_camera_z = new On3dVector(vp.m_camera_z);
      m_left = vp.m_left;
      m_right = vp.m_right;
      m_bottom = vp.m_bottom;
      m_top = vp.m_top;
      m_near = vp.m_near;
      m_far = vp.m_far;
      m_port_left = vp.m_port_left;
      m_port_right = vp.m_port_right;
      m_port_top = vp.m_port_top;
      m_port_bottom = vp.m_port_bottom;
      m_viewport_id = vp.m_viewport_id;
    }

    /// <summary>Sets the camera at location looking along direction, y toward up.</summary>
    public bool SetCamera(IOn3dPoint location, IOn3dVector direction, IOn3dVector up)
    {
      m_camera = new On3dPoint(location);
      m_camera_z = -direction;
      if (!m_camera_z.Unitize())
        return false;
      m_camera_x = OnUtil.ON_CrossProduct(up, m_camera_z);
      if (!m_camera_x.Unitize())
        m_camera_x.PerpendicularTo(m_camera_z);
      m_camera_y = OnUtil.ON_CrossProduct(m_camera_z, m_camera_x);
      return m_camera_y.Unitize();
    }

    public void SetProjection(IOn.view_projection projection)
    {
      m_perspective = IOn.view_projection.perspective_view == projection;
    }

    public bool SetFrustum(double left, double right, double bottom, double top, double near, double far)
    {
      // These values are stored even when the check below fails. The host's version leaves the
      // frustum unchanged on failure and also rejects right < left.
      m_left = left;
      m_right = right;
      m_bottom = bottom;
      m_top = top;
      m_near = near;
      m_far = far;
      return right != left && top != bottom && far > near;
    }

    public bool SetScreenPort(int left, int right, int bottom, int top)
    {
      m_port_left = left;
      m_port_right = right;
      m_port_bottom = bottom;
      m_port_top = top;
      return right != left && bottom != top;
    }
  }

  public class IOn3dmView
  {
    public OnViewport m_vp = new OnViewport();
    public string m_name = string.Empty;
    public OnPlane m_cplane = new OnPlane();
  }

  public class On3dmView : IOn3dmView
  {
    public On3dmView()
    {
    }

    public On3dmView(IOn3dmView view)
    {
      m_vp = new OnViewport(view.m_vp);
      m_name = view.m_name;
      m_cplane = new OnPlane(view.m_cplane);
    }
  }

  public class IOn3dmRenderSettings
  {
    public bool m_bCustomImageSize;
    public int m_image_width = 640;
    public int m_image_height = 480;
    public double m_image_dpi = 72.0;
    public bool m_bUseHiddenLights;
  }

  public class On3dmRenderSettings : IOn3dmRenderSettings
  {
    public On3dmRenderSettings()
    {
    }

    public On3dmRenderSettings(IOn3dmRenderSettings rs)
    {
      m_bCustomImageSize = rs.m_bCustomImageSize;
      m_image_width = rs.m_image_width;
      m_image_height = rs.m_image_height;
      m_image_dpi = rs.m_image_dpi;
      m_bUseHiddenLights = rs.m_bUseHiddenLights;
    }

    public bool Write(ref OnBinaryArchive archive)
    {
      // This writes only these five fields, while the host's render settings chunk holds many
      // more, so the two archives do not match.
      return archive.BeginWrite3dmChunk(0, 1, 0) && archive.WriteBool(m_bCustomImageSize) && archive.WriteInt(m_image_width) &&
        archive.WriteInt(m_image_height) && archive.WriteDouble(m_image_dpi) && archive.WriteBool(m_bUseHiddenLights) &&
        archive.EndWrite3dmChunk();
    }

    public bool Read(ref OnBinaryArchive archive)
    {
      int major = 0, minor = 0;
      if (!archive.BeginRead3dmChunk(0, ref major, ref minor))
        return false;
      bool rc = archive.ReadBool(ref m_bCustomImageSize) && archive.ReadInt(ref m_image_width) &&
        archive.ReadInt(ref m_image_height) && archive.ReadDouble(ref m_image_dpi) && archive.ReadBool(ref m_bUseHiddenLights);
      return archive.EndRead3dmChunk() && rc;
    }

    public void Dispose()
    {
    }
  }

  /// <summary>A unit system, usable where its enum value is.</summary>
  public class OnUnitSystem
  {
    public IOn.unit_system m_unit_system;

    public OnUnitSystem(IOn.unit_system unit_system)
    {
      m_unit_system = unit_system;
    }

    public static implicit operator IOn.unit_system(OnUnitSystem u)
    {
      return u.m_unit_system;
    }

    public static implicit operator OnUnitSystem(IOn.unit_system u)
    {
      return new OnUnitSystem(u);
    }
  }

  public class IOn3dmUnitsAndTolerances
  {
    public OnUnitSystem m_unit_system = IOn.unit_system.millimeters;
    public double m_absolute_tolerance = 0.001;
    public double m_angle_tolerance = Math.PI / 180.0;
    public double m_relative_tolerance = 0.01;
  }

  public class On3dmUnitsAndTolerances : IOn3dmUnitsAndTolerances
  {
    public On3dmUnitsAndTolerances()
    {
    }

    public On3dmUnitsAndTolerances(IOn3dmUnitsAndTolerances u)
    {
      m_unit_system = u.m_unit_system;
      m_absolute_tolerance = u.m_absolute_tolerance;
      m_angle_tolerance = u.m_angle_tolerance;
      m_relative_tolerance = u.m_relative_tolerance;
    }
  }

  public class IOnLayer : IOnObject
  {
    public string m_name = string.Empty;
    public Guid m_layer_id;
    public int m_layer_index = -1;
    internal OnColor m_color = new OnColor(0, 0, 0);
    internal bool m_bVisible = true;
    internal int m_material_index = -1;

    public int LayerIndex()
    {
      return m_layer_index;
    }

    public IOnColor Color()
    {
      return m_color;
    }

    public bool IsVisible()
    {
      return m_bVisible;
    }

    public int RenderMaterialIndex()
    {
      return m_material_index;
    }
  }

  public class OnLayer : IOnLayer
  {
    public OnLayer()
    {
    }

    public OnLayer(IOnLayer layer)
    {
      m_name = layer.m_name;
      m_layer_id = layer.m_layer_id;
      m_layer_index = layer.m_layer_index;
      m_color = new OnColor(layer.m_color);
      m_bVisible = layer.m_bVisible;
      m_material_index = layer.m_material_index;
      layer.CopyUserDataTo(this);
    }

    public void SetRenderMaterialIndex(int index)
    {
      m_material_index = index;
    }
  }

  /// <summary>Table entries the host's events hand to watchers that ignore them.</summary>
  public class IOnLinetype
  {
  }

  public class IOnGroup
  {
  }

  public class IOnFont
  {
  }

  public class IOnDimStyle
  {
  }

  public class IOnHatchPattern
  {
  }

  public class IOnInstanceDefinition
  {
    public Guid m_uuid;
  }
}
