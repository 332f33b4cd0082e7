/*
 * Wraps a native plant through a writable pointer m_ptr and a read-only pointer m_cptr. The public
 * constructor builds a CNativeArPlant, passing this wrapper and, optionally, a document's native
 * pointer. It keeps the result as a CArPlant pointer that it owns. PlantDef returns non-owning
 * definition wrappers tied to this plant, and ToXMLString copies a native XML buffer into a
 * managed string. Dispose(true) calls unmanagedDelete, and Dispose(false) calls
 * unmanagedDeleteForFinalize.
 */
using System;
using System.Runtime.InteropServices;
using MIROZO;

namespace TallaVel {
public partial class MArPlant:IArPlant,IDisposable {

    internal unsafe CArPlant *m_ptr;
    internal unsafe CArPlant *m_cptr;
    internal Object m_pOwnerObject;
    internal bool m_bDoDelete;

    /// <summary>
    /// Callback shape that takes caller data and the two endpoints of a line segment and returns an
    /// int.
    /// </summary>
    public delegate int LegacyWireframeLineOutDelegate(object data, ArNxt3fPoint ptStart, ArNxt3fPoint ptEnd);
    public unsafe MArPlant(MArDoc doc) {
        m_bDoDelete = true;
        unsafe {
            // Both branches allocate a CNativeArPlant and construct it in place; only this branch
            // passes doc.m_ptr. A failed construction frees the raw block in the finally block,
            // and a null allocation leaves the pointers null.
            if (null != doc) {
                CNativeArPlant *cnap = (CNativeArPlant *) NativeMethods.OperatorNew((uint)sizeof(CNativeArPlant));
                CNativeArPlant *cp = null;
                bool constructed = false;
                try {
                    if (null != cnap) cp = NativeMethods.CNativeArPlant_Construct(cnap, this, doc.m_ptr);
                    constructed = true;
                }
                finally {
                    if (!constructed) NativeMethods.OperatorDelete(cnap);
                }
                // The derived native object is stored through a base-typed pointer, and m_cptr
                // copies it after either branch.
                m_ptr = (CArPlant *) cp;
            } else {

                CNativeArPlant *cnap = (CNativeArPlant *) NativeMethods.OperatorNew((uint)sizeof(CNativeArPlant));
                CNativeArPlant *cp = null;
                bool constructed = false;
                try {
                    if (null != cnap) cp = NativeMethods.CNativeArPlant_Construct(cnap, this);
                    constructed = true;
                }
                finally {
                    if (!constructed) NativeMethods.OperatorDelete(cnap);
                }
                m_ptr = (CArPlant *) cp;

            }
            m_cptr = m_ptr;
        }
    }

    protected unsafe MArPlant(System.ValueType s) {
        m_ptr = null;
        m_cptr = null;
    }

    /// <summary>
    /// Non-owning, read-only view: PlantDef throws ConstException through it because m_ptr is null.
    /// </summary>
    internal unsafe MArPlant(CArPlant *ptr, Object owner) {
        m_cptr = ptr;
        m_ptr = null;
        m_bDoDelete = false;
        m_pOwnerObject = owner;
    }

    /// <summary>
    /// handleDelete decides whether this wrapper owns the plant; no owner reference is kept.
    /// </summary>
    internal unsafe MArPlant(CArPlant *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = null;

    }

    internal unsafe MArPlant(CArPlant *ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner) {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = owner;

    }

    internal virtual void ReleaseOwnership() {
        m_bDoDelete = false;
    }

    internal unsafe void SetPointers(CArPlant *cptr, CArPlant *ptr) {
        m_cptr = cptr;
        m_ptr = ptr;

    }
    protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
        m_bDoDelete = on;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {

        // Binds only when both pointers are null and the argument is non-zero; with bConstOnly
        // true, only m_cptr is filled.
        if (!(null != m_cptr) && !(null != m_ptr) && !(ptr == IntPtr.Zero)) {
            m_cptr = (CArPlant *) ptr.ToPointer();
            if (!bConstOnly) m_ptr = (CArPlant *) ptr.ToPointer();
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

    public static unsafe MArPlant WrapNativePointer(IntPtr ptr,
        [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {

        if (ptr == IntPtr.Zero) return null;
        // A const wrap ignores doDelete and is never an owner.
        if (isConst) return new MArPlant((CArPlant *) ptr.ToPointer(), (Object) null);
        return new MArPlant((CArPlant *) ptr.ToPointer(), doDelete, null);
    }

    public MArPlantDef PlantDef {
        get {
            unsafe {

                CArPlant *p = m_ptr;
                if (!(null != p)) {

                    throw new ConstException("MArPlant", "GetPlantDef");
                }
                // Reads the plant's definition pointer from the native object.
                CArPlantDef *def = m_cptr->m_pPlantDef;
                // A null definition pointer gives null. Otherwise each call returns a new
                // non-owning wrapper that keeps this plant referenced as its owner.
                if (null == def) {
                    return null;
                }
                return new MArPlantDef(def, false, this);
            }
        }
    }

    public string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader) {
        unsafe {
            string plantxml = string.Empty;
            char *cTmpChar;

            cTmpChar = NativeMethods.unmgdToXMLString(m_cptr, bIncludeHeader);

            // A null or empty native result leaves plantxml as string.Empty. A non-empty buffer is
            // copied into a managed string and then released with free.
            if (null != cTmpChar && cTmpChar[0] != '\0') {
                plantxml = new string(cTmpChar);
                NativeMethods.free(cTmpChar);
            }

            return plantxml;


        }
    }

    /// <summary>
    /// Defaults to including the header.
    /// </summary>
    public string ToXMLString() {
        return ToXMLString(true);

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
}
}
