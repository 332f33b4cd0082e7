/*
 * Wraps a native high-dynamic-range image: Initialize loads it from a file, and size, projection
 * and per-pixel colour are read back through the native handle. ToBitmap converts it into a 32-bit
 * bitmap fitted inside a requested size, sampling nearest pixels through Color.
 */
namespace Flamingo.Geometry
{
  public class HdrImage : FlamingoCommonObject
  {
    public HdrImage()
      : base(System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero) { }

    /// <summary>
    /// Hooks that create and free the native image; the source pointer is handed to CArHdrImage_New
    /// unchanged.
    /// </summary>
    internal override System.IntPtr NativeNew(System.IntPtr source)
    {
      return UnsafeNativeMethods.CArHdrImage_New(source);
    }

    internal override void NativeDelete(System.IntPtr pointer)
    {
      UnsafeNativeMethods.CArHdrImage_Delete(pointer);
    }

    ~HdrImage() { Dispose(); }

    /// <summary>
    /// Returns true only when the native loader reports a positive result.
    /// </summary>
    public bool Initialize(string fileName)
    {
      return UnsafeNativeMethods.CArHdrImage_Init(NonConstPointer, fileName) > 0;
    }

    /// <summary>
    /// Both sizes come from one native call, with true selecting width and false height.
    /// </summary>
    public int Width { get { return UnsafeNativeMethods.CArHdrImage_GetRes(ConstPointer, true); } }
    public int Height { get { return UnsafeNativeMethods.CArHdrImage_GetRes(ConstPointer, false); } }

    /// <summary>
    /// Explicit numbers, with LightProbe 1 and EquiRectangular 2; Projection maps native codes by
    /// name, not by number.
    /// </summary>
    public enum ProjectionType { Unknown = 0, EquiRectangular = 2, LightProbe = 1, }

    public ProjectionType Projection
    {
      get
      {
        var projection = UnsafeNativeMethods.CArHdrImage_GetProjection(ConstPointer);

        switch (projection)
        {
          case UnsafeNativeMethods.kHdrImageProjection.kHdrImageFormatUnknown: return ProjectionType.Unknown;
          case UnsafeNativeMethods.kHdrImageProjection.kHdrImageFormatLightProbe: return ProjectionType.LightProbe;
          case UnsafeNativeMethods.kHdrImageProjection.kHdrImageFormatEquiRectangular: return ProjectionType.EquiRectangular;
        }

        // A native projection outside the three known codes throws rather than mapping to Unknown.
        throw new System.Exception("Unknown ProjectionType");
      }
    }

    public Rhino.Display.Color4f Color(int x, int y)
    {
      var color = Rhino.Display.Color4f.Empty;

      UnsafeNativeMethods.CArHdrImage_GetColor(ConstPointer, x, y, ref color);

      return color;
    }

    public System.Drawing.Bitmap ToBitmap(System.Drawing.Size size)
    {
      // An image with zero width or height yields null instead of a bitmap.
      if(Width < 1 || Height < 1)
        return null;

      var width = Width;
      var height = Height;

      var ds = (double)height / size.Height;
      var dw = (double)width / size.Width;

      var dw_scale = (double)size.Width;
      var dh_scale = (double)size.Height;

      // Fits inside size while keeping the aspect ratio: the axis needing the larger reduction
      // keeps the requested length and the other shrinks. Example: a 2000x1000 image into 400x400
      // gives ds 2.5 and dw 5, so width stays 400, height becomes 200, and scale is 5.
      if (ds > dw)
        dw_scale = dh_scale * ((double)width / height);
      else
        dh_scale = dw_scale * ((double)height / width);

      var scale = (double)(width / dw_scale);

      var bitmap = new System.Drawing.Bitmap((int)dw_scale, (int)dh_scale, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

      for (var y = 0; y < bitmap.Height; y++)
      {
        for(var x = 0; x < bitmap.Width; x++)
        {
          // Nearest source pixel, clamped to the image: with scale 5, bitmap column 10 samples
          // column floor(50.5) = 50.
          var xx = (int)System.Math.Floor(x * scale + 0.5);
          xx = System.Math.Max(0, System.Math.Min(width - 1, xx));

          // Rows are flipped: bitmap row 0 samples the last source row, so source row 0 ends up at
          // the bottom of the bitmap.
          var yy = (int)System.Math.Floor((bitmap.Height - y - 1) * scale + 0.5);
          yy = System.Math.Max(0, System.Math.Min(height - 1, yy));

          var color = Color(xx, yy);

          // Channels are scaled linearly with no tone mapping; values outside 0..1 are clamped
          // to the 0..255 range that FromArgb accepts.
          bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(255, System.Math.Max(0, System.Math.Min(255, (int)(color.R * 255.0f + 0.5f))), System.Math.Max(0, System.Math.Min(255, (int)(color.G * 255f + 0.5f))), System.Math.Max(0, System.Math.Min(255, (int)(color.B * 255f + 0.5f)))));
        }
      }

      return bitmap;
    }
  }
}
