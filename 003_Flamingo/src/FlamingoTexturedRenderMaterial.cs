/*
 * Defines a simple material with a single bitmap texture kept in child slot 0. Its constructor
 * sets the preview size, the TextureSummary style and the Textured template. The interactive
 * defaults step asks for one bitmap and attaches it to that slot. TextureChildSlotName and the
 * Texture property both resolve to the same slot.
 */
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// The Flamingo simple textured material
  /// </summary>
  [System.Runtime.InteropServices.Guid("0F3DCF6F-976C-4D02-9F46-0BE5000311C2")]
  public class FlamingoTexturedRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoTexturedRenderMaterial" /> class
    /// </summary>
    public FlamingoTexturedRenderMaterial()
      : base(FlamingoMaterialTemplate.Textured, true)
    {
      // The preview spans two default tiles, converted by ToRhinoScale.
      DefaultPreviewSize = DefaultTileSize * 2d / ToRhinoScale;
      ModifyRenderContentStyles(
        Rhino.Render.RenderContentStyles.TextureSummary,
        Rhino.Render.RenderContentStyles.None
      );
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Template, (int)FlamingoMaterialTemplate.Textured, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }



    /// <summary>
    /// Yields null when slot 0 is empty or holds a child that is not a FlamingoRenderTexture.
    /// </summary>
    public FlamingoRenderTexture Texture { get { return FindChild(Keys.TextureSlot0) as FlamingoRenderTexture; } }

    /// <summary>
    /// Returns the child slot name of the child with the specified standard <paramref name="slot" />
    /// </summary>
    /// <param name="slot">The standard slot</param>
    /// <returns>The child slot name</returns>
    public override string TextureChildSlotName(Rhino.Render.RenderMaterial.StandardChildSlots slot)
    {
      // Standard slot value 100 is mapped to slot 0. Every other value defers to the base class.
      if (slot == (Rhino.Render.RenderMaterial.StandardChildSlots)100)
        return Keys.TextureSlot0;
      return base.TextureChildSlotName(slot);
    }


    #region Overrides of FlamingoRenderMaterial

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Textured", this, 155); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo simple material with a single bitmap texture.", this, 156); } }

    protected override void FlamingoOnAddUserInterfaceSections()
    {
      System.Type hostType = typeof(Flamingo.MaterialSimpleTexturedBaseWpfHost);
      Interop.InteropAddUserInterfaceSection(this, hostType, Rhino.UI.Localization.LocalizeString("Flamingo Textured", this, 157), "Flamingo Textured", true, true);
    }

    /// <summary>
    /// Returns false if the bitmap dialog is cancelled, leaving the material without a texture.
    /// </summary>
    protected override bool OnGetDefaultsInteractive()
    {
      string fileName;
      if (!FlamingoRenderTexture.GetBitmapFileNameDialog(System.IntPtr.Zero, out fileName))
        return false;
      var texture = new FlamingoRenderTexture { ChildSlotName = Keys.TextureSlot0, FileName = fileName };
      // The texture's advanced-UI flag is cleared under the Ignore context before attaching it, so
      // the texture is fully set up by the time it becomes a child.
      Interop.InteropBeginChange(texture, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(texture, FlamingoRenderTexture.Keys.UseAdvancedUi, false, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(texture);

      // Attaching uses the Program context rather than Ignore, so the new child is reported as a
      // programmatic change.
      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Program);
      Interop.InteropSetChild(this, texture, Keys.TextureSlot0, Rhino.Render.RenderContent.ChangeContexts.Program);
      Interop.InteropEndChange(this);

      return true;
    }

    #endregion
  }
}
