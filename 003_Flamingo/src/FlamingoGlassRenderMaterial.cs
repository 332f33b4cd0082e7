/*
 * Defines the Glass material type. Its constructor stamps the Glass template onto the base
 * Flamingo material together with a near-white colour, full highlight intensity and full
 * transparency, and its UI override adds one section hosted by the glass WPF host.
 */
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// Flamingo Glass Finish material
  /// </summary>
  [System.Runtime.InteropServices.Guid("9C1DCB85-0B11-4E4B-8127-5EB494B7B01B")]
  public class FlamingoGlassRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoGlassRenderMaterial" /> class
    /// </summary>
    public FlamingoGlassRenderMaterial()
      : base(FlamingoMaterialTemplate.Glass, true)
    {
      // All four defaults are set inside one begin/end change pair under the Ignore context, so
      // creation is not treated as an edit.
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Template, (int)FlamingoMaterialTemplate.Glass, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // 242 of 255 per channel is about 0.95 per component, a near-white opaque colour.
      Interop.SetField(this, Keys.Color, new Rhino.Display.Color4f(System.Drawing.Color.FromArgb(255, 242, 242, 242)), Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.HighlightIntensity, 1f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Transparency, 1f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    #region Overrides of FlamingoRenderMaterial

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Glass", this, 140); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo glass material", this, 141); } }

    /// <summary>
    /// Unlike the colour-only materials, this section uses a glass-specific host type.
    /// </summary>
    protected override void FlamingoOnAddUserInterfaceSections()
    {
      System.Type hostType = typeof(Flamingo.MaterialSimpleGlassWpfHost);
      Interop.InteropAddUserInterfaceSection(this, hostType, Rhino.UI.Localization.LocalizeString("Glass", this, 142), "Glass", true, true);
    }


    #endregion
  }
}
