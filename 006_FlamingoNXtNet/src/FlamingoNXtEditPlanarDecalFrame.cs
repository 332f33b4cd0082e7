/*
 * Drives interactive editing of a planar decal's frame: Edit works on a copy of the decal,
 * repeatedly asks a control-point getter for a pick, and dispatches on what was picked. The center
 * point moves the decal, corner and edge points stretch it about the opposite point, and the three
 * axis points rotate it with FlamingoNXtDecalRotateOverAxis; the Move and UseImageAspectRatio
 * options move from a chosen base point or rescale the frame to the image's proportions. Two
 * nested getters preview a move or stretch by drawing the decal mesh under a temporary model
 * transform. Every accepted change goes through Transform to the control-point getter, and the
 * copy is written back to the caller's decal once the loop ends, except when the control-point
 * prompt itself returns a non-success result.
 */
using System;
using System.Linq;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using TallaVel;
using FlamingoNXtNet;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    public class FlamingoNXtEditPlanarDecalFrame
    {
        #region private Members
        /// <summary>
        /// Working copy of the decal; edits land here and reach the caller's decal only through the
        /// FlamingoCopyFrom at the end of Edit.
        /// </summary>
        private FlamingoNXtArDecal m_Decal = null;
        /// <summary>
        /// Main control-point getter, built over m_Decal by reference; it shows the prompt loop,
        /// and every edit's transform is handed to it by Transform.
        /// </summary>
        private FlamingoNxtDecalPlanarMeshGetControlPoint m_GetCP = null;
        #endregion

        /// <summary>
        /// Getter for moving the whole decal: the preview is the main getter's decal mesh shifted
        /// by the offset from the base point to the cursor.
        /// </summary>
        private class MoveControlPointGetPoint : MRhinoGetPoint
        {
            private FlamingoNXtEditPlanarDecalFrame m_EditFrame = null;
            public MoveControlPointGetPoint(FlamingoNXtEditPlanarDecalFrame editFrame)
            {
                m_EditFrame = editFrame;
            }

            public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
            {
                base.DynamicDraw(hdc, viewport, pt);
                OnXform xform = TransfromFromPoint(pt);
                if(null != xform && xform.IsValid())
                {
                    MRhinoDisplayPipeline pipeline = viewport.DisplayPipeline();
                    if(null != pipeline)
                    {
                        // Composed with the pipeline's current model transform rather than
                        // replacing it, and popped right after drawing.
                        pipeline.PushModelTransform(pipeline.ModelTransform() * xform);
                        // Transparency is forced for the preview and the previous flag restored,
                        // so the main getter's own drawing of this mesh keeps its setting.
                        bool transparent = m_EditFrame.GetCP.DecalMesh.DrawTransprent;
                        m_EditFrame.GetCP.DecalMesh.DrawTransprent = true;
                        m_EditFrame.GetCP.DecalMesh.Draw(pipeline, true);
                        m_EditFrame.GetCP.DecalMesh.DrawTransprent = transparent;
                        pipeline.PopModelTransform();
                    }
                }
            }

            /// <summary>
            /// A pure translation from the base point to the given point; e.g. base (1,2,0) and
            /// point (4,2,0) give a shift of (3,0,0).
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
        };

        /// <summary>
        /// Getter for stretching the decal from a corner or edge control point while the opposite
        /// control point stays fixed.
        /// </summary>
        private class StretchControlPointGetPoint : MRhinoGetPoint
        {
            private FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints m_ControlPoint = FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_invalid;
                
            // The decal and it's mesh representation that is drawn
            private FlamingoNXtArDecal m_Decal = null;
            private FlamingoNXtDecalPlanarMesh m_DecalMesh = null;

            // ptCP - the contol point we are using to scale with
            // ptAnchor - the point by which we are scaling from
            private On3dPoint m_ptCP = null;
            private On3dPoint m_ptAnchor = null;

            // construction plane of the planar decal frame
            private OnPlane m_DecalPlane = null;

            public StretchControlPointGetPoint(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints cp, IOn3dPoint ptCP, IOn3dPoint ptAnchor, ref FlamingoNXtArDecal decal)
            {
                m_ControlPoint = cp;
                m_ptCP = new On3dPoint(ptCP);
                m_ptAnchor = new On3dPoint(ptAnchor);
                m_Decal = decal;
                // Its own preview mesh, built from the decal as it stands when the stretch starts,
                // is what DynamicDraw draws scaled.
                m_DecalMesh = new FlamingoNXtDecalPlanarMesh(decal, true);
                // Plane at the decal location with axes along width and height; the scale factors
                // below act along these axes and about this origin.
                m_DecalPlane = new OnPlane(m_Decal.ptLocation, m_Decal.vWidth, m_Decal.vHeight);
            }

            public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
            {
                base.DynamicDraw(hdc, viewport, pt);
                MRhinoDisplayPipeline pipeline = viewport.DisplayPipeline();

                if (null != pipeline)
                {
                    OnXform xform = ScaleXForm(pt);
                    if (null != xform && xform.IsValid())
                    {
                        pipeline.PushModelTransform(pipeline.ModelTransform() * xform);
                        m_DecalMesh.Draw(pipeline, true);
                        pipeline.PopModelTransform();
                    }
                }
            }

            /// <summary>
            /// Sets the XForm based off the IOn3dPoint provided
            /// </summary>
            /// <param name="pt"></param>
            /// <returns></returns>
            public OnXform ScaleXForm(IOn3dPoint pt)
            {
                On3dPoint ptAnchor = new On3dPoint(m_ptAnchor); // scale anchor point
                On3dPoint ptTarget = new On3dPoint(pt); // point we are stretching to
                On3dVector vMove = ptTarget - ptAnchor;  // translation vector indicating the distance we are scaling our decal

                // A target within OnUtil.On_SQRT_EPSILON of the anchor yields null: DynamicDraw
                // then draws no preview and StretchControlPoint reports failure.
                if (vMove.Length() < OnUtil.On_SQRT_EPSILON)
                    // No movement should occur
                    return null;

                // default axis orientation
                On3dVector xDir = new On3dVector(m_DecalPlane.xaxis);
                On3dVector yDir = new On3dVector(m_DecalPlane.yaxis);
                // scale transform
                OnXform scaleXForm = new OnXform();
                scaleXForm.IsIdentity();
                // translation we need to translate back to the control point
                OnXform xlate = new OnXform();
                xlate.IsIdentity();

                double srcLen = 0.0;
                double newLen = 0.0;
                // Edge handles scale one axis by drag length over current extent; e.g. a width of
                // 4 with the target 6 from the anchor gives 1.5 along x and 1 along y. Corner
                // handles only flip axes here so both point from the anchor toward the dragged
                // corner.
                switch (m_ControlPoint)
                {
                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_left:
                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_right:
                        scaleXForm.Scale(m_DecalPlane, vMove.Length() / m_Decal.vWidth.Length(), 1.0, 1.0);
                        break;

                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_top:
                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_bottom:
                        scaleXForm.Scale(m_DecalPlane, 1.0, vMove.Length() / m_Decal.vHeight.Length(), 1.0);
                        break;

                    // Bottom left is anchored at top right, so the drag runs toward -x and -y and
                    // both axes are flipped; bottom right flips y, top left flips x and top right
                    // flips none.
                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_left:
                        xDir = -xDir;
                        yDir = -yDir;
                        break;

                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_right:
                        yDir = -yDir;
                        break;

                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_left:
                        xDir = -xDir;
                        break;
                }

                // scale before translation - definitely needed for cp_bottom_right 
                switch (m_ControlPoint)
                {
                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_left:
                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_left:
                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_right:
                    case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_right:
                        // Uniform factor from the larger of the drag's components along the
                        // flipped axes, each over the matching extent; e.g. width 4, height 2 and
                        // a drag of 6 along x and 2 along y give max(1.5, 1) = 1.5.
                        srcLen = vMove.Length();
                        vMove.Unitize();
                        double newScale = Math.Max((vMove * xDir * srcLen) / m_Decal.vWidth.Length(),
                                                   (vMove * yDir * srcLen) / m_Decal.vHeight.Length());
                        scaleXForm.Scale(m_DecalPlane, newScale, newScale, 1.0);
                        break;
                }
                
                // Scaling about the plane origin also moves the anchor; e.g. in plane coordinates
                // with the origin at the decal center, a factor 2 sends an anchor at (-2,-1) to
                // (-4,-2), and the translation (2,1) brings it back.
                ptAnchor.Transform(scaleXForm); // gets the location of our anchor after scaling
                xlate.Translation(m_ptAnchor - ptAnchor);

                // The combined transform leaves the anchor where it started, so only the dragged
                // side of the frame moves.
                return xlate * scaleXForm;
            }
        }

        #region private properties
        /// <summary>
        /// Get the editable decal
        /// </summary>
        public FlamingoNXtArDecal Decal
        {
            get
            {
                return m_Decal;
            }
        }

        /// <summary>
        /// Returns the control point selection object
        /// </summary>
        private FlamingoNxtDecalPlanarMeshGetControlPoint GetCP
        {
            get
            {
                return m_GetCP;
            }
        }
        #endregion

        /// <summary>
        /// Edits the passed in decal.  When the user has finished editing, src_decal
        /// will be set to the edited decal.
        /// </summary>
        /// <param name="src_decal">src_decal is the decal to edit.</param>
        /// <returns></returns>
        public IRhinoCommand.result Edit(ref FlamingoNXtArDecal src_decal)
        {
            // set our member decal
            m_Decal = new FlamingoNXtArDecal(src_decal);

            // make sure our member decal is valid
            if (null == m_Decal)
                return IRhinoCommand.result.failure;

            // create object that manages the control point portion of the command
            m_GetCP = new FlamingoNxtDecalPlanarMeshGetControlPoint(ref m_Decal, false);
            if (null == m_GetCP)
                return IRhinoCommand.result.failure;

            // add options
            int move_option = m_GetCP.AddCommandOption(Localization.LocalizeCommandOptionName("Move", 50));
            // The indexes returned are compared with Option().m_option_index below to tell the two
            // options apart.
            int use_image_aspect_ratio_option = m_GetCP.AddCommandOption(Localization.LocalizeCommandOptionName("UseImageAspectRatio", 51));

            bool keep_going = true;
            IRhinoCommand.result command_result = IRhinoCommand.result.success;
            // Sub-steps assign command_result, so a failure (or a cancel from the Move option)
            // ends the loop and still reaches the copy back below; only cancels from point picks
            // are turned back into success.
            while (keep_going && command_result == IRhinoCommand.result.success)
            {
                // Any non-success result from this prompt returns at once and skips the copy back
                // at the end of Edit.
                m_GetCP.GetControlPoint();

                // get the command result
                command_result = m_GetCP.CommandResult();

                // if we have any command result other than success, break out
                if (command_result != IRhinoCommand.result.success)
                {
                    // break out with the result
                    return m_GetCP.CommandResult();
                }

                // command_result is success by this point, so only a cancel get result leaves the
                // loop here.
                command_result = m_GetCP.CommandResult();
                if (IRhinoCommand.result.success != command_result || 
                    m_GetCP.GetResult() == IRhinoGet.result.cancel)
                {
                    keep_going = false;
                    break;
                }
                else if (m_GetCP.GetResult() == IRhinoGet.result.option && null != m_GetCP.Option())
                {
                    if (move_option == m_GetCP.Option().m_option_index)
                    {
                        // Move option: pick which control point serves as the base, then move the
                        // decal from it.
                        command_result = MoveControlPointGetBasePoint();
                    }    
                    else if (use_image_aspect_ratio_option == m_GetCP.Option().m_option_index)
                    {
                        // get the aspectRatio of our image
                        double aspectRatio = Math.Max(1.0, (double)Decal.Width) / Math.Max(1.0, (double)Decal.Height);
                        // Clamping at 1 keeps a zero width or height from dividing by zero; e.g. a
                        // 200×100 image gives aspectRatio 2 and invAspectRatio 0.5.
                        double invAspectRatio = Math.Max(1.0, (double)Decal.Height) / Math.Max(1.0, (double)Decal.Width);

                        // compute new width and height
                        // if there is lack of precision, we may end up with a debug assert in RotationToPlane
                        On3dVector vWidthUnitized = new On3dVector(Decal.vWidth);
                        On3dVector vHeightUnitized = new On3dVector(Decal.vHeight);
                        // Lengths are taken before unitizing; refWidth and refHeight keep them as
                        // the denominators of the scale factors below.
                        double oldWidth = vWidthUnitized.Length();
                        double oldHeight = vHeightUnitized.Length();
                        double refWidth = oldWidth;
                        double refHeight = oldHeight;
                        vWidthUnitized.Unitize(); vHeightUnitized.Unitize();
                        On3dVector vNormal = OnUtil.ON_CrossProduct(vWidthUnitized, vHeightUnitized);
                        vNormal.Unitize();

                        // This is the most special of cases where we need to take the side closer
                        if((oldWidth / oldHeight) - aspectRatio < (oldHeight / oldWidth) - invAspectRatio) {
                            // Image map is wider
                            oldWidth = oldHeight * aspectRatio;
                        } else {
                            // image map is taller
                            oldHeight = oldWidth * invAspectRatio;
                        }

                        OnXform xform = new OnXform();
                        xform.Identity();
                        // Scaling in a plane at the decal location keeps that point fixed; e.g. a
                        // 4×4 frame and aspect 2: 1 - 2 = -1 is below 1 - 0.5 = 0.5, so width
                        // becomes 8 and the factors are 2 and 1.
                        xform.Scale(new OnPlane(Decal.ptLocation, vWidthUnitized, vHeightUnitized), oldWidth / refWidth, oldHeight / refHeight, 1);
                        this.Transform(xform);
                    }
                }
                else if(m_GetCP.GetResult() == IRhinoGet.result.point)
                {
                    // Dispatch on the control point under the pick: the center moves, the eight
                    // frame points stretch, the three axis points rotate; any other value leaves
                    // command_result as it was.
                    switch (m_GetCP.HotCP)
                    {
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_center:
                            command_result = MoveControlPoint(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_center);
                            break;

                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_left:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_right:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_right:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_left:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_bottom:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_right:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_top:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_left:
                            command_result = StretchControlPoint(m_GetCP.HotCP);
                            break;

                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_xaxis:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_yaxis:
                        case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_zaxis:
                            command_result = RotateOver(m_GetCP.HotCP);
                            break;

                    }

                    if (IRhinoCommand.result.cancel == command_result)
                    {
                        // if the user hit escape, just don't do anything -- don't exit
                        command_result = IRhinoCommand.result.success;
                    }
                }
            }

            // Reached when the loop ends by cancel or by a failed sub-step; the edited copy
            // replaces the caller's decal and Edit reports success either way.
            src_decal.FlamingoCopyFrom(m_Decal);

            return IRhinoCommand.result.success;
        }

        /// <summary>
        /// Every edit ends here; the work is done by the control-point getter, so this is only
        /// usable after Edit has created m_GetCP.
        /// </summary>
        public bool Transform(IOnXform transform)
        {
            return m_GetCP.Transform(transform);
        }

        #region Move Control Point
        /// <summary>
        /// Called by the decal edit frame can handle move
        /// </summary>
        /// <returns></returns>
        private IRhinoCommand.result MoveControlPointGetBasePoint()
        {
            // get the base point
            FlamingoNxtDecalPlanarMeshGetControlPoint getBasePt = new FlamingoNxtDecalPlanarMeshGetControlPoint(ref m_Decal, true);
            getBasePt.BasePointForMove = true; // allows this to pick mid points

            // set our command prompt
            getBasePt.SetCommandPrompt(Localization.LocalizeString("Select base control point for move", 46));

            // A second getter over the same decal, without the two options, picks the base control
            // point.
            getBasePt.GetControlPoint();

            // check to the get result for the real determining factor
            if (IRhinoCommand.result.success != getBasePt.CommandResult())
                return getBasePt.CommandResult();

            // Only a picked point goes on to the move; any other get result returns the command
            // result unchanged.
            if (IRhinoGet.result.point == getBasePt.GetResult())
            {
                return MoveControlPoint(getBasePt.HotCP);
            }
            else
            {
                // otherwise return the command result
                return getBasePt.CommandResult();
            }
        }

        /// <summary>
        /// Moves the whole decal so the chosen control point lands on the user's pick; the result
        /// is a translation only.
        /// </summary>
        private IRhinoCommand.result MoveControlPoint(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints cp)
        {
            IRhinoCommand.result command_result = IRhinoCommand.result.nothing;

            // A null main getter or cp_invalid fails before any prompt is shown.
            if (null == m_GetCP || 
                FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_invalid == cp)
            {
                return IRhinoCommand.result.failure;
            }

            MoveControlPointGetPoint getPt = new MoveControlPointGetPoint(this);
            if (null == getPt)
            {
                return IRhinoCommand.result.failure;
            }

            getPt.SetCommandPrompt(Localization.LocalizeString("Point to move to", 47));

            // base point is the currently selected Control Point
            On3dPoint ptBase = new On3dPoint(m_GetCP.ControlPointFromEnum(cp));
            // The rubber-band line and the translation both start at the control point's current
            // position.
            getPt.SetBasePoint(ptBase);

            // Constraining to the construction plane keeps picked targets on that plane.
            getPt.ConstrainToConstructionPlane(true);
            getPt.DrawLineFromPoint(ptBase, true);

            // Get the point the user selected
            getPt.GetPoint(true);

            // check to the get result for the real determining factor
            command_result = getPt.CommandResult();

            if (IRhinoCommand.result.success != command_result)
                return command_result;

            // Translation from ptBase to the pick; an unmoved point gives identity, which is
            // accepted as success without touching the decal.
            OnXform xform = getPt.TransfromFromPoint(getPt.Point());
            if (null != xform && xform.IsValid())
            {
                if (!xform.IsIdentity()) // no sense in ever transforming with identity
                    this.Transform(xform);
                return IRhinoCommand.result.success;
            }

            return IRhinoCommand.result.failure;
        }
        #endregion

        #region Stretch Control Points
        /// <summary>
        /// Stretches the decal from cp with the opposite control point as the fixed anchor; the
        /// center and axis points are not stretchable and give failure.
        /// </summary>
        private IRhinoCommand.result StretchControlPoint(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints cp)
        {
            // Each stretch handle is paired with its opposite: corners with the diagonal corner,
            // edge midpoints with the opposite midpoint.
            On3dPoint ptAnchor = null;
            // anchor point is held in place on scale while the scaling occurs
            switch (cp)
            {
                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_left:
                    ptAnchor = new On3dPoint(m_GetCP.ControlPointFromEnum(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_right));
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_right:
                    ptAnchor = new On3dPoint(m_GetCP.ControlPointFromEnum(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_left));
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_right:
                    ptAnchor = new On3dPoint(m_GetCP.ControlPointFromEnum(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_left));
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_top_left:
                    ptAnchor = new On3dPoint(m_GetCP.ControlPointFromEnum(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_bottom_right));
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_bottom:
                    ptAnchor = new On3dPoint(m_GetCP.ControlPointFromEnum(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_top));
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_top:
                    ptAnchor = new On3dPoint(m_GetCP.ControlPointFromEnum(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_bottom));
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_left:
                    ptAnchor = new On3dPoint(m_GetCP.ControlPointFromEnum(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_right));
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_right:
                    ptAnchor = new On3dPoint(m_GetCP.ControlPointFromEnum(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_mid_left));
                    break;

                default:
                    return IRhinoCommand.result.failure;
            }


            StretchControlPointGetPoint getPt = new StretchControlPointGetPoint(cp, m_GetCP.ControlPointFromEnum(cp), ptAnchor, ref m_Decal);
            if (null == getPt)
                return IRhinoCommand.result.failure;

            // constrain the move to the corner
            On3dPoint ptCurrent = new On3dPoint(m_GetCP.ControlPointFromEnum(cp));
            // Picks are constrained to the line through the anchor and the dragged point, so a
            // corner drag keeps its diagonal direction.
            getPt.Constrain(ptAnchor, ptCurrent);
            // Base point and line start at the anchor, so the preview's drag vector runs from it.
            getPt.SetBasePoint(ptAnchor);
            getPt.DrawLineFromPoint(ptAnchor, false);

            // Get the point the user selected
            getPt.GetPoint(true);

            // check to the get result for the real determining factor
            IRhinoCommand.result command_result = getPt.CommandResult();

            if (IRhinoCommand.result.success != command_result)
                return command_result;

            // The final pick goes through the same ScaleXForm as the preview; a null result (pick
            // on the anchor) counts as failure.
            OnXform xform = getPt.ScaleXForm(getPt.Point());
            if (null != xform && xform.IsValid())
            {
                if (!xform.IsIdentity())
                    this.Transform(xform);
                return IRhinoCommand.result.success;
            }

            return IRhinoCommand.result.failure;
        }
        #endregion

        #region Rotate Over
        /// <summary>
        /// Rotates the decal over the axis of the given control point
        /// </summary>
        /// <param name="cp"></param>
        /// <returns></returns>
        private IRhinoCommand.result RotateOver(FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints cp)
        {
            // rotate basepoint is the CENTER
            On3dPoint ptCenter = new On3dPoint(m_GetCP.ControlPointFromEnum(cp));
            On3dVector xAxis = new On3dVector(m_Decal.vWidth);
            On3dVector yAxis = new On3dVector(m_Decal.vHeight);

            if (null == (On3dPoint) ptCenter ||
                null == (On3dVector) xAxis ||
                null == (On3dVector) yAxis)
            {
                return IRhinoCommand.result.failure;
            }

            // Unit width and height axes and their cross product give the frame the three rotation
            // handles are chosen from.
            xAxis.Unitize(); yAxis.Unitize();
            On3dVector zAxis = OnUtil.ON_CrossProduct(xAxis, yAxis);
            zAxis.Unitize();

            // this is the axis we rotate over
            On3dVector rotVector = null;
            On3dVector rotAxis = null;

            // this is the size of our circle we will be rotating around
            double vecLen = m_Decal.vWidth.Length();

            // The handle picks the direction that rotates and the axis it turns about: x spins in
            // the decal plane about the normal, y turns about x, and z turns about y; the circle
            // radius is the height for y and the width otherwise.
            switch (cp)
            {
                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_xaxis:
                    rotVector = xAxis; rotAxis = zAxis;
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_yaxis:
                    rotVector = yAxis; rotAxis = xAxis;
                    vecLen = m_Decal.vHeight.Length();
                    break;

                case FlamingoNxtDecalPlanarMeshGetControlPoint.kControlPoints.cp_zaxis:
                    rotVector = zAxis; rotAxis = yAxis;
                    break;

                default:
                    throw new Exception("Planar decal rotate over access unsupported control point");
            }

            FlamingoNXtDecalRotateOverAxis rotateOver = new FlamingoNXtDecalRotateOverAxis();
            if (null == rotateOver)
                return IRhinoCommand.result.failure;

            // start our rotate over
            IRhinoCommand.result ret = rotateOver.Rotate(m_Decal, rotVector * vecLen, rotAxis);

            // success? Record our transform!
            if (IRhinoCommand.result.success == ret)
            {
                // An invalid final transform is failure; an identity one is accepted without
                // changing the decal.
                if (!rotateOver.FinalTransform.IsValid())
                    return IRhinoCommand.result.failure;

                if (!rotateOver.FinalTransform.IsIdentity())
                    this.Transform(rotateOver.FinalTransform);
            }
            else // return the command result
                return ret;

            return IRhinoCommand.result.success;
        }
        #endregion
    }

}
