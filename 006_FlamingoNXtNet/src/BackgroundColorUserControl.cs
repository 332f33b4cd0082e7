/*
 * A WinForms user control edits one background-color slot of a document: the fill type (solid,
 * two-color or three-color gradient), three colors and three altitude angles. The constructor
 * loads the slot's values into working fields and keeps a second snapshot set. It also fills the
 * type dropdown and binds the gradient preview button to the angle spinners. As the user edits,
 * event handlers update the working fields, keeping angles in radians while the spinners show
 * degrees. CommitChanges reads the spinners, compares against the snapshot through Changed, and
 * writes back and marks the document modified only if something differs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using FlamingoNXtNet;
using MIROZO.OpenNURBS;

using TallaVel;
using MIROZO.WinForms;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The private parameterless constructor builds only the designer controls; the document, slot
  /// index and all setting fields are filled only by the public constructor.
  /// </summary>
  public class BackgroundColorUserControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Created in the constructor and attached to this control; used once to localize the control
    /// on the first UpdateControlsVisibility call.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibility(
    System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

    /// <summary>
    /// Maps help requests on every editable control to the same help topic.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(
    System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.Browsable(false)]
    private Rhino.UI.Help.HelpComponent m_HelpComponent;

    /// <summary>
    /// Equals the dropdown index: 0 solid, 1 two-color, 2 three-color; the m_s copy holds the value
    /// loaded at construction.
    /// </summary>
    private int m_iBackgroundColorType;
    private int m_siBackgroundColorType;

    /// <summary>
    /// Each color and angle has an m_s twin holding the loaded value; document calls use index 2
    /// for top, 1 for middle and 0 for bottom, and angles are in radians.
    /// </summary>
    private ArNxtColor m_ColorTop = new ArNxtColor();
    private float m_fTopAng;
    private ArNxtColor m_sColorTop = new ArNxtColor();
    private float m_sfTopAng;

    private ArNxtColor m_ColorMid = new ArNxtColor();
    private float m_fMidAng;
    private ArNxtColor m_sColorMid = new ArNxtColor();
    private float m_sfMidAng;

    private ArNxtColor m_ColorBot = new ArNxtColor();
    private float m_fBotAng;
    private ArNxtColor m_sColorBot = new ArNxtColor();
    private float m_sfBotAng;

    private CFlamingoNXtArDoc m_doc;
    /// <summary>
    /// Passed as the slot argument to every document getter and setter.
    /// </summary>
    private int m_iWhich; // 0 irt 1 envlight 2 iri

    /// <summary>
    /// Cleared after the first localization so later layout passes skip it.
    /// </summary>
    protected bool m_bDoLocalize = true;
    
    private BackgroundColorUserControl()
      : base()
    {
      this.InitializeComponent();
    }
    public BackgroundColorUserControl(ref CFlamingoNXtArDoc doc, int iWhich)
      : base()
    {
      m_doc = doc;
      m_iWhich = iWhich;
        this.InitializeComponent();

        // InitializeComponent never assigns components, so a container is made here; Dispose then
        // disposes the setup and help components with it.
        if (this.components == null)
            this.components = new System.ComponentModel.Container();

        this.m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(this.components);
        this.m_SetUpComponent.AttachedToUserControl = this;

        // BEGIN help
        this.m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_ADVANCED_BACKGROUND_COLOR", true, this.components);

        this.m_HelpComponent.AddRhinoHelpRequest(middleAngle, @"IDH_ADVANCED_BACKGROUND_COLOR");
        this.m_HelpComponent.AddRhinoHelpRequest(bottomAngle, @"IDH_ADVANCED_BACKGROUND_COLOR");
        this.m_HelpComponent.AddRhinoHelpRequest(topAngle, @"IDH_ADVANCED_BACKGROUND_COLOR");
        this.m_HelpComponent.AddRhinoHelpRequest(topColor, @"IDH_ADVANCED_BACKGROUND_COLOR");
        this.m_HelpComponent.AddRhinoHelpRequest(middleColor, @"IDH_ADVANCED_BACKGROUND_COLOR");
        this.m_HelpComponent.AddRhinoHelpRequest(bottomColor, @"IDH_ADVANCED_BACKGROUND_COLOR");

        this.m_HelpComponent.AddRhinoHelpRequest(typeDropdown, @"IDH_ADVANCED_BACKGROUND_COLOR");
        // END help

      // BEGIN fill combobox
      string[] dtItems = new string[] {
        FlamingoNXtNet.UI.Localization.LocalizeString(@"Solid Color", 3),
          FlamingoNXtNet.UI.Localization.LocalizeString(@"Two-Color Gradient", 4),
          FlamingoNXtNet.UI.Localization.LocalizeString(@"Three-Color Gradient", 5)
      };
      // Order matters: the selected index is used directly as the color type, so these three
      // entries must stay at indices 0, 1 and 2.
      this.typeDropdown.Items.AddRange(dtItems);

      // END fill combobox

      // Attach now known buddies
      this.buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kTopAngle, this.topAngle);
      // The preview button is linked to the three spinners so it can follow their angles.
      this.buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kMidAngle, middleAngle);
      this.buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kBottomAngle, bottomAngle);
      float fT;
      float fM;
      float fB;
      // The view's top and bottom altitudes drive the preview; if they cannot be found, both are
      // set to 0.
      if (Util.AltitudeAnglesFromView(doc, true, out fT, out fM, out fB))
      {
        this.buttonColorGradient.ViewTop = fT;
        this.buttonColorGradient.ViewBottom = fB;
      }
      else 
      {
        this.buttonColorGradient.ViewTop = 0;
        this.buttonColorGradient.ViewBottom = 0;
      }
      m_iBackgroundColorType = Doc.GetBackgroundColorType(Which);
      // Moving SelectedIndex off -1 fires typeDropdown_SelectedIndexChanged, which already lays
      // out the rows. A stored type outside 0–2 makes this assignment throw.
      typeDropdown.SelectedIndex = m_iBackgroundColorType;

      this.buttonColorGradient.TwoColorGradient = (m_iBackgroundColorType == 1);

      // Angles come from the document in radians; InitNumericControlValues turns them into degrees
      // for the spinners.
      m_fTopAng = Doc.GetGradientAngle(2, Which);
      m_fMidAng = Doc.GetGradientAngle(1, Which);
      m_fBotAng = Doc.GetGradientAngle(0, Which);
      InitNumericControlValues();

      // Each call fills the working color by reference, and the matching button shows it as its
      // back color.
      Doc.GetBackgroundColor(ref m_ColorTop, 2, Which);
      this.topColor.BackColor = Util.ArNxtColorToDrawColor(m_ColorTop);
      Doc.GetBackgroundColor(ref m_ColorMid, 1, Which);
      this.middleColor.BackColor = Util.ArNxtColorToDrawColor(m_ColorMid);
      Doc.GetBackgroundColor(ref m_ColorBot, 0, Which);
      this.bottomColor.BackColor = Util.ArNxtColorToDrawColor(m_ColorBot);

      // Capture start settings for change
      m_siBackgroundColorType = m_iBackgroundColorType;
      m_sColorBot = m_ColorBot;
      m_sColorMid = m_ColorMid;
      m_sColorTop = m_ColorTop;
      m_sfBotAng = m_fBotAng;
      m_sfMidAng = m_fMidAng;
      m_sfTopAng = m_fTopAng;

      // Runs again with all values in place, fixing rows and height for the loaded type.
      this.UpdateControlsVisibility();
    }
    /// <summary>
    /// Returns the lowest bottom edge, plus margin and padding, of the visible children; 0 for a
    /// null table or no visible children. Example: a control ending at 120 with a 3-pixel bottom
    /// margin gives 123.
    /// </summary>
    private int TableLayoutPanelContentsHeight(TableLayoutPanel table)
    {
      int iHeight = 0;

      if (null != table)
      {
        // use visible controls to determin the base height
        foreach(Control c in table.Controls)
          if (c.Visible)
            iHeight = Math.Max(c.Bounds.Bottom + c.Margin.Bottom + c.Padding.Bottom, iHeight);

      }

      return iHeight;
    }

    /// <summary>
    /// Sets each row to an absolute height equal to its tallest control plus top and bottom
    /// margins, or AutoSize when the row is empty. Example: a 23-pixel button with 3-pixel margins
    /// gives a 29-pixel row.
    /// </summary>
    private void TableLayoutPanelSetRowHeightsXX(TableLayoutPanel table)
    {
      if (null != table)
      {
        int iRows = table.RowCount;
        int iColumns = table.ColumnCount;
        TableLayoutRowStyleCollection iRowsStyles = table.RowStyles;

        // use visible controls to determin the base height
        for(int r = 0; r < iRows; r++)
        {
          int iMaxCurRowHeight = 0;
          for(int c = 0; c < iColumns; c++)
          {
            Control ctrl = table.GetControlFromPosition(c, r);
            if (null != ctrl)
              iMaxCurRowHeight = Math.Max(ctrl.Height + ctrl.Margin.Top + ctrl.Margin.Bottom, iMaxCurRowHeight);

          }
          // restrain this window heights
          RowStyle rs = iRowsStyles[r];

          rs.Height = (float)iMaxCurRowHeight;
          rs.SizeType = (iMaxCurRowHeight > 0) ? SizeType.Absolute : SizeType.AutoSize;
        }
      
      }
    }

    /// <summary>
    /// Values are first set with the full -90 to 90 degree range and only then narrowed to their
    /// neighbours. Narrowing before all three are set could reject a value. Any exception is
    /// swallowed.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(
    System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.Browsable(false)]
    private void InitNumericControlValues()
    {
      try
      {
        float Top = this.m_fTopAng;
        float Mid = this.m_fMidAng;
        float Bot = this.m_fBotAng;
        Util.InitNumericUpDownControl(topAngle, -90.0F, 90.0F, Util.RadianToDegree(Top));
        Util.InitNumericUpDownControl(middleAngle, -90.0F, 90.0F, Util.RadianToDegree(Mid));
        Util.InitNumericUpDownControl(bottomAngle, -90.0F, 90.0F, Util.RadianToDegree(Bot));
        // Chains the limits so top >= middle >= bottom. Example: top 45, middle 0, bottom -45
        // gives top min 0, middle -45..45 and bottom max 0.
        topAngle.Minimum = middleAngle.Value;
        middleAngle.Maximum = topAngle.Value;
        middleAngle.Minimum = bottomAngle.Value;
        bottomAngle.Maximum = middleAngle.Value;
        SetHeightToContent();
      }
      catch (Exception){}
    }

    /// <summary>
    /// Called when this UserControl is hosted in a Dialog (e.g. to fix its MinimumSize)
    /// </summary>
    public void SetHeightToContent()
    {
      // The bottom color button ends the content unless the angles-from-view button is visible
      // inside the table.
      Control lastControl = this.bottomColor;
      if (this.buttonAnglesFromView.Visible && this.tableLayoutPanel1.Controls.Contains(this.buttonAnglesFromView))
        lastControl = this.buttonAnglesFromView;
      
      int iHeight = lastControl.Bounds.Bottom + lastControl.Margin.Bottom;
      // MinimumSize is lowered first, because otherwise the Height assignment would be clamped up
      // to it.
      if (this.MinimumSize.Height > iHeight)
        this.MinimumSize = new Size(this.MinimumSize.Width, iHeight);
      this.Height = iHeight;

    }

    /// <summary>
    /// Each property builds a new array of one row's label, angle spinner and color button.
    /// </summary>
    private Control[] TopControls { get {return new Control[]{labelTop, topAngle, topColor};}}
    private Control[] MidControls { get {return new Control[]{labelMiddle, middleAngle, middleColor};}}
    private Control[] BotControls { get {return new Control[]{labelBottom, bottomAngle, bottomColor};}}

    /// <summary>
    /// Shown only for gradient types.
    /// </summary>
    private Control[] MultiColorControls { get {return new Control[]{buttonSwapTopAndBottom, buttonColorGradient, buttonAnglesFromView};}}

    private void UpdateControlsVisibility()
    {
      if (m_bDoLocalize)
      {
        this.m_SetUpComponent.DoLocalize(this);
        m_bDoLocalize = false;
      }
      // Uses the dropdown's current index rather than the field, so it also works before the field
      // is set.
      int iBackgroundColorType = typeDropdown.SelectedIndex;
      tableLayoutPanel1.SuspendLayout();
      // All row controls are removed, then only those needed for the chosen type are reinserted,
      // under suspended layout.
      Util.RemoveControls(this, tableLayoutPanel1, TopControls);
      Util.RemoveControls(this, tableLayoutPanel1, MidControls);
      Util.RemoveControls(this, tableLayoutPanel1, BotControls);
      // For a solid color, the bottom color button alone fills row 1 across all columns; otherwise
      // it takes one column.
      tableLayoutPanel1.SetColumnSpan(bottomColor , (0 == iBackgroundColorType) ? tableLayoutPanel1.ColumnCount : 1);
      // The dropdown index is cast directly to COLORTYPE; an index matching no case leaves the
      // color rows empty.
      switch ((V4RtKernel.V4RtKernel.COLORTYPE)iBackgroundColorType)
      {
        case V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_ONE:
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, bottomColor, 0, 1);
          break;
        case V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_TWO:
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, TopControls, 0, 1, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, BotControls, 0, 2, false);
          break;
        case V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_THREE:
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, TopControls, 0, 1, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, MidControls, 0, 2, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, BotControls, 0, 3, false);
          break;
        default:
          break;
      }
      
      // An index below 1 (solid, or -1 with nothing selected) hides the swap, preview and
      // from-view buttons; otherwise they go in from row 4 at full width.
      if (iBackgroundColorType < 1)
      {
        Util.RemoveControls(this, tableLayoutPanel1, MultiColorControls);
      }
      else
      {
        tableLayoutPanel1.SetColumnSpan(buttonSwapTopAndBottom, tableLayoutPanel1.ColumnCount);
        tableLayoutPanel1.SetColumnSpan(buttonAnglesFromView, tableLayoutPanel1.ColumnCount);
        Util.InsertControlInLayoutPanel(tableLayoutPanel1, MultiColorControls, 0, 4, true);
      }
      tableLayoutPanel1.ResumeLayout();
 
      // calculate control dimentions
      int iContentsHeight = TableLayoutPanelContentsHeight(tableLayoutPanel1);
      tableLayoutPanel1.Height = iContentsHeight;

      int iBottomEdge = tableLayoutPanel1.Bounds.Bottom + tableLayoutPanel1.Margin.Bottom + tableLayoutPanel1.Padding.Bottom;
      if (this.MinimumSize.Height > iBottomEdge)
        this.MinimumSize = new Size(this.MinimumSize.Width, iBottomEdge);
      this.Height = iBottomEdge;

      // Visible color buttons are repainted so their back colors show after the rearrangement.
      if (topColor.Visible)
        topColor.Refresh();
      if (middleColor.Visible)
        middleColor.Refresh();
      if (bottomColor.Visible)
        bottomColor.Refresh();
    }
    public CFlamingoNXtArDoc Doc
    {
      get {return m_doc;}
    }

    public int Which
    {
      get {return m_iWhich;}
    }

    /// <summary>
    /// Turns the spinners' degrees into radians, e.g. 45 becomes about 0.7854.
    /// </summary>
    public void CollectSettings()
    {
      m_fBotAng = (float)((float)Decimal.ToSingle(bottomAngle.Value)) * (float)OnUtil.On_PI / 180.0F;
      m_fMidAng = (float)((float)Decimal.ToSingle(middleAngle.Value)) * (float)OnUtil.On_PI / 180.0F;
      m_fTopAng = (float)((float)Decimal.ToSingle(topAngle.Value)) * (float)OnUtil.On_PI / 180.0F;
    }
    /// <summary>
    /// Colors are compared by RGB only; angles by exact float equality.
    /// </summary>
    public bool Changed()
    {
      return ((m_siBackgroundColorType != m_iBackgroundColorType) ||
        !Util.ArNxtColorCompareRGB(m_sColorBot, m_ColorBot) || 
        !Util.ArNxtColorCompareRGB(m_sColorMid, m_ColorMid) || 
        !Util.ArNxtColorCompareRGB(m_sColorTop, m_ColorTop) || 
        m_sfBotAng != m_fBotAng ||
        m_sfMidAng != m_fMidAng ||
        m_sfTopAng != m_fTopAng 
        );
    }
    /// <summary>
    /// CollectSettings runs first so that typed but uncommitted spinner values count. One changed
    /// value writes the type, all angles and all colors back.
    /// </summary>
    public void CommitChanges()
    {
      CollectSettings();
      if (Changed())
      {
        Doc.SetBackgroundColorType(m_iBackgroundColorType, Which);
        Doc.SetGradientAngle(m_fBotAng,0, Which);
        Doc.SetGradientAngle(m_fMidAng,1, Which);
        Doc.SetGradientAngle(m_fTopAng,2, Which);
        Doc.SetBackgroundColor(ref m_ColorBot, 0, Which);
        Doc.SetBackgroundColor(ref m_ColorMid, 1, Which);
        Doc.SetBackgroundColor(ref m_ColorTop, 2, Which);
        Doc.SetRhinoDocModifiedFlag(true);

      }
    }
    /// <summary>
    /// The button is recolored only when the picker returns true and the RGB differs from the color
    /// before picking.
    /// </summary>
    private void PickColor(ref ArNxtColor color, ref System.Windows.Forms.Button btn)
    {
      ArNxtColor tempColor = color;
      if (Util.ColorPicker(this, ref color) &&
          !Util.ArNxtColorCompareRGB(tempColor, color))
      {
        btn.BackColor = Util.ArNxtColorToDrawColor(color);
      }
    }
    private void topColor_Click(object sender, System.EventArgs e)
    {
      PickColor(ref m_ColorTop, ref topColor);
    }
    private void middleColor_Click(object sender, System.EventArgs e)
    {
      PickColor(ref m_ColorMid, ref middleColor);
    }
    private void bottomColor_Click(object sender, System.EventArgs e)
    {
      PickColor(ref m_ColorBot, ref bottomColor);
    }
    /// <summary>
    /// Keeps the field and the preview's two-color mode in step with the dropdown, then rebuilds
    /// the rows.
    /// </summary>
    private void typeDropdown_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      m_iBackgroundColorType = typeDropdown.SelectedIndex;
      this.buttonColorGradient.TwoColorGradient = (m_iBackgroundColorType == 1);
      UpdateControlsVisibility();
    }
    /// <summary>
    /// Stores radians and raises the middle spinner's maximum so middle cannot exceed top.
    /// </summary>
    private void topAngle_ValueChanged(object sender, System.EventArgs e)
    {
      m_fTopAng = (float)((float)Decimal.ToSingle(topAngle.Value)) * (float)OnUtil.On_PI / 180.0F;
      middleAngle.Maximum = topAngle.Value;
    }
    /// <summary>
    /// The middle value bounds both neighbours: it is the top spinner's minimum and the bottom
    /// spinner's maximum.
    /// </summary>
    private void middleAngle_ValueChanged(object sender, System.EventArgs e)
    {
      m_fMidAng = (float)((float)Decimal.ToSingle(middleAngle.Value)) * (float)OnUtil.On_PI / 180.0F;
      topAngle.Minimum = middleAngle.Value;
      bottomAngle.Maximum = middleAngle.Value;
    }
    /// <summary>
    /// Stores radians and sets the middle spinner's minimum so middle cannot go below bottom.
    /// </summary>
    private void bottomAngle_ValueChanged(object sender, System.EventArgs e)
    {
      m_fBotAng = (float)((float)Decimal.ToSingle(bottomAngle.Value)) * (float) OnUtil.On_PI / 180.0F;
      middleAngle.Minimum = bottomAngle.Value;
    }
    /// <summary>
    /// Swaps only the top and bottom colors, both as displayed and as stored; the middle color and
    /// all angles stay.
    /// </summary>
    private void buttonSwapTopAndBottom_Click(object sender, System.EventArgs e)
    {
      Color tmpCol = bottomColor.BackColor;
      bottomColor.BackColor = topColor.BackColor;
      topColor.BackColor = tmpCol;      
      ArNxtColor tmpArCol = m_ColorBot;
      m_ColorBot = m_ColorTop;
      m_ColorTop = tmpArCol;
    }
    /// <summary>
    /// Uses the active view without a document; on success the spinners are reloaded from the new
    /// angles, which also reapplies the ordering limits.
    /// </summary>
    private void buttonAnglesFromView_Click(object sender, System.EventArgs e)
    {
      // Suggest based on current view angle
      if (Util.AltitudeAnglesFromView(null, false, out this.m_fTopAng, out this.m_fMidAng, out this.m_fBotAng))
      {
        InitNumericControlValues();
      }
    }

    /// <summary>
    /// Disposes the container holding the setup and help components before base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();

        base.Dispose(disposing);
    
    }
    #region Component Designer generated code
    // Required by the Windows Form Designer
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Each button's back color mirrors the matching m_Color field.
    /// </summary>
    public System.Windows.Forms.Button topColor;
    public System.Windows.Forms.Button middleColor;
    public System.Windows.Forms.Button bottomColor;
    /// <summary>
    /// Spinners show degrees with two decimals within -90 to 90, further bounded by their
    /// neighbours' values.
    /// </summary>
    public MIROZO.WinForms.RMAUINumericUpDown middleAngle;
    public MIROZO.WinForms.RMAUINumericUpDown bottomAngle;
    public MIROZO.WinForms.RMAUINumericUpDown topAngle;

    /// <summary> 
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor. The Forms designer might
    /// not be able to load this method if it was changed manually.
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
        this.topColor.Click += new System.EventHandler(this.topColor_Click);
        // 
        // middleColor
        // 
        resources.ApplyResources(this.middleColor, "middleColor");
        this.middleColor.Name = "middleColor";
        this.middleColor.UseVisualStyleBackColor = true;
        this.middleColor.Click += new System.EventHandler(this.middleColor_Click);
        // 
        // bottomColor
        // 
        resources.ApplyResources(this.bottomColor, "bottomColor");
        this.bottomColor.Name = "bottomColor";
        this.bottomColor.UseVisualStyleBackColor = true;
        this.bottomColor.Click += new System.EventHandler(this.bottomColor_Click);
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
        this.typeDropdown.SelectedIndexChanged += new System.EventHandler(this.typeDropdown_SelectedIndexChanged);
        // 
        // buttonSwapTopAndBottom
        // 
        resources.ApplyResources(this.buttonSwapTopAndBottom, "buttonSwapTopAndBottom");
        this.tableLayoutPanel1.SetColumnSpan(this.buttonSwapTopAndBottom, 3);
        this.buttonSwapTopAndBottom.MinimumSize = new System.Drawing.Size(106, 23);
        this.buttonSwapTopAndBottom.Name = "buttonSwapTopAndBottom";
        this.buttonSwapTopAndBottom.UseVisualStyleBackColor = true;
        this.buttonSwapTopAndBottom.Click += new System.EventHandler(this.buttonSwapTopAndBottom_Click);
        // 
        // buttonAnglesFromView
        // 
        resources.ApplyResources(this.buttonAnglesFromView, "buttonAnglesFromView");
        this.tableLayoutPanel1.SetColumnSpan(this.buttonAnglesFromView, 3);
        this.buttonAnglesFromView.MinimumSize = new System.Drawing.Size(106, 23);
        this.buttonAnglesFromView.Name = "buttonAnglesFromView";
        this.buttonAnglesFromView.UseVisualStyleBackColor = true;
        this.buttonAnglesFromView.Click += new System.EventHandler(this.buttonAnglesFromView_Click);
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
        this.middleAngle.ValueChanged += new System.EventHandler(this.middleAngle_ValueChanged);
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
        this.bottomAngle.ValueChanged += new System.EventHandler(this.bottomAngle_ValueChanged);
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
        this.topAngle.ValueChanged += new System.EventHandler(this.topAngle_ValueChanged);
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

    private System.Windows.Forms.Label labelColorType;
    private System.Windows.Forms.Label labelTop;
    private System.Windows.Forms.Label labelMiddle;
    private System.Windows.Forms.Label labelBottom;
    public System.Windows.Forms.ComboBox typeDropdown;
    private System.Windows.Forms.Button buttonSwapTopAndBottom;
    /// <summary>
    /// Draws the gradient preview from the buddy spinners; its two-color mode is on only for type
    /// index 1.
    /// </summary>
    private MIROZO.WinForms.RMAUIColorGradientAnglesButton buttonColorGradient;
    private Button buttonAnglesFromView;
    private TableLayoutPanel tableLayoutPanel1;

  }


}
