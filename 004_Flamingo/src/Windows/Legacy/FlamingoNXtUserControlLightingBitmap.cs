using System;
using System.Windows.Forms;

namespace Flamingo.Windows.Legacy
{
  /// <summary>
  /// The Sky page for a bitmap sky: the background bitmap editor of the lighting panel's channel,
  /// made anew for each document it is reset to; its changes go to the document when it loses the
  /// focus.
  /// </summary>
  class FlamingoNXtUserControlLightingBitmap : UserControl
  {
    BackgroundBitmapUserControl m_editor;

    public FlamingoNXtUserControlLightingBitmap(FlamingoNXtDockBarUserControlLighting lightingUserControl)
    {
      LightingUserControl = lightingUserControl;
      AutoScroll = true;
    }

    public FlamingoNXtDockBarUserControlLighting LightingUserControl { get; private set; }

    public void ResetControls(FlamingoDoc doc)
    {
      if (m_editor != null)
      {
        Controls.Remove(m_editor);
        m_editor.Dispose();
        m_editor = null;
      }
      if (doc == null)
        return;
      m_editor = new BackgroundBitmapUserControl(doc, LightingUserControl.Which) { Dock = DockStyle.Top };
      m_editor.Leave += (sender, e) => ((BackgroundBitmapUserControl) sender).CommitChanges();
      Controls.Add(m_editor);
    }
  }
}
