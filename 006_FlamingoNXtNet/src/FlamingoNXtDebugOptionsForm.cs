/*
 * Modal dialog for viewing and editing debug settings held in Util.AppSettings and
 * FlamingoNXtPlantGen.PointCloudDensity. The constructor builds the controls, then loads the
 * current values into them. OK writes every bound control back and closes with DialogResult.OK.
 * Cancel closes without writing anything, so edits only take effect through OK.
 */
using System;
using System.Drawing;
using MIROZO.OpenNURBS;
using System.ComponentModel;
using System.Windows.Forms;
using MIROZO.Rhino;
namespace FlamingoNXtNet
{
	public class FlamingoNXtDebugOptionsForm : Form
	{
		private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
		private System.ComponentModel.IContainer components;
		private Button buttonOK;
		private Button buttonCancel;
		private Button buttonHelp;
		private CheckBox checkBoxDockData;
		private CheckBox checkBoxCreateDebugCompositeBitmaps;
		private CheckBox checkBoxRenderAlphaPixels;
		private CheckBox checkBoxRenderAlphaRed;
		private CheckBox checkBoxPlantsAsPointClouds;
		private Label labelMaxMatPrevPasses;
		private MIROZO.WinForms.RMAUINumericUpDown numericUpDownMaxMatPrevPasses;
		private Label labelMaxFindFile;
		private MIROZO.WinForms.RMAUINumericUpDown numericUpDownMaxFindFile;
		private Label labelRenderDisplayRefreshRate;
		private MIROZO.WinForms.RMAUINumericUpDown numericUpDownRenderDisplayRefreshRate;
		private Label label1;
		private MIROZO.WinForms.RMAUINumericUpDown rmauiNumericUpDownUseNthMeshVertex;
		private CheckBox checkBoxWriteRenderLog;
		private TableLayoutPanel tableLayoutPanelMain;
		private CheckBox checkBoxAuditMaterials;
		private CheckBox checkBoxDisplayConduitEnabled;

		public FlamingoNXtDebugOptionsForm()
		{
			InitializeComponent();

			checkBoxDockData.Checked = Util.AppSettings.DebugDocuentXMLLogging;
			// The checkbox is the inverse of InsertPlantsAsMeshes, so checked means point clouds;
			// buttonOK_Click inverts it back.
			checkBoxPlantsAsPointClouds.Checked = !Util.AppSettings.InsertPlantsAsMeshes;
			checkBoxWriteRenderLog.Checked = Util.AppSettings.WriteViewNotifyLogFile;
			checkBoxDisplayConduitEnabled.Checked = Util.AppSettings.DisplayConduitEnabled;


			// The vertex-step control is limited to 1 through 100, matching the minimum of 1 set
			// in InitializeComponent.
			Util.InitNumericUpDownControl(rmauiNumericUpDownUseNthMeshVertex, 1, 100, FlamingoNXtPlantGen.PointCloudDensity);
			Util.InitNumericUpDownControl(numericUpDownMaxMatPrevPasses, 0, int.MaxValue, Util.AppSettings.MaxNumberOfMaterialPreviewPasses);
			Util.InitNumericUpDownControl(numericUpDownMaxFindFile, 0, int.MaxValue, Util.AppSettings.FindFileRecursSubDirectoryMax);
			// This value is assigned directly, so it must lie within the control's range from
			// InitializeComponent, whose maximum is 999999.
			numericUpDownRenderDisplayRefreshRate.Value = Util.AppSettings.RenderDisplayRefreshRate;

			// InitializeComponent never creates the container, so it is made here. The setup
			// component is then added to it and disposed together with the form.
			if (components == null)
			{
				components = new System.ComponentModel.Container();
			}

			m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
			m_SetUpComponent.AttachedToForm = this;

			// Calling the handler once syncs the alpha-red checkbox's enabled state with the
			// initial alpha-pixels state, because no CheckedChanged fires at load.
			checkBoxRenderAlphaPixels_CheckedChanged(checkBoxRenderAlphaPixels, EventArgs.Empty);

			checkBoxAuditMaterials.Checked = Util.AppSettings.AuditMaterialTableOnAddMaterial;

			Util.ActiveDoc();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			Util.AppSettings.DebugDocuentXMLLogging = checkBoxDockData.Checked;
			Util.AppSettings.MaxNumberOfMaterialPreviewPasses = Decimal.ToInt32(numericUpDownMaxMatPrevPasses.Value);
			Util.AppSettings.FindFileRecursSubDirectoryMax = Decimal.ToInt32(numericUpDownMaxFindFile.Value);
			// Decimal.ToUInt32 throws on negative values; the control's range keeps the value at
			// zero or above.
			Util.AppSettings.RenderDisplayRefreshRate = Decimal.ToUInt32(numericUpDownRenderDisplayRefreshRate.Value);
			Util.AppSettings.InsertPlantsAsMeshes = !checkBoxPlantsAsPointClouds.Checked;
			FlamingoNXtPlantGen.PointCloudDensity = Decimal.ToInt32(rmauiNumericUpDownUseNthMeshVertex.Value);
			Util.AppSettings.WriteViewNotifyLogFile = checkBoxWriteRenderLog.Checked;
			Util.AppSettings.AuditMaterialTableOnAddMaterial = checkBoxAuditMaterials.Checked;
			Util.AppSettings.DisplayConduitEnabled = checkBoxDisplayConduitEnabled.Checked;

			// Setting DialogResult before Close lets a ShowDialog caller see OK.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// The designer also makes this the form's CancelButton, so Escape closes the dialog
			// the same way.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{

		}

		private void checkBoxRenderAlphaPixels_CheckedChanged(object sender, EventArgs e)
		{
			// The red alpha option can be changed only while rendering alpha pixels is checked.
			checkBoxRenderAlphaRed.Enabled = checkBoxRenderAlphaPixels.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			// When disposing is true, the container is disposed, and m_SetUpComponent with it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Layout and text come from the form's resources via ApplyResources. BeginInit/EndInit and
		/// Suspend/ResumeLayout bracket the setup so the controls apply their values and layout
		/// only once.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtDebugOptionsForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.checkBoxDockData = new System.Windows.Forms.CheckBox();
            this.checkBoxCreateDebugCompositeBitmaps = new System.Windows.Forms.CheckBox();
            this.labelMaxMatPrevPasses = new System.Windows.Forms.Label();
            this.numericUpDownMaxMatPrevPasses = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelMaxFindFile = new System.Windows.Forms.Label();
            this.numericUpDownMaxFindFile = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelRenderDisplayRefreshRate = new System.Windows.Forms.Label();
            this.numericUpDownRenderDisplayRefreshRate = new MIROZO.WinForms.RMAUINumericUpDown();
            this.checkBoxRenderAlphaPixels = new System.Windows.Forms.CheckBox();
            this.checkBoxRenderAlphaRed = new System.Windows.Forms.CheckBox();
            this.checkBoxPlantsAsPointClouds = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.rmauiNumericUpDownUseNthMeshVertex = new MIROZO.WinForms.RMAUINumericUpDown();
            this.checkBoxWriteRenderLog = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxAuditMaterials = new System.Windows.Forms.CheckBox();
            this.checkBoxDisplayConduitEnabled = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxMatPrevPasses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxFindFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRenderDisplayRefreshRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rmauiNumericUpDownUseNthMeshVertex)).BeginInit();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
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
            // checkBoxDockData
            // 
            resources.ApplyResources(this.checkBoxDockData, "checkBoxDockData");
            this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxDockData, 2);
            this.checkBoxDockData.Name = "checkBoxDockData";
            this.checkBoxDockData.UseVisualStyleBackColor = true;
            // 
            // checkBoxCreateDebugCompositeBitmaps
            // 
            resources.ApplyResources(this.checkBoxCreateDebugCompositeBitmaps, "checkBoxCreateDebugCompositeBitmaps");
            this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxCreateDebugCompositeBitmaps, 2);
            this.checkBoxCreateDebugCompositeBitmaps.Name = "checkBoxCreateDebugCompositeBitmaps";
            this.checkBoxCreateDebugCompositeBitmaps.UseVisualStyleBackColor = true;
            // 
            // labelMaxMatPrevPasses
            // 
            resources.ApplyResources(this.labelMaxMatPrevPasses, "labelMaxMatPrevPasses");
            this.labelMaxMatPrevPasses.Name = "labelMaxMatPrevPasses";
            // 
            // numericUpDownMaxMatPrevPasses
            // 
            resources.ApplyResources(this.numericUpDownMaxMatPrevPasses, "numericUpDownMaxMatPrevPasses");
            this.numericUpDownMaxMatPrevPasses.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.numericUpDownMaxMatPrevPasses.Name = "numericUpDownMaxMatPrevPasses";
            // 
            // labelMaxFindFile
            // 
            resources.ApplyResources(this.labelMaxFindFile, "labelMaxFindFile");
            this.labelMaxFindFile.Name = "labelMaxFindFile";
            // 
            // numericUpDownMaxFindFile
            // 
            resources.ApplyResources(this.numericUpDownMaxFindFile, "numericUpDownMaxFindFile");
            this.numericUpDownMaxFindFile.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.numericUpDownMaxFindFile.Name = "numericUpDownMaxFindFile";
            // 
            // labelRenderDisplayRefreshRate
            // 
            resources.ApplyResources(this.labelRenderDisplayRefreshRate, "labelRenderDisplayRefreshRate");
            this.labelRenderDisplayRefreshRate.Name = "labelRenderDisplayRefreshRate";
            // 
            // numericUpDownRenderDisplayRefreshRate
            // 
            resources.ApplyResources(this.numericUpDownRenderDisplayRefreshRate, "numericUpDownRenderDisplayRefreshRate");
            this.numericUpDownRenderDisplayRefreshRate.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.numericUpDownRenderDisplayRefreshRate.Name = "numericUpDownRenderDisplayRefreshRate";
            // 
            // checkBoxRenderAlphaPixels
            // 
            resources.ApplyResources(this.checkBoxRenderAlphaPixels, "checkBoxRenderAlphaPixels");
            this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxRenderAlphaPixels, 2);
            this.checkBoxRenderAlphaPixels.Name = "checkBoxRenderAlphaPixels";
            this.checkBoxRenderAlphaPixels.UseVisualStyleBackColor = true;
            this.checkBoxRenderAlphaPixels.CheckedChanged += new System.EventHandler(this.checkBoxRenderAlphaPixels_CheckedChanged);
            // 
            // checkBoxRenderAlphaRed
            // 
            resources.ApplyResources(this.checkBoxRenderAlphaRed, "checkBoxRenderAlphaRed");
            this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxRenderAlphaRed, 2);
            this.checkBoxRenderAlphaRed.Name = "checkBoxRenderAlphaRed";
            this.checkBoxRenderAlphaRed.UseVisualStyleBackColor = true;
            // 
            // checkBoxPlantsAsPointClouds
            // 
            resources.ApplyResources(this.checkBoxPlantsAsPointClouds, "checkBoxPlantsAsPointClouds");
            this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxPlantsAsPointClouds, 2);
            this.checkBoxPlantsAsPointClouds.Name = "checkBoxPlantsAsPointClouds";
            this.checkBoxPlantsAsPointClouds.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rmauiNumericUpDownUseNthMeshVertex
            // 
            resources.ApplyResources(this.rmauiNumericUpDownUseNthMeshVertex, "rmauiNumericUpDownUseNthMeshVertex");
            this.rmauiNumericUpDownUseNthMeshVertex.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.rmauiNumericUpDownUseNthMeshVertex.Name = "rmauiNumericUpDownUseNthMeshVertex";
            this.rmauiNumericUpDownUseNthMeshVertex.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // checkBoxWriteRenderLog
            // 
            resources.ApplyResources(this.checkBoxWriteRenderLog, "checkBoxWriteRenderLog");
            this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxWriteRenderLog, 2);
            this.checkBoxWriteRenderLog.Name = "checkBoxWriteRenderLog";
            this.checkBoxWriteRenderLog.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxDockData, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxWriteRenderLog, 0, 9);
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxCreateDebugCompositeBitmaps, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.rmauiNumericUpDownUseNthMeshVertex, 1, 5);
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxRenderAlphaPixels, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.numericUpDownMaxMatPrevPasses, 1, 6);
            this.tableLayoutPanelMain.Controls.Add(this.numericUpDownMaxFindFile, 1, 7);
            this.tableLayoutPanelMain.Controls.Add(this.numericUpDownRenderDisplayRefreshRate, 1, 8);
            this.tableLayoutPanelMain.Controls.Add(this.label1, 0, 5);
            this.tableLayoutPanelMain.Controls.Add(this.labelRenderDisplayRefreshRate, 0, 8);
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxRenderAlphaRed, 0, 3);
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxPlantsAsPointClouds, 0, 4);
            this.tableLayoutPanelMain.Controls.Add(this.labelMaxFindFile, 0, 7);
            this.tableLayoutPanelMain.Controls.Add(this.labelMaxMatPrevPasses, 0, 6);
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxAuditMaterials, 0, 10);
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxDisplayConduitEnabled, 0, 12);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // checkBoxAuditMaterials
            // 
            resources.ApplyResources(this.checkBoxAuditMaterials, "checkBoxAuditMaterials");
            this.checkBoxAuditMaterials.Name = "checkBoxAuditMaterials";
            this.checkBoxAuditMaterials.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisplayConduitEnabled
            // 
            resources.ApplyResources(this.checkBoxDisplayConduitEnabled, "checkBoxDisplayConduitEnabled");
            this.checkBoxDisplayConduitEnabled.Name = "checkBoxDisplayConduitEnabled";
            this.checkBoxDisplayConduitEnabled.UseVisualStyleBackColor = true;
            // 
            // FlamingoNXtDebugOptionsForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FlamingoNXtDebugOptionsForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxMatPrevPasses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxFindFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRenderDisplayRefreshRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rmauiNumericUpDownUseNthMeshVertex)).EndInit();
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
