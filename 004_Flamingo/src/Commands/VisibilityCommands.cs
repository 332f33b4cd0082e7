using Rhino.Commands;

namespace Flamingo.Commands
{
  /// <summary>
  /// Show the Flamingo docking panel.
  /// </summary>
  [System.Runtime.InteropServices.Guid("c9e212c6-c8cc-4cfa-96b6-3ead2f6e6a88")]
  public class ShowControlPanelCommand : ControlPanelCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public ShowControlPanelCommand()
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static ShowControlPanelCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      // Show, Hide and Toggle only differ in the mode they pass to the shared Helper.
      get { return Rhino.UI.LOC.COMMANDNAME("FlamingoShowControlPanel"); }
    }

    /// <summary>
    /// runs the command
    /// </summary>
    protected override Result FlamingoRunCommand(Rhino.RhinoDoc doc, RunMode mode)
    {
      // Opens all Flamingo related panels, docked together.
      return Helper(Mode.Show);
    }
  }

  /// <summary>
  /// Hide the Flamingo docking panel.
  /// </summary>
  [System.Runtime.InteropServices.Guid("dd528635-7bb1-41bf-b55d-17bd81d8233f")]
  public class HideControlPanelCommand : ControlPanelCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public HideControlPanelCommand()
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static property.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static HideControlPanelCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return Rhino.UI.LOC.COMMANDNAME("FlamingoHideControlPanel"); }
    }

    /// <summary>
    /// runs the command
    /// </summary>
    protected override Result FlamingoRunCommand(Rhino.RhinoDoc doc, RunMode mode)
    {
      // Closes all Flamingo related panels, not only the main one.
      return Helper(Mode.Hide);
    }
  }

  /// <summary>
  /// Toggle the visible state of the Flamingo docking panel.
  /// </summary>
  [System.Runtime.InteropServices.Guid("a9e4de13-1335-4a37-ade3-18bf3a919773")]
  public class ToggleControlPanelCommand : ControlPanelCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public ToggleControlPanelCommand()
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static ToggleControlPanelCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return Rhino.UI.LOC.COMMANDNAME("FlamingoToggleControlPanel"); }
    }

    /// <summary>
    /// runs the command
    /// </summary>
    protected override Result FlamingoRunCommand(Rhino.RhinoDoc doc, RunMode mode)
    {
      // All panels follow the main Flamingo panel's state, as described in Helper.
      return Helper(Mode.Toggle);
    }
  }
}
