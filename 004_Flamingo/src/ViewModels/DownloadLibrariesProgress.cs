/*
 * Drives a library-download dialog that has three exclusive modes: progress with a caption,
 * progress with a warning, and an installing view. Each Show method sets all four visibility
 * strings together, so exactly the intended panes appear, and relabels the button to match. The
 * dialog sets Progress and MessageText separately.
 */
using System;
using Flamingo.ViewModel;
using Rhino.UI;

namespace Flamingo.ViewModels
{
  class DownloadLibrariesProgress : BaseViewModel
  {
    /// <summary>
    /// All panes start visible until one of the Show methods picks a mode.
    /// </summary>
    string m_progress_visibility = "Visible";
    string m_caption_visibility = "Visible";
    string m_warning_visibility = "Visible";
    string m_installing_visibility = "Visible";
    string m_message_text = Localization.LocalizeString("Download progress", 105);
    string m_cancel_button_text = Localization.LocalizeString("Cancel", 158);
    int m_progress;

    /// <summary>
    /// Progress mode with the caption: hides the warning and installing panes.
    /// </summary>
    public void ShowNotifications()
    {
      CaptionVisibility = "Visible";
      ProgressVisibility = "Visible";
      WarningVisibility = "Collapsed";
      InstallingVisibility = "Collapsed";
      CancelButtonText = Localization.LocalizeString("Cancel", 96);
    }

    /// <summary>
    /// Same as the caption mode, but the warning text replaces the caption.
    /// </summary>
    public void ShowWarnings()
    {
      WarningVisibility = "Visible";
      ProgressVisibility = "Visible";
      CaptionVisibility = "Collapsed";
      InstallingVisibility = "Collapsed";
      CancelButtonText = Localization.LocalizeString("Cancel", 97);
    }

    /// <summary>
    /// Hides every progress pane and turns the button into Close, as cancelling no longer applies.
    /// </summary>
    public void ShowInstalling()
    {
      InstallingVisibility = "Visible";
      WarningVisibility = "Collapsed";
      CaptionVisibility = "Collapsed";
      ProgressVisibility = "Collapsed";
      CancelButtonText = Localization.LocalizeString("Close", 98);
    }

    #region Properties
    public string ProgressVisibility
    {
      get { return m_progress_visibility; }
      set { SetProperty(() => ProgressVisibility, value, ref m_progress_visibility); }
    }

    public string CaptionVisibility
    {
      get { return m_caption_visibility; }
      set { SetProperty(() => CaptionVisibility, value, ref m_caption_visibility); }
    }
    
    public string WarningVisibility
    {
      get { return m_warning_visibility; }
      set { SetProperty(() => WarningVisibility, value, ref m_warning_visibility); }
    }
    
    public string InstallingVisibility
    {
      get { return m_installing_visibility; }
      set { SetProperty(() => InstallingVisibility, value, ref m_installing_visibility); }
    }
    
    public string MessageText
    {
      get { return m_message_text; }
      set { SetProperty(() => MessageText, value, ref m_message_text); }
    }
    
    public string CancelButtonText
    {
      get { return m_cancel_button_text; }
      set { SetProperty(() => CancelButtonText, value, ref m_cancel_button_text); }
    }

    public int Progress 
    {
      get { return m_progress; }
      // Values are clamped before storing, so 150 becomes 100 and -3 becomes 0.
      set { SetProperty(() => Progress, Math.Max(0, Math.Min(100, value)), ref m_progress); }
    }

    #endregion
   
  }
}
