using Flamingo.ViewModels.DocumentProperties;
using Flamingo.Windows.UserControls.DocumentProperties;
using RhinoWindows.Controls;
using Rhino.Commands;

namespace Flamingo.UI
{
  /// <summary>
  /// The document's render settings page (the plug-in's RenderOptionsDialogPage), over the view
  /// model RenderProperties, which writes its values back to the document on Apply.
  /// </summary>
  class FlamingoDocumentPropertiesDialogPage : RhinoWindows.Forms.OptionsDialogPage
  {
    readonly Rhino.RhinoDoc m_doc;
    WpfElementHost m_page_host;

    public FlamingoDocumentPropertiesDialogPage(Rhino.RhinoDoc doc)
      : base("Flamingo nXt")
    {
      m_doc = doc;
    }

    public override object PageControlAsObject
    {
      get { return PageHost; }
    }

    public override bool OnApply()
    {
      return ViewModel.OnApply();
    }

    public override void OnCancel()
    {
      ViewModel.OnCancel();
    }

    public override void OnDefaults()
    {
      ViewModel.OnDefaults();
    }

    public override void OnHelp()
    {
      ViewModel.OnHelp();
    }

    public override Result RunScript(Rhino.RhinoDoc doc, RunMode mode)
    {
      return ViewModel.RunScript(doc, mode);
    }

    /// <summary>
    /// The host and its view model are built on first use, so any Apply, Cancel, Defaults, Help or
    /// RunScript call creates the page if it doesn't exist yet.
    /// </summary>
    WpfElementHost PageHost
    {
      get
      {
        if (m_page_host != null)
          return m_page_host;
        m_page_host = new WpfElementHost(new RenderPropertiesUserControl(), new RenderProperties(m_doc));
        // This must come after m_page_host is set. ViewModel reads PageHost, which would otherwise
        // build another host and recurse.
        ViewModel.OptionsDialogPage = this;
        return m_page_host;
      }
    }

    RenderProperties ViewModel
    {
      // This is null if the host's view model is not a RenderProperties, and every handler above
      // would then throw.
      get { return PageHost.ViewModel as RenderProperties; }
    }
  }
}
