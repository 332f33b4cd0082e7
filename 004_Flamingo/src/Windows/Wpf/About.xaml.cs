/*
 * About window that closes when its close button is clicked or when any mouse button is pressed
 * anywhere on it.
 */
using System.Windows;
using System.Windows.Input;

namespace Flamingo.Windows.Wpf
{
  /// <summary>
  /// Interaction logic for About.xaml
  /// </summary>
  public partial class About : Window
  {
    public About()
    {
      InitializeComponent();
    }

    private void CloseButtonClicked(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void WindowMouseDown(object sender, MouseButtonEventArgs e)
    {
      Close();
    }
  }
}
