using System.Windows;

namespace Flamingo.Windows.Wpf
{
  /// <summary>
  /// The update status and its settings (view model ViewModels.CheckForUpdates, shown by name).
  /// </summary>
  public partial class CheckForUpdates : Window
  {
    public CheckForUpdates()
    {
      InitializeComponent();
    }

    ViewModels.CheckForUpdates ViewModel
    {
      get { return DataContext as ViewModels.CheckForUpdates; }
    }

    void OnCheckNowClick(object sender, RoutedEventArgs e)
    {
      if (ViewModel != null)
        ViewModel.CheckNowLinkClicked();
    }

    void OnUnloaded(object sender, RoutedEventArgs e)
    {
      if (ViewModel != null)
        ViewModel.OnUnloaded();
    }
  }
}
