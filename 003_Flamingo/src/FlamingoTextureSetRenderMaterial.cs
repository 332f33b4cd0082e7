/*
 * Builds a material from up to four image files, one per texture slot. Either an interactive file
 * dialog or a direct call feeds a list of names to AddTextureSetFilesToMaterial. That method
 * clears the four slots, then hands each file to AddMaterialItem. AddMaterialItem reads the image,
 * picks the texture's role from the file name's suffix, sizes its tile and attaches it as a child.
 * The slot index and the tile sizes are passed by reference, so each accepted file moves to the
 * next slot and the first file's tile height carries over to later files.
 */
using Rhino.Render;
using Flamingo.Geometry;
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// The Flamingo simple textured material
  /// </summary>
  [System.Runtime.InteropServices.Guid("9AAE3ABB-F533-40CF-8F4A-6E2D9E3E49B2")]
  public class FlamingoTextureSetRenderMaterial : FlamingoRenderMaterial
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FlamingoTextureSetRenderMaterial" /> class
    /// </summary>
    public FlamingoTextureSetRenderMaterial()
      : base(FlamingoMaterialTemplate.TextureSet, true)
    {
      // The preview is sized to cover two default tiles, converted with ToRhinoScale.
      DefaultPreviewSize = DefaultTileSize * 2d / ToRhinoScale;

      Interop.InteropBeginChange(this, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.SetField(this, Keys.Template, (int) FlamingoMaterialTemplate.TextureSet, Rhino.Render.RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    public override string TypeName { get { return Rhino.UI.Localization.LocalizeString("Flamingo Texture Set", this, 158); } }

    public override string TypeDescription { get { return Rhino.UI.Localization.LocalizeString("Flamingo texture set material", this, 159); } }

    protected override void FlamingoOnAddUserInterfaceSections()
    {
      // Sets the TextureSummary style each time the sections are built, passing the two style
      // arguments in the reverse order from the Textured material's constructor.
      ModifyRenderContentStyles(Rhino.Render.RenderContentStyles.None, Rhino.Render.RenderContentStyles.TextureSummary);

      System.Type hostType = typeof(Flamingo.MaterialTextureSetWpfHost);
      Interop.InteropAddUserInterfaceSection(this, hostType, Rhino.UI.Localization.LocalizeString("TextureSet", this, 160), "TextureSet", true, true);
    }



    /// <summary>
    /// Returns false when the dialog is cancelled, so no defaults are applied.
    /// </summary>
    protected override bool OnGetDefaultsInteractive()
    {
      string[] fileNames;
      if (!FlamingoRenderTexture.GetTextureSetFileNamesDialog(System.IntPtr.Zero, out fileNames))
        return false;
      // Both tile sides start at 0.3048. AddMaterialItem then replaces the height using the first
      // image's aspect ratio.
      AddTextureSetFilesToMaterial(fileNames, 0.3048f, 0.3048f, Rhino.Render.RenderContent.ChangeContexts.Ignore);

      return true;
    }

    /// <summary>
    /// Throws ArgumentNullException on a null list. An empty list just leaves all four slots
    /// cleared.
    /// </summary>
    public void AddTextureSetFilesToMaterial(string[] fileNames, float tileX, float tileY, Rhino.Render.RenderContent.ChangeContexts changeContexts)
    {
      if (null == fileNames)
        throw new System.ArgumentNullException("fileNames");
      // Every slot is deleted first, so a new set fully replaces the old one, even when it has
      // fewer files.
      for (var slot = 0; slot < 4; slot++)
        DeleteChild(TextureSlotNameFromIndex(slot), changeContexts);

      // Add the textures
      var tileSizeX = tileX;
      var tileSizeY = tileY;
      // fileNameIndex advances on every pass, while textureIndex moves only when AddMaterialItem
      // accepts a file. For example, files [a, bad, c] put a in slot 0 and c in slot 1. Nothing
      // past four accepted files is read.
      for (int fileNameIndex = 0, textureIndex = 0; textureIndex < 4 && fileNameIndex < fileNames.Length; fileNameIndex++)
      {
        var texture = new FlamingoRenderTexture();

        if (AddMaterialItem(texture, fileNames[fileNameIndex], ref textureIndex, ref tileSizeX, ref tileSizeY, changeContexts))
          continue;
        // A rejected texture was never attached, so it is disposed here.
        texture.Dispose();
      }
    }


    /// <summary>
    /// Returns false without touching count if the texture is null, the name is empty, or count
    /// lies outside 0 to 3.
    /// </summary>
    internal bool AddMaterialItem(FlamingoRenderTexture renderTexture, string fileName, ref int count, ref float tileWidth, ref float tileHeight, Rhino.Render.RenderContent.ChangeContexts changeContexts = Rhino.Render.RenderContent.ChangeContexts.UI)
    {
      if (null == renderTexture || string.IsNullOrEmpty(fileName) || count < 0 || count >= 4)
        return false;

      using (var materialImage = new MaterialImage())
      {
        // An unreadable or unsupported image shows a warning and is rejected, leaving the slot
        // index unchanged.
        if (!materialImage.Initialize(fileName))
        {
          Flamingo.UI.MessageBox.Show(
            Flamingo.UI.Windows.MainRhinoWindow(),
            string.Format(Rhino.UI.Localization.LocalizeString("File \"{0}\"\nis not supported by Flamingo nXt", this, 329), fileName),
            Rhino.UI.Localization.LocalizeString("New Texture Set Material", this, 260),
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Exclamation
          );
          return false;
        }
        // Tile sides of zero or less fall back to DefaultTileSize.
        if (tileWidth <= 0)
          tileWidth = DefaultTileSize;
        if (tileHeight <= 0)
          tileHeight = DefaultTileSize;

        renderTexture.FileName = fileName;
        // The suffix checks run in order, and the first match decides the role. The _NRM, _NORM,
        // _SPEC and _DISP checks ignore case, while the others are case-sensitive.
        if (fileName.IndexOf("_NRM", System.StringComparison.OrdinalIgnoreCase) >= 0 || fileName.IndexOf("_NORM", System.StringComparison.OrdinalIgnoreCase) >= 0)
        {
          renderTexture.MappingType = FlamingoMaterialImageMapping.Normal;
        }
        else if (fileName.Contains("_b0") || fileName.Contains("_b1"))
        {
          renderTexture.Strength = 0f;
          renderTexture.Bump = 1f;
        }
        else if (fileName.Contains("_s0") || fileName.Contains("_s1") || fileName.IndexOf("_SPEC", System.StringComparison.OrdinalIgnoreCase) >= 0)
        {
          renderTexture.BaseColorChannelEnabled = false;
          renderTexture.HighlightIntensityChannelEnabled = true;
        }
        else if (fileName.Contains("_p0") || fileName.Contains("_DSP") || fileName.IndexOf("_DISP", System.StringComparison.OrdinalIgnoreCase) >= 0)
        {
          renderTexture.MappingType = FlamingoMaterialImageMapping.Displacement;
        }
        else if (fileName.Contains("_o0") || fileName.Contains("_o1"))
        {
          renderTexture.BaseColorChannelEnabled = false;
          // An opacity map is read inverted and routed to transparency. The material's IOR is also
          // set to 1 in the same change context.
          renderTexture.InvertedChannels = true;
          // try transferring opacity texture to the texture set's transparency
          renderTexture.TransparencyChannelEnabled = true;
          renderTexture.TransparencyColorChannelEnabled = true;

          Interop.InteropBeginChange(this, changeContexts);
          Interop.SetField(this, Keys.IOR, 1f, changeContexts);
          Interop.InteropEndChange(this);
        }
        else if (!fileName.Contains("_OCC"))
          renderTexture.TransparencyColorChannelEnabled = false;

        // Only the first texture sets the height. For example, a width of 0.3048 with a texture
        // 2048 wide and 1024 high gives 0.3048 × 1024 / 2048 = 0.1524. Because tileHeight is
        // passed by reference, later files reuse that height.
        if (count < 1) // if first texture, determine the tile ratio and store to the texture set, changing the tile height to maintain the aspect ratio
          tileHeight = tileWidth * renderTexture.Height / renderTexture.Width;
        renderTexture.TileSize = new Rhino.Geometry.Point2f(tileWidth, tileHeight);
        renderTexture.Fields.Set(FlamingoRenderTexture.Keys.Width, materialImage.Width);
        renderTexture.Fields.Set(FlamingoRenderTexture.Keys.Height, materialImage.Height);
          
        // The post-increment names the slot from the current index, then advances the caller's
        // index for the next file.
        var slotName = TextureSlotNameFromIndex(count++);
        renderTexture.ChildSlotName = slotName;
        Interop.InteropBeginChange(this, changeContexts);
        // Once attached as a child, the texture belongs to the material, so the caller does not
        // dispose it.
        Interop.InteropSetChild(this, renderTexture, slotName, changeContexts);
        Interop.InteropEndChange(this);
        return true;
      }
    }
  }
}
