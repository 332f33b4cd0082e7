/*
 * Defines the Clear Finish material type. Its constructor writes the Clear template, a grey colour
 * and a low highlight intensity onto the base Flamingo material, and its UI override adds one
 * editor section hosted by the colour-only WPF host.
 */
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// Flamingo ClearFinish material
  /// </summary>
  [System.Runtime.InteropServices.Guid("C4F3F7EB-FDF9-46B4-9D91-B105DBB6C528")]
  public class FlamingoClearFinishRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoClearFinishRenderMaterial" /> class
    /// </summary>
    public FlamingoClearFinishRenderMaterial()
      : base(FlamingoMaterialTemplate.Clear, true)
    {
      // The defaults are written between one begin/end change pair under the Ignore context, so
      // they are applied as a single batch that is flagged to be ignored as an edit.
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Template, (int)FlamingoMaterialTemplate.Clear, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      // 191 of 255 per channel gives an opaque grey of about 0.75 per component in Color4f terms.
      Interop.SetField(this, Keys.Color, new Rhino.Display.Color4f(System.Drawing.Color.FromArgb(255, 191, 191, 191)), Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.HighlightIntensity, 0.15f, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    #region Overrides of FlamingoRenderMaterial

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Clear Finish", this, 137); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo clear finish material", this, 138); } }

    /// <summary>
    /// Adds a single section, passing the localized caption and the English caption "Clear Finish"
    /// separately.
    /// </summary>
    protected override void FlamingoOnAddUserInterfaceSections()
    {
      System.Type hostType = typeof(Flamingo.MaterialSimpleColorOnlyWpfHost);
      Interop.InteropAddUserInterfaceSection(this, hostType, Rhino.UI.Localization.LocalizeString("Clear Finish", this, 139), "Clear Finish", true, true);
    }


    #endregion
  }
}
