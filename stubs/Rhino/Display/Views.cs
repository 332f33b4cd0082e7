// Stand-in for the host CAD program's API (Rhino.Display views, viewports and display conduits): views
// hold a camera and a size; a redraw runs the enabled conduits over a pipeline that draws the
// view's wires and meshes into the view's bitmap.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
  public enum ViewportType
  {
    StandardModelingViewport = 0,
    World = 0,
    DetailViewport = 2
  }

  public class ViewEventArgs : EventArgs
  {
    public ViewEventArgs(RhinoView view)
    {
      View = view;
    }

    public RhinoView View { get; }
  }

  public class RhinoViewport
  {
    internal RhinoViewport(RhinoView parent, string name)
    {
      ParentView = parent;
      Name = name;
      Info = new ViewportInfo();
    }

    internal ViewportInfo Info { get; }

    public RhinoView ParentView { get; }

    public Guid Id => Info.Id;

    public string Name { get; set; }

    public ViewportType ViewportType { get; set; } = ViewportType.StandardModelingViewport;

    public Size Size
    {
      get { return Info.ScreenPort.Size; }
      set { Info.ScreenPort = new Rectangle(System.Drawing.Point.Empty, value); }
    }

    public bool IsParallelProjection => Info.IsParallelProjection;

    /// <summary>
    /// This stub ignores updateTargetLocation and always returns true, whereas Rhino uses the flag
    /// to decide whether the view's target point is moved with the new projection.
    /// </summary>
    public bool SetViewProjection(ViewportInfo projection, bool updateTargetLocation)
    {
      Guid id = Info.Id;
      Info.CopyFrom(projection);
      Info.Id = id;
      RhinoView.OnModified(ParentView);
      return true;
    }
  }

  public class RhinoView
  {
    internal RhinoView(RhinoDoc doc, string name)
    {
      Document = doc;
      MainViewport = new RhinoViewport(this, name);
    }

    public static event EventHandler<ViewEventArgs> Create;
    public static event EventHandler<ViewEventArgs> Destroy;
    public static event EventHandler<ViewEventArgs> SetActive;
    public static event EventHandler<ViewEventArgs> Modified;
    public RhinoDoc Document { get; }

    public RhinoViewport MainViewport { get; }

    public RhinoViewport ActiveViewport => MainViewport;

    public Guid ActiveViewportID => MainViewport.Id;

    // What the last redraw drew.
    public Bitmap Image { get; private set; }

    public void Redraw()
    {
      Image = DisplayConduit.DrawView(this);
    }

    internal static void OnCreate(RhinoView view) => Create?.Invoke(view, new ViewEventArgs(view));
    internal static void OnDestroy(RhinoView view) => Destroy?.Invoke(view, new ViewEventArgs(view));
    internal static void OnSetActive(RhinoView view) => SetActive?.Invoke(view, new ViewEventArgs(view));
    internal static void OnModified(RhinoView view) => Modified?.Invoke(view, new ViewEventArgs(view));
  }

  public class DrawEventArgs : EventArgs
  {
    internal DrawEventArgs(DisplayPipeline display, RhinoViewport viewport)
    {
      Display = display;
      Viewport = viewport;
    }

    public DisplayPipeline Display { get; }
    public RhinoViewport Viewport { get; }
    public RhinoDoc RhinoDoc => Viewport.ParentView.Document;
  }

  public class CalculateBoundingBoxEventArgs : DrawEventArgs
  {
    BoundingBox m_box = BoundingBox.Empty;

    internal CalculateBoundingBoxEventArgs(DisplayPipeline display, RhinoViewport viewport) : base(display, viewport)
    {
    }

    public BoundingBox BoundingBox => m_box;

    public void IncludeBoundingBox(BoundingBox box)
    {
      m_box.Union(box);
    }
  }

  public class DisplayPipelineAttributes
  {
  }

  public class DisplayMaterial : IDisposable
  {
    public DisplayMaterial()
    {
    }

    public DisplayMaterial(Material material)
    {
      Diffuse = material.DiffuseColor;
      Transparency = material.Transparency;
    }

    public Color Diffuse { get; set; } = Color.White;
    public double Transparency { get; set; }

    public void Dispose()
    {
    }
  }

  // Draws into a view's bitmap through the viewport's camera.
  public class DisplayPipeline
  {
    readonly Graphics m_graphics;

    internal DisplayPipeline(RhinoViewport viewport, Graphics graphics)
    {
      Viewport = viewport;
      m_graphics = graphics;
    }

    public RhinoViewport Viewport { get; }

    PointF Project(Point3d point)
    {
      ViewportInfo info = Viewport.Info;
      Point3d c = info.GetXform(CoordinateSystem.World, CoordinateSystem.Camera) * point;
      double left, right, bottom, top, near, far;
      info.GetFrustum(out left, out right, out bottom, out top, out near, out far);
      double depth = info.IsPerspectiveProjection ? Math.Max(1e-9, -c.Z) / near : 1.0;
      double x = (c.X / depth - left) / (right - left);
      double y = (top - c.Y / depth) / (top - bottom);
      Size size = Viewport.Size;
      return new PointF((float)(x * size.Width), (float)(y * size.Height));
    }

    public void DrawLine(Point3d from, Point3d to, Color color)
    {
      using (var pen = new Pen(color))
        m_graphics.DrawLine(pen, Project(from), Project(to));
    }

    public void DrawCircle(Circle circle, Color color)
    {
      const int segments = 32;
      for (int i = 0; i < segments; i++)
        DrawLine(circle.PointAt(2 * Math.PI * i / segments), circle.PointAt(2 * Math.PI * (i + 1) / segments), color);
    }

    public void DrawPoint(Point3d point, Color color)
    {
      PointF p = Project(point);
      using (var brush = new SolidBrush(color))
        m_graphics.FillRectangle(brush, p.X - 2, p.Y - 2, 4, 4);
    }

    /// <summary>
    /// This stub fills the faces flat in face order with no lighting and no depth test, unlike
    /// Rhino's shaded display.
    /// </summary>
    public void DrawMeshShaded(Mesh mesh, DisplayMaterial material)
    {
      int alpha = (int)Math.Round(255 * (1.0 - material.Transparency));
      using (var brush = new SolidBrush(Color.FromArgb(Math.Max(0, Math.Min(255, alpha)), material.Diffuse)))
      {
        foreach (MeshFace f in mesh.Faces)
        {
          var corners = f.IsQuad
            ? new[] { Project(mesh.Vertices[f.A]), Project(mesh.Vertices[f.B]), Project(mesh.Vertices[f.C]), Project(mesh.Vertices[f.D]) }
            : new[] { Project(mesh.Vertices[f.A]), Project(mesh.Vertices[f.B]), Project(mesh.Vertices[f.C]) };
          m_graphics.FillPolygon(brush, corners);
        }
      }
    }

    public void DrawMeshWires(Mesh mesh, Color color)
    {
      foreach (MeshFace f in mesh.Faces)
      {
        DrawLine(mesh.Vertices[f.A], mesh.Vertices[f.B], color);
        DrawLine(mesh.Vertices[f.B], mesh.Vertices[f.C], color);
        DrawLine(mesh.Vertices[f.C], f.IsQuad ? mesh.Vertices[f.D] : mesh.Vertices[f.A], color);
        if (f.IsQuad)
          DrawLine(mesh.Vertices[f.D], mesh.Vertices[f.A], color);
      }
    }
  }

  public abstract class DisplayConduit
  {
    static readonly List<DisplayConduit> g_enabled = new List<DisplayConduit>();
    bool m_enabled;

    public bool Enabled
    {
      get { return m_enabled; }
      set
      {
        if (m_enabled == value)
          return;
        m_enabled = value;
        if (value)
          g_enabled.Add(this);
        else
          g_enabled.Remove(this);
      }
    }

    protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
    {
    }

    protected virtual void PreDrawObjects(DrawEventArgs e)
    {
    }

    protected virtual void PostDrawObjects(DrawEventArgs e)
    {
    }

    // The host's redraw: the document's objects as wires, with the enabled conduits around them.
    internal static Bitmap DrawView(RhinoView view)
    {
      RhinoViewport viewport = view.MainViewport;
      Size size = viewport.Size;
      var bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
      using (Graphics g = Graphics.FromImage(bitmap))
      {
        g.Clear(Color.Gray);
        var pipeline = new DisplayPipeline(viewport, g);
        var conduits = g_enabled.ToArray();
        // Nothing reads the box the conduits build in this stub, whereas in Rhino it widens the
        // view's clipping bounds so that conduit drawing is not clipped.
        var box_args = new CalculateBoundingBoxEventArgs(pipeline, viewport);
        foreach (var conduit in conduits)
          conduit.CalculateBoundingBox(box_args);
        var args = new DrawEventArgs(pipeline, viewport);
        foreach (var conduit in conduits)
          conduit.PreDrawObjects(args);
        if (view.Document != null)
        {
          foreach (RhinoObject obj in view.Document.Objects)
          {
            if (!obj.Visible)
              continue;
            foreach (Mesh mesh in obj.GetMeshes(MeshType.Render))
              pipeline.DrawMeshWires(mesh, obj.Attributes.ObjectColor);
            var point = obj.Geometry as Rhino.Geometry.Point;
            if (point != null)
              pipeline.DrawPoint(point.Location, obj.Attributes.ObjectColor);
          }
        }
        foreach (var conduit in conduits)
          conduit.PostDrawObjects(args);
      }
      return bitmap;
    }
  }
}
