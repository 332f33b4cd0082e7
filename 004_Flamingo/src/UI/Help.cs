using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Flamingo.UI
{
  /// <summary>
  /// The help pages of the plug-in's assemblies, under FlamingoHelp.WebLinksPrefix: a command's page
  /// is redirects/commands/&lt;name&gt;.html and a window's or panel's redirects/interface/&lt;key&gt;.html,
  /// as CreateHelp writes them. A _help_dictionary.txt beside an initialized assembly (the lines
  /// CreateHelp writes) names the commands whose pages exist.
  /// </summary>
  static class Help
  {
    static readonly Dictionary<string, string> g_command_urls = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    static readonly HashSet<Assembly> g_assemblies = new HashSet<Assembly>();

    public static void Initialize(string product, string productVersion, Assembly assembly, int[] supportedLanguages)
    {
      if (!g_assemblies.Add(assembly))
        return;
      string dictionary = Path.Combine(Path.GetDirectoryName(assembly.Location), "_help_dictionary.txt");
      if (!File.Exists(dictionary))
        return;
      var line_format = new Regex("english_command_name=\"([^\"]+)\" help_url=\"([^\"]+)\"");
      foreach (Match match in File.ReadAllLines(dictionary).Select(line => line_format.Match(line)).Where(m => m.Success))
        g_command_urls[match.Groups[1].Value] = match.Groups[2].Value;
    }

    /// <summary>The language when the help has it, else English (1033).</summary>
    public static int LanguageId(int languageId, int[] supportedLanguages)
    {
      return supportedLanguages != null && supportedLanguages.Contains(languageId) ? languageId : 1033;
    }

    /// <summary>A name as a page name: lower case, with each character that is not a letter, digit,
    /// dot or dash as an underscore.</summary>
    public static string EncodeString(string name)
    {
      return Regex.Replace(name.ToLowerInvariant(), @"[^a-z0-9.\-]", "_");
    }

    /// <summary>The page the help dictionary gives the command, or empty.</summary>
    public static string CommandHelpUrl(string englishCommandName, object sender)
    {
      string url;
      return g_command_urls.TryGetValue(englishCommandName, out url) ? FlamingoHelp.WebLinksPrefix + url : string.Empty;
    }

    public static string CommandNameToUrl(string englishCommandName, object sender)
    {
      string url = CommandHelpUrl(englishCommandName, sender);
      return string.IsNullOrEmpty(url) ? FlamingoHelp.WebLinksPrefix + "redirects/commands/" + EncodeString(englishCommandName) + ".html" : url;
    }

    public static void DisplayHelpForKey(string key, string description, object sender)
    {
      DisplayHelpUrl(FlamingoHelp.WebLinksPrefix + "redirects/interface/" + EncodeString(key) + ".html");
    }

    public static void DisplayHelpUrl(string url)
    {
      FlamingoHelp.DisplayUrl(url);
    }
  }
}
