/*
 * Resolves a file name or path to a full path on disk by trying a fixed chain of folders in turn:
 * folders derived from the active document and application settings, the nXt support folder, a
 * cached list of support folders and their subfolders, V2 library folders for some library names,
 * and V2 support folders. FindFile drives the chain and hands each folder to
 * LookInSubFoldersForFile, which checks it and may search its subfolders depth first. Names that
 * were not found and folders that could not be read go into lists that later calls consult, and a
 * new-document event clears those lists. The cached support locations are built once, on the first
 * FindFile call. FileSystemWatchers on the top-level support folders then keep that cache current
 * as directories are created, deleted or renamed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using MIROZO.Rhino;
using TallaVel;
using FlamingoNXtNet.EventWatchers;

namespace FlamingoNXtNet 
{
	/// <summary>
	/// MArToolkit and MArEdit
	/// There is ONLY ONE instance of the Toolkit...the active Model Dll
	/// </summary>
	public class CFlamingoNXtArToolkit : TallaVel.MArToolkit, IDisposable
	{

        /// <summary>
        /// The order of these members is the order in which FindFile tries the pre-search folders,
        /// because it loops from 0 up to kPreSearchCount; kPreSearchCount is only the loop bound
        /// and GetPreSearchPathFolder returns null for it.
        /// </summary>
        public enum kPreSearchPathFolder
        {
            kModelFolder = 0,
            kModelEmbededFilesFolder,
            kWorkingFolder,
            kTransportFolder,
            kV2LanguageFolder,
            kLanguageFolder,
            kV2SupportFolder,
            kTempFolder,
            kPreSearchCount
        }

        /// <summary>
        /// Filled on the first call to UserHasReadAccess and then reused for every later access
        /// check.
        /// </summary>
        protected WindowsIdentity m_User;
        protected string          m_sWindowsFolder;
        /// <summary>
        /// When not empty, this replaces the active document's own path as the source of the model
        /// folder in GetPreSearchPathFolder.
        /// </summary>
        protected string          m_sTransportModelPath = "";
        /// <summary>
        /// Null means the cache has not been built yet, and CacheSearchLocations uses that as its
        /// only guard; ClearFileSearchCaches does not reset it, so after the first build only the
        /// watcher handlers change it.
        /// </summary>
        protected List<string>    m_CachedSearchLocations;
        /// <summary>
        /// Holds one watcher for each top-level support folder; keeping them in this list keeps
        /// them referenced for the toolkit's lifetime.
        /// </summary>
        protected List<FileSystemWatcher> m_CachedFileSystemWatchers = new List<FileSystemWatcher>();

        /// <summary>
        /// Pairs a bare file name with its resolved path; FindFile returns m_full_path when the
        /// requested name matches either field, ignoring case.
        /// </summary>
        public class CLibRec
        {
            public string m_full_path = "";
            public string m_fname     = "";

            public CLibRec()
            {
            }

            public CLibRec( string sName, string sFullPath )
            {
                m_fname     = sName;
                m_full_path = sFullPath;
            }
        }

        // Folder where library files exist...
        //
        protected List<CLibRec> m_lib_list = new List<CLibRec>();
        /// <summary>
        /// Holds names for which a full FindFile search failed, so a repeat request for the same
        /// name skips the folder walk.
        /// </summary>
        protected List<string> m_bogus_lib_list = new List<string>();
        /// <summary>
        /// Holds folders that could not be read or that threw while being searched; List.Contains
        /// compares exact strings, so an entry only matches a path written in the same form, with
        /// or without a trailing backslash.
        /// </summary>
        protected List<string> m_bogus_folder_list = new List<string>();

        // Constructor
        //
        public CFlamingoNXtArToolkit( CFlamingoNXtNetApp app )
        {
            // The Windows folder (the parent of the system folder) plus a trailing backslash, used
            // as a case-insensitive prefix to keep the walk out of that tree.
            m_sWindowsFolder = Environment.GetFolderPath( Environment.SpecialFolder.Windows ) + "\\"; // C:\WINDOWS\.

            // Track the new document.  Need to clear out the "file search cache"
            //
            EventWatchers.Document.NewDocument += new EventHandler( Document_NewDocument );
        }

        /// <summary>
        /// Subscribed in the constructor, so every new document starts with empty name and folder
        /// caches.
        /// </summary>
        protected void Document_NewDocument( object sender, System.EventArgs e )
        {
            ClearFileSearchCaches();
        }

        public void ClearFileSearchCaches()
        {
            // Resets only the per-document lists; the cached search locations and their watchers
            // are kept.
            m_bogus_folder_list.Clear();
            m_bogus_lib_list.Clear();
            m_lib_list.Clear();
        }

        public override string FindFile( string sName )
        {
            // A name-only lookup always allows subfolder recursion.
            return FindFile( sName, true );
        }

        public string TransportModelPath
        {
            get { return m_sTransportModelPath;  }
            set { m_sTransportModelPath = value; }
        }

        /// <summary>
        /// Maps a kPreSearchPathFolder index to a folder, or returns null when the folder cannot be
        /// determined; any index not handled below, such as kPreSearchCount, also returns null.
        /// </summary>
        public string GetPreSearchPathFolder( int iFolder )
        {
            string sRet = "";
            MRhinoDoc rdev = null;

            switch ( iFolder) 
            {
                case (int)kPreSearchPathFolder.kModelFolder:
                // Both model cases return the same folder: the directory of the active document or
                // of the TransportModelPath override.
                case (int)kPreSearchPathFolder.kModelEmbededFilesFolder:

                    rdev = RhUtil.RhinoApp().ActiveDoc();

                    if ( rdev != null )
                    {
                        sRet = rdev.GetPathName();
                        if ( TransportModelPath != null && TransportModelPath.Length > 0 )
                        {
                            sRet = TransportModelPath;
                        }

                        if ( sRet != null && sRet.Length > 0 )
                        {
                            string sUntitled = "Untitled";
                            // A path that starts with "Untitled", ignoring case, is taken as an
                            // unsaved document, so there is no model folder to search.
                            if( string.Compare( sRet.Substring( 0, sUntitled.Length ), sUntitled, true) == 0 )
                            {
                                return null;
                            }

                            // Trims off the file name, e.g. "C:\Models\car.3dm" gives i = 9 and
                            // the result "C:\Models"; with no backslash, or one only at index 0,
                            // the whole string is returned.
                            int i = sRet.LastIndexOf( '\\' );
                            string path = null;
                            if( i < 1 ) 
                            {
                                path = sRet;
                            } 
                            else 
                            {
                                path = sRet.Substring( 0, i );
                            }

                            return path;
                        }
                    }

                    break;

                case (int)kPreSearchPathFolder.kWorkingFolder:
                    return Directory.GetCurrentDirectory();

                case (int)kPreSearchPathFolder.kTransportFolder:
                    // Builds on the model folder, so the transport folder is null whenever the
                    // model folder is null or the document is untitled.
                    sRet = this.GetPreSearchPathFolder( (int)kPreSearchPathFolder.kModelFolder );

                    if ( sRet != null && sRet.Length > 0 )
                    {
                        // Appends a subfolder named by localized string 236 to the model folder.
                        return string.Format( "{0}\\{1}", sRet, FlamingoNXtNet.UI.Localization.LocalizeString( "FlamingoTransport", 236 ) );
                    }

                    break;

                case (int)kPreSearchPathFolder.kLanguageFolder:
                    return Util.FlamingoNXt().AppSettings.nXtPaths.LibrariesFolder;

                case (int)kPreSearchPathFolder.kV2LanguageFolder:
                    return Util.FlamingoNXt().AppSettings.V2Paths.LibrariesFolder;

                case (int)kPreSearchPathFolder.kV2SupportFolder:
                    return Util.FlamingoNXt().AppSettings.V2Paths.SupportFolder;

                case (int)kPreSearchPathFolder.kTempFolder:
                    // Passes true to Util.TemporaryFileFolder.
                    return Util.TemporaryFileFolder( true );
            }

            return null;

        } // GetPreSearchPathFolder

        // Check whether the folder is in the bogus folder list.
        //
        bool PathInBogusFolderList( string sPath)
        {
            return m_bogus_folder_list.Contains( sPath );
        }

        // Check Folder Access: Is the user {or groups user is in} allowed read  access.
        //
        protected bool UserHasReadAccess( string sPath )
        {
            try
            {
                if ( m_User == null )
                {
                    m_User = WindowsIdentity.GetCurrent();
                }

                if ( m_User != null ) 
                {
                    // This will throw an exception if there is no access to the folder.
                    //
                    DirectorySecurity sd = Directory.GetAccessControl( sPath, AccessControlSections.Access );

                    if ( sd != null )
                    {
                        // Is this path in the Allow Access List
                        //
                        AuthorizationRuleCollection rules = sd.GetAccessRules( true, true, typeof( SecurityIdentifier ) );

                        if ( rules != null )
                        {
                            for ( int i=0; i<rules.Count; i++ )
                            {
                                FileSystemAccessRule rule = rules[  i ] as FileSystemAccessRule;

                                if ( rule != null )
                                {
                                    // Is this user in the Access Rule Group
                                    //
                                    if ( m_User.User.Equals( rule.IdentityReference ) || ( m_User.Groups != null && m_User.Groups.Contains( rule.IdentityReference ) ) )
                                    {
                                        // This user is in this group, Is the user allowed Read Access
                                        //
                                        if ( ( (rule.FileSystemRights & FileSystemRights.Read    ) == FileSystemRights.Read     ) ||
                                             ( (rule.FileSystemRights & FileSystemRights.ReadData) == FileSystemRights.ReadData )    )
                                        {
                                            // Does this User have Read Access?  Allow or Denied?
                                            //
                                            return rule.AccessControlType.Equals( AccessControlType.Allow );
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // If we get here we don't have read access...
                return false;
            }
            catch ( UnauthorizedAccessException ) // System.Security.SecurityException, etc
            {
                // Add this to our bogus list
                //
                m_bogus_folder_list.Add( sPath );
            }
            catch ( Exception )
            {
            }

            return false;
        }

        // Should we look in the sub directory???  Lots of things to consider here
        //
        // Current Directory, Translator Directory, sub directories, etc
        //
        private string LookInSubFoldersForFile( 
            string sPath,                     // Current path we are looking at
            string sFile,                     // Current file     "      "    "
            bool   bLookInSubFolders,         // Should we start seaching subDirectory if we don't find it at the current level?
            int    iLevel                     // Sub Directory Level
        )
        {
            // Checks for the file directly in sPath, then, when recursion is allowed and the depth
            // limit permits, walks each subfolder depth first and returns the first hit. The
            // read-access check runs only when bLookInSubFolders is true, so non-recursive lookups
            // of cached locations skip it. Every failure returns null.
            try
            {
                if ( sPath == null || sPath.Length < 1 || sFile == null || sFile.Length < 1 || !Directory.Exists( sPath ) )
                {
                    return null;
                }

                // Clean up sPath
                //
                if ( !sPath.EndsWith( "\\" ) )
                {
                    // A trailing backslash lets the path be joined directly with the file name and
                    // gives it one consistent form for the bogus-folder lookup.
                    sPath += "\\";
                }

                if( PathInBogusFolderList( sPath ) )
                {
                    return null;
                }

                if( sFile.Contains("\\") )
                {
                    // Only the file name part is searched for, so "sub\a.lib" is looked up as
                    // "a.lib" in each folder.
                    sFile = Path.GetFileName( sFile );
                }

                // Bogus Windows folder may throw exception??
                //
                if ( bLookInSubFolders && ( !UserHasReadAccess( sPath ) ) )
                {
                    m_bogus_folder_list.Add( sPath );
                    return null;
                }

                string sRet = string.Format( "{0}{1}", sPath, sFile );
                // The file test comes before the depth checks, so a folder at the deepest allowed
                // level is still checked for the file itself.
                if ( File.Exists( sRet ) )
                {
                    return sRet;
                }

                // Together with the loop condition below, this bounds the depth: with a maximum of
                // 2, the root is level 0, its children are level 1, and grandchildren at level 2
                // are checked for the file but never descended into; a maximum of zero or less
                // means no limit.
                if ( ( Util.AppSettings.FindFileRecursSubDirectoryMax > 0 ) && ( iLevel > Util.AppSettings.FindFileRecursSubDirectoryMax )  )
                {
                    return null;
                }

                if ( !bLookInSubFolders )
                {
                    return null;
                }

                if ( PathInBogusFolderList( sPath ) )
                {
                    return null;
                }

                // Stay in the FNX hierarchy, don't search the Window Directory
                //
                if ( ( sPath.Length >= m_sWindowsFolder.Length ) && ( string.Compare( m_sWindowsFolder, sPath.Substring( 0, m_sWindowsFolder.Length ), true ) == 0 ) )
                {
                    return null;
                }

                // Lets check all the sub-directories ON THIS LEVEL
                //
                if ( Directory.Exists( sPath ) )
                {
                    // GetDirectories can throw UnauthorizedAccessException, which is caught below
                    // and puts sPath into the bogus-folder list.
                    string[] folders = System.IO.Directory.GetDirectories( sPath );

                    // Zero or a negative maximum searches every level, as the depth check above takes it.
                    for ( int i=0; ( ( ( Util.AppSettings.FindFileRecursSubDirectoryMax <= 0 ) ||                        // Search Forever
                                         ( iLevel < Util.AppSettings.FindFileRecursSubDirectoryMax ) ) ) &&
                                         ( i<folders.Length ); i++ )
                    {
                        // Child paths from GetDirectories have no trailing backslash, and the
                        // recursive call adds one before its own bogus-list check.
                        if ( !PathInBogusFolderList( folders[ i ] ) )
                        {
                            sRet = LookInSubFoldersForFile
                            (
                                folders[ i ],                                                 // Current path we are looking at.
                                sFile,                                                        // Current file     "      "    "
                                bLookInSubFolders,                                            // Should we start seaching subDirectory if we don't find it at the current level?
                                iLevel + 1                                                    // Sub Directory Level
                            );

                            if ( sRet != null && sRet.Length > 0 )
                            {
                                return sRet;
                            }
                        }
                    }
                }
            }

            catch( UnauthorizedAccessException )
            {
                // Add this to our bogus list
                //
                m_bogus_folder_list.Add( sPath );
            }

            catch( Exception except )
            {
                // Unexpected errors are printed to the Rhino command line, and the folder is
                // marked bogus so later searches skip it until the caches are cleared.
                RhUtil.RhinoApp().Print
                (
                    string.Format( FlamingoNXtNet.UI.Localization.LocalizeString( "Error searching for sub directories in directory \"{0}\".  Exception message: \"{1}\"\n", 237 ), sPath, except.Message )
                );

                // Add this to our bogus folder list
                //
                m_bogus_folder_list.Add( sPath );

            } // catch( Exception except )

            return null;

        } // LookInSubFoldersForFile

        /// <summary>
        /// Search order: an existing path as given, earlier results, each pre-search folder, the
        /// nXt support folder, the cached support locations, V2 library folders (only for some
        /// names ending in "lib"), V2 support folders, and finally a retry with the bare file name.
        /// The first non-empty result wins.
        /// </summary>
        public string FindFile( string sName, bool bRecursiveSearch )
        {
            if ( sName == null || sName.Length < 1 )
            {
                return null;
            }

            // Builds the cached support locations on the first call only.
            CacheSearchLocations();


            // This can happen with a path
            //
            string name = null;
            // If sName contains a backslash and names an existing file, it is returned as is;
            // otherwise name keeps the part after the last backslash for the fallback retries.
            int indx = sName.LastIndexOf( '\\' );
            if( indx >= 0 ) 
            {
                if ( File.Exists( sName ) )
                {
                    return sName;
                }

                name = sName.Substring( indx + 1 );
                if( name.Length < 1 ) 
                {
                    name = null;
                }
            }

            // Repeated searches
            //
            int i = 0;
            int count = 0;
            // Matches either the stored file name or the stored full path, ignoring case.
            for ( i=0, count = m_lib_list.Count; i<count; i++ )
            {
                CLibRec rec = m_lib_list[ i ] as CLibRec;
                if ( string.Compare( rec.m_fname, sName, true ) == 0 || string.Compare( rec.m_full_path, sName, true ) == 0 )
                {
                    return rec.m_full_path;
                }
            }

            // A name that failed before is not searched again; if it had a path part, the bare
            // file name is tried instead, e.g. an earlier failed "C:\old\a.lib" becomes
            // FindFile("a.lib", bRecursiveSearch).
            for ( i=0, count = m_bogus_lib_list.Count; i<count; i++ )
            {
                if ( string.Compare( m_bogus_lib_list[ i ], sName, true ) == 0 )
                {
                    if( string.IsNullOrEmpty(name) ) 
                    {
                        return null;
                    }
                    return FindFile( name, bRecursiveSearch );
                }
            }


            // Try our pre-search folders...( Working, Model, Model Embeded )
            //
            // Stay in the FNX hierarchy, don't search the Windows Directory
            //
            string sFolder = "";
            string sPath   = "";

            // Tries the pre-search folders in enum order, skipping any that GetPreSearchPathFolder
            // returns as null or empty.
            for ( i=0; i<(int)kPreSearchPathFolder.kPreSearchCount; i++ )
            {
                sFolder = GetPreSearchPathFolder( i );
                if ( sFolder != null && sFolder.Length > 0 )
                {
                    sPath = LookInSubFoldersForFile( sFolder, sName, bRecursiveSearch, 0 );

                    // Found...
                    //
                    if ( sPath != null && sPath.Length > 0 )
                    {
                        return sPath;
                    }
                }
            }

            if ( Util.FlamingoNXt().AppSettings.nXtPaths.SupportFolder != null )
            {
                // Passes the full sName; LookInSubFoldersForFile strips any path part itself.
                sPath = LookInSubFoldersForFile( Util.FlamingoNXt().AppSettings.nXtPaths.SupportFolder, sName, bRecursiveSearch, 0 );
                if ( sPath != null && sPath.Length > 0 )
                {
                    return sPath;
                }
            }


            // Search any other sub directory where the support file may exist
            // 
            if ( m_CachedSearchLocations != null )
            {
                for ( i=0; i<m_CachedSearchLocations.Count; i++ )
                {
                    // Passes false because the cached list already contains the subfolders, so
                    // each entry only needs a direct check for the file.
                    sPath = LookInSubFoldersForFile( m_CachedSearchLocations[ i ], sName, false, 0 );

                    if ( !String.IsNullOrEmpty(sPath)  )
                    {
                        return sPath;
                    }
                }
            }

            

            // Stay in the FNX hierarchy, don't search the Windows Directory
            //
            if ( sName.Length > 5 && sName[ sName.Length - 5 ] == '.' && sName.EndsWith( "lib", System.StringComparison.OrdinalIgnoreCase ) )
            {
                // The V2 library folders are searched only when the name has a four-character
                // extension ending in "lib", e.g. "oak.rlib" (length 8, '.' at index 3); "oak.lib"
                // fails the test because index 2 is 'k'.
                for ( i=0; i<Util.FlamingoNXt().AppSettings.V2Paths.SearchLibFolders.Count; i++ )
                {
                    sPath = LookInSubFoldersForFile( Util.FlamingoNXt().AppSettings.V2Paths.SearchLibFolders[ i ], sName, bRecursiveSearch, 0 );
                    if ( sPath != null && sPath.Length > 0 )
                    {
                        return sPath;
                    }
                }
            }


            // Stay in the FNX hierarchy, don't search the Windows Directory
            //
            for ( i=0; i<Util.FlamingoNXt().AppSettings.V2Paths.SearchSupportFolders.Count; i++ )
            {
                sPath = LookInSubFoldersForFile( Util.FlamingoNXt().AppSettings.V2Paths.SearchSupportFolders[ i ], sName, bRecursiveSearch, 0 );
                if ( sPath != null && sPath.Length > 0 )
                {
                    return sPath;
                }
            }

            // Retries with the bare file name through the one-argument overload, which always
            // searches recursively whatever bRecursiveSearch was; sName itself is not recorded as
            // a miss on this path.
            if( name != null && name.Length > 0 )
            {
                return FindFile( name );
            }

            // Records the miss so later requests for the same name, ignoring case, return without
            // walking the folders.
            m_bogus_lib_list.Add( sName );
	        return null;

        } // FindFile

        /// <summary>
        /// The null check makes this run once; a new list is created before the walk, so a walk
        /// that finds nothing still counts as built.
        /// </summary>
        protected void CacheSearchLocations()
        {
            if( m_CachedSearchLocations != null )
            {
                return;
            }

            m_CachedSearchLocations = new List<string>( 10 );

            CFlamingoNXtNetPaths nxtPaths = Util.FlamingoNXt().AppSettings.nXtPaths;

            for ( int i=0; i<Util.FlamingoNXt().AppSettings.nXtPaths.SearchSupportFolders.Count; i++ )
            {
                CacheSearchLocations( nxtPaths.SearchSupportFolders[i], 0 );
            }
        }


        /// <summary>
        /// Adds dir before its subfolders, so the list is in pre-order, and only if the folder
        /// exists and passes the read-access check. Any exception quietly ends the walk of that
        /// branch. The depth limit matches LookInSubFoldersForFile: with a maximum of 2, folders at
        /// level 2 are added but not descended into.
        /// </summary>
        protected void CacheSearchLocations( string dir, int level )
        {
            try
            {
                if( Directory.Exists(dir) && UserHasReadAccess( dir ) )
                {
                    string[] folders = System.IO.Directory.GetDirectories( dir );
                    m_CachedSearchLocations.Add( dir );

                    // Only add watchers to the high level folders.
                    // 
                    if( level < 1)
                    {
                        // Only level-0 folders get a watcher; IncludeSubdirectories lets that one
                        // watcher report changes anywhere below it.
                        FileSystemWatcher watcher = new FileSystemWatcher( dir );
                        {
                            watcher.Changed += new FileSystemEventHandler( watcher_Changed );
                            watcher.Created += new FileSystemEventHandler( watcher_Changed );
                            watcher.Deleted += new FileSystemEventHandler( watcher_Changed );
                            watcher.Renamed += new RenamedEventHandler( watcher_Renamed );
                            watcher.EnableRaisingEvents = true;
                            watcher.IncludeSubdirectories = true;
                        }
                        m_CachedFileSystemWatchers.Add( watcher );
                        watcher = null;
                    }

                    // No recourse
                    if( Util.AppSettings.FindFileRecursSubDirectoryMax > 0 && level >= Util.AppSettings.FindFileRecursSubDirectoryMax)
                    {
                        return;
                    }

                    if( folders != null)
                    {
                        for( int i = 0; i < folders.Length; ++i )
                        {
                            CacheSearchLocations( folders[i], level + 1 );
                        }
                    }
                }
            }
            catch 
            {
                
            }
        }


        /// <summary>
        /// When the renamed item is a directory, its entry is replaced in place, or appended if the
        /// old path was not in the cache. FileSystemWatcher raises this on its own threads, not on
        /// the thread calling FindFile.
        /// </summary>
        void watcher_Renamed( object sender, RenamedEventArgs e )
        {
            if( Directory.Exists( e.FullPath ) )
            {
                var i = m_CachedSearchLocations.IndexOf( e.OldFullPath );
                if( i < 0 )
                {
                    m_CachedSearchLocations.Add( e.FullPath );
                }
                else
                {
                    m_CachedSearchLocations[i] = e.FullPath;
                }
            }
        }

        /// <summary>
        /// Created events add a path only if it is a directory, so new files are ignored. Deleted
        /// events remove a path only if it is already cached, since a deleted path can no longer be
        /// tested with Directory.Exists. Changed events match neither case and leave the cache as
        /// it is.
        /// </summary>
        void watcher_Changed( object sender, FileSystemEventArgs e )
        {
            try
            {
                switch( e.ChangeType )
                {
                    case WatcherChangeTypes.Created:
                        if( Directory.Exists( e.FullPath ) )
                        {
                            m_CachedSearchLocations.Add( e.FullPath );
                        }
                        break;

                    case WatcherChangeTypes.Deleted:
                        if( m_CachedSearchLocations.Contains( e.FullPath ) )
                        {
                            // List.Remove deletes only the first matching entry.
                            m_CachedSearchLocations.Remove( e.FullPath );
                        }
                        break;
                }
            }
            catch 
            {
                
            }
        }
    }
}
