/*
 * Defines the Solid Color material type. Its constructor records only the SolidColor template on
 * the base Flamingo material, and its UI override adds one section hosted by the colour-only WPF
 * host.
 */
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// Representation of a Flamingo solid color material
  /// </summary>
  [System.Runtime.InteropServices.Guid("E4049C48-8A50-4EC9-A14B-6EBF01CDDEFD")]
  public class FlamingoSolidColorRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoSolidColorRenderMaterial" /> class
    /// </summary>
    public FlamingoSolidColorRenderMaterial()
      : base(FlamingoMaterialTemplate.SolidColor, true)
    {
      // Only the template field is written, as one batch under the Ignore context, so every other
      // field keeps whatever the base constructor set.
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Template, (int)FlamingoMaterialTemplate.SolidColor, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    #region Overrides of FlamingoRenderMaterial

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Solid Color", this, 152); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo solid color material", this, 153); } }

    /// <summary>
    /// A single section, captioned "Solid Color", is added with the colour-only host.
    /// </summary>
    protected override void FlamingoOnAddUserInterfaceSections()
    {
      System.Type hostType = typeof(Flamingo.MaterialSimpleColorOnlyWpfHost);

      Interop.InteropAddUserInterfaceSection(this, hostType, Rhino.UI.Localization.LocalizeString("Solid Color", this, 154), "Solid Color", true, true);
    }

    #endregion
  }
}
