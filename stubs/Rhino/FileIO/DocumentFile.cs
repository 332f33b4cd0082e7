// Stand-in for the host CAD program's API (the host's document file): the document's settings, layers,
// materials, render content, objects with their attributes, user data, decals and texture mappings,
// named views and embedded images, and then each loaded plug-in's own document data, written and read
// by the plug-in through the archive.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.Render;

namespace Rhino.FileIO
{
  static class DocumentFile
  {
    const string Signature = "HostStandIn document";
    const int FileVersion = 1;

    enum Kind : byte
    {
      Mesh = 1,
      Point = 2,
      PointCloud = 3,
      Light = 4
    }

    public static bool IsDocumentFile(string path)
    {
      try
      {
        using (var r = new BinaryReader(File.OpenRead(path)))
          return r.ReadString() == Signature && r.ReadInt32() == FileVersion;
      }
      catch (Exception e) when (e is IOException || e is FormatException)
      {
        return false;
      }
    }

    public static void Write(RhinoDoc doc, string path, FileWriteOptions options)
    {
      using (var stream = File.Create(path))
      using (var w = new BinaryWriter(stream))
      {
        w.Write(Signature);
        w.Write(FileVersion);
        w.Write((int)doc.ModelUnitSystem);
        doc.RenderSettings.WriteTo(w);
        WriteGroundPlane(w, doc.GroundPlane);
        WriteSun(w, doc.Lights.Sun);

        w.Write(doc.Layers.Count);
        foreach (Layer layer in doc.Layers)
        {
          w.Write(layer.Id.ToByteArray());
          w.Write(layer.Name ?? string.Empty);
          w.Write(layer.IsVisible);
          w.Write(layer.Color.ToArgb());
          w.Write(layer.RenderMaterialIndex);
          w.Write(layer.RenderMaterialId.ToByteArray());
        }
        w.Write(doc.Layers.CurrentLayerIndex);

        w.Write(doc.Materials.Count);
        foreach (Material material in doc.Materials)
          WriteMaterial(w, material);

        var contents = doc.AllRenderContents().ToList();
        w.Write(contents.Count);
        foreach (RenderContent content in contents)
          RenderContentArchive.WriteContent(w, content);
        foreach (Guid id in doc.CurrentEnvironment.Ids)
          w.Write(id.ToByteArray());

        var objects = doc.Objects.All.Where(o => !o.IsDeleted && KindOf(o) != 0 && (!options.WriteSelectedObjectsOnly || o.IsSelected(false) > 0)).ToList();
        w.Write(objects.Count);
        foreach (RhinoObject obj in objects)
          WriteObject(w, obj);

        var views = doc.NamedViews.ToList();
        w.Write(views.Count);
        foreach (ViewInfo view in views)
        {
          w.Write(view.Name);
          WriteViewport(w, view.Viewport);
        }
        w.Write(doc.Views.Count);
        foreach (var view in doc.Views)
        {
          w.Write(view.MainViewport.Name);
          WriteViewport(w, new ViewportInfo(view.MainViewport));
        }

        var bitmaps = doc.Bitmaps.ToList();
        w.Write(bitmaps.Count);
        foreach (BitmapEntry entry in bitmaps)
        {
          w.Write(entry.FileName);
          w.Write(entry.Data.Length);
          w.Write(entry.Data);
        }

        var plugins = PlugIn.LoadedPlugIns.Where(p => p.CallShouldCallWriteDocument(options)).ToList();
        w.Write(plugins.Count);
        foreach (PlugIn plugin in plugins)
        {
          var data = new MemoryStream();
          plugin.CallWriteDocument(doc, new BinaryArchiveWriter(data), options);
          w.Write(plugin.Id.ToByteArray());
          w.Write((int)data.Length);
          w.Write(data.ToArray());
        }
      }
    }

    public static void Read(RhinoDoc doc, string path)
    {
      using (var stream = File.OpenRead(path))
      using (var r = new BinaryReader(stream))
      {
        if (r.ReadString() != Signature || r.ReadInt32() != FileVersion)
          throw new BinaryArchiveException(path + " is not a document file of this host");
        doc.ModelUnitSystem = (UnitSystem)r.ReadInt32();
        doc.RenderSettings = RenderSettings.ReadFrom(r);
        ReadGroundPlane(r, doc.GroundPlane);
        ReadSun(r, doc.Lights.Sun);

        int layerCount = r.ReadInt32();
        for (int i = 0; i < layerCount; i++)
        {
          var layer = new Layer
          {
            Id = new Guid(r.ReadBytes(16)),
            Name = r.ReadString(),
            IsVisible = r.ReadBoolean(),
            Color = Color.FromArgb(r.ReadInt32()),
            RenderMaterialIndex = r.ReadInt32(),
            RenderMaterialId = new Guid(r.ReadBytes(16))
          };
          if (i == 0)
            doc.Layers.Modify(layer, 0, true);
          else
            doc.Layers.Add(layer);
        }
        doc.Layers.CurrentLayerIndex = r.ReadInt32();

        int materialCount = r.ReadInt32();
        for (int i = 0; i < materialCount; i++)
          doc.Materials.Add(ReadMaterial(r));

        int contentCount = r.ReadInt32();
        for (int i = 0; i < contentCount; i++)
        {
          RenderContent content = RenderContentArchive.ReadContent(r);
          if (content != null)
            doc.AddRenderContent(content);
        }
        doc.CurrentEnvironment.Ids = new[] { new Guid(r.ReadBytes(16)), new Guid(r.ReadBytes(16)), new Guid(r.ReadBytes(16)) };

        int objectCount = r.ReadInt32();
        for (int i = 0; i < objectCount; i++)
          ReadObject(r, doc);

        int namedCount = r.ReadInt32();
        for (int i = 0; i < namedCount; i++)
          doc.NamedViews.Add(new ViewInfo(r.ReadString(), ReadViewport(r)));
        int viewCount = r.ReadInt32();
        for (int i = 0; i < viewCount; i++)
        {
          string name = r.ReadString();
          ViewportInfo info = ReadViewport(r);
          doc.Views.Find(name, false)?.MainViewport.SetViewProjection(info, false);
        }

        int bitmapCount = r.ReadInt32();
        for (int i = 0; i < bitmapCount; i++)
        {
          string name = r.ReadString();
          doc.Bitmaps.Add(new BitmapEntry(name, r.ReadBytes(r.ReadInt32())));
        }

        var options = new FileReadOptions { OpenMode = true };
        int pluginCount = r.ReadInt32();
        for (int i = 0; i < pluginCount; i++)
        {
          var id = new Guid(r.ReadBytes(16));
          byte[] data = r.ReadBytes(r.ReadInt32());
          PlugIn plugin = PlugIn.Find(id);
          if (plugin == null)
          {
            RhinoApp.WriteLine("Document data of plug-in {0} kept out: the plug-in is not loaded.", id);
            continue;
          }
          try
          {
            plugin.CallReadDocument(doc, new BinaryArchiveReader(new MemoryStream(data)), options);
          }
          catch (Exception e)
          {
            RhinoApp.WriteLine("Plug-in {0} could not read its document data: {1}", plugin.Name, e.Message);
          }
        }
      }
    }

    static Kind KindOf(RhinoObject obj)
    {
      switch (obj.Geometry)
      {
        case Mesh _: return Kind.Mesh;
        case Rhino.Geometry.Point _: return Kind.Point;
        case PointCloud _: return Kind.PointCloud;
        case Light _: return Kind.Light;
      }
      return 0;
    }

    static void WriteObject(BinaryWriter w, RhinoObject obj)
    {
      Kind kind = KindOf(obj);
      w.Write((byte)kind);
      switch (obj.Geometry)
      {
        case Mesh mesh:
          w.Write(mesh.Vertices.Count);
          foreach (Point3f v in mesh.Vertices)
            ValueArchive.WriteValue(w, v);
          w.Write(mesh.Faces.Count);
          foreach (MeshFace f in mesh.Faces)
          {
            w.Write(f.A);
            w.Write(f.B);
            w.Write(f.C);
            w.Write(f.D);
          }
          w.Write(mesh.Normals.Count);
          foreach (Vector3f n in mesh.Normals)
            ValueArchive.WriteValue(w, n);
          w.Write(mesh.TextureCoordinates.Count);
          foreach (Point2f t in mesh.TextureCoordinates)
          {
            w.Write(t.X);
            w.Write(t.Y);
          }
          break;
        case Rhino.Geometry.Point point:
          ValueArchive.WriteValue(w, point.Location);
          break;
        case PointCloud cloud:
          w.Write(cloud.Count);
          foreach (Point3d p in cloud.GetPoints())
            ValueArchive.WriteValue(w, p);
          break;
        case Light light:
          w.Write(light.Name ?? string.Empty);
          w.Write((int)light.LightStyle);
          w.Write(light.IsEnabled);
          w.Write(light.Diffuse.ToArgb());
          ValueArchive.WriteValue(w, light.Location);
          ValueArchive.WriteValue(w, light.Direction);
          ValueArchive.WriteValue(w, light.Length);
          ValueArchive.WriteValue(w, light.Width);
          w.Write(light.SpotAngleRadians);
          w.Write(light.Intensity);
          break;
      }
      obj.Geometry.UserData.WriteTo(w);
      WriteStrings(w, obj.Geometry.UserStrings);

      ObjectAttributes a = obj.Attributes;
      w.Write(a.ObjectId.ToByteArray());
      w.Write(a.Name ?? string.Empty);
      w.Write(a.LayerIndex);
      w.Write(a.MaterialIndex);
      w.Write((int)a.MaterialSource);
      w.Write((int)a.ColorSource);
      w.Write(a.ObjectColor.ToArgb());
      w.Write((int)a.Mode);
      w.Write(a.Visible);
      w.Write(a.RenderMaterialId.ToByteArray());
      WriteStrings(w, a.UserStrings);
      a.UserData.WriteTo(w);
      var decals = a.Decals.ToList();
      w.Write(decals.Count);
      foreach (Decal d in decals)
      {
        DecalCreateParams p = d.Parameters;
        w.Write(p.TextureInstanceId.ToByteArray());
        w.Write((int)p.DecalMapping);
        w.Write((int)p.DecalProjection);
        w.Write(p.Transparency);
        ValueArchive.WriteValue(w, p.Origin);
        ValueArchive.WriteValue(w, p.VectorUp);
        ValueArchive.WriteValue(w, p.VectorAcross);
        w.Write(p.Height);
        w.Write(p.Radius);
        w.Write(p.EndLatitude);
        w.Write(p.StartLongitude);
      }
      var mappings = obj.TextureMappings.ToList();
      w.Write(mappings.Count);
      foreach (var m in mappings)
      {
        w.Write(m.Key);
        TextureMapping mapping = m.Value.Item1;
        w.Write(mapping.Id.ToByteArray());
        w.Write((int)mapping.MappingType);
        w.Write(mapping.Capped);
        ValueArchive.WriteValue(w, mapping.PrimativeTransform);
        ValueArchive.WriteValue(w, m.Value.Item2);
      }
    }

    static void ReadObject(BinaryReader r, RhinoDoc doc)
    {
      var kind = (Kind)r.ReadByte();
      GeometryBase geometry;
      switch (kind)
      {
        case Kind.Mesh:
          var mesh = new Mesh();
          int vertices = r.ReadInt32();
          for (int i = 0; i < vertices; i++)
            mesh.Vertices.Add((Point3f)ValueArchive.ReadValue(r));
          int faces = r.ReadInt32();
          for (int i = 0; i < faces; i++)
            mesh.Faces.AddFace(r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
          int normals = r.ReadInt32();
          for (int i = 0; i < normals; i++)
            mesh.Normals.Add((Vector3f)ValueArchive.ReadValue(r));
          int tcs = r.ReadInt32();
          for (int i = 0; i < tcs; i++)
            mesh.TextureCoordinates.Add(r.ReadSingle(), r.ReadSingle());
          geometry = mesh;
          break;
        case Kind.Point:
          geometry = new Rhino.Geometry.Point((Point3d)ValueArchive.ReadValue(r));
          break;
        case Kind.PointCloud:
          var cloud = new PointCloud();
          int points = r.ReadInt32();
          for (int i = 0; i < points; i++)
            cloud.Add((Point3d)ValueArchive.ReadValue(r));
          geometry = cloud;
          break;
        case Kind.Light:
          geometry = new Light
          {
            Name = r.ReadString(),
            LightStyle = (LightStyle)r.ReadInt32(),
            IsEnabled = r.ReadBoolean(),
            Diffuse = Color.FromArgb(r.ReadInt32()),
            Location = (Point3d)ValueArchive.ReadValue(r),
            Direction = (Vector3d)ValueArchive.ReadValue(r),
            Length = (Vector3d)ValueArchive.ReadValue(r),
            Width = (Vector3d)ValueArchive.ReadValue(r),
            SpotAngleRadians = r.ReadDouble(),
            Intensity = r.ReadDouble()
          };
          break;
        default:
          throw new BinaryArchiveException("Unknown object kind " + kind);
      }
      geometry.UserData.ReadFrom(r);
      foreach (var s in ReadStrings(r))
        geometry.SetUserString(s.Key, s.Value);

      var a = new ObjectAttributes
      {
        ObjectId = new Guid(r.ReadBytes(16)),
        Name = r.ReadString(),
        LayerIndex = r.ReadInt32(),
        MaterialIndex = r.ReadInt32(),
        MaterialSource = (ObjectMaterialSource)r.ReadInt32(),
        ColorSource = (ObjectColorSource)r.ReadInt32(),
        ObjectColor = Color.FromArgb(r.ReadInt32()),
        Mode = (ObjectMode)r.ReadInt32(),
        Visible = r.ReadBoolean(),
        RenderMaterialId = new Guid(r.ReadBytes(16))
      };
      foreach (var s in ReadStrings(r))
        a.SetUserString(s.Key, s.Value);
      a.UserData.ReadFrom(r);
      int decalCount = r.ReadInt32();
      for (int i = 0; i < decalCount; i++)
      {
        a.Decals.Add(Decal.Create(new DecalCreateParams
        {
          TextureInstanceId = new Guid(r.ReadBytes(16)),
          DecalMapping = (DecalMapping)r.ReadInt32(),
          DecalProjection = (DecalProjection)r.ReadInt32(),
          Transparency = r.ReadDouble(),
          Origin = (Point3d)ValueArchive.ReadValue(r),
          VectorUp = (Vector3d)ValueArchive.ReadValue(r),
          VectorAcross = (Vector3d)ValueArchive.ReadValue(r),
          Height = r.ReadDouble(),
          Radius = r.ReadDouble(),
          EndLatitude = r.ReadDouble(),
          StartLongitude = r.ReadDouble()
        }));
      }

      RhinoObject obj;
      if (geometry is Light)
      {
        int index = doc.Lights.Add((Light)geometry, a);
        obj = doc.Lights[index];
      }
      else
      {
        obj = doc.Objects.Find(doc.Objects.Add(geometry, a));
      }
      int mappingCount = r.ReadInt32();
      for (int i = 0; i < mappingCount; i++)
      {
        int channel = r.ReadInt32();
        var id = new Guid(r.ReadBytes(16));
        var type = (TextureMappingType)r.ReadInt32();
        bool capped = r.ReadBoolean();
        var primitive = (Transform)ValueArchive.ReadValue(r);
        var objectTransform = (Transform)ValueArchive.ReadValue(r);
        obj.SetTextureMapping(channel, TextureMapping.FromArchive(id, type, primitive, capped), objectTransform);
      }
    }

    static void WriteMaterial(BinaryWriter w, Material m)
    {
      w.Write(m.Id.ToByteArray());
      w.Write(m.Name ?? string.Empty);
      w.Write(m.FlamingoLibrary ?? string.Empty);
      w.Write(m.RenderPlugInId.ToByteArray());
      foreach (Color c in new[] { m.DiffuseColor, m.SpecularColor, m.ReflectionColor, m.TransparentColor })
        w.Write(c.ToArgb());
      w.Write(m.Shine);
      w.Write(m.Transparency);
      w.Write(m.Reflectivity);
      w.Write(m.IndexOfRefraction);
      w.Write(m.FresnelReflections);
      foreach (Texture t in new[] { m.GetBitmapTexture(), m.GetBumpTexture(), m.GetTransparencyTexture() })
      {
        w.Write(t != null);
        if (t == null)
          continue;
        w.Write(t.FileName ?? string.Empty);
        w.Write(t.Enabled);
        w.Write(t.MappingChannelId);
        w.Write((int)t.TextureCombineMode);
        w.Write(t.ApplyUvwTransform);
        ValueArchive.WriteValue(w, t.UvwTransform);
        w.Write((int)t.WrapU);
        w.Write((int)t.WrapV);
        w.Write((int)t.WrapW);
      }
      WriteStrings(w, m.UserStrings);
    }

    static void WriteStrings(BinaryWriter w, IEnumerable<KeyValuePair<string, string>> strings)
    {
      var list = strings.ToList();
      w.Write(list.Count);
      foreach (var s in list)
      {
        w.Write(s.Key);
        w.Write(s.Value);
      }
    }

    static List<KeyValuePair<string, string>> ReadStrings(BinaryReader r)
    {
      var list = new List<KeyValuePair<string, string>>();
      int count = r.ReadInt32();
      for (int i = 0; i < count; i++)
        list.Add(new KeyValuePair<string, string>(r.ReadString(), r.ReadString()));
      return list;
    }

    static Material ReadMaterial(BinaryReader r)
    {
      var m = new Material
      {
        Id = new Guid(r.ReadBytes(16)),
        Name = r.ReadString(),
        FlamingoLibrary = r.ReadString(),
        RenderPlugInId = new Guid(r.ReadBytes(16)),
        DiffuseColor = Color.FromArgb(r.ReadInt32()),
        SpecularColor = Color.FromArgb(r.ReadInt32()),
        ReflectionColor = Color.FromArgb(r.ReadInt32()),
        TransparentColor = Color.FromArgb(r.ReadInt32()),
        Shine = r.ReadDouble(),
        Transparency = r.ReadDouble(),
        Reflectivity = r.ReadDouble(),
        IndexOfRefraction = r.ReadDouble(),
        FresnelReflections = r.ReadBoolean()
      };
      var textures = new Texture[3];
      for (int i = 0; i < 3; i++)
        if (r.ReadBoolean())
          textures[i] = new Texture
          {
            FileName = r.ReadString(),
            Enabled = r.ReadBoolean(),
            MappingChannelId = r.ReadInt32(),
            TextureCombineMode = (TextureCombineMode)r.ReadInt32(),
            ApplyUvwTransform = r.ReadBoolean(),
            UvwTransform = (Transform)ValueArchive.ReadValue(r),
            WrapU = (TextureUvwWrapping)r.ReadInt32(),
            WrapV = (TextureUvwWrapping)r.ReadInt32(),
            WrapW = (TextureUvwWrapping)r.ReadInt32()
          };
      m.SetBitmapTexture(textures[0]);
      m.SetBumpTexture(textures[1]);
      m.SetTransparencyTexture(textures[2]);
      foreach (var s in ReadStrings(r))
        m.SetUserString(s.Key, s.Value);
      return m;
    }

    static void WriteViewport(BinaryWriter w, ViewportInfo v)
    {
      w.Write(v.IsPerspectiveProjection);
      ValueArchive.WriteValue(w, v.CameraLocation);
      ValueArchive.WriteValue(w, v.CameraDirection);
      ValueArchive.WriteValue(w, v.CameraUp);
      ValueArchive.WriteValue(w, v.TargetPoint);
      Rectangle port = v.GetScreenPort();
      w.Write(port.Width);
      w.Write(port.Height);
      double l, ri, b, t, n, f;
      v.GetFrustum(out l, out ri, out b, out t, out n, out f);
      foreach (double d in new[] { l, ri, b, t, n, f })
        w.Write(d);
    }

    static ViewportInfo ReadViewport(BinaryReader r)
    {
      var v = new ViewportInfo { IsPerspectiveProjection = r.ReadBoolean(), CameraLocation = (Point3d)ValueArchive.ReadValue(r) };
      v.SetCameraDirection((Vector3d)ValueArchive.ReadValue(r));
      v.SetCameraUp((Vector3d)ValueArchive.ReadValue(r));
      v.TargetPoint = (Point3d)ValueArchive.ReadValue(r);
      v.SetScreenPort(new Rectangle(0, 0, r.ReadInt32(), r.ReadInt32()));
      v.SetFrustum(r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
      return v;
    }

    static void WriteGroundPlane(BinaryWriter w, GroundPlane g)
    {
      w.Write(g.Enabled);
      w.Write(g.Altitude);
      w.Write(g.MaterialInstanceId.ToByteArray());
      ValueArchive.WriteValue(w, g.TextureOffset);
      ValueArchive.WriteValue(w, g.TextureSize);
      w.Write(g.TextureRotation);
    }

    static void ReadGroundPlane(BinaryReader r, GroundPlane g)
    {
      g.Enabled = r.ReadBoolean();
      g.Altitude = r.ReadDouble();
      g.MaterialInstanceId = new Guid(r.ReadBytes(16));
      g.TextureOffset = (Vector2d)ValueArchive.ReadValue(r);
      g.TextureSize = (Vector2d)ValueArchive.ReadValue(r);
      g.TextureRotation = r.ReadDouble();
    }

    static void WriteSun(BinaryWriter w, Sun s)
    {
      w.Write(s.Enabled);
      w.Write(s.ManualControl);
      w.Write(s.North);
      w.Write(s.Latitude);
      w.Write(s.Longitude);
      w.Write(s.TimeZone);
      w.Write(s.DaylightSaving);
      w.Write(s.GetDateTime(DateTimeKind.Local).ToBinary());
      w.Write(s.Azimuth);
      w.Write(s.Altitude);
    }

    static void ReadSun(BinaryReader r, Sun s)
    {
      s.Enabled = r.ReadBoolean();
      s.ManualControl = r.ReadBoolean();
      s.North = r.ReadDouble();
      s.Latitude = r.ReadDouble();
      s.Longitude = r.ReadDouble();
      s.TimeZone = r.ReadDouble();
      s.DaylightSaving = r.ReadBoolean();
      s.SetDateTime(DateTime.FromBinary(r.ReadInt64()), DateTimeKind.Local);
      s.SetPosition(r.ReadDouble(), r.ReadDouble());
    }
  }
}
