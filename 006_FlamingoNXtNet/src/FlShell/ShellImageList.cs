using System;
using System.Drawing;
using System.Runtime.InteropServices;

using FlamingoNXtNetInteropServices;

namespace FlamingoNXtNet
{
  public enum ShellImageListSize
  {
    Small,
    Large
  }

  /// <summary>
  /// The shell's icons of folders and files (the system image list), by item id list. Without the
  /// Windows shell there are no icons: the index is -1 and the icon null.
  /// </summary>
  public static class ShellImageList
  {
    private const uint SHGFI_LARGEICON = 0x0;
    private const uint SHGFI_SMALLICON = 0x1;
    private const uint SHGFI_OPENICON = 0x2;
    private const uint SHGFI_PIDL = 0x8;
    private const uint SHGFI_SYSICONINDEX = 0x4000;
    private const uint SHGFI_LINKOVERLAY = 0x8000;

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref NativeMethods.SHFILEINFO psfi, int cbFileInfo, uint uFlags);

    [DllImport("comctl32.dll")]
    private static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, uint flags);

    [DllImport("user32.dll")]
    private static extern bool DestroyIcon(IntPtr hIcon);

    /// <summary>The item's index in the system image list (its open look with selected), or -1.</summary>
    public static int GetIconIndex(IntPtr pidl, bool selected, bool large)
    {
      IntPtr himl;
      return GetIconIndex(pidl, selected, false, large ? ShellImageListSize.Large : ShellImageListSize.Small, out himl);
    }

    private static int GetIconIndex(IntPtr pidl, bool selected, bool linkOverlay, ShellImageListSize size, out IntPtr himl)
    {
      himl = IntPtr.Zero;
      try
      {
        NativeMethods.SHFILEINFO fi = new NativeMethods.SHFILEINFO();
        uint flags = SHGFI_PIDL | SHGFI_SYSICONINDEX | (size == ShellImageListSize.Large ? SHGFI_LARGEICON : SHGFI_SMALLICON)
          | (selected ? SHGFI_OPENICON : 0) | (linkOverlay ? SHGFI_LINKOVERLAY : 0);
        himl = SHGetFileInfo(pidl, 0, ref fi, NativeMethods.cbFileInfo, flags);
        return himl == IntPtr.Zero ? -1 : fi.iIcon;
      }
      catch (Exception)
      {
        return -1;
      }
    }

    /// <summary>The icon at an index of the system image list, or null.</summary>
    public static Icon GetIcon(int index, ShellImageListSize size)
    {
      if (index < 0)
        return null;
      try
      {
        NativeMethods.SHFILEINFO fi = new NativeMethods.SHFILEINFO();
        IntPtr desktop;
        NativeMethods.Shell32.SHGetSpecialFolderLocation(IntPtr.Zero, NativeMethods.CSIDL.CSIDL_DESKTOP, out desktop);
        IntPtr himl = SHGetFileInfo(desktop, 0, ref fi, NativeMethods.cbFileInfo, SHGFI_PIDL | SHGFI_SYSICONINDEX | (size == ShellImageListSize.Large ? SHGFI_LARGEICON : SHGFI_SMALLICON));
        return IconFromImageList(himl, index);
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>The item's icon (its open look with selected, with the shortcut arrow with linkOverlay), or null.</summary>
    public static Icon GetIcon(IntPtr pidl, bool selected, bool linkOverlay, ShellImageListSize size)
    {
      IntPtr himl;
      int index = GetIconIndex(pidl, selected, linkOverlay, size, out himl);
      return index < 0 ? null : IconFromImageList(himl, index);
    }

    private static Icon IconFromImageList(IntPtr himl, int index)
    {
      try
      {
        IntPtr hIcon = himl == IntPtr.Zero ? IntPtr.Zero : ImageList_GetIcon(himl, index, 0);
        if (hIcon == IntPtr.Zero)
          return null;
        Icon icon = (Icon)Icon.FromHandle(hIcon).Clone();
        DestroyIcon(hIcon);
        return icon;
      }
      catch (Exception)
      {
        return null;
      }
    }
  }
}
