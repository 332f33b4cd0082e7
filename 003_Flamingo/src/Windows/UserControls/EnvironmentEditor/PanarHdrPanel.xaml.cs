/*
 * Code-behind for a planar HDR panel that passes its angles-from-view button click on to an HDR
 * background view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for PlanarHdrPanel.xaml
  /// </summary>
  public partial class PlanarHdrPanel : UserControl
  {
    public PlanarHdrPanel()
    {
      InitializeComponent();
    }

    void AnglesFromViewButtonClick(object sender, RoutedEventArgs e)
    {
      // Shares HdrPanel's view model type, so both panels run the same angle update.
      if (this.DataContext is ViewModel.Environment.HdrBackgroud dataContext)
      {
        dataContext.ImageAnglesFromViewButtonClicked();
      }
    }
  }
}
