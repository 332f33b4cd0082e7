using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
  /// <summary>
  /// Interaction logic for BasicColorsUserControl.xaml
  /// </summary>
  public partial class BasicColorsUserControl : UserControl
  {
    /// <summary>
    /// Only loads the XAML; BasicWindowTest reads the named color buttons.
    /// </summary>
    public BasicColorsUserControl()
    {
      InitializeComponent();
    }
  }
}
