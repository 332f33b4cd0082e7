// FarmMonitorCommand
using System;
using System.Runtime.InteropServices;

using Rhino;
using Rhino.UI;
using Rhino.Commands;
using Rhino.Collections;

using Flamingo;
using Flamingo.UI;
using Flamingo.Internal;

namespace Flamingo.Commands
{
  /// <summary>
  /// Opens the farm monitor window
  /// </summary>
  [System.Runtime.InteropServices.Guid("3662851e-cbdd-43b3-ab2e-7eba7533029a")]
  public class FarmMonitorCommand : FlamingoCommand
  {
    public FarmMonitorCommand()
      : base(true, true)
    {
      Instance = this;
    }

    ///<summary>The only instance of the FarmMonitorCommand command.</summary>
    public static FarmMonitorCommand Instance { get; private set; }

    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoFarmMonitor"); }
    }

    protected override Rhino.Commands.Result FlamingoRunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      // `RunEditorSuccess` values are compared by order: any result greater than
      // `SuccessFileNotModified` counts as failure, and that value or any lower one returns
      // `Success`.
      if (Runtime.RunEditorSuccess.SuccessFileNotModified < Runtime.RunFarmMonitor(mode, true))
      {
        return Rhino.Commands.Result.Failure;
      }
      return Rhino.Commands.Result.Success;
    }
  }
}
