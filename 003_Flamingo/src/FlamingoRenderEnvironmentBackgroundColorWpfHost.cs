/*
 * Declares a collapsible section host for ThreeColorEnvironment that adds only a constructor,
 * which forwards the English and localized captions to the generic base.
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
  [Guid("2EF9A362-AC69-4A14-AAC8-E508F4FF29C2")]
  public class FlamingoRenderEnvironmentBackgroundColorWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<ThreeColorEnvironment>
  {
    public FlamingoRenderEnvironmentBackgroundColorWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
