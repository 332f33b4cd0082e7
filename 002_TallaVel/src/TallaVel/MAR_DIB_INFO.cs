/*
 * Wraps a native DIB info block through two pointers: m_cptr for reads and m_ptr for writes and
 * freeing. WrapNativePointer and the internal constructors decide whether the block is writable
 * and whether this wrapper frees it. SetNativePointers can attach a block later to a wrapper that
 * was built empty. Header and Colors derive their addresses from m_ptr. Dispose frees the block
 * with CppHelpers.__OpDelete only when the wrapper owns it, and then nulls both pointers.
 */
using System.Runtime.InteropServices;

namespace TallaVel
{
	public class MAR_DIB_INFO : IAR_DIB_INFO, System.IDisposable
	{
		internal unsafe _AR_DIB_INFO* m_ptr;
		internal unsafe _AR_DIB_INFO* m_cptr;
		/// <summary>
		/// Holds a managed reference to the object that owns the native memory, so that object
		/// stays reachable while this wrapper is in use.
		/// </summary>
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;
		protected MAR_DIB_INFO(System.ValueType s)
		{
			unsafe
			{
				m_ptr = null;
				m_cptr = null;
			}
		}

		/// <summary>
		/// Read-only view: m_ptr stays null, so this wrapper never frees the block, Header returns
		/// IntPtr.Zero and Colors returns 40.
		/// </summary>
		internal unsafe MAR_DIB_INFO(_AR_DIB_INFO* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MAR_DIB_INFO(_AR_DIB_INFO* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}
		internal unsafe MAR_DIB_INFO(_AR_DIB_INFO* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete, object owner)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = owner;
		}

		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}
		internal unsafe void SetPointers(_AR_DIB_INFO* cptr, _AR_DIB_INFO* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
		}
		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.I1)] bool on)
		{
			m_bDoDelete = on;
		}
		[return: MarshalAs(UnmanagedType.I1)]
		protected unsafe bool SetNativePointers(System.IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool bConstOnly)
		{
			if ( 0 == (nint)m_cptr && 0 == (nint)m_ptr && ptr != System.IntPtr.Zero)
			{
				m_cptr = (_AR_DIB_INFO*)ptr;
				if (!bConstOnly)
				{
					m_ptr = (_AR_DIB_INFO*)ptr;
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		public unsafe System.IntPtr InternalPointer
		{
			get
			{
				System.IntPtr ptr = new System.IntPtr(m_cptr);
				return ptr;
			}
		}

		private unsafe void _Dispose()
		{
			// Call the appropriate methods to clean up 
			// unmanaged resources here. 
			if ( m_ptr != null && m_bDoDelete )
				CppHelpers.__OpDelete(m_ptr);
			// Clearing the flag and both pointers after freeing makes a second Dispose call a
			// no-op instead of a second delete.
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;

			// Note disposing has been done.
			System.GC.SuppressFinalize(this);
		}
		private unsafe void _FinalDispose()
		{
			// Call the appropriate methods to clean up 
			// unmanaged resources here. 
			if (m_ptr != null && m_bDoDelete)
				CppHelpers.__OpDelete(m_ptr);
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// A zero address yields null. isConst takes precedence over doDelete, so a const wrapper
		/// never frees the block whatever doDelete says.
		/// </summary>
		public static unsafe MAR_DIB_INFO WrapNativePointer(System.IntPtr ptr,
										[MarshalAs(UnmanagedType.I1)] bool isConst,
										[MarshalAs(UnmanagedType.I1)] bool doDelete)
		{
			if( ptr == System.IntPtr.Zero)
				return null;

			if (isConst)
			{
				return new MAR_DIB_INFO((_AR_DIB_INFO*)ptr, null);
			}
			else
			{
				return new MAR_DIB_INFO((_AR_DIB_INFO*)ptr, doDelete, null);
			}
		}
		public unsafe System.IntPtr Header
		{
			get { return new System.IntPtr(m_ptr); }
		}
		public unsafe nint Colors
		{
			// The address 40 bytes past the start of the writable block; when m_ptr is null this
			// is simply 40.
			get { return (nint)m_ptr + 40; }
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			if(disposing)
			{
				_Dispose();
			}
			else
			{
				_FinalDispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
