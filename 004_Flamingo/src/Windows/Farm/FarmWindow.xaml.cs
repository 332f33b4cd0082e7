/*
 * Code-behind that routes the farm window's OK, Cancel and Help clicks to the view model in
 * DataContext, ignoring them when none is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Flamingo.Windows.Farm
{
  /// <summary>
  /// Interaction logic for FarmWindow.xaml
  /// </summary>
  public partial class FarmWindow : Window
  {
    public FarmWindow()
    {
      InitializeComponent();
    }
    private void OnButtonClick(object sender, RoutedEventArgs e)
    {
      ViewModels.Farm.FarmWindow vm = DataContext as ViewModels.Farm.FarmWindow;
      if (null == vm)
        return;

      // The sender is matched by reference against each button; a click from any other control
      // reaches no view-model method.
      if (OkButton.Equals(sender))
        vm.OkButtonClicked();

      else if (CancelButton.Equals(sender))
        vm.CancelButtonClicked();

      else if (HelpButton.Equals(sender))
        vm.HelpButtonClicked();
    }
  }
}
