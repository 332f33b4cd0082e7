/*
 * Stores a texture-mapping placement (type, origin, X and Z axes, and a three-part scale) as
 * custom user data on Rhino objects. It saves and loads as one versioned chunk and follows its
 * object's transforms. It can be compared field by field, or converted into a TallaVel.MArMapping
 * for the renderer. A new instance sits at the world origin with world axes and a scale of (1, 1,
 * 1).
 */
namespace FlamingoNXtNet
{
using System;

  [System.Runtime.InteropServices.Guid("F8101004-2BD9-4f31-9DAD-ABB18004B055")]
  [Rhino.DocObjects.Custom.ClassIdAttribute("F8101004-2BD9-4f31-9DAD-ABB18004B055")]
  public class CFlamingoNXtMappingOnUserData : FlamingoNXtCommonUserDataArchive<CFlamingoNXtMappingOnUserData>
  {
    public Rhino.Geometry.Point3d Origin = Rhino.Geometry.Point3d.Origin;
    public Rhino.Geometry.Vector3d ZAxis = Rhino.Geometry.Vector3d.ZAxis;
    public Rhino.Geometry.Vector3d XAxis = Rhino.Geometry.Vector3d.XAxis;
    public TallaVel.ArNxt3fVector Scale = new TallaVel.ArNxt3fVector(1, 1, 1);
    public int MappingType;

    public override string Description
    {
      get
      {
        return "Flamingo nXt Mapping" +
          "\nType(" + (TallaVel.MArMapping.kType)MappingType +
          ")\nOrigin(" + Origin + ")\nXAxis(" + XAxis + ")\nNormal(" + ZAxis + ")\nScale(" + Scale + ")";
      }
    }

    public override string ToString()
    {
      return "Flamingo nXt mapping: Type(" + (TallaVel.MArMapping.kType)MappingType +
        ") Origin(" + Origin + ") XAxis(" + XAxis + ") Normal(" + ZAxis + ") Scale(" + Scale + ")";
    }

    public override void CopyFrom(CFlamingoNXtMappingOnUserData otherUd)
    {
      if (null == otherUd)
        return;
      MappingType = otherUd.MappingType;
      Origin = otherUd.Origin;
      ZAxis = otherUd.ZAxis;
      XAxis = otherUd.XAxis;
      Scale = otherUd.Scale;
    }

    /// <summary>
    /// Vector3d.Transform ignores translation, so a move shifts only Origin while the axes take
    /// rotation and scaling. The axes are unitized again because a scaling transform changes their
    /// length. Scale itself is not touched. Resetting Transform to identity keeps the same change
    /// from being applied a second time.
    /// </summary>
    protected override void OnTransform(Rhino.Geometry.Transform transform)
    {
      Origin.Transform(transform);
      ZAxis.Transform(transform);
      XAxis.Transform(transform);
      ZAxis.Unitize();
      XAxis.Unitize();
      Transform = Rhino.Geometry.Transform.Identity;
    }

    /// <summary>
    /// Compares exactly against the world origin and world axes. Scale and MappingType play no
    /// part, so a mapping with only a changed scale still counts as default placement.
    /// </summary>
    public bool IsDefaultPlacement()
    {
      return Origin == Rhino.Geometry.Point3d.Origin &&
        ZAxis == Rhino.Geometry.Vector3d.ZAxis &&
        XAxis == Rhino.Geometry.Vector3d.XAxis;
    }

    public bool PlacementChanged()
    {
      return !IsDefaultPlacement();
    }

    public bool PropertiesAreEqual(CFlamingoNXtMappingOnUserData src)
    {
      if (null == src)
        return false;
      return MappingType == src.MappingType && UiPropertiesAreEqual(src);
    }

    /// <summary>
    /// Every comparison is exact, with no tolerance, so an axis that is off by a rounding error
    /// after a transform makes the two unequal.
    /// </summary>
    public bool UiPropertiesAreEqual(CFlamingoNXtMappingOnUserData src)
    {
      if (null == src)
        return false;
      return Origin.Equals(src.Origin) &&
        ZAxis.CompareTo(src.ZAxis) == 0 &&
        XAxis.CompareTo(src.XAxis) == 0 &&
        Scale.m_x == src.Scale.m_x &&
        Scale.m_y == src.Scale.m_y &&
        Scale.m_z == src.Scale.m_z;
    }

    /// <summary>
    /// Builds a new MArMapping on each read. Only the origin goes through the active document's
    /// model transform, when one exists. The axes are copied and unitized, so the stored fields
    /// stay unchanged. A zero or negative result from Init yields null, so callers must check.
    /// </summary>
    public TallaVel.MArMapping ArMapping
    {
      get
      {
        TallaVel.MArMapping arMapping = new TallaVel.MArMapping();
        Rhino.Geometry.Point3d origin = Origin;
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        Rhino.Geometry.Transform unitTransform;
        if (null != doc && doc.GetFlamingoModelTransform(out unitTransform))
          origin = unitTransform * origin;
        Rhino.Geometry.Vector3d zAxis = ZAxis;
        Rhino.Geometry.Vector3d xAxis = XAxis;
        zAxis.Unitize();
        xAxis.Unitize();
        if (0 >= arMapping.Init(MappingType,
                                Util.ArNxt3FPointFromPoint3D(origin),
                                Util.ArNxt3FVectorFromVector3D(zAxis),
                                Util.ArNxt3FVectorFromVector3D(xAxis),
                                Scale))
        {
          return null;
        }
        return arMapping;
      }
    }

    protected override bool Write(Rhino.FileIO.BinaryArchiveWriter archive)
    {
      // Chunk version 1.0; the order of fields written here must match the order Read uses.
      bool rc = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 0);
      if (rc)
        rc = ArchiveHelper.WriteInt(archive, MappingType) &&
          ArchiveHelper.WritePoint(archive, Origin) &&
          ArchiveHelper.WriteVector(archive, ZAxis) &&
          ArchiveHelper.WriteVector(archive, XAxis) &&
          ArchiveHelper.WriteFloat(archive, Scale.m_x) &&
          ArchiveHelper.WriteFloat(archive, Scale.m_y) &&
          ArchiveHelper.WriteFloat(archive, Scale.m_z);

      // The chunk is closed even after a failed field write, and a failed close also makes the
      // result false.
      if (!archive.EndWrite3dmChunk())
        rc = false;
      return rc;
    }

    protected override bool Read(Rhino.FileIO.BinaryArchiveReader archive)
    {
      int major_version;
      int minor_version;
      bool rc = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out major_version, out minor_version);
      // Only major version 1 is parsed; any other version skips straight to closing the chunk and
      // still returns true if opening and closing succeed.
      if (rc && 1 == major_version)
      {
        // The current scale is loaded first, so a read that fails before the floats leaves Scale
        // at its old values, because Set runs whatever rc is.
        float scaleX = Scale.m_x;
        float scaleY = Scale.m_y;
        float scaleZ = Scale.m_z;
        rc = ArchiveHelper.ReadInt(archive, ref MappingType) &&
          ArchiveHelper.ReadPoint(archive, ref Origin) &&
          ArchiveHelper.ReadVector(archive, ref ZAxis) &&
          ArchiveHelper.ReadVector(archive, ref XAxis) &&
          ArchiveHelper.ReadFloat(archive, ref scaleX) &&
          ArchiveHelper.ReadFloat(archive, ref scaleY) &&
          ArchiveHelper.ReadFloat(archive, ref scaleZ);

        Scale.Set(scaleX, scaleY, scaleZ);

        // Any non-identity Transform still held is applied to the values just read, then cleared
        // so it is not applied again.
        if (!Transform.IsIdentity)
          OnTransform(Transform);
        Transform = Rhino.Geometry.Transform.Identity;
      }
      if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
        rc = false;
      return rc;
    }
  }
}
