/*
 * Declares a collapsible section host for AdvancedBackground that adds only a constructor, which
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
  [Guid("fb5491a3-2ca8-4861-8fb7-7921b086e476")]
  public class FlamingoRenderAdvancedEnvironmentWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<AdvancedBackground>
  {
    public FlamingoRenderAdvancedEnvironmentWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption) { }
  }
}
