/*
 * Wraps a native CArXmlWriter. It is either created and owned by the public constructor or
 * supplied through WrapNativePointer and the internal constructors. Close goes through m_ptr, so
 * const views and disposed wrappers get 0 from it. Disposal destroys and then frees the native
 * writer only when the wrapper owns it and holds m_ptr. It then clears every field, so later calls
 * release nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    /// <summary>
    /// Managed wrapper class for CArXmlWriter
    /// </summary>
    public class MArXmlWriter : System.IDisposable, IArXmlWriter
    {
        #region Constructor555...

        /// <summary>
        /// C'tor
        /// </summary>
        public unsafe MArXmlWriter()
        {
           // If allocation fails, both pointers end up null while ownership stays on, and Close
           // then returns 0.
           m_bDoDelete = true;
           m_ptr = NewCArXmlWriter();
           m_cptr  = m_ptr;
        }


        #endregion //  Constructor555...

        /// <summary>
        /// Returns the internal pointer as an IntPtr object
        /// </summary>
        public unsafe System.IntPtr InternalPointer
        {
            get
            {
                IntPtr ip = (IntPtr)m_cptr;
                return ip;
            }
        }

    #region Methods555...


        public Int32 Close()
        {
           unsafe
           {
               if (m_ptr != null)
               {
                   // The native result is collapsed to 1 when positive and 0 otherwise. For
                   // example, a native 2 gives 1 and a native -1 gives 0.
                   return (Module1.XmlWriterClose(m_ptr) > 0) ? 1 : 0;
               }
           }
           return 0;

        }







        #endregion // Methods555...


    #region Dispose555...

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            
            if( disposing )
            {
                DoDispose();
                return;
            }

            DoFinalize();
 
        }


        public void Dispose ()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
	


    #endregion // Dispose555...




    #region Helpers555...

        /// <summary>
        /// m_ptr is null on const views; m_cptr holds the address for every kind of view.
        /// </summary>
        internal unsafe CArXmlWriter* m_ptr;
        internal unsafe CArXmlWriter* m_cptr;
        internal object m_pOwnerObject;
        internal System.Boolean m_bDoDelete;


        protected MArXmlWriter (System.ValueType s)
        {
            unsafe
            {
                m_ptr  = null;
                m_cptr = null;
            }
        }
        /// <summary>
        /// Const view: only m_cptr is set and ownership starts off. Holding owner keeps that
        /// managed object reachable for as long as this wrapper is.
        /// </summary>
        internal unsafe MArXmlWriter( CArXmlWriter*  ptr, System.Object owner)  
        {
            m_cptr = ptr;
            m_ptr = null;
            m_bDoDelete = false;
            m_pOwnerObject = owner;
        }
        /// <summary>
        /// Full view: both pointers share the address, and handleDelete decides whether disposal
        /// releases it.
        /// </summary>
        internal unsafe MArXmlWriter( CArXmlWriter* ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete)
        {
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = null;
        }

        internal unsafe MArXmlWriter(CArXmlWriter*   ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete, System.Object owner)
        {
            
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = owner;
           
        }

        private static unsafe CArXmlWriter* NewCArXmlWriter()
        {
            // Allocates an 8-byte block. A null allocation returns null without calling the native
            // constructor.
            CArXmlWriter* mem = (CArXmlWriter*)Module1.AllocateNativeMemory(8UL);
            if (mem == null)
                return null;

            try
            {
                return Module1.ConstructXmlWriter(mem);
            }
            catch
            {
                // The block is freed before rethrowing, so a failed construction leaves no
                // allocation behind.
                Module1.FreeNative(mem);
                throw;
            }
        }

        /// <summary>
        /// Release happens only for an owned, non-null m_ptr, and destroy comes before free.
        /// Clearing the fields afterwards makes a repeated dispose a no-op.
        /// </summary>
        private unsafe void DoDispose()
        {
            CArXmlWriter* ptr = m_ptr;
            if (ptr != null && m_bDoDelete)
            {
                Module1.DestroyXmlWriter(ptr);
                Module1.FreeNative(ptr);
            }
            m_bDoDelete = false;
            m_ptr       = null;
            m_cptr      = null;
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs the same release as DoDispose without SuppressFinalize; it serves the
        /// Dispose(false) path.
        /// </summary>
        private unsafe void DoFinalize()
        {
            CArXmlWriter* ptr = m_ptr;
            if (ptr != null && m_bDoDelete)
            {
                Module1.DestroyXmlWriter(ptr);
                Module1.FreeNative(ptr);
            }
            m_bDoDelete = false;
            m_ptr       = null;
            m_cptr      = null;
        }

        /// <summary>
        /// After this call, disposal leaves the native writer alive but still clears the pointers.
        /// </summary>
        internal virtual void ReleaseOwnership()
        {
            m_bDoDelete = false;
        }

        /// <summary>
        /// A null ptr with a non-null cptr makes the wrapper a read-only view, so Close then
        /// returns 0.
        /// </summary>
        internal unsafe void SetPointers(CArXmlWriter*  cptr, CArXmlWriter*  ptr)
        {
            m_cptr = cptr;
            m_ptr  = ptr;
        }

        protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)]System.Boolean on)
        {
            m_bDoDelete = on;
        }

        protected void SetOwnerReference(System.Object owner)
        {
            m_pOwnerObject = owner;
        }
        #endregion // Helpers...

        /// <summary>
        /// IntPtr.Zero gives null. isConst builds a const view and ignores doDelete; otherwise
        /// doDelete sets ownership.
        /// </summary>
        public static unsafe MArXmlWriter WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(System.IntPtr.Zero == ptr)
                return null;

            if(isConst)
                return new TallaVel.MArXmlWriter((CArXmlWriter*)ptr.ToPointer(), null);
            else
                return new TallaVel.MArXmlWriter((CArXmlWriter*)ptr.ToPointer(), doDelete, null);

        }
    };
}
