/*
 * Runs the batch-render command by loading the Flamingo document into a window view model and
 * showing it as a dialog. The dialog's CommandResult becomes the command result, and nothing is
 * written back to the document here.
 */
using Flamingo.ViewModel;
using Flamingo.ViewModels.BatchRender;
using Rhino;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.Commands
{
  [System.Runtime.InteropServices.Guid("d621cc2e-28a0-4593-b04c-0bcb9bf3c94f")]
  public class BatchRenderCommand : FlamingoCommand
  {
    public BatchRenderCommand()
      : base(true, true)
    {
      Instance = this;
    }

    public static BatchRenderCommand Instance { get; private set; }

    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoBatchRender"); }
    }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      // The window is created before the document lookup, so it is still constructed when the
      // lookup fails and the command returns Failure.
      var window = new BatchRenderWindow();

      var flamingo_doc = FlamingoDoc.FromRhinoDoc(doc);
      if (flamingo_doc == null)
        return Result.Failure;

      window.LoadDocument(flamingo_doc);

      if (mode != RunMode.Interactive)
        return RunScripted(window, doc);

      return RunInteractive(window, doc);
    }

    private static Result RunInteractive(ViewModelBase viewmodel, RhinoDoc doc)
    {
      viewmodel.ShowDialog("BatchRenderWindow");
      return viewmodel.CommandResult;
    }

    private static Result RunScripted(ViewModelBase viewmodel, RhinoDoc doc)
    {
      return RunInteractive(viewmodel, doc);
    }
  }
}
