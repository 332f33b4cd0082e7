/*
 * One entry in a batch render list: which view to render (by id and name, possibly a named view),
 * how many passes, at what size, into which output file, and whether the entry is on. CopyFrom and
 * the copy constructor duplicate settings, SameAs compares them field by field, and
 * WriteDocumentNXt and ReadDocumentNXt store them in an anonymous archive chunk of version 1.1.
 * The output file's extension picks the output kind: ".nXtImage" means a native file written
 * through the view, and any other name yields a farm PNG base name. Items read during a reference
 * import are flagged IsReference.
 */
using System;

using System.IO;

using Rhino;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects.Tables;
using Rhino.Render;

using TallaVel;

namespace FlamingoNXtNet
{
	public class FlamingoNXtBatchRenderItem
	{
    Guid m_guid = Guid.Empty;
    string m_view_name = String.Empty;
    string m_farm_png_file = String.Empty;
    bool m_farm_png_alpha = true;
    string m_render_native = String.Empty;
    /// <summary>
    /// The Passes setter clamps to at least 1, but the reader assigns this field directly, so a
    /// stored value below 1 is kept.
    /// </summary>
    int m_passes = 10;
    bool m_use_document_render_size = true;
    bool m_on = true;


		/// <summary>
		/// Unlike the other constructors, this one does not call Construct, so
		/// RenderResolutionSettings stays unset.
		/// </summary>
		internal FlamingoNXtBatchRenderItem()
    {
      IsReference = false;
      RenderBitmapFileAlpha = true;
      RenderBitmapFile = string.Empty;
		}
    /// <summary>
    /// The defaults are set first, then a null src throws ArgumentNullException; the view identity
    /// is copied as well.
    /// </summary>
    public FlamingoNXtBatchRenderItem(FlamingoNXtBatchRenderItem src)
    {
      IsReference = false;
      RenderBitmapFileAlpha = true;
      RenderBitmapFile = string.Empty;

      if(src==null)
        throw new ArgumentNullException("src");
      CopyFrom(src, true);
    }
    /// <summary>
    /// With bIncludeViewInfo false, the item keeps its own view id, name and NamedView and takes
    /// only the output settings. RenderResolutionSettings becomes a new instance built from the
    /// source's, not the same object.
    /// </summary>
    public void CopyFrom(FlamingoNXtBatchRenderItem src, bool bIncludeViewInfo)
    {
      if (bIncludeViewInfo)
      {
        m_guid = src.m_guid;
        m_view_name = src.m_view_name;
        NamedView = src.NamedView;
      }
      m_farm_png_file = src.m_farm_png_file;
      m_farm_png_alpha = src.m_farm_png_alpha;
      RenderBitmapFile = src.RenderBitmapFile;
      RenderBitmapFileAlpha = src.RenderBitmapFileAlpha;
      m_render_native = src.m_render_native;
      m_passes = src.m_passes;
      m_use_document_render_size = src.m_use_document_render_size;
      m_on = src.m_on;
      RenderResolutionSettings = new FlamingoNXtRenderResolutionSettings(src.RenderResolutionSettings);
    }
    /// <summary>
    /// Strings are compared ordinally and case-sensitively, so paths that differ only in letter
    /// case count as different; a null other gives false.
    /// </summary>
    public bool SameAs(FlamingoNXtBatchRenderItem other)
    {
    // IsReference is compared but is not copied by CopyFrom, so a copy whose source is a
    // reference is not SameAs its source.
    return other != null &&
       m_guid == other.m_guid &&
       m_view_name.Equals(other.m_view_name, StringComparison.Ordinal) &&
      NamedView == other.NamedView &&
     m_farm_png_file.Equals(other.m_farm_png_file, StringComparison.Ordinal) &&
      m_farm_png_alpha == other.m_farm_png_alpha &&
      RenderBitmapFile.Equals(other.RenderBitmapFile, StringComparison.Ordinal) &&
      RenderBitmapFileAlpha == other.RenderBitmapFileAlpha &&
      m_render_native.Equals(other.m_render_native, StringComparison.Ordinal) &&
      m_passes == other.m_passes &&
      m_use_document_render_size == other.m_use_document_render_size &&
      IsReference == other.IsReference &&
      m_on == other.m_on &&
      (RenderResolutionSettings.SameAs(other.RenderResolutionSettings))
      ;
    }
    public FlamingoNXtBatchRenderItem(Guid id, string sName, bool bNamedView)
    {
      IsReference = false;
      RenderBitmapFileAlpha = true;
      RenderBitmapFile = string.Empty;
      Construct(id, sName, bNamedView);
    }
    public FlamingoNXtBatchRenderItem(RhinoViewport v, bool bNamedView)
    {
      IsReference = false;
      RenderBitmapFileAlpha = true;
      RenderBitmapFile = string.Empty;
      Construct(v.Id, v.Name, bNamedView); 
    }
    void Construct(Guid id, string sName, bool bNamedView)
    {
      m_guid = id;
      m_view_name = sName;
      NamedView = bNamedView;
      // New items get resolution settings built from the active document.
      RenderResolutionSettings = new FlamingoNXtRenderResolutionSettings(Util.ActiveDoc(), false, true);
    }
    public string ViewName { get { return m_view_name; } }
    public string ViewDisplayName
    {
      get
      {
        // For example, a named view "Front" shows as "Named view: Front", with the prefix
        // localized.
        return (NamedView ? Rhino.UI.Localization.LocalizeString("Named view: ", 890) : "") + ViewName;

      }
    }

    public Guid ViewId { get { return m_guid; } }
    public bool NamedView { get; private set; }

    public int Passes
    {
      get { return m_passes; }
      // For example, setting 0 or -3 stores 1.
      set { m_passes = Math.Max(1, value); }
    }
    public bool UseDocumentRenderSize
    {
      get { return m_use_document_render_size; }
      set { m_use_document_render_size = value; }
    }
    public FlamingoNXtRenderResolutionSettings RenderResolutionSettings { get; private set; }
    public string RenderBitmapFile { get; set; }
    public bool RenderBitmapFileAlpha { get; set; }

    public string FarmPngFile
    {
      get
      {
        // Derived from RenderBitmapFile, not from m_farm_png_file, which is only copied, compared
        // and stored. For example, "C:\out\shot.png" gives "shot", and "shot.nXtImage" gives an
        // empty string.
        return !string.IsNullOrEmpty(RenderBitmapFile)&& (!RenderBitmapIsNativeFile)? Path.GetFileNameWithoutExtension(RenderBitmapFile) : string.Empty;
      }
    }
    public bool FarmPngFileAlpha { get { return RenderBitmapFileAlpha; } }
    public bool RenderBitmapIsNativeFile 
    { get 
      { 
        // The extension test ignores case, so ".NXTIMAGE" also counts as native.
        return !string.IsNullOrEmpty(RenderBitmapFile) && string.Compare(".nXtImage", Path.GetExtension(RenderBitmapFile), StringComparison.OrdinalIgnoreCase) == 0; 
      } 
    }
    public string RenderNativeFile
    {
      get
      {
        return RenderBitmapIsNativeFile ? RenderBitmapFile : string.Empty;
      }
    }
    public bool ValidToRenderAndSave
    {
      get
      {
        // Only On and a non-empty file name are checked; the output kind does not matter here.
        return On && !string.IsNullOrEmpty(RenderBitmapFile);
      }
    }
    /// <summary>
    /// Returns true only when the file is native, a view is given and the view's WriteNativeFile
    /// returns a positive value; exceptions are logged and give false.
    /// </summary>
    public bool WriteNativeFile(CFlamingoNXtArView view)
    {
      bool bRet = false;
      try
      {
        if (RenderBitmapIsNativeFile&&view!=null)
        {
          bRet = view.WriteNativeFile(RenderBitmapFile)>0;
            
        }
      }
      catch (Exception doh)
      {
        Util.DebugWriteException(doh);
      }
      return bRet;
    }

    public bool On { get { return m_on; } set { m_on = value; } }
    public bool IsReference { get; private set; }
    public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, Rhino.FileIO.BinaryArchiveWriter archive, Rhino.FileIO.FileWriteOptions options)
    {
      // Version 1.1: minor version 1 adds the trailing On flag. The field order here must match
      // ReadDocumentNXt exactly.
      if (!archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 1))
        return false;

      // The && chain stops at the first failed write, yet the chunk is still ended below, and a
      // failed end also makes the result false.
      bool bRet = ArchiveHelper.WriteUuid(archive, ref m_guid) &&
      ArchiveHelper.WriteString(archive, m_view_name) &&
       ArchiveHelper.WriteBool(archive, NamedView) &&
        ArchiveHelper.WriteString(archive, m_farm_png_file) &&
       ArchiveHelper.WriteBool(archive, m_farm_png_alpha) &&

       ArchiveHelper.WriteString(archive, RenderBitmapFile) &&
       ArchiveHelper.WriteBool(archive, RenderBitmapFileAlpha) &&

       ArchiveHelper.WriteString(archive, m_render_native) &&
       ArchiveHelper.WriteInt(archive, m_passes) &&
       ArchiveHelper.WriteBool(archive, m_use_document_render_size) &&
       RenderResolutionSettings.WriteDocumentNXt(doc, archive, options) &&
       ArchiveHelper.WriteBool(archive, m_on)
      ;
      if (!archive.EndWrite3dmChunk())
        bRet = false;
      return bRet;
    }
    /// <summary>
    /// Returns null if the chunk cannot be opened, its major version is not 1, any field fails to
    /// read, or an exception occurs.
    /// </summary>
    public static FlamingoNXtBatchRenderItem ReadDocumentNXt(CFlamingoNXtArDoc doc, Rhino.FileIO.BinaryArchiveReader archive, Rhino.FileIO.FileReadOptions options, bool bOpening)
    {
      FlamingoNXtBatchRenderItem rc = null;
      try
      {
        int iMajor;
        int iMinor;
        if (!archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out iMajor, out iMinor))
          return null;
        if (1 == iMajor)
        {
          Guid g = Guid.Empty;
          string sViewName = string.Empty;
          bool bNamedView = false;

          string sPngFile = string.Empty;
          bool bPngAlpha = true;

          string sRenderBitmapFile = string.Empty;
          bool bRenderBitmapFileAlpha = true;

          string sRenderNative = string.Empty;
          int iPasses = 10;
          bool bUseDocumentRenderSize = true;
          FlamingoNXtRenderResolutionSettings rs = new FlamingoNXtRenderResolutionSettings(doc,false, true);

          bool bRet = ArchiveHelper.ReadUuid(archive, ref g) &&
            ArchiveHelper.ReadString(archive, ref sViewName) &&
            ArchiveHelper.ReadBool(archive, ref bNamedView) &&
            ArchiveHelper.ReadString(archive, ref sPngFile) &&
            ArchiveHelper.ReadBool(archive, ref bPngAlpha) &&
            ArchiveHelper.ReadString(archive, ref sRenderBitmapFile) &&
            ArchiveHelper.ReadBool(archive, ref bRenderBitmapFileAlpha) &&
            ArchiveHelper.ReadString(archive, ref sRenderNative) &&
            ArchiveHelper.ReadInt(archive, ref iPasses) &&
            ArchiveHelper.ReadBool(archive, ref bUseDocumentRenderSize) &&
            rs.ReadDocumentNXt(doc, archive, options, bOpening);
          bool bOnThis = true;
          // Chunks of version 1.0 have no On flag, so items read from them stay on.
          if (bRet && iMinor >= 1)
          {
            bRet = ArchiveHelper.ReadBool(archive, ref bOnThis);
          }
          if (bRet)
          {
            // The initializer sets fields directly and so bypasses the Passes clamp. The
            // constructor creates resolution settings from the active document, and these are then
            // overwritten from rs. IsReference follows options.ImportReferenceMode.
            rc = new FlamingoNXtBatchRenderItem(g, sViewName, bNamedView)
            {
              m_farm_png_file = sPngFile,
              m_farm_png_alpha = bPngAlpha,

               RenderBitmapFile=sRenderBitmapFile,
               RenderBitmapFileAlpha=bRenderBitmapFileAlpha,

              m_render_native = sRenderNative,
              m_passes = iPasses,
              m_use_document_render_size = bUseDocumentRenderSize,
              IsReference=options.ImportReferenceMode
       	};
            rc.RenderResolutionSettings.CopyFrom(rs);
            rc.m_on = bOnThis;
          }
        }
        // The chunk is ended even for an unknown major version or a failed read, but not after an
        // exception.
        archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg);
      }
      catch(Exception uwantsomethingdotried)
      {
        Util.PrintExceptionMessage(uwantsomethingdotried);
      }
      return rc;
    }
  }
}
