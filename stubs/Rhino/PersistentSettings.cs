// Stand-in for the host CAD program's API (Rhino.PersistentSettings): a plug-in's settings, kept in an
// XML file per plug-in under the host's settings folder and written on every change.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Rhino
{
  public class PersistentSettings
  {
    static readonly Dictionary<Guid, PersistentSettings> g_by_plugin = new Dictionary<Guid, PersistentSettings>();
    readonly Dictionary<string, string> m_values = new Dictionary<string, string>();
    readonly string m_file;

    // Where the host keeps settings: HOST_SETTINGS_DIR if set, else the user's application data.
    public static string SettingsRoot
    {
      get
      {
        string dir = Environment.GetEnvironmentVariable("HOST_SETTINGS_DIR");
        if (string.IsNullOrEmpty(dir))
          dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "HostStandIn");
        return dir;
      }
    }

    PersistentSettings(string file)
    {
      m_file = file;
      if (!File.Exists(file))
        return;
      try
      {
        foreach (XElement entry in XDocument.Load(file).Root.Elements("entry"))
          m_values[(string)entry.Attribute("key")] = entry.Value;
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine("Settings file {0} could not be read: {1}", file, e.Message);
      }
    }

    public static PersistentSettings FromPlugInId(Guid pluginId)
    {
      PersistentSettings settings;
      if (!g_by_plugin.TryGetValue(pluginId, out settings))
      {
        string file = Path.Combine(SettingsRoot, "Plug-ins", pluginId.ToString("D"), "settings.xml");
        settings = new PersistentSettings(file);
        g_by_plugin[pluginId] = settings;
      }
      return settings;
    }

    void Save()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(m_file));
      var root = new XElement("settings");
      foreach (var item in m_values)
        root.Add(new XElement("entry", new XAttribute("key", item.Key), item.Value));
      new XDocument(root).Save(m_file);
    }

    void Set(string key, string value)
    {
      string old;
      if (m_values.TryGetValue(key, out old) && old == value)
        return;
      m_values[key] = value;
      Save();
    }

    bool TryGet(string key, out string value)
    {
      return m_values.TryGetValue(key, out value);
    }

    public bool ContainsKey(string key) => m_values.ContainsKey(key);

    public void SetBool(string key, bool value) => Set(key, value ? "true" : "false");
    public void SetInteger(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    public void SetUnsignedInteger(string key, uint value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    public void SetString(string key, string value) => Set(key, value ?? string.Empty);
    public void SetColor(string key, Color value) => Set(key, value.ToArgb().ToString(CultureInfo.InvariantCulture));

    public bool TryGetBool(string key, out bool value)
    {
      string text;
      value = false;
      return TryGet(key, out text) && bool.TryParse(text, out value);
    }

    public bool TryGetInteger(string key, out int value)
    {
      string text;
      value = 0;
      return TryGet(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }

    public bool TryGetString(string key, out string value)
    {
      return TryGet(key, out value);
    }

    public bool GetBool(string key, bool defaultValue)
    {
      bool value;
      return TryGetBool(key, out value) ? value : defaultValue;
    }

    public int GetInteger(string key, int defaultValue)
    {
      int value;
      return TryGetInteger(key, out value) ? value : defaultValue;
    }

    public uint GetUnsignedInteger(string key, uint defaultValue)
    {
      string text;
      uint value;
      return TryGet(key, out text) && uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public string GetString(string key, string defaultValue)
    {
      string value;
      return TryGet(key, out value) ? value : defaultValue;
    }

    public Color GetColor(string key, Color defaultValue)
    {
      string text;
      int argb;
      return TryGet(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out argb) ? Color.FromArgb(argb) : defaultValue;
    }
  }
}
