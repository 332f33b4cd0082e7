/*
 * Wraps a native TelriRioLicense object for managed callers and tracks whether this wrapper must
 * destroy it. The public constructors allocate and construct the native object themselves and own
 * it. The internal constructors and WrapNativePointer adopt an existing pointer, either read-only
 * with no ownership or with a delete flag the caller chooses. m_cptr is the pointer handed out
 * through InternalPointer, while m_ptr is the one disposal destroys and frees, so a read-only
 * wrapper exposes a pointer it never frees. After Dispose both pointers are null.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using TallaVel;

namespace Rhino {
	namespace License {
		public partial class MMirozoLicense : IMirozoLicense, IDisposable {
			public enum LogMessageSeverity {
				severity_critical_error = 300,
				severity_error = 200,
				severity_warning = 100,
				severity_info = 0
			}
			
			/// <summary>
			/// message_count equals 15, one more than the highest of the other values.
			/// </summary>
			public enum MessageType {
				message_count = 15,
				message_checkin_deny = 14,
				message_checkin_granted = 13,
				message_checkin_request = 12,
				message_checkout_deny = 11,
				message_checkout_granted = 10,
				message_checkout_request = 9,
				message_return = 8,
				message_get_deny = 7,
				message_get_granted = 6,
				message_get_request = 5,
				message_server_die = 4,
				message_server_startup = 3,
				message_client_die = 2,
				message_client_startup = 1,
				message_none = 0
			}
			
			public enum NodeType {
				node_network_node_checked_out = 2,
				node_network_node = 1,
				node_stand_alone = 0
			}
			
			/// <summary>
			/// Pointer that disposal destroys and frees; it is null in wrappers that only view a
			/// native object.
			/// </summary>
			unsafe internal TelriRioLicense* m_ptr;
			/// <summary>
			/// Pointer returned by InternalPointer; it can be set while m_ptr is null, as in the
			/// (ptr, owner) constructor.
			/// </summary>
			unsafe internal TelriRioLicense* m_cptr;
			/// <summary>
			/// Set by the owner-taking constructors and by SetOwnerReference.
			/// </summary>
			internal object m_pOwnerObject;
			/// <summary>
			/// When true, disposal runs MirozoLicenseDestruct and then delete on m_ptr;
			/// ReleaseOwnership clears it so ownership can pass to native code.
			/// </summary>
			internal bool m_bDoDelete;
			
			/// <summary>
			/// Creates and owns a new native license object built with the given locale. If
			/// MirozoLicenseConstruct throws, flag2 is still false and the finally block frees the
			/// raw allocation. If Module1.@new returns null, both pointers stay null and disposal
			/// does nothing.
			/// </summary>
			unsafe public MMirozoLicense(uint LocaleID) {
				// Runs before any native allocation is made.
				Module1.CheckCallingAssembly(Assembly.GetCallingAssembly());
				m_bDoDelete = true;
				var p = (TelriRioLicense*)Module1.@new(936UL);
				bool flag2 = false;
				try {
					if (p != null) {
						m_ptr = Module1.MirozoLicenseConstruct(p, LocaleID);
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
			
			/// <summary>
			/// Follows the same allocation and cleanup path as the locale overload, but calls the
			/// native constructor without a locale.
			/// </summary>
			unsafe public MMirozoLicense() {
				Module1.CheckCallingAssembly(Assembly.GetCallingAssembly());
				m_bDoDelete = true;
				var p = (TelriRioLicense*)Module1.@new(936UL);
				bool flag2 = false;
				try {
					if (p != null) {
						m_ptr = Module1.MirozoLicenseConstruct(p);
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
			
			/// <summary>
			/// Leaves both pointers null and m_bDoDelete false, so the instance owns nothing until
			/// SetPointers or SetDoDeleteFlag change that; the argument is not used.
			/// </summary>
			unsafe protected MMirozoLicense(ValueType s) {
				m_ptr = null;
				m_cptr = null;
			}
			
			/// <summary>
			/// Read-only view: only m_cptr is set, so InternalPointer works but disposal never
			/// frees the object, because InternalDispose tests m_ptr.
			/// </summary>
			unsafe internal MMirozoLicense(TelriRioLicense* ptr, object owner) {
				this.m_cptr = ptr;
				m_ptr = null;
				m_bDoDelete = false;
				m_pOwnerObject = owner;
			}
			
			/// <summary>
			/// Adopts ptr for both use and disposal; handleDelete decides whether Dispose destroys
			/// it.
			/// </summary>
			unsafe internal MMirozoLicense(TelriRioLicense* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
				m_bDoDelete = handleDelete;
				m_ptr = ptr;
				m_cptr = ptr;
				m_pOwnerObject = null;
			}
			
			unsafe internal MMirozoLicense(TelriRioLicense* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) {
				m_bDoDelete = handleDelete;
				m_ptr = ptr;
				m_cptr = ptr;
				m_pOwnerObject = owner;
			}
			
			/// <summary>
			/// After this call, Dispose only nulls the pointers and leaves the native object alive.
			/// </summary>
			virtual internal void ReleaseOwnership() {
				m_bDoDelete = false;
			}
			
			/// <summary>
			/// Sets the two pointers independently; a null ptr makes later disposal skip
			/// destruction even when m_bDoDelete is true.
			/// </summary>
			unsafe internal void SetPointers(TelriRioLicense* cptr, TelriRioLicense* ptr) {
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
			/// Destroys and then frees m_ptr only when this wrapper owns it. Clearing the flag and
			/// both pointers afterwards makes a second call a no-op.
			/// </summary>
			unsafe private void InternalDispose() {
				var p = m_ptr;
				if (((p != null) && m_bDoDelete)) {
					var p2 = p;
					Module1.MirozoLicenseDestruct(p2);
					Module1.delete((void*)p2);
				}
				m_bDoDelete = false;
				m_ptr = null;
				m_cptr = null;
				GC.SuppressFinalize(this);
			}
			
			/// <summary>
			/// Releases the object the same way as InternalDispose but does not suppress
			/// finalization; Dispose(false) routes here.
			/// </summary>
			unsafe private void InternalFinalize() {
				var p = m_ptr;
				if (((p != null) && m_bDoDelete)) {
					var p2 = p;
					Module1.MirozoLicenseDestruct(p2);
					Module1.delete((void*)p2);
				}
				m_bDoDelete = false;
				m_ptr = null;
				m_cptr = null;
			}
			
			/// <summary>
			/// IntPtr.Zero yields null instead of a wrapper. isConst takes precedence over
			/// doDelete, so a const wrapper never frees the object even when doDelete is true.
			/// </summary>
			unsafe public static MMirozoLicense WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {
				if (IntPtr.Zero == ptr) {
					return null;
				} else if (isConst) {
					return new MMirozoLicense((TelriRioLicense*)ptr.ToPointer(), null);
				} else {
					return new MMirozoLicense((TelriRioLicense*)ptr.ToPointer(), doDelete, null);
				}
			}
			
			unsafe public MMirozoLicense Clone() {
				return new MMirozoLicense(this);
			}
			
			/// <summary>
			/// Returns true without using machine_id or touching the native object.
			/// </summary>
			unsafe public bool SetMachineID(string machine_id) {
				return true;
			}
			
			[HandleProcessCorruptedStateExceptions]
			virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
				if (disposing) {
					InternalDispose();
				} else {
					InternalFinalize();
				}
			}
			
			/// <summary>
			/// InternalDispose has already called SuppressFinalize; calling it a second time has no
			/// further effect.
			/// </summary>
			public void Dispose() {
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
}
