/*
 * Wraps a native CArStdPlantDef in the MArPlantDef wrapper, keeping typed read (m_cptr) and write
 * (m_ptr) pointers next to the base's CArPlantDef pointers. SetPointers and SetNativePointers fill
 * both levels, so inherited getters and setters reach the same native object. WrapNativePointer
 * builds either a read-only or a read-write wrapper, and Dispose clears the typed pointers before
 * the base disposal runs.
 */
using System;

using Interop = System.Runtime.InteropServices;

namespace TallaVel
{
	//-------------------------------------------------------------------------
    // class MArStdPlantDef ... derived from the MArPlantDef
    public partial class MArStdPlantDef : MArPlantDef, IArStdPlantDef
    {
		/// <summary>
		/// Hides the base m_ptr with the derived type. It has to hold the same address as
		/// base.m_ptr, which is the field the inherited setters check.
		/// </summary>
		internal new unsafe CArStdPlantDef* m_ptr;
		internal new unsafe CArStdPlantDef* m_cptr;

		unsafe internal void SetPointers(CArStdPlantDef* cptr, CArStdPlantDef* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
			// The casts give the base fields the same addresses, so the base properties act on
			// this object.
			base.m_cptr = (CArPlantDef*) cptr;
			base.m_ptr = (CArPlantDef*) ptr;
		}

		[return: Interop::MarshalAs(Interop::UnmanagedType.U1)]
		unsafe new protected bool SetNativePointers(IntPtr ptr, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool bConstOnly) 
		{
			bool bSuccess = false;
			if (m_cptr == null && m_ptr == null && ptr != IntPtr.Zero)
			{
				m_cptr = (CArStdPlantDef*) ptr.ToPointer();

				if (bConstOnly == false)
					m_ptr = (CArStdPlantDef*) ptr.ToPointer();

				// Brings the base pointers into line. The base assigns only while its own pointers
				// are still null.
				base.SetNativePointers(ptr, bConstOnly);

				bSuccess = true;
			}
			return bSuccess;
		}
        
		// WrapNativePointer
		unsafe public static MArStdPlantDef WrapNativePointer(IntPtr ptr, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool isConst, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool doDelete)
		{
			MArStdPlantDef obj = null;
			if (ptr != IntPtr.Zero)
			{
				if (isConst == true)
					obj = new MArStdPlantDef((CArStdPlantDef*) ptr.ToPointer(), null);
				else
					obj = new MArStdPlantDef((CArStdPlantDef*) ptr.ToPointer(), doDelete, null);
			}

			return obj;
		}

		// DisposeStdPlantDef
		private unsafe void DisposeStdPlantDef()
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
					DisposeStdPlantDef();
				}
				finally
				{
					// Sits in finally so the base disposal runs even if clearing the typed
					// pointers throws.
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}
    }
    //-------------------------------------------------------------------------
}
