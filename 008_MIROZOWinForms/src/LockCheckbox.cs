/*
 * Makes a Button act as a toggle: each click flips Checked. The background image is one of four
 * lock pictures, chosen by Checked and Enabled. Assigning a different Checked value raises
 * CheckedChanged after the image has been updated.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  public class LockCheckBox : System.Windows.Forms.Button
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Starts true, so a new button shows the locked image.
    /// </summary>
    protected bool m_bChecked = true;
    public LockCheckBox()
    {
      this.BackgroundImageLayout = ImageLayout.Stretch;
      this.BackgroundImage = LockedButtonImage;
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      this.HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    public bool Checked { get { return m_bChecked; }
      set
      {
        bool oldvalue = m_bChecked;
        m_bChecked = value;
        // The image is reset even when the value is unchanged, while the event fires only on a
        // real change and after the image already matches.
        this.BackgroundImage = LockedButtonImage;
        if (oldvalue != m_bChecked && CheckedChanged != null)
          CheckedChanged(this, new EventArgs());
      }
    }
    private System.Drawing.Image LockedButtonImage
    {
      get
      {
        // For example, Checked true on a disabled button gives LockedDisabled32x32, and Checked
        // false on an enabled one gives UnLocked32x32.
        if (m_bChecked)
          return this.Enabled ?  MIROZO.WinForms.Properties.Resources.Locked32x32 : Properties.Resources.LockedDisabled32x32;
        return this.Enabled ?  MIROZO.WinForms.Properties.Resources.UnLocked32x32 : Properties.Resources.UnLockedDisabled32x32;
      }
    }

    /// <summary>
    /// The image is swapped before base raises EnabledChanged, so handlers already see the image
    /// for the new state.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
      this.BackgroundImage = LockedButtonImage;
      base.OnEnabledChanged(e);
    }
    protected override void OnClick(EventArgs e)
    {
      // Toggling before base.OnClick means CheckedChanged fires first and Click handlers read the
      // new Checked value.
      Checked = !Checked;
      base.OnClick(e);
    }
    public event EventHandler CheckedChanged;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion
  }
}
