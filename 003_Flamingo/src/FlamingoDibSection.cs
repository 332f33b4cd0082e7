using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Flamingo
{
#pragma warning disable 1591
  /// <summary>
  /// Encapsulates an DIB section
  /// A DIB section is an off screen bitmap that Flamingo allows rendering into. It is also used to
  /// store textures when rendering
  /// </summary>
  public class FlamingoDibSection : IDisposable
  {
    private IntPtr m_pointer;

    /// <summary>
    /// Creates a FlamingoDibSection instance with the specified dimensions
    /// </summary>
    /// <param name="width">Width in pixels</param>
    /// <param name="height">Height in pixels</param>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Caller will dispose")]
    public FlamingoDibSection(int width, int height)
    {
      // The native DIB is owned by this instance and released through Dispose or the finalizer.
      m_pointer = UnsafeNativeMethods.CArDibSection_New(width, height, IntPtr.Zero);
    }

    /// <summary>
    /// Destructor to call the C cleanup
    /// </summary>
    ~FlamingoDibSection()
    {
      Dispose(true);
    }

    /// <summary>
    /// Disposal method
    /// </summary>
    public void Dispose()
    {
      Dispose(false);
    }

    protected virtual void Dispose(bool finalizing)
    {
      // Both Dispose and the finalizer reach this point. Zeroing the pointer after the delete
      // makes any later call a no-op, so the native object is deleted once.
      if (m_pointer == IntPtr.Zero)
        return;
      UnsafeNativeMethods.CArDibSection_Delete(m_pointer);
      m_pointer = IntPtr.Zero;
    }

    /// <summary>
    /// Accessor for the pointer to the native const C++ object
    /// </summary>
    internal IntPtr ConstPointer { get { return m_pointer; } }
    /// <summary>
    /// Accessor for the pointer to the native non-const C++ object
    /// </summary>
    internal IntPtr NonConstPointer { get { return m_pointer; } }

    /// <summary>
    /// Creates a (System.Drawing) Bitmap from the contained C++ Bitmap
    /// </summary>
    /// <returns>A new System.Drawing.Bitmap</returns>
    public Bitmap ToBitmap()
    {
      // Image.FromHbitmap builds a separate managed Bitmap, so the result can outlive this DIB
      // section. When there is no handle the method returns null.
      IntPtr handle = UnsafeNativeMethods.CArDibSection_HBitmap(ConstPointer);

      if(handle != IntPtr.Zero)
        return Image.FromHbitmap(handle);
      else
        return null;
    }


    /// <summary>
    /// Gets the width and height of the DibSection (in pixels)
    /// </summary>
    public Size Size
    {
      get
      {
        IntPtr pointer = ConstPointer;
        int x = 0;
        int y = 0;
        // If the native call does not write x and y, both stay 0.
        UnsafeNativeMethods.CArDibSection_Size(pointer, ref x, ref y);
        return new Size(x, y);
      }
    }

    /// <summary>
    /// Gets the DibSection line length in bytes. A 24bit DIB, that is 3 bytes per pixel
    /// does not have a line length of width * 3. The lines are padded to align the dword boundary
    /// </summary>
    public int LineLength
    {
      get { return UnsafeNativeMethods.CArDibSection_Linelen(ConstPointer); }
    }

    /// <summary>
    /// Gets the size of a single pixel
    /// </summary>
    public int PixelSize
    {
      // Pixels are fixed at 24 bits. A pixel's byte offset is y * LineLength + x * 3, not y *
      // width * 3. For example, width 10 gives 30 bytes per line, padded to a LineLength of 32.
      get { return 3; }
    }

    /// <summary>
    /// The index goes straight to native code without any bounds check here.
    /// </summary>
    public ushort this[uint index]
    {
      get { return UnsafeNativeMethods.CArDibSection_GetBit(ConstPointer, index); }
      set { UnsafeNativeMethods.CArDibSection_SetBit(NonConstPointer, index, value); }

    }
  }
#pragma warning restore 1591
}
