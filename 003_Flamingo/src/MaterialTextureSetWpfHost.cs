/*
 * Binds the generic collapsible-section host base to the TextureSet editor control type and adds
 * no behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  [Guid("377fd395-16d2-4852-b1f8-1e39f3bb7fe0")]
  public class MaterialTextureSetWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<TextureSet>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialTextureSetWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
