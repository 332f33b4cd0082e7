/*
 * Wraps a native instance object and exposes material flags, an alternate material and a color
 * through Module1 calls. Getters read through m_cptr, so they also work on read-only wrappers.
 * Setters use m_ptr and throw ConstException when it is null. The public constructor creates and
 * owns a new object, and WrapNativePointer adopts an existing one. On disposal the native memory
 * is freed only for an owned, writable pointer, and then both pointers are cleared.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TallaVel
{
	public partial class MArInstance : IArInstance, IDisposable
	{
		internal unsafe CArInstance* m_ptr;

		internal unsafe CArInstance* m_cptr;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		[SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool get_Material(int iID)
		{
			// Any positive result from HasMaterial becomes true; zero or a negative result becomes
			// false.
			int num = Module1.HasMaterial(m_cptr, iID);
			int result;
			if (num > 0)
			{
				result = 1;
			}
			else {
				result = 0;
			}
			return (byte)result != 0;
		}

		[SpecialName]
		public unsafe void set_Material(int iID, [MarshalAs(UnmanagedType.U1)] bool b)
		{
			CArInstance* ptr = (CArInstance*)m_ptr;
			if ((nint)ptr == 0)
			{
				// Read-only wrappers have m_ptr null and cannot change material flags.
				throw new MIROZO.ConstException("MArInstance", "setMaterial");
			}
			Module1.SetMaterial(ptr, iID, b ? 1 : 0);
		}

		public unsafe int AlternateMaterial
		{
			get {
				return Module1.GetAlternateMaterial(m_cptr);
			}
		}

		public unsafe nint InternalPointer
		{
			get {
				return new IntPtr(this.m_cptr);
			}
		}

		[SpecialName]
		public unsafe void set_AlternateMaterial(int iID, [MarshalAs(UnmanagedType.U1)] bool b)
		{
			CArInstance* ptr = (CArInstance*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArInstance", "setAlternateMaterial");
			}
			Module1.SetAlternateMaterial(ptr, iID, b ? 1 : 0);
		}

		public unsafe ArNxtColor Color
		{
			get {
				ArNxtColor result = default(ArNxtColor);
				Module1.GetColor(m_cptr, result.op_Implicit());
				return result;
			}
			set {
				// The color is written only through m_ptr, so a read-only wrapper throws here.
				if ((nint)m_ptr == 0)
				{
					throw new MIROZO.ConstException("MArInstance", "setColor");
				}
				Module1.SetColor(m_ptr, value.op_Implicit());
			}
		}

		public unsafe MArInstance()
		{
			m_bDoDelete = true;
			CArInstance* ptr;
			// The block is sized by sizeof(CArInstance); a failed allocation leaves both pointers
			// null.
			CArInstance* ptr2 = (CArInstance*)Module1.AllocateNativeMemory((uint)sizeof(CArInstance));
			bool done = false;
			try {
				if ((nint)ptr2 != 0)
				{
					ptr = Module1.CreateInstance(ptr2);
					done = true;
				}
				else
				{
					ptr = null;
					done = true;
				}
			} catch {
				// Releases the raw block only when CreateInstance threw before construction
				// finished.
				if (!done) { Module1.___CxxCallUnwindDelDtor(&Module1.FreeNative, ptr2); }
				throw;
			}
			m_ptr = ptr;
			m_cptr = ptr;
		}

		protected unsafe MArInstance(ValueType s)
		{
			m_ptr = null;
			m_cptr = null;
		}

		public static unsafe MArInstance WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			if (isConst)
			{
				// The const wrapper has m_ptr null and m_bDoDelete false, so every setter throws
				// and disposal never frees the object.
				return new MArInstance((CArInstance*)ptr.ToPointer(), null);
			}
			return new MArInstance((CArInstance*)ptr.ToPointer(), doDelete, null);
		}

		internal unsafe MArInstance(CArInstance* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArInstance(CArInstance* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArInstance(CArInstance* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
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

		internal unsafe void SetPointers(CArInstance* cptr, CArInstance* ptr)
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
			// Succeeds only on an empty wrapper with a nonzero ptr; with bConstOnly the setters
			// keep throwing ConstException.
			if ((nint)m_cptr == 0 && (nint)m_ptr == 0 && !(ptr == IntPtr.Zero))
			{
				m_cptr = (CArInstance*)ptr.ToPointer();
				if (!bConstOnly)
				{
					m_ptr = (CArInstance*)ptr.ToPointer();
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		/// <summary>
		/// Frees the native object only when the wrapper owns it and holds a writable pointer. Both
		/// pointers and the flag are cleared either way, so a second Dispose finds nothing to free.
		/// </summary>
		private unsafe void DisposeNative()
		{
			CArInstance* ptr = (CArInstance*)m_ptr;
			if (ptr != null)
			{
				if (m_bDoDelete)
				{
					Module1.FreeNative(ptr);
				}
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
			// Finalization is suppressed here as well as in Dispose().
			global::System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Performs the same release as DisposeNative on the non-disposing path, without touching
		/// GC finalization state.
		/// </summary>
		private unsafe void FinalizeNative()
		{
			CArInstance* ptr = (CArInstance*)m_ptr;
			if (ptr != null)
			{
				if (m_bDoDelete)
				{
					Module1.FreeNative(ptr);
				}
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// disposing is true when called from Dispose() and selects DisposeNative; false selects
		/// FinalizeNative.
		/// </summary>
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
