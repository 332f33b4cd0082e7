/*
 * Wraps a native CArLight for managed callers. It either creates and owns a new native light or
 * views one supplied through WrapNativePointer or the internal constructors. The public
 * constructors allocate native memory, construct the light in it through Module1, point m_ptr and
 * m_cptr at the same address and mark the wrapper as owner. On and Visible decode bits of Flags,
 * and ToXMLString reads through m_cptr, so const views can be read as well. m_bDoDelete decides
 * whether disposal may release the native object. Dispose(true) goes to DoDispose and
 * Dispose(false) to DoFinalize.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    /// <summary>
    /// Managed wrapper class for CArLight
    /// </summary>
    public partial class MArLight : System.IDisposable, IArLight
    {


    #region Constructor555...
        /// <summary>
        /// C'tor
        /// </summary>
        public unsafe MArLight(MArLight src)
        {
           // Ownership is set before either branch because both branches create a fresh native
           // light, whether default-built or copied, that this wrapper must later release.
           m_bDoDelete = true;
           if ( null == src)
           {
               // A null source gives the same default-constructed light as the parameterless
               // constructor.
               m_ptr = NewCArLight();
           }
           else
           {
               // Copies from src.m_cptr, which is set for const views as well.
               m_ptr = NewCArLight(src.m_cptr);
           }
           // If allocation failed, NewCArLight returned null, so both pointers end up null while
           // m_bDoDelete stays true.
           m_cptr = m_ptr;
        }
        /// <summary>
        /// C'tor
        /// </summary>
        public unsafe MArLight()
        {
            m_bDoDelete = true;
            m_ptr       = NewCArLight();
            m_cptr      = m_ptr;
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
        #region Flags

        public enum kFlags : int
        {
            kImplicitSource   = 0x0040,
            kDaylight         = 0x0020,
            kLuminaire        = 0x0010,
            kBrightnessInWatts = 0x8,
            kBrightnessFromFile = 0x4,
            kVisible = 0x2,
            kOn = 0x1,

        };
        #endregion

        public enum kDistribution : int
        {
            kDaylight    = 0x0020,
            kGoniometric = 0x0005,
            kDirectional = 0x0004,
            kDiffuse     = 0x0003,
            kSpot        = 0x0002,
            kIsotropic   = 0x0001,
        };

        public enum kGeometry : int
        {
            kSphere    = 0x0001,
            kGeneral   = 0x0005,
            kUnknown   = 0x0005,
            kLine      = 0x0004,
            kRectangle = 0x0003,
            kDisk      = 0x0002,
        };


        #region Properties555...

        public Boolean On
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Tests the kOn bit. For Flags 0x3 (kOn plus kVisible) the result is true; for 0x2
                // it is false.
                bool status = ( ( this.Flags & (int)kFlags.kOn ) != 0 );
                return status;
            }
        }

        public Boolean Visible
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Shifting right by one and masking with 1 tests the 0x2 bit, the same bit as
                // kFlags.kVisible. Flags 0x2 gives true and Flags 0x1 gives false.
                bool status = ( ( ( this.Flags >> 1 ) & 1 ) != 0 );
                return status;
            }
        }





        #endregion // Properties555...

        #region Serialization...

        public unsafe String ToXMLString([MarshalAs(UnmanagedType.U1)] System.Boolean bIncludeHeader)
        {
            // Stays empty when the native call yields null or a string whose first character is
            // the terminator.
            string szRetVal = string.Empty;
            char* pStr;
            // The native call returns a null-terminated UTF-16 buffer, which is released with
            // Module1.free once it has been copied.
            pStr = Module1.unmgdToXMLString(m_cptr, bIncludeHeader);
            if(pStr != null && *pStr != 0 )
            {
                // new string(char*) copies up to the first zero character, so the managed string
                // does not depend on the buffer after it is freed.
                szRetVal = new string(pStr);
                Module1.free(pStr);
            }
            return szRetVal;

        }

        #endregion // Serialization...
    #region Methods...
        /// <summary>
        /// Default include header = true
        /// </summary>
        public String ToXMLString()
        {
            return ToXMLString(true);
        }
    #endregion // Methods...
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
        /// m_ptr is null on const views, while m_cptr is set for every kind of view. Reads use
        /// m_cptr and construction copies from it.
        /// </summary>
        internal unsafe CArLight* m_ptr;
        internal unsafe CArLight* m_cptr;
        internal object m_pOwnerObject;
        internal System.Boolean m_bDoDelete;


        protected MArLight (System.ValueType s)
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
        internal unsafe MArLight( CArLight*  ptr, System.Object owner)  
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
        internal unsafe MArLight( CArLight* ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete)
        {
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = null;
        }

        internal unsafe MArLight(CArLight*   ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete, System.Object owner)
        {
            
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = owner;
           
        }

        private static unsafe CArLight* NewCArLight()
        {
            // Allocates a fixed 1712-byte block and constructs the light in place. If the
            // allocation returns null, the method returns null without calling the constructor.
            CArLight* mem = (CArLight*)Module1.AllocateNativeMemory(1712UL);
            if (mem == null)
                return null;

            try
            {
                return Module1.ConstructLight(mem);
            }
            catch
            {
                // If the native constructor throws, the raw block is released before rethrowing,
                // so a failed construction leaves no allocation behind.
                Module1.FreeNative(mem);
                throw;
            }
        }

        private static unsafe CArLight* NewCArLight(CArLight* src)
        {
            CArLight* mem = (CArLight*)Module1.AllocateNativeMemory(1712UL);
            if (mem == null)
                return null;

            try
            {
                // Copy-constructs from src into the new block; the same release-on-throw rule
                // applies.
                return Module1.ConstructLight(mem, src);
            }
            catch
            {
                Module1.FreeNative(mem);
                throw;
            }
        }

        internal virtual void ReleaseOwnership()
        {
            m_bDoDelete = false;
        }

        /// <summary>
        /// A null ptr with a non-null cptr makes the wrapper a read-only view; m_bDoDelete is left
        /// unchanged.
        /// </summary>
        internal unsafe void SetPointers(CArLight*  cptr, CArLight*  ptr)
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
        public static unsafe MArLight WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(System.IntPtr.Zero == ptr)
                return null;

            if(isConst)
                return new TallaVel.MArLight((CArLight*)ptr.ToPointer(), null);
            else
                return new TallaVel.MArLight((CArLight*)ptr.ToPointer(), doDelete, null);

        }
    };
}
