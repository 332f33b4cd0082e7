/*
 * Binds the generic collapsible-section host base to the SimpleGlossy editor control type and adds
 * no behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("9FBBA88A-B560-4E6C-A98E-6F63D8D928B0")]
  public class MaterialSimpleGlossyWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<SimpleGlossy>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialSimpleGlossyWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
