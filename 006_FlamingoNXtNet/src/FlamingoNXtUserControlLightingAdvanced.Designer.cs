using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    public class FlamingoNXtUserControlLightingAdvanced : UserControl
    {
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Rhino.UI.Help.HelpComponent m_HelpComponent;

        internal FlamingoNXtDockBarUserControlLighting m_LightingUserControl = null;
        private bool m_bSuspendControlNotify = false;

        private CFlamingoNXtArDoc m_EventsRegisteredWithDoc;

        private System.ComponentModel.IContainer components;

        public FlamingoNXtUserControlLightingAdvanced()
        {
            // Required for Windows.Forms designer support
            InitializeComponent();
            if (components == null) components = new System.ComponentModel.Container();
            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);

            m_SetUpComponent.AttachedToUserControl = this;

            // Must be done after InitializeComponent
            m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_LIGHTING_ADVANCED", true, components);

            EventWatchers.Document.EngineChanged += DocumentEngineChanged;
            CFlamingoNXtArDoc.SunOnChanged += SunOnChanged;
        }

        void SunOnChanged(object sender, EventArgs eventArgs)
        {
            var doc = sender as CFlamingoNXtArDoc;

            if (doc == null) { return; }

            var sunOn = doc.SunOn ? 1 : 0;

            if (SunLight.SelectedIndex != sunOn)
            {
                SunLight.SelectedIndex = sunOn;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public FlamingoNXtDockBarUserControlLighting LightingUserControl { get { return m_LightingUserControl; } }

        private void DocumentEngineChanged(object sender, EventWatchers.EventWatcherArgs<int> e)
        {
            var doc = sender as CFlamingoNXtArDoc;

            if (doc == null) { return; }

            // Disable indirect light and ambient controls when not using enhanced ray trace render engine

            var enableControls = e.CurrentValue == 0; // based on kFN2NDT_RenderEnhanced

            this.rmauiSeparatorLabelIndirect.Enabled  = enableControls;
            this.label20.Enabled                      = enableControls;
            this.Indirect.Enabled                     = enableControls;
            this.labelBounces.Enabled                 = enableControls;
            this.numericUpDownBounces.Enabled         = enableControls;
            this.labelColorBleed.Enabled              = enableControls;
            EnableColorBleedTrackBar(doc);
            this.label19.Enabled                      = enableControls;
            this.Ambient.Enabled                      = enableControls;
            this.labelX_DO_NOT_LOCALIZE.Enabled       = enableControls;
            this.numericUpDownAmbientMulti.Enabled    = enableControls;
            this.labelDisabledMessage.Visible         = !enableControls;

            this.checkBoxMonteCarlo.Enabled           = enableControls;
        }

        public void ResetControls(ref CFlamingoNXtArDoc doc)
        {
            m_EventsRegisteredWithDoc = doc;

            if (m_bSuspendControlNotify == false)
            {
                m_bSuspendControlNotify = true;

                if (doc != null)
                {
                    DocumentEngineChanged(doc, new EventWatchers.EventWatcherArgs<int>(doc.Engine, doc.Engine));

                    Util.InitNumericUpDownControl(this.numericUpDownBounces, 1, 4, doc.NumIndirectBounces);
                    Util.InitNumericUpDownControl(this.numericUpDownAmbientMulti, 0, Single.MaxValue, doc.AmbientMultiplier);

                    if (!doc.SkyOn) { this.SkyLight.SelectedIndex = 0; }
                    else { this.SkyLight.SelectedIndex = doc.SkyType; }

                    this.SunLight.SelectedIndex                   = doc.SunOn            ? 1 : 0;
                    this.ArtificialLights.SelectedIndex           = doc.LuminairesOn     ? 1 : 0;
                    this.Indirect.SelectedIndex                   = Math.Max(0, Math.Min(2, doc.IndirectLightingOn));
                    this.Studio.Checked                           = doc.SkyStudioOn;
                    this.Ambient.SelectedIndex                    = doc.AmbientType;
                    this.SkySettings.Enabled                      = (this.SkyLight.SelectedIndex       == 0) ? false : true;
                    this.SunSettings.Enabled                      = (this.SunLight.SelectedIndex       == 0) ? false : true;
                    this.LightsSettings.Enabled                   = (this.ArtificialLights.SelectedIndex == 0) ? false : true;

                    this.Studio.Enabled       = this.SkyLight.SelectedIndex != 0 || this.SunLight.SelectedIndex != 0;
                    this.StudioLabel.Enabled  = this.Studio.Enabled;

                    checkBoxMonteCarlo.Checked = doc.MonteCarloReflectionsOn;

                    Util.InitTrackBarControl(this.trackBarColorBleed, 0, 100, MIROZO.OpenNURBS.OnUtil.ON_Round(doc.ColorBleed * 100.0f));
                }

                m_bSuspendControlNotify = false;
            }
        }

        private void EnableColorBleedTrackBar(CFlamingoNXtArDoc doc)
        {
            bool enableTrackBar = doc != null && doc.EngineAsRenderEngine == CFlamingoNXtArDoc.RenderEngine.Path &&
                                    (doc.IndirectLightingOn > 0 || doc.LuminairesOn);

            this.labelColorBleed.Enabled = enableTrackBar;
            this.trackBarColorBleed.Enabled = enableTrackBar;
        }

        private CFlamingoNXtArDoc OkayToUpdateAdvancedControl()
        {
            CFlamingoNXtArDoc doc = null;

            if (m_bSuspendControlNotify == false)
            {
                doc = Util.ActiveDoc();

                if (doc != null)
                {
                    doc.Presets = (int)TallaVel.MArDoc.kPresets.kCustom;
                }
            }

            return doc;
        }

        private void PostValueChanged(ref CFlamingoNXtArDoc doc, bool bNotifyTabControl)
        {
            if (doc != null)
            {
                if (doc.RhinoDoc != null)
                {
                    doc.SetRhinoDocModifiedFlag(true);
                }
            }

            EnableColorBleedTrackBar(doc);

            if (bNotifyTabControl == true)
            {
                m_bSuspendControlNotify = true;
                LightingUserControl.LightingPageModified(ref doc, FlamingoNXtDockBarUserControlLighting.kLightTab.kAdvancedTab);
                m_bSuspendControlNotify = false;
            }
        }

        private void SkyLight_SelectedIndexChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControl();

            if (doc != null)
            {
                int type = SkyLight.SelectedIndex;

                if (type == 0)
                {
                    doc.SkyOn = false;
                }
                else
                {
                    doc.SkyOn = true;
                    doc.SkyType = type;
                }

                SkySettings.Enabled = (SkyLight.SelectedIndex == 0) ? false : true;
                PostValueChanged(ref doc, true);
            }
        }

        private void SunLight_SelectedIndexChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControl();

            if (doc != null)
            {
                doc.SunOn = (SunLight.SelectedIndex == 0) ? false : true;
                SunSettings.Enabled = (SunLight.SelectedIndex == 0) ? false : true;
                PostValueChanged(ref doc, true);
            }
        }

        private void ArtificialLights_SelectedIndexChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControl();

            if (doc != null)
            {
                doc.LuminairesOn = (ArtificialLights.SelectedIndex == 0) ? false : true;
                LightsSettings.Enabled = (ArtificialLights.SelectedIndex == 0) ? false : true;
                PostValueChanged(ref doc, true);
            }
        }

        private void Indirect_SelectedIndexChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControl();

            if (doc != null)
            {
                doc.IndirectLightingOn = Indirect.SelectedIndex;
                PostValueChanged(ref doc, true);
            }
        }

        private void Ambient_SelectedIndexChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControl();

            if (doc != null)
            {
                doc.AmbientType = Ambient.SelectedIndex;
                PostValueChanged(ref doc, true);
            }
        }

        private void Studio_CheckedChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControl();

            if (doc != null)
            {
                doc.SkyStudioOn = Studio.Checked;
                PostValueChanged(ref doc, true);
            }
        }

        private CFlamingoNXtArDoc OkayToUpdateAdvancedControlValue()
        {
            // NOTE: No validations required here (like there are for OkayToUpdateAdvancedControl)
            //       because the controls it affects are grayed out if they are not applicable.

            if (m_bSuspendControlNotify == false)
            {
                return Util.ActiveDoc();
            }
            else
            {
                return null;
            }
        }

        private void SkySettings_Click(Object sender, EventArgs e)
        {
            switch (SkyLight.SelectedIndex)
            {
            default:
                break;

            case 2:
            case 3:
            case 4:
                LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.kLightTab.kSkyTab);
                break;

            case 1:
                if (LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.kLightTab.kSkyTab) == false)
                {
                    LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.kLightTab.kSunTab);
                }
                break;
            }
        }

        private void SunSettings_Click(Object sender, EventArgs e)
        {
            if (SunLight.SelectedIndex != 0)
            {
                LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.kLightTab.kSunTab);
            }
        }

        private void LightsSettings_Click(Object sender, EventArgs e)
        {
            if (ArtificialLights.SelectedIndex != 0)
            {
                LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.kLightTab.kLightsTab);
            }
        }

        private void trackBarColorBleed_Scroll(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControlValue();

            if (doc != null)
            {
                doc.ColorBleed = this.trackBarColorBleed.Value / 100.0f;

                if (doc.RhinoDoc != null)
                {
                    doc.RhinoDoc.SetModifiedFlag(true);
                }
            }
        }

        private void checkBoxMonteCarlo_CheckStateChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControlValue();

            if (doc != null)
            {
                doc.MonteCarloReflectionsOn = this.checkBoxMonteCarlo.Checked;

                if (doc.RhinoDoc != null)
                {
                    doc.RhinoDoc.SetModifiedFlag(true);
                }
            }
        }

        private void numericUpDownBounces_ValueChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControlValue();

            if (doc != null)
            {
                doc.NumIndirectBounces = Decimal.ToInt32(this.numericUpDownBounces.Value);

                if (doc.RhinoDoc != null)
                {
                    doc.RhinoDoc.SetModifiedFlag(true);
                }
            }
        }

        private void numericUpDownAmbientMulti_ValueChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OkayToUpdateAdvancedControlValue();

            if (doc != null)
            {
                doc.AmbientMultiplier = Decimal.ToSingle(this.numericUpDownAmbientMulti.Value);

                if (doc.RhinoDoc != null)
                {
                    doc.RhinoDoc.SetModifiedFlag(true);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingAdvanced));
            this.LightsSettings = new System.Windows.Forms.Button();
            this.SunSettings = new System.Windows.Forms.Button();
            this.SkySettings = new System.Windows.Forms.Button();
            this.Ambient = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.Studio = new System.Windows.Forms.CheckBox();
            this.Indirect = new System.Windows.Forms.ComboBox();
            this.ArtificialLights = new System.Windows.Forms.ComboBox();
            this.SunLight = new System.Windows.Forms.ComboBox();
            this.label20 = new System.Windows.Forms.Label();
            this.StudioLabel = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.SkyLight = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labelColorBleed = new System.Windows.Forms.Label();
            this.trackBarColorBleed = new System.Windows.Forms.TrackBar();
            this.checkBoxMonteCarlo = new System.Windows.Forms.CheckBox();
            this.labelX_DO_NOT_LOCALIZE = new System.Windows.Forms.Label();
            this.numericUpDownAmbientMulti = new MIROZO.WinForms.RMAUINumericUpDown();
            this.rmauiSeparatorLabelIndirect = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.labelBounces = new System.Windows.Forms.Label();
            this.numericUpDownBounces = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelDisabledMessage = new System.Windows.Forms.Label();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarColorBleed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientMulti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBounces)).BeginInit();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // LightsSettings
            // 
            resources.ApplyResources(this.LightsSettings, "LightsSettings");
            this.LightsSettings.Name = "LightsSettings";
            this.LightsSettings.UseVisualStyleBackColor = true;
            this.LightsSettings.Click += new System.EventHandler(this.LightsSettings_Click);
            // 
            // SunSettings
            // 
            resources.ApplyResources(this.SunSettings, "SunSettings");
            this.SunSettings.Name = "SunSettings";
            this.SunSettings.UseVisualStyleBackColor = true;
            this.SunSettings.Click += new System.EventHandler(this.SunSettings_Click);
            // 
            // SkySettings
            // 
            resources.ApplyResources(this.SkySettings, "SkySettings");
            this.SkySettings.Name = "SkySettings";
            this.SkySettings.UseVisualStyleBackColor = true;
            this.SkySettings.Click += new System.EventHandler(this.SkySettings_Click);
            // 
            // Ambient
            // 
            resources.ApplyResources(this.Ambient, "Ambient");
            this.Ambient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Ambient.FormattingEnabled = true;
            this.Ambient.Items.AddRange(new object[] {
            resources.GetString("Ambient.Items"),
            resources.GetString("Ambient.Items1"),
            resources.GetString("Ambient.Items2"),
            resources.GetString("Ambient.Items3")});
            this.Ambient.Name = "Ambient";
            this.Ambient.SelectedIndexChanged += new System.EventHandler(this.Ambient_SelectedIndexChanged);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // Studio
            // 
            resources.ApplyResources(this.Studio, "Studio");
            this.Studio.Name = "Studio";
            this.Studio.UseVisualStyleBackColor = true;
            this.Studio.CheckedChanged += new System.EventHandler(this.Studio_CheckedChanged);
            // 
            // Indirect
            // 
            resources.ApplyResources(this.Indirect, "Indirect");
            this.tableLayoutPanelMain.SetColumnSpan(this.Indirect, 3);
            this.Indirect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Indirect.FormattingEnabled = true;
            this.Indirect.Items.AddRange(new object[] {
            resources.GetString("Indirect.Items"),
            resources.GetString("Indirect.Items1"),
            resources.GetString("Indirect.Items2")});
            this.Indirect.Name = "Indirect";
            this.Indirect.SelectedIndexChanged += new System.EventHandler(this.Indirect_SelectedIndexChanged);
            // 
            // ArtificialLights
            // 
            resources.ApplyResources(this.ArtificialLights, "ArtificialLights");
            this.tableLayoutPanelMain.SetColumnSpan(this.ArtificialLights, 2);
            this.ArtificialLights.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ArtificialLights.FormattingEnabled = true;
            this.ArtificialLights.Items.AddRange(new object[] {
            resources.GetString("ArtificialLights.Items"),
            resources.GetString("ArtificialLights.Items1")});
            this.ArtificialLights.Name = "ArtificialLights";
            this.ArtificialLights.SelectedIndexChanged += new System.EventHandler(this.ArtificialLights_SelectedIndexChanged);
            // 
            // SunLight
            // 
            resources.ApplyResources(this.SunLight, "SunLight");
            this.tableLayoutPanelMain.SetColumnSpan(this.SunLight, 2);
            this.SunLight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SunLight.FormattingEnabled = true;
            this.SunLight.Items.AddRange(new object[] {
            resources.GetString("SunLight.Items"),
            resources.GetString("SunLight.Items1")});
            this.SunLight.Name = "SunLight";
            this.SunLight.SelectedIndexChanged += new System.EventHandler(this.SunLight_SelectedIndexChanged);
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // StudioLabel
            // 
            resources.ApplyResources(this.StudioLabel, "StudioLabel");
            this.StudioLabel.Name = "StudioLabel";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // SkyLight
            // 
            resources.ApplyResources(this.SkyLight, "SkyLight");
            this.tableLayoutPanelMain.SetColumnSpan(this.SkyLight, 2);
            this.SkyLight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SkyLight.FormattingEnabled = true;
            this.SkyLight.Items.AddRange(new object[] {
            resources.GetString("SkyLight.Items"),
            resources.GetString("SkyLight.Items1"),
            resources.GetString("SkyLight.Items2"),
            resources.GetString("SkyLight.Items3"),
            resources.GetString("SkyLight.Items4")});
            this.SkyLight.Name = "SkyLight";
            this.SkyLight.SelectedIndexChanged += new System.EventHandler(this.SkyLight_SelectedIndexChanged);
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            // 
            // labelColorBleed
            // 
            resources.ApplyResources(this.labelColorBleed, "labelColorBleed");
            this.labelColorBleed.Name = "labelColorBleed";
            // 
            // trackBarColorBleed
            // 
            resources.ApplyResources(this.trackBarColorBleed, "trackBarColorBleed");
            this.trackBarColorBleed.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanelMain.SetColumnSpan(this.trackBarColorBleed, 3);
            this.trackBarColorBleed.LargeChange = 10;
            this.trackBarColorBleed.Maximum = 100;
            this.trackBarColorBleed.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarColorBleed.Name = "trackBarColorBleed";
            this.trackBarColorBleed.TickFrequency = 10;
            this.trackBarColorBleed.Value = 100;
            this.trackBarColorBleed.Scroll += new System.EventHandler(this.trackBarColorBleed_Scroll);
            // 
            // checkBoxMonteCarlo
            // 
            resources.ApplyResources(this.checkBoxMonteCarlo, "checkBoxMonteCarlo");
            this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxMonteCarlo, 4);
            this.checkBoxMonteCarlo.Name = "checkBoxMonteCarlo";
            this.checkBoxMonteCarlo.UseVisualStyleBackColor = true;
            this.checkBoxMonteCarlo.CheckStateChanged += new System.EventHandler(this.checkBoxMonteCarlo_CheckStateChanged);
            // 
            // labelX_DO_NOT_LOCALIZE
            // 
            resources.ApplyResources(this.labelX_DO_NOT_LOCALIZE, "labelX_DO_NOT_LOCALIZE");
            this.labelX_DO_NOT_LOCALIZE.Name = "labelX_DO_NOT_LOCALIZE";
            // 
            // numericUpDownAmbientMulti
            // 
            resources.ApplyResources(this.numericUpDownAmbientMulti, "numericUpDownAmbientMulti");
            this.numericUpDownAmbientMulti.Name = "numericUpDownAmbientMulti";
            this.numericUpDownAmbientMulti.ValueChanged += new System.EventHandler(this.numericUpDownAmbientMulti_ValueChanged);
            // 
            // rmauiSeparatorLabelIndirect
            // 
            resources.ApplyResources(this.rmauiSeparatorLabelIndirect, "rmauiSeparatorLabelIndirect");
            this.rmauiSeparatorLabelIndirect.AutoSizeMinimumWidth = true;
            this.tableLayoutPanelMain.SetColumnSpan(this.rmauiSeparatorLabelIndirect, 4);
            this.rmauiSeparatorLabelIndirect.Name = "rmauiSeparatorLabelIndirect";
            this.rmauiSeparatorLabelIndirect.RMAUI_UseSpecialColor = false;
            // 
            // labelBounces
            // 
            resources.ApplyResources(this.labelBounces, "labelBounces");
            this.labelBounces.Name = "labelBounces";
            // 
            // numericUpDownBounces
            // 
            resources.ApplyResources(this.numericUpDownBounces, "numericUpDownBounces");
            this.tableLayoutPanelMain.SetColumnSpan(this.numericUpDownBounces, 3);
            this.numericUpDownBounces.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numericUpDownBounces.Name = "numericUpDownBounces";
            this.numericUpDownBounces.ValueChanged += new System.EventHandler(this.numericUpDownBounces_ValueChanged);
            // 
            // labelDisabledMessage
            // 
            resources.ApplyResources(this.labelDisabledMessage, "labelDisabledMessage");
            this.labelDisabledMessage.AutoEllipsis = true;
            this.tableLayoutPanelMain.SetColumnSpan(this.labelDisabledMessage, 4);
            this.labelDisabledMessage.Name = "labelDisabledMessage";
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.labelDisabledMessage, 0, 10);
            this.tableLayoutPanelMain.Controls.Add(this.checkBoxMonteCarlo, 0, 9);
            this.tableLayoutPanelMain.Controls.Add(this.numericUpDownAmbientMulti, 3, 8);
            this.tableLayoutPanelMain.Controls.Add(this.numericUpDownBounces, 1, 6);
            this.tableLayoutPanelMain.Controls.Add(this.labelX_DO_NOT_LOCALIZE, 2, 8);
            this.tableLayoutPanelMain.Controls.Add(this.label22, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.labelBounces, 0, 6);
            this.tableLayoutPanelMain.Controls.Add(this.Ambient, 1, 8);
            this.tableLayoutPanelMain.Controls.Add(this.trackBarColorBleed, 1, 7);
            this.tableLayoutPanelMain.Controls.Add(this.label19, 0, 8);
            this.tableLayoutPanelMain.Controls.Add(this.labelColorBleed, 0, 7);
            this.tableLayoutPanelMain.Controls.Add(this.SunLight, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.rmauiSeparatorLabelIndirect, 0, 4);
            this.tableLayoutPanelMain.Controls.Add(this.SunSettings, 3, 0);
            this.tableLayoutPanelMain.Controls.Add(this.label23, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.SkyLight, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.SkySettings, 3, 1);
            this.tableLayoutPanelMain.Controls.Add(this.StudioLabel, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.Studio, 1, 2);
            this.tableLayoutPanelMain.Controls.Add(this.Indirect, 1, 5);
            this.tableLayoutPanelMain.Controls.Add(this.LightsSettings, 3, 3);
            this.tableLayoutPanelMain.Controls.Add(this.label20, 0, 5);
            this.tableLayoutPanelMain.Controls.Add(this.label21, 0, 3);
            this.tableLayoutPanelMain.Controls.Add(this.ArtificialLights, 1, 3);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // FlamingoNXtUserControlLightingAdvanced
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.MinimumSize = new System.Drawing.Size(280, 325);
            this.Name = "FlamingoNXtUserControlLightingAdvanced";
            ((System.ComponentModel.ISupportInitialize)(this.trackBarColorBleed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientMulti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBounces)).EndInit();
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
        }

        private Button LightsSettings;
        private Button SunSettings;
        private Button SkySettings;
        private ComboBox Ambient;
        private Label label19;
        private CheckBox Studio;
        private ComboBox Indirect;
        private ComboBox ArtificialLights;
        private ComboBox SunLight;
        private Label label20;
        private Label StudioLabel;
        private Label label21;
        private ComboBox SkyLight;
        private Label label22;
        private Label label23;
        private System.Windows.Forms.ToolTip toolTip1;
        private Label labelColorBleed;
        private TrackBar trackBarColorBleed;
        private CheckBox checkBoxMonteCarlo;
        private Label labelX_DO_NOT_LOCALIZE;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownAmbientMulti;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabelIndirect;
        private Label labelBounces;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBounces;
        private Label labelDisabledMessage;
        private TableLayoutPanel tableLayoutPanelMain;
    }
}
