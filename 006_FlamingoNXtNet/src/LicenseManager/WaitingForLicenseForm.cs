/*
 * Shows a small top-most dialog with a wait cursor, no control box and a single label, and
 * attaches the shared setup component and a help topic to it.
 */
using System.ComponentModel;
using System.Windows.Forms;

using FlamingoNXtNet.UI;

using Rhino.UI.Help;

namespace FlamingoNXtNet.LicenseManager
{
  public class WaitingForLicenseForm : Form
  {
    FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    HelpComponent m_HelpComponent;
    IContainer components;
    Label label1;

    #region public // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    /// <summary>
    /// Form shown while trying to obtain a  network license.
    /// </summary>
    public WaitingForLicenseForm()
    {
      InitializeComponent();

      // The designer code never assigns components, so the container is created here. It owns the
      // setup and help components, and Dispose disposes them along with the form.
      if (components == null)
        components = new Container();
      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToForm = this;

      m_HelpComponent = HelpComponent.New(this, "IDH_WAITING_FOR_LICENSE_FROM_ZOO", true, components);
    }
    #endregion

    #region protected // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitingForLicenseForm));
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // WaitingForLicenseForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ControlBox = false;
      this.Controls.Add(this.label1);
      this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WaitingForLicenseForm";
      this.ShowInTaskbar = false;
      this.TopMost = true;
      this.UseWaitCursor = true;
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
