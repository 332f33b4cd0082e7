/*
 * Backs a splash window. It picks a localized HTML page from the Splash folder beside the
 * assembly, takes the window title from that page's title tag, and exposes the page as a file URI
 * to navigate to. The constructor sets everything in order. The "show splash" choice is written
 * back to the application settings whenever it changes.
 */
using System;
using System.Globalization;
using System.IO;
using Flamingo.ViewModel;
using Rhino.ApplicationSettings;
using Rhino.PlugIns;

namespace Flamingo.ViewModels
{
  class Splash : BaseViewModel
  {
    string m_html_file;
    int m_svn_revision;
    string m_title = FlamingonXtPlugIn.Instance.Name;
    bool m_show_splash = true; 

    public Splash()
    {
      SvnRevision = FlamingoBuildConstants.SVN_VERSION;
      NavigateToFile = GetLocalHtmlFileName();
      // Loads the saved preference. Because the field starts true, a saved false counts as a
      // change and is written back unchanged.
      ShowSplash = Settings.ShowSplashWindow;
    }

    /// <summary>
    /// A culture named fr-FR looks for fr-fr-splash.html. A missing file or a culture identifier
    /// that CultureInfo rejects falls back to en-us-splash.html.
    /// </summary>
    public string GetLocalHtmlFileName()
    {
      string currentDirectory = System.IO.Path.GetDirectoryName(GetType().Assembly.Location);
      if (currentDirectory == null)
        return string.Empty;
      string directory = System.IO.Path.Combine(currentDirectory, @"Splash");
      string defaultFile = System.IO.Path.Combine(directory, @"en-us-splash.html");
      try
      {
        CultureInfo ci = new CultureInfo(AppearanceSettings.LanguageIdentifier);

        string file = System.IO.Path.Combine(directory, ci.Name.ToLower() + @"-splash.html");
        return File.Exists(file) ? file : defaultFile;
      }
      catch (Exception)
      {
        return defaultFile;
      }
    }

    /// <summary>
    /// Takes the text between the first title tags, ignoring case:
    /// "&lt;TITLE&gt;Welcome&lt;/title&gt;" gives "Welcome". A missing file, missing tags or a read
    /// error gives null.
    /// </summary>
    static string GetTitle(string fileName)
    {
      const string title_tag = @"<title>";
      const string end_title_tag = @"</title>";

      try
      {
        if (!File.Exists(fileName))
          return null;

        string s = File.ReadAllText(fileName);

        int start = s.IndexOf(title_tag, StringComparison.OrdinalIgnoreCase);
        if (start < 0)
          return null;

        start += title_tag.Length;
        var end = s.IndexOf(end_title_tag, start, StringComparison.OrdinalIgnoreCase);
        // IndexOf returns -1 when the closing tag is missing, and -1 is below start.
        if (end < start)
          return null;

        return s.Substring(start, end - start);
      }
      catch(Exception)
      {
        return null;
      }
    }

    public string Title
    {
      get { return m_title; }
      set { SetProperty(() => Title, value, ref m_title); }
    }

    string NavigateToFile
    {
      get { return m_html_file ?? string.Empty; }
      set
      {
        // An unchanged path does nothing, so the file is not read again.
        if (!SetProperty(() => NavigateToFile, value, ref m_html_file))
          return;
        if (string.IsNullOrEmpty(value) || !File.Exists(value))
        {
          NavigateToUri = null;
        }
        else
        {
          var title = GetTitle(value);
          // An empty or missing title keeps the current one, which starts as the plug-in name.
          if(!string.IsNullOrEmpty(title))
          {
            Title = title;
          }
          // The local path is turned into a file URI by prefixing the scheme.
          NavigateToUri = new Uri(@"file:///" + value);
        }
        // NavigateToUri has a private setter without notification, so its change is raised here
        // after both branches.
        RaisePropertyChanged(() => NavigateToUri);
      }
    }
    
    public Uri NavigateToUri { get; private set; }

    public bool ShowSplash
    {
      get { return m_show_splash; }
      set
      {
        // Settings are written only on a real change.
        if (!SetProperty(() => ShowSplash, value, ref m_show_splash))
          return;

        Settings.ShowSplashWindow = value;
      }
    }

    public int SvnRevision
    {
      get { return m_svn_revision; }
      set { SetProperty(() => SvnRevision, value, ref m_svn_revision); }
    }
  }
}
