/*
 * Declares a collapsible section host for PlanarHdrPanel that adds only a constructor, which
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
  [Guid("a9a489c8-9acb-4343-a832-c1e28febf92b")]
  public class FlamingoRenderEnvironmentPlanarHdrBackgroundWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<PlanarHdrPanel>
  {
    public FlamingoRenderEnvironmentPlanarHdrBackgroundWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    { }
  }
}
