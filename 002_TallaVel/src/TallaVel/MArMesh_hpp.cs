/*
 * Wraps a native CArMesh using the same two-pointer scheme as the mapping wrapper. Getters read
 * through m_cptr, the GroupId setter needs m_ptr, and m_bDoDelete decides whether disposal
 * releases the native object. Mesh counts and ids are read as ints at fixed byte offsets.
 */
namespace TallaVel
{

 
using System;
using System.Runtime.InteropServices;

public partial class MArMesh : IArMesh, IDisposable
{

  // Constructors
  protected MArMesh(ValueType s)
  {
    unsafe
    {
      m_ptr = null;
      m_cptr = null;
    }
  }

  // Internal constructor
  unsafe internal MArMesh(CArMesh* ptr, object owner) 
  {
    // Read-only view: m_ptr stays null and nothing is deleted from here. The owner is kept
    // reachable for as long as this wrapper lives.
    m_cptr = ptr;
    m_ptr = null;
    m_bDoDelete = false;
    m_pOwnerObject = owner;
  }

  // Internal constructor
  unsafe internal MArMesh(CArMesh* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
  {
    m_bDoDelete = handleDelete;
    m_ptr = ptr;
    m_cptr = ptr;
    m_pOwnerObject = null;
  }

  // Internal constructor
  unsafe internal MArMesh(CArMesh* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner) 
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

  unsafe internal void SetPointers(CArMesh* cptr, CArMesh* ptr)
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
    // Only a wrapper with no pointers yet accepts a non-zero address. Setting bConstOnly leaves
    // m_ptr null.
    if (m_cptr != null || m_ptr != null || ptr == IntPtr.Zero)
    {
      return false;
    }

    m_cptr = (CArMesh* )ptr.ToPointer();
    if (!bConstOnly)
    {
      m_ptr = (CArMesh* )ptr.ToPointer();
    }
    return true;
  }



  protected void SetOwnerReference(object owner)
  {
    m_pOwnerObject = owner;
  }

  // Internal fields
  unsafe internal CArMesh* m_ptr;
  unsafe internal CArMesh* m_cptr;
  internal object m_pOwnerObject;
  internal bool m_bDoDelete;


  // Public methods
  public IntPtr InternalPointer
  {
    get { unsafe { return new IntPtr((void* )m_cptr); } }
  }
  public static MArMesh WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
  {
    unsafe
    {
      if (ptr == IntPtr.Zero)
      {
        return null;
      }

      // With isConst true, doDelete is ignored and the wrapper never deletes. A zero address
      // returns null.
      if (isConst)
      {
        return new MArMesh((CArMesh* )ptr.ToPointer(), (object )null);
      }
      return new MArMesh((CArMesh* )ptr.ToPointer(), doDelete, (object )null);
    }
  }

  public enum kMaterialParent : int
  {
    kParentAlternate = -3,
    kParent = -2
  }

  public int NumVerts
  {
    // The offsets in use are MeshId 16, GroupId 20, FaceCount 24, NumVerts 28 and Flags 32, each a
    // four-byte int read through m_cptr.
    get { unsafe { return *(int* )((byte* )m_cptr + 28); } }
  }

  public int MeshId
  {
    get { unsafe { return *(int* )((byte* )m_cptr + 16); } }
  }

  public int FaceCount
  {
    get { unsafe { return *(int* )((byte* )m_cptr + 24); } }
  }

  public int Flags
  {
    get { unsafe { return *(int* )((byte* )m_cptr + 32); } }
  }

  public int GroupId
  {
    get { unsafe { return *(int* )((byte* )m_cptr + 20); } }
    set
    {
      unsafe
      {
        CArMesh* l_ptr = m_ptr;
        if (l_ptr == null)
        {
          // Writes need m_ptr, so a wrapper built by the owner constructor or with bConstOnly
          // throws here.
          throw new MIROZO.ConstException("MArMesh", "GroupId");
        }

        *(int* )((byte* )l_ptr + 20) = value;
      }
    }
  }


  // Protected Methods
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    // Explicit disposal takes DisposeNative, and finalization takes FinalizeNative.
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
