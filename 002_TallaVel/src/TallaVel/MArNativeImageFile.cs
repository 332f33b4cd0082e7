/*
 * Wraps a native CArNativeImageFile and exposes its fields as properties, plus file reading,
 * writing and a color conversion. Reads go through m_cptr and writes through m_ptr; each setter
 * throws ConstException when m_ptr is null, which is the case for wrappers built by the
 * two-argument owner constructor or by WrapNativePointer with isConst set. The public constructor
 * allocates and builds a native object that this wrapper then owns, while the other paths adopt an
 * existing pointer and own it only when told to. The embedded bitmap is handed out as a non-owning
 * MArDibSection that keeps this object referenced.
 */
using System;
using System.Runtime.InteropServices;
namespace TallaVel {
	public partial class MArNativeImageFile : IArNativeImageFile, IDisposable {
		internal unsafe CArNativeImageFile* m_ptr;
		internal unsafe CArNativeImageFile* m_cptr;
		internal object m_pOwnerObject;
		internal bool m_bDoDelete;

		// Glue code for the public methods 
		public int Write(string sFileName) {
			// Writing without progress reporting: a null MArNativeImageProgress is passed to the
			// two-argument overload.
			return Write(sFileName, (TallaVel.MArNativeImageProgress)null);
		}
		public int Read(string sFileName) {
			return Read(sFileName, (TallaVel.MArNativeImageProgress)null);
		}
		public TallaVel.ArNxtColor LumToColor(TallaVel.ArNxtColor cLum) {
			unsafe {
				TallaVel.ArNxtColor retVal;
				retVal = new TallaVel.ArNxtColor();
				// Uses m_cptr, so conversion works on read-only wrappers too; the input color is
				// passed read-only and the native call writes the result into the freshly created
				// color through its writable pointer.
				Module1.ConvertLumToColor(m_cptr, cLum.GetConstPtr(), retVal.GetPtr());
				return retVal;
			}
		}

		// Nested Types
		public enum kDisplayMode {
			kDisplayImage = 0,
			kDisplayImageAndAlpha = 1,
			kDisplayAlpha = 2,
			kDisplayMaterial = 3,
			kDisplayDistance = 4
		};

		public enum kMapping {
			ChunkScanline = 20,
			ChunkDepthScanline = 21,
			/// <summary>
			/// ChunkMaskedColorScanline and ChunkColorScanline share the value 22, so they compare
			/// equal and converting 22 back to a name yields only one of them.
			/// </summary>
			ChunkMaskedColorScanline = 22,
			ChunkColorScanline = 22,
			ChunkUnmaskedColorScanline = 23,
			ChunkDepthAndMaterialScanline = 24,
			ChunkDoc = 5,
			ChunkView = 4,
			ChunkHeader = 1
		};

		/////////////////////////////////////////////
		// Others...
		// This constructor is raw and unsafe.  It can only be called from derived
		// classes and the owner is responsible for calling SetNativePointers...
		//
		unsafe protected MArNativeImageFile(ValueType s) {
			m_ptr  = null;
			m_cptr = null;
		}

		/////////////////////////////////////////////
		// Copy and Destroy
		unsafe internal MArNativeImageFile(CArNativeImageFile* ptr, object owner) {
			// Read-only wrapper: m_ptr stays null, so every setter below throws, and m_bDoDelete
			// is false so the native object is not owned here.
			m_cptr  = ptr;
			m_ptr   = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		unsafe internal MArNativeImageFile(CArNativeImageFile* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr  = ptr;
			m_pOwnerObject = null;
		}

		unsafe internal MArNativeImageFile(CArNativeImageFile* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) {
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr  = ptr;
			m_pOwnerObject = owner;
		}

		virtual internal void ReleaseOwnership() { m_bDoDelete = false; }


		// Internal methods
		unsafe internal void SetPointers( CArNativeImageFile* cptr, CArNativeImageFile* ptr ) {
			m_cptr = (CArNativeImageFile*) cptr;
			m_ptr  = (CArNativeImageFile*) ptr;
		}

		unsafe protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on) {
			m_bDoDelete = on;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly) {
			// Succeeds only while a pointer is still null and ptr is non-zero; bConstOnly true
			// fills just m_cptr, leaving setters disabled until a later call supplies m_ptr.
			if (((m_cptr == null) || (m_ptr == null)) && (ptr!=IntPtr.Zero)) {
				m_cptr = (CArNativeImageFile*) ptr;
				if (!bConstOnly) {
					m_ptr  = (CArNativeImageFile*) ptr;
				}
				return true;
			}
			return false;
		}

		protected void SetOwnerReference(object owner) {
			m_pOwnerObject = owner;
		}

		unsafe public MArDibSection ArDibSection {
			get {
				MArDibSection retVal;
				nint val;
				// The native call takes the read pointer, so the bitmap can be fetched from
				// read-only wrappers; a zero result maps to null.
				val = (Module1.NativeImageFileDibSection((IntPtr)m_cptr));
				if (0==val) {
					retVal = null;
				} else {
					// A new wrapper is built on each access; it gets a writable pointer but
					// m_bDoDelete false, so it does not own the bitmap, and it keeps this file
					// object reachable as its owner.
					retVal = new MArDibSection((CArDibSection*)val, false, this);
				}
				return retVal;
			}
		}

		unsafe public TallaVel.ArNxt2i Res {
			get {
				TallaVel.ArNxt2i retVal;
				CArNativeImageFile *pTmpPtr;
				// Precondition: m_cptr is non-null, since getters dereference it with no check.
				pTmpPtr = m_cptr;
				// The result is a new ArNxt2i built from the two values, so changing it does not
				// alter m_Res; assign the property back to update the native field.
				retVal = new TallaVel.ArNxt2i(pTmpPtr->m_Res.x, pTmpPtr->m_Res.y);
				return retVal;
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","ResSet");
				} else {
					// Writes go through m_ptr; value.Get receives the address of m_Res viewed as
					// ints and fills it in place.
					value.Get((int*)&pTmpPtr->m_Res);
				}
			}
		}

		unsafe public TallaVel.ArNxt3fVector Eye {
			get {
				TallaVel.ArNxt3fVector retVal;
				CArNativeImageFile *pTmpPtr;
				pTmpPtr = m_cptr;
				retVal = new TallaVel.ArNxt3fVector(pTmpPtr->m_Eye.x, pTmpPtr->m_Eye.y, pTmpPtr->m_Eye.z);
				return retVal;
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","EyeSet");
				} else {
					// Same pattern with floats: the vector fills m_Eye in place through a float
					// pointer.
					value.Get((float*)&pTmpPtr->m_Eye);
				}
			}
		}

		unsafe public TallaVel.ArNxt3fVector Viewdir {
			get {
				TallaVel.ArNxt3fVector retVal;
				CArNativeImageFile *pTmpPtr;
				pTmpPtr = m_cptr;
				retVal = new TallaVel.ArNxt3fVector(pTmpPtr->m_Viewdir.x, pTmpPtr->m_Viewdir.y, pTmpPtr->m_Viewdir.z);
				return retVal;
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","ViewdirSet");
				} else {
					value.Get((float*)&pTmpPtr->m_Viewdir);
				}
			}
		}

		unsafe public TallaVel.ArNxt3fVector Up {
			get {
				TallaVel.ArNxt3fVector retVal;
				CArNativeImageFile *pTmpPtr;
				pTmpPtr = m_cptr;
				retVal = new TallaVel.ArNxt3fVector(pTmpPtr->m_Up.x, pTmpPtr->m_Up.y, pTmpPtr->m_Up.z);
				return retVal;
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","UpSet");
				} else {
					value.Get((float*)&pTmpPtr->m_Up);
				}
			}
		}

		unsafe public float Fov {
			get {
				// Scalar getters read the field straight through m_cptr; the matching setter
				// writes through m_ptr after the read-only check.
				return ((m_cptr)->m_Fov);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","FovSet");
				} else pTmpPtr->m_Fov=value;
			}
		}

		unsafe public int Projection {
			get {
				return ((m_cptr)->m_Projection);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","ProjectionSet");
				} else pTmpPtr->m_Projection=value;
			}
		}

		unsafe public int Width {
			get {
				return ((m_cptr)->m_Width);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","WidthSet");
				} else pTmpPtr->m_Width=value;
			}
		}

		unsafe public int Height {
			get {
				return ((m_cptr)->m_Height);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","HeightSet");
				} else pTmpPtr->m_Height=value;
			}
		}

		unsafe public float Key {
			get {
				return ((m_cptr)->m_Key);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","KeySet");
				} else pTmpPtr->m_Key=value;
			}
		}

		unsafe public float White {
			get {
				return ((m_cptr)->m_White);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","WhiteSet");
				} else pTmpPtr->m_White=value;
			}
		}

		unsafe public float InvWhite2 {
			get {
				return ((m_cptr)->m_InvWhite2);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","InvWhite2Set");
				} else pTmpPtr->m_InvWhite2=value;
			}
		}

		unsafe public float Inv_L_WorldAvg {
			get {
				return ((m_cptr)->m_Inv_L_WorldAvg);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","Inv_L_WorldAvgSet");
				} else pTmpPtr->m_Inv_L_WorldAvg=value;
			}
		}

		unsafe public float WhitePoint {
			get {
				return ((m_cptr)->m_WhitePoint);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","WhitePointSet");
				} else pTmpPtr->m_WhitePoint=value;
			}
		}

		unsafe public float L_WorldAvg {
			get {
				return ((m_cptr)->m_L_WorldAvg);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","L_WorldAvgSet");
				} else pTmpPtr->m_L_WorldAvg=value;
			}
		}

		unsafe public float MinValue {
			get {
				return ((m_cptr)->m_MinValue);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","MinValueSet");
				} else pTmpPtr->m_MinValue=value;
			}
		}

		unsafe public float MaxValue {
			get {
				return ((m_cptr)->m_MaxValue);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","MaxValueSet");
				} else pTmpPtr->m_MaxValue=value;
			}
		}

		unsafe public float Samples {
			get {
				return ((m_cptr)->m_Samples);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","SamplesSet");
				} else pTmpPtr->m_Samples=value;
			}
		}

		unsafe public float MaxDistance {
			get {
				return ((m_cptr)->m_MaxDistance);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","MaxDistanceSet");
				} else pTmpPtr->m_MaxDistance=value;
			}
		}

		unsafe public float MinDistance {
			get {
				return ((m_cptr)->m_MinDistance);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","MinDistanceSet");
				} else pTmpPtr->m_MinDistance=value;
			}
		}

		unsafe public float Magnification {
			get {
				return ((m_cptr)->m_Magnification);
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","MagnificationSet");
				} else pTmpPtr->m_Magnification=value;
			}
		}

		unsafe public TallaVel.ArNxt2i Offset {
			get {
				TallaVel.ArNxt2i retVal;
				CArNativeImageFile *pTmpPtr;
				pTmpPtr = m_cptr;
				retVal = new TallaVel.ArNxt2i(pTmpPtr->m_Offset.x, pTmpPtr->m_Offset.y);
				return retVal;
			}
			set {
				CArNativeImageFile *pTmpPtr;
				pTmpPtr=m_ptr;
				if (null==pTmpPtr) {
					throw new MIROZO.ConstException("MArNativeImageFile","OffsetSet");
				} else {
					value.Get((int*)&pTmpPtr->m_Offset);
				}
			}
		}

		/////////////////////////////////////////////
		// Constructors
		unsafe public MArNativeImageFile() {
			CArNativeImageFile *p1, p0;
			// Allocates raw native memory sized for the struct, then constructs in place; the new
			// object is owned, so m_bDoDelete is set at the end.
			p0 = (CArNativeImageFile*) Module1.AllocateNativeMemory( (uint)sizeof(CArNativeImageFile) );
			try {
				if (p0==null) {
				    p1=null;
				} else {
				    p1=Module1.CreateNativeImageFile(p0);
				}
			} catch {
				// On an exception from construction the raw block is released via FreeNative and
				// the exception rethrown.
				Module1.___CxxCallUnwindDelDtor( ( delegate* < void*, void > )( &Module1.FreeNative ), p0 );
				throw;
			}
			m_ptr = p1;
			m_cptr = p1;
			this.m_bDoDelete = true;
		}

		unsafe public IntPtr InternalPointer
		{
			get
			{
				IntPtr retVal;

				// Returns the read pointer, which every adopting path sets, so even a read-only
				// wrapper exposes its address.
				retVal = new IntPtr(m_cptr);

				return retVal;
			}
		}

		unsafe static public MArNativeImageFile WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete) {
			MArNativeImageFile retVal;
			if (ptr==IntPtr.Zero) {
				retVal = null;
			} else {
				if (isConst) {
					// isConst wins over doDelete: a read-only wrapper never takes ownership
					// whatever doDelete says.
					retVal = new MArNativeImageFile((CArNativeImageFile*)ptr.ToPointer(), null);
				} else {
					retVal = new MArNativeImageFile((CArNativeImageFile*)ptr.ToPointer(), doDelete, null);
				}
			}
			return retVal;
		}

		/////////////////////////////////////////////
		// IDisposable
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			unsafe {
				if (disposing) {
// From Dispose() the direct cleanup runs; a call with false runs CleanUp instead.
CleanUpDirect();
				} else {
					try {
CleanUp();
					} finally {
					}
				}
			}
		}
		public void Dispose() {
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
