/*
 * Wraps a native CArImageMap pointer for managed callers. Its size and alpha state are read
 * through Module1 calls, and its lifetime is handled through IDisposable. Each instance holds two
 * pointers: m_cptr, which every read uses, and m_ptr, which is set only when the wrapper is built
 * as a full rather than const view. WrapNativePointer and the internal constructors decide whether
 * the wrapper may delete the native object and which managed owner it keeps referenced.
 * Dispose(true) goes to DoDispose and Dispose(false) to DoFinalize.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    /// <summary>
    /// Managed wrapper class for CArImageMap
    /// </summary>
    public partial class MArImageMap : System.IDisposable, IArImageMap
    {
        #region Masking Type...

        /// <summary>
        /// Defines the masking type
        /// </summary>
        public enum kMaskingType : int
        {
            kNone  = 0,
            kColor = 1,
            kAlpha = 2
        };

        #endregion

    #region Constructor555...


    #endregion //  Constructor555...

        /// <summary>
        /// Returns the internal pointer as an IntPtr object
        /// </summary>
        public unsafe System.IntPtr InternalPointer
        {
            get
            {
                // Returns m_cptr rather than m_ptr, so a const view still reports its native
                // address; the result is IntPtr.Zero when no pointer is set.
                IntPtr ip = (IntPtr)m_cptr;
                return ip;
            }
        }
        #region Properties555...

        public Int32 Height
        {
            get
            {
                unsafe
                {
                    return Module1.ImageMapHeight(m_cptr);
                }
            }
        }

        public Int32 Width
        {
            get
            {
                unsafe
                {
                    return Module1.ImageMapWidth(m_cptr);
                }
            }
        }

        public Boolean HasAlpha
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    // Only a positive native result counts as true; zero or a negative value gives
                    // false.
                    return (Module1.ImageMapHasAlpha(m_cptr) > 0);
                }
            }
        }


        #endregion // Properties555...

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
        /// m_ptr is null on const views, and m_cptr holds the address for every kind of view;
        /// m_bDoDelete decides whether disposal may release the native object.
        /// </summary>
        internal unsafe CArImageMap* m_ptr;
        internal unsafe CArImageMap* m_cptr;
        internal object m_pOwnerObject;
        internal System.Boolean m_bDoDelete;


        /// <summary>
        /// Ignores its argument and leaves both pointers null, with m_bDoDelete at its default of
        /// false.
        /// </summary>
        protected MArImageMap (System.ValueType s)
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
        internal unsafe MArImageMap( CArImageMap*  ptr, System.Object owner)  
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
        internal unsafe MArImageMap( CArImageMap* ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete)
        {
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = null;
        }

        internal unsafe MArImageMap(CArImageMap*   ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete, System.Object owner)
        {
            
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = owner;
           
        }

     

        internal virtual void ReleaseOwnership()
        {
            m_bDoDelete = false;
        }

        /// <summary>
        /// A null ptr with a non-null cptr makes the wrapper a read-only view; m_bDoDelete is left
        /// unchanged.
        /// </summary>
        internal unsafe void SetPointers(CArImageMap*  cptr, CArImageMap*  ptr)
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
        /// doDelete sets ownership. Neither path records an owner object.
        /// </summary>
        public static unsafe MArImageMap WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(System.IntPtr.Zero == ptr)
                return null;

            if(isConst)
                return new TallaVel.MArImageMap((CArImageMap*)ptr.ToPointer(), null);
            else
                return new TallaVel.MArImageMap((CArImageMap*)ptr.ToPointer(), doDelete, null);

        }
    };
}
