/*
 * Asks a local update service whether a newer build of a plug-in exists. It keeps one instance per
 * plug-in in a static registry. GetUpdateStatus builds a product description from the plug-in id,
 * the assembly version, the process bitness, an edition derived from the beta and expiry flags,
 * the locale and a stability level. It then registers that product on a local channel, sets the
 * cache lifetime and queries the status, remembering the returned installer path. InstallUpdates
 * launches that path, so a status query must come first. Settings are persisted in the plug-in's
 * settings under prefixed keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using McNeelUpdateClient;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI;

namespace Flamingo.Windows
{
    public class McNeelUpdateService
    {
        /// <summary>
        /// Set only by GetUpdateStatus. It stays empty until a status has been received.
        /// </summary>
        private string m_rhino_installer_path;

        /// <summary>
        /// Returns null when Create has not yet been called for this plug-in.
        /// </summary>
        public static McNeelUpdateService TryGet(PlugIn plugIn)
        {
            if (plugIn == null)
                throw new ArgumentNullException("plugIn");

            McNeelUpdateService rc;
            g_dictionary.TryGetValue(plugIn, out rc);
            return rc;
        }

        /// <summary>
        /// Keeps one instance per plug-in: a later call overwrites the existing instance's flags
        /// rather than replacing it, so earlier references see the new values.
        /// </summary>
        public static McNeelUpdateService Create(PlugIn plugIn, bool isBeta, bool expires, DateTime expiresDate)
        {
            if (plugIn == null)
                throw new ArgumentNullException("plugIn");

            McNeelUpdateService rc;
            g_dictionary.TryGetValue(plugIn, out rc);
            if (rc != null)
            {
                rc.IsBeta = isBeta;
                rc.LicenseExpires = expires;
                rc.LicenseExpiresDate = expiresDate;
            }
            else
            {
                rc = new McNeelUpdateService(plugIn, isBeta, expires, expiresDate);
                g_dictionary[plugIn] = rc;
            }

            return rc;
        }

        McNeelUpdateService(PlugIn plugIn, bool isBeta, bool expires, DateTime expiresDate)
        {
            if (plugIn == null)
                throw new ArgumentNullException("plugIn");

            // PlugIn must be assigned before the traces below, because those properties read
            // Settings through PlugIn.
            PlugIn = plugIn;
            IsBeta = isBeta;
            LicenseExpires = expires;
            LicenseExpiresDate = expiresDate;

            DebugTrace("McNeelUpdateService created for " + plugIn.Name);
            DebugTrace("CacheExpirationTime set to " + CacheExpirationTime);
            DebugTrace("DailyBuildsEnabled set to " + DailyBuildsEnabled);
            DebugTrace("MinimumStabilityLevel set to " + MinimumStabilityLevel);
        }


        /// <summary>
        /// Keyed by the plug-in object for the life of the process. The shown code only adds
        /// entries.
        /// </summary>
        static readonly Dictionary<PlugIn, McNeelUpdateService> g_dictionary = new Dictionary<PlugIn, McNeelUpdateService>();

        public PlugIn PlugIn { get; private set; }

        /// <summary>
        /// Sentinel for "no expiry date". GetRhinoVersionAndEdition compares against it to choose
        /// Eval over Expires.
        /// </summary>
        public static DateTime UnsetDateTime
        {
            get { return DateTime.MinValue; }
        }


        public bool IsBeta { get; private set; }

        public bool LicenseExpires { get; private set; }

        public DateTime LicenseExpiresDate { get; private set; }

        StabilityLevel DefaultStabilityLevel
        {
            get
            {
                return IsBeta ? StabilityLevel.ExperimentalBeta : StabilityLevel.Release;
            }
        }

        /// <summary>
        /// Each read makes a full round trip to the service and may replace the stored installer
        /// path. Returns false when the query fails.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get
            {
                ProductUpdateStatus status = GetUpdateStatus();
                return (status != null && status.IsUpdateAvailable);
            }
        }

        /// <summary>
        /// Missing or nonexistent installer paths and launch failures are only traced. Nothing is
        /// thrown to the caller.
        /// </summary>
        public void InstallUpdates()
        {
            if (string.IsNullOrEmpty(m_rhino_installer_path))
            {
                DebugTrace("Install skipped because m_rhino_installer_path is empty");
                return;
            }

            if (!File.Exists(m_rhino_installer_path))
            {
                DebugTrace(string.Format("Install skipped because '{0}' does not exist.", m_rhino_installer_path));
                return;
            }

            try
            {
                DebugTrace(string.Format("Launching installer: {0}", m_rhino_installer_path));
                Process.Start(m_rhino_installer_path);
            }
            catch (Exception ex)
            {
                DebugTrace("Exception caught when launching installer");
                DebugTrace(ex.Message);
            }
        }

        #region Persistent Settings

        /// <summary>
        /// For example, Key("StabilityLevel") gives "McNeelUpdate.StabilityLevel".
        /// </summary>
        string Key(string key)
        {
            return "McNeelUpdate." + key;
        }

        PersistentSettings Settings { get { return PlugIn.Settings; } }

        static class Keys
        {
            public static string DailyBuildsEnabled => "EnableDailyBuilds";

            public static string MinimumStabilityLevel => "StabilityLevel";
        }

        public bool DailyBuildsEnabled
        {
            get { return Settings.GetBool(Key(Keys.DailyBuildsEnabled), false); }
            set { Settings.SetBool(Key(Keys.DailyBuildsEnabled), value); }
        }

        /// <summary>
        /// The setter stores any integer, so validation happens on read. Absent or undefined values
        /// fall back to the default. ExternalBeta is honoured only while daily builds are enabled.
        /// For example, with ExternalBeta stored, daily builds off and IsBeta false, the getter
        /// returns Release.
        /// </summary>
        public StabilityLevel MinimumStabilityLevel
        {
            get
            {
                StabilityLevel def = DefaultStabilityLevel;
                int level = Settings.GetInteger(Key(Keys.MinimumStabilityLevel), (int)def);
                if (!Enum.IsDefined(typeof(StabilityLevel), level))
                    return DefaultStabilityLevel;

                StabilityLevel rc = (StabilityLevel)level;
                if (rc == StabilityLevel.ExternalBeta && !DailyBuildsEnabled)
                    return DefaultStabilityLevel;

                return rc;
            }
            set
            {
                Settings.SetInteger(Key(Keys.MinimumStabilityLevel), (int)value);
            }
        }

        #endregion

        /// <summary>
        /// Joins id, edition, platform, locale, stability and version into the path, then
        /// lowercases the whole string, including the Guid and culture name. Returns empty when no
        /// version info is available.
        /// </summary>
        public string ManualCheckForUpdatesUrl()
        {
            RhinoVersionAndEdition rhinoVersionAndEdition = GetRhinoVersionAndEdition();
            if (null == rhinoVersionAndEdition)
                return string.Empty;
            string rhinoupdates_url = string.Format("https://updates.example/updates/{0}/{1}/{2}/{3}/{4}/{5}",
            rhinoVersionAndEdition.Id,
            rhinoVersionAndEdition.Edition,
            rhinoVersionAndEdition.Platform,
            rhinoVersionAndEdition.Locale,
            rhinoVersionAndEdition.StabilityLevel,
            rhinoVersionAndEdition.Version).ToLower();
            return rhinoupdates_url;
        }

        public void ManualCheckForUpdates()
        {
            try
            {
                // Opens the URL with the system's default handler.
                Process.Start(ManualCheckForUpdatesUrl());
            }
            catch (Win32Exception ex)
            {
                string msg = Localization.LocalizeString("Unable check for updates due to the following error:\n\n", this, 448) + ex.Message;
                string caption = Localization.LocalizeString("Manual Check For Updates Error", this, 449);
                Flamingo.UI.MessageBox.Show(msg, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                HostUtils.ExceptionReport(ex);
            }
        }

        /// <summary>
        /// This is the plug-in assembly's version, not the host application's.
        /// </summary>
        System.Version GetVersion()
        {
            Type typ = PlugIn.GetType();
            return typ.Assembly.GetName().Version;
        }

        protected class RhinoVersionAndEdition
        {
            public Guid Id;
            public Platform Platform;
            public Edition Edition;
            public CultureInfo Locale;
            public System.Version Version;
            public StabilityLevel StabilityLevel;
        }

        protected RhinoVersionAndEdition GetRhinoVersionAndEdition()
        {
            RhinoVersionAndEdition info = new RhinoVersionAndEdition
            {
                Id = PlugIn.Id,
                Platform = Environment.Is64BitProcess ? Platform.x64 : Platform.x86,
                Edition = Edition.Nouveaux,
                Version = GetVersion()
            };

            // Beta takes precedence. Otherwise an expiring license counts as Eval when no date is
            // set and as Expires when one is set. For example, IsBeta false, expires true and a
            // date of MinValue give Eval. Everything else counts as Commercial.
            if (IsBeta)
                info.Edition = Edition.UsabilityRhinoBeta;
            else if (LicenseExpires)
                info.Edition = LicenseExpiresDate == UnsetDateTime ? Edition.Eval : Edition.Expires;
            else
                info.Edition = Edition.Commercial;

            if (info.Edition == Edition.Nouveaux)
            {
                DebugTrace("IsUpdateAvaliableEx returning false; Edition == " + info.Edition);
                return null;
            }

            try
            {
                // An unrecognised language identifier falls back to a fixed culture, so the locale
                // is never left null.
                info.Locale = new CultureInfo(AppearanceSettings.LanguageIdentifier);
            }
            catch (CultureNotFoundException)
            {
                info.Locale = new CultureInfo(1033);
            }

            // Ties the query to the persisted stability setting and the daily-builds flag.
            info.StabilityLevel = MinimumStabilityLevel;

            return info;
        }

        #region Cache expiration settings

        /// <summary>
        /// Each missing stored component takes a default: 1 hour, 0 minutes, 0 seconds. For
        /// example, no hours stored with 30 minutes gives 1:30:00, and stored zeros give one hour.
        /// The setter keeps only Hours, Minutes and Seconds, so 1 day 2 hours is saved as 2 hours.
        /// A value made only of days or milliseconds throws.
        /// </summary>
        public TimeSpan CacheExpirationTime
        {
            get
            {
                int hours = Settings.GetInteger(Key("CacheExpirationTime.Hours"), -1);
                int minutes = Settings.GetInteger(Key("CacheExpirationTime.Minutes"), -1);
                int seconds = Settings.GetInteger(Key("CacheExpirationTime.Seconds"), -1);
                if (hours < 0) hours = 1;
                if (minutes < 0) minutes = 0;
                if (seconds < 0) seconds = 0;
                if ((hours + minutes + seconds) < 1)
                    return new TimeSpan(1, 0, 0);
                return new TimeSpan(hours, minutes, seconds);
            }
            set
            {
                if ((value.Hours + value.Minutes + value.Seconds) < 1)
                    throw new Exception("CacheExpirationTime must be greater than 1 second");
                PersistentSettings settings = Settings;
                settings.SetInteger(Key("CacheExpirationTime.Hours"), value.Hours);
                settings.SetInteger(Key("CacheExpirationTime.Minutes"), value.Minutes);
                settings.SetInteger(Key("CacheExpirationTime.Seconds"), value.Seconds);
            }
        }

        #endregion

        #region Send message to McNeelUpdate windows service and ask for update info

        /// <summary>
        /// The order is: register the product, set the cache lifetime, then query. The using block
        /// disposes the channel on every path. Any exception is reported and yields null.
        /// </summary>
        public ProductUpdateStatus GetUpdateStatus()
        {
            RhinoVersionAndEdition rhinoVersionAndEdition = GetRhinoVersionAndEdition();
            try
            {
                using (ClientChannel channel = new ClientChannel())
                {
                    DebugTrace("IsUpdateAvaliableEx() Connecting to McNeelUpdate service.");
                    // Connects to the service on the local machine.
                    channel.Create("localhost");

                    DebugTrace("IsUpdateAvaliableEx() calling channel.RegisterProduct()");
                    channel.RegisterProduct(
                        CallerId.ForCurrentUser(),
                        rhinoVersionAndEdition.Id,
                        rhinoVersionAndEdition.Version,
                        rhinoVersionAndEdition.Platform,
                        rhinoVersionAndEdition.Edition,
                        rhinoVersionAndEdition.Locale,
                        rhinoVersionAndEdition.StabilityLevel);

                    channel.SetCacheExpirationTime(CacheExpirationTime);

                    DebugTrace("IsUpdateAvaliableEx() calling channel.GetUpdateStatus()");
                    ProductUpdateStatus status = channel.GetUpdateStatus(
                        CallerId.ForCurrentUser(),
                        rhinoVersionAndEdition.Id,
                        rhinoVersionAndEdition.Version,
                        rhinoVersionAndEdition.Platform,
                        rhinoVersionAndEdition.Edition,
                        rhinoVersionAndEdition.Locale,
                        rhinoVersionAndEdition.StabilityLevel);

                  // A null status leaves the previously stored installer path unchanged.
                  if (null == status)
                    return null;

                  DebugTrace("IsUpdateAvaliableEx() setting RhinoInstallerPath to " + status.InstallerPath);
                  // Overwritten even when the new status carries no path, which makes
                  // InstallUpdates skip.
                  m_rhino_installer_path = status.InstallerPath;

                  DebugTrace(string.Format("IsUpdateAvaliableEx() received data: {0}", status.ToString()));
                  DebugTrace(string.Format("IsUpdateAvaliableEx() returning {0}.", status.IsUpdateAvailable));
                  return status;
                }
            }
            catch (Exception ex)
            {
                DebugTrace("IsUpdateAvailableEx() threw following exception:");
                HostUtils.ExceptionReport(ex);
            }
            return null;
        }

        /// <summary>
        /// Output appears only where a trace listener is attached.
        /// </summary>
        private static void DebugTrace(string line)
        {
            System.Diagnostics.Trace.WriteLine(line);
        }

        #endregion
    }
}
