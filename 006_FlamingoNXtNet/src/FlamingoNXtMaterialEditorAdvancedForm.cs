/*
 * Edits one material in a dialog whose tree view lists the material's nested procedures. Choosing
 * a node moves the material's tree pointer to that place and swaps in the tab pages that edit it.
 * Most control handlers write straight into the material and then ask the preview control to
 * re-render. The m_bFormInitialized flag is cleared whenever the code sets control values itself,
 * so those handlers skip their writes. Paired numeric boxes and track bars mirror each other, with
 * 0..1 values shown as 0..100 ticks and lengths divided by the document scale. OK waits until the
 * preview has rendered more than one pass, or five seconds have passed, so a thumbnail can be
 * stored on the material before the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FlamingoNXtNet.UI;
using MIROZO.WinForms;
using TallaVel;
using OpenNURBS = MIROZO.OpenNURBS;

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtMaterialEditorAdvancedForm : Form
  {
    #region "Form"

    /// <summary>
    /// Its tree pointer decides which node of the procedure tree each property read or write
    /// reaches, so ShowProcedure must place the pointer before any page loads or writes.
    /// </summary>
    protected CFlamingoNXtArMaterials.CArMaterial m_material;
    /// <summary>
    /// Created in the constructor only when a material exists; UpdatePreviewImage,
    /// CloseWithThumbnail and FormClosing check it for null before use.
    /// </summary>
    protected FlamingoNXtMaterialPreviewControl controlPreviewImage;
    /// <summary>
    /// Set only when a material exists; buttonOK_Click refuses to close while its ApplyChanges
    /// returns false.
    /// </summary>
    protected FlamingoNXtEditMaterialNameHelper m_EditMaterialName;
    private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

    /// <summary>False while the controls get their values, so their handlers leave the material alone.</summary>
    protected bool m_bFormInitialized;
    protected bool m_bEnableTextureValuesChanged;
    protected bool m_bUseSimpleForm;
    /// <summary>
    /// Environment.TickCount taken when the OK wait began; timerOkayToClose_Tick compares against
    /// it to end the wait after 5000 ms.
    /// </summary>
    protected int m_iTimerStart;
    /// <summary>
    /// Re-entry guards for the Main tab. One is set while a track bar or numeric box handler copies
    /// its value into its twin, so the twin's own handler returns at once instead of writing the
    /// material again.
    /// </summary>
    protected bool bTrackBarValueChanged;
    protected bool bNumericUpDownValueChanged;

    /// <summary>Model units to the units the scales show in (the document's scale).</summary>
    protected float m_Scale = 1.0f;
    /// <summary>
    /// ScaleY / ScaleX captured while the marble lock is on, 1 otherwise. For example, ScaleX 2 and
    /// ScaleY 3 give 1.5, so a new X of 4 sets Y and Z to 6.
    /// </summary>
    protected float m_MarbleScaleXtoYRatio = 1.0f;
    protected float[] m_TileJoint = new float[2];
    protected bool m_bLockScale = true;
    protected Button[] m_BumpButtons = new Button[4];
    /// <summary>
    /// 24-bit bitmap sized to the blend button's client area when the blend page is set up.
    /// </summary>
    protected Bitmap m_BlendBitmapButtonImage;
    /// <summary>
    /// Name of the current blend image map; m_sBlendImageMapFile holds the file found for it, which
    /// the file dialog prefers as its start.
    /// </summary>
    protected string m_sBlendImageMap;
    protected string m_sBlendImageMapFile;
    /// <summary>
    /// Each of these watches one track bar and raises a callback when its value changes; the
    /// preview is refreshed from those callbacks, not from the Scroll handlers.
    /// </summary>
    private RAMUITrackBarOnUpdateComponent m_IntensityTrackBarUpdateComponent;
    private RAMUITrackBarOnUpdateComponent m_FresnelTrackBarUpdateComponent;
    private RAMUITrackBarOnUpdateComponent m_SharpnessTrackBarUpdateComponent;

    /// <summary>
    /// The flag stays false through InitializeComponent, page set-up and template selection, so
    /// events raised by setting ranges or the selected item do not write into the material. It
    /// becomes true only at the end.
    /// </summary>
    public FlamingoNXtMaterialEditorAdvancedForm(ref CFlamingoNXtArMaterials.CArMaterial material)
    {
      m_material = material;
      m_bFormInitialized = false;
      InitializeComponent();

      InitializeMainTabPage();
      InitializeTransparencyTabPage();
      InitializeTexturesPage();
      InitializeBlendTabPage();
      InitializeGraniteTabPage();
      InitializeWoodTabPage();
      InitializeAngularBlendTabPage();
      InitializeTileTabPage();
      InitializeMarbleTabPage();

      // Adds one combo item per template enum value; the material's template is later matched to
      // them by integer value.
      foreach (MArMaterial.kEditorTemplate template in Enum.GetValues(typeof(MArMaterial.kEditorTemplate)))
        comboBoxTemplate.Items.Add(new CTemplateTypeComboBoxItem(template));

      if (Material != null)
      {
        m_EditMaterialName = new FlamingoNXtEditMaterialNameHelper(ref material, ref textBoxName);
        // Selects the item whose integer template equals the material's; if none matches, the
        // combo stays unselected.
        for (int i = 0; i < comboBoxTemplate.Items.Count; i++)
        {
          if ((int)((CTemplateTypeComboBoxItem)comboBoxTemplate.Items[i]).Template == Material.Template)
            comboBoxTemplate.SelectedIndex = i;
        }
        controlPreviewImage = new FlamingoNXtMaterialPreviewControl();
        // Puts the live preview control in the designer placeholder's place within the same
        // parent.
        controlPreviewImage.ReplaceControl(controlPreviewImagePlaceHolder.Parent.Controls, controlPreviewImagePlaceHolder, controlPreviewImage, "controlPreviewImage");
        controlPreviewImage.Init(ref m_material);
        controlPreviewImage.Start();
        // Selecting the root inside BuildProcedureTree loads the root's pages before the flag
        // turns true.
        BuildProcedureTree();
      }

      // The set-up component joins this container so that it is disposed with the form in Dispose.
      if (components == null)
        components = new System.ComponentModel.Container();
      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToForm = this;
      m_bFormInitialized = true;
    }

    /// <summary>The timer, menus and helpers in components go with the form.</summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    public CFlamingoNXtArMaterials.CArMaterial Material
    {
      get { return m_material; }
    }

    /// <summary>True when the user chose to edit the material with the simple form instead.</summary>
    public bool UseSimpleForm
    {
      get { return m_bUseSimpleForm; }
    }

    protected void UpdatePreviewImage()
    {
      // Every edit handler calls this after writing the material; with no preview or no material
      // it does nothing.
      if (controlPreviewImage != null && Material != null)
        controlPreviewImage.ReRender(Material);
    }

    /// <summary>
    /// The material's procedures as a tree: a leaf is a material, a node (marble, granite, wood,
    /// tile, blend, angular blend) mixes its two children. The node's tag is its place in the
    /// material (CMaterialTreeNode), the root is selected.
    /// </summary>
    private void BuildProcedureTree()
    {
      // The pointer goes to the root first because AddProcedureNode reads whatever node the
      // pointer is on. BeginUpdate and EndUpdate keep the view from redrawing during the rebuild.
      treeViewProcedures.BeginUpdate();
      treeViewProcedures.Nodes.Clear();
      Material.SetMaterialTreePtr(MArMaterial.kPtrPos.kPtrRoot);
      TreeNode root = AddProcedureNode(treeViewProcedures.Nodes);
      treeViewProcedures.ExpandAll();
      treeViewProcedures.EndUpdate();
      // Setting the selection can raise AfterSelect. The direct ShowProcedure call below loads the
      // root's pages whatever that event did.
      treeViewProcedures.SelectedNode = root;
      ShowProcedure(root);
    }

    /// <summary>
    /// Depth first: adds a node for the pointer's current place and records its level and path. For
    /// each child it moves the pointer down; when the move succeeds (non-zero), it recurses and
    /// then moves back to the parent, so the pointer ends where it started. A blend of a marble and
    /// a material gives Blend &gt; (Marble &gt; two Materials, Material).
    /// </summary>
    private TreeNode AddProcedureNode(TreeNodeCollection nodes)
    {
      TreeNode node = nodes.Add(ProcedureName());
      node.Tag = new CMaterialTreeNode(Material.PtrLevel, Material.PtrPath);
      if (!Material.IsLeaf)
      {
        MArMaterial.kPtrPos[] children = { MArMaterial.kPtrPos.kPtrFirstChild, MArMaterial.kPtrPos.kPtrSecondChild };
        foreach (MArMaterial.kPtrPos child in children)
        {
          if (Material.SetMaterialTreePtr(child) != 0)
          {
            AddProcedureNode(node.Nodes);
            Material.SetMaterialTreePtr(MArMaterial.kPtrPos.kPtrParent);
          }
        }
      }
      return node;
    }

    private string ProcedureName()
    {
      // Leaves are labelled as materials; node types not listed fall to the generic procedure
      // label.
      if (Material.IsLeaf)
        return Localization.LocalizeString("Material", 0);
      switch ((MArMaterial.kNodeType)Material.NodeType)
      {
        case MArMaterial.kNodeType.kMarble: return Localization.LocalizeString("Marble", 411);
        case MArMaterial.kNodeType.kGranite: return Localization.LocalizeString("Granite", 410);
        case MArMaterial.kNodeType.kWood: return Localization.LocalizeString("Wood", 0);
        case MArMaterial.kNodeType.kTile: return Localization.LocalizeString("Tile", 0);
        case MArMaterial.kNodeType.kBlend: return Localization.LocalizeString("Blend", 0);
        case MArMaterial.kNodeType.kAngularBlend: return Localization.LocalizeString("Angular blend", 0);
        default: return Localization.LocalizeString("Procedure", 0);
      }
    }

    /// <summary>Moves the material to the node's place and shows the pages of that procedure.</summary>
    private void ShowProcedure(TreeNode node)
    {
      // A null node or a tag that is not a CMaterialTreeNode leaves the pages and the pointer
      // unchanged.
      CMaterialTreeNode place = node == null ? null : node.Tag as CMaterialTreeNode;
      if (place == null || Material == null)
        return;
      // Restores the previous flag value rather than true, so a call made during the constructor
      // keeps the form uninitialized.
      bool bWasInitialized = m_bFormInitialized;
      m_bFormInitialized = false;
      Material.SetMaterialTreePtr(place.Level, place.Path);
      // Clears the pages, then adds only those for the node's kind. A node type missing from the
      // switch ends with no pages.
      tabControl1.TabPages.Clear();
      if (Material.IsLeaf)
      {
        tabControl1.TabPages.AddRange(new TabPage[] { tabPageMain, tabPageTransparency, tabPageTextures });
        LoadMaterial_MainTab();
        LoadMaterial_TransparencyTab();
        LoadMaterial_TexturesTab();
      }
      else
      {
        switch ((MArMaterial.kNodeType)Material.NodeType)
        {
          case MArMaterial.kNodeType.kMarble:
            tabControl1.TabPages.Add(tabPageMarble);
            LoadMaterial_MarbleTab(false);
            break;
          case MArMaterial.kNodeType.kWood:
            // Wood reuses the marble page, where LoadMaterial_MarbleTab(true) relabels the width
            // as ring width, and also loads the wood values.
            tabControl1.TabPages.Add(tabPageMarble);
            LoadMaterial_MarbleTab(true);
            LoadMaterial_WoodTab();
            break;
          case MArMaterial.kNodeType.kGranite:
            tabControl1.TabPages.Add(tabPageGranite);
            LoadMaterial_GraniteTab();
            break;
          case MArMaterial.kNodeType.kTile:
            tabControl1.TabPages.Add(tabPageTile);
            LoadMaterial_TileTab();
            break;
          case MArMaterial.kNodeType.kBlend:
            tabControl1.TabPages.Add(tabPageBlend);
            LoadMaterial_BlendTab();
            break;
          case MArMaterial.kNodeType.kAngularBlend:
            tabControl1.TabPages.Add(tabPageAngularBlend);
            LoadMaterial_AngularBlendTab();
            break;
        }
      }
      m_bFormInitialized = bWasInitialized;
    }

    private void treeViewProcedures_AfterSelect(object sender, TreeViewEventArgs e)
    {
      ShowProcedure(e.Node);
    }

    private void treeViewProcedures_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      // A right click selects the clicked node first, so the context-menu commands, which act on
      // SelectedNode, work on that node.
      if (e.Button == MouseButtons.Right)
        treeViewProcedures.SelectedNode = e.Node;
    }

    /// <summary>Turns the selected material into a procedure of the given kind mixing two copies of it.</summary>
    private void AddProcedure(MArMaterial.kNodeType type)
    {
      // ShowProcedure moves the pointer back to the selected node, since other code may have left
      // it elsewhere. Only a leaf can become a procedure; the rebuild then reflects the new shape
      // and reselects the root.
      if (Material == null || treeViewProcedures.SelectedNode == null)
        return;
      ShowProcedure(treeViewProcedures.SelectedNode);
      if (!Material.IsLeaf)
        return;
      Material.CreateNode((int)type);
      BuildProcedureTree();
      UpdatePreviewImage();
    }

    private void ToolStripMenuItemTreeAngularBlend_Click(object sender, EventArgs e) { AddProcedure(MArMaterial.kNodeType.kAngularBlend); }
    private void ToolStripMenuItemTreeBlend_Click(object sender, EventArgs e) { AddProcedure(MArMaterial.kNodeType.kBlend); }
    private void ToolStripMenuItemTreeGranite_Click(object sender, EventArgs e) { AddProcedure(MArMaterial.kNodeType.kGranite); }
    private void ToolStripMenuItemTreeMarble_Click(object sender, EventArgs e) { AddProcedure(MArMaterial.kNodeType.kMarble); }
    private void ToolStripMenuItemTreeTile_Click(object sender, EventArgs e) { AddProcedure(MArMaterial.kNodeType.kTile); }
    private void ToolStripMenuItemTreeWood_Click(object sender, EventArgs e) { AddProcedure(MArMaterial.kNodeType.kWood); }

    /// <summary>Turns the selected procedure back into a material.</summary>
    private void ToolStripMenuItemTreeRemove_Click(object sender, EventArgs e)
    {
      // Only a procedure node can be collapsed; leaves are left alone. The pointer is placed at
      // the selected node first because CollapseNode acts at the pointer.
      if (Material == null || treeViewProcedures.SelectedNode == null)
        return;
      ShowProcedure(treeViewProcedures.SelectedNode);
      if (Material.IsLeaf)
        return;
      Material.CollapseNode();
      BuildProcedureTree();
      UpdatePreviewImage();
    }

    private void comboBoxTemplate_SelectedIndexChanged(object sender, EventArgs e)
    {
      CTemplateTypeComboBoxItem item = comboBoxTemplate.SelectedItem as CTemplateTypeComboBoxItem;
      // Ignored while loading, when the selected item is not a template item, or when there is no
      // material.
      if (m_bFormInitialized && item != null && Material != null)
        Material.Template = (int)item.Template;
    }

    private void buttonSimple_Click(object sender, EventArgs e)
    {
      // The caller reads UseSimpleForm after the dialog closes; the close itself goes through the
      // normal OK path.
      m_bUseSimpleForm = true;
      buttonOK_Click(sender, e);
    }

    /// <summary>
    /// Keeps the name and closes with a thumbnail once the preview has rendered more than one
    /// pass; before that the form waits (at most 5 seconds) on its timer.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
      // An enabled timer means a wait is already running, so repeated clicks do nothing. During
      // the wait the form is disabled and shows the wait cursor until the tick closes it.
      if (!timerOkayToClose.Enabled && (m_EditMaterialName == null || m_EditMaterialName.ApplyChanges()))
      {
        if (controlPreviewImage == null || controlPreviewImage.PassesCompleted > 1)
        {
          CloseWithThumbnail();
        }
        else
        {
          Enabled = false;
          Cursor.Current = Cursors.WaitCursor;
          m_iTimerStart = Environment.TickCount;
          timerOkayToClose.Enabled = true;
          timerOkayToClose.Start();
        }
      }
    }

    private void CloseWithThumbnail()
    {
      // The preview is stopped before its bitmap is taken, and only that bitmap becomes the
      // material's thumbnail.
      if (controlPreviewImage != null)
      {
        controlPreviewImage.Stop();
        Material.ThumbnailImage = controlPreviewImage.GetPreviewBitmap();
      }
      DialogResult = DialogResult.OK;
      Close();
    }

    private void timerOkayToClose_Tick(object sender, EventArgs e)
    {
      // Ends the wait when the preview has passed its second pass or more than 5000 ms have
      // passed. For example, a start of 10000 and a tick at 15001 differ by 5001 and close. It
      // re-enables the form before closing.
      if (controlPreviewImage.PassesCompleted > 1 || Environment.TickCount - m_iTimerStart > 5000)
      {
        timerOkayToClose.Enabled = false;
        timerOkayToClose.Stop();
        Cursor.Current = Cursors.Default;
        Enabled = true;
        CloseWithThumbnail();
      }
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void buttonHelp_Click(object sender, EventArgs e)
    {
      Rhino.UI.Help.HelpDictionary.Dictionary.DoHelp("IDH_ADVANCED_MATERIAL_EDITOR");
    }

    /// <summary>Stops the preview as the form closes.</summary>
    private void FlamingoNXtMaterialEditorAdvancedForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Stops the preview for every close path, including Cancel and the window's close box.
      if (controlPreviewImage != null)
        controlPreviewImage.Stop();
    }

    #endregion

    #region "Angular Blend"

    /// <summary>
    /// Both angles are edited in whole degrees from 0 to 90, although the material stores them in
    /// radians.
    /// </summary>
    protected void InitializeAngularBlendTabPage()
    {
      Util.InitNumericUpDownControl(numericUpDownAngularBlendStart,
                                    0.0f, 90.0f, 0.0f);

      numericUpDownAngularBlendStart.Increment = 1;

      Util.InitNumericUpDownControl(numericUpDownAngularBlendStop,
                                    0.0f, 90.0f, 0.0f);

      numericUpDownAngularBlendStop.Increment = 1;
    }

    protected void LoadMaterial_AngularBlendTab()
    {
      if (Material != null)
      {
        // Start's maximum is opened to 90 first so a stored angle fits. Stop's minimum is then set
        // to start, and stop takes the larger stored angle, so the two boxes cannot cross. Stored
        // angles of 60° and 30° load as start 60 and stop 60.
        numericUpDownAngularBlendStart.Maximum = new decimal(90.0f);
        numericUpDownAngularBlendStart.Value =
          Util.ClampDecimal(
            Math.Max(0.0f, Util.RadianToDegree(Material.Angle(0))));
        numericUpDownAngularBlendStop.Minimum =
          numericUpDownAngularBlendStart.Value;
        // Negative stored angles show as 0.
        numericUpDownAngularBlendStop.Value =
          Util.ClampDecimal(
            Math.Max(0.0f,
                     Util.RadianToDegree(Math.Max(Material.Angle(0),
                                                  Material.Angle(1)))));
        numericUpDownAngularBlendStart.Maximum =
          numericUpDownAngularBlendStop.Value;
      }
    }

    private void numericUpDownAngularBlendStart_ValueChanged(
      object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        // Writes angle 0 in radians, then raises stop's minimum so stop cannot fall below the new
        // start.
        Material.SetAngle(
          Util.DegreeToRadian(Decimal.ToSingle(
                                numericUpDownAngularBlendStart.Value)), 0);
        numericUpDownAngularBlendStop.Minimum =
          numericUpDownAngularBlendStart.Value;
        UpdatePreviewImage();
      }
    }

    private void numericUpDownAngularBlendStop_ValueChanged(
      object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        // Writes angle 1, then lowers start's maximum to the new stop so start cannot pass it.
        Material.SetAngle(
          Util.DegreeToRadian(Decimal.ToSingle(
                                numericUpDownAngularBlendStop.Value)), 1);
        numericUpDownAngularBlendStart.Maximum =
          numericUpDownAngularBlendStop.Value;

        UpdatePreviewImage();
      }
    }

    #endregion

    #region "Blend"

    protected void InitializeBlendTabPage()
    {
      // The width and height lock starts on, so editing one size keeps the blend image's aspect.
      buttonBlendLock.Checked = true;

      Util.InitNumericUpDownControl(numericUpDownBlend, 0.0f, 1.0f, 0.0f);
      Util.InitTrackBarControl(trackBarBlend, 0, 100, 0);

      Util.InitNumericUpDownControl(numericUpDownBlendWidth,
                                    0.0f, Util.MaxFloat, 0.0f);
      Util.InitNumericUpDownControl(numericUpDownBlendHeight,
                                    0.0f, Util.MaxFloat, 0.0f);

      buttonBlendBitmap.BackgroundImageLayout = ImageLayout.Stretch;
      m_BlendBitmapButtonImage =
        new Bitmap(buttonBlendBitmap.ClientRectangle.Width,
                   buttonBlendBitmap.ClientRectangle.Height,
                   System.Drawing.Imaging.PixelFormat.Format24bppRgb);

      // Fills the link-style combo; with no material it is given a null image map.
      ImageLinkStyleComboBoxItem.InitComboBox(comboBoxLinkStyle,
                                              Material == null
                                                ? null
                                                : Material.BlendImage());
    }

    protected void LoadMaterial_BlendTab()
    {
      if (Material != null)
      {
        // Refreshes m_Scale from the active document, since widths and heights are shown as model
        // scale divided by it. ScaleX 20 with a scale of 10 shows a width of 2.
        if (Util.ActiveDoc() != null)
          m_Scale = (float) Util.ActiveDoc().GetRhinoDocScale(true);

        Util.InitNumericUpDownControl(numericUpDownBlend,
                                      0.0f, 1.0f, Material.Weight);
        // Weight 0.37 shows as 37 ticks after rounding.
        Util.InitTrackBarControl(trackBarBlend, 0, 100,
                                 OpenNURBS.OnUtil.ON_Round(Material.
                                                             Weight * 100.0f));

        checkBoxBlendUseImage.Checked = Material.BlendUseImage;
        checkBoxBlendUseAlpha.Checked = Material.BlendUseAlpha;
        checkBoxBlendReverse.Checked = Material.BlendReverseImage;
        checkBoxBlendMirror.Checked = Material.BlendMirrorTiles;

        numericUpDownBlendWidth.Value =
          Util.ClampDecimal(Material.ScaleX / m_Scale);
        numericUpDownBlendHeight.Value =
          Util.ClampDecimal(Material.ScaleY / m_Scale);

        InitBlendImageButton();
        EnableBlendControls();
      }
    }

    /// <summary>
    /// Remembers the image map's name and the file found for it, so the file dialog opens at that
    /// image. A null map is still passed to the button, which shows no image.
    /// </summary>
    private void InitBlendImageButton()
    {
      TallaVel.MArImageMap imageMap = null;

      if (Material != null)
      {
        imageMap = Material.BlendImage();

        if (imageMap != null)
        {
          m_sBlendImageMap = imageMap.Name;

          if (m_sBlendImageMap != null &&
              m_sBlendImageMap.Length > 0)
            m_sBlendImageMapFile = Util.FindFile(m_sBlendImageMap);
        }
      }

      Util.SetButtonImageFromArImageMap(buttonBlendBitmap, -1, imageMap,
                                        toolTip1);
      imageMap = null;
    }

    private void EnableBlendControls()
    {
      // The image-related controls and the fixed-weight controls are enabled opposite to each
      // other, following the use-image check box.
      bool bUseBlendImage = checkBoxBlendUseImage.Checked;

      buttonBlendBitmap.Enabled = bUseBlendImage;
      separatorLabelBlendTiles.Enabled = bUseBlendImage;
      labelBlendWidth.Enabled = bUseBlendImage;
      numericUpDownBlendWidth.Enabled = bUseBlendImage;
      labelBlendHeight.Enabled = bUseBlendImage;
      numericUpDownBlendHeight.Enabled = bUseBlendImage;
      buttonBlendLock.Enabled = bUseBlendImage;
      checkBoxBlendMirror.Enabled = bUseBlendImage;
      checkBoxBlendUseAlpha.Enabled = bUseBlendImage;
      checkBoxBlendReverse.Enabled = bUseBlendImage;
      comboBoxLinkStyle.Enabled = bUseBlendImage;

      labelBlend.Enabled = !bUseBlendImage;
      numericUpDownBlend.Enabled = !bUseBlendImage;
      trackBarBlend.Enabled = !bUseBlendImage;
    }

    private void numericUpDownBlend_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        Material.Weight = Decimal.ToSingle(numericUpDownBlend.Value);

        // The flag is cleared while the track bar is moved so no handler writes the weight back.
        // For example, 0.456 becomes ON_Round(45.6) = 46 ticks.
        m_bFormInitialized = false;
        trackBarBlend.Value =
          OpenNURBS.OnUtil.ON_Round(Material.Weight * 100.0f);
        m_bFormInitialized = true;
        UpdatePreviewImage();
      }
    }

    private void trackBarBlend_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        // Each tick is 0.01, so 46 ticks store a weight of 0.46; the box gets the value clamped to
        // 0..1.
        Material.Weight = trackBarBlend.Value * 0.01f;

        m_bFormInitialized = false;
        numericUpDownBlend.Value =
          Util.ClampDecimal(Math.Max(0.0f,
                                     Math.Min(1.0f, Material.Weight)));
        m_bFormInitialized = true;
        UpdatePreviewImage();
      }
    }

    private void checkBoxBlendUseImage_CheckedChanged(object sender,
                                                      EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        Material.BlendUseImage = checkBoxBlendUseImage.Checked;
        EnableBlendControls();
        UpdatePreviewImage();
      }
    }

    private void checkBoxBlendUseAlpha_CheckedChanged(object sender,
                                                      EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        Material.BlendUseAlpha = checkBoxBlendUseAlpha.Checked;
        UpdatePreviewImage();
      }
    }

    private void checkBoxBlendReverse_CheckedChanged(object sender,
                                                     EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        Material.BlendReverseImage = checkBoxBlendReverse.Checked;
        UpdatePreviewImage();
      }
    }

    private void numericUpDownBlendWidth_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        // Converts the shown width back to model units by multiplying by m_Scale, with negatives
        // raised to 0.
        float fValue =
          Math.Max(0.0f, Decimal.ToSingle(numericUpDownBlendWidth.Value) *
                         m_Scale);

        if (buttonBlendLock.Checked)
        {
          // The ratio is taken before ScaleX changes so the old aspect is kept. ScaleX 2, ScaleY 1
          // and a new width of 4 at scale 1 give a ratio of 0.5 and ScaleY 2. The flag is cleared
          // while the height box is updated so its handler does not run.
          float fRatio = Material.ScaleY / Material.ScaleX;

          m_bFormInitialized = false;
          Material.ScaleY = (Math.Max(0.0f, fValue * fRatio));
          numericUpDownBlendHeight.Value =
            Util.ClampDecimal(Material.ScaleY / m_Scale);
          m_bFormInitialized = true;
        }

        Material.ScaleX = fValue;
        UpdatePreviewImage();
      }
    }

    private void numericUpDownBlendHeight_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        float fValue = Math.Max(0.0f,
                                Decimal.ToSingle(
                                  numericUpDownBlendHeight.Value) * m_Scale);

        // Mirrors the width handler: ScaleX is recomputed from the old ScaleX/ScaleY before ScaleY
        // takes the new value.
        if (buttonBlendLock.Checked)
        {
          m_bFormInitialized = false;

          float fRatio = Material.ScaleX / Material.ScaleY;

          Material.ScaleX =
            Math.Max(0.0f, fValue * (Material.ScaleX / Material.ScaleY));
          numericUpDownBlendWidth.Value =
            Util.ClampDecimal(Material.ScaleX / m_Scale);
          m_bFormInitialized = true;
        }

        Material.ScaleY = fValue;
        UpdatePreviewImage();
      }
    }

    private void checkBoxBlendMirror_CheckedChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        Material.BlendMirrorTiles = checkBoxBlendMirror.Checked;
        UpdatePreviewImage();
      }
    }

    private void buttonBlendBitmap_Click(object sender, EventArgs e)
    {
      if (Material != null)
      {
        // The dialog starts at the resolved file path, or at the bare image name when no file was
        // found.
        String sFileName = m_sBlendImageMapFile;

        if (sFileName == null ||
            sFileName.Length < 1)
          sFileName = m_sBlendImageMap;

        if (Util.GetBitmapOpenFileDialog(this, ref sFileName))
        {
          TallaVel.MArImageMap imageMap = new TallaVel.MArImageMap();

          if (imageMap != null)
          {
            // The chosen link style is applied to the new map before Init loads the file.
            ImageLinkStyleComboBoxItem item =
              ImageLinkStyleComboBoxItem.SelectedLinkedStyleComboBoxItem(
                comboBoxLinkStyle);
            if (item != null)
            {
              imageMap.Linked = item.Linked;
              imageMap.Embedded = item.Embeded;
            }

            // The material gets the new image and the button is refreshed only when Init succeeds;
            // a cancelled dialog or failed load leaves the old image in place.
            if (imageMap.Init(sFileName))
            {
              Material.SetBlendImage(imageMap);
              InitBlendImageButton();
              UpdatePreviewImage();
            }
          }
        }
      }
    }

    private void comboBoxLinkStyle_SelectedIndexChanged(object sender,
                                                        EventArgs e)
    {
      // Rewrites the current blend image with the new link style; with no blend image nothing
      // changes.
      if (m_bFormInitialized && Material != null)
      {
        TallaVel.MArImageMap imageMap = Material.BlendImage();

        if (imageMap != null)
        {
          ImageLinkStyleComboBoxItem.SetImageMapLinkStyle(comboBoxLinkStyle,
                                                          imageMap);
          Material.SetBlendImage(imageMap);
          imageMap = null;
        }
      }
    }

    #endregion

    #region "Granite"

    protected void InitializeGraniteTabPage()
    {
    }

    protected void LoadMaterial_GraniteTab()
    {
    }

    #endregion

    #region "Main"

    protected void InitializeMainTabPage()
    {
      // The three highlight items are kept unsorted because their indexes 0, 1 and 2 are used
      // directly as HighlightType values by the handlers.
      ReflectiveShaderComboBoxItem.InitComboBox(comboBoxType);

      comboBoxHighlight.Sorted = false;
      comboBoxHighlight.Items.Add(Localization.LocalizeString("White", 448));
      comboBoxHighlight.Items.Add(Localization.LocalizeString("Metallic", 449));
      comboBoxHighlight.Items.Add(Localization.LocalizeString("Custom", 450));
      trackBarIntensity.Minimum = 0;
      trackBarIntensity.Maximum = 100;
      numericUpDownIntensity.Minimum = new decimal(0.0f);
      numericUpDownIntensity.Maximum = new decimal(1.0f);

      trackBarFresnel.Minimum = 0;
      trackBarFresnel.Maximum = 100;
      numericUpDownFresnel.Minimum = new decimal(0.0f);
      numericUpDownFresnel.Maximum = new decimal(1.0f);

      trackBarSharpness.Minimum = 0;
      trackBarSharpness.Maximum = 100;
      numericUpDownSharpness.Minimum = new decimal(0.0f);
      numericUpDownSharpness.Maximum = new decimal(1.0f);

      colorControl.ColorControlColorChanged += colorControl_ColorControlColorChanged;

      // The intensity and Fresnel track bars share one callback and sharpness has its own; they
      // refresh the preview after values change, since the Scroll handlers only write the
      // material.
      HookTrackBarUpdate(ref m_IntensityTrackBarUpdateComponent, 
                         trackBarIntensity,
                        IntensityTrackBarUpdateComponent_TrackBarValueChanged);
      HookTrackBarUpdate ( ref m_FresnelTrackBarUpdateComponent, 
                          trackBarFresnel,
                        IntensityTrackBarUpdateComponent_TrackBarValueChanged);
      HookTrackBarUpdate(ref m_SharpnessTrackBarUpdateComponent, 
                         trackBarSharpness,
                IntensityTrackBarUpdateComponent_SharpnessTrackBarValueChanged);
    }

    void HookTrackBarUpdate ( ref RAMUITrackBarOnUpdateComponent updateComponent,
                              TrackBar trackBar,
                              EventHandler eventHandler )
    {
      // Creates and hooks the component only when the field is still null, so a second call does
      // not add a second handler.
      if ( null == updateComponent )
      {
        updateComponent = new RAMUITrackBarOnUpdateComponent(components);

        if ( null != updateComponent )
        {
          updateComponent.TrackBar = trackBar;
          updateComponent.TrackBarValueChanged += eventHandler.Invoke;
        }
      }
    }

    void colorControl_ColorControlColorChanged ( object sender, RMAUIColorControl.ColorControlEventArgs e )
    {
      // With highlight type 1 the highlight follows the material color, so the highlight color and
      // its button change with it.
      if ( m_bFormInitialized )
      {
        Material.Color = new TallaVel.ArNxtColor( e.R, e.G, e.B );

        if ( Material.HighlightType == 1 )
        {
          Material.HighlightColor = Material.Color;
          buttonHighlightColor.BackColor =
            Util.ArNxtColorToColor ( Material.HighlightColor, 255 );
        }
        UpdatePreviewImage();
      }
    }

    protected void LoadMaterial_MainTab()
    {
      // The filled highlight combo is a precondition; without items nothing loads.
      if (Material != null && comboBoxHighlight.Items.Count > 0)
      {
        SetColorButtonToMaterial();

        // Any highlight type other than 0 or 1 is shown as the third item.
        switch (Material.HighlightType)
        {
          case 0:
            comboBoxHighlight.SelectedIndex = 0;
            break;

          case 1:
            comboBoxHighlight.SelectedIndex = 1;
            break;

          default:
            comboBoxHighlight.SelectedIndex = 2;
            break;
        }

        ReflectiveShaderComboBoxItem.SelectComboBoxItem(comboBoxType,
                                                        Material.
                                                          ReflectiveShader);
        EnableHighlightControls();

        Util.InitTrackBarControl(trackBarIntensity, 0, 100,
                                 OpenNURBS.OnUtil.ON_Round(Material.
                                                             HighlightIntensity *
                                                           100.0f));
        Util.InitNumericUpDownControl(numericUpDownIntensity, 0.0f, 1.0f,
                                      Material.HighlightIntensity);

        Util.InitNumericUpDownControl(numericUpDownFresnel, 0.0f, 1.0f,
                                      Material.Fresnel);
        Util.InitTrackBarControl(trackBarFresnel, 0, 100,
                                 OpenNURBS.OnUtil.ON_Round(Material.Fresnel *
                                                           100.0f));

        // Sharpness and the Shininess twins show the same value, clamped to 0..100 ticks and 0..1.
        // A stored 1.3 shows as 100 and 1.
        trackBarSharpness.Value =
          Math.Max(0, Math.Min(100,
                               OpenNURBS.OnUtil.ON_Round(
                                 Material.Shininess * 100.0f)));
        numericUpDownSharpness.Value =
          Util.ClampDecimal(Math.Max(0.0f, Math.Min(1.0f,
                                                    Material.Shininess)));
        trackBarShininess.Value = trackBarSharpness.Value;
        numericUpDownShininess.Value = numericUpDownSharpness.Value;
      }
    }

    /// <summary>
    /// Fresnel, sharpness and highlight controls are enabled when intensity is non-zero or
    /// transparency is above zero.
    /// </summary>
    private void EnableHighlightControls()
    {
      int iEnable = 0;

      if (Material.HighlightIntensity == 0.0f)
        iEnable = 0;
      else
        iEnable = 1;

      iEnable |= (Material.Transparency > 0.0f) ? 1 : 0;

      labelFresnel.Enabled = (iEnable != 0);
      numericUpDownFresnel.Enabled = (iEnable != 0);
      trackBarFresnel.Enabled = (iEnable != 0);
      comboBoxHighlight.Enabled = (iEnable != 0);
      labelHighlightColor.Enabled = (iEnable != 0);
      labelSharpness.Enabled = (iEnable != 0);
      trackBarSharpness.Enabled = (iEnable != 0);
      numericUpDownSharpness.Enabled = (iEnable != 0);

      int ihighlightType = Material.HighlightType;

      // The highlight color button also needs a highlight type other than 0. Its color shows the
      // custom highlight color for type 2, the material color for type 1 and white otherwise.
      iEnable = ((iEnable != 0) && (ihighlightType != 0)) ? 1 : 0;
      buttonHighlightColor.Enabled = (iEnable != 0);

      if (ihighlightType == 2)
        buttonHighlightColor.BackColor =
          Util.ArNxtColorToColor(Material.HighlightColor, 255);
      else if (ihighlightType == 1)
        buttonHighlightColor.BackColor =
          Util.ArNxtColorToColor(Material.Color, 255);
      else
        buttonHighlightColor.BackColor = Color.White;
    }

    private void SetColorButtonToMaterial()
    {
      if (m_material != null)
      {
        TallaVel.ArNxtColor color = Material.Color;
        colorControl.SetRGB(color.m_r, color.m_g, color.m_b);
      }
    }

    private void numericUpDownIntensity_ValueChanged(object sender,
                                                     EventArgs e)
    {
      // The guards stop the echo from the track bar. A value of 0.254 stores 0.254 and moves the
      // bar to 25.
      if (m_bFormInitialized && !bTrackBarValueChanged &&
          !bNumericUpDownValueChanged)
      {
        bNumericUpDownValueChanged = true;
        Material.HighlightIntensity =
          Decimal.ToSingle(numericUpDownIntensity.Value);
        trackBarIntensity.Value =
          Math.Max(0, Math.Min(100,
                               OpenNURBS.OnUtil.ON_Round(Material.
                                                           HighlightIntensity *
                                                         100.0f)));

        EnableHighlightControls();
        bNumericUpDownValueChanged = false;
        UpdatePreviewImage();
      }
    }

    /// <summary>
    /// Called by the components watching the intensity and Fresnel bars; skips the preview while
    /// either twin is being synced.
    /// </summary>
    private void IntensityTrackBarUpdateComponent_TrackBarValueChanged(
      object sender, EventArgs e)
    {
      if (m_bFormInitialized && !bNumericUpDownValueChanged &&
          !bTrackBarValueChanged)
        UpdatePreviewImage();
    }

    /// <summary>
    /// Writes the material and syncs the box without a preview. Setting the box value raises its
    /// ValueChanged, which returns at once because bTrackBarValueChanged is set.
    /// </summary>
    private void trackBarIntensity_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized && !bNumericUpDownValueChanged &&
          !bTrackBarValueChanged)
      {
        bTrackBarValueChanged = true;
        Material.HighlightIntensity = trackBarIntensity.Value * 0.01f;
        numericUpDownIntensity.Value =
          Util.ClampDecimal(Material.HighlightIntensity);

        EnableHighlightControls();
        bTrackBarValueChanged = false;
      }
    }

    private void trackBarFresnel_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized && !bNumericUpDownValueChanged &&
          !bTrackBarValueChanged)
      {
        bTrackBarValueChanged = true;
        Material.Fresnel = trackBarFresnel.Value * 0.01f;
        numericUpDownFresnel.Value = Util.ClampDecimal(Material.Fresnel);
        bTrackBarValueChanged = false;
      }
    }

    private void numericUpDownFresnel_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && !bTrackBarValueChanged &&
          !bNumericUpDownValueChanged)
      {
        bNumericUpDownValueChanged = true;
        Material.Fresnel = Decimal.ToSingle(numericUpDownFresnel.Value);
        trackBarFresnel.Value =
          Math.Max(0, Math.Min(100,
                               OpenNURBS.OnUtil.ON_Round(
                                 Material.Fresnel * 100.0f)));
        bNumericUpDownValueChanged = false;
        UpdatePreviewImage();
      }
    }
    
    private void IntensityTrackBarUpdateComponent_SharpnessTrackBarValueChanged(
      object sender, EventArgs e)
    {
      // No preview is drawn here while ShininessYOn is set.
      if (m_bFormInitialized && !bNumericUpDownValueChanged &&
          !bTrackBarValueChanged && !Material.ShininessYOn)
        UpdatePreviewImage();
    }

    /// <summary>
    /// Shared by numericUpDownSharpness and numericUpDownShininess. The sender decides which box is
    /// the source; the other box and both track bars copy it.
    /// </summary>
    private void numericUpDownSharpness_ValueChanged(object sender,
                                                     EventArgs e)
    {
      if (m_bFormInitialized && !bTrackBarValueChanged &&
          !bNumericUpDownValueChanged)
      {
        bNumericUpDownValueChanged = true;

        if (sender == numericUpDownSharpness)
        {
          Material.Shininess = Decimal.ToSingle(numericUpDownSharpness.Value);
          numericUpDownShininess.Value = numericUpDownSharpness.Value;
        }
        else
        {
          Material.Shininess = Decimal.ToSingle(numericUpDownShininess.Value);
          numericUpDownSharpness.Value = numericUpDownShininess.Value;
        }

        trackBarSharpness.Value =
          Math.Max(0, Math.Min(100,
                               OpenNURBS.OnUtil.ON_Round(
                                 Material.Shininess * 100.0f)));
        trackBarShininess.Value = trackBarSharpness.Value;
        bNumericUpDownValueChanged = false;
        if (!Material.ShininessYOn)
          UpdatePreviewImage();
      }
    }

    /// <summary>
    /// Shared by the two sharpness and shininess track bars in the same way. One tick is 0.01 of
    /// shininess.
    /// </summary>
    private void trackBarSharpness_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized && !bNumericUpDownValueChanged &&
          !bTrackBarValueChanged)
      {
        bTrackBarValueChanged = true;

        if (sender == trackBarSharpness)
        {
          Material.Shininess = trackBarSharpness.Value * 0.01f;
          trackBarShininess.Value = trackBarSharpness.Value;
        }
        else
        {
          Material.Shininess = trackBarShininess.Value * 0.01f;
          trackBarSharpness.Value = trackBarShininess.Value;
        }

        numericUpDownSharpness.Value = Util.ClampDecimal(Material.Shininess);
        numericUpDownShininess.Value = numericUpDownSharpness.Value;
        bTrackBarValueChanged = false;
      }
    }

    private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        ReflectiveShaderComboBoxItem item = comboBoxType.SelectedItem 
                                              as ReflectiveShaderComboBoxItem;

        if (item != null)
        {
          Material.ReflectiveShader = item.ReflectiveShader;
          UpdatePreviewImage();
        }
      }
    }

    private void comboBoxHighlight_SelectedIndexChanged(object sender,
                                                        EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        // A selected index of -1 or any other value returns without changes. Moving from type 1 to
        // Custom first copies the material color, so the custom color starts from the color that
        // was shown.
        switch (comboBoxHighlight.SelectedIndex)
        {
          default:
            return;

          case 0:
            Material.HighlightType = 0;
            break;

          case 1:
            Material.HighlightType = 1;
            break;

          case 2:
            if (Material.HighlightType == 1)
              Material.HighlightColor = Material.Color;

            Material.HighlightType = 2;
            break;
        }

        EnableHighlightControls();
        UpdatePreviewImage();
      }
    }

    private void buttonHighlightColor_Click(object sender, EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        // The picker starts from the color the button shows; colorNew keeps that start for the
        // comparison.
        TallaVel.ArNxtColor color =
          (Material.HighlightType == 1)
            ? Material.Color
            : Material.HighlightColor;

        TallaVel.ArNxtColor colorNew = color;

        if (Util.ColorPicker(this, ref color))
        {
          // Nothing changes unless the picked RGB differs. Switching to Custom goes through the
          // combo with the flag cleared, so the combo handler does not copy the material color
          // over the pick.
          if (!Util.ArNxtColorCompareRGB(color, colorNew))
          {
            if (Material.HighlightType != 2)
            {
              m_bFormInitialized = false;
              comboBoxHighlight.SelectedIndex = 2;
              Material.HighlightType = 2;
              m_bFormInitialized = true;
            }

            Material.HighlightColor = color;
            buttonHighlightColor.BackColor =
              Util.ArNxtColorToColor(color, 255);
            UpdatePreviewImage();
          }
        }
      }
    }

    #endregion

    #region "Marble"

    protected void InitializeMarbleTabPage()
    {
      // Scales have a small positive minimum, so a scale is never zero when the X-to-Y ratio
      // divides by ScaleX.
      Util.InitNumericUpDownControl(numericUpDownMarbleScale,
                                    MarbleScaleMin, Util.MaxFloat, 1.0f);
      Util.InitNumericUpDownControl(numericUpDownMarbleYScale,
                                    MarbleScaleMin, Util.MaxFloat, 1.0f);
      Util.InitNumericUpDownControl(numericUpDownMarbleZScale,
                                    MarbleScaleMin, Util.MaxFloat, 1.0f);
      SetMarbleLockScaleImage();
      ComputeMarbleScaleXtoYRatio();

      Util.InitNumericUpDownControl(numericUpDownMarbleWidth,
                                    0.0f, 1.0f, 0.0f);
      Util.InitTrackBarControl(trackBarMarbleWidth, 0, 100, 0);
      Util.InitNumericUpDownControl(numericUpDownMarbleBlend,
                                    0.0f, 1.0f, 0.0f);
      Util.InitTrackBarControl(trackBarMarbleBlend, 0, 100, 0);
      // Turbulence runs from 0 to 2, shown on 0..200 ticks.
      Util.InitNumericUpDownControl(numericUpDownMarbleTurbulence,
                                    0.0f, 2.0f, 0.0f);
      Util.InitTrackBarControl(trackBarMarbleTurbulence, 0, 200, 0);
    }

    private float MarbleScaleMin
    {
      get { return 0.0000001f; }
    }

    protected void LoadMaterial_MarbleTab(bool bWood)
    {
      if (Util.ActiveDoc() != null)
        m_Scale = (float) Util.ActiveDoc().GetRhinoDocScale(true);

      if (Material != null)
      {
        // The lock state and ratio are set before the scale boxes change; the flag is off here, so
        // the scale handlers do not run.
        checkBoxMarbleLockScale.Checked = MarbleLockScale;
        SetMarbleLockScaleImage();
        ComputeMarbleScaleXtoYRatio();

        numericUpDownMarbleScale.Value =
          Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleX /
                                                     m_Scale));
        numericUpDownMarbleYScale.Value =
          Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleY /
                                                     m_Scale));
        numericUpDownMarbleZScale.Value =
          Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleZ /
                                                     m_Scale));

        bool bShowTurbulence = true;

        // With NodeType 1 the width label reads spot density and the turbulence controls are
        // hidden and left unloaded.
        if (1 == Material.NodeType)
        {
          labelMarbleWidth.Text =
            Localization.LocalizeString("Spot density:", 451);
          bShowTurbulence = false;
        }
        else if (bWood)
          labelMarbleWidth.Text =
            Localization.LocalizeString("Ring width:", 452);
        else
          labelMarbleWidth.Text =
            Localization.LocalizeString("Vein width:", 445);

        labelMarbleTurbulence.Visible = bShowTurbulence;
        numericUpDownMarbleTurbulence.Visible = bShowTurbulence;
        trackBarMarbleTurbulence.Visible = bShowTurbulence;

        // Width is shown as 1 - Weight; a weight of 0.7 shows 0.3 and 30 ticks.
        trackBarMarbleWidth.Value =
          OpenNURBS.OnUtil.ON_Round((1.0f - Material.Weight) * 100.0f);
        numericUpDownMarbleWidth.Value =
          Util.ClampDecimal(1.0f - Material.Weight);

        numericUpDownMarbleBlend.Value = Util.ClampDecimal(Material.Blend);
        trackBarMarbleBlend.Value =
          OpenNURBS.OnUtil.ON_Round(Material.Blend * 100.0f);

        if (bShowTurbulence)
        {
          numericUpDownMarbleTurbulence.Value =
            Util.ClampDecimal(Material.Turbulence);
          trackBarMarbleTurbulence.Value =
            OpenNURBS.OnUtil.ON_Round(Material.Turbulence * 100.0f);
        }

        checkBoxMarbleVeneer.Checked = (Material.Veneer > 0);
      }
    }

    private bool MarbleLockScale
    {
      get { return m_MarbleLockScale; }
      set
      {
        m_MarbleLockScale = value;
        SetMarbleLockScaleImage();
      }
    }

    private void ComputeMarbleScaleXtoYRatio()
    {
      m_MarbleScaleXtoYRatio = 1.0f;

      // The ratio is taken only while locked and a material exists; otherwise 1 is kept.
      if (MarbleLockScale && Material != null)
        m_MarbleScaleXtoYRatio = Material.ScaleY / Material.ScaleX;
    }

    private void SetMarbleLockScaleImage()
    {
      checkBoxMarbleLockScale.Image = (MarbleLockScale)
                                        ? Properties.Resources.Locked32x32
                                        :
                                          Properties.Resources.UnLocked32x32;
    }

    private void checkBoxMarbleLockScale_CheckedChanged(object sender,
                                                        EventArgs e)
    {
      // Not gated by the flag, so it also runs during loading. It only updates the lock, the ratio
      // and the image and never writes the material.
      MarbleLockScale = checkBoxMarbleLockScale.Checked;
      ComputeMarbleScaleXtoYRatio();
      SetMarbleLockScaleImage();
      checkBoxMarbleLockScale.Refresh();
    }

    private void numericUpDownMarbleScale_ValueChanged(object sender,
                                                       EventArgs e)
    {
      if (m_bFormInitialized && Material != null)
      {
        // Box value times m_Scale gives model units, raised to the minimum scale. When locked, Y
        // and Z both follow X by the X-to-Y ratio, and the flag is cleared while their boxes
        // update so their handlers do not run.
        Material.ScaleX = Math.Max(MarbleScaleMin,
                                   Decimal.ToSingle(
                                     numericUpDownMarbleScale.Value) * m_Scale);

        if (MarbleLockScale)
        {
          Material.ScaleY = Material.ScaleX * m_MarbleScaleXtoYRatio;
          Material.ScaleZ = Material.ScaleX * m_MarbleScaleXtoYRatio;

          m_bFormInitialized = false;
          numericUpDownMarbleYScale.Value =
            Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleY /
                                                       m_Scale));
          numericUpDownMarbleZScale.Value =
            Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleZ /
                                                       m_Scale));
          m_bFormInitialized = true;
        }
        
        UpdatePreviewImage();
      }
    }

    #endregion
  }
}
