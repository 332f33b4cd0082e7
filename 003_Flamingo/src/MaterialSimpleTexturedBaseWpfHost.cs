/*
 * Binds the generic collapsible-section host base to the SimpleTexturedBase editor control type
 * and adds no behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("05F7E81D-3791-43AD-855C-1232AD585D16")]
  public class MaterialSimpleTexturedBaseWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<SimpleTexturedBase>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialSimpleTexturedBaseWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
