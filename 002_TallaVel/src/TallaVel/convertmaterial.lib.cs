/*
 * Abstract base for receiving progress from a material-library conversion: subclasses implement
 * Notify. The constructor allocates a native forwarder whose m_hOwner holds a weak GC handle to
 * this object. There is no ownership flag, so Dispose releases any non-null forwarder with
 * CppHelpers.__OpDelete.
 */
using System.Runtime.InteropServices;

namespace TallaVel
{
	public abstract class MConvertMaterialLibNotify : System.IDisposable
	{
		/// <summary>
		/// Fills only m_hOwner; the weak handle lets native code find this notifier without keeping
		/// it alive.
		/// </summary>
		static unsafe CNativeConvertMaterialLibNotify* _cn_ctor(CNativeConvertMaterialLibNotify* pThis, MConvertMaterialLibNotify pDOM)
		{
			pThis->m_hOwner = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(pDOM, System.Runtime.InteropServices.GCHandleType.Weak));
			return pThis;
		}

		internal unsafe CConvertMaterialLibNotify* m_ptr;
		/// <summary>
		/// The implicit values are kBegin 0, kUpdate 1 and kEnd 2.
		/// </summary>
		public enum kAction
		{
			kBegin,
			kUpdate,
			kEnd
		}
		public abstract int Notify(int iAction, int iCompleted, int iTotal);
		public MConvertMaterialLibNotify()
		{
			unsafe
			{
				CConvertMaterialLibNotify* ptr;
				{
					// Allocates the forwarder with __OpNewAlloc. It must be released with __OpDelete,
					// as both the finally block and dispose do.
					CNativeConvertMaterialLibNotify* temp = (CNativeConvertMaterialLibNotify*)CppHelpers.__OpNewAlloc(sizeof(CNativeConvertMaterialLibNotify));
					CNativeConvertMaterialLibNotify* __ptr;
					bool __moveon = false;
					try
					{
						if (temp != null)
						{
							__ptr = _cn_ctor(temp, this);
							__moveon = true;
						}
						else
						{
							__ptr = null;
							__moveon = true;
						}
					}
					finally
					{
						if (!__moveon)
							CppHelpers.__OpDelete(temp);
					}
					ptr = (CConvertMaterialLibNotify*)__ptr;
				}
				m_ptr = ptr;
			}
		}

		private unsafe void _Dispose()
		{
			// m_ptr is nulled after the delete, so a second Dispose finds null and does nothing.
			CConvertMaterialLibNotify* localCopy = m_ptr;
			if (localCopy != null)
			{
				CppHelpers.__OpDelete(localCopy);
			}
			m_ptr = null;
		}
		private unsafe void _FinalDispose()
		{
			CConvertMaterialLibNotify* localCopy = m_ptr;
			if (localCopy != null)
			{
				CppHelpers.__OpDelete(localCopy);
			}
			m_ptr = null;
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			if(disposing)
			{
				_Dispose();
			}
			else
			{
				_FinalDispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
