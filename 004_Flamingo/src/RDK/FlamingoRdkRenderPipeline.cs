/*
 * Runs a Flamingo raytrace inside Rhino's render pipeline and connects it to the WPF render panel
 * or tab that shows it. OnRenderBegin, OnRenderBeginQuiet and OnRenderWindowBegin all go through
 * OnRenderBeginHelper. That helper finds the view model from the session's host and picks a
 * constraint set: the window set, the normal set, or the script set for quiet or scripted runs. It
 * copies the limits to the FlamingoView, adds the output channels and starts raytracing. While a
 * host is attached, the pipeline is listed in a static dictionary by session id and listens for
 * constraint changes so it can update the running view. Unhook, which runs when the host's handle
 * is destroyed, undoes the listing and the subscription and disposes the image buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.UI;
using Flamingo.ViewModels.Render;
using Rhino.Render;
using RhinoWindows.Controls;
using Rhino.Display;
using Flamingo.Geometry;
using Rhino.Commands;
using Flamingo.Windows.Extensions;

namespace Flamingo.RDK
{
  // Here, not at the top: the namespace Flamingo.ViewModel would otherwise hide this type.
  using ViewModel = Flamingo.ViewModels.Render.ViewModel;

  class FlamingoRdkRenderPipeline : RenderPipeline
  {
    /// <summary>
    /// Shared by every pipeline and keyed by render session id. Entries are added in
    /// ViewModelFromWpfHost, removed in Unhook and read by FromRenderSessionId.
    /// </summary>
    static readonly Dictionary<Guid, FlamingoRdkRenderPipeline> g_pipeline_dictionary = new Dictionary<Guid, FlamingoRdkRenderPipeline>();
    /// <summary>
    /// Created lazily by ImageBuffer. Unhook disposes it and clears it, so the next access builds a
    /// new one.
    /// </summary>
    RenderWindowDisplayBuffer m_render_window_image;
    RenderWindow m_render_window;
    readonly bool m_in_render_window;
    public readonly Flamingo.Render.RenderModel RenderModel;
    IntPtr m_frame_hwnd = IntPtr.Zero;
    /// <summary>
    /// Keeps ConstraintChanged from being subscribed more than once when both a panel and a tab
    /// attach.
    /// </summary>
    bool m_set_constraints_changed = true;

    public FlamingoRdkRenderPipeline(Rhino.RhinoDoc doc, RunMode mode, Flamingo.Render.RenderModel renderModel, bool inRenderWindow)
      : base(doc, mode, FlamingonXtPlugIn.Instance, renderModel.GetRenderImageSize(), FlamingonXtPlugIn.Instance.Name, RenderWindow.StandardChannels.RGBA | RenderWindow.StandardChannels.LuminanceRed | RenderWindow.StandardChannels.LuminanceGreen | RenderWindow.StandardChannels.LuminanceBlue, false, false)
    {
      m_in_render_window = inRenderWindow;
      RenderModel = renderModel;
    }

    /// <summary>
    /// The buffer captures ViewModel when it is created, which is why OnRenderBeginHelper resolves
    /// the view model before its first use of ImageBuffer.
    /// </summary>
    RenderWindowDisplayBuffer ImageBuffer
    {
      get
      {
        return m_render_window_image ?? (m_render_window_image = new RenderWindowDisplayBuffer(RenderSessionId, ViewModel, RenderModel.FlamingoDoc, RenderModel.FlamingoView, RenderModel.RenderRectangle));
      }
    }

    /// <summary>
    /// Returns null when no host has registered this session.
    /// </summary>
    public static FlamingoRdkRenderPipeline FromRenderSessionId(Guid id)
    {
      FlamingoRdkRenderPipeline result;
      g_pipeline_dictionary.TryGetValue(id, out result);
      return result;
    }

    /// <summary>
    /// Hosts that are null or not WPF are ignored.
    /// </summary>
    void ViewModelFromHostObject(object hostObject)
    {
      var wpf_host = hostObject as WpfElementHost;
      if (wpf_host != null)
        ViewModelFromWpfHost(wpf_host);
    }

    // Apart from ViewModelFromHostObject: where WPF cannot load (Mono), a method that names its
    // types fails as a whole, and a render with no WPF panel would not start.
    void ViewModelFromWpfHost(WpfElementHost wpf_host)
    {
      if (wpf_host.FrameworkElement == null)
        return;

      // Walks the parent chain from the host to the top. For a chain [host, A, B, top] the count
      // is 4, so handles[2], which is B, becomes the frame. With two or fewer handles the frame is
      // IntPtr.Zero.
      var handles = new System.Collections.Generic.List<IntPtr>();
      IntPtr hwnd = wpf_host.Handle;
      while (hwnd != IntPtr.Zero)
      {
        handles.Add(hwnd);
        hwnd = Flamingo.Windows.Extensions.Interop.GetWindowParent(hwnd);
      }
      m_frame_hwnd = handles.Count > 2 ? handles[handles.Count - 2] : IntPtr.Zero;

      // The indexer replaces any earlier entry, so both a panel and a tab may be attached.
      g_pipeline_dictionary[RenderSessionId] = this;
      wpf_host.HandleDestroyed += HostHandleDestroyed;


      if (m_set_constraints_changed)
      {
        RenderConstraints.ConstraintChanged += SettingsContraintsChanged;
        m_set_constraints_changed = false;
      }

      // If the DataContext is not the render view model, ViewModel stays null and nothing is
      // attached to the session.
      ViewModel = wpf_host.FrameworkElement.DataContext as ViewModel;
      if (ViewModel == null)
        return;

      ViewModel.AttachToRenderSession(RenderSessionId, RenderModel.FlamingoDoc, RenderModel.FlamingoView);
    }

    void HostHandleDestroyed(object sender, EventArgs e)
    {
      Unhook();
    }

    internal void Unhook()
    {
      RenderConstraints.ConstraintChanged -= SettingsContraintsChanged;

      if (m_render_window_image != null)
        m_render_window_image.Dispose();

      m_render_window_image = null;

      if (g_pipeline_dictionary.ContainsKey(RenderSessionId))
        g_pipeline_dictionary.Remove(RenderSessionId);
    }

    /// <summary>
    /// Ignores null constraints and changes to the other kind (window versus non-window). It also
    /// ignores quiet renders and types that differ from the view model's ConstraintType. A disabled
    /// constraint writes 0; for example, UsePassConstraint false with Passes 10 gives MaxPasses 0.
    /// </summary>
    void SettingsContraintsChanged(object sender, RenderConstraintEventHandler e)
    {
      var render_constraints = e.Constraints;
      if (render_constraints == null || InRenderWindow != (render_constraints.Type == RenderConstraintsType.Window))
        return;

      if (RenderModel.IsQuietFlagSet)
        return;

      if (ViewModel != null && render_constraints.Type != ViewModel.ConstraintType)
        return;

      switch (e.PropertyChanged)
      {
        case RenderConstraintPropertyChanged.Constraint:
          RenderModel.FlamingoView.MaxPasses = render_constraints.UsePassConstraint ? render_constraints.Passes : 0;
          RenderModel.FlamingoView.MaxTime = (uint)(render_constraints.UseTimeConstraint ? render_constraints.Time : 0);
          break;

        case RenderConstraintPropertyChanged.Passes:
          RenderModel.FlamingoView.MaxPasses = render_constraints.UsePassConstraint ? render_constraints.Passes : 0;
          break;

        case RenderConstraintPropertyChanged.Time:
          RenderModel.FlamingoView.MaxTime = (uint)(render_constraints.UseTimeConstraint ? render_constraints.Time : 0);
          break;
      }

      if (ViewModel != null)
        ViewModel.RefreshConstraintsPanel();
    }

    protected override bool NeedToProcessGeometryTable()
    {
      return false;
    }

    protected override bool NeedToProcessLightTable()
    {
      return false;
    }

    protected override bool RenderSceneWithNoMeshes()
    {
      return true;
    }

    protected override bool OnRenderBegin()
    {
      return OnRenderBeginHelper(false);
    }

    protected override bool OnRenderBeginQuiet(System.Drawing.Size imageSize)
    {
      // The view renders at the size the host asks for (a batch task's image size).
      if (!imageSize.IsEmpty)
        RenderModel.FlamingoView.Resolution = imageSize;
      return OnRenderBeginHelper(true);
    }

    /// <summary>
    /// Counts as scripted when automate render is enabled or the command stack holds more than one
    /// command, such as a command running another. A null stack counts as 0.
    /// </summary>
    static bool IsRhinoScriptCommandRunning(FlamingoDoc flamingoDoc)
    {
      if (flamingoDoc != null && flamingoDoc.AutomateRender.Enabled)
        return true;

      var commands = Rhino.Commands.Command.GetCommandStack();
      return (commands == null ? 0 : commands.Length) > 1;
    }

    bool OnRenderBeginHelper(bool quiet)
    {
      var display_buffer = DisplayBuffer;
      if (display_buffer == null)
        return false;

      // Both lookups run. If a panel and a tab both exist, the tab's dictionary entry overwrites
      // the panel's, and the view model is taken from the last host that has one.
      if (ViewModel == null)
      {
        ViewModelFromHostObject(Rhino.Render.RenderPanels.FromRenderSessionId(FlamingonXtPlugIn.Instance, typeof(FlamingoRenderPanelHost), RenderSessionId));
        ViewModelFromHostObject(Rhino.Render.RenderTabs.FromRenderSessionId(FlamingonXtPlugIn.Instance, typeof(FlamingoRenderPanelHost), RenderSessionId));
      }

      // Clears any cancel or finalize state left from an earlier render before a new raytrace
      // starts.
      ImageBuffer.CancelRaytracing = false;
      ImageBuffer.Finalized = false;

      RenderConstraints constraints = InRenderWindow ? RenderModel.FlamingoDoc.RenderWindowConstraints : RenderModel.FlamingoDoc.RenderConstraints;
      if (quiet || RenderModel.IsQuietFlagSet || IsRhinoScriptCommandRunning(RenderModel.FlamingoDoc))
      {
        constraints = RenderModel.FlamingoDoc.RenderScriptConstraints;
        // With neither a valid pass limit nor a valid time limit, the pass limit is turned on,
        // with Passes raised to 4 if it is below 1, so MaxPasses below is nonzero.
        if (!constraints.IsValidPassConstraintSet && !constraints.IsValidTimeConstraintSet)
        {
          if (constraints.Passes < 1)
            constraints.Passes = 4;

          constraints.UsePassConstraint = true; // set something...
        }
      }

      // SettingsContraintsChanged compares against this type to decide which later changes apply.
      if (ViewModel != null)
          ViewModel.ConstraintType = constraints.Type;

      FlamingoView view = RenderModel.FlamingoView;
      view.MaxPasses = constraints.UsePassConstraint ? constraints.Passes : 0;
      view.MaxTime = (uint)(constraints.UseTimeConstraint ? constraints.Time : 0);

      display_buffer.AddChannel(RenderWindow.StandardChannels.Alpha);
      display_buffer.AddChannel(RenderWindow.StandardChannels.DistanceFromCamera);
      display_buffer.AddChannel(RenderWindow.StandardChannels.LuminanceRed);
      display_buffer.AddChannel(RenderWindow.StandardChannels.LuminanceGreen);
      display_buffer.AddChannel(RenderWindow.StandardChannels.LuminanceBlue);

      // The resolution may have just been set by OnRenderBeginQuiet, so the wireframe channel
      // matches the size of the quiet render.
      var size = RenderModel.FlamingoView.Resolution;
      display_buffer.AddWireframeChannel(RenderModel.RhinoDoc, RenderModel.ViewportToRender, size, Rectangle.FromLTRB(0, 0, size.Width, size.Height));

      ImageBuffer.LastUpdate = DateTime.MinValue; // HACK - we immediately update the buffer below.
      RenderModel.FlamingoView.StartRaytracing();
      ImageBuffer.LastUpdate = DateTime.Now;

      // If raytracing did not start, false is returned and the render fails to begin.
      return RenderModel.FlamingoView.IsRaytracing;
    }

    /// <summary>
    /// The rectangle is ignored; the view renders at its own resolution.
    /// </summary>
    protected override bool OnRenderWindowBegin(Rhino.Display.RhinoView view, System.Drawing.Rectangle rectangle)
    {
      return OnRenderBegin();
    }

    protected override bool ContinueModal()
    {
      return RenderModel.FlamingoView.IsRaytracing;
    }

    /// <summary>
    /// Set only in OnRenderEnd, and nothing in this class clears it.
    /// </summary>
    public bool StopWhenPassComplete { get; private set; }

    /// <summary>
    /// When the frame window is visible, the raytrace is left running and only StopWhenPassComplete
    /// is set. Otherwise the buffer is cancelled, and a view that is still raytracing is stopped
    /// and finalized.
    /// </summary>
    protected override void OnRenderEnd(RenderEndEventArgs e)
    {
      if (Flamingo.Windows.Interop.IsParentVisible(m_frame_hwnd))
      {
        StopWhenPassComplete = true;
        return;
      }

      ImageBuffer.CancelRaytracing = true;

      if (!RenderModel.FlamingoView.IsRaytracing)
        return;

      RenderModel.FlamingoView.StopRaytracing();
      ImageBuffer.FinalizeRendering(true);
    }

    /// <summary>
    /// The render window is cached once found; a null result is not cached, so it is looked up
    /// again on the next access.
    /// </summary>
    public RenderWindow DisplayBuffer
    {
      get { return m_render_window ?? (m_render_window = GetRenderWindow()); }
    }

    public bool InRenderWindow
    {
      get { return m_in_render_window; }
    }

    ViewModel ViewModel { get; set; }
  }
}
