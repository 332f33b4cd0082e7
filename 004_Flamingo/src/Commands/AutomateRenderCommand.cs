/*
 * Runs the automate-render command. The Flamingo document's settings are copied into a view model
 * and shown in a dialog. The edited values are written back only when the dialog reports success,
 * and the using block disposes the view model either way.
 */
using Flamingo.ViewModel;
using Flamingo.ViewModels.AutomateRender;
using Rhino;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.Commands
{
  [System.Runtime.InteropServices.Guid("d2b90c2e-b00a-4884-826e-456159785a08")]
  public class AutomateRenderCommand : FlamingoCommand
  {
    public AutomateRenderCommand()
      : base(true, true)
    {
      Instance = this;
    }

    public static AutomateRenderCommand Instance { get; private set; }

    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoAutomateRender"); }
    }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      var flamingo_doc = FlamingoDoc.FromRhinoDoc(doc);
      if (flamingo_doc == null)
        return Result.Failure;

      using (var wnd = new AutomateRenderWindowModel())
      {
        wnd.FromDocument(flamingo_doc);

        // RunScripted calls RunInteractive, so the dialog appears in both modes.
        Result res = mode == RunMode.Interactive ? RunInteractive(wnd, doc) : RunScripted(wnd, doc);
        if (res != Result.Success)
          return res;

        wnd.ToDocument(flamingo_doc);
      }

      return Result.Success;
    }

    private static Result RunInteractive(ViewModelBase viewmodel, RhinoDoc doc)
    {
      viewmodel.ShowDialog("AutomateRenderWindow");
      return viewmodel.CommandResult;
    }

    private static Result RunScripted(ViewModelBase viewmodel, RhinoDoc doc)
    {
      return RunInteractive(viewmodel, doc);
    }
  }
}
