// Stand-in for the host's older .NET SDK: how its values stand for the host stand-in's (stubs/Rhino):
// conversions of points, transforms, meshes, colours, lights, materials and layers, and a host
// object's OnUserData among its host user data.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MIROZO.OpenNURBS;
using MIROZO.OpenNURBS.ValueTypes;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;
using Rhino.Render;

namespace MIROZO.Rhino
{
  internal static class HostLink
  {
    internal static Point3d ToHost(IOn3dPoint p)
    {
      return new Point3d(p.x, p.y, p.z);
    }

    internal static Vector3d ToHost(IOn3dVector v)
    {
      return new Vector3d(v.x, v.y, v.z);
    }

    internal static On3dPoint FromHost(Point3d p)
    {
      return new On3dPoint(p.X, p.Y, p.Z);
    }

    internal static On3dVector FromHost(Vector3d v)
    {
      return new On3dVector(v.X, v.Y, v.Z);
    }

    internal static Transform ToHost(IOnXform x)
    {
      Transform t = new Transform();
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          t[i, j] = x.get_m_xform(i, j);
      return t;
    }

    internal static OnXform FromHost(Transform t)
    {
      OnXform x = new OnXform();
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          x[i, j] = t[i, j];
      return x;
    }

    internal static Color ToHost(IOnColor c)
    {
      return (Color)c;
    }

    internal static OnColor FromHost(Color c)
    {
      return new OnColor(c);
    }

    /// <summary>A packed colour (as the SDK's uint colours are) as a host colour.</summary>
    internal static Color ToHost(uint color)
    {
      return (Color)new OnColor(color);
    }

    internal static Mesh ToHost(IOnMesh m)
    {
      Mesh mesh = new Mesh();
      for (int i = 0; i < m.m_V.Count(); i++)
        mesh.Vertices.Add(m.m_V[i].x, m.m_V[i].y, m.m_V[i].z);
      for (int i = 0; i < m.m_N.Count(); i++)
        mesh.Normals.Add(m.m_N[i].x, m.m_N[i].y, m.m_N[i].z);
      for (int i = 0; i < m.m_T.Count(); i++)
        mesh.TextureCoordinates.Add(m.m_T[i].x, m.m_T[i].y);
      for (int i = 0; i < m.m_F.Count(); i++)
      {
        int[] v = m.m_F[i].vi;
        mesh.Faces.AddFace(v[0], v[1], v[2], v[3]);
      }
      for (int i = 0; i < m.m_FN.Count(); i++)
        mesh.FaceNormals.AddFaceNormal(new Vector3f(m.m_FN[i].x, m.m_FN[i].y, m.m_FN[i].z));
      return mesh;
    }

    internal static OnMesh FromHost(Mesh mesh)
    {
      OnMesh m = new OnMesh();
      foreach (Point3f p in mesh.Vertices)
        m.m_V.Append(new On3fPoint(p.X, p.Y, p.Z));
      foreach (Vector3f n in mesh.Normals)
        m.m_N.Append(new On3fVector(n.X, n.Y, n.Z));
      foreach (Point2f t in mesh.TextureCoordinates)
        m.m_T.Append(t.X, t.Y);
      foreach (MeshFace f in mesh.Faces)
        m.m_F.AppendQuad(f.A, f.B, f.C, f.D);
      foreach (Vector3f n in mesh.FaceNormals)
        m.m_FN.Append(new On3fVector(n.X, n.Y, n.Z));
      return m;
    }

    internal static OnLight FromHost(global::Rhino.Geometry.Light light, int index)
    {
      OnLight l = new OnLight();
      switch (light.LightStyle)
      {
        case LightStyle.CameraDirectional:
        case LightStyle.WorldDirectional:
          l.m_style = IOnLight.Style.Directional;
          break;
        case LightStyle.CameraSpot:
        case LightStyle.WorldSpot:
          l.m_style = IOnLight.Style.Spot;
          break;
        case LightStyle.WorldLinear:
          l.m_style = IOnLight.Style.Linear;
          break;
        case LightStyle.WorldRectangular:
          l.m_style = IOnLight.Style.Rectangular;
          break;
        default:
          l.m_style = IOnLight.Style.Point;
          break;
      }
      l.m_coordinate_system = CoordinateSystem.Camera == light.CoordinateSystem ? IOn.coordinate_system.camera_cs : IOn.coordinate_system.world_cs;
      l.m_bOn = light.IsEnabled;
      l.m_name = light.Name ?? string.Empty;
      l.m_diffuse = FromHost(light.Diffuse);
      l.m_location = FromHost(light.Location);
      l.m_direction = FromHost(light.Direction);
      l.m_length = FromHost(light.Length);
      l.m_width = FromHost(light.Width);
      l.m_watts = light.PowerWatts;
      l.m_spot_angle = light.SpotAngleRadians;
      l.m_light_index = index;
      foreach (KeyValuePair<string, string> kv in light.UserStrings)
        l.m_user_strings.SetUserString(kv.Key, kv.Value);
      l.m_user_data = new HostUserDataStore(light.UserData);
      return l;
    }

    /// <summary>Writes the light's values onto the host light (which keeps its own id and user data).</summary>
    internal static void ToHost(IOnLight l, global::Rhino.Geometry.Light light)
    {
      bool camera = IOn.coordinate_system.camera_cs == l.m_coordinate_system;
      switch (l.m_style)
      {
        case IOnLight.Style.Directional:
          light.LightStyle = camera ? LightStyle.CameraDirectional : LightStyle.WorldDirectional;
          break;
        case IOnLight.Style.Spot:
          light.LightStyle = camera ? LightStyle.CameraSpot : LightStyle.WorldSpot;
          break;
        case IOnLight.Style.Linear:
          light.LightStyle = LightStyle.WorldLinear;
          break;
        case IOnLight.Style.Rectangular:
          light.LightStyle = LightStyle.WorldRectangular;
          break;
        default:
          light.LightStyle = camera ? LightStyle.CameraPoint : LightStyle.WorldPoint;
          break;
      }
      light.IsEnabled = l.m_bOn;
      light.Name = l.m_name;
      light.Diffuse = ToHost(l.m_diffuse);
      light.Location = ToHost(l.m_location);
      light.Direction = ToHost(l.m_direction);
      light.Length = ToHost(l.m_length);
      light.Width = ToHost(l.m_width);
      light.PowerWatts = l.m_watts;
      light.SpotAngleRadians = l.m_spot_angle;
      foreach (KeyValuePair<string, string> kv in l.m_user_strings.m_strings)
        light.SetUserString(kv.Key, kv.Value);
      if (!(l.m_user_data is HostUserDataStore))
        foreach (OnUserData ud in l.m_user_data.All())
          new HostUserDataStore(light.UserData).Attach(ud.Clone());
    }

    internal static void CopyFromHost(Material m, IOnMaterial mat)
    {
      mat.m_material_name = m.Name ?? string.Empty;
      mat.m_flamingo_library = m.FlamingoLibrary ?? string.Empty;
      mat.m_material_id = m.Id;
      mat.m_material_index = m.MaterialIndex;
      mat.m_plugin_id = m.RenderPlugInId;
      mat.m_diffuse = FromHost(m.DiffuseColor);
      mat.m_specular = FromHost(m.SpecularColor);
      mat.m_shine = m.Shine;
      mat.m_transparency = m.Transparency;
      Texture[] textures = { m.GetBitmapTexture(), m.GetBumpTexture(), m.GetTransparencyTexture() };
      IOnTexture.TYPE[] types = { IOnTexture.TYPE.bitmap_texture, IOnTexture.TYPE.bump_texture, IOnTexture.TYPE.transparency_texture };
      for (int i = 0; i < 3; i++)
        if (null != textures[i])
          mat.m_textures.Append(new OnTexture { m_type = types[i], m_filename = textures[i].FileName, m_bOn = textures[i].Enabled, m_mapping_channel_id = textures[i].MappingChannelId });
      foreach (KeyValuePair<string, string> kv in m.UserStrings)
        mat.m_user_strings.SetUserString(kv.Key, kv.Value);
    }

    internal static Material ToHost(IOnMaterial mat)
    {
      Material m = new Material();
      m.Name = mat.m_material_name;
      m.FlamingoLibrary = mat.m_flamingo_library;
      m.Id = mat.m_material_id;
      m.RenderPlugInId = mat.m_plugin_id;
      m.DiffuseColor = ToHost(mat.m_diffuse);
      m.SpecularColor = ToHost(mat.m_specular);
      m.Shine = mat.m_shine;
      m.Transparency = mat.m_transparency;
      for (int i = 0; i < mat.m_textures.Count(); i++)
      {
        OnTexture t = mat.m_textures[i];
        Texture texture = new Texture { FileName = t.m_filename, Enabled = t.m_bOn, MappingChannelId = t.m_mapping_channel_id };
        if (IOnTexture.TYPE.bump_texture == t.m_type)
          m.SetBumpTexture(texture);
        else if (IOnTexture.TYPE.transparency_texture == t.m_type)
          m.SetTransparencyTexture(texture);
        else
          m.SetBitmapTexture(texture);
      }
      foreach (KeyValuePair<string, string> kv in mat.m_user_strings.m_strings)
        m.SetUserString(kv.Key, kv.Value);
      return m;
    }

    internal static void CopyFromHost(Layer layer, IOnLayer l)
    {
      l.m_name = layer.Name ?? string.Empty;
      l.m_layer_id = layer.Id;
      l.m_layer_index = layer.Index;
      l.m_color = FromHost(layer.Color);
      l.m_bVisible = layer.IsVisible;
      l.m_material_index = layer.RenderMaterialIndex;
    }

    internal static void ToHost(IOnLayer l, Layer layer)
    {
      layer.Name = l.m_name;
      layer.Color = ToHost(l.m_color);
      layer.IsVisible = l.m_bVisible;
      layer.RenderMaterialIndex = l.m_material_index;
    }

    internal static OnTextureMapping FromHost(TextureMapping m)
    {
      OnTextureMapping map = new OnTextureMapping();
      map.m_mapping_id = m.Id;
      map.m_bCapped = m.Capped;
      map.m_Pxyz = FromHost(m.PrimativeTransform);
      switch (m.MappingType)
      {
        case global::Rhino.Render.TextureMappingType.PlaneMapping: map.m_type = IOnTextureMapping.TYPE.plane_mapping; break;
        case global::Rhino.Render.TextureMappingType.CylinderMapping: map.m_type = IOnTextureMapping.TYPE.cylinder_mapping; break;
        case global::Rhino.Render.TextureMappingType.SphereMapping: map.m_type = IOnTextureMapping.TYPE.sphere_mapping; break;
        case global::Rhino.Render.TextureMappingType.BoxMapping: map.m_type = IOnTextureMapping.TYPE.box_mapping; break;
        default: map.m_type = IOnTextureMapping.TYPE.srfp_mapping; break;
      }
      return map;
    }

    /// <summary>The host mapping of a plane, box, cylinder or sphere mapping (its frame and type).</summary>
    internal static TextureMapping ToHost(IOnTextureMapping map)
    {
      TextureMappingType type = IOnTextureMapping.TYPE.cylinder_mapping == map.m_type ? TextureMappingType.CylinderMapping :
        IOnTextureMapping.TYPE.sphere_mapping == map.m_type ? TextureMappingType.SphereMapping :
        IOnTextureMapping.TYPE.box_mapping == map.m_type ? TextureMappingType.BoxMapping : TextureMappingType.PlaneMapping;
      return TextureMapping.FromArchive(map.m_mapping_id, type, ToHost(map.m_Pxyz), map.m_bCapped);
    }

    internal static Plane ToHost(IOnPlane plane)
    {
      return new Plane(ToHost(plane.origin), ToHost(plane.xaxis), ToHost(plane.yaxis));
    }

    internal static Interval ToHost(OnInterval interval)
    {
      return new Interval(interval.m_t0, interval.m_t1);
    }

    internal static OnViewport FromHost(ViewportInfo info)
    {
      OnViewport vp = new OnViewport();
      vp.SetProjection(info.IsPerspectiveProjection ? IOn.view_projection.perspective_view : IOn.view_projection.parallel_view);
      vp.SetCamera(FromHost(info.CameraLocation), FromHost(info.CameraDirection), FromHost(info.CameraUp));
      double l, r, b, t, n, f;
      info.GetFrustum(out l, out r, out b, out t, out n, out f);
      vp.SetFrustum(l, r, b, t, n, f);
      Rectangle port = info.GetScreenPort();
      vp.SetScreenPort(port.Left, port.Right, port.Bottom, port.Top);
      vp.m_viewport_id = info.Id;
      return vp;
    }
  }

  /// <summary>The OnUserData of a host object, kept in its host user data.</summary>
  internal class HostUserDataStore : IUserDataStore
  {
    private readonly UserDataList m_list;

    internal HostUserDataStore(UserDataList list)
    {
      m_list = list;
    }

    public OnUserData Find(Guid id)
    {
      return All().FirstOrDefault(u => u.UserDataClassUuid() == id);
    }

    public bool Attach(OnUserData ud)
    {
      return null != ud && null == Find(ud.UserDataClassUuid()) && m_list.Add(ud);
    }

    public bool Detach(OnUserData ud)
    {
      return m_list.Remove(ud);
    }

    public IEnumerable<OnUserData> All()
    {
      return m_list.OfType<OnUserData>().ToArray();
    }
  }
}
