using System.Windows.Forms;

namespace FlamingoNXtNet.UI
{
  /// <summary>
  /// The plug-in's localization. No string table came with the project, so the plug-in speaks
  /// English: each text is handed back as given, and forms keep the texts they are built with.
  /// </summary>
  public static class Localization
  {
    public static string LocalizeString(string english, int contextId)
    {
      return english;
    }

    public static string LocalizeString(string english, object assemblyOrObject, int contextId)
    {
      return english;
    }

    public static string LocalizeCommandOptionName(string english, int contextId)
    {
      return english;
    }

    public static void LocalizeForm(Control form)
    {
    }
  }
}
