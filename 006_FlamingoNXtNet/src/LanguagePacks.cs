using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Issues related to LanguagePacks for RhinoLegacy
    /// </summary>
    static internal partial class LanguagePacks
    {
        /// <summary>
        /// Install the language pack matching the Rhino language, falling back to English.
        /// </summary>
        static public void Load()
        {
            // new CultureInfo(int) throws for an LCID the runtime does not know, and nothing here
            // catches it.
            uint uiLCID = CFlamingoNXtNetSettings.RhinoLanguageIdentifier;

            System.Globalization.CultureInfo info = new System.Globalization.CultureInfo((int) uiLCID);

            string sDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                                + System.IO.Path.DirectorySeparatorChar + "TelteRa" + System.IO.Path.DirectorySeparatorChar + "Flamingo nXt" + System.IO.Path.DirectorySeparatorChar
                                + "Language Packs" + System.IO.Path.DirectorySeparatorChar;

            // The folder is named after the culture, e.g. LCID 1033 gives "en-US".
            string sResourceFolder = sDataFolder + info.Name;

            string sLanguagePackFile = string.Empty;

            string sLanguagePacksInstallerDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + System.IO.Path.DirectorySeparatorChar + "LanguagePacks" + System.IO.Path.DirectorySeparatorChar;

            // Without an installer folder the file path stays empty, so RunMSI starts nothing. The
            // resource folder below is still created.
            if (System.IO.Directory.Exists(sLanguagePacksInstallerDir))
            {
                sLanguagePackFile = sLanguagePacksInstallerDir + "Flamingo nXt Language Pack-" + info.Name + ".msi";

                // The resource folder and the installer both switch to English. If the English MSI
                // is missing too, RunMSI does nothing.
                if (!System.IO.File.Exists(sLanguagePackFile))
                {
                    sResourceFolder = sDataFolder + "en-us";
                    // fall back to the English language pack
                    sLanguagePackFile = sLanguagePacksInstallerDir + "Flamingo nXt Language Pack-en-us.msi";
                }
            }

            // Failure to create the folder is ignored and the install is still attempted.
            try
            {
                if (!Directory.Exists(sResourceFolder)) System.IO.Directory.CreateDirectory(sResourceFolder);
            }
            catch (Exception) { }

            RunMSI(sLanguagePackFile, true);

            return;
        }

        /// <summary>
        /// Extract the version of an MSI
        /// </summary>
        /// <param name="msi_file">Path of the MSI file</param>
        /// <returns>The version parts, or null if the version could not be read</returns>
        static private int[] GetMSIVersion(string msi_file)
        {
            // Returns null unless at least three numeric parts survive. Non-numeric parts are
            // dropped silently, e.g. "1.2.x.4" gives {1, 2, 4}.
            int[] info_version = null;

            // Retrieve the version of the MSI file
            string version = GetMSIProperty(msi_file, "ProductVersion");
            if (!String.IsNullOrEmpty(version))
            {
                // Split the version
                string[] version_splitted = version.Split(new char[] { '.' });

                // Test if version info are OK
                if (version_splitted != null && version_splitted.Length > 2)
                {
                    // Convert splitted info into integer
                    int version_part = 0;
                    System.Collections.Generic.List<int> list_of_versions_part = new System.Collections.Generic.List<int>();
                    foreach (string vs in version_splitted)
                    {
                        if (int.TryParse(vs, out version_part))
                        {
                            list_of_versions_part.Add(version_part);
                        }
                    }

                    // Test if version is ok after the parsing
                    if (list_of_versions_part.Count > 2)
                    {
                        info_version = list_of_versions_part.ToArray();
                    }
                }
            }

            return info_version;
        }

        /// <summary>
        /// Execute a MSI file with options
        /// </summary>
        /// <param name="msi_file">Path of the MSI file</param>
        /// <param name="install">True to install, false to uninstall</param>
        /// <returns>True if the installer process was started</returns>
        static public bool RunMSI(string msi_file, bool install)
        {
            if (!string.IsNullOrEmpty(msi_file) && File.Exists(msi_file))
            {
                System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo("MsiExec");
                // -i installs, -x uninstalls, and -qn runs with no UI. The path is quoted because
                // the file name contains spaces.
                pi.Arguments = (install ? "-i \"" : "-x \"") + msi_file + "\" -qn";
                pi.CreateNoWindow = true;
                // Process.Start does not wait, so true only means msiexec was launched, not that
                // the install succeeded.
                return (null != System.Diagnostics.Process.Start(pi));
            }

            return false;
        }
    }
}
