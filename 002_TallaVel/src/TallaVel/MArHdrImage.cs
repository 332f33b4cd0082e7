/*
 * Wraps a native CArHdrImage through two pointers: m_cptr for reads and m_ptr for writes. A
 * wrapper that holds only m_cptr is read-only, so its mutating Color call throws ConstException.
 * The public constructor allocates and constructs a native image that the wrapper owns.
 * WrapNativePointer and the internal constructors adopt an existing pointer and take ownership
 * only when asked. Getters read the native memory directly through m_cptr. Dispose destroys and
 * frees the image only if m_bDoDelete is set and a writable pointer exists, then clears both
 * pointers.
 */
using System;
using System.Runtime.InteropServices;
using MIROZO;

namespace TallaVel {
public partial class MArHdrImage:IArHdrImage,IDisposable {

    /// <summary>
    /// Writable pointer. It is null in read-only wrappers, and it is the only pointer that deletion
    /// and Color use.
    /// </summary>
    internal unsafe CArHdrImage *m_ptr;
    internal unsafe CArHdrImage *m_cptr;
    /// <summary>
    /// Holds a reference to the owning managed object, so the GC cannot collect it while this
    /// wrapper points into its native data.
    /// </summary>
    internal Object m_pOwnerObject;
    /// <summary>
    /// True when this wrapper must destroy and free the native object on dispose.
    /// </summary>
    internal bool m_bDoDelete;

    public unsafe MArHdrImage() {
        m_bDoDelete = true;
        unsafe {
            // Raw memory is allocated first and then constructed in place. If construction throws,
            // constructed stays false and the finally block frees the block before the exception
            // propagates. If OperatorNew returns null, both pointers end up null.
            CArHdrImage *mem = (CArHdrImage *) NativeMethods.OperatorNew((uint)sizeof(CArHdrImage));
            CArHdrImage *ptr = null;
            bool constructed = false;
            try {
                if (null != mem) ptr = NativeMethods.CArHdrImage_Construct(mem);
                constructed = true;
            }
            finally {
                if (!constructed) NativeMethods.OperatorDelete(mem);
            }
            m_ptr = m_cptr = ptr;
        }
    }

    /// <summary>
    /// Leaves both pointers null so that a derived type can bind them later through
    /// SetNativePointers or SetPointers.
    /// </summary>
    protected unsafe MArHdrImage(System.ValueType s) {
        m_ptr = null;
        m_cptr = null;
    }

    /// <summary>
    /// Read-only, non-owning view: m_ptr stays null, so Color throws and dispose never frees the
    /// image.
    /// </summary>
    internal unsafe MArHdrImage(CArHdrImage *ptr, Object owner) {
        m_cptr = ptr;
        m_ptr = null;
        m_bDoDelete = false;
        m_pOwnerObject = owner;
    }

    internal unsafe MArHdrImage(CArHdrImage *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = null;

    }

    internal unsafe MArHdrImage(CArHdrImage *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = owner;

    }

    internal virtual void ReleaseOwnership() {
        m_bDoDelete = false;
    }

    internal unsafe void SetPointers(CArHdrImage *cptr, CArHdrImage *ptr) {
        m_cptr = cptr;
        m_ptr = ptr;

    }
    protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
        m_bDoDelete = on;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {

        // Binds only a wrapper whose pointers are both null, and only to a non-zero pointer. With
        // bConstOnly true, only m_cptr is set, which gives a read-only wrapper. In every other
        // case nothing changes and false is returned.
        if (!(null != m_cptr) && !(null != m_ptr) && !(ptr == IntPtr.Zero)) {
            m_cptr = (CArHdrImage *) ptr.ToPointer();
            if (!bConstOnly) m_ptr = (CArHdrImage *) ptr.ToPointer();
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

    private unsafe void unmanagedDelete() {
        CArHdrImage *ptr = m_ptr;
        // The destructor runs before the memory is released. Clearing the pointers afterwards
        // makes a second dispose find null and do nothing.
        if (null != ptr && m_bDoDelete) {
            NativeMethods.CArHdrImage_Destruct(ptr);
            NativeMethods.OperatorDelete(ptr);
        }
        m_bDoDelete = false;
        m_ptr = null;
        m_cptr = null;
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Finalizer-path variant: the same release, but without SuppressFinalize.
    /// </summary>
    private unsafe void unmanagedDeleteForFinalize() {
        CArHdrImage *ptr = m_ptr;
        if (null != ptr && m_bDoDelete) {
            NativeMethods.CArHdrImage_Destruct(ptr);
            NativeMethods.OperatorDelete(ptr);
        }
        m_bDoDelete = false;
        m_ptr = null;
        m_cptr = null;
    }

    public static unsafe MArHdrImage WrapNativePointer(IntPtr ptr,
        [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {

        if (ptr == IntPtr.Zero) return null;
        // A const wrap ignores doDelete and never frees the native object.
        if (isConst) return new MArHdrImage((CArHdrImage *) ptr.ToPointer(), (Object) null);
        return new MArHdrImage((CArHdrImage *) ptr.ToPointer(), doDelete, null);
    }

    public void Color(int x, int y, ref ArNxtColor color) {
        unsafe {

            CArHdrImage *p = m_ptr;
            if (!(null != p)) {

                throw new ConstException("MArHdrImage", "Color");
            }
            NativeMethods.CArHdrImage_Color(p, x, y, ref color);
        }
    }

    public string FileName {
        get {
            unsafe {

                CArHdrImage *p = m_cptr;

                // Treats the start of the native object as a null-terminated UTF-16 string. An
                // empty first character yields null rather than an empty string.
                char *tmp = (char *) p;
                if (0 != tmp[0])
                    return new string(tmp);
                return null;
            }
        }
    }

    public int XRes {
        get {
            unsafe {

                CArHdrImage *p = m_cptr;

                return p->xres;
            }
        }
    }

    public int YRes {
        get {
            unsafe {

                CArHdrImage *p = m_cptr;

                return p->yres;
            }
        }
    }

    public int Projection {
        get {
            unsafe {

                CArHdrImage *p = m_cptr;

                // Reads a field at a fixed byte offset 1032, inside the 1056-byte allocation; the
                // value maps to kProjection.
                return *(int *)((byte *) p + 1032);
            }
        }
    }

    public float m_Inv_L_WorldAvg {
        get {
            unsafe {

                CArHdrImage *p = m_cptr;

                return p->m_Inv_L_WorldAvg;
            }
        }
    }

    public float m_White {
        get {
            unsafe {

                CArHdrImage *p = m_cptr;

                return p->m_White;
            }
        }
    }

    public float m_InvWhite2 {
        get {
            unsafe {

                CArHdrImage *p = m_cptr;

                return p->m_InvWhite2;
            }
        }
    }

    public enum kProjection:int {

        kEquiRectangular = 2,
        kLightProbe = 1,
        kUnKnown = 0};
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            unmanagedDelete();
        } else {
            unmanagedDeleteForFinalize();
        }
    }

    public void Dispose() {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
}
