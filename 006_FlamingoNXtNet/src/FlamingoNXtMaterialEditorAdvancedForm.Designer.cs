namespace FlamingoNXtNet {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using MIROZO.WinForms;
    using System.Drawing;

    public partial class FlamingoNXtMaterialEditorAdvancedForm : System.Windows.Forms.Form {
    	private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtMaterialEditorAdvancedForm));
            this.controlPreviewImagePlaceHolder = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageMain = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.rmauiSeparatorLabel6 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.rmauiSeparatorLabel1 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.numericUpDownSharpness = new MIROZO.WinForms.RMAUINumericUpDown();
            this.trackBarSharpness = new System.Windows.Forms.TrackBar();
            this.trackBarFresnel = new System.Windows.Forms.TrackBar();
            this.colorControl = new MIROZO.WinForms.RMAUIColorControl();
            this.numericUpDownFresnel = new MIROZO.WinForms.RMAUINumericUpDown();
            this.trackBarIntensity = new System.Windows.Forms.TrackBar();
            this.labelHighlightColor = new System.Windows.Forms.Label();
            this.comboBoxHighlight = new System.Windows.Forms.ComboBox();
            this.buttonHighlightColor = new System.Windows.Forms.Button();
            this.labelIntensity = new System.Windows.Forms.Label();
            this.numericUpDownIntensity = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelFresnel = new System.Windows.Forms.Label();
            this.labelSharpness = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.tabPageTransparency = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelTransparency = new System.Windows.Forms.TableLayoutPanel();
            this.labelTransparency = new System.Windows.Forms.Label();
            this.trackBarGlow = new System.Windows.Forms.TrackBar();
            this.trackBarShininess = new System.Windows.Forms.TrackBar();
            this.trackBarScattering = new System.Windows.Forms.TrackBar();
            this.numericUpDownGlow = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownShininess = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelGlow = new System.Windows.Forms.Label();
            this.labelRefraction = new System.Windows.Forms.Label();
            this.labelShininess = new System.Windows.Forms.Label();
            this.numericUpDownScattering = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelTranslucency = new System.Windows.Forms.Label();
            this.labelScattering = new System.Windows.Forms.Label();
            this.labelAttenuation = new System.Windows.Forms.Label();
            this.trackBarSaturation = new System.Windows.Forms.TrackBar();
            this.labelDispersion = new System.Windows.Forms.Label();
            this.trackBarDispersion = new System.Windows.Forms.TrackBar();
            this.labelSaturation = new System.Windows.Forms.Label();
            this.trackBarAttenuation = new System.Windows.Forms.TrackBar();
            this.numericUpDownTransparency = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownRefraction = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownTranslucency = new MIROZO.WinForms.RMAUINumericUpDown();
            this.trackBarTranslucency = new System.Windows.Forms.TrackBar();
            this.numericUpDownAttenuation = new MIROZO.WinForms.RMAUINumericUpDown();
            this.trackBarRefraction = new System.Windows.Forms.TrackBar();
            this.numericUpDownDispersion = new MIROZO.WinForms.RMAUINumericUpDown();
            this.trackBarTransparency = new System.Windows.Forms.TrackBar();
            this.numericUpDownSaturation = new MIROZO.WinForms.RMAUINumericUpDown();
            this.checkBoxBlurryTrans = new System.Windows.Forms.CheckBox();
            this.labelSelfLuminenceDontLocalize = new System.Windows.Forms.Label();
            this.tabPageTextures = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelTextures = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelTexturesImages = new System.Windows.Forms.TableLayoutPanel();
            this.buttonImage0 = new System.Windows.Forms.Button();
            this.buttonImage1 = new System.Windows.Forms.Button();
            this.buttonImage3 = new System.Windows.Forms.Button();
            this.buttonImage2 = new System.Windows.Forms.Button();
            this.rmauiSeparatorLabelActivepattern = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.rmauiSeparatorLabelBumps = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.treeViewBumpPatterns = new System.Windows.Forms.TreeView();
            this.rmauiSeparatorLabel4 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.labelX = new System.Windows.Forms.Label();
            this.rmauiSeparatorLabel2 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.buttonLockScale = new System.Windows.Forms.Button();
            this.numericUpDownZ = new MIROZO.WinForms.RMAUINumericUpDown();
            this.rmauiSeparatorLabel5 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.numericUpDownRotation = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelY = new System.Windows.Forms.Label();
            this.numericUpDownStrength = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelZ = new System.Windows.Forms.Label();
            this.labelStrength = new System.Windows.Forms.Label();
            this.labelRotation = new System.Windows.Forms.Label();
            this.numericUpDownX = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownY = new MIROZO.WinForms.RMAUINumericUpDown();
            this.tabPageBlend = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.trackBarBlend = new System.Windows.Forms.TrackBar();
            this.buttonBlendBitmap = new System.Windows.Forms.Button();
            this.checkBoxBlendUseAlpha = new System.Windows.Forms.CheckBox();
            this.checkBoxBlendReverse = new System.Windows.Forms.CheckBox();
            this.comboBoxLinkStyle = new System.Windows.Forms.ComboBox();
            this.separatorLabelBlendTiles = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.labelBlend = new System.Windows.Forms.Label();
            this.checkBoxBlendMirror = new System.Windows.Forms.CheckBox();
            this.labelBlendWidth = new System.Windows.Forms.Label();
            this.checkBoxBlendUseImage = new System.Windows.Forms.CheckBox();
            this.numericUpDownBlendHeight = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownBlend = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelBlendHeight = new System.Windows.Forms.Label();
            this.numericUpDownBlendWidth = new MIROZO.WinForms.RMAUINumericUpDown();
            this.buttonBlendLock = new MIROZO.WinForms.LockCheckBox();
            this.tabPageGranite = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.tabPageWood = new System.Windows.Forms.TabPage();
            this.label5 = new System.Windows.Forms.Label();
            this.tabPageAngularBlend = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.labelAngularBlendStart = new System.Windows.Forms.Label();
            this.numericUpDownAngularBlendStop = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelAngularBlendStop = new System.Windows.Forms.Label();
            this.numericUpDownAngularBlendStart = new MIROZO.WinForms.RMAUINumericUpDown();
            this.tabPageTile = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonTileLockJoint = new MIROZO.WinForms.LockCheckBox();
            this.numericUpDownTileHJoint = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelTileHJoint = new System.Windows.Forms.Label();
            this.labelTileVJoint = new System.Windows.Forms.Label();
            this.numericUpDownTileVJoint = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownTileOffset = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelTileOffset = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelTileWidth = new System.Windows.Forms.Label();
            this.labelTileHeight = new System.Windows.Forms.Label();
            this.numericUpDownTileWidth = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownTileHeight = new MIROZO.WinForms.RMAUINumericUpDown();
            this.buttonTileLockTile = new MIROZO.WinForms.LockCheckBox();
            this.numericUpDownTileZ = new MIROZO.WinForms.RMAUINumericUpDown();
            this.label1TileZ = new System.Windows.Forms.Label();
            this.numericUpDownTileY = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownTileX = new MIROZO.WinForms.RMAUINumericUpDown();
            this.label1TileY = new System.Windows.Forms.Label();
            this.label1TileX = new System.Windows.Forms.Label();
            this.numericUpDownTileB = new MIROZO.WinForms.RMAUINumericUpDown();
            this.label1TileB = new System.Windows.Forms.Label();
            this.numericUpDownTileG = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownTileR = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelTileG = new System.Windows.Forms.Label();
            this.labelTileR = new System.Windows.Forms.Label();
            this.rmauiSeparatorLabel10 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.rmauiSeparatorLabel9 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.rmauiSeparatorLabel7 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.tabPageMarble = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.numericUpDownMarbleZScale = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelMarbleScale = new System.Windows.Forms.Label();
            this.trackBarMarbleTurbulence = new System.Windows.Forms.TrackBar();
            this.checkBoxMarbleLockScale = new System.Windows.Forms.CheckBox();
            this.trackBarMarbleBlend = new System.Windows.Forms.TrackBar();
            this.labelMarbleYScale = new System.Windows.Forms.Label();
            this.trackBarMarbleWidth = new System.Windows.Forms.TrackBar();
            this.numericUpDownMarbleYScale = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownMarbleTurbulence = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelMarbleWidth = new System.Windows.Forms.Label();
            this.checkBoxMarbleVeneer = new System.Windows.Forms.CheckBox();
            this.numericUpDownMarbleBlend = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelMarbleBlend = new System.Windows.Forms.Label();
            this.labelMarbleTurbulence = new System.Windows.Forms.Label();
            this.numericUpDownMarbleWidth = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownMarbleScale = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelMarbleZScale = new System.Windows.Forms.Label();
            this.treeViewProcedures = new System.Windows.Forms.TreeView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStripImage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemExtractBitmap = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripImage1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemDelete1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemExtractBitmap1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripImage2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemDelete2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemExtractBitmap2 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripImage3 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemDelete3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemExtractBitmap3 = new System.Windows.Forms.ToolStripMenuItem();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.contextMenuStripTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemTreeAngularBlend = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemTreeBlend = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemTreeGranite = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemTreeMarble = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemTreeTile = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemTreeWood = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemTreeRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.rmauiSeparatorLabel8 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.numericUpDown1 = new MIROZO.WinForms.RMAUINumericUpDown();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.rmauiColorControl1 = new MIROZO.WinForms.RMAUIColorControl();
            this.rmauiSeparatorLabel11 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.trackBar2 = new System.Windows.Forms.TrackBar();
            this.trackBar3 = new System.Windows.Forms.TrackBar();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.numericUpDown2 = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDown3 = new MIROZO.WinForms.RMAUINumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.rmauiSeparatorLabel12 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.comboBoxTemplate = new System.Windows.Forms.ComboBox();
            this.labelTemplate = new System.Windows.Forms.Label();
            this.buttonSimple = new System.Windows.Forms.Button();
            this.timerOkayToClose = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tabControl1.SuspendLayout();
            this.tabPageMain.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSharpness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSharpness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFresnel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFresnel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarIntensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntensity)).BeginInit();
            this.tabPageTransparency.SuspendLayout();
            this.tableLayoutPanelTransparency.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGlow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarShininess)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarScattering)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGlow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownShininess)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScattering)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSaturation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDispersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAttenuation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRefraction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTranslucency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTranslucency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAttenuation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRefraction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDispersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSaturation)).BeginInit();
            this.tabPageTextures.SuspendLayout();
            this.tableLayoutPanelTextures.SuspendLayout();
            this.tableLayoutPanelTexturesImages.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStrength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).BeginInit();
            this.tabPageBlend.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBlend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlendHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlendWidth)).BeginInit();
            this.tabPageGranite.SuspendLayout();
            this.tabPageWood.SuspendLayout();
            this.tabPageAngularBlend.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAngularBlendStop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAngularBlendStart)).BeginInit();
            this.tabPageTile.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileHJoint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileVJoint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileOffset)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileR)).BeginInit();
            this.tabPageMarble.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleZScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarMarbleTurbulence)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarMarbleBlend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarMarbleWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleYScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleTurbulence)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleBlend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleScale)).BeginInit();
            this.contextMenuStripImage.SuspendLayout();
            this.contextMenuStripImage1.SuspendLayout();
            this.contextMenuStripImage2.SuspendLayout();
            this.contextMenuStripImage3.SuspendLayout();
            this.contextMenuStripTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // controlPreviewImagePlaceHolder
            // 
            resources.ApplyResources(this.controlPreviewImagePlaceHolder, "controlPreviewImagePlaceHolder");
            this.controlPreviewImagePlaceHolder.Name = "controlPreviewImagePlaceHolder";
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
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageMain);
            this.tabControl1.Controls.Add(this.tabPageTransparency);
            this.tabControl1.Controls.Add(this.tabPageTextures);
            this.tabControl1.Controls.Add(this.tabPageBlend);
            this.tabControl1.Controls.Add(this.tabPageGranite);
            this.tabControl1.Controls.Add(this.tabPageWood);
            this.tabControl1.Controls.Add(this.tabPageAngularBlend);
            this.tabControl1.Controls.Add(this.tabPageTile);
            this.tabControl1.Controls.Add(this.tabPageMarble);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageMain
            // 
            this.tabPageMain.Controls.Add(this.tableLayoutPanel7);
            resources.ApplyResources(this.tabPageMain, "tabPageMain");
            this.tabPageMain.Name = "tabPageMain";
            this.tabPageMain.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.rmauiSeparatorLabel6, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.rmauiSeparatorLabel1, 0, 2);
            this.tableLayoutPanel7.Controls.Add(this.numericUpDownSharpness, 2, 7);
            this.tableLayoutPanel7.Controls.Add(this.trackBarSharpness, 3, 7);
            this.tableLayoutPanel7.Controls.Add(this.trackBarFresnel, 3, 6);
            this.tableLayoutPanel7.Controls.Add(this.colorControl, 1, 1);
            this.tableLayoutPanel7.Controls.Add(this.numericUpDownFresnel, 2, 6);
            this.tableLayoutPanel7.Controls.Add(this.trackBarIntensity, 3, 5);
            this.tableLayoutPanel7.Controls.Add(this.labelHighlightColor, 1, 3);
            this.tableLayoutPanel7.Controls.Add(this.comboBoxHighlight, 1, 4);
            this.tableLayoutPanel7.Controls.Add(this.buttonHighlightColor, 4, 4);
            this.tableLayoutPanel7.Controls.Add(this.labelIntensity, 1, 5);
            this.tableLayoutPanel7.Controls.Add(this.numericUpDownIntensity, 2, 5);
            this.tableLayoutPanel7.Controls.Add(this.labelFresnel, 1, 6);
            this.tableLayoutPanel7.Controls.Add(this.labelSharpness, 1, 7);
            this.tableLayoutPanel7.Controls.Add(this.labelType, 1, 8);
            this.tableLayoutPanel7.Controls.Add(this.comboBoxType, 2, 8);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // rmauiSeparatorLabel6
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel6, "rmauiSeparatorLabel6");
            this.rmauiSeparatorLabel6.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel7.SetColumnSpan(this.rmauiSeparatorLabel6, 5);
            this.rmauiSeparatorLabel6.Name = "rmauiSeparatorLabel6";
            this.rmauiSeparatorLabel6.RMAUI_UseSpecialColor = false;
            // 
            // rmauiSeparatorLabel1
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel1, "rmauiSeparatorLabel1");
            this.rmauiSeparatorLabel1.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel7.SetColumnSpan(this.rmauiSeparatorLabel1, 5);
            this.rmauiSeparatorLabel1.Name = "rmauiSeparatorLabel1";
            this.rmauiSeparatorLabel1.RMAUI_UseSpecialColor = false;
            // 
            // numericUpDownSharpness
            // 
            resources.ApplyResources(this.numericUpDownSharpness, "numericUpDownSharpness");
            this.numericUpDownSharpness.DecimalPlaces = 3;
            this.numericUpDownSharpness.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownSharpness.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownSharpness.Name = "numericUpDownSharpness";
            this.numericUpDownSharpness.ValueChanged += new System.EventHandler(this.numericUpDownSharpness_ValueChanged);
            // 
            // trackBarSharpness
            // 
            resources.ApplyResources(this.trackBarSharpness, "trackBarSharpness");
            this.trackBarSharpness.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel7.SetColumnSpan(this.trackBarSharpness, 2);
            this.trackBarSharpness.LargeChange = 10;
            this.trackBarSharpness.Maximum = 100;
            this.trackBarSharpness.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarSharpness.Name = "trackBarSharpness";
            this.trackBarSharpness.TickFrequency = 10;
            this.trackBarSharpness.Value = 100;
            this.trackBarSharpness.Scroll += new System.EventHandler(this.trackBarSharpness_Scroll);
            // 
            // trackBarFresnel
            // 
            resources.ApplyResources(this.trackBarFresnel, "trackBarFresnel");
            this.trackBarFresnel.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel7.SetColumnSpan(this.trackBarFresnel, 2);
            this.trackBarFresnel.LargeChange = 10;
            this.trackBarFresnel.Maximum = 100;
            this.trackBarFresnel.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarFresnel.Name = "trackBarFresnel";
            this.trackBarFresnel.TickFrequency = 10;
            this.trackBarFresnel.Value = 100;
            this.trackBarFresnel.Scroll += new System.EventHandler(this.trackBarFresnel_Scroll);
            // 
            // colorControl
            // 
            resources.ApplyResources(this.colorControl, "colorControl");
            this.tableLayoutPanel7.SetColumnSpan(this.colorControl, 4);
            this.colorControl.Name = "colorControl";
            this.toolTip1.SetToolTip(this.colorControl, resources.GetString("colorControl.ToolTip"));
            // 
            // numericUpDownFresnel
            // 
            resources.ApplyResources(this.numericUpDownFresnel, "numericUpDownFresnel");
            this.numericUpDownFresnel.DecimalPlaces = 3;
            this.numericUpDownFresnel.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownFresnel.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownFresnel.Name = "numericUpDownFresnel";
            this.numericUpDownFresnel.ValueChanged += new System.EventHandler(this.numericUpDownFresnel_ValueChanged);
            // 
            // trackBarIntensity
            // 
            resources.ApplyResources(this.trackBarIntensity, "trackBarIntensity");
            this.trackBarIntensity.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel7.SetColumnSpan(this.trackBarIntensity, 2);
            this.trackBarIntensity.LargeChange = 10;
            this.trackBarIntensity.Maximum = 100;
            this.trackBarIntensity.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarIntensity.Name = "trackBarIntensity";
            this.trackBarIntensity.TickFrequency = 10;
            this.trackBarIntensity.Value = 100;
            this.trackBarIntensity.Scroll += new System.EventHandler(this.trackBarIntensity_Scroll);
            // 
            // labelHighlightColor
            // 
            resources.ApplyResources(this.labelHighlightColor, "labelHighlightColor");
            this.tableLayoutPanel7.SetColumnSpan(this.labelHighlightColor, 4);
            this.labelHighlightColor.Name = "labelHighlightColor";
            // 
            // comboBoxHighlight
            // 
            resources.ApplyResources(this.comboBoxHighlight, "comboBoxHighlight");
            this.tableLayoutPanel7.SetColumnSpan(this.comboBoxHighlight, 3);
            this.comboBoxHighlight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHighlight.FormattingEnabled = true;
            this.comboBoxHighlight.Name = "comboBoxHighlight";
            this.comboBoxHighlight.SelectedIndexChanged += new System.EventHandler(this.comboBoxHighlight_SelectedIndexChanged);
            // 
            // buttonHighlightColor
            // 
            resources.ApplyResources(this.buttonHighlightColor, "buttonHighlightColor");
            this.buttonHighlightColor.Name = "buttonHighlightColor";
            this.buttonHighlightColor.UseVisualStyleBackColor = true;
            this.buttonHighlightColor.Click += new System.EventHandler(this.buttonHighlightColor_Click);
            // 
            // labelIntensity
            // 
            resources.ApplyResources(this.labelIntensity, "labelIntensity");
            this.labelIntensity.Name = "labelIntensity";
            // 
            // numericUpDownIntensity
            // 
            resources.ApplyResources(this.numericUpDownIntensity, "numericUpDownIntensity");
            this.numericUpDownIntensity.DecimalPlaces = 3;
            this.numericUpDownIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownIntensity.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownIntensity.Name = "numericUpDownIntensity";
            this.numericUpDownIntensity.ValueChanged += new System.EventHandler(this.numericUpDownIntensity_ValueChanged);
            // 
            // labelFresnel
            // 
            resources.ApplyResources(this.labelFresnel, "labelFresnel");
            this.labelFresnel.Name = "labelFresnel";
            // 
            // labelSharpness
            // 
            resources.ApplyResources(this.labelSharpness, "labelSharpness");
            this.labelSharpness.Name = "labelSharpness";
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.Name = "labelType";
            // 
            // comboBoxType
            // 
            resources.ApplyResources(this.comboBoxType, "comboBoxType");
            this.tableLayoutPanel7.SetColumnSpan(this.comboBoxType, 3);
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
            // 
            // tabPageTransparency
            // 
            this.tabPageTransparency.Controls.Add(this.tableLayoutPanelTransparency);
            resources.ApplyResources(this.tabPageTransparency, "tabPageTransparency");
            this.tabPageTransparency.Name = "tabPageTransparency";
            this.tabPageTransparency.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelTransparency
            // 
            resources.ApplyResources(this.tableLayoutPanelTransparency, "tableLayoutPanelTransparency");
            this.tableLayoutPanelTransparency.Controls.Add(this.labelTransparency, 0, 0);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarGlow, 3, 10);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarShininess, 3, 8);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarScattering, 3, 3);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownGlow, 2, 10);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownShininess, 2, 8);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelGlow, 0, 10);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelRefraction, 0, 1);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelShininess, 1, 8);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownScattering, 2, 3);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelTranslucency, 0, 2);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelScattering, 0, 3);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelAttenuation, 0, 4);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarSaturation, 3, 6);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelDispersion, 0, 5);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarDispersion, 3, 5);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelSaturation, 0, 6);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarAttenuation, 3, 4);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownTransparency, 2, 0);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownRefraction, 2, 1);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownTranslucency, 2, 2);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarTranslucency, 3, 2);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownAttenuation, 2, 4);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarRefraction, 3, 1);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownDispersion, 2, 5);
            this.tableLayoutPanelTransparency.Controls.Add(this.trackBarTransparency, 3, 0);
            this.tableLayoutPanelTransparency.Controls.Add(this.numericUpDownSaturation, 2, 6);
            this.tableLayoutPanelTransparency.Controls.Add(this.checkBoxBlurryTrans, 0, 7);
            this.tableLayoutPanelTransparency.Controls.Add(this.labelSelfLuminenceDontLocalize, 2, 11);
            this.tableLayoutPanelTransparency.Name = "tableLayoutPanelTransparency";
            // 
            // labelTransparency
            // 
            resources.ApplyResources(this.labelTransparency, "labelTransparency");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelTransparency, 2);
            this.labelTransparency.Name = "labelTransparency";
            // 
            // trackBarGlow
            // 
            resources.ApplyResources(this.trackBarGlow, "trackBarGlow");
            this.trackBarGlow.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarGlow.LargeChange = 10;
            this.trackBarGlow.Maximum = 100;
            this.trackBarGlow.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarGlow.Name = "trackBarGlow";
            this.trackBarGlow.TickFrequency = 10;
            this.trackBarGlow.Value = 100;
            this.trackBarGlow.Scroll += new System.EventHandler(this.trackBarGlow_Scroll);
            // 
            // trackBarShininess
            // 
            resources.ApplyResources(this.trackBarShininess, "trackBarShininess");
            this.trackBarShininess.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarShininess.LargeChange = 10;
            this.trackBarShininess.Maximum = 100;
            this.trackBarShininess.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarShininess.Name = "trackBarShininess";
            this.trackBarShininess.TickFrequency = 10;
            this.trackBarShininess.Value = 100;
            this.trackBarShininess.Scroll += new System.EventHandler(this.trackBarSharpness_Scroll);
            // 
            // trackBarScattering
            // 
            resources.ApplyResources(this.trackBarScattering, "trackBarScattering");
            this.trackBarScattering.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarScattering.LargeChange = 10;
            this.trackBarScattering.Maximum = 100;
            this.trackBarScattering.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarScattering.Name = "trackBarScattering";
            this.trackBarScattering.TickFrequency = 10;
            this.trackBarScattering.Value = 100;
            this.trackBarScattering.Scroll += new System.EventHandler(this.trackBarScattering_Scroll);
            // 
            // numericUpDownGlow
            // 
            resources.ApplyResources(this.numericUpDownGlow, "numericUpDownGlow");
            this.numericUpDownGlow.DecimalPlaces = 3;
            this.numericUpDownGlow.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownGlow.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownGlow.Name = "numericUpDownGlow";
            this.numericUpDownGlow.ValueChanged += new System.EventHandler(this.numericUpDownGlow_ValueChanged);
            // 
            // numericUpDownShininess
            // 
            resources.ApplyResources(this.numericUpDownShininess, "numericUpDownShininess");
            this.numericUpDownShininess.DecimalPlaces = 3;
            this.numericUpDownShininess.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownShininess.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownShininess.Name = "numericUpDownShininess";
            this.numericUpDownShininess.ValueChanged += new System.EventHandler(this.numericUpDownSharpness_ValueChanged);
            // 
            // labelGlow
            // 
            resources.ApplyResources(this.labelGlow, "labelGlow");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelGlow, 2);
            this.labelGlow.Name = "labelGlow";
            // 
            // labelRefraction
            // 
            resources.ApplyResources(this.labelRefraction, "labelRefraction");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelRefraction, 2);
            this.labelRefraction.Name = "labelRefraction";
            // 
            // labelShininess
            // 
            resources.ApplyResources(this.labelShininess, "labelShininess");
            this.labelShininess.Name = "labelShininess";
            // 
            // numericUpDownScattering
            // 
            resources.ApplyResources(this.numericUpDownScattering, "numericUpDownScattering");
            this.numericUpDownScattering.DecimalPlaces = 3;
            this.numericUpDownScattering.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownScattering.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownScattering.Name = "numericUpDownScattering";
            this.numericUpDownScattering.ValueChanged += new System.EventHandler(this.numericUpDownScattering_ValueChanged);
            // 
            // labelTranslucency
            // 
            resources.ApplyResources(this.labelTranslucency, "labelTranslucency");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelTranslucency, 2);
            this.labelTranslucency.Name = "labelTranslucency";
            // 
            // labelScattering
            // 
            resources.ApplyResources(this.labelScattering, "labelScattering");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelScattering, 2);
            this.labelScattering.Name = "labelScattering";
            // 
            // labelAttenuation
            // 
            resources.ApplyResources(this.labelAttenuation, "labelAttenuation");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelAttenuation, 2);
            this.labelAttenuation.Name = "labelAttenuation";
            // 
            // trackBarSaturation
            // 
            resources.ApplyResources(this.trackBarSaturation, "trackBarSaturation");
            this.trackBarSaturation.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarSaturation.LargeChange = 10;
            this.trackBarSaturation.Maximum = 100;
            this.trackBarSaturation.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarSaturation.Name = "trackBarSaturation";
            this.trackBarSaturation.TickFrequency = 10;
            this.trackBarSaturation.Value = 100;
            this.trackBarSaturation.Scroll += new System.EventHandler(this.trackBarSaturation_Scroll);
            // 
            // labelDispersion
            // 
            resources.ApplyResources(this.labelDispersion, "labelDispersion");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelDispersion, 2);
            this.labelDispersion.Name = "labelDispersion";
            // 
            // trackBarDispersion
            // 
            resources.ApplyResources(this.trackBarDispersion, "trackBarDispersion");
            this.trackBarDispersion.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarDispersion.LargeChange = 10;
            this.trackBarDispersion.Maximum = 100;
            this.trackBarDispersion.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarDispersion.Name = "trackBarDispersion";
            this.trackBarDispersion.TickFrequency = 10;
            this.trackBarDispersion.Value = 100;
            this.trackBarDispersion.Scroll += new System.EventHandler(this.trackBarDispersion_Scroll);
            // 
            // labelSaturation
            // 
            resources.ApplyResources(this.labelSaturation, "labelSaturation");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelSaturation, 2);
            this.labelSaturation.Name = "labelSaturation";
            // 
            // trackBarAttenuation
            // 
            resources.ApplyResources(this.trackBarAttenuation, "trackBarAttenuation");
            this.trackBarAttenuation.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarAttenuation.LargeChange = 10;
            this.trackBarAttenuation.Maximum = 100;
            this.trackBarAttenuation.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarAttenuation.Name = "trackBarAttenuation";
            this.trackBarAttenuation.TickFrequency = 10;
            this.trackBarAttenuation.Value = 100;
            this.trackBarAttenuation.Scroll += new System.EventHandler(this.trackBarAttenuation_Scroll);
            // 
            // numericUpDownTransparency
            // 
            resources.ApplyResources(this.numericUpDownTransparency, "numericUpDownTransparency");
            this.numericUpDownTransparency.DecimalPlaces = 3;
            this.numericUpDownTransparency.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownTransparency.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTransparency.Name = "numericUpDownTransparency";
            this.numericUpDownTransparency.ValueChanged += new System.EventHandler(this.numericUpDownTransparency_ValueChanged);
            // 
            // numericUpDownRefraction
            // 
            resources.ApplyResources(this.numericUpDownRefraction, "numericUpDownRefraction");
            this.numericUpDownRefraction.DecimalPlaces = 3;
            this.numericUpDownRefraction.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownRefraction.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            this.numericUpDownRefraction.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.numericUpDownRefraction.Name = "numericUpDownRefraction";
            this.numericUpDownRefraction.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.numericUpDownRefraction.ValueChanged += new System.EventHandler(this.numericUpDownRefraction_ValueChanged);
            // 
            // numericUpDownTranslucency
            // 
            resources.ApplyResources(this.numericUpDownTranslucency, "numericUpDownTranslucency");
            this.numericUpDownTranslucency.DecimalPlaces = 3;
            this.numericUpDownTranslucency.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownTranslucency.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTranslucency.Name = "numericUpDownTranslucency";
            this.numericUpDownTranslucency.ValueChanged += new System.EventHandler(this.numericUpDownTranslucency_ValueChanged);
            // 
            // trackBarTranslucency
            // 
            resources.ApplyResources(this.trackBarTranslucency, "trackBarTranslucency");
            this.trackBarTranslucency.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarTranslucency.LargeChange = 10;
            this.trackBarTranslucency.Maximum = 100;
            this.trackBarTranslucency.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarTranslucency.Name = "trackBarTranslucency";
            this.trackBarTranslucency.TickFrequency = 10;
            this.trackBarTranslucency.Value = 100;
            this.trackBarTranslucency.Scroll += new System.EventHandler(this.trackBarTranslucency_Scroll);
            // 
            // numericUpDownAttenuation
            // 
            resources.ApplyResources(this.numericUpDownAttenuation, "numericUpDownAttenuation");
            this.numericUpDownAttenuation.DecimalPlaces = 3;
            this.numericUpDownAttenuation.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownAttenuation.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAttenuation.Name = "numericUpDownAttenuation";
            this.numericUpDownAttenuation.ValueChanged += new System.EventHandler(this.numericUpDownAttenuation_ValueChanged);
            // 
            // trackBarRefraction
            // 
            resources.ApplyResources(this.trackBarRefraction, "trackBarRefraction");
            this.trackBarRefraction.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarRefraction.LargeChange = 30;
            this.trackBarRefraction.Maximum = 300;
            this.trackBarRefraction.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarRefraction.Minimum = 100;
            this.trackBarRefraction.Name = "trackBarRefraction";
            this.trackBarRefraction.TickFrequency = 30;
            this.trackBarRefraction.Value = 100;
            this.trackBarRefraction.Scroll += new System.EventHandler(this.trackBarRefraction_Scroll);
            // 
            // numericUpDownDispersion
            // 
            resources.ApplyResources(this.numericUpDownDispersion, "numericUpDownDispersion");
            this.numericUpDownDispersion.DecimalPlaces = 3;
            this.numericUpDownDispersion.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownDispersion.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownDispersion.Name = "numericUpDownDispersion";
            this.numericUpDownDispersion.ValueChanged += new System.EventHandler(this.numericUpDownDispersion_ValueChanged);
            // 
            // trackBarTransparency
            // 
            resources.ApplyResources(this.trackBarTransparency, "trackBarTransparency");
            this.trackBarTransparency.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarTransparency.LargeChange = 10;
            this.trackBarTransparency.Maximum = 100;
            this.trackBarTransparency.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarTransparency.Name = "trackBarTransparency";
            this.trackBarTransparency.TickFrequency = 10;
            this.trackBarTransparency.Value = 100;
            this.trackBarTransparency.Scroll += new System.EventHandler(this.trackBarTransparency_Scroll);
            // 
            // numericUpDownSaturation
            // 
            resources.ApplyResources(this.numericUpDownSaturation, "numericUpDownSaturation");
            this.numericUpDownSaturation.DecimalPlaces = 3;
            this.numericUpDownSaturation.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownSaturation.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownSaturation.Name = "numericUpDownSaturation";
            this.numericUpDownSaturation.ValueChanged += new System.EventHandler(this.numericUpDownSaturation_ValueChanged);
            // 
            // checkBoxBlurryTrans
            // 
            resources.ApplyResources(this.checkBoxBlurryTrans, "checkBoxBlurryTrans");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.checkBoxBlurryTrans, 4);
            this.checkBoxBlurryTrans.Name = "checkBoxBlurryTrans";
            this.checkBoxBlurryTrans.UseVisualStyleBackColor = true;
            this.checkBoxBlurryTrans.CheckedChanged += new System.EventHandler(this.checkBoxBlurryTrans_CheckedChanged);
            // 
            // labelSelfLuminenceDontLocalize
            // 
            resources.ApplyResources(this.labelSelfLuminenceDontLocalize, "labelSelfLuminenceDontLocalize");
            this.tableLayoutPanelTransparency.SetColumnSpan(this.labelSelfLuminenceDontLocalize, 2);
            this.labelSelfLuminenceDontLocalize.Name = "labelSelfLuminenceDontLocalize";
            // 
            // tabPageTextures
            // 
            this.tabPageTextures.Controls.Add(this.tableLayoutPanelTextures);
            resources.ApplyResources(this.tabPageTextures, "tabPageTextures");
            this.tabPageTextures.Name = "tabPageTextures";
            this.tabPageTextures.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelTextures
            // 
            resources.ApplyResources(this.tableLayoutPanelTextures, "tableLayoutPanelTextures");
            this.tableLayoutPanelTextures.Controls.Add(this.tableLayoutPanelTexturesImages, 0, 1);
            this.tableLayoutPanelTextures.Controls.Add(this.rmauiSeparatorLabelActivepattern, 1, 3);
            this.tableLayoutPanelTextures.Controls.Add(this.rmauiSeparatorLabelBumps, 0, 2);
            this.tableLayoutPanelTextures.Controls.Add(this.treeViewBumpPatterns, 0, 3);
            this.tableLayoutPanelTextures.Controls.Add(this.rmauiSeparatorLabel4, 2, 4);
            this.tableLayoutPanelTextures.Controls.Add(this.labelX, 3, 5);
            this.tableLayoutPanelTextures.Controls.Add(this.rmauiSeparatorLabel2, 0, 0);
            this.tableLayoutPanelTextures.Controls.Add(this.buttonLockScale, 5, 5);
            this.tableLayoutPanelTextures.Controls.Add(this.numericUpDownZ, 4, 7);
            this.tableLayoutPanelTextures.Controls.Add(this.rmauiSeparatorLabel5, 2, 8);
            this.tableLayoutPanelTextures.Controls.Add(this.numericUpDownRotation, 4, 10);
            this.tableLayoutPanelTextures.Controls.Add(this.labelY, 3, 6);
            this.tableLayoutPanelTextures.Controls.Add(this.numericUpDownStrength, 4, 9);
            this.tableLayoutPanelTextures.Controls.Add(this.labelZ, 3, 7);
            this.tableLayoutPanelTextures.Controls.Add(this.labelStrength, 3, 9);
            this.tableLayoutPanelTextures.Controls.Add(this.labelRotation, 3, 10);
            this.tableLayoutPanelTextures.Controls.Add(this.numericUpDownX, 4, 5);
            this.tableLayoutPanelTextures.Controls.Add(this.numericUpDownY, 4, 6);
            this.tableLayoutPanelTextures.Name = "tableLayoutPanelTextures";
            // 
            // tableLayoutPanelTexturesImages
            // 
            resources.ApplyResources(this.tableLayoutPanelTexturesImages, "tableLayoutPanelTexturesImages");
            this.tableLayoutPanelTextures.SetColumnSpan(this.tableLayoutPanelTexturesImages, 6);
            this.tableLayoutPanelTexturesImages.Controls.Add(this.buttonImage0, 0, 0);
            this.tableLayoutPanelTexturesImages.Controls.Add(this.buttonImage1, 1, 0);
            this.tableLayoutPanelTexturesImages.Controls.Add(this.buttonImage3, 3, 0);
            this.tableLayoutPanelTexturesImages.Controls.Add(this.buttonImage2, 2, 0);
            this.tableLayoutPanelTexturesImages.Name = "tableLayoutPanelTexturesImages";
            // 
            // buttonImage0
            // 
            resources.ApplyResources(this.buttonImage0, "buttonImage0");
            this.buttonImage0.Name = "buttonImage0";
            this.buttonImage0.UseVisualStyleBackColor = true;
            this.buttonImage0.Click += new System.EventHandler(this.buttonImage0_Click);
            // 
            // buttonImage1
            // 
            resources.ApplyResources(this.buttonImage1, "buttonImage1");
            this.buttonImage1.Name = "buttonImage1";
            this.buttonImage1.UseVisualStyleBackColor = true;
            this.buttonImage1.Click += new System.EventHandler(this.buttonImage1_Click);
            // 
            // buttonImage3
            // 
            resources.ApplyResources(this.buttonImage3, "buttonImage3");
            this.buttonImage3.Name = "buttonImage3";
            this.buttonImage3.UseVisualStyleBackColor = true;
            this.buttonImage3.Click += new System.EventHandler(this.buttonImage3_Click);
            // 
            // buttonImage2
            // 
            resources.ApplyResources(this.buttonImage2, "buttonImage2");
            this.buttonImage2.Name = "buttonImage2";
            this.buttonImage2.UseVisualStyleBackColor = true;
            this.buttonImage2.Click += new System.EventHandler(this.buttonImage2_Click);
            // 
            // rmauiSeparatorLabelActivepattern
            // 
            resources.ApplyResources(this.rmauiSeparatorLabelActivepattern, "rmauiSeparatorLabelActivepattern");
            this.rmauiSeparatorLabelActivepattern.AutoSizeMinimumWidth = true;
            this.tableLayoutPanelTextures.SetColumnSpan(this.rmauiSeparatorLabelActivepattern, 5);
            this.rmauiSeparatorLabelActivepattern.Name = "rmauiSeparatorLabelActivepattern";
            this.rmauiSeparatorLabelActivepattern.RMAUI_UseSpecialColor = false;
            // 
            // rmauiSeparatorLabelBumps
            // 
            resources.ApplyResources(this.rmauiSeparatorLabelBumps, "rmauiSeparatorLabelBumps");
            this.rmauiSeparatorLabelBumps.AutoSizeMinimumWidth = true;
            this.tableLayoutPanelTextures.SetColumnSpan(this.rmauiSeparatorLabelBumps, 6);
            this.rmauiSeparatorLabelBumps.Name = "rmauiSeparatorLabelBumps";
            this.rmauiSeparatorLabelBumps.RMAUI_UseSpecialColor = false;
            // 
            // treeViewBumpPatterns
            // 
            resources.ApplyResources(this.treeViewBumpPatterns, "treeViewBumpPatterns");
            this.treeViewBumpPatterns.CheckBoxes = true;
            this.treeViewBumpPatterns.FullRowSelect = true;
            this.treeViewBumpPatterns.HideSelection = false;
            this.treeViewBumpPatterns.Name = "treeViewBumpPatterns";
            this.tableLayoutPanelTextures.SetRowSpan(this.treeViewBumpPatterns, 8);
            this.treeViewBumpPatterns.ShowLines = false;
            this.treeViewBumpPatterns.ShowNodeToolTips = true;
            this.treeViewBumpPatterns.ShowPlusMinus = false;
            this.treeViewBumpPatterns.ShowRootLines = false;
            this.treeViewBumpPatterns.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewBumpPatterns_AfterCheck);
            this.treeViewBumpPatterns.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewBumpPatterns_AfterSelect);
            // 
            // rmauiSeparatorLabel4
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel4, "rmauiSeparatorLabel4");
            this.rmauiSeparatorLabel4.AutoSizeMinimumWidth = true;
            this.tableLayoutPanelTextures.SetColumnSpan(this.rmauiSeparatorLabel4, 4);
            this.rmauiSeparatorLabel4.Name = "rmauiSeparatorLabel4";
            this.rmauiSeparatorLabel4.RMAUI_UseSpecialColor = false;
            // 
            // labelX
            // 
            resources.ApplyResources(this.labelX, "labelX");
            this.labelX.Name = "labelX";
            // 
            // rmauiSeparatorLabel2
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel2, "rmauiSeparatorLabel2");
            this.rmauiSeparatorLabel2.AutoSizeMinimumWidth = true;
            this.tableLayoutPanelTextures.SetColumnSpan(this.rmauiSeparatorLabel2, 6);
            this.rmauiSeparatorLabel2.Name = "rmauiSeparatorLabel2";
            this.rmauiSeparatorLabel2.RMAUI_UseSpecialColor = false;
            // 
            // buttonLockScale
            // 
            resources.ApplyResources(this.buttonLockScale, "buttonLockScale");
            this.buttonLockScale.Name = "buttonLockScale";
            this.tableLayoutPanelTextures.SetRowSpan(this.buttonLockScale, 3);
            this.buttonLockScale.UseVisualStyleBackColor = true;
            this.buttonLockScale.Click += new System.EventHandler(this.buttonLockScale_Click);
            // 
            // numericUpDownZ
            // 
            resources.ApplyResources(this.numericUpDownZ, "numericUpDownZ");
            this.numericUpDownZ.DecimalPlaces = 5;
            this.numericUpDownZ.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownZ.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
            this.numericUpDownZ.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.numericUpDownZ.Name = "numericUpDownZ";
            this.numericUpDownZ.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.numericUpDownZ.ValueChanged += new System.EventHandler(this.numericUpDownZ_ValueChanged);
            // 
            // rmauiSeparatorLabel5
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel5, "rmauiSeparatorLabel5");
            this.rmauiSeparatorLabel5.AutoSizeMinimumWidth = true;
            this.tableLayoutPanelTextures.SetColumnSpan(this.rmauiSeparatorLabel5, 4);
            this.rmauiSeparatorLabel5.Name = "rmauiSeparatorLabel5";
            this.rmauiSeparatorLabel5.RMAUI_UseSpecialColor = false;
            // 
            // numericUpDownRotation
            // 
            resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
            this.numericUpDownRotation.DecimalPlaces = 2;
            this.numericUpDownRotation.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numericUpDownRotation.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.numericUpDownRotation.Name = "numericUpDownRotation";
            this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
            // 
            // labelY
            // 
            resources.ApplyResources(this.labelY, "labelY");
            this.labelY.Name = "labelY";
            // 
            // numericUpDownStrength
            // 
            resources.ApplyResources(this.numericUpDownStrength, "numericUpDownStrength");
            this.numericUpDownStrength.DecimalPlaces = 2;
            this.numericUpDownStrength.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownStrength.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownStrength.Name = "numericUpDownStrength";
            this.numericUpDownStrength.ValueChanged += new System.EventHandler(this.numericUpDownStrength_ValueChanged);
            // 
            // labelZ
            // 
            resources.ApplyResources(this.labelZ, "labelZ");
            this.labelZ.Name = "labelZ";
            // 
            // labelStrength
            // 
            resources.ApplyResources(this.labelStrength, "labelStrength");
            this.labelStrength.Name = "labelStrength";
            // 
            // labelRotation
            // 
            resources.ApplyResources(this.labelRotation, "labelRotation");
            this.labelRotation.Name = "labelRotation";
            // 
            // numericUpDownX
            // 
            resources.ApplyResources(this.numericUpDownX, "numericUpDownX");
            this.numericUpDownX.DecimalPlaces = 5;
            this.numericUpDownX.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownX.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
            this.numericUpDownX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.numericUpDownX.Name = "numericUpDownX";
            this.numericUpDownX.Value = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
            this.numericUpDownX.ValueChanged += new System.EventHandler(this.numericUpDownX_ValueChanged);
            // 
            // numericUpDownY
            // 
            resources.ApplyResources(this.numericUpDownY, "numericUpDownY");
            this.numericUpDownY.DecimalPlaces = 5;
            this.numericUpDownY.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownY.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
            this.numericUpDownY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.numericUpDownY.Name = "numericUpDownY";
            this.numericUpDownY.Value = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.numericUpDownY.ValueChanged += new System.EventHandler(this.numericUpDownY_ValueChanged);
            // 
            // tabPageBlend
            // 
            this.tabPageBlend.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.tabPageBlend, "tabPageBlend");
            this.tabPageBlend.Name = "tabPageBlend";
            this.tabPageBlend.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.trackBarBlend, 2, 0);
            this.tableLayoutPanel6.Controls.Add(this.buttonBlendBitmap, 0, 2);
            this.tableLayoutPanel6.Controls.Add(this.checkBoxBlendUseAlpha, 0, 6);
            this.tableLayoutPanel6.Controls.Add(this.checkBoxBlendReverse, 0, 7);
            this.tableLayoutPanel6.Controls.Add(this.comboBoxLinkStyle, 0, 8);
            this.tableLayoutPanel6.Controls.Add(this.separatorLabelBlendTiles, 2, 1);
            this.tableLayoutPanel6.Controls.Add(this.labelBlend, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.checkBoxBlendMirror, 3, 4);
            this.tableLayoutPanel6.Controls.Add(this.labelBlendWidth, 3, 2);
            this.tableLayoutPanel6.Controls.Add(this.checkBoxBlendUseImage, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.numericUpDownBlendHeight, 4, 3);
            this.tableLayoutPanel6.Controls.Add(this.numericUpDownBlend, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.labelBlendHeight, 3, 3);
            this.tableLayoutPanel6.Controls.Add(this.numericUpDownBlendWidth, 4, 2);
            this.tableLayoutPanel6.Controls.Add(this.buttonBlendLock, 5, 2);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // trackBarBlend
            // 
            resources.ApplyResources(this.trackBarBlend, "trackBarBlend");
            this.trackBarBlend.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel6.SetColumnSpan(this.trackBarBlend, 4);
            this.trackBarBlend.LargeChange = 10;
            this.trackBarBlend.Maximum = 100;
            this.trackBarBlend.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarBlend.Name = "trackBarBlend";
            this.trackBarBlend.TickFrequency = 10;
            this.trackBarBlend.Value = 100;
            this.trackBarBlend.Scroll += new System.EventHandler(this.trackBarBlend_Scroll);
            // 
            // buttonBlendBitmap
            // 
            resources.ApplyResources(this.buttonBlendBitmap, "buttonBlendBitmap");
            this.tableLayoutPanel6.SetColumnSpan(this.buttonBlendBitmap, 2);
            this.buttonBlendBitmap.Name = "buttonBlendBitmap";
            this.tableLayoutPanel6.SetRowSpan(this.buttonBlendBitmap, 4);
            this.buttonBlendBitmap.UseVisualStyleBackColor = true;
            this.buttonBlendBitmap.Click += new System.EventHandler(this.buttonBlendBitmap_Click);
            // 
            // checkBoxBlendUseAlpha
            // 
            resources.ApplyResources(this.checkBoxBlendUseAlpha, "checkBoxBlendUseAlpha");
            this.tableLayoutPanel6.SetColumnSpan(this.checkBoxBlendUseAlpha, 2);
            this.checkBoxBlendUseAlpha.Name = "checkBoxBlendUseAlpha";
            this.checkBoxBlendUseAlpha.UseVisualStyleBackColor = true;
            this.checkBoxBlendUseAlpha.CheckedChanged += new System.EventHandler(this.checkBoxBlendUseAlpha_CheckedChanged);
            // 
            // checkBoxBlendReverse
            // 
            resources.ApplyResources(this.checkBoxBlendReverse, "checkBoxBlendReverse");
            this.tableLayoutPanel6.SetColumnSpan(this.checkBoxBlendReverse, 2);
            this.checkBoxBlendReverse.Name = "checkBoxBlendReverse";
            this.checkBoxBlendReverse.UseVisualStyleBackColor = true;
            this.checkBoxBlendReverse.CheckedChanged += new System.EventHandler(this.checkBoxBlendReverse_CheckedChanged);
            // 
            // comboBoxLinkStyle
            // 
            resources.ApplyResources(this.comboBoxLinkStyle, "comboBoxLinkStyle");
            this.tableLayoutPanel6.SetColumnSpan(this.comboBoxLinkStyle, 2);
            this.comboBoxLinkStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLinkStyle.FormattingEnabled = true;
            this.comboBoxLinkStyle.Name = "comboBoxLinkStyle";
            this.comboBoxLinkStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxLinkStyle_SelectedIndexChanged);
            // 
            // separatorLabelBlendTiles
            // 
            resources.ApplyResources(this.separatorLabelBlendTiles, "separatorLabelBlendTiles");
            this.separatorLabelBlendTiles.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel6.SetColumnSpan(this.separatorLabelBlendTiles, 4);
            this.separatorLabelBlendTiles.Name = "separatorLabelBlendTiles";
            this.separatorLabelBlendTiles.RMAUI_UseSpecialColor = false;
            // 
            // labelBlend
            // 
            resources.ApplyResources(this.labelBlend, "labelBlend");
            this.labelBlend.Name = "labelBlend";
            // 
            // checkBoxBlendMirror
            // 
            resources.ApplyResources(this.checkBoxBlendMirror, "checkBoxBlendMirror");
            this.tableLayoutPanel6.SetColumnSpan(this.checkBoxBlendMirror, 3);
            this.checkBoxBlendMirror.Name = "checkBoxBlendMirror";
            this.checkBoxBlendMirror.UseVisualStyleBackColor = true;
            this.checkBoxBlendMirror.CheckedChanged += new System.EventHandler(this.checkBoxBlendMirror_CheckedChanged);
            // 
            // labelBlendWidth
            // 
            resources.ApplyResources(this.labelBlendWidth, "labelBlendWidth");
            this.labelBlendWidth.Name = "labelBlendWidth";
            // 
            // checkBoxBlendUseImage
            // 
            resources.ApplyResources(this.checkBoxBlendUseImage, "checkBoxBlendUseImage");
            this.tableLayoutPanel6.SetColumnSpan(this.checkBoxBlendUseImage, 2);
            this.checkBoxBlendUseImage.Name = "checkBoxBlendUseImage";
            this.checkBoxBlendUseImage.UseVisualStyleBackColor = true;
            this.checkBoxBlendUseImage.CheckedChanged += new System.EventHandler(this.checkBoxBlendUseImage_CheckedChanged);
            // 
            // numericUpDownBlendHeight
            // 
            this.numericUpDownBlendHeight.DecimalPlaces = 3;
            this.numericUpDownBlendHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownBlendHeight, "numericUpDownBlendHeight");
            this.numericUpDownBlendHeight.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownBlendHeight.Name = "numericUpDownBlendHeight";
            this.numericUpDownBlendHeight.ValueChanged += new System.EventHandler(this.numericUpDownBlendHeight_ValueChanged);
            // 
            // numericUpDownBlend
            // 
            resources.ApplyResources(this.numericUpDownBlend, "numericUpDownBlend");
            this.numericUpDownBlend.DecimalPlaces = 3;
            this.numericUpDownBlend.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownBlend.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownBlend.Name = "numericUpDownBlend";
            this.numericUpDownBlend.ValueChanged += new System.EventHandler(this.numericUpDownBlend_ValueChanged);
            // 
            // labelBlendHeight
            // 
            resources.ApplyResources(this.labelBlendHeight, "labelBlendHeight");
            this.labelBlendHeight.Name = "labelBlendHeight";
            // 
            // numericUpDownBlendWidth
            // 
            this.numericUpDownBlendWidth.DecimalPlaces = 3;
            this.numericUpDownBlendWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownBlendWidth, "numericUpDownBlendWidth");
            this.numericUpDownBlendWidth.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownBlendWidth.Name = "numericUpDownBlendWidth";
            this.numericUpDownBlendWidth.ValueChanged += new System.EventHandler(this.numericUpDownBlendWidth_ValueChanged);
            // 
            // buttonBlendLock
            // 
            resources.ApplyResources(this.buttonBlendLock, "buttonBlendLock");
            this.buttonBlendLock.Checked = false;
            this.buttonBlendLock.Name = "buttonBlendLock";
            this.tableLayoutPanel6.SetRowSpan(this.buttonBlendLock, 2);
            this.buttonBlendLock.UseVisualStyleBackColor = true;
            // 
            // tabPageGranite
            // 
            this.tabPageGranite.Controls.Add(this.label6);
            resources.ApplyResources(this.tabPageGranite, "tabPageGranite");
            this.tabPageGranite.Name = "tabPageGranite";
            this.tabPageGranite.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tabPageWood
            // 
            this.tabPageWood.Controls.Add(this.label5);
            resources.ApplyResources(this.tabPageWood, "tabPageWood");
            this.tabPageWood.Name = "tabPageWood";
            this.tabPageWood.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tabPageAngularBlend
            // 
            this.tabPageAngularBlend.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.tabPageAngularBlend, "tabPageAngularBlend");
            this.tabPageAngularBlend.Name = "tabPageAngularBlend";
            this.tabPageAngularBlend.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.labelAngularBlendStart, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.numericUpDownAngularBlendStop, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.labelAngularBlendStop, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.numericUpDownAngularBlendStart, 1, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // labelAngularBlendStart
            // 
            resources.ApplyResources(this.labelAngularBlendStart, "labelAngularBlendStart");
            this.labelAngularBlendStart.Name = "labelAngularBlendStart";
            // 
            // numericUpDownAngularBlendStop
            // 
            resources.ApplyResources(this.numericUpDownAngularBlendStop, "numericUpDownAngularBlendStop");
            this.numericUpDownAngularBlendStop.DecimalPlaces = 3;
            this.numericUpDownAngularBlendStop.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownAngularBlendStop.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAngularBlendStop.Name = "numericUpDownAngularBlendStop";
            this.numericUpDownAngularBlendStop.ValueChanged += new System.EventHandler(this.numericUpDownAngularBlendStop_ValueChanged);
            // 
            // labelAngularBlendStop
            // 
            resources.ApplyResources(this.labelAngularBlendStop, "labelAngularBlendStop");
            this.labelAngularBlendStop.Name = "labelAngularBlendStop";
            // 
            // numericUpDownAngularBlendStart
            // 
            resources.ApplyResources(this.numericUpDownAngularBlendStart, "numericUpDownAngularBlendStart");
            this.numericUpDownAngularBlendStart.DecimalPlaces = 3;
            this.numericUpDownAngularBlendStart.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownAngularBlendStart.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAngularBlendStart.Name = "numericUpDownAngularBlendStart";
            this.numericUpDownAngularBlendStart.ValueChanged += new System.EventHandler(this.numericUpDownAngularBlendStart_ValueChanged);
            // 
            // tabPageTile
            // 
            this.tabPageTile.Controls.Add(this.tableLayoutPanel2);
            this.tabPageTile.Controls.Add(this.tableLayoutPanel1);
            this.tabPageTile.Controls.Add(this.numericUpDownTileZ);
            this.tabPageTile.Controls.Add(this.label1TileZ);
            this.tabPageTile.Controls.Add(this.numericUpDownTileY);
            this.tabPageTile.Controls.Add(this.numericUpDownTileX);
            this.tabPageTile.Controls.Add(this.label1TileY);
            this.tabPageTile.Controls.Add(this.label1TileX);
            this.tabPageTile.Controls.Add(this.numericUpDownTileB);
            this.tabPageTile.Controls.Add(this.label1TileB);
            this.tabPageTile.Controls.Add(this.numericUpDownTileG);
            this.tabPageTile.Controls.Add(this.numericUpDownTileR);
            this.tabPageTile.Controls.Add(this.labelTileG);
            this.tabPageTile.Controls.Add(this.labelTileR);
            this.tabPageTile.Controls.Add(this.rmauiSeparatorLabel10);
            this.tabPageTile.Controls.Add(this.rmauiSeparatorLabel9);
            this.tabPageTile.Controls.Add(this.rmauiSeparatorLabel7);
            resources.ApplyResources(this.tabPageTile, "tabPageTile");
            this.tabPageTile.Name = "tabPageTile";
            this.tabPageTile.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.buttonTileLockJoint, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.numericUpDownTileHJoint, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelTileHJoint, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelTileVJoint, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.numericUpDownTileVJoint, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.numericUpDownTileOffset, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.labelTileOffset, 0, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // buttonTileLockJoint
            // 
            resources.ApplyResources(this.buttonTileLockJoint, "buttonTileLockJoint");
            this.buttonTileLockJoint.Checked = false;
            this.buttonTileLockJoint.Name = "buttonTileLockJoint";
            this.tableLayoutPanel2.SetRowSpan(this.buttonTileLockJoint, 2);
            this.buttonTileLockJoint.UseVisualStyleBackColor = true;
            // 
            // numericUpDownTileHJoint
            // 
            resources.ApplyResources(this.numericUpDownTileHJoint, "numericUpDownTileHJoint");
            this.numericUpDownTileHJoint.DecimalPlaces = 3;
            this.numericUpDownTileHJoint.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownTileHJoint.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileHJoint.Name = "numericUpDownTileHJoint";
            this.numericUpDownTileHJoint.ValueChanged += new System.EventHandler(this.numericUpDownTileHJoint_ValueChanged);
            // 
            // labelTileHJoint
            // 
            resources.ApplyResources(this.labelTileHJoint, "labelTileHJoint");
            this.labelTileHJoint.Name = "labelTileHJoint";
            // 
            // labelTileVJoint
            // 
            resources.ApplyResources(this.labelTileVJoint, "labelTileVJoint");
            this.labelTileVJoint.Name = "labelTileVJoint";
            // 
            // numericUpDownTileVJoint
            // 
            resources.ApplyResources(this.numericUpDownTileVJoint, "numericUpDownTileVJoint");
            this.numericUpDownTileVJoint.DecimalPlaces = 3;
            this.numericUpDownTileVJoint.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownTileVJoint.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileVJoint.Name = "numericUpDownTileVJoint";
            this.numericUpDownTileVJoint.ValueChanged += new System.EventHandler(this.numericUpDownTileVJoint_ValueChanged);
            // 
            // numericUpDownTileOffset
            // 
            resources.ApplyResources(this.numericUpDownTileOffset, "numericUpDownTileOffset");
            this.numericUpDownTileOffset.DecimalPlaces = 3;
            this.numericUpDownTileOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownTileOffset.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileOffset.Name = "numericUpDownTileOffset";
            this.numericUpDownTileOffset.ValueChanged += new System.EventHandler(this.numericUpDownTileOffset_ValueChanged);
            // 
            // labelTileOffset
            // 
            resources.ApplyResources(this.labelTileOffset, "labelTileOffset");
            this.labelTileOffset.Name = "labelTileOffset";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelTileWidth, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelTileHeight, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownTileWidth, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownTileHeight, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonTileLockTile, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelTileWidth
            // 
            resources.ApplyResources(this.labelTileWidth, "labelTileWidth");
            this.labelTileWidth.Name = "labelTileWidth";
            // 
            // labelTileHeight
            // 
            resources.ApplyResources(this.labelTileHeight, "labelTileHeight");
            this.labelTileHeight.Name = "labelTileHeight";
            // 
            // numericUpDownTileWidth
            // 
            resources.ApplyResources(this.numericUpDownTileWidth, "numericUpDownTileWidth");
            this.numericUpDownTileWidth.DecimalPlaces = 3;
            this.numericUpDownTileWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownTileWidth.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileWidth.Name = "numericUpDownTileWidth";
            this.numericUpDownTileWidth.ValueChanged += new System.EventHandler(this.numericUpDownTileWidth_ValueChanged);
            // 
            // numericUpDownTileHeight
            // 
            resources.ApplyResources(this.numericUpDownTileHeight, "numericUpDownTileHeight");
            this.numericUpDownTileHeight.DecimalPlaces = 3;
            this.numericUpDownTileHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownTileHeight.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileHeight.Name = "numericUpDownTileHeight";
            this.numericUpDownTileHeight.ValueChanged += new System.EventHandler(this.numericUpDownTileHeight_ValueChanged);
            // 
            // buttonTileLockTile
            // 
            resources.ApplyResources(this.buttonTileLockTile, "buttonTileLockTile");
            this.buttonTileLockTile.Checked = false;
            this.buttonTileLockTile.Name = "buttonTileLockTile";
            this.tableLayoutPanel1.SetRowSpan(this.buttonTileLockTile, 2);
            this.buttonTileLockTile.UseVisualStyleBackColor = true;
            // 
            // numericUpDownTileZ
            // 
            this.numericUpDownTileZ.DecimalPlaces = 3;
            this.numericUpDownTileZ.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownTileZ, "numericUpDownTileZ");
            this.numericUpDownTileZ.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileZ.Name = "numericUpDownTileZ";
            this.numericUpDownTileZ.ValueChanged += new System.EventHandler(this.numericUpDownTileZ_ValueChanged);
            // 
            // label1TileZ
            // 
            resources.ApplyResources(this.label1TileZ, "label1TileZ");
            this.label1TileZ.Name = "label1TileZ";
            // 
            // numericUpDownTileY
            // 
            this.numericUpDownTileY.DecimalPlaces = 3;
            this.numericUpDownTileY.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownTileY, "numericUpDownTileY");
            this.numericUpDownTileY.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileY.Name = "numericUpDownTileY";
            this.numericUpDownTileY.ValueChanged += new System.EventHandler(this.numericUpDownTileY_ValueChanged);
            // 
            // numericUpDownTileX
            // 
            this.numericUpDownTileX.DecimalPlaces = 3;
            this.numericUpDownTileX.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownTileX, "numericUpDownTileX");
            this.numericUpDownTileX.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileX.Name = "numericUpDownTileX";
            this.numericUpDownTileX.ValueChanged += new System.EventHandler(this.numericUpDown1TileX_ValueChanged);
            // 
            // label1TileY
            // 
            resources.ApplyResources(this.label1TileY, "label1TileY");
            this.label1TileY.Name = "label1TileY";
            // 
            // label1TileX
            // 
            resources.ApplyResources(this.label1TileX, "label1TileX");
            this.label1TileX.Name = "label1TileX";
            // 
            // numericUpDownTileB
            // 
            this.numericUpDownTileB.DecimalPlaces = 3;
            this.numericUpDownTileB.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownTileB, "numericUpDownTileB");
            this.numericUpDownTileB.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileB.Name = "numericUpDownTileB";
            this.numericUpDownTileB.ValueChanged += new System.EventHandler(this.numericUpDownTileB_ValueChanged);
            // 
            // label1TileB
            // 
            resources.ApplyResources(this.label1TileB, "label1TileB");
            this.label1TileB.Name = "label1TileB";
            // 
            // numericUpDownTileG
            // 
            this.numericUpDownTileG.DecimalPlaces = 3;
            this.numericUpDownTileG.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownTileG, "numericUpDownTileG");
            this.numericUpDownTileG.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileG.Name = "numericUpDownTileG";
            this.numericUpDownTileG.ValueChanged += new System.EventHandler(this.numericUpDownTileG_ValueChanged);
            // 
            // numericUpDownTileR
            // 
            this.numericUpDownTileR.DecimalPlaces = 3;
            this.numericUpDownTileR.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownTileR, "numericUpDownTileR");
            this.numericUpDownTileR.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTileR.Name = "numericUpDownTileR";
            this.numericUpDownTileR.ValueChanged += new System.EventHandler(this.numericUpDownTileR_ValueChanged);
            // 
            // labelTileG
            // 
            resources.ApplyResources(this.labelTileG, "labelTileG");
            this.labelTileG.Name = "labelTileG";
            // 
            // labelTileR
            // 
            resources.ApplyResources(this.labelTileR, "labelTileR");
            this.labelTileR.Name = "labelTileR";
            // 
            // rmauiSeparatorLabel10
            // 
            this.rmauiSeparatorLabel10.AutoSizeMinimumWidth = true;
            resources.ApplyResources(this.rmauiSeparatorLabel10, "rmauiSeparatorLabel10");
            this.rmauiSeparatorLabel10.Name = "rmauiSeparatorLabel10";
            this.rmauiSeparatorLabel10.RMAUI_UseSpecialColor = false;
            // 
            // rmauiSeparatorLabel9
            // 
            this.rmauiSeparatorLabel9.AutoSizeMinimumWidth = true;
            resources.ApplyResources(this.rmauiSeparatorLabel9, "rmauiSeparatorLabel9");
            this.rmauiSeparatorLabel9.Name = "rmauiSeparatorLabel9";
            this.rmauiSeparatorLabel9.RMAUI_UseSpecialColor = false;
            // 
            // rmauiSeparatorLabel7
            // 
            this.rmauiSeparatorLabel7.AutoSizeMinimumWidth = true;
            resources.ApplyResources(this.rmauiSeparatorLabel7, "rmauiSeparatorLabel7");
            this.rmauiSeparatorLabel7.Name = "rmauiSeparatorLabel7";
            this.rmauiSeparatorLabel7.RMAUI_UseSpecialColor = false;
            // 
            // tabPageMarble
            // 
            this.tabPageMarble.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.tabPageMarble, "tabPageMarble");
            this.tabPageMarble.Name = "tabPageMarble";
            this.tabPageMarble.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.numericUpDownMarbleZScale, 1, 2);
            this.tableLayoutPanel5.Controls.Add(this.labelMarbleScale, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.trackBarMarbleTurbulence, 2, 5);
            this.tableLayoutPanel5.Controls.Add(this.checkBoxMarbleLockScale, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this.trackBarMarbleBlend, 2, 4);
            this.tableLayoutPanel5.Controls.Add(this.labelMarbleYScale, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.trackBarMarbleWidth, 2, 3);
            this.tableLayoutPanel5.Controls.Add(this.numericUpDownMarbleYScale, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.numericUpDownMarbleTurbulence, 1, 5);
            this.tableLayoutPanel5.Controls.Add(this.labelMarbleWidth, 0, 3);
            this.tableLayoutPanel5.Controls.Add(this.checkBoxMarbleVeneer, 0, 6);
            this.tableLayoutPanel5.Controls.Add(this.numericUpDownMarbleBlend, 1, 4);
            this.tableLayoutPanel5.Controls.Add(this.labelMarbleBlend, 0, 4);
            this.tableLayoutPanel5.Controls.Add(this.labelMarbleTurbulence, 0, 5);
            this.tableLayoutPanel5.Controls.Add(this.numericUpDownMarbleWidth, 1, 3);
            this.tableLayoutPanel5.Controls.Add(this.numericUpDownMarbleScale, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.labelMarbleZScale, 0, 2);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // numericUpDownMarbleZScale
            // 
            resources.ApplyResources(this.numericUpDownMarbleZScale, "numericUpDownMarbleZScale");
            this.numericUpDownMarbleZScale.DecimalPlaces = 3;
            this.numericUpDownMarbleZScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownMarbleZScale.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarbleZScale.Name = "numericUpDownMarbleZScale";
            this.numericUpDownMarbleZScale.ValueChanged += new System.EventHandler(this.numericUpDownMarbleZScale_ValueChanged);
            // 
            // labelMarbleScale
            // 
            resources.ApplyResources(this.labelMarbleScale, "labelMarbleScale");
            this.labelMarbleScale.Name = "labelMarbleScale";
            // 
            // trackBarMarbleTurbulence
            // 
            resources.ApplyResources(this.trackBarMarbleTurbulence, "trackBarMarbleTurbulence");
            this.trackBarMarbleTurbulence.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarMarbleTurbulence.LargeChange = 10;
            this.trackBarMarbleTurbulence.Maximum = 100;
            this.trackBarMarbleTurbulence.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarMarbleTurbulence.Name = "trackBarMarbleTurbulence";
            this.trackBarMarbleTurbulence.TickFrequency = 10;
            this.trackBarMarbleTurbulence.Value = 100;
            this.trackBarMarbleTurbulence.Scroll += new System.EventHandler(this.trackBarMarbleTurbulence_Scroll);
            // 
            // checkBoxMarbleLockScale
            // 
            resources.ApplyResources(this.checkBoxMarbleLockScale, "checkBoxMarbleLockScale");
            this.checkBoxMarbleLockScale.Image = global::FlamingoNXtNet.Properties.Resources.Locked32x32;
            this.checkBoxMarbleLockScale.Name = "checkBoxMarbleLockScale";
            this.tableLayoutPanel5.SetRowSpan(this.checkBoxMarbleLockScale, 3);
            this.checkBoxMarbleLockScale.UseVisualStyleBackColor = true;
            this.checkBoxMarbleLockScale.CheckedChanged += new System.EventHandler(this.checkBoxMarbleLockScale_CheckedChanged);
            // 
            // trackBarMarbleBlend
            // 
            resources.ApplyResources(this.trackBarMarbleBlend, "trackBarMarbleBlend");
            this.trackBarMarbleBlend.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarMarbleBlend.LargeChange = 10;
            this.trackBarMarbleBlend.Maximum = 100;
            this.trackBarMarbleBlend.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarMarbleBlend.Name = "trackBarMarbleBlend";
            this.trackBarMarbleBlend.TickFrequency = 10;
            this.trackBarMarbleBlend.Value = 100;
            this.trackBarMarbleBlend.Scroll += new System.EventHandler(this.trackBarMarbleBlend_Scroll);
            // 
            // labelMarbleYScale
            // 
            resources.ApplyResources(this.labelMarbleYScale, "labelMarbleYScale");
            this.labelMarbleYScale.Name = "labelMarbleYScale";
            // 
            // trackBarMarbleWidth
            // 
            resources.ApplyResources(this.trackBarMarbleWidth, "trackBarMarbleWidth");
            this.trackBarMarbleWidth.BackColor = System.Drawing.SystemColors.Window;
            this.trackBarMarbleWidth.LargeChange = 10;
            this.trackBarMarbleWidth.Maximum = 100;
            this.trackBarMarbleWidth.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarMarbleWidth.Name = "trackBarMarbleWidth";
            this.trackBarMarbleWidth.TickFrequency = 10;
            this.trackBarMarbleWidth.Value = 100;
            this.trackBarMarbleWidth.Scroll += new System.EventHandler(this.trackBarMarbleWidth_Scroll);
            // 
            // numericUpDownMarbleYScale
            // 
            resources.ApplyResources(this.numericUpDownMarbleYScale, "numericUpDownMarbleYScale");
            this.numericUpDownMarbleYScale.DecimalPlaces = 3;
            this.numericUpDownMarbleYScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownMarbleYScale.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarbleYScale.Name = "numericUpDownMarbleYScale";
            this.numericUpDownMarbleYScale.ValueChanged += new System.EventHandler(this.numericUpDownMarbleYScale_ValueChanged);
            // 
            // numericUpDownMarbleTurbulence
            // 
            resources.ApplyResources(this.numericUpDownMarbleTurbulence, "numericUpDownMarbleTurbulence");
            this.numericUpDownMarbleTurbulence.DecimalPlaces = 3;
            this.numericUpDownMarbleTurbulence.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownMarbleTurbulence.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarbleTurbulence.Name = "numericUpDownMarbleTurbulence";
            this.numericUpDownMarbleTurbulence.ValueChanged += new System.EventHandler(this.numericUpDownMarbleTurbulence_ValueChanged);
            // 
            // labelMarbleWidth
            // 
            resources.ApplyResources(this.labelMarbleWidth, "labelMarbleWidth");
            this.labelMarbleWidth.Name = "labelMarbleWidth";
            // 
            // checkBoxMarbleVeneer
            // 
            resources.ApplyResources(this.checkBoxMarbleVeneer, "checkBoxMarbleVeneer");
            this.checkBoxMarbleVeneer.Name = "checkBoxMarbleVeneer";
            this.checkBoxMarbleVeneer.UseVisualStyleBackColor = true;
            this.checkBoxMarbleVeneer.CheckedChanged += new System.EventHandler(this.checkBoxMarbleVeneer_CheckedChanged);
            // 
            // numericUpDownMarbleBlend
            // 
            resources.ApplyResources(this.numericUpDownMarbleBlend, "numericUpDownMarbleBlend");
            this.numericUpDownMarbleBlend.DecimalPlaces = 3;
            this.numericUpDownMarbleBlend.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownMarbleBlend.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarbleBlend.Name = "numericUpDownMarbleBlend";
            this.numericUpDownMarbleBlend.ValueChanged += new System.EventHandler(this.numericUpDownMarbleBlend_ValueChanged);
            // 
            // labelMarbleBlend
            // 
            resources.ApplyResources(this.labelMarbleBlend, "labelMarbleBlend");
            this.labelMarbleBlend.Name = "labelMarbleBlend";
            // 
            // labelMarbleTurbulence
            // 
            resources.ApplyResources(this.labelMarbleTurbulence, "labelMarbleTurbulence");
            this.labelMarbleTurbulence.Name = "labelMarbleTurbulence";
            // 
            // numericUpDownMarbleWidth
            // 
            resources.ApplyResources(this.numericUpDownMarbleWidth, "numericUpDownMarbleWidth");
            this.numericUpDownMarbleWidth.DecimalPlaces = 3;
            this.numericUpDownMarbleWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownMarbleWidth.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarbleWidth.Name = "numericUpDownMarbleWidth";
            this.numericUpDownMarbleWidth.ValueChanged += new System.EventHandler(this.numericUpDownMarbleWidth_ValueChanged);
            // 
            // numericUpDownMarbleScale
            // 
            resources.ApplyResources(this.numericUpDownMarbleScale, "numericUpDownMarbleScale");
            this.numericUpDownMarbleScale.DecimalPlaces = 3;
            this.numericUpDownMarbleScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownMarbleScale.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarbleScale.Name = "numericUpDownMarbleScale";
            this.numericUpDownMarbleScale.ValueChanged += new System.EventHandler(this.numericUpDownMarbleScale_ValueChanged);
            // 
            // labelMarbleZScale
            // 
            resources.ApplyResources(this.labelMarbleZScale, "labelMarbleZScale");
            this.labelMarbleZScale.Name = "labelMarbleZScale";
            // 
            // treeViewProcedures
            // 
            resources.ApplyResources(this.treeViewProcedures, "treeViewProcedures");
            this.treeViewProcedures.FullRowSelect = true;
            this.treeViewProcedures.HideSelection = false;
            this.treeViewProcedures.Name = "treeViewProcedures";
            this.treeViewProcedures.ShowNodeToolTips = true;
            this.toolTip1.SetToolTip(this.treeViewProcedures, resources.GetString("treeViewProcedures.ToolTip"));
            this.treeViewProcedures.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewProcedures_AfterSelect);
            this.treeViewProcedures.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewProcedures_NodeMouseClick);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            // 
            // contextMenuStripImage
            // 
            this.contextMenuStripImage.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripImage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemDelete,
            this.toolStripSeparator3,
            this.toolStripMenuItemExtractBitmap});
            this.contextMenuStripImage.Name = "contextMenuStripImage";
            resources.ApplyResources(this.contextMenuStripImage, "contextMenuStripImage");
            this.contextMenuStripImage.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripImage_Opening);
            // 
            // ToolStripMenuItemDelete
            // 
            this.ToolStripMenuItemDelete.Image = global::FlamingoNXtNet.Properties.Resources.Delete24x24;
            this.ToolStripMenuItemDelete.Name = "ToolStripMenuItemDelete";
            resources.ApplyResources(this.ToolStripMenuItemDelete, "ToolStripMenuItemDelete");
            this.ToolStripMenuItemDelete.Click += new System.EventHandler(this.ToolStripMenuItemDelete_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripMenuItemExtractBitmap
            // 
            this.toolStripMenuItemExtractBitmap.Image = global::FlamingoNXtNet.Properties.Resources.FileExport;
            this.toolStripMenuItemExtractBitmap.Name = "toolStripMenuItemExtractBitmap";
            resources.ApplyResources(this.toolStripMenuItemExtractBitmap, "toolStripMenuItemExtractBitmap");
            this.toolStripMenuItemExtractBitmap.Click += new System.EventHandler(this.toolStripMenuItemExtractBitmap_Click);
            // 
            // contextMenuStripImage1
            // 
            this.contextMenuStripImage1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripImage1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDelete1,
            this.toolStripSeparator4,
            this.toolStripMenuItemExtractBitmap1});
            this.contextMenuStripImage1.Name = "contextMenuStripImage";
            resources.ApplyResources(this.contextMenuStripImage1, "contextMenuStripImage1");
            this.contextMenuStripImage1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripImage1_Opening);
            // 
            // toolStripMenuItemDelete1
            // 
            this.toolStripMenuItemDelete1.Image = global::FlamingoNXtNet.Properties.Resources.Delete24x24;
            this.toolStripMenuItemDelete1.Name = "toolStripMenuItemDelete1";
            resources.ApplyResources(this.toolStripMenuItemDelete1, "toolStripMenuItemDelete1");
            this.toolStripMenuItemDelete1.Click += new System.EventHandler(this.toolStripMenuItemDelete1_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripMenuItemExtractBitmap1
            // 
            this.toolStripMenuItemExtractBitmap1.Image = global::FlamingoNXtNet.Properties.Resources.FileExport;
            this.toolStripMenuItemExtractBitmap1.Name = "toolStripMenuItemExtractBitmap1";
            resources.ApplyResources(this.toolStripMenuItemExtractBitmap1, "toolStripMenuItemExtractBitmap1");
            this.toolStripMenuItemExtractBitmap1.Click += new System.EventHandler(this.toolStripMenuItemExtractBitmap1_Click);
            // 
            // contextMenuStripImage2
            // 
            this.contextMenuStripImage2.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripImage2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDelete2,
            this.toolStripSeparator5,
            this.toolStripMenuItemExtractBitmap2});
            this.contextMenuStripImage2.Name = "contextMenuStripImage";
            resources.ApplyResources(this.contextMenuStripImage2, "contextMenuStripImage2");
            this.contextMenuStripImage2.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripImage2_Opening);
            // 
            // toolStripMenuItemDelete2
            // 
            this.toolStripMenuItemDelete2.Image = global::FlamingoNXtNet.Properties.Resources.Delete24x24;
            this.toolStripMenuItemDelete2.Name = "toolStripMenuItemDelete2";
            resources.ApplyResources(this.toolStripMenuItemDelete2, "toolStripMenuItemDelete2");
            this.toolStripMenuItemDelete2.Click += new System.EventHandler(this.toolStripMenuItemDelete2_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripMenuItemExtractBitmap2
            // 
            this.toolStripMenuItemExtractBitmap2.Image = global::FlamingoNXtNet.Properties.Resources.FileExport;
            this.toolStripMenuItemExtractBitmap2.Name = "toolStripMenuItemExtractBitmap2";
            resources.ApplyResources(this.toolStripMenuItemExtractBitmap2, "toolStripMenuItemExtractBitmap2");
            this.toolStripMenuItemExtractBitmap2.Click += new System.EventHandler(this.toolStripMenuItemExtractBitmap2_Click);
            // 
            // contextMenuStripImage3
            // 
            this.contextMenuStripImage3.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripImage3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDelete3,
            this.toolStripSeparator6,
            this.toolStripMenuItemExtractBitmap3});
            this.contextMenuStripImage3.Name = "contextMenuStripImage";
            resources.ApplyResources(this.contextMenuStripImage3, "contextMenuStripImage3");
            this.contextMenuStripImage3.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripImage3_Opening);
            // 
            // toolStripMenuItemDelete3
            // 
            this.toolStripMenuItemDelete3.Image = global::FlamingoNXtNet.Properties.Resources.Delete24x24;
            this.toolStripMenuItemDelete3.Name = "toolStripMenuItemDelete3";
            resources.ApplyResources(this.toolStripMenuItemDelete3, "toolStripMenuItemDelete3");
            this.toolStripMenuItemDelete3.Click += new System.EventHandler(this.toolStripMenuItemDelete3_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // toolStripMenuItemExtractBitmap3
            // 
            this.toolStripMenuItemExtractBitmap3.Image = global::FlamingoNXtNet.Properties.Resources.FileExport;
            this.toolStripMenuItemExtractBitmap3.Name = "toolStripMenuItemExtractBitmap3";
            resources.ApplyResources(this.toolStripMenuItemExtractBitmap3, "toolStripMenuItemExtractBitmap3");
            this.toolStripMenuItemExtractBitmap3.Click += new System.EventHandler(this.toolStripMenuItemExtractBitmap3_Click);
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // contextMenuStripTree
            // 
            this.contextMenuStripTree.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemTreeAngularBlend,
            this.ToolStripMenuItemTreeBlend,
            this.ToolStripMenuItemTreeGranite,
            this.ToolStripMenuItemTreeMarble,
            this.ToolStripMenuItemTreeTile,
            this.ToolStripMenuItemTreeWood,
            this.toolStripSeparator1,
            this.ToolStripMenuItemTreeRemove});
            this.contextMenuStripTree.Name = "contextMenuStripTree";
            resources.ApplyResources(this.contextMenuStripTree, "contextMenuStripTree");
            // 
            // ToolStripMenuItemTreeAngularBlend
            // 
            this.ToolStripMenuItemTreeAngularBlend.Name = "ToolStripMenuItemTreeAngularBlend";
            resources.ApplyResources(this.ToolStripMenuItemTreeAngularBlend, "ToolStripMenuItemTreeAngularBlend");
            this.ToolStripMenuItemTreeAngularBlend.Click += new System.EventHandler(this.ToolStripMenuItemTreeAngularBlend_Click);
            // 
            // ToolStripMenuItemTreeBlend
            // 
            this.ToolStripMenuItemTreeBlend.Name = "ToolStripMenuItemTreeBlend";
            resources.ApplyResources(this.ToolStripMenuItemTreeBlend, "ToolStripMenuItemTreeBlend");
            this.ToolStripMenuItemTreeBlend.Click += new System.EventHandler(this.ToolStripMenuItemTreeBlend_Click);
            // 
            // ToolStripMenuItemTreeGranite
            // 
            this.ToolStripMenuItemTreeGranite.Name = "ToolStripMenuItemTreeGranite";
            resources.ApplyResources(this.ToolStripMenuItemTreeGranite, "ToolStripMenuItemTreeGranite");
            this.ToolStripMenuItemTreeGranite.Click += new System.EventHandler(this.ToolStripMenuItemTreeGranite_Click);
            // 
            // ToolStripMenuItemTreeMarble
            // 
            this.ToolStripMenuItemTreeMarble.Name = "ToolStripMenuItemTreeMarble";
            resources.ApplyResources(this.ToolStripMenuItemTreeMarble, "ToolStripMenuItemTreeMarble");
            this.ToolStripMenuItemTreeMarble.Click += new System.EventHandler(this.ToolStripMenuItemTreeMarble_Click);
            // 
            // ToolStripMenuItemTreeTile
            // 
            this.ToolStripMenuItemTreeTile.Name = "ToolStripMenuItemTreeTile";
            resources.ApplyResources(this.ToolStripMenuItemTreeTile, "ToolStripMenuItemTreeTile");
            this.ToolStripMenuItemTreeTile.Click += new System.EventHandler(this.ToolStripMenuItemTreeTile_Click);
            // 
            // ToolStripMenuItemTreeWood
            // 
            this.ToolStripMenuItemTreeWood.Name = "ToolStripMenuItemTreeWood";
            resources.ApplyResources(this.ToolStripMenuItemTreeWood, "ToolStripMenuItemTreeWood");
            this.ToolStripMenuItemTreeWood.Click += new System.EventHandler(this.ToolStripMenuItemTreeWood_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // ToolStripMenuItemTreeRemove
            // 
            this.ToolStripMenuItemTreeRemove.Name = "ToolStripMenuItemTreeRemove";
            resources.ApplyResources(this.ToolStripMenuItemTreeRemove, "ToolStripMenuItemTreeRemove");
            this.ToolStripMenuItemTreeRemove.Click += new System.EventHandler(this.ToolStripMenuItemTreeRemove_Click);
            // 
            // rmauiSeparatorLabel8
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel8, "rmauiSeparatorLabel8");
            this.rmauiSeparatorLabel8.AutoSizeMinimumWidth = true;
            this.rmauiSeparatorLabel8.Name = "rmauiSeparatorLabel8";
            this.rmauiSeparatorLabel8.RMAUI_UseSpecialColor = false;
            // 
            // trackBar1
            // 
            resources.ApplyResources(this.trackBar1, "trackBar1");
            this.trackBar1.BackColor = System.Drawing.SystemColors.Window;
            this.trackBar1.LargeChange = 10;
            this.trackBar1.Maximum = 100;
            this.trackBar1.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.TickFrequency = 10;
            this.trackBar1.Value = 100;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.DecimalPlaces = 3;
            this.numericUpDown1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // rmauiColorControl1
            // 
            resources.ApplyResources(this.rmauiColorControl1, "rmauiColorControl1");
            this.rmauiColorControl1.Name = "rmauiColorControl1";
            // 
            // rmauiSeparatorLabel11
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel11, "rmauiSeparatorLabel11");
            this.rmauiSeparatorLabel11.AutoSizeMinimumWidth = true;
            this.rmauiSeparatorLabel11.Name = "rmauiSeparatorLabel11";
            this.rmauiSeparatorLabel11.RMAUI_UseSpecialColor = false;
            // 
            // trackBar2
            // 
            resources.ApplyResources(this.trackBar2, "trackBar2");
            this.trackBar2.BackColor = System.Drawing.SystemColors.Window;
            this.trackBar2.LargeChange = 10;
            this.trackBar2.Maximum = 100;
            this.trackBar2.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.TickFrequency = 10;
            this.trackBar2.Value = 100;
            // 
            // trackBar3
            // 
            resources.ApplyResources(this.trackBar3, "trackBar3");
            this.trackBar3.BackColor = System.Drawing.SystemColors.Window;
            this.trackBar3.LargeChange = 10;
            this.trackBar3.Maximum = 100;
            this.trackBar3.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBar3.Name = "trackBar3";
            this.trackBar3.TickFrequency = 10;
            this.trackBar3.Value = 100;
            // 
            // checkBox2
            // 
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // numericUpDown2
            // 
            this.numericUpDown2.DecimalPlaces = 3;
            this.numericUpDown2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDown2, "numericUpDown2");
            this.numericUpDown2.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown2.Name = "numericUpDown2";
            // 
            // numericUpDown3
            // 
            this.numericUpDown3.DecimalPlaces = 3;
            this.numericUpDown3.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDown3, "numericUpDown3");
            this.numericUpDown3.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown3.Name = "numericUpDown3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // rmauiSeparatorLabel12
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel12, "rmauiSeparatorLabel12");
            this.rmauiSeparatorLabel12.AutoSizeMinimumWidth = true;
            this.rmauiSeparatorLabel12.Name = "rmauiSeparatorLabel12";
            this.rmauiSeparatorLabel12.RMAUI_UseSpecialColor = false;
            // 
            // comboBoxTemplate
            // 
            resources.ApplyResources(this.comboBoxTemplate, "comboBoxTemplate");
            this.comboBoxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTemplate.FormattingEnabled = true;
            this.comboBoxTemplate.Name = "comboBoxTemplate";
            this.comboBoxTemplate.Sorted = true;
            this.comboBoxTemplate.SelectedIndexChanged += new System.EventHandler(this.comboBoxTemplate_SelectedIndexChanged);
            // 
            // labelTemplate
            // 
            resources.ApplyResources(this.labelTemplate, "labelTemplate");
            this.labelTemplate.Name = "labelTemplate";
            // 
            // buttonSimple
            // 
            resources.ApplyResources(this.buttonSimple, "buttonSimple");
            this.buttonSimple.Name = "buttonSimple";
            this.buttonSimple.UseVisualStyleBackColor = true;
            this.buttonSimple.Click += new System.EventHandler(this.buttonSimple_Click);
            // 
            // timerOkayToClose
            // 
            this.timerOkayToClose.Tick += new System.EventHandler(this.timerOkayToClose_Tick);
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.buttonHelp, 5, 1);
            this.tableLayoutPanel3.Controls.Add(this.buttonCancel, 4, 1);
            this.tableLayoutPanel3.Controls.Add(this.buttonOK, 3, 1);
            this.tableLayoutPanel3.Controls.Add(this.buttonSimple, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.labelTemplate, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.comboBoxTemplate, 1, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tableLayoutPanel3);
            this.Controls.Add(this.rmauiSeparatorLabel8);
            this.Controls.Add(this.treeViewProcedures);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.controlPreviewImagePlaceHolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FlamingoNXtMaterialEditorAdvancedForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FlamingoNXtMaterialEditorAdvancedForm_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.tabPageMain.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSharpness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSharpness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFresnel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFresnel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarIntensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntensity)).EndInit();
            this.tabPageTransparency.ResumeLayout(false);
            this.tableLayoutPanelTransparency.ResumeLayout(false);
            this.tableLayoutPanelTransparency.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGlow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarShininess)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarScattering)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGlow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownShininess)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScattering)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSaturation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarDispersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAttenuation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRefraction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTranslucency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTranslucency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAttenuation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRefraction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDispersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSaturation)).EndInit();
            this.tabPageTextures.ResumeLayout(false);
            this.tableLayoutPanelTextures.ResumeLayout(false);
            this.tableLayoutPanelTextures.PerformLayout();
            this.tableLayoutPanelTexturesImages.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStrength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).EndInit();
            this.tabPageBlend.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBlend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlendHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlendWidth)).EndInit();
            this.tabPageGranite.ResumeLayout(false);
            this.tabPageGranite.PerformLayout();
            this.tabPageWood.ResumeLayout(false);
            this.tabPageWood.PerformLayout();
            this.tabPageAngularBlend.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAngularBlendStop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAngularBlendStart)).EndInit();
            this.tabPageTile.ResumeLayout(false);
            this.tabPageTile.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileHJoint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileVJoint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileOffset)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTileR)).EndInit();
            this.tabPageMarble.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleZScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarMarbleTurbulence)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarMarbleBlend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarMarbleWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleYScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleTurbulence)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleBlend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarbleScale)).EndInit();
            this.contextMenuStripImage.ResumeLayout(false);
            this.contextMenuStripImage1.ResumeLayout(false);
            this.contextMenuStripImage2.ResumeLayout(false);
            this.contextMenuStripImage3.ResumeLayout(false);
            this.contextMenuStripTree.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
    	}

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button controlPreviewImagePlaceHolder;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel6;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel1;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownSharpness;
        private System.Windows.Forms.TrackBar trackBarSharpness;
        private System.Windows.Forms.TrackBar trackBarFresnel;
        private MIROZO.WinForms.RMAUIColorControl colorControl;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownFresnel;
        private System.Windows.Forms.TrackBar trackBarIntensity;
        private System.Windows.Forms.Label labelHighlightColor;
        private System.Windows.Forms.ComboBox comboBoxHighlight;
        private System.Windows.Forms.Button buttonHighlightColor;
        private System.Windows.Forms.Label labelIntensity;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownIntensity;
        private System.Windows.Forms.Label labelFresnel;
        private System.Windows.Forms.Label labelSharpness;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.ComboBox comboBoxType;
        private System.Windows.Forms.TabPage tabPageTransparency;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTransparency;
        private System.Windows.Forms.Label labelTransparency;
        private System.Windows.Forms.TrackBar trackBarGlow;
        private System.Windows.Forms.TrackBar trackBarShininess;
        private System.Windows.Forms.TrackBar trackBarScattering;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownGlow;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownShininess;
        private System.Windows.Forms.Label labelGlow;
        private System.Windows.Forms.Label labelRefraction;
        private System.Windows.Forms.Label labelShininess;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownScattering;
        private System.Windows.Forms.Label labelTranslucency;
        private System.Windows.Forms.Label labelScattering;
        private System.Windows.Forms.Label labelAttenuation;
        private System.Windows.Forms.TrackBar trackBarSaturation;
        private System.Windows.Forms.Label labelDispersion;
        private System.Windows.Forms.TrackBar trackBarDispersion;
        private System.Windows.Forms.Label labelSaturation;
        private System.Windows.Forms.TrackBar trackBarAttenuation;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTransparency;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownRefraction;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTranslucency;
        private System.Windows.Forms.TrackBar trackBarTranslucency;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownAttenuation;
        private System.Windows.Forms.TrackBar trackBarRefraction;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownDispersion;
        private System.Windows.Forms.TrackBar trackBarTransparency;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownSaturation;
        private System.Windows.Forms.CheckBox checkBoxBlurryTrans;
        private System.Windows.Forms.Label labelSelfLuminenceDontLocalize;
        private System.Windows.Forms.TabPage tabPageTextures;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTextures;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTexturesImages;
        private System.Windows.Forms.Button buttonImage0;
        private System.Windows.Forms.Button buttonImage1;
        private System.Windows.Forms.Button buttonImage3;
        private System.Windows.Forms.Button buttonImage2;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabelActivepattern;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabelBumps;
        private System.Windows.Forms.TreeView treeViewBumpPatterns;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel4;
        private System.Windows.Forms.Label labelX;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel2;
        private System.Windows.Forms.Button buttonLockScale;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownZ;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel5;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownRotation;
        private System.Windows.Forms.Label labelY;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownStrength;
        private System.Windows.Forms.Label labelZ;
        private System.Windows.Forms.Label labelStrength;
        private System.Windows.Forms.Label labelRotation;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownX;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownY;
        private System.Windows.Forms.TabPage tabPageBlend;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TrackBar trackBarBlend;
        private System.Windows.Forms.Button buttonBlendBitmap;
        private System.Windows.Forms.CheckBox checkBoxBlendUseAlpha;
        private System.Windows.Forms.CheckBox checkBoxBlendReverse;
        private System.Windows.Forms.ComboBox comboBoxLinkStyle;
        private MIROZO.WinForms.RMAUISeparatorLabel separatorLabelBlendTiles;
        private System.Windows.Forms.Label labelBlend;
        private System.Windows.Forms.CheckBox checkBoxBlendMirror;
        private System.Windows.Forms.Label labelBlendWidth;
        private System.Windows.Forms.CheckBox checkBoxBlendUseImage;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBlendHeight;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBlend;
        private System.Windows.Forms.Label labelBlendHeight;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBlendWidth;
        private MIROZO.WinForms.LockCheckBox buttonBlendLock;
        private System.Windows.Forms.TabPage tabPageGranite;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage tabPageWood;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabPage tabPageAngularBlend;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label labelAngularBlendStart;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownAngularBlendStop;
        private System.Windows.Forms.Label labelAngularBlendStop;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownAngularBlendStart;
        private System.Windows.Forms.TabPage tabPageTile;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private MIROZO.WinForms.LockCheckBox buttonTileLockJoint;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileHJoint;
        private System.Windows.Forms.Label labelTileHJoint;
        private System.Windows.Forms.Label labelTileVJoint;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileVJoint;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileOffset;
        private System.Windows.Forms.Label labelTileOffset;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelTileWidth;
        private System.Windows.Forms.Label labelTileHeight;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileWidth;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileHeight;
        private MIROZO.WinForms.LockCheckBox buttonTileLockTile;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileZ;
        private System.Windows.Forms.Label label1TileZ;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileY;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileX;
        private System.Windows.Forms.Label label1TileY;
        private System.Windows.Forms.Label label1TileX;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileB;
        private System.Windows.Forms.Label label1TileB;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileG;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTileR;
        private System.Windows.Forms.Label labelTileG;
        private System.Windows.Forms.Label labelTileR;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel10;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel9;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel7;
        private System.Windows.Forms.TabPage tabPageMarble;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownMarbleZScale;
        private System.Windows.Forms.Label labelMarbleScale;
        private System.Windows.Forms.TrackBar trackBarMarbleTurbulence;
        private System.Windows.Forms.CheckBox checkBoxMarbleLockScale;
        private System.Windows.Forms.TrackBar trackBarMarbleBlend;
        private System.Windows.Forms.Label labelMarbleYScale;
        private System.Windows.Forms.TrackBar trackBarMarbleWidth;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownMarbleYScale;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownMarbleTurbulence;
        private System.Windows.Forms.Label labelMarbleWidth;
        private System.Windows.Forms.CheckBox checkBoxMarbleVeneer;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownMarbleBlend;
        private System.Windows.Forms.Label labelMarbleBlend;
        private System.Windows.Forms.Label labelMarbleTurbulence;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownMarbleWidth;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownMarbleScale;
        private System.Windows.Forms.Label labelMarbleZScale;
        private System.Windows.Forms.TreeView treeViewProcedures;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripImage;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExtractBitmap;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripImage1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDelete1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExtractBitmap1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripImage2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDelete2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExtractBitmap2;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripImage3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDelete3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExtractBitmap3;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripTree;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemTreeAngularBlend;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemTreeBlend;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemTreeGranite;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemTreeMarble;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemTreeTile;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemTreeWood;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemTreeRemove;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel8;
        private System.Windows.Forms.TrackBar trackBar1;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDown1;
        private System.Windows.Forms.CheckBox checkBox1;
        private MIROZO.WinForms.RMAUIColorControl rmauiColorControl1;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel11;
        private System.Windows.Forms.TrackBar trackBar2;
        private System.Windows.Forms.TrackBar trackBar3;
        private System.Windows.Forms.CheckBox checkBox2;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDown2;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDown3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label3;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel12;
        private System.Windows.Forms.ComboBox comboBoxTemplate;
        private System.Windows.Forms.Label labelTemplate;
        private System.Windows.Forms.Button buttonSimple;
        private System.Windows.Forms.Timer timerOkayToClose;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    }
}
