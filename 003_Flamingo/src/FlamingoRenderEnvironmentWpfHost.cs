/*
 * Declares a collapsible section host for MainSection that adds only a constructor, which forwards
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
  [Guid("6df32f7e-52e8-43ed-9b82-f9bb6f10495e")]
  public class FlamingoRenderEnvironmentWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<MainSection>
  {
    public FlamingoRenderEnvironmentWpfHost( string englishCaption, string localCaption ): base(englishCaption,localCaption)
    {
    }
  }
}
