namespace Flamingo.Windows.UserControls.MaterialEditor
{
  /// <summary>
  /// Interaction logic for Marble.xaml
  /// </summary>
  public partial class Marble
  {
    /// <summary>
    /// Only loads the XAML with the scale field and sliders.
    /// </summary>
    public Marble()
    {
      
      InitializeComponent();
    }
  }
}
