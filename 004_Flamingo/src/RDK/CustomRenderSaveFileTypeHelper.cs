/*
 * Registers three extra save formats for render output: OpenEXR (exr), HDR (hdr or hdri) and the
 * native nXtImage format. Each save callback finds the Flamingo render panel's view model from the
 * render window's session id and hands the export to that view model. When no panel, no WPF
 * element or no matching view model is found, the save returns false.
 */
using System;
using Flamingo.ViewModels.Render;
using RhinoWindows.Controls;

namespace Flamingo.RDK
{
  // Here, not at the top: the namespace Flamingo.ViewModel would otherwise hide this type.
  using ViewModel = Flamingo.ViewModels.Render.ViewModel;

  static class CustomRenderSaveFileTypeHelper
  {
    public static void RegisterCustomRenderSaveFileTypes(Rhino.PlugIns.CustomRenderSaveFileTypes saveFileTypes)
    {
      saveFileTypes.RegisterFileType(new[] { "exr" }, Rhino.UI.Localization.LocalizeString("Flamingo OpenEXR file", 243), SaveExrFile);
      saveFileTypes.RegisterFileType(new[] { "hdr", "hdri" }, Rhino.UI.Localization.LocalizeString("Flamingo HDRi file", 244), SaveHdrFile);
      saveFileTypes.RegisterFileType(new[] { "nXtImage" }, Rhino.UI.Localization.LocalizeString("Flamingo nXt native image format", 245), SaveNativeFile);
    }


    /// <summary>
    /// The render tab is searched first and the render panel second. A host that is not a
    /// WpfElementHost counts as not found, and the method then returns null.
    /// </summary>
    static ViewModel ViewModelFromSessionId(Guid sessionId)
    {
      var panel_host = Rhino.Render.RenderTabs.FromRenderSessionId(FlamingonXtPlugIn.Instance, typeof(FlamingoRenderPanelHost), sessionId) as WpfElementHost ?? Rhino.Render.RenderPanels.FromRenderSessionId(FlamingonXtPlugIn.Instance, typeof(FlamingoRenderPanelHost), sessionId) as WpfElementHost;
      return panel_host == null ? null : ViewModelFromWpfHost(panel_host);
    }

    // Apart from ViewModelFromSessionId: where WPF cannot load (Mono), a method that names its
    // types fails as a whole, and a save with no WPF panel would throw instead of failing.
    static ViewModel ViewModelFromWpfHost(WpfElementHost panel_host)
    {
      if (panel_host.FrameworkElement == null)
        return null;

      // Returns null when the element's DataContext is not the render view model.
      return panel_host.FrameworkElement.DataContext as ViewModel;
    }

    /// <summary>
    /// Of the three callbacks, only EXR passes includeAlpha on to the export.
    /// </summary>
    static bool SaveExrFile(string fileName, bool includeAlpha, Rhino.Render.RenderWindow renderWindow)
    {
      var view_model = ViewModelFromSessionId(renderWindow.SessionId);

      return view_model != null && view_model.ExportToExrFile(fileName, includeAlpha);
    }

    static bool SaveNativeFile(string fileName, bool includeAlpha, Rhino.Render.RenderWindow renderWindow)
    {
      var view_model = ViewModelFromSessionId(renderWindow.SessionId);

      // The native and HDR exports ignore includeAlpha.
      return view_model != null && view_model.ExportToNativeImageFile(fileName);
    }

    static bool SaveHdrFile(string fileName, bool includeAlpha, Rhino.Render.RenderWindow renderWindow)
    {
      var view_model = ViewModelFromSessionId(renderWindow.SessionId);

      return view_model != null && view_model.ExportToHdrFile(fileName);
    }
  }
}
