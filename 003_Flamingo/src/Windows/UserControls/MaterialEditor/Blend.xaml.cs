namespace Flamingo.Windows.UserControls.MaterialEditor
{
  /// <summary>
  /// Interaction logic for Blend.xaml
  /// </summary>
  public partial class Blend
  {
    /// <summary>
    /// Only loads the XAML holding the blend field.
    /// </summary>
    public Blend() {
      
      InitializeComponent();
    }
  }
}
