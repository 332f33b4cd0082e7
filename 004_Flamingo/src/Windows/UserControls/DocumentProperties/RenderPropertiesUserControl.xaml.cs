using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.DocumentProperties
{
  /// <summary>
  /// The document render settings page (UI.FlamingoDocumentPropertiesDialogPage), over the view model ViewModels.DocumentProperties.RenderProperties.
  /// </summary>
  public partial class RenderPropertiesUserControl : UserControl
  {
    public RenderPropertiesUserControl()
    {
      InitializeComponent();
    }
  }
}
