/*
 * Forwards license requests to a plug-in that implements IMethods, passing every argument through
 * unchanged.
 */
using Rhino;
using Rhino.PlugIns;

namespace Flamingo.Internal.LicenseAccess
{
  internal static  class LicenseHelpers
  {
    public static bool GetLicense(PlugIn plugin, LicenseCapabilities licenseCapabilities, string textMask, ValidateProductKeyDelegate validateProductKeyDelegate, OnLeaseChangedDelegate leaseChangedDelegate)
    {
      // The null-conditional chain turns a null plug-in, or one lacking IMethods, into false
      // instead of an exception.
      return (plugin as IMethods)?.GetLicense(licenseCapabilities, textMask, validateProductKeyDelegate, leaseChangedDelegate) ?? false;
    }

    public static  bool AskUserForLicense(PlugIn plugin, LicenseBuildType productBuildType,
      bool standAlone,
      string textMask, object parentWindow, ValidateProductKeyDelegate validateProductKeyDelegate,
      OnLeaseChangedDelegate onLeaseChangedDelegate)
    {
      // Same pattern, so callers get false rather than a prompt when the plug-in cannot handle
      // license requests.
      return (plugin as IMethods)?.AskUserForLicense(productBuildType, standAlone, textMask, parentWindow, validateProductKeyDelegate,
        onLeaseChangedDelegate) ?? false;
    }
  }
}
