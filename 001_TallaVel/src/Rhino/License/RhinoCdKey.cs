/*
 * Managed wrappers around two native objects, with lifetime driven by an ownership flag. m_ptr is
 * the pointer a wrapper may destroy, and m_cptr is the one exposed through InternalPointer. Public
 * constructors and Clone first check that the caller shares this assembly's public key, then
 * allocate and construct a fresh native object. Internal constructors and WrapNativePointer adopt
 * an existing pointer instead. Dispose or finalization destroys and frees the native object only
 * when m_ptr is set and m_bDoDelete is true.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace Rhino.License
{
	public partial class MMirozoCdKey3 : IMirozoCdKey3, IDisposable
	{
		public enum InstallationType
		{
			installation_Count = 15,
			installation_EvmeTix = 14,
			installation_LabWithZoo = 13,
			installation_CorporateNeverLocked = 12,
			installation_Corporate = 11,
			installation_NFRLab = 10,
			installation_CommercialIngnoreOS = 9,
			installation_Eval = 8,
			installation_BetaLab = 7,
			installation_Beta = 6,
			installation_Preview = 5,
			installation_Lab = 4,
			installation_Educational = 3,
			installation_NFR = 2,
			installation_Commercial = 1,
			installation_Undefined = 0
		}

		public enum Language
		{
			language_Count = 14,
			language_Neutral = 13,
			language_Chinese_Simplified = 12,
			language_Asian = 11,
			language_European = 10,
			language_Czech = 9,
			language_Korean = 8,
			language_Chinese_Traditional = 7,
			language_Japanese = 6,
			language_French = 5,
			language_Italian = 4,
			language_German = 3,
			language_Spanish = 2,
			language_English = 1,
			language_Undefined = 0
		}

		public enum Product
		{
			product_Count = 10,
			product_Brazil = 7,
			product_Bongo = 6,
			product_Penguin = 5,
			product_Rhino2 = 4,
			product_Flamingo = 3,
			product_AccuRender = 2,
			product_Rhino = 1,
			product_Undefined = 0
		}

		/// <summary>
		/// Const-style wrappers leave this null and set only m_cptr, so disposing them never frees
		/// anything.
		/// </summary>
		internal unsafe FenbeVo3* m_ptr;

		internal unsafe FenbeVo3* m_cptr;

		/// <summary>
		/// Holding the owner keeps it reachable for as long as this wrapper is.
		/// </summary>
		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		public unsafe nint InternalPointer
		{
			get
			{
				IntPtr result = new IntPtr(m_cptr);
				return result;
			}
		}

		/// <summary>
		/// Deep copy: builds a fresh 672-byte native object, then copies src into it with CopyFrom.
		/// </summary>
		public unsafe MMirozoCdKey3(MMirozoCdKey3 src)
		{
			Module1.CheckCallingAssembly(Assembly.GetCallingAssembly());
			m_bDoDelete = true;
			FenbeVo3* value = null;
			FenbeVo3* ptr = (FenbeVo3*)Module1.@new(672uL);
			// The flag stays false only if ConstructCdKey throws, and in that case the finally
			// frees the raw allocation. A null allocation leaves both pointers null.
			bool flag = false;
			try
			{
				if (ptr != null)
				{
					value = Module1.ConstructCdKey(ptr);
					flag = true;
				}
				else
				{
					value = null;
					flag = true;
				}
			}
			finally
			{
				if (!flag)
				{
					Module1.delete(ptr);
				}
			}
			m_ptr = value;
			m_cptr = value;
			CopyFrom(src);
		}

		public unsafe MMirozoCdKey3()
		{
			Module1.CheckCallingAssembly(Assembly.GetCallingAssembly());
			m_bDoDelete = true;
			FenbeVo3* value = null;
			FenbeVo3* ptr = (FenbeVo3*)Module1.@new(672uL);
			bool flag = false;
			try
			{
				if (ptr != null)
				{
					value = Module1.ConstructCdKey(ptr);
					flag = true;
				}
				else
				{
					value = null;
					flag = true;
				}
			}
			finally
			{
				if (!flag)
				{
					Module1.delete(ptr);
				}
			}
			m_ptr = value;
			m_cptr = value;
		}

		/// <summary>
		/// Leaves both pointers null and the delete flag false, so disposing such an instance frees
		/// nothing.
		/// </summary>
		protected unsafe MMirozoCdKey3(ValueType s)
		{
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// Non-owning view: m_ptr is null and the delete flag is false, so this wrapper never
		/// destroys the object.
		/// </summary>
		internal unsafe MMirozoCdKey3(FenbeVo3* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MMirozoCdKey3(FenbeVo3* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MMirozoCdKey3(FenbeVo3* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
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

		internal unsafe void SetPointers(FenbeVo3* cptr, FenbeVo3* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		/// <summary>
		/// Destroys and frees the object only when it is owned, then clears all three fields so a
		/// repeated call does nothing.
		/// </summary>
		private unsafe void _M_dtor()
		{
			FenbeVo3* ptr = m_ptr;
			if (ptr != null && m_bDoDelete)
			{
				FenbeVo3* ptr2 = ptr;
				Module1.DestroyCdKey(ptr2);
				Module1.delete(ptr2);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Same cleanup as _M_dtor without suppressing finalization.
		/// </summary>
		private unsafe void _M_finalizer()
		{
			FenbeVo3* ptr = m_ptr;
			if (ptr != null && m_bDoDelete)
			{
				FenbeVo3* ptr2 = ptr;
				Module1.DestroyCdKey(ptr2);
				Module1.delete(ptr2);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// IntPtr.Zero yields null. isConst produces a non-owning view whatever doDelete says;
		/// otherwise doDelete decides whether Dispose frees the object.
		/// </summary>
		public static unsafe MMirozoCdKey3 WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			if (isConst)
			{
				return new MMirozoCdKey3((FenbeVo3*)ptr.ToPointer(), null);
			}
			return new MMirozoCdKey3((FenbeVo3*)ptr.ToPointer(), doDelete, null);
		}

		/// <summary>
		/// The clone owns its own native copy, so disposing it leaves this instance intact.
		/// </summary>
		public MMirozoCdKey3 Clone()
		{
			Module1.CheckCallingAssembly(Assembly.GetCallingAssembly());
			return new MMirozoCdKey3(this);
		}

		/// <summary>
		/// true runs _M_dtor (explicit disposal), and false runs _M_finalizer.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				_M_dtor();
				return;
			}
			_M_finalizer();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
	public partial class MMirozoActivationCode : IMirozoActivationCode, IDisposable
	{
		internal unsafe TelriRioActivationCode* m_ptr;

		internal unsafe TelriRioActivationCode* m_cptr;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		public unsafe nint InternalPointer
		{
			get
			{
				IntPtr result = new IntPtr(m_cptr);
				return result;
			}
		}

		/// <summary>
		/// Builds a 96-byte native object; m_cptr is assigned only after CopyFrom, so it is still
		/// null while the copy runs.
		/// </summary>
		public unsafe MMirozoActivationCode(MMirozoActivationCode src)
		{
			Module1.CheckCallingAssembly(Assembly.GetCallingAssembly());
			m_bDoDelete = true;
			TelriRioActivationCode* value = null;
			TelriRioActivationCode* ptr = (TelriRioActivationCode*)Module1.@new(96uL);
			bool flag = false;
			try
			{
				if (ptr != null)
				{
					value = Module1.ConstructActivationCode(ptr);
					flag = true;
				}
				else
				{
					value = null;
					flag = true;
				}
			}
			finally
			{
				if (!flag)
				{
					Module1.delete(ptr);
				}
			}
			m_ptr = value;
			CopyFrom(src);
			m_cptr = m_ptr;
		}

		public unsafe MMirozoActivationCode()
		{
			Module1.CheckCallingAssembly(Assembly.GetCallingAssembly());
			m_bDoDelete = true;
			TelriRioActivationCode* value = null;
			TelriRioActivationCode* ptr = (TelriRioActivationCode*)Module1.@new(96uL);
			bool flag = false;
			try
			{
				if (ptr != null)
				{
					value = Module1.ConstructActivationCode(ptr);
					flag = true;
				}
				else
				{
					value = null;
					flag = true;
				}
			}
			finally
			{
				if (!flag)
				{
					Module1.delete(ptr);
				}
			}
			m_ptr = value;
			m_cptr = value;
		}

		protected unsafe MMirozoActivationCode(ValueType s)
		{
			m_ptr = null;
			m_cptr = null;
		}

		internal unsafe MMirozoActivationCode(TelriRioActivationCode* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MMirozoActivationCode(TelriRioActivationCode* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MMirozoActivationCode(TelriRioActivationCode* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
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

		internal unsafe void SetPointers(TelriRioActivationCode* cptr, TelriRioActivationCode* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		private unsafe void _M_dtor()
		{
			TelriRioActivationCode* ptr = m_ptr;
			if (ptr != null && m_bDoDelete)
			{
				TelriRioActivationCode* ptr2 = ptr;
				Module1.DestroyActivationCode(ptr2);
				Module1.delete(ptr2);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
			GC.SuppressFinalize(this);
		}

		private unsafe void _M_finalizer()
		{
			TelriRioActivationCode* ptr = m_ptr;
			if (ptr != null && m_bDoDelete)
			{
				TelriRioActivationCode* ptr2 = ptr;
				Module1.DestroyActivationCode(ptr2);
				Module1.delete(ptr2);
			}
			m_bDoDelete = false;
			m_ptr = null;
			m_cptr = null;
		}

		public static unsafe MMirozoActivationCode WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			if (isConst)
			{
				return new MMirozoActivationCode((TelriRioActivationCode*)ptr.ToPointer(), null);
			}
			return new MMirozoActivationCode((TelriRioActivationCode*)ptr.ToPointer(), doDelete, null);
		}

		public MMirozoActivationCode Clone()
		{
			Module1.CheckCallingAssembly(Assembly.GetCallingAssembly());
			return new MMirozoActivationCode(this);
		}

		/// <summary>
		/// Passes m_ptr to the native validator and casts its int result to ValidationReturnCodes.
		/// </summary>
		public unsafe ValidationReturnCodes IsValid()
		{
			return (ValidationReturnCodes)Module1.ValidateActivationCode(m_ptr);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				_M_dtor();
				return;
			}
			_M_finalizer();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
