/*
 * Builds and draws a partial cylinder wall: a straight line at the radius is revolved about an
 * axis through the location, by the angle from the start to the end direction around the up
 * direction. Either constructor looks up the texture file and calls Initialize once. Initialize
 * stores unit directions, derives angle and height, places the axis-sprite points and builds the
 * brep; ReinitBrep repeats this with new values. Transform moves the brep, sprite, points and
 * directions together and rescales radius and height under uniform scaling. Draw renders the
 * shaded texture when possible, then a wireframe in the preview color, then the axis sprite.
 */
using System;
using MIROZO.OpenNURBS;

namespace FlamingoNXtNet
{
    public class FlamingoNXtDecalCylinderBrep
    {
        private FlamingoNXtArDecal m_Decal;
        private CFlamingoNXtDecalDrawColors m_DrawColors = new CFlamingoNXtDecalDrawColors();
        private bool m_bInitialized;
        private string m_sFileName;
        private OnBrep m_Brep;
        private On3dPoint m_ptLocation;
        private On3dVector m_vStart;
        private On3dVector m_vEnd;
        private On3dVector m_vUp;
        /// <summary>
        /// These defaults hold only until Initialize runs, which both constructors call. The angle
        /// default is a quarter turn.
        /// </summary>
        private double m_nRadius = 1.0f;
        private double m_nHeight = 1.0f;
        private double m_nAngle = OnUtil.On_PI * 0.5;
        private On3dPoint m_ptXAxisSprite;
        private On3dPoint m_ptYAxisSprite;
        private On3dPoint m_ptZAxisSprite;
        private FlamingoNXtAxisSprite m_AxisSprite = new FlamingoNXtAxisSprite();
        private bool m_bDrawAxisSprite = true;
        private bool m_bTransparent;
        /// <summary>
        /// Stays null when Util.FindFile returns null for the texture name, and shaded drawing is
        /// then skipped.
        /// </summary>
        private CPlaceSurfaceTexture m_PlaceSurfaceTexture = null;

        public FlamingoNXtDecalCylinderBrep(FlamingoNXtArDecal decal, bool bTransparent)
        {
            // A null decal throws before any state is set.
            if (decal == null)
            {
                throw new System.Exception(UI.Localization.LocalizeString("FlamingoNXtDecalCylinderBrep(FlamingoNXtArDecal decal) decal cannot be null", 160));
            }

            m_Decal = decal;

            string sFile = Util.FindFile(decal.Name);

            if (sFile != null)
            {
                m_PlaceSurfaceTexture = new CPlaceSurfaceTexture(sFile);
            }

            // The decal's width vector serves as both the start direction and the radius, its
            // height vector as the end direction, and its z-height vector as the cylinder height.
            // The texture is found by decal.Name, while MapName becomes the stored file name.
            Initialize(decal.MapName, decal.ptLocation, decal.vWidth, decal.vHeight, decal.vWidth.Length(), decal.vZHeight, bTransparent);
        }

        public FlamingoNXtDecalCylinderBrep(string sFileName, IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd, double nRadius, IOn3dVector vHeight, bool bTransparent)
        {
            string sFile = Util.FindFile(sFileName);

            if (sFile != null)
            {
                m_PlaceSurfaceTexture = new CPlaceSurfaceTexture(sFile);
            }

            Initialize(sFileName, ptLocation, vStart, vEnd, nRadius, vHeight, bTransparent);
        }

        private void Initialize(string sFileName, IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd, double nRadius, IOn3dVector vHeight, bool bTransparent)
        {
            // Runs once; later calls are ignored, so changes must go through ReinitBrep.
            if (!m_bInitialized)
            {
                m_sFileName = sFileName;
                m_ptLocation = new On3dPoint(ptLocation);
                m_vStart = new On3dVector(vStart);
                m_vEnd = new On3dVector(vEnd);
                m_vUp = new On3dVector(vHeight);
                m_vStart.Unitize();
                m_vEnd.Unitize();
                m_vUp.Unitize();
                m_nRadius = nRadius;
                m_bTransparent = bTransparent;
                // Directions are unitized first, so the angle depends only on direction. The
                // height keeps the length of the original height vector.
                m_nAngle = Util.ComputeAngle(m_vStart, m_vEnd, m_vUp);
                m_nHeight = vHeight.Length();

                InitAxisSprite();

                MakeBrep();

                m_bInitialized = true;
            }
        }

        public void ReinitBrep(IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd, double nRadius, IOn3dVector vHeight)
        {
            // Does nothing before Initialize has run. The stored point and vectors are updated in
            // place rather than replaced.
            if (Initialized)
            {
                m_ptLocation.Set(ptLocation);
                m_vStart.Set(vStart.x, vStart.y, vStart.z);
                m_vEnd.Set(vEnd.x, vEnd.y, vEnd.z);
                m_vUp.Set(vHeight.x, vHeight.y, vHeight.z);
                m_vStart.Unitize();
                m_vEnd.Unitize();
                m_vUp.Unitize();
                m_nRadius = nRadius;
                m_nAngle = Util.ComputeAngle(m_vStart, m_vEnd, m_vUp);
                m_nHeight = vHeight.Length();

                InitAxisSprite();

                MakeBrep();
            }
        }

        private void InitAxisSprite()
        {
            // The sprite arm is half the smaller of radius and height. The X point lies at
            // mid-angle (a 90 degree cylinder puts it 45 degrees from the start direction), Y is
            // the cross product of up with that arm, and Z is up scaled to the arm length.
            double nSize = System.Math.Min(m_nRadius, m_nHeight) * 0.5f;
            On3dVector Start = new On3dVector(m_vStart);
            Start.Rotate(m_nAngle * 0.5, m_vUp);
            Start *= nSize;
            m_ptXAxisSprite = new On3dPoint(m_ptLocation + Start);
            m_ptYAxisSprite = new On3dPoint(m_ptLocation + OnUtil.ON_CrossProduct(m_vUp, Start));
            m_ptZAxisSprite = new On3dPoint(m_ptLocation + m_vUp * nSize);
            m_AxisSprite.Initialize(m_ptLocation, m_ptXAxisSprite, m_ptYAxisSprite, m_ptZAxisSprite);
        }

        private void MakeBrep()
        {

            OnRevSurface RotateSurface;

            RotateSurface = OnRevSurface.New();
            if (RotateSurface != null)
            {
                // Sizes at or below the square root of epsilon leave m_Brep untouched, so the
                // previous brep, or null, remains.
                if (m_nHeight > OnUtil.On_SQRT_EPSILON && m_nRadius > OnUtil.On_SQRT_EPSILON)
                {
                    // The profile is a line parallel to up, offset by the radius along the start
                    // direction. Revolving it about the axis from the location sweeps the wall
                    // from angle 0 to m_nAngle.
                    On3dPoint ptStart1 = m_ptLocation + m_vStart * m_nRadius;
                    RotateSurface.m_curve = new OnLineCurve(ptStart1, ptStart1 + (m_vUp * m_nHeight));
                    RotateSurface.m_axis = new OnLine(m_ptLocation, m_ptLocation + (m_vUp * m_nHeight));
                    RotateSurface.SetAngleRadians(0, m_nAngle);
                    m_Brep = OnUtil.ON_BrepRevSurface(ref RotateSurface, false, false, m_Brep);     
               }
            }
        }

        /// <summary>
        /// A null transform is ignored. The brep and points are transformed directly rather than
        /// rebuilt, and direction vectors are re-unitized because the transform may scale them.
        /// </summary>
        public void Transform(IOnXform X)
        {
            if (X != null)
            {
                if (m_Brep != null)
                {
                    m_Brep.Transform(X);
                }

                if (m_AxisSprite != null)
                {
                    m_AxisSprite.Transform(X);
                }

                if (null != m_ptLocation)
                {
                    m_ptLocation.Transform(X);
                }

                if (null != m_vStart)
                {
                    m_vStart.Transform(X);
                    m_vStart.Unitize();
                }

                if (null != m_vEnd)
                {
                    m_vEnd.Transform(X);
                    m_vEnd.Unitize();
                }

                if (null != m_vUp)
                {
                    m_vUp.Transform(X);
                    m_vUp.Unitize();
                }

                if (null != m_ptXAxisSprite)
                {
                    m_ptXAxisSprite.Transform(X);
                }

                if (null != m_ptYAxisSprite)
                {
                    m_ptYAxisSprite.Transform(X);
                }

                if (null != m_ptZAxisSprite)
                {
                    m_ptZAxisSprite.Transform(X);
                }

                // Builds a unit frame from the already transformed start and up directions and
                // their cross product, then transforms it again to measure scaling. Height and
                // radius are multiplied only when all three lengths are exactly equal and differ
                // from 1; for example, a uniform scale by 2 turns radius 1 into 2.
                On3dVector vStart = new On3dVector(m_vStart);
                vStart.Unitize();
                On3dVector vEnd = new On3dVector(m_vUp);
                vEnd.Unitize();
                On3dVector vUp = OnUtil.ON_CrossProduct(vStart, vEnd);
                vUp.Unitize();

                vStart.Transform(X);
                vUp.Transform(X);
                vEnd.Transform(X);

                if (vStart.Length() != 1.0f &&
                   vStart.Length() == vUp.Length() &&
                   vUp.Length() == vEnd.Length())
                {
                    m_nHeight *= vStart.Length();
                    m_nRadius *= vStart.Length();
                }

                // The angle is recomputed from the transformed unit directions.
                m_nAngle = Util.ComputeAngle(m_vStart, m_vEnd, m_vUp);
            }
        }

        /// <summary>
        /// True only when a brep exists and the texture supplied both an opaque and a transparent
        /// display material.
        /// </summary>
        public bool IsValidShaded()
        {
            return m_Brep != null && m_PlaceSurfaceTexture != null && m_PlaceSurfaceTexture.DisplayMaterial != null && null != m_PlaceSurfaceTexture.DisplayMaterialTransparent;
        }

        /// <summary>
        /// Returns false without drawing when there is no valid brep. The wireframe and the enabled
        /// axis sprite are drawn in both modes; shading is added only when requested and
        /// IsValidShaded holds.
        /// </summary>
        public bool Draw(MIROZO.Rhino.MRhinoDisplayPipeline dp, bool bShaded)
        {
            if (m_Brep == null || !m_Brep.IsValid())
            {
                return false;
            }

            if (bShaded && IsValidShaded())
            {
                MIROZO.Rhino.IDisplayPipelineMaterial material = null;

                if (m_PlaceSurfaceTexture != null)
                {
                    // DrawTransprent chooses between the transparent and the opaque material.
                    material = (DrawTransprent ? m_PlaceSurfaceTexture.DisplayMaterialTransparent : m_PlaceSurfaceTexture.DisplayMaterial);
                }

                dp.DrawShadedBrep(ref m_Brep, material);
            }

            // The preview color is pushed for the wireframe and popped right after, so later
            // drawing keeps the pipeline's previous color.
            dp.PushObjectColor(m_DrawColors.crPreview);
            dp.DrawBrep(m_Brep, m_DrawColors.crPreview);
            dp.PopObjectColor();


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

        public CFlamingoNXtDecalDrawColors DrawColors
        {
            get
            {
                return m_DrawColors;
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
    }
}
