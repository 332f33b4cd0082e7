/*
 * Wraps one native ternary plant order record and exposes its fields as properties at fixed byte
 * offsets. The record is either created and owned by the wrapper or points into memory held
 * elsewhere. Two pointers carry access rights: m_cptr serves reads, and m_ptr serves writes and
 * deletion, so a null m_ptr makes every setter throw ConstException. m_bDoDelete decides whether
 * DestroyNative runs. Both the Dispose path and the finalizer reset that state, so this wrapper
 * destroys its record at most once.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using MIROZO;
namespace TallaVel
{
	public partial class MArTernaryPlantOrder : IArTernaryPlantOrder, IDisposable
	{
		/// <summary>
		/// Allocates a new native record through CreateNative and passes true, so this wrapper owns
		/// the record and destroys it on Dispose or finalization.
		/// </summary>
		public unsafe MArTernaryPlantOrder() : this(MArTernaryPlantOrder.CreateNative(), true)
		{
		}

		/// <summary>
		/// Leaves all pointers null and ownership off. Such an instance can later be bound through
		/// SetNativePointers, which only accepts a wrapper whose pointers are both null.
		/// </summary>
		protected MArTernaryPlantOrder(ValueType s)
		{
		}

		/// <summary>
		/// Read-only view: only m_cptr is set, so setters throw and DisposeNative never destroys
		/// the record. The owner reference stored in m_pOwnerObject keeps that object reachable for
		/// the garbage collector as long as this wrapper is.
		/// </summary>
		internal unsafe MArTernaryPlantOrder(CArTernaryPlantOrder* ptr, object owner)
		{
			this.m_cptr = ptr;
			this.m_ptr = null;
			this.m_bDoDelete = false;
			this.m_pOwnerObject = owner;
		}

		/// <summary>
		/// Full-access view with no owner reference. handleDelete true hands destruction of the
		/// record to this wrapper.
		/// </summary>
		internal unsafe MArTernaryPlantOrder(CArTernaryPlantOrder* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			this.m_bDoDelete = handleDelete;
			this.m_ptr = ptr;
			this.m_cptr = ptr;
			this.m_pOwnerObject = null;
		}

		/// <summary>
		/// Same as the previous constructor, but it also keeps a reference to owner.
		/// </summary>
		internal unsafe MArTernaryPlantOrder(CArTernaryPlantOrder* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
		{
			this.m_bDoDelete = handleDelete;
			this.m_ptr = ptr;
			this.m_cptr = ptr;
			this.m_pOwnerObject = owner;
		}

		/// <summary>
		/// After this call, disposal only nulls the pointers and leaves the native record alive, so
		/// other code must destroy it.
		/// </summary>
		internal virtual void ReleaseOwnership()
		{
			this.m_bDoDelete = false;
		}

		/// <summary>
		/// Sets the pointers without touching m_bDoDelete. A null ptr with a non-null cptr makes
		/// the wrapper read-only.
		/// </summary>
		internal unsafe void SetPointers(CArTernaryPlantOrder* cptr, CArTernaryPlantOrder* ptr)
		{
			this.m_cptr = cptr;
			this.m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			this.m_bDoDelete = on;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
		{
			bool result;
			// Refuses to rebind: it returns false when any pointer is already set or ptr is zero.
			// It does not change m_bDoDelete, so a wrapper bound here deletes nothing unless
			// SetDoDeleteFlag turns ownership on.
			if (this.m_cptr == null && this.m_ptr == null && !(ptr == IntPtr.Zero))
			{
				this.m_cptr = (CArTernaryPlantOrder*)((void*)ptr);
				if (!bConstOnly)
				{
					this.m_ptr = (CArTernaryPlantOrder*)((void*)ptr);
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		protected void SetOwnerReference(object owner)
		{
			this.m_pOwnerObject = owner;
		}

		public unsafe IntPtr InternalPointer
		{
			get
			{
				// Returns the read pointer, so it is non-zero for read-only wrappers too and
				// IntPtr.Zero after disposal.
				return new IntPtr((void*)this.m_cptr);
			}
		}

		/// <summary>
		/// Runs only when disposal did not happen, because DisposeNative suppresses finalization;
		/// it goes through Dispose(false) to FinalizeNative.
		/// </summary>
		~MArTernaryPlantOrder()
		{
			bool disposing = false;
			this.Dispose(disposing);
		}

		private unsafe void DisposeNative()
		{
			bool bDoDelete = this.m_bDoDelete;
			// Destruction needs both ownership and the write pointer, so read-only views never
			// destroy the record even if m_bDoDelete is set.
			bool flag = bDoDelete && this.m_ptr != null;
			bool flag2 = flag;
			if (flag2)
			{
				MArTernaryPlantOrder.DestroyNative((CArTernaryPlantOrder*)((void*)this.m_ptr));
			}
			// Resetting the flag and pointers makes a second Dispose skip DestroyNative instead of
			// destroying the same record twice.
			this.m_bDoDelete = false;
			this.m_ptr = null;
			this.m_cptr = null;
			// Called here so that any path through Dispose(true) stops the finalizer, not only the
			// public Dispose().
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizer counterpart of DisposeNative: it makes the same ownership test and reset but
		/// does not call GC.SuppressFinalize, since it already runs during finalization.
		/// </summary>
		private unsafe void FinalizeNative()
		{
			bool bDoDelete = this.m_bDoDelete;
			bool flag = bDoDelete && this.m_ptr != null;
			bool flag2 = flag;
			if (flag2)
			{
				MArTernaryPlantOrder.DestroyNative((CArTernaryPlantOrder*)((void*)this.m_ptr));
			}
			this.m_bDoDelete = false;
			this.m_ptr = null;
			this.m_cptr = null;
		}

		public static unsafe MArTernaryPlantOrder WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArTernaryPlantOrder result;
			// A zero pointer yields null. With isConst the wrapper gets read access only and
			// doDelete is ignored; otherwise doDelete decides whether disposing the wrapper
			// destroys the record.
			if (ptr == IntPtr.Zero)
			{
				result = null;
			}
			else
			{
				if (isConst)
				{
					result = new MArTernaryPlantOrder((CArTernaryPlantOrder*)((void*)ptr), null);
				}
				else
				{
					result = new MArTernaryPlantOrder((CArTernaryPlantOrder*)((void*)ptr), doDelete, null);
				}
			}
			return result;
		}

		public unsafe float a1
		{
			get
			{
				// Fields are read from m_cptr at fixed offsets: floats from 4 to 80 and ints from
				// 84 to 96. The last int ends at byte 99, so the record spans 100 bytes, the
				// stride MArTernaryPlantDef.Order uses. Bytes 0 to 3 have no property here.
				return *(float*)((ulong)this.m_cptr + 4UL);
			}
			set
			{
				// Every setter checks m_ptr and throws ConstException naming the class and
				// property before writing, so read-only views fail here while their getters still
				// work.
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "a1");
				}
				*(float*)((ulong)ptr + 4UL) = value;
			}
		}

		public unsafe float a2
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 8UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "a2");
				}
				*(float*)((ulong)ptr + 8UL) = value;
			}
		}

		public unsafe float r1
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 12UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "r1");
				}
				*(float*)((ulong)ptr + 12UL) = value;
			}
		}

		public unsafe float r2
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 16UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "r2");
				}
				*(float*)((ulong)ptr + 16UL) = value;
			}
		}

		public unsafe float e1
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 20UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "e1");
				}
				*(float*)((ulong)ptr + 20UL) = value;
			}
		}

		public unsafe float e2
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 24UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "e2");
				}
				*(float*)((ulong)ptr + 24UL) = value;
			}
		}

		public unsafe float b
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 28UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "b");
				}
				*(float*)((ulong)ptr + 28UL) = value;
			}
		}

		public unsafe float h
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 32UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "h");
				}
				*(float*)((ulong)ptr + 32UL) = value;
			}
		}

		public unsafe float p1
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 36UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "p1");
				}
				*(float*)((ulong)ptr + 36UL) = value;
			}
		}

		public unsafe float d0
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 40UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "d0");
				}
				*(float*)((ulong)ptr + 40UL) = value;
			}
		}

		public unsafe float d1
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 44UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "d1");
				}
				*(float*)((ulong)ptr + 44UL) = value;
			}
		}

		public unsafe float d2
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 48UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "d2");
				}
				*(float*)((ulong)ptr + 48UL) = value;
			}
		}

		public unsafe float ka1
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 52UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "ka1");
				}
				*(float*)((ulong)ptr + 52UL) = value;
			}
		}

		public unsafe float c
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 56UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "c");
				}
				*(float*)((ulong)ptr + 56UL) = value;
			}
		}

		public unsafe float ar
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 60UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "ar");
				}
				*(float*)((ulong)ptr + 60UL) = value;
			}
		}

		public unsafe float dr
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 64UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "dr");
				}
				*(float*)((ulong)ptr + 64UL) = value;
			}
		}

		public unsafe float p
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 68UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "p");
				}
				*(float*)((ulong)ptr + 68UL) = value;
			}
		}

		public unsafe float ks
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 72UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "ks");
				}
				*(float*)((ulong)ptr + 72UL) = value;
			}
		}

		public unsafe float ks1
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 76UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "ks1");
				}
				*(float*)((ulong)ptr + 76UL) = value;
			}
		}

		public unsafe float e0
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 80UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "e0");
				}
				*(float*)((ulong)ptr + 80UL) = value;
			}
		}

		public unsafe int Branches
		{
			get
			{
				// From here on the fields are 32-bit ints rather than floats, at offsets 84, 88,
				// 92 and 96.
				return *(int*)((ulong)this.m_cptr + 84UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "Branches");
				}
				*(int*)((ulong)ptr + 84UL) = value;
			}
		}

		public unsafe int nSubSegs
		{
			get
			{
				return *(int*)((ulong)this.m_cptr + 88UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "nSubSegs");
				}
				*(int*)((ulong)ptr + 88UL) = value;
			}
		}

		public unsafe int nP
		{
			get
			{
				return *(int*)((ulong)this.m_cptr + 92UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "nP");
				}
				*(int*)((ulong)ptr + 92UL) = value;
			}
		}

		public unsafe int Flags
		{
			get
			{
				// Holds kFlags bits combined with OR. The property itself does not check which
				// bits are set.
				return *(int*)((ulong)this.m_cptr + 96UL);
			}
			set
			{
				CArTernaryPlantOrder* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantOrder", "Flags");
				}
				*(int*)((ulong)ptr + 96UL) = value;
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// true means an explicit Dispose, which also suppresses finalization; false comes from
			// the finalizer.
			bool flag = disposing;
			if (flag)
			{
				this.DisposeNative();
			}
			else
			{
				this.FinalizeNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Write pointer, and also the pointer passed to DestroyNative; it is null for read-only
		/// wrappers and after disposal.
		/// </summary>
		internal unsafe CArTernaryPlantOrder* m_ptr;

		internal unsafe CArTernaryPlantOrder* m_cptr;

		/// <summary>
		/// Only stored, never read by this class; holding it ties the owner's lifetime to this
		/// wrapper.
		/// </summary>
		internal object m_pOwnerObject;

		/// <summary>
		/// When true, disposal or finalization calls DestroyNative on m_ptr, provided m_ptr is
		/// non-null.
		/// </summary>
		internal bool m_bDoDelete;

		/// <summary>
		/// The values are separate bits, 1, 2 and 4, so they can be combined: kApicalBud |
		/// kTerminalBud gives 5 in Flags.
		/// </summary>
		public enum kFlags
		{
			kTerminalBud = 4,
			kApicalBud = 1,
			kXHorz = 2
		}
	}
}
