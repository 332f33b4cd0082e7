/*
 * Wraps a native CArXmlReader and gives managed code its root node and the native CharToNibble
 * call. The parameterless constructor allocates and constructs a native reader that this wrapper
 * owns. The other constructors and WrapNativePointer adopt an existing pointer, with or without
 * ownership, using the same read-only/writable split as MArXmlNode. Cleanup on Dispose or
 * finalization first runs the native destructor and then frees the memory. It does this only for
 * an owned, writable pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
	public partial class MArXmlReader : IArXmlReader, IDisposable
	{
		internal unsafe CArXmlReader* m_ptr;

		internal unsafe CArXmlReader* m_cptr;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		public unsafe MArXmlReader()
		{
			// The wrapper owns what it creates, so Dispose will destruct and free it.
			m_bDoDelete = true;
			CArXmlReader* reader = null;
			// Allocates raw memory first, then constructs the reader in place. If New returns
			// null, reader stays null, so GetRootNode returns null and CharToNibble returns 0.
			CArXmlReader* memory = (CArXmlReader*)NativeMethods.New(16u);
			try
			{
				if (memory != null)
				{
					reader = NativeMethods.ConstructXmlReader(memory);
				}
			}
			catch
			{
				// If the constructor throws, the allocation is freed here so it does not leak, and
				// the exception is rethrown.
				NativeMethods.Delete(memory);
				throw;
			}
			m_ptr = reader;
			m_cptr = reader;
		}

		protected unsafe MArXmlReader(ValueType s)
		{
			m_ptr = null;
			m_cptr = null;
		}

		internal unsafe MArXmlReader(CArXmlReader* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArXmlReader(CArXmlReader* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArXmlReader(CArXmlReader* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = owner;
		}

		~MArXmlReader()
		{
			Dispose(false);
		}

		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(CArXmlReader* cptr, CArXmlReader* ptr)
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
			if (m_cptr == null && m_ptr == null && ptr != IntPtr.Zero)
			{
				m_cptr = (CArXmlReader*)ptr.ToPointer();
				if (!bConstOnly)
				{
					m_ptr = (CArXmlReader*)ptr.ToPointer();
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

		private unsafe void DestroyNative()
		{
			CArXmlReader* reader = m_ptr;
			if (reader != null && m_bDoDelete)
			{
				// The destructor runs before Delete, reversing the allocate-then-construct order.
				// Freeing first would leave the destructor running on released memory.
				NativeMethods.DestructXmlReader(reader);
				NativeMethods.Delete(reader);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
			GC.SuppressFinalize(this);
		}

		private unsafe void FinalizeNative()
		{
			CArXmlReader* reader = m_ptr;
			if (reader != null && m_bDoDelete)
			{
				NativeMethods.DestructXmlReader(reader);
				NativeMethods.Delete(reader);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// Follows the same rules as MArXmlNode.WrapNativePointer: a zero pointer gives null, and
		/// isConst overrides doDelete.
		/// </summary>
		public static unsafe MArXmlReader WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			if (isConst)
			{
				return new MArXmlReader((CArXmlReader*)ptr.ToPointer(), (object)null);
			}
			return new MArXmlReader((CArXmlReader*)ptr.ToPointer(), doDelete, null);
		}

		public unsafe MArXmlNode GetRootNode()
		{
			// Uses m_cptr, so this also works on read-only wrappers.
			CArXmlReader* reader = m_cptr;
			if (reader != null)
			{
				CArXmlNode* root = NativeMethods.GetRootNode(reader);
				if (root != null)
				{
					// The returned node wrapper does not own the node and keeps no reference to
					// this reader.
					return new MArXmlNode(root);
				}
			}
			return null;
		}

		public MArXmlNode FindNode(string pName, MArXmlNode pParent)
		{
			// Passes 0 as the third argument. The one-argument form also passes a null parent.
			return FindNode(pName, pParent, 0);
		}

		public MArXmlNode FindNode(string pName)
		{
			return FindNode(pName, null, 0);
		}

		public unsafe int CharToNibble(sbyte c)
		{
			// Uses m_ptr, so a read-only wrapper, where m_ptr is null, returns 0 without calling
			// native code. A result of 0 therefore does not show that the native call happened.
			CArXmlReader* reader = m_ptr;
			if (reader != null)
			{
				return NativeMethods.CharToNibble(reader, c);
			}
			return 0;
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
