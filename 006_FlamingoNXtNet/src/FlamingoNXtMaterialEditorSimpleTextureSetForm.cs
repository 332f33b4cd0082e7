/*
 * Runs a modal editor for a material built from up to four texture images, which live in the
 * material's image slots 0 to 3. The constructor binds the passed material, starts a live preview
 * render and fills a list view from the slots. Selecting a row fills three numeric fields, and for
 * specular maps a shader combo, according to the image's map type; their change handlers write
 * back to the image or the material and re-render the preview. The shared flag m_bOnChangeEnabled
 * is cleared around programmatic control updates so those writes do not echo back through the
 * handlers. OK saves a preview thumbnail once at least two render passes have finished or five
 * seconds have passed.
 */
namespace FlamingoNXtNet
{
    using TallaVel;
    using FlamingoNXtNet.UI;
    using MIROZO.OpenNURBS;
    using MIROZO.Rhino;
    using MIROZO.WinForms;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// The caller passes a material by reference, shows the form, then reads DialogResult and
    /// ShowAdvancedForm(). Edits go to the material's slots as the user makes them, and Cancel only
    /// stops the preview and closes, so nothing edited here is undone on Cancel.
    /// </summary>
    public class FlamingoNXtMaterialEditorSimpleTextureSetForm : Form
    {
        //--------------------------------
        private System.ComponentModel.IContainer components;
        //--------------------------------
        private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
        /// <summary>
        /// Created in the constructor with a topic id; individual controls are then mapped to
        /// subtopics with AddHelpRequest.
        /// </summary>
        private Rhino.UI.Help.HelpComponent m_HelpComponent;
        //--------------------------------
        private Label labelName;
        private TextBox textBoxName;
        private Button buttonPreview;
        private RMAUISeparatorLabel labelTiles;
        private Label labelWidth;
        private Label labelHeight;
        /// <summary>
        /// Width and height show the stored tile size divided by m_Scale; CtrlValueTileX and
        /// CtrlValueTileY multiply it back.
        /// </summary>
        private RMAUINumericUpDown numericUpDownWidth;
        private RMAUINumericUpDown numericUpDownHeight;
        /// <summary>
        /// When checked, editing one tile dimension rescales the other to keep the current ratio,
        /// and the state is copied to every image's LockAspectRatio.
        /// </summary>
        private LockCheckBox buttonLock;
        private Button buttonOK;
        private Button buttonCancel;
        private Button buttonHelp;
        private Button buttonAdvanced;
        /// <summary>
        /// One row per filled slot; each row's Tag holds its slot index, which is how every handler
        /// finds the image behind a row.
        /// </summary>
        private ListView listViewImages;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private RMAUISeparatorLabel rmauiSeparatorLabelMapProps;
        /// <summary>
        /// P1 to P3 change meaning with the selected map type; the labels above them are rewritten
        /// by the selection handler to say what each holds.
        /// </summary>
        private RMAUINumericUpDown numericUpDownP3;
        private RMAUINumericUpDown numericUpDownP2;
        private RMAUINumericUpDown numericUpDownP1;
        private Label labelPreview1;
        private Label labelPreview2;
        private Label labelPreview3;
        /// <summary>
        /// Holds the row thumbnails plus a dark grey placeholder at index m_iBlankBitmap; clearing
        /// it invalidates every stored index.
        /// </summary>
        private ImageList imageList1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuItemAddMaps;
        private ToolStripMenuItem menuItemRemoveMap;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuItemLinkedAndEmbedded;
        private ToolStripMenuItem menuItemLinked;
        private ToolStripMenuItem menuItemEmbedded;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem menuItemColor;
        private ToolStripMenuItem menuItemBump;
        private ToolStripMenuItem menuItemNormal;
        private ToolStripMenuItem menuItemSpecular;
        private ToolStripMenuItem menuItemOpacity;
        private ToolStripMenuItem menuItemDisplacement;
        private Label labelType;
        private ComboBox comboBoxType;
        /// <summary>
        /// Polled while OK waits for the preview to finish enough render passes.
        /// </summary>
        private Timer timerOkayToClose;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        //--------------------------------
        protected float m_Scale = 1.0f;
        protected CFlamingoNXtArMaterials.CArMaterial m_Material;
        protected FlamingoNXtEditMaterialNameHelper m_EditMaterialName;
        /// <summary>
        /// Live render of the material, created in the constructor and stopped on every path that
        /// closes the form.
        /// </summary>
        protected FlamingoNXtMaterialPreviewControl controlPreviewImage;
        /// <summary>
        /// Index of the grey placeholder in imageList1, or -1 if it could not be drawn; recreated
        /// whenever the image list is cleared.
        /// </summary>
        protected int m_iBlankBitmap = -1;
        //--------------------------------
        private float m_fTileX = 0.3048f;
        private float m_fTileY = 0.3048f;
        //--------------------------------
        protected bool m_bOnChangeEnabled;
        /// <summary>
        /// While false, FormClosing cancels the next close and sets it back to true.
        /// </summary>
        private bool m_bOkToClose = true;
        /// <summary>
        /// Set only by the Advanced button, so the caller can tell that exit apart from a normal
        /// OK.
        /// </summary>
        protected bool m_bShowAdvancedForm;
        //--------------------------------
        private int m_iTimerStart = 0;
        //--------------------------------
        private enum kImageMapType
        {
            /// <summary>
            /// These values double as the positive results of GetItemEditMapType, which uses -1 and
            /// -2 for nothing to edit. They are not the integer MapType codes stored on images,
            /// where 1 means normal and 2 displacement.
            /// </summary>
            kColor          = 1,
            kBump           = 2,
            kNormal         = 3,
            kSpecular       = 4,
            kOpacity        = 5,
            kDisplacement   = 6,
        }
        //--------------------------------
        private FlamingoNXtMaterialEditorSimpleTextureSetForm()
        {
            // Builds the controls only; with no material, m_Material stays null.
            InitializeComponent();
        }
        //--------------------------------
        public FlamingoNXtMaterialEditorSimpleTextureSetForm(ref CFlamingoNXtArMaterials.CArMaterial material)
        {
            // Stored before the null check because the check below reads through the Material
            // property.
            m_Material = material;
            m_bOnChangeEnabled = false;
            //--------------------------------
            if (Util.ActiveDoc() != null)
            {
                // Without an active document m_Scale stays 1, so fields show stored tile sizes
                // unchanged.
                m_Scale = (float)Util.ActiveDoc().GetRhinoDocScale(true);
            }
            //--------------------------------
            if (Material == null)
            {
                // Thrown before InitializeComponent, so no controls are created for a null
                // material.
                throw new Exception(Localization.LocalizeString("Simple Texture Set Form must be passed a valid material pointer", 500));
            }
            //--------------------------------
            InitializeComponent();
            //--------------------------------
            m_iBlankBitmap = AppendBlankBitmap();
            //--------------------------------
            controlPreviewImage = new FlamingoNXtMaterialPreviewControl();
            // ReplaceControl receives tableLayoutPanel1's controls, the designer's buttonPreview
            // and the new preview control; buttonPreview still gets a help request below.
            controlPreviewImage.ReplaceControl(tableLayoutPanel1.Controls, buttonPreview, controlPreviewImage, "controlPreviewImage");
            //--------------------------------
            controlPreviewImage.Init(ref m_Material);
            controlPreviewImage.Start();
            //--------------------------------
            m_EditMaterialName = new FlamingoNXtEditMaterialNameHelper(ref material, ref textBoxName);
            //--------------------------------
            AddMaterialImages(ref m_fTileX, ref m_fTileY);
            //--------------------------------
            m_bOnChangeEnabled = true;
            //--------------------------------
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            // Both helpers are added to components, so Dispose frees them with the form.
            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
            m_SetUpComponent.AttachedToForm = this;
            //--------------------------------
            m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_TEXTURE_SET_MATERIAL_EDITOR", true, components);
            //--------------------------------
            m_HelpComponent.AddHelpRequest(numericUpDownWidth, "TEXTURE_SET_MATERIAL_EDITOR_TILES");
            m_HelpComponent.AddHelpRequest(numericUpDownHeight, "TEXTURE_SET_MATERIAL_EDITOR_TILES");
            m_HelpComponent.AddHelpRequest(buttonLock, "TEXTURE_SET_MATERIAL_EDITOR_TILES");

            m_HelpComponent.AddHelpRequest(numericUpDownP1, "TEXTURE_SET_MATERIAL_EDITOR_MAP_PROPERTIES");
            m_HelpComponent.AddHelpRequest(numericUpDownP2, "TEXTURE_SET_MATERIAL_EDITOR_MAP_PROPERTIES");
            m_HelpComponent.AddHelpRequest(numericUpDownP3, "TEXTURE_SET_MATERIAL_EDITOR_MAP_PROPERTIES");
            m_HelpComponent.AddHelpRequest(comboBoxType, "TEXTURE_SET_MATERIAL_EDITOR_MAP_PROPERTIES");

            m_HelpComponent.AddHelpRequest(buttonPreview, "TEXTURE_SET_MATERIAL_EDITOR_PREVIEW");
            m_HelpComponent.AddHelpRequest(listViewImages, "TEXTURE_SET_MATERIAL_EDITOR_IMAGES");
            m_HelpComponent.AddHelpRequest(buttonAdvanced, "TEXTURE_SET_MATERIAL_EDITOR_ADVANCED");
        }
        //--------------------------------
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // The shader combo is filled only at run time, not while the form is open in a
            // designer.
            if (!DesignMode)
            {
                OnLoadNotDesignMode();
            }
        }
        //--------------------------------
        protected void OnLoadNotDesignMode()
        {
            // Done at load rather than in the constructor; the combo stays disabled until a
            // specular map is selected.
            ReflectiveShaderComboBoxItem.InitComboBox(comboBoxType);
        }
        //--------------------------------
        public CFlamingoNXtArMaterials.CArMaterial Material
        {
            // Returns the same reference the constructor stored; the edits made here are made on
            // it.
            get { return m_Material; }
        }
        //--------------------------------
        public bool ShowAdvancedForm()
        {
            // Read by the caller after the form closes; true only after the Advanced button.
            return m_bShowAdvancedForm;
        }
        //--------------------------------
        private float CtrlValueTileX
        {
            // Example: field 0.5 with m_Scale 2 gives a stored tile width of 1.0.
            get { return decimal.ToSingle(numericUpDownWidth.Value) * m_Scale; }
        }
        //--------------------------------
        private float CtrlValueTileY
        {
            // Same conversion as CtrlValueTileX, applied to the height field.
            get { return decimal.ToSingle(numericUpDownHeight.Value) * m_Scale; }
        }
        //--------------------------------
        public static string[] GetTextureFileNames( IWin32Window owner )
        {
            //--------------------------------
            OpenFileDialog ofd = new OpenFileDialog();
            // Five filters, each a description and a pattern separated by bars, passed through
            // localization as one string.
            ofd.Filter = Localization.LocalizeString("JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|TIFF (*.tif;*.tiff)|*.tif;*.tiff|PNG (*.png)|*.png|Windows Bitmap (*.bmp)|*.bmp" +
                             "|All (*.jpg;*.jpeg;*.tif;*.tiff;*.png;*.bmp)|*.jpg;*.jpeg;*.tif;*.tiff;*.png;*.bmp|" +
                             "|", 501);
            // FilterIndex is 1-based, so 5 selects the combined entry that lists all the image
            // types.
            ofd.FilterIndex = 5;
            ofd.RestoreDirectory = true;
            ofd.CheckFileExists = true;
            // The dialog itself does not cap the count; callers stop after four accepted images.
            ofd.Multiselect = true;
            ofd.Title = Localization.LocalizeString("Select Texture Maps (Maximum of 4)", 502);
            //--------------------------------
            string dir = Util.RhinoGetDefaultDirectory(MIROZO.Rhino.DirectoryManager.FileTypes.kFileTexture);
            if (!string.IsNullOrEmpty(dir))
            {
                ofd.InitialDirectory = dir;
            }
            //--------------------------------
            if (owner == null)
            {
                // With no owner the dialog is parented to the application's main window.
                owner = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd();
            }
            //--------------------------------
            if (ofd.ShowDialog(owner) == DialogResult.OK)
            {
                // Stores the folder of the first selected file as the new texture folder for the
                // next dialog.
                MIROZO.Rhino.DirectoryManager.SetDefaultDirectory(MIROZO.Rhino.DirectoryManager.FileTypes.kFileTexture, Path.GetDirectoryName(ofd.FileNames[0]));
                // Returns every selected name; null means the user cancelled.
                return ofd.FileNames;
            }
            //--------------------------------
            return null;
        }
        //--------------------------------
        public static void AddTextureFilesToMaterial( IWin32Window owner, ref CFlamingoNXtArMaterials.CArMaterial material, string[] sFileNames, float fTileX, float fTileY )
        {
            // All four slots are cleared first, so a null or empty file list leaves the material
            // with no images.
            if (material != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    material.SetImage(i, null);
                }
                //--------------------------------
                if (sFileNames != null && sFileNames.Length > 0)
                {
                    //--------------------------------
                    if (owner == null)
                    {
                        owner = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd();
                    }
                    //--------------------------------
                    for (int i = 0, j = 0; (j < 4) && (i < sFileNames.Length); i++)
                    {
                        // j advances only when AddMaterialItem accepts a file, so rejected files
                        // leave no gap; e.g. five files with the second unreadable fill slots from
                        // files 1, 3, 4 and 5. fTileX and fTileY are this method's own copies, so
                        // the first image's aspect carries through the loop but is not returned to
                        // the caller.
                        AddMaterialItem(owner, new MArMaterialImage(), ref material, sFileNames[i], ref j, ref fTileX, ref fTileY);
                    }
                }
            }
        }
        //--------------------------------
        private static bool AddMaterialItem( IWin32Window owner, MArMaterialImage mi, ref CFlamingoNXtArMaterials.CArMaterial material, string s, ref int j, ref float fTileX, ref float fTileY )
        {
            // Input is ignored unless an image, a material and a name are given and j is a slot
            // index from 0 to 3.
            bool bResult = false;
            //--------------------------------
            if ((mi != null) && (material != null) && (!string.IsNullOrEmpty(s)) && (j >= 0) && (j < 4))
            {
                //--------------------------------
                if (owner == null)
                {
                    // The owner is needed only for the warning shown when Init rejects the file.
                    owner = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd();
                }
                //--------------------------------
                mi.Linked = Util.AppSettings.LinkMaterialImage;
                mi.Embedded = Util.AppSettings.EmbedMaterialImage;
                //--------------------------------
                if (mi.Init(s))
                {
                    //--------------------------------
                    if (s.Contains("_NRM") || s.Contains("_NORM"))
                    {
                        // Name tags are tested in this order with case-sensitive Contains, and the
                        // first match wins; e.g. "rock_NRM_s0.png" becomes a normal map, not
                        // specular. MapType 1 is what GetMapType reads as normal.
                        mi.MapType = 1; // normal
                    }
                    //--------------------------------
                    else if (s.Contains("_b0")|| s.Contains("_b1"))
                    {
                        // A Strength of 0 is what GetMapType reads as a bump map, and Bump 1 gives
                        // it full effect.
                        mi.Strength = 0.0f; // map to Bump only
                        mi.Bump = 1.0f;
                    }
                    //--------------------------------
                    else if (s.Contains("_s0") || s.Contains("_s1") || s.Contains("_SPEC"))
                    {
                        // Turning the highlight channel on makes GetMapType report specular.
                        mi.BaseColorChannelOn = false;
                        mi.HighlightIntensityChannelOn = true;
                    }
                    //--------------------------------
                    else if (s.Contains("_p0")|| s.Contains("_DSP") || s.Contains("_DISP"))
                    {
                        // MapType 2 is what GetMapType reads as displacement.
                        mi.MapType = 2; // displacement
                    }
                    //--------------------------------
                    else if (s.Contains("_o0") || s.Contains("_o1"))
                    {
                        // Opacity maps drive transparency with inverted channels instead of base
                        // colour.
                        mi.BaseColorChannelOn = false;
                        mi.InvertedChannels = true;
                        mi.TransparencyChannelOn = true;
                        mi.TransparencyColorChannelOn = true;
                        // This changes the material itself, not just the image, setting its index
                        // of refraction to 1.0.
                        material.IndexOfRefraction = 1.0f;
                    }
                    else if (!s.Contains("_OCC"))
                    {
                        // Names with no tag turn transparency colour off; names containing "_OCC"
                        // keep whatever Init set.
                        mi.TransparencyColorChannelOn = false;
                    }
                    //--------------------------------

                    if (j < 1) // init from first image
                    {
                        // Only the first slot derives height from the image aspect. Example: tile
                        // width 0.5 and a 1024 by 512 image give height 0.5 * 512 / 1024 = 0.25.
                        fTileY = fTileX * (float)mi.Height / (float)mi.Width;
                    }
                    //--------------------------------
                    mi.TileX = fTileX;
                    // Every image added in one pass gets the same tile size; the later
                    // post-increment moves j to the next slot.
                    mi.TileY = fTileY;
                    //--------------------------------
                    material.SetImage(j++, mi);
                    //--------------------------------
                }
                else
                {
                    // A rejected file only shows this warning; j is unchanged, so the next file
                    // takes the same slot.
                    MessageBox.Show(owner, string.Format(Localization.LocalizeString("File \"{0}\"\nis not supported by Flamingo nXt", 503), s), Localization.LocalizeString("New Material Texture Set", 504), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return bResult;
        }
        //--------------------------------
        protected void AddMaterialImages( ref float fTileX, ref float fTileY )
        {
            // The saved value is restored at the end, so the caller's flag state survives even
            // though the flag is switched on midway.
            bool bSaveOnChangeEnabled = m_bOnChangeEnabled;
            m_bOnChangeEnabled = false;
            //--------------------------------
            listViewImages.Items.Clear();
            // Clearing the image list makes old indices meaningless, so the placeholder is
            // re-added first.
            imageList1.Images.Clear();
            m_iBlankBitmap = AppendBlankBitmap();
            //--------------------------------
            MArMaterialImage mi0 = null;
            //--------------------------------
            for (int i = 0; (mi0 == null) && (i < 4); i++)
            {
                // Stops at the first filled slot; that image supplies the tile size and lock state
                // for all of them.
                mi0 = Material.ImageExists(i) ? Material.GetImage(i) : null;
            }
            //--------------------------------
            if (mi0 != null)
            {
                // The first image's tile size overrides the values passed in, through the
                // references the caller gave.
                fTileX = mi0.TileX;
                fTileY = mi0.TileY;
            }
            //--------------------------------
            buttonLock.Checked = (mi0 == null || mi0.LockAspectRatio);
            //--------------------------------
            Util.InitNumericUpDownControl(numericUpDownWidth, 0.0f, Util.MaxFloat, fTileX / m_Scale);
            // Same conversion for the height field.
            Util.InitNumericUpDownControl(numericUpDownHeight, 0.0f, Util.MaxFloat, fTileY / m_Scale);
            //--------------------------------
            for (int i = 0; i < 4; i++)
            {
                // Slots are read in order 0 to 3, so rows appear in slot order.
                MArMaterialImage mi = Material.ImageExists(i) ? Material.GetImage(i) : null;
                //--------------------------------
                if (mi != null)
                {
                    mi.TileX = fTileX;
                    mi.TileY = fTileY;
                    mi.LockAspectRatio = buttonLock.Checked;
                    // Each image is forced to the shared tile size and lock state and written back
                    // before its row is made.
                    Material.SetImage(i, mi);
                    //--------------------------------
                    ListViewItem lvi = listViewImages.Items.Add(GetMapTypeString(mi), AppendImageList(ref mi));
                    //--------------------------------
                    if (lvi != null)
                    {
                        // The second column shows the map name, or the image name when that is
                        // empty, only when the image is linked and the link is in use; otherwise
                        // it reads "Embedded".
                        if (mi.Linked && mi.LinkInUse)
                        {
                            lvi.SubItems.Add(string.IsNullOrEmpty(mi.MapName) ? mi.Name : mi.MapName);
                        }
                        else
                        {
                            lvi.SubItems.Add(Localization.LocalizeString("Embedded", 505));
                        }
                        // The row remembers its slot, which other handlers read back to find the
                        // image.
                        lvi.Tag = i;
                        //--------------------------------
                        lvi.SubItems.Add(mi.Width.ToString() + " X " + mi.Height.ToString());
                    }
                }
            }
            //--------------------------------
            EnablePropertyControls(false);
            //--------------------------------
            m_bOnChangeEnabled = true;
            //--------------------------------
            if (listViewImages.Items.Count > 0)
            {
                // The flag is on at this point, so the selection handler fills the property fields
                // for the first row.
                listViewImages.Items[0].Selected = true;
            }
            //--------------------------------
            m_bOnChangeEnabled = bSaveOnChangeEnabled;
        }
        //--------------------------------
        private kImageMapType GetMapType( IArMaterialImage img )
        {
            // Checks run in a fixed order: MapType first, then the highlight channel, then
            // transparency, then a Strength of exactly 0. E.g. an image with transparency on and
            // Strength 0 reports opacity, not bump.
            if (img.MapType == 2)
            {
                return kImageMapType.kDisplacement;
            }
            else if (img.MapType == 1)
            {
                return kImageMapType.kNormal;
            }
            else if (img.HighlightIntensityChannelOn)
            {
                return kImageMapType.kSpecular;
            }
            else if (img.TransparencyChannelOn)
            {
                return kImageMapType.kOpacity;
            }
            else if (img.Strength == 0)
            {
                return kImageMapType.kBump;
            }
            //--------------------------------
            return kImageMapType.kColor;
        }
        //--------------------------------
        private string GetMapTypeString(IArMaterialImage img)
        {
            // Row text for an image, taken from its detected type.
            return GetMapTypeString(GetMapType(img));
        }
        //--------------------------------
        private string GetMapTypeString( kImageMapType mt )
        {
            // kBump has no case of its own and reaches the default, so it falls through to "Bump".
            switch (mt)
            {
            case kImageMapType.kNormal:
                return Localization.LocalizeString("Normal", 506);
            case kImageMapType.kDisplacement:
                return Localization.LocalizeString("Displacement", 507);
            case kImageMapType.kSpecular:
                return Localization.LocalizeString("Specular", 508);
            case kImageMapType.kOpacity:
                return Localization.LocalizeString("Opacity", 509);
            case kImageMapType.kColor:
                return Localization.LocalizeString("Color", 510);
            default:
                break;
            }
            //--------------------------------
            return Localization.LocalizeString("Bump", 511);
        }
        //--------------------------------
        private int AppendImageList( ref MArMaterialImage img )
        {
            // Any exception while drawing makes the method return the placeholder index, creating
            // one if none exists.
            try
            {
                // The canvas matches the image list's size, which comes from the designer
                // resources.
                Bitmap b = new Bitmap(imageList1.ImageSize.Width, imageList1.ImageSize.Height, PixelFormat.Format32bppArgb);
                //--------------------------------
                Graphics g = Graphics.FromImage(b);
                if (g != null)
                {
                    // Starts fully transparent, so area left uncovered by a non-square image stays
                    // clear.
                    g.FillRectangle(Brushes.Transparent, 0, 0, b.Width, b.Height);

                    g.Dispose();
                }
                //--------------------------------
                Color c = Util.AppSettings.TextureDialog.MainTabMakedColor;
                //--------------------------------
                float scale = 1.0f;
                // Starts from the full canvas size and shrinks one side to keep the image's
                // aspect.
                int iBitmapWidth = b.Width;
                int iBitmapHeight = b.Height;
                //--------------------------------
                if (img.Width <= iBitmapWidth && img.Height <= iBitmapHeight)
                {
                    // Images that fit are copied one to one.
                    iBitmapWidth = img.Width;
                    iBitmapHeight = img.Height;
                    scale = 1.0f;
                }
                else if (img.Width > img.Height)
                {
                    // Wider images fill the width. Example: a 64 by 32 image on a 16 by 16 canvas
                    // gets height 16 * 32 / 64 = 8 and step 64 / 16 = 4 source pixels per
                    // thumbnail pixel.
                    iBitmapHeight = (int)(iBitmapWidth * ((float)img.Height / (float)img.Width));
                    scale = (float)img.Width / (float)iBitmapWidth;
                }
                else
                {
                    // Taller or square images fill the height. Example: 32 by 64 on 16 by 16 gives
                    // width 8 and step 4.
                    iBitmapWidth = (int)(iBitmapHeight * ((float)img.Width / (float)img.Height));
                    scale = (float)img.Height / (float)iBitmapHeight;
                }
                //--------------------------------
                //--------------------------------
                int minX = 0;
                int maxX = minX + iBitmapWidth;
                //--------------------------------
                int minY = b.Height - iBitmapHeight;
                // The copied band sits at the bottom of the canvas, from minY up to the canvas
                // height.
                int maxY = minY + iBitmapHeight;
                //--------------------------------
                for (int j = minY; (j < maxY) && (j < b.Height); j++)
                {
                    // Each thumbnail pixel samples one source pixel at the offset times the step,
                    // rounded to nearest; there is no averaging.
                    for (int i = minX; (i < maxX) && (i < b.Width); i++)
                    {
                        //--------------------------------
                        int i0 = MIROZO.OpenNURBS.OnUtil.ON_Round((float)(i - minX) * scale);
                        int j0 = MIROZO.WinForms.RMAUI_Util.Round((float)(j - minY) * scale);
                        //--------------------------------
                        byte r = 0, gr = 0, bl = 0;
                        // Only RGB is read; alpha is forced to 255, so copied pixels are opaque.
                        img.Pixel(i0, j0, ref r, ref gr, ref bl);
                        //--------------------------------
                        b.SetPixel(i, b.Height - 1 - j + minY, System.Drawing.Color.FromArgb(255, (int)r, (int)gr, (int)bl));
                        //--------------------------------
                    }
                }
                //--------------------------------
                imageList1.Images.Add(b);
                // Index of the thumbnail just added, used as the row's image index.
                return imageList1.Images.Count - 1;
            }
            catch { }
            //--------------------------------
            return ((m_iBlankBitmap >= 0) ? m_iBlankBitmap : AppendBlankBitmap());
        }
        //--------------------------------
        private int AppendBlankBitmap()
        {
            try
            {
                // Same size as the thumbnails so the placeholder lines up with them.
                Bitmap b = new Bitmap(imageList1.ImageSize.Width, imageList1.ImageSize.Height, PixelFormat.Format32bppArgb);
                //--------------------------------
                Graphics g = Graphics.FromImage(b);
                if (g != null)
                {
                    g.FillRectangle(Brushes.DarkGray, 0, 0, b.Width, b.Height);

                    g.Dispose();
                }
                //--------------------------------
                imageList1.Images.Add(b);
                // Returns the placeholder's index, or -1 below if drawing failed.
                return imageList1.Images.Count - 1;
            }
            catch { }
            //--------------------------------
            return -1;
        }
        //--------------------------------
        private void UpdatePreviewImage()
        {
            // Re-renders from the material as it stands now, so it must run after the edits are
            // written back.
            controlPreviewImage.ReRender(Material);
        }
        //--------------------------------
        private void UpdateLockAspectRatio()
        {
            for (int i = 0; i < 4; i++)
            {
                MArMaterialImage mi = Material.ImageExists(i) ? Material.GetImage(i) : null;
                //--------------------------------
                if (mi != null)
                {
                    // Each image is copied, given the current lock state, and the copy is stored
                    // back in the same slot.
                    MArMaterialImage mi0 = new MArMaterialImage(mi);
                    //--------------------------------
                    if (mi0 != null)
                    {
                        mi0.LockAspectRatio = buttonLock.Checked;
                        Material.SetImage(i, mi0);
                    }
                }
            }
        }
        //--------------------------------
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Cleared first so that any close request while OK is pending or refused is cancelled
            // once by FormClosing. OK does nothing while the timer is already running or when the
            // name helper rejects the name.
            m_bOkToClose = false;
            //--------------------------------
            if (!timerOkayToClose.Enabled && m_EditMaterialName.ApplyChanges())
            {
                //--------------------------------
                UpdateLockAspectRatio();
                //--------------------------------
                if (controlPreviewImage.PassesCompleted > 1)
                {
                    // The preview is stopped before its bitmap is taken as the material's
                    // thumbnail.
                    controlPreviewImage.Stop();
                    Material.ThumbnailImage = controlPreviewImage.GetPreviewBitmap();
                    //--------------------------------
                    m_bOkToClose = true;
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    // Disables the form and shows a wait cursor until the timer sees enough passes
                    // or five seconds pass.
                    Enabled = false;
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    //--------------------------------
                    m_iTimerStart  = System.Environment.TickCount;
                    //--------------------------------
                    timerOkayToClose.Enabled = true;
                    timerOkayToClose.Start();
                    //--------------------------------
                }
            }
        }
        //--------------------------------
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            //--------------------------------
            controlPreviewImage.Stop();
            //--------------------------------
            DialogResult = DialogResult.Cancel;
            // Set before Close so FormClosing accepts it; the preview has already been stopped.
            m_bOkToClose = true;
            Close();
        }
        //--------------------------------
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // Opens the form's main help topic directly.
            Rhino.UI.Help.HelpDictionary.Dictionary.DoHelp("IDH_TEXTURE_SET_MATERIAL_EDITOR");
        }
        //--------------------------------
        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            m_bShowAdvancedForm = true;
            // Copies the name straight from the text box without the name helper's ApplyChanges,
            // and no thumbnail is saved on this path.
            Material.Name = textBoxName.Text;
            //--------------------------------
            UpdateLockAspectRatio();
            //--------------------------------
            DialogResult = DialogResult.OK;
            m_bOkToClose = true;
            // Returns OK with m_bShowAdvancedForm true, so the caller can open its fuller editor.
            Close();
        }
        //--------------------------------
        private void EnablePropertyControls(bool bEnable)
        {
            try
            {
                // The same bEnable goes to all three fields and labels; the selection handler then
                // turns on only the ones the map type uses.
                labelPreview1.Enabled = bEnable;
                numericUpDownP1.Enabled = bEnable;
                //--------------------------------
                labelPreview2.Enabled = bEnable;
                numericUpDownP2.Enabled = bEnable;
                //--------------------------------
                labelPreview3.Enabled = bEnable;
                numericUpDownP3.Enabled = bEnable;
                //--------------------------------
                labelType.Enabled = false;
                // The shader type stays off for every call; only the specular branch of the
                // selection handler turns it on.
                comboBoxType.Enabled = false;
                //--------------------------------
                if (!bEnable)
                {
                    // Disabling also blanks the labels and resets the fields, so stale values from
                    // a prior selection are not shown.
                    labelPreview1.Text = "";
                    labelPreview2.Text = "";
                    labelPreview3.Text = "";
                    //--------------------------------
                    Util.InitNumericUpDownControl(numericUpDownP1, 0.0f, 1.0f, -1.0f);
                    Util.InitNumericUpDownControl(numericUpDownP2, 0.0f, 1.0f, -1.0f);
                    Util.InitNumericUpDownControl(numericUpDownP3, 0.0f, 1.0f, -1.0f);
                    //--------------------------------
                }
                //--------------------------------
            }
            catch (Exception) { }
        }
        //--------------------------------
        private int GetItemEditMapType( ref MArMaterialImage img )
        {
            // -1 means no image.
            if (img == null) return -1;
            //--------------------------------
            if (img.MapType == 0 && img.Strength > 0.0f && img.BaseColorChannelOn)
            {
                // -2 marks a plain colour map (MapType 0, positive Strength, base colour on),
                // which has no editable fields; e.g. a colour map with Strength 1 leaves P1
                // disabled.
                return -2;
            }
            //--------------------------------
            return (int)GetMapType(img);
        }
        //--------------------------------
        private void EnableBasedOnSelection()
        {
            // Resets first, then reruns the selection handler for the current row so the fields
            // match a changed map type.
            EnablePropertyControls(false);
            //--------------------------------
            if (listViewImages.SelectedItems.Count > 0)
            {
                // MultiSelect is off in the designer, so the first selected item is the only one.
                listViewImages_ItemSelectionChanged(listViewImages.SelectedItems[0]);
            }
        }
        //--------------------------------
        private void listViewImages_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (m_bOnChangeEnabled)
            {
                // Every change, select or deselect, clears the fields; only a selection refills
                // them.
                EnablePropertyControls(false);
                //--------------------------------
                if (e.IsSelected) listViewImages_ItemSelectionChanged(e.Item);
            }
        }

        //--------------------------------
        private void listViewImages_ItemSelectionChanged(ListViewItem lvi)
        {
            // Ignored while the flag is off, which is how rebuilds avoid refilling the fields part
            // way through.
            if (m_bOnChangeEnabled)
            {
                EnablePropertyControls(false);
                //--------------------------------
                if (lvi != null && lvi.Selected && lvi.Tag != null)
                {
                    //--------------------------------
                    int i = (int)lvi.Tag;
                    //--------------------------------
                    MArMaterialImage mi = Material.ImageExists(i) ? Material.GetImage(i) : null;
                    //--------------------------------
                    int iEditMapType = GetItemEditMapType(ref mi);
                    //--------------------------------
                    if (iEditMapType > 0)
                    {
                        // Switched off while the fields are set so their ValueChanged handlers do
                        // not write these values back.
                        m_bOnChangeEnabled = false;
                        //--------------------------------
                        if ((int)kImageMapType.kNormal == iEditMapType)
                        {
                            labelPreview1.Text = Localization.LocalizeString("Strength:", 515);
                            labelPreview1.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP1, -5.0f, 5.0f, mi.NormalMapStrength);
                            numericUpDownP1.Enabled = true;
                            //--------------------------------
                        }
                        //--------------------------------
                        else if ((int)kImageMapType.kSpecular == iEditMapType)
                        {
                            labelPreview1.Text = Localization.LocalizeString("Intensity:", 516);
                            labelPreview1.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP1, 0.0f, 1.0f, mi.Strength);
                            numericUpDownP1.Enabled = true;
                            //--------------------------------
                            labelPreview2.Text = Localization.LocalizeString("Sharpness:", 517);
                            labelPreview2.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP2, 0.0f, 1.0f, Material.Shininess);
                            numericUpDownP2.Enabled = true;
                            //--------------------------------
                            labelPreview3.Text = Localization.LocalizeString("Fresnel:", 518);
                            labelPreview3.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP3, 0.0f, 1.0f, Material.Fresnel);
                            numericUpDownP3.Enabled = true;
                            //--------------------------------
                            labelType.Enabled = true;
                            comboBoxType.Enabled = true;
                            //--------------------------------
                            ReflectiveShaderComboBoxItem.SelectComboBoxItem(comboBoxType, Material.ReflectiveShader);
                        }
                        //--------------------------------
                        else if ((int)kImageMapType.kDisplacement == iEditMapType)
                        {
                            labelPreview1.Text = Localization.LocalizeString("Height(mm):", 519);
                            labelPreview1.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP1, 0.01f, Util.MaxFloat, mi.Displacement * 1000.0f);
                            numericUpDownP1.Enabled = true;
                            //--------------------------------
                            labelPreview2.Text = Localization.LocalizeString("Normal offset:", 520);
                            labelPreview2.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP2, -1.0f, 1.0f, mi.DispZ);
                            numericUpDownP2.Enabled = true;
                            //--------------------------------
                            labelPreview3.Text = Localization.LocalizeString("Facet Size(mm):", 521);
                            labelPreview3.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP3, 0.01f, Util.MaxFloat, mi.EdgeLength * 1000.0f);
                            numericUpDownP3.Enabled = true;
                            //--------------------------------
                        }
                        //--------------------------------
                        else if ((int)kImageMapType.kOpacity == iEditMapType)
                        {
                            labelPreview1.Text = Localization.LocalizeString("Transparency:", 522);
                            labelPreview1.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP1, 0.0f, 1.0f, mi.Strength);
                            numericUpDownP1.Enabled = true;
                            //--------------------------------
                        }
                        else // Color or Bump
                        {
                            labelPreview1.Text = Localization.LocalizeString("Strength:", 523);
                            labelPreview1.Enabled = true;
                            //--------------------------------
                            Util.InitNumericUpDownControl(numericUpDownP1, -5.0f, 5.0f, mi.Bump);
                            numericUpDownP1.Enabled = true;
                            //--------------------------------
                        }
                        //--------------------------------
                        m_bOnChangeEnabled = true;
                    }
                }
            }
        }
        //--------------------------------
        private void listViewImages_DragDrop( object sender, DragEventArgs e )
        {
            // Only file drops are handled, and only when the drop effect is Copy as set by
            // DragOver.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (e.Effect == DragDropEffects.Copy)
                {
                    string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                    //--------------------------------
                    if (files != null && files.Length > 0)
                    {
                        // The dropped names are joined with newlines and shown in a message box;
                        // nothing is added to the material here.
                        string s = "";
                        //--------------------------------
                        foreach (string s0 in files)
                        {
                            if (string.IsNullOrEmpty(s))
                            {
                                s = s0;
                            }
                            else
                            {
                                s += "\n" + s0;
                            }
                        }
                        //--------------------------------
                        MessageBox.Show(s);
                        //--------------------------------
                    }
                }
            }
        }
        //--------------------------------
        private void listViewImages_DragOver( object sender, DragEventArgs e )
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Accepting file drags as Copy is what lets DragDrop pass its effect check.
                e.Effect = DragDropEffects.Copy;
            }
        }
        //--------------------------------
        private MArMaterialImage OkayToEdit( out int i )
        {
            // Returns the selected row's image and slot only while change handling is on;
            // otherwise null and -1.
            if (m_bOnChangeEnabled && listViewImages.SelectedItems.Count > 0 && listViewImages.SelectedItems[0].Tag != null)
            {
                i = (int)listViewImages.SelectedItems[0].Tag;
                // An empty slot gives null while i still holds the slot index, so callers check
                // both.
                return Material.ImageExists(i) ? Material.GetImage(i) : null;
            }
            //--------------------------------
            i = -1;
            return null;
        }

        //--------------------------------
        private MArMaterialImage OkayToEditP( out int i, out int iEditMapType )
        {
            // Adds the map-type check on top of OkayToEdit.
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null)
            {
                iEditMapType = GetItemEditMapType(ref mi);
            }
            else
            {
                // No image means no type.
                iEditMapType = -1;
            }
            //--------------------------------
            if (iEditMapType <= 0) return null;
            //--------------------------------
            return mi;
        }

        //--------------------------------
        private void UpdateMaterialImageTileXY( float fTileX, float fTileY )
        {
            for (int i = 0; i < 4; i++)
            {
                // Only filled slots get the new tile size.
                if (Material.ImageExists(i))
                {
                    Material.SetTileX(i, fTileX);
                    Material.SetTileY(i, fTileY);
                }
            }
            //--------------------------------
            m_fTileX = fTileX;
            // The fields keep the new pair, which the lock uses as the ratio for the next edit.
            m_fTileY = fTileY;
            //--------------------------------
        }
        //--------------------------------
        private SizeF SelectedImageSize()
        {
            // Defaults to the tile size; with a selected row whose slot holds an image it returns
            // that image's pixel size instead.
            SizeF result = new SizeF(m_fTileX, m_fTileY);
            //--------------------------------
            if (listViewImages.SelectedItems.Count > 0)
            {
                // The Tag is cast without a null check here.
                int i = (int)listViewImages.SelectedItems[0].Tag;
                MArMaterialImage mi = Material.ImageExists(i) ? Material.GetImage(i) : null;
                //--------------------------------
                if (mi != null)
                {
                    result.Width = (float)mi.Width;
                    result.Height = (float)mi.Height;
                }
            }
            return result;
        }
        //--------------------------------
        private void numericUpDownWidth_ValueChanged(object sender, EventArgs e)
        {
            // The flag is cleared so setting the height field below does not run the height
            // handler in turn.
            if (m_bOnChangeEnabled)
            {
                m_bOnChangeEnabled = false;
                float fTileX = CtrlValueTileX;
                float fTileY = m_fTileY;
                //--------------------------------
                if (buttonLock.Checked)
                {
                    // Keeps the previous ratio: old 0.3 by 0.15 and new width 0.6 give height 0.6
                    // * 0.15 / 0.3 = 0.3.
                    fTileY = fTileX * (m_fTileY / m_fTileX);
                    // The height field shows the result divided by m_Scale, as in
                    // AddMaterialImages.
                    numericUpDownHeight.Value = Util.ClampDecimal(fTileY / m_Scale);
                }
                //--------------------------------
                UpdateMaterialImageTileXY(fTileX, fTileY);
                m_bOnChangeEnabled = true;
                // Rendered after the flag is restored, once both sizes are in the material.
                UpdatePreviewImage();
            }
        }

        //--------------------------------
        private void numericUpDownHeight_ValueChanged(object sender, EventArgs e)
        {
            if (m_bOnChangeEnabled)
            {
                // Mirror of the width handler with the roles of width and height swapped.
                m_bOnChangeEnabled = false;
                float fTileX = m_fTileX;
                float fTileY = CtrlValueTileY;
                //--------------------------------
                if (buttonLock.Checked)
                {
                    // Example: old 0.3 by 0.15 and new height 0.3 give width 0.3 * 0.3 / 0.15 =
                    // 0.6.
                    fTileX = fTileY * (m_fTileX / m_fTileY);
                    numericUpDownWidth.Value = Util.ClampDecimal(fTileX / m_Scale);
                }
                //--------------------------------
                UpdateMaterialImageTileXY(fTileX, fTileY);
                m_bOnChangeEnabled = true;
                UpdatePreviewImage();
            }
        }

        //--------------------------------
        private void numericUpDownP1_ValueChanged(object sender, EventArgs e)
        {
            int i;
            int iEditMapType;
            // Returns null for empty slots, plain colour maps, or while the flag is off during
            // programmatic updates.
            MArMaterialImage mi = OkayToEditP(out i, out iEditMapType);
            //--------------------------------
            if (mi != null && i >= 0 && iEditMapType > 0)
            {
                if ((int)kImageMapType.kNormal == iEditMapType)
                {
                    // Normal maps: the field value is stored unchanged as NormalMapStrength.
                    mi.NormalMapStrength = (float)decimal.ToSingle(numericUpDownP1.Value);
                }
                //--------------------------------
                else if ((int)kImageMapType.kDisplacement == iEditMapType)
                {
                    // Displacement: the field shows millimetres, so 5 becomes 0.005 here.
                    mi.Displacement = (float)decimal.ToSingle(numericUpDownP1.Value) / 1000.0f;
                }
                //--------------------------------
                else if ((int)kImageMapType.kSpecular == iEditMapType)
                {
                    // Specular and opacity both store the field in Strength.
                    mi.Strength = (float)decimal.ToSingle(numericUpDownP1.Value);
                }
                //--------------------------------
                else if ((int)kImageMapType.kOpacity == iEditMapType)
                {
                    mi.Strength = (float)decimal.ToSingle(numericUpDownP1.Value);
                }
                //--------------------------------
                else // Color or Bump
                {
                    // Colour and bump maps store the field in Bump.
                    mi.Bump = (float)decimal.ToSingle(numericUpDownP1.Value);
                }
                //--------------------------------
                Material.SetImage(i, mi);
                //--------------------------------
                UpdatePreviewImage();
            }
        }
        //--------------------------------
        private void numericUpDownP2_ValueChanged(object sender, EventArgs e)
        {
            int i;
            int iEditMapType;
            MArMaterialImage mi = OkayToEditP(out i, out iEditMapType);
            //--------------------------------
            if (mi != null && i >= 0 && iEditMapType > 0)
            {
                // bClearPreview stays true for the types that use P2; bUpdateImage marks edits
                // made on the image rather than on the material.
                bool bClearPreview = true;
                bool bUpdateImage = false;
                //--------------------------------
                if (iEditMapType > 0)
                {
                    //--------------------------------
                    if ((int)kImageMapType.kDisplacement == iEditMapType)
                    {
                        // Normal offset is stored as shown.
                        mi.DispZ = (float)decimal.ToSingle(numericUpDownP2.Value);
                        bUpdateImage = true;
                    }
                    //--------------------------------
                    else if ((int)kImageMapType.kSpecular == iEditMapType)
                    {
                        // Sharpness goes to the material's Shininess, so no SetImage is needed.
                        Material.Shininess = (float)decimal.ToSingle(numericUpDownP2.Value);
                    }
                    //--------------------------------
                    else
                    {
                        // Other types have no P2 meaning, so nothing is stored and the preview is
                        // left alone.
                        bClearPreview = false;
                    }
                    //--------------------------------
                    if (bClearPreview || bUpdateImage)
                    {
                        if (bUpdateImage)
                        {
                            // Only image edits are written back to the slot; material edits are
                            // already in place.
                            Material.SetImage(i, mi);
                        }
                        //--------------------------------
                        UpdatePreviewImage();
                    }
                }
            }

        }
        //--------------------------------
        private void numericUpDownP3_ValueChanged(object sender, EventArgs e)
        {

            int i;
            int iEditMapType;
            MArMaterialImage mi = OkayToEditP(out i, out iEditMapType);
            //--------------------------------
            if (mi != null && i >= 0 && iEditMapType > 0)
            {
                // Same pattern as P2, with facet size and Fresnel.
                bool bClearPreview = true;
                bool bUpdateImage = false;
                //--------------------------------
                if (iEditMapType > 0)
                {
                    //--------------------------------
                    if ((int)kImageMapType.kDisplacement == iEditMapType)
                    {
                        // Facet size: the field shows millimetres, so 2 becomes 0.002.
                        mi.EdgeLength = (float)decimal.ToSingle(numericUpDownP3.Value) / 1000.0f;
                        bUpdateImage = true;
                    }
                    //--------------------------------
                    else if ((int)kImageMapType.kSpecular == iEditMapType)
                    {
                        // Fresnel goes to the material, shared by all images.
                        Material.Fresnel = (float)decimal.ToSingle(numericUpDownP3.Value);
                    }
                    //--------------------------------
                    else
                    {
                        bClearPreview = false;
                    }
                    //--------------------------------
                    if (bClearPreview || bUpdateImage)
                    {
                        if (bUpdateImage)
                        {
                            Material.SetImage(i, mi);
                        }
                        //--------------------------------
                        UpdatePreviewImage();
                    }
                }
            }
        }
        //--------------------------------
        private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i;
            // Needs a selected image only as a gate; the shader is set on the material, not on the
            // image.
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null && i >= 0)
            {
                //--------------------------------
                ReflectiveShaderComboBoxItem cbi = comboBoxType.SelectedItem as ReflectiveShaderComboBoxItem;
                //--------------------------------
                if (cbi != null)
                {
                    // Items are ReflectiveShaderComboBoxItem objects filled at load; anything else
                    // is ignored.
                    Material.ReflectiveShader = cbi.ReflectiveShader;
                    UpdatePreviewImage();
                }
            }

        }
        //--------------------------------
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Adding is offered only while fewer than four rows exist.
            menuItemAddMaps.Enabled = (listViewImages.Items.Count < 4);
            //--------------------------------
            int i = -1;
            MArMaterialImage mi = null;
            //--------------------------------
            if (listViewImages.SelectedItems.Count > 0 && listViewImages.SelectedItems[0].Tag != null)
            {
                // Finds the image behind the selected row, as OkayToEdit does, but without
                // checking the change flag.
                i = (int)listViewImages.SelectedItems[0].Tag;
                mi = Material.ImageExists(i) ? Material.GetImage(i) : null;
            }
            //--------------------------------
            bool bMapSelected = (mi != null);
            //--------------------------------
            menuItemRemoveMap.Enabled = bMapSelected;
            // Link, embed and type items need a selected image with content.
            menuItemLinked.Enabled = bMapSelected;
            menuItemEmbedded.Enabled = bMapSelected;
            menuItemLinkedAndEmbedded.Enabled = bMapSelected;
            //--------------------------------
            menuItemLinked.Checked = false;
            menuItemEmbedded.Checked = false;
            // All checks are cleared first so at most one of each group ends up checked.
            menuItemLinkedAndEmbedded.Checked = false;
            //--------------------------------
            if (mi != null)
            {
                // Both flags together check the combined item; one flag checks its own item.
                if (mi.Linked && mi.Embedded)
                {
                    menuItemLinkedAndEmbedded.Checked = true;
                }
                else if (mi.Linked)
                {
                    menuItemLinked.Checked = true;
                }
                else if (mi.Embedded)
                {
                    menuItemEmbedded.Checked = true;
                }
            }
            //--------------------------------
            menuItemColor.Enabled = bMapSelected;
            menuItemBump.Enabled = bMapSelected;
            menuItemNormal.Enabled = bMapSelected;
            menuItemSpecular.Enabled = bMapSelected;
            menuItemOpacity.Enabled = bMapSelected;
            menuItemDisplacement.Enabled = bMapSelected;
            //--------------------------------
            menuItemColor.Checked = false;
            menuItemBump.Checked = false;
            menuItemNormal.Checked = false;
            menuItemSpecular.Checked = false;
            menuItemOpacity.Checked = false;
            menuItemDisplacement.Checked = false;
            //--------------------------------
            if (mi != null)
            {
                // The checked type matches the one shown in the row, using the same GetMapType
                // order.
                kImageMapType iMapType = GetMapType(mi);
                //--------------------------------
                if (iMapType == kImageMapType.kColor)
                {
                    menuItemColor.Checked = true;
                }
                //--------------------------------
                else if (iMapType == kImageMapType.kBump)
                {
                    menuItemBump.Checked = true;
                }
                //--------------------------------
                else if (iMapType == kImageMapType.kNormal)
                {
                    menuItemNormal.Checked = true;
                }
                //--------------------------------
                else if (iMapType == kImageMapType.kSpecular)
                {
                    menuItemSpecular.Checked = true;
                }
                //--------------------------------
                else if (iMapType == kImageMapType.kOpacity)
                {
                    menuItemOpacity.Checked = true;
                }
                //--------------------------------
                else if (iMapType == kImageMapType.kDisplacement)
                {
                    menuItemDisplacement.Checked = true;
                }
                //--------------------------------
            }
        }

        //--------------------------------
        private void menuItemAddMaps_Click(object sender, EventArgs e)
        {
            // Ignored while a rebuild is running or when all four slots are full.
            if (m_bOnChangeEnabled && listViewImages.Items.Count < 4)
            {
                //--------------------------------
                string[] bmpfilenames = GetTextureFileNames(this);
                //--------------------------------
                if (bmpfilenames != null && bmpfilenames.Length > 0)
                {
                    // Switched off so that changes made while rebuilding do not run the handlers.
                    m_bOnChangeEnabled = false;
                    //--------------------------------
                    List<MArMaterialImage> list = new List<MArMaterialImage>();
                    //--------------------------------
                    for (int i = 0; i < 4; i++)// put it all in a list of embedded images
                    {
                        // Gathers the images already present in slot order.
                        MArMaterialImage mi = Material.ImageExists(i) ? Material.GetImage(i) : null;
                        if (mi != null)
                        {
                            list.Add(mi);
                        }
                    }
                    //--------------------------------
                    for (int i = 0; i < 4; i++)// assure we've completely cleared the Material
                    {
                        // Rewrites the slots so existing images sit in 0 to n-1 with the rest
                        // empty, letting new files go in from slot n.
                        if (i < list.Count)
                            Material.SetImage(i, list[i]);
                        else
                            Material.SetImage(i, null);
                    }
                    //--------------------------------
                    for ( int i = 0, j = list.Count; (j < 4) && (i < bmpfilenames.Length); i++)
                    {
                        // New files start at slot list.Count and stop at four accepted images. The
                        // tile fields are passed by reference, so when the material was empty the
                        // first file's aspect also updates m_fTileY.
                        AddMaterialItem(this, new MArMaterialImage(), ref m_Material, bmpfilenames[i], ref j, ref m_fTileX, ref m_fTileY);
                    }
                    //--------------------------------
                    m_bOnChangeEnabled = false;
                    // Rebuilds the rows from the slots, which also applies the first image's tile
                    // size to every image.
                    AddMaterialImages(ref m_fTileX, ref m_fTileY);
                    UpdatePreviewImage();
                    // Restored last, after the preview is requested.
                    m_bOnChangeEnabled = true;
                }
            }

        }

        //--------------------------------
        private void menuItemRemoveMap_Click(object sender, EventArgs e)
        {
            // Ignored during rebuilds or with nothing selected.
            if (m_bOnChangeEnabled && listViewImages.SelectedItems.Count > 0)
            {
                m_bOnChangeEnabled = false;
                //--------------------------------
                int n = listViewImages.Items.Count;
                //--------------------------------
                List<ListViewItem> listLV = new List<ListViewItem>(listViewImages.SelectedItems.Count);
                //--------------------------------
                foreach (ListViewItem lvi in listViewImages.SelectedItems)
                {
                    // Selected rows are copied into a list first, because removing them while
                    // enumerating SelectedItems would change that collection mid-loop.
                    listLV.Add(lvi);
                    //--------------------------------
                    if (lvi.Tag != null)
                    {
                        int i = (int)lvi.Tag;
                        //--------------------------------
                        if (i >= 0 && i < 4)
                        {
                            // Only slot indices 0 to 3 are cleared; rows without a Tag are removed
                            // from the list alone.
                            Material.SetImage(i, null);
                        }
                    }
                }
                //--------------------------------
                foreach (ListViewItem lvi in listLV)
                {
                    // Removes the copied rows from the view.
                    listViewImages.Items.Remove(lvi);
                }
                //--------------------------------
                List<MArMaterialImage> list = new List<MArMaterialImage>();
                //--------------------------------
                for (int i = 0; i < 4; i++)// put it all in a list of embedded images
                {
                    // Remaining images are gathered in slot order, as in menuItemAddMaps_Click.
                    MArMaterialImage mi = Material.ImageExists(i) ? Material.GetImage(i) : null;
                    if (mi != null)
                    {
                        list.Add(mi);
                    }
                }
                //--------------------------------
                for (int i = 0; i < 4; i++)// assure we've completely cleared the Material
                {
                    // Compacts the survivors into the first slots so rows and slots stay numbered
                    // without gaps.
                    if (i < list.Count)
                        Material.SetImage(i, list[i]);
                    else
                        Material.SetImage(i, null);
                }
                //--------------------------------
                AddMaterialImages(ref m_fTileX, ref m_fTileY);
                //--------------------------------
                if (listViewImages.Items.Count != n)
                {
                    // Re-renders only if the rebuilt list is shorter than before.
                    UpdatePreviewImage();
                }
                //--------------------------------
                m_bOnChangeEnabled = true;
            }

        }
        //--------------------------------
        private void OnLinkAndOrEmbededClicked( bool bLinked, bool bEmbedded )
        {
            int i;
            // Applies to the selected image only while change handling is on.
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null && i >= 0)
            {
                mi.Linked = bLinked;
                mi.Embedded = bEmbedded;
                // Both flags are set on the image and written back to its slot.
                Material.SetImage(i, mi);

                //--------------------------------
                if (listViewImages.SelectedItems.Count > 0)
                {
                    if (bEmbedded && !bLinked)
                    {
                        // Only embedded-without-link reads "Embedded" here; AddMaterialImages also
                        // checks LinkInUse when it rebuilds this column.
                        listViewImages.SelectedItems[0].SubItems[1].Text = Localization.LocalizeString("Embedded", 524);
                    }
                    else
                    {
                        // Otherwise the map name is shown, or the image name when the map name is
                        // empty.
                        listViewImages.SelectedItems[0].SubItems[1].Text = string.IsNullOrEmpty(mi.MapName) ? mi.Name : mi.MapName;
                    }
                }
            }
        }
        //--------------------------------
        private void menuItemLinkedAndEmbedded_Click(object sender, EventArgs e)
        {
            // Linked and embedded.
            OnLinkAndOrEmbededClicked(true, true);
        }

        //--------------------------------
        private void menuItemLinked_Click(object sender, EventArgs e)
        {
            // Linked only.
            OnLinkAndOrEmbededClicked(true, false);
        }

        //--------------------------------
        private void menuItemEmbedded_Click(object sender, EventArgs e)
        {
            // Embedded only.
            OnLinkAndOrEmbededClicked(false, true);
        }

        //--------------------------------
        private void menuItemColor_Click(object sender, EventArgs e)
        {
            int i;
            // Each type item does nothing if the image already has that type, so repeated clicks
            // do not reset its values.
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null && i >= 0)
            {
                //--------------------------------
                if (GetMapType(mi) != kImageMapType.kColor)
                {
                    // Clears every channel that GetMapType checks before colour, then sets base
                    // colour on and Strength 1.
                    mi.MapType = 0;
                    mi.BaseColorChannelOn = true;
                    mi.TransparencyColorChannelOn = false;
                    mi.TransparencyChannelOn = false;
                    mi.HighlightIntensityChannelOn = false;
                    mi.Bump = 0;
                    // With base colour on and Strength 1, GetItemEditMapType returns -2, so the
                    // fields stay disabled for this row.
                    mi.Strength = 1;
                    Material.SetImage(i, mi);
                    // Row text is updated in place rather than by a rebuild, so the thumbnail and
                    // slot stay as they are.
                    listViewImages.Items[listViewImages.SelectedIndices[0]].Text = GetMapTypeString(mi);
                    //--------------------------------
                    UpdatePreviewImage();
                    // Reruns the selection handler so the fields match the new type.
                    EnableBasedOnSelection();
                    //--------------------------------
                }
            }
        }

        //--------------------------------
        private void menuItemBump_Click(object sender, EventArgs e)
        {
            int i;
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null && i >= 0)
            {
                //--------------------------------
                if (GetMapType(mi) != kImageMapType.kBump)
                {
                    //--------------------------------
                    mi.MapType = 0;
                    //--------------------------------
                    mi.BaseColorChannelOn = false;
                    mi.TransparencyColorChannelOn = false;
                    mi.TransparencyChannelOn = false;
                    mi.HighlightIntensityChannelOn = false;
                    //--------------------------------
                    mi.Bump = 1;
                    // Strength 0 with no highlight or transparency channel is what GetMapType
                    // reads as bump.
                    mi.Strength = 0;
                    //--------------------------------
                    Material.SetImage(i, mi);
                    //--------------------------------
                    listViewImages.Items[listViewImages.SelectedIndices[0]].Text = GetMapTypeString(mi);
                    //--------------------------------
                    UpdatePreviewImage();
                    EnableBasedOnSelection();
                    //--------------------------------
                }
            }

        }

        //--------------------------------
        private void menuItemNormal_Click(object sender, EventArgs e)
        {
            int i;
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null && i >= 0)
            {
                //--------------------------------
                if (GetMapType(mi) != kImageMapType.kNormal)
                {
                    // Only MapType changes; other values stay, and MapType 1 is checked before the
                    // channels, so the image reads as normal.
                    mi.MapType = 1;
                    Material.SetImage(i, mi);
                    listViewImages.Items[listViewImages.SelectedIndices[0]].Text = GetMapTypeString(mi);
                    //--------------------------------
                    UpdatePreviewImage();
                    EnableBasedOnSelection();
                    //--------------------------------
                }
            }
        }

        //--------------------------------
        private void menuItemSpecular_Click(object sender, EventArgs e)
        {
            int i;
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null && i >= 0)
            {
                //--------------------------------
                if (GetMapType(mi) != kImageMapType.kSpecular)
                {
                    //--------------------------------
                    mi.MapType = 0;
                    //--------------------------------
                    mi.BaseColorChannelOn = false;
                    mi.TransparencyColorChannelOn = false;
                    mi.TransparencyChannelOn = false;
                    // The highlight channel is what makes GetMapType report specular.
                    mi.HighlightIntensityChannelOn = true;
                    //--------------------------------
                    mi.Bump = 0;
                    mi.Strength = 1;
                    //--------------------------------
                    listViewImages.Items[listViewImages.SelectedIndices[0]].Text = GetMapTypeString(mi);
                    Material.SetImage(i, mi);
                    //--------------------------------
                    UpdatePreviewImage();
                    EnableBasedOnSelection();
                    //--------------------------------
                }
            }
        }

        //--------------------------------
        private void menuItemOpacity_Click(object sender, EventArgs e)
        {
            int i;
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null && i >= 0)
            {
                //--------------------------------
                if (GetMapType(mi) != kImageMapType.kOpacity)
                {
                    //--------------------------------
                    mi.MapType = 0;
                    //--------------------------------
                    mi.BaseColorChannelOn = false;
                    mi.TransparencyColorChannelOn = true;
                    // Transparency on with highlight off makes GetMapType report opacity.
                    mi.TransparencyChannelOn = true;
                    mi.HighlightIntensityChannelOn = false;
                    //--------------------------------
                    mi.Bump = 0;
                    mi.Strength = 1;
                    //--------------------------------
                    listViewImages.Items[listViewImages.SelectedIndices[0]].Text = GetMapTypeString(mi);
                    Material.SetImage(i, mi);
                    //--------------------------------
                    UpdatePreviewImage();
                    EnableBasedOnSelection();
                    //--------------------------------
                }
            }

        }
        //--------------------------------
        private void menuItemDisplacement_Click(object sender, EventArgs e)
        {
            int i;
            MArMaterialImage mi = OkayToEdit(out i);
            //--------------------------------
            if (mi != null && i >= 0)
            {
                //--------------------------------
                if (GetMapType(mi) != kImageMapType.kDisplacement)
                {
                    //--------------------------------
                    mi.MapType = 2;
                    Material.SetImage(i, mi);
                    listViewImages.Items[listViewImages.SelectedIndices[0]].Text = GetMapTypeString(mi);
                    //--------------------------------
                    UpdatePreviewImage();
                    EnableBasedOnSelection();
                    //--------------------------------
                }
            }
        }
        //--------------------------------
        private void FlamingoNXtMaterialEditorSimpleTextureSetForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When closing is allowed the preview render is stopped; otherwise this close is
            // cancelled and the next one will be allowed.
            if (m_bOkToClose)
            {
                controlPreviewImage.Stop();
            }
            else
            {
                m_bOkToClose = true;
                e.Cancel = true;
            }
        }
        //--------------------------------
        private void timerOkayToClose_Tick(object sender, EventArgs e)
        {
            //--------------------------------
            // Let it complete, but prevent zero pass bug
            //--------------------------------
            if ((controlPreviewImage.PassesCompleted > 1) || ((System.Environment.TickCount - m_iTimerStart) > 5000) )
            {
                // Stops the timer before doing the close, so the save runs once.
                timerOkayToClose.Enabled = false;
                timerOkayToClose.Stop();
                // Restores the cursor that OK switched to the wait cursor.
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                //--------------------------------
                controlPreviewImage.Stop();
                //--------------------------------
                Material.ThumbnailImage = controlPreviewImage.GetPreviewBitmap();
                //--------------------------------
                m_bOkToClose = true;
                // m_bOkToClose is set first so FormClosing lets this Close through.
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        //--------------------------------
        protected override void Dispose(bool disposing)
        {
            // components holds the context menu, image list, timer and the setup and help helpers,
            // so they are freed with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: builds the controls, wires each event to the handlers above and places
        /// them in two table layouts. The timer gets no Interval here, so WinForms' default
        /// applies; buttonLock starts checked and the list view allows one selection at a time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtMaterialEditorSimpleTextureSetForm));
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonPreview = new System.Windows.Forms.Button();
            this.labelTiles = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.labelWidth = new System.Windows.Forms.Label();
            this.labelHeight = new System.Windows.Forms.Label();
            this.numericUpDownWidth = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownHeight = new MIROZO.WinForms.RMAUINumericUpDown();
            this.buttonLock = new MIROZO.WinForms.LockCheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.listViewImages = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemAddMaps = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRemoveMap = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemLinkedAndEmbedded = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemLinked = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEmbedded = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemColor = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemBump = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSpecular = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemOpacity = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDisplacement = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.rmauiSeparatorLabelMapProps = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.numericUpDownP3 = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownP2 = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownP1 = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelPreview1 = new System.Windows.Forms.Label();
            this.labelPreview2 = new System.Windows.Forms.Label();
            this.labelPreview3 = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.timerOkayToClose = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownP3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownP1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.tableLayoutPanel1.SetColumnSpan(this.labelName, 2);
            this.labelName.Name = "labelName";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxName, 4);
            this.textBoxName.Name = "textBoxName";
            // 
            // buttonPreview
            // 
            resources.ApplyResources(this.buttonPreview, "buttonPreview");
            this.buttonPreview.Name = "buttonPreview";
            this.tableLayoutPanel1.SetRowSpan(this.buttonPreview, 9);
            this.buttonPreview.UseVisualStyleBackColor = true;
            // 
            // labelTiles
            // 
            this.labelTiles.AutoSizeMinimumWidth = true;
            resources.ApplyResources(this.labelTiles, "labelTiles");
            this.labelTiles.Name = "labelTiles";
            this.labelTiles.RMAUI_UseSpecialColor = false;
            // 
            // labelWidth
            // 
            resources.ApplyResources(this.labelWidth, "labelWidth");
            this.tableLayoutPanel1.SetColumnSpan(this.labelWidth, 2);
            this.labelWidth.Name = "labelWidth";
            // 
            // labelHeight
            // 
            resources.ApplyResources(this.labelHeight, "labelHeight");
            this.tableLayoutPanel1.SetColumnSpan(this.labelHeight, 2);
            this.labelHeight.Name = "labelHeight";
            // 
            // numericUpDownWidth
            // 
            resources.ApplyResources(this.numericUpDownWidth, "numericUpDownWidth");
            this.numericUpDownWidth.DecimalPlaces = 3;
            this.numericUpDownWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownWidth.Maximum = new decimal(new int[] {
            1215752182,
            23,
            0,
            65536});
            this.numericUpDownWidth.Name = "numericUpDownWidth";
            this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
            // 
            // numericUpDownHeight
            // 
            resources.ApplyResources(this.numericUpDownHeight, "numericUpDownHeight");
            this.numericUpDownHeight.DecimalPlaces = 3;
            this.numericUpDownHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownHeight.Maximum = new decimal(new int[] {
            1215752182,
            23,
            0,
            65536});
            this.numericUpDownHeight.Name = "numericUpDownHeight";
            this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.numericUpDownHeight_ValueChanged);
            // 
            // buttonLock
            // 
            resources.ApplyResources(this.buttonLock, "buttonLock");
            this.buttonLock.Checked = true;
            this.buttonLock.Name = "buttonLock";
            this.tableLayoutPanel1.SetRowSpan(this.buttonLock, 2);
            this.buttonLock.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // listViewImages
            // 
            resources.ApplyResources(this.listViewImages, "listViewImages");
            this.listViewImages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.tableLayoutPanel1.SetColumnSpan(this.listViewImages, 6);
            this.listViewImages.ContextMenuStrip = this.contextMenuStrip1;
            this.listViewImages.FullRowSelect = true;
            this.listViewImages.GridLines = true;
            this.listViewImages.HideSelection = false;
            this.listViewImages.MultiSelect = false;
            this.listViewImages.Name = "listViewImages";
            this.listViewImages.SmallImageList = this.imageList1;
            this.listViewImages.UseCompatibleStateImageBehavior = false;
            this.listViewImages.View = System.Windows.Forms.View.Details;
            this.listViewImages.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewImages_ItemSelectionChanged);
            this.listViewImages.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewImages_DragDrop);
            this.listViewImages.DragOver += new System.Windows.Forms.DragEventHandler(this.listViewImages_DragOver);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAddMaps,
            this.menuItemRemoveMap,
            this.toolStripSeparator1,
            this.menuItemLinkedAndEmbedded,
            this.menuItemLinked,
            this.menuItemEmbedded,
            this.toolStripSeparator2,
            this.menuItemColor,
            this.menuItemBump,
            this.menuItemNormal,
            this.menuItemSpecular,
            this.menuItemOpacity,
            this.menuItemDisplacement});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // menuItemAddMaps
            // 
            this.menuItemAddMaps.Name = "menuItemAddMaps";
            resources.ApplyResources(this.menuItemAddMaps, "menuItemAddMaps");
            this.menuItemAddMaps.Click += new System.EventHandler(this.menuItemAddMaps_Click);
            // 
            // menuItemRemoveMap
            // 
            this.menuItemRemoveMap.Name = "menuItemRemoveMap";
            resources.ApplyResources(this.menuItemRemoveMap, "menuItemRemoveMap");
            this.menuItemRemoveMap.Click += new System.EventHandler(this.menuItemRemoveMap_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuItemLinkedAndEmbedded
            // 
            this.menuItemLinkedAndEmbedded.Checked = true;
            this.menuItemLinkedAndEmbedded.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuItemLinkedAndEmbedded.Name = "menuItemLinkedAndEmbedded";
            resources.ApplyResources(this.menuItemLinkedAndEmbedded, "menuItemLinkedAndEmbedded");
            this.menuItemLinkedAndEmbedded.Click += new System.EventHandler(this.menuItemLinkedAndEmbedded_Click);
            // 
            // menuItemLinked
            // 
            this.menuItemLinked.Name = "menuItemLinked";
            resources.ApplyResources(this.menuItemLinked, "menuItemLinked");
            this.menuItemLinked.Click += new System.EventHandler(this.menuItemLinked_Click);
            // 
            // menuItemEmbedded
            // 
            this.menuItemEmbedded.Name = "menuItemEmbedded";
            resources.ApplyResources(this.menuItemEmbedded, "menuItemEmbedded");
            this.menuItemEmbedded.Click += new System.EventHandler(this.menuItemEmbedded_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menuItemColor
            // 
            this.menuItemColor.Name = "menuItemColor";
            resources.ApplyResources(this.menuItemColor, "menuItemColor");
            this.menuItemColor.Click += new System.EventHandler(this.menuItemColor_Click);
            // 
            // menuItemBump
            // 
            this.menuItemBump.Name = "menuItemBump";
            resources.ApplyResources(this.menuItemBump, "menuItemBump");
            this.menuItemBump.Click += new System.EventHandler(this.menuItemBump_Click);
            // 
            // menuItemNormal
            // 
            this.menuItemNormal.Name = "menuItemNormal";
            resources.ApplyResources(this.menuItemNormal, "menuItemNormal");
            this.menuItemNormal.Click += new System.EventHandler(this.menuItemNormal_Click);
            // 
            // menuItemSpecular
            // 
            this.menuItemSpecular.Name = "menuItemSpecular";
            resources.ApplyResources(this.menuItemSpecular, "menuItemSpecular");
            this.menuItemSpecular.Click += new System.EventHandler(this.menuItemSpecular_Click);
            // 
            // menuItemOpacity
            // 
            this.menuItemOpacity.Name = "menuItemOpacity";
            resources.ApplyResources(this.menuItemOpacity, "menuItemOpacity");
            this.menuItemOpacity.Click += new System.EventHandler(this.menuItemOpacity_Click);
            // 
            // menuItemDisplacement
            // 
            this.menuItemDisplacement.Name = "menuItemDisplacement";
            resources.ApplyResources(this.menuItemDisplacement, "menuItemDisplacement");
            this.menuItemDisplacement.Click += new System.EventHandler(this.menuItemDisplacement_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // rmauiSeparatorLabelMapProps
            // 
            resources.ApplyResources(this.rmauiSeparatorLabelMapProps, "rmauiSeparatorLabelMapProps");
            this.rmauiSeparatorLabelMapProps.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel1.SetColumnSpan(this.rmauiSeparatorLabelMapProps, 5);
            this.rmauiSeparatorLabelMapProps.Name = "rmauiSeparatorLabelMapProps";
            this.rmauiSeparatorLabelMapProps.RMAUI_UseSpecialColor = false;
            // 
            // numericUpDownP3
            // 
            resources.ApplyResources(this.numericUpDownP3, "numericUpDownP3");
            this.tableLayoutPanel1.SetColumnSpan(this.numericUpDownP3, 2);
            this.numericUpDownP3.DecimalPlaces = 2;
            this.numericUpDownP3.Name = "numericUpDownP3";
            this.numericUpDownP3.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownP3.ValueChanged += new System.EventHandler(this.numericUpDownP3_ValueChanged);
            // 
            // numericUpDownP2
            // 
            resources.ApplyResources(this.numericUpDownP2, "numericUpDownP2");
            this.tableLayoutPanel1.SetColumnSpan(this.numericUpDownP2, 2);
            this.numericUpDownP2.DecimalPlaces = 2;
            this.numericUpDownP2.Name = "numericUpDownP2";
            this.numericUpDownP2.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownP2.ValueChanged += new System.EventHandler(this.numericUpDownP2_ValueChanged);
            // 
            // numericUpDownP1
            // 
            resources.ApplyResources(this.numericUpDownP1, "numericUpDownP1");
            this.tableLayoutPanel1.SetColumnSpan(this.numericUpDownP1, 2);
            this.numericUpDownP1.DecimalPlaces = 2;
            this.numericUpDownP1.Name = "numericUpDownP1";
            this.numericUpDownP1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownP1.ValueChanged += new System.EventHandler(this.numericUpDownP1_ValueChanged);
            // 
            // labelPreview1
            // 
            resources.ApplyResources(this.labelPreview1, "labelPreview1");
            this.tableLayoutPanel1.SetColumnSpan(this.labelPreview1, 2);
            this.labelPreview1.Name = "labelPreview1";
            // 
            // labelPreview2
            // 
            resources.ApplyResources(this.labelPreview2, "labelPreview2");
            this.tableLayoutPanel1.SetColumnSpan(this.labelPreview2, 2);
            this.labelPreview2.Name = "labelPreview2";
            // 
            // labelPreview3
            // 
            resources.ApplyResources(this.labelPreview3, "labelPreview3");
            this.tableLayoutPanel1.SetColumnSpan(this.labelPreview3, 2);
            this.labelPreview3.Name = "labelPreview3";
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.tableLayoutPanel1.SetColumnSpan(this.labelType, 2);
            this.labelType.Name = "labelType";
            // 
            // comboBoxType
            // 
            resources.ApplyResources(this.comboBoxType, "comboBoxType");
            this.tableLayoutPanel1.SetColumnSpan(this.comboBoxType, 2);
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
            // 
            // timerOkayToClose
            // 
            this.timerOkayToClose.Tick += new System.EventHandler(this.timerOkayToClose_Tick);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 11);
            this.tableLayoutPanel1.Controls.Add(this.labelTiles, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelWidth, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxType, 3, 8);
            this.tableLayoutPanel1.Controls.Add(this.listViewImages, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.labelType, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownWidth, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonLock, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelPreview3, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.labelHeight, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.buttonPreview, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelPreview2, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownP3, 3, 7);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownHeight, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownP2, 3, 6);
            this.tableLayoutPanel1.Controls.Add(this.labelPreview1, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownP1, 3, 5);
            this.tableLayoutPanel1.Controls.Add(this.rmauiSeparatorLabelMapProps, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxName, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 6);
            this.tableLayoutPanel2.Controls.Add(this.buttonHelp, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonCancel, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonOK, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonAdvanced, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // FlamingoNXtMaterialEditorSimpleTextureSetForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FlamingoNXtMaterialEditorSimpleTextureSetForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FlamingoNXtMaterialEditorSimpleTextureSetForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownP3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownP1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
