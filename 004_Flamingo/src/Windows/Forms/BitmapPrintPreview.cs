/*
 * Shows a modal print preview of one bitmap, with toolbar buttons to print it, switch between
 * landscape and portrait, or close. The static Print method builds the form, shows it over the
 * given owner or the main Rhino window, and returns the dialog result. The constructor picks the
 * starting orientation from the bitmap's aspect ratio and sets the side margins. A single
 * PrintDocument feeds both the preview control and the print dialog, and its page handler draws
 * the bitmap, so an orientation change only needs the preview rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Flamingo.UI;
using Rhino.UI;

namespace Flamingo.Windows.Forms
{
  public class BitmapPrintPreview : Form
  {
    private readonly Bitmap m_bitmap;

    /// <summary>
    /// Prints a bitmap with some print and preview options
    /// </summary>
    public static DialogResult Print(Bitmap bitmap, IWin32Window owner)
    {
      // A null bitmap returns Abort without creating the form.
      if (bitmap == null)
        return DialogResult.Abort;

      // The using block disposes the form once the modal dialog returns, because ShowDialog leaves
      // a closed form undisposed.
      using (BitmapPrintPreview preview = new BitmapPrintPreview(bitmap))
      {
        if (owner == null)
          owner = UI.Windows.MainRhinoWindow();

        return preview.ShowDialog(owner);
      }
    }

    private BitmapPrintPreview(Bitmap bitmap)
    {
      m_bitmap = bitmap;
      // This has to run first because it creates Document and the toolbar buttons that the lines
      // below set up.
      InitializeComponent();

      // A wider-than-tall bitmap starts in landscape, for example 800x600; a square 500x500 bitmap
      // starts in portrait because its width is not greater than its height.
      Document.DefaultPageSettings.Landscape = bitmap != null && bitmap.Width > bitmap.Height;
      // Page margins are in hundredths of an inch, so this gives half an inch on the left and
      // right; top and bottom keep their defaults.
      Document.DefaultPageSettings.Margins.Left = 50;
      Document.DefaultPageSettings.Margins.Right = 50;
      toolStripButtonLandscape.Checked = Document.DefaultPageSettings.Landscape;
      toolStripButtonPortrait.Checked = !Document.DefaultPageSettings.Landscape;

      Localization.LocalizeForm(this);
    }

    /// <summary>
    /// The bitmap is drawn once at its native size from the top-left margin corner, with no scaling
    /// and no further pages.
    /// </summary>
    private void DocumentPrintPage(object sender, PrintPageEventArgs e)
    {
      if(m_bitmap != null)
        e.Graphics.DrawImage(m_bitmap, e.MarginBounds.Left, e.MarginBounds.Top);
    }

    private void OnPrintButtonClicked(object sender, EventArgs e)
    {
      // Printing happens only after the user confirms the print dialog; cancelling it leaves the
      // preview open.
      if(m_bitmap != null && printDialog.ShowDialog(this) == DialogResult.OK)
      {
        Document.Print();
        DialogResult = DialogResult.OK;
        Close();
      }
    }

    private void OnLandscapePortraitClicked(object sender, EventArgs e)
    {
      // Both orientation buttons share this handler, and the sender decides which one is checked,
      // so exactly one stays checked.
      toolStripButtonPortrait.Checked = toolStripButtonPortrait.Equals(sender);
      toolStripButtonLandscape.Checked = toolStripButtonLandscape.Equals(sender);

      Document.DefaultPageSettings.Landscape = toolStripButtonLandscape.Equals(sender);
      // Rebuilds the preview pages so they show the new orientation.
      printPreviewControl.InvalidatePreview();
    }

    private void toolStripButtonClose_Click(object sender, EventArgs e)
    {
      // Print returns Cancel to its caller.
      DialogResult = DialogResult.Cancel;
      Close();
    }

    #region Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private ToolStripButton toolStripButtonPrint;
    private ToolTip toolTip1;
    public PrintDocument Document;
    private PrintDialog printDialog;
    private PrintPreviewControl printPreviewControl;
    private ToolStripButton toolStripButtonLandscape;
    private ToolStripButton toolStripButtonPortrait;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton toolStripButtonClose;
    private ToolStripSeparator toolStripSeparator2;

    /// <summary>
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BitmapPrintPreview));
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonLandscape = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonPortrait = new System.Windows.Forms.ToolStripButton();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.Document = new System.Drawing.Printing.PrintDocument();
      this.printDialog = new System.Windows.Forms.PrintDialog();
      this.printPreviewControl = new System.Windows.Forms.PrintPreviewControl();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStrip1
      // 
      this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonPrint,
            this.toolStripSeparator1,
            this.toolStripButtonLandscape,
            this.toolStripButtonPortrait,
            this.toolStripSeparator2,
            this.toolStripButtonClose});
      resources.ApplyResources(this.toolStrip1, "toolStrip1");
      this.toolStrip1.Name = "toolStrip1";
      // 
      // toolStripButtonPrint
      // 
      this.toolStripButtonPrint.Image = global::Flamingo.Properties.Resources.FilePrint;
      resources.ApplyResources(this.toolStripButtonPrint, "toolStripButtonPrint");
      this.toolStripButtonPrint.Name = "toolStripButtonPrint";
      this.toolStripButtonPrint.Click += new System.EventHandler(this.OnPrintButtonClicked);
      // 
      // toolStripButtonLandscape
      // 
      this.toolStripButtonLandscape.Image = global::Flamingo.Properties.Resources.Landscape24x24;
      resources.ApplyResources(this.toolStripButtonLandscape, "toolStripButtonLandscape");
      this.toolStripButtonLandscape.Name = "toolStripButtonLandscape";
      this.toolStripButtonLandscape.Click += new System.EventHandler(this.OnLandscapePortraitClicked);
      // 
      // toolStripButtonPortrait
      // 
      this.toolStripButtonPortrait.Image = global::Flamingo.Properties.Resources.Portrait24x24;
      resources.ApplyResources(this.toolStripButtonPortrait, "toolStripButtonPortrait");
      this.toolStripButtonPortrait.Name = "toolStripButtonPortrait";
      this.toolStripButtonPortrait.Click += new System.EventHandler(this.OnLandscapePortraitClicked);
      // 
      // Document
      // 
      this.Document.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.DocumentPrintPage);
      // 
      // printDialog
      // 
      this.printDialog.Document = this.Document;
      this.printDialog.UseEXDialog = true;
      // 
      // printPreviewControl
      // 
      resources.ApplyResources(this.printPreviewControl, "printPreviewControl");
      this.printPreviewControl.Document = this.Document;
      this.printPreviewControl.Name = "printPreviewControl";
      this.printPreviewControl.UseAntiAlias = true;
      this.printPreviewControl.Zoom = 0.3709090909090909D;
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // toolStripButtonClose
      // 
      this.toolStripButtonClose.Image = global::Flamingo.Properties.Resources.Delete24x24;
      resources.ApplyResources(this.toolStripButtonClose, "toolStripButtonClose");
      this.toolStripButtonClose.Name = "toolStripButtonClose";
      this.toolStripButtonClose.Click += new System.EventHandler(this.toolStripButtonClose_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // BitmapPrintPreview
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.printPreviewControl);
      this.Controls.Add(this.toolStrip1);
      this.HelpButton = true;
      this.MinimizeBox = false;
      this.Name = "BitmapPrintPreview";
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
