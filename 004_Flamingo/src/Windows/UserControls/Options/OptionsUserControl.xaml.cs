using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.Options
{
  /// <summary>
  /// The plug-in options page (UI.FlamingoOptionsPage), over the view model ViewModels.Options.Options.
  /// </summary>
  public partial class OptionsUserControl : UserControl
  {
    public OptionsUserControl()
    {
      InitializeComponent();
    }
  }
}
