/*
 * Wraps the native toolkit. The public constructor creates it with a weak GC handle to this
 * wrapper, so native callbacks can find it. Read members work on m_cptr at fixed byte offsets: the
 * texture path string at 24 and an embedded temp folder at 544. ColorTempToRGB loads m_ptr first
 * and throws MIROZO.ConstException when it is null, as on read-only wrappers.
 */
using System.Runtime.InteropServices;

namespace TallaVel
{
	public partial class MArToolkit : IArToolkit, System.IDisposable
	{
		[DllImport("ArNxtToolkit", EntryPoint = "ArToolkit_Delete", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe void _mtDel(void* ptr);

		internal unsafe CArToolkit* m_ptr;
		internal unsafe CArToolkit* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;
		public MArToolkit()// called from .net, initializer for members if any, passes ref to me for .net to hold for callbacks
		{
			m_bDoDelete = true;
			unsafe
			{
				CNativeArToolkit* cptr;
				{
					// 1608 bytes for the native toolkit, which receives a handle to this for callbacks. If
					// _cn_ctor throws, the block is released through _mtDel.
					CNativeArToolkit* temp = (CNativeArToolkit*)MallocHelper.Alloc(sizeof(CNativeArToolkit));
					bool __moveon = false;
					try
					{
						if (temp != null)
						{
							// A weak handle lets the native object look up this wrapper, but the
							// handle alone does not keep the wrapper from being collected.
							cptr = _cn_ctor(temp, GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak)));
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
						if (!__moveon)
							CppHelpers.__CxxCallUnwindDelDtor((delegate*<void*, void>)&_mtDel, temp);
					}
				}
				m_ptr = (CArToolkit*)cptr;
				m_cptr = (CArToolkit*)cptr;
			}
		}
		protected MArToolkit(System.ValueType s)
		{
			unsafe
			{
				m_ptr = null;
				m_cptr = null;
			}
		}

		/// <summary>
		/// Read-only view: m_ptr stays null and m_bDoDelete is false.
		/// </summary>
		internal unsafe MArToolkit(CArToolkit* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArToolkit(CArToolkit* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}
		internal unsafe MArToolkit(CArToolkit* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete, object owner)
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
		internal unsafe void SetPointers(CArToolkit* cptr, CArToolkit* ptr)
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
				m_cptr = (CArToolkit*)ptr;
				if (!bConstOnly)
				{
					m_ptr = (CArToolkit*)ptr;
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

		public static unsafe MArToolkit WrapNativePointer(System.IntPtr ptr,
										[MarshalAs(UnmanagedType.I1)] bool isConst,
										[MarshalAs(UnmanagedType.I1)] bool doDelete)
		{
			// A zero address yields null; a const wrapper never owns the toolkit.
			if( ptr == System.IntPtr.Zero)
				return null;

			if (isConst)
			{
				return new MArToolkit((CArToolkit*)ptr, null);
			}
			else
			{
				return new MArToolkit((CArToolkit*)ptr, doDelete, null);
			}
		}
		/// <summary>
		/// The values are distinct powers of two.
		/// </summary>
		public enum kResolveTexture
		{
			kUseLink = 4,
			kUpdateEmbed = 2,
			kLinkResolved = 1,
		};
		public unsafe ArNxtColor ColorTempToRGB(float fTemp)
		{
			CArToolkit* pThis = m_ptr;
			if( !(0 != (nint)pThis) )
			{ throw new MIROZO.ConstException("MArToolkit","ColorTempToRGB"); }
			return default(ArNxtColor);
		}
		public unsafe string TexturePath
		{
			get 
			{
				// A UTF-16 string 24 bytes into the native toolkit; an empty string gives null.
				char* path = (char*)((nint)m_cptr + 24);
				if(0!=*(ushort*)path)
				{ return new string(path); }
				return null;
			}
		}
		public unsafe MArTempFolder TempFolder
		{
			// Each read builds a new wrapper over the folder embedded 544 bytes into the toolkit.
			// Because handleDelete is false, disposing that wrapper frees nothing, and it is
			// usable only while the toolkit's native block lives.
			get { return new MArTempFolder((CArTempFolder*)((nint)m_cptr + 544), false); }
		}
		[DllImport("ArNxtToolkit", EntryPoint = "ArToolkit_Construct", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe CNativeArToolkit* _cn_ctor(CNativeArToolkit* pThis, System.IntPtr pDOM);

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
