using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using TallaVel;

namespace FlamingoNXtNet
{
	/// <summary>
	/// Button that shows a scaled preview of an MArImageMap, opens a file dialog on click, and with
	/// the dropper checkbox lets the user pick a mask color from the preview.
	/// </summary>
	public class FlamingoNXtImageMapButton:Button
	{
		/// <summary>
		/// Browse button clicked or other events that cause the file path of image map change 
		/// </summary>
		public event EventHandler BrowseFileNameChanged;

		
		/// <summary>
		/// Mask color changed because the user has picked a color on the image map, by clicking the button or change 
		/// mask color in the color dialog after clicking the color button
		/// </summary>
		public event EventHandler MaskColorChanged;

		/// <summary>
		/// Called once per preview pixel when masked colors are shown; the handler writes the
		/// displayed color into destPixel, and iX/iY are image map coordinates rather than button
		/// coordinates.
		/// </summary>
		public delegate void PixelMaskEventHandler(int x, int y, ref int[] colorMask, ref byte[] srcPixel, ref byte[] destPixel);

		/// <summary>
		/// Deal with every pixel of the image.  Set the background image of this button control as the size of it client area, 
		/// and it will display scaled-down image of this map, masked by color
		/// </summary>
		public PixelMaskEventHandler PixelMask;

		/// <summary>
		/// Constructure to initial all control
		/// </summary>
		public FlamingoNXtImageMapButton()
		{
			InitializeComponent();
			try
			{
				// A missing or unloadable cursor file leaves m_CursorDropper null, and every use
				// of the dropper cursor checks for that.
				string CurPath=Util.FindFile("Dropper.cur");  
				if (null != CurPath && CurPath.Length>0)   {
					m_CursorDropper = new Cursor(CurPath);
				}
			}
			catch (Exception ex) 
			{
				Util.PrintExceptionMessage(ex, FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo initialize image map button general exception", 338));
			}
		}
		/***************************************************************************
		*  Replace a control in form to an imagemap instance of FlamingoNXtImageMap
		***************************************************************************/
		public static FlamingoNXtImageMapButton ReplaceControl(Control.ControlCollection controls, Button controlToReplace, string sName)
		{
			FlamingoNXtImageMapButton native = null;

			if (null != controls && null != controlToReplace) {

				native = new FlamingoNXtImageMapButton();

				if (null != native) {
					TableLayoutPanel tablePanel = controls.Owner as TableLayoutPanel;

					int iColumnSpan = 1;
					int iRowSpan = 1;
					int iRow = 0;
					int iColumn = 0;

					if (null != tablePanel) {
						iColumn = tablePanel.GetColumn(controlToReplace);
						iRow = tablePanel.GetRow(controlToReplace);
						iColumnSpan = tablePanel.GetColumnSpan(controlToReplace);
						iRowSpan = tablePanel.GetRowSpan(controlToReplace);

						tablePanel.Controls.Remove(controlToReplace);
					}
					
					// The control is removed from both collections so the replacement never sits
					// beside the old button; with no TableLayoutPanel owner only this removal
					// applies.
					controls.Remove(controlToReplace);

					//these are the properties that need to be carried to the new button from the one being deleted
					native.Location = controlToReplace.Location;
					native.Name = sName;
					native.Size = new System.Drawing.Size(controlToReplace.Width, controlToReplace.Height);
					native.TabIndex = controlToReplace.TabIndex;
					
					if (null != tablePanel) {
						native.Anchor = controlToReplace.Anchor;
						// Span, row and column are read before the old control is removed, because
						// the panel no longer reports them once the control is gone.
						tablePanel.SetColumnSpan(native, iColumnSpan);
						tablePanel.SetRowSpan(native, iRowSpan);
						tablePanel.Controls.Add(native, iColumn, iRow);
					} else {
						controls.Add(native);
					}
				}
			}

			// Returns null when either argument is null, and the old button is then left in place.
			return native;
		}
     
		
		public void InitImageMapButton(
		    bool bShowMaskedColors
		    , bool bForceToBlit
			, Button btnColor
			, Label lblColor
			, CheckBox chkbxDropper 
			, TextBox txtbxPath 
			, Button btnBrowse
			, ToolTip tt
			, Label lblSize
			)
		{
			m_bShowMaskedColors = bShowMaskedColors;
			m_ForceToBlit = bForceToBlit;
			m_ColorButton = btnColor;
			m_ColorLabel = lblColor;
			m_SizeLabel = lblSize;
			m_DropperCheckBox = chkbxDropper;
			m_PathTextBox = txtbxPath;
			m_BrowseButton = btnBrowse;
			m_ToolTip = tt;
			if (null != m_BrowseButton)
			{
				// Handlers are added on every call, so calling this twice on the same buttons
				// opens the dialog or picker twice per click.
				m_BrowseButton.Click += new EventHandler(BrowseButton_Click);
			}
			if (null != ColorButton)
			{
				ColorButton.Click += new EventHandler(ColorButton_Click);
			}
			
			if (null != m_PathTextBox) {
			    // The path is only changed through the browse dialog, which keeps m_sFindFileName
			    // and the text box in agreement.
			    m_PathTextBox.ReadOnly = true;
			}
			
			if (null != ImageMap)
			{
				if (null != ColorButton) {
					ColorButton.BackColor =Util.ArNxtColorToDrawColor(ImageMap.MaskColor);
				}
				m_buttonImage_MouseEnterColor = Util.ArNxtColorToDrawColor(ImageMap.MaskColor);
			}
			UpdateSizeLabel();
		}
		private void UpdateSizeLabel()
		{
			if (null != SizeLabel && null==ImageMap)
			{
				SizeLabel.Text = "";
			}
			else if (null != SizeLabel)
			{
				SizeLabel.Text = String.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Width = {0}, Height = {1}", 274), ImageMap.Width, ImageMap.Height);
			}
		}
		/// <summary>
		/// Draw image assigned to this control, scaled down, with mask (Mark some parts of image.  We are going to show mask color and the origin color before masking)
		/// </summary>
		/// <returns>bool</returns>
		public bool DrawButtonMask()
		{
			if (null != BackgroundImage)
			{
				// MaskType 0 always blits when masked colors are shown, and MaskType 2 always
				// blits when they are not; any other type is redrawn pixel by pixel.
				bool forceToBlit = ForceToBlit;
				if (!forceToBlit && null != ImageMap) {
					if (ShowMaskedColors) {
						forceToBlit = 0 == ImageMap.MaskType;
					} else {
						if (2 ==ImageMap.MaskType) {
							forceToBlit = true;
						}
					}
				}
				if (null == ImageMap || forceToBlit)//just blit the image 
				{
					if (null != m_MasterPreview)
					{
						try
						{
							using (Graphics g = Graphics.FromImage(BackgroundImage)) 
							{
								g.InterpolationMode = InterpolationMode.Default;
								// Blitting copies m_MasterPreview, the unmasked scaled render kept
								// by RefreshButtonBitmap, so it returns false until a file has
								// been rendered at least once.
								g.DrawImage(m_MasterPreview, 0, 0, m_MasterPreview.Width, m_MasterPreview.Height);
							}
							return true;
						}
						catch
						{
						}
					}
				} 
				else//color and mask pixel
				{
					//do the mask
					try
					{
						int[] colorMask = new int[3]{Util.AppSettings.TextureDialog.MainTabMakedColor.R, Util.AppSettings.TextureDialog.MainTabMakedColor.G, Util.AppSettings.TextureDialog.MainTabMakedColor.B};
						System.Drawing.Rectangle rectBk = BackgroundImageRectangle;
						float fScale = BackgroundImageScale;
						using (Graphics g = Graphics.FromImage(BackgroundImage)) 
						{
							g.Clear(SystemColors.ButtonFace);
							Bitmap result = BackgroundImage as Bitmap;
							// Rows run down to the bitmap bottom, because
							// BackgroundImageRectangleF offsets the preview so that it sits at the
							// bottom edge.
							for (int j = rectBk.Top, iEnd = BackgroundImage.Height; j < iEnd; j++)
							{
								for (int i = rectBk.Left, iEndW = Math.Min(rectBk.Right, BackgroundImage.Width); i < iEndW; i++)
								{
									byte r = 0;
									byte g1 = 0;
									byte b = 0;
									byte a = 0;
									// Dividing by the scale maps a preview pixel back to the
									// image; with a scale of 0.5, preview column 10 past the left
									// edge reads image column 20.
									int iX = (int)((i - rectBk.Left) / fScale);
									int iY = (int)((j - rectBk.Top) / fScale);
									if (ImageMap.Pixel(iX, iY, ref r, ref g1, ref b, ref a))
									{
										if (m_bShowMaskedColors) {
											byte[] normalColor = { r, g1, b }; 
											byte[] maskedColor = { r, g1, b };
											// PixelMask must be set whenever masked colors are
											// shown; if it is null the exception is swallowed, and
											// the partly drawn result is then shown.
											PixelMask.Invoke(iX, iY, ref colorMask, ref normalColor, ref maskedColor);
											// The image map's rows run bottom-up, so the row is
											// flipped inside the preview rectangle; for a 100-high
											// bitmap, j = 0 writes row 99.
											result.SetPixel(i, rectBk.Top + (iEnd - 1 - j), Color.FromArgb(255, maskedColor[0], maskedColor[1], maskedColor[2]));
										} else {
											result.SetPixel(i, rectBk.Top + (iEnd - 1 - j), Color.FromArgb(255, r, g1, b));
										}
									}
								}
							}
						}

						return true;
					}
					catch
					{
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Calculate current scaling
		/// </summary>
		/// <returns>float</returns>
        public float BackgroundImageScale
        {
            get
            {
                if  (null != BackgroundImage && null != ImageMap)
				{
					// The image is only scaled down, never up; a 200x100 map in a 100x100 button
					// gives min(1, 0.5, 1) = 0.5.
					return Math.Min(
						1, 
						Math.Min(
							(float)BackgroundImage.Width / ImageMap.Width, 
							(float)BackgroundImage.Height / ImageMap.Height)
						);
				}
				return 1;
            }
        }
		
		
		/// <summary>
		/// Calculate background image rectangle (in floating point). That's also where we show the scaled-down image
		/// </summary>
		/// <returns>RectangleF</returns>
        public RectangleF BackgroundImageRectangleF
        {
            get {
				RectangleF rRect = RectangleF.FromLTRB(0, 0, ClientRectangle.Right, ClientRectangle.Bottom);
				if (null != BackgroundImage && null != ImageMap)
				{
					float fScale = BackgroundImageScale;
					rRect.Width = ImageMap.Width * fScale;
					rRect.Height = ImageMap.Height * fScale;
					// Pushes the preview to the bottom of the bitmap; a 50-high preview in a
					// 100-high button starts at y = 50.
					if (BackgroundImage.Height > rRect.Height)
					{
						rRect.Offset(0, BackgroundImage.Height - rRect.Height);
					}
				}
				return rRect;
            }
        }
		
		/// <summary>
		/// Calculate background image rectangle
		/// </summary>
		/// <returns>Rectangle</returns> 
        public Rectangle BackgroundImageRectangle
        {
            get {
				RectangleF rTemp = BackgroundImageRectangleF;
				return Rectangle.FromLTRB((int)rTemp.Left, (int)rTemp.Top, 
					(int)rTemp.Right, (int)rTemp.Bottom);
            }
        }
        
		/// <summary>
		/// Calculate image map rectangle (in floating point).
		/// </summary>
		/// <returns>RectangleF</returns>
        public RectangleF ImageMapRectangleF
        {
            get {
				if (null != ImageMap)
				{
					return RectangleF.FromLTRB(0, 0, ImageMap.Width, ImageMap.Height);
				}
				return RectangleF.Empty;
            }
        }
        
		/// <summary>
		/// Calculate image map rectangle as Int32(non-floating Point)
		/// </summary>
		/// <returns>Rectangle</returns> 
        public Rectangle ImageMapRectangle
        {
            get {
				RectangleF rTemp = ImageMapRectangleF;
				return Rectangle.FromLTRB((int)rTemp.Left, (int)rTemp.Top, 
					(int)rTemp.Right, (int)rTemp.Bottom);
            }
        }
		/// <summary>
		/// Assign the image map shown by this button
		/// </summary>
		/// <param name="imap">current imagemap</param>
		public void SetImageMap(ref MArImageMap imap)
		{
			m_ImageMap = imap;
			if (null != ImageMap)
			{
				if (null != ColorButton)
				{
					ColorButton.BackColor = ColorButton.Enabled ? 
						Util.ArNxtColorToDrawColor(ImageMap.MaskColor) : 
						SystemColors.ButtonFace;
				}
				m_buttonImage_MouseEnterColor = Util.ArNxtColorToDrawColor(ImageMap.MaskColor);
			}
			// A null map clears the file name, so the preview stays empty.
			SetImageFile(null == imap ? null : imap.Name);
		}
		
		/// <summary>
		/// Initialize background image in 32bit RGBA format
		/// </summary>
		/// <returns>bool result</returns>
		protected bool InitBackgroundImage()
		{
			bool result = false;
			try
			{
				BackgroundImageLayout = ImageLayout.Center;
				if (null != BackgroundImage)
				{
					// The old bitmap is disposed before it is replaced, so no GDI handle is held
					// after a resize or a blit mode change.
					BackgroundImage.Dispose();
				}
				BackgroundImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, PixelFormat.Format32bppArgb);
				
				using (Graphics g = Graphics.FromImage(BackgroundImage))
				{
					g.FillRectangle(SystemBrushes.ButtonFace, 0, 0, 
						BackgroundImage.Width, 
						BackgroundImage.Height); 
				}
				result = true;
			}
			catch (Exception ex)
			{
				Util.PrintExceptionMessage(ex, FlamingoNXtNet.UI.Localization.LocalizeString("Error creating image button bitmap", 339));
				BackgroundImage = null;
			}
			return result;
		}
		/// <summary>
		/// Initialize record image file name. Call after bitmap is changed.
		/// </summary>
		/// <param name="sFileName">file path of bitmap image file</param>
		public void SetImageFile(string sFileName)
		{
			m_sFileName = sFileName;
			// Cleared so that RefreshButtonBitmap resolves the path again from the map's own name.
			m_sFindFileName = "";
			RefreshButtonBitmap();
		}
		/// <summary>
		/// Set image to button image
		/// </summary>
        public void RefreshButtonBitmap()
		{
			if (null == BackgroundImage)
			{
				if (!InitBackgroundImage())
				{
					RhUtil.RhinoApp().Print(String.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo error loading image file \"{0}\"", 1130), m_sFileName));
				}
			}
			if (null != BackgroundImage)
			{
				//paint the image
				using (Graphics g = Graphics.FromImage(BackgroundImage)) 
				{
					g.Clear(SystemColors.ButtonFace);
					if (!string.IsNullOrEmpty(m_sFileName))
					{
						try
						{
							//initialize find file path
							m_sFindFileName = ImageMap.MapName;
							if (string.IsNullOrEmpty(m_sFindFileName))
							{
								m_sFindFileName = m_sFileName;
							}
							
							bool imapSetOK = null != ImageMap && ImageMap.Width > 0 && ImageMap.Height > 0;
							
							if (imapSetOK)
							{
								//create a appropriate bitmap for ths image file
								using (Bitmap imageMapBmp = new Bitmap(ImageMap.Width, ImageMap.Height, PixelFormat.Format32bppArgb))
								{
									Color c = SystemColors.ButtonFace;
									for (int j = 0; j < imageMapBmp.Height; j++)
									{
										for (int i = 0; i < imageMapBmp.Width; i++)
										{
											byte r = 0;
											byte g1 = 0;
											byte b = 0;
											byte a = 0;
											if (ImageMap.Pixel(i, j, ref r, ref g1, ref b, ref a))
											{
												// The image map's rows run bottom-up, so row j is
												// written to Height - j - 1 to show the image
												// upright.
												imageMapBmp.SetPixel(i, imageMapBmp.Height - j - 1, Color.FromArgb(a, r, g1, b));
											}
											else
											{
												imageMapBmp.SetPixel(i, imageMapBmp.Height - j - 1, c);
											}
										}
									}
									
									g.InterpolationMode = InterpolationMode.HighQualityBicubic;

									g.DrawImage(imageMapBmp, BackgroundImageRectangleF, ImageMapRectangleF, GraphicsUnit.Pixel);
									
									if (null != m_MasterPreview)
									{
										m_MasterPreview.Dispose();
									}
									// Keeps the unmasked scaled render so that DrawButtonMask can
									// restore it without reading every pixel again.
									m_MasterPreview = new Bitmap(BackgroundImage);
									DrawButtonMask();
								}
							}
							
							SetPathName(m_sFindFileName);
							Text = string.Empty;
							if (!imapSetOK && string.IsNullOrEmpty(m_sFileName)){
								string sNotSpecified = FlamingoNXtNet.UI.Localization.LocalizeString("Image file not specified", 340);
								SetPathName(sNotSpecified);
								Text = FlamingoNXtNet.UI.Localization.LocalizeString("Empty", 341);
							}
						}
						catch (Exception ex){
							Util.PrintExceptionMessage(ex, string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo set image file \"{0}\" general exception", 342), m_sFileName));
						}
					}
				}
			}
			// A loaded image hides the caption, so the assign prompts show when no image is
			// assigned or its file could not be loaded.
			if (!String.IsNullOrEmpty(m_sFileName) && null != ImageMap && ImageMap.Width > 0 && ImageMap.Height > 0)
			{
				Text = string.Empty;
			}
			else if (String.IsNullOrEmpty(m_sFileName))
			{
				Text = FlamingoNXtNet.UI.Localization.LocalizeString("Click here to assign", 965);
			}
			else
			{
				Text = String.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Cannot find '{0}',click here to assign", 966), Path.GetFileName(m_sFileName));
			}
			UpdateSizeLabel();
		}
		
		/// <summary>
		/// Set image file name to connected text box
		/// </summary>
		/// <param name="sPath">full path of the image to be loaded, if use path text box</param>
		private void SetPathName(string sPath)
		{
			if (null != PathTextBox)
			{
				PathTextBox.Text = sPath;
				if (null != FormToolTip)
				{
					FormToolTip.SetToolTip(PathTextBox, sPath);
				}
			}
			if (null != FormToolTip)
			{
				FormToolTip.SetToolTip(this, sPath);
			}
		}
		private bool TrackPreviewImage()
		{
			return
				null != ImageMap
				&& (null != DropperCheckBox)
				&& DropperCheckBox.Checked
				&& null != ColorButton
				&& 1 == ImageMap.MaskType;
		}
		
		/// <summary>
		/// Calculate image pixel color from mouse position
		/// </summary>
		/// <param name="e">Mouse event parameter</param>
		/// <param name="x">x-coordinate</param>
		/// <param name="y">y-coordinate</param>
		/// <returns></returns>
		private bool BitmapPointFromMouseEventArgs(MouseEventArgs e, out int x, out int y)
		{
			x = y = -1;
			if (TrackPreviewImage())
			{
				//see if the mouse event is inside the image
				Rectangle bkRect = BackgroundImageRectangle;
				if (e.X >= bkRect.Left && e.X < bkRect.Right && 
					e.Y >= bkRect.Top && e.Y < bkRect.Bottom)
				{
					int iWidthOffset = e.X - bkRect.Left;
					int iHeightOffset = e.Y - bkRect.Top;
					float fScale = BackgroundImageScale;
					// Rounds rather than truncates, so x can reach the image width at the right
					// edge; Pixel must tolerate that index.
					x = OnUtil.ON_Round(iWidthOffset / fScale);
					y = OnUtil.ON_Round(iHeightOffset / fScale);
				}
			}
			// Both coordinates stay at -1 when tracking is off or the mouse is outside the
			// preview, so false means "not on the image".
			return x >= 0 && y >= 0;
		}
		/// <summary>
		/// Event handler for color button, calls ArColorPicker
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ColorButton_Click(object sender, EventArgs e)
		{
			if (null != ImageMap)
			{
				ArNxtColor inFlr = ImageMap.MaskColor;
				ArNxtColor inAtl = ImageMap.MaskColor;
				Util.ColorPicker(this, ref inFlr);
                // Compares RGB only, so a picker result that differs only in alpha raises no
                // event.
                if (!Util.ArNxtColorCompareRGB(inFlr, inAtl))
                {
					ImageMap.MaskColor = inFlr;
					ColorButton.BackColor = Util.ArNxtColorToDrawColor(inFlr);
					if (null != ColorLabel)
					{
						ColorLabel.Text = Util.ColorToString(ColorButton.BackColor, false);
					}
					ColorButton.Invalidate();
					if (DrawButtonMask())
					{
						Refresh();
					}
					if (null != MaskColorChanged)
					{
						MaskColorChanged.Invoke(this, e);
					}
				}
			}
			UpdateSizeLabel();
        }
		
		/// <summary>
		/// Set image file path by file dialog
		/// </summary>
		/// <param name="sender"></param> 
		/// <param name="e"></param>
		protected void BrowseButton_Click(object sender, EventArgs e)
		{
			//get the curret filename
			if (null != ImageMap)
			{
				string sFinalFile = m_sFindFileName;
				//get the new filename
				if (Util.GetBitmapOpenFileDialog(this, ref sFinalFile))
				{
					// A case-insensitive compare treats a pick of the same file, in any letter
					// case, as no change.
					if (0 != String.Compare(sFinalFile, m_sFindFileName, true))
					{
						MArImageMap map = new MArImageMap();
						// The file is loaded into a temporary map first, so that a bad file never
						// disturbs the current ImageMap.
						if (map.Init(sFinalFile))
						{
							ImageMap.Init(sFinalFile);
							SetImageFile(sFinalFile);
							Refresh();
							if (null != BrowseFileNameChanged)
							{
								BrowseFileNameChanged.Invoke(this, e);
							}
						}
						else
						{
							MessageBox.Show(FlamingoNXtNet.UI.Localization.LocalizeString("Error loading bitmap file", 343), FlamingoNXtNet.UI.Localization.LocalizeString("Decal Error", 344), 
                                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
				}
			}
		}
		public void RefreshBitmap()
		{
			if (!string.IsNullOrEmpty(m_sFindFileName))
			{
				string sOldFile = m_sFindFileName;
				string sOldFileName = m_sFileName;
				// Clearing both names forces a full reload, and the saved names are put back
				// afterwards because SetImageFile replaced them with sOldFile.
				m_sFileName = string.Empty;
				m_sFindFileName = string.Empty;
				Util.Toolkit().ReloadAllInternalImages();
				ImageMap.Init(sOldFile);
				SetImageFile(sOldFile);//sets up button backgrounds
				m_sFileName = sOldFileName;
				m_sFindFileName = sOldFile;
				Refresh();
			}
		}
		/// <summary>
		/// Button click event handling or mouse event handling
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param> 
		/// <seealso cref="MouseEventArgs"/> 
		void FlamingoNXtImageMapButton_MouseClick(object sender, MouseEventArgs e)
		{
			bool bConvered = false;
			//if clicked on the image, then get a color from the image
			if (null != ColorButton)
			{
				int iX = -1;
				int iY = -1;
				bConvered = BitmapPointFromMouseEventArgs(e, out iX, out iY);
				if (bConvered)
				{
					byte r = 0;
					byte g = 0;
					byte b = 0;
					
					// Picking uses the image row flipped, because preview rows are top-down and
					// the map's rows are bottom-up.
					ImageMap.Pixel(iX, ImageMap.Height - 1 - iY,  ref r,  ref g,  ref b);
					// Only a real color change writes the mask color and raises MaskColorChanged.
					Color old = m_buttonImage_MouseEnterColor;
					ColorButton.BackColor = Color.FromArgb(255, r, g, b);
					if (null != ColorLabel)
					{
						ColorLabel.Text = Util.ColorToString(ColorButton.BackColor, false);
					}
					m_buttonImage_MouseEnterColor = ColorButton.BackColor;
					if (old != ColorButton.BackColor)
					{
						ImageMap.MaskColor = new ArNxtColor(r, g, b);
						if (DrawButtonMask())
						{
							Refresh();
						}
						if (null != MaskColorChanged)
						{
							MaskColorChanged.Invoke(this, e);
						}
					}
				}
			}
			if (!bConvered)
			{
				// Any click outside the dropper area falls back to browsing for a file.
				BrowseButton_Click(sender, e);
			}
		}
		/// <summary>
		/// Track mouse Enter, record current mouse cuesor
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void FlamingoNXtImageMapButton_MouseEnter(object sender, EventArgs e)
		{
			if (null != ColorButton)
			{
				m_buttonImageCursor = Cursor;
				m_buttonImage_MouseEnterColor = ColorButton.BackColor;
				if (TrackPreviewImage() && null != m_CursorDropper)
				{
					Cursor = m_CursorDropper;
				}
			}
		}
		
		/// <summary>
		/// Track mouse leave, cursor change back
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void FlamingoNXtImageMapButton_MouseLeave(object sender, EventArgs e)
		{
			if (null != ColorButton)
			{
				// The same restore runs twice, and running it again changes nothing once the
				// cursor and color are back.
				if (null != m_buttonImageCursor && m_buttonImageCursor != Cursor)
				{
					Cursor = m_buttonImageCursor;
				}
				if (TrackPreviewImage())
				{
					ColorButton.BackColor = m_buttonImage_MouseEnterColor;
					if (null != ColorLabel)
					{
						ColorLabel.Text = Util.ColorToString(ColorButton.BackColor, false);
					}
				}
				if (null != m_buttonImageCursor && m_buttonImageCursor != Cursor)
				{
					Cursor = m_buttonImageCursor;
				}
				if (TrackPreviewImage())
				{
					ColorButton.BackColor = m_buttonImage_MouseEnterColor;
					if (null != ColorLabel)
					{
						ColorLabel.Text = Util.ColorToString(ColorButton.BackColor, false);
					}
				}
			}
		}
		void FlamingoNXtImageMapButton_MouseMove(object sender, MouseEventArgs e)
		{
			if (null != ColorButton)
			{
				int x = -1;
				int y = -1;
				if (BitmapPointFromMouseEventArgs(e, out x, out y))
				{
					if (null != m_CursorDropper && Cursor != m_CursorDropper)
					{
						Cursor = m_CursorDropper;
					}
					byte r = 0;
					byte g = 0;
					byte b = 0;
					ImageMap.Pixel(x, ImageMap.Height - 1 - y, ref r, ref g, ref b);
					ColorButton.BackColor = Color.FromArgb(255, r, g, b);
					if (null != ColorLabel)
					{
						ColorLabel.Text = Util.ColorToString(ColorButton.BackColor, false);
						// Returns early only when a label exists; either way the preview color
						// stays on the button until the mouse leaves.
						return;
					}
				}
				else if (TrackPreviewImage())
				{
					// Off the image, the color saved at mouse enter is shown again, so hover
					// previews are never kept.
					ColorButton.BackColor = m_buttonImage_MouseEnterColor;
					if (null != ColorLabel)
					{
						ColorLabel.Text = Util.ColorToString(ColorButton.BackColor, false);
					}
					if (null != m_CursorDropper && Cursor == m_CursorDropper)
					{
						Cursor = (null == m_buttonImageCursor ? Cursors.Arrow : m_buttonImageCursor);
					}
				}
			}
		}
		
		public MArImageMap ImageMap
		{
		    get
			{
				return m_ImageMap;
			}
		}

		public string FileName
		{
			get
			{
				return m_sFileName;
			}
		}

		public string FindFileName
		{
			get
			{
				return m_sFindFileName;
			}
		}
		
		public bool ShowMaskedColors
		{
			get
			{
				return m_bShowMaskedColors;
			}
			set
			{
				if (m_bShowMaskedColors != value)
				{
					m_bShowMaskedColors = value;
					if (null != ImageMap)
					{
						DrawButtonMask();
						Refresh();
					}
				}
			}
		}
		public bool ForceToBlit
		{
			get
			{
				return m_ForceToBlit;
			}
			set
			{
				if (ForceToBlit != value)
				{
					m_ForceToBlit = value;
					if (null != ImageMap)
					{
						// The bitmap is rebuilt here, but m_MasterPreview is not, so blitting
						// shows the last render.
						InitBackgroundImage();
						DrawButtonMask();
						Refresh();
					}
				}
			}
		}
		public Button ColorButton
		{
			get
			{
				return m_ColorButton;
			}
		}
		public Label ColorLabel
		{
			get
			{
				return m_ColorLabel;
			}
		}
		public CheckBox DropperCheckBox
		{
			get
			{
				return m_DropperCheckBox;
			}
		}
		public TextBox PathTextBox
		{
			get
			{
				return m_PathTextBox;
			}
		}
		public Button BrowseButton
		{
			get
			{
				return m_BrowseButton;
			}
		}
		public ToolTip FormToolTip
		{
			get
			{
				return m_ToolTip;
			}
		}
		public Label SizeLabel
		{
			get
			{
				return m_SizeLabel;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && null != components)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// FlamingoNXtImageMapButton
			// 
			this.MouseLeave += new System.EventHandler(this.FlamingoNXtImageMapButton_MouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FlamingoNXtImageMapButton_MouseMove);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FlamingoNXtImageMapButton_MouseClick);
			this.MouseEnter += new System.EventHandler(this.FlamingoNXtImageMapButton_MouseEnter);
			this.ResumeLayout(false);
			
		}
		
		private MArImageMap m_ImageMap;
		protected Color m_DefaultButtonColor = Color.Gray;
		protected string m_sFileName = "";
		protected string m_sFindFileName = "";
		protected Bitmap m_MasterPreview;
		protected Cursor m_CursorDropper;
		protected Cursor m_buttonImageCursor;
		protected Color m_buttonImage_MouseEnterColor = new Color();
		protected bool m_bShowMaskedColors = true;
		protected bool m_ForceToBlit; 
		
		//form section 
		protected Button m_ColorButton;
		protected Label m_ColorLabel;
		protected CheckBox m_DropperCheckBox;
		
		protected TextBox m_PathTextBox;
		protected Button m_BrowseButton;
		protected ToolTip m_ToolTip;
		protected Label m_SizeLabel;
		
		private System.ComponentModel.IContainer components;
		
	}
}
