/*
 * Builds and tracks the drag handles used to edit a decal wrapped on a cylinder, and draws their
 * guides. The constructor builds a brep from the decal and places the handles from the decal's
 * location, width, height and Z-height vectors. It then creates an overlay conduit and hooks the
 * base class's start, end and mouse-over events. m_iCPs maps each kControlPoints slot to the index
 * that AddControlPoint returned, so hover indices can be turned back into handle kinds.
 * ReInitialize and Transform keep the decal, brep, point list and conduit helpers in step.
 * GetConstrainRefSurface gives corner drags a revolved surface to follow.
 */
using System;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
    // This class enables you to get a control point location from a user
    // using a live mouse drag.
    public class FlamingoNxtDecalCylinderMeshGetControlPoint : FlamingoNXtGetControlPointToEdit
    {
        /// <summary>
        /// The decal being edited; the handles and the conduit's cached frame are both derived from
        /// it.
        /// </summary>
        private FlamingoNXtArDecal m_Decal;
        /// <summary>
        /// Indexed by kControlPoints value; each entry holds the index AddControlPoint returned for
        /// that handle, or -1 when the handle was not added.
        /// </summary>
        private int[] m_iCPs;
        private FlamingoNXtDecalCylinderBrep m_DecalMesh;
        private MyDisplayConduit m_DisplayConduit;
        /// <summary>
        /// When true, handles get plain English labels and the orbit and axis-rotation handles are
        /// not added.
        /// </summary>
        private bool m_bGetBasePoint;

        /// <summary>
        /// m_DecalMesh must exist before AddControlPoints, because the axis handles are placed at
        /// its sprites. The conduit comes after, and its constructor reads the decal through the
        /// Decal property. m_bDrawControlPoints is cleared, while the conduit's DrawCPs draws every
        /// entry of PointArray.
        /// </summary>
        public FlamingoNxtDecalCylinderMeshGetControlPoint(ref FlamingoNXtArDecal decal, bool bGetBasePoint)
        {
            m_Decal = decal;
            m_bGetBasePoint = bGetBasePoint;
            m_bDrawControlPoints = false;
            m_DecalMesh = new FlamingoNXtDecalCylinderBrep(decal, false);
            AddControlPoints();
            m_DisplayConduit = new MyDisplayConduit(this);
            MouseOverCP += new FlamingoNXtGetControlPointToEdit.MouseOverCPEvent(FlamingoNxtDecalCylinderMeshGetControlPoint_MouseOverCP);
            StartGetControlPoint += new FlamingoNXtGetControlPointToEdit.StartGetControlPointEvent(FlamingoNxtDecalCylinderMeshGetControlPoint_StartGetControlPoint);
            EndGetControlPoint += new FlamingoNXtGetControlPointToEdit.EndGetControlPointEvent(FlamingoNxtDecalCylinderMeshGetControlPoint_EndGetControlPoint);
        }

        /// <summary>
        /// Turns the overlay on when a pick begins, then redraws so the preview appears straight
        /// away.
        /// </summary>
        private void FlamingoNxtDecalCylinderMeshGetControlPoint_StartGetControlPoint()
        {
            if (null != m_DisplayConduit)
                m_DisplayConduit.Enable();
            Redraw();
        }

        /// <summary>
        /// Turns the overlay off when the pick ends and redraws to remove the guides.
        /// </summary>
        private void FlamingoNxtDecalCylinderMeshGetControlPoint_EndGetControlPoint()
        {
            if (null != m_DisplayConduit)
                m_DisplayConduit.Disable();
            Redraw();
        }

        /// <summary>
        /// iCP is a base-class point index, not a kControlPoints value. A redraw happens only when
        /// the hovered handle changes, not on every mouse move over the same one.
        /// </summary>
        private void FlamingoNxtDecalCylinderMeshGetControlPoint_MouseOverCP(MRhinoViewport vp, int iCP)
        {
            if (m_DisplayConduit.m_iDrawCP != iCP)
            {
                m_DisplayConduit.m_iDrawCP = iCP;
                Redraw();
            }
        }

        /// <summary>
        /// Does nothing when there is no active document.
        /// </summary>
        public void Redraw()
        {
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            if (null != doc)
                doc.Redraw();
        }

        #region ControlPoint Methods
        /// <summary>
        /// Rebuilds every handle from the decal's current vectors. ReInitialize calls it again
        /// after the geometry changes.
        /// </summary>
        private void AddControlPoints()
        {
            // The array is grown to one slot per kControlPoints value below cp_invalid, which is
            // 16 entries.
            if (null == m_iCPs ||
                m_iCPs.Length < (int)kControlPoints.cp_invalid)
            {
                m_iCPs = new int[(int)kControlPoints.cp_invalid];
            }
            // Every slot is reset to -1, so handles skipped in base-point mode read as missing
            // instead of keeping stale indices.
            for (int i = 0; i < m_iCPs.Length; i++)
            {
                m_iCPs[i] = -1;
            }
            
            ClearControlPointList();

            On3dPoint ptOrigin = new On3dPoint(Decal.ptLocation);
            On3dVector vUpWidth = new On3dVector(Decal.vWidth);
            On3dVector vUpHeight = new On3dVector(Decal.vHeight);
            On3dVector vZHeight = new On3dVector(Decal.vZHeight);
            // vHeight is rescaled to the width's length, so vUpWidth and vUpHeight become two
            // radii of equal length. They run from the axis to the decal's two side edges.
            double nWidthLength = vUpWidth.Length();
            vUpWidth.Unitize();
            vUpHeight.Unitize();
            vUpWidth *= nWidthLength;
            vUpHeight *= nWidthLength;
            On3dVector vUpMid = new On3dVector(vUpWidth);
            // vUpMid is vUpWidth turned by half the angle between the two edges about the Z-height
            // vector. It is the bisector of the decal's arc. For edges 90 degrees apart, it lies
            // 45 degrees from each.
            double nAngle = Math.Abs(FlamingoNXtNet.Util.ComputeAngle(vUpWidth, vUpHeight, vZHeight));
            vUpMid.Rotate(nAngle * 0.5, vZHeight);


            // The corners sit at the ends of the two edge radii, and the top pair is raised by the
            // full Z-height. The labels are localized only when not picking a base point.
            m_iCPs[(int)kControlPoints.cp_bottom_left] = AddControlPoint(ptOrigin + vUpWidth, GetBasePoint ? "Bottom left" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width and height\nmaintaining image aspect ratio", 144));
            m_iCPs[(int)kControlPoints.cp_bottom_right] = AddControlPoint(ptOrigin + vUpHeight, GetBasePoint ? "Bottom right" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width and height\nmaintaining image aspect ratio", 145));
            m_iCPs[(int)kControlPoints.cp_top_left] = AddControlPoint(ptOrigin + vUpWidth + vZHeight, GetBasePoint ? "Top left" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width and height\nmaintaining image aspect ratio", 146));
            m_iCPs[(int)kControlPoints.cp_top_right] = AddControlPoint(ptOrigin + vUpHeight + vZHeight, GetBasePoint ? "Top right" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width and height\nmaintaining image aspect ratio", 147));

            // The middle handles are the arc midpoint at bottom and top, plus the two side edges
            // at half height.
            m_iCPs[(int)kControlPoints.cp_mid_bottom] = AddControlPoint(ptOrigin + vUpMid, GetBasePoint ? "Bottom middle" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust height", 148));
            m_iCPs[(int)kControlPoints.cp_mid_top] = AddControlPoint(ptOrigin + vUpMid + vZHeight, GetBasePoint ? "Top middle" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust height", 149));
            m_iCPs[(int)kControlPoints.cp_mid_left] = AddControlPoint(ptOrigin + vUpWidth + (vZHeight * 0.5), GetBasePoint ? "Left middle" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width", 150));
            m_iCPs[(int)kControlPoints.cp_mid_right] = AddControlPoint(ptOrigin + vUpHeight + (vZHeight * 0.5), GetBasePoint ? "Right middle" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width", 151));

            // Radius sits on the bisector at half height; location is the decal origin on the
            // axis; center is the axis point at half height.
            m_iCPs[(int)kControlPoints.cp_radius] = AddControlPoint(ptOrigin + vUpMid + (vZHeight * 0.5), GetBasePoint ? "Radius" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Adjust radius", 152));
            m_iCPs[(int)kControlPoints.cp_location] = AddControlPoint(ptOrigin, GetBasePoint ? "Location" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Move location", 153));
            m_iCPs[(int)kControlPoints.cp_center] = AddControlPoint(ptOrigin + (vZHeight * 0.5), GetBasePoint ? "Center" :
                FlamingoNXtNet.UI.Localization.LocalizeString("Move center", 154));
            // In base-point mode these five slots stay -1. ControlPointIndex then returns -1 for
            // them, and ControlPointFromEnum returns null.
            if (!GetBasePoint)
            {
                // The orbit handles sit 1.25 radii out along the bisector. That matches the guide
                // length DrawCPs uses when BasePointForMove is false.
                m_iCPs[(int)kControlPoints.cp_orbit] = AddControlPoint(ptOrigin + vUpMid * 1.25, FlamingoNXtNet.UI.Localization.LocalizeString("Orbit around base", 155));
                m_iCPs[(int)kControlPoints.cp_orbit2] = AddControlPoint(ptOrigin + vUpMid * 1.25 + vZHeight * 0.5, FlamingoNXtNet.UI.Localization.LocalizeString("Orbit around center", 156));
                m_iCPs[(int)kControlPoints.cp_xaxis] = AddControlPoint(m_DecalMesh.XAxisSprite, FlamingoNXtNet.UI.Localization.LocalizeString("Rotate over Z axis", 157));
                m_iCPs[(int)kControlPoints.cp_yaxis] = AddControlPoint(m_DecalMesh.YAxisSprite, FlamingoNXtNet.UI.Localization.LocalizeString("Rotate over X axis", 158));
                m_iCPs[(int)kControlPoints.cp_zaxis] = AddControlPoint(m_DecalMesh.ZAxisSprite, FlamingoNXtNet.UI.Localization.LocalizeString("Rotate over Y axis", 159));
            }
        }

        /// <summary>
        /// Linear search that returns the first slot holding iIndex. Negative or unmatched indices
        /// give cp_invalid, so a hover value of -1 means "no handle".
        /// </summary>
        public kControlPoints ControlPointFromBaseIndex(int iIndex)
        {
            if (iIndex < 0)
            {
                return kControlPoints.cp_invalid;
            }
            for (int i = 0; i < m_iCPs.Length && i < (int)kControlPoints.cp_invalid; i++)
            {
                if (m_iCPs[i] == iIndex)
                {
                    return (kControlPoints)i;
                }
            }
            return kControlPoints.cp_invalid;
        }

        /// <summary>
        /// Returns -1 for cp_invalid, or if the array is shorter than 16. Otherwise it returns the
        /// stored index, which may itself be -1 for a skipped handle.
        /// </summary>
        public int ControlPointIndex(kControlPoints kCP)
        {
            if ((int)kCP < (int)kControlPoints.cp_invalid &&
                m_iCPs.Length >= (int)kControlPoints.cp_invalid)
            {
                return m_iCPs[(int)kCP];
            }
            return -1;
        }

        /// <summary>
        /// Returns null when the handle was not added or its index is outside PointArray. Callers
        /// that wrap the result must only ask for handles that exist in the current mode.
        /// </summary>
        public IOn3dPoint ControlPointFromEnum(kControlPoints kCP)
        {
           int iIdx = ControlPointIndex(kCP);
           if (iIdx >= 0 && iIdx < this.PointArray.Count())
           {
               return this.PointArray[iIdx];
           }
           return null;
        }
        #endregion

        /// <summary>
        /// The order matters here. The decal is updated first, because AddControlPoints and
        /// InitializeHelpers both read their geometry back from it; the brep next, because
        /// AddControlPoints places the axis handles at its axis sprites.
        /// </summary>
        public void ReInitialize(IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd,
            double nRadius, IOn3dVector vHeight)
        {
            m_Decal.SetCylinder(ptLocation, vStart, vEnd, nRadius, vHeight);
            DecalMesh.ReinitBrep(ptLocation, vStart, vEnd, nRadius, vHeight);
            AddControlPoints();
            if (null != m_DisplayConduit)
            {
                m_DisplayConduit.InitializeHelpers();
            }
        }

        /// <summary>
        /// The same transform goes to the decal, the point list and the brep, so the handles keep
        /// their positions on the geometry without a rebuild through AddControlPoints. The axis
        /// handles move with the point list instead of being re-read from the sprites. Returns
        /// false and changes nothing for a null or invalid transform.
        /// </summary>
        public bool Transform(IOnXform transform)
        {
            if (null != transform && transform.IsValid())
            {
                m_Decal.Transform(transform);
                this.TransformPointList(transform);
                DecalMesh.Transform(transform);
                if (null != m_DisplayConduit)
                {
                    // The conduit's cached frame is read from the decal, so it is refreshed after
                    // the decal has been transformed.
                    m_DisplayConduit.InitializeHelpers();
                }
                return true;
            }
            return false;
        }

        #region Properties
        public FlamingoNXtArDecal Decal
        {
            get
            {
                return m_Decal;
            }
        }

        public FlamingoNXtDecalCylinderBrep DecalMesh
        {
            get
            {
                return m_DecalMesh;
            }
        }

        public bool GetBasePoint
        {
            get
            {
                return m_bGetBasePoint;
            }
        }

        /// <summary>
        /// The flag lives on the conduit. It reads false, and writes are dropped, when there is no
        /// conduit. It switches DrawCPs to shorter guides and DrawHotCP to crosshair arrows.
        /// </summary>
        public bool BasePointForMove
        {
            get
            {
                return null != m_DisplayConduit && m_DisplayConduit.m_bBasePointForMove;
            }
            set
            {
                if (null != m_DisplayConduit)
                    m_DisplayConduit.m_bBasePointForMove = value;
            }
        }

        /// <summary>
        /// Converts the conduit's hovered base index back into a handle kind. Gives cp_invalid when
        /// nothing is hovered or there is no conduit.
        /// </summary>
        public kControlPoints HotCP
        {
            get
            {
                return ControlPointFromBaseIndex(null == m_DisplayConduit ? -1 : m_DisplayConduit.m_iDrawCP);
            }
        }
        #endregion

        // used to constrain the cursor motion
        // cp can be from kControlPoints enum
        public OnRevSurface GetConstrainRefSurface(kControlPoints cp)
        {
            // Only the four corner handles produce a surface; any other value returns null.
            switch (cp)
            {
                case kControlPoints.cp_bottom_left:
                case kControlPoints.cp_bottom_right:
                case kControlPoints.cp_top_right:
                case kControlPoints.cp_top_left:
                    //create an OnRevSurface that can be used to snap to the edge of the cylinder
                    OnRevSurface revSurface = new OnRevSurface();
                    if (null != revSurface)
                    {
                        // The sweep stops this far short of a full turn, so the surface does not
                        // close on itself.
                        double nUpDelta = 0.0001;
                        double nJustWidth = Decal.vWidth.Length();
                        // The width length times the arc angle gives the decal's arc length, and
                        // the next line divides the height by it. With width 2, angle 1 and height
                        // 4, that is 4 / 2 = 2.
                        double nWidthAngle = nJustWidth * Util.ComputeAngle(Decal.vWidth, Decal.vHeight, Decal.vZHeight);
                        double nJustHeight = Decal.vZHeight.Length();
                        double nAnglePerHeight = nJustHeight / nWidthAngle;
                        // Height the constraint surface climbs over one full turn: the decal's
                        // height per length of its arc, times the turn length scaled by the width.
                        // With width 2, an arc angle of 1 radian and height 4, the turn is about
                        // 6.28 * 2 = 12.57 and the axis reaches 12.57 * 2 = 25.13.
                        double nWidthInRadians = (OnUtil.On_PI * 2.0 - nUpDelta) * nJustWidth;
                        double nCylinderHeight = nWidthInRadians * nAnglePerHeight;
                        // The axis vector is given the computed constraint height, so the surface
                        // spans that much along Z.
                        On3dVector vUpZ = new On3dVector(Decal.vZHeight);
                        vUpZ.Unitize();
                        vUpZ *= nCylinderHeight;
                        On3dPoint ptBase = new On3dPoint(Decal.ptLocation);
                        On3dPoint ptRev = null;
                        // Each corner is constrained relative to the diagonally opposite corner,
                        // which stays fixed during the drag.
                        if (cp == kControlPoints.cp_top_left)
                        {
                            // rotate around bottom right
                            ptRev = new On3dPoint(ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_right));
                        }
                        else if (cp == kControlPoints.cp_top_right)
                        {
                            // rotate around bottom left
                            ptRev = new On3dPoint(ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_left));
                        }
                        else if (cp == kControlPoints.cp_bottom_left)
                        {
                            // rotate around top right
                            ptRev = new On3dPoint(ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_right));
                        }
                        else if (cp == kControlPoints.cp_bottom_right)
                        {
                            // rotate around top left
                            ptRev = new On3dPoint(ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_left));
                        }
                        else
                        {
                            throw new Exception("Need to figure out starting point for GetConstrainRefSurface");
                        }
                        // The axis runs along Z through the decal location.
                        revSurface.m_axis = new OnLine(ptBase, ptBase + vUpZ);   // vertical axis to spin around
                        // For top corners the profile line rises from the opposite bottom corner;
                        // for bottom corners it descends from the opposite top corner. Revolving a
                        // line parallel to the axis gives a cylinder whose radius is that corner's
                        // distance from the axis.
                        if (cp == kControlPoints.cp_top_left ||
                            cp == kControlPoints.cp_top_right)
                        {
                            revSurface.m_curve = new OnLineCurve(ptRev, ptRev + vUpZ);
                        }
                        else
                        {
                            revSurface.m_curve = new OnLineCurve(ptRev, ptRev - vUpZ);
                        }
                        // Left corners sweep in the negative direction and right corners in the
                        // positive one, each just short of a full turn.
                        if (cp == kControlPoints.cp_top_left ||
                            cp == kControlPoints.cp_bottom_left)
                        {
                            revSurface.SetAngleRadians(0, -(OnUtil.On_PI * 2.0 - nUpDelta));
                        }
                        else
                        {
                            revSurface.SetAngleRadians(0, (OnUtil.On_PI * 2.0 - nUpDelta));
                        }
                    }
                    return revSurface;
            }
            return null;
        }

        #region MyDisplayConduit Class
        // Draws the decal preview, the control point guides and the
        // geometry of the control point under the mouse in the overlay channel.
        public class MyDisplayConduit : MRhinoDisplayConduit
        {
            /// <summary>
            /// The owner; all geometry is read from it and its decal.
            /// </summary>
            private FlamingoNxtDecalCylinderMeshGetControlPoint m_GetCP;
            /// <summary>
            /// Set through the owner's BasePointForMove property.
            /// </summary>
            public bool m_bBasePointForMove;

            /// <summary>
            /// These cached values are filled by InitializeHelpers from the decal and must be
            /// refreshed whenever the decal changes.
            /// </summary>
            private On3dPoint m_ptLocation = new On3dPoint();
            private double m_nRadius = 1;
            private double m_nHeight = 1;
            private On3dVector m_vStart = new On3dVector(OnUtil.On_xaxis);
            private On3dVector m_vEnd = new On3dVector(OnUtil.On_yaxis);
            /// <summary>
            /// m_vX, m_vY and m_vZ form the decal's local frame: arc bisector, its perpendicular,
            /// and the Z-height direction.
            /// </summary>
            private On3dVector m_vX = new On3dVector(OnUtil.On_xaxis);
            private On3dVector m_vY = new On3dVector(OnUtil.On_yaxis);
            private On3dVector m_vZ = new On3dVector(OnUtil.On_zaxis);
            /// <summary>
            /// Scratch geometry reused by DrawHotCP on each draw.
            /// </summary>
            protected OnArc m_Arc = new OnArc();
            protected OnCircle m_Circle = new OnCircle();
            protected OnPlane m_Plane = new OnPlane();

            public bool m_bDrawSurface = true;
            public bool m_bDrawCPs = true;
            public bool m_bDrawHotGeometry = true;
            /// <summary>
            /// Base-class point index of the hovered handle, -1 when none; written by the owner's
            /// mouse-over handler.
            /// </summary>
            public int m_iDrawCP = -1;

            // User Constructor
            public MyDisplayConduit(FlamingoNxtDecalCylinderMeshGetControlPoint getCP) :
                base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY), false)
            {
                m_GetCP = getCP;
                InitializeHelpers();
            }

            /// <summary>
            /// m_nRadius comes from the width length, matching the radius used for the handles.
            /// m_vStart and m_vEnd are the unit directions of the two decal edges.
            /// </summary>
            public void InitializeHelpers()
            {
                m_ptLocation.Set(m_GetCP.Decal.ptLocation);
                m_nRadius = m_GetCP.Decal.vWidth.Length();
                m_nHeight = m_GetCP.Decal.vZHeight.Length();
                m_vStart.Set(m_GetCP.Decal.vWidth.x,
                    m_GetCP.Decal.vWidth.y,
                    m_GetCP.Decal.vWidth.z);
                m_vStart.Unitize();
                m_vEnd.Set(m_GetCP.Decal.vHeight.x,
                    m_GetCP.Decal.vHeight.y,
                    m_GetCP.Decal.vHeight.z);
                m_vEnd.Unitize();
                m_vZ.Set(m_GetCP.Decal.vZHeight.x,
                    m_GetCP.Decal.vZHeight.y,
                    m_GetCP.Decal.vZHeight.z);
                m_vZ.Unitize();
                // The bisector is built the same way as vUpMid in AddControlPoints, so the guide
                // lines pass through the radius and orbit handles.
                double nAngle = Math.Abs(FlamingoNXtNet.Util.ComputeAngle(m_vStart, m_vEnd, m_vZ));
                m_vX = new On3dVector(m_vStart);
                m_vX.Rotate(nAngle * 0.5, m_vZ);
                // Z crossed with X gives the third frame axis, perpendicular to both the bisector
                // and Z.
                m_vY = OnUtil.ON_CrossProduct(m_vZ, m_vX);
            }

            /// <summary>
            /// Draws only on the overlay channel and always returns true; terminate is left
            /// unchanged.
            /// </summary>
            public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline,
               uint channel, ref bool terminate)
            {
                if (MSupportChannels.SC_DRAWOVERLAY == channel)
                {
                    DoDrawOverlay(ref pipeline);
                }
                return true;
            }

            /// <summary>
            /// The preview color is pushed for all overlay drawing and popped at the end. The
            /// surface is drawn first, then the points, then the hovered handle's guides on top.
            /// </summary>
            protected void DoDrawOverlay(ref MRhinoDisplayPipeline pipeline)
            {
                if (null != pipeline)
                {
                    pipeline.PushObjectColor((uint)m_GetCP.DecalMesh.DrawColors.crPreview);
                }

                if (m_bDrawSurface)
                {
                    m_GetCP.DecalMesh.Draw(pipeline, true);
                }
                if (m_bDrawCPs)
                {
                    DrawCPs(ref pipeline);
                }
                if (m_iDrawCP >= 0)
                {
                    DrawHotCP(ref pipeline, m_iDrawCP);
                }

                if (null != pipeline)
                {
                    pipeline.PopObjectColor();
                }
            }

            /// <summary>
            /// Guide length is 1.0 radius in base-point-for-move mode and 1.25 otherwise. With
            /// radius 2, the non-move guide is 2.5 long and ends at the orbit handles.
            /// </summary>
            protected void DrawCPs(ref MRhinoDisplayPipeline pipeline)
            {
                double nExtraDistance = (m_bBasePointForMove) ? 1.0 : 1.25;
                if (null != pipeline)
                {
                    // Three guides are drawn: bisector at the base, bisector at half height, and
                    // the axis from the location up to the center.
                    pipeline.DrawLine(m_ptLocation, m_ptLocation + m_vX * m_nRadius * nExtraDistance);
                    pipeline.DrawLine(m_ptLocation + m_vZ * m_nHeight * 0.5, m_ptLocation + m_vX * m_nRadius * nExtraDistance + m_vZ * m_nHeight * 0.5);
                    pipeline.DrawLine(m_ptLocation, m_ptLocation + m_vZ * m_nHeight * 0.5);

                    if (m_GetCP.PointArray.Count() > 0)
                    {
                        foreach (IOn3dPoint pt in m_GetCP.PointArray)
                        {
                            pipeline.DrawPoint(pt);
                        }
                    }
                }
            }

            /// <summary>
            /// Out-of-range indices, including -1, draw nothing.
            /// </summary>
            protected void DrawHotCP(ref MRhinoDisplayPipeline pipeline, int iCP)
            {
                if (iCP >= 0 &&
                    iCP < m_GetCP.PointArray.Count())
                {
                    On3dPoint ptHotCP = new On3dPoint(m_GetCP.PointArray[iCP]);
                    MRhinoViewport vp = pipeline.GetRhinoVP();
                    if (null != vp)
                    {
                        vp.DrawActivePoint(ptHotCP);
                    }
                    if (m_bDrawHotGeometry)
                    {
                        // The radius handle's position is the anchor for the radius arrows below.
                        On3dPoint ptCenterTop = new On3dPoint(m_GetCP.ControlPointFromEnum(kControlPoints.cp_radius));

                        // Hot geometry uses the brep's hot color, pushed over the preview color
                        // and popped after the switch.
                        OnColor crDraw = m_GetCP.DecalMesh.DrawColors.crHot;
                        pipeline.PushObjectColor((uint)crDraw);
                        // In move mode, the hovered handle shows arrows along all three frame
                        // axes, whatever its kind.
                        if (m_bBasePointForMove)
                        {
                            // draw crosshairs
                            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, ptHotCP, m_vX, crDraw);
                            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, ptHotCP, m_vY, crDraw);
                            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, ptHotCP, m_vZ, crDraw);
                        }
                        else
                        {
                            switch (m_GetCP.ControlPointFromBaseIndex(iCP))
                            {
                                case kControlPoints.cp_bottom_left:
                                case kControlPoints.cp_bottom_right:
                                case kControlPoints.cp_top_right:
                                case kControlPoints.cp_top_left:
                                    // Corner handles show the same revolved surface used to
                                    // constrain their drag.
                                    if (null != vp)
                                    {
                                        OnRevSurface revSurface = m_GetCP.GetConstrainRefSurface(m_GetCP.ControlPointFromBaseIndex(iCP));
                                        if (null != revSurface)
                                        {
                                            vp.DrawSurface(revSurface);
                                        }
                                    }
                                    break;

                                case kControlPoints.cp_mid_right:
                                case kControlPoints.cp_mid_left:
                                    if (null != vp)
                                    {
                                        // The arc starts at the edge opposite the dragged side, at
                                        // the decal radius and half height. It sweeps just short
                                        // of a full turn: positive for the right handle, negative
                                        // for the left, mirroring the corner surfaces.
                                        On3dVector vRight = (m_GetCP.ControlPointFromBaseIndex(iCP) == kControlPoints.cp_mid_right) ? m_vStart : m_vEnd;
                                        double nStartAngle = OnUtil.On_PI * 2.0 - 0.001;
                                        m_Plane.CreateFromFrame(m_ptLocation + (m_vZ * m_nHeight * 0.5),
                                            vRight, OnUtil.ON_CrossProduct(m_vZ, vRight));
                                        m_Arc.Create(m_Plane, m_nRadius, m_GetCP.ControlPointFromBaseIndex(iCP) == kControlPoints.cp_mid_right ? nStartAngle : -nStartAngle);
                                        vp.DrawArc(m_Arc);
                                    }
                                    break;

                                // Height handles show arrows both ways along Z at the handle.
                                case kControlPoints.cp_mid_bottom:
                                case kControlPoints.cp_mid_top:
                                    On3dPoint ptMid = new On3dPoint(m_GetCP.ControlPointFromEnum(m_GetCP.ControlPointFromBaseIndex(iCP)));
                                     FlamingoNXtDraw.DrawStretchArrow(ref pipeline, ptMid, m_vZ, crDraw);
                                     FlamingoNXtDraw.DrawStretchArrow(ref pipeline, ptMid, m_vZ * -1.0, crDraw);
                                    break;

                                // The radius handle shows arrows both ways along the bisector.
                                case kControlPoints.cp_radius:
                                     FlamingoNXtDraw.DrawStretchArrow(ref pipeline, ptCenterTop, m_vX, crDraw);
                                     FlamingoNXtDraw.DrawStretchArrow(ref pipeline, ptCenterTop, m_vX * -1.0, crDraw);
                                    break;

                                // Each axis handle shows the circle it travels on: centered at the
                                // decal location, through the handle. Its plane is normal to Z, X
                                // or Y respectively, matching the "Rotate over" labels.
                                case kControlPoints.cp_xaxis:
                                    if (null != vp)
                                    {
                                        m_Plane.CreateFromNormal(m_ptLocation, m_vZ);
                                        m_Circle.Create(m_Plane, (ptHotCP - m_GetCP.Decal.ptLocation).Length());
                                        vp.DrawCircle(m_Circle);
                                    }
                                    break;

                                case kControlPoints.cp_yaxis:
                                    if (null != vp)
                                    {
                                        m_Plane.CreateFromNormal(m_ptLocation, m_vX);
                                        m_Circle.Create(m_Plane, (ptHotCP - m_GetCP.Decal.ptLocation).Length());
                                        vp.DrawCircle(m_Circle);
                                    }
                                    break;

                                case kControlPoints.cp_zaxis:
                                    if (null != vp)
                                    {
                                        m_Plane.CreateFromNormal(m_ptLocation, m_vY);
                                        m_Circle.Create(m_Plane, (ptHotCP - m_GetCP.Decal.ptLocation).Length());
                                        vp.DrawCircle(m_Circle);
                                    }
                                    break;
                            }
                        }
                        pipeline.PopObjectColor();
                    }
                }
            }

            /// <summary>
            /// Null when there is no owner.
            /// </summary>
            public FlamingoNXtDecalCylinderBrep DecalMesh
            {
                get
                {
                    if (null != m_GetCP)
                    {
                        return m_GetCP.DecalMesh;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Forwards the brep's axis-sprite flag. It reads false, and writes are dropped, when
            /// there is no brep.
            /// </summary>
            public bool DrawAxisSprite
            {
                get
                {
                    return (null != m_GetCP.DecalMesh && m_GetCP.DecalMesh.DrawAxisSprite);
                }
                set
                {
                    if (null != m_GetCP.DecalMesh)
                    {
                        m_GetCP.DecalMesh.DrawAxisSprite = value;
                    }
                }
            }

        }
        #endregion

        #region ControlPoints Enum
        // Control Points.
        // WARNING! Only use labels to the matching control points when this value
        // is NOT base point, otherwise some could be missing and cause a crash.
        public enum kControlPoints : int
        {
            /// <summary>
            /// Each value is a slot in m_iCPs, and cp_invalid is the slot count. New handles must
            /// be added before cp_invalid and given a slot in AddControlPoints.
            /// </summary>
            cp_bottom_left = 0,     // 144 - Adjust width and height maintaining image aspect ratio
            cp_bottom_right = 1,    // 145 - Adjust width and height maintaining image aspect ratio
            cp_top_right = 2,       // 147 - Adjust width and height maintaining image aspect ratio
            cp_top_left = 3,        // 146 - Adjust width and height maintaining image aspect ratio
            cp_mid_bottom = 4,      // 148 - Adjust height
            cp_mid_right = 5,       // 151 - Adjust width
            cp_mid_top = 6,         // 149 - Adjust height
            cp_mid_left = 7,        // 150 - Adjust width
            cp_radius = 8,          // 152 - Adjust radius
            cp_xaxis = 9,           // 157 - Rotate over Z axis
            cp_yaxis = 10,          // 158 - Rotate over X axis
            cp_zaxis = 11,          // 159 - Rotate over Y axis
            cp_orbit = 12,          // 155 - Orbit around base
            cp_orbit2 = 13,         // 156 - Orbit around center
            cp_location = 14,       // 153 - Move location
            cp_center = 15,         // 154 - Move center
            /// <summary>
            /// Also returned by the lookups to mean "no such handle".
            /// </summary>
            cp_invalid = 16,        // Used for error checking...
        }
        #endregion
    }
}
