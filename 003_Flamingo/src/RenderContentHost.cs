/*
 * Declares two WPF section hosts for render textures, one for the advanced editor control and one
 * for the standard control. They differ only in the control type given to the shared generic
 * collapsible-section base.
 */
using System;
using Flamingo.Windows.UserControls.TextureEditor;

namespace Flamingo
{

  /// <summary>
  /// Flamingo RenderTexture advanced editor host
  /// </summary>
  [System.Runtime.InteropServices.Guid("ea7282bc-a605-4d17-b4cf-f4cb3be4da5c")]
  public class FlamingoRenderTextureAdvancedWpfHost: FlamingoRenderContentWpfCollapsibleSectionHostT<RenderTextureAdvanced>
  {
    /// <summary>
    /// Passes the English and local captions straight to the generic base and adds nothing of its
    /// own.
    /// </summary>
    public FlamingoRenderTextureAdvancedWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }

  /// <summary>
  /// Flamingo RenderTexture hosting user control
  /// </summary>
  [System.Runtime.InteropServices.Guid("a7610342-4836-40ec-bbdd-0b13495d0667")]
  public class FlamingoRenderTextureWpfHost: FlamingoRenderContentWpfCollapsibleSectionHostT<RenderTexture>
  {
    /// <summary>
    /// Identical to the advanced host except that it hosts the standard RenderTexture control.
    /// </summary>
    public FlamingoRenderTextureWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }

  }
}
