/*
 * Binds the generic collapsible-section host base to the Blend editor control type and adds no
 * behavior of its own.
 */
using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;


namespace Flamingo
{
  [Guid("25717482-125b-4654-8398-2b4f51fb663a")]
  public class MaterialBlendWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Blend>
  {
    /// <summary>
    /// Passes both captions unchanged to the base constructor.
    /// </summary>
    public MaterialBlendWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
