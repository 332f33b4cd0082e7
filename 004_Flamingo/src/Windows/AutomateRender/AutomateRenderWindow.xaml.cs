/*
 * Code-behind that sends the automate-render window's Copy, Refresh, Select All and Unselect All
 * clicks to the view model in DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Flamingo.Windows.AutomateRender
{
  /// <summary>
  /// Interaction logic for AutomateRenderWindow.xaml
  /// </summary>
  public partial class AutomateRenderWindow : Window
  {
    public AutomateRenderWindow()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The as cast yields null when DataContext is unset or of another type, so each handler then
    /// does nothing.
    /// </summary>
    private ViewModels.AutomateRender.AutomateRenderWindowModel ViewModel
    {
      get
      {
        return DataContext as ViewModels.AutomateRender.AutomateRenderWindowModel;
      }
    }

    #region Event handlers

    private void CopyButtonClicked(object sender, RoutedEventArgs e)
    {
      if (null != ViewModel)
        ViewModel.Copy();
    }

    private void RefreshButtonClicked(object sender, RoutedEventArgs e)
    {
      if (null != ViewModel)
        ViewModel.Refresh();
    }

    /// <summary>
    /// Select All and Unselect All share CheckAll and differ only in the flag passed.
    /// </summary>
    private void SelectAllButtonClicked(object sender, RoutedEventArgs e)
    {
      if (null != ViewModel)
        ViewModel.CheckAll(true);
    }

    private void UnselectAllButtonClicked(object sender, RoutedEventArgs e)
    {
      if (null != ViewModel)
        ViewModel.CheckAll(false);
    }


    #endregion
  }
}
