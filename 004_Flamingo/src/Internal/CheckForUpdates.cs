/*
 * Opens the update download page with the system's default handler after writing the plug-in's
 * compile date to the command line. Returns false if the URL is empty or any step throws, and true
 * otherwise.
 */
#region Usings

using System;
using System.Diagnostics;
using Rhino;
using Rhino.UI;

#endregion

namespace Flamingo.Internal
{
  static class CheckForUpdates
  {
    const string DEFAULT_URL = "http://downloads.vendor.example/download/flamingo/5/wip";

    public static bool Update()
    {
      try
      {
        var url = UpdateUrl;
        if (string.IsNullOrEmpty(url))
          return false;

        var compile_date_time = FlamingonXtPlugIn.CompileDateTime();
        var month = compile_date_time.Month;
        var day = compile_date_time.Day;
        var year = compile_date_time.Year;

        // The date is printed day first, so a build compiled on 7 March prints 7-3-year.
        RhinoApp.WriteLine(
          string.Format(Localization.LocalizeString("Checking web for updates to build {0}-{1}-{2}", "Start of an update build check message"), day, month,
            year));
        
        Process.Start(url);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static string UpdateUrl
    {
      get { return DEFAULT_URL; }
    }
  }
}
