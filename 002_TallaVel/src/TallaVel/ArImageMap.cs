/*
 * Wraps a native CArImageMap so managed code can read its height, width and alpha flag, and can
 * release it through the toolkit's ArImageMap_Delete export. Each wrapper holds two pointers:
 * m_cptr serves every read, m_ptr is set only when the wrapper may change or free the object, and
 * m_bDoDelete decides whether disposal frees it. The constructors and WrapNativePointer pick one
 * of these modes. Dispose clears both pointers, so later disposal calls free nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using MIROZO;
namespace TallaVel {
 
public partial class MArImageMap : IArImageMap, IDisposable {
public enum kMaskingType : int {
	kNone = 0,
	kColor = 1,
	kAlpha = 2
}
 /// <summary>
 /// Leaves both pointers null and m_bDoDelete at its default false until SetNativePointers attaches
 /// an object.
 /// </summary>
 protected unsafe MArImageMap(System.ValueType s) {
     m_ptr = null;
     m_cptr = null;
}
 /// <summary>
 /// Read-only view: only m_cptr is set, so disposal, which checks m_ptr, never frees the object,
 /// and owner stays reachable for as long as this wrapper is.
 /// </summary>
 internal unsafe MArImageMap(CArImageMap* ptr,System.Object owner){
     m_cptr = ptr;
     m_ptr  = null;
     m_bDoDelete = false;
     m_pOwnerObject = owner;
}
  internal unsafe MArImageMap(CArImageMap* ptr,[MarshalAsAttribute(UnmanagedType.U1)] bool handleDelete) {
     m_bDoDelete = handleDelete;
     m_ptr  = ptr;
     m_cptr = ptr;
     m_pOwnerObject = null;
 }
  internal unsafe MArImageMap(CArImageMap* ptr,[MarshalAsAttribute(UnmanagedType.U1)] bool handleDelete, System.Object owner) {
    m_bDoDelete = handleDelete;
    m_ptr = ptr;
    m_cptr = ptr;
    m_pOwnerObject = owner;
 }
  /// <summary>
  /// After this call disposal drops the pointers without freeing them, so some other holder must
  /// free the native object.
  /// </summary>
  internal unsafe virtual void ReleaseOwnership() {
    m_bDoDelete = false;
  }
  internal unsafe void SetPointers(CArImageMap* cptr, CArImageMap* ptr) {
   this.m_cptr =cptr;
   this.m_ptr=ptr;
 }
  protected void SetDoDeleteFlag([MarshalAsAttribute(UnmanagedType.U1)] bool on) { m_bDoDelete = on; }
  /// <summary>
  /// Succeeds only when both pointers are still null and ptr is non-zero; bConstOnly leaves m_ptr
  /// null and the wrapper read-only. Any other call returns false and changes nothing.
  /// </summary>
  [return: MarshalAsAttribute(UnmanagedType.U1)] protected unsafe  bool SetNativePointers(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool bConstOnly) {
    if (m_cptr==null && m_ptr==null && ptr!=System.IntPtr.Zero) {
      this.m_cptr =(CArImageMap*)ptr.ToPointer() ;
      if (!bConstOnly)
        this.m_ptr=(CArImageMap*)ptr.ToPointer() ;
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
/// <summary>
/// A zero ptr yields null; with isConst the doDelete argument is ignored and the wrapper never
/// frees the object.
/// </summary>
public static unsafe MArImageMap WrapNativePointer(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool isConst,[MarshalAsAttribute(UnmanagedType.U1)] bool doDelete) {
    if (ptr==System.IntPtr.Zero) { 
    return null;
  }
  if (isConst) {
    return new MArImageMap((CArImageMap*)ptr.ToPointer(),null);
  }
  return new MArImageMap((CArImageMap*)ptr.ToPointer(), doDelete, null);
}
private static unsafe int ArNxtToolkit_MArImageMap_uC_getHeight0(CArImageMap* pThis) { return pThis->m_iHeight; }
 
 public unsafe int Height { 
    get {
     return ArNxtToolkit_MArImageMap_uC_getHeight0(m_cptr);
  } 
}
private static unsafe int ArNxtToolkit_MArImageMap_uC_getWidth0(CArImageMap* pThis) { return pThis->m_iWidth; }
 
 public unsafe int Width { 
    get {
     return ArNxtToolkit_MArImageMap_uC_getWidth0(m_cptr);
  } 
}
private static unsafe int ArNxtToolkit_MArImageMap_uC_getHasAlpha0(CArImageMap* pThis) { return pThis->m_bHasAlpha; }
 
 public unsafe bool HasAlpha { 
    [return: MarshalAs(UnmanagedType.U1)] get {
     // Only values above zero count as true, so 1 reads true while 0 and -1 read false.
     return ArNxtToolkit_MArImageMap_uC_getHasAlpha0(m_cptr) > 0 ;  
  } 
}
[DllImport("ArNxtToolkit", EntryPoint = "ArImageMap_Delete", CallingConvention = CallingConvention.Cdecl)]
private static extern unsafe void ArNxtToolkit_MArImageMap_uC_Delete0(CArImageMap* pThisPtr);
 
  /// <summary>
  /// Frees only when m_ptr is set and m_bDoDelete is true, then clears everything, so a second call
  /// finds m_ptr null and deletes nothing.
  /// </summary>
  private unsafe void dtor_() {
    CArImageMap* pPtr;
    if ( (pPtr=m_ptr)!=null )
      if (m_bDoDelete)
       ArNxtToolkit_MArImageMap_uC_Delete0(pPtr);
    m_bDoDelete = false;
    m_ptr = null;
    m_cptr = null;
    GC.SuppressFinalize(this);
 }
 
  /// <summary>
  /// Same release as dtor_ but without GC.SuppressFinalize; Dispose(false) takes this path.
  /// </summary>
  private unsafe void fdtor_() {
    CArImageMap* pPtr;
    if ( (pPtr=m_ptr)!=null )
      if (m_bDoDelete)
       ArNxtToolkit_MArImageMap_uC_Delete0(pPtr);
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
  internal unsafe CArImageMap* m_ptr ;
  internal unsafe CArImageMap* m_cptr;
  internal System.Object m_pOwnerObject;
  internal bool m_bDoDelete ;
}}//end namespace
