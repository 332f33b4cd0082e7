/*
 * Draws sphere widget data as a wireframe around its origin and shows move arrows on the hot
 * center point. Both drawings take their radius from half the width vector's length and orient
 * themselves with the data's unit X, Y, Z frame; the height vector is not used. Nothing is drawn
 * when the pipeline has no viewport.
 */
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  internal class FlamingoNXtMapEditGetSphereConduit : FlamingoNXtMapEditConduit
  {

    public FlamingoNXtMapEditGetSphereConduit(ref FlamingoNXtMapEditData data)
      : base(ref data)
    {
    }
    protected override void DrawMainSurface(ref MRhinoDisplayPipeline pipeline)
    {
      MRhinoViewport viewport = pipeline.GetRhinoVP();
      if (viewport != null)
      {
        double width = m_Data.m_vWidth.Length();

        // A width length of 10 gives radius 5. The three circles lie in the X-Y, X-Z and Y-Z
        // planes, tracing a sphere.
        double radius = width * 0.5;
        On3dPoint ptOrigin = m_Data.Origin;

        viewport.DrawCircle(new OnCircle(m_Data.Plane, radius));
        viewport.DrawCircle(new OnCircle(
            new OnPlane(ptOrigin, m_Data.m_X, m_Data.m_Z), radius));
        viewport.DrawCircle(new OnCircle(
            new OnPlane(ptOrigin, m_Data.m_Y, m_Data.m_Z), radius));
      }

    }

    protected override void DrawAlternateSurface(ref MRhinoDisplayPipeline pipeline)
    {
      MRhinoViewport viewport = pipeline.GetRhinoVP();
      if (viewport != null)
      {
        double width = m_Data.m_vWidth.Length();

        double radius = width * 0.5;
        // Reusing width as the radius makes the Z offset equal to the radius, so the alternate
        // shape is a cylinder whose height is twice the radius, which is the full width.
        width = radius;
        On3dVector m_vHeightOffset = m_Data.m_Z * width;
        On3dPoint ptOrigin = m_Data.Origin;

        // The circles sit at heights 0, radius and 2 × radius along Z, so radius 5 places them at
        // 0, 5 and 10.
        viewport.DrawCircle(new OnCircle(m_Data.Plane, radius));
        viewport.DrawCircle(new OnCircle(
            new OnPlane(ptOrigin + m_vHeightOffset, m_Data.m_X, m_Data.m_Y), radius));
        viewport.DrawCircle(new OnCircle(
            new OnPlane(ptOrigin + (m_vHeightOffset * 2.0), m_Data.m_X, m_Data.m_Y), radius));

        // Four side lines at ±X and ±Y times the radius run from the base circle up to the top
        // one.
        pipeline.DrawLine(
            ptOrigin + (m_Data.m_X * radius),
            ptOrigin + (m_vHeightOffset * (float)(2.0)) + (m_Data.m_X * radius));
        pipeline.DrawLine(
            ptOrigin - (m_Data.m_X * radius),
            ptOrigin + (m_vHeightOffset * (float)(2.0)) - (m_Data.m_X * radius));
        pipeline.DrawLine(
            ptOrigin + (m_Data.m_Y * radius),
            ptOrigin + (m_vHeightOffset * (float)(2.0)) + (m_Data.m_Y * radius));
        pipeline.DrawLine(
           ptOrigin - (m_Data.m_Y * radius),
           ptOrigin + (m_vHeightOffset * (float)(2.0)) - (m_Data.m_Y * radius));
      }

    }
    protected override void OnDrawHotCP(ref MRhinoDisplayPipeline pipeline, int iCP, On3dPoint point, OnColor color)
    {
      // Only the center point gets arrows; axis handles and unknown indices fall through and draw
      // nothing.
      switch ((FlamingoNXtMapEditSphereData.kControlPoint)iCP)
      {
        case FlamingoNXtMapEditSphereData.kControlPoint.cp_center:
          DrawMoveArrows(ref pipeline, point, color);
          break;
        default:
          break;
      }
    }

  }
}
