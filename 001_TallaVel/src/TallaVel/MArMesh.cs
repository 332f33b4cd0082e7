#pragma warning disable 1591

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{

	/// <summary>
	///  An ArMesh represents a 3D object. MArMesh is the .NET wrapper for ArMesh.
	///  </summary>
	public partial class MArMesh : IArMesh, IDisposable
	{
		/// <summary>
		/// m_ptr is the writable pointer and meshConstPointer the read pointer; const wraps leave
		/// m_ptr null.
		/// </summary>
		internal unsafe CArMesh* m_ptr;
		internal unsafe CArMesh* meshConstPointer;
		internal Object m_pOwnerObject;
		internal bool m_bDoDelete;

		public enum kMaterialParent
		{
			/// <summary>
			/// Negative values, so they can share a field with non-negative material indices.
			/// </summary>
			kParent = -2,
			kParentAlternate = -3
		};

		protected unsafe MArMesh(System.ValueType s)
		{
			m_ptr = null;
			meshConstPointer = null;
		}

		/// <summary>
		/// Read-only wrap: m_ptr stays null and the mesh is never freed by this wrapper.
		/// </summary>
		internal unsafe MArMesh(CArMesh* ptr, Object owner)
		{ // to wrap a native pointer that was returned from a function
            meshConstPointer = ptr;
            m_ptr = null;
            m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArMesh(CArMesh* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            meshConstPointer = ptr;
            m_pOwnerObject = null;
		}

		internal unsafe MArMesh(CArMesh* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            meshConstPointer = ptr;
            m_pOwnerObject = owner;
		}


		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(CArMesh* cptr, CArMesh* ptr)
		{
			meshConstPointer = cptr;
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
				return (IntPtr)meshConstPointer;
			}
		}

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArMesh WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			// A null native pointer gives a null wrapper; isConst overrides doDelete.
			if (ptr == IntPtr.Zero)
				return null;

			if (isConst)
				return new MArMesh((CArMesh*)(ptr.ToPointer()), (object)null);
			else
				return new MArMesh((CArMesh*)(ptr.ToPointer()), doDelete, (object)null);
		}



		public int AddSphere(
			  ref ArNxt3dPoint pCenter // reference to a 3dpoint
			 , double dRadius // radius of the sphere which we are constructing
		)
		{
			// The double-precision centre becomes single precision and the radius is cast to
			// float, so both lose precision beyond float range.
			ArNxt3fPoint v_centerFloat = new ArNxt3fPoint(pCenter);

			return  AddSphere(ref v_centerFloat, (float)dRadius);
		}

		//
		// Destructor and etc...
		//
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// Managed and unmanaged resources are released.
				DisposeNative();
			}
			else
			{
				// Only unmanaged resources are released.
				FinalizeNative();
			}
		}

		/// <summary>
		/// Called by users of this class to actively release the native memory.
		/// </summary>
		public void Dispose()
		{
			// SuppressFinalize runs only after Dispose(true) returns; if that throws, the
			// finaliser still runs.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

#pragma warning restore 1591
