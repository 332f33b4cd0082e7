using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Rhino.Runtime;
using Rhino.UI;

namespace Flamingo
{
  /// <summary>
  /// Resolves the material library and support folders, either from the registry (legacy mode) or
  /// from the common application data folders, where bundled bitmaps are copied on construction.
  /// </summary>
  public class FlamingoPaths
  {
    public FlamingoPaths(bool legacyPaths)
    {
      // SupportFolder defaults to a "Support" folder beside this assembly; if the assembly has no
      // location it stays empty.
      this.SupportFolder = string.Empty;
      string location = Assembly.GetExecutingAssembly().Location;
      if (!string.IsNullOrWhiteSpace(location))
      {
        string directoryName = Path.GetDirectoryName(location);
        // When GetDirectoryName yields nothing, the assembly location itself is used as the base,
        // so the result is still a non-empty path.
        this.SupportFolder = Path.Combine(string.IsNullOrWhiteSpace(directoryName) ? location : directoryName, "Support");
      }

      this.LibrariesFolder = string.Empty;
      this.LocaleLibList = new LocaleLibList();
      this.SearchLibFolders = new List<string>();
      this.SearchSupportFolders = new List<string>();

      // Legacy mode fills the search lists only from registry values; the default mode never reads
      // the registry and leaves LibrariesFolder empty.
      if (legacyPaths)
      {
        this.CheckForLegacySearchPaths();
      }
      else
      {
        // The folder name passed here goes through localization, so the path differs by the user's
        // language.
        this.SearchLibFolders.Add(Settings.DefaultDirectories.BuildDefaultCommonAppPath(Localization.LocalizeString("Materials", 1))); //Common files material folder
        // Try to copy support files folder from plugin sub-folder to main folder
        var bitmapsFolderString = this.InitializeBitmapsFolder(); //Common files thumbnail folder
        // Because InitializeBitmapsFolder returns the destination path even when nothing was
        // copied, this adds the folder whenever the call yields a non-empty path.
        if (!string.IsNullOrEmpty(bitmapsFolderString))
          this.SearchSupportFolders.Add(bitmapsFolderString);
      }
      
    }

    /// <summary>
    /// Folders in which material libraries are searched for.
    /// </summary>
    public List<string> SearchLibFolders;

    /// <summary>
    /// Folders in which support files like thumbs and material presets are searched for
    /// and placed
    /// </summary>
    public List<string> SearchSupportFolders;

    /// <summary>
    /// Folder for all support files, like thumbnails and material files.
    /// </summary>
    public string SupportFolder { get; set; }

    /// <summary>
    /// Folder for the material libraries.
    /// </summary>
    public string LibrariesFolder { get; set; }

    /// <summary>
    /// A lib path list per locale
    /// </summary>
    private LocaleLibList LocaleLibList { get; set; }

    /// <summary>
    /// Copies bundled files from "Resources\Bitmaps" beside the assembly into the common app folder
    /// and returns that folder; it returns the destination even when there is no source.
    /// </summary>
    private string InitializeBitmapsFolder()
    {
      // This is a bit of a messy name because the old structure  as far as I can tell  
      // did not save the bitmaps or thumbs in a directory called "Bitmaps" so we just
      // use here the folder name that the support files are stored in and don't really treat this name as bitmaps
      const string bitmapsFolder = @"Resources\Bitmaps";
      var bitmapsPath = Settings.DefaultDirectories.BuildDefaultCommonAppPath(bitmapsFolder, false);
      var currentDirFolder = Path.GetDirectoryName(this.GetType().Assembly.Location);
      if (string.IsNullOrEmpty(currentDirFolder))
        return bitmapsPath;
      currentDirFolder = Path.Combine(currentDirFolder, bitmapsFolder);
      if (!Directory.Exists(currentDirFolder))
        return bitmapsPath; 
      // Existing files in the destination are kept, so a user's edited copies are never
      // overwritten on later starts.
      XCopyFiles(currentDirFolder, bitmapsPath);
      return bitmapsPath;
    }

    /// <summary>
    /// Copy/Xcopy a source folder
    /// </summary>
    /// <param name="sourceFolder"></param>
    /// <param name="destinationFolder"></param>
    private void XCopyFiles(string sourceFolder, string destinationFolder)
    {
      // Recursive copy that skips files already present and swallows per-file and per-folder
      // failures, so one locked or denied item does not stop the rest.
      if (!Directory.Exists(sourceFolder))
        return;

      // Copy files
      foreach (var fi in Directory.GetFiles(sourceFolder))
      {
        var path = Path.GetFileName(fi);
        if (string.IsNullOrEmpty(path))
          continue;
        var path1 = Path.Combine(destinationFolder, path);
        // The file name alone decides whether to skip; a newer bundled file with the same name is
        // not copied.
        if (File.Exists(path1))
          continue;

        try
        {
          File.Copy(fi, path1);
        }
        catch (Exception)
        {
          continue;
        }
      }

      // Call subdirs
      foreach (var folder in Directory.GetDirectories(sourceFolder))
      {
        var dirName = Path.GetFileName(folder);
        if (string.IsNullOrEmpty(dirName))
          continue;
        var path = Path.Combine(destinationFolder, dirName);
        try
        {
          // If the subfolder cannot be created, its whole subtree is skipped.
          Directory.CreateDirectory(path);
        }
        catch (Exception)
        {
          continue;
        }
        this.XCopyFiles(Path.Combine(sourceFolder, dirName), path);
      }
    }

    /// <summary>
    /// Merges each path of sourceList into listToAdd, ignoring empty entries and case-insensitive
    /// duplicates; the ref on sourceList is not used to replace it.
    /// </summary>
    public void AddPaths(ref List<string> sourceList, List<string> listToAdd)
    {
      if (sourceList == null)
        return;
      foreach (var path in sourceList)
      {
        this.AddItemToPathList(path, listToAdd);
      }
    }

    /// <summary>
    /// Adds the item to the path list.
    /// </summary>
    /// <param name="s">The s.</param>
    /// <param name="list">The list.</param>
    protected void AddItemToPathList(string s, List<string> list)
    {
      // Empty or null entries are never stored.
      if (string.IsNullOrEmpty(s))
        return;

      // Comparison ignores case because Windows paths are case-insensitive; order of first
      // insertion is kept.
      if (
        list.Any(
          item => s.Equals(item, StringComparison.InvariantCultureIgnoreCase)))
        return;

      list.Add(s);
    }

    /// <summary>
    /// Reads the Flamingo search paths from the registry.
    /// </summary>
    private void CheckForLegacySearchPaths()
    {
      // Hack: Keep using the registry paths
      string sSupportPath;

      // Two registry readers run in turn; when both find their keys, the second one overwrites the
      // folders and lists set by the first.
      using (var check = new FlamingoPaths.MCheckV2Registry(2.0, Settings.LanguageId))
      {
        // Either the current-user or local-machine Paths key is enough to proceed.
        if (check.RegPathKeyOpened(false, true) || check.RegPathKeyOpened(false, false))
        {
          // A missing "Support" value ends the whole legacy lookup, including the second reader
          // below.
          if (!check.FetchString(false, "Support", out sSupportPath))
            return;
          // Ensures a trailing separator so file names can be appended by plain concatenation.
          if (!string.IsNullOrEmpty(sSupportPath) && !sSupportPath.EndsWith(new string(Path.DirectorySeparatorChar, 1)))
            sSupportPath = sSupportPath + Path.DirectorySeparatorChar;
          this.SupportFolder = sSupportPath;
          // A per-language "Libraries" value wins; otherwise "Default Libraries" from Paths; if
          // both are empty, libraries share the support folder.
          if (!check.FetchString(true, "Libraries", out sSupportPath))
            check.FetchString(false, "Default Libraries", out sSupportPath);
          this.LibrariesFolder = string.IsNullOrEmpty(sSupportPath) ? this.SupportFolder : sSupportPath;

          check.BuildPathList("Support count", "Support", ref this.SearchSupportFolders);
          check.BuildPathList("Library count","Library", ref this.SearchLibFolders);
        }
      }

      // Older method - Hack: Keep using the registery paths
      using (var check = new CheckV2Registry(2.0, Settings.LanguageId))
      {
        if (check.RegPathKeyOpened(false, true) || check.RegPathKeyOpened(false, false))
        {
          string str;
          if (!check.FetchString(false, "Support", out str))
            return;
          if (!string.IsNullOrEmpty(str) && !str.EndsWith(new string(Path.DirectorySeparatorChar, 1)))
            str = str + Path.DirectorySeparatorChar;
          this.SupportFolder = str;
          if (!check.FetchString(true, "Libraries", out str))
            check.FetchString(false, "Default Libraries", out str);
          this.LibrariesFolder = string.IsNullOrEmpty(str) ? this.SupportFolder : str;
          // Also records which language subkeys of the root carry a "Libraries" value.
          this.LocaleLibList.BuildLocaleLibList(check.Root, Settings.LanguageId);

          this.BuildPathList(check.RkCu, check.Rk, "Support count", "Support", ref this.SearchSupportFolders);
          this.BuildPathList(check.RkCu, check.Rk, "Library count", "Library", ref this.SearchLibFolders);
        }
      }
    }


    /// <summary>
    /// Reads a DWORD count and then values named prefix-00, prefix-01 and so on, from current user
    /// first and then local machine, adding unique paths to the cleared list.
    /// </summary>
    private void BuildPathList(RegistryKey currentUserKey, RegistryKey localMachineKey, string countValueName, string valueNamePrefix, ref List<string> list)
    {
      list.Clear();
      if (string.IsNullOrWhiteSpace(countValueName) || string.IsNullOrWhiteSpace(valueNamePrefix))
        return;
      if (localMachineKey == null && currentUserKey == null)
        return;

      // First try current user then local machine
      for (var x = 0; x < 2; x++)
      {
        // Pass 0 reads the current-user key, pass 1 the local-machine key; both contribute, with
        // current-user entries first.
        var rk = (x < 1 ? currentUserKey : localMachineKey);

        var valueKind = RegistryValueKind.Unknown;
        object value = null;
        try
        {
          if (rk != null)
          {
            var valueNames = rk.GetValueNames();
            // The count name is matched case-insensitively before reading, so a missing value is
            // skipped rather than raising.
            if (valueNames.Any(s => countValueName.Equals(s, StringComparison.InvariantCultureIgnoreCase)))
            {
              valueKind = rk.GetValueKind(countValueName);
              value = rk.GetValue(countValueName);
            }
          }
        }
        catch (System.Security.SecurityException)
        {
        }
        catch (System.UnauthorizedAccessException)
        {
        }
        catch (IOException ex)
        {
          HostUtils.ExceptionReport(ex);
        }

        // A count stored as anything other than DWORD is ignored entirely.
        if (valueKind != RegistryValueKind.DWord || value == null)
          continue;

        var nVal = (int)value;
        if (nVal < 1)
          continue;

        // Sweet, read the paths!
        var path = string.Empty;
        for (var i = 0; i < nVal; i++)
        {
          // Two-digit zero-padded index, e.g. prefix "Library" and i = 3 gives "Library-03".
          var valueName = string.Format("{0}-{1:d2}", valueNamePrefix, i);
          try
          {
            value = rk.GetValue(valueName);
          }
          catch (System.Security.SecurityException)
          {
          }
          catch (System.UnauthorizedAccessException)
          {
          }
          catch (IOException ex)
          {
            HostUtils.ExceptionReport(ex);
          }
          // path is not reset per entry, and value keeps its last result when a read throws, so
          // the previous entry's text may be added again; the duplicate check then drops it.
          if (value != null)
            path = value.ToString();
          if (string.IsNullOrWhiteSpace(path)) 
            continue;
          // Trailing separators are removed so "C:\a\" and "C:\a" count as one entry.
          this.AddItemToPathList(path.TrimEnd(Path.DirectorySeparatorChar), list);
        }
      }
    }

    /// <summary>
    /// Opens the Paths and language keys under the version root for both hives, falling back to
    /// language 1033 when the requested language key is absent.
    /// </summary>
    private class CheckV2Registry : IDisposable
    {
      public CheckV2Registry(double nVersion, int languageId)
      {
        // The version is formatted with one decimal in the invariant culture, e.g. 2.0 becomes "2.0"
        // with a point as the decimal separator.
        this.Root = string.Format(CultureInfo.InvariantCulture, "SOFTWARE\\McNeel\\Flamingo\\{0:n1}", nVersion);
        this.Rk = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\Paths", this.Root));
        this.RkCu = Registry.CurrentUser.OpenSubKey(string.Format("{0}\\Paths", this.Root));
        this.m_rk_lang_id = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\{1}", this.Root, languageId));
        this.m_rk_lang_idcu = Registry.CurrentUser.OpenSubKey(string.Format("{0}\\{1}", this.Root, languageId));
        if (this.m_rk_lang_id == null)
          this.m_rk_lang_id = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\{1}", this.Root, 1033));
        if (this.m_rk_lang_idcu != null)
          return;
        this.m_rk_lang_idcu = Registry.CurrentUser.OpenSubKey(string.Format("{0}\\{1}", this.Root, 1033));
      }

      public void Dispose()
      {
        Close();
      }

      private RegistryKey m_rk_lang_id;
      private RegistryKey m_rk_lang_idcu;

      private void Close()
      {
        this.CloseKey(this.Rk);
        this.CloseKey(this.RkCu);
        this.CloseKey(this.m_rk_lang_id);
        this.CloseKey(this.m_rk_lang_idcu);
        // Keys are nulled after closing so RegPathKeyOpened reports false and a second Dispose is
        // harmless.
        this.m_rk_lang_idcu = this.Rk = (this.RkCu = this.m_rk_lang_id = null);
      }

      private void CloseKey(RegistryKey key)
      {
        if (key == null)
          return;
        key.Close();
        key.Dispose();
      }

      public bool RegPathKeyOpened(bool bLanguageKey, bool currentUser)
      {
        if (currentUser)
        {
          if (bLanguageKey)
            return this.m_rk_lang_idcu != null;
          return this.RkCu != null;
        }
        if (bLanguageKey)
          return this.m_rk_lang_id != null;
        return this.Rk != null;
      }

      /// <summary>
      /// Returns the first value found, current user before local machine; any value type is
      /// accepted and converted with ToString.
      /// </summary>
      public bool FetchString(bool bUseLanguageKey, string sValueName, out string sResult)
      {
        sResult = null;
        if (string.IsNullOrEmpty(sValueName))
          return false;
        for (int x = 0; x < 2; x++)
        {
          if (!this.RegPathKeyOpened(bUseLanguageKey, (x < 1 ? true : false)))
            continue;
          object value = (x < 1
            ? (bUseLanguageKey ? this.m_rk_lang_idcu : this.RkCu)
            : (bUseLanguageKey ? this.m_rk_lang_id : this.Rk)).GetValue(sValueName);
          if (value == null)
            continue;
          sResult = value.ToString();
          return true;
        }
        return false;
      }

      public string Root { get; private set; }
      public RegistryKey Rk { get; private set; }
      public RegistryKey RkCu { get; private set; }
    }

    /// <summary>
    /// Same lookup as CheckV2Registry but under the Wow6432Node branch when running as a 64-bit
    /// process, and it only accepts string and DWORD values.
    /// </summary>
    private class MCheckV2Registry : IDisposable
    {

      /// <summary>
      /// Initializes a new instance of the <see cref="MCheckV2Registry" /> class then also opens the next level subkey based 
      /// on the version number.
      /// </summary>
      /// <param name="version">The version.</param>
      /// <param name="languageId">The language id.</param>
      public MCheckV2Registry(double version, int languageId)
      {
        // Path.DirectorySeparatorChar is a backslash on Windows, which matches the registry
        // separator.
        var pathKey =
          (String.Concat("SOFTWARE" + Path.DirectorySeparatorChar,
                         (Runtime.IsRunningAs64BitProcess ? @"Wow6432Node" + Path.DirectorySeparatorChar : ""),
                         "McNeel" + Path.DirectorySeparatorChar,
                         "Flamingo" + Path.DirectorySeparatorChar,
                         string.Format(CultureInfo.InvariantCulture, "{0:N1}", version)));

        LanguageId = languageId;

        var pathPath = Path.Combine(pathKey, "Paths");
        m_rk = Registry.LocalMachine.OpenSubKey(pathPath, false);
        m_rk_cu = Registry.CurrentUser.OpenSubKey(pathPath, false);


        var languagePath = Path.Combine(pathKey, languageId.ToString(CultureInfo.InvariantCulture));
        var fallbackLanguagePath = Path.Combine(pathKey, "1033");

        // Falls back to the 1033 language subkey when the requested language has none.
        m_rk_lang_id = (Registry.LocalMachine.OpenSubKey(languagePath, false) ??
                        Registry.LocalMachine.OpenSubKey(fallbackLanguagePath, false));

        m_rk_lang_idcu = (Registry.CurrentUser.OpenSubKey(languagePath, false) ??
                          Registry.CurrentUser.OpenSubKey(fallbackLanguagePath, false));
      }

      public void Dispose()
      {
        this.Close();
      }

      /// <summary>
      /// Closes the registry key if it is currently opened.
      /// </summary>
      private void Close()
      {
        this.DisposeOfKey(ref this.m_rk);
        this.DisposeOfKey(ref this.m_rk_cu);
        this.DisposeOfKey(ref this.m_rk_lang_id);
        this.DisposeOfKey(ref this.m_rk_lang_idcu);
      }

      /// <summary>
      /// Disposes of the key if it is not null and then sets it to null.
      /// </summary>
      /// <param name="key">The key.</param>
      private void DisposeOfKey(ref RegistryKey key)
      {
        if (key == null)
          return;
        key.Close();
        // Nulling through ref clears the field itself, not just the local parameter.
        key = null;
      }

      /// <summary>
      /// Regs the path key opened.
      /// </summary>
      /// <param name="languageKey">if set to <c>true</c> [language key].</param>
      /// <param name="currentUser">if set to <c>true</c> [current user].</param>
      /// <returns></returns>
      public bool RegPathKeyOpened(bool languageKey, bool currentUser)
      {
        if (currentUser)
        {
          if (languageKey) return m_rk_lang_idcu != null;
          return m_rk_cu != null;
        }
        if (languageKey) return m_rk_lang_id != null;
        return m_rk != null;
      }

      /// <summary>
      /// Fetches the string value.
      /// </summary>
      /// <param name="useLanguageKey">if set to <c>true</c> [b languaqe key].</param>
      /// <param name="valueName">Name of the value.</param>
      /// <param name="result">The result.</param>
      /// <returns></returns>
      public bool FetchString(bool useLanguageKey, string valueName, out string result)
      {
        result = null;
        if (string.IsNullOrEmpty(valueName))
          return false;

        for (int x = 0; x < 2; x++)
        {
          if (!RegPathKeyOpened(useLanguageKey, x < 1))
            continue;
          RegistryKey rk;
          if (x < 1)
          {
            rk = (useLanguageKey ? m_rk_lang_idcu : m_rk_cu);
          }
          else
          {
            rk = (useLanguageKey ? m_rk_lang_id : m_rk);
          }

          if (rk == null)
            continue;
          // GetValueKind returns None on errors, so a missing or unreadable value falls through to
          // the next hive.
          var valueKind = GetValueKind(rk, valueName);
          switch (valueKind)
          {
            case RegistryValueKind.String:
              result = rk.GetValue(valueName) as string;
              return true;
            case RegistryValueKind.DWord:
              // DWORD values are returned as their decimal text, e.g. 5 becomes "5".
              var nVal = (int)rk.GetValue(valueName);
              result = string.Format("{0}", nVal);
              return true;
          }
        }
        return false;
      }

      #region Private members

      private RegistryKey m_rk;
      private RegistryKey m_rk_cu;
      private RegistryKey m_rk_lang_id;
      private RegistryKey m_rk_lang_idcu;

      /// <summary>
      /// Gets or sets the language id.
      /// </summary>
      /// <value>The language id.</value>
      private int LanguageId { get; set; }

      /// <summary>
      /// Builds the path list.
      /// </summary>
      /// <param name="sCountValueName">Name of the s count value.</param>
      /// <param name="sValueNamePrefix">The s value name prefix.</param>
      /// <param name="list"></param>
      public void BuildPathList(string sCountValueName, string sValueNamePrefix, ref List<string> list)
      {
        if (list == null)
          return;

        list.Clear();
        if (string.IsNullOrEmpty(sCountValueName) || string.IsNullOrEmpty(sValueNamePrefix))
          return;
        var rk = m_rk;
        var rk_cu = m_rk_cu;
        if (rk == null && rk_cu == null)
          return;
        var nVal = 0;

        for (int x = 0; x < 2; x++)
        {
          nVal = 0;
          var current = (x < 1 ? rk_cu : rk);
          var valueKind = RegistryValueKind.None;
          if (current != null)
          {
            valueKind = GetValueKind(current, sCountValueName);
            if (valueKind == RegistryValueKind.DWord)
              nVal = (int)GetValue(current, sCountValueName);
          }
          // A missing, non-DWORD or non-positive count skips that hive.
          if (valueKind != RegistryValueKind.DWord || nVal < 1)
            continue;

          for (int i = 0; current != null && i < nVal; i++)
          {
            var valueName = string.Format("{0}-{1:d2}", sValueNamePrefix, i);
            try
            {
              valueKind = GetValueKind(current, valueName);
              if (valueKind != RegistryValueKind.String)
                continue;

              var path = GetValue(current, valueName) as string;
              if (string.IsNullOrEmpty(path))
                continue;
              AddItemToPathList(path, ref list);
            }
            catch (Exception)
            {
              continue;
            }
          }
        }
      }

      /// <summary>
      /// Adds the item to the path list.
      /// </summary>
      /// <param name="s">The s.</param>
      /// <param name="list"></param>
      private void AddItemToPathList(string s, ref List<string> list)
      {
        if (string.IsNullOrEmpty(s))
          return;

        if (list.Contains(s))
          return;
        list.Add(s);
      }

      /// <summary>
      /// Gets the kind of the value.
      /// </summary>
      /// <param name="key">The key.</param>
      /// <param name="valueKey">The value key.</param>
      /// <returns></returns>
      private RegistryValueKind GetValueKind(RegistryKey key, string valueKey)
      {
        try
        {
          return key.GetValueKind(valueKey);
        }
        catch (ObjectDisposedException)
        {
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
        return RegistryValueKind.None;
      }

      /// <summary>
      /// Gets the value.
      /// </summary>
      /// <param name="key">The key.</param>
      /// <param name="valueKey">The value key.</param>
      /// <returns></returns>
      private object GetValue(RegistryKey key, string valueKey)
      {
        try
        {
          return key.GetValue(valueKey);
        }
        catch (System.Security.SecurityException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
        return null;
      }

      #endregion
    }
  }

  /// <summary>
  /// Records the locale IDs whose local-machine language subkey has a non-empty "Libraries" value;
  /// LibList holds the same IDs as key-name text, in step with LocaleList.
  /// </summary>
  internal class LocaleLibList
  {
    /// <summary>
    /// the LibList
    /// </summary>
    public List<string> LibList;
    /// <summary>
    /// The LocaleList
    /// </summary>
    public List<int> LocaleList;

    /// <summary>
    /// The current locale 
    /// </summary>
    private int CurrentLocale { get; set; }

    /// <summary>
    /// Gets a value indicating whether this <see cref="LocaleLibList"/> is initialized.
    /// </summary>
    /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
    public bool Initialized { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LocaleLibList"/> class.
    /// </summary>
    public LocaleLibList()
    {
      this.LibList = new List<string>();
      this.LocaleList = new List<int>();
      this.CurrentLocale = -1;
      this.Initialized = false;
    }

    /// <summary>
    /// Builds the locale lib list.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="localeId">The locale identifier.</param>
    /// <returns></returns>
    public bool BuildLocaleLibList(string path, int localeId)
    {
      // Built at most once: after a successful build, later calls return true without reading the
      // registry again.
      if (this.Initialized || string.IsNullOrWhiteSpace(path))
        return this.Initialized;

      var key = Registry.LocalMachine.OpenSubKey(path);
      if (key != null)
      {
        this.CurrentLocale = -1;
        this.LibList.Clear();
        this.LocaleList.Clear();

        // Check all registry entrys to get all localized folder!
        foreach (var languageKeyName in key.GetSubKeyNames())
        {
          int id;
          // Only positive numeric subkey names count as locales, e.g. "1033"; "Paths" is skipped.
          if (string.IsNullOrWhiteSpace(languageKeyName) || !int.TryParse(languageKeyName, out id) || id <= 0) 
            continue;

          // Test if the paths are valid
          var languageKey = key.OpenSubKey(languageKeyName);
          if (languageKey == null)
            continue;
          var objVal = languageKey.GetValue("Libraries");
          languageKey.Close();
          if (objVal == null || string.IsNullOrWhiteSpace(objVal.ToString())) 
            continue;

          this.LibList.Add(languageKeyName);
          this.LocaleList.Add(id);
        }
        key.Close();
      }

      // Stays uninitialized when no locale qualifies, so a later call retries.
      this.Initialized = this.LibList.Count > 0;

      return this.Initialized;
    }
  }
}
