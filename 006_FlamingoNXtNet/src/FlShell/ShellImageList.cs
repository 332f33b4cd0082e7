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
        NativeMethods.SHGFI flags = Flags(size) | (selected ? NativeMethods.SHGFI.SHGFI_OPENICON : 0) | (linkOverlay ? NativeMethods.SHGFI.SHGFI_LINKOVERLAY : 0);
        himl = NativeMethods.Shell32.SHGetFileInfo(pidl, 0, ref fi, NativeMethods.cbFileInfo, flags);
        return himl == IntPtr.Zero ? -1 : fi.iIcon;
      }
      catch (Exception)
      {
        return -1;
      }
    }

    private static NativeMethods.SHGFI Flags(ShellImageListSize size)
    {
      return NativeMethods.SHGFI.SHGFI_PIDL | NativeMethods.SHGFI.SHGFI_SYSICONINDEX
        | (size == ShellImageListSize.Large ? NativeMethods.SHGFI.SHGFI_LARGEICON : NativeMethods.SHGFI.SHGFI_SMALLICON);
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
        IntPtr himl = NativeMethods.Shell32.SHGetFileInfo(desktop, 0, ref fi, NativeMethods.cbFileInfo, Flags(size));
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
