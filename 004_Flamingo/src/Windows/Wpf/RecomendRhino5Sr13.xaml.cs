using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace Flamingo.Windows.Wpf
{
  /// <summary>
  /// Recommends a newer host service release (ViewModels.RecomendRhino5Sr13.ShowMessage opens it).
  /// </summary>
  public partial class RecomendRhino5Sr13 : Window
  {
    public RecomendRhino5Sr13()
    {
      InitializeComponent();
      DataContext = new ViewModels.RecomendRhino5Sr13();
    }

    void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      Process.Start(e.Uri.AbsoluteUri);
      e.Handled = true;
    }

    void OnCloseClick(object sender, RoutedEventArgs e)
    {
      Close();
    }
  }
}
