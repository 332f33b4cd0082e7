using Flamingo.ViewModels.ObjectProperties;
using Flamingo.Windows.UserControls.ObjectProperties;
using Rhino.UI;
using RhinoWindows.Controls;

namespace Flamingo.UI
{
  /// <summary>
  /// Object properties page with the object's Flamingo render flags (alpha, caustics, thin,
  /// daylight), over the view model ViewModel, which decides where the page shows and writes each
  /// change to the selected objects through ModifyPage.
  /// </summary>
  class FlamingoObjectPropertiesPage : ObjectPropertiesPage
  {
    readonly ViewModels.ObjectProperties.ViewModel m_view_model = new ViewModels.ObjectProperties.ViewModel();
    WpfElementHost m_page_host;

    public FlamingoObjectPropertiesPage()
    {
      m_view_model.ObjectPropertiesPage = this;
    }

    public override string EnglishPageTitle
    {
      get { return "Flamingo"; }
    }

    public override object PageControl
    {
      get { return m_page_host ?? (m_page_host = new WpfElementHost(new ObjectPropertiesUserControl(), m_view_model)); }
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
