using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TallaVel
{
  /// <summary>
  /// The plant's placement and growth, loading its definition, generating it and its XML form. Each member that the
  /// toolkit may call back goes through the plant's forwarders (Module1), which run the toolkit's implementation
  /// when called from here.
  /// </summary>
  public partial class MArPlant
  {
    unsafe CNativeArPlant* CallNative(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArPlant", name);
      }
      CNativeArPlant* ptr = (CNativeArPlant*)m_ptr;
      // The flag makes the forwarder run the toolkit's own implementation rather than dispatch
      // back to this virtual member. Without it, an override that calls the base member would be
      // routed back into the override.
      ptr->m_bCallNative = 1;
      return ptr;
    }

    /// <summary>
    /// This is for the non-virtual members, which the toolkit does not call back. It checks for a
    /// writable pointer but does not set the call-native flag.
    /// </summary>
    unsafe CArPlant* Mutable(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArPlant", name);
      }
      return m_ptr;
    }

    /// <summary>
    /// Loads the plant's definition from the plant file sFileName. 1 when loaded.
    /// </summary>
    public virtual unsafe int Init(string sFileName)
    {
      // A null file name yields a null pointer here. The pinned chars are valid only until the
      // call returns.
      fixed (char* name = sFileName)
      {
        return Module1.NativeArPlantInit(CallNative("Init"), name);
      }
    }

    /// <summary>
    /// Loads the plant's definition from a plant definition pReader holds. 1 when loaded.
    /// </summary>
    public virtual unsafe int Init(MArXmlReader pReader)
    {
      return Module1.NativeArPlantInit(CallNative("Init"), null == pReader ? null : pReader.m_cptr);
    }

    public virtual unsafe int Read(MArXmlReader pReader)
    {
      return Module1.NativeArPlantRead(CallNative("Read"), null == pReader ? null : pReader.m_cptr);
    }

    public virtual unsafe int Write(MArXmlWriter pWriter)
    {
      return Module1.NativeArPlantWrite(CallNative("Write"), null == pWriter ? null : pWriter.m_ptr);
    }

    /// <summary>
    /// Generates the plant's meshes and hands them to pGen (BeginPlant, Mesh, EndPlant). Its result, or 0.
    /// </summary>
    public virtual unsafe int Generate(MArPlantGen pGen)
    {
      return Module1.NativeArPlantGenerate(CallNative("Generate"), null == pGen ? null : pGen.m_ptr);
    }

    /// <summary>
    /// Generates the plant: the number of meshes it has.
    /// </summary>
    public int Generate()
    {
      return Generate(null);
    }

    /// <summary>
    /// Hands the lines of the plant's legacy wireframe to lineOut, with data. 1 when the plant has one.
    /// </summary>
    public unsafe int GenLegacyWireframe(LegacyWireframeLineOutDelegate lineOut, object data)
    {
      CArPlant* ptr = Mutable("GenLegacyWireframe");
      Module1.EnsureCallbacks();
      // These fields are static, so the helper reaches the delegate and data from inside the
      // toolkit's callback. Only one call can be in progress at a time, since a second call would
      // replace them.
      CLegacyWireframeLineOutHelper.m_lineOut = lineOut;
      CLegacyWireframeLineOutHelper.m_data = data;
      try
      {
        int marker = 1;
        // The toolkit gets a non-null pointer only when data is non-null. The pointer is to a
        // local and is valid only during this call; the data itself stays in the static field.
        return ArNxtToolkitApi.ArPlant_LegacyWireframe(ptr, null == data ? null : &marker);
      }
      finally
      {
        // The fields are cleared even when the toolkit throws, so the delegate and data are not
        // kept alive after the call.
        CLegacyWireframeLineOutHelper.m_lineOut = null;
        CLegacyWireframeLineOutHelper.m_data = null;
      }
    }

    public virtual unsafe ArNxt3fPoint Location
    {
      // The getters read the native fields directly. Age is the only one the toolkit computes on
      // request.
      get { return m_cptr->m_Location; }
      set
      {
        ArNxt3fPoint p = value;
        Module1.NativeArPlantSetLocation(CallNative("Location"), (float*)&p);
      }
    }

    public virtual unsafe void SetAxes(ArNxt3fVector z, ArNxt3fVector x)
    {
      Module1.NativeArPlantSetAxes(CallNative("SetAxes"), (float*)&z, (float*)&x);
    }

    public virtual unsafe float Diameter
    {
      get { return m_cptr->m_fDiameter; }
      set { Module1.NativeArPlantSetDiameter(CallNative("Diameter"), value); }
    }

    public virtual unsafe int Season
    {
      get { return m_cptr->m_iSeason; }
      set { Module1.NativeArPlantSetSeason(CallNative("Season"), value); }
    }

    public virtual unsafe int Group
    {
      get { return m_cptr->m_iGroup; }
      set { Module1.NativeArPlantSetGroup(CallNative("Group"), value); }
    }

    public virtual unsafe float Prune
    {
      get { return m_cptr->m_fPrune; }
      set { Module1.NativeArPlantSetPrune(CallNative("Prune"), value); }
    }

    public virtual unsafe int Seed
    {
      get { return m_cptr->m_iSeed; }
      set { Module1.NativeArPlantSetSeed(CallNative("Seed"), value); }
    }

    public virtual unsafe float FoliageDensity
    {
      get { return m_cptr->m_fFoliageDensity; }
      set { Module1.NativeArPlantSetFoliageDensity(CallNative("FoliageDensity"), value); }
    }

    public virtual unsafe float BranchDensity
    {
      get { return m_cptr->m_fBranchDensity; }
      set { Module1.NativeArPlantSetBranchDensity(CallNative("BranchDensity"), value); }
    }

    public virtual unsafe int Age
    {
      get { return Module1.NativeArPlantGetAge(CallNative("Age")); }
      set { Module1.NativeArPlantSetAge(CallNative("Age"), value); }
    }

    public virtual unsafe bool Topiary
    {
      get { return 0 != m_cptr->m_bTopiary; }
      set { Module1.NativeArPlantSetTopiary(CallNative("Topiary"), value ? 1 : 0); }
    }

    public unsafe string Name
    {
      get { return new string(m_cptr->m_szName); }
      // The buffer takes at most 260 chars, and the getter reads up to the first zero char.
      set { Module1.SetChars(Mutable("Name")->m_szName, value, 260); }
    }

    public unsafe string Lib
    {
      get { return new string(m_cptr->m_szLib); }
      set { Module1.SetChars(Mutable("Lib")->m_szLib, value, 260); }
    }

    unsafe void unmanagedDelete()
    {
      // The finalizer path uses unmanagedDeleteForFinalize alone; only an explicit delete also
      // suppresses finalization.
      unmanagedDeleteForFinalize();
      GC.SuppressFinalize(this);
    }

    unsafe void unmanagedDeleteForFinalize()
    {
      CArPlant* ptr = m_ptr;
      if (null != ptr && m_bDoDelete)
      {
        CNativeArPlant* native = (CNativeArPlant*)ptr;
        // The handle is zero for a plant this wrapper did not register, so it is freed only when
        // set.
        if (IntPtr.Zero != native->m_hOwner)
        {
          GCHandle.FromIntPtr(native->m_hOwner).Free();
        }
        // The plant's definition is finalized before its memory is freed, and both happen before
        // the plant itself is deleted.
        if (null != ptr->m_pPlantDef)
        {
          Module1.FinalizePlantDef(ptr->m_pPlantDef);
          Module1.FreeNative(ptr->m_pPlantDef);
        }
        // The plant is released with OperatorDelete, while the generator and definitions,
        // allocated through MallocHelper, go to FreeNative.
        NativeMethods.OperatorDelete(ptr);
      }
      // With the flag cleared and the pointers nulled, a second dispose does nothing. Later calls
      // through CallNative throw instead of touching freed memory.
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }

    ~MArPlant()
    {
      Dispose(false);
    }
  }

  /// <summary>
  /// A plant generator: the toolkit hands it a plant's meshes. A derived generator overrides BeginPlant, Mesh,
  /// EndPlant ... to take them; the base implementations are the toolkit's (they count what they are given).
  /// </summary>
  public partial class MArPlantGen
  {
    /// <summary>
    /// A generator this wrapper owns, whose virtual methods the toolkit calls on this object.
    /// </summary>
    public unsafe MArPlantGen()
    {
      // This wrapper allocated the memory, so it frees it on disposal.
      m_bDoDelete = true;
      CNativeArPlantGen* p = (CNativeArPlantGen*)MallocHelper.Alloc(sizeof(CNativeArPlantGen));
      p->m_Base.m_iBlock = -1;
      // The handle is weak, so the native object refers back to this wrapper without keeping it
      // alive. The wrapper's finalizer can therefore still run and free it.
      p->m_hOwner = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak));
      m_ptr = m_cptr = (CArPlantGen*)p;
    }

    unsafe CNativeArPlantGen* CallNative(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArPlantGen", name);
      }
      CNativeArPlantGen* ptr = (CNativeArPlantGen*)m_ptr;
      ptr->m_bCallNative = 1;
      return ptr;
    }

    public virtual unsafe int Generate(MArPlant pPlant, MArPlantDef pDef)
    {
      return Module1.NativeArPlantGenGenerate(CallNative("Generate"), null == pPlant ? null : pPlant.m_cptr, null == pDef ? null : pDef.m_cptr);
    }

    public virtual unsafe int BeginPlant()
    {
      return Module1.NativeArPlantGenBeginPlant(CallNative("BeginPlant"));
    }

    public virtual unsafe int EndPlant()
    {
      return Module1.NativeArPlantGenEndPlant(CallNative("EndPlant"));
    }

    public virtual unsafe int Mesh(MArPlantMesh pMesh)
    {
      return Module1.NativeArPlantGenMesh(CallNative("Mesh"), null == pMesh ? null : pMesh.m_cptr);
    }

    public virtual unsafe int BeginBlock(int iIndex)
    {
      return Module1.NativeArPlantGenBeginBlock(CallNative("BeginBlock"), iIndex);
    }

    public virtual unsafe int EndBlock()
    {
      return Module1.NativeArPlantGenEndBlock(CallNative("EndBlock"));
    }

    public virtual unsafe int Instance(int iIndex, ArNxt4x4fMatrix matrix)
    {
      // The 16 floats live on the stack, so the toolkit may use the matrix only during this call.
      float* m = stackalloc float[16];
      Module1.CopyMatrixToNative(matrix, (NativeMath.Matrix4x4f*)m);
      return Module1.NativeArPlantGenInstance(CallNative("Instance"), iIndex, (NativeMath.Matrix4x4f*)m);
    }

    public virtual unsafe int ObjectCount
    {
      get { return Module1.NativeArPlantGenGetObjectCount(CallNative("ObjectCount")); }
    }

    unsafe void unmanagedDelete()
    {
      unmanagedDeleteForFinalize();
      GC.SuppressFinalize(this);
    }

    unsafe void unmanagedDeleteForFinalize()
    {
      CArPlantGen* ptr = m_ptr;
      if (null != ptr && m_bDoDelete)
      {
        // The constructor always sets this handle, so it is freed without a zero check.
        GCHandle.FromIntPtr(((CNativeArPlantGen*)ptr)->m_hOwner).Free();
        Module1.FreeNative(ptr);
      }
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }

    ~MArPlantGen()
    {
      Dispose(false);
    }
  }

  /// <summary>
  /// The plant definition's Create (a managed override, or the toolkit's defaults), its thumbnail, XML form and
  /// disposal.
  /// </summary>
  public partial class MArPlantDef
  {
    public virtual unsafe void Create()
    {
      CArPlantDef* ptr = m_ptr;
      if (null == ptr)
      {
        throw new MIROZO.ConstException("MArPlantDef", "Create");
      }
      Module1.ArPlantDefCreate(ptr);
    }

    public unsafe int Write(MArXmlWriter pWriter)
    {
      // A null writer gives 0 without calling the toolkit.
      return null == pWriter ? 0 : Module1.WritePlantDef(m_cptr, pWriter.m_ptr);
    }

    /// <summary>
    /// Reads the definition from the first plant definition pReader holds. 1 when read.
    /// </summary>
    public unsafe int Read(MArXmlReader pReader)
    {
      CArPlantDef* ptr = m_ptr;
      if (null == ptr)
      {
        throw new MIROZO.ConstException("MArPlantDef", "Read");
      }
      // A null reader gives 0 without reading anything.
      return null == pReader ? 0 : Module1.ReadPlantDef(ptr, pReader.m_cptr, null);
    }

    /// <summary>
    /// A copy of the thumbnail (a bitmap file in memory); null when there is none.
    /// </summary>
    public unsafe MemoryStream ThumbnailStream()
    {
      int length = 0;
      // Thumbnail sets length to the byte count of the bitmap at p.
      IntPtr p = Thumbnail(ref length);
      return MArMaterial.CopyThumbnail(p, length);
    }

    public bool ThumbnailToFile(string sFileName)
    {
      return MArMaterial.WriteThumbnail(ThumbnailStream(), sFileName);
    }

    static unsafe char* unmgdToXMLString(CArPlantDef* def, bool bIncludeHeader)
    {
      return ArXmlFields.ToXmlString(bIncludeHeader, w => Module1.WritePlantDef(def, (CArXmlWriter*)w));
    }

    static unsafe void free(char* p)
    {
      ArNxtToolkitApi.ArNxt_Free(p);
    }

    unsafe void IArPlantDef_DisposeRef()
    {
      IArPlantDef_DisposeUnRef();
      GC.SuppressFinalize(this);
    }

    unsafe void IArPlantDef_DisposeUnRef()
    {
      CArPlantDef* ptr = m_ptr;
      if (null != ptr && m_bDoDelete)
      {
        CNativeArPlantDef* native = (CNativeArPlantDef*)ptr;
        if (IntPtr.Zero != native->m_hOwner)
        {
          GCHandle.FromIntPtr(native->m_hOwner).Free();
        }
        // The definition is finalized before its memory is returned.
        Module1.FinalizePlantDef(ptr);
        Module1.FreeNative(ptr);
      }
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }

    ~MArPlantDef()
    {
      Dispose(false);
    }
  }

  public partial class MArStdPlantDef
  {
    internal unsafe MArStdPlantDef(CArStdPlantDef* ptr, object owner) : base((CArPlantDef*)ptr, owner)
    {
      // Only m_cptr is set here. The handleDelete form also sets m_ptr, which members that change
      // the definition (Create, Read) need, or they throw.
      m_cptr = ptr;
    }

    internal unsafe MArStdPlantDef(CArStdPlantDef* ptr, bool handleDelete, object owner) : base((CArPlantDef*)ptr, handleDelete, owner)
    {
      m_ptr = m_cptr = ptr;
    }
  }

  public partial class MArConiferPlantDef
  {
    internal unsafe MArConiferPlantDef(CArConiferPlantDef* ptr, object owner) : base((CArPlantDef*)ptr, owner)
    {
      m_cptr = ptr;
    }

    internal unsafe MArConiferPlantDef(CArConiferPlantDef* ptr, bool handleDelete, object owner) : base((CArPlantDef*)ptr, handleDelete, owner)
    {
      m_ptr = m_cptr = ptr;
    }
  }

  public partial class MArBroadPlantDef
  {
    internal unsafe MArBroadPlantDef(CArBroadPlantDef* ptr, object owner) : base((CArPlantDef*)ptr, owner)
    {
      m_cptr = ptr;
    }

    internal unsafe MArBroadPlantDef(CArBroadPlantDef* ptr, bool handleDelete, object owner) : base((CArPlantDef*)ptr, handleDelete, owner)
    {
      m_ptr = m_cptr = ptr;
    }
  }

  public partial class MArGroundcoverPlantDef
  {
    internal unsafe MArGroundcoverPlantDef(CArGroundcoverPlantDef* ptr, object owner) : base((CArPlantDef*)ptr, owner)
    {
      m_cptr = ptr;
    }

    internal unsafe MArGroundcoverPlantDef(CArGroundcoverPlantDef* ptr, bool handleDelete, object owner) : base((CArPlantDef*)ptr, handleDelete, owner)
    {
      m_ptr = m_cptr = ptr;
    }
  }

  public partial class MArPalmPlantDef
  {
    internal unsafe MArPalmPlantDef(CArPalmPlantDef* ptr, object owner) : base((CArPlantDef*)ptr, owner)
    {
      m_cptr = ptr;
    }

    internal unsafe MArPalmPlantDef(CArPalmPlantDef* ptr, bool handleDelete, object owner) : base((CArPlantDef*)ptr, handleDelete, owner)
    {
      m_ptr = m_cptr = ptr;
    }
  }

  public partial class MArTernaryPlantDef
  {
    internal unsafe MArTernaryPlantDef(CArTernaryPlantDef* ptr, object owner) : base((CArPlantDef*)ptr, owner)
    {
      m_cptr = ptr;
    }

    internal unsafe MArTernaryPlantDef(CArTernaryPlantDef* ptr, bool handleDelete, object owner) : base((CArPlantDef*)ptr, handleDelete, owner)
    {
      m_ptr = m_cptr = ptr;
    }
  }

  public partial class MArTernaryPlantOrder
  {
    static unsafe CArTernaryPlantOrder* CreateNative()
    {
      // The memory is raw, and no constructor runs on it. It must be released through
      // DestroyNative.
      return (CArTernaryPlantOrder*)MallocHelper.Alloc(sizeof(CArTernaryPlantOrder));
    }

    static unsafe void DestroyNative(CArTernaryPlantOrder* ptr)
    {
      Module1.FreeNative(ptr);
    }
  }
}
