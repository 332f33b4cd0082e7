/*
 * Asks for a legacy material library file and two options, converts the file on a BackgroundWorker
 * while a modal progress dialog runs, and logs each run in a history box. buttonConvert_Click
 * connects the worker, a notifier and a completion handler. The notifier passes converter
 * callbacks to the progress dialog and records the counts, and the completion handler catches
 * failures. ShowDialog blocks until the run ends, and then the failure, abort flag and counts
 * choose the summary line. The two options outlive the dialog through static fields that are saved
 * on close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TallaVel;
using MIROZO.Rhino;
using Rhino.UI.Help;

namespace FlamingoNXtNet
{
    public class ConvertLegacyMaterialLibraryForm : Form
    {
        #region IComponent
        public ConvertLegacyMaterialLibraryForm()
        {
            InitializeComponent();

            // Keeps the user from shrinking the dialog below its designed size.
            MinimumSize = Size;
            // Restores the choices from the last dialog closed in this process. These replace the
            // designer's checked defaults.
            checkBoxEmbed.Checked = m_bLinkAndEmbed;
            checkBoxPreview.Checked = m_bGeneratePreview;

            // "Fix" for RH-12220
            if (components == null)
                components = new System.ComponentModel.Container();

            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
            m_SetUpComponent.AttachedToForm = this;

            m_HelpComponent = HelpComponent.New(this, "IDH_CONVERT_LEGACY_MATERIAL_LIBRARY", true, components);
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// The previous file is passed as the starting location. The name changes only on success,
        /// so cancelling the picker keeps the earlier choice.
        /// </summary>
        private void buttonFileName_Click(object sender, EventArgs e)
        {
            string sLastFolder = m_sFileName;
            string sFileName = string.Empty;

            if (Util.GetLegacayMaterialFileDialog(null, true, true, sLastFolder, out sFileName) == IRhinoCommand.result.success)
            {
                m_sFileName = sFileName;
                textBoxFileName.Text = m_sFileName;
            }
        }

        private void buttonConvert_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_sFileName))
            {
                MessageBox.Show(this, UI.Localization.LocalizeString("File name can't be empty", 131), UI.Localization.LocalizeString("Convert Library Error", 132), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            BackgroundWorker worker = new BackgroundWorker();

            if (null != worker)
            {
                ConvertLegacyMaterialLibProgressForm progressForm = new ConvertLegacyMaterialLibProgressForm(m_sFileName);

                if (null != progressForm)
                {
                    // The notifier is the bridge between the converter and the progress dialog. It
                    // is passed to the worker as its argument and read back afterwards for the
                    // counts.
                    CMyNotifyOnConvert notif = new CMyNotifyOnConvert(progressForm);

                    if (null != notif)
                    {
                        // The conversion runs on a thread pool thread, not the UI thread.
                        worker.DoWork += worker_DoWork;

                        // A failed conversion sends no END action, so the progress dialog is closed here.
                        Exception conversionError = null;
                        // This handler runs on the UI thread through the modal message loop of
                        // ShowDialog. It stores the exception so it can be reported after
                        // ShowDialog returns.
                        worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
                        {
                            if (null != args.Error)
                            {
                                conversionError = args.Error;
                                // Closes the dialog only if it is still shown. After an abort it
                                // has already closed itself.
                                if (progressForm.Visible)
                                    progressForm.Close();
                            }
                        };

                        // The file and both options are logged before the worker starts.
                        PrintToHistory(string.Format(UI.Localization.LocalizeString("Converting file \"{0}\"", 133), m_sFileName));

                        if (checkBoxEmbed.Checked)
                            PrintToHistory(UI.Localization.LocalizeString("\tLink and embed textures", 134));
                        else
                            PrintToHistory(UI.Localization.LocalizeString("\tLink textures", 135));

                        if (checkBoxPreview.Checked)
                            PrintToHistory(UI.Localization.LocalizeString("\tGenerate material preview image", 136));
                        else
                            PrintToHistory(UI.Localization.LocalizeString("\tNo material preview image", 137));

                        // The worker starts before the modal dialog, so ShowDialog blocks here
                        // until the END action, Abort or a failure closes it. The counts read below
                        // are the ones the notifier collected.
                        worker.RunWorkerAsync(notif);
                        progressForm.ShowDialog(this);

                        string sConversionMsg = string.Empty;

                        // A failure is reported first, then Abort, so a stopped run reports partial
                        // counts even when Total > 0. Total stays 0 if no START action arrived, and
                        // that case is reported as an empty library.
                        if (null != conversionError)
                            sConversionMsg = "\t" + conversionError.Message;
                        else if (progressForm.AbortProcessing)
                            sConversionMsg = string.Format(UI.Localization.LocalizeString("\tConversion aborted, converted {0} of {1} materials", 138), notif.Completed, notif.Total);
                        else if (notif.Total > 0)
                            sConversionMsg = string.Format(UI.Localization.LocalizeString("\tSuccessfully converted {0} of {1} materials", 139), notif.Completed, notif.Total);
                        else
                            sConversionMsg = UI.Localization.LocalizeString("\tLibrary does not contain any materials", 140);

                        PrintToHistory(sConversionMsg);
                        notif = null;
                    }
                    // A form shown with ShowDialog is hidden, not disposed, when it closes, so it
                    // is disposed here.
                    progressForm.Dispose();
                    progressForm = null;
                }
                worker.Dispose();
                worker = null;
            }
        }

        /// <summary>
        /// Ignores empty text. The first entry fills the box with no leading newline. Later entries
        /// are added after "\n" and selected so the newest line is highlighted. For example, "abc"
        /// plus "de" gives "abc\nde" with the selection at start 3 and length 3. Scrolling then
        /// brings it into view.
        /// </summary>
        private void PrintToHistory(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                if (string.IsNullOrEmpty(richTextBoxHistory.Text))
                {
                    richTextBoxHistory.Text = s;
                    return;
                }

                int iTextLen = richTextBoxHistory.Text.Length;
                richTextBoxHistory.Text += "\n" + s;
                richTextBoxHistory.Select(iTextLen, s.Length + 1);

                richTextBoxHistory.ScrollToCaret();
            }
        }

        /// <summary>
        /// Runs on the worker thread. The conversion is synchronous, calls notif.Notify for each
        /// step, and any exception it throws reaches RunWorkerCompleted as args.Error.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!string.IsNullOrEmpty(m_sFileName))
            {
                CMyNotifyOnConvert notif = e.Argument as CMyNotifyOnConvert;

                if (null != notif)
                {
                    Util.Toolkit().ConvertOldMaterialLib(m_sFileName, checkBoxEmbed.Checked, checkBoxPreview.Checked, notif);
                }
            }
        }

        /// <summary>
        /// Saves the options to the static fields so the next dialog starts with them.
        /// </summary>
        private void ConvertLegacyMaterialLibraryForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_bLinkAndEmbed = checkBoxEmbed.Checked;
            m_bGeneratePreview = checkBoxPreview.Checked;
        }
        #endregion

        #region Members

        FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
        HelpComponent m_HelpComponent;

        /// <summary>
        /// Static, so all dialogs in the process share them. They are not kept after the process
        /// ends.
        /// </summary>
        static bool m_bLinkAndEmbed = true;
        static bool m_bGeneratePreview = true;

        string m_sFileName = string.Empty;

        #region CMyNotifyOnConvert Class

        /// <summary>
        /// Receives the converter's callbacks, keeps the last counts for the summary, and passes
        /// each step to the progress dialog. Its return value tells the converter whether to go on.
        /// </summary>
        class CMyNotifyOnConvert : MConvertMaterialLibNotify
        {
            /// <summary>
            /// Only the start action sets Total. The response codes are what Notify returns to the
            /// converter.
            /// </summary>
            const int ARNXT_CONVERT_LEGACY_ACTION_START = 0;
            const int ARNXT_CONVERT_LEGACY_RESPONSE_STOP = 0;
            const int ARNXT_CONVERT_LEGACY_RESPONSE_CONTINUE = 1;

            public int Completed
            {
                get { return m_iCompleted; }
            }

            public int Total
            {
                get { return m_iTotal; }
            }

            public CMyNotifyOnConvert(ConvertLegacyMaterialLibProgressForm form)
            {
                m_ProgressForm = form;
            }

            /// <summary>
            /// The counts are stored before the abort check, so an aborted run still reports how
            /// far it got. For example, START with a total of 25 sets Total to 25. If the user
            /// aborts after 10 and the converter then calls with 11 completed, Completed becomes
            /// 11, the call returns stop, and the summary reads 11 of 25.
            /// </summary>
            public override int Notify(int iAction, int iCompleted, int iTotal)
            {
                m_iCompleted = iCompleted;

                if (iAction == ARNXT_CONVERT_LEGACY_ACTION_START)
                    m_iTotal = iTotal;

                if (null == m_ProgressForm || m_ProgressForm.AbortProcessing)
                    return ARNXT_CONVERT_LEGACY_RESPONSE_STOP;

                if (m_ProgressForm.InvokeRequired)
                    m_ProgressForm.UpdateProgress(iAction, iCompleted, iTotal);
                else
                    m_ProgressForm.UpdateProgress(iAction, iCompleted, iTotal);

                return ARNXT_CONVERT_LEGACY_RESPONSE_CONTINUE;
            }

            ConvertLegacyMaterialLibProgressForm m_ProgressForm;

            int m_iCompleted;
            int m_iTotal;
        }

        #endregion

        #endregion

        #region Added for set up my Windows form

        /// <summary>
        /// Disposing the container disposes the components added to it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Convert has no DialogResult, so the dialog stays open after a run and history builds up
        /// across conversions. Cancel is both the CancelButton and a Cancel result, so it closes
        /// the dialog.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConvertLegacyMaterialLibraryForm));
            this.buttonFileName = new System.Windows.Forms.Button();
            this.labelFileName = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.checkBoxEmbed = new System.Windows.Forms.CheckBox();
            this.checkBoxPreview = new System.Windows.Forms.CheckBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonConvert = new System.Windows.Forms.Button();
            this.labelHistory = new System.Windows.Forms.Label();
            this.richTextBoxHistory = new System.Windows.Forms.RichTextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonFileName
            // 
            resources.ApplyResources(this.buttonFileName, "buttonFileName");
            this.buttonFileName.Image = global::FlamingoNXtNet.Properties.Resources.File16x16;
            this.buttonFileName.Name = "buttonFileName";
            this.buttonFileName.UseVisualStyleBackColor = true;
            this.buttonFileName.Click += new System.EventHandler(this.buttonFileName_Click);
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.ReadOnly = true;
            // 
            // checkBoxEmbed
            // 
            resources.ApplyResources(this.checkBoxEmbed, "checkBoxEmbed");
            this.checkBoxEmbed.Checked = true;
            this.checkBoxEmbed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxEmbed, 3);
            this.checkBoxEmbed.Name = "checkBoxEmbed";
            this.checkBoxEmbed.UseVisualStyleBackColor = true;
            // 
            // checkBoxPreview
            // 
            resources.ApplyResources(this.checkBoxPreview, "checkBoxPreview");
            this.checkBoxPreview.Checked = true;
            this.checkBoxPreview.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxPreview, 3);
            this.checkBoxPreview.Name = "checkBoxPreview";
            this.checkBoxPreview.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonConvert
            // 
            resources.ApplyResources(this.buttonConvert, "buttonConvert");
            this.buttonConvert.Name = "buttonConvert";
            this.buttonConvert.UseVisualStyleBackColor = true;
            this.buttonConvert.Click += new System.EventHandler(this.buttonConvert_Click);
            // 
            // labelHistory
            // 
            resources.ApplyResources(this.labelHistory, "labelHistory");
            this.tableLayoutPanel1.SetColumnSpan(this.labelHistory, 3);
            this.labelHistory.Name = "labelHistory";
            // 
            // richTextBoxHistory
            // 
            resources.ApplyResources(this.richTextBoxHistory, "richTextBoxHistory");
            this.tableLayoutPanel1.SetColumnSpan(this.richTextBoxHistory, 3);
            this.richTextBoxHistory.Name = "richTextBoxHistory";
            this.richTextBoxHistory.ReadOnly = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelFileName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.richTextBoxHistory, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.textBoxFileName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelHistory, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.buttonFileName, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxEmbed, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxPreview, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ConvertLegacyMaterialLibraryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.buttonConvert);
            this.Controls.Add(this.buttonCancel);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvertLegacyMaterialLibraryForm";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConvertLegacyMaterialLibraryForm_FormClosed);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        System.Windows.Forms.Button buttonFileName;
        System.Windows.Forms.Label labelFileName;
        System.Windows.Forms.TextBox textBoxFileName;
        System.Windows.Forms.CheckBox checkBoxEmbed;
        System.Windows.Forms.CheckBox checkBoxPreview;
        System.Windows.Forms.Button buttonCancel;
        System.Windows.Forms.Button buttonConvert;
        System.Windows.Forms.Label labelHistory;
        System.Windows.Forms.RichTextBox richTextBoxHistory;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        System.ComponentModel.IContainer components;

        #endregion
    }
}
