using System;
using System.Runtime.InteropServices;
using TallaVel;

/// <summary>
/// The native implementations behind the plant, plant definition, plant generator and toolkit forwarders, the
/// callbacks the toolkit makes into the managed wrappers, and the licence records' native methods.
/// </summary>
internal unsafe partial class Module1
{
  // ---- Plants ----

  /// <summary>
  /// Loads the plant's definition from the plant file pFileName (the toolkit's XML of a plant definition). 1 when
  /// loaded.
  /// </summary>
  internal static int ArPlantInit(CArPlant* self, char* pFileName)
  {
    CArXmlReader reader;
    ArNxtToolkitApi.ArXmlReader_Construct(&reader);
    try
    {
      return ArNxtToolkitApi.ArXmlReader_InitFile(&reader, pFileName) < 1 ? 0 : ArPlantInit(self, &reader);
    }
    finally
    {
      ArNxtToolkitApi.ArXmlReader_Destruct(&reader);
    }
  }

  /// <summary>
  /// Loads the plant's definition from the first ArPlantDef element pReader holds. 1 when loaded.
  /// </summary>
  internal static int ArPlantInit(CArPlant* self, CArXmlReader* pReader)
  {
    CArPlantDef* def = (CArPlantDef*)MallocHelper.Alloc(sizeof(CArTernaryPlantDef));
    ArPlantDefDefaults(def);
    if (ReadPlantDef(def, pReader, null) < 1)
    {
      FreeNative(def);
      return 0;
    }
    SetPlantDef(self, def);
    return 1;
  }

  static void SetPlantDef(CArPlant* self, CArPlantDef* def)
  {
    if (self->m_pPlantDef != null)
    {
      FinalizePlantDef(self->m_pPlantDef);
      FreeNative(self->m_pPlantDef);
    }
    self->m_pPlantDef = def;
  }

  /// <summary>
  /// Reads the first ArPlant element: the plant's placement and growth, and its definition. 1 when read.
  /// </summary>
  internal static int ArPlantRead(CArPlant* self, CArXmlReader* pReader)
  {
    CArXmlNode* node = ArXmlFields.Find(pReader, "ArPlant", null);
    if (node == null)
    {
      return 0;
    }
    CArPlantDef* def = self->m_pPlantDef;
    CArDoc* doc = self->m_pDoc;
    ArXmlFields.Read(node, self, typeof(CArPlant));
    self->m_pPlantDef = def;
    self->m_pDoc = doc;
    CArXmlNode* defNode = ArXmlFields.Child(node, "ArPlantDef");
    if (defNode != null)
    {
      CArPlantDef* newDef = (CArPlantDef*)MallocHelper.Alloc(sizeof(CArTernaryPlantDef));
      ArPlantDefDefaults(newDef);
      ArXmlFields.Read(defNode, newDef, typeof(CArPlantDef));
      SetPlantDef(self, newDef);
    }
    return 1;
  }

  internal static int ArPlantWrite(CArPlant* self, CArXmlWriter* pWriter)
  {
    return WritePlant(self, pWriter);
  }

  /// <summary>
  /// Writes the plant as an ArPlant element holding its definition. 1 when written.
  /// </summary>
  internal static int WritePlant(CArPlant* self, CArXmlWriter* w)
  {
    ArXmlFields.Begin(w, "ArPlant");
    ArXmlFields.Write(w, "Plant", self, typeof(CArPlant));
    if (self->m_pPlantDef != null)
    {
      ArXmlFields.Write(w, "ArPlantDef", self->m_pPlantDef, typeof(CArPlantDef));
    }
    ArXmlFields.End(w);
    return 1;
  }

  internal static int WritePlantDef(CArPlantDef* def, CArXmlWriter* w)
  {
    ArXmlFields.Write(w, "ArPlantDef", def, typeof(CArPlantDef));
    return 1;
  }

  /// <summary>
  /// Reads the first ArPlantDef element under parent (anywhere when null). 1 when read.
  /// </summary>
  internal static int ReadPlantDef(CArPlantDef* def, CArXmlReader* r, CArXmlNode* parent)
  {
    CArXmlNode* node = ArXmlFields.Find(r, "ArPlantDef", parent);
    if (node == null)
    {
      return 0;
    }
    byte* thumbnail = def->m_ptrThumbnail;
    ArXmlFields.Read(node, def, typeof(CArPlantDef));
    def->m_ptrThumbnail = thumbnail;
    if (thumbnail == null)
    {
      def->m_iThumbnailLength = 0;
    }
    return 1;
  }

  internal static void ArPlantSetLocation(CArPlant* self, float* pLocation)
  {
    self->m_Location.Set(pLocation);
  }

  internal static void ArPlantSetAxes(CArPlant* self, float* z, float* x)
  {
    self->m_ZAxis.Set(z);
    self->m_XAxis.Set(x);
  }

  internal static void ArPlantSetDiameter(CArPlant* self, float x)
  {
    self->m_fDiameter = x;
  }

  internal static void ArPlantSetSeason(CArPlant* self, int x)
  {
    self->m_iSeason = x;
  }

  internal static void ArPlantSetGroup(CArPlant* self, int x)
  {
    self->m_iGroup = x;
  }

  internal static void ArPlantSetPrune(CArPlant* self, float x)
  {
    self->m_fPrune = x;
  }

  internal static void ArPlantSetSeed(CArPlant* self, int x)
  {
    self->m_iSeed = x;
  }

  internal static void ArPlantSetFoliageDensity(CArPlant* self, float x)
  {
    self->m_fFoliageDensity = x;
  }

  internal static void ArPlantSetBranchDensity(CArPlant* self, float x)
  {
    self->m_fBranchDensity = x;
  }

  internal static void ArPlantSetAge(CArPlant* self, int x)
  {
    self->m_iAge = x;
  }

  internal static int ArPlantGetAge(CArPlant* self)
  {
    return self->m_iAge;
  }

  internal static void ArPlantSetTopiary(CArPlant* self, int x)
  {
    self->m_bTopiary = x;
  }

  /// <summary>
  /// Generates the plant with pGen: the generator's Generate (a managed override, or the toolkit's, which hands
  /// each mesh of the plant to the generator). Without a generator, the number of meshes the plant has.
  /// </summary>
  internal static int ArPlantGenerate(CArPlant* self, CArPlantGen* pGen)
  {
    if (self->m_pPlantDef == null)
    {
      return 0;
    }
    if (pGen == null)
    {
      return GeneratePlant(self, null);
    }
    return NativeArPlantGenGenerate((CNativeArPlantGen*)pGen, self, self->m_pPlantDef);
  }

  /// <summary>
  /// The toolkit grows the plant from its definition and hands each mesh to gen's BeginPlant, Mesh and EndPlant.
  /// </summary>
  static int GeneratePlant(CArPlant* plant, CArPlantGen* gen)
  {
    EnsureCallbacks();
    CArPlantDef* def = plant->m_pPlantDef;
    float* values = stackalloc float[6];
    values[0] = def->m_fScale;
    values[1] = def->m_fTrunkHeight;
    values[2] = def->m_fThickness;
    values[3] = def->m_fLength;
    values[4] = def->m_fFullness;
    values[5] = def->m_iNumTrunks;
    return ArNxtToolkitApi.ArPlant_Generate(plant, gen, values, 6);
  }

  // ---- Plant definitions ----

  /// <summary>
  /// The toolkit's default plant definition: a 5 m broadleaf tree.
  /// </summary>
  internal static void ArPlantDefDefaults(CArPlantDef* def)
  {
    def->m_iType = 0;
    def->m_iAge = 10;
    def->m_iDensity = 50;
    def->m_iNumTrunks = 1;
    def->m_iLeaves = 1;
    def->m_fScale = 1f;
    def->m_fTrunkHeight = 2f;
    def->m_fThickness = 0.2f;
    def->m_fLength = 3f;
    def->m_fFullness = 0.5f;
    def->m_fLeafLength = 0.1f;
    def->m_fLeafWidth = 0.05f;
    def->m_fBranchLength = 1f;
    def->m_fSpacing = 0.3f;
    def->m_fTaper = 0.5f;
  }

  internal static void ArPlantDefCreate(CArPlantDef* def)
  {
    FinalizePlantDef(def);
    ArPlantDefDefaults(def);
  }

  // ---- Plant generators: the toolkit's own implementation of the generator's virtual methods ----

  internal static int ArPlantGenGenerate(CArPlantGen* self, CArPlant* pPlant, CArPlantDef* pDef)
  {
    if (pPlant == null || pDef == null)
    {
      return 0;
    }
    CArPlantDef* def = pPlant->m_pPlantDef;
    pPlant->m_pPlantDef = pDef;
    int rc = GeneratePlant(pPlant, self);
    pPlant->m_pPlantDef = def;
    return rc;
  }

  internal static int ArPlantGenBeginPlant(CArPlantGen* self)
  {
    self->m_iObjectCount = 0;
    self->m_iDepth++;
    return 1;
  }

  internal static int ArPlantGenEndPlant(CArPlantGen* self)
  {
    self->m_iDepth--;
    return 1;
  }

  internal static int ArPlantGenMesh(CArPlantGen* self, CArPlantMesh* pMesh)
  {
    self->m_iObjectCount++;
    return 1;
  }

  internal static int ArPlantGenBeginBlock(CArPlantGen* self, int iIndex)
  {
    self->m_iBlock = iIndex;
    return 1;
  }

  internal static int ArPlantGenEndBlock(CArPlantGen* self)
  {
    self->m_iBlock = -1;
    return 1;
  }

  internal static int ArPlantGenInstance(CArPlantGen* self, int iIndex, NativeMath.Matrix4x4f* matrix)
  {
    self->m_iObjectCount++;
    return 1;
  }

  internal static int ArPlantGenGetObjectCount(CArPlantGen* self)
  {
    return self->m_iObjectCount;
  }

  // ---- The toolkit ----

  internal static CArImageLoader* ArToolkitCreateLoader(CArToolkit* self, char* pFullPath)
  {
    return ArNxtToolkitApi.ArToolkit_CreateLoader(self, pFullPath);
  }

  internal static void ArToolkitUnregisterLoader(CArToolkit* self, CArImageLoader* pLoader)
  {
    ArNxtToolkitApi.ArToolkit_UnregisterLoader(self, pLoader);
  }

  internal static void ArToolkitSetArchiving(CArToolkit* self, int bArchive)
  {
    self->m_bArchiving = bArchive > 0 ? 1 : 0;
  }

  internal static int ArToolkitConvertMaterialLibrary(CArToolkit* self, CArImageMap* pImage, char* pLinkName, char* pTempFile, char* pResult)
  {
    return ArNxtToolkitApi.ArToolkit_ConvertMaterialLibrary(self, pLinkName, pTempFile, pResult, IntPtr.Zero);
  }

  // ---- Callbacks the toolkit makes into the managed wrappers ----

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  delegate int ViewNotifyCallback(IntPtr view, IntPtr notify);
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  delegate int PlantGenCallback(IntPtr gen);
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  delegate int PlantGenArgCallback(IntPtr gen, IntPtr arg);
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  delegate int PlantGenIndexCallback(IntPtr gen, int index);
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  delegate int PlantGenInstanceCallback(IntPtr gen, int index, IntPtr matrix);
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  delegate int ProgressCallback(IntPtr progress, int action, float complete);
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  delegate int NotifyCallback(IntPtr notify, int action, int completed, int total);
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  delegate int LineOutCallback(IntPtr data, IntPtr start, IntPtr end);

  static Delegate[] s_callbacks;

  /// <summary>
  /// Gives the toolkit the entry points it calls back (once), in the order its callback table declares them.
  /// </summary>
  internal static void EnsureCallbacks()
  {
    if (s_callbacks != null)
    {
      return;
    }
    Delegate[] callbacks =
    {
      new ViewNotifyCallback(ViewNotify),
      new PlantGenCallback(g => NativeArPlantGenBeginPlant((CNativeArPlantGen*)g)),
      new PlantGenCallback(g => NativeArPlantGenEndPlant((CNativeArPlantGen*)g)),
      new PlantGenArgCallback((g, m) => NativeArPlantGenMesh((CNativeArPlantGen*)g, (CArPlantMesh*)m)),
      new PlantGenIndexCallback((g, i) => NativeArPlantGenBeginBlock((CNativeArPlantGen*)g, i)),
      new PlantGenCallback(g => NativeArPlantGenEndBlock((CNativeArPlantGen*)g)),
      new PlantGenInstanceCallback((g, i, m) => NativeArPlantGenInstance((CNativeArPlantGen*)g, i, (NativeMath.Matrix4x4f*)m)),
      new ProgressCallback((p, a, c) => NativeArModelFilerProgressUpdate((CNativeArModelFilerProgress*)p, a, c)),
      new ProgressCallback((p, a, c) => NativeArNativeImageProgressUpdate((CMyArNativeImageProgress*)p, a, c)),
      new NotifyCallback((n, a, c, t) => NativeConvertMaterialLibNotify((CNativeConvertMaterialLibNotify*)n, a, c, t)),
      new LineOutCallback((d, a, b) => LegacyWireframeLineOut((void*)d, (float*)a, (float*)b)),
    };
    IntPtr[] pointers = new IntPtr[callbacks.Length];
    for (int i = 0; i < callbacks.Length; i++)
    {
      pointers[i] = Marshal.GetFunctionPointerForDelegate(callbacks[i]);
    }
    ArNxtToolkitApi.ArNxt_SetCallbacks(pointers, pointers.Length);
    s_callbacks = callbacks;
  }

  /// <summary>
  /// A render's progress: the view's Notify gets the notification, then its log gets Notify's answer (0 stops the
  /// render).
  /// </summary>
  static int ViewNotify(IntPtr view, IntPtr notify)
  {
    CNativeArView* self = (CNativeArView*)view;
    MArView owner = (MArView)GCHandle.FromIntPtr(self->m_hOwner).Target;
    MArRaytraceNotify wrapper = (MArRaytraceNotify)GCHandle.FromIntPtr(self->m_hNotify).Target;
    int result = owner.Notify(wrapper);
    NativeArViewWriteLogFile(self, (CArRaytraceNotify*)notify, result);
    return result;
  }

  // ---- Licence records (the key and activation code; their validity is the toolkit's, which refuses) ----

  internal static FenbeVo3* FenbeVo3_new1(FenbeVo3* self)
  {
    return self;
  }

  internal static void FenbeVo3_CopyFrom(FenbeVo3* self, FenbeVo3* source)
  {
    *self = *source;
  }

  internal static void FenbeVo3_InPlaceDestructor(FenbeVo3* self, uint flags)
  {
    if ((flags & 1u) != 0u)
    {
      delete(self);
    }
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool MMirozoCdKey3_IsInitialized(FenbeVo3* self)
  {
    return self->m_bInitialized != 0;
  }

  internal static TelriRioActivationCode* TelriRioActivationCode_new1(TelriRioActivationCode* self)
  {
    return self;
  }

  internal static void TelriRioActivationCode_CopyFrom(TelriRioActivationCode* self, TelriRioActivationCode* source)
  {
    *self = *source;
  }

  internal static void TelriRioActivationCode_InPlaceDestructor(TelriRioActivationCode* self)
  {
  }

  internal static int MMirozoActivationCode_IsValid(TelriRioActivationCode* self)
  {
    return ArNxtToolkitApi.ArLicense_Validate(9, self);
  }

  internal static void ebq(TelriRioActivationCode* self)
  {
  }

  internal static void eby(TelriRioLicense* self)
  {
    Utilities.TelriRioLicense_Destruct(self);
  }
}
