using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using TallaVel;

/// <summary>
/// The native methods of the registry check and the licence records. The records' values are plain fields; what
/// a licence allows (activation, reading and writing the licence file, check-out) is the toolkit's validation,
/// which the stand-in always refuses.
/// </summary>
internal static unsafe class Utilities
{
  internal static void* gnew(uint size)
  {
    return MallocHelper.Alloc((int)size);
  }

  internal static void gdelete(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  /// <summary>
  /// Opens the keys an earlier installation of version nVersion left under the machine and the user hives: its
  /// paths, and its language iLangID (else English, 1033), as the plug-in's own registry check does.
  /// </summary>
  internal static CCheckV2Registry* CCheckV2Registry_Construct(CCheckV2Registry* p, double nVersion, int iLangID)
  {
    p->m_dVersion = nVersion;
    p->m_iLangID = iLangID;
    // A 64-bit process looks under Wow6432Node to reach keys a 32-bit installation wrote. "N1"
    // turns version 5 into "5.0".
    string root = "SOFTWARE\\" + (IntPtr.Size == 8 ? "Wow6432Node\\" : "") + "McNeel\\Flamingo\\"
      + nVersion.ToString("N1", System.Globalization.CultureInfo.InvariantCulture);
    string language = root + "\\" + iLangID.ToString(System.Globalization.CultureInfo.InvariantCulture);
    p->m_hMachineKey = Open(Registry.LocalMachine, root + "\\Paths", null);
    p->m_hUserKey = Open(Registry.CurrentUser, root + "\\Paths", null);
    // Only the language keys fall back: when the iLangID subkey (for example 1036) is absent, the
    // 1033 subkey is opened instead.
    p->m_hMachineLanguageKey = Open(Registry.LocalMachine, language, root + "\\1033");
    p->m_hUserLanguageKey = Open(Registry.CurrentUser, language, root + "\\1033");
    return p;
  }

  internal static void CCheckV2Registry_Destruct(CCheckV2Registry* p)
  {
    CCheckV2Registry_Close(p);
  }

  internal static void CCheckV2Registry_Close(CCheckV2Registry* p)
  {
    Module1.CheckV2RegistryClose(p);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool CCheckV2Registry_RegPathKeyOpened(CCheckV2Registry* p, [MarshalAs(UnmanagedType.U1)] bool bLanguageKey, [MarshalAs(UnmanagedType.U1)] bool bCU)
  {
    return Module1.CheckV2RegistryRegPathKeyOpened(p, bLanguageKey, bCU);
  }

  static IntPtr Open(RegistryKey hive, string path, string fallback)
  {
    try
    {
      RegistryKey key = hive.OpenSubKey(path, false) ?? (fallback == null ? null : hive.OpenSubKey(fallback, false));
      // A GCHandle keeps the RegistryKey alive behind an IntPtr field. Zero means neither key
      // opened or the open threw; a non-zero handle stays allocated until it is freed.
      return key == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(key));
    }
    catch (Exception)
    {
      return IntPtr.Zero;
    }
  }

  internal static char* CString_GetString(ATL.CString* s)
  {
    // Callers never get null; an unset string reads as the shared empty string.
    return s->m_pszData == IntPtr.Zero ? (char*)Module1.EmptyString : (char*)s->m_pszData;
  }

  internal static TelriRioLicense* TelriRioLicense_Construct(TelriRioLicense* p)
  {
    return TelriRioLicense_Construct(p, 0);
  }

  internal static TelriRioLicense* TelriRioLicense_Construct(TelriRioLicense* p, uint localeId)
  {
    p->m_locale_id = localeId;
    return p;
  }

  internal static void TelriRioLicense_Assign(TelriRioLicense* p, TelriRioLicense* src)
  {
    // The order matters. The old strings are freed before the bitwise copy overwrites their
    // pointers. Each string is then duplicated, so freeing one record never frees the other's.
    TelriRioLicense_Destruct(p);
    *p = *src;
    CopyString(&p->m_sLicenseFilePath);
    CopyString(&p->m_ProductName);
    CopyString(&p->m_ProductVersion);
    CopyString(&p->m_LicenseType);
  }

  internal static void TelriRioLicense_Destruct(TelriRioLicense* p)
  {
    FreeString(&p->m_sLicenseFilePath);
    FreeString(&p->m_ProductName);
    FreeString(&p->m_ProductVersion);
    FreeString(&p->m_LicenseType);
  }

  internal static void FenbeVo3_Assign(FenbeVo3* p, FenbeVo3* src)
  {
    *p = *src;
  }

  internal static void TelriRioLicense_Initialize(TelriRioLicense* p)
  {
    ArNxtToolkitApi.ArLicense_Validate(0, p);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_SetLocale(TelriRioLicense* p, uint localeId)
  {
    p->m_locale_id = localeId;
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_ReadFromFile(TelriRioLicense* p)
  {
    return ArNxtToolkitApi.ArLicense_Validate(1, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_WriteToFile(TelriRioLicense* p)
  {
    return ArNxtToolkitApi.ArLicense_Validate(2, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_WriteEmptyFile(TelriRioLicense* p)
  {
    return ArNxtToolkitApi.ArLicense_Validate(3, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_DeleteLicenseFile(TelriRioLicense* p)
  {
    return ArNxtToolkitApi.ArLicense_Validate(4, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_GetLicenseDescription(TelriRioLicense* p)
  {
    return ArNxtToolkitApi.ArLicense_Validate(10, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_IsActivationPeriodExpired(TelriRioLicense* p)
  {
    // This check is inverted: any result below 1, including a refusal, counts as expired.
    return ArNxtToolkitApi.ArLicense_Validate(5, p) < 1;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_IsActivated(TelriRioLicense* p)
  {
    return ArNxtToolkitApi.ArLicense_Validate(6, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_IsWorkgroupNode(TelriRioLicense* p)
  {
    return ArNxtToolkitApi.ArLicense_Validate(11, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_IsLicenseCheckedOut(TelriRioLicense* p)
  {
    return ArNxtToolkitApi.ArLicense_Validate(7, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_MatchesLicenseRequest(TelriRioLicense* p, TelriRioLicense* request)
  {
    return ArNxtToolkitApi.ArLicense_Validate(8, p) > 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_SetVersion(TelriRioLicense* p, int version)
  {
    SetString(&p->m_ProductVersion, version.ToString(System.Globalization.CultureInfo.InvariantCulture));
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_SetNodeType(TelriRioLicense* p, int nodeType)
  {
    p->m_node_type = nodeType;
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_SetSourceComputerTimeZone(TelriRioLicense* p, int timeZone)
  {
    p->m_SourceComputerTimeZone = timeZone;
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TelriRioLicense_SetSourceComputerLocaleID(TelriRioLicense* p, int localeId)
  {
    // A negative id wraps, so -1 becomes 4294967295.
    p->m_SourceComputerLocaleID = (uint)localeId;
    return true;
  }

  internal static void SetString(ATL.CString* s, string value)
  {
    FreeString(s);
    // The old string is freed first; null is stored as an empty string, never as a null pointer.
    s->m_pszData = Marshal.StringToHGlobalUni(value ?? string.Empty);
  }

  static void CopyString(ATL.CString* s)
  {
    if (s->m_pszData != IntPtr.Zero)
    {
      // The pointer still shares the source's memory after the bitwise copy; this gives the record
      // its own copy.
      s->m_pszData = Marshal.StringToHGlobalUni(Marshal.PtrToStringUni(s->m_pszData));
    }
  }

  static void FreeString(ATL.CString* s)
  {
    if (s->m_pszData != IntPtr.Zero)
    {
      Marshal.FreeHGlobal(s->m_pszData);
      s->m_pszData = IntPtr.Zero;
    }
  }
}

/// <summary>
/// The native methods of decals and spin locks: the decal's values are plain fields.
/// </summary>
internal static unsafe class ArNative
{
  internal static void ArCopy(CArDecal* target, CArDecal* source)
  {
    CArMaterial* material = target->m_pMaterial;
    // The image map is copied into the target first and kept aside. After the bitwise copy the
    // target keeps its own map and material instead of sharing the source's.
    ArNxtToolkitApi.ArImageMap_Copy(&target->m_Map, &source->m_Map);
    CArImageMap map = target->m_Map;
    *target = *source;
    target->m_Map = map;
    target->m_pMaterial = material;
    // When the source has no material, the target keeps whatever it had.
    if (source->m_pMaterial != null)
    {
      if (material == null)
      {
        target->m_pMaterial = material = (CArMaterial*)MallocHelper.Alloc(sizeof(CArMaterial));
        material->Construct(source->m_pMaterial);
      }
      else
      {
        material->Assign(source->m_pMaterial);
      }
    }
  }

  internal static int ArGetProjection(CArDecal* p) { return p->m_iProjection; }
  internal static void ArSetProjection(CArDecal* p, int v) { p->m_iProjection = v; }
  internal static int ArGetFlags(CArDecal* p) { return p->m_iFlags; }
  internal static void ArSetFlags(CArDecal* p, int v) { p->m_iFlags = v; }
  internal static float ArGetStrength(CArDecal* p) { return p->m_fStrength; }
  internal static void ArSetStrength(CArDecal* p, float v) { p->m_fStrength = v; }
  internal static float ArGetBump(CArDecal* p) { return p->m_fBump; }
  internal static void ArSetBump(CArDecal* p, float v) { p->m_fBump = v; }
  internal static float ArGetXScale(CArDecal* p) { return p->m_fXScale; }
  internal static void ArSetXScale(CArDecal* p, float v) { p->m_fXScale = v; }
  internal static float ArGetYScale(CArDecal* p) { return p->m_fYScale; }
  internal static void ArSetYScale(CArDecal* p, float v) { p->m_fYScale = v; }
  internal static float ArGetZScale(CArDecal* p) { return p->m_fZScale; }
  internal static void ArSetZScale(CArDecal* p, float v) { p->m_fZScale = v; }
  internal static float ArGetRadius(CArDecal* p) { return p->m_fRadius; }
  internal static void ArSetRadius(CArDecal* p, float v) { p->m_fRadius = v; }
  internal static float ArGetCylHeight(CArDecal* p) { return p->m_fCylHeight; }
  internal static void ArSetCylHeight(CArDecal* p, float v) { p->m_fCylHeight = v; }
  internal static void ArGetLocation(CArDecal* p, ref ArNxt3fPoint v) { v = p->m_Location; }
  internal static void ArSetLocation(CArDecal* p, ArNxt3fPoint v) { p->m_Location = v; }
  internal static void ArGetXAxis(CArDecal* p, ref ArNxt3fVector v) { v = p->m_XAxis; }
  internal static void ArGetYAxis(CArDecal* p, ref ArNxt3fVector v) { v = p->m_YAxis; }

  /// <summary>
  /// Turns bits of the flags on or off.
  /// </summary>
  internal static void ArSetFlags(CArDecal* p, int flags, int on)
  {
    // With m_iFlags 6 and flags 2, on gives 6 and off gives 4.
    p->m_iFlags = on != 0 ? (p->m_iFlags | flags) : (p->m_iFlags & ~flags);
  }

  /// <summary>
  /// The decal's axes; without z it is the cross product of x and y.
  /// </summary>
  internal static void ArSetAxes(CArDecal* p, ArNxt3fVector x, ArNxt3fVector y, ArNxt3fVector? z)
  {
    p->m_XAxis = x;
    p->m_YAxis = y;
    // The cross product is not normalised: x (1,0,0) and y (0,1,0) give z (0,0,1), while x (2,0,0)
    // gives (0,0,2).
    p->m_ZAxis = z ?? new ArNxt3fVector(x.m_y * y.m_z - x.m_z * y.m_y, x.m_z * y.m_x - x.m_x * y.m_z, x.m_x * y.m_y - x.m_y * y.m_x);
  }

  /// <summary>
  /// Gives the decal its material (a default one the first time) and makes the decal's image its first image.
  /// </summary>
  internal static void ArPrepMaterial(CArDecal* p)
  {
    if (p->m_pMaterial == null)
    {
      p->m_pMaterial = (CArMaterial*)MallocHelper.Alloc(sizeof(CArMaterial));
      p->m_pMaterial->Construct();
    }
    // This runs on every call, so image 0 is re-bound to the decal's map even when the material
    // already existed.
    p->m_pMaterial->SetImage(0, &p->m_Map);
  }

  internal static char* unmgdToXMLString(CArDecal* p, [MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
  {
    return ArXmlFields.ToXmlString(bIncludeHeader, w => p->Write((CArXmlWriter*)w));
  }

  internal static char* unmgdToXMLString(CArMaterial* p, [MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
  {
    return ArXmlFields.ToXmlString(bIncludeHeader, w => p->Write((CArXmlWriter*)w, 1));
  }

  /// <summary>
  /// Takes the lock: spins iSpin times, then sleeps msSleep milliseconds between tries.
  /// </summary>
  internal static void ArAcquireSpinlock(CArSpinlock* p, int iSpin, int msSleep)
  {
    int spins = 0;
    // The lock is taken when 0 becomes 1. The loop never gives up. An iSpin of 0 or less sleeps
    // after every failed try.
    while (System.Threading.Interlocked.CompareExchange(ref p->m_iLock, 1, 0) != 0)
    {
      if (++spins > iSpin)
      {
        System.Threading.Thread.Sleep(msSleep);
        spins = 0;
      }
    }
  }
}
