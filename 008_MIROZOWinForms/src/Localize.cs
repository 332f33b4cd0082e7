using System.Windows.Forms;

namespace MIROZO.WinForms
{
  /// <summary>
  /// Localization hook: the plug-in that uses these controls sets the two events to its host's
  /// localization; unset, forms stay as built.
  /// </summary>
  public static class Localize
  {
    public delegate void LocalizeFormEventHandler(Control form);
    public delegate string LocalizeStringEventHandler(string english, int contextId);

    public static event LocalizeFormEventHandler DoLocalizeForm;
    public static event LocalizeStringEventHandler DoLocalizeString;

    public static void LocalizeForm(Control form)
    {
      if (DoLocalizeForm != null)
        DoLocalizeForm(form);
    }
  }
}
