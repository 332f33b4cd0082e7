/*
 * Wraps a native ternary plant order record, built here in 104 bytes of native memory or adopted
 * from an existing pointer. Writes use m_ptr and reads use m_cptr; m_bDoDelete says whether this
 * wrapper releases the record. Dispose() and the finalizer both go through Dispose(bool), which
 * calls FreeNative on the block only when m_ptr is set and the flag is true, then resets the
 * wrapper so a later call does nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    public class MArTernaryPlantOrder : IArTernaryPlantOrder, IDisposable
    {
        /// <summary>
        /// Single-bit values that can be combined: 0x5 is kApicalBud (0x1) plus kTerminalBud (0x4),
        /// with kXHorz (0x2) clear.
        /// </summary>
        public enum kFlags
        {
            kTerminalBud = 0x4,
            kApicalBud = 0x1,
            kXHorz = 0x2,
        }

        internal unsafe CArTernaryPlantOrder* m_ptr;
        internal unsafe CArTernaryPlantOrder* m_cptr;

        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        #region MArTernaryPlantOrder Construction
        public unsafe MArTernaryPlantOrder()
        {
            this.m_bDoDelete = true;

            // The native constructor runs in place on the new block; a throw frees it and
            // rethrows, and a null allocation leaves both pointers null.
            CArTernaryPlantOrder* memory = (CArTernaryPlantOrder*)Module1.AllocateNativeMemory(104UL);
            CArTernaryPlantOrder* native;
            try
            {
                if (memory != null)
                {
                    native = Module1.CArTernaryPlantOrder_ctor(memory);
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
            this.m_ptr = native;
            this.m_cptr = this.m_ptr;
        }
        #endregion

        protected unsafe MArTernaryPlantOrder(System.ValueType s)
        {
            this.m_ptr = null;
            this.m_cptr = null;
        }

        #region MArTernaryPlantOrder Internal Construction
        /// <summary>
        /// Read-only wrapper: m_ptr is null, so disposal never frees the record.
        /// </summary>
        internal unsafe MArTernaryPlantOrder(CArTernaryPlantOrder* ptr, Object owner)
        {
            this.m_cptr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable wrapper with no owner reference; handleDelete sets whether disposal frees the
        /// record.
        /// </summary>
        internal unsafe MArTernaryPlantOrder(CArTernaryPlantOrder* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArTernaryPlantOrder(CArTernaryPlantOrder* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = owner;
        }
        #endregion

        #region Release Ownership
        /// <summary>
        /// Gives up the claim on the record; the pointers are kept.
        /// </summary>
        internal virtual void ReleaseOwnership()
        {
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArTernaryPlantOrder* cptr, CArTernaryPlantOrder* ptr)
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

        #region Destruction
        /// <summary>
        /// Frees with FreeNative only, with no native destructor call; m_ptr is checked, not
        /// m_cptr, so borrowed records are never freed.
        /// </summary>
        private unsafe void FreeOrderSuppressFinalize()
        {
            CArTernaryPlantOrder* native = this.m_ptr;
            if (native != null && this.m_bDoDelete)
            {
                Module1.FreeNative((void*)native);
            }
            // Resetting flag and pointers makes a repeat Dispose a no-op.
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer path: same release without SuppressFinalize.
        /// </summary>
        private unsafe void FreeOrderOnFinalize()
        {
            CArTernaryPlantOrder* native = this.m_ptr;
            if (native != null && this.m_bDoDelete)
            {
                Module1.FreeNative((void*)native);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
        }

        ~MArTernaryPlantOrder()
        {
            Dispose(false);
        }
        #endregion

        #region MArTernaryPlantOrder Construction
        /// <summary>
        /// IntPtr.Zero gives null; isConst chooses the read-only constructor and doDelete is
        /// ignored there.
        /// </summary>
        public static unsafe MArTernaryPlantOrder WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(ptr == System.IntPtr.Zero)
            {
                return null;
            }

            if(isConst)
            {
                return new MArTernaryPlantOrder((CArTernaryPlantOrder*)ptr.ToPointer(), (object)null);
            }
            else
            {
                return new MArTernaryPlantOrder((CArTernaryPlantOrder*)ptr.ToPointer(), doDelete, (object)null);
            }
        }
        #endregion

        #region Overrides
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                this.FreeOrderSuppressFinalize();
            }
            else
            {
                this.FreeOrderOnFinalize();
            }
        }

        /// <summary>
        /// Releases through Dispose(true), then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
