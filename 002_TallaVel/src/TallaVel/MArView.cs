/*
 * Wraps a native view built from a document and exposes luminance values, per-channel multipliers,
 * tone-operator steps and two raytracing status flags. Reads use m_cptr. Writes use m_ptr and
 * throw ConstException on read-only wrappers. The public constructor creates the native view from
 * the document and this wrapper. The logging and display hooks are virtual, with empty or
 * forwarding bodies here, so subclasses can override them.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
	public partial class MArView : IArView, IDisposable
	{
		internal unsafe CArView* m_ptr;

		internal unsafe CArView* m_cptr;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		/// <summary>
		/// kResolutionType and kProjectionType start at 1, so 0 is not named; kPageUnits and
		/// kDisplayMode start at 0.
		/// </summary>
		public enum kResolutionType
		{
			kViewport = 1,
			kPixels,
			kPrint
		}

		public enum kPageUnits
		{
			kInches,
			kCentimeters
		}

		public enum kProjectionType
		{
			kPerspective = 1,
			k2PointPerspective,
			kGeneralPurposePerspective,
			kOrthographic,
			kEquiRectangular,
			kLightProbe
		}

		public enum kDisplayMode
		{
			kDisplayDefault,
			kDisplayColorChannelsWithAlphaMask,
			kDisplayAlphaMaskOnly
		}

		/// <summary>
		/// Both members equal 1, so kFixedAspectRatio and kFixedResolution cannot be told apart as
		/// flags.
		/// </summary>
		public enum kCameraFlags
		{
			kFixedAspectRatio = 1,
			kFixedResolution = 1
		}

		public unsafe nint InternalPointer
		{
			get {
				return new IntPtr(this.m_cptr);
			}
		}

		public unsafe MArView(MArDoc doc)
		{
			m_bDoDelete = true;
			CNativeArView* ptr;
			// Allocates a CNativeArView block; a null allocation leaves both pointers null.
			CNativeArView* ptr2 = (CNativeArView*)Module1.AllocateNativeMemory((uint)sizeof(CNativeArView));
			bool done = false;
			try {
				if ((nint)ptr2 != 0)
				{
					// CreateView receives both the document and this wrapper.
					ptr = Module1.CreateView(ptr2, doc, this);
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
			// The native view is stored as CArView in both pointers.
			m_ptr = (CArView*)ptr;
			m_cptr = (CArView*)ptr;
		}

		protected unsafe MArView(ValueType s)
		{
			m_ptr = null;
			m_cptr = null;
		}

		public static unsafe MArView WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			if (isConst)
			{
				// Read-only, non-owning wrapper: every setter and step method below throws
				// ConstException.
				return new MArView((CArView*)ptr.ToPointer(), null);
			}
			return new MArView((CArView*)ptr.ToPointer(), doDelete, null);
		}

		internal unsafe MArView(CArView* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArView(CArView* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArView(CArView* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = owner;
		}

		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(CArView* cptr, CArView* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
		{
			// Adopts ptr only into an empty wrapper; bConstOnly leaves writes disabled.
			if ((nint)m_cptr == 0 && (nint)m_ptr == 0 && !(ptr == IntPtr.Zero))
			{
				m_cptr = (CArView*)ptr.ToPointer();
				if (!bConstOnly)
				{
					m_ptr = (CArView*)ptr.ToPointer();
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		public unsafe float WorldAvgLum
		{
			get {
				// The luminance getters read through m_cptr, so they work on read-only wrappers.
				return Module1.GetWorldAvgLum((CArView*)m_cptr);
			}
		}

		public unsafe float MaxLum
		{
			get {
				return Module1.GetMaxLum((CArView*)m_cptr);
			}
		}

		/// <summary>
		/// Sets both luminance values in one native call and needs a writable wrapper.
		/// </summary>
		public unsafe void SetWorldAvgMaxLum(float lumAvg, float lumMax)
		{
			CArView* ptr = (CArView*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArView", "SetWorldAvgMaxLum");
			}
			Module1.SetWorldAvgMaxLum(ptr, lumAvg, lumMax);
		}

		/// <summary>
		/// The log overloads have empty bodies, so logging does nothing unless a subclass overrides
		/// them.
		/// </summary>
		public virtual void WriteLogFile(MArRaytraceNotify notify, int result)
		{
		}

		public virtual void WriteLogFile(string message, int result)
		{
		}

		public virtual void WriteLogFile(string message, [MarshalAs(UnmanagedType.U1)] bool prependTab)
		{
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool DisplayRaytracingInDibSection(nint hDibSection, nint pDibBits, int iWidth, int iHeight, int iLinelen, int iBitmapType)
		{
			// Forwards with false as the seventh argument, so overriding the seven-argument
			// overload also changes this call.
			return DisplayRaytracingInDibSection(hDibSection, pDibBits, iWidth, iHeight, iLinelen, iBitmapType, default(bool));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool RawPixelEx(int x, int y, ref float alpha, ref ArNxtColor uRGB, ref ArNxtColor mRGB)
		{
			// Forwards with true as the sixth argument.
			return RawPixelEx(x, y, ref alpha, ref uRGB, ref mRGB, true);
		}

		public unsafe bool LockToneOp
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				// Any nonzero native result counts as locked.
				return Module1.GetLockToneOp((CArView*)m_cptr) != 0;
			}
		}

		public unsafe bool StartRaytracingCalled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				// Reads the byte 1604 bytes into the native view, where any nonzero value reads as
				// true; the setter writes the same byte through m_ptr, so both sides must keep
				// that offset.
				return *(byte*)((long)(nint)m_cptr + 1604L) != 0;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				CArView* ptr = (CArView*)m_ptr;
				if ((nint)ptr == 0)
				{
					throw new MIROZO.ConstException("MArView", "StartRaytracingCalled");
				}
				*(bool*)((long)(nint)ptr + 1604L) = value;
			}
		}

		public unsafe bool StopRaytracingCalled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				// Same pattern as StartRaytracingCalled, at byte 1607.
				return *(byte*)((long)(nint)m_cptr + 1607L) != 0;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				CArView* ptr = (CArView*)m_ptr;
				if ((nint)ptr == 0)
				{
					throw new MIROZO.ConstException("MArView", "StopRaytracingCalled");
				}
				*(bool*)((long)(nint)ptr + 1607L) = value;
			}
		}

		public unsafe float ChannelMultiplier(int iChannel)
		{
			// Reads through m_cptr and passes iChannel to native code without range checks.
			return Module1.GetChannelMultiplier((CArView*)m_cptr, iChannel);
		}

		public unsafe void SetChannelMultiplier(int iChannel, float fValue)
		{
			CArView* ptr = (CArView*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArView", "SetChannelMultiplier");
			}
			// Needs a writable wrapper; the channel index is not validated here.
			Module1.SetChannelMultiplier(ptr, iChannel, fValue);
		}

		public unsafe int ResetPass()
		{
			CArView* ptr = (CArView*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArView", "ResetPass");
			}
			// Returns the native int from ResetPass unchanged.
			return Module1.ResetPass(ptr);
		}

		public unsafe void PrepToneOp()
		{
			CArView* ptr = (CArView*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArView", "PrepToneOp");
			}
			// PrepToneOp and QueryToneOp both need m_ptr; this wrapper does not enforce any order
			// between them.
			Module1.PrepToneOp(ptr);
		}

		public unsafe void QueryToneOp()
		{
			CArView* ptr = (CArView*)m_ptr;
			if ((nint)ptr == 0)
			{
				throw new MIROZO.ConstException("MArView", "QueryToneOp");
			}
			Module1.QueryToneOp(ptr);
		}

		/// <summary>
		/// disposing comes as true from Dispose() and selects DisposeNative; false selects
		/// FinalizeNative.
		/// </summary>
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
