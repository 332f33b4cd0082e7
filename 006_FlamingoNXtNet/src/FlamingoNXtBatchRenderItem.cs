/*
 * Describes one batch entry. It names a view, either by viewport id or as a named view by name,
 * and holds an output path, a pass count, resolution settings and an on flag. The output kind
 * follows from the path's extension: ".nXtImage" means a native file written through
 * WriteNativeFile, and any other extension yields a farm PNG base name. Items are saved as version
 * 1.1 chunks, and the reader also accepts 1.0 chunks, which lack the on flag. The farm PNG and
 * native file fields are still copied and serialized, but their setters do nothing and their
 * getters derive from RenderBitmapFile. IsReference is set only by ReadDocumentNXt, from the
 * import mode.
 */
namespace FlamingoNXtNet
{
   #region Using directives

   using System;
   using MIROZO.OpenNURBS;
   using MIROZO.Rhino;
   using TallaVel;

   #endregion

   //===========================================================================================
   //
   //  FlamingoNXtBatchRenderItem
   //
   //===========================================================================================

   public class FlamingoNXtBatchRenderItem
   {
         #region Constructors

      /// <summary>
      /// Leaves the resolution settings null until CopyFrom assigns them on this instance;
      /// ReadDocumentNXt builds items through the public constructor instead.
      /// </summary>
      internal FlamingoNXtBatchRenderItem()
      {
      }

      /// <summary>
      /// Copies view info as well; the new item's reference flag stays false.
      /// </summary>
      public FlamingoNXtBatchRenderItem(FlamingoNXtBatchRenderItem src)
      {
         if (src == null) throw new ArgumentNullException("src");
         CopyFrom(src, true);
      }

      /// <summary>
      /// With bIncludeViewInfo false the target keeps its own view id, name and named-view flag and
      /// takes only the output settings. The reference flag is never copied.
      /// </summary>
      public void CopyFrom(FlamingoNXtBatchRenderItem src, bool bIncludeViewInfo)
      {
         if (bIncludeViewInfo)
         {
            m_Guid = src.m_Guid;
            m_sViewName = src.m_sViewName;
            m_bNamedView = src.m_bNamedView;
         }
         
         // The obsolete fields are copied too, so SameAs and WriteDocumentNXt see the same values
         // on the copy.
         m_sFarmPngFile = src.m_sFarmPngFile;
         m_bFarmPngAlpha = src.m_bFarmPngAlpha;
         m_sRenderBitmap = src.m_sRenderBitmap;
         m_bRenderBitmapAlpha = src.m_bRenderBitmapAlpha;
         m_sRenderNative = src.m_sRenderNative;
         m_iPasses = src.m_iPasses;
         m_bUseDocumentRenderSize = src.m_bUseDocumentRenderSize;
         m_bOn = src.m_bOn;

         // A new settings object built from the source's, so the two items don't hold the same
         // instance.
         m_RenderResolutionSettings = new FlamingoNXtRenderResolutionSettings(src.RenderResolutionSettings);
      }

      /// <summary>
      /// Compares field by field, with ordinal, case-sensitive string comparison, including the
      /// obsolete fields and the reference flag. A copy of a reference item therefore isn't SameAs
      /// its source.
      /// </summary>
      public bool SameAs(FlamingoNXtBatchRenderItem other)
      {
         return null != other &&
                m_Guid == other.m_Guid &&
                m_sViewName.Equals(other.m_sViewName, StringComparison.Ordinal) &&
                m_bNamedView == other.m_bNamedView &&
                m_sFarmPngFile.Equals(other.m_sFarmPngFile, StringComparison.Ordinal) &&
                m_bFarmPngAlpha == other.m_bFarmPngAlpha &&
                m_sRenderBitmap.Equals(other.m_sRenderBitmap, StringComparison.Ordinal) &&
                m_bRenderBitmapAlpha == other.m_bRenderBitmapAlpha &&
                m_sRenderNative.Equals(other.m_sRenderNative, StringComparison.Ordinal) &&
                m_iPasses == other.m_iPasses &&
                m_bUseDocumentRenderSize == other.m_bUseDocumentRenderSize &&
                m_bIsReference == other.m_bIsReference &&
                m_bOn == other.m_bOn &&
                m_RenderResolutionSettings.SameAs(other.m_RenderResolutionSettings);
      }

      public FlamingoNXtBatchRenderItem(System.Guid id, string sName, bool bNamedView)
      {
         Construct(id, sName, bNamedView);
      }

      public FlamingoNXtBatchRenderItem(IOn3dmView v, bool bNamedView)
      {
         Construct(v.m_vp.ViewportId(), v.m_name, bNamedView);
      }

      private void Construct(System.Guid id, string sName, bool bNamedView)
      {
         m_Guid = id;
         m_sViewName = sName;
         m_bNamedView = bNamedView;

         // The settings come from Util.ActiveDoc(), not from any document passed by a caller.
         m_RenderResolutionSettings = new FlamingoNXtRenderResolutionSettings(Util.ActiveDoc(), false, true);
      }

        #endregion

      #region Render

      /// <summary>
      /// A named view is taken from the document properties by name, and any other view is looked
      /// up among the application's open views by id. Returns a new On3dmView, or null when doc is
      /// null or nothing is found.
      /// </summary>
      public On3dmView GetView(MRhinoDoc doc)
      {
         On3dmView rc = null;
         if (null != doc)
         {
            if (NamedView)
            {
               MRhinoDocProperties docprop = doc.Properties();
               if (null != docprop)
               {
                  IOn3dmView v = docprop.NamedView(ViewName);
                  if (null != v) rc = new On3dmView(v);
               }
            }
            else
            {
               MRhinoView v = RhUtil.RhinoApp().LookupView(ViewID);
               if (null != v) rc = new On3dmView(v.MainViewport().m_v);
            }
         }

         return rc;
      }
      #endregion

      public string ViewName
      {
         get { return m_sViewName; }
      }

      public string ViewDisplayName
      {
         get
         {
            return ((this.NamedView)?UI.Localization.LocalizeString("Named view: ", 890):"") + this.ViewName;
         }
      }

      public System.Guid ViewID
      {
         get { return m_Guid; }
      }

      public bool NamedView
      {
         get { return m_bNamedView; }
      }

      public int Passes
      {
         get { return m_iPasses; }
         // Clamps to at least 1, so 0 or -5 becomes 1; ReadDocumentNXt sets the field directly,
         // without this clamp.
         set { m_iPasses = Math.Max(1, value); }
      }

      public bool UseDocumentRenderSize
      {
         get { return m_bUseDocumentRenderSize; }
         set { m_bUseDocumentRenderSize = value; }
      }

      public FlamingoNXtRenderResolutionSettings RenderResolutionSettings
      {
         get { return m_RenderResolutionSettings; }
      }

      public string RenderBitmapFile
      {
         get { return m_sRenderBitmap; }
         set { m_sRenderBitmap = value; }
      }

      public bool RenderBitmapFileAlpha
      {
         get { return m_bRenderBitmapAlpha; }
         set { m_bRenderBitmapAlpha = value; }
      }

      public string FarmPngFile
      {
         get
         {
            // For "C:\out\front.png" this gives "front", and for "front.nXtImage" an empty string.
            return !string.IsNullOrEmpty(RenderBitmapFile) &&
                   !RenderBitmapIsNativeFile
                      ? System.IO.Path.GetFileNameWithoutExtension(RenderBitmapFile)
                      : string.Empty;
         }
         set { } // For backwards compatibility only.
      }

      public bool FarmPngFileAlpha
      {
         get { return RenderBitmapFileAlpha; }
         set { } // For backwards compatibility only.
      }

      public bool RenderBitmapIsNativeFile
      {
         // The comparison ignores case, so "shot.NXTIMAGE" counts as native, while
         // "shot.nXtImage.png" does not, since its extension is ".png".
         get { return !string.IsNullOrEmpty(RenderBitmapFile) && 0 == string.Compare(".nXtImage", System.IO.Path.GetExtension(RenderBitmapFile), true); }
      }

      public string RenderNativeFile
      {
         get { return RenderBitmapIsNativeFile ? RenderBitmapFile : string.Empty; }
         set { } // For backwards compatibility only.
      }

      public bool ValidToRenderAndSave
      {
         get { return On && !string.IsNullOrEmpty(RenderBitmapFile); }
      }

      /// <summary>
      /// True only for a native path, a non-null view and a positive result from the view's writer;
      /// any exception gives false.
      /// </summary>
      public bool WriteNativeFile(CFlamingoNXtArView view)
      {
         bool rc = false;
         try
         {
            if (RenderBitmapIsNativeFile && null != view)
            {
               rc = view.WriteNativeFile(RenderBitmapFile) > 0;
            }
         }
         catch
         { }
         return rc;
      }

      #region Private data members
      /// <summary>
      /// GetView uses the id only when m_bNamedView is false, and the name otherwise.
      /// </summary>
      private Guid    m_Guid     = Guid.Empty;
      private string  m_sViewName = string.Empty;
      private bool    m_bNamedView = false;
      private string  m_sFarmPngFile = string.Empty; // obsolete
      private bool    m_bFarmPngAlpha = true;        // obsolete
      private string  m_sRenderBitmap = string.Empty;
      private bool    m_bRenderBitmapAlpha = true;
      private string  m_sRenderNative = string.Empty; // obsolete
      /// <summary>
      /// Ten passes unless set otherwise, matching the default in ReadDocumentNXt.
      /// </summary>
      private int     m_iPasses = 10;
      private bool    m_bUseDocumentRenderSize = true;
      private FlamingoNXtRenderResolutionSettings m_RenderResolutionSettings;
      private bool    m_bOn = true;
      private bool    m_bIsReference = false;
      #endregion

      public bool On
      {
         get { return m_bOn; }
         set { m_bOn = value; }
      }

      public bool IsReference
      {
         get { return m_bIsReference; }
      }

       #region Document Serialization
      public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
      {
         // Version 1.1: the minor version 1 tells the reader that the on flag follows the
         // resolution settings. The write order must match the read order field for field.
         bool rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 1);
         if (rc)
         {
            // The && chain stops at the first failed write, and the chunk is still ended below.
            rc = archive.WriteUuid(ref m_Guid) &&
                 archive.WriteString(m_sViewName) &&
                 archive.WriteBool(m_bNamedView) &&
                 archive.WriteString(m_sFarmPngFile) &&       // obsolete member
                 archive.WriteBool(m_bFarmPngAlpha) &&        // obsolete member
                 archive.WriteString(m_sRenderBitmap) &&
                 archive.WriteBool(m_bRenderBitmapAlpha) &&
                 archive.WriteString(m_sRenderNative) &&      // obsolete member
                 archive.WriteInt(m_iPasses) &&
                 archive.WriteBool(m_bUseDocumentRenderSize) &&
                 m_RenderResolutionSettings.WriteDocumentNXt(doc, archive, options) &&
                 archive.WriteBool(m_bOn);

            if (!archive.EndWrite3dmChunk())
               rc = false;
         }
         return rc;
      }

      /// <summary>
      /// Returns null unless the chunk's major version is 1 and every field reads.
      /// </summary>
      public static FlamingoNXtBatchRenderItem ReadDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options, bool bOpening)
      {
         FlamingoNXtBatchRenderItem   rc = null;
         try
         {
            Int32 tcode = 0;
            Int32 sub_version = 0;
            // The variable named tcode receives the chunk's major version.
            bool bRead = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref tcode, ref sub_version);
            if (bRead)
            {
               try
               {
                  if (1 == tcode)
                  {
                     Guid id = Guid.Empty;
                     string sViewName = string.Empty;
                     bool bNamedView = false;
                     string sFarmPngFile = string.Empty; // obsolete member
                     bool bFarmPngAlpha = true;          // obsolete member
                     string sRenderBitmap = string.Empty;
                     bool bRenderBitmapAlpha = true;
                     string sRenderNative = string.Empty; // obsolete member
                     int iPasses = 10;
                     bool bUseDocRenderSize = true;
                     // Built from the document's defaults and then filled in by its own reader.
                     FlamingoNXtRenderResolutionSettings resomSett = new FlamingoNXtRenderResolutionSettings(doc, false, true);
                     bool bOn = true;

                     bRead = archive.ReadUuid(ref id) &&
                             archive.ReadString(ref sViewName) &&
                             archive.ReadBool(ref bNamedView) &&
                             archive.ReadString(ref sFarmPngFile) &&
                             archive.ReadBool(ref bFarmPngAlpha) &&
                             archive.ReadString(ref sRenderBitmap) &&
                             archive.ReadBool(ref bRenderBitmapAlpha) &&
                             archive.ReadString(ref sRenderNative) &&
                             archive.ReadInt(ref iPasses) &&
                             archive.ReadBool(ref bUseDocRenderSize) &&
                             resomSett.ReadDocumentNXt(doc, archive, options, bOpening);

                     // A minor version 0 chunk has no on flag, so such items load switched on.
                     if (bRead && sub_version >= 1)
                        bRead = archive.ReadBool(ref bOn);
                     else
                        bOn = true;

                     if (bRead)
                     {
                        // The constructor builds settings from Util.ActiveDoc(); they are then
                        // overwritten through CopyFrom with the values read here.
                        rc = new FlamingoNXtBatchRenderItem(id, sViewName, bNamedView);
                        if (null != rc)
                        {
                           rc.m_sFarmPngFile = sFarmPngFile;
                           rc.m_bFarmPngAlpha = bFarmPngAlpha;
                           rc.m_sRenderBitmap = sRenderBitmap;
                           rc.m_bRenderBitmapAlpha = bRenderBitmapAlpha;
                           rc.m_sRenderNative = sRenderNative;
                           rc.m_iPasses = iPasses;
                           rc.m_bUseDocumentRenderSize = bUseDocRenderSize;
                           // Items imported by reference get the flag, so the list's writer leaves
                           // them out of the document.
                           rc.m_bIsReference = options.Mode(IRhinoFileReadOptions.ModeFlag.ImportReferenceMode);
                           rc.m_RenderResolutionSettings.CopyFrom(resomSett);
                           rc.m_bOn = bOn;
                        }
                     }
                  }
               }
               catch (System.Exception)
               {
                  // An exception inside the chunk is reported here, and the chunk is still ended
                  // below.
                  RhUtil.RhinoApp().Print(UI.Localization.LocalizeString("Error reading Flamingo nXt batch render item\n", 903));
               }
               if (!archive.EndRead3dmChunk())
                  bRead = false;
            }
         }
         catch (System.Exception e)
         {
            Util.PrintExceptionMessage(e);
         }

         return rc;
      }
      #endregion
   };

   public class FlamingoNxtBatchRenderItemForm : System.Windows.Forms.Form
   {
       public FlamingoNxtBatchRenderItemForm()
       { }
   };
}
