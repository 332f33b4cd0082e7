using System;
using System.Drawing;
using System.Windows.Forms;

using TallaVel;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The Environment page's advanced dialog: the backgrounds seen in reflections and through
  /// refracting materials, one page each, edited like the visible background.
  /// </summary>
  public class EnvironmentAdvancedBackgroundForm : Form
  {
    public EnvironmentAdvancedBackgroundForm(CFlamingoNXtArDoc doc)
    {
      Text = Localization.LocalizeString("Advanced Background", 0);
      ClientSize = new Size(340, 520);
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      TabControl tabs = new TabControl();
      tabs.Dock = DockStyle.Fill;
      AddPage(tabs, doc, Localization.LocalizeString("Reflected", 0), MArDoc.kWhich.kBgReflected);
      AddPage(tabs, doc, Localization.LocalizeString("Refracted", 0), MArDoc.kWhich.kBgRefracted);
      Button close = new Button();
      close.Text = Localization.LocalizeString("Close", 0);
      close.DialogResult = DialogResult.OK;
      close.Dock = DockStyle.Bottom;
      AcceptButton = CancelButton = close;
      Controls.Add(tabs);
      Controls.Add(close);
    }

    private static void AddPage(TabControl tabs, CFlamingoNXtArDoc doc, string text, MArDoc.kWhich which)
    {
      TabPage page = new TabPage(text);
      page.AutoScroll = true;
      FlamingoNXtUserControlLightingBackground background = new FlamingoNXtUserControlLightingBackground();
      background.Dock = DockStyle.Top;
      page.Controls.Add(background);
      tabs.TabPages.Add(page);
      background.InitializeLightingBackground(doc, (int)which);
    }

    /// <summary>Shows the dialog for the active document (nothing without one).</summary>
    public static void Edit(IWin32Window parent)
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      if (doc == null)
        return;
      using (EnvironmentAdvancedBackgroundForm form = new EnvironmentAdvancedBackgroundForm(doc))
        form.ShowDialog(parent);
    }
  }
}
