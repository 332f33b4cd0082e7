/*
 * Wraps a native CArSun that holds sun and location settings. Each field is exposed as a property
 * whose getter reads through m_cptr and whose setter writes through m_ptr. Init, Read and Write
 * also need m_ptr and throw ConstException when it is null, so a read-only wrapper, built by the
 * (pointer, owner) constructor or by WrapNativePointer with isConst, can only be read. Write and
 * Read move the whole struct to and from an MArXmlWriter or MArXmlReader through ArXmlFields under
 * the element name ArSun. Disposal frees an owned struct with ArNxt_Free and clears the pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using MIROZO;
namespace TallaVel {
 
/// <summary>
/// Sun settings wrapper. Setters throw ConstException when only the read pointer is set; getters
/// pass m_cptr straight through.
/// </summary>
public partial class MArSun : IArSun, IDisposable {
/// <summary>
/// Bit values for Flags; only kSpecifyAnglesDirectly is defined.
/// </summary>
public enum kFlags : int {
kSpecifyAnglesDirectly = 1
}
 
/// <summary>
/// Both public constructors leave m_ptr and m_cptr null while setting m_bDoDelete. Every getter
/// therefore dereferences null and every setter throws until SetNativePointers or SetPointers
/// attaches a struct; pDoc and doc are not read.
/// </summary>
public unsafe MArSun(CArDoc* pDoc) {
 m_bDoDelete=true;
m_ptr  = null;
m_cptr = null;
} 
 
public unsafe MArSun(MArDoc doc) {
 m_bDoDelete=true;
    
    if (doc!=null) {
     m_ptr  = null;
     m_cptr = null;
 }  else {
     m_ptr  = null;
     m_cptr = null;
 }
 
}
 /// <summary>
 /// Leaves both pointers null, for subclasses that attach a struct later through SetNativePointers.
 /// </summary>
 protected unsafe MArSun(System.ValueType s) {
     m_ptr = null;
     m_cptr = null;
}
 /// <summary>
 /// Read-only view with m_ptr left null, so setters, Init, Read and Write throw and disposal never
 /// frees.
 /// </summary>
 internal unsafe MArSun(CArSun* ptr,System.Object owner){
     m_cptr = ptr;
     m_ptr  = null;
     m_bDoDelete = false;
     m_pOwnerObject = owner;
}
  internal unsafe MArSun(CArSun* ptr,[MarshalAsAttribute(UnmanagedType.U1)] bool handleDelete) {
     m_bDoDelete = handleDelete;
     m_ptr  = ptr;
     m_cptr = ptr;
     m_pOwnerObject = null;
 }
  internal unsafe MArSun(CArSun* ptr,[MarshalAsAttribute(UnmanagedType.U1)] bool handleDelete, System.Object owner) {
    m_bDoDelete = handleDelete;
    m_ptr = ptr;
    m_cptr = ptr;
    m_pOwnerObject = owner;
 }
  /// <summary>
  /// Clears m_bDoDelete so disposal forgets the struct without freeing it.
  /// </summary>
  internal unsafe virtual void ReleaseOwnership() {
    m_bDoDelete = false;
  }
  /// <summary>
  /// Sets the read and write pointers independently; passing null for ptr makes the wrapper
  /// read-only without changing ownership.
  /// </summary>
  internal unsafe void SetPointers(CArSun* cptr, CArSun* ptr) {
   this.m_cptr =cptr;
   this.m_ptr=ptr;
 }
  protected void SetDoDeleteFlag([MarshalAsAttribute(UnmanagedType.U1)] bool on) { m_bDoDelete = on; }
  /// <summary>
  /// Attaches only when both pointers are null and ptr is non-zero, and bConstOnly leaves m_ptr
  /// null, making the wrapper read-only. Otherwise it returns false and keeps the current pointers.
  /// </summary>
  [return: MarshalAsAttribute(UnmanagedType.U1)] protected unsafe  bool SetNativePointers(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool bConstOnly) {
    if (m_cptr==null && m_ptr==null && ptr!=System.IntPtr.Zero) {
      this.m_cptr =(CArSun*)ptr.ToPointer() ;
      if (!bConstOnly)
        this.m_ptr=(CArSun*)ptr.ToPointer() ;
      return true;
    }
    return false; 
  }
  protected  void SetOwnerReference(System.Object owner) {
    m_pOwnerObject = owner;
  }
  /// <summary>
  /// Returns m_cptr, which both read-only and writable wrappers set; a disposed wrapper returns
  /// zero.
  /// </summary>
  public unsafe new IntPtr InternalPointer { 
    get {
      IntPtr ret = new System.IntPtr(m_cptr);
      return ret;
    }
  }
  private static unsafe void ArNxtToolkit_MArSun_uC_Delete0(CArSun* pThisPtr) { ArNxtToolkitApi.ArNxt_Free(pThisPtr); }
 
  /// <summary>
  /// Frees only when m_ptr is set and this wrapper owns the struct, then nulls both pointers so a
  /// repeated Dispose frees nothing.
  /// </summary>
  private unsafe void dtor_() {
    CArSun* pPtr;
    if ( (pPtr=m_ptr)!=null )
      if (m_bDoDelete)
       ArNxtToolkit_MArSun_uC_Delete0(pPtr);
    m_bDoDelete = false;
    m_ptr = null;
    m_cptr = null;
    GC.SuppressFinalize(this);
 }
 
  /// <summary>
  /// Release used by Dispose(false); unlike dtor_ it does not suppress finalization.
  /// </summary>
  private unsafe void fdtor_() {
    CArSun* pPtr;
    if ( (pPtr=m_ptr)!=null )
      if (m_bDoDelete)
       ArNxtToolkit_MArSun_uC_Delete0(pPtr);
    m_bDoDelete = false;
    m_ptr = null;
    m_cptr = null;
 }
 
/// <summary>
/// Zero gives null, and isConst gives a read-only wrapper that ignores doDelete; otherwise doDelete
/// decides whether Dispose frees the struct.
/// </summary>
public static unsafe MArSun WrapNativePointer(System.IntPtr ptr,[MarshalAsAttribute(UnmanagedType.U1)]  bool isConst,[MarshalAsAttribute(UnmanagedType.U1)] bool doDelete) {
    if (ptr==System.IntPtr.Zero) { 
    return null;
  }
  if (isConst) {
    return new MArSun((CArSun*)ptr.ToPointer(),null);
  }
  return new MArSun((CArSun*)ptr.ToPointer(), doDelete, null);
}
/// <summary>
/// Native initialiser from the toolkit library, always called with the writable pointer.
/// </summary>
[DllImport("ArNxtToolkit", EntryPoint = "ArSun_Init", CallingConvention = CallingConvention.Cdecl)]
private static extern unsafe void ArNxtToolkit_MArSun_uC_Init0(CArSun* pThisPtr);
 
  /// <summary>
  /// Calls native code with m_ptr; const or empty wrappers throw ConstException.
  /// </summary>
  public unsafe void Init() {
  if (m_ptr==null) {
    throw new ConstException("MArSun","Init");
   }
  ArNxtToolkit_MArSun_uC_Init0(m_ptr);
}
/// <summary>
/// The native field is an int and the On getter treats only values above zero as true, so 1 reads
/// true while 0 and -1 read false.
/// </summary>
private static unsafe int ArNxtToolkit_MArSun_uC_isOn0(CArSun* pThisPtr) { return pThisPtr->m_bOn; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetOn0(CArSun* pThisPtr,int value) { pThisPtr->m_bOn = value; }
 
  public unsafe bool On { [return:MarshalAs(UnmanagedType.U1)] get {
  return ArNxtToolkit_MArSun_uC_isOn0(m_cptr) > 0 ;  
} 
 [param:MarshalAs(UnmanagedType.U1)] set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","On");
   }
  // Stores exactly 1 or 0, so a value written here reads back unchanged.
  ArNxtToolkit_MArSun_uC_SetOn0(pP, value ? 1 : 0 );
}
 }
/// <summary>
/// Whole bit field, with bits from kFlags; the setter replaces it as a unit.
/// </summary>
private static unsafe int ArNxtToolkit_MArSun_uC_GetFlags0(CArSun* pThisPtr) { return pThisPtr->m_iFlags; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetFlags0(CArSun* pThisPtr,int value) { pThisPtr->m_iFlags = value; }
 
  public unsafe int Flags { get {
  return ArNxtToolkit_MArSun_uC_GetFlags0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","Flags");
   }
  ArNxtToolkit_MArSun_uC_SetFlags0(pP,value );
}
 }
/// <summary>
/// Latitude, Longitude, TimeZone, Azimuth, Altitude, Cloudiness, North, Intensity and Highlight
/// each copy a single float field unchanged in both directions, with no range check.
/// </summary>
private static unsafe float ArNxtToolkit_MArSun_uC_GetLatitude0(CArSun* pThisPtr) { return pThisPtr->m_fLatitude; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetLatitude0(CArSun* pThisPtr,float value) { pThisPtr->m_fLatitude = value; }
 
  public unsafe float Latitude { get {
  return ArNxtToolkit_MArSun_uC_GetLatitude0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","LatitudeFlags");
   }
  ArNxtToolkit_MArSun_uC_SetLatitude0(pP,value );
}
 }
private static unsafe float ArNxtToolkit_MArSun_uC_GetLongitude0(CArSun* pThisPtr) { return pThisPtr->m_fLongitude; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetLongitude0(CArSun* pThisPtr,float value) { pThisPtr->m_fLongitude = value; }
 
  public unsafe float Longitude { get {
  return ArNxtToolkit_MArSun_uC_GetLongitude0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","Longitude");
   }
  ArNxtToolkit_MArSun_uC_SetLongitude0(pP,value );
}
 }
/// <summary>
/// Date and Time are plain int fields copied both ways without conversion.
/// </summary>
private static unsafe int ArNxtToolkit_MArSun_uC_GetDate0(CArSun* pThisPtr) { return pThisPtr->m_iDate; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetDate0(CArSun* pThisPtr,int value) { pThisPtr->m_iDate = value; }
 
  public unsafe int Date { get {
  return ArNxtToolkit_MArSun_uC_GetDate0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","Date");
   }
  ArNxtToolkit_MArSun_uC_SetDate0(pP,value );
}
 }
private static unsafe int ArNxtToolkit_MArSun_uC_GetTime0(CArSun* pThisPtr) { return pThisPtr->m_iTime; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetTime0(CArSun* pThisPtr,int value) { pThisPtr->m_iTime = value; }
 
  public unsafe int Time { get {
  return ArNxtToolkit_MArSun_uC_GetTime0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","Time");
   }
  ArNxtToolkit_MArSun_uC_SetTime0(pP,value );
}
 }
private static unsafe float ArNxtToolkit_MArSun_uC_GetTimeZone0(CArSun* pThisPtr) { return pThisPtr->m_fTimeZone; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetTimeZone0(CArSun* pThisPtr,float value) { pThisPtr->m_fTimeZone = value; }
 
  public unsafe float TimeZone { get {
  return ArNxtToolkit_MArSun_uC_GetTimeZone0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","TimeZone");
   }
  ArNxtToolkit_MArSun_uC_SetTimeZone0(pP,value );
}
 }
private static unsafe int ArNxtToolkit_MArSun_uC_hasDaylightTime0(CArSun* pThisPtr) { return pThisPtr->m_bDaylightTime; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetDaylightTime0(CArSun* pThisPtr,int value) { pThisPtr->m_bDaylightTime = value; }
 
  /// <summary>
  /// Like On, the int field reads true only above zero and is written as 1 or 0.
  /// </summary>
  public unsafe bool DaylightTime { [return:MarshalAs(UnmanagedType.U1)] get {
  return ArNxtToolkit_MArSun_uC_hasDaylightTime0(m_cptr) > 0 ;  
} 
 [param:MarshalAs(UnmanagedType.U1)] set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","DaylightTime");
   }
  ArNxtToolkit_MArSun_uC_SetDaylightTime0(pP, value ? 1 : 0 );
}
 }
private static unsafe float ArNxtToolkit_MArSun_uC_GetAzimuth0(CArSun* pThisPtr) { return pThisPtr->m_fAzimuth; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetAzimuth0(CArSun* pThisPtr,float value) { pThisPtr->m_fAzimuth = value; }
 
  public unsafe float Azimuth { get {
  return ArNxtToolkit_MArSun_uC_GetAzimuth0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","Azimuth");
   }
  ArNxtToolkit_MArSun_uC_SetAzimuth0(pP,value );
}
 }
private static unsafe float ArNxtToolkit_MArSun_uC_GetAltitude0(CArSun* pThisPtr) { return pThisPtr->m_fAltitude; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetAltitude0(CArSun* pThisPtr,float value) { pThisPtr->m_fAltitude = value; }
 
  public unsafe float Altitude { get {
  return ArNxtToolkit_MArSun_uC_GetAltitude0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","Altitude");
   }
  ArNxtToolkit_MArSun_uC_SetAltitude0(pP,value );
}
 }
private static unsafe float ArNxtToolkit_MArSun_uC_GetCloudiness0(CArSun* pThisPtr) { return pThisPtr->m_fCloudiness; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetCloudiness0(CArSun* pThisPtr,float value) { pThisPtr->m_fCloudiness = value; }
 
  public unsafe float Cloudiness { get {
  return ArNxtToolkit_MArSun_uC_GetCloudiness0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","Cloudiness");
   }
  ArNxtToolkit_MArSun_uC_SetCloudiness0(pP,value );
}
 }
private static unsafe float ArNxtToolkit_MArSun_uC_GetNorth0(CArSun* pThisPtr) { return pThisPtr->m_fNorth; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetNorth0(CArSun* pThisPtr,float value) { pThisPtr->m_fNorth = value; }
 
  public unsafe float North { get {
  return ArNxtToolkit_MArSun_uC_GetNorth0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","North");
   }
  ArNxtToolkit_MArSun_uC_SetNorth0(pP,value );
}
 }
private static unsafe float ArNxtToolkit_MArSun_uC_GetIntensity0(CArSun* pThisPtr) { return pThisPtr->m_fIntensity; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetIntensity0(CArSun* pThisPtr,float value) { pThisPtr->m_fIntensity = value; }
 
  public unsafe float Intensity { get {
  return ArNxtToolkit_MArSun_uC_GetIntensity0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","Intensity");
   }
  ArNxtToolkit_MArSun_uC_SetIntensity0(pP,value );
}
 }
private static unsafe float ArNxtToolkit_MArSun_uC_GetHighlight0(CArSun* pThisPtr) { return pThisPtr->m_fHighlight; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetHighlight0(CArSun* pThisPtr,float value) { pThisPtr->m_fHighlight = value; }
 
  public unsafe float Highlight { get {
  return ArNxtToolkit_MArSun_uC_GetHighlight0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","SetHighlight");
   }
  ArNxtToolkit_MArSun_uC_SetHighlight0(pP,value );
}
 }
private static unsafe int ArNxtToolkit_MArSun_uC_GetChannel0(CArSun* pThisPtr) { return pThisPtr->m_iChannel; }
private static unsafe void ArNxtToolkit_MArSun_uC_SetChannel0(CArSun* pThisPtr,int value) { pThisPtr->m_iChannel = value; }
 
  public unsafe int Channel { get {
  return ArNxtToolkit_MArSun_uC_GetChannel0(m_cptr);  
} 
 set {
  CArSun* pP = m_ptr;
  if (pP==null) {
    throw new ConstException("MArSun","SetChannel");
   }
  ArNxtToolkit_MArSun_uC_SetChannel0(pP,value );
}
 }
/// <summary>
/// Hands the struct and its type to ArXmlFields.Write under the name ArSun and then returns 1.
/// </summary>
private static unsafe int ArNxtToolkit_MArSun_uC_Write0(CArSun* pThisPtr,CArXmlWriter* pWriter,int b) { ArXmlFields.Write(pWriter, "ArSun", pThisPtr, typeof(CArSun)); return 1; }
 
  /// <summary>
  /// A read-only wrapper throws here even though the struct is only read, and a null writer returns
  /// 0 without writing. The writer's m_ptr is what gets passed on.
  /// </summary>
  public unsafe int Write(MArXmlWriter pWriter, [MarshalAsAttribute(UnmanagedType.U1)] bool bSaveNorth) {
  CArSun *pPtr = m_ptr;
  if (pPtr==null) {
    throw new ConstException("MArSun","Write");
   } 
  if (pWriter!=null)
  return ArNxtToolkit_MArSun_uC_Write0(pPtr, pWriter.m_ptr, bSaveNorth ? 1 : 0 ); else return 0;
}
 
  /// <summary>
  /// Same as the two-argument overload with bSaveNorth true.
  /// </summary>
  public unsafe int Write(MArXmlWriter pWriter) {
  CArSun *pPtr = m_ptr;
  if (pPtr==null) {
    throw new ConstException("MArSun","Write");
   } 
  if (pWriter!=null)
  return ArNxtToolkit_MArSun_uC_Write0(pPtr, pWriter.m_ptr, 1); else return 0;
}
/// <summary>
/// Returns 0 when no ArSun node is found, leaving the struct unchanged; otherwise it fills the
/// struct from the node and returns 1.
/// </summary>
private static unsafe int ArNxtToolkit_MArSun_uC_Read0(CArSun* pThisPtr,CArXmlReader* pReader) { CArXmlNode* node = ArXmlFields.Find(pReader, "ArSun", null); if (node == null) return 0; ArXmlFields.Read(node, pThisPtr, typeof(CArSun)); return 1; }
 
  /// <summary>
  /// Needs m_ptr because a successful read overwrites the struct; a null reader returns 0.
  /// </summary>
  public unsafe int Read(MArXmlReader pReader) {
  CArSun *pPtr = m_ptr;
  if (pPtr==null) {
    throw new ConstException("MArSun","Read");
   } 
  if (pReader!=null)
  return ArNxtToolkit_MArSun_uC_Read0(pPtr, pReader.m_ptr); else return 0;
}
 
/// <summary>
/// disposing is true when called from Dispose(), which uses dtor_; false uses fdtor_.
/// </summary>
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
  internal unsafe CArSun* m_ptr ;
  internal unsafe CArSun* m_cptr;
  internal System.Object m_pOwnerObject;
  internal bool m_bDoDelete ;
}}//end namespace
