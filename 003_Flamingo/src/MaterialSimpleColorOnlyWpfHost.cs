/*
 * Binds the generic collapsible-section host base to the SimpleColorOnly editor control type and
 * adds no behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("18FC56EB-CBEA-40C1-964A-08A29CF08EED")]
  public class MaterialSimpleColorOnlyWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<SimpleColorOnly>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialSimpleColorOnlyWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
