using System.Windows;
using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for MainSection.xaml
  /// </summary>
  public partial class MainSection : UserControl
  {
    /// <summary>
    /// Holds no handlers; the intensity box is declared only in the XAML.
    /// </summary>
    public MainSection()
    {
      InitializeComponent();
    }
  }
}
