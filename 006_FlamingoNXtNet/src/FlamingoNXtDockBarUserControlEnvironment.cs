/*
 * A dock-bar panel that edits the active document's ground plane settings (enabled, alpha,
 * elevation, material) and hosts a lighting background sub-control with an Advanced button. The
 * constructor builds the controls and sets up scrolling. Loading outside design mode copies the
 * document's values into the controls once, then subscribes to application-load, new-document and
 * end-of-open events, each of which reloads the controls from a document. m_bEnableOnChanged is
 * shared by every handler: it is cleared while values are pushed in from a document, so those
 * updates are not written back. SetupAutoScroll re-measures the content whenever this control or
 * its table panel is resized.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  public class FlamingoNXtDockBarUserControlEnvironment : UserControl
  {
    /// <summary>
    /// Captured right after InitializeComponent, so it holds the size set there;
    /// CalculateLayoutPanelSize never reports a width below it.
    /// </summary>
    public readonly Size OriginalSize;

    #region SetUp Component stuff

    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.Browsable(false)]
    private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    private Rhino.UI.Help.HelpComponent m_HelpComponent;

    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.Browsable(false)]
    private FlamingoNXtDockBarUserControl m_DockBarUserControl;

    /// <summary>
    /// Re-entrancy guard: SetupAutoScroll changes AutoScroll settings, which can resize controls
    /// and raise SizeChanged, calling back in; while false those nested calls do nothing.
    /// </summary>
    private bool m_SetupAutoScroll = true;

    /// <summary>
    /// False until InitializeOutsideDesigner finishes, and cleared while document values are
    /// loaded; the change handlers write to the document only while it is true.
    /// </summary>
    protected bool m_bEnableOnChanged;

    public FlamingoNXtDockBarUserControlEnvironment()
    {
      this.InitializeComponent();
      this.OriginalSize = this.Size;
      // Ensures a container exists so the setup and help components registered below are disposed
      // with it in Dispose.
      if (null == this.components)
      {
        this.components = new System.ComponentModel.Container();
      }
      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(this.components);
      m_SetUpComponent.AttachedToUserControl = this;

      m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_CONTROL_PANEL_ENVIRONMENT", true, this.components);

      // This control starts without scrolling, while the table panel scrolls with its designed
      // size as minimum; SetupAutoScroll later moves scrolling to this control once it has a
      // parent.
      this.MinimumSize = Size.Empty;
      this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.AutoScroll = false;
      this.AutoScrollMinSize = Size.Empty;

      this.tableLayoutPanel1.AutoScroll = true;
      this.tableLayoutPanel1.AutoScrollMinSize = this.tableLayoutPanel1.Size;
      this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

      this.tableLayoutPanel1.SizeChanged += new System.EventHandler(this.tableLayoutPanel1_SizeChanged);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      this.SetupAutoScroll();
    }

    protected void tableLayoutPanel1_SizeChanged(object sender, EventArgs e)
    {
      this.SetupAutoScroll();
    }

    /// <summary>
    /// Does nothing until parented, because the measurement maps coordinates through the parent
    /// chain. Turns scrolling off on all nested controls, measures the content, and enables
    /// scrolling here only if the content exceeds the client area. Example: client 200x300 and
    /// content 250x280, the width exceeds, so AutoScroll is on with minimum 250x280. With content
    /// 180x280, AutoScroll stays off.
    /// </summary>
    public void SetupAutoScroll()
    {
      if (m_SetupAutoScroll)
      {
        if (this.Parent != null)
        {
          m_SetupAutoScroll = false;

          // Leaves at most this control with scrollbars, so nested panels do not scroll inside it.
          this.tableLayoutPanel1.AutoScroll = false;
          this.UserControlLightingBackground.AutoScroll = false;
          this.AutoScroll = false;

          if (this.UserControlLightingBackground.CurrentUserControl != null)
          {
            this.UserControlLightingBackground.CurrentUserControl.AutoScroll = false;
          }

          Size s = CalculateLayoutPanelSize();
          // A zero or empty size, as returned when there is no parent, never turns scrolling on.
          if (s.Width > 0 && s.Height > 0)
          {
            if (s.Width > this.ClientRectangle.Width || s.Height > this.ClientRectangle.Height)
            {
              this.AutoScroll = true;
              this.AutoScrollMinSize = s;
            }
          }

          m_SetupAutoScroll = true;
        }
      }
    }

    /// <summary>
    /// Maps the background control's and Advanced button's bounds from table coordinates, via
    /// screen, into this control's client coordinates. The width is the background's right edge
    /// plus its right margin and padding, floored at OriginalSize.Width: with right edge 230,
    /// margin 3 and padding 0 it is 233, unless the original width is larger. The height is the
    /// button's bottom plus its bottom margin and padding, plus the table's bottom margin and
    /// padding.
    /// </summary>
    private Size CalculateLayoutPanelSize()
    {
      if (this.Parent == null)
      {
        return Size.Empty;
      }

      Rectangle r1 = this.RectangleToClient(tableLayoutPanel1.RectangleToScreen(UserControlLightingBackground.Bounds));
      Rectangle r2 = this.RectangleToClient(tableLayoutPanel1.RectangleToScreen(buttonAdvanced.Bounds));

      return new Size(
        Math.Max(this.OriginalSize.Width, r1.Right + UserControlLightingBackground.Margin.Right + UserControlLightingBackground.Padding.Right),
        r2.Bottom + buttonAdvanced.Margin.Bottom + buttonAdvanced.Padding.Bottom + tableLayoutPanel1.Margin.Bottom + tableLayoutPanel1.Padding.Bottom
        );
    }

    public Button AdvancedButton
    {
      get
      {
        return this.buttonAdvanced;
      }
    }

    public TableLayoutPanel MainLayoutPanel
    {
      get
      {
        return this.tableLayoutPanel1;
      }
    }
    
    #endregion

    #region OnLoad stuff

    /// <summary>
    /// One-shot flag, so document loading and event subscription happen at most once per instance.
    /// </summary>
    private bool m_bInitializeOutsideDesigner = true;

    protected override void OnLoad(EventArgs e)
    {
      if (this.Parent != null)
      {
        // Copies the parent's background colour before initialization runs.
        this.BackColor = this.Parent.BackColor;
      }

      if (!this.DesignMode)
      {
        this.InitializeOutsideDesigner();
      }

      base.OnLoad(e);
    }

    /// <summary>
    /// Loads values first, then subscribes, and enables the change handlers last, so the initial
    /// load never writes back to the document.
    /// </summary>
    private void InitializeOutsideDesigner()
    {
      if (!this.DesignMode)
      {
        if (m_bInitializeOutsideDesigner)
        {
          m_bInitializeOutsideDesigner = false;

          this.SetControlValuesToDoc(Util.ActiveDoc());

          FlamingoNXtNet.EventWatchers.Application.OnLoad += new System.EventHandler(this.Lighting_OnLoadFlamingo);
          FlamingoNXtNet.EventWatchers.Document.NewDocument += new System.EventHandler(this.Document_NewDocument);
          DockBarUserControl.m_OnEndOpenDocument += new FlamingoNXtDockBarUserControl.OnEndOpenDocumentDelegate(DockBarUserControl_OnEndOpenDocument);

          this.m_bEnableOnChanged = true;
        }
      }
    }

    /// <summary>
    /// Resolves the opened host document to its plugin document, then reloads the controls as for a
    /// new document. The merge and reference flags are not used.
    /// </summary>
    private void DockBarUserControl_OnEndOpenDocument(ref MRhinoDoc doc, ref string filename, bool bMerge, bool bReference)
    {
      CFlamingoNXtArDoc tmp = Util.ActiveDoc(ref doc);

      if (null != tmp)
      {
        this.Document_NewDocument(tmp, EventArgs.Empty);
      }
    }
    
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    private FlamingoNXtDockBarUserControl DockBarUserControl
    {
      get
      {
        // Walks up the parent chain until an ancestor of that type is found and caches it. While
        // none is found, each get searches again.
        for (Control control = this.Parent; m_DockBarUserControl == null && control != null; control = control.Parent)
        {
          m_DockBarUserControl = control as FlamingoNXtDockBarUserControl;
        }
        return m_DockBarUserControl;
      }
    }
   
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    private void SetControlValuesToDoc(CFlamingoNXtArDoc doc)
    {
      // Saves and restores the previous flag rather than setting it true, so a call nested inside
      // Document_NewDocument keeps that caller's state. A null document leaves the controls
      // unchanged.
      if (null != doc)
      {
        bool bTmp = this.m_bEnableOnChanged;
        this.m_bEnableOnChanged = false;

        this.checkBoxGroundPlaneEnaled.Checked = doc.GroundPlaneEnabled;
        this.checkBoxGroundPlaneAlpha.Checked = doc.GroundPlaneAlpha;

        // Shows elevation scaled by GetRhinoDocScale(false). The ValueChanged handler converts
        // back using GetRhinoDocScale(true). The range is reset here with Util's float limits.
        Util.InitNumericUpDownControl(this.numericUpDownGroundPlaneElevation, Util.MinFloat, Util.MaxFloat, doc.GroundPlaneElevation * doc.GetRhinoDocScale(false));

        // Looks up the material by its guid; an unknown guid shows an empty name.
        CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.Material(doc.GroundPlaneMaterialGuid);
        if (null == mat)
        {
          this.textBoxGroundPlaneMaterial.Text = "";
        }
        else
        {
          this.textBoxGroundPlaneMaterial.Text = mat.Name;
        }

        // Uses the active document, not the doc parameter, for the background section.
        this.UserControlLightingBackground.InitializeLightingBackground(Util.ActiveDoc(), this.Which);

        this.m_bEnableOnChanged = bTmp;
      }
    }

    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    private int Which
    {
      get
      {
        // Fixed selector passed to InitializeLightingBackground for this panel's background
        // section.
        return 0;
      }
    }

    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    private void Lighting_OnLoadFlamingo(object sender, System.EventArgs e)
    {
      Document_NewDocument(Util.ActiveDoc(), e);
    }

    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    private void Document_NewDocument(object sender, System.EventArgs e)
    {
      // Sender is expected to be the plugin document. Any other sender becomes null through as, so
      // the background gets null and SetControlValuesToDoc skips the rest.
      bool bTmp = this.m_bEnableOnChanged;
      this.m_bEnableOnChanged = false;

      this.UserControlLightingBackground.InitializeLightingBackground(sender as CFlamingoNXtArDoc, this.Which);
      this.SetControlValuesToDoc(sender as CFlamingoNXtArDoc);

      this.m_bEnableOnChanged = bTmp;
    }

    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    private void LightingBackgroundControl_UpdateLightingBackgroundControls(object sender, System.EventArgs e)
    {
      // Reloads the background section from the active document using the sending control's own
      // Which selector; other senders are ignored.
      FlamingoNXtUserControlLightingBackground control = sender as FlamingoNXtUserControlLightingBackground;
      if (control != null)
      {
        UserControlLightingBackground.InitializeLightingBackground(Util.ActiveDoc(), control.Which);
      }
    }

    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.Browsable(false)]
    private void LightingBackgroundControl_LightingBackgroundSettingsModified(object sender, System.EventArgs e)
    {
      FlamingoNXtUserControlLightingBackground control = sender as FlamingoNXtUserControlLightingBackground;
      if (control != null)
      {
        UserControlLightingBackground.InitializeLightingBackground(Util.ActiveDoc(), control.Which);
      }
    }
    #endregion

    # region Indivdual Control Event Handlers

    private void checkBoxGroundPlaneEnaled_CheckedChanged(object sender, EventArgs e)
    {
      // Writes only when handlers are enabled, a document is active and the value differs, so
      // unchanged clicks do not mark the document modified.
      if (this.m_bEnableOnChanged)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          if (doc.GroundPlaneEnabled != this.checkBoxGroundPlaneEnaled.Checked)
          {
            doc.GroundPlaneEnabled = this.checkBoxGroundPlaneEnaled.Checked;

            MRhinoDoc rhino_doc = doc.RhinoDoc;
            if (null != rhino_doc)
            {
              rhino_doc.SetModifiedFlag(true);
            }
          }
        }
      }
    }

    private void checkBoxGroundPlaneAlpha_CheckedChanged(object sender, EventArgs e)
    {
      if (this.m_bEnableOnChanged)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          if (doc.GroundPlaneAlpha != this.checkBoxGroundPlaneAlpha.Checked)
          {
            doc.GroundPlaneAlpha = this.checkBoxGroundPlaneAlpha.Checked;

            MRhinoDoc rhino_doc = doc.RhinoDoc;
            if (null != rhino_doc)
            {
              rhino_doc.SetModifiedFlag(true);
            }
          }
        }
      }
    }

    private void numericUpDownGroundPlaneElevation_ValueChanged(object sender, EventArgs e)
    {
      if (this.m_bEnableOnChanged)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          // Converts the shown value back to document units; an exact float comparison decides
          // whether anything changed.
          float new_elevation = (float)(Decimal.ToSingle(this.numericUpDownGroundPlaneElevation.Value) * doc.GetRhinoDocScale(true));
          if (new_elevation != doc.GroundPlaneElevation)
          {
            doc.GroundPlaneElevation = new_elevation;

            MRhinoDoc rhino_doc = doc.RhinoDoc;
            if (null != rhino_doc)
            {
              rhino_doc.SetModifiedFlag(true);
            }
          }
        }
      }
    }

    /// <summary>
    /// The browser opens preselected on the current material. Only OK with a non-empty guid changes
    /// it; cancelling leaves the document and text box untouched.
    /// </summary>
    private void buttonGroundPlaneMaterial_Click(object sender, EventArgs e)
    {
      if (this.m_bEnableOnChanged)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (doc != null)
        {
          FlamingoNXtMaterialBrowserForm material_browser = new FlamingoNXtMaterialBrowserForm();
          material_browser.SelectedMaterial = doc.GroundPlaneMaterialGuid;
          material_browser.ShowDialog(this);
          if (DialogResult.OK == material_browser.DialogResult)
          {
            if (Guid.Empty != material_browser.SelectedMaterial)
            {
              doc.GroundPlaneMaterialGuid = material_browser.SelectedMaterial;
              var mat = doc.Materials.Material(doc.GroundPlaneMaterialGuid);
              this.textBoxGroundPlaneMaterial.Text = (null == mat) ? "" : mat.Name;
            }
          }
        }
      }
    }

    private void buttonAdvanced_Click(object sender, EventArgs e)
    {
      // Passes this panel to the advanced background editor.
      EnvironmentAdvancedBackgroundForm.Edit(this);
    }
    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Disposing the container also disposes the setup and help components registered with it in
    /// the constructor.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls and places them in the table grid: row 0 is the ground plane heading,
    /// rows 1 to 4 are its settings, row 5 is the background heading, row 6 is the background
    /// control and row 7 is the Advanced button. The elevation range set here is replaced when
    /// document values are loaded.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtDockBarUserControlEnvironment));
      this.labelGroundPlane = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.checkBoxGroundPlaneAlpha = new System.Windows.Forms.CheckBox();
      this.labelGroundPlaneEleveation = new System.Windows.Forms.Label();
      this.numericUpDownGroundPlaneElevation = new MIROZO.WinForms.RMAUINumericUpDown();
      this.buttonGroundPlaneMaterial = new System.Windows.Forms.Button();
      this.textBoxGroundPlaneMaterial = new System.Windows.Forms.TextBox();
      this.labelGroundPlaneMaterial = new System.Windows.Forms.Label();
      this.checkBoxGroundPlaneEnaled = new System.Windows.Forms.CheckBox();
      this.labelBackground = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.UserControlLightingBackground = new FlamingoNXtUserControlLightingBackground();
      this.buttonAdvanced = new System.Windows.Forms.Button();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroundPlaneElevation)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelGroundPlane
      // 
      resources.ApplyResources(this.labelGroundPlane, "labelGroundPlane");
      this.labelGroundPlane.AutoSizeMinimumWidth = true;
      this.tableLayoutPanel1.SetColumnSpan(this.labelGroundPlane, 4);
      this.labelGroundPlane.Name = "labelGroundPlane";
      this.labelGroundPlane.RMAUI_UseSpecialColor = false;
      // 
      // checkBoxGroundPlaneAlpha
      // 
      resources.ApplyResources(this.checkBoxGroundPlaneAlpha, "checkBoxGroundPlaneAlpha");
      this.tableLayoutPanel1.SetColumnSpan(this.checkBoxGroundPlaneAlpha, 3);
      this.checkBoxGroundPlaneAlpha.Name = "checkBoxGroundPlaneAlpha";
      this.checkBoxGroundPlaneAlpha.UseVisualStyleBackColor = true;
      this.checkBoxGroundPlaneAlpha.CheckedChanged += new System.EventHandler(this.checkBoxGroundPlaneAlpha_CheckedChanged);
      // 
      // labelGroundPlaneEleveation
      // 
      resources.ApplyResources(this.labelGroundPlaneEleveation, "labelGroundPlaneEleveation");
      this.labelGroundPlaneEleveation.Name = "labelGroundPlaneEleveation";
      // 
      // numericUpDownGroundPlaneElevation
      // 
      resources.ApplyResources(this.numericUpDownGroundPlaneElevation, "numericUpDownGroundPlaneElevation");
      this.tableLayoutPanel1.SetColumnSpan(this.numericUpDownGroundPlaneElevation, 2);
      this.numericUpDownGroundPlaneElevation.Maximum = new decimal(new int[] {
            -1530494977,
            232830,
            0,
            0});
      this.numericUpDownGroundPlaneElevation.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
      this.numericUpDownGroundPlaneElevation.Name = "numericUpDownGroundPlaneElevation";
      this.numericUpDownGroundPlaneElevation.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.numericUpDownGroundPlaneElevation.ValueChanged += new System.EventHandler(this.numericUpDownGroundPlaneElevation_ValueChanged);
      // 
      // buttonGroundPlaneMaterial
      // 
      resources.ApplyResources(this.buttonGroundPlaneMaterial, "buttonGroundPlaneMaterial");
      this.buttonGroundPlaneMaterial.Name = "buttonGroundPlaneMaterial";
      this.buttonGroundPlaneMaterial.UseVisualStyleBackColor = true;
      this.buttonGroundPlaneMaterial.Click += new System.EventHandler(this.buttonGroundPlaneMaterial_Click);
      // 
      // textBoxGroundPlaneMaterial
      // 
      resources.ApplyResources(this.textBoxGroundPlaneMaterial, "textBoxGroundPlaneMaterial");
      this.textBoxGroundPlaneMaterial.Name = "textBoxGroundPlaneMaterial";
      this.textBoxGroundPlaneMaterial.ReadOnly = true;
      // 
      // labelGroundPlaneMaterial
      // 
      resources.ApplyResources(this.labelGroundPlaneMaterial, "labelGroundPlaneMaterial");
      this.labelGroundPlaneMaterial.Name = "labelGroundPlaneMaterial";
      // 
      // checkBoxGroundPlaneEnaled
      // 
      resources.ApplyResources(this.checkBoxGroundPlaneEnaled, "checkBoxGroundPlaneEnaled");
      this.tableLayoutPanel1.SetColumnSpan(this.checkBoxGroundPlaneEnaled, 3);
      this.checkBoxGroundPlaneEnaled.Name = "checkBoxGroundPlaneEnaled";
      this.checkBoxGroundPlaneEnaled.UseVisualStyleBackColor = true;
      this.checkBoxGroundPlaneEnaled.CheckedChanged += new System.EventHandler(this.checkBoxGroundPlaneEnaled_CheckedChanged);
      // 
      // labelBackground
      // 
      resources.ApplyResources(this.labelBackground, "labelBackground");
      this.labelBackground.AutoSizeMinimumWidth = true;
      this.tableLayoutPanel1.SetColumnSpan(this.labelBackground, 4);
      this.labelBackground.Name = "labelBackground";
      this.labelBackground.RMAUI_UseSpecialColor = false;
      // 
      // UserControlLightingBackground
      // 
      resources.ApplyResources(this.UserControlLightingBackground, "UserControlLightingBackground");
      this.tableLayoutPanel1.SetColumnSpan(this.UserControlLightingBackground, 4);
      this.UserControlLightingBackground.Name = "UserControlLightingBackground";
      // 
      // buttonAdvanced
      // 
      resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
      this.tableLayoutPanel1.SetColumnSpan(this.buttonAdvanced, 4);
      this.buttonAdvanced.Name = "buttonAdvanced";
      this.buttonAdvanced.UseVisualStyleBackColor = true;
      this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.labelGroundPlane, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.checkBoxGroundPlaneEnaled, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.buttonAdvanced, 0, 7);
      this.tableLayoutPanel1.Controls.Add(this.checkBoxGroundPlaneAlpha, 1, 2);
      this.tableLayoutPanel1.Controls.Add(this.labelGroundPlaneEleveation, 1, 3);
      this.tableLayoutPanel1.Controls.Add(this.labelBackground, 0, 5);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownGroundPlaneElevation, 2, 3);
      this.tableLayoutPanel1.Controls.Add(this.buttonGroundPlaneMaterial, 3, 4);
      this.tableLayoutPanel1.Controls.Add(this.labelGroundPlaneMaterial, 1, 4);
      this.tableLayoutPanel1.Controls.Add(this.textBoxGroundPlaneMaterial, 2, 4);
      this.tableLayoutPanel1.Controls.Add(this.UserControlLightingBackground, 0, 6);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // FlamingoNXtDockBarUserControlEnvironment
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "FlamingoNXtDockBarUserControlEnvironment";
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroundPlaneElevation)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components;
    private MIROZO.WinForms.RMAUISeparatorLabel labelGroundPlane;
    private System.Windows.Forms.CheckBox checkBoxGroundPlaneAlpha;
    private System.Windows.Forms.Label labelGroundPlaneEleveation;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownGroundPlaneElevation;
    private System.Windows.Forms.Button buttonGroundPlaneMaterial;
    private System.Windows.Forms.TextBox textBoxGroundPlaneMaterial;
    private System.Windows.Forms.Label labelGroundPlaneMaterial;
    private System.Windows.Forms.CheckBox checkBoxGroundPlaneEnaled;
    private MIROZO.WinForms.RMAUISeparatorLabel labelBackground;
    /// <summary>
    /// Background sub-control; its bounds set the measured width, and it is reloaded whenever a
    /// document loads.
    /// </summary>
    private FlamingoNXtUserControlLightingBackground UserControlLightingBackground;
    private System.Windows.Forms.Button buttonAdvanced;
    /// <summary>
    /// The single child of this control that holds every other control; its size changes trigger
    /// SetupAutoScroll.
    /// </summary>
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
  }
}
