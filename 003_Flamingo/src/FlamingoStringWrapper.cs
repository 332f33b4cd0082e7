using System;
using System.Runtime.InteropServices;

namespace Flamingo
{
  /// <summary>
  /// A string holder that native toolkit calls fill in: ConstPointer points at a block whose first
  /// field points at the UTF-16 text. The text is allocated from the unmanaged heap, by the toolkit
  /// or by SetStringOnPointer, and freed here.
  /// </summary>
  public sealed class FlamingoStringWrapper : IDisposable
  {
    IntPtr m_holder = Marshal.AllocHGlobal(IntPtr.Size);

    public FlamingoStringWrapper()
    {
      Marshal.WriteIntPtr(m_holder, IntPtr.Zero);
    }

    ~FlamingoStringWrapper()
    {
      Dispose();
    }

    public IntPtr ConstPointer
    {
      get { return m_holder; }
    }

    public override string ToString()
    {
      if (IntPtr.Zero == m_holder)
        return string.Empty;
      var text = Marshal.ReadIntPtr(m_holder);
      return IntPtr.Zero == text ? string.Empty : Marshal.PtrToStringUni(text);
    }

    /// <summary>
    /// Replaces the text of the holder at pointer, as the native find-file callback hands it back.
    /// </summary>
    public static void SetStringOnPointer(IntPtr pointer, string value)
    {
      if (IntPtr.Zero == pointer)
        return;
      var old = Marshal.ReadIntPtr(pointer);
      if (IntPtr.Zero != old)
        Marshal.FreeHGlobal(old);
      Marshal.WriteIntPtr(pointer, null == value ? IntPtr.Zero : Marshal.StringToHGlobalUni(value));
    }

    public void Dispose()
    {
      if (IntPtr.Zero == m_holder)
        return;
      SetStringOnPointer(m_holder, null);
      Marshal.FreeHGlobal(m_holder);
      m_holder = IntPtr.Zero;
      GC.SuppressFinalize(this);
    }
  }
}
