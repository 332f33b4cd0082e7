/*
 * Wraps a native Flamingo material handle and moves its settings between Rhino materials, render
 * materials, files and thumbnails. Static helpers load a material file into a new instance and can
 * register it in a Rhino document as a render material. FromRhinoMaterial and ToRhinoMaterial
 * convert colors, highlight, shine and transparency with fixed formulas. Every property reads or
 * writes the native object through ConstPointer or NonConstPointer, so values always come from
 * native state. Some nodes hold a tree of sub-materials, and the tree position set on the native
 * object decides which node later property reads see.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Flamingo.Geometry;
using Rhino;
using Rhino.DocObjects;
using Rhino.Render;
using Rhino.Runtime;
using _Rhino = Rhino.Runtime;

namespace Flamingo.DocObjects
{
  public sealed class FlamingoMaterial : FlamingoObject
  {
    /// <summary>
    /// Cached result of DefaultMaterial; built on first access and returned on every later access.
    /// </summary>
    private static FlamingoMaterial g_default_material;

    /// <summary>
    /// Slot numbers passed to the native string get/set calls to select the name string or the
    /// file-name string.
    /// </summary>
    private const int idxName = 0;
    private const int idxFileName = 1;

    #region statics

    /// <summary>
    /// Loads a material file into a new wrapper; returns null when the path cannot be resolved or
    /// the native loader returns a zero pointer.
    /// </summary>
    public static FlamingoMaterial FromFile(string fileName, bool useFindFile = true)
    {
      string sFullPath = fileName;
      // With useFindFile false the name is used as a path exactly as given; otherwise
      // Toolkit.FindFile resolves it first.
      if (useFindFile)
      {
        sFullPath = Toolkit.FindFile(fileName);
      }
      // Both an unresolved name and an empty input end here, before anything reaches native code.
      if (string.IsNullOrWhiteSpace(sFullPath))
      {
        return null;
      }
      IntPtr pFlamingoMaterial = UnsafeNativeMethods.CArMaterial_FromFile(sFullPath);
      FlamingoMaterial rc = null;
      if (pFlamingoMaterial != IntPtr.Zero)
      {
        rc = new FlamingoMaterial(pFlamingoMaterial);
      }
      return rc;
    }

    /// <summary>
    /// Loads a material file, converts it to a FlamingoRenderMaterial, adds that to the document
    /// and returns its Id, or Guid.Empty if loading or conversion fails.
    /// </summary>
    public static Guid ImportMaterialFile(string fileName, RhinoDoc rhinoDoc, bool useFindFile = true)
    {
      // The loaded material is only needed to build the render material, so the using block
      // disposes it when this method returns.
      using (FlamingoMaterial flamingoMaterial = FromFile(fileName, useFindFile))
      {
        if (flamingoMaterial == null)
        {
          return Guid.Empty;
        }

        FlamingoRenderMaterial renderMaterial = FlamingoRenderMaterial.CreateFromFlamingoMaterial(flamingoMaterial);
        if (renderMaterial == null)
        {
          return Guid.Empty;
        }

        string sName = flamingoMaterial.Name;
        // When the file carries no name, the file name without its extension is used instead, for
        // example "oak.mat" becomes "oak", and it is written back to the loaded material too.
        if (string.IsNullOrWhiteSpace(sName))
        {
          sName = Path.GetFileNameWithoutExtension(fileName);
          if (!string.IsNullOrWhiteSpace(sName))
          {
            flamingoMaterial.Name = sName;
          }
        }
        // The render material keeps its own name from CreateFromFlamingoMaterial when no usable
        // name was found.
        if (!string.IsNullOrWhiteSpace(sName))
        {
          renderMaterial.Name = sName;
        }

        // The render material's Id is read after it is added, and the method returns that value.
        rhinoDoc.RenderMaterials.Add(renderMaterial);
        return renderMaterial.Id;
      }
    }

    #endregion

    #region members

    /// <summary>
    /// Gets the default material.
    /// </summary>
    /// <value>
    /// The default material.
    /// </value>
    public static FlamingoMaterial DefaultMaterial
    {
      get
      {
        if (g_default_material != null)
        {
          return g_default_material;
        }
        // Built from Rhino's default Material through the Material constructor, so it gets the
        // same conversion as any other Rhino material.
        g_default_material = new FlamingoMaterial(Material.DefaultMaterial);

        return g_default_material;
      }
    }

    #endregion

    #region overrides

    /// <summary>
    /// Hands the source pointer to the native constructor, which creates the native material from
    /// it.
    /// </summary>
    internal override IntPtr NativeNew(IntPtr source)
    {
      return UnsafeNativeMethods.CArMaterial_New(source);
    }

    internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
    {
      throw new NotImplementedException();
    }

    internal override void NativeDelete(IntPtr pointer)
    {
      UnsafeNativeMethods.CArMaterial_Delete(pointer);
    }

    /// <summary>
    /// The native call writes the XML text into the string object that outputString points to.
    /// </summary>
    internal override void NativeToXmlString(IntPtr constPointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr outputString)
    {
      UnsafeNativeMethods.CArMaterial_ToXmlString(constPointer, includeHeader, outputString);
    }

    internal override bool NativeFromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string _string)
    {
      return UnsafeNativeMethods.CArMaterial_FromXmlString(pointer, _string);
    }

    internal override IntPtr NativeToXmlWriter(IntPtr doc, [MarshalAs(UnmanagedType.U1)] bool compress)
    {
      return UnsafeNativeMethods.CArMaterial_ToXmlWriter(doc, compress);
    }

    /// <summary>
    /// Passes the managed buffer and its length, given in lenght, to the native parser, which fills
    /// the material at p.
    /// </summary>
    internal override bool NativeFromBytes(IntPtr p, [In, Out] byte[] bytes, int lenght)
    {
      return UnsafeNativeMethods.CArMaterial_FromBytes(p, bytes, lenght);
    }

    /// <summary>
    /// Does the same native write as ToFile(string, bool), with compressed chosen by the caller.
    /// </summary>
    public override bool WriteToFile(string fileName, bool compressed)
    {
      return UnsafeNativeMethods.CArMaterial_ToFile(ConstPointer, fileName, compressed);
    }

    #endregion

    #region constructors

    /// <summary>
    /// Wraps an existing native material, such as the one returned by the native file loader in
    /// FromFile.
    /// </summary>
    private FlamingoMaterial(IntPtr ptr)
      : base(false, IntPtr.Zero, ptr, IntPtr.Zero)
    {
      Id = Guid.Empty;
      ConstructBumpPatterns();
    }

    public FlamingoMaterial()
      : base(false, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
    {
      Id = Guid.Empty;
      ConstructBumpPatterns();
    }

    /// <summary>
    /// Copies colors, highlight, transparency and textures from the Rhino material through
    /// FromRhinoMaterial after the bump patterns exist.
    /// </summary>
    public FlamingoMaterial(Material material)
      : base(false, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
    {
      Id = Guid.Empty;
      ConstructBumpPatterns();
      FromRhinoMaterial(material);
      ConstructBumpPatterns();
    }

    /// <summary>
    /// Bump patterns are built before FromRhinoRenderMaterial because that method sets their lock
    /// flags.
    /// </summary>
    public FlamingoMaterial(RenderMaterial material)
      : base(false, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
    {
      ConstructBumpPatterns();
      Id = Guid.Empty;
      FromRhinoRenderMaterial(material);
    }

    /// <summary>
    /// Each bump pattern is bound to this material and one pattern type; the five are replaced
    /// whenever this runs.
    /// </summary>
    private void ConstructBumpPatterns()
    {
      Sandpaper = new FlamingoMaterialBumpPattern(this, FlamingoMaterialBumpPatternType.Sandpaper);
      Rubble = new FlamingoMaterialBumpPattern(this, FlamingoMaterialBumpPatternType.Rubble);
      Pyramid = new FlamingoMaterialBumpPattern(this, FlamingoMaterialBumpPatternType.Pyramid);
      Wrinkled = new FlamingoMaterialBumpPattern(this, FlamingoMaterialBumpPatternType.Wrinkled);
      Marbled = new FlamingoMaterialBumpPattern(this, FlamingoMaterialBumpPatternType.Marbled);
    }

    #endregion

    #region public methods

    /// <summary>
    /// Writes compressed output by default.
    /// </summary>
    public bool ToFile(string fileName)
    {
      return ToFile(fileName, true);
    }

    public bool ToFile(string fileName, bool asCompressedFile)
    {
      return UnsafeNativeMethods.CArMaterial_ToFile(ConstPointer, fileName, asCompressedFile);
    }

    /// <summary>
    /// Reads a render material by first simulating it as a plain Rhino Material, then converting
    /// that; a null input leaves this material unchanged.
    /// </summary>
    public void FromRhinoRenderMaterial(RenderMaterial renderMaterial)
    {
      if (renderMaterial == null) { return; }

      Material rhinoMaterial = new Material();
      renderMaterial.SimulateMaterial(ref rhinoMaterial, true);
      FromRhinoMaterial(rhinoMaterial);

      // Backwards compatibility. FlamingoMaterial no longer stores these per-materail states, the render mateiral stores them.
      bool setting;
      // A lock flag is changed only when the render material has that field; otherwise the pattern
      // keeps its current value.
      if (renderMaterial.Fields.TryGetValue(FlamingoRenderMaterial.Keys.SandpaperLockScaleAspectRatio, out setting))
      {
        Sandpaper.LockScaleAspectRatio = setting;
      }
      if (renderMaterial.Fields.TryGetValue(FlamingoRenderMaterial.Keys.RubbleLockScaleAspectRatio, out setting))
      {
        Rubble.LockScaleAspectRatio = setting;
      }
      if (renderMaterial.Fields.TryGetValue(FlamingoRenderMaterial.Keys.PyramidLockScaleAspectRatio, out setting))
      {
        Pyramid.LockScaleAspectRatio = setting;
      }
      if (renderMaterial.Fields.TryGetValue(FlamingoRenderMaterial.Keys.WrinkledLockScaleAspectRatio, out setting))
      {
        Wrinkled.LockScaleAspectRatio = setting;
      }
      if (renderMaterial.Fields.TryGetValue(FlamingoRenderMaterial.Keys.MarbledLockScaleAspectRatio, out setting))
      {
        Marbled.LockScaleAspectRatio = setting;
      }

      // The temporary Material built for the simulation is disposed only after the conversion and
      // the field reads are done.
      rhinoMaterial.Dispose();
    }

    /// <summary>
    /// Sync to rhino material attributes
    /// </summary>
    public void FromRhinoMaterial(Material material)
    {
      // Maps Rhino shine and reflectivity onto highlight intensity and shininess. For example,
      // Shine at half of MaxShine with Reflectivity 0.3 gives an intensity of 0.5 * 0.5 + 0.3 =
      // 0.55 and a shininess of 0.5 + 0.3 = 0.8, each capped at 1.
      UseTransparencyColor = true;
      Transparency = (float)material.Transparency;
      Color = material.DiffuseColor.ToColor4F();
      // base highlight colors on specular color
      HighlightColor = material.SpecularColor.ToColor4F();

      // Shine contributes half its normalized value to intensity, and reflectivity contributes all
      // of it.
      HighlightIntensity = (float)(material.Shine / Material.MaxShine) * 0.5f + (float)(material.Reflectivity);
      HighlightIntensity = Math.Min(1.0f, HighlightIntensity);

      Shininess = Math.Min(1.0f, (float)(material.Shine / Material.MaxShine) + (float)(material.Reflectivity));
      Shininess = Math.Min(1.0f, Shininess);

      Transparency = (float)material.Transparency;
      TransparencyColor = material.TransparentColor.ToColor4F();
      IndexOfRefraction = (float)material.IndexOfRefraction;
      // With Fresnel on, the current shininess and intensity are read back and scaled to a fifth,
      // so 0.8 and 0.55 become 0.16 and 0.11.
      if (material.FresnelReflections)
      {
        // enable fresnel for material
        Fresnel = 1.0f;
        float shine = Shininess * 0.2f;
        Shininess = Math.Min(1.0f, shine);
        float intensity = HighlightIntensity * 0.2f;
        HighlightIntensity = intensity;
      }
      else
      {
        Fresnel = 0.5f;
      }
      // Textures are loaded last, after all scalar and color settings have been applied.
      LoadRhinoTextures(material);
    }

    /// <summary>
    /// Prepares one MaterialImage from a Rhino texture; returns false for a missing or disabled
    /// texture, an unresolvable file, or an image that fails to initialize.
    /// </summary>
    private bool LoadRhinoTextureFromFile(Texture texture, MaterialImage image)
    {
      if (texture == null || !texture.Enabled)
      {
        return false;
      }

      string embedded;
      // Asks the active document's bitmap table for the texture's file; the path it gives back, if
      // any, is used before a file search.
      RhinoDoc.ActiveDoc.Bitmaps.Find(texture.FileName, true, out embedded);

      string fn = embedded;
      if (string.IsNullOrEmpty(fn))
      {
        fn = Toolkit.FindFile(texture.FileName);
      }

      if (string.IsNullOrWhiteSpace(fn))
        return false;

      // Linked is set before Initialize is called with the file path.
      image.Linked = true;
      if (!image.Initialize(fn))
        return false;
      image.MappingChannel = texture.MappingChannelId;

      return true;
    }

    /// <summary>
    /// Fills image slots in order, starting at slot 0, so that no empty slot comes before a filled
    /// one.
    /// </summary>
    private void LoadRhinoTextures(Material material)
    {
      if (material == null)
        return;

      // idx moves forward only when an image is actually stored, so a bump texture goes to slot 0
      // when there is no bitmap texture and to slot 1 when there is one.
      int idx = 0;
      using (var image = new MaterialImage())
      {
        if (LoadRhinoTextureFromFile(material.GetBitmapTexture(), image))
        {
          image.Strength = 1.0f;
          image.TransparencyMask = FlamingoImageTransparencyMaskingType.AlphaChannel;
          // The alpha mask is turned on only when the Rhino material also has a transparency
          // texture.
          image.TransparentMaskEnabled = material.GetTransparencyTexture() != null;
          if (SetImage((FlamingoMaterialImageIndex)idx, image))
          {
            ++idx;
          }
        }
      }

      using (var image = new MaterialImage())
      {
        if (LoadRhinoTextureFromFile(material.GetBumpTexture(), image))
        {
          // A bump image adds no color (Strength 0) and bumps at half strength.
          image.Strength = 0.0f;
          image.Bump = 0.5f;
          if (SetImage((FlamingoMaterialImageIndex)idx, image))
          {
            ++idx;
          }
        }
      }      
    }

    /// <summary>
    /// Returns the thumbnail bitmap as a managed copy of its bytes, or
    /// null if the material has no thumbnail.
    /// </summary>
    /// <returns></returns>
    public byte[] ThumbnailBitmapBytes()
    {
      int length = 0;
      // The native call returns a pointer to the thumbnail data and sets length to its byte count;
      // a zero pointer means there is no thumbnail.
      IntPtr unmanagedPointerToBitmapBytes = UnsafeNativeMethods.CArMaterial_ThumbnailBytes(ConstPointer, ref length);
      if (unmanagedPointerToBitmapBytes == IntPtr.Zero)
        return null;

      // Copy to a managed array
      byte[] bytes = new byte[length];
      // The bytes are copied into a managed array, so the result does not refer to native memory.
      Marshal.Copy(unmanagedPointerToBitmapBytes, bytes, 0, length);
      return bytes;
    }

    /// <summary>
    /// Returns the thumbnail bitmap as a stream of bytes. Dispose this
    /// stream when you are finished with it.
    /// </summary>
    /// <returns></returns>
    public MemoryStream ThumbnailBitmapStream()
    {
      var bytes = ThumbnailBitmapBytes();
      if (bytes == null)
        return null;

      return new MemoryStream(bytes);
    }

    /// <summary>
    /// Returns the thumbnail as a .NET Bitmap object.
    /// Remember to dispose this!
    /// </summary>
    /// <returns></returns>
    public Bitmap ExtractThumbnailBitmap()
    {
      MemoryStream stream = null;
      Bitmap bitmap = null;

      try
      {
        // Returns null when there is no thumbnail, when decoding throws, or when the decoded image
        // is not a Bitmap.
        stream = ThumbnailBitmapStream();
        if (stream != null)
        {
          bitmap = System.Drawing.Image.FromStream(stream) as Bitmap;
        }
      }
      catch
      {
        if (stream != null)
        {
          stream.Dispose();
        }

        if (bitmap != null)
        {
          bitmap.Dispose();
        }

        bitmap = null;
      }
      return bitmap;
    }

    public void SetThumbnail(Bitmap bitmap)
    {
      byte[] bytes = null;
      if (bitmap != null)
      {
        using (MemoryStream memoryStream = new MemoryStream())
        {
          // The image is stored as PNG bytes.
          bitmap.Save(memoryStream, ImageFormat.Png);
          bytes = memoryStream.ToArray();
        }
      }

      // A null bitmap sends a null buffer with length 0.
      UnsafeNativeMethods.CArMaterial_SetThumbnail(NonConstPointer, bytes, bytes == null ? 0 : bytes.Length);
    }

    public bool ImageExists(FlamingoMaterialImageIndex imageIndex)
    {
      // The native call returns a positive value when the slot holds an image.
      return (UnsafeNativeMethods.CArMaterial_ImageExists(ConstPointer, (int)imageIndex) > 0);
    }

    /// <summary>
    /// All images are assumed to be in FlamingoMaterialImageIndex order. There can be
    /// null images in between images. But there can not be a null image with non null
    /// images coming after it. 
    /// </summary>
    /// <param name="imageIndex"></param>
    /// <returns>returns null if there isn't an image at the index</returns>
    public MaterialImage Image(FlamingoMaterialImageIndex imageIndex)
    {
      // Invalid and empty slots return null without calling the image getter, so a non-null result
      // means the native call had an image to fill.
      if (imageIndex == FlamingoMaterialImageIndex.Invalid)
        return null;
      if (!ImageExists(imageIndex))
        return null;
      // Each call returns a new MaterialImage filled by the native getter, and the caller disposes
      // it.
      var result = new MaterialImage();
      UnsafeNativeMethods.CArMaterial_Image(ConstPointer, result.NonConstPointer, (int)imageIndex);
      return result;
    }

    /// <summary>
    /// Set the image at this index. Indexes should be sequential.
    /// An image can be set at index 5, without setting other 
    /// images at 0, 1, 2, 3, 4. However, once you set an image at
    /// index 5, you should not set more until you have set indexes 0, 1, 2, 3, 4
    /// 
    /// If image is null (a MaterialImage with a null native pointer), it will just deallocate
    /// the image at that index. 
    /// </summary>
    /// <param name="imageIndex"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    public bool SetImage(FlamingoMaterialImageIndex imageIndex, MaterialImage image)
    {
      if (imageIndex == FlamingoMaterialImageIndex.Invalid)
        return false;

      // A null image is sent as a zero pointer, which clears the slot. A positive native result
      // means success.
      return image == null ?
        UnsafeNativeMethods.CArMaterial_SetImage(NonConstPointer, (int)imageIndex, IntPtr.Zero) > 0 :
        UnsafeNativeMethods.CArMaterial_SetImage(NonConstPointer, (int)imageIndex, image.ConstPointer) > 0;
    }

    /// <summary>
    /// Get the name of the image at a particular index. An empty string
    /// is returned if there is no image at that index. 
    /// </summary>
    /// <param name="imageIndex"></param>
    /// <returns></returns>
    public string ImageName(FlamingoMaterialImageIndex imageIndex)
    {
      if (imageIndex == FlamingoMaterialImageIndex.Invalid)
        return string.Empty;
      // The native call writes the name into the wrapper's string, which is read before the
      // wrapper is disposed.
      using (var flamingoStringWrapper = new FlamingoStringWrapper())
      {
        var ptrToFlamingoString = flamingoStringWrapper.ConstPointer;
        UnsafeNativeMethods.CArMaterial_GetImageName(ConstPointer, (int)imageIndex, ptrToFlamingoString);
        return flamingoStringWrapper.ToString();
      }
    }

    /// <summary>
    /// Sets a Rhino Material from this one; a null material is skipped. A leaf gives its own color,
    /// and a non-leaf gives the average of its first and second child colors. For example, red
    /// (1,0,0,1) and blue (0,0,1,1) give (0.5,0,0.5,1).
    /// </summary>
    public void ToRhinoMaterial(RhinoDoc rhinoDoc, Material material, bool setPlugInId)
    {
      if (material == null)
      {
        return;
      }

      if (IsLeaf)
      {
        material.DiffuseColor = Color.AsSystemColor();
      }
      else
      {
        // Each Color read uses the current tree position, so the code moves to a child, reads, and
        // returns to the parent before moving to the other child. The order matters: going to
        // SecondChild from FirstChild would not reach the sibling.
        SetTreePosition(FlamingoMaterialTreePostion.FirstChild);
        var color1 = Color;
        SetTreePosition(FlamingoMaterialTreePostion.Parent);
        SetTreePosition(FlamingoMaterialTreePostion.SecondChild);
        var color2 = Color;
        SetTreePosition(FlamingoMaterialTreePostion.Parent);

        var color3 = new Rhino.Display.Color4f((color1.R + color2.R) / 2.0f, (color1.G + color2.G) / 2.0f, (color1.B + color2.B) / 2.0f, (color1.A + color2.A) / 2.0f);

        material.DiffuseColor = color3.AsSystemColor();
      }
      // Metallic highlights use the base color as the specular color, and other highlight types
      // use the highlight color.
      material.SpecularColor = (HighlightType == FlamingoMaterialHighlightType.Metallic) ?
        Color.AsSystemColor() :
        HighlightColor.AsSystemColor();
      material.ReflectionColor = material.SpecularColor;
      // Shine is shininess times intensity times MaxShine, so 0.8 and 0.55 give 0.44 of MaxShine.
      material.Shine = Shininess * Material.MaxShine * HighlightIntensity;

      // Rhino transparency is capped at 0.95. Reflectivity falls as transparency rises. For
      // example, transparency 0.2, shininess 0.8 and intensity 0.55 give 0.8 * max(0.4, 0.55) =
      // 0.44.
      material.Transparency = Math.Min(0.95f, Transparency);
      material.Reflectivity = (1.0 - Transparency) * Math.Max((double)Shininess * 0.5f, HighlightIntensity);

      // The transparent color is taken from the base color only when there is some transparency;
      // otherwise the material keeps its existing transparent color.
      if (Transparency > 0.0f)
      {
        material.TransparentColor = Color.AsSystemColor();
      }
      material.IndexOfRefraction = IndexOfRefraction;

      // An empty or whitespace name leaves the Rhino material's name unchanged.
      if (!string.IsNullOrWhiteSpace(Name))
      {
        material.Name = Name;
      }
      if (setPlugInId)
      {
        material.RenderPlugInId = FlamingoIds.PlugIn;
      }
    }

    #endregion

    /// <summary>
    /// Every constructor shown sets this to Guid.Empty; other code sets it through the internal
    /// setter.
    /// </summary>
    public Guid Id { get; internal set; }

    public string Name
    {
      get { return GetString(idxName); }
      set { UnsafeNativeMethods.CArMaterial_SetString(NonConstPointer, idxName, value); }
    }

    public string FileName
    {
      get { return GetString(idxFileName); }
      set { UnsafeNativeMethods.CArMaterial_SetString(NonConstPointer, idxFileName, value); }
    }

    /// <summary>
    /// The native template integer goes through ConvertEnum, and the setter casts the enum straight
    /// back to int.
    /// </summary>
    public FlamingoMaterialTemplate Template
    {
      get { return ConvertEnum.ToFlamingoMaterialTemplate(UnsafeNativeMethods.CArMaterial_EditorTemplate(ConstPointer)); }
      set { UnsafeNativeMethods.CArMaterial_SetEditorTemplate(NonConstPointer, (int)value); }
    }

    public float PreviewScale
    {
      get { return UnsafeNativeMethods.CArMaterial_PreviewScale(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetPreviewScale(NonConstPointer, value); }
    }

    public FlamingoMaterialNodeType NodeType
    {
      get
      {
        var result = UnsafeNativeMethods.CArMaterial_NodeType(ConstPointer);
        // Any value from Color through Invalid, or Fractal, is cast to the managed enum; any other
        // native value throws.
        if ((result >= UnsafeNativeMethods.ArMaterialNodeType.Color && result <= UnsafeNativeMethods.ArMaterialNodeType.Invalid) || result == UnsafeNativeMethods.ArMaterialNodeType.Fractal)
          return (FlamingoMaterialNodeType)result;
        throw new Exception("Unknown FlamingoMaterialNodeType");
      }
    }

    public bool IsLeaf
    {
      // A leaf has no child materials. ToRhinoMaterial uses this to decide whether to read one
      // color or average two.
      get { return UnsafeNativeMethods.CArMaterial_IsLeaf(ConstPointer) > 0; }
    }

    /// <summary>
    /// Move the leaf material pointer, and have it point at a particular pointer.
    /// This is great for playing around with the material tree in a way different from
    /// how it is created by Flamingo, but it comes at a cost. More memory is usually
    /// duplicated, because the main material maintains a sane tree, so when you ask
    /// to create a more interesting tree, memory is duplicated. If you call SetMaterialTreePtrLevelAndPath
    /// then this will no longer be the case, because you have moved the FlamingoMaterial out
    /// of a simple tree.
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool SetTreePosition(FlamingoMaterialTreePostion pos)
    {
      // A position not defined in the native enum is sent as Invalid, and the native call then
      // reports success or failure through its return value.
      var ptr = NonConstPointer;
      var p = Enum.IsDefined(typeof(UnsafeNativeMethods.CArMaterial_PtrPos), (int)pos) ? (UnsafeNativeMethods.CArMaterial_PtrPos)(int)pos : UnsafeNativeMethods.CArMaterial_PtrPos.Invalid;
      return UnsafeNativeMethods.CArMaterial_SetMaterialTreePtr(ptr, p) > 0;
    }

    /// <summary>
    /// Move the leaf material pointer to a particular level and path. Call
    /// GetMaterialTreePtrLevelAndPath to get the level and path of a
    /// FlamingoMaterial pointer.
    /// </summary>
    /// <param name="level"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool SetTreePosition(uint level, uint path)
    {
      // Level and path follow the numbering shown for TryGetTreePos below, for example level 1,
      // path 1 for node C.
      return UnsafeNativeMethods.CArMaterial_SetMaterialTreePtrLevelAndPath(NonConstPointer, level, path) > 0;
    }

    /// <summary>
    /// Return the level and path of a FlamingoMaterial pointer. 
    /// 
    /// As an example, consider this tree
    ///
    /// D
    /// |
    /// B
    /// |  \
    /// A   C
    ///
    /// argument :  pLevel     pPath
    /// A           0          1
    /// B           1          0
    /// C           1          1
    /// D           2          0
    /// 
    /// </summary>
    public bool TryGetTreePos(out uint level, out uint pos)
    {
      int rc = 0;
      // Both out values start at zero because they are passed by ref to the native call, which
      // fills them.
      level = pos = (uint)rc;
      return UnsafeNativeMethods.CArMaterial_GetMaterialTreePtr(ConstPointer, ref level, ref pos) > 0;
    }

    public float HighlightIntensity
    {
      get { return UnsafeNativeMethods.CArMaterial_HighlightIntensity(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetHighlightIntensity(NonConstPointer, value); }
    }

    public Rhino.Display.Color4f HighlightColor
    {
      get
      {
        // Each color getter starts from black, and the native call writes into it by reference.
        var color = Rhino.Display.Color4f.Black;
        UnsafeNativeMethods.CArMaterial_HighlightColor(ConstPointer, ref color);
        return color;
      }
      set { UnsafeNativeMethods.CArMaterial_SetHighlightColor(NonConstPointer, value); }
    }

    public FlamingoMaterialHighlightType HighlightType
    {
      get
      {
        var e = UnsafeNativeMethods.CArMaterial_HighlightType(ConstPointer);
        // A native value outside the Plastic..Metallic range is reported as Custom rather than
        // cast directly.
        return (e >= (int)FlamingoMaterialHighlightType.Plastic && e <= (int)FlamingoMaterialHighlightType.Metallic) ? (FlamingoMaterialHighlightType)e : FlamingoMaterialHighlightType.Custom;
      }
      set { UnsafeNativeMethods.CArMaterial_SetHighlightType(NonConstPointer, (int)value); }
    }

    public Rhino.Display.Color4f Color
    {
      get
      {
        var color = Rhino.Display.Color4f.Black;
        UnsafeNativeMethods.CArMaterial_Color(ConstPointer, ref color);
        return color;
      }
      set { UnsafeNativeMethods.CArMaterial_SetColor(NonConstPointer, value); }
    }

    public float Transparency
    {
      get { return UnsafeNativeMethods.CArMaterial_Transparency(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetTransparency(NonConstPointer, value); }
    }

    public float Translucency
    {
      get { return UnsafeNativeMethods.CArMaterial_Translucency(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetTranslucency(NonConstPointer, value); }
    }

    public float Scattering
    {
      get { return UnsafeNativeMethods.CArMaterial_Scattering(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetScattering(NonConstPointer, value); }
    }

    public float Attenuation
    {
      get { return UnsafeNativeMethods.CArMaterial_Attenuation(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetAttenuation(NonConstPointer, value); }
    }

    public float Dispersion
    {
      get { return UnsafeNativeMethods.CArMaterial_Dispersion(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetDispersion(NonConstPointer, value); }
    }

    public float DispSaturation
    {
      get { return UnsafeNativeMethods.CArMaterial_DispSaturation(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetDispSaturation(NonConstPointer, value); }
    }

    public float Glow
    {
      get { return UnsafeNativeMethods.CArMaterial_Glow(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetGlow(NonConstPointer, value); }
    }

    public bool UseTransparencyColor
    {
      // Any nonzero native value counts as true, and the setter sends 1 or 0.
      get { return UnsafeNativeMethods.CArMaterial_SpecifyTransColor(ConstPointer) != 0; }
      set { UnsafeNativeMethods.CArMaterial_SetSpecifyTransColor(NonConstPointer, (value)? 1 : 0); }
    }

    public Rhino.Display.Color4f TransparencyColor
    {
      get
      {
        var color = Rhino.Display.Color4f.Black;
        UnsafeNativeMethods.CArMaterial_TransColor(ConstPointer, ref color);
        return color;
      }
      set { UnsafeNativeMethods.CArMaterial_SetTransColor(NonConstPointer, value); }
    }

    public Rhino.Display.Color4f AverageColor
    {
      get
      {
        var color = Rhino.Display.Color4f.Black;
        // Read-only: the native material works out this color, and nothing here sets it.
        UnsafeNativeMethods.CArMaterial_AverageColor(ConstPointer, ref color);
        return color;
      }
    }

    public float IndexOfRefraction
    {
      get { return UnsafeNativeMethods.CArMaterial_IndexOfRefraction(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetIndexOfRefraction(NonConstPointer, value); }
    }
    public float Shininess
    {
      get { return UnsafeNativeMethods.CArMaterial_Shininess(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetShininess(NonConstPointer, value);  }
    }

    public bool BlurryTransparency
    {
      // The boolean properties from here on treat only positive native values as true and send 1
      // or 0.
      get { return UnsafeNativeMethods.CArMaterial_BlurryTransparency(ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArMaterial_SetBlurryTransparency(NonConstPointer, (value) ? 1 : 0); }
    }

    public MaterialReflectiveShaderType ReflectiveShader
    {
      get { return ConvertEnum.ToMaterialReflectiveShaderType(UnsafeNativeMethods.CArMaterial_ReflectiveShader(ConstPointer)); }
      set { UnsafeNativeMethods.CArMaterial_SetReflectiveShader(NonConstPointer, (int)value); }
    }

    public float Fresnel
    {
      get { return UnsafeNativeMethods.CArMaterial_Fresnel(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetFresnel(NonConstPointer, value); }
    }

    /// <summary>
    /// The five bump-pattern objects are replaced each time ConstructBumpPatterns runs.
    /// </summary>
    public FlamingoMaterialBumpPattern Sandpaper
    {
      get; private set;
    }

    public FlamingoMaterialBumpPattern Rubble
    {
      get; private set;
    }

    public FlamingoMaterialBumpPattern Pyramid
    {
      get; private set;
    }

    public FlamingoMaterialBumpPattern Wrinkled
    {
      get; private set;
    }

    public FlamingoMaterialBumpPattern Marbled
    {
      get; private set;
    }
    /// <summary>
    /// Start and stop MAgnitude of angle where material blending begins and ends 
    /// Start and Stop MSign of angle where material blending begins and ends (polar direction only)  
    /// </summary>
    public float AngularBlendStart
    {
      // Start and end are slots 0 and 1 of the same native angle pair.
      get { return UnsafeNativeMethods.CArMaterial_Angle(ConstPointer, 0); }
      set { UnsafeNativeMethods.CArMaterial_SetAngle(NonConstPointer, value, 0); }
    }

    public float AngularBlendEnd
    {
      get { return UnsafeNativeMethods.CArMaterial_Angle(ConstPointer, 1); }
      set { UnsafeNativeMethods.CArMaterial_SetAngle(NonConstPointer, value, 1); }
    }

    public Rhino.Geometry.Point3f Scale
    {
      get
      {
        // Starts at the zero point before the native call writes the scale values into it.
        var ptr = ConstPointer;
        var point = new Rhino.Geometry.Point3f(0.0f, 0.0f, 0.0f);
        UnsafeNativeMethods.CArMaterial_ScaleXYZ(ptr, ref point);
        return point;
      }
      set { UnsafeNativeMethods.CArMaterial_SetScaleXYZ(NonConstPointer, value); }
    }

    public float Weight
    {
      get { return UnsafeNativeMethods.CArMaterial_Weight(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetWeight(NonConstPointer, value); }
    }

    public float WeightY
    {
      get { return UnsafeNativeMethods.CArMaterial_WeightY(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetWeightY(NonConstPointer, value); }
    }

    public float Blend
    {
      get { return UnsafeNativeMethods.CArMaterial_Blend(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetBlend(NonConstPointer, value); }
    }

    /// <summary>
    /// This is an image that controls how to blend between material subnodes.
    /// </summary>
    public MaterialImage BlendImage
    {
      get
      {
        var ptr = ConstPointer;
        // Each read makes a new MaterialImage and has the native call fill it, so changes to it do
        // not reach the material until it is assigned back.
        var image = new MaterialImage();
        var ptrImage = image.NonConstPointer;
        UnsafeNativeMethods.CArMaterial_BlendImage(ptr, ptrImage);
        return image;
      }
      set
      {
        var ptr = NonConstPointer;
        // Assigning null sends a zero pointer for the blend image.
        var imagePtr = (value == null) ? IntPtr.Zero : value.NonConstPointer;
        UnsafeNativeMethods.CArMaterial_SetBlendImage(ptr, imagePtr);
      }

    }

    public bool BlendUseImage
    {
      get { return UnsafeNativeMethods.CArMaterial_BlendUseImage(ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArMaterial_SetBlendUseImage(NonConstPointer, (value) ? 1 : 0); }
    }

    public bool BlendUseAlpha
    {
      get { return UnsafeNativeMethods.CArMaterial_BlendUseAlpha(ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArMaterial_SetBlendUseAlpha(NonConstPointer, (value) ? 1 : 0); }
    }

    public bool BlendReverseImage
    {
      get { return UnsafeNativeMethods.CArMaterial_BlendReverseImage(ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArMaterial_SetBlendReverseImage(NonConstPointer, (value) ? 1 : 0); }
    }

    public bool BlendMirrorTiles
    {
      get { return UnsafeNativeMethods.CArMaterial_BlendMirrorTiles(ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArMaterial_SetBlendMirrorTiles(NonConstPointer, (value) ? 1 : 0); }
    }

    public float Turbulence
    {
      get { return UnsafeNativeMethods.CArMaterial_Turbulence(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetTurbulence(NonConstPointer, value); }
    }

    public bool Veneer
    {
      get { return UnsafeNativeMethods.CArMaterial_Veneer(ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArMaterial_SetVeneer(NonConstPointer, (value) ? 1 : 0); }
    }

    public float Offset
    {
      get { return UnsafeNativeMethods.CArMaterial_Offset(ConstPointer); }
      set { UnsafeNativeMethods.CArMaterial_SetOffset(NonConstPointer, value); }
    }

    /// <summary>
    /// This is the base color that the fractal image will be built from.
    /// </summary>
    public Rhino.Display.Color4f VaryColor
    {
      get
      {
        var color = Rhino.Display.Color4f.Black;
        UnsafeNativeMethods.CArMaterial_VaryColor(ConstPointer, ref color);
        return color;
      }
      set { UnsafeNativeMethods.CArMaterial_SetVaryColor(NonConstPointer, value); }
    }

    /// <summary>
    /// This is the normalized origin for the evaluation point
    /// </summary>
    public Rhino.Geometry.Point3f VaryOrigin
    {
      get
      {
        // Starts at the origin before the native call writes into it.
        var origin = Rhino.Geometry.Point3f.Origin;
        UnsafeNativeMethods.CArMaterial_VaryOrigin(ConstPointer, ref origin);
        return origin;
      }
      set { UnsafeNativeMethods.CArMaterial_SetVaryOrigin(NonConstPointer, value); }
    }

    /// <summary>
    /// Reads the string slot chosen by idxName or idxFileName into a temporary wrapper, then
    /// converts it before the wrapper is disposed.
    /// </summary>
    private string GetString(int index)
    {
      string rc;
      using (var flamingoStringWrapper = new FlamingoStringWrapper())
      {
        var ptrToFlamingoString = flamingoStringWrapper.ConstPointer;
        UnsafeNativeMethods.CArMaterial_GetString(ConstPointer, index, ptrToFlamingoString);
        rc = flamingoStringWrapper.ToString();
      }
      return rc;
    }
  }
}
