/*
 * Builds the state for a license evaluation or expiry dialog. The constructor reads the license
 * expiry date once and works out the title, the message texts, which buttons show and which button
 * is the default; a window bound to this object reads them through change-notifying properties.
 * The buy and continue-evaluating defaults share one flag, and each boolean visibility has a
 * string twin that reads Visible or Collapsed. OnBuy opens a purchase page for the plug-in's id,
 * and OnChange records whether the license prompt succeeded.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Flamingo.Internal;
using Rhino;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI;

namespace Flamingo.ViewModel 
{
  internal class EvalMessage : BaseViewModel
  {
    public EvalMessage()
    {
      if( InDesignMode )
      {
        Title = "(InDesignMode) Flamingo nXt Evaluation";
        TopText = "(InDesignMode) Flamingo nXt is running in evaluation mode and will stop running in XX days.";
        ExpiresText = "(InDesignMode) Evaluation expires on DD MMMM, YYYY";
      }
      else
      {
        var license = Toolkit.License;
        var expires = license.ExpiresDate;
        // The date text follows the culture of Settings.LanguageId, so the month name matches the
        // chosen language.
        string expiresStr = expires.ToString("dd MMMM, yyyy",new CultureInfo(Settings.LanguageId));
        // Days left are counted from midnight today. For an expiry date with no time part, three
        // days ahead gives 3, today gives 0 and yesterday gives -1, and -1 picks the expired
        // branch below.
        double expires_days = (expires - DateTime.Today).TotalDays;

        PlugIn plugin = PlugIn.Find(FlamingoIds.PlugIn);
        // Falls back to a localized default name when the plug-in is not found.
        string basename = null == plugin ? Rhino.UI.Localization.LocalizeString("Flamingo nXt", this, 111) : plugin.Name;
        Title = Toolkit.Evaluation 
          ? string.Format(Rhino.UI.Localization.LocalizeString("{0} Evaluation", this, 112),basename) 
          : basename;

        // Starts hidden, and only the expired branch below shows the continue-without button.
        ContinueWithoutVisible = false;
        if (license.IsExpired || expires_days < 0)
        {
          Title = Toolkit.Evaluation
          ? string.Format(Rhino.UI.Localization.LocalizeString("Expired {0} Evaluation", this, 259), basename)
          : string.Format(Rhino.UI.Localization.LocalizeString("Expired {0}", this, 264), basename);
          TopText = Rhino.UI.Localization.LocalizeString("Your Flamingo has expired and will no longer run.  You can continue using Flamingo by clicking on the Buy button below.", this, 330);
          ExpiresText = string.Format(Rhino.UI.Localization.LocalizeString("Expired on {0}", this, 334), expiresStr);
          
          ContinueEvaluatingVisible = false;
          ContinueWithoutVisible = true;
          // Setting BuyIsDefault clears ContinueEvaluatingIsDefault, because both properties read
          // one field.
          BuyIsDefault = true;
        }
        else
        {
          // Only an exact 0 gets the expires-today wording; any positive value, a fractional one
          // included, takes the days-left text.
          if( expires_days == 0 )
          {
            TopText = string.Format(Rhino.UI.Localization.LocalizeString("Flamingo nXt is running in evaluation mode and will stop running at the end of the day today.", this, 413), expires_days);
            ExpiresText = string.Format(Rhino.UI.Localization.LocalizeString("Expires today", this, 414));
          }
          else
          {
            TopText = string.Format(Rhino.UI.Localization.LocalizeString("Flamingo nXt is running in evaluation mode and will stop running in {0} days.", this, 415), expires_days);
            ExpiresText = string.Format(Rhino.UI.Localization.LocalizeString("Expires on {0}", this, 440), expiresStr);
          }
        }
      }
    }

    private string m_top_text;
    public string TopText
    {
      // Returns an empty string instead of null, so bindings see text even before a value is set.
      get { return m_top_text ?? string.Empty; }
      set { SetProperty(() => TopText, value, ref m_top_text); }
    }
    private string m_expires_text;
    public string ExpiresText
    {
      get { return m_expires_text ?? string.Empty; }
      set { SetProperty(() => ExpiresText, value, ref m_expires_text); }
    }
    private string m_title = null;
    public string Title
    {
      get { return m_title ?? string.Empty; }
      set { SetProperty(() => Title, value, ref m_title); }
    }

    private bool m_continue_evaluating_is_default = true;
    public bool ContinueEvaluatingIsDefault
    {
      get
      {
        return m_continue_evaluating_is_default;
      }
      set
      {
        // BuyIsDefault has no field of its own, so its change is raised here, and only when
        // SetProperty returns true for an actual change.
        if(SetProperty(()=>ContinueEvaluatingIsDefault,value,ref m_continue_evaluating_is_default))
        {
          RaisePropertyChanged(()=>BuyIsDefault);
        }
      }
    }

    public bool BuyIsDefault
    {
      get
      {
        return !ContinueEvaluatingIsDefault;
      }
      set
      {
        ContinueEvaluatingIsDefault = !value;
      }
    }

    private bool m_continue_evaluating = true;
    public bool ContinueEvaluatingVisible
    {
      get { return m_continue_evaluating; }
      set
      {
        if(SetProperty(()=>ContinueEvaluatingVisible, value, ref m_continue_evaluating))
        {
          // The string twin is derived from the boolean, so it is announced again whenever the
          // boolean changes.
          RaiseInvalidPropertyValue(()=>ContinueEvaluatingVisibility);
        }
      }
    }

    public string ContinueEvaluatingVisibility
    {
      get { return ContinueEvaluatingVisible ? "Visible" : "Collapsed"; }
    }

    private bool m_continue_without = true;
    public bool ContinueWithoutVisible
    {
      get { return m_continue_without; }
      set
      {
        if(SetProperty(()=>ContinueWithoutVisible, value, ref m_continue_without))
        {
          RaiseInvalidPropertyValue(() => ContinueWithoutVisibility);
        }
      }
    }

    public string ContinueWithoutVisibility
    {
      get { return ContinueWithoutVisible ? "Visible" : "Collapsed"; }
    }

    private bool m_enable_buy_change = true;
    public bool EnableBuyChange
    {
      get { return m_enable_buy_change; }
      set { SetProperty(() => EnableBuyChange, value, ref m_enable_buy_change); }
    }

    /// <summary>
    /// Static, so the value is shared by every EvalMessage instance and outlives a single dialog.
    /// Turning it on also turns EnableBuyChange off.
    /// </summary>
    private static bool g_disable_flamingo = false;
    public bool DisableFlamingo
    {
      get { return g_disable_flamingo; }
      set
      {
        if (SetProperty(() => DisableFlamingo, value, ref g_disable_flamingo))
        {
          EnableBuyChange = !DisableFlamingo;
        }
      }
    }

    public void OnBuy(object parent)
    {
      try
      {
        // Turns the id into lowercase text without braces, using the invariant culture so the
        // result does not vary with the user's locale.
        var productGuid = FlamingoIds.PlugIn.ToString().TrimStart('{').TrimEnd('}').ToLower(CultureInfo.InvariantCulture);
        string query = "http://www.vendor.example/licenses/" + productGuid;
        Process.Start(query);
      }
      catch (Exception ex)
      {
        // A failure to launch is reported to the host instead of being thrown to the caller.
        HostUtils.ExceptionReport(ex);
      }
    }

    public void OnChange(object parent)
    {
      // LicenseChanged only ever moves to true, and only when the prompt returns true; a cancelled
      // prompt leaves it as it was.
      if (LicenseManager.AskUserForLicense(true, Window))
        LicenseChanged = true;
    }

    public bool LicenseChanged { get; private set; }
    public bool ContinueWithout { get; set; }
  }
}
