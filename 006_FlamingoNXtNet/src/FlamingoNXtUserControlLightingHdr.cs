/*
 * Edits the HDR image settings of the active CFlamingoNXtArDoc: file, rotation, intensity,
 * mirroring, saturation and sky channel, for the target chosen by the parent lighting control's
 * Which. ResetControls copies document values into the controls while m_bSuspendControlNotify is
 * set, so the change handlers do not write those values back. When the flag is clear, each handler
 * converts its control's value, writes it to the document only if it differs, and raises the light
 * and Rhino modified flags. The document holds rotation in radians and the numeric box shows
 * degrees. The azimuth button and the numeric box are kept in step through a second guard flag.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using TallaVel;
using Rhino;
using Rhino.UI;
using MIROZO.OpenNURBS;
using MIROZO.WinForms;

namespace FlamingoNXtNet
{
    public partial class FlamingoNXtUserControlLightingHdr : UserControl
    {
        #region constructors

        /// <summary>
        /// Only builds the designer controls. It leaves the parent lighting control, setup and help
        /// components unset, so Which cannot be read on an instance made this way.
        /// </summary>
        FlamingoNXtUserControlLightingHdr()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parent is stored before InitializeComponent. The container is created when the
        /// designer made none, because the setup and help components register in it and are
        /// disposed with it in Dispose. The azimuth handler is attached here, not in the designer
        /// file.
        /// </summary>
        public FlamingoNXtUserControlLightingHdr(FlamingoNXtDockBarUserControlLighting lightingUserControl)
        {
            m_LightingUserControl = lightingUserControl;

            InitializeComponent();

            if (components == null)
                components = new System.ComponentModel.Container();

            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);

            m_SetUpComponent.AttachedToUserControl = this;

            m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_CONTROL_PANEL_LIGHTING_HDRI", true, components);

            buttonHdrRotation.AzimuthChanged += new AzDisplayButton.AzimuthChangedEventHandler(buttonHdrRotation_AzmuthChanged);
        }
        #endregion

        #region From MIROZOUserControl and overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        #endregion

        #region members

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        Rhino.UI.Help.HelpComponent m_HelpComponent;

        // the flamingo ui control that created me
        protected FlamingoNXtDockBarUserControlLighting m_LightingUserControl;

        // when true, all control value changes like what we tell them our internal
        // values are set to, so we do not accidentally nudge these values.
        protected bool m_bSuspendControlNotify = false;

        // when true, we were called, as a result of a change in the values in the
        // dialog box azimuth button, as opposed to the numeric updown containing
        // the same values.
        protected bool m_bOnButtonHdrRotation_AzmuthChanged = false;

        // which lighting do we manipulate?
        public FlamingoNXtDockBarUserControlLighting LightingUserControl
        {
            get { return m_LightingUserControl; }
        }

        // we either edit the background or skylight
        int Which
        {
            get { return LightingUserControl.Which; }
        }

        // cache for the filename of the image that is loaded into BrowseHdr
        string m_sBgHdrFilenameLoaded = "";
        #endregion

        #region local helpers

        public void ResetControls(ref CFlamingoNXtArDoc doc)
        {
            // While this flag is set, the value and selection changes below are ignored by the
            // handlers, so loading the panel does not mark the document modified.
            m_bSuspendControlNotify = true;

            UpdateHdrImageButton(ref doc);

            if (doc == null)
            {
                SkyIntensity.Enabled = false;
            }
            else
            {
                // Only when Which is 3 are intensity and saturation editable. The other controls
                // stay enabled either way.
                bool bEnable = Which == 3;

                SkyIntensity.Enabled = bEnable;
                labelIntensity.Enabled = bEnable;
                numericUpDownSaturation.Enabled = bEnable;
                labelSaturation.Enabled = bEnable;

                // This second call normally returns at once through the filename cache, because
                // the call above has already loaded the same file.
                UpdateHdrImageButton(ref doc);

                Util.InitNumericUpDownControl(SkyIntensity, 0f, 100000f, doc.HdrIntensity);
                // The document holds radians and the box shows degrees, so a stored rotation of
                // π/2 appears as 90.
                Util.InitNumericUpDownControl(HdrRotation, (double)-180, (double)180, doc.HdrRotation * 180F / OnUtil.On_PI);

                buttonHdrRotation.Azimuth = doc.HdrRotation;
                Mirror.Checked = doc.GetBgHdrMirrored(Which);

                comboBoxSkyChannel.SelectedIndex = doc.SkyChannel;

                Util.InitNumericUpDownControl(numericUpDownSaturation, (double)0, (double)1, (double)doc.GetBgHdrSaturation(Which));
            }

            m_bSuspendControlNotify = false;
        }

        #region helpers

        /// <summary>
        /// Clears the filename cache so the next update loads again, shrinks the button to a square
        /// of its height and shows the assign prompt. It always returns false, so callers can
        /// return its result directly.
        /// </summary>
        bool LoadNullImage()
        {
            m_sBgHdrFilenameLoaded = "";
            BrowseHdr.BackgroundImage = null;
            BrowseHdr.Size = new System.Drawing.Size(BrowseHdr.Height, BrowseHdr.Height);
            BrowseHdr.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Click here to assign", 974);
            return false;
        }

        bool UpdateHdrImageButton(ref CFlamingoNXtArDoc doc)
        {
            if (doc == null)
                return LoadNullImage();

            #region set the button_HdrFilename to show the thumbnail of doc.bgHdrFilename
            string sFilenameToLoad = doc.GetBgHdrFilename(Which);
            // The comparison ignores case. An empty cache never matches, so the first call always
            // loads. Every failure path calls LoadNullImage, which empties the cache again, so
            // only a successful load stays cached.
            if (m_sBgHdrFilenameLoaded.Length > 0 &&
                string.Compare(m_sBgHdrFilenameLoaded, sFilenameToLoad, true) == 0)
            {
                return true; // loaded already!
            }
            m_sBgHdrFilenameLoaded = sFilenameToLoad == null ? "" : sFilenameToLoad;

            try
            {
                using (MArHdrImage hdrImage = new MArHdrImage())
                {
                    #region load the image, make a bitmap
                    if (doc == null ||
                         string.IsNullOrEmpty(sFilenameToLoad) ||
                         false == hdrImage.Init(sFilenameToLoad))
                    {
                        LoadNullImage();

                        if (doc != null && !string.IsNullOrEmpty(sFilenameToLoad))
                        {
                            BrowseHdr.Text = string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Cannot find '{0}',click here to assign", 975),
                                                                     Path.GetFileName(sFilenameToLoad));
                        }
                        return false;
                    }

                    // The button keeps the image's aspect ratio. A 2048x1024 image on a 40 pixel
                    // high button gives width 80 and a scale of 2048/80 = 25.6 image pixels per
                    // button pixel. That one scale serves both axes.
                    float aspect = (float)hdrImage.XRes / (float)hdrImage.YRes;
                    BrowseHdr.Width = (int)((float)BrowseHdr.Height * aspect);

                    float fOneOverImageSizeFloat = (float)hdrImage.XRes / (float)BrowseHdr.Width;

                    Bitmap hdrBitmap = new Bitmap(BrowseHdr.Width, BrowseHdr.Height,
                                                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                    #region fill the hdrBitmap with pixels from the hdr image
                    ArNxtColor rad = new ArNxtColor();
                    for (int y = 0; y < hdrBitmap.Height; y++)
                    {
                        for (int x = 0; x < hdrBitmap.Width; x++)
                        {
                            // Nearest-neighbour sampling: the +.5 rounds, and the clamp keeps the
                            // last column inside the image.
                            int px = (int)((float)x * fOneOverImageSizeFloat + .5f);
                            px = Math.Max(0, Math.Min(hdrImage.XRes - 1, px));

                            // Rows are read in reverse, so bitmap row 0 samples image row
                            // (Height-1)*scale and the image's bottom-up row order shows upright.
                            int py = (int)((float)(hdrBitmap.Height - y - 1) * fOneOverImageSizeFloat + .5f);
                            py = Math.Max(0, Math.Min(hdrImage.YRes - 1, py));

                            hdrImage.Color(px, py, ref rad);

                            // Radiance is scaled by 255 and clamped, so components above 1.0 show
                            // as 255 and negatives as 0. Alpha is always opaque.
                            hdrBitmap.SetPixel(x, y, Color.FromArgb(255,
                                            Math.Max(0, Math.Min(255, (int)(rad.m_r * 255f + .5f))),
                                            Math.Max(0, Math.Min(255, (int)(rad.m_g * 255f + .5f))),
                                            Math.Max(0, Math.Min(255, (int)(rad.m_b * 255f + .5f)))));
                        }
                    }
                    #endregion

                    // The azimuth button's hot spot is drawn onto the thumbnail before it is
                    // assigned to the button.
                    buttonHdrRotation.DrawHotSpotInPreview(hdrBitmap);

                    BrowseHdr.BackgroundImageLayout = ImageLayout.Stretch;
                    BrowseHdr.BackgroundImage = hdrBitmap;
                    BrowseHdr.Text = string.Empty;
                    #endregion
                }
                return true;
            }
            catch { }

            // Any exception from loading or drawing lands here. The user is told only when a
            // filename was set, and the button falls back to the assign prompt.
            if (sFilenameToLoad != null && sFilenameToLoad.Length > 0)
            {
                MessageBox.Show(this, string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Unable to load HDR file\n\"{0}\"", 760),
                                                        sFilenameToLoad));
            }
            return LoadNullImage();
            #endregion
        }

        private void BrowseHdr_Click(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = Util.ActiveDoc();
            if (doc != null)
            {
                string sFilename = null;
                // The dialog opens on the current file for this target. A null result means the
                // user cancelled, and nothing changes.
                Util.GetHdrFileNameDialog(this, true, true, doc.GetBgHdrFilename(Which), out sFilename);

                if (sFilename != null)
                {
                    doc.SetBgHdrFilename(sFilename, Which);
                    doc.ModifiedFlags.SetLightFlags(true);
                    doc.SetRhinoDocModifiedFlag(true);
                    // A newly chosen name misses the cache and reloads. Choosing the same file
                    // again, in any letter case, is a cache hit and keeps the existing thumbnail.
                    UpdateHdrImageButton(ref doc);
                }
            }
        }
        #endregion

        /// <summary>
        /// Converts the button's azimuth from radians to degrees and clamps it to ±180. The flag
        /// tells HdrRotation_ValueChanged, should this assignment raise it, not to write the value
        /// back into the button that produced it.
        /// </summary>
        private void buttonHdrRotation_AzmuthChanged(object sender, MouseEventArgs e)
        {
            m_bOnButtonHdrRotation_AzmuthChanged = true;
            HdrRotation.Value = Util.ClampDecimal(Math.Max(-180d, Math.Min(180d, buttonHdrRotation.Azimuth * 180F / OnUtil.On_PI)));
            m_bOnButtonHdrRotation_AzmuthChanged = false;
        }

        private void HdrRotation_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bSuspendControlNotify)
            {
                // Converts degrees back to radians: 90 becomes π/2. This value goes both to the
                // document and to the button.
                float r = Decimal.ToSingle(HdrRotation.Value) * (float)OnUtil.On_PI / 180F;

                CFlamingoNXtArDoc doc = Util.ActiveDoc();
                // The exact float comparison skips writes, and the modified flags, when the value
                // did not change.
                if ((doc != null) &&
                        (doc.HdrRotation != r))
                {
                    doc.HdrRotation = r;
                    doc.ModifiedFlags.SetLightFlags(true);
                    doc.SetRhinoDocModifiedFlag(true);
                }

                // The button is redrawn even with no active document, unless the change came from
                // the button itself.
                if (!m_bOnButtonHdrRotation_AzmuthChanged)
                {
                    buttonHdrRotation.Azimuth = r;
                    buttonHdrRotation.Invalidate();
                }
            }
        }

        private void SkyIntensity_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bSuspendControlNotify)
            {
                // Written to the document without conversion. ResetControls sets the control's
                // range to 0 to 100000.
                float i = Decimal.ToSingle(SkyIntensity.Value);

                CFlamingoNXtArDoc doc = Util.ActiveDoc();
                if ((doc != null) &&
                        (doc.HdrIntensity != i))
                {
                    doc.HdrIntensity = i;
                    doc.ModifiedFlags.SetLightFlags(true);
                    doc.SetRhinoDocModifiedFlag(true);
                }
            }
        }

        private void Mirror_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bSuspendControlNotify)
            {
                // The mirror flag is kept per target, so both the read and the write pass Which.
                CFlamingoNXtArDoc doc = Util.ActiveDoc();
                if ((doc != null) &&
                        (doc.GetBgHdrMirrored(Which) != Mirror.Checked))
                {
                    doc.SetBgHdrMirrored(Mirror.Checked, Which);
                    doc.ModifiedFlags.SetLightFlags(true);
                    doc.SetRhinoDocModifiedFlag(true);
                }
            }
        }

        private void numericUpDownSaturation_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bSuspendControlNotify)
            {
                // Saturation is per target as well. ResetControls limits the control to 0 to 1.
                float s = Decimal.ToSingle(numericUpDownSaturation.Value);

                CFlamingoNXtArDoc doc = Util.ActiveDoc();
                if ((doc != null) &&
                            (doc.GetBgHdrSaturation(Which) != s))
                {
                    doc.SetBgHdrSaturation(s, Which);
                    doc.ModifiedFlags.SetLightFlags(true);
                    doc.SetRhinoDocModifiedFlag(true);
                }
            }
        }

        /// <summary>
        /// Changes the smart effects channel of the skylight
        /// </summary>
        private void comboBoxSkyChannel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bSuspendControlNotify)
            {
                CFlamingoNXtArDoc doc = Util.ActiveDoc();
                if (doc != null)
                {
                    // The clamp keeps the index within the combo box's eight entries. An index of
                    // -1, meaning no selection, becomes channel 0.
                    int newChannel = Math.Max(0, Math.Min(7, comboBoxSkyChannel.SelectedIndex));
                    if (doc.SkyChannel != newChannel)
                    {
                        doc.SkyChannel = newChannel;
                        doc.SetRhinoDocModifiedFlag(true);
                        doc.ModifiedFlags.SetLightFlags(true);
                    }
                }
            }
        }
        #endregion
    }
}
