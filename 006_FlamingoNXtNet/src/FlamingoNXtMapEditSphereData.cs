/*
 * Defines sphere widget data: a center point at index 0 plus X, Y and Z axis handles at 1–3, four
 * points in all, matching the enum order. Only the center is placed here, and only it can be
 * dragged. The base class places the handles, and the sphere conduit does the drawing.
 */
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  public class FlamingoNXtMapEditSphereData : FlamingoNXtMapEditData
  {
    public enum kControlPoint
    {
      cp_center,
      cp_x_axis,
      cp_y_axis,
      cp_z_axis,
      cp_invalid
    }

    public FlamingoNXtMapEditSphereData(On3dPoint ptOrigin, On3dVector vWidth, On3dVector vHeight, bool bCylinderMode, bool inPlaceMode)
      : base(ptOrigin, vWidth, vHeight, bCylinderMode, inPlaceMode)
    {
    }

    public override FlamingoNXtMapEditData Duplicate()
    {
      // Recreates the object from origin, width and height, so the copy's handles are rebuilt at
      // the gizmo size.
      return new FlamingoNXtMapEditSphereData(Origin, m_vWidth, m_vHeight, m_bDrawAlternate,InPlaceMode);
    }
    public override FlamingoNXtMapEditConduit NewFlamingoNXtMapEditConduit(ref FlamingoNXtMapEditData data)
    {
      return new FlamingoNXtMapEditGetSphereConduit(ref data);
    }
    protected override void OnEndInitialize(On3dPoint ptOrigin, On3dVector vWidth, On3dVector vHeight, bool bDrawAlternate)
    {
      // Writes only the center. The sphere's size lives in the width vector, which the conduit
      // halves into a radius.
      m_PointArray[0].Set(ptOrigin);
    }

    public override bool IsMoveableControlPoint(int cp)
    {
      // Only the center moves; the handles at 1–3 carry rotate tooltips instead.
      return (0 == cp);
    }

    public override int ControlPointCount
    {
      get { return 4; }
    }
    public override int OriginPointArrayIndex
    {
      get { return 0; }
    }
    /// <summary>
    /// The origin and the center are the same point.
    /// </summary>
    public override int CenterPointArrayIndex
    {
      get { return 0; }
    }

    public override int XAxisPointArrayIndex
    {
      get { return 1; }
    }
    public override int YAxisPointArrayIndex
    {
      get { return 2; }
    }
    public override int ZAxisPointArrayIndex
    {
      get { return 3; }
    }

    public override string ToolTip(int iCP)
    {
      // Indices other than 0–3 get the unknown text.
      switch ((kControlPoint)iCP)
      {
        case kControlPoint.cp_center:
          return Localization.LocalizeString("Center", 377);
        case kControlPoint.cp_x_axis:
          return Localization.LocalizeString("Rotate over Z axis", 378);
        case kControlPoint.cp_y_axis:
          return Localization.LocalizeString("Rotate over X axis", 379);
        case kControlPoint.cp_z_axis:
          return Localization.LocalizeString("Rotate over Y axis", 380);
        default:
          return Localization.LocalizeString("Unknown ToolTip", 381);
      }
    }
  }
}
