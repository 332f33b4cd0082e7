/*
 * A fixed progress dialog with a Cancel button that only sets a public flag, which the caller must
 * poll.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Flamingo.Windows
{
    public class ProgressForm : Form
    {
        public bool bCanceled;

        private IContainer components = null;

        Button Cancel;
        public System.Windows.Forms.ProgressBar progressBar1;

        public ProgressForm()
        {
            InitializeComponent();
            bCanceled = false;
        }

        void Cancel_Click(object sender, System.EventArgs e)
        {
            bCanceled = true;
        }

        /// <summary>
        /// Grows the form so the space below Cancel at least matches the gap between the bar and
        /// the button. At design size that gap is 120 − 93 = 27, and 172 − 27 − 155 = −10, so the
        /// height grows by 10.
        /// </summary>
        void ProgressFormLoad(object sender, System.EventArgs e)
        {
            int dy1 = Cancel.Bounds.Top - progressBar1.Bounds.Bottom;
            int dy2 = ClientRectangle.Bottom - dy1 - Cancel.Bottom;
            if (dy2 < 0)
                Height += -dy2;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            Cancel = new System.Windows.Forms.Button();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            SuspendLayout();

            Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel.Location = new System.Drawing.Point(202, 120);
            Cancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            Cancel.Name = "Cancel";
            Cancel.Size = new System.Drawing.Size(174, 35);
            Cancel.TabIndex = 0;
            Cancel.Text = "Cancel";
            Cancel.UseVisualStyleBackColor = true;
            Cancel.Click += new System.EventHandler(Cancel_Click);
            progressBar1.Location = new System.Drawing.Point(18, 58);
            progressBar1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(531, 35);
            progressBar1.TabIndex = 1;
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(567, 172);
            ControlBox = false;
            Controls.Add(progressBar1);
            Controls.Add(Cancel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProgressForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Progress";
            Load += new System.EventHandler(ProgressFormLoad);
            ResumeLayout(false);
        }
    }
}
