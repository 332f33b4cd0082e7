/*
 * Code-behind for a two-color environment editor that only loads its markup.
 */
using System.Windows.Controls;
using System.Windows;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for TwoColorEnvironment.xaml
  /// </summary>
  public partial class TwoColorEnvironment : UserControl
  {
    public TwoColorEnvironment()
    {
      InitializeComponent();
    }
  }
}
