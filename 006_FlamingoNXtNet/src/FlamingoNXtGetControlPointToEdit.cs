/*
 * Runs an interactive pick of one labelled control point from a list the caller supplies. Callers
 * fill the list with AddControlPoint, may move it with TransformPointList, then call
 * GetControlPoint, which brackets repeated GetPoint calls between PreGet and PostGet. While the
 * pick runs, each mouse move looks up the nearest listed point, raises MouseOverCP and shows that
 * point's label in a tooltip, and DynamicDraw marks the listed points. The chosen index is cached
 * in m_ControlPoint and read back through ControlPoint().
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaVel;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
    public class FlamingoNXtGetControlPointToEdit : MRhinoGetPoint
    {
        #region Delegates

        public delegate void MouseOverCPEvent(MRhinoViewport vp, int iCP);

        public delegate void StartGetControlPointEvent();

        public delegate void EndGetControlPointEvent();

        #endregion

        #region Events

        public event MouseOverCPEvent MouseOverCP;
        public event StartGetControlPointEvent StartGetControlPoint;
        public event EndGetControlPointEvent EndGetControlPoint;

        #endregion

        #region Members

        /// <summary>
        /// Labels parallel to m_PointArray: the point at index i has the label at index i, which is
        /// why AddControlPoint appends to both and ClearControlPointList empties both.
        /// </summary>
        private readonly List<string> m_StringArray = new List<string>();
        private readonly On3dPointArray m_PointArray = new On3dPointArray();
        private FlamingoNXtGetToolTip m_flToolTip = new FlamingoNXtGetToolTip();
        /// <summary>
        /// Index of the picked control point, or -1 when none; PreGet resets it, GetControlPoint
        /// sets it, and ControlPoint returns it while it is non-negative.
        /// </summary>
        protected int m_ControlPoint = -1;
        /// <summary>
        /// Grid snap setting saved by PreGet so that PostGet can restore it after the pick.
        /// </summary>
        protected bool m_bGridSnap;
        public bool m_bDrawControlPoints = true;

        #endregion

        #region c'tor

        public FlamingoNXtGetControlPointToEdit()
        {
            SetCommandPrompt(UI.Localization.LocalizeString("Select control point or press Enter when done", 336));
        }

        #endregion

        #region ControlPoints

        public IOn3dPointArray PointArray
        {
            get { return m_PointArray; }
        }

        public int AddControlPoint(IOn3dPoint pt, string sLabel)
        {
            m_PointArray.Append(pt);
            m_StringArray.Add(sLabel);
            // The returned index is the position shared by the new point and its label, e.g. the
            // third call on an empty list returns 2.
            return m_StringArray.Count - 1;
        }

        #endregion

        public void ClearControlPointList()
        {
            m_PointArray.SetCount(0);
            m_StringArray.Clear();
        }

        /// <summary>
        /// Only positions change, so labels stay matched by index; a null or invalid transform
        /// leaves the points untouched.
        /// </summary>
        public void TransformPointList(IOnXform X)
        {
            if (X != null && X.IsValid())
            {
                m_PointArray.Transform(X);
            }
        }

        #region mouse overrides

        public override void OnMouseDown(MRhinoViewport vp, uint nFlags, IOn3dPoint point, Point view_wnd_point)
        {
            // Hides the label before the base class handles the click, so the tooltip is not left
            // showing.
            HideToolTip();
            base.OnMouseDown(vp, nFlags, point, view_wnd_point);
        }

        public override void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, Point view_wnd_point)
        {
            base.OnMouseMove(vp, nFlags, point, view_wnd_point);

            if (m_flToolTip == null)
            {
                return;
            }

            Double d = 0.0;
            Point p = new Point();

            // Looks up the listed point nearest the current get point in this view with a
            // tolerance of 10.0, also filling d and the point p that places the tooltip below.
            int iCp = FlamingoNXtClosestScreenPoint.PointIndex(((MRhinoGet) (this)).Point(), 10.0, View(), m_PointArray,
                                                               ref d, ref p);

            string sCpName = null;
            // A negative or out-of-range index leaves sCpName null, which hides the tooltip.
            if(iCp >= 0 && iCp < m_StringArray.Count)
            {
                sCpName = m_StringArray[iCp];
            }


            // Raised on every move with the raw index, including when no point matched.
            if (MouseOverCP != null)
            {
                MouseOverCP(vp, iCp);
            }

            // A point whose label is null or empty gets no tooltip.
            if (String.IsNullOrEmpty(sCpName))
            {
                m_flToolTip.HideToolTip();
            }
            else
            {
                if (vp != null)
                {
                    MRhinoView view = vp.ParentView();
                    if (view != null)
                    {
                        IWin32Window hView = view.m_hWnd;
                        if (hView != null)
                        {
                            // Convert the point to Screen coordinates 
                            Point pt = Util.GenricWindowPointToScreen(hView, p);

                            m_flToolTip.ShowToolTip(hView, sCpName, pt);
                        }
                    }
                }
            }
        }

        #endregion

        #region other overrides

        public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
        {
            base.DynamicDraw(hdc, viewport, pt);

            if (m_bDrawControlPoints)
            {
                foreach (On3dPoint pt2 in m_PointArray)
                {
                    viewport.DrawPoint(pt2);
                }
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// Loops because a click that misses every control point is not an answer: it asks again
        /// until a point is hit, the user presses Enter (result nothing, allowed by PreGet's
        /// AcceptNothing), a command option is picked, or the get ends without success. PostGet
        /// runs before returning, so grid snap is restored on each path.
        /// </summary>
        public IRhinoGet.result GetControlPoint()
        {
            PreGet();

            bool bRepeat = true;
            while (bRepeat)
            {
                GetPoint(false);
                if (CommandResult() != IRhinoCommand.result.success)
                {
                    bRepeat = false;
                    continue;
                }

                m_ControlPoint = ControlPoint();

                // On a miss m_ControlPoint stays -1, so the next pass through ControlPoint
                // recomputes from the new pick.
                bRepeat = (m_ControlPoint < 0);

                if (bRepeat && IRhinoGet.result.nothing == GetResult())
                {
                    bRepeat = false;
                }
                else
                {
                    // User picked a command line option
                    if (GetResult() == IRhinoGet.result.option)
                    {
                        bRepeat = false;
                    }
                }
            }

            PostGet();

            return GetResult();
        }


        /// <summary>
        /// Returns the cached pick if there is one; otherwise looks up the point nearest the
        /// current get point with the same 10.0 tolerance as OnMouseMove.
        /// </summary>
        public int ControlPoint()
        {
            if (m_ControlPoint >= 0)
                return m_ControlPoint;

            double dCpDist = 0.0;
            Point point = new Point();

            return FlamingoNXtClosestScreenPoint.PointIndex(((MRhinoGet) (this)).Point(), 10.0, View(), m_PointArray,
                                                            ref dCpDist, ref point);
        }

        public void HideToolTip()
        {
            if (m_flToolTip != null)
            {
                m_flToolTip.HideToolTip();
            }
        }

        #endregion

        #region Misc Get Methods

        /// <summary>
        /// Must run before GetPoint: it clears the cached index, turns off ortho and object snap,
        /// and replaces the snap points with the control points so picks land on them.
        /// </summary>
        protected void PreGet()
        {
            m_ControlPoint = -1;
            PermitOrthoSnap(false);
            PermitObjectSnap(false);
            AcceptNothing(true);
            ClearSnapPoints();
            AddSnapPoints(m_PointArray);

            // Grid snap is an application-wide setting, so its value is saved before it is
            // switched off; PostGet puts it back.
            m_bGridSnap = RhUtil.RhinoApp().AppSettings().GridSnap();
            RhUtil.RhinoApp().AppSettings().EnableGridSnap(false);

            if (StartGetControlPoint != null)
            {
                StartGetControlPoint();
            }
        }

        protected void PostGet()
        {
            HideToolTip();

            // Writes the setting only when it differs from the value PreGet saved.
            if (m_bGridSnap != RhUtil.RhinoApp().AppSettings().GridSnap())
            {
                RhUtil.RhinoApp().AppSettings().EnableGridSnap(m_bGridSnap);
            }

            if (EndGetControlPoint != null)
            {
                EndGetControlPoint();
            }
        }

        #endregion
    }
}
