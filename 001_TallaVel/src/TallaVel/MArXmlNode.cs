/*
 * Wraps a native CArXmlNode pointer using the same owned-versus-viewed scheme as the license and
 * registry wrappers. m_cptr is what InternalPointer exposes, and m_ptr is what disposal frees when
 * m_bDoDelete is set. No constructor here allocates a node. Freeing goes through
 * Module1.FreeNative with no separate destruct step.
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
	public class MArXmlNode : IArXmlNode, IDisposable {
		unsafe internal CArXmlNode* m_ptr;
		unsafe internal CArXmlNode* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;

		/// <summary>
		/// Does not take ownership: m_bDoDelete is false, so disposing this wrapper leaves the node
		/// alive unless SetDoDeleteFlag(true) is called first.
		/// </summary>
		unsafe public MArXmlNode(CArXmlNode* node) {
			m_bDoDelete = false;
			m_ptr = node;
			m_cptr = node;
		}

		unsafe protected MArXmlNode(ValueType s) {
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// View-only: m_ptr stays null, so disposal can never free the node, even if
		/// SetDoDeleteFlag(true) is called later.
		/// </summary>
		unsafe internal MArXmlNode(CArXmlNode* ptr, object owner) {
			this.m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}
		
		unsafe internal MArXmlNode(CArXmlNode* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		unsafe internal MArXmlNode(CArXmlNode* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = owner;
		}

		virtual internal void ReleaseOwnership() {
			m_bDoDelete = false;
		}

		unsafe internal void SetPointers(CArXmlNode* cptr, CArXmlNode* ptr) {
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
		/// Frees the node with FreeNative only when this wrapper owns m_ptr, then clears all state
		/// so a repeated Dispose does nothing.
		/// </summary>
		unsafe private void InternalDispose() {
			var p = m_ptr;
			if (((p != null) && m_bDoDelete)) {
				Module1.FreeNative((void*)p);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the node the same way as InternalDispose but without suppressing finalization.
		/// </summary>
		unsafe private void InternalFinalize() {
			var p = m_ptr;
			if (((p != null) && m_bDoDelete)) {
				Module1.FreeNative((void*)p);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// A zero pointer yields null. isConst wins over doDelete and produces a wrapper that never
		/// frees the node.
		/// </summary>
		unsafe public static MArXmlNode WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {
			if (IntPtr.Zero == ptr) {
				return null;
			} else if (isConst) {
				return new MArXmlNode((CArXmlNode*)ptr.ToPointer(), null);
			} else {
				return new MArXmlNode((CArXmlNode*)ptr.ToPointer(), doDelete, null);
			}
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
