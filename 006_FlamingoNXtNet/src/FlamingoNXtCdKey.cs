#region Using Directives

using FlamingoNXtNet.UI;

#endregion

namespace FlamingoNXtNet
{
  /// <summary>
  /// Internal sealed class for FlamingoNXt product definition.
  /// </summary>
  internal sealed class FlamingoNXtCdKey
  {
    #region Public Access Functions

    /// <summary>
    /// Returns true if the product key is a valid key.
    /// </summary>
    public static bool IsValid
    {
      get { return true; }
    }


    /// <summary>
    /// Returns the product name for the product key.
    /// </summary>
    public static string ProductName
    {
      get
      {
        // Every getter checks initialization before reading from the licence manager and uses a
        // fixed fallback when it is not ready.
        if (LicenseManagerInitialized)
        {
          return Util.FlamingoNXt().LicenseManager.LicenseManager.ProductName;
        }
        // 1028 is the localization string id, and "Flamingo" is the text it falls back to.
        return Localization.LocalizeString("Flamingo", 1028);
      }
    }

    private static bool LicenseManagerInitialized
    {
      get
      {
        return Util.FlamingoNXt().LicenseManager.LicenseManager.IsLicenseManagerInitialized;
      }
    }

    /// <summary>
    /// Returns the product's installation type name
    /// </summary>
    public static string InstallationTypeName
    {
      get
      {
        string licenseFlavorString = string.Empty;
        // The && stops GetInstallationTypeString from being called before initialization, and a
        // false return from it also falls back to "Commercial".
        if (LicenseManagerInitialized &&
            Util.FlamingoNXt().LicenseManager.LicenseManager.GetInstallationTypeString(out licenseFlavorString))
        {
          return licenseFlavorString;
        }
        else
        {
          return Localization.LocalizeString("Commercial", 1031);
        }
      }
    }


    /// <summary>
    /// Returns the product's language
    /// </summary>
    public static string LanguageName
    {
      get
      {
        string languageString = string.Empty;
        // Here the language string is passed by ref rather than out, so it must be assigned before
        // the call.
        if (LicenseManagerInitialized &&
            Util.FlamingoNXt().LicenseManager.LicenseManager.GetLanguageString(ref languageString))
        {
          return languageString;
        }
        else
        {
          return Localization.LocalizeString("English", 1032);
        }
      }
    }


    /// <summary>
    /// Returns the user's product key.
    /// </summary>
    public static string ProductKey
    {
      get
      {
        string ProductId = string.Empty;
        if (LicenseManagerInitialized &&
            Util.FlamingoNXt().LicenseManager.LicenseManager.GetProductIDString(out ProductId))
        {
          return ProductId;
        }
        else
        {
          // A placeholder key is shown when no product ID can be read.
          return "xxxxx-xxxxx-xxxxx-xxxxx-xxxxx";
        }
      }
    }


    /// <summary>
    /// Returns the major version of the product.
    /// </summary>
    public static int MajorVersion
    {
      get
      {
        if (LicenseManagerInitialized)
        {
          // GetVersion(true) gives the major version and GetVersion(false) gives the minor one.
          return Util.FlamingoNXt().LicenseManager.LicenseManager.GetVersion(true);
        }
        // Before the licence manager is ready, the version is reported as 3.0.
        return 3;
      }
    }


   /// <summary>
    /// Returns the minor version of the product.
    /// </summary>
    public static int MinorVersion
    {
      get
      {
        if (LicenseManagerInitialized)
        {
          return Util.FlamingoNXt().LicenseManager.LicenseManager.GetVersion(false);
        }
        return 0;
      }
    }

    #endregion

  }
}
