/*
 * Holds the renderer's per-document scene state on top of MArDoc: light and clipping-plane object
 * ids, material, batch, post-effect and automation helpers, tone and camera settings, and the
 * choice of view to render. Most setters compare the new value with the stored one. On a change
 * they mark the active Rhino document modified and raise CFlamingoNXtSceneModified flags so that
 * materials, lights or render meshes get rebuilt. WriteDocumentNXt and ReadDocumentNXt save and
 * restore this state as nested anonymous 3dm chunks in one fixed order, handing some sub-chunks to
 * the materials, batch render, post-process table and automate objects. Prep runs the base
 * preparation once, until RemoveAllGeometry rearms it, and the render-constraint values are static
 * on CFlamingoNXtArView, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using TallaVel;

using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.FileIO;

using static FlamingoNXtNet.PostProcess;

namespace FlamingoNXtNet
{
  /// <summary>
  /// flamingoNXtArDoc provides an interface for storing/restoring data in a Rhino document.
  /// </summary>
  public class CFlamingoNXtArDoc : MArDoc
  {
    /// <summary>
    /// Sets defaults in a fixed order: sun, sky and glow channels, then the helpers that take this
    /// document, then the static render constraints, with the Studio lighting preset applied last.
    /// The preset raises light flags through ModifiedFlags, so m_scene_modified_flags must already
    /// exist when SetLightingPreset runs.
    /// </summary>
    internal CFlamingoNXtArDoc() : base()
    {
      this.AddRhinoObjectMeshCalled = false;
      // The static OnEngineChangedHook delegate is shared by all documents; OnEngineChanged
      // recovers the document from the sender.
      EngineChanged += (OnEngineChangedHook);
      if (this.Sun != null)
      {
        // The sun defaults to lighting channel 0, the same channel as the sky, while glow uses
        // channel 1.
        this.Sun.Channel = 0;
        this.Sun.Init();
      }
      this.SkyChannel = 0;
      this.GlowChannel = 1;
      m_batch_render = new FlamingoNXtBatchRender(this);
      m_render_resolution_settings = new FlamingoNXtRenderResolutionSettings(this, true, false);

      // Initialize static values
      CFlamingoNXtArView.RenderConstraint = 0;
      // These constraint values are static, so creating any document also resets them for every
      // other open document.
      CFlamingoNXtArView.RenderConstraintTime = 0;
      CFlamingoNXtArView.RenderConstraintPasses = 0;
      CFlamingoNXtArView.RenderWindowConstraint = 0;
      CFlamingoNXtArView.RenderWindowConstraintTime = 0;
      CFlamingoNXtArView.RenderWindowConstraintPasses = 0;

      m_materials = new CFlamingoNXtArMaterials(this);
      SetBgHdrSaturation(0F, 3);

      m_scene_modified_flags = new CFlamingoNXtSceneModified();

      // Zero out stuff for now
      m_view_to_render = null;
      // Stays false until ReadDocumentNXt starts reading a document chunk, so callers can tell a
      // fresh scene from one loaded from a file.
      DocumentDataWasReadFrom3DmFile = false;
      MaterialWithNameAddLibWasAdded = false;
      m_use_materials = true;
      m_use_object_colors = false;
      m_perspective_projection_type = PerspectiveProjection.UseDefaultProjection;
      this.FaceCount = 0;

      this.NoTransparentAlpha = false;

      // Add this scene data to the AR scene
      this.HdrFilename = "rnl_probe.hdr";
      // HdrIntensity is overwritten again by SetLightingPreset below, which picks 20 or 1
      // depending on the sky type.
      this.HdrIntensity = 1.0F;
      this.SetLightingPreset(MArDoc.kPresets.kPresetStudio);
    }

    /// <summary>
    /// Reloads the toolkit's internal images first, outside the try block, then notifies watchers.
    /// Owned helpers are freed and the id lists cleared only when disposing managed state. Any
    /// exception after the image reload, including one from base.Dispose, is logged and swallowed
    /// rather than propagated.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      Util.Toolkit().ReloadAllInternalImages();

      try
      {
        // Notify the world
        EventWatchers.Document.SendDisposing(this);

        if (disposing)
        {
          m_post_process_list_table.Dispose();
          m_render_resolution_settings.Dispose();
          m_materials.Dispose();

          // Clear flamingo scene related stuff that doesn't apply any more
          m_light_list.Clear();
          m_clipping_planes.Clear();
        }

        base.Dispose(disposing);
      }
      catch (Exception e)
      {
        Util.DebugWriteException(e);
      }
    }

    /// <summary>
    /// Acts on the active Rhino document; when no document is active the call does nothing.
    /// </summary>
    public void SetRhinoDocModifiedFlag(bool b)
    {
      RhinoDoc doc = this.RhinoDoc;
      if (null != doc)
        doc.Modified = b;
    }

    /// <summary>
    /// Reports false when there is no active document.
    /// </summary>
    public bool RhinoDocIsModified()
    {
      RhinoDoc doc = this.RhinoDoc;
      if (null != doc)
        return doc.Modified;
      return false;
    }

    // nXt lights
    //
    public int AddLightGuid(Guid guid)
    {
      // Returns the index of the id if it is already listed. A new id is appended and -1 is
      // returned, and Guid.Empty also returns -1 without being added, so ids added here are unique
      // and never empty.
      int light_index = -1;
      if (guid != Guid.Empty)
        {
        light_index = LightGuidIndex(guid);
        if (light_index < 0)
        {
          m_light_list.Add(guid);
        }
      }
      return light_index;
    }
    public int LightGuidCount
    {
      get
      {
        return m_light_list.Count;
      }
    }
    /// <summary>
    /// Bounds-checked accessor: any index outside 0..Count-1 yields Guid.Empty instead of throwing.
    /// </summary>
    public Guid LightGuid(int i)
    {
      if (i >= 0 && i < m_light_list.Count)
        return m_light_list[i];

      return Guid.Empty;
    }
    /// <summary>
    /// Returns one more than the highest channel in use, with each channel clamped to 0..7 and the
    /// result to 1..8. Because the start value is 1, the result is at least 2. Example: sky off,
    /// sun on channel 3 and one visible, switched-on light on channel 5 give a highest channel of
    /// 5, so the result is 6.
    /// </summary>
    public int LightGuidNumLightingChannels
    {
      get
      {
        int highest_valid_channel = 1;

        if (this.SkyOn)
        {
          // Only sky types 1 and 2 count toward the channel total; other sky types are ignored
          // even when the sky is on.
          if (1 == this.SkyType ||
              2 == this.SkyType)
          {
            highest_valid_channel = Math.Max(highest_valid_channel, Math.Max(0, Math.Min(7, this.SkyChannel)));
          }
        }
        if (this.Sun != null && this.Sun.On)
        {
          highest_valid_channel = Math.Max(highest_valid_channel, Math.Max(0, Math.Min(7, this.Sun.Channel)));
        }

        RhinoDoc doc = this.RhinoDoc;
        if (null != doc)
        {
          // When hidden lights are enabled in the render settings, every listed light that still
          // exists counts, whether or not it is visible or switched on.
          bool show_hidden_lights = doc.RenderSettings.UseHiddenLights;

          int cnt = m_light_list.Count;
          for (int i = 0; i < cnt; i++)
          {
            // Ids whose objects are missing, deleted or lack light user data are skipped, but they
            // stay in the list.
            RhinoObject the_object = doc.Objects.Find(this.InternalFastLightGuid(i));
            if (null != the_object && !the_object.IsDeleted)
            {
              CFlamingoNXtLightUserData ud = Util.GetLightUserData(the_object);
              if (null != ud)
              {
                CFlamingoNXtArLight ar_light = ud.FlamingoNXtArLight;

                if (null != ar_light)

                {
                  if (show_hidden_lights || (the_object.Visible && ar_light.On))
                  {
                    highest_valid_channel = Math.Max(highest_valid_channel, Math.Max(0, Math.Min(7, ar_light.Channel)));
                  }
                }
              }
            }
          }
        }

        return Math.Max(1, Math.Min(8, highest_valid_channel+1));
      }
    }
    // Override AddLight so we can check if we need to set an ArNxtColor for it
    public override int AddLight(TallaVel.MArLight light)
    {
      // A light that follows its object color is given plain white before the base class stores
      // it.
      if (light.UseObjectColor)
      {
        light.Color = new TallaVel.ArNxtColor(1f, 1f, 1f);
      }

      return base.AddLight(light);
    }
    /// <summary>
    /// Unchecked counterpart of LightGuid, used inside loops already bounded by the count; an
    /// out-of-range index throws from the List indexer.
    /// </summary>
    public Guid InternalFastLightGuid(int i)
    {
      return m_light_list[i];
    }
    /// <summary>
    /// Removes the matching entry if there is one; unknown or empty ids leave the list unchanged.
    /// </summary>
    public void RemoveLightGuid(Guid guid)
    {
      int i = LightGuidIndex(guid);
      if (i >= 0)
      {
        m_light_list.RemoveAt(i);
      }
    }
    public int LightGuidIndex(Guid guid)
    {
      return m_light_list.IndexOf(guid);
    }

    // Removes all scene geometry
    public override void RemoveAllGeometry()
    {
      // Reset a couple of our variables so render meshes are properly processed
      this.AddRhinoObjectMeshCalled = false;
      // Resetting these values and m_call_prep makes the next mesh pass start from zero faces and
      // lets Prep run the base preparation again.
      this.FaceCount = 0;
      m_call_prep = true;

      // Modified flags go back to their defaults and new-material indices are cleared, because the
      // scene they described has been removed.
      ModifiedFlags.Defaults();
      Materials.ClearNewMaterialIndex();
      // See if the ground plane enabled setting is "sticky" through
      // previous clearings and preserve
      bool ground_plane = base.GroundPlaneEnabled;
      // The value captured just before is written back after clearing, so the ground-plane setting
      // survives the removal.
      base.RemoveAllGeometry();
      base.GroundPlaneEnabled = ground_plane;
    }

    /// <summary>
    /// Stores the index assigned by the base class on the material itself, so the material holds
    /// the same index that is returned.
    /// </summary>
    public int NewMaterial(CFlamingoNXtArMaterials.CArMaterial mat)
    {
      mat.NewMaterialIndex = base.NewMaterial(mat);
      return mat.NewMaterialIndex;
    }
    /// <summary>
    /// The interface overload casts to CArMaterial; any other implementation throws
    /// InvalidCastException.
    /// </summary>
    public int NewMaterial(CFlamingoNXtArMaterials.ICArMaterial mat)
    {
      return NewMaterial((CFlamingoNXtArMaterials.CArMaterial)mat);
    }

    public bool UseRhinoMaterialTextures
    {
      get { return m_use_rhino_material_textures; }
      // Unlike most setters here, this one flags render meshes for rebuild on every assignment,
      // even when the value is unchanged, and it does not mark the Rhino document modified.
      set 
      { 
        m_use_rhino_material_textures = value;
        ModifiedFlags.SetRenderMeshFlags(true);
      }
    }

    // Clipping Planes
    //
    public void AddClippingPlane(Guid uuid)
    {
      // Empty ids are ignored and an id already present is not added again, so each plane appears
      // at most once.
      if (uuid == Guid.Empty)
        return;

      foreach (Guid id in m_clipping_planes)
      {
        if (uuid == id)
          return; // don't add it twice
      }

      m_clipping_planes.Add(uuid);
    }
    public void RemoveClippingPlane(Guid uuid)
    {
      if (Guid.Empty == uuid)
        return;

      // Stops at the first match, which is enough because AddClippingPlane keeps the entries
      // unique.
      for (int i = 0; i < m_clipping_planes.Count; i++)
      {
        if (uuid == m_clipping_planes[i])
        {
          m_clipping_planes.RemoveAt(i);
          break; // already fixed the index so break
        }
      }
    }
    /// <summary>
    /// Returns the stored list object itself, so callers see and change the live list.
    /// </summary>
    public List<Guid> ClippingPlanes
    {
      get { return m_clipping_planes; }
    }

    /// <summary>
    /// The backing field is readonly and never assigned anything but UseDefaultProjection, so this
    /// always returns that value.
    /// </summary>
    public PerspectiveProjection PerspectiveProjectionType
    {
      get
      {
        return m_perspective_projection_type;
      }
    }

    /// <summary>
    /// Convenience overload that discards the scale factor.
    /// </summary>
    public bool GetFlamingoModelTransform(out Transform xform)
    {
      double scale;
      return GetFlamingoModelTransform(out xform, out scale);
    }
    /// <summary>
    /// Builds a uniform scale about the origin that converts model units to meters. When the scale
    /// is exactly 1 (a model already in meters), it returns false with the identity transform. A
    /// millimeter model returns true with a factor of 0.001.
    /// </summary>
    public bool GetFlamingoModelTransform(out Transform xform, out double dScale)
    {
      xform = Transform.Identity;
      double scale = GetRhinoDocScale(true);
      dScale = scale;
      if (scale == 1.0)
        return false;

      xform = Transform.Scale(Point3d.Origin, scale);
      return true;
    }
    /// <summary>
    /// Reads the active document's unit system. A document with no units is switched to
    /// millimeters, which changes the document itself. bRhinoToArDoc sets the direction: true gives
    /// model-to-meters (0.001 for millimeters) and false gives meters-to-model (1000). With no
    /// active document the result is 1.
    /// </summary>
    public double GetRhinoDocScale(bool bRhinoToArDoc)
    {
      double Scale = 1.0;
      RhinoDoc doc = this.RhinoDoc;
      if (null == doc)
        return Scale;

      UnitSystem model_unit = doc.ModelUnitSystem;
      if (UnitSystem.None == model_unit)
      {
        model_unit = UnitSystem.Millimeters;
        doc.ModelUnitSystem = model_unit;
      }

      if (bRhinoToArDoc)
        Scale = RhinoMath.UnitScale(model_unit, UnitSystem.Meters);
      else
        Scale = RhinoMath.UnitScale(UnitSystem.Meters, model_unit);

      return Scale;
    }
    /// <summary>
    /// Resolves to whatever document is active when called, not to a document bound to this
    /// instance, so every method that uses it acts on the active document.
    /// </summary>
    public RhinoDoc RhinoDoc
    {
      get { return RhinoDoc.ActiveDoc; }
    }
    public CFlamingoNXtSceneModified ModifiedFlags
    {
      get { return m_scene_modified_flags; }
    }
    public bool DocumentDataWasReadFrom3DmFile {get; private set;}

    public bool MaterialWithNameAddLibWasAdded {get; set;}

    /// <summary>
    /// Setting a different view id marks the Rhino document modified; assigning the current id does
    /// nothing.
    /// </summary>
    public Guid RenderView
    {
      get { return m_render_view; }
      set
      {
        if (value != m_render_view)
        {
          m_render_view = value;
          this.SetRhinoDocModFlag();
        }
      }
    }

    // Type code of the document data chunks
    private const uint kDocumentChunkTypeCode = (uint)ChunkTypeCodes.TcodeAnonymousChunk;

    /// <summary>
    /// Writes one outer chunk, version 1.5, holding six inner chunks in a fixed order: scene XML,
    /// materials, general settings, batch render, post effects and automated rendering.
    /// ReadDocumentNXt relies on this order, and on the outer minor version, to know which inner
    /// chunks exist, so a new section belongs at the end with a higher outer minor version. Every
    /// chunk uses the same anonymous type code.
    /// </summary>
    public bool WriteDocumentNXt(BinaryArchiveWriter archive, FileWriteOptions options)
    {
      bool rc = archive.BeginWrite3dmChunk(kDocumentChunkTypeCode, 1, 5);
      if (!rc)
        return false;

      // Scene data
      for (int doc_rdata_ver = 0; doc_rdata_ver < 6; doc_rdata_ver++)
      {
        // Every inner chunk is major version 1. Only the general settings chunk carries minor
        // version 13, which the reader uses to decide how many of its fields are present.
        rc = archive.BeginWrite3dmChunk(kDocumentChunkTypeCode, 1, (2 == doc_rdata_ver) ? 13 : 0);
        if (!rc)
          break;

        // Scene Data
        if (0 == doc_rdata_ver)
        {
          try
          {
            // An exception while building or writing the XML is reported on the command line
            // instead of stopping the write.
            rc = ArchiveHelper.WriteString(archive, this.ToXMLString());
          }
          catch
          {
            Rhino.RhinoApp.Write(Rhino.UI.Localization.LocalizeString("Error writing Flamingo nXt document data\n", 194));
          }
          // Debug option: a second copy of the XML is written to the desktop as UTF-32 text for
          // inspection.
          if (Util.AppSettings.DebugDocuentXmlLogging)
          {
            File.WriteAllText(string.Format("{0}\\FlamingoNXtDocDataWrite.xml", System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop)), this.ToXMLString(), Encoding.UTF32);
          }
        }
        // Materials
        else if (1 == doc_rdata_ver)
        {
          rc = m_materials.WriteDocumentNXt(this, archive, options);
        }
        // General Settings
        else if (2 == doc_rdata_ver)
        {
          // The field order must match the read order in ReadDocumentNXt exactly, because the
          // archive stores no field names; new fields go at the end along with a higher minor
          // version above. The constant false fills an old slot so that later fields stay aligned,
          // and the && chain stops at the first failed write.
          rc = ArchiveHelper.WriteBool(archive, m_use_materials) &&
               ArchiveHelper.WriteBool(archive, m_use_object_colors) &&
               ArchiveHelper.WriteUuid(archive, ref m_render_view) &&
               ArchiveHelper.WriteInt(archive, (int)this.RenderResolutionSettings.RenderResolutionMode) &&
               ArchiveHelper.WriteInt(archive, (int)this.RenderResolutionSettings.ImageSizeMode) &&
               ArchiveHelper.WriteInt(archive, (int)this.RenderResolutionSettings.ResolutionDPIMode) &&
               ArchiveHelper.WriteDouble(archive, this.RenderResolutionSettings.CustomResolutionDPI) &&
               ArchiveHelper.WriteInt(archive, this.RenderResolutionSettings.RenderResolutionTotalPixels) &&
               ArchiveHelper.WriteBool(archive, false) && // was m_sync_viewport_size_to_render_resolution. Now unused and deprecated
               ArchiveHelper.WriteUuid(archive, ref m_ground_plane_material_guid) &&
               // Version 3
               ArchiveHelper.WriteBool(archive, this.DepthOfFieldEnabled) &&
               ArchiveHelper.WriteFloat(archive, this.DepthOfField) &&
               ArchiveHelper.WriteFloat(archive, this.FocalDistance) &&
               // Version 4
               ArchiveHelper.WriteInt(archive, CFlamingoNXtArView.RenderConstraint) &&
               ArchiveHelper.WriteInt(archive, CFlamingoNXtArView.RenderConstraintTime) &&
               ArchiveHelper.WriteInt(archive, CFlamingoNXtArView.RenderConstraintPasses) &&
               ArchiveHelper.WriteInt(archive, CFlamingoNXtArView.RenderWindowConstraint) &&
               ArchiveHelper.WriteInt(archive, CFlamingoNXtArView.RenderWindowConstraintTime) &&
               ArchiveHelper.WriteInt(archive, CFlamingoNXtArView.RenderWindowConstraintPasses) &&
               // Version 6
               ArchiveHelper.WriteBool(archive, this.SyncManualSunSettings) &&
               // Version 7
               ArchiveHelper.WriteFloat(archive, this.ViewBrightness) &&
               ArchiveHelper.WriteFloat(archive, this.ViewBurn) &&
               ArchiveHelper.WriteFloat(archive, this.ViewSaturation) &&
               // Version 8
               ArchiveHelper.WriteBool(archive, (this.EngineAsRenderEngine == CFlamingoNXtArDoc.RenderEngine.Path)) && // Statement only for historical reasons not needed any more. Deprecated as of version 13
               ArchiveHelper.WriteBool(archive, this.RenderResolutionSettings.LockAspectRatio) &&
               // Version 10
               ArchiveHelper.WriteBool(archive, this.LockToneOp) &&
               ArchiveHelper.WriteFloat(archive, this.WorldAvgLum) &&
               ArchiveHelper.WriteFloat(archive, this.WorldAvgMaxLum) &&
               // Version 13
               ArchiveHelper.WriteInt(archive, this.Engine)
               ;
        }
        // Batch Render
        else if (3 == doc_rdata_ver)
        {
          rc = m_batch_render.WriteDocumentNXt(this, archive, options);
        }
        // Post Effect List
        else if (4 == doc_rdata_ver)
        {
          rc = m_post_process_list_table.WriteDocumentNXt(this, archive, options);
        }
        // Automated rendering
        else if (5 == doc_rdata_ver)
        {
          rc = this.AutomateRender.WriteDocumentNXt(this, archive, options);
        }

        // The inner chunk is closed even after a failure so that chunk nesting stays balanced; the
        // loop then stops at the first failed section.
        if (!archive.EndWrite3dmChunk())
          rc = false;

        if (!rc)
          break;
      }

      // The outer chunk is closed on every path that opened it, and a failure to close it also
      // makes the result false.
      if (!archive.EndWrite3dmChunk())
        rc = false;
      return rc;
    }

    /// <summary>
    /// Mirrors WriteDocumentNXt: it opens the outer chunk, rejects any major version other than 1,
    /// then reads the inner chunks in write order. The outer minor version decides which later
    /// chunks exist: 2 adds general settings, 3 batch render, 4 post effects and 5 automated
    /// rendering. The scene XML and general settings are applied only in new or open mode, and that
    /// mode is passed on to the other readers. An exception in a section is logged and reading goes
    /// on.
    /// </summary>
    public bool ReadDocumentNXt(BinaryArchiveReader archive, string fileName, FileReadOptions options)
    {
      int major_version, minor_version;
      bool rc = archive.BeginRead3dmChunk(kDocumentChunkTypeCode, out major_version, out minor_version);
      if (!rc)
        return false;

      // Note that this is also handled in MArDoc
      if (major_version != 1)
      {
        // The chunk opened above is closed before returning, so the archive position stays
        // consistent for whatever reads next.
        archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg);
        return false;
      }

      try
      {
        // Make sure we reset the render constraint settings to default prior to reading data

        CFlamingoNXtArView.RenderConstraint = 0;
        // Because these are static, the zeroing happens before the mode check, in every read mode,
        // and affects the values shared with other documents.
        CFlamingoNXtArView.RenderConstraintTime = 0;
        CFlamingoNXtArView.RenderConstraintPasses = 0;
        CFlamingoNXtArView.RenderWindowConstraint = 0;
        CFlamingoNXtArView.RenderWindowConstraintTime = 0;
        CFlamingoNXtArView.RenderWindowConstraintPasses = 0;

        // Set before any inner chunk is read, so it is true even if later reading fails.
        DocumentDataWasReadFrom3DmFile = true;

        // New and Open replace this document's settings; in any other read mode the data is read
        // past without overwriting most current values here.
        bool default_mode = options.NewMode || options.OpenMode;

        // Document data is saved using a 3DM archive
        int doc_rdata_version, doc_rdata_minor_version;
        // First inner chunk, the scene XML. A chunk whose version is not 1 is closed without being
        // read.
        rc = archive.BeginRead3dmChunk(kDocumentChunkTypeCode, out doc_rdata_version, out doc_rdata_minor_version);
        if (rc)
        {
          try
          {
            if (1 == doc_rdata_version)
            {
              try
              {
                // Scene data
                string doc_data_s = "";
                rc = ArchiveHelper.ReadString(archive, ref doc_data_s);
                if (rc)
                {
                  // Remove tail end of xml that may be replicated from render mesh error
                  if (!string.IsNullOrEmpty(doc_data_s))
                  {
                    // Keeps the text up to and including the first closing tag, since 8 is the
                    // length of "</ArDoc>". So "<ArDoc>..</ArDoc>junk" becomes
                    // "<ArDoc>..</ArDoc>", while a match at index 0 or no match leaves the string
                    // as read.
                    int trunc = doc_data_s.IndexOf("</ArDoc>", System.StringComparison.OrdinalIgnoreCase);
                    if (trunc > 0)
                    {
                      doc_data_s = doc_data_s.Substring(0, trunc + 8);
                    }
                  }

                  if (Util.AppSettings.DebugDocuentXmlLogging)
                  {
                    File.WriteAllText(string.Format("{0}\\FlamingoNXtDocDataRead.xml", System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop)), doc_data_s, Encoding.UTF32);
                  }

                  // The XML is applied only in new or open mode; otherwise it was read only to
                  // move past it.
                  if (default_mode)
                    this.FromXMLString(doc_data_s);
                }
              }
              catch
              {
                // A read failure is printed and also shown in a modal warning dialog, after which
                // reading goes on with the next chunk.
                Rhino.RhinoApp.Write(Rhino.UI.Localization.LocalizeString("Error reading Flamingo nXt document data\n", 195));
                Rhino.UI.Dialogs.ShowMessage(Rhino.RhinoApp.MainWindowHandle(), Rhino.UI.Localization.LocalizeString("Flamingo nXT had trouble reading the data saved in this file.\n\tPlease email this file to tech@render-support.example\n\tWith the subject \"nXt read error\"\nThe file will help us understand how to make nXt a better product.\n\nThank you.",196), 
                  Rhino.UI.Localization.LocalizeString("Flamingo nXt Document Read Error", 197),
                  Rhino.UI.ShowMessageButton.OK,Rhino.UI.ShowMessageIcon.Warning);
              }
            }

            if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
              rc = false;
          }
          catch(Exception ex)
          {
            Util.DebugWriteException(ex);
          }

          // Second inner chunk, the materials. If it cannot be opened, no later chunk is read.
          rc = archive.BeginRead3dmChunk(kDocumentChunkTypeCode, out doc_rdata_version, out doc_rdata_minor_version);
          if (rc)
          {
            // do/while(false) runs once so that each break skips all remaining sections and falls
            // through to closing the outer chunk.
            do
            {
              try
              {
                // Materials
                if (1 == doc_rdata_version)
                {
                  rc = m_materials.ReadDocumentNXt(this, archive, fileName, options, default_mode);
                }

                if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
                  rc = false;

                if (!rc)
                  break;
              }
              catch(Exception ex)
              {
                Util.DebugWriteException(ex);
              }

              // minor_version here is the outer chunk's minor version, not the inner one.
              if (minor_version >= 2)
              {
                rc = archive.BeginRead3dmChunk(kDocumentChunkTypeCode, out doc_rdata_version, out doc_rdata_minor_version);
                if (!rc)
                  break;
                // Stops the resolution settings from marking the document modified while file
                // values are applied. It is switched back on after the section, even when an
                // exception was caught.
                this.RenderResolutionSettings.DoSetRhinoDocModFlag = false;
                try
                {
                  if (1 == doc_rdata_version)
                  {
                    // General Settings
                    int old_render_res_mode = -1;
                    // -1 matches no case in the switches below, so if these fields are not read
                    // the resolution modes keep their current values. The other locals start from
                    // the current settings, so fields absent from older files keep what the
                    // document already had.
                    int image_size_mode = -1;
                    int dpi_mode = -1;
                    bool use_materials = m_use_materials;
                    bool use_object_colors = m_use_object_colors;
                    Guid render_view = m_render_view;
                    double custom_dpi = this.RenderResolutionSettings.CustomResolutionDPI;
                    int render_tot_pixels = this.RenderResolutionSettings.RenderResolutionTotalPixels;
                    bool sync_render_res = false;
                    Guid ground_plane_matl_guid = this.GroundPlaneMaterialGuid;

                    // These first eight fields exist in every version. Each later block is read
                    // only when the inner minor version has reached the version that added it and
                    // all earlier reads succeeded.
                    rc = ArchiveHelper.ReadBool(archive, ref use_materials) &&
                          ArchiveHelper.ReadBool(archive, ref use_object_colors) &&
                          ArchiveHelper.ReadUuid(archive, ref render_view) &&
                          ArchiveHelper.ReadInt(archive, ref old_render_res_mode) &&
                          ArchiveHelper.ReadInt(archive, ref image_size_mode) &&
                          ArchiveHelper.ReadInt(archive, ref dpi_mode) &&
                          ArchiveHelper.ReadDouble(archive, ref custom_dpi) &&
                          ArchiveHelper.ReadInt(archive, ref render_tot_pixels);
                    // sync_render_res reads the slot that the writer now always fills with false;
                    // the value is not applied anywhere.
                    if (rc && doc_rdata_minor_version >= 1)
                      rc = ArchiveHelper.ReadBool(archive, ref sync_render_res);

                    if (rc && doc_rdata_minor_version >= 2)
                      rc = ArchiveHelper.ReadUuid(archive, ref ground_plane_matl_guid);

                    if (rc && doc_rdata_minor_version >= 3)
                    {
                      // These are read straight into the fields, so they change even in modes
                      // where the other settings are not applied.
                      rc = ArchiveHelper.ReadBool(archive, ref m_depth_of_filed) &&
                            ArchiveHelper.ReadFloat(archive, ref m_depth_of_field) &&
                            ArchiveHelper.ReadFloat(archive, ref m_focal_distance);
                    }

                    int render_constraint = CFlamingoNXtArView.RenderConstraint;
                    uint render_constraint_time = CFlamingoNXtArView.RenderConstraintTime;
                    uint render_constraint_passes = CFlamingoNXtArView.RenderConstraintPasses;
                    int render_window_constraint = CFlamingoNXtArView.RenderWindowConstraint;
                    uint render_window_constraint_time = CFlamingoNXtArView.RenderWindowConstraintTime;
                    uint render_window_constraint_passes = CFlamingoNXtArView.RenderWindowConstraintPasses;
                    // Example: a chunk with inner minor version 4 reads the render constraints but
                    // not the window constraints, which keep the values the statics held.
                    if (rc && doc_rdata_minor_version >= 4)
                    {
                      rc = ArchiveHelper.ReadInt(archive, ref render_constraint)
                       && ArchiveHelper.ReadInt(archive, ref render_constraint_time)
                       && ArchiveHelper.ReadInt(archive, ref render_constraint_passes);
                    }

                    if (rc && doc_rdata_minor_version >= 5)
                    {
                      rc = ArchiveHelper.ReadInt(archive, ref render_window_constraint)
                       && ArchiveHelper.ReadInt(archive, ref render_window_constraint_time)
                       && ArchiveHelper.ReadInt(archive, ref render_window_constraint_passes);
                    }

                    bool sync_manual_sun_settings = this.SyncManualSunSettings;
                    if (rc && doc_rdata_minor_version >= 6)
                    {
                      rc = ArchiveHelper.ReadBool(archive, ref sync_manual_sun_settings);
                    }

                    float view_brightness = ViewBrightness;
                    float view_burn = ViewBurn;
                    float view_saturation = ViewSaturation;
                    if (rc && doc_rdata_minor_version >= 7)
                    {
                      rc = ArchiveHelper.ReadFloat(archive, ref view_brightness) &&
                            ArchiveHelper.ReadFloat(archive, ref view_burn) &&
                            ArchiveHelper.ReadFloat(archive, ref view_saturation);
                    }

                    // Before version 13 the engine was stored as a bool meaning "path engine", so
                    // the default is derived from the current Engine.
                    bool render_engine = this.Engine == (int)CFlamingoNXtArDoc.RenderEngine.Path;
                    if (rc && doc_rdata_minor_version >= 8)
                    {
                      rc = ArchiveHelper.ReadBool(archive, ref render_engine);
                    }

                    bool lock_aspect_ratio = this.RenderResolutionSettings.LockAspectRatio;
                    if (rc && doc_rdata_minor_version >= 9)
                    {
                      rc = ArchiveHelper.ReadBool(archive, ref lock_aspect_ratio);
                    }

                    bool lock_tone_op = this.LockToneOp;
                    if (rc && doc_rdata_minor_version >= 10)
                    {
                      rc = ArchiveHelper.ReadBool(archive, ref lock_tone_op);
                    }

                    float world_avg_lum = this.WorldAvgLum;
                    if (rc && doc_rdata_minor_version >= 11)
                    {
                      rc = ArchiveHelper.ReadFloat(archive, ref world_avg_lum);
                    }

                    float world_avg_max_lum = this.WorldAvgMaxLum;
                    if (rc && doc_rdata_minor_version >= 12)
                    {
                      rc = ArchiveHelper.ReadFloat(archive, ref world_avg_max_lum);
                    }

                    int engine = this.Engine;
                    if (rc && doc_rdata_minor_version >= 13)
                    {
                      rc = ArchiveHelper.ReadInt(archive, ref engine);
                    }

                    if (default_mode) // Default mode changes values of this document
                    {
                      CFlamingoNXtArView.RenderConstraint = render_constraint;
                      CFlamingoNXtArView.RenderConstraintTime = render_constraint_time;
                      CFlamingoNXtArView.RenderConstraintPasses = render_constraint_passes;
                      CFlamingoNXtArView.RenderWindowConstraint = render_window_constraint;
                      CFlamingoNXtArView.RenderWindowConstraintTime = render_window_constraint_time;
                      CFlamingoNXtArView.RenderWindowConstraintPasses = render_window_constraint_passes;
                      m_use_materials = use_materials;
                      m_use_object_colors = use_object_colors;
                      m_render_view = render_view;

                      this.RenderResolutionSettings.CustomResolutionDPI = custom_dpi;
                      this.RenderResolutionSettings.RenderResolutionTotalPixels = render_tot_pixels;
                      this.GroundPlaneMaterialGuid = ground_plane_matl_guid;
                      SyncManualSunSettings = sync_manual_sun_settings;
                      // These three are set through their fields directly, bypassing the property
                      // setters that would mark the document modified.
                      m_view_brightness = view_brightness;
                      m_view_burn = view_burn;
                      m_view_saturation = view_saturation;
                      // Trace: a version 8 file storing true selects Path. A version 8 file
                      // storing false, or a file older than version 8, takes the else branch,
                      // where engine still holds the current Engine, so the engine stays
                      // unchanged. Version 13 and later files take the stored integer.
                      if (doc_rdata_minor_version < 13 && render_engine)
                      {
                        this.Engine = render_engine ? (int)CFlamingoNXtArDoc.RenderEngine.Path : (int)CFlamingoNXtArDoc.RenderEngine.Default;
                      }
                      else
                      {
                        this.Engine = engine;
                      }

                      this.RenderResolutionSettings.LockAspectRatio = lock_aspect_ratio;
                      LockToneOp = lock_tone_op;
                      WorldAvgLum = world_avg_lum;
                      WorldAvgMaxLum = world_avg_max_lum;

                      // Maps the integer resolution mode saved in the file onto the enum, for
                      // example 2 selects viewport resolution. A value outside these cases leaves
                      // the current mode in place.
                      switch (old_render_res_mode)
                      {
                        case 2:
                          this.RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.RenderResolutionModeType.ViewportResolution;
                          break;
                        case 0:
                          this.RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.RenderResolutionModeType.Pixels;
                          break;
                        case 1:
                          this.RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.RenderResolutionModeType.ImageSize;
                          break;
                      }

                      switch (image_size_mode)
                      {
                        case 0:
                          this.RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.Pixels;
                          break;
                        case 1:
                          this.RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.Inches;
                          break;
                        case 2:
                          this.RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.Millimeters;
                          break;
                      }

                      // DPI codes 0 to 4 map to Custom, Display, Draft, Normal and High; any other
                      // code is ignored.
                      switch (dpi_mode)
                      {
                        case 0:
                          this.RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.KResolutionDpiMode.Custom;
                          break;
                        case 1:
                          this.RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.KResolutionDpiMode.Display;
                          break;
                        case 2:
                          this.RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.KResolutionDpiMode.Draft;
                          break;
                        case 3:
                          this.RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.KResolutionDpiMode.Normal;
                          break;
                        case 4:
                          this.RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.KResolutionDpiMode.High;
                          break;
                      }
                    }
                  }
                }
                catch (Exception ex)
                {
                  Util.DebugWriteException(ex);
                }
                this.RenderResolutionSettings.DoSetRhinoDocModFlag = true;

                if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
                  rc = false;
                if (!rc)
                  break;
              } // if (minor_version >= 2)

              if (minor_version >= 3)
              {
                // Third optional chunk, batch render, present from outer minor version 3.
                rc = archive.BeginRead3dmChunk(kDocumentChunkTypeCode, out doc_rdata_version, out doc_rdata_minor_version);
                if (!rc)
                  break;
                try
                {
                  // Batch Render
                  if (1 == doc_rdata_version)
                  {
                    rc = m_batch_render.ReadDocumentNXt(this, archive, options, default_mode);
                  }

                  if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
                    rc = false;

                  if (!rc)
                    break;
                }
                catch (Exception ex)
                {
                  Util.DebugWriteException(ex);
                }
              } // if (minor_version >= 3)

              if (minor_version >= 4)
              {
                // Post effect list chunk, present from outer minor version 4.
                rc = archive.BeginRead3dmChunk(kDocumentChunkTypeCode, out doc_rdata_version, out doc_rdata_minor_version);
                if (!rc)
                  break;
                try
                {
                  // Post effect list
                  if (1 == doc_rdata_version)
                  {
                    rc = m_post_process_list_table.ReadDocumentNXt(this, archive, options, default_mode);
                  }

                  if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
                    rc = false;

                  if (!rc)
                    break;
                }
                catch (Exception ex)
                {
                  Util.DebugWriteException(ex);
                }
              } // if (minor_version >= 4)

              if (minor_version >= 5)
              {
                // Last chunk, present from outer minor version 5. A failure to open it leaves rc
                // false, but no break is needed because nothing follows.
                rc = archive.BeginRead3dmChunk(kDocumentChunkTypeCode, out doc_rdata_version, out doc_rdata_minor_version);
                if (rc)
                {
                  try
                  {
                    // Render Automate
                    if (1 == doc_rdata_version)
                    {
                      rc = AutomateRender.ReadDocumentNXt(this, archive, options, default_mode);
                    }

                    if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
                      rc = false;
                  }
                  catch (Exception ex)
                  {
                    Util.DebugWriteException(ex);
                  }
                }
              } // if (minor_version >= 5)
            } while (false);
          } // materials chunk
        } // document data chunk
      }
      catch (Exception ex)
      {
        // Any exception outside the per-section handlers is reported through
        // PrintExceptionMessage, and the outer chunk is still closed below.
        Util.PrintExceptionMessage(ex);
      }

      if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
        rc = false;
      return rc;
    }

    // Batch Render
    public FlamingoNXtBatchRender BatchRender
    {
      get { return m_batch_render; }
    }

    /// <summary>
    /// Picks a source view. It is the active view when automated rendering is enabled and follows
    /// Rhino render settings, otherwise the saved RenderView, falling back to the active view when
    /// no view is saved or found. A view whose active viewport is a standard modeling viewport is
    /// returned as is. Otherwise the first view in doc.Views whose main viewport is a detail
    /// viewport is returned, or null when there is none.
    /// </summary>
    public Rhino.Display.RhinoView CalculateViewToRender()
    {
      RhinoDoc doc = this.RhinoDoc;
      if (null == doc)
        return null;

      RhinoView src_view = null;
      if (this.AutomateRender.Enabled && this.AutomateRender.UseRhinoRenderSettings)
      {
        src_view = doc.Views.ActiveView;
      }
      else if (Guid.Empty != RenderView)
      {
        src_view = doc.Views.Find(RenderView);
      }

      if (null == src_view)
      {
        src_view = doc.Views.ActiveView;
      }
      if (null == src_view)
        return null;

      // Pick the view to grab the viewport
      if (src_view.ActiveViewport.ViewportType == ViewportType.StandardModelingViewport)
        return src_view;
      foreach (RhinoView view in doc.Views)
      {
        if (view.MainViewport.ViewportType == ViewportType.DetailViewport)
        {
          return view;
        }
      }

      return null;
    }

    protected void SetRhinoDocModFlag(bool bModified)
    {
      if (null != this.RhinoDoc)
        this.RhinoDoc.Modified = true;
    }
    /// <summary>
    /// Shorthand used by setters to mark the active document modified.
    /// </summary>
    protected void SetRhinoDocModFlag()
    {
      SetRhinoDocModFlag(true);
    }

    // Render resolution settings
    public FlamingoNXtRenderResolutionSettings RenderResolutionSettings
    {
      get { return m_render_resolution_settings; }
    }

    /// <summary>
    /// With no stored viewport and bDefaultToActiveView set, this returns a new ViewportInfo copied
    /// from the active viewport without storing it, so each such call builds a fresh one. In every
    /// other case, including after a caught exception, it returns the stored value, which may be
    /// null.
    /// </summary>
    public Rhino.DocObjects.ViewportInfo ViewToRender(bool bDefaultToActiveView)
    {
      try
      {
        if (null == m_view_to_render)
        {
          if (bDefaultToActiveView) // Default to grabbing settings from active view
          {
            RhinoDoc doc = this.RhinoDoc;
            RhinoView view = (null == doc) ? null : doc.Views.ActiveView;
            if (null != view)
            {
              RhinoViewport viewport = view.ActiveViewport;
              if (null != viewport)
              {
                return new Rhino.DocObjects.ViewportInfo(viewport);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Util.DebugWriteException(ex);
      }

      return m_view_to_render;
    }
    /// <summary>
    /// Stores the given viewport, null included, and marks the document modified on every call.
    /// </summary>
    public void SetViewToRender( Rhino.DocObjects.ViewportInfo pV )
    {
      m_view_to_render = pV;
      this.SetRhinoDocModFlag();
    }

    // Brightness is the camera Exposure 
    public float ViewBrightness
    {
      get { return m_view_brightness; }
      // This and the tone setters below act only on a real change (exact float comparison), and
      // then mark the active document modified.
      set { if (value != m_view_brightness)
            {
              m_view_brightness = value;
              this.SetRhinoDocModifiedFlag(true);
            }
          }
    }

    // Burn is the camera Burn/ViewBurn
    public float ViewBurn
    {
      get { return m_view_burn; }
      set
        {
          if (value != m_view_burn)
          {
            m_view_burn = value;
            this.SetRhinoDocModifiedFlag(true);
          }
        }
    }

    // Saturation is the tone operator Saturation
    public float ViewSaturation
    {
      get { return m_view_saturation; }
      set
      {
        if (value != m_view_saturation)
        {
          m_view_saturation = value;
          this.SetRhinoDocModifiedFlag(true);
        }
      }
    }

    // We manually set world_avg_lum etc because we manage it in C#
    public bool LockToneOp
    {
      get { return m_lock_tone_op; }
      set { if (value != m_lock_tone_op)
            {
              m_lock_tone_op = value;
              this.SetRhinoDocModifiedFlag(true);
            }
          }
    }



    public float WorldAvgLum
    {
      get { return m_world_avg_lum; }
      set { if (value != m_world_avg_lum)
            {
              m_world_avg_lum = value;
              this.SetRhinoDocModifiedFlag(true);
            }
          }
    }

    public float WorldAvgMaxLum
    {
      get { return m_world_avg_max_lum; }
      set { if (value != m_world_avg_max_lum)
            {
              m_world_avg_max_lum = value;
              this.SetRhinoDocModifiedFlag(true);
            }
          }
    }

    public bool SyncManualSunSettings
    {
      get { return m_sync_manual_sun_settings; }
      // Unlike its neighbors, this setter marks nothing modified and raises no flags.
      set { m_sync_manual_sun_settings = value; }
    }

    public bool AddRhinoObjectMeshCalled {get; set;}

    /// <summary>
    /// Zeroed by the constructor and by RemoveAllGeometry.
    /// </summary>
    public int FaceCount {get; set;}

    public bool CallPrep
    {
      get { return m_call_prep;}
    }

    /// <summary>
    /// Runs base.Prep at most once per geometry reset. The flag is cleared before the call, so a
    /// failing or throwing base.Prep is not retried until RemoveAllGeometry sets m_call_prep again.
    /// When the call is skipped the result is 1.
    /// </summary>
    public override int Prep()
    {
      int rc = 1;
      // Only call prep if needed
      if (m_call_prep)
      {
        m_call_prep = false;
        rc = base.Prep();
      }

      return rc;
    }

    public bool UseMaterials
    {
      get { return m_use_materials; }
      set
      {
        // A change marks the document modified and flags both materials and render meshes for
        // rebuild.
        if (m_use_materials != value)
        {
          m_use_materials = value;
          this.SetRhinoDocModFlag();
          this.ModifiedFlags.SetMaterialFlags(true);
          this.ModifiedFlags.SetRenderMeshFlags(true);
        }
      }
    }

    public bool UseObjectColors
    {
      get { return m_use_object_colors; }
      set {
        // Follows the same rule as UseMaterials: on a change, the document is marked modified and
        // materials and render meshes are flagged.
        if (value != m_use_object_colors)
        {
          m_use_object_colors = value;
          this.SetRhinoDocModFlag();
          this.ModifiedFlags.SetMaterialFlags(true);
          this.ModifiedFlags.SetRenderMeshFlags(true);
        }
      }
    }

    public System.Guid GroundPlaneMaterialGuid
    {
      get { return m_ground_plane_material_guid; }
      set
      {
        if (value != m_ground_plane_material_guid)
        {
          m_ground_plane_material_guid = value;
          this.SetRhinoDocModFlag();
        }
      }
    }

    public float DepthOfField
    {
      get { return m_depth_of_field; }
      set
      {
        if (value != m_depth_of_field)
        {
          // Values below 0 or above 10 are dropped without notice and the old value is kept; for
          // example, 12 changes nothing.
          if (value >= 0.0f && value <= 10.0f)
          {
            m_depth_of_field = value;
            this.SetRhinoDocModFlag();
          }
        }
      }
    }

    public bool DepthOfFieldEnabled
    {
      // Backed by m_depth_of_filed, which ReadDocumentNXt also fills directly from the file.
      get { return m_depth_of_filed; }
      set
      {
        if (value != m_depth_of_filed)
        {
          m_depth_of_filed = value;
          this.SetRhinoDocModFlag();
        }
      }
    }

    public float FocalDistance
    {
      get { return m_focal_distance; }
      set
      {
        if (value != m_focal_distance)
        {
          m_focal_distance = value;
          this.SetRhinoDocModFlag();
        }
      }
    }
    public PostProcessNamedListTable PostProcessListTable
    {
      get { return m_post_process_list_table; }
    }

    /// <summary>
    /// Maps the stored integer engine id onto the enum. An unknown id, such as 2 or 3, reads as
    /// Default while Engine keeps the raw value, and the setter stores the enum's integer directly.
    /// </summary>
    internal RenderEngine EngineAsRenderEngine
    {
      get
      {
        switch (this.Engine)
        {
          case 4:
            return RenderEngine.Hybrid;
          case 1:
            return RenderEngine.Path;
          case 0:
            return RenderEngine.Default;
          default:
            return RenderEngine.Default;
        }
      }
      set
      {
        this.Engine = (int)value;
      }
    }

    public enum PerspectiveProjection : int
    {
      // These values will be cast to the appropriate enum values in flamingo.dll
      UseDefaultProjection = 1,
      TwoPointProjection = 2,
      EquiRectangularProjection = 5,
    }
    /// <summary>
    /// These integers are the values saved as Engine by WriteDocumentNXt, so renumbering them would
    /// change how saved files load.
    /// </summary>
    public enum RenderEngine : int
    {
      // These values will be cast to the appropriate enum values in flamingo.dll
      Default = 0,
      Path = 1,
      Hybrid = 4,
    }

    /// <summary>
    /// One static delegate instance is shared by all documents; each constructor subscribes it to
    /// its own EngineChanged event.
    /// </summary>
    protected static MArDoc.EngineChangedEvent OnEngineChangedHook = new MArDoc.EngineChangedEvent(OnEngineChanged);
    /// <summary>
    /// Senders of another type are ignored. A real change flags lights, materials and render meshes
    /// for rebuild, while the watcher event fires on every notification, even when the old and new
    /// values match.
    /// </summary>
    protected static void OnEngineChanged(Object sender, int oldValue, int newValue)
    {
      CFlamingoNXtArDoc doc = sender as CFlamingoNXtArDoc;
      if (null == doc)
        return;

      if (oldValue != newValue)
      {
        doc.ModifiedFlags.SetLightFlags(true);
        doc.ModifiedFlags.SetMaterialFlags(true);
        doc.ModifiedFlags.SetRenderMeshFlags(true);
      }
      EventWatchers.Document.FireEngineChangedEvent(doc, oldValue, newValue);
    }

    #region Lighting Support
    /// <summary>
    /// Builds a tab- and newline-separated summary of preset, sun, sky, lights, indirect and
    /// ambient modes, with the HDR file added when sky type is 2. The sky line gets L, V and R for
    /// SkyOn, SkyVisibilityOn and SkyReflectedOn, and H for sky type 4. An unrecognized preset
    /// prints as unknown.
    /// </summary>
    public string LightingInfoString()
    {
      string presetString = Rhino.UI.Localization.LocalizeString("unknown",168);
      switch ((kPresets)base.Presets)
      {
        case MArDoc.kPresets.kPresetExteriorDaylight:
          presetString = Rhino.UI.Localization.LocalizeString("Exterior",169);
          break;
        case MArDoc.kPresets.kPresetInteriorDaylight:
          presetString = Rhino.UI.Localization.LocalizeString("Interior Daylight", 170);
          break;
        case MArDoc.kPresets.kPresetArtificial:
          presetString = Rhino.UI.Localization.LocalizeString("Interior Lighting", 171);
          break;
        case MArDoc.kPresets.kPresetStudio:
          presetString = Rhino.UI.Localization.LocalizeString("Studio",172);
          break;
        case MArDoc.kPresets.kIdLighting:
          // This case uses a fixed, unlocalized label.
          presetString = "Studio Lighting";
          break;
        case MArDoc.kPresets.kCustom:
          presetString = Rhino.UI.Localization.LocalizeString("Custom", 173);
          break;
      }
      string lightingInfoString = string.Format(Rhino.UI.Localization.LocalizeString("Presets:\t{0}\r\n\r\nSun:\t", 174), presetString);

      if (base.SunOn)
        lightingInfoString += Rhino.UI.Localization.LocalizeString("On\r\nSky:\t", 175);
      else
        lightingInfoString += Rhino.UI.Localization.LocalizeString("Off\r\nSky:\t", 176);
      if (base.SkyOn)
        lightingInfoString += Rhino.UI.Localization.LocalizeString("L,", 177);
      if (base.SkyVisibilityOn)
        lightingInfoString += Rhino.UI.Localization.LocalizeString("V,", 178);
      if (base.SkyReflectedOn)
        lightingInfoString += Rhino.UI.Localization.LocalizeString("R,", 179);
      if (4 == base.SkyType)
        lightingInfoString += Rhino.UI.Localization.LocalizeString("H", 180);
      lightingInfoString += Rhino.UI.Localization.LocalizeString("\r\nLights:\t", 181);

      if (base.LuminairesOn)
        lightingInfoString += string.Format(Rhino.UI.Localization.LocalizeString("On ({0})\r\nIndirect:\t",182), base.NumLights());
      else
        lightingInfoString += Rhino.UI.Localization.LocalizeString("Off\r\nIndirect:\t",183);

      // Values below 1 print Off, 2 prints Gather, and any other value, such as 1 or 3, prints On.
      if (base.IndirectLightingOn < 1)
        lightingInfoString += Rhino.UI.Localization.LocalizeString("Off\r\nAmbient:\t", 186);
      else if (base.IndirectLightingOn == 2)
        lightingInfoString += Rhino.UI.Localization.LocalizeString("Gather\r\nAmbient:\t",187);
      else
        lightingInfoString +=Rhino.UI.Localization.LocalizeString("On\r\nAmbient:\t",188);

      // AmbientType codes are 0 None, 1 High, 2 Medium and 3 Low; any other value prints as an
      // unknown value.
      if (base.AmbientType == 3)
        lightingInfoString +=Rhino.UI.Localization.LocalizeString("Low",266);
      else if (base.AmbientType == 2)
        lightingInfoString += Rhino.UI.Localization.LocalizeString("Medium", 189);
      else if (base.AmbientType == 1)
        lightingInfoString +=Rhino.UI.Localization.LocalizeString("High",190);
      else if (base.AmbientType == 0)
        lightingInfoString +=Rhino.UI.Localization.LocalizeString("None",191);
      else
        lightingInfoString += Rhino.UI.Localization.LocalizeString("Unknown value",192);

      // A null file name prints as an empty string.
      if (2 == base.SkyType)
        lightingInfoString += string.Format(Rhino.UI.Localization.LocalizeString("\r\nFile:\t{0}",193), base.HdrFilename ??"");

      return lightingInfoString;
    }
    /// <summary>
    /// Presets is stored before SetLightingFromPreset applies it. SkyType is read only after that
    /// call, so the HDR intensity reflects the sky as it stands after the preset: 20 for the
    /// FlamingoImageType sky and 1 otherwise.
    /// </summary>
    public void SetLightingPreset(MArDoc.kPresets preset)
    {
      base.Presets = (int)preset;
      this.SetLightingFromPreset();

      base.HdrIntensity = (FlamingoNXtRenderBitmap.FlamingoImageType == base.SkyType ? 20.0f : 1.0f);
      this.ModifiedFlags.SetLightFlags(true);
    }

    #endregion Lighting Support

    // Materials
    public CFlamingoNXtArMaterials Materials
    {
      get { return m_materials; }
    }

    #region members
    /// <summary>
    /// Created in the constructor before the lighting preset, which uses it to raise light flags.
    /// </summary>
    private readonly CFlamingoNXtSceneModified m_scene_modified_flags;
    private readonly FlamingoNXtRenderResolutionSettings m_render_resolution_settings;
    /// <summary>
    /// Null means no explicit view, in which case ViewToRender may fall back to the active
    /// viewport.
    /// </summary>
    private Rhino.DocObjects.ViewportInfo m_view_to_render;
    private readonly CFlamingoNXtArMaterials m_materials;
    private readonly FlamingoNXtBatchRender m_batch_render;

    #region Material Scene Data
    /// <summary>
    /// Ids of Rhino light objects maintained by AddLightGuid and RemoveLightGuid; entries added
    /// there are unique and never empty.
    /// </summary>
    private readonly List<Guid> m_light_list = new List<Guid>();
    private bool m_use_rhino_material_textures = true;
    #endregion Material Scene Data

    #region General Render Settings
    /// <summary>
    /// Clipping-plane object ids, kept unique by AddClippingPlane and returned live by
    /// ClippingPlanes.
    /// </summary>
    private readonly List<Guid> m_clipping_planes = new List<Guid>();
    private readonly PerspectiveProjection m_perspective_projection_type = PerspectiveProjection.UseDefaultProjection;
    private bool m_use_object_colors;
    private bool m_depth_of_filed;
    private float m_focal_distance;
    // End General Render Settings
    #endregion

    #region Rhino Specific Settings

    // If m_render_view is Guid.Empty, the active viewport will be used to determine what we should render
    private Guid m_render_view = Guid.Empty;
    // Contains matching rhino doc fields for the following base class properties
    // .NET side adds in Rhino Absolute Color Exposure == (Brightness)
    // .NET side adds in Rhino Absolute Color Saturation == (Saturation)
    // .NET side adds in Rhino Absolute Color Burn == (Burn)
    // .NET side adds m_lock_tone_op
    // .NET side adds m_world_avg_lum
    // .NET side adds m_world_avg_max_lum
    private float m_view_brightness;
    private float m_view_burn;
    /// <summary>
    /// Saturation defaults to 1, while brightness and burn default to 0.
    /// </summary>
    private float m_view_saturation = 1.0f;
    private bool m_lock_tone_op;
    private float m_world_avg_lum;
    private float m_world_avg_max_lum;
    /// <summary>
    /// Defaults to true; a read whose general settings chunk is older than version 6 keeps the
    /// current value.
    /// </summary>
    private bool m_sync_manual_sun_settings = true;
    #endregion Rhino Specific Settings
    #endregion members

    /// <summary>
    /// Starts true so that the first Prep call runs the base preparation.
    /// </summary>
    private bool m_call_prep = true;
    private bool m_use_materials = true;
    private Guid m_ground_plane_material_guid = Guid.Empty;
    /// <summary>
    /// The default lies inside the 0..10 range that DepthOfField enforces.
    /// </summary>
    private float m_depth_of_field = 0.25f;

    /// <summary>
    /// Its settings are written and read as the last inner chunk.
    /// </summary>
    public readonly FlamingoNXtAutomateRender AutomateRender = new FlamingoNXtAutomateRender();
    /// <summary>
    /// Written as the fifth inner chunk and disposed in Dispose.
    /// </summary>
    private readonly PostProcessNamedListTable m_post_process_list_table = new PostProcessNamedListTable();
  }
}
