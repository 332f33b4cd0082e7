/*
 * Base class for model-filer progress callbacks. Its constructor builds a native progress object
 * and hands it this instance. Subclasses implement Update, which receives an action code and a
 * float. Unlike the other wrappers it keeps a single pointer and no ownership flag, so disposal
 * frees the native object whenever the pointer is set.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
	public abstract class MArModelFilerProgress : IDisposable
	{
		internal unsafe CArModelFilerProgress* m_ptr;

		/// <summary>
		/// Codes run from kStart = 1 to kError = 4, and 0 has no name; Update receives them as an
		/// int.
		/// </summary>
		public enum Action
		{
			kStart = 1,
			kUpdate,
			kDone,
			kError
		}

		public abstract int Update(int iAction, float fComplete);

		public unsafe MArModelFilerProgress()
		{
			CNativeArModelFilerProgress* ptr;
			CNativeArModelFilerProgress* ptr2 = (CNativeArModelFilerProgress*)Module1.AllocateNativeMemory((uint)sizeof(CNativeArModelFilerProgress));
			bool done = false;
			try {
				if ((nint)ptr2 != 0)
				{
					// Passing this links the new native object to this managed instance.
					ptr = Module1.CreateModelFilerProgress(ptr2, this);
					done = true;
				}
				else
				{
					ptr = null;
					done = true;
				}
			} catch {
				if (!done) { Module1.___CxxCallUnwindDelDtor(&Module1.FreeNative, ptr2); }
				throw;
			}
			// The native progress type is stored as its CArModelFilerProgress view.
			m_ptr = (CArModelFilerProgress*)ptr;
		}

		private unsafe void DisposeNative()
		{
			CArModelFilerProgress* ptr = (CArModelFilerProgress*)m_ptr;
			if (ptr != null)
			{
				// No ownership check: every non-null pointer is freed, so this wrapper must own
				// the object it holds.
				Module1.FreeNative(ptr);
			}
			m_ptr = null;
		}

		private unsafe void FinalizeNative()
		{
			CArModelFilerProgress* ptr = (CArModelFilerProgress*)m_ptr;
			if (ptr != null)
			{
				Module1.FreeNative(ptr);
			}
			m_ptr = null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeNative();
			}
			else {
				FinalizeNative();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
