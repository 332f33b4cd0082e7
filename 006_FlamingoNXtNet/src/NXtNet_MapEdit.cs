/*
 * Runs the interactive placing and editing of a map's control points in the Rhino viewport.
 * FlamingoNXtMapEdit drives the command: Place moves the origin and then rotates one or two axes
 * by mapping type, while Edit lets the user pick control point after control point and sends each
 * pick to a move or a rotate step. Each step builds a point getter that works on a duplicate of
 * the map data and previews the change through its own conduit as the mouse moves. When a point is
 * accepted, the duplicate is brought to that pick, a net translation or rotation is read from it,
 * and that transform is applied to the shared FlamingoNXtMapEditGetControlPoint, whose control
 * points are then registered again. That picker keeps the caller's data object and tracks the
 * hovered point for its conduit.
 */
using System;
using System.Linq;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using TallaVel;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Command driver; Place or Edit must set m_Data and m_getCP first, because MoveControlPoint
    /// and RotateAxisControlPoint return failure while either is missing.
    /// </summary>
    class FlamingoNXtMapEdit
    {
        protected FlamingoNXtMapEditGetControlPoint m_getCP = null;
        protected FlamingoNXtMapEditData m_Data = null;


        //=====================================================
        //=====================================================
        public IRhinoCommand.result Place(MArMapping.kType mapType, ref FlamingoNXtMapEditData data)
        {
            // copy over data
            m_Data = data;
            // Null or invalid data ends placing at once with failure, before any getter or conduit
            // is created.
            if (m_Data == null || !m_Data.IsValid()) { return IRhinoCommand.result.failure; }

            // setup CP getter
            m_getCP = new FlamingoNXtMapEditGetControlPoint(ref m_Data, true);
            if (m_getCP == null) { return IRhinoCommand.result.failure; }

            // remember data we will change
            On3dPoint originalOrigin = new On3dPoint(m_Data.Origin);
            On3dVector originalWidth = new On3dVector(m_Data.m_vWidth);
            On3dVector originalHeight = new On3dVector(m_Data.m_vHeight);

            // move origin point
            IRhinoCommand.result rc = MoveControlPoint(0/*origin*/);
            // Index 0 is used as the origin point; a cancel or failure while moving it ends
            // placing with that result, and no axis is rotated.
            if (rc != IRhinoCommand.result.success) { return rc; }

            // Passed as placingMap for the second axis of each pair, so only the first axis is
            // picked on the construction plane, while the second is held to its own circle plane.
            bool bUseDefaultAxes = false;

            // now rotate axes relative to mapping type
            switch (mapType)
            {
                // Planar and cylindrical maps orient X and then Y; each step must succeed before
                // the next starts, so cancelling the first leaves the second untouched.
                case MArMapping.kType.kPlanar:
                case MArMapping.kType.kCylindrical:
                    rc = RotateAxisControlPoint(m_Data.XAxisPointArrayIndex, true);
                    if (rc != IRhinoCommand.result.success) { return rc; }
                    rc = RotateAxisControlPoint(m_Data.YAxisPointArrayIndex, bUseDefaultAxes);
                    if (rc != IRhinoCommand.result.success) { return rc; }
                    break;

                // Azimuthal maps orient X and then Z instead of Y.
                case MArMapping.kType.kAzimuthal:
                    rc = RotateAxisControlPoint(m_Data.XAxisPointArrayIndex, true);
                    if (rc != IRhinoCommand.result.success) { return rc; }
                    rc = RotateAxisControlPoint(m_Data.ZAxisPointArrayIndex, bUseDefaultAxes);
                    if (rc != IRhinoCommand.result.success) { return rc; }
                    break;

                // Equirectangular and unknown types need only the origin, so rc still holds the
                // move result.
                case MArMapping.kType.kEquirectangular:
                default:
                    break;
            }

            return rc;
        }

        //=====================================================
        //=====================================================
        public IRhinoCommand.result Edit(ref FlamingoNXtMapEditData data)
        {
            // copy over data
            m_Data = data;
            if (m_Data == null || !m_Data.IsValid()) { return IRhinoCommand.result.failure; }

            // setup CP getter
            m_getCP = new FlamingoNXtMapEditGetControlPoint(ref m_Data, false);
            if (m_getCP == null) { return IRhinoCommand.result.failure; }

            // remember data we will change
            On3dPoint originalOrigin = new On3dPoint(m_Data.Origin);
            On3dVector originalWidth = new On3dVector(m_Data.m_vWidth);
            On3dVector originalHeight = new On3dVector(m_Data.m_vHeight);

            IRhinoCommand.result rc = IRhinoCommand.result.success;
            // An origin still sitting at the world origin counts as unplaced, so the user moves
            // the origin first, before free editing begins.
            if (originalOrigin.CompareTo(OnUtil.On_origin) == 0)
            {
                // move origin point
                rc = MoveControlPoint(0/*origin*/);
                if (rc != IRhinoCommand.result.success) { return rc; }
            }

            // continue getting CP's until the user cancels or exits the command
            bool bHaveCP = true;
            int iCP;
            // Each pass asks for one control point; a finished or cancelled move or rotation keeps
            // the loop going, while any other non-success result ends it.
            while (bHaveCP && rc == IRhinoCommand.result.success)
            {
                m_getCP.GetControlPoint();

                rc = m_getCP.CommandResult();
                // A nothing result from the picker, or any non-success command result, ends
                // editing.
                if (rc != IRhinoCommand.result.success || m_getCP.GetResult() == IRhinoGet.result.nothing)
                {
                    // exit command
                    bHaveCP = false;
                }
                else if (m_getCP.GetResult() == IRhinoGet.result.point)
                {
                    // HotControlPoint gives the picked index, or -1 when the pick lies outside the
                    // registered range.
                    iCP = m_getCP.HotControlPoint();
                    if (iCP == m_Data.m_PointArray.Count())
                    {
                        // this is no change entered
                        rc = IRhinoCommand.result.success;
                    }

                    // Axis end points are rotated with placingMap false, so the drag stays in the
                    // circle's plane; other points must pass the data's moveability check, and an
                    // index that fails both is skipped.
                    if (iCP == m_Data.XAxisPointArrayIndex || iCP == m_Data.YAxisPointArrayIndex || iCP == m_Data.ZAxisPointArrayIndex)
                    {
                        rc = RotateAxisControlPoint(iCP, false);
                    }
                    else if (m_Data.IsMoveableControlPoint(iCP))
                    {
                        rc = MoveControlPoint(iCP);
                    }

                    // Cancelling a single move or rotation aborts only that step; turning it into
                    // success keeps the edit loop alive.
                    if (rc == IRhinoCommand.result.cancel)
                    {
                        rc = IRhinoCommand.result.success;
                    }

                }
            }

            On3dPoint point = m_Data.Origin;
            // A successful session that leaves origin, width and height equal to their starting
            // values reports nothing, so the caller can tell that no change was made.
            if (rc == IRhinoCommand.result.success &&
                point.CompareTo(originalOrigin) == 0 &&
                m_Data.m_vWidth.CompareTo(originalWidth) == 0 &&
                m_Data.m_vHeight.CompareTo(originalHeight) == 0)
            {
                rc = IRhinoCommand.result.nothing;
            }

            return rc;
        }


        /// <summary>
        /// Lets the user drag control point cp to a new spot. The getter works on a duplicate of
        /// the data, so the shared data changes only through the transform applied after a point is
        /// accepted.
        /// </summary>
        protected virtual IRhinoCommand.result MoveControlPoint(int cp)
        {
            if (m_getCP == null) { return IRhinoCommand.result.failure; }

            // just to make sure that no hot CP window is on when we leave
            m_getCP.DrawCP = -1;

            // Axis end points are not moved here; they belong to RotateAxisControlPoint, and
            // passing one gives failure.
            if (m_Data == null || !m_Data.IsValid() || cp == m_Data.XAxisPointArrayIndex || cp == m_Data.YAxisPointArrayIndex || cp == m_Data.ZAxisPointArrayIndex)
            {
                return IRhinoCommand.result.failure;
            }
            FlamingoNXtMapEditGetMovePoint getPoint = new FlamingoNXtMapEditGetMovePoint(ref m_Data, cp);
            // Base point for the rubber band line, taken from the control point's current
            // position.
            On3dPoint originalCP = m_Data.m_PointArray[cp];

            getPoint.SetCommandPrompt(UI.Localization.LocalizeString("Point to move to", 358));
            getPoint.SetBasePoint(originalCP);
            getPoint.EnableDisplayConduit = true;
            getPoint.GetPoint(true); // true for getting line from base point
            getPoint.EnableDisplayConduit = false;

            // Only an accepted point changes data; any other result leaves the data as it was and
            // returns the getter's command result.
            if (IRhinoGet.result.point == getPoint.GetResult())
            {
                // transform all control points relative to new movePoint
                getPoint.TransformMovePoint(getPoint.Point()); // MUST do this to have m_Data arrays up to date

                // now redo data arrays by re-transforming them
                OnXform X = getPoint.FinalTransform;
                // FinalTransform is the shift from the point's original spot to its spot in the
                // getter's data. Example: a point that started at (1,2,0) and now sits at (4,2,0)
                // gives a (3,0,0) translation, applied once through the shared getter.
                if (X != null && X.IsValid() && m_getCP != null)
                 {
                     m_getCP.Transform(X);
                     // Control points are registered again so that hit testing uses the new
                     // positions; AddControlPoints overwrites m_iCPs in place when the count is
                     // unchanged.
                     m_getCP.ClearControlPointList();
                     m_getCP.AddControlPoints();
                 }
            }
            return getPoint.CommandResult();
        }


        /// <summary>
        /// Rotates the map about its origin by dragging one axis end point, cp; placingMap selects
        /// the construction plane constraint and the from/to rotation used when placing.
        /// </summary>
        protected virtual IRhinoCommand.result RotateAxisControlPoint(int cp, bool placingMap)
        {
            if (m_getCP == null) { return IRhinoCommand.result.failure; }

            // just to make sure that no hot CP window is on when we leave
            m_getCP.DrawCP = -1;

            if (m_Data == null || !m_Data.IsValid()) { return IRhinoCommand.result.failure; }

            OnCircle originalCircle = null;

            // Only the three axis indices have a circle; any other index leaves originalCircle
            // null and fails.
            if (cp == m_Data.XAxisPointArrayIndex)
            {
                originalCircle = m_Data.XCircle;
            }
            else if (cp == m_Data.YAxisPointArrayIndex)
            {
                originalCircle = m_Data.YCircle;
            }
            else if (cp == m_Data.ZAxisPointArrayIndex)
            {
                originalCircle = m_Data.ZCircle;
            }

            if (originalCircle == null)
            {
                return IRhinoCommand.result.failure;
            }

            FlamingoNXtMapEditGetRotatePoint getPoint = new FlamingoNXtMapEditGetRotatePoint(ref m_Data, cp, placingMap);
            getPoint.SetCommandPrompt(UI.Localization.LocalizeString("Rotate", 359));
            getPoint.SetBasePoint(originalCircle.Center());
            // When placing, picks lie on the construction plane; when editing, they are held to
            // the plane of the axis circle so the drag follows that circle.
            if (placingMap)
            {
                getPoint.ConstrainToConstructionPlane(true);
            }
            else
            {
                getPoint.Constrain(originalCircle.plane);
            }
            getPoint.EnableDisplayConduit = true;
            // Accepting nothing lets the user end the step without a point, which leaves the data
            // unrotated and returns the getter's command result.
            getPoint.AcceptNothing(true);
            getPoint.GetPoint(true); // true for getting line from base point
            getPoint.EnableDisplayConduit = false;

            IRhinoGet.result rc = getPoint.GetResult();
            if (IRhinoGet.result.point == rc)
            {
                // transform all control points relative to new movePoint
                getPoint.TransformRotatePoint(getPoint.Point()); // MUST do this to have m_Data arrays up to date

                // now redo data arrays by re-transforming them
                OnXform X = getPoint.FinalTransform;
                // As with moves, the duplicate is first brought to the final pick; then the net
                // rotation from the original axes is applied once to the shared getter, and its
                // control points are registered again.
                if (X != null && X.IsValid() && m_getCP != null)
                {
                    m_getCP.Transform(X);
                    m_getCP.ClearControlPointList();
                    m_getCP.AddControlPoints();
                }
            }

            return getPoint.CommandResult();
        }
    }



    /// <summary>
    /// Point getter that previews rotating a duplicate of the map data about its origin as the
    /// mouse moves, and reports the net rotation from the axes captured at construction.
    /// </summary>
    class FlamingoNXtMapEditGetRotatePoint : MRhinoGetPoint
    {
        private bool m_InPlaceMode = false; // original map rotation true, original edit point rotation false

        public FlamingoNXtMapEditData m_Data = null;
        private FlamingoNXtMapEditConduit m_DisplayConduit;

        protected int m_iCP = -1;
        /// <summary>
        /// Axes as they were before any dragging; FinalTransform measures from these, while mouse
        /// moves rotate from the current axes.
        /// </summary>
        protected On3dVector m_OriginalX = new On3dVector(OnUtil.On_xaxis);
        protected On3dVector m_OriginalY = new On3dVector(OnUtil.On_yaxis);
        protected On3dVector m_OriginalZ = new On3dVector(OnUtil.On_zaxis);

        //////////////////////////////////////////////////////////////////
        // constructor
        public FlamingoNXtMapEditGetRotatePoint(ref FlamingoNXtMapEditData data, int cp, bool inPlaceMode)
        {
            m_InPlaceMode = inPlaceMode;

            if (data != null)
            {
                m_Data = data.Duplicate();
            }
            // A null or invalid copy, or an index past the point array, throws, so callers get an
            // exception here rather than a failure result.
            if (m_Data == null || !m_Data.IsValid() || (cp >= m_Data.m_PointArray.Count()))
            {
                throw new Exception(UI.Localization.LocalizeString("Can not move control point", 360));
            }
            m_iCP = cp;
            m_OriginalX.Set(m_Data.m_X.x, m_Data.m_X.y, m_Data.m_X.z);
            m_OriginalY.Set(m_Data.m_Y.x, m_Data.m_Y.y, m_Data.m_Y.z);
            m_OriginalZ.Set(m_Data.m_Z.x, m_Data.m_Z.y, m_Data.m_Z.z);

            // The preview conduit hides the plain control points and marks cp as hot, so the
            // circle of that axis is drawn while dragging.
            m_DisplayConduit = m_Data.NewFlamingoNXtMapEditConduit(ref m_Data);
            if (m_DisplayConduit != null)
            {
                m_DisplayConduit.m_bDrawCPs = false;
                m_DisplayConduit.DrawCP = cp;
            }
        }

        // return final map transform OnXform
        public OnXform FinalTransform
        {
            // Built from the current pick and the original axes, so it is the whole rotation since
            // construction rather than only the last mouse step.
            get { return BuildTransform(Point(), m_OriginalX, m_OriginalY, m_OriginalZ); }
        }

        /// <summary>
        /// Returns identity when the pick coincides with the origin, null when m_iCP is not an axis
        /// index, and otherwise a rotation about the origin that turns the chosen axis toward the
        /// pick.
        /// </summary>
        protected OnXform BuildTransform(IOn3dPoint point, On3dVector vX, On3dVector vY, On3dVector vZ)
        {
            OnXform X = new OnXform();
            X.Identity();

            // cp location past cp i.e. where we are pointing
            On3dVector vPointing = new On3dPoint(point) - new On3dPoint(m_Data.Origin);
            if (Util.IsNearZero(vPointing.Length()))
            {
                // nowhere to place axis
                return X;
            }
            vPointing.Unitize();

            On3dVector vRotationAxis = null; // rotation axis
            On3dVector vFromRotationAxis = null; // rotate from this axis

            // Each axis turns about another: X about Z, Y about X, and Z about X when in place or
            // about Y when editing.
            if (m_iCP == m_Data.XAxisPointArrayIndex)
            {
                // x axis
                vFromRotationAxis = new On3dVector(vX);
                vRotationAxis = new On3dVector(vZ);
            }
            else if (m_iCP == m_Data.YAxisPointArrayIndex)
            {
                // y axis
                vFromRotationAxis = new On3dVector(vY);
                vRotationAxis = new On3dVector(vX);
            }
            else if (m_iCP == m_Data.ZAxisPointArrayIndex)
            {
                // z axis
                vFromRotationAxis = new On3dVector(vZ);
                vRotationAxis = new On3dVector(m_InPlaceMode ? vX : vY);
            }
            else
            {
                return null;
            }


            OnXform rotationX = new OnXform();

            // normalize all axes
            vFromRotationAxis.Unitize();
            vPointing.Unitize();
            vRotationAxis.Unitize();

            // In place mode uses the plain from/to rotation, which may tilt the axis in whatever
            // direction is needed to meet the pick.
            if (m_InPlaceMode)
            {
                // Use the ON_Rotation(const ON_3dVector& fromDir, const ON_3dVector& toDir, const ON_3dPoint& rotation_center)
                rotationX.Rotation(vFromRotationAxis, vPointing, m_Data.Origin);
            }
            else
            {
                // Use the ON_Rotation(double sin_angle, double cos_angle, vRotationAxis, const ON_3dPoint& rotation_center) when
                // dragging control points
                double cos_angle = OnUtil.ON_DotProduct(vPointing, vFromRotationAxis);
                // sin is the cross product's component along the rotation axis, which restricts
                // the turning to that axis. Example: turning X (1,0,0) toward (0,1,0) about Z
                // gives cos 0 and sin 1, a quarter turn.
                double sin_angle = OnUtil.ON_DotProduct(OnUtil.ON_CrossProduct(vFromRotationAxis, vPointing), vRotationAxis);
                // Both near zero means the pick lies along the rotation axis itself, where no
                // angle can be read, so identity is returned.
                if (Util.IsNearZero(sin_angle) && Util.IsNearZero(cos_angle))
                {
                    return X;
                }
                rotationX.Rotation(sin_angle, cos_angle, vRotationAxis, m_Data.Origin);
            }

            if (rotationX.IsValid())
            {
                return rotationX;
            }

            // rotations can be funky if very close to rotation axis just return some default
            return X;
        }

        // call to transform based on mouse move
        public void TransformRotatePoint(IOn3dPoint point)
        {
            // get the map transform for this point
            OnXform X = BuildTransform(point, m_Data.m_X, m_Data.m_Y, m_Data.m_Z);
            // Uses the current axes, so each mouse move rotates on from where the last one
            // stopped; going through the conduit also turns its axis sprite, while without one
            // only the data is transformed.
            if (X != null && X.IsValid())
             {
                 if (m_DisplayConduit != null)
                 {
                     m_DisplayConduit.Transform(X);
                 }
                 else
                  {
                      m_Data.Transform(X);
                  }
             }
        }


        // MRhinoGetPoint virtual mouse event
        public override void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, System.Drawing.Point view_wnd_point)
        {
            TransformRotatePoint(point);
        }

        /// <summary>
        /// Write-only switch: true enables the preview conduit and false disables it; nothing
        /// happens without a conduit.
        /// </summary>
        public bool EnableDisplayConduit
        {
            set
            {
                if (m_DisplayConduit != null)
                {
                    if (value)
                    {
                        m_DisplayConduit.Enable();
                        return;
                    }
                }
                if (m_DisplayConduit != null)
                {
                    m_DisplayConduit.Disable();
                }
            }
        }
    }



    /// <summary>
    /// Point getter that previews moving one control point by translating a duplicate of the map
    /// data so that the point follows the mouse.
    /// </summary>
    class FlamingoNXtMapEditGetMovePoint : MRhinoGetPoint
    {
        public FlamingoNXtMapEditData m_Data = null;
        private FlamingoNXtMapEditConduit m_DisplayConduit;

        protected int m_iCP = -1;
        protected On3dPoint m_ptOriginalCP = new On3dPoint(OnUtil.On_origin);

        //////////////////////////////////////////////////////////////////
        // constructor
        public FlamingoNXtMapEditGetMovePoint(ref FlamingoNXtMapEditData data, int cp)
        {
            if (data != null)
            {
                m_Data = data.Duplicate();
            }
            if (m_Data == null || !m_Data.IsValid() || !m_Data.IsMoveableControlPoint(cp))
            {
                throw new Exception(UI.Localization.LocalizeString("Can not move control point", 361));
            }
            m_iCP = cp;

            // The start position is kept so that FinalTransform can report the whole translation.
            m_ptOriginalCP.Set((On3dPoint)m_Data.m_PointArray[m_iCP]);

            m_DisplayConduit = m_Data.NewFlamingoNXtMapEditConduit(ref m_Data);
            if (m_DisplayConduit != null)
            {
                // Unlike the rotate preview, this one hides hot geometry, so only the active point
                // is drawn for cp.
                m_DisplayConduit.m_bDrawHotGeometry = false;
                m_DisplayConduit.m_bDrawCPs = false;
                m_DisplayConduit.DrawCP = cp;
            }
        }

        // return final map transform OnXform
        public OnXform FinalTransform
        {
            get
            {
                OnXform X = new OnXform();
                if (X != null)
                 {
                     X.Translation(new On3dVector((On3dPoint)m_Data.m_PointArray[m_iCP] - m_ptOriginalCP));
                     if (X.IsValid())
                     {
                         return X;
                     }
                 }

                return null;
            }
        }

        // call to transform based on mouse move
        public void TransformMovePoint(IOn3dPoint point)
        {
            OnXform X = new OnXform();
            if (X != null)
             {
                 // Translates by the gap between the pick and the point's current spot, so each
                 // call puts the point exactly on the pick no matter how it was moved before, and
                 // the whole data is transformed with it.
                 X.Translation(new On3dVector(new On3dPoint(point) - (On3dPoint)m_Data.m_PointArray[m_iCP]));
                 if (X.IsValid())
                  {
                      if (m_DisplayConduit != null)
                      {
                          m_DisplayConduit.Transform(X);
                      }
                      else
                      {
                          m_Data.Transform(X);
                      }
                  }
             }
        }

        // MRhinoGetPoint virtual mouse event
        public override void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, System.Drawing.Point view_wnd_point)
        {
            TransformMovePoint(point);
        }

        public bool EnableDisplayConduit
        {
            set
            {
                if (m_DisplayConduit != null)
                {
                    if (value)
                    {
                        m_DisplayConduit.Enable();
                        return;
                    }
                }
                if (m_DisplayConduit != null)
                {
                    m_DisplayConduit.Disable();
                }
            }
        }
    }


    /// <summary>
    /// Control point picker for the edit loop; it registers one control point per point array
    /// entry, shows the edit conduit while a pick is active and marks the point under the mouse.
    /// </summary>
    class FlamingoNXtMapEditGetControlPoint : FlamingoNXtGetControlPointToEdit
    {
        private bool m_InPlaceMode = false; // original map rotation true, original edit point rotation false
        private FlamingoNXtMapEditData m_Data = null;
        public int[] m_iCPs;
        private FlamingoNXtMapEditConduit m_DisplayConduit;

        protected int m_iDrawCP = -1;

        ////////////////////////////////////////////////////////////
        public FlamingoNXtMapEditGetControlPoint(ref FlamingoNXtMapEditData data, bool inPlaceMode)
        {
            m_InPlaceMode = inPlaceMode;
            // don't draw the CP rings
            m_bDrawControlPoints = false;
            // Unlike the move and rotate getters, this keeps the caller's data object rather than
            // a duplicate.
            m_Data = data;

            if (m_Data == null || !m_Data.IsValid())
            {
                throw new Exception(UI.Localization.LocalizeString("Can not calculate map edit points", 362));
            }

            m_DisplayConduit = m_Data.NewFlamingoNXtMapEditConduit(ref data);

            // Registered once here; MoveControlPoint and RotateAxisControlPoint clear and register
            // them again after each transform.
            AddControlPoints();

            // add our own response to these events
            StartGetControlPoint += new StartGetControlPointEvent(StartGetControlPoint_map);
            EndGetControlPoint += new EndGetControlPointEvent(EndGetControlPoint_map);
            MouseOverCP += new MouseOverCPEvent(MouseOverCP_map);
        }

        public void AddControlPoints()
        {
            // The id array is allocated again only when the point count changes.
            if (m_iCPs == null || m_iCPs.Length != m_Data.m_PointArray.Count())
            {
                m_iCPs = new int[m_Data.m_PointArray.Count()];
            }

            for (int i = 0; i < m_Data.m_PointArray.Count(); i++)
            {
                // Each id returned by the base getter is stored at its point's array index, with
                // the data's tooltip for that index.
                m_iCPs[i] = AddControlPoint((On3dPoint)m_Data.m_PointArray[i], m_Data.ToolTip(i));
            }
        }

        public void Transform(OnXform X)
        {
            if (X != null && X.IsValid())
            {
                if (m_DisplayConduit != null)
                {
                    m_DisplayConduit.Transform(X);
                }
                else if (m_Data != null)
                {
                    m_Data.Transform(X);
                }
            }
        }




        /// <summary>
        /// Maps a picked index to a point index: any value from 0 to m_iCPs.Length-1 is returned
        /// unchanged and anything else gives -1. Example: with 6 points, 3 gives 3, while 6 or -1
        /// gives -1. Only the array length is consulted, not the stored ids.
        /// </summary>
        public int ControlPointFromIndex(int iCP)
        {
            int hot_cp = -1;

            if (iCP >= 0 && iCP < m_iCPs.Length)
            {
                for (int i = 0; hot_cp < 0 && i < m_iCPs.Length; i++)
                {
                    if (i == iCP)
                    {
                        hot_cp = i;
                    }
                }
            }

            return hot_cp;
        }

        public int HotControlPoint()
        {
            return ControlPointFromIndex(ControlPoint());
        }

        /// <summary>
        /// Setting this also sets the conduit's hot point, so the move and rotate steps clear it
        /// with -1 before their own getters run.
        /// </summary>
        public int DrawCP
        {
            get { return m_iDrawCP; }
            set
            {
                m_iDrawCP = value;
                if (m_DisplayConduit != null)
                {
                    m_DisplayConduit.DrawCP = value;
                }
            }
        }

        /// <summary>
        /// Redraws only when the hovered point changes, so resting on one point, or staying off
        /// every point (-1), causes no repeated redraw.
        /// </summary>
        protected void MouseOverCP_map(MRhinoViewport vp, int cp)
        {
            int hot_cp = ControlPointFromIndex(cp);

            if (hot_cp != m_iDrawCP)
            {
                // mark new draw point
                m_iDrawCP = hot_cp;
                if (m_DisplayConduit != null)
                {
                    m_DisplayConduit.DrawCP = hot_cp;
                    Redarw();
                }
            }
        }


        // map edit specific methods
        protected void StartGetControlPoint_map()
        {
            // The conduit is shown only while a pick is running: it is enabled when the pick
            // starts and disabled when it ends, and each change is followed by a redraw.
            if (m_DisplayConduit != null)
            {
                m_DisplayConduit.Enable();
                Redarw();
            }
        }
        protected void EndGetControlPoint_map()
        {
            if (m_DisplayConduit != null)
            {
                m_DisplayConduit.Disable();
                Redarw();
            }
        }

        /// <summary>
        /// Redraws the active document only when one exists.
        /// </summary>
        private void Redarw()
        {
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            if (doc != null)
            {
                doc.Redraw();
            }
        }

    }
}
