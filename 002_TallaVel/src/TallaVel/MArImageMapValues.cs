using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
  /// <summary>
  /// The image map's values (IArImageMap and their setters), its pixels and file.
  /// </summary>
  public partial class MArImageMap
  {
    /// <summary>
    /// An empty image map that this wrapper owns; Init loads its image.
    /// </summary>
    public unsafe MArImageMap()
    {
      m_bDoDelete = true;
      m_ptr = m_cptr = (CArImageMap*)MallocHelper.Alloc(sizeof(CArImageMap));
    }

    unsafe CArImageMap* MutableMap(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArImageMap", name);
      }
      return m_ptr;
    }

    public unsafe bool IsLoaded
    {
      get { return m_cptr->m_bLoaded != 0; }
    }

    public unsafe string Name
    {
      get { return 0 == m_cptr->m_szName[0] ? null : new string(m_cptr->m_szName); }
    }

    public unsafe string MapName
    {
      get { return 0 == m_cptr->m_szMapName[0] ? null : new string(m_cptr->m_szMapName); }
    }

    public unsafe int MaskType
    {
      get { return m_cptr->m_iMaskType; }
      set { MutableMap("MaskType")->m_iMaskType = value; }
    }

    public unsafe bool ReverseMaskOn
    {
      get { return m_cptr->m_bReverseMaskOn != 0; }
      set { MutableMap("ReverseMaskOn")->m_bReverseMaskOn = value ? 1 : 0; }
    }

    public unsafe bool TransparentMaskOn
    {
      get { return m_cptr->m_bTransparentMaskOn != 0; }
      set { MutableMap("TransparentMaskOn")->m_bTransparentMaskOn = value ? 1 : 0; }
    }

    public unsafe bool NoColorMaskOn
    {
      get { return m_cptr->m_bNoColorMaskOn != 0; }
    }

    public unsafe ArNxtColor MaskColor
    {
      get { return m_cptr->m_MaskColor; }
      set { MutableMap("MaskColor")->m_MaskColor = value; }
    }

    public unsafe float MaskSensitivity
    {
      get { return m_cptr->m_fMaskSensitivity; }
      set { MutableMap("MaskSensitivity")->m_fMaskSensitivity = value; }
    }

    public unsafe float MaskBlur
    {
      get { return m_cptr->m_fMaskBlur; }
      set { MutableMap("MaskBlur")->m_fMaskBlur = value; }
    }

    public unsafe float AlphaMin
    {
      get { return m_cptr->m_fAlphaMin; }
    }

    public unsafe float AlphaMax
    {
      get { return m_cptr->m_fAlphaMax; }
    }

    public unsafe bool Embedded
    {
      get { return m_cptr->m_bEmbedded != 0; }
      set { MutableMap("Embedded")->m_bEmbedded = value ? 1 : 0; }
    }

    public unsafe bool Linked
    {
      get { return m_cptr->m_bLinked != 0; }
      set { MutableMap("Linked")->m_bLinked = value ? 1 : 0; }
    }

    public unsafe bool LinkResolved
    {
      get { return m_cptr->m_bLinkResolved != 0; }
    }

    public unsafe bool LinkInUse
    {
      get { return m_cptr->m_bLinkInUse != 0; }
    }
    /// <summary>
    /// The time the image file was last written (when it was loaded).
    /// </summary>
    public unsafe DateTime FileTime
    {
      get { return 0 == m_cptr->m_FileTime ? DateTime.MinValue : DateTime.FromFileTimeUtc(m_cptr->m_FileTime).ToLocalTime(); }
    }

    /// <summary>
    /// Loads the image file sFileName. True when loaded.
    /// </summary>
    public unsafe bool Init(string sFileName)
    {
      CArImageMap* ptr = MutableMap("Init");
      Module1.SetChars(ptr->m_szName, sFileName, 260);
      Module1.SetChars(ptr->m_szMapName, System.IO.Path.GetFileName(sFileName ?? string.Empty), 260);
      return 0 < ArNxtToolkitApi.ArImageMap_Load(ptr, ptr->m_szName);
    }

    /// <summary>
    /// The colour of pixel x, y (from the top left) as bytes, with its alpha. False outside the image.
    /// </summary>
    public bool Pixel(int x, int y, ref byte r, ref byte g, ref byte b, ref byte a)
    {
      if (x < 0 || y < 0 || x >= Width || y >= Height)
      {
        return false;
      }
      Pixel(x, y).GetRGBA(ref r, ref g, ref b, ref a);
      return true;
    }

    public bool Pixel(int x, int y, ref byte r, ref byte g, ref byte b)
    {
      byte a = 0;
      return Pixel(x, y, ref r, ref g, ref b, ref a);
    }

    /// <summary>
    /// The colour of pixel x, y (transparent black outside the image).
    /// </summary>
    public unsafe ArNxtColor Pixel(int x, int y)
    {
      ArNxtColor color = default(ArNxtColor);
      ArNxtToolkitApi.ArImageMap_Pixel(m_cptr, x, y, (float*)&color);
      return color;
    }

    /// <summary>
    /// How much pixel x, y is masked out (0 kept, 1 masked): by its alpha, or by its distance from MaskColor within
    /// MaskSensitivity, as MaskType says; ReverseMaskOn turns it round.
    /// </summary>
    public unsafe float PixelMask(int x, int y)
    {
      CArImageMap* p = m_cptr;
      ArNxtColor c = Pixel(x, y);
      float mask = 0f;
      if ((int)kMaskingType.kAlpha == p->m_iMaskType)
      {
        mask = 1f - c.m_a;
      }
      else if ((int)kMaskingType.kColor == p->m_iMaskType)
      {
        float d = Math.Abs(c.m_r - p->m_MaskColor.m_r) + Math.Abs(c.m_g - p->m_MaskColor.m_g) + Math.Abs(c.m_b - p->m_MaskColor.m_b);
        mask = d <= 3f * p->m_fMaskSensitivity ? 1f : 0f;
      }
      return 0 != p->m_bReverseMaskOn ? 1f - mask : mask;
    }

    ~MArImageMap()
    {
      Dispose(false);
    }
  }
}
