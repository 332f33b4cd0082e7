// Stand-in for the host maker's licence library (McNeel.License), written from the calls in
// 003_Flamingo/src/Internal/LicenseManager.cs. It holds no keys and knows no key format: every
// product key and licence string is refused (BadKeyException / BadLicenseException), so no licence
// check of the plug-in can be passed through it.
using System;

namespace McNeel.License
{
  public enum Product
  {
    Undefined,
    Rhino,
    AccuRender,
    Flamingo,
    Rhino4,
    Penguin,
    Bongo,
    Brazil,
    AccuRender_nXt,
    nXt_Render_Farm,
    MacRhino
  }

  public enum Language
  {
    Undefined
  }

  public enum Edition
  {
    Invalid,
    Eval,
    Beta,
    InDev
  }

  public enum NodeType
  {
    StandAlone,
    Network
  }

  public enum ExpirationMethod
  {
    Never,
    Expires
  }

  public interface IValidationCode
  {
  }

  public interface IKey
  {
    bool IsValid();
    void Reset();
    string KeyString { get; }
    string ShortKeyString { get; }
    string SerialNumber { get; }
    int ImplementationVersion { get; }
    string PartNumber { get; }
    Product Product { get; }
    string ProductString { get; }
    double Version { get; }
    int MajorVersion { get; }
    int MinorVersion { get; }
    Language Language { get; }
    Edition Edition { get; }
    bool Locked { get; }
    bool Upgrade { get; }
    bool RequiresValidation { get; }
    ExpirationMethod ExpirationMethod { get; }
    DateTime ExpirationDate { get; }
    int SequenceNumber { get; }
    int Fingerprint { get; }
    int LicenseCount { get; }
  }

  public interface ILicense
  {
    string InstallToString(NodeType nodeType, IKey key, int validationGracePeriodDays);
    string InstallValidatedLicenseToString(NodeType nodeType, IKey key, string validationCode, int validationGracePeriodDays);
    IKey Key { get; }
    IValidationCode ValidationCode { get; }
    DateTime LicenseExpirationDate { get; }
    DateTime ValidationGracePeriodExpirationDate { get; }
    NodeType NodeType { get; }
    string LicenseString { get; set; }
    bool RequiresValidation { get; }
    bool IsValidationGracePeriodExpired { get; }
    bool HasBeenValidated { get; }
  }

  public class BadKeyException : Exception
  {
    public BadKeyException(string message) : base(message)
    {
    }
  }

  public class BadLicenseException : Exception
  {
    public BadLicenseException(string message) : base(message)
    {
    }
  }

  public class ValidationException : Exception
  {
    public ValidationException(string message) : base(message)
    {
    }
  }

  /// <summary>
  /// A product key. The stand-in knows no key format, so the constructor refuses every key.
  /// </summary>
  public class Key : IKey
  {
    public Key(string key)
    {
      throw new BadKeyException("The licence stand-in accepts no product key.");
    }

    public bool IsValid()
    {
      return false;
    }

    public void Reset()
    {
    }

    public string KeyString { get; private set; }
    public string ShortKeyString { get; private set; }
    public string SerialNumber { get; private set; }
    public int ImplementationVersion { get; private set; }
    public string PartNumber { get; private set; }
    public Product Product { get; private set; }
    public string ProductString { get; private set; }
    public double Version { get; private set; }
    public int MajorVersion { get; private set; }
    public int MinorVersion { get; private set; }
    public Language Language { get; private set; }
    public Edition Edition { get; private set; }
    public string EditionString { get; private set; }
    public bool Locked { get; private set; }
    public bool Upgrade { get; private set; }
    public bool RequiresValidation { get; private set; }
    public ExpirationMethod ExpirationMethod { get; private set; }
    public DateTime ExpirationDate { get; private set; }
    public int SequenceNumber { get; private set; }
    public int Fingerprint { get; private set; }
    public int LicenseCount { get; private set; }
  }

  /// <summary>
  /// An installed licence. The stand-in refuses every licence string and every install, so Key
  /// stays null.
  /// </summary>
  public class License : ILicense
  {
    public string InstallToString(NodeType nodeType, IKey key, int validationGracePeriodDays)
    {
      throw new BadLicenseException("The licence stand-in installs no licence.");
    }

    public string InstallValidatedLicenseToString(NodeType nodeType, IKey key, string validationCode, int validationGracePeriodDays)
    {
      throw new BadLicenseException("The licence stand-in installs no licence.");
    }

    public IKey Key { get; private set; }
    public IValidationCode ValidationCode { get; private set; }
    public DateTime LicenseExpirationDate { get { return DateTime.MinValue; } }
    public DateTime ValidationGracePeriodExpirationDate { get { return DateTime.MinValue; } }
    public NodeType NodeType { get { return NodeType.StandAlone; } }

    public string LicenseString
    {
      get { return null; }
      set { throw new BadLicenseException("The licence stand-in accepts no licence string."); }
    }

    public bool RequiresValidation { get { return true; } }
    public bool IsValidationGracePeriodExpired { get { return true; } }
    public bool HasBeenValidated { get { return false; } }

    public int GetDaysUntilValidationGracePeriodExpires()
    {
      return 0;
    }
  }
}
