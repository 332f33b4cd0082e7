using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.ControlPanel
{
  /// <summary>
  /// The render options of the control panel (FlamingoRenderPropertiesPanelHost), over the view model ViewModels.ControlPanel.RenderOptions.
  /// </summary>
  public partial class RenderOptions : UserControl
  {
    public RenderOptions()
    {
      InitializeComponent();
      DataContext = new ViewModels.ControlPanel.RenderOptions();
    }
  }
}
