using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace TallaVel
{
  // Members that the older plug-in (006) calls on the wrappers, under the older toolkit's names, and that no part of
  // the first commit holds.

  /// <summary>
  /// The values of a material image that the simple editors read through the interface.
  /// </summary>
  public partial interface IArMaterialImage
  {
    int MapType { get; }
    float Strength { get; }
    bool TransparencyChannelOn { get; }
    bool HighlightIntensityChannelOn { get; }
  }

  public partial class MArMaterialImage
  {
    /// <summary>
    /// The material channels an image drives: bits of its channel set.
    /// </summary>
    [Flags]
    public enum kChannels
    {
      kBaseColor = 0x1,
      kTransparency = 0x2,
      kTransparencyColor = 0x4,
      kHighlightIntensity = 0x8,
      kHighlightColor = 0x10,
      kHighlightShininess = 0x20,
      kHighlightShininessY = 0x40,
      kAttenuation = 0x80,
      kTranslucency = 0x100
    }

    unsafe bool Channel(kChannels channel)
    {
      return 0 != (m_cptr->m_iChannels & (int)channel);
    }

    unsafe void SetChannel(kChannels channel, bool on, string name)
    {
      CArMaterialImage* ptr = MutableImage(name);
      ptr->m_iChannels = on ? (ptr->m_iChannels | (int)channel) : (ptr->m_iChannels & ~(int)channel);
    }

    public bool BaseColorChannelOn
    {
      get { return Channel(kChannels.kBaseColor); }
      set { SetChannel(kChannels.kBaseColor, value, "BaseColorChannelOn"); }
    }

    public bool TransparencyChannelOn
    {
      get { return Channel(kChannels.kTransparency); }
      set { SetChannel(kChannels.kTransparency, value, "TransparencyChannelOn"); }
    }

    public bool TransparencyColorChannelOn
    {
      get { return Channel(kChannels.kTransparencyColor); }
      set { SetChannel(kChannels.kTransparencyColor, value, "TransparencyColorChannelOn"); }
    }

    public bool HighlightIntensityChannelOn
    {
      get { return Channel(kChannels.kHighlightIntensity); }
      set { SetChannel(kChannels.kHighlightIntensity, value, "HighlightIntensityChannelOn"); }
    }

    public bool HighlightColorChannelOn
    {
      get { return Channel(kChannels.kHighlightColor); }
      set { SetChannel(kChannels.kHighlightColor, value, "HighlightColorChannelOn"); }
    }

    public bool HighlightShininessChannelOn
    {
      get { return Channel(kChannels.kHighlightShininess); }
      set { SetChannel(kChannels.kHighlightShininess, value, "HighlightShininessChannelOn"); }
    }

    public bool HighlightShininessYChannelOn
    {
      get { return Channel(kChannels.kHighlightShininessY); }
      set { SetChannel(kChannels.kHighlightShininessY, value, "HighlightShininessYChannelOn"); }
    }

    public bool AttenuationChannelOn
    {
      get { return Channel(kChannels.kAttenuation); }
      set { SetChannel(kChannels.kAttenuation, value, "AttenuationChannelOn"); }
    }

    public bool TranslucencyChannelOn
    {
      get { return Channel(kChannels.kTranslucency); }
      set { SetChannel(kChannels.kTranslucency, value, "TranslucencyChannelOn"); }
    }

    public unsafe float Strength
    {
      get { return m_cptr->m_fStrength; }
      set { MutableImage("Strength")->m_fStrength = value; }
    }

    public unsafe float Bump
    {
      get { return m_cptr->m_fBump; }
      set { MutableImage("Bump")->m_fBump = value; }
    }

    public unsafe float DispZ
    {
      get { return m_cptr->m_fDispZ; }
      set { MutableImage("DispZ")->m_fDispZ = value; }
    }

    public unsafe float Displacement
    {
      get { return m_cptr->m_fDisplacement; }
      set { MutableImage("Displacement")->m_fDisplacement = value; }
    }

    public unsafe float EdgeLength
    {
      get { return m_cptr->m_fEdgeLength; }
      set { MutableImage("EdgeLength")->m_fEdgeLength = value; }
    }

    public unsafe float NormalMapStrength
    {
      get { return m_cptr->m_fNormalMapStrength; }
      set { MutableImage("NormalMapStrength")->m_fNormalMapStrength = value; }
    }

    public unsafe bool MirrorTilesOn
    {
      get { return 0 != m_cptr->m_bMirrorTilesOn; }
      set { MutableImage("MirrorTilesOn")->m_bMirrorTilesOn = value ? 1 : 0; }
    }

    public unsafe bool LockAspectRatio
    {
      get { return 0 != m_cptr->m_bLockAspectRatio; }
      set { MutableImage("LockAspectRatio")->m_bLockAspectRatio = value ? 1 : 0; }
    }

    public unsafe bool InvertedChannels
    {
      get { return 0 != m_cptr->m_bInvertedChannels; }
      set { MutableImage("InvertedChannels")->m_bInvertedChannels = value ? 1 : 0; }
    }

    /// <summary>
    /// The alpha pixel x, y keeps once the image's mask is applied (1 kept, 0 masked out).
    /// </summary>
    public float ApplyMask(int x, int y)
    {
      return 1f - PixelMask(x, y);
    }
  }

  public partial class MArImageMap
  {
    /// <summary>
    /// The image scaled to iWidth by iHeight pixels (a preview); null when nothing is loaded.
    /// </summary>
    public Bitmap GetBitmap(int iWidth, int iHeight)
    {
      if (!IsLoaded || 0 >= iWidth || 0 >= iHeight || 0 >= Width || 0 >= Height)
      {
        return null;
      }
      Bitmap bitmap = new Bitmap(iWidth, iHeight, PixelFormat.Format32bppArgb);
      for (int y = 0; y < iHeight; y++)
      {
        for (int x = 0; x < iWidth; x++)
        {
          ArNxtColor c = Pixel(x * Width / iWidth, y * Height / iHeight);
          byte r = 0, g = 0, b = 0, a = 0;
          c.GetRGBA(ref r, ref g, ref b, ref a);
          bitmap.SetPixel(x, y, Color.FromArgb(a, r, g, b));
        }
      }
      return bitmap;
    }
  }

  public partial class MArHdrImage
  {
    /// <summary>
    /// Loads the Radiance (HDR) file sFileName. True when loaded.
    /// </summary>
    public unsafe bool Init(string sFileName)
    {
      CArHdrImage* ptr = m_ptr;
      if (null == ptr)
      {
        throw new MIROZO.ConstException("MArHdrImage", "Init");
      }
      fixed (char* name = sFileName)
      {
        return null != name && 0 < ArNxtToolkitApi.ArHdrImage_Load(ptr, name);
      }
    }

    public int Width
    {
      get { return XRes; }
    }

    public int Height
    {
      get { return YRes; }
    }

    public ArNxtColor GetColor(int x, int y)
    {
      ArNxtColor color = default(ArNxtColor);
      unsafe
      {
        NativeMethods.CArHdrImage_Color(m_cptr, x, y, ref color);
      }
      return color;
    }
  }

  public partial class MArLegacyLib
  {
    /// <summary>
    /// Opens the legacy library sFileName at its first node. 1 when opened.
    /// </summary>
    public unsafe int Open(string sFileName)
    {
      CArLegacyLib* ptr = m_ptr;
      if (null == ptr)
      {
        throw new MIROZO.ConstException("MArLegacyLib", "Open");
      }
      fixed (char* name = sFileName)
      {
        return ArNxtToolkitApi.ArLegacyLib_Open(ptr, name);
      }
    }
  }

  public partial class MArMaterial
  {
    /// <summary>
    /// The image a blend node blends by (a copy of map); null removes it.
    /// </summary>
    public unsafe void SetBlendImage(MArImageMap map)
    {
      CArMaterial* node = Mutable("SetBlendImage")->Current();
      if (null != node->m_pBlendImage)
      {
        ArNxtToolkitApi.ArImageMap_Unload(node->m_pBlendImage);
        ArNxtToolkitApi.ArNxt_Free(node->m_pBlendImage);
        node->m_pBlendImage = null;
      }
      if (null != map)
      {
        CArImageMap* copy = (CArImageMap*)MallocHelper.Alloc(sizeof(CArMaterialImage));
        *copy = *map.m_cptr;
        copy->m_pPixels = null;
        ArNxtToolkitApi.ArImageMap_Copy(copy, map.m_cptr);
        node->m_pBlendImage = copy;
      }
    }

    public unsafe void SetTileX(int iIndex, float f)
    {
      CArMaterialImage* image = Mutable("SetTileX")->Image(iIndex);
      if (null != image)
      {
        image->m_fTileX = f;
      }
    }

    public unsafe void SetTileY(int iIndex, float f)
    {
      CArMaterialImage* image = Mutable("SetTileY")->Image(iIndex);
      if (null != image)
      {
        image->m_fTileY = f;
      }
    }
  }

  public partial class MArPlantMesh
  {
    /// <summary>
    /// Vertex iIndex of the current node: its point, normal and texture coordinates.
    /// </summary>
    public unsafe void Vert(int iIndex, ref ArNxt3fPoint point, ref ArNxt3fVector normal, ref float u, ref float v)
    {
      float* data = stackalloc float[8];
      ArNxtToolkitApi.ArPlantMesh_Vert(m_cptr, iIndex, data);
      point = new ArNxt3fPoint(data[0], data[1], data[2]);
      normal = new ArNxt3fVector(data[3], data[4], data[5]);
      u = data[6];
      v = data[7];
    }
  }

  public partial class MArView
  {
    /// <summary>
    /// The rendered colour of pixel x, y (from the top left), with its alpha when bAlpha. False outside the image
    /// or before a render.
    /// </summary>
    public bool GetPixelColor(int x, int y, ref ArNxtColor color, bool bAlpha)
    {
      float alpha = 0f;
      ArNxtColor raw = default(ArNxtColor), mapped = default(ArNxtColor);
      if (!RawPixelEx(x, y, ref alpha, ref raw, ref mapped, true))
      {
        return false;
      }
      color = new ArNxtColor(mapped.m_r, mapped.m_g, mapped.m_b, bAlpha ? alpha : 1f);
      return true;
    }

    public bool GetPixelColor(int x, int y, ref ArNxtColor color)
    {
      return GetPixelColor(x, y, ref color, false);
    }

    /// <summary>
    /// The distance from the camera to what pixel x, y shows and that mesh's material id. 1 when the pixel shows
    /// the scene, 0 for the background.
    /// </summary>
    public unsafe int PixelDistanceAndMaterial(int x, int y, ref float fDistance, ref int iMaterial)
    {
      float distance = 0f;
      int material = -1;
      int rc = ArNxtToolkitApi.ArView_PixelDistance(m_cptr, x, y, &distance, &material);
      fDistance = distance;
      iMaterial = material;
      return rc;
    }

    /// <summary>
    /// Measures the rendered image: the world's average and maximum luminance (WorldAvgLum, MaxLum).
    /// </summary>
    public unsafe void Meter()
    {
      ArNxtToolkitApi.ArView_Meter(Mutable("Meter"));
    }

    /// <summary>
    /// Clips the scene at the plane through pt facing dir: what lies in front of it is not rendered.
    /// </summary>
    public unsafe void SetClippingPlane(ArNxt3fVector dir, ArNxt3fPoint pt)
    {
      ArNxtToolkitApi.ArView_SetClippingPlane(Mutable("SetClippingPlane"), (float*)&dir, (float*)&pt);
    }
  }
}

// The older toolkit's names of the light values, which the older plug-in uses without a namespace.

/// <summary>
/// Bits of the light's Flags under the older names (no kFlags member holds them).
/// </summary>
public static class LightFlags
{
  public const int LIGHT_FLAG_GEOMETRY_SET = 0x80;
  public const int LIGHT_FLAG_INTENSITY_DEFINED = 0x100;
}

/// <summary>
/// The lighting channels (the values of Channel).
/// </summary>
public static class LightChannel
{
  public const int LIGHT_CHANNEL_PRIMARY = 0;
  public const int LIGHT_CHANNEL_FILL_LIGHT = 1;
}

