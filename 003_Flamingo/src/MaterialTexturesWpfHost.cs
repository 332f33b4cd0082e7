/*
 * Binds the generic collapsible-section host base to the Textures editor control type and adds no
 * behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("58EC13FD-FD28-4561-A703-0EAC0B36A744")]
  public class MaterialTexturesWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Textures>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialTexturesWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
