/*
 * Wraps a native decal record for managed callers, on top of the image-map wrapper it derives
 * from. Each instance holds two pointers to the same native object: m_cptr for reads and m_ptr for
 * writes, and a null m_ptr makes the wrapper read-only. Property getters pass m_cptr to ArNative
 * calls. Every setter and mutating method first checks m_ptr and throws ConstException when it is
 * null. SetPointers and SetNativePointers keep the base class's pointers in step with this
 * class's, so both layers act on one native object.
 */
namespace TallaVel
{

using System;
using System.Runtime.InteropServices;

 public partial class MArDecal : MArImageMap, IArDecal
 { 


/// <summary>
/// Writable pointer, null when the wrapper is read-only; m_cptr below is the read pointer the
/// getters use.
/// </summary>
internal unsafe CArDecal* m_ptr;
internal unsafe CArDecal* m_cptr;

/// <summary>
/// Sets both pointer pairs together, and the base receives the same addresses cast to CArImageMap*,
/// so image-map members and decal members work on one native object.
/// </summary>
internal unsafe void SetPointers( CArDecal* cptr, CArDecal* ptr)
{
	m_cptr=cptr;
	m_ptr=ptr;
	base.m_cptr=(CArImageMap*)cptr;
	base.m_ptr=(CArImageMap*)ptr;
}

[return: MarshalAs(UnmanagedType.U1)]
protected unsafe bool SetNativePointers(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
 {
    	// Binds only once: it succeeds only while both pointers are still null and ptr is
    	// non-zero, and otherwise returns false with nothing changed. With bConstOnly true, only
    	// m_cptr is set, which gives a read-only wrapper.
    	if( (null==m_cptr) && (null==m_ptr) && (System.IntPtr.Zero!=ptr) )
	{
    		m_cptr = (CArDecal*) ptr.ToPointer();
		if( !bConstOnly )
			m_ptr = (CArDecal*) ptr.ToPointer();
		// The base is bound with the same ptr and bConstOnly, so its pointers match this class's.
		base.SetNativePointers(ptr,bConstOnly);
		return true;
	}
	return false;
 }

 private unsafe void unmgdFinalize()
 { 
	m_ptr=null;
        m_cptr=null;
 }

 public static unsafe MArDecal WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
{
	// A zero pointer yields null rather than a wrapper, and when isConst is true, doDelete is not
	// passed on.
	if(ptr==IntPtr.Zero)
		return null;
	else if( isConst )
	    	return new MArDecal((CArDecal*)ptr.ToPointer(),null);
	else	
	    	return new MArDecal((CArDecal*)ptr.ToPointer(),doDelete,null);
}

[return: MarshalAs(UnmanagedType.U1)] 
virtual public unsafe bool CopyFrom( MArDecal src )
{
    CArDecal* ptr=m_ptr;
	if( null==ptr  )
		throw new MIROZO.ConstException("MArDecal","Projection");
	if( null==src )
		return false;
	// Copies from src into this decal. CopyTo below reverses the direction. src is read through
	// its read-only pointer, so a read-only src can be copied.
	ArNative.ArCopy( ptr, src.m_cptr );
	return true;
}
[return: MarshalAs(UnmanagedType.U1)] 
virtual public unsafe bool CopyTo( MArDecal src )
{
    // Copies the other way from CopyFrom: this decal's writable pointer is the source and
    // src.m_ptr is the destination.
    CArDecal* ptr=m_ptr;
	if( null==ptr  )
		throw new MIROZO.ConstException("MArDecal","Projection");
	if( null==src )
		return false;
	ArNative.ArCopy( src.m_ptr, ptr );
	return true;
}


public unsafe  int Projection
{
 	get{ return ArNative.ArGetProjection(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","Projection");
		ArNative.ArSetProjection(ptr, value);
		}
}

/// <summary>
/// bOn is passed as 1 or 0 to the three-argument native call, while the Flags setter below passes
/// the whole value to the two-argument call.
/// </summary>
public unsafe void SetFlags(int Flags, [MarshalAs(UnmanagedType.U1)] bool bOn)
{
    	CArDecal* ptr=m_ptr; 
	if( null==ptr  )
		throw new MIROZO.ConstException("MArDecal","Flags");
	ArNative.ArSetFlags(ptr,Flags, bOn ? 1 : 0);
}

public unsafe int Flags
{
 	get{ return ArNative.ArGetFlags(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","Flags");
		ArNative.ArSetFlags(ptr, value);
		}
}

public unsafe float Strength
{
 	get{ return ArNative.ArGetStrength(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","Strength");
		ArNative.ArSetStrength(ptr, value);
		}
}

public unsafe float Bump
{
 	get{ return ArNative.ArGetBump(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","Bump");
		ArNative.ArSetBump(ptr, value);
		}
}

public unsafe ArNxt3fPoint Location
{
 	// Fills a fresh point by reference through the read pointer, so the getter also works on a
 	// read-only wrapper.
 	get{ 	ArNxt3fPoint v=new ArNxt3fPoint();
		ArNative.ArGetLocation(m_cptr,ref v);
		return v;
		}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","Location");
		ArNative.ArSetLocation(ptr,value);
		}
}
	

public unsafe ArNxt3fVector XAxis
{
 	get{ 	ArNxt3fVector v=new ArNxt3fVector();
		ArNative.ArGetXAxis(m_cptr,ref v);
		return v;
		}
}
	
	
public unsafe ArNxt3fVector YAxis
{
 	get{ 	ArNxt3fVector v=new ArNxt3fVector();
		ArNative.ArGetYAxis(m_cptr,ref v);
		return v;
		}
}
	
public unsafe MArMaterial Material
{
 	get{ 	CArMaterial* ptr=m_cptr->m_pMaterial;
		// The returned material is borrowed from this decal and never freed by the wrapper; it is
		// read-only when this decal is. Passing this as owner keeps the decal alive while the
		// material wrapper exists.
		return ( null!=ptr ) ? ( null==m_ptr ? new MArMaterial( ptr, this) : new MArMaterial( ptr, false, this) ) : null;
		}
}

public unsafe float XScale
{
 	get{ return ArNative.ArGetXScale(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","XScale");
		ArNative.ArSetXScale(ptr, value);
		}
}

public unsafe float YScale
{
 	get{ return ArNative.ArGetYScale(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","YScale");
		ArNative.ArSetYScale(ptr, value);
		}
}

public unsafe float ZScale
{
 	get{ return ArNative.ArGetZScale(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","ZScale");
		ArNative.ArSetZScale(ptr, value);
		}
}

public unsafe float Radius
{
 	get{ return ArNative.ArGetRadius(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","Radius");
		ArNative.ArSetRadius(ptr, value);
		}
}

public unsafe float CylHeight
{
 	get{ return ArNative.ArGetCylHeight(m_cptr);}
	set{ 
    		CArDecal* ptr=m_ptr; 
		if( null==ptr  )
		 	throw new MIROZO.ConstException("MArDecal","CylHeight");
		ArNative.ArSetCylHeight(ptr, value);
		}
}

public unsafe void SetAxes(ArNxt3fVector x, ArNxt3fVector y, ArNxt3fVector z)
{
    	CArDecal* ptr=m_ptr; 
	if( null==ptr  )
		throw new MIROZO.ConstException("MArDecal","SetAxes");
	ArNative.ArSetAxes(m_ptr,x,y,z);
}
/// <summary>
/// The two-axis form passes null in place of the third axis.
/// </summary>
public unsafe void SetAxes(ArNxt3fVector x, ArNxt3fVector y)
{
    	CArDecal* ptr=m_ptr; 
	if( null==ptr  )
		throw new MIROZO.ConstException("MArDecal","SetAxes");
	ArNative.ArSetAxes(m_ptr,x,y,null);
}

public unsafe void PrepMaterial()
{
	CArDecal* ptr=m_ptr;
	if( null==ptr )
		throw new MIROZO.ConstException("MArImageMap","PrepMaterial");
	ArNative.ArPrepMaterial(ptr);	
}

public unsafe string ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
{
	string sXml=string.Empty;
	char* pXml;
	pXml= ArNative.unmgdToXMLString(this.m_cptr,bIncludeHeader);
	// The native text is copied into a managed string before its buffer is freed, and a null or
	// empty result returns string.Empty.
	if( null!=pXml && 0!=*pXml)
	{
		sXml=new string(pXml);
		libc.free((void*)pXml);	// careful!
	}
	return sXml;
}

public string ToXMLString()
{
	return this.ToXMLString(true);
}
 /// <summary>
 /// When disposing, this class drops its own pointers first, and base.Dispose(true) runs in the
 /// finally block even if that step throws; on the finalizer path only base.Dispose(false) runs.
 /// </summary>
 protected override void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing )
  {
    if( disposing ) {
	try {
			this.unmgdFinalize( );
	} finally {
        		base.Dispose(true);
	}
    }
	else
        		base.Dispose(false);
  }


//constants

public enum kFlags
{
	/// <summary>
	/// These are bit flags: kProjectBoth 0xc is kBackwardProject 0x4 OR kForwardProject 0x8.
	/// </summary>
	kDoubleSided = 0x1,
	kXAxisReversed = 0x2,
	kBackwardProject = 0x4,
	kForwardProject = 0x8,
	kProjectBoth = 0xc
};

public enum kProjection
{
	/// <summary>
	/// Implicit numbering gives kCylindrical 1, kSpherical 2 and kUV 3.
	/// </summary>
	kPlanar = 0,
	kCylindrical,
	kSpherical,
	kUV
};
 }

}
