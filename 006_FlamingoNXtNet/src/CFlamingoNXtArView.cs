/*
 * Wraps a raytraced render view and adds constraint settings, logging, bitmap export, watermarking
 * and clipping-plane setup on top of the base view. Static constraint settings (time and pass
 * limits) are kept separately for the main renderer and for a render window, and every setter
 * raises a static event only when the value actually changes. An optional notify log is opened in
 * the constructor and closed in Dispose, and all write methods silently do nothing while it is not
 * open. After a render, pixel data read back from the base view is converted into a Rhino DIB, a
 * grayscale depth image or an alpha image. Clipping planes from the document are pushed to the
 * renderer for the viewport they clip.
 */
using System;
using TallaVel;
using MIROZO.OpenNURBS;
using MIROZO.UI;
using MIROZO.Rhino;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace FlamingoNXtNet
{
  public class CFlamingoNXtArView : MArView
  {
    public delegate void RenderContraintModeEvent(int old_value, int new_value);
    public delegate int RatraceNotifyEvent(MArRaytraceNotify pNotify);
    public delegate void RenderContraintChangedEvent(uint old_value, uint new_value);

    /// <summary>
    /// The values are bit flags tested with a bitwise AND by the Valid*Constraint properties, so a
    /// mode of 6 selects both the time and the pass limits.
    /// </summary>
    public enum kRenderCostraint
    {
      kNone = 0,
      kTime = 2,
      kPasses = 4,
    }
    
    private IOn3dmView            m_OnViewUsedByArViewSetup;
    private FlamingoNXtRenderDisplay m_Display;
    /// <summary>
    /// The ValidWindow*Constraint properties report true only while this is set.
    /// </summary>
    private bool                  m_bRenderWindow;
    
    protected bool                m_bConstraintReached = false;
    protected int                 m_nCurrentPass = -1;
    protected int                 m_nCurrentPassWhenStoped;
    /// <summary>
    /// A value of -1 means no stop is requested; otherwise it holds the pass number recorded when
    /// the stop was requested.
    /// </summary>
    protected int                 m_nStopWhenPassIsDone = -1;
    /// <summary>
    /// Start and stop are given the same initial value, so StartStopRaytracingTimeSpan reports zero
    /// until a later stop time is stored.
    /// </summary>
    protected DateTime m_StartRaytracingTime = DateTime.Today;
    protected DateTime m_StopRaytracingTime  = DateTime.Today;
    protected CFlamingoNXtArDoc   m_pFlnXtArDoc;
    /// <summary>
    /// These constraint settings are static, so every view shares them and every listener on the
    /// static change events sees them.
    /// </summary>
    protected static int          m_RenderConstraint = (int)kRenderCostraint.kNone;
    protected static uint         m_RenderConstraintTime = 0;
    protected static uint         m_RenderConstraintPasses = 0;
    protected static int          m_RenderWindowConstraint = (int)kRenderCostraint.kNone;
    protected static uint         m_RenderWindowConstraintTime = 0;
    protected static uint         m_RenderWindowConstraintPasses = 0;
    protected static bool         m_bIsInteractive = false;
    protected int                 m_UpdateCount = 0;
    private StreamWriter m_LogFileStream;

    public CFlamingoNXtArView(CFlamingoNXtArDoc pDoc)
      : base(pDoc)
    {
      this.CreateLogFile();
      m_pFlnXtArDoc = pDoc;
      m_StopRaytracingTime = m_StartRaytracingTime;
    }


    public IOn3dmView OnViewUsedByArViewSetup
    {
      get { return m_OnViewUsedByArViewSetup; }
      set { m_OnViewUsedByArViewSetup = value; }
    }
    public bool RenderConstraintReached { get { return m_bConstraintReached; } }
    /// <summary>
    /// Clamped so callers never see a negative pass number.
    /// </summary>
    public int CurrentPassWhenStoped { get { return Math.Max(0, m_nCurrentPassWhenStoped); } }
    public DateTime StartRaytracingTime { get { return m_StartRaytracingTime; } }
    public DateTime StopRaytracingTime { get { return m_StopRaytracingTime; } }

    /// <summary>
    /// The setter copies the current pass, which starts at -1, and the getter reports true only
    /// when that recorded pass is greater than zero.
    /// </summary>
    public bool StopWhenPassIsDone
    {
      get { return m_nStopWhenPassIsDone > 0; }
      set 
      {
        if( value)
          m_nStopWhenPassIsDone = m_nCurrentPass;
        else
          m_nStopWhenPassIsDone = -1;
      }
    }

    public override int StartRaytracing(bool inScriptMode)
    {
      return 0;
    }

    /// <summary>
    /// Logs the window constraints when no display object is attached, and the main render
    /// constraints otherwise.
    /// </summary>
    private void LogConstraints()
    {
      if (m_Display == null)
        WriteLogFile("\tRenderWindowConstraint" + RenderWindowConstraint + " Passes: " + RenderWindowConstraintPasses + " Time: " + RenderWindowConstraintTime, false);
      else
        WriteLogFile("\tRenderConstraint: " + RenderConstraint + " Passes: " + RenderConstraintPasses + " Time: " + RenderConstraintTime, false);
    }
		/// <summary>
		/// Returns a zero span whenever the stop time is not later than the start time, for example
		/// before any render has stopped.
		/// </summary>
		public System.TimeSpan StartStopRaytracingTimeSpan
    {
      get
      {
        if (m_StopRaytracingTime > m_StartRaytracingTime)
          return m_StopRaytracingTime - m_StartRaytracingTime;
        return new System.TimeSpan(0, 0, 0);
      }
    }
    /// <summary>
    /// Measured against the current wall clock rather than against the stored stop time.
    /// </summary>
    private System.TimeSpan StartRaytracingToNowTimeSpan { get { return DateTime.Now - m_StartRaytracingTime; } }
		/// <summary>
		/// The log is closed before base disposal so buffered lines are flushed first.
		/// </summary>
		protected override void Dispose(bool value)
		{
      CloseLogFile();
      base.Dispose(value);
    }

    /// <summary>
    /// Errors are swallowed so that disposal can go on, and the field is nulled so later writes
    /// become no-ops.
    /// </summary>
    private void CloseLogFile()
    {
      try
      {
        if (m_LogFileStream != null)
        {
          m_LogFileStream.Flush();
          m_LogFileStream.Close();
          m_LogFileStream.Dispose();
          m_LogFileStream = null;
        }
      }
      catch{}
    }

    private void FlushLogFile()
    {
      if (m_LogFileStream == null)
        return;
      m_LogFileStream.Flush();
    }
    /// <summary>
    /// The log folder sits directly under the current user's desktop.
    /// </summary>
    public static string LogFileFolder { get { return Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + Path.DirectorySeparatorChar + @"Flamingo nXt Render Logs"; } }

    /// <summary>
    /// Runs only when the log setting is enabled. The file name uses the local time with
    /// zero-padded fields, so hour 9, minute 5, second 3 and millisecond 7 end in
    /// _09_05_03_007.txt. On failure the exception is printed and the stream stays null, so every
    /// later write is skipped.
    /// </summary>
    private void CreateLogFile()
    {
      try
      {
        if (!Util.AppSettings.WriteViewNotifyLogFile)
        {
          return;
        }
        if (this.m_LogFileStream == null)
        {
          if (!Directory.Exists(LogFileFolder))
          {
            Directory.CreateDirectory(LogFileFolder);
          }
          DateTime now = DateTime.Now;
          string path = string.Format(@"{0}{1}ViewNotifyLogFile_{2:d4}_{3:d2}_{4:d2}_{5:d2}_{6:d2}_{7:d2}_{8:d3}.txt", new object[] { 
                    LogFileFolder, Path.DirectorySeparatorChar, now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond
                 });
          this.m_LogFileStream = File.CreateText(path);
        }
      }
      catch (Exception exception)
      {
        Util.PrintExceptionMessage(exception);
      }
    }

    /// <summary>
    /// Produces a prefix such as "14:03:07:045 " (hour, minute, second, millisecond) for each log
    /// line.
    /// </summary>
    private string LogFileTimeString
    {
      get
      {
        System.DateTime time = DateTime.Now;
        return string.Format(@"{0:d2}:{1:d2}:{2:d2}:{3:d3} ", time.Hour, time.Minute, time.Second, time.Millisecond);
      }
    }
    /// <summary>
    /// Records a toolkit notification together with the value that was returned for it.
    /// </summary>
    public override void WriteLogFile(MArRaytraceNotify notify, int result)
    {
      if (m_LogFileStream == null)
        return;
      m_LogFileStream.WriteLine(string.Format("{0}Toolkit  RaytraceNotify:  Action: {1}  Elapsed: {2}  Pass: {3}  Scan line: {4} Retuning: {5}",  LogFileTimeString, NotifyActionToString(notify.Action), notify.Elapsed, notify.Pass, notify.Scanline, result));
    }
    public void WriteLogFile(string message)
    {
      WriteLogFile(message, true);
    }
    public override void WriteLogFile(string message, bool prependTab)
    {
      if (m_LogFileStream == null)
        return;
      this.m_LogFileStream.WriteLine(LogFileTimeString + message);
    }
    public override void WriteLogFile(string message, int result)
    {
      WriteLogFile(message + " Returning: " + result, false);
    }


    /// <summary>
    /// Codes not listed here come back as "Unknown code(n)" so the log still shows the raw number.
    /// </summary>
    private string NotifyActionToString(int notificationCode)
    {
      switch (notificationCode)
      {
        case 1: return "kStart";
        case 2: return "kDone";
        case 4: return "kAbnormalTerm";
        case 5: return "kUpdate";
        case 6: return "kPassComplete"; 
      }
      return "Unknown code("+notificationCode+")";
    }
    private void NotifyLogFile(MArRaytraceNotify pNotify)
    {
      if (m_LogFileStream == null)
        return;
      m_LogFileStream.WriteLine(string.Format("{0}Flamingo RaytraceNotify:  Action: {1}  Elapsed: {2}  Pass: {3}  Scan line: {4}",  LogFileTimeString, NotifyActionToString( (int)pNotify.Action), pNotify.Elapsed, pNotify.Pass, pNotify.Scanline));
    }

    public static event RenderContraintModeEvent RenderConstraintModeChanged;
    /// <summary>
    /// The previous value is captured first so the event fires only on a real change and receives
    /// both the old and the new value.
    /// </summary>
    public static int RenderConstraint
    {
      set
      {
        int temp = CFlamingoNXtArView.m_RenderConstraint;
        m_RenderConstraint = value;
        if (temp != CFlamingoNXtArView.m_RenderConstraint)
        {
          if (RenderConstraintModeChanged != null)
            RenderConstraintModeChanged(temp, CFlamingoNXtArView.m_RenderConstraint);
        }
      }
      get { return CFlamingoNXtArView.m_RenderConstraint; }
    }
    /// <summary>
    /// True only when the passes bit is set and the pass count is nonzero; a mode of 6 with a count
    /// of 0 gives false.
    /// </summary>
    public static bool ValidPassConstraint
    {
      get { return ((int)kRenderCostraint.kPasses & RenderConstraint) != 0 && RenderConstraintPasses != 0; }
    }
    /// <summary>
    /// Same rule as the pass check, but for the time bit and the time limit.
    /// </summary>
    public static bool ValidTimeConstraint
    {
      get { return ((int)kRenderCostraint.kTime & RenderConstraint) != 0 && RenderConstraintTime != 0; }
    }


    public static event RenderContraintChangedEvent RenderConstraintTimeChanged;
    public static uint RenderConstraintTime 
    { 
      set 
      {
        uint temp = m_RenderConstraintTime;
        m_RenderConstraintTime = value;
        if (temp != value)
        {
          if (RenderConstraintTimeChanged != null)
            RenderConstraintTimeChanged(temp, m_RenderConstraintTime);
        }
      } 
      get { return CFlamingoNXtArView.m_RenderConstraintTime; } }

    public static event RenderContraintChangedEvent RenderConstraintPassesChanged;
    public static uint RenderConstraintPasses 
    { 
      set 
      {  
        uint temp = m_RenderConstraintPasses;
        m_RenderConstraintPasses = value;
        if (temp != value)
        {
          if (RenderConstraintPassesChanged != null)
            RenderConstraintPassesChanged(temp, m_RenderConstraintPasses);
        }
      } 
      get { return CFlamingoNXtArView.m_RenderConstraintPasses; } 
    }

    public static event RenderContraintModeEvent         RenderWindowConstraintModeChanged;
    public static int RenderWindowConstraint 
    { 
      set 
      {
        int temp = CFlamingoNXtArView.m_RenderWindowConstraint;
        CFlamingoNXtArView.m_RenderWindowConstraint = value;
        if (temp != CFlamingoNXtArView.m_RenderWindowConstraint)
        {
          if (RenderWindowConstraintModeChanged != null)
            RenderWindowConstraintModeChanged(temp, CFlamingoNXtArView.m_RenderWindowConstraint);
        }
      } 
      get { return CFlamingoNXtArView.m_RenderWindowConstraint; } 
    }
    /// <summary>
    /// Unlike the static checks for the main renderer, these are instance properties because they
    /// also depend on this view's render-window flag.
    /// </summary>
    public bool ValidWindowPassConstraint
    {
      get { return m_bRenderWindow && ((int)kRenderCostraint.kPasses & RenderWindowConstraint) != 0 && RenderWindowConstraintPasses != 0; }
    }
    public bool ValidWindowTimeConstraint
    {
      get { return m_bRenderWindow && ((int)kRenderCostraint.kTime & RenderWindowConstraint) != 0 && RenderWindowConstraintTime != 0; }
    }

    public static event RenderContraintChangedEvent      RenderWindowConstraintTimeChanged;
    public static uint RenderWindowConstraintTime 
    { 
      set 
      { 
        uint temp = m_RenderWindowConstraintTime;
        m_RenderWindowConstraintTime = value; 
        if (temp != value)
        {
          if (RenderWindowConstraintTimeChanged != null)
            RenderWindowConstraintTimeChanged(temp, m_RenderWindowConstraintTime);
        }
      } 
      get { return CFlamingoNXtArView.m_RenderWindowConstraintTime; } 
    }
    public static event RenderContraintChangedEvent      RenderWindowConstraintPassesChanged;
    public static uint RenderWindowConstraintPasses 
    { 
      set 
      { 
        uint temp = m_RenderWindowConstraintPasses;
        m_RenderWindowConstraintPasses = value; 
        if (temp != value)
        {
          if (RenderWindowConstraintPassesChanged != null)
            RenderWindowConstraintPassesChanged(temp, m_RenderWindowConstraintPasses);
        }
      } 
      get { return CFlamingoNXtArView.m_RenderWindowConstraintPasses; } 
    }
    public static bool IsInteractive { set { m_bIsInteractive = value; }  get { return m_bIsInteractive; } }


    /// <summary>
    /// Fills a Rhino DIB by asking the view for the colour of each pixel as the base iterator
    /// visits it.
    /// </summary>
    internal class CMakeRhinoDibIt:  MRhinoUiDibTrueColorIterator
    {
      protected CFlamingoNXtArView    m_view; 
      protected bool                  m_bHasAlpha;
      protected ArNxtColor            m_color = new ArNxtColor();

      public CMakeRhinoDibIt(CFlamingoNXtArView view, ref MRhinoDib dib)
        :base((MRhinoUiDib)dib)
      {
        // Alpha is requested only when the DIB has more than 24 bits per pixel.
        m_bHasAlpha = dib != null && dib.ColorDepth() > 24;
        m_view = view;
        // Meter is called once at construction, before any pixel is processed.
        view.Meter();
      }

      protected override void ProcessPixel(int x, int y, ref byte r, ref byte g, ref byte b, ref byte a)
      {
        // When the colour lookup fails, the pixel keeps the bytes the iterator passed in.
        if( m_view.GetPixelColor(x, y, ref m_color, m_bHasAlpha))
        {
            // Each floating-point channel is scaled by 255, rounded and clamped to 0..255, so 0.2
            // becomes 51 and 1.3 is clamped to 255.
            r = (byte) Math.Max( 0, Math.Min(255, (OnUtil.ON_Round(m_color.m_r * 255f))));
            g = (byte) Math.Max( 0, Math.Min(255, (OnUtil.ON_Round(m_color.m_g * 255f))));
            b = (byte) Math.Max( 0, Math.Min(255, (OnUtil.ON_Round(m_color.m_b * 255f))));
            // Alpha is inverted, so m_a 0 gives 255 (opaque) and m_a 1 gives 0.
            a = (byte) Math.Max( 0, Math.Min(255, (OnUtil.ON_Round((1.0- m_color.m_a) * 255f))));
        }
      }
    }
    /// <summary>
    /// Defaults to a 32-bit DIB, which gives the iterator an alpha channel.
    /// </summary>
    public bool MakeRhinoDib(ref MRhinoDib dib)
    {
      return MakeRhinoDib(ref dib, true);
    }

    /// <summary>
    /// Returns false for a null DIB. Otherwise an existing DIB wider than one pixel is destroyed
    /// and recreated at the view's resolution, but it is only recreated when both dimensions are
    /// positive.
    /// </summary>
    public bool MakeRhinoDib(ref MRhinoDib dib, bool b32Bit)
    {
      WriteLogFile("MakeRhinoDib::Updating frame buffer");
      if (dib == null)
        return false;
      if (dib.Width() > 1)
        dib.DestroyDib();
      int w = 0, h = 0; 
      base.Resolution( ref w, ref h);
      if( w > 0 && h > 0)
      {
        dib.CreateDib(w, h, b32Bit ? 32 : 24, false);
      }
      CMakeRhinoDibIt it = new CMakeRhinoDibIt(this, ref dib);
      // The iterator's result is both logged and returned to the caller.
      bool ret = it.Iterate();
      WriteLogFile( "MakeRhinoDib returning: " + ret );
      return ret;
    }

    /// <summary>
    /// Renders pixel distances as a grayscale image, with nearer surfaces brighter.
    /// </summary>
    private class MakeDepthBitmapBitmapRawBitsIterator : BitmapRawBitsIterator
    {
      private CFlamingoNXtArView m_View;
      private int m_mat;
      private float m_Dist, m_Range = -1, m_MinDist = -1, m_MaxDist = -1;

      public MakeDepthBitmapBitmapRawBitsIterator(CFlamingoNXtArView view, Bitmap bitmap): base(bitmap)
      {
        m_View = view;
        // m_Range stays -1 (invalid) unless valid distances exist and the maximum is strictly
        // greater than the minimum. With a minimum of 10 and a maximum of 60, the range becomes
        // 255/50 = 5.1.
        if( view.ComputeMinAndMaxPixelDistance(out m_MinDist, out m_MaxDist))
        {
          if (m_MinDist >= 0 && m_MaxDist > m_MinDist)
          {
            m_Range = 255 / (m_MaxDist - m_MinDist);
          }
        }
      }
      public bool IsValid() 
      {
        return m_Range >= 0;
      }

      private bool MyIterator(int _x, int _y, int height, bool top_down, bool has_alpha, out byte _r, out byte _g, out byte _b, out byte alpha, object data) 
      {
        int v = 0; 
        // Rows are flipped when the bitmap is stored top-down, so row 0 of the view lands at the
        // top of the image.
        int y = TopDown ? Bitmap.Height - _y - 1 : _y;
        if( m_View.PixelDistanceAndMaterial(_x, y, ref m_Dist, ref m_mat) > 0)
        {
          if (m_Dist >= 0)
            v = 255 - OnUtil.ON_Round(Math.Min(255, Math.Max(0, (m_Dist - m_MinDist) * m_Range)));
        }
        _r = _g = _b = (byte)v;
        // Every output pixel is fully opaque; only the grey level carries information.
        alpha = 255;
        return true;
      }
      public void DrawBitmap()
      {
          Iterate( new BitmapRawBitsIterator.BitIterator(MyIterator), null);
      }
    };

    /// <summary>
    /// Visualises the render's alpha as grey, with pixels whose lookup fails shown white.
    /// </summary>
    private class MakeShowAlphaBitmapRawBitsIterator : BitmapRawBitsIterator
    {
      private CFlamingoNXtArView m_View;
      private ArNxtColor m_Color = new ArNxtColor();

      public MakeShowAlphaBitmapRawBitsIterator(CFlamingoNXtArView view, Bitmap bitmap): base(bitmap)
      {
        m_View = view;
      }
      public bool IsValid() 
      {
        return m_View != null;
      }

      private bool MyIterator(int _x, int _y, int height, bool top_down, bool has_alpha, out byte _r, out byte _g, out byte _b, out byte alpha, object data) 
      {
        int y = TopDown ? Bitmap.Height - _y - 1 : _y;
        int v = 255; 
        if( m_View.GetPixelColor(_x, y, ref m_Color))
        {
          // Computed as (1 - m_a) * 255 after clamping, so m_a 0 gives white and m_a 1 gives
          // black.
          v = OnUtil.ON_Round(Math.Min(1.0, Math.Max(0.0, 1.0 - m_Color.m_a)) * 255);
        }
        _r = _g = _b = (byte)v;
        alpha = 255;
        return true;
      }
      public void DrawBitmap()
      {
          Iterate( new BitmapRawBitsIterator.BitIterator(MyIterator), null);
      }
    };

    /// <summary>
    /// Returns null when no usable depth range exists or when any step throws, for example creating
    /// a bitmap from a zero resolution.
    /// </summary>
    public Bitmap MakeDepthBitmap()
    {
      try
      {
        int w = 0, h = 0;
        Resolution(ref w, ref h);
        Bitmap retBitmap = new Bitmap(w, h, PixelFormat.Format24bppRgb);
        using (MakeDepthBitmapBitmapRawBitsIterator bitIter = new MakeDepthBitmapBitmapRawBitsIterator(this, retBitmap))
        {
          if (bitIter.IsValid())
          {
            bitIter.DrawBitmap();
            return retBitmap;
          }
        }
      }
      catch (Exception e)
      {
        Util.PrintExceptionMessage(e);
      }
      return null;
    }
    /// <summary>
    /// Follows the same pattern as MakeDepthBitmap, but is valid whenever a view is attached.
    /// </summary>
    public Bitmap MakeShowAlphaBitmap()
    {
      try
      {
        int w = 0, h = 0;
        Resolution(ref w, ref h);
        Bitmap retBitmap = new Bitmap(w, h, PixelFormat.Format24bppRgb);
        using (MakeShowAlphaBitmapRawBitsIterator bitIter = new MakeShowAlphaBitmapRawBitsIterator(this, retBitmap))
        {
          if (bitIter.IsValid())
          {
            bitIter.DrawBitmap();
            return retBitmap;
          }
        }
      }
      catch (Exception e)
      {
        Util.PrintExceptionMessage(e);
      }
      return null;
    }

    /// <summary>
    /// Scans every pixel and counts only hits with a non-negative distance; the first such hit
    /// seeds both bounds. Returns false while raytracing, before StartRaytracing was called, for an
    /// empty resolution, or when no pixel qualifies.
    /// </summary>
    public bool ComputeMinAndMaxPixelDistance(out float minDist, out float maxDist)
    {
      minDist = maxDist = -1;
      if (IsRaytracing || !StartRaytracingCalled)
        return false;

      int w = 0, h = 0;
      Resolution(ref w, ref h);
      if (w < 1 || h < 1)
        return false;
      float dist = 0;
      int mat = -1;
      for (int y = 0; y < h; y++)
      {
        for (int x = 0; x < w; x++)
        {
          if( 0 < this.PixelDistanceAndMaterial( x, y, ref dist, ref mat))
          {
            if( dist < 0)
              continue;
            if( minDist < 0)
              minDist = maxDist = dist;
            else
            {
              minDist = Math.Min(minDist, dist);
              maxDist = Math.Max(maxDist, dist);
            }
          }
        }
      }
      return minDist >= 0 && maxDist >= 0;
    }
    /// <summary>
    /// Averages three consecutive bytes using integer division, so 10, 20 and 31 give 61/3 = 20;
    /// the pointer must have three readable bytes.
    /// </summary>
    private unsafe long ComputeHistogramValue(byte* pixel)
    {
      return ((*pixel) + (*(pixel + 1)) + (*(pixel + 2))) / 3;
    }
    public void DrawFooter(Graphics g, Rectangle r)
    {
    }

    /// <summary>
    /// Insets by 4 on every side and keeps a 14-pixel strip along the inner bottom. For a 200x100
    /// bitmap this gives (4,4,192,92), a bottom of 96, and then Y 82 with a height of 14.
    /// </summary>
    public Rectangle DrawFooterRectangle(Rectangle r) 
    { 
      r.Inflate(-4, -4);
      r.Y = r.Bottom - 14;
      r.Height = 14;
      return r;
     }

    /// <summary>
    /// The Graphics object is disposed after drawing so the bitmap is released for further use.
    /// </summary>
    public void DrawFooter(Bitmap bitmap)
    {
      Graphics g = Graphics.FromImage(bitmap);
      DrawFooter(g, DrawFooterRectangle(new Rectangle(0, 0, bitmap.Width, bitmap.Height)));
      g.Dispose();
    }

    /// <summary>
    /// These two fields cache the last computed font size and the area it was computed for.
    /// </summary>
    private int m_WaterMarkTextHeight = 0;
    private Size m_WaterMarkTextSize = Size.Empty;
    /// <summary>
    /// The text is drawn twice at alpha 75: first in black, offset one pixel as a shadow, then in
    /// white on top, anchored bottom-left. Any exception is swallowed, so a drawing failure leaves
    /// the image unmarked.
    /// </summary>
    public void WatermarkDraw(Graphics g, Rectangle r)
    {
      try
      {
        using (Font f = new Font(WatermarkFontFamilyName, WartermarkTextSize(g, r.Width, r.Height)))
        {
          using (StringFormat format = new StringFormat())
          {
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Far;
            {
              Rectangle sr = r;
              sr.Offset(1, 1);
              using (Brush b = new SolidBrush(Color.FromArgb(75, 0, 0, 0)))
              {
                g.DrawString(WatermarkString, f, b, sr, format);
              } 
            }
            using (Brush b = new SolidBrush(Color.FromArgb(75, 255, 255, 255)))
            {
              g.DrawString(WatermarkString, f, b, r, format);
            }
          }
        }
      }
      catch{}
    }

    /// <summary>
    /// The bitmap is inset by 4 pixels so the text keeps off the edges.
    /// </summary>
    public void WatermarkBitmap(System.Drawing.Bitmap bitmap)
    {
      Graphics g = Graphics.FromImage(bitmap);
      Rectangle r = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
      r.Inflate(-4, -4);
      WatermarkDraw(g, r);
      g.Dispose();
    }

    private string WatermarkString 
    { 
      get
      {
        return "Flamingo nXt Evaluation";
      } 
    }

    private string WatermarkFontFamilyName
    { 
      get 
      {
        return "Arial";
      } 
    }

    /// <summary>
    /// Results are cached per width and height. Bold sizes 10, 12 and so on up to 98 are measured,
    /// and the last size whose text fits strictly inside the area is kept. If sizes 10 and 12 fit
    /// but 14 does not, the result is 12; size 10 is returned even when nothing fits.
    /// </summary>
    private int WartermarkTextSize(Graphics g, int width, int height)
    {
      if (m_WaterMarkTextHeight > 0 && m_WaterMarkTextSize.Width == width && m_WaterMarkTextSize.Height == height)
        return m_WaterMarkTextHeight;
      int sz = 10;
      float  fw = width, 
             fh = height;
      for( int i = sz; i < 100; i += 2)
      {
        SizeF measurement = SizeF.Empty;
        using (Font f = new Font(WatermarkFontFamilyName, i, System.Drawing.FontStyle.Bold))
        {
          measurement = g.MeasureString(WatermarkString, f);
        }
        if (measurement.Width >= fw || measurement.Height >= fh)
          break;
        sz = i;
      }
      m_WaterMarkTextHeight = sz;
      m_WaterMarkTextSize.Width  = width;
      m_WaterMarkTextSize.Height = height;
      return m_WaterMarkTextHeight;
    }



		/// <summary>
		/// Returns the number of planes passed to the renderer, or 0 when the document, view,
		/// viewport or Rhino document is missing. Only the plane origin goes through the model
		/// transform; the normal is unitized and used as stored.
		/// </summary>
		public int AddRhinoClippingPlanes(IRhinoView view)
		{
			int plane_count = 0;
			if (this.m_pFlnXtArDoc != null && view != null && view.MainViewport() != null && m_pFlnXtArDoc.RhinoDoc != null)
			{
        double scale = 1;
        OnXform xform = new OnXform();
        bool do_xform = m_pFlnXtArDoc.GetFlamingoModelTransform(ref xform, ref scale);
				Guid vp_id = view.MainViewport().ViewportId();
				MRhinoDoc doc = m_pFlnXtArDoc.RhinoDoc;
				// Objects that fail the cast, and planes that do not clip this view's main
				// viewport, are skipped and not counted.
				foreach (Guid plane_id in m_pFlnXtArDoc.ClippingPlanes)
				{
					MRhinoClippingPlaneObject plane = MRhinoClippingPlaneObject.Cast(doc.LookupObject(plane_id));
					if (plane != null && plane.ClipsViewport(vp_id))
					{
						On3dVector o3_dir = new On3dVector(plane.ClippingPlane().m_plane.Normal());
            o3_dir.Unitize();
            On3dPoint    o3_pt = new On3dPoint(plane.ClippingPlane().m_plane.origin);
            if( do_xform)
              o3_pt.Transform(xform);
            ArNxt3fVector ar_dir = Util.ArNxt3fVectorFromOn3dVector(o3_dir);
						ArNxt3fPoint  ar_pt      = Util.ArNxt3fPointFromOn3dPoint(o3_pt);
						this.SetClippingPlane(ar_dir, ar_pt);
						++plane_count;
					}
				}
			}
			return plane_count;
		}
	};


}
