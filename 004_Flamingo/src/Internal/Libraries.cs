/*
 * Downloads the Flamingo library installer, shows its progress, runs it and afterwards migrates
 * user content. Load fetches the library list, starts an asynchronous download and opens a
 * progress window. The progress and completion handlers update that window, start the installer
 * and, when it exits, close the window and begin MigrateCustomContent. The static fields carry
 * this state between Load, those handlers and Rhino's Closing and Idle events. OutputDirectory
 * supplies the per-language target folders, and Download launches a separate updater program.
 */
using System;
using Rhino;
using Rhino.UI;
using System.Net;
using System.Windows;
using System.Diagnostics;
using System.ComponentModel;

using Application = System.Windows.Application;
// System.Windows has a Localization class too.
using Localization = Rhino.UI.Localization;

namespace Flamingo.Internal
{
  internal static class Libraries
  {
    /// <summary>
    /// Set on the first Load call so later calls return at once; it is reset only when starting the
    /// download fails, which allows a retry.
    /// </summary>
    static bool g_load_called;
    /// <summary>
    /// Non-null only while a download is being set up or running; the paths that end a download
    /// dispose it and set it to null.
    /// </summary>
    static DownloadLibraries g_download_libraries;
    /// <summary>
    /// Current progress or warning window; its Closing handler sets this back to null, so a
    /// non-null value means the window has not closed.
    /// </summary>
    static Windows.Wpf.DownloadLibrariesProgressWindow g_progress_window;
    /// <summary>
    /// Installer process started after the download completes; cleared by its Exited handler.
    /// </summary>
    static Process g_installer_process;

    internal static void Load()
    {
      if (g_load_called)
        return;

      g_load_called = true;

      string output_dir_libraries, output_dir_materials, output_dir_plants;
      OutputDirectory(out output_dir_libraries, out output_dir_materials, out output_dir_plants);

      // LingoId is the Id/Name of the current culture
      int languageId = UI.Help.LanguageId(Settings.LanguageId, UI.FlamingoHelp.SupportedLanguages);

      Log.WriteLine("Libraries.Load() get libraries XML file");

      // Requests the library list with the arguments 5 and the language id; an invalid result ends
      // Load after disposing the object.
      g_download_libraries = new DownloadLibraries(5, languageId);
      if (!g_download_libraries.IsValid)
      {
        Log.WriteLine("Libraries.Load() !g_download_libraries.IsValid");

        // On a web error, when the local libraries look incomplete, the no-libraries window is
        // deferred to the next idle event rather than shown during Load.
        if (g_download_libraries.WebException && !LibrariesExist(output_dir_materials, output_dir_plants))
          RhinoApp.Idle += IdleShowNoLibrariesWindow;

        g_download_libraries.Dispose();
        g_download_libraries = null;
        return;
      }

      // Handlers are attached only once the list is valid; the Closing handler lets a running
      // download be cancelled when Rhino exits.
      RhinoApp.Closing += RhinoAppClosing;
      g_download_libraries.DownloadProgressChanged += DownloadProgressChanged;
      g_download_libraries.DownloadFileCompleted += DownloadFileCompleted;

      Log.WriteLine("Libraries.Load() call DownloadInstallerAsync");

      DownloadLibraries.DownloadResult result = g_download_libraries.DownloadInstallerAsync(false);
      
      switch (result)
      {
          case DownloadLibraries.DownloadResult.Success:
              Log.WriteLine("Libraries.Load() DownloadInstallerAsync started successfully so display progress window");
              // Only a download that actually started gets a progress window; the
              // PreviouslyDownloaded and NoConnection results keep the object and handlers but
              // show nothing.
              CreaetProgressWindow(false);
              break;

          case DownloadLibraries.DownloadResult.PreviouslyDownloaded:
              Log.WriteLine("Libraries.Load() DownloadInstallerAsync DownloadLibraries.DownloadResult.PreviouslyDownloaded");
              // Does nothing
              break;

          case DownloadLibraries.DownloadResult.NoConnection:
              Log.WriteLine("Libraries.Load() DownloadInstallerAsync DownloadLibraries.DownloadResult.NoConnection");
              // Does nothing
              break;

          default:
              Log.WriteLine("Libraries.Load() DownloadInstallerAsync Some error occurred so clean up and bail");
              // Any other result undoes Load: the flag is reset so Load can run again, and the
              // download object and the Closing handler are released.
              g_load_called = false;
              g_download_libraries.Dispose();
              g_download_libraries = null;
              RhinoApp.Closing -= RhinoAppClosing;
              break;
      }

      Log.WriteLine("Libraries.Load() Done");
    }

    static void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      // Exceptions are logged and not rethrown, because this runs as the download's event handler.
      try
      {
        Log.WriteLine("Libraries.DownloadProgressChanged()");

        if (g_progress_window != null)
        {
          Log.WriteLine("Libraries.DownloadProgressChanged() g_progress_window.SetProgress");
          g_progress_window.SetProgress(e.ProgressPercentage);

          Log.WriteLine("Libraries.DownloadProgressChanged() g_progress_window.SetMessageText");
          // The n0 format prints whole numbers with group separators, for example "1,048,576 Bytes
          // of 4,194,304 received." under an English culture.
          g_progress_window.SetMessageText(string.Format(
              Localization.LocalizeString("{0:n0} Bytes of {1:n0} received.", 23),
              e.BytesReceived, e.TotalBytesToReceive));
        }

        Log.WriteLine("Libraries.DownloadProgressChanged() Done");
      }
      catch (Exception ex)
      {
        Log.WriteLine(ex.Message);
        Log.WriteLine(ex.StackTrace);
      }
    }

    static void DownloadFileCompleted(object sender, EventArgs e)
    {
      Log.WriteLine("Libraries.DownloadFileCompleted()");
      // Returns early when the download was already cancelled and disposed before this event
      // arrived.
      if (g_download_libraries == null)
      {
        Log.WriteLine("Libraries.DownloadFileCompleted() g_download_libraries == null");
        Log.WriteLine("Libraries.DownloadFileCompleted() Done");
        return;
      }

      Log.WriteLine("Libraries.DownloadFileCompleted() 1...");

      // The installer is started before the download object is disposed; the returned process may
      // be null.
      g_installer_process = g_download_libraries.RunDownloadedInstaller(true, false);
      g_download_libraries.Dispose();
      g_download_libraries = null;

      // Now that the download completed uncbind the function to prevent unexpected calls when the
      // user closes Rhino while the installer is still running
      RhinoApp.Closing -= RhinoAppClosing;

      Log.WriteLine("Libraries.DownloadFileCompleted() 2...");

      // The installer is waited on only while it is still running and the progress window is
      // visible. Otherwise the window is closed at once and no user-content copy starts from here.
      if (g_installer_process != null && !g_installer_process.HasExited && g_progress_window != null && g_progress_window.Visibility == Visibility.Visible)
      {
        Log.WriteLine("Libraries.DownloadFileCompleted() 2a...");
        // When the installer exits, this closes any remaining window, clears the process field and
        // starts the content migration.
        g_installer_process.Exited += delegate(object exsender, EventArgs args)
        {
          Log.WriteLine("Libraries.DownloadFileCompleted() 2a1...");
          // stop displaying the window if the user hasn't already done so
          CancelDownload(exsender, args);
          g_installer_process = null;

          Log.WriteLine("Libraries.DownloadFileCompleted() 2a2...");
          CopyUserContent();
        };
        Log.WriteLine("Libraries.DownloadFileCompleted() 2b...");
        // Process.Exited is raised only when EnableRaisingEvents is true, so the handler above
        // depends on this line.
        g_installer_process.EnableRaisingEvents = true;

        Log.WriteLine("Libraries.DownloadFileCompleted() 2c...");
        g_progress_window.ShowInstallingMessage();
      }
      else
      {
        Log.WriteLine("Libraries.DownloadFileCompleted() 3...");
        CloseProgressWindow();
      }

      Log.WriteLine("Libraries.DownloadFileCompleted() Done");
    }

    /// <summary>
    /// Handles an already-disposed download, so after completion it only closes the window and
    /// unhooks Closing.
    /// </summary>
    static void CancelDownload(object sender, EventArgs e)
    {
      if (g_download_libraries != null)
      {
        g_download_libraries.CancelDownload();
        g_download_libraries.Dispose();
        g_download_libraries = null;
      }

      CloseProgressWindow();

      RhinoApp.Closing -= RhinoAppClosing;
    }

    /// <summary>
    /// Acts only while a download is still running and its progress window is visible.
    /// </summary>
    static void RhinoAppClosing(object sender, EventArgs e)
    {
      if (g_download_libraries == null || g_progress_window == null || g_progress_window.Visibility != Visibility.Visible)
        return;

      // Create a new non-owned window to inform the user that the current window will be canceled and
      // no new content will be downloaded.
      CloseProgressWindow();
      // Passing true shows the notification-dialog form of the window.
      CreaetProgressWindow(true);

      CancelDownload(sender, e);
    }

    static void IdleShowNoLibrariesWindow(object sender, EventArgs e)
    {
      // Unsubscribes first, so the dialog is shown on the first idle event only.
      RhinoApp.Idle -= IdleShowNoLibrariesWindow;
      var no_libraries = new ViewModels.NoLibraries();
      no_libraries.ShowDialog("NoLibrariesWindow");
    }

    static void CopyUserContent()
    {
      // Migration is skipped once its setting records a completed run.
      if (MigrateCustomContent.PreviouslyMigrated)
        return;

      var migrate_content = new MigrateCustomContent();
      migrate_content.MigrateAsync();

    }

    /// <summary>
    /// Libraries count as present when materials has at least 10 subfolders and plants at least 3;
    /// for example, 12 and 2 gives false.
    /// </summary>
    static bool LibrariesExist(string materialsDirectory, string plantsDirectory)
    {
      string[] materials_folders = System.IO.Directory.GetDirectories(materialsDirectory);
      string[] plants_folders = System.IO.Directory.GetDirectories(plantsDirectory);

      return materials_folders.Length >= 10 && plants_folders.Length > 2;
    }

    static void CreaetProgressWindow(bool warningDialog)
    {
      // Make sure the user wants to see status windows
      if ((FlamingoStartUp.GetStartUpOptions() & FlamingoStartUp.StartUpOptions.LibraryProgress) == 0)
        return;

      var wnd = new Windows.Wpf.DownloadLibrariesProgressWindow();

      // Clearing the field when the window closes keeps it from pointing at a closed window.
      wnd.Closing += delegate(object sender, System.ComponentModel.CancelEventArgs args) { g_progress_window = null; };
      wnd.CancleDownload += CancelDownload;

      if (warningDialog)
        wnd.ShowNotificationDialog();
      else
      {
        wnd.ShowNotificationWindow(Localization.LocalizeString("Downloading Flamingo nXt libraries...", 90));
      }

      g_progress_window = wnd;
    }

    static void CloseProgressWindow()
    {
      // Copied to a local so that, if the Closing handler sets the field to null, the invoked
      // lambda still uses the same window.
      var wnd = g_progress_window;
      if (wnd == null)
        return;

      // The visibility check and Close are marshalled to the window's dispatcher because download
      // and process events may arrive on other threads.
      wnd.Dispatcher.Invoke(new Action(() =>
      {
        if (wnd.Visibility == Visibility.Visible)
          wnd.Close();
      }));
    }

    /// <summary>
    /// Builds CommonApplicationData\McNeel\Flamingo nXt\libraries\&lt;culture&gt;, where culture is
    /// the lowercased name of the chosen language (for example en-us). Localized Materials and
    /// Plants subfolders are added beneath it, and each missing folder is created.
    /// </summary>
    public static bool OutputDirectory(out string libraries, out string materials, out string plants)
    {
      string out_dir = null;
      // All three outputs start as null, so they have a value even if an exception skips their
      // assignment.
      libraries = materials = plants = out_dir;

      out_dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      out_dir = System.IO.Path.Combine(out_dir, "McNeel");
      out_dir = System.IO.Path.Combine(out_dir, "Flamingo nXt");
      out_dir = System.IO.Path.Combine(out_dir, "libraries");

      try
      {
        if (!System.IO.Directory.Exists(out_dir))
          System.IO.Directory.CreateDirectory(out_dir);

        var culture = new System.Globalization.CultureInfo(
            UI.Help.LanguageId(Settings.LanguageId, UI.FlamingoHelp.SupportedLanguages));
        
        libraries = System.IO.Path.Combine(out_dir, culture.Name.ToLower(new System.Globalization.CultureInfo("en-us")));

        materials = System.IO.Path.Combine(libraries, Localization.LocalizeString("Materials", 91));
        if (!System.IO.Directory.Exists(materials))
          System.IO.Directory.CreateDirectory(materials);

        plants = System.IO.Path.Combine(libraries, Localization.LocalizeString("Plants", 92));
        if (!System.IO.Directory.Exists(plants))
          System.IO.Directory.CreateDirectory(plants);
      }
      catch (Exception e)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(e);
      }

      // out_dir is set before the try, so false in practice means an exception left materials or
      // plants null.
      return !(string.IsNullOrWhiteSpace(out_dir) || string.IsNullOrWhiteSpace(materials) || string.IsNullOrWhiteSpace(plants));
    }

    // Option where Flamingo executes the installer has been removed
    // This function on executes the Flamingo Update Manager
    internal static bool Download(bool quietly)
    {
      // LingoId is the Id/Name of the current culture
      int languageId = UI.Help.LanguageId(Settings.LanguageId, UI.FlamingoHelp.SupportedLanguages);

      string dir = System.IO.Path.GetDirectoryName(typeof(Libraries).Assembly.Location);

      if (string.IsNullOrWhiteSpace(dir))
        return false;

      // The updater program is expected in the same folder as this assembly.
      string file = System.IO.Path.Combine(dir, "UpdateFlamingoLibraries.exe");

      if (!System.IO.File.Exists(file))
      {
        if (!quietly)
          RhinoApp.WriteLine(
            string.Format(Localization.LocalizeString("The \"{0}\" executable is missing, unable to start download.", 93), file));
        return false;
      }

      // For a language id of 1033 the arguments are "MajorVersion=5 locale=1033 overwrite=False
      // EnableLogging=false", since bool.ToString gives "False".
      ProcessStartInfo info = new ProcessStartInfo(file, 
        "MajorVersion=5" +
        " locale=" + languageId.ToString() + 
        " overwrite=" + false.ToString() + 
        " EnableLogging=false");
      info.CreateNoWindow = true;
      info.ErrorDialog = false;
      info.UseShellExecute = false;
      // Runs without a window and without shell execution; Process.Start can return null, which
      // the following lines check.
      Process p = Process.Start(info);

      if (p == null && !quietly)
        RhinoApp.WriteLine(Localization.LocalizeString("Unable to start the \"{0}\" command.", 94), file);
      else if (p != null && !quietly)
        RhinoApp.WriteLine(Localization.LocalizeString("Library installer download has started", 95));

      // Returns true once a process starts; it does not wait for the download to finish.
      return p != null;
    }
  }
}
