/*
 * Edits the active document's background color settings for the parent's Which value: an intensity
 * multiplier, a color type (solid, two-color or three-color gradient), up to three colors and
 * three gradient angles. ResetControls copies every stored value into the controls. Each event
 * handler writes one edit back, marks the host document modified, and sometimes reloads
 * everything. The shared m_bSuspendControlNotify flag separates programmatic fills from user
 * edits, so change events raised while the code fills controls are not written back.
 * EnableColorControls rebuilds the table layout so that only the rows the chosen color type uses
 * are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using FlamingoNXt;
using V4RtKernel;
using MIROZO.OpenNURBS;
using MIROZO.WinForms;
using TallaVel;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Every document read and write is keyed by Which, which goes through the parent control, so the
  /// parent must be supplied through the public constructor.
  /// </summary>
  public class FlamingoNXtUserControlLightingColors : UserControl
  {
    #region Member Variables

    /// <summary>
    /// Component acts as Setup Dialog and OnUpdate logic for controls.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent = null;

    /// <summary>
    /// Controls F1/Help key
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    Rhino.UI.Help.HelpComponent m_HelpComponent;

    /// <summary>
    /// User control.
    /// </summary>
    protected FlamingoNXtDockBarUserControlLighting m_LightingUserControl = null;

    /// <summary>
    /// Suspend value-changed behaviors when a programmatic change is made 
    /// instead of a user-initiated change.
    /// </summary>
    protected bool m_bSuspendControlNotify;

    /// <summary>
    /// Localize the controls the first time they are laid out.
    /// </summary>
    protected bool m_bDoLocalize = true;
    #endregion


    #region Constructors

    /// <summary>
    /// Parameterless constructor; use the constructor that takes the parent control.
    /// </summary>
    private FlamingoNXtUserControlLightingColors()
      : base()
    {
      // Leaves m_LightingUserControl null and skips the setup, help and dropdown work of the
      // public constructor, so Which cannot be read on an instance built this way.
      this.InitializeComponent();
    }

    /// <summary>
    /// Startup constructor for user controls.
    /// </summary>
    /// <param name="lightingUserControl"></param>
    public FlamingoNXtUserControlLightingColors(FlamingoNXtDockBarUserControlLighting lightingUserControl)
      : base()
    {
      // Preset member variables
      this.m_LightingUserControl = lightingUserControl;

      // Layout this control
      this.InitializeComponent();
      // Init color gradient buttons
      buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kTopAngle, topAngle);
      // Together with the lines around it, this pairs each angle slot of the gradient preview
      // button with its spin box; InitializeComponent must already have created both.
      buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kMidAngle, middleAngle);
      buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kBottomAngle, bottomAngle);

      // Initialize component
      if (this.components == null) this.components = new System.ComponentModel.Container();
      // The container, made just above if InitializeComponent left none, owns the setup and help
      // components, so Dispose releases them along with it.
      this.m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(this.components);
      // Attaching this control lets EnableColorControls call DoLocalize on it during the first
      // layout.
      this.m_SetUpComponent.AttachedToUserControl = this;

      // Initialize context help
      this.m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_CONTROL_PANEL_LIGHTING_COLOR", true, this.components);


      // The item order must match the COLORTYPE values, because SelectedIndex is stored in the
      // document as the color type and cast back to COLORTYPE in EnableColorControls.
      string[] sColorTypes = new string[] {
          FlamingoNXtNet.UI.Localization.LocalizeString("Solid Color", 757), FlamingoNXtNet.UI.Localization.LocalizeString("Two-color Gradient", 758),
          FlamingoNXtNet.UI.Localization.LocalizeString("Three-color Gradient", 759)};
      // Adding items selects none, so SelectedIndex stays -1 until ResetControls sets it from the
      // document.
      typeDropdown.Items.AddRange(sColorTypes);
    }

    #endregion


    #region Accessors

    /// <summary>
    /// The parent user-control
    /// </summary>
    public FlamingoNXtDockBarUserControlLighting LightingUserControl
    {
      get { return m_LightingUserControl; }
    }

    /// <summary>
    /// The 'Which' value of the parent user-control.
    /// </summary>
    public int Which
    {
      // Read through the parent on every access, so each document call in this class follows the
      // parent's current Which value.
      get { return LightingUserControl.Which; }
    }
    #endregion


    #region Methods

    /// <summary>
    /// Updates the controls from the values stored in the document.
    /// </summary>
    public void ResetControls(ref CFlamingoNXtArDoc doc)
    {
      // Setting control values below raises their change handlers, which can call back into
      // ResetControls through DoPostValueChanged. While the flag is set, those handlers get null
      // from OkayToProcessValueChanged and do nothing.
      if (!this.m_bSuspendControlNotify)
      {
        this.m_bSuspendControlNotify = true;
        // A null document leaves every control as it is, but the flag is still cleared below.
        if (doc != null)
        {
          ColorIntensity.Value = Util.ClampDecimal(doc.GetBgMultiplier(Which));
          // This assignment drives which rows EnableColorControls shows; the stored type must be a
          // valid item index, or the ComboBox rejects it.
          typeDropdown.SelectedIndex = doc.GetBackgroundColorType(Which);

          float top, mid, bottom;
          // On success only top and bottom go to the preview button as its view marks, and mid is
          // not used here; on failure both marks are zeroed.
          if (Util.AltitudeAnglesFromView(doc, true, out top, out mid, out bottom))
          {
            buttonColorGradient.ViewTop = top;
            buttonColorGradient.ViewBottom = bottom;
          }
          else
          {
            buttonColorGradient.ViewTop = 0;
            buttonColorGradient.ViewBottom = 0;
          }
          buttonColorGradient.TwoColorGradient = (doc.GetBackgroundColorType(Which) == (int)V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_TWO);

          // InitNumericControlValues saves and restores the flag itself, so it is still set when
          // this call returns.
          InitNumericControlValues(doc);
          EnableColorControls(doc);
        }
        // Cleared only after every assignment above, so none of them is written back to the
        // document.
        this.m_bSuspendControlNotify = false;
      }
    }

    /// <summary>
    /// Loads the three stored angles (radians) into the spin boxes as degrees, then chains their
    /// limits so that top &gt;= middle &gt;= bottom. For example, top 45, middle 0 and bottom -45
    /// give topAngle 0..90, middleAngle -45..45 and bottomAngle -90..0.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    void InitNumericControlValues(CFlamingoNXtArDoc doc)
    {
      // Restores the caller's state instead of clearing it, so a call from ResetControls stays
      // suppressed until ResetControls ends.
      bool bPreviousState = m_bSuspendControlNotify;
      m_bSuspendControlNotify = true;
      try
      {
        float top = 0, mid = 0, bottom = 0;
        // The document stores angles in radians; Util.RadianToDegree converts them for the
        // degree-based spin boxes.
        top = doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_TOP, Which);
        mid = doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_MID, Which);
        bottom = doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_BOTTOM, Which);

        // Init Angle numeric controls
        Util.InitNumericUpDownControl(bottomAngle, -90, 90, Util.RadianToDegree(bottom));
        Util.InitNumericUpDownControl(middleAngle, -90, 90, Util.RadianToDegree(mid));
        Util.InitNumericUpDownControl(topAngle, -90, 90, Util.RadianToDegree(top));
        // Limits are chained only after all three values are loaded within the full -90..90 range,
        // so no value is clamped against a neighbour not yet updated.
        topAngle.Minimum = middleAngle.Value;
        middleAngle.Maximum = topAngle.Value;
        middleAngle.Minimum = bottomAngle.Value;
        bottomAngle.Maximum = middleAngle.Value;
      }
      catch (Exception e)
      { Debug.WriteLine(e.ToString()); }
      // Placed after the try, so an exception, which only goes to debug output, cannot leave
      // notifications suppressed.
      m_bSuspendControlNotify = bPreviousState;
    }

    /// <summary>
    /// Enables or disables controls based on whether the type is
    /// solid color, two-color gradient or three-color gradient
    /// </summary>
    private void EnableColorControls(CFlamingoNXtArDoc doc)
    {
      // Localization runs on the first layout pass only, before any controls are moved between
      // rows.
      if (m_bDoLocalize)
      {
        this.m_SetUpComponent.DoLocalize(this);
        m_bDoLocalize = false;
      }
      int index = typeDropdown.SelectedIndex;

      // Layout is suspended while rows are removed and reinserted, so the table lays out once, at
      // ResumeLayout.
      tableLayoutPanel1.SuspendLayout();

      // All three color rows are removed first, so each type starts from an empty set; the switch
      // then puts back only the rows that type uses.
      Util.RemoveControls(this, tableLayoutPanel1, this.TopControls);
      Util.RemoveControls(this, tableLayoutPanel1, this.MidControls);
      Util.RemoveControls(this, tableLayoutPanel1, this.BotControls);

      // A solid color shows the bottom color button alone, spanning every column; gradient types
      // restore it to one column beside its label and angle.
      tableLayoutPanel1.SetColumnSpan(bottomColor, (index == (int)V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_ONE) ? tableLayoutPanel1.ColumnCount : 1);

      switch ((V4RtKernel.V4RtKernel.COLORTYPE)index)
      {
        case V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_ONE:
          // Solid color puts that lone button at column 0, row 2, where the top row sits for
          // gradients.
          Util.InsertControlInLayoutPanel(this.tableLayoutPanel1, bottomColor, 0, 2);
          break;

        case V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_TWO:
          // Two colors use rows 2 and 3 for the top and bottom rows; the middle row stays removed.
          Util.InsertControlInLayoutPanel(this.tableLayoutPanel1, TopControls, 0, 2, false);
          Util.InsertControlInLayoutPanel(this.tableLayoutPanel1, BotControls, 0, 3, false);
          break;

        case V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_THREE:
          // Three colors fill rows 2 to 4 with the top, middle and bottom rows.
          Util.InsertControlInLayoutPanel(this.tableLayoutPanel1, TopControls, 0, 2, false);
          Util.InsertControlInLayoutPanel(this.tableLayoutPanel1, MidControls, 0, 3, false);
          Util.InsertControlInLayoutPanel(this.tableLayoutPanel1, BotControls, 0, 4, false);
          break;
      }

      // Gradient types get the swap, preview and view-angle buttons from row 5; any index below
      // COLORTYPE_TWO has them removed.
      if (index >= (int)V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_TWO)
      {
        tableLayoutPanel1.SetColumnSpan(buttonSwapTopAndBottom, tableLayoutPanel1.ColumnCount);
        tableLayoutPanel1.SetColumnSpan(buttonAnglesFromView, tableLayoutPanel1.ColumnCount);

        Util.InsertControlInLayoutPanel(this.tableLayoutPanel1, this.MultiColorControls, 0, 5, true);
      }
      else
      {
        Util.RemoveControls(this, tableLayoutPanel1, this.MultiColorControls);
      }

      tableLayoutPanel1.ResumeLayout();

      // A null document falls back to the active one; if there is none, the buttons keep their
      // current colors.
      if (doc == null)
        doc = Util.ActiveDoc();

      if (doc != null)
      {
        // All three buttons are colored even when hidden, so a later type change shows the right
        // colors at once.
        UpdateColorButtonBackground(topColor, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_TOP, doc);
        UpdateColorButtonBackground(middleColor, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_MIDDLE, doc);
        UpdateColorButtonBackground(bottomColor, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_BOTTOM, doc);
      }

      if (topColor.Visible)
        topColor.Refresh();
      if (middleColor.Visible)
        middleColor.Refresh();
      if (bottomColor.Visible)
        bottomColor.Refresh();
    }

    /// <summary>
    /// Each of these properties builds a new array on every read. A color row is its label, angle
    /// spin box and color button, which are inserted and removed together.
    /// </summary>
    private Control[] TopControls { get { return new Control[] { labelTop, topAngle, topColor }; } }
    private Control[] MidControls { get { return new Control[] { labelMiddle, middleAngle, middleColor }; } }
    private Control[] BotControls { get { return new Control[] { labelBottom, bottomAngle, bottomColor }; } }
    private Control[] MultiColorControls { get { return new Control[] { buttonSwapTopAndBottom, buttonColorGradient, buttonAnglesFromView }; } }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      // Make sure the button color matches that of the currently active document when we show
      if (this.Visible)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (doc != null)
        {
          // Only the bottom button is updated here, with the literal color index 0.
          UpdateColorButtonBackground(bottomColor, 0, doc);
        }
      }
    }

    /// <summary>
    /// Starts from the system button-face color, which is also the result when doc is null.
    /// Otherwise that color, with alpha 255, is the initial value that GetBackgroundColor fills
    /// through its ref argument.
    /// </summary>
    private void UpdateColorButtonBackground(Button btn, int iColor, CFlamingoNXtArDoc doc)
    {
      Color clr = SystemColors.ButtonFace;
      if (doc != null)
      {
        ArNxtColor ray_clr = new ArNxtColor(clr.R, clr.G, clr.B, 255);
        doc.GetBackgroundColor(ref ray_clr, iColor, Which);
        clr = Util.ArNxtColorToDrawColor(ray_clr);
      }
      btn.BackColor = clr;
    }


    /// <summary>
    /// Gate for the value-changed handlers: returns null while controls are being filled or when
    /// there is no active document, and each handler ignores the event on null.
    /// </summary>
    private CFlamingoNXtArDoc OkayToProcessValueChanged()
    {
      return m_bSuspendControlNotify ? null : Util.ActiveDoc();
    }

    /// <summary>
    /// Shared tail of every edit: marks the host document modified, then, if asked, reloads every
    /// control; handlers whose change affects other controls pass true.
    /// </summary>
    private void DoPostValueChanged(ref CFlamingoNXtArDoc doc, bool bResetControls)
    {
      if (doc != null)
        doc.SetRhinoDocModifiedFlag(true);
      if (bResetControls)
        this.ResetControls(ref doc);
    }
    #endregion


    #region Event Handlers

    private void ColorIntensity_ValueChanged(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OkayToProcessValueChanged();
      if (doc != null)
      {
        // The spin box's decimal value is narrowed to float for the document; the reload that
        // follows reads it back through ClampDecimal.
        doc.SetBgMultiplier(decimal.ToSingle(ColorIntensity.Value), Which);
        DoPostValueChanged(ref doc, true);
      }
    }

    private void typeDropdown_SelectedIndexChanged(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OkayToProcessValueChanged();
      if (doc != null)
      {
        // The index is stored as the color type, and the reload below rebuilds the layout for it.
        doc.SetBackgroundColorType(typeDropdown.SelectedIndex, Which);
        buttonColorGradient.TwoColorGradient = (((int)V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_TWO) == typeDropdown.SelectedIndex);
        DoPostValueChanged(ref doc, true);

        // Repainted after the reload, so the preview reflects the new type.
        if (buttonColorGradient.Visible)
          buttonColorGradient.Refresh();
      }
    }

    /// <summary>
    /// Stores the new top angle in radians (degrees × π / 180, so 45 gives about 0.785).
    /// </summary>
    private void topAngle_ValueChanged(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OkayToProcessValueChanged();
      if (doc != null)
      {
        doc.SetGradientAngle(decimal.ToSingle(topAngle.Value) * (float)OnUtil.On_PI / 180.0f,
                                (int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_TOP, Which);
        // For three colors, the new top becomes the middle spin box's upper limit. Otherwise, a
        // stored middle above the new top is moved to the midpoint of top and bottom: top 10° and
        // bottom -30° put it at -10°.
        if (typeDropdown.SelectedIndex == (int)V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_THREE)
          middleAngle.Maximum = topAngle.Value;
        else if (doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_MID, Which) > doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_TOP, Which))
          doc.SetGradientAngle((doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_TOP, Which) + doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_BOTTOM, Which)) * 0.5f, (int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_MID, Which);

        // No full reload here, so the other spin boxes keep their values and limits.
        DoPostValueChanged(ref doc, false);
      }
    }

    /// <summary>
    /// A new middle value narrows both neighbours: middle 20 lets bottom go up to 20 and top down
    /// to 20.
    /// </summary>
    private void middleAngle_ValueChanged(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OkayToProcessValueChanged();
      if (doc != null)
      {
        doc.SetGradientAngle(decimal.ToSingle(middleAngle.Value) * (float)OnUtil.On_PI / 180.0f,
                                (int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_MID, Which);
        bottomAngle.Maximum = middleAngle.Value;
        topAngle.Minimum = middleAngle.Value;
        DoPostValueChanged(ref doc, false);
      }
    }

    private void bottomAngle_ValueChanged(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OkayToProcessValueChanged();
      if (doc != null)
      {
        doc.SetGradientAngle(decimal.ToSingle(bottomAngle.Value) * (float)OnUtil.On_PI / 180.0f,
                                (int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_BOTTOM, Which);
        // This mirrors topAngle_ValueChanged. Raising bottom to 30 with stored middle 10 and top
        // 60 moves the stored middle to 45.
        if (typeDropdown.SelectedIndex == (int)V4RtKernel.V4RtKernel.COLORTYPE.COLORTYPE_THREE)
          middleAngle.Minimum = bottomAngle.Value;
        else if (doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_MID, Which) < doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_BOTTOM, Which))
          doc.SetGradientAngle((doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_TOP, Which) + doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_BOTTOM, Which)) * 0.5f, (int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_MID, Which);

        DoPostValueChanged(ref doc, false);
      }
    }

    /// <summary>
    /// Returns true only when the picker reports a choice and its RGB differs from the starting
    /// color. Picking the same RGB counts as no change, so nothing is stored and the document is
    /// not marked modified.
    /// </summary>
    private bool PickColor(ref ArNxtColor color)
    {
      ArNxtColor color_in = color;
      if (Util.ColorPicker(this, ref color) && false == Util.ArNxtColorCompareRGB(color_in, color))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Starts the picker from the stored top color. On a real change the button shows the new color
    /// at once and the document stores it, without a full reload; the middle and bottom handlers
    /// below work the same way.
    /// </summary>
    private void topColor_Click(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      if (doc != null)
      {
        ArNxtColor ray_color = new ArNxtColor();
        doc.GetBackgroundColor(ref ray_color, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_TOP, Which);
        if (PickColor(ref ray_color))
        {
          topColor.BackColor = Util.ArNxtColorToDrawColor(ray_color);
          doc.SetBackgroundColor(ref ray_color, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_TOP, Which);
          DoPostValueChanged(ref doc, false);
        }
      }
    }
    private void middleColor_Click(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      if (doc != null)
      {
        ArNxtColor ray_color = new ArNxtColor();
        doc.GetBackgroundColor(ref ray_color, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_MIDDLE, Which);
        if (PickColor(ref ray_color))
        {
          middleColor.BackColor = Util.ArNxtColorToDrawColor(ray_color);
          doc.SetBackgroundColor(ref ray_color, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_MIDDLE, Which);
          DoPostValueChanged(ref doc, false);
        }
      }
    }

    private void bottomColor_Click(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      if (doc != null)
      {
        ArNxtColor ray_color = new ArNxtColor();
        doc.GetBackgroundColor(ref ray_color, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_BOTTOM, Which);
        if (PickColor(ref ray_color))
        {
          bottomColor.BackColor = Util.ArNxtColorToDrawColor(ray_color);
          doc.SetBackgroundColor(ref ray_color, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_BOTTOM, Which);
          DoPostValueChanged(ref doc, false);
        }
      }
    }

    /// <summary>
    /// Swaps both the buttons' shown colors and the document's stored top and bottom colors; the
    /// middle color is untouched.
    /// </summary>
    private void buttonSwapTopAndBottom_Click(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      if (doc != null)
      {
        // swap the button representations
        Color colTemp = bottomColor.BackColor;
        bottomColor.BackColor = topColor.BackColor;
        topColor.BackColor = colTemp;

        // swap the corresponding colors within the document
        ArNxtColor color_top = new ArNxtColor(), color_bottom = new ArNxtColor();

        // Both colors are read before either is written, so the second write does not pick up the
        // first.
        doc.GetBackgroundColor(ref color_top, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_TOP, Which);
        doc.GetBackgroundColor(ref color_bottom, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_BOTTOM, Which);

        doc.SetBackgroundColor(ref color_top, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_BOTTOM, Which);
        doc.SetBackgroundColor(ref color_bottom, (int)V4RtKernel.V4RtKernel.BACKGROUNDCOLORINDEX.BACKGROUNDCOLORINDEX_TOP, Which);
        DoPostValueChanged(ref doc, false);
      }
    }

    /// <summary>
    /// Replaces the three stored angles with ones derived from the current view, then reloads the
    /// spin boxes. If no view angles are available, only the preview's view marks are zeroed and
    /// the document is not changed.
    /// </summary>
    private void buttonAnglesFromView_Click(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OkayToProcessValueChanged();
      if (doc != null)
      {
        float top, mid, bottom;
        top = doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_TOP, Which);
        mid = doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_MID, Which);
        bottom = doc.GetGradientAngle((int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_BOTTOM, Which);
        if (Util.AltitudeAnglesFromView(doc, false, out top, out mid, out bottom))
        {
          buttonColorGradient.ViewTop = top;
          buttonColorGradient.ViewBottom = bottom;
          // Stored as returned, in the same units GetGradientAngle gives back, which
          // InitNumericControlValues converts to degrees.
          doc.SetGradientAngle(top, (int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_TOP, Which);
          doc.SetGradientAngle(mid, (int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_MID, Which);
          doc.SetGradientAngle(bottom, (int)FlamingoNXt.FlamingoNXt.ANGLE.ANGLE_BOTTOM, Which);
          // Runs with notifications suppressed inside InitNumericControlValues, so the angle
          // handlers do not write the angles back a second time.
          InitNumericControlValues(doc);
          DoPostValueChanged(ref doc, false);
        }
        else
        {
          buttonColorGradient.ViewTop = 0;
          buttonColorGradient.ViewBottom = 0;
        }

        if (buttonColorGradient.Visible)
          buttonColorGradient.Refresh();
      }
    }

    #endregion


    #region Windows Form Designer generated code

    /// <summary>
    /// Also holds the setup and help components added in the constructor.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private MIROZO.WinForms.RMAUINumericUpDown middleAngle;
    private MIROZO.WinForms.RMAUINumericUpDown bottomAngle;
    private MIROZO.WinForms.RMAUINumericUpDown topAngle;
    private System.Windows.Forms.Button topColor;
    private System.Windows.Forms.Button middleColor;
    private MIROZO.WinForms.RMAUINumericUpDown ColorIntensity;
    private System.Windows.Forms.Button bottomColor;
    private System.Windows.Forms.ComboBox typeDropdown;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label labelTop;
    private System.Windows.Forms.Label labelColorType;
    private System.Windows.Forms.Label labelMiddle;
    private System.Windows.Forms.Label labelBottom;
    private MIROZO.WinForms.RMAUIColorGradientAnglesButton buttonColorGradient;
    private System.Windows.Forms.Button buttonSwapTopAndBottom;
    private System.Windows.Forms.Button buttonAnglesFromView;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    /// <summary>
    /// The designer gives the three angle spin boxes -90..90 with two decimals, the intensity spin
    /// box a maximum of 1000000, and the preview ±0.7853982 radians (±45°). It puts every control
    /// in a fixed cell, which EnableColorControls later rearranges.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingColors));
      this.middleAngle = new MIROZO.WinForms.RMAUINumericUpDown();
      this.bottomAngle = new MIROZO.WinForms.RMAUINumericUpDown();
      this.topAngle = new MIROZO.WinForms.RMAUINumericUpDown();
      this.topColor = new System.Windows.Forms.Button();
      this.middleColor = new System.Windows.Forms.Button();
      this.ColorIntensity = new MIROZO.WinForms.RMAUINumericUpDown();
      this.bottomColor = new System.Windows.Forms.Button();
      this.typeDropdown = new System.Windows.Forms.ComboBox();
      this.label5 = new System.Windows.Forms.Label();
      this.labelTop = new System.Windows.Forms.Label();
      this.labelColorType = new System.Windows.Forms.Label();
      this.labelMiddle = new System.Windows.Forms.Label();
      this.labelBottom = new System.Windows.Forms.Label();
      this.buttonColorGradient = new MIROZO.WinForms.RMAUIColorGradientAnglesButton();
      this.buttonSwapTopAndBottom = new System.Windows.Forms.Button();
      this.buttonAnglesFromView = new System.Windows.Forms.Button();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.middleAngle)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bottomAngle)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.topAngle)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ColorIntensity)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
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
      // ColorIntensity
      // 
      resources.ApplyResources(this.ColorIntensity, "ColorIntensity");
      this.ColorIntensity.DecimalPlaces = 2;
      this.ColorIntensity.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
      this.ColorIntensity.Name = "ColorIntensity";
      this.ColorIntensity.ValueChanged += new System.EventHandler(this.ColorIntensity_ValueChanged);
      // 
      // bottomColor
      // 
      resources.ApplyResources(this.bottomColor, "bottomColor");
      this.bottomColor.Name = "bottomColor";
      this.bottomColor.UseVisualStyleBackColor = true;
      this.bottomColor.Click += new System.EventHandler(this.bottomColor_Click);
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
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // labelTop
      // 
      resources.ApplyResources(this.labelTop, "labelTop");
      this.labelTop.Name = "labelTop";
      // 
      // labelColorType
      // 
      resources.ApplyResources(this.labelColorType, "labelColorType");
      this.labelColorType.Name = "labelColorType";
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
      // buttonColorGradient
      // 
      this.buttonColorGradient.Border = 4;
      this.buttonColorGradient.BottomAngle = -0.7853982F;
      this.tableLayoutPanel1.SetColumnSpan(this.buttonColorGradient, 3);
      resources.ApplyResources(this.buttonColorGradient, "buttonColorGradient");
      this.buttonColorGradient.MidAngle = 0F;
      this.buttonColorGradient.Name = "buttonColorGradient";
      this.buttonColorGradient.TabStop = false;
      this.buttonColorGradient.TopAngle = 0.7853982F;
      this.buttonColorGradient.TwoColorGradient = false;
      this.buttonColorGradient.ViewBottom = -0.3F;
      this.buttonColorGradient.ViewTop = 0.3F;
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
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.buttonAnglesFromView, 0, 7);
      this.tableLayoutPanel1.Controls.Add(this.typeDropdown, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.labelBottom, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this.topColor, 2, 2);
      this.tableLayoutPanel1.Controls.Add(this.bottomColor, 2, 4);
      this.tableLayoutPanel1.Controls.Add(this.middleColor, 2, 3);
      this.tableLayoutPanel1.Controls.Add(this.bottomAngle, 1, 4);
      this.tableLayoutPanel1.Controls.Add(this.middleAngle, 1, 3);
      this.tableLayoutPanel1.Controls.Add(this.labelTop, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.label5, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.buttonColorGradient, 0, 6);
      this.tableLayoutPanel1.Controls.Add(this.buttonSwapTopAndBottom, 0, 5);
      this.tableLayoutPanel1.Controls.Add(this.ColorIntensity, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.labelColorType, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.labelMiddle, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this.topAngle, 1, 2);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.MinimumSize = new System.Drawing.Size(272, 134);
      this.Name = "FlamingoNXtUserControlLightingColors";
      ((System.ComponentModel.ISupportInitialize)(this.middleAngle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bottomAngle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.topAngle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ColorIntensity)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
