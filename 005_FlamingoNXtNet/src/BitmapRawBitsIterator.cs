/*
 * Locks a Bitmap's pixels for reading and writing when it is constructed, then writes colours into
 * them pixel by pixel through a callback the caller supplies. The lock stays held until Dispose
 * unlocks it and clears the bitmap, lock data and pointer, so Iterate must run before Dispose. Its
 * properties report the byte length of a row, the bit depth for the 24- and 32-bit formats it
 * handles, and whether rows are stored top down.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FlamingoNXtNet
{
    internal class BitmapRawBitsIterator : IDisposable
    {
        /// <summary>
        /// Lock result from the constructor. It is null after Dispose, which makes BitsPerPixel 0,
        /// so Iterate then returns false.
        /// </summary>
        private BitmapData     m_bitmap_data;
        /// <summary>
        /// Start of the locked pixel memory (Scan0), which is row 0. It is valid only while the
        /// lock is held.
        /// </summary>
        private unsafe byte*   m_lock_bits;

        /// <summary>
        /// Locks the whole image in its own pixel format, so the byte layout Iterate writes matches
        /// the bitmap with no conversion.
        /// </summary>
        public BitmapRawBitsIterator(Bitmap bitmap)
        {
            Bitmap = bitmap;

            // http://msdn.microsoft.com/en-us/library/system.drawing.imaging.pixelformat.aspx
            // http://msdn.microsoft.com/en-us/library/system.drawing.imaging.bitmapdata.aspx

            m_bitmap_data = Bitmap.LockBits(Rectangle.FromLTRB(0, 0, Bitmap.Width, Bitmap.Height), 
                                            ImageLockMode.ReadWrite, 
                                            Bitmap.PixelFormat);

            unsafe
            {
                if (m_bitmap_data != null)
                    m_lock_bits = (byte*)m_bitmap_data.Scan0.ToPointer();
            }
        }

        public int LineLength
        {
            get
            {
                if (m_bitmap_data != null)
                {
                    // Stride is negative when rows are stored bottom up, and its absolute value is
                    // the row length including padding; for example, a 3-pixel 24-bit row uses 9
                    // bytes but has a Stride of 12 or -12, and both give 12.
                    int iline_length = m_bitmap_data.Stride;
                    return iline_length >= 0 ? iline_length : -iline_length;
                }

                return 0;
            }
        }

        public int BitsPerPixel
        {
            get
            {
                if (m_bitmap_data != null)
                {
                    // Only these four formats are recognised; any other format gives 0, which
                    // Iterate treats as unsupported.
                    switch (m_bitmap_data.PixelFormat)
                    {
                        case PixelFormat.Format24bppRgb:
                            return 24;
                        case PixelFormat.Format32bppRgb:
                        case PixelFormat.Format32bppPArgb:
                        case PixelFormat.Format32bppArgb:
                            return 32;
                    }
                }

                return 0;
            }
        }

        public bool TopDown
        {
            // A positive Stride means each row follows the previous one downward in memory; with
            // no lock data this reports true.
            get { return m_bitmap_data == null || m_bitmap_data.Stride > 0; } 
        }

        public void Dispose()
        {
            // Guarding on Bitmap makes a second Dispose do nothing, so UnlockBits is called at
            // most once.
            if (Bitmap != null)
            {
                if (m_bitmap_data != null)
                    Bitmap.UnlockBits(m_bitmap_data);

                Bitmap            = null;
                m_bitmap_data     = null;
                unsafe { m_lock_bits = null; }
            }
        }

        public Bitmap Bitmap { get; private set; }

        /// <summary>
        /// Calls iterator once for each pixel, row by row from row 0, and stores the colour it gives
        /// in the locked bits (blue, green, red, then alpha for 32 bit). Stops and returns false when
        /// the iterator returns false; a pixel format other than 24 or 32 bit returns false at once.
        /// </summary>
        public bool Iterate(BitIterator iterator, object data)
        {
            // 24 bits gives 3 bytes and 32 bits gives 4; an unsupported format gives 0.
            int bytes_per_pixel = BitsPerPixel / 8;
            if (null == iterator || 0 == bytes_per_pixel)
                return false;
            bool has_alpha = Image.IsAlphaPixelFormat(m_bitmap_data.PixelFormat);
            int width = m_bitmap_data.Width, height = m_bitmap_data.Height;
            unsafe
            {
                for (int y = 0; y < height; y++)
                {
                    // Multiplying by the signed Stride reaches row y from Scan0 whichever way the
                    // rows are stored, and the long cast keeps the product from overflowing int.
                    byte* pixel = m_lock_bits + (long)y * m_bitmap_data.Stride;
                    for (int x = 0; x < width; x++, pixel += bytes_per_pixel)
                    {
                        byte r, g, b, a;
                        // A false return leaves the pixels already visited written.
                        if (!iterator(x, y, height, TopDown, has_alpha, out r, out g, out b, out a, data))
                            return false;
                        // Memory order in these formats is blue, green, red, then alpha.
                        pixel[0] = b;
                        pixel[1] = g;
                        pixel[2] = r;
                        if (4 == bytes_per_pixel)
                            pixel[3] = a;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Receives the pixel position, image height, row order and whether alpha is present, and
        /// must fill all four colour bytes; data is passed through from Iterate unchanged.
        /// </summary>
        public delegate bool BitIterator(int x, int y, int height, bool topDown, bool hasAlpha, out byte r, out byte g, out byte b, out byte a, object data);
    }
}
