using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Flamingo.Windows.Legacy
{
  /// <summary>
  /// The control panel as tabs (Settings.ControlPanelAsTabs): the render options and the lighting
  /// panel on pages of their own; the lighting panel then leaves out its render options page.
  /// </summary>
  [Guid("8b0f5a3e-2c61-4d0e-9a55-3f1c7e2b9d14")]
  public class PanelTabsUserControl : UserControl
  {
    public PanelTabsUserControl()
    {
      var tabs = new TabControl { Dock = DockStyle.Fill };
      var render = new TabPage("Render");
      var lighting = new TabPage("Lighting");
      lighting.Controls.Add(new FlamingoNXtDockBarUserControlLighting { Dock = DockStyle.Fill });
      tabs.TabPages.Add(render);
      tabs.TabPages.Add(lighting);
      Controls.Add(tabs);
      // Where the WPF page cannot be made, the render page stays empty.
      try
      {
        render.Controls.Add(new FlamingoRenderPropertiesPanelHost { Dock = DockStyle.Fill });
      }
      catch (System.Exception)
      {
      }
    }
  }
}
