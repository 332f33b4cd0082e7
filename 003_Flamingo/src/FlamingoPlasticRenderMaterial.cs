/*
 * Defines the Plastic material type. Its constructor writes the Plastic template, a grey colour, a
 * low highlight intensity and a shine value onto the base Flamingo material, and its UI override
 * adds one section using the colour-only WPF host.
 */
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// Flamingo Plastic Finish material
  /// </summary>
  [System.Runtime.InteropServices.Guid("693B268E-BCB1-4C04-BCF2-5385213F883C")]
  public class FlamingoPlasticRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoPlasticRenderMaterial" /> class
    /// </summary>
    public FlamingoPlasticRenderMaterial()
      : base(FlamingoMaterialTemplate.Plastic, true)
    {
      // The defaults are set inside a single begin/end change pair with the Ignore context, so
      // they form one batch that is not treated as an edit.
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Template, (int)FlamingoMaterialTemplate.Plastic, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // 191 of 255 per channel is about 0.75 per component in Color4f, an opaque grey.
      Interop.SetField(this, Keys.Color, new Rhino.Display.Color4f(System.Drawing.Color.FromArgb(255, 191, 191, 191)), Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.HighlightIntensity, 0.15f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // Shine 0.19 pairs with highlight intensity 0.15 for this type's default look.
      Interop.SetField(this, Keys.Shine, 0.19f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    #region Overrides of FlamingoRenderMaterial

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Plastic", this, 149); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo plastic material", this, 150); } }

    /// <summary>
    /// Only the colour-only host is added, under the caption "Plastic".
    /// </summary>
    protected override void FlamingoOnAddUserInterfaceSections()
    {
      System.Type hostType = typeof(Flamingo.MaterialSimpleColorOnlyWpfHost);
      Interop.InteropAddUserInterfaceSection(this, hostType, Rhino.UI.Localization.LocalizeString("Plastic", this, 151), "Plastic", true, true);
    }


    #endregion
  }
}
