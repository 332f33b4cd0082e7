/*
 * Defines planar widget data: a rectangle of four corner points plus three axis handles, seven
 * points in all. The enum order is the array layout, with corners at 0–3 and the X, Y, Z handles
 * at 4–6, matching the index properties the base class uses. The class places the corners, reports
 * which points can be dragged, supplies a tooltip per point and creates the planar conduit that
 * draws it.
 */
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  public class FlamingoNXtMapEditPlanarData : FlamingoNXtMapEditData
  {
    public enum kControlPoint
    {
      cp_bottom_left,
      cp_bottom_right,
      cp_top_left,
      cp_top_right,
      cp_x_axis,
      cp_y_axis,
      cp_z_axis,
      cp_invalid
    }

    /// <summary>
    /// bCylinderMode becomes the base's draw-alternate flag, which makes the planar conduit draw a
    /// box.
    /// </summary>
    public FlamingoNXtMapEditPlanarData(On3dPoint ptOrigin, On3dVector vWidth, On3dVector vHeight, bool bCylinderMode, bool inPlaceMode)
      : base(ptOrigin, vWidth, vHeight, bCylinderMode, inPlaceMode)
    {
    }
    public override FlamingoNXtMapEditData Duplicate()
    {
      // Builds a fresh object from origin, width and height, so handle positions are recomputed at
      // the gizmo size rather than copied.
      return new FlamingoNXtMapEditPlanarData(Origin, m_vWidth, m_vHeight, m_bDrawAlternate, InPlaceMode);
    }
    public override FlamingoNXtMapEditConduit NewFlamingoNXtMapEditConduit(ref FlamingoNXtMapEditData data)
    {
      return new FlamingoNXtMapEditGetPlanarConduit(ref data);
    }
    protected override void OnEndInitialize(On3dPoint ptOrigin, On3dVector vWidth, On3dVector vHeight, bool bDrawAlternate)
    {
      // Bottom-left is the origin. With origin (0,0,0), width (4,0,0) and height (0,2,0), the
      // other corners are (4,0,0), (4,2,0) and (0,2,0). Only indices 0–3 are written, so the
      // repeated call from Initialize leaves the axis handles alone.
      m_PointArray[(int)kControlPoint.cp_bottom_left].Set(ptOrigin);
      m_PointArray[(int)kControlPoint.cp_bottom_right].Set(ptOrigin + vWidth);
      m_PointArray[(int)kControlPoint.cp_top_right].Set(ptOrigin + vWidth + vHeight);
      m_PointArray[(int)kControlPoint.cp_top_left].Set(ptOrigin + vHeight);

    }

    public override int ControlPointCount
    {
      get { return 7; }
    }
    public override int OriginPointArrayIndex
    {
      get { return 0; }
    }
    /// <summary>
    /// The center index is the bottom-left corner, the same point as the origin.
    /// </summary>
    public override int CenterPointArrayIndex
    {
      get { return OriginPointArrayIndex; }
    }

    public override int XAxisPointArrayIndex
    {
      get { return 4; }
    }
    public override int YAxisPointArrayIndex
    {
      get { return 5; }
    }
    public override int ZAxisPointArrayIndex
    {
      get { return 6; }
    }
    public override bool IsMoveableControlPoint(int cp)
    {
      // The corners, 0–3, are draggable; the axis handles and cp_invalid are not.
      return cp < (int)kControlPoint.cp_x_axis;
    }
    public override string ToolTip(int iCP)
    {
      // Each handle's text names the axis its base circle turns around: XCircle lies in the X-Y
      // plane, so the X handle reads rotate over Z, and likewise Y over X and Z over Y. Indices
      // outside the enum get the default text.
      switch ((kControlPoint)iCP)
      {
        case kControlPoint.cp_top_left:
          return Localization.LocalizeString("Top left", 364);
        case kControlPoint.cp_top_right:
          return Localization.LocalizeString("Top right", 366);
        case kControlPoint.cp_bottom_left:
          return Localization.LocalizeString("Bottom left", 367);
        case kControlPoint.cp_bottom_right:
          return Localization.LocalizeString("Bottom right", 369);
        case kControlPoint.cp_x_axis:
          return Localization.LocalizeString("Rotate over Z axis", 373);
        case kControlPoint.cp_y_axis:
          return Localization.LocalizeString("Rotate over X axis", 374);
        case kControlPoint.cp_z_axis:
          return Localization.LocalizeString("Rotate over Y axis", 375);
        default:
          return Localization.LocalizeString("Unknown ToolTip", 376);
      }
    }
  }
}
