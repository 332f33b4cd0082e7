/*
 * Wraps a native XML writer handle and turns its output into a managed byte array once, releasing
 * the handle afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace Flamingo.Internal.InteropWrappers
{

  internal class ArXmlWrtierToByteArray : IDisposable
  {
    byte[] m_bytes = null;
    IntPtr m_writer = IntPtr.Zero;

    public ArXmlWrtierToByteArray(IntPtr writer)
    {
      m_writer = writer;
    }

    ~ArXmlWrtierToByteArray()
    {
      Dispose();
    }

    public void Dispose()
    {
      // Zeroing the handle makes repeat calls, including the finalizer's, do nothing.
      if (IntPtr.Zero != m_writer)
        UnsafeNativeMethods.CArXmlWriter_Delete(m_writer);
      m_writer = IntPtr.Zero;
    }

    public byte[] Bytes
    {
      get
      {
        // The first read closes the writer to a buffer, copies size bytes out and disposes the
        // handle, and later reads return the cached array.
        if (null == m_bytes && IntPtr.Zero != m_writer)
        {
          Int32 size = 0;
          IntPtr strptr = UnsafeNativeMethods.CArXmlWriter_CloseToBuffer(m_writer, ref size);
          if (IntPtr.Zero != strptr && size > 0)
          {
            m_bytes = new byte[size];
            Marshal.Copy(strptr, m_bytes, 0, size);
          }
          // Runs even when nothing was copied, so a zero pointer or size still frees the writer
          // and the getter returns an empty array.
          Dispose();
        }
        if (null != m_bytes)
          return m_bytes;

        m_bytes = new byte[0];
        return m_bytes;
      }
    }
  }
}
