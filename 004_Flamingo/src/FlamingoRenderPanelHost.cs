/*
 * Hosts a new render-panel WPF control and gives its render view model a reference back to this
 * host object.
 */
using Flamingo.ViewModels.Render;
using Flamingo.Windows.UserControls.Render;
using RhinoWindows.Controls;
using System.Runtime.InteropServices;

namespace Flamingo
{
  [Guid("12f121d1-f361-43f9-8e53-cf76526c1065")]
  public class FlamingoRenderPanelHost : WpfElementHost
  {
    public FlamingoRenderPanelHost()
      : base(new RenderPanelUserControl(), (System.ComponentModel.INotifyPropertyChanged) null)
    {
      ViewModels.Render.ViewModel dataContext = this.FrameworkElement?.DataContext as ViewModels.Render.ViewModel;
      // A data context that is missing or of another type leaves the host unlinked, with no error.
      if (dataContext == null)
        return;
      dataContext.TabObject = this;
    }
  }
}
