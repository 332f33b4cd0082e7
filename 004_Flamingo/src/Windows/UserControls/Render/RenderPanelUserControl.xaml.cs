using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.Render
{
  /// <summary>
  /// The plug-in's tab of the render window (FlamingoRenderPanelHost), over its own view model
  /// ViewModels.Render.ViewModel, which the render pipeline attaches to its render session.
  /// </summary>
  public partial class RenderPanelUserControl : UserControl
  {
    public RenderPanelUserControl()
    {
      InitializeComponent();
      DataContext = new ViewModels.Render.ViewModel();
    }
  }
}
