/*
 * Binds the generic collapsible-section host base to the SimpleTextured editor control type and
 * adds no behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("95742A3E-5764-4F64-96B2-9320C4912E65")]
  public class MaterialSimpleTexturedWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<SimpleTextured>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialSimpleTexturedWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
