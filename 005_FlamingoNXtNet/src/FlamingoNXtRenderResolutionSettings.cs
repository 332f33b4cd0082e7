using System;
using System.Drawing;
using Flamingo.Windows;
using Rhino;
using Rhino.FileIO;
using Rhino.Render;

namespace FlamingoNXtNet
{

    /// <summary>
    /// Holds the output-size settings that are written to and read from the model file. Every
    /// property setter changes the document's modified flag only when the value really changes and
    /// DoSetRhinoDocModFlag is true.
    /// </summary>
    public class FlamingoNXtRenderResolutionSettings : IDisposable
    {
       /// <summary>
        /// The modification flag. Set this true to set the Rhino Doc Modified Flag if there are any property changes.
        /// </summary>
        public bool DoSetRhinoDocModFlag {get; set;}



        /// <summary>
        /// An easier way to set the Rhino Doc Modified Flag if it is to be set by this object.
        /// </summary>
        void SetRhinoDocModFlag()
        {
            // Both conditions must hold. A settings object with no Rhino document, or one built
            // with the flag off, never marks the model as changed.
            if (DoSetRhinoDocModFlag && FlamingoDoc.RhinoDoc != null)
                FlamingoDoc.RhinoDoc.Modified = true;
        }



        /// <summary>
        /// A local copy, if needed, of the Rhino Render Settings 
        /// ONLY USED by the Rhino License Manager to send the base Rhino Resolution and Ratio Settings.
        /// </summary>
        private RenderSettings m_render_settings = null;

        /// <summary>
        /// So that we can get the Rhino.RhinoDoc from within this object.
        /// </summary>
        public CFlamingoNXtArDoc FlamingoDoc {get; private set;}



        /// <summary>
        /// Get the Rhino Render Settings. Yes, this is a way around but Rhino may change this architecture.
        /// </summary>
        public RenderSettings OnRenderSettings
        {
            // A stored local copy always wins. Otherwise each call builds a new copy of the active
            // document's render settings, so changing the result does not alter the document.
            get
            {
                // Return local copy for license manager.
                if (m_render_settings != null)
                    return m_render_settings;

                // Can happen early, before License Manager gets up.
                RhinoDoc doc = RhinoDoc.ActiveDoc;
                // There is no active document during early startup. Callers must handle null here.
                if (doc == null)
                    return null;

                // Return a copy.
                return new RenderSettings(doc.RenderSettings);
            }
        }



        /// <summary>
        /// Manager update on OnConstruct of this dialog.
        /// </summary>
        public FlamingoNXtRenderResolutionSettings(CFlamingoNXtArDoc doc, bool bSetRhinoDocModFlag, bool bUseLocalRenderSettings)
        {
            // The flag is true only while the object is being built. Its final value comes from
            // bSetRhinoDocModFlag below.
            DoSetRhinoDocModFlag = true;
            if (doc == null)
                throw new ArgumentNullException("doc");
            FlamingoDoc = doc;

            // Copy the existing Rhino render settings. We DO NOT make adjustments to current Rhino Render Settings.
            var rhino_doc = doc.RhinoDoc;
            // A local copy exists only when bUseLocalRenderSettings is true. With no Rhino
            // document it starts from default RenderSettings instead.
            if (bUseLocalRenderSettings && rhino_doc != null)
                m_render_settings = new RenderSettings(rhino_doc.RenderSettings);
            else if (bUseLocalRenderSettings)
                m_render_settings = new RenderSettings();

            DoSetRhinoDocModFlag = bSetRhinoDocModFlag;
        }




        /// <summary>
        /// Creates a copy of another resolution settings object.
        /// </summary>
        public FlamingoNXtRenderResolutionSettings(FlamingoNXtRenderResolutionSettings src)
        {
            // CopyFrom replaces this value with the source's flag, so the copy keeps the source's
            // setting.
            DoSetRhinoDocModFlag = true;
            if (src == null)
                throw new ArgumentNullException("src");
            CopyFrom(src);
        }

        public void Dispose()
        {
            // Only the local copy is disposed. Copies returned by OnRenderSettings belong to the
            // caller.
            if (m_render_settings != null)
                m_render_settings.Dispose();
            m_render_settings = null;
        }

        /// <summary>
        /// So that we can make a local copy for the Rhino License Manager that uses the passed in Rhino Opj.
        /// </summary>
        public void CopyFrom(FlamingoNXtRenderResolutionSettings src)
        {
            // Every field is copied, including LockAspectRatio's backing field only if it is
            // listed here. The field list must match SameAs and the archive layout.
            DoSetRhinoDocModFlag = src.DoSetRhinoDocModFlag;
            m_custom_resolution_dpi = src.m_custom_resolution_dpi;
            FlamingoDoc = src.FlamingoDoc;
            m_image_size_mode = src.m_image_size_mode;
            m_render_resolution_total_pixels = src.m_render_resolution_total_pixels;
            m_render_resolution_mode_type = src.m_render_resolution_mode_type;
            m_resolution_dpi_mode = src.m_resolution_dpi_mode;

            // Copy local copies, if needed. They are not given out otherwise in NXt.
            if (m_render_settings != null)
                m_render_settings.Dispose();
            // The old local copy is disposed before the source's copy is cloned, so two instances
            // never share one RenderSettings object.
            m_render_settings = null;
            if (src.m_render_settings != null)
                m_render_settings = new RenderSettings(src.m_render_settings);
        }

        /// <summary>
        /// So that we can make a local copy for the Rhino License Manager that uses the passed in Rhino Opj.
        /// </summary>
        public bool SameAs(FlamingoNXtRenderResolutionSettings other)
        {
            if (other == null)
                return false;
            if (DoSetRhinoDocModFlag != other.DoSetRhinoDocModFlag)
                return false;
            if (m_custom_resolution_dpi != other.m_custom_resolution_dpi)
                return false;
            if (FlamingoDoc != other.FlamingoDoc)
                return false;
            if (m_image_size_mode != other.m_image_size_mode)
                return false;
            if (m_render_resolution_total_pixels != other.m_render_resolution_total_pixels)
                return false;
            if (m_render_resolution_mode_type != other.m_render_resolution_mode_type)
                return false;
            if (m_resolution_dpi_mode != other.m_resolution_dpi_mode)
                return false;

            // Local render settings are compared only by whether they exist, not by their
            // contents.
            if (m_render_settings == null && other.m_render_settings != null)
                return false;
            if (m_render_settings != null && other.m_render_settings == null)
                return false;

            return true;
        }



        /// <summary>
        /// This is what image size the render image will be in inches, millimeters or pixels.
        /// Some dialog controls that use this may seem a little confusing but are correct in this complex use.
        /// </summary>
        public kImageSizeMode ImageSizeMode
        {
            get { return m_image_size_mode; }
            set
            {
                kImageSizeMode enable = value;
                // An unchanged value returns early, so setting the same mode twice does not mark
                // the document as modified.
                if (enable == m_image_size_mode)
                    return;
                m_image_size_mode = enable;
                SetRhinoDocModFlag();
            }
        }

        /// <summary>
        /// New objects start in Pixels mode at 72 dpi (Display) with 300000 total pixels.
        /// </summary>
        private kImageSizeMode m_image_size_mode = kImageSizeMode.Pixels;

        /// <summary>
        /// The numeric values are stored in the file as ints. Reordering the members changes how
        /// existing files are read.
        /// </summary>
        public enum kImageSizeMode
        {
            Pixels,
            Inches,
            Millimeters
        }




        /// <summary>
        /// Set the render resolution mode. Custom is picked if user changes height or width.
        /// </summary>
        public RenderResolutionModeType RenderResolutionMode
        {
            get { return m_render_resolution_mode_type; }
            set
            {
                RenderResolutionModeType enable = value;
                if (enable == m_render_resolution_mode_type) return;
                m_render_resolution_mode_type = enable;
                SetRhinoDocModFlag();
            }
        }
        private RenderResolutionModeType m_render_resolution_mode_type;

        /// <summary>
        /// These values are stored in the file as ints, so the member order must stay fixed.
        /// </summary>
        public enum RenderResolutionModeType
        {
            Pixels,
            ImageSize,
            ViewportResolution
        }



        /// <summary>
        /// Set the mode for Resolution. 
        /// </summary>
        public KResolutionDpiMode ResolutionDPIMode
        {
            get { return m_resolution_dpi_mode; }
            set
            {
                if (value != m_resolution_dpi_mode)
                {
                    m_resolution_dpi_mode = value;
                    SetRhinoDocModFlag();
                }
            }
        }
        private KResolutionDpiMode m_resolution_dpi_mode = KResolutionDpiMode.Display;

        /// <summary>
        /// These explicit values are written to the file. Keep them stable.
        /// </summary>
        public enum KResolutionDpiMode
        {
            Custom = 0,
            Display = 1,
            Draft = 2,
            Normal = 3,
            High = 4
        }

        /// <summary>
        /// The preset dpi values for each KResolutionDpiMode, kept as enum values. For example,
        /// High gives 300.0 from ResolutionDpi.
        /// </summary>
        public enum ResolutionDPI
        {
            Display = 72,
            Draft = 100,
            Normal = 150,
            High = 300
        }



        /// <summary> 
        /// The render resolution pixel dpi.
        /// </summary>
        public double ResolutionDpi
        {
            get
            {
                // Custom mode and any unknown stored value both fall back to
                // m_custom_resolution_dpi.
                switch (ResolutionDPIMode)
                {
                    case KResolutionDpiMode.Display:
                        return (double)ResolutionDPI.Display;
                    case KResolutionDpiMode.Draft:
                        return (double)ResolutionDPI.Draft;
                    case KResolutionDpiMode.Normal:
                        return (double)ResolutionDPI.Normal;
                    case KResolutionDpiMode.High:
                        return (double)ResolutionDPI.High;
                    case KResolutionDpiMode.Custom:
                        return m_custom_resolution_dpi;
                    default:
                        return m_custom_resolution_dpi;
                }
            }
        }
        private double m_custom_resolution_dpi = 72.0;


        /// <summary>
        /// The render resolution pixel dpi.
        /// </summary>
        public double CustomResolutionDPI
        {
            get { return m_custom_resolution_dpi; }
            set 
            { 
                if (value != m_custom_resolution_dpi)
                {
                    m_custom_resolution_dpi = value;
                    SetRhinoDocModFlag();
                }
            }
        }



        /// <summary>
        /// Set the pixel size to keep the aspect ratio.
        /// </summary>
        public bool LockAspectRatio
        {
            get { return m_lock_aspect_ratio; }
            set 
            {
                if (value != m_lock_aspect_ratio)
                {
                    m_lock_aspect_ratio = value;
                    SetRhinoDocModFlag();
                }
            }
        }
        private bool m_lock_aspect_ratio;


        /// <summary>
        /// The render resolution total pixels.
        /// </summary>
        public int RenderResolutionTotalPixels
        {
            // The value is clamped to at least 100 on read and on write. A stored 0 reads back as
            // 100.
            get { return Math.Max(100, m_render_resolution_total_pixels); }
            set
            {
                // The clamp runs before the change test, so setting 50 and then 80 marks the
                // document only once, since both store 100.
                int pixels = Math.Max(100, value);
                if (pixels != m_render_resolution_total_pixels)
                {
                    m_render_resolution_total_pixels = pixels;
                    SetRhinoDocModFlag();
                }
            }
        }
        /// <summary>
        /// With an empty viewport this gives about 548 by 547 pixels, from sqrt(300000) ≈ 547.7.
        /// </summary>
        private int m_render_resolution_total_pixels = 300000;



        /// <summary>
        /// From Rhino. 
        /// Compute width and height in pixels of a decent "preview" image of
        /// an object with the given width, height, and pixel count.  This tool
        /// is used to compute preview image sizes for cameras, viewports, lights,
        /// and material textures.
        /// </summary>
        /// <returns>
        /// True if width and height return.  Returns false if input is incorrect.
        /// </returns>
        protected bool GetImageSize(double width, double height, int imagePixelCount, out int pixelWidth, out int pixelHeight)
        {
            // Example: a 1600x900 viewport with 300000 pixels. The aspect becomes 1.778:1 and
            // coefficient = sqrt(300000/1.778) ≈ 410.8, which gives 730x411, or 300030 pixels.
            // Non-positive sizes, non-finite sizes or a zero count return false with 0x0.
            bool rc = false;
            if (width > 0.0 && height > 0.0 && UnsafeNativeMethods.OnIsvalidDouble(width) > 0 && UnsafeNativeMethods.OnIsvalidDouble(height) > 0 && imagePixelCount > 0)
            {
               // Only compute image size for images with valid width AND height
               // reduce aspect if either dimension is too large
               if (width > height)
               {
                  // When one side is tiny, dividing could exceed int range, so the aspect is
                  // capped at int.MaxValue instead.
                  if (height < 1.0 && width > height * 2147483647.0)
                     width = 2147483647.0;
                  else
                     width = width / height;    // dividing makes width bigger
                  height = 1.0;
               }
               else
               {
                  if (width < 1.0 && height > width * 2147483647.0)
                     height = 2147483647.0;
                  else
                     height = height / width;   // dividing makes height bigger
                  width = 1.0;
               }

               // compute picture size given the aspect ratio computed above.
               // The factor "coefficient" is used to compute the pixel height and
               // pixel width so that result area is close to imagePixelSize, but is 
               // proportional to the width and height args.
               double coefficient = Math.Sqrt(imagePixelCount / (width * height));

               // Each side is capped at int.MaxValue so the later int cast cannot overflow.
               if (coefficient * width > 2147483647)      // make sure we don't go over the image size limit
                   coefficient = 2147483647 / width;
               if (coefficient * height > 2147483647)     // make sure we don't go over the image size limit
                   coefficient = 2147483647 / height;

               double doppixelWidth = Math.Floor(coefficient * width + 0.5);
               if (doppixelWidth < 1.0)
                  doppixelWidth = 1.0;
               else if (doppixelWidth > 2147483647.0)
                  doppixelWidth = 2147483647.0;

               double doppixelHeight = Math.Floor(coefficient * height + 0.5);
               if (doppixelHeight < 1.0)
                  doppixelHeight = 1.0;
               else if (doppixelHeight > 2147483647.0)
                  doppixelHeight = 2147483647.0;

               // The values are already whole numbers after Math.Floor. Rounding here only
               // converts them to int.
               pixelWidth = (int)Math.Round(doppixelWidth);
               pixelHeight = (int)Math.Round(doppixelHeight);

               rc = true;
            }
            else
            {
               // The out values must be set on the failure path too. Callers treat 0x0 together
               // with false as the signal to fall back.
               pixelHeight = pixelWidth = 0;
            }
            return rc;
        }

        /// <summary>
        /// Compute the pixel size for this camera.
        /// </summary>
        public Size RenderResolution
        {
            get
            {
                // Each mode has its own rule. Any path that does not return ends at 640x480.
                RenderResolutionModeType render_resolution_mode = RenderResolutionMode;
                switch (render_resolution_mode) 
                {
                    case RenderResolutionModeType.ViewportResolution:
                        var view = FlamingoDoc.CalculateViewToRender();
                        return Util.RhinoViewportSize(view);

                    case RenderResolutionModeType.Pixels:
                        Size viewport_size = Util.RhinoViewportSize(FlamingoDoc.CalculateViewToRender());
                        Size pixel_size = new Size();
                        if (viewport_size.IsEmpty)
                        {
                            // With no viewport, the size is a near-square: height is the rounded
                            // square root of the pixel count, and width is the count divided by
                            // that height, rounded.
                            pixel_size.Height = (int)Math.Round(Math.Sqrt(RenderResolutionTotalPixels));
                            pixel_size.Width = (int)Math.Round(RenderResolutionTotalPixels / (double)pixel_size.Height);
                        }
                        else
                        {
                            int computed_image_pixel_width;
                            int computed_image_pixel_height;
                            if (GetImageSize(viewport_size.Width, viewport_size.Height, RenderResolutionTotalPixels, out computed_image_pixel_width, out computed_image_pixel_height))
                            {
                                pixel_size.Width = computed_image_pixel_width;
                                pixel_size.Height = computed_image_pixel_height;
                            } 
                            else
                            {
                                pixel_size.Height = (int)Math.Round(Math.Sqrt(RenderResolutionTotalPixels));
                                // This fallback uses integer division, so the width is truncated
                                // rather than rounded. For 300000 pixels that gives 548x547.
                                pixel_size.Width = RenderResolutionTotalPixels / pixel_size.Height;
                            }
                        }
                        return pixel_size;

                    case RenderResolutionModeType.ImageSize:
                        if (FlamingoDoc.RhinoDoc != null)
                        {
                            // ImageSize mode takes its size from the local copy if there is one,
                            // otherwise from the active document's settings.
                            RenderSettings rdd_current_settings = OnRenderSettings;
                            if (rdd_current_settings != null)
                                return rdd_current_settings.ImageSize;
                        }
                        break;
                }

                // This default is used when ImageSize mode has no document or settings available.
                return new Size(640, 480);
            }
        }



        /// <summary>
        /// These are the settings for the selected render device which is only Flamingo.
        /// The options set are for the Rhino image sizes.
        /// It would not do to set just the values for size and resolution with these settings.
        /// </summary>
        public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
        {
            // Chunk version 1.0. The write order here must match the read order in ReadDocumentNXt
            // field for field.
            bool rc = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 0);
            if (rc)
            {
                rc = ArchiveHelper.WriteDouble(archive, m_custom_resolution_dpi);
                if (rc) rc = ArchiveHelper.WriteInt(archive, (int)m_image_size_mode);
                if (rc) rc = ArchiveHelper.WriteInt(archive, m_render_resolution_total_pixels);
                if (rc) rc = ArchiveHelper.WriteInt(archive, (int)m_render_resolution_mode_type);
                if (rc) rc = ArchiveHelper.WriteInt(archive, (int)m_resolution_dpi_mode);

                // A bool records whether local render settings follow, so the reader knows whether
                // to read them.
                if (rc) rc = ArchiveHelper.WriteBool(archive, m_render_settings != null);
                if (rc && m_render_settings != null)
                    ArchiveHelper.WriteRenderSettings(archive, m_render_settings);

                // The chunk is always closed once it has been opened, even after a failed field
                // write, so the archive stays balanced.
                if (! archive.EndWrite3dmChunk())
                    rc = false;
            }
            return rc;
        }

        /// <summary>
        /// Read back our settings and settup the render resolution settings.
        /// </summary>
        public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, BinaryArchiveReader archive, FileReadOptions options, bool bOpening)
        {
            int major_version, minor_version;
            // Only major version 1 is parsed. Other versions are skipped whole by EndRead3dmChunk,
            // which leaves the current values in place.
            bool rc = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out major_version, out minor_version);
            if (rc)
            {
                if (major_version == 1)
                {
                    // Enum values are read into int locals that start at the current values. A
                    // stored number that no switch case matches leaves the field unchanged.
                    int image_size_mode = (int)m_image_size_mode;
                    int render_resolution_mode = (int)m_render_resolution_mode_type;
                    int resolution_dpi_mode = (int)m_resolution_dpi_mode;
                    bool is_use_custom_render_resolution_dpi = false;

                    // The dpi and pixel count are read straight into their fields, with no range
                    // check or clamp at this point.
                    rc = ArchiveHelper.ReadDouble(archive, ref m_custom_resolution_dpi);
                    if (rc) rc = ArchiveHelper.ReadInt(archive, ref image_size_mode);
                    if (rc) rc = ArchiveHelper.ReadInt(archive, ref m_render_resolution_total_pixels);
                    if (rc) rc = ArchiveHelper.ReadInt(archive, ref render_resolution_mode);
                    if (rc) rc = ArchiveHelper.ReadInt(archive, ref resolution_dpi_mode);

                    // The render-settings block is present only if the writer stored true here.
                    if (rc) rc = ArchiveHelper.ReadBool(archive, ref is_use_custom_render_resolution_dpi);
                    if (rc && is_use_custom_render_resolution_dpi)
                        rc = ArchiveHelper.ReadRenderSettings(archive, out m_render_settings);

                    switch (image_size_mode)
                    {
                        case (int)kImageSizeMode.Pixels:
                            m_image_size_mode = kImageSizeMode.Pixels;
                            break;

                        case (int)kImageSizeMode.Inches:
                            m_image_size_mode = kImageSizeMode.Inches;
                            break;

                        case (int)kImageSizeMode.Millimeters:
                            m_image_size_mode = kImageSizeMode.Millimeters;
                            break;

                    }

                    switch (render_resolution_mode)
                    {
                        case (int)RenderResolutionModeType.Pixels:
                            m_render_resolution_mode_type = RenderResolutionModeType.Pixels;
                            break;

                        case (int)RenderResolutionModeType.ImageSize:
                            m_render_resolution_mode_type = RenderResolutionModeType.ImageSize;
                            break;

                        case (int)RenderResolutionModeType.ViewportResolution:
                            m_render_resolution_mode_type = RenderResolutionModeType.ViewportResolution;
                            break;
                    }


                    switch (resolution_dpi_mode)
                    {
                        case (int)KResolutionDpiMode.Custom:
                            m_resolution_dpi_mode = KResolutionDpiMode.Custom;
                            break;

                        case (int)KResolutionDpiMode.Display:
                            m_resolution_dpi_mode = KResolutionDpiMode.Display;
                            break;

                        case (int)KResolutionDpiMode.Draft:
                            m_resolution_dpi_mode = KResolutionDpiMode.Draft;
                            break;

                        case (int)KResolutionDpiMode.High:
                            m_resolution_dpi_mode = KResolutionDpiMode.High;
                            break;

                        case (int)KResolutionDpiMode.Normal:
                            m_resolution_dpi_mode = KResolutionDpiMode.Normal;
                            break;
                    }
                }

                // The chunk is always closed after a successful open, so reading continues at the
                // right offset even when a field read failed.
                if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
                    rc = false;
            }
            return rc;
        }
    }
}
