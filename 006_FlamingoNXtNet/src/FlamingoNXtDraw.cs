/*
 * Draws screen-space overlays. DrawStretchArrow turns a world point and direction into a
 * fixed-size, double-headed arrow measured in pixels. It uses ProjectToScreen, which maps world
 * coordinates to screen coordinates through the viewport's world-to-screen transform.
 */
using System.Drawing.Drawing2D;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  internal sealed class FlamingoNXtDraw
  {
    public static void DrawStretchArrow(ref MRhinoDisplayPipeline pl, On3dPoint pt, On3dVector dir, OnColor cr)
    {
      MRhinoViewport mrhinoViewport = pl == null ? (MRhinoViewport) null : pl.GetRhinoVP();
      if (mrhinoViewport == null)
        return;
      On3dVector on3dVector = new On3dVector((IOn3dVector) dir);
      on3dVector.Unitize();
      // The on-screen direction is found by projecting the point and a second point two units
      // further along the unit direction, so the arrow follows the direction as seen in this view
      // at any zoom.
      On2dPoint on2dPoint1 = FlamingoNXtDraw.ProjectToScreen(ref mrhinoViewport, pt);
      On2dPoint on2dPoint2 = FlamingoNXtDraw.ProjectToScreen(ref mrhinoViewport, pt + (IOn3dVector) (on3dVector * 2.0));
      On2dVector on2dVector1 = on2dPoint2 - (IOn2dPoint) on2dPoint1;
      On2dVector on2dVector2 = new On2dVector();
      on2dVector2.PerpendicularTo((IOn2dVector) on2dVector1);
      on2dVector1.Unitize();
      on2dVector2.Unitize();
      // The shaft runs 25 pixels on each side of the projected point, 50 pixels in all.
      On2dPoint on2dPoint3 = on2dPoint1 + (IOn2dVector) (on2dVector1 * 25.0);
      On2dPoint on2dPoint4 = on2dPoint1 - (IOn2dVector) (on2dVector1 * 25.0);
      bool bForceImmediateDraw = false;
      pl.Draw2dLine(Util.On2dPointToPoint(on2dPoint3), Util.On2dPointToPoint(on2dPoint4), DashStyle.Solid, 1U, (uint) cr, bForceImmediateDraw);
      // Each head is two strokes from a shaft end, reaching about 8.3 pixels back along the shaft
      // and about 4.2 pixels to either side; the other end mirrors this by adding along the shaft
      // instead.
      pl.Draw2dLine(Util.On2dPointToPoint(on2dPoint3), Util.On2dPointToPoint(on2dPoint3 - (IOn2dVector) (on2dVector1 * 8.333333333333334) + (IOn2dVector) (on2dVector2 * 4.166666666666667)), DashStyle.Solid, 1U, (uint) cr, bForceImmediateDraw);
      pl.Draw2dLine(Util.On2dPointToPoint(on2dPoint3), Util.On2dPointToPoint(on2dPoint3 - (IOn2dVector) (on2dVector1 * 8.333333333333334) - (IOn2dVector) (on2dVector2 * 4.166666666666667)), DashStyle.Solid, 1U, (uint) cr, bForceImmediateDraw);
      pl.Draw2dLine(Util.On2dPointToPoint(on2dPoint4), Util.On2dPointToPoint(on2dPoint4 + (IOn2dVector) (on2dVector1 * 8.333333333333334) + (IOn2dVector) (on2dVector2 * 4.166666666666667)), DashStyle.Solid, 1U, (uint) cr, bForceImmediateDraw);
      pl.Draw2dLine(Util.On2dPointToPoint(on2dPoint4), Util.On2dPointToPoint(on2dPoint4 + (IOn2dVector) (on2dVector1 * 8.333333333333334) - (IOn2dVector) (on2dVector2 * 4.166666666666667)), DashStyle.Solid, 1U, (uint) cr, bForceImmediateDraw);
    }

    public static On2dPoint ProjectToScreen(ref MRhinoViewport v, On3dPoint pt)
    {
      OnXform xform = new OnXform();
      v.VP().GetXform(IOn.coordinate_system.world_cs, IOn.coordinate_system.screen_cs, ref xform);
      return (On2dPoint) ((IOn3dPoint) (xform * (IOn3dPoint) pt));
    }
  }
}
