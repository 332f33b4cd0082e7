using System.Windows;

namespace Flamingo.Windows.UserControls.TextureEditor
{
  /// <summary>
  /// Interaction logic for RenderTextureAdvanced.xaml
  /// </summary>
  public partial class RenderTextureAdvanced
  {
    
    /// <summary>
    /// Code-behind only loads the XAML; offsets and rotation live in the XAML fields.
    /// </summary>
    public RenderTextureAdvanced()
    {

      InitializeComponent();
    }
  }
}
