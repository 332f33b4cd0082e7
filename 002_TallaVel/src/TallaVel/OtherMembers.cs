using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace TallaVel
{
  // The members of the toolkit, decal, material image, farm, native image file and XML wrappers that no part of
  // the first commit holds.

  public partial class MArToolkit
  {
    /// <summary>
    /// Whether images read from now on are archived (embedded) rather than linked.
    /// </summary>
    public virtual unsafe bool Archiving
    {
      get { return 0 != m_cptr->m_bArchiving; }
      set
      {
        CNativeArToolkit* ptr = (CNativeArToolkit*)m_ptr;
        if (null == ptr)
        {
          throw new MIROZO.ConstException("MArToolkit", "Archiving");
        }
        ptr->m_bCallNative = 1;
        Module1.NativeArToolkitSetArchiving(ptr, value ? 1 : 0);
      }
    }

    /// <summary>
    /// The full path of the file sName: as given when it exists, else found in the toolkit's texture path. Null
    /// when it is nowhere.
    /// </summary>
    public virtual unsafe string FindFile(string sName)
    {
      char* result = stackalloc char[1024];
      fixed (char* name = sName)
      {
        return 0 < ArNxtToolkitApi.ArToolkit_FindFile(m_cptr, name, result, 1024) ? new string(result) : null;
      }
    }

    /// <summary>
    /// Converts the legacy material library sLibrary into the toolkit's material library sResult (its XML), using
    /// sTempFile, reporting to pNotify. 1 when converted, else a negative error code.
    /// </summary>
    public unsafe int ConvertMaterialLibrary(string sLibrary, string sTempFile, string sResult, MConvertMaterialLibNotify pNotify)
    {
      Module1.EnsureCallbacks();
      fixed (char* library = sLibrary, temp = sTempFile, result = sResult)
      {
        return ArNxtToolkitApi.ArToolkit_ConvertMaterialLibrary(m_cptr, library, temp, result, null == pNotify ? IntPtr.Zero : (IntPtr)pNotify.m_ptr);
      }
    }

    unsafe void _Dispose()
    {
      _FinalDispose();
      GC.SuppressFinalize(this);
    }

    unsafe void _FinalDispose()
    {
      CArToolkit* ptr = m_ptr;
      if (null != ptr && m_bDoDelete)
      {
        IntPtr owner = ((CNativeArToolkit*)ptr)->m_hOwner;
        _mtDel(ptr);
        if (IntPtr.Zero != owner)
        {
          GCHandle.FromIntPtr(owner).Free();
        }
      }
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }

    ~MArToolkit()
    {
      Dispose(false);
    }
  }

  public partial class MArDecal
  {
    /// <summary>
    /// A decal this wrapper owns, with its own material.
    /// </summary>
    public unsafe MArDecal() : this(NewDecal(), true, null)
    {
    }

    /// <summary>
    /// A copy of decal (its image, values and material) that this wrapper owns.
    /// </summary>
    public unsafe MArDecal(MArDecal decal) : this(NewDecal(), true, null)
    {
      if (null != decal)
      {
        ArNative.ArCopy(m_ptr, decal.m_cptr);
      }
    }

    internal unsafe MArDecal(CArDecal* ptr, object owner) : base((CArImageMap*)ptr, owner)
    {
      m_cptr = ptr;
    }

    internal unsafe MArDecal(CArDecal* ptr, bool handleDelete, object owner) : base((CArImageMap*)ptr, handleDelete, owner)
    {
      m_ptr = m_cptr = ptr;
    }

    static unsafe CArDecal* NewDecal()
    {
      CArDecal* p = (CArDecal*)MallocHelper.Alloc(sizeof(CArDecal));
      p->m_fStrength = 1f;
      p->m_fXScale = p->m_fYScale = p->m_fZScale = 1f;
      p->m_fRadius = 1f;
      p->m_fCylHeight = 1f;
      p->m_XAxis.Set(1f, 0f, 0f);
      p->m_YAxis.Set(0f, 1f, 0f);
      p->m_ZAxis.Set(0f, 0f, 1f);
      p->m_iFlags = (int)kFlags.kForwardProject;
      ArNative.ArPrepMaterial(p);
      return p;
    }

    public unsafe int Write(MArXmlWriter pWriter)
    {
      return null == pWriter ? 0 : m_cptr->Write(pWriter.m_ptr);
    }

    /// <summary>
    /// Reads the decal from the bytes of its XML form (UTF-8, as MArXmlWriter.CloseToByteArray gives them).
    /// </summary>
    public unsafe bool FromByteArray(byte[] buffer)
    {
      CArDecal* ptr = m_ptr;
      if (null == ptr)
      {
        throw new MIROZO.ConstException("MArDecal", "FromByteArray");
      }
      return null != buffer && 0 < ArXmlFields.FromXmlString(Encoding.UTF8.GetString(buffer), r => ptr->Read((CArXmlReader*)r));
    }
  }

  public partial class MArMaterialImage
  {
    /// <summary>
    /// An image this wrapper owns: full strength, one tile, the colour channel.
    /// </summary>
    public unsafe MArMaterialImage() : this(NewImage(), true, null)
    {
    }

    /// <summary>
    /// A copy of image (its pixels and settings) that this wrapper owns.
    /// </summary>
    public unsafe MArMaterialImage(MArMaterialImage image) : this(NewImage(), true, null)
    {
      if (null != image)
      {
        *m_ptr = *image.m_cptr;
        m_ptr->m_Map.m_pPixels = null;
        ArNxtToolkitApi.ArImageMap_Copy(&m_ptr->m_Map, &image.m_cptr->m_Map);
      }
    }

    internal unsafe MArMaterialImage(CArMaterialImage* ptr, object owner) : base((CArImageMap*)ptr, owner)
    {
      m_cptr = ptr;
    }

    internal unsafe MArMaterialImage(CArMaterialImage* ptr, bool handleDelete, object owner) : base((CArImageMap*)ptr, handleDelete, owner)
    {
      m_ptr = m_cptr = ptr;
    }

    static unsafe CArMaterialImage* NewImage()
    {
      CArMaterialImage* p = (CArMaterialImage*)MallocHelper.Alloc(sizeof(CArMaterialImage));
      p->m_fStrength = 1f;
      p->m_fTileX = p->m_fTileY = 1f;
      p->m_iChannels = 1;
      return p;
    }
  }

  public partial class MArFarm
  {
    unsafe void DisposeNative()
    {
      FinalizeNative();
      GC.SuppressFinalize(this);
    }

    unsafe void FinalizeNative()
    {
      CArFarm* ptr = m_ptr;
      if (null != ptr && m_bDoDelete)
      {
        Module1.FinalizeFarm(ptr);
        Module1.FreeNative(ptr);
      }
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }
  }

  public partial class MArNativeImageFile
  {
    /// <summary>
    /// Writes the image (its bitmap, view and tone values) to the toolkit's native image file sFileName,
    /// reporting to pProgress. 1 when written, else a negative error code.
    /// </summary>
    public unsafe int Write(string sFileName, MArNativeImageProgress pProgress)
    {
      Module1.EnsureCallbacks();
      fixed (char* name = sFileName)
      {
        return ArNxtToolkitApi.ArNativeImageFile_Write(m_cptr, name, null == pProgress ? IntPtr.Zero : (IntPtr)pProgress.m_ptr);
      }
    }

    public unsafe int Read(string sFileName, MArNativeImageProgress pProgress)
    {
      CArNativeImageFile* ptr = m_ptr;
      if (null == ptr)
      {
        throw new MIROZO.ConstException("MArNativeImageFile", "Read");
      }
      Module1.EnsureCallbacks();
      fixed (char* name = sFileName)
      {
        return ArNxtToolkitApi.ArNativeImageFile_Read(ptr, name, null == pProgress ? IntPtr.Zero : (IntPtr)pProgress.m_ptr);
      }
    }

    unsafe void CleanUpDirect()
    {
      CleanUp();
      GC.SuppressFinalize(this);
    }

    unsafe void CleanUp()
    {
      CArNativeImageFile* ptr = m_ptr;
      if (null != ptr && m_bDoDelete)
      {
        Module1.FinalizeNativeImageFile(ptr);
        Module1.FreeNative(ptr);
      }
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }
  }

  public partial class MArXmlReader
  {
    /// <summary>
    /// The iIndex-th node named pName (0 the first) under pParent (anywhere when null); null when there is none.
    /// </summary>
    public unsafe MArXmlNode FindNode(string pName, MArXmlNode pParent, int iIndex)
    {
      fixed (char* name = pName)
      {
        CArXmlNode* node = ArNxtToolkitApi.ArXmlReader_FindNode(m_cptr, name, null == pParent ? null : pParent.m_cptr, iIndex);
        return null == node ? null : new MArXmlNode(node, false, this);
      }
    }

    /// <summary>
    /// Parses the XML text sXml. True when it is well formed.
    /// </summary>
    public unsafe bool Init(string sXml)
    {
      if (null == m_ptr || null == sXml)
      {
        return false;
      }
      fixed (char* text = sXml)
      {
        return 0 < ArNxtToolkitApi.ArXmlReader_InitText(m_ptr, text);
      }
    }

    /// <summary>
    /// Parses the bytes of an XML text (UTF-8, as MArXmlWriter.CloseToByteArray gives them).
    /// </summary>
    public bool Init(byte[] buffer)
    {
      return null != buffer && Init(Encoding.UTF8.GetString(buffer));
    }

    /// <summary>
    /// Parses the XML file sFileName. True when read and well formed.
    /// </summary>
    public unsafe bool InitFromFile(string sFileName)
    {
      fixed (char* name = sFileName)
      {
        return null != m_ptr && 0 < ArNxtToolkitApi.ArXmlReader_InitFile(m_ptr, name);
      }
    }
  }

  public partial class MArXmlWriter
  {
    /// <summary>
    /// Starts a text: written to the file sFileName on Close, or kept in memory when the name is empty. 1 when
    /// started.
    /// </summary>
    public unsafe int Init(string sFileName)
    {
      CArXmlWriter* ptr = m_ptr;
      if (null == ptr)
      {
        return 0;
      }
      fixed (char* name = string.IsNullOrEmpty(sFileName) ? null : sFileName)
      {
        return ArNxtToolkitApi.ArXmlWriter_Init(ptr, name);
      }
    }

    /// <summary>
    /// Closes the text and gives its bytes (UTF-8); null when nothing was written.
    /// </summary>
    public unsafe byte[] CloseToByteArray()
    {
      CArXmlWriter* ptr = m_ptr;
      if (null == ptr)
      {
        return null;
      }
      char* text = ArNxtToolkitApi.ArXmlWriter_Text(ptr, 1);
      Close();
      if (null == text)
      {
        return null;
      }
      byte[] bytes = Encoding.UTF8.GetBytes(new string(text));
      ArNxtToolkitApi.ArNxt_Free(text);
      return bytes;
    }
  }

  public partial struct ArNxtUtil
  {
    /// <summary>
    /// Draws iWidth by iHeight pixels of the bitmap hBitmapSrc (a GDI bitmap handle, IntPtr) from iXSrc, iYSrc at
    /// iXDest, iYDest of gDest (a Graphics). Only a plain copy (kSRCCOPY) is done. False when either is of
    /// another kind.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool BitBlt(System.Drawing.IDeviceContext gDest, int iXDest, int iYDest, int iWidth, int iHeight, ValueType hBitmapSrc, int iXSrc, int iYSrc, uint dwRop)
    {
      Graphics g = gDest as Graphics;
      if (null == g || !(hBitmapSrc is IntPtr) || (uint)kBitBltRasterOperation.kSRCCOPY != dwRop)
      {
        return false;
      }
      using (Image image = Image.FromHbitmap((IntPtr)hBitmapSrc))
      {
        g.DrawImage(image, new Rectangle(iXDest, iYDest, iWidth, iHeight), iXSrc, iYSrc, iWidth, iHeight, GraphicsUnit.Pixel);
      }
      return true;
    }
  }
}
