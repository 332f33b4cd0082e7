#pragma warning disable 1591

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{

	/// <summary>
	/// Used to provide access to a shared resource.
	/// </summary>
	public class MArSpinlock : IArSpinlock, IDisposable
	{
		/// <summary>
		/// m_ptr is the writable pointer and spinlockConstPointer the read pointer; const wraps
		/// leave m_ptr null.
		/// </summary>
		internal unsafe CArSpinlock* m_ptr;
		internal unsafe CArSpinlock* spinlockConstPointer;
		internal Object m_pOwnerObject;
		internal bool m_bDoDelete;

		protected unsafe MArSpinlock(System.ValueType s)
		{
			m_ptr = null;
			spinlockConstPointer = null;
		}


		/// <summary>
		/// Read-only wrap: m_ptr stays null; Acquire works through spinlockConstPointer.
		/// </summary>
		internal unsafe MArSpinlock(CArSpinlock* ptr, Object owner)
		{ // to wrap a native pointer that was returned from a function
            spinlockConstPointer = ptr;
            m_ptr = null;
            m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArSpinlock(CArSpinlock* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            spinlockConstPointer = ptr;
            m_pOwnerObject = null;
		}

		internal unsafe MArSpinlock(CArSpinlock* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            spinlockConstPointer = ptr;
            m_pOwnerObject = owner;
		}


		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(CArSpinlock* cptr, CArSpinlock* ptr)
		{
			spinlockConstPointer = cptr;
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
				return (IntPtr)spinlockConstPointer;
			}
		}
		/// <summary>
		/// Frees only when this wrapper owns a non-null native spinlock, then clears both pointers
		/// and the flag so a second dispose does nothing.
		/// </summary>
		private unsafe void ReleaseNativeAndSuppressFinalize() { var nativePointer = m_ptr; if (nativePointer != null && m_bDoDelete) { Module1.FreeNative(nativePointer); } m_bDoDelete = false; m_ptr = null; spinlockConstPointer = null; GC.SuppressFinalize(this); }

		/// <summary>
		/// Same release as above without SuppressFinalize, for the finaliser path where that call
		/// has no use.
		/// </summary>
		private unsafe void ReleaseNative() { var nativePointer = m_ptr; if (nativePointer != null && m_bDoDelete) { Module1.FreeNative(nativePointer); } m_bDoDelete = false; m_ptr = null; spinlockConstPointer = null; }

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArSpinlock WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			// A null native pointer gives a null wrapper.
			if (ptr == IntPtr.Zero)
				return null;

			// isConst overrides doDelete; a const wrap never frees the spinlock.
			if (isConst)
				return new MArSpinlock((CArSpinlock*)ptr.ToPointer(), (object)null);
			else
				return new MArSpinlock((CArSpinlock*)ptr.ToPointer(), doDelete, (object)null);
		}

		/// <summary>
		/// Acquires the lock.
		/// </summary>
		/// <param name="iSpin"> number of spins. </param>
		/// <param name="msSleep"> number of milliseconds to sleep for. </param>
		public  unsafe void Acquire( int iSpin,  int msSleep)
		{
			// Works through spinlockConstPointer, which every wrap sets.
			Module1.ArAcquireSpinlock(spinlockConstPointer, iSpin, msSleep);
		}

		/// <summary>
		/// Acquires the lock, sleeping for one millisecond.
		/// </summary>
		/// <param name="iSpin"> number of spins. </param>
		public  unsafe void Acquire( int iSpin)
		{
			// Same as Acquire(iSpin, 1): each wait sleeps one millisecond.
			Module1.ArAcquireSpinlock(spinlockConstPointer, iSpin, 1);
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
				// Managed and unmanaged resources are released.

				{ ReleaseNativeAndSuppressFinalize(); }
			}
			else
			{
				// Only unmanaged resources are released.

				{ ReleaseNative(); }
			}
		}

		///
		/// Called by users of this class to actively release the native memory.
		///
		public void Dispose()
		{
			// Release the managed and unmanaged resources used by this
			// ArSpinlock instance.
			Dispose(true);
			// Tell the system that the ArSpinlock instance is now dead
			// and the Finaliser need not be run on it.
			GC.SuppressFinalize(this);
		}


	}

}

#pragma warning restore 1591
