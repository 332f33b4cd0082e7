using System;
using System.Collections.Generic;
using System.Reflection;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using TallaVel;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Keeps track of the Flamingo materials for a specific Rhino document instance.
  /// Joined from 006's CFlamingoNXtArMaterials (older SDK) with the members this plug-in uses,
  /// on the host API that the rest of this plug-in uses.
  /// </summary>
  public class CFlamingoNXtArMaterials : IDisposable
  {
    /// <summary>
    /// Represents a single Flamingo nXt material
    /// </summary>
    public class CArMaterial : MArMaterial, ICArMaterial
    {
      /// <summary>
      /// Exceptions from the base Dispose are swallowed, so disposing a material never
      /// throws; this matters because the collection disposes its materials in a loop.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
        try
        {
          base.Dispose(disposing);
        }
        catch
        { }
      }
      protected bool m_bIsReference = false;
      internal bool m_bUseAdvancedEditor = false;
      /// <summary>
      /// If true, the material has to read chunk data from the 3dm file
      /// </summary>
      internal bool m_bReadXML = false;
      /// <summary>
      /// ID of the material from the Flamingo nXt material library
      /// </summary>
      internal Guid m_guid = Guid.Empty;
      /// <summary>
      /// Stays -1 unless set by a caller; ClearNewMaterialIndex resets it on every material
      /// at the start of an add sequence.
      /// </summary>
      protected int m_iNewMaterialIndex = -1;
      public CArMaterial()
      {
        // New materials take their preview scale from the application settings.
        PreviewScale = Util.AppSettings.DefaultMaterialPrevewScale;
      }
      /// <summary>
      /// Wraps a plain toolkit material such as a converted legacy one. It gets no ID yet
      /// (AddMaterial assigns one) and opens in the advanced editor.
      /// </summary>
      public CArMaterial(MArMaterial src)
        : base(src)
      {
        m_guid = Guid.Empty;
        m_bUseAdvancedEditor = true;
      }
      public Guid ID
      {
        get { return m_guid; }
      }
      public bool IsReference
      {
        get { return m_bIsReference; }
      }
      public int NewMaterialIndex
      {
        get { return m_iNewMaterialIndex; }
        set { m_iNewMaterialIndex = value; }
      }

      /// <summary>
      /// Chunk layout is version 1.0: material ID, advanced-editor flag, then the compressed
      /// XML of the material. ReadDocumentNXt reads these fields in the same order.
      /// </summary>
      public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
      {
        // EndWrite3dmChunk is called whenever the chunk began, even after an exception, so the
        // archive stays balanced.
        bool rc = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 0);
        if (rc)
        {
          try
          {
            MArXmlWriter writer = new MArXmlWriter();
            // Write with true serialises into the XML writer. A failed Init or Write skips the
            // archive fields, but the chunk is still closed.
            if (writer.Init("") < 1 || Write(writer, true) < 1)
            {
              rc = false;
            }
            else
            {
              int i = 0;
              IntPtr pBuffer = writer.Close(ref i);
              // A negative length from Close is treated as 0 so it is never cast to a huge
              // unsigned value.
              uint rawLength = (uint)(i > 0 ? i : 0);
              rc = ArchiveHelper.WriteUuid(archive, ref m_guid)
                   && ArchiveHelper.WriteBool(archive, m_bUseAdvancedEditor)
                   && ArchiveHelper.WriteCompressedBuffer(archive, rawLength, pBuffer);
            }
            writer.Dispose();
          }
          catch (Exception exp)
          {
            Util.PrintExceptionMessage(exp);
          }
          if (!archive.EndWrite3dmChunk())
            rc = false;
        }
        return rc;
      }

      public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveReader archive, string fileName, FileReadOptions options, bool bOpening)
      {
        try
        {
          int ir, iv;
          bool rc = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out ir, out iv);
          if (rc)
          {
            try
            {
              // Only major version 1 is parsed. Other versions skip the fields and rely on
              // EndRead3dmChunk to move past the chunk.
              if (1 == ir)
              {
                byte[] rgByte = null;
                rc = ArchiveHelper.ReadUuid(archive, ref m_guid)
                     && ArchiveHelper.ReadBool(archive, ref m_bUseAdvancedEditor)
                     && ArchiveHelper.ReadCompressedBuffer(archive, out rgByte);
                // m_bReadXML records whether the XML stream could be restored; the collection
                // only adds materials for which it is true.
                if (rc)
                  m_bReadXML = FromByteArray(rgByte);
              }
            }
            catch
            {
              // A read error is reported without propagating, and EndRead3dmChunk still runs so
              // later chunks can be read.
              RhinoApp.Write(Rhino.UI.Localization.LocalizeString("Error reading Flamingo nXt material\n", 227));
            }
            if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
              rc = false;
          }
          // Materials read in reference-import mode are marked as references and get a localized
          // prefix on their name.
          m_bIsReference = options.ImportReferenceMode;
          if (m_bIsReference)
            Name = Rhino.UI.Localization.LocalizeString("Reference material | ", 228) + Name;
          return rc;
        }
        catch (Exception exp)
        {
          Util.PrintExceptionMessage(exp);
        }
        return false;
      }
    }

    /// <summary>
    /// Resets the material ID used while reading when disposed
    /// </summary>
    private class SaveReadingMaterialId : IDisposable
    {
      private readonly CFlamingoNXtArMaterials _materials;
      public SaveReadingMaterialId(CFlamingoNXtArMaterials materials)
      {
        _materials = materials;
      }
      public void Dispose()
      {
        _materials.m_GuidReadingMat = Guid.Empty;
      }
    }

    /// <summary>
    /// Interface the CArMaterial type
    /// </summary>
    public interface ICArMaterial : IArMaterial
    {
      /// <summary>
      /// The material's ID
      /// </summary>
      Guid ID { get; }
    }

    /// <summary>
    /// The current document this object is associated with
    /// </summary>
    private readonly CFlamingoNXtArDoc m_doc;
    /// <summary>
    /// Locks this object from making changes to the materials
    /// </summary>
    private bool m_bLocked = false;
    protected List<CArMaterial> m_materials = new List<CArMaterial>();

    public CFlamingoNXtArMaterials(CFlamingoNXtArDoc doc)
    {
      m_doc = doc;
      // The material count at the start of an open is recorded so that remapping after a read
      // only visits materials added by that read.
      RhinoDoc.BeginOpenDocument += OnBeginOpenDocument;
    }
    public void Dispose()
    {
      RhinoDoc.BeginOpenDocument -= OnBeginOpenDocument;
      for (int i = 0, c = m_materials.Count; i < c; i++)
        m_materials[i].Dispose();
      m_materials.Clear();
    }

    /// <summary>
    /// Collection chunk version 1.1: a legacy-scan flag, a count, then one chunk per material.
    /// </summary>
    public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
    {
      bool rc = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 1);
      if (rc)
      {
        List<CArMaterial> list_of_materials = new List<CArMaterial>();
        for (int i = 0; i < m_materials.Count; i++)
        {
          // When only selected objects are written, just the materials listed in
          // MaterialsToWrite are kept. Reference materials are never saved.
          if (!m_materials[i].IsReference &&
              (!FlamingoNXtNetPlugIn.WritingSelectedObjects || (FlamingoNXtNetPlugIn.MaterialsToWrite != null && FlamingoNXtNetPlugIn.MaterialsToWrite.ContainsKey(m_materials[i].ID))))
            list_of_materials.Add(m_materials[i]);
        }
        // Writes false for the legacy-scan flag, so a file saved here is not scanned for legacy
        // materials again when opened.
        rc = ArchiveHelper.WriteBool(archive, false) && ArchiveHelper.WriteInt(archive, list_of_materials.Count);
        // Writing stops at the first material that fails.
        for (int i = 0; rc && i < list_of_materials.Count; i++)
          rc = list_of_materials[i].WriteDocumentNXt(doc, archive, options);
        if (!archive.EndWrite3dmChunk())
          rc = false;
      }
      return rc;
    }

    /// <summary>
    /// ContainsRemapData is looked up by reflection because older read options lack it. Its
    /// absence is treated as no remap data.
    /// </summary>
    private static bool ContainsRemapData(FileReadOptions options)
    {
      MethodInfo method = options.GetType().GetMethod("ContainsRemapData");
      return (null != method && (bool)method.Invoke(options, null));
    }

    private void OnBeginOpenDocument(object sender, DocumentOpenEventArgs e)
    {
      m_StartingMaterialIndex = null == e.Document ? -1 : e.Document.Materials.Count;
    }
    private int m_StartingMaterialIndex = -1;

    /// <summary>
    /// This is the uuid that is used to map old material uuids to new uuids when reading objects
    /// with Flamingo nXt materials in them so that the material reader can create new uuid's if
    /// there is already a different material with the same uuid defined in the file
    /// </summary>
    Guid m_GuidReadingMat = Guid.Empty;

    public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveReader archive, string fileName, FileReadOptions options, bool bOpening)
    {
      int ir, iv;
      bool rc = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out ir, out iv);
      if (!rc)
        return false;
      try
      {
        // Defaults to scanning. Version 1.0 files have no flag and are always scanned, while 1.1
        // files store the flag.
        m_bScanForLegacyMaterials = true;
        if (1 == ir)
        {
          if (iv >= 1)
            rc = ArchiveHelper.ReadBool(archive, ref m_bScanForLegacyMaterials);
          int count = 0;
          if (rc)
            rc = ArchiveHelper.ReadInt(archive, ref count);
          bool containsRemap = ContainsRemapData(options);
          // A remap table is needed when the host supplies remap data or when the file is
          // imported or merged instead of opened, since IDs may then clash with existing ones.
          Dictionary<Guid, Guid> remap = (containsRemap || !bOpening) ? new Dictionary<Guid, Guid>() : null;
          for (int i = 0; i < count && rc; i++)
          {
            CArMaterial mat = new CArMaterial();
            rc = mat.ReadDocumentNXt(doc, archive, fileName, options, bOpening);
            // restore material data stream, if any
            if (!rc || !mat.m_bReadXML)
              continue;
            using (new SaveReadingMaterialId(this))
            {
              // AddMaterial takes its ID from m_GuidReadingMat, so the ID read from the file is
              // kept unless it is replaced below.
              m_GuidReadingMat = mat.ID;
              ICArMaterial existing_mat = Material(mat.ID);
              if (existing_mat != null)
              {
                // When reopening the file (a revert for instance) the open material is reused.
                if (string.Compare(existing_mat.Name, mat.Name, StringComparison.InvariantCulture) == 0)
                  continue;
                // The same ID with a different name is a clash. The incoming material gets a
                // fresh ID, and the old-to-new pair is recorded so objects can be rewired.
                m_GuidReadingMat = Guid.NewGuid();
                if (remap != null && !remap.ContainsKey(mat.ID))
                  remap.Add(mat.ID, m_GuidReadingMat);
              }
              else if (remap != null)
              {
                // On import, a material whose name already exists is not added again; its ID is
                // mapped onto the existing material's ID.
                int index = MaterialIndex(mat.Name);
                if (index >= 0 && !remap.ContainsKey(mat.ID))
                {
                  remap.Add(mat.ID, m_materials[index].ID);
                  continue;
                }
              }
              AddMaterial(mat);
            }
          }
          if (remap != null)
            RemapRhinoMaterials(doc, options, remap);
        }
      }
      catch (Exception)
      {
        // Any exception ends the read early; the reading ID is cleared so later AddMaterial
        // calls pick fresh GUIDs.
        m_GuidReadingMat = Guid.Empty;
      }
      // The chunk is always closed once begun, so the archive stays positioned for the next chunk.
      if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
        rc = false;
      return rc;
    }

    /// <summary>
    /// Points the host materials added by this read at the remapped material IDs. Only host
    /// materials added since the open began are visited.
    /// </summary>
    private void RemapRhinoMaterials(CFlamingoNXtArDoc doc, FileReadOptions options, Dictionary<Guid, Guid> remap)
    {
      RhinoDoc rdoc = doc.RhinoDoc;
      if (null == rdoc)
        return;
      // ConvertToFileUuid is found by reflection. Without it no material counts as remapped by
      // the host and only this collection's own remap applies.
      MethodInfo method = options.GetType().GetMethod("ConvertToFileUuid");
      object[] parameters = new object[] { Guid.Empty };
      for (int i = Math.Max(0, m_StartingMaterialIndex); i < rdoc.Materials.Count; i++)
      {
        Material mat = rdoc.Materials[i];
        parameters[0] = mat.Id;
        bool remapped_by_host = (null != method && (bool)method.Invoke(options, parameters));
        Guid id = MaterialGuidFromOnMaterial(mat);
        if (id == Guid.Empty)
          continue;
        if (remap.ContainsKey(id))
        {
          // Remapped materials get their stored user string pointed at the new ID; one not
          // remapped by the host is rebuilt from the remapped Flamingo material too.
          ICArMaterial mm = Material(remap[id]);
          if (!remapped_by_host && mm == null)
            continue;
          mat.SetUserString(MaterialDataUserStringId, remap[id].ToString());
          int iIndex;
          if (!remapped_by_host && Util.FlamingoNXt().IsFlamingoUuid(mat.RenderPlugInId))
            Util.OnMaterialFromArMaterial(ref mat, out iIndex, mm, true);
          mat.CommitChanges();
        }
        else if (remapped_by_host && Util.FlamingoNXt().IsFlamingoUuid(mat.RenderPlugInId))
        {
          // Only a Flamingo material is rebuilt from the material with its current ID.
          int iIndex;
          Util.OnMaterialFromArMaterial(ref mat, out iIndex, Material(id), true);
          mat.CommitChanges();
        }
      }
    }

    /// <summary>
    /// Returns a material name starting with sPrefix that is not yet used, such as "New
    /// Material", "New Material 00", "New Material 01".
    /// </summary>
    public string NewMaterialName(string sPrefix)
    {
      if (string.IsNullOrEmpty(sPrefix))
        sPrefix = Rhino.UI.Localization.LocalizeString("New Material", 229);
      string sResult = sPrefix;
      int i = 0;
      while (MaterialIndex(sResult) >= 0)
        sResult = string.Format(Rhino.UI.Localization.LocalizeString("{0} {1:d2}", 230), sPrefix, i++);
      return sResult;
    }

    /// <summary>
    /// Call this when starting an AddMaterial chain where you want the .NewMaterialIndex property
    /// to be valid for materials that have been added
    /// </summary>
    public void ClearNewMaterialIndex()
    {
      for (int i = 0; i < m_materials.Count; i++)
        m_materials[i].NewMaterialIndex = -1;
    }

    /// <summary>
    /// Adds a material; a null one is made with a generated name. The ID is the one being read
    /// from a file, or a new one. Returns null on failure.
    /// </summary>
    public ICArMaterial AddMaterial(CArMaterial mat)
    {
      if (m_bLocked)
        return null;
      // The lock stops re-entrant changes while a material is added.
      m_bLocked = true;
      if (mat == null)
      {
        mat = new CArMaterial();
        mat.Name = NewMaterialName(null);
      }
      if (string.IsNullOrEmpty(mat.Name))
        mat.Name = NewMaterialName(null);
      else if (MaterialIndex(mat.Name) >= 0)
        mat.Name = NewMaterialName(mat.Name);
      mat.m_guid = m_GuidReadingMat;
      if (Guid.Empty == mat.m_guid)
        mat.m_guid = Guid.NewGuid();
      // The optional audit only reports a duplicate ID and still adds the material.
      if (Util.AppSettings.AuditMaterialTableOnAddMaterial)
      {
        ICArMaterial mat2 = Material(mat.ID);
        if (mat2 != null)
          RhinoApp.WriteLine(string.Format(Rhino.UI.Localization.LocalizeString("Attempting to add material \"{0}\" with ID of {1}, the ID is currently in use by material \"{2}\"\nPlease contact tech@teltera.com and let us know", 739), mat.Name, mat.ID, mat2.Name));
      }
      m_materials.Add(mat);
      if (m_doc != null)
        m_doc.SetRhinoDocModifiedFlag(true);
      m_bLocked = false;
      return mat;
    }

    /// <summary>
    /// The number of materials in this document
    /// </summary>
    public int Count
    {
      get { return m_materials.Count; }
    }

    /// <summary>
    /// Returns the material with the given ID, or null
    /// </summary>
    public ICArMaterial Material(Guid id)
    {
      if (id != Guid.Empty)
      {
        for (int i = 0; i < m_materials.Count; i++)
        {
          if (m_materials[i].ID == id)
            return m_materials[i];
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the index of the material with the given name, compared without case, or -1
    /// </summary>
    public int MaterialIndex(string s)
    {
      if (string.IsNullOrEmpty(s))
        return -1;
      for (int i = 0; i < Count; i++)
      {
        if (string.Compare(s, m_materials[i].Name, true) == 0)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Returns the given ICArMaterial or null if the index is out of bounds
    /// </summary>
    public ICArMaterial Material(int iIndex)
    {
      if (iIndex >= 0 && iIndex < Count)
        return m_materials[iIndex];
      return null;
    }

    /// <summary>
    /// Key of the user string on a host material that stores the linked Flamingo material's ID.
    /// Changing it breaks the link in files already saved.
    /// </summary>
    public static string MaterialDataUserStringId
    {
      get { return "FlamingoNXtMaterialID_25681E97-674F-4dc5-9D6B-38015458778B"; }
    }

    /// <summary>
    /// Get the Flamingo material's ID from a host material of this plug-in: the ID user string
    /// first, else the material with the host material's name.
    /// </summary>
    public Guid MaterialGuidFromOnMaterial(Material onmat)
    {
      if (null == onmat || Util.FlamingoNXt().FlamingoNxtId != onmat.RenderPlugInId)
        return Guid.Empty;
      try
      {
        // A string that is not a valid GUID throws, is printed, and the name lookup is used.
        string sId = onmat.GetUserString(MaterialDataUserStringId);
        if (!string.IsNullOrEmpty(sId))
          return new Guid(sId);
      }
      catch (Exception exp)
      {
        Util.PrintExceptionMessage(exp, Rhino.UI.Localization.LocalizeString("Flamingo material MaterialFromOnMaterial general exception", 234));
      }
      ICArMaterial mat = Material(MaterialIndex(onmat.Name));
      return mat == null ? Guid.Empty : mat.ID;
    }

    /// <summary>
    /// Get the Flamingo material from the Flamingo nXt material
    /// </summary>
    public ICArMaterial MaterialFromOnMaterial(Material onmat)
    {
      return Material(MaterialGuidFromOnMaterial(onmat));
    }

    private bool m_bScanForLegacyMaterials = true;

    /// <summary>
    /// Adds a material of an older Flamingo plug-in, converted, if no material of that name
    /// exists yet.
    /// </summary>
    public ICArMaterial AddLegacyMaterialCheck(Material ion_mat)
    {
      ICArMaterial ret = null;
      // Only named materials from older Flamingo plug-ins are converted; materials already owned
      // by this plug-in are skipped.
      if (Util.FlamingoNXt().IsFlamingoUuid(ion_mat.RenderPlugInId) &&
          Util.FlamingoNXt().FlamingoNxtId != ion_mat.RenderPlugInId &&
          !string.IsNullOrEmpty(ion_mat.Name) &&
          Util.Toolkit() != null)
      {
        bool bReleaseAfterUse;
        MArMaterial mat1 = Util.ConvertOldMaterial(ion_mat, this, out bReleaseAfterUse);
        if (mat1 != null && MaterialIndex(mat1.Name) < 0)
          ret = AddMaterial(new CArMaterial(mat1));
        // Only releases mat1 when ConvertOldMaterial says the caller owns it.
        if (null != mat1 && bReleaseAfterUse)
          mat1.Dispose();
      }
      return ret;
    }

    /// <summary>
    /// Scans all of the host's materials for Flamingo materials that are not in this table and
    /// adds them. Returns the number of materials added.
    /// </summary>
    public int ScanForLegacyMaterials()
    {
      int r = 0;
      if (m_bScanForLegacyMaterials)
      {
        // The flag is cleared before the scan, so the scan runs at most once until a document
        // read sets the flag again.
        m_bScanForLegacyMaterials = false;
        RhinoDoc doc = RhinoDoc.ActiveDoc;
        for (int i = 0; null != doc && i < doc.Materials.Count; i++)
        {
          Material mat = doc.Materials[i];
          if (mat != null && !mat.IsDeleted && AddLegacyMaterialCheck(mat) != null)
            r++;
        }
      }
      return r;
    }
  }
}
