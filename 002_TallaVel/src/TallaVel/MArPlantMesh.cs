/*
 * Wraps a native CArPlantMesh through a writable pointer m_ptr and a read-only pointer m_cptr. The
 * public constructors create and own a native mesh, either empty or copied from another wrapper's
 * m_cptr. WrapNativePointer and the internal constructors adopt an existing pointer instead. Query
 * getters pass m_cptr to native calls. Face and Color let native code fill freshly created managed
 * values. MakeEqualTo, Next and Root need m_ptr and throw ConstException on read-only wrappers.
 * Dispose or the finalizer destroy and free the native mesh only when the wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;
using MIROZO;

namespace TallaVel {
public partial class MArPlantMesh:IArPlantMesh,IDisposable {

    internal unsafe CArPlantMesh *m_ptr;
    internal unsafe CArPlantMesh *m_cptr;
    internal Object m_pOwnerObject;
    internal bool m_bDoDelete;

    /// <summary>
    /// Copies from src's read pointer, so a read-only src works. A null src throws
    /// NullReferenceException inside the try, and the finally block then frees the block that was
    /// just allocated.
    /// </summary>
    public unsafe MArPlantMesh(MArPlantMesh src) {
        m_bDoDelete = true;
        unsafe {
            CArPlantMesh *mem = (CArPlantMesh *) NativeMethods.OperatorNew((uint)sizeof(CArPlantMesh));
            CArPlantMesh *ptr = null;
            bool constructed = false;
            try {
                if (null != mem) ptr = NativeMethods.CArPlantMesh_Construct(mem, src.m_cptr);
                constructed = true;
            }
            finally {
                if (!constructed) NativeMethods.OperatorDelete(mem);
            }
            m_ptr = m_cptr = ptr;
        }
    }

    /// <summary>
    /// The same allocate-then-construct pattern, with no source mesh.
    /// </summary>
    public unsafe MArPlantMesh() {
        m_bDoDelete = true;
        unsafe {
            CArPlantMesh *mem = (CArPlantMesh *) NativeMethods.OperatorNew((uint)sizeof(CArPlantMesh));
            CArPlantMesh *ptr = null;
            bool constructed = false;
            try {
                if (null != mem) ptr = NativeMethods.CArPlantMesh_Construct(mem);
                constructed = true;
            }
            finally {
                if (!constructed) NativeMethods.OperatorDelete(mem);
            }
            m_ptr = m_cptr = ptr;
        }
    }

    protected unsafe MArPlantMesh(System.ValueType s) {
        m_ptr = null;
        m_cptr = null;
    }

    /// <summary>
    /// Read-only view: Next, Root and MakeEqualTo throw through it, and dispose never frees the
    /// mesh.
    /// </summary>
    internal unsafe MArPlantMesh(CArPlantMesh *ptr, Object owner) {
        m_cptr = ptr;
        m_ptr = null;
        m_bDoDelete = false;
        m_pOwnerObject = owner;
    }

    internal unsafe MArPlantMesh(CArPlantMesh *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = null;

    }

    internal unsafe MArPlantMesh(CArPlantMesh *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = owner;

    }

    internal virtual void ReleaseOwnership() {
        m_bDoDelete = false;
    }

    internal unsafe void SetPointers(CArPlantMesh *cptr, CArPlantMesh *ptr) {
        m_cptr = cptr;
        m_ptr = ptr;

    }
    protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
        m_bDoDelete = on;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {

        // Only an unbound wrapper accepts a pointer. A second call returns false and keeps the
        // first pointer.
        if (!(null != m_cptr) && !(null != m_ptr) && !(ptr == IntPtr.Zero)) {
            m_cptr = (CArPlantMesh *) ptr.ToPointer();
            if (!bConstOnly) m_ptr = (CArPlantMesh *) ptr.ToPointer();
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
        CArPlantMesh *ptr = m_ptr;
        // The destructor runs before OperatorDelete. Both pointers and the flag are then cleared,
        // so a repeated Dispose finds null and does nothing.
        if (null != ptr && m_bDoDelete) {
            NativeMethods.CArPlantMesh_Destruct(ptr);
            NativeMethods.OperatorDelete(ptr);
        }
        m_bDoDelete = false;
        m_ptr = null;
        m_cptr = null;
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Called from the finalizer path, so it skips SuppressFinalize.
    /// </summary>
    private unsafe void unmanagedDeleteForFinalize() {
        CArPlantMesh *ptr = m_ptr;
        if (null != ptr && m_bDoDelete) {
            NativeMethods.CArPlantMesh_Destruct(ptr);
            NativeMethods.OperatorDelete(ptr);
        }
        m_bDoDelete = false;
        m_ptr = null;
        m_cptr = null;
    }

    public static unsafe MArPlantMesh WrapNativePointer(IntPtr ptr,
        [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {

        if (ptr == IntPtr.Zero) return null;
        if (isConst) return new MArPlantMesh((CArPlantMesh *) ptr.ToPointer(), (Object) null);
        return new MArPlantMesh((CArPlantMesh *) ptr.ToPointer(), doDelete, null);
    }

    public void MakeEqualTo(MArPlantMesh src) {
        unsafe {

            CArPlantMesh *p = m_ptr;
            if (null == p) {

                // Throws on read-only wrappers, because the assignment writes through m_ptr.
                throw new ConstException("MArPlantMesh", "MakeEqualTo");
            }
            // A source whose read pointer is null leaves this mesh unchanged.
            CArPlantMesh *ptrSrc = src.m_cptr;
            if (null != ptrSrc) {
                NativeMethods.CArPlantMesh_Assign(p, ptrSrc);
            }
        }
    }

    public int Instance {
        get {
            unsafe {
                CArPlantMesh *p = m_cptr;

                return NativeMethods.CArPlantMesh_Instance(p);
            }
        }

    }

    public int NumVerts {
        get {
            unsafe {
                CArPlantMesh *p = m_cptr;

                return NativeMethods.CArPlantMesh_NumVerts(p);
            }
        }

    }

    public int NumFaces {
        get {
            unsafe {
                CArPlantMesh *p = m_cptr;

                return NativeMethods.CArPlantMesh_NumFaces(p);
            }
        }

    }

    public int NumNodes {
        get {
            unsafe {
                CArPlantMesh *p = m_cptr;

                return NativeMethods.CArPlantMesh_NumNodes(p);
            }
        }

    }

    public int Order {
        get {
            unsafe {
                CArPlantMesh *p = m_cptr;

                return NativeMethods.CArPlantMesh_Order(p);
            }
        }

    }

    /// <summary>
    /// A new ArNxt3i is created on each call, and native code writes the face at iIndex into it
    /// through GetPtr. iIndex is passed through without a range check here.
    /// </summary>
    public ArNxt3i Face(int iIndex) {
        unsafe {

            ArNxt3i mrhs = new ArNxt3i();
            CArPlantMesh *p = m_cptr;

            NativeMethods.CArPlantMesh_Face(p, iIndex, mrhs.GetPtr());
            return mrhs;
        }
    }

    public ArNxtColor Color {
        get {
            unsafe {

                // Same pattern as Face: native code writes the mesh colour into a fresh managed
                // ArNxtColor.
                ArNxtColor mrhs = new ArNxtColor();
                CArPlantMesh *p = m_cptr;

                NativeMethods.CArPlantMesh_Color(p, mrhs.GetPtr());
                return mrhs;
            }
        }
    }

    public int Texture {
        get {
            unsafe {
                CArPlantMesh *p = m_cptr;

                return NativeMethods.CArPlantMesh_Texture(p);
            }
        }

    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Next() {
        unsafe {

            CArPlantMesh *p = m_ptr;
            if (!(null != p)) {

                throw new ConstException("MArPlantMesh", "Next");
            }
            // The native result is an int; any non-zero value maps to true.
            return NativeMethods.CArPlantMesh_Next(p) != 0;
        }
    }

    public void Root() {
        unsafe {

            CArPlantMesh *p = m_ptr;
            if (!(null != p)) {

                throw new ConstException("MArPlantMesh", "Root");
            }
            // Mutating native call, so it is allowed only through the writable pointer.
            NativeMethods.CArPlantMesh_Root(p);
        }
    }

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

    /// <summary>
    /// Runs only if Dispose was not called, because both explicit paths suppress finalization. It
    /// frees the native mesh only when this wrapper owns it.
    /// </summary>
    ~MArPlantMesh() {
        Dispose(false);
    }
}
}
