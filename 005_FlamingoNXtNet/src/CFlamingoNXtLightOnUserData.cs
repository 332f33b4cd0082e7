using System;
using TallaVel;
using Rhino;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// A generic legacy light user data object.
  /// </summary>
  [System.Runtime.InteropServices.Guid("0D8AFE3C-1766-4f13-BF1C-C6600BAECF48")]
  [Rhino.DocObjects.Custom.ClassId("0D8AFE3C-1766-4f13-BF1C-C6600BAECF48")]
  public class CFlamingoNXtLightOnUserData : FlamingoNXtCommonUserDataArchive<CFlamingoNXtLightOnUserData>
  {
    public Vector3d Direction = new Vector3d(0, 0, -1);
    public double Radius = ArNxtUtil.UNSET_FLOAT;

    public override string Description
    {
      get { return Localization.LocalizeString("Flamingo nXt Light user data", 351); }
    }

    /// <summary>
    /// Transform the user data in some fashion. Transformations can occur when
    /// the object is scaled, moved, duplicated. Transformations can fail.
    /// </summary>
    /// <param name="transform">Transformation to apply to the user data</param>
    protected override void OnTransform(Transform transform)
    {
      // Holds the transform before the base Transform property is reset below.
      var trans = transform; // base user data transformation is applied to the outer object
      Direction.Transform(transform);
      Transform = Transform.Identity; // no object to apply the base user data transformation

      var xUnit = trans * Vector3d.XAxis;
      var yUnit = trans * Vector3d.YAxis;
      var zUnit = trans * Vector3d.ZAxis;

      // Radius changes only under a uniform scale other than 1, where the X, Y and Z axes all
      // stretch equally. Rotations and moves leave it alone, and an unset radius stays unset.
      if (1.0 != xUnit.Length && 1.0 != yUnit.Length && 1.0 != zUnit.Length
        && xUnit.Length == yUnit.Length && yUnit.Length == zUnit.Length
        && ArNxtUtil.UNSET_FLOAT != Radius)
      {
        Radius *= xUnit.Length;
      }
    }

    public override void CopyFrom(CFlamingoNXtLightOnUserData otherUd)
    {
      if (null == otherUd)
        return;
      Direction = otherUd.Direction;
      Radius = otherUd.Radius;
    }

    /// <summary>
    /// Write this object's data to the definition file.
    /// </summary>
    /// <param name="archive">BinaryArchiveWriter object to write with.</param>
    /// <returns>true on success, otherwise false.</returns>
    protected override bool Write(BinaryArchiveWriter archive)
    {
      var success = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 0);
      if (success)
      {
        // The results of these two writes are not checked, so success reflects only the chunk
        // begin and end.
        ArchiveHelper.WriteVector(archive, Direction);
        ArchiveHelper.WriteDouble(archive, Radius);
      }

      if (!archive.EndWrite3dmChunk())
        success = false;

      return success;
    }

    /// <summary>
    /// Read this object's data from the definition file.
    /// </summary>
    /// <param name="archive">BinaryArchiveReader object to read with.</param>
    /// <returns>true on success, otherwise false.</returns>
    protected override bool Read(BinaryArchiveReader archive)
    {
      int major;
      int minor;
      var success = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out major, out minor);
      if (success && 1 == major)
      {
        success = ArchiveHelper.ReadVector(archive, ref Direction)
                  && ArchiveHelper.ReadDouble(archive, ref Radius);

        // A pending transform is applied only for major version 1, after reading, then reset so it
        // runs once.
        if (Transform != Transform.Identity)
          DoTransform(Transform);
        Transform = Transform.Identity;
      }

      if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
        success = false;

      return success;
    }
  }
}
