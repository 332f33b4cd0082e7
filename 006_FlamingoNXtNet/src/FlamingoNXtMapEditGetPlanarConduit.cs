/*
 * Draws planar widget data as the outline of its four corner points and marks hot corners with
 * stretch arrows. The corners are read by index from the shared point array, relying on the planar
 * enum order: bottom-left 0, bottom-right 1, top-left 2, top-right 3. The alternate drawing
 * extends the rectangle into a box along the Z axis.
 */
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  internal class FlamingoNXtMapEditGetPlanarConduit : FlamingoNXtMapEditConduit
  {
    public FlamingoNXtMapEditGetPlanarConduit(ref FlamingoNXtMapEditData data)
      : base(ref data)
    {
    }
    protected override void DrawMainSurface(ref MRhinoDisplayPipeline pipeline)
    {
      // The visiting order 0, 1, 3, 2 runs bottom-left, bottom-right, top-right, top-left and
      // back, which gives the perimeter instead of crossing diagonals.
      pipeline.DrawLine(m_Data.m_PointArray[0], m_Data.m_PointArray[1]);
      pipeline.DrawLine(m_Data.m_PointArray[1], m_Data.m_PointArray[3]);
      pipeline.DrawLine(m_Data.m_PointArray[3], m_Data.m_PointArray[2]);
      pipeline.DrawLine(m_Data.m_PointArray[2], m_Data.m_PointArray[0]);
    }

    protected override void DrawAlternateSurface(ref MRhinoDisplayPipeline pipeline)
    {
      DrawMainSurface(ref pipeline);

      // The box depth is the width length along unit Z, not the height, so a width length of 4
      // puts the top face 4 units above the rectangle.
      On3dVector vHeightOffset = new On3dVector(m_Data.m_Z);
      vHeightOffset *= m_Data.m_vWidth.Length();
      pipeline.DrawLine(m_Data.m_PointArray[0] + vHeightOffset,
                         m_Data.m_PointArray[1] + vHeightOffset);
      pipeline.DrawLine(m_Data.m_PointArray[1] + vHeightOffset,
                          m_Data.m_PointArray[3] + vHeightOffset);
      pipeline.DrawLine(m_Data.m_PointArray[3] + vHeightOffset,
                          m_Data.m_PointArray[2] + vHeightOffset);
      pipeline.DrawLine(m_Data.m_PointArray[2] + vHeightOffset,
                          m_Data.m_PointArray[0] + vHeightOffset);

      // These four edges join each corner to its offset copy, closing the box.
      pipeline.DrawLine(m_Data.m_PointArray[0],
                          m_Data.m_PointArray[0] + vHeightOffset);
      pipeline.DrawLine(m_Data.m_PointArray[1],
                          m_Data.m_PointArray[1] + vHeightOffset);
      pipeline.DrawLine(m_Data.m_PointArray[2],
                          m_Data.m_PointArray[2] + vHeightOffset);
      pipeline.DrawLine(m_Data.m_PointArray[3],
                          m_Data.m_PointArray[3] + vHeightOffset);

    }
    protected override void OnDrawHotCP(ref MRhinoDisplayPipeline pipeline, int iCP, On3dPoint point, OnColor color)
    {
      // Only the four corners, whose indices are below cp_x_axis, get arrows; axis handles draw
      // nothing here. Each corner shows arrows in both directions along all three axes.
      if (iCP < (int)FlamingoNXtMapEditPlanarData.kControlPoint.cp_x_axis)
      {
        FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, m_Data.m_X, color);
        FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, -m_Data.m_Y, color);
        FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, m_Data.m_Y, color);
        FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, -m_Data.m_X, color);
        FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, m_Data.m_Z, color);
        FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, -m_Data.m_Z, color);
      }
    }

  }
}
