/*
 * Wraps a native palm plant definition as an MArPlantDef subclass whose typed CArPalmPlantDef*
 * pointers sit alongside the base CArPlantDef* pointers. A wrapper comes from WrapNativePointer,
 * SetPointers keeps the two levels pointing at one object, and Dispose nulls the typed pair and
 * then reaches the base Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    public partial class MArPalmPlantDef : MArPlantDef, IArPalmPlantDef
    {
        internal unsafe CArPalmPlantDef* m_ptr;
        internal unsafe CArPalmPlantDef* m_cptr;

        /// <summary>
        /// The base pointers receive the same addresses cast to the base type, so base members act
        /// on this palm object.
        /// </summary>
        internal unsafe void SetPointers(CArPalmPlantDef* cptr, CArPalmPlantDef* ptr)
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

        #region MArPalmPlantDef Construction
        public static unsafe MArPalmPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(ptr == IntPtr.Zero)
            {
                return null;
            }

            // A null IntPtr returns null; isConst picks a read-only wrapper and drops doDelete.
            if(isConst)
            {
                return new MArPalmPlantDef((CArPalmPlantDef*)ptr.ToPointer(), (object)null);
            }
            else
            {
                return new MArPalmPlantDef((CArPalmPlantDef*)ptr.ToPointer(), doDelete, (object)null);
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
