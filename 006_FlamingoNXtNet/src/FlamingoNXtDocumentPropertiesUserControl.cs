using System;
using System.Windows.Forms;

using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The plug-in's page of the host's Document Properties dialog: the document's render
  /// resolution settings (mode, image size and units, DPI, aspect lock, total pixels) in a
  /// property grid. Apply keeps the edits and tells the listeners (the control panel's Rendering
  /// page); Cancel and Defaults put back the values the page opened with.
  /// </summary>
  public class FlamingoNXtDocumentPropertiesUserControl : UserControl
  {
    public delegate void OnApplyCalledEvent(FlamingoNXtDocumentPropertiesUserControl uc);

    /// <summary>Raised after the page's values were applied to a document.</summary>
    public static event OnApplyCalledEvent OnApplyCalled;

    private readonly MRhinoDoc m_RhinoDoc;
    private readonly IWin32Window m_RhinoHWndParent;
    private readonly PropertyGrid m_Grid = new PropertyGrid();
    private object[] m_OpenValues;

    public FlamingoNXtDocumentPropertiesUserControl(CFlamingoNXtDocumentPropertiesPage page, MRhinoDoc doc, IWin32Window hwndParent)
    {
      m_RhinoDoc = doc;
      m_RhinoHWndParent = hwndParent;
      m_Grid.Dock = DockStyle.Fill;
      m_Grid.ToolbarVisible = false;
      Controls.Add(m_Grid);
      FlamingoNXtRenderResolutionSettings settings = Settings;
      m_Grid.SelectedObject = settings;
      if (settings != null)
        m_OpenValues = Values(settings);
    }

    private FlamingoNXtRenderResolutionSettings Settings
    {
      get
      {
        MRhinoDoc doc = m_RhinoDoc;
        CFlamingoNXtArDoc fdoc = doc == null ? Util.ActiveDoc() : Util.ActiveDoc(ref doc);
        return fdoc == null ? null : fdoc.RenderResolutionSettings;
      }
    }

    private static object[] Values(FlamingoNXtRenderResolutionSettings s)
    {
      return new object[] { s.RenderResolutionMode, s.ImageSizeMode, s.ResolutionDPIMode, s.CustomResolutionDPI, s.LockAspectRatio };
    }

    public MRhinoDoc RhinoDoc
    {
      get { return m_RhinoDoc; }
    }

    public IWin32Window RhinoHWndParent
    {
      get { return m_RhinoHWndParent; }
    }

    public int OnApply()
    {
      if (OnApplyCalled != null)
        OnApplyCalled(this);
      return 1;
    }

    public void OnCancel()
    {
      FlamingoNXtRenderResolutionSettings s = Settings;
      if (s == null || m_OpenValues == null)
        return;
      s.RenderResolutionMode = (FlamingoNXtRenderResolutionSettings.kRenderResolutionMode)m_OpenValues[0];
      s.ImageSizeMode = (FlamingoNXtRenderResolutionSettings.kImageSizeMode)m_OpenValues[1];
      s.ResolutionDPIMode = (FlamingoNXtRenderResolutionSettings.kResolutionDPIMode)m_OpenValues[2];
      s.CustomResolutionDPI = (double)m_OpenValues[3];
      s.LockAspectRatio = (bool)m_OpenValues[4];
      m_Grid.Refresh();
    }

    public void OnDefaults()
    {
      OnCancel();
    }
  }
}
