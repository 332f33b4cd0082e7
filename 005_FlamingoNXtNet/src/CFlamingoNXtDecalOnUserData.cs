using System.Collections.Generic;
using TallaVel;
using Rhino;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// User data holding the legacy decals attached to an object.
  /// </summary>
  [System.Runtime.InteropServices.Guid("8DE4466C-88FD-4a26-B532-CBE4C9A7069C")]
  [Rhino.DocObjects.Custom.ClassId("8DE4466C-88FD-4a26-B532-CBE4C9A7069C")]
  public class CFlamingoNXtDecalOnUserData : FlamingoNXtCommonUserDataArchive<CFlamingoNXtDecalOnUserData>
  {
    public List<FlamingoNXtArDecal> Decals
    {
      get { return m_decals; }
    }

    public override string ToString()
    {
      return Description;
    }

    public override string Description
    {
      get { return Localization.LocalizeString("Flamingo legacy decal user data", this, 3); }
    }

    /// <summary>
    /// Makes deep copies of each decal so both user data objects can be transformed independently.
    /// </summary>
    public override void CopyFrom(CFlamingoNXtDecalOnUserData otherUd)
    {
      if (null == otherUd)
        return;

      Decals.Clear();
      foreach (var decal in otherUd.m_decals)
        Decals.Add(new FlamingoNXtArDecal(decal));
    }

    /// <summary>
    /// Matches with this list's Compare on each stored decal, while MachingDecalIndex calls Compare
    /// on the argument instead.
    /// </summary>
    internal FlamingoNXtArDecal FindMachingDecal(FlamingoNXtArDecal otherDecal)
    {
      if (null == otherDecal)
        return null;

      foreach(var decal in m_decals)
      {
        if (decal.Compare(otherDecal))
          return decal;
      }
      return null;
    }

    internal int MachingDecalIndex(FlamingoNXtArDecal otherDecal)
    {
      if (null == otherDecal)
        return -1;

      for (var i = 0; i < Decals.Count; i++)
      {
        if (otherDecal.Compare(Decals[i]))
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Transform the user data in some fashion. Transformations can occur when
    /// the object is scaled, moved, duplicated. Transformations can fail.
    /// </summary>
    /// <param name="transform">Transformation to apply to the user data</param>
    protected override void OnTransform(Transform transform)
    {
      foreach (var decal in m_decals)
        decal.Transform(transform);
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
        success = ArchiveHelper.WriteInt(archive, Decals.Count);
      }

      for (var i = 0; success && i < Decals.Count; i++)
      {
        success = Decals[i].Write(archive);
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
      // Decals are appended, so Read assumes an empty list, as on a fresh instance.
      int major;
      int minor;
      var success = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out major, out minor);
      if (success && 1 == major)
      {
        var decalCount = 0;
        success = ArchiveHelper.ReadInt(archive, ref decalCount);

        if (success)
        {
          for (var i = 0; success && i < decalCount; i++)
          {
            var decal = new FlamingoNXtArDecal();
            success = decal.Read(archive);
            // A decal is added even when its read failed; the loop then stops on the false result.
            Decals.Add(decal);
          }
        }
      }

      if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
        success = false;

      // A transform queued on the user data before reading is applied after the decals exist, then
      // reset so it is not applied twice.
      if (Transform != Transform.Identity)
        DoTransform(Transform);
      Transform = Transform.Identity;

      return success;
    }

    private readonly List<FlamingoNXtArDecal> m_decals = new List<FlamingoNXtArDecal>();
  }
}
