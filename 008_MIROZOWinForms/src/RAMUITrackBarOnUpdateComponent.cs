using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  /// <summary>
  /// Watches a TrackBar and raises TrackBarValueChanged once an update is finished: at once for a
  /// change made by key, wheel or code, and only when the mouse is released for a drag, however
  /// many values it passed through.
  /// </summary>
  public class RAMUITrackBarOnUpdateComponent : Component
  {
    private TrackBar m_TrackBar;
    private bool m_bMouseDown;
    private bool m_bChangedWhileMouseDown;

    public event EventHandler TrackBarValueChanged;

    public RAMUITrackBarOnUpdateComponent(IContainer container)
    {
      container.Add(this);
    }

    public TrackBar TrackBar
    {
      get { return m_TrackBar; }
      set
      {
        if (m_TrackBar != null)
        {
          m_TrackBar.ValueChanged -= TrackBar_ValueChanged;
          m_TrackBar.MouseDown -= TrackBar_MouseDown;
          m_TrackBar.MouseUp -= TrackBar_MouseUp;
        }
        m_TrackBar = value;
        m_bMouseDown = m_bChangedWhileMouseDown = false;
        if (m_TrackBar != null)
        {
          m_TrackBar.ValueChanged += TrackBar_ValueChanged;
          m_TrackBar.MouseDown += TrackBar_MouseDown;
          m_TrackBar.MouseUp += TrackBar_MouseUp;
        }
      }
    }

    private void TrackBar_ValueChanged(object sender, EventArgs e)
    {
      if (m_bMouseDown)
        m_bChangedWhileMouseDown = true;
      else
        OnTrackBarValueChanged();
    }

    private void TrackBar_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
        m_bMouseDown = true;
    }

    private void TrackBar_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left)
        return;
      bool bChanged = m_bChangedWhileMouseDown;
      m_bMouseDown = m_bChangedWhileMouseDown = false;
      if (bChanged)
        OnTrackBarValueChanged();
    }

    protected virtual void OnTrackBarValueChanged()
    {
      if (TrackBarValueChanged != null)
        TrackBarValueChanged(m_TrackBar, EventArgs.Empty);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        TrackBar = null;
      base.Dispose(disposing);
    }
  }
}
