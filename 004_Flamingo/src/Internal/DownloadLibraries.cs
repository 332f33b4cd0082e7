/*
 * Fetches a locale-specific XML manifest that names a library installer and its version, downloads
 * that installer asynchronously into a per-culture, per-version folder under common application
 * data, and runs it with MsiExec. DownloadLibrary reads the manifest's root "library" element.
 * DownloadLibraries builds the manifest URL and parses it, then loads the copy saved by the last
 * successful download to see whether the installer URL has changed. DownloadInstallerAsync writes
 * to a GUID-suffixed temp file; on completion it copies that file to the final name and saves the
 * manifest as the download log. Download flags and file names are shared with the WebClient
 * completion callback under one lock.
 */
#region Usings

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Rhino;
using Rhino.Runtime;
using Rhino.UI;

#endregion

namespace Flamingo.Internal
{
  /// <summary>
  /// Holds a parsed manifest; when the element or an attribute is missing the fields stay null, so
  /// IsValid is false. The document is kept so it can later be saved as the download log.
  /// </summary>
  class DownloadLibrary
  {
    readonly string m_version_number;
    readonly string m_installer_url;
    readonly XmlDocument m_document;

    /// <summary>
    /// Parsing stops at the first missing piece and the version is read first, so a manifest with a
    /// version but no installer attribute keeps the version yet is invalid.
    /// </summary>
    public DownloadLibrary(XmlDocument doc)
    {
      m_document = doc;
      if (doc == null)
        return;
      try
      {
        var root = doc.SelectSingleNode("library");
        if (root == null || root.Attributes == null)
          return;
        var version_xml_attribute = root.Attributes["version"];
        if (version_xml_attribute == null)
          return;
        m_version_number = version_xml_attribute.Value;
        var installer_xml_attribute = root.Attributes["installer"];
        if (installer_xml_attribute == null)
          return;
        m_installer_url = installer_xml_attribute.Value;
      }
      catch (Exception e)
      {
        DownloadLibraries.ReportException(e);
      }
    }

    public bool IsValid
    {
      get { return m_document != null && !string.IsNullOrWhiteSpace(m_version_number) && !string.IsNullOrWhiteSpace(m_installer_url); }
    }

    public string VersionNumber
    {
      get { return m_version_number; }
    }

    public string InstallerUrl
    {
      get { return m_installer_url; }
    }

    public XmlDocument Document
    {
      get { return m_document; }
    }
  }

  class DownloadLibraries : IDisposable
  {
    #region Ctor/Dtor

    /// <summary>
    /// The culture name is lowercased with the en-US culture (1033) so its casing does not depend
    /// on the current culture; locale 1031 gives "de-de", and major version 6 then gives
    /// ".../6.0/libraries/de-de-libraries.xml". The existing log is read after the manifest because
    /// its path and validity check depend on the downloaded manifest.
    /// </summary>
    public DownloadLibraries(int majorVersion, int locale)
    {
      try
      {
        var info = new CultureInfo(locale);
        m_culture_name = info.Name.ToLower(new CultureInfo(1033));
      }
      catch (Exception)
      {
        // A little bit of safety in case of user/system code page fiddling...
        m_culture_name = "en-us";
      }
      var xml_location = "https://files.vendor.example/flamingo/nxt/" + majorVersion + ".0/libraries/" + m_culture_name + "-libraries.xml";
      m_downloaded_library = new DownloadLibrary(ConstructorDownloadXml(xml_location));
      m_existing_library = ConstructorGetExistingLibrary();
    }

    /// <summary>
    /// Cancels and disposes any WebClient still held if Dispose was never called.
    /// </summary>
    ~DownloadLibraries()
    {
      DeleteWebClient();
    }

    public void Dispose()
    {
      DeleteWebClient();
    }
    #endregion

    #region Properties
    public bool IsValid
    {
      get { return m_downloaded_library != null && m_downloaded_library.IsValid; }
    }

    public string InstallerUrl
    {
      get
      {
        return m_downloaded_library == null ? string.Empty : m_downloaded_library.InstallerUrl;
      }
    }

    public string InstallerVersionNumber
    {
      get
      {
        return m_downloaded_library == null ? string.Empty : m_downloaded_library.VersionNumber;
      }
    }

    public string DownloadedFileName
    {
      get 
      {
        lock (m_lock)
        {
          return m_downloaded_file_name;
        }
      }
      set
      {
        lock (m_lock)
        {
          m_downloaded_file_name = value;
        }
      } 
    }

    /// <summary>
    /// These flags are set while the constructor loads the manifest; FileNotFound is also set when
    /// the local log file is absent.
    /// </summary>
    public bool FileNotFound { get; private set; }
    public bool WebException { get; private set; }
    public bool NoConnetionError { get; private set; }

    public bool IsDownloading
    {
      get
      {
        lock (m_lock)
        {
          return m_downloading;
        }
      }
      private set
      {
        lock (m_lock)
        {
          m_downloading = value;
        }
      }
    }

    public bool DownloadCompleted
    {
      get
      {
        lock (m_lock)
        {
          return m_downloaded;
        }
      }
      private set
      {
        lock (m_lock)
        {
          m_downloaded = value;
        }
      }
    }
    #endregion

    #region Public Methods
    public enum DownloadResult
    {
      Error = 0,
      Invalid = 1,
      FileNotFound = 2,
      NoConnection = 3,
      Success = 4,
      PreviouslyDownloaded = 5
    }

    /// <summary>
    /// The returned result reports whether the transfer started, not whether it finished;
    /// completion arrives through DownloadFileCompleted. When the manifest is invalid, the reason
    /// is ranked NoConnection first, then FileNotFound, then Invalid.
    /// </summary>
    public DownloadResult DownloadInstallerAsync(bool overwrite)
    {
      try
      {
        DeleteWebClient();
        DownloadCompleted = false;
        DownloadedFileName = string.Empty;
        IsDownloading = false;
        CleanUpPartialDownloads();
        if (!IsValid)
          return NoConnetionError ? DownloadResult.NoConnection : FileNotFound ? DownloadResult.FileNotFound : DownloadResult.Invalid;
        // A logged installer URL that differs from the current one means the .msi files in the
        // folder are from another installer, so they are deleted and the download is forced.
        if (m_existing_library != null && m_existing_library.IsValid && !m_existing_library.InstallerUrl.Equals(InstallerUrl, StringComparison.Ordinal))
        {
          DeleteMsiFilesInOutputDirecotry();
          overwrite = true;
        }
        var output_file_name = GetOutputFileName();
        lock (m_lock)
        {
          // Each attempt gets a fresh temp name, replacing the one set by GetOutputFileName.
          m_temp_file_name = output_file_name + "." + Guid.NewGuid();
        }
        if (File.Exists(output_file_name) && !overwrite)
        {
          DownloadedFileName = output_file_name;
          DownloadCompleted = true;
          IsDownloading = false;
          // The completed event is raised synchronously here with the output file name as sender,
          // so listeners handle a cached file the same way as a finished transfer.
          WebClientDownloadFileCompleted(output_file_name, EventArgs.Empty);
          return DownloadResult.PreviouslyDownloaded;
        }
        m_web_client = new WebClient();
        IsDownloading = true;
        WriteLine("Downloading");
        m_web_client.DownloadProgressChanged += WebClientDownloadProgressChanged;
        // The download counts as complete only if it was not cancelled, had no error and the temp
        // file was copied; otherwise the temp file is removed.
        m_web_client.DownloadFileCompleted += (sender, args) =>
        {
          DownloadCompleted = !args.Cancelled && args.Error == null && CopyTempFileAs(output_file_name);
          if (!DownloadCompleted)
            DeleteTempFileIfExists();
          IsDownloading = false;
          WebClientDownloadFileCompleted(output_file_name, args);
        };
        DebugWriteLine("Downloading from: " + InstallerUrl);
        m_web_client.DownloadFileAsync(new Uri(InstallerUrl), m_temp_file_name);
        return m_web_client.IsBusy ? DownloadResult.Success : DownloadResult.Error;
      }
      catch (Exception e)
      {
        ReportException(e);
        IsDownloading = false;
        return DownloadResult.Error;
      }
    }

    /// <summary>
    /// Removes temp files named like "x.msi.&lt;guid&gt;" that were last accessed at least 12 hours
    /// ago, leaving recent ones that may belong to a running download. The name is re-checked
    /// case-insensitively, and all errors are ignored.
    /// </summary>
    void CleanUpPartialDownloads()
    {
      try
      {
        var outputdir = OutputDirectory();
        if (!Directory.Exists(outputdir))
          return;
        var file_names = Directory.GetFiles(outputdir, "*.msi.*");
        foreach (var file_name in file_names)
        {
          if (!file_name.ToLower(CultureInfo.InvariantCulture).Contains(".msi."))
            continue;
          var file_date = File.GetLastAccessTime(file_name);
          if ((DateTime.Now - file_date).TotalHours < 12)
            continue;
          DeleteFileIfExists(file_name);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Cancels a busy transfer before disposing, then clears the field so a later call does
    /// nothing.
    /// </summary>
    void DeleteWebClient()
    {
      if (m_web_client == null)
        return;
      if (m_web_client.IsBusy)
        m_web_client.CancelAsync();
      m_web_client.Dispose();
      m_web_client = null;
    }

    public event DownloadProgressChangedEventHandler DownloadProgressChanged;
    public event EventHandler DownloadFileCompleted;

    public void CancelDownload()
    {
      DeleteWebClient();
      DeleteTempFileIfExists();
    }

    /// <summary>
    /// Throttles forwarding to at most one event per second: with events at 0, 400 and 1100 ms, the
    /// first and third are forwarded and the 400 ms one is dropped.
    /// </summary>
    void WebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      if (DownloadProgressChanged == null)
        return;
      // Preventing the DownLoadProgressChanged event from firing more often than every second.
      if (m_progress_tick_count == 0)
        m_progress_tick_count = Environment.TickCount;
      else if (Environment.TickCount - m_progress_tick_count < 1000)
        return;
      m_progress_tick_count = Environment.TickCount;
      DownloadProgressChanged(sender, e);
    }

    void WebClientDownloadFileCompleted(object sender, EventArgs e)
    {
      if (DownloadFileCompleted == null)
        return;
      DownloadFileCompleted(sender, e);
    }

    /// <summary>
    /// Runs MsiExec with -i to install or -x to uninstall, with -qn for no user interface. Returns
    /// null when the manifest is invalid, the downloaded file is missing or the launch fails;
    /// otherwise returns the process.
    /// </summary>
    public Process RunDownloadedInstaller(bool install, bool waitForInstallerToFinish)
    {
      Process installer_process = null;
      try
      {
        if (!IsValid)
          return null;
        if (string.IsNullOrWhiteSpace(DownloadedFileName) || !File.Exists(DownloadedFileName))
          return null;
        var process_start_info = new ProcessStartInfo("MsiExec")
        {
          Arguments = (install ? "-i \"" : "-x \"") + DownloadedFileName + "\" -qn",
          CreateNoWindow = true
        };
        DebugWriteLine("Launching installer: \"" + process_start_info.FileName + "\" with arguments: " + process_start_info.Arguments);
        installer_process = Process.Start(process_start_info);
        if (installer_process == null)
        {
          DebugWriteLine("Installer did not launch");
          return null;
        }
        var start_date_time = DateTime.Now;
        // Polls every 100 ms and gives up after 3 minutes, returning the still-running process.
        while (waitForInstallerToFinish && !installer_process.HasExited)
          // Wait for the installer to do its dirty job
        {
          Thread.Sleep(100);
          if ((DateTime.Now - start_date_time).TotalMinutes >= 3)
            break;
        }
        if (!installer_process.HasExited)
        {
          if (waitForInstallerToFinish)
            DebugWriteLine("Installer still running, but timed out");
          return installer_process;
        }
        if (installer_process.ExitCode == 0)
          DebugWriteLine("Installer ran successfully");
        else
          DebugWriteLine("Installer exited with code " + installer_process.ExitCode);
        return installer_process;
      }
      catch (Exception e)
      {
        ReportException(e);
        return installer_process;
      }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Loads the manifest straight from the URL with DTDs ignored. A web error sets WebException,
    /// and name resolution failure also sets NoConnetionError; every failure returns null, which
    /// yields an invalid DownloadLibrary.
    /// </summary>
    XmlDocument ConstructorDownloadXml(string url)
    {
      try
      {
        var document = new XmlDocument();
        using (var reader = XmlReader.Create(url, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
          document.Load(reader);
        return document;      
      }
      catch (WebException ex)
      {
        WebException = true;
        var status = ex.Status;
        if (status == WebExceptionStatus.NameResolutionFailure)
          // Remote name could not be resolved:
          NoConnetionError = true;
        return null;
      }
      catch (FileNotFoundException)
      {
        FileNotFound = true;
        return null;
      }
      catch (Exception e)
      {
        ReportException(e);
        return null;
      }
    }

    /// <summary>
    /// Reads download_log.xml from the output folder, which is only known once the downloaded
    /// manifest is valid. Only a valid parsed log is returned.
    /// </summary>
    DownloadLibrary ConstructorGetExistingLibrary()
    {
      if (!IsValid)
        return null;
      try
      {
        var document = new XmlDocument();
        using (var reader = XmlReader.Create(LogFileName(), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
          document.Load(reader);
        var download_library = new DownloadLibrary(document);
        return download_library.IsValid ? download_library : null;
      }
      catch (FileNotFoundException)
      {
        FileNotFound = true;
      }
      catch (Exception e)
      {
        ReportException(e);
      }
      return null;
    }

    public static void ReportException(Exception e)
    {
      HostUtils.ExceptionReport(e);
    }

    static void DebugWriteLine(string message)
    {
    }

    static void WriteLine(string message)
    {
      RhinoApp.WriteLine(message);
    }

    static void Write(string message)
    {
      RhinoApp.Write(message);
    }

    /// <summary>
    /// Caches the path on first use; the file name is the last segment of the installer URL, so
    /// ".../LibA.msi" becomes "&lt;output folder&gt;\LibA.msi".
    /// </summary>
    string GetOutputFileName()
    {
      if (!IsValid)
        return string.Empty;
      lock (m_lock)
      {
        if (!string.IsNullOrWhiteSpace(m_output_file_name))
          return m_output_file_name;
        if (!m_downloaded_library.IsValid)
          return string.Empty;
        var file_name = Path.GetFileName(m_downloaded_library.InstallerUrl);
        if (string.IsNullOrWhiteSpace(file_name))
          return string.Empty;
        var output_file_name = Path.Combine(OutputDirectory(), file_name);
        m_output_file_name = output_file_name;
        m_temp_file_name = output_file_name + "." + Guid.NewGuid();
        return m_output_file_name;
      }
    }

    /// <summary>
    /// Builds CommonApplicationData\Vendor\Flamingo
    /// nXt\Libraries\Installers\&lt;culture&gt;\&lt;version&gt; and creates it if needed; an
    /// invalid manifest gives an empty string.
    /// </summary>
    string OutputDirectory()
    {
      if (!IsValid)
        return string.Empty;
      var folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      folder = Path.Combine(Path.Combine(folder, "Vendor"), "Flamingo nXt");
      folder = Path.Combine(Path.Combine(folder, "Libraries"), "Installers");
      folder = Path.Combine(Path.Combine(folder, m_culture_name), InstallerVersionNumber);
      if (!Directory.Exists(folder))
        Directory.CreateDirectory(folder);
      return folder;
    }

    /// <summary>
    /// Deletes only the .msi files of the current culture and version folder, reporting any error.
    /// </summary>
    void DeleteMsiFilesInOutputDirecotry()
    {
      try
      {
        var folder = OutputDirectory();
        if (!Directory.Exists(folder))
          return;
        var files = Directory.GetFiles(folder, "*.msi");
        foreach (var file in files)
        {
          DeleteFileIfExists(file);
        }
      }
      catch (Exception e)
      {
        ReportException(e);
      }
    }

    /// <summary>
    /// Swallows every error so that cleanup never interrupts the caller.
    /// </summary>
    static void DeleteFileIfExists(string fileName)
    {
      try
      {
        if (File.Exists(fileName))
          File.Delete(fileName);
      }
      catch (Exception)
      {
      }
    }

    public void DeleteTempFileIfExists()
    {
      if (!string.IsNullOrEmpty(m_temp_file_name))
        DeleteFileIfExists(m_temp_file_name);
    }

    /// <summary>
    /// Under the lock, replaces the final file with the temp file and records it as
    /// DownloadedFileName. It then deletes the temp file and clears its name, so a later
    /// DeleteTempFileIfExists does nothing. Saving the manifest as the log lets the next
    /// construction treat this installer URL as the existing one. Errors are written to the command
    /// line and give false.
    /// </summary>
    bool CopyTempFileAs(string outputFileName)
    {
      try
      {
        lock (m_lock)
        {
          if (string.IsNullOrEmpty(m_temp_file_name) || !File.Exists(m_temp_file_name))
            return false;
          DeleteFileIfExists(outputFileName);
          File.Copy(m_temp_file_name, outputFileName, true);
          DebugWriteLine("File downloaded: " + outputFileName);
          DownloadedFileName = outputFileName;
          DeleteFileIfExists(m_temp_file_name);
          m_temp_file_name = string.Empty;
          LogDownload();
          return true;
        }
      }
      catch (Exception e)
      {
        WriteLine(e.Message);
        return false;
      }
    }

    string LogFileName()
    {
      return Path.Combine(OutputDirectory(), "download_log.xml");
    }

    /// <summary>
    /// Skips logging when there is no valid manifest document; save errors are reported but do not
    /// fail the download.
    /// </summary>
    void LogDownload()
    {
      if (m_downloaded_library == null || !m_downloaded_library.IsValid || m_downloaded_library.Document == null)
        return;
      try
      {
        var file_name = LogFileName();
        m_downloaded_library.Document.Save(file_name);
      }
      catch (Exception e)
      {
        ReportException(e);
      }
    }
    #endregion

    #region Globals

    /// <summary>
    /// Guards the flags and file names that the WebClient completion callback reads and writes.
    /// </summary>
    readonly object m_lock = new object();
    bool m_downloading;
    bool m_downloaded;
    readonly DownloadLibrary m_downloaded_library;
    readonly DownloadLibrary m_existing_library;
    string m_downloaded_file_name;
    string m_output_file_name;
    string m_temp_file_name;

    readonly string m_culture_name;
    WebClient m_web_client;
    /// <summary>
    /// Zero means no progress event has been forwarded yet.
    /// </summary>
    int m_progress_tick_count;
    #endregion
  }
}
