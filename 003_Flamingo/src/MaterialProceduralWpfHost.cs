using System.Runtime.InteropServices;
using Flamingo.Windows.UserControls.MaterialEditor;

namespace Flamingo
{
  /// <summary>
  /// Represents the collapsible section host for the procedural properties control
  /// </summary>
  [Guid("8267d4cf-ff0b-4433-9b9f-e97b802e9b32")]
  public class MaterialProceduralWpfHost : FlamingoRenderContentWpfCollapsibleSectionHostT<Procedural>
  {
    /// <summary>
    /// Only forwards the English and localized captions; all section behaviour comes from the
    /// generic base with Procedural.
    /// </summary>
    public MaterialProceduralWpfHost(string englishCaption, string localCaption)
      : base(englishCaption, localCaption)
    {
    }
  }
}
