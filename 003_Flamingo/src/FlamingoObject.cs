/*
 * Wraps a native object and moves its state to and from XML strings and byte arrays through
 * abstract native hooks that each subclass supplies. A wrapper either borrows an attached pointer,
 * which it never deletes, or owns one created in a document or copied from a source. When a
 * wrapper is not limited to one pointer, the copy is kept as a read-only pointer. A writable copy
 * of it is made only when NonConstPointer is first requested.
 */
using System;
using System.Runtime.InteropServices;
using Flamingo.Internal;
using Flamingo.Internal.InteropWrappers;

namespace Flamingo
{
  public abstract class FlamingoObject : IFlamingoObject
  {
    readonly bool m_attached_to;
    IntPtr m_pointer;
    IntPtr m_const_pointer;

    internal abstract IntPtr NativeNew(IntPtr source);
    // Only wrappers created inside a document (plants) override this.
    internal virtual IntPtr NativeNewWithDoc(IntPtr pointerToDoc) { throw new NotImplementedException(); }
    internal abstract void NativeDelete(IntPtr pointer);

    internal abstract void NativeToXmlString(IntPtr constPointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr outputString);
    internal abstract bool NativeFromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)]string _string);
    internal abstract IntPtr NativeToXmlWriter(IntPtr doc, [MarshalAs(UnmanagedType.U1)] bool compress);
    internal abstract bool NativeFromBytes(IntPtr p, [In, Out]byte[] bytes, int lenght);

    public abstract bool WriteToFile(string fileName, bool compressed);

    internal FlamingoObject(bool onePointerOnly, IntPtr copyFrom, IntPtr attachTo, IntPtr arDocPointer)
    {
      // The constructor fills exactly one pointer. Which one depends on the arguments: attachTo
      // wins, then arDocPointer, then the onePointerOnly flag.
      m_attached_to = IntPtr.Zero != attachTo;
      if (m_attached_to)
        m_pointer = attachTo;
      else if (arDocPointer != IntPtr.Zero)
        m_pointer = NativeNewWithDoc(arDocPointer);
      else if (onePointerOnly)
        m_pointer = NativeNew(copyFrom);
      else
        m_const_pointer = NativeNew(copyFrom);
    }


    public void Dispose()
    {
      OnDispose();
      // Only owned pointers are freed: the writable copy, then the read-only original. Both are
      // set to zero afterwards, so a second Dispose deletes nothing.
      if (!m_attached_to && (IntPtr.Zero != m_pointer) && (IntPtr.Zero == m_const_pointer))
      {
        NativeDelete(m_pointer);
        m_pointer = IntPtr.Zero;
      }
      else if (!m_attached_to && m_pointer != IntPtr.Zero)
      {
        NativeDelete(m_pointer);
        m_pointer = IntPtr.Zero;
      }

      if (!m_attached_to && (IntPtr.Zero != m_const_pointer))
      {
        NativeDelete(m_const_pointer);
        m_const_pointer = IntPtr.Zero;
      }
    }

    protected virtual void OnDispose()
    {
    }

    public string ToXmlString(bool includeXmlHeader)
    {
      string method_rc;
      using (var stringHolder = new FlamingoStringWrapper())
      {
        IntPtr strPtr = stringHolder.ConstPointer;
        // Native code writes into the holder, so the text must be read before the using block
        // disposes it.
        NativeToXmlString(ConstPointer, includeXmlHeader, strPtr);
        method_rc = stringHolder.ToString();
      }
      return method_rc;
    }

    public bool FromXmlString(string xml)
    {
      return NativeFromXmlString(NonConstPointer, xml);
    }

    public byte[] ToByteArray()
    {
      using (var writer = new ArXmlWrtierToByteArray(NativeToXmlWriter(ConstPointer, true)))
      {
        return writer.Bytes;
      }
    }

    public bool FromByteArray(byte[] bytes)
    {
      // Null or empty input returns false without calling native code.
      if (bytes != null && bytes.Length != 0)
        return NativeFromBytes(NonConstPointer, bytes, bytes.Length);

      return false;
    }


    internal IntPtr NonConstPointer
    {
      get
      {
        if (m_attached_to)
          return m_pointer;

        // On first write access, a non-attached wrapper holding only a read-only pointer gets a
        // writable copy made from it.
        if (m_pointer == IntPtr.Zero)
          m_pointer = this.NativeNew(m_const_pointer);

        return m_pointer;
      }
    }

    internal IntPtr ConstPointer
    {
      get
      {
        if (m_attached_to)
          return m_pointer;

        // Once a writable copy exists, reads go to it, so they see the edits made through
        // NonConstPointer.
        if (m_pointer != IntPtr.Zero)
          return m_pointer;

        return m_const_pointer;
      }
    }
  }
}
