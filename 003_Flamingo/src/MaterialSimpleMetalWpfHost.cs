/*
 * Binds the generic collapsible-section host base to the SimpleMetal editor control type and adds
 * no behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("D5769D8C-38E7-4410-A52D-8ED882CBE64D")]
  public class MaterialSimpleMetalWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<SimpleMetal>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialSimpleMetalWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
