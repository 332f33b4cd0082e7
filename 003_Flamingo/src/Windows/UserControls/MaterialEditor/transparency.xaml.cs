namespace Flamingo.Windows.UserControls.MaterialEditor
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for Transparency.xaml
  /// </summary>
  public partial class Transparency : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Transparency"/> class.
    /// </summary>
    public Transparency()
    {
      // Builds the sliders and glow box declared in Transparency.xaml; named controls are null
      // until this runs.
      this.InitializeComponent();
    }
  }
}
