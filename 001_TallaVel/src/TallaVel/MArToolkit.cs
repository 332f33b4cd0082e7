/*
 * Wraps a native CArToolkit in a managed object with the shared pair of pointers: ConstPointer for
 * reads and InternalPointer, and m_ptr plus m_bDoDelete for ownership. WrapNativePointer chooses
 * between a borrowed read-only view and a mutable wrapper that may own the toolkit.
 * ReleaseOwnership can later drop that ownership. Dispose(true) calls DisposeNative and
 * Dispose(false) calls FinalizeNative.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public partial class MArToolkit : IArToolkit, IDisposable
	{
		/// <summary>
		/// How a texture is resolved; each way has its own value (kLinkResolved 1, kUpdateEmbed 2, kUseLink 4).
		/// </summary>
		public enum kResolveTexture
		{
			kUpdateEmbed = 2,
			kUseLink = 4,
			kLinkResolved = 1
		}

		internal unsafe CArToolkit* m_ptr;

		internal unsafe CArToolkit* ConstPointer;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		protected unsafe MArToolkit(ValueType s)
		{
			m_ptr = null;
			ConstPointer = null;
		}

		/// <summary>
		/// Borrowed view: m_ptr stays null and the delete flag is off; only ConstPointer is set.
		/// </summary>
		internal unsafe MArToolkit(CArToolkit* ptr, object owner)
		{
			ConstPointer = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArToolkit(CArToolkit* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArToolkit(CArToolkit* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = owner;
		}

		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		/// <summary>
		/// Replaces both pointers without touching the delete flag and without freeing what they
		/// pointed to before.
		/// </summary>
		internal unsafe void SetPointers(CArToolkit* cptr, CArToolkit* ptr)
		{
			ConstPointer = cptr;
			m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		public unsafe IntPtr InternalPointer
		{
			get {
				IntPtr result;
				checked
				{
					IntPtr intPtr = new IntPtr(ConstPointer);
					result = intPtr;
				}
				return result;
			}
		}

		public static unsafe MArToolkit WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArToolkit rval = null;
			// IntPtr.Zero yields null. isConst true makes a view and ignores doDelete.
			if (ptr != IntPtr.Zero)
			{
				rval = ((!isConst) ? new MArToolkit((CArToolkit*)ptr.ToPointer(), doDelete, null) : new MArToolkit((CArToolkit*)ptr.ToPointer(), null));
			}
			return rval;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool is_disposing)
		{
			if (is_disposing)
			{
				DisposeNative();
				return;
			}
			FinalizeNative();
		}

		public void Dispose()
		{
			Dispose(is_disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
