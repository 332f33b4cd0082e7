/*
 * Wraps a native CArConiferPlantDef in the MArPlantDef wrapper, keeping typed read (m_cptr) and
 * write (m_ptr) pointers next to the base's CArPlantDef pointers. SetPointers and
 * SetNativePointers fill both levels, so base getters and setters reach the same native object.
 * WrapNativePointer builds either a read-only or a read-write wrapper, and Dispose clears the
 * typed pointers before the base disposal runs.
 */
using System;

using Interop = System.Runtime.InteropServices;

namespace TallaVel
{
	//-----------------------------------------------------------------------------
    // public class MArConiferPlantDef ... derived from the MArPlantDef
    public partial class MArConiferPlantDef : MArPlantDef, IArConiferPlantDef
    {
		/// <summary>
		/// Hides the base m_ptr with the derived pointer type. It has to hold the same address as
		/// base.m_ptr, because the base setters check only their own field.
		/// </summary>
		internal new unsafe CArConiferPlantDef* m_ptr;
		internal new unsafe CArConiferPlantDef* m_cptr;

		unsafe internal void SetPointers(CArConiferPlantDef* cptr, CArConiferPlantDef* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
			// The casts put the same addresses into the base fields, so the inherited properties
			// work on this conifer object.
			base.m_cptr = (CArPlantDef*) cptr;
			base.m_ptr = (CArPlantDef*) ptr;
		}

		[return: Interop::MarshalAs(Interop::UnmanagedType.U1)]
		unsafe new protected bool SetNativePointers(IntPtr ptr, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool bConstOnly) 
		{
			bool bSuccess = false;

			if (m_cptr == null && m_ptr == null && ptr != IntPtr.Zero)
			{
				m_cptr = (CArConiferPlantDef*) ptr.ToPointer();

				if (bConstOnly == false)
					m_ptr = (CArConiferPlantDef*) ptr.ToPointer();

				// Brings the base CArPlantDef pointers into line. The base assigns only while its
				// own pointers are still null.
				base.SetNativePointers(ptr, bConstOnly);

				bSuccess = true;
			}
			return bSuccess;
		}

		unsafe public static MArConiferPlantDef WrapNativePointer(IntPtr ptr, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool isConst, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool doDelete)
		{
			MArConiferPlantDef obj = null;
			if (ptr != IntPtr.Zero)
			{
				if (isConst == true)
					obj = new MArConiferPlantDef((CArConiferPlantDef*) ptr.ToPointer(), null);
				else
					obj = new MArConiferPlantDef((CArConiferPlantDef*) ptr.ToPointer(), doDelete, null);
			}

			return obj;
		}

		private unsafe void DisposeConiferPlantDef()
		{
			m_ptr = null;
			m_cptr = null;
		}
				
		protected override void Dispose([Interop::MarshalAs(Interop::UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeConiferPlantDef();
				}
				finally
				{
					// Sits in finally so the base disposal still runs if clearing the typed
					// pointers throws.
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}
    }
    //-----------------------------------------------------------------------------
}
