using System.Windows;

namespace Flamingo.Windows.BatchRender
{
  /// <summary>
  /// The task properties dialog of the batch render window (view model
  /// ViewModels.BatchRender.TaskPropertiesWindow, shown by name).
  /// </summary>
  public partial class TaskPropertiesWindow : Window
  {
    public TaskPropertiesWindow()
    {
      InitializeComponent();
    }
  }
}
