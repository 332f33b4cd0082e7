/*
 * Wraps a native plant object, either constructing one in 48 bytes of native memory or adopting an
 * existing pointer. Each wrapper carries a writable pointer m_ptr and a read pointer m_cptr, a
 * flag saying whether it is responsible for the native object, and an owner reference. Reads such
 * as ToXMLString and InternalPointer use m_cptr, so they also work on read-only wrappers.
 * Dispose() and the finalizer both end in Dispose(bool), which picks FreePlantSuppressFinalize or
 * FreePlantOnFinalize.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    public partial class MArPlant : IArPlant, IDisposable
    {
        /// <summary>
        /// Writable pointer; null for a read-only wrapper.
        /// </summary>
        internal unsafe CArPlant* m_ptr;
        /// <summary>
        /// Pointer used for reads; set in both read-only and writable wrappers.
        /// </summary>
        internal unsafe CArPlant* m_cptr;

        /// <summary>
        /// Holds the owning object so it stays reachable as long as this wrapper is.
        /// </summary>
        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        #region MArPlant Construction
        /// <summary>
        /// A null doc calls the native constructor without a document; otherwise doc.m_ptr is
        /// passed. In both cases the block is freed and the exception rethrown if the constructor
        /// throws, and a null allocation leaves both pointers null.
        /// </summary>
        public unsafe MArPlant(MArDoc doc)
        {
            this.m_bDoDelete = true;

            if (null == doc)
            {
                CNativeArPlant* memory = (CNativeArPlant*)Module1.AllocateNativeMemory(48UL);
                CNativeArPlant* native;
                try
                {
                    if (memory != null)
                    {
                        // Passes this wrapper to the native constructor along with the memory.
                        native = Module1.CNativeArPlant_ctor(memory, this);
                    }
                    else
                    {
                        native = null;
                    }
                }
                catch
                {
                    Module1.FreeNative((void*)memory);
                    throw;
                }
                this.m_ptr = (CArPlant*)native;
            }
            else
            {
                CNativeArPlant* memory = (CNativeArPlant*)Module1.AllocateNativeMemory(48UL);
                CNativeArPlant* native;
                try
                {
                    if (memory != null)
                    {
                        native = Module1.CNativeArPlant_ctor(memory, this, doc.m_ptr);
                    }
                    else
                    {
                        native = null;
                    }
                }
                catch
                {
                    Module1.FreeNative((void*)memory);
                    throw;
                }
                this.m_ptr = (CArPlant*)native;
            }
            this.m_cptr = this.m_ptr;
        }
        #endregion

        /// <summary>
        /// Leaves both pointers null and m_bDoDelete false, for subclasses that assign pointers
        /// afterwards.
        /// </summary>
        protected unsafe MArPlant(System.ValueType s)
        {
            this.m_ptr = null;
            this.m_cptr = null;
        }

        #region MArPlant Internal Construction
        /// <summary>
        /// Read-only wrapper: m_ptr stays null and the wrapper never claims the native object.
        /// </summary>
        internal unsafe MArPlant(CArPlant* ptr, Object owner)
        {
            this.m_cptr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable wrapper with no owner; handleDelete decides whether it claims the native
        /// object.
        /// </summary>
        internal unsafe MArPlant(CArPlant* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArPlant(CArPlant* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = owner;
        }
        #endregion

        #region Release Ownership
        /// <summary>
        /// Clears the delete flag so another party takes responsibility for the native object; the
        /// pointers are left as they are.
        /// </summary>
        internal virtual void ReleaseOwnership()
        {
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArPlant* cptr, CArPlant* ptr)
        {
            this.m_cptr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(Object owner)
        {
            this.m_pOwnerObject = owner;
        }
        #endregion

        public unsafe System.IntPtr InternalPointer
        {
            get
            {
                System.IntPtr result = new System.IntPtr((void*)this.m_cptr);
                return result;
            }
        }

        #region MArPlant Construction
        public delegate Int32 LegacyWireframeLineOutDelegate(Object data, ArNxt3fPoint ptStart, ArNxt3fPoint ptEnd);

        /// <summary>
        /// IntPtr.Zero gives null. With isConst the read-only constructor is used and doDelete is
        /// ignored; otherwise doDelete sets the ownership flag.
        /// </summary>
        public static unsafe MArPlant WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(ptr == System.IntPtr.Zero)
            {
                return null;
            }

            if(isConst)
            {
                return new MArPlant((CArPlant*)ptr.ToPointer(), (object)null);
            }
            else
            {
                return new MArPlant((CArPlant*)ptr.ToPointer(), doDelete, (object)null);
            }
        }
        #endregion

        /// <summary>
        /// Uses m_cptr, so a read-only wrapper works too. A null or empty result gives String.Empty.
        /// The native buffer is copied into a managed string and then freed.
        /// </summary>
        public unsafe System.String ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
        {
            char* xml = Module1.unmgdToXMLString(this.m_cptr, bIncludeHeader);
            System.String sTemp = System.String.Empty;
            if (xml != null && *xml != '\0')
            {
                sTemp = new string(xml);
                Module1.free((void*)xml);
            }
            return sTemp;
        }

        /// <summary>
        /// Includes the header by default.
        /// </summary>
        public System.String ToXMLString()
        {
            return ToXMLString(true);
        }

        #region Overrides
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                this.FreePlantSuppressFinalize();
            }
            else
            {
                this.FreePlantOnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose() was not called, taking the finalize path.
        /// </summary>
        ~MArPlant()
        {
            Dispose(false);
        }
        #endregion
    }
}
