using System;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.Render;
using Rhino.UI;
using Flamingo.Properties;
using Flamingo.Render;
using Flamingo.Imaging;

namespace Flamingo.RDK
{
  class AutomateFarmRenderPipeline : Rhino.Render.RenderPipeline
  {
    public static Result RenderToFarm(FlamingoDoc doc, RunMode mode, PlugIn plugin)
    {
      // The Farm is disposed when this block exits, after the job is sent and before the pipeline
      // is created.
      using (var farm = new Farm())
      {
        // If initialization fails, nothing is sent and no pipeline is shown.
        if (farm.Initialize(true, true) == false)
          return Result.Failure;

        var ar = doc.AutomateRender;
        farm.StartMode = Farm.StartModeFlag.Now;
        farm.StartTime = DateTime.Now; // start right away
        // A farm pass count below 1 falls back to 4, so a setting of 0 or -2 gives 4 passes.
        farm.Passes = ar.FarmPasses;
        if (farm.Passes < 1)
          farm.Passes = 4;

        var tasks = new[] { new BatchRenderTask() };
        var task = tasks[0];
        // The task applies the same fallback on its own, so the farm and the task end up with the
        // same pass count.
        task.RenderPassess = ar.FarmPasses;
        if (task.RenderPassess < 1)
          task.RenderPassess = 4;

        task.FarmBitmapUseAlpha = ar.SaveAlpha;
        task.UseDocumentRenderSize = true;

        var job_name = ar.JobName;
        // A null, empty or whitespace job name is replaced with the localized default name.
        if (string.IsNullOrWhiteSpace(job_name))
          job_name = Localization.LocalizeString("Automate Render Farm", plugin, 305);

        // UpdateCallback has an empty body, so the farm's updates are not acted on. Any result
        // other than Success is returned at once, and the placeholder window is not opened.
        var rc = farm.SendBatchJob(
          tasks,
          doc.RhinoDoc,
          false, // return right away
          job_name,
          UpdateCallback
          );

        if (rc != Result.Success)
          return rc;
      }

      // The pipeline is created at the size of Resources.farm_file, so the render window matches
      // the bitmap copied in OnRenderBegin.
      using (var pipeline = new AutomateFarmRenderPipeline(doc.RhinoDoc, mode, plugin))
      {
        pipeline.Render();
        return pipeline.CommandResult();
      }
    }

    /// <summary>
    /// A quiet begin takes the same path and ignores the requested image size.
    /// </summary>
    protected override bool OnRenderBeginQuiet(System.Drawing.Size imageSize)
    {
      return OnRenderBegin();
    }

    static void UpdateCallback(object sender, EventArgs e)
    {
    }

    public AutomateFarmRenderPipeline(Rhino.RhinoDoc doc, RunMode mode, PlugIn plugin) 
      : base(doc, mode, plugin, Resources.farm_file.Size, Localization.LocalizeString("Flamingo Automate Render Farm", 306), RenderWindow.StandardChannels.RGBA, false, false)
    {
    }

    /// <summary>
    /// This is true only while OnRenderBegin copies the bitmap; ContinueModal returns it.
    /// </summary>
    bool m_rendering;

    /// <summary>
    /// Called for each pixel, with the opened RGBA channel passed as data. It returns false when
    /// data is not a RenderWindow.Channel.
    /// </summary>
    static bool BitIterator(int x, int y, int height, bool topDown, bool hasAlpha, ref byte r, ref byte g, ref byte b, ref byte a, object data)
    {
      var channel = data as RenderWindow.Channel;
      if (channel == null)
        return false;

      // I know the bitmap has no alpha, but just to be safe, let's set it to fully opaque.
      channel.SetValue(x, y, new Rhino.Display.Color4f(System.Drawing.Color.FromArgb(255, r, g, b)));

      return true;
    }

    protected override bool OnRenderBegin()
    {
      var window = GetRenderWindow();
      if (window == null)
        return false;

      m_rendering = true;
      // The channel is disposed as soon as the copy finishes.
      using (var color_channel = window.OpenChannel(RenderWindow.StandardChannels.RGBA))
      {
        var iterator = new BitmapRawBitsIterator(Resources.farm_file);
        iterator.Iterate(BitIterator, color_channel);
      }
      m_rendering = false;

      return true;
    }

    /// <summary>
    /// A render that begins in a viewport window is refused.
    /// </summary>
    protected override bool OnRenderWindowBegin(Rhino.Display.RhinoView view, System.Drawing.Rectangle rectangle)
    {
      return false;
    }

    protected override void OnRenderEnd(RenderEndEventArgs e)
    {
    }

    protected override bool ContinueModal()
    {
      return m_rendering;
    }
  }
}
