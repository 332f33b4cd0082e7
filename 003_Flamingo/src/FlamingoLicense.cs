/*
 * Carries license details as read-only values that the internal constructor sets once; the private
 * setters keep code outside the class from changing them.
 */
using System;

namespace Flamingo
{
  /// <summary>
  /// Class that holds information about your license.
  /// </summary>
  public class FlamingoLicense
  {
    /// <summary>
    /// Copies each argument unchanged with no checks, so a null name or serial number, or an
    /// ExpiresDate given while expires is false, is stored as given.
    /// </summary>
    internal FlamingoLicense(string name, int majorVersion, int minorVersion, string installType, bool expires, bool isExpired, DateTime expiresDate, bool isBeta, string serialNumber)
    {
      Name = name;
      MajorVersion = majorVersion;
      MinorVersion = minorVersion;
      InstallType = installType;
      Expires = expires;
      IsExpired = isExpired;
      ExpiresDate = expiresDate;
      IsBeta = isBeta;
      SerialNumber = serialNumber;
    }

    /// <summary>
    /// Name of application
    /// </summary>
    public string Name { get; private set; }
    public int MajorVersion { get; private set; }
	public int MinorVersion { get; private set; }
	public string InstallType { get; private set; }
    public bool Expires { get; private set; }
	public bool IsExpired { get; private set; }
	public DateTime ExpiresDate { get; private set; }
	public bool IsBeta { get; private set; }
	public string SerialNumber { get; private set; }
  }
}
