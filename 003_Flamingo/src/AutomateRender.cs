/*
 * Keeps the automate-render settings in an "AutomateRender" sub-dictionary of the document's
 * property storage, reached through the base class's Properties. Each getter returns a fixed
 * default when its key is absent. The pass count is clamped on both read and write.
 * RhinoRenderResolution works out the size Rhino itself would render at, from the document's
 * render settings and its viewports.
 */
using System;
using System.Drawing;
using System.Linq;
using Flamingo.Geometry;
using Rhino.Collections;

namespace Flamingo
{
  /// <summary>
  /// A class that publicly exposes a settings structure about the automate render dialog.
  /// </summary>
  public class AutomateRender : FlamingoDocumentPropertiesBase
  {
    internal AutomateRender(FlamingoDoc document)
      : base(document)
    {
      // Writing Mode here goes through Properties, which creates the "AutomateRender"
      // sub-dictionary as soon as the object is built.
      Mode = FlamingoAutomateRenderMode.Default;
    }

    #region Properties

    internal override string DictionaryName
    {
      get { return "AutomateRender"; }
    }

    /// <summary>
    /// Static, so one subscriber list is shared by every instance; InvokePropertyChanged forwards
    /// to it.
    /// </summary>
    public static event EventHandler<FlamingoDocumentPropertyChangedEventArgs> PropertyChanged;

    protected override bool PropertyChangedIsSet
    {
      get { return PropertyChanged != null; }
    }

    protected override void InvokePropertyChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (PropertyChanged == null)
        return;
      PropertyChanged(sender, e);
    }
    #endregion

    /// <summary>
    /// Gets or sets the automate render mode to use in the render dialog.
    /// </summary>
    public FlamingoAutomateRenderMode Mode
    {
      get
      {
        FlamingoAutomateRenderMode mode;
        // A missing or unreadable stored value falls back to Default.
        if (!Properties.TryGetEnumValue("AutomateRender.Mode", out mode))
          return FlamingoAutomateRenderMode.Default;
        return mode;
      }
      set { Properties.SetEnumValue("AutomateRender.Mode", value); }
    }

    /// <summary>
    /// The job name to save jobs to in the Flamingo queue.
    /// </summary>
    public String JobName
    {
      get { return Properties.GetString("AutomateRender.JobName", Rhino.UI.Localization.LocalizeString("Animation", this, 469)); }
      set { Properties.Set("AutomateRender.JobName", value); }
    }

    public int FarmPasses
    {
      // Clamped on read as well, so a stored 0 reads as 1.
      get { return ClampPasses(Properties.GetInteger("AutomateRender.FarmPasses", 4)); }
      set { Properties.Set("AutomateRender.FarmPasses", ClampPasses(value)); }
    }

    public bool SaveAlpha
    {
      get { return Properties.GetBool("AutomateRender.SaveAlpha", false); }
      set { Properties.Set("AutomateRender.SaveAlpha", value); }
    }

    public bool Enabled
    {
      get { return Properties.GetBool("AutomateRender.Enabled", false); }
      set { Properties.Set("AutomateRender.Enabled", value); }
    }

    public bool UseRhinoRenderSettings
    {
      get { return Properties.GetBool("AutomateRender.UseRhinoRenderSettings", true); }
      set { Properties.Set("AutomateRender.UseRhinoRenderSettings", value); }
    }

    public static int ClampPasses(int value)
    {
      // For example, 0 gives 1, 250000 gives 100000 and 4 stays 4.
      return Math.Max(MinPasses, Math.Min(MaxPasses, value));
    }

    public static int MinPasses
    {
      get { return 1; }
    }

    public static int MaxPasses
    {
      get { return 100000; }
    }

    public Size RhinoRenderResolution
    {
      get
      {
        if (Document == null || Document.RhinoDoc == null)
          return Size.Empty;
        Rhino.Render.RenderSettings settings = Document.RhinoDoc.RenderSettings;
        // With a fixed output size, the viewports are not consulted.
        if (!settings.UseViewportSize)
          return settings.ImageSize;
        Rhino.Display.RhinoViewport vp = Document.RhinoDoc.Views.ActiveView.ActiveViewport;
        // When the active viewport is not a standard modeling one, the first view whose active
        // viewport is standard modeling is used; if there is none, FirstOrDefault yields null and
        // the result is Size.Empty.
        if (vp != null && vp.ViewportType != Rhino.Display.ViewportType.StandardModelingViewport)
          vp = Document.RhinoDoc.Views.Where(o => o.ActiveViewport.ViewportType == Rhino.Display.ViewportType.StandardModelingViewport).Select(o => o.ActiveViewport).FirstOrDefault();
        if (vp == null)
          return Size.Empty;
        return vp.Size;
      }
    }
  }
}
