// Stand-in for the host's older .NET SDK: plug-in menus, the profile (settings kept by the host stand-in's
// PersistentSettings), the default directories, and the file read/write options.
using System;
using System.Collections.Generic;
using Rhino;

namespace MIROZO.Rhino
{
  public class IRhinoPlugInMenu
  {
    protected readonly List<MRhinoMenuItem> m_items = new List<MRhinoMenuItem>();

    public MRhinoMenuItem[] Items()
    {
      return m_items.ToArray();
    }

    public MRhinoMenuItem AppendString(string text, EventHandler onClick, EventHandler onUpdate = null)
    {
      MRhinoMenuItem item = new MRhinoMenuItem(text, onClick, onUpdate, null);
      m_items.Add(item);
      return item;
    }

    public void AppendSeparator()
    {
      m_items.Add(new MRhinoMenuItem(null, null, null, null));
    }

    public IRhinoPlugInMenu AppendSubMenu(string text)
    {
      IRhinoPlugInMenu sub = new IRhinoPlugInMenu();
      m_items.Add(new MRhinoMenuItem(text, null, null, sub));
      return sub;
    }
  }

  public class MRhinoPlugInMenu : IRhinoPlugInMenu
  {
    private readonly string m_title;

    public MRhinoPlugInMenu(string title)
    {
      m_title = title;
    }

    public string Title()
    {
      return m_title;
    }
  }

  /// <summary>A menu entry (a separator has no text); clicking runs its handler after the update handler.</summary>
  public class MRhinoMenuItem
  {
    public readonly string Text;
    public readonly IRhinoPlugInMenu SubMenu;
    private readonly EventHandler m_click;
    private readonly EventHandler m_update;

    public bool Checked;
    public bool Enabled = true;

    internal MRhinoMenuItem(string text, EventHandler click, EventHandler update, IRhinoPlugInMenu subMenu)
    {
      Text = text;
      m_click = click;
      m_update = update;
      SubMenu = subMenu;
    }

    public void Update()
    {
      m_update?.Invoke(this, EventArgs.Empty);
    }

    public void Click()
    {
      Update();
      if (Enabled)
        m_click?.Invoke(this, EventArgs.Empty);
    }
  }

  public class IRhinoProfileContext
  {
    public enum context_location
    {
      profile_context_application
    }
  }

  /// <summary>Profile values by section and name, kept in the host's settings file of the older SDK.</summary>
  public class MRhinoProfileContext : IRhinoProfileContext
  {
    private static readonly Guid ProfileId = new Guid("7c3e2f1a-5b7d-4c2e-9a61-0d3b8e5f4a21");
    private readonly PersistentSettings m_settings;
    private readonly string m_prefix;

    public MRhinoProfileContext()
      : this(context_location.profile_context_application)
    {
    }

    internal MRhinoProfileContext(context_location location)
    {
      m_settings = PersistentSettings.FromPlugInId(ProfileId);
      m_prefix = location + "\\";
    }

    private string Key(string section, string entry)
    {
      return m_prefix + section + "\\" + entry;
    }

    public bool LoadProfileInt(string section, string entry, ref int value)
    {
      string key = Key(section, entry);
      if (!m_settings.ContainsKey(key))
        return false;
      value = m_settings.GetInteger(key, value);
      return true;
    }

    public bool LoadProfileString(string section, string entry, ref string value)
    {
      string key = Key(section, entry);
      if (!m_settings.ContainsKey(key))
        return false;
      value = m_settings.GetString(key, value);
      return true;
    }

    public bool SaveProfileInt(string section, string entry, int value)
    {
      m_settings.SetInteger(Key(section, entry), value);
      return true;
    }

    public bool SaveProfileString(string section, string entry, string value)
    {
      m_settings.SetString(Key(section, entry), value);
      return true;
    }
  }

  /// <summary>The folders the host's file dialogs start in, by kind of file.</summary>
  public static class DirectoryManager
  {
    public enum FileTypes
    {
      kTexture,
      kFileTexture
    }

    private static readonly Dictionary<FileTypes, string> m_dirs = new Dictionary<FileTypes, string>();

    public static bool SetDefaultDirectory(FileTypes type, string directory)
    {
      m_dirs[type] = directory;
      return true;
    }

    public static string DefaultDirectory(FileTypes type)
    {
      string dir;
      return m_dirs.TryGetValue(type, out dir) ? dir : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }
  }

  public class IRhinoFileReadOptions
  {
    public enum ModeFlag
    {
      NewMode,
      OpenMode,
      ImportMode,
      ImportReferenceMode,
      InsertMode,
      open_mode = OpenMode,
      import_reference_mode = ImportReferenceMode
    }

    internal readonly HashSet<ModeFlag> m_modes = new HashSet<ModeFlag>();

    public bool Mode(ModeFlag flag)
    {
      return m_modes.Contains(flag);
    }
  }

  public class IRhinoFileWriteOptions
  {
    public enum ModeFlag
    {
      SelectedMode
    }

    internal readonly HashSet<ModeFlag> m_modes = new HashSet<ModeFlag>();

    public bool Mode(ModeFlag flag)
    {
      return m_modes.Contains(flag);
    }
  }
}
