using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using TallaVel;

/// <summary>
/// The members of the mixed-mode module that the first commit calls and does not hold: the C runtime, COM and MFC
/// support; memory; the destructors, copies and plain getters and setters of the native objects; the native base
/// implementations behind the forwarders (document, plant, plant generator, toolkit, view), which hand the
/// toolkit's own work to ArNxtToolkitApi; the callbacks the toolkit calls during a render, a plant generation and
/// file reading; and the licence records.
/// </summary>
internal unsafe partial class Module1
{
  // ---- C runtime, COM and MFC support ----

  internal static void AfxThrowInvalidArgException()
  {
    throw new ArgumentException();
  }

  internal static void AfxThrowMemoryException()
  {
    throw new OutOfMemoryException();
  }

  internal static void AfxThrowOleException(int hr)
  {
    throw new COMException(null, hr);
  }

  internal static void _com_issue_error(int hr)
  {
    throw new COMException(null, hr);
  }

  internal static int InterlockedIncrement(int* p)
  {
    return Interlocked.Increment(ref *p);
  }

  /// <summary>
  /// A BSTR: len bytes copied from psz after a 4-byte length, ending in a null character.
  /// </summary>
  internal static char* SysAllocStringByteLen(char* psz, uint len)
  {
    byte* p = (byte*)MallocHelper.Alloc((int)len + 6);
    if (p == null)
    {
      return null;
    }
    *(uint*)p = len;
    if (psz != null)
    {
      Buffer.MemoryCopy(psz, p + 4, len, len);
    }
    return (char*)(p + 4);
  }

  internal static uint SysStringByteLen(char* bstr)
  {
    return bstr == null ? 0u : *(uint*)((byte*)bstr - 4);
  }

  /// <summary>
  /// Copies the 24-byte VARIANT (values, not the BSTRs or interfaces it points to).
  /// </summary>
  internal static int VariantCopy(tagVARIANT* dest, tagVARIANT* src)
  {
    *dest = *src;
    return 0;
  }

  internal static void VariantInit(tagVARIANT* v)
  {
    *(short*)v = 0;
  }

  internal static int _wcsicmp(char* a, char* b)
  {
    return string.Compare(new string(a), new string(b), StringComparison.OrdinalIgnoreCase);
  }

  /// <summary>
  /// A registry key the registry check opened (a handle to the managed key): closed and released.
  /// </summary>
  internal static int RegCloseKey(IntPtr hKey)
  {
    GCHandle handle = GCHandle.FromIntPtr(hKey);
    ((RegistryKey)handle.Target).Close();
    handle.Free();
    return 0;
  }

  internal static void* _encode_pointer(void* p)
  {
    return p;
  }

  /// <summary>
  /// An empty UTF-16 string that lives as long as the module.
  /// </summary>
  internal static readonly IntPtr EmptyString = Marshal.AllocHGlobal(2);

  static Module1()
  {
    *(char*)EmptyString = '\0';
  }

  /// <summary>
  /// Copies value (cut to max - 1 characters) into the UTF-16 buffer dest; null empties it.
  /// </summary>
  internal static void SetChars(char* dest, string value, int max)
  {
    int n = value == null ? 0 : Math.Min(value.Length, max - 1);
    for (int i = 0; i < n; i++)
    {
      dest[i] = value[i];
    }
    dest[n] = '\0';
  }

  // CString and CStringArray (MFC).
  internal static void CString_Construct(ATL.ca* s)
  {
    s->m_pszData = IntPtr.Zero;
  }

  internal static sbyte* StdString_CStr(std.cz* message)
  {
    return (sbyte*)EmptyString;
  }

  internal static char* CString_GetString(ATL.du* s)
  {
    return s->m_pszData == IntPtr.Zero ? (char*)EmptyString : (char*)s->m_pszData;
  }

  /// <summary>
  /// Removes count strings from nIndex on (-1: to the end).
  /// </summary>
  internal static void StringArrayRemoveAt(CStringArray* self, int nIndex, int count)
  {
    int end = count < 0 ? self->m_nSize : Math.Min(self->m_nSize, nIndex + count);
    for (int i = nIndex; i < end; i++)
    {
      Marshal.FreeHGlobal(self->m_pData[i].m_pszData);
    }
    int removed = end - nIndex;
    for (int i = nIndex; i + removed < self->m_nSize; i++)
    {
      self->m_pData[i] = self->m_pData[i + removed];
    }
    self->m_nSize -= removed;
  }

  /// <summary>
  /// Sets string nIndex to a copy of s, growing the array when nIndex is past its end.
  /// </summary>
  internal static void StringArraySetAtGrow(CStringArray* self, int nIndex, char* s)
  {
    if (nIndex >= self->m_nMaxSize)
    {
      int max = Math.Max(nIndex + 1, 2 * self->m_nMaxSize);
      ATL.ca* data = (ATL.ca*)MallocHelper.Alloc(max * sizeof(ATL.ca));
      for (int i = 0; i < self->m_nSize; i++)
      {
        data[i] = self->m_pData[i];
      }
      FreeNative(self->m_pData);
      self->m_pData = data;
      self->m_nMaxSize = max;
    }
    if (nIndex < self->m_nSize)
    {
      Marshal.FreeHGlobal(self->m_pData[nIndex].m_pszData);
    }
    self->m_pData[nIndex].m_pszData = Marshal.StringToHGlobalUni(new string(s));
    self->m_nSize = Math.Max(self->m_nSize, nIndex + 1);
  }

  // ---- Memory ----

  internal static void* AllocateNativeMemory(uint size)
  {
    return MallocHelper.Alloc((int)size);
  }

  internal static void FreeNative(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  internal static void* @new(uint size)
  {
    return MallocHelper.Alloc((int)size);
  }

  internal static void delete(void* p)
  {
    ArNxtToolkitApi.ArNxt_Free(p);
  }

  /// <summary>
  /// Frees a block whose construction failed.
  /// </summary>
  internal static void ___CxxCallUnwindDelDtor(delegate*<void*, void> dtor, void* p)
  {
    dtor(p);
  }

  // ---- The module's lock object ----

  static object s_lockObject;

  internal static void* AtexitHandleToken;
  internal static int AtexitDepth;
  internal static delegate*<void>* __onexitbegin_m_optr;
  internal static delegate*<void>* __onexitend_m_optr;
  internal static uint __exit_list_size_m;
  internal static delegate*<void>* __onexitbegin_app_domain;
  internal static delegate*<void>* __onexitend_app_domain;
  internal static uint __exit_list_size_app_domain;

  internal static void GCHandleKeepAlive(object value)
  {
    s_lockObject = value;
    AtexitHandleToken = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(value));
  }

  internal static void GCHandleDestroy()
  {
    if (AtexitHandleToken != null)
    {
      GCHandle.FromIntPtr((IntPtr)AtexitHandleToken).Free();
      AtexitHandleToken = null;
    }
    s_lockObject = null;
  }

  internal static object GetLockObject()
  {
    return s_lockObject;
  }

  // ---- Destructors and copies of the native objects ----

  internal static void FinalizeToolkit(CArToolkit* self)
  {
    ArNxtToolkitApi.ArToolkit_Destruct(self);
  }

  internal static void FinalizeTempFolder(CArTempFolder* self)
  {
  }

  internal static void FinalizeDoc(CArDoc* self)
  {
    for (int i = 0, n = ArNxtToolkitApi.ArDoc_NumMaterials(self); i < n; i++)
    {
      CArMaterial* material = ArNxtToolkitApi.ArDoc_Material(self, i);
      if (material != null)
      {
        material->Destruct();
      }
    }
  }

  internal static void FinalizeMesh(CArMesh* self)
  {
  }

  internal static void FinalizeDibSection(CArDibSection* self)
  {
    ArNxtToolkitApi.ArDibSection_Destroy(self);
  }

  internal static void FinalizeLight(CArLight* self)
  {
  }

  internal static CArLight* AssignLight(CArLight* self, CArLight* source)
  {
    *self = *source;
    return self;
  }

  internal static void FinalizePlantDef(CArPlantDef* self)
  {
    FreeNative(self->m_ptrThumbnail);
    self->m_ptrThumbnail = null;
    self->m_iThumbnailLength = 0;
  }

  /// <summary>
  /// Copies the plant definition's values and its thumbnail.
  /// </summary>
  internal static CArPlantDef* AssignPlantDef(CArPlantDef* self, CArPlantDef* source)
  {
    if (self != source)
    {
      FinalizePlantDef(self);
      *self = *source;
      self->m_ptrThumbnail = null;
      self->m_iThumbnailLength = 0;
      SetPlantDefThumbnail(self, source->m_ptrThumbnail, source->m_iThumbnailLength);
    }
    return self;
  }

  internal static void SetPlantDefThumbnail(CArPlantDef* self, byte* data, int length)
  {
    FreeNative(self->m_ptrThumbnail);
    self->m_ptrThumbnail = null;
    self->m_iThumbnailLength = 0;
    if (data != null && length > 0)
    {
      self->m_ptrThumbnail = (byte*)MallocHelper.Alloc(length);
      Buffer.MemoryCopy(data, self->m_ptrThumbnail, length, length);
      self->m_iThumbnailLength = length;
    }
  }

  internal static void FinalizeStdPlantDef(CArStdPlantDef* self)
  {
    FinalizePlantDef((CArPlantDef*)self);
  }

  internal static void FinalizeConiferPlantDef(CArConiferPlantDef* self)
  {
    FinalizePlantDef((CArPlantDef*)self);
  }

  internal static void FinalizeBroadPlantDef(CArBroadPlantDef* self)
  {
    FinalizePlantDef((CArPlantDef*)self);
  }

  internal static void FinalizeGroundcoverPlantDef(CArGroundcoverPlantDef* self)
  {
    FinalizePlantDef((CArPlantDef*)self);
  }

  internal static void FinalizePalmPlantDef(CArPalmPlantDef* self)
  {
    FinalizePlantDef((CArPlantDef*)self);
  }

  internal static void FinalizeTernaryPlantDef(CArTernaryPlantDef* self)
  {
    FinalizePlantDef((CArPlantDef*)self);
  }

  internal static void FinalizeTussockPlantDef(CArTussockPlantDef* self)
  {
    FinalizePlantDef((CArPlantDef*)self);
  }

  internal static void FinalizePlant(CArPlant* self)
  {
  }

  internal static void FinalizePlantGen(CArPlantGen* self)
  {
  }

  internal static void FinalizePlantMesh(CArPlantMesh* self)
  {
    ArNxtToolkitApi.ArPlantMesh_Destruct(self);
  }

  internal static void FinalizeMapping(CArMapping* self)
  {
  }

  internal static void FinalizeHdrImage(CArHdrImage* self)
  {
    ArNxtToolkitApi.ArHdrImage_Unload(self);
  }

  internal static void FinalizeLegacyLib(CArLegacyLib* self)
  {
    ArNxtToolkitApi.ArLegacyLib_Close(self);
  }

  internal static void FinalizeXmlWriter(CArXmlWriter* self)
  {
    ArNxtToolkitApi.ArXmlWriter_Destruct(self);
  }

  internal static void FinalizeXmlReader(CArXmlReader* self)
  {
    ArNxtToolkitApi.ArXmlReader_Destruct(self);
  }

  internal static void FinalizeModelFiler(CArModelFiler* self)
  {
  }

  internal static void FinalizeNativeImageFile(CArNativeImageFile* self)
  {
    ArNxtToolkitApi.ArNativeImageFile_Destruct(self);
  }

  internal static void FinalizeFarm(CArFarm* self)
  {
  }

  internal static void FinalizeCheckV2Registry(CCheckV2Registry* self)
  {
    CheckV2RegistryClose(self);
  }

  // ---- Constructors ----

  /// <summary>
  /// A bitmap of iWidth by iHeight pixels of type iType (8, 15 or 24 bits; -1 matches the display, 24 bits).
  /// </summary>
  internal static CArDibSection* CreateDibSection(CArDibSection* self, int iWidth, int iHeight, int iType)
  {
    ArNxtToolkitApi.ArDibSection_Create(self, iWidth, iHeight, iType);
    return self;
  }

  internal static byte* DibSectionBits(CArDibSection* self)
  {
    return self->m_pBits;
  }

  internal static CArNativeImageFile* CreateNativeImageFile(CArNativeImageFile* self)
  {
    self->m_Key = 0.18f;
    self->m_White = 1f;
    self->m_InvWhite2 = 1f;
    self->m_Inv_L_WorldAvg = 1f;
    self->m_L_WorldAvg = 1f;
    self->m_WhitePoint = 1f;
    self->m_Magnification = 1f;
    self->m_Up.z = 1f;
    self->m_Viewdir.y = 1f;
    return self;
  }

  /// <summary>
  /// The render farm's folders: under the temporary folder of the user.
  /// </summary>
  internal static CArFarm* CreateFarm(CArFarm* self)
  {
    string farm = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "FlamingoFarm");
    SetChars(self->m_szFarmFolder, farm, 512);
    SetChars(self->m_szJobFolder, System.IO.Path.Combine(farm, "Jobs"), 512);
    return self;
  }

  internal static CNativeArModelFilerProgress* CreateModelFilerProgress(CNativeArModelFilerProgress* self, MArModelFilerProgress owner)
  {
    ModelFilerProgressHandle* slot = (ModelFilerProgressHandle*)&self->m_hOwner;
    AllocModelFilerProgressHandle(slot);
    SetModelFilerProgressTarget(slot, owner);
    return self;
  }

  /// <summary>
  /// A view of doc; view's own handle and its notifier go in the view's slots.
  /// </summary>
  internal static CNativeArView* CreateView(CNativeArView* self, MArDoc doc, MArView view)
  {
    ArNxtToolkitApi.ArView_Construct(self, null == doc ? null : doc.m_cptr);
    self->m_hOwner = GCHandle.ToIntPtr(GCHandle.Alloc(view, GCHandleType.Weak));
    return self;
  }

  internal static CArInstance* CreateInstance(CArInstance* self)
  {
    self->m_Color = new ArNxtColor(1f, 1f, 1f, 1f);
    self->m_iAlternateMaterial = -1;
    return self;
  }

  internal static int GetAlternateMaterial(CArInstance* self)
  {
    return self->m_iAlternateMaterial;
  }

  internal static int HasMaterial(CArInstance* self, int iID)
  {
    return (uint)iID < 64u ? self->m_bMaterial[iID] : 0;
  }

  internal static void SetMaterial(CArInstance* self, int iID, int b)
  {
    if ((uint)iID < 64u)
    {
      self->m_bMaterial[iID] = b;
    }
  }

  /// <summary>
  /// Material iID replaces (b on) or stops replacing (b off) the instance's materials.
  /// </summary>
  internal static void SetAlternateMaterial(CArInstance* self, int iID, int b)
  {
    if (b != 0)
    {
      self->m_iAlternateMaterial = iID;
    }
    else if (self->m_iAlternateMaterial == iID)
    {
      self->m_iAlternateMaterial = -1;
    }
  }

  internal static void GetColor(CArInstance* self, float* rgba)
  {
    *(ArNxtColor*)rgba = self->m_Color;
  }

  internal static void SetColor(CArInstance* self, float* rgba)
  {
    self->m_Color = *(ArNxtColor*)rgba;
  }

  // ---- Legacy material libraries (the toolkit reads them) ----

  internal static CArLegacyLib* CreateLegacyLib(CArLegacyLib* self)
  {
    self->m_iThisNode = -1;
    return self;
  }

  internal static void LegacyLibClose(CArLegacyLib* self)
  {
    ArNxtToolkitApi.ArLegacyLib_Close(self);
  }

  internal static int LegacyLibThisNode(CArLegacyLib* self)
  {
    return self->m_iThisNode;
  }

  internal static int LegacyLibNext(CArLegacyLib* self)
  {
    return ArNxtToolkitApi.ArLegacyLib_Move(self, 0);
  }

  internal static int LegacyLibChild(CArLegacyLib* self)
  {
    return ArNxtToolkitApi.ArLegacyLib_Move(self, 1);
  }

  internal static int LegacyLibParent(CArLegacyLib* self)
  {
    return ArNxtToolkitApi.ArLegacyLib_Move(self, 2);
  }

  internal static int LegacyLibLeaf(CArLegacyLib* self)
  {
    return ArNxtToolkitApi.ArLegacyLib_Move(self, 3);
  }

  internal static char* LegacyLibKey(CArLegacyLib* self)
  {
    return self->m_szKey;
  }

  internal static void LegacyLibSetThisNode(CArLegacyLib* self, int node)
  {
    ArNxtToolkitApi.ArLegacyLib_Move(self, 4 + node);
  }

  // ---- The raytrace notification's values ----

  internal static int RaytraceNotifyGetAction(IntPtr notify)
  {
    return ((CArRaytraceNotify*)notify)->m_iAction;
  }

  internal static void RaytraceNotifySetAction(IntPtr notify, int value)
  {
    ((CArRaytraceNotify*)notify)->m_iAction = value;
  }

  internal static int RaytraceNotifyGetElapsed(IntPtr notify)
  {
    return ((CArRaytraceNotify*)notify)->m_iElapsed;
  }

  internal static void RaytraceNotifySetElapsed(IntPtr notify, int value)
  {
    ((CArRaytraceNotify*)notify)->m_iElapsed = value;
  }

  internal static int RaytraceNotifyGetPass(IntPtr notify)
  {
    return ((CArRaytraceNotify*)notify)->m_iPass;
  }

  internal static void RaytraceNotifySetPass(IntPtr notify, int value)
  {
    ((CArRaytraceNotify*)notify)->m_iPass = value;
  }

  internal static int RaytraceNotifyGetScanline(IntPtr notify)
  {
    return ((CArRaytraceNotify*)notify)->m_iScanline;
  }

  internal static void RaytraceNotifySetScanline(IntPtr notify, int value)
  {
    ((CArRaytraceNotify*)notify)->m_iScanline = value;
  }

  // ---- Native image files ----

  internal static nint NativeImageFileDibSection(IntPtr file)
  {
    return (nint)((CArNativeImageFile*)file)->m_pDibSection;
  }

  /// <summary>
  /// Tone-maps a luminance colour with the file's key and white point (Reinhard's operator).
  /// </summary>
  internal static void ConvertLumToColor(CArNativeImageFile* self, float* lum, float* color)
  {
    float scale = self->m_Key * self->m_Inv_L_WorldAvg;
    for (int i = 0; i < 3; i++)
    {
      float l = lum[i] * scale;
      color[i] = l * (1f + l * self->m_InvWhite2) / (1f + l);
    }
    color[3] = lum[3];
  }

  // ---- Views ----

  internal static float GetWorldAvgLum(CArView* self)
  {
    return ArNxtToolkitApi.ArView_GetFloat(self, 0);
  }

  internal static float GetMaxLum(CArView* self)
  {
    return ArNxtToolkitApi.ArView_GetFloat(self, 1);
  }

  internal static void SetWorldAvgMaxLum(CArView* self, float lumAvg, float lumMax)
  {
    ArNxtToolkitApi.ArView_SetFloat(self, 0, lumAvg);
    ArNxtToolkitApi.ArView_SetFloat(self, 1, lumMax);
  }

  internal static int GetLockToneOp(CArView* self)
  {
    return (int)ArNxtToolkitApi.ArView_GetFloat(self, 2);
  }

  internal static float GetChannelMultiplier(CArView* self, int iChannel)
  {
    return (uint)iChannel < 8u ? ArNxtToolkitApi.ArView_GetFloat(self, 8 + iChannel) : 0f;
  }

  internal static void SetChannelMultiplier(CArView* self, int iChannel, float fValue)
  {
    if ((uint)iChannel < 8u)
    {
      ArNxtToolkitApi.ArView_SetFloat(self, 8 + iChannel, fValue);
    }
  }

  internal static int ResetPass(CArView* self)
  {
    return ArNxtToolkitApi.ArView_ResetPass(self);
  }

  /// <summary>
  /// Locks the tone values (the world's average and maximum luminance) at the current render's.
  /// </summary>
  internal static void PrepToneOp(CArView* self)
  {
    ArNxtToolkitApi.ArView_SetFloat(self, 2, 1f);
  }

  internal static void QueryToneOp(CArView* self)
  {
    ArNxtToolkitApi.ArView_SetFloat(self, 2, 0f);
  }

  internal static uint ArViewGetElapsed(CArView* self)
  {
    return (uint)ArNxtToolkitApi.ArView_GetElapsed(self);
  }

  internal static int ArViewGetPass(CArView* self)
  {
    return ArNxtToolkitApi.ArView_GetPass(self);
  }

  // ---- The document's native implementations ----

  internal static int ArDocPrep(CArDoc* self)
  {
    return ArNxtToolkitApi.ArDoc_Prep(self);
  }

  internal static void ArDocRemoveAllGeometry(CArDoc* self)
  {
    FinalizeDoc(self);
    ArNxtToolkitApi.ArDoc_RemoveAllGeometry(self);
  }

  internal static int ArDocAddLight(CArDoc* self, CArLight* pLight)
  {
    return ArNxtToolkitApi.ArDoc_AddLight(self, pLight, sizeof(CArLight));
  }

  /// <summary>
  /// Adds a daylight source: a light flagged kDaylight.
  /// </summary>
  internal static int ArDocAddDaylight(CArDoc* self, CArLight* pLight)
  {
    int index = ArNxtToolkitApi.ArDoc_AddLight(self, pLight, sizeof(CArLight));
    if (index >= 0)
    {
      ArNxtToolkitApi.ArDoc_Light(self, index)->_fFlags |= (int)MArLight.kFlags.kDaylight;
    }
    return index;
  }

  /// <summary>
  /// A luminaire is a group of lights; its number is the next group's.
  /// </summary>
  internal static int ArDocAddLuminaire(CArDoc* self)
  {
    return self->m_iGroupCount++;
  }

  internal static int ArDocAddLightToLuminaire(CArDoc* self, int iLum, int iLight)
  {
    CArLight* light = ArNxtToolkitApi.ArDoc_Light(self, iLight);
    if (light == null)
    {
      return -10000;
    }
    light->m_iLuminaire = iLum;
    light->_fFlags |= (int)MArLight.kFlags.kLuminaire;
    return 1;
  }

  /// <summary>
  /// Loads the images of every material of the scene.
  /// </summary>
  internal static void ArDocLoadAllMaterials(CArDoc* self)
  {
    for (int i = 0, n = ArNxtToolkitApi.ArDoc_NumMaterials(self); i < n; i++)
    {
      CArMaterial* material = ArNxtToolkitApi.ArDoc_Material(self, i);
      for (int j = 0; material != null && j < 4; j++)
      {
        CArMaterialImage* image = material->Image(j);
        if (image != null && image->m_Map.m_bLoaded == 0 && image->m_Map.m_szName[0] != '\0')
        {
          ArNxtToolkitApi.ArImageMap_Load(&image->m_Map, image->m_Map.m_szName);
        }
      }
    }
  }

  /// <summary>
  /// Adds material pName of the library file pLib: the library is the toolkit's XML of its materials.
  /// </summary>
  internal static int ArDocNewMaterial(CArDoc* self, char* pLib, char* pName)
  {
    CArMaterial material;
    if (ReadLibraryMaterial(pLib, pName, &material) < 1)
    {
      return -10000;
    }
    int id = ArDocNewMaterial(self, &material);
    material.Destruct();
    return id;
  }

  internal static int ArDocNewMaterial(CArDoc* self, CArMaterial* pMaterial)
  {
    return ArNxtToolkitApi.ArDoc_AddMaterial(self, CArMaterial.Copy(pMaterial), -1);
  }

  internal static void ArDocSetMaterial(CArDoc* self, int iId, char* pLib, char* pName)
  {
    CArMaterial material;
    if (ReadLibraryMaterial(pLib, pName, &material) > 0)
    {
      ArDocSetMaterial(self, iId, &material);
      material.Destruct();
    }
  }

  /// <summary>
  /// Material iId of the scene becomes a copy of pMaterial.
  /// </summary>
  internal static void ArDocSetMaterial(CArDoc* self, int iId, CArMaterial* pMaterial)
  {
    CArMaterial* old = ArNxtToolkitApi.ArDoc_Material(self, iId);
    if (old != null)
    {
      old->Destruct();
    }
    ArNxtToolkitApi.ArDoc_AddMaterial(self, CArMaterial.Copy(pMaterial), iId);
  }

  internal static void ArDocSetMaterial(CArDoc* self, int iId, CArMaterial* pMaterial, int bNewFormat)
  {
    ArDocSetMaterial(self, iId, pMaterial);
  }

  internal static void ArDocSetGroundPlaneEnabled(CArDoc* self, int bEnable)
  {
    self->m_Settings.m_bGroundPlaneEnabled = bEnable > 0 ? 1 : 0;
  }

  internal static int ArDocGetGroundPlaneEnabled(CArDoc* self)
  {
    return self->m_Settings.m_bGroundPlaneEnabled;
  }

  /// <summary>
  /// Reads the first material named pName from the material library file pLib (a material is an ArMaterial
  /// element whose Name is pName).
  /// </summary>
  internal static int ReadLibraryMaterial(char* pLib, char* pName, CArMaterial* material)
  {
    material->Construct();
    CArXmlReader reader;
    ArNxtToolkitApi.ArXmlReader_Construct(&reader);
    try
    {
      if (ArNxtToolkitApi.ArXmlReader_InitFile(&reader, pLib) < 1)
      {
        return 0;
      }
      string name = new string(pName);
      CArXmlNode* node = null;
      fixed (char* tag = "ArMaterial")
      {
        for (int i = 0; ; i++)
        {
          node = ArNxtToolkitApi.ArXmlReader_FindNode(&reader, tag, null, i);
          if (node == null)
          {
            return 0;
          }
          CArXmlNode* values = ArXmlFields.Child(node, "Values");
          CArXmlNode* nameNode = values == null ? null : ArXmlFields.Child(values, "Name");
          if (nameNode != null && new string(ArNxtToolkitApi.ArXmlNode_Text(nameNode)) == name)
          {
            break;
          }
        }
      }
      CArXmlNode* parent = ArNxtToolkitApi.ArXmlNode_Parent(node);
      return material->Read(&reader, parent);
    }
    finally
    {
      ArNxtToolkitApi.ArXmlReader_Destruct(&reader);
    }
  }

  /// <summary>
  /// The document's settings when it is made: the studio preset, one lighting channel, white backgrounds.
  /// </summary>
  internal static void ArDocDefaults(CArDoc* doc)
  {
    CArDocSettings* s = &doc->m_Settings;
    doc->m_iSkyType = (int)MArDoc.kSkyType.kAnalyticalSky;
    doc->m_fHdrIntensity = 1f;
    doc->m_iSeason = (int)MArDoc.kPlantSeason.kSummer;
    doc->m_iGroundPlaneMaterial = -1;
    doc->m_iNumLightingChannels = 1;
    s->m_fSkyIntensity = 1f;
    s->m_fAmbientMultiplier = 1f;
    s->m_iNumIndirectBounces = 1;
    s->m_iReflectiveBounces = 4;
    s->m_iRefractiveBounces = 4;
    s->m_iLightsPerPass = 8;
    s->m_fColorBleed = 1f;
    s->m_fSkylightSaturation = 1f;
    s->m_bSkyVisibilityOn = 1;
    s->m_bSkyReflectedOn = 1;
    for (int i = 0; i < 4; i++)
    {
      s->m_fBgMultiplier[i] = 1f;
      s->m_fBgImageXScale[i] = 1f;
      s->m_fBgImageYScale[i] = 1f;
      s->m_fBgHdrIntensity[i] = 1f;
      s->m_fBgHdrSaturation[i] = 1f;
    }
    for (int i = 0; i < 48; i++)
    {
      s->m_fBackgroundColor[i] = 1f;
    }
    s->m_Sun.m_fLatitude = 47.6f;
    s->m_Sun.m_fLongitude = -122.3f;
    s->m_Sun.m_iDate = 172;
    s->m_Sun.m_iTime = 12 * 60;
    s->m_Sun.m_fTimeZone = -8f;
    s->m_Sun.m_fAltitude = (float)(Math.PI / 4);
    s->m_Sun.m_fAzimuth = (float)Math.PI;
    s->m_Sun.m_fIntensity = 1f;
    s->m_Sun.m_fHighlight = 1f;
  }

  /// <summary>
  /// Writes the document's settings (its sun among them) and its lights as an ArDoc element. 1 when written.
  /// </summary>
  internal static int WriteDoc(CArDoc* doc, CArXmlWriter* w)
  {
    ArXmlFields.Begin(w, "ArDoc");
    ArXmlFields.Write(w, "Document", doc, typeof(CArDoc));
    for (int i = 0, n = ArNxtToolkitApi.ArDoc_NumLights(doc); i < n; i++)
    {
      WriteLight(ArNxtToolkitApi.ArDoc_Light(doc, i), w);
    }
    ArXmlFields.End(w);
    return 1;
  }

  /// <summary>
  /// Reads the first ArDoc element: the settings and the sun it holds replace the document's (the lights are
  /// the scene's, which the toolkit's model holds). 1 when read.
  /// </summary>
  internal static int ReadDoc(CArDoc* doc, CArXmlReader* r)
  {
    CArXmlNode* node = ArXmlFields.Find(r, "ArDoc", null);
    if (node == null)
    {
      return 0;
    }
    CArXmlNode* settings = ArXmlFields.Child(node, "Document");
    if (settings != null)
    {
      ArXmlFields.Read(settings, doc, typeof(CArDoc));
    }
    return 1;
  }

  // ---- Lights ----

  /// <summary>
  /// A new light: a copy of source, or the toolkit's default light (a visible, on, white point light of 100 W).
  /// </summary>
  internal static CArLight* NewLight(CArLight* source)
  {
    CArLight* light = (CArLight*)MallocHelper.Alloc(sizeof(CArLight));
    if (source != null)
    {
      *light = *source;
      return light;
    }
    light->_fFlags = (int)(MArLight.kFlags.kOn | MArLight.kFlags.kVisible);
    light->m_iGeometry = (int)MArLight.kGeometry.kSphere;
    light->m_iDistribution = (int)MArLight.kDistribution.kIsotropic;
    light->m_Direction.Set(0f, 0f, -1f);
    light->m_XAxis.Set(1f, 0f, 0f);
    light->m_fWatts = 100f;
    light->m_fFlux = 1700f;
    light->m_fColorTemp = 2800f;
    light->m_Color = new ArNxtColor(1f, 1f, 1f, 1f);
    light->m_fBeam = 30f;
    light->m_fField = 60f;
    light->m_fRadius = 0.05f;
    light->m_iLuminaire = -1;
    return light;
  }

  internal static int WriteLight(CArLight* light, CArXmlWriter* w)
  {
    ArXmlFields.Write(w, "ArLight", light, typeof(CArLight));
    return 1;
  }

  /// <summary>
  /// Reads the first ArLight element under parent (anywhere when null). 1 when read.
  /// </summary>
  internal static int ReadLight(CArLight* light, CArXmlReader* r, CArXmlNode* parent)
  {
    CArXmlNode* node = ArXmlFields.Find(r, "ArLight", parent);
    if (node == null)
    {
      return 0;
    }
    ArXmlFields.Read(node, light, typeof(CArLight));
    return 1;
  }

  // ---- Thumbnails ----

  /// <summary>
  /// A thumbnail: a size by size bitmap file (BMP) of a sphere of the colour, rendered by the toolkit.
  /// </summary>
  internal static byte[] ThumbnailBitmapFile(ArNxtColor color, int size)
  {
    int length = 0;
    byte* bmp = ArNxtToolkitApi.ArNxt_Thumbnail((float*)&color, size, &length);
    byte[] bytes = new byte[length];
    Marshal.Copy((IntPtr)bmp, bytes, 0, length);
    ArNxtToolkitApi.ArNxt_Free(bmp);
    return bytes;
  }
}
