/*
 * Lets the user pick and drag handles on a planar decal rectangle in Rhino, while an overlay draws
 * the decal and feedback for the handle under the mouse. FlamingoNxtDecalPlanarMeshGetControlPoint
 * builds a FlamingoNXtDecalPlanarMesh from the decal. It then registers handles at the corners,
 * edge midpoints and center, plus three axis sprite points unless a base point is being picked.
 * Each handle's index in the inherited point list is stored in m_iCPs, so enum values and point
 * indices map both ways. The nested conduit is enabled when the pick starts and disabled when it
 * ends. Transform moves the decal, the handle points and the mesh together so the three stay
 * aligned.
 */
using System;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using TallaVel;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    public class FlamingoNxtDecalPlanarMeshGetControlPoint : FlamingoNXtGetControlPointToEdit
    {
        /// <summary>
        /// Member order is used directly as the index into m_iCPs; cp_invalid's value, 12, sizes
        /// that array and also means "not a handle".
        /// </summary>
        public enum kControlPoints
        {
            cp_bottom_left,
            cp_bottom_right,
            cp_top_right,
            cp_top_left,
            cp_mid_bottom,
            cp_mid_right,
            cp_mid_top,
            cp_mid_left,
            cp_center,
            cp_xaxis,
            cp_yaxis,
            cp_zaxis,
            cp_invalid
        };

        /// <summary>
        /// Draws only in the overlay channel and holds no geometry of its own: the mesh, the points
        /// and the decal are all read through m_GetCP on each frame.
        /// </summary>
        public class MyDisplayConduit : MRhinoDisplayConduit
        {
            FlamingoNxtDecalPlanarMeshGetControlPoint m_GetCP = null;

            public bool m_bDrawSurface = true;
            public bool m_bDrawCPs = true;
            public bool m_bDrawHotGeometry = true;
            /// <summary>
            /// Index into PointArray of the handle under the mouse, written by the MouseOverCP
            /// handler; -1 highlights nothing.
            /// </summary>
            public int m_iDrawCP = -1;
            /// <summary>
            /// When true, the hot handle shows three axis arrows whatever handle it is, instead of
            /// its usual stretch or rotate hint; set through BasePointForMove.
            /// </summary>
            public bool m_bBasePointForMove = false;
            public MyDisplayConduit(FlamingoNxtDecalPlanarMeshGetControlPoint getCP)
                :
                base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY), false)
            {
                m_GetCP = getCP;
            }
            /// <summary>
            /// Returns true for every channel; only the overlay channel triggers drawing.
            /// </summary>
            public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
            {
                if (MSupportChannels.SC_DRAWOVERLAY == channel)
                {
                    DoDrawOverlay(ref pipeline);
                }
                return true;
            }
            /// <summary>
            /// Surface, then all points, then the hot handle, so the highlight and its arrows are
            /// drawn last.
            /// </summary>
            protected void DoDrawOverlay(ref MRhinoDisplayPipeline pipeline)
            {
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
            }
            protected void DrawCPs(ref MRhinoDisplayPipeline pipeline)
            {
                if (m_GetCP.PointArray.Count() > 0)
                {
                    foreach (IOn3dPoint pt in m_GetCP.PointArray)
                    {
                        pipeline.DrawPoint(pt);
                    }
                }
            }
            /// <summary>
            /// Ignores out-of-range indices. Unit X and Y come from the decal's width and height,
            /// and Z is their cross product. vTL and vBR are Y rotated by plus and minus 45 degrees
            /// about Z, giving the diagonals. For example, with width along world X and height
            /// along world Y, vTL is about (-0.707, 0.707, 0) and vBR is about (0.707, 0.707, 0).
            /// </summary>
            protected void DrawHotCP(ref MRhinoDisplayPipeline pipeline, int iCP)
            {
                if (iCP >= 0 && iCP < m_GetCP.PointArray.Count())
                {
                    On3dPoint Pt = new On3dPoint(m_GetCP.PointArray[iCP]);
                    MRhinoViewport vp = pipeline.GetRhinoVP();
                    if (null != vp)
                    {
                        vp.DrawActivePoint(Pt);
                    }
                    if (m_bDrawHotGeometry)
                    {
                        On3dVector vX = new On3dVector(m_GetCP.Decal.vWidth);
                        vX.Unitize();
                        On3dVector vY = new On3dVector(m_GetCP.Decal.vHeight);
                        vY.Unitize();
                        OnColor clrTracking = RhUtil.RhinoApp().AppSettings().TrackingColor();
                        On3dVector vZ = OnUtil.ON_CrossProduct(vX, vY);
                        vZ.Unitize();
                        On3dVector vTL = new On3dVector(vY);
                        vTL.Rotate(OnUtil.On_PI * 0.25, vZ);
                        On3dVector vBR = new On3dVector(vY);
                        vBR.Rotate(-OnUtil.On_PI * 0.25, vZ);
                        // Pushed here and popped after the if/else, so both branches leave the
                        // pipeline's object color as it was.
                        pipeline.PushObjectColor((uint)clrTracking);
                        if (m_bBasePointForMove)
                        {
                            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vX, clrTracking);
                            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vY, clrTracking);
                            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vZ, clrTracking);
                        }
                        else
                        {
                            // Opposite corners share one diagonal arrow, edge midpoints get a
                            // single axis, and the center gets all three. Axis sprites get a
                            // circle around the decal location, in the plane normal to the
                            // rotation axis. A handle that maps to cp_invalid draws only the
                            // active point.
                            switch (m_GetCP.ControlPointFromBaseIndex(iCP))
                            {

                                case kControlPoints.cp_bottom_left:
                                case kControlPoints.cp_top_right:
                                    // BLX
                                    FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vBR, clrTracking);
                                    break;
                                case kControlPoints.cp_bottom_right:
                                case kControlPoints.cp_top_left:
                                    // TLX
                                    FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vTL, clrTracking);
                                    break;
                                case kControlPoints.cp_mid_right:
                                case kControlPoints.cp_mid_left:
                                    // X
                                    FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vX, clrTracking);
                                    break;
                                case kControlPoints.cp_mid_bottom:
                                case kControlPoints.cp_mid_top:
                                    FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vY, clrTracking);
                                    break;
                                case kControlPoints.cp_center:
                                    FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vX, clrTracking);
                                    FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vY, clrTracking);
                                    FlamingoNXtDraw.DrawStretchArrow(ref pipeline, Pt, vZ, clrTracking);
                                    break;
                                case kControlPoints.cp_xaxis:
                                    // rotate over Z Axis
                                    if (null != vp)
                                    {
                                        // The radius is the handle's distance from the decal
                                        // location. At creation the sprite sits a quarter of the
                                        // shorter side away, so a 4 by 2 decal gives a radius of
                                        // 0.5.
                                        vp.DrawCircle(new OnCircle(new OnPlane(m_GetCP.Decal.ptLocation, vZ), (Pt - m_GetCP.Decal.ptLocation).Length()));
                                    }
                                    break;
                                case kControlPoints.cp_yaxis:
                                    // Rotate over x axis
                                    if (null != vp)
                                    {
                                        vp.DrawCircle(new OnCircle(new OnPlane(m_GetCP.Decal.ptLocation, vX), (Pt - m_GetCP.Decal.ptLocation).Length()));
                                    }
                                    break;
                                case kControlPoints.cp_zaxis:
                                    // Rotate over Y Axis
                                    if (null != vp)
                                    {
                                        vp.DrawCircle(new OnCircle(new OnPlane(m_GetCP.Decal.ptLocation, vY), (Pt - m_GetCP.Decal.ptLocation).Length()));
                                    }
                                    break;
                            }
                        }
                        pipeline.PopObjectColor();
                    }
                }
            }
            /// <summary>
            /// Null when the conduit has no owner.
            /// </summary>
            public FlamingoNXtDecalPlanarMesh DecalMesh
            {
                get
                {
                    return (null != m_GetCP) ? m_GetCP.DecalMesh : null;
                }
            }
            /// <summary>
            /// Forwards to the mesh; reads false when there is no mesh, and setting it without a
            /// mesh does nothing.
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
        };

        FlamingoNXtArDecal m_Decal;
        /// <summary>
        /// Maps each kControlPoints value to the index AddControlPoint returned for it, or -1 for
        /// handles that were not added.
        /// </summary>
        int[] m_iCPs;
        FlamingoNXtDecalPlanarMesh m_DecalMesh;
        bool m_bGetBasePoint;
        MyDisplayConduit m_DisplayConduit = null;
        /// <summary>
        /// The mesh must exist before AddControlPoints, because the axis sprite handles take their
        /// positions from it. The mesh is built with transparency off.
        /// </summary>
        public FlamingoNxtDecalPlanarMeshGetControlPoint(ref FlamingoNXtArDecal decal, bool bGetBasePoint)
        {
            m_Decal = decal;
            m_bGetBasePoint = bGetBasePoint;
            m_bDrawControlPoints = false;
            m_DecalMesh = new FlamingoNXtDecalPlanarMesh(decal, false);
            AddControlPoints();
            m_DisplayConduit = new MyDisplayConduit(this);
            this.MouseOverCP += new MouseOverCPEvent(FlamingoNxtDecalPlanarMeshGetControlPoint_MouseOverCP);
            this.StartGetControlPoint += new StartGetControlPointEvent(FlamingoNxtDecalPlanarMeshGetControlPoint_StartGetControlPoint);
            this.EndGetControlPoint += new EndGetControlPointEvent(FlamingoNxtDecalPlanarMeshGetControlPoint_EndGetControlPoint);
        }
        /// <summary>
        /// Enables the overlay when picking begins and redraws at once so it appears without
        /// waiting for the next view update.
        /// </summary>
        void FlamingoNxtDecalPlanarMeshGetControlPoint_StartGetControlPoint()
        {
            if (null != m_DisplayConduit)
            {
                m_DisplayConduit.Enable();
            }
            Redraw();
        }
        /// <summary>
        /// Disables the overlay and redraws so the decal preview and highlight disappear when
        /// picking ends.
        /// </summary>
        void FlamingoNxtDecalPlanarMeshGetControlPoint_EndGetControlPoint()
        {
            if (null != m_DisplayConduit)
            {
                m_DisplayConduit.Disable();
            }
            Redraw();
        }
        /// <summary>
        /// Redraws only when the hovered index changes, not on every mouse move over the same
        /// handle. The value is stored as is; DrawHotCP skips indices outside the point list.
        /// </summary>
        void FlamingoNxtDecalPlanarMeshGetControlPoint_MouseOverCP(MRhinoViewport vp, int iCP)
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
            {
                doc.Redraw();
            }
        }
        /// <summary>
        /// Every slot is reset to -1 first, so in base-point mode the three axis entries stay -1.
        /// The location is the bottom-left corner, width runs right and height runs up. With
        /// location (0,0,0), width (4,0,0) and height (0,2,0): bottom right is (4,0,0), top right
        /// (4,2,0), bottom middle (2,0,0), left middle (0,1,0) and center (2,1,0). Base-point mode
        /// uses plain position labels as prompts; otherwise the localized action hints are used.
        /// </summary>
        void AddControlPoints()
        {
            m_iCPs = new int[(int)kControlPoints.cp_invalid];
            for (int i = 0; i < m_iCPs.Length; i++)
            {
                m_iCPs[i] = -1;
            }
            On3dPoint ptTemp = new On3dPoint(Decal.ptLocation);
            m_iCPs[(int)kControlPoints.cp_bottom_left] = AddControlPoint(ptTemp, (GetBasePoint) ? "Bottom left" : FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width and height\nmaintaining image aspect ratio", 812));
            m_iCPs[(int)kControlPoints.cp_bottom_right] = AddControlPoint(ptTemp + Decal.vWidth, (GetBasePoint) ? "Bottom right" : FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width and height\nmaintaining image aspect ratio", 813));// BR
            m_iCPs[(int)kControlPoints.cp_top_left] = AddControlPoint(ptTemp + Decal.vHeight, (GetBasePoint) ? "Top left" : FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width and height\nmaintaining image aspect ratio", 814));    // TL
            m_iCPs[(int)kControlPoints.cp_top_right] = AddControlPoint(ptTemp + Decal.vWidth + Decal.vHeight, (GetBasePoint) ? "Top right" : FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width and height\nmaintaining image aspect ratio", 815));// TR
            m_iCPs[(int)kControlPoints.cp_mid_bottom] = AddControlPoint(ptTemp + (Decal.vWidth * 0.5), (GetBasePoint) ? "Bottom middle" : FlamingoNXtNet.UI.Localization.LocalizeString("Adjust height", 816));         // B
            m_iCPs[(int)kControlPoints.cp_mid_top] = AddControlPoint(ptTemp + Decal.vHeight + (Decal.vWidth * 0.5), (GetBasePoint) ? "Top middle" : FlamingoNXtNet.UI.Localization.LocalizeString("Adjust height", 817));    // T
            m_iCPs[(int)kControlPoints.cp_mid_left] = AddControlPoint(ptTemp + (Decal.vHeight * 0.5), (GetBasePoint) ? "Left middle" : FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width", 818));         // L
            m_iCPs[(int)kControlPoints.cp_mid_right] = AddControlPoint(ptTemp + Decal.vWidth + (Decal.vHeight * 0.5), (GetBasePoint) ? "Right middle" : FlamingoNXtNet.UI.Localization.LocalizeString("Adjust width", 819));// R
            m_iCPs[(int)kControlPoints.cp_center] = AddControlPoint(ptTemp + (Decal.vWidth * 0.5) + (Decal.vHeight * 0.5), (GetBasePoint) ? "Center" : FlamingoNXtNet.UI.Localization.LocalizeString("Move", 820));         // C
            if (!GetBasePoint)
            {
                m_iCPs[(int)kControlPoints.cp_xaxis] = AddControlPoint(m_DecalMesh.XAxisSprite, FlamingoNXtNet.UI.Localization.LocalizeString("Rotate over Z axis", 821));
                m_iCPs[(int)kControlPoints.cp_yaxis] = AddControlPoint(m_DecalMesh.YAxisSprite, FlamingoNXtNet.UI.Localization.LocalizeString("Rotate over X axis", 822));
                m_iCPs[(int)kControlPoints.cp_zaxis] = AddControlPoint(m_DecalMesh.ZAxisSprite, FlamingoNXtNet.UI.Localization.LocalizeString("Rotate over Y axis", 823));
            }
        }
        /// <summary>
        /// Reverse lookup by a linear scan of at most 12 slots. The negative guard matters: unused
        /// slots hold -1, so without it an index of -1 in base-point mode would match cp_xaxis
        /// instead of giving cp_invalid.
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
        /// Returns -1 for cp_invalid, and also when m_iCPs is shorter than the enum range.
        /// </summary>
        public int ControlPointIndex(kControlPoints kCP)
        {
            if ((int)kCP < (int)kControlPoints.cp_invalid && m_iCPs.Length >= (int)kControlPoints.cp_invalid)
            {
                return m_iCPs[(int)kCP];
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Null when the handle was not added (index -1) or its index lies outside the current
        /// point list.
        /// </summary>
        public IOn3dPoint ControlPointFromEnum(kControlPoints kCP)
        {
            int iIndex = ControlPointIndex(kCP);
            if (iIndex >= 0 && iIndex < PointArray.Count())
            {
                return PointArray[iIndex];
            }
            return null;
        }
        /// <summary>
        /// A null or invalid transform returns false and changes nothing. Otherwise the same
        /// transform is applied to the decal data, the picked points and the preview mesh, keeping
        /// the handles on the drawn rectangle.
        /// </summary>
        public bool Transform(IOnXform transform)
        {
            if (null != transform && transform.IsValid())
            {
                Decal.Transform(transform);
                TransformPointList(transform);
                DecalMesh.Transform(transform);
                return true;
            }
            return false;
        }
        public FlamingoNXtArDecal Decal
        {
            get
            {
                return m_Decal;
            }
        }

        public FlamingoNXtDecalPlanarMesh DecalMesh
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
        /// Reads false and ignores writes when there is no conduit.
        /// </summary>
        public bool BasePointForMove
        {
            get
            {
                return (null != m_DisplayConduit && m_DisplayConduit.m_bBasePointForMove);
            }
            set
            {
                if (null != m_DisplayConduit)
                {
                    m_DisplayConduit.m_bBasePointForMove = value;
                }
            }
        }
        /// <summary>
        /// The enum value of the hovered handle, or cp_invalid when nothing is hovered or there is
        /// no conduit.
        /// </summary>
        public kControlPoints HotCP
        {
            get
            {
                return ControlPointFromBaseIndex((null != m_DisplayConduit) ? m_DisplayConduit.m_iDrawCP : -1);
            }
        }
    };

    /// <summary>
    /// A single textured quad standing in for the decal. Vertices run location, +width,
    /// +width+height, +height, with texture coordinates (0,0), (1,0), (1,1), (0,1), so the image's
    /// origin corner sits at the location. The class also keeps the full-length width and height
    /// vectors and three axis sprite points for handles and drawing.
    /// </summary>
    public class FlamingoNXtDecalPlanarMesh
    {
        bool m_bInitialized = false;
        bool m_bDrawAxisSprite = true;
        On3dPoint m_ptLocation;
        On3dVector m_vWidth;
        On3dVector m_vHeight;
        bool m_bTransparent;
        On3dPoint m_ptXAxisSprite;
        On3dPoint m_ptYAxisSprite;
        On3dPoint m_ptZAxisSprite;
        OnMesh m_Mesh = null;
        CPlaceSurfaceTexture m_PlaceSurfaceTexture = null;
        FlamingoNXtAxisSprite m_AxisSprite = new FlamingoNXtAxisSprite();

        /// <summary>
        /// Throws on a null decal. The normal is the cross product of width and height; Initialize
        /// unitizes it, so its length does not matter.
        /// </summary>
        public FlamingoNXtDecalPlanarMesh(FlamingoNXtArDecal decal, bool bTransparent)
        {
            if (null == decal)
            {
                throw new System.Exception(FlamingoNXtNet.UI.Localization.LocalizeString("FlamingoNXtDecalPlanarMesh(FlamingoNXtArDecal decal) decal cannot be null", 824));
            }
            Initialize(decal.MapName, decal.ptLocation, decal.vWidth, decal.vHeight, OnUtil.ON_CrossProduct(decal.vWidth, decal.vHeight), bTransparent);
        }

        public FlamingoNXtDecalPlanarMesh(string sFileName, IOn3dPoint ptLocation, IOn3dVector xAxis, IOn3dVector yAxis, IOn3dVector zAxis, bool bTransparent)
        {
            Initialize(sFileName, ptLocation, xAxis, yAxis, zAxis, bTransparent);
        }
        /// <summary>
        /// The sprite offset is a quarter of the shorter axis. For a width length of 4 and height
        /// length of 2, dRatio is 0.5, so each sprite sits 0.5 along its unit axis from the
        /// location. m_vWidth and m_vHeight keep the full, non-unit lengths that Draw uses for the
        /// edge lines.
        /// </summary>
        void Initialize(string sFileName, IOn3dPoint ptLocation, IOn3dVector xAxis, IOn3dVector yAxis, IOn3dVector zAxis, bool bTransparent)
        {
            m_ptLocation = new On3dPoint(ptLocation);
            m_vWidth = new On3dVector(xAxis);
            m_vHeight = new On3dVector(yAxis);
            m_bTransparent = bTransparent;
            On3dVector vX = new On3dVector(xAxis);
            vX.Unitize();
            On3dVector vY = new On3dVector(yAxis);
            vY.Unitize();
            On3dVector vZ = new On3dVector(zAxis);
            vZ.Unitize();
            double dRatio = Math.Min(xAxis.Length(), yAxis.Length()) * 0.25;

            m_ptXAxisSprite = new On3dPoint(m_ptLocation + (vX * dRatio));
            m_ptYAxisSprite = new On3dPoint(m_ptLocation + (vY * dRatio));
            m_ptZAxisSprite = new On3dPoint(m_ptLocation + (vZ * dRatio));
            m_AxisSprite.Initialize(m_ptLocation, m_ptXAxisSprite, m_ptYAxisSprite, m_ptZAxisSprite);
            m_Mesh = new OnMesh();
            if (null != m_Mesh)
            {
                m_Mesh.m_V.Append(m_ptLocation);
                m_Mesh.m_V.Append(m_ptLocation + xAxis);
                m_Mesh.m_V.Append(m_ptLocation + xAxis + yAxis);
                m_Mesh.m_V.Append(m_ptLocation + yAxis);
                for (int i = 0; i < 4; i++)
                {
                    m_Mesh.m_N.Append(vZ);
                }
                m_Mesh.m_F.AppendQuad(0, 1, 2, 3);
                m_Mesh.m_FN.Append(vZ);
                m_Mesh.m_T.Append(0f, 0f);
                m_Mesh.m_T.Append(1f, 0f);
                m_Mesh.m_T.Append(1f, 1f);
                m_Mesh.m_T.Append(0f, 1f);
                m_PlaceSurfaceTexture = new CPlaceSurfaceTexture(sFileName);
            }
            m_bInitialized = true;
        }
        // Meshes will be reused,  we just are modifying the vertices
        public void ReinitMesh(IOn3dPoint ptLocation, IOn3dVector xAxis, IOn3dVector yAxis, IOn3dVector zAxis)
        {
            if (Initialized)
            {
                m_ptLocation.Set(ptLocation);
                m_vWidth.Set(xAxis.x, xAxis.y, xAxis.z);
                m_vHeight.Set(yAxis.x, yAxis.y, yAxis.z);
                On3dVector vX = new On3dVector(xAxis);
                vX.Unitize();
                On3dVector vY = new On3dVector(yAxis);
                vY.Unitize();
                On3dVector vZ = new On3dVector(zAxis);
                vZ.Unitize();
                if (m_Mesh.m_V.Count() == 4)
                {
                    m_Mesh.m_V[0].Set(ptLocation.x, ptLocation.y, ptLocation.z);
                    m_Mesh.m_V[1] = new On3fPoint(m_ptLocation + xAxis);
                    m_Mesh.m_V[2] = new On3fPoint(m_ptLocation + xAxis + yAxis);
                    m_Mesh.m_V[3] = new On3fPoint(m_ptLocation + yAxis);
                }
                if (m_Mesh.m_N.Count() == 4)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        m_Mesh.m_N[i] = new On3fVector(vZ);
                    }
                }
                if (m_Mesh.m_FN.Count() == 1)
                {
                    m_Mesh.m_FN[0] = new On3fVector(vZ);
                }
                double dRatio = Math.Min(xAxis.Length(), yAxis.Length()) * 0.25;
                m_ptXAxisSprite.Set(m_ptLocation + (vX * dRatio));
                m_ptYAxisSprite.Set(m_ptLocation + (vY * dRatio));
                m_ptZAxisSprite.Set(m_ptLocation + (vZ * dRatio));
                m_AxisSprite.Initialize(m_ptLocation, m_ptXAxisSprite, m_ptYAxisSprite, m_ptZAxisSprite);
            }
        }
        /// <summary>
        /// A null transform does nothing. Otherwise the mesh, the sprite helper, the location, both
        /// edge vectors and the three sprite points all get the same transform, so Draw and the
        /// sprite accessors stay consistent with the mesh.
        /// </summary>
        public void Transform(IOnXform X)
        {
            if (null != X)
            {
                if (null != m_Mesh)
                {
                    m_Mesh.Transform(X);
                }
                if (null != m_AxisSprite)
                {
                    m_AxisSprite.Transform(X);
                }
                if (null != (On3dPoint)m_ptLocation)
                {
                    m_ptLocation.Transform(X);
                }
                if (null != (On3dVector)m_vWidth)
                {
                    m_vWidth.Transform(X);
                }
                if (null != (On3dVector)m_vHeight)
                {
                    m_vHeight.Transform(X);
                }
                if (null != (On3dPoint)m_ptXAxisSprite)
                {
                    m_ptXAxisSprite.Transform(X);
                }
                if (null != (On3dPoint)m_ptYAxisSprite)
                {
                    m_ptYAxisSprite.Transform(X);
                }
                if (null != (On3dPoint)m_ptZAxisSprite)
                {
                    m_ptZAxisSprite.Transform(X);
                }
            }
        }
        /// <summary>
        /// Shaded drawing needs the mesh and both the opaque and transparent display materials; if
        /// either material is missing, Draw falls back to wireframe.
        /// </summary>
        public bool IsValidShaded()
        {
            return (null != m_Mesh &&
                null != m_PlaceSurfaceTexture &&
                null != m_PlaceSurfaceTexture.DisplayMaterial &&
                null != m_PlaceSurfaceTexture.DisplayMaterialTransparent);
        }
        /// <summary>
        /// Returns false only when there is no mesh. Without shading, the current object color is
        /// read by setting black, taking the returned previous color and restoring it; that color
        /// is then used for the wireframe. The width and height edges are drawn in the grid's X and
        /// Y axis colors at twice the grid axis line width.
        /// </summary>
        public bool Draw(MRhinoDisplayPipeline dp, bool bShaded)
        {
            if (null == m_Mesh)
            {
                return false;
            }
            if (bShaded && IsValidShaded())
            {
                IDisplayPipelineMaterial dispMaterial = null;
                if (null != m_PlaceSurfaceTexture)
                {
                    dispMaterial = DrawTransprent ?
                        m_PlaceSurfaceTexture.DisplayMaterialTransparent :
                        m_PlaceSurfaceTexture.DisplayMaterial;
                }
                dp.DrawShadedMesh(m_Mesh, dispMaterial);
            }
            else
            {
                uint objClr = dp.SetObjectColor((uint)0x00000000);
                dp.SetObjectColor(objClr);
                dp.DrawWireframeMesh(m_Mesh, objClr);
            }
            dp.DrawLine(m_ptLocation, m_ptLocation + m_vWidth, (uint)RhUtil.RhinoApp().AppSettings().GridXAxisColor(),
                RhUtil.RhinoApp().AppSettings().GridAxisLineWidth() * 2);
            dp.DrawLine(m_ptLocation, m_ptLocation + m_vHeight, (uint)RhUtil.RhinoApp().AppSettings().GridYAxisColor(),
                RhUtil.RhinoApp().AppSettings().GridAxisLineWidth() * 2);
            if (DrawAxisSprite)
            {
                m_AxisSprite.Draw(ref dp, true);
            }
            return true;
        }
        public bool Initialized
        {
            get
            {
                return m_bInitialized;
            }
        }
        public bool DrawAxisSprite
        {
            get
            {
                return m_bDrawAxisSprite;
            }
            set
            {
                m_bDrawAxisSprite = value;
            }
        }
        /// <summary>
        /// Chooses which display material Draw uses for shaded drawing; the handle class builds its
        /// mesh with this false.
        /// </summary>
        public bool DrawTransprent
        {
            get
            {
                return m_bTransparent;
            }
            set
            {
                m_bTransparent = value;
            }
        }
        /// <summary>
        /// Returns the field itself, so the point reflects later Transform or ReinitMesh calls on
        /// this mesh.
        /// </summary>
        public IOn3dPoint XAxisSprite
        {
            get
            {
                return m_ptXAxisSprite;
            }
        }
        public IOn3dPoint YAxisSprite
        {
            get
            {
                return m_ptYAxisSprite;
            }
        }
        public IOn3dPoint ZAxisSprite
        {
            get
            {
                return m_ptZAxisSprite;
            }
        }
    };

}
