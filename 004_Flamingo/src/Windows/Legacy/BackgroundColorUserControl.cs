#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Rhino.UI;
using Rhino.DocObjects;
using MIROZO.WinForms;
using Rhino.Display;

namespace Flamingo.Windows.Legacy
{
  internal class BackgroundColorUserControl : UserControl
  {
    /// <summary>
    /// Cleared after the first localization pass so later layout updates skip it.
    /// </summary>
    protected bool DoLocalize = true;
    [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private readonly FlamingoNXtSetupFormOrUserControlComponent m_set_up_component;

    /// <summary>
    /// This parameterless constructor leaves Doc null and does no document setup.
    /// </summary>
    private BackgroundColorUserControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Constructs a new BackgroundColorUserControl
    /// </summary>
    /// <param name="doc">FlamingoDoc</param>
    /// <param name="which">TOP, BOTTOM, or FLOOR, whichever background to edit</param>
    public BackgroundColorUserControl(FlamingoDoc doc, FlamingoBackgroundChannel which)
    {
      Doc = doc;
      Which = which;

      // Doc and Which must be set first because DocBakcground reads both. A null Doc yields null
      // here, and the reads of bkgnd below then throw.
      var bkgnd = DocBakcground;

      InitializeComponent();
      // InitializeComponent never assigns components, so it is always null here. It is created to
      // host m_set_up_component and is disposed in Dispose.
      if (components == null)
        components = new System.ComponentModel.Container();

      m_set_up_component = new FlamingoNXtSetupFormOrUserControlComponent(components)
        {
          AttachedToUserControl=this
        };

      var dropDownItems = new object[] {
                                         Localization.LocalizeString("Solid Color", this, 40),
                                         Localization.LocalizeString("Two-Color Gradient", this, 41),
                                         Localization.LocalizeString("Three-Color Gradient", this, 42)
                                       };

      // Item order must match FlamingoBackgroundColorType, because SelectedIndex is cast straight
      // to that enum: 0 solid, 1 two-color, 2 three-color.
      typeDropdown.Items.AddRange(dropDownItems);

      // The angle buttons on the RMAUIColorGradientAnglesButton are linked to NumericUpDowns
      // Synchronization of values takes place through events
      buttonColorGradient.SetAngleBuddy(
          RMAUIColorGradientAnglesButton.kWhichAngle.kTopAngle, this.topAngle);
      buttonColorGradient.SetAngleBuddy(
          RMAUIColorGradientAnglesButton.kWhichAngle.kMidAngle, middleAngle);
      buttonColorGradient.SetAngleBuddy(
          RMAUIColorGradientAnglesButton.kWhichAngle.kBottomAngle, bottomAngle);

      float topAngle, midAngle, botAngle;
      // If no view angles are available, the gradient button's view markers fall back to 0.
      if (FlamingoView.AltitudeAnglesFromView(doc, true, out topAngle, out midAngle, out botAngle))
      {
        buttonColorGradient.ViewTop = topAngle;
        buttonColorGradient.ViewBottom = botAngle;
      }
      else
      {
        buttonColorGradient.ViewTop = 0.0f;
        buttonColorGradient.ViewBottom = 0.0f;
      }

      m_background_color_type = (int)bkgnd.ColorType;
      // Setting SelectedIndex raises TypeDropdownSelectedIndexChanged, which runs
      // UpdateControlsVisibility and uses m_set_up_component. That is why the setup component is
      // created above this line.
      typeDropdown.SelectedIndex = m_background_color_type;
      buttonColorGradient.TwoColorGradient = (m_background_color_type == 1);

      m_top_ang = bkgnd.TopGradientAngle;
      m_mid_ang = bkgnd.MiddleGradientAngle;
      m_bot_ang = bkgnd.BottomGradientAngle;
      InitNumericControlValues();

      topColor.BackColor = bkgnd.TopColor.AsSystemColor();
      middleColor.BackColor = bkgnd.MiddleColor.AsSystemColor();
      bottomColor.BackColor = bkgnd.BottomColor.AsSystemColor();

      m_color_top = bkgnd.TopColor;
      m_color_mid = bkgnd.MiddleColor;
      m_color_bot = bkgnd.BottomColor;

      // The readonly snapshot is the baseline that Changed() compares against. It can only be
      // assigned in a constructor, so it always reflects the state when the control was built.
      m_s_background_color_type = m_background_color_type;
      m_s_color_bot = m_color_bot;
      m_s_color_mid = m_color_mid;
      m_s_color_top = m_color_top;
      m_s_bot_ang = m_bot_ang;
      m_s_mid_ang = m_mid_ang;
      m_s_top_ang = m_top_ang;

      UpdateControlsVisibility();
    }

    /// <summary>
    /// Determines the height of the bottom control that is visible on the table layout panel.
    /// </summary>
    /// <param name="table">The panel to analyze.</param>
    /// <returns>The bottom-most control height. Zero if the control does not have visible children.</returns>
    private int TableLayoutPanelContentsHeight(TableLayoutPanel table)
    {
      int ret = 0;
      // A null table yields 0.
      if (table == null) { return ret; }

      foreach (Control c in table.Controls)
        if (c.Visible)
          ret = Math.Max(c.Bounds.Bottom + c.Margin.Bottom + c.Padding.Bottom, ret);

      return ret;
    }

    /// <summary>
    /// Initializes numeric controls if they are visible.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private void InitNumericControlValues()
    {
      // Any exception here leaves the angle controls partly set and skips the height adjustment.
      try
      {
        float top = m_top_ang;
        float mid = m_mid_ang;
        float bot = m_bot_ang;

        // all ang values here are radians, need to be converted to degrees
        // to initialize the numeric up/down uis
        Util.InitNumericUpDownControl(topAngle, -90, 90, Util.RadianToDegree(top));
        Util.InitNumericUpDownControl(middleAngle, -90, 90, Util.RadianToDegree(mid));
        Util.InitNumericUpDownControl(bottomAngle, -90, 90, Util.RadianToDegree(bot));

        // ensure propper range limiting on the maxima and minima of angles
        topAngle.Minimum = middleAngle.Value;
        middleAngle.Maximum = topAngle.Value;

        middleAngle.Minimum = bottomAngle.Value;
        bottomAngle.Maximum = middleAngle.Value;

        SetHeightToContent();
      }
      catch (Exception)
      { /* probably the designer loading the control */ }
    }

    /// <summary>
    /// Sets the height of the control so there is no empty space at the bottom.
    /// </summary>
    public void SetHeightToContent()
    {
      Control last = bottomColor;
      if (buttonAnglesFromView.Visible
          && tableLayoutPanel1.Controls.Contains(buttonAnglesFromView))
        last = buttonAnglesFromView;

      // The height is the bottom edge of the last visible row plus its margin. For example, a
      // bottom of 120 with a margin of 3 gives 123.
      int maybe_height = last.Bounds.Bottom + last.Margin.Bottom;
      // Height cannot go below MinimumSize, so the minimum is lowered first when the content is
      // shorter. For example, a MinimumSize of 279x50 with content of 40 becomes 279x40, then
      // Height becomes 40.
      if (this.MinimumSize.Height > maybe_height)
        this.MinimumSize = new Size(this.MinimumSize.Width, maybe_height);
      this.Height = maybe_height;
    }

    /// <summary>Array of the 3 controls for the top gradient.</summary>
    private Control[] TopControls
    { get { return new Control[] { labelTop, topAngle, topColor }; } }

    /// <summary>Array of the 3 controls for the middle gradient.</summary>
    private Control[] MidControls
    { get { return new Control[] { labelMiddle, middleAngle, middleColor }; } }

    /// <summary>Array of the 3 controls for the bottom gradient.</summary>
    private Control[] BotControls
    { get { return new Control[] { labelBottom, bottomAngle, bottomColor }; } }

    /// <summary>Controls providing additional multi-color gradient utility.</summary>
    private Control[] MultiColorControls
    { get { return new Control[] {buttonSwapTopAndBottom, buttonColorGradient, buttonAnglesFromView}; } }

    /// <summary>
    /// Updates the controls' visibility based on the user's selection in the type dropdown menu.
    /// </summary>
    private void UpdateControlsVisibility()
    {
      // Localization runs only once, on the first call, which comes from the constructor.
      if (DoLocalize == true)
      {
        m_set_up_component.DoLocalize(this);
        DoLocalize = false;
      }

      int idx = typeDropdown.SelectedIndex;

      tableLayoutPanel1.SuspendLayout();

      // All rows are removed and then re-inserted for the selected type. The removal and insertion
      // are wrapped in SuspendLayout so the table lays out once.
      Util.RemoveControls(this, tableLayoutPanel1, TopControls);
      Util.RemoveControls(this, tableLayoutPanel1, MidControls);
      Util.RemoveControls(this, tableLayoutPanel1, BotControls);
      // In solid mode bottomColor sits alone in row 1 and spans every column. In gradient modes it
      // takes one column beside its label and angle.
      tableLayoutPanel1.SetColumnSpan(bottomColor, (idx == 0) ? tableLayoutPanel1.ColumnCount : 1);

      switch (idx)
      {
        case 0: // simple sold color
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, bottomColor, 0, 1);
          break;
        case 1: // two-color gradient
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, TopControls, 0, 1, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, BotControls, 0, 2, false);
          break;
        case 2: // three-color gradient
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, TopControls, 0, 1, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, MidControls, 0, 2, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, BotControls, 0, 3, false);
          break;
      }

      // This covers both index 0 and -1 (no selection). Neither shows swap, gradient or from-view
      // controls.
      if (idx < 1)
        Util.RemoveControls(this, tableLayoutPanel1, MultiColorControls);
      else
      {
        tableLayoutPanel1.SetColumnSpan(buttonSwapTopAndBottom, tableLayoutPanel1.ColumnCount);
        tableLayoutPanel1.SetColumnSpan(buttonAnglesFromView, tableLayoutPanel1.ColumnCount);
        Util.InsertControlInLayoutPanel(tableLayoutPanel1, MultiColorControls, 0, 4, true);
      }


      tableLayoutPanel1.ResumeLayout();

      // Measured after ResumeLayout so the bounds reflect the new arrangement. Only visible
      // children count, and a panel with none gives 0.
      int new_height = TableLayoutPanelContentsHeight(tableLayoutPanel1);
      tableLayoutPanel1.Height = new_height;

      int maybe_height = tableLayoutPanel1.Bounds.Bottom
        + tableLayoutPanel1.Margin.Bottom + tableLayoutPanel1.Padding.Bottom;
      // Lowers MinimumSize first for the same reason as in SetHeightToContent; otherwise the
      // smaller height would be ignored.
      if (this.MinimumSize.Height > maybe_height)
        this.MinimumSize = new Size(this.MinimumSize.Width, maybe_height);
      this.Height = maybe_height;

      // Repaints the color buttons so their BackColor shows after being re-added to the panel.
      if (topColor.Visible) topColor.Refresh();
      if (middleColor.Visible) middleColor.Refresh();
      if (bottomColor.Visible) bottomColor.Refresh();
    }

    /// <summary>
    /// FlamingoDoc assigned to this control
    /// </summary>
    public FlamingoDoc Doc { get; private set; }

    /// <summary>
    /// TOP, BOTTOM, or FLOOR, indicates which background channel of the document that this control is editing
    /// </summary>
    public FlamingoBackgroundChannel Which { get; private set; }

    /// <summary>
    /// Background object of the FlamingoDoc referenced by this control
    /// </summary>
    public FlamingoDocumentProperties.Background DocBakcground
    {
      get
      {
        // Returns null when Doc is null. CommitChanges would then fail writing to it.
        return Doc == null ? null : Doc.Properties.GetBackground(Which);
      }
    }

    /// <summary>
    /// Collects the settings from the current fields and caches them.
    /// </summary>
    public void CollectSettings()
    {
      // Converts degrees to radians. For example, 45° gives 0.7853982, the same value as the
      // designer's default TopAngle.
      m_bot_ang = ((float)bottomAngle.Value * (float)Math.PI) / 180.0f;
      m_mid_ang = ((float)middleAngle.Value * (float)Math.PI) / 180.0f;
      m_top_ang = ((float)topAngle.Value * (float)Math.PI) / 180.0f;
    }

    /// <summary>Determines whether or not there is something to commit when CommitChanges() is invoked.</summary>
    public bool Changed()
    {
      // Colors are compared on RGB only, so an alpha-only difference does not count as a change.
      // Angles are compared as exact floats.
      return
        (m_s_background_color_type != m_background_color_type)
        || !Util.Color4FCompareRgb(m_s_color_bot, m_color_bot)
        || !Util.Color4FCompareRgb(m_s_color_mid, m_color_mid)
        || !Util.Color4FCompareRgb(m_s_color_top, m_color_top)
        || m_s_bot_ang != m_bot_ang
        || m_s_mid_ang != m_mid_ang
        || m_s_top_ang != m_top_ang;
    }
    /// <summary>
    /// Commits any changes in this control to the host document. If the document did not change, this method does nothing.
    /// </summary>
    public void CommitChanges()
    {
      // CollectSettings must run before Changed() so the cached angles match the numeric controls
      // at commit time.
      CollectSettings();

      if (!Changed())
        return;

      var bkgnd = DocBakcground;

      bkgnd.ColorType = (FlamingoBackgroundColorType)m_background_color_type;
      bkgnd.BottomGradientAngle = m_bot_ang;
      bkgnd.MiddleGradientAngle = m_mid_ang;
      bkgnd.TopGradientAngle = m_top_ang;
      bkgnd.BottomColor = m_color_bot;
      bkgnd.MiddleColor = m_color_mid;
      bkgnd.TopColor = m_color_top;

      // Marks the Rhino document dirty so the host sees the background edit as an unsaved change.
      Doc.RhinoDoc.Modified = true;
    }
    /// <summary>
    /// Changes the color and the color icon of the specified control.
    /// </summary>
    /// <param name="color">
    ///   Reference to a Color4f
    ///   <para>Passed to util's color picker. A new color is picked by reference.</para>
    ///   <para>If the returned color is different from the previous color, then the button is updated.</para>
    /// </param>
    /// <param name="btn">
    ///   Reference to a button
    ///   <para>This buttons background (icon) is set by reference.</para>
    /// </param>
    private void PickColor(ref Color4f color, ref Button btn)
    {
      // Use local copy to compare results
      var prev = color;

      // Pick a new color, if any changes, update the button.
      if (Util.ColorPicker(this, ref color, false) && !Util.Color4FCompareRgb(prev, color))
        btn.BackColor = color.AsSystemColor();
    }
    /// <summary>
    /// Button handlers
    /// <para>Implements general color picking. Uses the underlying object by reference.</para>
    /// </summary>
    private void TopColorClick(object sender, EventArgs e)
    { PickColor(ref m_color_top, ref topColor); }
    private void MiddleColorClick(object sender, EventArgs e)
    { PickColor(ref m_color_mid, ref middleColor); }
    private void BottomColorClick(object sender, EventArgs e)
    { PickColor(ref m_color_bot, ref bottomColor); }
    /// <summary>
    /// combobox handler
    /// <para>Updates the color type and toggles buttons for solid color vs circluar gradients.</para>
    /// </summary>
    private void TypeDropdownSelectedIndexChanged(object sender, EventArgs e)
    {
      // The index maps directly to FlamingoBackgroundColorType. TwoColorGradient is true only for
      // index 1.
      m_background_color_type = typeDropdown.SelectedIndex;
      buttonColorGradient.TwoColorGradient = m_background_color_type == 1;
      UpdateControlsVisibility();
    }
    /// <summary>
    /// Numeric controls behavior handlers.
    /// </summary>
    private void TopAngleValueChanged(object sender, EventArgs e)
    {
      // Update angle value.
      m_top_ang = ((float)topAngle.Value * (float)Math.PI) / 180.0f;
      // Each angle handler keeps its neighbors' bounds in step, so the user cannot push top below
      // middle or middle below bottom.
      middleAngle.Maximum = topAngle.Value;
    }
    private void MiddleAngleValueChanged(object sender, EventArgs e)
    {
      m_mid_ang = ((float)middleAngle.Value * (float)Math.PI) / 180.0f;
      topAngle.Minimum = middleAngle.Value;
      bottomAngle.Maximum = middleAngle.Value;
    }
    private void BottomAngleValueChanged(object sender, EventArgs e)
    {
      m_bot_ang = ((float)bottomAngle.Value * (float)Math.PI) / 180.0f;
      middleAngle.Minimum = bottomAngle.Value;
    }

    private void ButtonSwapTopAndBottomClick(object sender, EventArgs e)
    {
      // Only the top and bottom colors are swapped, both on the buttons and in the fields. Angles
      // and the middle color stay unchanged.
      var temp = bottomColor.BackColor;
      bottomColor.BackColor = topColor.BackColor;
      topColor.BackColor = temp;

      var tempColor = m_color_bot;
      m_color_bot = m_color_top;
      m_color_top = tempColor;
    }

    private void ButtonAnglesFromViewClick(object sender, EventArgs e)
    {
      // The angles are written into the fields. Only on success are the numeric
      // controls refilled and re-bounded from them.
      if (FlamingoView.AltitudeAnglesFromView((FlamingoDoc) null, false, out m_top_ang, out m_mid_ang, out m_bot_ang))
        InitNumericControlValues();
    }
    #region data fields
    // Top, mid, and bottom colors and gradient angles
    private Color4f m_color_top = Color4f.Black;
    private readonly Color4f m_s_color_top = Color4f.Black;

    private Color4f m_color_mid = Color4f.Black;
    private readonly Color4f m_s_color_mid = Color4f.Black;

    private Color4f m_color_bot = Color4f.Black;
    private readonly Color4f m_s_color_bot = Color4f.Black;

    // FlamingoBackgroundColorType index. 0 = Solid. 1 = 2-color gradient. 2 = 3-color gradient
    private int m_background_color_type;
    private readonly int m_s_background_color_type;

    private float m_top_ang;
    private readonly float m_s_top_ang;

    private float m_mid_ang;
    private readonly float m_s_mid_ang;

    private float m_bot_ang;
    private readonly float m_s_bot_ang;
    #endregion

    #region designer fields
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    public RMAUINumericUpDown middleAngle;
    public RMAUINumericUpDown bottomAngle;
    public RMAUINumericUpDown topAngle;
    public Button topColor;
    public Button middleColor;
    public Button bottomColor;
    private Label labelColorType;
    private Label labelTop;
    private Label labelMiddle;
    private Label labelBottom;
    public ComboBox typeDropdown;
    private Button buttonSwapTopAndBottom;
    private RMAUIColorGradientAnglesButton buttonColorGradient;
    private Button buttonAnglesFromView;
    private TableLayoutPanel tableLayoutPanel1;
    #endregion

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

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackgroundColorUserControl));
      this.topColor = new System.Windows.Forms.Button();
      this.middleColor = new System.Windows.Forms.Button();
      this.bottomColor = new System.Windows.Forms.Button();
      this.labelColorType = new System.Windows.Forms.Label();
      this.labelTop = new System.Windows.Forms.Label();
      this.labelMiddle = new System.Windows.Forms.Label();
      this.labelBottom = new System.Windows.Forms.Label();
      this.typeDropdown = new System.Windows.Forms.ComboBox();
      this.buttonSwapTopAndBottom = new System.Windows.Forms.Button();
      this.buttonAnglesFromView = new System.Windows.Forms.Button();
      this.buttonColorGradient = new MIROZO.WinForms.RMAUIColorGradientAnglesButton();
      this.middleAngle = new MIROZO.WinForms.RMAUINumericUpDown();
      this.bottomAngle = new MIROZO.WinForms.RMAUINumericUpDown();
      this.topAngle = new MIROZO.WinForms.RMAUINumericUpDown();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.middleAngle)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bottomAngle)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.topAngle)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // topColor
      // 
      resources.ApplyResources(this.topColor, "topColor");
      this.topColor.Name = "topColor";
      this.topColor.UseVisualStyleBackColor = true;
      this.topColor.Click += new System.EventHandler(this.TopColorClick);
      // 
      // middleColor
      // 
      resources.ApplyResources(this.middleColor, "middleColor");
      this.middleColor.Name = "middleColor";
      this.middleColor.UseVisualStyleBackColor = true;
      this.middleColor.Click += new System.EventHandler(this.MiddleColorClick);
      // 
      // bottomColor
      // 
      resources.ApplyResources(this.bottomColor, "bottomColor");
      this.bottomColor.Name = "bottomColor";
      this.bottomColor.UseVisualStyleBackColor = true;
      this.bottomColor.Click += new System.EventHandler(this.BottomColorClick);
      // 
      // labelColorType
      // 
      resources.ApplyResources(this.labelColorType, "labelColorType");
      this.labelColorType.Name = "labelColorType";
      // 
      // labelTop
      // 
      resources.ApplyResources(this.labelTop, "labelTop");
      this.labelTop.Name = "labelTop";
      // 
      // labelMiddle
      // 
      resources.ApplyResources(this.labelMiddle, "labelMiddle");
      this.labelMiddle.Name = "labelMiddle";
      // 
      // labelBottom
      // 
      resources.ApplyResources(this.labelBottom, "labelBottom");
      this.labelBottom.Name = "labelBottom";
      // 
      // typeDropdown
      // 
      resources.ApplyResources(this.typeDropdown, "typeDropdown");
      this.tableLayoutPanel1.SetColumnSpan(this.typeDropdown, 2);
      this.typeDropdown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.typeDropdown.FormattingEnabled = true;
      this.typeDropdown.Name = "typeDropdown";
      this.typeDropdown.SelectedIndexChanged += new System.EventHandler(this.TypeDropdownSelectedIndexChanged);
      // 
      // buttonSwapTopAndBottom
      // 
      resources.ApplyResources(this.buttonSwapTopAndBottom, "buttonSwapTopAndBottom");
      this.tableLayoutPanel1.SetColumnSpan(this.buttonSwapTopAndBottom, 3);
      this.buttonSwapTopAndBottom.MinimumSize = new System.Drawing.Size(106, 23);
      this.buttonSwapTopAndBottom.Name = "buttonSwapTopAndBottom";
      this.buttonSwapTopAndBottom.UseVisualStyleBackColor = true;
      this.buttonSwapTopAndBottom.Click += new System.EventHandler(this.ButtonSwapTopAndBottomClick);
      // 
      // buttonAnglesFromView
      // 
      resources.ApplyResources(this.buttonAnglesFromView, "buttonAnglesFromView");
      this.tableLayoutPanel1.SetColumnSpan(this.buttonAnglesFromView, 3);
      this.buttonAnglesFromView.MinimumSize = new System.Drawing.Size(106, 23);
      this.buttonAnglesFromView.Name = "buttonAnglesFromView";
      this.buttonAnglesFromView.UseVisualStyleBackColor = true;
      this.buttonAnglesFromView.Click += new System.EventHandler(this.ButtonAnglesFromViewClick);
      // 
      // buttonColorGradient
      // 
      resources.ApplyResources(this.buttonColorGradient, "buttonColorGradient");
      this.buttonColorGradient.Border = 4;
      this.buttonColorGradient.BottomAngle = -0.7853982F;
      this.tableLayoutPanel1.SetColumnSpan(this.buttonColorGradient, 3);
      this.buttonColorGradient.MidAngle = 0F;
      this.buttonColorGradient.Name = "buttonColorGradient";
      this.buttonColorGradient.TabStop = false;
      this.buttonColorGradient.TopAngle = 0.7853982F;
      this.buttonColorGradient.TwoColorGradient = false;
      this.buttonColorGradient.ViewBottom = -0.3F;
      this.buttonColorGradient.ViewTop = 0.3F;
      // 
      // middleAngle
      // 
      resources.ApplyResources(this.middleAngle, "middleAngle");
      this.middleAngle.DecimalPlaces = 2;
      this.middleAngle.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
      this.middleAngle.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
      this.middleAngle.Name = "middleAngle";
      this.middleAngle.ValueChanged += new System.EventHandler(this.MiddleAngleValueChanged);
      // 
      // bottomAngle
      // 
      resources.ApplyResources(this.bottomAngle, "bottomAngle");
      this.bottomAngle.DecimalPlaces = 2;
      this.bottomAngle.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
      this.bottomAngle.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
      this.bottomAngle.Name = "bottomAngle";
      this.bottomAngle.ValueChanged += new System.EventHandler(this.BottomAngleValueChanged);
      // 
      // topAngle
      // 
      resources.ApplyResources(this.topAngle, "topAngle");
      this.topAngle.DecimalPlaces = 2;
      this.topAngle.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
      this.topAngle.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
      this.topAngle.Name = "topAngle";
      this.topAngle.ValueChanged += new System.EventHandler(this.TopAngleValueChanged);
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.typeDropdown, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.buttonColorGradient, 0, 5);
      this.tableLayoutPanel1.Controls.Add(this.buttonAnglesFromView, 0, 6);
      this.tableLayoutPanel1.Controls.Add(this.labelColorType, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.labelTop, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.buttonSwapTopAndBottom, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this.topAngle, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.bottomColor, 2, 3);
      this.tableLayoutPanel1.Controls.Add(this.labelBottom, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this.bottomAngle, 1, 3);
      this.tableLayoutPanel1.Controls.Add(this.topColor, 2, 1);
      this.tableLayoutPanel1.Controls.Add(this.middleColor, 2, 2);
      this.tableLayoutPanel1.Controls.Add(this.labelMiddle, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.middleAngle, 1, 2);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // BackgroundColorUserControl
      // 
      this.Controls.Add(this.tableLayoutPanel1);
      this.MinimumSize = new System.Drawing.Size(279, 50);
      this.Name = "BackgroundColorUserControl";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.middleAngle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bottomAngle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.topAngle)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
#pragma warning restore 1591
