/*
 * Wraps a native plant mesh, either built here as an empty or copied mesh in 16 bytes of native
 * memory, or adopted from an existing pointer. Read accessors such as NumVerts, Face and Color go
 * through m_cptr, so they work on read-only wrappers as well. Dispose() takes
 * FreeMeshSuppressFinalize and the finalizer takes FreeMeshOnFinalize; both run the native
 * destructor and free the block only when m_ptr is set and m_bDoDelete is true, and both then
 * reset the wrapper so a repeat call does nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
    public class MArPlantMesh : IArPlantMesh, IDisposable
    {
        internal unsafe CArPlantMesh* m_ptr;
        internal unsafe CArPlantMesh* m_cptr;

        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        #region MArPlantMesh Construction
        /// <summary>
        /// Copies from src.m_cptr, so src may be a read-only wrapper. A null src throws
        /// NullReferenceException inside the try, which frees the new block and rethrows.
        /// </summary>
        public unsafe MArPlantMesh(MArPlantMesh src)
        {
            this.m_bDoDelete = true;

            // If the native constructor throws, the catch frees the raw block and rethrows; a null
            // allocation skips the constructor and leaves both pointers null.
            CArPlantMesh* memory = (CArPlantMesh*)Module1.AllocateNativeMemory(16UL);
            CArPlantMesh* native;
            try
            {
                if (memory != null)
                {
                    native = Module1.CArPlantMesh_ctor(memory, src.m_cptr);
                }
                else
                {
                    native = null;
                }
            }
            catch
            {
                Module1.FreeNative((void*)memory);
                throw;
            }
            this.m_ptr = native;
            this.m_cptr = this.m_ptr;
        }

        /// <summary>
        /// Builds an empty native mesh the same way, with the same cleanup on a throw.
        /// </summary>
        public unsafe MArPlantMesh()
        {
            this.m_bDoDelete = true;

            CArPlantMesh* memory = (CArPlantMesh*)Module1.AllocateNativeMemory(16UL);
            CArPlantMesh* native;
            try
            {
                if (memory != null)
                {
                    native = Module1.CArPlantMesh_ctor(memory);
                }
                else
                {
                    native = null;
                }
            }
            catch
            {
                Module1.FreeNative((void*)memory);
                throw;
            }
            this.m_ptr = native;
            this.m_cptr = this.m_ptr;
        }
        #endregion

        /// <summary>
        /// Leaves both pointers null and m_bDoDelete false for subclasses that set pointers later.
        /// </summary>
        protected unsafe MArPlantMesh(System.ValueType s)
        {
            this.m_ptr = null;
            this.m_cptr = null;
        }

        #region MArPlantMesh Internal Construction
        /// <summary>
        /// Read-only wrapper: m_ptr is null, so the free paths never release this native mesh.
        /// </summary>
        internal unsafe MArPlantMesh(CArPlantMesh* ptr, Object owner)
        {
            this.m_cptr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable wrapper; with handleDelete true, disposal runs the native destructor and frees
        /// the memory.
        /// </summary>
        internal unsafe MArPlantMesh(CArPlantMesh* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArPlantMesh(CArPlantMesh* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = owner;
        }
        #endregion

        #region Release Ownership
        internal virtual void ReleaseOwnership()
        {
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArPlantMesh* cptr, CArPlantMesh* ptr)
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
        /// Uses m_ptr, not m_cptr, so a read-only wrapper never destroys a borrowed mesh. The
        /// destructor runs before FreeNative because the native constructor was run on this block.
        /// </summary>
        private unsafe void FreeMeshSuppressFinalize()
        {
            CArPlantMesh* mesh;
            CArPlantMesh* native = this.m_ptr;
            if (native != null && this.m_bDoDelete)
            {
                mesh = native;
                Module1.CArPlantMesh_dtor(mesh);
                Module1.FreeNative((void*)mesh);
            }
            // Resetting the flag and both pointers turns any later Dispose into a no-op.
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer path: same release as above, but without SuppressFinalize since finalization
        /// is already under way.
        /// </summary>
        private unsafe void FreeMeshOnFinalize()
        {
            CArPlantMesh* mesh;
            CArPlantMesh* native = this.m_ptr;
            if (native != null && this.m_bDoDelete)
            {
                mesh = native;
                Module1.CArPlantMesh_dtor(mesh);
                Module1.FreeNative((void*)mesh);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
        }

        ~MArPlantMesh()
        {
            Dispose(false);
        }
        #endregion

        #region MArPlantMesh Construction
        public static unsafe MArPlantMesh WrapNativePointer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if(ptr == IntPtr.Zero)
            {
                return null;
            }

            if(isConst)
            {
                return new MArPlantMesh((CArPlantMesh*)ptr.ToPointer(), (object)null);
            }
            else
            {
                return new MArPlantMesh((CArPlantMesh*)ptr.ToPointer(), doDelete, (object)null);
            }
        }
        #endregion

        /// <summary>
        /// Each property is a fresh native call on m_cptr; no value is cached.
        /// </summary>
        public unsafe Int32 Instance
        {
            get
            {
                return Module1.CArPlantMesh_Instance(this.m_cptr);
            }
        }

        public unsafe Int32 NumVerts
        {
            get
            {
                return Module1.CArPlantMesh_NumVerts(this.m_cptr);
            }
        }

        public unsafe Int32 NumFaces
        {
            get
            {
                return Module1.CArPlantMesh_NumFaces(this.m_cptr);
            }
        }

        public unsafe Int32 NumNodes
        {
            get
            {
                return Module1.CArPlantMesh_NumNodes(this.m_cptr);
            }
        }

        public unsafe Int32 Order
        {
            get
            {
                return Module1.CArPlantMesh_Order(this.m_cptr);
            }
        }

        /// <summary>
        /// Fills a new FaceIndices through its pointer; iIndex goes to the native call without a
        /// range check here.
        /// </summary>
        public unsafe FaceIndices Face(Int32 iIndex)
        {
            FaceIndices result = new FaceIndices();
            Module1.CArPlantMesh_Face(this.m_cptr, iIndex, result.GetPtr());
            return result;
        }

        /// <summary>
        /// Returns a new ArNxtColor on each read, filled by the native getter.
        /// </summary>
        public unsafe ArNxtColor Color
        {
            get
            {
                ArNxtColor localColor = new ArNxtColor();
                Module1.CArPlantMesh_Color(this.m_cptr, localColor.GetPtr());
                return localColor;
            }
        }

        public unsafe Int32 Texture
        {
            get
            {
                return Module1.CArPlantMesh_Texture(this.m_cptr);
            }
        }

        #region Overrides
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing == true)
            {
                this.FreeMeshSuppressFinalize();
            }
            else
            {
                this.FreeMeshOnFinalize();
            }
        }

        /// <summary>
        /// Calls Dispose(true), which releases and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
