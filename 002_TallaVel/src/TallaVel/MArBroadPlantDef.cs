/*
 * Wraps a native broad-plant definition for managed code. It keeps a typed read pointer and a
 * typed write pointer beside the base plant-definition pointers, and all of them hold the same
 * address. A wrapper is bound through SetPointers, SetNativePointers or WrapNativePointer, and
 * disposal nulls the typed pointers before the base class disposes.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public partial class MArBroadPlantDef : MArPlantDef, IArBroadPlantDef
	{
		internal unsafe CArBroadPlantDef* m_ptr;

		internal unsafe CArBroadPlantDef* m_cptr;

		/// <summary>
		/// Casting the same addresses into the base fields keeps the base and derived views on one
		/// native object. A null ptr with a non-null cptr leaves m_ptr null, so this class then
		/// holds no write pointer.
		/// </summary>
		internal unsafe void SetPointers(CArBroadPlantDef* cptr, CArBroadPlantDef* ptr)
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
			// Binding succeeds only on a wrapper whose pointers are both null, and only with a
			// non-zero ptr; otherwise it returns false and changes nothing. The base receives the
			// same ptr and bConstOnly.
			if (this.m_cptr == null && this.m_ptr == null && !(ptr == IntPtr.Zero))
			{
				this.m_cptr = (CArBroadPlantDef*)((void*)ptr);
				if (!bConstOnly)
				{
					this.m_ptr = (CArBroadPlantDef*)((void*)ptr);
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

		public static unsafe MArBroadPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArBroadPlantDef result;
			if (ptr == IntPtr.Zero)
			{
				result = null;
			}
			else
			{
				// With isConst the constructor without doDelete is used, so the doDelete argument
				// is ignored.
				if (isConst)
				{
					result = new MArBroadPlantDef((CArBroadPlantDef*)((void*)ptr), null);
				}
				else
				{
					result = new MArBroadPlantDef((CArBroadPlantDef*)((void*)ptr), doDelete, null);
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
					this.ClearPointers();
				}
				finally
				{
					// The typed pointers are cleared first, and base.Dispose(true) sits in finally
					// so it runs whatever happens in the try block.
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
