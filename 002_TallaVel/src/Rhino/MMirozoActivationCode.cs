/*
 * Wraps a native activation-code object in a managed class. Two pointers name the object: m_ptr is
 * used for writing and m_cptr for reading, and m_bDoDelete says whether this wrapper frees it. The
 * public constructors allocate and own a new native object, while the internal constructors and
 * WrapNativePointer adopt one made elsewhere. Validation and copying go through m_ptr, and Dispose
 * or the finalizer frees the object only when this wrapper owns it.
 */
using System;

namespace Rhino
{
  namespace License
  {

    public class MMirozoActivationCode : IMirozoActivationCode, IDisposable
    {

      /// <summary>
      /// Returns the validity status of the activation code.
      /// </summary>
      public unsafe ValidationReturnCodes IsValid(
      )
      {
        // The native result is cast straight to ValidationReturnCodes, so its integer values must
        // match that enum's members.
        return (ValidationReturnCodes)Module1.MMirozoActivationCode_IsValid(m_ptr);
      }

      /// <summary>
      /// Writable pointer; it is null for read-only wrappers, and it is the only pointer that
      /// Destroy and Delete free.
      /// </summary>
      internal unsafe TelriRioActivationCode* m_ptr;
      /// <summary>
      /// Read pointer returned by InternalPointer; it is set even when m_ptr is null.
      /// </summary>
      internal unsafe TelriRioActivationCode* m_cptr;
      /// <summary>
      /// Holds a reference to the owning object, keeping it reachable while this wrapper is
      /// reachable.
      /// </summary>
      internal object m_pOwnerObject;
      internal bool m_bDoDelete;
      public unsafe MMirozoActivationCode(MMirozoActivationCode src)
      {
        Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
        m_bDoDelete = true;

        {
          // Allocates 96 bytes of native memory, then constructs the object in place.
          TelriRioActivationCode* pNewMember = (TelriRioActivationCode*)Module1.@new((uint)sizeof(TelriRioActivationCode));
          // Stays false until the native constructor returns. If that constructor throws first,
          // the catch frees the raw block so it does not leak.
          bool disposeOnBadAllocException = false;
          try
          {
            // If allocation returned null, m_ptr stays null, and CopyFrom and Destroy then skip
            // the object through their null checks.
            if (null != pNewMember)
            {
              m_ptr = Module1.TelriRioActivationCode_new1(pNewMember);
              disposeOnBadAllocException = true;
            }
            else
              m_ptr = null;
          }
          catch
          {
            if (!disposeOnBadAllocException)
              Module1.delete(pNewMember);
            throw;
          }
        }

        Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
        // Copies only when src has a writable pointer; a read-only source, whose m_ptr is null,
        // leaves the new object in its default state.
        if ((null != src) && (this != src))
        {
          TelriRioActivationCode* pConstThis = (TelriRioActivationCode*)src.m_ptr;
          if (IntPtr.Zero != (IntPtr)pConstThis)
          {
            TelriRioActivationCode* pThis = m_ptr;
            if (IntPtr.Zero != (IntPtr)pThis)
            {
              Module1.TelriRioActivationCode_CopyFrom(pThis, pConstThis);
            }
          }
        }
        // Both pointers now name the same owned object, so InternalPointer returns the allocated
        // address.
        m_cptr = m_ptr;
      }

      public unsafe MMirozoActivationCode()
      {
        Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
        m_bDoDelete = true;

        {
          TelriRioActivationCode* pNewMember = (TelriRioActivationCode*)Module1.@new((uint)sizeof(TelriRioActivationCode));
          bool disposeOnBadAllocException = false;
          try
          {
            if (null != pNewMember)
            {
              m_ptr = Module1.TelriRioActivationCode_new1(pNewMember);
              disposeOnBadAllocException = true;
            }
            else
              m_ptr = null;
          }
          catch
          {
            if (!disposeOnBadAllocException)
              Module1.delete(pNewMember);
            throw;
          }
        }

        m_cptr = m_ptr;
      }

      /// <summary>
      /// Leaves both pointers null so that a subclass can attach a native object later through
      /// SetNativePointers.
      /// </summary>
      protected unsafe MMirozoActivationCode(System.ValueType s)
      {
        m_ptr = null;
        m_cptr = null;
      }

      /// <summary>
      /// Read-only view: m_ptr stays null and m_bDoDelete is false, so this wrapper can neither
      /// change nor free the object.
      /// </summary>
      internal unsafe MMirozoActivationCode(TelriRioActivationCode* ptr, object owner)
      {
        m_cptr = ptr;
        m_ptr = null;
        m_bDoDelete = false;
        m_pOwnerObject = owner;
      }

      /// <summary>
      /// Adopts a writable pointer; handleDelete decides whether Dispose or the finalizer frees it.
      /// </summary>
      internal unsafe MMirozoActivationCode(TelriRioActivationCode* ptr, bool handleDelete)
      {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = null;
      }

      internal unsafe MMirozoActivationCode(TelriRioActivationCode* ptr, bool handleDelete, object owner)
      {
        m_bDoDelete = handleDelete;
        m_ptr = ptr;
        m_cptr = ptr;
        m_pOwnerObject = owner;
      }

      /// <summary>
      /// After this call, disposal only clears the pointers and leaves the native object alive.
      /// </summary>
      internal virtual void ReleaseOwnership()
      {
        m_bDoDelete = false;
      }

      internal unsafe void SetPointers(TelriRioActivationCode* cptr, TelriRioActivationCode* ptr)
      {
        m_cptr = cptr;
        m_ptr = ptr;
      }

      protected void SetDoDeleteFlag(bool on)
      {
        m_bDoDelete = on;
      }

      /// <summary>
      /// Attaches only once. It returns false if either pointer is already set or ptr is zero. With
      /// bConstOnly true, only m_cptr is set, so the object can be read but is never freed here.
      /// </summary>
      protected unsafe bool SetNativePointers(IntPtr ptr, bool bConstOnly)
      {
        if ((null == m_cptr) && (null == m_ptr) && (ptr != IntPtr.Zero))
        {
          m_cptr = (TelriRioActivationCode*)ptr.ToPointer();
          if (!bConstOnly)
            m_ptr = (TelriRioActivationCode*)ptr.ToPointer();
          return true;
        }
        return false;
      }

      protected void SetOwnerReference(object owner)
      {
        m_pOwnerObject = owner;
      }

      /// <summary>
      /// Gets a raw C++ (CRhinoObject*).
      /// Can be used in methods that otherwise require IntPtr
      /// "pRhinoObject" arguments.
      /// Use is discouraged because it bypasses all memory
      /// management. Don't store this onto the heap or try to
      /// manage it directly.
      /// </summary>
      public unsafe IntPtr InternalPointer
      {
        get {
          return new IntPtr((void*)m_cptr); }
      }

      /// <summary>
      /// Runs from Dispose. It calls the in-place destructor and then delete only when this wrapper
      /// owns the object, and it clears all pointers so that a second Dispose does nothing.
      /// </summary>
      private unsafe void Destroy()
      {
        {
          TelriRioActivationCode* pThis = m_ptr;
          if (null != pThis && m_bDoDelete)
          {
            Module1.TelriRioActivationCode_InPlaceDestructor(pThis);
            Module1.delete(pThis);
          }
        }
        m_bDoDelete = false;
        m_ptr = null;
        m_cptr = null;
        System.GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Finalizer path: does the same release as Destroy but does not suppress finalization, which
      /// is already running.
      /// </summary>
      private unsafe void Delete()
      {
        {
          TelriRioActivationCode* pThis = m_ptr;
          if (null != pThis && m_bDoDelete)
          {
            Module1.TelriRioActivationCode_InPlaceDestructor(pThis);
            Module1.delete(pThis);
          }
        }
        m_bDoDelete = false;
        m_ptr = null;
        m_cptr = null;
      }

      /// <summary>
      /// Example: isConst true with doDelete true still gives a read-only wrapper with m_bDoDelete
      /// false, so doDelete counts only for writable wrappers. A zero pointer yields null.
      /// </summary>
      public static unsafe MMirozoActivationCode WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
      {
        if (ptr == IntPtr.Zero)
          return null;
        if (isConst)
          return new MMirozoActivationCode((TelriRioActivationCode*)ptr.ToPointer(), null);
        return new MMirozoActivationCode((TelriRioActivationCode*)ptr.ToPointer(), doDelete, null);
      }

      /// <summary>
      /// Create a copy of this object
      /// </summary>
      public unsafe void CopyFrom(MMirozoActivationCode src)
      {
        Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
        // Does nothing when src is null, is this object, or either side lacks a writable pointer;
        // otherwise the native copy overwrites this object's state in place.
        if ((null != src) && (this != src))
        {
          TelriRioActivationCode* pConstSrc = (TelriRioActivationCode*)src.m_ptr;
          if (IntPtr.Zero != (IntPtr)pConstSrc)
          {
            TelriRioActivationCode* pThis = m_ptr;
            if (IntPtr.Zero != (IntPtr)pThis)
            {
              Module1.TelriRioActivationCode_CopyFrom(pThis, pConstSrc);
            }
          }
        }
      }

      /// <summary>
      /// Create a copy of this object
      /// </summary>
      public MMirozoActivationCode Clone()
      {
        Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
        // The copy constructor allocates a fresh owned native object, so the clone is disposed
        // separately from this one.
        return new MMirozoActivationCode(this);
      }

      protected virtual void Dispose(bool disposing)
      {
        if (disposing)
          Destroy();
        else
          Delete();
      }

      public void Dispose()
      {
        Dispose(true);
        System.GC.SuppressFinalize(this);
      }

      ~MMirozoActivationCode()
      {
        Dispose(false);
      }
    }
  }
}
