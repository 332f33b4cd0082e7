using System.Drawing;
using System.Windows.Forms;

namespace Flamingo.Windows.Forms
{
  /// <summary>Asks at shutdown whether the downloaded update is installed now: OK installs it.</summary>
  class InstallNowPrompt : Form
  {
    public InstallNowPrompt()
    {
      Text = "Flamingo Update";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = ShowInTaskbar = false;
      ClientSize = new Size(360, 110);
      var message = new Label
      {
        Text = "An update of Flamingo has been downloaded. Install it now?",
        Location = new Point(12, 12),
        Size = new Size(336, 50)
      };
      var install = new Button { Text = "Install Now", DialogResult = DialogResult.OK, Location = new Point(172, 72), Size = new Size(86, 26) };
      var later = new Button { Text = "Later", DialogResult = DialogResult.Cancel, Location = new Point(264, 72), Size = new Size(86, 26) };
      Controls.AddRange(new Control[] { message, install, later });
      AcceptButton = install;
      CancelButton = later;
    }
  }
}
