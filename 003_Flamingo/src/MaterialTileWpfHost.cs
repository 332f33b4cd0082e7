/*
 * Binds the generic collapsible-section host base to the Tile editor control type and adds no
 * behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("27dd2094-f4f4-487b-8858-e276ee11d5d7")]
  public class MaterialTileWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Tile>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialTileWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
