using Flamingo.ViewModels.ObjectProperties;
using Flamingo.Windows.UserControls.ObjectProperties;
using Rhino.UI;
using RhinoWindows.Controls;

namespace Flamingo.UI
{
  /// <summary>
  /// Object properties page with the Flamingo properties of the selected lights, over the view
  /// model Lights, which decides where the page shows and writes each change to the selected
  /// objects through ModifyPage.
  /// </summary>
  class FlamingoObjectPropertiesLightPage : ObjectPropertiesPage
  {
    readonly Lights m_view_model = new Lights();
    WpfElementHost m_page_host;

    public FlamingoObjectPropertiesLightPage()
    {
      m_view_model.ObjectPropertiesPage = this;
    }

    public override string EnglishPageTitle
    {
      get { return "Flamingo Light"; }
    }

    public override object PageControl
    {
      get { return m_page_host ?? (m_page_host = new WpfElementHost(new LightsUserControl(), m_view_model)); }
    }

    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
    {
      return m_view_model.ShouldDisplay(e);
    }

    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      m_view_model.InitializeControls(e);
    }
  }
}
