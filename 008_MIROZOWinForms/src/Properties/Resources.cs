using System.Drawing;

namespace MIROZO.WinForms.Properties
{
  /// <summary>
  /// The library's images. No art ships with it: each is a blank (transparent) placeholder of
  /// the size the controls expect, made once.
  /// </summary>
  internal static class Resources
  {
    private static Bitmap m_locked, m_lockedDisabled, m_unlocked, m_unlockedDisabled, m_panelUp, m_panelDown;

    internal static Bitmap Locked32x32 { get { return Blank(ref m_locked, 32); } }
    internal static Bitmap LockedDisabled32x32 { get { return Blank(ref m_lockedDisabled, 32); } }
    internal static Bitmap UnLocked32x32 { get { return Blank(ref m_unlocked, 32); } }
    internal static Bitmap UnLockedDisabled32x32 { get { return Blank(ref m_unlockedDisabled, 32); } }
    internal static Bitmap PanelUp { get { return Blank(ref m_panelUp, 16); } }
    internal static Bitmap PanelDown { get { return Blank(ref m_panelDown, 16); } }

    private static Bitmap Blank(ref Bitmap bitmap, int size)
    {
      if (bitmap == null)
        bitmap = new Bitmap(size, size);
      return bitmap;
    }
  }
}
