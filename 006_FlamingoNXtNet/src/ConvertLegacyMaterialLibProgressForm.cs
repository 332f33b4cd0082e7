/*
 * Shows a modal dialog with the progress of a legacy material library conversion and lets the user
 * stop it. The converter calls UpdateProgress from a worker thread. UpdateProgress hands the call
 * to the UI thread and runs the handler, which sets the bar's range from the first update, clamps
 * the bar's value and updates the message, or closes the dialog on the end action. Abort raises a
 * flag that the caller reads through AbortProcessing.
 */
using System;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    public class ConvertLegacyMaterialLibProgressForm : Form
    {
        #region IComponent

        /// <summary>
        /// Only builds the controls. The file name, default message and update handler are set by
        /// the public constructor alone.
        /// </summary>
        ConvertLegacyMaterialLibProgressForm()
        {
            InitializeComponent();
        }

        public ConvertLegacyMaterialLibProgressForm(string sFileName)
        {
            m_FileName = sFileName;
            InitializeComponent();

            // Set text to the default.
            labelMessage.Text = UI.Localization.LocalizeString("Preparing to export materials", 129);

            // Hook up the update handler once so it is not created on every update.
            OnUpdateProgressEvent += ConvertLegacyMaterialLibProgressForm_OnUpdateProgressEvent;

            // "Fix" for RH-12220
            if (components == null)
                components = new System.ComponentModel.Container();

            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
            m_SetUpComponent.AttachedToForm = this;
        }
        #endregion

        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Shows only the bare name, for example "C:\libs\old.fml" becomes "old".
            labelFileName.Text = System.IO.Path.GetFileNameWithoutExtension(m_FileName);
        }

        #region IProgressControlReporter

        /// <summary>
        /// Can be called from any thread. Off the UI thread, Invoke blocks the caller until the
        /// handler has run on the UI thread, so the converter waits for each update to be drawn.
        /// </summary>
        public void UpdateProgress(int iAction, int iCompleted, int iCount)
        {
            if (InvokeRequired)
                Invoke(OnUpdateProgressEvent, new object [] {iAction, iCompleted, iCount});
            else
                OnUpdateProgressEvent(iAction, iCompleted, iCount);
        }

        void ConvertLegacyMaterialLibProgressForm_OnUpdateProgressEvent(int iAction, int iCompleted, int iCount)
        {
            // The range is fixed once, from iCount of the first update. Counts sent later do not
            // change Maximum.
            if (m_bSetProgressRange)
            {
                m_bSetProgressRange = false;
                progressBar1.Minimum = 0;
                progressBar1.Maximum = iCount;
            }

            // ProgressBar.Value throws when set outside Minimum..Maximum, so the value is clamped.
            // With Maximum 10, an iCompleted of 12 becomes 10 and -1 becomes 0.
            progressBar1.Value = Math.Max(0, Math.Min(progressBar1.Maximum, iCompleted));

            // Any other action value, such as a start action, only moves the bar.
            if (ARNXT_CONVERT_LEGACY_ACTION_UPDATE == iAction)
            {
                labelMessage.Text = string.Format(UI.Localization.LocalizeString("Completed {0} of {1}", 130), iCompleted, iCount);
            }
            else if (ARNXT_CONVERT_LEGACY_ACTION_END == iAction)
                Close();
        }

        #endregion

        #endregion

        #region Delegates

        delegate void UpdateProgressEvent(int iAction, int iCompleted, int iCount);

        #endregion

        #region Events

        event UpdateProgressEvent OnUpdateProgressEvent;

        #endregion

        #region Properties

        public bool AbortProcessing
        {
            get { return m_bAbortProcessing; }
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// The flag is set before closing. The notifier checks it on the converter's next callback
        /// and answers stop, and DialogResult Cancel ends ShowDialog in the caller.
        /// </summary>
        void buttonAbort_Click(object sender, EventArgs e)
        {
            m_bAbortProcessing = true;
            DialogResult = DialogResult.Cancel;

            Close();
        }
        #endregion

        #region Members

        /// <summary>
        /// Action codes compared with iAction. They must equal the values the converter sends.
        /// </summary>
        const int ARNXT_CONVERT_LEGACY_ACTION_UPDATE = 1;
        const int ARNXT_CONVERT_LEGACY_ACTION_END = 2;

        string m_FileName;
        FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
        bool m_bAbortProcessing;
        /// <summary>
        /// Stays true until the first update sets the bar's range.
        /// </summary>
        bool m_bSetProgressRange = true;

        #endregion

        #region Added for set up my Windows form

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and text come from resources. Abort is also the CancelButton, so pressing Esc
        /// runs the same click handler.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConvertLegacyMaterialLibProgressForm));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.buttonAbort = new System.Windows.Forms.Button();
            this.labelProcessing = new System.Windows.Forms.Label();
            this.labelMessage = new System.Windows.Forms.Label();
            this.labelLibrary = new System.Windows.Forms.Label();
            this.labelFileName = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.tableLayoutPanel1.SetColumnSpan(this.progressBar1, 2);
            this.progressBar1.Name = "progressBar1";
            // 
            // buttonAbort
            // 
            resources.ApplyResources(this.buttonAbort, "buttonAbort");
            this.tableLayoutPanel1.SetColumnSpan(this.buttonAbort, 2);
            this.buttonAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.UseVisualStyleBackColor = true;
            this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
            // 
            // labelProcessing
            // 
            resources.ApplyResources(this.labelProcessing, "labelProcessing");
            this.labelProcessing.Name = "labelProcessing";
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.AutoEllipsis = true;
            this.labelMessage.Name = "labelMessage";
            // 
            // labelLibrary
            // 
            resources.ApplyResources(this.labelLibrary, "labelLibrary");
            this.labelLibrary.Name = "labelLibrary";
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.AutoEllipsis = true;
            this.labelFileName.Name = "labelFileName";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.progressBar1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonAbort, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelFileName, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelProcessing, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelMessage, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelLibrary, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ConvertLegacyMaterialLibProgressForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonAbort;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvertLegacyMaterialLibProgressForm";
            this.ShowInTaskbar = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        ProgressBar progressBar1;
        System.Windows.Forms.Button buttonAbort;
        System.Windows.Forms.Label labelProcessing;
        System.Windows.Forms.Label labelMessage;
        System.Windows.Forms.Label labelLibrary;
        System.Windows.Forms.Label labelFileName;
        System.ComponentModel.IContainer components;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        #endregion
    }
}
