/*
 * Code-behind for a solid-color environment editor; it only loads its markup and has no handlers.
 */
using System.Windows.Controls;
using System.Windows;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for SolidColorEnvironment.xaml
  /// </summary>
  public partial class SolidColorEnvironment : UserControl
  {
    public SolidColorEnvironment()
    {
      InitializeComponent();
    }
  }
}
