/*
 * Exposes a native CArPlantDef plant definition to managed code through two raw pointers. Every
 * getter reads through m_cptr, and every setter first checks m_ptr, so a wrapper whose m_ptr is
 * null is read-only and its setters throw MIROZO.ConstException. The constructors and
 * WrapNativePointer decide which pointers are set, whether the wrapper deletes the native object
 * (m_bDoDelete) and which owner object it holds. Each scalar property reads or writes one native
 * field. Texture names, the link and the XML are copied into new managed strings, while the
 * thumbnail comes back as a raw address and a length.
 */
using System;
using System.IO;
using System.Drawing;
using Interop = System.Runtime.InteropServices;

namespace TallaVel
{   
    //---------------------------------------------------------------
    // class MArPlantDef 
    // Interface class that wraps the CArPlantDef in managed code.
    public partial class MArPlantDef : IArPlantDef, IDisposable
    {
		/// <summary>
		/// Write view of the native object. When it is null the wrapper is read-only and every
		/// setter throws instead of writing.
		/// </summary>
		internal unsafe CArPlantDef* m_ptr;
		/// <summary>
		/// Read view used by all getters. Every constructor except the protected ValueType one sets
		/// it.
		/// </summary>
		internal unsafe CArPlantDef* m_cptr;
		/// <summary>
		/// Holds the object passed as owner, which keeps that object reachable for as long as this
		/// wrapper is.
		/// </summary>
		internal object m_pOwnerObject;
		/// <summary>
		/// Ownership flag. It is true for wrappers built by the public constructor, and otherwise
		/// follows the handleDelete argument. ReleaseOwnership and SetDoDeleteFlag change it later.
		/// The owner-only and ValueType constructors leave it false.
		/// </summary>
		internal bool m_bDoDelete;

		public MArPlantDef()
		{
			// A wrapper that creates its own native object marks itself as that object's owner.
			m_bDoDelete = true;

			unsafe
			{
				// CNativeArPlantDef.Create receives this wrapper, and its result goes into both
				// views, giving a read-write wrapper.
				CArPlantDef* ptr = (CArPlantDef*) CNativeArPlantDef.Create(this);
				m_ptr = ptr;
				m_cptr = ptr;
			}
		}
		
		/// <summary>
		/// Leaves both pointers null so a derived class can attach its native object afterwards
		/// through SetNativePointers, which only assigns while both are null. The argument is not
		/// used, and m_bDoDelete keeps its default false.
		/// </summary>
		unsafe protected MArPlantDef(ValueType s)
		{			
			m_ptr = null;
			m_cptr = null;
		}

		/// <summary>
		/// Read-only view of a native object belonging to owner. Only m_cptr is set, so setters
		/// throw, and this wrapper never deletes the object.
		/// </summary>
		unsafe internal MArPlantDef(CArPlantDef* ptr, object owner)
		{
			m_cptr = ptr;
			m_ptr = null;
			m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		/// <summary>
		/// Read-write wrapper with no owner. handleDelete decides whether this wrapper takes
		/// ownership of the native object.
		/// </summary>
		unsafe internal MArPlantDef(CArPlantDef* ptr, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool handleDelete)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = null;
		}

		/// <summary>
		/// Same as the two-argument form, except that it also stores owner, so the wrapper is both
		/// writable and tied to another object.
		/// </summary>
		unsafe internal MArPlantDef(CArPlantDef* ptr, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool handleDelete, object owner)
		{
			m_bDoDelete = handleDelete;
			m_ptr = ptr;
			m_cptr = ptr;
			m_pOwnerObject = owner;
		}

		/// <summary>
		/// Derived wrappers may override this. The base only clears m_bDoDelete, so the wrapper no
		/// longer counts as owner of the native object.
		/// </summary>
		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		/// <summary>
		/// Sets the two views independently. For example, a non-null cptr with a null ptr turns the
		/// wrapper read-only. The derived SetPointers methods assign these base fields directly
		/// rather than calling this.
		/// </summary>
		unsafe internal void SetPointers(CArPlantDef* cptr, CArPlantDef* ptr)
		{
			m_cptr = cptr;
			m_ptr = ptr;
		}
		

		protected void SetDoDeleteFlag([Interop::MarshalAs(Interop::UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}

		/// <summary>
		/// Attaches a native object only once. It returns false when either view is already set or
		/// ptr is zero, so a second call with another address keeps the first one.
		/// </summary>
		[return: Interop::MarshalAs(Interop::UnmanagedType.U1)]
		unsafe protected bool SetNativePointers(IntPtr ptr, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool bConstOnly) 
		{
			bool bSuccess = false;
			if (m_cptr == null && m_ptr == null && ptr != IntPtr.Zero)
			{
				m_cptr = (CArPlantDef*) ptr.ToPointer();
				// With bConstOnly true only the read view is set, and the wrapper stays read-only.
				if (bConstOnly == false)
					m_ptr = (CArPlantDef*) ptr.ToPointer();
				bSuccess = true;
			}
			return bSuccess;
		}
        
		protected void SetOwnerReference(object owner)
		{
			m_pOwnerObject = owner;
		}


		/// <summary>
		/// Returns the read view's address, or zero when there is none. The address can be passed
		/// back to WrapNativePointer to make another wrapper over the same native object.
		/// </summary>
		public IntPtr InternalPointer
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return new IntPtr(ptr);
				}
			}
		}

		
		/// <summary>
		/// Returns null for a zero pointer, and neither branch sets an owner. For example, (p,
		/// true, true) gives a read-only wrapper with m_bDoDelete false, because isConst makes
		/// doDelete ignored. (p, false, true) gives a writable wrapper that owns p.
		/// </summary>
		unsafe public static MArPlantDef WrapNativePointer(IntPtr ptr, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool isConst, [Interop::MarshalAs(Interop::UnmanagedType.U1)] bool doDelete)
		{
			MArPlantDef obj = null;
			if (ptr != IntPtr.Zero)
			{
				if (isConst == true)
				{
					obj = new MArPlantDef((CArPlantDef*) ptr.ToPointer(), null);
				}
				else
				{
					obj = new MArPlantDef((CArPlantDef*) ptr.ToPointer(), doDelete, null);
				}
			}
			return obj;
		}



        /// <summary>
        /// Each read builds a new managed string from the native text, so editing the result leaves
        /// the native object unchanged. The five texture names have getters only.
        /// </summary>
        unsafe public string  LeafTexture
        {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return new string(ptr->m_sLeafTexture);
				}
			}
		}

        unsafe public string  ShootTexture
		{
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return new string(ptr->m_sShootTexture);
				}
			}
		}

        unsafe public string  BarkTexture
        {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return new string(ptr->m_sBarkTexture);
				}
			}
		}

        unsafe public string  TrunkTexture
		{
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return new string(ptr->m_sTrunkTexture);
				}
			}
		}

        unsafe public string  FlowerTexture
		{
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return new string(ptr->m_sFlowerTexture);
				}
			}
		}

        /// <summary>
        /// The int and float properties follow this pattern. The setter checks m_ptr before
        /// touching anything, so a read-only wrapper fails without a partial write. No range is
        /// checked, and any value, for example a negative Age, is stored as given.
        /// </summary>
        unsafe public int  Age
		{
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iAge;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetAge");
					ptr->m_iAge = value;
				}
			}	
		}

        unsafe public int  Flat
		{
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iFlat;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetFlat");
					ptr->m_iFlat = value;
				}
			}	
		}

        unsafe public int  BarkBump
		{
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iBarkBump;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetBarkBump");
					ptr->m_iBarkBump = value;
				}
			}	
		}

        /// <summary>
        /// Counts such as NumTrunks and NumRoots are not validated, so zero or a negative number
        /// reaches the native field unchanged.
        /// </summary>
        unsafe public int  NumTrunks
		{
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iNumTrunks;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetNumTrunks");
					ptr->m_iNumTrunks = value;
				}
			}	
		}

        unsafe public int  NumRoots
		{
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iNumRoots;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetNumRoots");
					ptr->m_iNumRoots = value;
				}
			}	
		}

        /// <summary>
        /// From here on the shape values are floats, written straight into the native fields with
        /// no conversion or rounding.
        /// </summary>
        unsafe public float  TrunkAngle
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fTrunkAngle;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetTrunkAngle");
					ptr->m_fTrunkAngle = value;
				}
			}	
		}

        unsafe public float  TrunkBending
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fTrunkBending;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetTrunkBending");
					ptr->m_fTrunkBending = value;
				}
			}	
		}

        unsafe public float  TrunkHorizontal
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fTrunkHorizontal;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetTrunkHorizontal");
					ptr->m_fTrunkHorizontal = value;
				}
			}	
		}

        unsafe public float  TrunkHeight
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fTrunkHeight;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetTrunkHeight");
					ptr->m_fTrunkHeight = value;
				}
			}	
		}

        unsafe public float  TrunkAngle0
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fTrunkAngle0;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetTrunkAngle0");
					ptr->m_fTrunkAngle0 = value;
				}
			}	
		}

        unsafe public float  TrunkSpread
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fTrunkSpread;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetTrunkSpread");
					ptr->m_fTrunkSpread = value;
				}
			}	
		}

        unsafe public float  Bending
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fBending;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetBending");
					ptr->m_fBending = value;
				}
			}	
		}

        unsafe public float  HorzBending
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fHorzBending;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetHorzBending");
					ptr->m_fHorzBending = value;
				}
			}	
		}

        unsafe public float  Crookedness
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fCrookedness;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetCrookedness");
					ptr->m_fCrookedness = value;
				}
			}	
		}

        unsafe public float  Angle
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fAngle;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetAngle");
					ptr->m_fAngle = value;
				}
			}	
		}

        unsafe public float  FirstBranch
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fFirstBranch;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetFirstBranch");
					ptr->m_fFirstBranch = value;
				}
			}	
		}

        unsafe public float  Spacing
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fSpacing;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetSpacing");
					ptr->m_fSpacing = value;
				}
			}	
		}

        unsafe public float  Taper
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fTaper;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetTaper");
					ptr->m_fTaper = value;
				}
			}	
		}

        unsafe public float  Fullness
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fFullness;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetFullness");
					ptr->m_fFullness = value;
				}
			}	
		}

        unsafe public float  Thickness
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fThickness;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetThickness");
					ptr->m_fThickness = value;
				}
			}	
		}

        unsafe public float  Scale
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fScale;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetScale");
					ptr->m_fScale = value;
				}
			}	
		}

        unsafe public float  BranchLength
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fBranchLength;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetBranchLength");
					ptr->m_fBranchLength = value;
				}
			}	
		}

        unsafe public float  Length
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fLength;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLength");
					ptr->m_fLength = value;
				}
			}	
		}

        unsafe public float  SubBending
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fSubBending;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetSubBending");
					ptr->m_fSubBending = value;
				}
			}	
		}

        unsafe public float  SubHorizontal
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fSubHorizontal;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetSubHorizontal");
					ptr->m_fSubHorizontal = value;
				}
			}	
		}

        unsafe public float  SubSpacing
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fSubSpacing;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetSubSpacing");
					ptr->m_fSubSpacing = value;
				}
			}	
		}

        unsafe public float  LeafWidth
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fLeafWidth;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafWidth");
					ptr->m_fLeafWidth = value;
				}
			}	
		}

        unsafe public float  LeafLength
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fLeafLength;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafLength");
					ptr->m_fLeafLength = value;
				}
			}	
		}

        unsafe public float  LeafSpacing
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fLeafSpacing;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafSpacing");
					ptr->m_fLeafSpacing = value;
				}
			}	
		}

        unsafe public float  LeafAngle
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fLeafAngle;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafAngle");
					ptr->m_fLeafAngle = value;
				}
			}	
		}

        unsafe public float  LeafUnderside
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fLeafUnderside;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafUnderside");
					ptr->m_fLeafUnderside = value;
				}
			}	
		}

        unsafe public float  LeafHighlight
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fLeafHighlight;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafHighlight");
					ptr->m_fLeafHighlight = value;
				}
			}	
		}

        unsafe public float  LeafTranslucency
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fLeafTranslucency;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafTranslucency");
					ptr->m_fLeafTranslucency = value;
				}
			}	
		}
	
        /// <summary>
        /// Leaves is an int, unlike the float leaf values before it, so a fractional count from the
        /// caller needs an explicit conversion.
        /// </summary>
        unsafe public int  Leaves
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iLeaves;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeaves");
					ptr->m_iLeaves = value;
				}
			}	
		}

        /// <summary>
        /// The getter returns a new ArNxt3fVector built from the three native components, so
        /// changing it does not move the native point. The whole vector has to be assigned back
        /// through the setter.
        /// </summary>
        unsafe public ArNxt3fVector  Eye
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return new ArNxt3fVector(ptr->m_pt3dEye.m_x, 
											 ptr->m_pt3dEye.m_y, 
											 ptr->m_pt3dEye.m_z);
				}
			}	
		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetEye");
					// ptr and m_ptr hold the same address here, so the single null check covers
					// all three component writes.
					ptr->m_pt3dEye.m_x = value.m_x;
					m_ptr->m_pt3dEye.m_y = value.m_y;
					m_ptr->m_pt3dEye.m_z = value.m_z;
				}
			}
		}

        /// <summary>
        /// Same copy rules as Eye, applied to the native target point.
        /// </summary>
        unsafe public ArNxt3fVector  Target
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return new ArNxt3fVector(ptr->m_pt3dTarget.m_x,
											 ptr->m_pt3dTarget.m_y,
											 ptr->m_pt3dTarget.m_z);


				}
			}	
		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetTarget");
					ptr->m_pt3dTarget.m_x = value.m_x;
					m_ptr->m_pt3dTarget.m_y = value.m_y;
					m_ptr->m_pt3dTarget.m_z = value.m_z;
				}
			}
		}
	
        /// <summary>
        /// A plain int. Nothing here limits it to the kLeafPattern values declared below.
        /// </summary>
        unsafe public int  LeafPattern
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iLeafPattern;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafPattern");
					ptr->m_iLeafPattern = value;
				}
			}	
		}
	
        /// <summary>
        /// A plain int. Nothing here checks it against kLeafFlags, so bits other than kApicalBud
        /// are stored too.
        /// </summary>
        unsafe public int  LeafFlags
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iLeafFlags;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetLeafFlags");
					ptr->m_iLeafFlags = value;
				}
			}	
		}

        /// <summary>
        /// Read and written like LeafFlags, as a raw int with no check on which bits are set.
        /// </summary>
        unsafe public int  FlowerFlags
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iFlowerFlags;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "SetFlowerFlags");
					ptr->m_iFlowerFlags = value;
				}
			}	
		}
  
		/// <summary>
		/// Returns the native thumbnail address and writes its length into iLength. No bytes are
		/// copied, so the address is only meaningful while the native buffer exists.
		/// </summary>
		public virtual IntPtr Thumbnail(ref Int32 iLength)
		{
			unsafe
			{
				// Like the other getters this uses the read view, as does the length below.
				CArPlantDef* ptr = m_cptr;
				// new IntPtr only wraps the address, and a null native buffer comes back as
				// IntPtr.Zero.
				IntPtr p = new IntPtr((void*) ptr->m_ptrThumbnail);
				iLength = m_cptr->m_iThumbnailLength;
				return p;
			}
		}

		/// <summary>
		/// Needs the write view: a read-only wrapper throws before the stream is requested. A null
		/// stream gives null; otherwise the image is decoded from the stream and cast to Bitmap.
		/// </summary>
		unsafe public Bitmap ThumbnailBitmap()
		{
			if (m_ptr == null)
				throw new MIROZO.ConstException("MArPlantDef", "ThumbnailStream");
			MemoryStream stm = ThumbnailStream();
			if (stm != null)
				return (Bitmap) Bitmap.FromStream(stm);
			return null;
		}

        /// <summary>
        /// Reads the same native length that Thumbnail writes into iLength, without handing out the
        /// address.
        /// </summary>
        unsafe public int  ThumbnailSize
	    {
		    get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iThumbnailLength;
				}
			}
		}

		/// <summary>
		/// From Density on, the setters pass the bare property name to ConstException, whereas the
		/// earlier setters pass a Set-prefixed name.
		/// </summary>
		unsafe public int Density
		{
			get
			{
				unsafe
				{ 
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iDensity;
				}
			}

			set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "Density");
					ptr->m_iDensity = value;
				}
			}	
		}

		unsafe public float Neatness
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fNeatness;
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "Neatness");
					ptr->m_fNeatness = value;
				}
			}	
		}

		unsafe public float ShootHorz
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fShootHorz;
				}
			}

			set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "ShootHorz");
					ptr->m_fShootHorz = value;
				}
			}	
		}
		
		/// <summary>
		/// Another raw int flag field, stored without checking which bits are set.
		/// </summary>
		unsafe public int FoliageFlags
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iFoliageFlags;
				}
			}

			set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FoliageFlags");
					ptr->m_iFoliageFlags = value;
				}
			}	
		}
	
		unsafe public float FlowerWidth
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fFlowerWidth;
				}
			}

			set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FlowerWidth");
					ptr->m_fFlowerWidth = value;
				}
			}	
		}

		unsafe public float FlowerLength
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fFlowerLength;
				}
			}

			set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FlowerLength");
					ptr->m_fFlowerLength = value;
				}
			}	
		}

		unsafe public float FlowerSpacing
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_fFlowerSpacing;
				}
			}

			set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FlowerSpacing");
					ptr->m_fFlowerSpacing = value;
				}
			}	
		}
	
		unsafe public int Flowers
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iFlowers;
				}
			}

			set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "Flowers");
					ptr->m_iFlowers = value;
				}
			}	
		}
	
		unsafe public int FlowerWhorl
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return ptr->m_iFlowerWhorl;
				}
			}

			set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FlowerWhorl");
					ptr->m_iFlowerWhorl = value;
				}
			}	
		}

		/// <summary>
		/// The getter and setter convert through different helpers, one on COleDateTime and one on
		/// CArPlantDef. The two directions must change together for a value to read back as it was
		/// written.
		/// </summary>
		unsafe public DateTime FTLeaf
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return COleDateTime.UnmanagedFILETIMEToLocalDateTime(&(ptr->m_ftLeaf));
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FTLeaf");
					// The setter gives the helper the native field's address, and the helper
					// writes the converted value there directly.
					CArPlantDef.UnmanagedLocalDateTimeToFILETIMEStructure(&(ptr->m_ftLeaf), value);
				}
			}	
		}
	
		unsafe public DateTime FTShoot
		{
			get
			{
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return COleDateTime.UnmanagedFILETIMEToLocalDateTime(&(ptr->m_ftShoot));
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FTShoot");
					CArPlantDef.UnmanagedLocalDateTimeToFILETIMEStructure(&(ptr->m_ftShoot), value);
				}
			}	
		}
		
		unsafe public DateTime FTBark
		{
			get
			{								
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return COleDateTime.UnmanagedFILETIMEToLocalDateTime(&(ptr->m_ftBark));
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FTBark");																					
					CArPlantDef.UnmanagedLocalDateTimeToFILETIMEStructure(&(ptr->m_ftBark), value);
				}
			}
		}
	
		unsafe public DateTime FTTrunk
		{
			get
			{								
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return COleDateTime.UnmanagedFILETIMEToLocalDateTime(&(ptr->m_ftTrunk));					
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FTTrunk");					
					CArPlantDef.UnmanagedLocalDateTimeToFILETIMEStructure(&(ptr->m_ftTrunk), value);
				}
			}	
		}

		unsafe public DateTime FTFlower
		{
			get
			{								
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					return COleDateTime.UnmanagedFILETIMEToLocalDateTime(&(ptr->m_ftFlower));					
				}
			}

		    set	
			{
				unsafe
				{
					CArPlantDef* ptr = m_ptr;				
					if (ptr == null)
						throw new MIROZO.ConstException("MArPlantDef", "FTFlower");										
					CArPlantDef.UnmanagedLocalDateTimeToFILETIMEStructure(&(ptr->m_ftFlower), value);
				}
			}	
		}

        /// <summary>
        /// Read-only. If the first character is zero the result is null rather than an empty
        /// string; otherwise the text up to the terminating zero is copied into a new string.
        /// </summary>
        unsafe public string Link
        {
            get 
            {
				unsafe
				{
					CArPlantDef* ptr = m_cptr;
					// The field is read as 16-bit units, and the cast below reads those units as
					// UTF-16 chars.
					ushort* ptrLinkUrl = ptr->m_szLinkUrl;
					if (*ptrLinkUrl != 0)
						return new string((char*) ptrLinkUrl);	
					return null;
				}
            }
        }

       unsafe public string ToXMLString([Interop::MarshalAs(Interop::UnmanagedType.U1)] bool bIncludeHeader)
		{
			char* p;

			string sXML = string.Empty;

			// The XML is built from the read view. The native buffer is released only after it
			// has been copied into a managed string.
			p = unmgdToXMLString(m_cptr, bIncludeHeader);
			// Unlike Link, a null or empty native result gives string.Empty, never null.
			if (p != null && *p != 0)
			{
				sXML = new string(p);
				free(p);
			}
			return sXML;
		}

		public string ToXMLString()
		{
			// Shorthand that always includes the header.
			return ToXMLString(true);
		}


		/// <summary>
		/// The derived wrappers override this and call it last in both branches, so both disposal
		/// paths end here. The disposing flag alone picks which IArPlantDef dispose call runs.
		/// </summary>
		protected virtual void Dispose([Interop::MarshalAs(Interop::UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				IArPlantDef_DisposeRef();
			else
				IArPlantDef_DisposeUnRef();
		}		

		// Calls referenced Dispose method in above
        public void Dispose()
        {
			Dispose(true);
			// Nothing here records a finished dispose, so calling Dispose() a second time goes
			// through Dispose(true) again.
			GC.SuppressFinalize(this);       
		}

		// Additional types
		public enum kTexture 
		{
			/// <summary>
			/// Values are implicit, 0 through 4 in declaration order, so (int)kTexture.kTrunk is 3.
			/// </summary>
			kLeaf,
			kShoot,
			kBark,
			kTrunk,
			kFlower
		}

		public enum kLeafPattern
		{
			/// <summary>
			/// Each pattern has a value of its own: kSpiral is 2, between kSymmetric and kWhorl1.
			/// </summary>
			kAlternating = 0,	
			kSymmetric = 1,
			/// <summary>
			/// Values are explicit, so casting always gives 3 for kWhorl1, whatever its position in
			/// the list.
			/// </summary>
			kWhorl1 = 3,
			kSpiral = 2
		}

		public enum kLeafFlags 
		{
			/// <summary>
			/// A single-bit value, so further flags can be combined with it by bitwise OR without
			/// overlap.
			/// </summary>
			kApicalBud = 0x1,
		}
    }
}
