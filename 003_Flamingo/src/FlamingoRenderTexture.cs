/*
 * Provides a Rhino render texture that keeps an image file name and its mapping, channel, mask and
 * displacement settings as named content fields. The constructor seeds every field from one shared
 * fallback image, and each typed property reads its field with TryGetValue and falls back to a
 * fixed default when the lookup fails. Setters write the field and then call UpdateDiffuseTexture.
 * FromMaterialImage and ToMaterialImage copy the same settings to and from a MaterialImage,
 * converting rotation between degrees and radians. Static dialog helpers pick image files, and the
 * scale properties read the active document's Flamingo document, using 1 when there is none.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Flamingo.Geometry;
using Flamingo.InteropWrappers.Rhino6SDK;
using Flamingo.UI;
using Rhino;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Render;
using Color = System.Drawing.Color;
using FileDialog = Flamingo.UI.FileDialog;
using Localization = Rhino.UI.Localization;

namespace Flamingo
{
  /// <summary>
  /// Represents a Flamingo wrapper of the Rhino RenderTexture class. You will be able to render
  /// a Rhino 5 scene with this new render texture type which will render the rhino shader with maps of the Flamingo
  /// render texture plugged in.
  /// </summary>
  [Guid("01195D32-F022-4B79-98D5-40B339450C28")]
  public class FlamingoRenderTexture : Rhino.Render.RenderTexture
  {
    /// <summary>
    /// Names under which each setting is stored in Fields. The constructor, getters and setters
    /// must use the same string, because a renamed key no longer matches fields stored under the
    /// old name, and the getters then return their defaults.
    /// </summary>
    public static class Keys
    {
      /// <summary>
      /// Read by OnAddUserInterfaceSections to choose between the basic-plus-advanced sections and
      /// the simple section.
      /// </summary>
      public static string UseAdvancedUi => "use-advanced-ui";
      /// <summary>
      /// Holds the image path or name; assigning FileName also rewrites the Width and Height
      /// fields.
      /// </summary>
      public static string FileName => "texture-filename";

      /// <summary>
      /// Width and Height are written only by the constructor and the FileName setter; their
      /// properties are read-only.
      /// </summary>
      public static string Width => "texture-width";
      public static string Height => "texture-height";
      /// <summary>
      /// Offset and TileSize are stored as Point2d, while their properties expose Point2f.
      /// </summary>
      public static string Offset => "texture-offset";
      public static string Rotation => "texture-rotation";
      public static string TileSize => "texture-tile-size";
      public static string LockAspectRatio => "texture-lock-aspect-ratio";
      /// <summary>
      /// Stored as an int; the TransparencyMask getter maps the integer back to the enum.
      /// </summary>
      public static string TransparencyMask => "texture-transparency-mask";
      public static string TransparencyMaskSensitivity => "mask-sensitivity";
      public static string TransparencyMaskBlur => "transparency-mask-blur";
      public static string TransparencyMaskColor => "transparency-mask-color";
      public static string TransparencyColorChannelEnabled => "transparent-color-channel-enabled";

      public static string AlphaMin => "alpha-min";
      public static string AlphaMax => "alpha-max";

      public static string BaseColorChannelEnabled => "base-color-channel-enabled";
      public static string HighlightColorChannelEnabled => "highlight-color-channel-enabled";
      public static string HighlightIntensityChannelEnabled => "highlight-intensity-channel-enabled";
      public static string HighlightShininessChannelEnabled => "highlight-shininess-channel-enabled";
      public static string HighlightShininessYChannelEnabled => "highlight-shininess-y-channel-enabled";
      public static string TransparencyChannelEnabled => "transparency-channel-enabled";
      public static string TranslucencyChannelEnabled => "translucency-channel-enabled";
      public static string AttenuationChannelEnabled => "attenuation-channel-enabled";      
      /// <summary>
      /// Stored as an int; the MappingType getter accepts only 1 and 2 and treats anything else as
      /// Standard.
      /// </summary>
      public static string MappingType => "map-type";
      public static string TransparentMaskEnabled => "transparent-mask-enabled";
      public static string ReverseMaskEnabled => "reverse-mask-enabled";
      public static string DisplacementInMeters => "displacement-in-meters";
      public static string DisplacementInZDirection => "displacement-z";
      public static string EdgeLengthInMeters => "edge-length-in-meters";
      public static string Strength => "strength";
      public static string NormalMapStrength => "normal-map-strength";
      public static string Bump => "bump";
      public static string InvertedChannels => "inverted-channels";
    }

    #region Statics
    #region Empty image
    // Empty image path
    private const string EMPTY_FILE_NAME = "EmptyTexture.jpg";
    /// <summary>
    /// Singleton empty image
    /// </summary>
    private static MaterialImage g_empty_image; // = null;

    /// <summary>
    /// Resolves FileName through Toolkit.FindFile and returns a one-element array when a non-blank
    /// path comes back. Otherwise it returns an empty array rather than null, so callers can always
    /// enumerate the result.
    /// </summary>
    public override IEnumerable<string> FilesToEmbed
    {
      get
      {
        var path = Toolkit.FindFile(FileName);
        if (!string.IsNullOrWhiteSpace(path))
          return new[] { path };

        return new string[0];
      }
    }
    #endregion
    #endregion

    /// <summary>
    /// Creates the texture through RenderContent.Create, using this class's Guid attribute and no
    /// content chooser. When rhinoDoc is null it uses the active document. It returns null if
    /// creation fails or if the created content is not a FlamingoRenderTexture.
    /// </summary>
    public static FlamingoRenderTexture NewFlamingoRenderTexture(RenderContent parent, String childSlotName, RhinoDoc rhinoDoc)
    {
      Guid guid = typeof(FlamingoRenderTexture).GUID;
      if (rhinoDoc == null)
        rhinoDoc = RhinoDoc.ActiveDoc;

      var tp = Create(guid, parent, childSlotName, ShowContentChooserFlags.None, rhinoDoc);
      if (tp == null)
        return null;

      // The as cast yields null rather than throwing when Create returns some other content type.
      return tp as FlamingoRenderTexture;
    }

    /// <summary>
    /// Registers every field with a default taken from the shared empty image, so each key exists
    /// before any getter or setter touches it.
    /// </summary>
    public FlamingoRenderTexture()
    {
      // Reading this property may create the shared image, or replace it if it failed to load
      // before.
      var emptyImage = EmptyMaterialImage;

      var image_file_name = emptyImage.FileName;
      // Falls back to the image's Name when it has no FileName, so the field holds at least a
      // name.
      if (string.IsNullOrEmpty(image_file_name))
        image_file_name = emptyImage.Name;

      Fields.Add(Keys.FileName, image_file_name, Localization.LocalizeString("Image file name", 161));
      Fields.Add(Keys.UseAdvancedUi, true, Localization.LocalizeString("Use advanced user interface", this, 103));

      Fields.Add(Keys.Width, emptyImage.Width, string.Empty);
      Fields.Add(Keys.Height, emptyImage.Height, string.Empty);
      Fields.Add(Keys.Offset, new Point2d(emptyImage.OffsetX, emptyImage.OffsetY), Localization.LocalizeString("Image offset", this, 162));
      Fields.Add(Keys.Rotation, emptyImage.Rotation, Localization.LocalizeString("Image rotation", 164));

      // Set up tile size.
      var tilew = DefaultTileSize;
      float tileh = tilew;

      // Keeps the fallback image's proportions only when both sizes are positive, which also
      // avoids dividing by zero. For example, a tile width of 10 and a locked 200 by 100 image
      // give a height of 10 * 100 / 200 = 5. An unlocked or zero-size image gives a square tile.
      if ((emptyImage.Width > 0) && (emptyImage.Height > 0) && (emptyImage.LockAspectRatio == true))
        tileh = tilew * ((float)emptyImage.Height / (float)emptyImage.Width);

      Fields.Add(Keys.TileSize, new Point2d(tilew, tileh), Localization.LocalizeString("Tile size", this, 163));
      Fields.Add(Keys.LockAspectRatio, emptyImage.LockAspectRatio, Localization.LocalizeString("Lock aspect ratio", 167));

      // Cast to int to match how the setter stores it and how the getter reads it.
      Fields.Add(Keys.TransparencyMask, (int)emptyImage.TransparencyMask, Localization.LocalizeString("Transparency mask", 169));

      Fields.Add(Keys.BaseColorChannelEnabled, emptyImage.BaseColorChannelEnabled, Localization.LocalizeString("Base color channel enabled", this, 104));
      Fields.Add(Keys.HighlightColorChannelEnabled, emptyImage.HighlightColorChannelEnabled, Localization.LocalizeString("Highlight color channel enabled", this, 105));
      Fields.Add(Keys.HighlightIntensityChannelEnabled, emptyImage.HighlightIntensityChannelEnabled, Localization.LocalizeString("Highlight intensity channel enabled", this, 106));
      Fields.Add(Keys.HighlightShininessChannelEnabled, emptyImage.HighlightShininessChannelEnabled, Localization.LocalizeString("Highlight shininess channel enabled", this, 107));
      Fields.Add(Keys.HighlightShininessYChannelEnabled, emptyImage.HighlightShininessYChannelEnabled, Localization.LocalizeString("Highlight shininess Y channel enabled", this, 108));
      Fields.Add(Keys.TransparencyChannelEnabled, emptyImage.TransparencyChannelEnabled, Localization.LocalizeString("Transparency channel enabled", this, 109));
      Fields.Add(Keys.TranslucencyChannelEnabled, emptyImage.TranslucencyChannelEnabled, Localization.LocalizeString("Translucency channel enabled", this, 110));
      Fields.Add(Keys.AttenuationChannelEnabled, emptyImage.AttenuationChannelEnabled, Localization.LocalizeString("Attenuation channel enabled", this, 172));
      // Enum stored as int, like TransparencyMask.
      Fields.Add(Keys.MappingType, (int)emptyImage.MappingType, Localization.LocalizeString("Map type", this, 280));
      Fields.Add(Keys.TransparentMaskEnabled, emptyImage.TransparentMaskEnabled, Localization.LocalizeString("Transparent mask enabled", this, 281));
      Fields.Add(Keys.ReverseMaskEnabled, emptyImage.ReverseMaskEnabled, Localization.LocalizeString("Reverse mask enabled", this, 282));
      Fields.Add(Keys.TransparencyMaskSensitivity, emptyImage.TransparencyMaskSensitivity, Localization.LocalizeString("Mask sensitivity", this, 283));
      Fields.Add(Keys.TransparencyMaskBlur, emptyImage.TransparencyMaskBlur, Localization.LocalizeString("Mask blur", this, 284));
      Fields.Add(Keys.TransparencyMaskColor, emptyImage.TransparencyMaskColor, Localization.LocalizeString("Mask color", this, 285));
      Fields.Add(Keys.TransparencyColorChannelEnabled, emptyImage.TransparentColorChannelEnabled, Localization.LocalizeString("Transparent color channel enabled", this, 331));
      Fields.Add(Keys.AlphaMin, emptyImage.AlphaMin, Localization.LocalizeString("Alpha minimum value", this, 286));
      Fields.Add(Keys.AlphaMax, emptyImage.AlphaMax, Localization.LocalizeString("Alpha maximum value", this, 287));
      Fields.Add(Keys.DisplacementInMeters, emptyImage.DisplacementInMeters, Localization.LocalizeString("Displacement in meters", this, 288));
      Fields.Add(Keys.DisplacementInZDirection, emptyImage.DisplacementInZDirection, Localization.LocalizeString("Displacement in Z direction", this, 289));
      Fields.Add(Keys.EdgeLengthInMeters, emptyImage.EdgeLengthInMeters, Localization.LocalizeString("Edge length in meters", this, 290));
      Fields.Add(Keys.Strength, emptyImage.Strength, Localization.LocalizeString("Color strength", this, 291));
      Fields.Add(Keys.NormalMapStrength, emptyImage.Strength, Localization.LocalizeString("Normal map color strength", this, 292));
      Fields.Add(Keys.Bump, emptyImage.Bump, Localization.LocalizeString("Bump", this, 293));
      Fields.Add(Keys.InvertedChannels, emptyImage.InvertedChannels, Localization.LocalizeString("Inverted channels", this, 332));
    }

    public override string TypeName => Localization.LocalizeString("Flamingo Image", 170);
    public override string TypeDescription => Localization.LocalizeString("Flamingo bitmap texture", 171);

    /// <summary>
    /// When the use-advanced-ui field exists and is true, this adds two sections, one from the
    /// basic host type and one from the advanced host type. When the field is false or missing, it
    /// adds only the simple textured section. The constructor seeds the field with true.
    /// </summary>
    protected override void OnAddUserInterfaceSections()
    {
      var advancedUi = false;
      // A failed lookup leaves advancedUi false, so the simple section is chosen.
      if (Fields.TryGetValue(Keys.UseAdvancedUi, out advancedUi) && advancedUi)
      {
        var basicSectionGuid = typeof(FlamingoRenderTextureWpfHost);
        Interop.InteropAddUserInterfaceSection(this, basicSectionGuid, Localization.LocalizeString("Flamingo Texture", this, 294), "Flamingo Texture");

        var advancedSectionGuid = typeof(FlamingoRenderTextureAdvancedWpfHost);
        Interop.InteropAddUserInterfaceSection(this, advancedSectionGuid, Localization.LocalizeString("Flamingo Texture Advanced", this, 295), "Flamingo Texture Advanced", false);
      }
      else
      {
        var simpleTextureSectionGuid = typeof(MaterialSimpleTexturedWpfHost);
        Interop.InteropAddUserInterfaceSection(this, simpleTextureSectionGuid, Localization.LocalizeString("Flamingo Simple Texture", this, 296), "Flamingo Simple Texture");
      }
    }

    /// <summary>
    /// Shows the bitmap file dialog. On cancel it returns false and leaves FileName unchanged. On
    /// success the FileName setter also refreshes the Width and Height fields from the chosen
    /// image.
    /// </summary>
    protected override bool OnGetDefaultsInteractive()
    {
      string file_name;
      bool rc = GetBitmapFileNameDialog(IntPtr.Zero, out file_name);
      if (rc)
        FileName = file_name;
      return rc;
    }

    /// <summary>
    /// Builds a new evaluator on each call, bound to this texture and the requested flags.
    /// </summary>
    public override TextureEvaluator CreateEvaluator(TextureEvaluatorFlags evaluatorFlags)
    {
      return new FlamingoRenderTextureEvaluator(this, evaluatorFlags);
    }

    /// <summary>
    /// Lets the base fill the simulation first, then sets the resolved file path, Mapping
    /// projection and mapping channel 1. Because these run after the base call, they replace
    /// whatever the base set for the same members.
    /// </summary>
    public override void SimulateTexture(ref SimulatedTexture simulation, TextureGeneration tg, int size = -1, Rhino.DocObjects.RhinoObject obj = null)
    {
      base.SimulateTexture(ref simulation, tg, size, obj);

      // FindFile resolves FileName to a path for the simulation, which may differ from the stored
      // name.
      var path = Toolkit.FindFile(FileName);
      simulation.Filename = path;

      simulation.ProjectionMode = SimulatedTexture.ProjectionModes.Mapping;
      simulation.MappingChannel = 1;
    }

    /// <summary>
    /// Adapts a raw window handle to IWin32Window so the IntPtr dialog overloads can forward to the
    /// IWin32Window overloads; Handle returns the handle passed in.
    /// </summary>
    private class WnidowHandleWrapper : IWin32Window
    {
      private readonly IntPtr m_hwnd;

      public WnidowHandleWrapper(IntPtr hWnd)
      {
        m_hwnd = hWnd;
        Handle = hWnd;
      }
      public IntPtr Handle { get; private set; }
    }

    #region Default image

    /// <summary>
    /// Returns an image that can be used as the texture if something goes wrong.
    /// </summary>
    protected MaterialImage EmptyMaterialImage
    {
      // The image is static and shared by all instances. The first access creates it from the bare
      // file name and returns it at once. A later access that finds a width or height below 1
      // resolves the full path with Toolkit.FindFile, disposes the old instance and loads a new
      // one. If no path is found, the zero-size image keeps being returned.
      get
      {
        if (g_empty_image == null)
        {
          g_empty_image = new MaterialImage();
          // Initialized from the bare name, not a resolved path; the size check in later accesses
          // retries with the path from FindFile.
          g_empty_image.Initialize(EMPTY_FILE_NAME);
          return g_empty_image;
        }

        if ((g_empty_image.Width < 1) || (g_empty_image.Height < 1))
        {
          var file_path = Toolkit.FindFile(EMPTY_FILE_NAME);
          if (!string.IsNullOrEmpty(file_path))
          {
            // The old image is disposed before the reference is replaced, so nothing else should
            // hold on to a previous result of this property.
            g_empty_image.Dispose();
            g_empty_image = new MaterialImage();
            g_empty_image.Initialize(file_path);
          }
        }

        return g_empty_image;
      }
    }
    #endregion

    /// <summary>
    /// Divides by ToRhinoScale, which is 1 when no Flamingo document is active, making the call a
    /// no-op.
    /// </summary>
    protected float ToRhinoDocValue(float value)
    {
      return ToRhinoDocValue(value, ToRhinoScale);
    }

    /// <summary>
    /// Float division: value 10 with docScale 2 gives 5. A docScale of 0 gives infinity or NaN
    /// instead of throwing.
    /// </summary>
    protected float ToRhinoDocValue(float value, float docScale)
    {
      return value / docScale;
    }

    /// <summary>
    /// Divides by ToMetersScale, which is 1 when no Flamingo document is active.
    /// </summary>
    protected float ToMetersValue(float value)
    {
      return ToMetersValue(value, ToMetersScale);
    }

    /// <summary>
    /// Same arithmetic as ToRhinoDocValue; only the scale the caller passes in differs.
    /// </summary>
    protected float ToMetersValue(float value, float docScale)
    {
      return value / docScale;
    }

    protected void UpdateDiffuseTexture()
    {
    }

    #region UI

    /// <summary>
    /// Show standard rhino file open dialog box.
    /// </summary>
    /// <param name="parentWindowHandle"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool GetBitmapFileNameDialog(IntPtr parentWindowHandle, out string fileName)
    {
      // Wraps the handle so the IWin32Window overload can be reused.
      var windowHandle = new WnidowHandleWrapper(parentWindowHandle);
      return GetBitmapFileNameDialog(windowHandle, out fileName);
    }

    /// <summary>
    /// Show standard rhino file open dialog box.
    /// </summary>
    /// <param name="parentWindowHandle"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool GetBitmapFileNameDialog(IWin32Window parentWindowHandle, out string fileName)
    {
      // A null parent falls back to the main Rhino window.
      var hWndParent = parentWindowHandle ?? UI.Windows.MainRhinoWindow();

      // Opens Rhino's image-open dialog with an empty default name and a localized title.
      fileName = RhinoGet.GetFileName(GetFileNameMode.OpenImage, string.Empty, Localization.LocalizeString("Bitmap Texture", 173), hWndParent);

      // An empty or null name means the user cancelled, so false is returned.
      return !string.IsNullOrEmpty(fileName);
    }

    /// <summary>
    /// Show standard rhino file open dialog box.
    /// </summary>
    /// <param name="parentWindowHandle"></param>
    /// <param name="fileNames"></param>
    /// <returns></returns>
    public static bool GetTextureSetFileNamesDialog(IntPtr parentWindowHandle, out string[] fileNames)
    {
      // Wraps the handle so the IWin32Window overload can be reused.
      var windowHandle = new WnidowHandleWrapper(parentWindowHandle);
      return GetTextureSetFileNamesDialog(windowHandle, out fileNames);
    }

    /// <summary>
    /// Show standard rhino file open dialog box.
    /// </summary>
    /// <param name="parentWindowHandle"></param>
    /// <param name="fileNames"></param>
    /// <returns></returns>
    public static bool GetTextureSetFileNamesDialog(IWin32Window parentWindowHandle, out string[] fileNames)
    {
      // A null parent falls back to the main Rhino window.
      var hWndParent = parentWindowHandle ?? UI.Windows.MainRhinoWindow();

      fileNames = FileDialog.GetTextureSetFileNames(hWndParent);
      // Any non-null array counts as success, including an empty one.
      return fileNames != null;
    }
    #endregion

    #region Conversion operators
    /// <summary>
    /// Throws on a null image. The object initializer runs after the constructor has seeded every
    /// field, and its assignments run in the listed order. Assigning FileName first therefore loads
    /// that file and stores its width and height before the other settings are written. Rotation is
    /// converted from radians to degrees, so pi/2 becomes 90.
    /// </summary>
    public static RenderTexture FromMaterialImage(MaterialImage image)
    {
      if (image == null)
        throw new ArgumentNullException(nameof(image));

      return new FlamingoRenderTexture
      {
        FileName = image.FileName,
        TileSize = new Point2f(image.TileWidth, image.TileHeight),
        Offset = new Point2f(image.OffsetX, image.OffsetY),
        Rotation = (float)RhinoMath.ToDegrees(image.Rotation),
        LockAspectRatio = image.LockAspectRatio,
        BaseColorChannelEnabled = image.BaseColorChannelEnabled,
        HighlightColorChannelEnabled = image.HighlightColorChannelEnabled,
        HighlightIntensityChannelEnabled = image.HighlightIntensityChannelEnabled,
        HighlightShininessChannelEnabled = image.HighlightShininessChannelEnabled,
        HighlightShininessYChannelEnabled = image.HighlightShininessYChannelEnabled,
        TransparencyChannelEnabled = image.TransparencyChannelEnabled,
        TranslucencyChannelEnabled = image.TranslucencyChannelEnabled,
        AttenuationChannelEnabled = image.AttenuationChannelEnabled,
        MappingType = image.MappingType,
        TransparencyMask = image.TransparencyMask,
        TransparentMaskEnabled = image.TransparentMaskEnabled,
        TransparencyMaskBlur = image.TransparencyMaskBlur,
        TransparencyMaskColor = image.TransparencyMaskColor,
        TransparencyColorChannelEnabled = image.TransparentColorChannelEnabled,
        TransparencyMaskSensitivity = image.TransparencyMaskSensitivity,
        AlphaMin = image.AlphaMin,
        AlphaMax = image.AlphaMax,
        ReverseMaskEnabled = image.ReverseMaskEnabled,
        DisplacementInMeters = image.DisplacementInMeters,
        DisplacementInZDirection = image.DisplacementInZDirection,
        EdgeLengthInMeters = image.EdgeLengthInMeters,
        Strength = image.Strength,
        NormalMapStrength = image.NormalMapStrength,
        Bump = image.Bump,
        InvertedChannels = image.InvertedChannels
      };
    }

    /// <summary>
    /// Copies every property into a new MaterialImage, with MirrorTiles always false and rotation
    /// converted from degrees to radians, so 90 becomes about 1.5708. Initialize with FileName runs
    /// last, after every setting has been assigned.
    /// </summary>
    public MaterialImage ToMaterialImage()
    {
      // TileSize and Offset are read once into locals, so each Interop field lookup runs only
      // once.
      var tile_size = TileSize;
      var offset = Offset;

      var image = new MaterialImage
      {
        TileWidth = tile_size.X,
        TileHeight = tile_size.Y,
        OffsetX = offset.X,
        OffsetY = offset.Y,

        Rotation = (float)RhinoMath.ToRadians(Rotation),

        LockAspectRatio = LockAspectRatio,
        MirrorTiles = false,

        BaseColorChannelEnabled = BaseColorChannelEnabled,
        HighlightColorChannelEnabled = HighlightColorChannelEnabled,
        HighlightIntensityChannelEnabled = HighlightIntensityChannelEnabled,
        HighlightShininessChannelEnabled = HighlightShininessChannelEnabled,
        HighlightShininessYChannelEnabled = HighlightShininessYChannelEnabled,
        TransparencyChannelEnabled = TransparencyChannelEnabled,
        TranslucencyChannelEnabled = TranslucencyChannelEnabled,
        AttenuationChannelEnabled = AttenuationChannelEnabled,
        MappingType = MappingType,
        TransparencyMask = TransparencyMask,
        TransparentMaskEnabled = TransparentMaskEnabled,
        TransparencyMaskBlur = TransparencyMaskBlur,
        TransparencyMaskColor = TransparencyMaskColor,
        TransparentColorChannelEnabled = TransparencyColorChannelEnabled,
        TransparencyMaskSensitivity = TransparencyMaskSensitivity,
        AlphaMin = AlphaMin,
        AlphaMax = AlphaMax,
        ReverseMaskEnabled = ReverseMaskEnabled,
        DisplacementInMeters = DisplacementInMeters,
        DisplacementInZDirection = DisplacementInZDirection,
        EdgeLengthInMeters = EdgeLengthInMeters,
        Strength = Strength,
        NormalMapStrength = NormalMapStrength,
        Bump = Bump,
        InvertedChannels = InvertedChannels
      };

      image.Initialize(FileName);
      return image;
    }

    /// <summary>
    /// Fills a SimulatedTexture for this texture through the interop layer, then builds a standard
    /// Rhino bitmap texture from the simulation.
    /// </summary>
    public RenderTexture ToBitmapTexture()
    {
      var simulation = new SimulatedTexture();
      Interop.InteropSimulateTexture(this, ref simulation, true);
      return RenderTexture.NewBitmapTexture(simulation);
    }
    #endregion

    #region Default values

    /// <summary>
    /// Example: with a meters scale of 1000 the default tile size is 10 / 1000 = 0.01. With no
    /// Flamingo document the scale is 1 and the size is 10.
    /// </summary>
    public float DefaultTileSize
    {
      get
      {
        const float v = 10.0f;
        return ToMetersValue(v);
      }
    }

    /// <summary>
    /// Returns 1 when there is no active document or no Flamingo document for it, so
    /// ToRhinoDocValue returns its input unchanged.
    /// </summary>
    public float ToRhinoScale
    {
      get
      {
        // Assume that the active view is what is getting rendered
        // Rhino does not register scale per view...
        var doc = RhinoDoc.ActiveDoc;
        if (doc == null)
          return 1.0f;

        var fdoc = FlamingoDoc.FromRhinoDoc(doc);
        if (fdoc == null)
          return 1.0f;

        return (float)fdoc.ToRhinoScale;
      }
    }

    /// <summary>
    /// Returns 1 in the same cases as ToRhinoScale, so ToMetersValue and DefaultTileSize then use
    /// their inputs unchanged.
    /// </summary>
    public float ToMetersScale
    {
      get
      {
        // Assume that the active view is what is getting rendered
        // Rhino does not register scale per view...
        var doc = RhinoDoc.ActiveDoc;
        if (doc == null)
          return 1.0f;

        var fdoc = FlamingoDoc.FromRhinoDoc(doc);
        if (fdoc == null)
          return 1.0f;

        return (float)fdoc.ToMetersScale;
      }
    }
    #endregion

    #region Properties
    public string FileName
    {
      // Returns an empty string when the field is missing.
      get
      {
        var filePath = string.Empty;
        return Fields.TryGetValue(Keys.FileName, out filePath)
          ? filePath
          : string.Empty;
      }
      set
      {
        // Ordinal, case-sensitive comparison. Assigning the current name again returns early
        // without reloading the image or touching Width and Height.
        if (string.Equals(value, FileName, StringComparison.Ordinal))
          return;

        var width = 0;
        var height = 0;

        // A null, empty or whitespace name stores 0 for both Width and Height without opening any
        // image.
        if (!string.IsNullOrWhiteSpace(value))
        {
          // The ImageMap is used only to read the pixel size and is disposed as soon as the size
          // has been read.
          using (var image = new ImageMap())
          {
            image.Initialize(value);
            width = image.Width;
            height = image.Height;
          }
        }

        // Width and Height are written before the file name, so by the time the new FileName field
        // is stored they already describe the new image.
        Fields.Set(Keys.Width, width);
        Fields.Set(Keys.Height, height);

        Fields.Set(Keys.FileName, value);
        UpdateDiffuseTexture();
      }
    }

    public int Width
    {
      // Returns 0 when the field is missing; the value changes only when FileName is assigned.
      get
      {
        var width = 0;
        return Fields.TryGetValue(Keys.Width, out width)
          ? width
          : 0;
      }
    }

    public int Height
    {
      // Returns 0 when the field is missing; the value changes only when FileName is assigned.
      get
      {
        var height = 0;
        return Fields.TryGetValue(Keys.Height, out height)
          ? height
          : 0;
      }
    }

    /// <summary>
    /// Gets or sets the texture offset using float and not double
    /// </summary>
    public Point2f Offset
    {
      // Read through the interop helper as Point2f, although the field holds a Point2d. A failed
      // lookup gives (0, 0).
      get
      {
        Point2f scale;
        return Interop.TryGetFieldValue(this, Keys.Offset, out scale)
          ? scale
          : new Point2f(0f, 0f);
      }
      set
      {
        // Widened to Point2d to match the type the constructor registered.
        Fields.Set(Keys.Offset, new Point2d(value.X, value.Y));
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the angle of rotation, in degrees, around the center of a texture.
    /// </summary>
    public float Rotation
    {
      get
      {
        var rotation = 0.0f;
        // Degrees; 0 when the field is missing.
        return Fields.TryGetValue(Keys.Rotation, out rotation)
          ? rotation
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.Rotation, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the texture tile size to allow higher resolution textures to tile.
    /// </summary>
    public Point2f TileSize
    {
      get
      {
        // Unlike Offset, the lookup's success flag is ignored, so the result is whatever the
        // interop call leaves in size.
        Point2f size;
        Interop.TryGetFieldValue(this, Keys.TileSize, out size);
        return size;
      }
      set
      {
        // Stored as Point2d to match the constructor's field type.
        Fields.Set(Keys.TileSize, new Point2d(value.X, value.Y));
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should keep its current aspect ratio.
    /// </summary>
    public bool LockAspectRatio
    {
      get
      {
        var lockAspectRatio = true;
        // Defaults to true when the field is missing: a failed lookup makes the left operand true.
        return !Fields.TryGetValue(Keys.LockAspectRatio, out lockAspectRatio) || lockAspectRatio;
      }
      set
      {
        Fields.Set(Keys.LockAspectRatio, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the transparency masking type for this image
    /// If any other value then Color or alpha, the value is None
    /// </summary>
    public FlamingoImageTransparencyMaskingType TransparencyMask
    {
      // A missing field gives AlphaChannel. Stored 1 gives Color, stored 0 gives None, and any
      // other integer such as 2 or 7 gives AlphaChannel.
      get
      {
        var mask = 0;
        if (!Fields.TryGetValue(Keys.TransparencyMask, out mask))
          return FlamingoImageTransparencyMaskingType.AlphaChannel;
        switch (mask)
        {
          case 1:
            return FlamingoImageTransparencyMaskingType.Color;
          case 0:
            return FlamingoImageTransparencyMaskingType.None;
          default:
            return FlamingoImageTransparencyMaskingType.AlphaChannel;
        }
      }
      set
      {
        // Stores the enum's numeric value, which the getter maps back through the switch.
        Fields.Set(Keys.TransparencyMask, (int)value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should be used as a base color (diffuse) channel map.
    /// </summary>
    public bool BaseColorChannelEnabled
    {
      get
      {
        var channelsActive = false;
        // False when the field is missing or holds false; every channel flag below reads the same
        // way.
        return Fields.TryGetValue(Keys.BaseColorChannelEnabled, out channelsActive) && channelsActive;
      }
      set
      {
        Fields.Set(Keys.BaseColorChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should be used as a highlight color (diffuse) channel map.
    /// </summary>
    public bool HighlightColorChannelEnabled
    {
      get
      {
        var channelsActive = false;
        // Same pattern as BaseColorChannelEnabled: a missing field counts as disabled.
        return Fields.TryGetValue(Keys.HighlightColorChannelEnabled, out channelsActive) && channelsActive;
      }
      set
      {
        Fields.Set(Keys.HighlightColorChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should be used as a highlight intensity (diffuse) channel map.
    /// </summary>
    public bool HighlightIntensityChannelEnabled
    {
      get
      {
        var channelsActive = false;
        // A missing field counts as disabled.
        return Fields.TryGetValue(Keys.HighlightIntensityChannelEnabled, out channelsActive) && channelsActive;
      }
      set
      {
        Fields.Set(Keys.HighlightIntensityChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should be used as a highlight shininess (diffuse) channel map.
    /// </summary>
    public bool HighlightShininessChannelEnabled
    {
      get
      {
        var channelsActive = false;
        // A missing field counts as disabled.
        return Fields.TryGetValue(Keys.HighlightShininessChannelEnabled, out channelsActive) && channelsActive;
      }
      set
      {
        Fields.Set(Keys.HighlightShininessChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should be used as a highlight shininess Y (diffuse) channel map.
    /// </summary>
    public bool HighlightShininessYChannelEnabled
    {
      get
      {
        var channelsActive = false;
        // A missing field counts as disabled.
        return Fields.TryGetValue(Keys.HighlightShininessYChannelEnabled, out channelsActive) && channelsActive;
      }
      set
      {
        Fields.Set(Keys.HighlightShininessYChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should be used as a transparency channel map.
    /// </summary>
    public bool TransparencyChannelEnabled
    {
      get
      {
        var channelsActive = false;
        // A missing field counts as disabled.
        return Fields.TryGetValue(Keys.TransparencyChannelEnabled, out channelsActive) && channelsActive;
      }
      set
      {
        Fields.Set(Keys.TransparencyChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should be used as a translucency channel map.
    /// </summary>
    public bool TranslucencyChannelEnabled
    {
      get
      {
        var channelsActive = false;
        // A missing field counts as disabled.
        return Fields.TryGetValue(Keys.TranslucencyChannelEnabled, out channelsActive) && channelsActive;
      }
      set
      {
        Fields.Set(Keys.TranslucencyChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether the image should be used as an attenuation channel map.
    /// </summary>
    public bool AttenuationChannelEnabled
    {
      get
      {
        var channelsActive = false;
        // A missing field counts as disabled.
        return Fields.TryGetValue(Keys.AttenuationChannelEnabled, out channelsActive) && channelsActive;
      }
      set
      {
        Fields.Set(Keys.AttenuationChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether this image is mapped using standard coordinates or cube environment lighting.
    /// </summary>
    public FlamingoMaterialImageMapping MappingType
    {
      // A missing field gives Standard. Stored 1 or 2 is cast straight to the enum, and any other
      // integer, including 0 or a negative, gives Standard.
      get
      {
        var mapping = 0;
        if (!Fields.TryGetValue(Keys.MappingType, out mapping))
          return FlamingoMaterialImageMapping.Standard;
        switch (mapping)
        {
          case 1:
          case 2:
            return (FlamingoMaterialImageMapping)mapping;
          default:
            return FlamingoMaterialImageMapping.Standard;
        }
      }
      set
      {
        Fields.Set(Keys.MappingType, (int)value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the displacement value in meters.
    /// </summary>
    public float DisplacementInMeters
    {
      get
      {
        // 0 when the field is missing, as with the other float settings below.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.DisplacementInMeters, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.DisplacementInMeters, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the amount of blur to add when using mask
    /// </summary>
    public float TransparencyMaskBlur
    {
      get
      {
        // 0 when the field is missing.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.TransparencyMaskBlur, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.TransparencyMaskBlur, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the value of transparent color to use for texture masking
    /// </summary>
    public Color TransparencyMaskColor
    {
      get
      {
        // The lookup's success flag is ignored, so the result is whatever TryGetValue writes to
        // its out parameter.
        var value = Color.Empty;
        Fields.TryGetValue(Keys.TransparencyMaskColor, out value);
        return value;
      }
      set
      {
        Fields.Set(Keys.TransparencyMaskColor, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether to allow transparency from the transparent color when materials go though masking
    /// </summary>
    public bool TransparencyColorChannelEnabled
    {
      get
      {
        // Stored under the transparent-color-channel-enabled key; false when the field is missing.
        var value = false;
        return Fields.TryGetValue(Keys.TransparencyColorChannelEnabled, out value) && value;
      }
      set
      {
        Fields.Set(Keys.TransparencyColorChannelEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the value of trasnparent tolerance to use for texture masking
    /// </summary>
    public float AlphaMin
    {
      get
      {
        // 0 when the field is missing.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.AlphaMin, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.AlphaMin, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the maximum value of transparent tolerance to use for texture masking
    /// </summary>
    public float AlphaMax
    {
      get
      {
        // Also 0 when the field is missing, so a missing minimum and a missing maximum read as the
        // same value.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.AlphaMax, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.AlphaMax, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the value of trasnparent tolerance to use for texture masking
    /// </summary>
    public float TransparencyMaskSensitivity
    {
      get
      {
        // Stored under the mask-sensitivity key; 0 when the field is missing.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.TransparencyMaskSensitivity, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.TransparencyMaskSensitivity, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether to inverse the mask effect
    /// </summary>
    public bool ReverseMaskEnabled
    {
      get
      {
        // False when the field is missing.
        var value = false;
        return Fields.TryGetValue(Keys.ReverseMaskEnabled, out value) && value;
      }
      set
      {
        Fields.Set(Keys.ReverseMaskEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets whether to use mask on transparency channel
    /// </summary>
    public bool TransparentMaskEnabled
    {
      get
      {
        // False when the field is missing.
        var value = false;
        return Fields.TryGetValue(Keys.TransparentMaskEnabled, out value) && value;
      }
      set
      {
        Fields.Set(Keys.TransparentMaskEnabled, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the displacement value in z direction.
    /// </summary>
    public float DisplacementInZDirection
    {
      get
      {
        // 0 when the field is missing.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.DisplacementInZDirection, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.DisplacementInZDirection, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the maximum edge length in meters.
    /// </summary>
    public float EdgeLengthInMeters
    {
      get
      {
        // 0 when the field is missing.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.EdgeLengthInMeters, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.EdgeLengthInMeters, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the color strength.
    /// </summary>
    public float Strength
    {
      get
      {
        // 0 when the field is missing.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.Strength, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.Strength, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the normal map strength.
    /// </summary>
    public float NormalMapStrength
    {
      get
      {
        // Has its own field, separate from Strength; 0 when missing.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.NormalMapStrength, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.NormalMapStrength, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// Gets or sets the bump.
    /// </summary>
    public float Bump
    {
      get
      {
        // 0 when the field is missing.
        var value = 0.0f;
        return Fields.TryGetValue(Keys.Bump, out value)
          ? value
          : 0.0f;
      }
      set
      {
        Fields.Set(Keys.Bump, value);
        UpdateDiffuseTexture();
      }
    }

    /// <summary>
    /// False when the field is missing; the setter stores the flag and calls UpdateDiffuseTexture
    /// like every other setter.
    /// </summary>
    public bool InvertedChannels
    {
      get
      {
        var channelsInverted = false;
        return Fields.TryGetValue(Keys.InvertedChannels, out channelsInverted) && channelsInverted;
      }
      set
      {
        Fields.Set(Keys.InvertedChannels, value);
        UpdateDiffuseTexture();
      }
    }
    #endregion
  }
}
