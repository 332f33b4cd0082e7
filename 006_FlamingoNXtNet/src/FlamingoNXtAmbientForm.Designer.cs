namespace FlamingoNXtNet
{
    partial class FlamingoNXtAmbientForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtAmbientForm));
      this.label1 = new System.Windows.Forms.Label();
      this.IndirectLabel = new System.Windows.Forms.Label();
      this.Indirect = new MIROZO.WinForms.RMAUINumericUpDown();
      this.IntensityEdit = new MIROZO.WinForms.RMAUINumericUpDown();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonHelp = new System.Windows.Forms.Button();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.Indirect)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.IntensityEdit)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // IndirectLabel
      // 
      resources.ApplyResources(this.IndirectLabel, "IndirectLabel");
      this.IndirectLabel.Name = "IndirectLabel";
      // 
      // Indirect
      // 
      resources.ApplyResources(this.Indirect, "Indirect");
      this.Indirect.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
      this.Indirect.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.Indirect.Name = "Indirect";
      this.Indirect.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // IntensityEdit
      // 
      resources.ApplyResources(this.IntensityEdit, "IntensityEdit");
      this.IntensityEdit.DecimalPlaces = 3;
      this.IntensityEdit.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.IntensityEdit.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
      this.IntensityEdit.Name = "IntensityEdit";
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
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.Indirect, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.IntensityEdit, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.IndirectLabel, 0, 1);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // tableLayoutPanel2
      // 
      resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
      this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
      this.tableLayoutPanel2.Controls.Add(this.buttonHelp, 2, 0);
      this.tableLayoutPanel2.Controls.Add(this.buttonCancel, 1, 0);
      this.tableLayoutPanel2.Controls.Add(this.buttonOK, 0, 0);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      // 
      // FlamingoNXtAmbientForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FlamingoNXtAmbientForm";
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.Indirect)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.IntensityEdit)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label IndirectLabel;
        private MIROZO.WinForms.RMAUINumericUpDown Indirect;
        private MIROZO.WinForms.RMAUINumericUpDown IntensityEdit;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
