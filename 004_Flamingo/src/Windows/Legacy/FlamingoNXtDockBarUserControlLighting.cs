#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI;

using MIROZO.WinForms;
using MIROZO.WinForms.RDK;

using Flamingo;
using Flamingo.Commands;
using Flamingo.DocObjects;
using Flamingo.Geometry;
using Flamingo.Properties;
using Flamingo.UI;

#endregion Usings

namespace Flamingo.Windows.Legacy
{
  /// <summary>
  /// Summary description for FlamingoNXtDockBarUserControlLighting.
  /// </summary>
  [Guid("987553af-70d2-430d-9339-71a9d7529d0a")]
  public sealed class FlamingoNXtDockBarUserControlLighting : UserControl
  {
    /// <summary>
    /// Angles are held in radians in the fields, on the angle buttons and in the sun object, and in
    /// degrees in the numeric controls; Pi converts between the two, and HalfPi bounds a typed
    /// altitude to plus or minus a quarter turn.
    /// </summary>
    const float Pi = (float)Math.PI;
    const float HalfPi = (float)(Math.PI / 2.0);
    /// <summary>
    /// Windows mouse-wheel message id; WndProc checks for it to repaint the render-options page
    /// while that page is selected.
    /// </summary>
    const int WM_MOUSEWHEEL = 0x020A;

    //Sun tab
    private float m_altitude = 0.7f;
    /// <summary>
    /// m_azimuth and m_altitude hold the angles in use; in automatic mode CalcSolarAngles
    /// overwrites them in place. In radians, -1.0 shows as about -57.30 degrees and 0.7 as about
    /// 40.11 degrees.
    /// </summary>
    private float m_azimuth = -1.0f;
    /// <summary>
    /// The manual pair keeps the typed-in angles apart from the computed ones, so switching to
    /// automatic and back does not lose them; SunDlgChanged writes this pair, not the computed one,
    /// to the sun.
    /// </summary>
    private float m_manual_alt = 0.7f;
    private float m_manual_az = -1.0f;
    private bool m_manual = true;
    /// <summary>
    /// Time of day as minutes after midnight: 15 * 60 = 900 is 15:00, which ResetSunControls splits
    /// back into 15 hours and 0 minutes for the Time picker.
    /// </summary>
    private int m_minutes = 15 * 60;
    /// <summary>
    /// One-based day of the year; 182 maps to July 1 through DayOfYear_To_MMDD. The sun object
    /// stores the day zero-based, hence the +1 when reading it and -1 when writing it.
    /// </summary>
    private int m_day_of_year = 182;
    /// <summary>
    /// -1 means no year has been chosen; ResetSunControls then takes the year currently shown in
    /// the Date picker.
    /// </summary>
    private int m_year = -1;
    private float m_latitude = 47.45f;
    private float m_longitude = -122.3f;
    private float m_time_zone = -8.0f;
    private bool m_daylight = true; // True if daylight saving is active.
    /// <summary>
    /// Rotation of north in radians; the North control shows it in degrees and buttonNorth draws
    /// it.
    /// </summary>
    private float m_north;
    // Array with the number of days in each month of the year.
    private static readonly int[] g_month_table = new[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

    private FlamingoNXtRenderToolStripInDialog m_render_toolstrip;
    /// <summary>
    /// Set while controls are loaded from the document; OkayToDoSunValueChanged then returns null,
    /// so the value-changed handlers leave the document alone. Callers save the old value and put
    /// it back, so a nested load keeps it set for the outer one.
    /// </summary>
    private bool m_suspend_control_notify;
    private FlamingoNXtUserControlLightingAdvanced m_user_control_advanced;
    /// <summary>
    /// The four sky panels are created in InitializeOutsideDesigner; at most one of them sits on
    /// tabPageSky at a time, chosen by ResetControls through SetVisibleControl.
    /// </summary>
    private FlamingoNXtUserControlLightingHdr m_hdr_panel;
    private FlamingoNXtUserControlLightingBitmap m_bitmap_panel;
    private FlamingoNXtUserControlLightingColors m_color_panel;
    private FlamingoNXtUserControlLightingAutomatic m_automatic_panel;
    /// <summary>
    /// Re-entrancy guards: InitPresetButtons returns at once while m_in_init_preset_buttons is set,
    /// and ResetControls returns while either m_reset_controls or m_in_init_preset_buttons is set.
    /// </summary>
    private bool m_in_init_preset_buttons;
    private bool m_reset_controls;
    /// <summary>
    /// Set while a drag on the azimuth or altitude button updates the matching numeric control, so
    /// that control's ValueChanged handler does not write the same value back to the button and the
    /// sun.
    /// </summary>
    private bool m_on_button_azimuth_azimuth_changed;
    private bool m_on_button_altitude_altitude_changed;
    /// <summary>
    /// Set while code moves buttonNorth or the North control, so North_ValueChanged does not feed
    /// the change back into the button and the sun.
    /// </summary>
    private bool m_ignore_north_changed;

    /// <summary>
    /// Pairs a lighting preset with its localized label, returned by ToString, and a small image
    /// file name; a preset with no case of its own gets the Custom label and an empty file name.
    /// </summary>
    internal class LightingPresetComboBoxItem
    {
      public Image PresetImage;
      readonly FlamingoLightingPresets m_preset = FlamingoLightingPresets.Custom;

      public LightingPresetComboBoxItem(FlamingoLightingPresets preset)
      {
        m_preset = preset;
      }

      public FlamingoLightingPresets Preset
      {
        get { return m_preset; }
      }

      public override string ToString()
      {
        switch (Preset)
        {
          case FlamingoLightingPresets.Studio:
            return Localization.LocalizeString("Studio lighting", this, 48);
          case FlamingoLightingPresets.Exterior:
            return Localization.LocalizeString("Exterior daylight", this, 49);
          case FlamingoLightingPresets.Interior:
            return Localization.LocalizeString("Interior daylight", this, 50);
          case FlamingoLightingPresets.Artificial:
            return Localization.LocalizeString("Artificial lighting", this, 51);
        }
        return Localization.LocalizeString("Custom", this, 52);
      }
      public string BitmapFile()
      {
        switch (Preset)
        {
          case FlamingoLightingPresets.Studio:
            return "studio small.png";
          case FlamingoLightingPresets.Exterior:
            return "exterior small.png";
          case FlamingoLightingPresets.Interior:
            return "interior daylight small.png";
          case FlamingoLightingPresets.Artificial:
            return "interior small.png";
          case FlamingoLightingPresets.Custom:
            return "presets custom small.png";
        }
        return "";
      }
    };

    /// <summary>
    /// Tabs that SetActiveLightTab can select; NoTab matches no page, so selecting it returns
    /// false.
    /// </summary>
    public enum LightTab
    {
      SunTab = 0,
      SkyTab = 1,
      LightsTab = 2,
      AdvancedTab = 3,
      NoTab = 4,
    }

    /// <summary>
    /// Sub-item indices of the light list, in the order LightListAddItem adds them, with On as the
    /// item's own text. Invalid is one past the last column and bounds the column checks in
    /// LightList_SubItemClicked.
    /// </summary>
    enum LightListColumn
    {
      On = 0,
      Name = 1,
      Output = 2,
      Aim = 3,
      Strength = 4,
      Channel = 5,
      Invalid = 6,
    }

    /// <summary>
    /// Binds the panel to the active document's id at creation, or Guid.Empty when there is no
    /// active document; later document events can rebind it.
    /// </summary>
    public FlamingoNXtDockBarUserControlLighting()
    {
      RhinoDoc rhinoDoc = RhinoDoc.ActiveDoc;
      m_runtime_doc_id = rhinoDoc == null ? Guid.Empty : FlamingoDoc.FromRhinoDoc(rhinoDoc).Id;
      // Any failure while building the controls is swallowed, leaving a partly built panel; the
      // Load subscription below sits outside the try so it is made either way.
      try
      {
        InitializeComponent();
        mapCtrl.PlaceChanged += mapCtrl_PlaceChanged;
        // Auto-scroll is switched off while the ranges are set and then back on with the designed
        // size as the minimum, so the panel scrolls once it is docked smaller than that size.
        AutoScroll = false;
        AutoScrollMinSize = new Size(0, 0);
        m_render_toolstrip = new FlamingoNXtRenderToolStripInDialog(toolStrip1);
        // Ranges in degrees: plus or minus 90 for latitude and altitude, plus or minus 180 for
        // longitude and azimuth; ResetSunControls clamps the values it loads into the same ranges.
        Latitude.Maximum = 90;
        Latitude.Minimum = -90;
        Longitude.Maximum = 180;
        Longitude.Minimum = -180;
        Altitude.Maximum = 90;
        Altitude.Minimum = -90;
        Azimuth.Maximum = 180;
        Azimuth.Minimum = -180;
        AutoScroll = true;
        AutoScrollMinSize = Size;
        // components must exist because InitializeLightTab creates its ImageList inside it, and
        // Dispose releases everything it holds.
        if (components == null)
          components = new System.ComponentModel.Container();
        // These are static events, so they hold a reference to the panel until Dispose removes the
        // handlers.
        Flamingo.DocObjects.Sun.PropertyChanged += OnSunChanged;
        FlamingoDoc.LightingSchemeImported += OnLightingSchemeImported;
      }
      catch (Exception)
      {
      }
      Load += InitializeControlPanel;
    }

    /// <summary>
    /// ResetControls does nothing until Created is true, so the first full load of the tabs is made
    /// here, once the control has been created.
    /// </summary>
    protected override void OnCreateControl()
    {
      base.OnCreateControl();
      ResetControls(ActiveDoc);
    }

    /// <summary>
    /// Looked up from the stored id on every access instead of being cached, so clearing or
    /// changing m_runtime_doc_id takes effect at once in every handler.
    /// </summary>
    public FlamingoDoc ActiveDoc
    {
      get { return FlamingoDoc.FromFlamingoDocId(m_runtime_doc_id); }
    }

    public RhinoDoc ActiveRhinoDoc
    {
      get
      {
        FlamingoDoc doc = ActiveDoc;
        return doc == null ? null : doc.RhinoDoc;
      }
    }

    /// <summary>
    /// Only the panel's own, non-temporary document counts; for it the id is cleared and the panel
    /// is refreshed now or on its next show.
    /// </summary>
    void OnDocumentDisposing(object sender, FlamingoDoc.FlamingoDocDisposingEventArgs e)
    {
      if (e.Doc.IsTempDoc || e.Doc.Id != m_runtime_doc_id)
        return;
      m_runtime_doc_id = Guid.Empty;
      UpdateWhenVisible();
    }

    /// <summary>
    /// Wired to both DocumentCreated and DoneReadingDocument: the panel follows the newest
    /// non-temporary document and refreshes for it.
    /// </summary>
    void OnDocumentCreated(object sender, EventArgs e)
    {
      var doc = sender as FlamingoDoc;
      if (doc == null || doc.IsTempDoc)
        return;
      m_runtime_doc_id = doc.Id;
      UpdateWhenVisible();
    }

    /// <summary>
    /// Rebuilds at once when the panel is visible; otherwise sets m_is_dirty so OnVisibleChanged
    /// rebuilds on the next show, which keeps a hidden panel from reloading on every event.
    /// </summary>
    void UpdateWhenVisible()
    {
      if (Visible)
      {
        RecalcLayout();
        return;
      }
      m_is_dirty = true;
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      if (Visible && m_is_dirty)
        RecalcLayout();
      base.OnVisibleChanged(e);
    }

    /// <summary>
    /// Refreshes the preset button and all tabs from the active document with notifications
    /// suspended, so the controls being loaded do not write back to the document, then clears the
    /// dirty flag.
    /// </summary>
    void RecalcLayout()
    {
      m_suspend_control_notify = true;
      FlamingoDoc doc = ActiveDoc;
      InitPresetButtons(doc);
      ResetControls(doc);
      m_suspend_control_notify = false;
      m_is_dirty = false;
    }

    /// <summary>
    /// One-time set-up that must not run in design mode: localizes the controls, tags the preset
    /// menu items with their enum values (MenuItemFromPreSet compares these tags with the
    /// document's preset as ints), builds the advanced tab and creates the sky panels. The flag is
    /// cleared before the panels are built, so a failure there does not lead to a second attempt.
    /// </summary>
    void InitializeOutsideDesigner()
    {
      if (DesignMode || !m_initialize_outside_designer)
        return;

      Localization.LocalizeForm(this);
      studioLightingToolStripMenuItem.Tag = FlamingoLightingPresets.Studio;
      exteriorDaylightToolStripMenuItem.Tag = FlamingoLightingPresets.Exterior;
      interiorDaylightToolStripMenuItem.Tag = FlamingoLightingPresets.Interior;
      artificialLightingToolStripMenuItem.Tag = FlamingoLightingPresets.Artificial;
      customToolStripMenuItem.Tag = FlamingoLightingPresets.Custom;
      InitUserControlAdvanced();
      m_initialize_outside_designer = false;

      const AnchorStyles allSides = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      // The four panels share one geometry, filling tabPageSky's client area and anchored on every
      // side; none is added to the page here, SetVisibleControl adds the one needed.
      m_hdr_panel = new FlamingoNXtUserControlLightingHdr(this)
      {
        Margin = new Padding(4),
        Name = "HdrPanel",
        Location = tabPageSky.ClientRectangle.Location,
        Size = tabPageSky.ClientRectangle.Size,
        Anchor = allSides,
        TabIndex = 12,
        Visible = false
      };
      m_color_panel = new FlamingoNXtUserControlLightingColors(this)
      {
        Margin = new Padding(4),
        Name = "ColorPanel",
        Location = tabPageSky.ClientRectangle.Location,
        Size = tabPageSky.ClientRectangle.Size,
        Anchor = allSides,
        TabIndex = 12,
        Visible = false
      };
      m_bitmap_panel = new FlamingoNXtUserControlLightingBitmap(this)
      {
        Margin = new Padding(4),
        Name = "BitmapPanel",
        Location = tabPageSky.ClientRectangle.Location,
        Size = tabPageSky.ClientRectangle.Size,
        Anchor = allSides,
        TabIndex = 12,
        Visible = false
      };
      m_automatic_panel = new FlamingoNXtUserControlLightingAutomatic(this)
      {
        Margin = new Padding(4),
        Name = "ColorPanel",
        Location = tabPageSky.ClientRectangle.Location,
        Size = tabPageSky.ClientRectangle.Size,
        Anchor = allSides,
        TabIndex = 12,
        Visible = false
      };
      // Capture on the tool strip is taken when the pointer enters and dropped on leave or by
      // toolStrip1_MouseMove.
      toolStrip1.MouseEnter += toolStrip1_MouseEnter;
      toolStrip1.MouseLeave += toolStrip1_MouseLeave;
      toolStrip1.MouseMove += toolStrip1_MouseMove;
    }

    /// <summary>
    /// base.OnLoad raises Load, which runs InitializeControlPanel. When the control panel is shown
    /// as tabs, the render-options tab is removed and disposed and the method returns before the
    /// options host is created, leaving m_options_host null.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      try
      {
        base.OnLoad(e);
        if (Flamingo.Settings.ControlPanelAsTabs)
        {
          tabControl1.TabPages.Remove(renderOptionsTabPage);
          renderOptionsTabPage.Dispose();
          renderOptionsTabPage = null;
          return;
        }

        // The options host fills the render-options page and stays anchored to all four sides as
        // the page resizes.
        m_options_host = new FlamingoRenderPropertiesPanelHost
        {
          Location = renderOptionsTabPage.ClientRectangle.Location,
          Size = renderOptionsTabPage.ClientSize,
          Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
          Visible = true
        };
        SetOptionsControlBackground();
        renderOptionsTabPage.Controls.Add(m_options_host);
        // By this point the Load event has normally already run InitializeOutsideDesigner, and its
        // flag makes this call return at once.
        if (!DesignMode)
          InitializeOutsideDesigner();
      }
      catch (Exception)
      {
      }
    }

    // Apart from OnLoad: where WPF cannot load (Mono), a method that names its types fails as a
    // whole, and OnLoad would not run at all.
    void SetOptionsControlBackground()
    {
      var optionsControl = m_options_host.FrameworkElement as System.Windows.Controls.UserControl;
      if (optionsControl != null)
        optionsControl.Background = new System.Windows.Media.SolidColorBrush(Flamingo.Convert.ToMediaColor(renderOptionsTabPage.BackColor));
    }

    /// <summary>
    /// Releases capture only when the pointer is outside the strip and the left button is up, so a
    /// drag that leaves the strip keeps capture until the button is released.
    /// </summary>
    void toolStrip1_MouseMove(object sender, MouseEventArgs e)
    {
      if (!toolStrip1.ClientRectangle.Contains(e.Location) && !LeftButtonPressed())
        if (toolStrip1.Capture)
          toolStrip1.Capture = false;
    }

    // Apart from toolStrip1_MouseMove: where WPF cannot load (Mono), a method that names its types
    // fails as a whole, and every mouse move over the tool strip would fail.
    static bool LeftButtonPressed()
    {
      return System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed;
    }

    void toolStrip1_MouseLeave(object sender, System.EventArgs e)
    {
      toolStrip1.Capture = false;
    }

    /// <summary>
    /// Capturing on enter lets the strip keep receiving MouseMove after the pointer leaves, which
    /// is how toolStrip1_MouseMove notices the exit.
    /// </summary>
    void toolStrip1_MouseEnter(object sender, System.EventArgs e)
    {
      toolStrip1.Capture = true;
    }

    /// <summary>
    /// Load handler: finishes the design-independent set-up, builds the lights tab, subscribes the
    /// document events and the angle-button events, and loads the tabs. Like the constructor it
    /// swallows any exception.
    /// </summary>
    void InitializeControlPanel(object sender, EventArgs e)
    {
      try
      {
        InitializeOutsideDesigner();
        if (DesignMode)
          return;

        InitializeLightTab();
        FlamingoDoc.DocumentCreated += OnDocumentCreated;
        FlamingoDoc.DocumentDisposing += OnDocumentDisposing;
        FlamingoDoc.DoneReadingDocument += OnDocumentCreated;
        FlamingoDoc.SynhronizedWithLegacyDocument += SynhronizedWithLegacyDocument;
        buttonAzimuth.AzimuthChanged += buttonAzimuth_AzimuthChanged;
        buttonAltitude.AltitudeChanged += buttonAltitude_AltitudeChanged;
        buttonNorth.AzimuthChanged += buttonNorth_AzimuthChanged;
        RhinoDoc.NewDocument += RhinoDocNewDocument;
        RhinoDoc.EndOpenDocument += RhinoDocEndOpenDocument;
        // The first load uses the active Rhino document's FlamingoDoc here, not the stored id.
        FlamingoDoc doc = FlamingoDoc.FromRhinoDoc(RhinoDoc.ActiveDoc);
        ResetControls(doc);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Refreshes the panel, now or when next shown, after this document-level event.
    /// </summary>
    void SynhronizedWithLegacyDocument(object sender, EventArgs eventArgs)
    {
      UpdateWhenVisible();
    }

    /// <summary>
    /// Merged and reference opens leave the panel as it is; a normal open looks up the FlamingoDoc
    /// for the opened document, without keeping the result, and refreshes.
    /// </summary>
    void RhinoDocEndOpenDocument(object sender, DocumentOpenEventArgs e)
    {
      if (e.Merge || e.Reference)
        return;
      FlamingoDoc.FromRhinoDoc(e.Document);
      UpdateWhenVisible();
    }

    static void RhinoDocNewDocument(object sender, DocumentEventArgs e)
    {
      FlamingoDoc.FromRhinoDoc(e.Document);
    }

    /// <summary>
    /// Adds the advanced settings control to its tab and applies its resources and minimum size;
    /// any exception is swallowed.
    /// </summary>
    void InitUserControlAdvanced()
    {
      try
      {
        m_user_control_advanced = new FlamingoNXtUserControlLightingAdvanced { LightingUserControl = this };
        tabPageAdvanced.Controls.Add(m_user_control_advanced);
        var resources = new ComponentResourceManager(typeof(FlamingoNXtDockBarUserControlLighting));
        resources.ApplyResources(m_user_control_advanced, "userControlAdvanced");
        m_user_control_advanced.MinimumSize = new Size(280, 461);
        m_user_control_advanced.Name = "userControlAdvanced";
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Fixed channel for this panel: it is always FlamingoBackgroundChannel.Lighting.
    /// </summary>
    public FlamingoBackgroundChannel Which
    {
      get { return FlamingoBackgroundChannel.Lighting; }
    }

    void FlamingoNXtDockarUserControlLighting_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Shows the document's preset on the drop-down button, falling back to the Custom item when no
    /// menu item's tag matches. Notifications are suspended and restored to their earlier value, so
    /// the text and image changes are not taken as user edits.
    /// </summary>
    void InitPresetButtons(FlamingoDoc doc)
    {
      if (doc == null)
        return;
      if (m_in_init_preset_buttons)
        return;

      m_in_init_preset_buttons = true;
      bool suspendNotify = m_suspend_control_notify;
      m_suspend_control_notify = true;
      ToolStripMenuItem item = MenuItemFromPreSet((int)doc.Properties.LightingPresets) ?? customToolStripMenuItem;
      toolStripDropDownButtonPresets.Text = item.Text;
      toolStripDropDownButtonPresets.Image = item.Image;
      m_suspend_control_notify = suspendNotify;
      m_in_init_preset_buttons = false;
    }

    /// <summary>
    /// Called by the sub-panels after they change lighting: flags the document's lighting as
    /// modified, then refreshes the preset button and the tabs.
    /// </summary>
    public void LightingPageModified(FlamingoDoc doc, LightTab iTab)
    {
      if (doc != null)
        doc.SceneModified.LightingModified = true;
      InitPresetButtons(doc);
      ResetControls(doc);
    }

    /// <summary>
    /// Selects a page only if ResetControls currently has it in the tab control; returns false for
    /// NoTab or for a page that has been removed.
    /// </summary>
    public bool SetActiveLightTab(LightTab iTab)
    {
      TabPage page = null;
      switch (iTab)
      {
        case LightTab.SunTab:
          if (tabControl1.TabPages.Contains(tabPageSunSettings))
            page = tabPageSunSettings;
          break;
        case LightTab.SkyTab:
          if (tabControl1.TabPages.Contains(tabPageSky))
            page = tabPageSky;
          break;
        case LightTab.LightsTab:
          if (tabControl1.TabPages.Contains(tabPageLights))
            page = tabPageLights;
          break;
        case LightTab.AdvancedTab:
          if (tabControl1.TabPages.Contains(tabPageAdvanced))
            page = tabPageAdvanced;
          break;
      }
      if (page == null)
        return false;
      tabControl1.SelectedTab = page;
      return true;
    }

    /// <summary>
    /// Rebuilds the tab set from the document: Sun while the sun is on, Sky while the sky is on
    /// with the panel for its type, Lights while luminaires are on, and Advanced always; with no
    /// document the whole tab control is hidden. Runs only after the control is created and not
    /// while it or InitPresetButtons is already running.
    /// </summary>
    void ResetControls(FlamingoDoc doc)
    {
      if (!Created)
        return;

      // Localization runs once, on the first call that finds the control created, and before the
      // re-entrancy check.
      if (m_localize_tabs)
      {
        m_localize_tabs = false;
        Localization.LocalizeForm(this);
      }

      if (m_reset_controls || m_in_init_preset_buttons)
        return;

      m_reset_controls = true;
      bool suspendNotify = m_suspend_control_notify;
      m_suspend_control_notify = true;

      // The outermost parent is disabled while pages are added and removed, and re-enabled at the
      // end only if it was enabled before, so a parent that was already disabled stays disabled.
      Control topParent = null;
      for (Control parent = Parent; parent != null; parent = parent.Parent)
        topParent = parent;

      bool parentEnabled = true;
      if (topParent != null)
      {
        parentEnabled = topParent.Enabled;
        if (parentEnabled)
          topParent.Enabled = false;
      }

      if (doc == null && tabControl1 != null)
        tabControl1.Visible = false;
      else if (tabControl1 != null)
      {
        tabControl1.Visible = true;
        int selectedIndex = tabControl1.SelectedIndex;
        TabPage selectedTab = tabControl1.SelectedTab;
        // insertIndex is where the next missing page is inserted; each block that keeps its page
        // moves it on by one. Example: sun on, Sun missing and Sky at index 0 puts Sun at 1 and
        // the next page at 2.
        int insertIndex = 0;

        // The Sun page is shown while the document's sun is enabled; a newly inserted Sun page
        // goes right after Sky when Sky is present, else at the front.
        if (doc != null && (doc.Sun.Enabled || doc.Sun.Enabled && doc.Properties.Sky.SkyType == FlamingoSkyType.Automatic))
        {
          if (!tabControl1.TabPages.Contains(tabPageSunSettings))
          {
            if (tabControl1.TabPages.Contains(tabPageSky))
              insertIndex = tabControl1.TabPages.IndexOf(tabPageSky) + 1;
            TabControlInsertPage(insertIndex, tabPageSunSettings);
          }
          try
          {
            if (tabControl1.TabPages.Contains(tabPageSunSettings))
            {
              tabPageSunSettings.Text = Localization.LocalizeString("Sun", this, 46);
              bool automaticSky = doc.Properties.Sky.SkyType == FlamingoSkyType.Automatic;
              // numericUpDown8 is visible only while the sky type is automatic.
              numericUpDown8.Visible = automaticSky;
            }
          }
          catch
          {
          }
          // The sun controls are reloaded here, inside the suspended section, so their
          // ValueChanged handlers do not write back to the sun.
          ResetSunControls(ref doc);
          insertIndex++;
        }
        else if (tabControl1.TabPages.Contains(tabPageSunSettings))
          tabControl1.TabPages.Remove(tabPageSunSettings);

        // A sky that is on and not automatic gets the panel for its type, HDR, bitmap or otherwise
        // colors, swapped onto the Sky page and then loaded from the document.
        if (doc != null && doc.Properties.Sky.SkyType != FlamingoSkyType.Automatic && doc.Properties.Sky.On)
        {
          if (doc.Properties.Sky.SkyType == FlamingoSkyType.Hdr)
          {
            SetVisibleControl(m_hdr_panel);
            m_hdr_panel.ResetControls(doc);
          }
          else if (doc.Properties.Sky.SkyType == FlamingoSkyType.Bitmap)
          {
            SetVisibleControl(m_bitmap_panel);
            m_bitmap_panel.ResetControls(doc);
          }
          else
          {
            SetVisibleControl(m_color_panel);
            m_color_panel.ResetControls(doc);
          }
          if (!tabControl1.TabPages.Contains(tabPageSky))
            TabControlInsertPage(insertIndex, tabPageSky);
          insertIndex++;
        }
        else if (doc != null && doc.Properties.Sky.On)
        {
          // An automatic sky that is on puts the Sky page first and shows the automatic panel;
          // insertIndex is not advanced in this branch.
          if (!tabControl1.TabPages.Contains(tabPageSky))
            TabControlInsertPage(0, tabPageSky);
          m_automatic_panel.ResetControls(doc);
          SetVisibleControl(m_automatic_panel);
        }
        else if (tabControl1.TabPages.Contains(tabPageSky))
          tabControl1.TabPages.Remove(tabPageSky);

        // The Lights page follows the document's luminaires switch.
        if (doc != null && doc.Properties.Luminaires)
        {
          if (!tabControl1.TabPages.Contains(tabPageLights))
            TabControlInsertPage(insertIndex, tabPageLights);
          insertIndex++;
        }
        else if (tabControl1.TabPages.Contains(tabPageLights))
          tabControl1.TabPages.Remove(tabPageLights);

        // The Advanced page is always present; if missing it is inserted at insertIndex, or
        // appended when that index is past the end.
        m_user_control_advanced.ResetControls(doc);
        if (!tabControl1.TabPages.Contains(tabPageAdvanced))
          TabControlInsertPage(insertIndex, tabPageAdvanced);

        // Restores the selection: the page selected before if it survived, otherwise page 0 when
        // the old index was below the last index, else the old index. Exceptions are reported, not
        // thrown.
        try
        {
          if (selectedTab != null && tabControl1.TabPages.Contains(selectedTab))
            tabControl1.SelectedIndex = Math.Max(0, tabControl1.TabPages.IndexOf(selectedTab));
          else if (selectedIndex < tabControl1.TabCount - 1)
            tabControl1.SelectedIndex = 0;
          else
            tabControl1.SelectedIndex = Math.Max(0, selectedIndex);
        }
        catch (Exception ex)
        {
          Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo lighting panel reset tab controls general exception", this, 47));
        }
      }

      // Restores the notify flag to its value on entry, so a caller that had it set keeps it set.
      m_suspend_control_notify = suspendNotify;
      m_reset_controls = false;
      if (topParent != null && parentEnabled)
        topParent.Enabled = true;
    }

    /// <summary>
    /// Makes control the only child of tabPageSky, sized to the page's client area. The page's
    /// scrolling and minimum size are cleared, and the control's minimum size is cleared when both
    /// its sides are positive, so it can shrink with the page.
    /// </summary>
    void SetVisibleControl(UserControl control)
    {
      tabPageSky.MinimumSize = new Size(0, 0);
      tabPageSky.AutoScroll = false;
      tabPageSky.AutoScrollMinSize = new Size(0, 0);
      // Walks backward so that RemoveAt does not shift the indices still to be visited.
      for (int i = tabPageSky.Controls.Count - 1; i >= 0; i--)
      {
        if (tabPageSky.Controls[i] != control)
          tabPageSky.Controls.RemoveAt(i);
      }
      control.Location = tabPageSky.ClientRectangle.Location;
      control.Size = tabPageSky.ClientRectangle.Size;
      if (control.MinimumSize.Width > 0 && control.MinimumSize.Height > 0)
        control.MinimumSize = new Size(0, 0);
      control.Visible = true;
      if (!tabPageSky.Controls.Contains(control))
        tabPageSky.Controls.Add(control);
    }

    /// <summary>
    /// Inserts a page at iIndex, or appends it when iIndex is negative or past the end; a null page
    /// or one already present is ignored and exceptions are swallowed. With 2 pages, an index of 2
    /// or 5 appends.
    /// </summary>
    void TabControlInsertPage(int iIndex, TabPage tabPage)
    {
      try
      {
        if (tabPage == null || tabControl1.TabPages.Contains(tabPage))
          return;
        if (iIndex < 0 || iIndex >= tabControl1.TabPages.Count)
          tabControl1.TabPages.Add(tabPage);
        else
          tabControl1.TabPages.Insert(iIndex, tabPage);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Copies the sun settings into the fields, or the fixed defaults when there is no document or
    /// sun. Only the manual angles are read from the sun; m_azimuth and m_altitude keep their last
    /// values until CalcSolarAngles runs. sun.Date is zero-based, so 181 becomes day 182.
    /// </summary>
    void InitSunControls(ref FlamingoDoc doc)
    {
      if (doc == null || doc.Sun == null)
      {
        m_altitude = 0.7f;
        m_azimuth = -1.0f;
        m_manual_alt = 0.7f;
        m_manual_az = -1.0f;
        m_manual = true;
        m_latitude = 47.45f;
        m_longitude = -122.3f;
        m_time_zone = -8.0f;
        m_daylight = true;
        m_day_of_year = 182;
        m_year = -1;
        m_minutes = 15 * 60;
        m_north = 0.0f;
        return;
      }
      var sun = doc.Sun;
      m_manual_alt = sun.Altitude;
      m_manual_az = sun.Azimuth;
      m_manual = sun.SpecifyAngles;
      m_longitude = sun.Longitude;
      m_latitude = sun.Latitude;
      m_time_zone = sun.TimeZone;
      m_daylight = sun.DaylightTime;
      m_day_of_year = sun.Date + 1;
      m_year = -1;
      m_minutes = sun.Time;
      m_north = sun.North;
    }

    /// <summary>
    /// This is a static event raised for any document. Temporary documents are skipped; only the
    /// panel's own document is loaded into the controls.
    /// </summary>
    void OnSunChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      // SyncManualSunSettings is cleared for every non-temporary document before the id check, so
      // a sun change on any document clears it, not just on this panel's document.
      var doc = sender as FlamingoDoc;
      if (doc == null || doc.IsTempDoc)
        return;
      doc.SyncManualSunSettings = false;
      if (doc.Id != m_runtime_doc_id)
        return;
      ResetSunControls(ref doc);
    }

    /// <summary>
    /// Loads the whole sun tab from the document: mode, date, place, map, time zone, daylight flag,
    /// time, north, angles, intensity, highlight and channel, then enables the controls for the
    /// mode. In manual mode the stored angles are shown; otherwise CalcSunAngles computes them from
    /// place and time.
    /// </summary>
    void ResetSunControls(ref FlamingoDoc doc)
    {
      InitSunControls(ref doc);
      if (m_manual)
      {
        // Both radio buttons are set explicitly rather than left to their grouping.
        radioButtonManual.Checked = true;
        radioButtonAuto.Checked = false;
      }
      else
      {
        radioButtonAuto.Checked = true;
        radioButtonManual.Checked = false;
      }
      if (m_year == -1)
        m_year = Date.Value.Year;

      // The Date picker keeps its current year and takes month and day from the day number; day
      // 182 gives July 1.
      int month, day;
      DayOfYear_To_MMDD(m_day_of_year, out month, out day);
      Date.Value = new DateTime(Date.Value.Year, month, day);
      Util.InitNumericUpDownControl(Latitude, -90f, 90f, m_latitude);
      Util.InitNumericUpDownControl(Longitude, -180f, 180f, m_longitude);
      SynchMapControls();
      SetTimeZoneText();
      DaylightTime.Checked = m_daylight;
      // Minutes are split into hours and minutes, so 900 gives 15:00; the date part of the Time
      // value is fixed because only its time of day is read back in Time_ValueChanged.
      int minutes = m_minutes % 60;
      int hours = m_minutes / 60;
      Time.Value = new DateTime(2000, 1, 1, hours, minutes, 0);
      buttonNorth.Azimuth = m_north;
      buttonNorth.Invalidate();
      // North shows degrees clamped to the control's range, so an m_north of half Pi shows 90; the
      // ignore flag keeps North_ValueChanged from writing that value back.
      m_ignore_north_changed = true;
      North.Value = Math.Max(North.Minimum, Math.Min(North.Maximum, (decimal)(buttonNorth.Azimuth * 180.0 / Pi)));
      m_ignore_north_changed = false;
      if (m_manual)
      {
        buttonAzimuth.Azimuth = m_manual_az;
        Util.InitNumericUpDownControl(Azimuth, -180f, 180f, m_manual_az * 180f / Pi);
        buttonAltitude.Altitude = m_manual_alt;
        Util.InitNumericUpDownControl(Altitude, -90f, 90f, m_manual_alt * 180f / Pi);
      }
      else
        CalcSunAngles();

      // Intensity is limited to 0 to 10000 and highlight to 0 to 1; without a sun both show 0 and
      // the channel combo is cleared with index -1.
      var sun = doc == null ? null : doc.Sun;
      Util.InitNumericUpDownControl(Intensity, 0f, 10000f, sun == null ? 0f : sun.Intensity);
      Util.InitNumericUpDownControl(numericUpDownSunHighlight, 0f, 1f, sun == null ? 0f : sun.Highlight);
      comboBoxChannel.SelectedIndex = sun == null ? -1 : sun.Channel;
      SunFormEnableControls();
    }

    /// <summary>
    /// Converts a one-based day of year to month and day with g_month_table, whose February has 28
    /// days. Day 182: zero-based 181 passes the 181 days of January to June, giving month 7, day 1.
    /// Day 0 clamps to January 1, and any day past 365 leaves the loop at month 12 with the day
    /// clamped to 31.
    /// </summary>
    internal static void DayOfYear_To_MMDD(int iDayOfYear, out int iMonth, out int iDay)
    {
      iDayOfYear--;
      int daysBefore = 0;
      int month = 0;
      for (; month < 12; month++)
      {
        if (iDayOfYear < daysBefore + g_month_table[month])
          break;
        daysBefore += g_month_table[month];
      }
      iMonth = Math.Max(1, Math.Min(12, month + 1));
      iDay = iDayOfYear - daysBefore + 1;
      iDay = Math.Max(1, Math.Min(31, iDay));
    }

    /// <summary>
    /// Manual mode enables only the angle controls; automatic mode enables the place, date, time
    /// and map controls instead. labelNASA_URL and labelNASACredits are disabled in either mode.
    /// </summary>
    void SunFormEnableControls()
    {
      bool manual = radioButtonManual.Checked;
      Azimuth.Enabled = manual;
      labelAzimuth.Enabled = manual;
      Altitude.Enabled = manual;
      labelAltitude.Enabled = manual;
      buttonAzimuth.Enabled = manual;
      buttonAltitude.Enabled = manual;
      Longitude.Enabled = !manual;
      labelLongitude.Enabled = !manual;
      Latitude.Enabled = !manual;
      labelLatitude.Enabled = !manual;
      mapCtrl.Enabled = !manual;
      cityComboBox.Enabled = !manual;
      labelNASA_URL.Enabled = false;
      labelNASACredits.Enabled = false;
      labelTimeZoneValue.Enabled = !manual;
      labelTimeZone.Enabled = !manual;
      DaylightTime.Enabled = !manual;
      Date.Enabled = !manual;
      Time.Enabled = !manual;
      labelTime.Enabled = !manual;
      labelDate.Enabled = !manual;
      labelCity.Enabled = !manual;
    }

    /// <summary>
    /// Runs the solar calculation, then shows the angles in use, the manual pair in manual mode and
    /// the computed pair otherwise: radians on the buttons, degrees in the numeric controls.
    /// </summary>
    void CalcSunAngles()
    {
      CalcSolarAngles();
      float azimuth = m_manual ? m_manual_az : m_azimuth;
      float altitude = m_manual ? m_manual_alt : m_altitude;
      buttonAltitude.Altitude = altitude;
      Util.InitNumericUpDownControl(Altitude, -90f, 90f, altitude * 180f / Pi);
      buttonAzimuth.Azimuth = azimuth;
      Util.InitNumericUpDownControl(Azimuth, -180f, 180f, azimuth * 180f / Pi);
      buttonAltitude.Refresh();
      buttonAzimuth.Refresh();
    }

    /// <summary>
    /// Solar position from the day, minutes, the daylight flag as 1 or 0, latitude, longitude and
    /// time zone; the results overwrite m_azimuth and m_altitude in place.
    /// </summary>
    void CalcSolarAngles()
    {
      Toolkit.SolarAngleCalculator(m_day_of_year, m_minutes, m_daylight ? 1 : 0, m_latitude, m_longitude, m_time_zone, ref m_azimuth, ref m_altitude);
    }

    /// <summary>
    /// Drag on the azimuth button: mirrors the angle into the Azimuth control in degrees and writes
    /// it directly to the sun; the flag keeps Azimuth_ValueChanged from pushing it back to the
    /// button.
    /// </summary>
    void buttonAzimuth_AzimuthChanged(object sender, MouseEventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      m_on_button_azimuth_azimuth_changed = true;
      Util.InitNumericUpDownControl(Azimuth, -180f, 180f, buttonAzimuth.Azimuth * 180f / Pi);
      if (doc.Sun != null)
      {
        doc.Sun.Azimuth = buttonAzimuth.Azimuth;
        doc.Sun.Initialize();
      }
      m_on_button_azimuth_azimuth_changed = false;
    }

    /// <summary>
    /// In manual mode the typed degrees become radians in both azimuth fields, so 90 becomes about
    /// 1.5708. Unless the change came from the button, the button and the sun follow. SunDlgChanged
    /// then writes every sun field, including the manual angles.
    /// </summary>
    void Azimuth_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      if (m_manual)
      {
        m_azimuth = decimal.ToSingle(Azimuth.Value) * Pi / 180f;
        m_manual_az = m_azimuth;
      }
      if (!m_on_button_azimuth_azimuth_changed)
      {
        buttonAzimuth.Azimuth = m_azimuth;
        buttonAzimuth.Invalidate();
        if (doc.Sun != null)
          doc.Sun.Azimuth = buttonAzimuth.Azimuth;
      }
      SunDlgChanged();
    }

    /// <summary>
    /// Altitude counterpart of buttonAzimuth_AzimuthChanged; the degrees are limited to plus or
    /// minus 180 before they reach the Altitude control.
    /// </summary>
    void buttonAltitude_AltitudeChanged(object sender, MouseEventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      m_on_button_altitude_altitude_changed = true;
      Altitude.Value = Util.ClampDecimal(Math.Max(-180f, Math.Min(180f, buttonAltitude.Altitude * 180f / Pi)));
      if (doc.Sun != null)
      {
        doc.Sun.Altitude = buttonAltitude.Altitude;
        doc.Sun.Initialize();
      }
      m_on_button_altitude_altitude_changed = false;
    }

    /// <summary>
    /// A typed altitude is converted to radians and clamped to plus or minus HalfPi: 100 degrees
    /// would be about 1.745 and is clamped to about 1.5708.
    /// </summary>
    void Altitude_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      if (m_manual)
      {
        m_altitude = Math.Max(-HalfPi, Math.Min(HalfPi, decimal.ToSingle(Altitude.Value) * Pi / 180f));
        m_manual_alt = m_altitude;
      }
      if (!m_on_button_altitude_altitude_changed)
      {
        buttonAltitude.Altitude = m_altitude;
        buttonAltitude.Invalidate();
        if (doc.Sun != null)
        {
          doc.Sun.Altitude = buttonAltitude.Altitude;
          doc.Sun.Initialize();
        }
      }
      SunDlgChanged();
    }

    /// <summary>
    /// Writes the whole sun state from the fields into the document's sun, re-initializes it and
    /// flags lighting as modified; the date is stored zero-based, so day 182 becomes 181.
    /// </summary>
    void SunDlgChanged()
    {
      FlamingoDoc doc = ActiveDoc;
      if (doc == null)
        return;
      var sun = doc.Sun;
      if (sun == null)
        return;

      sun.SpecifyAngles = m_manual;
      sun.Azimuth = m_manual_az;
      sun.Altitude = m_manual_alt;
      sun.Date = m_day_of_year - 1;
      sun.Time = m_minutes;
      sun.Longitude = m_longitude;
      sun.Latitude = m_latitude;
      sun.TimeZone = m_time_zone;
      sun.DaylightTime = m_daylight;
      sun.Initialize();
      doc.SceneModified.LightingModified = true;
    }

    /// <summary>
    /// Shared by both radio buttons, so one switch raises it twice and both calls read
    /// radioButtonManual. Entering manual mode while SyncManualSunSettings is set copies the
    /// current computed angles into the manual ones, so the sun stays where it was, and then clears
    /// that flag.
    /// </summary>
    void Manual_CheckedChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      m_manual = radioButtonManual.Checked;
      if (doc.Sun != null)
      {
        if (m_manual)
        {
          if (doc.SyncManualSunSettings)
          {
            m_manual_az = m_azimuth;
            m_manual_alt = m_altitude;
            doc.Sun.Azimuth = m_azimuth;
            doc.Sun.Altitude = m_altitude;
            doc.SyncManualSunSettings = false;
          }
          doc.Sun.SpecifyAngles = true;
        }
        else
          doc.Sun.SpecifyAngles = false;
        doc.Sun.Initialize();
        doc.SceneModified.LightingModified = true;
      }
      SunFormEnableControls();
      CalcSunAngles();
    }

    /// <summary>
    /// Gate used by the sun-tab value handlers: null while notifications are suspended, else the
    /// panel's document, which may itself be null.
    /// </summary>
    FlamingoDoc OkayToDoSunValueChanged()
    {
      return m_suspend_control_notify ? null : ActiveDoc;
    }

    /// <summary>
    /// The map and city follow the new latitude, the sun receives it and the angles are recomputed;
    /// SynchMapControls also refreshes m_time_zone from the map.
    /// </summary>
    void Latitude_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      m_latitude = decimal.ToSingle(Latitude.Value);
      SynchMapControls();
      if (doc.Sun != null)
      {
        doc.Sun.Latitude = m_latitude;
        doc.Sun.Initialize();
        doc.SceneModified.LightingModified = true;
      }
      CalcSunAngles();
    }

    /// <summary>
    /// Map click in automatic mode: latitude, longitude and time zone are taken from the map into
    /// the fields and controls with notifications suspended, so the Latitude and Longitude handlers
    /// do not move the map again, and are then written to the sun.
    /// </summary>
    void mapCtrl_PlaceChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null || !mapCtrl.Enabled)
        return;

      m_suspend_control_notify = true;
      m_latitude = (float)mapCtrl.Latitude;
      m_longitude = (float)mapCtrl.Longitude;
      m_time_zone = (float)mapCtrl.TimeZone;
      Latitude.Value = Util.ClampDecimal(m_latitude);
      Longitude.Value = Util.ClampDecimal(m_longitude);
      SetTimeZoneText();
      if (doc.Sun != null)
      {
        // Each write below raises the sun's PropertyChanged, whose OnSunChanged reloads these
        // fields from the document (and moves the map to them), so the place is read first.
        float latitude = m_latitude, longitude = m_longitude, timeZone = m_time_zone;
        doc.Sun.Longitude = longitude;
        doc.Sun.Latitude = latitude;
        doc.Sun.TimeZone = timeZone;
        doc.Sun.Initialize();
        doc.SceneModified.LightingModified = true;
      }
      CalcSunAngles();
      m_suspend_control_notify = false;
    }

    /// <summary>
    /// Longitude counterpart of Latitude_ValueChanged: map, city and time zone follow, the sun
    /// receives the value and the angles are recomputed.
    /// </summary>
    void Longitude_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      m_longitude = decimal.ToSingle(Longitude.Value);
      SynchMapControls();
      if (doc.Sun != null)
      {
        doc.Sun.Longitude = m_longitude;
        doc.Sun.Initialize();
        doc.SceneModified.LightingModified = true;
      }
      CalcSunAngles();
    }

    /// <summary>
    /// The daylight-saving flag goes to the sun and feeds the next solar calculation as 1 or 0.
    /// </summary>
    void DaylightTime_CheckedChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      m_daylight = DaylightTime.Checked;
      if (doc.Sun != null)
      {
        doc.Sun.DaylightTime = m_daylight;
        doc.Sun.Initialize();
        doc.SceneModified.LightingModified = true;
      }
      CalcSunAngles();
    }

    /// <summary>
    /// Day of year from the picker, capped at 365 because g_month_table has no leap day, so day 366
    /// of a leap year is stored as 365.
    /// </summary>
    void Date_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      DateTime date = Date.Value;
      m_day_of_year = Math.Min(365, date.DayOfYear);
      if (doc.Sun != null)
      {
        doc.Sun.Date = m_day_of_year - 1;
        doc.Sun.Initialize();
        doc.SceneModified.LightingModified = true;
      }
      CalcSunAngles();
    }

    /// <summary>
    /// Minutes after midnight from the picker's time of day: 15:30 gives 930.
    /// </summary>
    void Time_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      DateTime time = Time.Value;
      m_minutes = (int)time.TimeOfDay.TotalMinutes;
      if (doc.Sun != null)
      {
        doc.Sun.Time = m_minutes;
        doc.Sun.Initialize();
        doc.SceneModified.LightingModified = true;
      }
      CalcSunAngles();
    }

    /// <summary>
    /// Intensity is written straight to the sun; it does not touch the angle fields or trigger a
    /// solar recalculation.
    /// </summary>
    void Intensity_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null || doc.Sun == null)
        return;

      doc.Sun.Intensity = decimal.ToSingle(Intensity.Value);
      doc.Sun.Initialize();
      doc.SceneModified.LightingModified = true;
    }

    void numericUpDownSunHighlight_ValueChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null || doc.Sun == null)
        return;

      // Highlight is written straight to the sun in the same way as intensity.
      doc.Sun.Highlight = decimal.ToSingle(numericUpDownSunHighlight.Value);
      doc.Sun.Initialize();
      doc.SceneModified.LightingModified = true;
    }

    /// <summary>
    /// One decimal place in the current culture's number format, so -8 shows as -8.0.
    /// </summary>
    void SetTimeZoneText()
    {
      labelTimeZoneValue.Text = m_time_zone.ToString("n1");
    }

    /// <summary>
    /// Returns the drop-down item whose Tag, read as an int, equals preset; items without a Tag are
    /// skipped and the Custom item is the fallback.
    /// </summary>
    ToolStripMenuItem MenuItemFromPreSet(int preset)
    {
      foreach (ToolStripItem item in toolStripDropDownButtonPresets.DropDownItems)
      {
        if (item.Tag != null && preset == (int)item.Tag)
          return item as ToolStripMenuItem;
      }
      return customToolStripMenuItem;
    }

    /// <summary>
    /// Shrinks the preset button before layout so its old width does not push the other items;
    /// LayoutCompleted then stretches it again.
    /// </summary>
    void toolStrip1_Layout(object sender, LayoutEventArgs e)
    {
      toolStripDropDownButtonPresets.Width = 10;
    }

    /// <summary>
    /// Fills the gap between the label's right edge and the right-aligned save button, less 4
    /// pixels: a label ending at 80 and a button starting at 300 give a width of 216.
    /// </summary>
    void toolStrip1_LayoutCompleted(object sender, EventArgs e)
    {
      toolStripDropDownButtonPresets.Width = toolStripButtonSaveLighting.Bounds.Left - toolStripLabelPresets.Bounds.Right - 4;
    }

    void OnPresetMenuItem_Click(object sender, EventArgs e)
    {
      // Ignores clicks that happen while controls are being loaded, and items without a preset
      // Tag.
      if (m_suspend_control_notify || m_in_init_preset_buttons)
        return;

      var item = sender as ToolStripMenuItem;
      if (item == null || item.Tag == null)
        return;

      // Notifications stay suspended while ResetControls reloads the tabs for the new preset, and
      // are cleared afterwards.
      m_suspend_control_notify = true;
      FlamingoDoc doc = ActiveDoc;
      if (doc != null)
      {
        // The preset is set first: applying it can mark the lighting advanced on the way, which
        // shows Custom on the button.
        doc.Properties.LightingPresets = (FlamingoLightingPresets)item.Tag;
        toolStripDropDownButtonPresets.Text = item.Text;
        toolStripDropDownButtonPresets.Image = item.Image;
        ResetControls(doc);
      }
      m_suspend_control_notify = false;
    }

    /// <summary>
    /// Draws a one-pixel border just inside the button's bounds.
    /// </summary>
    void toolStripDropDownButtonPresets_Paint(object sender, PaintEventArgs e)
    {
      e.Graphics.DrawRectangle(SystemPens.ButtonShadow, Rectangle.FromLTRB(0, 0, toolStripDropDownButtonPresets.Width - 1, toolStripDropDownButtonPresets.Height - 1));
    }

    /// <summary>
    /// Drag on the north button: the new north goes to the sun and to m_north, but only when a sun
    /// exists; the ignore flag is held for the duration.
    /// </summary>
    void buttonNorth_AzimuthChanged(object sender, MouseEventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      m_ignore_north_changed = true;
      if (doc.Sun != null)
      {
        doc.Sun.North = buttonNorth.Azimuth;
        m_north = buttonNorth.Azimuth;
        doc.Sun.Initialize();
      }
      m_ignore_north_changed = false;
    }

    /// <summary>
    /// Typed north in degrees becomes radians on the button and the sun, so 90 gives about 1.5708.
    /// The ignore flag is checked before the document gate so that code-driven updates return at
    /// once.
    /// </summary>
    void North_ValueChanged(object sender, EventArgs e)
    {
      if (m_ignore_north_changed)
        return;

      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null)
        return;

      m_north = decimal.ToSingle(North.Value) * Pi / 180f;
      buttonNorth.Azimuth = m_north;
      buttonNorth.Invalidate();
      if (doc.Sun != null)
        doc.Sun.North = buttonNorth.Azimuth;
    }

    /// <summary>
    /// Only when ExeVersion is below 6: a timer runs while the panel is shown and stops when it is
    /// hidden; its tick makes Visible follow the parent window.
    /// </summary>
    void OnPanelVisibleChanged(object sender, EventArgs e)
    {
      if (RhinoApp.ExeVersion < 6 && Visible && !m_visible_timer.Enabled)
      {
        m_visible_timer.Enabled = true;
        m_visible_timer.Start();
        return;
      }
      if (RhinoApp.ExeVersion < 6 && !Visible && m_visible_timer.Enabled)
      {
        m_visible_timer.Enabled = false;
        m_visible_timer.Stop();
      }
    }

    /// <summary>
    /// Copies the parent window's visibility from Interop.IsParentVisible into Visible, which
    /// raises VisibleChanged in turn.
    /// </summary>
    void OnVisibleTimerTick(object sender, EventArgs e)
    {
      bool parentVisible = Interop.IsParentVisible(Handle);
      if (parentVisible != Visible)
        Visible = parentVisible;
    }

    /// <summary>
    /// Repaints the render-options page after scrolling, but only while it is the selected tab.
    /// </summary>
    void FlamingoNXtDockBarUserControlLightingScroll(object sender, ScrollEventArgs e)
    {
      if (tabControl1.SelectedTab != renderOptionsTabPage)
        return;
      renderOptionsTabPage.Refresh();
    }

    /// <summary>
    /// After normal handling, a mouse-wheel message repaints the render-options page while it is
    /// selected.
    /// </summary>
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      base.WndProc(ref m);
      if (tabControl1.SelectedTab != renderOptionsTabPage)
        return;
      if (m.Msg == WM_MOUSEWHEEL)
        renderOptionsTabPage.Refresh();
    }

    /// <summary>
    /// components owns the timer, tooltip, context menu and the light ImageList created with it in
    /// InitializeLightTab, so all are released here, and the static events let go of the panel.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      // Each static subscription made in the constructor, InitializeControlPanel and
      // InitializeLightTab is removed here; a new static subscription elsewhere needs its removal
      // added too.
      if (disposing)
      {
        Flamingo.DocObjects.Sun.PropertyChanged -= OnSunChanged;
        FlamingoDoc.LightingSchemeImported -= OnLightingSchemeImported;
        FlamingoDoc.DocumentCreated -= OnDocumentCreated;
        FlamingoDoc.DocumentDisposing -= OnDocumentDisposing;
        FlamingoDoc.DoneReadingDocument -= OnDocumentCreated;
        FlamingoDoc.SynhronizedWithLegacyDocument -= SynhronizedWithLegacyDocument;
        RhinoDoc.NewDocument -= RhinoDocNewDocument;
        RhinoDoc.EndOpenDocument -= RhinoDocEndOpenDocument;
        RhinoDoc.LightTableEvent -= LightListLightTableEventHandler;
        RhinoDoc.AddRhinoObject -= LightListEventWatcherAddOrUnDeleteObject;
        RhinoDoc.DeleteRhinoObject -= LightListEventWatcherDeleteObject;
        RhinoDoc.UndeleteRhinoObject -= LightListEventWatcherAddOrUnDeleteObject;
        RhinoDoc.ModifyObjectAttributes -= LightListEventWatcherModifyObjectAttributes;
        RhinoDoc.ReplaceRhinoObject -= LightListEventWatcherReplaceObject;
        RhinoDoc.CloseDocument -= LightListEventWatcherCloseDocument;
        FlamingoUserData.AttachedTo -= FlamingoUserDataAttachedTo;
        FlamingoUserData.RemovedFrom -= FlamingoUserDataRemovedFrom;
        FlamingonXtPlugIn.PlugInLoaded -= LightTabOnLoadFlamingo;
      }
      base.Dispose(disposing);
    }

    #region Lighting Tab

    /// <summary>
    /// Runtime id of the document the panel shows; Guid.Empty when there is none.
    /// </summary>
    Guid m_runtime_doc_id = Guid.Empty;
    /// <summary>
    /// Starts dirty so the first show rebuilds the tabs.
    /// </summary>
    bool m_is_dirty = true;
    bool m_initialize_outside_designer = true;
    bool m_localize_tabs = true;
    bool m_light_tab_initialized;
    /// <summary>
    /// Set by LightList_SubItemClicked to tell the shared edit combo's handler whether it serves
    /// the Channel or the Output column.
    /// </summary>
    bool m_channel_column_clicked;
    /// <summary>
    /// Lets GridListEditComboBoxSelectedIndexChanged act only between LightListSubItemBeginEditing
    /// and LightList_SubItemEndEditing, not while the combo is being filled.
    /// </summary>
    bool m_enable_on_grid_list_combo_box_changed;
    /// <summary>
    /// Channel choices 0 to 7 as boxed ints; the channel edit reads the selected index and clamps
    /// it to that range.
    /// </summary>
    readonly object[] m_channel_items = { 0, 1, 2, 3, 4, 5, 6, 7 };

    /// <summary>
    /// Loads a button's background from a file located by Toolkit.FindFile; a file that is not
    /// found leaves the button unchanged without a message, while a failed load is reported.
    /// </summary>
    private void LoadLightTabButtonBitmap( ref Button btn, string sBitmapFile )
    {
      try
      {
        string path = Toolkit.FindFile(sBitmapFile);
        if (string.IsNullOrEmpty(path))
          return;
        btn.BackgroundImageLayout = ImageLayout.Stretch;
        btn.BackgroundImage = Image.FromFile(path);
      }
      catch (Exception ex)
      {
        Util.PrintExceptionMessage(ex, string.Format( Localization.LocalizeString( "Flamingo lighting tab bitmap not found or is invalid: \"{0}\"", this, 53 ), sBitmapFile ) );
      }
    }

    /// <summary>
    /// Builds the lights tab once: button images and tooltips, list icons and columns, table and
    /// user-data event subscriptions and the grid editing hooks, then fills the list.
    /// </summary>
    public void InitializeLightTab()
    {
      if (m_light_tab_initialized) // We only need to do this ONCE !
        return;

      LoadLightTabButtonBitmap(ref buttonTag, "lights_tag40x40.jpg");
      LoadLightTabButtonBitmap(ref buttonSpot, "lights_spotlight40x40.png");
      LoadLightTabButtonBitmap(ref buttonPoint, "lights_point40x40.png");
      LoadLightTabButtonBitmap(ref buttonLinear, "lights_linear40x40.png");
      LoadLightTabButtonBitmap(ref buttonRectangular, "lights_rectangular40x40.png");

      toolTip1.SetToolTip(buttonTag, Localization.LocalizeString("Tag objects as lights", this, 54));
      toolTip1.SetToolTip(buttonSpot, Localization.LocalizeString("Create spotlight", this, 55));
      toolTip1.SetToolTip(buttonPoint, Localization.LocalizeString("Create point light", this, 56));
      toolTip1.SetToolTip(buttonLinear, Localization.LocalizeString("Create linear light", this, 57));
      toolTip1.SetToolTip(buttonRectangular, Localization.LocalizeString("Create rectangular light", this, 58));

      // Icon index 0 is off and 1 is on; LightListAddItem, OnModifyLightEvent and the toggle set
      // ImageIndex to match.
      var lightIcons = new ImageList(components) { ImageSize = Resources.LightOff24x24.Size, ColorDepth = ColorDepth.Depth32Bit };
      lightIcons.Images.Add(Resources.LightOff24x24);
      lightIcons.Images.Add(Resources.LightOn24x24);

      LightList.GridList_DoubleClickToEdit = true;
      LightList.SmallImageList = lightIcons;
      LightList.Clear();

      // Column widths come from localized text plus 8 pixels of padding, with 10 more for Aim.
      // Name takes the remaining client width but never less than the On column: with 400 pixels,
      // On at 36 and the others at 250 in total, Name gets 114.
      int distributionWidth = TextRenderer.MeasureText(Localization.LocalizeString("All directions", this, 59), LightList.Font).Width + 8;
      int aimWidth = TextRenderer.MeasureText(Localization.LocalizeString("Aim >>", this, 60), LightList.Font).Width + 8 + 10;
      int strengthWidth = TextRenderer.MeasureText(Localization.LocalizeString("Watts", this, 61), LightList.Font).Width + 8;
      int channelWidth = TextRenderer.MeasureText(Localization.LocalizeString("Channel", this, 62), LightList.Font).Width + 8;

      ColumnHeader onHeaderColumn = LightList.Columns.Add("", (int)(Resources.LightOff24x24.Size.Width * 1.5));
      LightList.Columns.Add(Localization.LocalizeString("Name", this, 63), Math.Max(onHeaderColumn.Width, LightList.ClientSize.Width - (onHeaderColumn.Width + distributionWidth + aimWidth + strengthWidth + channelWidth)));
      LightList.Columns.Add(Localization.LocalizeString("Distribution", this, 64), distributionWidth);
      LightList.Columns.Add(Localization.LocalizeString("Aim", this, 65), aimWidth);
      LightList.Columns.Add(Localization.LocalizeString("Watts", this, 66), strengthWidth);
      LightList.Columns.Add(Localization.LocalizeString("Channel", this, 67), channelWidth);

      onHeaderColumn.ImageList.ImageSize = Resources.LightOff24x24.Size;
      onHeaderColumn.ImageList.ColorDepth = ColorDepth.Depth32Bit;
      onHeaderColumn.ImageList.Images.Add(Resources.LightOff24x24);
      onHeaderColumn.ImageList.Images.Add(Resources.LightOn24x24);
      onHeaderColumn.ImageIndex = 1;

      // Table and object events keep the list in step with the document; Dispose removes each of
      // them.
      RhinoDoc.LightTableEvent += LightListLightTableEventHandler; // added light, deleted light, change to light
      RhinoDoc.AddRhinoObject += LightListEventWatcherAddOrUnDeleteObject;
      RhinoDoc.DeleteRhinoObject += LightListEventWatcherDeleteObject;
      RhinoDoc.UndeleteRhinoObject += LightListEventWatcherAddOrUnDeleteObject;
      RhinoDoc.ModifyObjectAttributes += LightListEventWatcherModifyObjectAttributes;
      RhinoDoc.ReplaceRhinoObject += LightListEventWatcherReplaceObject;
      RhinoDoc.CloseDocument += LightListEventWatcherCloseDocument;

      // Added light udata, Modified light udata, added udata to rhino object
      FlamingoUserData.AttachedTo += FlamingoUserDataAttachedTo;
      FlamingoUserData.RemovedFrom += FlamingoUserDataRemovedFrom;

      // The edit combo is shared by the Channel and Output columns and refilled on each click.
      LightList.GridList_EditComboBox.Sorted = true;
      LightList.GridList_EditComboBox.Items.Clear();
      m_distribution_items = new[]
        {
          new CDistributionComboBoxItem(FlamingoLightDistribution.Isotropic),
          new CDistributionComboBoxItem(FlamingoLightDistribution.Directional),
          new CDistributionComboBoxItem(FlamingoLightDistribution.Spot)
        };

      LightList.GridList_SubItemClicked += LightList_SubItemClicked;
      LightList.GridList_SubItemBeginEditing += LightListSubItemBeginEditing;
      LightList.GridList_SubItemEndEditing += LightList_SubItemEndEditing;
      LightList.GridList_EditComboBox.SelectedIndexChanged += GridListEditComboBoxSelectedIndexChanged;
      FlamingonXtPlugIn.PlugInLoaded += LightTabOnLoadFlamingo;

      // do the custom drawing
      LightList.OwnerDraw = true;
      LightList.DrawSubItem += LightListDrawSubItem;
      LightList.DrawColumnHeader += LightList_DrawColumnHeader;

      // The flag is set before the list is filled; the fill also runs on PlugInLoaded, where
      // LightTabOnLoadFlamingo skips a list that already has rows.
      m_light_tab_initialized = true;
      LightTabOnLoadFlamingo(this, EventArgs.Empty);
    }

    void LightList_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
    {
      e.DrawDefault = true;
    }

    /// <summary>
    /// Default drawing everywhere except the On column of a selected row with a valid icon index,
    /// where the icon is drawn directly at the item's position.
    /// </summary>
    void LightListDrawSubItem(object sender, DrawListViewSubItemEventArgs e)
    {
      e.DrawDefault = true;
      if (e.Item == null || !e.Item.Selected || e.ColumnIndex != (int)LightListColumn.On || LightList.SmallImageList == null || e.Item.ImageIndex < 0 || e.Item.ImageIndex >= LightList.SmallImageList.Images.Count)
        return;
      
      e.DrawDefault = false;
      e.Graphics.DrawImage(LightList.SmallImageList.Images[e.Item.ImageIndex], e.Item.Position);
    }

    #region Event Watchers

    /// <summary>
    /// Fills the list from the active Rhino document: first normal objects carrying light user
    /// data, then each non-deleted Rhino light. Does nothing if the list already has any row.
    /// </summary>
    void LightTabOnLoadFlamingo(object sender, EventArgs e)
    {
      // Only fill out the list view after a complete interlock has loaded, and if the list is already not populated.
      if (LightList.Items.Count >= 1)
        return;

      var doc = RhinoDoc.ActiveDoc;
      if (doc == null)
        return;

      ObjectEnumeratorSettings settings = new ObjectEnumeratorSettings { NormalObjects = true };
      RhinoObject[] rhinoObjects = doc.Objects.GetObjectList(settings).ToArray();

      foreach (RhinoObject ro in rhinoObjects)
        LightListEventWatcherAddOrUnDeleteObjectHelper(ro);

      LightObject[] rhLights = doc.Lights.Where(light => !light.IsDeleted).ToArray();

      foreach (LightObject lo in rhLights)
        OnAddLightEvent(lo);
    }

    /// <summary>
    /// Closing a document empties the list; the document's LightObjects set is not touched here.
    /// </summary>
    void LightListEventWatcherCloseDocument(object sender, DocumentEventArgs e)
    {
      LightList.Items.Clear();
    }

    /// <summary>
    /// A replacement that drops the light user data removes the row and the id; one that adds it
    /// adds a row. If either object carries user data, the lighting is flagged modified.
    /// </summary>
    void LightListEventWatcherReplaceObject(object sender, RhinoReplaceObjectEventArgs e)
    {
      FlamingoLightUserData oldAttribud = FlamingoLightUserData.GetFlamingoUserData(e.OldRhinoObject);
      FlamingoLightUserData newAttribud = FlamingoLightUserData.GetFlamingoUserData(e.NewRhinoObject);
      var doc = e.OldRhinoObject == null ? null : FlamingoDoc.FromRhinoDoc(e.OldRhinoObject.Document);

      if (e.OldRhinoObject != null && oldAttribud != null && newAttribud == null)
      {
        if (doc != null)
          doc.LightObjects.Remove(e.OldRhinoObject.Id);

        // Remove from light list
        int itemIndex = LightListItemIndexFromGuid(e.OldRhinoObject.Id);
        if (itemIndex >= 0)
        {
          LightList.Items.RemoveAt(itemIndex);
          SetDocLightModifiedFlag();
        }
      }
      else if (oldAttribud == null && newAttribud != null)
      {
        using (FlamingoLight light = newAttribud.GetFlamingoLight())
          LightListAddItem(light, e.NewRhinoObject.Id, true);

        SetDocLightModifiedFlag();
      }
      if (doc != null && (oldAttribud != null || newAttribud != null))
        doc.SceneModified.LightingModified = true;
    }

    /// <summary>
    /// Only objects with light user data get a row; the light read from the user data is disposed
    /// once the row is written.
    /// </summary>
    void LightListEventWatcherAddOrUnDeleteObjectHelper(RhinoObject rhinoObject)
    {
      FlamingoLightUserData ud = FlamingoLightUserData.GetFlamingoUserData(rhinoObject);
      if (ud == null)
        return;

      using (FlamingoLight light = ud.GetFlamingoLight())
        LightListAddItem(light, rhinoObject.Id, true);
        
      SetDocLightModifiedFlag();
    }
    void LightListEventWatcherAddOrUnDeleteObject(object sender, RhinoObjectEventArgs e)
    {
      LightListEventWatcherAddOrUnDeleteObjectHelper(e.TheObject);
    }
    void SetDocLightModifiedFlag()
    {
      FlamingoDoc doc = ActiveDoc;
      if (doc != null)
        doc.SceneModified.LightingModified = true;
    }
    /// <summary>
    /// Removes the id from the document's set and removes its row, flagging lighting modified only
    /// when a row was actually removed.
    /// </summary>
    void RemoveLightObject(Guid objectId)
    {
      FlamingoDoc doc = ActiveDoc;
      if (doc == null)
        return;

      doc.LightObjects.Remove(objectId);
      int itemIndex = LightListItemIndexFromGuid(objectId);
      
      if (itemIndex < 0)
        return;

      LightList.Items.RemoveAt(itemIndex);
      SetDocLightModifiedFlag();
    }

    void FlamingoUserDataRemovedFrom(object sender, FlamingoUserData.UserDataEventArgs e)
    {
      if (e.UserData is FlamingoLightUserData && e.RhinoObject != null)
        RemoveLightObject(e.RhinoObject.Id);
    }
    /// <summary>
    /// A deleted object is checked for light user data before its row is removed.
    /// </summary>
    void LightListEventWatcherDeleteObject(object sender, RhinoObjectEventArgs e)
    {
      if (FlamingoLightUserData.GetFlamingoUserData(e.TheObject) != null)
        RemoveLightObject(e.ObjectId);
    }
    /// <summary>
    /// Attaching light user data to an object adds its row or refreshes it.
    /// </summary>
    void FlamingoUserDataAttachedTo(object sender, FlamingoUserData.UserDataEventArgs e)
    {
      if (e.RhinoObject == null)
        return;

      var flamingoUserData = e.UserData as FlamingoLightUserData;
      if (flamingoUserData == null)
        return;

      using (FlamingoLight light = flamingoUserData.GetFlamingoLight())
        LightListAddItem(light, e.RhinoObject.Id, true);

      SetDocLightModifiedFlag();
    }


    /// <summary>
    /// With user data, the row is added or refreshed. Without it, a row for a non-light object is
    /// removed because its tag is gone; rows for Rhino lights are kept.
    /// </summary>
    void LightListEventWatcherModifyObjectAttributes(object sender, RhinoModifyObjectAttributesEventArgs e)
    {
      FlamingoLightUserData ud = FlamingoLightUserData.GetFlamingoUserData(e.RhinoObject);

      if (ud != null)
      {
        using (FlamingoLight light = ud.GetFlamingoLight())
          LightListAddItem(light, e.RhinoObject.Attributes.ObjectId, true);

        SetDocLightModifiedFlag();
        return;
      }

      ListViewItem lvi = LightListItemFromGuid(e.RhinoObject.Attributes.ObjectId);
      if (lvi == null)
        return;
      if (e.RhinoObject.ObjectType == ObjectType.Light)
        return;

      try
      {
        LightList.Items.Remove(lvi);
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }


    /// <summary>
    /// Cleared while this panel's own edits change lights, so the light-table events they raise are
    /// not handled again; each editor saves the value and restores it afterwards.
    /// </summary>
    bool m_light_list_light_table_event_handler = true;
    void LightListLightTableEventHandler(object sender, LightTableEventArgs e)
    {
      if (!m_light_list_light_table_event_handler)
        return;
      // A negative index gives no light object, and OnAddLightEvent then returns.
      LightObject lightObject = e.LightIndex < 0 ? null : e.Document.Lights[e.LightIndex];
      switch (e.EventType)
      {
        case LightTableEventType.Added:
        case LightTableEventType.Undeleted:
          OnAddLightEvent(lightObject);
          return;

        case LightTableEventType.Deleted:
          OnDeleteLightEvent(e.Document.Lights, e.LightIndex);
          return;

        case LightTableEventType.Modified:
          OnModifyLightEvent(e.Document.Lights, e.LightIndex);
          return;
      }
    }

    /// <summary>
    /// Adds a row for a Rhino light, built from its user data when present, else from a light
    /// created from its geometry; the row is marked as a light-table entry.
    /// </summary>
    void OnAddLightEvent(LightObject lightObject)
    {
      if (lightObject == null)
        return;
      if (ActiveDoc == null)
        return;

      try
      {
        FlamingoLightUserData ud    = FlamingoLightUserData.GetFlamingoUserData(lightObject);
        FlamingoLight         light = ud == null ? null : ud.GetFlamingoLight();

        // There might be lights created while processing a rhp. Fake an attached custom usedata so the list shows lights.

        light                   = light ?? FlamingoLight.CreateFlamingoLight( lightObject.LightGeometry );
        using (light)
        {
          if (light == null)
            return;
          LightListAddItem( light, lightObject.Id, false );
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// Adds a row for id or refreshes the existing one, and registers new ids in the document's
    /// LightObjects. Defaults are a localized Unknown name, empty distribution and aim, channel 1
    /// and the default watts; an unnamed light shows a prefix plus its default name. Aim is offered
    /// only for rectangular lights with spot or directional distribution.
    /// </summary>
    void LightListAddItem(FlamingoLight light, Guid id, bool bRhinoObject)
    {
      int itemIndex = LightListItemIndexFromGuid(id);

      var lightName       = Localization.LocalizeString( "Unknown", this, 68);
      var lightDist       = String.Empty;
      var lightAim        = String.Empty;
      var lightChannel    = "1";
      float lightStrength = FlamingoLight.DefalultValueInWatts;
      ListViewItem newlvi;
      if (light != null)
      {
        var tempName = light.Name;
        if (String.IsNullOrEmpty(tempName))
          lightName = Localization.LocalizeString("UnNamed: ", this, 69) + light.DefaultName();
        else 
          lightName = tempName;

        lightDist       = light.DistributionString;
        lightStrength   = light.Watts;
        if (light.LightType == FlamingoLightType.Rectangular)
        {
          if (FlamingoLightDistribution.Spot      == light.Distribution ||
              FlamingoLightDistribution.Directional    == light.Distribution)
             lightAim = Localization.LocalizeString("Aim >>", this, 70);
        }
        lightChannel = light.Channel.ToString(CultureInfo.InvariantCulture);
      }
      newlvi = null;
      if (itemIndex < 0)
      {
        newlvi = LightList.Items.Add("");
        FlamingoDoc doc = ActiveDoc;
        if (doc != null)
          doc.LightObjects.Add(id);
        // A missing light still gets the on icon.
        newlvi.ImageIndex = light == null ? 1 : (light.On ? 1 : 0);
        newlvi.Tag        = new LightListItemData(id, bRhinoObject);
        newlvi.SubItems.Add(lightName);
        newlvi.SubItems.Add(lightDist);
        newlvi.SubItems.Add(lightAim);
        newlvi.SubItems.Add(string.Format("{0:G}", lightStrength));
        newlvi.SubItems.Add(lightChannel);

      }
      else
      {
        // A refresh keeps the row's tag and position; only the icon and the cell texts change.
        if (itemIndex < LightList.Items.Count)
          newlvi = LightList.Items[itemIndex];

        if (newlvi != null)
        {
          newlvi.ImageIndex = light == null ? 1 : (light.On ? 1 : 0);
          newlvi.SubItems[(int)LightListColumn.Name].Text = lightName;
          newlvi.SubItems[(int)LightListColumn.Output].Text = lightDist;
          newlvi.SubItems[(int)LightListColumn.Aim].Text = lightAim;
          newlvi.SubItems[(int)LightListColumn.Strength].Text = string.Format("{0:G}", lightStrength);
          newlvi.SubItems[(int)LightListColumn.Channel].Text = lightChannel;
        }
      }
    }

    /// <summary>
    /// Linear search over the rows by id; -1 when the id has no row.
    /// </summary>
    int LightListItemIndexFromGuid(Guid id)
    {
      int rc;
      LightListItemFromGuid( id, out rc );
      return rc;
    }
    ListViewItem LightListItemFromGuid(Guid id)
    {
      int rc;
      return LightListItemFromGuid( id, out rc );
    }

    /// <summary>
    /// Row tag: the id and whether it belongs to the object table (true) or the light table
    /// (false), which decides how ObjectFromLightListInfo looks it up.
    /// </summary>
    class LightListItemData
    {
      readonly Guid m_uuid;
      readonly bool m_rhino_object;
      public LightListItemData(Guid id, bool rhinoObject)
      {
        m_uuid = id;
        m_rhino_object = rhinoObject;
      }

      public Guid Id { get { return m_uuid; } }
      public bool RhinoObject {get {return m_rhino_object;}}
    }

    /// <summary>
    /// Null for a missing item or for a tag of another type.
    /// </summary>
    LightListItemData LightListItemDataFromListViewItem(ListViewItem lvi)
    {
      return (lvi==null || lvi.Tag == null)                            ? 
        null                                                     :
        lvi.Tag as LightListItemData;
    }

    ListViewItem LightListItemFromGuid(Guid id, out int itemIndex)
    {
      for (int i = 0; i < LightList.Items.Count; i++)
      {
        LightListItemData lightsItemData = LightListItemDataFromListViewItem(LightList.Items[i]);
        if (lightsItemData == null || lightsItemData.Id != id) continue;
        itemIndex = i;
        return LightList.Items[i];
      }
      itemIndex = -1;
      return null;
    }

    /// <summary>
    /// Reads the deleted light's id through its table index, then drops it from the document's set
    /// and the list; lighting is not flagged here.
    /// </summary>
    void OnDeleteLightEvent(LightTable lightTable, int lightIndex)
    {
      FlamingoDoc doc = ActiveDoc;
      if (doc != null)
        doc.LightObjects.Remove(lightTable[lightIndex].Id);
      int itemIndex = LightListItemIndexFromGuid(lightTable[lightIndex].Id);
      if (itemIndex >= 0)
        LightList.Items.RemoveAt(itemIndex);
    }

    /// <summary>
    /// Refreshes the row of a modified Rhino light: icon, name and watts from the light, with
    /// non-positive watts shown as the default. If user data is attached and differs from the light
    /// in on state, name, watts, color or channel, the name, distribution, watts and channel cells
    /// are rewritten.
    /// </summary>
    void OnModifyLightEvent(LightTable lightTable, int lightIndex)
    {
      bool bEventLightTableEvent = m_light_list_light_table_event_handler;
      m_light_list_light_table_event_handler = false;

      int itemIndex = LightListItemIndexFromGuid(lightTable[lightIndex].Id);
      if (itemIndex >= 0)
      {
        ListViewItem            lvi   = LightList.Items[itemIndex];
        RhinoObject             ro    = ObjectFromLightListViewItem(lvi);
        FlamingoLightUserData   ud    = ro == null ? null : FlamingoLightUserData.GetFlamingoUserData(ro);
        Light                   light = null;

        if (ro != null)
        {
          if (ro.ObjectType == ObjectType.Light)
          {
            var lightObject = ro as LightObject;
            if (lightObject != null && lightObject.LightGeometry != null)
            {
              light = lightObject.LightGeometry;
              if (light != null)
              {
                lvi.ImageIndex = light.IsEnabled ? 1 : 0;
                double lightStrength = light.PowerWatts;
                if (lightStrength <= 0)
                  lightStrength = FlamingoLight.DefalultValueInWatts;

                if (!String.IsNullOrEmpty(light.Name))
                  lvi.SubItems[1].Text = light.Name;

                lvi.SubItems[4].Text = string.Format("{0:G}", lightStrength);
              }
            }
          }

          if (ud != null && light != null)
          {
            using (FlamingoLight fLight = ud.GetFlamingoLight())
            {
              Color diffuse = fLight.Color;
              Color lightDiffuse = light.Diffuse;
              float lightStrength = (float)light.PowerWatts;

              if (lightStrength <= 0)
                lightStrength = FlamingoLight.DefalultValueInWatts;

              int channel;
              // The channel shown in the row is compared; an unreadable cell counts as the user
              // data's own channel.
              if (!int.TryParse(lvi.SubItems[5].Text, out channel))
                channel = fLight.Channel;

              if (fLight.On != light.IsEnabled
                ||
                String.Compare(fLight.Name, light.Name, StringComparison.Ordinal) != 0
                || fLight.Watts != lightStrength || diffuse != lightDiffuse || channel != fLight.Channel)
              {
                lvi.SubItems[1].Text = light.Name;
                lvi.SubItems[2].Text = fLight.DistributionString;
                lvi.SubItems[4].Text = string.Format("{0:G}", lightStrength);
                lvi.SubItems[5].Text = fLight.Channel.ToString(CultureInfo.InvariantCulture);
              }
            }
          }
        }
      }
      m_light_list_light_table_event_handler = bEventLightTableEvent;
    }
    #endregion Event Watchers

    /// <summary>
    /// Object-table ids go through Objects.Find and light-table ids through Lights.Find; null
    /// without a document.
    /// </summary>
    RhinoObject ObjectFromLightListInfo(Guid guid, bool rhinoObject)
    {
      FlamingoDoc doc = ActiveDoc;
      if (doc == null)
        return null;

      RhinoDoc rhDoc = doc.RhinoDoc;
      if (rhDoc == null)
        return null;

      if (rhinoObject)
        return rhDoc.Objects.Find(guid);

      int lightIndex = rhDoc.Lights.Find(guid, false);
      return lightIndex < 0 ? null : rhDoc.Lights[lightIndex];
    }
    RhinoObject ObjectFromLightListViewItem(ListViewItem lvi)
    {
      LightListItemData data = LightListItemDataFromListViewItem(lvi);
      return (data == null || ActiveRhinoDoc == null) ? null : ObjectFromLightListInfo(data.Id, data.RhinoObject);
    }

    #region LightList events

    /// <summary>
    /// Mirrors list selection into the document: selecting a row selects its object if selectable
    /// and not already in state 1 or 2, and deselecting a row deselects it. The views are redrawn
    /// only when the Select result shows a change.
    /// </summary>
    void LightList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
      RhinoObject ro = ObjectFromLightListViewItem(e.Item);
      if (ro == null)
        return;

      bool bRedraw = false;
      if (e.IsSelected && ro.IsSelectable())
      {
        int selectedState = ro.IsSelected(false);
        if (selectedState != 1 && selectedState != 2)
          bRedraw = ro.Select(true) > 0;
      }
      else if (!e.IsSelected && ro.IsSelected(false) > 0)
        bRedraw = ro.Select(false) == 0;

      RhinoDoc doc = ro.Document;
      if (bRedraw && doc != null)
        doc.Views.Redraw();
    }

    void LightList_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    void buttonTag_Click(object sender, EventArgs e)
    {
      // The light buttons each run a Rhino command by script, with echo suppressed.
      RhinoApp.RunScript("_NoEcho ! _FlamingoTagObjectsAsLights", false);
    }

    void buttonSpot_Click(object sender, EventArgs e)
    {
      RhinoApp.RunScript("_NoEcho ! _Spotlight", false);
    }

    void buttonPoint_Click(object sender, EventArgs e)
    {
      RhinoApp.RunScript("_NoEcho ! _PointLight", false);
    }

    void buttonRectangular_Click(object sender, EventArgs e)
    {
      RhinoApp.RunScript("_NoEcho ! _RectangularLight", false);
    }

    void buttonLinear_Click(object sender, EventArgs e)
    {
      RhinoApp.RunScript("_NoEcho ! _LinearLight", false);
    }

    #region Grid List Stuff - BEGIN
    void LightList_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
    {
    }

    /// <summary>
    /// Builds an edit tag for a row whose object can still be found; null otherwise, which ends the
    /// click or cancels the edit.
    /// </summary>
    CLightListGridEventTag NewLightListTag(ListViewItem lvi)
    {
      if (lvi == null)
        return null;

      RhinoObject ro = ObjectFromLightListViewItem(lvi);
      return ro == null ? null : new CLightListGridEventTag(lvi, ro);
    }

    /// <summary>
    /// Entry for clicks on row cells; the channel flag is recorded before any early return. On
    /// toggles at once; Name, Channel, Output and Strength start an in-place editor, Output only
    /// for user data not attached to a Rhino light; Aim starts the pointing command for that
    /// object. Nothing happens while a command runs.
    /// </summary>
    void LightList_SubItemClicked(object obj, RMAUIGridListView.GridList_SubItemEventArgs e)
    {
      m_channel_column_clicked = e.SubItem == (int)LightListColumn.Channel;
      if (Command.InCommand() || e.SubItem < (int)LightListColumn.On || e.SubItem >= (int)LightListColumn.Invalid)
        return;

      CLightListGridEventTag tag = NewLightListTag(e.Item);
      if (tag == null)
        return;

      Control editControl = null;
      switch (e.SubItem)
      {
        case (int)LightListColumn.On:
          LightListToggleOnState(tag);
          return;

        case (int)LightListColumn.Name:
          editControl = LightList.GridList_EditTextBox;
          break;

        case (int)LightListColumn.Channel:
          LightList.GridList_EditComboBox.Items.Clear();
          LightList.GridList_EditComboBox.Items.AddRange(m_channel_items);
          LightList.GridList_EditComboBox.Tag = tag;
          editControl = LightList.GridList_EditComboBox;
          break;

        case (int)LightListColumn.Output:
          LightList.GridList_EditComboBox.Items.Clear();
          LightList.GridList_EditComboBox.Items.AddRange(m_distribution_items);
          FlamingoLightUserData ud = tag.OkayToModUd;
          if (ud != null && !ud.AttachedToLight)
          {
            LightList.GridList_EditComboBox.Tag = tag;
            editControl = LightList.GridList_EditComboBox;
          }
          break;

        case (int)LightListColumn.Strength:
          editControl = LightList.GridList_EditNumericUpDown;
          // The strength editor accepts whole watts from 0 up to the largest value ClampDecimal
          // allows.
          LightList.GridList_EditNumericUpDown.Minimum = new Decimal(0.0);
          LightList.GridList_EditNumericUpDown.Maximum = Util.ClampDecimal(Util.MaxDouble);
          LightList.GridList_EditNumericUpDown.DecimalPlaces = 0;
          break;

        case (int)LightListColumn.Aim:
          RhinoObject ro = OkayToAim(tag);
          if (ro != null)
          {
            // The pointing command picks up the object through this static serial number.
            FlamingonXtPointTaggedLight.ObjectSerialNumber = ro.RuntimeSerialNumber;
            RhinoApp.RunScript("_NoEcho ! _FlamingoPointTaggedLights", false);
          }
          break;
      }
      // Editing starts only when the clicked column is at least 20 pixels wide.
      if (editControl != null && LightList.Columns[e.SubItem].Width >= 20)
        LightList.GridList_StartEditing(editControl, e.Item, e.SubItem, tag);
    }

    /// <summary>
    /// Commits a combo choice immediately, to the channel or the distribution depending on the last
    /// clicked column; after a distribution change the Aim cell is refreshed.
    /// </summary>
    void GridListEditComboBoxSelectedIndexChanged(object sender, EventArgs e)
    {
      if (!m_enable_on_grid_list_combo_box_changed)
        return;
      var gridTag = LightList.GridList_EditComboBox.Tag as CLightListGridEventTag;
      if (gridTag == null || gridTag.Item == null)
        return;

      if (m_channel_column_clicked)
      {
        LightListOnChannelColumnChanged(gridTag);
        return;
      }
      if (gridTag.Item != null && LightListOnOutputColumnChanged(gridTag))
        gridTag.Item.SubItems[(int)LightListColumn.Aim].Text = OkayToAim(gridTag) == null ? "" : Localization.LocalizeString("Aim >>", this, 72);
    }

    /// <summary>
    /// Returns the object only when it carries readable user data not attached to a Rhino light and
    /// its distribution is spot or directional.
    /// </summary>
    RhinoObject OkayToAim(CLightListGridEventTag tag)
    {
      if (tag == null)
        return null;

      FlamingoLightUserData ud = tag.OkayToModUd;
      
      if (ud == null || ud.AttachedToLight)
        return null;

      FlamingoLightDistribution ldist;
      using (FlamingoLight light = ud.GetFlamingoLight())
      {
        ldist = light.Distribution;
        if (ldist != FlamingoLightDistribution.Spot && ldist != FlamingoLightDistribution.Directional)
          return null;
        return tag.RhinoObject;
      }
    }
    /// <summary>
    /// Vetoes editing while a command runs, unless exactly one row is selected, or when the object
    /// is gone. Channel and Output open the combo gate; Output also preselects the current
    /// distribution and cancels if none matches. Strength starts from the user data's watts, else
    /// the Rhino light's power, else 1700.
    /// </summary>
    void LightListSubItemBeginEditing(object sender, RMAUIGridListView.GridList_SubItemEndEditingEventArgs e)
    {
      if (Command.InCommand() || LightList.SelectedItems.Count != 1)
      {
        e.Cancel = true;
        return;
      }

      CLightListGridEventTag tag = NewLightListTag(e.Item);
      if (tag == null)
      {
        e.Cancel = true;
        return;
      }
      FlamingoLightUserData ud = tag.UserData;
      switch (e.SubItem)
      {
        case (int)LightListColumn.Name:
        case (int)LightListColumn.Aim:
          break;

        case (int)LightListColumn.Channel:
          m_enable_on_grid_list_combo_box_changed = true;
          e.Cancel = false;
          return;

        case (int)LightListColumn.Output:
          {
            e.Cancel = true;
            for (int v = 0; e.Cancel && v < LightList.GridList_EditComboBox.Items.Count; v++)
            {
              var item = LightList.GridList_EditComboBox.Items[v] as CDistributionComboBoxItem;
              using (FlamingoLight light = ud == null ? null : ud.GetFlamingoLight())
              {
                if (item != null && light != null && light.Distribution == item.Distribution)
                {
                  LightList.GridList_EditComboBox.SelectedIndex = v;
                  e.Cancel = false;
                }
              }
            }
            m_enable_on_grid_list_combo_box_changed = true;
          }
          return;

        case (int)LightListColumn.Strength:
          float flightStrength = 1700.0f;
          using (FlamingoLight light = ud == null ? null : ud.GetFlamingoLight())
          {
            if (light != null) 
              flightStrength = light.Watts;
            else
            {
              LightObject lightObject = tag.RhinoLightObject;
              if (lightObject != null && lightObject.LightGeometry != null)
                flightStrength = (float)lightObject.LightGeometry.PowerWatts;
            }
          }
          LightList.GridList_EditNumericUpDown.Value = Util.ClampDecimal(Math.Max(0, flightStrength));
          break;

        default:
          break;
      }
    }

    /// <summary>
    /// Closes the combo gate, blocks table events while committing and sets e.Cancel: Name and
    /// Strength commit here and cancel on failure, Channel and Output were already committed by the
    /// combo handler, and On is never edited in place.
    /// </summary>
    void LightList_SubItemEndEditing(object obj, RMAUIGridListView.GridList_SubItemEndEditingEventArgs e)
    {
      m_enable_on_grid_list_combo_box_changed = false;
      if (Command.InCommand())
      {
        e.Cancel = true;
        return;
      }

      m_light_list_light_table_event_handler = false;

      if (e.SubItem == (int) LightListColumn.On)
        e.Cancel = true;
      else
      {
        CLightListGridEventTag tag = null;
        // Only a tag whose exact type is CLightListGridEventTag is accepted, not a subclass.
        if (e.Tag != null && (e.Tag).GetType() == typeof(CLightListGridEventTag))
          tag = e.Tag as CLightListGridEventTag;

        if (tag == null)
          e.Cancel = true;
        else
        {
          switch (e.SubItem)
          {
            case (int)LightListColumn.On: e.Cancel = true; break;
            case (int)LightListColumn.Name: e.Cancel = !LightListOnNameColumnChanged(tag); break;
            case (int)LightListColumn.Channel: e.Cancel = false; break;
            case (int)LightListColumn.Output: e.Cancel = false; break;
            case (int)LightListColumn.Strength: e.Cancel = !LightListOnStrengthColumnChanged(tag); break;

            default: break;
          }
        }
      }

      m_light_list_light_table_event_handler = true;
    }

    /// <summary>
    /// Changes the distribution of a rectangular light: a duplicate of the user data receives the
    /// new value and is attached under an undo record, then the views are redrawn. Returns false
    /// during a command or for any other light type.
    /// </summary>
    bool LightListOnOutputColumnChanged(CLightListGridEventTag tag)
    {
      if (Command.InCommand())
        return false;
      bool          rc = false;
      bool          eventTableEvent = m_light_list_light_table_event_handler;
      m_light_list_light_table_event_handler                                                                 = false;

      FlamingoLightUserData ud = tag.OkayToModUd;
      using (FlamingoLight light = ud == null ? null : ud.GetFlamingoLight())
      {
        if (light != null && light.LightType == FlamingoLightType.Rectangular)
        {
          CDistributionComboBoxItem idist = LightList.GridList_EditComboBox.SelectedItem as CDistributionComboBoxItem;
          if (idist != null)
          {
            FlamingoLightUserData newud = ud.Duplicate<FlamingoLightUserData>();
            if (newud != null)
            {
              light.Distribution = idist.Distribution;
              newud.SetFlamingoLight(light);
              rc = tag.AttachUserData(newud);
              if (rc && ActiveRhinoDoc != null)
                ActiveRhinoDoc.Views.Redraw();
            }
          }
        }
      }
      m_light_list_light_table_event_handler = eventTableEvent;
      return rc;
    }

    /// <summary>
    /// Sets the channel 0 to 7 from the combo index. A Rhino light without user data gets new user
    /// data built from its geometry, so the channel can be stored. Nothing is attached when the
    /// channel is unchanged, and lighting is flagged only on success.
    /// </summary>
    void LightListOnChannelColumnChanged(CLightListGridEventTag tag)
    {
      bool rc = false;
      if (!Command.InCommand() && tag != null)
      {
        bool          bEventLightTableEvent = m_light_list_light_table_event_handler;
        m_light_list_light_table_event_handler                                                    = false;

        int newChannel = Math.Min(7, Math.Max(0, LightList.GridList_EditComboBox.SelectedIndex));

        FlamingoLightUserData ud = tag.OkayToModUd;
        if (ud == null)
        {
          LightObject rlobj = tag.RhinoLightObject;
          if (rlobj != null && rlobj.LightGeometry != null)
          {
            FlamingoLight fl = FlamingoLight.CreateFlamingoLight(rlobj.LightGeometry);
            if (fl != null)
            {
              ud = new FlamingoLightUserData();
              ud.SetFlamingoLight(fl);
            }
          }
        }
        if (ud != null)
        {
          using (FlamingoLight light = ud.GetFlamingoLight())
          {
            if (light != null && light.Channel != newChannel)
            {
              FlamingoLightUserData newud = ud.Duplicate<FlamingoLightUserData>();
              if (newud != null)
              {
                light.Channel = newChannel;
                newud.SetFlamingoLight(light);
                rc = tag.AttachUserData(newud);
              }
            }
          }
        }
        m_light_list_light_table_event_handler = bEventLightTableEvent;
      }
      if (rc && ActiveDoc != null)
        ActiveDoc.SceneModified.LightingModified = true;
    }

    /// <summary>
    /// Toggles a row's on state: a user data copy is flipped and attached, then a Rhino light takes
    /// the user data's state, or flips its own when there is none. The icon follows the last
    /// successful change.
    /// </summary>
    void LightListToggleOnState(CLightListGridEventTag tag)
    {
      bool bEventLightTableEvent = m_light_list_light_table_event_handler;
      m_light_list_light_table_event_handler = false;
      bool bChanged = false;
      bool on = false;

      if (tag != null)
      {
        FlamingoLightUserData ud = tag.OkayToModUd;
        if (ud != null)
        {
          FlamingoLightUserData newud = ud.Duplicate<FlamingoLightUserData>();
          using (FlamingoLight light = newud == null ? null : newud.GetFlamingoLight())
          {
            if (light != null)
            {
              light.On = !light.On;
              newud.SetFlamingoLight( light );
              if (tag.AttachUserData(newud))
              {
                bChanged = true;
                on = light.On;
                ud = tag.UserData;
              }
            }
          }
        }
        LightObject ro = tag.RhinoLightObject;
        if (ro != null && ro.LightGeometry != null && ro.Document != null)
        {
          Light rlight = ro.LightGeometry.Duplicate() as Light;
          using (FlamingoLight light = ud == null ? null : ud.GetFlamingoLight())
          {
            if (rlight != null && light != null)
              rlight.IsEnabled = light.On;
            else if (rlight != null)
              rlight.IsEnabled = !ro.LightGeometry.IsEnabled;

            if (rlight != null && ro.Document.Lights.Modify(ro.Id, rlight))
            {
              bChanged = true;
              on = rlight.IsEnabled;
            }
          }
        }
      }

      if(bChanged && tag.Item != null)
        tag.Item.ImageIndex = on ? 1 : 0;

      m_light_list_light_table_event_handler = bEventLightTableEvent;
    }

    /// <summary>
    /// Renames a light; an empty name is refused with a message. User data is updated when its name
    /// differs, and a Rhino light is modified when the row's text differs. Returns true if either
    /// write succeeded.
    /// </summary>
    bool LightListOnNameColumnChanged(CLightListGridEventTag tag)
    {
      string strname = LightList.GridList_EditTextBox.Text;
      if (String.IsNullOrEmpty(strname))
      {
        Flamingo.UI.MessageBox.Show(Localization.LocalizeString("Name cannot be empty", this, 73), Localization.LocalizeString("Rename Light Error", this, 74), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return false;
      }

      bool rc = false;
      bool bEventLightTableEvent = m_light_list_light_table_event_handler;
      m_light_list_light_table_event_handler = false;

      if (tag != null)
      {
        FlamingoLightUserData ud = tag.OkayToModUd;
        if (ud != null)
        {
          using (FlamingoLight light = ud.GetFlamingoLight())
          {
            if (String.Compare(strname, light.Name, StringComparison.Ordinal) != 0)
            {
              FlamingoLightUserData newud = ud.Duplicate<FlamingoLightUserData>();
              if (newud != null)
              {
                light.Name = strname;
                newud.SetFlamingoLight(light);
                if (tag.AttachUserData(newud))
                  rc = true;
              }
            }
          }
        }
        LightObject ro = tag.RhinoLightObject;
        if (ro != null && ro.LightGeometry != null && ro.Document != null)
        {
          if (String.Compare(tag.Item.SubItems[(int)LightListColumn.Name].Text, strname, StringComparison.Ordinal) != 0)
          {
            Light rlight = ro.LightGeometry.Duplicate() as Light;
            if (rlight != null)
              rlight.Name = strname;

            if (ro.Document.Lights.Modify(ro.Id, rlight))
              rc = true;
          }
        }
      }

      m_light_list_light_table_event_handler = bEventLightTableEvent;
      return rc;
    }

    /// <summary>
    /// Writes the new watts to the user data copy and to the Rhino light, whichever are present;
    /// true if either write succeeded.
    /// </summary>
    bool LightListOnStrengthColumnChanged(CLightListGridEventTag tag)
    {
      bool rc = false;
      bool          bEventLightTableEvent = m_light_list_light_table_event_handler;
      m_light_list_light_table_event_handler                                      = false;

      if (tag != null)
      {
        float strength = decimal.ToSingle(LightList.GridList_EditNumericUpDown.Value);
        FlamingoLightUserData ud = tag.OkayToModUd;
        if (ud != null)
        {
          FlamingoLightUserData newud = ud.Duplicate<FlamingoLightUserData>();
          if (newud != null)
          {
            using (FlamingoLight light = newud.GetFlamingoLight())
            {
              light.Watts = strength;
              newud.SetFlamingoLight(light);
              if (tag.AttachUserData(newud))
                rc = true;
            }
          }
        }
        LightObject ro = tag.RhinoLightObject;
        if (ro != null && ro.LightGeometry != null && ro.Document != null)
        {
          Light rlight = ro.LightGeometry.Duplicate() as Light;
          if (rlight != null)
            rlight.PowerWatts = strength;
          if (ro.Document.Lights.Modify(ro.Id, rlight))
            rc = true;
        }
      }
      m_light_list_light_table_event_handler = bEventLightTableEvent;
      return rc;
    }

    /// <summary>
    /// Edit tag: keeps the row and the object id, and resolves the object anew on each access from
    /// the active document, trying the object table and then the light table.
    /// </summary>
    internal class CLightListGridEventTag
    {
      readonly ListViewItem m_item;
      readonly Guid         m_uuid_obj = Guid.Empty;

      public CLightListGridEventTag(ListViewItem item, RhinoObject obj)
      {
        m_item     = item;
        m_uuid_obj = obj == null ? Guid.Empty : obj.Attributes.ObjectId;
      }
      /// <summary>
      /// Marks the user data as attached to a Rhino light when the object is one and attaches it
      /// inside an undo record, which is closed only if one was opened.
      /// </summary>
      public bool AttachUserData( FlamingoLightUserData ud )
      {
        RhinoObject rObject = RhinoObject;
        if (rObject == null)
          return false;
        RhinoDoc doc = rObject.Document;
        if (doc == null)
          return false;

        uint undoRecord = doc.BeginUndoRecord(Localization.LocalizeString("Modify Flamingo nXt light", 71));
        ud.AttachedToLight = rObject.ObjectType == ObjectType.Light;
        bool rc            = ud.AttachTo(rObject);
        if (undoRecord > 0)
          doc.EndUndoRecord(undoRecord);

        return rc;
      }

      /// <summary>
      /// The user data, but only when a FlamingoLight can be read from it; the light read for this
      /// test is disposed.
      /// </summary>
      public FlamingoLightUserData OkayToModUd
      {
        get
        {
          FlamingoLightUserData ud = UserData;
          using (FlamingoLight light = ud == null ? null : ud.GetFlamingoLight())
            return light == null ? null : ud;
        }
      }
      public ListViewItem Item { get { return m_item; } }

      public RhinoObject RhinoObject
      {
        get
        {
          RhinoObject rObject = null;
          if (m_uuid_obj != Guid.Empty)
          {
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            if (doc != null)
            {
              rObject = doc.Objects.Find(m_uuid_obj);
              if (rObject == null)
              {
                int index = doc.Lights.Find(m_uuid_obj, true);
                if (index >= 0)
                  rObject = doc.Lights[index];
              }
            }
          }
          return rObject;
        }
      }
      public LightObject RhinoLightObject { get { return RhinoObject as LightObject; } }
      public FlamingoLightUserData UserData
      {
        get
        {
          return RhinoObject == null ? null : FlamingoLightUserData.GetFlamingoUserData(RhinoObject);
        }
      }
    }
    /// <summary>
    /// Combo item for one light distribution; the combo lists it by its display string.
    /// </summary>
    internal class CDistributionComboBoxItem
    {
      readonly FlamingoLightDistribution  m_distribution = FlamingoLightDistribution.Directional;
      public CDistributionComboBoxItem( FlamingoLightDistribution distribution ) { m_distribution = distribution; }
      public override string ToString()
      {
        return FlamingoLight.DistributionToString( m_distribution );
      }

      public FlamingoLightDistribution Distribution { get { return m_distribution; } }
    }

    /// <summary>
    /// Picking filter that accepts Rhino lights and objects with light user data.
    /// </summary>
    class CGetLightObjects : GetObject
    {
      public override bool CustomGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex)
      {
        return rhObject != null && (rhObject.ObjectType == ObjectType.Light || FlamingoLightUserData.GetFlamingoUserData(rhObject) != null);
      }
    }
    void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
    {
      UpdateLightListContextMenuItems();
    }

    /// <summary>
    /// Clears the list selection, asks the user to pick lights and selects the rows of the picked
    /// objects; picking nothing or cancelling leaves the list unselected.
    /// </summary>
    void toolStripMenuItemSelListLights_Click(object sender, EventArgs e)
    {
      FlamingoDoc doc = ActiveDoc;
      if (doc == null)
        return;

      LightList.SelectedItems.Clear();
      CGetLightObjects goLights = new CGetLightObjects();
      goLights.SetCommandPrompt(Localization.LocalizeString("Select light objects", this, 75));
      goLights.AcceptNothing(true);
      goLights.Get();
      if (goLights.Result() != GetResult.Object)
        return;

      for (int i = 0; i < goLights.ObjectCount; i++)
      {
        ObjRef objRef = goLights.Object(i);
        if (objRef == null)
          continue;

        ListViewItem listViewItem = LightListItemFromGuid(objRef.ObjectId);
        if (listViewItem != null)
          listViewItem.Selected = true;
      }
    }
    /// <summary>
    /// Sets every selected row to the state opposite the menu's check mark, on both the user data
    /// and the Rhino light, within a single undo record.
    /// </summary>
    void contextMenuItemOn_Click(object sender, EventArgs e)
    {
      RhinoDoc doc = ActiveRhinoDoc;
      if (doc == null)
        return;

      uint undoRecord = doc.BeginUndoRecord(Localization.LocalizeString("Modify Flamingo nXt light", this, 76));
      bool on = !contextMenuItemOn.Checked;

      for(int i = 0; i < LightList.SelectedItems.Count; i++)
      {
        LightListItemData data = LightListItemDataFromListViewItem(LightList.SelectedItems[i]);
        if (data == null)
          continue;

        RhinoObject rObject = doc.Objects.Find( data.Id );
        if (rObject == null)
        {
          int index = doc.Lights.Find( data.Id, true );
          if (index < 0)
            continue;
          rObject = doc.Lights[ index ];
        }
        if (rObject == null)
          continue;
        FlamingoLightUserData ud = FlamingoLightUserData.GetFlamingoUserData( rObject );
        if (ud != null)
        {
          FlamingoLightUserData newUd = ud.Duplicate<FlamingoLightUserData>();
          using (FlamingoLight light = newUd == null ? null : newUd.GetFlamingoLight())
          {
            if (light != null)
            {
              light.On = on;
              newUd.SetFlamingoLight( light );
              newUd.AttachTo( rObject );
            }
          }
        }
        if (rObject.ObjectType == ObjectType.Light)
        {
          LightObject lightObject = rObject as LightObject;
          if (lightObject != null)
          {
            Light light = lightObject.LightGeometry.Duplicate() as Light;
            if (light != null)
            {
              light.IsEnabled = on;
              lightObject.Document.Lights.Modify( lightObject.Id, light );
            }
          }
        }
      }
      if (undoRecord > 0)
        doc.EndUndoRecord(undoRecord);
    }

    /// <summary>
    /// Updates the context menu from the selection: On is checked when all selected rows are on and
    /// enabled when all share one state; Remove tag needs a selected non-light object; Select
    /// lights needs any light or tagged object in the document. The control's own context menu is
    /// set only while rows are selected.
    /// </summary>
    public void UpdateLightListContextMenuItems()
    {
      bool bHaveItems = LightList.SelectedItems.Count > 0;
      ContextMenuStrip = bHaveItems ? contextMenuStrip1 : null;
      contextMenuItemProperties.Enabled = bHaveItems;
      deletLightToolStripMenuItem.Enabled = bHaveItems;
      RhinoDoc doc = ActiveRhinoDoc;

      if (bHaveItems && doc != null)
      {
        int nOnCount = 0;
        int nOffCount = 0;
        int nOtherCount = 0;

        for (int i = 0; i < LightList.SelectedItems.Count; i++)
        {
          LightListItemData data = LightListItemDataFromListViewItem(LightList.SelectedItems[i]);
          if (data == null)
            continue;

          RhinoObject rObject = doc.Objects.Find( data.Id );
          if (rObject == null)
          {
            int index = doc.Lights.Find( data.Id, true );
            if (index < 0)
              continue;
            rObject = doc.Lights[ index ];
          }
          if (rObject.ObjectType != ObjectType.Light)
            ++nOtherCount;

          FlamingoLightUserData ud = FlamingoLightUserData.GetFlamingoUserData( rObject );

          if (ud != null)
          {
            using (FlamingoLight light = ud.GetFlamingoLight())
            {
              if (light != null && light.On)
                ++nOnCount;
              else if (light != null)
                ++nOffCount;
            }
          }
          else if (rObject.ObjectType == ObjectType.Light)
          {
            LightObject lightObject = rObject as LightObject;
            if (lightObject != null && lightObject.LightGeometry != null)
            {
              if (lightObject.LightGeometry.IsEnabled)
                ++nOnCount;
              else
                ++nOffCount;
            }
          }
        }
        removeLightTagToolStripMenuItem.Enabled = nOtherCount > 0;
        contextMenuItemOn.Checked               = nOnCount == LightList.SelectedItems.Count;
        contextMenuItemOn.Enabled               = nOnCount == LightList.SelectedItems.Count || nOffCount == LightList.SelectedItems.Count;
      }
      else
      {
        contextMenuItemOn.Enabled = false;
        removeLightTagToolStripMenuItem.Enabled = bHaveItems;
      }
      bHaveItems = doc != null;
      if (bHaveItems)
      {
        bHaveItems = false;
        // IncludeLights adds Rhino lights to the scan of normal objects.
        ObjectEnumeratorSettings settings = new ObjectEnumeratorSettings { NormalObjects = true, IncludeLights = true };
        RhinoObject[] rhinoObjects        = doc.Objects.GetObjectList(settings).ToArray();
        foreach(RhinoObject ro in rhinoObjects)
          bHaveItems |= ro.ObjectType == ObjectType.Light || FlamingoLightUserData.GetFlamingoUserData(ro) != null;
      }
      toolStripMenuItemSelListLights.Enabled = bHaveItems;
    }

    /// <summary>
    /// Opens the light edit dialog modally for the ids of the selected rows.
    /// </summary>
    void contextMenuItemProperties_Click(object sender, EventArgs e)
    {
      if (LightList.SelectedItems.Count <= 0)
        return;

      var lightGuids = new List<Guid>(LightList.SelectedItems.Count);
      foreach (ListViewItem lvi in LightList.SelectedItems)
      {
        LightListItemData data = LightListItemDataFromListViewItem(lvi);
        if (data != null)
          lightGuids.Add(data.Id);
      }
      if (lightGuids.Count <= 0)
        return;

      FlamingoNXtLightEditForm dlg = new FlamingoNXtLightEditForm(ActiveRhinoDoc, lightGuids);
      dlg.ShowDialog(this);
    }

    /// <summary>
    /// After confirmation, with No as the default button, selected Rhino lights are deleted and
    /// tagged objects lose their light user data. The undo record opens on the first row that
    /// resolves, so nothing is recorded or redrawn if none does.
    /// </summary>
    void deletLightToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (LightList.SelectedItems.Count <= 0 || Command.InCommand())
        return;
      var doc = ActiveRhinoDoc;
      if (doc == null)
        return;

      if (DialogResult.Yes != Flamingo.UI.MessageBox.Show(this, Localization.LocalizeString("Are you sure you want to delete the selected lights?", this, 77), Localization.LocalizeString("Delete Lights", this, 78), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
        return;

      // A fresh user data instance is used only to call RemoveFrom on each object.
      FlamingoLightUserData singleton = new FlamingoLightUserData();

      uint undoRecord = 0;
      foreach (ListViewItem lvi in LightList.SelectedItems)
      {
        LightListItemData data = LightListItemDataFromListViewItem(lvi);
        if (data == null)
          continue;

        RhinoObject rObject = doc.Objects.Find( data.Id );
        if (rObject == null)
        {
          int index = doc.Lights.Find( data.Id, true );
          if (index < 0)
            continue;
          rObject = doc.Lights[ index ];
        }
        if (undoRecord < 1)
          undoRecord = doc.BeginUndoRecord(Localization.LocalizeString("Flamingo nXt delete lights", 79));

        // Each object is deselected before it is deleted or untagged.
        rObject.Select( false );
        if (ObjectType.Light == rObject.ObjectType)
          doc.Objects.Delete( rObject, false );
        else
          singleton.RemoveFrom( rObject );
      }

      if (undoRecord <= 0)
        return;

      doc.EndUndoRecord(undoRecord);
      doc.Views.Redraw();
    }

    /// <summary>
    /// After confirmation, removes light user data from selected non-light objects; Rhino lights
    /// are left alone. The undo record and redraw happen only once a removal has succeeded.
    /// </summary>
    void removeLightTagToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (LightList.SelectedItems.Count <= 0 || Command.InCommand())
        return;

      RhinoDoc doc = ActiveRhinoDoc;
      if (doc == null)
        return;

      if (DialogResult.Yes != Flamingo.UI.MessageBox.Show(this, Localization.LocalizeString("Are you sure you want to un-tag selected lights?", this, 80), Localization.LocalizeString("Un-tag Lights", this, 81), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
        return;

      var singleton = new FlamingoLightUserData();
      uint undoRecord = 0;
      foreach (ListViewItem lvi in LightList.SelectedItems)
      {
        LightListItemData data = LightListItemDataFromListViewItem(lvi);
        if (data == null)
          continue;

        RhinoObject rObject = doc.Objects.Find( data.Id );
        if (rObject == null)
        {
          int index = doc.Lights.Find( data.Id, true );
          if (index < 0)
            continue;
          rObject = doc.Lights[ index ];
        }
        if(rObject != null && ObjectType.Light != rObject.ObjectType && singleton.RemoveFrom( rObject ) && undoRecord < 1)
          undoRecord = doc.BeginUndoRecord(Localization.LocalizeString("Removing Flamingo Light tags", this, 82));
      }

      if (undoRecord < 1)
        return;

      doc.EndUndoRecord(undoRecord);
      doc.Views.Redraw();
    }

    #endregion Grid List Stuff - END

    #endregion LightList events

    /// <summary>
    /// Exports the document's lighting scheme to a file chosen by the user; errors are printed.
    /// </summary>
    void toolStripButtonSaveLighting_Click(object sender, EventArgs e)
    {
      try
      {
        FlamingoDoc doc = ActiveDoc;
        if (doc == null)
          return;

        string sFileName;
        if (Flamingo.UI.FileDialog.GetLightingSchemesFileName(this, false, true, null, out sFileName) == Result.Success)
          doc.ExportLightingScheme(sFileName);
      }
      catch (Exception exception)
      {
        Util.PrintExceptionMessage(exception);
      }
    }

    /// <summary>
    /// Imports a lighting scheme; on success both lighting and materials are flagged modified, and
    /// the panel refreshes through OnLightingSchemeImported.
    /// </summary>
    void toolStripButtonOpenLighting_Click(object sender, EventArgs e)
    {
      try
      {
        FlamingoDoc doc = ActiveDoc;
        if (doc == null)
          return;

        string sFileName;
        if (Flamingo.UI.FileDialog.GetLightingSchemesFileName(this, true, true, null, out sFileName) != Result.Success || !doc.ImportLightingScheme(sFileName))
          return;

        doc.SceneModified.LightingModified = true;
        doc.SceneModified.MaterialsModified = true;
      }
      catch (Exception exception)
      {
        HostUtils.ExceptionReport(exception);
      }
    }

    /// <summary>
    /// Refreshes only when visible and only for this panel's document; a hidden panel does not mark
    /// itself dirty here.
    /// </summary>
    void OnLightingSchemeImported(object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (!Visible)
        return;
      if (e.Doc == null || e.Doc.Id != m_runtime_doc_id)
        return;
      InitPresetButtons(e.Doc);
      ResetControls(e.Doc);
    }

    /// <summary>
    /// Sun channel from the combo, clamped to 0 to 7; an unchanged channel is not written.
    /// </summary>
    void comboBoxChannel_SelectedIndexChanged(object sender, EventArgs e)
    {
      FlamingoDoc doc = OkayToDoSunValueChanged();
      if (doc == null || doc.Sun == null)
        return;

      int nChannel = Math.Max(0, Math.Min(7, comboBoxChannel.SelectedIndex));
      if (doc.Sun.Channel == nChannel)
        return;

      doc.Sun.Channel = nChannel;
      doc.Sun.Initialize();
      doc.SceneModified.LightingModified = true;
    }

    /// <summary>
    /// Selects the city nearest the fields' place, moves the map there and then takes m_time_zone
    /// from the map, so the time zone follows the place.
    /// </summary>
    void SynchMapControls()
    {
      cityComboBox.SelectedCity = CRhRdkCity.FindNearest((double)m_latitude, (double)m_longitude);
      mapCtrl.SetLocation((double)m_latitude, (double)m_longitude, true);
      m_time_zone = (float) mapCtrl.TimeZone;
      SetTimeZoneText();
    }

    #endregion Lighting Tab

    /// <summary>
    /// Distribution choices for the Output editor; null until InitializeLightTab fills it.
    /// </summary>
    CDistributionComboBoxItem[]   m_distribution_items = null;

    #region Designer

    /// <summary>
    /// Hosts the render-options content; it stays null when OnLoad removes the render-options tab.
    /// </summary>
    Flamingo.FlamingoRenderPropertiesPanelHost m_options_host;
    System.ComponentModel.IContainer components;
    System.Windows.Forms.TabControl tabControl1;
    System.Windows.Forms.TabPage tabPageSky;
    System.Windows.Forms.TabPage tabPageSunSettings;
    System.Windows.Forms.DateTimePicker Date;
    RMAUINumericUpDown Longitude;
    RMAUINumericUpDown Latitude;
    System.Windows.Forms.CheckBox DaylightTime;
    System.Windows.Forms.DateTimePicker Time;
    RMAUINumericUpDown Intensity;
    System.Windows.Forms.TabPage tabPageLights;
    RMAUIGridListView LightList;
    System.Windows.Forms.TabPage tabPageAdvanced;
    AzDisplayButton buttonAzimuth;
    System.Windows.Forms.Label labelTime;
    System.Windows.Forms.Label labelTimeZone;
    System.Windows.Forms.Label labelLongitude;
    System.Windows.Forms.Label labelLatitude;
    System.Windows.Forms.Label label6;
    AltitudeDisplayButton buttonAltitude;
    System.Windows.Forms.Label labelAzimuth;
    RMAUINumericUpDown Azimuth;
    System.Windows.Forms.Label labelAltitude;
    RMAUINumericUpDown Altitude;
    System.Windows.Forms.Button buttonPoint;
    System.Windows.Forms.Button buttonSpot;
    System.Windows.Forms.Button buttonTag;
    System.Windows.Forms.Button buttonLinear;
    System.Windows.Forms.Button buttonRectangular;
    System.Windows.Forms.ToolTip toolTip1;
    System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    System.Windows.Forms.ToolStripMenuItem contextMenuItemProperties;
    System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    System.Windows.Forms.ToolStripMenuItem deletLightToolStripMenuItem;
    System.Windows.Forms.ToolStripMenuItem removeLightTagToolStripMenuItem;
    System.Windows.Forms.ToolStrip toolStrip1;
    System.Windows.Forms.ToolStripButton toolStripButtonOpenLighting;
    System.Windows.Forms.ToolStripButton toolStripButtonSaveLighting;
    System.Windows.Forms.ToolStripMenuItem contextMenuItemOn;
    System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    System.Windows.Forms.ComboBox comboBoxChannel;
    System.Windows.Forms.Label labelChannel;
    System.Windows.Forms.ComboBox comboBox1;
    System.Windows.Forms.Label label1;
    System.Windows.Forms.Label label3;
    RMAUINumericUpDown numericUpDown1;
    System.Windows.Forms.Label label4;
    RMAUINumericUpDown numericUpDown2;
    System.Windows.Forms.Label label5;
    System.Windows.Forms.Label label8;
    System.Windows.Forms.Label label9;
    System.Windows.Forms.Label label10;
    System.Windows.Forms.Label label11;
    System.Windows.Forms.Label label12;
    System.Windows.Forms.Label label13;
    System.Windows.Forms.DateTimePicker dateTimePicker1;
    RMAUINumericUpDown numericUpDown3;
    RMAUINumericUpDown numericUpDown4;
    System.Windows.Forms.TrackBar trackBar1;
    RMAUINumericUpDown numericUpDown5;
    System.Windows.Forms.CheckBox checkBox1;
    System.Windows.Forms.DateTimePicker dateTimePicker2;
    RMAUINumericUpDown numericUpDown6;
    RMAUINumericUpDown numericUpDown7;
    RMAUINumericUpDown numericUpDown8;
    System.Windows.Forms.CheckBox checkBox2;
    RMAUISeparatorLabel rmauiSeparatorLabel2;
    RMAUISeparatorLabel rmauiSeparatorLabel3;
    AltitudeDisplayButton altitudeDisplayButton1;
    AzDisplayButton azDisplayButton1;
    RhRdkCityComboBox cityComboBox;
    CRhRdkMapCtrl mapCtrl;
    System.Windows.Forms.Label labelNASA_URL;
    System.Windows.Forms.Label labelNASACredits;
    System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelListLights;
    RMAUINumericUpDown numericUpDownSunHighlight;
    System.Windows.Forms.Label labelSunHighlight;
    System.Windows.Forms.ToolStripLabel toolStripLabelPresets;
    System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonPresets;
    System.Windows.Forms.ToolStripMenuItem studioLightingToolStripMenuItem;
    System.Windows.Forms.ToolStripMenuItem exteriorDaylightToolStripMenuItem;
    System.Windows.Forms.ToolStripMenuItem interiorDaylightToolStripMenuItem;
    System.Windows.Forms.ToolStripMenuItem artificialLightingToolStripMenuItem;
    System.Windows.Forms.ToolStripMenuItem customToolStripMenuItem;
    System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    System.Windows.Forms.RadioButton radioButtonAuto;
    System.Windows.Forms.RadioButton radioButtonManual;
    System.Windows.Forms.Label labelDate;
    System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    System.Windows.Forms.Label labelCity;
    System.Windows.Forms.Label labelTimeZoneValue;
    System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    AzDisplayButton buttonNorth;
    System.Windows.Forms.Label labelNorth;
    RMAUINumericUpDown North;
    System.Windows.Forms.TabPage renderOptionsTabPage;
    System.Windows.Forms.Timer m_visible_timer;

    /// <summary>
    /// Creates and lays out the child controls and wires the control events the handlers above rely
    /// on; both radio buttons share Manual_CheckedChanged, and InitializeOutsideDesigner replaces
    /// the preset menu items' Tag values with enum values.
    /// </summary>
    void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtDockBarUserControlLighting));
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPageSky = new System.Windows.Forms.TabPage();
      this.tabPageSunSettings = new System.Windows.Forms.TabPage();
      this.buttonNorth = new MIROZO.WinForms.AzDisplayButton();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.labelNASA_URL = new System.Windows.Forms.Label();
      this.labelNASACredits = new System.Windows.Forms.Label();
      this.labelAzimuth = new System.Windows.Forms.Label();
      this.Azimuth = new MIROZO.WinForms.RMAUINumericUpDown();
      this.mapCtrl = new MIROZO.WinForms.RDK.CRhRdkMapCtrl();
      this.labelAltitude = new System.Windows.Forms.Label();
      this.Altitude = new MIROZO.WinForms.RMAUINumericUpDown();
      this.Longitude = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelTimeZone = new System.Windows.Forms.Label();
      this.labelLatitude = new System.Windows.Forms.Label();
      this.Latitude = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelLongitude = new System.Windows.Forms.Label();
      this.radioButtonManual = new System.Windows.Forms.RadioButton();
      this.radioButtonAuto = new System.Windows.Forms.RadioButton();
      this.Time = new System.Windows.Forms.DateTimePicker();
      this.Date = new System.Windows.Forms.DateTimePicker();
      this.labelDate = new System.Windows.Forms.Label();
      this.labelTime = new System.Windows.Forms.Label();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.label6 = new System.Windows.Forms.Label();
      this.Intensity = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelSunHighlight = new System.Windows.Forms.Label();
      this.numericUpDownSunHighlight = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelChannel = new System.Windows.Forms.Label();
      this.comboBoxChannel = new System.Windows.Forms.ComboBox();
      this.cityComboBox = new MIROZO.WinForms.RDK.RhRdkCityComboBox();
      this.labelCity = new System.Windows.Forms.Label();
      this.labelTimeZoneValue = new System.Windows.Forms.Label();
      this.DaylightTime = new System.Windows.Forms.CheckBox();
      this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
      this.buttonAltitude = new MIROZO.WinForms.AltitudeDisplayButton();
      this.buttonAzimuth = new MIROZO.WinForms.AzDisplayButton();
      this.labelNorth = new System.Windows.Forms.Label();
      this.North = new MIROZO.WinForms.RMAUINumericUpDown();
      this.tabPageLights = new System.Windows.Forms.TabPage();
      this.buttonLinear = new System.Windows.Forms.Button();
      this.buttonRectangular = new System.Windows.Forms.Button();
      this.buttonPoint = new System.Windows.Forms.Button();
      this.buttonSpot = new System.Windows.Forms.Button();
      this.buttonTag = new System.Windows.Forms.Button();
      this.LightList = new MIROZO.WinForms.RMAUIGridListView();
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.contextMenuItemOn = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.deletLightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.removeLightTagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.contextMenuItemProperties = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItemSelListLights = new System.Windows.Forms.ToolStripMenuItem();
      this.tabPageAdvanced = new System.Windows.Forms.TabPage();
      this.renderOptionsTabPage = new System.Windows.Forms.TabPage();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.toolStripButtonOpenLighting = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonSaveLighting = new System.Windows.Forms.ToolStripButton();
      this.toolStripLabelPresets = new System.Windows.Forms.ToolStripLabel();
      this.toolStripDropDownButtonPresets = new System.Windows.Forms.ToolStripDropDownButton();
      this.studioLightingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.exteriorDaylightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.interiorDaylightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.artificialLightingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.customToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.comboBox1 = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.label10 = new System.Windows.Forms.Label();
      this.label11 = new System.Windows.Forms.Label();
      this.label12 = new System.Windows.Forms.Label();
      this.label13 = new System.Windows.Forms.Label();
      this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
      this.trackBar1 = new System.Windows.Forms.TrackBar();
      this.checkBox1 = new System.Windows.Forms.CheckBox();
      this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
      this.checkBox2 = new System.Windows.Forms.CheckBox();
      this.numericUpDown1 = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDown2 = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDown3 = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDown4 = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDown5 = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDown6 = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDown7 = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDown8 = new MIROZO.WinForms.RMAUINumericUpDown();
      this.rmauiSeparatorLabel2 = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.rmauiSeparatorLabel3 = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.altitudeDisplayButton1 = new MIROZO.WinForms.AltitudeDisplayButton();
      this.azDisplayButton1 = new MIROZO.WinForms.AzDisplayButton();
      this.m_visible_timer = new System.Windows.Forms.Timer(this.components);
      this.tabControl1.SuspendLayout();
      this.tabPageSunSettings.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.Azimuth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.Altitude)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.Longitude)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.Latitude)).BeginInit();
      this.tableLayoutPanel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.Intensity)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSunHighlight)).BeginInit();
      this.tableLayoutPanel3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.North)).BeginInit();
      this.tabPageLights.SuspendLayout();
      this.contextMenuStrip1.SuspendLayout();
      this.toolStrip1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown6)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown7)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown8)).BeginInit();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      resources.ApplyResources(this.tabControl1, "tabControl1");
      this.tabControl1.Controls.Add(this.tabPageSky);
      this.tabControl1.Controls.Add(this.tabPageSunSettings);
      this.tabControl1.Controls.Add(this.tabPageLights);
      this.tabControl1.Controls.Add(this.tabPageAdvanced);
      this.tabControl1.Controls.Add(this.renderOptionsTabPage);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      // 
      // tabPageSky
      // 
      resources.ApplyResources(this.tabPageSky, "tabPageSky");
      this.tabPageSky.Name = "tabPageSky";
      this.tabPageSky.UseVisualStyleBackColor = true;
      // 
      // tabPageSunSettings
      // 
      resources.ApplyResources(this.tabPageSunSettings, "tabPageSunSettings");
      this.tabPageSunSettings.Controls.Add(this.buttonNorth);
      this.tabPageSunSettings.Controls.Add(this.tableLayoutPanel1);
      this.tabPageSunSettings.Controls.Add(this.labelNorth);
      this.tabPageSunSettings.Controls.Add(this.North);
      this.tabPageSunSettings.Name = "tabPageSunSettings";
      this.tabPageSunSettings.UseVisualStyleBackColor = true;
      // 
      // buttonNorth
      // 
      this.buttonNorth.AzBorder = 6;
      this.buttonNorth.Azimuth = 0F;
      this.buttonNorth.BackColor = System.Drawing.SystemColors.Window;
      this.buttonNorth.DrawArrow = true;
      this.buttonNorth.DrawArrowHead = false;
      this.buttonNorth.DrawGrid = true;
      this.buttonNorth.DrawWhiteHotSpot = true;
      resources.ApplyResources(this.buttonNorth, "buttonNorth");
      this.buttonNorth.Name = "buttonNorth";
      this.buttonNorth.UseVisualStyleBackColor = false;
      this.buttonNorth.UseYAxisAsBase = false;
      this.buttonNorth.ViewEnd = -3.402823E+38F;
      this.buttonNorth.ViewStart = -3.402823E+38F;
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.labelNASA_URL, 1, 11);
      this.tableLayoutPanel1.Controls.Add(this.labelNASACredits, 1, 10);
      this.tableLayoutPanel1.Controls.Add(this.labelAzimuth, 1, 2);
      this.tableLayoutPanel1.Controls.Add(this.Azimuth, 2, 2);
      this.tableLayoutPanel1.Controls.Add(this.mapCtrl, 1, 9);
      this.tableLayoutPanel1.Controls.Add(this.labelAltitude, 3, 2);
      this.tableLayoutPanel1.Controls.Add(this.Altitude, 4, 2);
      this.tableLayoutPanel1.Controls.Add(this.Longitude, 4, 6);
      this.tableLayoutPanel1.Controls.Add(this.labelTimeZone, 3, 7);
      this.tableLayoutPanel1.Controls.Add(this.labelLatitude, 3, 5);
      this.tableLayoutPanel1.Controls.Add(this.Latitude, 4, 5);
      this.tableLayoutPanel1.Controls.Add(this.labelLongitude, 3, 6);
      this.tableLayoutPanel1.Controls.Add(this.radioButtonManual, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.radioButtonAuto, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this.Time, 2, 6);
      this.tableLayoutPanel1.Controls.Add(this.Date, 2, 5);
      this.tableLayoutPanel1.Controls.Add(this.labelDate, 1, 5);
      this.tableLayoutPanel1.Controls.Add(this.labelTime, 1, 6);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 12);
      this.tableLayoutPanel1.Controls.Add(this.cityComboBox, 2, 8);
      this.tableLayoutPanel1.Controls.Add(this.labelCity, 1, 8);
      this.tableLayoutPanel1.Controls.Add(this.labelTimeZoneValue, 4, 7);
      this.tableLayoutPanel1.Controls.Add(this.DaylightTime, 1, 7);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 1);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // labelNASA_URL
      // 
      resources.ApplyResources(this.labelNASA_URL, "labelNASA_URL");
      this.tableLayoutPanel1.SetColumnSpan(this.labelNASA_URL, 4);
      this.labelNASA_URL.Name = "labelNASA_URL";
      // 
      // labelNASACredits
      // 
      resources.ApplyResources(this.labelNASACredits, "labelNASACredits");
      this.tableLayoutPanel1.SetColumnSpan(this.labelNASACredits, 4);
      this.labelNASACredits.Name = "labelNASACredits";
      // 
      // labelAzimuth
      // 
      resources.ApplyResources(this.labelAzimuth, "labelAzimuth");
      this.labelAzimuth.Name = "labelAzimuth";
      // 
      // Azimuth
      // 
      resources.ApplyResources(this.Azimuth, "Azimuth");
      this.Azimuth.DecimalPlaces = 2;
      this.Azimuth.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
      this.Azimuth.Minimum = new decimal(new int[] { 180, 0, 0, -2147483648 });
      this.Azimuth.Name = "Azimuth";
      this.Azimuth.Value = new decimal(new int[] { 180, 0, 0, 0 });
      this.Azimuth.ValueChanged += new System.EventHandler(this.Azimuth_ValueChanged);
      // 
      // mapCtrl
      // 
      resources.ApplyResources(this.mapCtrl, "mapCtrl");
      this.tableLayoutPanel1.SetColumnSpan(this.mapCtrl, 4);
      this.mapCtrl.DayNightDisplay = true;
      this.mapCtrl.Latitude = 47.6064D;
      this.mapCtrl.Longitude = -122.3308D;
      this.mapCtrl.Name = "mapCtrl";
      // 
      // labelAltitude
      // 
      resources.ApplyResources(this.labelAltitude, "labelAltitude");
      this.labelAltitude.Name = "labelAltitude";
      // 
      // Altitude
      // 
      resources.ApplyResources(this.Altitude, "Altitude");
      this.Altitude.DecimalPlaces = 2;
      this.Altitude.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
      this.Altitude.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
      this.Altitude.Name = "Altitude";
      this.Altitude.Value = new decimal(new int[] { 90, 0, 0, 0 });
      this.Altitude.ValueChanged += new System.EventHandler(this.Altitude_ValueChanged);
      // 
      // Longitude
      // 
      resources.ApplyResources(this.Longitude, "Longitude");
      this.Longitude.DecimalPlaces = 2;
      this.Longitude.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
      this.Longitude.Minimum = new decimal(new int[] { 180, 0, 0, -2147483648 });
      this.Longitude.Name = "Longitude";
      this.Longitude.Value = new decimal(new int[] { 180, 0, 0, 0 });
      this.Longitude.ValueChanged += new System.EventHandler(this.Longitude_ValueChanged);
      // 
      // labelTimeZone
      // 
      resources.ApplyResources(this.labelTimeZone, "labelTimeZone");
      this.labelTimeZone.Name = "labelTimeZone";
      // 
      // labelLatitude
      // 
      resources.ApplyResources(this.labelLatitude, "labelLatitude");
      this.labelLatitude.Name = "labelLatitude";
      // 
      // Latitude
      // 
      resources.ApplyResources(this.Latitude, "Latitude");
      this.Latitude.DecimalPlaces = 2;
      this.Latitude.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
      this.Latitude.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
      this.Latitude.Name = "Latitude";
      this.Latitude.Value = new decimal(new int[] { 90, 0, 0, 0 });
      this.Latitude.ValueChanged += new System.EventHandler(this.Latitude_ValueChanged);
      // 
      // labelLongitude
      // 
      resources.ApplyResources(this.labelLongitude, "labelLongitude");
      this.labelLongitude.Name = "labelLongitude";
      // 
      // radioButtonManual
      // 
      resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
      this.tableLayoutPanel1.SetColumnSpan(this.radioButtonManual, 5);
      this.radioButtonManual.Name = "radioButtonManual";
      this.radioButtonManual.TabStop = true;
      this.radioButtonManual.UseVisualStyleBackColor = true;
      this.radioButtonManual.CheckedChanged += new System.EventHandler(this.Manual_CheckedChanged);
      // 
      // radioButtonAuto
      // 
      resources.ApplyResources(this.radioButtonAuto, "radioButtonAuto");
      this.tableLayoutPanel1.SetColumnSpan(this.radioButtonAuto, 5);
      this.radioButtonAuto.Name = "radioButtonAuto";
      this.radioButtonAuto.TabStop = true;
      this.radioButtonAuto.UseVisualStyleBackColor = true;
      this.radioButtonAuto.CheckedChanged += new System.EventHandler(this.Manual_CheckedChanged);
      // 
      // Time
      // 
      resources.ApplyResources(this.Time, "Time");
      this.Time.Format = System.Windows.Forms.DateTimePickerFormat.Time;
      this.Time.Name = "Time";
      this.Time.ShowUpDown = true;
      this.Time.ValueChanged += new System.EventHandler(this.Time_ValueChanged);
      // 
      // Date
      // 
      resources.ApplyResources(this.Date, "Date");
      this.Date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.Date.Name = "Date";
      this.Date.ValueChanged += new System.EventHandler(this.Date_ValueChanged);
      // 
      // labelDate
      // 
      resources.ApplyResources(this.labelDate, "labelDate");
      this.labelDate.Name = "labelDate";
      // 
      // labelTime
      // 
      resources.ApplyResources(this.labelTime, "labelTime");
      this.labelTime.Name = "labelTime";
      // 
      // tableLayoutPanel2
      // 
      resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
      this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 3);
      this.tableLayoutPanel2.Controls.Add(this.label6, 0, 0);
      this.tableLayoutPanel2.Controls.Add(this.Intensity, 1, 0);
      this.tableLayoutPanel2.Controls.Add(this.labelSunHighlight, 0, 1);
      this.tableLayoutPanel2.Controls.Add(this.numericUpDownSunHighlight, 1, 1);
      this.tableLayoutPanel2.Controls.Add(this.labelChannel, 0, 2);
      this.tableLayoutPanel2.Controls.Add(this.comboBoxChannel, 1, 2);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // Intensity
      // 
      resources.ApplyResources(this.Intensity, "Intensity");
      this.Intensity.DecimalPlaces = 3;
      this.Intensity.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
      this.Intensity.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.Intensity.Name = "Intensity";
      this.Intensity.ValueChanged += new System.EventHandler(this.Intensity_ValueChanged);
      // 
      // labelSunHighlight
      // 
      resources.ApplyResources(this.labelSunHighlight, "labelSunHighlight");
      this.labelSunHighlight.Name = "labelSunHighlight";
      // 
      // numericUpDownSunHighlight
      // 
      resources.ApplyResources(this.numericUpDownSunHighlight, "numericUpDownSunHighlight");
      this.numericUpDownSunHighlight.DecimalPlaces = 3;
      this.numericUpDownSunHighlight.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
      this.numericUpDownSunHighlight.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.numericUpDownSunHighlight.Name = "numericUpDownSunHighlight";
      this.numericUpDownSunHighlight.ValueChanged += new System.EventHandler(this.numericUpDownSunHighlight_ValueChanged);
      // 
      // labelChannel
      // 
      resources.ApplyResources(this.labelChannel, "labelChannel");
      this.labelChannel.Name = "labelChannel";
      // 
      // comboBoxChannel
      // 
      resources.ApplyResources(this.comboBoxChannel, "comboBoxChannel");
      this.comboBoxChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxChannel.FormattingEnabled = true;
      this.comboBoxChannel.Items.AddRange(new object[] {
            resources.GetString("comboBoxChannel.Items"),
            resources.GetString("comboBoxChannel.Items1"),
            resources.GetString("comboBoxChannel.Items2"),
            resources.GetString("comboBoxChannel.Items3"),
            resources.GetString("comboBoxChannel.Items4"),
            resources.GetString("comboBoxChannel.Items5"),
            resources.GetString("comboBoxChannel.Items6"),
            resources.GetString("comboBoxChannel.Items7")});
      this.comboBoxChannel.Name = "comboBoxChannel";
      this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
      // 
      // cityComboBox
      // 
      resources.ApplyResources(this.cityComboBox, "cityComboBox");
      this.tableLayoutPanel1.SetColumnSpan(this.cityComboBox, 3);
      this.cityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cityComboBox.FormattingEnabled = true;
      this.cityComboBox.LinkedMapControl = this.mapCtrl;
      this.cityComboBox.Name = "cityComboBox";
      this.cityComboBox.SelectedCity = null;
      this.cityComboBox.Sorted = true;
      // 
      // labelCity
      // 
      resources.ApplyResources(this.labelCity, "labelCity");
      this.labelCity.Name = "labelCity";
      // 
      // labelTimeZoneValue
      // 
      resources.ApplyResources(this.labelTimeZoneValue, "labelTimeZoneValue");
      this.labelTimeZoneValue.Name = "labelTimeZoneValue";
      // 
      // DaylightTime
      // 
      resources.ApplyResources(this.DaylightTime, "DaylightTime");
      this.tableLayoutPanel1.SetColumnSpan(this.DaylightTime, 2);
      this.DaylightTime.Name = "DaylightTime";
      this.DaylightTime.UseVisualStyleBackColor = true;
      this.DaylightTime.CheckedChanged += new System.EventHandler(this.DaylightTime_CheckedChanged);
      // 
      // tableLayoutPanel3
      // 
      resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
      this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel3, 4);
      this.tableLayoutPanel3.Controls.Add(this.buttonAltitude, 1, 0);
      this.tableLayoutPanel3.Controls.Add(this.buttonAzimuth, 0, 0);
      this.tableLayoutPanel3.Name = "tableLayoutPanel3";
      // 
      // buttonAltitude
      // 
      this.buttonAltitude.AlBorder = 6;
      this.buttonAltitude.Altitude = 0F;
      resources.ApplyResources(this.buttonAltitude, "buttonAltitude");
      this.buttonAltitude.BackColor = System.Drawing.SystemColors.Window;
      this.buttonAltitude.DrawWhiteHotSpot = true;
      this.buttonAltitude.Name = "buttonAltitude";
      this.buttonAltitude.UseVisualStyleBackColor = false;
      // 
      // buttonAzimuth
      // 
      resources.ApplyResources(this.buttonAzimuth, "buttonAzimuth");
      this.buttonAzimuth.AzBorder = 6;
      this.buttonAzimuth.Azimuth = 0F;
      this.buttonAzimuth.BackColor = System.Drawing.SystemColors.Window;
      this.buttonAzimuth.DrawArrow = true;
      this.buttonAzimuth.DrawArrowHead = true;
      this.buttonAzimuth.DrawGrid = true;
      this.buttonAzimuth.DrawWhiteHotSpot = true;
      this.buttonAzimuth.Name = "buttonAzimuth";
      this.buttonAzimuth.UseVisualStyleBackColor = false;
      this.buttonAzimuth.UseYAxisAsBase = false;
      this.buttonAzimuth.ViewEnd = -3.402823E+38F;
      this.buttonAzimuth.ViewStart = -3.402823E+38F;
      // 
      // labelNorth
      // 
      resources.ApplyResources(this.labelNorth, "labelNorth");
      this.labelNorth.Name = "labelNorth";
      // 
      // North
      // 
      this.North.DecimalPlaces = 2;
      resources.ApplyResources(this.North, "North");
      this.North.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
      this.North.Minimum = new decimal(new int[] { 180, 0, 0, -2147483648 });
      this.North.Name = "North";
      this.North.Value = new decimal(new int[] { 180, 0, 0, 0 });
      this.North.ValueChanged += new System.EventHandler(this.North_ValueChanged);
      // 
      // tabPageLights
      // 
      resources.ApplyResources(this.tabPageLights, "tabPageLights");
      this.tabPageLights.Controls.Add(this.buttonLinear);
      this.tabPageLights.Controls.Add(this.buttonRectangular);
      this.tabPageLights.Controls.Add(this.buttonPoint);
      this.tabPageLights.Controls.Add(this.buttonSpot);
      this.tabPageLights.Controls.Add(this.buttonTag);
      this.tabPageLights.Controls.Add(this.LightList);
      this.tabPageLights.Name = "tabPageLights";
      this.tabPageLights.UseVisualStyleBackColor = true;
      // 
      // buttonLinear
      // 
      resources.ApplyResources(this.buttonLinear, "buttonLinear");
      this.buttonLinear.Name = "buttonLinear";
      this.buttonLinear.UseVisualStyleBackColor = true;
      this.buttonLinear.Click += new System.EventHandler(this.buttonLinear_Click);
      // 
      // buttonRectangular
      // 
      resources.ApplyResources(this.buttonRectangular, "buttonRectangular");
      this.buttonRectangular.Name = "buttonRectangular";
      this.buttonRectangular.UseVisualStyleBackColor = true;
      this.buttonRectangular.Click += new System.EventHandler(this.buttonRectangular_Click);
      // 
      // buttonPoint
      // 
      resources.ApplyResources(this.buttonPoint, "buttonPoint");
      this.buttonPoint.Name = "buttonPoint";
      this.buttonPoint.UseVisualStyleBackColor = true;
      this.buttonPoint.Click += new System.EventHandler(this.buttonPoint_Click);
      // 
      // buttonSpot
      // 
      resources.ApplyResources(this.buttonSpot, "buttonSpot");
      this.buttonSpot.Name = "buttonSpot";
      this.buttonSpot.UseVisualStyleBackColor = true;
      this.buttonSpot.Click += new System.EventHandler(this.buttonSpot_Click);
      // 
      // buttonTag
      // 
      resources.ApplyResources(this.buttonTag, "buttonTag");
      this.buttonTag.Name = "buttonTag";
      this.buttonTag.UseVisualStyleBackColor = true;
      this.buttonTag.Click += new System.EventHandler(this.buttonTag_Click);
      // 
      // LightList
      // 
      this.LightList.AllowColumnReorder = true;
      resources.ApplyResources(this.LightList, "LightList");
      this.LightList.ContextMenuStrip = this.contextMenuStrip1;
      this.LightList.FullRowSelect = true;
      this.LightList.GridLines = true;
      this.LightList.GridList_DoubleClickToEdit = false;
      this.LightList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.LightList.HideSelection = false;
      this.LightList.Name = "LightList";
      this.LightList.ShowItemToolTips = true;
      this.LightList.UseCompatibleStateImageBehavior = false;
      this.LightList.View = System.Windows.Forms.View.Details;
      this.LightList.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.LightList_ColumnWidthChanging);
      this.LightList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.LightList_ItemSelectionChanged);
      this.LightList.SelectedIndexChanged += new System.EventHandler(this.LightList_SelectedIndexChanged);
      // 
      // contextMenuStrip1
      // 
      this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemOn,
            this.toolStripSeparator2,
            this.deletLightToolStripMenuItem,
            this.removeLightTagToolStripMenuItem,
            this.toolStripSeparator1,
            this.contextMenuItemProperties,
            this.toolStripMenuItemSelListLights});
      this.contextMenuStrip1.Name = "contextMenuStrip1";
      resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
      this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
      // 
      // contextMenuItemOn
      // 
      this.contextMenuItemOn.Name = "contextMenuItemOn";
      resources.ApplyResources(this.contextMenuItemOn, "contextMenuItemOn");
      this.contextMenuItemOn.Click += new System.EventHandler(this.contextMenuItemOn_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // deletLightToolStripMenuItem
      // 
      this.deletLightToolStripMenuItem.Name = "deletLightToolStripMenuItem";
      resources.ApplyResources(this.deletLightToolStripMenuItem, "deletLightToolStripMenuItem");
      this.deletLightToolStripMenuItem.Click += new System.EventHandler(this.deletLightToolStripMenuItem_Click);
      // 
      // removeLightTagToolStripMenuItem
      // 
      this.removeLightTagToolStripMenuItem.Name = "removeLightTagToolStripMenuItem";
      resources.ApplyResources(this.removeLightTagToolStripMenuItem, "removeLightTagToolStripMenuItem");
      this.removeLightTagToolStripMenuItem.Click += new System.EventHandler(this.removeLightTagToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // contextMenuItemProperties
      // 
      this.contextMenuItemProperties.Image = global::Flamingo.Properties.Resources.ObjectProperties24x24;
      this.contextMenuItemProperties.Name = "contextMenuItemProperties";
      resources.ApplyResources(this.contextMenuItemProperties, "contextMenuItemProperties");
      this.contextMenuItemProperties.Click += new System.EventHandler(this.contextMenuItemProperties_Click);
      // 
      // toolStripMenuItemSelListLights
      // 
      this.toolStripMenuItemSelListLights.Name = "toolStripMenuItemSelListLights";
      resources.ApplyResources(this.toolStripMenuItemSelListLights, "toolStripMenuItemSelListLights");
      this.toolStripMenuItemSelListLights.Click += new System.EventHandler(this.toolStripMenuItemSelListLights_Click);
      // 
      // tabPageAdvanced
      // 
      resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
      this.tabPageAdvanced.Name = "tabPageAdvanced";
      this.tabPageAdvanced.UseVisualStyleBackColor = true;
      // 
      // renderOptionsTabPage
      // 
      resources.ApplyResources(this.renderOptionsTabPage, "renderOptionsTabPage");
      this.renderOptionsTabPage.Name = "renderOptionsTabPage";
      this.renderOptionsTabPage.UseVisualStyleBackColor = true;
      // 
      // toolTip1
      // 
      this.toolTip1.IsBalloon = true;
      // 
      // toolStrip1
      // 
      this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
      this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonOpenLighting,
            this.toolStripButtonSaveLighting,
            this.toolStripLabelPresets,
            this.toolStripDropDownButtonPresets});
      resources.ApplyResources(this.toolStrip1, "toolStrip1");
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.LayoutCompleted += new System.EventHandler(this.toolStrip1_LayoutCompleted);
      this.toolStrip1.Layout += new System.Windows.Forms.LayoutEventHandler(this.toolStrip1_Layout);
      // 
      // toolStripButtonOpenLighting
      // 
      this.toolStripButtonOpenLighting.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.toolStripButtonOpenLighting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonOpenLighting.Image = global::Flamingo.Properties.Resources.FileImport24x241;
      resources.ApplyResources(this.toolStripButtonOpenLighting, "toolStripButtonOpenLighting");
      this.toolStripButtonOpenLighting.Name = "toolStripButtonOpenLighting";
      this.toolStripButtonOpenLighting.Click += new System.EventHandler(this.toolStripButtonOpenLighting_Click);
      // 
      // toolStripButtonSaveLighting
      // 
      this.toolStripButtonSaveLighting.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.toolStripButtonSaveLighting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonSaveLighting.Image = global::Flamingo.Properties.Resources.FileSave;
      resources.ApplyResources(this.toolStripButtonSaveLighting, "toolStripButtonSaveLighting");
      this.toolStripButtonSaveLighting.Name = "toolStripButtonSaveLighting";
      this.toolStripButtonSaveLighting.Click += new System.EventHandler(this.toolStripButtonSaveLighting_Click);
      // 
      // toolStripLabelPresets
      // 
      this.toolStripLabelPresets.Name = "toolStripLabelPresets";
      this.toolStripLabelPresets.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      resources.ApplyResources(this.toolStripLabelPresets, "toolStripLabelPresets");
      // 
      // toolStripDropDownButtonPresets
      // 
      resources.ApplyResources(this.toolStripDropDownButtonPresets, "toolStripDropDownButtonPresets");
      this.toolStripDropDownButtonPresets.BackColor = System.Drawing.SystemColors.Window;
      this.toolStripDropDownButtonPresets.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.studioLightingToolStripMenuItem,
            this.exteriorDaylightToolStripMenuItem,
            this.interiorDaylightToolStripMenuItem,
            this.artificialLightingToolStripMenuItem,
            this.customToolStripMenuItem});
      this.toolStripDropDownButtonPresets.Image = global::Flamingo.Properties.Resources.LightingPresetCustom;
      this.toolStripDropDownButtonPresets.Name = "toolStripDropDownButtonPresets";
      this.toolStripDropDownButtonPresets.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.toolStripDropDownButtonPresets.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStripDropDownButtonPresets_Paint);
      // 
      // studioLightingToolStripMenuItem
      // 
      this.studioLightingToolStripMenuItem.Image = global::Flamingo.Properties.Resources.LightingPresetStudio;
      this.studioLightingToolStripMenuItem.Name = "studioLightingToolStripMenuItem";
      resources.ApplyResources(this.studioLightingToolStripMenuItem, "studioLightingToolStripMenuItem");
      this.studioLightingToolStripMenuItem.Tag = "0";
      this.studioLightingToolStripMenuItem.Click += new System.EventHandler(this.OnPresetMenuItem_Click);
      // 
      // exteriorDaylightToolStripMenuItem
      // 
      this.exteriorDaylightToolStripMenuItem.Image = global::Flamingo.Properties.Resources.LightingPresetExterior;
      this.exteriorDaylightToolStripMenuItem.Name = "exteriorDaylightToolStripMenuItem";
      resources.ApplyResources(this.exteriorDaylightToolStripMenuItem, "exteriorDaylightToolStripMenuItem");
      this.exteriorDaylightToolStripMenuItem.Tag = "3";
      this.exteriorDaylightToolStripMenuItem.Click += new System.EventHandler(this.OnPresetMenuItem_Click);
      // 
      // interiorDaylightToolStripMenuItem
      // 
      this.interiorDaylightToolStripMenuItem.Image = global::Flamingo.Properties.Resources.LightingPresetInteriorDaylight;
      this.interiorDaylightToolStripMenuItem.Name = "interiorDaylightToolStripMenuItem";
      resources.ApplyResources(this.interiorDaylightToolStripMenuItem, "interiorDaylightToolStripMenuItem");
      this.interiorDaylightToolStripMenuItem.Tag = "7";
      this.interiorDaylightToolStripMenuItem.Click += new System.EventHandler(this.OnPresetMenuItem_Click);
      // 
      // artificialLightingToolStripMenuItem
      // 
      this.artificialLightingToolStripMenuItem.Image = global::Flamingo.Properties.Resources.LightingPresetInterior;
      this.artificialLightingToolStripMenuItem.Name = "artificialLightingToolStripMenuItem";
      resources.ApplyResources(this.artificialLightingToolStripMenuItem, "artificialLightingToolStripMenuItem");
      this.artificialLightingToolStripMenuItem.Click += new System.EventHandler(this.OnPresetMenuItem_Click);
      // 
      // customToolStripMenuItem
      // 
      this.customToolStripMenuItem.Image = global::Flamingo.Properties.Resources.LightingPresetCustom;
      this.customToolStripMenuItem.Name = "customToolStripMenuItem";
      resources.ApplyResources(this.customToolStripMenuItem, "customToolStripMenuItem");
      this.customToolStripMenuItem.Click += new System.EventHandler(this.OnPresetMenuItem_Click);
      // 
      // comboBox1
      // 
      this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBox1.FormattingEnabled = true;
      this.comboBox1.Items.AddRange(new object[] {
            resources.GetString("comboBox1.Items"),
            resources.GetString("comboBox1.Items1"),
            resources.GetString("comboBox1.Items2"),
            resources.GetString("comboBox1.Items3"),
            resources.GetString("comboBox1.Items4"),
            resources.GetString("comboBox1.Items5"),
            resources.GetString("comboBox1.Items6"),
            resources.GetString("comboBox1.Items7")});
      resources.ApplyResources(this.comboBox1, "comboBox1");
      this.comboBox1.Name = "comboBox1";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      // 
      // label9
      // 
      resources.ApplyResources(this.label9, "label9");
      this.label9.Name = "label9";
      // 
      // label10
      // 
      resources.ApplyResources(this.label10, "label10");
      this.label10.Name = "label10";
      // 
      // label11
      // 
      resources.ApplyResources(this.label11, "label11");
      this.label11.Name = "label11";
      // 
      // label12
      // 
      resources.ApplyResources(this.label12, "label12");
      this.label12.Name = "label12";
      // 
      // label13
      // 
      resources.ApplyResources(this.label13, "label13");
      this.label13.Name = "label13";
      // 
      // dateTimePicker1
      // 
      this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      resources.ApplyResources(this.dateTimePicker1, "dateTimePicker1");
      this.dateTimePicker1.Name = "dateTimePicker1";
      // 
      // trackBar1
      // 
      resources.ApplyResources(this.trackBar1, "trackBar1");
      this.trackBar1.BackColor = System.Drawing.SystemColors.Window;
      this.trackBar1.LargeChange = 60;
      this.trackBar1.Maximum = 1439;
      this.trackBar1.Name = "trackBar1";
      this.trackBar1.TickFrequency = 60;
      this.trackBar1.Value = 720;
      // 
      // checkBox1
      // 
      resources.ApplyResources(this.checkBox1, "checkBox1");
      this.checkBox1.Name = "checkBox1";
      this.checkBox1.UseVisualStyleBackColor = true;
      // 
      // dateTimePicker2
      // 
      this.dateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Time;
      resources.ApplyResources(this.dateTimePicker2, "dateTimePicker2");
      this.dateTimePicker2.Name = "dateTimePicker2";
      this.dateTimePicker2.ShowUpDown = true;
      // 
      // checkBox2
      // 
      resources.ApplyResources(this.checkBox2, "checkBox2");
      this.checkBox2.Name = "checkBox2";
      this.checkBox2.UseVisualStyleBackColor = true;
      // 
      // numericUpDown1
      // 
      this.numericUpDown1.DecimalPlaces = 2;
      resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
      this.numericUpDown1.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
      this.numericUpDown1.Minimum = new decimal(new int[] { 180, 0, 0, -2147483648 });
      this.numericUpDown1.Name = "numericUpDown1";
      this.numericUpDown1.Value = new decimal(new int[] { 180, 0, 0, 0 });
      // 
      // numericUpDown2
      // 
      this.numericUpDown2.DecimalPlaces = 2;
      resources.ApplyResources(this.numericUpDown2, "numericUpDown2");
      this.numericUpDown2.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
      this.numericUpDown2.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
      this.numericUpDown2.Name = "numericUpDown2";
      this.numericUpDown2.Value = new decimal(new int[] { 90, 0, 0, 0 });
      // 
      // numericUpDown3
      // 
      this.numericUpDown3.DecimalPlaces = 2;
      resources.ApplyResources(this.numericUpDown3, "numericUpDown3");
      this.numericUpDown3.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
      this.numericUpDown3.Minimum = new decimal(new int[] { 180, 0, 0, -2147483648 });
      this.numericUpDown3.Name = "numericUpDown3";
      this.numericUpDown3.Value = new decimal(new int[] { 180, 0, 0, 0 });
      // 
      // numericUpDown4
      // 
      this.numericUpDown4.DecimalPlaces = 2;
      resources.ApplyResources(this.numericUpDown4, "numericUpDown4");
      this.numericUpDown4.Maximum = new decimal(new int[] { 12, 0, 0, 0 });
      this.numericUpDown4.Name = "numericUpDown4";
      this.numericUpDown4.Value = new decimal(new int[] { 12, 0, 0, 0 });
      // 
      // numericUpDown5
      // 
      this.numericUpDown5.DecimalPlaces = 2;
      resources.ApplyResources(this.numericUpDown5, "numericUpDown5");
      this.numericUpDown5.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
      this.numericUpDown5.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
      this.numericUpDown5.Name = "numericUpDown5";
      this.numericUpDown5.Value = new decimal(new int[] { 90, 0, 0, 0 });
      // 
      // numericUpDown6
      // 
      this.numericUpDown6.DecimalPlaces = 2;
      this.numericUpDown6.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
      resources.ApplyResources(this.numericUpDown6, "numericUpDown6");
      this.numericUpDown6.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
      this.numericUpDown6.Name = "numericUpDown6";
      // 
      // numericUpDown7
      // 
      this.numericUpDown7.DecimalPlaces = 3;
      this.numericUpDown7.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
      resources.ApplyResources(this.numericUpDown7, "numericUpDown7");
      this.numericUpDown7.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.numericUpDown7.Name = "numericUpDown7";
      // 
      // numericUpDown8
      // 
      this.numericUpDown8.DecimalPlaces = 3;
      this.numericUpDown8.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
      resources.ApplyResources(this.numericUpDown8, "numericUpDown8");
      this.numericUpDown8.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.numericUpDown8.Name = "numericUpDown8";
      // 
      // rmauiSeparatorLabel2
      // 
      resources.ApplyResources(this.rmauiSeparatorLabel2, "rmauiSeparatorLabel2");
      this.rmauiSeparatorLabel2.AutoSizeMinimumWidth = true;
      this.rmauiSeparatorLabel2.ForeColor = System.Drawing.SystemColors.ControlText;
      this.rmauiSeparatorLabel2.Name = "rmauiSeparatorLabel2";
      this.rmauiSeparatorLabel2.RMAUI_UseSpecialColor = false;
      // 
      // rmauiSeparatorLabel3
      // 
      resources.ApplyResources(this.rmauiSeparatorLabel3, "rmauiSeparatorLabel3");
      this.rmauiSeparatorLabel3.AutoSizeMinimumWidth = true;
      this.rmauiSeparatorLabel3.ForeColor = System.Drawing.SystemColors.ControlText;
      this.rmauiSeparatorLabel3.Name = "rmauiSeparatorLabel3";
      this.rmauiSeparatorLabel3.RMAUI_UseSpecialColor = false;
      // 
      // altitudeDisplayButton1
      // 
      this.altitudeDisplayButton1.AlBorder = 6;
      this.altitudeDisplayButton1.Altitude = 0F;
      this.altitudeDisplayButton1.BackColor = System.Drawing.SystemColors.Window;
      this.altitudeDisplayButton1.DrawWhiteHotSpot = true;
      resources.ApplyResources(this.altitudeDisplayButton1, "altitudeDisplayButton1");
      this.altitudeDisplayButton1.Name = "altitudeDisplayButton1";
      this.altitudeDisplayButton1.UseVisualStyleBackColor = false;
      // 
      // azDisplayButton1
      // 
      this.azDisplayButton1.AzBorder = 6;
      this.azDisplayButton1.Azimuth = 0F;
      this.azDisplayButton1.BackColor = System.Drawing.SystemColors.Window;
      this.azDisplayButton1.DrawArrow = true;
      this.azDisplayButton1.DrawArrowHead = true;
      this.azDisplayButton1.DrawGrid = true;
      this.azDisplayButton1.DrawWhiteHotSpot = true;
      resources.ApplyResources(this.azDisplayButton1, "azDisplayButton1");
      this.azDisplayButton1.Name = "azDisplayButton1";
      this.azDisplayButton1.UseVisualStyleBackColor = false;
      this.azDisplayButton1.UseYAxisAsBase = true;
      this.azDisplayButton1.ViewEnd = -3.402823E+38F;
      this.azDisplayButton1.ViewStart = -3.402823E+38F;
      // 
      // m_visible_timer
      // 
      this.m_visible_timer.Tick += new System.EventHandler(this.OnVisibleTimerTick);
      // 
      // FlamingoNXtDockBarUserControlLighting
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.toolStrip1);
      this.Controls.Add(this.tabControl1);
      this.Name = "FlamingoNXtDockBarUserControlLighting";
      this.Load += new System.EventHandler(this.FlamingoNXtDockarUserControlLighting_Load);
      this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.FlamingoNXtDockBarUserControlLightingScroll);
      this.VisibleChanged += new System.EventHandler(this.OnPanelVisibleChanged);
      this.tabControl1.ResumeLayout(false);
      this.tabPageSunSettings.ResumeLayout(false);
      this.tabPageSunSettings.PerformLayout();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.Azimuth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.Altitude)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.Longitude)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.Latitude)).EndInit();
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.Intensity)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSunHighlight)).EndInit();
      this.tableLayoutPanel3.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.North)).EndInit();
      this.tabPageLights.ResumeLayout(false);
      this.contextMenuStrip1.ResumeLayout(false);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown6)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown7)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown8)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion Designer
  }
}
