/*
 * Collects a license choice and, for a stand-alone license, a key typed into five four-character
 * fields. GetCDKey shows the form modally and copies the key and license kind back only when the
 * user confirms. While the user types, FieldTextChanged normalizes each field, spreads a pasted
 * key over all five fields and moves focus forward. Closing with OK validates the fields in order
 * and joins them into the key, or cancels the close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Windows.Forms;

using FlamingoNXtNet.UI;
using MIROZO.Rhino;
using MIROZO.WinForms;

using Rhino;
using Rhino.UI.Help;

namespace FlamingoNXtNet.LicenseManager
{
  /// <summary>
  /// Form shown when the user needs to enter a CD key.
  /// </summary>
  public class GetCDKeyForm : Form
  {
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    HelpComponent m_HelpComponent;
    /// <summary>
    /// Starts as the key passed in. It is replaced by the five joined fields only after a
    /// successful OK validation; for a Zoo license it is returned unchanged.
    /// </summary>
    protected string m_sCDKey;
    IContainer components;
    
    #region public // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    /// <summary>
    /// With no owner, the Rhino main window is used. The ref arguments are left untouched unless
    /// the dialog returns OK, so a cancel keeps the caller's values.
    /// </summary>
    public static DialogResult GetCDKey(IWin32Window owner, ref string cd_key, ref bool get_key_from_zoo)
    {
      if (owner == null)
        owner = RhUtil.RhinoApp().MainWnd();

      GetCDKeyForm key_form = new GetCDKeyForm(cd_key, get_key_from_zoo);
      if (key_form == null)
        return DialogResult.Abort;

      DialogResult rc = key_form.ShowDialog(owner);
      if (rc == DialogResult.OK)
      {
        cd_key = key_form.CDKeyString;
        get_key_from_zoo = key_form.IsZooLicense;
      }
      key_form.Dispose();
      key_form = null;

      return rc;
    }

    /// <summary>
    /// Defaults to stand-alone and is updated from the radio button only when the form closes with
    /// OK.
    /// </summary>
    protected bool m_bStandAloneLicse = true;
    private Label label1;
    private Label label2;
    private RMAUISeparatorLabel separatorLabelLicenseType;
    private RMAUISeparatorLabel separatorLabelUserInfo;
    private RadioButton radioButtonStandAlone;
    private RadioButton radioButtonZoo;
    private Label label3;
    private Label labelName;
    private TextBox textBoxName;
    private TextBox textBoxOrg;
    private Label labelOrg;
    private TextBox textBoxPrefix;
    private RMAUISeparatorLabel separatorLabelKey;
    private TextBox textBoxField1;
    private TextBox textBoxField2;
    private TextBox textBoxField3;
    private TextBox textBoxField4;
    private TextBox textBoxField5;
    private Label labelHyphen1;
    private Label labelHyphen2;
    private Label labelHyphen3;
    private Label labelHyphen4;
    private Label labelHyphen5;
    private Button buttonOK;
    private Button buttonCancel;
    private Button buttonHelp;
    private ToolTip toolTip1;

    public bool IsStandAloneLicense { get { return m_bStandAloneLicse; } }

    public bool IsZooLicense { get { return !IsStandAloneLicense; } }

    public string CDKeyString { get { return m_sCDKey; } }
    #endregion

    #region overrides // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      textBoxPrefix.Text = "FL30";

      string name, organization;
      GetRegisteredOwnerAndOrganization(out name, out organization);

      textBoxName.Text = name;
      textBoxOrg.Text = organization;
      textBoxField1.Focus();
    }

    /// <summary>
    /// Queries the WMI Win32_OperatingSystem class and keeps the first non-empty owner and
    /// organization seen across its instances. Any exception is swallowed, leaving whatever was
    /// found so far, possibly null. The result tells whether an owner was found.
    /// </summary>
    bool GetRegisteredOwnerAndOrganization(out string registered_owner, out string organization)
    {
      registered_owner = null;
      organization = null;
      try
      {
        ManagementClass os_class = new ManagementClass("Win32_OperatingSystem");
        os_class.GetInstances();
        foreach (ManagementObject os_item in os_class.GetInstances())
        {
          if (string.IsNullOrEmpty(registered_owner))
            registered_owner = os_item["RegisteredUser"].ToString();
          if (string.IsNullOrEmpty(organization))
            organization = os_item["Organization"].ToString();
        }
      }
      catch
      {
      }

      return !string.IsNullOrEmpty(registered_owner);
    }
    #endregion

    #region protected // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    bool KeyFieldError(TextBox text_box)
    {
      if (string.IsNullOrEmpty(text_box.Text))
      {
        MessageBox.Show(this, Localization.LocalizeString("All key fields must be filled in", 1020),
         Localization.LocalizeString("Flamingo nXt CD Key Error", 1021), MessageBoxButtons.OK, MessageBoxIcon.Error);
         text_box.Focus();
        return true;
      }

      if (text_box.Text.Length != 4)
      {
        MessageBox.Show(this, Localization.LocalizeString("Invalid key field value", 1022),
         Localization.LocalizeString("Flamingo CD Key Error", 1023), MessageBoxButtons.OK, MessageBoxIcon.Error);
        text_box.SelectAll();
        text_box.Focus();
        return true;
      }

      return false;
    }
    #endregion

    #region private // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    GetCDKeyForm()
    {
      InitializeComponent();
    }

    public GetCDKeyForm(string cd_key, bool get_key_from_zoo)
    {
      m_sCDKey = cd_key;
      InitializeComponent();

      // Setting Checked raises radioButton_CheckedChanged, so the key fields start enabled or
      // disabled to match the license kind.
      if (get_key_from_zoo)
        radioButtonZoo.Checked = true;
      else
        radioButtonStandAlone.Checked = true;

      // Init setup component settings
      
      if (m_SetUpComponent == null)
      {
        m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
        m_SetUpComponent.AttachedToForm = this;
      }

      // Init HelpComponent settings

      if (m_HelpComponent == null)
      {
        m_HelpComponent = HelpComponent.New(this, "IDH_ENTER_CD_KEY", true, components);
      }

      textBoxPrefix.Text = "";
      textBoxField1.Text = "";
      textBoxField2.Text = "";
      textBoxField3.Text = "";
      textBoxField4.Text = "";
      textBoxField5.Text = "";
      // Assigning the whole incoming key to the first field raises FieldTextChanged. A key that is
      // twenty characters after clean-up, e.g. "1234-5678-9012-3456-7890", is split across all
      // five fields; any other length is cut to four characters.
      textBoxField1.Text = cd_key;
    }
    
    /// <summary>
    /// Validation runs only for an OK result and only for a stand-alone license. Fields are checked
    /// in order and the first failure stops the chain, so the user sees one message. Setting
    /// e.Cancel keeps the dialog open for correction.
    /// </summary>
    private void GetCDKeyForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (DialogResult == DialogResult.OK)
      {
        m_bStandAloneLicse = radioButtonStandAlone.Checked;
        if (IsStandAloneLicense)
        {
          // Stand alone license key validation
          e.Cancel = KeyFieldError(textBoxField1);
          if (!e.Cancel)
            e.Cancel = KeyFieldError(textBoxField2);
          if (!e.Cancel)
            e.Cancel = KeyFieldError(textBoxField3);
          if (!e.Cancel)
            e.Cancel = KeyFieldError(textBoxField4);
          if (!e.Cancel)
            e.Cancel = KeyFieldError(textBoxField5);

          if (!e.Cancel)
            m_sCDKey = textBoxField1.Text + textBoxField2.Text + textBoxField3.Text + textBoxField4.Text + textBoxField5.Text;
        }
      }
    }

    /// <summary>
    /// Ensure that text box content has correct format: "nnnn".
    /// That is 4 numeric chracters.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void FieldTextChanged(object sender, EventArgs e)
    {
      TextBox text_box = sender as TextBox;
      if (text_box != null)
      {
        if (!string.IsNullOrEmpty(text_box.Text))
        {
          string sField = text_box.Text;

          // User tricks...

          //- Letters typed in place of the look-alike digits.
          sField = sField.Replace('O', '0');
          sField = sField.Replace('I', '1');

          //- User has tried "Paste" content into text line.
          sField = sField.Replace("-", "");
          // Removing the hyphens and then "RH30" turns a pasted "RH30-1234-5678-9012-3456-7890"
          // into "RH3012345678901234567890" and then into the twenty characters
          // "12345678901234567890".
          sField = sField.Replace("RH30", "");

          // Each of these assignments re-enters this handler for the target box, which sees four
          // characters and moves focus on. The final focus on OK comes last.
          if (sField.Length == 20)
          {
            textBoxField1.Text = sField.Substring(0, 4);
            textBoxField2.Text = sField.Substring(4, 4);
            textBoxField3.Text = sField.Substring(8, 4);
            textBoxField4.Text = sField.Substring(12, 4);
            textBoxField5.Text = sField.Substring(16);
            buttonOK.Focus();
            return;
          }
          // Anything longer than a field holds is cut back to the first four characters, e.g.
          // typing "5" after "1234" leaves "1234".
          if (sField.Length > 4)
            sField = sField.Substring(0, 4);

          // The text is written back only when it changed, which stops the handler from looping,
          // since the assignment raises TextChanged again. The selection is restored so the caret
          // does not jump.
          if (string.Compare(sField, text_box.Text) != 0)
          {
            int iSelectionStart = text_box.SelectionStart;
            int iSelectionLength = text_box.SelectionLength;
            text_box.Text = sField;
            text_box.SelectionStart = iSelectionStart;
            text_box.SelectionLength = iSelectionLength;
          }

          if (sField.Length == 4)
          {
            // Set next field focus...
            TextBox text_box_focus = null;
            // A full field advances focus to the next one and selects its text so it can be typed
            // over. A full fifth field sends focus to OK.
            if (text_box == textBoxField1)
              text_box_focus = textBoxField2;
            else if (text_box == textBoxField2)
              text_box_focus = textBoxField3;
            else if (text_box == textBoxField3)
              text_box_focus = textBoxField4;
            else if (text_box == textBoxField4)
              text_box_focus = textBoxField5;

            if (text_box_focus != null)
            {
              text_box_focus.Focus();
              text_box_focus.SelectAll();
            }
            else
              buttonOK.Focus();
          }
        }
      }
    }

    private void textBoxPrefix_Enter(object sender, EventArgs e)
    {
      // The prefix box is read-only and out of the tab order. Clicking it passes focus straight to
      // the first key field.
      textBoxField1.Focus();
    }

    private void radioButton_CheckedChanged(object sender, EventArgs e)
    {
      // Both radio buttons share this handler. The key fields and hyphen labels are enabled only
      // for a stand-alone license.
      bool enabled = radioButtonStandAlone.Checked;
      separatorLabelKey.Enabled = enabled;
      textBoxField1.Enabled = enabled;
      textBoxField2.Enabled = enabled;
      textBoxField3.Enabled = enabled;
      textBoxField4.Enabled = enabled;
      textBoxField5.Enabled = enabled;
      labelHyphen1.Enabled = enabled;
      labelHyphen2.Enabled = enabled;
      labelHyphen3.Enabled = enabled;
      labelHyphen4.Enabled = enabled;
      labelHyphen5.Enabled = enabled;
    }
    #endregion

    private void buttonHelp_Click(object sender, EventArgs e)
    {
      HelpDictionary.Dictionary.DoHelp("IDH_ENTER_CD_KEY");
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetCDKeyForm));
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.separatorLabelLicenseType = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.separatorLabelUserInfo = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.radioButtonStandAlone = new System.Windows.Forms.RadioButton();
      this.radioButtonZoo = new System.Windows.Forms.RadioButton();
      this.label3 = new System.Windows.Forms.Label();
      this.labelName = new System.Windows.Forms.Label();
      this.textBoxName = new System.Windows.Forms.TextBox();
      this.textBoxOrg = new System.Windows.Forms.TextBox();
      this.labelOrg = new System.Windows.Forms.Label();
      this.textBoxPrefix = new System.Windows.Forms.TextBox();
      this.separatorLabelKey = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.textBoxField1 = new System.Windows.Forms.TextBox();
      this.textBoxField2 = new System.Windows.Forms.TextBox();
      this.textBoxField3 = new System.Windows.Forms.TextBox();
      this.textBoxField4 = new System.Windows.Forms.TextBox();
      this.textBoxField5 = new System.Windows.Forms.TextBox();
      this.labelHyphen1 = new System.Windows.Forms.Label();
      this.labelHyphen2 = new System.Windows.Forms.Label();
      this.labelHyphen3 = new System.Windows.Forms.Label();
      this.labelHyphen4 = new System.Windows.Forms.Label();
      this.labelHyphen5 = new System.Windows.Forms.Label();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonHelp = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // separatorLabelLicenseType
      // 
      resources.ApplyResources(this.separatorLabelLicenseType, "separatorLabelLicenseType");
      this.separatorLabelLicenseType.Name = "separatorLabelLicenseType";
      this.separatorLabelLicenseType.RMAUI_UseSpecialColor = false;
      // 
      // separatorLabelUserInfo
      // 
      resources.ApplyResources(this.separatorLabelUserInfo, "separatorLabelUserInfo");
      this.separatorLabelUserInfo.Name = "separatorLabelUserInfo";
      this.separatorLabelUserInfo.RMAUI_UseSpecialColor = false;
      // 
      // radioButtonStandAlone
      // 
      resources.ApplyResources(this.radioButtonStandAlone, "radioButtonStandAlone");
      this.radioButtonStandAlone.Name = "radioButtonStandAlone";
      this.radioButtonStandAlone.TabStop = true;
      this.radioButtonStandAlone.UseVisualStyleBackColor = true;
      this.radioButtonStandAlone.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // radioButtonZoo
      // 
      resources.ApplyResources(this.radioButtonZoo, "radioButtonZoo");
      this.radioButtonZoo.Name = "radioButtonZoo";
      this.radioButtonZoo.TabStop = true;
      this.radioButtonZoo.UseVisualStyleBackColor = true;
      this.radioButtonZoo.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // labelName
      // 
      resources.ApplyResources(this.labelName, "labelName");
      this.labelName.Name = "labelName";
      // 
      // textBoxName
      // 
      resources.ApplyResources(this.textBoxName, "textBoxName");
      this.textBoxName.Name = "textBoxName";
      // 
      // textBoxOrg
      // 
      resources.ApplyResources(this.textBoxOrg, "textBoxOrg");
      this.textBoxOrg.Name = "textBoxOrg";
      // 
      // labelOrg
      // 
      resources.ApplyResources(this.labelOrg, "labelOrg");
      this.labelOrg.Name = "labelOrg";
      // 
      // textBoxPrefix
      // 
      resources.ApplyResources(this.textBoxPrefix, "textBoxPrefix");
      this.textBoxPrefix.Name = "textBoxPrefix";
      this.textBoxPrefix.ReadOnly = true;
      this.textBoxPrefix.TabStop = false;
      this.textBoxPrefix.Enter += new System.EventHandler(this.textBoxPrefix_Enter);
      // 
      // separatorLabelKey
      // 
      resources.ApplyResources(this.separatorLabelKey, "separatorLabelKey");
      this.separatorLabelKey.Name = "separatorLabelKey";
      this.separatorLabelKey.RMAUI_UseSpecialColor = false;
      // 
      // textBoxField1
      // 
      this.textBoxField1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      resources.ApplyResources(this.textBoxField1, "textBoxField1");
      this.textBoxField1.Name = "textBoxField1";
      this.textBoxField1.TextChanged +=new System.EventHandler(this.FieldTextChanged);
      // 
      // textBoxField2
      // 
      this.textBoxField2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      resources.ApplyResources(this.textBoxField2, "textBoxField2");
      this.textBoxField2.Name = "textBoxField2";
      this.textBoxField2.TextChanged +=new System.EventHandler(this.FieldTextChanged);
      // 
      // textBoxField3
      // 
      this.textBoxField3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      resources.ApplyResources(this.textBoxField3, "textBoxField3");
      this.textBoxField3.Name = "textBoxField3";
      this.textBoxField3.TextChanged +=new System.EventHandler(this.FieldTextChanged);
      // 
      // textBoxField4
      // 
      this.textBoxField4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      resources.ApplyResources(this.textBoxField4, "textBoxField4");
      this.textBoxField4.Name = "textBoxField4";
      this.textBoxField4.TextChanged +=new System.EventHandler(this.FieldTextChanged);
      // 
      // textBoxField5
      // 
      this.textBoxField5.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      resources.ApplyResources(this.textBoxField5, "textBoxField5");
      this.textBoxField5.Name = "textBoxField5";
      this.textBoxField5.TextChanged +=new System.EventHandler(this.FieldTextChanged);
      // 
      // labelHyphen1
      // 
      resources.ApplyResources(this.labelHyphen1, "labelHyphen1");
      this.labelHyphen1.Name = "labelHyphen1";
      // 
      // labelHyphen2
      // 
      resources.ApplyResources(this.labelHyphen2, "labelHyphen2");
      this.labelHyphen2.Name = "labelHyphen2";
      // 
      // labelHyphen3
      // 
      resources.ApplyResources(this.labelHyphen3, "labelHyphen3");
      this.labelHyphen3.Name = "labelHyphen3";
      // 
      // labelHyphen4
      // 
      resources.ApplyResources(this.labelHyphen4, "labelHyphen4");
      this.labelHyphen4.Name = "labelHyphen4";
      // 
      // labelHyphen5
      // 
      resources.ApplyResources(this.labelHyphen5, "labelHyphen5");
      this.labelHyphen5.Name = "labelHyphen5";
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // buttonHelp
      // 
      resources.ApplyResources(this.buttonHelp, "buttonHelp");
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.UseVisualStyleBackColor = true;
      this.buttonHelp.Click += new System.EventHandler(buttonHelp_Click);
      // 
      // GetCDKeyForm
      // 
      this.AcceptButton = this.buttonOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.buttonHelp);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.labelHyphen5);
      this.Controls.Add(this.labelHyphen4);
      this.Controls.Add(this.labelHyphen3);
      this.Controls.Add(this.labelHyphen2);
      this.Controls.Add(this.labelHyphen1);
      this.Controls.Add(this.textBoxField5);
      this.Controls.Add(this.textBoxField4);
      this.Controls.Add(this.textBoxField3);
      this.Controls.Add(this.textBoxField2);
      this.Controls.Add(this.textBoxField1);
      this.Controls.Add(this.separatorLabelKey);
      this.Controls.Add(this.textBoxPrefix);
      this.Controls.Add(this.textBoxOrg);
      this.Controls.Add(this.labelOrg);
      this.Controls.Add(this.textBoxName);
      this.Controls.Add(this.labelName);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.radioButtonZoo);
      this.Controls.Add(this.radioButtonStandAlone);
      this.Controls.Add(this.separatorLabelUserInfo);
      this.Controls.Add(this.separatorLabelLicenseType);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GetCDKeyForm";
      this.ShowInTaskbar = false;
      this.TopMost = true;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GetCDKeyForm_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
