#pragma warning disable 1591

using TallaVel;
using MIROZO.OpenNURBS;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MIROZO.OpenNURBS.ValueTypes;

namespace FlamingoNXtNet {
  /// <summary>
  /// Quite basic but shows how to provide userdata for mapping on geometry.
  /// </summary>
  [Guid("F8101004-2BD9-4f31-9DAD-ABB18004B055")]
  public class CFlamingoNXtMappingOnUserData : FlamingoNXtOnUserDataArchive<CFlamingoNXtMappingOnUserData> {

    /// <summary>
    /// Mapping type
    /// </summary>
    public int m_iType = 0;
    /// <summary>
    /// Mapping plane origin.
    /// </summary>
    public On3dPoint m_ptOrigin = new On3dPoint(OnUtil.On_origin);
    /// <summary>
    /// Mapping plane z axis. This is the normal of the mapping plane.
    /// </summary>
    public On3dVector m_ZAxis = new On3dVector(OnUtil.On_zaxis);
    /// <summary>
    /// X axis.
    /// </summary>
    public On3dVector m_XAxis = new On3dVector(OnUtil.On_xaxis);
    /// <summary>
    /// Mapping scale, non-uniform scaling is supported.
    /// </summary>
    public ArNxt3fVector m_Scale = new ArNxt3fVector(1.0f, 1.0f, 1.0f);

    #region Base class overrides
    /// <summary>
    /// Returns the textual description of the mapping
    /// </summary>
    public override string Description {
      get {
        return ("Flamingo nXt Mapping\nType(" + (MArMapping.kType)m_iType + ")\nOrigin(" + m_ptOrigin + ")\nXAxis(" + m_XAxis + ")\nNormal(" + m_ZAxis + ")\nScale(" + m_Scale + ")");
      }
    }

    /// <summary>
    ///  Returns the Mapping description as text
    /// </summary>
    public override string ToString() {
      return "Flamingo nXt mapping: Type(" + (MArMapping.kType)m_iType + ") Origin(" + m_ptOrigin + ") XAxis(" + m_XAxis + ") Normal(" + m_ZAxis + ") Scale(" + m_Scale + ")";
    }

    /// <summary>
    /// Copies all contents from other source to this
    /// </summary>
    /// <param name="other">source mapping</param>
    public override void CopyFrom(CFlamingoNXtMappingOnUserData other) {
      if (other != null) {
        m_iType = other.m_iType;
        // The values are copied into this object's own point and vectors rather than sharing the
        // source's instances.
        m_ptOrigin.Set(other.m_ptOrigin);
        m_ZAxis.Set(other.m_ZAxis.x, other.m_ZAxis.y, other.m_ZAxis.z);
        m_XAxis.Set(other.m_XAxis.x, other.m_XAxis.y, other.m_XAxis.z);
        m_Scale.Set(other.m_Scale.m_x, other.m_Scale.m_y, other.m_Scale.m_z);
      }
    }

    /// <summary>
    /// Applies the transformation matrix to mapping origin, plane normal
    /// and axis. Axis will be normalized after tranformation. The user data local
    /// transformation will be reset to Identity.
    /// </summary>
    /// <param name="transform">Transformation matrix</param>
    public override bool Transform(Xform transform) {

      // Adjust the userdata to the transformation
      OnXform xform = new OnXform(transform);
      // Points take the translation part of the transform; vectors take only the linear part.
      m_ptOrigin = xform * (m_ptOrigin);
      m_ZAxis = xform * (m_ZAxis);
      m_XAxis = xform * (m_XAxis);

      // Normalize the normal and axis direction
      m_ZAxis.Unitize();
      m_XAxis.Unitize();

      // Init the userdata local transformation with Identity
      UserdataXform = Xform.Identity;

      return true;
    }
    #endregion

    #region Non-base class methods (Specific to this User Data)

    /// <summary>
    /// Checks if the origin is the world origin and plane normal
    /// is parallel to world z axis.
    /// </summary>
    public bool IsDefaultPlacement() {
      // This is exact component equality, so an axis that differs only by rounding counts as a
      // changed placement.
      return m_ptOrigin == OnUtil.On_origin && m_ZAxis == OnUtil.On_zaxis && m_XAxis == OnUtil.On_xaxis;
    }
    /// <summary>
    /// Checks if the placement has changed i.e. origin is not at world
    /// origin or the plane normal is not parallel to world z axis.
    /// </summary>
    ///    
    public bool PlacementChanged() {
      return !IsDefaultPlacement();
    }


    public bool PropertiesAreEqual(CFlamingoNXtMappingOnUserData src) {
      if (src == null)
        return false;

      // The type is compared here but not in UIPropertiesAreEqual, because the type is not among
      // the UI-selectable properties checked there.
      return m_iType == src.m_iType && UIPropertiesAreEqual(src);
    }

    /// <summary>
    /// Checks if user selectable properties in UI are equal to another user data's
    /// </summary>
    /// <param name="src">Other userData</param>
    /// <returns>True if equal else false</returns>
    public bool UIPropertiesAreEqual(CFlamingoNXtMappingOnUserData src) {
      if (src == null)
        return false;

      // The vectors are compared with CompareTo against zero and the scale compares floats
      // exactly, so there is no tolerance.
      return m_ptOrigin.Equals(src.m_ptOrigin) && m_ZAxis.CompareTo(src.m_ZAxis) == 0 && m_XAxis.CompareTo(src.m_XAxis) == 0
             && m_Scale.m_x == src.m_Scale.m_x && m_Scale.m_y == src.m_Scale.m_y && m_Scale.m_z == src.m_Scale.m_z;
    }

    /// <summary>
    /// Constructs the ArMapping object based on the existing values in the
    /// mapping userdata.
    /// </summary>
    public MArMapping ArMapping {
      get {
        MArMapping mapping = new MArMapping();

        if (mapping != null) {
          // The origin is copied before moving it into Flamingo model space, so the stored
          // world-space origin is left unchanged.
          On3dPoint ptOrigin = new On3dPoint(m_ptOrigin);
          CFlamingoNXtArDoc arDoc = Util.ActiveDoc();
          if (arDoc != null) {
            OnXform flamingoModelTransform = new OnXform();
            // If the document reports no model transform, the origin is passed through in world
            // coordinates.
            if (arDoc.GetFlamingoModelTransform(ref flamingoModelTransform))
              ptOrigin = flamingoModelTransform * (ptOrigin);
          }
          On3dVector vZAxis = new On3dVector(m_ZAxis);

          On3dVector vXAxis = new On3dVector(m_XAxis);
          // Copies are unitized so the renderer gets unit axes even if the stored axes were set
          // directly without unitizing.
          vZAxis.Unitize();
          vXAxis.Unitize();

          int add1 = mapping.Init(m_iType
            , Util.ArNxt3fPointFromOn3dPoint(ptOrigin)
            , Util.ArNxt3fVectorFromOn3dVector(vZAxis)
            , Util.ArNxt3fVectorFromOn3dVector(vXAxis)
            , m_Scale);
          // The property returns null when Init does not return a positive value, so callers must
          // check for null.
          if (add1 > 0) {
            return mapping;
          }
        }
        return null;
      }
    }


    #endregion

    #region OnUserData overrides


    public override bool Write(OnBinaryArchive archive) {
      // Version 1.0 here is what Read checks as major version 1; changing the layout needs a new
      // version.
      bool rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
      if (rc) {
        rc = archive.WriteInt(m_iType)
          && archive.WritePoint(m_ptOrigin)
          && archive.WriteVector(m_ZAxis)
          && archive.WriteVector(m_XAxis)
          && archive.WriteFloat(m_Scale.m_x)
          && archive.WriteFloat(m_Scale.m_y)
          && archive.WriteFloat(m_Scale.m_z);
      }
      // The chunk is closed even when a field write failed, so the archive stays balanced; either
      // failure makes the result false.
      if (!archive.EndWrite3dmChunk())
        rc = false;
      return rc;
    }

    public override bool Read(OnBinaryArchive archive) {
      int major_version = 0;
      int minor_version = 0;
      bool rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref major_version, ref minor_version);
      if (rc) {
        // Only chunk major version 1 is parsed; any other version leaves the fields as they were
        // and still returns true if the chunk opens and closes.
        if (1 == major_version) {
          // The scale is read into locals seeded with the current values and set once at the end,
          // so a failed read keeps the earlier values for the components not yet read.
          float xscale = m_Scale.m_x;
          float yscale = m_Scale.m_y;
          float zscale = m_Scale.m_z;
          // The field order must match Write exactly: type, origin, normal, x axis, then the x, y
          // and z scale.
          rc = archive.ReadInt(ref m_iType)
            && archive.ReadPoint(ref m_ptOrigin)
            && archive.ReadVector(ref m_ZAxis)
            && archive.ReadVector(ref m_XAxis)
            && archive.ReadFloat(ref xscale)
            && archive.ReadFloat(ref yscale)
            && archive.ReadFloat(ref zscale);
          m_Scale.Set(xscale, yscale, zscale);

          // A transform Rhino applied to the object while this data was unloaded is folded into
          // the origin and axes here, then cleared, so it is never applied twice.
          if (!base.UserdataXform.IsIdentity)
            Transform(UserdataXform);
          base.UserdataXform = Xform.Identity;
        }
      }
      if (!archive.EndRead3dmChunk())
        rc = false;
      return rc;
    }
    #endregion
  }
}
