using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.ControlPanel
{
  /// <summary>
  /// The main page of the control panel (FlamingoMainPanelHost): the render options.
  /// </summary>
  public partial class MainPage : UserControl
  {
    public MainPage()
    {
      InitializeComponent();
    }
  }
}
