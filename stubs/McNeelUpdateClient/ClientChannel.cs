// Stand-in for the host maker's update-service client (McNeelUpdateClient), written from the calls
// in 003_Flamingo/src/Windows/McNeelUpdateService.cs and 004's update view models. There is no
// update service here: a channel checks nothing it is given, and every status says that no update
// is available and none is downloading.
using System;
using System.Globalization;

namespace McNeelUpdateClient
{
  public enum StabilityLevel
  {
    Release,
    ServiceRelease,
    ServiceReleaseCandidate,
    ServiceReleaseDaily,
    Weekly,
    Daily,
    ExternalBeta,
    ExperimentalBeta
  }

  public enum Edition
  {
    Nouveaux,
    Commercial,
    Eval,
    Expires,
    UsabilityRhinoBeta
  }

  public enum Platform
  {
    x86,
    x64
  }

  public class CallerId
  {
    public static CallerId ForCurrentUser()
    {
      return new CallerId();
    }
  }

  public class ProductUpdateStatus
  {
    public bool IsUpdateAvailable { get; internal set; }
    public bool IsUpdateDownloading { get; internal set; }
    public double DownloadPercentComplete { get; internal set; }
    public Version AvailableVersion { get; internal set; }
    public Version DownloadingVersion { get; internal set; }
    public string InstallerPath { get; internal set; }
    public DateTime LastCheckDate { get; internal set; }
    public Uri LastCheckUri { get; internal set; }

    public override string ToString()
    {
      return string.Format("IsUpdateAvailable={0}, IsUpdateDownloading={1}, LastCheckDate={2}", IsUpdateAvailable, IsUpdateDownloading, LastCheckDate);
    }
  }

  /// <summary>
  /// A connection to the update service. The stand-in has no service to reach: the product that is
  /// registered is checked against nothing, so it is always up to date.
  /// </summary>
  public class ClientChannel : IDisposable
  {
    string m_host;

    public void Create(string host)
    {
      m_host = host;
    }

    public void RegisterProduct(CallerId caller, Guid productId, Version version, Platform platform, Edition edition, CultureInfo locale, StabilityLevel stabilityLevel)
    {
    }

    public void SetCacheExpirationTime(TimeSpan time)
    {
    }

    public ProductUpdateStatus GetUpdateStatus(CallerId caller, Guid productId, Version version, Platform platform, Edition edition, CultureInfo locale, StabilityLevel stabilityLevel)
    {
      if (null == m_host)
        throw new InvalidOperationException("Create the channel before asking for a status.");
      return new ProductUpdateStatus { LastCheckDate = DateTime.Now };
    }

    public void Dispose()
    {
      m_host = null;
    }
  }
}
