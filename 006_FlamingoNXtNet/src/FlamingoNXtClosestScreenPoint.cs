/*
 * Finds which of a set of world points lies nearest, on screen, to a given center, and only within
 * a pixel radius. Every overload reduces to the first one: a 3D center is projected with the same
 * world-to-screen transform, and a view is replaced by its active viewport.
 */
using System.Drawing;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;

namespace FlamingoNXtNet
{
  public sealed class FlamingoNXtClosestScreenPoint
  {
    public static int PointIndex(On2dPoint center, double radius, IRhinoViewport view, On3dPointArray points, ref double dist_out, ref Point screen_point_out)
    {
      OnXform xform1 = new OnXform();
      view.VP().GetXform(IOn.coordinate_system.world_cs, IOn.coordinate_system.screen_cs, ref xform1);
      double d1 = 0.0;
      int index = 0;
      int count = ((ArrayOn3dPoint) points).Count();
      if (count < 1)
        return -1;
      // The first point seeds the best distance, and strict less-than keeps the earlier index on
      // ties. For example, a center at (100,100) with points projecting to (110,100) and (103,104)
      // gives distances 10 and 5, so the result is index 1 with distance 5.
      for (int index1 = 0; index1 < count; ++index1)
      {
        On2dPoint point = (On2dPoint) ((IOn3dPoint) (xform1 * (IOn3dPoint) ((ArrayOn3dPoint) points)[index1]));
        double d2 = (point - (IOn2dPoint) center).Length();
        if (index1 < 1)
        {
          screen_point_out.X = OnUtil.ON_Round(point.x);
          screen_point_out.Y = OnUtil.ON_Round(point.y);
          d1 = d2;
        }
        else if (d2 < d1)
        {
          index = index1;
          d1 = d2;
          screen_point_out.X = OnUtil.ON_Round(point.x);
          screen_point_out.Y = OnUtil.ON_Round(point.y);
        }
      }
      // Beyond the radius the result is -1 and dist_out is left unchanged, although
      // screen_point_out already holds the nearest point's rounded position; with radius 4, the
      // example above returns -1.
      if (d1 > radius)
        return -1;
      dist_out = d1;
      return index;
    }

    public static int PointIndex(On3dPoint center, double radius, IRhinoViewport view, On3dPointArray points, ref double dist_out, ref Point screen_point)
    {
      OnXform xform = new OnXform();
      view.VP().GetXform(IOn.coordinate_system.world_cs, IOn.coordinate_system.screen_cs, ref xform);
      On2dPoint onPoint2d = (On2dPoint) ((IOn3dPoint) (xform * (IOn3dPoint) center));
      return FlamingoNXtClosestScreenPoint.PointIndex(onPoint2d, radius, view, points, ref dist_out, ref screen_point);
    }

    public static int PointIndex(On2dPoint center, double radius, IRhinoView view, On3dPointArray points, ref double dist_out, ref Point screen_point)
    {
      return FlamingoNXtClosestScreenPoint.PointIndex(center, radius, (IRhinoViewport) view.ActiveViewport(), points, ref dist_out, ref screen_point);
    }

    public static int PointIndex(On3dPoint center, double radius, IRhinoView view, On3dPointArray points, ref double dist_out, ref Point screen_point)
    {
      return FlamingoNXtClosestScreenPoint.PointIndex(center, radius, (IRhinoViewport) view.ActiveViewport(), points, ref dist_out, ref screen_point);
    }
  }
}
