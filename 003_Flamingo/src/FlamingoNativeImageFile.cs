using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Rhino.Display;
using Rhino.Geometry;
using Flamingo.Geometry;
using System.Windows.Forms;
using SD = System.Drawing;

#pragma warning disable 1591
namespace Flamingo
{
#pragma warning disable 1591
  /// <summary>
  /// Encapsulates an Flamingo *-nativeImageFile
  /// Flamingo *-native image files hold fast-access information for rendering results
  /// </summary>
  public class FlamingoNativeImageFile : Flamingo.FlamingoCommonObject
  {
    /// <summary>
    /// Construct a new FlamingoNativeImageFile
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Dispose is supplied in FlamingoAllocatedObject class")]
    public FlamingoNativeImageFile()
        : base(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
    {}

    /// <summary>
    /// Converts the C++ object to a .Net Bitmap
    /// </summary>
    /// <returns></returns>
    public Bitmap ToBitmap()
    {
      // A width or height below 1 means there is no image data. Return null instead of creating an
      // empty DIB.
      SD.Size res = Resolution;
      if (res.Width < 1 || res.Height < 1)
        return null;

      // The DIB is disposed when the using block ends. The Bitmap returned from it is a separate
      // object and stays valid.
      using(FlamingoDibSection dib = new FlamingoDibSection(res.Width, res.Height))
      {
        // A failed native display gives null, not a blank bitmap.
        if(!Display(dib))
          return null;
        return dib.ToBitmap();
      }
    }

    /// <summary>
    /// Displays the NativeImageFile into a global diplay buffer
    /// Use this when rendering profile exposure to a the contained dib section.
    /// (flamingoViewport usually grabs this dibSection to display)
    /// </summary>
    /// <param name="mask">Multiplies image with alpha channel.</param>
    /// <returns>true if successful</returns>
    public bool Display(bool mask)
    {
      // The native call returns an int; only a positive value counts as success.
      return UnsafeNativeMethods.CArNativeImageFile_Display(NonConstPointer, mask ? 1 : 0) > 0;
    }

    /// <summary>
    /// Displays the NativeImageFile into a destination DIB buffer
    /// </summary>
    /// <param name="dib">The destination buffer</param>
    /// <returns>true if successful</returns>
    public bool Display(FlamingoDibSection dib)
    {
      return Display(dib, false);
    }

    public bool Display(FlamingoDibSection dib, bool mask)
    {
      // The argument is checked before any native pointer is used.
      if (dib == null) throw new ArgumentNullException("dib");

      IntPtr destPointer = NonConstPointer;
      IntPtr dibPointer = dib.NonConstPointer;

      bool success = UnsafeNativeMethods.CArNativeImageFile_DisplayInDibSection(destPointer, dibPointer, mask ? 1 : 0) > 0;

      return success;
    }

    public bool Display(Control control)
    {
      return Display(control, false);
    }

    public bool Display(Control control, bool mask)
    {
      if (control == null) throw new ArgumentNullException("control");

      IntPtr destPointer = NonConstPointer;
      // Reading Handle creates the window handle if the control does not have one yet.
      IntPtr handle = control.Handle;

      bool success = UnsafeNativeMethods.CArNativeImageFile_DisplayInDibWindow(destPointer, handle, mask ? 1 : 0) > 0;

      return success;
    }
    /// <summary>
    /// A delegate that can receive progress notifications
    /// </summary>
    public delegate bool FlamingoNativeImageFileProgress(FlamingoNativeImageFileAction action, float percentComplete);
    /// <summary>
    /// This is the native callback shape. Native code receives 1 when the managed handler returns
    /// true and 0 otherwise.
    /// </summary>
    internal delegate int ProgressCallback(int acition, float complete);

    /// <summary>
    /// Reads a FlamingoNativeImageFile file
    /// </summary>
    /// <param name="fileName">The name to load from</param>
    /// <returns>true if successful</returns>
    public bool Read(string fileName)
    {
      return Read(fileName, null);
    }

    /// <summary>
    /// The progress handler is stored only for the length of one Read or Write call. Because both
    /// methods share this field, only one of them may run at a time on an instance.
    /// </summary>
    private FlamingoNativeImageFileProgress m_progress;

    /// <summary>
    /// Reads a FlamingoNativeImageFile file
    /// </summary>
    /// <param name="fileName">The name to load from</param>
    /// <param name="progress">A delegate to receive progress notifications</param>
    /// <returns>true if successful</returns>
    public bool Read(string fileName, FlamingoNativeImageFileProgress progress)
    {
      IntPtr pointer = NonConstPointer;
      m_progress = progress;
      // Without a handler, null is passed and native code gets no callback at all.
      ProgressCallback progressCallback = null;
      if(m_progress!=null)
        progressCallback = new ProgressCallback(ProgressCallbackHook);
      int rc = UnsafeNativeMethods.CArNativeImageFile_Read(pointer, fileName, progressCallback);
      // The field is cleared after the call, so a later hook call takes the null branch.
      m_progress = null;
      // Any result of zero or less is reported as failure.
      if (rc <= 0)
        return false;
      return true;
    }

    /// <summary>
    /// Writes a FlamingoNativeImageFile file
    /// </summary>
    /// <param name="fileName">name of file to save to</param>
    /// <returns>True if success</returns>
    public bool Write(string fileName)
    {
      return Write(fileName, null);
    }

    /// <summary>
    /// Writes a FlamingoNativeImageFile file
    /// </summary>
    /// <param name="fileName">name of file to save to</param>
    /// <param name="progress">A callback that can receive progress updates</param>
    /// <returns>True if success</returns>
    public bool Write(string fileName, FlamingoNativeImageFileProgress progress)
    {
      // Writing only reads the image, so the const pointer is enough.
      IntPtr pointer = ConstPointer;
      m_progress = progress;
      ProgressCallback progressCallback = null;
      if (m_progress != null)
        progressCallback = new ProgressCallback(ProgressCallbackHook);
      int rc = UnsafeNativeMethods.CArNativeImageFile_Write(pointer, fileName, progressCallback);
      m_progress = null;
      if (rc <= 0)
        return false;
      return true;
    }

    private int ProgressCallbackHook(int action, float complete)
    {
      // With no handler, the hook reports 1, the same value as a handler returning true.
      if (m_progress == null)
        return 1;

      // Native action codes are mapped explicitly; an unmapped code throws instead of being passed
      // on.
      UnsafeNativeMethods.CArNativeImageProgressAction a = UnsafeNativeMethods.CArNativeImageProgressAction_FromInt(action);
      FlamingoNativeImageFileAction natFlamAction;
      switch(a)
      {
      case UnsafeNativeMethods.CArNativeImageProgressAction.Start:
        natFlamAction = FlamingoNativeImageFileAction.Start;
        break;
      case UnsafeNativeMethods.CArNativeImageProgressAction.Done:
        natFlamAction = FlamingoNativeImageFileAction.Done;
        break;
      case UnsafeNativeMethods.CArNativeImageProgressAction.Update:
        natFlamAction = FlamingoNativeImageFileAction.Update;
        break;
      case UnsafeNativeMethods.CArNativeImageProgressAction.Error:
        natFlamAction = FlamingoNativeImageFileAction.Error;
        break;
      default:
        throw new Exception("Unknown UnsafeNativeMethods.CArNativeImageProgressAction");
      }

      // The handler's bool is converted to the 1/0 the native side expects.
      return m_progress(natFlamAction, complete) ? 1 : 0;
    }

    /// <summary>
    /// Processes all the pixels in a nativeImageFile and sets up fast display mode
    /// </summary>
    public void Meter()
    {
      UnsafeNativeMethods.CArNativeImageFile_Meter(NonConstPointer);
    }

    /// <summary>
    /// Gets a float color value at a specified pixel.
    /// </summary>
    /// <param name="x">Horizontal coordinate</param>
    /// <param name="y">Vertical coordinate</param>
    /// <param name="color">A color value</param>
    /// <returns>true if successful</returns>
    public bool GetColor(int x, int y, ref Color4f color)
    {
      return UnsafeNativeMethods.CArNativeImageFile_Color(ConstPointer, x, y, ref color);
    }

    /// <summary>
    /// Gets a float chromance (luminance) value at a specified
    /// pixel. Chromance is an average of the RGB color channels.
    /// </summary>
    /// <param name="x">Horizontal coordinate</param>
    /// <param name="y">Vertical coordinate</param>
    /// <param name="value">luminance (chromance) value</param>
    /// <returns>true if successful</returns>
    public bool GetLuminance(int x, int y, ref Color4f value)
    {
      return UnsafeNativeMethods.CArNativeImageFile_Lum(ConstPointer, x, y, ref value);
    }

    /// <summary>
    /// Gets a color from the RGBA Image. This is a straight access of the image data without any adjustment for
    /// bloom, tonemap, or other settings
    /// </summary>
    /// <param name="x">x pixel coordinates</param>
    /// <param name="y">x pixel coordinates</param>
    /// <param name="unmasked">Whether to multiply by the alpha channel</param>
    /// <param name="color">returned color</param>
    /// <returns>true on success</returns>
    public bool RawPixelColor(int x, int y, bool unmasked, ref Color4f color)
    {
      return UnsafeNativeMethods.CArNativeImageFile_RawPixelColor(ConstPointer, x, y, unmasked, ref color);
    }

    /// <summary>
    /// Gets the z buffer distance from a nativeImageFile image pixel
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool GetZBufferDistance(int x, int y, ref float value)
    {
      return UnsafeNativeMethods.CArNativeImageFile_zBufferDistance(ConstPointer, x, y, ref value);
    }

    /// <summary>
    /// Gets or sets the burn value. This affects how much of the HDR bits are retained when stored as LDR bits
    /// in the display buffer
    /// </summary>
    public float Burn
    {
      get
      {
        IntPtr p = ConstPointer;
        // If the native getter does not write a value, the property returns 0. Brightness and
        // Saturation below behave the same way.
        float value = 0;
        UnsafeNativeMethods.CArNativeImageFile_GetBurn(p, ref value);
        return value;
      }
      set
      {
        UnsafeNativeMethods.CArNativeImageFile_SetBurn(NonConstPointer, value);
      }
    }

    /// <summary>
    /// Gets or sets the brightness level. 1.0 is standard, less than one is darker, and greater than one is brighter
    /// </summary>
    public float Brightness
    {
      get
      {
        IntPtr p = ConstPointer;
        float value = 0;
        UnsafeNativeMethods.CArNativeImageFile_GetBrightness(p, ref value);
        return value;
      }
      set
      {
        UnsafeNativeMethods.CArNativeImageFile_SetBrightness(NonConstPointer, value);
      }
    }

    /// <summary>
    /// Gets or sets the saturation level
    /// </summary>
    public float Saturation
    {
      get
      {
        IntPtr p = ConstPointer;
        float value = 0;
        UnsafeNativeMethods.CArNativeImageFile_GetSaturation(p, ref value);
        return value;
      }
      set
      {
        UnsafeNativeMethods.CArNativeImageFile_SetSaturation(NonConstPointer, value);
      }
    }

    /// <summary>
    /// Specifies which internal buffer in the native image file to display
    /// </summary>
    public enum DisplayType
    {
      /// <summary>Display image data</summary>
      Image,
      /// <summary>Display image and alpha multiplied together</summary>
      ImageAndAlpha,
      /// <summary>Display the alpha only - grayscale</summary>
      Alpha,
      /// <summary>Display the material ID buffer in a useful way</summary>
      Material,
      /// <summary>Use the (imprecise) depth buffer alternate data</summary>
      Distance
    }

    /// <summary>
    /// Gets or sets which intermal buffer of the native image file to display on Display()
    /// </summary>
    public DisplayType DisplayMode
    {
      get
      {
        // An explicit switch keeps the public DisplayType independent of the native enum order. A
        // new display mode needs a case here and in the setter, or the property throws.
        switch(UnsafeNativeMethods.CArNativeImageFile_DisplayMode(ConstPointer))
        {
        case UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayAlpha:
          return DisplayType.Alpha;
        case UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayDistance:
          return DisplayType.Distance;
        case UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayImage:
          return DisplayType.Image;
        case UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayImageAndAlpha:
          return DisplayType.ImageAndAlpha;
        case UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayMaterial:
          return DisplayType.Material;
        default:
          throw new Exception("Unknown CArNativeImageFile_DisplayMode");
        }
      }
      set
      {
        // The same mapping in reverse; values outside DisplayType throw before any native call.
        UnsafeNativeMethods.CArNativeImageFileDisplayMode mode;
        switch(value)
        {
        case DisplayType.Alpha:
          mode = UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayAlpha;
          break;
        case DisplayType.Distance:
          mode = UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayDistance;
          break;
        case DisplayType.Image:
          mode = UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayImage;
          break;
        case DisplayType.ImageAndAlpha:
          mode = UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayImageAndAlpha;
          break;
        case DisplayType.Material:
          mode = UnsafeNativeMethods.CArNativeImageFileDisplayMode.DisplayMaterial;
          break;
        default:
          throw new Exception("Unknown DisplayType");
        }

        UnsafeNativeMethods.CArNativeImageFile_SetDisplayMode(NonConstPointer, mode);
      }
    }

    /// <summary>
    /// Gets or sets the magnification factor. Depending on how the nativeImageFile
    /// is re-used, you can and up with pixelated data
    /// </summary>
    public float Magnification
    {
      get
      {
        return UnsafeNativeMethods.CArNativeImageFile_Magnification(ConstPointer);
      }
      set
      {
        UnsafeNativeMethods.CArNativeImageFile_SetMagnification(NonConstPointer, value);
      }
    }

    /// <summary>
    /// The flag selects the axis: false is X and true is Y.
    /// </summary>
    private int GetOffset(bool y)
    {
      return UnsafeNativeMethods.CArNativeImageFile_OffsetXY(ConstPointer, y);
    }

    private void SetOffset(bool y, int value)
    {
      UnsafeNativeMethods.CArNativeImageFile_SetOffsetXY(NonConstPointer, y, value);
    }

    /// <summary>
    /// Gets or sets the horizontal display offset in pixels
    /// </summary>
    public int OffsetX
    {
      get
      {
        return GetOffset(false);
      }
      set
      {
        SetOffset(false, value);
      }
    }

    /// <summary>
    /// Gets or sets the vertical display offset in pixels
    /// </summary>
    public int OffsetY
    {
      get
      {
        return GetOffset(true);
      }
      set
      {
        SetOffset(true, value);
      }
    }

    private bool WriteFileType(string fileName, bool includeAlpha, UnsafeNativeMethods.CArNativeImageFileWriteFileType fileType)
    {
      // Only a positive native result counts as success.
      return UnsafeNativeMethods.CArNativeImageFile_WriteFile(ConstPointer, fileName, includeAlpha, fileType) > 0;
    }

    /// <summary>
    /// Writes an .exr file
    /// </summary>
    /// <param name="fileName">Path to hdr file to save</param>
    /// <param name="includeAlpha"></param>
    /// <returns>true if successful</returns>
    public bool WriteExrFile(string fileName, bool includeAlpha)
    {
      return WriteFileType(fileName, includeAlpha, UnsafeNativeMethods.CArNativeImageFileWriteFileType.ExrFile);
    }

    /// <summary>
    /// Writes an .hdr file
    /// </summary>
    /// <param name="fileName">Path to hdr file to save</param>
    /// <returns>true if succesful</returns>
    public bool WriteHdrFile(string fileName)
    {
      // HDR and EPIX output always pass includeAlpha as false; only EXR takes the caller's flag.
      return WriteFileType(fileName, false, UnsafeNativeMethods.CArNativeImageFileWriteFileType.HdrFile);
    }

    /// <summary>
    /// Writes a .epix file
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public bool WriteEpixFile(string fileName)
    {
      return WriteFileType(fileName, false, UnsafeNativeMethods.CArNativeImageFileWriteFileType.EpixFile);
    }

    /// <summary>
    /// Gets the internal resolution of the image data
    /// </summary>
    public SD.Size Resolution
    {
      get
      {
        IntPtr pointer = ConstPointer;
        int width = 0;
        int height = 0;
        // Width and height stay 0 if the native call writes nothing. ToBitmap treats that as no
        // image.
        UnsafeNativeMethods.CArNativeImageFile_GetRes(pointer, ref width, ref height);
        return new SD.Size(width, height);
      }
    }

    /// <summary>
    /// Gets the number of triangles in the scene objects
    /// </summary>
    public int Faces
    {
      get
      {
        return UnsafeNativeMethods.CArNativeImageFile_Faces(ConstPointer);
      }
    }

    /// <summary>
    /// Gets the number of triangles being rendered, accounting for instanced object multipliers
    /// </summary>
    public long ApparentFaces
    {
      get
      {
        // This returns a long because instance multipliers can push the count past the range of
        // Int32.
        return UnsafeNativeMethods.CArNativeImageFile_ApparentFaces(ConstPointer);
      }
    }

    /// <summary>
    /// Get the number of channels in the light path buffer
    /// </summary>
    public int Channels
    {
      get
      {
        return UnsafeNativeMethods.CArNativeImageFile_Channels(ConstPointer);
      }
    }

    /// <summary>
    /// Returns the number of passes that have been rendered into this image buffer
    /// </summary>
    public int Passes
    {
      get
      {
        return UnsafeNativeMethods.CArNativeImageFile_Passes(ConstPointer);
      }
    }

    /// <summary>
    /// Get the channel multiplier setting for a channel in an image
    /// </summary>
    /// <param name="channel">Channel number</param>
    /// <returns>the channel multiplier</returns>
    public float GetChannelMultiplier(int channel)
    {
      // Valid channels are 0 to FlamingoLight.MaxChannel, inclusive. Out-of-range channels return
      // -1, which never occurs as a real multiplier (the default is 1.0).
      if(channel<0 || channel>FlamingoLight.MaxChannel)
        return -1;
      return UnsafeNativeMethods.CArNativeImageFile_ChannelMultiplier(ConstPointer, channel);
    }

    /// <summary>
    /// Sets the channel multiplier setting for a channel in an image. The channel multipler is used to
    /// dip or surge a light channel's contribution to the overall scene. For example lowering a channel will
    /// make the recording of light from it more faint, which can be used for tweaking the shadow density in
    /// creasy places that a light source might not reach. This can be adjusted during algorithm render.
    /// </summary>
    /// <param name="channel">Channel number for the (light path) value</param>
    /// <param name="value">the value to use as a multiplier: 1.0 is the default</param>
    public void SetChannelMultiplier(int channel, float value)
    {
      // Out-of-range channels are ignored silently here, while ChannelEnabled and EnableChannel
      // throw for them.
      if(channel<0 || channel>FlamingoLight.MaxChannel)
        return;
      UnsafeNativeMethods.CArNativeImageFile_SetChannelMultiplier(NonConstPointer, channel, value);
    }

    /// <summary>
    /// Returns true if the channel is enabled for display.
    /// </summary>
    /// <param name="channel">Channel number to check</param>
    /// <returns></returns>
    public bool ChannelEnabled(int channel)
    {
      // Uses the same inclusive range as the multiplier methods, but an out-of-range channel
      // throws here.
      if(channel<0 || channel>FlamingoLight.MaxChannel)
        throw new Exception("channel out of range");
      return UnsafeNativeMethods.CArNativeImageFile_ChannelOn(ConstPointer, channel)>0;
    }

    /// <summary>
    /// Sets the channel enable for display
    /// </summary>
    /// <param name="channel">Channel number to set</param>
    /// <param name="enable">true to include the channel in the output, false to exclude it</param>
    public void EnableChannel(int channel, bool enable)
    {
      if(channel<0 || channel>FlamingoLight.MaxChannel)
        throw new Exception("channel out of range");
      UnsafeNativeMethods.CArNativeImageFile_SetChannelOn(NonConstPointer, channel, enable ? 1 : 0);
    }

    /// <summary>
    /// A zero source passed here creates a new native image file.
    /// </summary>
    internal override IntPtr NativeNew(IntPtr source)
    {
        return UnsafeNativeMethods.CArNativeImageFile_New(source);
    }

    /// <summary>
    /// The document pointer is ignored, so an image file never belongs to a document.
    /// </summary>
    internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
    {
      return NativeNew(IntPtr.Zero);
    }

    internal override void NativeDelete(IntPtr pointer)
    {
        UnsafeNativeMethods.CArNativeImageFile_Delete(pointer);
    }



    
  }

  public static class Convert
  {
    public static string MillisecondsToTimeString(uint time)
    {
      // Integer division drops the milliseconds first. For example, 90500 ms becomes 90 s and
      // prints as 00d 00h 01m 30s. The largest uint is about 49 days, so days never exceed two
      // digits.
      TimeSpan ts = TimeSpan.FromSeconds(time/1000);
      // Translations of this format must keep all four placeholders, in order.
      return string.Format(Rhino.UI.Localization.LocalizeString("{0:d2}d {1:d2}h {2:d2}m {3:d2}s", 84),
        ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// Uses the same truncation as MillisecondsToTimeString: 999 ms gives all zeros.
    /// </summary>
    public static void MillisecondsToTime(uint time, out int days, out int hours, out int minutes, out int seconds)
    {
      TimeSpan ts = TimeSpan.FromSeconds(time/1000);

      days = ts.Days;
      hours = ts.Hours;
      minutes = ts.Minutes;
      seconds = ts.Seconds;
    }

    /// <summary>
    /// Converts an Rhino.Geometry.Point3d to an Rhino.Geometry.Point3f object
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static Point3f ToPoint3F(Point3d point)
    {
      // The float cast drops precision on large coordinates. For example, 16777217.0 becomes
      // 16777216.
      return new Point3f((float)point.X, (float)point.Y, (float)point.Z);
    }

    /// <summary>
    ///  Converts an Rhino.Geometry.Vector3d to an Rhino.Geometry.Point3f object
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static Point3f ToPoint3F(Vector3d point)
    {
      // The vector's components are copied into a point unchanged.
      return new Point3f((float)point.X, (float)point.Y, (float)point.Z);
    }

    /// <summary>
    /// Converts an Rhino.Geometry.Vector3d to an Rhino.Geometry.Vector3f object
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Vector3f ToVector3F(Vector3d vector)
    {
      return new Vector3f((float)vector.X, (float)vector.Y, (float)vector.Z);
    }

    public static Vector3d ToVector3D(Point3f value)
    {
      // Widening float to double is exact, so no precision is lost.
      return new Vector3d(value.X, value.Y, value.Z);
    }

    /// <summary>
    /// Converts a Color object to a Color4f object
    /// </summary>
    /// <param name="color"></param>
    /// <returns>The converted Color4f object</returns>
    public static Color4f ToColor4F(this Color color)
    {
      return new Color4f(color);
    }

    public static Color ToRdkColor(Color color)
    {
      // Alpha is inverted while RGB stays the same: A=255 becomes 0, and A=200 becomes 55.
      return Color.FromArgb(255 - color.A, color);
    }

    public static System.Windows.Media.Color ToMediaColor(Color color)
    {
      // Channels are copied byte for byte with no color-space conversion.
      return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    public static Color ToDrawingColor(System.Windows.Media.Color color)
    {
      return Color.FromArgb(color.A, color.R, color.G, color.B);
    }


    public static double DegreeToRadian(double d)
    {
      // For example, 180 degrees gives π. The float overloads multiply before dividing, in single
      // precision.
      return d * (System.Math.PI / 180.0);
    }

    public static float DegreeToRadian(float f)
    {
      return (f * (float)System.Math.PI) / 180.0f;
    }

    public static double RadianToDegree(double d)
    {
      return d * (180.0 / System.Math.PI);
    }

    public static float RadianToDegree(float f)
    {
      return (f * 180.0f) / (float)(System.Math.PI);
    }

    public static string ToDateString(DateTime date, bool mixedCaseMonth)
    {
      // The result is day-month-year. Day and year have no zero padding, and the month is a
      // localized three-letter name.
      return string.Format("{0}-{1}-{2}", date.Day, ToMonthString(date.Month, mixedCaseMonth), date.Year);
    }

    /// <summary>
    /// Converts month index in the range 1 - 12 to string
    /// </summary>
    /// <param name="month"></param>
    /// <returns></returns>
    public static string ToMonthString(int month, bool mixedCase)
    {
      // Anything outside 1 to 12 ends up at index 0, the placeholder entry. Month 0 passes this
      // check and also lands there.
      if (month < 0 || month > 12)
        month = 0;
      if (mixedCase)
      {
        string mixedMonth = "Dbg";
        // Each array index equals the month number, and slot 0 is the fallback entry.
        string[] mixedmonths = new string[13]
        {
          mixedMonth, 
          Rhino.UI.Localization.LocalizeString("Jan", 353),
          Rhino.UI.Localization.LocalizeString("Feb", 354),
          Rhino.UI.Localization.LocalizeString("Mar", 355),
          Rhino.UI.Localization.LocalizeString("Apr", 356),
          Rhino.UI.Localization.LocalizeString("May", 357),
          Rhino.UI.Localization.LocalizeString("Jun", 358),
          Rhino.UI.Localization.LocalizeString("Jul", 359),
          Rhino.UI.Localization.LocalizeString("Aug", 360),
          Rhino.UI.Localization.LocalizeString("Sep", 361),
          Rhino.UI.Localization.LocalizeString("Oct", 362),
          Rhino.UI.Localization.LocalizeString("Nov", 363),
          Rhino.UI.Localization.LocalizeString("Dec", 364)
                                          };
        return mixedmonths[month];
      }
      // The all-caps set is used when mixedCase is false, with the same index layout and fallback
      // slot.
      string upperMonth = "DBG";
      string[] uppermonths = new string[13]
      {
          upperMonth,
          Rhino.UI.Localization.LocalizeString("JAN", 365),
          Rhino.UI.Localization.LocalizeString("FEB", 366),
          Rhino.UI.Localization.LocalizeString("MAR", 367),
          Rhino.UI.Localization.LocalizeString("APR", 368),
          Rhino.UI.Localization.LocalizeString("MAY", 369),
          Rhino.UI.Localization.LocalizeString("JUN", 370),
          Rhino.UI.Localization.LocalizeString("JUL", 371),
          Rhino.UI.Localization.LocalizeString("AUG", 372),
          Rhino.UI.Localization.LocalizeString("SEP", 373),
          Rhino.UI.Localization.LocalizeString("OCT", 374),
          Rhino.UI.Localization.LocalizeString("NOV", 375),
          Rhino.UI.Localization.LocalizeString("DEC", 376),
                                             };
      return uppermonths[month];
    }

  }
}

#pragma warning restore 1591
#pragma warning restore 1591
