/*
 * Wraps a native groundcover plant definition as a subclass of MArPlantDef, keeping pointers typed
 * as CArGroundcoverPlantDef* next to the base class's CArPlantDef* pair. WrapNativePointer builds
 * a wrapper from a raw IntPtr, SetPointers updates both levels at once, and Dispose clears the
 * typed pair before the base class does its own release.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    public partial class MArGroundcoverPlantDef : MArPlantDef, IArGroundcoverPlantDef
    {
        internal unsafe CArGroundcoverPlantDef* m_ptr;
        internal unsafe CArGroundcoverPlantDef* m_cptr;

        /// <summary>
        /// Assigns both pairs together so the typed and base pointers name the same native object;
        /// updating only one level would let the two disagree.
        /// </summary>
        internal unsafe void SetPointers(CArGroundcoverPlantDef* cptr, CArGroundcoverPlantDef* ptr)
        {
            this.m_cptr = cptr;
            this.m_ptr = ptr;

            base.plantDefConstPointer = (CArPlantDef*)cptr;
            base.m_ptr = (CArPlantDef*)ptr;
        }

        private unsafe void ClearPointers()
        {
            this.m_ptr = null;
            this.m_cptr = null;
        }

        #region MArGroundcoverPlantDef Construction
        public static unsafe MArGroundcoverPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(ptr == IntPtr.Zero)
            {
                return null;
            }

            // The read-only path uses the two-argument constructor, so doDelete is ignored when
            // isConst is true.
            if(isConst)
            {
                return new MArGroundcoverPlantDef((CArGroundcoverPlantDef*)ptr.ToPointer(), (object)null);
            }
            else
            {
                return new MArGroundcoverPlantDef((CArGroundcoverPlantDef*)ptr.ToPointer(), doDelete, (object)null);
            }
        }
        #endregion

        #region Overrides
        [HandleProcessCorruptedStateExceptions]
        protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                try
                {
                    this.m_ptr = null;
                    this.m_cptr = null;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion
    }
}
