// Stand-in for the host CAD program's API (Rhino.Render.RenderPipeline, RenderWindow): a render session
// with a render window that keeps the pixels the renderer writes, per channel, and saves them as an
// image file (through the renderer's own saver for the file types it registered).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.PlugIns;

namespace Rhino.Render
{
  // A decal property, as a renderer lists them (this host asks for none).
  public class NamedValue
  {
  }

  public class RenderEndEventArgs : EventArgs
  {
  }

  public class RenderWindow
  {
    [Flags]
    public enum StandardChannels
    {
      Alpha = 0x8,
      RGBA = 0xF,
      DistanceFromCamera = 0x10,
      LuminanceRed = 0x100,
      LuminanceGreen = 0x200,
      LuminanceBlue = 0x400,
      Wireframe = 0x10000
    }

    // One channel of the window; RGBA holds four values a pixel, the others one.
    public class Channel : IDisposable
    {
      readonly RenderWindow m_window;
      readonly StandardChannels m_id;

      internal Channel(RenderWindow window, StandardChannels id)
      {
        m_window = window;
        m_id = id;
      }

      public void SetValue(int x, int y, float value)
      {
        m_window.SetValue(m_id, x, y, value);
      }

      public void SetValue(int x, int y, Color4f value)
      {
        m_window.SetColor(x, y, value);
      }

      public void Dispose()
      {
      }
    }

    static readonly Dictionary<Guid, RenderWindow> g_windows = new Dictionary<Guid, RenderWindow>();
    readonly Dictionary<StandardChannels, float[]> m_channels = new Dictionary<StandardChannels, float[]>();
    Size m_size;

    internal RenderWindow(Guid sessionId, Size size, StandardChannels channels, RenderPlugIn plugin)
    {
      SessionId = sessionId;
      PlugIn = plugin;
      m_size = size;
      AddChannel(StandardChannels.RGBA);
      foreach (StandardChannels channel in Enum.GetValues(typeof(StandardChannels)))
        if (IsSingle(channel) && (channels & channel) == channel && (channel & StandardChannels.RGBA) == 0)
          AddChannel(channel);
      g_windows[sessionId] = this;
    }

    static bool IsSingle(StandardChannels c)
    {
      int v = (int)c;
      return v != 0 && (v & (v - 1)) == 0;
    }

    public Guid SessionId { get; }

    internal RenderPlugIn PlugIn { get; }

    // The last progress message and fraction the renderer reported.
    public string ProgressText { get; private set; } = string.Empty;

    public float Progress { get; private set; }

    public static RenderWindow FromSessionId(Guid sessionId)
    {
      RenderWindow window;
      return g_windows.TryGetValue(sessionId, out window) ? window : null;
    }

    // The window that the last render used.
    internal static RenderWindow Last { get; private set; }

    public void SetSize(Size size)
    {
      m_size = size;
      foreach (StandardChannels channel in m_channels.Keys.ToArray())
        m_channels[channel] = new float[Width(channel) * Math.Max(0, size.Width) * Math.Max(0, size.Height)];
    }

    static int Width(StandardChannels channel) => channel == StandardChannels.RGBA ? 4 : 1;

    public bool AddChannel(StandardChannels channel)
    {
      if (!m_channels.ContainsKey(channel))
        m_channels[channel] = new float[Width(channel) * Math.Max(0, m_size.Width) * Math.Max(0, m_size.Height)];
      return true;
    }

    // A channel for the wireframe of the document's objects; the host draws no wireframe into it.
    public bool AddWireframeChannel(RhinoDoc doc, ViewportInfo viewport, Size size, Rectangle region)
    {
      AddChannel(StandardChannels.Wireframe);
      return doc != null && viewport != null;
    }

    public Channel OpenChannel(StandardChannels id)
    {
      AddChannel(id);
      return new Channel(this, id);
    }

    bool Inside(int x, int y) => x >= 0 && y >= 0 && x < m_size.Width && y < m_size.Height;

    internal void SetValue(StandardChannels id, int x, int y, float value)
    {
      float[] data;
      if (!Inside(x, y) || !m_channels.TryGetValue(id, out data))
        return;
      if (id == StandardChannels.RGBA)
        data[4 * (y * m_size.Width + x) + 3] = value;
      else
        data[y * m_size.Width + x] = value;
    }

    internal void SetColor(int x, int y, Color4f color)
    {
      if (!Inside(x, y))
        return;
      float[] data = m_channels[StandardChannels.RGBA];
      int i = 4 * (y * m_size.Width + x);
      data[i] = color.R;
      data[i + 1] = color.G;
      data[i + 2] = color.B;
      data[i + 3] = color.A;
    }

    public Color4f GetColor(int x, int y)
    {
      if (!Inside(x, y))
        return Color4f.Empty;
      float[] data = m_channels[StandardChannels.RGBA];
      int i = 4 * (y * m_size.Width + x);
      return new Color4f(data[i], data[i + 1], data[i + 2], data[i + 3]);
    }

    // Colors of a whole image of the given size, row by row from the top.
    public void SetRGBAChannelColors(Size size, Color4f[] colors)
    {
      if (size != m_size)
        SetSize(size);
      for (int y = 0; y < size.Height; y++)
        for (int x = 0; x < size.Width; x++)
        {
          int i = y * size.Width + x;
          if (i < colors.Length)
            SetColor(x, y, colors[i]);
        }
    }

    public void SetProgress(string text, float progress)
    {
      ProgressText = text ?? string.Empty;
      Progress = progress;
    }

    public void Invalidate()
    {
    }

    public Bitmap GetBitmap(bool includeAlpha)
    {
      var bitmap = new Bitmap(Math.Max(1, m_size.Width), Math.Max(1, m_size.Height), PixelFormat.Format32bppArgb);
      for (int y = 0; y < m_size.Height; y++)
        for (int x = 0; x < m_size.Width; x++)
        {
          Color c = GetColor(x, y).AsSystemColor();
          bitmap.SetPixel(x, y, includeAlpha ? c : Color.FromArgb(255, c));
        }
      return bitmap;
    }

    // Saves the image: the renderer's own file types go through its saver, the rest as a bitmap.
    public bool SaveRenderImageAs(string fileName, bool saveAlpha)
    {
      SaveFileHandler handler = PlugIn?.SaveFileTypes.HandlerFor(fileName);
      if (handler != null)
        return handler(fileName, saveAlpha, this);
      ImageFormat format;
      switch (Path.GetExtension(fileName).ToLowerInvariant())
      {
        case ".jpg":
        case ".jpeg": format = ImageFormat.Jpeg; break;
        case ".bmp": format = ImageFormat.Bmp; break;
        case ".tif":
        case ".tiff": format = ImageFormat.Tiff; break;
        case ".png": format = ImageFormat.Png; break;
        default:
          RhinoApp.WriteLine("Unknown image file type: {0}", fileName);
          return false;
      }
      using (Bitmap bitmap = GetBitmap(saveAlpha))
        bitmap.Save(fileName, format);
      return true;
    }

    internal static void SetLast(RenderWindow window) => Last = window;

    internal void Close()
    {
      g_windows.Remove(SessionId);
    }
  }

  public abstract class RenderPipeline : IDisposable
  {
    public enum RenderReturnCodes
    {
      Ok = 0,
      EmptyScene = 1,
      Cancel = 2,
      ErrorStartingRender = 7
    }

    readonly RhinoDoc m_doc;
    readonly RunMode m_mode;
    readonly RenderPlugIn m_plugin;
    Size m_size;
    readonly RenderWindow.StandardChannels m_channels;
    RenderWindow m_window;
    bool m_quiet;
    RenderReturnCodes m_rc = RenderReturnCodes.Cancel;

    protected RenderPipeline(RhinoDoc doc, RunMode mode, PlugIn plugin, Size sizeRendering, string caption, RenderWindow.StandardChannels channels, bool reuseRenderWindow, bool clearLastRendering)
    {
      m_doc = doc;
      m_mode = mode;
      m_plugin = plugin as RenderPlugIn;
      m_size = sizeRendering;
      m_channels = channels;
      RenderSessionId = Guid.NewGuid();
    }

    public Guid RenderSessionId { get; }

    protected abstract bool OnRenderBegin();

    protected virtual bool OnRenderBeginQuiet(Size imageSize)
    {
      return OnRenderBegin();
    }

    protected virtual bool OnRenderWindowBegin(RhinoView view, Rectangle rectangle)
    {
      return false;
    }

    protected abstract void OnRenderEnd(RenderEndEventArgs e);

    protected abstract bool ContinueModal();

    protected virtual bool NeedToProcessGeometryTable() => true;

    protected virtual bool NeedToProcessLightTable() => true;

    protected virtual bool RenderSceneWithNoMeshes() => true;

    public RenderWindow GetRenderWindow()
    {
      if (m_window == null)
      {
        m_window = new RenderWindow(RenderSessionId, m_size, m_channels, m_plugin);
        if (!m_quiet)
          RenderWindow.SetLast(m_window);
      }
      return m_window;
    }

    bool HasSomethingToRender()
    {
      if (RenderSceneWithNoMeshes() || m_doc == null)
        return true;
      return m_doc.Objects.Any(o => o.IsMeshable(Geometry.MeshType.Render));
    }

    // Waits while the renderer works, letting window messages run.
    void RunModal()
    {
      while (ContinueModal())
      {
        RhinoApp.Wait();
        System.Threading.Thread.Sleep(5);
      }
      OnRenderEnd(new RenderEndEventArgs());
    }

    RenderReturnCodes Run(Func<bool> begin)
    {
      if (!HasSomethingToRender())
        return m_rc = RenderReturnCodes.EmptyScene;
      GetRenderWindow();
      if (!begin())
        return m_rc = RenderReturnCodes.ErrorStartingRender;
      RunModal();
      return m_rc = RenderReturnCodes.Ok;
    }

    public RenderReturnCodes Render()
    {
      return Run(OnRenderBegin);
    }

    // A render of the given size (the pipeline's own when empty) whose window is not shown: it does
    // not become the window the host saves.
    public RenderReturnCodes RenderQuiet(Size imageSize)
    {
      m_quiet = true;
      if (!imageSize.IsEmpty)
        m_size = imageSize;
      return Run(() => OnRenderBeginQuiet(m_size));
    }

    internal RenderReturnCodes RenderInWindow(RhinoView view, Rectangle rect)
    {
      return Run(() => OnRenderWindowBegin(view, rect));
    }

    public Result CommandResult()
    {
      switch (m_rc)
      {
        case RenderReturnCodes.Ok: return Result.Success;
        case RenderReturnCodes.Cancel: return Result.Cancel;
        default: return Result.Failure;
      }
    }

    public bool SaveImage(string fileName, bool saveAlpha)
    {
      return m_window != null && m_window.SaveRenderImageAs(fileName, saveAlpha);
    }

    public bool CloseWindow()
    {
      m_window?.Close();
      return true;
    }

    public virtual void Dispose()
    {
    }
  }

  // Renders a region of a view into the render window. An extension, so that inside a pipeline class
  // the name RenderWindow still means the render window type.
  public static class RenderPipelineExtensions
  {
    public static RenderPipeline.RenderReturnCodes RenderWindow(this RenderPipeline pipeline, RhinoView view, Rectangle rect, bool inWindow)
    {
      return pipeline.RenderInWindow(view, rect);
    }
  }

  // Tabs that a renderer shows in its render window. The window here has no tabs on screen: no tab
  // is created, so none is found for a session.
  public class RenderTabs
  {
    public void RegisterTab(PlugIn plugin, Type tabType, string caption, Icon icon)
    {
    }

    public static object FromRenderSessionId(PlugIn plugIn, Type tabType, Guid renderSessionId)
    {
      return null;
    }
  }

  public static class RenderPanels
  {
    public static object FromRenderSessionId(PlugIn plugIn, Type panelType, Guid renderSessionId)
    {
      return null;
    }
  }
}
