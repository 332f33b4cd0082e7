/*
 * Obtains, checks and records the plug-in's license through Rhino's license helpers, and keeps the
 * result in static fields shared by every caller. GetLicense hands ValidateProductKey and
 * OnLicenseLeaseChanged to the helpers as callbacks. Either callback replaces LicenseKey and the
 * FlamingoLicense summary; ValidateProductKey also pushes eval, expiry and beta flags into native
 * code, which Evaluation, Expires, Expired and Beta read back. ValidateLicense then decides
 * whether the held key may run, and forces RunValidateLicense once the validation grace period is
 * over. Expiry is judged against the local clock and also against network time fetched over UDP,
 * with each network answer cached for a day.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Drawing;
using McNeel.License;
using Rhino;
using Rhino.PlugIns;
using Rhino.UI;
using Rhino.Runtime;
using Flamingo;


namespace Flamingo.Internal
{
  static class LicenseManager
  {
    /// <summary>
    /// Key major and minor versions must equal these exactly for a product key to be accepted; they
    /// are also stamped into the summary built for a lease.
    /// </summary>
    internal const int MAJOR_LICENSE_VERSION = 5;
    internal const int MINOR_LICENSE_VERSION = 0;

    /// <summary>
    /// Set by GetLicense from the helpers' result; once true, later GetLicense calls skip
    /// acquisition and only revalidate.
    /// </summary>
    static bool g_has_license;
    /// <summary>
    /// Set the first time RunValidateLicense gets past its early checks, so later unforced calls
    /// return PreviouslyRun.
    /// </summary>
    static bool g_validate_license_run;
    /// <summary>
    /// Time of the last network time request, whether it succeeded or not; it starts at
    /// DateTime.MinValue, so the first check always queries.
    /// </summary>
    private static DateTime g_internet_time_last_fetched;
    /// <summary>
    /// Cached answer, returned while the last fetch time is less than one day old.
    /// </summary>
    private static bool g_license_expired_according_to_internet;
    /// <summary>
    /// Limits the expired-eval dialog to one showing per session; unlike
    /// ExpiredEvalMessageDisplayed, it is never reset.
    /// </summary>
    private static bool g_eval_expired_message_displayed;

    static void GetLicenseOptoins(out string mask, out LicenseBuildType buildType)
    {
      // Only the major version varies in the mask (version 5 puts the digit 5 in the {0} slot);
      // the build type is always Unspecified.
      mask = String.Format(">F\\L{0}\\0-AAAA-AAAA-AAAA-AAAA-AAAA", LicenseManager.MAJOR_LICENSE_VERSION);

      buildType = LicenseBuildType.Unspecified;
    }


    public static bool GetLicense()
    {
      // After a license has been obtained once, only the validation step reruns and the helper
      // dialog is not shown again.
      if (g_has_license)
      {
        bool rc = ValidateLicense();
        Log.WriteLine("GetLicense::success::" + rc);
        return rc;
      }

      Log.WriteLine("GetLicense entry point");

      // Without the loaded plug-in instance there is nothing to license against, so the call fails
      // before any UI is shown.
      PlugIn plugin = PlugIn.Find(FlamingoIds.PlugIn);
      if (plugin == null)
      {
        Log.WriteLine("GetLicense *error* 100");
        return false;
      }

      string mask;
      LicenseBuildType buildType;
      GetLicenseOptoins(out mask, out buildType);

      // Capabilities allow entering a key, using Rhino accounts and buying. The helper calls
      // ValidateProductKey to check typed keys and OnLicenseLeaseChanged when a lease changes;
      // both callbacks replace LicenseKey, which ValidateLicense then inspects.
      LicenseCapabilities capabilities = LicenseCapabilities.CanBeSpecified | LicenseCapabilities.SupportsRhinoAccounts;
      capabilities |= LicenseCapabilities.CanBePurchased;
      g_has_license = LicenseAccess.LicenseHelpers.GetLicense(plugin, capabilities, mask, ValidateProductKey, OnLicenseLeaseChanged);

      if (!g_has_license)
      {
        Log.WriteLine("GetLicense *error* 300");
        return false;
      }

      // The update hook is installed only after a license is held, because UpdateService builds
      // its service only from a valid LicenseManager.Key.
      UpdateService.SetCheckForUpdatesHook();

      bool rc2 = ValidateLicense();
      Log.WriteLine("GetLicense::validated::" + rc2);
      return rc2;
    }




    /// <summary>
    /// Returns true at once for keys in evaluation mode (RequiresActivation is false) and for keys
    /// already validated. If the grace period has expired, validation is forced, and a failure
    /// shows an error and returns false. Within the grace period, an unforced validation runs at
    /// most once per session and its result is ignored, so the method returns true.
    /// </summary>
    internal static bool ValidateLicense()
    {
      if (LicenseKey == null)
      {
        Log.WriteLine("ValidateLicense:1:false");
        return false;
      }

      if (!RequiresActivation)
      {
        Log.WriteLine("ValidateLicense:2:true");
        return true;
      }

      if (LicenseKey.HasBeenValidated)
      {
        Log.WriteLine("ValidateLicense:3:true");
        return true;
      }

      // LicenseKey needs validating
      Log.WriteLine("ValidateLicense::100:: " + LicenseKeyIsValidationGracePeriodExpired);
      if (LicenseKeyIsValidationGracePeriodExpired)
      {
        ValidateLicenseResult rcval= RunValidateLicense(true);
        Log.WriteLine("RunValidateLicense::"+rcval.ToString()+" Last error: "+ LastValidateLicenseError);

        // Relies on the enum ordering: any result not less than PreviouslyRun counts as success,
        // and anything below it counts as failure.
        bool rc = rcval>=ValidateLicenseResult.PreviouslyRun;
        if (!rc)
        {
          RhinoApp.WriteLine(String.Format(Localization.LocalizeString("License validation failure code: {0}", 458), LastValidateLicenseError));
          Flamingo.UI.MessageBox.Show(Localization.LocalizeString("Your license validation grace period has expired.\r\n\r\nFlamingo nXt will not run.\r\n\r\nPlease contact McNeel support (tech@mcneel.com) for assistance validating your license.", LocalizeAssembly, 442), Localization.LocalizeString("Invalid License", LocalizeAssembly, 455));
          Log.WriteLine("ValidateLicense:4:false");
          return false;
        }
        return true;
      }
      else
      {
        // Inside the grace period the outcome is ignored; g_validate_license_run limits this to
        // one unforced run per session.
        RunValidateLicense(false);
      }

      Log.WriteLine("ValidateLicense:5:true");
      return true;
    }

    /// <summary>
    /// Rhino 6 and later ask the ILicense directly. On Rhino 5, only a concrete
    /// McNeel.License.License that requires validation is checked, and it counts as expired when
    /// zero days remain. A LicenseLease therefore reads as not expired in both cases.
    /// </summary>
    private static bool LicenseKeyIsValidationGracePeriodExpired
    {
      get
      {
        if (RhinoApp.Version.Major > 5)
          return null != LicenseKey && LicenseKey.IsValidationGracePeriodExpired;

        McNeel.License.License lic = LicenseKey as McNeel.License.License;
        if (lic == null || !lic.RequiresValidation) return false;
        return lic.GetDaysUntilValidationGracePeriodExpires() == 0;
      }
    }


    /// <summary>
    /// True only for a held key when the native eval flag is off, so evaluation keys never need
    /// activation.
    /// </summary>
    static bool RequiresActivation
    {
      get
      {
        return null != LicenseKey && false == Evaluation;
      }
    }

    internal static bool RunInstallLicenseExe()
    {
      return RunInstallLicenseDll();
    }


    static bool RunInstallLicenseDll()
    {
      LastValidateLicenseError = 0;
      try
      {
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// forceItToRun bypasses only the once-per-session guard. A missing or already validated key
    /// still returns early without setting g_validate_license_run. Any exception is written to the
    /// debug log and reported as Error.
    /// </summary>
    internal static ValidateLicenseResult RunValidateLicense(bool forceItToRun) 
    {
      try
      {
        LastValidateLicenseError = 0;

        if (g_validate_license_run && !forceItToRun)
          return ValidateLicenseResult.PreviouslyRun;

        if (LicenseKey == null)
          return ValidateLicenseResult.InvlidLicense;

        if (LicenseKey.HasBeenValidated)
          return ValidateLicenseResult.HasBeenValidated;

        // Marked before the install step, so even an Error result below counts as the session's
        // run for later unforced calls.
        g_validate_license_run = true;

        // Move license.exe over if necessary.
        if (!RunInstallLicenseExe())
          return ValidateLicenseResult.Error;

        PlugIn plugin = PlugIn.Find(FlamingoIds.PlugIn);
        // Falls back to a localized product name when the plug-in instance is not found.
        string pluginName = plugin == null ? Localization.LocalizeString("Flamingo nXt", LocalizeAssembly, 456) : plugin.Name;
        RhinoApp.WriteLine(String.Format(Localization.LocalizeString("Your {0} license has been validated successfully.", LocalizeAssembly, 457), pluginName));
        return ValidateLicenseResult.Success;
      }
      catch (Exception e)
      {
        Flamingo.Diagnostics.Debug.WriteException(e);
        return ValidateLicenseResult.Error;
      }
    }


    /// <summary>
    /// Get the error code from the last validation attempt
    /// </summary>
    public static int LastValidateLicenseError { get; private set; }


    /// <summary>Asks the user for a product key </summary>
    /// <param name="standAlone">
    /// If true, forces stand-alone license dialog.
    /// If false, will default to floating license, but may show stand-alone options
    /// if the system cannot check out a floating license
    /// </param>
    /// <param name="parent"></param>
    public static bool AskUserForLicense(bool standAlone, Object parent)
    {
      // Uses the same mask and callbacks as GetLicense, but passes standAlone and the build type
      // through. The result is returned without updating g_has_license or calling ValidateLicense.
      PlugIn plugin = PlugIn.Find(FlamingoIds.PlugIn);
      if (plugin == null)
        return false;
      LicenseBuildType buildType;
      string mask;

      GetLicenseOptoins(out mask, out buildType);

      var validateDelegate = new ValidateProductKeyDelegate(ValidateProductKey);
      var leaseDelegate = new OnLeaseChangedDelegate(OnLicenseLeaseChanged);

      bool rc = LicenseAccess.LicenseHelpers.AskUserForLicense(plugin, buildType, standAlone, mask, parent, validateDelegate, leaseDelegate);
      return rc;


    }



    /// <summary>
    /// Called by the license lease system in Rhinoceros to notify us 
    /// that the license has changed.
    /// </summary>
    /// <param name="args"></param>
    internal static void OnLicenseLeaseChanged(LicenseLeaseChangedEventArgs args, out Icon icon)
    {
		// Assigned first so the out parameter is set on both return paths.
		icon = GetIcon("Flamingo.Resources.Flamingo.PlugIn.ico");

        Rhino.PlugIns.LicenseLease lease = args.Lease;
        // A dropped lease clears both the key and the summary, so License returns null afterwards.
        if (lease == null)
        {
          g_license = null;
          LicenseKey = null;
          return;
        }

        // LicenseLease reports itself validated with no grace period, and its LeasedKey always
        // reports valid, so both ValidateLicense and UpdateService accept a lease.
        LicenseKey = new LicenseLease();

        // The summary takes title and edition from the lease, the version constants and no expiry.
        // The lease id goes in the final slot, where ValidateProductKey puts the serial number.
        g_license = new FlamingoLicense(lease.ProductTitle, MAJOR_LICENSE_VERSION, MINOR_LICENSE_VERSION, lease.ProductEdition, false, false, DateTime.MinValue, false, lease.LeaseId);
    }


    /// <summary>
    /// Starts as an empty summary rather than null. It becomes null after a dropped lease and is
    /// replaced on each accepted key or new lease.
    /// </summary>
    public static FlamingoLicense License
    {
      get
      {
        return g_license;
      }
    }
    static FlamingoLicense g_license = new FlamingoLicense(String.Empty, 0, 0, String.Empty, false, false, DateTime.MinValue, false, String.Empty);




    private static Assembly LocalizeAssembly
    {
      get { return typeof(LicenseManager).Assembly; }
    }

    /// <summary>
    /// Make an icon from an Embedded icon resource
    /// </summary>
    /// <param name="iconName"></param>
    /// <returns></returns>
    internal static Icon GetIcon(string iconName)
    {
      try
      {
        // Resources are read from the assembly that holds Toolkit; a missing name or any failure
        // while reading yields null instead of an exception.
        using (var stream = typeof(Toolkit).Assembly.GetManifestResourceStream(iconName))
        {
          return stream == null ? null : new Icon(stream);
        }
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Reset at the start of each product key check and set when the expired-eval dialog is
    /// actually shown.
    /// </summary>
    public static bool ExpiredEvalMessageDisplayed { get; private set; }
    /// <summary>
    /// Callback the license helpers use for a typed key. LicenseKey is cleared first, so any
    /// rejection leaves no key held. Checks then run in order: non-blank key and found plug-in,
    /// parsable and valid key, matching product, exact major and minor version, and not beta. Only
    /// after the edition check are the native flags set and LicenseKey and the summary replaced.
    /// Exceptions go through OnLicenseException and end as ErrorShowMessage.
    /// </summary>
    static ValidateResult ValidateProductKey(string productKey, out LicenseData licenseData)
    {
      Log.WriteLine("Validating license");
      ExpiredEvalMessageDisplayed = false;
      LicenseKey = null;

      PlugIn plugin = PlugIn.Find(FlamingoIds.PlugIn);

      // Created before any check so the out parameter carries a title and icon even on early
      // failures.
      licenseData = new LicenseData()
      {
        LicenseTitle = plugin == null ? Localization.LocalizeString("Flamingo nXt", LocalizeAssembly, 179) : plugin.Name,
        ProductIcon = GetIcon("Flamingo.Resources.Flamingo.PlugIn.ico")
      };
      if (string.IsNullOrWhiteSpace(productKey) || null == plugin)
      {
        Log.WriteLine("Empty license string");
        return ValidateResult.ErrorShowMessage;
      }

      try
      {
        Log.WriteLine("productKey received");


        McNeel.License.License  lic = LicenseFromProductKey(productKey);

        if (null == lic || null == lic.Key || !lic.Key.IsValid())
        {
          Log.WriteLine("*validation error* 100");
          return ValidateResult.ErrorShowMessage;
        }
        IKey theKey = lic.Key;

        if (theKey.Product != Product.Flamingo)
        {
          Log.WriteLine("*validation error* 200");
          return ValidateResult.ErrorShowMessage;
        }

        if (theKey.MajorVersion != MAJOR_LICENSE_VERSION)
        {
          Log.WriteLine("*validation error* 300");
          return ValidateResult.ErrorShowMessage;
        }

        if (theKey.MinorVersion != MINOR_LICENSE_VERSION)
        {
          Log.WriteLine("*validation error* 400");
          return ValidateResult.ErrorShowMessage;
        }

        if (IsBeta(theKey))
        {
          // Beta keys get an explanatory dialog before the usual error result.
          var betaDialog = new Flamingo.ViewModel.BetaToCommercialLicenseKey();
          betaDialog.ShowDialog("BetaToCommercialLicenseKey");
          Log.WriteLine("*validation error* 410");
          return ValidateResult.ErrorShowMessage;
        }

        // Filled before the expiry and edition checks, so rejected keys still report their key
        // string, serial number and a title such as "Flamingo 5.0 " followed by the edition text.
        licenseData.ProductLicense = theKey.KeyString;
        licenseData.SerialNumber = theKey.SerialNumber;
        licenseData.LicenseTitle = String.Format("{0} {1}.{2} {3}", ProductNameString(theKey),
                                                  theKey.MajorVersion, theKey.MinorVersion, (theKey is Key) ? (theKey as Key).EditionString : String.Empty);

        bool isEval = IsEval(theKey);
        bool doesKeyExpires = KeyExpires(theKey);
        bool keyExpired = IsExpired(theKey);

        // An expiring key that is past its date shows the expired-eval dialog, at most once per
        // session, whatever its edition.
        if (doesKeyExpires && keyExpired)
        {
          DisplayExpiredEvalMessage(true);
          if (null != Key)
          {
            licenseData.ProductLicense = theKey.KeyString.ToUpper();
            licenseData.SerialNumber = theKey.SerialNumber;
            licenseData.LicenseTitle = String.Format("{0} {1}.{2} {3}", ProductNameString(theKey),
                                                      theKey.MajorVersion, theKey.MinorVersion, (theKey is Key) ? (theKey as Key).EditionString : String.Empty);
            Log.WriteLine("*validation error* chglcn?");
            return ValidateResult.Success;
          }
        }

        switch (theKey.Edition)
        {
          // Shows its own message and returns ErrorHideMessage, the only path here that uses that
          // result.
          case McNeel.License.Edition.Invalid:
            Flamingo.UI.MessageBox.Show(
              Localization.LocalizeString("The license you entered is not valid.", LocalizeAssembly, 181), 
              Localization.LocalizeString("Invalid License", LocalizeAssembly, 182));
            Log.WriteLine("*validation error* 500");
            return ValidateResult.ErrorHideMessage;

          case Edition.InDev:
          case Edition.Beta:
            Log.WriteLine("*validation error* 600");
            return ValidateResult.ErrorShowMessage;
        }


        // These native flags are what Evaluation, Expires, Expired and Beta later read back.
        UnsafeNativeMethods.CFlamingoToolkit_SetEvalMode(isEval);
        UnsafeNativeMethods.CFlamingoToolkit_SetExpires(doesKeyExpires);
        UnsafeNativeMethods.CFlamingoToolkit_SetIsExpired(keyExpired);
        UnsafeNativeMethods.CFlamingoToolkit_SetIsBeta(IsBeta(theKey));

        // Must come before the summary below, which reads the key back through the Key property.
        LicenseKey = lic;


        g_license = new FlamingoLicense(ProductNameString(Key), Key.MajorVersion, Key.MinorVersion,
                                        (Key is Key) ? (Key as Key).EditionString : String.Empty,
                                        KeyExpires(Key), IsExpired(Key), Key.ExpirationDate, IsBeta(Key), Key.SerialNumber);

        // Only beta and eval editions set a build type; other editions leave the default.
        switch (theKey.Edition)
        {
          case Edition.InDev:
          case Edition.Beta:
            licenseData.BuildType = LicenseBuildType.Beta;
            break;

          case Edition.Eval:
            licenseData.BuildType = LicenseBuildType.Evaluation;
            break;
        }



        Log.WriteLine("License successfully validated");
        return ValidateResult.Success;

      }
      catch (Exception ex)
      {
        OnLicenseException(ex);
        Log.WriteLine("*validation error* -1000");
        Log.WriteException(ex);
      }
      return ValidateResult.ErrorShowMessage;
    }


    /// <summary>
    /// Null until a key is accepted or a lease arrives. It is cleared at the start of each product
    /// key check and when a lease is dropped.
    /// </summary>
    public static ILicense LicenseKey { get; private set; }

    // Gets current license key settings.
    public static IKey Key
    {
      get
      {
        // Returns null whenever no license is held, so callers can test Key alone.
        if (LicenseKey != null)
          return LicenseKey.Key;
        return null;
      }
    }
    /// <summary>
    /// Key given to leases: every field keeps its default value and IsValid always returns true.
    /// </summary>
    class LeasedKey : IKey
    {
      #region IKey Members

      public bool IsValid()
      {
        return true;
      }

      public void Reset()
      {}

      public string KeyString { get; set; }

      public string ShortKeyString { get; set; }

      public string SerialNumber { get; set; }

      public int ImplementationVersion { get; set; }

      public string PartNumber { get; set; }

      public Product Product { get; set; }

      public string ProductString { get; }

      public double Version { get; set; }

      public int MajorVersion { get; }

      public int MinorVersion { get; }

      public Language Language { get; set; }

      public Edition Edition { get; set; }

      public bool Locked { get; set; }

      public bool Upgrade { get; set; }

      public bool RequiresValidation { get; set; }

      public ExpirationMethod ExpirationMethod { get; set; }

      public DateTime ExpirationDate { get; set; }

      public int SequenceNumber { get; set; }

      public int Fingerprint { get; set; }

      public int LicenseCount { get; set; }

      #endregion
    }

    /// <summary>
    /// ILicense for leased licenses: it never requires validation, never expires and always reports
    /// itself validated, and both install methods throw NotSupportedException.
    /// </summary>
    class LicenseLease : ILicense
    {
      IKey m_key;
      #region ILicense Members

      public string InstallToString(NodeType nodeType, IKey key, int validationGracePeriodDays)
      {
        throw new NotSupportedException();
      }

      public string InstallValidatedLicenseToString(NodeType nodeType, IKey key, string validationCode, int validationGracePeriodDays)
      {
        throw new NotSupportedException();
      }

      public IKey Key
      {
        // Never returns null; assigning null only causes a fresh LeasedKey to be created on the
        // next read.
        get { return m_key ?? (m_key = new LeasedKey()); }
        set { m_key = value; }
      }

      public IValidationCode ValidationCode { get; set; }

      public DateTime LicenseExpirationDate
      {
        get { return DateTime.MinValue; }
      }

      public DateTime ValidationGracePeriodExpirationDate
      {
        get { return DateTime.MinValue; }
      }

      public NodeType NodeType
      {
        get { return NodeType.Network; }
      }

      public string LicenseString { get; set; }

      public bool RequiresValidation
      {
        get { return false; }
      }

      public bool IsValidationGracePeriodExpired
      {
        get { return false; }
      }

      public bool HasBeenValidated
      {
        get { return true; }
      }
      #endregion
    }

    /// <summary>
    /// Accepts either form of key. It first tries the text as a full license string and returns it
    /// if that yields a key. If that throws or gives no key, it installs the text as a short key
    /// into a stand-alone license with a 30-day grace period. Returns null only when this second
    /// attempt also throws.
    /// </summary>
    static McNeel.License.License LicenseFromProductKey(string productKey)
    {
      // Product key could be the long version retrieved from the license library.
      try
      {
        McNeel.License.License lic = new McNeel.License.License();
        lic.LicenseString = productKey;
        if (null != lic.Key)
          return lic;
      }
      catch (Exception ex)
      {
        OnLicenseException(ex);
        // Obviously not a long version
      }

      // It could also be a short version retrieved from the license library.
      try
      {
        McNeel.License.Key key = new McNeel.License.Key(productKey);
        McNeel.License.License lic = new McNeel.License.License();
        lic.InstallToString(NodeType.StandAlone, key, 30);
        return lic;
      }
      catch (Exception ex)
      {
        OnLicenseException(ex);
        return null;
      }
    }

    /// <summary>
    /// Common parse and validation exceptions are dropped silently; any other type is logged and
    /// sent to Rhino's exception report.
    /// </summary>
    static void OnLicenseException(Exception e)
    {
      // Rather than context-switching using the ought-to-be-ok-but-is-missing-some enumeration
      // just hide the most common tupes of exceptions. Everything else will get to our debug log file
      // and the report us panel and we'll see how often these are occurring and looking for a response.
      if (e is ArgumentException ||
          e is IndexOutOfRangeException ||
          e is McNeel.License.BadLicenseException ||
          e is BadKeyException ||
          e is ValidationException)
        return;

      Log.WriteLine("*validation error* -1000");
      Log.WriteException(e);
      HostUtils.ExceptionReport(e);
    }



    /// <summary>
    /// Used for license titles. Rhino4 and Rhino map to the same name, and a null key yields a
    /// marker text instead of throwing.
    /// </summary>
    static string ProductNameString(IKey key)
    {
      if (null == key)
        return "null_key_value";

      switch (key.Product)
      {
        case Product.Rhino4:
        case Product.Rhino:
          return "Rhinoceros";
        case Product.MacRhino:
          return "MacRhino";
        case Product.AccuRender:
          return "AccuRender";
        case Product.AccuRender_nXt:
          return "AccuRender nXt";
        case Product.nXt_Render_Farm:
          return "nXt Render Farm";
        case Product.Flamingo:
          return "Flamingo";
        case Product.Penguin:
          return "Penguin";
        case Product.Bongo:
          return "Bongo";
        case Product.Brazil:
          return "Brazil";
        default:
          return "Undefined";
      }
    }

    /// <summary>
    /// Only ExpirationMethod.Expires counts, and a null key never expires.
    /// </summary>
    static bool KeyExpires(IKey key)
    {
      return null != key && (key.ExpirationMethod == ExpirationMethod.Expires);
    }


    /// <summary>
    /// Checks the local clock first and asks for network time only when the local clock says the
    /// key is still current. Example: with expiry on the 10th, a local clock on the 5th and network
    /// time on the 12th, the result is true.
    /// </summary>
    static bool IsExpired(IKey key)
    {
      if (!KeyExpires(key))
        return false;

      DateTime key_expiration_date = key.ExpirationDate;

      bool rc = DateTime.Now > key_expiration_date;
      if (!rc)
        rc = IsLicenseExpiredAccordingToInternet(key);

      return rc;
    }


    static bool IsLicenseExpiredAccordingToInternet(IKey key)
    {
      if (!KeyExpires(key))
        return false;

      DateTime now = DateTime.Now;
      TimeSpan time_span = new TimeSpan(1, 0, 0, 0);

      // Reuses the cached answer while the last fetch is within the past day. A fetch time in the
      // future, as after the clock is set back, forces a new query.
      if (g_internet_time_last_fetched + time_span >= now && g_internet_time_last_fetched <= now)
        return g_license_expired_according_to_internet;

      // The fetch time is recorded before the query, so a failed query also caches false for a
      // day.
      g_internet_time_last_fetched = DateTime.Now;
      g_license_expired_according_to_internet = false;

      DateTime utc_time;
      if (!GetInternetTime(out utc_time))
      {
        g_license_expired_according_to_internet = false;
        return false;
      }

      // Converted to local time so it is compared the same way IsExpired compares DateTime.Now
      // with the expiration date.
      DateTime inet_time = utc_time.ToLocalTime();

      DateTime key_expiration_date = key.ExpirationDate;
      if (inet_time > key_expiration_date)
        g_license_expired_according_to_internet = true;

      return g_license_expired_according_to_internet;
    }

    /// <summary>
    /// True only when both the native expires flag and the native expired flag are set.
    /// </summary>
    public static bool Expired
    {
      get
      {
        return Expires && UnsafeNativeMethods.CFlamingoToolkit_GetIsExpired();
      }
    }

    /// <summary>
    /// Gets whether license expires.
    /// </summary>
    public static bool Expires
    {
      get
      {
        return UnsafeNativeMethods.CFlamingoToolkit_GetExpires();
      }
    }



    public static bool Evaluation
    {
      get
      {
        return UnsafeNativeMethods.CFlamingoToolkit_GetEvalMode();
      }
    }
    public static bool Beta
    {
      get
      {
        return UnsafeNativeMethods.CFlamingoToolkit_GetIsBeta();
      }
    }



    /// <summary>
    /// With ignoreEvalFlag false, the dialog appears only for expiring licenses; either way it
    /// appears at most once per session. If the user picks both continue-without and disable, the
    /// plug-in is uninstalled through PluginAccess.
    /// </summary>
    public static void DisplayExpiredEvalMessage(bool ignoreEvalFlag)
    {
      if (!ignoreEvalFlag && !Expires)
        return;

      if (g_eval_expired_message_displayed)
        return;

      g_eval_expired_message_displayed = true;

      var eq = new Flamingo.ViewModel.EvalMessage();
      ExpiredEvalMessageDisplayed = true;
      eq.ShowDialog("EvalMessageWindow");
      if (eq.ContinueWithout && eq.DisableFlamingo)
        UnInstallFlamingo();
    }

    private static void UnInstallFlamingo()
    {
      PluginAccess.UnInstall();
    }


    /// <summary>
    /// Any exception, such as a timeout or a DNS failure, gives false with DateTime.MinValue. A
    /// result on or before the OLE automation epoch also counts as failure.
    /// </summary>
    static bool GetInternetTime(out DateTime internetTime)
    {
      try
      {
        internetTime = GetInternetTime();
        return internetTime.ToOADate() > 0;
      }
      catch
      {
        internetTime = DateTime.MinValue;
        return false;
      }
    }

    /// <summary>
    /// Sends one 48-byte UDP request to the first address resolved for the time server on port 123,
    /// waiting at most 3000 ms each for send and receive; the reply overwrites the same buffer.
    /// </summary>
    static DateTime GetInternetTime()
    {
      byte[] ntpData = new byte[48];
      ntpData[0] = 0x1B;
      IPEndPoint ipEndPoint = new IPEndPoint(Dns.GetHostEntry("pool.ntp.org").AddressList[0], 123);
      Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
      socket.ReceiveTimeout = 3000;
      socket.SendTimeout = 3000;
      socket.Connect(ipEndPoint);
      socket.Send(ntpData);
      socket.Receive(ntpData);
      socket.Close();
      // Bytes 40–47 of the reply are the NTP transmit timestamp, read big-endian: whole seconds
      // since 1900, then a 32-bit fraction of a second.
      ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
      ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];

      // Example: 2 seconds with fraction 0x80000000 gives 2000 + 500 = 2500 ms, that is, 2.5
      // seconds after the start of 1900.
      ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
      // Returned with unspecified kind; the caller treats it as UTC when calling ToLocalTime.
      return new DateTime(1900, 1, 1).AddMilliseconds((long)milliseconds);
    }



    /// <summary>
    /// Only the Eval edition counts, and a null key gives false.
    /// </summary>
    static bool IsEval(IKey key)
    {
      if (null == key)
        return false;

      switch (key.Edition)
      {
        case Edition.Eval:
          return true;
        default:
          return false;
      }
    }



    /// <summary>
    /// InDev and Beta editions both count as beta, and a null key gives false.
    /// </summary>
    static bool IsBeta(IKey key)
    {
      if (null == key)
        return false;

      switch (key.Edition)
      {
        case Edition.InDev:
        case Edition.Beta:
          return true;
        default:
          return false;
      }
    }
  }
}
