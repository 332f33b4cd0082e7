using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.ObjectProperties
{
  /// <summary>
  /// The light properties page (UI.FlamingoObjectPropertiesLightPage), over the view model ViewModels.ObjectProperties.Lights.
  /// </summary>
  public partial class LightsUserControl : UserControl
  {
    public LightsUserControl()
    {
      InitializeComponent();
    }
  }
}
