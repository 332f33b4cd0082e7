/*
 * Shows a borderless splash-style about box that lists the localized product name, the build
 * version and date, the toolkit version, the product key, and the user and organization read from
 * the machine registry. The constructor fills the labels. OnLoad then centers the form on the
 * screen that holds the Rhino main window, and OnShown captures the mouse, after which any key
 * press or mouse button closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtAboutForm : Form
  {
    public FlamingoNXtAboutForm()
    {
      InitializeComponent();

      int major, minor, revision, fix;
      FlamingoNXtBuild.AssemblyVersion(out major, out minor, out revision, out fix);

      string localized_product_name = UI.Localization.LocalizeString("Flamingo nXt", 163);
      labelProduct.Text = localized_product_name;

      string day; string month; string year;
      FlamingoNXtBuild.GetCompileDate(out year, out day, true, out month);
      // Arguments 0 to 2 are month, day and year, and 3 to 6 are the four assembly version parts,
      // so a localized format can place them in any order.
      labelVer.Text = String.Format(UI.Localization.LocalizeString("Version {3}.{4}.{5}.{6} (Date Built {0}-{1}-{2})", 618), month, day, year, major, minor, revision, fix);
      labelToolkitVersion.Text = TallaVel.ArNxtUtil.ToolkitVersionString();

      labelProductID.Text = String.Format(UI.Localization.LocalizeString("SN: {0}", 931), FlamingoNXtCdKey.ProductKey);

      string userName = null;
      string companyName = null;

      try {
        // A 64-bit process appends "x64" to the key path, so it reads a different key than a
        // 32-bit process.
        string host = Util.IsRunningAs64BitProcess ? "x64" : "";

        string keyPath = @"SOFTWARE\TelteRa\Flamingo\3.0" + host;
        RegistryKey localMachine = Registry.LocalMachine;
        using (RegistryKey registryKey = localMachine.OpenSubKey(keyPath, false))
        {
          userName = registryKey.GetValue("UserName", "") as String;
          // If the user or organization contains the ampersand, label will show an accelerator underline
          userName = (userName == null) ? null : userName.Replace("&", "&&");
          companyName = registryKey.GetValue("UserOrganization", "") as String;
          companyName = (companyName == null) ? null : companyName.Replace("&", "&&");
        }
      } catch (Exception) {}

      labelUserName.Text = userName;
      labelCompanyName.Text = companyName;

      // Matches the form to the splash image that the designer sets as the background.
      this.Size = FlamingoNXtNet.Properties.Resources.Splash.Size;

      // The setup component is added to components so that Dispose releases it along with the
      // form.
      if (components == null) {
        components = new System.ComponentModel.Container();
      }

      this.m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      this.m_SetUpComponent.AttachedToForm = this;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      
      Screen screen = Screen.FromHandle(RhUtil.RhinoApp().MainWnd().Handle);
      if (screen == null)
      {
          screen = Screen.PrimaryScreen;
      }
      Rectangle rect = screen.WorkingArea;
      // Centers the form within the working area. For example, with a working area at left 0 that
      // is 1920 wide and a form 600 wide, the left edge is 0 + 960 - 300 = 660.
      Location = new Point(rect.Left + (rect.Width / 2) - (Width / 2), rect.Top + (rect.Height / 2) - (Height / 2));
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      if (this.Visible) 
      {
        // While the form has the mouse captured, clicks outside it are also delivered here, so any
        // click closes it.
        this.Capture = true;
      }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);
    }

    private void FlamingoNXtAboutForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      Close();
    }

    private void FlamingoNXtAboutForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      Close();
    }
  }
}
