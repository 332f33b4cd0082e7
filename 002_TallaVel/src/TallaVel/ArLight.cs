/*
 * Wraps a native CArLight. The public constructors allocate one through Module1.NewLight and own
 * it, while the internal constructors and WrapNativePointer attach to an existing object, either
 * as a read-only view or as a writable wrapper that may own it. Getters read through m_cptr and
 * setters write through m_ptr, throwing ConstException when m_ptr is null. The light's state is
 * exposed mainly as the _fFlags bit field, with On and Visible as single-bit views of it.
 * ToXMLString serialises the light through Module1.WriteLight into a native string that is copied
 * and then freed, and disposal releases an owned light with ArNxt_Free.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using MIROZO;
namespace TallaVel {
 
public partial class MArLight : IArLight, IDisposable {
public enum kDistribution : int {
	kIsotropic = 1 ,
	kSpot = 2,
	kDiffuse = 3,
	kDirectional = 4,
	kGoniometric = 5,
	kDaylight = 32
}
/// <summary>
/// Bit values meant to be combined in Flags; On and Visible below read and write the first two
/// bits.
/// </summary>
public enum kFlags : int {
  kOn = 1,
  kVisible = 2,
  kBrightnessFromFile = 4,
  kBrightnessInWatts = 8,
  kLuminaire = 0x10,
  kDaylight = 32,
  kImplicitSource = 64
}
/// <summary>
/// kGeneral and kUnknown share the value 5, so a stored 5 matches both names.
/// </summary>
public enum kGeometry : int {
    kSphere			= 1,
    kDisk			= 2,
    kRectangle		= 3,
    kLine			= 4,
    kGeneral		= 5,
    kUnknown		= 5
}
 private static unsafe CArLight* ArNxtToolkit_MArLight_uC_MArLight0(CArLight* pLight) { return Module1.NewLight(pLight); }
private static unsafe CArLight* ArNxtToolkit_MArLight_uC_MArLight1() { return Module1.NewLight(null); }
 
/// <summary>
/// A null src creates a default light; otherwise the native copy constructor copies src.m_cptr, so a
/// const src can be copied too.
/// </summary>
public unsafe MArLight(MArLight src) {
 m_bDoDelete=true;
    
    if (null==src) {
    CArLight* ptr=ArNxtToolkit_MArLight_uC_MArLight1();
     m_ptr  = ptr;
 } else {
    CArLight* ptr=ArNxtToolkit_MArLight_uC_MArLight0(src.m_cptr);
     m_ptr  = ptr;
 }
    // m_cptr points at the same new light, so this owning wrapper can both read and write it.
    m_cptr = m_ptr;
 
} 
 
public unsafe MArLight() {
 m_bDoDelete=true;
CArLight* ptr=ArNxtToolkit_MArLight_uC_MArLight1();
m_ptr=ptr;
m_cptr=ptr;
}
 /// <summary>
 /// Leaves both pointers null and ownership off until SetNativePointers attaches a light.
 /// </summary>
 protected unsafe MArLight(System.ValueType s) {
     m_ptr = null;
     m_cptr = null;
}
 internal unsafe MArLight(CArLight* ptr,System.Object owner){
     m_cptr = ptr;
     m_ptr  = null;
     m_bDoDelete = false;
     m_pOwnerObject = owner;
}
  internal unsafe MArLight(CArLight* ptr,[MarshalAsAttribute(UnmanagedType.U1)] bool handleDelete) {
     m_bDoDelete = handleDelete;
     m_ptr  = ptr;
     m_cptr = ptr;
     m_pOwnerObject = null;
 }
  internal unsafe MArLight(CArLight* ptr,[MarshalAsAttribute(UnmanagedType.U1)] bool handleDelete, System.Object owner) {
    m_bDoDelete = handleDelete;
    m_ptr = ptr;
    m_cptr = ptr;
    m_pOwnerObject = owner;
 }
  internal unsafe virtual void ReleaseOwnership() {
    m_bDoDelete = false;
  }
  internal unsafe void SetPointers(CArLight* cptr, CArLight* ptr) {
   this.m_cptr =cptr;
   this.m_ptr=ptr;
 }
  protected void SetDoDeleteFlag([MarshalAsAttribute(UnmanagedType.U1)] bool on) { m_bDoDelete = on; }
  [return: MarshalAsAttribute(UnmanagedType.U1)] protected unsafe  bool SetNativePointers(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool bConstOnly) {
    if (m_cptr==null && m_ptr==null && ptr!=System.IntPtr.Zero) {
      this.m_cptr =(CArLight*)ptr.ToPointer() ;
      if (!bConstOnly)
        this.m_ptr=(CArLight*)ptr.ToPointer() ;
      return true;
    }
    return false; 
  }
  protected  void SetOwnerReference(System.Object owner) {
    m_pOwnerObject = owner;
  }
  public unsafe new IntPtr InternalPointer { 
    get {
      IntPtr ret = new System.IntPtr(m_cptr);
      return ret;
    }
  }
public static unsafe MArLight WrapNativePointer(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool isConst,[MarshalAsAttribute(UnmanagedType.U1)] bool doDelete) {
    if (ptr==System.IntPtr.Zero) { 
    return null;
  }
  if (isConst) {
    return new MArLight((CArLight*)ptr.ToPointer(),null);
  }
  return new MArLight((CArLight*)ptr.ToPointer(), doDelete, null);
}
 
  /// <summary>
  /// Bit 0 (kOn). The getter reads through m_cptr, so it also works on a const wrapper.
  /// </summary>
  public unsafe bool On { 
    [return:MarshalAs(UnmanagedType.U1)] get {
     bool ret = ((byte)(Flags & 1 ) )!=0;
     return ret;
  } 
    // Touches only bit 0: with _fFlags 6, setting true gives 7 and setting false gives 6 again,
    // and all other bits are kept.
    [param:MarshalAs(UnmanagedType.U1)] set {
    CArLight* pThis = m_ptr;
    if (pThis==null) {
      throw new ConstException("MArLight","On");
     }
    if (value)
      pThis->_fFlags |= 1; 
    else
      pThis->_fFlags &= ~1;
 }}
 
  
  
 public unsafe bool Visible { 
    [return:MarshalAs(UnmanagedType.U1)] get {
     // Shifts bit 1 down: Flags 2 or 3 reads true, Flags 1 reads false.
     bool ret = ((uint)( (Flags >> 1) & 1 )  )!=0;
     return ret;
  } 
    [param:MarshalAs(UnmanagedType.U1)] set {
    CArLight* pThis = m_ptr;
    if (pThis==null) {
      throw new ConstException("MArLight","Visible");
     }
    if (value)
      pThis->_fFlags |= 2; 
    else
      pThis->_fFlags &= ~2;
 }}
 /// <summary>
 /// The getter dereferences m_cptr directly, so it needs an attached light; the setter replaces all
 /// bits at once, On and Visible included.
 /// </summary>
 public unsafe int Flags { 
    get {
     return m_cptr->_fFlags;
  } 
     set {
    CArLight* pThis = m_ptr;
    if (pThis==null) {
      throw new ConstException("MArLight","Flags");
     }
    pThis->_fFlags = value;
 }}
/// <summary>
/// Serialises through ArXmlFields.ToXmlString with a callback that writes this light via
/// Module1.WriteLight; the returned native buffer is released by the caller.
/// </summary>
private static unsafe char* unmgdToXMLString(CArLight* l,[MarshalAsAttribute(UnmanagedType.U1)] bool bIncludeHeader) { return ArXmlFields.ToXmlString(bIncludeHeader, w => Module1.WriteLight(l, (CArXmlWriter*)w)); }
 
public unsafe string ToXMLString([MarshalAsAttribute(UnmanagedType.U1)] bool bIncludeHeader) {
 char* str;
 string r  = System.String.Empty ;
 str = unmgdToXMLString(m_cptr,bIncludeHeader);
// A null or empty buffer gives String.Empty; only a non-empty buffer is copied into a managed
// string and then freed with MIROZO.native.free.
if (str!=null && (*(char*)(str)) != '\0' ) { r = new string(str); MIROZO.native.free((void*)str);   }
 return r;
}
/// <summary>
/// Same as ToXMLString(true), so the header is included.
/// </summary>
public string ToXMLString() {
    return ToXMLString(true);
}
private static unsafe void ArNxtToolkit_MArLight_uC_Delete0(CArLight* pThisPtr) { ArNxtToolkitApi.ArNxt_Free(pThisPtr); }
 
  private unsafe void dtor_() {
    CArLight* pPtr;
    if ( (pPtr=m_ptr)!=null )
      if (m_bDoDelete)
       ArNxtToolkit_MArLight_uC_Delete0(pPtr);
    m_bDoDelete = false;
    m_ptr = null;
    m_cptr = null;
    GC.SuppressFinalize(this);
 }
 
  private unsafe void fdtor_() {
    CArLight* pPtr;
    if ( (pPtr=m_ptr)!=null )
      if (m_bDoDelete)
       ArNxtToolkit_MArLight_uC_Delete0(pPtr);
    m_bDoDelete = false;
    m_ptr = null;
    m_cptr = null;
 }
 
protected virtual void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool disposing) { 
  if (disposing) {  
#pragma warning disable 420
      dtor_(); 
#pragma warning restore 420
    } else { 
#pragma warning disable 420
    fdtor_(); 
#pragma warning restore 420
  }
} 
  public void Dispose() { Dispose(true); GC.SuppressFinalize(this);  } 
  internal unsafe CArLight* m_ptr ;
  internal unsafe CArLight* m_cptr;
  internal System.Object m_pOwnerObject;
  internal bool m_bDoDelete ;
}}//end namespace
