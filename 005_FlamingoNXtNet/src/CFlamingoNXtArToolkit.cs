using System;
using System.Collections.Generic;
using System.IO;
#if !RDK_UNCHECKED
#endif

using System.Xml.Xsl;
using System.Xml.XPath;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security.AccessControl;

using Rhino;
using Rhino.Geometry;
using Rhino.FileIO;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Render;

using TallaVel;

namespace FlamingoNXtNet
{
	public class CFlamingoNXtArToolkit: MArToolkit
	{

		WindowsIdentity m_user = null;
		#region breakdown and setup
		/// <summary>
		/// The names of our pre search folders. 
		/// </summary>
		public enum PreSearchPathFolder : int
		{
			ModelFolder,
			ModelEmbededFilesFolder,
			WorkingFolder,
			TransportFolder,
			V2LanguageFolder,
			LanguageFolder,
			V2SupportFolder,
			TempFolder,
			PreSearchCount
		}
		public CFlamingoNXtArToolkit()
		{
			TransportModelPath = "";
			m_windows_folder = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\"; // the parent of System32
			EventWatchers.Document.NewDocument += Document_NewDocument;
		}
		protected void Document_NewDocument(object sender, EventArgs e)
		{
			ClearFileSearchCaches();
		}
		public void ClearFileSearchCaches()
		{
			m_bogus_folder_list.Clear();
			m_bogus_lib_list.Clear();
 			m_lib_list.Clear();
		}
		#endregion
		#region AR file finding stuff
		public class CLibRec
		{
			public CLibRec()
			{
				FileName = "";
				FullPath = "";
			}
			public CLibRec(string sName, string sFullPath)
			{
				FileName = sName;
				FullPath = sFullPath;
			}
			public string FullPath;
			public string FileName;
		}	        
		List<CLibRec> m_lib_list = new List<CLibRec>();
		List<string> m_bogus_lib_list = new List<string>();
		List<string> m_bogus_folder_list = new List<string>();



    string m_windows_folder;
    protected void CacheSearchLocations()
    {
      if (m_cached_search_locations != null)
        return;
      m_cached_search_locations = new List<string>(10);
      List<string> search_list = Util.FlamingoNXt().AppSettings.NXtPaths.SearchSupportFolders;
      foreach (string a in search_list)
        CacheSearchLocations(a, 0);
    }
    List<FileSystemWatcher> m_cached_file_system_watchers = new List<FileSystemWatcher>();
    List<string> m_cached_search_locations=null;
    protected void CacheSearchLocations(string dir, int level)
    {
      try
      {
        if (Directory.Exists(dir)&&UserHasReadAccess(dir))
        {
          string[] dirs = Directory.GetDirectories(dir);

          m_cached_search_locations.Add(dir);
          if (level < 1)
          {
            FileSystemWatcher watcher = new FileSystemWatcher(dir);
            watcher.Changed += new FileSystemEventHandler(watcher_Changed);
            watcher.Created += new FileSystemEventHandler(watcher_Changed);
            watcher.Deleted += new FileSystemEventHandler(watcher_Changed);
            watcher.Renamed += new RenamedEventHandler(watcher_Renamed);
            watcher.EnableRaisingEvents = true;
            watcher.IncludeSubdirectories = true;
            m_cached_file_system_watchers.Add(watcher);
          }
          if(Util.AppSettings.FindFileRecursSubDirectoryMax>0&&level>= Util.AppSettings.FindFileRecursSubDirectoryMax)
            return;
          if (dirs == null)
            return;
          foreach(string d in dirs)
          {
            CacheSearchLocations(d, level + 1);
          }
        }
      }
      catch (Exception whatev)
      {
        Util.DebugWriteException(whatev);
      }
    }
    void watcher_Renamed(object sender, RenamedEventArgs e)
    {
      if(!Directory.Exists(e.FullPath))
        return;
      int l= m_cached_search_locations.IndexOf(e.OldFullPath);
      if(l< 0)
      {
        m_cached_search_locations.Add(e.FullPath);
      }
      else
      {
        m_cached_search_locations[l] = e.FullPath;
      }

    }

    void watcher_Changed(object sender, FileSystemEventArgs e)
    {
      try
      {
        switch(e.ChangeType)
        {
          case WatcherChangeTypes.Created:
            if (Directory.Exists(e.FullPath))
            {
              m_cached_search_locations.Add(e.FullPath);
            }
            break;
          case WatcherChangeTypes.Deleted:
            if (m_cached_search_locations.Contains(e.FullPath))
            {
              m_cached_search_locations.Remove(e.FullPath);
            }
            break;
          default:
            break;
        }
      }
      catch (Exception whatev)
      {
        Util.DebugWriteException(whatev);
      }
    }
		// the method that searches for the file that we need
		// it First looks to see if the parameter is a path + file that exists.
		// if so it returns the path + file as the file to open.
		// if not it sees if the file is already in our list of previously found files
		// if so they return the files path + file.
		// if not.... it looks in all the directories that we have previously established
		// it searches for the file that we are looking for.
		// while searching it remembers which files don't exist so it never searches for those more than once.
		// returns the full path + file name of the file. 
    public override string FindFile(string sName)
    {
      return FindFile(sName, true);
    }
    public string TransportModelPath { get; set; }
    public string GetPreSearchPathFolder(int iFolder)
    {
			switch (iFolder)
			{
				case (int)PreSearchPathFolder.ModelFolder:
				case (int)PreSearchPathFolder.ModelEmbededFilesFolder:
          {
						var doc = RhinoDoc.ActiveDoc;
						if (doc != null)
						{
							string path = doc.Path;
							if (!string.IsNullOrEmpty(TransportModelPath))
								path = TransportModelPath;
							if (!string.IsNullOrEmpty(path))
							{
								if (string.Compare(path.Substring(0, "Untitled".Length), "Untitled", StringComparison.OrdinalIgnoreCase) == 0)
									return null;
								int i1 = path.LastIndexOf('\\');
								return i1 < 1 ? path : path.Substring(0, i1);
							}
						}
					}
          break;
				case (int)PreSearchPathFolder.WorkingFolder:
					return Directory.GetCurrentDirectory();
				case (int)PreSearchPathFolder.TransportFolder:
          {
						string sModel = GetPreSearchPathFolder((int)PreSearchPathFolder.ModelFolder);
						if (!string.IsNullOrEmpty(sModel))
							return string.Format("{0}\\{1}", sModel, Rhino.UI.Localization.LocalizeString("FlamingoTransport", 236));
					}
          break;
				case (int)PreSearchPathFolder.LanguageFolder:
					return Util.FlamingoNXt().AppSettings.NXtPaths.LibrariesFolder;
				case (int)PreSearchPathFolder.V2LanguageFolder:
					return Util.FlamingoNXt().AppSettings.V2Paths.LibrariesFolder;
				case (int)PreSearchPathFolder.V2SupportFolder:
					return Util.FlamingoNXt().AppSettings.V2Paths.SupportFolder;
				case (int)PreSearchPathFolder.TempFolder:
					return Util.TemporaryFileFolder(true);
			}
			return null;
		}
    bool PathInBogusFolderList(string sPath)

    {
      return m_bogus_folder_list.Contains(sPath);
    }
    protected bool UserHasReadAccess(string sPath)
    {
      try
      {
        if (m_user == null)
          m_user = WindowsIdentity.GetCurrent();
        if (m_user == null)
          return false;

        DirectorySecurity dir_sec = Directory.GetAccessControl(sPath, AccessControlSections.Access);
        if (dir_sec == null)
          return false;
        AuthorizationRuleCollection access_rules =
          dir_sec.GetAccessRules(true, true,typeof(System.Security.Principal.SecurityIdentifier));
        if(access_rules==null)
          return false;

        foreach(var ar in access_rules)
        {
          FileSystemAccessRule rule = ar as FileSystemAccessRule;
          if (rule != null)
          {
            if(m_user.User.Equals(rule.IdentityReference) ||
              ((m_user.Groups!=null&&m_user.Groups.Contains(rule.IdentityReference))))
            {
              if (((rule.FileSystemRights&FileSystemRights.Read) == FileSystemRights.Read) ||
               ((rule.FileSystemRights & FileSystemRights.ReadData) == FileSystemRights.ReadData)
                )
              {
                return rule.AccessControlType.Equals(AccessControlType.Allow);
              }
            }
          }
        }
        return false;
      }
      catch (UnauthorizedAccessException uendataped)
      {
        m_bogus_folder_list.Add(sPath);
      }
      catch(Exception ootherwise)
      {
      }
      return false;
    }
		public string FindFile(string sName, bool bRecursiveSearch)
		{
			if (string.IsNullOrEmpty(sName))
				return null;

      CacheSearchLocations();

			string cycleN1 = null;
			int iNameSlash1 = sName.LastIndexOf('\\');
			if (iNameSlash1 >= 0)
			{
				if (System.IO.File.Exists(sName)) return sName;
				cycleN1 = sName.Substring(iNameSlash1 + 1);
				if (cycleN1.Length < 1) cycleN1 = null;
			}

			foreach (CLibRec libRec1 in m_lib_list)
			{
				if (string.Compare(libRec1.FileName, sName, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(libRec1.FullPath, sName, StringComparison.OrdinalIgnoreCase) == 0)
					return libRec1.FullPath;
			}
			int bogCount1 = m_bogus_lib_list.Count;
			for (int bogSearch1 = 0; bogSearch1 < bogCount1; bogSearch1++)
			{
				if (string.Compare(m_bogus_lib_list[bogSearch1], sName, StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (!string.IsNullOrEmpty(cycleN1))
						return FindFile(cycleN1, bRecursiveSearch);
					return null;
				}
			}

			int iPreSearchCount1 = (int)PreSearchPathFolder.PreSearchCount;
			for (int iSearch1 = 0; iSearch1 < iPreSearchCount1; iSearch1++)
			{
				string searchFolder = GetPreSearchPathFolder(iSearch1);
				if (!string.IsNullOrEmpty(searchFolder))
				{
					string res1 = LookInSubFoldersForFile(searchFolder, sName, bRecursiveSearch, 0);

					if (!string.IsNullOrEmpty(res1))
						return res1;
				}
			}


			if (Util.FlamingoNXt().AppSettings.NXtPaths.SupportFolder != null)
			{
				string res1 = LookInSubFoldersForFile(Util.FlamingoNXt().AppSettings.NXtPaths.SupportFolder, sName, bRecursiveSearch, 0);

				if (!string.IsNullOrEmpty(res1))
					return res1;
			}


      if(m_cached_search_locations!=null)
      {
        foreach(string search_location in m_cached_search_locations)
        {
          string restuff=LookInSubFoldersForFile(search_location, sName, false,0);
          if (!string.IsNullOrEmpty(restuff))
            return restuff;
        }
      }

			if (sName.Length > 5 && sName[sName.Length - 5] == '.' && sName.EndsWith("lib", StringComparison.OrdinalIgnoreCase))
			{
				foreach (string sv2Folder in Util.FlamingoNXt().AppSettings.V2Paths.SearchLibFolders)
				{
					string res1 = LookInSubFoldersForFile(sv2Folder, sName, bRecursiveSearch, 0);

					if (!string.IsNullOrEmpty(res1))
						return res1;
				}
			}

			foreach (string sv2Folder in Util.FlamingoNXt().AppSettings.V2Paths.SearchSupportFolders)
			{
				string res1 = LookInSubFoldersForFile(sv2Folder, sName, bRecursiveSearch, 0);

				if (!string.IsNullOrEmpty(res1))
					return res1;
			}

			if (!string.IsNullOrEmpty(cycleN1))
			{
				return FindFile(cycleN1);
			}
			m_bogus_lib_list.Add(sName);
			return null;
		}
		#endregion

		#region Path stuff
    private string LookInSubFoldersForFile(string path, string fileName, bool lookInSubFolders, int level)
		{
			try
			{

				if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fileName))
					return null;
				if (!Directory.Exists(path))
					return null;
				if (!path.EndsWith("\\"))
					path += "\\";
        if (PathInBogusFolderList(path))
          return null;
        if (fileName.Contains("\\"))
          fileName = Path.GetFileName(fileName);

        if(lookInSubFolders&&!UserHasReadAccess(path))
        {
          m_bogus_folder_list.Add(path);
          return null;
        }

				string res = string.Format("{0}{1}", path, fileName);
				if (File.Exists(res))
					return res;

        if(Util.AppSettings.FindFileRecursSubDirectoryMax>0&& level> Util.AppSettings.FindFileRecursSubDirectoryMax)
          return null;

				if (!lookInSubFolders)
					return null;

        if (PathInBogusFolderList(path))
          return null;
        if (path.Length >= m_windows_folder.Length && string.Compare(m_windows_folder, path.Substring(0, m_windows_folder.Length), StringComparison.OrdinalIgnoreCase) == 0)
          return null;
				if (Directory.Exists(path))
				{

					string[] s = Directory.GetDirectories(path);

          for (int i = 0; (Util.AppSettings.FindFileRecursSubDirectoryMax <= 0 || level < Util.AppSettings.FindFileRecursSubDirectoryMax) && i < s.Length; i++)
					{
            if (PathInBogusFolderList(s[i]))
              continue;

            res = LookInSubFoldersForFile(s[i], fileName, true, level + 1);
						if (!string.IsNullOrEmpty(res))
							return res;
					}

				}

			}
      catch(UnauthorizedAccessException whatev)
      {
        m_bogus_folder_list.Add(path);
      }
			catch (Exception e)
			{
        RhinoApp.Write(string.Format(Rhino.UI.Localization.LocalizeString("Error searching for sub directories in directory \"{0}\".  Exception message: \"{1}\"\n", 237), path, e.Message));
        m_bogus_folder_list.Add(path);
			}
			return null;
		}
		#endregion
	}
}
