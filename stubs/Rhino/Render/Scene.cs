// Stand-in for the host CAD program's API (Rhino.Render scene settings): the sun, the ground plane,
// render settings, decals, the current renderer, custom render meshes, previews and content
// serializers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Render
{
  public class RenderPropertyChangedEvent : EventArgs
  {
    public RenderPropertyChangedEvent(RhinoDoc document)
    {
      Document = document;
    }

    public RhinoDoc Document { get; }
  }

  // The document's sun: a direction from a place and time, or from angles set by hand.
  public class Sun : DocumentOrFreeFloatingBase
  {
    readonly RhinoDoc m_doc;
    bool m_enabled;
    bool m_manual;
    double m_north = 90.0, m_latitude, m_longitude, m_time_zone, m_azimuth, m_altitude;
    bool m_daylight_saving;
    DateTime m_local = new DateTime(DateTime.Today.Year, 6, 21, 12, 0, 0, DateTimeKind.Local);

    internal Sun(RhinoDoc doc)
    {
      m_doc = doc;
    }

    public static event EventHandler<RenderPropertyChangedEvent> Changed;

    void Set<T>(ref T field, T value)
    {
      if (Equals(field, value))
        return;
      field = value;
      NotifyChanged();
    }

    public bool Enabled { get { return m_enabled; } set { Set(ref m_enabled, value); } }
    public bool ManualControl { get { return m_manual; } set { Set(ref m_manual, value); } }
    public double North { get { return m_north; } set { Set(ref m_north, value); } }
    public double Latitude { get { return m_latitude; } set { Set(ref m_latitude, value); } }
    public double Longitude { get { return m_longitude; } set { Set(ref m_longitude, value); } }
    public double TimeZone { get { return m_time_zone; } set { Set(ref m_time_zone, value); } }
    public bool DaylightSaving { get { return m_daylight_saving; } set { Set(ref m_daylight_saving, value); } }
    public double Azimuth => m_azimuth;
    public double Altitude => m_altitude;

    public DateTime GetDateTime(DateTimeKind kind)
    {
      if (kind == DateTimeKind.Utc)
        return DateTime.SpecifyKind(m_local.AddHours(-m_time_zone - (m_daylight_saving ? 1 : 0)), DateTimeKind.Utc);
      return m_local;
    }

    public void SetDateTime(DateTime time, DateTimeKind kind)
    {
      m_local = kind == DateTimeKind.Utc ? time.AddHours(m_time_zone + (m_daylight_saving ? 1 : 0)) : time;
      if (!m_manual)
        ComputePosition();
      NotifyChanged();
    }

    // Place and local time: the position follows from them.
    public void SetPosition(DateTime when, double latitudeDegrees, double longitudeDegrees)
    {
      m_local = when;
      m_latitude = latitudeDegrees;
      m_longitude = longitudeDegrees;
      ComputePosition();
      NotifyChanged();
    }

    public void SetPosition(double compassAngleDegrees, double altitudeDegrees)
    {
      m_azimuth = compassAngleDegrees;
      m_altitude = altitudeDegrees;
      NotifyChanged();
    }

    // A plain solar position: declination from the day of the year, hour angle from solar time.
    void ComputePosition()
    {
      DateTime utc = GetDateTime(DateTimeKind.Utc);
      double day = utc.DayOfYear;
      double declination = RhinoMath.ToRadians(-23.44 * Math.Cos(2 * Math.PI / 365.0 * (day + 10)));
      double solar_hours = utc.Hour + utc.Minute / 60.0 + m_longitude / 15.0;
      double hour_angle = RhinoMath.ToRadians(15.0 * (solar_hours - 12.0));
      double lat = RhinoMath.ToRadians(m_latitude);
      double sin_alt = Math.Sin(lat) * Math.Sin(declination) + Math.Cos(lat) * Math.Cos(declination) * Math.Cos(hour_angle);
      double altitude = Math.Asin(Math.Max(-1, Math.Min(1, sin_alt)));
      double azimuth = Math.Atan2(-Math.Sin(hour_angle), Math.Tan(declination) * Math.Cos(lat) - Math.Sin(lat) * Math.Cos(hour_angle));
      m_altitude = RhinoMath.ToDegrees(altitude);
      m_azimuth = (RhinoMath.ToDegrees(azimuth) + 360.0) % 360.0;
    }

    internal override void OnChanged(RenderContent.ChangeContexts context)
    {
      Changed?.Invoke(this, new RenderPropertyChangedEvent(m_doc));
      m_doc?.OnPropertiesChanged();
    }
  }

  public class GroundPlane
  {
    readonly RhinoDoc m_doc;
    bool m_enabled;
    double m_altitude;
    Guid m_material;
    Vector2d m_offset;
    Vector2d m_size = new Vector2d(1, 1);
    double m_rotation;

    internal GroundPlane(RhinoDoc doc)
    {
      m_doc = doc;
    }

    public static event EventHandler<RenderPropertyChangedEvent> Changed;

    void Set<T>(ref T field, T value)
    {
      if (Equals(field, value))
        return;
      field = value;
      Changed?.Invoke(this, new RenderPropertyChangedEvent(m_doc));
      m_doc?.OnPropertiesChanged();
    }

    public bool Enabled { get { return m_enabled; } set { Set(ref m_enabled, value); } }
    public double Altitude { get { return m_altitude; } set { Set(ref m_altitude, value); } }
    public Guid MaterialInstanceId { get { return m_material; } set { Set(ref m_material, value); } }
    public Vector2d TextureOffset { get { return m_offset; } set { Set(ref m_offset, value); } }
    public Vector2d TextureSize { get { return m_size; } set { Set(ref m_size, value); } }
    public double TextureRotation { get { return m_rotation; } set { Set(ref m_rotation, value); } }
  }

  public enum BackgroundStyle
  {
    SolidColor = 0,
    WallpaperImage = 1,
    Gradient = 2,
    Environment = 3
  }

  public class RenderSettings : IDisposable
  {
    public RenderSettings()
    {
    }

    public RenderSettings(RenderSettings source)
    {
      if (source == null)
        return;
      ImageSize = source.ImageSize;
      ImageDpi = source.ImageDpi;
      UseViewportSize = source.UseViewportSize;
      UseHiddenLights = source.UseHiddenLights;
      BackgroundStyle = source.BackgroundStyle;
      BackgroundColorTop = source.BackgroundColorTop;
      BackgroundColorBottom = source.BackgroundColorBottom;
    }

    public Size ImageSize { get; set; } = new Size(640, 480);
    public double ImageDpi { get; set; } = 72.0;
    public bool UseViewportSize { get; set; } = true;
    public bool UseHiddenLights { get; set; }
    public BackgroundStyle BackgroundStyle { get; set; } = BackgroundStyle.SolidColor;
    public Color BackgroundColorTop { get; set; } = Color.White;
    public Color BackgroundColorBottom { get; set; } = Color.White;

    public void Dispose()
    {
    }

    internal void WriteTo(BinaryWriter w)
    {
      w.Write(ImageSize.Width);
      w.Write(ImageSize.Height);
      w.Write(ImageDpi);
      w.Write(UseViewportSize);
      w.Write(UseHiddenLights);
      w.Write((int)BackgroundStyle);
      w.Write(BackgroundColorTop.ToArgb());
      w.Write(BackgroundColorBottom.ToArgb());
    }

    internal static RenderSettings ReadFrom(BinaryReader r)
    {
      return new RenderSettings
      {
        ImageSize = new Size(r.ReadInt32(), r.ReadInt32()),
        ImageDpi = r.ReadDouble(),
        UseViewportSize = r.ReadBoolean(),
        UseHiddenLights = r.ReadBoolean(),
        BackgroundStyle = (BackgroundStyle)r.ReadInt32(),
        BackgroundColorTop = Color.FromArgb(r.ReadInt32()),
        BackgroundColorBottom = Color.FromArgb(r.ReadInt32())
      };
    }
  }

  public static class Utilities
  {
    static Guid g_default_render_plugin;

    // The renderer that the Render command uses; the host's own one until a plug-in is made current.
    public static Guid DefaultRenderPlugInId => g_default_render_plugin;

    public static bool SetDefaultRenderPlugIn(Guid pluginId)
    {
      var plugin = PlugIns.PlugIn.Find(pluginId) as PlugIns.RenderPlugIn;
      if (plugin == null)
        return false;
      if (g_default_render_plugin == pluginId)
        return true;
      var old = PlugIns.PlugIn.Find(g_default_render_plugin) as PlugIns.RenderPlugIn;
      g_default_render_plugin = pluginId;
      old?.SetCurrent(false);
      plugin.SetCurrent(true);
      return true;
    }
  }

  public enum DecalMapping
  {
    Planar = 0,
    Cylindrical = 1,
    Spherical = 2,
    UV = 3
  }

  public enum DecalProjection
  {
    Forward = 0,
    Backward = 1,
    Both = 2
  }

  public class DecalCreateParams
  {
    public Guid TextureInstanceId { get; set; }
    public DecalMapping DecalMapping { get; set; }
    public DecalProjection DecalProjection { get; set; }
    public double Transparency { get; set; }
    public Point3d Origin { get; set; }
    public Vector3d VectorUp { get; set; }
    public Vector3d VectorAcross { get; set; }
    public double Height { get; set; }
    public double Radius { get; set; }
    public double EndLatitude { get; set; }
    public double StartLongitude { get; set; }
    public double MinU { get; set; }
    public double MinV { get; set; }
    public double MaxU { get; set; } = 1.0;
    public double MaxV { get; set; } = 1.0;
  }

  public class Decal : IDisposable
  {
    readonly DecalCreateParams m_params;

    Decal(DecalCreateParams parameters)
    {
      m_params = parameters;
    }

    public static Decal Create(DecalCreateParams createParams)
    {
      return createParams == null ? null : new Decal(createParams);
    }

    public Guid TextureInstanceId => m_params.TextureInstanceId;
    public DecalMapping DecalMapping => m_params.DecalMapping;
    public DecalProjection DecalProjection => m_params.DecalProjection;
    public double Transparency => m_params.Transparency;
    public Point3d Origin => m_params.Origin;
    public Vector3d VectorUp => m_params.VectorUp;
    public Vector3d VectorAcross => m_params.VectorAcross;
    public double Height => m_params.Height;
    public double Radius => m_params.Radius;
    public double EndLatitude => m_params.EndLatitude;
    internal DecalCreateParams Parameters => m_params;

    public void UVBounds(ref double minU, ref double minV, ref double maxU, ref double maxV)
    {
      minU = m_params.MinU;
      minV = m_params.MinV;
      maxU = m_params.MaxU;
      maxV = m_params.MaxV;
    }

    public void Dispose()
    {
    }
  }

  public class Decals : IEnumerable<Decal>
  {
    readonly List<Decal> m_decals = new List<Decal>();

    // The number of decals after adding.
    public int Add(Decal decal)
    {
      if (decal == null)
        return 0;
      m_decals.Add(decal);
      return m_decals.Count;
    }

    public IEnumerator<Decal> GetEnumerator()
    {
      return m_decals.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_decals.GetEnumerator();
    }
  }

  // Meshes a custom mesh provider made for one object, each with an optional render material.
  public class RenderPrimitiveList : IDisposable
  {
    readonly List<Tuple<Mesh, RenderMaterial>> m_meshes = new List<Tuple<Mesh, RenderMaterial>>();

    internal RenderPrimitiveList(RhinoObject obj)
    {
      RhinoObject = obj;
    }

    public RhinoObject RhinoObject { get; }

    public int Count => m_meshes.Count;

    public void Add(Mesh mesh, RenderMaterial material)
    {
      m_meshes.Add(Tuple.Create(mesh, material));
    }

    public Mesh Mesh(int index)
    {
      return m_meshes[index].Item1;
    }

    public RenderMaterial Material(int index)
    {
      return m_meshes[index].Item2;
    }

    public void Dispose()
    {
    }
  }

  public abstract class CustomRenderMeshProvider
  {
    static readonly List<CustomRenderMeshProvider> g_providers = new List<CustomRenderMeshProvider>();

    public abstract string Name { get; }

    public abstract bool WillBuildCustomMeshes(ViewportInfo vp, RhinoObject obj, RhinoDoc doc, Guid requestingPlugIn, DisplayPipelineAttributes attrs);

    public abstract bool BuildCustomMeshes(ViewportInfo vp, RhinoDoc rhinoDoc, RenderPrimitiveList objMeshes, Guid requestingPlugIn, DisplayPipelineAttributes attrs);

    public static void RegisterProviders(Assembly assembly, Guid pluginId)
    {
      foreach (Type type in Runtime.HostUtils.ClassesOf(assembly, typeof(CustomRenderMeshProvider), true))
      {
        if (g_providers.Any(p => p.GetType() == type))
          continue;
        g_providers.Add((CustomRenderMeshProvider)Activator.CreateInstance(type));
      }
    }

    internal static bool WillBuildFor(ViewportInfo vp, RhinoObject obj, DisplayPipelineAttributes attrs)
    {
      return g_providers.Any(p => p.WillBuildCustomMeshes(vp, obj, obj.Document, Utilities.DefaultRenderPlugInId, attrs));
    }

    internal static void BuildFor(ViewportInfo vp, RhinoObject obj, RenderPrimitiveList list, DisplayPipelineAttributes attrs)
    {
      foreach (var provider in g_providers.ToArray())
        if (provider.WillBuildCustomMeshes(vp, obj, obj.Document, Utilities.DefaultRenderPlugInId, attrs))
          provider.BuildCustomMeshes(vp, obj.Document, list, Utilities.DefaultRenderPlugInId, attrs);
    }

    // Tells the host that custom meshes are out of date: its views are drawn again.
    public static void ObjectChanged(RhinoDoc doc, RhinoObject obj)
    {
      obj?.ClearMeshes();
      doc?.Views.Redraw();
    }

    public static void AllObjectsChanged(RhinoDoc doc)
    {
      doc?.Views.Redraw();
    }
  }

  public abstract class CustomRenderMeshProvider2 : CustomRenderMeshProvider
  {
  }

  public enum PreviewSceneQuality
  {
    Medium = 2,
    Full = 3
  }

  public enum CreatePreviewReason
  {
    ContentChanged = 0,
    ViewChanged = 1
  }

  public class CreatePreviewEventArgs : EventArgs
  {
    public class SceneObject
    {
      internal SceneObject(Mesh mesh, RenderMaterial material)
      {
        Mesh = mesh;
        Material = material;
      }

      public Mesh Mesh { get; }
      public RenderMaterial Material { get; }
    }

    readonly List<SceneObject> m_objects = new List<SceneObject>();

    // The material of the preview sphere when the content is no material: plain, carrying the
    // texture that is previewed.
    sealed class PreviewMaterial : RenderMaterial
    {
      readonly RenderTexture m_texture;

      internal PreviewMaterial(RenderTexture texture)
      {
        m_texture = texture;
      }

      public override void SimulateMaterial(ref Material simulation, bool isForDataOnly)
      {
        base.SimulateMaterial(ref simulation, isForDataOnly);
        SimulatedTexture texture = null;
        m_texture?.SimulateTexture(ref texture, RenderTexture.TextureGeneration.Disallow);
        if (texture != null)
          simulation.SetBitmapTexture(texture.Texture());
      }
    }

    // A preview of one content: a sphere with the material on it (with the texture on it, for a
    // texture; plain, for an environment), in the given environment.
    internal CreatePreviewEventArgs(RenderContent content, Size imageSize, PreviewSceneQuality quality, CreatePreviewReason reason)
    {
      PreviewContent = content;
      PreviewImageSize = imageSize;
      Quality = quality;
      Reason = reason;
      Environment = content as RenderEnvironment;
      Viewport = new ViewportInfo { ScreenPort = new Rectangle(System.Drawing.Point.Empty, imageSize), CameraLocation = new Point3d(0, -6, 3) };
      Viewport.SetCameraTarget(Point3d.Origin);
      var material = content as RenderMaterial ?? new PreviewMaterial(content as RenderTexture);
      m_objects.Add(new SceneObject(Mesh.CreateFromSphere(new Sphere(Point3d.Origin, 1.0), 32, 16), material));
    }

    public RenderContent PreviewContent { get; }
    public Size PreviewImageSize { get; }
    public PreviewSceneQuality Quality { get; }
    public CreatePreviewReason Reason { get; }
    public RenderEnvironment Environment { get; }
    public ViewportInfo Viewport { get; }
    public IEnumerable<SceneObject> Objects => m_objects;
    public Bitmap PreviewImage { get; set; }
  }

  public abstract class RenderContentSerializer
  {
    static readonly List<RenderContentSerializer> g_serializers = new List<RenderContentSerializer>();

    /// <summary>
    /// In this stub, contentKind and canWrite are ignored and there is no CanWrite property, unlike
    /// RhinoCommon, where the serializer keeps both its content kind and whether it can write.
    /// </summary>
    protected RenderContentSerializer(string fileExtension, RenderContentKind contentKind, bool canRead, bool canWrite)
    {
      FileExtension = fileExtension;
      CanRead = canRead;
    }

    public string FileExtension { get; }
    public bool CanRead { get; }

    public abstract string EnglishDescription { get; }

    public virtual string LocalDescription => EnglishDescription;

    public virtual RenderContent Read(string pathToFile)
    {
      return null;
    }

    public virtual bool Write(string pathToFile, RenderContent renderContent, CreatePreviewEventArgs previewArgs)
    {
      return false;
    }

    // The content serializers of an assembly, registered with its content.
    internal static void Register(Assembly assembly)
    {
      foreach (Type type in Runtime.HostUtils.ClassesOf(assembly, typeof(RenderContentSerializer), true))
        if (!g_serializers.Any(s => s.GetType() == type))
          g_serializers.Add((RenderContentSerializer)Activator.CreateInstance(type));
    }

    internal static RenderContentSerializer ForFile(string path)
    {
      string extension = Path.GetExtension(path).TrimStart('.');
      return g_serializers.FirstOrDefault(s => string.Equals(s.FileExtension, extension, StringComparison.OrdinalIgnoreCase));
    }
  }

  public class ContentUndoBlocker : IDisposable
  {
    /// <summary>
    /// Empty in this stub, so nothing is blocked. In RhinoCommon, content changes made while the
    /// blocker is alive get no undo record until it is disposed.
    /// </summary>
    public void Dispose()
    {
    }
  }

  public class ImageFileEventArgs : EventArgs
  {
    public string FileName { get; }
  }

  // Images the host made for renders; Deleted would tell of one removed (this host removes none).
  public static class ImageFile
  {
    public static event EventHandler<ImageFileEventArgs> Deleted;
  }
}
