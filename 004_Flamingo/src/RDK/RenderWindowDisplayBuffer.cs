/*
 * Copies rendered pixels into an RDK render window, taking them either from a live Flamingo view
 * or from a native image file read from disk. During raytracing, the view's notify events drive
 * periodic colour-only copies and a full finalize, either at Done or when the pipeline asks to
 * stop after a pass. Finalizing writes the alpha, distance and luminance channels, rebuilds the
 * view model's histogram and sets Finalized. Once finalized, tone changes in the view model start
 * a one-second, one-shot timer that finalizes again. m_thread_lock serializes buffer writes
 * between the notify handler and the timer callback.
 */
#region Usings

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Timers;
using Flamingo.ViewModels.Render;
using Rhino;
using Rhino.Display;
using Rhino.Render;
using Rhino.UI;

#endregion

namespace Flamingo.RDK
{
  // Here, not at the top: the namespace Flamingo.ViewModel would otherwise hide this type.
  using ViewModel = Flamingo.ViewModels.Render.ViewModel;

  class RenderWindowDisplayBuffer : IDisposable
  {
    #region Constructors
    /// <summary>
    /// Builds the buffer from a saved image file. If no name is given or the read fails, it returns
    /// early: the timer stays null, the resolution stays zero and the view model is not subscribed.
    /// </summary>
    public RenderWindowDisplayBuffer(Guid sessionId, ViewModel viewModel, string nativeImageFileName)
    {
      m_session_id = sessionId;
      m_view_model = viewModel;
      NativeImageFile = new RenderImageFile(sessionId);
      if (!string.IsNullOrEmpty(nativeImageFileName))
      {
        NativeImageFile.FileReadSuccessfully =
          NativeImageFile.Read(nativeImageFileName, FileReadProgress);
      }
      if (!NativeImageFile.FileReadSuccessfully)
        return;
      // The whole image becomes the copied rectangle; Left and Top keep their default of zero.
      NativeImageFile.Refresh();
      Resolution = NativeImageFile.Resolution;
      Bottom = Resolution.Height;
      Right = Resolution.Width;
      ChannelSize = Resolution;
      // With a 1000 ms interval, a tone change is applied one second after the timer starts.
      m_adjust_image_timer = new Timer(1000);
      InitializeTimer();
      if (viewModel == null)
        return;
      viewModel.PropertyChanged += OnViewModelPropertyChanged;
    }

    /// <summary>
    /// Progress is shown only once a render window exists for this session; the method returns true
    /// in every case.
    /// </summary>
    public bool FileReadProgress(FlamingoNativeImageFileAction action, float percentComplete)
    {
      if (DisplayBuffer != null)
        DisplayBuffer.SetProgress(Localization.LocalizeString("Reading native image file", this), percentComplete);
      return true;
    }

    ~RenderWindowDisplayBuffer()
    {
      Dispose(true);
    }

    public void Dispose()
    {
      Dispose(false);
    }

    /// <summary>
    /// Releases the image file, unsubscribes from the view model and stops the timer if one was
    /// created.
    /// </summary>
    void Dispose(bool finalizing)
    {
      if (NativeImageFile != null)
        NativeImageFile.Dispose();
      NativeImageFile = null;
      if (m_view_model != null)
        m_view_model.PropertyChanged -= OnViewModelPropertyChanged;
      m_view_model = null;
      if (m_adjust_image_timer != null)
        m_adjust_image_timer.Stop();
    }

    public RenderImageFile NativeImageFile { get; private set; }
    #endregion

    /// <summary>
    /// Builds the buffer for a live render: it subscribes to view model changes, sizes the channels
    /// and then listens to the view's notifications.
    /// </summary>
    public RenderWindowDisplayBuffer(Guid sessionId, ViewModel viewModel, FlamingoDoc doc, FlamingoView view,
      Rectangle renderRectangle)
    {
      m_session_id = sessionId;
      m_view_model = viewModel;
      m_flamingo_doc = doc;
      View = view;
      m_adjust_image_timer = new Timer(1000);
      InitializeTimer();
      if (viewModel != null)
        viewModel.PropertyChanged += OnViewModelPropertyChanged;

      InitializeSizeAndRectangle(renderRectangle);

      view.OnNotify += FlamingoViewOnNotify;
    }

    void InitializeTimer()
    {
      m_adjust_image_timer.Elapsed += OnAdjustImageTimerElapsed;
      m_adjust_image_timer.Stop();
      // AutoReset false makes each Start raise Elapsed a single time.
      m_adjust_image_timer.AutoReset = false;
    }

    /// <summary>
    /// Example: resolution 800x600 and subrect (100, 50, 200x100) give a 200x100 channel, x running
    /// 100..299 and y running 50..149; an empty rectangle keeps the full 800x600.
    /// </summary>
    void InitializeSizeAndRectangle(Rectangle renderRectangle)
    {
      if (View == null)
        return;
      Resolution = View.Resolution;

      // NOTE: These defaults may change below, if a subrect is passed in
      ChannelSize = Resolution;
      Left = Top = 0;
      Right = Resolution.Width;
      Bottom = Resolution.Height;

      if (renderRectangle.IsEmpty)
        return;
      ChannelSize = renderRectangle.Size;
      Left = renderRectangle.Left;
      Top = renderRectangle.Top;
      Right = renderRectangle.Right;
      Bottom = renderRectangle.Bottom;
      // The window is resized only for a subrect; the full-size case leaves the window's size as
      // it is.
      var buffer = DisplayBuffer;
      if (buffer != null)
        buffer.SetSize(ChannelSize);
    }

    public FlamingoView View { get; private set; }

    Color4f[] PixelBuffer { get; set; }
    public DateTime LastUpdate { get; set; }
    public bool Finalized { get; set; }
    int Left { get; set; }
    int Right { get; set; }
    int Top { get; set; }
    int Bottom { get; set; }
    Size Resolution { get; set; }
    Size ChannelSize { get; set; }

    public bool CancelRaytracing { get; set; }

    /// <summary>
    /// The window is looked up by session id and cached once found; a null result is looked up
    /// again on the next access.
    /// </summary>
    RenderWindow DisplayBuffer
    {
      get
      {
        if (m_display_buffer != null)
          return m_display_buffer;
        m_display_buffer = RenderWindow.FromSessionId(m_session_id);
        return m_display_buffer;
      }
    }

    /// <summary>
    /// Skips the work once Finalized is set; OnAdjustImageTimerElapsed clears the flag to force
    /// another pass.
    /// </summary>
    public void FinalizeRendering(bool fromEndRender)
    {
      if (Finalized)
        return;

      var buffer = DisplayBuffer;
      if (buffer == null)
        return;

      var progress_text =
        fromEndRender
          ? Localization.LocalizeString("Finalizing image", this)
          : Localization.LocalizeString("Updating frame buffer", this);

      var view_model = m_view_model;
      if (view_model != null)
      {
        view_model.Action = progress_text;
        view_model.EnableExportMenuItems = false;
      }

      buffer.SetProgress(progress_text, -.01f);

      string done_progress_text;
      lock (m_thread_lock)
      {
        if (view_model != null)
          view_model.ClearHistogram();
        var histogram = view_model == null ? null : view_model.Histogram;
        var histogram_length = histogram == null ? 0 : histogram.Length;
        var pixel_index = 0;
        using (var alpha_channel = buffer.OpenChannel(RenderWindow.StandardChannels.Alpha))
        using (var z_channel = buffer.OpenChannel(RenderWindow.StandardChannels.DistanceFromCamera))
        using (var red_channel = buffer.OpenChannel(RenderWindow.StandardChannels.LuminanceRed))
        using (var green_channel = buffer.OpenChannel(RenderWindow.StandardChannels.LuminanceGreen))
        using (var blue_channel = buffer.OpenChannel(RenderWindow.StandardChannels.LuminanceBlue))
        {
          // One entry per channel pixel, filled row by row over the rectangle; the array is
          // reallocated only when the channel size changes.
          if (PixelBuffer == null || PixelBuffer.Length != ChannelSize.Width*ChannelSize.Height)
            PixelBuffer = new Color4f[ChannelSize.Width*ChannelSize.Height];

          var view = View;
          if (view != null)
            view.Meter();

          var luminance = Color4f.White;
          var filmic_pixel_color = new Color4f();
          if(NativeImageFile != null)
            NativeImageFile.Refresh();
          for (var y = Top; y < Bottom; y++)
            for (var x = Left; x < Right; x++)
            {
              // Rows are flipped for the source: with height 600, y = 0 reads source row 599.
              var y_reversed = Resolution.Height - y - 1;
              if (view != null)
                view.Pixel(x, y_reversed, ref filmic_pixel_color, ref luminance, false, false);
              else if (NativeImageFile != null)
              {
                NativeImageFile.GetColor(x, y_reversed, ref filmic_pixel_color);
                NativeImageFile.GetLuminance(x, y_reversed, ref luminance);
              }
              // Alpha is stored inverted; a source alpha of 0.25 becomes 0.75.
              PixelBuffer[pixel_index] = Color4f.FromArgb(1.0f - filmic_pixel_color.A, filmic_pixel_color);
              if (alpha_channel != null)
                alpha_channel.SetValue(x - Left, y - Top, PixelBuffer[pixel_index].A);

              int material_index;
              // A distance is written only when the view or the file reports one; otherwise that
              // pixel's z value is left untouched.
              var z_distance = -1.0f;
              if (z_channel != null &&
                  ((view != null &&
                    view.PixelDistanceAndMaterial(x, y_reversed, out z_distance, out material_index)) ||
                   (NativeImageFile != null && NativeImageFile.GetZBufferDistance(x, y_reversed, ref z_distance))))
                z_channel.SetValue(x - Left, y - Top, z_distance);
              if (red_channel != null)
                red_channel.SetValue(x - Left, y - Top, luminance.R);
              if (green_channel != null)
                green_channel.SetValue(x - Left, y - Top, luminance.G);
              if (blue_channel != null)
                blue_channel.SetValue(x - Left, y - Top, luminance.B);
              // Bins are indexed by the average of the 0-255 bytes, so at least 256 bins are
              // needed; for example, R 255, G 128, B 0 averages to 127.
              if (histogram != null && histogram_length >= 256)
              {
                var system_color = PixelBuffer[pixel_index].AsSystemColor();
                var brightness = (system_color.R + system_color.G + system_color.B)/3;
                if (brightness < histogram_length)
                  histogram[brightness]++;
              }
              pixel_index++;
            }
        }

        // A new collection is published so observers see the refilled counts.
        if (view_model != null && histogram != null)
          view_model.ObservableHistogram = new ObservableCollection<long>(histogram);

        buffer.SetRGBAChannelColors(ChannelSize, PixelBuffer);
        buffer.Invalidate();
      }

      // Only a final render stamps LastUpdate; an adjustment re-run leaves it as it was.
      if (fromEndRender)
        LastUpdate = DateTime.Now;
      done_progress_text = fromEndRender
        ? Localization.LocalizeString("Rendering completed", "Rendering completed text")
        : Localization.LocalizeString("Frame buffer updated", this);
      buffer.SetProgress(done_progress_text, -.01f);
      if (view_model != null)
        view_model.Action = done_progress_text;
      // Setting Finalized here is what lets later view-model changes schedule adjustments.
      Finalized = true;
      if (view_model != null)
        view_model.EnableExportMenuItems = true;
    }

    /// <summary>
    /// Reacts only after finalizing, to changes in Brightness, Burn, Saturation, LockToneOperator
    /// or any property whose name starts with "Channel".
    /// </summary>
    void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var vm = m_view_model;
      if (vm == null || !Finalized)
        return;
      if (e.PropertyName.Equals(ViewModel.ExtractPropertyName(() => vm.Brightness), StringComparison.Ordinal)
          ||
          e.PropertyName.Equals(ViewModel.ExtractPropertyName(() => vm.Burn), StringComparison.Ordinal)
          ||
          e.PropertyName.Equals(ViewModel.ExtractPropertyName(() => vm.Saturation), StringComparison.Ordinal)
          ||
          e.PropertyName.Equals(ViewModel.ExtractPropertyName(() => vm.LockToneOperator), StringComparison.Ordinal)
        )
      {
        OnAdjustImage();
      }
      else if (e.PropertyName.StartsWith("Channel"))
        OnAdjustImage();
    }

    public void OnAdjustImage()
    {
      if (!Finalized)
        return;
      m_adjust_image_timer.Start();
    }

    void OnAdjustImageTimerElapsed(object sender, ElapsedEventArgs e)
    {
      m_adjust_image_timer.Stop();
      if (!Finalized)
        return;
      // Finalized is cleared first because FinalizeRendering returns at once while the flag is
      // set.
      Finalized = false;
      FinalizeRendering(false);
    }

    void FlamingoViewOnNotify(FlamingoViewNotifyEventArgs e)
    {
      var vm = m_view_model;
      if (vm != null)
      {
        vm.FlamingoViewOnNotify(e);
        if (e.Action == FlamingoViewNotifyAction.PassComplete
            ||
            e.Action == FlamingoViewNotifyAction.Done)
        {
          // Show last raycasting speed
          long rays_per_second = 0;
          uint pixels_per_second = 0;
          // Rates stay zero, and are shown as empty strings, unless elapsed_seconds is above 1.
          var elapsed_seconds = e.ElspsedTime/1000;
          if (elapsed_seconds > 1)
          {
            rays_per_second = m_flamingo_doc.RaysCast/elapsed_seconds;
            var size = View.Resolution;
            var pixel_count = size.Width*size.Height;
            // Example: 800x600, pass 2, scanline 300, 10 s gives (480000*1 + 480000*300/800)/10 =
            // 66000.
            pixels_per_second = (uint) (pixel_count*(e.Pass - 1) + pixel_count*e.ScanLine/size.Width)/
                                elapsed_seconds;
          }
          vm.RaysPerSecond = rays_per_second > 0 ? rays_per_second.ToString(CultureInfo.InvariantCulture) : string.Empty;
          vm.PixelsPerSecond = pixels_per_second > 0
            ? pixels_per_second.ToString(CultureInfo.InvariantCulture)
            : string.Empty;
        }
      }

      // During the raytrace pipeline, this is the most efficient way to see if we should be stopping after this pass
      var render_pipeline = FlamingoRdkRenderPipeline.FromRenderSessionId(m_session_id);
      var should_signal_completed =
        render_pipeline != null &&
        e.Action == FlamingoViewNotifyAction.PassComplete &&
        render_pipeline.StopWhenPassComplete;

      if (e.Action == FlamingoViewNotifyAction.Done
          ||
          should_signal_completed)
      {
        // Setting Cancel on a completed pass ends further passes before the final copy.
        if (e.Action == FlamingoViewNotifyAction.PassComplete)
          e.Cancel = true;
        FinalizeRendering(true);
        return;
      }

      var buffer = DisplayBuffer;
      if (buffer == null)
        return;

      // The pass number is passed as the progress value.
      buffer.SetProgress(e.ToString(), e.Pass);

      if (!ShouldUpdateView(e))
        return;

      lock (m_thread_lock)
      {
        // Cancel is checked before the copy and on every row; returning mid-copy skips the window
        // update and the LastUpdate stamp.
        if (CancelRaytracing)
          return;
        if (PixelBuffer == null || PixelBuffer.Length != ChannelSize.Width*ChannelSize.Height)
          PixelBuffer = new Color4f[ChannelSize.Width*ChannelSize.Height];
        var pixel_index = 0;
        var color = new Color4f();
        var view = View;
        if(view != null)
          view.Meter();
        for (var y = Top; y < Bottom; y++)
        {
          if (CancelRaytracing)
            return;

          for (var x = Left; x < Right; x++)
          {
            // This path copies colour only; the alpha, distance and luminance channels and the
            // histogram are filled just by FinalizeRendering.
            view.PixelColor(x, Resolution.Height - y - 1, ref color);
            PixelBuffer[pixel_index] = Color4f.FromArgb(1.0f - color.A, color);
            pixel_index++;
          }
        }

        buffer.SetRGBAChannelColors(ChannelSize, PixelBuffer);
        buffer.Invalidate();
        LastUpdate = DateTime.Now;
      }
    }

    /// <summary>
    /// A completed pass refreshes when a raytraced image exists. An Update event refreshes once
    /// RenderDisplayRefreshRate milliseconds have passed since LastUpdate, but only if LastUpdate
    /// has been set at least once.
    /// </summary>
    bool ShouldUpdateView(FlamingoViewNotifyEventArgs e)
    {
      if (e.Action == FlamingoViewNotifyAction.PassComplete)
        return View.RaytraceImageExists;

      // Refresh raytraced image every x seconds
      if (e.Action == FlamingoViewNotifyAction.Update)
      {
        if ((DateTime.Now - LastUpdate).TotalMilliseconds > Settings.RenderDisplayRefreshRate)
          return LastUpdate != DateTime.MinValue;
      }
      return false;
    }

    #region Locals
    readonly FlamingoDoc m_flamingo_doc;
    readonly Guid m_session_id;
    /// <summary>
    /// This reference is cleared on dispose, so handlers copy it into a local and check it for null
    /// before use.
    /// </summary>
    ViewModel m_view_model;
    RenderWindow m_display_buffer;
    /// <summary>
    /// Taken by both FinalizeRendering and the progressive copy in FlamingoViewOnNotify, so the two
    /// never write PixelBuffer at the same time.
    /// </summary>
    readonly object m_thread_lock = new object();
    readonly Timer m_adjust_image_timer;
    #endregion
  }
}
