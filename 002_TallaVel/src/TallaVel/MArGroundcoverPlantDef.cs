/*
 * Wraps a native groundcover-plant definition. It holds a typed read pointer (m_cptr) and write
 * pointer (m_ptr) and mirrors both, cast to the base type, into the base plant-definition fields.
 * Binding happens once, through SetPointers, SetNativePointers or WrapNativePointer, and Dispose
 * nulls the typed pointers and then hands over to the base class.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public partial class MArGroundcoverPlantDef : MArPlantDef, IArGroundcoverPlantDef
	{
		internal unsafe CArGroundcoverPlantDef* m_ptr;

		internal unsafe CArGroundcoverPlantDef* m_cptr;

		/// <summary>
		/// Both typed fields and both base fields end up with the same two addresses. A null ptr
		/// leaves no write pointer in this class, while cptr still allows reads.
		/// </summary>
		internal unsafe void SetPointers(CArGroundcoverPlantDef* cptr, CArGroundcoverPlantDef* ptr)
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
			// Refuses to rebind: if either pointer is already set, or ptr is zero, the method
			// returns false. When bConstOnly is true only m_cptr is filled, and the base is told
			// the same.
			if (this.m_cptr == null && this.m_ptr == null && !(ptr == IntPtr.Zero))
			{
				this.m_cptr = (CArGroundcoverPlantDef*)((void*)ptr);
				if (!bConstOnly)
				{
					this.m_ptr = (CArGroundcoverPlantDef*)((void*)ptr);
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

		public static unsafe MArGroundcoverPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArGroundcoverPlantDef result;
			// A zero pointer gives null rather than an empty wrapper.
			if (ptr == IntPtr.Zero)
			{
				result = null;
			}
			else
			{
				if (isConst)
				{
					result = new MArGroundcoverPlantDef((CArGroundcoverPlantDef*)((void*)ptr), null);
				}
				else
				{
					result = new MArGroundcoverPlantDef((CArGroundcoverPlantDef*)((void*)ptr), doDelete, null);
				}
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
					// Clearing in try and disposing the base in finally guarantees
					// base.Dispose(true) is reached even if the try block throws.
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
