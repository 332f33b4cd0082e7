/*
 * Wraps a native CArXmlReader. It is either created and owned by the parameterless constructor or
 * supplied through WrapNativePointer and the internal constructors. GetRootNode reads through
 * m_cptr, while CharToNibble needs m_ptr, so CharToNibble returns 0 on a const view. Disposal
 * destroys and frees the native reader only when the wrapper owns it and holds m_ptr. It then
 * clears every pointer, so a second dispose does nothing. The FindNode overloads fill in a 0 third
 * argument, and a null parent where none is given, before delegating.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    /// <summary>
    /// Managed wrapper class for CArXmlReader
    /// </summary>
    public partial class MArXmlReader : System.IDisposable, IArXmlReader
    {
        #region Constructor555...

        /// <summary>
        /// C'tor
        /// </summary>
        public unsafe MArXmlReader()
            : this(NewCArXmlReader(), true )
        { }


        #endregion //  Constructor555...

        /// <summary>
        /// Returns the internal pointer as an IntPtr object
        /// </summary>
        public unsafe System.IntPtr InternalPointer
        {
            get
            {
                // Returns m_cptr, so const views report their address too; the result is
                // IntPtr.Zero after disposal.
                IntPtr ip = (IntPtr)m_cptr;
                return ip;
            }
        }

    #region Methods555...

        public MArXmlNode GetRootNode()
        {
            unsafe
            {
                CArXmlNode* cMyNode;

                // Checking m_cptr first skips the native call after disposal or when allocation
                // failed. A null root also yields null rather than a wrapper around a null node.
                if (m_cptr != null && (cMyNode = Module1.XmlReaderGetRootNode(m_cptr)) != null)
                    return new MArXmlNode(cMyNode);
            }

            return null;
        }





        /// <summary>
        /// Searches for an XML node in the document that matches the provided
        /// parameters.
        /// </summary>
        /// <param name="pName">Name of the node</param>
        /// <param name="pParent">XML node that seats in the xml hierarchie above the node to be searched</param>
        public MArXmlNode FindNode(System.String pName, MArXmlNode pParent)
        {
            return FindNode(pName, pParent,  0);
        }

        public MArXmlNode FindNode(System.String pName)
        {
            // Same as the two-argument form with a null parent.
            return FindNode(pName, null, 0);
        }

        public Int32 CharToNibble(sbyte c)
        {
            unsafe {
                // Uses m_ptr, so on a const view, where m_ptr is null, this returns 0 without
                // calling native code.
                if (m_ptr != null)
                    return Module1.XmlReaderCharToNibble(m_ptr, c);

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

        internal unsafe CArXmlReader* m_ptr;
        internal unsafe CArXmlReader* m_cptr;
        internal object m_pOwnerObject;
        internal System.Boolean m_bDoDelete;


        protected MArXmlReader (System.ValueType s)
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
        internal unsafe MArXmlReader( CArXmlReader*  ptr, System.Object owner)  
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
        internal unsafe MArXmlReader( CArXmlReader* ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete)
        {
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = null;
        }

        internal unsafe MArXmlReader(CArXmlReader*   ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete, System.Object owner)
        {
            
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = owner;
           
        }

        private static unsafe CArXmlReader* NewCArXmlReader()
        {
            // Allocates a 24-byte block. A null allocation returns null, and the public
            // constructor then wraps null with ownership on.
            CArXmlReader* mem = (CArXmlReader*)Module1.AllocateNativeMemory(24UL);
            if (mem == null)
                return null;

            try
            {
                return Module1.ConstructXmlReader(mem);
            }
            catch
            {
                // If the native constructor throws, the block is freed before rethrowing, so
                // nothing leaks.
                Module1.FreeNative(mem);
                throw;
            }
        }

        /// <summary>
        /// Destroy runs before FreeNative so the object is torn down while its memory is still
        /// valid. The fields are cleared afterwards so that repeated calls skip the release.
        /// </summary>
        private unsafe void DoDispose()
        {
            CArXmlReader* ptr = m_ptr;
            if (ptr != null && m_bDoDelete)
            {
                Module1.DestroyXmlReader(ptr);
                Module1.FreeNative(ptr);
            }
            m_bDoDelete = false;
            m_ptr       = null;
            m_cptr      = null;
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs the same release as DoDispose but without SuppressFinalize; it serves the
        /// Dispose(false) path.
        /// </summary>
        private unsafe void DoFinalize()
        {
            CArXmlReader* ptr = m_ptr;
            if (ptr != null && m_bDoDelete)
            {
                Module1.DestroyXmlReader(ptr);
                Module1.FreeNative(ptr);
            }
            m_bDoDelete = false;
            m_ptr       = null;
            m_cptr      = null;
        }

        /// <summary>
        /// After this call, disposal leaves the native reader alive but still clears the pointers.
        /// </summary>
        internal virtual void ReleaseOwnership()
        {
            m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArXmlReader*  cptr, CArXmlReader*  ptr)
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
        public static unsafe MArXmlReader WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(System.IntPtr.Zero == ptr)
                return null;

            if(isConst)
                return new TallaVel.MArXmlReader((CArXmlReader*)ptr.ToPointer(), null);
            else
                return new TallaVel.MArXmlReader((CArXmlReader*)ptr.ToPointer(), doDelete, null);

        }
    };
}
