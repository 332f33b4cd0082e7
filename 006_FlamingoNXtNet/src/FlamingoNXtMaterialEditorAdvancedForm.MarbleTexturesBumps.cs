/*
 * Applies edits from the marble, textures and bumps tabs of the advanced material editor to
 * Material, then refreshes the preview through UpdatePreviewImage. Paired controls, such as a
 * numeric box and its track bar or the locked scale boxes, update each other. While a handler
 * writes to a partner control it clears m_bFormInitialized, or m_bEnableTextureValuesChanged on
 * the textures and bumps pages, so the echoed events return at their guard instead of writing to
 * the material again. Length values are multiplied by m_Scale when stored and divided by it when
 * shown. The checked and selected nodes of treeViewBumpPatterns decide which bump pattern the
 * shared scale, strength and rotation boxes edit.
 */
#region Usings

using System;
using System.Drawing;
using System.Windows.Forms;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using TallaVel;
using MIROZO.WinForms;

using FlamingoNXtNet.UI;

#endregion

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtMaterialEditorAdvancedForm : Form
  {
    #region Event Handlers and UI

    #region Marble tab Event Handlers

    private void numericUpDownMarbleYScale_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {
          // The stored Y scale is the displayed value times m_Scale, never below MarbleScaleMin.
          Material.ScaleY = Math.Max(MarbleScaleMin, Decimal.ToSingle(numericUpDownMarbleYScale.Value) * m_Scale);
          // With the scale locked, X and Z follow Y through the stored ratio. For example, with
          // m_MarbleScaleXtoYRatio 2 and ScaleY 4, both ScaleX and ScaleZ become 2.
          if (MarbleLockScale == true)
          {
            Material.ScaleX = Material.ScaleY / m_MarbleScaleXtoYRatio;
            Material.ScaleZ = Material.ScaleY / m_MarbleScaleXtoYRatio;

            // The flag is cleared so the ValueChanged events raised by the two assignments below,
            // such as the Z handler in this file, return at their guard without deriving the
            // scales again.
            m_bFormInitialized = false;
            numericUpDownMarbleScale.Value = Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleX / m_Scale));
            numericUpDownMarbleZScale.Value = Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleZ / m_Scale));
            m_bFormInitialized = true;

          }
          UpdatePreviewImage();
        }
      }
    }
    private void numericUpDownMarbleZScale_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {
          Material.ScaleZ = Math.Max(MarbleScaleMin, Decimal.ToSingle(numericUpDownMarbleZScale.Value) * m_Scale);
          // Locking keeps X equal to Z and Y at Z times the ratio. With ratio 2 and ScaleZ 3,
          // ScaleX becomes 3 and ScaleY becomes 6, which matches what the Y handler derives in
          // reverse.
          if (MarbleLockScale == true)
          {
            Material.ScaleX = Material.ScaleZ;
            Material.ScaleY = Material.ScaleZ * m_MarbleScaleXtoYRatio;

            m_bFormInitialized = false;
            numericUpDownMarbleScale.Value = Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleX / m_Scale));
            numericUpDownMarbleYScale.Value = Util.ClampDecimal(Math.Max(MarbleScaleMin, Material.ScaleY / m_Scale));
            m_bFormInitialized = true;

          }
          UpdatePreviewImage();
        }
      }
    }
    private void numericUpDownMarbleWidth_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {
          // Weight is stored as the complement of the width shown, clamped to 0..1. A width of 0.3
          // stores Weight 0.7 and moves the track bar to 30.
          Material.Weight = Math.Max(0.0f, Math.Min(1.0f, 1.0f - Decimal.ToSingle(numericUpDownMarbleWidth.Value)));
          m_bFormInitialized = false;
          trackBarMarbleWidth.Value = OnUtil.ON_Round((1.0f - Material.Weight) * 100.0f);
          m_bFormInitialized = true;
          UpdatePreviewImage();
        }
      }
    }
    private void trackBarMarbleWidth_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {
          // The track bar works in hundredths. A position of 30 gives Weight 0.7, and the box then
          // shows 1 - 0.7 = 0.3.
          Material.Weight = Math.Max(0.0f, Math.Min(1.0f, 1.0f - trackBarMarbleWidth.Value * 0.01f));
          m_bFormInitialized = false;
          numericUpDownMarbleWidth.Value = Util.ClampDecimal(Math.Max(0.0f, Math.Min(1.0f, (1.0f - Material.Weight))));
          m_bFormInitialized = true;
          UpdatePreviewImage();
        }
      }
    }
    private void numericUpDownMarbleBlend_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {

          // Blend is stored directly in 0..1. The track bar mirrors it in hundredths, so 0.45
          // becomes position 45.
          Material.Blend = Math.Max(0.0f, Math.Min(1.0f, Decimal.ToSingle(numericUpDownMarbleBlend.Value)));
          m_bFormInitialized = false;
          trackBarMarbleBlend.Value = OnUtil.ON_Round(Material.Blend * 100.0f);
          m_bFormInitialized = true;
          UpdatePreviewImage();
        }
      }
    }
    private void trackBarMarbleBlend_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {
          Material.Blend = Math.Max(0.0f, Math.Min(1.0f, trackBarMarbleBlend.Value * 0.01f));
          m_bFormInitialized = false;
          numericUpDownMarbleBlend.Value = Util.ClampDecimal(Math.Max(0.0f, Math.Min(1.0f, Material.Blend)));
          m_bFormInitialized = true;

          UpdatePreviewImage();
        }
      }
    }
    private void numericUpDownMarbleTurbulence_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {
          // Changes are ignored while the control is hidden. Turbulence allows 0..2, so the track
          // bar mirrors it as 0..200.
          if (numericUpDownMarbleTurbulence.Visible)
          {
            Material.Turbulence = Math.Max(0.0f, Math.Min(2.0f, Decimal.ToSingle(numericUpDownMarbleTurbulence.Value)));

            m_bFormInitialized = false;
            trackBarMarbleTurbulence.Value = OnUtil.ON_Round(Material.Turbulence * 100.0f);
            m_bFormInitialized = true;
            UpdatePreviewImage();
          }
        }
      }
    }
    private void trackBarMarbleTurbulence_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {
          if (trackBarMarbleTurbulence.Visible)
          {
            // A track bar position of 150 stores a Turbulence of 1.5. Positions above 200 are
            // clamped to 2.
            Material.Turbulence = Math.Max(0.0f, Math.Min(2.0f, trackBarMarbleTurbulence.Value * 0.01f));
            m_bFormInitialized = false;
            numericUpDownMarbleTurbulence.Value = Util.ClampDecimal(Math.Max(0.0f, Math.Min(2.0f, Material.Turbulence)));
            m_bFormInitialized = true;
            UpdatePreviewImage();
          }
        }
      }
    }
    private void checkBoxMarbleVeneer_CheckedChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        if (Material != null)
        {
          // Veneer is stored as the integer 1 when checked and 0 otherwise.
          Material.Veneer = checkBoxMarbleVeneer.Checked ? 1 : 0;
          UpdatePreviewImage();
        }
      }
    }
    #endregion Marble tab Event Handlers
    #region Textures Tab
    /// <summary>
    /// Binds the four image buttons into m_BumpButtons, so that array must have at least four
    /// slots. It also sets the ranges of the scale, strength and rotation boxes. The texture-change
    /// flag stays off so that setting initial values does not write to the material.
    /// </summary>
    protected void InitializeTexturesPage()
    {
      m_bEnableTextureValuesChanged = false;

      m_BumpButtons[0] = buttonImage0;
      m_BumpButtons[1] = buttonImage1;
      m_BumpButtons[2] = buttonImage2;
      m_BumpButtons[3] = buttonImage3;

      // Scale boxes must stay above zero, and seven decimal places keep small scaled values
      // visible.
      Util.InitNumericUpDownControl(numericUpDownX, Util.NonZeroFloat, Util.MaxFloat, 1.0f);
      numericUpDownX.DecimalPlaces = 7;

      Util.InitNumericUpDownControl(numericUpDownY, Util.NonZeroFloat, Util.MaxFloat, 1.0f);
      numericUpDownY.DecimalPlaces = 7;

      Util.InitNumericUpDownControl(numericUpDownZ, Util.NonZeroFloat, Util.MaxFloat, 1.0f);
      numericUpDownZ.DecimalPlaces = 7;

      buttonLockScale.BackgroundImageLayout = ImageLayout.Stretch;
      // Makes the lock button square, based on its current height.
      buttonLockScale.Size = new Size(buttonLockScale.Height, buttonLockScale.Height);
      if (m_bLockScale)
      {
        buttonLockScale.BackgroundImage = FlamingoNXtNet.Properties.Resources.Locked32x32;
      }
      else
      {
        buttonLockScale.BackgroundImage = FlamingoNXtNet.Properties.Resources.UnLocked32x32;
      }

      Util.InitNumericUpDownControl(numericUpDownStrength, 0.0f, 1.0f,1.0f);

      Util.InitNumericUpDownControl(numericUpDownRotation, -180.0f, 180.0f, 0.0f);

      m_bEnableTextureValuesChanged = true;
    }
    /// <summary>
    /// Rebuilds the five bump-pattern nodes with check states taken from the material's On flags.
    /// It then refreshes each image button and loads the properties of the selected pattern. The
    /// flag stays off so the AfterCheck events raised by node checks do not change the material.
    /// </summary>
    protected void LoadMaterial_TexturesTab()
    {
      m_bEnableTextureValuesChanged = false;
      // m_Scale changes only when a document is active. Otherwise the previous factor is kept.
      if (Util.ActiveDoc() != null) {
        m_Scale = (float)Util.ActiveDoc().GetRhinoDocScale(/*bCM*/true);
      }
      treeViewBumpPatterns.Nodes.Clear();

      AddBumpNode(Localization.LocalizeString("Sandpaper", 453), Localization.LocalizeString("Apply sandpaper bump pattern", 454), BumpPattern.Sandpaper, (Material != null) ? Material.SandpaperOn : false);
      AddBumpNode(Localization.LocalizeString("Rubble", 455),  Localization.LocalizeString("Apply rubble bump pattern",  456), BumpPattern.Rubble,    (Material != null) ? Material.RubbleOn    : false);
      AddBumpNode(Localization.LocalizeString("Pyramid", 457),  Localization.LocalizeString("Apply pyramid bump pattern",  458), BumpPattern.Pyramid,   (Material != null) ? Material.PyramidOn   : false);
      AddBumpNode(Localization.LocalizeString("Wrinkled",  459), Localization.LocalizeString("Apply wrinkled bump pattern", 460), BumpPattern.Wrinkled,  (Material != null) ? Material.WrinkledOn  : false);
      AddBumpNode(Localization.LocalizeString("Marbled", 461),  Localization.LocalizeString("Apply marbled bump pattern",  462), BumpPattern.Marbled,   (Material != null) ? Material.MarbledOn   : false);

      for (int i = 0; i < m_BumpButtons.Length; i++)
      {
        TextureTabInitBumpButton(i);
      }
      // Marbled is the fallback pattern when no node is selected after the tree is rebuilt.
      SetBumpProperties((treeViewBumpPatterns.SelectedNode != null) ? (BumpPattern)treeViewBumpPatterns.SelectedNode.Tag : BumpPattern.Marbled);

      m_bEnableTextureValuesChanged = true;
    }
    /// <summary>
    /// The node's Tag holds the BumpPattern value that the check, select and value handlers cast
    /// back. The check state is applied only when a material is loaded.
    /// </summary>
    TreeNode AddBumpNode(string s, string sTT, BumpPattern pattern, bool bChecked)
    {
      TreeNode t = treeViewBumpPatterns.Nodes.Add(s);
      if (t != null)
      {
        t.Tag = pattern;
        t.ToolTipText = sTT;
        if (Material != null)
        {
          t.Checked = bChecked;
        }
      }
      return t;
    }
    /// <summary>
    /// Returns true when Util.SetButtonImageFromArImageMap put an image on the button. Otherwise
    /// the button is reset to a square text button that prompts for an image. Either way, the
    /// buttons after this slot are laid out again because this button's width may have changed.
    /// </summary>
    protected bool TextureTabInitBumpButton(int iImage)
    {
      bool bContinue = false;
      Button btn = null;
      MArMaterialImage image = null;
      if ((iImage >= 0) && (iImage < m_BumpButtons.Length))
      {
        btn = m_BumpButtons[iImage];
        // Without a loaded material the slot is treated as having no image.
        if ((btn != null) && (Material != null) && Material.ImageExists(iImage))
        {
          image = Material.GetImage(iImage);
        }
      }
      if (btn != null)
      {
        bContinue = Util.SetButtonImageFromArImageMap(btn, -1, image, toolTip1);
        if (!bContinue)
        {
          btn.Width = btn.Height;
          btn.BackgroundImage = null;
          btn.Text = Localization.LocalizeString("Image...", 464);
          btn.ContextMenuStrip = null;
          toolTip1.SetToolTip(btn, Localization.LocalizeString("Click to select image", 465));
        }
        else
        {
          // Each of the four slots has its own context menu, which is attached only while the slot
          // shows an image.
          switch (iImage)
          {
            case 0:
              btn.ContextMenuStrip = contextMenuStripImage;
              break;
            case 1:
              btn.ContextMenuStrip = contextMenuStripImage1;
              break;
            case 2:
              btn.ContextMenuStrip = contextMenuStripImage2;
              break;
            case 3:
              btn.ContextMenuStrip = contextMenuStripImage3;
              break;
            default:
              btn.ContextMenuStrip = null;
              break;
          }
        }
        // Later buttons are placed left to right with 3-pixel gaps. A button at X 10 with width 40
        // puts the next one at X 53.
        int xPos = btn.Location.X + btn.Width + 3;
        for (int i = iImage + 1; i < m_BumpButtons.Length; i++)
        {
          if (m_BumpButtons[i] != null)
          {
            m_BumpButtons[i].Location = new Point(xPos, btn.Location.Y);
            xPos += m_BumpButtons[i].Width + 3;
          }
        }
      }
      return bContinue;
    }
    /// <summary>
    /// An empty slot first asks for a bitmap file and stores it as a new image. When the slot holds
    /// an image, the image editor dialog opens, with live edits applied through the
    /// MaterialIamgeModified callback.
    /// </summary>
    private void ButtonImageCllicked(int iImage)
    {
      if (m_bEnableTextureValuesChanged && ((Material != null) && (iImage >= 0) && (iImage < m_BumpButtons.Length)))
      {
        Button btn = m_BumpButtons[iImage];
        if (btn != null)
        {
          string sFilename = "";
          MArMaterialImage bump_image = null;
          MArMaterialImage image = null;
          if (Material.ImageExists(iImage))
          {
            // bump_image is what gets put back if the editor dialog is cancelled after changes
            // were made.
            bump_image = Material.GetImage(iImage);
            image      = Material.GetImage(iImage);
          }
          if (image != null)
          {
            sFilename = image.Name;
          }

          // The file dialog opens only when the slot is empty. Its starting name stays empty in
          // that case.
          if ((image == null) && Util.GetBitmapOpenFileDialog(this, ref sFilename))
          {
            // Linking and embedding follow the application settings.
            MArMaterialImage map = new MArMaterialImage();
            map.Linked = Util.AppSettings.LinkMaterialImage;
            map.Embedded = Util.AppSettings.EmbedMaterialImage;

            // Short-circuit order matters here: the image is stored only if Init succeeds, and the
            // button is refreshed only if SetImage returns a positive value.
            if (map.Init(sFilename) && ((Material.SetImage(iImage, map)) > 0) && TextureTabInitBumpButton(iImage))
            {
              UpdatePreviewImage();
              bump_image = Material.GetImage(iImage);
              image = Material.GetImage(iImage);
            }
            if (image != null)
            {
              // TileY follows the image aspect ratio. A 1024×512 image with TileX 2 gets TileY 1.
              image.TileY = image.TileX * ((float)image.Height / (float)image.Width); // adjust tile properties based on aspect ratio for bump map
            }
          }
          if (bump_image != null)
          {
            // The wait cursor covers the construction of the editor form, and the previous cursor
            // is restored before the dialog is shown.
            Cursor saveCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            FlamingoNXtMaterialEditorImageForm imgForm = new FlamingoNXtMaterialEditorImageForm(Material, image, iImage, FlamingoNXtMaterialEditorAdvancedFormTextures_MaterialIamgeModified);
            Cursor.Current = saveCursor;

            // On any result other than OK, edits already pushed through the callback are undone by
            // restoring bump_image. The button is rebuilt only if the dialog ended on a different
            // file name, compared case-insensitively.
            if ((imgForm.ShowDialog(this) != DialogResult.OK) && imgForm.Modified)
            {
              Material.SetImage(iImage, bump_image);
              UpdatePreviewImage();
              if (String.Compare(bump_image.Name, imgForm.MaterialImage.Name, /*ignoreCase*/true) != 0) // only update when new image is selected
              {
                TextureTabInitBumpButton(iImage);
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// The image editor calls this to apply each edit to the slot at once. A MapType of 2 combined
    /// with PreviewGeometry 0 switches the preview geometry to 1. The button is rebuilt only when
    /// the image name changes, ignoring case.
    /// </summary>
    private void FlamingoNXtMaterialEditorAdvancedFormTextures_MaterialIamgeModified(MArMaterialImage image, int iImage)
    {
      if (m_bEnableTextureValuesChanged && (Material != null))
      {
        string sOldName = "";
        if (Material.ImageExists(iImage))
        {
          MArMaterialImage OldImage = Material.GetImage(iImage);
          if (OldImage != null)
            sOldName = OldImage.Name;
        }
        Material.SetImage(iImage, image);
        UpdatePreviewImage();
        if ((image.MapType == 2) && (Material.PreviewGeometry == 0))
        {
          controlPreviewImage.ChangePreviewGeometry(1);
        }
        if (String.Compare(image.Name, sOldName, true) != 0) // only update when new image is selected
        {
          TextureTabInitBumpButton(iImage);
        }
      }
    }
    private void buttonImage0_Click(object sender, EventArgs e)
    {
      ButtonImageCllicked(0);
    }
    private void buttonImage1_Click(object sender, EventArgs e)
    {
      ButtonImageCllicked(1);
    }
    private void buttonImage2_Click(object sender, EventArgs e)
    {
      ButtonImageCllicked(2);
    }
    private void buttonImage3_Click(object sender, EventArgs e)
    {
      ButtonImageCllicked(3);
    }
    #endregion Textures Tab
    #region Bumps Tab
    /// <summary>
    /// The guards skip checks made while LoadMaterial_TexturesTab builds the tree. An On flag is
    /// written only when it differs from the node's check state, so a repeated event leaves the
    /// preview alone.
    /// </summary>
    private void treeViewBumpPatterns_AfterCheck(object sender, TreeViewEventArgs e)
    {
      if ((e.Node != null) && (e.Node.Tag != null) && m_bFormInitialized && m_bEnableTextureValuesChanged && (Material != null))
      {
        bool bChanged = true;
        switch ((BumpPattern)(e.Node.Tag))
        {
          case BumpPattern.Sandpaper:
            if (Material.SandpaperOn == e.Node.Checked)
              bChanged = false;
            else
              Material.SandpaperOn = e.Node.Checked;
            break;
          case BumpPattern.Rubble:
            if (Material.RubbleOn == e.Node.Checked)
              bChanged = false;
            else
              Material.RubbleOn = e.Node.Checked;
            break;
          case BumpPattern.Pyramid:
            if (Material.PyramidOn == e.Node.Checked)
              bChanged = false;
            else
              Material.PyramidOn = e.Node.Checked;
            break;
          case BumpPattern.Wrinkled:
            if (Material.WrinkledOn == e.Node.Checked)
              bChanged = false;
            else
              Material.WrinkledOn = e.Node.Checked;
            break;
          case BumpPattern.Marbled:
            if (Material.MarbledOn == e.Node.Checked)
              bChanged = false;
            else
              Material.MarbledOn = e.Node.Checked;
            break;
          default:
            bChanged = false;
            break;
        }
        if (bChanged)
        {
          // A node whose check actually changed becomes the selected one, and its values are
          // loaded into the shared boxes.
          treeViewBumpPatterns.SelectedNode = e.Node;
          SetBumpProperties((BumpPattern)(e.Node.Tag));
          UpdatePreviewImage();
        }
      }
    }

    private void listViewBumps_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
    }
    /// <summary>
    /// The icon is switched before the flag is flipped, so the icon shows the new state. Locking
    /// affects only the bump X/Y/Z boxes handled in this file.
    /// </summary>
    private void buttonLockScale_Click(object sender, EventArgs e)
    {
      if (m_bLockScale)
      {
        buttonLockScale.BackgroundImage = FlamingoNXtNet.Properties.Resources.UnLocked32x32;
      }
      else
      {
        buttonLockScale.BackgroundImage = FlamingoNXtNet.Properties.Resources.Locked32x32;
      }
      m_bLockScale = !m_bLockScale;
      buttonLockScale.Invalidate();
    }

    /// <summary>
    /// Returns Invalid when nothing is selected. Otherwise it casts the node's Tag, as set by
    /// AddBumpNode.
    /// </summary>
    BumpPattern SelectedBumpOption()
    {
      if (treeViewBumpPatterns.SelectedNode == null)
        return BumpPattern.Invalid;
      else
        return (BumpPattern)(treeViewBumpPatterns.SelectedNode.Tag);
    }

    /// <summary>
    /// Loads the pattern's current scale into scale and returns y/x when bXY is true, otherwise
    /// x/y. Scale (2, 4, z) gives 2 for the X box and 0.5 for the others. Pyramid stores only X and
    /// Y, so Z copies X. An unknown pattern returns 1 and leaves the scale at (1, 1, 1).
    /// </summary>
    float CalcScaleRatio(BumpPattern option, bool bXY, out ArNxt3fVector scale)
    {
      scale = new ArNxt3fVector(1.0f, 1.0f, 1.0f);
      switch (option)
      {
        case BumpPattern.Sandpaper:
          scale = Material.SandpaperScaleXYZ;
          break;
        case BumpPattern.Rubble:
          scale = Material.RubbleScaleXYZ;
          break;
        case BumpPattern.Pyramid:
          scale.m_x = Material.PyramidScaleX;
          scale.m_y = Material.PyramidScaleY;
          scale.m_z = scale.m_x;
          break;
        case BumpPattern.Wrinkled:
          scale = Material.WrinkledScaleXYZ;
          break;
        case BumpPattern.Marbled:
          scale = Material.MarbledScaleXYZ;
          break;
        default:
          return 1.0f;
      }
      if (bXY)
        return scale.m_y / scale.m_x;
      else
        return scale.m_x / scale.m_y;
    }
    void numericUpDownXYZ_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && m_bEnableTextureValuesChanged && (Material != null))
      {
        NumericUpDown nu = sender as NumericUpDown;
        if (nu != null)
        {
          BumpPattern option = SelectedBumpOption();
          if (option != BumpPattern.Invalid)
          {
            bool bChanged = true;

            // The stored value is the display value times m_Scale, floored at 1e-7 so no axis
            // reaches zero.
            float value = Math.Max(1e-7f, Decimal.ToSingle(nu.Value) * m_Scale);
            ArNxt3fVector scale;
            // The ratio is taken from the scale as it was before this edit.
            float ScaleRatio = CalcScaleRatio(option, /*bXY*/ nu == numericUpDownX, out scale);
            if (nu == numericUpDownX)
              scale.m_x = value;
            else if (nu == numericUpDownY)
              scale.m_y = value;
            else
              scale.m_z = value;

            // With the lock on, each other axis becomes the new value times the ratio. Editing X
            // from (2, 4, 4) to 3 gives ratio 2, so Y and Z become 6. Editing Y to 8 gives ratio
            // 0.5, so X and Z become 4.
            if (m_bLockScale)
            {
              if (nu != numericUpDownX) scale.m_x = value * ScaleRatio;
              if (nu != numericUpDownY) scale.m_y = value * ScaleRatio;
              if (nu != numericUpDownZ) scale.m_z = value * ScaleRatio;
            }
            switch (option)
            {
              case BumpPattern.Sandpaper:
                Material.SandpaperScaleXYZ = scale;
                break;
              case BumpPattern.Rubble:
                Material.RubbleScaleXYZ = scale;
                break;
              case BumpPattern.Pyramid:
                // Pyramid keeps only X and Y, so a Z value is not stored for it.
                Material.PyramidScaleX = scale.m_x;
                Material.PyramidScaleY = scale.m_y;
                break;
              case BumpPattern.Wrinkled:
                Material.WrinkledScaleXYZ = scale;
                break;
              case BumpPattern.Marbled:
                Material.MarbledScaleXYZ = scale;
                break;
              default:
                bChanged = false;
                break;
            }
            if (bChanged)
            {
              if (m_bLockScale)
              {
                // The other boxes are updated with the texture flag off, so their ValueChanged
                // events do not run this method again.
                m_bEnableTextureValuesChanged = false;
                if (nu != numericUpDownX) numericUpDownX.Value = Util.ClampDecimal(scale.m_x / m_Scale);
                if (nu != numericUpDownY) numericUpDownY.Value = Util.ClampDecimal(scale.m_y / m_Scale);
                if (nu != numericUpDownZ) numericUpDownZ.Value = Util.ClampDecimal(scale.m_z / m_Scale);
                m_bEnableTextureValuesChanged = true;
              }
              UpdatePreviewImage();
            }
          }
        }
      }
    }
    private void numericUpDownX_ValueChanged(object sender, EventArgs e)
    {
      numericUpDownXYZ_ValueChanged(sender, e);
    }
    private void numericUpDownY_ValueChanged(object sender, EventArgs e)
    {
      numericUpDownXYZ_ValueChanged(sender, e);
    }
    private void numericUpDownZ_ValueChanged(object sender, EventArgs e)
    {
      numericUpDownXYZ_ValueChanged(sender, e);
    }
    private void numericUpDownStrength_ValueChanged(object sender, EventArgs e)
    {
      // Strength applies to the selected pattern only, clamped to 0..1.
      if (m_bFormInitialized && m_bEnableTextureValuesChanged && (Material != null) && (treeViewBumpPatterns.SelectedNode != null) && (treeViewBumpPatterns.SelectedNode.Tag != null))
      {
        bool bChanged = true;
        float value = Math.Max(0.0f, Math.Min(1.0f, Decimal.ToSingle(numericUpDownStrength.Value)));
        switch ((BumpPattern)(treeViewBumpPatterns.SelectedNode.Tag))
        {
          case BumpPattern.Sandpaper:
            Material.SandpaperStrength = value;
            break;
          case BumpPattern.Rubble:
            Material.RubbleStrength = value;
            break;
          case BumpPattern.Pyramid:
            Material.PyramidStrength = value;
            break;
          case BumpPattern.Wrinkled:
            Material.WrinkledStrength = value;
            break;
          case BumpPattern.Marbled:
            Material.MarbledStrength = value;
            break;
          default:
            bChanged = false;
            break;
        }
        if (bChanged)
        {
          UpdatePreviewImage();
        }
      }
    }
    private void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && m_bEnableTextureValuesChanged && (Material != null) && (treeViewBumpPatterns.SelectedNode != null) && (treeViewBumpPatterns.SelectedNode.Tag != null))
      {
        bool bChanged = true;
        // The degrees entered are clamped to -180..180 and stored in radians.
        float value = Util.DegreeToRadian(Math.Max(-180.0f, Math.Min(180.0f, Decimal.ToSingle(numericUpDownRotation.Value))));
        // Only the pyramid pattern has a rotation. For any other selection the value is dropped
        // and the preview is not refreshed.
        switch ((BumpPattern)(treeViewBumpPatterns.SelectedNode.Tag))
        {
          case BumpPattern.Pyramid:
            Material.PyramidRotation = value;
            break;
          default:
            bChanged = false;
            break;
        }
        if (bChanged)
        {
          UpdatePreviewImage();
        }
      }
    }
    private void treeViewBumpPatterns_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // The label is cleared on every selection, even when the guards below skip loading.
      rmauiSeparatorLabelActivepattern.Text = "";
      if (m_bFormInitialized && m_bEnableTextureValuesChanged && (Material != null))
      {
        // The node's pattern is used only when it is the current selection. Otherwise Marbled is
        // loaded.
        SetBumpProperties((treeViewBumpPatterns.SelectedNode != null) && (treeViewBumpPatterns.SelectedNode == e.Node) ? (BumpPattern)(e.Node.Tag) : BumpPattern.Marbled);
      }
    }
    #endregion Bumps Tab
    #endregion
  }
}
