// Stand-in for the host's older .NET SDK: plug-in menus, the profile (settings kept by the host stand-in's
// PersistentSettings), the default directories, and the file read/write options.
using System;
using System.Collections.Generic;
using Rhino;

namespace MIROZO.Rhino
{
  /// <summary>A plug-in's menu. The host stand-in has no menu bar, so a menu's entries are not kept.</summary>
  public class IRhinoPlugInMenu
  {
    public void AppendString(string text, EventHandler onClick, EventHandler onUpdate = null)
    {
    }

    public void AppendSeparator()
    {
    }

    public IRhinoPlugInMenu AppendSubMenu(string text)
    {
      return new IRhinoPlugInMenu();
    }
  }

  public class MRhinoPlugInMenu : IRhinoPlugInMenu
  {
    public MRhinoPlugInMenu(string title)
    {
    }
  }

  /// <summary>A menu entry, as a menu's update handler receives it.</summary>
  public class MRhinoMenuItem
  {
    public bool Checked;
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
