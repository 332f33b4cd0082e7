/*
 * Wraps a native ternary plant definition. Its scalar parameters are exposed as properties read
 * and written at fixed byte offsets, and its per-order records are reached through Order. Reads go
 * through m_cptr, while writes and Order need m_ptr and throw ConstException when it is null. A
 * wrapper bound read-only can therefore be inspected but not changed. Binding and disposal follow
 * the same pattern as the other plant-definition wrappers, with the base pointers aimed at the
 * same address.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using MIROZO;
namespace TallaVel
{
	public partial class MArTernaryPlantDef : MArPlantDef, IArTernaryPlantDef
	{
		internal unsafe CArTernaryPlantDef* m_ptr;

		internal unsafe CArTernaryPlantDef* m_cptr;

		internal unsafe void SetPointers(CArTernaryPlantDef* cptr, CArTernaryPlantDef* ptr)
		{
			this.m_cptr = cptr;
			this.m_ptr = ptr;
			base.m_cptr = (CArPlantDef*)((void*)cptr);
			base.m_ptr = (CArPlantDef*)((void*)ptr);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
		{
			bool result;
			if (this.m_cptr == null && this.m_ptr == null && !(ptr == IntPtr.Zero))
			{
				this.m_cptr = (CArTernaryPlantDef*)((void*)ptr);
				if (!bConstOnly)
				{
					this.m_ptr = (CArTernaryPlantDef*)((void*)ptr);
				}
				base.SetNativePointers(ptr, bConstOnly);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		private unsafe void ClearPointers()
		{
			this.m_ptr = null;
			this.m_cptr = null;
		}

		public static unsafe MArTernaryPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArTernaryPlantDef result;
			if (ptr == IntPtr.Zero)
			{
				result = null;
			}
			else
			{
				if (isConst)
				{
					result = new MArTernaryPlantDef((CArTernaryPlantDef*)((void*)ptr), null);
				}
				else
				{
					result = new MArTernaryPlantDef((CArTernaryPlantDef*)((void*)ptr), doDelete, null);
				}
			}
			return result;
		}

		public unsafe int MaxOrder
		{
			get
			{
				// The four scalars sit at offsets 3392, 3396, 3400 and 3404, four bytes apart,
				// directly before the order array at 3408.
				return *(int*)((ulong)this.m_cptr + 3392UL);
			}
			set
			{
				// The setter checks m_ptr, not m_cptr, so a wrapper made with isConst, or bound
				// with bConstOnly, throws here while the getter still works.
				CArTernaryPlantDef* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantDef", "MaxOrder");
				}
				*(int*)((ulong)ptr + 3392UL) = value;
			}
		}

		public unsafe int Segs
		{
			get
			{
				return *(int*)((ulong)this.m_cptr + 3396UL);
			}
			set
			{
				CArTernaryPlantDef* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantDef", "Segs");
				}
				*(int*)((ulong)ptr + 3396UL) = value;
			}
		}

		public unsafe float R0
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 3400UL);
			}
			set
			{
				CArTernaryPlantDef* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantDef", "R0");
				}
				*(float*)((ulong)ptr + 3400UL) = value;
			}
		}

		public unsafe float L0
		{
			get
			{
				return *(float*)((ulong)this.m_cptr + 3404UL);
			}
			set
			{
				CArTernaryPlantDef* ptr = this.m_ptr;
				bool flag = ptr != null;
				bool flag2 = !flag;
				if (flag2)
				{
					throw new ConstException("MArTernaryPlantDef", "L0");
				}
				*(float*)((ulong)ptr + 3404UL) = value;
			}
		}

		public unsafe MArTernaryPlantOrder Order(int index)
		{
			// The writable pointer is required even just to fetch an order, because the returned
			// wrapper gets write access to the same memory.
			CArTernaryPlantDef* ptr = this.m_ptr;
			bool flag = ptr != null;
			bool flag2 = !flag;
			if (flag2)
			{
				throw new ConstException("MArTernaryPlantDef", "Order");
			}
			// Casting to uint turns negative indexes into huge values, so this one comparison
			// accepts exactly 0 to 15. Anything else returns null instead of throwing.
			bool flag3 = (uint)index <= 15U;
			MArTernaryPlantOrder result;
			if (flag3)
			{
				// Each order record is 100 bytes starting at 3408, so index 2 lands at 3408 + 200
				// = 3608 and index 15 at 4908. handleDelete false means disposing the returned
				// wrapper never destroys this memory, which lies inside the definition's block.
				result = new MArTernaryPlantOrder((CArTernaryPlantOrder*)((ulong)ptr + (ulong)index * 100uL + 3408uL), false);
			}
			else
			{
				result = null;
			}
			return result;
		}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			bool flag = disposing;
			if (flag)
			{
				try
				{
					this.ClearPointers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
