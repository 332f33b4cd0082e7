/*
 * Wraps a native document scanner pointer. There is no public constructor: instances come from
 * WrapNativePointer or the internal constructors. Those decide whether the wrapper is read-only
 * (m_ptr null) and whether it owns the block. Dispose frees an owned block through ArNxt_Free and
 * then nulls both pointers.
 */
using System.Runtime.InteropServices;

namespace TallaVel
{
	public class MArDocScanner : IArDocScanner, System.IDisposable
	{
		/// <summary>
		/// The native free routine that both dispose paths call for an owned scanner.
		/// </summary>
		[DllImport("ArNxtToolkit", EntryPoint = "ArNxt_Free", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe void _mtDel(void* ptr);

		internal unsafe CArDocScanner* m_ptr;
		internal unsafe CArDocScanner* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;

		protected MArDocScanner(System.ValueType s)
		{
			unsafe
			{
				m_ptr = null;
				m_cptr = null;
			}
		}

		/// <summary>
		/// Read-only view: m_ptr stays null and m_bDoDelete is false, so disposing it frees
		/// nothing.
		/// </summary>
		internal unsafe MArDocScanner(CArDocScanner* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArDocScanner(CArDocScanner* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}
		internal unsafe MArDocScanner(CArDocScanner* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete, object owner)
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
		internal unsafe void SetPointers(CArDocScanner* cptr, CArDocScanner* ptr)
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
			// Attaches only when both pointers are null and the address is nonzero; bConstOnly
			// true sets only m_cptr.
			if ( 0 == (nint)m_cptr && 0 == (nint)m_ptr && ptr != System.IntPtr.Zero)
			{
				m_cptr = (CArDocScanner*)ptr;
				if (!bConstOnly)
				{
					m_ptr = (CArDocScanner*)ptr;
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
				_mtDel(m_ptr);
			// Clearing the flag and pointers after the free makes repeated Dispose calls do
			// nothing.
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
				_mtDel(m_ptr);
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		public static unsafe MArDocScanner WrapNativePointer(System.IntPtr ptr,
										[MarshalAs(UnmanagedType.I1)] bool isConst,
										[MarshalAs(UnmanagedType.I1)] bool doDelete)
		{
			// A zero address yields null; a const wrapper never owns the scanner, even if doDelete
			// is true.
			if( ptr == System.IntPtr.Zero)
				return null;

			if (isConst)
			{
				return new MArDocScanner((CArDocScanner*)ptr, null);
			}
			else
			{
				return new MArDocScanner((CArDocScanner*)ptr, doDelete, null);
			}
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
