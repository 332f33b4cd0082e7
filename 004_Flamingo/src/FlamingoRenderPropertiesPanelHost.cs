/*
 * Hosts a render-options WPF control and passes each change in its visibility to the control's
 * view model. After every change to visible, it also forces a garbage collection. The handler is
 * attached only when the hosted element is the expected RenderOptions type.
 */
using Flamingo.Windows.UserControls.ControlPanel;
using RhinoWindows.Controls;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Flamingo
{
  [Guid("27675fe7-1567-44dc-950d-6070ccf69e0d")]
  public class FlamingoRenderPropertiesPanelHost : WpfElementHost
  {
    public FlamingoRenderPropertiesPanelHost()
      : base(new RenderOptions(), (System.ComponentModel.INotifyPropertyChanged) null)
    {
      RenderOptions renderOptions = this.FrameworkElement as RenderOptions;
      if (renderOptions != null)
        renderOptions.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.OnIsVisibleChanged);
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      RenderOptions renderOptions = this.FrameworkElement as RenderOptions;
      ViewModels.ControlPanel.RenderOptions dataContext = renderOptions?.DataContext as ViewModels.ControlPanel.RenderOptions;
      // The data context is read again on each event, so a view model assigned after construction
      // is still reached; any other type skips the notice.
      if (dataContext == null)
        return;
      // A null new value counts as hidden, so the view model is told false.
      bool isVisible = e.NewValue != null && (bool) e.NewValue;
      dataContext.VisibilityChanged(isVisible);
      // Hiding returns right after notifying the view model, so collection runs only on becoming
      // visible.
      if (!isVisible)
        return;
      GC.Collect();
    }
  }
}
