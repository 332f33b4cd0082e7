/*
 * Dialog for editing one image slot of a material. The constructor stores the material, the image,
 * its slot index and a callback; OnLoad then decides whether a displacement map may be chosen and
 * fills the main and advanced tabs. Control handlers write straight into MaterialImage and set
 * Modified, whose setter calls the callback with the image and slot index. Two flags, one per tab,
 * are false while a tab is being filled, and the main flag is also dropped while a handler writes
 * a value back, so those programmatic changes are not taken as edits. OK builds a copy of the
 * material's current image in the slot, applies the lock and link style to it, and stores it back
 * in the material.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MIROZO.OpenNURBS;

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtMaterialEditorImageForm : Form
  {
    /// <summary>
    /// Callback type fired by the Modified setter with the edited image and its slot index.
    /// </summary>
    public delegate void MaterialIamgeModifiedHandler(TallaVel.MArMaterialImage image, int iImage);
    private event MaterialIamgeModifiedHandler MaterialIamgeModified;

    private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    private Rhino.UI.Help.HelpComponent m_HelpComponent;
    private TallaVel.MArMaterial m_Material;
    private TallaVel.MArMaterialImage m_MaterialImage;
    /// <summary>
    /// Set through Modified, which also notifies the callback.
    /// </summary>
    private bool m_bModified = false;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabPageMain;
    private System.Windows.Forms.TabPage tabPageAdvanced;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonHelp;
    private System.Windows.Forms.Button buttonBrowse;
    private System.Windows.Forms.TextBox textBoxFileName;
    private System.Windows.Forms.ComboBox comboBoxMaskType;
    private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel1;
    private System.Windows.Forms.Button buttonPreview;
    private MIROZO.WinForms.RMAUIBitmapCheckBox buttonPickColor;
    private System.Windows.Forms.Button buttonMaskColor;
    private System.Windows.Forms.Label labelSensitivity;
    private System.Windows.Forms.Label labelBlur;
    private System.Windows.Forms.CheckBox checkBoxTransparent;
    private System.Windows.Forms.CheckBox checkBoxReverse;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBlur;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownSensitivity;
    private System.Windows.Forms.CheckBox checkBoxShowMaskedColors;
    private System.Windows.Forms.Button buttonPreviewColor;
    private System.Windows.Forms.Label labelDisplayImageSizeDontLocalize;
    private System.Windows.Forms.Label labelImageSize;
    private System.Windows.Forms.Label labelWidth;
    private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabelTiles;
    private System.Windows.Forms.Label labelHeight;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownHeight;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownWidth;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBump;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownStrength;
    private System.Windows.Forms.Label labelBump;
    private System.Windows.Forms.Label labelStrength;
    private System.Windows.Forms.CheckBox checkBoxMirrorTiles;
    private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel2;
    private System.Windows.Forms.CheckBox checkBoxAttenuation;
    private System.Windows.Forms.CheckBox checkBoxTranslucency;
    private System.Windows.Forms.CheckBox checkBoxTransparency;
    private System.Windows.Forms.CheckBox checkBoxHighlightShape;
    private System.Windows.Forms.CheckBox checkBoxHighlightSharpness;
    private System.Windows.Forms.CheckBox checkBoxHighlightIntensity;
    private System.Windows.Forms.CheckBox checkBoxHighlightColor;
    private System.Windows.Forms.CheckBox checkBoxBaseColor;
    private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel3;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownYOffset;
    private System.Windows.Forms.Label labelYOffset;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownXOffset;
    private System.Windows.Forms.Label labelXOffset;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownRotation;
    private System.Windows.Forms.Label labelRotation;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Label labelPreviewColor;
    private MIROZO.WinForms.LockCheckBox buttonLockTiles;
    private System.Windows.Forms.ComboBox comboBoxMapType;
    private System.Windows.Forms.Label labelType;
    private System.Windows.Forms.Label labelHeightMM;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownFacetSize;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownZOffset;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownHeightMM;
    private System.Windows.Forms.Label labelFacetSize;
    private System.Windows.Forms.Label labelZOffset;
    private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabelDisplacement;
    private System.Windows.Forms.CheckBox checkBoxNormal;
    private System.Windows.Forms.ComboBox comboBoxLinkStyle;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabelStrength;
    private System.Windows.Forms.Label labelMaskColor;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;

    /// <summary>
    /// Gate for the advanced-tab handlers; it stays false until InitializeComponentAdvancedTab has
    /// loaded the controls.
    /// </summary>
    private bool m_bAdvancedTabValueChangedEnabled = false;
    protected FlamingoNXtImageMapButton buttonImageMap;
    /// <summary>
    /// Gate for the main-tab handlers. It is false until InitializeComponentMainTab finishes, and
    /// while some handlers write values back into their own or linked controls.
    /// </summary>
    private bool m_bMainTabValueChangedEnabled = false;
    /// <summary>
    /// Cleared in OnLoad and read when InitializeComponentMainTab fills the map-type combo, so
    /// OnLoad must set it before that call.
    /// </summary>
    private bool m_bIncludeDisplacementMap = true;
    /// <summary>
    /// Slot index of the image inside m_Material; it stays -1 unless the public constructor sets
    /// it.
    /// </summary>
    private int m_iIndex = -1;
    /// <summary>
    /// Divisor between the stored TileX/TileY and the displayed tile sizes, read from the active
    /// document during main-tab setup.
    /// </summary>
    private float m_Scale = 1.0f;

    /// <summary>
    /// Builds only the designer controls. No material or image is set, so MaterialImage stays null
    /// and both tab setup methods skip their bodies.
    /// </summary>
    private FlamingoNXtMaterialEditorImageForm()
    {
      // This call is required by the Windows Form Designer.
      InitializeComponent();
    }

    /// <summary>
    /// Creates a Flamingo image Custom Texture Editor form
    /// </summary>
    /// <param name="material">MArMaterial</param>
    /// <param name="image">MArMaterialImage</param>
    /// <param name="iIndex">index to the material image in full material</param>
    /// <param name="handler"> delegate handler</param>
    public FlamingoNXtMaterialEditorImageForm(TallaVel.MArMaterial material, TallaVel.MArMaterialImage image, int iIndex, MaterialIamgeModifiedHandler handler)
    {
      m_Material = material;
      m_MaterialImage = image;
      m_iIndex = iIndex;
      this.MaterialIamgeModified = handler;

      // This call is required by the Windows Form Designer.
      InitializeComponent();

      // Keeps a container available for the setup and help components registered below, which are
      // then disposed along with it in Dispose.
      if (components == null)
        components = new System.ComponentModel.Container();

      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToForm = this;

      // Registers a general help topic for the form and a separate topic for each tab page.
      m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_IMAGE_MATERIAL_EDITOR", true, components);
      m_HelpComponent.AddRhinoHelpRequest(tabPageMain,"IDH_IMAGE_MATERIAL_EDITOR_MAIN_TAB");
      m_HelpComponent.AddRhinoHelpRequest(tabPageAdvanced,"IDH_IMAGE_MATERIAL_EDITOR_ADVANCED_TAB");
    }

    /// <summary>
    /// Runs before the dialog is shown. The displacement choice is decided first because
    /// InitializeComponentMainTab reads it when filling the map-type combo.
    /// </summary>
    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);

      // A material that is not the root never offers a displacement map. With a null material the
      // flag stays true.
      if ((null != m_Material) && !m_Material.IsRootMaterial)
      {
        m_bIncludeDisplacementMap = false;
      }
      else if (null != m_Material)
      {
        // For a root material, slots 0 to 3 other than this one are scanned. If any of them
        // already holds a displacement map, displacement is not offered for this slot.
        for (int i = 0; i < 4; i++)
        {
          if (i != m_iIndex)
          {
            TallaVel.MArMaterialImage image = m_Material.GetImage(i);
            if ((null != image) && (image.MapType == (int)TallaVel.MArMaterialImage.kMapType.kDisplacement))
            {
              m_bIncludeDisplacementMap = false;
            }
          }
        }
      }

      InitializeComponentMainTab();
      InitializeComponentAdvancedTab();
    }

    /// <summary>
    /// The setter notifies on every assignment, including false and repeats of the same value; the
    /// handlers in this class only ever assign true.
    /// </summary>
    public bool Modified
    {
      set
      {
        m_bModified = value;
        if (null != MaterialIamgeModified)
        {
          MaterialIamgeModified(this.MaterialImage, m_iIndex);
        }
      }
      get { return m_bModified; }
    }

    public TallaVel.MArMaterialImage MaterialImage
    {
      get { return m_MaterialImage; }
    }

    public int MaterialImageIndex
    {
      get { return m_iIndex; }
    }

    /// <summary>
    /// Copies the selected link-style pair onto image, then calls Init with the image's own name
    /// after the flags change. With a null image or no selected item it does nothing.
    /// </summary>
    private void UpdateMArMaterialImageLinkStyle(ref TallaVel.MArMaterialImage image)
    {
      if (null != image)
      {
        LinkStyleComboBoxItem lscbi = comboBoxLinkStyle.SelectedItem as LinkStyleComboBoxItem;
        if (null != lscbi)
        {
          image.Linked = lscbi.Linked;
          image.Embedded = lscbi.Embeded;
          image.Init(image.Name);
        }
      }
    }

    /// <summary>
    /// MaterialImage gets the lock state first. Then the copy constructor copies the image
    /// currently held in the material's slot, and that copy gets the same lock state and the
    /// selected link style before SetImage stores it back. With no material, or no image in that
    /// slot, the write-back is skipped, but the dialog still closes with OK.
    /// </summary>
    private void buttonOK_Click(object sender, System.EventArgs e)
    {
      if (null != MaterialImage)
      {
        MaterialImage.LockAspectRatio = buttonLockTiles.Checked;
      }

      TallaVel.MArMaterialImage imageLive = (null == m_Material) ? null : m_Material.GetImage(this.MaterialImageIndex);
      if (null != imageLive)
      {
        TallaVel.MArMaterialImage image = new TallaVel.MArMaterialImage(imageLive);
        if (null != image)
        {
          image.LockAspectRatio = buttonLockTiles.Checked;
          UpdateMArMaterialImageLinkStyle(ref image);
          m_Material.SetImage(MaterialImageIndex, image);
        }
      }

      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Cancel only closes the dialog; edits that the handlers already wrote into MaterialImage are
    /// not reverted here.
    /// </summary>
    private void buttonCancel_Click(object sender, System.EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// Opens the same general topic that was registered with the help component.
    /// </summary>
    private void buttonHelp_Click(object sender, System.EventArgs e)
    {
      Rhino.UI.Help.HelpDictionary.Dictionary.DoHelp("IDH_IMAGE_MATERIAL_EDITOR");
    }

    /// <summary>
    /// components holds the tooltip and the setup and help components, so disposing it releases
    /// them together with the form.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if ( components != null )
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Designer layout. Each decimal(new int[]{lo, mid, hi, flags}) takes the scale from bits 16-23
    /// of flags and the sign from the top bit. For example, {1,0,0,131072} is 1 scaled by 10^2,
    /// which is 0.01; {5,0,0,-2147483648} is -5; and {1410065407,2,0,0} is 2*2^32 + 1410065407 =
    /// 9999999999. The setup methods later pass their own ranges to Util.InitNumericUpDownControl.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtMaterialEditorImageForm));
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPageMain = new System.Windows.Forms.TabPage();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.rmauiSeparatorLabel1 = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.labelPreviewColor = new System.Windows.Forms.Label();
      this.numericUpDownSensitivity = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDownBlur = new MIROZO.WinForms.RMAUINumericUpDown();
      this.buttonPreviewColor = new System.Windows.Forms.Button();
      this.labelSensitivity = new System.Windows.Forms.Label();
      this.checkBoxShowMaskedColors = new System.Windows.Forms.CheckBox();
      this.labelBlur = new System.Windows.Forms.Label();
      this.checkBoxTransparent = new System.Windows.Forms.CheckBox();
      this.checkBoxReverse = new System.Windows.Forms.CheckBox();
      this.labelDisplayImageSizeDontLocalize = new System.Windows.Forms.Label();
      this.rmauiSeparatorLabelTiles = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.labelWidth = new System.Windows.Forms.Label();
      this.numericUpDownWidth = new MIROZO.WinForms.RMAUINumericUpDown();
      this.buttonLockTiles = new MIROZO.WinForms.LockCheckBox();
      this.numericUpDownHeight = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelHeight = new System.Windows.Forms.Label();
      this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.textBoxFileName = new System.Windows.Forms.TextBox();
      this.labelImageSize = new System.Windows.Forms.Label();
      this.checkBoxMirrorTiles = new System.Windows.Forms.CheckBox();
      this.buttonPreview = new System.Windows.Forms.Button();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.comboBoxMaskType = new System.Windows.Forms.ComboBox();
      this.buttonPickColor = new MIROZO.WinForms.RMAUIBitmapCheckBox();
      this.buttonMaskColor = new System.Windows.Forms.Button();
      this.labelMaskColor = new System.Windows.Forms.Label();
      this.labelType = new System.Windows.Forms.Label();
      this.comboBoxMapType = new System.Windows.Forms.ComboBox();
      this.rmauiSeparatorLabelStrength = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.labelStrength = new System.Windows.Forms.Label();
      this.numericUpDownStrength = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDownBump = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelBump = new System.Windows.Forms.Label();
      this.rmauiSeparatorLabelDisplacement = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.labelHeightMM = new System.Windows.Forms.Label();
      this.numericUpDownHeightMM = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDownZOffset = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelZOffset = new System.Windows.Forms.Label();
      this.labelFacetSize = new System.Windows.Forms.Label();
      this.numericUpDownFacetSize = new MIROZO.WinForms.RMAUINumericUpDown();
      this.comboBoxLinkStyle = new System.Windows.Forms.ComboBox();
      this.tabPageAdvanced = new System.Windows.Forms.TabPage();
      this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
      this.rmauiSeparatorLabel2 = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.numericUpDownRotation = new MIROZO.WinForms.RMAUINumericUpDown();
      this.checkBoxNormal = new System.Windows.Forms.CheckBox();
      this.numericUpDownYOffset = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelRotation = new System.Windows.Forms.Label();
      this.numericUpDownXOffset = new MIROZO.WinForms.RMAUINumericUpDown();
      this.checkBoxBaseColor = new System.Windows.Forms.CheckBox();
      this.checkBoxHighlightColor = new System.Windows.Forms.CheckBox();
      this.labelYOffset = new System.Windows.Forms.Label();
      this.checkBoxHighlightIntensity = new System.Windows.Forms.CheckBox();
      this.checkBoxHighlightSharpness = new System.Windows.Forms.CheckBox();
      this.labelXOffset = new System.Windows.Forms.Label();
      this.checkBoxHighlightShape = new System.Windows.Forms.CheckBox();
      this.rmauiSeparatorLabel3 = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.checkBoxTransparency = new System.Windows.Forms.CheckBox();
      this.checkBoxTranslucency = new System.Windows.Forms.CheckBox();
      this.checkBoxAttenuation = new System.Windows.Forms.CheckBox();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonHelp = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.tabControl1.SuspendLayout();
      this.tabPageMain.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSensitivity)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlur)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
      this.tableLayoutPanel3.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStrength)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBump)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeightMM)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZOffset)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFacetSize)).BeginInit();
      this.tabPageAdvanced.SuspendLayout();
      this.tableLayoutPanel4.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownYOffset)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownXOffset)).BeginInit();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      resources.ApplyResources(this.tabControl1, "tabControl1");
      this.tabControl1.Controls.Add(this.tabPageMain);
      this.tabControl1.Controls.Add(this.tabPageAdvanced);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      // 
      // tabPageMain
      // 
      this.tabPageMain.Controls.Add(this.tableLayoutPanel1);
      resources.ApplyResources(this.tabPageMain, "tabPageMain");
      this.tabPageMain.Name = "tabPageMain";
      this.tabPageMain.UseVisualStyleBackColor = true;
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.rmauiSeparatorLabel1, 4, 1);
      this.tableLayoutPanel1.Controls.Add(this.labelPreviewColor, 6, 8);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownSensitivity, 6, 3);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownBlur, 6, 4);
      this.tableLayoutPanel1.Controls.Add(this.buttonPreviewColor, 5, 8);
      this.tableLayoutPanel1.Controls.Add(this.labelSensitivity, 5, 3);
      this.tableLayoutPanel1.Controls.Add(this.checkBoxShowMaskedColors, 5, 7);
      this.tableLayoutPanel1.Controls.Add(this.labelBlur, 5, 4);
      this.tableLayoutPanel1.Controls.Add(this.checkBoxTransparent, 5, 6);
      this.tableLayoutPanel1.Controls.Add(this.checkBoxReverse, 5, 5);
      this.tableLayoutPanel1.Controls.Add(this.labelDisplayImageSizeDontLocalize, 1, 10);
      this.tableLayoutPanel1.Controls.Add(this.rmauiSeparatorLabelTiles, 0, 11);
      this.tableLayoutPanel1.Controls.Add(this.labelWidth, 1, 12);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownWidth, 2, 12);
      this.tableLayoutPanel1.Controls.Add(this.buttonLockTiles, 3, 12);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownHeight, 2, 13);
      this.tableLayoutPanel1.Controls.Add(this.labelHeight, 1, 13);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.labelImageSize, 1, 9);
      this.tableLayoutPanel1.Controls.Add(this.checkBoxMirrorTiles, 1, 14);
      this.tableLayoutPanel1.Controls.Add(this.buttonPreview, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 5, 2);
      this.tableLayoutPanel1.Controls.Add(this.labelType, 4, 9);
      this.tableLayoutPanel1.Controls.Add(this.comboBoxMapType, 6, 9);
      this.tableLayoutPanel1.Controls.Add(this.rmauiSeparatorLabelStrength, 4, 10);
      this.tableLayoutPanel1.Controls.Add(this.labelStrength, 5, 11);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownStrength, 6, 11);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownBump, 6, 12);
      this.tableLayoutPanel1.Controls.Add(this.labelBump, 5, 12);
      this.tableLayoutPanel1.Controls.Add(this.rmauiSeparatorLabelDisplacement, 4, 13);
      this.tableLayoutPanel1.Controls.Add(this.labelHeightMM, 5, 14);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownHeightMM, 6, 14);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownZOffset, 6, 15);
      this.tableLayoutPanel1.Controls.Add(this.labelZOffset, 5, 15);
      this.tableLayoutPanel1.Controls.Add(this.labelFacetSize, 5, 16);
      this.tableLayoutPanel1.Controls.Add(this.numericUpDownFacetSize, 6, 16);
      this.tableLayoutPanel1.Controls.Add(this.comboBoxLinkStyle, 0, 16);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // rmauiSeparatorLabel1
      // 
      resources.ApplyResources(this.rmauiSeparatorLabel1, "rmauiSeparatorLabel1");
      this.rmauiSeparatorLabel1.AutoSizeMinimumWidth = true;
      this.tableLayoutPanel1.SetColumnSpan(this.rmauiSeparatorLabel1, 3);
      this.rmauiSeparatorLabel1.Name = "rmauiSeparatorLabel1";
      this.rmauiSeparatorLabel1.RMAUI_UseSpecialColor = false;
      // 
      // labelPreviewColor
      // 
      resources.ApplyResources(this.labelPreviewColor, "labelPreviewColor");
      this.labelPreviewColor.Name = "labelPreviewColor";
      // 
      // numericUpDownSensitivity
      // 
      resources.ApplyResources(this.numericUpDownSensitivity, "numericUpDownSensitivity");
      this.numericUpDownSensitivity.Name = "numericUpDownSensitivity";
      this.numericUpDownSensitivity.ValueChanged += new System.EventHandler(this.numericUpDownSensitivity_ValueChanged);
      // 
      // numericUpDownBlur
      // 
      resources.ApplyResources(this.numericUpDownBlur, "numericUpDownBlur");
      this.numericUpDownBlur.Name = "numericUpDownBlur";
      this.numericUpDownBlur.ValueChanged += new System.EventHandler(this.numericUpDownBlur_ValueChanged);
      // 
      // buttonPreviewColor
      // 
      resources.ApplyResources(this.buttonPreviewColor, "buttonPreviewColor");
      this.buttonPreviewColor.Name = "buttonPreviewColor";
      this.buttonPreviewColor.UseVisualStyleBackColor = true;
      this.buttonPreviewColor.Click += new System.EventHandler(this.buttonPreviewColor_Click);
      // 
      // labelSensitivity
      // 
      resources.ApplyResources(this.labelSensitivity, "labelSensitivity");
      this.labelSensitivity.Name = "labelSensitivity";
      // 
      // checkBoxShowMaskedColors
      // 
      resources.ApplyResources(this.checkBoxShowMaskedColors, "checkBoxShowMaskedColors");
      this.tableLayoutPanel1.SetColumnSpan(this.checkBoxShowMaskedColors, 2);
      this.checkBoxShowMaskedColors.Name = "checkBoxShowMaskedColors";
      this.checkBoxShowMaskedColors.UseVisualStyleBackColor = true;
      this.checkBoxShowMaskedColors.CheckedChanged += new System.EventHandler(this.checkBoxShowMaskedColors_CheckedChanged);
      // 
      // labelBlur
      // 
      resources.ApplyResources(this.labelBlur, "labelBlur");
      this.labelBlur.Name = "labelBlur";
      // 
      // checkBoxTransparent
      // 
      resources.ApplyResources(this.checkBoxTransparent, "checkBoxTransparent");
      this.tableLayoutPanel1.SetColumnSpan(this.checkBoxTransparent, 2);
      this.checkBoxTransparent.Name = "checkBoxTransparent";
      this.checkBoxTransparent.UseVisualStyleBackColor = true;
      this.checkBoxTransparent.CheckedChanged += new System.EventHandler(this.checkBoxTransparent_CheckedChanged);
      // 
      // checkBoxReverse
      // 
      resources.ApplyResources(this.checkBoxReverse, "checkBoxReverse");
      this.tableLayoutPanel1.SetColumnSpan(this.checkBoxReverse, 2);
      this.checkBoxReverse.Name = "checkBoxReverse";
      this.checkBoxReverse.UseVisualStyleBackColor = true;
      this.checkBoxReverse.CheckedChanged += new System.EventHandler(this.checkBoxReverse_CheckedChanged);
      // 
      // labelDisplayImageSizeDontLocalize
      // 
      resources.ApplyResources(this.labelDisplayImageSizeDontLocalize, "labelDisplayImageSizeDontLocalize");
      this.tableLayoutPanel1.SetColumnSpan(this.labelDisplayImageSizeDontLocalize, 3);
      this.labelDisplayImageSizeDontLocalize.Name = "labelDisplayImageSizeDontLocalize";
      // 
      // rmauiSeparatorLabelTiles
      // 
      resources.ApplyResources(this.rmauiSeparatorLabelTiles, "rmauiSeparatorLabelTiles");
      this.rmauiSeparatorLabelTiles.AutoSizeMinimumWidth = true;
      this.tableLayoutPanel1.SetColumnSpan(this.rmauiSeparatorLabelTiles, 4);
      this.rmauiSeparatorLabelTiles.Name = "rmauiSeparatorLabelTiles";
      this.rmauiSeparatorLabelTiles.RMAUI_UseSpecialColor = false;
      // 
      // labelWidth
      // 
      resources.ApplyResources(this.labelWidth, "labelWidth");
      this.labelWidth.Name = "labelWidth";
      // 
      // numericUpDownWidth
      // 
      resources.ApplyResources(this.numericUpDownWidth, "numericUpDownWidth");
      this.numericUpDownWidth.DecimalPlaces = 2;
      this.numericUpDownWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownWidth.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
      this.numericUpDownWidth.Name = "numericUpDownWidth";
      this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.numericUpDownWidth_ValueChanged);
      // 
      // buttonLockTiles
      // 
      resources.ApplyResources(this.buttonLockTiles, "buttonLockTiles");
      this.buttonLockTiles.Checked = true;
      this.buttonLockTiles.Name = "buttonLockTiles";
      this.tableLayoutPanel1.SetRowSpan(this.buttonLockTiles, 2);
      this.buttonLockTiles.UseVisualStyleBackColor = true;
      this.buttonLockTiles.Click += new System.EventHandler(this.buttonLockTiles_Click);
      // 
      // numericUpDownHeight
      // 
      resources.ApplyResources(this.numericUpDownHeight, "numericUpDownHeight");
      this.numericUpDownHeight.DecimalPlaces = 2;
      this.numericUpDownHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownHeight.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
      this.numericUpDownHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownHeight.Name = "numericUpDownHeight";
      this.numericUpDownHeight.Value = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.numericUpDownHeight_ValueChanged);
      // 
      // labelHeight
      // 
      resources.ApplyResources(this.labelHeight, "labelHeight");
      this.labelHeight.Name = "labelHeight";
      // 
      // tableLayoutPanel3
      // 
      resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
      this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel3, 7);
      this.tableLayoutPanel3.Controls.Add(this.buttonBrowse, 1, 0);
      this.tableLayoutPanel3.Controls.Add(this.textBoxFileName, 0, 0);
      this.tableLayoutPanel3.Name = "tableLayoutPanel3";
      // 
      // buttonBrowse
      // 
      resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.UseVisualStyleBackColor = true;
      // 
      // textBoxFileName
      // 
      resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
      this.textBoxFileName.Name = "textBoxFileName";
      this.textBoxFileName.ReadOnly = true;
      // 
      // labelImageSize
      // 
      resources.ApplyResources(this.labelImageSize, "labelImageSize");
      this.tableLayoutPanel1.SetColumnSpan(this.labelImageSize, 3);
      this.labelImageSize.Name = "labelImageSize";
      // 
      // checkBoxMirrorTiles
      // 
      resources.ApplyResources(this.checkBoxMirrorTiles, "checkBoxMirrorTiles");
      this.tableLayoutPanel1.SetColumnSpan(this.checkBoxMirrorTiles, 2);
      this.checkBoxMirrorTiles.Name = "checkBoxMirrorTiles";
      this.checkBoxMirrorTiles.UseVisualStyleBackColor = true;
      this.checkBoxMirrorTiles.CheckedChanged += new System.EventHandler(this.checkBoxMirrorTiles_CheckedChanged);
      // 
      // buttonPreview
      // 
      this.tableLayoutPanel1.SetColumnSpan(this.buttonPreview, 4);
      resources.ApplyResources(this.buttonPreview, "buttonPreview");
      this.buttonPreview.Name = "buttonPreview";
      this.tableLayoutPanel1.SetRowSpan(this.buttonPreview, 8);
      this.buttonPreview.UseVisualStyleBackColor = true;
      // 
      // tableLayoutPanel2
      // 
      resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
      this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
      this.tableLayoutPanel2.Controls.Add(this.comboBoxMaskType, 0, 0);
      this.tableLayoutPanel2.Controls.Add(this.buttonPickColor, 0, 1);
      this.tableLayoutPanel2.Controls.Add(this.buttonMaskColor, 1, 1);
      this.tableLayoutPanel2.Controls.Add(this.labelMaskColor, 2, 1);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      // 
      // comboBoxMaskType
      // 
      resources.ApplyResources(this.comboBoxMaskType, "comboBoxMaskType");
      this.tableLayoutPanel2.SetColumnSpan(this.comboBoxMaskType, 3);
      this.comboBoxMaskType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxMaskType.FormattingEnabled = true;
      this.comboBoxMaskType.Name = "comboBoxMaskType";
      this.comboBoxMaskType.SelectedIndexChanged += new System.EventHandler(this.comboBoxMaskType_SelectedIndexChanged);
      // 
      // buttonPickColor
      // 
      resources.ApplyResources(this.buttonPickColor, "buttonPickColor");
      this.buttonPickColor.Image = global::FlamingoNXtNet.Properties.Resources.Dropper;
      this.buttonPickColor.Name = "buttonPickColor";
      this.buttonPickColor.UseVisualStyleBackColor = true;
      // 
      // buttonMaskColor
      // 
      resources.ApplyResources(this.buttonMaskColor, "buttonMaskColor");
      this.buttonMaskColor.Name = "buttonMaskColor";
      this.buttonMaskColor.UseVisualStyleBackColor = true;
      // 
      // labelMaskColor
      // 
      resources.ApplyResources(this.labelMaskColor, "labelMaskColor");
      this.labelMaskColor.Name = "labelMaskColor";
      // 
      // labelType
      // 
      resources.ApplyResources(this.labelType, "labelType");
      this.tableLayoutPanel1.SetColumnSpan(this.labelType, 2);
      this.labelType.Name = "labelType";
      // 
      // comboBoxMapType
      // 
      resources.ApplyResources(this.comboBoxMapType, "comboBoxMapType");
      this.comboBoxMapType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxMapType.FormattingEnabled = true;
      this.comboBoxMapType.Name = "comboBoxMapType";
      this.comboBoxMapType.SelectedIndexChanged += new System.EventHandler(this.comboBoxMapType_SelectedIndexChanged);
      // 
      // rmauiSeparatorLabelStrength
      // 
      resources.ApplyResources(this.rmauiSeparatorLabelStrength, "rmauiSeparatorLabelStrength");
      this.rmauiSeparatorLabelStrength.AutoSizeMinimumWidth = true;
      this.tableLayoutPanel1.SetColumnSpan(this.rmauiSeparatorLabelStrength, 3);
      this.rmauiSeparatorLabelStrength.Name = "rmauiSeparatorLabelStrength";
      this.rmauiSeparatorLabelStrength.RMAUI_UseSpecialColor = false;
      // 
      // labelStrength
      // 
      resources.ApplyResources(this.labelStrength, "labelStrength");
      this.labelStrength.Name = "labelStrength";
      // 
      // numericUpDownStrength
      // 
      resources.ApplyResources(this.numericUpDownStrength, "numericUpDownStrength");
      this.numericUpDownStrength.DecimalPlaces = 2;
      this.numericUpDownStrength.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownStrength.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownStrength.Name = "numericUpDownStrength";
      this.numericUpDownStrength.ValueChanged += new System.EventHandler(this.numericUpDownStrength_ValueChanged);
      // 
      // numericUpDownBump
      // 
      resources.ApplyResources(this.numericUpDownBump, "numericUpDownBump");
      this.numericUpDownBump.DecimalPlaces = 2;
      this.numericUpDownBump.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownBump.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
      this.numericUpDownBump.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            -2147483648});
      this.numericUpDownBump.Name = "numericUpDownBump";
      this.numericUpDownBump.ValueChanged += new System.EventHandler(this.numericUpDownBump_ValueChanged);
      // 
      // labelBump
      // 
      resources.ApplyResources(this.labelBump, "labelBump");
      this.labelBump.Name = "labelBump";
      // 
      // rmauiSeparatorLabelDisplacement
      // 
      resources.ApplyResources(this.rmauiSeparatorLabelDisplacement, "rmauiSeparatorLabelDisplacement");
      this.rmauiSeparatorLabelDisplacement.AutoSizeMinimumWidth = true;
      this.tableLayoutPanel1.SetColumnSpan(this.rmauiSeparatorLabelDisplacement, 3);
      this.rmauiSeparatorLabelDisplacement.Name = "rmauiSeparatorLabelDisplacement";
      this.rmauiSeparatorLabelDisplacement.RMAUI_UseSpecialColor = false;
      // 
      // labelHeightMM
      // 
      resources.ApplyResources(this.labelHeightMM, "labelHeightMM");
      this.labelHeightMM.Name = "labelHeightMM";
      // 
      // numericUpDownHeightMM
      // 
      resources.ApplyResources(this.numericUpDownHeightMM, "numericUpDownHeightMM");
      this.numericUpDownHeightMM.DecimalPlaces = 2;
      this.numericUpDownHeightMM.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownHeightMM.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
      this.numericUpDownHeightMM.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            -2147483648});
      this.numericUpDownHeightMM.Name = "numericUpDownHeightMM";
      this.numericUpDownHeightMM.ValueChanged += new System.EventHandler(this.numericUpDownHeightMM_ValueChanged);
      // 
      // numericUpDownZOffset
      // 
      resources.ApplyResources(this.numericUpDownZOffset, "numericUpDownZOffset");
      this.numericUpDownZOffset.DecimalPlaces = 2;
      this.numericUpDownZOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownZOffset.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
      this.numericUpDownZOffset.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            -2147483648});
      this.numericUpDownZOffset.Name = "numericUpDownZOffset";
      this.numericUpDownZOffset.ValueChanged += new System.EventHandler(this.numericUpDownZOffset_ValueChanged);
      // 
      // labelZOffset
      // 
      resources.ApplyResources(this.labelZOffset, "labelZOffset");
      this.labelZOffset.Name = "labelZOffset";
      // 
      // labelFacetSize
      // 
      resources.ApplyResources(this.labelFacetSize, "labelFacetSize");
      this.labelFacetSize.Name = "labelFacetSize";
      // 
      // numericUpDownFacetSize
      // 
      resources.ApplyResources(this.numericUpDownFacetSize, "numericUpDownFacetSize");
      this.numericUpDownFacetSize.DecimalPlaces = 2;
      this.numericUpDownFacetSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownFacetSize.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
      this.numericUpDownFacetSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            -2147483648});
      this.numericUpDownFacetSize.Name = "numericUpDownFacetSize";
      this.numericUpDownFacetSize.ValueChanged += new System.EventHandler(this.numericUpDownFacetSize_ValueChanged);
      // 
      // comboBoxLinkStyle
      // 
      resources.ApplyResources(this.comboBoxLinkStyle, "comboBoxLinkStyle");
      this.tableLayoutPanel1.SetColumnSpan(this.comboBoxLinkStyle, 4);
      this.comboBoxLinkStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxLinkStyle.FormattingEnabled = true;
      this.comboBoxLinkStyle.Name = "comboBoxLinkStyle";
      // 
      // tabPageAdvanced
      // 
      this.tabPageAdvanced.Controls.Add(this.tableLayoutPanel4);
      resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
      this.tabPageAdvanced.Name = "tabPageAdvanced";
      this.tabPageAdvanced.UseVisualStyleBackColor = true;
      // 
      // tableLayoutPanel4
      // 
      resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
      this.tableLayoutPanel4.Controls.Add(this.rmauiSeparatorLabel2, 0, 0);
      this.tableLayoutPanel4.Controls.Add(this.numericUpDownRotation, 2, 13);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxNormal, 1, 9);
      this.tableLayoutPanel4.Controls.Add(this.numericUpDownYOffset, 2, 12);
      this.tableLayoutPanel4.Controls.Add(this.labelRotation, 1, 13);
      this.tableLayoutPanel4.Controls.Add(this.numericUpDownXOffset, 2, 11);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxBaseColor, 1, 1);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxHighlightColor, 1, 2);
      this.tableLayoutPanel4.Controls.Add(this.labelYOffset, 1, 12);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxHighlightIntensity, 1, 3);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxHighlightSharpness, 1, 4);
      this.tableLayoutPanel4.Controls.Add(this.labelXOffset, 1, 11);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxHighlightShape, 1, 5);
      this.tableLayoutPanel4.Controls.Add(this.rmauiSeparatorLabel3, 0, 10);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxTransparency, 1, 6);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxTranslucency, 1, 7);
      this.tableLayoutPanel4.Controls.Add(this.checkBoxAttenuation, 1, 8);
      this.tableLayoutPanel4.Name = "tableLayoutPanel4";
      // 
      // rmauiSeparatorLabel2
      // 
      resources.ApplyResources(this.rmauiSeparatorLabel2, "rmauiSeparatorLabel2");
      this.rmauiSeparatorLabel2.AutoSizeMinimumWidth = true;
      this.tableLayoutPanel4.SetColumnSpan(this.rmauiSeparatorLabel2, 3);
      this.rmauiSeparatorLabel2.Name = "rmauiSeparatorLabel2";
      this.rmauiSeparatorLabel2.RMAUI_UseSpecialColor = false;
      // 
      // numericUpDownRotation
      // 
      resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
      this.numericUpDownRotation.DecimalPlaces = 2;
      this.numericUpDownRotation.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownRotation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
      this.numericUpDownRotation.Name = "numericUpDownRotation";
      this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
      // 
      // checkBoxNormal
      // 
      resources.ApplyResources(this.checkBoxNormal, "checkBoxNormal");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxNormal, 2);
      this.checkBoxNormal.Name = "checkBoxNormal";
      this.checkBoxNormal.UseVisualStyleBackColor = true;
      // 
      // numericUpDownYOffset
      // 
      resources.ApplyResources(this.numericUpDownYOffset, "numericUpDownYOffset");
      this.numericUpDownYOffset.DecimalPlaces = 2;
      this.numericUpDownYOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownYOffset.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
      this.numericUpDownYOffset.Name = "numericUpDownYOffset";
      this.numericUpDownYOffset.ValueChanged += new System.EventHandler(this.numericUpDownYOffset_ValueChanged);
      // 
      // labelRotation
      // 
      resources.ApplyResources(this.labelRotation, "labelRotation");
      this.labelRotation.Name = "labelRotation";
      // 
      // numericUpDownXOffset
      // 
      resources.ApplyResources(this.numericUpDownXOffset, "numericUpDownXOffset");
      this.numericUpDownXOffset.DecimalPlaces = 2;
      this.numericUpDownXOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownXOffset.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
      this.numericUpDownXOffset.Name = "numericUpDownXOffset";
      this.numericUpDownXOffset.ValueChanged += new System.EventHandler(this.numericUpDownXOffset_ValueChanged);
      // 
      // checkBoxBaseColor
      // 
      resources.ApplyResources(this.checkBoxBaseColor, "checkBoxBaseColor");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxBaseColor, 2);
      this.checkBoxBaseColor.Name = "checkBoxBaseColor";
      this.checkBoxBaseColor.UseVisualStyleBackColor = true;
      this.checkBoxBaseColor.CheckedChanged += new System.EventHandler(this.checkBoxBaseColor_CheckedChanged);
      // 
      // checkBoxHighlightColor
      // 
      resources.ApplyResources(this.checkBoxHighlightColor, "checkBoxHighlightColor");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxHighlightColor, 2);
      this.checkBoxHighlightColor.Name = "checkBoxHighlightColor";
      this.checkBoxHighlightColor.UseVisualStyleBackColor = true;
      this.checkBoxHighlightColor.CheckedChanged += new System.EventHandler(this.checkBoxHighlightColor_CheckedChanged);
      // 
      // labelYOffset
      // 
      resources.ApplyResources(this.labelYOffset, "labelYOffset");
      this.labelYOffset.Name = "labelYOffset";
      // 
      // checkBoxHighlightIntensity
      // 
      resources.ApplyResources(this.checkBoxHighlightIntensity, "checkBoxHighlightIntensity");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxHighlightIntensity, 2);
      this.checkBoxHighlightIntensity.Name = "checkBoxHighlightIntensity";
      this.checkBoxHighlightIntensity.UseVisualStyleBackColor = true;
      this.checkBoxHighlightIntensity.CheckedChanged += new System.EventHandler(this.checkBoxHighlightIntensity_CheckedChanged);
      // 
      // checkBoxHighlightSharpness
      // 
      resources.ApplyResources(this.checkBoxHighlightSharpness, "checkBoxHighlightSharpness");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxHighlightSharpness, 2);
      this.checkBoxHighlightSharpness.Name = "checkBoxHighlightSharpness";
      this.checkBoxHighlightSharpness.UseVisualStyleBackColor = true;
      this.checkBoxHighlightSharpness.CheckedChanged += new System.EventHandler(this.checkBoxHighlightSharpness_CheckedChanged);
      // 
      // labelXOffset
      // 
      resources.ApplyResources(this.labelXOffset, "labelXOffset");
      this.labelXOffset.Name = "labelXOffset";
      // 
      // checkBoxHighlightShape
      // 
      resources.ApplyResources(this.checkBoxHighlightShape, "checkBoxHighlightShape");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxHighlightShape, 2);
      this.checkBoxHighlightShape.Name = "checkBoxHighlightShape";
      this.checkBoxHighlightShape.UseVisualStyleBackColor = true;
      this.checkBoxHighlightShape.CheckedChanged += new System.EventHandler(this.checkBoxHighlightShape_CheckedChanged);
      // 
      // rmauiSeparatorLabel3
      // 
      resources.ApplyResources(this.rmauiSeparatorLabel3, "rmauiSeparatorLabel3");
      this.rmauiSeparatorLabel3.AutoSizeMinimumWidth = true;
      this.tableLayoutPanel4.SetColumnSpan(this.rmauiSeparatorLabel3, 3);
      this.rmauiSeparatorLabel3.Name = "rmauiSeparatorLabel3";
      this.rmauiSeparatorLabel3.RMAUI_UseSpecialColor = false;
      // 
      // checkBoxTransparency
      // 
      resources.ApplyResources(this.checkBoxTransparency, "checkBoxTransparency");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxTransparency, 2);
      this.checkBoxTransparency.Name = "checkBoxTransparency";
      this.checkBoxTransparency.UseVisualStyleBackColor = true;
      this.checkBoxTransparency.CheckedChanged += new System.EventHandler(this.checkBoxTransparency_CheckedChanged);
      // 
      // checkBoxTranslucency
      // 
      resources.ApplyResources(this.checkBoxTranslucency, "checkBoxTranslucency");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxTranslucency, 2);
      this.checkBoxTranslucency.Name = "checkBoxTranslucency";
      this.checkBoxTranslucency.UseVisualStyleBackColor = true;
      this.checkBoxTranslucency.CheckedChanged += new System.EventHandler(this.checkBoxTranslucency_CheckedChanged);
      // 
      // checkBoxAttenuation
      // 
      resources.ApplyResources(this.checkBoxAttenuation, "checkBoxAttenuation");
      this.tableLayoutPanel4.SetColumnSpan(this.checkBoxAttenuation, 2);
      this.checkBoxAttenuation.Name = "checkBoxAttenuation";
      this.checkBoxAttenuation.UseVisualStyleBackColor = true;
      this.checkBoxAttenuation.CheckedChanged += new System.EventHandler(this.checkBoxAttenuation_CheckedChanged);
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
      // toolTip1
      // 
      this.toolTip1.IsBalloon = true;
      this.toolTip1.ShowAlways = true;
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.buttonHelp);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.tabControl1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.HelpButton = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FlamingoNXtMaterialEditorImageForm";
      this.ShowInTaskbar = false;
      this.tabControl1.ResumeLayout(false);
      this.tabPageMain.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSensitivity)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlur)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
      this.tableLayoutPanel3.ResumeLayout(false);
      this.tableLayoutPanel3.PerformLayout();
      this.tableLayoutPanel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStrength)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBump)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeightMM)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZOffset)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFacetSize)).EndInit();
      this.tabPageAdvanced.ResumeLayout(false);
      this.tableLayoutPanel4.ResumeLayout(false);
      this.tableLayoutPanel4.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownYOffset)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownXOffset)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion Windows Form Designer generated code

    #region AdvancedTab
    /// <summary>
    /// Each channel check box copies its state into the matching channel flag of MaterialImage, but
    /// only after InitializeComponentAdvancedTab has loaded the tab and only when an image exists.
    /// </summary>
    private void checkBoxBaseColor_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.BaseColorChannelOn = checkBoxBaseColor.Checked;
        Modified = true;
      }
    }

    private void checkBoxHighlightColor_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.HighlightColorChannelOn = checkBoxHighlightColor.Checked;
        Modified = true;
      }
    }

    private void checkBoxHighlightIntensity_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.HighlightIntensityChannelOn = checkBoxHighlightIntensity.Checked;
        Modified = true;
      }
    }

    /// <summary>
    /// The sharpness box drives HighlightShininessChannelOn, and the shape box below drives
    /// HighlightShininessYChannelOn.
    /// </summary>
    private void checkBoxHighlightSharpness_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.HighlightShininessChannelOn = checkBoxHighlightSharpness.Checked;
        Modified = true;
      }
    }

    private void checkBoxHighlightShape_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.HighlightShininessYChannelOn = checkBoxHighlightShape.Checked;
        Modified = true;
      }
    }

    private void checkBoxTransparency_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.TransparencyChannelOn = checkBoxTransparency.Checked;
        Modified = true;
      }
    }

    private void checkBoxTranslucency_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.TranslucencyChannelOn = checkBoxTranslucency.Checked;
        Modified = true;
      }
    }

    private void checkBoxAttenuation_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.AttenuationChannelOn = checkBoxAttenuation.Checked;
        Modified = true;
      }
    }

    /// <summary>
    /// Offsets below zero are stored as 0, and the control is then set from the stored value
    /// through Util.ClampDecimal. Example: -0.5 stores 0 and resets the control to 0.
    /// </summary>
    private void numericUpDownXOffset_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.OffsetX = Math.Max(0f, Decimal.ToSingle(numericUpDownXOffset.Value));
        if (Decimal.ToSingle(numericUpDownXOffset.Value) != MaterialImage.OffsetX)
        {
          m_bAdvancedTabValueChangedEnabled = true;
          numericUpDownXOffset.Value = Util.ClampDecimal(MaterialImage.OffsetX);
          m_bAdvancedTabValueChangedEnabled = false;
        }
        Modified = true;
      }
    }

    /// <summary>
    /// Same scheme as the X offset: negative entries are stored as 0 and the control is set from
    /// the stored value.
    /// </summary>
    private void numericUpDownYOffset_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.OffsetY = Math.Max(0f, Decimal.ToSingle(numericUpDownYOffset.Value));
        if (Decimal.ToSingle(numericUpDownYOffset.Value) != MaterialImage.OffsetY)
        {
          m_bAdvancedTabValueChangedEnabled = true;
          numericUpDownYOffset.Value = Util.ClampDecimal(MaterialImage.OffsetY);
          m_bAdvancedTabValueChangedEnabled = false;
        }
        Modified = true;
      }
    }

    /// <summary>
    /// The control works in degrees and the image in radians, so 90 becomes about 1.5708. The
    /// result is clamped to plus or minus pi, so 270 is stored as pi; unlike the offsets, the
    /// control is not rewritten.
    /// </summary>
    private void numericUpDownRotation_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bAdvancedTabValueChangedEnabled && (null != MaterialImage))
      {
        float fRotation = Decimal.ToSingle(numericUpDownRotation.Value) * (float)OnUtil.On_PI / 180.0f;
        fRotation = Math.Max(-(float)OnUtil.On_PI, Math.Min((float)OnUtil.On_PI, fRotation));
        MaterialImage.Rotation = fRotation;
        Modified = true;
      }
    }
    #endregion AdvancedTab

    #region MainTab
    /// <summary>
    /// Loads the advanced tab from MaterialImage with the tab's flag off, so the check boxes and
    /// spinners do not write back while being set. Rotation is converted from radians to degrees
    /// for display, so pi/2 shows as 90.
    /// </summary>
    public void InitializeComponentAdvancedTab()
    {
      {
        m_bAdvancedTabValueChangedEnabled = false;

        if (null != MaterialImage)
        {
          checkBoxBaseColor.Checked = MaterialImage.BaseColorChannelOn;
          checkBoxHighlightColor.Checked = MaterialImage.HighlightColorChannelOn;
          checkBoxHighlightIntensity.Checked = MaterialImage.HighlightIntensityChannelOn;
          checkBoxHighlightSharpness.Checked = MaterialImage.HighlightShininessChannelOn;
          checkBoxHighlightShape.Checked = MaterialImage.HighlightShininessYChannelOn;
          checkBoxTransparency.Checked = MaterialImage.TransparencyChannelOn;
          checkBoxTranslucency.Checked = MaterialImage.TranslucencyChannelOn;
          checkBoxAttenuation.Checked = MaterialImage.AttenuationChannelOn;

          Util.InitNumericUpDownControl(this.numericUpDownXOffset, 0, Util.MaxFloat, MaterialImage.OffsetX);
          Util.InitNumericUpDownControl(this.numericUpDownYOffset, 0, Util.MaxFloat, MaterialImage.OffsetY);
          Util.InitNumericUpDownControl(this.numericUpDownRotation, -180.0f, 180.0f, MaterialImage.Rotation * 180.0f / (float)OnUtil.On_PI);
        }

        m_bAdvancedTabValueChangedEnabled = true;
      }
    }
    /// <summary>
    /// Acts only when the index differs from the stored mask type. It then stores the index,
    /// re-enables the dependent controls through SetMaskControls and redraws the preview mask.
    /// </summary>
    private void comboBoxMaskType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled)
      {
        if (MaterialImage.MaskType != comboBoxMaskType.SelectedIndex)
        {
          MaterialImage.MaskType = comboBoxMaskType.SelectedIndex;
          SetMaskControls(comboBoxMaskType.SelectedIndex);
          Modified = true;
          RefreshButtonImageMapBitmap();
        }
      }
    }

    /// <summary>
    /// The preview color is an application setting, not part of the image, so it does not set
    /// Modified. The picker edits a local copy passed by ref; if the color comes back unchanged,
    /// nothing is updated.
    /// </summary>
    private void buttonPreviewColor_Click(object sender, System.EventArgs e)
    {
      Color previewColor = Util.AppSettings.TextureDialog.MainTabMakedColor;
      Util.ColorPicker(this, ref previewColor);
      if( previewColor != Util.AppSettings.TextureDialog.MainTabMakedColor)
      {
        Util.AppSettings.TextureDialog.MainTabMakedColor = previewColor;
        buttonPreviewColor.BackColor = previewColor;
        buttonPreviewColor.Invalidate();
        labelPreviewColor.Text = Util.ColorToString(previewColor,true);
        RefreshButtonImageMapBitmap();
      }
    }

    /// <summary>
    /// Sensitivity, blur and reverse all affect the mask, so each one redraws the preview before
    /// flagging the change.
    /// </summary>
    private void numericUpDownSensitivity_ValueChanged(object sender, System.EventArgs e)
    {
      if ((m_bMainTabValueChangedEnabled) && (null != MaterialImage))
      {
        MaterialImage.MaskSensitivity = Decimal.ToSingle(numericUpDownSensitivity.Value);
        RefreshButtonImageMapBitmap();
        Modified = true;
      }
    }

    private void numericUpDownBlur_ValueChanged(object sender, System.EventArgs e)
    {
      if ((m_bMainTabValueChangedEnabled) && (null != MaterialImage))
      {
        MaterialImage.MaskBlur = Decimal.ToSingle(numericUpDownBlur.Value);
        RefreshButtonImageMapBitmap();
        Modified = true;
      }
    }

    private void checkBoxReverse_CheckedChanged(object sender, System.EventArgs e)
    {
      if ((m_bMainTabValueChangedEnabled) && (null != MaterialImage))
      {
        MaterialImage.ReverseMaskOn = checkBoxReverse.Checked;
        RefreshButtonImageMapBitmap();
        Modified = true;
      }
    }

    /// <summary>
    /// buttonImageMap is null until InitializeComponentMainTab creates it. The button is repainted
    /// only when DrawButtonMask returns true.
    /// </summary>
    private void RefreshButtonImageMapBitmap()
    {
      if (null != buttonImageMap
        && buttonImageMap.DrawButtonMask())
        buttonImageMap.Refresh();
    }

    /// <summary>
    /// Unlike sensitivity, blur and reverse, this option does not redraw the preview.
    /// </summary>
    private void checkBoxTransparent_CheckedChanged(object sender, System.EventArgs e)
    {
      if ((m_bMainTabValueChangedEnabled) && (null != MaterialImage))
      {
        MaterialImage.TransparentMaskOn = checkBoxTransparent.Checked;
        Modified = true;
      }
    }

    /// <summary>
    /// Saved to the application settings, which InitializeComponentMainTab reads when the dialog is
    /// next set up, and also passed on to the image-map button.
    /// </summary>
    private void checkBoxShowMaskedColors_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled)
      {
        Util.AppSettings.TextureDialog.MainTabShowMaskedColors = checkBoxShowMaskedColors.Checked;
        buttonImageMap.ShowMaskedColors = checkBoxShowMaskedColors.Checked;
        Modified = true;
      }
    }

    /// <summary>
    /// The main flag is turned off so that reloading the height spinner here does not run the
    /// height handler in turn. The entered width is multiplied by m_Scale and kept at least at the
    /// control's minimum. With the lock on, TileY follows MaterialImage.Height/Width: for 100/200
    /// with width 4 and scale 1, TileY is 4 * 0.5 = 2, and the height spinner is reloaded showing
    /// 2.
    /// </summary>
    private void numericUpDownWidth_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        m_bMainTabValueChangedEnabled = false;
        float fX = Math.Max(Decimal.ToSingle(numericUpDownWidth.Minimum), Decimal.ToSingle(numericUpDownWidth.Value) * m_Scale);
        if (buttonLockTiles.Checked)
        {
          MaterialImage.TileY = Math.Max(Decimal.ToSingle(numericUpDownHeight.Minimum), fX * ((float)MaterialImage.Height / (float)MaterialImage.Width));
          Util.InitNumericUpDownControl(this.numericUpDownHeight, Util.NonZeroFloat, Util.MaxFloat, MaterialImage.TileY/m_Scale);
        }
        MaterialImage.TileX = fX;
        m_bMainTabValueChangedEnabled = true;
        Modified = true;
      }
    }

    /// <summary>
    /// Mirrors the width handler: with the lock on, TileX = fY * Width/Height. For the same 200 by
    /// 100 image, a height of 2 gives TileX 4.
    /// </summary>
    private void numericUpDownHeight_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        m_bMainTabValueChangedEnabled = false;
        float fY = Math.Max(Decimal.ToSingle(numericUpDownHeight.Minimum), Decimal.ToSingle(numericUpDownHeight.Value) * m_Scale);
        if (buttonLockTiles.Checked)
        {
          MaterialImage.TileX = Math.Max(Decimal.ToSingle(numericUpDownWidth.Minimum), fY * ((float)MaterialImage.Width / (float)MaterialImage.Height));
          Util.InitNumericUpDownControl(this.numericUpDownWidth, Util.NonZeroFloat, Util.MaxFloat, MaterialImage.TileX / m_Scale);
        }
        MaterialImage.TileY = fY;
        m_bMainTabValueChangedEnabled = true;
        Modified = true;
      }
    }

    private void checkBoxMirrorTiles_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.MirrorTilesOn = checkBoxMirrorTiles.Checked;
        Modified = true;
      }
    }

    /// <summary>
    /// Writes to the same strength field that InitializeComponentMainTab loaded for the current map
    /// type.
    /// </summary>
    private void numericUpDownStrength_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        if ((int)TallaVel.MArMaterialImage.kMapType.kNormal == MaterialImage.MapType)
        {
          MaterialImage.NormalMapStrength = Decimal.ToSingle(numericUpDownStrength.Value);
        }
        else
        {
          MaterialImage.Strength = Decimal.ToSingle(numericUpDownStrength.Value);
        }
        Modified = true;
      }
    }

    private void numericUpDownBump_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.Bump = Decimal.ToSingle(numericUpDownBump.Value);
        Modified = true;
      }
    }

    /// <summary>
    /// buttonOK_Click also copies this state onto the image and onto the slot copy when closing
    /// with OK.
    /// </summary>
    private void buttonLockTiles_Click(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        MaterialImage.LockAspectRatio = buttonLockTiles.Checked;
        Modified = true;
      }
    }

    /// <summary>
    /// After the type changes, the strength, bump and displacement controls are re-enabled for the
    /// new type. The strength spinner keeps its shown value, and its next change is written to the
    /// strength field the new type uses.
    /// </summary>
    private void comboBoxMapType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        CMapTypeComboItem mapTypeComboItem = comboBoxMapType.SelectedItem as CMapTypeComboItem;
        if (null != mapTypeComboItem)
        {
          m_MaterialImage.MapType = (int)mapTypeComboItem.MapType;
          this.EnableMainTabControls();
          Modified = true;
        }
      }
    }

    /// <summary>
    /// Displacement is the shown value times 0.001, with a floor of 0.01 on the shown value:
    /// entering 0 stores 0.00001 and resets the control to 0.01. Nothing is stored when the value
    /// already matches. The write-back runs with the main flag off so it does not re-enter this
    /// handler.
    /// </summary>
    private void numericUpDownHeightMM_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        float fHeightMM = Math.Max(0.01f, Decimal.ToSingle(numericUpDownHeightMM.Value));
        if (fHeightMM < 0.01)
          fHeightMM = 0;

        if (fHeightMM * 0.001f != MaterialImage.Displacement)
        {
          MaterialImage.Displacement = fHeightMM * 0.001f;
          Modified = true;
          m_bMainTabValueChangedEnabled = false;
          numericUpDownHeightMM.Value = new decimal(MaterialImage.Displacement * 1000.0f);
          m_bMainTabValueChangedEnabled = true;
        }
      }
    }

    /// <summary>
    /// The offset is clamped to the range -1 to 0, so 0.3 stores 0 and -2 stores -1. The control is
    /// then reset to the stored value with the main flag off.
    /// </summary>
    private void numericUpDownZOffset_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        float fZOffset = Math.Max(-1.0f, Math.Min(0.0f, Decimal.ToSingle(numericUpDownZOffset.Value)));

        if (fZOffset != MaterialImage.DispZ)
        {
          MaterialImage.DispZ = fZOffset;
          m_bMainTabValueChangedEnabled = false;
          numericUpDownZOffset.Value = new decimal(MaterialImage.DispZ);
          m_bMainTabValueChangedEnabled = true;
          Modified = true;
        }
      }
    }

    /// <summary>
    /// Same scheme as the height handler, applied to EdgeLength: the shown value times 0.001 with a
    /// floor of 0.01, so 5 stores 0.005.
    /// </summary>
    private void numericUpDownFacetSize_ValueChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled && (null != MaterialImage))
      {
        float fFacetSize = Math.Max(0.01f, Decimal.ToSingle(numericUpDownFacetSize.Value));
        if (fFacetSize < 0.01)
          fFacetSize = 0;

        if (fFacetSize * 0.001f != MaterialImage.EdgeLength)
        {
          MaterialImage.EdgeLength = fFacetSize * 0.001f;
          Modified = true;
          m_bMainTabValueChangedEnabled = false;
          numericUpDownFacetSize.Value = new decimal(MaterialImage.EdgeLength * 1000.0f);
          m_bMainTabValueChangedEnabled = true;
        }
      }
    }

    #endregion MainTab
  }
}
