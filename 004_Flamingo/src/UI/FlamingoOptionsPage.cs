/*
 * Adds a Flamingo page to Rhino's Options dialog by hosting a WPF options control and forwarding
 * each dialog event to the Options view model behind it. The first access to the host creates the
 * control and view model and gives the view model a reference back to this page. With no view
 * model, activate and apply succeed and RunScript returns Cancel.
 */
using Flamingo.ViewModels;
using Flamingo.ViewModels.Options;
using Flamingo.Windows.UserControls.Options;
using RhinoWindows.Controls;
using RhinoWindows.Forms;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.UI
{
  class FlamingoOptionsPage : RhinoWindows.Forms.OptionsDialogPage
  {
    RhinoWindows.Controls.WpfElementHost m_page_host;

    /// <summary>
    /// The base title formats the major and minor version into the localized text; for example, 5
    /// and 2 give "Flamingo nXt 5.2" in English.
    /// </summary>
    public FlamingoOptionsPage()
      : base(string.Format(Rhino.UI.Localization.LocalizeString("Flamingo nXt {0}.{1}", 175), FlamingonXtPlugIn.MajorVersion, FlamingonXtPlugIn.MinorVersion))
    {
    }

    public override string LocalPageTitle
    {
      get
      {
        return string.Format(Rhino.UI.Localization.LocalizeString("Flamingo nXt {0}.{1}", this, 196), FlamingonXtPlugIn.MajorVersion, FlamingonXtPlugIn.MinorVersion);
      }
    }

    public override object PageControlAsObject
    {
      get { return PageHost; }
    }

    public override bool OnActivate(bool active)
    {
      var viewModel = ViewModel;
      return viewModel == null ? true : viewModel.OnActivate(active);
    }

    public override bool OnApply()
    {
      var viewModel = ViewModel;
      return viewModel == null ? true : viewModel.OnApply();
    }

    public override void OnCancel()
    {
      var viewModel = ViewModel;
      if (viewModel != null)
        viewModel.OnCancel();
    }

    public override void OnDefaults()
    {
      var viewModel = ViewModel;
      if (viewModel != null)
        viewModel.OnDefaults();
    }

    public override void OnHelp()
    {
      var viewModel = ViewModel;
      if (viewModel != null)
        viewModel.OnHelp();
    }

    public override Result RunScript(Rhino.RhinoDoc doc, RunMode mode)
    {
      var viewModel = ViewModel;
      if (viewModel != null)
        return viewModel.RunScript(doc, mode);

      return Result.Cancel;
    }

    /// <summary>
    /// m_page_host is assigned before the ViewModel getter runs. That getter reads PageHost again,
    /// so it gets the new host instead of recursing. Every forwarding method reads ViewModel, so
    /// whichever runs first creates the page.
    /// </summary>
    WpfElementHost PageHost
    {
      get
      {
        if (m_page_host != null)
          return m_page_host;

        m_page_host = new WpfElementHost(new OptionsUserControl(), new Options());
        this.ViewModel.OptionsDialogPage = this;

        return m_page_host;
      }
    }

    /// <summary>
    /// Null when the host's view model is not an Options instance.
    /// </summary>
    Options ViewModel
    {
      get { return PageHost.ViewModel as Options; }
    }
  }
}
