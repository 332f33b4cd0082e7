/*
 * Presents the update service's state as bindable text, images and visibility flags for a
 * check-for-updates panel, and writes the user's chosen stability level back to that service.
 * Initialize must be called first: it stores the service, fills the stability list, selects the
 * current level and renders the first status. SetLabelsFromStatus turns each status into property
 * values. When no update is available, it also starts a one-second timer, so the status is polled
 * again until an update is ready or the service returns no status. OnUnloaded stops and disposes
 * that timer.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Timers;
using Flamingo.Properties;
using Flamingo.ViewModel;
using Flamingo.Windows;
using Rhino.UI;

namespace Flamingo.ViewModels
{
  class CheckForUpdates : BaseViewModel
  {
    /// <summary>
    /// Choices offered for the minimum stability level, filled once by Initialize in display order.
    /// </summary>
    ObservableCollection<StabilityLevelDescription> m_stability_items_collection = new ObservableCollection<StabilityLevelDescription>();
    bool m_update_frequency_is_enabled = true;
    bool m_update_frequency_visible = true;
    bool m_install_instructions_visible = true;
    bool m_percent_downloaded_visible = true;
    bool m_downloading_visible = true;
    bool m_last_checked_visible = true;
    /// <summary>
    /// May be null. Every method that reaches the service checks for null first, so the panel still
    /// renders without one.
    /// </summary>
    private McNeelUpdateService m_update_service;
    System.Drawing.Image m_update_image = Flamingo.Properties.Resources.UpToDate;
    System.Timers.Timer m_update_timer;
    private StabilityLevelDescription m_selected_stability_item;
    /// <summary>
    /// These bracketed placeholders stay visible until a status supplies a value. Several of them
    /// are only overwritten when the status carries that field.
    /// </summary>
    string m_update_status_text = "[UpdateStatusText]";
    string m_downloading_text = "[DownloadingText]";
    string m_available_version_text = "[AvailableVersionText]";
    string m_last_check_date_text = "[LastCheckDateText]";
    string m_installer_filename_text = "[InstallerFilenameText]";
    string m_percent_downloaded_text = "[PercentDownloadedText]";
    double m_percent_downloaded;
    string m_download_host_text = "[DownloadHostText]";


    /// <summary>
    /// Call once before the view is shown. A second call would append the stability items again.
    /// </summary>
    public void Initialize(McNeelUpdateService updateService)
    {
      m_update_service = updateService;

      // A beta build lists no service-release items, and shows the frequency panel only when daily
      // builds are enabled. A null service falls into the else branch, like a release build.
      if (m_update_service != null && m_update_service.IsBeta)
      {
        UpdateFrequencyVisible = (m_update_service != null && m_update_service.DailyBuildsEnabled);
      }
      else
      {
        StabilityItemsCollection.Add(new StabilityLevelDescription(McNeelUpdateClient.StabilityLevel.ServiceRelease, Localization.LocalizeString("Service Release", this, 278)));
        StabilityItemsCollection.Add(new StabilityLevelDescription(McNeelUpdateClient.StabilityLevel.ServiceReleaseCandidate, Localization.LocalizeString("Service Release Candidate", this, 279)));
        UpdateFrequencyVisible = true;
      }

      // Weekly is offered in every configuration, after any service-release items.
      StabilityItemsCollection.Add(new StabilityLevelDescription(McNeelUpdateClient.StabilityLevel.Weekly, Localization.LocalizeString("Weekly", this, 292)));
      
      // Without a service the level is taken as the enum's zero value, which is only used in the
      // daily check below.
      var min_stability_level = (m_update_service == null)
        ? (McNeelUpdateClient.StabilityLevel)0
        : m_update_service.MinimumStabilityLevel;

      // The daily items also appear when the stored level is already service-release daily. This
      // keeps the saved choice selectable after daily builds are turned off.
      if (m_update_service != null && (m_update_service.DailyBuildsEnabled || min_stability_level == McNeelUpdateClient.StabilityLevel.ServiceReleaseDaily))
      {
        StabilityItemsCollection.Add(new StabilityLevelDescription(McNeelUpdateClient.StabilityLevel.ServiceReleaseDaily, Localization.LocalizeString("Service Release (Daily)", this, 280)));
        StabilityItemsCollection.Add(new StabilityLevelDescription(McNeelUpdateClient.StabilityLevel.Daily, Localization.LocalizeString("Trunk (Daily)", this, 281)));
      }

      // This must follow the list being filled, because selection searches the list for the stored
      // level.
      UpdateStabilityLevel();
      UpdateStatus();
    }

    /// <summary>
    /// Stops polling when the view goes away so the timer no longer refreshes a panel that is not
    /// shown.
    /// </summary>
    public void OnUnloaded()
    {
      StopUpdateTimer();
      // The refresh inside StopUpdateTimer may start a new timer; release it without refreshing.
      if (m_update_timer != null)
      {
        m_update_timer.Enabled = false;
        m_update_timer.Dispose();
        m_update_timer = null;
      }
    }

    /// <summary>
    /// Resets the transient flags first, then fills the labels for exactly one of three cases:
    /// update ready, downloading, or up to date. A null status takes an early exit instead.
    /// </summary>
    private void SetLabelsFromStatus(McNeelUpdateClient.ProductUpdateStatus status)
    {
      InstallInstructionsVisible = false;
      PercentDownloadedVisible = false;
      LastCheckedVisible = true;
      PercentDownloadedText = String.Empty;

      var version_prefix = Localization.LocalizeString("Version ", this, 282);
      
      // A null status means no service or no answer. Returning here skips the timer, so polling
      // ends.
      if (status == null)
      {
        UpdateStatusText = Localization.LocalizeString("The McNeel Update Service is unavailable", this, 283);
        UpdateImage = Resources.UpdateError;
        DownloadingVisible = false;
        return;
      }

      // Ready-to-install is tested before downloading, so a status reporting both shows the ready
      // state.
      if (status.IsUpdateAvailable)
      {
        UpdateStatusText = Localization.LocalizeString("A new version of Flamingo is ready to install.", this, 284);
        InstallInstructionsVisible = true;
        LastCheckedVisible = true;
        DownloadingText = Localization.LocalizeString("Downloaded:", this, 285);
        UpdateImage = Resources.UpdateAvailable;
      }
      else if (status.IsUpdateDownloading)
      {
        UpdateStatusText = Localization.LocalizeString("Downloading a new version of Flamingo now.", this, 286);
        PercentDownloadedVisible = DownloadingVisible = true;

        if(status.DownloadingVersion != null)
        {
          AvailableVersionText = version_prefix + status.DownloadingVersion;
        }
        
        DownloadingText = Localization.LocalizeString("Downloading:", this, 287);
        UpdateImage = Resources.UpdateDownloading;
        // The percentage line is filled only in the downloading branch. It was cleared above for
        // the other cases.
        SetPercentageString(status);
      }
      else
      {
        UpdateStatusText = Localization.LocalizeString("This Flamingo is up-to-date", this, 288);
        DownloadingVisible = PercentDownloadedVisible = false;
        UpdateImage = Resources.UpToDate;
      }

      // DateTime.MinValue marks a status that was never checked, so it shows the localized "Never"
      // rather than a year-one date.
      if (status.LastCheckDate == DateTime.MinValue)
      {
        LastCheckDateText = Localization.LocalizeString("Never", this, 289);
      }
      else
      {
        LastCheckDateText = status.LastCheckDate.ToString();
      }

      // When the status has no version, the previous text is kept rather than cleared.
      if (status.AvailableVersion != null)
      {
        AvailableVersionText = version_prefix + status.AvailableVersion;
      }

      if (!String.IsNullOrEmpty(status.InstallerPath))
      {
        InstallerFilenameText = System.IO.Path.GetFileName(status.InstallerPath);
      }

      if (status.LastCheckUri != null)
      {
        // Only the host part of the last check address is shown, inserted into the localized "From
        // {0}" pattern.
        DownloadHostText = string.Format(Localization.LocalizeString("From {0}", this, 22), status.LastCheckUri.Host);
      }

      // Any state other than ready-to-install keeps the one-second poll running, so the panel
      // follows download progress and notices a finished download.
      if (!status.IsUpdateAvailable)
        CreateUpdateTimer();
    }

    /// <summary>
    /// A status of 42.37 gives "42.4% downloaded" through the 0.0 format, and sets the progress
    /// value to 42.37.
    /// </summary>
    void SetPercentageString(McNeelUpdateClient.ProductUpdateStatus status)
    {
      if (status == null)
        return;

      PercentDownloadedText = String.Format(Localization.LocalizeString("{0:0.0}% downloaded", this, 290), status.DownloadPercentComplete);

      PercentDownloaded = status.DownloadPercentComplete;
    }


    // start checking the update status at a defined interval for progress updates
    void CreateUpdateTimer()
    {
      // An existing timer is re-enabled rather than replaced, so only one Elapsed handler is ever
      // attached.
      if (m_update_timer != null)
      {
        if (!m_update_timer.Enabled)
          m_update_timer.Enabled = true;
        return;
      }

      // Fires every 1000 ms until disabled, because AutoReset is true.
      m_update_timer = new Timer(1000);
      m_update_timer.Elapsed += OnUpdateTimerElapsed;
      m_update_timer.AutoReset = true;
      m_update_timer.Enabled = true;
    }

    /// <summary>
    /// Stop checking the update status.
    /// </summary>
    void StopUpdateTimer()
    {
      if (m_update_timer == null)
        return;

      // The timer is disabled and released before the refresh. The refresh may call
      // CreateUpdateTimer, which then builds a new timer instead of re-enabling this one.
      m_update_timer.Enabled = false;
      m_update_timer.Dispose();
      m_update_timer = null;
      UpdateStatus();
    }

    /// <summary>
    /// Check the update status.
    /// </summary>
    void OnUpdateTimerElapsed(object sender, ElapsedEventArgs e)
    {
      var status = m_update_service == null 
        ? null 
        : m_update_service.GetUpdateStatus();

      // The frequency choice is locked only while a download is in progress. Once it stops or the
      // status is unavailable, the choice unlocks and the timer is stopped; stopping also
      // refreshes the labels.
      UpdateFrequencyIsEnabled = status == null || !status.IsUpdateDownloading;

      if(UpdateFrequencyIsEnabled)
      {
        StopUpdateTimer();
      }
      else
      {
        UpdateStatus();
      }
    }

    /// <summary>
    /// Fetches a fresh status on every call; nothing is cached between calls.
    /// </summary>
    void UpdateStatus()
    {
      var status = m_update_service == null
        ? null
        : m_update_service.GetUpdateStatus();

      SetLabelsFromStatus(status);
    }


    void UpdateStabilityLevel()
    {
      // without an update service select the first item
      if (m_update_service == null)
      {
        if (StabilityItemsCollection.Count > 0)
          SelectedStabilityItem = StabilityItemsCollection[0];
        return;
      }

      // select last used stability level
      var stability_level = m_update_service.MinimumStabilityLevel;
      // Selects the first list entry whose level equals the service's stored minimum. Assigning it
      // writes the same level back to the service.
      foreach(var item in StabilityItemsCollection.Where(item => stability_level == item.StabilityLevel))
      {
        SelectedStabilityItem = item;
        return;
      }

      // A stored level that no list item matches leaves the selection empty, and the service
      // setting is left untouched.
      SelectedStabilityItem = null;
    }

    #region Commands
    /// <summary>
    /// Only asks the service to check. The labels update the next time the status is read, by the
    /// timer or another refresh.
    /// </summary>
    public void CheckNowLinkClicked()
    {
      if (m_update_service == null)
        return;
      m_update_service.ManualCheckForUpdates();
    }
    #endregion

    #region Settings

    public ObservableCollection<StabilityLevelDescription> StabilityItemsCollection
    {
      get { return m_stability_items_collection; }
      set
      {
        // Replacing the collection raises a change for the list only. The current selection is not
        // re-validated against the new items.
        m_stability_items_collection = value;
        RaisePropertyChanged(() => StabilityItemsCollection);
      }
    }
    
    public StabilityLevelDescription SelectedStabilityItem
    {
      get { return m_selected_stability_item; }
      set
      {
        // Reassigning the current item is ignored, so a repeated selection causes no notification
        // and no write to the service.
        if (value == m_selected_stability_item)
          return;
        m_selected_stability_item = value;
        RaisePropertyChanged(() => SelectedStabilityItem);

        // Clearing the selection to null never changes the service's stored level.
        if(value != null && m_update_service != null)
          m_update_service.MinimumStabilityLevel = value.StabilityLevel;
      }
    }
    
    static string GetVisisbilityString(bool visible)
    {
      // WPF Visibility enum assumes enum names represent their WPF counterparts.
      return visible ? "Visible" : "Collapsed";
    }
    /// <summary>
    /// Only the exact, case-sensitive string "Visible" maps to true; "visible", "Hidden" or null
    /// all give false.
    /// </summary>
    static bool FromVisisiblityString(string value)
    {
      return GetVisisbilityString(true).Equals(value, StringComparison.Ordinal);
    }
    /// <summary>
    /// Returns the hyperlink text "check for updates now". 
    /// </summary>
    public string HyperLinkText 
    {
      get { return Localization.LocalizeString("Check now...", 297); }
    }
    
    /// <summary>
    /// False while a download is in progress, set from the timer handler.
    /// </summary>
    public bool UpdateFrequencyIsEnabled
    {
      get { return m_update_frequency_is_enabled; }
      set { SetProperty(() => UpdateFrequencyIsEnabled, value, ref m_update_frequency_is_enabled); }
    }

    public bool UpdateFrequencyVisible
    {
      get { return m_update_frequency_visible; }
      set
      {
        // Each boolean visibility is paired with a string form. A real change raises notifications
        // for both, so bindings to either form stay in step.
        if(SetProperty(() => UpdateFrequencyVisible, value, ref m_update_frequency_visible))
          RaisePropertyChanged(() => UpdateFrequencyVisiblility);
      }
    }
    
    /// <summary>
    /// Returns the current visibility of the update frequency panel as a WPF visibility string.
    /// </summary>
    public string UpdateFrequencyVisiblility
    {
      get { return GetVisisbilityString(UpdateFrequencyVisible); }
      set { UpdateFrequencyVisible = FromVisisiblityString(value); }
    }


    public string InstallInstructionsVisiblility
    {
      get { return GetVisisbilityString(InstallInstructionsVisible); }
      set { InstallInstructionsVisible = FromVisisiblityString(value); }
    }

    public bool InstallInstructionsVisible
    {
      get { return m_install_instructions_visible; }
      set
      {
        if (SetProperty(() => InstallInstructionsVisible, value, ref m_install_instructions_visible))
          RaisePropertyChanged(() => InstallInstructionsVisiblility);
      }
    }
    
    public string PercentDownloadedVisiblility
    {
      get { return GetVisisbilityString(PercentDownloadedVisible); }
      set { PercentDownloadedVisible = FromVisisiblityString(value); }
    }

    public bool PercentDownloadedVisible
    {
      get { return m_percent_downloaded_visible; }
      set
      {
        if (SetProperty(() => PercentDownloadedVisible, value, ref m_percent_downloaded_visible))
          RaisePropertyChanged(() => PercentDownloadedVisiblility);
      }
    }
    
    public string DownloadingVisiblility
    {
      get { return GetVisisbilityString(DownloadingVisible); }
      set { DownloadingVisible = FromVisisiblityString(value); }
    }
    
    public bool DownloadingVisible
    {
      get { return m_downloading_visible; }
      set
      {
        if (SetProperty(() => DownloadingVisible, value, ref m_downloading_visible))
          RaisePropertyChanged(() => DownloadingVisiblility);
      }
    }

    public string LastCheckedVisiblility
    {
      get { return GetVisisbilityString(LastCheckedVisible); }
      set { LastCheckedVisible = FromVisisiblityString(value); }
    }

    public bool LastCheckedVisible
    {
      get { return m_last_checked_visible; }
      set
      {
        if (SetProperty(() => LastCheckedVisible, value, ref m_last_checked_visible))
          RaisePropertyChanged(() => LastCheckedVisiblility);
      }
    }
    /// <summary>
    /// Returns an image which represents the current update status. 
    /// </summary>
    public System.Drawing.Image UpdateImage
    {
      get { return m_update_image; }
      set
      {
        // Compares references, so assigning the same resource image again raises no notification.
        if (value == m_update_image)
          return;
        m_update_image = value;
        RaisePropertyChanged(() => UpdateImage);
      }
    }
    

    /// <summary>
    /// Keeps null out of bound text, so a null assignment reads back as an empty string.
    /// </summary>
    static string GetString(string s)
    {
      return s ?? String.Empty;
    }

    public string UpdateStatusText
    {
      get { return GetString(m_update_status_text); }
      set { SetProperty(() => UpdateStatusText, value, ref m_update_status_text); }
    }
    
    
    /// <summary>
    /// Returns a string label for New version downloaded|downloading|last checked: 
    /// </summary>
    public string DownloadingText
    {
      get { return GetString(m_downloading_text); }
      set { SetProperty(() => DownloadingText, value, ref m_downloading_text); }
    }

    public string AvailableVersionText
    {
      get { return GetString(m_available_version_text); }
      set { SetProperty(() => AvailableVersionText, value, ref m_available_version_text); }
    }

    public string LastCheckDateText
    {
      get { return GetString(m_last_check_date_text); }
      set { SetProperty(() => LastCheckDateText, value, ref m_last_check_date_text); }
    }

    public string InstallerFilenameText
    {
      get { return GetString(m_installer_filename_text); }
      set { SetProperty(() => InstallerFilenameText, value, ref m_installer_filename_text); }
    }

    public string PercentDownloadedText
    {
      get { return GetString(m_percent_downloaded_text); }
      set { SetProperty(() => PercentDownloadedText, value, ref m_percent_downloaded_text); }
    }

    public double PercentDownloaded
    {
      // Clamped to 0–100 both on write and on read. A status reporting 120 is stored and shown as
      // 100, and -5 becomes 0.
      get { return Math.Max(0,Math.Min(100,m_percent_downloaded)); }
      set { SetProperty(() => PercentDownloaded, Math.Max(0, Math.Min(100, value)), ref m_percent_downloaded); }
    }

    public string DownloadHostText
    {
      get { return GetString(m_download_host_text); }
      set { SetProperty(() => DownloadHostText, value, ref m_download_host_text); }
    }

    #endregion
    
  }
}
