using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// Advanced Flamingo material is simply a Flamingo material with the flag to use the advanced material editor set.
  /// </summary>
  [System.Runtime.InteropServices.Guid("828C360C-9329-4A17-A39F-6ACFBDAC7494")]
  public class FlamingoAdvancedRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Protected so subclasses can pick their own template while still getting the advanced editor
    /// flag and texture summary style.
    /// </summary>
    protected FlamingoAdvancedRenderMaterial(FlamingoMaterialTemplate materialTemplate)
      : base(materialTemplate, true)
    {
      // Removes the texture summary style and adds none, so the advanced editor shows no texture
      // summary section.
      ModifyRenderContentStyles(
        Rhino.Render.RenderContentStyles.TextureSummary,
        Rhino.Render.RenderContentStyles.None
      );
      // Change context Ignore keeps these default field writes from being reported as user edits
      // or recorded for undo.
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.UseAdvancedEditor, true, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoAdvancedRenderMaterial" /> class
    /// </summary>
    public FlamingoAdvancedRenderMaterial()
      : base(FlamingoMaterialTemplate.SolidColor, true)
    {
      // Same setup as the protected constructor, but with the solid colour template as the
      // starting point.
      ModifyRenderContentStyles(
        Rhino.Render.RenderContentStyles.TextureSummary,
        Rhino.Render.RenderContentStyles.None
      );
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.UseAdvancedEditor, true, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Advanced", this, 129); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo advanced material", this, 130); } }

    /// <summary>
    /// Intentionally adds no sections, unlike the simple materials, which each add one editor
    /// panel.
    /// </summary>
    protected override void FlamingoOnAddUserInterfaceSections()
    {
    }
  }


  /// <summary>
  /// Advanced Flamingo material is simply a Flamingo material with the flag to use the advanced material editor set.
  /// </summary>
  [System.Runtime.InteropServices.Guid("52203e96-b001-408d-ac1b-0297f69f30ce")]
  public class FlamingoProceduralRenderMaterial : FlamingoAdvancedRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoProceduralRenderMaterial" /> class
    /// </summary>
    public FlamingoProceduralRenderMaterial()
      : base(FlamingoMaterialTemplate.SolidColor)
    {
      // Preview size is one unit converted by ToRhinoScale; for example a ToRhinoScale of 2 gives
      // 0.5.
      DefaultPreviewSize = 1d / ToRhinoScale;
    }

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Procedural", this, 134); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo Procedural material", this, 135); } }
  }
}
