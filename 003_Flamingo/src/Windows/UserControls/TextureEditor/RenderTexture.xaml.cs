/*
 * Code-behind that passes a color picked on a bitmap button, with its image and point, to the
 * render texture view model's mask handler.
 */
using System.Windows;

namespace Flamingo.Windows.UserControls.TextureEditor
{
  /// <summary>
  /// Interaction logic for RenderTexture.xaml
  /// </summary>
  public partial class RenderTexture
  {
    public RenderTexture() {
      
      InitializeComponent();
    }

    private void BitmapButtonColorPicked(object sender, BitmapButton.ColorPickedEventArgs e)
    { var visible = DataContext as ViewModel.TextureEditor.RenderTexture;
      if (visible != null)
        visible.OnMaskColorPicked(e.Image, e.Point, e.Color);
    }
  }
}
