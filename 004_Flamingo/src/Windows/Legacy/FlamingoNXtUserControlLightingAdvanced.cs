/*
 * Shows and edits the active Flamingo document's advanced lighting settings: sun, sky, studio,
 * artificial lights, indirect mode and bounces, and ambient type and multiplier. ResetControls
 * copies document values into the controls. The change handlers copy control values back into the
 * document and mark the Rhino document modified. Combo and checkbox changes also notify the owning
 * lighting tab control. The m_suspend_control_notify flag makes handlers ignore changes the panel
 * causes itself, and the Settings buttons switch the owning tab control to the matching tab.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Rhino;

using Flamingo.DocObjects;
using Flamingo.Geometry;

namespace Flamingo.Windows.Legacy
{
  class FlamingoNXtUserControlLightingAdvanced : UserControl
  {
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private readonly FlamingoNXtSetupFormOrUserControlComponent m_set_up_component;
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
    private ToolTip toolTip1;
    private Label labelX_DO_NOT_LOCALIZE;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownAmbientMulti;
    private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabelIndirect;
    private Label labelDisabledMessage;
    private TableLayoutPanel tableLayoutPanelMain;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBounces;
    private Label labelBounces;
    /// <summary>
    /// While true, every change handler returns before touching the document. ResetControls sets it
    /// while it fills the controls, and PostValueChanged sets it while the tab control is notified.
    /// </summary>
    private bool m_suspend_control_notify;
    private IContainer components;

    public FlamingoNXtUserControlLightingAdvanced()
    {
      this.InitializeComponent();
      // The setup component registers with this container, so it must exist before the component
      // is created.
      if (null == this.components)
      {
          this.components = new System.ComponentModel.Container();
      }
      m_set_up_component = new FlamingoNXtSetupFormOrUserControlComponent(this.components) { AttachedToUserControl = this };

      // Both events are reached through type names, not an instance, so the handlers get changes
      // for any document and must filter by document themselves.
      FlamingoDoc.RenderEngineChanged += DocumentEngineChanged;
      Sun.PropertyChanged += SunOnChanged;
    }

    void SunOnChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      FlamingoDoc doc = e.Doc;
      // Temporary documents, and documents other than the active one it shows, never drive this
      // panel.
      if (null == doc || doc.IsTempDoc || doc != ActiveDoc)
      {
        return;
      }
      // Index 1 means the sun is on and 0 means off. The equality check avoids setting
      // SelectedIndex to its current value, which would raise SunLight_SelectedIndexChanged again.
      int sun_index = doc.Sun.Enabled ? 1 : 0;
      if (null != SunLight && SunLight.SelectedIndex != sun_index)
      {
        SunLight.SelectedIndex = sun_index;
      }
    }

    /// <summary>Gets or sets the lighting user control (tab control that holds this user control).</summary>
    /// <value>The lighting user control.</value>
    internal FlamingoNXtDockBarUserControlLighting LightingUserControl { get; set; }

    /// <summary>
    /// Controls in the indirect and ambient rows are enabled only when the new engine equals
    /// RenderEngine.Default; otherwise the disabled message is shown. It does not check the active
    /// document, and ResetControls calls it with the old and new engine both set to the current
    /// one.
    /// </summary>
    void DocumentEngineChanged(object sender, FlamingoDoc.RenderEngineChangingEventArgs e)
    {
      if (null == e.Doc)
      {
        return;
      }
      bool flag = (int) RenderEngine.Default == e.NewValue;
      rmauiSeparatorLabelIndirect.Enabled = flag;
      label20.Enabled = flag;
      Indirect.Enabled = flag;
      labelBounces.Enabled = flag;
      numericUpDownBounces.Enabled = flag;
      label19.Enabled = flag;
      Ambient.Enabled = flag;
      labelX_DO_NOT_LOCALIZE.Enabled = flag;
      numericUpDownAmbientMulti.Enabled = flag;
      labelDisabledMessage.Visible = false == flag;
    }

    /// <summary>
    /// A nested call returns at once. With a null document the flag is set and cleared and no
    /// control changes. The handlers fired by each SelectedIndex or Checked assignment return early
    /// because the flag is set.
    /// </summary>
    public void ResetControls(FlamingoDoc doc)
    {
      if (m_suspend_control_notify)
        return;

      m_suspend_control_notify = true;
      if (null != doc)
      {
        FlamingoDoc.RenderEngineChangingEventArgs args = new FlamingoDoc.RenderEngineChangingEventArgs(doc, doc.RenderEngine, doc.RenderEngine);
        DocumentEngineChanged(doc, args);
        Util.InitNumericUpDownControl(numericUpDownBounces, 1, 4, doc.Properties.NumberOfIndirectBounces);
        Util.InitNumericUpDownControl(numericUpDownAmbientMulti, 0, float.MaxValue, doc.Properties.AmbientMultiplier);
        // sky
        {
          // When the sky is off, item 0 is chosen; otherwise SkyType is used directly as the
          // index, so the SkyType values must match combo items 1 to 4.
          if (false == doc.Properties.Sky.On)
          {
            SkyLight.SelectedIndex = 0;
          }
          else
          {
            SkyLight.SelectedIndex = (int)doc.Properties.Sky.SkyType;
          }
        }
        SunLight.SelectedIndex = doc.Sun.Enabled ? 1 : 0;
        ArtificialLights.SelectedIndex = doc.Properties.Luminaires ? 1 : 0;
        // Indirect has three items, so the mode is clamped to 0..2; for example mode 5 gives 2 and
        // -1 gives 0.
        Indirect.SelectedIndex = Math.Max(0, Math.Min(2, (int)doc.Properties.IndirectLightingMode));
        Studio.Checked = doc.Properties.Sky.Studio;
        Ambient.SelectedIndex = (int)doc.Properties.AmbientLightType;
        SkySettings.Enabled = (SkyLight.SelectedIndex != 0);
        SunSettings.Enabled = (SunLight.SelectedIndex != 0);
        LightsSettings.Enabled = (ArtificialLights.SelectedIndex != 0);
        // Studio is usable when either the sky or the sun is on, for example sky 0 with sun 1.
        Studio.Enabled = (SkyLight.SelectedIndex != 0 || SunLight.SelectedIndex != 0);
        StudioLabel.Enabled = Studio.Enabled;
      }
      m_suspend_control_notify = false;
    }

    private FlamingoDoc ActiveDoc
    {
      get
      {
        RhinoDoc doc = RhinoDoc.ActiveDoc;
        return null != doc ? FlamingoDoc.FromRhinoDoc(doc) : null;
      }
    }

    private void SetRhinoDocModifiedFlag(FlamingoDoc doc)
    {
      if (null != doc)
      {
        SetRhinoDocModifiedFlag(doc.RhinoDoc);
      }
    }

    private void SetRhinoDocModifiedFlag(RhinoDoc doc)
    {
      if (null == doc)
      {
        return;
      }
      doc.Modified = true;
    }

    /// <summary>
    /// Returns null while suspended or when there is no active document. Otherwise it switches the
    /// document to AdvancedMask presets before the caller writes its value, so any combo or
    /// checkbox edit here makes the document use advanced lighting.
    /// </summary>
    private FlamingoDoc OkayToUpdateAdvancedControl()
    {
      if (m_suspend_control_notify)
        return null;

      FlamingoDoc doc = ActiveDoc;
      if (null != doc)
      {
          doc.Properties.LightingPresets = FlamingoLightingPresets.AdvancedMask;
      }
            return doc;
    }

    /// <summary>
    /// LightingUserControl must already be assigned when bNotifyTabControl is true. The flag is
    /// raised during LightingPageModified so that any calls back into this panel are ignored.
    /// </summary>
    private void PostValueChanged(FlamingoDoc doc, bool bNotifyTabControl)
    {
      SetRhinoDocModifiedFlag(doc);
      if (bNotifyTabControl)
      {
        m_suspend_control_notify = true;
        LightingUserControl.LightingPageModified(doc, FlamingoNXtDockBarUserControlLighting.LightTab.AdvancedTab);
        m_suspend_control_notify = false;
      }
    }

    private void SkyLight_SelectedIndexChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToUpdateAdvancedControl();
      if (null == doc)
        return;

      int index = SkyLight.SelectedIndex;
      if (0 == index)
      {
        doc.Properties.Sky.On = false;
      }
      else
      {
        doc.Properties.Sky.On = true;
        // Items 1 to 4 are cast straight to FlamingoSkyType. Item 0 only turns the sky off and
        // leaves the stored SkyType unchanged.
        doc.Properties.Sky.SkyType = (FlamingoSkyType)index;
      }
      SkySettings.Enabled = (SkyLight.SelectedIndex != 0);
      PostValueChanged(doc, true);
    }

    private void SunLight_SelectedIndexChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToUpdateAdvancedControl();
      if (null == doc)
      {
        return;
      }
      doc.Sun.Enabled = (SunLight.SelectedIndex != 0);
      SunSettings.Enabled = (SunLight.SelectedIndex != 0);
      PostValueChanged(doc, true);
    }

    private void ArtificialLights_SelectedIndexChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToUpdateAdvancedControl();
      if (null == doc)
        return;

      doc.Properties.Luminaires = (ArtificialLights.SelectedIndex != 0);
      LightsSettings.Enabled = (ArtificialLights.SelectedIndex != 0);
      PostValueChanged(doc, true);
    }

    private void Indirect_SelectedIndexChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToUpdateAdvancedControl();
      if (null == doc)
      {
        return;
      }
      // Indirect lighting
      doc.Properties.IndirectLightingMode = (FlamingoIndirectLightingMode) Indirect.SelectedIndex;
      PostValueChanged(doc, true);
    }

    private void Ambient_SelectedIndexChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToUpdateAdvancedControl();
      if (null != doc)
      {
        // Ambient light
        doc.Properties.AmbientLightType = (FlamingoAmbientLightType) Ambient.SelectedIndex;
        PostValueChanged(doc, true);
      }
    }

    private void Studio_CheckedChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToUpdateAdvancedControl();
      if (null != doc)
      {
        // Studio
        doc.Properties.Sky.Studio = Studio.Checked;
        PostValueChanged(doc, true);
      }
    }

    /// <summary>
    /// Unlike OkayToUpdateAdvancedControl, this leaves LightingPresets unchanged; the numeric
    /// handlers use it.
    /// </summary>
    private FlamingoDoc OkayToUpdateAdvancedControlValue()
    {
      if (m_suspend_control_notify)
      return null;

      return ActiveDoc;
    }

    private void SkySettings_Click(object sender, EventArgs e)
    {
      // Item 1 tries the sky tab and falls back to the sun tab when SetActiveLightTab returns
      // false. Items 2 to 4 go to the sky tab, and item 0 does nothing.
      switch (SkyLight.SelectedIndex)
      {
      case 1:
        // Try to open Sky tab first.  If fails, try Sun tab.
        if (false == LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.LightTab.SkyTab))
        {
          LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.LightTab.SunTab);
        }
        break;

      case 2:
      case 3:
      case 4:
        LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.LightTab.SkyTab);
        break;
      }
    }

    private void SunSettings_Click(object sender, EventArgs e)
    {
      if (SunLight.SelectedIndex == 0)
      {
        return;
      }

      LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.LightTab.SunTab);
    }

    private void LightsSettings_Click(object sender, EventArgs e)
    {
      if (ArtificialLights.SelectedIndex == 0)
      {
        return;
      }
      LightingUserControl.SetActiveLightTab(FlamingoNXtDockBarUserControlLighting.LightTab.LightsTab);
    }

    /// <summary>
    /// Numeric edits only mark the document modified. They neither change presets nor notify the
    /// tab control.
    /// </summary>
    private void numericUpDownAmbientMulti_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToUpdateAdvancedControlValue();
      if (null == doc)
      {
        return;
      }
      doc.Properties.AmbientMultiplier = decimal.ToSingle(numericUpDownAmbientMulti.Value);
      SetRhinoDocModifiedFlag(doc);
    }

    private void numericUpDownBounces_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToUpdateAdvancedControlValue();
      if (null == doc)
      {
        return;
      }
        
      // ResetControls limits this control to 1..4, so the stored count stays in that range.
      doc.Properties.NumberOfIndirectBounces = decimal.ToInt32(numericUpDownBounces.Value);
      SetRhinoDocModifiedFlag(doc); 
    }

    /// <summary>
    /// Disposing the container also disposes the tooltip and the setup component created in the
    /// constructor.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

  /// <summary>
  /// The combo item counts fixed here set the index ranges the handlers rely on: SkyLight has 5
  /// items, Ambient 4, Indirect 3, and SunLight and ArtificialLights 2 each. The item texts come
  /// from resources.
  /// </summary>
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
      this.labelX_DO_NOT_LOCALIZE = new System.Windows.Forms.Label();
      this.numericUpDownAmbientMulti = new MIROZO.WinForms.RMAUINumericUpDown();
      this.rmauiSeparatorLabelIndirect = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.labelDisabledMessage = new System.Windows.Forms.Label();
      this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
      this.numericUpDownBounces = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelBounces = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientMulti)).BeginInit();
      this.tableLayoutPanelMain.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBounces)).BeginInit();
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
      this.tableLayoutPanelMain.Controls.Add(this.labelBounces, 0, 6);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownBounces, 1, 6);
      this.tableLayoutPanelMain.Controls.Add(this.labelDisabledMessage, 0, 10);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownAmbientMulti, 3, 8);
      this.tableLayoutPanelMain.Controls.Add(this.labelX_DO_NOT_LOCALIZE, 2, 8);
      this.tableLayoutPanelMain.Controls.Add(this.label22, 0, 0);
      this.tableLayoutPanelMain.Controls.Add(this.Ambient, 1, 8);
      this.tableLayoutPanelMain.Controls.Add(this.label19, 0, 8);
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
      // labelBounces
      // 
      resources.ApplyResources(this.labelBounces, "labelBounces");
      this.labelBounces.Name = "labelBounces";
      // 
      // FlamingoNXtUserControlLightingAdvanced
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanelMain);
      this.MinimumSize = new System.Drawing.Size(280, 325);
      this.Name = "FlamingoNXtUserControlLightingAdvanced";
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientMulti)).EndInit();
      this.tableLayoutPanelMain.ResumeLayout(false);
      this.tableLayoutPanelMain.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBounces)).EndInit();
      this.ResumeLayout(false);
  }
  }
}
