/*
 * Wraps a native CArPlantTexture through writable and read-only pointers. It exposes the texture's
 * flags and surface parameters through native getter calls. Its public constructor only allocates
 * raw memory with OperatorNew and makes no construct call. The delete helpers match this by
 * releasing the memory with OperatorDelete and no destructor call. The class declares no
 * finalizer, so native memory is released only through Dispose when m_bDoDelete is set and m_ptr
 * is non-null.
 */
using System;
using System.Runtime.InteropServices;
using MIROZO;

namespace TallaVel {
public class MArPlantTexture:IArPlantTexture,IDisposable {

    internal unsafe CArPlantTexture *m_ptr;
    internal unsafe CArPlantTexture *m_cptr;
    internal Object m_pOwnerObject;
    internal bool m_bDoDelete;

    /// <summary>
    /// If OperatorNew returns null, both pointers are null, while the wrapper still counts as an
    /// owner.
    /// </summary>
    public unsafe MArPlantTexture() {
        m_bDoDelete = true;
        unsafe {m_ptr = m_cptr = (CArPlantTexture *) NativeMethods.OperatorNew((uint)sizeof(CArPlantTexture));}
    }

    protected unsafe MArPlantTexture(System.ValueType s) {
        m_ptr = null;
        m_cptr = null;
    }

    /// <summary>
    /// Read-only, non-owning view with m_ptr null.
    /// </summary>
    internal unsafe MArPlantTexture(CArPlantTexture *ptr, Object owner) {
        m_cptr = ptr;
        m_ptr = null;
        m_bDoDelete = false;
        m_pOwnerObject = owner;
    }

    internal unsafe MArPlantTexture(CArPlantTexture *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = null;

    }

    /// <summary>
    /// Ownership follows handleDelete, and owner stays reachable while this wrapper lives.
    /// </summary>
    internal unsafe MArPlantTexture(CArPlantTexture *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = owner;

    }

    internal virtual void ReleaseOwnership() {
        m_bDoDelete = false;
    }

    internal unsafe void SetPointers(CArPlantTexture *cptr, CArPlantTexture *ptr) {
        m_cptr = cptr;
        m_ptr = ptr;

    }
    protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
        m_bDoDelete = on;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {

        // Binds only when both pointers are null and the argument is non-zero; with bConstOnly
        // true, only m_cptr is set.
        if (!(null != m_cptr) && !(null != m_ptr) && !(ptr == IntPtr.Zero)) {
            m_cptr = (CArPlantTexture *) ptr.ToPointer();
            if (!bConstOnly) m_ptr = (CArPlantTexture *) ptr.ToPointer();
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

    /// <summary>
    /// Calls no destructor, matching the constructor that never constructed the object. The
    /// pointers are cleared so that a repeated Dispose does nothing.
    /// </summary>
    private unsafe void unmanagedDelete() {
        CArPlantTexture *ptr = m_ptr;
        if (null != ptr && m_bDoDelete) {
            NativeMethods.OperatorDelete(ptr);
        }
        m_bDoDelete = false;
        m_ptr = null;
        m_cptr = null;
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Finalizer-path twin without SuppressFinalize. Because the class declares no finalizer, it is
    /// reached only through a Dispose(false) call.
    /// </summary>
    private unsafe void unmanagedDeleteForFinalize() {
        CArPlantTexture *ptr = m_ptr;
        if (null != ptr && m_bDoDelete) {
            NativeMethods.OperatorDelete(ptr);
        }
        m_bDoDelete = false;
        m_ptr = null;
        m_cptr = null;
    }

    public static unsafe MArPlantTexture WrapNativePointer(IntPtr ptr,
        [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {

        // A zero pointer gives null, and a const wrap never frees whatever doDelete says.
        if (ptr == IntPtr.Zero) return null;
        if (isConst) return new MArPlantTexture((CArPlantTexture *) ptr.ToPointer(), (Object) null);
        return new MArPlantTexture((CArPlantTexture *) ptr.ToPointer(), doDelete, null);
    }

    public int Flags {
        get {
            unsafe {
                CArPlantTexture *p = m_cptr;

                // Returns the raw int, not the kFlags enum.
                return NativeMethods.CArPlantTexture_Flags(p);
            }
        }
    }

    public float Translucency {
        get {
            unsafe {
                CArPlantTexture *p = m_cptr;

                return NativeMethods.CArPlantTexture_Translucency(p);
            }
        }
    }

    public float Highlight {
        get {
            unsafe {
                CArPlantTexture *p = m_cptr;

                return NativeMethods.CArPlantTexture_Highlight(p);
            }
        }
    }

    public float Underside {
        get {
            unsafe {
                CArPlantTexture *p = m_cptr;

                return NativeMethods.CArPlantTexture_Underside(p);
            }
        }
    }

    public float Bump {
        get {
            unsafe {
                CArPlantTexture *p = m_cptr;

                return NativeMethods.CArPlantTexture_Bump(p);
            }
        }
    }

    public enum kFlags:int {

        /// <summary>
        /// Single-bit value.
        /// </summary>
        kTransparentMask = 1};
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            unmanagedDelete();
        } else {
            unmanagedDeleteForFinalize();
        }
    }

    /// <summary>
    /// Takes the explicit release path, then suppresses finalization.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
}
