// Stand-in for the host CAD program's API (Rhino.UI localization): the host ships English only here,
// so every call hands back the English text it was given.
using System.Windows.Forms;

namespace Rhino.UI
{
  public static class Localization
  {
    public static string LocalizeString(string english)
    {
      return english;
    }

    public static string LocalizeString(string english, object assemblyOrObject)
    {
      return english;
    }

    public static string LocalizeString(string english, int contextId)
    {
      return english;
    }

    public static string LocalizeString(string english, object assemblyOrObject, int contextId)
    {
      return english;
    }

    public static string LocalizeCommandName(string english, object assemblyOrObject)
    {
      return english;
    }

    public static LocalizeStringPair LocalizeCommandOptionName(string english, int contextId = 0)
    {
      return new LocalizeStringPair(english, english);
    }

    public static LocalizeStringPair LocalizeCommandOptionValue(string english, int contextId = 0)
    {
      return new LocalizeStringPair(english, english);
    }

    // The texts a form or control is built with are English already: nothing to replace.
    public static void LocalizeForm(Control form)
    {
    }
  }

  public class LocalizeStringPair
  {
    public LocalizeStringPair(string english, string local)
    {
      English = english;
      Local = local;
    }

    public string English { get; }

    public string Local { get; }

    public override string ToString()
    {
      return Local;
    }
  }

  // Short forms used by the plug-in's commands.
  public static class LOC
  {
    public static string STR(string english)
    {
      return english;
    }

    public static string COMMANDNAME(string english)
    {
      return english;
    }
  }
}
