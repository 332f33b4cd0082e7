using System;
using System.Windows;

namespace Flamingo.Windows.Wpf
{
  /// <summary>
  /// The progress of the library download and install (Internal.Libraries), over the view model
  /// ViewModels.DownloadLibrariesProgress. Its button cancels the download, or closes the window
  /// once the install runs.
  /// </summary>
  public partial class DownloadLibrariesProgressWindow : Window
  {
    readonly ViewModels.DownloadLibrariesProgress m_view_model = new ViewModels.DownloadLibrariesProgress();
    bool m_installing;

    public DownloadLibrariesProgressWindow()
    {
      InitializeComponent();
      DataContext = m_view_model;
    }

    public event EventHandler CancleDownload;

    public void SetProgress(int percent)
    {
      m_view_model.Progress = percent;
    }

    public void SetMessageText(string text)
    {
      m_view_model.MessageText = text;
    }

    public void ShowInstallingMessage()
    {
      m_installing = true;
      m_view_model.ShowInstalling();
    }

    /// <summary>Shown with the warning that the download goes on in the background.</summary>
    public void ShowNotificationDialog()
    {
      m_view_model.ShowWarnings();
      Show();
    }

    public void ShowNotificationWindow(string message)
    {
      m_view_model.ShowNotifications();
      m_view_model.MessageText = message;
      Show();
    }

    void OnCancelClick(object sender, RoutedEventArgs e)
    {
      if (!m_installing && CancleDownload != null)
        CancleDownload(this, EventArgs.Empty);
      Close();
    }
  }
}
