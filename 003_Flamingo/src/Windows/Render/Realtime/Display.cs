using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Flamingo.Render;
using Flamingo.Render.Realtime;
using Rhino;

namespace Flamingo.Windows.Render.Realtime
{
  /// <summary>
  /// A control that shows the live preview: the image of the previewer's render model, scaled to
  /// the control. The preview renders at the size of the smallest visible display, and restarts
  /// when that size changes.
  /// </summary>
  public class Display : Control
  {
    static readonly List<Display> g_displays = new List<Display>();
    static RenderModel g_model;
    static bool g_no_paint = true;
    Bitmap m_image;

    public Display()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
      lock (g_displays)
        g_displays.Add(this);
    }

    protected override void Dispose(bool disposing)
    {
      lock (g_displays)
        g_displays.Remove(this);
      if (null != m_image)
        m_image.Dispose();
      m_image = null;
      base.Dispose(disposing);
    }

    static Display[] VisibleDisplays
    {
      get
      {
        lock (g_displays)
          return g_displays.Where(d => !d.IsDisposed && d.Visible && d.Width > 0 && d.Height > 0).ToArray();
      }
    }

    public static int VisibleCount
    {
      get { return VisibleDisplays.Length; }
    }

    /// <summary>
    /// The size the preview renders at: the smallest visible display, or empty when none shows.
    /// </summary>
    public static Size SmallestSize
    {
      get
      {
        var displays = VisibleDisplays;
        if (0 == displays.Length)
          return Size.Empty;
        return displays.Select(d => d.ClientSize).OrderBy(s => s.Width * s.Height).First();
      }
    }

    public static void SetModel(RenderModel model)
    {
      g_model = model;
      InvalidateDisplays();
    }

    /// <summary>
    /// While set, the displays show their background instead of the preview image.
    /// </summary>
    public static void SetNoPaint(bool noPaint)
    {
      g_no_paint = noPaint;
    }

    public static void InvalidateDisplays()
    {
      foreach (var display in VisibleDisplays)
      {
        if (display.InvokeRequired && display.IsHandleCreated)
          display.BeginInvoke(new Action(display.Invalidate));
        else
          display.Invalidate();
      }
    }

    /// <summary>
    /// The largest size within size that has the aspect ratio of the active view.
    /// </summary>
    public static Size ApplyAspectRatioToSize(Size size)
    {
      var doc = RhinoDoc.ActiveDoc;
      var view = null == doc ? null : doc.Views.ActiveView;
      var viewport_size = null == view ? Size.Empty : view.ActiveViewport.Size;
      if (viewport_size.Width < 1 || viewport_size.Height < 1 || size.Width < 1 || size.Height < 1)
        return size;
      var aspect = viewport_size.Width / (double)viewport_size.Height;
      if (size.Width / (double)size.Height > aspect)
        return new Size((int)(size.Height * aspect), size.Height);
      return new Size(size.Width, (int)(size.Width / aspect));
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      Previewer.DisplaySizeChanging(this);
      base.OnSizeChanged(e);
      Previewer.DisplaySizeChanged(this);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var view = (g_no_paint || null == g_model) ? null : g_model.FlamingoView;
      var size = null == view ? Size.Empty : view.Resolution;
      if (null == view || !view.RaytraceImageExists || size.Width < 1 || size.Height < 1)
      {
        e.Graphics.Clear(BackColor);
        return;
      }
      if (null == m_image || m_image.Size != size)
      {
        if (null != m_image)
          m_image.Dispose();
        m_image = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
      }
      if (view.DisplayRaytracingInBitmap(ref m_image))
        e.Graphics.DrawImage(m_image, ClientRectangle);
      else
        e.Graphics.Clear(BackColor);
    }
  }
}
