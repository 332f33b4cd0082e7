using Rhino.PlugIns;

namespace Flamingo.Internal.LicenseAccess
{
  /// <summary>
  /// The plug-in's licence calls, which the library reaches through the loaded plug-in.
  /// </summary>
  public interface IMethods
  {
    bool GetLicense(LicenseCapabilities licenseCapabilities, string textMask, ValidateProductKeyDelegate validateProductKeyDelegate, OnLeaseChangedDelegate leaseChangedDelegate);

    bool AskUserForLicense(LicenseBuildType productBuildType, bool standAlone, string textMask, object parentWindow, ValidateProductKeyDelegate validateProductKeyDelegate, OnLeaseChangedDelegate onLeaseChangedDelegate);
  }
}
