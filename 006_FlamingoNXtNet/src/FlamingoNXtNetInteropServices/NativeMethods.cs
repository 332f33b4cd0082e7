using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FlamingoNXtNetInteropServices
{
  /// <summary>A Windows hook procedure (SetWindowsHookEx).</summary>
  public delegate int HookProc(int nCode, int wParam, IntPtr lParam);

  /// <summary>What a low-level keyboard hook receives (KBDLLHOOKSTRUCT).</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct KeyboardHookStruct
  {
    public int VirtualKeyCode;
    public int ScanCode;
    public int Flags;
    public int Time;
    public IntPtr ExtraInfo;
  }

  /// <summary>
  /// The Windows API entry points, COM interfaces and constants the plug-in calls: the shell's
  /// folder browsing (shell32, shlwapi), window enabling and placement, mouse capture and the
  /// keyboard hook (user32). They exist on Windows only; where they are missing the callers'
  /// own error handling applies.
  /// </summary>
  public static class NativeMethods
  {
    public const int MAX_PATH = 260;
    public const int SWP_NOSIZE = 0x0001;

    public static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

    /// <summary>The shell's parse name of the My Documents folder.</summary>
    public const string CLSID_MyDocuments = "::{450d8fba-ad25-11d0-98a8-0800361b1103}";

    public static Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");

    public static readonly int cbFileInfo = Marshal.SizeOf(typeof(SHFILEINFO));

    public static class WinError
    {
      public const int S_OK = 0;
    }

    public enum CSIDL
    {
      CSIDL_DESKTOP = 0x0000,
      CSIDL_DRIVES = 0x0011
    }

    [Flags]
    public enum SHGFI : uint
    {
      SHGFI_LARGEICON = 0x000000000,
      SHGFI_SMALLICON = 0x000000001,
      SHGFI_OPENICON = 0x000000002,
      SHGFI_PIDL = 0x000000008,
      SHGFI_DISPLAYNAME = 0x000000200,
      SHGFI_SYSICONINDEX = 0x000004000,
      SHGFI_LINKOVERLAY = 0x000008000
    }

    [Flags]
    public enum SHGNO : uint
    {
      SHGDN_INFOLDER = 0x0001,
      SHGDN_FORADDRESSBAR = 0x4000,
      SHGDN_FORPARSING = 0x8000
    }

    [Flags]
    public enum SHCONTF : uint
    {
      SHCONTF_FOLDERS = 0x0020,
      SHCONTF_INCLUDEHIDDEN = 0x0080
    }

    [Flags]
    public enum SHGFAO : uint
    {
      SFGAO_HIDDEN = 0x00080000,
      SFGAO_FILESYSANCESTOR = 0x10000000,
      SFGAO_FILESYSTEM = 0x40000000
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHFILEINFO
    {
      public IntPtr hIcon;
      public int iIcon;
      public uint dwAttributes;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
      public string szDisplayName;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
      public string szTypeName;
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E6-0000-0000-C000-000000000046")]
    public interface IShellFolder
    {
      [PreserveSig]
      int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, IntPtr pchEaten, out IntPtr ppidl, uint pdwAttributes);
      [PreserveSig]
      int EnumObjects(IntPtr hwnd, SHCONTF grfFlags, out IEnumIDList ppenumIDList);
      [PreserveSig]
      int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);
      [PreserveSig]
      int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);
      [PreserveSig]
      int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);
      [PreserveSig]
      int CreateViewObject(IntPtr hwndOwner, ref Guid riid, out IntPtr ppv);
      [PreserveSig]
      int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, ref SHGFAO rgfInOut);
      [PreserveSig]
      int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, ref Guid riid, IntPtr rgfReserved, out IntPtr ppv);
      [PreserveSig]
      int GetDisplayNameOf(IntPtr pidl, SHGNO uFlags, IntPtr pName);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F2-0000-0000-C000-000000000046")]
    public interface IEnumIDList
    {
      [PreserveSig]
      int Next(int celt, out IntPtr rgelt, out int pceltFetched);
    }

    public static class Shell32
    {
      [DllImport("shell32.dll")]
      public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, CSIDL nFolder, out IntPtr ppidl);

      [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
      public static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, SHGFI uFlags);

      [DllImport("shell32.dll")]
      public static extern int SHGetDesktopFolder(out IntPtr ppshf);

      [DllImport("shell32.dll")]
      public static extern IntPtr ILClone(IntPtr pidl);

      [DllImport("shell32.dll")]
      public static extern IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

      [DllImport("shell32.dll")]
      public static extern bool ILIsEqual(IntPtr pidl1, IntPtr pidl2);

      [DllImport("shell32.dll")]
      public static extern bool ILRemoveLastID(IntPtr pidl);
    }

    public static class Shlwapi
    {
      [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
      public static extern int StrRetToBuf(IntPtr pstr, IntPtr pidl, StringBuilder pszBuf, int cchBuf);
    }

    public static class User32
    {
      [DllImport("user32.dll")]
      public static extern bool SetWindowPos(HandleRef hWnd, HandleRef hWndInsertAfter, int x, int y, int cx, int cy, int flags);
    }

    [DllImport("user32.dll")]
    public static extern IntPtr GetCapture();

    [DllImport("user32.dll")]
    public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

    [DllImport("user32.dll")]
    public static extern bool IsWindowEnabled(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern bool SetForegroundWindow(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern bool BringWindowToTop(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

    [DllImport("user32.dll")]
    public static extern bool UnhookWindowsHookEx(int idHook);

    [DllImport("user32.dll")]
    public static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

    public static int LOWORD(IntPtr n)
    {
      return (int)((long)n & 0xffff);
    }
  }
}
