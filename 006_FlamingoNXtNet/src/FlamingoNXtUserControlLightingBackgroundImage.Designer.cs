using System;

namespace FlamingoNXtNet
{
  partial class FlamingoNXtUserControlLightingBackgroundImage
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
      if (disposing)
        MIROZO.Rhino.MRhinoEventWatcher.SetActiveView -= MRhinoEventWatcher_ViewEventHandler;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingBackgroundImage));
			this.labelRotation = new System.Windows.Forms.Label();
			this.imageButton = new System.Windows.Forms.Button();
			this.labelXOffset = new System.Windows.Forms.Label();
			this.labelYScale = new System.Windows.Forms.Label();
			this.Projection = new System.Windows.Forms.ComboBox();
			this.labelYOffset = new System.Windows.Forms.Label();
			this.labelTop = new System.Windows.Forms.Label();
			this.labelBottom = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.buttonAnglesFromView = new System.Windows.Forms.Button();
			this.labelXScale = new System.Windows.Forms.Label();
			this.rmauiConeOfVision1 = new MIROZO.WinForms.RMAUIConeOfVision();
			this.numberBottom = new MIROZO.WinForms.RMAUINumericUpDown();
			this.numberTop = new MIROZO.WinForms.RMAUINumericUpDown();
			this.numberWidth = new MIROZO.WinForms.RMAUINumericUpDown();
			this.m_BackgroundImageUserControl = new MIROZO.WinForms.RMAUIBackgroundImageUserControl();
			this.YOffset = new MIROZO.WinForms.RMAUINumericUpDown();
			this.YScale = new MIROZO.WinForms.RMAUINumericUpDown();
			this.XOffset = new MIROZO.WinForms.RMAUINumericUpDown();
			this.XScale = new MIROZO.WinForms.RMAUINumericUpDown();
			this.ImageAz = new MIROZO.WinForms.RMAUINumericUpDown();
			this.ImageAzimuth = new MIROZO.WinForms.ImageWidthButton();
			this.buttonBackgroundColor = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numberBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numberTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numberWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.YOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.YScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.XOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.XScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ImageAz)).BeginInit();
			this.SuspendLayout();
			// 
			// labelRotation
			// 
			resources.ApplyResources(this.labelRotation, "labelRotation");
			this.labelRotation.Name = "labelRotation";
			// 
			// imageButton
			// 
			resources.ApplyResources(this.imageButton, "imageButton");
			this.imageButton.Name = "imageButton";
			this.imageButton.UseVisualStyleBackColor = true;
			this.imageButton.Click += new System.EventHandler(this.imageButton_Click);
			// 
			// labelXOffset
			// 
			resources.ApplyResources(this.labelXOffset, "labelXOffset");
			this.labelXOffset.Name = "labelXOffset";
			// 
			// labelYScale
			// 
			resources.ApplyResources(this.labelYScale, "labelYScale");
			this.labelYScale.Name = "labelYScale";
			// 
			// Projection
			// 
			resources.ApplyResources(this.Projection, "Projection");
			this.Projection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Projection.FormattingEnabled = true;
			this.Projection.Items.AddRange(new object[] {
            resources.GetString("Projection.Items"),
            resources.GetString("Projection.Items1"),
            resources.GetString("Projection.Items2")});
			this.Projection.Name = "Projection";
			this.Projection.SelectedIndexChanged += new System.EventHandler(this.Projection_SelectedIndexChanged);
			// 
			// labelYOffset
			// 
			resources.ApplyResources(this.labelYOffset, "labelYOffset");
			this.labelYOffset.Name = "labelYOffset";
			// 
			// labelTop
			// 
			resources.ApplyResources(this.labelTop, "labelTop");
			this.labelTop.Name = "labelTop";
			// 
			// labelBottom
			// 
			resources.ApplyResources(this.labelBottom, "labelBottom");
			this.labelBottom.Name = "labelBottom";
			// 
			// labelWidth
			// 
			resources.ApplyResources(this.labelWidth, "labelWidth");
			this.labelWidth.Name = "labelWidth";
			// 
			// buttonAnglesFromView
			// 
			resources.ApplyResources(this.buttonAnglesFromView, "buttonAnglesFromView");
			this.buttonAnglesFromView.Name = "buttonAnglesFromView";
			this.buttonAnglesFromView.UseVisualStyleBackColor = true;
			this.buttonAnglesFromView.Click += new System.EventHandler(this.buttonAnglesFromView_Click);
			// 
			// labelXScale
			// 
			resources.ApplyResources(this.labelXScale, "labelXScale");
			this.labelXScale.Name = "labelXScale";
			// 
			// rmauiConeOfVision1
			// 
			this.rmauiConeOfVision1.BottomAngle = -0.7853982F;
			this.rmauiConeOfVision1.BottomBuddy = this.numberBottom;
			this.rmauiConeOfVision1.FlagSize = 6;
			resources.ApplyResources(this.rmauiConeOfVision1, "rmauiConeOfVision1");
			this.rmauiConeOfVision1.Name = "rmauiConeOfVision1";
			this.rmauiConeOfVision1.TopAngle = 0.7853982F;
			this.rmauiConeOfVision1.TopBuddy = this.numberTop;
			this.rmauiConeOfVision1.ViewBottomAngle = -0.7853982F;
			this.rmauiConeOfVision1.ViewTopAngle = -0.7853982F;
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
			this.numberTop.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
			this.numberTop.ValueChanged += new System.EventHandler(this.numberTop_ValueChanged);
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
			this.m_BackgroundImageUserControl.TileImage = false;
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
			this.YOffset.ValueChanged += new System.EventHandler(this.YOffset_ValueChanged);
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
			this.YScale.ValueChanged += new System.EventHandler(this.YScale_ValueChanged);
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
			this.XOffset.ValueChanged += new System.EventHandler(this.XOffset_ValueChanged);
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
			this.XScale.ValueChanged += new System.EventHandler(this.XScale_ValueChanged);
			// 
			// ImageAz
			// 
			resources.ApplyResources(this.ImageAz, "ImageAz");
			this.ImageAz.DecimalPlaces = 3;
			this.ImageAz.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.ImageAz.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
			this.ImageAz.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
			this.ImageAz.Name = "ImageAz";
			// 
			// ImageAzimuth
			// 
			resources.ApplyResources(this.ImageAzimuth, "ImageAzimuth");
			this.ImageAzimuth.Azimuth = 0F;
			this.ImageAzimuth.CirclePadding = new System.Windows.Forms.Padding(3);
			this.ImageAzimuth.DrawArrow = false;
			this.ImageAzimuth.DrawGrid = true;
			this.ImageAzimuth.DrawWhiteHotSpot = false;
			this.ImageAzimuth.FlagSize = 0;
			this.ImageAzimuth.Name = "ImageAzimuth";
			this.ImageAzimuth.NumericUpDownAzimuthBuddy = this.ImageAz;
			this.ImageAzimuth.NumericUpDownWidthAngleBuddy = this.numberWidth;
			this.ImageAzimuth.UseVisualStyleBackColor = true;
			this.ImageAzimuth.UseYAxisAsBase = false;
			this.ImageAzimuth.ViewEnd = float.MinValue;
			this.ImageAzimuth.ViewStart = float.MinValue;
			this.ImageAzimuth.WidthAngle = 1.57F;
			// 
			// buttonBackgroundColor
			// 
			resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
			this.buttonBackgroundColor.Name = "buttonBackgroundColor";
			this.buttonBackgroundColor.UseVisualStyleBackColor = true;
			this.buttonBackgroundColor.Click += new System.EventHandler(this.buttonBackgroundColor_Click);
			// 
			// FlamingoNXtUserControlLightingBackgroundImage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonBackgroundColor);
			this.Controls.Add(this.labelXScale);
			this.Controls.Add(this.buttonAnglesFromView);
			this.Controls.Add(this.rmauiConeOfVision1);
			this.Controls.Add(this.labelWidth);
			this.Controls.Add(this.labelBottom);
			this.Controls.Add(this.labelTop);
			this.Controls.Add(this.numberWidth);
			this.Controls.Add(this.m_BackgroundImageUserControl);
			this.Controls.Add(this.labelRotation);
			this.Controls.Add(this.YOffset);
			this.Controls.Add(this.imageButton);
			this.Controls.Add(this.YScale);
			this.Controls.Add(this.numberBottom);
			this.Controls.Add(this.XOffset);
			this.Controls.Add(this.XScale);
			this.Controls.Add(this.labelXOffset);
			this.Controls.Add(this.numberTop);
			this.Controls.Add(this.labelYScale);
			this.Controls.Add(this.ImageAz);
			this.Controls.Add(this.Projection);
			this.Controls.Add(this.ImageAzimuth);
			this.Controls.Add(this.labelYOffset);
			this.MinimumSize = new System.Drawing.Size(270, 306);
			this.Name = "FlamingoNXtUserControlLightingBackgroundImage";
			((System.ComponentModel.ISupportInitialize)(this.numberBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numberTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numberWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.YOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.YScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.XOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.XScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ImageAz)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

    #endregion

    private System.Windows.Forms.Label labelRotation;
    private MIROZO.WinForms.RMAUINumericUpDown YOffset;
    public System.Windows.Forms.Button imageButton;
    private MIROZO.WinForms.RMAUINumericUpDown YScale;
    private MIROZO.WinForms.RMAUINumericUpDown numberBottom;
    private MIROZO.WinForms.RMAUINumericUpDown XOffset;
    private MIROZO.WinForms.RMAUINumericUpDown XScale;
    private System.Windows.Forms.Label labelXOffset;
    private MIROZO.WinForms.RMAUINumericUpDown numberTop;
    private System.Windows.Forms.Label labelYScale;
    private MIROZO.WinForms.RMAUINumericUpDown ImageAz;
    private System.Windows.Forms.ComboBox Projection;
    private MIROZO.WinForms.ImageWidthButton ImageAzimuth;
    private System.Windows.Forms.Label labelYOffset;
		private MIROZO.WinForms.RMAUIBackgroundImageUserControl m_BackgroundImageUserControl;
		private MIROZO.WinForms.RMAUINumericUpDown numberWidth;
		private System.Windows.Forms.Label labelTop;
		private System.Windows.Forms.Label labelBottom;
		private System.Windows.Forms.Label labelWidth;
		private MIROZO.WinForms.RMAUIConeOfVision rmauiConeOfVision1;
		private System.Windows.Forms.Button buttonAnglesFromView;
		private System.Windows.Forms.Label labelXScale;
		private System.Windows.Forms.Button buttonBackgroundColor;

  }
}
