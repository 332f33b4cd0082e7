/*
 * Wraps a native spinlock with the same read/write pointer pair, owner reference and delete flag
 * as the other wrappers, but exposes only Acquire. Both cleanup paths delete the native object
 * only when the wrapper owns it and holds a writable pointer. They then clear the flag and both
 * pointers, so a second call does nothing.
 */
namespace TallaVel
{

using System;
using System.Runtime.InteropServices;

 public class MArSpinlock : IArSpinlock, IDisposable
 { 
internal unsafe CArSpinlock* m_ptr;
internal unsafe CArSpinlock* m_cptr;
internal object m_pOwnerObject;
internal bool m_bDoDelete;

protected unsafe MArSpinlock(System.ValueType s)
{
	m_ptr=null;
	m_cptr=null;
}

internal unsafe MArSpinlock( CArSpinlock* ptr, object owner )
	{
		m_cptr=ptr;
		m_ptr=null;
		m_bDoDelete=false;
		m_pOwnerObject=owner;
	}
	
internal unsafe MArSpinlock( CArSpinlock* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete )
	{
		m_bDoDelete=handleDelete;
		m_ptr=ptr;
		m_cptr=ptr;
		m_pOwnerObject=null;
	}
	
internal unsafe MArSpinlock( CArSpinlock* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner )
	{
		m_bDoDelete=handleDelete;
		m_ptr=ptr;
		m_cptr=ptr;
		m_pOwnerObject=owner;
	}
	
internal virtual void ReleaseOwnership()
	{
		this.m_bDoDelete=false;
	}

internal unsafe void SetPointers( CArSpinlock* cptr, CArSpinlock* ptr)
{
	this.m_cptr=cptr;
	this.m_ptr=ptr;
}

protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
{
	this.m_bDoDelete=on;
}

[return: MarshalAs(UnmanagedType.U1)]
protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
 {
    	if( (null==m_cptr) && (null==m_ptr) && (IntPtr.Zero!=ptr) )
	{
    		m_cptr = (CArSpinlock*) ptr.ToPointer();
		if( !bConstOnly )
			m_ptr = (CArSpinlock*) ptr.ToPointer();
		return true;
	}
	return false;
 }

protected void SetOwnerReference(object owner)
{
	this.m_pOwnerObject=owner;
}

public unsafe IntPtr InternalPointer
{
	get
	{
	    	return new IntPtr(m_cptr); 
	}
}

 /// <summary>
 /// Deletes only when m_ptr is non-null and m_bDoDelete is set, so a read-only or non-owning
 /// wrapper never frees the lock here; afterwards all state is cleared.
 /// </summary>
 private unsafe void unmgdDispose()
 { 
        CArSpinlock *ptr=m_ptr;
   	if( null!=ptr )
	{
        	if( m_bDoDelete )
				libcpp.OperatorDelete((void*) ptr); // clean up
	}
	m_bDoDelete=false;
	m_ptr=null;
        m_cptr=null;
	GC.SuppressFinalize(this);
 }
 
 /// <summary>
 /// Performs the same cleanup as unmgdDispose, without the SuppressFinalize call, for the finalizer
 /// path.
 /// </summary>
 private unsafe void unmgdFinalize()
 { 
        CArSpinlock *ptr=m_ptr;
   	if( null!=ptr )
	{
        	if( m_bDoDelete )
				libcpp.OperatorDelete((void*) ptr); // clean up
	}
	m_bDoDelete=false;
	m_ptr=null;
        m_cptr=null;
 }
	public static unsafe MArSpinlock WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
	{
		// A zero pointer yields null, and a const wrap ignores doDelete and leaves the delete flag
		// false.
		if(ptr==IntPtr.Zero)
			return null;
		else if( isConst )
	    		return new MArSpinlock((CArSpinlock*)ptr.ToPointer(),null);
		else	
	    		return new MArSpinlock((CArSpinlock*)ptr.ToPointer(),doDelete,null);
	}
public unsafe void Acquire(int iSpin,int msSleep)
{
	// m_cptr is set for both read-only and writable wrappers.
	ArNative.ArAcquireSpinlock(m_cptr, iSpin, msSleep);
}
	
public unsafe void Acquire(int iSpin)
{
	// Passes 1 as msSleep.
	ArNative.ArAcquireSpinlock(m_cptr, iSpin, 1);
}
  protected virtual void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing )
  {
    if( disposing ) {
		this.unmgdDispose( );
    }
    else {
			this.unmgdFinalize( );
    }
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }

 }

}
