/*
 * Wraps a new main-page WPF control in a WpfElementHost so it can be shown as a panel, passing no
 * view model.
 */
using RhinoWindows.Controls;
using System.Runtime.InteropServices;

namespace Flamingo
{
  [Guid("A19E0530-23CB-4D07-806F-E58C9034D25E")]
  public class FlamingoMainPanelHost : WpfElementHost
  {
    public FlamingoMainPanelHost()
      : base(new Windows.UserControls.ControlPanel.MainPage(), (System.ComponentModel.INotifyPropertyChanged) null)
    {
    }
  }
}
