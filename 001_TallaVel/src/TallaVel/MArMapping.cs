#pragma warning disable 1591

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{

	/// <summary>
	/// An ArMapping is an object that captures the mapping of a texture or bump pattern to a surface.
	/// </summary>
	public class MArMapping : IArMapping, IDisposable
	{
		/// <summary>
		/// m_ptr is the writable pointer and mappingConstPointer the read pointer; const wraps
		/// leave m_ptr null.
		/// </summary>
		internal unsafe CArMapping* m_ptr;
		internal unsafe CArMapping* mappingConstPointer;
		internal Object m_pOwnerObject;
		internal bool m_bDoDelete;

		/// <summary>
		/// Mapping types
		/// </summary>
		public enum kType {
			kUnknown = 0, ///< Mapping unknown.
			kDefault = 1, ///< Use the default mapping type.
			kBox = 2, ///< Box mapping.
			kPlanar = 3, ///< Planar mapping.
			kCylindrical = 4, ///< Cylindrical mapping.
			kAzimuthal = 5, ///< Azimuthal mapping.
			kEquirectangular = 6, ///< Equirectangular mapping.
			kUV = 7, ///< Maps image by using the UV coordinates.
			kTiledSpherical = 8 ///< Tiled spherical mapping.
		};

		public unsafe MArMapping()
		{
			// Objects made by this constructor always own their native mapping.
			m_bDoDelete = true; // We always need to delete

			// A fixed 120-byte block is allocated and then built in place by the native call
			// below.
			CArMapping* memory = (CArMapping*)Module1.AllocateNativeMemory(120);
			CArMapping* ptr = null;

			try
			{
				// If allocation fails, both pointers stay null and no exception is thrown here.
				if (memory != null)
				{
					ptr = Module1.CArMapping_Constructor(memory);
				}
			}
			catch
			{
				// If construction throws, the raw block is freed before rethrowing so it does not
				// leak.
				Module1.FreeNative(memory);
				throw;
			}

			m_ptr = ptr;
			mappingConstPointer = ptr;
		}


		protected unsafe MArMapping(System.ValueType s)
		{
			m_ptr = null;
			mappingConstPointer = null;
		}

		/// <summary>
		/// Read-only wrap: m_ptr stays null and the mapping is never freed by this wrapper.
		/// </summary>
		internal unsafe MArMapping(CArMapping* ptr, Object owner)
		{ // to wrap a native pointer that was returned from a function
            mappingConstPointer = ptr;
            m_ptr = null;
            m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArMapping(CArMapping* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            mappingConstPointer = ptr;
            m_pOwnerObject = null;
		}

		internal unsafe MArMapping(CArMapping* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            mappingConstPointer = ptr;
            m_pOwnerObject = owner;
		}

		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(CArMapping* cptr, CArMapping* ptr)
		{
			mappingConstPointer = cptr;
			m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}
		protected void SetOwnerReference(Object owner)
		{
			m_pOwnerObject = owner;
		}


		/// <summary>
		///  For internal use only
		/// </summary>
		public unsafe IntPtr InternalPointer
		{
			get
			{
				return (IntPtr)mappingConstPointer;
			}
		}
		/// <summary>
		/// For an owned mapping, FinalizeMapping runs before the memory is freed; reversing the order
		/// would act on freed memory. Pointers and flag are then cleared so a repeat dispose does nothing.
		/// </summary>
		private unsafe void ReleaseNativeAndSuppressFinalize() { var nativePointer = m_ptr; if (nativePointer != null && m_bDoDelete) { CArMapping* mapping = nativePointer; Module1.FinalizeMapping(mapping); Module1.FreeNative(mapping); } m_bDoDelete = false; m_ptr = null; mappingConstPointer = null; GC.SuppressFinalize(this); }

		/// <summary>
		/// Finaliser-path twin of the method above, without SuppressFinalize.
		/// </summary>
		private unsafe void ReleaseNative() { var nativePointer = m_ptr; if (nativePointer != null && m_bDoDelete) { CArMapping* mapping = nativePointer; Module1.FinalizeMapping(mapping); Module1.FreeNative(mapping); } m_bDoDelete = false; m_ptr = null; mappingConstPointer = null; }

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArMapping WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			// A null native pointer gives a null wrapper; isConst overrides doDelete.
			if (ptr == IntPtr.Zero)
				return null;

			if (isConst)
				return new MArMapping((CArMapping*)ptr.ToPointer(), (object)null);
			else
				return new MArMapping((CArMapping*)ptr.ToPointer(), doDelete, (object)null);
		}

		public unsafe ArNxt3fPoint Origin
		{
			get
			{
				// Reads the point from the first floats of the native object through mappingConstPointer,
				// so a const wrap suffices.
				ArNxt3fPoint origin = default(ArNxt3fPoint); origin.Set((float*)mappingConstPointer); return origin;
			}
		}

		///////////////////////////////////////
		// Destructor and other methods here.
		///////////////////////////////////////

		///
		/// Called by Dispose and the finaliser.
		///
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseNativeAndSuppressFinalize();
			}
			else
			{
				ReleaseNative();
			}
		}

		/// <summary>
		/// Called by users of this class to actively release the native memory.
		/// </summary>
		public void Dispose()
		{
			// Release the managed and unmanaged resources used by this
			// ArMapping instance.
			Dispose(true);

			// Tell the system that the ArMapping instance is now dead
			// and the Finaliser need not be run on it.
			GC.SuppressFinalize(this);
		}
	}

}

#pragma warning restore 1591
