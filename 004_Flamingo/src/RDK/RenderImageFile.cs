/*
 * Ties a native Flamingo image file to a render session, looking up that session's render window
 * the first time it is needed. Refresh redraws and meters the image only after a successful read.
 */
using System;
using Rhino.UI;
using Rhino.Render;

namespace Flamingo.RDK
{
  class RenderImageFile : FlamingoNativeImageFile
  {
    RenderWindow m_render_window;

    public RenderImageFile(Guid sessionId)
    {
      SessionId = sessionId;
    }

    public Guid SessionId { get; private set; }

    public RenderWindow Window
    {
      get { return m_render_window ?? (m_render_window = RenderWindow.FromSessionId(SessionId)); }
    }

    public bool FileReadSuccessfully { get; set; }

    /// <summary>
    /// For example, a successful read with a 0×480 resolution is still invalid.
    /// </summary>
    public bool IsValid
    {
      get { return FileReadSuccessfully && Resolution.Width > 0 && Resolution.Height > 0; }
    }

    public void Refresh()
    {
      if (!FileReadSuccessfully)
        return;

      base.Display(false);
      base.Meter();
    }
  }
}
