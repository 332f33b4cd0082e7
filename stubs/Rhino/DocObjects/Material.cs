// Stand-in for the host CAD program's API (Rhino.DocObjects materials, textures and layers;
// Rhino.Render texture mappings).
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using Rhino.Render;

namespace Rhino.DocObjects
{
  public enum TextureCombineMode
  {
    Blend = 1,
    Modulate = 2
  }

  public enum TextureUvwWrapping
  {
    Repeat = 0
  }

  public class Texture : IDisposable
  {
    public string FileName { get; set; } = string.Empty;
    public bool Enabled { get; set; } = true;
    public int MappingChannelId { get; set; } = 1;
    public TextureCombineMode TextureCombineMode { get; set; } = TextureCombineMode.Modulate;
    public bool ApplyUvwTransform { get; set; }
    public Transform UvwTransform { get; set; } = Transform.Identity;
    public TextureUvwWrapping WrapU { get; set; } = TextureUvwWrapping.Repeat;
    public TextureUvwWrapping WrapV { get; set; } = TextureUvwWrapping.Repeat;
    public TextureUvwWrapping WrapW { get; set; } = TextureUvwWrapping.Repeat;

    public Texture Duplicate()
    {
      return (Texture)MemberwiseClone();
    }

    public void Dispose()
    {
    }
  }

  public class Material : IDisposable
  {
    UserStringList m_user_strings = new UserStringList();
    Texture m_bitmap;
    Texture m_bump;
    Texture m_transparency;

    public Material()
    {
      Id = Guid.NewGuid();
    }

    public Material(Material other)
    {
      CopyFrom(other);
    }

    public static Material DefaultMaterial => new Material { Id = Guid.Empty, Name = "Default", MaterialIndex = -1 };

    public const double MaxShine = 255.0;

    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>The library path of a material of an older Flamingo plug-in; empty for others.</summary>
    public string FlamingoLibrary { get; set; } = string.Empty;
    public int MaterialIndex { get; internal set; } = -1;
    public bool IsDeleted { get; internal set; }
    public Guid RenderPlugInId { get; set; }
    public Color DiffuseColor { get; set; } = Color.FromArgb(255, 255, 255);
    public Color SpecularColor { get; set; } = Color.White;
    public Color ReflectionColor { get; set; } = Color.White;
    public Color TransparentColor { get; set; } = Color.White;
    public double Shine { get; set; }
    public double Transparency { get; set; }
    public double Reflectivity { get; set; }
    public double IndexOfRefraction { get; set; } = 1.0;
    public bool FresnelReflections { get; set; }

    internal void CopyFrom(Material other)
    {
      Id = other.Id;
      Name = other.Name;
      FlamingoLibrary = other.FlamingoLibrary;
      RenderPlugInId = other.RenderPlugInId;
      DiffuseColor = other.DiffuseColor;
      SpecularColor = other.SpecularColor;
      ReflectionColor = other.ReflectionColor;
      TransparentColor = other.TransparentColor;
      Shine = other.Shine;
      Transparency = other.Transparency;
      Reflectivity = other.Reflectivity;
      IndexOfRefraction = other.IndexOfRefraction;
      FresnelReflections = other.FresnelReflections;
      m_bitmap = other.m_bitmap?.Duplicate();
      m_bump = other.m_bump?.Duplicate();
      m_transparency = other.m_transparency?.Duplicate();
      m_user_strings = new UserStringList(other.m_user_strings);
    }

    public Texture GetBitmapTexture() => m_bitmap;
    public Texture GetBumpTexture() => m_bump;
    public Texture GetTransparencyTexture() => m_transparency;

    public bool SetBitmapTexture(Texture texture) { m_bitmap = texture; return true; }
    public bool SetBumpTexture(Texture texture) { m_bump = texture; return true; }
    public bool SetTransparencyTexture(Texture texture) { m_transparency = texture; return true; }

    public bool SetUserString(string key, string value) => m_user_strings.Set(key, value);

    public string GetUserString(string key) => m_user_strings.Get(key);

    internal IEnumerable<KeyValuePair<string, string>> UserStrings => m_user_strings;

    public bool CommitChanges()
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      return doc != null && MaterialIndex >= 0 && doc.Materials.Modify(this, MaterialIndex, false);
    }

    public void Dispose()
    {
    }
  }

  public class Layer
  {
    public Layer()
    {
      Id = Guid.NewGuid();
    }

    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public int Index { get; internal set; } = -1;
    public int LayerIndex => Index;
    public bool IsVisible { get; set; } = true;
    public bool IsDeleted { get; internal set; }
    public bool IsReference { get; internal set; }
    public Color Color { get; set; } = Color.Black;
    public int RenderMaterialIndex { get; set; } = -1;

    // The render material assigned to the layer, by its instance id.
    internal Guid RenderMaterialId { get; set; }

    public RenderMaterial RenderMaterial
    {
      get { return RenderMaterialId == Guid.Empty ? null : RenderContent.FromId(RhinoDoc.ActiveDoc, RenderMaterialId) as RenderMaterial; }
      set
      {
        RenderMaterialId = value?.Id ?? Guid.Empty;
        if (value != null && value.Document == null)
          RhinoDoc.ActiveDoc?.RenderMaterials.Add(value);
      }
    }

    public Layer Duplicate()
    {
      return (Layer)MemberwiseClone();
    }

    public bool CommitChanges()
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      return doc != null && Index >= 0 && doc.Layers.Modify(this, Index, false);
    }
  }
}

namespace Rhino.Render
{
  public class TextureMapping
  {
    TextureMapping(TextureMappingType type, Transform primitiveTransform, bool capped)
    {
      Id = Guid.NewGuid();
      MappingType = type;
      PrimativeTransform = primitiveTransform;
      Capped = capped;
    }

    internal static TextureMapping FromArchive(Guid id, TextureMappingType type, Transform primitiveTransform, bool capped)
    {
      return new TextureMapping(type, primitiveTransform, capped) { Id = id };
    }

    public Guid Id { get; set; }

    public TextureMappingType MappingType { get; }

    // From world coordinates into the mapping primitive's own (a unit box, plane, sphere or cylinder).
    public Transform PrimativeTransform { get; }

    public bool Capped { get; }

    static Transform ToUnit(Plane plane, Interval dx, Interval dy, Interval dz)
    {
      Transform toPlane = Transform.ChangeBasis(Plane.WorldXY, plane);
      Transform s = Transform.Identity;
      s.M00 = 2.0 / (dx.Length == 0 ? 1 : dx.Length);
      s.M11 = 2.0 / (dy.Length == 0 ? 1 : dy.Length);
      s.M22 = 2.0 / (dz.Length == 0 ? 1 : dz.Length);
      s.M03 = -1 - dx.T0 * s.M00;
      s.M13 = -1 - dy.T0 * s.M11;
      s.M23 = -1 - dz.T0 * s.M22;
      return s * toPlane;
    }

    public static TextureMapping CreatePlaneMapping(Plane plane, Interval dx, Interval dy, Interval dz)
    {
      return new TextureMapping(TextureMappingType.PlaneMapping, ToUnit(plane, dx, dy, dz), false);
    }

    public static TextureMapping CreateBoxMapping(Plane plane, Interval dx, Interval dy, Interval dz, bool capped)
    {
      return new TextureMapping(TextureMappingType.BoxMapping, ToUnit(plane, dx, dy, dz), capped);
    }

    public static TextureMapping CreateSphereMapping(Sphere sphere)
    {
      var r = new Interval(-sphere.Radius, sphere.Radius);
      return new TextureMapping(TextureMappingType.SphereMapping, ToUnit(sphere.EquatorialPlane, r, r, r), false);
    }

    public static TextureMapping CreateCylinderMapping(Cylinder cylinder, bool capped)
    {
      double radius = cylinder.BaseCircle.Radius;
      var r = new Interval(-radius, radius);
      return new TextureMapping(TextureMappingType.CylinderMapping, ToUnit(cylinder.BaseCircle.Plane, r, r, new Interval(cylinder.Height1, cylinder.Height2)), capped);
    }

    // The texture coordinates of a point with the given normal.
    internal Point3d Evaluate(Point3d point, Vector3d normal)
    {
      Point3d p = PrimativeTransform * point;
      switch (MappingType)
      {
        case TextureMappingType.SphereMapping:
        {
          double r = Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z);
          double u = Math.Atan2(p.Y, p.X) / (2 * Math.PI);
          double v = r > 0 ? Math.Asin(Math.Max(-1, Math.Min(1, p.Z / r))) / Math.PI + 0.5 : 0.5;
          return new Point3d(u < 0 ? u + 1 : u, v, r);
        }
        case TextureMappingType.CylinderMapping:
        {
          double u = Math.Atan2(p.Y, p.X) / (2 * Math.PI);
          return new Point3d(u < 0 ? u + 1 : u, (p.Z + 1) / 2, Math.Sqrt(p.X * p.X + p.Y * p.Y));
        }
        case TextureMappingType.BoxMapping:
        {
          Vector3d n = PrimativeTransform * normal;
          double ax = Math.Abs(n.X), ay = Math.Abs(n.Y), az = Math.Abs(n.Z);
          if (ax >= ay && ax >= az)
            return new Point3d((p.Y + 1) / 2, (p.Z + 1) / 2, (p.X + 1) / 2);
          if (ay >= az)
            return new Point3d((p.X + 1) / 2, (p.Z + 1) / 2, (p.Y + 1) / 2);
          return new Point3d((p.X + 1) / 2, (p.Y + 1) / 2, (p.Z + 1) / 2);
        }
        default:
          return new Point3d((p.X + 1) / 2, (p.Y + 1) / 2, (p.Z + 1) / 2);
      }
    }
  }

  public enum TextureMappingType
  {
    PlaneMapping = 2,
    CylinderMapping = 3,
    SphereMapping = 4,
    BoxMapping = 5
  }

  // Texture coordinates of a mesh for one mapping, as Mesh.SetCachedTextureCoordinates made them.
  public class CachedTextureCoordinates
  {
    readonly List<Point3d> m_coordinates;

    internal CachedTextureCoordinates(Guid mappingId, List<Point3d> coordinates)
    {
      MappingId = mappingId;
      m_coordinates = coordinates;
    }

    public Guid MappingId { get; }

    public bool TryGetAt(int index, out double u, out double v, out double w)
    {
      u = v = w = 0;
      if (index < 0 || index >= m_coordinates.Count)
        return false;
      u = m_coordinates[index].X;
      v = m_coordinates[index].Y;
      w = m_coordinates[index].Z;
      return true;
    }
  }
}
