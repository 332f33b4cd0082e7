/*
 * Declares a collapsible section host for HdrPanel that adds only a constructor, which forwards
 * the English and localized captions to the generic base.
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
  [Guid("A71C058F-C64A-41E4-8896-654FCF146F9E")]
  public class FlamingoRenderEnvironmentHdrBackgroundWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<HdrPanel>
  {
    public FlamingoRenderEnvironmentHdrBackgroundWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    { }
  }
}
