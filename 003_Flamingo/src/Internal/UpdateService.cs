/*
 * Builds the update service from the current license and defers one update status check to the
 * first Rhino idle event outside a command. The service is created lazily and cached in
 * g_update_service, but only once LicenseManager.Key is present and valid, which is why
 * LicenseManager installs the hook only after obtaining a license.
 */
using System;
using Rhino;
using Rhino.PlugIns;
using Flamingo;
using Flamingo.Windows;

namespace Flamingo.Internal
{
  static class UpdateService
  {
    static EventHandler g_rhino_app_on_idle;
    static McNeelUpdateService g_update_service;

    public static void SetCheckForUpdatesHook()
    {
      // Returns if already hooked or a service already exists, and also returns without hooking
      // when no valid key allows the service to be created.
      if (g_rhino_app_on_idle != null || g_update_service != null)
        return;

      if (null == McNeelUpdateService)
        return;

      g_rhino_app_on_idle = RhinoAppOnIdle;
      RhinoApp.Idle += g_rhino_app_on_idle;
    }


    static void RhinoAppOnIdle(object sender, EventArgs e)
    {
      // Stays subscribed while a command runs, so the check waits for a later idle event.
      if (Rhino.Commands.Command.InCommand())
        return;

      // Unsubscribes before querying so the check runs only once.
      RhinoApp.Idle -= g_rhino_app_on_idle;
      g_rhino_app_on_idle = null;

      McNeelUpdateClient.ProductUpdateStatus pus = McNeelUpdateService.GetUpdateStatus();
      if (null == pus)
        return;

      if (!pus.IsUpdateDownloading)
      {
        bool isUpdateAvailable = pus.IsUpdateAvailable;
      }
    }

    public static bool IsUpdateAvailable
    {
      get { return McNeelUpdateService != null && McNeelUpdateService.IsUpdateAvailable; }
    }

    public static McNeelUpdateService McNeelUpdateService
    {
      get
      {
        if (g_update_service != null)
          return g_update_service;

        if (LicenseManager.Key == null || !LicenseManager.Key.IsValid())
          return null;

        // Built from the license summary, with an unset expiry (DateTime.MinValue) mapped to
        // McNeelUpdateService.UnsetDateTime. Once cached, later license changes do not rebuild it.
        g_update_service = McNeelUpdateService.Create(PlugIn.Find(FlamingoIds.PlugIn),
                                                      LicenseManager.License.IsBeta,
                                                      LicenseManager.License.Expires,
                                                      LicenseManager.License.ExpiresDate == DateTime.MinValue ? McNeelUpdateService.UnsetDateTime : LicenseManager.License.ExpiresDate);
        return g_update_service;
      }
    }

  }
}
