/*
 * Wraps a native registry-check object through raw pointers, using the same ownership scheme as
 * the other native wrappers. m_ptr is used for writes, m_cptr for reads, and m_bDoDelete decides
 * whether dispose destructs and frees the object. The public constructor allocates a fixed-size
 * block, constructs it with a version number and a language id, and frees the block if
 * construction throws. RegPathKeyOpened reads through m_cptr and so also works on const views,
 * while Close needs the writable pointer.
 */
namespace TallaVel
{
    using System;
    using System.Runtime.InteropServices;
    using MIROZO;

    public partial class MCheckV2Registry : ICheckV2Registry, IDisposable
    {
        internal unsafe CCheckV2Registry* m_ptr;
        internal unsafe CCheckV2Registry* m_cptr;
        internal object m_pOwnerObject;

        internal bool m_bDoDelete;

        public unsafe MCheckV2Registry(double nVersion, int iLangID)
        {
            this.m_bDoDelete = true;
            // The byte count passed to gnew must match the size of the native object, because the
            // construct call builds the object in place in that block.
            CCheckV2Registry* p = (CCheckV2Registry*)Utilities.gnew(0x54u);
            bool constructed = false;
            try
            {
                if (p != null)
                {
                    this.m_ptr = Utilities.CCheckV2Registry_Construct(p, nVersion, iLangID);
                }
                else
                {
                    this.m_ptr = null;
                }
                // Reached only if construction did not throw. Otherwise the finally block frees
                // the block, so nothing leaks.
                constructed = true;
            }
            finally
            {
                if (!constructed && (p != null))
                {
                    Utilities.gdelete(p);
                }
            }
            this.m_cptr = this.m_ptr;
        }

        protected unsafe MCheckV2Registry(ValueType s)
        {
            this.m_ptr = null;
            this.m_cptr = null;
        }

        /// <summary>
        /// Const view: only m_cptr is set, so Close throws ConstException and dispose never frees
        /// the object.
        /// </summary>
        internal unsafe MCheckV2Registry(CCheckV2Registry* ptr, object owner)
        {
            this.m_cptr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable wrapper over an existing object; handleDelete decides whether dispose destroys
        /// and frees it.
        /// </summary>
        internal unsafe MCheckV2Registry(CCheckV2Registry* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MCheckV2Registry(CCheckV2Registry* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = owner;
        }

        internal virtual void ReleaseOwnership()
        {
            this.m_bDoDelete = false;
        }

        /// <summary>
        /// Replaces both pointers without touching m_bDoDelete, so ownership must be set separately
        /// to match.
        /// </summary>
        internal unsafe void SetPointers(CCheckV2Registry* cptr, CCheckV2Registry* ptr)
        {
            this.m_cptr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
        {
            this.m_bDoDelete = on;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
        {
            // Attaches only to a wrapper that has no pointers yet and only for a non-zero ptr.
            // With bConstOnly true it sets just the read pointer.
            if (((null == this.m_cptr) && (null == this.m_ptr)) && (ptr != IntPtr.Zero))
            {
                this.m_cptr = (CCheckV2Registry*)ptr.ToPointer();
                if (!bConstOnly)
                {
                    this.m_ptr = (CCheckV2Registry*)ptr.ToPointer();
                }
                return true;
            }
            return false;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        public unsafe IntPtr InternalPointer
        {
            get
            {
                IntPtr ptr = new IntPtr(this.m_cptr);
                return ((IntPtr)ptr);
            }
        }
        /// <summary>
        /// Destroys and frees the object only when it is owned through m_ptr. It then clears all
        /// three fields, so a repeated call does nothing.
        /// </summary>
        private unsafe void __dispose()
        {
            CCheckV2Registry* p = this.m_ptr;
            if ((p != null) && this.m_bDoDelete)
            {
                CCheckV2Registry* ptr2 = p;
                Utilities.CCheckV2Registry_Destruct(ptr2);
                Utilities.gdelete(ptr2);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
            GC.SuppressFinalize(this);
        }

        private unsafe void __finalize()
        {
            CCheckV2Registry* p = this.m_ptr;
            if ((p != null) && this.m_bDoDelete)
            {
                CCheckV2Registry* ptr2 = p;
                Utilities.CCheckV2Registry_Destruct(ptr2);
                Utilities.gdelete(ptr2);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
        }

        /// <summary>
        /// Returns null for a zero pointer. isConst gives a non-owning const view and ignores
        /// doDelete; otherwise doDelete decides whether dispose frees the object.
        /// </summary>
        public static unsafe MCheckV2Registry WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MCheckV2Registry(((CCheckV2Registry*)ptr.ToPointer()), null);
            }
            return new MCheckV2Registry(((CCheckV2Registry*)ptr.ToPointer()), doDelete, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool RegPathKeyOpened([MarshalAs(UnmanagedType.U1)] bool bLanguageKey, [MarshalAs(UnmanagedType.U1)] bool bCU)
        {
            // Uses m_cptr with no null check, so it works on const views, but on a disposed
            // wrapper it passes a null pointer to native code.
            return Utilities.CCheckV2Registry_RegPathKeyOpened(this.m_cptr, bLanguageKey, bCU);
        }

        public unsafe void Close()
        {
            CCheckV2Registry* ptr1 = this.m_ptr;
            // A const view or a disposed wrapper has no writable pointer and throws here.
            if (null == ptr1)
            {
                throw new ConstException("MCheckV2Registry", "Close");
            }
            Utilities.CCheckV2Registry_Close(ptr1);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // true comes from Dispose() and also suppresses finalization; false is the finalizer
            // path.
            if (disposing)
            {
                this.__dispose();
            }
            else
            {
                this.__finalize();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
