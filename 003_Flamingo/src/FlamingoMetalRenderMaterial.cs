/*
 * Defines the Metal material type. Its constructor writes the Metal template onto the base
 * Flamingo material, clears the advanced-editor flag and sets full highlight intensity with a
 * Phong reflection highlight. Its UI override adds one section hosted by the metal WPF host.
 */
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// Flamingo Metal Finish material
  /// </summary>
  [System.Runtime.InteropServices.Guid("F8C29169-6BE6-403B-9E88-40F3350CE9D3")]
  public class FlamingoMetalRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoMetalRenderMaterial" /> class
    /// </summary>
    public FlamingoMetalRenderMaterial()
      : base(FlamingoMaterialTemplate.Metal, true)
    {
      // The fields are written as one batch under the Ignore context. No colour is set, so
      // whatever the base constructor left in place stays in effect.
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Template, (int)FlamingoMaterialTemplate.Metal, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // The advanced-editor flag is set to false explicitly, so the simple metal section is the
      // one used.
      Interop.SetField(this, Keys.UseAdvancedEditor, false, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.HighlightIntensity, 1f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // The highlight type is stored as the int value of the Phong reflection choice.
      Interop.SetField(this, Keys.HighlightType, (int)HighlightChoice.PhongReflection, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    #region Overrides of FlamingoRenderMaterial

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Metal", this, 146); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo metal material", this, 147); } }

    /// <summary>
    /// Uses the metal-specific host rather than the colour-only one.
    /// </summary>
    protected override void FlamingoOnAddUserInterfaceSections()
    {
      System.Type hostType = typeof(Flamingo.MaterialSimpleMetalWpfHost);
      Interop.InteropAddUserInterfaceSection(this, hostType, Rhino.UI.Localization.LocalizeString("Metal", this, 148), "Metal", true, true);
    }


    #endregion
  }
}
