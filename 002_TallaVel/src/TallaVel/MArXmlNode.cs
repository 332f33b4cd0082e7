/*
 * Wraps a native CArXmlNode pointer and decides whether disposing the wrapper frees the native
 * node. InternalPointer exposes m_cptr. m_ptr is the pointer that gets freed, and only when
 * m_bDoDelete is on. Read-only wrappers leave m_ptr null. Dispose and the finalizer run the same
 * cleanup, which frees the node at most once and then clears both pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
	public class MArXmlNode : IArXmlNode, IDisposable
	{
		internal unsafe CArXmlNode* m_ptr;

		internal unsafe CArXmlNode* m_cptr;

		/// <summary>
		/// Keeps the owner reachable for as long as this wrapper is reachable.
		/// </summary>
		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		/// <summary>
		/// This public constructor never takes ownership, so disposing the wrapper does not free
		/// the node.
		/// </summary>
		public unsafe MArXmlNode(CArXmlNode* node)
		{
			m_bDoDelete = false;
			m_ptr = node;
			m_cptr = node;
		}

		/// <summary>
		/// Starts with both pointers null, which lets SetNativePointers fill them later.
		/// </summary>
		protected unsafe MArXmlNode(ValueType s)
		{
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// Builds a read-only wrapper: m_ptr stays null, so cleanup never deletes this node.
		/// </summary>
		internal unsafe MArXmlNode(CArXmlNode* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArXmlNode(CArXmlNode* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArXmlNode(CArXmlNode* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = owner;
		}

		~MArXmlNode()
		{
			Dispose(false);
		}

		/// <summary>
		/// After this call, cleanup leaves the native node alive.
		/// </summary>
		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(CArXmlNode* cptr, CArXmlNode* ptr)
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
			// Binds only once. If either pointer is already set, or ptr is zero, nothing changes
			// and the method returns false. With bConstOnly, m_ptr stays null, which gives a
			// read-only wrapper that never deletes.
			if (m_cptr == null && m_ptr == null && ptr != IntPtr.Zero)
			{
				m_cptr = (CArXmlNode*)ptr.ToPointer();
				if (!bConstOnly)
				{
					m_ptr = (CArXmlNode*)ptr.ToPointer();
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		public unsafe IntPtr InternalPointer
		{
			get
			{
				return new IntPtr(m_cptr);
			}
		}

		/// <summary>
		/// Both pointers are cleared afterwards, so a second Dispose finds m_ptr null and frees
		/// nothing.
		/// </summary>
		private unsafe void DestroyNative()
		{
			CArXmlNode* node = m_ptr;
			if (node != null && m_bDoDelete)
			{
				NativeMethods.Delete(node);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
			GC.SuppressFinalize(this);
		}

		private unsafe void FinalizeNative()
		{
			CArXmlNode* node = m_ptr;
			if (node != null && m_bDoDelete)
			{
				NativeMethods.Delete(node);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// isConst takes precedence over doDelete, so a const wrapper is never given ownership.
		/// </summary>
		public static unsafe MArXmlNode WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			if (isConst)
			{
				return new MArXmlNode((CArXmlNode*)ptr.ToPointer(), (object)null);
			}
			return new MArXmlNode((CArXmlNode*)ptr.ToPointer(), doDelete, null);
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DestroyNative();
			}
			else
			{
				FinalizeNative();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
