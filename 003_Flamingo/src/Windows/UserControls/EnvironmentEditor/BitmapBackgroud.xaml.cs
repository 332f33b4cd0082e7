/*
 * Code-behind for a bitmap background editor that passes its angles-from-view button click on to
 * the bitmap background view model.
 */
using System.Windows.Controls;
using System.Windows;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for BitmapBackgroud.xaml
  /// </summary>
  public partial class BitmapBackgroud : UserControl
  {
    public BitmapBackgroud()
    {
      InitializeComponent();
    }

    private void AnglesFromViewButtonClick(object sender, RoutedEventArgs e)
    {
      // A null DataContext, or one of any other type, makes the click do nothing.
      if (this.DataContext is ViewModel.Environment.BitmapBackgroud dataContext)
      {
        dataContext.ImageAnglesFromViewButtonClicked();
      }
    }
  }
}
