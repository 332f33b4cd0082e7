using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace Flamingo.Windows.Wpf
{
  /// <summary>
  /// Says that the libraries are missing and where to get them (view model ViewModels.NoLibraries,
  /// shown by name).
  /// </summary>
  public partial class NoLibrariesWindow : Window
  {
    public NoLibrariesWindow()
    {
      InitializeComponent();
    }

    void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      Process.Start(e.Uri.AbsoluteUri);
      e.Handled = true;
    }
  }
}
