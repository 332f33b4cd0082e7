// Stand-in for the host's older .NET SDK: the getters that ask the user for points and objects on the
// command line, and command results.
using System;
using System.Collections.Generic;
using System.Drawing;
using MIROZO.OpenNURBS;

namespace MIROZO.Rhino
{
  public class IRhinoCommand
  {
    public enum result
    {
      success,
      cancel,
      nothing,
      failure
    }
  }

  public class IRhinoCommandContext
  {
  }

  /// <summary>What a command runs with (nothing reads the document it is made for).</summary>
  public class MRhinoCommandContext : IRhinoCommandContext
  {
    public MRhinoCommandContext(MRhinoDoc doc)
    {
    }

    public void Dispose()
    {
    }
  }

  /// <summary>The command option the user picked.</summary>
  public class IRhinoCommandOption
  {
    public int m_option_index;
  }

  public class IRhinoGet
  {
    public enum result
    {
      no_result,
      cancel,
      nothing,
      option,
      point
    }
  }

  public abstract class MRhinoGet : IRhinoGet
  {
    protected string m_prompt = string.Empty;
    protected bool m_accept_nothing;
    protected readonly List<string> m_options = new List<string>();
    protected IRhinoGet.result m_result = IRhinoGet.result.no_result;
    protected IRhinoCommandOption m_option;
    protected On3dPoint m_point = new On3dPoint();
    protected MRhinoView m_view;

    public void SetCommandPrompt(string prompt)
    {
      m_prompt = prompt;
    }

    public void AcceptNothing(bool bAcceptNothing = true)
    {
      m_accept_nothing = bAcceptNothing;
    }

    /// <summary>Adds an option the user can type; returns its index (from 1).</summary>
    public int AddCommandOption(string option_name)
    {
      m_options.Add(option_name);
      return m_options.Count;
    }

    public IRhinoGet.result GetResult()
    {
      return m_result;
    }

    public IRhinoCommandOption Option()
    {
      return m_option;
    }

    public On3dPoint Point()
    {
      return m_point;
    }

    public MRhinoView View()
    {
      return m_view;
    }

    /// <summary>The command result of the last get: success for a point or option.</summary>
    public IRhinoCommand.result CommandResult()
    {
      switch (m_result)
      {
        case IRhinoGet.result.cancel:
        case IRhinoGet.result.no_result:
          return IRhinoCommand.result.cancel;
        case IRhinoGet.result.nothing:
          return IRhinoCommand.result.nothing;
        default:
          return IRhinoCommand.result.success;
      }
    }

    /// <summary>
    /// Reads one answer from the host's command line: a point "x,y,z", an option name, or nothing; the
    /// result is stored and returned.
    /// </summary>
    protected IRhinoGet.result Ask(bool wantPoint)
    {
      m_option = null;
      string answer = HostInput.ReadAnswer(m_prompt, m_options.ToArray());
      m_view = RhUtil.RhinoApp().ActiveView();
      if (null == answer)
        return m_result = IRhinoGet.result.cancel;
      answer = answer.Trim();
      if (0 == answer.Length)
        return m_result = m_accept_nothing ? IRhinoGet.result.nothing : IRhinoGet.result.cancel;
      for (int i = 0; i < m_options.Count; i++)
      {
        if (string.Equals(answer.TrimStart('_'), m_options[i], StringComparison.OrdinalIgnoreCase))
        {
          m_option = new IRhinoCommandOption { m_option_index = i + 1 };
          return m_result = IRhinoGet.result.option;
        }
      }
      if (wantPoint && HostInput.TryParsePoint(answer, m_point))
        return m_result = IRhinoGet.result.point;
      return m_result = IRhinoGet.result.cancel;
    }
  }

  public class MRhinoGetPoint : MRhinoGet
  {
    private Func<IOn3dPoint, On3dPoint> m_constraint;
    private readonly On3dPointArray m_snap_points = new On3dPointArray();

    /// <summary>How near (in pixels of the view) a point must come to a snap point to land on it.</summary>
    private const double SnapRadius = 10.0;
    private On3dPoint m_base_point;
    private bool m_construction_plane;

    public void SetBasePoint(IOn3dPoint base_point, bool bShowDistanceInStatusBar = false)
    {
      m_base_point = new On3dPoint(base_point);
    }

    /// <summary>The base point set (the origin when none is).</summary>
    public On3dPoint BasePoint()
    {
      return m_base_point ?? new On3dPoint();
    }

    public void DrawLineFromPoint(IOn3dPoint start_point, bool bShowDistanceInStatusBar)
    {
      if (null == m_base_point)
        m_base_point = new On3dPoint(start_point);
    }

    public void ClearSnapPoints()
    {
      m_snap_points.Empty();
    }

    public void AddSnapPoints(On3dPointArray points)
    {
      foreach (On3dPoint p in points)
        m_snap_points.Append(p);
    }

    /// <summary>The snap point nearest point on the screen within SnapRadius pixels, else point.</summary>
    private On3dPoint Snap(On3dPoint point)
    {
      if (null == m_view || 0 == m_snap_points.Count())
        return point;
      OnXform w2s = new OnXform();
      m_view.ActiveViewport().VP().GetXform(IOn.coordinate_system.world_cs, IOn.coordinate_system.screen_cs, ref w2s);
      On3dPoint s = w2s * point, best = point;
      double dist = SnapRadius;
      foreach (On3dPoint p in m_snap_points)
      {
        On3dPoint q = w2s * p;
        double d = Math.Sqrt((q.x - s.x) * (q.x - s.x) + (q.y - s.y) * (q.y - s.y));
        if (d <= dist)
        {
          dist = d;
          best = new On3dPoint(p);
        }
      }
      return best;
    }

    public void PermitObjectSnap(bool bPermit)
    {
    }

    public void PermitOrthoSnap(bool bPermit)
    {
    }

    public void ConstrainToConstructionPlane(bool bThroughBasePoint)
    {
      m_construction_plane = true;
      m_constraint = null;
    }

    /// <summary>Points picked land on the plane.</summary>
    public bool Constrain(IOnPlane plane)
    {
      OnPlane p = new OnPlane(plane);
      m_constraint = pt => p.ClosestPointTo(pt);
      return true;
    }

    /// <summary>Points picked land on the line through the two points.</summary>
    public bool Constrain(IOn3dPoint from, IOn3dPoint to)
    {
      return Constrain(new OnLine(from, to));
    }

    public bool Constrain(IOnLine line)
    {
      OnLine l = new OnLine(line.from, line.to);
      m_constraint = pt => l.ClosestPointTo(pt);
      return true;
    }

    public bool Constrain(IOnArc arc)
    {
      OnArc a = new OnArc(arc);
      m_constraint = pt => a.ClosestPointTo(pt);
      return true;
    }

    public bool Constrain(IOnSphere sphere)
    {
      OnSphere s = new OnSphere(sphere);
      m_constraint = pt => s.ClosestPointTo(pt);
      return true;
    }

    public bool Constrain(IOnBrep brep)
    {
      OnBrep b = new OnBrep(brep);
      m_constraint = pt => b.ClosestPointTo(pt);
      return true;
    }

    /// <summary>Called as the mouse moves with the point under it (here once, with the typed point).</summary>
    public virtual void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, Point view_wnd_point)
    {
    }

    public virtual void OnMouseDown(MRhinoViewport vp, uint nFlags, IOn3dPoint point, Point view_wnd_point)
    {
    }

    /// <summary>Draws the dynamic feedback (a line from the base point).</summary>
    public virtual void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
    {
      MRhinoDisplayPipeline dp = null == viewport ? null : viewport.DisplayPipeline();
      if (null != m_base_point && null != dp)
        dp.DrawLine(m_base_point, pt);
    }

    /// <summary>
    /// Asks for a point; a typed point is put through the constraint, then the mouse overrides are called
    /// with it as if the mouse had moved there and been pressed.
    /// </summary>
    public IRhinoGet.result GetPoint(bool bOnMouseUp = false)
    {
      IRhinoGet.result rc = Ask(true);
      if (IRhinoGet.result.point != rc)
        return rc;
      if (null != m_constraint)
        m_point = m_constraint(m_point);
      else if (m_construction_plane && null != m_view)
        m_point = m_view.ActiveViewport().m_v.m_cplane.ClosestPointTo(m_point);
      m_point = Snap(m_point);
      MRhinoViewport vp = null == m_view ? null : m_view.ActiveViewport();
      System.Drawing.Point screen = System.Drawing.Point.Empty;
      OnMouseMove(vp, 0, m_point, screen);
      if (null != vp)
        ConduitBridge.DrawOnce(m_view, (p, v) => DynamicDraw(IntPtr.Zero, v, m_point));
      OnMouseDown(vp, 0, m_point, screen);
      return rc;
    }
  }

  public class MRhinoGetObject : MRhinoGet
  {
    /// <summary>Which objects may be picked; the default takes any visible, undeleted object.</summary>
    public virtual bool CustomGeometryFilter(IRhinoObject rh_object, IOnGeometry geometry, OnCOMPONENT_INDEX component_index)
    {
      return null != rh_object && !rh_object.IsDeleted() && rh_object.IsVisible();
    }
  }
}
