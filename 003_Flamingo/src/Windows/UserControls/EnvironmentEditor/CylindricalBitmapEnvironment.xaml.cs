/*
 * Code-behind for a cylindrical bitmap environment editor that passes its angles-from-view button
 * click on to a bitmap background view model.
 */
using System.Windows.Controls;
using System.Windows;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for CylindricalBitmapEnvironment.xaml
  /// </summary>
  public partial class CylindricalBitmapEnvironment : UserControl
  {
    public CylindricalBitmapEnvironment()
    {
      InitializeComponent();
    }

    private void AnglesFromViewButtonClick(object sender, RoutedEventArgs e)
    {
      // Uses the same view model type and call as the bitmap background panel; any other
      // DataContext is ignored.
      if (this.DataContext is ViewModel.Environment.BitmapBackgroud dataContext)
      {
        dataContext.ImageAnglesFromViewButtonClicked();
      }
    }
  }
}
