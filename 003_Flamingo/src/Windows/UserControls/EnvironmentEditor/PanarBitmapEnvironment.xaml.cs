using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.EnvironmentEditor
{
  /// <summary>
  /// Interaction logic for PlanarBitmapEnvironment.xaml
  /// </summary>
  public partial class PlanarBitmapEnvironment : UserControl
  {
    /// <summary>
    /// No handlers here; the scale and offset boxes are declared in XAML.
    /// </summary>
    public PlanarBitmapEnvironment()
    {
      InitializeComponent();
    }
  }
}
