/*
 * Wraps a native CArPlantGen but has no constructor that allocates one. Instances come only from
 * existing pointers, through the internal constructors or WrapNativePointer. It keeps m_ptr for
 * writes, m_cptr for reads, an owner reference and the m_bDoDelete flag. Dispose(true) and
 * Dispose(false) go to two separate delete helpers.
 */
using System;
using System.Runtime.InteropServices;
using MIROZO;

namespace TallaVel {
public partial class MArPlantGen:IArPlantGen,IDisposable {

    internal unsafe CArPlantGen *m_ptr;
    internal unsafe CArPlantGen *m_cptr;
    internal Object m_pOwnerObject;
    internal bool m_bDoDelete;

    protected unsafe MArPlantGen(System.ValueType s) {
        m_ptr = null;
        m_cptr = null;
    }

    /// <summary>
    /// Read-only and non-owning: m_ptr stays null and m_bDoDelete is false.
    /// </summary>
    internal unsafe MArPlantGen(CArPlantGen *ptr, Object owner) {
        m_cptr = ptr;
        m_ptr = null;
        m_bDoDelete = false;
        m_pOwnerObject = owner;
    }

    internal unsafe MArPlantGen(CArPlantGen *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = null;

    }

    /// <summary>
    /// Ownership follows handleDelete, and owner stays reachable for as long as this wrapper lives.
    /// </summary>
    internal unsafe MArPlantGen(CArPlantGen *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = owner;

    }

    internal virtual void ReleaseOwnership() {
        m_bDoDelete = false;
    }

    internal unsafe void SetPointers(CArPlantGen *cptr, CArPlantGen *ptr) {
        m_cptr = cptr;
        m_ptr = ptr;

    }
    protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
        m_bDoDelete = on;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {

        // Succeeds only on a wrapper with both pointers null and a non-zero argument; with
        // bConstOnly true, only m_cptr is filled.
        if (!(null != m_cptr) && !(null != m_ptr) && !(ptr == IntPtr.Zero)) {
            m_cptr = (CArPlantGen *) ptr.ToPointer();
            if (!bConstOnly) m_ptr = (CArPlantGen *) ptr.ToPointer();
            return true;
        } else {
            return false;
        }
    }
    protected void SetOwnerReference(Object owner) {

        m_pOwnerObject = owner;
    }

    public unsafe IntPtr InternalPointer {
        get {
            unsafe {return new IntPtr(m_cptr);}
        }
    }

    public static unsafe MArPlantGen WrapNativePointer(IntPtr ptr,
        [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {

        // IntPtr.Zero yields null rather than an empty wrapper.
        if (ptr == IntPtr.Zero) return null;
        if (isConst) return new MArPlantGen((CArPlantGen *) ptr.ToPointer(), (Object) null);
        return new MArPlantGen((CArPlantGen *) ptr.ToPointer(), doDelete, null);
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            unmanagedDelete();
        } else {
            unmanagedDeleteForFinalize();
        }
    }

    /// <summary>
    /// After the explicit dispose, SuppressFinalize removes this object from finalization.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
}
