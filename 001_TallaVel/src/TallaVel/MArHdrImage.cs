/*
 * Wraps a native CArHdrImage and, unlike MArDoc or MArToolkit, can also create one. Its public
 * constructor allocates native memory, runs the native constructor on it and takes ownership. The
 * other constructors and WrapNativePointer wrap an existing pointer, either as a read-only view or
 * as a mutable object that may own it. FileName reads a wide string stored at the very start of
 * the native object. Disposal runs the native destructor and then frees the block, but only when
 * m_ptr is set and the wrapper owns it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public class MArHdrImage : IArHdrImage, IDisposable
	{
		public enum kProjection
		{
			kEquiRectangular = 2,
			kLightProbe = 1,
			kUnKnown = 0
		}

		internal unsafe CArHdrImage* m_ptr;

		internal unsafe CArHdrImage* ConstPointer;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		public unsafe MArHdrImage()
		{
			// Ownership is claimed before allocation. If the native constructor throws, the
			// finally block frees the raw 1056-byte block so it does not leak. If allocation
			// returns null, both pointers stay null and disposal has nothing to free.
			m_bDoDelete = true;
			CArHdrImage* tmpExpr;
			CArHdrImage* pNativeObj = (CArHdrImage*)Module1.AllocateNativeMemory(unchecked((ulong)1056));
			bool ctorSucceeded = false;
			try
			{
				tmpExpr = (pNativeObj != null) ? Module1.CArHdrImage_Ctor(pNativeObj) : null;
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

		protected unsafe MArHdrImage(ValueType s)
		{
			m_ptr = null;
			ConstPointer = null;
		}

		internal unsafe MArHdrImage(CArHdrImage* ptr, object owner)
		{
			ConstPointer = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArHdrImage(CArHdrImage* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArHdrImage(CArHdrImage* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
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

		internal unsafe void SetPointers(CArHdrImage* cptr, CArHdrImage* ptr)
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
			CArHdrImage* tmpExpr = m_ptr;
			// The destructor must run before FreeNative; freeing first would leave the destructor
			// working on released memory.
			if (tmpExpr != null && m_bDoDelete)
			{
				CArHdrImage* pObjectToDelete = tmpExpr;
				Module1.CArHdrImage_Dtor(pObjectToDelete);
				Module1.FreeNative((void*)pObjectToDelete);
			}
			m_bDoDelete = false;
			m_ptr = null;
			ConstPointer = null;
			GC.SuppressFinalize(this);
		}

		private unsafe void FinalizeNative()
		{
			CArHdrImage* tmpExpr = m_ptr;
			if (tmpExpr != null && m_bDoDelete)
			{
				CArHdrImage* pObjectToDelete = tmpExpr;
				Module1.CArHdrImage_Dtor(pObjectToDelete);
				Module1.FreeNative((void*)pObjectToDelete);
			}
			m_bDoDelete = false;
			m_ptr = null;
			ConstPointer = null;
		}

		public static unsafe MArHdrImage WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArHdrImage rval = null;
			if (ptr != IntPtr.Zero)
			{
				rval = ((!isConst) ? new MArHdrImage((CArHdrImage*)ptr.ToPointer(), doDelete, null) : new MArHdrImage((CArHdrImage*)ptr.ToPointer(), null));
			}
			return rval;
		}

		public unsafe string FileName
		{
			get {
				string result = null;
				unsafe
				{
					CArHdrImage* tmpExpr;
					checked
					{
						tmpExpr = ConstPointer;
					}
					// Reads the first UTF-16 unit of the object. Zero means there is no name and
					// the getter returns null; otherwise the string runs from the start of the
					// object to its terminating zero.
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
