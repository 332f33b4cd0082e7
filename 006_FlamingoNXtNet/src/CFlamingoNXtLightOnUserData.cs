/*
 * Stores a light's direction vector and radius as per-object user data, keeps them in step with
 * transforms applied to the object, and saves and loads them in a versioned anonymous archive
 * chunk. Transform turns the direction and scales the radius only under uniform non-unit scaling.
 * Read replays any pending UserdataXform on the loaded values, then resets it to identity.
 */
using System;
using MIROZO.OpenNURBS;
using MIROZO.OpenNURBS.ValueTypes;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    [System.Runtime.InteropServices.Guid("0D8AFE3C-1766-4f13-BF1C-C6600BAECF48")]
    public class CFlamingoNXtLightOnUserData : FlamingoNXtOnUserDataArchive<CFlamingoNXtLightOnUserData> {
        
        public override string Description
        {
            get
            {
                return Localization.LocalizeString("Flamingo nXt Light user data", 351);
            }
        }

        public override string ToString() {
            return base.ToString();
        }

        /// <summary>
        /// By default the light points straight down the negative z axis.
        /// </summary>
        public MIROZO.OpenNURBS.On3dVector m_direction = new On3dVector(0.0, 0.0, -1.0);
        /// <summary>
        /// On_UNSET_FLOAT marks the radius as not set, and Transform leaves an unset radius
        /// unscaled.
        /// </summary>
        public double m_radius = OnUtil.On_UNSET_FLOAT;

        public override bool Transform(MIROZO.OpenNURBS.ValueTypes.Xform transform)
        {
            var xform = new OnXform(transform);
            m_direction = new On3dVector(xform * m_direction);

            // nothing in user_data_xform so far
            base.UserdataXform = Xform.Identity;

            // The images of the three unit axes show how much the transform scales along each
            // axis.
            var s_x = xform * OnUtil.On_xaxis;
            var s_y = xform * OnUtil.On_yaxis;
            var s_z = xform * OnUtil.On_zaxis;

            // The radius is scaled only when all three axes scale by one common factor other than
            // one. For example, a uniform scale of 2 turns radius 5 into 10, while rotations and
            // non-uniform scales leave it unchanged.
            if (1.0 != s_x.Length()
                && 1.0 != s_y.Length()
                && 1.0 != s_z.Length()
                && s_x.Length() == s_y.Length() && s_y.Length() == s_z.Length()
                && OnUtil.On_UNSET_FLOAT != m_radius)
            {
                m_radius *= s_x.Length();
            }

            return true;
        }

        public override void CopyFrom(CFlamingoNXtLightOnUserData other)
        {
            if (null != (object)other)
            {
                // Copies the components into the existing vector instead of sharing the other
                // instance's vector.
                m_direction.Set(other.m_direction.x, other.m_direction.y, other.m_direction.z);
                m_radius = other.m_radius;
            }
        }

        public override bool Write(OnBinaryArchive archive)
        {
            // Writes the chunk as version 1.0, and Read accepts only major version 1.
            var rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);

            if (rc)
            {
                archive.WriteVector(m_direction);
                archive.WriteDouble(m_radius);
            }

            if (false == archive.EndWrite3dmChunk())
            {
                rc = false;
            }

            return rc;
        }

        public override bool Read(OnBinaryArchive archive)
        {
            int major_version = 0;
            int minor_version = 0;

            var rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref major_version, ref minor_version);
            // For any other major version the fields keep their current values, but the chunk is
            // still closed.
            if (rc && 1 == major_version)
            {
                // minor versions 0 layout here
                rc = archive.ReadVector(ref m_direction) && archive.ReadDouble(ref m_radius);

                if (!UserdataXform.IsIdentity)
                {
                    // user transform set
                    Transform(UserdataXform);
                }
                // Cleared so that the replayed transform is not applied again on a later read.
                UserdataXform = Xform.Identity;
            }

            if (false == archive.EndRead3dmChunk())
            {
                rc = false;
            }

            return rc;
        }
    }
}
