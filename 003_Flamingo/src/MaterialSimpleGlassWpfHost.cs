/*
 * Binds the generic collapsible-section host base to the SimpleGlass editor control type and adds
 * no behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("0791C49D-FF35-4886-AFBA-C51D5F95C58A")]
  public class MaterialSimpleGlassWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<SimpleGlass>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialSimpleGlassWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
