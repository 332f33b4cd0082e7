namespace Flamingo.Windows.Legacy
{
  partial class BackgroundBitmapUserControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackgroundBitmapUserControl));
      this.TopLbl = new System.Windows.Forms.Label();
      this.BottomLbl = new System.Windows.Forms.Label();
      this.XScaleLbl = new System.Windows.Forms.Label();
      this.imageButton = new System.Windows.Forms.Button();
      this.XOffsetLbl = new System.Windows.Forms.Label();
      this.YScaleLbl = new System.Windows.Forms.Label();
      this.Projection = new System.Windows.Forms.ComboBox();
      this.YOffsetLbl = new System.Windows.Forms.Label();
      this.ImageAz = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numberTop = new MIROZO.WinForms.RMAUINumericUpDown();
      this.XScale = new MIROZO.WinForms.RMAUINumericUpDown();
      this.XOffset = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numberBottom = new MIROZO.WinForms.RMAUINumericUpDown();
      this.YScale = new MIROZO.WinForms.RMAUINumericUpDown();
      this.YOffset = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelRotation = new System.Windows.Forms.Label();
      this.ImageAzHolder = new MIROZO.WinForms.AzDisplayButton();
      ((System.ComponentModel.ISupportInitialize)(this.ImageAz)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numberTop)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.XScale)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.XOffset)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numberBottom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.YScale)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.YOffset)).BeginInit();
      this.SuspendLayout();
      // 
      // TopLbl
      // 
      resources.ApplyResources(this.TopLbl, "TopLbl");
      this.TopLbl.Name = "TopLbl";
      // 
      // BottomLbl
      // 
      resources.ApplyResources(this.BottomLbl, "BottomLbl");
      this.BottomLbl.Name = "BottomLbl";
      // 
      // XScaleLbl
      // 
      resources.ApplyResources(this.XScaleLbl, "XScaleLbl");
      this.XScaleLbl.Name = "XScaleLbl";
      // 
      // imageButton
      // 
      resources.ApplyResources(this.imageButton, "imageButton");
      this.imageButton.Name = "imageButton";
      this.imageButton.UseVisualStyleBackColor = true;
      this.imageButton.Click += new System.EventHandler(this.ImageButtonClick);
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
      this.Projection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.Projection.FormattingEnabled = true;
      this.Projection.Items.AddRange(new object[] {
            resources.GetString("Projection.Items"),
            resources.GetString("Projection.Items1"),
            resources.GetString("Projection.Items2")});
      this.Projection.Name = "Projection";
      this.Projection.SelectedIndexChanged += new System.EventHandler(this.ProjectionSelectedIndexChanged);
      // 
      // YOffsetLbl
      // 
      resources.ApplyResources(this.YOffsetLbl, "YOffsetLbl");
      this.YOffsetLbl.Name = "YOffsetLbl";
      // 
      // ImageAz
      // 
      resources.ApplyResources(this.ImageAz, "ImageAz");
      this.ImageAz.DecimalPlaces = 2;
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
      this.ImageAz.ValueChanged += new System.EventHandler(this.ImageAzValueChanged);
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
      this.numberTop.ValueChanged += new System.EventHandler(this.NumberTopValueChanged);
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
      this.numberBottom.ValueChanged += new System.EventHandler(this.NumberBottomValueChanged);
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
      // 
      // labelRotation
      // 
      resources.ApplyResources(this.labelRotation, "labelRotation");
      this.labelRotation.Name = "labelRotation";
      // 
      // ImageAzHolder
      // 
      resources.ApplyResources(this.ImageAzHolder, "ImageAzHolder");
      this.ImageAzHolder.AzBorder = 6;
      this.ImageAzHolder.Azimuth = 0F;
      this.ImageAzHolder.DrawArrow = false;
      this.ImageAzHolder.DrawGrid = true;
      this.ImageAzHolder.DrawWhiteHotSpot = false;
      this.ImageAzHolder.Name = "ImageAzHolder";
      this.ImageAzHolder.UseVisualStyleBackColor = true;
      // 
      // BackgroundBitmapUserControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.labelRotation);
      this.Controls.Add(this.YOffset);
      this.Controls.Add(this.imageButton);
      this.Controls.Add(this.YScale);
      this.Controls.Add(this.TopLbl);
      this.Controls.Add(this.numberBottom);
      this.Controls.Add(this.BottomLbl);
      this.Controls.Add(this.XOffset);
      this.Controls.Add(this.XScaleLbl);
      this.Controls.Add(this.XScale);
      this.Controls.Add(this.XOffsetLbl);
      this.Controls.Add(this.numberTop);
      this.Controls.Add(this.YScaleLbl);
      this.Controls.Add(this.ImageAz);
      this.Controls.Add(this.Projection);
      this.Controls.Add(this.ImageAzHolder);
      this.Controls.Add(this.YOffsetLbl);
      this.Name = "BackgroundBitmapUserControl";
      ((System.ComponentModel.ISupportInitialize)(this.ImageAz)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numberTop)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.XScale)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.XOffset)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numberBottom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.YScale)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.YOffset)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label TopLbl;
    private System.Windows.Forms.Label BottomLbl;
    private System.Windows.Forms.Label XScaleLbl;
    public System.Windows.Forms.Button imageButton;
    private System.Windows.Forms.Label XOffsetLbl;
    private System.Windows.Forms.Label YScaleLbl;
    private System.Windows.Forms.ComboBox Projection;
    private System.Windows.Forms.Label YOffsetLbl;
    private MIROZO.WinForms.RMAUINumericUpDown ImageAz;
    private MIROZO.WinForms.RMAUINumericUpDown numberTop;
    private MIROZO.WinForms.RMAUINumericUpDown XScale;
    private MIROZO.WinForms.RMAUINumericUpDown XOffset;
    private MIROZO.WinForms.RMAUINumericUpDown numberBottom;
    private MIROZO.WinForms.RMAUINumericUpDown YScale;
    private MIROZO.WinForms.RMAUINumericUpDown YOffset;
    private System.Windows.Forms.Label labelRotation;
    private MIROZO.WinForms.AzDisplayButton ImageAzHolder;
  }
}
