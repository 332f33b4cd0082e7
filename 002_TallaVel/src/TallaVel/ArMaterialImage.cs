/*
 * Extends MArImageMap for material images by hiding the base pointer fields with
 * CArMaterialImage-typed ones. Both sets point at the same native object, so the inherited Height,
 * Width and HasAlpha getters and the base disposal work on it. Disposal clears the derived
 * pointers and leaves the freeing to the base.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using MIROZO;
namespace TallaVel {
 
public partial class MArMaterialImage : MArImageMap, IArMaterialImage {
public enum kMapType : int {
	kStandard = 0,
	kNormal = 1,
	kDisplacement = 2	
}
 internal unsafe new CArMaterialImage* m_ptr ;
 internal unsafe new CArMaterialImage* m_cptr;
 /// <summary>
 /// Sets both the derived and the base fields; setting only one pair would leave base reads and
 /// deletion working on a different pointer.
 /// </summary>
 internal unsafe void SetPointers(CArMaterialImage* cptr, CArMaterialImage* ptr) {
   this.m_cptr =cptr;
   this.m_ptr=ptr;
   base.m_cptr=(CArImageMap*)cptr;
   base.m_ptr=(CArImageMap*)ptr;
 }
  [return: MarshalAsAttribute(UnmanagedType.U1)] protected unsafe  new bool SetNativePointers(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool bConstOnly) {
    if (m_cptr==null && m_ptr==null && ptr!=System.IntPtr.Zero) {
      this.m_cptr =(CArMaterialImage*)ptr.ToPointer() ;
      if (!bConstOnly)
        this.m_ptr=(CArMaterialImage*)ptr.ToPointer() ;
      // Mirrors the pointer into the base fields; the base result is not used.
      base.SetNativePointers(ptr,bConstOnly);
      return true;
    }
    return false; 
  }
private unsafe void cleanup_() {
    m_ptr = null;
    m_cptr = null;
}
public static unsafe MArMaterialImage WrapNativePointer(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool isConst,[MarshalAsAttribute(UnmanagedType.U1)] bool doDelete) {
    if (ptr==System.IntPtr.Zero) { 
    return null;
  }
  if (isConst) {
    return new MArMaterialImage((CArMaterialImage*)ptr.ToPointer(),null);
  }
  return new MArMaterialImage((CArMaterialImage*)ptr.ToPointer(), doDelete, null);
}
 
protected override void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool disposing) { 
  if (disposing) { 
#pragma warning disable 420
    // finally makes sure base.Dispose(true) runs, and that call frees the object through
    // base.m_ptr with the base delete export.
    try { cleanup_();  } finally { base.Dispose(true); }
#pragma warning restore 420
  }
  else
#pragma warning disable 420
  base.Dispose(false);
#pragma warning restore 420
} 
}}//end namespace
