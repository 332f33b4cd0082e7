using Flamingo.UI;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.Commands
{
  #region UnderConstruction Class

  /// <summary>
  /// Command execution run-steturegy for commaands are not yet implemented.
  /// </summary>
  internal static class UnderConstruction
  {
    /// <summary>
    /// Generic message box that appears when a command that has not yet been implemented is run.
    /// </summary>
    public static Result RunCommand(Command command, Rhino.RhinoDoc doc, RunMode mode)
    {
      // Reports success after the message so that a placeholder command is not treated as a
      // failure.
      Flamingo.UI.MessageBox.Show(string.Format(Localization.LocalizeString("The \"{0}\" Command is under construction", 156), command.LocalName), FlamingonXtPlugIn.Instance.Name);
      return Result.Success; 
    }
  }

  #endregion

  #region FlamingoCommand Base Class

  /// <summary>
  /// Base class for Rhino commands that are designed to operate specifically within the Flamingo rendering context.
  /// </summary>
  public abstract class FlamingoCommand : Command
  {
    /// <summary>
    /// Specific Flamingo Command logic provide in derived classes.
    /// </summary>
    protected abstract Result FlamingoRunCommand(Rhino.RhinoDoc doc, RunMode mode);

    /// <summary>
    /// Base constructor for Flamingo based commands. 
    /// </summary>
    protected FlamingoCommand(bool flamingoMustBeCurrent, bool requireLicense = true)
    {
      // Both flags are fixed at construction and checked before every run.
      FlamingoMustBeCurrent = flamingoMustBeCurrent;
      RequireLicense = requireLicense;
    }

    /// <summary>
    /// Sealed so every command gets its localized name from its EnglishName in the same way.
    /// </summary>
    public sealed override string LocalName
    {
      get { return Localization.LocalizeCommandName(EnglishName, this); }
    }

    /// <summary>
    /// Sealed so the shared context and licence checks always run first; subclasses override
    /// FlamingoRunCommand instead.
    /// </summary>
    protected sealed override Result RunCommand(Rhino.RhinoDoc doc, RunMode mode)
    {
      // Any result other than success stops the command before its own logic runs.
      Result result = FlamingonXtPlugIn.PreRunCommand(doc, mode, FlamingoMustBeCurrent, RequireLicense);

      if (result != Result.Success)
      {
        return result;
      }

      result = FlamingoRunCommand(doc, mode);

      return result;
    }



    /// <summary>
    /// Command can only be run within the Flamingo rendering context.
    /// </summary>
    public bool FlamingoMustBeCurrent { get; private set; }

    /// <summary>
    /// The command requires a valid license to run the command.
    /// </summary>
    public bool RequireLicense { get; private set; }

    #region Context Help Helpers
    /// <summary>
    /// utility member to convert a command name to a url that can be passed to flamingo help display system.
    /// </summary>
    protected override string CommandContextHelpUrl
    {
      // The help page is derived from the English name, so renaming a command also changes its
      // help link.
      get { return Help.CommandNameToUrl(EnglishName, this); }
    }

    protected override void OnHelp()
    {
      Help.DisplayHelpUrl(CommandContextHelpUrl);
    }
    #endregion
  }

  #endregion
}
