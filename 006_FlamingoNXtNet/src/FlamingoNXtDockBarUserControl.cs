using System;
using System.Windows.Forms;

using MIROZO.Rhino;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The control panel in the plug-in's dock bar: its Rendering, Lighting, Environment and
  /// Browser pages as tabs. It hands the document's end-of-open and destruction on to the pages.
  /// </summary>
  public class FlamingoNXtDockBarUserControl : UserControl
  {
    public delegate void OnEndOpenDocumentDelegate(ref MRhinoDoc doc, ref string filename, bool bMerge, bool bReference);

    /// <summary>Called by OnEndOpenDocument (the Environment page listens).</summary>
    public OnEndOpenDocumentDelegate m_OnEndOpenDocument;

    private readonly TabControl m_TabControl = new TabControl();
    private readonly FlamingoNXtDockBarUserControlRendering m_Rendering = new FlamingoNXtDockBarUserControlRendering();
    private readonly FlamingoNXtDockBarUserControlLighting m_Lighting = new FlamingoNXtDockBarUserControlLighting();
    private readonly FlamingoNXtDockBarUserControlEnvironment m_Environment = new FlamingoNXtDockBarUserControlEnvironment();
    private readonly FlamingoNXtDockBarUserControlBrowser m_Browser = new FlamingoNXtDockBarUserControlBrowser();
    private readonly FlamingoNXtMaterialBrowserUserControl m_MaterialBrowser = new FlamingoNXtMaterialBrowserUserControl();

    public FlamingoNXtDockBarUserControl()
    {
      Name = "FlamingoNXtDockBarUserControl";
      Size = new System.Drawing.Size(300, 800);
      m_TabControl.Dock = DockStyle.Fill;
      AddPage(Localization.LocalizeString("Rendering", 0), m_Rendering);
      AddPage(Localization.LocalizeString("Lighting", 0), m_Lighting);
      AddPage(Localization.LocalizeString("Environment", 0), m_Environment);
      TabPage materials = AddPage(Localization.LocalizeString("Materials", 0), m_MaterialBrowser);
      m_Browser.Dock = DockStyle.Bottom;
      m_Browser.Height = 300;
      materials.Controls.Add(m_Browser);
      Controls.Add(m_TabControl);
      m_Rendering.InitializeOutsideDesigner();
      m_MaterialBrowser.InitializeComponentNotInDesignMode();
      m_Browser.InitializeOutsideDesigner();
    }

    private TabPage AddPage(string text, Control control)
    {
      TabPage page = new TabPage(text);
      control.Dock = DockStyle.Fill;
      page.Controls.Add(control);
      m_TabControl.TabPages.Add(page);
      return page;
    }

    /// <summary>The document's materials list.</summary>
    public Control MaterialBrowser
    {
      get { return m_MaterialBrowser; }
    }

    public FlamingoNXtDockBarUserControlLighting Lighting
    {
      get { return m_Lighting; }
    }

    public void OnDestroyArDoc(ref CFlamingoNXtArDoc doc)
    {
      m_MaterialBrowser.Items.Clear();
    }

    public void OnEndOpenDocument(ref MRhinoDoc doc, ref string filename, bool bMerge, bool bReference)
    {
      if (m_OnEndOpenDocument != null)
        m_OnEndOpenDocument(ref doc, ref filename, bMerge, bReference);
    }
  }
}
