/*
 * Wraps a native CArXmlWriter, the output target that MArSun.Write takes. The public constructor
 * creates one through ArXmlWriter_New and owns it. Close forwards to the native close and reduces
 * its result to 1 or 0, and disposing an owned writer runs the native destructor and then frees
 * the memory. As in the other wrappers, m_cptr serves reads, m_ptr marks a writable wrapper and
 * m_bDoDelete decides whether Dispose frees.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using MIROZO;
namespace TallaVel {
 
public partial class MArXmlWriter : IArXmlWriter, IDisposable {
[DllImport("ArNxtToolkit", EntryPoint = "ArXmlWriter_New", CallingConvention = CallingConvention.Cdecl)]
private static extern unsafe CArXmlWriter* ArNxtToolkit_MArXmlWriter_uC_MArXmlWriter1();
 
/// <summary>
/// Owns the new writer, so Dispose destructs and frees it; a zero result from ArXmlWriter_New
/// leaves both pointers null.
/// </summary>
public unsafe MArXmlWriter() {
 m_bDoDelete=true;
CArXmlWriter* ptr=ArNxtToolkit_MArXmlWriter_uC_MArXmlWriter1();
m_ptr=ptr;
m_cptr=ptr;
}
 protected unsafe MArXmlWriter(System.ValueType s) {
     m_ptr = null;
     m_cptr = null;
}
 /// <summary>
 /// Read-only view: Close returns 0 without calling native code, and disposal never frees.
 /// </summary>
 internal unsafe MArXmlWriter(CArXmlWriter* ptr,System.Object owner){
     m_cptr = ptr;
     m_ptr  = null;
     m_bDoDelete = false;
     m_pOwnerObject = owner;
}
  internal unsafe MArXmlWriter(CArXmlWriter* ptr,[MarshalAsAttribute(UnmanagedType.U1)] bool handleDelete) {
     m_bDoDelete = handleDelete;
     m_ptr  = ptr;
     m_cptr = ptr;
     m_pOwnerObject = null;
 }
  internal unsafe MArXmlWriter(CArXmlWriter* ptr,[MarshalAsAttribute(UnmanagedType.U1)] bool handleDelete, System.Object owner) {
    m_bDoDelete = handleDelete;
    m_ptr = ptr;
    m_cptr = ptr;
    m_pOwnerObject = owner;
 }
  internal unsafe virtual void ReleaseOwnership() {
    m_bDoDelete = false;
  }
  internal unsafe void SetPointers(CArXmlWriter* cptr, CArXmlWriter* ptr) {
   this.m_cptr =cptr;
   this.m_ptr=ptr;
 }
  protected void SetDoDeleteFlag([MarshalAsAttribute(UnmanagedType.U1)] bool on) { m_bDoDelete = on; }
  [return: MarshalAsAttribute(UnmanagedType.U1)] protected unsafe  bool SetNativePointers(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool bConstOnly) {
    if (m_cptr==null && m_ptr==null && ptr!=System.IntPtr.Zero) {
      this.m_cptr =(CArXmlWriter*)ptr.ToPointer() ;
      if (!bConstOnly)
        this.m_ptr=(CArXmlWriter*)ptr.ToPointer() ;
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
  /// Owned writers are released in two steps: ArXmlWriter_Destruct runs the destructor, then
  /// ArNxt_Free returns the memory.
  /// </summary>
  [DllImport("ArNxtToolkit", EntryPoint = "ArXmlWriter_Destruct", CallingConvention = CallingConvention.Cdecl)]
private static extern unsafe void ArNxtToolkit_MArXmlWriter_uC_Dtor0(CArXmlWriter* pThisPtr);
[DllImport("ArNxtToolkit", EntryPoint = "ArNxt_Free", CallingConvention = CallingConvention.Cdecl)]
private static extern unsafe void ArNxtToolkit_MArXmlWriter_uC_Delete0(CArXmlWriter* pThisPtr);
 
  private unsafe void dtor_() {
    CArXmlWriter* pPtr;
    if ( (pPtr=m_ptr)!=null )
      if (m_bDoDelete)
       { 
       // The destructor must run first, because after ArNxt_Free the pointer no longer refers to
       // live memory.
       pPtr=m_ptr;
       ArNxtToolkit_MArXmlWriter_uC_Dtor0(pPtr);
       ArNxtToolkit_MArXmlWriter_uC_Delete0(pPtr);
       }
    m_bDoDelete = false;
    m_ptr = null;
    m_cptr = null;
    GC.SuppressFinalize(this);
 }
 
  /// <summary>
  /// Twin of dtor_ used by Dispose(false), without GC.SuppressFinalize.
  /// </summary>
  private unsafe void fdtor_() {
    CArXmlWriter* pPtr;
    if ( (pPtr=m_ptr)!=null )
      if (m_bDoDelete)
       { 
       pPtr=m_ptr;
       ArNxtToolkit_MArXmlWriter_uC_Dtor0(pPtr);
       ArNxtToolkit_MArXmlWriter_uC_Delete0(pPtr);
       }
    m_bDoDelete = false;
    m_ptr = null;
    m_cptr = null;
 }
 
/// <summary>
/// Zero gives null, and isConst ignores doDelete and yields a wrapper that never frees.
/// </summary>
public static unsafe MArXmlWriter WrapNativePointer(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool isConst,[MarshalAsAttribute(UnmanagedType.U1)] bool doDelete) {
    if (ptr==System.IntPtr.Zero) { 
    return null;
  }
  if (isConst) {
    return new MArXmlWriter((CArXmlWriter*)ptr.ToPointer(),null);
  }
  return new MArXmlWriter((CArXmlWriter*)ptr.ToPointer(), doDelete, null);
}
[DllImport("ArNxtToolkit", EntryPoint = "ArXmlWriter_Close", CallingConvention = CallingConvention.Cdecl)]
private static extern unsafe int ArNxtToolkit_MArXmlWriter_uC_Close0(CArXmlWriter* pThisPtr);
 
  public unsafe int Close() {
  CArXmlWriter *pPtr = m_ptr;
  // A null m_ptr returns 0 without a native call; otherwise a positive native result becomes 1 and
  // zero or a negative result becomes 0, so 5 gives 1 and -2 gives 0.
  return pPtr != null ?   (ArNxtToolkit_MArXmlWriter_uC_Close0(pPtr) > 0 ? 1 : 0) : 0;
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
  internal unsafe CArXmlWriter* m_ptr ;
  internal unsafe CArXmlWriter* m_cptr;
  internal System.Object m_pOwnerObject;
  internal bool m_bDoDelete ;
}}//end namespace
