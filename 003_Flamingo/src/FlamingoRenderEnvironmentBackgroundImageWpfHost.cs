/*
 * Declares a collapsible section host for BitmapBackgroud that adds only a constructor, which
 * forwards the English and localized captions to the generic base.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;
using Flamingo.UI;
using Flamingo.Windows.UserControls.EnvironmentEditor;
using Rhino.DocObjects;
using Rhino.Render;
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// GuidAttribute fixes this type's Type.GUID, giving it an identifier separate from the other
  /// hosts.
  /// </summary>
  [Guid("72c3899f-33b3-4674-a694-1069e13a043b")]
  public class FlamingoRenderEnvironmentBackgroundImageWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<BitmapBackgroud>
  {
    public FlamingoRenderEnvironmentBackgroundImageWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    { }
  }
}
