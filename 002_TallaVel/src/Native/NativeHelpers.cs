// The mixed-mode module's helper classes that the wrappers call: memory, C runtime and C++ support, the native
// objects' plain getters and setters, handle slots, and the forwards to the toolkit (ArNxtToolkitApi) for its work.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using TallaVel;
using Keys = System.Windows.Forms.Keys;

/// <summary>
/// Memory of the toolkit's heap, zero-filled, for objects built in place.
/// </summary>
internal static unsafe class MallocHelper
{
  internal static void* Alloc(int size)
  {
    return ArNxtToolkitApi.ArNxt_Alloc((UIntPtr)(uint)size);
  }
}

/// <summary>
/// C++ runtime support: operator new and delete, and the unwind helper that frees a half-built object.
/// </summary>
internal static unsafe class CppHelpers
{
  internal static void* __OpNewAlloc(int size)
  {
    return MallocHelper.Alloc(size);
  }

  internal static void __OpDelete(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  internal static void __mt_free(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  internal static void __CxxCallUnwindDelDtor(delegate*<void*, void> dtor, void* p)
  {
    dtor(p);
  }
}

internal static unsafe class libcpp
{
  internal static void* OperatorNew(uint size)
  {
    return MallocHelper.Alloc((int)size);
  }

  internal static void OperatorDelete(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }
}

internal static unsafe class libc
{
  internal static void free(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }
}

namespace MIROZO
{
  internal static unsafe class native
  {
    internal static void free(void* p)
    {
      ArNxtToolkitApi.ArNxt_Free(p);
    }
  }
}

/// <summary>
/// The strong-name check of the licence objects (the same as Module1.CheckCallingAssembly).
/// </summary>
internal static class Compat
{
  internal static void CheckCallingAssembly(Assembly calling_asm)
  {
    Module1.CheckCallingAssembly(calling_asm);
  }
}

/// <summary>
/// The key state of the Windows API for the modifier keys (shift 0x10, control 0x11, alt 0x12): the high bit is
/// set while the key is down.
/// </summary>
internal static class Win32
{
  internal static short GetKeyState(int nVirtKey)
  {
    Keys key = 0x10 == nVirtKey ? Keys.Shift : 0x11 == nVirtKey ? Keys.Control : 0x12 == nVirtKey ? Keys.Alt : Keys.None;
    return (short)(Keys.None != key && key == (System.Windows.Forms.Control.ModifierKeys & key) ? -0x8000 : 0);
  }
}

/// <summary>
/// OLE dates: a FILETIME as a local DateTime.
/// </summary>
internal static unsafe class COleDateTime
{
  internal static DateTime UnmanagedFILETIMEToLocalDateTime(FILETIME* ft)
  {
    long t = ((long)ft->dwHighDateTime << 32) | ft->dwLowDateTime;
    return t == 0 ? DateTime.MinValue : DateTime.FromFileTimeUtc(t).ToLocalTime();
  }
}

public unsafe partial struct CArPlantDef
{
  internal static void UnmanagedLocalDateTimeToFILETIMEStructure(FILETIME* ft, DateTime value)
  {
    long t = value == DateTime.MinValue ? 0 : value.ToFileTimeUtc();
    ft->dwLowDateTime = (uint)t;
    ft->dwHighDateTime = (uint)(t >> 32);
  }
}

public unsafe partial struct CNativeArPlantDef
{
  /// <summary>
  /// A new plant definition with the toolkit's defaults whose virtual Create goes to owner.
  /// </summary>
  internal static CNativeArPlantDef* Create(MArPlantDef owner)
  {
    CNativeArPlantDef* p = (CNativeArPlantDef*)MallocHelper.Alloc(sizeof(CNativeArPlantDef));
    if (p != null)
    {
      Module1.ArPlantDefDefaults(&p->m_Base);
      p->m_hOwner = GCHandle.ToIntPtr(GCHandle.Alloc(owner, GCHandleType.Weak));
    }
    return p;
  }
}

/// <summary>
/// The native methods of the plant, plant mesh, plant texture, image, mapping and XML reader classes.
/// </summary>
internal static unsafe class NativeMethods
{
  internal static void* OperatorNew(uint size)
  {
    return MallocHelper.Alloc((int)size);
  }

  internal static void OperatorDelete(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  internal static void* MemAlloc(uint size)
  {
    return MallocHelper.Alloc((int)size);
  }

  internal static void MemFree(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  internal static void* New(uint size)
  {
    return MallocHelper.Alloc((int)size);
  }

  internal static void Delete(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  internal static void free(char* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  internal static char* unmgdToXMLString(CArPlant* plant, [MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
  {
    return ArXmlFields.ToXmlString(bIncludeHeader, w => Module1.WritePlant(plant, (CArXmlWriter*)w));
  }

  internal static CNativeArPlant* CNativeArPlant_Construct(CNativeArPlant* p, MArPlant owner, CArDoc* doc)
  {
    p->m_Base.m_pDoc = doc;
    return CNativeArPlant_Construct(p, owner);
  }

  /// <summary>
  /// A plant with the toolkit's defaults whose virtual calls go to owner.
  /// </summary>
  internal static CNativeArPlant* CNativeArPlant_Construct(CNativeArPlant* p, MArPlant owner)
  {
    p->m_Base.m_ZAxis.Set(0f, 0f, 1f);
    p->m_Base.m_XAxis.Set(1f, 0f, 0f);
    p->m_Base.m_fDiameter = 1f;
    p->m_Base.m_iSeason = (int)MArDoc.kPlantSeason.kSummer;
    p->m_Base.m_fFoliageDensity = 1f;
    p->m_Base.m_fBranchDensity = 1f;
    p->m_hOwner = GCHandle.ToIntPtr(GCHandle.Alloc(owner, GCHandleType.Weak));
    return p;
  }

  internal static CArPlantMesh* CArPlantMesh_Construct(void* mem)
  {
    return ArNxtToolkitApi.ArPlantMesh_Construct((CArPlantMesh*)mem, null);
  }

  internal static CArPlantMesh* CArPlantMesh_Construct(void* mem, CArPlantMesh* src)
  {
    return ArNxtToolkitApi.ArPlantMesh_Construct((CArPlantMesh*)mem, src);
  }

  internal static void CArPlantMesh_Destruct(CArPlantMesh* p)
  {
    ArNxtToolkitApi.ArPlantMesh_Destruct(p);
  }

  internal static void CArPlantMesh_Assign(CArPlantMesh* p, CArPlantMesh* src)
  {
    ArNxtToolkitApi.ArPlantMesh_Destruct(p);
    ArNxtToolkitApi.ArPlantMesh_Construct(p, src);
  }

  internal static int CArPlantMesh_Instance(CArPlantMesh* p)
  {
    return ArNxtToolkitApi.ArPlantMesh_Get(p, 0);
  }

  internal static int CArPlantMesh_NumVerts(CArPlantMesh* p)
  {
    return ArNxtToolkitApi.ArPlantMesh_Get(p, 1);
  }

  internal static int CArPlantMesh_NumFaces(CArPlantMesh* p)
  {
    return ArNxtToolkitApi.ArPlantMesh_Get(p, 2);
  }

  internal static int CArPlantMesh_NumNodes(CArPlantMesh* p)
  {
    return ArNxtToolkitApi.ArPlantMesh_Get(p, 3);
  }

  internal static int CArPlantMesh_Order(CArPlantMesh* p)
  {
    return ArNxtToolkitApi.ArPlantMesh_Get(p, 4);
  }

  internal static int CArPlantMesh_Texture(CArPlantMesh* p)
  {
    return ArNxtToolkitApi.ArPlantMesh_Get(p, 5);
  }

  internal static void CArPlantMesh_Face(CArPlantMesh* p, int iIndex, int* face)
  {
    ArNxtToolkitApi.ArPlantMesh_Face(p, iIndex, face);
  }

  internal static void CArPlantMesh_Color(CArPlantMesh* p, float* rgba)
  {
    ArNxtToolkitApi.ArPlantMesh_Color(p, rgba);
  }

  internal static int CArPlantMesh_Next(CArPlantMesh* p)
  {
    return ArNxtToolkitApi.ArPlantMesh_Next(p);
  }

  internal static void CArPlantMesh_Root(CArPlantMesh* p)
  {
    ArNxtToolkitApi.ArPlantMesh_Root(p);
  }

  internal static int CArPlantTexture_Flags(CArPlantTexture* p)
  {
    return p->m_iFlags;
  }

  internal static float CArPlantTexture_Translucency(CArPlantTexture* p)
  {
    return p->m_fTranslucency;
  }

  internal static float CArPlantTexture_Highlight(CArPlantTexture* p)
  {
    return p->m_fHighlight;
  }

  internal static float CArPlantTexture_Underside(CArPlantTexture* p)
  {
    return p->m_fUnderside;
  }

  internal static float CArPlantTexture_Bump(CArPlantTexture* p)
  {
    return p->m_fBump;
  }

  internal static CArHdrImage* CArHdrImage_Construct(CArHdrImage* p)
  {
    p->m_White = 1f;
    p->m_InvWhite2 = 1f;
    p->m_Inv_L_WorldAvg = 1f;
    return p;
  }

  internal static void CArHdrImage_Destruct(CArHdrImage* p)
  {
    ArNxtToolkitApi.ArHdrImage_Unload(p);
  }

  /// <summary>
  /// The pixel at x, y (0 outside the image or before one is loaded).
  /// </summary>
  internal static void CArHdrImage_Color(CArHdrImage* p, int x, int y, ref ArNxtColor color)
  {
    color = default(ArNxtColor);
    if (p->m_pPixels != null && x >= 0 && y >= 0 && x < p->xres && y < p->yres)
    {
      float* px = p->m_pPixels + 3 * (y * (long)p->xres + x);
      color = new ArNxtColor(px[0], px[1], px[2], 1f);
    }
  }

  internal static CArMapping* CArMapping_Constructor(CArMapping* p)
  {
    CArMapping_Init(p, (int)MArMapping.kType.kPlanar, 0, 0, 0, 0);
    return p;
  }

  internal static void CArMapping_Destructor(CArMapping* p)
  {
  }

  /// <summary>
  /// A mapping of type iType on the world axes at the origin, without a matrix.
  /// </summary>
  internal static int CArMapping_Init(CArMapping* p, int iType, int a, int b, int c, int d)
  {
    p->m_Origin.Set(0f, 0f, 0f);
    p->m_XAxis.Set(1f, 0f, 0f);
    p->m_YAxis.Set(0f, 1f, 0f);
    p->m_ZAxis.Set(0f, 0f, 1f);
    p->m_iType = iType;
    p->m_bHasMatrix = 0;
    return 1;
  }

  internal static CArXmlReader* ConstructXmlReader(CArXmlReader* p)
  {
    return ArNxtToolkitApi.ArXmlReader_Construct(p);
  }

  internal static void DestructXmlReader(CArXmlReader* p)
  {
    ArNxtToolkitApi.ArXmlReader_Destruct(p);
  }

  internal static CArXmlNode* GetRootNode(CArXmlReader* p)
  {
    return ArNxtToolkitApi.ArXmlReader_Root(p);
  }

  /// <summary>
  /// The value of a hexadecimal digit (0 to 15), -1 for any other character.
  /// </summary>
  internal static int CharToNibble(CArXmlReader* p, sbyte c)
  {
    if (c >= '0' && c <= '9') return c - '0';
    if (c >= 'a' && c <= 'f') return c - 'a' + 10;
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return -1;
  }
}
