/*
 * Edits the HDR image settings of one document background channel: the image file, its rotation
 * and whether it is mirrored. The constructor loads each value from the background that
 * WhichBackground returns and keeps a Save copy of it. The numeric rotation box and the azimuth
 * dial keep each other in step through their change handlers, and a flag stops them from echoing
 * changes back and forth. CommitChanges reads the checkbox, compares current values with the saved
 * copies, and writes all three settings back only when one of them differs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Flamingo.Windows.Legacy
{
    internal class BackgroundHdrUserControl : UserControl
    {
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private FlamingoNXtSetupFormOrUserControlComponent m_set_up_component;

        /// <summary>
        /// Leaves Doc unset, so WhichBackground returns null for an instance built this way.
        /// </summary>
        private BackgroundHdrUserControl()
        {
            Which = FlamingoBackgroundChannel.None;
            InitializeComponent();
        }

        public BackgroundHdrUserControl(FlamingoDoc doc, FlamingoBackgroundChannel which)
        {
            Doc = doc;
            Which = which;
            InitializeComponent();
            // InitializeComponent never assigns components, so a container is made here. The setup
            // component then belongs to it and is disposed along with the control in Dispose.
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            m_set_up_component = new FlamingoNXtSetupFormOrUserControlComponent(components) { AttachedToUserControl = this };

            FlamingoDocumentProperties.Background bkgd = WhichBackground;

            // Background HDR defaults.
            FileName = bkgd.HdrFile;
            SaveFileName = FileName;
            // Both the stored name and its resolved path are kept, and Changed compares each one
            // with its saved copy.
            FindFileName = Toolkit.FindFile(FileName);
            SaveFindFileName = FindFileName;
            UpdateHdrImageButton(FindFileName);
            Rotation = bkgd.HdrRotation;
            SaveRotation = Rotation;
            // Converts radians to degrees for the box, which shows two decimals. Setting Value can
            // run HdrAzValueChanged, which recomputes Rotation from the rounded degrees. The next
            // line restores the exact stored radians so that rounding alone never makes Changed
            // report true.
            HdrAz.Value = Util.ClampDecimal(Rotation * 180f / (float)Math.PI);
            Rotation = SaveRotation;
            AzimuthControl.Azimuth = Rotation;
            // Subscribed only after the initial azimuth is set, so loading does not run the dial
            // handler.
            AzimuthControl.AzimuthChanged += HdrAzHolderAzmuthChanged;
            MirrorHdr = bkgd.HdrMirrored;
            SaveMirrorHdr = MirrorHdr;
            Mirror.Checked = MirrorHdr;
        }

        public FlamingoDoc Doc { get; private set; }

        public FlamingoBackgroundChannel Which { get; private set; }

        /// <summary>
        /// Returns null when Doc is null, and every write in CommitChanges goes through this
        /// property.
        /// </summary>
        public FlamingoDocumentProperties.Background WhichBackground
        {
            get
            {
                if (null != Doc) return Doc.Properties.GetBackground(Which);
                return null;
            }
        }

        #region Controls

        /// <summary>
        /// Each Save field holds the value loaded in the constructor and is the baseline that
        /// Changed compares against.
        /// </summary>
        protected string FileName;
        protected string SaveFileName;
        protected string FindFileName;
        protected string SaveFindFileName;
        protected float Rotation;
        protected float SaveRotation;
        protected bool MirrorHdr;
        protected bool SaveMirrorHdr;
        /// <summary>
        /// True only while the dial handler is writing into HdrAz.
        /// </summary>
        protected bool OnHdrAxHolderChanged;
        #endregion

        #region Methods

        // Read setting from controls
        public void CollectSettings()
        {
            MirrorHdr = Mirror.Checked;
        }

        /// <summary>
        /// File names are compared ignoring case. Rotation is compared as exact floats, so any
        /// nudge of the box or dial counts as a change.
        /// </summary>
        public bool Changed()
        {
            return
                string.Compare(FileName, SaveFileName, StringComparison.OrdinalIgnoreCase) != 0 ||
                string.Compare(FindFileName, SaveFindFileName, StringComparison.OrdinalIgnoreCase) != 0 ||
                Rotation != SaveRotation ||
                MirrorHdr != SaveMirrorHdr;
        }

        /// <summary>
        /// Settings are read from the controls before comparing. When nothing differs the
        /// background is left untouched. The resolved FindFileName is stored when there is one,
        /// otherwise FileName.
        /// </summary>
        public void CommitChanges()
        {
            CollectSettings();
            if (!Changed())
            {
                return;
            }

            WhichBackground.HdrFile = string.IsNullOrEmpty(FindFileName) ? FileName : FindFileName;
            WhichBackground.HdrRotation = Rotation;
            WhichBackground.HdrMirrored = MirrorHdr;
        }
        #endregion

        #region Handlers

        private void UpdateHdrImageButton(string sFileName)
        {
            Util.UpdateHdrImageButton(sFileName, BrowseHdr, AzimuthControl);
        }

        private void BrowseHdrClick(object sender, EventArgs e)
        {
            // The dialog opens on the resolved path when there is one, otherwise on the stored
            // name.
            string origName = string.IsNullOrEmpty(FindFileName) ? FileName : FindFileName;

            string newName;
            UI.FileDialog.GetHdrFileName(this, true, true, origName, out newName );
            // A null result means the dialog was dismissed. A name that differs from the current
            // one only in case is also ignored.
            if (null == newName) return;
            if (string.Compare(newName, origName, StringComparison.OrdinalIgnoreCase) == 0) return;

            FileName = newName;
            // A path chosen in the dialog is already resolved, so the stored name and the resolved
            // name both take it.
            FindFileName = newName;

            UpdateHdrImageButton(newName);
        }

        private void HdrAzValueChanged(object sender, EventArgs e)
        {
            // Converts degrees to radians, for example 90 becomes about 1.5708. Rotation is
            // updated before the flag check, so it follows the box whichever control started the
            // change.
            Rotation = decimal.ToSingle(HdrAz.Value) * ((float)Math.PI) / 180f;
            if (OnHdrAxHolderChanged) return;
            AzimuthControl.Azimuth = Rotation;
            AzimuthControl.Invalidate();
        }

        private void HdrAzHolderAzmuthChanged(object sender, MouseEventArgs e)
        {
            OnHdrAxHolderChanged = true;
            // Clamps the dial's degrees to the box's range of -180 to 180, because a Value outside
            // Minimum and Maximum would be rejected. The flag stops HdrAzValueChanged from pushing
            // the value back to the dial.
            HdrAz.Value = new decimal(Math.Max(-180.0, Math.Min(180.0, AzimuthControl.Azimuth * 180f / Math.PI)));
            OnHdrAxHolderChanged = false;
        }

        private void MirrorCheckedChanged(object sender, EventArgs e)
        {
            MirrorHdr = Mirror.Checked;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Disposing the container also disposes the setup component that the constructor added to
        /// it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// ApplyResources loads each control's text, size and placement from the resource file. The
        /// range set for HdrAz here is what the dial handler clamps to.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackgroundHdrUserControl));

            this.AzimuthControl = new MIROZO.WinForms.AzDisplayButton();
            this.BrowseHdr = new System.Windows.Forms.Button();
            this.HdrAz = new MIROZO.WinForms.RMAUINumericUpDown();
            this.Mirror = new System.Windows.Forms.CheckBox();
            this.labelRotation = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.HdrAz)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // AzimuthControl
            // 
            resources.ApplyResources(this.AzimuthControl, "AzimuthControl");
            this.AzimuthControl.AzBorder = 6;
            this.AzimuthControl.Azimuth = 0F;
            this.tableLayoutPanel1.SetColumnSpan(this.AzimuthControl, 3);
            this.AzimuthControl.DrawArrow = false;
            this.AzimuthControl.DrawGrid = true;
            this.AzimuthControl.DrawWhiteHotSpot = false;
            this.AzimuthControl.Name = "AzimuthControl";
            this.AzimuthControl.UseVisualStyleBackColor = true;
            this.AzimuthControl.UseYAxisAsBase = false;
            this.AzimuthControl.ViewEnd = float.MinValue;
            this.AzimuthControl.ViewStart = float.MinValue;
            // 
            // BrowseHdr
            // 
            resources.ApplyResources(this.BrowseHdr, "BrowseHdr");
            this.tableLayoutPanel1.SetColumnSpan(this.BrowseHdr, 3);
            this.BrowseHdr.Name = "BrowseHdr";
            this.BrowseHdr.UseVisualStyleBackColor = true;
            this.BrowseHdr.Click += new System.EventHandler(this.BrowseHdrClick);
            // 
            // HdrAz
            // 
            this.HdrAz.DecimalPlaces = 2;
            resources.ApplyResources(this.HdrAz, "HdrAz");
            this.HdrAz.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.HdrAz.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.HdrAz.Name = "HdrAz";
            this.HdrAz.ValueChanged += new System.EventHandler(this.HdrAzValueChanged);
            // 
            // Mirror
            // 
            resources.ApplyResources(this.Mirror, "Mirror");
            this.tableLayoutPanel1.SetColumnSpan(this.Mirror, 2);
            this.Mirror.Name = "Mirror";
            this.Mirror.UseVisualStyleBackColor = true;
            this.Mirror.CheckedChanged += new System.EventHandler(this.MirrorCheckedChanged);
            // 
            // labelRotation
            // 
            resources.ApplyResources(this.labelRotation, "labelRotation");
            this.labelRotation.Name = "labelRotation";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.BrowseHdr, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.Mirror, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelRotation, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.AzimuthControl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.HdrAz, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // BackgroundHdrUserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "BackgroundHdrUserControl";
            ((System.ComponentModel.ISupportInitialize)(this.HdrAz)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private MIROZO.WinForms.AzDisplayButton AzimuthControl;
        private System.Windows.Forms.Button BrowseHdr;
        private MIROZO.WinForms.RMAUINumericUpDown HdrAz;
        private System.Windows.Forms.CheckBox Mirror;
        private System.Windows.Forms.Label labelRotation;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        #endregion
    }
}
