/*
 * Supplies the text and link for an upgrade license key notice. The constructor fills two
 * change-notifying text properties, using fixed placeholders in design mode and localized strings
 * otherwise, and NavigateToUrl opens the fixed address.
 */
using Rhino.UI;

namespace Flamingo.ViewModel
{
  internal class BetaToCommercialLicenseKey : BaseViewModel
  {
    public BetaToCommercialLicenseKey()
    {
      if (InDesignMode)
      {
        TopText = "(design mode)Flamingo nXt 5.5 has been released.";
        HyperlinkText = "(design mode)Visit our web site to get your free upgrade license key.";
      }
      else
      {
        TopText = Rhino.UI.Localization.LocalizeString("Flamingo nXt 5.5 has been released.", this, 262);
        HyperlinkText = Rhino.UI.Localization.LocalizeString("Visit our web site to get your free upgrade license key.", this, 263);
      }
    }
    public string NavigateUri
    {
      get { return "https://www.vendor.example/store/upgrade/flamingo/nxt"; }
    }

    public void NavigateToUrl()
    {
      // Process.Start hands the address to the system's default handler, which is normally the web
      // browser.
      System.Diagnostics.Process.Start(NavigateUri);
    }

    private string m_top_text;
    public string TopText
    {
      get { return m_top_text; }
      set { SetProperty(() => TopText, value, ref m_top_text); }
    }
    private string m_hyperlink_text;
    public string HyperlinkText
    {
      get { return m_hyperlink_text; }
      set { SetProperty(() => HyperlinkText, value, ref m_hyperlink_text); }
    }


  }
}
