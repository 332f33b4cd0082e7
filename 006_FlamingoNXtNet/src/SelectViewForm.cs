/*
 * Builds the dialog's controls: a header-less, single-select list with one column, plus OK and
 * Cancel buttons whose DialogResult values close the form. It also wires the size, double-click,
 * load and closing handlers. Dispose releases the shared container, including the setup and help
 * components the constructor adds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    public partial class SelectViewForm
    {
        #region ctors, dtors, disposer

        /// <summary>
        /// InitializeComponent never assigns this, so the constructor creates it when null before
        /// registering its components.
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.ListView listViewViews;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        /// <summary>
        /// Dispose method from IDisposable.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectViewForm));
            this.listViewViews = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewViews
            // 
            resources.ApplyResources(this.listViewViews, "listViewViews");
            this.listViewViews.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName});
            this.listViewViews.FullRowSelect = true;
            this.listViewViews.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewViews.HideSelection = false;
            this.listViewViews.MultiSelect = false;
            this.listViewViews.Name = "listViewViews";
            this.listViewViews.UseCompatibleStateImageBehavior = false;
            this.listViewViews.View = System.Windows.Forms.View.Details;
            this.listViewViews.SizeChanged += new System.EventHandler(this.listViewViews_SizeChanged);
            this.listViewViews.DoubleClick += new System.EventHandler(this.listViewViews_DoubleClick);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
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
            // SelectViewForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.listViewViews);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectViewForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectViewForm_FormClosing);
            this.Load += new System.EventHandler(this.SelectViewForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
