/*
 * Wraps a native raytracing view: it builds the camera, resolution and clipping planes from a
 * Rhino viewport, starts, resumes and stops rendering, and copies the rendered image into bitmaps,
 * files, XML or bytes. One static callback receives progress notifications from native code for
 * all views. It finds the managed view through a static map keyed by native runtime id, which the
 * constructor fills and OnDispose empties. Each notification can refresh a cached display bitmap,
 * stop the render when a pass or time limit is reached, or be cancelled by OnNotify handlers. Tone
 * setters flag the view for re-metering, and pixel reads meter once before sampling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI;
using Drawing = System.Drawing;

namespace Flamingo
{
  public sealed class FlamingoView : FlamingoCommonObject
  {
    /// <summary>
    /// Signature of the native progress callback; Notify matches it, and its int result tells
    /// native code whether to go on (1) or stop (0).
    /// </summary>
    internal delegate int ViewNotifyCallback(uint viewId, int action, uint elapsedTime, int pass, int scanLine);
    internal delegate void ViewVoidCallback(uint viewId);
    internal delegate int ViewIntCallback(uint viewId);

    /// <summary>
    /// The one callback delegate handed to native code for every view. Because a static readonly
    /// field holds it, it stays reachable for as long as the type is loaded, so native callbacks
    /// never reach a collected delegate.
    /// </summary>
    static readonly FlamingoView.ViewNotifyCallback g_notify_callack = new FlamingoView.ViewNotifyCallback(Notify);
    /// <summary>
    /// Maps each native view id to its managed wrapper so the static Notify callback can find the
    /// right instance. A duplicate id makes Dictionary.Add in the constructor throw
    /// ArgumentException.
    /// </summary>
    static readonly Dictionary<uint, FlamingoView> g_id_list = new Dictionary<uint, FlamingoView>();

    /// <summary>
    /// Pass limit checked by ConstraintReached; 0 means no limit, and the MaxPasses setter never
    /// stores a negative value.
    /// </summary>
    int m_max_passes;
    /// <summary>
    /// Bitmap refreshed during notifications when CacheDisplayBitmap is on; writes into it happen
    /// under m_thread_lock.
    /// </summary>
    Drawing.Bitmap m_display_bitmap;
    /// <summary>
    /// Serializes DisplayRaytracingInBitmap and the cached-bitmap readers, which can run on the
    /// notify path and on callers' threads at the same time.
    /// </summary>
    readonly object m_thread_lock = new object();
    /// <summary>
    /// The view's own ViewportInfo, set through the private ViewportInfo setter and disposed in
    /// OnDispose.
    /// </summary>
    ViewportInfo m_viewport_info;

    public delegate void RaytracingEvent(FlamingoViewRaytracingEventArgs e);
    public delegate void RaytracingNotifyEvent(FlamingoViewNotifyEventArgs e);

    /// <summary>
    /// Raised from the native notify path; a handler that sets Cancel makes the callback return 0.
    /// </summary>
    public event RaytracingNotifyEvent OnNotify;
    /// <summary>
    /// Raised only after the callback has decided to return 0, whether a pass or time limit or an
    /// OnNotify handler caused the stop.
    /// </summary>
    public event RaytracingNotifyEvent OnNotifyReturningStop;
    public event RaytracingEvent OnStartRaytracing;
    public event RaytracingEvent OnResumeRaytracing;            // resuming from a previous rendering
    public event RaytracingEvent OnStopRaytracing;

    /// <example><code source="source/FlamingoView.cs" lang="cs" title="FlamingoView using example"/></example>
    public FlamingoView(FlamingoDoc doc)
      : base(IntPtr.Zero, IntPtr.Zero, doc.ConstPointer)
    {
      // Registers the view under its native id before the notify proc is installed, so
      // notifications for this id can find it.
      g_id_list.Add(UnsafeNativeMethods.CArView_Id(ConstPointer), this);
      // Makes the first StartRaytracing prepare the document, materials, sun and depth of field.
      InitializeStartRaytracing = true;
      // The same static delegate is installed again each time a view is constructed.
      UnsafeNativeMethods.CArView_SetNotifyProc(g_notify_callack);
    }

    /// <summary>
    /// Trims the frustum's left/right or top/bottom symmetrically so its aspect ratio matches the
    /// output image, and returns false when nothing is changed or the frustum can't be read.
    /// </summary>
    public static bool MatchViewportInfoToOutputSize(ref ViewportInfo viewportInfo, Drawing.Size outputImageSize)
    {
      Drawing.Rectangle viewportSize = viewportInfo.GetScreenPort();
      int width = viewportSize.Width;
      int height = viewportSize.Height;
      // A zero-height screen port falls back to a 1.333 ratio instead of dividing by zero.
      double viewportRatio = (height != 0 ? width / (double)height : 1.333);

      width = outputImageSize.Width;
      height = outputImageSize.Height;
      int outputRatio = width / height;

      if (viewportRatio == outputRatio)
        return false;

      double near;
      double far;
      double left;
      double right;
      double bottom;
      double top;
      if (!viewportInfo.GetFrustum(out left, out right, out bottom, out top, out near, out far))
        return false;

      double viewportWidth = Math.Abs(right - left);
      double viewportHeight = Math.Abs(top - bottom);

      double imageWidth = outputImageSize.Width;
      double imageHeight = outputImageSize.Height;

      // The cross-multiplied sizes compare the two aspect ratios without dividing. Example: a 4x2
      // frustum and a 100x100 image give 400 > 200, so the frustum is too wide.
      if (viewportWidth * imageHeight > viewportHeight * imageWidth)
      {
        if (imageHeight > 0)
        {
          // With the numbers above, 0.5 * (4 - 2*100/100) = 1, so left -2/right 2 become -1/1 and
          // the width equals the height of 2.
          double halfHeightDifference = 0.5 * (viewportWidth - (viewportHeight * imageWidth) / imageHeight);
          if (halfHeightDifference > 0)
          {
            // When the frustum is mirrored (right < left), the sign is flipped so the edges still
            // move toward the centre.
            if (right < left)
              halfHeightDifference = -halfHeightDifference;
            right -= halfHeightDifference;
            left += halfHeightDifference;
          }
        }
      }
      else if (viewportWidth * imageHeight < viewportHeight * imageWidth)
      {
        if (imageWidth > 0)
        {
          // Same trim on the vertical extent, used when the frustum is too tall for the image.
          double halfWidthDifference = 0.5 * (viewportHeight - (viewportWidth * imageHeight) / imageWidth);
          if (halfWidthDifference > 0)
          {
            if (top < bottom)
              halfWidthDifference = -halfWidthDifference;
            top -= halfWidthDifference;
            bottom += halfWidthDifference;
          }
        }
      }

      // The adjusted frustum is written back into the caller's ViewportInfo through the ref
      // parameter.
      return viewportInfo.SetFrustum(left, right, bottom, top, near, far);
    }

    /// <summary>
    /// Builds a view for a viewport and output size. Sizes below Settings.MinimumRenderSize throw,
    /// and the caller's viewportInfo frustum is fitted to the image aspect ratio first.
    /// </summary>
    public static FlamingoView Create(FlamingoDoc doc, ref ViewportInfo viewportInfo, Drawing.Size outputImageSize, FlamingoPerspectiveProjection perspectiveProjection)
    {
      if (outputImageSize.Width < Settings.MinimumRenderSize.Width)
        throw new ArgumentOutOfRangeException("outputImageSize");
      if (outputImageSize.Height < Settings.MinimumRenderSize.Height)
        throw new ArgumentOutOfRangeException("outputImageSize");

      MatchViewportInfoToOutputSize(ref viewportInfo, outputImageSize);

      // Brightness, Burn and Saturation go through their clamping setters, so doc defaults out of
      // range are clamped here.
      var view = new FlamingoView(doc)
      {
        Burn = doc.Properties.DefaultViewBurn,
        Brightness = doc.Properties.DefaultViewBrightness,
        Saturation = doc.Properties.DefaultViewSaturation,
        LockToneOperator = doc.Properties.DefaultViewLockToneOperator,
      };
      // Setup sets the camera and resolution; clipping planes are added last and replace any
      // planes set before.
      view.Setup(doc, viewportInfo, outputImageSize);
      view.AddRhinoClippingPlanes(viewportInfo);
      return view;
    }

    public string ToXmlString(bool includeXmlHeader)
    {
      // Native code writes the XML into the wrapper's buffer, which is read back before the using
      // block disposes it.
      using (var output_buffer = new FlamingoStringWrapper())
      {
        var strptr = output_buffer.ConstPointer;
        UnsafeNativeMethods.CArView_ToXmlString(this.ConstPointer, includeXmlHeader, strptr);
        return output_buffer.ToString();
      }
    }

    public bool FromXmlString(string xml)
    {
      return UnsafeNativeMethods.CArView_FromXmlString(this.NonConstPointer, xml);
    }

    public byte[] ToByteArray()
    {
      // The native XML writer is wrapped so its bytes are collected and the writer is released
      // when the using block ends.
      using (var output_bytes = new Flamingo.Internal.InteropWrappers.ArXmlWrtierToByteArray(UnsafeNativeMethods.CArView_ToXmlWriter(this.ConstPointer, true)))
      {
        return output_bytes.Bytes;
      }
    }

    public bool FromByteArray(byte[] bytes)
    {
      // Null or empty input returns false without calling native code.
      if (bytes == null || bytes.Length <= 0)
        return false;

      return UnsafeNativeMethods.CArView_FromBytes(this.NonConstPointer, bytes, bytes.Length);
    }

    /// <summary>
    /// Creates the native view bound to the given document pointer.
    /// </summary>
    internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
    {
      return UnsafeNativeMethods.CArView_New(pointerToDoc);
    }

    internal override void NativeDelete(IntPtr pointer)
    {
      UnsafeNativeMethods.CArView_Delete(pointer);
    }

    ~FlamingoView()
    {
      // The finalizer runs the same Dispose path, so the id map entry and owned objects are
      // released even if the caller never disposes.
      Dispose();
    }

    protected override void OnDispose()
    {
      // Unregistering the id means later notifications for it find no view and return 1.
      if (g_id_list.ContainsKey(RuntimeId))
        g_id_list.Remove(RuntimeId);

      if(null != m_display_bitmap)
      {
        m_display_bitmap.Dispose();
        m_display_bitmap = null;
      }
      if (null != m_viewport_info)
      {
        m_viewport_info.Dispose();
        m_viewport_info = null;
      }
    }

    internal uint RuntimeId
    {
      // Native id of this view, used as the key in g_id_list.
      get { return UnsafeNativeMethods.CArView_Id(this.NonConstPointer); }
    }

    public bool WriteToFile(string fileName, bool compressed)
    {
      return UnsafeNativeMethods.CArView_ToFile(this.ConstPointer, fileName, compressed);
    }

    public bool ReadFromFile(string fileName)
    {
      return UnsafeNativeMethods.CArView_ReadFile(this.NonConstPointer, fileName);
    }

    public int StartRaytracing()
    {
      // One-time preparation: it runs only while InitializeStartRaytracing is true and the view
      // has a document, so with no document the flag stays set and the next start tries again.
      if (InitializeStartRaytracing)
      {
        var doc = FlamingoDoc;
        if (doc != null)
        {
          doc.PrepareForRaytracing();
          doc.LoadAllMaterials();
          doc.Sun.Initialize();
          // Set Real Lens DOF
          if (doc.Properties.DepthOfFieldEnabled && doc.Properties.DepthOfField > 0.0)
          {
            DepthOfField = doc.Properties.DepthOfField;
            FocalDistance = doc.Properties.FocalDistance;
          }
          // Otherwise fall back to classic DOF
          else
          {
            DepthOfField = 0.0f;
          }
          // Clearing the scene's modified flags after preparation sets the baseline for later
          // change detection.
          doc.SceneModified.ClearModifiedFlags();
          InitializeStartRaytracing = false;
        }
      }

      // Forces a re-meter before the next pixel read, since the image is about to change.
      DoMeter = true;

      // Replaces any cached display bitmap with a new one sized to the current Resolution.
      if (CacheDisplayBitmap)
        CreateDisplayBitmap();

      var e = new FlamingoViewRaytracingEventArgs();
      if (OnStartRaytracing != null)
        OnStartRaytracing(e);
      // A handler can veto the start by setting Cancel; the method then returns 0 without calling
      // native code.
      if (!e.Cancel)
        return UnsafeNativeMethods.CArView_StartRaytracing(this.NonConstPointer);
      return 0;
    }

    public int ResumeRaytracing()
    {
      // Resume keeps the one-time preparation already done and only re-arms metering before
      // raising OnResumeRaytracing.
      DoMeter = true;
      var e = new FlamingoViewRaytracingEventArgs();
      if (OnResumeRaytracing != null)
        OnResumeRaytracing(e);
      if (!e.Cancel)
        return UnsafeNativeMethods.CArView_ResumeRaytracing(this.NonConstPointer);
      return 0;
    }

    public void StopRaytracing()
    {
      var e = new FlamingoViewRaytracingEventArgs();
      if (OnStopRaytracing != null)
        OnStopRaytracing(e);
      // Stopping is skipped when an OnStopRaytracing handler sets Cancel.
      if (!e.Cancel)
        UnsafeNativeMethods.CArView_StopRaytracing(this.NonConstPointer);
    }

    public void DisplayRaytracingInWindow(IWin32Window hWnd)
    {
      UnsafeNativeMethods.CArView_DisplayRaytracingInWindow(this.NonConstPointer, hWnd.Handle);
    }

    /// <summary>
    /// Runs native metering right away and clears DoMeter, so MeterIfNecessary won't repeat it
    /// until a setting changes again.
    /// </summary>
    public void Meter()
    {
      DoMeter = false;
      UnsafeNativeMethods.CArView_Meter(this.NonConstPointer);
    }

    // This very slow, but probably the most robust way to hand the raytraced image 
    // back to anyone who just wants a simple bitmap. This is useful for image sampler
    // filters, but not much good to the UI since it gets re-allocated every time. Also,
    // the byte order isn't exactly as expected so it would likely need to be
    // flipped after conversion to eihter Rhino or AutoCAD Drawing.Bitmap.
    // It is much more efficient to get the native explicit or implicit interop 
    // bitmap header once, and keep it setup as a Rhino_dib_with_section struct.
    // However, all that pointer handling would probably make this component useless 
    // in a .net 3.5 environment. Also, this function might be useful for renderfarm
    // slaves, or command line application implementation where we need to get access
    // a single frame when everyone is busy doing something else.
    public Drawing.Bitmap ToBitmap(bool includeAlpha)
    {
      // The bitmap is sized to the view's current Resolution, which DisplayRaytracingInBitmap
      // requires.
      var size = this.Resolution;
      var bitmap = new Drawing.Bitmap(
        size.Width, size.Height,
        (includeAlpha
        ? Drawing.Imaging.PixelFormat.Format32bppArgb
        : Drawing.Imaging.PixelFormat.Format24bppRgb
        ));
      // On failure the new bitmap is disposed and null is returned, so a non-null result always
      // holds the copied image.
      if (this.DisplayRaytracingInBitmap(ref bitmap))
        return bitmap;
      bitmap.Dispose();
      return null;
    }

    /// <summary>
    /// Copies the current raytraced image into an existing bitmap and returns true only if the
    /// native copy succeeds. Bitmaps that are null, not 24bpp RGB or 32bpp ARGB, or not exactly
    /// Resolution in size are left untouched and give false.
    /// </summary>
    public bool DisplayRaytracingInBitmap(ref Drawing.Bitmap bitmap)
    {
      lock (m_thread_lock)
      {
        bool rc = false;
        if (null != bitmap)
        {
          if (bitmap.PixelFormat == Drawing.Imaging.PixelFormat.Format24bppRgb || bitmap.PixelFormat == Drawing.Imaging.PixelFormat.Format32bppArgb)
          {
            var size = this.Resolution;
            if (bitmap.Width == size.Width && bitmap.Height == size.Height)
            {
              // The whole bitmap is locked read/write so native code can fill the pixels through
              // Scan0 using the stride Windows reports.
              var bmp_data = bitmap.LockBits(Drawing.Rectangle.FromLTRB(0, 0, size.Width, size.Height), Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
              // Meters on every copy, whatever DoMeter says.
              Meter();
              int bits_per_pixel = 24; // in bits
              switch (bitmap.PixelFormat)
              {
                case Drawing.Imaging.PixelFormat.Format32bppArgb:
                case Drawing.Imaging.PixelFormat.Format32bppRgb:
                case Drawing.Imaging.PixelFormat.Format32bppPArgb:
                  bits_per_pixel = 32;
                  break;
              }
              // Native code reports success with a value above 0; the bitmap is unlocked in either
              // case.
              rc = 0 < UnsafeNativeMethods.CArView_DisplayRaytracingInDibBits(this.NonConstPointer, IntPtr.Zero, bmp_data.Scan0, size.Width, size.Height, bmp_data.Stride, bits_per_pixel, 1);
              bitmap.UnlockBits(bmp_data);
            }
          }
        }
        return rc;
      }
    }

    public  Drawing.Bitmap GetFinalRaytracingBitmap(bool includeAlpha)
    {
      var size = this.Resolution;
      // Unlike ToBitmap, this returns the new bitmap whether or not the copy succeeded.
      var bm = new Drawing.Bitmap(size.Width, size.Height, includeAlpha ? Drawing.Imaging.PixelFormat.Format32bppArgb : Drawing.Imaging.PixelFormat.Format24bppRgb);
      this.DisplayRaytracingInBitmap(ref bm);
      return bm;    
    }

    public Drawing.Bitmap GetChachedDisplayBitmap()
    {
      lock (m_thread_lock)
      {
        // Returns the shared cached instance, not a copy, and null when nothing has been cached
        // yet.
        return m_display_bitmap;
      }      
    }

    public byte[] GetChachedDisplayBitmapByteArray(Drawing.Imaging.ImageFormat imageFormat)
    {
      lock (m_thread_lock)
      {
        // With no cached bitmap the result is an empty array, not null.
        if (null == m_display_bitmap)
          return new byte[0];

        using (var stream = new System.IO.MemoryStream())
        {
          // Encodes the cached bitmap in the requested format; MemoryStream.ToArray still works
          // after Close.
          m_display_bitmap.Save(stream, imageFormat);
          stream.Flush();
          stream.Close();          
          return stream.ToArray();          
        }
      }
    }

    /// <summary>
    /// Replaces the cached bitmap with a 24bpp one sized to the current Resolution, disposing the
    /// old one first.
    /// </summary>
    void CreateDisplayBitmap()
    {
      if (null != m_display_bitmap)
        m_display_bitmap.Dispose();
      var size = Resolution;
      m_display_bitmap = new Drawing.Bitmap(size.Width, size.Height, Drawing.Imaging.PixelFormat.Format24bppRgb);
    }

    static FlamingoView GetView(uint viewId)
    {
      FlamingoView view;
      // Returns null for an id with no registered view, for example one already disposed.
      g_id_list.TryGetValue(viewId, out view);
      return view;
    }

    public int MaxPasses
    {
      get { return m_max_passes; }
      set
      {
        // Negative values are stored as 0, which turns the pass limit off.
        m_max_passes = Math.Max(0, value);
      }
    }

    /// <summary>
    /// Limit on elapsed time in the units native notifications report; 0 turns it off.
    /// </summary>
    public UInt32 MaxTime
    {
      get;
      set;
    }

    /// <summary>
    /// True only on PassComplete, once pass reaches MaxPasses or elapsed time reaches MaxTime.
    /// Example: MaxPasses 10 stops at pass 10, not after it.
    /// </summary>
    bool ConstraintReached(FlamingoViewNotifyAction action, UInt32 elapsedTime, int pass)
    {
      if (action != FlamingoViewNotifyAction.PassComplete)
        return false;

      if ((MaxPasses > 0) && (pass >= MaxPasses))
        return true;

      if (MaxTime > 0 && elapsedTime >= MaxTime)
        return true;

      return false;
    }

    /// <summary>
    /// Entry point native code calls for every view. It returns NotifyHelper's verdict, and when
    /// that is 0 (stop) it also raises OnNotifyReturningStop on the view.
    /// </summary>
    static int Notify(uint viewId, int action, UInt32 elapsedTime, int pass, int scanLine)
    {
      FlamingoView view;
      int retVal = NotifyHelper(viewId, action, elapsedTime, pass, scanLine, out view);
      if (retVal == 0 && null != view)
      {
        if (view.OnNotifyReturningStop != null)
        {
          FlamingoViewNotifyEventArgs e = new FlamingoViewNotifyEventArgs(action, elapsedTime, pass, scanLine);
          view.OnNotifyReturningStop(e);
        }
      }
      return retVal;
    }

    static int NotifyHelper(uint viewId, int actionType, UInt32 elapsedTime, int pass, int scanLine, out FlamingoView view)
    {
      // Unknown ids skip all handling and return 1, so native rendering goes on.
      view = GetView(viewId);
      var action = FlamingoViewNotifyEventArgs.FlamingoViewNotifyActionFromInt(actionType);

      if (null != view)
      {
        // The cache is refreshed on Done, PassComplete and Update before the limit check, so the
        // image of the final pass is captured before the stop.
        if (view.CacheDisplayBitmap)
        {
          switch (action)
          {
            case FlamingoViewNotifyAction.Done:
            case FlamingoViewNotifyAction.PassComplete:
            case FlamingoViewNotifyAction.Update:
              if (null == view.m_display_bitmap)
                view.CreateDisplayBitmap();
              view.DisplayRaytracingInBitmap(ref view.m_display_bitmap);
              break;
          }
        }

        // Reaching a pass or time limit returns 0 before OnNotify handlers run.
        if (action == FlamingoViewNotifyAction.PassComplete && view.ConstraintReached(action, elapsedTime, pass))
          return 0;

        if (null == view.OnNotify)
          return 1;

        FlamingoViewNotifyEventArgs e = new FlamingoViewNotifyEventArgs(action, elapsedTime, pass, scanLine);
        view.OnNotify(e);
        // Handlers stop rendering by setting Cancel; otherwise 1 lets it continue.
        if (!e.Cancel)
          return 1;
        return 0;
      }

      return 1;
    }

    public bool WriteNativeFile(string fileName)
    {
      // Native export returns a value above 0 on success; only the EXR export uses the alpha flag.
      return UnsafeNativeMethods.CArView_WriteTo(this.ConstPointer, UnsafeNativeMethods.CArViewExportTo.Native, fileName, false) > 0;
    }

    public bool WriteHdrFile(string fileName)
    {
      return UnsafeNativeMethods.CArView_WriteTo(this.ConstPointer, UnsafeNativeMethods.CArViewExportTo.Hdr, fileName, false) > 0;
    }

    public bool WriteExrFile(string fileName, bool alpha)
    {
      return UnsafeNativeMethods.CArView_WriteTo(this.ConstPointer, UnsafeNativeMethods.CArViewExportTo.Exr, fileName, alpha) > 0;
    }

    /// <summary>
    /// Replaces the view's clipping planes with the Rhino clipping planes that act on the viewport
    /// with the same Id and returns how many were set. Existing planes are removed first, so an
    /// early 0 still leaves the view with none.
    /// </summary>
    public int AddRhinoClippingPlanes(ViewportInfo view)
    {
      RemoveAllClippingPlanes();
      var doc = FlamingoDoc;
      if (null == doc || null == view)
        return 0;
      var id = view.Id;
      var rhino_view = doc.RhinoDoc.Views.Find(id);
      if (null == rhino_view)
        return 0;
      var vp = rhino_view.ActiveViewport;
      if (null == vp)
        return 0;
      // Only Rhino clipping planes found for this viewport are used; a null or empty result leaves
      // none.
      var rhino_planes = doc.RhinoDoc.Objects.FindClippingPlanesForViewport(vp);
      if (null == rhino_planes || rhino_planes.Length < 1)
        return 0;
      var count = 0;
      Transform xf;
      // When a Flamingo model transform exists, only the plane origin is moved by it before being
      // sent to native code.
      bool found = doc.GetFlamingoModelTransform(out xf);
      foreach (var rp in rhino_planes)
      {
        Plane plane;
        // Planes whose geometry yields no Plane are skipped and not counted.
        if (rp.ClippingPlaneGeometry.TryGetPlane(out plane))
        {
          var normal = plane.Normal;
          normal.Unitize();
          var origin = plane.Origin;
          if (found)
            origin.Transform(xf);
          this.SetClippingPlane(Convert.ToVector3F(normal), Convert.ToPoint3F(origin));
          count++;
        }
      }
      return count;
    }

    public void SetClippingPlane(Rhino.Geometry.Vector3f normal, Rhino.Geometry.Point3f origin)
    {
      UnsafeNativeMethods.CArView_SetClippingPlane(this.NonConstPointer, normal, origin);
    }

    public void RemoveAllClippingPlanes()
    {
      UnsafeNativeMethods.CArView_RemoveAllClippingPlanes(this.NonConstPointer);
    }

    /// <summary>
    /// Set when the image or tone settings change; MeterIfNecessary consumes it before pixel reads.
    /// </summary>
    bool DoMeter { get; set; }
    /// <summary>
    /// True from construction until StartRaytracing finishes its one-time document preparation.
    /// </summary>
    bool InitializeStartRaytracing { get; set; }

    void MeterIfNecessary()
    {
      if (DoMeter)
      {
        DoMeter = false;
        Meter();
      }
    }

    public bool PixelColor(int x, int y, ref Color4f color)
    {
      return PixelColor(x, y, ref color, false);
    }

    public bool PixelColor(int x, int y, ref Color4f color, bool noColorPremix)
    {
      // Meters first if settings changed since the last meter, so the colour reflects current tone
      // values.
      MeterIfNecessary();
      return UnsafeNativeMethods.CArView_PixelColor(this.ConstPointer, x, y, ref color, noColorPremix ? 1 : 0) > 0;
    }

    public bool Pixel(int x, int y, ref Color4f color, ref Color4f luminence, bool noPremix, bool noToneOperator)
    {
      MeterIfNecessary();
      return UnsafeNativeMethods.CArView_Pixel(this.ConstPointer, x, y, ref color, ref luminence, noPremix ? 1 : 0, noToneOperator ? 1 : 0) > 0;    
    }

    public bool PixelDistanceAndMaterial(int x, int y, out float distance, out int materialIndex)
    {
      // Outputs start at 0 and -1 before the native call fills them; the result is true only when
      // native code returns above 0.
      distance = 0;
      materialIndex = -1;
      return UnsafeNativeMethods.CArView_PixelDistanceAndMaterial(this.ConstPointer, x, y, ref distance, ref materialIndex) > 0;    
    }

    public float GetChannelMultiplier(int channel)
    {
      // Valid channels run from 0 to FlamingoLight.MaxChannel inclusive; others return -1.
      if (channel < 0 || channel > Flamingo.Geometry.FlamingoLight.MaxChannel)
        return -1.0f;
      return UnsafeNativeMethods.CArView_ChannelMultiplier(this.ConstPointer, channel);     
    }

    /// <summary>
    /// Out-of-range channels are ignored. Metering is re-armed only when the multiplier read back
    /// differs from before, so setting the same value causes no re-meter.
    /// </summary>
    public void SetChannelMultiplier(int channel, float value)
    {
      if (channel < 0 || channel > Flamingo.Geometry.FlamingoLight.MaxChannel)
        return;

      var pntr = this.NonConstPointer;
      var before = GetChannelMultiplier(channel);
      UnsafeNativeMethods.CArView_SetChannelMultiplier(pntr, channel, value);
      if (before != GetChannelMultiplier(channel))
        DoMeter = true;
    }
   
    public FlamingoDoc FlamingoDoc
    {
      // Resolves the document from the native view's document pointer on each access.
      get { return FlamingoDoc.FromFlamingoDocPointer(UnsafeNativeMethods.CArView_Doc(this.ConstPointer)); }
    }

    public RhinoDoc RhinoDoc
    {
      get
      {
        var doc = FlamingoDoc;
        // Null when the view has no Flamingo document.
        return doc == null ? null : doc.RhinoDoc;
      }
    }

    public bool IsRaytracing
    {
      get { return UnsafeNativeMethods.CArView_IsRaytracing(this.NonConstPointer) > 0; }
    }

    public bool RaytraceImageExists
    {
      get { return UnsafeNativeMethods.CArView_RaytraceImageExists(this.NonConstPointer) > 0; }
    }

    public int Pass
    {
      get { return UnsafeNativeMethods.CArView_Pass(this.NonConstPointer); }
    }

    public UInt32 Elapsed
    {
      get { return UnsafeNativeMethods.CArView_Elapsed(this.NonConstPointer); }
    }

    Drawing.Size RoundRenderImageSize(Drawing.Size size)
    {
      // Raises each side to the minimum render size, then rounds up to an even number. Example:
      // 641x479, with a smaller minimum, becomes 642x480.
      var maxWidth = Math.Ceiling(Math.Max(Settings.MinimumRenderSize.Width, size.Width) / 2.0f) * 2;
      var maxHeight = Math.Ceiling(Math.Max(Settings.MinimumRenderSize.Height, size.Height) / 2.0f) * 2;
      return new Drawing.Size((int)maxWidth, (int)maxHeight);
    }

    public Drawing.Size Resolution
    {
      get
      {
        int w = 0, h = 0;
        // Reads the size native code holds, which may differ from the value last set because the
        // setter rounds.
        UnsafeNativeMethods.CArView_Resolution(this.NonConstPointer, ref w, ref h);
        return new Drawing.Size(w, h);
      }
      set
      {
        // Rounding happens before the native call, so odd or too small sizes are never sent.
        var size = RoundRenderImageSize(value);
        UnsafeNativeMethods.CArView_SetResolution(this.NonConstPointer, size.Width, size.Height);
      }
    }

    public bool CacheDisplayBitmap { get; set; }

    public float Brightness
    {
      get { return UnsafeNativeMethods.CArView_Brightness(this.NonConstPointer); }
      set
      {
        float original = this.Brightness;
        // Clamped to [-1, 1]; metering is re-armed only if the stored value changes, so 1.5 is
        // stored as 1.
        UnsafeNativeMethods.CArView_SetBrightness(this.NonConstPointer, Math.Max(-1, Math.Min(1, value)));
        if (original != this.Brightness)
          DoMeter = true;
      }
    }

    public float Burn
    {
      get { return UnsafeNativeMethods.CArView_Burn(this.NonConstPointer); }
      set
      {
        float original = this.Burn;
        // Clamped to [-1, 1], with the same change check before re-arming metering.
        UnsafeNativeMethods.CArView_SetBurn(this.NonConstPointer, Math.Max(-1, Math.Min(1, value)));
        if (original != this.Burn)
          DoMeter = true;
      }
    }

    public float Saturation
    {
      get { return UnsafeNativeMethods.CArView_Saturation(this.NonConstPointer); }
      set
      {
        float original = this.Saturation;
        // Clamped to [0, 2]; re-metering is flagged only when the stored saturation changes.
        UnsafeNativeMethods.CArView_SetSaturation(this.NonConstPointer, Math.Max(0, Math.Min(2, value)));
        if (original != this.Saturation)
          DoMeter = true;
      }
    }

    public float DepthOfField
    {
      get { return UnsafeNativeMethods.CArView_DepthOfField(this.ConstPointer); }
      set
      {
        float original = this.FocalDistance;
        UnsafeNativeMethods.CArView_SetDepthOfField(this.NonConstPointer, value);
        if (original != this.FocalDistance)
          DoMeter = true;
      }
    }

    public float FocalDistance
    {
      get { return UnsafeNativeMethods.CArView_FocalDistance(this.ConstPointer); }
      set
      {
        // Re-metering is flagged only when the focal distance read back differs from before.
        float original = this.FocalDistance;
        UnsafeNativeMethods.CArView_SetFocalDistance(this.NonConstPointer, value);
        if (original != this.FocalDistance)
          DoMeter = true;
      }
    }

    public ViewportInfo ViewportInfo
    {
      get { return m_viewport_info; }
      // Disposes the previously held instance and stores a new ViewportInfo built from value, so
      // the view never owns the caller's object; null clears it.
      private set
      {
        if (null != m_viewport_info)
          m_viewport_info.Dispose();
        
        if (null == value)
          m_viewport_info = null;
        else
          m_viewport_info = new ViewportInfo(value);
      }
    }

    public float WorldAverageLuminance
    {
      get { return UnsafeNativeMethods.CArView_WorldAvgLum(this.ConstPointer); }
      set
      {
        // Re-metering is flagged only when the luminance read back differs after the native set.
        float original = this.WorldAverageLuminance;
        UnsafeNativeMethods.CArView_SetWorldAvgLum(this.ConstPointer, value);
        if (original != this.WorldAverageLuminance)
          DoMeter = true;
      }
    }

    public float MaximumLuminance
    {
      get { return UnsafeNativeMethods.CArView_MaxLum(this.ConstPointer); }
    }

    public bool LockToneOperator
    {
      get { return UnsafeNativeMethods.CArView_IsToneOpLocked(this.ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArView_LockToneOp(this.NonConstPointer, value ? 1 : 0); }
    }

    public void SetWorldAverageMaximumLuminance(float average, float max)
    {
      // Sets both values in one native call; unlike the WorldAverageLuminance setter, it does not
      // flag re-metering.
      UnsafeNativeMethods.CArView_SetWorldAvgMaxLum(this.NonConstPointer, average, max);
    }

    public bool AutoAdjust
    {
      get { return UnsafeNativeMethods.CArView_AutoAdjust(this.ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArView_SetAutoAdjust(this.NonConstPointer, value ? 1 : 0); }
    }

    public bool AutoDarken
    {
      get { return UnsafeNativeMethods.CArView_AutoDarken(this.ConstPointer) > 0; }
      set { UnsafeNativeMethods.CArView_SetAutoDarken(this.NonConstPointer, value ? 1 : 0); }
    }

    /// <summary>
    /// Keeps a copy of the viewport and sets the native camera and resolution from it, fitting the
    /// frustum to the output aspect ratio as MatchViewportInfoToOutputSize does.
    /// </summary>
    void Setup(FlamingoDoc doc, ViewportInfo viewportInfo, Drawing.Size outputImageSize)
    {
      this.ViewportInfo = viewportInfo;

      var camera_location = viewportInfo.CameraLocation;
      // The camera looks down its negative Z axis, so the view direction is -CameraZ.
      var view_direction = -viewportInfo.CameraZ;
      var up_vector = viewportInfo.CameraY;

      double near, far, left, right, bottom, top;
      viewportInfo.GetFrustum(out left, out right, out bottom, out top, out near, out far);

      if (viewportInfo.IsPerspectiveProjection)
      {
        // Dividing the frustum by the near distance gives screen extents at distance 1, matching
        // the 1.0 eye-to-screen distance passed below. Example: near 0.5 turns left -0.2 into
        // -0.4.
        double inv_near = viewportInfo.FrustumNear;
        if (inv_near > 0)
        {
          left /= inv_near;
          right /= inv_near;
          bottom /= inv_near;
          top /= inv_near;
        }
      }

      // Ensure RT Display aspect ratio matches viewport ratio - otherwise the visible
      // frame may get clipped or deformed.
      double viewportWidth = Math.Abs(right - left);
      double viewportHeight = Math.Abs(top - bottom);

      int imageWidth = outputImageSize.Width;
      int imageHeight = outputImageSize.Height;

      if (viewportWidth * imageHeight > viewportHeight * imageWidth)
      {
        if (imageHeight > 0)
        {
          var halfHeightDifference = 0.5 * (viewportWidth - (viewportHeight * imageWidth) / imageHeight);
          if (halfHeightDifference > 0)
          {
            if (right < left)
              halfHeightDifference = -halfHeightDifference;
            right -= halfHeightDifference;
            left += halfHeightDifference;
            // The fitted width is kept because the orthographic branch uses it for the camera
            // width.
            viewportWidth = Math.Abs(right - left);
          }
        }
      }
      else if (viewportWidth * imageHeight < viewportHeight * imageWidth)
      {
        if (imageWidth > 0)
        {
          var halfWidthDifference = 0.5 * (viewportHeight - (viewportWidth * imageHeight) / imageWidth);
          if (halfWidthDifference > 0)
          {
            if (top < bottom)
              halfWidthDifference = -halfWidthDifference;
            top -= halfWidthDifference;
            bottom += halfWidthDifference;
            // The fitted height is updated the same way after the vertical trim.
            viewportHeight = Math.Abs(bottom - top);
          }
        }
      }

      // Ensure viewport position is relative to the Rhino/Flamingo model origins.
      Transform xf;
      double xf_scale;
      // Only the camera location is moved into model space; xf_scale is used only by the
      // orthographic branch.
      if (doc.GetFlamingoModelTransform(out xf, out xf_scale))
      {
        camera_location.Transform(xf); // Keep as { Point3d camera_location }
      }

      // Resolution is set before the camera so the native view has the output size while the
      // camera is configured.
      this.Resolution = outputImageSize;
      if (viewportInfo.IsPerspectiveProjection)
        this.SetGeneralPurposePerspectiveCamera(Convert.ToPoint3F(camera_location), Convert.ToVector3F(view_direction), Convert.ToVector3F(up_vector),
          1.0f, (float)left, (float)right, (float)bottom, (float)top);
      else
      {
        // RH-31428 - Orthographic cameras were't quite right.
        var screen_x_axis = viewportInfo.CameraX;
        var screen_y_axis = viewportInfo.CameraY;
        // The orthographic eye moves to the frustum centre along the screen X and Y axes, scaled
        // by the model transform scale, because the native ortho camera takes only a width centred
        // on the eye.
        var half_screen_x = 0.5 * (left + right) * xf_scale;
        var half_screen_y = 0.5 * (bottom + top) * xf_scale;
        var new_camera_location = camera_location + screen_x_axis * half_screen_x + screen_y_axis * half_screen_y;
        this.SetOrthographicCamera(Convert.ToPoint3F(new_camera_location), Convert.ToVector3F(view_direction), Convert.ToVector3F(up_vector), (float)(viewportWidth * xf_scale));
      }
    }

    public void SetPerspectiveCamera(Point3f eyePoint, Vector3f viewDirection, Vector3f upVector, float horzFovInRadians)
    {
      UnsafeNativeMethods.CArView_Set2PointPerspectiveCamera(this.NonConstPointer, eyePoint, viewDirection, upVector, horzFovInRadians);
    }

    public void Set2PointPerspectiveCamera(Point3f eyePoint, Vector3f viewDirection, Vector3f upVector, float horzFovInRadians)
    {
      UnsafeNativeMethods.CArView_Set2PointPerspectiveCamera(this.NonConstPointer, eyePoint, viewDirection, upVector, horzFovInRadians);
    }

    /// <summary>
    /// The screen rectangle lies distanceToScreenFromEye in front of the eye; its
    /// left/right/bottom/top extents, measured at that distance, define an off-centre frustum.
    /// </summary>
    public void SetGeneralPurposePerspectiveCamera(Point3f eyePoint, Vector3f viewDirection, Vector3f upVector,
      float distanceToScreenFromEye, float screenLeft, float screenRight, float screenBottom, float screenTop)
    {
      UnsafeNativeMethods.CArView_SetGeneralPurposePerspectiveCamera(this.NonConstPointer, eyePoint, viewDirection, upVector,
        distanceToScreenFromEye, screenLeft, screenRight, screenBottom, screenTop);
    }

    public void SetOrthographicCamera(Point3f eyePoint, Vector3f viewDirection, Vector3f upVector, float width)
    {
      UnsafeNativeMethods.CArView_SetOrthographicCameraWidth(this.NonConstPointer, eyePoint, viewDirection, upVector, width);
    }

    /// <summary>
    /// Takes both extents instead of deriving the height from the width.
    /// </summary>
    public void SetOrthographicCameraWidthHeight(Point3f eyePoint, Vector3f viewDirection, Vector3f upVector, float width, float height)
    {
      UnsafeNativeMethods.CArView_SetOrthographicCameraWidthHeight(this.NonConstPointer, eyePoint, viewDirection, upVector, width, height);
    }
    public void SetEquirectangularCamera(Point3f eyePoint, Vector3f viewDirection)
    {
      UnsafeNativeMethods.CArView_SetEquirectangularCamera(this.NonConstPointer, eyePoint, viewDirection);
    }

    /// <summary>
    /// Folds an angle beyond ±π/2 by π. Example: 2.0 becomes 2.0 - π ≈ -1.14.
    /// </summary>
    internal static double ClampAltitudeAngle(double n)
    {
      if (n > (Math.PI / 2))
        n -= Math.PI;
      if (n < (-Math.PI / 2))
        n += Math.PI;
      return n;
    }

    /// <summary>
    /// Gets the document's render view and derives angles from it, disposing that view afterwards.
    /// Outputs are 0 when there is no doc or view.
    /// </summary>
    public static bool AltitudeAnglesFromView(FlamingoDoc doc, bool failQuietly, out float top, out float mid, out float bot)
    {
      bool bResult = false;
      if (doc != null)
      {
        var rhinoView = doc.GetViewToRender();
        if (null != rhinoView)
        {
          bResult = AltitudeAnglesFromView(rhinoView, failQuietly, out top, out mid, out bot);
          rhinoView.Dispose();
        }
        else
          top = mid = bot = 0.0f;
      }
      else
        top = mid = bot = 0.0f;
      // The message appears only when no document was given and failQuietly is false.
      if (!bResult && !failQuietly && doc == null)
        Flamingo.UI.MessageBox.Show(Localization.LocalizeString("No default Flamingo nXt document found", 10), Localization.LocalizeString("Calculate Altitude Angles Error", 11));
      return bResult;
    }

    /// <summary>
    /// Gives the altitude of the view centre and of its top and bottom edges, each folded into
    /// ±π/2. On failure it returns false with top π/2, mid 0 and bottom -π/2.
    /// </summary>
    public static bool AltitudeAnglesFromView(ViewportInfo rhinoView, bool failQuietly, out float top, out float mid, out float bot)
    {
      double azimuth, altitude, halfwidthangle, halfheightangle;
      if (CalculateViewAngles(failQuietly, rhinoView, out azimuth, out altitude, out halfwidthangle, out halfheightangle))
      {
        mid = (float)altitude;
        top = (float)ClampAltitudeAngle(altitude + halfheightangle);
        bot = (float)ClampAltitudeAngle(altitude - halfheightangle);
        return true;
      }
      top = (float)(Math.PI / 2);
      mid = (float)0.0;
      bot = (float)(-Math.PI / 2);
      return false;
    }

    /// <summary>
    /// Always quiet; gives azimuth and half the horizontal view angle, or zeros and false.
    /// </summary>
    internal static bool WidthAnglesFromView(ViewportInfo rhinoView, out float rotationOut, out float widthOut)
    {
      rotationOut = widthOut = 0.0f;
      double azimuth, altitude, halfwidthangle, halfheightangle;
      if (false == CalculateViewAngles(true, rhinoView, out azimuth, out altitude, out halfwidthangle, out halfheightangle))
        return false;
      rotationOut = (float)azimuth;
      widthOut = (float)halfwidthangle;
      return true;
    }

    /// <summary>
    /// Looks up the document's render view and passes it on; a null doc returns false with all
    /// outputs zero.
    /// </summary>
    public static bool CalculateViewAngles(FlamingoDoc doc, bool failQuietly,
      out double azimuthOut, out double alititudeOut, out double halfWidthAngleOut, out double halfHeightAngleOut)
    {
      azimuthOut = alititudeOut = halfWidthAngleOut = halfHeightAngleOut = 0;

      if (null != doc)
        return CalculateViewAngles(failQuietly, doc.GetViewToRender(), out azimuthOut, out alititudeOut, out halfWidthAngleOut, out halfHeightAngleOut);

      if (!failQuietly)
        Flamingo.UI.MessageBox.Show(Localization.LocalizeString("No default Flamingo nXt document found", 12), Localization.LocalizeString("Calculate View Angles Error", 13));
      return false;
    }

    /// <summary>
    /// Computes altitude from the camera position relative to the world origin and azimuth from the
    /// camera direction projected onto world XY. Null or parallel-projection views return false,
    /// with a message unless failQuietly is set.
    /// </summary>
    public static bool CalculateViewAngles(bool failQuietly, ViewportInfo rhinoView, out double azimuthOut, out double alititudeOut, out double halfWidthAngleOut, out double halfHeightAngleOut)
    {
      azimuthOut = alititudeOut = halfWidthAngleOut = halfHeightAngleOut = 0;

      string caption = Localization.LocalizeString("Calculate View Angles Error", 14);

      if (null == rhinoView)
      {
        if (!failQuietly)
          Flamingo.UI.MessageBox.Show(Localization.LocalizeString("Unable to determine view to render", 15), caption);
        return false;
      }

      if (rhinoView.IsParallelProjection)
      {
        if (!failQuietly)
          Flamingo.UI.MessageBox.Show(Localization.LocalizeString("Viewport is not a perspective projection", 16), caption);
        return false;
      }
      double lensLength;
      // GetCameraAngles supplies the half-angles directly; the lens length is not used.
      rhinoView.GetCameraAngles(out lensLength, out halfHeightAngleOut, out halfWidthAngleOut);

      // The unit vector from the camera location toward the world origin; its Z component gives
      // the altitude. Example: a camera at (0,-10,10) gives (0,0.707,-0.707) and an altitude of
      // -π/4.
      Vector3d PNormalFromView = new Vector3d(rhinoView.CameraLocation);
      PNormalFromView = -PNormalFromView;
      PNormalFromView.Unitize();

      Vector3d ZVec = Vector3d.ZAxis;

      // The dot product of two unit vectors lies in [-1,1], so Asin gives at most ±π/2 and the
      // fold steps below never fire.
      alititudeOut = Math.Asin(ZVec * PNormalFromView);
      if (alititudeOut > (float)(Math.PI / 2))
      {
        alititudeOut = alititudeOut - Math.PI;
      }

      if (alititudeOut < (float)(-Math.PI / 2))
      {
        alititudeOut = alititudeOut + Math.PI;
      }

      // Calculate Azimuth

      Vector3d CamDirection = rhinoView.CameraDirection;
      CamDirection.Unitize();

      Plane WorldXY = new Plane(Plane.WorldXY);
      // The point opposite the camera direction is projected onto world XY to get the horizontal
      // direction the azimuth is measured from.
      Point3d camerapoint = Point3d.Origin + -CamDirection * 10; // 10 used as nice number w/in expected range of Camera coords
      Point3d pInIntersect = WorldXY.ClosestPoint(camerapoint);  // finds ground intersect from camera location to point
      Vector3d dA = pInIntersect - new Point3d(0, 0, 0);             // Vector from origin to intersect point
      Vector3d yVec = Vector3d.YAxis;
      dA.Unitize();
      // Acos gives only 0 to π. Example: direction (0,1,0) gives dA (0,-1,0), so -dA·Y = 1 and
      // theta = 0.
      var theta = Math.Acos(-dA * yVec);
      azimuthOut = theta;

      // The angle is negated when the projected point has X > 0 and Y is nonzero. A point on the
      // positive X axis with Y exactly 0 keeps the positive angle: direction (-1,0,0) yields +π/2.
      if (pInIntersect.Y < 0 && pInIntersect.X > 0 || pInIntersect.X > 0 && pInIntersect.Y > 0)
      {
        azimuthOut = -azimuthOut;
      }

      return true;
    }

  }
}
