/*
 * Exposes a native sun-and-sky record as read-only properties. Each property passes m_cptr to a
 * Module1 accessor and returns the result with no caching. On and DaylightTime turn a positive
 * native integer into true. Init is the only member that passes m_ptr instead. Wrappers that reach
 * native data come from WrapNativePointer or the internal constructors. Disposal frees the native
 * block with FreeNative only when the wrapper owns it and holds m_ptr, then clears every field.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    /// <summary>
    /// Managed wrapper class for SunSkyHandle
    /// </summary>
    public class SunSky : System.IDisposable, ISunSky
    {


    #region Constructor555...

        /// <summary>
        /// C'tor
        /// </summary>
        public unsafe SunSky(CArDoc* docPtr)
        {
            m_bDoDelete    = true;
            m_ptr          = null;
            m_cptr         = null;
        }
        /// <summary>
        /// C'tor
        /// </summary>
        public unsafe SunSky(MArDoc doc)
        {
            m_bDoDelete    = true;
            m_ptr          = null;
            m_cptr         = null;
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

        /// <summary>
        /// Initializes the sun
        /// </summary>
        public unsafe void Init()
        {
            // Unlike the property getters, this passes m_ptr, so it only reaches native data on a
            // full view.
            Module1.SunSkyInit(m_ptr);
        }


        public enum kFlags : int
        {
            /// <summary>
            /// The value 1 is a single bit, so it can be tested against Flags with a bitwise and.
            /// </summary>
            kSpecifyAnglesDirectly = 1
        };
        #endregion // Methods555...

        #region Properties555...


        public System.Boolean  On
        {
            [return:MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    // Reads through m_cptr, which const views and owning wrappers both set.
                    return ( Module1.SunSkyOn (m_cptr) > 0 ) ;
                }
            }
        }

        public unsafe Int32 Flags
        {
            get
            {
                // Returns the raw native flag word unchanged; compare it with kFlags values.
                return Module1.SunSkyFlags(m_cptr);
            }
        }

        /// <summary>
        /// Latitude, Longitude, TimeZone and the other float getters return the native value
        /// unchanged, and each read calls into native code again.
        /// </summary>
        public unsafe float Latitude
        {
            get
            {
                return Module1.SunSkyLatitude(m_cptr);
            }
        }

        public unsafe float Longitude
        {
            get
            {
                return Module1.SunSkyLongitude(m_cptr);
            }
        }

        /// <summary>
        /// Date and Time come back as the raw integers from the native accessors, with no managed
        /// conversion.
        /// </summary>
        public unsafe Int32 Date
        {
            get
            {
                return Module1.SunSkyDate(m_cptr);
            }
        }

        public unsafe Int32 Time
        {
            get
            {
                return Module1.SunSkyTime(m_cptr);
            }
        }

        public unsafe float TimeZone
        {
            get
            {
                return Module1.SunSkyTimeZone(m_cptr);
            }
        }

        public System.Boolean  DaylightTime
        {
            [return:MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    // A positive native value means true; zero or a negative value means false.
                    return ( Module1.SunSkyDaylightTime (m_cptr) > 0 ) ;
                }
            }
        }

        /// <summary>
        /// Azimuth and Altitude are read fresh on each access, so they reflect any native change
        /// made since the last read.
        /// </summary>
        public unsafe float Azimuth
        {
            get
            {
                return Module1.SunSkyAzimuth(m_cptr);
            }
        }

        public unsafe float Altitude
        {
            get
            {
                return Module1.SunSkyAltitude(m_cptr);
            }
        }

        public unsafe float Cloudiness
        {
            get
            {
                return Module1.SunSkyCloudiness(m_cptr);
            }
        }

        public unsafe float North
        {
            get
            {
                return Module1.SunSkyNorth(m_cptr);
            }
        }

        public unsafe float Intensity
        {
            get
            {
                return Module1.SunSkyIntensity(m_cptr);
            }
        }

        public unsafe float Highlight
        {
            get
            {
                return Module1.SunSkyHighlight(m_cptr);
            }
        }

        /// <summary>
        /// Like the other getters this reads the const pointer m_cptr.
        /// </summary>
        public unsafe Int32 Channel
        {
            get
            {
                return Module1.SunSkyChannel(m_cptr);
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
        /// m_ptr is null on const views, while m_cptr is set for every kind of view and is what the
        /// getters read.
        /// </summary>
        internal unsafe SunSkyHandle* m_ptr;
        internal unsafe SunSkyHandle* m_cptr;
        internal object m_pOwnerObject;
        internal System.Boolean m_bDoDelete;


        protected SunSky (System.ValueType s)
        {
            unsafe
            {
                m_ptr  = null;
                m_cptr = null;
            }
        }
        /// <summary>
        /// Const view: m_ptr stays null, so Init receives null; properties read m_cptr.
        /// </summary>
        internal unsafe SunSky( SunSkyHandle*  ptr, System.Object owner)  
        {
            m_cptr = ptr;
            m_ptr = null;
            m_bDoDelete = false;
            m_pOwnerObject = owner;
        }
        /// <summary>
        /// Full view: both pointers share the address, and handleDelete decides whether disposal
        /// frees it.
        /// </summary>
        internal unsafe SunSky( SunSkyHandle* ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete)
        {
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = null;
        }

        /// <summary>
        /// Same as the two-argument form, but it also keeps owner reachable for as long as this
        /// wrapper is.
        /// </summary>
        internal unsafe SunSky(SunSkyHandle*   ptr, [MarshalAs(UnmanagedType.U1)] System.Boolean handleDelete, System.Object owner)
        {
            
            m_bDoDelete    = handleDelete;
            m_ptr          = ptr;
            m_cptr         = ptr;
            m_pOwnerObject = owner;
           
        }

        /// <summary>
        /// Unlike the reader and writer wrappers, release here is a single FreeNative call with no
        /// separate destroy step. Clearing the fields afterwards makes a repeated dispose free
        /// nothing.
        /// </summary>
        private unsafe void DoDispose()
        {
            SunSkyHandle* ptr = m_ptr;
            if (ptr != null && m_bDoDelete)
            {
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
            SunSkyHandle* ptr = m_ptr;
            if (ptr != null && m_bDoDelete)
            {
                Module1.FreeNative(ptr);
            }
            m_bDoDelete = false;
            m_ptr       = null;
            m_cptr      = null;
        }

        /// <summary>
        /// After this call, disposal clears the pointers but leaves the native block allocated.
        /// </summary>
        internal virtual void ReleaseOwnership()
        {
            m_bDoDelete = false;
        }

        /// <summary>
        /// A null ptr with a non-null cptr keeps the getters working while Init and disposal no
        /// longer touch the native block.
        /// </summary>
        internal unsafe void SetPointers(SunSkyHandle*  cptr, SunSkyHandle*  ptr)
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
        public static unsafe SunSky WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(System.IntPtr.Zero == ptr)
                return null;

            if(isConst)
                return new TallaVel.SunSky((SunSkyHandle*)ptr.ToPointer(), null);
            else
                return new TallaVel.SunSky((SunSkyHandle*)ptr.ToPointer(), doDelete, null);

        }
    };
}
