/*
 * Wraps a native plant generator object around an existing pointer, via WrapNativePointer or the
 * internal constructors. The wrapper holds a writable pointer m_ptr, a read pointer m_cptr, an
 * ownership flag and an owner reference, and sends both Dispose() and the finalizer through
 * Dispose(bool) to FreeGenSuppressFinalize or FreeGenOnFinalize.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    public partial class MArPlantGen : IArPlantGen, IDisposable
    {
        internal unsafe CArPlantGen* m_ptr;
        internal unsafe CArPlantGen* m_cptr;

        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        protected unsafe MArPlantGen(System.ValueType s)
        {
            this.m_ptr = null;
            this.m_cptr = null;
        }

        #region MArPlantGen Internal Construction
        /// <summary>
        /// Read-only form: only m_cptr is set and m_bDoDelete is false.
        /// </summary>
        internal unsafe MArPlantGen(CArPlantGen* ptr, Object owner)
        {
            this.m_cptr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        internal unsafe MArPlantGen(CArPlantGen* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = null;
        }

        /// <summary>
        /// Writable form with an owner; both pointers hold the same address and handleDelete sets
        /// the ownership flag.
        /// </summary>
        internal unsafe MArPlantGen(CArPlantGen* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = owner;
        }
        #endregion

        #region Release Ownership
        /// <summary>
        /// Drops the claim on the native object without touching the pointers.
        /// </summary>
        internal virtual void ReleaseOwnership()
        {
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArPlantGen* cptr, CArPlantGen* ptr)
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

        /// <summary>
        /// Exposes m_cptr rather than m_ptr, so a read-only wrapper still reports its address.
        /// </summary>
        public unsafe System.IntPtr InternalPointer
        {
            get
            {
                System.IntPtr result = new System.IntPtr((void*)this.m_cptr);
                return result;
            }
        }

        #region MArPlantGen Construction
        /// <summary>
        /// Returns null for IntPtr.Zero; isConst chooses the read-only constructor, which ignores
        /// doDelete.
        /// </summary>
        public static unsafe MArPlantGen WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(ptr == IntPtr.Zero)
            {
                return null;
            }

            if(isConst)
            {
                return new MArPlantGen((CArPlantGen*)ptr.ToPointer(), (object)null);
            }
            else
            {
                return new MArPlantGen((CArPlantGen*)ptr.ToPointer(), doDelete, (object)null);
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// true comes from Dispose(), false from the finalizer; each picks its own release method.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                this.FreeGenSuppressFinalize();
            }
            else
            {
                this.FreeGenOnFinalize();
            }
        }

        /// <summary>
        /// Suppresses finalization after releasing, so the finalizer does not run a second release.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~MArPlantGen()
        {
            Dispose(false);
        }
        #endregion
    }
}
