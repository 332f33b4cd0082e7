/*
 * Code-behind for a three-color gradient editor whose two buttons pass their clicks to the color
 * gradient view model.
 */
using System.Windows.Controls;
using System.Windows;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for ThreeColorEnvironment.xaml
  /// </summary>
  public partial class ThreeColorEnvironment : UserControl
  {
    public ThreeColorEnvironment()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Takes the gradient angles from the current view through the view model; does nothing without
    /// a ColorGradient DataContext.
    /// </summary>
    void AnglesFromViewButtonClick(object sender, RoutedEventArgs e)
    {
      if (this.DataContext is ViewModel.Environment.ColorGradient dataContext)
      {
        dataContext.AnglesFromViewButtonClicked();
      }
    }

    /// <summary>
    /// Asks the view model to exchange the top and bottom colors.
    /// </summary>
    void SwapColorsButtonClick(object sender, RoutedEventArgs e)
    {
      if (this.DataContext is ViewModel.Environment.ColorGradient dataContext)
      {
        dataContext.SwapTopAndBottomColorsButtonClicked();
      }
    }
  }
}
