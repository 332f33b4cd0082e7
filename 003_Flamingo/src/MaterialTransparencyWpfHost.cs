using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  /// <summary>
  /// Represents the collapsible section host for the transparency properties
  /// </summary>
  [Guid("E810B43C-D364-4687-9B53-3E3E78A258FD")]
  public class MaterialTransparencyWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Transparency>
  {
    /// <summary>
    /// Forwards both captions unchanged; which control is shown comes only from the Transparency
    /// type argument.
    /// </summary>
    public MaterialTransparencyWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
