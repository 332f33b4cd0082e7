/*
 * Wraps a native legacy library object with a current node (ThisNode) and the movement calls Next,
 * Child, Parent and Leaf. Each movement call passes to a Module1 function and returns its int
 * result. Those calls, Close and the ThisNode setter need the writable pointer m_ptr and throw
 * ConstException on read-only wrappers. The ThisNode getter and Key read through m_cptr instead.
 * Releasing an owned object runs FinalizeLegacyLib before FreeNative.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
	public partial class MArLegacyLib : IArLegacyLib, IDisposable
	{
		internal unsafe CArLegacyLib* m_ptr;

		internal unsafe CArLegacyLib* m_cptr;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		public unsafe int ThisNode
		{
			get {
				return Module1.LegacyLibThisNode(m_cptr);
			}
			set {
				CArLegacyLib* ptr = (CArLegacyLib*)m_ptr;
				if ((nint)ptr == 0)
				{
					// Setting the current node needs a writable wrapper.
					throw new MIROZO.ConstException("MArLegacyLib", "SetThis");
				}
				Module1.LegacyLibSetThisNode(ptr, value);
			}
		}

		public unsafe string Key
		{
			get {
				// new string copies the null-terminated key from LegacyLibKey, so later native
				// changes do not show in the returned string.
				return new string(Module1.LegacyLibKey(m_cptr));
			}
		}

		public unsafe nint InternalPointer
		{
			get {
				return new IntPtr(this.m_cptr);
			}
		}

		public unsafe MArLegacyLib()
		{
			m_bDoDelete = true;
			CArLegacyLib* ptr;
			// A failed allocation leaves both pointers null, so later calls pass null to native
			// code.
			CArLegacyLib* ptr2 = (CArLegacyLib*)Module1.AllocateNativeMemory((uint)sizeof(CArLegacyLib));
			bool done = false;
			try {
				if ((nint)ptr2 != 0)
				{
					ptr = Module1.CreateLegacyLib(ptr2);
					done = true;
				}
				else
				{
					ptr = null;
					done = true;
				}
			} catch {
				// Releases the raw block only when CreateLegacyLib threw before it finished.
				if (!done) { Module1.___CxxCallUnwindDelDtor(&Module1.FreeNative, ptr2); }
				throw;
			}
			m_ptr = ptr;
			m_cptr = ptr;
		}

		protected unsafe MArLegacyLib(ValueType s)
		{
			m_ptr = null;
			m_cptr = null;
		}

		public static unsafe MArLegacyLib WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			if (isConst)
			{
				// Read-only and non-owning: m_ptr stays null, so Close, ThisNode's setter and the
				// movement calls all throw.
				return new MArLegacyLib((CArLegacyLib*)ptr.ToPointer(), null);
			}
			return new MArLegacyLib((CArLegacyLib*)ptr.ToPointer(), doDelete, null);
		}

		internal unsafe MArLegacyLib(CArLegacyLib* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArLegacyLib(CArLegacyLib* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArLegacyLib(CArLegacyLib* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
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

		internal unsafe void SetPointers(CArLegacyLib* cptr, CArLegacyLib* ptr)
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
			// Adopts ptr only when neither pointer is set and ptr is nonzero; bConstOnly leaves
			// m_ptr null.
			if ((nint)m_cptr == 0 && (nint)m_ptr == 0 && !(ptr == IntPtr.Zero))
			{
				m_cptr = (CArLegacyLib*)ptr.ToPointer();
				if (!bConstOnly)
				{
					m_ptr = (CArLegacyLib*)ptr.ToPointer();
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		private unsafe void DisposeNative()
		{
			CArLegacyLib* ptr = (CArLegacyLib*)m_ptr;
			if (ptr != null)
			{
				// FinalizeLegacyLib runs while the memory is still allocated; FreeNative then
				// releases the block, so reversing the two would hand freed memory to
				// FinalizeLegacyLib.
				if (m_bDoDelete)
				{
					Module1.FinalizeLegacyLib(ptr);
					Module1.FreeNative(ptr);
				}
			}
			// Pointers and flag are cleared even when nothing was freed, so a repeated Dispose is
			// a no-op.
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
			global::System.GC.SuppressFinalize(this);
		}

		private unsafe void FinalizeNative()
		{
			CArLegacyLib* ptr = (CArLegacyLib*)m_ptr;
			if (ptr != null)
			{
				if (m_bDoDelete)
				{
					// Same two-step release as DisposeNative, on the non-disposing path.
					Module1.FinalizeLegacyLib(ptr);
					Module1.FreeNative(ptr);
				}
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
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

		/// <summary>
		/// Close needs a writable wrapper and leaves both pointers set, so the wrapper still has to
		/// be disposed afterwards.
		/// </summary>
		public unsafe void Close()
		{
			CArLegacyLib* ptr = (CArLegacyLib*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArLegacyLib", "Close");
			}
			Module1.LegacyLibClose(ptr);
		}

		/// <summary>
		/// Next, Child, Parent and Leaf all require m_ptr and return the native int unchanged.
		/// </summary>
		public unsafe int Next()
		{
			CArLegacyLib* ptr = (CArLegacyLib*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArLegacyLib", "Next");
			}
			return Module1.LegacyLibNext(ptr);
		}

		public unsafe int Child()
		{
			CArLegacyLib* ptr = (CArLegacyLib*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArLegacyLib", "Child");
			}
			return Module1.LegacyLibChild(ptr);
		}

		public unsafe int Parent()
		{
			CArLegacyLib* ptr = (CArLegacyLib*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArLegacyLib", "Parent");
			}
			return Module1.LegacyLibParent(ptr);
		}

		public unsafe int Leaf()
		{
			CArLegacyLib* ptr = (CArLegacyLib*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArLegacyLib", "Leaf");
			}
			return Module1.LegacyLibLeaf(ptr);
		}
	}
}
