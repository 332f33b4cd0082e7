/*
 * Defines an abstract progress callback; derived classes implement Notify, which receives an
 * action from kAction along with completed and total counts. The class holds a native
 * CConvertMaterialLibNotify pointer and deletes it on disposal whenever that pointer is non-null,
 * with no ownership flag.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public abstract class MConvertMaterialLibNotify : IDisposable
	{
		public enum kAction
		{
			kEnd = 2,
			kUpdate = 1,
			kBegin = 0
		}

		internal unsafe CConvertMaterialLibNotify* m_ptr;

		public abstract int Notify(int iAction, int iCompleted, int iTotal);

		private unsafe void DisposeNative()
		{
			CConvertMaterialLibNotify* tmpExpr = m_ptr;
			// The pointer is nulled after delete, so a second Dispose skips the delete.
			if (tmpExpr != null)
			{
				CConvertMaterialLibNotify* pobj = tmpExpr;
				Module1.delete((void*)pobj);
			}
			m_ptr = null;
		}

		private unsafe void FinalizeNative()
		{
			CConvertMaterialLibNotify* tmpExpr = m_ptr;
			if (tmpExpr != null)
			{
				CConvertMaterialLibNotify* pobj = tmpExpr;
				Module1.delete((void*)pobj);
			}
			m_ptr = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool is_disposing)
		{
			if (is_disposing)
			{
				DisposeNative();
				return;
			}
			FinalizeNative();
		}

		public void Dispose()
		{
			Dispose(is_disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
