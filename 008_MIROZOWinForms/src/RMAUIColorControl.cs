/*
 * Combines a color wheel, three HSV and three RGB number boxes and a swatch button into one panel,
 * keeps them showing the same color, and raises ColorControlColorChanged when it changes. The
 * wheel holds the color, and the boxes and swatch are derived from it. Changes enter three ways:
 * the wheel's change event re-syncs the boxes, a box edit goes through OnChangeNumericUpDown into
 * the wheel, and the swatch button opens RMAUI_Util.ColorPicker and applies the result through
 * SetRGB. The shared m_bDoChanged flag stops the writes each path makes to the other controls from
 * feeding back into their own handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace MIROZO.WinForms
{
  public class RMAUIColorControl : System.Windows.Forms.Panel
  {
    private System.Windows.Forms.ToolTip toolTip;

    private InitializeControlsComponent m_SetUpComponent;

    /// <summary>
    /// Re-entrancy guard: false while this control writes to the wheel or the boxes, so the
    /// ValueChanged and wheel events those writes raise are ignored.
    /// </summary>
    protected bool m_bDoChanged;

    private System.Windows.Forms.ToolTip toolTip1;
    private System.ComponentModel.IContainer components;
    private MIROZO.WinForms.RMAUIColorWheel colorWheel;
    private System.Windows.Forms.Label labelHue;
    private System.Windows.Forms.Label labelSat;
    private System.Windows.Forms.Label labelVal;
    private System.Windows.Forms.NumericUpDown numericUpDownH;
    private System.Windows.Forms.NumericUpDown numericUpDownS;
    private System.Windows.Forms.NumericUpDown numericUpDownV;
    private System.Windows.Forms.Label labelR;
    private System.Windows.Forms.Label labelG;
    private System.Windows.Forms.Label labelB;
    private System.Windows.Forms.NumericUpDown numericUpDownB;
    private System.Windows.Forms.NumericUpDown numericUpDownG;
    private System.Windows.Forms.NumericUpDown numericUpDownR;
    private System.Windows.Forms.Button buttonColor;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    #region Constructor, Destructor

    public RMAUIColorControl()
    {
      m_bDoChanged = false;

      // This call is required by the Windows.Forms Form Designer.
      InitializeComponent();

      // Order matters: the boxes are synced while the flag is still false, the wheel handlers are
      // attached after that, and only then is the flag enabled.
      SynchControlsWithColorWheel();
      this.colorWheel.ColorWheelColorChanged += new RMAUIColorWheel.ColorWheelColorChangedEventHandler(this.colorWheel_ColorWheelColorChangedEventHandler);
      this.colorWheel.SetDlgItemInt += new RMAUIColorWheel.SetDlgItemIntEventNotification(this.colorWheel_SetDlgItemInt);
      this.m_bDoChanged = true;

      // InitializeComponent already creates components; toolTip is added to that container so
      // Dispose releases it.
      if (components == null)
        components = new System.ComponentModel.Container();
      m_SetUpComponent = new InitializeControlsComponent(components);

      // need to get HelpRequested & ContextMenus for this control
      m_SetUpComponent.AttachedToControl = this;

      toolTip = new ToolTip(components);

      this.HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }
    #endregion constructor

    #region Miscellaneous Public Interface

    public void GetRGB(out double r, out double g, out double b)
    {
      colorWheel.GetRGB(out r, out g, out b);
    }

    public void GetRGB(out float r, out float g, out float b)
    {
      colorWheel.GetRGB(out r, out g, out b);
    }

    public System.Drawing.Color GetColor()
    {
      return colorWheel.GetColor();
    }
    public void SetRGB(double r, double g, double b)
    {
      // Narrows to float and goes through the float overload.
      SetRGB((float)r, (float)g, (float)b);
    }
    /// <summary>
    /// Raises ColorControlColorChanged on every call, whatever the guard flag is.
    /// </summary>
    public void SetRGB(float r, float g, float b)
    {
      colorWheel.SetRGB(r, g, b);
      SynchControlsWithColorWheel();
      FireColorControlColorChangedEvent();
    }
    #endregion

    #region Internal Functions
    protected void SynchControlsWithColorWheel()
    {
      // Restores the previous flag rather than setting true, so a call made from a guarded section
      // stays guarded until that section re-enables it.
      bool savedVal = m_bDoChanged;
      m_bDoChanged = false;

      Color color = colorWheel.GetColor();
      buttonColor.BackColor = color;
      RMAUI_Util.SetNumericUpDownValue(numericUpDownR, (short)color.R);
      RMAUI_Util.SetNumericUpDownValue(numericUpDownG, (short)color.G);
      RMAUI_Util.SetNumericUpDownValue(numericUpDownB, (short)color.B);
      // The wheel keeps hue in radians and S and V in [0,1], while the boxes show degrees and
      // 0-255: Hue π gives 180 and Sat 0.5 gives 127.5 before RMAUI_Util.Round.
      RMAUI_Util.SetNumericUpDownValue(numericUpDownH, RMAUI_Util.Round(colorWheel.Hue * 180.0 / Math.PI));
      RMAUI_Util.SetNumericUpDownValue(numericUpDownS, RMAUI_Util.Round(colorWheel.Sat * 255.0));
      RMAUI_Util.SetNumericUpDownValue(numericUpDownV, RMAUI_Util.Round(colorWheel.Val * 255.0));
      m_bDoChanged = savedVal;
    }

    public Color ColorFromFractionalRGB(float r, float g, float b)
    {
      return colorWheel.ColorFromFractionalRGB(r, g, b);
    }
    public Color ColorFromFractionalRGB(double r, double g, double b)
    {
      return colorWheel.ColorFromFractionalRGB(r, g, b);
    }
    private void colorWheel_ColorWheelColorChangedEventHandler(object sender, RMAUIColorWheel.ColorWheelEventArgs e)
    {
      // Only changes made on the wheel itself pass; changes this control pushes into the wheel
      // arrive while the flag is false.
      if (m_bDoChanged)
      {
        m_bDoChanged = false;
        SynchControlsWithColorWheel();
        FireColorControlColorChangedEvent();
        m_bDoChanged = true;
      }
    }

    private void buttonColor_Click(object sender, System.EventArgs e)
    {
      // Does nothing when no picker is registered in RMAUI_Util.
      if (m_bDoChanged && RMAUI_Util.ColorPicker != null)
      {
        float r, g, b;
        colorWheel.GetRGB(out r, out g, out b);
        Color sourceColor = RMAUI_Util.ColorFromRGB(r, g, b);
        Color destColor = sourceColor;
        if (RMAUI_Util.ColorPicker(this, ref destColor))
        {
          // A cancelled or unchanged pick raises no event.
          if (destColor != sourceColor)
          {
            m_bDoChanged = false;
            RMAUI_Util.ColorToRGB(destColor, out r, out g, out b);
            SetRGB(r, g, b);
            Invalidate();
            m_bDoChanged = true;
          }
        }
      }
    }

    #endregion

    #region Event Handling

    public event ColorControlColorChangedEventHandler ColorControlColorChanged;
    /// <summary>
    /// The swatch color is refreshed even when nobody subscribes.
    /// </summary>
    protected void FireColorControlColorChangedEvent()
    {
      // call the public event handler
      if (ColorControlColorChanged != null)
      {
        double r, g, b;
        GetRGB(out r, out g, out b); // in [0,1]
        ColorControlEventArgs e = new ColorControlEventArgs(colorWheel.HueF, colorWheel.SatF, colorWheel.ValF, (float)r, (float)g, (float)b);

        ColorControlColorChanged(this, e);
      }

      buttonColor.BackColor = colorWheel.GetColor();
    }

    private RMAUIColorWheel.EditField EditFieldFromControl(NumericUpDown ctrl)
    {
      // Any control other than the six boxes maps to edit_none.
      RMAUIColorWheel.EditField nRet = RMAUIColorWheel.EditField.edit_none;
      if (this.numericUpDownR.Equals(ctrl))
        nRet = RMAUIColorWheel.EditField.edit_r;
      else if (this.numericUpDownG.Equals(ctrl))
        nRet = RMAUIColorWheel.EditField.edit_g;
      else if (this.numericUpDownB.Equals(ctrl))
        nRet = RMAUIColorWheel.EditField.edit_b;
      else if (this.numericUpDownH.Equals(ctrl))
        nRet = RMAUIColorWheel.EditField.edit_h;
      else if (this.numericUpDownS.Equals(ctrl))
        nRet = RMAUIColorWheel.EditField.edit_s;
      else if (this.numericUpDownV.Equals(ctrl))
        nRet = RMAUIColorWheel.EditField.edit_v;
      return nRet;
    }

    /// <summary>
    /// Wired to the hue box's Enter event, so focusing that box pushes its current degrees to the
    /// wheel as radians; any exception from SetHue is swallowed.
    /// </summary>
    private void OnChangeHueNumericUpDown(object sender, System.EventArgs e)
    {
      if (m_bDoChanged)
      {
        try
        {
          m_bDoChanged = false;
          colorWheel.SetHue(RMAUI_Util.DegreeToRadian(decimal.ToDouble(numericUpDownH.Value)));
          m_bDoChanged = true;
        }
        catch{}
      }
    }

    /// <summary>
    /// Handles ValueChanged for all six boxes. The edited value is clamped and scaled to the
    /// wheel's units: hue 0-360 degrees becomes radians, and S or V 0-255 becomes a fraction, e.g.
    /// S 128 gives 128/255 ≈ 0.502 and SetColor(h, 0.502, v). An RGB edit reads all three RGB boxes
    /// and converts them to HSV instead.
    /// </summary>
    private void OnChangeNumericUpDown(object sender, System.EventArgs e)
    {
      System.Windows.Forms.NumericUpDown ctrl = sender as System.Windows.Forms.NumericUpDown;
      if (m_bDoChanged && ctrl != null)
      {
        int val = decimal.ToInt32(ctrl.Value);
        m_bDoChanged = false;

        double valconv = 0.0;
        // The wheel is told which field is being edited for the whole update, and this is reset to
        // edit_none at the end.
        colorWheel.m_EditField = EditFieldFromControl(ctrl);
        if (numericUpDownH.Equals(ctrl))
        {
          val = CLAMP(val, 0, 360);
          valconv = RMAUI_Util.DegreeToRadian((double)val);
        }
        else
        {
          val = CLAMP(val, 0, 255);
          valconv = (double)val / 255.0;
        }

        int red = decimal.ToInt32(numericUpDownR.Value);
        int green = decimal.ToInt32(numericUpDownG.Value);
        int blue = decimal.ToInt32(numericUpDownB.Value);

        red = CLAMP(red, 0, 255);
        green = CLAMP(green, 0, 255);
        blue = CLAMP(blue, 0, 255);

        double newR = (double)red / 255.0;
        double newG = (double)green / 255.0;
        double newB = (double)blue / 255.0;

        double h = colorWheel.Hue;    //[0.0, 2PI]
        double s = colorWheel.Sat;    //[0.0, 1.0]
        double v = colorWheel.Val;   //[0.0, 1.0]

        if (numericUpDownH.Equals(ctrl))
          colorWheel.SetColor(valconv, s, v);
        else if (numericUpDownS.Equals(ctrl))
          colorWheel.SetColor(h, valconv, v);
        else if (numericUpDownV.Equals(ctrl))
          colorWheel.SetColor(h, s, valconv);
        else // RGB changed
        {
          colorWheel.RGBToHSV(newR, newG, newB, out h, out s, out v);
          colorWheel.SetColor(h, s, v);
        }

        // Reads the HSV back from the wheel, not the values passed in, before calling
        // ColorCallback.
        h = colorWheel.Hue;
        s = colorWheel.Sat;
        v = colorWheel.Val;

        colorWheel.ColorCallback(h, s, v);
        FireColorControlColorChangedEvent();
        colorWheel.m_EditField = RMAUIColorWheel.EditField.edit_none;

        m_bDoChanged = true;
      }
    }

    /// <summary>
    /// Called by the wheel to show integer values. Setting Value raises ValueChanged, which
    /// OnChangeNumericUpDown ignores unless the guard flag is true, and a value outside the box's
    /// Minimum..Maximum makes the setter throw.
    /// </summary>
    private void colorWheel_SetDlgItemInt(RMAUIColorWheel.EditField field, int i)
    {
      if (field == RMAUIColorWheel.EditField.edit_r)
        numericUpDownR.Value = (Decimal)(i);
      else if (field == RMAUIColorWheel.EditField.edit_g)
        numericUpDownG.Value = (Decimal)(i);
      else if (field == RMAUIColorWheel.EditField.edit_b)
        numericUpDownB.Value = (Decimal)(i);
      else if (field == RMAUIColorWheel.EditField.edit_h)
        numericUpDownH.Value = (Decimal)(i);
      else if (field == RMAUIColorWheel.EditField.edit_s)
        numericUpDownS.Value = (Decimal)(i);
      else if (field == RMAUIColorWheel.EditField.edit_v)
        numericUpDownV.Value = (Decimal)(i);
    }

    /// <summary>
    /// Bounds are inclusive: CLAMP(300, 0, 255) is 255, and CLAMP(-5, 0, 255) is 0.
    /// </summary>
    private int CLAMP(int V, int L, int H)
    {
      if (V < L)
        return L;
      else if (V > H)
        return H;
      return V;
    }
    private double CLAMP(double V, double L, double H)
    {
      if (V < L)
        return L;
      else if (V > H)
        return H;
      return V;
    }

    #endregion

    /// <summary>
    /// Selects all the text on entry so that typing replaces the old number.
    /// </summary>
    private void numericUpDown_Enter(object sender, System.EventArgs e)
    {
      System.Windows.Forms.NumericUpDown Ctrl = sender as System.Windows.Forms.NumericUpDown;
      if(Ctrl!=null)
        Ctrl.Select(0, Ctrl.Text.Length);
    }

    /// <summary>
    /// Fixed snapshot of the color when the event fires: HSV as the wheel reports it, plus RGB
    /// fractions.
    /// </summary>
    public class ColorControlEventArgs : EventArgs
    {
      public ColorControlEventArgs(float hue, float sat, float val, float r, float g, float b)
      {
        m_R = r;
        m_G = g;
        m_B = b;
        m_H = hue;
        m_S = sat;
        m_V = val;
      }

      public float R { get { return m_R; } }
      public float G { get { return m_G; } }
      public float B { get { return m_B; } }
      public float Hue { get { return m_H; } }
      public float Sat { get { return m_S; } }
      public float Val { get { return m_V; } }

      protected float m_R = 0;
      protected float m_G = 0;
      protected float m_B = 0;
      protected float m_H = 0;
      protected float m_S = 0;
      protected float m_V = 0;
    }
    public delegate void ColorControlColorChangedEventHandler(object sender, ColorControlEventArgs e);

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components holds the tooltips created with it, so disposing it releases them.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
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
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RMAUIColorControl));
        this.colorWheel = new RMAUIColorWheel();
        this.labelHue = new System.Windows.Forms.Label();
        this.labelSat = new System.Windows.Forms.Label();
        this.labelVal = new System.Windows.Forms.Label();
        this.numericUpDownH = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownS = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownV = new System.Windows.Forms.NumericUpDown();
        this.labelR = new System.Windows.Forms.Label();
        this.labelG = new System.Windows.Forms.Label();
        this.labelB = new System.Windows.Forms.Label();
        this.numericUpDownB = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownG = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownR = new System.Windows.Forms.NumericUpDown();
        this.buttonColor = new System.Windows.Forms.Button();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownH)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownS)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownV)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownB)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownG)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownR)).BeginInit();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // colorWheel
        // 
        resources.ApplyResources(this.colorWheel, "colorWheel");
        this.colorWheel.Hue = 0;
        this.colorWheel.Name = "colorWheel";
        this.tableLayoutPanel1.SetRowSpan(this.colorWheel, 4);
        this.colorWheel.Sat = 0;
        this.toolTip1.SetToolTip(this.colorWheel, resources.GetString("colorWheel.ToolTip"));
        this.colorWheel.Val = 0;
        // 
        // labelHue
        // 
        resources.ApplyResources(this.labelHue, "labelHue");
        this.labelHue.Name = "labelHue";
        // 
        // labelSat
        // 
        resources.ApplyResources(this.labelSat, "labelSat");
        this.labelSat.Name = "labelSat";
        // 
        // labelVal
        // 
        resources.ApplyResources(this.labelVal, "labelVal");
        this.labelVal.Name = "labelVal";
        // 
        // numericUpDownH
        // 
        resources.ApplyResources(this.numericUpDownH, "numericUpDownH");
        this.numericUpDownH.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
        this.numericUpDownH.Name = "numericUpDownH";
        this.numericUpDownH.ValueChanged += new System.EventHandler(this.OnChangeNumericUpDown);
        this.numericUpDownH.Enter += new System.EventHandler(this.OnChangeHueNumericUpDown);
        // 
        // numericUpDownS
        // 
        resources.ApplyResources(this.numericUpDownS, "numericUpDownS");
        this.numericUpDownS.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
        this.numericUpDownS.Name = "numericUpDownS";
        this.numericUpDownS.ValueChanged += new System.EventHandler(this.OnChangeNumericUpDown);
        this.numericUpDownS.Enter += new System.EventHandler(this.numericUpDown_Enter);
        // 
        // numericUpDownV
        // 
        resources.ApplyResources(this.numericUpDownV, "numericUpDownV");
        this.numericUpDownV.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
        this.numericUpDownV.Name = "numericUpDownV";
        this.numericUpDownV.ValueChanged += new System.EventHandler(this.OnChangeNumericUpDown);
        this.numericUpDownV.Enter += new System.EventHandler(this.numericUpDown_Enter);
        // 
        // labelR
        // 
        resources.ApplyResources(this.labelR, "labelR");
        this.labelR.Name = "labelR";
        // 
        // labelG
        // 
        resources.ApplyResources(this.labelG, "labelG");
        this.labelG.Name = "labelG";
        // 
        // labelB
        // 
        resources.ApplyResources(this.labelB, "labelB");
        this.labelB.Name = "labelB";
        // 
        // numericUpDownB
        // 
        resources.ApplyResources(this.numericUpDownB, "numericUpDownB");
        this.numericUpDownB.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
        this.numericUpDownB.Name = "numericUpDownB";
        this.numericUpDownB.ValueChanged += new System.EventHandler(this.OnChangeNumericUpDown);
        this.numericUpDownB.Enter += new System.EventHandler(this.numericUpDown_Enter);
        // 
        // numericUpDownG
        // 
        resources.ApplyResources(this.numericUpDownG, "numericUpDownG");
        this.numericUpDownG.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
        this.numericUpDownG.Name = "numericUpDownG";
        this.numericUpDownG.ValueChanged += new System.EventHandler(this.OnChangeNumericUpDown);
        this.numericUpDownG.Enter += new System.EventHandler(this.numericUpDown_Enter);
        // 
        // numericUpDownR
        // 
        resources.ApplyResources(this.numericUpDownR, "numericUpDownR");
        this.numericUpDownR.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
        this.numericUpDownR.Name = "numericUpDownR";
        this.numericUpDownR.ValueChanged += new System.EventHandler(this.OnChangeNumericUpDown);
        this.numericUpDownR.Enter += new System.EventHandler(this.numericUpDown_Enter);
        // 
        // buttonColor
        // 
        resources.ApplyResources(this.buttonColor, "buttonColor");
        this.tableLayoutPanel1.SetColumnSpan(this.buttonColor, 4);
        this.buttonColor.Name = "buttonColor";
        this.toolTip1.SetToolTip(this.buttonColor, resources.GetString("buttonColor.ToolTip"));
        this.buttonColor.UseVisualStyleBackColor = true;
        this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
        // 
        // tableLayoutPanel1
        // 
        resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
        this.tableLayoutPanel1.Controls.Add(this.labelHue, 1, 0);
        this.tableLayoutPanel1.Controls.Add(this.labelSat, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this.numericUpDownB, 4, 2);
        this.tableLayoutPanel1.Controls.Add(this.labelVal, 1, 2);
        this.tableLayoutPanel1.Controls.Add(this.numericUpDownG, 4, 1);
        this.tableLayoutPanel1.Controls.Add(this.numericUpDownH, 2, 0);
        this.tableLayoutPanel1.Controls.Add(this.numericUpDownR, 4, 0);
        this.tableLayoutPanel1.Controls.Add(this.numericUpDownS, 2, 1);
        this.tableLayoutPanel1.Controls.Add(this.labelB, 3, 2);
        this.tableLayoutPanel1.Controls.Add(this.numericUpDownV, 2, 2);
        this.tableLayoutPanel1.Controls.Add(this.labelG, 3, 1);
        this.tableLayoutPanel1.Controls.Add(this.labelR, 3, 0);
        this.tableLayoutPanel1.Controls.Add(this.buttonColor, 1, 3);
        this.tableLayoutPanel1.Controls.Add(this.colorWheel, 0, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        // 
        // RMAUIColorControl
        // 
        this.toolTip1.IsBalloon = true;
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "RMAUIColorControl";
        resources.ApplyResources(this, "$this");
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownH)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownS)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownV)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownB)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownG)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownR)).EndInit();
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
    }


    #endregion




  }
}
