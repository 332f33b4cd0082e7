/*
 * Wraps a native CArRaytraceNotify and exposes its Action, Elapsed, Pass and Scanline values
 * through Module1 accessor calls rather than direct field access. Getters pass m_cptr and setters
 * pass m_ptr after checking it, throwing ConstException for read-only wrappers. Owned objects are
 * released with Module1.delete, not FreeNative, by both CleanUpDirect and CleanUp, which then
 * clear the pointers and the ownership flag.
 */
using System;
using System.Runtime.InteropServices;
namespace TallaVel {
	unsafe public partial class MArRaytraceNotify : IArRaytraceNotify, IDisposable {
		internal CArRaytraceNotify* m_ptr;
		internal CArRaytraceNotify* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;

		// Nested Types
		public enum NotificationCode {
			/// <summary>
			/// The codes are not contiguous: 1, 2, 4, 5 and 6, with no member for 3.
			/// </summary>
			kPassComplete = 6,
			kAbnormalTerm = 4,
			kDone = 2,
			kStart = 1,
			kUpdate = 5
		};

		/////////////////////////////////////////////
		// Others...
		// This constructor is raw and unsafe.  It can only be called from derived
		// classes and the owner is responsible for calling SetNativePointers...
		//
		unsafe protected MArRaytraceNotify(ValueType s) {
			m_ptr  = null;
			m_cptr = null;
		}

		/////////////////////////////////////////////
		// Copy and Destroy
		unsafe internal MArRaytraceNotify(CArRaytraceNotify* ptr, object owner) {
			// Read-only adoption: m_ptr stays null so every setter throws, and the object is never
			// deleted by this wrapper.
			m_cptr  = ptr;
			m_ptr   = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		unsafe internal MArRaytraceNotify(CArRaytraceNotify* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr  = ptr;
			m_pOwnerObject = null;
		}

		unsafe internal MArRaytraceNotify(CArRaytraceNotify* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr  = ptr;
			m_pOwnerObject = owner;
		}

		virtual internal void ReleaseOwnership() { m_bDoDelete = false; }


		// Internal methods
		unsafe internal void SetPointers( CArRaytraceNotify* cptr, CArRaytraceNotify* ptr ) {
			m_cptr = (CArRaytraceNotify*) cptr;
			m_ptr  = (CArRaytraceNotify*) ptr;
		}

		unsafe protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
			m_bDoDelete = on;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {
			// Fills pointers only while one is missing and ptr is non-zero; bConstOnly true leaves
			// setters disabled.
			if (((m_cptr == null) || (m_ptr == null)) && (ptr!=IntPtr.Zero)) {
				m_cptr = (CArRaytraceNotify*) ptr;
				if (!bConstOnly) {
					m_ptr  = (CArRaytraceNotify*) ptr;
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
			CArRaytraceNotify* tmpPtr = m_ptr;
			// Deletes only an owned object with a writable pointer; fields are cleared either way,
			// so a second call does nothing.
			if (tmpPtr!=null && m_bDoDelete) { 
				Module1.delete(tmpPtr); 
			}
			m_bDoDelete = false; m_ptr = null; m_cptr = null;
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

		//////////////////////////
		// Public Properties
		unsafe public int Action {
			get {
				int retVal;
				// The accessor takes the read pointer as IntPtr, so reading works on read-only
				// wrappers.
				retVal = (Module1.RaytraceNotifyGetAction((IntPtr)m_cptr));
				return retVal;
			}
			set {
				CArRaytraceNotify *pTmpPtr;
				pTmpPtr=m_ptr;
				// The throw exits the setter, so the native set call below only runs with a
				// non-null writable pointer.
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArView","Action");
				}
				Module1.RaytraceNotifySetAction((IntPtr)pTmpPtr,(value));
			}
		}

		unsafe public uint Elapsed {
			get {
				uint retVal;
				retVal = ((uint)(Module1.RaytraceNotifyGetElapsed((IntPtr)m_cptr)));
				return retVal;
			}
			set {
				CArRaytraceNotify *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArView","Elapsed");
				}
				// value is cast to int for the native call; in an unchecked context 3000000000 is
				// passed as -1294967296.
				Module1.RaytraceNotifySetElapsed((IntPtr)pTmpPtr,((int)value));
			}
		}

		unsafe public int Pass {
			get {
				int retVal;
				retVal = (Module1.RaytraceNotifyGetPass((IntPtr)m_cptr));
				return retVal;
			}
			set {
				CArRaytraceNotify *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArView","Pass");
				}
				Module1.RaytraceNotifySetPass((IntPtr)pTmpPtr,(value));
			}
		}

		unsafe public int Scanline {
			get {
				int retVal;
				retVal = (Module1.RaytraceNotifyGetScanline((IntPtr)m_cptr));
				return retVal;
			}
			set {
				CArRaytraceNotify *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArView","Scanline");
				}
				Module1.RaytraceNotifySetScanline((IntPtr)pTmpPtr,(value));
			}
		}

		////////////////////////////////////////
		// Public Member Functions
		unsafe static public MArRaytraceNotify WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {
			MArRaytraceNotify retVal;
			if (ptr==IntPtr.Zero) {
				retVal = null;
			} else {
				// isConst takes precedence, so doDelete is ignored for read-only wrappers.
				if (isConst) {
					retVal = new MArRaytraceNotify((CArRaytraceNotify*)ptr.ToPointer(), null);
				} else {
					retVal = new MArRaytraceNotify((CArRaytraceNotify*)ptr.ToPointer(), doDelete, null);
				}
			}
			return retVal;
		}

		/////////////////////////////////////////////
		// IDisposable
		private void CleanUp() {
			CArRaytraceNotify* tmpPtr = m_ptr;
			if (tmpPtr!=null && m_bDoDelete) { 
				Module1.delete(tmpPtr); 
			}
			m_bDoDelete = false; m_ptr = null; m_cptr = null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			unsafe {
				if (disposing) {
// Explicit disposal; CleanUpDirect also suppresses finalization.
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
