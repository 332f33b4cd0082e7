using System;
using Flamingo.UI;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.UI;

namespace Flamingo.Commands
{
  /// <summary>
  /// Display the splash screen.
  /// </summary>
  [CommandStyle(Style.Hidden)]
  [System.Runtime.InteropServices.Guid("23a6f088-bc7c-4c1b-b2aa-ed130d155f8a")]
  public class SplashCommand : FlamingoCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public SplashCommand()
      : base(true, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static SplashCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoSplash"); }
    }

    /// <summary>
    /// runs the command
    /// </summary>
    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      // Shown without any document change; the result is always success.
      Windows.Wpf.Splash.ShowSplash();
      return Result.Success;
    }
  }

  /// <summary>
  /// Open the plugin window and navigate to a specific named anchor/URL.
  /// </summary>
  [System.Runtime.InteropServices.Guid("4d248a6c-70d2-46cc-b6d9-15de86dd590a")]
  public class TutorialsCommand : FlamingoCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public TutorialsCommand()
      : base(true, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static TutorialsCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoTutorials"); }
    }

    /// <summary>
    /// runs the command
    /// </summary>
    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      // The page name is added to the shared web links prefix.
      FlamingoHelp.DisplayUrlUsingWebLinksPrefix("tutorials.html");
      return Result.Success;
    }
  }


  /// <summary>
  /// Validate the plug-in license.
  /// </summary>
  [CommandStyle(Style.DoNotRepeat)]
  [System.Runtime.InteropServices.Guid("ea63c180-e66c-4925-ac11-441a63e4fd25")]
  public class ValidateLicense : FlamingoCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public ValidateLicense()
      : base(true, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static ValidateLicense Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoValidateLicense"); }
    }

    /// <summary>
    /// runs the command
    /// </summary>
    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      var result = Toolkit.ValidateLicense();
      // Only these two results print the error code; other failures fail quietly unless the check
      // below applies.
      if ((result == ValidateLicenseResult.Error) ||
          (result == ValidateLicenseResult.InvlidLicense))
      {
        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Error validating {0}, license error code: {1}", 221), PlugIn.Name,
          Toolkit.LastValidateLicenseError));
      }

      // Already validated counts as success, provided the enum places it at or after
      // PreviouslyRun.
      if (result == ValidateLicenseResult.HasBeenValidated)
      {
        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Your {0} license was previously validated successfully.", this, 291), PlugIn.Name));
      }

      // Relies on the enum order: any value below PreviouslyRun counts as failure.
      if (result < ValidateLicenseResult.PreviouslyRun)
      {
        return Result.Failure;
      }

      return Result.Success;
    }
  }

  /// <summary>
  /// Open the product web site.
  /// </summary>
  [System.Runtime.InteropServices.Guid("9490870d-c0fd-4543-8f72-aa3d4fea1086")]
  public class WebSiteCommand : FlamingoCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public WebSiteCommand()
      : base(true, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static property.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static WebSiteCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoWebSite"); }
    }

    /// <summary>
    /// runs the command
    /// </summary>
    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      // Uses the same web links prefix as the tutorials command.
      FlamingoHelp.DisplayUrlUsingWebLinksPrefix("website.html");
      return Result.Success;
    }
  }
}
