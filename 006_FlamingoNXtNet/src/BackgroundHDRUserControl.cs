#if (RHINO5)
#endif

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace FlamingoNXtNet
{
    /// <summary>
    /// 
    /// </summary>
    public class BackgroundHDRUserControl : UserControl
    {
        /// <summary>
        /// 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Rhino.UI.Help.HelpComponent m_HelpComponent;
        /// <summary>
        /// 
        /// </summary>
        protected string m_sFileName; // HDR file name
        /// <summary>
        /// 
        /// </summary>
        protected string m_ssFileName;
        /// <summary>
        /// 
        /// </summary>
        protected string m_sFindFileName; // HDR find file name
        /// <summary>
        /// 
        /// </summary>
        protected string m_ssFindFileName;
        /// <summary>
        /// 
        /// </summary>
        protected float m_fRotation; // rotation
        /// <summary>
        /// 
        /// </summary>
        protected float m_sfRotation;
        /// <summary>
        /// 
        /// </summary>
        protected bool m_bMirror; // mirror
        /// <summary>
        /// 
        /// </summary>
        protected bool m_sbMirror;
        private CFlamingoNXtArDoc m_doc;
        private int m_iWhich;


        /// <summary>
        /// 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="iWhich"></param>
        public BackgroundHDRUserControl(ref CFlamingoNXtArDoc doc, int iWhich)
        {
            m_doc = doc;
            m_iWhich = iWhich;

            InitializeComponent();

            if (components == null) components = new System.ComponentModel.Container();
            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
            m_SetUpComponent.AttachedToUserControl = this;

            // MUST have this for Background settings Lighting Control panel help to work
            m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_ADVANCED_BACKGROUND_HDR", true, components);
            m_HelpComponent.AddRhinoHelpRequest(this.AzimuthControl, "IDH_ADVANCED_BACKGROUND_HDR");
            m_HelpComponent.AddRhinoHelpRequest(this.BrowseHdr, "IDH_ADVANCED_BACKGROUND_HDR");
            m_HelpComponent.AddRhinoHelpRequest(this.HdrAz, "IDH_ADVANCED_BACKGROUND_HDR");
            m_HelpComponent.AddRhinoHelpRequest(this.Mirror, "IDH_ADVANCED_BACKGROUND_HDR");

            m_sFileName = Doc.GetBgHdrFilename(Which);
            m_ssFileName = m_sFileName;
            m_sFindFileName = Util.FindFile(m_sFileName);
            m_ssFindFileName = m_sFindFileName;
            UpdateHdrImageButton(m_sFindFileName);

            m_fRotation = Doc.GetBgHdrRotation(Which);
            m_sfRotation = m_fRotation;
            HdrAz.Value = Util.ClampDecimal((m_fRotation * 180 / (float)MIROZO.OpenNURBS.OnUtil.On_PI));
            m_fRotation = m_sfRotation;
            AzimuthControl.Azimuth = m_fRotation;
            AzimuthControl.AzimuthChanged += new MIROZO.WinForms.AzDisplayButton.AzimuthChangedEventHandler(HdrAzHolder_AzmuthChanged);

            m_bMirror = doc.GetBgHdrMirrored(Which);
            m_sbMirror = m_bMirror;
            Mirror.Checked = m_bMirror;

            // Update container size 

            int iMirrorBottom = this.RectangleToClient(this.tableLayoutPanel1.RectangleToScreen(this.Mirror.Bounds)).Bottom;
            iMirrorBottom += this.Mirror.Margin.Bottom + this.Mirror.Padding.Bottom + tableLayoutPanel1.Margin.Bottom + tableLayoutPanel1.Padding.Bottom;
        }
        private BackgroundHDRUserControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 
        /// </summary>
        public CFlamingoNXtArDoc Doc { get { return m_doc; } }
        /// <summary>
        /// 
        /// </summary>
        public int Which { get { return m_iWhich; } }


        /// <summary>
        /// Collect all the setup values into the ...M_m's
        /// </summary>
        public void CollectSettings()
        {
            m_bMirror = Mirror.Checked;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public Boolean Changed()
        {
            return String.Compare(m_sFileName, m_ssFileName, true/*ignoreCase*/) != 0
                   || String.Compare(m_sFindFileName, m_ssFindFileName, true/*ignoreCase */) != 0
                   || m_fRotation != m_sfRotation
                   || m_bMirror != m_sbMirror;
        }

        /// <summary>
        /// After the changes were committed we need to pass the (updated) internal member variables
        /// back in the SDK doc presence.
        /// </summary>
        public void CommitChanges()
        {
            CollectSettings();

            if (Changed())
            {
                // File name and rotation
                Doc.SetBgHdrFilename(string.IsNullOrEmpty(m_sFindFileName) ? m_sFileName : m_sFindFileName, Which); // return: ignore
                Doc.SetBgHdrRotation(m_fRotation, Which); // return: ignore
                Doc.SetBgHdrMirrored(m_bMirror, Which); // return: ignore
            }
        }


        #region Azimuth, etc. ... here

        private void UpdateHdrImageButton(String sFileName)
        {
            Util.UpdateHdrImageButton(sFileName, BrowseHdr, AzimuthControl);
        }
        private void BrowseHdr_Click(object sender, EventArgs e)
        {
            String sFindFileName = m_sFindFileName;
            if (sFindFileName == null || sFindFileName.Length < 1)
            {
                sFindFileName = m_sFileName;
            }
            String sFileName = null;
            Util.GetHdrFileNameDialog(this, true/*bBrowse*/, true/*bTryRelative*/, sFindFileName, out sFileName);
            if (sFileName != null && String.Compare(sFileName, sFindFileName, true/*ignoreCase*/) != 0)
            {
                m_sFileName = sFileName;
                m_sFindFileName = sFileName;
                UpdateHdrImageButton(sFileName);
            }
        }

        protected Boolean m_bOnHdrAzHolder_AzmuthChanged = false;
        private void HdrAz_ValueChanged(object sender, EventArgs e)
        {
            m_fRotation = Decimal.ToSingle(HdrAz.Value) * (float)MIROZO.OpenNURBS.OnUtil.On_PI / 180.0f;
            if (!m_bOnHdrAzHolder_AzmuthChanged)
            {
                AzimuthControl.Azimuth = m_fRotation;
                AzimuthControl.Invalidate();
            }
        }
        private void HdrAzHolder_AzmuthChanged(object sender, MouseEventArgs e)
        {
            m_bOnHdrAzHolder_AzmuthChanged = true;
            HdrAz.Value = new decimal(Math.Max(-180d, Math.Min(180d, AzimuthControl.Azimuth * 180f / MIROZO.OpenNURBS.OnUtil.On_PI)));
            m_bOnHdrAzHolder_AzmuthChanged = false;
        }

        private void Mirror_CheckedChanged(object sender, EventArgs e)
        {
            m_bMirror = Mirror.Checked;
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private MIROZO.WinForms.AzDisplayButton AzimuthControl;
        private System.Windows.Forms.Button BrowseHdr;
        private MIROZO.WinForms.RMAUINumericUpDown HdrAz;
        private System.Windows.Forms.CheckBox Mirror;
        private System.Windows.Forms.Label labelRotation;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtNet.BackgroundHDRUserControl));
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
            this.AzimuthControl.ViewEnd = -3.402823E+38F;
            this.AzimuthControl.ViewStart = -3.402823E+38F;
            // 
            // BrowseHdr
            // 
            resources.ApplyResources(this.BrowseHdr, "BrowseHdr");
            this.tableLayoutPanel1.SetColumnSpan(this.BrowseHdr, 3);
            this.BrowseHdr.Name = "BrowseHdr";
            this.BrowseHdr.UseVisualStyleBackColor = true;
            this.BrowseHdr.Click += new System.EventHandler(this.BrowseHdr_Click);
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
            this.HdrAz.ValueChanged += new System.EventHandler(this.HdrAz_ValueChanged);
            // 
            // Mirror
            // 
            resources.ApplyResources(this.Mirror, "Mirror");
            this.tableLayoutPanel1.SetColumnSpan(this.Mirror, 2);
            this.Mirror.Name = "Mirror";
            this.Mirror.UseVisualStyleBackColor = true;
            this.Mirror.CheckedChanged += new System.EventHandler(this.Mirror_CheckedChanged);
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
            // BackgroundHDRUserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "BackgroundHDRUserControl";
            ((System.ComponentModel.ISupportInitialize)(this.HdrAz)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
