/*
 * Wraps a native CArDocScanner so managed code can hold it either as a borrowed view or as an
 * owned object. ConstPointer is what InternalPointer exposes, while m_ptr together with
 * m_bDoDelete decides whether disposal releases the native memory. WrapNativePointer picks between
 * the read-only and mutable constructors, and ReleaseOwnership or SetDoDeleteFlag can change
 * ownership before Dispose runs. Both disposal paths release the block with Module1.FreeNative and
 * then null both pointers.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public class MArDocScanner : IArDocScanner, IDisposable
	{
		internal unsafe CArDocScanner* m_ptr;

		internal unsafe CArDocScanner* ConstPointer;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		protected unsafe MArDocScanner(ValueType s)
		{
			m_ptr = null;
			ConstPointer = null;
		}

		/// <summary>
		/// Borrowed view: m_ptr stays null, so neither disposal path can free the scanner.
		/// </summary>
		internal unsafe MArDocScanner(CArDocScanner* ptr, object owner)
		{
			ConstPointer = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArDocScanner(CArDocScanner* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArDocScanner(CArDocScanner* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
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
		/// Sets the two pointers independently. Passing null for ptr turns the wrapper into a view
		/// that disposal will not free, even with the delete flag on.
		/// </summary>
		internal unsafe void SetPointers(CArDocScanner* cptr, CArDocScanner* ptr)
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
			CArDocScanner* tmpExpr = m_ptr;
			// Memory is released only for a non-null m_ptr with the flag set. For example, a
			// wrapper from WrapNativePointer(p, false, true) frees p, while one from
			// WrapNativePointer(p, true, true) frees nothing.
			if (tmpExpr != null && m_bDoDelete)
			{
				Module1.FreeNative((void*)tmpExpr);
			}
			m_bDoDelete = false;
			m_ptr = null;
			ConstPointer = null;
			GC.SuppressFinalize(this);
		}

		private unsafe void FinalizeNative()
		{
			CArDocScanner* tmpExpr = m_ptr;
			if (tmpExpr != null && m_bDoDelete)
			{
				Module1.FreeNative((void*)tmpExpr);
			}
			m_bDoDelete = false;
			m_ptr = null;
			ConstPointer = null;
		}

		public static unsafe MArDocScanner WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArDocScanner rval = null;
			if (ptr != IntPtr.Zero)
			{
				rval = ((!isConst) ? new MArDocScanner((CArDocScanner*)ptr.ToPointer(), doDelete, null) : new MArDocScanner((CArDocScanner*)ptr.ToPointer(), null));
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
