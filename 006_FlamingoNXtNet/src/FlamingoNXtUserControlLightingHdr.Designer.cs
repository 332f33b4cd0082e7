namespace FlamingoNXtNet
{
    partial class FlamingoNXtUserControlLightingHdr
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingHdr));
            this.BrowseHdr = new System.Windows.Forms.Button();
            this.HdrRotation = new MIROZO.WinForms.RMAUINumericUpDown();
            this.SkyIntensity = new MIROZO.WinForms.RMAUINumericUpDown();
            this.Mirror = new System.Windows.Forms.CheckBox();
            this.labelRotation = new System.Windows.Forms.Label();
            this.labelIntensity = new System.Windows.Forms.Label();
            this.buttonHdrRotation = new MIROZO.WinForms.AzDisplayButton();
            this.labelSaturation = new System.Windows.Forms.Label();
            this.numericUpDownSaturation = new MIROZO.WinForms.RMAUINumericUpDown();
            this.comboBoxSkyChannel = new System.Windows.Forms.ComboBox();
            this.labelSkyChannel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.HdrRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SkyIntensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSaturation)).BeginInit();
            this.SuspendLayout();
            // 
            // BrowseHdr
            // 
            resources.ApplyResources(this.BrowseHdr, "BrowseHdr");
            this.BrowseHdr.Name = "BrowseHdr";
            this.BrowseHdr.UseVisualStyleBackColor = true;
            this.BrowseHdr.Click += new System.EventHandler(this.BrowseHdr_Click);

            // 
            // HdrRotation
            // 
            this.HdrRotation.DecimalPlaces = 2;
            resources.ApplyResources(this.HdrRotation, "HdrRotation");
            this.HdrRotation.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.HdrRotation.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.HdrRotation.Name = "HdrRotation";
            this.HdrRotation.Value = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.HdrRotation.ValueChanged += new System.EventHandler(this.HdrRotation_ValueChanged);
            // 
            // SkyIntensity
            // 
            this.SkyIntensity.DecimalPlaces = 3;
            this.SkyIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.SkyIntensity, "SkyIntensity");
            this.SkyIntensity.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.SkyIntensity.Name = "SkyIntensity";
            this.SkyIntensity.ValueChanged += new System.EventHandler(this.SkyIntensity_ValueChanged);
            // 
            // Mirror
            // 
            resources.ApplyResources(this.Mirror, "Mirror");
            this.Mirror.Name = "Mirror";
            this.Mirror.CheckedChanged += new System.EventHandler(this.Mirror_CheckedChanged);
            // 
            // labelRotation
            // 
            resources.ApplyResources(this.labelRotation, "labelRotation");
            this.labelRotation.Name = "labelRotation";
            // 
            // labelIntensity
            // 
            resources.ApplyResources(this.labelIntensity, "labelIntensity");
            this.labelIntensity.Name = "labelIntensity";
            // 
            // buttonHdrRotation
            // 
            this.buttonHdrRotation.AzBorder = 6;
            this.buttonHdrRotation.Azimuth = 0F;
            this.buttonHdrRotation.BackColor = System.Drawing.SystemColors.Window;
            this.buttonHdrRotation.DrawArrow = false;
            this.buttonHdrRotation.DrawGrid = true;
            this.buttonHdrRotation.DrawWhiteHotSpot = false;
            resources.ApplyResources(this.buttonHdrRotation, "buttonHdrRotation");
            this.buttonHdrRotation.Name = "buttonHdrRotation";
            this.buttonHdrRotation.UseVisualStyleBackColor = false;
            this.buttonHdrRotation.UseYAxisAsBase = false;
            this.buttonHdrRotation.ViewEnd = -3.402823E+38F;
            this.buttonHdrRotation.ViewStart = -3.402823E+38F;
            // 
            // labelSaturation
            // 
            resources.ApplyResources(this.labelSaturation, "labelSaturation");
            this.labelSaturation.Name = "labelSaturation";
            // 
            // numericUpDownSaturation
            // 
            this.numericUpDownSaturation.DecimalPlaces = 3;
            this.numericUpDownSaturation.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownSaturation, "numericUpDownSaturation");
            this.numericUpDownSaturation.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDownSaturation.Name = "numericUpDownSaturation";
            this.numericUpDownSaturation.ValueChanged += new System.EventHandler(this.numericUpDownSaturation_ValueChanged);
            // 
            // comboBoxSkyChannel
            // 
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
            resources.ApplyResources(this.comboBoxSkyChannel, "comboBoxSkyChannel");
            this.comboBoxSkyChannel.Name = "comboBoxSkyChannel";
            this.comboBoxSkyChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxSkyChannel_SelectedIndexChanged);
            // 
            // labelSkyChannel
            // 
            resources.ApplyResources(this.labelSkyChannel, "labelSkyChannel");
            this.labelSkyChannel.Name = "labelSkyChannel";
            // 
            // FlamingoNXtUserControlLightingHdr
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxSkyChannel);
            this.Controls.Add(this.labelSkyChannel);
            this.Controls.Add(this.numericUpDownSaturation);
            this.Controls.Add(this.labelSaturation);
            this.Controls.Add(this.labelIntensity);
            this.Controls.Add(this.buttonHdrRotation);
            this.Controls.Add(this.BrowseHdr);
            this.Controls.Add(this.labelRotation);
            this.Controls.Add(this.HdrRotation);
            this.Controls.Add(this.SkyIntensity);
            this.Controls.Add(this.Mirror);
            this.MinimumSize = new System.Drawing.Size(280, 309);
            this.Name = "FlamingoNXtUserControlLightingHdr";
            ((System.ComponentModel.ISupportInitialize)(this.HdrRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SkyIntensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSaturation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button BrowseHdr;
        private MIROZO.WinForms.RMAUINumericUpDown HdrRotation;
        private MIROZO.WinForms.RMAUINumericUpDown SkyIntensity;
        private System.Windows.Forms.CheckBox Mirror;
        private System.Windows.Forms.Label labelRotation;
        private MIROZO.WinForms.AzDisplayButton buttonHdrRotation;
        private System.Windows.Forms.Label labelIntensity;
        private System.Windows.Forms.Label labelSaturation;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownSaturation;
        private System.Windows.Forms.ComboBox comboBoxSkyChannel;
        private System.Windows.Forms.Label labelSkyChannel;
    }
}
