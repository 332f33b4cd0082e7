using Flamingo.Render;
using Flamingo.ViewModel;

namespace Flamingo.ViewModels.BatchRender
{
  /// <summary>
  /// The properties of one batch render task, edited on a copy (Task) that the batch render window
  /// takes over when the dialog ends with OK and IsModified.
  /// </summary>
  internal class TaskPropertiesWindow : BaseViewModel
  {
    public BatchRenderTask Task { get; private set; }
    public bool IsModified { get; private set; }

    public void FromTask(FlamingoDoc doc, BatchRenderTask task)
    {
      Task = task.Duplicate();
      IsModified = false;
    }

    void Modified<T>(System.Linq.Expressions.Expression<System.Func<T>> property)
    {
      IsModified = true;
      RaisePropertyChanged(property);
    }

    public bool Enabled
    {
      get { return Task.Enabled; }
      set { if (Task.Enabled != value) { Task.Enabled = value; Modified(() => Enabled); } }
    }

    public int RenderPasses
    {
      get { return Task.RenderPassess; }
      set { if (Task.RenderPassess != value) { Task.RenderPassess = value; Modified(() => RenderPasses); } }
    }

    public string RenderBitmapFile
    {
      get { return Task.RenderBitmapFile; }
      set { if (Task.RenderBitmapFile != value) { Task.RenderBitmapFile = value; Modified(() => RenderBitmapFile); } }
    }

    public bool RenderBitmapUseAlpha
    {
      get { return Task.RenderBitmapUseAlpha; }
      set { if (Task.RenderBitmapUseAlpha != value) { Task.RenderBitmapUseAlpha = value; Modified(() => RenderBitmapUseAlpha); } }
    }

    public bool UseDocumentRenderSize
    {
      get { return Task.UseDocumentRenderSize; }
      set { if (Task.UseDocumentRenderSize != value) { Task.UseDocumentRenderSize = value; Modified(() => UseDocumentRenderSize); } }
    }
  }
}
