using System.Windows;

namespace Flamingo.Windows.UserControls.MaterialEditor
{
  /// <summary>
  /// Interaction logic for AngularBlend.xaml
  /// </summary>
  public partial class AngularBlend
  {
    /// <summary>
    /// Only loads the XAML holding the start-angle field.
    /// </summary>
    public AngularBlend() {
      InitializeComponent();
    }
  }
}
