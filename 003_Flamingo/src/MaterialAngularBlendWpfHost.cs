/*
 * Binds the generic collapsible-section host base to the AngularBlend editor control type and adds
 * no behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("38bcfa60-cb75-4f9a-b863-c9fe2d92a809")]
  public class MaterialAngularBlendWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<AngularBlend>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialAngularBlendWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
