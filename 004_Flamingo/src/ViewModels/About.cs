/*
 * Fills an about-box view model. Initialize builds a version string from the plug-in assembly's
 * file version and last-write date, and an edition string from the toolkit license with its expiry
 * state. It also copies in the licensed user, company, serial number and build revision, then,
 * outside design mode, asks the update service for a status message. Every property setter goes
 * through SetProperty. StabilityLevelDescription pairs a stability level with the text its
 * ToString returns.
 */
using Flamingo.ViewModel;
using McNeelUpdateClient;
using Rhino.UI;
using System;
using System.Diagnostics;
using System.IO;

namespace Flamingo.ViewModels
{
  class About : BaseViewModel
  {
    public void Initialize()
    {
      FileVersionInfo version = FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);
      DateTime file_date = File.GetLastWriteTime(GetType().Assembly.Location);
      Version = string.Format(Localization.LocalizeString("{3}.{4}.{5}.{6} (Date Built {0}-{1}-{2})", this, 172), file_date.Day, Convert.ToMonthString(file_date.Month, true), file_date.Year, version.FileMajorPart, version.FileMinorPart, version.FileBuildPart, version.FilePrivatePart);

      // Declared here but assigned only after the design-mode and null-service checks further
      // down.
      ProductUpdateStatus update_info;

      // With no license, Edition keeps its empty default and ProductCode below becomes empty.
      if (null != Toolkit.License)
      {
        string license_string = Toolkit.License.InstallType + "  ";
        // A license that does not expire gets no suffix, so Edition is then the install type
        // followed by two spaces.
        if (Toolkit.License.Expires && Toolkit.License.IsExpired)
          license_string += string.Format(Localization.LocalizeString("(Expired on {0})", this, 253), Convert.ToDateString(Toolkit.License.ExpiresDate, true));
        else if (Toolkit.License.Expires && !Toolkit.License.IsExpired)
          license_string += string.Format(Localization.LocalizeString("(Expires on {0})", this, 259), Convert.ToDateString(Toolkit.License.ExpiresDate, true));
        Edition = license_string;
      }

      User = FlamingonXtPlugIn.Instance.LicensedUser;
      Company = FlamingonXtPlugIn.Instance.LicensedCompany;
      ProductCode = (null == Toolkit.License) ? string.Empty : Toolkit.License.SerialNumber;

      SvnRevision = FlamingoBuildConstants.SVN_VERSION;

      // In design mode the update service is never queried, so UpdateStatusText stays null and its
      // getter reports an empty string.
      if (InDesignMode)
        return;

      if (null == Toolkit.UpdateService)
        return;

      update_info = Toolkit.UpdateService.GetUpdateStatus();

      if (null == update_info)
        return;

      // An available update outranks one that is still downloading; any other status counts as up
      // to date.
      if (update_info.IsUpdateAvailable)
        UpdateStatusText = Localization.LocalizeString("A new version of Flamingo is ready to install, close Rhino to install the new version.", this, 275);
      else if (update_info.IsUpdateDownloading)
        UpdateStatusText = Localization.LocalizeString("Downloading a new version of Flamingo now.", this, 276);
      else
        UpdateStatusText = Localization.LocalizeString("This Flamingo is up-to-date", this, 277);
    }

    public string Edition
    {
      get { return m_edition; }
      set
      {
        SetProperty(() => Edition, value, ref m_edition);
      }
    }

    public string Version
    {
      get { return m_version; }
      set
      {
        SetProperty(() => Version, value, ref m_version);
      }
    }

    public string ToolkitVersion
    {
      // Returns empty rather than null, as the User, Company, ProductCode and UpdateStatusText
      // getters also do.
      get { return m_toolkit_version ?? string.Empty; }
      set
      {
        SetProperty(() => ToolkitVersion, value, ref m_toolkit_version);
      }
    }

    public string UpdateStatusText
    {
      get { return m_update_status_text ?? string.Empty; }
      set
      {
        SetProperty(() => UpdateStatusText, value, ref m_update_status_text);
      }
    }

    public string User
    {
      get { return m_user ?? string.Empty; }
      set
      {
        SetProperty(() => User, value, ref m_user);
      }
    }

    public string Company
    {
      get { return m_company ?? string.Empty; }
      set
      {
        SetProperty(() => Company, value, ref m_company);
      }
    }

    public string ProductCode
    {
      get { return m_product_code ?? string.Empty; }
      set
      {
        SetProperty(() => ProductCode, value, ref m_product_code);
      }
    }

    public int SvnRevision
    {
      get { return m_svn_revision; }
      set
      {
        SetProperty(() => SvnRevision, value, ref m_svn_revision);
      }
    }

    string m_edition = string.Empty;
    string m_version = string.Empty;
    /// <summary>
    /// Starts null and is set only when Initialize gets an update status.
    /// </summary>
    string m_update_status_text;
    /// <summary>
    /// Read once at construction; Initialize never changes it.
    /// </summary>
    string m_toolkit_version = Runtime.ToolkitVersionString ?? string.Empty;
    string m_user = string.Empty;
    string m_company = string.Empty;
    string m_product_code = string.Empty;
    private int m_svn_revision;
  }



  class StabilityLevelDescription : BaseViewModel
  {
    public StabilityLevelDescription(StabilityLevel level, string description)
    {
      StabilityLevel = level;
      Description = description;
    }

    public StabilityLevel StabilityLevel { get; private set; }

    /// <summary>
    /// Private, so the text is exposed only through ToString, for example when a list shows these
    /// objects.
    /// </summary>
    private string Description { get; set; }

    public override string ToString()
    {
      return Description;
    }
  }
}
