/*
 * Wraps a native CArTempFolder whose only exposed value is Path, a wide string stored at the start
 * of the native object. The public constructor allocates a 520-byte block, runs the native
 * constructor in it and owns the result. The internal constructors and WrapNativePointer instead
 * wrap an existing pointer, either read-only through ConstPointer or mutable through m_ptr with an
 * optional delete flag. Dispose, or the non-disposing path, destroys and frees the object only
 * when the wrapper owns it, then nulls both pointers.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public class MArTempFolder : IArTempFolder, IDisposable
	{
		internal unsafe CArTempFolder* m_ptr;

		internal unsafe CArTempFolder* ConstPointer;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		public unsafe MArTempFolder()
		{
			m_bDoDelete = true;
			CArTempFolder* tmpExpr;
			// The try/finally returns the raw memory if the native constructor throws. A null
			// allocation simply leaves the wrapper with null pointers and m_bDoDelete still true,
			// which disposal tolerates because it checks m_ptr first.
			CArTempFolder* pNativeObj = (CArTempFolder*)Module1.AllocateNativeMemory(unchecked((ulong)520));
			bool ctorSucceeded = false;
			try
			{
				tmpExpr = (pNativeObj != null) ? Module1.CArTempFolder_Ctor(pNativeObj) : null;
				ctorSucceeded = true;
			}
			finally
			{
				if (!ctorSucceeded)
				{
					Module1.FreeNative((void*)pNativeObj);
				}
			}
			m_ptr = tmpExpr;
			ConstPointer = tmpExpr;
		}

		protected unsafe MArTempFolder(ValueType s)
		{
			m_ptr = null;
			ConstPointer = null;
		}

		/// <summary>
		/// Read-only view: Path still works through ConstPointer, but this wrapper never destroys
		/// the folder object.
		/// </summary>
		internal unsafe MArTempFolder(CArTempFolder* ptr, object owner)
		{
			ConstPointer = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArTempFolder(CArTempFolder* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArTempFolder(CArTempFolder* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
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

		internal unsafe void SetPointers(CArTempFolder* cptr, CArTempFolder* ptr)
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
			CArTempFolder* tmpExpr = m_ptr;
			// Runs the native destructor, then releases the storage. Calling ReleaseOwnership
			// beforehand skips both steps.
			if (tmpExpr != null && m_bDoDelete)
			{
				CArTempFolder* pObjectToDelete = tmpExpr;
				Module1.CArTempFolder_Dtor(pObjectToDelete);
				Module1.FreeNative((void*)pObjectToDelete);
			}
			m_bDoDelete = false;
			m_ptr = null;
			ConstPointer = null;
			GC.SuppressFinalize(this);
		}

		private unsafe void FinalizeNative()
		{
			CArTempFolder* tmpExpr = m_ptr;
			if (tmpExpr != null && m_bDoDelete)
			{
				CArTempFolder* pObjectToDelete = tmpExpr;
				Module1.CArTempFolder_Dtor(pObjectToDelete);
				Module1.FreeNative((void*)pObjectToDelete);
			}
			m_bDoDelete = false;
			m_ptr = null;
			ConstPointer = null;
		}

		public static unsafe MArTempFolder WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArTempFolder rval = null;
			if (ptr != IntPtr.Zero)
			{
				rval = ((!isConst) ? new MArTempFolder((CArTempFolder*)ptr.ToPointer(), doDelete, null) : new MArTempFolder((CArTempFolder*)ptr.ToPointer(), null));
			}
			return rval;
		}

		public unsafe string Path
		{
			get {
				string result = null;
				unsafe
				{
					CArTempFolder* tmpExpr;
					checked
					{
						tmpExpr = ConstPointer;
					}
					// An empty Path returns null, not an empty string; a first character of zero
					// ends the getter before any copy is made.
					if (*(ushort*)tmpExpr != 0)
					{
						result = new string((char*)tmpExpr);
					}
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
