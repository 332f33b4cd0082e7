/*
 * Owns or views a native temporary-folder object whose path string starts at offset 0 of the
 * native block. The public constructor allocates and constructs a folder that this wrapper owns.
 * Wrappers built with handleDelete false, such as the ones from MArToolkit.TempFolder, view memory
 * they don't free. Disposing an owned folder first calls the native Clear and then frees the
 * memory with ArNxt_Free.
 */
using System.Runtime.InteropServices;

namespace TallaVel
{
	public class MArTempFolder : IArTempFolder, System.IDisposable
	{
		[DllImport("ArNxtToolkit", EntryPoint = "ArNxt_Free", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe void _mtDel(void* ptr);
		[DllImport("ArNxtToolkit", EntryPoint = "ArTempFolder_Construct", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe CArTempFolder* _cn_ctor(CArTempFolder* pThis);
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe void ArToolkit_CArTempFolder_Clear_api(CArTempFolder* pThis);

		internal unsafe CArTempFolder* m_ptr;
		internal unsafe CArTempFolder* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;
		/// <summary>
		/// Owns what it creates (m_bDoDelete true); if MallocHelper.Alloc returns null, both
		/// pointers stay null.
		/// </summary>
		public MArTempFolder()
		{
			m_bDoDelete = true;
			unsafe
			{
				CArTempFolder* cptr;
				{
					CArTempFolder* temp = (CArTempFolder*)MallocHelper.Alloc(sizeof(CArTempFolder));
					bool __moveon = false;
					try
					{
						if (temp != null)
						{
							cptr = _cn_ctor(temp);
							__moveon = true;
						}
						else
						{
							cptr = null;
							__moveon = true;
						}
					}
					finally
					{
						// __moveon stays false only when _cn_ctor throws; the raw block is then
						// handed to the unwind helper with _mtDel.
						if (!__moveon)
							CppHelpers.__CxxCallUnwindDelDtor((delegate*<void*, void>)&_mtDel, temp);
					}
				}
				m_ptr = cptr;
				m_cptr = cptr;
			}
		}
		protected MArTempFolder(System.ValueType s)
		{
			unsafe
			{
				m_ptr = null;
				m_cptr = null;
			}
		}

		/// <summary>
		/// Read-only view: m_ptr stays null, so Clear and the free are never reached for it.
		/// </summary>
		internal unsafe MArTempFolder(CArTempFolder* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArTempFolder(CArTempFolder* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}
		internal unsafe MArTempFolder(CArTempFolder* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete, object owner)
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
		internal unsafe void SetPointers(CArTempFolder* cptr, CArTempFolder* ptr)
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
				m_cptr = (CArTempFolder*)ptr;
				if (!bConstOnly)
				{
					m_ptr = (CArTempFolder*)ptr;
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
			CArTempFolder* localCopy = m_ptr;
			// Clear runs on the still-valid object before _mtDel releases its memory; reversing
			// the two would call Clear on freed memory.
			if ( localCopy != null && m_bDoDelete )
			{
				CArTempFolder* pThis = localCopy;
				ArToolkit_CArTempFolder_Clear_api(pThis);
				_mtDel(localCopy);
			}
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
			CArTempFolder* localCopy = m_ptr;
			if (localCopy != null && m_bDoDelete)
			{
				CArTempFolder* pThis = localCopy;
				ArToolkit_CArTempFolder_Clear_api(pThis);
				_mtDel(localCopy);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		public static unsafe MArTempFolder WrapNativePointer(System.IntPtr ptr,
										[MarshalAs(UnmanagedType.I1)] bool isConst,
										[MarshalAs(UnmanagedType.I1)] bool doDelete)
		{
			// A zero address yields null; a const wrapper never owns the folder.
			if( ptr == System.IntPtr.Zero)
				return null;

			if (isConst)
			{
				return new MArTempFolder((CArTempFolder*)ptr, null);
			}
			else
			{
				return new MArTempFolder((CArTempFolder*)ptr, doDelete, null);
			}
		}
		public unsafe string Path
		{
			get 
			{
				// Reads the UTF-16 string at the start of the native block; an empty string gives
				// null, not "".
				if(0!=*(ushort*)(nint)m_cptr)
				{ return new string((char*)m_cptr); }
				return null;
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
