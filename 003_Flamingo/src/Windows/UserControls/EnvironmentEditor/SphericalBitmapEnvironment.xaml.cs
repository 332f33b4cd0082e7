/*
 * Code-behind for a spherical bitmap environment editor that passes its angles-from-view button
 * click on to a bitmap background view model.
 */
using System.Windows.Controls;
using System.Windows;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for SphericalBitmapEnvironment.xaml
  /// </summary>
  public partial class SphericalBitmapEnvironment : UserControl
  {
    public SphericalBitmapEnvironment()
    {
      InitializeComponent();
    }

    void AnglesFromViewButtonClick(object sender, RoutedEventArgs e)
    {
      // A DataContext of any other type, or null, leaves the click without effect.
      if (this.DataContext is ViewModel.Environment.BitmapBackgroud dataContext)
      {
        dataContext.ImageAnglesFromViewButtonClicked();
      }
    }
  }
}
