using System.Windows.Controls;

namespace Flamingo.Windows.UserControls.ObjectProperties
{
  /// <summary>
  /// The object properties page (UI.FlamingoObjectPropertiesPage); an indeterminate box shows a flag that varies.
  /// </summary>
  public partial class ObjectPropertiesUserControl : UserControl
  {
    public ObjectPropertiesUserControl()
    {
      InitializeComponent();
    }
  }
}
