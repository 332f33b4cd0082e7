using System;
using System.Collections.ObjectModel;
using Flamingo.Geometry;
using RhinoWindows;

namespace Flamingo.ViewModels.Render
{
  /// <summary>
  /// The view model of the plug-in's render window tab (FlamingoRenderPanelHost): the render
  /// session it is attached to, the tone of its image (kept by the FlamingoView), the render's
  /// progress and histogram, the constraints of the render kind shown, and the image's export. It
  /// holds no window, so the render pipeline that keeps it loads where WPF does not (Mono).
  /// </summary>
  public class ViewModel : NotificationObject
  {
    FlamingoDoc m_doc;
    FlamingoView m_view;
    RenderConstraintsType m_constraint_type = RenderConstraintsType.Render;
    string m_action = string.Empty;
    string m_rays_per_second = string.Empty;
    string m_pixels_per_second = string.Empty;
    bool m_enable_export_menu_items;
    int m_pass;
    ObservableCollection<long> m_observable_histogram = new ObservableCollection<long>();

    /// <summary>The host object (the render tab) that shows this view model.</summary>
    public object TabObject { get; set; }

    /// <summary>256 brightness counts of the image, filled by the render window's display buffer.</summary>
    public long[] Histogram { get; } = new long[256];

    public void AttachToRenderSession(Guid renderSessionId, FlamingoDoc doc, FlamingoView view)
    {
      m_doc = doc;
      m_view = view;
      RaisePropertyChanged(() => Brightness);
      RaisePropertyChanged(() => Burn);
      RaisePropertyChanged(() => Saturation);
      RaisePropertyChanged(() => LockToneOperator);
      RefreshConstraintsPanel();
    }

    public void ClearHistogram()
    {
      Array.Clear(Histogram, 0, Histogram.Length);
    }

    public ObservableCollection<long> ObservableHistogram
    {
      get { return m_observable_histogram; }
      set { m_observable_histogram = value; RaisePropertyChanged(() => ObservableHistogram); }
    }

    public void FlamingoViewOnNotify(FlamingoViewNotifyEventArgs e)
    {
      Pass = e.Pass;
    }

    public int Pass
    {
      get { return m_pass; }
      set { if (m_pass != value) { m_pass = value; RaisePropertyChanged(() => Pass); } }
    }

    public string Action
    {
      get { return m_action; }
      set { if (m_action != value) { m_action = value; RaisePropertyChanged(() => Action); } }
    }

    public string RaysPerSecond
    {
      get { return m_rays_per_second; }
      set { if (m_rays_per_second != value) { m_rays_per_second = value; RaisePropertyChanged(() => RaysPerSecond); } }
    }

    public string PixelsPerSecond
    {
      get { return m_pixels_per_second; }
      set { if (m_pixels_per_second != value) { m_pixels_per_second = value; RaisePropertyChanged(() => PixelsPerSecond); } }
    }

    public bool EnableExportMenuItems
    {
      get { return m_enable_export_menu_items; }
      set { if (m_enable_export_menu_items != value) { m_enable_export_menu_items = value; RaisePropertyChanged(() => EnableExportMenuItems); } }
    }

    // The tone of the image lives in the view; a change is re-applied by the display buffer.
    public float Brightness
    {
      get { return m_view == null ? 0f : m_view.Brightness; }
      set { if (m_view != null && m_view.Brightness != value) { m_view.Brightness = value; RaisePropertyChanged(() => Brightness); } }
    }

    public float Burn
    {
      get { return m_view == null ? 0f : m_view.Burn; }
      set { if (m_view != null && m_view.Burn != value) { m_view.Burn = value; RaisePropertyChanged(() => Burn); } }
    }

    public float Saturation
    {
      get { return m_view == null ? 0f : m_view.Saturation; }
      set { if (m_view != null && m_view.Saturation != value) { m_view.Saturation = value; RaisePropertyChanged(() => Saturation); } }
    }

    public bool LockToneOperator
    {
      get { return m_view != null && m_view.LockToneOperator; }
      set { if (m_view != null && m_view.LockToneOperator != value) { m_view.LockToneOperator = value; RaisePropertyChanged(() => LockToneOperator); } }
    }

    /// <summary>The kind of render whose constraints the panel shows.</summary>
    public RenderConstraintsType ConstraintType
    {
      get { return m_constraint_type; }
      set { if (m_constraint_type != value) { m_constraint_type = value; RefreshConstraintsPanel(); } }
    }

    RenderConstraints Constraints
    {
      get
      {
        if (m_doc == null)
          return null;
        switch (m_constraint_type)
        {
          case RenderConstraintsType.Window: return m_doc.RenderWindowConstraints;
          case RenderConstraintsType.Script: return m_doc.RenderScriptConstraints;
          default: return m_doc.RenderConstraints;
        }
      }
    }

    public bool UsePassConstraint
    {
      get { var c = Constraints; return c != null && c.UsePassConstraint; }
      set { var c = Constraints; if (c != null) c.UsePassConstraint = value; }
    }

    public int Passes
    {
      get { var c = Constraints; return c == null ? 0 : c.Passes; }
      set { var c = Constraints; if (c != null) c.Passes = value; }
    }

    /// <summary>Tells the panel that the shown constraints changed.</summary>
    public void RefreshConstraintsPanel()
    {
      RaisePropertyChanged(() => ConstraintType);
      RaisePropertyChanged(() => UsePassConstraint);
      RaisePropertyChanged(() => Passes);
    }

    public bool ExportToExrFile(string fileName, bool includeAlpha)
    {
      return m_view != null && m_view.WriteExrFile(fileName, includeAlpha);
    }

    public bool ExportToHdrFile(string fileName)
    {
      return m_view != null && m_view.WriteHdrFile(fileName);
    }

    public bool ExportToNativeImageFile(string fileName)
    {
      return m_view != null && m_view.WriteNativeFile(fileName);
    }
  }
}
