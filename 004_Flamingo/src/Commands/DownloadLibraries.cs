/*
 * Wraps a library download in a Rhino command and fetches a Flamingo library installer. The
 * command delegates to Flamingo.Internal.Libraries.Download and maps its result to Success or
 * Failure. DownloadLibraries first reads a language-specific XML descriptor whose root `library`
 * element supplies a version and an installer URL. Construct it before calling DownloadInstaller,
 * because an empty Installer makes that call fail. The installer downloads to a uniquely named
 * temp file, which is then copied to the target. The temp name and the two status flags are shared
 * under m_lock.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Globalization;

using Rhino;
using Rhino.UI;
using Rhino.Render;
using Rhino.Commands;
using Rhino.DocObjects;

using Flamingo;
using Flamingo.UI;

using Rhino.FileIO;

namespace Flamingo.Commands
{
  [System.Runtime.InteropServices.Guid("02c0f9c1-1c73-4923-b819-e3f3b3b0f5fa")]
  [Rhino.Commands.CommandStyle(Rhino.Commands.Style.ScriptRunner)]
  public class DownloadLibrariesCommand : FlamingoCommand
  {
    public DownloadLibrariesCommand()
      : base(false, true)
    {
      // Each construction replaces the static Instance, so it points at the most recently created
      // command.
      Instance = this;
    }

    public static DownloadLibrariesCommand Instance { get; private set; }

    public override string EnglishName
    {
      get { return "FlamingoDownloadLibraries"; }
    }

    /// <summary>
    /// Any exception is passed to Rhino's exception report and the command returns Failure.
    /// </summary>
    protected override Rhino.Commands.Result FlamingoRunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      try
      {
        return Flamingo.Internal.Libraries.Download(false) ? Rhino.Commands.Result.Success : Rhino.Commands.Result.Failure;
      }
      catch (System.Exception ex)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
      return Rhino.Commands.Result.Failure;
    }
  }

  internal class DownloadLibraries
  {
    /// <summary>
    /// Fetches the descriptor over the network during construction. Any failure is swallowed and
    /// leaves the properties null.
    /// </summary>
    public DownloadLibraries()
    {
      try
      {
        XmlDocument doc = DownloadConfigFile();
        if (doc == null)
          return;
        XmlNode node = doc.SelectSingleNode("library");
        if (node == null || node.Attributes == null)
          return;
        XmlAttribute attrib = node.Attributes["version"];
        if (attrib == null)
          return;

        // VersionNumber is assigned before the installer attribute is checked, so it can be set
        // while Installer stays null.
        VersionNumber = attrib.Value;

        attrib = node.Attributes["installer"];
        if (attrib == null)
          return;
        Installer = attrib.Value;
      }
      catch (System.Exception)
      {
      }
    }

    public string VersionNumber { get; private set; }
    public string Installer { get; private set; }

    public string Url
    {
      get { return RootUrl + ConfigFile; }
    }

    public bool DownloadInstaller(string outputFileName, bool overwrite, bool async)
    {
      lock (m_lock)
      {
        // Each call gets a fresh temp name, for example "lib.exe" becomes "lib.exe.<guid>".
        // CopyTempFileAs later reads this name from the shared field.
        m_temp_file_name = outputFileName + "." + Guid.NewGuid();
      }

      try
      {
        DownloadCompleted = false;
        IsDownloading = true;
        if (string.IsNullOrEmpty(Installer))
          return false;
        // An existing target with overwrite false counts as success, and nothing is downloaded.
        if (System.IO.File.Exists(outputFileName) && !overwrite)
        {
          return true;
        }
        using (WebClient client = new WebClient())
        {
          IsDownloading = true;
          client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(
            delegate(object sender, DownloadProgressChangedEventArgs args){
              RhinoApp.CommandPrompt = string.Format("Downloading {0} {1}%", Path.GetFileName(outputFileName), args.ProgressPercentage);
            });
          client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(
            delegate(object sender, System.ComponentModel.AsyncCompletedEventArgs args){
              // This handler runs only for the async download. It records success only when the
              // download was not cancelled, had no error and the temp copy succeeded.
              DownloadCompleted = !args.Cancelled && args.Error == null && CopyTempFileAs(outputFileName);
              RhinoApp.CommandPrompt = string.Empty;
              IsDownloading = false;
            });
          if (async)
          {
            // The async path returns true at once, so the caller must poll IsDownloading and
            // DownloadCompleted for the outcome.
            client.DownloadFileAsync(new Uri(Installer), m_temp_file_name);
            return true;
          }
          client.DownloadFile(new Uri(Installer), m_temp_file_name);
          DownloadCompleted = CopyTempFileAs(outputFileName);
          IsDownloading = false;
          return DownloadCompleted;
        }
      }
      catch (System.Exception)
      {
        IsDownloading = false;
      }
      return false;
    }

    /// <summary>
    /// Locked because the async completion handler can set these flags on another thread while
    /// callers read them.
    /// </summary>
    public bool IsDownloading
    {
      get{ lock(m_lock){ return m_downloading;} }
      private set{ lock(m_lock){ m_downloading = value;} }
    }
    bool m_downloading;

    public bool DownloadCompleted
    {
      get{ lock(m_lock){ return m_downloaded;} }
      private set{ lock(m_lock){ m_downloaded = value;} }
    }
    bool m_downloaded;

    void DeleteFile(string fileName)
    {
      try
      {
        if (System.IO.File.Exists(fileName))
          System.IO.File.Delete(fileName);
      }
      catch (System.Exception)
      {
      }
    }

    /// <summary>
    /// The existing target is deleted first, because File.Copy without overwrite throws if the
    /// target exists. The temp name is cleared afterwards, so a repeated call returns false.
    /// </summary>
    bool CopyTempFileAs(string outputFileName)
    {
      try
      {
        lock (m_lock)
        {
          if (string.IsNullOrEmpty(m_temp_file_name) || !System.IO.File.Exists(m_temp_file_name))
            return false;
          DeleteFile(outputFileName);
          System.IO.File.Copy(m_temp_file_name, outputFileName);
          DeleteFile(m_temp_file_name);
          m_temp_file_name = string.Empty;
          return true;
        }
      }
      catch (Exception ex)
      {
        RhinoApp.WriteLine(ex.Message);
      }
      return false;
    }

    /// <summary>
    /// DTD processing is ignored. Any load or parse failure returns null, which makes the
    /// constructor stop early.
    /// </summary>
    private XmlDocument DownloadConfigFile()
    {
      try
      {
        string url = Url;
        XmlDocument doc = new XmlDocument();
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Ignore;
        using (XmlReader reader = XmlReader.Create(url, settings))
        {
          doc.Load(reader);
        }
        return doc;
      }
      catch (System.Exception)
      {
      }
      return null;
    }

    string ConfigFile
    {
      get
      {
        try
        {
          // Lowercases the resolved culture name, for example "de-DE" becomes "de-de-library.xml".
          // Any exception falls back to the English file name.
          return new System.Globalization.CultureInfo(Help.LanguageId(Flamingo.Settings.LanguageId, FlamingoHelp.SupportedLanguages)).Name.ToLower(new CultureInfo(0x0409)) + "-library.xml";
        }
        catch (System.Exception)
        {
        }
        return "en-us-library.xml";
      }
    }
    string RootUrl
    {
      get{ return "https://files.example/flamingo/nxt/" + 5 + ".0/libraries/"; }
    }

    private readonly object m_lock = new Object();

    private string m_temp_file_name;
  }
}
