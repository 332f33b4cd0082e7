/*
 * Walks the Windows shell namespace through Shell32 COM interfaces to build a flattened, indented
 * folder tree running from the Desktop down to a current location. The static constructor caches
 * the desktop IShellFolder and the pidls of Desktop, My Computer and My Documents. Every other
 * method resolves names, parents, depths and child lists against those cached values, so it
 * depends on the constructor having succeeded. EnumDesktop is the entry point: it lists desktop
 * folders and hands My Computer to EnumMyComputer. It then expands the current pidl's ancestors
 * and lists the current folder's children via EnumCurrentFolder. Each row goes to the
 * EnumSystemItemDelegate callback with an indent equal to its depth below the Desktop.
 */
using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FlamingoNXtNetInteropServices;

namespace FlamingoNXtNet.FlShell
{
    public static class ShellUtils
    {
        /// <summary>
        /// Callback for each tree row: the source tag, the display text, the item's pidl and its
        /// depth below the Desktop (desktop children are 1, My Computer children are 2, and so on).
        /// Returning false stops EnumDesktop's walk; EnumMyComputer and EnumCurrentFolder ignore
        /// the result.
        /// </summary>
        public delegate bool EnumSystemItemDelegate(EnumSystemItemSource source,
          string sText, System.IntPtr pidl, int iIndent);
        /// <summary>
        /// Tags which pass produced a row: kDesktop for desktop children and the ancestors expanded
        /// under them outside My Computer; kMyComputer for My Computer's children, their expanded
        /// descendants and every row from EnumCurrentFolder.
        /// </summary>
        public enum EnumSystemItemSource
        { kDesktop, kMyComputer };

        /// <summary>
        /// Desktop IShellFolder, set once in the static constructor; it is the root against which
        /// names are resolved, folders are bound and paths are parsed.
        /// </summary>
        static NativeMethods.IShellFolder m_desktopFolder = null;
        /// <summary>
        /// Absolute pidl of the Desktop; the parent walks in IsParentFolder, GetLevel and
        /// EnumDesktop stop when they reach it.
        /// </summary>
        static IntPtr m_desktopPidl = IntPtr.Zero;
        static IntPtr m_myDocsPidl = IntPtr.Zero;
        /// <summary>
        /// Absolute pidl of My Computer; it decides whether a location lies under My Computer,
        /// which changes its display name and which enumerator expands its path.
        /// </summary>
        static IntPtr m_myCompPidl = IntPtr.Zero;
        /// <summary>
        /// Parsing paths of the Desktop and My Documents, filled in by the static constructor.
        /// </summary>
        static string m_desktopPath = null;
        static string m_myDocsPath = null;

        public static NativeMethods.IShellFolder DesktopFolder
        {
            get { return m_desktopFolder; }
        }

        public static IntPtr DesktopPidl
        {
            get { return m_desktopPidl; }
        }

        public static IntPtr MyComputerPidl
        {
            get { return m_myCompPidl; }
        }

        /// <summary>
        /// Any failure here is swallowed, leaving the folder null and the pidls Zero. PIDLFromPath
        /// then finds no pidl (Zero).
        /// </summary>
        static ShellUtils()
        {
            try
            {
                IntPtr ipPIDL;
                NativeMethods.SHFILEINFO fi = new NativeMethods.SHFILEINFO();

                // The order matters. SHGetSpecialFolderLocation supplies the My Computer and
                // Desktop pidls first. Then the desktop IShellFolder is fetched as a raw IUnknown
                // and wrapped, and only after that can it parse My Documents and resolve paths.
                NativeMethods.Shell32.SHGetSpecialFolderLocation(IntPtr.Zero, NativeMethods.CSIDL.CSIDL_DRIVES, out m_myCompPidl);
                NativeMethods.Shell32.SHGetFileInfo(m_myCompPidl, 0, ref fi, NativeMethods.cbFileInfo, NativeMethods.SHGFI.SHGFI_DISPLAYNAME | NativeMethods.SHGFI.SHGFI_PIDL);
                NativeMethods.Shell32.SHGetSpecialFolderLocation(IntPtr.Zero, NativeMethods.CSIDL.CSIDL_DESKTOP, out m_desktopPidl);
                NativeMethods.Shell32.SHGetDesktopFolder(out ipPIDL);
                m_desktopFolder = (NativeMethods.IShellFolder)Marshal.GetObjectForIUnknown(ipPIDL);

                // The My Documents pidl comes from parsing the CLSID_MyDocuments name through the
                // desktop folder, not from a special-folder id.
                m_desktopFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, NativeMethods.CLSID_MyDocuments, IntPtr.Zero, out m_myDocsPidl, 0);
                fi = new NativeMethods.SHFILEINFO();
                NativeMethods.Shell32.SHGetFileInfo(m_myDocsPidl, 0, ref fi, NativeMethods.cbFileInfo, NativeMethods.SHGFI.SHGFI_DISPLAYNAME | NativeMethods.SHGFI.SHGFI_PIDL);

                // SHGDN_FORPARSING yields each location's full parsing path.
                m_desktopPath = GetDisplayName(m_desktopFolder, m_desktopPidl, NativeMethods.SHGNO.SHGDN_FORPARSING);
                m_myDocsPath = GetDisplayName(m_desktopFolder, m_myDocsPidl, NativeMethods.SHGNO.SHGDN_FORPARSING);
            }
            catch { }
        }

        /// <summary>
        /// The leading "::" marks a shell parsing name built from a class id rather than a file
        /// path.
        /// </summary>
        public static string NetworkPathGuidString { get { return "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}"; } }

        public static string GetDisplayName(NativeMethods.IShellFolder shellFolder, IntPtr pidl, NativeMethods.SHGNO flags)
        {
            string sDisplayName = string.Empty;
            try
            {
                // The CoTaskMem block holds the STRRET that GetDisplayNameOf fills. Its first
                // 32-bit field, the string type, is zeroed before the call, and the block is freed
                // after the string is copied.
                IntPtr ipResult = Marshal.AllocCoTaskMem(NativeMethods.MAX_PATH * 2 + 4);
                Marshal.WriteInt32(ipResult, 0, 0);
                StringBuilder strPath = new StringBuilder(NativeMethods.MAX_PATH);
                // A zero HRESULT means success; on any failure the method returns an empty string.
                if (shellFolder.GetDisplayNameOf(pidl, flags, ipResult) == 0)
                {
                    NativeMethods.Shlwapi.StrRetToBuf(ipResult, pidl, strPath, NativeMethods.MAX_PATH);
                    sDisplayName = strPath.ToString();
                }
                Marshal.FreeCoTaskMem(ipResult);
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
            return sDisplayName;
        }

        /// <summary>
        /// Picks display flags from where the absolute pidl sits: shallow items get their in-folder
        /// name, deeper ones their full parsing path cut down to its last segment.
        /// </summary>
        public static string GetDisplayName(NativeMethods.IShellFolder shellFolder, IntPtr pidl)
        {
            string sDisplayName = string.Empty;
            try
            {
                IntPtr ipResult = Marshal.AllocCoTaskMem(NativeMethods.MAX_PATH * 2 + 4);
                Marshal.WriteInt32(ipResult, 0, 0);
                StringBuilder strPath = new StringBuilder(NativeMethods.MAX_PATH);
                int iLevel = 0;
                bool bIsParent = IsParentFolder(m_myCompPidl, pidl, out iLevel);
                NativeMethods.SHGNO nFlags = NativeMethods.SHGNO.SHGDN_INFOLDER;
                // IsParentFolder counts every step from pidl up to the Desktop. Example:
                // C:\Windows counts Windows, C: and My Computer, so it has level 3 under My
                // Computer and gets the parsing form, while a drive has level 2 and keeps its
                // in-folder name. Outside My Computer, level 2 (a folder inside a desktop item)
                // already switches to the parsing form.
                if ((bIsParent && iLevel >= 3) || (!bIsParent && iLevel >= 2))
                {
                    nFlags |= NativeMethods.SHGNO.SHGDN_FORADDRESSBAR | NativeMethods.SHGNO.SHGDN_FORPARSING;
                }
                if (shellFolder.GetDisplayNameOf(pidl, nFlags, ipResult) == 0)
                {

                    NativeMethods.Shlwapi.StrRetToBuf(ipResult, pidl, strPath, NativeMethods.MAX_PATH);
                    sDisplayName = strPath.ToString();
                    if (sDisplayName.Contains("\\"))
                    {
                        // Keeps the text after the last backslash, so "C:\Windows\System32"
                        // becomes "System32".
                        sDisplayName = sDisplayName.Split(new char[] { '\\' })[sDisplayName.Split(new char[] { '\\' }).Length - 1];
                    }
                }

                Marshal.FreeCoTaskMem(ipResult);
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
            return sDisplayName;
        }

        /// <summary>
        /// 判断PIDL是否是PATH的父文件夹，如果是，返回路径
        /// </summary>
        /// <param name="parent">父PIDL</param>
        /// <param name="child">子PIDL</param>
        /// <param name="path">返回的路径</param>
        public static bool IsParentFolder(IntPtr parent, IntPtr child, out IntPtr[] path)
        {
            try
            {
                if (IntPtr.Zero != parent && IntPtr.Zero != child)
                {
                    ArrayList list = new ArrayList();
                    // Walks up from child one parent pidl at a time and collects each one. If the
                    // Desktop is reached without meeting parent, path is null and false is
                    // returned; a Zero parent or child also gives false.
                    for (IntPtr pidl = child; !NativeMethods.Shell32.ILIsEqual(pidl, m_desktopPidl); pidl = ShellUtils.GetParentPidl(pidl))
                    {
                        list.Add(pidl);
                        if (NativeMethods.Shell32.ILIsEqual(pidl, parent))
                        {
                            // Parent is added a second time, so after reversing, both index 0 and
                            // index 1 hold it and index 2 is the first level below it;
                            // EnumMyComputer reads absPath[2] as the drive. Example: C:\Windows
                            // under My Computer gives [My Computer, My Computer, C:, Windows].
                            list.Add(parent);
                            list.Reverse();
                            path = (IntPtr[])list.ToArray(typeof(System.IntPtr));
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
            path = null;
            return false;
        }

        /// <summary>
        /// 判断PIDL是否是PATH的父文件夹，如果是，返回PIDL深度
        /// </summary>
        /// <param name="parent">父PIDL</param>
        /// <param name="child">子PIDL</param>
        /// <param name="level">返回的层级</param>

        public static bool IsParentFolder(IntPtr parent, IntPtr child, out int level)
        {
            // Level counts every step from child up to the Desktop, not only the steps below
            // parent, and it is set even when false is returned. Example: C:\Windows gives 3
            // whatever parent is.
            level = 0;
            try
            {
                if (IntPtr.Zero != parent && IntPtr.Zero != child)
                {
                    bool bIsParent = false;
                    for (IntPtr pidl = child; !NativeMethods.Shell32.ILIsEqual(pidl, m_desktopPidl); pidl = ShellUtils.GetParentPidl(pidl))
                    {
                        // The walk does not stop at parent; it goes on so that level reaches the
                        // Desktop.
                        if (NativeMethods.Shell32.ILIsEqual(pidl, parent))
                        {
                            bIsParent = true;
                        }
                        level++;
                    }
                    return bIsParent;
                }
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
            return false;
        }


        public static IntPtr GetParentPidl(IntPtr pidl)
        {
            try
            {
                // Works on a clone, so the input pidl stays intact and the caller gets a new pidl
                // one level shorter; Zero is returned if either call throws.
                IntPtr parent_pidl = NativeMethods.Shell32.ILClone(pidl);
                NativeMethods.Shell32.ILRemoveLastID(parent_pidl);
                return parent_pidl;
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
            return IntPtr.Zero;
        }

        public static void EnumDesktop(IntPtr pidlAbsCurrent, EnumSystemItemDelegate EnumItem)
        {
            try
            {
                IntPtr[] absPath = null;
                // Gets the depth below the Desktop and whether the current location lies under My
                // Computer. Only the flag from the second call is kept, because absPath is rebuilt
                // below.
                int level = ShellUtils.GetLevel(pidlAbsCurrent);
                bool bIsParent = ShellUtils.IsParentFolder(m_myCompPidl, pidlAbsCurrent, out absPath);

                ArrayList Items = new ArrayList();
                IntPtr pidlParent = pidlAbsCurrent;
                string current = ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, pidlAbsCurrent, NativeMethods.SHGNO.SHGDN_FORPARSING);
                // Collects the current pidl and each of its ancestors, then reverses them with the
                // Desktop at index 0, so absPath[k] sits at depth k. Example: Desktop > Docs > A >
                // B gives [Desktop, Docs, A, B]. A Zero current pidl leaves only the Desktop.
                while (IntPtr.Zero != pidlAbsCurrent && !NativeMethods.Shell32.ILIsEqual(pidlParent, m_desktopPidl))
                {
                    Items.Add(pidlParent);
                    pidlParent = ShellUtils.GetParentPidl(pidlParent);
                }
                Items.Add(m_desktopPidl);
                Items.Reverse();
                absPath = (IntPtr[])Items.ToArray(typeof(System.IntPtr));

                NativeMethods.IEnumIDList objEnumIDList;
                // Lists folders, hidden ones included; rows are filtered below by attributes.
                NativeMethods.SHCONTF shcontFlags = NativeMethods.SHCONTF.SHCONTF_FOLDERS | NativeMethods.SHCONTF.SHCONTF_INCLUDEHIDDEN;
                int hResult = m_desktopFolder.EnumObjects(IntPtr.Zero, shcontFlags, out objEnumIDList);
                if (NativeMethods.WinError.S_OK == hResult)
                {
                    IntPtr ipPIDL = IntPtr.Zero;
                    int iFetched = 0;
                    while ((objEnumIDList.Next(1, out ipPIDL, out iFetched) == NativeMethods.WinError.S_OK) && (iFetched == 1))
                    {
                        IntPtr ipResult;
                        // Only desktop items that bind as an IShellFolder are considered.
                        if (m_desktopFolder.BindToObject(ipPIDL, IntPtr.Zero, ref NativeMethods.IID_IShellFolder, out ipResult) == NativeMethods.WinError.S_OK)
                        {
                            string szDisplayName = ShellUtils.GetDisplayName(m_desktopFolder, ipPIDL, NativeMethods.SHGNO.SHGDN_INFOLDER);

                            IntPtr[] MP = new IntPtr[] { ipPIDL };
                            // SFGAO_FILESYSANCESTOR is both the request mask and the test, so only
                            // items that hold file-system folders become indent-1 rows.
                            NativeMethods.SHGFAO pdwAttributes = NativeMethods.SHGFAO.SFGAO_FILESYSANCESTOR;
                            m_desktopFolder.GetAttributesOf(1, MP, ref pdwAttributes);
                            if ((pdwAttributes & NativeMethods.SHGFAO.SFGAO_FILESYSANCESTOR) != 0)
                            {
                                if (null != EnumItem)
                                {
                                    string path = ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, ipPIDL, NativeMethods.SHGNO.SHGDN_FORPARSING);
                                    // A false reply ends the whole desktop enumeration.
                                    if (!EnumItem(ShellUtils.EnumSystemItemSource.kDesktop, szDisplayName, ipPIDL, 1))
                                    {
                                        break;
                                    }
                                    // When the current location is this desktop item itself, its
                                    // child folders follow it at indent 2.
                                    if (!string.IsNullOrEmpty(current) && current.Equals(path))
                                    {
                                        ShellUtils.EnumCurrentFolder(false, ipPIDL, 2, EnumItem);
                                    }
                                }
                            }

                            // My Computer's drives come from EnumMyComputer, right after My
                            // Computer's own row, together with the expanded path when the current
                            // location lies under My Computer.
                            if (NativeMethods.Shell32.ILIsEqual(ipPIDL, ShellUtils.MyComputerPidl))
                            {
                                ShellUtils.EnumMyComputer(pidlAbsCurrent, EnumItem);
                            }

                            // For a current location outside My Computer that is at least two
                            // levels deep, the ancestors below the matching top-level item are
                            // emitted after that item, matched by in-folder name.
                            if (null != EnumItem && null != absPath && !bIsParent && level >= 2 && szDisplayName.Equals(ShellUtils.GetDisplayName(m_desktopFolder, absPath[1], NativeMethods.SHGNO.SHGDN_INFOLDER)))
                            {
                                bool bContinue = true;
                                int i = 0;
                                // Each ancestor's indent equals its index. Example: [Desktop,
                                // Docs, A, B] emits A at 2 and B at 3, then B's children at 4,
                                // since i ends at absPath.Length. A false reply stops both this
                                // loop and the desktop walk.
                                for (i = 2; bContinue && i < absPath.Length; i++)
                                {
                                    bContinue = EnumItem(ShellUtils.EnumSystemItemSource.kDesktop, ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, absPath[i]), absPath[i], i);
                                }
                                if (!bContinue)
                                {
                                    break;
                                }
                                ShellUtils.EnumCurrentFolder(false, absPath[absPath.Length - 1], i, EnumItem);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
        }
        public static NativeMethods.IShellFolder FolderFromPIDL(IntPtr pidl)
        {
            try
            {
                // A Zero pidl, a missing desktop folder or a failed bind all give null.
                if (IntPtr.Zero != pidl && null != ShellUtils.DesktopFolder)
                {
                    IntPtr ipFolder = IntPtr.Zero;
                    if (ShellUtils.DesktopFolder.BindToObject(pidl, IntPtr.Zero, ref NativeMethods.IID_IShellFolder, out ipFolder) == NativeMethods.WinError.S_OK)
                    {
                        return (NativeMethods.IShellFolder)Marshal.GetObjectForIUnknown(ipFolder);
                    }
                }
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
            return null;
        }

        /// <summary>
        /// Fills list with the non-hidden child folders of folder whose attributes carry the tested
        /// bit. It returns false with list null when folder is null or nothing qualifies.
        /// </summary>
        static bool EnumFolder(bool bDesktop, NativeMethods.IShellFolder folder, IntPtr pidlFolder, out List<System.IntPtr> list)
        {
            list = null;
            try
            {
                if (null != folder)
                {
                    list = new List<IntPtr>();
                    if (null != list)
                    {
                        NativeMethods.IEnumIDList enumerator;
                        NativeMethods.SHCONTF shcontFlags = NativeMethods.SHCONTF.SHCONTF_FOLDERS | NativeMethods.SHCONTF.SHCONTF_INCLUDEHIDDEN;
                        if (folder.EnumObjects(IntPtr.Zero, shcontFlags, out enumerator) == NativeMethods.WinError.S_OK)
                        {
                            IntPtr pidlItem = IntPtr.Zero;
                            int iFetched = 0;
                            while (enumerator.Next(1, out pidlItem, out iFetched) == NativeMethods.WinError.S_OK && (iFetched == 1))
                            {
                                // With bDesktop the child pidl stays relative to folder; otherwise
                                // it is joined to pidlFolder into an absolute pidl, which
                                // EnumCurrentFolder resolves through the desktop folder.
                                // GetAttributesOf still gets the relative pidl because it asks
                                // folder itself.
                                IntPtr PIDL = bDesktop ? pidlItem : NativeMethods.Shell32.ILCombine(pidlFolder, pidlItem);
                                if (IntPtr.Zero != PIDL)
                                {
                                    IntPtr[] MP = new IntPtr[] { pidlItem };
                                    NativeMethods.SHGFAO pdwAttributes = NativeMethods.SHGFAO.SFGAO_HIDDEN | NativeMethods.SHGFAO.SFGAO_FILESYSANCESTOR | NativeMethods.SHGFAO.SFGAO_FILESYSTEM;
                                    folder.GetAttributesOf(1, MP, ref pdwAttributes);
                                    if ((pdwAttributes & NativeMethods.SHGFAO.SFGAO_HIDDEN) == 0) //不是隐藏或系统文件夹
                                    {
                                        // An item is kept only when the returned attributes have
                                        // the 0x10000000 bit set.
                                        if (((int)pdwAttributes & 0x10000000) != 0)//添加有FileSystem属性的文件夹
                                        {
                                            list.Add(PIDL);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // An empty result is reported as null, so callers only need the null check.
                if (null != list && list.Count < 1) list = null;
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
            return null != list;
        }

        public static void EnumCurrentFolder(bool bDesktop, IntPtr pidlCurrentParent, int iIndent, EnumSystemItemDelegate EnumItem)
        {
            try
            {
                // PidlCurrentParent must be absolute, since it is bound through the desktop
                // folder.
                NativeMethods.IShellFolder currentFolder = ShellUtils.FolderFromPIDL(pidlCurrentParent);
                List<IntPtr> listChilds = null;
                ShellUtils.EnumFolder(bDesktop, currentFolder, pidlCurrentParent, out listChilds);
                if (null != listChilds)
                {
                    string szDisplayName = null;
                    foreach (IntPtr pidl in listChilds)
                    {
                        // Every child is emitted at the same indent with the depth-aware name
                        // overload. The callback's reply is ignored, so returning false cannot cut
                        // this list short.
                        szDisplayName = ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, pidl);
                        EnumItem(ShellUtils.EnumSystemItemSource.kMyComputer, szDisplayName, pidl, iIndent);
                    }
                }
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
        }

        public static void EnumMyComputer(IntPtr pidlAbsCurrent, EnumSystemItemDelegate EnumItem)
        {
            try
            {
                // A Zero location is treated as the Desktop, so nothing under My Computer is
                // expanded.
                if (IntPtr.Zero == pidlAbsCurrent) pidlAbsCurrent = ShellUtils.DesktopPidl;
                string current = ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, pidlAbsCurrent, NativeMethods.SHGNO.SHGDN_FORPARSING);
                IntPtr[] absPath = null;
                int level = ShellUtils.GetLevel(pidlAbsCurrent);
                // For a location under My Computer, absPath starts with My Computer twice, so
                // absPath[2] is its drive and absPath[k] sits at depth k for k >= 3.
                bool bIsParent = ShellUtils.IsParentFolder(m_myCompPidl, pidlAbsCurrent, out absPath);
                IntPtr ipFolder = IntPtr.Zero;
                if (ShellUtils.DesktopFolder.BindToObject(m_myCompPidl, IntPtr.Zero, ref NativeMethods.IID_IShellFolder, out ipFolder) == NativeMethods.WinError.S_OK)
                {
                    NativeMethods.IShellFolder myCompFolder = (NativeMethods.IShellFolder)Marshal.GetObjectForIUnknown(ipFolder);
                    NativeMethods.IEnumIDList objEnumIDList;
                    NativeMethods.SHCONTF shcontFlags = NativeMethods.SHCONTF.SHCONTF_FOLDERS | NativeMethods.SHCONTF.SHCONTF_INCLUDEHIDDEN;
                    int hResult = myCompFolder.EnumObjects(IntPtr.Zero, shcontFlags, out objEnumIDList);
                    if (NativeMethods.WinError.S_OK == hResult)
                    {
                        IntPtr ipPIDL = IntPtr.Zero;
                        int iFetched = 0;
                        while ((objEnumIDList.Next(1, out ipPIDL, out iFetched) == NativeMethods.WinError.S_OK) && (1 == iFetched))
                        {
                            // The child pidl is relative to My Computer; joining gives the
                            // absolute pidl used for names, callbacks and expansion.
                            IntPtr ipPIDLFull = NativeMethods.Shell32.ILCombine(m_myCompPidl, ipPIDL);
                            string szDisplayName = ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, ipPIDLFull, NativeMethods.SHGNO.SHGDN_INFOLDER);

                            IntPtr[] MP = new IntPtr[] { ipPIDL };
                            NativeMethods.SHGFAO pdwAttributes = NativeMethods.SHGFAO.SFGAO_FILESYSANCESTOR;
                            myCompFolder.GetAttributesOf(1, MP, ref pdwAttributes);
                            if ((null != EnumItem) && ((pdwAttributes & NativeMethods.SHGFAO.SFGAO_FILESYSANCESTOR) != 0))
                            {
                                string path = ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, ipPIDLFull, NativeMethods.SHGNO.SHGDN_FORPARSING);
                                // Drives and other My Computer children get indent 2; the reply is
                                // ignored here.
                                EnumItem(ShellUtils.EnumSystemItemSource.kMyComputer, szDisplayName, ipPIDLFull, 2);
                                // When the current location is this item, its child folders follow
                                // it at indent 3.
                                if (null != current && current.Equals(path))
                                {
                                    ShellUtils.EnumCurrentFolder(false, ipPIDLFull, 3, EnumItem);
                                }
                            }

                            if (null != EnumItem && null != absPath)
                            {
                                // When this item is the drive on the current location's path
                                // (matched by in-folder name), the folders from below the drive
                                // down to the location are emitted, then the location's children.
                                // Example: C:\Windows\System32 gives an absPath of length 5, so
                                // Windows is at 3, System32 at 4 and its children at 5.
                                if (bIsParent && level >= 3 && szDisplayName.Equals(ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, absPath[2], NativeMethods.SHGNO.SHGDN_INFOLDER)))
                                {
                                    int i = 0;
                                    for (i = 3; i < absPath.Length; i++)
                                    {
                                        EnumItem(ShellUtils.EnumSystemItemSource.kMyComputer, ShellUtils.GetDisplayName(ShellUtils.DesktopFolder, absPath[i]), absPath[i], i);
                                    }
                                    ShellUtils.EnumCurrentFolder(false, absPath[absPath.Length - 1], i, EnumItem);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { Util.PrintExceptionMessage(ex); }
        }

        /// <summary>
        /// Counts the steps from pidl up to the Desktop: C:\Windows is 3, the Desktop itself is 0,
        /// and a Zero pidl gives 0.
        /// </summary>
        public static int GetLevel(IntPtr pidl)
        {
            int level = 0;
            for (IntPtr ipParent = pidl; !IntPtr.Zero.Equals(pidl) && !NativeMethods.Shell32.ILIsEqual(ipParent, m_desktopPidl); ipParent = ShellUtils.GetParentPidl(ipParent))
            {
                level++;
            }
            return level;
        }
        /// <summary>
        /// Parses sPath relative to root_folder; a null folder, an empty path or a failed parse
        /// gives Zero.
        /// </summary>
        public static IntPtr PIDLFromPath(NativeMethods.IShellFolder root_folder, string sPath)
        {
            IntPtr pidl = IntPtr.Zero;
            if (root_folder != null && !string.IsNullOrEmpty(sPath))
            {
                if (root_folder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, sPath, IntPtr.Zero, out pidl, 0) != NativeMethods.WinError.S_OK)
                {
                    pidl = IntPtr.Zero;
                }
            }
            return pidl;
        }

        /// <summary>
        /// Works like the overload above, with the cached desktop folder as root, so sPath is
        /// resolved from the namespace root; it gives Zero when that folder was never set.
        /// </summary>
        public static IntPtr PIDLFromPath(string sPath)
        {
            IntPtr pidl = IntPtr.Zero;
            if (m_desktopFolder != null && !string.IsNullOrEmpty(sPath))
            {
                if (m_desktopFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, sPath, IntPtr.Zero, out pidl, 0) != NativeMethods.WinError.S_OK)
                {
                    pidl = IntPtr.Zero;
                }
            }
            return pidl;
        }
    }

}
