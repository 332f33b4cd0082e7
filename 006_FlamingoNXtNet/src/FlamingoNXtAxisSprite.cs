/*
 * Draws a three-axis gizmo in which each axis is a line from a shared origin to an end point,
 * capped by a cone and a narrower cylinder, in the application's grid axis colors. Initialize
 * builds the cones from the origin and the three axis end points. Transform moves the origin and
 * the cones together, and Draw renders all three axes. Initialize has to run before Draw, because
 * the origin and cones start as default-constructed values.
 */
using System;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using System.Linq;

namespace FlamingoNXtNet
{  
  public class FlamingoNXtAxisSprite
  {

    On3dPoint m_ptOrigin = new On3dPoint();

    OnCone m_xCone = new OnCone();
    OnCone m_yCone = new OnCone();
    OnCone m_zCone = new OnCone();

    OnColor m_crX = new OnColor();
    OnColor m_crY = new OnColor();
    OnColor m_crZ = new OnColor();

    public FlamingoNXtAxisSprite()
    {
      m_crX = RhUtil.RhinoApp().AppSettings().GridXAxisColor();
      m_crY = RhUtil.RhinoApp().AppSettings().GridYAxisColor();
      m_crZ = RhUtil.RhinoApp().AppSettings().GridZAxisColor();
    }

    public void Initialize(On3dPoint ptOrigin, On3dPoint ptX, On3dPoint ptY, On3dPoint ptZ)
    {
      m_ptOrigin.Set(ptOrigin);

      // Each vector points from an axis end back toward the origin, so each cone's plane sits at
      // the end point with its axis aimed at the origin.
      On3dVector vX = ptOrigin - ptX;
      On3dVector vY = ptOrigin - ptY;
      On3dVector vZ = ptOrigin - ptZ;

      // The size comes from the X and Y distances only: with lengths 8 and 12, len is 2 and rad is
      // 0.5.
      double len = Math.Min(vX.Length(), vY.Length()) * 0.25;
      double rad = len * 0.25;

      m_xCone.Create(new OnPlane(ptX, vX), len, rad);
      m_yCone.Create(new OnPlane(ptY, vY), len, rad);
      m_zCone.Create(new OnPlane(ptZ, vZ), len, rad);
    }

    public void Transform(IOnXform X)
    {
      // A null or invalid transform leaves the sprite unchanged; otherwise the origin and all
      // cones move together, so the lines drawn between them stay joined.
      if (X == null || !X.IsValid()) return;

      m_ptOrigin.Transform(X);
      m_xCone.Transform(X);
      m_yCone.Transform(X);
      m_zCone.Transform(X);
    }

    public void Draw(ref MRhinoDisplayPipeline pl, bool bShaded)
    {
      DrawAxisArrow(ref pl, m_ptOrigin, m_xCone, m_crX, bShaded);
      DrawAxisArrow(ref pl, m_ptOrigin, m_yCone, m_crY, bShaded);
      DrawAxisArrow(ref pl, m_ptOrigin, m_zCone, m_crZ, bShaded);
    }

    protected void DrawAxisArrow(ref MRhinoDisplayPipeline pl, On3dPoint ptOrigin, OnCone cone_src, OnColor color, bool bShaded)
    {
      OnCone cone = new OnCone(cone_src);
      pl.PushObjectColor((uint)color);

      On3dPoint ptConeBase = new On3dPoint(cone.CircleAt(0.0).Center());
      pl.DrawLine(ptOrigin, ptConeBase);

      DrawAxisSpriteCone(ref pl, cone, (ptOrigin - ptConeBase).Length(), color, bShaded );

      OnCircle target_circle = cone.CircleAt(cone.height);
      OnCylinder cylinderEnd = new OnCylinder(target_circle, (ptOrigin - ptConeBase).Length() - cone.height);
      cylinderEnd.circle.radius = target_circle.radius * 0.50;
      if (bShaded)
      {
        OnBrep cylinder_brep = OnUtil.ON_BrepCylinder(cylinderEnd, true, true);
        if (cylinder_brep != null)
        {
          pl.DrawShadedBrep(ref cylinder_brep);
        }
        else
        {
          pl.GetRhinoVP().DrawCylinder(cylinderEnd);
        }
      }
      else
      {
        pl.GetRhinoVP().DrawCylinder(cylinderEnd);
      }

      pl.PopObjectColor();
    }

    protected void DrawAxisSpriteCone(ref MRhinoDisplayPipeline pl, OnCone cone_x, double max_len, OnColor color, bool bShaded)
    {
      double scale = 1.0;
      // The cone height is capped both by AxisSpriteConeHeightInPixels divided by the
      // world-to-screen scale at the cone's origin and by max_len. For example, a scale of 10
      // gives 3, so a max_len of 5 yields height 3 and radius 0.75.
      pl.GetRhinoVP().VP().GetWorldToScreenScale(cone_x.plane.origin, ref scale);
      double d = Math.Min(max_len, FlamingoNXtAxisSprite.AxisSpriteConeHeightInPixels / scale);
      OnCone cone = new OnCone(cone_x.plane, d, d * 0.25);
      cone_x = cone;
      if (bShaded)
      {
        var brep_cone = OnUtil.ON_BrepCone(cone, true);
        if (brep_cone != null)
        {
          pl.DrawShadedBrep(ref brep_cone);
        }
        else
        {
          pl.GetRhinoVP().DrawCone(cone);
        }
      }

      pl.GetRhinoVP().DrawCone(cone);
    }

    public static int AxisSpriteConeHeightInPixels
    {
      get { return 30; }
    }
  }
}
