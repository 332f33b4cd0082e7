/*
 * Collects the geometry a plant generator reports into either a Rhino mesh or a point cloud,
 * chosen by the InsertPlantsAsMeshes setting, and scales every point by the Rhino document scale.
 * Legacy plants run BeginLegacyPlant, then MeshLegacyLine once per wireframe segment, then
 * EndLegacyPlant. Other plants go through the BeginPlant, Mesh and EndPlant overrides. EndPlant
 * drops an empty result, so a null PlantOnMesh and PointCloud mean nothing was generated. Mesh
 * copies nothing while a BeginBlock and EndBlock pair is open. PrunedPointCloud thins the
 * collected points for display.
 */
using System;
using System.Collections.Generic;
using TallaVel;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    internal class FlamingoNXtPlantGen : MArPlantGen
    {
        // Mesh this instance is building
        protected OnMesh m_OnMesh;
        // If the caller wants to generate a PointCloud instead of a mesh, this PointCloud object gets built instead
        protected On3dPointArray m_PointCloud;

        /// <summary>
        /// Each legacy segment after scaling; set to null at every begin and created by the first
        /// MeshLegacyLine.
        /// </summary>
        protected List<OnLine> m_LegacyLines;

        /// <summary>
        /// Running totals of faces and vertices added by MeshLegacyLine and Mesh; nothing in this
        /// class resets them.
        /// </summary>
        protected int m_iFCount;
        protected int m_iVCount;

        // Transformation from ModelX=0, ModelY=0, ModelZ=0 to MArPlantGen
        // Not normally needed unless user has scene set to other than meters
        protected OnXform m_OnXform;

        /// <summary>
        /// True between BeginBlock and EndBlock; while it is set, Mesh passes the block to the base
        /// class without copying it.
        /// </summary>
        private bool m_BeginBlock = false;
        public void BeginLegacyPlant()
        {
            // Legacy plants share the container and scale setup with BeginPlant, but skip the
            // block flag reset and the base class begin.
            BeginPlantHelper(true);
        }

        public override int BeginPlant()
        {
            // ArPlantGen will call this if ArPlant uses MeshPlant code path (not DisplayList)
            // set here so we know BeginBlock called on non-legacy
            m_BeginBlock = false;

            return BeginPlantHelper(false);
        }

        /// <summary>
        /// Afterwards exactly one of m_OnMesh and m_PointCloud exists, emptied for reuse, so the
        /// output mode follows the setting at the time of this call.
        /// </summary>
        private int BeginPlantHelper(bool bLegacyPlant)
        {
            m_LegacyLines = null;

            if (GeneratePointCloud)
            {
                if (null != m_OnMesh)
                {
                    m_OnMesh.Dispose();
                    m_OnMesh = null;
                }
                if (null == m_PointCloud)
                {
                    m_PointCloud = new On3dPointArray();
                }
                else
                {
                    m_PointCloud.Destroy();
                }
            }
            else
            {
                if (null != m_PointCloud)
                {
                    m_PointCloud.Dispose();
                    m_PointCloud = null;
                }
                if (null == m_OnMesh)
                {
                    m_OnMesh = new OnMesh();
                }
                else
                {
                    m_OnMesh.Destroy();
                }
            }
            // No mesh or PointCloud? get out
            if ((null == m_OnMesh) && (null == m_PointCloud))
            {
                return 0;
            }

            // Check to see if the caller wants any additional scale
            CFlamingoNXtArDoc pDoc = Util.ActiveDoc();
            if (null != pDoc)
            {
                // A scale of 1 leaves m_OnXform null, so no transform is applied on this pass.
                m_OnXform = null;
                // Example: a document scale of 0.5 gives a transform that halves every x, y and z.
                // With no Flamingo document active, the transform from the previous pass is kept.
                m_fScale = (float)pDoc.GetRhinoDocScale(false);
                if (1.0f != m_fScale)
                {
                    m_OnXform = new OnXform();
                    m_OnXform.Identity();
                    m_OnXform.Scale(m_fScale, m_fScale, m_fScale);
                }
            }

            // Returns 1 for legacy plants without calling the base BeginPlant.
            if (bLegacyPlant)
            {
                return 1;
            }

            return base.BeginPlant();
        }

        public void EndLegacyPlant()
        {
            EndPlant();
        }

        /// <summary>
        /// Disposing a mesh with no faces or a cloud with no points leaves the property null, which
        /// is how the plant create calls detect that nothing was generated.
        /// </summary>
        public override int EndPlant()
        {
            // No mesh or PointCloud generated? get out
            if ((null != m_OnMesh) && (m_OnMesh.m_F.Count() < 1))
            {
                m_OnMesh.Dispose();
                m_OnMesh = null;
            }
            if ((null != m_PointCloud) && (m_PointCloud.Count() < 1))
            {
                m_PointCloud.Dispose();
                m_PointCloud = null;
            }

            return base.EndPlant();
        }

        /// <summary>
        /// Adds one wireframe segment: always to LegacyLines, as a thin triangle in mesh mode, and
        /// as one point in point-cloud mode.
        /// </summary>
        public void MeshLegacyLine(ArNxt3fPoint ptStart, ArNxt3fPoint ptEnd)
        {
            m_iFCount += 1;
            m_iVCount += 2;

            On3fPoint ptFrom = new On3fPoint(ptStart.m_x, ptStart.m_y, ptStart.m_z);
            On3fPoint ptTo = new On3fPoint(ptEnd.m_x, ptEnd.m_y, ptEnd.m_z);
            // ptFrom + vDir equals ptTo, so the triangle's third vertex and the cloud point both
            // sit at the segment's end point.
            On3fVector vDir = (ptTo - ptFrom);
            // point cloud point
            On3fPoint ptCloud = ptFrom + vDir;

            // Scaling happens after vDir is taken, so the normal below uses the unscaled
            // direction; a uniform scale leaves that direction unchanged.
            if (null != m_OnXform)
            {
                ptFrom.Transform(m_OnXform);
                ptTo.Transform(m_OnXform);
                ptCloud.Transform(m_OnXform);
            }

            if (null == m_LegacyLines)
            {
                m_LegacyLines = new List<OnLine>();
            }
            m_LegacyLines.Add(new OnLine(new On3dPoint(ptFrom.x, ptFrom.y, ptFrom.z), new On3dPoint(ptTo.x, ptTo.y, ptTo.z)));

            if (null != m_OnMesh)
            {
                // New vertices are appended after the existing ones; with 6 vertices already
                // present the new triangle is (6, 7, 8).
                int iStartVertCount = m_OnMesh.m_V.Count();

                // Make a skinny mesh so that snapping and selecting the "wires" is easier
                m_OnMesh.m_V.Append(ptFrom);
                m_OnMesh.m_V.Append(ptTo);
                m_OnMesh.m_V.Append(ptCloud);

                // Pretend plants are lights, normal doesn't matter
                // start from an axis and make it perpendicular to the direction of the line
                vDir.Unitize();
                On3fVector vNormal = new On3fVector(1.0f, 0.0f, 0.0f);
                // The next axis is tried only when PerpendicularTo returns false for the previous
                // one; the result is unitized and shared by all three vertices.
                if (!vNormal.PerpendicularTo(vDir))
                {
                    vNormal.Set(0.0f, 1.0f, 0.0f);
                    if (!vNormal.PerpendicularTo(vDir))
                    {
                        vNormal.Set(0.0f, 0.0f, 1.0f);
                        vNormal.PerpendicularTo(vDir);
                    }
                }
                vNormal.Unitize();

                m_OnMesh.m_N.Append(vNormal);
                m_OnMesh.m_N.Append(vNormal);
                m_OnMesh.m_N.Append(vNormal);

                // Add faces
                m_OnMesh.m_F.AppendTriangle(iStartVertCount, iStartVertCount + 1, iStartVertCount + 2);
            }

            if (null != m_PointCloud)
            {
                m_PointCloud.Append(new On3dPoint(ptCloud.x, ptCloud.y, ptCloud.z));
            }
        }

        /// <summary>
        /// In mesh mode this appends the block's vertices scaled by m_OnXform, its normals
        /// unscaled, and its faces with indices shifted past the existing vertices; in point-cloud
        /// mode it appends only the scaled vertices. Both are skipped inside a block.
        /// </summary>
        public override int Mesh(MArPlantMesh pMesh)
        {
            if (false == m_BeginBlock)
            {
                if (null != m_OnMesh)
                {
                    m_iFCount += pMesh.NumFaces;
                    m_iVCount += pMesh.NumVerts;

                    int iStartVertCount = m_OnMesh.m_V.Count();

                    m_OnMesh.m_V.Reserve(m_OnMesh.m_V.Count() + pMesh.NumVerts);
                    m_OnMesh.m_N.Reserve(m_OnMesh.m_N.Count() + pMesh.NumVerts);

                    ArNxt3fPoint vertex = new ArNxt3fPoint();
                    ArNxt3fVector normal = new ArNxt3fVector();
                    On3fPoint vert = new On3fPoint();
                    On3dPoint vert3d = new On3dPoint();
                    On3fVector norm = new On3fVector();
                    float u = 0.0f;
                    float v = 0.0f;

                    for (int i = 0; i < pMesh.NumVerts; i++)
                    {
                        pMesh.Vert(i, ref vertex, ref normal, ref u, ref v);

                        vert.x = vertex.m_x;
                        vert.y = vertex.m_y;
                        vert.z = vertex.m_z;
                        if (null != m_OnXform)
                        {
                            vert.Transform(m_OnXform);
                        }
                        m_OnMesh.m_V.Append(vert);

                        vert3d.x = vert.x;
                        vert3d.y = vert.y;
                        vert3d.z = vert.z;
                        // m_PointCloud is null whenever BeginPlantHelper set up a mesh, so this
                        // append does nothing after a normal begin.
                        if (null != m_PointCloud)
                        {
                            m_PointCloud.Append(vert3d);
                        }

                        norm.x = normal.m_x;
                        norm.y = normal.m_y;
                        norm.z = normal.m_z;
                        m_OnMesh.m_N.Append(norm);
                    }

                    // Build face table
                    m_OnMesh.m_F.Reserve(m_OnMesh.m_F.Count() + pMesh.NumFaces);
                    for (int i = 0; i < pMesh.NumFaces; i++)
                    {
                        // Example: with 100 vertices already in the mesh, block face (0, 1, 2)
                        // becomes (100, 101, 102).
                        ArNxt3i idx = pMesh.Face(i);

                        // Adjust index
                        m_OnMesh.m_F.AppendTriangle(idx.m_a + iStartVertCount, idx.m_b + iStartVertCount, idx.m_c + iStartVertCount);
                    }
                }
            }

            // No sense iterating through the verts over again if we are in Display List path just to create a Mesh
            if ((false == m_BeginBlock) && (null != m_PointCloud))
            {
                m_PointCloud.Reserve(m_PointCloud.Count() + pMesh.NumVerts);

                ArNxt3fPoint vertex = new ArNxt3fPoint();
                ArNxt3fVector normal = new ArNxt3fVector();

                On3dPoint pt = new On3dPoint();
                float u = 0.0f;
                float v = 0.0f;

                for (int i = 0; i < pMesh.NumVerts; i++)
                {
                    pMesh.Vert(i, ref vertex, ref normal, ref u, ref v);

                    pt.x = vertex.m_x;
                    pt.y = vertex.m_y;
                    pt.z = vertex.m_z;
                    if (null != m_OnXform)
                    {
                        pt.Transform(m_OnXform);
                    }
                    m_PointCloud.Append(pt);
                }
            }

            return base.Mesh(pMesh);
        }
        /// <summary>
        /// Shared by every instance and clamped to 1..100, so 0 becomes 1 and 150 becomes 100.
        /// </summary>
        internal static int PointCloudDensity
        {
            get
            {
                return m_PointCloudDensity;
            }
            set
            {
                m_PointCloudDensity = Math.Max(1, Math.Min(100, value));
            }
        }
        // Should we generate a PointCloud instead of a a real preview mesh?
        internal static bool GeneratePointCloud
        {
            // Read again on each BeginPlantHelper call, so a changed setting takes effect from the
            // next plant on.
            get
            {
                return !Util.AppSettings.InsertPlantsAsMeshes;
            }
        }
        public override int BeginBlock(int iIndex)
        {
            m_BeginBlock = true;

            return base.BeginBlock(iIndex);
        }

        public override int EndBlock()
        {
            m_BeginBlock = false;

            return base.EndBlock();
        }

        /// <summary>
        /// Null in point-cloud mode, and null after EndPlant when no faces were produced.
        /// </summary>
        public OnMesh PlantOnMesh
        {
            get
            {
                return m_OnMesh;
            }
        }

        public On3dPointArray PointCloud
        {
            get
            {
                return m_PointCloud;
            }
        }

        /// <summary>
        /// Null until the first MeshLegacyLine after a begin.
        /// </summary>
        public List<OnLine> LegacyLines
        {
            get
            {
                return m_LegacyLines;
            }
        }

        /// <summary>
        /// Returns a new array that the caller must dispose, or null when there are no points.
        /// </summary>
        public On3dPointArray PrunedPointCloud
        {
            get
            {
                // Since a plant can have tons and tons of points and too many points is slow to draw
                // we will add only every PointCloudDensity point
                if ((null != m_PointCloud) && (m_PointCloud.Count() > 0))
                {
                    On3dPointArray points = new On3dPointArray(m_PointCloud.Count());
                    // Keeps indices 0, N, 2N and so on: with density 5, iDensityMod is 4, j cycles
                    // from 0 to 4, and 12 points yield indices 0, 5 and 10; with density 1 every
                    // point is kept.
                    int iDensityMod = FlamingoNXtPlantGen.PointCloudDensity - 1;

                    for (int i = 0, j = 0; i < m_PointCloud.Count(); i++)
                    {
                        if (0 == j)
                        {
                            points.Append(m_PointCloud[i]);
                        }
                        if (j >= iDensityMod)
                        {
                            j = -1;
                        }
                        j++;
                    }

                    return points;
                }

                return null;
            }
        }

        /// <summary>
        /// Last document scale read by BeginPlantHelper; 1 until then.
        /// </summary>
        protected float m_fScale = 1.0f;

        // Not more than 100, not less than 1, anything else is insane
        private static int m_PointCloudDensity = 5;
    }
}
