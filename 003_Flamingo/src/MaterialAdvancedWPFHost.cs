using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  /// <summary>
  /// Represents the collapsible section host for the advanced properties control
  /// </summary>
  [Guid("32778206-959C-4847-A46B-DF609EE5111D")]
  public class MaterialAdvancedWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Advanced>
  {
    /// <summary>
    /// Passes both captions unchanged to the base; the hosted control type is fixed by the generic
    /// argument.
    /// </summary>
    public MaterialAdvancedWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
