/*
 * Wraps a native CArMapping block so managed code can read and write its fields at fixed byte
 * offsets. Each wrapper holds two pointers. Every getter reads through m_cptr, while every setter
 * and Init need m_ptr. A wrapper with only m_cptr set is read-only, and its setters throw
 * ConstException. m_bDoDelete decides whether disposal runs the native destructor and frees the
 * memory, and both disposal paths then clear the pointers.
 */
namespace TallaVel
{

using System;
using System.Runtime.InteropServices;

public partial class MArMapping : IArMapping, IDisposable
{
  // Constructor
  public MArMapping()
  {
    m_bDoDelete = true;
    unsafe
    {
      // Allocates the 120-byte native object and runs its native constructor in place. If the
      // constructor throws, the finally block frees the block. If the allocation returns null,
      // both pointers stay null.
      CArMapping* cPtr = (CArMapping* )NativeMethods.MemAlloc(120u);
      CArMapping* l_ptr = null;
      bool constructed = false;
      try
      {
        if (cPtr != null)
        {
          l_ptr = NativeMethods.CArMapping_Constructor(cPtr);
        }
        constructed = true;
      }
      finally
      {
        if (!constructed)
        {
          NativeMethods.MemFree(cPtr);
        }
      }
      m_ptr = l_ptr;
      m_cptr = m_ptr;
    }
  }

  // Internal constructor
  protected MArMapping(ValueType s)
  {
    unsafe
    {
      m_ptr = null;
      m_cptr = null;
    }
  }

  // Internal constructor
  unsafe internal MArMapping(CArMapping* ptr, object owner) 
  {
    // Read-only view: m_ptr stays null, so setters and Init throw. The native object is never
    // deleted from here, and holding owner keeps that object reachable for as long as this wrapper
    // is.
    m_cptr = ptr;
    m_ptr = null;
    m_bDoDelete = false;
    m_pOwnerObject = owner;
  }

  // Internal constructor
  unsafe internal MArMapping(CArMapping* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
  {
    m_bDoDelete = handleDelete;
    m_ptr = ptr;
    m_cptr = ptr;
    m_pOwnerObject = null;
  }

  // Internal constructor
  unsafe internal MArMapping(CArMapping* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) 
  {
    m_bDoDelete = handleDelete;
    m_ptr = ptr;
    m_cptr = ptr;
    m_pOwnerObject = owner;
  }

  // Internal Methods
  virtual internal void ReleaseOwnership()
  {
    m_bDoDelete = false;
  }

  unsafe internal void SetPointers(CArMapping* cptr, CArMapping* ptr)
  {
    m_cptr = cptr;
    m_ptr = ptr;
  }


  // Protected methods
  protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
  {
    m_bDoDelete = on;
  }


  [return: MarshalAs(UnmanagedType.U1)]
  protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
  {
    // Attaching succeeds only on a wrapper that has no pointers yet and is given a non-zero
    // address. With bConstOnly true only m_cptr is set, which gives a read-only wrapper.
    if (m_cptr != null || m_ptr != null || ptr == IntPtr.Zero)
    {
      return false;
    }

    m_cptr = (CArMapping* )ptr.ToPointer();
    if (!bConstOnly)
    {
      m_ptr = (CArMapping* )ptr.ToPointer();
    }
    return true;
  }



  protected void SetOwnerReference(object owner)
  {
    m_pOwnerObject = owner;
  }

  // Internal fields
  unsafe internal CArMapping* m_ptr;
  unsafe internal CArMapping* m_cptr;
  internal object m_pOwnerObject;
  internal bool m_bDoDelete;


  // Public methods
  public IntPtr InternalPointer
  {
    get { unsafe { return new IntPtr((void* )m_cptr); } }
  }


  private void DisposeNative()
  {
    unsafe
    {
      CArMapping* oldptr = m_ptr;
      // Frees only memory this wrapper owns. Because both pointers are cleared afterwards, a
      // second Dispose finds m_ptr null and does nothing native.
      if (oldptr != null && m_bDoDelete) 
      {
        CArMapping* l_ptr = oldptr;
        NativeMethods.CArMapping_Destructor(l_ptr);
        NativeMethods.MemFree(l_ptr);
      }

      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Performs the same release as DisposeNative and is reached from Dispose(false), but without the
  /// SuppressFinalize call.
  /// </summary>
  private void FinalizeNative()
  {
    unsafe
    {
      CArMapping* oldptr = m_ptr;
      if (oldptr != null && m_bDoDelete)
      {
        CArMapping* l_ptr = oldptr;
        NativeMethods.CArMapping_Destructor(l_ptr);
        NativeMethods.MemFree(l_ptr);
      }

      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }
  }

  public static MArMapping WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
  {
    unsafe
    {
      if (ptr == IntPtr.Zero)
      {
        return null;
      }

      // A const wrapper never deletes, so doDelete is ignored when isConst is true. A zero address
      // yields null rather than a wrapper.
      if (isConst)
      {
        return new MArMapping((CArMapping* )ptr.ToPointer(), (object )null);
      }
      return new MArMapping((CArMapping* )ptr.ToPointer(), doDelete, (object )null);
    }
  }

  public enum kType : int
  {
    kTiledSpherical = 8,
    kUV = 7,
    kEquirectangular = 6,
    kAzimuthal = 5,
    kCylindrical = 4,
    kPlanar = 3,
    kBox = 2,
    kDefault = 1,
    kUnknown = 0
  }


  public int Init(int iType)
  {
    unsafe
    {
      CArMapping* l_ptr = m_ptr;
      if (l_ptr == null)
      {
        throw new MIROZO.ConstException("MArMapping", "Init");
      }

      // Forwards iType to the native Init with the four remaining arguments fixed at zero and
      // returns the native result. iType is not checked against kType.
      return NativeMethods.CArMapping_Init(l_ptr, iType, 0, 0, 0, 0);
    }
  }

  public  ArNxt3fPoint Origin
  {
    get
    {
      unsafe
      {
        ArNxt3fPoint v = new ArNxt3fPoint();
        // Origin is the three floats at the start of the native object, at offsets 0, 4 and 8.
        // ZAxis follows at offset 12 and XAxis at 24, each twelve bytes long.
        v.Set((float* )((CArMapping* )m_cptr));
        return v;
      }
    }
    set
    {
      unsafe
      {
        CArMapping* l_ptr = m_ptr;
        if (l_ptr == null)
        {
          throw new MIROZO.ConstException("MArMapping", "Origin");
        }

        float* l_data = (float* ) ((byte* )l_ptr + 0);
        *(float* )l_data = value.m_x;
        *(float* )(l_data + 1) = value.m_y;
        *(float* )(l_data + 2) = value.m_z;
      }
    }
  }




  public  ArNxt3fVector ZAxis
  {
    get
    {
      unsafe
      {
        ArNxt3fVector v = new ArNxt3fVector();
        v.Set((float* ) ((byte* )m_cptr + 12));
        return v;
      }
    }
    set
    {
      unsafe
      {
        CArMapping* l_ptr = m_ptr;
        if (l_ptr == null)
        {
          throw new MIROZO.ConstException("MArMapping", "ZAxis");
        }

        float* l_data = (float* ) ((byte* )l_ptr + 12);
        *(float* )l_data = value.m_x;
        *(float* )(l_data + 1) = value.m_y;
        *(float* )(l_data + 2) = value.m_z;
      }
    }
  }

  public  ArNxt3fVector XAxis
  {
    get
    {
      unsafe
      {
        ArNxt3fVector v = new ArNxt3fVector();
        v.Set((float* ) ((byte* )m_cptr + 24));
        return v;
      }
    }
    set
    {
      unsafe
      {
        CArMapping* l_ptr = m_ptr;
        if (l_ptr == null)
        {
          throw new MIROZO.ConstException("MArMapping", "XAxis");
        }

        float* l_data = (float* ) ((byte* )l_ptr + 24);
        *(float* )l_data = value.m_x;
        *(float* )(l_data + 1) = value.m_y;
        *(float* )(l_data + 2) = value.m_z;
      }
    }
  }

  public int Type
  {
    // Type is the int at byte offset 48. The setter stores any int without checking it against
    // kType.
    get { unsafe { return *(int* )((byte* )m_cptr + 48); } }
    set
    {
      unsafe
      {
        CArMapping* l_ptr = m_ptr;
        if (l_ptr == null)
        {
          throw new MIROZO.ConstException("MArMapping", "Type");
        }

        *(int* )((byte* )l_ptr + 48) = (int )value;
      }
    }
  }

  public bool HasMatrix
  {
    [return: MarshalAs(UnmanagedType.U1)] get
    {
      unsafe
      {
        // Reads the int at offset 52, where any positive value counts as true, so 0 or a negative
        // value gives false.
        return *(int* )((byte* )m_cptr + 52) > 0;
      }
    }
  }


  // Protected Methods
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      DisposeNative();
    }
    else
    {
      FinalizeNative();
    }
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

}
}
