/*
 * Wraps a native plant texture record and reads its flags and shading values. The public
 * constructor reserves 8 bytes of native memory and uses the block as is, with no native
 * constructor call; the other constructors adopt an existing pointer. Getters read through m_cptr.
 * Dispose() and the finalizer both go through Dispose(bool), which frees the block with FreeNative
 * only when m_ptr is set and m_bDoDelete is true, then resets the wrapper.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    public class MArPlantTexture : IArPlantTexture, IDisposable
    {
        /// <summary>
        /// Bits of the value returned by Flags; test with a bitwise AND, e.g. Flags 0x3 &amp;
        /// kTransparentMask (0x1) is nonzero, so the mask bit is set.
        /// </summary>
        public enum kFlags
        {
            kTransparentMask = 0x1,
        }

        internal unsafe CArPlantTexture* m_ptr;
        internal unsafe CArPlantTexture* m_cptr;

        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        #region MArPlantTexture Construction
        /// <summary>
        /// A null allocation leaves both pointers null, which the free paths skip.
        /// </summary>
        public unsafe MArPlantTexture()
        {
            this.m_bDoDelete = true;

            void* memory = Module1.AllocateNativeMemory(8UL);
            this.m_ptr = (CArPlantTexture*)memory;
            this.m_cptr = (CArPlantTexture*)memory;
        }
        #endregion

        protected unsafe MArPlantTexture(System.ValueType s)
        {
            this.m_ptr = null;
            this.m_cptr = null;
        }

        #region MArPlantTexture Internal Construction
        /// <summary>
        /// Read-only wrapper: m_ptr stays null, so disposal never frees this texture.
        /// </summary>
        internal unsafe MArPlantTexture(CArPlantTexture* ptr, Object owner)
        {
            this.m_cptr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        internal unsafe MArPlantTexture(CArPlantTexture* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArPlantTexture(CArPlantTexture* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = owner;
        }
        #endregion

        #region Release Ownership
        /// <summary>
        /// Clears the delete flag; the free paths then leave the native block alone.
        /// </summary>
        internal virtual void ReleaseOwnership()
        {
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArPlantTexture* cptr, CArPlantTexture* ptr)
        {
            this.m_cptr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(Object owner)
        {
            this.m_pOwnerObject = owner;
        }
        #endregion

        public unsafe System.IntPtr InternalPointer
        {
            get
            {
                System.IntPtr result = new System.IntPtr((void*)this.m_cptr);
                return result;
            }
        }

        #region Destruction
        /// <summary>
        /// Releases with FreeNative alone; unlike the mesh wrapper, no native destructor runs
        /// first. Uses m_ptr, so read-only wrappers skip the free.
        /// </summary>
        private unsafe void FreeTextureSuppressFinalize()
        {
            CArPlantTexture* native = this.m_ptr;
            if (native != null && this.m_bDoDelete)
            {
                Module1.FreeNative((void*)native);
            }
            // Reset so a second Dispose does nothing.
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer path: same release, without SuppressFinalize.
        /// </summary>
        private unsafe void FreeTextureOnFinalize()
        {
            CArPlantTexture* native = this.m_ptr;
            if (native != null && this.m_bDoDelete)
            {
                Module1.FreeNative((void*)native);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
        }

        ~MArPlantTexture()
        {
            Dispose(false);
        }
        #endregion

        #region MArPlantTexture Construction
        /// <summary>
        /// IntPtr.Zero gives null; isConst selects the read-only constructor and doDelete is then
        /// ignored.
        /// </summary>
        public static unsafe MArPlantTexture WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(ptr == System.IntPtr.Zero)
            {
                return null;
            }

            if(isConst)
            {
                return new MArPlantTexture((CArPlantTexture*)ptr.ToPointer(), (object)null);
            }
            else
            {
                return new MArPlantTexture((CArPlantTexture*)ptr.ToPointer(), doDelete, (object)null);
            }
        }
        #endregion

        /// <summary>
        /// Raw native flag word; compare it against kFlags.
        /// </summary>
        public unsafe Int32 Flags
        {
            get
            {
                return Module1.CArPlantTexture_Flags(this.m_cptr);
            }
        }

        /// <summary>
        /// This and the following Single getters are direct native reads through m_cptr, so they
        /// work on read-only wrappers.
        /// </summary>
        public unsafe Single Translucency
        {
            get
            {
                return Module1.CArPlantTexture_Translucency(this.m_cptr);
            }
        }

        public unsafe Single Highlight
        {
            get
            {
                return Module1.CArPlantTexture_Highlight(this.m_cptr);
            }
        }

        public unsafe Single Underside
        {
            get
            {
                return Module1.CArPlantTexture_Underside(this.m_cptr);
            }
        }

        public unsafe Single Bump
        {
            get
            {
                return Module1.CArPlantTexture_Bump(this.m_cptr);
            }
        }

        #region Overrides
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                this.FreeTextureSuppressFinalize();
            }
            else
            {
                this.FreeTextureOnFinalize();
            }
        }

        /// <summary>
        /// Releases through Dispose(true), then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
