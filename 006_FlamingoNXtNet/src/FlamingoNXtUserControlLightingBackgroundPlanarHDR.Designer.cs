namespace FlamingoNXtNet
{
    partial class FlamingoNXtUserControlLightingBackgroundPlanarHDR
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingBackgroundPlanarHDR));
            this.labelWidth = new System.Windows.Forms.Label();
            this.labelBottom = new System.Windows.Forms.Label();
            this.labelTop = new System.Windows.Forms.Label();
            this.labelRotation = new System.Windows.Forms.Label();
            this.BrowseHdr = new System.Windows.Forms.Button();
            this.XScaleLbl = new System.Windows.Forms.Label();
            this.XOffsetLbl = new System.Windows.Forms.Label();
            this.YScaleLbl = new System.Windows.Forms.Label();
            this.Projection = new System.Windows.Forms.ComboBox();
            this.YOffsetLbl = new System.Windows.Forms.Label();
            this.numberWidth = new MIROZO.WinForms.RMAUINumericUpDown();
            this.m_BackgroundImageUserControl = new MIROZO.WinForms.RMAUIBackgroundImageUserControl();
            this.YOffset = new MIROZO.WinForms.RMAUINumericUpDown();
            this.YScale = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numberBottom = new MIROZO.WinForms.RMAUINumericUpDown();
            this.XOffset = new MIROZO.WinForms.RMAUINumericUpDown();
            this.XScale = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numberTop = new MIROZO.WinForms.RMAUINumericUpDown();
            this.HdrAz = new MIROZO.WinForms.RMAUINumericUpDown();
            this.AzimuthControl = new MIROZO.WinForms.ImageWidthButton();
            this.comboBoxSkyChannel = new System.Windows.Forms.ComboBox();
            this.comboBoxChannel = new System.Windows.Forms.ComboBox();
            this.labelSkyChannel = new System.Windows.Forms.Label();
            this.labelChannel = new System.Windows.Forms.Label();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.buttonAnglesFromView = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numberWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.YOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.YScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.XOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.XScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HdrAz)).BeginInit();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelWidth
            // 
            resources.ApplyResources(this.labelWidth, "labelWidth");
            this.labelWidth.Name = "labelWidth";
            // 
            // labelBottom
            // 
            resources.ApplyResources(this.labelBottom, "labelBottom");
            this.labelBottom.Name = "labelBottom";
            // 
            // labelTop
            // 
            resources.ApplyResources(this.labelTop, "labelTop");
            this.labelTop.Name = "labelTop";
            // 
            // labelRotation
            // 
            resources.ApplyResources(this.labelRotation, "labelRotation");
            this.labelRotation.Name = "labelRotation";
            // 
            // BrowseHdr
            // 
            resources.ApplyResources(this.BrowseHdr, "BrowseHdr");
            this.BrowseHdr.Name = "BrowseHdr";
            this.BrowseHdr.UseVisualStyleBackColor = true;
            this.BrowseHdr.Click += new System.EventHandler(this.BrowseHdr_Click);
            // 
            // XScaleLbl
            // 
            resources.ApplyResources(this.XScaleLbl, "XScaleLbl");
            this.XScaleLbl.Name = "XScaleLbl";
            // 
            // XOffsetLbl
            // 
            resources.ApplyResources(this.XOffsetLbl, "XOffsetLbl");
            this.XOffsetLbl.Name = "XOffsetLbl";
            // 
            // YScaleLbl
            // 
            resources.ApplyResources(this.YScaleLbl, "YScaleLbl");
            this.YScaleLbl.Name = "YScaleLbl";
            // 
            // Projection
            // 
            resources.ApplyResources(this.Projection, "Projection");
            this.tableLayoutPanelMain.SetColumnSpan(this.Projection, 2);
            this.Projection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Projection.FormattingEnabled = true;
            this.Projection.Items.AddRange(new object[] {
            resources.GetString("Projection.Items"),
            resources.GetString("Projection.Items1"),
            resources.GetString("Projection.Items2")});
            this.Projection.Name = "Projection";
            this.Projection.SelectedIndexChanged += new System.EventHandler(this.Projection_SelectedIndexChanged);
            // 
            // YOffsetLbl
            // 
            resources.ApplyResources(this.YOffsetLbl, "YOffsetLbl");
            this.YOffsetLbl.Name = "YOffsetLbl";
            // 
            // numberWidth
            // 
            resources.ApplyResources(this.numberWidth, "numberWidth");
            this.numberWidth.DecimalPlaces = 3;
            this.numberWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numberWidth.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numberWidth.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numberWidth.Name = "numberWidth";
            this.numberWidth.Value = new decimal(new int[] {
            8995438,
            0,
            0,
            327680});
            // 
            // m_BackgroundImageUserControl
            // 
            resources.ApplyResources(this.m_BackgroundImageUserControl, "m_BackgroundImageUserControl");
            this.m_BackgroundImageUserControl.BackColor = System.Drawing.SystemColors.Control;
            this.m_BackgroundImageUserControl.BitmapToPlace = null;
            this.m_BackgroundImageUserControl.Name = "m_BackgroundImageUserControl";
            this.m_BackgroundImageUserControl.TileImage = true;
            this.m_BackgroundImageUserControl.XOffset = 0F;
            this.m_BackgroundImageUserControl.XScale = 1F;
            this.m_BackgroundImageUserControl.YOffset = 0F;
            this.m_BackgroundImageUserControl.YScale = 1F;
            // 
            // YOffset
            // 
            resources.ApplyResources(this.YOffset, "YOffset");
            this.YOffset.DecimalPlaces = 2;
            this.YOffset.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.YOffset.Name = "YOffset";
            this.YOffset.ValueChanged += new System.EventHandler(this.FloatValueChanged);
            // 
            // YScale
            // 
            resources.ApplyResources(this.YScale, "YScale");
            this.YScale.DecimalPlaces = 2;
            this.YScale.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.YScale.Name = "YScale";
            this.YScale.ValueChanged += new System.EventHandler(this.FloatValueChanged);
            // 
            // numberBottom
            // 
            resources.ApplyResources(this.numberBottom, "numberBottom");
            this.numberBottom.DecimalPlaces = 2;
            this.numberBottom.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.numberBottom.Name = "numberBottom";
            this.numberBottom.ValueChanged += new System.EventHandler(this.numberBottom_ValueChanged);
            // 
            // XOffset
            // 
            resources.ApplyResources(this.XOffset, "XOffset");
            this.XOffset.DecimalPlaces = 2;
            this.XOffset.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.XOffset.Name = "XOffset";
            this.XOffset.ValueChanged += new System.EventHandler(this.FloatValueChanged);
            // 
            // XScale
            // 
            resources.ApplyResources(this.XScale, "XScale");
            this.XScale.DecimalPlaces = 2;
            this.XScale.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.XScale.Name = "XScale";
            this.XScale.ValueChanged += new System.EventHandler(this.FloatValueChanged);
            // 
            // numberTop
            // 
            resources.ApplyResources(this.numberTop, "numberTop");
            this.numberTop.DecimalPlaces = 2;
            this.numberTop.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.numberTop.Name = "numberTop";
            this.numberTop.ValueChanged += new System.EventHandler(this.numberTop_ValueChanged);
            // 
            // HdrAz
            // 
            resources.ApplyResources(this.HdrAz, "HdrAz");
            this.HdrAz.DecimalPlaces = 3;
            this.HdrAz.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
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
            // 
            // AzimuthControl
            // 
            resources.ApplyResources(this.AzimuthControl, "AzimuthControl");
            this.AzimuthControl.Azimuth = 0F;
            this.AzimuthControl.CirclePadding = new System.Windows.Forms.Padding(3);
            this.tableLayoutPanelMain.SetColumnSpan(this.AzimuthControl, 2);
            this.AzimuthControl.DrawArrow = false;
            this.AzimuthControl.DrawGrid = true;
            this.AzimuthControl.DrawWhiteHotSpot = false;
            this.AzimuthControl.FlagSize = 5;
            this.AzimuthControl.Name = "AzimuthControl";
            this.AzimuthControl.NumericUpDownAzimuthBuddy = this.HdrAz;
            this.AzimuthControl.NumericUpDownWidthAngleBuddy = this.numberWidth;
            this.tableLayoutPanelMain.SetRowSpan(this.AzimuthControl, 5);
            this.AzimuthControl.UseVisualStyleBackColor = true;
            this.AzimuthControl.UseYAxisAsBase = false;
            this.AzimuthControl.ViewEnd = -3.402823E+38F;
            this.AzimuthControl.ViewStart = -3.402823E+38F;
            this.AzimuthControl.WidthAngle = 1.57F;
            // 
            // comboBoxSkyChannel
            // 
            resources.ApplyResources(this.comboBoxSkyChannel, "comboBoxSkyChannel");
            this.comboBoxSkyChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSkyChannel.FormattingEnabled = true;
            this.comboBoxSkyChannel.Items.AddRange(new object[] {
            resources.GetString("comboBoxSkyChannel.Items"),
            resources.GetString("comboBoxSkyChannel.Items1"),
            resources.GetString("comboBoxSkyChannel.Items2"),
            resources.GetString("comboBoxSkyChannel.Items3"),
            resources.GetString("comboBoxSkyChannel.Items4"),
            resources.GetString("comboBoxSkyChannel.Items5"),
            resources.GetString("comboBoxSkyChannel.Items6"),
            resources.GetString("comboBoxSkyChannel.Items7")});
            this.comboBoxSkyChannel.Name = "comboBoxSkyChannel";
            this.comboBoxSkyChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxSkyChannel_SelectedIndexChanged);
            // 
            // comboBoxChannel
            // 
            resources.ApplyResources(this.comboBoxChannel, "comboBoxChannel");
            this.comboBoxChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxChannel.FormattingEnabled = true;
            this.comboBoxChannel.Items.AddRange(new object[] {
            resources.GetString("comboBoxChannel.Items"),
            resources.GetString("comboBoxChannel.Items1"),
            resources.GetString("comboBoxChannel.Items2"),
            resources.GetString("comboBoxChannel.Items3"),
            resources.GetString("comboBoxChannel.Items4"),
            resources.GetString("comboBoxChannel.Items5"),
            resources.GetString("comboBoxChannel.Items6"),
            resources.GetString("comboBoxChannel.Items7")});
            this.comboBoxChannel.Name = "comboBoxChannel";
            this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
            // 
            // labelSkyChannel
            // 
            resources.ApplyResources(this.labelSkyChannel, "labelSkyChannel");
            this.labelSkyChannel.Name = "labelSkyChannel";
            // 
            // labelChannel
            // 
            resources.ApplyResources(this.labelChannel, "labelChannel");
            this.labelChannel.Name = "labelChannel";
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.Projection, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.XScaleLbl, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.XScale, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.YScaleLbl, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.YScale, 1, 2);
            this.tableLayoutPanelMain.Controls.Add(this.XOffsetLbl, 0, 3);
            this.tableLayoutPanelMain.Controls.Add(this.YOffsetLbl, 0, 4);
            this.tableLayoutPanelMain.Controls.Add(this.labelRotation, 2, 5);
            this.tableLayoutPanelMain.Controls.Add(this.XOffset, 1, 3);
            this.tableLayoutPanelMain.Controls.Add(this.YOffset, 1, 4);
            this.tableLayoutPanelMain.Controls.Add(this.HdrAz, 3, 5);
            this.tableLayoutPanelMain.Controls.Add(this.AzimuthControl, 2, 0);
            this.tableLayoutPanelMain.Controls.Add(this.comboBoxChannel, 1, 5);
            this.tableLayoutPanelMain.Controls.Add(this.comboBoxSkyChannel, 1, 6);
            this.tableLayoutPanelMain.Controls.Add(this.labelChannel, 0, 5);
            this.tableLayoutPanelMain.Controls.Add(this.labelSkyChannel, 0, 6);
            this.tableLayoutPanelMain.Controls.Add(this.buttonAnglesFromView, 2, 6);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // buttonAnglesFromView
            // 
            resources.ApplyResources(this.buttonAnglesFromView, "buttonAnglesFromView");
            this.tableLayoutPanelMain.SetColumnSpan(this.buttonAnglesFromView, 2);
            this.buttonAnglesFromView.Name = "buttonAnglesFromView";
            this.buttonAnglesFromView.UseVisualStyleBackColor = true;
            this.buttonAnglesFromView.Click += new System.EventHandler(this.buttonAnglesFromView_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Controls.Add(this.labelWidth);
            this.Controls.Add(this.labelBottom);
            this.Controls.Add(this.labelTop);
            this.Controls.Add(this.numberWidth);
            this.Controls.Add(this.m_BackgroundImageUserControl);
            this.Controls.Add(this.BrowseHdr);
            this.Controls.Add(this.numberBottom);
            this.Controls.Add(this.numberTop);
            this.Name = "FlamingoNXtUserControlLightingBackgroundPlanarHDR";
            ((System.ComponentModel.ISupportInitialize)(this.numberWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.YOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.YScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.XOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.XScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HdrAz)).EndInit();
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
