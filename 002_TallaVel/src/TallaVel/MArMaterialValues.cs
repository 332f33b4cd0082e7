using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TallaVel
{
  /// <summary>
  /// The material's values (IArMaterial and their setters), its images, thumbnail, disposal and byte form. Values are
  /// read and written on the node the tree pointer is on (SetMaterialTreePtr).
  /// </summary>
  public partial class MArMaterial
  {
    /// <summary>
    /// Setters go through here. A read-only material has a null m_ptr, and writing to it throws
    /// ConstException with the member's name.
    /// </summary>
    unsafe CArMaterial* Mutable(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArMaterial", name);
      }
      return m_ptr;
    }

    public unsafe string Name
    {
      // Every value is read and written through Current(), the node under the tree pointer. Moving
      // the tree pointer changes which node all of these refer to.
      get { return new string(m_cptr->Current()->m_szName); }
      // The name is written into the node's 128-char buffer.
      set { Module1.SetChars(Mutable("Name")->Current()->m_szName, value, 128); }
    }

    public unsafe bool IsLeaf
    {
      // A node is a leaf when it has no first child.
      get { return m_cptr->Current()->m_pChild0 == null; }
    }

    public unsafe int HighlightType
    {
      get { return m_cptr->Current()->m_iHighlightType; }
      set { Mutable("HighlightType")->Current()->m_iHighlightType = value; }
    }

    public unsafe int Veneer
    {
      get { return m_cptr->Current()->m_iVeneer; }
      set { Mutable("Veneer")->Current()->m_iVeneer = value; }
    }

    public unsafe int Octaves
    {
      get { return m_cptr->Current()->m_iOctaves; }
    }

    public unsafe int AbsoluteValue
    {
      get { return m_cptr->Current()->m_iAbsoluteValue; }
    }

    public unsafe int ReflectiveShader
    {
      get { return m_cptr->Current()->m_iReflectiveShader; }
      set { Mutable("ReflectiveShader")->Current()->m_iReflectiveShader = value; }
    }

    public unsafe int ReflectiveBounces
    {
      get { return m_cptr->Current()->m_iReflectiveBounces; }
    }

    public unsafe float HighlightIntensity
    {
      get { return m_cptr->Current()->m_fHighlightIntensity; }
      set { Mutable("HighlightIntensity")->Current()->m_fHighlightIntensity = value; }
    }

    public unsafe float Shininess
    {
      get { return m_cptr->Current()->m_fShininess; }
      set { Mutable("Shininess")->Current()->m_fShininess = value; }
    }

    public unsafe float ShininessY
    {
      get { return m_cptr->Current()->m_fShininessY; }
    }

    public unsafe float Fresnel
    {
      get { return m_cptr->Current()->m_fFresnel; }
      set { Mutable("Fresnel")->Current()->m_fFresnel = value; }
    }

    public unsafe float Transparency
    {
      get { return m_cptr->Current()->m_fTransparency; }
      set { Mutable("Transparency")->Current()->m_fTransparency = value; }
    }

    public unsafe float Translucency
    {
      get { return m_cptr->Current()->m_fTranslucency; }
      set { Mutable("Translucency")->Current()->m_fTranslucency = value; }
    }

    public unsafe float Scattering
    {
      get { return m_cptr->Current()->m_fScattering; }
      set { Mutable("Scattering")->Current()->m_fScattering = value; }
    }

    public unsafe float Attenuation
    {
      get { return m_cptr->Current()->m_fAttenuation; }
      set { Mutable("Attenuation")->Current()->m_fAttenuation = value; }
    }

    public unsafe float Dispersion
    {
      get { return m_cptr->Current()->m_fDispersion; }
      set { Mutable("Dispersion")->Current()->m_fDispersion = value; }
    }

    public unsafe float DispSaturation
    {
      get { return m_cptr->Current()->m_fDispSaturation; }
      set { Mutable("DispSaturation")->Current()->m_fDispSaturation = value; }
    }

    public unsafe float IndexOfRefraction
    {
      get { return m_cptr->Current()->m_fIndexOfRefraction; }
      set { Mutable("IndexOfRefraction")->Current()->m_fIndexOfRefraction = value; }
    }

    public unsafe float PyramidRotation
    {
      get { return m_cptr->Current()->m_fPyramidRotation; }
      set { Mutable("PyramidRotation")->Current()->m_fPyramidRotation = value; }
    }

    public unsafe float PyramidScaleX
    {
      get { return m_cptr->Current()->m_fPyramidScaleX; }
      set { Mutable("PyramidScaleX")->Current()->m_fPyramidScaleX = value; }
    }

    public unsafe float PyramidScaleY
    {
      get { return m_cptr->Current()->m_fPyramidScaleY; }
      set { Mutable("PyramidScaleY")->Current()->m_fPyramidScaleY = value; }
    }

    public unsafe float Weight
    {
      get { return m_cptr->Current()->m_fWeight; }
      set { Mutable("Weight")->Current()->m_fWeight = value; }
    }

    public unsafe float WeightY
    {
      get { return m_cptr->Current()->m_fWeightY; }
      set { Mutable("WeightY")->Current()->m_fWeightY = value; }
    }

    public unsafe float Turbulence
    {
      get { return m_cptr->Current()->m_fTurbulence; }
      set { Mutable("Turbulence")->Current()->m_fTurbulence = value; }
    }

    public unsafe float Blend
    {
      get { return m_cptr->Current()->m_fBlend; }
      set { Mutable("Blend")->Current()->m_fBlend = value; }
    }

    public unsafe float Scale
    {
      get { return m_cptr->Current()->m_fScale; }
    }

    public unsafe float Exponent
    {
      get { return m_cptr->Current()->m_fExponent; }
    }

    public unsafe float Offset
    {
      get { return m_cptr->Current()->m_fOffset; }
      set { Mutable("Offset")->Current()->m_fOffset = value; }
    }

    public unsafe float Bump
    {
      get { return m_cptr->Current()->m_fBump; }
    }

    public unsafe float Lacunarity
    {
      get { return m_cptr->Current()->m_fLacunarity; }
    }

    public unsafe float Glow
    {
      get { return m_cptr->Current()->m_fGlow; }
      set { Mutable("Glow")->Current()->m_fGlow = value; }
    }

    public unsafe bool ShininessYOn
    {
      get { return m_cptr->Current()->m_bShininessYOn != 0; }
    }

    public unsafe bool BlendUseImage
    {
      get { return m_cptr->Current()->m_bBlendUseImage != 0; }
      set { Mutable("BlendUseImage")->Current()->m_bBlendUseImage = value ? 1 : 0; }
    }

    public unsafe bool BlendUseAlpha
    {
      get { return m_cptr->Current()->m_bBlendUseAlpha != 0; }
      set { Mutable("BlendUseAlpha")->Current()->m_bBlendUseAlpha = value ? 1 : 0; }
    }

    public unsafe bool BlendReverseImage
    {
      get { return m_cptr->Current()->m_bBlendReverseImage != 0; }
      set { Mutable("BlendReverseImage")->Current()->m_bBlendReverseImage = value ? 1 : 0; }
    }

    public unsafe bool BlendMirrorTiles
    {
      get { return m_cptr->Current()->m_bBlendMirrorTiles != 0; }
      set { Mutable("BlendMirrorTiles")->Current()->m_bBlendMirrorTiles = value ? 1 : 0; }
    }

    public unsafe bool NoDaylightSource
    {
      get { return m_cptr->Current()->m_bNoDaylightSource != 0; }
    }

    public unsafe bool BlurryTransparency
    {
      get { return m_cptr->Current()->m_bBlurryTransparency != 0; }
      set { Mutable("BlurryTransparency")->Current()->m_bBlurryTransparency = value ? 1 : 0; }
    }

    public unsafe ArNxtColor Color
    {
      get { return m_cptr->Current()->m_Color; }
      set { Mutable("Color")->Current()->m_Color = value; }
    }

    public unsafe ArNxtColor HighlightColor
    {
      get { return m_cptr->Current()->m_HighlightColor; }
      set { Mutable("HighlightColor")->Current()->m_HighlightColor = value; }
    }

    public unsafe ArNxtColor VaryColor
    {
      get { return m_cptr->Current()->m_VaryColor; }
      set { Mutable("VaryColor")->Current()->m_VaryColor = value; }
    }

    public unsafe ArNxt3fVector ScaleXYZ
    {
      get { return m_cptr->Current()->m_ScaleXYZ; }
    }

    public unsafe float ScaleX
    {
      get { return m_cptr->Current()->m_ScaleXYZ.m_x; }
      set { Mutable("ScaleX")->Current()->m_ScaleXYZ.m_x = value; }
    }

    public unsafe float ScaleY
    {
      get { return m_cptr->Current()->m_ScaleXYZ.m_y; }
      set { Mutable("ScaleY")->Current()->m_ScaleXYZ.m_y = value; }
    }

    public unsafe float ScaleZ
    {
      get { return m_cptr->Current()->m_ScaleXYZ.m_z; }
      set { Mutable("ScaleZ")->Current()->m_ScaleXYZ.m_z = value; }
    }

    public unsafe ArNxt3fPoint VaryOrigin
    {
      get { return m_cptr->Current()->m_VaryOrigin; }
      set { Mutable("VaryOrigin")->Current()->m_VaryOrigin = value; }
    }

    public unsafe bool SandpaperOn
    {
      // The bump arrays are indexed by type: 0 sandpaper, 1 rubble, 2 wrinkled, 3 marbled, 4
      // pyramid.
      get { return m_cptr->Current()->m_bBumpOn[0] != 0; }
      set { Mutable("SandpaperOn")->Current()->m_bBumpOn[0] = value ? 1 : 0; }
    }

    public unsafe float SandpaperStrength
    {
      get { return BumpStrength(0); }
      set { SetBumpStrength(0, value); }
    }

    public unsafe float SandpaperScale
    {
      get { return m_cptr->Current()->m_fBumpScale[0]; }
    }

    public unsafe ArNxt3fVector SandpaperScaleXYZ
    {
      get { return BumpScale(0); }
      set { SetBumpScale(0, value); }
    }

    public unsafe bool RubbleOn
    {
      get { return m_cptr->Current()->m_bBumpOn[1] != 0; }
      set { Mutable("RubbleOn")->Current()->m_bBumpOn[1] = value ? 1 : 0; }
    }

    public unsafe float RubbleStrength
    {
      get { return BumpStrength(1); }
      set { SetBumpStrength(1, value); }
    }

    public unsafe float RubbleScale
    {
      get { return m_cptr->Current()->m_fBumpScale[1]; }
    }

    public unsafe ArNxt3fVector RubbleScaleXYZ
    {
      get { return BumpScale(1); }
      set { SetBumpScale(1, value); }
    }

    public unsafe bool WrinkledOn
    {
      get { return m_cptr->Current()->m_bBumpOn[2] != 0; }
      set { Mutable("WrinkledOn")->Current()->m_bBumpOn[2] = value ? 1 : 0; }
    }

    public unsafe float WrinkledStrength
    {
      get { return BumpStrength(2); }
      set { SetBumpStrength(2, value); }
    }

    public unsafe float WrinkledScale
    {
      get { return m_cptr->Current()->m_fBumpScale[2]; }
    }

    public unsafe ArNxt3fVector WrinkledScaleXYZ
    {
      get { return BumpScale(2); }
      set { SetBumpScale(2, value); }
    }

    public unsafe bool MarbledOn
    {
      get { return m_cptr->Current()->m_bBumpOn[3] != 0; }
      set { Mutable("MarbledOn")->Current()->m_bBumpOn[3] = value ? 1 : 0; }
    }

    public unsafe float MarbledStrength
    {
      get { return BumpStrength(3); }
      set { SetBumpStrength(3, value); }
    }

    public unsafe float MarbledScale
    {
      get { return m_cptr->Current()->m_fBumpScale[3]; }
    }

    public unsafe ArNxt3fVector MarbledScaleXYZ
    {
      get { return BumpScale(3); }
      set { SetBumpScale(3, value); }
    }

    public unsafe bool PyramidOn
    {
      get { return m_cptr->Current()->m_bBumpOn[4] != 0; }
      set { Mutable("PyramidOn")->Current()->m_bBumpOn[4] = value ? 1 : 0; }
    }

    public unsafe float PyramidStrength
    {
      get { return BumpStrength(4); }
      set { SetBumpStrength(4, value); }
    }
    public unsafe float BumpStrength(int iBumpType)
    {
      // The uint cast also rejects negatives, since -1 becomes a large value. Out of range reads
      // 0.
      return (uint)iBumpType < 5u ? m_cptr->Current()->m_fBumpStrength[iBumpType] : 0f;
    }

    public unsafe void SetBumpStrength(int iBumpType, float f)
    {
      // Mutable and Current run before the range check, so a read-only material throws even for a
      // bad type.
      CArMaterial* node = Mutable("SetBumpStrength")->Current();
      if ((uint)iBumpType < 5u)
      {
        node->m_fBumpStrength[iBumpType] = f;
      }
    }

    public unsafe ArNxt3fVector BumpScale(int iBumpType)
    {
      if ((uint)iBumpType >= 5u)
      {
        return default(ArNxt3fVector);
      }
      // Three floats per bump type. For example, type 2 uses floats 6 to 8.
      float* xyz = m_cptr->Current()->m_fBumpScaleXYZ + 3 * iBumpType;
      return new ArNxt3fVector(xyz[0], xyz[1], xyz[2]);
    }

    public unsafe void SetBumpScale(int iBumpType, ArNxt3fVector scale)
    {
      CArMaterial* node = Mutable("SetBumpScale")->Current();
      if ((uint)iBumpType < 5u)
      {
        // Copies the vector's x, y and z into the type's three floats. An out-of-range type is
        // ignored.
        scale.Get(node->m_fBumpScaleXYZ + 3 * iBumpType);
      }
    }

    public unsafe float Angle(int n)
    {
      // Four angles; out of range reads 0 and is not written.
      return (uint)n < 4u ? m_cptr->Current()->m_fAngle[n] : 0f;
    }

    public unsafe void SetAngle(float f, int n)
    {
      CArMaterial* node = Mutable("SetAngle")->Current();
      if ((uint)n < 4u)
      {
        node->m_fAngle[n] = f;
      }
    }

    /// <summary>
    /// Image slot iIndex (0 to kMaxImages - 1) of the current node, borrowed from this material; null when empty.
    /// </summary>
    public unsafe MArMaterialImage GetImage(int iIndex)
    {
      // An empty slot gives null.
      CArMaterialImage* image = m_cptr->Image(iIndex);
      if (null == image)
      {
        return null;
      }
      // A read-only material gives a read-only image. A writable material gives a writable image
      // that the material still owns.
      return null == m_ptr ? new MArMaterialImage(image, this) : new MArMaterialImage(image, false, this);
    }

    public unsafe bool ImageExists(int iIndex)
    {
      return null != m_cptr->Image(iIndex);
    }

    public unsafe string ImageName(int iIndex)
    {
      CArMaterialImage* image = m_cptr->Image(iIndex);
      return null == image ? null : new string(image->m_Map.m_szName);
    }

    public unsafe float TileX(int iIndex)
    {
      CArMaterialImage* image = m_cptr->Image(iIndex);
      // A missing image reports a tile of 1, the same for TileY.
      return null == image ? 1f : image->m_fTileX;
    }

    public unsafe float TileY(int iIndex)
    {
      CArMaterialImage* image = m_cptr->Image(iIndex);
      return null == image ? 1f : image->m_fTileY;
    }

    public unsafe bool MirrorTilesOn(int iIndex)
    {
      CArMaterialImage* image = m_cptr->Image(iIndex);
      return null != image && 0 != image->m_bMirrorTilesOn;
    }

    /// <summary>
    /// True when one of the images displaces the surface.
    /// </summary>
    public unsafe bool IsDisplaced
    {
      get
      {
        // Checks every slot of every image index, not only the filled ones.
        for (int i = 0; i < (int)kMapping.kMaxImages; i++)
        {
          CArMaterialImage* image = m_cptr->Image(i);
          if (null != image && (int)MArMaterialImage.kMapType.kDisplacement == image->m_iMapType)
          {
            return true;
          }
        }
        return false;
      }
    }

    public unsafe MArImageMap BlendImage()
    {
      CArImageMap* map = m_cptr->Current()->m_pBlendImage;
      // The blend image stays owned by this material.
      return null == map ? null : new MArImageMap(map, this);
    }

    /// <summary>
    /// Loads the image file sName into image slot iIndex (an empty name empties the slot). bLinked keeps only a
    /// link to the file rather than embedding it. 1 when the image is loaded.
    /// </summary>
    public unsafe int SetImage(int iIndex, string sName, bool bLinked)
    {
      CArMaterial* ptr = Mutable("SetImage");
      // A null or empty name empties the slot and still reports success.
      if (string.IsNullOrEmpty(sName))
      {
        ptr->SetImage(iIndex, null);
        return 1;
      }
      // This temporary map lives on the stack for the call. The full path goes in m_szName, the
      // file name alone in m_szMapName: "maps/wood.jpg" gives "wood.jpg".
      CArImageMap map = default(CArImageMap);
      Module1.SetChars(map.m_szName, sName, 260);
      Module1.SetChars(map.m_szMapName, Path.GetFileName(sName), 260);
      // Linked and embedded are always opposite.
      map.m_bLinked = bLinked ? 1 : 0;
      map.m_bEmbedded = bLinked ? 0 : 1;
      int rc = ArNxtToolkitApi.ArImageMap_Load(&map, map.m_szName);
      // The link is marked resolved and in use only when the file loaded and is linked.
      map.m_bLinkResolved = map.m_bLinkInUse = rc > 0 && bLinked ? 1 : 0;
      // The slot is set even when loading failed; only the return value reports the failure.
      ptr->SetImage(iIndex, &map);
      // The temporary map's loaded data is released once the slot has been set.
      ArNxtToolkitApi.ArImageMap_Unload(&map);
      return rc > 0 ? 1 : 0;
    }

    /// <summary>
    /// The thumbnail's bytes, still held by the material, and their count in iLength.
    /// </summary>
    public unsafe IntPtr Thumbnail(ref int iLength)
    {
      // The pointer stays owned by the material and is valid only while the material keeps this
      // thumbnail. ThumbnailStream gives a copy.
      iLength = m_cptr->m_iThumbnailSize;
      return new IntPtr(m_cptr->m_pThumbnail);
    }

    /// <summary>
    /// A copy of the thumbnail (a bitmap file in memory); null when there is none.
    /// </summary>
    public unsafe MemoryStream ThumbnailStream()
    {
      int length = 0;
      IntPtr p = Thumbnail(ref length);
      return CopyThumbnail(p, length);
    }

    /// <summary>
    /// A copy of the length bytes of a thumbnail at p (this material's or a plant definition's); null when there
    /// are none.
    /// </summary>
    internal static MemoryStream CopyThumbnail(IntPtr p, int length)
    {
      // A null pointer, a zero length or a negative length all give null.
      if (IntPtr.Zero == p || 0 >= length)
      {
        return null;
      }
      byte[] bytes = new byte[length];
      Marshal.Copy(p, bytes, 0, length);
      return new MemoryStream(bytes);
    }

    /// <summary>
    /// Writes the thumbnail to the file sFileName. False when there is none or the file cannot be written.
    /// </summary>
    public bool ThumbnailToFile(string sFileName)
    {
      return WriteThumbnail(ThumbnailStream(), sFileName);
    }

    internal static bool WriteThumbnail(MemoryStream stream, string sFileName)
    {
      if (null == stream)
      {
        return false;
      }
      // Only I/O and access errors give false. Other exceptions, such as an invalid path argument,
      // propagate.
      try
      {
        File.WriteAllBytes(sFileName, stream.ToArray());
        return true;
      }
      catch (IOException)
      {
        return false;
      }
      catch (UnauthorizedAccessException)
      {
        return false;
      }
    }

    public unsafe int Read(MArXmlReader pReader)
    {
      return Read(pReader, null);
    }

    /// <summary>
    /// Reads the material from the material file sFileName (its XML). 1 when read.
    /// </summary>
    public int Read(string sFileName)
    {
      using (MArXmlReader reader = new MArXmlReader())
      {
        // A file that cannot be opened gives 0, and the reader is disposed either way.
        return reader.InitFromFile(sFileName) ? Read(reader) : 0;
      }
    }

    public int Write(string sFileName)
    {
      return Write(sFileName, true);
    }

    /// <summary>
    /// Writes the material to the material file sFileName (its XML). 1 when written.
    /// </summary>
    public int Write(string sFileName, bool bRoot)
    {
      using (MArXmlWriter writer = new MArXmlWriter())
      {
        // A failed Init skips the write. Close's result is returned only when Init and Write both
        // succeeded, and the writer is disposed either way.
        return 0 < writer.Init(sFileName) && 0 < Write(writer, bRoot) ? writer.Close() : 0;
      }
    }

    /// <summary>
    /// Image slot iIndex takes a copy of image (its pixels and settings). 1 when set. (Generic, so that a null image
    /// goes to SetImage(int, string), which empties the slot.)
    /// </summary>
    public unsafe int SetImage<TImage>(int iIndex, TImage image) where TImage : MArMaterialImage
    {
      CArMaterial* ptr = Mutable("SetImage");
      // The uint casts also reject a negative iIndex. A null image or a bad index returns 0 and
      // leaves the slot unchanged.
      if (null == image || (uint)iIndex >= (uint)kMapping.kMaxImages)
      {
        return 0;
      }
      // The slot first takes the image's map.
      ptr->SetImage(iIndex, (CArImageMap*)image.m_cptr);
      CArMaterialImage* slot = ptr->Image(iIndex);
      // The slot's own map is kept aside before the whole image struct is overwritten, then put
      // back. Without this the slot would end up holding the source image's map.
      CArImageMap map = slot->m_Map;
      *slot = *image.m_cptr;
      slot->m_Map = map;
      return 1;
    }

    /// <summary>
    /// The thumbnail becomes the bytes of the image file sFileName. False when it cannot be read.
    /// </summary>
    public unsafe bool SetThumbnail(string sFileName)
    {
      CArMaterial* ptr = Mutable("SetThumbnail");
      // Only a missing file gives false. Other read errors propagate from File.ReadAllBytes.
      if (!File.Exists(sFileName))
      {
        return false;
      }
      byte[] bytes = File.ReadAllBytes(sFileName);
      // The bytes are pinned only for the duration of the call.
      fixed (byte* p = bytes)
      {
        ptr->SetThumbnail(p, bytes.Length);
      }
      return true;
    }

    /// <summary>
    /// Reads the material from its XML form (as ToXMLString gives it). True when one was read.
    /// </summary>
    public unsafe bool FromXMLString(string sXml)
    {
      CArMaterial* ptr = Mutable("FromXMLString");
      // The material is read with no parent node; only a positive result counts as read.
      return 0 < ArXmlFields.FromXmlString(sXml, r => ptr->Read((CArXmlReader*)r, null));
    }

    /// <summary>
    /// Reads the material from the bytes of its XML form (UTF-8, as MArXmlWriter.CloseToByteArray gives them).
    /// </summary>
    public bool FromByteArray(byte[] buffer)
    {
      // A null buffer gives false without decoding.
      return null != buffer && FromXMLString(Encoding.UTF8.GetString(buffer));
    }

    unsafe void unmgdFree()
    {
      unmgdFinalize();
      // After an explicit free the finalizer has nothing left to free.
      GC.SuppressFinalize(this);
    }

    unsafe void unmgdFinalize()
    {
      CArMaterial* ptr = m_ptr;
      // Only a wrapper that owns the material (m_bDoDelete) frees it. A borrowed wrapper only
      // forgets its pointers.
      if (null != ptr && m_bDoDelete)
      {
        CArMaterial.Free(ptr);
      }
      // Clearing the pointers and the flag makes a second call do nothing.
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }

    ~MArMaterial()
    {
      Dispose(false);
    }
  }
}
