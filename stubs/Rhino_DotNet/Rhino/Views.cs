// Stand-in for the host's older .NET SDK: views, viewports and the display pipeline they draw with, over
// the host stand-in's views; the host's conduit passes run the older SDK's display conduits.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MIROZO.OpenNURBS;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace MIROZO.Rhino
{
  public class IRhinoView
  {
    /// <summary>The kinds of view: every view of the stand-in is a model (perspective or standard) view.</summary>
    public enum rhino_view_type
    {
      RhinoView = 0,
      standard_view = 0,
      view_type_model = 0,
      perspective_view = 0
    }

    private static readonly ConditionalWeakTable<RhinoView, MRhinoView> m_wrappers = new ConditionalWeakTable<RhinoView, MRhinoView>();

    internal readonly RhinoView m_view;
    /// <summary>The view's window (the stand-in's views draw into bitmaps and have none).</summary>
    public IWin32Window m_hWnd;

    internal IRhinoView(RhinoView view)
    {
      m_view = view;
    }

    internal static MRhinoView Wrap(RhinoView view)
    {
      return null == view ? null : m_wrappers.GetValue(view, v => new MRhinoView(v));
    }

    public MRhinoViewport MainViewport()
    {
      return MRhinoViewport.Wrap(m_view.MainViewport);
    }

    public MRhinoViewport ActiveViewport()
    {
      return MRhinoViewport.Wrap(m_view.ActiveViewport);
    }

    public Guid ActiveViewportID()
    {
      return m_view.ActiveViewportID;
    }

    public rhino_view_type RhinoViewType()
    {
      return rhino_view_type.RhinoView;
    }

    public void Redraw()
    {
      m_view.Redraw();
    }
  }

  public class MRhinoView : IRhinoView
  {
    internal MRhinoView(RhinoView view)
      : base(view)
    {
    }
  }

  public class IRhinoViewport
  {
    private static readonly ConditionalWeakTable<RhinoViewport, MRhinoViewport> m_wrappers = new ConditionalWeakTable<RhinoViewport, MRhinoViewport>();

    internal readonly RhinoViewport m_viewport;
    internal MRhinoDisplayPipeline m_pipeline;

    internal IRhinoViewport(RhinoViewport viewport)
    {
      m_viewport = viewport;
    }

    internal static MRhinoViewport Wrap(RhinoViewport viewport)
    {
      return null == viewport ? null : m_wrappers.GetValue(viewport, v => new MRhinoViewport(v));
    }

    /// <summary>The viewport's view settings: its camera (a copy) and name.</summary>
    public IOn3dmView View()
    {
      return new On3dmView { m_name = m_viewport.Name ?? string.Empty, m_vp = VP() };
    }

    public IOn3dmView m_v
    {
      get { return View(); }
    }

    public OnViewport VP()
    {
      OnViewport vp = HostLink.FromHost(new ViewportInfo(m_viewport));
      Size size = m_viewport.Size;
      vp.SetScreenPort(0, size.Width, size.Height, 0);
      return vp;
    }

    public string Name()
    {
      return m_viewport.Name ?? string.Empty;
    }

    public Guid ViewportId()
    {
      return m_viewport.Id;
    }

    public MRhinoView ParentView()
    {
      return MRhinoView.Wrap(m_viewport.ParentView);
    }

    /// <summary>The pipeline of the pass being drawn, or null outside a redraw.</summary>
    public MRhinoDisplayPipeline DisplayPipeline()
    {
      return m_pipeline;
    }

    private void Draw(Action<MRhinoDisplayPipeline> draw)
    {
      if (null != m_pipeline)
        draw(m_pipeline);
    }

    public void DrawPoint(IOn3dPoint point)
    {
      Draw(p => p.DrawPoint(point));
    }

    public void DrawActivePoint(IOn3dPoint point)
    {
      Draw(p => p.DrawPoint(point));
    }

    public void DrawCircle(IOnCircle circle)
    {
      Draw(p => p.DrawPolyline(Enumerable.Range(0, 33).Select(i => circle.PointAt(2.0 * Math.PI * i / 32))));
    }

    public void DrawArc(IOnArc arc)
    {
      OnInterval d = arc.Domain();
      Draw(p => p.DrawPolyline(Enumerable.Range(0, 33).Select(i => arc.PointAt(d.ParameterAt(i / 32.0)))));
    }

    public void DrawSphere(IOnSphere sphere)
    {
      for (int k = 0; k < 3; k++)
      {
        OnPlane plane = new OnPlane(sphere.plane);
        if (1 == k)
          plane.Rotate(Math.PI / 2.0, plane.xaxis);
        else if (2 == k)
          plane.Rotate(Math.PI / 2.0, plane.yaxis);
        DrawCircle(new OnCircle(plane, sphere.radius));
      }
    }

    public void DrawBrep(IOnBrep brep)
    {
      Draw(p => p.DrawBrep(brep, p.m_colors.Peek()));
    }

    public void DrawSurface(OnRevSurface surface)
    {
      if (null != surface && surface.IsValid())
        Draw(p => p.DrawWireframeMesh(surface.Tessellate(), (uint)p.m_colors.Peek()));
    }

    public void DrawCylinder(OnCylinder cylinder)
    {
      DrawCircle(cylinder.CircleAt(cylinder.height[0]));
      DrawCircle(cylinder.CircleAt(cylinder.height[1]));
    }

    public void DrawCone(OnCone cone)
    {
      OnCircle c = cone.CircleAt(cone.height);
      DrawCircle(c);
      for (int i = 0; i < 4; i++)
      {
        On3dPoint q = c.PointAt(i * Math.PI / 2.0);
        Draw(p => p.DrawLine(cone.ApexPoint(), q));
      }
    }
  }

  public class MRhinoViewport : IRhinoViewport
  {
    internal MRhinoViewport(RhinoViewport viewport)
      : base(viewport)
    {
    }
  }

  /// <summary>Draws into the view being redrawn, in the current object colour and model transform.</summary>
  public class MRhinoDisplayPipeline
  {
    private readonly DisplayPipeline m_pipeline;
    private readonly MRhinoViewport m_viewport;
    internal readonly Stack<OnColor> m_colors = new Stack<OnColor>();
    private readonly Stack<OnXform> m_xforms = new Stack<OnXform>();

    internal MRhinoDisplayPipeline(DisplayPipeline pipeline, MRhinoViewport viewport)
    {
      m_pipeline = pipeline;
      m_viewport = viewport;
      m_colors.Push(new OnColor(0, 0, 0));
      m_xforms.Push(new OnXform());
    }

    private Point3d P(IOn3dPoint p)
    {
      return HostLink.ToHost(m_xforms.Peek() * p);
    }

    private Color C(uint color)
    {
      return HostLink.ToHost(color);
    }

    public MRhinoViewport GetRhinoVP()
    {
      return m_viewport;
    }

    public OnXform ModelTransform()
    {
      return new OnXform(m_xforms.Peek());
    }

    public bool PushModelTransform(IOnXform xform)
    {
      m_xforms.Push(new OnXform(xform));
      return true;
    }

    public bool PopModelTransform()
    {
      if (m_xforms.Count > 1)
        m_xforms.Pop();
      return true;
    }

    public void PushObjectColor(uint color)
    {
      m_colors.Push(new OnColor(color));
    }

    public void PushObjectColor(IOnColor color)
    {
      PushObjectColor((uint)color);
    }

    public void PopObjectColor()
    {
      if (m_colors.Count > 1)
        m_colors.Pop();
    }

    /// <summary>Sets the current object colour; the one before.</summary>
    public uint SetObjectColor(uint color)
    {
      uint old = (uint)m_colors.Pop();
      m_colors.Push(new OnColor(color));
      return old;
    }

    public void DrawLine(IOn3dPoint from, IOn3dPoint to)
    {
      DrawLine(from, to, (uint)m_colors.Peek(), 1);
    }

    /// <summary>
    /// thickness is ignored in this stub, so every line is drawn at the host's default width,
    /// unlike the SDK.
    /// </summary>
    public void DrawLine(IOn3dPoint from, IOn3dPoint to, uint color, int thickness = 1)
    {
      m_pipeline.DrawLine(P(from), P(to), C(color));
    }

    internal void DrawPolyline(IEnumerable<On3dPoint> points)
    {
      On3dPoint last = null;
      foreach (On3dPoint p in points)
      {
        if (null != last)
          DrawLine(last, p);
        last = p;
      }
    }

    public void DrawPoint(IOn3dPoint point)
    {
      m_pipeline.DrawPoint(P(point), C((uint)m_colors.Peek()));
    }

    /// <summary>A line in screen pixels.</summary>
    public void Draw2dLine(System.Drawing.Point from, System.Drawing.Point to, DashStyle style, uint thickness, uint color, bool bForceImmediateDraw)
    {
      OnXform s2w = new OnXform();
      OnViewport vp = m_viewport.VP();
      vp.GetXform(IOn.coordinate_system.screen_cs, IOn.coordinate_system.world_cs, ref s2w);
      On3dPoint a = s2w * new On3dPoint(from.X, from.Y, 0.0), b = s2w * new On3dPoint(to.X, to.Y, 0.0);
      m_pipeline.DrawLine(HostLink.ToHost(a), HostLink.ToHost(b), C(color));
    }

    private Mesh ToHost(IOnMesh mesh)
    {
      OnMesh m = new OnMesh(mesh);
      m.Transform(m_xforms.Peek());
      return HostLink.ToHost(m);
    }

    public void DrawShadedMesh(IOnMesh mesh, IDisplayPipelineMaterial material = null)
    {
      DisplayMaterial dm = new DisplayMaterial();
      OnMaterial front = null == material ? null : material.m_FrontMaterial;
      if (null != front)
      {
        dm.Diffuse = HostLink.ToHost(front.m_diffuse);
        dm.Transparency = front.m_transparency;
      }
      else
      {
        dm.Diffuse = HostLink.ToHost((uint)m_colors.Peek());
      }
      m_pipeline.DrawMeshShaded(ToHost(mesh), dm);
    }

    public void DrawWireframeMesh(IOnMesh mesh, uint color)
    {
      m_pipeline.DrawMeshWires(ToHost(mesh), C(color));
    }

    public void DrawShadedBrep(ref OnBrep brep, IDisplayPipelineMaterial material = null)
    {
      if (null != brep)
        DrawShadedMesh(brep.m_mesh, material);
    }

    public void DrawBrep(IOnBrep brep, uint color)
    {
      if (null != brep)
        DrawWireframeMesh(brep.m_mesh, color);
    }

    public void DrawBrep(IOnBrep brep, IOnColor color)
    {
      DrawBrep(brep, (uint)color);
    }
  }

  /// <summary>The host conduit through which the host's redraws run the older SDK's enabled conduits.</summary>
  internal class ConduitBridge : DisplayConduit
  {
    private static ConduitBridge m_bridge;
    private static Action<MRhinoDisplayPipeline, MRhinoViewport> m_dynamic;

    /// <summary>Redraws the view with draw run after its objects (a getter's dynamic drawing).</summary>
    internal static void DrawOnce(MRhinoView view, Action<MRhinoDisplayPipeline, MRhinoViewport> draw)
    {
      Enable();
      m_dynamic = draw;
      try
      {
        view.Redraw();
      }
      finally
      {
        m_dynamic = null;
      }
    }

    internal static void Enable()
    {
      if (null == m_bridge)
        m_bridge = new ConduitBridge();
      m_bridge.Enabled = true;
    }

    private static MRhinoDisplayPipeline Pipeline(DrawEventArgs e)
    {
      MRhinoViewport vp = MRhinoViewport.Wrap(e.Viewport);
      if (null == vp.m_pipeline)
        vp.m_pipeline = new MRhinoDisplayPipeline(e.Display, vp);
      return vp.m_pipeline;
    }

    private static IEnumerable<IRhinoObject> Objects(DrawEventArgs e)
    {
      return e.RhinoDoc.Objects.Where(o => o.Visible).Select(o => (IRhinoObject)IRhinoObject.Wrap(o)).ToList();
    }

    private static MDisplayPipelineMaterial MaterialOf(IRhinoObject obj)
    {
      Material m = obj.m_object.GetMaterial(true);
      return null == m ? new MDisplayPipelineMaterial() : new MDisplayPipelineMaterial(new IRhinoMaterial(m, obj.m_object.Document));
    }

    protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
    {
      OnBoundingBox box = new OnBoundingBox();
      MRhinoDisplayConduit.Run(Pipeline(e), MSupportChannels.SC_CALCBOUNDINGBOX, box, null, null);
      if (box.IsValid())
        e.IncludeBoundingBox(new BoundingBox(HostLink.ToHost(box.m_min), HostLink.ToHost(box.m_max)));
    }

    protected override void PreDrawObjects(DrawEventArgs e)
    {
      MRhinoDisplayConduit.Run(Pipeline(e), MSupportChannels.SC_PREDRAWOBJECTS, null, null, null);
    }

    /// <summary>After the objects: the object channel for each visible object, then the two last channels.</summary>
    protected override void PostDrawObjects(DrawEventArgs e)
    {
      MRhinoDisplayPipeline pipeline = Pipeline(e);
      MRhinoDisplayConduit.Run(pipeline, MSupportChannels.SC_DRAWOBJECT, null, Objects(e), MaterialOf);
      MRhinoDisplayConduit.Run(pipeline, MSupportChannels.SC_POSTDRAWOBJECTS, null, null, null);
      MRhinoDisplayConduit.Run(pipeline, MSupportChannels.SC_DRAWOVERLAY, null, null, null);
      m_dynamic?.Invoke(pipeline, MRhinoViewport.Wrap(e.Viewport));
      MRhinoViewport.Wrap(e.Viewport).m_pipeline = null;
    }
  }
}
