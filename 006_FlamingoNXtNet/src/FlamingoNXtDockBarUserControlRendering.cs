/*
 * Builds the Rendering panel, which edits the active Flamingo document's render settings: the view
 * to render, the output resolution mode (viewport, total pixels, or image size in pixels, inches
 * or millimeters), the pixel density, depth of field, focal distance and render engine. Control
 * handlers write into both the Flamingo document and the Rhino document's render settings. Rhino
 * and document events call InitRenderResolution or InitViewCombo to refresh the controls, or set
 * m_bIsDirty so OnVisibleChanged refreshes them when the panel is next shown. The shared
 * m_bEnableOnChanged flag is cleared whenever code fills controls, so handlers fired by that
 * filling do not write back. InitializeOutsideDesigner must run after construction before the
 * resolution combo and Rhino event hooks exist.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using Rhino.UI.Help;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.WinForms;
using Rhino.UI;

using FlamingoNXtNetInteropServices;
using FlamingoNXtNet.EventWatchers;

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtDockBarUserControlRendering : UserControl
  {
    /// <summary>
    /// Pixel count above which a warning box appears when the total-pixels field, or the width or
    /// height field, loses focus; for example 4000 by 4000 is 16,000,000 pixels and triggers it.
    /// </summary>
    private const int PixelWarningThreshold = 15000000;

    /// <summary>
    /// Combo box entry for one DPI preset; the combo shows ToString, so each mode gets a localized
    /// label, and any mode not listed below, kCustom included, shows as "Custom".
    /// </summary>
    internal class CComboBoxResItem
    {
      public CComboBoxResItem(FlamingoNXtRenderResolutionSettings.kResolutionDPIMode mode) { m_mode = mode; }

      public override string ToString()
      {
        switch (Mode)
        {
          case FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDisplay : return FlamingoNXtNet.UI.Localization.LocalizeString("Display",316);
          case FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDraft : return FlamingoNXtNet.UI.Localization.LocalizeString("Printer, draft quality",317);
          case FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kNormal : return FlamingoNXtNet.UI.Localization.LocalizeString("Printer, normal quality",318);
          case FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kHigh : return FlamingoNXtNet.UI.Localization.LocalizeString("Printer, high quality",319);
          default: return FlamingoNXtNet.UI.Localization.LocalizeString("Custom",320);
        }
      }
      public FlamingoNXtRenderResolutionSettings.kResolutionDPIMode Mode { get { return m_mode; } }
      protected FlamingoNXtRenderResolutionSettings.kResolutionDPIMode m_mode;
    }

    /// <summary>
    /// Combo box entry that pairs a display name with a viewport id; the id is what gets stored as
    /// the document's render view.
    /// </summary>
    internal class CComboBoxViewItem
    {
      public CComboBoxViewItem(MRhinoView view)
      { 
        if(null==view) 
        { // null view means use the active view 
          // Guid.Empty is the id stored for the "Active view" entry, so selecting it sets the
          // document's render view to Guid.Empty.
          m_sView = FlamingoNXtNet.UI.Localization.LocalizeString("Active view",321);
          m_view = System.Guid.Empty;
        }
        else if(null!=view.MainViewport())
        {
          m_sView = view.MainViewport().Name();
          m_view = view.MainViewport().ViewportId();
        }
        else
        { 
          // This entry also carries Guid.Empty, so selecting it has the same effect as the "Active
          // view" entry.
          m_sView ="*error* view.MainViewport() is null";
          m_view = System.Guid.Empty;
        }
      }

      public override string ToString() { return m_sView; }
      public System.Guid View { get { return m_view; } }
      /// <summary>
      /// Assigning null or an empty string leaves the current name unchanged.
      /// </summary>
      public string Name { get { return m_sView; } set { if (!string.IsNullOrEmpty(value)) m_sView = value; } }
      protected string m_sView = "";
      protected System.Guid m_view = System.Guid.Empty;
    }

    /// <summary>
    /// The constructor hooks only the engine-changed event, the focus-leave pixel warnings and the
    /// document-properties Apply event; the localized combo items, tooltips and Rhino event
    /// watchers are added later by InitializeOutsideDesigner.
    /// </summary>
    public FlamingoNXtDockBarUserControlRendering()
    {
      InitializeComponent();

      EventWatchers.Document.EngineChanged += new EventHandler<EventWatcherArgs<int>>(DocumentEngineChanged);
      numericUpDownTotalPixels.RMAUI_Leave += new System.EventHandler(this.numericUpDownTotalPixels_RMAUI_Leave);
      numericUpDownWidth.RMAUI_Leave += new System.EventHandler(this.numericUpDownWidthOrHeight_RMAUI_Leave);
      numericUpDownHeight.RMAUI_Leave += new System.EventHandler(this.numericUpDownWidthOrHeight_RMAUI_Leave);

      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToUserControl = this;

#region  Setup the context help

      // The page-level topic is given here; each AddHelpRequest below maps one control to a more
      // specific topic.
      m_HelpComponent = HelpComponent.New(this, "IDH_CONTROL_PANEL_RENDERING", true, components);
      m_HelpComponent.AddHelpRequest(this.comboBoxView, "CONTROL_PANEL_RENDERING_VIEW_TO_RENDER");

      // context help for render size
      m_HelpComponent.AddHelpRequest(this.radioButtonTotalPixels, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.radioButtonVPRes, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.radioButtonImageSize, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.radioButtonPixels, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.radioButtonInches, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.radioButtonMillimeters, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.numericUpDownWidth, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.numericUpDownHeight, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.checkBoxLockAspect, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.comboBoxResolution, "CONTROL_PANEL_RENDERING_RESOLUTION");
      m_HelpComponent.AddHelpRequest(this.numericUpDownPixelsPerInch, "CONTROL_PANEL_RENDERING_RESOLUTION");

      // context help for depth of field
      this.m_HelpComponent.AddHelpRequest(this.checkBoxDepthOfField, "CONTROL_PANEL_RENDERING_DEPTH_OF_FIELD");
      this.m_HelpComponent.AddHelpRequest(this.trackBarDepthOfField, "CONTROL_PANEL_RENDERING_DEPTH_OF_FIELD");
      this.m_HelpComponent.AddHelpRequest(this.numericUpDownFocalDistance, "CONTROL_PANEL_RENDERING_FOCAL_DISTANCE");
      this.m_HelpComponent.AddHelpRequest(this.buttonPickFocalDistance, "CONTROL_PANEL_RENDERING_FOCAL_DISTANCE");

      // context help for render engine
      this.m_HelpComponent.AddHelpRequest(this.radioButtonRenderEngineDefault, "CONTROL_PANEL_RENDERING_RENDER_ENGINE");
      this.m_HelpComponent.AddHelpRequest(this.radioButtonRenderEnginePath, "CONTROL_PANEL_RENDERING_RENDER_ENGINE");
      // context help for more settings
      this.m_HelpComponent.AddHelpRequest(this.buttonAdvancedOptions, "CONTROL_PANEL_RENDERING_ADVANCED_OPTIONS");
#endregion
      // The event is reached through the type name, so it is raised for Apply on the document
      // properties page regardless of which instance is open.
      FlamingoNXtDocumentPropertiesUserControl.OnApplyCalled += new FlamingoNXtDocumentPropertiesUserControl.OnApplyCalledEvent(DocPropUserControlOnApplyCalled);
    }

    private void DocumentEngineChanged(object sender, EventWatcherArgs<int> e)
    {
      // If sender is not a CFlamingoNXtArDoc, doc is null and CheckEngineRadioButton selects the
      // Default button.
      CFlamingoNXtArDoc doc = sender as CFlamingoNXtArDoc;
      CheckEngineRadioButton(doc);
    }

    /// <summary>
    /// Checks the correct radiobutton for Default/Path/Hybrid
    /// </summary>
    /// <param name="doc">Current document</param>
    private void CheckEngineRadioButton(CFlamingoNXtArDoc doc)
    {
      // Setting Checked raises the buttons' CheckedChanged handlers; while m_bEnableOnChanged is
      // set they write the same engine back to the document.
      switch (null ==  doc ? CFlamingoNXtArDoc.RenderEngine.Default : doc.EngineAsRenderEngine)
      {
        case CFlamingoNXtArDoc.RenderEngine.Path :
          radioButtonRenderEnginePath.Checked = true;
          break;
        case CFlamingoNXtArDoc.RenderEngine.Hybrid:
          radioButtonHybrid.Checked = true;
          break;
        default :
          radioButtonRenderEngineDefault.Checked = true;
          break;
      }
    }

    #region Initialize with Localized Strings
    /// <summary>
    /// InitRenderResolution selects the resolution item by casting ResolutionDPIMode to int, so the
    /// items must be added in the enum's numeric order, starting with kCustom; Sorted is turned off
    /// so the list keeps that order.
    /// </summary>
    internal void InitializeOutsideDesigner()
    {
      if (!DesignMode)  // cannot touch Localization in designer since we don't know language
      {
        this.comboBoxResolution.Sorted = false;
        this.comboBoxResolution.Items.Add(new CComboBoxResItem(FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kCustom));
        this.comboBoxResolution.Items.Add(new CComboBoxResItem(FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDisplay));
        this.comboBoxResolution.Items.Add(new CComboBoxResItem(FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDraft));
        this.comboBoxResolution.Items.Add(new CComboBoxResItem(FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kNormal));
        this.comboBoxResolution.Items.Add(new CComboBoxResItem(FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kHigh));

        this.toolTip1.IsBalloon = true;
        this.toolTip1.SetToolTip(this.radioButtonTotalPixels,  FlamingoNXtNet.UI.Localization.LocalizeString("Total number of pixels in rendered image\nmaintaining view aspect ratio",311));
        this.toolTip1.SetToolTip(this.radioButtonImageSize,  FlamingoNXtNet.UI.Localization.LocalizeString("Specify image width and height",312));
        this.toolTip1.SetToolTip(this.radioButtonPixels,  FlamingoNXtNet.UI.Localization.LocalizeString("Specify image width and height in pixels",313));
        this.toolTip1.SetToolTip(this.radioButtonInches,  FlamingoNXtNet.UI.Localization.LocalizeString("Specify image width and height in inches",314));
        this.toolTip1.SetToolTip(this.radioButtonMillimeters,  FlamingoNXtNet.UI.Localization.LocalizeString("Specify image width and height in millimeters",315));

        // Fills every control from the active document before the Rhino event watchers below start
        // requesting refreshes.
        InitRenderResolution();

        // event watchers
        MRhinoEventWatcher.NewDocument += new MRhinoEventWatcher.DocStateEventHandler(this.Rendering_NewDocument);
        MRhinoEventWatcher.BeginOpenDocument += new MRhinoEventWatcher.OpenDocEventHandler(this.Rendering_BeginOpenDocument);
        MRhinoEventWatcher.EndOpenDocument += new MRhinoEventWatcher.OpenDocEventHandler(this.Rendering_EndOpenDocument);
        MRhinoEventWatcher.CreateView += new MRhinoEventWatcher.ViewEventHandler(this.Rendering_CreateView);
        MRhinoEventWatcher.DestroyView += new MRhinoEventWatcher.ViewEventHandler(this.Rendering_DestroyView);
        MRhinoEventWatcher.RenameView += new MRhinoEventWatcher.ViewEventHandler(this.Rendering_RenameView);
        MRhinoEventWatcher.SetActiveView += new MRhinoEventWatcher.ViewEventHandler(this.Rendering_SetActiveView);
      }
    }
    #endregion

    /// <summary>
    /// Refreshes now if the panel is shown, otherwise marks it dirty so OnVisibleChanged refreshes
    /// it on the next show.
    /// </summary>
    private void DocPropUserControlOnApplyCalled(FlamingoNXtDocumentPropertiesUserControl uc)
    {
      if (Visible)
        InitRenderResolution();
      else
        m_bIsDirty = true;
    }

    private void Rendering_NewDocument(MIROZO.Rhino.MRhinoDoc doc)
    {
      if (Visible)
        InitRenderResolution();
      else
        m_bIsDirty = true;
    }

    /// <summary>
    /// While a file loads, the panel is disabled and handlers are suppressed, so control events
    /// cannot write into the document being opened.
    /// </summary>
    private void Rendering_BeginOpenDocument(MIROZO.Rhino.MRhinoDoc doc, string filename, bool bMerge, bool bReference)  
    {
      m_bEnableOnChanged = false;
      Enabled = false;
    }

    private void Rendering_EndOpenDocument(MIROZO.Rhino.MRhinoDoc doc, string filename, bool bMerge, bool bReference) 
    {
      // Handlers are re-enabled for every open, but the controls are refreshed only when the file
      // was opened rather than merged.
      m_bEnableOnChanged = true;
      Enabled = true;
      if(!bMerge)
      {
        if (Visible)
          InitRenderResolution();
        else
          m_bIsDirty = true;
      }
    }

    protected void Rendering_CreateView(MIROZO.Rhino.MRhinoView view) 
    { 
      // Only views with an active viewport and a non-empty viewport id cause the view list to be
      // rebuilt.
      if (m_bEnableOnChanged && null != view.ActiveViewport() && System.Guid.Empty != view.ActiveViewportID())
      {
        if (Visible)
          InitViewCombo(Util.ActiveDoc());
        else
          m_bIsDirty = true;
      }
    }

    protected void Rendering_DestroyView(MIROZO.Rhino.MRhinoView view) 
    { 
       if (m_bEnableOnChanged && null != view.ActiveViewport() && System.Guid.Empty != view.ActiveViewportID())
       {
         if (Visible)
           InitViewCombo(Util.ActiveDoc());
         else
           m_bIsDirty = true;
       }
    }

    protected void Rendering_RenameView(MIROZO.Rhino.MRhinoView view) 
    { 
      // Unlike create and destroy, renaming checks only for a non-empty viewport id before
      // rebuilding the list.
      if (m_bEnableOnChanged && System.Guid.Empty != view.ActiveViewportID())
      {
        if (Visible)
          InitViewCombo(Util.ActiveDoc());
        else
          m_bIsDirty = true;
      }
    }

    protected void Rendering_SetActiveView(MIROZO.Rhino.MRhinoView view) 
    { 
      // A change of active view refreshes only the size fields, since total-pixel and viewport
      // sizes depend on the view; the view list itself is unchanged.
      if (m_bEnableOnChanged)
      {
        if (Visible)
          InitOutputSizeControls(Util.ActiveDoc());
        else
          m_bIsDirty = true;
      }
    }

    /// <summary>
    /// Linear search returning the first entry whose viewport id matches, or -1; Guid.Empty matches
    /// the "Active view" entry at index 0.
    /// </summary>
    protected int FindViewIndex(System.Guid id)
    {
      for (int i = 0; i < comboBoxView.Items.Count; i++)
      {
        CComboBoxViewItem item = comboBoxView.Items[i] as CComboBoxViewItem;
        if (null != item &&  id == item.View)
        {
          return i;
        }
      }
      return -1;
    }

    internal CComboBoxViewItem FindViewItem(System.Guid id)
    {
      // Returns null when no entry has the id.
      int index = FindViewIndex(id);
      return index < 0 ? null : comboBoxView.Items[index] as CComboBoxViewItem;
    }

    /// <summary>
    /// Rebuilds the view list with handlers suppressed so Clear and the SelectedIndex changes do
    /// not write RenderView back; the caller's flag value is restored at the end.
    /// </summary>
    private void InitViewCombo(CFlamingoNXtArDoc doc)
    {
      bool init = m_bEnableOnChanged;
      m_bEnableOnChanged = false;
      comboBoxView.Items.Clear();
      // "Active view" is always entry 0 and stays selected unless a listed view's id equals the
      // document's render view; with no Rhino document it is the only entry.
      comboBoxView.Items.Add(new CComboBoxViewItem(null));
      comboBoxView.SelectedIndex = 0;
      MRhinoDoc rhino_doc = RhUtil.RhinoApp().ActiveDoc();
      if (null != rhino_doc)
      {
        if (null == doc) 
          doc = Util.ActiveDoc();
        System.Guid render_view = null != doc ? doc.RenderView : System.Guid.Empty;
        MRhinoView[] viewList = null;
        // GetViewList fills the array passed by reference with every view of the Rhino document.
        rhino_doc.GetViewList(ref viewList); // get all views
        foreach (MRhinoView view in viewList)
        {
          // include only standard windows views (skip page views and model views)
          if (view.RhinoViewType() == IRhinoView.rhino_view_type.RhinoView
            && null != view.MainViewport())
          {
            Guid id = view.MainViewport().ViewportId();
            if (System.Guid.Empty != id)
            {
              // Items.Add returns the new entry's index, which is used to select it when it is the
              // stored render view.
              int index = comboBoxView.Items.Add(new CComboBoxViewItem(view));
              if (id == render_view)
                comboBoxView.SelectedIndex = index;
            }
          }
        }
      }
      m_bEnableOnChanged = init;
    }

    /// <summary>
    /// Fills the width, height and pixel-density fields from the document, with handlers suppressed
    /// and the caller's flag restored afterwards. In image-size mode the values come from the Rhino
    /// render settings; in the other modes they come from the Flamingo RenderResolution size.
    /// </summary>
    private void InitOutputSizeControls(CFlamingoNXtArDoc doc)
    {
      bool init = m_bEnableOnChanged;
      m_bEnableOnChanged = false;
      if (null == doc)
        doc = Util.ActiveDoc();
      if (null != doc) 
      {
        if (FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kImageSize == doc.RenderResolutionSettings.RenderResolutionMode) 
        {       
          MRhinoDoc rhDoc = doc.RhinoDoc;
          if (rhDoc != null)
          {
            IOn3dmRenderSettings renderSettings = rhDoc.Properties().RenderSettings();
            switch (doc.RenderResolutionSettings.ImageSizeMode)
            {
            case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches:
              toolTip1.SetToolTip(numericUpDownWidth, FlamingoNXtNet.UI.Localization.LocalizeString("Image width in inches", 322));
              toolTip1.SetToolTip(numericUpDownHeight, FlamingoNXtNet.UI.Localization.LocalizeString("Image height in inches",323));
              labelPixelsPerInch.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Pixels per inch",324);
              break;
            case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters:
              toolTip1.SetToolTip(numericUpDownWidth, FlamingoNXtNet.UI.Localization.LocalizeString("Image width in millimeters",325));
              toolTip1.SetToolTip(numericUpDownHeight, FlamingoNXtNet.UI.Localization.LocalizeString("Image height in millimeters",326));
              labelPixelsPerInch.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Pixels per mm",327);
              break;
            default:
              toolTip1.SetToolTip(numericUpDownWidth, FlamingoNXtNet.UI.Localization.LocalizeString("Image width in pixels", 328));
              toolTip1.SetToolTip(numericUpDownHeight, FlamingoNXtNet.UI.Localization.LocalizeString("Image height in pixels",329));
              break;
            }
            switch (doc.RenderResolutionSettings.ImageSizeMode)
            {
              case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches :
              case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters :
                // Physical size is pixels divided by DPI, times m_nToMMScale: 3000 pixels at 300
                // DPI shows 10 inches, or 254 in millimeter mode where the scale is 25.4.
                Util.InitNumericUpDownControl(numericUpDownWidth,0.001,Util.MaxDouble,renderSettings.m_image_width/renderSettings.m_image_dpi * m_nToMMScale);
                Util.InitNumericUpDownControl(numericUpDownHeight,0.001,Util.MaxDouble,renderSettings.m_image_height/renderSettings.m_image_dpi * m_nToMMScale);
                break;
              default :
                Util.InitNumericUpDownControl(numericUpDownWidth,10,Util.MaxInt,renderSettings.m_image_width);
                Util.InitNumericUpDownControl(numericUpDownHeight,10,Util.MaxInt,renderSettings.m_image_height);
                break;
            }
          }
          // This runs after the switch above and sets the final label text, even when there is no
          // Rhino document.
          if (FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters == doc.RenderResolutionSettings.ImageSizeMode)
            labelPixelsPerInch.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Pixels per mm",330);
          else
            labelPixelsPerInch.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Pixels per inch",331);
          SetNumericUpDownPixelsPerInchValue(doc.RenderResolutionSettings.ResolutionDPI);
        }
        else 
        {
          numericUpDownWidth.DecimalPlaces = 0;
          numericUpDownHeight.DecimalPlaces = 0;
          System.Drawing.Size size = doc.RenderResolutionSettings.RenderResolution;
          // An empty size leaves the width and height fields holding their previous values.
          if (!size.IsEmpty)
          {
            Util.InitNumericUpDownControl(numericUpDownWidth,10,Util.MaxInt,size.Width);
            Util.InitNumericUpDownControl(numericUpDownHeight,10,Util.MaxInt,size.Height);
          }
        }
      }
      m_bEnableOnChanged = init;
    }

    /// <summary>
    /// Converts a per-inch density to the unit shown: in millimeter mode m_nToInchesScale is the
    /// millimeter-to-inch factor, so 254 DPI shows as ON_Round(254 / 25.4) = 10 pixels per mm; in
    /// other modes the DPI is shown unchanged. The result is an integer of at least 1.
    /// </summary>
    protected void SetNumericUpDownPixelsPerInchValue(double n)
    {
      Util.InitNumericUpDownControl(numericUpDownPixelsPerInch,1,int.MaxValue,OnUtil.ON_Round(n * m_nToInchesScale));
    }

    protected override void OnVisibleChanged(System.EventArgs e)
    {
      // Applies a refresh deferred while the panel was hidden.
      if (Visible && m_bIsDirty)
        InitRenderResolution();
      base.OnVisibleChanged(e);
    }

    /// <summary>
    /// Starts true so the first time the panel is shown it is filled.
    /// </summary>
    protected bool m_bIsDirty = true;     // true if it needs to be initialized

    /// <summary>
    /// Full refresh from the active document. With a document, handlers are suppressed for the
    /// whole fill and set to true afterwards rather than restored; with no document, only the
    /// scales and the stored total-pixel warning value are reset.
    /// </summary>
    private void InitRenderResolution() 
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      m_nToMMScale = 1.0;
      m_nToInchesScale = 1.0;

      m_nToInchesScale = 1.0;
      // Clearing the stored value lets the next focus-leave warn again even if the total is
      // unchanged.
      m_TotalPixelThresholdCheck = 0;

      if (null != doc)
      {
        m_bEnableOnChanged = false;
        // m_AspectRatio is recomputed only by checkBoxLockAspect_CheckedChanged, which this
        // suppressed assignment does not reach, so it keeps its previous value.
        checkBoxLockAspect.Checked = doc.RenderResolutionSettings.LockAspectRatio;
        // The scales must be set before InitOutputSizeControls, which uses m_nToMMScale to convert
        // pixels to physical size.
        if (FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters == doc.RenderResolutionSettings.ImageSizeMode)
        {
          m_nToMMScale = OnUtil.UnitScale(IOn.unit_system.inches,IOn.unit_system.millimeters);
          m_nToInchesScale = OnUtil.UnitScale(IOn.unit_system.millimeters,IOn.unit_system.inches);
        }

        // Both helpers restore the flag they found, which is false here, so handlers stay
        // suppressed until the end.
        InitViewCombo(doc);
        InitOutputSizeControls(doc);

        switch (doc.RenderResolutionSettings.RenderResolutionMode)
        {
          case FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kViewportResolution :
            radioButtonVPRes.Checked = true;
            break;
          case FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kImageSize :
            radioButtonImageSize.Checked = true;
            break;
          default:
            radioButtonTotalPixels.Checked = true;
            break;
        }
        switch (doc.RenderResolutionSettings.ImageSizeMode)
        {
          case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches :
            radioButtonInches.Checked = true;
            labelPixelsPerInch.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Pixels per inch",332);
            break;
          case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters :
            radioButtonMillimeters.Checked = true;
            labelPixelsPerInch.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Pixels per mm",333);
            break;
          default:
            radioButtonPixels.Checked = true;
            break;
        }
        // ClampDecimal keeps the stored total inside what the field's decimal value can hold.
        numericUpDownTotalPixels.Value = Util.ClampDecimal(doc.RenderResolutionSettings.RenderResolutionTotalPixels);

        comboBoxResolution.SelectedIndex = (int)doc.RenderResolutionSettings.ResolutionDPIMode;

        SetNumericUpDownPixelsPerInchValue(doc.RenderResolutionSettings.ResolutionDPI);

        EnableRenderResolutionControls(doc);

        checkBoxDepthOfField.Checked = doc.DepthOfFieldEnabled;
        // Depth of field is shown in hundredths: a stored 1.5 becomes slider position 150, and
        // trackBarDepthOfField_Scroll divides by 100 on the way back.
        Util.InitTrackBarControl(trackBarDepthOfField,0,250,OnUtil.ON_Round(doc.DepthOfField * 100.0F));
        // The field shows the stored focal distance times GetRhinoDocScale(false); the edit
        // handlers multiply by GetRhinoDocScale(true) when writing back.
        Util.InitNumericUpDownControl(numericUpDownFocalDistance,Util.MinFloat,Util.MaxFloat,doc.FocalDistance * doc.GetRhinoDocScale(false));
        CheckEngineRadioButton(doc);
        m_bEnableOnChanged = true;
      }
    }

    /// <summary>
    /// The total-pixels field is enabled only in kPixels mode and the size group only in kImageSize
    /// mode. The DPI preset combo also requires non-pixel units, and the custom density field also
    /// requires the kCustom preset. Setting tableLayoutPanelSize.Enabled triggers
    /// tableLayoutPanelSize_EnabledChanged, which extends the same state to the width, height and
    /// resolution labels and the lock box.
    /// </summary>
    private void EnableRenderResolutionControls(CFlamingoNXtArDoc doc)
    {
      if (null != doc)
      {
        bool init = m_bEnableOnChanged;
        m_bEnableOnChanged = false;
        bool enable = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kPixels == doc.RenderResolutionSettings.RenderResolutionMode;
        numericUpDownTotalPixels.Enabled = enable;
        enable = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kImageSize == doc.RenderResolutionSettings.RenderResolutionMode;
        tableLayoutPanelSize.Enabled = enable;
        numericUpDownWidth.Enabled = enable;
        numericUpDownHeight.Enabled = enable;
        comboBoxResolution.Enabled = enable && !(FlamingoNXtRenderResolutionSettings.kImageSizeMode.kPixels == doc.RenderResolutionSettings.ImageSizeMode);
        labelPixelsPerInch.Enabled = comboBoxResolution.Enabled && (FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kCustom == doc.RenderResolutionSettings.ResolutionDPIMode);
        numericUpDownPixelsPerInch.Enabled = labelPixelsPerInch.Enabled;
        m_bEnableOnChanged = init;
      }
    }

    /// <summary>
    /// Shared by the viewport, total-pixels and image-size buttons. Each click also raises the
    /// event for the button being unchecked; the sender-and-Checked tests make those calls return
    /// without refreshing.
    /// </summary>
    private void radioButtonTotalPixels_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged) 
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc) 
        {
          if (sender == radioButtonVPRes && radioButtonVPRes.Checked)
            doc.RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kViewportResolution;
          else if (sender == radioButtonTotalPixels && radioButtonTotalPixels.Checked)
            doc.RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kPixels;
          else if (radioButtonImageSize.Checked)
            doc.RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kImageSize;
          else return;
          EnableRenderResolutionControls(doc);
          InitOutputSizeControls(doc);
        }
      }
    }

    private void radioButtonImageSize_CheckedChanged(object sender, System.EventArgs e)
    {
      radioButtonTotalPixels_CheckedChanged(sender, e);
    }

    private void buttonAdvancedOptions_Click(object sender, System.EventArgs e)
    {
      // Opens Rhino's Document Properties dialog at its Render page by running a script command.
      RhUtil.RhinoApp().RunScript("! _NoEcho _-DocumentPropertiesPage _Render");
    }

    private void DisplayPixelThresholdWarning(int pixelsize)
    {
      MessageBox.Show(
        this,
        string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Total number of pixels, {0:n0}, exceeds recommended maximum of {1:n0}, suggest that you reduce the total number of pixels or you may run out of memory when rendering.",1127), pixelsize, PixelWarningThreshold),
        FlamingoNXtNet.UI.Localization.LocalizeString("Large Output Image Size Warning",1128),
        MessageBoxButtons.OK, 
        MessageBoxIcon.Warning);
    }

    private void numericUpDownTotalPixels_RMAUI_Leave(object sender, System.EventArgs e)
    {
      // The warning is shown only when no window holds the mouse capture.
      IntPtr capture = NativeMethods.GetCapture();
      if (m_bEnableOnChanged && IntPtr.Zero == capture)
      {
        // Remembers the last value checked, so leaving the field again with the same oversized
        // total does not warn twice.
        int temp = m_TotalPixelThresholdCheck;
        m_TotalPixelThresholdCheck = decimal.ToInt32(numericUpDownTotalPixels.Value);
        if (m_TotalPixelThresholdCheck != temp
          && m_TotalPixelThresholdCheck > PixelWarningThreshold)
        {
          DisplayPixelThresholdWarning(m_TotalPixelThresholdCheck);
        }
      }
    }

    /// <summary>
    /// Converts the width and height fields to pixels and warns, once per changed product, when
    /// their product passes the threshold.
    /// </summary>
    private void numericUpDownWidthOrHeight_RMAUI_Leave(object sender, System.EventArgs e)
    {
      IntPtr capture = NativeMethods.GetCapture();
      if (m_bEnableOnChanged && IntPtr.Zero == capture)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (doc != null)
        {
          MRhinoDoc pRhinoDoc = doc.RhinoDoc;
          if (pRhinoDoc != null)
          {
            double n_numericUpDownHeight = decimal.ToDouble(numericUpDownHeight.Value);
            double n_numericUpDownWidth = decimal.ToDouble(numericUpDownWidth.Value);
            IOn3dmRenderSettings renderSettings = pRhinoDoc.Properties().RenderSettings();

            switch (doc.RenderResolutionSettings.ImageSizeMode)
            {
              case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches :
              case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters :
                // Physical units become pixels through inches: 254 mm × (1/25.4) × 300 DPI = 3000
                // pixels; inch mode uses a scale of 1.
                n_numericUpDownWidth *= m_nToInchesScale * renderSettings.m_image_dpi;
                n_numericUpDownHeight *= m_nToInchesScale * renderSettings.m_image_dpi;
                break;
            }

            int temp = m_WidthHeightPixelThresholdCheck;
            m_WidthHeightPixelThresholdCheck = OnUtil.ON_Round(n_numericUpDownWidth * n_numericUpDownHeight);
            if (m_WidthHeightPixelThresholdCheck != temp
              && m_WidthHeightPixelThresholdCheck > PixelWarningThreshold)
            {
              DisplayPixelThresholdWarning(m_WidthHeightPixelThresholdCheck);
            }
          }
        }
      }
    }

    /// <summary>
    /// Turns a new total-pixel count into an image width and height, stores them in the Rhino
    /// render settings and marks the Rhino document modified. The stored count is compared first,
    /// so an unchanged value writes nothing.
    /// </summary>
    private void numericUpDownTotalPixels_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged) 
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        MRhinoDoc rhDoc = RhUtil.RhinoApp().ActiveDoc();
        if (null != doc && null != rhDoc) 
        {
          int v = decimal.ToInt32(numericUpDownTotalPixels.Value);
          if (doc.RenderResolutionSettings.RenderResolutionTotalPixels != v)
          {
            doc.RenderResolutionSettings.RenderResolutionTotalPixels = v;
            // update the render resolution in the doc
            On3dmRenderSettings renderSettings = new On3dmRenderSettings(rhDoc.Properties().RenderSettings());
            if (null != renderSettings)
            { 
              renderSettings.m_bCustomImageSize = true;
              MRhinoView view = doc.CalculateViewToRender();
              if (null == view)
              {
                // Without a view, the image is square: v = 1,000,000 gives height 1000 and width
                // 1,000,000 / 1000 = 1000, each at least 10.
                double a = Math.Sqrt(v);
                renderSettings.m_image_height = Math.Max(10, RMAUI_Util.Round(a));
                renderSettings.m_image_width = Math.Max(10, RMAUI_Util.Round((double)v / renderSettings.m_image_height));
              }
              else
              {
                int left = 0; 
                int bottom = 0; 
                int right = 0; 
                int top = 0;
                view.ActiveViewport().m_v.m_vp.GetScreenPort(ref left, ref right, ref top, ref bottom);
                double width = right - left;
                double height = top - bottom;
                // Scales the screen port so its area equals v while its proportions are kept: with
                // width × height = 480,000, height 600 and v = 1,920,000, scale is 2, height 1200
                // and width 1,920,000 / 1200 = 1600.
                double scale = Math.Sqrt(v / (width*height));
                renderSettings.m_image_height = RMAUI_Util.Round(height*scale);
                renderSettings.m_image_width = RMAUI_Util.Round((double)v / renderSettings.m_image_height);
              }
              InitOutputSizeControls(doc);
              rhDoc.Properties().SetRenderSettings(renderSettings);
              rhDoc.SetModifiedFlag(true);
            }
          }
        }
      }
    }

    /// <summary>
    /// Shared by the pixel, inch and millimeter buttons; acts only for the newly checked sender,
    /// records the unit, sets the conversion scales and refreshes the enabled state and field
    /// values.
    /// </summary>
    private void radioButtonPixels_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged) 
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc) 
        {
          if (sender == radioButtonInches && radioButtonInches.Checked)
            doc.RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches;
          else if (sender == radioButtonMillimeters && radioButtonMillimeters.Checked)
            doc.RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters;
          else if (sender == radioButtonPixels && radioButtonPixels.Checked)
            doc.RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kPixels;
          else return;
          if (FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters == doc.RenderResolutionSettings.ImageSizeMode)
          {
            // UnitScale(inches, millimeters) gives the 25.4 used to display sizes; the reverse
            // gives 1/25.4 for converting back to per-inch values.
            m_nToMMScale = OnUtil.UnitScale(IOn.unit_system.inches,IOn.unit_system.millimeters);
            m_nToInchesScale = OnUtil.UnitScale(IOn.unit_system.millimeters,IOn.unit_system.inches);
          }
          else
          {
            // Pixel and inch modes need no conversion, since the DPI is already per inch.
            m_nToMMScale = 1.0;
            m_nToInchesScale = 1.0;
          }
          EnableRenderResolutionControls(doc);
          InitOutputSizeControls(doc);
        }
      }
    }

    private void radioButtonInches_CheckedChanged(object sender, System.EventArgs e)
    {
      radioButtonPixels_CheckedChanged(sender, e);
    }

    private void radioButtonMillimeters_CheckedChanged(object sender, System.EventArgs e)
    {
      radioButtonPixels_CheckedChanged(sender, e);
    }

    /// <summary>
    /// Shared by the width and height fields. When the aspect lock is on, the other field is
    /// updated first with handlers suppressed. The edited value is then converted to pixels and
    /// written to the Rhino render settings, along with the other dimension when locked.
    /// </summary>
    private void numericUpDownWidth_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged) 
      {
        NumericUpDown numaric = sender as NumericUpDown;
        if (null != numaric) 
        {
          CFlamingoNXtArDoc doc = Util.ActiveDoc();
          if (null != doc)
          {
            // first try to adjust the other numeric up down control (if it is locked)
            bool bHoriz = false; // true if the value changed is for the width
            bool bLock = false;
            // m_AspectRatio is height divided by width; a ratio of 0 or less disables the linked
            // update.
            if (doc.RenderResolutionSettings.LockAspectRatio && m_AspectRatio > 0.0)
            {// adjust the height or width
              bLock = true;
              m_bEnableOnChanged = false;
              double dWidth = decimal.ToDouble(numericUpDownWidth.Value);
              double dHeight = decimal.ToDouble(numericUpDownHeight.Value);
              bHoriz = this.numericUpDownWidth.Equals(sender);
              // With a ratio of 0.75, typing width 800 sets height to 600, and typing height 600
              // sets width to 600 / 0.75 = 800.
              double dValue = bHoriz ? dWidth * m_AspectRatio : dHeight / m_AspectRatio;
              NumericUpDown sliderOther = bHoriz ? numericUpDownHeight : numericUpDownWidth;
              // A field with decimal places is showing physical units, so the linked value is set
              // unrounded; otherwise it is rounded to whole pixels with a minimum of 10.
              if (sliderOther.DecimalPlaces > 0)
              {
                Util.InitNumericUpDownControl(sliderOther,0.001,Util.MaxDouble,dValue);
              }
              else
              {
                Util.InitNumericUpDownControl(sliderOther,10,Util.MaxInt,OnUtil.ON_Round(dValue));
              }
              // Handlers are set back to true rather than restored to their earlier value.
              m_bEnableOnChanged = true;
            }

            MRhinoDoc rhDoc = doc.RhinoDoc;
            if (null != rhDoc) 
            {
              On3dmRenderSettings renderSettings = new On3dmRenderSettings(rhDoc.Properties().RenderSettings());
              if (null != renderSettings)
              {
                int nValue = 0;
                switch(doc.RenderResolutionSettings.ImageSizeMode)
                {
                  case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches :
                  case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters :
                    // For example 254 mm × (1/25.4) × 300 DPI rounds to 3000 pixels.
                    nValue = RMAUI_Util.Round(decimal.ToDouble(numaric.Value) * m_nToInchesScale * renderSettings.m_image_dpi);
                    break;
                  default :
                    nValue = decimal.ToInt32(numaric.Value);
                    break;
                }
                // A value that rounds to 0 or less is not written, leaving the Rhino render
                // settings unchanged.
                if (nValue > 0)
                {
                  if (this.numericUpDownHeight.Equals(sender))
                  {
                    renderSettings.m_image_height = nValue;
                    if (bLock)
                    {
                      // The locked dimension is derived from the pixel value, not read from the
                      // other field: height 600 with ratio 0.75 gives width 800.
                      renderSettings.m_image_width = OnUtil.ON_Round(nValue / m_AspectRatio);
                    }
                  }
                  else
                  {
                    renderSettings.m_image_width = nValue;
                    if (bLock)
                    {
                      renderSettings.m_image_height = OnUtil.ON_Round(nValue * m_AspectRatio);
                    }
                  }

                  rhDoc.Properties().SetRenderSettings(renderSettings);
                  rhDoc.SetModifiedFlag(true);
                }
              }
            }
          }
        }
      }
    }

    private void numericUpDownHeight_ValueChanged(object sender, System.EventArgs e)
    {
      numericUpDownWidth_ValueChanged(sender, e);
    }

    /// <summary>
    /// Applies a DPI preset: it enables the custom density field only for kCustom, shows the
    /// preset's density with handlers suppressed, and stores the DPI in the Rhino render settings.
    /// The pixel width and height are not changed, so the shown physical size changes: 3000 pixels
    /// reads as 20 inches at 150 DPI and 10 inches at 300 DPI.
    /// </summary>
    private void comboBoxResolution_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged) 
      {
        if (comboBoxResolution.SelectedIndex >= 0)
        {
          CComboBoxResItem item = comboBoxResolution.SelectedItem as CComboBoxResItem;
          if (null != item) 
          {
            labelPixelsPerInch.Enabled = item.Mode == FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kCustom;
            numericUpDownPixelsPerInch.Enabled = labelPixelsPerInch.Enabled;
            CFlamingoNXtArDoc doc = Util.ActiveDoc();
            if (null != doc)
            { // set values before calling InitOutputSizeControls(doc);
              doc.RenderResolutionSettings.ResolutionDPIMode = item.Mode;
              m_bEnableOnChanged = false;
              SetNumericUpDownPixelsPerInchValue(doc.RenderResolutionSettings.ResolutionDPI);
              m_bEnableOnChanged = true;
              MRhinoDoc rhDoc = doc.RhinoDoc;
              if (null != rhDoc)
              {
                On3dmRenderSettings renderSettings = new On3dmRenderSettings(rhDoc.Properties().RenderSettings());
                if (null != renderSettings)
                { 
                  renderSettings.m_image_dpi = doc.RenderResolutionSettings.ResolutionDPI;
                  rhDoc.Properties().SetRenderSettings(renderSettings);
                  rhDoc.SetModifiedFlag(true);
                }
              }
              InitOutputSizeControls(doc);
            }
          }
        }
      }
    }

    /// <summary>
    /// Acts only in image-size mode with physical units and the kCustom preset, the same conditions
    /// under which EnableRenderResolutionControls enables this field.
    /// </summary>
    private void numericUpDownPixelsPerInch_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc && FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kImageSize == doc.RenderResolutionSettings.RenderResolutionMode && FlamingoNXtRenderResolutionSettings.kImageSizeMode.kPixels != doc.RenderResolutionSettings.ImageSizeMode && FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kCustom == doc.RenderResolutionSettings.ResolutionDPIMode)
        {
          // Converts the displayed per-unit density back to per inch: 10 pixels per mm ÷ (1/25.4)
          // = 254 DPI.
          double n = decimal.ToDouble(numericUpDownPixelsPerInch.Value) / m_nToInchesScale;
          if (n != doc.RenderResolutionSettings.ResolutionDPI)
          {
            doc.RenderResolutionSettings.CustomResolutionDPI = n;
            InitOutputSizeControls(doc);
            MRhinoDoc rhDoc = doc.RhinoDoc;
            if (null != rhDoc)
            {
              On3dmRenderSettings renderSettings = new On3dmRenderSettings(rhDoc.Properties().RenderSettings());
              renderSettings.m_bCustomImageSize = true;
              // Rescales the pixel size so the physical size stays the same: 3000 pixels at 300
              // DPI becomes 1500 pixels at 150 DPI.
              renderSettings.m_image_width = RMAUI_Util.Round(renderSettings.m_image_width/renderSettings.m_image_dpi*n);
              renderSettings.m_image_height = RMAUI_Util.Round(renderSettings.m_image_height/renderSettings.m_image_dpi*n);
              renderSettings.m_image_dpi = n;
              rhDoc.Properties().SetRenderSettings(renderSettings);
            }
          }
        }
      }
    }

    private void comboBoxView_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged) 
      {
        if (comboBoxView.SelectedIndex >= 0)
        {
          // Stores the entry's viewport id; the "Active view" entry stores Guid.Empty.
          CComboBoxViewItem item = comboBoxView.SelectedItem as CComboBoxViewItem;
          if (null != item) 
          {
            CFlamingoNXtArDoc doc = Util.ActiveDoc();
            if (null != doc)
              doc.RenderView = item.View;
          }
        }
      }
    }

    private void trackBarDepthOfField_Scroll(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged) 
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          // Only Scroll events reach here, so programmatic slider changes are never written back;
          // position 150 becomes a depth of field of 1.5.
          float dof = (float)trackBarDepthOfField.Value / 100.0F;
          if (dof != doc.DepthOfField)
            doc.DepthOfField = dof;
        }
      }
    }

    private void checkBoxDepthOfField_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bEnableOnChanged) 
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc && doc.DepthOfFieldEnabled != checkBoxDepthOfField.Checked)
        {
          doc.DepthOfFieldEnabled = checkBoxDepthOfField.Checked;
        }
      }
    }

    /// <summary>
    /// The focal distance is written only on Leave or the Return key, not on every value change;
    /// the displayed value is multiplied by GetRhinoDocScale(true) before storing.
    /// </summary>
    private void OnNumericUpDownFocalDistanceChange()
    {
      if (m_bEnableOnChanged) 
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          float f = (float)(decimal.ToSingle(numericUpDownFocalDistance.Value) * doc.GetRhinoDocScale(true));
          if (f != doc.FocalDistance)
            doc.FocalDistance = f;
        }
      }
    }

    private void numericUpDownFocalDistance_Leave(object sender, System.EventArgs e)
    {
      OnNumericUpDownFocalDistanceChange();
    }

    private void numericUpDownFocalDistance_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Return)
        OnNumericUpDownFocalDistanceChange();
    }

    private void buttonPickFocalDistance_Click(object sender, EventArgs e)
    {
      // InCommand() below 1 means no Rhino command is running, which the point pick below needs,
      // since it runs interactively.
      if (m_bEnableOnChanged && RhUtil.RhinoApp().InCommand() < 1) 
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc) 
        {
          MRhinoView view = doc.CalculateViewToRender();
          if (null != view) 
          {
            MRhinoGetPoint getpoint = new MRhinoGetPoint();
            getpoint.GetPoint();   // get point
            if (getpoint.CommandResult() == MIROZO.Rhino.IRhinoCommand.result.success) 
            {
              // The focal distance is the model-space distance from the picked point to the camera
              // location of the render view's active viewport.
              double f = (getpoint.Point()-view.ActiveViewport().View().m_vp.CameraLocation()).Length();
              float f2 = (float)(f*doc.GetRhinoDocScale(true));
              if (f2 != doc.FocalDistance)
              {
                doc.FocalDistance = f2;
                m_bEnableOnChanged = false;
                // The field shows the unscaled distance while the document stores the scaled one;
                // handlers are suppressed so the field update does not fire the change handler
                // again.
                Util.InitNumericUpDownControl(numericUpDownFocalDistance,Util.MinDouble,Util.MaxDouble,f);
                m_bEnableOnChanged = true;
              }
            }
          }
        }
      }
    }

    private void radioButtonRenderEngine_CheckedChanged(object sender, EventArgs e)
    {
      if (m_bEnableOnChanged)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
        {
          // The engine is read from all three buttons rather than from the sender, so the call
          // raised for the button being unchecked writes the same result; Hybrid wins over Path,
          // then Default.
          CFlamingoNXtArDoc.RenderEngine engine = radioButtonHybrid.Checked ? CFlamingoNXtArDoc.RenderEngine.Hybrid : (radioButtonRenderEnginePath.Checked ? CFlamingoNXtArDoc.RenderEngine.Path : CFlamingoNXtArDoc.RenderEngine.Default);
          doc.EngineAsRenderEngine = engine;
        }
      }
    }

    private void radioButtonHybrid_CheckedChanged(object sender, EventArgs e)
    {
      radioButtonRenderEngine_CheckedChanged(sender, e);
    }

    private void radioButtonRenderEnginePath_CheckedChanged(object sender, EventArgs e)
    {
      radioButtonRenderEngine_CheckedChanged(sender, e);
    }

    /// <summary>
    /// Checks of the aspect ratio should be locked
    /// </summary>
    /// <param name="sender">The object that send the event</param>
    /// <param name="e">The arguments of the event</param>
    private void checkBoxLockAspect_CheckedChanged(object sender, EventArgs e)
    {
      // The ratio is taken from the fields as they stand when the lock is switched on, for example
      // 600 / 800 = 0.75; switching the lock off sets it to 1.0.
      if (m_bEnableOnChanged)
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (doc != null)
        {
          doc.RenderResolutionSettings.LockAspectRatio = checkBoxLockAspect.Checked;
          if (doc.RenderResolutionSettings.LockAspectRatio)
            m_AspectRatio = decimal.ToDouble(numericUpDownHeight.Value) / decimal.ToDouble(numericUpDownWidth.Value);
          else
            m_AspectRatio = 1.0;
        }
      }
    }

    private void tableLayoutPanelSize_EnabledChanged(object sender, EventArgs e)
    {
      // These controls sit in tableLayoutPanel1 rather than in tableLayoutPanelSize, so they do
      // not follow its Enabled state unless it is copied to them here.
      Control[] controls = new Control[] { labelWidth, labelHeight, labelResolution, checkBoxLockAspect };
      bool enabled = tableLayoutPanelSize.Enabled;
      foreach (Control ctrl in controls)
      {
        ctrl.Enabled = enabled;
      }
    }

    /// <summary>
    /// Height divided by width, captured when the aspect lock is switched on.
    /// </summary>
    double m_AspectRatio = 1.0;
    /// <summary>
    /// Guard for every change handler; it stays false until InitRenderResolution has filled the
    /// controls from a document.
    /// </summary>
    protected bool m_bEnableOnChanged = false;
    /// <summary>
    /// Multiplier from inches to the displayed unit: 25.4 in millimeter mode, otherwise 1.
    /// </summary>
    double m_nToMMScale = 1.0;
    /// <summary>
    /// Multiplier from the displayed unit to inches: 1/25.4 in millimeter mode, otherwise 1.
    /// </summary>
    double m_nToInchesScale = 1.0;

    FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent = null;
    private Rhino.UI.Help.HelpComponent m_HelpComponent = null;

    /// <summary>
    /// Last totals checked by the warning handlers, kept so the same oversized value warns only
    /// once.
    /// </summary>
    private int m_TotalPixelThresholdCheck = 0;
    private int m_WidthHeightPixelThresholdCheck = 0;
  }
}
