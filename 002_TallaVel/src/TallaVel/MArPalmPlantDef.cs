/*
 * Wraps a native palm-plant definition by keeping typed read and write pointers that match the
 * base plant-definition pointers. SetPointers, SetNativePointers and WrapNativePointer bind the
 * wrapper to a native address. Disposal clears the typed pointers before base disposal runs.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public partial class MArPalmPlantDef : MArPlantDef, IArPalmPlantDef
	{
		internal unsafe CArPalmPlantDef* m_ptr;

		internal unsafe CArPalmPlantDef* m_cptr;

		/// <summary>
		/// Writes the base fields with the same addresses cast to the base type, so both levels of
		/// the hierarchy refer to one native object; a null ptr means no write pointer here.
		/// </summary>
		internal unsafe void SetPointers(CArPalmPlantDef* cptr, CArPalmPlantDef* ptr)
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
			// Works only on an unbound wrapper and a non-zero ptr, and returns false otherwise.
			// bConstOnly true sets only the read pointer, and the same choice is passed to the
			// base.
			if (this.m_cptr == null && this.m_ptr == null && !(ptr == IntPtr.Zero))
			{
				this.m_cptr = (CArPalmPlantDef*)((void*)ptr);
				if (!bConstOnly)
				{
					this.m_ptr = (CArPalmPlantDef*)((void*)ptr);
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

		public static unsafe MArPalmPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArPalmPlantDef result;
			if (ptr == IntPtr.Zero)
			{
				result = null;
			}
			else
			{
				// isConst selects the read-only constructor and drops doDelete; otherwise doDelete
				// goes to the constructor.
				if (isConst)
				{
					result = new MArPalmPlantDef((CArPalmPlantDef*)((void*)ptr), null);
				}
				else
				{
					result = new MArPalmPlantDef((CArPalmPlantDef*)((void*)ptr), doDelete, null);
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
					// base.Dispose(true) is in finally so base cleanup happens after the typed
					// pointers are cleared, even if the try block throws.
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
