/*
 * Provides a WinForms panel for editing the color settings of one document background: an
 * intensity multiplier, a color type (solid, two-color or three-color gradient), and three
 * gradient angles and colors. The background edited is picked from the document by the lighting
 * dock bar's Which channel. ResetControls copies document values into the controls while
 * m_suspend_control_notify is set, so the ValueChanged and Click handlers ignore those writes.
 * Each handler writes the edited value back to the background and marks the Rhino document
 * modified, and some then call ResetControls. EnableColorControls rebuilds the table rows to fit
 * the selected color type. Angles are stored in radians and shown in degrees.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Rhino.Display;

namespace Flamingo.Windows.Legacy
{
  class FlamingoNXtUserControlLightingColors : UserControl
  {
    /// <summary>
    /// Built on the components container in the constructor and used once, by EnableColorControls,
    /// to localize the control.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    readonly FlamingoNXtSetupFormOrUserControlComponent m_set_up_component;
    readonly FlamingoNXtDockBarUserControlLighting m_lighting_user_control;
    /// <summary>
    /// True while code, rather than the user, is writing control values. While it is set,
    /// OkayToProcessValueChanged returns null so every handler returns at once, and ResetControls
    /// returns early instead of running a second time.
    /// </summary>
    bool m_suspend_control_notify;

    private System.ComponentModel.IContainer components;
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
    /// Cleared after the first EnableColorControls call, so DoLocalize runs only once per instance.
    /// </summary>
    bool m_do_localize = true;

    // Shouldn't get called
    private FlamingoNXtUserControlLightingColors()
    {
      InitializeComponent();
    }

    /// <param name="lightingUserControl">The Lighting DockBar User Control.</param>
    public FlamingoNXtUserControlLightingColors(FlamingoNXtDockBarUserControlLighting lightingUserControl)
    {
      // Stored before InitializeComponent so that Which and ActiveDoc can reach the dock bar
      // control.
      m_lighting_user_control = lightingUserControl;

      InitializeComponent();

      // This usercontrol needs to know about these array buddies so that it can draw the gradients
      buttonColorGradient.SetAngleBuddy(MIROZO.WinForms.RMAUIColorGradientAnglesButton.kWhichAngle.kTopAngle, topAngle);
      buttonColorGradient.SetAngleBuddy(MIROZO.WinForms.RMAUIColorGradientAnglesButton.kWhichAngle.kMidAngle, middleAngle);
      buttonColorGradient.SetAngleBuddy(MIROZO.WinForms.RMAUIColorGradientAnglesButton.kWhichAngle.kBottomAngle, bottomAngle);

      // The set-up component needs a container; Dispose disposes this same container.
      if (components == null)
      {
        components = new System.ComponentModel.Container();
      }

      m_set_up_component = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_set_up_component.AttachedToUserControl = this;

      // The entry order must match the numeric values of FlamingoBackgroundColorType, because
      // ResetControls casts ColorType to SelectedIndex and typeDropdown_SelectedIndexChanged casts
      // it back.
      string[] a =
      {
        Rhino.UI.Localization.LocalizeString("Solid Color", this, 107),
        Rhino.UI.Localization.LocalizeString("Two-color Gradient", this, 108),
        Rhino.UI.Localization.LocalizeString("Three-color Gradient", this, 109),
      };
      typeDropdown.Items.AddRange(a);
    }

    public FlamingoNXtDockBarUserControlLighting LightingUserControl
    {
      get { return m_lighting_user_control; }
    }

    public FlamingoBackgroundChannel Which
    {
      get { return LightingUserControl.Which; }
    }

    /// <summary>
    /// Returns null for a null document; every caller treats null as nothing to do.
    /// </summary>
    public FlamingoDocumentProperties.Background WhichBackground(FlamingoDoc doc)
    {
      if (null != doc)
      {
        return doc.Properties.GetBackground(Which);
      }
      return null;
    }

    // Need this for when the control loads before the document is active, such as
    // when the application itself is starting (specifically, when the docbar is visible
    // upon startup which is a state saved in the Rhino5 workspace)
    FlamingoDoc ActiveDoc
    {
      // Prefers the dock bar's document and falls back to the active Rhino document, wrapped by
      // FlamingoDoc.FromRhinoDoc.
      get
      {
        if (null != LightingUserControl)
        {
          return LightingUserControl.ActiveDoc;
        }

        var doc = Rhino.RhinoDoc.ActiveDoc;
        if (null != doc)
        {
          return FlamingoDoc.FromRhinoDoc(doc);
        }
        return null;
      }
    }

    public void ResetControls(FlamingoDoc doc)
    {
      // 30 May 2012 - Made into a class-wide bypass rather than a stack variable, because
      // one needs to wait at least until the UpdateUIFromDocument timer expires before it's
      // safe to set back to 'false'
      if (m_suspend_control_notify)
        return;

      // The flag is raised only after a background is found, so a null background leaves it
      // unchanged.
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }

      m_suspend_control_notify = true;

      // Controls
      //
      ColorIntensity.Value = Util.ClampDecimal(bg.Multiplier);
      // This raises SelectedIndexChanged, but the handler returns because the flag is set.
      typeDropdown.SelectedIndex = (int)bg.ColorType;

      // View-found angles
      float topAltitude, midAltitude, botAltitude;
      // When no view angles come back, both view markers on the gradient button are set to zero.
      if (FlamingoView.AltitudeAnglesFromView(doc, true, out topAltitude, out midAltitude, out botAltitude))
      {
        buttonColorGradient.ViewTop = topAltitude;
        buttonColorGradient.ViewBottom = botAltitude;
      }
      else
      {
        // some clamping
        buttonColorGradient.ViewTop = 0f;
        buttonColorGradient.ViewBottom = 0f;
      }

      // Info for the gradient button
      buttonColorGradient.TwoColorGradient = bg.ColorType == FlamingoBackgroundColorType.TwoColor;

      // We also need to update the values of the controls, i.e., so user can't
      // set bottom angle above top angle
      // 
      InitNumericControlValues(doc);

      // Now the color controls
      //
      EnableColorControls(doc);

      // Cleared last, so the nested InitNumericControlValues call restores true and does not end
      // the suppression early.
      m_suspend_control_notify = false;
    }

    /// <summary>
    /// Loads the three angle spinners from the background and chains their bounds so that top ≥
    /// middle ≥ bottom. It saves and restores the caller's flag value, so it works both inside
    /// ResetControls and on its own.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    void InitNumericControlValues(FlamingoDoc doc)
    {
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }

      bool oldValue = m_suspend_control_notify;
      m_suspend_control_notify = true;

      try
      {
        float topValue = bg.TopGradientAngle;
        float middleValue = bg.MiddleGradientAngle;
        float bottomValue = bg.BottomGradientAngle;

        // Each call first resets the spinner to the full -90..90 range, so bounds left over from
        // earlier values cannot clamp the new one.
        Util.InitNumericUpDownControl(bottomAngle, -90.0f, 90.0f, Util.RadianToDegree(bottomValue));
        Util.InitNumericUpDownControl(middleAngle, -90.0f, 90.0f, Util.RadianToDegree(middleValue));
        Util.InitNumericUpDownControl(topAngle, -90.0f, 90.0f, Util.RadianToDegree(topValue));

        // Example: top 45°, middle 10°, bottom -30° give topAngle.Minimum 10, middleAngle.Maximum
        // 45, middleAngle.Minimum -30 and bottomAngle.Maximum 10.
        topAngle.Minimum = middleAngle.Value;
        middleAngle.Maximum = topAngle.Value;
        middleAngle.Minimum = bottomAngle.Value;
        bottomAngle.Maximum = middleAngle.Value;
      }
      catch (Exception)
      {
      }
      // Restored after the catch, so an exception thrown above still leaves the flag as it was.
      m_suspend_control_notify = oldValue;
    }

    /// <summary>
    /// Rebuilds rows 2–5 of the table for the selected type, then repaints the color buttons from
    /// the document's current colors.
    /// </summary>
    void EnableColorControls(FlamingoDoc doc)
    {
      if (m_do_localize)
      {
        m_set_up_component.DoLocalize(this); // only one-time (below)
        m_do_localize = false;
      }

      // If nothing is selected the index is -1: no case matches, and the multi-color row is
      // removed.
      int index = typeDropdown.SelectedIndex;

      tableLayoutPanel1.SuspendLayout();

      // All three angle rows are removed first, so any switch between types starts from an empty
      // middle section.
      Util.RemoveControls(this, tableLayoutPanel1, TopControls);
      Util.RemoveControls(this, tableLayoutPanel1, MidControls);
      Util.RemoveControls(this, tableLayoutPanel1, BotControls);

      // In solid mode bottomColor is the only color button. It spans every column, and row 2 holds
      // it alone.
      tableLayoutPanel1.SetColumnSpan(bottomColor, index == 0 ? tableLayoutPanel1.ColumnCount : 1);

      switch (index)
      {
        case 0: // solid color gradient (forcibly, single) button is "bottomcolor"
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, bottomColor, 0, 2);
          break;
        case 1: // two-color gradient
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, TopControls, 0, 2, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, BotControls, 0, 3, false);
          break;
        case 2: // three-color
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, TopControls, 0, 2, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, MidControls, 0, 3, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, BotControls, 0, 4, false);
          break;
      }

      if (index >= 1) // two-color or three-color
      {
        tableLayoutPanel1.SetColumnSpan(buttonSwapTopAndBottom, tableLayoutPanel1.ColumnCount);
        tableLayoutPanel1.SetColumnSpan(buttonAnglesFromView, tableLayoutPanel1.ColumnCount);

        Util.InsertControlInLayoutPanel(tableLayoutPanel1, MultiColorControls, 0, 5, true);
      }
      else
      {
        Util.RemoveControls(this, tableLayoutPanel1, MultiColorControls);
      }

      tableLayoutPanel1.ResumeLayout();

      // Resurrect buttons' background colors
      //
      if (null == doc)
      {
        // A null document falls back to ActiveDoc, so the buttons can still be colored.
        doc = ActiveDoc;
      }

      if (null != doc)
      {
        UpdateColorButtonBackground(topColor, 2, doc);
        UpdateColorButtonBackground(middleColor, 1, doc);
        UpdateColorButtonBackground(bottomColor, 0, doc);
      }
      if (topColor.Visible)
        topColor.Refresh();
      if (middleColor.Visible)
        middleColor.Refresh();
      if (bottomColor.Visible)
        bottomColor.Refresh();
    }

    /// <summary>
    /// Each row is a label, an angle spinner and a color button. Every call returns a new array.
    /// </summary>
    Control[] TopControls { get { return new Control[] { labelTop, topAngle, topColor }; } }
    Control[] MidControls { get { return new Control[] { labelMiddle, middleAngle, middleColor }; } }
    Control[] BotControls { get { return new Control[] { labelBottom, bottomAngle, bottomColor }; } }
    Control[] MultiColorControls { get { return new Control[] { buttonSwapTopAndBottom, buttonColorGradient, buttonAnglesFromView }; } }

    /// <summary>
    /// Only the bottom button is refreshed here; in solid mode it is the only color button shown.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      if (!Visible)
        return;

      FlamingoDoc doc = ActiveDoc;
      if (null != doc)
      {
        UpdateColorButtonBackground(bottomColor, 0, doc);
      }
    }

    /// <summary>
    /// iColor 0 selects the bottom color, 1 the middle color, and any other value the top color.
    /// With no background the button gets the system button face color.
    /// </summary>
    void UpdateColorButtonBackground(System.Windows.Forms.Button btn, int iColor, FlamingoDoc doc)
    {
      Color backcolor = SystemColors.ButtonFace;
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null != bg)
      {
        Color4f c = (iColor == 1) ? bg.MiddleColor : ((iColor == 0) ? bg.BottomColor : bg.TopColor);
        backcolor = c.AsSystemColor();
      }
      btn.BackColor = backcolor;
    }

    /// <summary>
    /// Returns null while notifications are suspended or when there is no document, and callers use
    /// null as their signal to return.
    /// </summary>
    FlamingoDoc OkayToProcessValueChanged()
    {
      return m_suspend_control_notify ? null : ActiveDoc;
    }

    /// <summary>
    /// Passing true runs ResetControls, which reloads every control and relays out the rows; the
    /// angle and color handlers pass false.
    /// </summary>
    void DoPostValueChanged(FlamingoDoc doc, bool bResetControls)
    {
      if (null != doc) doc.RhinoDoc.Modified = true;

      if (bResetControls)
        ResetControls(doc);
    }

    void ColorIntensity_ValueChanged(object sender, System.EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      // Passing true to DoPostValueChanged reloads the spinner through Util.ClampDecimal.
      bg.Multiplier = Decimal.ToSingle(ColorIntensity.Value);

      DoPostValueChanged(doc, true);
    }

    void typeDropdown_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      // Passing true below makes ResetControls call EnableColorControls, which rebuilds the rows
      // for the new type.
      bg.ColorType = (FlamingoBackgroundColorType)typeDropdown.SelectedIndex;

      buttonColorGradient.TwoColorGradient = (typeDropdown.SelectedIndex == (int)FlamingoBackgroundColorType.TwoColor);

      DoPostValueChanged(doc, true);
      if (buttonColorGradient.Visible)
        buttonColorGradient.Refresh();
    }

    void topAngle_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      // Degrees to radians: 45 becomes 45·π/180 ≈ 0.7854.
      var angle = Decimal.ToSingle(topAngle.Value) * (float)Math.PI / 180f;
      bg.TopGradientAngle = angle;

      // With three colors the middle spinner is shown, so only its maximum is moved. Otherwise a
      // stored middle above the new top is reset to the midpoint: top 10°, bottom -30° and middle
      // 20° give a middle of -10°, computed in radians.
      if (typeDropdown.SelectedIndex == (int)FlamingoBackgroundColorType.ThreeColor)
        middleAngle.Maximum = topAngle.Value;
      else if (bg.MiddleGradientAngle > bg.TopGradientAngle)
        bg.MiddleGradientAngle = (bg.TopGradientAngle + bg.BottomGradientAngle) * 0.5f;

      DoPostValueChanged(doc, false); // don't need to reset "this" control
    }

    void middleAngle_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      var angle = Decimal.ToSingle(middleAngle.Value) * (float)Math.PI / 180f; // rads
      bg.MiddleGradientAngle = angle;

      // Moves the neighbours' bounds in every mode, so top and bottom cannot cross the middle.
      bottomAngle.Maximum = middleAngle.Value;
      topAngle.Minimum = middleAngle.Value;

      DoPostValueChanged(doc, false); // don't need to reset "this" control
    }

    void bottomAngle_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      var angle = Decimal.ToSingle(bottomAngle.Value) * (float)Math.PI / 180f; // rads
      bg.BottomGradientAngle = angle;

      // Mirrors the top-angle handler: it bounds the middle spinner below, or re-centres a stored
      // middle that falls under the new bottom.
      if (typeDropdown.SelectedIndex == (int)FlamingoBackgroundColorType.ThreeColor)
        middleAngle.Minimum = bottomAngle.Value;
      else if (bg.MiddleGradientAngle < bg.BottomGradientAngle)
        bg.MiddleGradientAngle = (bg.TopGradientAngle + bg.BottomGradientAngle) * 0.5f;

      DoPostValueChanged(doc, false); // don't need to reset "this" control
    }

    /// <summary>
    /// Returns true only when the picker is accepted and the color has changed, so canceled or
    /// unchanged picks leave the document unmodified.
    /// </summary>
    bool PickColor(ref Rhino.Display.Color4f color)
    {
      Color4f originalColor = color;
      return (Util.ColorPicker(this, ref color, false) && originalColor != color);
    }

    void topColor_Click(object sender, System.EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      // The handler edits a local copy and writes it back only after a real change.
      var color = bg.TopColor;
      if (!PickColor(ref color))
        return;
      bg.TopColor = color;

      DoPostValueChanged(doc, false);
    }

    void middleColor_Click(object sender, System.EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      var color = bg.MiddleColor;
      if (!PickColor(ref color))
        return;
      bg.MiddleColor = color;

      DoPostValueChanged(doc, false);
    }

    void bottomColor_Click(object sender, System.EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      var color = bg.BottomColor;
      if (!PickColor(ref color))
        return;
      bg.BottomColor = color;

      DoPostValueChanged(doc, false);
    }

    void buttonSwapTopAndBottom_Click(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      var colorTop = bg.TopColor;
      var colorBottom = bg.BottomColor;
      // Equal colors return early, so the document is not marked modified.
      if (colorTop == colorBottom)
        return;

      // Swap them
      bg.TopColor = colorBottom;
      bg.BottomColor = colorTop;

      // Both buttons are repainted here because DoPostValueChanged is passed false and does not
      // reset the controls.
      UpdateColorButtonBackground(topColor, 2, doc);
      UpdateColorButtonBackground(bottomColor, 0, doc);

      DoPostValueChanged(doc, false);
    }

    void buttonAnglesFromView_Click(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToProcessValueChanged();
      if (null == doc)
      {
        return;
      }
      FlamingoDocumentProperties.Background bg = WhichBackground(doc);
      if (null == bg)
      {
        return;
      }
      float topAltitude, midAltitude, botAltitude;
      // On success the three altitudes are stored directly as gradient angles in radians, and
      // InitNumericControlValues then reloads the spinners under the flag, so their handlers do
      // not write back.
      if (FlamingoView.AltitudeAnglesFromView(doc, false, out topAltitude, out midAltitude, out botAltitude))
      {
        buttonColorGradient.ViewTop = topAltitude;
        buttonColorGradient.ViewBottom = botAltitude;

        bg.TopGradientAngle = topAltitude;
        bg.MiddleGradientAngle = midAltitude;
        bg.BottomGradientAngle = botAltitude;

        // Also need to update the values of the controls, i.e., so user can't
        // set bottom angle above top angle
        // 
        InitNumericControlValues(doc);

        DoPostValueChanged(doc, false); // don't need to reset "this" control

      }
      else
      {
        // some clamping
        buttonColorGradient.ViewTop = 0f;
        // On failure only the gradient button's view markers change; the document is left as it
        // was.
        buttonColorGradient.ViewBottom = 0f;
      }
      if (buttonColorGradient.Visible)
        buttonColorGradient.Refresh();
    }

    /// <summary>
    /// Disposes the container, which the constructor created if the designer had not.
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
    /// Creates the controls, applies resource layout, hooks every Click, ValueChanged and
    /// SelectedIndexChanged handler, and places the controls in the table grid. EnableColorControls
    /// later moves the angle rows and multi-color controls to fit the selected type.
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
      this.middleAngle.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
      this.middleAngle.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
      this.middleAngle.Name = "middleAngle";
      this.middleAngle.ValueChanged += new System.EventHandler(this.middleAngle_ValueChanged);
      // 
      // bottomAngle
      // 
      resources.ApplyResources(this.bottomAngle, "bottomAngle");
      this.bottomAngle.DecimalPlaces = 2;
      this.bottomAngle.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
      this.bottomAngle.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
      this.bottomAngle.Name = "bottomAngle";
      this.bottomAngle.ValueChanged += new System.EventHandler(this.bottomAngle_ValueChanged);
      // 
      // topAngle
      // 
      resources.ApplyResources(this.topAngle, "topAngle");
      this.topAngle.DecimalPlaces = 2;
      this.topAngle.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
      this.topAngle.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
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
      this.ColorIntensity.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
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
      // FlamingoNXtUserControlLightingColors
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
