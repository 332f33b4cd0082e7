/*
 * Hosts an invisible window, borderless and zero-size, whose only job is to receive one
 * system-wide registered window message and pass it to the license manager client given at
 * construction. The message ID is registered once for the type. WndProc compares each incoming
 * message with it after normal processing.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

using Rhino;

namespace FlamingoNXtNet
{
  public class LicenseInvisibleForm : Form
  {
    #region public // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    public LicenseInvisibleForm(CRhinoLicenseManagerClient scheme)
    {
      m_scheme = scheme;
      InitializeComponent();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      Width = 0;
      Height = 0;
    }

    /// <summary>
    /// Base processing runs first for every message. The registered message is forwarded only when
    /// a client was supplied, so a form built with the private constructor ignores it.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);

      if (m.Msg == m_RhinoLMRegWndMsgID && Scheme != null)
      {
        Scheme.OnLicenseManagerWindowMessage(ref m);
      }
    }

    public CRhinoLicenseManagerClient Scheme { get { return m_scheme; } }
    #endregion // end public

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
    #endregion // end protected

    #region private // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    LicenseInvisibleForm()
    {
      InitializeComponent();
    }

    [DllImport("user32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    static extern uint RegisterWindowMessage(string lpString);
    /// <summary>
    /// RegisterWindowMessage returns the same ID in every process that registers the same string,
    /// which lets other processes address this window. It returns 0 if registration fails.
    /// </summary>
    static uint m_RhinoLMRegWndMsgID = RegisterWindowMessage("TELTERA_LM_MSG_B64C3D4B-4D2C-4669-99DD-28E04C420F71");
    #endregion // end private

    #region Windows Form Designer generated code
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // LicenseInvisibleForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(0, 0);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LicenseInvisibleForm";
      this.Opacity = 0D;
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "LicenseInvisibleForm";
      this.ResumeLayout(false);
    }
    #endregion

    protected CRhinoLicenseManagerClient m_scheme;
  }
} //namespace FlamingoNXtNet
