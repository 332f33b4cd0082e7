/*
 * Keeps a list of decals as user data and handles deep copying, matching lookup, transformation
 * and binary persistence of that list. The base class finds, attaches and removes this data by the
 * Guid on the class. Write and Read agree on one anonymous chunk of version 1.0 that holds a decal
 * count followed by each decal's own serialized form. Any pending UserdataXform is applied to the
 * decals after a read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MIROZO.OpenNURBS;
using MIROZO.OpenNURBS.ValueTypes;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The base helpers look the data up by typeof(T).GUID, so changing this value leaves data
  /// attached under the old one unfound.
  /// </summary>
  [Guid("8DE4466C-88FD-4a26-B532-CBE4C9A7069C")]
  public class CFlamingoNXtDecalOnUserData : FlamingoNXtOnUserDataArchive<CFlamingoNXtDecalOnUserData>
  {
    List<FlamingoNXtArDecal> m_Decals = new List<FlamingoNXtArDecal>();
    public List<FlamingoNXtArDecal> Decals { get { return m_Decals; } }

    public override void CopyFrom(CFlamingoNXtDecalOnUserData other_ud)
    {
      // A null source leaves the current decals as they are.
      if(null != other_ud)
      {
        // The list is cleared first so the result matches other_ud, and each decal is rebuilt with
        // the copy constructor so the two lists hold separate decal objects.
        Decals.Clear();
        foreach (FlamingoNXtArDecal decal in other_ud.m_Decals)
        {
          Decals.Add(new FlamingoNXtArDecal(decal));
        }
      }
    }

    public FlamingoNXtArDecal FindMachingDecal(FlamingoNXtArDecal other_decal)
    {
      if(null != other_decal)
      {
        foreach (FlamingoNXtArDecal decal in m_Decals)
        {
          // Returns the first stored decal that Compare reports as a match, or null if there is
          // none.
          if (decal.Compare(other_decal))
            return decal;
        }
      }
      return null;
    }

    public int MachingDecalIndex(FlamingoNXtArDecal other_decal)
    {
      if (null != other_decal)
      {
        for (int i = 0; i < Decals.Count; i++)
        {
          // Here Compare is called on the argument. The result is -1 when nothing matches or
          // other_decal is null.
          if (other_decal.Compare(Decals[i]))
            return i;
        }
      }
      return -1;
    }

    public override bool Transform(Xform transform)
    {
      foreach (FlamingoNXtArDecal decal in m_Decals)
        decal.Transform(transform);

      // Reports success whatever the individual decal transforms do.
      return true;
    }

    public override bool Write(OnBinaryArchive archive)
    {
      bool rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
      if (rc)
        rc = archive.WriteInt(Decals.Count);

      // The loop stops at the first decal whose Write returns false.
      for (int i = 0; rc && i < Decals.Count; rc = Decals[i].Write(archive), i++)
        ;

      // The chunk is closed even after a failure, and a failed close also makes the result false.
      if (!archive.EndWrite3dmChunk())
        rc = false;

      return rc;
    }

    public override bool Read(OnBinaryArchive archive)
    {
      int major = 0;
      int minor = 0;

      bool rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref major, ref minor);
      // A chunk with any other major version is skipped and no decals are added. Decals that are
      // read are appended to the existing list.
      if (rc && 1 == major)
      {
        int count = 0;
        rc = archive.ReadInt(ref count);
        if (rc)
        {
          for (int i = 0; rc && i < count; i++)
          {
            FlamingoNXtArDecal decal = new FlamingoNXtArDecal();
            rc = decal.Read(archive);
            Decals.Add(decal);
          }
        }
      }

      if (!archive.EndRead3dmChunk())
        rc = false;

      // The pending transform is applied to the decals just read and then reset to identity, so it
      // is not applied a second time.
      if (!UserdataXform.IsIdentity)
        Transform(UserdataXform);
      UserdataXform = Xform.Identity;

      return rc;
    }

  }
}
