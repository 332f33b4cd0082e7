using System;
using System.Windows.Forms;

using TallaVel;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The Lighting page of the control panel: the sky page shows the panel for the document's sky
  /// (analytical: automatic sky, HDR: HDR image, colour: gradient colours) and the advanced page
  /// the lighting's advanced settings. The panels report their changes through
  /// LightingPageModified and switch pages through SetActiveLightTab.
  /// </summary>
  public class FlamingoNXtDockBarUserControlLighting : UserControl
  {
    public enum kLightTab
    {
      kSunTab = 0,
      kSkyTab = 1,
      kLightsTab = 2,
      kAdvancedTab = 3
    }

    private readonly TabControl m_TabControl = new TabControl();
    private readonly TabPage m_SkyPage = new TabPage();
    private readonly TabPage m_AdvancedPage = new TabPage();
    private readonly FlamingoNXtUserControlLightingAutomatic m_AutomaticPanel;
    private readonly FlamingoNXtUserControlLightingHdr m_HdrPanel;
    private readonly FlamingoNXtUserControlLightingColors m_ColorPanel;
    private readonly FlamingoNXtUserControlLightingAdvanced m_AdvancedPanel = new FlamingoNXtUserControlLightingAdvanced();
    private bool m_bInReset;

    public FlamingoNXtDockBarUserControlLighting()
    {
      m_SkyPage.Text = Localization.LocalizeString("Sky", 0);
      m_AdvancedPage.Text = Localization.LocalizeString("Advanced", 0);
      m_AutomaticPanel = new FlamingoNXtUserControlLightingAutomatic(this);
      m_HdrPanel = new FlamingoNXtUserControlLightingHdr(this);
      m_ColorPanel = new FlamingoNXtUserControlLightingColors(this);
      foreach (Control panel in new Control[] { m_AutomaticPanel, m_HdrPanel, m_ColorPanel })
      {
        panel.Dock = DockStyle.Fill;
        panel.Visible = false;
        m_SkyPage.Controls.Add(panel);
      }
      m_AdvancedPanel.m_LightingUserControl = this;
      m_AdvancedPanel.Dock = DockStyle.Fill;
      m_AdvancedPage.Controls.Add(m_AdvancedPanel);
      m_TabControl.Dock = DockStyle.Fill;
      m_TabControl.TabPages.Add(m_SkyPage);
      m_TabControl.TabPages.Add(m_AdvancedPage);
      Controls.Add(m_TabControl);
      EventWatchers.Document.NewDocument += (sender, e) => ResetControls(sender as CFlamingoNXtArDoc);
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
      TabPage page = null;
      if (tab == kLightTab.kSkyTab)
        page = m_SkyPage;
      else if (tab == kLightTab.kAdvancedTab)
        page = m_AdvancedPage;
      if (page == null)
        return false;
      m_TabControl.SelectedTab = page;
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
        m_AutomaticPanel.ResetControls(doc);
        m_HdrPanel.ResetControls(ref doc);
        m_ColorPanel.ResetControls(ref doc);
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
  }
}
