/*
 * Edits a textured material in a modal dialog: one image map, its tile width and height, tile
 * mirroring, highlight intensity and shininess, and the link or embed style. The constructor
 * copies the material's first image into a working image. Each handler edits either that image or
 * the material, then writes the image back into slot 0 and re-renders the preview control, so the
 * material changes while the dialog is open. The flag m_bOnChangeEnabled is shared by all handlers
 * and stops re-entry while one control updates its sibling. OK waits for the preview to finish
 * more than two passes, or for 5000 ms, then stores the preview bitmap as the thumbnail.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
	/// <summary>
	/// Dialog for a material with one texture. The caller reads DialogResult and ShowAdvancedForm()
	/// after the dialog closes.
	/// </summary>
	public class FlamingoNXtMaterialEditorSimpleTexturedForm : Form
	{
		/// <summary>
		/// Both components are added to the components container, so Dispose releases them with the
		/// designer-created timer, tooltip and menu.
		/// </summary>
		private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
		private Rhino.UI.Help.HelpComponent m_HelpComponent;

		/// <summary>
		/// The material being edited. Preview and handlers write to this same instance, so edits
		/// reach it before OK is pressed.
		/// </summary>
		protected CFlamingoNXtArMaterials.CArMaterial m_material;
		protected FlamingoNXtEditMaterialNameHelper m_EditMaterialName;
		protected FlamingoNXtImageMapButton buttonImageMap;
		/// <summary>
		/// Working copy of image slot 0. Tile, mirror, lock and link edits go here, and SetImage
		/// pushes it back into the material.
		/// </summary>
		protected TallaVel.MArMaterialImage m_MaterialImage;
		
		protected FlamingoNXtMaterialPreviewControl controlPreviewImage;
		/// <summary>
		/// Divisor from stored tile size to displayed size. For example, TileX 10 with scale 2
		/// shows as 5. It stays 1 when there is no active document.
		/// </summary>
		protected float m_Scale = 1.0f;

		/// <summary>
		/// While false, every change handler returns at once. It is false during construction, and
		/// briefly inside handlers that set a sibling control, so that setting the control does not
		/// write back.
		/// </summary>
		protected bool m_bOnChangeEnabled;	

		protected bool m_bShowAdvancedForm;
		/// <summary>
		/// While false, the next FormClosing is cancelled and the flag is reset to true, so only
		/// one close attempt is swallowed.
		/// </summary>
		private bool m_bOkToClose = true;
		/// <summary>
		/// Environment.TickCount taken when OK starts waiting. The timer measures its 5000 ms limit
		/// from here.
		/// </summary>
		private int m_iTimerStart;

		private System.ComponentModel.IContainer components;
		private Button buttonOK;
		private Button buttonCancel;
		private Button buttonHelp;
		private Button buttonAdvanced;
		private Label labelName;
		private TextBox textBoxName;
		private TextBox textBoxFileName;
		private Button buttonBrowse;
		private Button buttonBitmap;
		private Button buttonPreview;
		private Label labelImageSize;
		private MIROZO.WinForms.RMAUISeparatorLabel labelTiles;
		private Label labelWidth;
		private Label labelHeight;
		private CheckBox checkBoxMirrorTiles;
		private MIROZO.WinForms.RMAUINumericUpDown numericUpDownWidth;
		private MIROZO.WinForms.RMAUINumericUpDown numericUpDownHeight;
		private MIROZO.WinForms.RMAUINumericUpDown numericUpDownShininess;
		private MIROZO.WinForms.RMAUINumericUpDown numericUpDownIntensity;
		private Label labelShininess;
		private Label labelIntensity;
		private ToolTip toolTip1;
		private MIROZO.WinForms.LockCheckBox buttonLock;
		private TrackBar trackBarIntensity;
		private TrackBar trackBarShininess;
		private ComboBox comboBoxLinkStyle;
		private Timer timerOkayToClose;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem toolStripMenuItemExtractBitmap;
		private Label labelDisplayImageSizeDontLocalize;

		// Required by the Windows Form Designer
		private FlamingoNXtMaterialEditorSimpleTexturedForm()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Change handling stays disabled until every control holds the material's values. Only
		/// then is it turned on, so initialising the controls does not write back to the material.
		/// </summary>
		public FlamingoNXtMaterialEditorSimpleTexturedForm(ref CFlamingoNXtArMaterials.CArMaterial material)
		{
			m_material = material;

			m_bOnChangeEnabled = false;

			// Scale
			if (Util.ActiveDoc() != null)
				m_Scale = (float)Util.ActiveDoc().GetRhinoDocScale(true);

			// Material returns m_material, so this checks the argument just stored.
			if (Material == null)
				throw new Exception(Localization.LocalizeString("Simple Textured Material Form must be passed a valid material pointer", 495));

			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// The helper is bound to textBoxName. buttonOK_Click calls its ApplyChanges before
			// closing.
			m_EditMaterialName = new FlamingoNXtEditMaterialNameHelper(ref material, ref textBoxName);

			// Uses a copy built from slot 0 when that slot holds an image, otherwise an empty
			// image. After this, MaterialImage is never null.
			if (material.ImageExists(0) && material.GetImage(0) != null)
				m_MaterialImage = new TallaVel.MArMaterialImage(material.GetImage(0));
			else
				m_MaterialImage = new TallaVel.MArMaterialImage();

			// The designer's placeholder button is replaced at run time by the image map button,
			// wired to the file name box and browse button. The preview placeholder is replaced
			// the same way below.
			buttonImageMap = FlamingoNXtImageMapButton.ReplaceControl(Controls, buttonBitmap, "buttonImageMap");
			buttonImageMap.InitImageMapButton(
				false,
				true,
				null,
				null,
				null,
				textBoxFileName,
				buttonBrowse,
				toolTip1,
				labelDisplayImageSizeDontLocalize);

			// A local variable is needed because a property cannot be passed by ref.
			TallaVel.MArImageMap imageMap = MaterialImage;
			buttonImageMap.SetImageMap(ref imageMap);
			buttonImageMap.BrowseFileNameChanged += new EventHandler(buttonImageMap_BrowseFileNameChanged);

			buttonLock.Checked = this.MaterialImage.LockAspectRatio;

			InitTileControls();

			checkBoxMirrorTiles.Checked = MaterialImage.MirrorTilesOn;

			Util.InitNumericUpDownControl(numericUpDownIntensity, 0.0f, 1.0f, Material.HighlightIntensity);
			// The track bar works in hundredths, so an intensity of 0.37 gives position 37.
			Util.InitTrackBarControl(trackBarIntensity, 0, 100, MIROZO.OpenNURBS.OnUtil.ON_Round(Material.HighlightIntensity * 100.0f));

			Util.InitNumericUpDownControl(numericUpDownShininess, 0.0f, 1.0f, Material.Shininess);
			Util.InitTrackBarControl(trackBarShininess, 0, 100, MIROZO.OpenNURBS.OnUtil.ON_Round(Material.Shininess * 100.0f));

			EnableShininessControls();

			// Items are added in the order Linked, Embedded, Linked and embedded, matching indexes
			// 0, 1 and 2 below. Since there is no "neither" item, that case selects -1 (nothing),
			// and UpdateLockAspectRatio then leaves Linked and Embedded unchanged.
			comboBoxLinkStyle.Items.Add(new LinkStyleComboBoxItem(true, false));
			comboBoxLinkStyle.Items.Add(new LinkStyleComboBoxItem(false, true));
			comboBoxLinkStyle.Items.Add(new LinkStyleComboBoxItem(true, true));
			if (MaterialImage == null)
				comboBoxLinkStyle.SelectedIndex = 0;
			else if (MaterialImage.Linked && MaterialImage.Embedded)
				comboBoxLinkStyle.SelectedIndex = 2;
			else if (MaterialImage.Linked)
				comboBoxLinkStyle.SelectedIndex = 0;
			else if (MaterialImage.Embedded)
				comboBoxLinkStyle.SelectedIndex = 1;
			else
				comboBoxLinkStyle.SelectedIndex = -1;

			controlPreviewImage = new FlamingoNXtMaterialPreviewControl();
			controlPreviewImage.ReplaceControl(Controls, buttonPreview, controlPreviewImage, "controlPreviewImage");

			controlPreviewImage.Init(ref m_material);
			// Rendering starts here. OK and the timer later read PassesCompleted from this
			// control.
			controlPreviewImage.Start();

			m_bOnChangeEnabled = true;

			// Setup stuff
			if (components == null)
				components = new System.ComponentModel.Container();
			m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
			m_SetUpComponent.AttachedToForm = this;

			m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_TEXTURED_MATERIAL_EDITOR"/*not localized*/, true/*wants help button*/, components);
			m_HelpComponent.AddHelpRequest(buttonBitmap, "TEXTURED_MATERIAL_EDITOR_BITMAP"/*not localized*/);
			m_HelpComponent.AddHelpRequest(buttonPreview, "TEXTURED_MATERIAL_EDITOR_PREVIEW"/*not localized*/);
			m_HelpComponent.AddHelpRequest(numericUpDownWidth, "TEXTURED_MATERIAL_EDITOR_TILES"/*not localized*/);
			m_HelpComponent.AddHelpRequest(numericUpDownHeight, "TEXTURED_MATERIAL_EDITOR_TILES"/*not localized*/);
			m_HelpComponent.AddHelpRequest(buttonLock, "TEXTURED_MATERIAL_EDITOR_TILES"/*not localized*/);
			m_HelpComponent.AddHelpRequest(checkBoxMirrorTiles, "TEXTURED_MATERIAL_EDITOR_TILES"/*not localized*/);
			m_HelpComponent.AddHelpRequest(numericUpDownIntensity, "TEXTURED_MATERIAL_EDITOR_INTENSITY"/*not localized*/);
			m_HelpComponent.AddHelpRequest(trackBarIntensity, "TEXTURED_MATERIAL_EDITOR_INTENSITY"/*not localized*/);
			m_HelpComponent.AddHelpRequest(numericUpDownShininess, "TEXTURED_MATERIAL_EDITOR_SHARPNESS"/*not localized*/);
			m_HelpComponent.AddHelpRequest(trackBarShininess, "TEXTURED_MATERIAL_EDITOR_SHARPNESS"/*not localized*/);
			m_HelpComponent.AddHelpRequest(comboBoxLinkStyle, "TEXTURED_MATERIAL_EDITOR_LINK_STYLE"/*not localized*/);
			m_HelpComponent.AddHelpRequest(buttonAdvanced, "TEXTURED_MATERIAL_EDITOR_ADVANCED"/*not localized*/);
		}

		/// <summary>
		/// Fills the width and height boxes from MaterialImage without changing the image. With the
		/// aspect ratio locked, height is derived from TileX. For example, TileX 4 on a 200x100
		/// image gives a height of 2, shown as 2 / m_Scale.
		/// </summary>
		protected void InitTileControls()
		{
			Util.InitNumericUpDownControl(numericUpDownWidth, 0.0f, Util.MaxFloat, MaterialImage.TileX / m_Scale);

			float fInitHeight = MaterialImage.TileY;

			if (MaterialImage.LockAspectRatio)
				fInitHeight = MaterialImage.TileX * ((float) MaterialImage.Height/(float) MaterialImage.Width);

			Util.InitNumericUpDownControl(numericUpDownHeight, 0.0f, Util.MaxFloat, fInitHeight / m_Scale);
		}

		protected override void OnLoad(EventArgs e)
		{
			// The label text is saved before base.OnLoad and LoadOutsideDesigner, and restored
			// after them, so the label keeps its designer text through loading.
			string sSizeOfLabelDisplayImageSize = labelDisplayImageSizeDontLocalize.Text; // Can't localize the size
			base.OnLoad(e);
			if (!DesignMode)
				LoadOutsideDesigner();
			labelDisplayImageSizeDontLocalize.Text = sSizeOfLabelDisplayImageSize;
		}

		protected void LoadOutsideDesigner()
		{
			Util.LocalizeToolStripItemCollection(this, contextMenuStrip1.Items);

			// The designer attached this menu to buttonBitmap, which was replaced, so the
			// replacement button is given the menu here.
			buttonImageMap.ContextMenuStrip = contextMenuStrip1;
		}

		/// <summary>
		/// After a new file is chosen, the tile boxes are refilled from the image with handlers
		/// disabled. The preview is updated once handlers are enabled again.
		/// </summary>
		private void buttonImageMap_BrowseFileNameChanged(object sender, EventArgs e)
		{
			if (m_bOnChangeEnabled)
			{
				// Do not respond while all this is happening
				m_bOnChangeEnabled = false;

				InitTileControls();

				// Now it's ok
				m_bOnChangeEnabled = true;

				UpdatePreviewImage();
			}
		}

		public TallaVel.MArMaterialImage MaterialImage
		{ get { return m_MaterialImage; } }

		public CFlamingoNXtArMaterials.CArMaterial Material
		{ get { return m_material; } }

		/// <summary>
		/// Combo entry for one link and embed pair. ToString supplies the localised text the combo
		/// shows.
		/// </summary>
		internal class LinkStyleComboBoxItem
		{
			bool m_bEmbeded;
			bool m_bLinked = true;

			public LinkStyleComboBoxItem(bool bLinked, bool bEmbeded)
			{
				m_bLinked = bLinked;
				m_bEmbeded = bEmbeded;
			}

			public override string ToString()
			{
				if (m_bLinked && m_bEmbeded)
					return Localization.LocalizeString("Linked and embedded", 496);
				if (m_bEmbeded)
					return Localization.LocalizeString("Embedded", 497);
				if (m_bLinked)
					return Localization.LocalizeString("Linked", 498);
				return Localization.LocalizeString("Not linked or embedded", 499);
			}

			public bool Linked
			{ get { return m_bLinked; } }

			public bool Embeded
			{ get { return m_bEmbeded; } }
		}

		/// <summary>
		/// True only after the Advanced button closed the dialog.
		/// </summary>
		public bool ShowAdvancedForm()
		{
			return m_bShowAdvancedForm;
		}

		private void EnableShininessControls()
		{
			bool bEnableControls = Material.HighlightIntensity > 0.0f;
			labelShininess.Enabled = bEnableControls;
			numericUpDownShininess.Enabled = bEnableControls;
			trackBarShininess.Enabled = bEnableControls;
		}

		/// <summary>
		/// Writes the working image into slot 0 before re-rendering, so the preview shows the
		/// current tile and link settings.
		/// </summary>
		private void UpdatePreviewImage()
		{
			Material.SetImage(0, MaterialImage);
			controlPreviewImage.ReRender(m_material);
		}

		private void numericUpDownWidth_ValueChanged(object sender, EventArgs e)
		{
			if (m_bOnChangeEnabled)
			{
				// Do not respond while all this is happening
				m_bOnChangeEnabled = false;

				// Converts the displayed value to a stored one, never below the box minimum. For
				// example, 2.5 at scale 10 gives 25. With the lock on, a 300x150 image gives TileY
				// 12.5, shown in the height box as 1.25.
				float zValue = Math.Max(decimal.ToSingle(numericUpDownWidth.Minimum), decimal.ToSingle(numericUpDownWidth.Value) * m_Scale);
				if (buttonLock.Checked == true)
				{
					MaterialImage.TileY = Math.Max(decimal.ToSingle(numericUpDownHeight.Minimum), zValue * ((float) MaterialImage.Height/(float) MaterialImage.Width));
					Util.InitNumericUpDownControl(numericUpDownHeight, 0.0f, Util.MaxFloat, MaterialImage.TileY / m_Scale);
				}
				MaterialImage.TileX = zValue;

				// Now it's ok
				m_bOnChangeEnabled = true;

				UpdatePreviewImage();
			}
		}

		private void numericUpDownHeight_ValueChanged(object sender, EventArgs e)
		{
			if (m_bOnChangeEnabled)
			{
				// Do not respond while all this is happening
				m_bOnChangeEnabled = false;

				float zValue = Math.Max(decimal.ToSingle(numericUpDownHeight.Minimum), decimal.ToSingle(numericUpDownHeight.Value) * m_Scale);

				if (buttonLock.Checked == true)
				{
					// Inverse of the width handler: TileX = TileY × width / height.
					MaterialImage.TileX = Math.Max(decimal.ToSingle(numericUpDownWidth.Minimum), zValue * ((float) MaterialImage.Width/(float) MaterialImage.Height));
					Util.InitNumericUpDownControl(numericUpDownWidth, 0.0f, Util.MaxFloat, MaterialImage.TileX / m_Scale);
				}
				MaterialImage.TileY = zValue;

				// Now it's ok
				m_bOnChangeEnabled = true;

				UpdatePreviewImage();
			}
		}
		
		private void checkBoxMirrorTiles_CheckedChanged(object sender, EventArgs e)
		{
			if (m_bOnChangeEnabled)
			{
				// No sibling control needs updating, so the guard is not cleared here.
				MaterialImage.MirrorTilesOn = checkBoxMirrorTiles.Checked;

				UpdatePreviewImage();
			}
		}

		private void numericUpDownIntensity_ValueChanged(object sender, EventArgs e)
		{
			if (m_bOnChangeEnabled)
			{
				// Do not respond while all this is happening
				m_bOnChangeEnabled = false;

				// Sync
				Material.HighlightIntensity = decimal.ToSingle(numericUpDownIntensity.Value);
				// Clamped to 0..100, because TrackBar.Value throws outside its range.
				trackBarIntensity.Value = Math.Max(0, Math.Min(100, MIROZO.OpenNURBS.OnUtil.ON_Round(Material.HighlightIntensity * 100.0f)));

				EnableShininessControls();

				// Now it's ok
				m_bOnChangeEnabled = true;

				UpdatePreviewImage();
			}
		}

		private void trackBarIntensity_Scroll(object sender, EventArgs e)
		{
			if (m_bOnChangeEnabled)
			{
				// Do not respond while all this is happening
				m_bOnChangeEnabled = false;

				// Sync
				Material.HighlightIntensity = trackBarIntensity.Value * 0.01f;
				numericUpDownIntensity.Value = Util.ClampDecimal(Material.HighlightIntensity);

				// Shininess controls are disabled whenever intensity reaches 0.
				EnableShininessControls();

				// Now it's ok
				m_bOnChangeEnabled = true;

				UpdatePreviewImage();
			}
		}

		private void numericUpDownShininess_ValueChanged(object sender, EventArgs e)
		{
			if (m_bOnChangeEnabled)
			{
				// Do not respond while all this is happening
				m_bOnChangeEnabled = false;

				// Sync
				Material.Shininess = decimal.ToSingle(numericUpDownShininess.Value);
				trackBarShininess.Value = Math.Max(0, Math.Min(100, MIROZO.OpenNURBS.OnUtil.ON_Round(Material.Shininess * 100.0f)));

				// Now it's ok
				m_bOnChangeEnabled = true;

				UpdatePreviewImage();
			}
		}

		private void trackBarShininess_Scroll(object sender, EventArgs e)
		{
			if (m_bOnChangeEnabled)
			{
				// Do not respond while all this is happening
				m_bOnChangeEnabled = false;

				// Sync
				Material.Shininess = trackBarShininess.Value * 0.01f;
				numericUpDownShininess.Value = Util.ClampDecimal(Material.Shininess);

				// Now it's ok
				m_bOnChangeEnabled = true;

				UpdatePreviewImage();
			}
		}

		/// <summary>
		/// The name is taken from the text box without going through ApplyChanges, and no thumbnail
		/// is captured. Because m_bOkToClose is true, FormClosing still stops the preview.
		/// </summary>
		private void buttonAdvanced_Click(object sender, EventArgs e)
		{
			m_bShowAdvancedForm = true;
			Material.Name = textBoxName.Text;
			UpdateLockAspectRatio();
			DialogResult = DialogResult.OK;
			m_bOkToClose = true;
			this.Close();
		}

		/// <summary>
		/// Does nothing while the wait timer is already running or the name is rejected. If the
		/// preview has done more than two passes, the dialog closes at once; otherwise it waits for
		/// the timer.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			m_bOkToClose = false;
			if (timerOkayToClose.Enabled == false && m_EditMaterialName.ApplyChanges())
			{
				UpdateLockAspectRatio();

				if (controlPreviewImage.PassesCompleted > 2)
				{
					controlPreviewImage.Stop();
					Material.ThumbnailImage = controlPreviewImage.GetPreviewBitmap();
					m_bOkToClose = true;
					DialogResult = DialogResult.OK;
					this.Close();
				}
				else
				{
					// Disabling the form blocks any input while the timer waits for the preview.
					Enabled = false;
					Cursor.Current = Cursors.WaitCursor;
					m_iTimerStart = Environment.TickCount;
					timerOkayToClose.Enabled = true;
					timerOkayToClose.Start();
				}
			}
		}

		/// <summary>
		/// Copies the lock state and the chosen link style into the working image. It reloads the
		/// image from MapName, or from the material name when MapName is empty, if that file
		/// exists. Then it stores the image in slot 0.
		/// </summary>
		private void UpdateLockAspectRatio()
		{
			if (MaterialImage != null)
			{
				MaterialImage.LockAspectRatio = buttonLock.Checked;

				LinkStyleComboBoxItem lsTag = comboBoxLinkStyle.SelectedItem as LinkStyleComboBoxItem;
				if (lsTag != null)
				{
					MaterialImage.Linked = lsTag.Linked;
					MaterialImage.Embedded = lsTag.Embeded;

					string sFileName = MaterialImage.MapName;
					if (string.IsNullOrEmpty(sFileName))
						sFileName = Material.Name;
					if (!string.IsNullOrEmpty(sFileName) && System.IO.File.Exists(sFileName))
						MaterialImage.Init(sFileName);
				}
				Material.SetImage(0, MaterialImage);
			}
		}

		/// <summary>
		/// Stops rendering before closing. Edits already written to Material by UpdatePreviewImage
		/// are not undone here.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			controlPreviewImage.Stop();
			DialogResult = DialogResult.Cancel;
			m_bOkToClose = true;
			this.Close();
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
		}

		private void FlamingoNXtMaterialEditorSimpleTexturedForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Reached with the flag true for Cancel, Advanced, OK and the title bar close. The
			// preview is stopped in each case.
			if (m_bOkToClose)
			{
				// shut down that preview
				controlPreviewImage.Stop();
			}
			else
			{
				m_bOkToClose = true;
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Closes once the preview exceeds two passes or 5000 ms have passed. For example, a start
		/// at 10000 and a tick at 15200 gives 5200, so the dialog closes with whatever the preview
		/// has rendered so far.
		/// </summary>
		private void timerOkayToClose_Tick(object sender, EventArgs e)
		{
			int iTicks = Environment.TickCount;
			if (controlPreviewImage.PassesCompleted > 2 || iTicks - m_iTimerStart > 5000)
			{
				timerOkayToClose.Enabled = false;
				timerOkayToClose.Stop();

				Cursor.Current = Cursors.Default;

				controlPreviewImage.Stop();
				Material.ThumbnailImage = controlPreviewImage.GetPreviewBitmap();
				m_bOkToClose = true;
				DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Enables extraction only when image slot 0 of the material exists and is embedded. It
		/// reads the material's slot, which UpdatePreviewImage keeps equal to the working image.
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			bool bBitmapExists = false;
			if (Material != null && Material.ImageExists(0))
			{
				TallaVel.MArMaterialImage materialImage = Material.GetImage(0);
				bBitmapExists = materialImage != null && materialImage.Embedded;
			}
			toolStripMenuItemExtractBitmap.Enabled = bBitmapExists;
		}

		/// <summary>
		/// The save dialog starts from the image's Name. The bitmap is read from MapName and saved
		/// to the chosen path. Any exception is printed, not rethrown.
		/// </summary>
		private void toolStripMenuItemExtractBitmap_Click(object sender, EventArgs e)
		{
			if (Material != null && Material.ImageExists(0))
			{
				TallaVel.MArMaterialImage materialImage = Material.GetImage(0);
				if (materialImage != null && materialImage.Embedded)
				{
					string sFilename = materialImage.Name;
					if (Util.GetBitmapSaveFileDialog(this, ref sFilename))
					{
						try
						{
							using (Bitmap image = System.Drawing.Image.FromFile(materialImage.MapName) as System.Drawing.Bitmap)
							{
								if (image != null)
									Util.SaveBitmap(image, sFilename);
							}
						}
						catch(Exception ex)
						{
							Util.PrintExceptionMessage(ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container holds the timer, tooltip, context menu, setup component and help
			// component.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtMaterialEditorSimpleTexturedForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonAdvanced = new System.Windows.Forms.Button();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.textBoxFileName = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonBitmap = new System.Windows.Forms.Button();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemExtractBitmap = new System.Windows.Forms.ToolStripMenuItem();
			this.buttonPreview = new System.Windows.Forms.Button();
			this.labelImageSize = new System.Windows.Forms.Label();
			this.labelTiles = new MIROZO.WinForms.RMAUISeparatorLabel();
			this.labelWidth = new System.Windows.Forms.Label();
			this.labelHeight = new System.Windows.Forms.Label();
			this.checkBoxMirrorTiles = new System.Windows.Forms.CheckBox();
			this.numericUpDownWidth = new MIROZO.WinForms.RMAUINumericUpDown();
			this.numericUpDownHeight = new MIROZO.WinForms.RMAUINumericUpDown();
			this.numericUpDownShininess = new MIROZO.WinForms.RMAUINumericUpDown();
			this.numericUpDownIntensity = new MIROZO.WinForms.RMAUINumericUpDown();
			this.labelShininess = new System.Windows.Forms.Label();
			this.labelIntensity = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.trackBarIntensity = new System.Windows.Forms.TrackBar();
			this.trackBarShininess = new System.Windows.Forms.TrackBar();
			this.buttonLock = new MIROZO.WinForms.LockCheckBox();
			this.comboBoxLinkStyle = new System.Windows.Forms.ComboBox();
			this.timerOkayToClose = new System.Windows.Forms.Timer(this.components);
			this.labelDisplayImageSizeDontLocalize = new System.Windows.Forms.Label();
			this.contextMenuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownShininess)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntensity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarIntensity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarShininess)).BeginInit();
			this.SuspendLayout();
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
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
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
			// buttonAdvanced
			// 
			resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
			this.buttonAdvanced.Name = "buttonAdvanced";
			this.buttonAdvanced.UseVisualStyleBackColor = true;
			this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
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
			// textBoxFileName
			// 
			resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
			this.textBoxFileName.Name = "textBoxFileName";
			this.textBoxFileName.ReadOnly = true;
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			// 
			// buttonBitmap
			// 
			this.buttonBitmap.ContextMenuStrip = this.contextMenuStrip1;
			resources.ApplyResources(this.buttonBitmap, "buttonBitmap");
			this.buttonBitmap.Name = "buttonBitmap";
			this.buttonBitmap.UseVisualStyleBackColor = true;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemExtractBitmap});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// toolStripMenuItemExtractBitmap
			// 
			this.toolStripMenuItemExtractBitmap.Image = global::FlamingoNXtNet.Properties.Resources.FileExport;
			this.toolStripMenuItemExtractBitmap.Name = "toolStripMenuItemExtractBitmap";
			resources.ApplyResources(this.toolStripMenuItemExtractBitmap, "toolStripMenuItemExtractBitmap");
			this.toolStripMenuItemExtractBitmap.Click += new System.EventHandler(this.toolStripMenuItemExtractBitmap_Click);
			// 
			// buttonPreview
			// 
			resources.ApplyResources(this.buttonPreview, "buttonPreview");
			this.buttonPreview.Name = "buttonPreview";
			this.buttonPreview.UseVisualStyleBackColor = true;
			// 
			// labelImageSize
			// 
			resources.ApplyResources(this.labelImageSize, "labelImageSize");
			this.labelImageSize.Name = "labelImageSize";
			// 
			// labelTiles
			// 
			resources.ApplyResources(this.labelTiles, "labelTiles");
			this.labelTiles.Name = "labelTiles";
			this.labelTiles.RMAUI_UseSpecialColor = false;
			// 
			// labelWidth
			// 
			resources.ApplyResources(this.labelWidth, "labelWidth");
			this.labelWidth.Name = "labelWidth";
			// 
			// labelHeight
			// 
			resources.ApplyResources(this.labelHeight, "labelHeight");
			this.labelHeight.Name = "labelHeight";
			// 
			// checkBoxMirrorTiles
			// 
			resources.ApplyResources(this.checkBoxMirrorTiles, "checkBoxMirrorTiles");
			this.checkBoxMirrorTiles.Name = "checkBoxMirrorTiles";
			this.checkBoxMirrorTiles.UseVisualStyleBackColor = true;
			this.checkBoxMirrorTiles.CheckedChanged += new System.EventHandler(this.checkBoxMirrorTiles_CheckedChanged);
			// 
			// numericUpDownWidth
			// 
			this.numericUpDownWidth.DecimalPlaces = 3;
			this.numericUpDownWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			resources.ApplyResources(this.numericUpDownWidth, "numericUpDownWidth");
			this.numericUpDownWidth.Maximum = new decimal(new int[] {
            1215752182,
            23,
            0,
            65536});
			this.numericUpDownWidth.Name = "numericUpDownWidth";
			this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
			// 
			// numericUpDownHeight
			// 
			this.numericUpDownHeight.DecimalPlaces = 3;
			this.numericUpDownHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			resources.ApplyResources(this.numericUpDownHeight, "numericUpDownHeight");
			this.numericUpDownHeight.Maximum = new decimal(new int[] {
            1215752182,
            23,
            0,
            65536});
			this.numericUpDownHeight.Name = "numericUpDownHeight";
			this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.numericUpDownHeight_ValueChanged);
			// 
			// numericUpDownShininess
			// 
			this.numericUpDownShininess.DecimalPlaces = 3;
			this.numericUpDownShininess.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			resources.ApplyResources(this.numericUpDownShininess, "numericUpDownShininess");
			this.numericUpDownShininess.Maximum = new decimal(new int[] {
            1215752182,
            23,
            0,
            65536});
			this.numericUpDownShininess.Name = "numericUpDownShininess";
			this.numericUpDownShininess.ValueChanged += new System.EventHandler(this.numericUpDownShininess_ValueChanged);
			// 
			// numericUpDownIntensity
			// 
			this.numericUpDownIntensity.DecimalPlaces = 3;
			this.numericUpDownIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			resources.ApplyResources(this.numericUpDownIntensity, "numericUpDownIntensity");
			this.numericUpDownIntensity.Maximum = new decimal(new int[] {
            1215752182,
            23,
            0,
            65536});
			this.numericUpDownIntensity.Name = "numericUpDownIntensity";
			this.numericUpDownIntensity.ValueChanged += new System.EventHandler(this.numericUpDownIntensity_ValueChanged);
			// 
			// labelShininess
			// 
			resources.ApplyResources(this.labelShininess, "labelShininess");
			this.labelShininess.Name = "labelShininess";
			// 
			// labelIntensity
			// 
			resources.ApplyResources(this.labelIntensity, "labelIntensity");
			this.labelIntensity.Name = "labelIntensity";
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			// 
			// trackBarIntensity
			// 
			resources.ApplyResources(this.trackBarIntensity, "trackBarIntensity");
			this.trackBarIntensity.BackColor = System.Drawing.SystemColors.Control;
			this.trackBarIntensity.LargeChange = 10;
			this.trackBarIntensity.Maximum = 100;
			this.trackBarIntensity.MaximumSize = new System.Drawing.Size(200, 30);
			this.trackBarIntensity.Name = "trackBarIntensity";
			this.trackBarIntensity.TickFrequency = 10;
			this.trackBarIntensity.Value = 100;
			this.trackBarIntensity.Scroll += new System.EventHandler(this.trackBarIntensity_Scroll);
			// 
			// trackBarShininess
			// 
			resources.ApplyResources(this.trackBarShininess, "trackBarShininess");
			this.trackBarShininess.BackColor = System.Drawing.SystemColors.Control;
			this.trackBarShininess.LargeChange = 10;
			this.trackBarShininess.Maximum = 100;
			this.trackBarShininess.MaximumSize = new System.Drawing.Size(200, 30);
			this.trackBarShininess.Name = "trackBarShininess";
			this.trackBarShininess.TickFrequency = 10;
			this.trackBarShininess.Value = 100;
			this.trackBarShininess.Scroll += new System.EventHandler(this.trackBarShininess_Scroll);
			// 
			// buttonLock
			// 
			resources.ApplyResources(this.buttonLock, "buttonLock");
			this.buttonLock.Checked = true;
			this.buttonLock.Name = "buttonLock";
			this.buttonLock.UseVisualStyleBackColor = true;
			// 
			// comboBoxLinkStyle
			// 
			this.comboBoxLinkStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLinkStyle.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxLinkStyle, "comboBoxLinkStyle");
			this.comboBoxLinkStyle.Name = "comboBoxLinkStyle";
			// 
			// timerOkayToClose
			// 
			this.timerOkayToClose.Tick += new System.EventHandler(this.timerOkayToClose_Tick);
			// 
			// labelDisplayImageSizeDontLocalize
			// 
			resources.ApplyResources(this.labelDisplayImageSizeDontLocalize, "labelDisplayImageSizeDontLocalize");
			this.labelDisplayImageSizeDontLocalize.Name = "labelDisplayImageSizeDontLocalize";
			// 
			// FlamingoNXtMaterialEditorSimpleTexturedForm
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.comboBoxLinkStyle);
			this.Controls.Add(this.trackBarShininess);
			this.Controls.Add(this.trackBarIntensity);
			this.Controls.Add(this.buttonLock);
			this.Controls.Add(this.numericUpDownShininess);
			this.Controls.Add(this.numericUpDownIntensity);
			this.Controls.Add(this.labelShininess);
			this.Controls.Add(this.labelIntensity);
			this.Controls.Add(this.numericUpDownHeight);
			this.Controls.Add(this.numericUpDownWidth);
			this.Controls.Add(this.checkBoxMirrorTiles);
			this.Controls.Add(this.labelHeight);
			this.Controls.Add(this.labelWidth);
			this.Controls.Add(this.labelTiles);
			this.Controls.Add(this.labelImageSize);
			this.Controls.Add(this.buttonPreview);
			this.Controls.Add(this.buttonBitmap);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.textBoxFileName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.buttonAdvanced);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.labelDisplayImageSizeDontLocalize);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FlamingoNXtMaterialEditorSimpleTexturedForm";
			this.ShowIcon = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FlamingoNXtMaterialEditorSimpleTexturedForm_FormClosing);
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownShininess)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntensity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarIntensity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarShininess)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
