/*
 * Lets the user orbit a cylinder-shaped decal about its axis by picking a point on a constraining
 * sphere, and previews the resulting curved surface. COrbitCylinderDecal.Orbit stores the decal's
 * location, directions, radius and height, builds a sphere at the orbit base and constrains
 * GetPoint to it. Each mouse move calls MakeBrep, which asks CSphereicalDecalTrackRadius for a
 * sphere turned to follow the cursor and rebuilds a revolved surface from it; DynamicDraw shows
 * the sphere and that surface with the decal's texture. After the pick, Orbit derives new start,
 * end and up directions from the last tracked point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaVel;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
    #region class COrbitCylinderDecal

    internal class COrbitCylinderDecal : MRhinoGetPoint
    {
        #region Members

        protected On3dPoint m_ptLocation = new On3dPoint(OnUtil.On_origin);
        protected On3dPoint m_ptCenter = new On3dPoint(OnUtil.On_origin);
        protected On3dVector m_vStart;
        protected On3dVector m_vEnd;
        protected On3dVector m_vUp;
        /// <summary>
        /// Sweep angle in radians between the start and end directions; defaults to a quarter turn.
        /// </summary>
        protected double m_nAngle = OnUtil.On_PI * 0.5;
        /// <summary>
        /// Height and radius default to 1.0; MakeBrep builds nothing while either is at or below
        /// OnUtil.On_SQRT_EPSILON.
        /// </summary>
        protected double m_nHeight = 1.0;
        protected double m_nRadius = 1.0;
        protected bool m_bOrbitFromCenter;

        protected CPlaceSurfaceTexture m_Texture;
        protected OnBrep m_Brep;
        protected OnSphere m_SphereConstrain;
        protected CSphereicalDecalTrackRadius m_SphereTrack;
        /// <summary>
        /// Last cursor point for which a tracking sphere was found; null until MakeBrep first
        /// succeeds.
        /// </summary>
        protected On3dPoint m_ptTracking;

        protected CFlamingoNXtDecalDrawColors m_DrawColors =
            new CFlamingoNXtDecalDrawColors();
        #endregion

        /// <summary>
        /// Orbit pivot: the point halfway up the decal's height when orbiting from the center,
        /// otherwise the decal's location.
        /// </summary>
        protected On3dPoint ptOrbitBase
        {
            get { return m_bOrbitFromCenter ? m_ptCenter : m_ptLocation; }
        }

        public IOn3dPoint ptLocation { get { return m_ptLocation; } }
        /// <summary>
        /// Directions are stored as unit vectors and scaled back here, e.g. with a radius of 2
        /// vStart has length 2.
        /// </summary>
        public IOn3dVector vStart { get { return m_vStart*m_nRadius; } }
        public IOn3dVector vEnd { get { return m_vEnd*m_nRadius; } }
        public IOn3dVector vHeight { get { return m_vUp * m_nHeight; } }
        public double Radius { get { return m_nRadius; } }

        public IRhinoCommand.result Orbit(bool bOrbitFromCenter, IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd, double nRadius, IOn3dVector vUp, ref FlamingoNXtArDecal decal)
        {
            m_bOrbitFromCenter = bOrbitFromCenter;
            // Fails before any stored geometry changes when the decal's texture is not valid.
            m_Texture = new CPlaceSurfaceTexture(decal.Name);
            if (!m_Texture.IsValid)
            {
                return IRhinoCommand.result.failure;
            }

            m_ptLocation.Set(ptLocation);
            m_vStart = new On3dVector(vStart);
            m_vEnd = new On3dVector(vEnd);
            m_vUp = new On3dVector(vUp);

            // m_nHeight is taken from the caller's vUp below, whose length is unchanged by
            // unitizing the copy.
            m_vStart.Unitize();
            m_vEnd.Unitize();
            m_vUp.Unitize();

            m_nHeight = vUp.Length();
            m_nRadius = nRadius;

            // The center sits half the height above the location, e.g. location (0,0,0) with vUp
            // (0,0,4) gives (0,0,2).
            m_ptCenter.Set(m_ptLocation + m_vUp * (vUp.Length() * 0.5));

            m_SphereConstrain = new OnSphere();
            // The sphere's x-axis is the start direction; when vStart is perpendicular to vUp, the
            // second axis is perpendicular to both and the plane normal lies along vUp.
            m_SphereConstrain.plane = new OnPlane(ptOrbitBase, m_vStart, OnUtil.ON_CrossProduct(m_vUp, m_vStart));
            m_SphereConstrain.radius = nRadius;

            m_nAngle = Math.Abs(Util.ComputeAngle(m_vStart, m_vEnd, m_vUp));

            // Turning the sphere moves its x-axis, the reference direction TrackOnSphere measures
            // from, by half the sweep.
            m_SphereConstrain.Rotate(-(m_nAngle*0.5), m_SphereConstrain.plane.Normal());

            m_SphereTrack = new CSphereicalDecalTrackRadius(m_SphereConstrain);

            SetBasePoint(ptOrbitBase);
            DrawLineFromPoint(ptOrbitBase, true);
            Constrain(m_SphereConstrain);

            SetCommandPrompt(bOrbitFromCenter
                                 ? UI.Localization.LocalizeString("Orbit around center", 142)
                                 : UI.Localization.LocalizeString("Orbit around base", 143));

            GetPoint();

            if (CommandResult() != IRhinoCommand.result.success)
            {
                return CommandResult();
            }

            // Rebuilds from the final pick, since the last mouse move may not match it; a null
            // brep means no surface could be built.
            MakeBrep(Point());

            if (m_Brep == null)
                return IRhinoCommand.result.failure;

            // The new start and end straddle the tracked direction by half the sweep each: with a
            // sweep of π/2 the start lies at −π/4 and the end at +π/4 about the tracking sphere's
            // normal, which also becomes the new up.
            On3dVector v = m_ptTracking - ptOrbitBase;

            v.Unitize();

            IOn3dVector vNormal = m_SphereTrack.TrackingSphere.plane.Normal();
            v.Rotate(-(m_nAngle*0.5), vNormal);
            m_vStart.Set(v.x, v.y, v.z);
            v.Rotate((m_nAngle), vNormal);
            m_vEnd.Set(v.x, v.y, v.z);
            m_vUp.Set(vNormal.x, vNormal.y, vNormal.z);

            m_vStart.Unitize();
            m_vEnd.Unitize();
            m_vUp.Unitize();

            return IRhinoCommand.result.success;
        }

        protected void MakeBrep(IOn3dPoint point)
        {
            // Does nothing when the cursor is exactly on the decal location, keeping the previous
            // brep and tracking state.
            if (point.CompareTo(m_ptLocation) != 0)
            {
                On3dPoint ptTracker = new On3dPoint(point);

                if (m_nRadius > OnUtil.On_SQRT_EPSILON && m_nHeight > OnUtil.On_SQRT_EPSILON)
                {
                    var rev = OnRevSurface.New();
                    if (rev != null)
                    {
                        var sphere = m_SphereTrack.TrackOnSphere(point);
                        if (sphere != null)
                        {
                            // The accepted sphere and point are stored so Orbit can derive the
                            // final directions from them.
                            m_SphereTrack.TrackingSphere = sphere;

                            if (null == m_ptTracking)
                                m_ptTracking = new On3dPoint();

                            m_ptTracking.Set(ptTracker);

                            On3dVector vU = new On3dVector(sphere.plane.Normal());
                            vU.Unitize();

                            // From the center the profile line is shifted down half the height so
                            // the cursor sits at its middle; from the base the line starts at the
                            // cursor.
                            if (m_bOrbitFromCenter)
                            {
                                ptTracker.Set(ptTracker - vU * (m_nHeight *0.5));
                            }

                            // The profile runs along the tracking normal and is revolved about a
                            // parallel axis through the decal location, so its distance from that
                            // axis sets the cylinder radius, and the ±half-sweep angles centre the
                            // surface on the profile.
                            rev.m_curve = new OnLineCurve(ptTracker, ptTracker + vU * m_nHeight);
                            rev.m_axis = new OnLine(m_ptLocation, m_ptLocation + vU * m_nHeight);

                            rev.SetAngleRadians(-(m_nAngle*0.5), (m_nAngle*0.5));
                            m_Brep = OnUtil.ON_BrepRevSurface(ref rev, false, false, m_Brep);
                        }
                    }
                }
            }
        }

        public override void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, Point view_wnd_point)
        {
            base.OnMouseMove(vp, nFlags, point, view_wnd_point);
            // Rebuilds the preview on every move so DynamicDraw shows the current orbit.
            MakeBrep(point);
        }

        public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
        {
            base.DynamicDraw(hdc, viewport, pt);


            var pipeline = viewport.DisplayPipeline();

            // Draw Span Sphere
            if (m_SphereConstrain != null)
            {
                // The push and pop are paired so the hot color applies only to the sphere.
                if (pipeline != null)
                    pipeline.PushObjectColor((uint)m_DrawColors.crHot);

                viewport.DrawSphere(m_SphereConstrain);

                if (pipeline != null)
                    pipeline.PopObjectColor();
            }

            // Draw Cylinder Brep
            if (m_Brep != null && m_Brep.IsValid())
            {
                viewport.DrawBrep(m_Brep);

                // Drawn as wires first, then shaded with the texture's transparent display
                // material when a pipeline and a valid texture are present.
                if (pipeline != null && m_Texture != null && m_Texture.IsValid)
                    pipeline.DrawShadedBrep(ref m_Brep, m_Texture.DisplayMaterialTransparent);
            }
        }
    }

    #endregion

    #region class CSphereicalDecalTrackRadius

    /// <summary>
    /// Holds a fixed copy of the constraint sphere and produces turned copies of it that follow a
    /// point, by one turn in longitude and one in latitude.
    /// </summary>
    internal class CSphereicalDecalTrackRadius
    {
        protected OnSphere m_Sphere;
        protected OnSphere m_SphereTracking;

        private double D90 { get { return (OnUtil.On_PI * 0.5); } }

        public IOnSphere Sphere { get { return m_Sphere; } }

        public OnSphere TrackingSphere
        {
            get
            {
                return m_SphereTracking;
            }

            set
            {
                // A null value is ignored, so the last tracking sphere is kept.
                if (value != null)
                    m_SphereTracking = value;
            }
        }


        public CSphereicalDecalTrackRadius(OnSphere sphere)
        {
            // Copies the sphere, so rotating the caller's sphere later does not move this
            // reference.
            if (sphere != null)
                this.m_Sphere = new OnSphere(sphere);
        }

        public OnSphere TrackOnSphere(IOn3dPoint point)
        {
            // Starts from the unturned copy each call, so turns do not accumulate across calls.
            OnSphere sphere = new OnSphere(m_Sphere);

            double u0 = 0.0, u1 = 0.0;
            double v0 = 0.0, v1 = 0.0;

            // Reference point where the sphere's x-axis meets its surface; its parameters (u0, v0)
            // and the target's (u1, v1) give the two turns.
            On3dPoint vEgo = m_Sphere.Center() + (m_Sphere.plane.xaxis * m_Sphere.radius);

            sphere.ClosestPointTo(vEgo, ref u0, ref v0);
            sphere.ClosestPointTo(point, ref u1, ref v1);

            double dU = u1 - u0;

            var sinU = Math.Sin(dU);
            var cosU = Math.Cos(dU);

            // First turn: by the longitude difference dU about the sphere's own z axis.
            sphere.Rotate(sinU, cosU, sphere.plane.zaxis);

            double dV = v1 - v0;
            double dOffsetV = -(D90);

            // Second turn axis lies in the turned equatorial plane a quarter turn behind longitude
            // u0, so rotating about it by dV tilts the reference by the latitude difference.
            On3dVector v = ((On3dVector) sphere.plane.xaxis*Math.Cos(u0 + dOffsetV)) +
                           (sphere.plane.yaxis*Math.Sin(u0 + dOffsetV));

            var sinV = Math.Sin(dV);
            var cosV = Math.Cos(dV);

            sphere.Rotate(sinV, cosV, v);

            return sphere;
        }
    }

    #endregion
}
