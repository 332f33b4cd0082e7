using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Rhino.Commands;

namespace Flamingo.UI
{
  /// <summary>
  /// The plug-in's help: pages under WebLinksPrefix, one per command (redirects/commands/) and one
  /// per window or panel (redirects/interface/), named by its English name or class, as the
  /// plug-in's CreateHelp command writes them.
  /// </summary>
  public static class FlamingoHelp
  {
    public const string Product = "Flamingo";
    public const string ProductVersion = "5.5";
    public const string WebLinksPrefix = "https://help.example/flamingo/5/";

    /// <summary>
    /// Languages the help pages exist in (Windows language ids): English, German, Spanish, French,
    /// Italian, Japanese, Korean, Chinese (simplified and traditional) and Czech.
    /// </summary>
    public static readonly int[] SupportedLanguages = { 1033, 1031, 1034, 1036, 1040, 1041, 1042, 2052, 1028, 1029 };

    public static void DisplayUrlUsingWebLinksPrefix(string page)
    {
      DisplayUrl(WebLinksPrefix + page);
    }

    /// <summary>
    /// Opens the page in the browser; where none opens, the address is printed.
    /// </summary>
    internal static void DisplayUrl(string url)
    {
      try
      {
        Process.Start(url);
      }
      catch (Exception exception)
      {
        Rhino.RhinoApp.WriteLine(url);
        Log.WriteException(exception);
      }
    }

    static void DisplayHelpForType(Type type)
    {
      DisplayUrlUsingWebLinksPrefix("redirects/interface/" + type.FullName.ToLowerInvariant() + ".html");
    }

    /// <summary>
    /// Shows the page of the innermost running command; false when no command is running.
    /// </summary>
    public static bool ShowHelpForCurrentFlamingoCommand()
    {
      var stack = Command.GetCommandStack();
      if (null == stack || 0 == stack.Length)
        return false;
      var name = Command.LookupCommandName(stack[stack.Length - 1], true);
      if (string.IsNullOrEmpty(name))
        return false;
      DisplayUrlUsingWebLinksPrefix("redirects/commands/" + name.ToLowerInvariant() + ".html");
      return true;
    }

    public static void FormHelpRequested(object sender, HelpEventArgs e)
    {
      var form = sender as Form;
      if (null == form)
        return;
      DisplayHelpForType(form.GetType());
      e.Handled = true;
    }

    public static void WinFormUserControlHelpRequested(object sender, HelpEventArgs e)
    {
      var control = sender as UserControl;
      if (null == control)
        return;
      DisplayHelpForType(control.GetType());
      e.Handled = true;
    }

    /// <summary>
    /// Help for a control is the page of the nearest user control or form it sits in.
    /// </summary>
    public static void HelpFromControlParent(object sender, HelpEventArgs e)
    {
      for (var control = sender as Control; control != null; control = control.Parent)
      {
        if (control is UserControl || control is Form)
        {
          DisplayHelpForType(control.GetType());
          e.Handled = true;
          return;
        }
      }
    }

    /// <summary>
    /// The full names of the assembly's user controls, and of its forms when includeForms is set:
    /// the windows that have a help page. Types that cannot load (under Mono, those that need WPF)
    /// are left out.
    /// </summary>
    public static string[] GetLocalizableUserControlsFromAssembly(Assembly assembly, bool includeForms)
    {
      Type[] types;
      try
      {
        types = assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException e)
      {
        types = e.Types;
      }
      return types
        .Where(t => t != null && IsWindow(t, includeForms))
        .Select(t => t.FullName)
        .OrderBy(n => n, StringComparer.Ordinal)
        .ToArray();
    }

    // A type whose base class cannot load (under Mono, one built on a WPF type) is none.
    static bool IsWindow(Type type, bool includeForms)
    {
      try
      {
        return !type.IsAbstract && (typeof(UserControl).IsAssignableFrom(type) || (includeForms && typeof(Form).IsAssignableFrom(type)));
      }
      catch (TypeLoadException)
      {
        return false;
      }
    }
  }
}
