// Stand-in for the host's older .NET SDK: colours, lights, materials, textures and texture mappings of the
// geometry library (MIROZO.OpenNURBS); plain values, the mappings computed for real by the host stand-in's.
using System;
using System.Collections.Generic;
using System.Drawing;
using HostLink = MIROZO.Rhino.HostLink;
using HostMapping = Rhino.Render.TextureMapping;

namespace MIROZO.OpenNURBS
{
  /// <summary>A colour packed as 0xAABBGGRR (alpha 0 is opaque).</summary>
  public class IOnColor
  {
    protected uint m_color;

    public int Red()
    {
      return (int)(m_color & 0xFF);
    }

    public int Green()
    {
      return (int)((m_color >> 8) & 0xFF);
    }

    public int Blue()
    {
      return (int)((m_color >> 16) & 0xFF);
    }

    public int Alpha()
    {
      return (int)(m_color >> 24);
    }

    /// <summary>-1, 0 or 1 as the packed values compare.</summary>
    public int Compare(IOnColor other)
    {
      return m_color.CompareTo(other.m_color);
    }

    public static explicit operator uint(IOnColor c)
    {
      return c.m_color;
    }

    // Colours compare by value (006 compares a layer's or object's old and new colour with !=).
    public static bool operator ==(IOnColor a, IOnColor b)
    {
      return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.m_color == b.m_color);
    }

    public static bool operator !=(IOnColor a, IOnColor b)
    {
      return !(a == b);
    }

    public override bool Equals(object obj)
    {
      return obj is IOnColor c && c.m_color == m_color;
    }

    public override int GetHashCode()
    {
      return m_color.GetHashCode();
    }

    public static explicit operator Color(IOnColor c)
    {
      return Color.FromArgb(255 - c.Alpha(), c.Red(), c.Green(), c.Blue());
    }
  }

  public class OnColor : IOnColor
  {
    public OnColor()
    {
    }

    public OnColor(uint color)
    {
      m_color = color;
    }

    public OnColor(int red, int green, int blue)
    {
      SetRGB(red, green, blue);
    }

    public OnColor(IOnColor color)
    {
      m_color = (uint)color;
    }

    public OnColor(Color color)
    {
      SetRGBA(color.R, color.G, color.B, 255 - color.A);
    }

    public void SetRGB(int red, int green, int blue)
    {
      SetRGBA(red, green, blue, 0);
    }

    public void SetRGBA(int red, int green, int blue, int alpha)
    {
      m_color = (uint)(red & 0xFF) | (uint)(green & 0xFF) << 8 | (uint)(blue & 0xFF) << 16 | (uint)(alpha & 0xFF) << 24;
    }
  }

  /// <summary>Named strings kept on materials, lights and attributes.</summary>
  public class OnUserStrings
  {
    internal readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();

    internal void CopyFrom(OnUserStrings other)
    {
      m_strings.Clear();
      foreach (KeyValuePair<string, string> kv in other.m_strings)
        m_strings[kv.Key] = kv.Value;
    }

    public bool GetUserString(string key, ref string value)
    {
      string v;
      if (null == key || !m_strings.TryGetValue(key, out v))
        return false;
      value = v;
      return true;
    }

    /// <summary>Sets the string; null or empty removes it.</summary>
    public bool SetUserString(string key, string value)
    {
      if (null == key)
        return false;
      if (string.IsNullOrEmpty(value))
        m_strings.Remove(key);
      else
        m_strings[key] = value;
      return true;
    }
  }

  public class IOnLight : IOnGeometry
  {
    internal enum Style
    {
      Point,
      Directional,
      Spot,
      Linear,
      Rectangular
    }

    internal Style m_style = Style.Point;
    internal IOn.coordinate_system m_coordinate_system = IOn.coordinate_system.world_cs;
    public bool m_bOn = true;
    internal string m_name = string.Empty;
    internal OnColor m_diffuse = new OnColor(255, 255, 255);
    internal On3dPoint m_location = new On3dPoint();
    internal On3dVector m_direction = new On3dVector(0.0, 0.0, -1.0);
    internal On3dVector m_length = new On3dVector();
    internal On3dVector m_width = new On3dVector();
    internal double m_watts = 100.0;
    internal double m_spot_angle = Math.PI / 4.0;
    internal int m_light_index = -1;
    internal OnUserStrings m_user_strings = new OnUserStrings();

    /// <summary>Lumens per watt used to turn one into the other.</summary>
    internal const double LumensPerWatt = 683.0 * 0.0146;

    public bool IsPointLight()
    {
      return Style.Point == m_style;
    }

    public bool IsDirectionalLight()
    {
      return Style.Directional == m_style;
    }

    public bool IsSpotLight()
    {
      return Style.Spot == m_style;
    }

    public bool IsLinearLight()
    {
      return Style.Linear == m_style;
    }

    public bool IsRectangularLight()
    {
      return Style.Rectangular == m_style;
    }

    public IOn.coordinate_system CoordinateSystem()
    {
      return m_coordinate_system;
    }

    public string LightName()
    {
      return m_name;
    }

    public IOnColor Diffuse()
    {
      return m_diffuse;
    }

    public On3dPoint Location()
    {
      return new On3dPoint(m_location);
    }

    public On3dVector Direction()
    {
      return new On3dVector(m_direction);
    }

    /// <summary>A unit vector at right angles to the direction.</summary>
    public On3dVector PerpendicularDirection()
    {
      On3dVector v = new On3dVector();
      v.PerpendicularTo(m_direction);
      return v;
    }

    public On3dVector Length()
    {
      return new On3dVector(m_length);
    }

    public On3dVector Width()
    {
      return new On3dVector(m_width);
    }

    public double PowerWatts()
    {
      return m_watts;
    }

    public double SpotAngleRadians()
    {
      return m_spot_angle;
    }

    public int LightIndex()
    {
      return m_light_index;
    }

    public bool GetUserString(string key, ref string value)
    {
      return m_user_strings.GetUserString(key, ref value);
    }

    public override bool GetBoundingBox(ref OnBoundingBox bbox, bool bGrowBox = false)
    {
      OnBoundingBox box = new OnBoundingBox();
      box.Set(m_location, true);
      if (IsLinearLight() || IsRectangularLight())
        box.Set(m_location + m_length, true);
      if (IsRectangularLight())
      {
        box.Set(m_location + m_width, true);
        box.Set(m_location + m_length + m_width, true);
      }
      return Grow(ref bbox, bGrowBox, box);
    }
  }

  public class OnLight : IOnLight
  {
    public OnLight()
    {
    }

    public OnLight(IOnLight light)
    {
      m_style = light.m_style;
      m_coordinate_system = light.m_coordinate_system;
      m_bOn = light.m_bOn;
      m_name = light.m_name;
      m_diffuse = new OnColor(light.m_diffuse);
      m_location = new On3dPoint(light.m_location);
      m_direction = new On3dVector(light.m_direction);
      m_length = new On3dVector(light.m_length);
      m_width = new On3dVector(light.m_width);
      m_watts = light.m_watts;
      m_spot_angle = light.m_spot_angle;
      m_light_index = light.m_light_index;
      m_user_strings.CopyFrom(light.m_user_strings);
      light.CopyUserDataTo(this);
    }

    public bool Enable(bool bOn = true)
    {
      m_bOn = bOn;
      return true;
    }

    public void SetLightName(string name)
    {
      m_name = name ?? string.Empty;
    }

    public bool SetDiffuse(IOnColor color)
    {
      m_diffuse = new OnColor(color);
      return true;
    }

    public bool SetLocation(IOn3dPoint location)
    {
      m_location = new On3dPoint(location);
      return true;
    }

    public bool SetDirection(IOn3dVector direction)
    {
      m_direction = new On3dVector(direction);
      return true;
    }

    public void SetPowerWatts(double watts)
    {
      m_watts = watts;
    }

    public void SetPowerLumens(double lumens)
    {
      m_watts = lumens / LumensPerWatt;
    }

    public bool SetSpotAngleRadians(double angle)
    {
      m_spot_angle = angle;
      return true;
    }

    public bool SetUserString(string key, string value)
    {
      return m_user_strings.SetUserString(key, value);
    }

    public override bool Transform(IOnXform xform)
    {
      m_location = xform * m_location;
      m_direction = xform * (IOn3dVector)m_direction;
      m_length = xform * (IOn3dVector)m_length;
      m_width = xform * (IOn3dVector)m_width;
      return base.Transform(xform);
    }

    /// <summary>
    /// Dispose does nothing in this stub, unlike the SDK's, which frees the native light the object
    /// wraps.
    /// </summary>
    public void Dispose()
    {
    }
  }

  public class IOnTexture
  {
    public enum TYPE
    {
      bitmap_texture,
      bump_texture,
      transparency_texture
    }

    public TYPE m_type = TYPE.bitmap_texture;
    public bool m_bOn = true;
    public string m_filename = string.Empty;
    public double m_blend_constant_A = 1.0;
    public bool m_bApply_uvw;
    public OnXform m_uvw = new OnXform();
    public int m_mapping_channel_id = 1;
  }

  public class OnTexture : IOnTexture
  {
    public OnTexture()
    {
    }

    public OnTexture(IOnTexture texture)
    {
      m_type = texture.m_type;
      m_bOn = texture.m_bOn;
      m_filename = texture.m_filename;
      m_blend_constant_A = texture.m_blend_constant_A;
      m_bApply_uvw = texture.m_bApply_uvw;
      m_uvw = new OnXform(texture.m_uvw);
      m_mapping_channel_id = texture.m_mapping_channel_id;
    }
  }

  public class ArrayOnTexture : OnArray<OnTexture>
  {
    public void Append(IOnTexture texture)
    {
      m_a.Add(new OnTexture(texture));
    }
  }

  public class IOnMaterial : IOnObject
  {
    public string m_material_name = string.Empty;
    public Guid m_material_id;
    public int m_material_index = -1;
    public Guid m_plugin_id;
    public string m_flamingo_library = string.Empty;
    public OnColor m_diffuse = new OnColor(255, 255, 255);
    public OnColor m_specular = new OnColor(255, 255, 255);
    public double m_shine;
    public double m_transparency;
    public bool m_bEnableLighting = true;
    public ArrayOnTexture m_textures = new ArrayOnTexture();
    internal OnUserStrings m_user_strings = new OnUserStrings();

    public bool GetUserString(string key, ref string value)
    {
      return m_user_strings.GetUserString(key, ref value);
    }
  }

  public class OnMaterial : IOnMaterial, IDisposable
  {
    /// <summary>
    /// Dispose does nothing in this stub, unlike the SDK's, which frees the native material the
    /// object wraps.
    /// </summary>
    public void Dispose()
    {
    }

    public OnMaterial()
    {
    }

    public OnMaterial(IOnMaterial material)
    {
      m_material_name = material.m_material_name;
      m_material_id = material.m_material_id;
      m_material_index = material.m_material_index;
      m_plugin_id = material.m_plugin_id;
      m_flamingo_library = material.m_flamingo_library;
      m_diffuse = new OnColor(material.m_diffuse);
      m_specular = new OnColor(material.m_specular);
      m_shine = material.m_shine;
      m_transparency = material.m_transparency;
      m_bEnableLighting = material.m_bEnableLighting;
      for (int i = 0; i < material.m_textures.Count(); i++)
        m_textures.Append(material.m_textures[i]);
      m_user_strings.CopyFrom(material.m_user_strings);
      material.CopyUserDataTo(this);
    }

    public bool SetUserString(string key, string value)
    {
      return m_user_strings.SetUserString(key, value);
    }
  }

  public class IOnTextureMapping : IOnObject
  {
    public enum TYPE
    {
      no_mapping,
      srfp_mapping,
      plane_mapping,
      cylinder_mapping,
      sphere_mapping,
      box_mapping
    }

    public enum PROJECTION
    {
      clspt_projection
    }

    public enum TEXTURE_SPACE
    {
      single
    }

    public Guid m_mapping_id;
    public TYPE m_type = TYPE.no_mapping;
    public PROJECTION m_projection = PROJECTION.clspt_projection;
    public TEXTURE_SPACE m_texture_space = TEXTURE_SPACE.single;
    public bool m_bCapped;
    /// <summary>World to mapping space, as the host's mappings have it (the primitive spans -1..1 there).</summary>
    public OnXform m_Pxyz = new OnXform();
    public OnXform m_uvw = new OnXform();

    /// <summary>
    /// The texture coordinates of each vertex of mesh: surface parameter mapping takes the mesh's own
    /// coordinates; the others are the host's mapping of the vertex and its normal.
    /// </summary>
    public bool GetTextureCoordinates(IOnMesh mesh, ref ArrayOn2fPoint tcs)
    {
      if (null == mesh)
        return false;
      if (null == tcs)
        tcs = new ArrayOn2fPoint();
      tcs.Destroy();
      int n = mesh.VertexCount();
      for (int i = 0; i < n; i++)
      {
        double u = 0.0, v = 0.0;
        if (TYPE.srfp_mapping == m_type || TYPE.no_mapping == m_type)
        {
          if (i < mesh.m_T.Count())
          {
            u = mesh.m_T[i].x;
            v = mesh.m_T[i].y;
          }
        }
        else
        {
          On3dVector nrm = i < mesh.m_N.Count() ? new On3dVector(mesh.m_N[i].x, mesh.m_N[i].y, mesh.m_N[i].z) : new On3dVector(0.0, 0.0, 1.0);
          global::Rhino.Geometry.Point3d uvw = HostLink.ToHost(this).Evaluate(HostLink.ToHost(new On3dPoint(mesh.m_V[i])), HostLink.ToHost(nrm));
          u = uvw.X;
          v = uvw.Y;
        }
        On3dPoint t = m_uvw * new On3dPoint(u, v, 0.0);
        tcs.Append((float)t.x, (float)t.y);
      }
      return true;
    }
  }

  public class OnTextureMapping : IOnTextureMapping, IDisposable
  {
    public OnTextureMapping()
    {
    }

    public OnTextureMapping(IOnTextureMapping mapping)
    {
      m_mapping_id = mapping.m_mapping_id;
      m_type = mapping.m_type;
      m_projection = mapping.m_projection;
      m_texture_space = mapping.m_texture_space;
      m_bCapped = mapping.m_bCapped;
      m_Pxyz = new OnXform(mapping.m_Pxyz);
      m_uvw = new OnXform(mapping.m_uvw);
    }

    public bool SetSurfaceParameterMapping()
    {
      m_type = TYPE.srfp_mapping;
      m_Pxyz.Identity();
      m_uvw.Identity();
      return true;
    }

    public bool SetPlaneMapping(IOnPlane plane, OnInterval dx, OnInterval dy, OnInterval dz)
    {
      m_type = TYPE.plane_mapping;
      m_Pxyz = HostLink.FromHost(HostMapping.CreatePlaneMapping(HostLink.ToHost(plane), HostLink.ToHost(dx), HostLink.ToHost(dy), HostLink.ToHost(dz)).PrimativeTransform);
      return true;
    }

    public bool SetBoxMapping(IOnPlane plane, OnInterval dx, OnInterval dy, OnInterval dz, bool bCapped)
    {
      m_type = TYPE.box_mapping;
      m_bCapped = bCapped;
      m_Pxyz = HostLink.FromHost(HostMapping.CreateBoxMapping(HostLink.ToHost(plane), HostLink.ToHost(dx), HostLink.ToHost(dy), HostLink.ToHost(dz), bCapped).PrimativeTransform);
      return true;
    }

    /// <summary>
    /// Dispose does nothing in this stub, unlike the SDK's, which frees the native texture mapping
    /// the object wraps.
    /// </summary>
    public void Dispose()
    {
    }
  }

  /// <summary>An object's mapping channel: which texture mapping, with which object transform.</summary>
  public class IOnMappingChannel
  {
    public int m_mapping_channel_id = 1;
    public Guid m_mapping_id;
    public OnXform m_object_xform = new OnXform();
  }

  /// <summary>The mapping channels one renderer uses on an object.</summary>
  public class IOnMappingRef
  {
    public Guid m_plugin_id;
    public ArrayOnMappingChannel m_mapping_channels = new ArrayOnMappingChannel();

    public IOnMappingChannel MappingChannel(int mapping_channel_id)
    {
      for (int i = 0; i < m_mapping_channels.Count(); i++)
        if (m_mapping_channels[i].m_mapping_channel_id == mapping_channel_id)
          return m_mapping_channels[i];
      return null;
    }
  }

  public class ArrayOnMappingChannel : OnArray<IOnMappingChannel>
  {
  }

  public class ArrayOnMappingRef : OnArray<IOnMappingRef>
  {
  }

  public class IOnObjectRenderingAttributes
  {
    public ArrayOnMappingRef m_mappings = new ArrayOnMappingRef();

    public IOnMappingRef MappingRef(ref Guid plugin_id)
    {
      for (int i = 0; i < m_mappings.Count(); i++)
        if (m_mappings[i].m_plugin_id == plugin_id)
          return m_mappings[i];
      return null;
    }
  }
}
