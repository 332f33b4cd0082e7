using System;

namespace Flamingo
{
  public abstract class FlamingoCommonObject : IDisposable
  {
    IntPtr m_pointer;
    IntPtr m_attached_pointer;

    // A wrapper overrides the ways it is created and deleted; one that is only ever attached to an
    // object its document holds (the sun) creates and deletes nothing.
    internal virtual IntPtr NativeNew(IntPtr source) { throw new NotImplementedException(); }
    internal virtual IntPtr NativeNewWithDoc(IntPtr pointerToDoc) { throw new NotImplementedException(); }
    internal virtual void NativeDelete(IntPtr pointer) { throw new NotImplementedException(); }

    /// <summary>
    /// The attached pointer takes precedence over the document, and the document over the copy
    /// source. An attached pointer is borrowed and never deleted.
    /// </summary>
    internal FlamingoCommonObject(IntPtr copyFrom, IntPtr attachTo, IntPtr arDocPointer)
    {
      if (attachTo != IntPtr.Zero)
        m_attached_pointer = attachTo;
      else if (arDocPointer != IntPtr.Zero)
        m_pointer = NativeNewWithDoc(arDocPointer);
      else
        m_pointer = NativeNew(copyFrom);
    }

    ~FlamingoCommonObject()
    {
      Dispose();
    }

    internal IntPtr NonConstPointer => ConstPointer;
    internal IntPtr ConstPointer => m_attached_pointer == IntPtr.Zero ? m_pointer :m_attached_pointer;

    /// <summary>
    /// A second call deletes nothing because the pointers are zeroed, but OnDispose runs again.
    /// </summary>
    public void Dispose()
    {
      OnDispose();
      if (m_pointer != IntPtr.Zero)
      {
        NativeDelete(m_pointer);
        m_pointer = IntPtr.Zero;
      }
      m_attached_pointer = IntPtr.Zero;
    }

    protected virtual void OnDispose()
    {
    }
  }
}
