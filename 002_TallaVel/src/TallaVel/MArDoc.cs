/*
 * Managed wrapper for a native document. It constructs the document natively, registers a doc
 * handle that leads back to this object, exposes settings, model I/O and XML export, and raises
 * EngineChanged when the engine value really changes. Getters read through m_cptr without a check.
 * NewGroup, PrepI, LoadMaterial and the Presets, Engine and NoTransparentAlpha setters first load
 * m_ptr and throw MIROZO.ConstException when it is null, which is the case for read-only wrappers.
 * Most members are thin P/Invoke stubs into ArNxtToolkit that pass the native pointer as pThis.
 * The nested enums give the integer codes for backgrounds, sky, ambient level, presets and plant
 * season.
 */
using System.Runtime.InteropServices;

namespace TallaVel
{
	public partial class MArDoc : IArDoc, System.IDisposable
	{
		/// <summary>
		/// Native delete entry point; the constructor passes it to the unwind helper to release a
		/// document whose construction threw.
		/// </summary>
		[DllImport("ArNxtToolkit", EntryPoint = "ArDoc_Delete", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe void _mtDel(void* ptr);

		internal unsafe CArDoc* m_ptr;
		internal unsafe CArDoc* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;
		/// <summary>
		/// Order: raw allocation, native construction with no DOM pointer, a doc handle bound to
		/// this wrapper, then defaults applied to m_Base. m_bDoDelete is true, so this wrapper owns
		/// the document it creates.
		/// </summary>
		public MArDoc()// called from .net, initializer for members if any, passes ref to me for .net to hold for callbacks
		{
			m_bDoDelete = true;
			unsafe
			{
				CNativeArDoc* cptr;
				{
					CNativeArDoc* temp = (CNativeArDoc*)MallocHelper.Alloc(sizeof(CNativeArDoc));
					bool __moveon = false;
					try
					{
						if (temp != null)
						{
							cptr = _cn_ctor(temp, System.IntPtr.Zero);
							// The handle is allocated into the native object's m_hOwner slot and
							// its target is set to this wrapper, so native code holding the
							// document can reach the managed object.
							Module1.SetDocHandleTarget(Module1.AllocDocHandle((DocHandle*)&cptr->m_hOwner), this);
							Module1.ArDocDefaults(&cptr->m_Base);
							__moveon = true;
						}
						else
						{
							cptr = null;
							__moveon = true;
						}
					}
					finally
					{
						// __moveon is still false only when _cn_ctor threw, and in that case the
						// raw 1808-byte block is released here. If Alloc returned null, both
						// pointers stay null, and every member that checks m_ptr throws
						// ConstException.
						if (!__moveon)
							CppHelpers.__CxxCallUnwindDelDtor((delegate*<void*, void>)&_mtDel, temp);
					}
				}
				m_ptr = (CArDoc*)cptr;
				m_cptr = (CArDoc*)cptr;
			}
		}
		protected MArDoc(System.ValueType s)
		{
			unsafe
			{
				m_ptr = null;
				m_cptr = null;
			}
		}

		/// <summary>
		/// Read-only wrapper: m_ptr stays null, so the guarded members throw ConstException, and it
		/// never takes ownership.
		/// </summary>
		internal unsafe MArDoc(CArDoc* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArDoc(CArDoc* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}
		internal unsafe MArDoc(CArDoc* ptr, [MarshalAs(UnmanagedType.I1)] bool handleDelete, object owner)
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
		internal unsafe void SetPointers(CArDoc* cptr, CArDoc* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
		}
		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.I1)] bool on)
		{
			m_bDoDelete = on;
		}
		[return: MarshalAs(UnmanagedType.I1)]
		protected unsafe bool SetNativePointers(System.IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool bConstOnly)
		{
			// Attaches only to a wrapper with no pointers yet and only to a nonzero address;
			// bConstOnly true sets just m_cptr, leaving the wrapper read-only.
			if ( 0 == (nint)m_cptr && 0 == (nint)m_ptr && ptr != System.IntPtr.Zero)
			{
				m_cptr = (CArDoc*)ptr;
				if (!bConstOnly)
				{
					m_ptr = (CArDoc*)ptr;
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}

		public unsafe System.IntPtr InternalPointer
		{
			get
			{
				System.IntPtr ptr = new System.IntPtr(m_cptr);
				return ptr;
			}
		}

		public static unsafe MArDoc WrapNativePointer(System.IntPtr ptr,
										[MarshalAs(UnmanagedType.I1)] bool isConst,
										[MarshalAs(UnmanagedType.I1)] bool doDelete)
		{
			// A zero address yields null. isConst takes precedence over doDelete, so a const
			// wrapper never owns the document.
			if( ptr == System.IntPtr.Zero)
				return null;

			if (isConst)
			{
				return new MArDoc((CArDoc*)ptr, null);
			}
			else
			{
				return new MArDoc((CArDoc*)ptr, doDelete, null);
			}
		}

		public enum kBackgroundType
		{
			kBgColor = 0,
			kBgImage = 1,
			kBgHDRi = 2,
			kBgPlanarHdri = 3
		};
		/// <summary>
		/// The values do not follow declaration order: planar is 0, cylindrical 1 and spherical 2.
		/// </summary>
		public enum kBackgroundProjection
		{
			kBgCylindrical = 1,
			kBgPlanar = 0,
			kBgSpherical = 2
		};
		public enum kWhich
		{
			kBgVisible,
			kBgReflected,
			kBgRefracted,
			kBgLighting,
		}
		public enum kSkyType
		{
			kAnalyticalSky = 1,
			kHdrSky = 2,
			kColorSky = 3,
			kImageSky = 4
		};
		public enum kAmbientType
		{
			kAmbientNone = 0,
			kAmbientExterior = 1,
			kAmbientInterior = 2,
			/// <summary>
			/// The aliases share values with the named types: kAmbientLow is 3 (Studio),
			/// kAmbientMedium is 2 (Interior) and kAmbientHigh is 1 (Exterior).
			/// </summary>
			kAmbientStudio = 3,		kAmbientLow = kAmbientStudio,	kAmbientMedium = kAmbientInterior,	kAmbientHigh = kAmbientExterior
		};
		/// <summary>
		/// Implicit numbering: kIdHdr 0, kIdLighting 1, kIdQuick 2; kArchExteriorDaylight 3 through
		/// kArchQuick 6; kArchInteriorDaylight 7 through kArchInteriorDaylightLow 9; then
		/// kArchLighting 10, kArchLightingQuick 11 and kCustom 12. kPresetStudio equals 0 and
		/// kPresetInteriorDaylight equals 7.
		/// </summary>
		public enum kPresets
		{
			kIdHdr,		kIdLighting,	kIdQuick,
			kPresetStudio = kIdHdr,
			kPresetExteriorDaylight = 3,
			kArchExteriorDaylight = kPresetExteriorDaylight,	kArchSkyOnly,	kArchHdr,		kArchQuick,
			kArchInteriorDaylight,
			kArchInteriorDaylightMedium,
			kArchInteriorDaylightLow,
			kPresetInteriorDaylight = kArchInteriorDaylight, // compatability
			kArchLighting = 10,
			kPresetArtificial = kArchLighting, // compatability
			kArchLightingQuick,
			kCustom
		};
		public enum kPlantSeason
		{
			kEarlySpring,	kSpring,		kLateSpring,	kSummer,		kLateSummer,	kAutumn,		kWinter
		};
		public delegate void EngineChangedEvent(object sender, int oldValue, int newValue);
		public event EngineChangedEvent EngineChanged;
		/// <summary>
		/// Invokes EngineChanged only when a handler is attached; the Engine setter raises the
		/// event directly instead of calling this.
		/// </summary>
		protected void raise_EngineChanged(object value0, int value1, int value2) { EngineChanged?.Invoke(value0, value1, value2); }
		[DllImport("ArNxtToolkit", EntryPoint = "ArDoc_Construct", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe CNativeArDoc* _cn_ctor(CNativeArDoc* pThis, System.IntPtr pDOM);
		public unsafe int NewGroup()
		{
			CArDoc* pThis = m_ptr;
			if( !(0 != (nint)pThis) )
			{ throw new MIROZO.ConstException("MArDoc","NewGroup"); }
			return ArToolkit_CArDoc_NewGroup_api(pThis);
		}
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe int ArToolkit_CArDoc_NewGroup_api(CArDoc* pThis);
		public unsafe string HdrFilename
		{
			get { return new string(_unmg_get_HdrFilename(m_cptr)); }
			// The getter copies the native string read through m_cptr. The setter writes through
			// Mutable("HdrFilename") into m_szHdrFilename with Module1.SetChars, bounded to 256.
			set { Module1.SetChars(Mutable("HdrFilename")->m_szHdrFilename, value, 256); }
		}
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe char* _unmg_get_HdrFilename(CArDoc* pThis);
		/// <summary>
		/// Returns null when the native call returns null; otherwise it returns a managed copy of
		/// the native UTF-16 string.
		/// </summary>
		public virtual unsafe string GetBgHdrFilename(int iWhich)
		{
			char* __rv = ArToolkit_CArDoc_GetBgHdrFilename_api(m_cptr, iWhich);
			if (__rv != null)
				return new string(__rv);
			return null;
		}
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe char* ArToolkit_CArDoc_GetBgHdrFilename_api(CArDoc* pThis, int iWhich);
		/// <summary>
		/// Same as the two-argument overload with null as the second argument; ReadModel below does
		/// the same.
		/// </summary>
		public virtual int WriteModel(string sFileName)
		{
			return WriteModel(sFileName, null);
		}
		public virtual int ReadModel(string sFileName)
		{
			return ReadModel(sFileName, null);
		}
		public unsafe int PrepI()
		{
			CArDoc* pThis = m_ptr;
			if( !(0 != (nint)pThis) )
			{ throw new MIROZO.ConstException("MArDoc","PrepI"); }
			return ArToolkit_CArDoc_PrepI_api(pThis);
		}
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe int ArToolkit_CArDoc_PrepI_api(CArDoc* pThis);
		public unsafe int LoadMaterial(int Id)
		{
			CArDoc* pThis = m_ptr;
			if( !(0 != (nint)pThis) )
			{ throw new MIROZO.ConstException("MArDoc","LoadMaterial"); }
			return ArToolkit_CArDoc_LoadMaterial_api(pThis, Id);
		}
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe int ArToolkit_CArDoc_LoadMaterial_api(CArDoc* pThis, int Id);
		/// <summary>
		/// Stored as an int 16 bytes into the native document. The getter reads it through m_cptr
		/// with no check; the setter writes it through m_ptr after the const check.
		/// </summary>
		public unsafe int Presets
		{
			get { return *(int*)((nint)m_cptr + 16); }
			set
			{
				CArDoc* pThis = m_ptr;
				if( !(0 != (nint)pThis) )
				{ throw new MIROZO.ConstException("MArDoc","Presets"); }
				*(int*)((nint)pThis + 16) = value;
			}
		}
		/// <summary>
		/// Applies whatever preset value is currently stored in Presets.
		/// </summary>
		public virtual void SetLightingFromPreset()
		{
			SetLightingFromPreset(Presets);
		}
		public unsafe int Engine
		{
			get { return ArToolkit_CArDoc_GetEngine_api(m_cptr); }
			set 
			{
				int old;
				CArDoc* pThis = m_ptr;
				if( !(0 != (nint)pThis) )
				{ throw new MIROZO.ConstException("MArDoc","SetEngine"); }
				// The setter reads back after setting, so the event reports what the native side
				// now holds. For example, with old 1, setting 2 and native holding 2 raises (this,
				// 1, 2). Setting 2 when the value is already 2, or when the native side keeps 1,
				// raises nothing.
				old = ArToolkit_CArDoc_GetEngine_api(pThis);
				ArToolkit_CArDoc_SetEngine_api(m_ptr, value);
				int now = ArToolkit_CArDoc_GetEngine_api(m_ptr);
				if (old != now) EngineChanged?.Invoke(this, old, now);
			}
		}
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe int ArToolkit_CArDoc_GetEngine_api(CArDoc* pThis);
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe void ArToolkit_CArDoc_SetEngine_api(CArDoc* pThis, int arg0);
		public unsafe bool NoTransparentAlpha
		{
			// Any positive native result counts as true; zero or negative counts as false. The
			// setter passes 1 or 0.
			[return: MarshalAs(UnmanagedType.I1)]
			get { return ArToolkit_CArDoc_IsNoTransparentAlpha_api(m_cptr)>0; }
			[param: MarshalAs(UnmanagedType.I1)]
			set 
			{
				CArDoc* pThis = m_ptr;
				if( !(0 != (nint)pThis) )
				{ throw new MIROZO.ConstException("MArDoc","SetNoTransparentAlpha"); }
				ArToolkit_CArDoc_SetNoTransparentAlpha_api(pThis, value ? 1 : 0);
			}
		}
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe int ArToolkit_CArDoc_IsNoTransparentAlpha_api(CArDoc* pThis);
		[DllImport("ArNxtToolkit", CallingConvention = CallingConvention.Cdecl)]
		static extern unsafe void ArToolkit_CArDoc_SetNoTransparentAlpha_api(CArDoc* pThis, int arg0);
		/// <summary>
		/// A null or empty native result gives string.Empty. Otherwise the text is copied into a
		/// managed string and the native buffer is released with CppHelpers.__mt_free.
		/// </summary>
		public unsafe string ToXMLString([MarshalAs(UnmanagedType.I1)]bool bIncludeHeader)
		{
			char* __rv = null;
			__rv = unmg_ToXMLString(m_cptr, bIncludeHeader);
			string __result0 = string.Empty;
			if (__rv != null && *(ushort*)__rv != 0) {
				__result0 = new string(__rv);
				CppHelpers.__mt_free((void*)__rv);
			}
			return __result0;
		}
		/// <summary>
		/// Builds the XML with ArXmlFields.ToXmlString, passing a callback that writes this
		/// document into the supplied writer with Module1.WriteDoc.
		/// </summary>
		static unsafe char* unmg_ToXMLString(CArDoc* pThis, [MarshalAs(UnmanagedType.I1)] bool bIncludeHeader)
		{
			return ArXmlFields.ToXmlString(bIncludeHeader, w => Module1.WriteDoc(pThis, (CArXmlWriter*)w));
		}
		/// <summary>
		/// Defaults to including the header.
		/// </summary>
		public string ToXMLString()
		{
			return ToXMLString(true);
		}

		/// <summary>
		/// disposing true runs _Dispose; false runs _FinalDispose.
		/// </summary>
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
