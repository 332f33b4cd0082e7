/*
 * Keeps the geometry of an editable on-screen widget: a control-point array, width and height
 * vectors, and a unit X, Y, Z frame derived from them. Subclasses decide how many points there are
 * and which index is the origin or each axis handle. They place their own points in
 * OnEndInitialize, and the base class places the three axis handles and derives rotation circles
 * from them. Construction, CopyFrom and the subclasses' Duplicate all go through Initialize.
 * Transform moves every point and vector together, so the frame and handles stay consistent, and
 * NewFlamingoNXtMapEditConduit hands out the matching drawer.
 */
using System;
using System.Windows.Forms;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  public abstract class FlamingoNXtMapEditData
  {
    /// <summary>
    /// Initialize sizes this to ControlPointCount, and subclasses index it through their own enums
    /// and the *ArrayIndex properties.
    /// </summary>
    public On3dPointArray m_PointArray = new On3dPointArray();
    public On3dVector m_vWidth = new On3dVector(OnUtil.On_xaxis);
    public On3dVector m_vHeight = new On3dVector(OnUtil.On_yaxis);

    private bool m_InPlaceMode;
    public bool m_bDrawAlternate;

    /// <summary>
    /// m_X and m_Y are the normalized width and height directions, and m_Z is their cross product,
    /// so m_Z is perpendicular to both; m_X and m_Y are orthogonal only if the width and height
    /// vectors were.
    /// </summary>
    public On3dVector m_X = new On3dVector(OnUtil.On_xaxis);
    public On3dVector m_Y = new On3dVector(OnUtil.On_yaxis);
    public On3dVector m_Z = new On3dVector(OnUtil.On_zaxis);

    public FlamingoNXtMapEditData(On3dPoint ptOrigin, On3dVector vWidth, On3dVector vHeight, bool bDrawAlternate, bool inPlaceMode)
    {
      Initialize(ptOrigin, vWidth, vHeight, bDrawAlternate, inPlaceMode);
    }

    public void CopyFrom(FlamingoNXtMapEditData src)
    {
      // A null source leaves this object unchanged. Otherwise everything, including the frame and
      // axis handles, is rebuilt from the source's origin, width and height rather than copied
      // point by point.
      if (src != null)
      Initialize(src.Origin, src.m_vWidth, src.m_vHeight, src.m_bDrawAlternate, src.InPlaceMode);
    }

    public bool InPlaceMode
    {
      get { return m_InPlaceMode; }
    }

    private void Initialize(On3dPoint ptOrigin, On3dVector vWidth, On3dVector vHeight, bool bDrawAlternate, bool inPlaceMode)
    {
      m_InPlaceMode = inPlaceMode;
      m_bDrawAlternate = bDrawAlternate;
      // Create cp array
      m_PointArray.Reserve(ControlPointCount);
      // SetCount gives exactly ControlPointCount slots so subclasses can write by index.
      // ControlPointCount is read during base construction, so overrides must not depend on
      // subclass fields.
      m_PointArray.SetCount(ControlPointCount);

      // set width, height vectors
      m_vWidth.Set(vWidth.x, vWidth.y, vWidth.z);
      m_vHeight.Set(vHeight.x, vHeight.y, vHeight.z);

      // set the axis
      m_X.Set(vWidth.x, vWidth.y, vWidth.z);
      m_Y.Set(vHeight.x, vHeight.y, vHeight.z);
      m_X.Unitize();
      m_Y.Unitize();
      m_Z = OnUtil.ON_CrossProduct(m_X, m_Y);
      m_Z.Unitize();

      // The subclass places its own points first, from the raw origin, width and height.
      OnEndInitialize(ptOrigin, m_vWidth, m_vHeight, m_bDrawAlternate); // MUST be called before anything else
      // The handle distance is a quarter of the shorter side, but at least 1. Width length 20 and
      // height 12 give min(5, 3) = 3; width 10 and height 2 give 0.5, which is raised to 1.
      double gizmoSize = Math.Max(1.0, Math.Min(vWidth.Length() * 0.25, vHeight.Length() * 0.25));
      // x,y, & z axis handles are relative to the Origin
      m_PointArray[XAxisPointArrayIndex].Set(ptOrigin + m_X * gizmoSize);
      m_PointArray[YAxisPointArrayIndex].Set(ptOrigin + m_Y * gizmoSize);
      m_PointArray[ZAxisPointArrayIndex].Set(ptOrigin + m_Z * gizmoSize);
      // second call in case origin changed - retains current non origin - width - height, level shouldn't change
      OnEndInitialize(ptOrigin, m_vWidth, m_vHeight, m_bDrawAlternate);
    }

    public bool IsValid()
    {
      return (m_PointArray != null) && (ControlPointCount == m_PointArray.Count());
    }

    public void Transform(OnXform X)
    {
      // A null or invalid transform is ignored entirely, so points and vectors never get out of
      // step with each other.
      if (X != null && X.IsValid())
      {
        for (int i = 0; i < m_PointArray.Count(); ++i)
        {
          m_PointArray[i].Transform(X);
        }
        m_vHeight.Transform(X);
        m_vWidth.Transform(X);

        m_X.Transform(X);
        m_Y.Transform(X);
        m_Z.Transform(X);
        // The axes are re-unitized because a scaling transform stretches them, while the handle
        // points and the width and height vectors keep their scaled lengths.
        m_X.Unitize();
        m_Y.Unitize();
        m_Z.Unitize();
        OnEndTransform(X);
      }
    }

    /// <summary>
    /// Hook that runs after the base has transformed every point and vector; the default does
    /// nothing.
    /// </summary>
    public virtual void OnEndTransform(OnXform X)
    {

    }
    public On3dPoint Origin
    {
      get
      {
        // The world origin is returned only when the point count is smaller than
        // OriginPointArrayIndex.
        if (m_PointArray.Count() >= OriginPointArrayIndex)
          return m_PointArray[OriginPointArrayIndex];
        return new On3dPoint(OnUtil.On_origin);
      }
    }
    public abstract int ControlPointCount { get; }
    public abstract int OriginPointArrayIndex { get; }
    public abstract int CenterPointArrayIndex { get; }
    public abstract int XAxisPointArrayIndex { get; }
    public abstract int YAxisPointArrayIndex { get; }
    public abstract int ZAxisPointArrayIndex { get; }


    public OnPlane Plane
    {
      get
      {
        return new OnPlane(Origin, m_X, m_Y);
      }
    }

    /// <summary>
    /// Each circle lies in a plane through Origin, with a radius equal to the current distance to
    /// its axis handle, which is the gizmo size right after Initialize. XCircle uses the X-Y plane
    /// and YCircle the Y-Z plane.
    /// </summary>
    public OnCircle XCircle
    {
      get
      {
        return new OnCircle(
            Plane,
            (Origin - m_PointArray[XAxisPointArrayIndex]).Length()
            );
      }

    }

    public OnCircle YCircle
    {
      get
      {
        return new OnCircle(
           new OnPlane(Origin, m_Y, m_Z),
            (m_PointArray[YAxisPointArrayIndex] - Origin).Length());
      }
    }

    public OnCircle ZCircle
    {
      get
      {
        // In in-place mode the Z handle's circle spans Z and Y; otherwise it spans Z and X.
        return new OnCircle(
            new OnPlane(Origin, m_Z, InPlaceMode ? m_Y : m_X),
            (m_PointArray[ZAxisPointArrayIndex] - Origin).Length());
      }
    }
    public abstract bool IsMoveableControlPoint(int cp);

    /// <summary>
    /// Initialize calls this twice, before and after placing the axis handles, so it must be
    /// repeatable and should write only its own indices.
    /// </summary>
    protected abstract void OnEndInitialize(On3dPoint ptOrigin, On3dVector vWidth, On3dVector vHeight, bool bDrawAlternate);

    public abstract string ToolTip(int iCP);

    public abstract FlamingoNXtMapEditConduit NewFlamingoNXtMapEditConduit(ref FlamingoNXtMapEditData data);

    public abstract FlamingoNXtMapEditData Duplicate();
  }
}
