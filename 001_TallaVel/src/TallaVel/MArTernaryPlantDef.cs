/*
 * Wraps a native ternary plant definition as an MArPlantDef subclass, storing CArTernaryPlantDef*
 * pointers beside the base class's CArPlantDef* ones. WrapNativePointer creates the wrapper from
 * an IntPtr, SetPointers writes both pointer levels in one step, and Dispose clears the typed pair
 * and passes the disposing flag on to the base class.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    public partial class MArTernaryPlantDef : MArPlantDef, IArTernaryPlantDef
    {
        internal unsafe CArTernaryPlantDef* m_ptr;
        internal unsafe CArTernaryPlantDef* m_cptr;

        /// <summary>
        /// Keeps the typed and base pairs in step: cptr feeds plantDefConstPointer and ptr feeds
        /// base.m_ptr.
        /// </summary>
        internal unsafe void SetPointers(CArTernaryPlantDef* cptr, CArTernaryPlantDef* ptr)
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

        #region MArTernaryPlantDef Construction
        public static unsafe MArTernaryPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(ptr == IntPtr.Zero)
            {
                return null;
            }

            if(isConst)
            {
                return new MArTernaryPlantDef((CArTernaryPlantDef*)ptr.ToPointer(), (object)null);
            }
            else
            {
                return new MArTernaryPlantDef((CArTernaryPlantDef*)ptr.ToPointer(), doDelete, (object)null);
            }
        }
        #endregion

        #region Overrides
        [HandleProcessCorruptedStateExceptions]
        protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                // The base Dispose sits in finally so it runs however this block exits; the
                // finalizer path goes straight to the base.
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
