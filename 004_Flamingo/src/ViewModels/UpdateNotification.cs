/*
 * Fills a notification that offers an available update. It formats the version into the message,
 * shows the install button only when an update is ready, and hands installation to the toolkit's
 * update service.
 */
using Flamingo.ViewModel;
using Rhino.UI;


namespace Flamingo.ViewModels
{
  class UpdateNotification : BaseViewModel
  {
    string m_intall_button_visibility = "Visible";
    string m_message_text = "update notification message";
    string m_installer_path = string.Empty;

    public void FromStatus(McNeelUpdateClient.ProductUpdateStatus status)
    {

      // The status must not be null; its AvailableVersion is inserted into the localized message.
      MessageText = string.Format(Localization.LocalizeString("Update to version {0} is available, would you like to install it?", 274), status.AvailableVersion);
      // The string values are the names of the WPF Visibility enum, for the view to bind to.
      IntallButtonVisibility = (status.IsUpdateAvailable) ? "Visible" : "Collapsed";
      InstallerPath = status.InstallerPath;
    }
    public string IntallButtonVisibility
    {
      get { return m_intall_button_visibility; }
      set { SetProperty(() => IntallButtonVisibility, value, ref m_intall_button_visibility); }
    }

    public string MessageText
    {
      get { return m_message_text; }
      set { SetProperty(() => MessageText, value, ref m_message_text); }
    }

    public string InstallerPath
    {
      get { return m_installer_path; }
      set { SetProperty(() => InstallerPath, value, ref m_installer_path); }
    }

    public void InstallButtonClick()
    {
      // Installation goes through Toolkit.UpdateService; no path is passed to it.
      Toolkit.UpdateService.InstallUpdates();
    }
  }
}
