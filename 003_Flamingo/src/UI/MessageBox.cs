using System.Windows.Forms;
using Rhino.UI;

namespace Flamingo.UI
{
  /// <summary>
  /// The plug-in's message boxes, with the WinForms arguments, shown through the host's message
  /// dialog in front of the main Rhino window. The host decides the default answer, so the
  /// default-button and option arguments are not passed on.
  /// </summary>
  public static class MessageBox
  {
    public static DialogResult Show(string text, string caption)
    {
      return Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
    }

    public static DialogResult Show(IWin32Window owner, string text)
    {
      return Show(owner, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return Show(null, text, caption, buttons, icon);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      return Show(null, text, caption, buttons, icon);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
    {
      return Show(null, text, caption, buttons, icon);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      return Show(owner, text, caption, buttons, icon);
    }

    /// <summary>
    /// The host's buttons, icons and answers are numbered as the WinForms ones.
    /// </summary>
    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      var result = Dialogs.ShowMessage(owner ?? Windows.MainRhinoWindow(), text, caption, (ShowMessageButton)buttons, (ShowMessageIcon)icon);
      return (DialogResult)result;
    }
  }
}
