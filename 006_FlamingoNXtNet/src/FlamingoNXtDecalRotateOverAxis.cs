/*
 * Runs an interactive point pick that rotates a decal about a given axis through the decal's
 * location. Rotate builds a transparent preview of the decal (a planar mesh for projection 0, a
 * cylinder brep for projection 1), sets up a circle in the plane normal to the axis, and waits for
 * the user's point. Each mouse move recomputes m_Xform from the angle between the starting
 * direction and the direction to the cursor, and DynamicDraw draws the circle, the decal preview
 * and a handle through that transform. After a successful pick m_Xform holds the rotation for the
 * chosen point and is read back through FinalTransform.
 */
using System;
using System.Linq;
using System.Drawing;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
    public class FlamingoNXtDecalRotateOverAxis : MRhinoGetPoint
    {
        #region private members
        // originating point
        private On3dPoint m_ptOrigin = new On3dPoint(OnUtil.On_origin);
        // circle's normal pointing away from rotation axis
        private On3dVector m_Vector = new On3dVector(OnUtil.On_xaxis);
        // vector pointing out of the decal's plane
        private On3dVector m_vAxis = new On3dVector(OnUtil.On_zaxis);
        // rotational circle formed
        private OnCircle m_Circle = new OnCircle();
        // rotational transform
        private OnXform m_Xform = new OnXform();
        // point for drawing purposes
        private On3dPoint m_pt = new On3dPoint();
        // draw colors
        private CFlamingoNXtDecalDrawColors m_DrawColors = new CFlamingoNXtDecalDrawColors();
        /// <summary>
        /// Only the preview matching the decal's projection is created in Rotate; the other stays
        /// null and DynamicDraw skips it, so other projection values get no decal preview.
        /// </summary>
        private FlamingoNXtDecalPlanarMesh m_DecalPlanarMesh = null;
        private FlamingoNXtDecalCylinderBrep m_DecalCylinderBrep = null;
        #endregion

        #region public properties
        public OnXform FinalTransform
        {
            get
            {
                return m_Xform;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Manages the entire rotation command
        /// </summary>
        /// <param name="decal"></param>
        /// <param name="v"></param>
        /// <param name="vAxis"></param>
        /// <returns></returns>
        public IRhinoCommand.result Rotate(FlamingoNXtArDecal decal, IOn3dVector v, IOn3dVector vAxis)
        {
            if (0 == decal.Projection)
            {
                m_DecalPlanarMesh = new FlamingoNXtDecalPlanarMesh(decal, true);
                if (null != m_DecalPlanarMesh)
                {
                    m_DecalPlanarMesh.DrawTransprent = true;
                }
            }
            else if (1 == decal.Projection)
            {
                m_DecalCylinderBrep = new FlamingoNXtDecalCylinderBrep(decal, true);
                if (null != m_DecalCylinderBrep)
                {
                    m_DecalCylinderBrep.DrawTransprent = true;
                }
            }

            // Cleared first so a transform from an earlier use of this instance is not drawn
            // before the first mouse move.
            m_Xform.Identity();

            m_ptOrigin.Set(decal.ptLocation);
            // define the direction vector
            m_Vector.Set(v.x, v.y, v.z);
            m_vAxis.Set(vAxis.x, vAxis.y, vAxis.z);
        

            m_Vector.Unitize();
            m_vAxis.Unitize();

            // the plane on which we create a circle
            OnPlane plane = new OnPlane(m_ptOrigin, m_vAxis);
            if (null == plane)
                return IRhinoCommand.result.failure;

            // The radius is the length of v as passed, not of the unitized m_Vector; e.g. a width
            // vector of length 4 gives a circle of radius 4 with the handle drawn 4 units from the
            // origin.
            m_Circle.Create(plane, v.Length());

            Constrain(m_Circle.plane);
            SetBasePoint(m_ptOrigin);
            DrawLineFromPoint(m_ptOrigin, false);

            GetPoint();

            if (IRhinoCommand.result.success != CommandResult())
                return CommandResult();

            // Recomputed from the accepted point so FinalTransform matches the pick rather than
            // the last mouse move.
            UpdateXform(Point());

            return CommandResult();
        }

        /// <summary>
        /// Updates the transform matrix from the point given
        /// </summary>
        /// <param name="point"></param>
        private void UpdateXform(IOn3dPoint point)
        {
            m_pt.Set(point);
            On3dVector v = null;

            // if the point has not moved, just use the m_Vector
            if (m_pt.Equals(m_ptOrigin))
            {
                v = new On3dVector(m_Vector);
            }
            else
            {
                v = m_pt - m_Circle.Center();
            }

            v.Unitize();

            // The angle is measured about m_vAxis by Util.ComputeAngle; only a positive result
            // below produces a rotation, and zero or less leaves m_Xform at identity.
            double radians = Util.ComputeAngle(m_Vector, v, m_vAxis);

            m_Xform.Identity();
            if (radians > 0.0)
            {
                m_Xform.Rotation(radians, m_vAxis, m_ptOrigin);
            }
        }
        #endregion

        #region Overrides
        public override void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, Point view_wnd_point)
        {
            base.OnMouseMove(vp, nFlags, point, view_wnd_point);
            // Updating on every move is what lets DynamicDraw show the decal turning under the
            // cursor.
            UpdateXform(point);
        }
        #endregion

        #region Drawing
        public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
        {
            base.DynamicDraw(hdc, viewport, pt);
            MRhinoDisplayPipeline pipeline = viewport.DisplayPipeline();
            if (null != m_Circle)
            {
                if(null != pipeline)
                    pipeline.PushObjectColor(m_DrawColors.crHot);
                viewport.DrawCircle(m_Circle);
                if (null != pipeline)
                    pipeline.PopObjectColor();
            }

            if (null != pipeline)
            {
                // Pushed only when it changes anything; the matching pop at the end keeps the
                // pipeline's model transform stack balanced.
                bool xformDecal = m_Xform.IsValid() && !m_Xform.IsIdentity();

                if (xformDecal)
                {
                    pipeline.PushModelTransform(m_Xform);
                }

                if (null != m_DecalPlanarMesh)
                {
                    m_DecalPlanarMesh.Draw(pipeline, true);
                }

                if (null != m_DecalCylinderBrep)
                {
                    m_DecalCylinderBrep.Draw(pipeline, true);
                }

                pipeline.PushObjectColor(m_DrawColors.crHot);
                // Drawn inside the pushed transform, this handle on the circle at origin +
                // direction × radius turns with the decal.
                viewport.DrawPoint(m_ptOrigin + (m_Vector * m_Circle.radius));
                pipeline.PopObjectColor();

                if (xformDecal)
                {
                    pipeline.PopModelTransform();
                }
            }
        }
        #endregion
    }
}
