using System;
using System.Windows.Forms;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using FlamingoNXtSDK;

namespace FlamingoNXtNet
{
	/////////////////////////////////////////////////////////////////////////////
	//
	// Rendering resolution settings - this is a standalone class
	//
	public class FlamingoNXtRenderResolutionSettings : IDisposable
    {
		/// <summary>
		/// Render resolution mode
		/// </summary>
		public enum kRenderResolutionMode
		{
			/// <summary>
			/// Saved as an int. ReadDocumentNXt maps 0, 1, 2 back to these members, so the order
			/// must not change.
			/// </summary>
			kPixels	,	// Use pixel width and height, and aspect ratio to define resolution
			kImageSize,	// Specify an image size (width and height) to define resolution
			kViewportResolution // Use viewport resolution for rendering
		};
		/// <summary>
		/// Image size mode
		/// </summary>
		public enum kImageSizeMode
		{
			/// <summary>
			/// Saved as an int. ReadDocumentNXt maps 0, 1, 2 back to these members in this order.
			/// </summary>
			kPixels,	// specify pixel resolution
			kInches,	// specify inches resolution
			kMillimeters // specify millimeters resolution
		};
		/// <summary>
		///  Resolution DPI mode
		/// </summary>
		public enum kResolutionDPIMode
		{
			/// <summary>
			/// Saved as an int, with 0 to 4 mapped back in ReadDocumentNXt. These are indices, not
			/// dots per inch; see kResolutionDPI for the actual values.
			/// </summary>
			kCustom, 	// Use custom resolution
			kDisplay, 	// Specifies a resolution of 72 dots per inch
			kDraft,  // Specifies a resolution of 100 dots per inch
			kNormal, // Specifies a resolution of 150 dots per inch
			kHigh    // Specifies a resolution of 300 dots per inch
		};
		/// <summary>
		/// Dots per inch values of the resolution modes.
		/// </summary>
		public enum kResolutionDPI
		{
			/// <summary>
			/// Actual dots per inch returned by ResolutionDPI for the matching mode.
			/// </summary>
			kDisplay = 72,
			kDraft = 100,
			kNormal = 150,
			kHigh = 300
		}

		// Implementation
        On3dmRenderSettings m_On3dmRenderSettings;
		private CFlamingoNXtArDoc m_FlamingoDoc; // For getting rhino document since render
						  // settings are stored in the rhino doc
		bool m_bSetRhinoDocModFlag = true; // Turn on/off Rhino doc set modified flag, default is true

		// Saved Render resoultion settings
        kRenderResolutionMode m_RenderResolutionMode;
        kImageSizeMode m_ImageSizeMode;
		/// <summary>
		/// Defaults to display mode, with the custom value starting at 72 dpi to match.
		/// </summary>
		kResolutionDPIMode m_ResolutionDPIMode = kResolutionDPIMode.kDisplay; // default to display
        double m_CustomResolutionDPI = (double)kResolutionDPI.kDisplay;
		bool m_bLockAspectRatio;
		/// <summary>
		/// Default total of 300000 pixels. The property never reports less than 100.
		/// </summary>
		int m_iRenderResolutionTotalPixels = 300000;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="doc">document instance</param>
		/// <param name="bSetRhinoDocModFlag">params used to set rhino doc modified flag</param>
		/// <param name="bUseLocalRenderSettings">true if the render settings used are local</param>
		public FlamingoNXtRenderResolutionSettings(CFlamingoNXtArDoc doc, bool bSetRhinoDocModFlag, bool bUseLocalRenderSettings)
		{
			if(null == doc)
				throw new ArgumentNullException("doc");

			m_FlamingoDoc = doc;
			// With local settings, a separate object is built from the Rhino document's settings,
			// or from defaults when there is no document. Without them the field stays null and
			// OnRenderSettings reads from the document on each call.
			if(bUseLocalRenderSettings && doc.RhinoDoc != null)
				m_On3dmRenderSettings = new On3dmRenderSettings(doc.RhinoDoc.Properties().RenderSettings());
			else if(bUseLocalRenderSettings)
				m_On3dmRenderSettings = new On3dmRenderSettings();
			m_bSetRhinoDocModFlag = bSetRhinoDocModFlag;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="src">Source object source</param>
		public FlamingoNXtRenderResolutionSettings(FlamingoNXtRenderResolutionSettings src)
		{
			if (null == src)
				throw new ArgumentNullException("src");
			CopyFrom(src);
		}

		/// <summary>
		/// Destroys the settings class
		/// </summary>
		public void Dispose()
		{
			// The field is nulled after disposal, so a second call does nothing.
			if(m_On3dmRenderSettings != null)
				m_On3dmRenderSettings.Dispose();
			m_On3dmRenderSettings = null;
		}


		/// <summary>
		/// Copy given source to 'this'
		/// </summary>
		/// <param name="src">Source object source</param>
		public void CopyFrom(FlamingoNXtRenderResolutionSettings src)
		{
			m_bSetRhinoDocModFlag = src.m_bSetRhinoDocModFlag;
			m_CustomResolutionDPI = src.m_CustomResolutionDPI;
			m_FlamingoDoc = src.m_FlamingoDoc;
			m_ImageSizeMode = src.m_ImageSizeMode;
			m_iRenderResolutionTotalPixels = src.m_iRenderResolutionTotalPixels;
			m_RenderResolutionMode = src.m_RenderResolutionMode;
			m_ResolutionDPIMode = src.m_ResolutionDPIMode;

			// The old instance is disposed, and a new one is built from the source. Disposing
			// either object therefore leaves the other's instance alive.
			if(m_On3dmRenderSettings != null)
				m_On3dmRenderSettings.Dispose();
			m_On3dmRenderSettings = null;

			if(null != src.m_On3dmRenderSettings)
				m_On3dmRenderSettings = new On3dmRenderSettings(src.m_On3dmRenderSettings);
		}

		/// <summary>
		/// Compares these settings with other settings
		/// </summary>
		/// <param name="other">other settings</param>
		/// <returns>true if this is same as other</returns>
		public bool SameAs(FlamingoNXtRenderResolutionSettings other)
		{
			// Local render settings count as equal when both are present or both are absent. Their
			// contents are not compared.
			if (other == null) return false;

			return
			// memberwise compare - id
			this.m_bSetRhinoDocModFlag == other.m_bSetRhinoDocModFlag &&
			this.m_CustomResolutionDPI == other.m_CustomResolutionDPI &&
			this.m_FlamingoDoc ==  other.m_FlamingoDoc &&
			this.m_ImageSizeMode == other.m_ImageSizeMode &&
			this.m_iRenderResolutionTotalPixels == other.m_iRenderResolutionTotalPixels &&
			this.m_RenderResolutionMode == other.m_RenderResolutionMode &&
			this.m_ResolutionDPIMode == other.m_ResolutionDPIMode &&
			( (m_On3dmRenderSettings == null && other.m_On3dmRenderSettings == null) ||
			( m_On3dmRenderSettings != null && null != other.m_On3dmRenderSettings));
		}


		/// <summary>
		/// Read only method for on render settings get it from cached object or get it
		/// from rhino doc members.
		/// </summary>
        public On3dmRenderSettings OnRenderSettings
		{
			get
			{
				// With no local copy, each get builds a new object from the document. It returns
				// null when there is no Rhino document.
				return m_On3dmRenderSettings != null ? m_On3dmRenderSettings : 
					(FlamingoDoc != null && FlamingoDoc.RhinoDoc != null) ? new On3dmRenderSettings(FlamingoDoc.RhinoDoc.Properties().RenderSettings()) : null;
		
			}
		}

		/// <summary>
		/// Gets the rendering document for which these settings apply
		/// </summary>
		public CFlamingoNXtArDoc FlamingoDoc { get { return m_FlamingoDoc;} }

		/// <summary>
		/// Turns on/off modification of rhino doc modified flag
		/// </summary>
		public bool DoSetRhinoDocModFlag 
		{
			get
			{
				return m_bSetRhinoDocModFlag;
			}
			set
			{
				m_bSetRhinoDocModFlag = value;
			}
		}

		/// <summary>
		/// Sets rhino doc dirty ff the document pointer isnt NULL
		/// m_bSetRhinoDocModFlag is true
		/// </summary>
		private void SetRhinoDocModFlag()
		{
			// m_FlamingoDoc is assumed non-null here. The constructor rejects a null doc, and
			// CopyFrom takes the source's doc.
			if(m_bSetRhinoDocModFlag && m_FlamingoDoc.RhinoDoc != null)
				m_FlamingoDoc.RhinoDoc.SetModifiedFlag(true);
		}


		/// <summary>
		/// Renders resolution mode
		/// </summary>
		public kRenderResolutionMode RenderResolutionMode 
		{
			get
			{
				return m_RenderResolutionMode;
			}
			set
			{
				kRenderResolutionMode val = ( value );
				// Every setter marks the document modified only on an actual change, so
				// reassigning the same value leaves the document clean.
				if (val != m_RenderResolutionMode)
				{
					m_RenderResolutionMode = val;
					SetRhinoDocModFlag();
				}
			}
		}	

		/// <summary>
		/// Available image size modes
		/// </summary>
		public kImageSizeMode ImageSizeMode 
		{
			get
			{
				return m_ImageSizeMode;
			}
			set
			{
				kImageSizeMode val = ( value );
				if (val != m_ImageSizeMode)
				{
					m_ImageSizeMode = val;
					SetRhinoDocModFlag();
				}
			}
		}	

		/// <summary>
		///  Renders the pixel resolution for image mode kPixel
		/// </summary>
		public kResolutionDPIMode ResolutionDPIMode
		{
			get
			{
				return m_ResolutionDPIMode;
			}
			set
			{
				if (value != m_ResolutionDPIMode)
				{
					m_ResolutionDPIMode = value;
					SetRhinoDocModFlag();
				}
			}
		}
		/// <summary>
		/// Gets resolution dpi corresponding to ResolutionDPIMode
		/// </summary>
		public double ResolutionDPI
		{
			get
			{
				// Custom and any unrecognised mode both return m_CustomResolutionDPI.
				switch(ResolutionDPIMode)
				{
					case kResolutionDPIMode.kDisplay:
						return (double)kResolutionDPI.kDisplay;
					case kResolutionDPIMode.kDraft:
						return (double)kResolutionDPI.kDraft;
					case kResolutionDPIMode.kNormal:
						return (double)kResolutionDPI.kNormal;
					case kResolutionDPIMode.kHigh:
						return (double)kResolutionDPI.kHigh;
					case kResolutionDPIMode.kCustom:
					default:
						return m_CustomResolutionDPI;
				}
			}
		}
		/// <summary>
		///  Renders the custom pixel resolution for image mode kPixel
		/// </summary>
		public double CustomResolutionDPI 
		{
			get
			{
				return m_CustomResolutionDPI;
			}
			set
			{		
				if (value != m_CustomResolutionDPI)
				{
					m_CustomResolutionDPI = value;
					SetRhinoDocModFlag();
				}
			}
		}	

		/// <summary>
		/// Lock aspect ration between height and width
		/// </summary>
		public bool LockAspectRatio
		{
			get
			{
				return m_bLockAspectRatio;
			}
			set
			{
				if (value != m_bLockAspectRatio)
				{
					m_bLockAspectRatio = value;
					SetRhinoDocModFlag();
				}
			}
		}

		/// <summary>
		/// Render image resolution total pixel count
		/// </summary>
		public int RenderResolutionTotalPixels 
		{
			get
			{
				// Clamped to at least 100 in both getter and setter, so a smaller value read from
				// a file still reports as 100.
				return Math.Max(100, m_iRenderResolutionTotalPixels);
			}
			set
			{
				int val = Math.Max(100, value);
				// The comparison uses the clamped value. Setting 50 while 100 is stored is
				// therefore no change.
				if (val != m_iRenderResolutionTotalPixels)
				{
					m_iRenderResolutionTotalPixels = val;
					SetRhinoDocModFlag();
				}
			}
		}

		/// <summary>
		/// Gets image size based on width and height of viewport
		/// </summary>
		/// <param name="width">viewport width</param>
		/// <param name="height">viewport height</param>
		/// <param name="image_pixel_count">pixel count</param>
		/// <param name="pixel_width">image width</param>
		/// <param name="pixel_height">image height</param>
		/// <returns>true if success</returns>
		protected bool GetImageSize(double width, double height, int image_pixel_count, out int pixel_width, out int pixel_height)
		{
			bool rc = false;
		  
			// Non-positive or invalid sizes, or a zero pixel count, give 0x0 and return false.
			if( width > 0.0 && height > 0.0 && OnUtil.ON_IsValid(width) && OnUtil.ON_IsValid(height) && image_pixel_count > 0)
			{
			  // The shorter side is normalised to 1 and the longer side becomes the ratio, capped
			  // at int.MaxValue. For example, 800x600 becomes 1.333 x 1.
			  if(width <= height) {
				if(width < 1.0 && height > width * 2147483647.0) {
				  height = 2147483647.0;
				} else {
				  height /= width;
				}
				width = 1.0;
			  } else {
				if(height < 1.0 && width > height * 2147483647.0) {
				  width = 2147483647.0;
				} else {
				  width /= height;
				}
				height = 1.0;
			  }

			  // The scale is chosen so the area matches the pixel count. For example, 300000 at
			  // 1.333 x 1 gives sqrt(225000) = 474.3, so the size is 632 x 474.
			  double scale = Math.Sqrt(image_pixel_count/(width*height));
			  // Keeps each scaled side within the int range.
			  if(scale*width > 2147483647.0) {
				scale = 2147483647.0/width;
			  }
			  if(scale*height > 2147483647.0) {
				scale = 2147483647.0/height;
			  }
			  {
				double d = Math.Floor(scale*(double)width + 0.5);

				// Each side is at least 1 pixel.
				if(d < 1.0){ d = 1.0;}
				else if( d > 2147483647.0){ d = 2147483647.0;}
				double e = Math.Floor(scale*(double)height + 0.5);

				if(e < 1.0){ e = 1.0;}
				else if( e > 2147483647.0){ e = 2147483647.0;}

				pixel_width = OnUtil.ON_Round(d); 
				pixel_height = OnUtil.ON_Round(e); 
				rc = true;
			  }
			}
			else
			{
				pixel_height = pixel_width = 0;
			}
				
			return rc;
		}

		/// <summary>
		/// Read only property to get render resoulution
		/// </summary>
		public System.Drawing.Size RenderResolution 
		{
			get
			{
				switch (RenderResolutionMode)
				{
					case kRenderResolutionMode.kViewportResolution:
						return Util.RhinoViewportSize(FlamingoDoc.CalculateViewToRender());
					case kRenderResolutionMode.kPixels:
						{
							System.Drawing.Size vp_size = Util.RhinoViewportSize(FlamingoDoc.CalculateViewToRender());
							System.Drawing.Size size = new System.Drawing.Size();
							if(vp_size.IsEmpty)
							{
								// With no viewport size, the image is near-square. For example,
								// 300000 gives a height of 548 and a width of round(547.45) = 547.
								size.Height = OnUtil.ON_Round(Math.Sqrt(RenderResolutionTotalPixels));
								size.Width = OnUtil.ON_Round((double)RenderResolutionTotalPixels/size.Height);
							}
							else
							{
								int width, height;
								if(GetImageSize((double)vp_size.Width, (double)vp_size.Height, RenderResolutionTotalPixels, out width, out height))
								{
									size.Width = width;
									size.Height = height;
								}
								else
								{
									size.Height = OnUtil.ON_Round(Math.Sqrt(RenderResolutionTotalPixels));
									// Integer division here truncates instead of rounding. For
									// example, 300000/548 gives 547.
									size.Width = RenderResolutionTotalPixels/size.Height;
								}
							}
							return size;
						}
					case kRenderResolutionMode.kImageSize:
						// Image size mode needs a Rhino document. Without one, the 640x480
						// fallback below applies.
						if( FlamingoDoc.RhinoDoc != null )
						{
							IOn3dmRenderSettings render_settings = OnRenderSettings;
							if( render_settings != null )
								return new System.Drawing.Size(render_settings.m_image_width, render_settings.m_image_height);
						}
						break;
				}
				// Fallback for kImageSize without a document or settings, and for any unmatched
				// mode.
				return new System.Drawing.Size(640, 480);
			}
		}


		/// <summary>
		/// Save this module chunk in the storage
		/// </summary>
		/// <param name="doc">flamingo nxt doc</param>
		/// <param name="archive">opennurbs archive</param>
		/// <param name="options">rhino save options</param>
		/// <returns>true if success</returns>
		public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, MIROZO.OpenNURBS.OnBinaryArchive archive, MIROZO.Rhino.IRhinoFileWriteOptions options)
		{
			// Chunk version 1. The field order written here must match the order read in
			// ReadDocumentNXt.
			bool rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
			if(rc)
			{
				rc = archive.WriteDouble(m_CustomResolutionDPI) &&
				archive.WriteInt((int)(m_ImageSizeMode)) &&
				archive.WriteInt(m_iRenderResolutionTotalPixels) &&
				archive.WriteInt((int)(m_RenderResolutionMode)) &&
				archive.WriteInt((int)(m_ResolutionDPIMode)) && 
				archive.WriteBool(null != m_On3dmRenderSettings);
				if(rc && m_On3dmRenderSettings != null)
					m_On3dmRenderSettings.Write(ref archive);
				// The chunk is closed whenever it was opened, even after a failed write, so the
				// archive stays balanced.
				if (!archive.EndWrite3dmChunk())
					rc = false;
			}
			return rc;
		}

		/// <summary>
		/// Read chunk from document storage
		/// </summary>
		/// <param name="doc">flamingo nxt doc</param>
		/// <param name="archive">opennurbs archive</param>
		/// <param name="options">rhino read options</param>
		/// <param name="bOpening">true for opening doc</param>
		/// <returns>true if success</returns>
		public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, MIROZO.OpenNURBS.OnBinaryArchive archive, MIROZO.Rhino.IRhinoFileReadOptions options, bool bOpening)
		{
			int chunk_version = 0;
			int value_of_saved_chunk = 0;
			bool bHasChunk = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref chunk_version, ref value_of_saved_chunk);

			if(bHasChunk)
			{
				// read
				if (1 == chunk_version)
				{
					// Temporaries are seeded with the current values. Because the switches below
					// have no default, an unknown stored int leaves the field unchanged.
					int temp_ImageSizeMode     = (int)m_ImageSizeMode;
					int temp_RenderResolutionMode      = (int)m_RenderResolutionMode;
					int temp_ResolutionDPIMode      = (int)m_ResolutionDPIMode;
					bool bHasOn3dmRenderSettings = false;
					
					// If a read fails partway, fields read before the failure keep their new
					// values.
					bHasChunk = archive.ReadDouble(ref m_CustomResolutionDPI) &&
						archive.ReadInt(ref temp_ImageSizeMode) &&
						archive.ReadInt(ref m_iRenderResolutionTotalPixels) &&
						archive.ReadInt(ref temp_RenderResolutionMode) &&
						archive.ReadInt(ref temp_ResolutionDPIMode) &&
					    archive.ReadBool(ref bHasOn3dmRenderSettings);
					if(bHasChunk)
					{
						if(bHasOn3dmRenderSettings)
						{
							// When no local settings exist, they are created from the document's
							// settings and then overwritten by the stored ones.
							if(null == m_On3dmRenderSettings)
								m_On3dmRenderSettings = new On3dmRenderSettings(doc.RhinoDoc.Properties().RenderSettings());
							bHasChunk = m_On3dmRenderSettings.Read(ref archive);
						}
					}
					switch (temp_ImageSizeMode)
					{
						case 1:
							m_ImageSizeMode = kImageSizeMode.kInches;
							break;
						case 2:
							m_ImageSizeMode = kImageSizeMode.kMillimeters;
							break;
						case 0:
							m_ImageSizeMode = kImageSizeMode.kPixels;						
							break;
					}

					switch (temp_RenderResolutionMode)
					{
						case 1:
							m_RenderResolutionMode = kRenderResolutionMode.kImageSize;
							break;
						case 2:
							m_RenderResolutionMode = kRenderResolutionMode.kViewportResolution;
							break;
						case 0:
							m_RenderResolutionMode = kRenderResolutionMode.kPixels;						
							break;
					}

					switch (temp_ResolutionDPIMode)
					{
						case 0:
							m_ResolutionDPIMode = kResolutionDPIMode.kCustom;						
							break;
						case 1:
							m_ResolutionDPIMode = kResolutionDPIMode.kDisplay;
							break;
						case 2:
							m_ResolutionDPIMode = kResolutionDPIMode.kDraft;
							break;
						case 4:
							m_ResolutionDPIMode = kResolutionDPIMode.kHigh;						
							break;
						case 3:
							m_ResolutionDPIMode = kResolutionDPIMode.kNormal;						
							break;
					}
				}
				// The chunk is closed for any version. An unknown version is skipped with the
				// settings unchanged, and the method returns true.
				if (!archive.EndRead3dmChunk())
					bHasChunk = false;
			}
			// Returns false when the chunk is absent or a read fails.
			return bHasChunk;
		}
    }
}
