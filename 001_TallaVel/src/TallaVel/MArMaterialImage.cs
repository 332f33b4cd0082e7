/*
 * Extends the image-map wrapper with a CArMaterialImage view and keeps its own typed pointers
 * alongside the base class pointers. SetPointers writes both sets, so base members such as Height
 * and Width read the same native object as this class. Disposal clears the derived pointers and
 * then hands release to the base Dispose. WrapNativePointer builds const or full views with the
 * same null and ownership rules as the base factory.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    /// <summary>
    /// Managed wrapper class for CArMaterialImage
    /// </summary>
    public partial class MArMaterialImage : MArImageMap , IArMaterialImage
    {


    #region MapType...

        /// <summary>
        /// Defines the MapType
        /// </summary>
        public new enum kMapType : int
        {
            kStandard     = 0,
            kNormal       = 1,
            kDisplacement = 2
        };

    #endregion // MapType...

    #region Serialization555...


    #endregion // Serialization555...
        /// <summary>
        /// These hide the base fields of the same names. Base members still read their own m_cptr,
        /// so the two sets must be kept in step.
        /// </summary>
        internal new unsafe CArMaterialImage* m_ptr;
        internal new unsafe CArMaterialImage* m_cptr;

        internal unsafe void SetPointers(CArMaterialImage* cptr, CArMaterialImage* ptr)
        {
            unsafe
            {
                m_cptr = cptr;
                m_ptr  = ptr;

                // Pass to parent class as well
                base.m_cptr = (CArImageMap*)cptr;
                base.m_ptr  = (CArImageMap*)ptr;
            }
        }
    #region Dispose555...

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            
            if( disposing )
            {
                // The base dispose runs in the finally, so it is reached even if the try block
                // throws.
                try         { unsafe { m_ptr = null; m_cptr = null; } }
                finally     { base.Dispose( true ); }
                return; 
            }

            base.Dispose(false);
 
        }


	


    #endregion // Dispose555...




        #region Helpers555...

        private unsafe void DoFinalize()
        {
            m_ptr   = null;
            m_cptr  = null;
        }
        #endregion // Helpers...
    #region please don't touch...555!!!
        /// <summary>
        /// new hides the base factory so callers get a MArMaterialImage. IntPtr.Zero gives null,
        /// and isConst ignores doDelete.
        /// </summary>
        public unsafe static new MArMaterialImage WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(System.IntPtr.Zero == ptr)
                return null;
            
            if(isConst)
                return new TallaVel.MArMaterialImage((CArMaterialImage*)ptr.ToPointer(), null);
            else
                return new TallaVel.MArMaterialImage((CArMaterialImage*)ptr.ToPointer(), doDelete, null);
            

        }
    #endregion
    }
}
