using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Drawing.Imaging;

using Rhino;
using Rhino.UI;

using Rhino.Runtime;

using Flamingo.Geometry;


namespace Flamingo.Imaging
{
  /// <summary>
  /// Provides static (Shared in Visual Basic) methods to load and save .NET Framework Bitmap files.
  /// </summary>
  public static class FlamingoBitmap
  {
    /// <summary>
    /// Saves a .NET Framework bitmap. Supported output file formats are as follows: .png (preferred), .bmp, .gif, .jpg, .jpeg, .tif, .tiff.
    /// If the file name extension is not recognized .png will be used.
    ///	</summary>
    /// <param name="bitmap">
    /// The target bitmap.
    /// </param>
    /// <param name="fileName">
    /// The file name and extension to use to discriminate the wanted file format and coding.
    /// </param>
    /// <returns>
    /// True if successful; otherwise, false.
    ///	</returns>
    public static bool Save(Bitmap bitmap, string fileName)
    {
      if (bitmap == null)
        throw new ArgumentNullException("bitmap");

      if (string.IsNullOrEmpty(fileName))
        throw new ArgumentNullException("fileName");

      try
      {
        var format = ImageFormatFromFileName(fileName);

        // Add various EXIF metadata...
        SetMetaDataField(bitmap, 305, // Software
          Localization.LocalizeString("Flamingo nXt\0", 165));

        var now = DateTime.Now;

        SetMetaDataField(bitmap, 36867, now); // DateTimeOriginal

        SetMetaDataField(bitmap, 36868, now); // DateTimeDigitized

        SetMetaDataField(bitmap, 306, now); // DateTime

        if(format.Equals(ImageFormat.Jpeg))
        {
          var qualityEncoder = System.Drawing.Imaging.Encoder.Quality;
          var encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
          // Quality is a long on a 0 to 100 scale; 90 trades a little size for high fidelity.
          var encoderParameter = new System.Drawing.Imaging.EncoderParameter(qualityEncoder, 90L);  // 1=low, 50=medium, 90=high...
          encoderParameters.Param[0] = encoderParameter;
          // Only JPEG takes the explicit codec path so the quality setting can be passed; other
          // formats use the default encoder for the format.
          @bitmap.Save(fileName, Flamingo.Imaging.FlamingoBitmap.GetEncoderInfo(format), encoderParameters);
        }
        else
        {
          bitmap.Save(fileName, format);
        }
              
        return true;
      }
      catch(Exception exception)
      {
        HostUtils.ExceptionReport(exception);
      }

      return false;
    }

    public static void SetMetaDataField(Bitmap bitmap, int id, string value)
    {
      // A PropertyItem has no public constructor, so one is taken from a resource image and
      // reused; its Id, Type, Len and Value are all overwritten here.
      var propertyItem = Flamingo.Properties.Resource.MetaData.PropertyItems[0];
      propertyItem.Id = id;
      propertyItem.Type = 2; // ASCII string

      var data = StringToByteArray(value);
      
      propertyItem.Len = data.Length;
      propertyItem.Value = data;

      bitmap.SetPropertyItem(propertyItem);
    }

    public static void SetMetaDataField(Bitmap bitmap, int id, DateTime dateTime)
    {
      // EXIF date layout "YYYY:MM:DD HH:MM:SS" plus a terminating null, e.g. 2:05:09 pm on 3 July
      // 2021 gives "2021:07:03 14:05:09\0", 20 bytes.
      var value = string.Format("{0:d4}:{1:d2}:{2:d2} {3:d2}:{4:d2}:{5:d2}\0", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
      SetMetaDataField(bitmap, id, value);
    }
        
    /// <summary>
    /// Null becomes an empty array. The bytes are the StreamWriter's default UTF-8 encoding with no
    /// byte order mark, so ASCII text maps one byte per character and the "\0" added by callers is
    /// kept as the terminator.
    /// </summary>
    private static byte[] StringToByteArray(string s)
    {
      if (null == s) s = string.Empty;

      using (var ms = new MemoryStream())
      {
        using (var sw = new StreamWriter(ms))
        {
          sw.Write(s);
          sw.Flush();
          sw.Close();
          // MemoryStream.ToArray still works after the stream is closed, so reading it after Close
          // is valid.
          return ms.ToArray();
        }
      }
    }

    public static ImageCodecInfo GetEncoderInfo(ImageFormat format)
    {
      return ImageCodecInfo.GetImageDecoders().FirstOrDefault(t => t.FormatID == format.Guid);
    }

    public static ImageCodecInfo GetEncoderInfo(string mimeType)
    {
      return ImageCodecInfo.GetImageDecoders().FirstOrDefault(t => t.MimeType == mimeType);
    }

    /// <summary>
    /// Unknown or missing extensions fall back to PNG. The checks are case-insensitive and each one
    /// overwrites the result, so the matching extension decides the format.
    /// </summary>
    public static ImageFormat ImageFormatFromFileName(string fileName)
    {
      var imageFormat = ImageFormat.Png;

      var extension = string.IsNullOrEmpty(fileName) ? string.Empty : System.IO.Path.GetExtension(fileName);

      if (string.IsNullOrEmpty(extension))
        return imageFormat;

      if (extension.Equals(".bmp", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Bmp;
      }

      if (extension.Equals(".emf", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Emf;
      }

      if (extension.Equals(".Exif", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Exif;
      }

      if (extension.Equals(".Gif", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Gif;
      }

      if (extension.Equals(".Giff", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Gif;
      }

      if (extension.Equals(".ico", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Icon;
      }

      if (extension.Equals(".jpg", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Jpeg;
      }

      if (extension.Equals(".jpeg", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Jpeg;
      }

      if (extension.Equals(".tif", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Tiff;
      }

      if (extension.Equals(".tiff", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Tiff;
      }

      if (extension.Equals(".wmf", StringComparison.OrdinalIgnoreCase))
      {
        imageFormat = ImageFormat.Wmf;
      }

      return imageFormat;
    }
  }

  /// <summary>
  /// Locks the whole bitmap read/write in its own pixel format for as long as the iterator lives;
  /// Dispose must run to unlock it before the bitmap is saved or used again.
  /// </summary>
  public class BitmapRawBitsIterator : IDisposable
  {
    public Bitmap Bitmap { get; private set; }
    private BitmapData m_bitmap_data;
    private unsafe byte* m_lock_bits;

    public unsafe BitmapRawBitsIterator(Bitmap bitmap)
    {
      Bitmap = bitmap;
      // LockBits throws on failure rather than returning null, so the pointer is set whenever
      // construction succeeds.
      m_bitmap_data = Bitmap.LockBits(System.Drawing.Rectangle.FromLTRB(0, 0, Bitmap.Width, Bitmap.Height),
        ImageLockMode.ReadWrite, Bitmap.PixelFormat);

      if(null != m_bitmap_data)
        m_lock_bits = (byte*)m_bitmap_data.Scan0.ToPointer();
    }

    /// <summary>
    /// Stride is negative for bottom-up bitmaps; its absolute value is the byte length of one row
    /// including padding.
    /// </summary>
    public int LineLength
    {
      get
      {
        if (null != m_bitmap_data)
        {
          var stride = m_bitmap_data.Stride;
          return stride < 0 ? -stride : stride;
        }
        return 0;
      }
    }

    /// <summary>
    /// Only 24- and 32-bit RGB layouts are recognised; any other pixel format reports 0.
    /// </summary>
    public int BitsPerPixel
    {
      get
      {
        if (null != m_bitmap_data)
        {
          switch (m_bitmap_data.PixelFormat)
          {
            case PixelFormat.Format24bppRgb: return 24;
            case PixelFormat.Format32bppRgb: return 32;
            case PixelFormat.Format32bppPArgb: return 32;
            case PixelFormat.Format32bppArgb: return 32;
          }
        }
        return 0;
      }
    }

    /// <summary>
    /// A negative stride means row 0 is stored last in memory (bottom-up); with no locked data this
    /// reports true.
    /// </summary>
    public bool TopDown
    {
      get
      {
        // top-down is  stride positive
        return null == m_bitmap_data || m_bitmap_data.Stride > 0;
      }
    }

    public delegate bool BitIterator(int x, int y, int height, bool topDown, bool hasAlpha, ref byte r, ref byte g, ref byte b, ref byte a, object data);

    /// <summary>
    /// Hands each pixel of the locked bits, row after row as they lie in memory, to the iterator,
    /// which may change it; the iterator returning false stops the walk, and false is returned.
    /// </summary>
    public unsafe bool Iterate(BitIterator iterator, object data)
    {
      var bytes_per_pixel = BitsPerPixel / 8;
      if (null == iterator || null == m_lock_bits || 0 == bytes_per_pixel)
        return false;
      var has_alpha = m_bitmap_data.PixelFormat == PixelFormat.Format32bppArgb || m_bitmap_data.PixelFormat == PixelFormat.Format32bppPArgb;
      var height = m_bitmap_data.Height;
      for (var y = 0; y < height; y++)
      {
        var row = m_lock_bits + y * m_bitmap_data.Stride;
        for (var x = 0; x < m_bitmap_data.Width; x++)
        {
          var pixel = row + x * bytes_per_pixel;
          byte alpha = bytes_per_pixel == 4 ? pixel[3] : (byte)255;
          if (!iterator(x, y, height, TopDown, has_alpha, ref pixel[2], ref pixel[1], ref pixel[0], ref alpha, data))
            return false;
          if (bytes_per_pixel == 4)
            pixel[3] = alpha;
        }
      }
      return true;
    }

    /// <summary>
    /// Safe to call twice: the first call clears Bitmap, so later calls return at once.
    /// </summary>
    public unsafe void Dispose()
    {
      if(null == Bitmap) // If we are already disposed exit
        return;

      if(null != m_bitmap_data)
        Bitmap.UnlockBits(m_bitmap_data);

      Bitmap = null;
      m_bitmap_data = null;
      m_lock_bits = null;
    }
  }

  // This helper class can be used to create a Material Alpha bitmap from a MaterialImage that contains a mask color

  internal class MakeAlphaBitmapFromMaterialImageMaskColor
  {
    private readonly byte m_r;
    private readonly byte m_g;
    private readonly byte m_b;
    private readonly MaterialImage m_materail_image;
    public readonly string FileName = string.Empty;

    /// <summary>
    /// Writes the image to a uniquely named temporary BMP, registers it with the document's bitmap
    /// table and then deletes the file, so it exists only while AddBitmap runs.
    /// </summary>
    public MakeAlphaBitmapFromMaterialImageMaskColor(RhinoDoc rhinoDoc, MaterialImage materialImage, PixelFormat pixelFormat)
    {
      m_materail_image = materialImage;

      var mask_color = materialImage.TransparencyMaskColor;
      m_r = mask_color.R;
      m_g = mask_color.G;
      m_b = mask_color.B;

      string temp_dir = System.IO.Path.GetTempPath();

      // GetTempPath normally ends with a separator; the check keeps the path valid if it does not.
      if (!temp_dir.EndsWith(new string(System.IO.Path.DirectorySeparatorChar, 1)))
      {
        temp_dir += System.IO.Path.DirectorySeparatorChar;
      }
      Guid guid = Guid.NewGuid();
      FileName = temp_dir + "$flamingo$texture$" + guid + ".bmp";

      // Create a new Bitmap image...
      using (var rgb32 = new Bitmap(materialImage.Width, materialImage.Height, pixelFormat))
      {
        using (var bri = new BitmapRawBitsIterator(rgb32))
        {
          bri.Iterate(BitIterator, null);
        }

        rgb32.Save(FileName, ImageFormat.Bmp);
      }

      rhinoDoc.Bitmaps.AddBitmap(FileName, true);
      System.IO.File.Delete(FileName);
    }

    // Iterator callback. Used to iterate each single bit of a 'textured' image...
    // This is a BitmapRawBitsIterator Callback delegate. It is passed as argument to the BitmapRawBitsIterator.Iterate method...
    // data can contain any user defined information...
    private bool BitIterator(int x, int y, int height, bool topDown, bool hasAlpha, ref byte r, ref byte g, ref byte b, ref byte a, object data)
    {
      Color color;
      // Rows are flipped: y = 0 reads source row height - 1, e.g. with height 256, y = 10 reads
      // row 245.
      m_materail_image.PixelColor(x, height - y - 1, out color);

      r = color.R;
      g = color.G;
      b = color.B;

      if (hasAlpha)
      {
        // Only an exact RGB match with the mask colour becomes fully transparent; every other
        // pixel is fully opaque, so there are no partial alpha values.
        a = (byte)((m_r == color.R && m_g == color.G && m_b == color.B) ? (byte)0 : (byte)255);   // Fully Transparent, Opaque...
      }

      return true;
    }
  }
}
