// Stand-in for the host's older .NET SDK: MIROZO.UI dock bars, a plug-in's control shown in a window of
// the host stand-in, docked at the window's side.
// The host opens a bar by its caption as it opens panels (ShowPanel).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MIROZO.Rhino;

namespace MIROZO.UI
{
  public class MRhinoUiDockBar
  {
    public enum DockLocation
    {
      floating
    }

    [Flags]
    public enum DockStyle
    {
      left = 1,
      right = 4
    }

    private readonly Guid m_id;
    private readonly string m_name;
    private readonly Control m_control;
    private Size m_floating_size = new Size(300, 400);
    private Form m_window;

    public MRhinoUiDockBar()
    {
    }

    public MRhinoUiDockBar(Guid id, string name, Control control)
    {
      m_id = id;
      m_name = name;
      m_control = control;
    }

    public Guid DockBarID()
    {
      return m_id;
    }

    internal string Caption
    {
      get { return m_name; }
    }

    public void SetInitialSizeFloating(Size size)
    {
      m_floating_size = size;
    }

    /// <summary>Shows the bar's control in its own window, or hides that window.</summary>
    public void Show(bool bShow)
    {
      if (bShow && null == m_window && null != m_control)
      {
        // The bar docked at the right side of a window over the screen's working area, as a host
        // docks it at its window's side: a dialog centred on the bar's window is then on screen.
        m_window = new Form { Text = m_name, StartPosition = FormStartPosition.Manual, Bounds = Screen.PrimaryScreen.WorkingArea, ShowInTaskbar = false };
        m_control.Width = m_floating_size.Width;
        m_control.Dock = System.Windows.Forms.DockStyle.Right;
        m_window.Controls.Add(m_control);
        m_window.FormClosing += (s, e) =>
        {
          if (CloseReason.UserClosing == e.CloseReason)
          {
            e.Cancel = true;
            m_window.Hide();
          }
        };
      }
      if (null != m_window)
        m_window.Visible = bShow;
    }
  }

  public static class MRhinoDockBarManager
  {
    private static readonly List<MRhinoUiDockBar> m_bars = new List<MRhinoUiDockBar>();

    /// <summary>Registers the bar (once per id), shown at once if bVisible.</summary>
    public static bool CreateRhinoDockBar(MRhinoPlugIn plugin, MRhinoUiDockBar dockbar, bool bVisible, MRhinoUiDockBar.DockLocation location, MRhinoUiDockBar.DockStyle allowed)
    {
      if (null == dockbar || null != FindDockBar(dockbar.DockBarID()))
        return false;
      m_bars.Add(dockbar);
      global::Rhino.UI.Panels.RegisterPanel(dockbar.DockBarID(), dockbar.Caption, () => dockbar.Show(true));
      if (bVisible)
        dockbar.Show(true);
      return true;
    }

    public static MRhinoUiDockBar FindDockBar(Guid id)
    {
      return m_bars.Find(b => b.DockBarID() == id);
    }
  }
}
