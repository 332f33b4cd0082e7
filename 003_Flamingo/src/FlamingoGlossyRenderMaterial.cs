/*
 * Defines the Glossy material type. Its constructor writes the Glossy template, a grey colour,
 * highlight intensity, shine and a custom reflective shader choice onto the base Flamingo material
 * in one change batch. Its UI override adds one section hosted by the glossy WPF host.
 */
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// Flamingo Glossy Finish material
  /// </summary>
  [System.Runtime.InteropServices.Guid("115C3EF5-776C-4F2D-98E1-DE1030C06D2D")]
  public class FlamingoGlossyRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoGlossyRenderMaterial" /> class
    /// </summary>
    public FlamingoGlossyRenderMaterial()
      : base(FlamingoMaterialTemplate.Glossy, true)
    {
      // Every default is set between one begin/end change pair with the Ignore context, so
      // constructing the material is not recorded as a change.
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Template, (int)FlamingoMaterialTemplate.Glossy, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // 191 of 255 per channel is about 0.75 per component, an opaque mid grey.
      Interop.SetField(this, Keys.Color, new Rhino.Display.Color4f(System.Drawing.Color.FromArgb(255, 191, 191, 191)), Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.HighlightIntensity, 0.4f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // Shine starts at 0.19, with highlight intensity at 0.4.
      Interop.SetField(this, Keys.Shine, 0.19f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.HighlightIntensity, 0.4f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // The reflective shader field stores the enum as an int, here the Custom choice.
      Interop.SetField(this, Keys.ReflectiveShader, (int)ReflectiveShaderChoice.Custom, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    #region Overrides of FlamingoRenderMaterial

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Glossy", this, 143); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo glossy material", this, 144); } }

    /// <summary>
    /// The section is built from the glossy-specific host type with the caption "Glossy".
    /// </summary>
    protected override void FlamingoOnAddUserInterfaceSections()
    {
      System.Type hostType = typeof(Flamingo.MaterialSimpleGlossyWpfHost);
      Interop.InteropAddUserInterfaceSection(this, hostType, Rhino.UI.Localization.LocalizeString("Glossy", this, 145), "Glossy", true, true);
    }


    #endregion
  }
}
