/*
 * Edits one background's color settings in the active document: a single color, or a two- or
 * three-color gradient with one angle per color. The owning background page constructs the
 * control, and InitializeLightingBackground then loads the type, angles and colors for the index
 * Which and rebuilds the table layout to match that type. The color buttons, the gradient angle
 * widget, the swap button and the angles-from-view button write straight to the document and then
 * call DoPostChange. m_bEnableOnChange blocks those writes while the code itself is setting
 * control values. m_bViewDirty defers redrawing the view cone until the control is visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using MIROZO.WinForms;
using TallaVel;
using MIROZO.Rhino;

using MIROZO;

namespace FlamingoNXtNet
{
  public class FlamingoNXtUserControlLightingBackgroundColor : UserControl
  {
    /// <summary>
    /// Slot indices passed to the document's background color and gradient angle getters and
    /// setters; Color_Click accepts only 0 to 2, matching these three.
    /// </summary>
    private const int BKGND_COLOR_BOTTOM = 0;
    private const int BKGND_COLOR_MID = 1;
    private const int BKGND_COLOR_TOP = 2;

    /// <summary>
    /// Captured after InitializeComponent in the public constructor; UpdateControlsVisibility
    /// resets Height to it before each relayout and then measures the real height.
    /// </summary>
    [ Browsable(false)]
    [ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected readonly Size m_InitialSize;

    /// <summary>
    /// Created with the components container, so it is disposed with that container; it is used to
    /// localize the control once.
    /// </summary>
    [ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ Browsable(false)]
    protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    [ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ Browsable(false)]
    private Rhino.UI.Help.HelpComponent m_HelpComponent;

    protected FlamingoNXtUserControlLightingBackground m_LightingBackground;
    /// <summary>
    /// Stays -1 until InitializeLightingBackground runs; it is passed as the last argument on every
    /// document call.
    /// </summary>
    protected int m_iWhich = -1;
    /// <summary>
    /// While false, OnChangeEnabled returns null, so handlers fired while code assigns control
    /// values return without writing back to the document.
    /// </summary>
    protected bool m_bEnableOnChange = false;
    /// <summary>
    /// Starts true so the first time the control becomes visible the view cone is computed.
    /// </summary>
    private bool m_bViewDirty = true;

    protected bool m_bDoLocalize = true;

    /// <summary>
    /// 0 is a single color, 1 a two-color gradient and 2 a three-color gradient, per the switch in
    /// UpdateControlsVisibility.
    /// </summary>
    protected int m_BackgroundColorType;
    private IContainer components;
    private Label labelBottom;
    private Label labelMiddle;
    private Label labelTop;
    public Button middleColor;
    public RMAUINumericUpDown middleAngle;
    public Button bottomColor;
    public RMAUINumericUpDown bottomAngle;
    public RMAUINumericUpDown topAngle;
    public Button topColor;
    private Button buttonAnglesFromView;
    private RMAUIColorGradientAnglesButton buttonColorGradient;
    private Button buttonSwapTopAndBottom;
    private TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Runs only the designer setup: no angle buddies, no event subscription, no setup or help
    /// component, and m_InitialSize stays zero.
    /// </summary>
    private FlamingoNXtUserControlLightingBackgroundColor()
    {
      InitializeComponent();
    }

    /// <summary>
    /// InitializeComponent must run first because it creates every control used below. The angle
    /// buddies link the three numeric boxes to the gradient widget. A container is created if the
    /// designer made none, so the setup and help components have an owner that Dispose releases.
    /// The static SetActiveView subscription is removed in Dispose; otherwise the static event
    /// would keep this control reachable.
    /// </summary>
    public FlamingoNXtUserControlLightingBackgroundColor(FlamingoNXtUserControlLightingBackground main_page)
    {
      m_LightingBackground = main_page;

      InitializeComponent();

      m_InitialSize = this.Size;
      buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kTopAngle, topAngle);
      buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kMidAngle, middleAngle);
      buttonColorGradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kBottomAngle, bottomAngle);
      buttonColorGradient.AngleChanged += new RMAUIColorGradientAnglesButton.AngleChangedEventHandler(ColorGradient_AngleChanged);

      if ( this.components == null )
      {
        this.components = new System.ComponentModel.Container();
      }
      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToUserControl = this;

      m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_LIGHTING_BACKGROUND_COLOR", true, components);
      
      MIROZO.Rhino.MRhinoEventWatcher.SetActiveView += new MIROZO.Rhino.MRhinoEventWatcher.ViewEventHandler(this.MRhinoEventWatcher_ViewEventHandler);
    }

    /// <summary>
    /// Each time the control is shown, the three color buttons are reloaded from the document,
    /// reusing one color value by ref. The cone is redrawn only if a view change arrived while the
    /// control was hidden.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      if ( Visible )
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if ( doc != null )
        {
          ArNxtColor color = new ArNxtColor();

          doc.GetBackgroundColor(ref color, BKGND_COLOR_TOP, Which);
          topColor.BackColor = Util.ArNxtColorToDrawColor(color);
          doc.GetBackgroundColor(ref color, BKGND_COLOR_MID, Which);
          middleColor.BackColor = Util.ArNxtColorToDrawColor(color);
          doc.GetBackgroundColor(ref color, BKGND_COLOR_BOTTOM, Which);
          bottomColor.BackColor = Util.ArNxtColorToDrawColor(color);
        }
        if ( m_bViewDirty )
        {
          UpdateViewCone();
        }
      }
    }

    public FlamingoNXtUserControlLightingBackground LightingBackground
    {
      get{ return m_LightingBackground; }
    }

    public int Which
    {
      get{ return m_iWhich; }
    }

    /// <summary>
    /// The setter stores the value but does not relayout; the controls change only when
    /// UpdateControlsVisibility next runs.
    /// </summary>
    public int BackgroundColorType
    {
      set{ m_BackgroundColorType = value; }
      get{ return m_BackgroundColorType; }
    }

    /// <summary>
    /// Must be called before Which is meaningful. With a null doc, only Which is set and the
    /// controls keep their old values. Otherwise the view markers come from the doc's view, or are
    /// zeroed if that fails. The parameterless UpdateViewCone that follows recomputes them from the
    /// active view, and overwrites them if it succeeds.
    /// </summary>
    public void InitializeLightingBackground(CFlamingoNXtArDoc doc, int iWhich)
    {
      m_iWhich = iWhich;
      m_bEnableOnChange = false;

      if ( doc != null )
      {
        m_BackgroundColorType = doc.GetBackgroundColorType(Which);

        buttonColorGradient.TopAngle = doc.GetGradientAngle(BKGND_COLOR_TOP, Which);
        buttonColorGradient.MidAngle = doc.GetGradientAngle(BKGND_COLOR_MID, Which);
        buttonColorGradient.BottomAngle = doc.GetGradientAngle(BKGND_COLOR_BOTTOM, Which);

        ArNxtColor color = new ArNxtColor();
        doc.GetBackgroundColor(ref color, BKGND_COLOR_TOP, Which);
        topColor.BackColor = Util.ArNxtColorToDrawColor(color);
        doc.GetBackgroundColor(ref color, BKGND_COLOR_MID, Which);
        middleColor.BackColor = Util.ArNxtColorToDrawColor(color);
        doc.GetBackgroundColor(ref color, BKGND_COLOR_BOTTOM, Which);
        bottomColor.BackColor = Util.ArNxtColorToDrawColor(color);

        float fCameraUp = 0f;
        float fCameraDir = 0f;
        float fBottom = 0f;
        if ( Util.AltitudeAnglesFromView(doc, true, out fCameraUp, out fCameraDir, out fBottom) )
        {
          buttonColorGradient.ViewTop = fCameraUp;
          buttonColorGradient.ViewBottom = fBottom;
        }
        else
        {
          buttonColorGradient.ViewTop = 0;
          buttonColorGradient.ViewBottom = 0;
        }

        UpdateViewCone();

        UpdateControlsVisibility();
      }

      m_bEnableOnChange = true;
    }

    /// <summary>
    /// A hidden control only marks the cone dirty; OnVisibleChanged catches up when it is shown.
    /// </summary>
    private void MRhinoEventWatcher_ViewEventHandler(MIROZO.Rhino.MRhinoView view)
    {
      if ( Visible )
      {
        UpdateViewCone();
      }
      else
      {
        m_bViewDirty = true;
      }
    }

    /// <summary>
    /// Clears the dirty flag even when the angles cannot be read, and then the previous cone stays.
    /// A null doc is passed here, unlike the doc passed by InitializeLightingBackground.
    /// </summary>
    private void UpdateViewCone()
    {
      m_bViewDirty = false;
      float fCameraUp = 0f;
      float fCameraDir = 0f;
      float fBottom = 0.0f;
      if (Util.AltitudeAnglesFromView(null, true, out fCameraUp, out fCameraDir, out fBottom))
      {
        UpdateViewCone(fCameraUp, fBottom);
      }
    }
    /// <summary>
    /// The widget is refreshed only when visible; a hidden widget picks up the new values when it
    /// next paints.
    /// </summary>
    private void UpdateViewCone(float top, float bot)
    {
      m_bViewDirty = false;

      buttonColorGradient.ViewTop = top;
      buttonColorGradient.ViewBottom = bot;

      if (buttonColorGradient.Visible)
        buttonColorGradient.Refresh();
    }

    /// <summary>
    /// Each getter builds a new array in label, angle, color order, which is the column order used
    /// when a row is inserted from column 0.
    /// </summary>
    private Control[] TopControls { get { return new Control[3]{ labelTop,   topAngle,    topColor   };}}
    private Control[] MidControls { get { return new Control[3]{ labelMiddle,middleAngle, middleColor};}}
    private Control[] BotControls { get { return new Control[3]{ labelBottom,bottomAngle, bottomColor };}}

    private Control[] MultiColorControls { get { return new Control[3] { buttonSwapTopAndBottom, buttonColorGradient, buttonAnglesFromView }; } }

    /// <summary>
    /// All three color rows are removed and then reinserted for the current type, so calling this
    /// repeatedly is stable. Layout is suspended around the rebuild so it runs once at
    /// ResumeLayout.
    /// </summary>
    private void UpdateControlsVisibility()
    {
      if ( m_bDoLocalize )
      {
        m_SetUpComponent.DoLocalize(this);
        m_bDoLocalize = false;
      }

      Height = m_InitialSize.Height;
      int iMultiColorType = BackgroundColorType;

      tableLayoutPanel1.SuspendLayout();

      Util.RemoveControls(this, tableLayoutPanel1, TopControls);
      Util.RemoveControls(this, tableLayoutPanel1, MidControls);
      Util.RemoveControls(this, tableLayoutPanel1, BotControls);
      // In single-color mode only bottomColor is shown, at row 0 spanning every column, so the
      // single color lives in the bottom slot.
      tableLayoutPanel1.SetColumnSpan(bottomColor, (iMultiColorType == 0)? tableLayoutPanel1.ColumnCount: 1);

      switch (iMultiColorType)
      {
        case 0://single color
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, bottomColor, 0, 0);
          break;
        case 1://two color gradient
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, TopControls, 0, 0, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, BotControls, 0, 1, false);
          break;
        case 2://three color gradient
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, TopControls, 0, 0, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, MidControls, 0, 1, false);
          Util.InsertControlInLayoutPanel(tableLayoutPanel1, BotControls, 0, 2, false);
          break;
      }

      // Type 0, or any negative value, removes the swap, gradient and angles-from-view controls;
      // otherwise they go in from row 3 at full width.
      if (iMultiColorType < 1)
      {
        Util.RemoveControls(this, tableLayoutPanel1, MultiColorControls);
      }
      else
      {
        tableLayoutPanel1.SetColumnSpan(buttonSwapTopAndBottom, tableLayoutPanel1.ColumnCount);
        tableLayoutPanel1.SetColumnSpan(buttonAnglesFromView, tableLayoutPanel1.ColumnCount);
        Util.InsertControlInLayoutPanel(tableLayoutPanel1, MultiColorControls, 0, 3, true);
      }

      tableLayoutPanel1.ResumeLayout();

      buttonColorGradient.TwoColorGradient = (iMultiColorType == 1);

      if (buttonColorGradient.Visible)
        buttonColorGradient.Refresh();

      // Button colors are re-read because the rebuild may have shown buttons that were hidden
      // earlier.
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      if (doc != null)
      {
        UpdateColorButtonBackground(topColor, BKGND_COLOR_TOP, doc);
        UpdateColorButtonBackground(middleColor, BKGND_COLOR_MID, doc);
        UpdateColorButtonBackground(bottomColor, BKGND_COLOR_BOTTOM, doc);
      }

      if (topColor.Visible)
        topColor.Refresh();
      if (middleColor.Visible)
        middleColor.Refresh();
      if (bottomColor.Visible)
        bottomColor.Refresh();

      // adjust the height of the control so any active parent can resize the window.
      int height = 0;
      // Bounds are read after ResumeLayout, so they reflect the new positions. For example, a
      // lowest control with Bottom 120 and a bottom margin of 3, plus a panel margin of 3, gives a
      // height of 126. MinimumSize is lowered first because WinForms will not set Height below it.
      foreach (Control ctl in tableLayoutPanel1.Controls)
      {
        height = Math.Max(height, ctl.Bounds.Bottom + ctl.Margin.Bottom);
      }

      height += tableLayoutPanel1.Margin.Bottom;
      
      if(MinimumSize.Height > height)
        MinimumSize = new Size(MinimumSize.Width, height);
      Height = height;
    }

    /// <summary>
    /// The color is seeded with opaque ButtonFace before the document read; with a null doc the
    /// button just shows ButtonFace.
    /// </summary>
    void UpdateColorButtonBackground(Button btn, int iColor, CFlamingoNXtArDoc doc)
    {
      Color backcolor = SystemColors.ButtonFace;
      if (doc != null)
      {
        ArNxtColor color = new ArNxtColor(backcolor.R, backcolor.G, backcolor.B, 255);
        doc.GetBackgroundColor(ref color, iColor, this.Which);
        backcolor = Util.ArNxtColorToDrawColor(color);
      }
      btn.BackColor = backcolor;
    }

    private CFlamingoNXtArDoc OnChangeEnabled()
    {
      if ( m_bEnableOnChange )
      {
        return Util.ActiveDoc();
      }
      return null;
    }
    /// <summary>
    /// The parent is found through Parent, not m_LightingBackground. When the control is not hosted
    /// directly in a background page, the Rhino document is only flagged as modified.
    /// </summary>
    private void DoPostChange(CFlamingoNXtArDoc doc)
    {
      FlamingoNXtUserControlLightingBackground parent = this.Parent as FlamingoNXtUserControlLightingBackground;
      if (parent != null)
      {
        parent.PostValueChanged(Util.ActiveDoc(), false);
      }
      else
      {
        MRhinoDoc rdoc = RhUtil.RhinoApp().ActiveDoc();
        if (rdoc != null)
        {
          rdoc.SetModifiedFlag(true);
        }
      }
    }
    /// <summary>
    /// Maps the widget's angle index to a slot. Change handling is switched off during the write,
    /// and the change is posted afterwards even if the index matched no case.
    /// </summary>
    private void ColorGradient_AngleChanged(object sender, MouseEventArgs e, int iWhichAngle)
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if ( doc != null )
      {
        m_bEnableOnChange = false;

        switch ( iWhichAngle )
        {
          case (int)RMAUIColorGradientAnglesButton.kWhichAngle.kTopAngle:
            doc.SetGradientAngle(buttonColorGradient.Angle(iWhichAngle), BKGND_COLOR_TOP, Which);
            break;
          case (int)RMAUIColorGradientAnglesButton.kWhichAngle.kMidAngle:
            doc.SetGradientAngle(buttonColorGradient.Angle(iWhichAngle), BKGND_COLOR_MID, Which);
            break;
          case (int)RMAUIColorGradientAnglesButton.kWhichAngle.kBottomAngle:
            doc.SetGradientAngle(buttonColorGradient.Angle(iWhichAngle), BKGND_COLOR_BOTTOM, Which);
            break;
        }

        m_bEnableOnChange = true;

        DoPostChange(doc);
      }
    }

    /// <summary>
    /// A picker result with the same RGB as the stored color writes nothing and posts no change;
    /// only a differing RGB updates the button, the document and the parent.
    /// </summary>
    private void Color_Click(Button btn, int iColor)
    {
      if ( btn != null && iColor >= 0 && iColor <= 2 )
      {
        CFlamingoNXtArDoc doc = OnChangeEnabled();
        if ( doc != null )
        {
          ArNxtColor current_color = new ArNxtColor();
          doc.GetBackgroundColor(ref current_color, iColor, Which);
          ArNxtColor orig_color = current_color;
          if ( Util.ColorPicker(this, ref current_color) )
          {
            if ( !Util.ArNxtColorCompareRGB(orig_color, current_color) )
            {
              btn.BackColor = Util.ArNxtColorToDrawColor(current_color);
              doc.SetBackgroundColor(ref current_color, iColor, Which);
              DoPostChange(doc);
            }
          }
        }
      }
    }

    private void topColor_Click(object sender, EventArgs e)
    {
      Color_Click(topColor, BKGND_COLOR_TOP);
    }

    private void middleColor_Click(object sender, EventArgs e)
    {
      Color_Click(middleColor, BKGND_COLOR_MID);
    }

    private void bottomColor_Click(object sender, EventArgs e)
    {
      Color_Click(bottomColor, BKGND_COLOR_BOTTOM);
    }

    /// <summary>
    /// The camera direction becomes the middle angle, and the up and bottom angles also move the
    /// view cone. Change handling stays off while the widget angles are set, so the widget does not
    /// write them back a second time.
    /// </summary>
    private void buttonAnglesFromView_Click(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if ( doc != null )
      {
        float fCameraUp = 0f;
        float fCameraDir = 0f;
        float fBottom = 0.0f;
        if ( Util.AltitudeAnglesFromView(doc, false, out fCameraUp, out fCameraDir, out fBottom) )
        {
          m_bEnableOnChange = false;
          doc.SetGradientAngle(fCameraUp,  BKGND_COLOR_TOP, Which);
          doc.SetGradientAngle(fCameraDir, BKGND_COLOR_MID, Which);
          doc.SetGradientAngle(fBottom,    BKGND_COLOR_BOTTOM, Which);

          buttonColorGradient.SetAngle(RMAUIColorGradientAnglesButton.kWhichAngle.kTopAngle, fCameraUp, false);
          buttonColorGradient.SetAngle(RMAUIColorGradientAnglesButton.kWhichAngle.kMidAngle, fCameraDir, false);
          buttonColorGradient.SetAngle(RMAUIColorGradientAnglesButton.kWhichAngle.kBottomAngle, fBottom, false);
          buttonColorGradient.ViewTop = fCameraUp;
          buttonColorGradient.ViewBottom = fBottom;
          buttonColorGradient.Invalidate();
          m_bEnableOnChange = true;
          DoPostChange(doc);
        }
      }
    }

    /// <summary>
    /// Both colors are read before either is written, so the swap needs no temporary; the middle
    /// color is untouched.
    /// </summary>
    private void buttonSwapTopAndBottom_Click(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null)
      {
        ArNxtColor color0 = new ArNxtColor();
        doc.GetBackgroundColor(ref color0, BKGND_COLOR_BOTTOM, Which);
        ArNxtColor color2 = new ArNxtColor();
        doc.GetBackgroundColor(ref color2, BKGND_COLOR_TOP, Which);
        doc.SetBackgroundColor(ref color0, BKGND_COLOR_TOP, Which);
        doc.SetBackgroundColor(ref color2, BKGND_COLOR_BOTTOM, Which);
        bottomColor.BackColor = Util.ArNxtColorToDrawColor(color2);
        topColor.BackColor = Util.ArNxtColorToDrawColor(color0);
        DoPostChange(doc);
      }
    }

    /// <summary>
    /// The new delegate removes the earlier subscription because delegates with the same target and
    /// method compare equal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if ( disposing )
      {
        MIROZO.Rhino.MRhinoEventWatcher.SetActiveView -= new MIROZO.Rhino.MRhinoEventWatcher.ViewEventHandler(this.MRhinoEventWatcher_ViewEventHandler);
      }
      if ( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout puts the color rows at rows 0 to 2 and the swap, gradient and
    /// angles-from-view controls at rows 3 to 5; UpdateControlsVisibility later removes and
    /// reinserts them. The angle boxes are bounded to −90 through 90 with two decimals.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingBackgroundColor));
      this.labelBottom = new System.Windows.Forms.Label();
      this.labelMiddle = new System.Windows.Forms.Label();
      this.labelTop = new System.Windows.Forms.Label();
      this.middleColor = new System.Windows.Forms.Button();
      this.bottomColor = new System.Windows.Forms.Button();
      this.topColor = new System.Windows.Forms.Button();
      this.buttonAnglesFromView = new System.Windows.Forms.Button();
      this.buttonSwapTopAndBottom = new System.Windows.Forms.Button();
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
      // labelBottom
      // 
      resources.ApplyResources(this.labelBottom, "labelBottom");
      this.labelBottom.Name = "labelBottom";
      // 
      // labelMiddle
      // 
      resources.ApplyResources(this.labelMiddle, "labelMiddle");
      this.labelMiddle.Name = "labelMiddle";
      // 
      // labelTop
      // 
      resources.ApplyResources(this.labelTop, "labelTop");
      this.labelTop.Name = "labelTop";
      // 
      // middleColor
      // 
      resources.ApplyResources(this.middleColor, "middleColor");
      this.middleColor.MinimumSize = new System.Drawing.Size(22, 22);
      this.middleColor.Name = "middleColor";
      this.middleColor.UseVisualStyleBackColor = true;
      this.middleColor.Click += new System.EventHandler(this.middleColor_Click);
      // 
      // bottomColor
      // 
      resources.ApplyResources(this.bottomColor, "bottomColor");
      this.bottomColor.MinimumSize = new System.Drawing.Size(22, 22);
      this.bottomColor.Name = "bottomColor";
      this.bottomColor.UseVisualStyleBackColor = true;
      this.bottomColor.Click += new System.EventHandler(this.bottomColor_Click);
      // 
      // topColor
      // 
      resources.ApplyResources(this.topColor, "topColor");
      this.topColor.MinimumSize = new System.Drawing.Size(22, 22);
      this.topColor.Name = "topColor";
      this.topColor.UseVisualStyleBackColor = true;
      this.topColor.Click += new System.EventHandler(this.topColor_Click);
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
      // buttonSwapTopAndBottom
      // 
      resources.ApplyResources(this.buttonSwapTopAndBottom, "buttonSwapTopAndBottom");
      this.tableLayoutPanel1.SetColumnSpan(this.buttonSwapTopAndBottom, 3);
      this.buttonSwapTopAndBottom.MinimumSize = new System.Drawing.Size(106, 23);
      this.buttonSwapTopAndBottom.Name = "buttonSwapTopAndBottom";
      this.buttonSwapTopAndBottom.UseVisualStyleBackColor = true;
      this.buttonSwapTopAndBottom.Click += new System.EventHandler(this.buttonSwapTopAndBottom_Click);
      // 
      // buttonColorGradient
      // 
      resources.ApplyResources(this.buttonColorGradient, "buttonColorGradient");
      this.buttonColorGradient.Border = 4;
      this.buttonColorGradient.BottomAngle = -0.7853982F;
      this.tableLayoutPanel1.SetColumnSpan(this.buttonColorGradient, 3);
      this.buttonColorGradient.MidAngle = 0F;
      this.buttonColorGradient.Name = "buttonColorGradient";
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
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.buttonAnglesFromView, 0, 5);
      this.tableLayoutPanel1.Controls.Add(this.labelBottom, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.buttonSwapTopAndBottom, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this.labelMiddle, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.buttonColorGradient, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this.labelTop, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.bottomColor, 2, 2);
      this.tableLayoutPanel1.Controls.Add(this.topAngle, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.middleAngle, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.middleColor, 2, 1);
      this.tableLayoutPanel1.Controls.Add(this.bottomAngle, 1, 2);
      this.tableLayoutPanel1.Controls.Add(this.topColor, 2, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // FlamingoNXtUserControlLightingBackgroundColor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.MinimumSize = new System.Drawing.Size(160, 313);
      this.Name = "FlamingoNXtUserControlLightingBackgroundColor";
      ((System.ComponentModel.ISupportInitialize)(this.middleAngle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bottomAngle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.topAngle)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
