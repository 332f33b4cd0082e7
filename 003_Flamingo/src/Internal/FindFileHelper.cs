using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Rhino;
using Rhino.Runtime;
using Rhino.UI;

namespace Flamingo.Internal
{
  /// <summary>
  /// Resolves a file name to a full path by searching a fixed order of folders. Folders that failed
  /// and names that were never found are remembered, so repeat lookups skip them until the caches
  /// are cleared.
  /// </summary>
  class FindFileHelper
  {
    private string m_transport_model_path = string.Empty;
    private WindowsIdentity m_user; 
    private enum PreSearchPathFolder
    {
      ModelFolder,
      ModelEmbededFilesFolder,
      WorkingFolder,
      TransportFolder,
      V2LanguageFolder,
      LanguageFolder,
      V2SupportFolder,
      PreSearchCount
    }

    public FindFileHelper()
    {
      // The parent of the system folder plus a trailing separator; the recursive search skips any
      // path that starts with it. Mono on Linux has no system folder, and then nothing is skipped.
      var system_folder = Environment.GetFolderPath(Environment.SpecialFolder.System);
      WindowsFolder = system_folder.Length == 0 ? string.Empty : Path.GetDirectoryName(system_folder) + Path.DirectorySeparatorChar;
      FlamingoDoc.DocumentCreated += FlamingoDocumentCreated;
      FlamingoDoc.DocumentDisposing += FlamingoDocumentDisposing;
    }

    void FlamingoDocumentDisposing(object sender, FlamingoDoc.FlamingoDocDisposingEventArgs e)
    {
      // Only disposal of a real, non-temporary document clears the caches; a temporary document
      // leaves them as they are.
      if (e.Doc != null && !e.IsTempDoc)
        ClearFileSearchCaches();
    }

    void FlamingoDocumentCreated(object sender, EventArgs e)
    {
      ClearFileSearchCaches();
    }

    public void ClearFileSearchCaches()
    {
      m_bogus_folder_list.Clear();
      m_bogus_lib_list.Clear();
      m_lib_list.Clear();
    }

    public string TransportModelPath
    {
      get { return m_transport_model_path; }
      set { m_transport_model_path = value; }
    }


    /// <summary>
    /// Enum order is the search order in FindFile. Both model cases return the same folder, and any
    /// value outside the enum returns null.
    /// </summary>
    string GetPreSearchPathFolder(int iFolder)
    {
      var doc = RhinoDoc.ActiveDoc;
      switch ((PreSearchPathFolder)iFolder )
      {
        case PreSearchPathFolder.ModelFolder:
        case PreSearchPathFolder.ModelEmbededFilesFolder:
          if (doc != null)
          {
            var path_of_model = doc.Path;
            // A non-empty TransportModelPath takes the place of the document path.
            if (!string.IsNullOrEmpty(TransportModelPath))
              path_of_model = TransportModelPath;
            if (!string.IsNullOrEmpty(path_of_model))
            {
              // A model whose path starts with "Untitled" has no folder to search.
              if (path_of_model.StartsWith("Untitled", StringComparison.OrdinalIgnoreCase))
                return null;
              var i = path_of_model.LastIndexOf('\\');
              // Keeps everything before the last backslash, e.g. "C:\a\b.3dm" gives "C:\a". With
              // no backslash, or one only at index 0, the path is returned whole.
              return i < 1 ? path_of_model : path_of_model.Substring(0, i);
            }
          }
          break;
        case PreSearchPathFolder.WorkingFolder:
          return Directory.GetCurrentDirectory();
        case PreSearchPathFolder.TransportFolder:
          // The transport folder is a localized subfolder of the model folder, so it is null
          // whenever the model folder is.
          var path = GetPreSearchPathFolder((int)PreSearchPathFolder.ModelFolder);
          if (!string.IsNullOrEmpty(path))
            return 
              string.Format(@"{0}\{1}", path, 
              Localization.LocalizeString("FlamingoTransport", Toolkit.License, 38));
          break;
        case PreSearchPathFolder.LanguageFolder:
          return Settings.Paths.LibrariesFolder;
        case PreSearchPathFolder.V2LanguageFolder:
          return Settings.LegacyPaths.LibrariesFolder;
        case PreSearchPathFolder.V2SupportFolder:
          return Settings.LegacyPaths.SupportFolder;
      }

      return null;
    }

    bool PathInBogusFolderList(string sPath)
    {
      return m_bogus_folder_list.Contains(sPath);
    }

    /// <summary>
    /// Returns the Allow/Deny result of the first rule that names the current user or one of its
    /// groups and grants Read or ReadData. With no such rule the result is false. Only
    /// UnauthorizedAccessException adds the folder to the failed list; other errors just give
    /// false.
    /// </summary>
    protected bool UserHasReadAccess(string sPath)
    {
      try
      {
        // Initialize user member cache, as needed.
        if (m_user == null)
          m_user = WindowsIdentity.GetCurrent();

        if (m_user != null)
        {
          // Both explicit and inherited rules count, compared as security identifiers.
          var rules = Directory.GetAccessControl(sPath, AccessControlSections.Access).GetAccessRules(true, true, typeof(SecurityIdentifier));
          for (int i = 0; i < rules.Count; i++)
          {
            var rule = rules[i] as FileSystemAccessRule;
            if (rule != null)
            {
              if ((null != m_user.User && m_user.User.Equals(rule.IdentityReference)) || (m_user.Groups != null && m_user.Groups.Contains(rule.IdentityReference)))
                if ((rule.FileSystemRights & FileSystemRights.Read) == FileSystemRights.Read || (rule.FileSystemRights & FileSystemRights.ReadData) == FileSystemRights.ReadData)
                  return rule.AccessControlType.Equals(AccessControlType.Allow);
            }
          }
        }
        return false;
      }
      catch (UnauthorizedAccessException)
      {
        m_bogus_folder_list.Add(sPath);
      }
      catch(Exception){}

      return false;
    }



    /// <summary>
    /// Depth-first search from level 0 that returns the first match or null. Each failing folder
    /// goes into the failed-folder list so later searches skip it.
    /// </summary>
    private string LookInSubFoldersForFile(string path, string file, bool lookInSubFolders, int level)
    {
      try
      {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(file))
        {
          return null;
        }

        // Make sure path and file have the lastIndexOf('\\') in the proper place
        if (!Directory.Exists(path))
        {
          return null;
        }

        // The trailing backslash keeps failed-list entries in one form and lets the "{0}{1}" join
        // below build a valid path.
        if (!path.EndsWith(@"\"))
        {
          path = path + @"\";
        }

        if (PathInBogusFolderList(path))
        {
          return null; // path in bogus folder list
        }

        // Only the file name part is looked for; any folder part of file is dropped.
        if (file.Contains(@"\"))
        {
          file = Path.GetFileName(file);
        }

        // Access is checked only when recursing; a plain lookup just tests the file directly.
        if (lookInSubFolders && !UserHasReadAccess(path))
        {
          m_bogus_folder_list.Add(path);
          return null;
        }

        var test_file_path = string.Format("{0}{1}", path, file);

        // First check to see if the file exists in the current folder.
        if (File.Exists(test_file_path))
        {
          return test_file_path;
        }
        else
        {
          // A positive limit caps depth, and zero allows any depth, as in CacheSearchLocations.
          // With a limit of 2, folders at levels 0 to 2 are checked.
          if (Settings.FindFileRecursSubDirectoryMax > 0 && level > Settings.FindFileRecursSubDirectoryMax)
          {
            return null;
          }
          // Look in all sub folders.
          if (!lookInSubFolders)
          {
            return null;
          }
          if (PathInBogusFolderList(path))
          {
            return null; // path in bogus folder list
          }
          // Ignore file and folders in the Windows folder.
          if (WindowsFolder.Length > 0 && path.Length >= WindowsFolder.Length && string.Compare(WindowsFolder, path.Substring(0, WindowsFolder.Length), StringComparison.OrdinalIgnoreCase) == 0)
          {
            return null;
          }

          // Check the current path is a valid folder.
          if (Directory.Exists(path))
          {
            // Any other sub folders?
            var folders = Directory.GetDirectories(path);
            for (int i = 0; (Settings.FindFileRecursSubDirectoryMax <= 0 || level < Settings.FindFileRecursSubDirectoryMax) && i < folders.Length; i++)
            {
              if (!PathInBogusFolderList(folders[i]))
              {
                test_file_path = LookInSubFoldersForFile(folders[i], file, lookInSubFolders, level + 1);
                if (!string.IsNullOrEmpty(test_file_path))
                {
                  return test_file_path;
                }
              }
            }
          }
        }
      }
      catch (UnauthorizedAccessException)
      {
        m_bogus_folder_list.Add(path);
      }
      catch (Exception e)
      {
        // Other errors are reported on the command line, and the folder is still marked as failed.
        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Error searching for sub directories in directory \"{0}\".  Exception message: \"{1}\"",39), path, e.Message));
        m_bogus_folder_list.Add(path);
      }

      return null;
    }

    protected readonly string WindowsFolder;

    /// <summary>
    /// The cached search locations are also kept up the file system watchers as well
    /// </summary>
    List<string> m_cached_search_locations;
    private readonly List<System.IO.FileSystemWatcher> m_cached_file_system_watchers = new List<System.IO.FileSystemWatcher>();

    /// <summary>
    /// Locations already know to this parser to hold the file requested 
    /// </summary>
    private readonly List<CLibRec> m_lib_list = new List<CLibRec>();

    /// <summary>
    /// Locations already know to try to find the file and these locations are failures
    /// </summary>
    private readonly List<string> m_bogus_lib_list = new List<string>();

    /// <summary>
    /// Locations already know to fail
    /// </summary>
    private readonly List<string> m_bogus_folder_list = new List<string>();

    /// <summary>
    /// Pairs a file name with its full path; FindFile matches a request against either field,
    /// ignoring case.
    /// </summary>
    public class CLibRec
    {
      public CLibRec()
      {
        FullPath = String.Empty;
        FileName = String.Empty;
      }
      public CLibRec(string sName, string sFullPath)
      {
        FileName = sName;
        FullPath = sFullPath;
      }

      public string FullPath { get; set; }
      public string FileName { get; set; }
    }

    //
    // Gets the full path of a file given its name
    // using a similar search to AutoCAD's ObjectArx function
    // AcApDocManager::findFile
    public string FindFile(string sName, bool bRecursiveSearch)
    {
      if (string.IsNullOrEmpty(sName))
        return null;

      // Ensure cache lists have been initialized
      CacheSearchLocations();

      string sFileNameWithoutExtension = null;

      // Simple case: Input is a valid file path
      var file_name_start = sName.LastIndexOf('\\');
      // For a name with a folder part, the full path is returned if it exists. Otherwise the part
      // after the last backslash is retried later, e.g. "C:\tex\wood.jpg" gives "wood.jpg". A
      // trailing backslash leaves nothing to retry.
      if (file_name_start >= 0)
      {
        if( File.Exists(sName) )
        {
          return sName;
        }

        // If Get File path pulls off the file extension too
        // then it is most likely that it was a valid path already.
        // Set the file name only of the file with the file extension stripped off.
        sFileNameWithoutExtension = sName.Substring(file_name_start + 1);
        if (sFileNameWithoutExtension.Length < 1)
        {
          sFileNameWithoutExtension = null;
        }
      }

      // If you have already found the file, get it from m_lib_list.
      int i = 0;
      int n = m_lib_list.Count;
      while (i < n)
      {
        CLibRec rec = m_lib_list[i];
        if (string.Compare(rec.FileName, sName, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(rec.FullPath, sName, StringComparison.OrdinalIgnoreCase) == 0)
        {
          return rec.FullPath;
        }
        i++;
      }

      //
      // Now see if we know this one is a bogus name for a library
      // so quickly the function can quickly return and not run through
      // the whole search process for a file not already found.
      i = 0;
      n = m_bogus_lib_list.Count;
      while (i < n)
      {
        if (string.Compare(m_bogus_lib_list[i], sName, StringComparison.OrdinalIgnoreCase) == 0)
        {
          // A name already known to fail still retries its part after the last backslash, with the
          // caller's recursion flag.
          if (!string.IsNullOrEmpty(sFileNameWithoutExtension) )
          {
            return FindFile(sFileNameWithoutExtension, bRecursiveSearch);
          }
          return null;
        }
        i++;
      }

      //
      // Now check all the pre-locations foldering locations.
      //
      for (i = 0; i < (int)PreSearchPathFolder.PreSearchCount; i++ )
      {
        var sPath = GetPreSearchPathFolder(i);
        
        if (!string.IsNullOrWhiteSpace(sPath))
        {
          string sSearchFullPath = LookInSubFoldersForFile(sPath, sName, bRecursiveSearch, 0);
          if (!string.IsNullOrWhiteSpace(sSearchFullPath))
          {
            return sSearchFullPath;
          }
        }
      }

      // Next check the support folder
      if (!string.IsNullOrWhiteSpace(Settings.Paths.SupportFolder))
      {
        string sSearchFullPath = LookInSubFoldersForFile(Settings.Paths.SupportFolder, sName, bRecursiveSearch, 0);
        if (!string.IsNullOrWhiteSpace(sSearchFullPath))
        {
          return sSearchFullPath;
        }
      }



      // Next check the cached locations
      if (null != m_cached_search_locations)
      {
        for (i = 0; i < m_cached_search_locations.Count; i++)
        {
          // Cached locations are checked one by one, never recursively.
          string sSearchFullPath = LookInSubFoldersForFile(m_cached_search_locations[i], sName, false, 0);
          if (!string.IsNullOrEmpty(sSearchFullPath))
          {
            return sSearchFullPath;
          }
        }
      }

      // If this is a .lib, try to search the library locations list first.
      bool sNameIsLibrary = sName.Length > 5 && '.' == sName[sName.Length - 5] && sName.EndsWith("lib", StringComparison.OrdinalIgnoreCase);

      if ( sNameIsLibrary )
      {
        foreach (var lib in Settings.Paths.SearchLibFolders)
        {
          string sSearchFullPath = LookInSubFoldersForFile(lib, sName, bRecursiveSearch, 0);
          if (!string.IsNullOrWhiteSpace(sSearchFullPath))
          {
            return sSearchFullPath;
          }
        }
      }

      // Now try the supporting locations
      foreach( var sup in Settings.Paths.SearchSupportFolders)
      {
        string sSearchFullPath = LookInSubFoldersForFile(sup, sName, bRecursiveSearch, 0);
        if (!string.IsNullOrWhiteSpace(sSearchFullPath))
        {
          return sSearchFullPath;
        }
      }


      // If this is a .lib, try to search the library locations list first.
      if (sNameIsLibrary)
      {
        foreach (var lib in Settings.LegacyPaths.SearchLibFolders)
        {
          string sSearchFullPath = LookInSubFoldersForFile(lib, sName, bRecursiveSearch, 0);
          if (!string.IsNullOrWhiteSpace(sSearchFullPath))
          {
            return sSearchFullPath;
          }
        }
      }

      // Now try the supporting locations
      foreach (var sup in Settings.LegacyPaths.SearchSupportFolders)
      {
        string sSearchFullPath = LookInSubFoldersForFile(sup, sName, bRecursiveSearch, 0);
        if (!string.IsNullOrWhiteSpace(sSearchFullPath))
        {
          return sSearchFullPath;
        }
      }


      //
      // Try stripping the name and searching again.
      if (!string.IsNullOrWhiteSpace(sFileNameWithoutExtension))
      {
        // This retry always recurses, whatever bRecursiveSearch was, and the full name is not
        // recorded as failed.
        return FindFile(sFileNameWithoutExtension,true);
      }


      m_bogus_lib_list.Add(sName);
      return null;
    }

    protected void CacheSearchLocations()
    {
      if (m_cached_search_locations == null)
      {
        m_cached_search_locations = new List<string>(10);
      }
    }

    /// <summary>
    /// Adds dir and its readable subfolders to the cache, with depth capped when the limit is
    /// positive. m_cached_search_locations must already exist; any exception is reported and that
    /// branch is skipped.
    /// </summary>
    protected void CacheSearchLocations(string dir, int level)
    {
      try
      {
        if (System.IO.Directory.Exists(dir) && UserHasReadAccess(dir))
        {
          // Subfolders are listed before dir is added, so a listing failure keeps dir out of the
          // cache.
          var sub_directories = System.IO.Directory.GetDirectories(dir);
          m_cached_search_locations.Add(dir);
          // Only the top folder gets a watcher; IncludeSubdirectories lets it cover the whole
          // tree.
          if (level < 1)
          {
            var watcher = new System.IO.FileSystemWatcher(dir);
            watcher.Changed += WatcherChanged;
            watcher.Created += WatcherChanged;
            watcher.Deleted += WatcherChanged;
            watcher.Renamed += WatcherRenamed;
            watcher.EnableRaisingEvents = true;
            watcher.IncludeSubdirectories = true;
            m_cached_file_system_watchers.Add(watcher);
          }
          // With a limit of 2, folders at levels 0 to 2 are cached.
          if (Settings.FindFileRecursSubDirectoryMax > 0 && level >= Settings.FindFileRecursSubDirectoryMax)
            return; // recusive depth exceeded
          foreach (var d in sub_directories)
            CacheSearchLocations(d, level + 1);
        }
      }
      catch(Exception e)
      {
        HostUtils.ExceptionReport(e);
      }
    }

    void WatcherRenamed(object sender, System.IO.RenamedEventArgs e)
    {
      // A renamed folder replaces its old entry in place; if the old path was not cached, the new
      // one is appended.
      if (Directory.Exists(e.FullPath))
      {
        var index = m_cached_search_locations.IndexOf(e.OldFullPath);
        if (index < 0)
        {
          m_cached_search_locations.Add(e.FullPath);
        }
        else
        {
          m_cached_search_locations[index] = e.FullPath;
        }
      }
    }

    void WatcherChanged(object sender, System.IO.FileSystemEventArgs e)
    {
      try 
      {
        // Changed events need no action; renames are handled in WatcherRenamed.
        switch (e.ChangeType)
        {
          case WatcherChangeTypes.Created:
            if (Directory.Exists(e.FullPath))
            {
              m_cached_search_locations.Add(e.FullPath);
            }
            break;
          case WatcherChangeTypes.Deleted:
            if( m_cached_search_locations.Contains(e.FullPath) )
              m_cached_search_locations.Remove(e.FullPath);
            break;
        }      
      }
      catch(Exception ee)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(ee);
      }
    }
  }
}
