/*
 * Wraps a native CArDibSection bitmap in a disposable managed object. The public constructor
 * allocates native memory and builds the section there, while the internal constructors and
 * WrapNativePointer adopt an existing pointer. Two pointers are kept: m_cptr for reads and m_ptr
 * for writes, and a read-only wrapper leaves m_ptr null. m_bDoDelete decides whether the wrapper
 * owns the native object, and Dispose routes to CleanUpDirect or CleanUp depending on the
 * disposing flag.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaVel {
	public partial class MArDibSection : IArDibSection, IDisposable {
		/// <summary>
		/// Writable pointer, null for a read-only wrapper; Bits goes through this one rather than
		/// m_cptr.
		/// </summary>
		internal unsafe CArDibSection* m_ptr;
		internal unsafe CArDibSection* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;

		// Nested Types
		public enum DIB_SECTION_DEFINES {
			DIB_HIGH_COLOR = 15,
			DIB_24BIT = 24,
			DIB_8BIT = 8,
			DIB_MATCH_DISPLAY = -1
		};

		/////////////////////////////////////////////
		// Others...
		// This constructor is raw and unsafe.  It can only be called from derived
		// classes and the owner is responsible for calling SetNativePointers...
		//
		unsafe protected MArDibSection(ValueType s) {
			m_ptr  = null;
			m_cptr = null;
		}

		/////////////////////////////////////////////
		// Copy and Destroy
		unsafe internal MArDibSection(CArDibSection* ptr, object owner) {
			// Read-only adoption: only m_cptr is set and ownership is never taken, so the native
			// object is left to its owner, whose reference is held here so it stays reachable
			// while this wrapper lives.
			m_cptr  = ptr;
			m_ptr   = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		unsafe internal MArDibSection(CArDibSection* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr  = ptr;
			m_pOwnerObject = null;
		}

		unsafe internal MArDibSection(CArDibSection* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr  = ptr;
			m_pOwnerObject = owner;
		}

		virtual internal void ReleaseOwnership() { m_bDoDelete = false; }


		// Internal methods
		unsafe internal void SetPointers( CArDibSection* cptr, CArDibSection* ptr ) {
			m_cptr = (CArDibSection*) cptr;
			m_ptr  = (CArDibSection*) ptr;
		}

		unsafe protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
			m_bDoDelete = on;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {
			// Assigns only while at least one pointer is unset. Example: after the ValueType
			// constructor both are null; a call with bConstOnly true sets m_cptr and returns true,
			// a second call with false still succeeds because m_ptr is null, and further calls
			// return false.
			if (((m_cptr == null) || (m_ptr == null)) && (ptr!=IntPtr.Zero)) {
				m_cptr = (CArDibSection*) ptr;
				if (!bConstOnly) {
					m_ptr  = (CArDibSection*) ptr;
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner) {
			m_pOwnerObject = owner;
		}

		/////////////////////////////////////////////
		// Constructors
		unsafe public MArDibSection(int iWidth, int iHeight, int iType) {
			CArDibSection *p1, p0;
			p0 = (CArDibSection*) Module1.AllocateNativeMemory( (uint)sizeof(CArDibSection) );
			try {
				if (p0==null) {
				    p1=null;
				} else {
				    p1=Module1.CreateDibSection(p0,iWidth,iHeight,iType);
				}
			} catch {
				// If construction throws, the raw block is freed before rethrowing so it does not
				// leak; when allocation returned null, both pointers end null while m_bDoDelete is
				// still set.
				Module1.___CxxCallUnwindDelDtor( ( delegate* < void*, void > )( &Module1.FreeNative ), p0 );
				throw;
			}
			m_ptr = p1;
			m_cptr = p1;
			this.m_bDoDelete = true;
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

		unsafe static public MArDibSection WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {
			MArDibSection retVal;
			// A zero pointer yields null rather than an empty wrapper.
			if (ptr==IntPtr.Zero) {
				retVal = null;
			} else {
				if (isConst) {
					retVal = new MArDibSection((CArDibSection*)ptr.ToPointer(), null);
				} else {
					retVal = new MArDibSection((CArDibSection*)ptr.ToPointer(), doDelete, null);
				}
			}
			return retVal;
		}


		//////////////////////////
		// Public Properties
		unsafe public IntPtr Bits {
			get {
				IntPtr retVal;
				byte* ptrTmp;
				ptrTmp = Module1.DibSectionBits(m_ptr);
				if (ptrTmp!=null) {
					retVal = new IntPtr(ptrTmp);
				} else {
					retVal = IntPtr.Zero;;
				}
				return retVal;
			}
		}

		/////////////////////////////////////////////
		// IDisposable
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			unsafe {
				// Explicit disposal uses CleanUpDirect; a call with false runs CleanUp inside an
				// empty try/finally.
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
			GC.SuppressFinalize(this);
		}
	}
}
