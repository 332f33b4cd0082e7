/*
 * Runs a modal dialog where the user picks one material. The material can come from the active
 * document's material list, or be imported from a file browser panel that expands below that list.
 * The chosen Guid is returned through SelectedMaterial, with DialogResult.OK. OnLoad swaps the
 * designer ListView for the material browser control, loads the document's materials, reapplies
 * any preset Guid and opens the file panel. The toolbar items each build a temporary material,
 * open its editor and add it to the document only when the editor returns OK. The split between
 * the list and the panel is tracked by m_fFileBrowser and dragged through m_rFileBrowserResizer;
 * that rectangle is Empty whenever the panel is collapsed, which switches the mouse overrides back
 * to plain base behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.WinForms;

using TallaVel;

using FlamingoNXtNet;

using System.IO;
using System.Drawing.Drawing2D;
using Rhino.UI.Help;

using FlamingoNXtNet.UI;
using Rhino.UI;

namespace FlamingoNXtNet
{
	/// <summary>
	/// Callers may set SelectedMaterial before showing the dialog to preselect an item, and read it
	/// back after DialogResult.OK; before OnLoad the setter only stores the Guid.
	/// </summary>
	public class FlamingoNXtMaterialBrowserForm : System.Windows.Forms.Form
	{
		#region Member Variables & Constructors

        /// <summary>
        /// Pixel gap left between the expand button and the top of the file panel;
        /// SynchFileBrowserPos also uses it as the drag strip's height.
        /// </summary>
        protected const int                             BrowserSepHeight                    = 5;
        /// <summary>
        /// Given this form in the constructor and created into components, so it is disposed
        /// together with that container.
        /// </summary>
        protected FlamingoNXtSetupFormOrUserControlComponent 
                                                        m_SetUpComponent                    = null;
        /// <summary>
        /// Created on the first expand only; collapsing removes it from Controls but keeps this
        /// instance, so a later expand reuses it with its event handlers still attached.
        /// </summary>
        protected FlamingoNXtDockBarUserControlBrowser  m_FileBrowser                       = null;
        /// <summary>
        /// Share of AdjustedClientHeight taken by list plus gap plus expand button, e.g. 170 + 6 +
        /// 24 = 200 over 400 gives 0.5; SynchFileBrowserPos refreshes it, and an expand replaces a
        /// value of zero or less with 0.3.
        /// </summary>
        protected float	                                m_fFileBrowser		                = 0.5f;
        /// <summary>
        /// Drag strip in client coordinates between the expand button and the file panel; Empty
        /// means the panel is not shown, and each mouse override then defers to base.
        /// </summary>
        protected System.Drawing.Rectangle              m_rFileBrowserResizer               = System.Drawing.Rectangle.Empty;
        private Rhino.UI.Help.HelpComponent             m_HelpComponent                     = null;
        /// <summary>
        /// Copied from application settings in OnLoad and written back on FormClosed.
        /// </summary>
        protected string                                m_sInitialMaterialBrowserDirectory  = null;
        /// <summary>
        /// Set by the SelectedMaterial setter only when the Guid is found in the list, by
        /// CloseIfSelected from the selected item, and by DoubleClickOnMaterialFile after an
        /// import.
        /// </summary>
        private System.Guid                             m_guidSelectedMaterial              = System.Guid.Empty;
        /// <summary>
        /// Both gaps are measured once in the constructor from the designer layout, so controls
        /// moved at run time keep the same spacing.
        /// </summary>
        protected int                                   m_iBrowserButtonGap                 = 0;
        protected int                                   m_iOkButtonGap                      = 0;
        /// <summary>
        /// Y of the last applied drag step; it is updated only when a step actually resizes, so
        /// each move's delta is relative to that point.
        /// </summary>
        protected int                                   m_iMouseTrackY                      = -1;
        private bool                                    m_bResizingFileBrowser              = false;

        private System.ComponentModel.IContainer        components                          = null;
        private System.Windows.Forms.ListView           _controlMaterialBrowser;
        private System.Windows.Forms.Button             buttonOK;
        private System.Windows.Forms.Button             buttonCancel;
        private System.Windows.Forms.Button             buttonHelp;
        private System.Windows.Forms.ToolStrip          toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonNewMatSolidColor;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemSimpleMat;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemMetalMat;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemGlassMat;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemPlasticMat;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemGlossyMat;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemTextureMat;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemAdvancedMat;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemGlazedMat;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemTextureSetMat;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonView;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemList;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemPreview;
        private System.Windows.Forms.ToolStripMenuItem  toolStripMenuItemLargePreview;
        private System.Windows.Forms.Label              label1;
        private MIROZO.WinForms.ExpandPanelButton          buttonFileBrowser;

        /// <summary>
        /// InitializeComponent must run first so the gap measurements read real designer bounds;
        /// components is null when the designer added no components, so a container is created here
        /// to own the setup and help components.
        /// </summary>
        public FlamingoNXtMaterialBrowserForm()
            : base()
		{
			InitializeComponent();
            if (components == null)
                components  = new System.ComponentModel.Container();
            m_SetUpComponent                                    = new FlamingoNXtSetupFormOrUserControlComponent(components);
            m_SetUpComponent.AttachedToForm                     = this;
            // Uses the same help topic id that buttonHelp_Click passes to the help dictionary.
            m_HelpComponent										= HelpComponent.New(this, "IDH_MATERIAL_BROWSER_MODAL_FORM", true, components);

            m_iBrowserButtonGap                                 = buttonFileBrowser.Bounds.Top - _controlMaterialBrowser.Bounds.Bottom;
            m_iOkButtonGap                                      = buttonOK.Bounds.Top - buttonFileBrowser.Bounds.Bottom;
        }

        #endregion

        /// <summary>
        /// The as-cast yields null while _controlMaterialBrowser is still the plain designer
        /// ListView, so this is null until OnLoad replaces it; the SelectedMaterial setter relies
        /// on that null.
        /// </summary>
        protected FlamingoNXtMaterialBrowserUserControl controlMaterialBrowser
        {
            get { return _controlMaterialBrowser as FlamingoNXtMaterialBrowserUserControl; }
        }
		/// <summary>
		/// The browser control is removed and disposed here only while it is still in Controls, and
		/// the field is cleared so controlMaterialBrowser returns null afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing && (components != null))
                components.Dispose();
            if ((_controlMaterialBrowser != null) && this.Controls.Contains(_controlMaterialBrowser))
            {
                this.Controls.Remove(_controlMaterialBrowser);
                _controlMaterialBrowser.Dispose();
                _controlMaterialBrowser     = null;
            }

            base.Dispose(disposing);
		}
		/// <summary>
		/// The order matters: the control is replaced before any event is hooked, the view checks
		/// are set before the view event is subscribed, and SelectedMaterial is reapplied only
		/// after the document materials are loaded so the Guid can be found.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			if (!this.DesignMode)
			{
                // The stored directory is read here and written back in FormClosed.
                m_sInitialMaterialBrowserDirectory          = Util.AppSettings.DiretoryManager.m_sInitialMaterialBrowserDirectory;

                // The ref argument receives the replacement control; from here on the
                // controlMaterialBrowser cast succeeds.
                FlamingoNXtMaterialBrowserUserControl.ReplaceListViewWithMaterialBrowser(this, ref _controlMaterialBrowser);
                controlMaterialBrowser.SelectedIndexChanged += new System.EventHandler(controlMaterialBrowser_SelectedIndexChanged);
                controlMaterialBrowser.ModalMode            = true;
                controlMaterialBrowser.LabelEdit            = true;
                _controlMaterialBrowser.DoubleClick         += controlMaterialBrowser_DoubleClick;
                controlMaterialBrowser.InitializeComponentNotInDesignMode();
                controlMaterialBrowser.LoadActiveDocMaterials(true);
                // Called directly once so the menu checks match the view already in effect; the
                // subscription below only covers events raised later.
                controlMaterialBrowser_OnLVM_SETVIEW(_controlMaterialBrowser, EventArgs.Empty);
                controlMaterialBrowser.OnLVM_SETVIEW        += controlMaterialBrowser_OnLVM_SETVIEW;
                controlMaterialBrowser.SizeChanged          += new EventHandler(controlMaterialBrowser_SizeChanged);

                // Reassigning the stored Guid now goes through the setter's list branch, selecting
                // and scrolling to the item; an unknown Guid leaves the selection alone.
                SelectedMaterial                            = m_guidSelectedMaterial;
                // The file panel is opened on every load, which also sets up the drag strip.
                ShowMaterialBrowser(true);
            }
        }
        /// <summary>
        /// Saves the directory back to application settings; skipped in the designer.
        /// </summary>
        private void FlamingoNXtMaterialBrowserForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!DesignMode)
            {
                Util.AppSettings.DiretoryManager.m_sInitialMaterialBrowserDirectory  = m_sInitialMaterialBrowserDirectory;
            }
        }
		/// <summary>
		/// Preview is checked for every view other than List or Tile (LargeIcon, SmallIcon or
		/// Details), and Tile checks the large preview item.
		/// </summary>
		void controlMaterialBrowser_OnLVM_SETVIEW(object sender, EventArgs e)
        {
            toolStripMenuItemPreview.Checked            = (controlMaterialBrowser.View != View.List) && (controlMaterialBrowser.View != View.Tile);
            toolStripMenuItemLargePreview.Checked       = (controlMaterialBrowser.View == View.Tile);
            toolStripMenuItemList.Checked               = (controlMaterialBrowser.View == View.List);
        }
        public System.Guid SelectedMaterial
        {
            get { return m_guidSelectedMaterial; }
            // Before OnLoad only the field is stored. Afterwards, Empty clears the list selection
            // but leaves the stored Guid unchanged, and a Guid with no list item is ignored
            // completely.
            set
            {
                if (controlMaterialBrowser == null)
                    m_guidSelectedMaterial = value;
                else
                {
                    if (System.Guid.Empty == value)
                        controlMaterialBrowser.SelectedItems.Clear();
                    else
                    {
                        System.Windows.Forms.ListViewItem LVItem    = controlMaterialBrowser.ListViewItemFromGuid(value);
                        if (null != LVItem)
                        {
                            // Scrolls the item into view before selecting it, so the preselection
                            // is visible when the dialog opens.
                            controlMaterialBrowser.EnsureVisible(controlMaterialBrowser.Items.IndexOf(LVItem));
                            LVItem.Selected     = true;
                            m_guidSelectedMaterial = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Closes with OK only when a material can be taken from exactly one source. That is a
        /// single document item with a non-Empty Guid, or, when the document list has no selection,
        /// a single file item whose import succeeds. Every other case, including more than one or
        /// no selected item and a failed import, shows the message and keeps the dialog open.
        /// </summary>
        void CloseIfSelected()
        {
            if (1 == controlMaterialBrowser.SelectedItems.Count)
            {
                System.Windows.Forms.ListViewItem listViewItem  = controlMaterialBrowser.SelectedItems[0];
                if (null != listViewItem)
                {
                    // The field is overwritten before the Empty test, so an item without a Guid
                    // leaves m_guidSelectedMaterial Empty when the message box appears.
                    m_guidSelectedMaterial      = controlMaterialBrowser.GuidFromListViewItem(listViewItem);
                    if (System.Guid.Empty != SelectedMaterial)
                    {
                        DialogResult            = System.Windows.Forms.DialogResult.OK;
                        Close();
                        return;
                    }
                }
            }
            else if ((controlMaterialBrowser.SelectedItems.Count == 0) && (FileBrowserListViewControl != null) && (1 == FileBrowserListViewControl.SelectedItems.Count))
            {
                System.Windows.Forms.ListViewItem listViewItem  = FileBrowserListViewControl.SelectedItems[0];
                // The item's Name is passed as the file path to import; a blank Name skips the
                // import and falls through to the message.
                if ((listViewItem != null) && !String.IsNullOrEmpty(listViewItem.Name) && DoubleClickOnMaterialFile(this, listViewItem, listViewItem.Name))
                {
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    Close();
                    return;
                }
            }
            System.Windows.Forms.MessageBox.Show(this, FlamingoNXtNet.UI.Localization.LocalizeString("You must select one material before closing", this, 382), FlamingoNXtNet.UI.Localization.LocalizeString("Select Material", 383));
        }
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
            CloseIfSelected();
        }

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// DialogResult is set before Close so the ShowDialog caller sees Cancel.
			DialogResult		= System.Windows.Forms.DialogResult.Cancel;
			Close();
		}
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			HelpDictionary.Dictionary.DoHelp("IDH_MATERIAL_BROWSER_MODAL_FORM");
		}

		/// <summary>
		/// Acts only when exactly one item is selected and that item is also the focused one;
		/// otherwise the double-click is ignored.
		/// </summary>
		private void controlMaterialBrowser_DoubleClick(object sender, EventArgs e)
        {
            if (1 == controlMaterialBrowser.SelectedItems.Count)
            {
                ListViewItem listViewItem           = controlMaterialBrowser.SelectedItems[0];
                if ((null != controlMaterialBrowser.FocusedItem) && (controlMaterialBrowser.FocusedItem.Index == listViewItem.Index))
                {
                    CloseIfSelected();
                }
            }
        }
        /// <summary>
        /// Does nothing without an active document or when no temporary material is created. The
        /// material gets sName, the template and starting values for that template; templates
        /// without a case keep whatever NewTempMaterial set. It reaches the document only if its
        /// editor returns OK, so Cancel leaves the document unchanged.
        /// </summary>
        void DoSimpleMaterialButton(string sName, TallaVel.MArMaterial.kEditorTemplate iEditorTemplate)
        {
            CFlamingoNXtArDoc ArDoc = Util.ActiveDoc();
            if (null != ArDoc)
            {
                CFlamingoNXtArMaterials.CArMaterial newMaterial
                                            = ArDoc.Materials.NewTempMaterial(sName);
                if (null != newMaterial)
                {
                    // The template is stored as the enum's int value.
                    newMaterial.Template    = (int )iEditorTemplate;
                    switch (iEditorTemplate)
                    {
                    case TallaVel.MArMaterial.kEditorTemplate.kTemplateFlat:
                        {
                            // Flat starts from a uniform 0.75 grey; Glossy, Plastic and Clear use
                            // the same base colour and differ in highlight, shininess and
                            // reflection.
                            newMaterial.Color = new TallaVel.ArNxtColor(.75f, .75f, .75f);
                            break;
                        }
                    // Metal sets only highlight values and keeps the default colour.
                    case TallaVel.MArMaterial.kEditorTemplate.kTemplateMetal:
                        {
                            newMaterial.HighlightIntensity = 1f;
                            newMaterial.HighlightType = 1;
                            break;
                        }
                    case TallaVel.MArMaterial.kEditorTemplate.kTemplateGlass:
                        {
                            newMaterial.Color = new TallaVel.ArNxtColor(.95f, .95f, .95f);
                            newMaterial.HighlightIntensity = 1f;
                            newMaterial.Transparency = 1f;
                            break;
                        }
                    case TallaVel.MArMaterial.kEditorTemplate.kTemplateGlossy:
                        {
                            newMaterial.Color = new TallaVel.ArNxtColor(.75f, .75f, .75f);
                            newMaterial.HighlightIntensity = 0.4f;
                            newMaterial.Shininess = 0.19f;
                            newMaterial.ReflectiveShader = 1;
                            break;
                        }
                    case TallaVel.MArMaterial.kEditorTemplate.kTemplatePlastic:
                        {
                            newMaterial.Color = new TallaVel.ArNxtColor(.75f, .75f, .75f);
                            newMaterial.HighlightIntensity = 0.15f;
                            newMaterial.Shininess = 0.19f;
                            break;
                        }
                    case TallaVel.MArMaterial.kEditorTemplate.kTemplateClear:
                        {
                            newMaterial.Color = new TallaVel.ArNxtColor(.75f, .75f, .75f);
                            newMaterial.HighlightIntensity = 0.15f;
                            break;
                        }
                    }
                    // Every template button uses the simple editor; only the Advanced item turns
                    // the advanced editor on.
                    newMaterial.UseAdvancedEditor = false;

                    if (System.Windows.Forms.DialogResult.OK == newMaterial.Edit(this))
                    {
                        // newMaterial is passed by ref, so the call may replace the reference it
                        // holds.
                        controlMaterialBrowser.AddNewMaterialToDocument(ArDoc.Materials, ref newMaterial);
                    }
                }
            }
        }

		private void toolStripMenuItemSimpleMat_Click( object sender, EventArgs e )
        {
            DoSimpleMaterialButton(FlamingoNXtNet.UI.Localization.LocalizeString("Solid Color", 1257), TallaVel.MArMaterial.kEditorTemplate.kTemplateFlat);
        }

        private void toolStripMenuItemMetalMat_Click(object sender, EventArgs e)
        {
            DoSimpleMaterialButton(FlamingoNXtNet.UI.Localization.LocalizeString("Metal", 1100), TallaVel.MArMaterial.kEditorTemplate.kTemplateMetal);
        }

        private void toolStripMenuItemGlassMat_Click(object sender, EventArgs e)
        {
            DoSimpleMaterialButton(FlamingoNXtNet.UI.Localization.LocalizeString("Glass", 1258), TallaVel.MArMaterial.kEditorTemplate.kTemplateGlass);
        }

        private void toolStripMenuItemPlasticMat_Click(object sender, EventArgs e)
        {
            DoSimpleMaterialButton(FlamingoNXtNet.UI.Localization.LocalizeString("Plastic", 1259), TallaVel.MArMaterial.kEditorTemplate.kTemplatePlastic);
        }

        private void toolStripMenuItemGlazedMat_Click(object sender, EventArgs e)
        {
            DoSimpleMaterialButton(FlamingoNXtNet.UI.Localization.LocalizeString("ClearFinish", 1049), TallaVel.MArMaterial.kEditorTemplate.kTemplateClear);
        }

        private void toolStripMenuItemGlossyMat_Click(object sender, EventArgs e)
        {
            DoSimpleMaterialButton(FlamingoNXtNet.UI.Localization.LocalizeString("Glossy", 1261), TallaVel.MArMaterial.kEditorTemplate.kTemplateGlossy);
        }

        /// <summary>
        /// Loops until a bitmap both initialises and is accepted into image slot 0; cancelling the
        /// file dialog returns at once, so neither the editor nor the document is touched.
        /// </summary>
        private void toolStripMenuItemTextureMat_Click(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc ArDoc = Util.ActiveDoc();

            if (null != ArDoc)
            {
                CFlamingoNXtArMaterials.CArMaterial newMaterial
                            = ArDoc.Materials.NewTempMaterial(FlamingoNXtNet.UI.Localization.LocalizeString("Textured", 1262));
                if (null != newMaterial)
                {
                    newMaterial.Template = (int)TallaVel.MArMaterial.kEditorTemplate.kTemplateTextured;
                    newMaterial.UseAdvancedEditor = false;
                    // Passed by ref, so each retry hands the dialog the name picked last time.
                    string sBitmapFilename = "";
                    bool bRetry = true;
                    while (bRetry)
                    {
                        if (!Util.GetBitmapOpenFileDialog(this, ref sBitmapFilename))
                        {
                            return;
                        }
                        MArMaterialImage newMaterialImage = new MArMaterialImage();
                        // Link and embed flags come from application settings and are set before
                        // Init reads the file.
                        newMaterialImage.Linked = Util.AppSettings.LinkMaterialImage;
                        newMaterialImage.Embedded = Util.AppSettings.EmbedMaterialImage;
                        // A retry is needed when Init fails or SetImage for slot 0 returns less
                        // than 1; the second call is skipped once Init fails.
                        bRetry = (!newMaterialImage.Init(sBitmapFilename)) || (newMaterial.SetImage(0, newMaterialImage) < 1);
                        if (bRetry)
                        {
                            System.Windows.Forms.MessageBox.Show(this, 
                                FlamingoNXtNet.UI.Localization.LocalizeString("Unsupported bitmap type", 1263), 
                                FlamingoNXtNet.UI.Localization.LocalizeString("Unsupported Bitmap Type", 1264),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    if (System.Windows.Forms.DialogResult.OK == newMaterial.Edit(this))
                    {
                        controlMaterialBrowser.AddNewMaterialToDocument(ArDoc.Materials, ref newMaterial);
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty file list ends silently. Otherwise the files are added with two size
        /// values of 0.3048 each. If slot 0 ends up with an image the editor opens and OK adds the
        /// material; with no image a warning is shown; cancelling the editor adds nothing.
        /// </summary>
        private void toolStripMenuItemTextureSetMat_Click(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc ArDoc = Util.ActiveDoc();

            if (null != ArDoc)
            {
                CFlamingoNXtArMaterials.CArMaterial newMaterial
                            = ArDoc.Materials.NewTempMaterial(FlamingoNXtNet.UI.Localization.LocalizeString("Texture Set", 1265));
                if (null != newMaterial)
                {
                    newMaterial.Template = (int)TallaVel.MArMaterial.kEditorTemplate.kTemplateTextureSet;
                    newMaterial.UseAdvancedEditor = false;
                    string[] saTextureFileNames = FlamingoNXtMaterialEditorSimpleTextureSetForm.GetTextureFileNames(this);
                    if ((null != saTextureFileNames) && (0 < saTextureFileNames.Length))
                    {
                        // Set INITIAL DIRECTORY TO IMPORTED FILES DIRECTORY SO USER CAN OPEN MORE FILES IN SAME DIRECTORY
                        MIROZO.Rhino.DirectoryManager.SetDefaultDirectory(MIROZO.Rhino.DirectoryManager.FileTypes.kTexture,
                             System.IO.Path.GetDirectoryName(saTextureFileNames[0]));
                        FlamingoNXtMaterialEditorSimpleTextureSetForm.AddTextureFilesToMaterial(this, ref newMaterial,
                                                                                                saTextureFileNames, 
                                                                                                0.3048f, 
                                                                                                0.3048f);

                        // ImageExists(0) is tested first so the editor never opens for a material
                        // without an image.
                        if (newMaterial.ImageExists(0) && (System.Windows.Forms.DialogResult.OK == newMaterial.Edit(this)))
                        {
                            controlMaterialBrowser.AddNewMaterialToDocument(ArDoc.Materials, ref newMaterial);
                        }
                        else if (!newMaterial.ImageExists(0))
                        {
                            System.Windows.Forms.MessageBox.Show(this,
                                FlamingoNXtNet.UI.Localization.LocalizeString("No valid images found", 1266),
                                FlamingoNXtNet.UI.Localization.LocalizeString("New Material Texture Set", 1267),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Starts from an unnamed temporary material with no template values set and opens the
		/// advanced editor directly.
		/// </summary>
		private void toolStripMenuItemAdvancedMat_Click( object sender, EventArgs e )
		{
            // Make new temp material
            // Set initial values
            // Edit
            // On edit OK, send to doc
            // Redisplay lv

            CFlamingoNXtArDoc ArDoc = Util.ActiveDoc();

            if (null != ArDoc)
            {
                CFlamingoNXtArMaterials.CArMaterial newMaterial
                            = ArDoc.Materials.NewTempMaterial("");
                if (null != newMaterial)
                {
                    newMaterial.UseAdvancedEditor = true;
                    if (System.Windows.Forms.DialogResult.OK == newMaterial.Edit(this))
                    {
                        controlMaterialBrowser.AddNewMaterialToDocument(ArDoc.Materials, ref newMaterial);
                    }
                }
            }
        }
        /// <summary>
        /// The button image follows the view as List to the list image, Tile to the preview image,
        /// and any other view to the large preview image; a null image leaves the current one in
        /// place, and Refresh repaints the form.
        /// </summary>
        protected void SetButtonViewImage()
        {
            System.Drawing.Image    viewImage           = (controlMaterialBrowser.View == View.List) ? toolStripMenuItemList.Image :
                                                          (controlMaterialBrowser.View == View.Tile) ? toolStripMenuItemPreview.Image : toolStripMenuItemLargePreview.Image;
            if (viewImage != null)
                toolStripSplitButtonView.Image  = viewImage;
            Refresh();
        }
        /// <summary>
        /// The view switch itself is done by the browser control; this form then only updates its
        /// split button image.
        /// </summary>
        private void toolStripMenuItemList_Click(object sender, EventArgs e)
        {
            controlMaterialBrowser.toolStripMenuItemList_Click(sender, e);
            SetButtonViewImage();
        }

        private void toolStripMenuItemPreview_Click(object sender, EventArgs e)
        {
            controlMaterialBrowser.toolStripMenuItemIcon_Click(sender, e);
            SetButtonViewImage();
        }

        private void toolStripMenuItemLargePreview_Click(object sender, EventArgs e)
        {
            controlMaterialBrowser.toolStripMenuItemLargeIcon_Click(sender, e);
            SetButtonViewImage();
        }
        /// <summary>
        /// Each height change of the list, whether from a drag or from form anchoring, moves the
        /// file panel to follow it.
        /// </summary>
        private void controlMaterialBrowser_SizeChanged(object sender, EventArgs e)
        {
            SynchFileBrowserPos();
        }

        /// <summary>
        /// The strip is rebuilt only while it is non-empty, so a resize never creates a strip while
        /// the panel is hidden.
        /// </summary>
        private void FlamingoNXtMaterialBrowserForm_SizeChanged(object sender, EventArgs e)
        {
            // if we are in resizing mode recalculate resize rectangle
            if (!m_rFileBrowserResizer.IsEmpty)
                SetResizeRect();
            SynchFileBrowserPos();
        }
        /// <summary>
        /// A press inside the strip starts a drag, records the Y position and is not passed on to
        /// base; any other press goes to base.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (m_rFileBrowserResizer == System.Drawing.Rectangle.Empty)
            {
                base.OnMouseDown(e);
                return;
            }
            // hit test m_rFileBrowserResizer
            if (m_rFileBrowserResizer.Contains(e.Location))
            {
                m_bResizingFileBrowser = true;
                m_iMouseTrackY = e.Y;
            }
            else
                base.OnMouseDown(e);
        }
        //---------------------------------------------------------------------
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (m_rFileBrowserResizer.IsEmpty)
            {
                base.OnMouseMove(e);
                return;
            }
            // The new combined height of list + gap + button is the current one plus the drag
            // delta, clamped to at least three toolstrip heights and at most the room down to the
            // panel bottom minus four. Example: toolstrip 25, list top 30, panel bottom 430 gives
            // room 400 and a range of 75 to 300. With 200 now and a drag of +20, the result is
            // 220, so the list becomes 190 and the button moves to 6 below it.
            if (m_bResizingFileBrowser)
            {
                Cursor = Cursors.SizeNS;
                int y = e.Y - m_iMouseTrackY;
                int iRoomFromTop;
                int iBrowserHeight;
                {
                    Point pFileBrowserBottom    = m_FileBrowser.Location;
                    // Room is measured from the list's top to the file panel's bottom, so the
                    // panel keeps at least four toolstrip heights for itself.
                    iRoomFromTop                = pFileBrowserBottom.Y + m_FileBrowser.Height - controlMaterialBrowser.Location.Y;
                }
                iBrowserHeight					= Math.Min(iRoomFromTop - (toolStrip1.Height * 4), Math.Max(toolStrip1.Height * 3, controlMaterialBrowser.Height + BrowserButtonGap + buttonFileBrowser.Height + y));
                // When the clamp keeps the height unchanged, nothing moves and the tracked Y stays
                // put, so the pointer must come back inside the range before resizing resumes.
                if (iBrowserHeight != (controlMaterialBrowser.Height + BrowserButtonGap + buttonFileBrowser.Height))
                {
                    SuspendLayout();
                    // Only the list and the button move here; the file panel follows through the
                    // list's SizeChanged handler calling SynchFileBrowserPos.
                    controlMaterialBrowser.Height					= iBrowserHeight - (buttonFileBrowser.Height + BrowserButtonGap);
                    buttonFileBrowser.Location			            = new Point(buttonFileBrowser.Location.X, controlMaterialBrowser.Bounds.Bottom + BrowserButtonGap);
                    ResumeLayout();

                    m_iMouseTrackY			                        = e.Y;
                    SetResizeRect();
                }
            }
            else
            {
                base.OnMouseMove(e);
                // Outside a drag the cursor just signals whether the pointer is over the strip.
                Cursor = m_rFileBrowserResizer.Contains(e.Location) ? Cursors.SizeNS : DefaultCursor;
            }
        }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (m_rFileBrowserResizer == System.Drawing.Rectangle.Empty)
            {
                base.OnMouseUp(e);
                return;
            }
            // Releasing the button ends a drag; the panel position has already been synced during
            // the moves.
            if (m_bResizingFileBrowser)
            {
                m_bResizingFileBrowser = false;
            }
            else
                base.OnMouseUp(e);
        }
        /// <summary>
        /// Restores the cursor so the resize arrow does not persist after the pointer leaves the
        /// form.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Cursor = DefaultCursor;
        }
        protected int BrowserButtonGap
        {
            get { return m_iBrowserButtonGap; }
        }
        protected int OkayButtonGap
        {
            get { return m_iOkButtonGap; }
        }
		/// <summary>
		/// True only when the panel exists, is in Controls and is Visible; after a collapse
		/// SynchFileBrowserPos therefore does nothing.
		/// </summary>
		protected bool FileBrowserIsVisible
		{
			get { return ((null != m_FileBrowser) && (Controls.IndexOf( m_FileBrowser ) >= 0) && m_FileBrowser.Visible); }
		}
		/// <summary>
		/// Requires m_FileBrowser to exist. The strip spans the whole client width, from the expand
		/// button's bottom down to the panel's top.
		/// </summary>
		protected void SetResizeRect()
		{
            System.Drawing.Rectangle fileBrowserButtonBounds    = this.buttonFileBrowser.Bounds;
            int iTop                                            = fileBrowserButtonBounds.Bottom;
            m_rFileBrowserResizer   = new System.Drawing.Rectangle(this.ClientRectangle.Left, iTop, this.ClientRectangle.Width, m_FileBrowser.Location.Y - iTop);
		}
        /// <summary>
        /// Records the current split fraction, then places the panel BrowserSepHeight below the
        /// expand button. It stretches the panel down to AdjustedClientBottom, with a minimum of
        /// two toolstrip heights, and makes its right margin equal its left one, e.g. client width
        /// 500 with X 10 gives width 480, with a minimum of 10.
        /// </summary>
        protected void SynchFileBrowserPos()
        {
            if (FileBrowserIsVisible)
            {
                m_fFileBrowser          = ((float )(controlMaterialBrowser.Height + BrowserButtonGap + buttonFileBrowser.Height)) / (float)AdjustedClientHeight;
                m_FileBrowser.Location  = new System.Drawing.Point(controlMaterialBrowser.Location.X, controlMaterialBrowser.Bounds.Bottom + BrowserButtonGap + buttonFileBrowser.Height + BrowserSepHeight);
                m_FileBrowser.Height    = Math.Max(toolStrip1.Height * 2, AdjustedClientBottom - m_FileBrowser.Location.Y);

                m_FileBrowser.Width     = Math.Max(10, ClientRectangle.Width - (m_FileBrowser.Location.X * 2));

                // Once the strip exists it is narrowed to the list's left edge and width and
                // BrowserSepHeight tall, replacing the full-width strip from SetResizeRect.
                if (!m_rFileBrowserResizer.IsEmpty)
                    m_rFileBrowserResizer = new System.Drawing.Rectangle(controlMaterialBrowser.Bounds.Left, buttonFileBrowser.Bounds.Bottom, controlMaterialBrowser.Width, BrowserSepHeight);
            }
        }

        private void buttonFileBrowser_Click(object sender, EventArgs e)
        {
            // Toggles: an expanded button collapses the panel, a collapsed one expands it.
            ShowMaterialBrowser(!buttonFileBrowser.Expanded);
        }

        protected int AdjustedClientBottom
        {
            // Content stops the designer-measured gap above the OK button, so it never overlaps
            // the dialog buttons.
            get { return buttonOK.Bounds.Top - OkayButtonGap; }
        }

        protected int AdjustedClientHeight
        {
            get { return buttonOK.Bounds.Top - OkayButtonGap; }
        }

        private FlamingoNXtMaterialFileListView FileBrowserListViewControl
        {
            // Null until the panel has been created by the first expand.
            get { return m_FileBrowser == null ? null : m_FileBrowser.FileBrowserListViewControl; }
        }

        /// <summary>
        /// The button's Expanded state is set first and drives the branch. Expanding creates the
        /// panel once, then adds it to Controls only if it is not already there, so repeated calls
        /// do not add it twice. Collapsing removes it only if it is present.
        /// </summary>
        private void ShowMaterialBrowser(bool bShow)
        {
            buttonFileBrowser.Expanded = bShow;
            int iFileBrowserControlIndex = m_FileBrowser == null ? -1 : Controls.IndexOf(m_FileBrowser);
            if (buttonFileBrowser.Expanded)
            {
                if (m_FileBrowser == null)
                {
                    m_FileBrowser = new FlamingoNXtDockBarUserControlBrowser();
                    // Outside the designer the panel is initialised and its file list is hooked
                    // for import on double-click and for clearing the other list's selection.
                    if ((null != m_FileBrowser) && !DesignMode)
                    {
                        m_FileBrowser.InitializeOutsideDesigner();
                        if (m_FileBrowser.FileBrowserListViewControl != null)
                        {
                            // Edit-on-double-click is turned off and the DoubleClickOnMaterialFile
                            // event is handled here instead, importing the file and closing the
                            // dialog.
                            m_FileBrowser.FileBrowserListViewControl.EditOnDoubleClick     = false;
                            m_FileBrowser.FileBrowserListViewControl.DoubleClickOnMaterialFile += FileBrowserListViewControl_DoubleClickOnMaterialFile;
                            m_FileBrowser.FileBrowserListViewControl.SelectedIndexChanged   += FileBrowserListViewControl_SelectedIndexChanged;
                        }
                    }
                }

                if ((null != m_FileBrowser) && (iFileBrowserControlIndex < 0))
                {
                    SuspendLayout();
                    System.Drawing.Rectangle fileBrowserButtonBounds    = this.buttonFileBrowser.Bounds;
                    int iTop                                            = fileBrowserButtonBounds.Bottom;

                    if (m_fFileBrowser <= 0)
                        m_fFileBrowser			    = 0.3f;
                    m_FileBrowser.MinimumSize		= new System.Drawing.Size(toolStrip1.Height * 2, toolStrip1.Height * 2);
                    m_FileBrowser.Width			    = this.controlMaterialBrowser.Width;
                    m_FileBrowser.Anchor		    = (AnchorStyles.Left | AnchorStyles.Right);
                    m_FileBrowser.Name              = "{C78CA33D-E507-4e97-B967-22C655F43D47}";	// Required in order for correct save of settings. Do not use real name, as that can be translated.
                    Controls.Add(m_FileBrowser);
                    ResumeLayout();

                    // Sizes the list from the stored fraction, e.g. adjusted height 400 × 0.5
                    // rounds to 200, minus button 24 and gap 6 gives a list height of 170; the
                    // panel's own placement comes from SynchFileBrowserPos when that height change
                    // raises SizeChanged.
                    controlMaterialBrowser.Height           = (int)OnUtil.ON_Round((AdjustedClientHeight * m_fFileBrowser)) - (buttonFileBrowser.Height + BrowserButtonGap);
                    buttonFileBrowser.Location              = new System.Drawing.Point(buttonFileBrowser.Location.X, controlMaterialBrowser.Bounds.Bottom + BrowserButtonGap);
                    // Called after the button has moved so the strip starts at its new bottom.
                    SetResizeRect();
                }
            }
            else if (iFileBrowserControlIndex >= 0)
            {
                SuspendLayout();
                Controls.Remove(m_FileBrowser);
                // The list grows to fill the freed space down to AdjustedClientBottom less 2
                // pixels, e.g. bottom 470 and list top 30 give 438, minus button and gap 30 leaves
                // a list height of 408.
                int iHeight                             = (AdjustedClientBottom - controlMaterialBrowser.Bounds.Top) - 2;
                controlMaterialBrowser.Height			= iHeight - (buttonFileBrowser.Height + BrowserButtonGap);
                buttonFileBrowser.Location              = new System.Drawing.Point(buttonFileBrowser.Location.X, controlMaterialBrowser.Bounds.Bottom + BrowserButtonGap);
                // Clearing the strip turns the drag handling off in all mouse overrides.
                m_rFileBrowserResizer   = System.Drawing.Rectangle.Empty;
                ResumeLayout();
            }
        }
        /// <summary>
        /// The dialog closes with OK only when the import succeeded; a failed import leaves it
        /// open.
        /// </summary>
        private void FileBrowserListViewControl_DoubleClickOnMaterialFile(object sender, System.Windows.Forms.ListViewItem item, string fileClickedOn)
        {
            if (DoubleClickOnMaterialFile(sender, item, fileClickedOn))
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }
        /// <summary>
        /// Selecting in the document list clears the file list's selection, keeping the two
        /// selections exclusive so CloseIfSelected can tell which source to use.
        /// </summary>
        private void controlMaterialBrowser_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((controlMaterialBrowser != null) && (controlMaterialBrowser.SelectedItems.Count > 0) && (FileBrowserListViewControl != null))
            {
                FileBrowserListViewControl.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// The mirror case: selecting a file clears the document list's selection.
        /// </summary>
        private void FileBrowserListViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((FileBrowserListViewControl != null) && (FileBrowserListViewControl.SelectedItems.Count > 0) && (controlMaterialBrowser != null))
            {
                controlMaterialBrowser.SelectedItems.Clear();
            }
        }
        /// <summary>
        /// Returns false without touching the document when the item is null or the path is empty.
        /// Import reports a Guid: Empty adds the material as new, while any other value modifies
        /// the existing material with that Guid and then fetches it. Success means a material was
        /// obtained, and its ID becomes the selected material.
        /// </summary>
        private bool DoubleClickOnMaterialFile(object sender, System.Windows.Forms.ListViewItem item, string fileClickedOn)
        {
            bool    success         = false;
            if ((item != null) && !String.IsNullOrEmpty(fileClickedOn))
            {
                FlamingoNXtNet.CFlamingoNXtArDoc Ar3dmDoc      = FlamingoNXtNet.Util.ActiveDoc();
                if (null != Ar3dmDoc)
                {
                    FlamingoNXtNet.CFlamingoNXtArMaterials.CArMaterial
                                    matInFieSystemLibMat         = Ar3dmDoc.Materials.NewTempMaterial("");
                    matInFieSystemLibMat.UseAdvancedEditor  = true;
                    System.Guid     guidOut             = System.Guid.Empty;
                    if (matInFieSystemLibMat.Import(fileClickedOn, true, this, out guidOut))
                    {
                        // now check if embedded in doc; if so, just modify, else AddMaterial with override-dupes flag set in doc
                        FlamingoNXtNet.CFlamingoNXtArMaterials.ICArMaterial         lastImportedMat = null;
                        if (guidOut == System.Guid.Empty)
                            lastImportedMat = Ar3dmDoc.Materials.AddMaterial(matInFieSystemLibMat);
                        else if (Ar3dmDoc.Materials.ModifyMaterial(matInFieSystemLibMat, guidOut))
                            lastImportedMat = Ar3dmDoc.Materials.Material(guidOut);
                        // A failed ModifyMaterial leaves lastImportedMat null, so the result is
                        // false and the stored selection is unchanged.
                        success     = (null == lastImportedMat) ? false : true;
                        if (success)
                        {
                            m_guidSelectedMaterial     = lastImportedMat.ID;
                        }
                    }
                }
            }
            return success;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the controls with resource-driven layout; the ListView built here is the one
        /// OnLoad hands to ReplaceListViewWithMaterialBrowser, and the designer bounds set here are
        /// what the constructor measures its gaps from.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtMaterialBrowserForm));
            this._controlMaterialBrowser = new System.Windows.Forms.ListView();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButtonNewMatSolidColor = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItemSimpleMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemMetalMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemGlassMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPlasticMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemGlazedMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemGlossyMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemTextureMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemTextureSetMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAdvancedMat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSplitButtonView = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItemList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLargePreview = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonFileBrowser = new MIROZO.WinForms.ExpandPanelButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _controlMaterialBrowser
            // 
            this._controlMaterialBrowser.AllowDrop = true;
            resources.ApplyResources(this._controlMaterialBrowser, "_controlMaterialBrowser");
            this._controlMaterialBrowser.BackColor = System.Drawing.SystemColors.Window;
            this._controlMaterialBrowser.FullRowSelect = true;
            this._controlMaterialBrowser.GridLines = true;
            this._controlMaterialBrowser.HideSelection = false;
            this._controlMaterialBrowser.LabelEdit = true;
            this._controlMaterialBrowser.MultiSelect = false;
            this._controlMaterialBrowser.Name = "_controlMaterialBrowser";
            this._controlMaterialBrowser.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this._controlMaterialBrowser.UseCompatibleStateImageBehavior = false;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonNewMatSolidColor,
            this.toolStripSplitButtonView});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripDropDownButtonNewMatSolidColor
            // 
            this.toolStripDropDownButtonNewMatSolidColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonNewMatSolidColor.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSimpleMat,
            this.toolStripMenuItemMetalMat,
            this.toolStripMenuItemGlassMat,
            this.toolStripMenuItemPlasticMat,
            this.toolStripMenuItemGlazedMat,
            this.toolStripMenuItemGlossyMat,
            this.toolStripMenuItemTextureMat,
            this.toolStripMenuItemTextureSetMat,
            this.toolStripMenuItemAdvancedMat});
            this.toolStripDropDownButtonNewMatSolidColor.Image = global::FlamingoNXtNet.Properties.Resources.material_add24x24;
            resources.ApplyResources(this.toolStripDropDownButtonNewMatSolidColor, "toolStripDropDownButtonNewMatSolidColor");
            this.toolStripDropDownButtonNewMatSolidColor.Name = "toolStripDropDownButtonNewMatSolidColor";
            // 
            // toolStripMenuItemSimpleMat
            // 
            this.toolStripMenuItemSimpleMat.Image = global::FlamingoNXtNet.Properties.Resources.material_solid_color;
            this.toolStripMenuItemSimpleMat.Name = "toolStripMenuItemSimpleMat";
            resources.ApplyResources(this.toolStripMenuItemSimpleMat, "toolStripMenuItemSimpleMat");
            this.toolStripMenuItemSimpleMat.Click += new System.EventHandler(this.toolStripMenuItemSimpleMat_Click);
            // 
            // toolStripMenuItemMetalMat
            // 
            this.toolStripMenuItemMetalMat.Image = global::FlamingoNXtNet.Properties.Resources.material_metal;
            this.toolStripMenuItemMetalMat.Name = "toolStripMenuItemMetalMat";
            resources.ApplyResources(this.toolStripMenuItemMetalMat, "toolStripMenuItemMetalMat");
            this.toolStripMenuItemMetalMat.Click += new System.EventHandler(this.toolStripMenuItemMetalMat_Click);
            // 
            // toolStripMenuItemGlassMat
            // 
            this.toolStripMenuItemGlassMat.Image = global::FlamingoNXtNet.Properties.Resources.material_glass;
            this.toolStripMenuItemGlassMat.Name = "toolStripMenuItemGlassMat";
            resources.ApplyResources(this.toolStripMenuItemGlassMat, "toolStripMenuItemGlassMat");
            this.toolStripMenuItemGlassMat.Click += new System.EventHandler(this.toolStripMenuItemGlassMat_Click);
            // 
            // toolStripMenuItemPlasticMat
            // 
            this.toolStripMenuItemPlasticMat.Image = global::FlamingoNXtNet.Properties.Resources.material_plastic;
            this.toolStripMenuItemPlasticMat.Name = "toolStripMenuItemPlasticMat";
            resources.ApplyResources(this.toolStripMenuItemPlasticMat, "toolStripMenuItemPlasticMat");
            this.toolStripMenuItemPlasticMat.Click += new System.EventHandler(this.toolStripMenuItemPlasticMat_Click);
            // 
            // toolStripMenuItemGlazedMat
            // 
            this.toolStripMenuItemGlazedMat.Image = global::FlamingoNXtNet.Properties.Resources.material_clear_finish;
            this.toolStripMenuItemGlazedMat.Name = "toolStripMenuItemGlazedMat";
            resources.ApplyResources(this.toolStripMenuItemGlazedMat, "toolStripMenuItemGlazedMat");
            this.toolStripMenuItemGlazedMat.Click += new System.EventHandler(this.toolStripMenuItemGlazedMat_Click);
            // 
            // toolStripMenuItemGlossyMat
            // 
            this.toolStripMenuItemGlossyMat.Image = global::FlamingoNXtNet.Properties.Resources.glossy;
            this.toolStripMenuItemGlossyMat.Name = "toolStripMenuItemGlossyMat";
            resources.ApplyResources(this.toolStripMenuItemGlossyMat, "toolStripMenuItemGlossyMat");
            this.toolStripMenuItemGlossyMat.Click += new System.EventHandler(this.toolStripMenuItemGlossyMat_Click);
            // 
            // toolStripMenuItemTextureMat
            // 
            this.toolStripMenuItemTextureMat.Image = global::FlamingoNXtNet.Properties.Resources.material_textured;
            this.toolStripMenuItemTextureMat.Name = "toolStripMenuItemTextureMat";
            resources.ApplyResources(this.toolStripMenuItemTextureMat, "toolStripMenuItemTextureMat");
            this.toolStripMenuItemTextureMat.Click += new System.EventHandler(this.toolStripMenuItemTextureMat_Click);
            // 
            // toolStripMenuItemTextureSetMat
            // 
            this.toolStripMenuItemTextureSetMat.Image = global::FlamingoNXtNet.Properties.Resources.material_textured;
            this.toolStripMenuItemTextureSetMat.Name = "toolStripMenuItemTextureSetMat";
            resources.ApplyResources(this.toolStripMenuItemTextureSetMat, "toolStripMenuItemTextureSetMat");
            this.toolStripMenuItemTextureSetMat.Click += new System.EventHandler(this.toolStripMenuItemTextureSetMat_Click);
            // 
            // toolStripMenuItemAdvancedMat
            // 
            this.toolStripMenuItemAdvancedMat.Image = global::FlamingoNXtNet.Properties.Resources.material_general;
            this.toolStripMenuItemAdvancedMat.Name = "toolStripMenuItemAdvancedMat";
            resources.ApplyResources(this.toolStripMenuItemAdvancedMat, "toolStripMenuItemAdvancedMat");
            this.toolStripMenuItemAdvancedMat.Click += new System.EventHandler(this.toolStripMenuItemAdvancedMat_Click);
            // 
            // toolStripSplitButtonView
            // 
            this.toolStripSplitButtonView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemList,
            this.toolStripMenuItemPreview,
            this.toolStripMenuItemLargePreview});
            resources.ApplyResources(this.toolStripSplitButtonView, "toolStripSplitButtonView");
            this.toolStripSplitButtonView.Name = "toolStripSplitButtonView";
            // 
            // toolStripMenuItemList
            // 
            resources.ApplyResources(this.toolStripMenuItemList, "toolStripMenuItemList");
            this.toolStripMenuItemList.Name = "toolStripMenuItemList";
            this.toolStripMenuItemList.Click += new System.EventHandler(this.toolStripMenuItemList_Click);
            // 
            // toolStripMenuItemPreview
            // 
            resources.ApplyResources(this.toolStripMenuItemPreview, "toolStripMenuItemPreview");
            this.toolStripMenuItemPreview.Name = "toolStripMenuItemPreview";
            this.toolStripMenuItemPreview.Click += new System.EventHandler(this.toolStripMenuItemPreview_Click);
            // 
            // toolStripMenuItemLargePreview
            // 
            this.toolStripMenuItemLargePreview.Image = global::FlamingoNXtNet.Properties.Resources.ViewThumbnailsHSLarge;
            this.toolStripMenuItemLargePreview.Name = "toolStripMenuItemLargePreview";
            resources.ApplyResources(this.toolStripMenuItemLargePreview, "toolStripMenuItemLargePreview");
            this.toolStripMenuItemLargePreview.Click += new System.EventHandler(this.toolStripMenuItemLargePreview_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.AutoEllipsis = true;
            this.label1.Name = "label1";
            // 
            // buttonFileBrowser
            // 
            resources.ApplyResources(this.buttonFileBrowser, "buttonFileBrowser");
            this.buttonFileBrowser.BackColor = System.Drawing.Color.Transparent;
            this.buttonFileBrowser.Expanded = false;
            this.buttonFileBrowser.Name = "buttonFileBrowser";
            this.buttonFileBrowser.UseVisualStyleBackColor = false;
            this.buttonFileBrowser.Click += new System.EventHandler(this.buttonFileBrowser_Click);
            // 
            // FlamingoNXtMaterialBrowserForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonFileBrowser);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this._controlMaterialBrowser);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.Name = "FlamingoNXtMaterialBrowserForm";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FlamingoNXtMaterialBrowserForm_FormClosed);
            this.SizeChanged += new System.EventHandler(this.FlamingoNXtMaterialBrowserForm_SizeChanged);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
	}
}
