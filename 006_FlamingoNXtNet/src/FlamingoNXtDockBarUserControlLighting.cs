using System;
using System.Windows.Forms;

using TallaVel;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The Lighting page of the control panel: the sun page shows the document's sun (date, time,
  /// place, angles), the sky page the panel for the document's sky (analytical: automatic sky, HDR:
  /// HDR image, colour: gradient colours), the lights page the document's lights and the advanced
  /// page the lighting's advanced settings. The panels report their changes through
  /// LightingPageModified and switch pages through SetActiveLightTab.
  /// </summary>
  public class FlamingoNXtDockBarUserControlLighting : UserControl
  {
    /// <summary>The pages, numbered as they stand in the tab control.</summary>
    public enum kLightTab
    {
      kSunTab = 0,
      kSkyTab = 1,
      kLightsTab = 2,
      kAdvancedTab = 3
    }

    private readonly FlamingoNXtUserControlLightingSun m_SunPanel = new FlamingoNXtUserControlLightingSun();
    private readonly FlamingoNXtUserControlLightingAutomatic m_AutomaticPanel;
    private readonly FlamingoNXtUserControlLightingHdr m_HdrPanel;
    private readonly FlamingoNXtUserControlLightingColors m_ColorPanel;
    private readonly FlamingoNXtUserControlLightingLights m_LightsPanel = new FlamingoNXtUserControlLightingLights();
    private readonly FlamingoNXtUserControlLightingAdvanced m_AdvancedPanel = new FlamingoNXtUserControlLightingAdvanced();
    private bool m_bInReset;

    public FlamingoNXtDockBarUserControlLighting()
    {
      InitializeComponent();
      tabPageSunSettings.Controls.Add(m_SunPanel);
      m_AutomaticPanel = new FlamingoNXtUserControlLightingAutomatic(this);
      m_HdrPanel = new FlamingoNXtUserControlLightingHdr(this);
      m_ColorPanel = new FlamingoNXtUserControlLightingColors(this);
      foreach (Control panel in new Control[] { m_AutomaticPanel, m_HdrPanel, m_ColorPanel })
      {
        panel.Dock = DockStyle.Fill;
        panel.Visible = false;
        tabPageSky.Controls.Add(panel);
      }
      m_LightsPanel.Dock = DockStyle.Fill;
      tabPageLights.Controls.Add(m_LightsPanel);
      m_AdvancedPanel.m_LightingUserControl = this;
      m_AdvancedPanel.Dock = DockStyle.Fill;
      tabPageAdvanced.Controls.Add(m_AdvancedPanel);
      EventWatchers.Document.NewDocument += (sender, e) => ResetControls(sender as CFlamingoNXtArDoc);
      // An opened document is new before its file is read: the page is set again once it is read.
      Util.FlamingoDocumentReadCompleted += (doc, bOpening, rdoc, options) => ResetControls(doc);
      // The start document is made while the panels are (the colours panel asks for it), before
      // NewDocument is listened to, so the page is set to the active document here.
      ResetControls(Util.ActiveDoc());
    }

    /// <summary>The background channel the lighting panels edit: the one that lights the scene.</summary>
    public int Which
    {
      get { return (int)MArDoc.kWhich.kBgLighting; }
    }

    /// <summary>A panel changed the document's lighting: the lights are reloaded and the panels shown anew.</summary>
    public void LightingPageModified(ref CFlamingoNXtArDoc doc, kLightTab tab)
    {
      if (doc != null)
        doc.ModifiedFlags.SetLightFlags(true);
      ResetControls(doc);
    }

    /// <summary>Shows a page; false when the panel has no such page.</summary>
    public bool SetActiveLightTab(kLightTab tab)
    {
      TabPage[] pages = { tabPageSunSettings, tabPageSky, tabPageLights, tabPageAdvanced };
      if (tab < kLightTab.kSunTab || (int)tab >= pages.Length)
        return false;
      tabControl1.SelectedTab = pages[(int)tab];
      return true;
    }

    /// <summary>Shows the sky panel of the document's sky type and sets every panel to the document.</summary>
    public void ResetControls(CFlamingoNXtArDoc doc)
    {
      if (m_bInReset || doc == null)
        return;
      m_bInReset = true;
      try
      {
        m_AutomaticPanel.Visible = doc.SkyType == (int)MArDoc.kSkyType.kAnalyticalSky;
        m_HdrPanel.Visible = doc.SkyType == (int)MArDoc.kSkyType.kHdrSky;
        m_ColorPanel.Visible = doc.SkyType == (int)MArDoc.kSkyType.kColorSky;
        m_SunPanel.ResetControls(ref doc);
        m_AutomaticPanel.ResetControls(doc);
        m_HdrPanel.ResetControls(ref doc);
        m_ColorPanel.ResetControls(ref doc);
        m_LightsPanel.ResetControls(ref doc);
        m_AdvancedPanel.ResetControls(ref doc);
      }
      finally
      {
        m_bInReset = false;
      }
    }

    /// <summary>
    /// A one-based day of the year as a month and a day of that month, in a year of 365 days.
    /// </summary>
    internal static void DayOfYear_To_MMDD(int iDayOfYear, out int iMonth, out int iDay)
    {
      int[] months = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
      iDayOfYear--;
      int total = 0;
      int mon = 0;
      for (; mon < 12; mon++)
      {
        if (iDayOfYear < total + months[mon])
          break;
        total += months[mon];
      }
      iMonth = Math.Max(1, Math.Min(12, mon + 1));
      iDay = Math.Max(1, Math.Min(31, iDayOfYear - total + 1));
    }

    #region Designer

    private TabControl tabControl1;
    private TabPage tabPageSunSettings;
    private TabPage tabPageSky;
    private TabPage tabPageLights;
    private TabPage tabPageAdvanced;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtDockBarUserControlLighting));
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPageSunSettings = new System.Windows.Forms.TabPage();
      this.tabPageSky = new System.Windows.Forms.TabPage();
      this.tabPageLights = new System.Windows.Forms.TabPage();
      this.tabPageAdvanced = new System.Windows.Forms.TabPage();
      this.tabControl1.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabPageSunSettings);
      this.tabControl1.Controls.Add(this.tabPageSky);
      this.tabControl1.Controls.Add(this.tabPageLights);
      this.tabControl1.Controls.Add(this.tabPageAdvanced);
      resources.ApplyResources(this.tabControl1, "tabControl1");
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      // 
      // tabPageSunSettings
      // 
      resources.ApplyResources(this.tabPageSunSettings, "tabPageSunSettings");
      this.tabPageSunSettings.Name = "tabPageSunSettings";
      // 
      // tabPageSky
      // 
      resources.ApplyResources(this.tabPageSky, "tabPageSky");
      this.tabPageSky.Name = "tabPageSky";
      // 
      // tabPageLights
      // 
      resources.ApplyResources(this.tabPageLights, "tabPageLights");
      this.tabPageLights.Name = "tabPageLights";
      // 
      // tabPageAdvanced
      // 
      resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
      this.tabPageAdvanced.Name = "tabPageAdvanced";
      // 
      // FlamingoNXtDockBarUserControlLighting
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.tabControl1);
      this.Name = "FlamingoNXtDockBarUserControlLighting";
      this.tabControl1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion Designer
  }
}
