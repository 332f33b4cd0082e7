/*
 * Runs an interactive edit of a cylinder-mapped decal. Edit copies the caller's decal into
 * m_Decal, builds a control-point getter over that copy, and loops asking the user to pick a
 * handle or a command option. Each pick is routed by handle kind to a move, stretch, orbit or
 * axis-rotation routine. On success, each routine passes its result back through Transform or
 * ReInitialize on the shared getter. Two nested GetPoint subclasses draw the live previews: one
 * shows the decal mesh translated under the cursor, the other recomputes radius, sweep angle,
 * height and location on each mouse move. When the loop exits without an early return, the working
 * copy is written back into the caller's decal.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.UI;
namespace FlamingoNXtNet
{
    /// <summary>
    /// Holds the working decal and its control-point getter for the length of one Edit call. The
    /// private helpers all read and change this same pair, so they are only meaningful while Edit
    /// is running.
    /// </summary>
    public class FlamingoNXtEditCylinderDecalFrame
    {
        //----------------------
        //------ Variables -----
        //----------------------
        #region Variables

        FlamingoNXtArDecal m_Decal;
        /// <summary>
        /// Created in Edit over a ref to m_Decal. Transform and ReInitialize send every geometric
        /// change through it, and its HotCP and ControlPointFromEnum tell the helpers which handle
        /// was picked and where it lies.
        /// </summary>
        FlamingoNxtDecalCylinderMeshGetControlPoint m_GetCP;

        #endregion// end variables

        //----------------------
        //------ Properties ----
        //----------------------
        #region Properties

        public FlamingoNXtArDecal Decal { get { return m_Decal; } }
        public FlamingoNxtDecalCylinderMeshGetControlPoint GetCP { get { return m_GetCP; } }

        #endregion// end properties

        //----------------------
        //------ Methods  ------
        //----------------------
        #region Methods

        public IRhinoCommand.result Edit(ref FlamingoNXtArDecal src_decal)
        {
            // Works on a copy so the caller's decal is only overwritten through FlamingoCopyFrom
            // at the points below.
            m_Decal = new FlamingoNXtArDecal(src_decal);
            if (null == m_Decal)
                return IRhinoCommand.result.nothing;

            // The false flag separates this main getter from the base-point getter in
            // MoveControlPointGetBasePoint, which passes true.
            m_GetCP = new FlamingoNxtDecalCylinderMeshGetControlPoint(ref m_Decal, false);
            if (null == m_GetCP)
                return IRhinoCommand.result.nothing;

            // Writes the working copy into the caller's decal before any interaction, so the
            // caller already holds the getter's starting state if the loop returns early.
            src_decal.FlamingoCopyFrom(this.Decal);

            {
                // Registers the two command options. Their indexes are kept as nullable ints and
                // later compared with the picked option's m_option_index to tell the options
                // apart.
                int? nMove = GetCP.AddCommandOption(UI.Localization.LocalizeCommandOptionName("Move", 48));
                int? nAspectRatio = GetCP.AddCommandOption(UI.Localization.LocalizeCommandOptionName("UseImageAspectRatio", 49));

                bool bContinue = true;
                IRhinoCommand.result rc = IRhinoCommand.result.success;
                // Repeats until the user cancels the pick or a sub-operation returns something
                // other than success or cancel.
                while (bContinue && rc == IRhinoCommand.result.success)
                {
                    GetCP.GetControlPoint();

                    // A failed command result leaves the method at once and skips the final
                    // copy-back, so the caller keeps the state written before the loop.
                    if (IRhinoCommand.result.success != GetCP.CommandResult())
                        return GetCP.CommandResult();

                    rc = GetCP.CommandResult();
                    if (IRhinoCommand.result.success != rc)
                    {
                        bContinue = false;
                        continue;
                    }

                    // Cancelling the handle pick ends the loop normally, and the current edits are
                    // still copied back and success is returned.
                    if (IRhinoGet.result.cancel == GetCP.GetResult())
                    {
                        bContinue = false;
                        continue;
                    }

                    if (IRhinoGet.result.option == GetCP.GetResult() && null != GetCP.Option())
                    {
                        if (nMove == GetCP.Option().m_option_index)
                        {
                            // Lets the user choose which control point acts as the base of the
                            // move, instead of the handle under the cursor.
                            rc = MoveControlPointGetBasePoint();
                            continue;
                        }

                        if (nAspectRatio == GetCP.Option().m_option_index)
                        {
                            // Math.Max(1, ...) keeps both ratios finite when the image width or
                            // height is below 1. For example, a 200 by 100 image gives ratio 2 and
                            // height_ratio 0.5.
                            double ratio = Math.Max(1d, Decal.Width) / Math.Max(1d, Decal.Height);
                            double height_ratio = Math.Max(1d, Decal.Height) / Math.Max(1d, Decal.Width);

                            On3dVector v = new On3dVector(Decal.vWidth);
                            On3dVector vHeight = new On3dVector(Decal.vHeight);
                            On3dVector vMid = new On3dVector(Decal.vZHeight);

                            // The height comes from the length of the vertical vector and the
                            // radius from the length of the start vector. The vectors are then
                            // reduced to unit length so they can be used as directions.
                            double nHeight = vMid.Length();
                            double nRadius = v.Length();
                            v.Unitize();
                            vHeight.Unitize();
                            vMid.Unitize();

                            double nAngle = Util.ComputeAngle(v, vHeight, vMid);

                            // The arc length across the cylinder is radius times sweep angle, so
                            // the code treats the angle as radians.
                            double nArcHeight = nRadius * nAngle;
                            // Decides whether to keep the height and change the sweep, or keep the
                            // sweep and change the height. With radius 10, sweep pi/2 (arc about
                            // 15.71), height 20 and ratio 2, the left side is -1.215 and the right
                            // side is 0.773. So the first branch sets the sweep to 20*2/10 = 4
                            // rad, giving an arc of 40, twice the height.
                            if ((nArcHeight / nHeight) - ratio < (nHeight / nArcHeight) - height_ratio)
                            {
                                nAngle = nHeight * ratio / nRadius;
                                // Rebuilds the end direction by rotating the start direction by
                                // the new sweep about the cylinder axis.
                                vHeight.Set(v.x, v.y, v.z);
                                vHeight.Rotate(nAngle, vMid);
                            }
                            else
                            {
                                // Keeps the sweep and scales the height so that height divided by
                                // arc length equals the image's height_ratio.
                                nHeight = nAngle * nRadius * height_ratio;
                            }

                            // Unit directions are scaled back up by radius and height because
                            // ReInitialize expects full-length vectors.
                            ReInitialize(Decal.ptLocation, v * nRadius, vHeight * nRadius, nRadius, vMid * nHeight);
                            continue;
                        }
                    }

                    // Only a picked point leads to a handle action; any other get result simply
                    // asks again.
                    if (IRhinoGet.result.point != GetCP.GetResult())
                        continue;

                    switch (GetCP.HotCP)
                    {
                        // The location and center handles both move the whole decal rather than
                        // reshaping it.
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_location):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_center):
                            rc = MoveControlPoint(GetCP.HotCP);
                            break;

                        // Every edge, corner and radius handle reshapes the cylinder.
                        // StretchControlPoint throws for any handle it does not list, so this list
                        // must stay in step with its switch.
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_left):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_right):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_right):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_left):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_bottom):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_right):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_top):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_left):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_radius):
                            rc = StretchControlPoint(GetCP.HotCP);
                            break;

                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_orbit):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_orbit2):
                            rc = Orbit(GetCP.HotCP);
                            break;

                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_xaxis):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_yaxis):
                        case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_zaxis):
                            rc = RotateOver(GetCP.HotCP);
                            break;
                    }

                    // Escaping out of a sub-operation only ends that operation; the main pick loop
                    // keeps going.
                    if (IRhinoCommand.result.cancel == rc)
                        rc = IRhinoCommand.result.success;
                }
            }

            src_decal.FlamingoCopyFrom(this.Decal);
            return IRhinoCommand.result.success;
        }

        /// <summary>
        /// Uses a second getter on the same decal with BasePointForMove set, so the user can pick
        /// any control point as the base. It then hands off to MoveControlPoint using that point as
        /// the handle.
        /// </summary>
        IRhinoCommand.result MoveControlPointGetBasePoint()
        {
            FlamingoNxtDecalCylinderMeshGetControlPoint get_base_pt = new FlamingoNxtDecalCylinderMeshGetControlPoint(ref m_Decal, true);
            get_base_pt.BasePointForMove = true;
            get_base_pt.SetCommandPrompt(UI.Localization.LocalizeString("Select base control point for move", 44));
            get_base_pt.GetControlPoint();
            if (IRhinoCommand.result.success != get_base_pt.CommandResult())
                return get_base_pt.CommandResult();

            // If no point was picked, the getter's command result is returned unchanged, which may
            // be success and so keeps the main loop going.
            if (IRhinoGet.result.point == get_base_pt.GetResult())
                return MoveControlPoint(get_base_pt.HotCP);

            return get_base_pt.CommandResult();
        }

        /// <summary>
        /// Moves the decal by dragging from the chosen control point. Invalid handles and a missing
        /// getter return nothing, which stops the main loop.
        /// </summary>
        IRhinoCommand.result MoveControlPoint(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints cp)
        {
            if (null == GetCP || FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_invalid == cp)
                return IRhinoCommand.result.nothing;

            MoveControlPointGetPoint drag_get = new MoveControlPointGetPoint(this);
            if (null == drag_get)
                return IRhinoCommand.result.nothing;

            drag_get.SetCommandPrompt(UI.Localization.LocalizeString("Point to move to", 45));

            // The line from the base point and the construction-plane constraint only affect the
            // interactive pick. The final offset is still the picked point minus this base.
            On3dPoint ptBase = new On3dPoint(GetCP.ControlPointFromEnum(cp));
            drag_get.SetBasePoint(ptBase);
            drag_get.ConstrainToConstructionPlane(true);
            drag_get.DrawLineFromPoint(ptBase, true);

            drag_get.GetPoint(true);

            if (IRhinoCommand.result.success != drag_get.CommandResult())
                return drag_get.CommandResult();

            // Reuses the same translation routine as the dynamic preview, so the committed move
            // matches what was drawn while dragging.
            OnXform xform = drag_get.TransfromFromPoint(drag_get.Point());
            if (null != xform && xform.IsValid())
            {
                // A zero-length drag gives an identity transform, which is skipped but still
                // counts as success.
                if (!xform.IsIdentity())
                    Transform(xform);
                return IRhinoCommand.result.success;
            }

            return IRhinoCommand.result.nothing;
        }

        /// <summary>
        /// Applies a transform through the control-point getter, which was built over m_Decal, so
        /// the decal and its handles change together.
        /// </summary>
        public bool Transform(IOnXform transform)
        {
            return m_GetCP.Transform(transform);
        }

        /// <summary>
        /// Rebuilds the getter's cylinder from a base point, full-length start and end vectors, a
        /// radius and a height vector. Orbit, stretch and aspect-ratio editing all feed their
        /// results through here.
        /// </summary>
        public void ReInitialize(IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd, double nRadius, IOn3dVector vHeight)
        {
            GetCP.ReInitialize(ptLocation, vStart, vEnd, nRadius, vHeight);
        }

        /// <summary>
        /// The bool argument tells the orbit routine which of the two orbit handles was picked. The
        /// radius passed in is the length of the width vector, the same measure used elsewhere for
        /// radius.
        /// </summary>
        IRhinoCommand.result Orbit(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints cp)
        {
            COrbitCylinderDecal orbit = new COrbitCylinderDecal();
            if (null == orbit)
                return IRhinoCommand.result.nothing;

            IRhinoCommand.result rc = orbit.Orbit(cp == FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_orbit2,
                GetCP.Decal.ptLocation, GetCP.Decal.vWidth, GetCP.Decal.vHeight, GetCP.Decal.vWidth.Length(), GetCP.Decal.vZHeight, ref m_Decal);

            // The cylinder is only rebuilt when the orbit succeeded; a cancel leaves the decal as
            // it was.
            if (IRhinoCommand.result.success == rc)
                ReInitialize(orbit.ptLocation, orbit.vStart, orbit.vEnd, orbit.Radius, orbit.vHeight);

            return rc;
        }

        /// <summary>
        /// Sets up a constrained drag for one shape handle. It picks an anchor point plus at most
        /// one kind of constraint geometry, runs the drag with a preview, and then rebuilds the
        /// cylinder from the drag's final values.
        /// </summary>
        IRhinoCommand.result StretchControlPoint(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints cp)
        {
            On3dPoint ptAnchor = null;
            OnRevSurface surfConstrain = null;
            OnBrep brConstrain = null;
            OnLine lineConstrain = null;
            OnArc arcConstrain = null;
            On3dPoint ptCP = new On3dPoint(GetCP.ControlPointFromEnum(cp));

            switch (cp)
            {
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_left):
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_right):
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_right):
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_left):
                    // Corner handles are kept on a reference surface supplied by the getter and
                    // are anchored at the decal location.
                    surfConstrain = GetCP.GetConstrainRefSurface(cp);
                    ptAnchor = new On3dPoint(GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_location));
                    break;

                // Each mid-edge height handle slides along the line joining it to the opposite
                // mid-edge handle.
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_top):
                    ptAnchor = new On3dPoint(ptCP);
                    lineConstrain = new OnLine(GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_bottom), ptAnchor);
                    break;
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_bottom):
                    ptAnchor = new On3dPoint(ptCP);
                    lineConstrain = new OnLine(GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_top), ptAnchor);
                    break;

                // The radius handle slides along the line from the center out through its current
                // position.
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_radius):
                    ptAnchor = new On3dPoint(GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_center));
                    lineConstrain = new OnLine(ptAnchor, GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_radius));
                    break;

                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_right):
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_left):
                    {
                        ptAnchor = new On3dPoint(GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_location));

                        // The side handles ride an arc around the cylinder axis at half height.
                        // Its radius is the width vector's length, and its sweep stops 0.001 short
                        // of a full turn, turning one way for the right handle and the other way
                        // for the left.
                        On3dVector v = new On3dVector(cp == FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_right ? m_Decal.vWidth : m_Decal.vHeight);
                        v.Unitize();

                        On3dVector vHeight = new On3dVector(m_Decal.vZHeight);
                        vHeight.Unitize();
                        // Lifts the anchor from the base location to the middle of the cylinder's
                        // height, which becomes the center of the constraint arc.
                        ptAnchor += vHeight * (m_Decal.vZHeight.Length() * 0.5);

                        double angle = OnUtil.On_PI * 2.0 - .001;
                        OnPlane plane = new OnPlane(ptAnchor, v, OnUtil.ON_CrossProduct(vHeight, v));
                        arcConstrain = new OnArc(plane, m_Decal.vWidth.Length(), cp == FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_right ? angle : -angle);
                        break;
                    }
                default:
                    // Reached only for handles outside the stretch set; Edit never routes those
                    // here.
                    throw new Exception("Stretch cylinder decal point invalid control point to stretch");
            }

            if (null != surfConstrain && surfConstrain.IsValid())
            {
                // The revolution surface is turned into a brep because both the drag constraint
                // and the display conduit work with a brep.
                brConstrain = OnUtil.ON_BrepRevSurface(ref surfConstrain, false, false, null);
            }

            StretchControlPointGetPoint drag_get = new StretchControlPointGetPoint(cp, GetCP.ControlPointFromEnum(cp), brConstrain, arcConstrain, ptAnchor, ref m_Decal);
            if (null == drag_get)
                return IRhinoCommand.result.nothing;

            // Only one constraint is applied, in the order brep, line, arc, then anchor and
            // control point. For example, a corner handle whose reference surface is invalid falls
            // through to the anchor and control point.
            if (null != brConstrain && brConstrain.IsValid())
            {
                drag_get.Constrain(brConstrain);
            }
            else if (null != lineConstrain)
            {
                drag_get.Constrain(lineConstrain);
            }
            else if (null != arcConstrain)
            {
                drag_get.Constrain(arcConstrain);
            }
            else if (null != ptAnchor)
            {
                drag_get.Constrain(ptAnchor, ptCP);
            }

            if (null != ptAnchor)
            {
                drag_get.SetBasePoint(ptAnchor);
                drag_get.DrawLineFromPoint(ptAnchor, false);
            }

            // The conduit draws the constraint geometry only while the drag runs. The redraws make
            // it appear before the pick and disappear after it.
            drag_get.DisplayConduit.Enable();
            RhUtil.RhinoApp().ActiveDoc().Redraw();

            drag_get.GetPoint(true);

            drag_get.DisplayConduit.Disable();
            RhUtil.RhinoApp().ActiveDoc().Redraw();

            // Checked after the conduit is disabled, so a cancelled drag does not leave the
            // overlay on screen.
            if (IRhinoCommand.result.success != drag_get.CommandResult())
                return drag_get.CommandResult();

            // The getter's properties give the recomputed location, the scaled vectors and the
            // radius from its last successful mouse move.
            ReInitialize(drag_get.ptLocation, drag_get.vStart, drag_get.vEnd, drag_get.Radius, drag_get.vHeight);

            return IRhinoCommand.result.success;
        }

        /// <summary>
        /// Rotates the decal around one of its axis handles. The handle's direction from the
        /// location is the rotation axis, and another axis handle supplies a reference direction
        /// that the rotater uses alongside it.
        /// </summary>
        IRhinoCommand.result RotateOver(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints cp)
        {
            On3dPoint ptRotate = new On3dPoint(GetCP.ControlPointFromEnum(cp));
            if (null == ptRotate)
                return IRhinoCommand.result.nothing;

            // The axis vector runs from the decal location to the picked axis handle.
            On3dVector vAxis = ptRotate - Decal.ptLocation;

            On3dPoint ptX = new On3dPoint(GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_xaxis));
            On3dPoint ptY = new On3dPoint(GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_yaxis));
            On3dPoint ptZ = new On3dPoint(GetCP.ControlPointFromEnum(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_zaxis));
            On3dVector vStable = null;

            // The axis vector is later scaled to the cylinder height, except for the x handle,
            // which uses the radius (the width vector's length).
            double nHeight = Decal.vZHeight.Length();

            switch (cp)
            {
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_xaxis):
                    // The x handle pairs with the z handle, y with x, and z with y.
                    vStable = ptZ - Decal.ptLocation;
                    nHeight = Decal.vWidth.Length();
                    break;
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_yaxis):
                    vStable = ptX - Decal.ptLocation;
                    break;
                case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_zaxis):
                    vStable = ptY - Decal.ptLocation;
                    break;
                default:
                    throw new Exception("Cylinder decal rotate over access unsupported control point");
            }
            if (null == vStable)
                return IRhinoCommand.result.nothing;

            vStable.Unitize();
            FlamingoNXtDecalRotateOverAxis rotater = new FlamingoNXtDecalRotateOverAxis();
            if (null == rotater)
                return IRhinoCommand.result.nothing;

            vAxis.Unitize();
            // Passes the unit axis scaled to the chosen length and the unit reference direction.
            // On success the rotater's FinalTransform is applied unless it is invalid or the
            // identity.
            IRhinoCommand.result rc = rotater.Rotate(Decal, vAxis * nHeight, vStable);
            if (IRhinoCommand.result.success == rc)
            {
                if (!rotater.FinalTransform.IsValid())
                    return IRhinoCommand.result.nothing;

                if (!rotater.FinalTransform.IsIdentity())
                    Transform(rotater.FinalTransform);
            }
            return rc;
        }

        #endregion// end methods

        /// <summary>
        /// Point getter for translating the whole decal. It previews the decal mesh moved by the
        /// current cursor offset from the base point.
        /// </summary>
        private class MoveControlPointGetPoint : MRhinoGetPoint
        {
            private FlamingoNXtEditCylinderDecalFrame m_EditFrame;

            public MoveControlPointGetPoint(FlamingoNXtEditCylinderDecalFrame editFrame) { m_EditFrame = editFrame; }
            /// <summary>
            /// Draws the previous shape first, then the mesh again under an extra model transform
            /// for the current offset.
            /// </summary>
            public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
            {
                base.DynamicDraw(hdc, viewport, pt);

                OnXform xform = this.TransfromFromPoint(pt);
                if (null != xform && xform.IsValid())
                {
                    MRhinoDisplayPipeline pipeline = viewport.DisplayPipeline();
                    if (null != pipeline)
                    {
                        // Composes with the existing model transform instead of replacing it.
                        // Pushing and popping keeps other drawing in this pass unaffected.
                        pipeline.PushModelTransform(pipeline.ModelTransform() * xform);

                        // Forces transparent drawing for the preview only and restores the mesh's
                        // own flag right after, so the setting is not left changed.
                        bool bTransparent = m_EditFrame.GetCP.DecalMesh.DrawTransprent;
                        m_EditFrame.GetCP.DecalMesh.DrawTransprent = true;
                        m_EditFrame.GetCP.DecalMesh.Draw(pipeline, true);
                        m_EditFrame.GetCP.DecalMesh.DrawTransprent = bTransparent;

                        pipeline.PopModelTransform();
                    }
                }
            }
            /// <summary>
            /// Builds a pure translation from the getter's base point to the given point. It is
            /// used both for the live preview and for the final move.
            /// </summary>
            public OnXform TransfromFromPoint(IOn3dPoint point)
            {
                OnXform xform = new OnXform();
                if (null != xform)
                {
                    xform.Translation(new On3dPoint(point) - this.BasePoint());
                }
                return xform;
            }
        }

        /// <summary>
        /// Point getter for stretching one handle of the cylinder decal. It keeps its own copy of
        /// the cylinder frame (location, unit start/end/up vectors, sweep angle, height, radius),
        /// updates it on each mouse move, and shows a preview brep that is rebuilt from those
        /// values.
        /// </summary>
        private class StretchControlPointGetPoint : MRhinoGetPoint
        {
            //----------------------
            //------ Types ---------
            //----------------------
            #region Types

            internal class CStretchDisplayConduit : MRhinoDisplayConduit
            {
                OnBrep m_Brep;
                OnArc m_Arc;
                CFlamingoNXtDecalDrawColors m_DrawColors = new CFlamingoNXtDecalDrawColors();
                /// <summary>
                /// Draws the drag constraint (brep or arc) in the hot color while a stretch handle
                /// is dragged. It subscribes to all channels but acts only on bounding-box and
                /// overlay.
                /// </summary>
                public CStretchDisplayConduit(ref OnBrep brep, ref OnArc arc) : base(new MSupportChannels(MSupportChannels.SC_ALL_CHANNELS), false)
                {
                    m_Brep = brep;
                    m_Arc = arc;
                }

                public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
                {
                    if (MSupportChannels.SC_CALCBOUNDINGBOX == channel)
                    {
                        OnBoundingBox bbox = new OnBoundingBox();

                        // Adds the constraint to the scene bounds so it is not clipped. The brep's
                        // box is taken first, and the arc's box is only read when there is no brep
                        // or its box cannot be found.
                        if ((null != m_Brep && m_Brep.GetBoundingBox(ref bbox)) ||
                            (null != m_Arc && m_Arc.GetBoundingBox(ref bbox)))
                        {
                            m_pChannelAttrs.m_BoundingBox.Union(bbox);
                        }
                    }
                    else if (MSupportChannels.SC_DRAWOVERLAY == channel)
                    {
                        if ((null != m_Brep) && (m_Brep.IsValid()))
                        {
                            pipeline.DrawBrep(m_Brep, (uint)m_DrawColors.crHot);
                        }

                        if (null != m_Arc && null != pipeline.GetRhinoVP())
                        {
                            pipeline.PushObjectColor((uint)m_DrawColors.crHot);
                            pipeline.GetRhinoVP().DrawArc(m_Arc);
                            pipeline.PopObjectColor();
                        }
                    }
                    // Always reports that it handled the channel and never sets terminate.
                    return true;
                }
            }

            #endregion// end types

            // Control point
            FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints m_ControlPoint = FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_invalid;
            /// <summary>
            /// Stores the picked handle and its anchor as copies.
            /// </summary>
            On3dPoint m_ptCP = null, m_ptAnchor = null;

            // Constrain geometry
            OnBrep m_Brep = null;
            /// <summary>
            /// The brep and arc constraints are copied in the constructor and shared by reference
            /// with the display conduit.
            /// </summary>
            OnArc m_Arc = null;

            // Decal
            On3dPoint m_ptLocation = new On3dPoint();
            On3dVector m_vStart = null, m_vEnd = null, m_vUp = null, m_vMid = null;
            /// <summary>
            /// These are overwritten in the constructor. m_nRatio holds arc length over height from
            /// the start of the drag, and corner drags use it to keep that proportion.
            /// </summary>
            double m_nAngle = OnUtil.On_PI * 0.5, m_nHeight = 1.0, m_nRadius = 1.0, m_nRatio = 1.0;

            FlamingoNXtDecalCylinderBrep m_DecalBrep = null;
            FlamingoNXtArDecal m_Decal;
            CFlamingoNXtDecalDrawColors m_DrawColors = new CFlamingoNXtDecalDrawColors();

            //----------------------
            //------ Variables -----
            //----------------------
            #region Variables

            CStretchDisplayConduit m_DisplayConduit;

            #endregion

            //----------------------
            //------ Properties ----
            //----------------------
            #region Properties

            public new CStretchDisplayConduit DisplayConduit { get { return m_DisplayConduit; } }

            /// <summary>
            /// The outputs scale the unit directions back to full-length vectors, matching what
            /// ReInitialize expects.
            /// </summary>
            public IOn3dPoint ptLocation { get { return m_ptLocation; } }
            public IOn3dVector vStart { get { return m_vStart * m_nRadius; } }
            public IOn3dVector vEnd { get { return m_vEnd * m_nRadius; } }
            public IOn3dVector vHeight { get { return m_vUp * m_nHeight; } }
            public double Radius { get { return m_nRadius; } }

            #endregion// end properties

            //----------------------
            //------ Methods  ------
            //----------------------
            #region Methods

            public StretchControlPointGetPoint(FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints cp, IOn3dPoint ptCP, IOnBrep br, IOnArc arc, IOn3dPoint ptAnchor, ref FlamingoNXtArDecal decal)
            {
                // Object and ortho snapping stay on while a handle is dragged.
                PermitOrthoSnap(true);
                PermitObjectSnap(true);

                m_ControlPoint = cp;

                m_ptCP = new On3dPoint(ptCP);
                if (null != ptAnchor)
                    m_ptAnchor = new On3dPoint(ptAnchor);

                if (null != br && br.IsValid())
                    m_Brep = new OnBrep(br);

                if (null != arc)
                    m_Arc = new OnArc(arc);

                // Keeps the caller's decal by reference. The preview brep is built from it once,
                // and later reshaping works on this getter's own fields.
                m_Decal = decal;

                this.m_ptLocation.Set(decal.ptLocation);
                m_DecalBrep = new FlamingoNXtDecalCylinderBrep(decal, true);

                m_vStart = new On3dVector(decal.vWidth);
                m_vEnd = new On3dVector(decal.vHeight);
                m_vUp = new On3dVector(decal.vZHeight);

                m_vStart.Unitize();
                m_vEnd.Unitize();
                m_vUp.Unitize();

                // Takes the absolute sweep angle between the start and end directions about the up
                // axis. Height and radius come from the decal's vector lengths.
                m_nAngle = Math.Abs(Util.ComputeAngle(m_vStart, m_vEnd, m_vUp));
                m_nHeight = decal.vZHeight.Length();
                m_nRadius = decal.vWidth.Length();
                // Example: radius 10, sweep pi/2 and height 20 give m_nRatio of about 15.71/20 =
                // 0.785.
                m_nRatio = m_nRadius * m_nAngle / m_nHeight;

                m_vMid = new On3dVector(m_vStart);
                // The mid direction sits halfway through the sweep and is only used for drawing.
                m_vMid.Rotate(m_nAngle * 0.5, m_vUp);

                m_DisplayConduit = new CStretchDisplayConduit(ref m_Brep, ref m_Arc);
            }

            /// <summary>
            /// Shows the reshaped preview brep and three guide lines from the location along the
            /// start, mid and end directions. The lines are 1.25 times the radius long and each has
            /// its own color.
            /// </summary>
            public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
            {
                base.DynamicDraw(hdc, viewport, pt);

                MRhinoDisplayPipeline pipeline = viewport.DisplayPipeline();
                if (pipeline != null)
                {
                    m_DecalBrep.Draw(pipeline, true);

                    pipeline.PushObjectColor(255u);
                    pipeline.DrawLine(m_ptLocation, m_ptLocation + (m_vStart * (m_nRadius * 1.25)));
                    pipeline.PopObjectColor();

                    pipeline.PushObjectColor(65280u);
                    pipeline.DrawLine(m_ptLocation, m_ptLocation + (m_vMid * (m_nRadius * 1.25)));
                    pipeline.PopObjectColor();

                    pipeline.PushObjectColor(16711680u);
                    pipeline.DrawLine(m_ptLocation, m_ptLocation + (m_vEnd * (m_nRadius * 1.25)));
                    pipeline.PopObjectColor();
                }
                viewport.DrawActivePoint(pt);
            }

            public override void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, System.Drawing.Point view_wnd_point)
            {
                base.OnMouseMove(vp, nFlags, point, view_wnd_point);

                // The direction from the location to the cursor is used by the angle-driven
                // handles.
                On3dPoint ptTransform = new On3dPoint(point);
                On3dVector vTransform = ptTransform - m_ptLocation;
                vTransform.Unitize();

                OnPlane plane = null;
                switch (m_ControlPoint)
                {
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_right):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_left):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_top):
                        // Top handles measure against the plane through the location, bottom
                        // handles against the plane one height above it, and side and radius
                        // handles against the plane at half height. All three planes have the
                        // cylinder axis as their normal.
                        plane = new OnPlane(m_ptLocation, m_vUp);
                        break;

                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_left):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_right):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_bottom):
                        plane = new OnPlane(m_ptLocation + (m_vUp * m_nHeight), m_vUp);
                        break;

                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_right):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_left):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_radius):
                        plane = new OnPlane(m_ptLocation + (m_vUp * (m_nHeight * 0.5)), m_vUp);
                        break;
                }

                // The cursor's distance from that plane becomes the candidate height for the
                // height-driven handles.
                On3dPoint ptTrans = plane.ClosestPointTo(point);
                On3dVector vDist = ptTransform - ptTrans;

                // The starting values are captured before the switch: arc length, arc-to-height
                // ratio and its inverse, and the old height. The branches below compare against
                // them.
                double nAngle = Util.ComputeAngle(m_vStart, m_vEnd, m_vUp);
                double theta = m_nRadius * nAngle;
                double nHeight = m_nHeight;
                double ratio = theta / nHeight;
                double height_ratio = nHeight / theta;
                double nLength = theta;
                double nVarDistance = vDist.Length();

                bool bSuccessfulTransform = false;

                switch (m_ControlPoint)
                {
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_radius):
                        // The radius is the cursor's distance from the mid-height axis point. The
                        // height scales by new radius over old radius, so going from radius 10 to
                        // 15 changes a height of 20 to 30. The location is then recentered so the
                        // mid height stays where it was.
                        nVarDistance = (ptTransform - plane.origin).Length();
                        if (nVarDistance > OnUtil.On_SQRT_EPSILON)
                        {
                            m_nRadius = nVarDistance;
                            m_nHeight = nAngle * m_nRadius * height_ratio;
                            m_ptLocation.Set(plane.origin - (m_vUp * (m_nHeight * 0.5)));
                            bSuccessfulTransform = true;
                        }
                        break;

                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_right):
                        // The sweep runs from the fixed start direction to the cursor direction,
                        // and the end direction is rebuilt from it. Angles at or below
                        // On_SQRT_EPSILON are ignored, so the sweep never collapses to zero.
                        nAngle = Util.ComputeAngle(m_vStart, vTransform, m_vUp);
                        if (nAngle > OnUtil.On_SQRT_EPSILON)
                        {
                            m_nAngle = nAngle;
                            m_vEnd.Set(m_vStart.x, m_vStart.y, m_vStart.z);
                            m_vEnd.Rotate(m_nAngle, m_vUp);
                            bSuccessfulTransform = true;
                        }
                        break;

                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_left):
                        // Mirrors the right handle: the end direction stays fixed and the start
                        // direction is rebuilt by rotating the end back by the new sweep.
                        nAngle = Util.ComputeAngle(vTransform, m_vEnd, m_vUp);
                        if (nAngle > OnUtil.On_SQRT_EPSILON)
                        {
                            m_nAngle = nAngle;
                            m_vStart.Set(m_vEnd.x, m_vEnd.y, m_vEnd.z);
                            m_vStart.Rotate(-m_nAngle, m_vUp);
                            bSuccessfulTransform = true;
                        }
                        break;

                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_bottom):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_top):
                        if (nVarDistance > OnUtil.On_SQRT_EPSILON)
                        {
                            // For the bottom handle the location moves down the axis by the change
                            // in height, which keeps the opposite plane in place. For example, a
                            // height of 10 dragged to 14 moves the location 4 units along -up.
                            m_nHeight = nVarDistance;
                            if (m_ControlPoint == FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_mid_bottom)
                                m_ptLocation += -m_vUp * (m_nHeight - nHeight);
                            bSuccessfulTransform = true;
                        }
                        break;

                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_right):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_right):
                        {
                            nAngle = Util.ComputeAngle(m_vStart, vTransform, m_vUp);
                            nLength = nAngle * m_nRadius;
                            // Chooses whether height or sweep drives the corner drag; the other
                            // follows so that arc over height stays m_nRatio. For a height-driven
                            // result with radius 10, m_nRatio 0.785 and distance 30, the sweep
                            // becomes 30*0.785/10 = 2.356 rad, giving an arc of 23.56.
                            if ((nLength / nVarDistance) - ratio < (nVarDistance / nLength) - height_ratio)
                            {
                                m_nHeight = nVarDistance;
                                m_nAngle = nVarDistance * m_nRatio / m_nRadius;
                            }
                            else
                            {
                                m_nAngle = Util.ComputeAngle(m_vStart, vTransform, m_vUp);
                                m_nHeight = m_nAngle * m_nRadius / m_nRatio;
                            }

                            // Bottom corners shift the location by the height change, as for the
                            // bottom mid handle, so the far edge does not move.
                            if ((int)m_ControlPoint == (int)FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_right)
                            {
                                m_ptLocation += -m_vUp * (m_nHeight - nHeight);
                            }

                            // Right corners keep the start direction and rebuild the end direction
                            // from the new sweep.
                            m_vEnd.Set(m_vStart.x, m_vStart.y, m_vStart.z);
                            m_vEnd.Unitize();
                            m_vEnd.Rotate(m_nAngle, m_vUp);

                            bSuccessfulTransform = true;
                            break;
                        }
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_left):
                    case (FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_top_left):
                        {
                            // Same logic as the right corners, except the end direction stays
                            // fixed and the start direction is measured from the cursor direction.
                            nAngle = Util.ComputeAngle(vTransform, m_vEnd, m_vUp);
                            nLength = nAngle * m_nRadius;
                            if ((nLength / nVarDistance) - ratio < (nVarDistance / nLength) - height_ratio)
                            {
                                m_nHeight = nVarDistance;
                                m_nAngle = nVarDistance * m_nRatio / m_nRadius;
                            }
                            else
                            {
                                m_nAngle = Math.Abs(Util.ComputeAngle(vTransform, m_vEnd, m_vUp));
                                m_nHeight = m_nAngle * m_nRadius / m_nRatio;
                            }

                            if ((int)m_ControlPoint == (int)FlamingoNxtDecalCylinderMeshGetControlPoint.kControlPoints.cp_bottom_left)
                            {
                                m_ptLocation += -m_vUp * (m_nHeight - nHeight);
                            }

                            // Left corners rebuild the start direction by rotating the fixed end
                            // direction backwards by the new sweep.
                            m_vStart.Set(m_vEnd.x, m_vEnd.y, m_vEnd.z);
                            m_vStart.Unitize();
                            m_vStart.Rotate(-m_nAngle, m_vUp);

                            bSuccessfulTransform = true;
                            break;
                        }
                }

                // Frame changes are only drawn when a branch accepted the cursor. The mid guide
                // and preview brep are then refreshed from the new start direction, sweep, radius
                // and height.
                if (bSuccessfulTransform)
                {
                    m_vMid.Set(m_vStart.x, m_vStart.y, m_vStart.z);
                    m_vMid.Rotate(m_nAngle * 0.5, m_vUp);
                    m_DecalBrep.ReinitBrep(m_ptLocation, m_vStart, m_vEnd, m_nRadius, m_vUp * m_nHeight);
                }
            }
            #endregion// end methods
        }
    }
}
