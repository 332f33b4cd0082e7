using System;
using System.Runtime.InteropServices;
namespace TallaVel {
	/// <summary>
	/// Wraps a native CArNativeImageProgress pointer and offers a virtual Update hook that
	/// subclasses can override; the base version ignores its arguments and returns 1. Ownership
	/// follows m_bDoDelete: both cleanup paths free the native block through FreeNative only when
	/// the wrapper owns it and has a writable pointer, then clear all three fields so repeated
	/// disposal does nothing further.
	/// </summary>
	unsafe public class MArNativeImageProgress : IArNativeImageProgress, IDisposable {
		internal CArNativeImageProgress* m_ptr;
		internal CArNativeImageProgress* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;

		// Glue code for the public methods 
		unsafe public virtual int Update(int Action, float Complete) {
			// Overrides supply real handling of Action and Complete and their own return value.
			return (1);
		}

		/////////////////////////////////////////////
		// Others...
		// This constructor is raw and unsafe.  It can only be called from derived
		// classes and the owner is responsible for calling SetNativePointers...
		//
		unsafe protected MArNativeImageProgress(ValueType s) {
			m_ptr  = null;
			m_cptr = null;
		}

		/////////////////////////////////////////////
		// Copy and Destroy
		unsafe internal MArNativeImageProgress(CArNativeImageProgress* ptr, object owner) {
			m_cptr  = ptr;
			m_ptr   = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		unsafe internal MArNativeImageProgress(CArNativeImageProgress* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr  = ptr;
			m_pOwnerObject = null;
		}

		unsafe internal MArNativeImageProgress(CArNativeImageProgress* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr  = ptr;
			m_pOwnerObject = owner;
		}

		virtual internal void ReleaseOwnership() { m_bDoDelete = false; }


		// Internal methods
		unsafe internal void SetPointers( CArNativeImageProgress* cptr, CArNativeImageProgress* ptr ) {
			m_cptr = (CArNativeImageProgress*) cptr;
			m_ptr  = (CArNativeImageProgress*) ptr;
		}

		unsafe protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
			m_bDoDelete = on;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {
			// Assigns only while a pointer is unset and ptr is non-zero; returns false otherwise,
			// so an already-bound wrapper keeps its pointers.
			if (((m_cptr == null) || (m_ptr == null)) && (ptr!=IntPtr.Zero)) {
				m_cptr = (CArNativeImageProgress*) ptr;
				if (!bConstOnly) {
					m_ptr  = (CArNativeImageProgress*) ptr;
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner) {
			m_pOwnerObject = owner;
		}

		// Overriden Delete
		unsafe private void CleanUpDirect() {
			CArNativeImageProgress* tmpPtr = m_ptr;
			// A read-only wrapper has m_ptr null, so it is never freed here even if m_bDoDelete is
			// later turned on through SetDoDeleteFlag.
			if (tmpPtr!=null && m_bDoDelete) { 
				Module1.FreeNative(tmpPtr); 
			}
			m_bDoDelete = false; m_ptr = null; m_cptr = null;
			// Reached from Dispose(true), which then suppresses finalization again; the second
			// call has no further effect.
			System.GC.SuppressFinalize(this);
		}

		unsafe public IntPtr InternalPointer
		{
			get
			{
				IntPtr retVal;

				retVal = new IntPtr(m_cptr);

				return retVal;
			}
		}

		////////////////////////////////////////
		// Public Member Functions
		unsafe static public MArNativeImageProgress WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {
			MArNativeImageProgress retVal;
			if (ptr==IntPtr.Zero) {
				retVal = null;
			} else {
				if (isConst) {
					retVal = new MArNativeImageProgress((CArNativeImageProgress*)ptr.ToPointer(), null);
				} else {
					// doDelete matters only here; true makes this wrapper free the native object
					// on disposal.
					retVal = new MArNativeImageProgress((CArNativeImageProgress*)ptr.ToPointer(), doDelete, null);
				}
			}
			return retVal;
		}

		/////////////////////////////////////////////
		// IDisposable
		private void CleanUp() {
			CArNativeImageProgress* tmpPtr = m_ptr;
			if (tmpPtr!=null && m_bDoDelete) { 
				Module1.FreeNative(tmpPtr); 
			}
			// Same release as CleanUpDirect minus SuppressFinalize, for the disposing-false path.
			m_bDoDelete = false; m_ptr = null; m_cptr = null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			unsafe {
				if (disposing) {
CleanUpDirect();
				} else {
					try {
CleanUp();
					} finally {
					}
				}
			}
		}
		public void Dispose() {
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
