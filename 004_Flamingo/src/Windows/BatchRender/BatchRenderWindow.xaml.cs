/*
 * Code-behind for the batch render window that passes button clicks, task double clicks and close
 * requests to the view model held in DataContext. Each handler casts DataContext first; if that
 * fails, clicks are ignored and closing is never blocked.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;

namespace Flamingo.Windows.BatchRender
{
  /// <summary>
  /// Interaction logic for BatchRenderWindow.xaml
  /// </summary>
  public partial class BatchRenderWindow : Window
  {
    public BatchRenderWindow()
    {
      InitializeComponent();
    }

    #region Event handlers

    /// <summary>
    /// Handle clicks of Stop, Local and Farm buttons.
    /// </summary>
    private void OnButtonClick(object sender, RoutedEventArgs e)
    {
      ViewModels.BatchRender.BatchRenderWindow vm = DataContext as ViewModels.BatchRender.BatchRenderWindow;
      if (null == vm)
        return;

      // The sender is compared with each named button in turn, and only the first match runs.
      // Clicks from any other control are ignored.
      if (StopButton.Equals(sender))
        vm.StopRenderingButtonClicked();

      else if (RenderLocalButton.Equals(sender))
        vm.RenderBatchLocallyButtonClicked();

      else if (RenderFarmButton.Equals(sender))
        vm.SendBatchToFarmButtonClicked();
    }

    /// <summary>
    /// Prevent closing the window while rendering.
    /// </summary>
    private void OnWindowClosing(object sender, CancelEventArgs e)
    {
      ViewModels.BatchRender.BatchRenderWindow vm = DataContext as ViewModels.BatchRender.BatchRenderWindow;
      // Cancels the close only while a view model exists and reports IsRendering; with no view
      // model the window always closes.
      e.Cancel = ((null != vm) && vm.IsRendering);
    }

    /// <summary>
    /// Handle task list double clicks
    /// </summary>
    protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
    {
      ViewModels.BatchRender.BatchRenderWindow vm = DataContext as ViewModels.BatchRender.BatchRenderWindow;
      if (null == vm)
        return;

      ListViewItem lvitem = sender as ListViewItem;
      if (null == lvitem)
        return;

      // Content that is not a Task gives null, which is still passed on to TaskDoubleClicked.
      ViewModels.BatchRender.BatchRenderWindow.Task task = lvitem.Content as ViewModels.BatchRender.BatchRenderWindow.Task;
      vm.TaskDoubleClicked(task);
    }
    #endregion
  }
}
