/*
 * Wraps a native _AR_DIB_INFO structure in a managed object that either borrows the pointer or
 * owns it. Each wrapper keeps two pointers. ConstPointer is used for reads and exposed by
 * InternalPointer, while m_ptr is the only pointer that disposal frees. WrapNativePointer and the
 * internal constructors choose between these modes, and ReleaseOwnership or SetDoDeleteFlag can
 * later turn freeing off. Dispose frees the structure through Module1.delete only when m_ptr is
 * non-null and m_bDoDelete is set, then clears both pointers so a second Dispose does nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public class MAR_DIB_INFO : IAR_DIB_INFO, IDisposable
	{
		/// <summary>
		/// Writable pointer. It stays null in a read-only view, so such a view can never free the
		/// structure.
		/// </summary>
		internal unsafe _AR_DIB_INFO* m_ptr;

		internal unsafe _AR_DIB_INFO* ConstPointer;

		/// <summary>
		/// Stores the owner passed in. Holding the reference keeps that object reachable by the
		/// garbage collector for as long as this wrapper is.
		/// </summary>
		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		protected unsafe MAR_DIB_INFO(ValueType s)
		{
			m_ptr = null;
			ConstPointer = null;
		}

		/// <summary>
		/// Read-only view: only ConstPointer is set and deletion is off.
		/// </summary>
		internal unsafe MAR_DIB_INFO(_AR_DIB_INFO* ptr, object owner)
		{
			ConstPointer = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		/// <summary>
		/// Mutable wrapper; handleDelete decides whether Dispose frees the structure.
		/// </summary>
		internal unsafe MAR_DIB_INFO(_AR_DIB_INFO* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MAR_DIB_INFO(_AR_DIB_INFO* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = owner;
		}

		/// <summary>
		/// Clears only the delete flag. Both pointers stay valid, so the wrapper remains usable,
		/// but Dispose will no longer free the native memory.
		/// </summary>
		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(_AR_DIB_INFO* cptr, _AR_DIB_INFO* ptr)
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

		private unsafe void DisposeNative()
		{
			_AR_DIB_INFO* tmpExpr = m_ptr;
			// Frees only an owned, writable pointer. The flag and pointers are cleared either way,
			// so later calls are no-ops.
			if (tmpExpr != null && m_bDoDelete)
			{
				_AR_DIB_INFO* pobj = tmpExpr;
				Module1.delete((void*)pobj);
			}
			m_bDoDelete = false;
			m_ptr = null;
			ConstPointer = null;
			GC.SuppressFinalize(this);
		}

		private unsafe void FinalizeNative()
		{
			// Same release as DisposeNative, used when is_disposing is false; unlike DisposeNative
			// it does not call GC.SuppressFinalize.
			_AR_DIB_INFO* tmpExpr = m_ptr;
			if (tmpExpr != null && m_bDoDelete)
			{
				_AR_DIB_INFO* pobj = tmpExpr;
				Module1.delete((void*)pobj);
			}
			m_bDoDelete = false;
			m_ptr = null;
			ConstPointer = null;
		}

		public static unsafe MAR_DIB_INFO WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MAR_DIB_INFO rval = null;
			if (ptr != IntPtr.Zero)
			{
				rval = ((!isConst) ? new MAR_DIB_INFO((_AR_DIB_INFO*)ptr.ToPointer(), doDelete, null) : new MAR_DIB_INFO((_AR_DIB_INFO*)ptr.ToPointer(), null));
			}
			return rval;
		}

		/// <summary>
		/// Returns m_ptr, not ConstPointer. For a view made with isConst true, InternalPointer
		/// gives the address while Header gives IntPtr.Zero.
		/// </summary>
		public unsafe IntPtr Header
		{
			get {
				IntPtr result;
				checked
				{
					IntPtr intPtr = new IntPtr(m_ptr);
					result = intPtr;
				}
				return result;
			}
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
