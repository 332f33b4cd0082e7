/*=============================================================================*/
using System;

using System.Windows.Forms;

using MIROZO.Rhino;
using MIROZO.OpenNURBS;

using TallaVel;

using FlamingoNXtNet;
using FlamingoNXtNet.UI;
/*=============================================================================*/

namespace FlamingoNXtNet
{
  public class FlamingoNxtBatchRenderItemForm2 : Form
  {
  }
  #region class CPlaceCylinderDecalRadiusGetPoint
  /// <summary>
  /// Lets the user pick the radius of a decal wrapped on a cylinder. Each mouse move rebuilds a
  /// preview surface, which DynamicDraw shows with the decal texture. GetRadius then turns the
  /// picked point into scaled start, end and up vectors.
  /// </summary>
  class CPlaceCylinderDecalRadiusGetPoint : MRhinoGetPoint
  {
    On3dPoint m_ptLocation = new On3dPoint(OnUtil.On_origin);
    double m_nHeightRatio = 1;
    double m_nAngle = OnUtil.On_PI * 0.5;
    CPlaceSurfaceTexture m_Texture = null;
    On3dVector m_vStart;
    On3dVector m_vEnd;
    On3dVector m_vUp;
    OnBrep m_Brep = null;
    CSphereicalDecalTrackRadius m_SphereTrack = null;
    On3dPoint m_ptTracking = null;

    public IOn3dVector vStart { get { return m_vStart; } }
    public IOn3dVector vEnd { get { return m_vEnd; } }
    public IOn3dVector vUp { get { return m_vUp; } }

    public IRhinoCommand.result GetRadius(IOn3dPoint ptLocation, IOn3dVector vStart,
      IOn3dVector vEnd, IOn3dVector vUp, ref FlamingoNXtArDecal decal)
    {
      m_Texture = new CPlaceSurfaceTexture(decal.Name);
      if (null == m_Texture || !m_Texture.IsValid)
        return IRhinoCommand.result.failure;
      // Doubles keep the ratio fractional; for example, a decal 200 wide and 100 high gives 0.5.
      m_nHeightRatio = ((double)(decal.Height) / (double)(decal.Width));
      m_ptLocation.Set(ptLocation);
      m_vStart = new On3dVector(vStart);
      m_vEnd = new On3dVector(vEnd);
      m_vUp = new On3dVector(vUp);
      m_vStart.Unitize();
      m_vEnd.Unitize();
      m_vUp.Unitize();

      OnSphere sphereTrack = new OnSphere();
      // The plane has its origin at the location, its x axis along the start direction and its y
      // axis along up cross start; the radius of 5 is only a starting value for tracking.
      sphereTrack.plane = new OnPlane(m_ptLocation, m_vStart, OnUtil.ON_CrossProduct(vUp, vStart));
      sphereTrack.radius = 5;
      // The sweep angle is the absolute angle from start to end measured about up.
      m_nAngle = Math.Abs(Util.ComputeAngle(m_vStart, m_vEnd, m_vUp));
      // Rotates the sphere about its plane normal by minus half the sweep before it is handed to
      // the tracker.
      sphereTrack.Rotate(-1 * m_nAngle * 0.5, sphereTrack.plane.Normal());
      m_SphereTrack = new CSphereicalDecalTrackRadius(sphereTrack);
      SetBasePoint(m_ptLocation);
      DrawLineFromPoint(m_ptLocation, true);
      ConstrainToConstructionPlane(true);
      SetCommandPrompt(UI.Localization.LocalizeString("Radius", 141));
      GetPoint();
      if (CommandResult() != IRhinoCommand.result.success)
        return CommandResult();

      // Runs one last build at the final point; no brep means failure, for example when the point
      // equals the location.
      MakeBrep(Point());
      if (null == m_Brep)
        return IRhinoCommand.result.failure;

      // Start and end are the direction to the tracked point rotated by minus and plus half the
      // sweep about the tracking normal, scaled to its distance. Up is the normal scaled by arc
      // length times the height ratio. For example, a sweep of pi/2, a distance of 10 and a ratio
      // of 0.5 give an up length of about 7.85.
      On3dVector vDir = m_ptTracking - m_ptLocation;
      double len = vDir.Length();
      vDir.Unitize();
      IOn3dVector vNormal = m_SphereTrack.TrackingSphere.plane.Normal();
      vDir.Rotate(-1 * m_nAngle * 0.5, vNormal);
      m_vStart.Set(vDir.x, vDir.y, vDir.z);
      m_vStart *= len;
      vDir.Rotate(m_nAngle, vNormal);
      m_vEnd.Set(vDir.x, vDir.y, vDir.z);
      m_vEnd *= len;
      m_vUp.Set(vNormal.x, vNormal.y, vNormal.z);
      m_vUp *= m_nAngle * len * m_nHeightRatio;

      return IRhinoCommand.result.success;
    }


    /// <summary>
    /// Leaves m_Brep as it was when the point equals the location, its distance to the sphere
    /// center or the resulting height is below the square-root epsilon, or the tracker returns no
    /// sphere.
    /// </summary>
    protected void MakeBrep(IOn3dPoint point)
    {
      if (point.CompareTo(m_ptLocation) != 0)
      {
        On3dPoint ptTracking = new On3dPoint(point);
        On3dVector vDir = ptTracking - m_SphereTrack.Sphere.Center();
        double len = vDir.Length();
        if (len > OnUtil.On_SQRT_EPSILON)
        {
          // The height is the arc length times the decal height ratio, so the patch keeps the
          // decal's aspect.
          double height = m_nAngle * len * m_nHeightRatio;
          if (height > OnUtil.On_SQRT_EPSILON)
          {
            OnRevSurface pRevSurface = OnRevSurface.New();
            if (pRevSurface != null)
            {
              OnSphere sphere = m_SphereTrack.TrackOnSphere(point);
              if (null != sphere)
              {
                m_SphereTrack.TrackingSphere = sphere;
                if (null == m_ptTracking)
                  m_ptTracking = new On3dPoint();
                m_ptTracking.Set(ptTracking);
                On3dVector vNormal = new On3dVector(sphere.plane.Normal());

                // Revolving a line of that height, parallel to the normal, about an axis through
                // the location from minus to plus half the sweep gives a cylindrical patch.
                pRevSurface.m_curve = new OnLineCurve(ptTracking, ptTracking + vNormal * height);
                pRevSurface.m_axis = new OnLine(m_ptLocation, m_ptLocation + vNormal * height);
                pRevSurface.SetAngleRadians(-1 * m_nAngle * 0.5, m_nAngle * 0.5);

                // The previous brep is passed in along with the new surface.
                m_Brep = OnUtil.ON_BrepRevSurface(ref pRevSurface, false, false, m_Brep);
              }
            }
          }
        }
      }
    }

    public override void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, System.Drawing.Point view_wnd_point)
    {
      base.OnMouseMove(vp, nFlags, point, view_wnd_point);

      // Rebuilds the preview on every mouse move so that DynamicDraw shows the current radius.
      MakeBrep(point);
    }

    public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
    {
      base.DynamicDraw(hdc, viewport, pt);

      if (null != m_Brep)
      {
        if (m_Brep.IsValid())
        {
          viewport.DrawBrep(m_Brep);
          MRhinoDisplayPipeline pipe = viewport.DisplayPipeline();

          // Draws a shaded pass with the transparent decal material over the wireframe, but only
          // when a pipeline and a valid texture exist.
          if (null != pipe && null != m_Texture && m_Texture.IsValid)
            pipe.DrawShadedBrep(ref m_Brep, m_Texture.DisplayMaterialTransparent);


        }
      }

    }
  }
  #endregion class CPlaceCylinderDecalRadiusGetPoint
}
