/*
 * Wraps a native CCheckV2Registry object built from a version number and a language ID, and
 * forwards RegPathKeyOpened queries to it. The public constructor allocates and constructs the
 * native object and owns it. The internal constructors and WrapNativePointer adopt existing
 * pointers, either read-only or with a chosen delete flag. Queries go through m_cptr while
 * disposal destroys and frees m_ptr, so no query can follow Dispose.
 */
using System;
using System.Reflection.Emit;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TallaVel {
	public class MCheckV2Registry : ICheckV2Registry, IDisposable {
		unsafe internal CCheckV2Registry* m_ptr;
		unsafe internal CCheckV2Registry* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;
		/// <summary>
		/// If CheckV2RegistryConstruct throws, flag2 is still false and the finally block frees the
		/// raw allocation. If Module1.@new returns null, both pointers stay null.
		/// </summary>
		unsafe public MCheckV2Registry(double nVersion, int iLangID) {
			m_bDoDelete = true;
			var p = (CCheckV2Registry*)Module1.@new(160UL);
			bool flag2 = false;
			try {
				if (p != null) {
					m_ptr = Module1.CheckV2RegistryConstruct(p, (double)nVersion, iLangID);
					flag2 = true;
				} else {
					m_ptr = null;
					flag2 = true;
				}
			} finally {
				if (!flag2) {
					Module1.delete((void*)p);
				}
			}
			m_cptr = m_ptr;
		}
		unsafe protected MCheckV2Registry(ValueType s) {
			m_ptr = null;
			m_cptr = null;
		}
		/// <summary>
		/// View-only: m_ptr stays null, so Dispose never destroys the object even though queries
		/// through m_cptr still work.
		/// </summary>
		unsafe internal MCheckV2Registry(CCheckV2Registry* ptr, object owner) {
			this.m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}
		
		unsafe internal MCheckV2Registry(CCheckV2Registry* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}
		unsafe internal MCheckV2Registry(CCheckV2Registry* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = owner;
		}
		
		virtual internal void ReleaseOwnership() {
			m_bDoDelete = false;
		}
		
		unsafe internal void SetPointers(CCheckV2Registry* cptr, CCheckV2Registry* ptr) {
			m_cptr = cptr;
			m_ptr = ptr;
		}
		
		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
			m_bDoDelete = on;
		}
		
		protected void SetOwnerReference(object owner) {
			m_pOwnerObject = owner;
		}
		
		unsafe public IntPtr InternalPointer {
			 get {
				IntPtr result = new IntPtr((void*)m_cptr);
				return result;
			}
		}
		
		/// <summary>
		/// Runs the native destructor before delete so the object's own cleanup finishes before its
		/// memory is released. Both pointers are then cleared, which makes a repeated Dispose a
		/// no-op.
		/// </summary>
		unsafe private void InternalDispose() {
			var p = m_ptr;
			if (((p != null) && m_bDoDelete)) {
				var p2 = p;
				Module1.CheckV2RegistryDestruct(p2);
				Module1.delete((void*)p2);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
			GC.SuppressFinalize(this);
		}
		unsafe private void InternalFinalize() {
			var p = m_ptr;
			if (((p != null) && m_bDoDelete)) {
				var p2 = p;
				Module1.CheckV2RegistryDestruct(p2);
				Module1.delete((void*)p2);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}
		/// <summary>
		/// A zero pointer yields null. isConst takes precedence over doDelete and produces a
		/// non-owning wrapper.
		/// </summary>
		unsafe public static MCheckV2Registry WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {
			if (IntPtr.Zero == ptr) {
				return null;
			} else if (isConst) {
				return new MCheckV2Registry((CCheckV2Registry*)ptr.ToPointer(), null);
			} else {
				return new MCheckV2Registry((CCheckV2Registry*)ptr.ToPointer(), doDelete, null);
			}
		}
		/// <summary>
		/// Uses m_cptr, so the query also works on read-only wrappers. After Dispose, m_cptr is
		/// null and that null is what the native call receives.
		/// </summary>
		unsafe public bool RegPathKeyOpened([MarshalAs(UnmanagedType.U1)] bool bLanguageKey, [MarshalAs(UnmanagedType.U1)] bool bCU) {
			return Module1.CheckV2RegistryRegPathKeyOpened(m_cptr, bLanguageKey, bCU);
		}
		[HandleProcessCorruptedStateExceptions]
		virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				InternalDispose();
			} else {
				InternalFinalize();
			}
		}
		
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
