using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Rhino.UI.Help;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.WinForms;
using Rhino.UI;

using FlamingoNXtNetInteropServices;
using FlamingoNXtNet.EventWatchers;

namespace FlamingoNXtNet
{
    partial class FlamingoNXtDockBarUserControlRendering
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FlamingoNXtDockBarUserControlRendering ) );
            this.LabelRenderingResolution = new RMAUISeparatorLabel();
            this.radioButtonPixels = new System.Windows.Forms.RadioButton();
            this.radioButtonInches = new System.Windows.Forms.RadioButton();
            this.radioButtonMillimeters = new System.Windows.Forms.RadioButton();
            this.labelWidth = new System.Windows.Forms.Label();
            this.labelHeight = new System.Windows.Forms.Label();
            this.labelResolution = new System.Windows.Forms.Label();
            this.labelPixelsPerInch = new System.Windows.Forms.Label();
            this.numericUpDownWidth = new RMAUINumericUpDown();
            this.numericUpDownHeight = new RMAUINumericUpDown();
            this.numericUpDownPixelsPerInch = new RMAUINumericUpDown();
            this.comboBoxResolution = new System.Windows.Forms.ComboBox();
            this.radioButtonTotalPixels = new System.Windows.Forms.RadioButton();
            this.radioButtonImageSize = new System.Windows.Forms.RadioButton();
            this.numericUpDownTotalPixels = new RMAUINumericUpDown();
            this.checkBoxLockAspect = new LockCheckBox();
            this.radioButtonVPRes = new System.Windows.Forms.RadioButton();
            this.comboBoxView = new System.Windows.Forms.ComboBox();
            this.labelViewportToRender = new RMAUISeparatorLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
            this.labelDepthOfField = new RMAUISeparatorLabel();
            this.checkBoxDepthOfField = new System.Windows.Forms.CheckBox();
            this.trackBarDepthOfField = new System.Windows.Forms.TrackBar();
            this.labelFocalDistance = new System.Windows.Forms.Label();
            this.numericUpDownFocalDistance = new RMAUINumericUpDown();
            this.labelStrength = new System.Windows.Forms.Label();
            this.buttonPickFocalDistance = new System.Windows.Forms.Button();
            this.buttonAdvancedOptions = new System.Windows.Forms.Button();
            this.separatorRenderEngine = new RMAUISeparatorLabel();
            this.radioButtonRenderEngineDefault = new System.Windows.Forms.RadioButton();
            this.radioButtonRenderEnginePath = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelSize = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.radioButtonHybrid = new System.Windows.Forms.RadioButton();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownWidth ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownHeight ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownPixelsPerInch ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownTotalPixels ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.trackBarDepthOfField ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownFocalDistance ) ).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanelSize.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // LabelRenderingResolution
            // 
            resources.ApplyResources( this.LabelRenderingResolution, "LabelRenderingResolution" );
            this.LabelRenderingResolution.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel1.SetColumnSpan( this.LabelRenderingResolution, 7 );
            this.LabelRenderingResolution.Name = "LabelRenderingResolution";
            this.LabelRenderingResolution.RMAUI_UseSpecialColor = false;
            // 
            // radioButtonPixels
            // 
            resources.ApplyResources( this.radioButtonPixels, "radioButtonPixels" );
            this.radioButtonPixels.Name = "radioButtonPixels";
            this.radioButtonPixels.UseVisualStyleBackColor = true;
            this.radioButtonPixels.CheckedChanged += new System.EventHandler( this.radioButtonPixels_CheckedChanged );
            // 
            // radioButtonInches
            // 
            resources.ApplyResources( this.radioButtonInches, "radioButtonInches" );
            this.radioButtonInches.Name = "radioButtonInches";
            this.radioButtonInches.UseVisualStyleBackColor = true;
            this.radioButtonInches.CheckedChanged += new System.EventHandler( this.radioButtonInches_CheckedChanged );
            // 
            // radioButtonMillimeters
            // 
            resources.ApplyResources( this.radioButtonMillimeters, "radioButtonMillimeters" );
            this.radioButtonMillimeters.Name = "radioButtonMillimeters";
            this.radioButtonMillimeters.UseVisualStyleBackColor = true;
            this.radioButtonMillimeters.CheckedChanged += new System.EventHandler( this.radioButtonMillimeters_CheckedChanged );
            // 
            // labelWidth
            // 
            resources.ApplyResources( this.labelWidth, "labelWidth" );
            this.labelWidth.Name = "labelWidth";
            // 
            // labelHeight
            // 
            resources.ApplyResources( this.labelHeight, "labelHeight" );
            this.labelHeight.Name = "labelHeight";
            // 
            // labelResolution
            // 
            resources.ApplyResources( this.labelResolution, "labelResolution" );
            this.labelResolution.Name = "labelResolution";
            // 
            // labelPixelsPerInch
            // 
            resources.ApplyResources( this.labelPixelsPerInch, "labelPixelsPerInch" );
            this.tableLayoutPanel1.SetColumnSpan( this.labelPixelsPerInch, 2 );
            this.labelPixelsPerInch.Name = "labelPixelsPerInch";
            // 
            // numericUpDownWidth
            // 
            resources.ApplyResources( this.numericUpDownWidth, "numericUpDownWidth" );
            this.tableLayoutPanel1.SetColumnSpan( this.numericUpDownWidth, 2 );
            this.numericUpDownWidth.Maximum = new decimal( new int[] {
            -1530494977,
            232830,
            0,
            0} );
            this.numericUpDownWidth.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            196608} );
            this.numericUpDownWidth.Name = "numericUpDownWidth";
            this.numericUpDownWidth.Value = new decimal( new int[] {
            100,
            0,
            0,
            0} );
            this.numericUpDownWidth.ValueChanged += new System.EventHandler( this.numericUpDownWidth_ValueChanged );
            // 
            // numericUpDownHeight
            // 
            resources.ApplyResources( this.numericUpDownHeight, "numericUpDownHeight" );
            this.tableLayoutPanel1.SetColumnSpan( this.numericUpDownHeight, 2 );
            this.numericUpDownHeight.Maximum = new decimal( new int[] {
            -1530494977,
            232830,
            0,
            0} );
            this.numericUpDownHeight.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            196608} );
            this.numericUpDownHeight.Name = "numericUpDownHeight";
            this.numericUpDownHeight.Value = new decimal( new int[] {
            100,
            0,
            0,
            0} );
            this.numericUpDownHeight.ValueChanged += new System.EventHandler( this.numericUpDownHeight_ValueChanged );
            // 
            // numericUpDownPixelsPerInch
            // 
            resources.ApplyResources( this.numericUpDownPixelsPerInch, "numericUpDownPixelsPerInch" );
            this.tableLayoutPanel1.SetColumnSpan( this.numericUpDownPixelsPerInch, 2 );
            this.numericUpDownPixelsPerInch.Maximum = new decimal( new int[] {
            -1530494977,
            232830,
            0,
            0} );
            this.numericUpDownPixelsPerInch.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.numericUpDownPixelsPerInch.Name = "numericUpDownPixelsPerInch";
            this.numericUpDownPixelsPerInch.Value = new decimal( new int[] {
            100,
            0,
            0,
            0} );
            this.numericUpDownPixelsPerInch.ValueChanged += new System.EventHandler( this.numericUpDownPixelsPerInch_ValueChanged );
            // 
            // comboBoxResolution
            // 
            resources.ApplyResources( this.comboBoxResolution, "comboBoxResolution" );
            this.tableLayoutPanel1.SetColumnSpan( this.comboBoxResolution, 3 );
            this.comboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxResolution.FormattingEnabled = true;
            this.comboBoxResolution.Name = "comboBoxResolution";
            this.comboBoxResolution.SelectedIndexChanged += new System.EventHandler( this.comboBoxResolution_SelectedIndexChanged );
            // 
            // radioButtonTotalPixels
            // 
            resources.ApplyResources( this.radioButtonTotalPixels, "radioButtonTotalPixels" );
            this.tableLayoutPanel1.SetColumnSpan( this.radioButtonTotalPixels, 3 );
            this.radioButtonTotalPixels.Name = "radioButtonTotalPixels";
            this.radioButtonTotalPixels.UseVisualStyleBackColor = true;
            this.radioButtonTotalPixels.CheckedChanged += new System.EventHandler( this.radioButtonTotalPixels_CheckedChanged );
            // 
            // radioButtonImageSize
            // 
            resources.ApplyResources( this.radioButtonImageSize, "radioButtonImageSize" );
            this.tableLayoutPanel1.SetColumnSpan( this.radioButtonImageSize, 6 );
            this.radioButtonImageSize.Name = "radioButtonImageSize";
            this.radioButtonImageSize.UseVisualStyleBackColor = true;
            this.radioButtonImageSize.CheckedChanged += new System.EventHandler( this.radioButtonImageSize_CheckedChanged );
            // 
            // numericUpDownTotalPixels
            // 
            resources.ApplyResources( this.numericUpDownTotalPixels, "numericUpDownTotalPixels" );
            this.tableLayoutPanel1.SetColumnSpan( this.numericUpDownTotalPixels, 2 );
            this.numericUpDownTotalPixels.Increment = new decimal( new int[] {
            100,
            0,
            0,
            0} );
            this.numericUpDownTotalPixels.Maximum = new decimal( new int[] {
            -1530494977,
            232830,
            0,
            0} );
            this.numericUpDownTotalPixels.Minimum = new decimal( new int[] {
            100,
            0,
            0,
            0} );
            this.numericUpDownTotalPixels.Name = "numericUpDownTotalPixels";
            this.numericUpDownTotalPixels.Value = new decimal( new int[] {
            100,
            0,
            0,
            0} );
            this.numericUpDownTotalPixels.ValueChanged += new System.EventHandler( this.numericUpDownTotalPixels_ValueChanged );
            // 
            // checkBoxLockAspect
            // 
            resources.ApplyResources( this.checkBoxLockAspect, "checkBoxLockAspect" );
            this.checkBoxLockAspect.Checked = true;
            this.checkBoxLockAspect.Name = "checkBoxLockAspect";
            this.tableLayoutPanel1.SetRowSpan( this.checkBoxLockAspect, 2 );
            this.toolTip1.SetToolTip( this.checkBoxLockAspect, resources.GetString( "checkBoxLockAspect.ToolTip" ) );
            this.checkBoxLockAspect.UseVisualStyleBackColor = true;
            this.checkBoxLockAspect.CheckedChanged += new System.EventHandler( this.checkBoxLockAspect_CheckedChanged );
            // 
            // radioButtonVPRes
            // 
            resources.ApplyResources( this.radioButtonVPRes, "radioButtonVPRes" );
            this.tableLayoutPanel1.SetColumnSpan( this.radioButtonVPRes, 6 );
            this.radioButtonVPRes.Name = "radioButtonVPRes";
            this.radioButtonVPRes.TabStop = true;
            this.radioButtonVPRes.UseVisualStyleBackColor = true;
            this.radioButtonVPRes.CheckedChanged += new System.EventHandler( this.radioButtonTotalPixels_CheckedChanged );
            // 
            // comboBoxView
            // 
            resources.ApplyResources( this.comboBoxView, "comboBoxView" );
            this.tableLayoutPanel1.SetColumnSpan( this.comboBoxView, 6 );
            this.comboBoxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxView.FormattingEnabled = true;
            this.comboBoxView.Name = "comboBoxView";
            this.comboBoxView.SelectedIndexChanged += new System.EventHandler( this.comboBoxView_SelectedIndexChanged );
            // 
            // labelViewportToRender
            // 
            resources.ApplyResources( this.labelViewportToRender, "labelViewportToRender" );
            this.labelViewportToRender.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel1.SetColumnSpan( this.labelViewportToRender, 7 );
            this.labelViewportToRender.Name = "labelViewportToRender";
            this.labelViewportToRender.RMAUI_UseSpecialColor = false;
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            // 
            // labelDepthOfField
            // 
            resources.ApplyResources( this.labelDepthOfField, "labelDepthOfField" );
            this.labelDepthOfField.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel1.SetColumnSpan( this.labelDepthOfField, 7 );
            this.labelDepthOfField.Name = "labelDepthOfField";
            this.labelDepthOfField.RMAUI_UseSpecialColor = false;
            // 
            // checkBoxDepthOfField
            // 
            resources.ApplyResources( this.checkBoxDepthOfField, "checkBoxDepthOfField" );
            this.tableLayoutPanel1.SetColumnSpan( this.checkBoxDepthOfField, 6 );
            this.checkBoxDepthOfField.Name = "checkBoxDepthOfField";
            this.checkBoxDepthOfField.UseVisualStyleBackColor = true;
            this.checkBoxDepthOfField.CheckedChanged += new System.EventHandler( this.checkBoxDepthOfField_CheckedChanged );
            // 
            // trackBarDepthOfField
            // 
            resources.ApplyResources( this.trackBarDepthOfField, "trackBarDepthOfField" );
            this.trackBarDepthOfField.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.SetColumnSpan( this.trackBarDepthOfField, 6 );
            this.trackBarDepthOfField.LargeChange = 50;
            this.trackBarDepthOfField.Maximum = 1000;
            this.trackBarDepthOfField.Name = "trackBarDepthOfField";
            this.trackBarDepthOfField.SmallChange = 10;
            this.trackBarDepthOfField.TickFrequency = 100;
            this.trackBarDepthOfField.Value = 100;
            this.trackBarDepthOfField.Scroll += new System.EventHandler( this.trackBarDepthOfField_Scroll );
            // 
            // labelFocalDistance
            // 
            resources.ApplyResources( this.labelFocalDistance, "labelFocalDistance" );
            this.tableLayoutPanel1.SetColumnSpan( this.labelFocalDistance, 3 );
            this.labelFocalDistance.Name = "labelFocalDistance";
            // 
            // numericUpDownFocalDistance
            // 
            resources.ApplyResources( this.numericUpDownFocalDistance, "numericUpDownFocalDistance" );
            this.tableLayoutPanel1.SetColumnSpan( this.numericUpDownFocalDistance, 3 );
            this.numericUpDownFocalDistance.Maximum = new decimal( new int[] {
            -1530494977,
            232830,
            0,
            0} );
            this.numericUpDownFocalDistance.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            196608} );
            this.numericUpDownFocalDistance.Name = "numericUpDownFocalDistance";
            this.numericUpDownFocalDistance.Value = new decimal( new int[] {
            100,
            0,
            0,
            0} );
            this.numericUpDownFocalDistance.KeyDown += new System.Windows.Forms.KeyEventHandler( this.numericUpDownFocalDistance_KeyDown );
            this.numericUpDownFocalDistance.Leave += new System.EventHandler( this.numericUpDownFocalDistance_Leave );
            // 
            // labelStrength
            // 
            resources.ApplyResources( this.labelStrength, "labelStrength" );
            this.tableLayoutPanel1.SetColumnSpan( this.labelStrength, 6 );
            this.labelStrength.Name = "labelStrength";
            // 
            // buttonPickFocalDistance
            // 
            resources.ApplyResources( this.buttonPickFocalDistance, "buttonPickFocalDistance" );
            this.tableLayoutPanel1.SetColumnSpan( this.buttonPickFocalDistance, 3 );
            this.buttonPickFocalDistance.Name = "buttonPickFocalDistance";
            this.buttonPickFocalDistance.UseVisualStyleBackColor = true;
            this.buttonPickFocalDistance.Click += new System.EventHandler( this.buttonPickFocalDistance_Click );
            // 
            // buttonAdvancedOptions
            // 
            resources.ApplyResources( this.buttonAdvancedOptions, "buttonAdvancedOptions" );
            this.tableLayoutPanel1.SetColumnSpan( this.buttonAdvancedOptions, 7 );
            this.buttonAdvancedOptions.Name = "buttonAdvancedOptions";
            this.buttonAdvancedOptions.UseVisualStyleBackColor = true;
            this.buttonAdvancedOptions.Click += new System.EventHandler( this.buttonAdvancedOptions_Click );
            // 
            // separatorRenderEngine
            // 
            resources.ApplyResources( this.separatorRenderEngine, "separatorRenderEngine" );
            this.separatorRenderEngine.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel1.SetColumnSpan( this.separatorRenderEngine, 7 );
            this.separatorRenderEngine.Name = "separatorRenderEngine";
            this.separatorRenderEngine.RMAUI_UseSpecialColor = false;
            // 
            // radioButtonRenderEngineDefault
            // 
            resources.ApplyResources( this.radioButtonRenderEngineDefault, "radioButtonRenderEngineDefault" );
            this.radioButtonRenderEngineDefault.Name = "radioButtonRenderEngineDefault";
            this.radioButtonRenderEngineDefault.TabStop = true;
            this.radioButtonRenderEngineDefault.UseVisualStyleBackColor = true;
            this.radioButtonRenderEngineDefault.CheckedChanged += new System.EventHandler( this.radioButtonRenderEngine_CheckedChanged );
            // 
            // radioButtonRenderEnginePath
            // 
            resources.ApplyResources( this.radioButtonRenderEnginePath, "radioButtonRenderEnginePath" );
            this.tableLayoutPanel3.SetColumnSpan( this.radioButtonRenderEnginePath, 4 );
            this.radioButtonRenderEnginePath.Name = "radioButtonRenderEnginePath";
            this.radioButtonRenderEnginePath.TabStop = true;
            this.radioButtonRenderEnginePath.UseVisualStyleBackColor = true;
            this.radioButtonRenderEnginePath.CheckedChanged += new System.EventHandler( this.radioButtonRenderEnginePath_CheckedChanged );
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources( this.tableLayoutPanel1, "tableLayoutPanel1" );
            this.tableLayoutPanel1.Controls.Add( this.checkBoxLockAspect, 6, 8 );
            this.tableLayoutPanel1.Controls.Add( this.labelPixelsPerInch, 3, 11 );
            this.tableLayoutPanel1.Controls.Add( this.buttonAdvancedOptions, 0, 20 );
            this.tableLayoutPanel1.Controls.Add( this.separatorRenderEngine, 0, 18 );
            this.tableLayoutPanel1.Controls.Add( this.labelViewportToRender, 0, 0 );
            this.tableLayoutPanel1.Controls.Add( this.numericUpDownPixelsPerInch, 5, 11 );
            this.tableLayoutPanel1.Controls.Add( this.buttonPickFocalDistance, 4, 17 );
            this.tableLayoutPanel1.Controls.Add( this.comboBoxView, 1, 1 );
            this.tableLayoutPanel1.Controls.Add( this.numericUpDownFocalDistance, 4, 16 );
            this.tableLayoutPanel1.Controls.Add( this.labelStrength, 1, 14 );
            this.tableLayoutPanel1.Controls.Add( this.labelFocalDistance, 1, 16 );
            this.tableLayoutPanel1.Controls.Add( this.LabelRenderingResolution, 0, 2 );
            this.tableLayoutPanel1.Controls.Add( this.trackBarDepthOfField, 1, 15 );
            this.tableLayoutPanel1.Controls.Add( this.radioButtonVPRes, 1, 4 );
            this.tableLayoutPanel1.Controls.Add( this.labelResolution, 3, 10 );
            this.tableLayoutPanel1.Controls.Add( this.checkBoxDepthOfField, 1, 13 );
            this.tableLayoutPanel1.Controls.Add( this.radioButtonTotalPixels, 1, 3 );
            this.tableLayoutPanel1.Controls.Add( this.labelDepthOfField, 0, 12 );
            this.tableLayoutPanel1.Controls.Add( this.radioButtonImageSize, 1, 5 );
            this.tableLayoutPanel1.Controls.Add( this.labelHeight, 3, 9 );
            this.tableLayoutPanel1.Controls.Add( this.labelWidth, 3, 8 );
            this.tableLayoutPanel1.Controls.Add( this.tableLayoutPanelSize, 2, 7 );
            this.tableLayoutPanel1.Controls.Add( this.numericUpDownWidth, 4, 8 );
            this.tableLayoutPanel1.Controls.Add( this.numericUpDownHeight, 4, 9 );
            this.tableLayoutPanel1.Controls.Add( this.comboBoxResolution, 4, 10 );
            this.tableLayoutPanel1.Controls.Add( this.numericUpDownTotalPixels, 4, 3 );
            this.tableLayoutPanel1.Controls.Add( this.tableLayoutPanel3, 1, 19 );
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanelSize
            // 
            resources.ApplyResources( this.tableLayoutPanelSize, "tableLayoutPanelSize" );
            this.tableLayoutPanel1.SetColumnSpan( this.tableLayoutPanelSize, 5 );
            this.tableLayoutPanelSize.Controls.Add( this.radioButtonPixels, 0, 0 );
            this.tableLayoutPanelSize.Controls.Add( this.radioButtonInches, 0, 1 );
            this.tableLayoutPanelSize.Controls.Add( this.radioButtonMillimeters, 0, 2 );
            this.tableLayoutPanelSize.Name = "tableLayoutPanelSize";
            this.tableLayoutPanelSize.EnabledChanged += new System.EventHandler( this.tableLayoutPanelSize_EnabledChanged );
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources( this.tableLayoutPanel3, "tableLayoutPanel3" );
            this.tableLayoutPanel1.SetColumnSpan( this.tableLayoutPanel3, 6 );
            this.tableLayoutPanel3.Controls.Add( this.radioButtonHybrid, 0, 2 );
            this.tableLayoutPanel3.Controls.Add( this.radioButtonRenderEnginePath, 0, 1 );
            this.tableLayoutPanel3.Controls.Add( this.radioButtonRenderEngineDefault, 0, 0 );
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // radioButtonHybrid
            // 
            resources.ApplyResources( this.radioButtonHybrid, "radioButtonHybrid" );
            this.tableLayoutPanel3.SetColumnSpan( this.radioButtonHybrid, 4 );
            this.radioButtonHybrid.Name = "radioButtonHybrid";
            this.radioButtonHybrid.TabStop = true;
            this.radioButtonHybrid.UseVisualStyleBackColor = true;
            this.radioButtonHybrid.CheckedChanged += new System.EventHandler( this.radioButtonHybrid_CheckedChanged );
            // 
            // FlamingoNXtDockBarUserControlRendering
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add( this.tableLayoutPanel1 );
            this.Name = "FlamingoNXtDockBarUserControlRendering";
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownWidth ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownHeight ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownPixelsPerInch ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownTotalPixels ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.trackBarDepthOfField ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.numericUpDownFocalDistance ) ).EndInit();
            this.tableLayoutPanel1.ResumeLayout( false );
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanelSize.ResumeLayout( false );
            this.tableLayoutPanelSize.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout( false );
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private RMAUISeparatorLabel LabelRenderingResolution;
        private RadioButton radioButtonPixels;
        private RadioButton radioButtonInches;
        private RadioButton radioButtonMillimeters;
        private Label labelWidth;
        private Label labelHeight;
        private Label labelResolution;
        private Label labelPixelsPerInch;
        private RMAUINumericUpDown numericUpDownWidth;
        private RMAUINumericUpDown numericUpDownHeight;
        private RMAUINumericUpDown numericUpDownPixelsPerInch;
        private ComboBox comboBoxResolution;
        private RadioButton radioButtonTotalPixels;
        private RadioButton radioButtonImageSize;
        private RMAUINumericUpDown numericUpDownTotalPixels;
        private ComboBox comboBoxView;
        private RMAUISeparatorLabel labelViewportToRender;

        private ToolTip toolTip1;
        private RMAUISeparatorLabel labelDepthOfField;
        private CheckBox checkBoxDepthOfField;
        private TrackBar trackBarDepthOfField;
        private Label labelFocalDistance;
        private RMAUINumericUpDown numericUpDownFocalDistance;
        private Label labelStrength;
        private Button buttonPickFocalDistance;
        private Button buttonAdvancedOptions;
        private RadioButton radioButtonVPRes;
        private RMAUISeparatorLabel separatorRenderEngine;
        private RadioButton radioButtonRenderEngineDefault;
        private RadioButton radioButtonRenderEnginePath;
        private LockCheckBox checkBoxLockAspect;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanelSize;
        private TableLayoutPanel tableLayoutPanel3;
        private RadioButton radioButtonHybrid;
    }
}
