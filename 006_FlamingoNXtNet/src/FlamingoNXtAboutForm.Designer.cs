namespace FlamingoNXtNet
{
    partial class FlamingoNXtAboutForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtAboutForm));
            this.labelProduct = new System.Windows.Forms.Label();
            this.labelProductID = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelRights = new System.Windows.Forms.Label();
            this.labelToolkitVersionLabel = new System.Windows.Forms.Label();
            this.labelToolkitVersion = new System.Windows.Forms.Label();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.labelLicensedTo = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelCompanyName = new System.Windows.Forms.Label();
            this.labelVer = new System.Windows.Forms.Label();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();

            //
            // labelProduct
            //
            resources.ApplyResources(this.labelProduct, "labelProduct");
            this.labelProduct.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMain.SetColumnSpan(this.labelProduct, 2);
            this.labelProduct.ForeColor = System.Drawing.Color.White;
            this.labelProduct.Name = "labelProduct";

            //
            // labelProductID
            //
            resources.ApplyResources(this.labelProductID, "labelProductID");
            this.labelProductID.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMain.SetColumnSpan(this.labelProductID, 2);
            this.labelProductID.ForeColor = System.Drawing.Color.FromArgb( (int)(193), (int)(222), (int)(242));
            this.labelProductID.Name = "labelProductID";

            //
            // labelCopyright
            //
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMain.SetColumnSpan(this.labelCopyright, 2);
            this.labelCopyright.ForeColor = System.Drawing.Color.FromArgb((int)(193), (int)(222), (int)(242));
            this.labelCopyright.Name = "labelCopyright";

            //
            // labelRights
            //
            resources.ApplyResources(this.labelRights, "labelRights");
            this.labelRights.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMain.SetColumnSpan(this.labelRights, 2);
            this.labelRights.ForeColor = System.Drawing.Color.FromArgb((int)(193), (int)(222), (int)(242));
            this.labelRights.Name = "labelRights";

            //
            // labelToolkitVersionLabel
            //
            resources.ApplyResources(this.labelToolkitVersionLabel, "labelToolkitVersionLabel");
            this.labelToolkitVersionLabel.BackColor = System.Drawing.Color.Transparent;
            this.labelToolkitVersionLabel.ForeColor = System.Drawing.Color.FromArgb((int)(193), (int)(222), (int)(242));
            this.labelToolkitVersionLabel.Name = "labelToolkitVersionLabel";

            //
            // labelToolkitVersion
            //
            resources.ApplyResources(this.labelToolkitVersion, "labelToolkitVersion");
            this.labelToolkitVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelToolkitVersion.ForeColor = System.Drawing.Color.FromArgb((int)(193), (int)(222), (int)(242));
            this.labelToolkitVersion.Name = "labelToolkitVersion";

            //
            // tableLayoutPanelMain
            //
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMain.Controls.Add(this.labelProduct, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.labelRights, 0, 10);
            this.tableLayoutPanelMain.Controls.Add(this.labelLicensedTo, 0, 4);
            this.tableLayoutPanelMain.Controls.Add(this.labelUserName, 0, 5);
            this.tableLayoutPanelMain.Controls.Add(this.labelCompanyName, 0, 6);
            this.tableLayoutPanelMain.Controls.Add(this.labelCopyright, 0, 9);
            this.tableLayoutPanelMain.Controls.Add(this.labelToolkitVersion, 1, 2);
            this.tableLayoutPanelMain.Controls.Add(this.labelToolkitVersionLabel, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.labelVer, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.labelProductID, 0, 7);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";

            //
            // labelLicensedTo
            //
            resources.ApplyResources(this.labelLicensedTo, "labelLicensedTo");
            this.labelLicensedTo.ForeColor = System.Drawing.Color.FromArgb((int)(193), (int)(222), (int)(242));
            this.labelLicensedTo.Name = "labelLicensedTo";

            //
            // labelUserName
            //
            resources.ApplyResources(this.labelUserName, "labelUserName");
            this.tableLayoutPanelMain.SetColumnSpan(this.labelUserName, 2);
            this.labelUserName.ForeColor = System.Drawing.Color.FromArgb((int)(193), (int)(222), (int)(242));
            this.labelUserName.Name = "labelUserName";

            //
            // labelCompanyName
            //
            resources.ApplyResources(this.labelCompanyName, "labelCompanyName");
            this.tableLayoutPanelMain.SetColumnSpan(this.labelCompanyName, 2);
            this.labelCompanyName.ForeColor = System.Drawing.Color.FromArgb((int)(193), (int)(222), (int)(242));
            this.labelCompanyName.Name = "labelCompanyName";

            //
            // labelVer
            //
            resources.ApplyResources(this.labelVer, "labelVer");
            this.labelVer.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMain.SetColumnSpan(this.labelVer, 2);
            this.labelVer.ForeColor = System.Drawing.Color.White;
            this.labelVer.Name = "labelVer";

            //
            // FlamingoNXtAboutForm
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.BackgroundImage = global::FlamingoNXtNet.Properties.Resources.Splash;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FlamingoNXtAboutForm";
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FlamingoNXtAboutForm_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FlamingoNXtAboutForm_MouseDown);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelProduct;
        private System.Windows.Forms.Label labelProductID;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Label labelRights;
        private System.Windows.Forms.Label labelToolkitVersionLabel;
        private System.Windows.Forms.Label labelToolkitVersion;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.Label labelLicensedTo;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelCompanyName;
        private System.Windows.Forms.Label labelVer;
        private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    }
}
