using System;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.IO;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Helper class to encapsulate Flamingo auto update behavior
  /// </summary>
  sealed class FlamingoNXtUpdates
  {
    #region Automatic updates

    /// <summary>
    /// Open the software update page in the users default browser
    /// </summary>
    public static bool UpdateFlamingoVersion()
    {
      bool bOpened = false;

      try
      {
        // Without the web services only the .NET update form is shown and the result stays false.
        if (!Util.AreDotNetWebServicesInstalled())
        {
          Util.ShowUpdateDotNETForm(null);
        }
        else
        {
          string url = UpdateUrl;
          if (!string.IsNullOrEmpty(url))
          {
            string sTime = string.Empty, sDate = string.Empty, sPlatform;
            if (FlamingoNXtBuild.GetCompileDate(out sPlatform, out sDate, false, out sTime))
            {
              MIROZO.Rhino.RhUtil.RhinoApp().Print(string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Checking web for updates to build {0}-{1}-{2}",743),sTime,sDate,sPlatform));
            }

            // Opens the address with the shell's default handler for the URL.
            Process.Start(url);

            bOpened = true;
          }
        }
      }
      catch (Exception ex)
      {
        Util.DisplayExceptionMessageBox(ex, null, FlamingoNXtNet.UI.Localization.LocalizeString("General exception while attempting to update Flamingo nXt",744));

        bOpened = false;
      }

      return (bOpened);
    }
    /// <summary>
    /// Gets the address of the software update page for this build.
    /// </summary>
    public static string UpdateUrl
    {
      get
      {

        string baseUpdateUrl = "http://www2.updates.example/sr/sr.asp";

        string updateUrl = null;

        // Without an initialized license manager and a valid key there is no address, and
        // UpdateFlamingoVersion does nothing.
        if (!FlamingoNXtLicense.LicenseManagerInitialized || !FlamingoNXtCdKey.IsValid)
        {
          return null;
        }
        int iCompileDateYear = 0, iCompileDateMonth = 0, iCompileDateDay = 0;

        FlamingoNXtBuild.GetCompileDate(out iCompileDateYear, out iCompileDateMonth, out iCompileDateDay);

        // If the build can't parse the compile dat today's date is used
        DateTime today = DateTime.Today;
        // A compile date that could not be read gives today's date, so the Build field is always a
        // full yyyymmdd value.
        if (iCompileDateYear < 1 || iCompileDateMonth < 1 || iCompileDateDay < 1)
        {
          iCompileDateYear = today.Year;
          iCompileDateMonth = today.Month;
          iCompileDateDay = today.Day;
        }

        // Build is packed as yyyymmdd. Example: 2012, 3, 7 gives 20120307.
        updateUrl = string.Format("{0}?Product={1}&%Version={2}.{3}&KeyLanguage={4}&Language={5}&InstallType={6}&Build={7:d4}{8:d2}{9:d2}&Platform={10}",
        baseUpdateUrl,
        Util.UrlEncode(FlamingoNXtCdKey.ProductName),
        FlamingoNXtCdKey.MajorVersion,
        FlamingoNXtCdKey.MinorVersion,
        Util.UrlEncode(FlamingoNXtCdKey.LanguageName),
        FlamingoNXtNet.CFlamingoNXtNetSettings.RhinoLanguageIdentifier,
        Util.UrlEncode(FlamingoNXtCdKey.InstallationTypeName),
        iCompileDateYear, iCompileDateMonth, iCompileDateDay,
        Util.RunningInWin64() ? "x64" : "x86");


        return updateUrl;
      }
    }
    #endregion

    #region automatic check for updates

    /// <summary>
    /// Check if a version of Flamingo newer than the one running is available.  
    /// Have to run a console app to check to avoid slowing down Rhino's startup time while that request is issued.
    /// </summary>
    public static void AutoCheckForUpdates()
    {
      
      // Build the path to the Flamingo version checking executable
      string sExePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

      if (!string.IsNullOrEmpty(sExePath))
      {
        // Makes sure exactly one separator comes before the file name.
        if (string.Compare(sExePath.Substring(sExePath.Length - 1), "\\", true) != 0)
        {
          sExePath = sExePath + "\\";
        }
        sExePath = sExePath + "FlamingoVersionCheck.exe";

        // No version check runs when the tool is not beside the add-in assembly.
        if (System.IO.File.Exists(sExePath))
        {
          // Parameters: "/product=\"Flamingo NXt\" /version=\"1.0\" /lang=\"ENU\" /installtype=\"New_3DM\", /build=\"20070809\"

          int iCompileDateYear = 0, iCompileDateMonth = 0, iCompileDateDay = 0;
          FlamingoNXtBuild.GetCompileDate(out iCompileDateYear, out iCompileDateMonth, out iCompileDateDay);

          // The date fields are not checked here, so an unread compile date is passed as 00000000.
          string sPassInParam = string.Format("/product=\"{0}\" /version=\"{1}.{2}\" /lang=\"{3}\" /installtype=\"{4}\", /build=\"{5:d4}{6:d2}{7:d2}\"",FlamingoNXtCdKey.ProductName,FlamingoNXtCdKey.MajorVersion,FlamingoNXtCdKey.MinorVersion,FlamingoNXtNet.CFlamingoNXtNetSettings.RhinoLanguageIdentifier,FlamingoNXtCdKey.InstallationTypeName,iCompileDateYear,iCompileDateMonth,iCompileDateDay);

          try
          {
            // The check runs in a separate process so Rhino does not wait for the network request.
            // A failed start is only printed.
            System.Diagnostics.Process.Start(sExePath, sPassInParam);
          }
          catch (Exception ex)
          {
            FlamingoNXtNet.Util.PrintExceptionMessage(ex, FlamingoNXtNet.UI.Localization.LocalizeString("General exception trying to start automatic check for updates",745));
          }
        }
      }
    }
    #endregion
  }
}
