/*
 * Wraps a native farm object for managed callers with two pointers: m_cptr for reads and m_ptr for
 * writes, where m_ptr stays null in read-only wrappers. The public constructor allocates and
 * builds a new native object that the wrapper owns. WrapNativePointer and the internal
 * constructors adopt an existing pointer, and m_bDoDelete records whether that pointer is owned.
 * Dispose routes through Dispose(bool) to DisposeNative when called explicitly and to
 * FinalizeNative otherwise.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
	public partial class MArFarm : IArFarm, IDisposable
	{
		internal unsafe CArFarm* m_ptr;

		internal unsafe CArFarm* m_cptr;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		public unsafe string JobFolder
		{
			get {
				// Reads a null-terminated UTF-16 string that starts 1028 bytes into the native
				// object; new string copies the characters, so the result outlives the native
				// object.
				return new string((char*)((long)(nint)m_cptr + 1028L));
			}
		}

		public unsafe nint InternalPointer
		{
			get {
				return new IntPtr(this.m_cptr);
			}
		}

		public unsafe MArFarm()
		{
			m_bDoDelete = true;
			CArFarm* ptr;
			// Allocates 2056 bytes for the farm; a null return leaves both pointers null instead
			// of throwing.
			CArFarm* ptr2 = (CArFarm*)Module1.AllocateNativeMemory(2056u);
			bool done = false;
			try {
				if ((nint)ptr2 != 0)
				{
					ptr = Module1.CreateFarm(ptr2);
					done = true;
				}
				else
				{
					ptr = null;
					done = true;
				}
			} catch {
				// Frees the raw block only if CreateFarm threw before construction finished, then
				// rethrows the original exception.
				if (!done) { Module1.___CxxCallUnwindDelDtor(&Module1.FreeNative, ptr2); }
				throw;
			}
			m_ptr = ptr;
			m_cptr = ptr;
		}

		protected unsafe MArFarm(ValueType s)
		{
			m_ptr = null;
			m_cptr = null;
		}

		public static unsafe MArFarm WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			// A zero pointer yields null; isConst gives a non-owning read-only wrapper and ignores
			// doDelete; otherwise doDelete decides whether this wrapper frees the object.
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			if (isConst)
			{
				return new MArFarm((CArFarm*)ptr.ToPointer(), null);
			}
			return new MArFarm((CArFarm*)ptr.ToPointer(), doDelete, null);
		}

		internal unsafe MArFarm(CArFarm* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArFarm(CArFarm* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArFarm(CArFarm* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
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

		internal unsafe void SetPointers(CArFarm* cptr, CArFarm* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
		{
			// Adopts ptr only when neither pointer is set yet and ptr is nonzero; bConstOnly keeps
			// m_ptr null, so the wrapper stays read-only.
			if ((nint)m_cptr == 0 && (nint)m_ptr == 0 && !(ptr == IntPtr.Zero))
			{
				m_cptr = (CArFarm*)ptr.ToPointer();
				if (!bConstOnly)
				{
					m_ptr = (CArFarm*)ptr.ToPointer();
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeNative();
			}
			else {
				FinalizeNative();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
