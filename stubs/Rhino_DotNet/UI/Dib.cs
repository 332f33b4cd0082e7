// Stand-in for the host's older .NET SDK: device independent bitmaps (MRhinoUiDib, and MIROZO.Rhino's
// MRhinoDib): pinned bits, rows top-down, bytes blue, green, red (and alpha at 32 bits); and the
// iterator that fills them pixel by pixel.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace MIROZO.UI
{
  public class MRhinoUiDib
  {
    private byte[] m_bits;
    private GCHandle m_pin;
    private int m_width, m_height, m_color_depth;

    public bool CreateDib(int width, int height, int color_depth, bool bClearBits)
    {
      DestroyDib();
      if (width < 1 || height < 1 || (24 != color_depth && 32 != color_depth))
        return false;
      m_width = width;
      m_height = height;
      m_color_depth = color_depth;
      m_bits = new byte[ScanWidth() * height];
      m_pin = GCHandle.Alloc(m_bits, GCHandleType.Pinned);
      return true;
    }

    public void DestroyDib()
    {
      if (m_pin.IsAllocated)
        m_pin.Free();
      m_bits = null;
      m_width = m_height = m_color_depth = 0;
    }

    public int Width()
    {
      return m_width;
    }

    public int Height()
    {
      return m_height;
    }

    public int ColorDepth()
    {
      return m_color_depth;
    }

    /// <summary>Bytes in one row, rounded up to whole 32 bit words.</summary>
    public int ScanWidth()
    {
      return (m_width * m_color_depth / 8 + 3) & ~3;
    }

    public int SizeBits()
    {
      return null == m_bits ? 0 : m_bits.Length;
    }

    /// <summary>The bitmap's handle: here the address of its bits, as FindDIBBits.</summary>
    public IntPtr Bitmap()
    {
      return FindDIBBits();
    }

    public IntPtr FindDIBBits()
    {
      return null == m_bits ? IntPtr.Zero : m_pin.AddrOfPinnedObject();
    }

    private int Offset(int x, int y)
    {
      return y * ScanWidth() + x * m_color_depth / 8;
    }

    public Color GetPixel(int x, int y)
    {
      int i = Offset(x, y);
      return Color.FromArgb(32 == m_color_depth ? m_bits[i + 3] : 255, m_bits[i + 2], m_bits[i + 1], m_bits[i]);
    }

    public void SetPixel(int x, int y, Color c)
    {
      int i = Offset(x, y);
      m_bits[i] = c.B;
      m_bits[i + 1] = c.G;
      m_bits[i + 2] = c.R;
      if (32 == m_color_depth)
        m_bits[i + 3] = c.A;
    }

    /// <summary>A copy of the bits as a bitmap.</summary>
    public Bitmap ToBitmap()
    {
      if (null == m_bits)
        return null;
      PixelFormat format = 32 == m_color_depth ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
      using (Bitmap view = new Bitmap(m_width, m_height, ScanWidth(), format, FindDIBBits()))
        return new Bitmap(view);
    }

    public bool Draw(Graphics g, Rectangle rect)
    {
      using (Bitmap bmp = ToBitmap())
      {
        if (null == bmp)
          return false;
        g.DrawImage(bmp, rect);
      }
      return true;
    }
  }

  /// <summary>Calls ProcessPixel for every pixel of a DIB and stores what it gives back.</summary>
  public class MRhinoUiDibTrueColorIterator
  {
    private readonly MRhinoUiDib m_dib;

    public MRhinoUiDibTrueColorIterator(MRhinoUiDib dib)
    {
      m_dib = dib;
    }

    protected virtual void ProcessPixel(int x, int y, ref byte r, ref byte g, ref byte b, ref byte a)
    {
    }

    public bool Iterate()
    {
      if (null == m_dib || 0 == m_dib.SizeBits())
        return false;
      for (int y = 0; y < m_dib.Height(); y++)
      {
        for (int x = 0; x < m_dib.Width(); x++)
        {
          Color c = m_dib.GetPixel(x, y);
          byte r = c.R, g = c.G, b = c.B, a = c.A;
          ProcessPixel(x, y, ref r, ref g, ref b, ref a);
          m_dib.SetPixel(x, y, Color.FromArgb(a, r, g, b));
        }
      }
      return true;
    }
  }
}

namespace MIROZO.Rhino
{
  public class MRhinoDib : MIROZO.UI.MRhinoUiDib
  {
  }
}
