/*
 * Wraps a native CArDoc document object for managed callers, using the same borrow-or-own pointer
 * pair as the other wrappers. Getters read through ConstPointer, while ownership lives in m_ptr
 * and m_bDoDelete. Properties such as HdrFilename, Engine and NoTransparentAlpha each make one
 * Module1 call and convert its result, copying native strings into managed ones. The class also
 * declares the document's option enums and an EngineChanged event, which raise_EngineChanged fires
 * with the old and new engine values. Convenience overloads forward to fuller overloads, passing a
 * null view or the current preset.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TallaVel
{
	public partial class MArDoc : IArDoc, IDisposable
	{
		public delegate void EngineChangedEvent(object sender, int oldValue, int newValue);

		public enum kWhich
		{
			kBgVisible = 0,
			kBgReflected = 1,
			kBgRefracted = 2,
			kBgLighting = 3
		}

		/// <summary>
		/// Several names share a value: High and Exterior are 1, Medium and Interior are 2, and Low
		/// and Studio are 3. Converting a value back to a name may therefore yield either alias.
		/// </summary>
		public enum kAmbientType
		{
			kAmbientHigh = 1,
			kAmbientMedium = 2,
			kAmbientLow = 3,
			kAmbientStudio = 3,
			kAmbientInterior = 2,
			kAmbientExterior = 1,
			kAmbientNone = 0
		}

		public enum kSkyType
		{
			kImageSky = 4,
			kColorSky = 3,
			HdrSky = 2,
			kAnalyticalSky = 1
		}

		public enum kPlantSeason
		{
			kWinter = 6,
			kAutumn = 5,
			kLateSummer = 4,
			kSummer = 3,
			kLateSpring = 2,
			kSpring = 1,
			kEarlySpring = 0
		}

		public enum kBackgroundType
		{
			kBgPlanarHdri = 3,
			BgHdri = 2,
			kBgImage = 1,
			kBgColor = 0
		}

		/// <summary>
		/// The document's background projection: planar 0, cylindrical 1, spherical 2.
		/// </summary>
		public enum kBackgroundProjection
		{
			kBgSpherical = 2,
			kBgCylindrical = 1,
			kBgPlanar = 0
		}

		/// <summary>
		/// Several names share a value: kPresetArtificial and kArchLighting are both 10,
		/// kPresetInteriorDaylight and kArchInteriorDaylight are both 7, kPresetExteriorDaylight
		/// and kArchExteriorDaylight are both 3, and kPresetStudio and IdHdr are both 0.
		/// </summary>
		public enum kPresets
		{
			kPresetArtificial = 10,
			kPresetInteriorDaylight = 7,
			kPresetExteriorDaylight = 3,
			kPresetStudio = 0,
			kCustom = 12,
			kArchLightingQuick = 11,
			kArchLighting = 10,
			kArchInteriorDaylightLow = 9,
			kArchInteriorDaylightMedium = 8,
			kArchInteriorDaylight = 7,
			kArchQuick = 6,
			kArchHdr = 5,
			kArchSkyOnly = 4,
			kArchExteriorDaylight = 3,
			kIdQuick = 2,
			kIdLighting = 1,
			IdHdr = 0
		}

		internal unsafe CArDoc* m_ptr;

		internal unsafe CArDoc* ConstPointer;

		internal object m_pOwnerObject;

		internal bool m_bDoDelete;

		/// <summary>
		/// Backing delegate for EngineChanged; it is null while no handler is attached.
		/// </summary>
		private EngineChangedEvent m_engineChanged;

		protected unsafe MArDoc(ValueType s)
		{
			m_ptr = null;
			ConstPointer = null;
		}

		/// <summary>
		/// Read-only view: m_ptr is null; getters such as HdrFilename and ToXMLString read
		/// ConstPointer.
		/// </summary>
		internal unsafe MArDoc(CArDoc* ptr, object owner)
		{
			ConstPointer = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArDoc(CArDoc* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = null;
		}

		internal unsafe MArDoc(CArDoc* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			ConstPointer = ptr;
			m_pOwnerObject = owner;
		}

		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(CArDoc* cptr, CArDoc* ptr)
		{
			ConstPointer = cptr;
			m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		public unsafe IntPtr InternalPointer
		{
			get {
				IntPtr result;
				checked
				{
					IntPtr intPtr = new IntPtr(ConstPointer);
					result = intPtr;
				}
				return result;
			}
		}

		/// <summary>
		/// IntPtr.Zero gives null. With isConst true, the doDelete argument is ignored and the
		/// result can never free the document; otherwise doDelete sets whether Dispose does.
		/// </summary>
		public static unsafe MArDoc WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			MArDoc rval = null;
			if (ptr != IntPtr.Zero)
			{
				rval = ((!isConst) ? new MArDoc((CArDoc*)ptr.ToPointer(), doDelete, null) : new MArDoc((CArDoc*)ptr.ToPointer(), null));
			}
			return rval;
		}

		public event EngineChangedEvent EngineChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_engineChanged = (EngineChangedEvent)Delegate.Combine(m_engineChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_engineChanged = (EngineChangedEvent)Delegate.Remove(m_engineChanged, value);
			}
		}

		[SpecialName]
		protected void raise_EngineChanged(object value0, int value1, int value2)
		{
			// The field is read once, so a handler removed on another thread after the null check
			// cannot make the invocation fail.
			EngineChangedEvent engineChangedEvent = m_engineChanged;
			if (engineChangedEvent != null)
			{
				engineChangedEvent(value0, value1, value2);
			}
		}

		public unsafe string HdrFilename
		{
			get {
				CArDoc* intPtr;
				checked
				{
					intPtr = ConstPointer;
				}
				return new string(Module1.CArDoc_HdrFilename(intPtr));
			}
		}

		public virtual unsafe string GetBgHdrFilename(int iWhich)
		{
			CArDoc* intPtr;
			checked
			{
				intPtr = ConstPointer;
			}
			// iWhich goes to the native call unchanged. A null native result becomes null rather
			// than an empty string.
			char* ptr = Module1.CArDoc_GetBgHdrFilename(intPtr, iWhich);
			if (ptr != null)
			{
				return new string(ptr);
			}
			return null;
		}

		public virtual int WriteModel(string sFileName)
		{
			// Passes a null view, selecting the overload that takes an MArView.
			return WriteModel(sFileName, (MArView)null);
		}

		public virtual int ReadModel(string sFileName)
		{
			return ReadModel(sFileName, (MArView)null);
		}

		public virtual void SetLightingFromPreset()
		{
			// Applies whatever preset the Presets property currently reports.
			SetLightingFromPreset(Presets);
		}

		public unsafe int Engine
		{
			get {
				CArDoc* cptr = ConstPointer;
				return Module1.CArDoc_Engine(cptr);
			}
		}

		public unsafe bool NoTransparentAlpha
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				int num = Module1.CArDoc_NoTransparentAlpha(ConstPointer);
				// Any positive native value counts as true; zero or a negative value gives false.
				return (byte)((num > 0) ? 1 : 0) != 0;
			}
		}

		public unsafe string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
		{
			string text = string.Empty;
			char* ptr = Module1.unmgdToXMLString(ConstPointer, bIncludeHeader);
			// A null or empty native string returns string.Empty. Only a non-empty buffer is
			// copied and then released with Module1.free, so the managed copy must be made before
			// the free.
			if (ptr != null && *(ushort*)ptr != 0)
			{
				text = new string(ptr);
				Module1.free((void*)ptr);
			}
			return text;
		}

		public string ToXMLString()
		{
			return ToXMLString(bIncludeHeader: true);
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
