/*
 * Static helpers for plant files: a file-open dialog that remembers the last pick and its folder,
 * localized names for season values, and a launcher that runs the external plant editor while the
 * main window is disabled. PlantEditor and process_Exited share the two static flags at the end of
 * the class. PlantEditor resets them before it subscribes to the process exit. It then polls
 * m_bProcess_Exited until the handler sets it, so the handler must be the only code that sets that
 * flag to true during a launch.
 */
using System.Windows.Forms;
using TallaVel;
using kPlantSeason = TallaVel.MArDoc.kPlantSeason;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Handles FlamingoNXtPlant
    /// </summary>
    internal class FlamingoNXtPlants
    {
        /// <summary>
        /// Last file accepted in OpenFileDialog, shared by all calls; it is used as the default
        /// whenever a caller passes a null or empty name, and stays null until the first OK.
        /// </summary>
        private static string m_sDefaultPlantFile;

        /// <summary>
        /// Returns the full path the user accepted, or null on cancel; a null parent falls back to
        /// the main Rhino window.
        /// </summary>
        public static string OpenFileDialog(IWin32Window wndParent, string sDefFileName)
        {
            if (null == wndParent)
            {
                wndParent = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd(); // Don't allow modeless
            }
            System.Windows.Forms.OpenFileDialog openFileDlg = new System.Windows.Forms.OpenFileDialog();
            openFileDlg.Title = UI.Localization.LocalizeString("Flamingo nXt Plant", 695);
            openFileDlg.Filter = UI.Localization.LocalizeString("Plant (*.ArPlant;*.ArGroundCover)|*.ArPlant;*.ArGroundCover", 696);
            openFileDlg.FilterIndex = 1;
            openFileDlg.RestoreDirectory = true;
            openFileDlg.CheckFileExists = true;
            // Start folder comes from the app settings, but a default file that resolves below
            // overrides it with that file's own folder.
            openFileDlg.InitialDirectory = CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialPlantsDirectory;
            if (string.IsNullOrEmpty(sDefFileName))
                sDefFileName = m_sDefaultPlantFile;
            if (!string.IsNullOrEmpty(sDefFileName))
            {
                // The name is resolved through Util.FindFile; only a non-null result preselects
                // the file, so an unresolved default leaves the settings folder in place.
                string sDefFile = Util.FindFile(sDefFileName);
                if (null != sDefFile)
                {
                    openFileDlg.FileName = sDefFile;
                    openFileDlg.InitialDirectory = System.IO.Path.GetDirectoryName(sDefFile);
                }
            }
            if (DialogResult.OK == openFileDlg.ShowDialog())
            {
                // On OK both the remembered file and the plants-directory setting are updated, so
                // the next call opens in the same place.
                m_sDefaultPlantFile = openFileDlg.FileName;
                CFlamingoNxtNetDirectoryManager.SetDirectoryFromFileName(openFileDlg.FileName, ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialPlantsDirectory);
                return openFileDlg.FileName;
            }
            return null;
        }

        /// <summary>
        /// The seven kPlantSeason cases each map to a localized name; any other integer, such as a
        /// corrupt stored value, gives "Unknown season" instead of throwing.
        /// </summary>
        public static string SeasonString(int iSeason)
        {
            switch ((kPlantSeason)iSeason)
            {
                case kPlantSeason.kAutumn: // Early autumn = middle of yellow zone
                    return UI.Localization.LocalizeString("Autumn", 697);
                case kPlantSeason.kEarlySpring: // Late winter = early spring
                    return UI.Localization.LocalizeString("Early Spring", 698);
                case kPlantSeason.kLateSpring: // Early spring = middle of green zone
                    return UI.Localization.LocalizeString("Late Spring", 699);
                case kPlantSeason.kLateSummer: // Late summer = middle of brown zone
                    return UI.Localization.LocalizeString("Late Summer", 700);
                case kPlantSeason.kSpring: // Obsolete spring = middle of green zone (use now kPlantSeason_LateSpring
                    return UI.Localization.LocalizeString("Spring", 701);
                case kPlantSeason.kSummer: // Obsolete summer = middle of brown zone use now kPlantSeason_LateSummer
                    return UI.Localization.LocalizeString("Summer", 702);
                case kPlantSeason.kWinter:
                    return UI.Localization.LocalizeString("Winter", 703);
                default:
                    return UI.Localization.LocalizeString("Unknown season", 704);
            }
        }

        /// <summary>
        /// Each of the two extensions is handled on its own, so a failure on the .pdb still lets
        /// the .dll be written, and the reverse.
        /// </summary>
        static void ExtractControlLibIfNecessary()
        {   // Currently nXtPlantEditor depends on nXtControlLibrary, so install it when plant.dll is installed
            string sLocalPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string[] sExtensions = new string[] { ".dll", ".pdb" };
            foreach (string sExt in sExtensions)
            {
                try
                {
                    string sOutputFile = System.IO.Path.Combine(sLocalPath, "nXtControlLibrary" + sExt);
                    // An existing file is never overwritten, even if it differs from the embedded
                    // resource.
                    if (System.IO.File.Exists(sOutputFile))
                        continue; // Assume already installed, don't refresh, and don't fill error log
                    using (System.IO.Stream stream = Util.GetEmbeddedResourceStream("nXtControlLibrary" + sExt))
                    {
                        // A missing embedded resource is skipped without any message.
                        if (null == stream)
                        {
                            continue;
                        }
                        else
                        {
                            using (System.IO.FileStream outputStream = System.IO.File.Create(sOutputFile))
                            {
                                // Copies in 1024-byte blocks until Read returns zero or less,
                                // which marks the end of the resource stream.
                                const int sz = 1024;
                                byte[] buf = new byte[sz];
                                for (; ; )
                                {
                                    int readedBytes = stream.Read(buf, 0, sz);
                                    if (readedBytes <= 0)
                                        break;
                                    outputStream.Write(buf, 0, readedBytes);
                                }
                                outputStream.Close();
                            }
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    Util.PrintExceptionMessage(exc);
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns 0 when the plant file's write time is unchanged, or when a requested file is not
        /// found while bFailQuitely is true. Returns 1 when the file changed or none was given, -1
        /// when the editor is not installed, -2 when it fails to start, -3 when the file is not
        /// found and messages are allowed, and -100 on an exception. bFailQuitely only suppresses
        /// printed messages.
        /// </summary>
        public static int PlantEditor(bool bFailQuitely, string sPlantFile)
        {
            ExtractControlLibIfNecessary();
            int iRC = 0; // 0 no error
                         // Spawn a process to run nXtPlantEditor
            string sProgFileName = "nXtPlantEditor";
            // On 64-bit the executable becomes nXtPlantEditor64.exe beside this assembly.
            if (Util.RunningInWin64())
                sProgFileName += "64";
            string sProgPath = string.Format("{0}\\{1}.exe", System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), sProgFileName);
            IWin32Window wndParent = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd();
            bool bParentEnabled = false;
            // The window's earlier enabled state is recorded so that only a window that was
            // enabled gets re-enabled afterwards.
            if (null != wndParent)
            {
                bParentEnabled = FlamingoNXtNetInteropServices.NativeMethods.IsWindowEnabled(wndParent.Handle);
                FlamingoNXtNetInteropServices.NativeMethods.EnableWindow(wndParent.Handle, false); // Don't allow modeless
            }
            try
            {
                if (!System.IO.File.Exists(sProgPath))
                {
                    iRC = -1;
                    if (!bFailQuitely)
                        MIROZO.Rhino.RhUtil.RhinoApp().Print(string.Format(UI.Localization.LocalizeString("Plant editor file \"{0}\" is not installed\n", 705), sProgPath));
                }
                else
                {
                    MIROZO.Rhino.RhUtil.RhinoApp().Print(string.Format(UI.Localization.LocalizeString("Loading plant editor {0}\n", 706), sProgPath));
                    MIROZO.Rhino.RhUtil.RhinoApp().Wait(0);
                    string sParameters = null;
                    string sPlant = null; // Get the modified time of any plant file for comparison purposes
                    // Today is only a placeholder; the comparison after the editor exits happens
                    // only when sPlant resolved, and then oldTime holds the real write time.
                    System.DateTime oldTime = System.DateTime.Today;
                    if (!string.IsNullOrEmpty(sPlantFile))
                    {
                        sPlant = Util.FindFile(sPlantFile);
                        if (!string.IsNullOrEmpty(sPlant))
                        {
                            sParameters = string.Format("\"{0}\" /t", sPlant);
                            oldTime = System.IO.File.GetLastWriteTime(sPlant);
                        }
                        else if (!bFailQuitely)
                        {
                            MIROZO.Rhino.RhUtil.RhinoApp().Print(string.Format(UI.Localization.LocalizeString("Plant file \"{0}\" not found\n", 707), sPlantFile));
                            iRC = -3;
                        }
                    }
                    // True when no file was requested (both empty) or when it resolved (both set).
                    // Example: "a.ArPlant" not found gives false versus true, so the editor is not
                    // launched.
                    if (string.IsNullOrEmpty(sPlantFile) == string.IsNullOrEmpty(sParameters)) // Successfully resolved file or a fail is allowed
                    {
                        System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(sProgPath, sParameters);
                        System.Diagnostics.Process pl = System.Diagnostics.Process.Start(psi);
                        if (null == pl)
                        {
                            if (!bFailQuitely)
                                MIROZO.Rhino.RhUtil.RhinoApp().Print(string.Format(UI.Localization.LocalizeString("Error starting external plant editor \"{0}\"\n", 708), sProgPath));
                            iRC = -2;
                        }
                        else
                        {
                            // EnableRaisingEvents must be set for Exited to fire. The flags are
                            // reset before subscribing so a true left from an earlier run cannot
                            // end this wait at once.
                            pl.EnableRaisingEvents = true;
                            m_bProcess_Exited = false;
                            m_bParentWasEnabled = bParentEnabled;
                            pl.Exited += new System.EventHandler(process_Exited);
                            ArNxtUtil.RestoreAndActivateMainApplicationWindow(pl.MainWindowHandle);
                            // Blocks here in 100 ms waits until process_Exited sets the flag.
                            while (!m_bProcess_Exited)
                            {
                                MIROZO.Rhino.RhUtil.RhinoApp().Wait(100);
                            }
                            // With no file there is nothing to compare, so the result is 1;
                            // otherwise differing write times give 1 and equal ones give 0.
                            if (string.IsNullOrEmpty(sPlant))
                            {
                                iRC = (1);
                            }
                            else
                            {
                                System.DateTime newTime = System.IO.File.GetLastWriteTime(sPlant);
                                iRC = (newTime == oldTime) ? 0 : 1;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Util.PrintExceptionMessage(e, UI.Localization.LocalizeString("Flamingo edit plant general exception", 709));
                iRC = -100;
            }
            // Runs after success, failure or exception; the handler may already have re-enabled
            // the window, and the window is brought to the front in every case.
            if (null != wndParent)
            {
                if (bParentEnabled)
                    FlamingoNXtNetInteropServices.NativeMethods.EnableWindow(wndParent.Handle, true);
                FlamingoNXtNetInteropServices.NativeMethods.SetForegroundWindow(wndParent.Handle);
                FlamingoNXtNetInteropServices.NativeMethods.BringWindowToTop(wndParent.Handle);
            }
            return iRC;
        }

        /// <summary>
        /// Runs when the editor process exits, which can be on a worker thread. It re-enables the
        /// main window if it was enabled before, and releases the wait loop in PlantEditor.
        /// </summary>
        protected static void process_Exited(object sender, System.EventArgs e)
        {
            // Uses m_bParentWasEnabled, which PlantEditor set before starting the process, so a
            // window that was disabled before launch stays disabled.
            IWin32Window wndParent = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd();
            if (null != wndParent && m_bParentWasEnabled)
                FlamingoNXtNetInteropServices.NativeMethods.EnableWindow(wndParent.Handle, true);
            m_bProcess_Exited = true;
        }

        /// <summary>
        /// Set to false by PlantEditor before each launch and to true only by process_Exited; the
        /// wait loop in PlantEditor ends on it.
        /// </summary>
        protected static bool m_bProcess_Exited = false;

        /// <summary>
        /// Copy of the main window's enabled state taken before launch, for process_Exited to read.
        /// </summary>
        private static bool m_bParentWasEnabled = false;
    }
}
