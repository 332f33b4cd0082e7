/*
 * Dialog window whose OK and Cancel handlers record true or false as the dialog result, then
 * close.
 */
using System.Windows;
using System.Windows.Controls;

namespace Flamingo.Windows
{
  /// <summary>
  /// Interaction logic for TestWindow.xaml
  /// </summary>
  public partial class TestWindow : Window
  {
    public TestWindow()
    {
      InitializeComponent();
    }

    private void ButtonOkClick(object sender, RoutedEventArgs e)
    {
      // ShowDialog hands this value back to whoever opened the window.
      DialogResult = true;
      Close();
    }

    private void ButtonCancelClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }
  }
}
