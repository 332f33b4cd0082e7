/*
 * Decides whether to show a dialog that recommends a newer Rhino 5 service release, and backs that
 * dialog's link and "don't show again" check box. Display happens only on Rhino 5 before minor
 * version 13, and only if the saved flag does not suppress it.
 */
using System;
using Flamingo.ViewModel;
using Rhino.ApplicationSettings;

namespace Flamingo.ViewModels
{
  class RecomendRhino5Sr13 : BaseViewModel
  {
    const string DONT_SHOW_KEY = "DontShowRecomendRhino5Sr13";

    /// <summary>
    /// Any exception during the check or the dialog creation is swallowed and reported as not
    /// shown.
    /// </summary>
    public static bool ShowMessage()
    {
      try { return ShowMessageHelper(); }
      catch { return false; }
    }

    private static bool ShowMessageHelper()
    {
      if (!RunningInRhinoSr12OrOlder)
        return false;

      bool dont_show_again;
      // A missing setting counts as "show". Only a stored true suppresses the dialog.
      if (FlamingonXtPlugIn.Instance.Settings.TryGetBool(DONT_SHOW_KEY, out dont_show_again) && dont_show_again)
        return false;

      // Shown modelessly with Show, so the call returns true right away.
      var dlg = new Flamingo.Windows.Wpf.RecomendRhino5Sr13();
      dlg.Show();
      return true;
    }

    /// <summary>
    /// Examples: 4.x gives true, 5.12 gives true, 5.13 gives false, and 6.0 gives false.
    /// </summary>
    static bool RunningInRhinoSr12OrOlder
    {
      get
      {
        var v = Rhino.RhinoApp.Version;
        if (v.Major > 5)
          return false;
        if (v.Major < 5)
          return true;
        return v.Minor < 13;
      }
    }

    #region Properties

    /// <summary>
    /// Gets the text to display for the hyperlink to the service release download.
    /// </summary>
    public string HyperLinkText
    {
      get
      {
        return Rhino.UI.Localization.LocalizeString("Download Rhino service release", 152);
      }
    }

    public string Url 
    {
      get{ return @"http://www.vendor-site.example/go/fl-update-rhino"; } 
    }
    public Uri NavigateToUri 
    {
      // A new Uri is created on each read from the fixed Url.
      get { return new Uri(Url); }
    }
    public bool DontShowMessage
    {
      // Reads and writes the same key that ShowMessageHelper checks, so ticking the box suppresses
      // later displays.
      get { return FlamingonXtPlugIn.Instance.Settings.GetBool(DONT_SHOW_KEY, false); }
      set { FlamingonXtPlugIn.Instance.Settings.SetBool(DONT_SHOW_KEY, value); }
    }
    #endregion
  }
}
