/*
 * Handles the bump, image context-menu, tile and transparency pages of the advanced material
 * editor: each control edit is checked, written into Material, and followed by UpdatePreviewImage.
 * Two guard flags, m_bEnableTextureValuesChanged and m_bFormInitialized, are saved, cleared and
 * restored around updates the code makes itself, so ValueChanged handlers ignore values they did
 * not come from the user. Lengths are shown as model values divided by m_Scale, which
 * LoadMaterial_TileTab reads from the active document, and edits multiply them back by it. Tile
 * joint widths live in m_TileJoint and are turned into Material.Weight/WeightY by TileAdjust. Each
 * transparency property pairs a 0..1 NumericUpDown with a 0..100 TrackBar, and
 * bTrackBarValueChanged/bNumericUpDownValueChanged stop the two from echoing each other.
 */
using System;
using System.Windows.Forms;
using TallaVel;
using MIROZO.OpenNURBS;
using System.Drawing;

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtMaterialEditorAdvancedForm : System.Windows.Forms.Form
  {

    /// <summary>
    /// Refreshes the bump controls from Material for pattern, but only when pattern's node is the
    /// tree's current selection. For BumpPattern.Invalid the lookup is skipped and SelectedNode
    /// stays null, so the label is cleared and the controls are disabled.
    /// </summary>
    private void SetBumpProperties(BumpPattern pattern)
    {
      // Find out if specified pattern is the active pattern.
      // If not - the event is disregarded.
      TreeNode SelectedNode = null;
      if (pattern != BumpPattern.Invalid)
      {
        // The search stops at the first node whose Tag equals pattern. Every node's Tag must hold
        // a BumpPattern, or the cast throws.
        for (int iNode = 0; SelectedNode == null && iNode < treeViewBumpPatterns.Nodes.Count; iNode++)
        {
          if ((BumpPattern)treeViewBumpPatterns.Nodes[iNode].Tag == pattern)
          {
            SelectedNode = treeViewBumpPatterns.Nodes[iNode];
          }
        }
        // A pattern with no matching node also leaves SelectedNode null, so it gets past this
        // check only when the tree has no selection either.
        if (SelectedNode != treeViewBumpPatterns.SelectedNode)
        {
          return;
        }
      }

      // Temporarily disable value change event:
      bool bActionEventsEnabled = m_bEnableTextureValuesChanged;
      // Cleared so the control values written below are not handled as user texture edits. The
      // saved value is put back at the end.
      m_bEnableTextureValuesChanged = false;

      bool bEnabled = false;
      string bumpTypeLabelText = "";

      if (SelectedNode != null)
      {
        bEnabled = SelectedNode.Checked;
        bumpTypeLabelText = String.Format(FlamingoNXtNet.UI.Localization.LocalizeString("{0} bump", 466), SelectedNode.Text);
      }

      rmauiSeparatorLabelActivepattern.Text = bumpTypeLabelText;

      // X scale and strength need both a checked node and a real pattern.
      bool bValid = bEnabled && pattern != BumpPattern.Invalid;
      labelX.Enabled = bValid;
      numericUpDownX.Enabled = bValid;
      labelStrength.Enabled = bValid;
      numericUpDownStrength.Enabled = bValid;
      rmauiSeparatorLabelActivepattern.Enabled = bValid;

      // Pyramid has no Z scale, so Z is disabled and takes numericUpDownX's value as it stands at
      // this point.
      bValid = bEnabled && (pattern != BumpPattern.Pyramid);
      labelZ.Enabled = bValid;
      if (!bValid)
      {
        numericUpDownZ.Value = numericUpDownX.Value;
      }
      numericUpDownZ.Enabled = bValid;

      bValid = bEnabled;
      labelY.Enabled = bValid;
      numericUpDownY.Enabled = bValid;

      bValid = bEnabled;
      buttonLockScale.Enabled = bValid;
      // The icon shows the lock state while enabled. When disabled, both states use the same
      // disabled image.
      if (m_bLockScale)
      {
        buttonLockScale.BackgroundImage = bValid ? FlamingoNXtNet.Properties.Resources.Locked32x32 : FlamingoNXtNet.Properties.Resources.LockedDisabled32x32;
      }
      else
      {
        buttonLockScale.BackgroundImage = bValid ? FlamingoNXtNet.Properties.Resources.UnLocked32x32 : FlamingoNXtNet.Properties.Resources.LockedDisabled32x32;
      }

      labelRotation.Enabled = bValid;
      numericUpDownRotation.Enabled = bValid;


      // The unit default remains for any pattern the switch does not handle, and strength and
      // rotation are then left unchanged. Pyramid overwrites only x and y, so its z stays 1.
      ArNxt3fVector pScale = new ArNxt3fVector(1.0f, 1.0f, 1.0f);
      switch (pattern)
      {
        case BumpPattern.Sandpaper:
          {
            pScale = Material.SandpaperScaleXYZ;
            numericUpDownStrength.Value = Util.ClampDecimal(Material.SandpaperStrength);
            break;
          }
        case BumpPattern.Rubble:
          {
            pScale = Material.RubbleScaleXYZ;
            numericUpDownStrength.Value = Util.ClampDecimal(Material.RubbleStrength);
            break;
          }
        case BumpPattern.Pyramid:
          {
            pScale.m_x = Material.PyramidScaleX;
            pScale.m_y = Material.PyramidScaleY;
            numericUpDownStrength.Value = Util.ClampDecimal(Material.PyramidStrength);
            // Rotation is stored in radians and shown in degrees. Only Pyramid loads it here.
            numericUpDownRotation.Value = Util.ClampDecimal(Util.RadianToDegree(Material.PyramidRotation));
            break;
          }
        case BumpPattern.Wrinkled:
          {
            pScale = Material.WrinkledScaleXYZ;
            numericUpDownStrength.Value = Util.ClampDecimal(Material.WrinkledStrength);
            break;
          }
        case BumpPattern.Marbled:
          {
            pScale = Material.MarbledScaleXYZ;
            numericUpDownStrength.Value = Util.ClampDecimal(Material.MarbledStrength);
            break;
          }
      }

      // Shown in display units. For example, a model scale of 2.0 with m_Scale 10 shows 0.2.
      Util.InitNumericUpDownControl(numericUpDownX, Util.NonZeroFloat, Util.MaxFloat, pScale.m_x / m_Scale);
      Util.InitNumericUpDownControl(numericUpDownY, Util.NonZeroFloat, Util.MaxFloat, pScale.m_y / m_Scale);
      Util.InitNumericUpDownControl(numericUpDownZ, Util.NonZeroFloat, Util.MaxFloat, pScale.m_z / m_Scale);

      // Each section header is enabled while any control under it is.
      rmauiSeparatorLabel4.Enabled = labelX.Enabled || labelY.Enabled;
      rmauiSeparatorLabel5.Enabled = labelStrength.Enabled || labelRotation.Enabled;

      m_bEnableTextureValuesChanged = bActionEventsEnabled;
    }

    /// <summary>
    /// The extract items are enabled only when slot iImage exists and holds an embedded image. All
    /// four menus' items are set together, whichever menu is opening.
    /// </summary>
    private void contextMenuStripImage_Opening(int iImage)
    {
      bool enable = false;
      if (Material != null && Material.ImageExists(iImage))
      {
        MArMaterialImage pImage = Material.GetImage(iImage);
        if (pImage != null)
        {
          enable = pImage.Embedded;
        }
      }
      toolStripMenuItemExtractBitmap.Enabled = toolStripMenuItemExtractBitmap1.Enabled = toolStripMenuItemExtractBitmap2.Enabled = toolStripMenuItemExtractBitmap3.Enabled = enable;
    }

    /// <summary>
    /// Each of the four image menus forwards its own slot index, 0 to 3.
    /// </summary>
    private void contextMenuStripImage_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      contextMenuStripImage_Opening(0);
    }
    private void contextMenuStripImage1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      contextMenuStripImage_Opening(1);
    }
    private void contextMenuStripImage2_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      contextMenuStripImage_Opening(2);
    }
    private void contextMenuStripImage3_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      contextMenuStripImage_Opening(3);
    }


    /// <summary>
    /// Copies the embedded image's file at pImage.MapName to a path the user picks, starting from
    /// pImage.Name. Nothing happens while m_bEnableTextureValuesChanged is cleared.
    /// </summary>
    private void toolStripMenuItemExtractBitmap_Click(int iImage)
    {
      if (m_bEnableTextureValuesChanged && Material != null && Material.ImageExists(iImage))
      {
        MArMaterialImage pImage = Material.GetImage(iImage);
        if (pImage != null && pImage.Embedded)
        {
          string filename = pImage.Name;
          if (Util.GetBitmapSaveFileDialog(this, ref filename))
          {
            try
            {
              // The as-cast yields null for images that are not Bitmaps, and those are skipped.
              // The using block disposes the loaded image.
              using (Bitmap orgBitmap = System.Drawing.Image.FromFile(pImage.MapName) as Bitmap)
              {
                if (orgBitmap != null)
                {
                  Util.SaveBitmap(orgBitmap, filename);
                }
              }
            }
            catch (Exception excp)
            {
              // Load and save failures are reported here instead of escaping the click handler.
              Util.PrintExceptionMessage(excp);
            }
          }
        }
      }
    }

    private void toolStripMenuItemExtractBitmap_Click(object sender, System.EventArgs e)
    {
      toolStripMenuItemExtractBitmap_Click(0);
    }

    private void toolStripMenuItemExtractBitmap1_Click(object sender, System.EventArgs e)
    {
      toolStripMenuItemExtractBitmap_Click(1);
    }

    private void toolStripMenuItemExtractBitmap2_Click(object sender, System.EventArgs e)
    {
      toolStripMenuItemExtractBitmap_Click(2);
    }

    private void toolStripMenuItemExtractBitmap3_Click(object sender, System.EventArgs e)
    {
      toolStripMenuItemExtractBitmap_Click(3);
    }

    /// <summary>
    /// Empties slot iImage, then rebuilds that slot's bump button and the preview. The Material is
    /// changed first so the button reflects the empty slot.
    /// </summary>
    private void ToolStripMenuItemDelete_Click(int iImage)
    {
      if (m_bEnableTextureValuesChanged && Material != null)
      {
        Material.SetImage(iImage, null);
        TextureTabInitBumpButton(iImage);
        UpdatePreviewImage();
      }
    }

    private void ToolStripMenuItemDelete_Click(object sender, System.EventArgs e)
    {
      ToolStripMenuItemDelete_Click(0);
    }

    private void toolStripMenuItemDelete1_Click(object sender, System.EventArgs e)
    {
      ToolStripMenuItemDelete_Click(1);
    }

    private void toolStripMenuItemDelete2_Click(object sender, System.EventArgs e)
    {
      ToolStripMenuItemDelete_Click(2);
    }

    private void toolStripMenuItemDelete3_Click(object sender, System.EventArgs e)
    {
      ToolStripMenuItemDelete_Click(3);
    }


    /// <summary>
    /// Sets only ranges, with zero placeholders; LoadMaterial_TileTab supplies the real values.
    /// Width and height start at TileMinCXY, offset and colour are kept to 0..1, and the lock
    /// buttons are restored from the fields saved on closing.
    /// </summary>
    protected void InitializeTileTabPage()
    {
      Util.InitNumericUpDownControl(numericUpDownTileWidth, TileMinCXY, Util.MaxFloat, 0.0f);
      Util.InitNumericUpDownControl(numericUpDownTileHeight, TileMinCXY, Util.MaxFloat, 0.0f);
      buttonTileLockTile.Checked = m_buttonTileLockTileChecked;

      Util.InitNumericUpDownControl(numericUpDownTileHJoint, 0f, Util.MaxFloat, 0.0f);
      Util.InitNumericUpDownControl(numericUpDownTileVJoint, 0f, Util.MaxFloat, 0.0f);
      Util.InitNumericUpDownControl(numericUpDownTileOffset, 0f, 1.0f, 0.0f);
      buttonTileLockJoint.Checked = m_buttonTileLockJointChecked;

      Util.InitNumericUpDownControl(numericUpDownTileR, 0f, 1.0f, 0.0f);
      Util.InitNumericUpDownControl(numericUpDownTileG, 0f, 1.0f, 0.0f);
      Util.InitNumericUpDownControl(numericUpDownTileB, 0f, 1.0f, 0.0f);

      Util.InitNumericUpDownControl(numericUpDownTileX, 0f, Util.MaxFloat, 0.0f);
      Util.InitNumericUpDownControl(numericUpDownTileY, 0f, Util.MaxFloat, 0.0f);
      Util.InitNumericUpDownControl(numericUpDownTileZ, 0f, Util.MaxFloat, 0.0f);

      this.FormClosing += new FormClosingEventHandler(FlamingoNXtAdvancedMaterialEditorTileTab_FormClosing);
    }

    /// <summary>
    /// Stores the lock-button states so the next InitializeTileTabPage can restore them.
    /// </summary>
    private void FlamingoNXtAdvancedMaterialEditorTileTab_FormClosing(object sender, FormClosingEventArgs e)
    {
      m_buttonTileLockTileChecked = buttonTileLockTile.Checked;
      m_buttonTileLockJointChecked = buttonTileLockJoint.Checked;
    }

    /// <summary>
    /// Smallest tile width or height, in display units, that the tile controls accept.
    /// </summary>
    private float TileMinCXY
    {
      get
      {
        return 0.000001f;
      }
    }
    /// <summary>
    /// If there is no active document, m_Scale keeps its previous value. Joint widths come from
    /// joint = (1 - weight) * scale. For example, ScaleX 10 with Weight 0.9 gives m_TileJoint[0] =
    /// 1.
    /// </summary>
    protected void LoadMaterial_TileTab()
    {
      // Get model scale
      if (Util.ActiveDoc() != null)
        m_Scale = (float)Util.ActiveDoc().GetRhinoDocScale(true);

      if (null != Material)
      {
        m_TileJoint[0] = (1.0f - Material.Weight) * Material.ScaleX;
        m_TileJoint[1] = (1.0f - Material.WeightY) * Material.ScaleY;

        TileReset();

        Util.InitNumericUpDownControl(numericUpDownTileR, 0.0f, 1.0f, Material.VaryColor.m_r);
        Util.InitNumericUpDownControl(numericUpDownTileG, 0.0f, 1.0f, Material.VaryColor.m_g);
        Util.InitNumericUpDownControl(numericUpDownTileB, 0.0f, 1.0f, Material.VaryColor.m_b);

        // The vary origin is shown as an absolute value in display units, so its sign is not
        // shown.
        Util.InitNumericUpDownControl(numericUpDownTileX, 0.0f, Util.MaxFloat, Math.Abs(Material.VaryOrigin.m_x) / m_Scale);
        Util.InitNumericUpDownControl(numericUpDownTileY, 0.0f, Util.MaxFloat, Math.Abs(Material.VaryOrigin.m_y) / m_Scale);
        Util.InitNumericUpDownControl(numericUpDownTileZ, 0.0f, Util.MaxFloat, Math.Abs(Material.VaryOrigin.m_z) / m_Scale);
      }
    }
    /// <summary>
    /// Pushes tile size, joints and offset into the controls with m_bFormInitialized cleared, so
    /// the tile ValueChanged handlers do not fire back into Material. HJoint shows m_TileJoint[1]
    /// (the Y direction) and VJoint shows m_TileJoint[0].
    /// </summary>
    protected void TileReset()
    {
      bool bActionEventsEnabled = m_bFormInitialized;
      m_bFormInitialized = false;

      Util.InitNumericUpDownControl(numericUpDownTileWidth, TileMinCXY, Util.MaxFloat, Material.ScaleX / m_Scale);
      Util.InitNumericUpDownControl(numericUpDownTileHeight, TileMinCXY, Util.MaxFloat, Material.ScaleY / m_Scale);

      Util.InitNumericUpDownControl(numericUpDownTileHJoint, 0.0f, Util.MaxFloat, m_TileJoint[1] / m_Scale);
      Util.InitNumericUpDownControl(numericUpDownTileVJoint, 0.0f, Util.MaxFloat, m_TileJoint[0] / m_Scale);
      Util.InitNumericUpDownControl(numericUpDownTileOffset, 0.0f, 1.0f, Material.Offset);

      m_bFormInitialized = bActionEventsEnabled;
    }
    /// <summary>
    /// Inverse of the joint formula in LoadMaterial_TileTab: weight = 1 - joint/scale, clamped to
    /// 0..1. For example, joint 1 with scale 10 gives 0.9. A joint as wide as the tile or wider
    /// gives 0.
    /// </summary>
    protected void TileAdjust()
    {
      if (null != Material)
      {
        Material.Weight = Math.Max(0.0f, Math.Min(1.0f, 1.0f - m_TileJoint[0] / Material.ScaleX));
        Material.WeightY = Math.Max(0.0f, Math.Min(1.0f, 1.0f - m_TileJoint[1] / Material.ScaleY));
      }
    }

    private void numericUpDownTileWidth_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        // The clamp keeps the size at least TileMinCXY before it is converted to model units.
        float fSize = Math.Max(TileMinCXY, Decimal.ToSingle(numericUpDownTileWidth.Value)) * m_Scale;

        // The lock keeps the Y/X ratio: X 10 and Y 5, with a new X of 20, gives Y 10. ScaleY must
        // be set before ScaleX, because the ratio uses the old ScaleX.
        if (buttonTileLockTile.Checked)
        {
          Material.ScaleY = fSize * (Material.ScaleY / Material.ScaleX);
        }
        Material.ScaleX = fSize;

        // The joints are unchanged, so the weights are recomputed against the new size. TileReset
        // then redisplays the size, which can include a locked height change.
        TileAdjust();
        TileReset();
        UpdatePreviewImage();
      }
    }
    private void numericUpDownTileHeight_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        // Mirror of the width handler, with X and Y swapped.
        float fSize = Math.Max(TileMinCXY, Decimal.ToSingle(numericUpDownTileHeight.Value)) * m_Scale;

        if (buttonTileLockTile.Checked)
        {
          Material.ScaleX = fSize * (Material.ScaleX / Material.ScaleY);
        }
        Material.ScaleY = fSize;

        TileAdjust();
        TileReset();
        UpdatePreviewImage();
      }
    }
    /// <summary>
    /// Edits m_TileJoint[1]. With the joint lock on, m_TileJoint[0] is scaled to keep its ratio:
    /// [0]=2 and [1]=1, with a new value of 3, gives [0]=6. If m_TileJoint[1] is 0, m_TileJoint[0]
    /// is set to 0 as well.
    /// </summary>
    private void numericUpDownTileHJoint_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        float fSize = Math.Max(0.0f, Decimal.ToSingle(numericUpDownTileHJoint.Value)) * m_Scale;

        if (buttonTileLockJoint.Checked)
        {
          if (0.0f == m_TileJoint[1])
          {
            m_TileJoint[0] = m_TileJoint[1];
          }
          else
          {
            m_TileJoint[0] = fSize * (m_TileJoint[0] / m_TileJoint[1]);
          }

        }
        m_TileJoint[1] = fSize;

        TileAdjust();
        TileReset();
        UpdatePreviewImage();
      }
    }
    /// <summary>
    /// Mirror of the HJoint handler: edits m_TileJoint[0] and scales m_TileJoint[1] when locked.
    /// </summary>
    private void numericUpDownTileVJoint_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        float fSize = Math.Max(0.0f, Decimal.ToSingle(numericUpDownTileVJoint.Value)) * m_Scale;

        if (buttonTileLockJoint.Checked)
        {
          if (0.0f == m_TileJoint[0])
          {
            m_TileJoint[1] = m_TileJoint[0];
          }
          else
          {
            m_TileJoint[1] = fSize * (m_TileJoint[1] / m_TileJoint[0]);
          }
        }
        m_TileJoint[0] = fSize;

        TileAdjust();
        TileReset();
        UpdatePreviewImage();
      }
    }
    private void numericUpDownTileOffset_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        // Offset does not affect the weights, so TileAdjust is not called. TileReset shows the
        // clamped value.
        Material.Offset = Math.Max(0.0f, Math.Min(1.0f, Decimal.ToSingle(numericUpDownTileOffset.Value)));


        TileReset();
        UpdatePreviewImage();
      }
    }


    /// <summary>
    /// VaryColor is read, one channel is changed, and the whole value is assigned back through the
    /// property, so Material receives the change.
    /// </summary>
    private void numericUpDownTileR_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        ArNxtColor color = Material.VaryColor;
        color.m_r = Math.Max(0.0f, Math.Min(1.0f, Decimal.ToSingle(numericUpDownTileR.Value)));
        Material.VaryColor = color;

        UpdatePreviewImage();
      }
    }
    private void numericUpDownTileG_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        ArNxtColor color = Material.VaryColor;
        color.m_g = Math.Max(0.0f, Math.Min(1.0f, Decimal.ToSingle(numericUpDownTileG.Value)));
        Material.VaryColor = color;

        UpdatePreviewImage();
      }
    }
    private void numericUpDownTileB_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        ArNxtColor color = Material.VaryColor;
        color.m_b = Math.Max(0.0f, Math.Min(1.0f, Decimal.ToSingle(numericUpDownTileB.Value)));
        Material.VaryColor = color;

        UpdatePreviewImage();
      }
    }


    /// <summary>
    /// Stored as the absolute value times m_Scale, so a negative entry becomes positive.
    /// </summary>
    private void numericUpDown1TileX_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        ArNxt3fPoint origin = Material.VaryOrigin;
        origin.m_x = Math.Abs(Decimal.ToSingle(numericUpDownTileX.Value)) * m_Scale;
        Material.VaryOrigin = origin;

        UpdatePreviewImage();
      }
    }
    private void numericUpDownTileY_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        ArNxt3fPoint origin = Material.VaryOrigin;
        origin.m_y = Math.Abs(Decimal.ToSingle(numericUpDownTileY.Value)) * m_Scale;
        Material.VaryOrigin = origin;

        UpdatePreviewImage();
      }
    }
    private void numericUpDownTileZ_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized && null != Material)
      {
        ArNxt3fPoint origin = Material.VaryOrigin;
        origin.m_z = Math.Abs(Decimal.ToSingle(numericUpDownTileZ.Value)) * m_Scale;
        Material.VaryOrigin = origin;

        UpdatePreviewImage();
      }
    }


    /// <summary>
    /// Material must be set, because BlurryTransparency and the enable checks read it unguarded.
    /// The refraction track bar uses 100..300 as hundredths of the 1..3 index of refraction; the
    /// other groups use 0..100 for 0..1.
    /// </summary>
    protected void InitializeTransparencyTabPage()
    {
      EnableTransparencyControls();

      // Slider for Refraction
      trackBarRefraction.Minimum = 100;
      trackBarRefraction.Maximum = 300;
      trackBarRefraction.TickFrequency = 30;
      trackBarRefraction.SmallChange = 1;
      trackBarRefraction.LargeChange = 30;
      numericUpDownRefraction.Minimum = (decimal)1.0f;
      numericUpDownRefraction.Maximum = (decimal)3.0f;
      numericUpDownRefraction.DecimalPlaces = 3;

      // Sliders for the other groups ( in range 0 - 1 )
      InitTransparencyGroups(numericUpDownTransparency, trackBarTransparency);
      InitTransparencyGroups(numericUpDownTranslucency, trackBarTranslucency);
      InitTransparencyGroups(numericUpDownScattering, trackBarScattering);
      InitTransparencyGroups(numericUpDownAttenuation, trackBarAttenuation);
      InitTransparencyGroups(numericUpDownDispersion, trackBarDispersion);
      InitTransparencyGroups(numericUpDownSaturation, trackBarSaturation);
      InitTransparencyGroups(numericUpDownGlow, trackBarGlow);

      // Blurry transparency checkbox
      checkBoxBlurryTrans.Checked = Material.BlurryTransparency;
      EnableBlurryControls();

      // Label displaying luminence in candelas of light emitted from material.
      SetSelfLumLabel();
    }

    /// <summary>
    /// Values are clamped to each control's range. For example, an index of refraction of 1.52
    /// shows 1.52 and puts the track bar at 152.
    /// </summary>
    protected void LoadMaterial_TransparencyTab()
    {
      EnableTransparencyControls();

      // Refraction
      numericUpDownRefraction.Value = Util.ClampDecimal(Math.Max(1.0, Math.Min(3.0, Material.IndexOfRefraction)));
      trackBarRefraction.Value = Math.Max(100, Math.Min(300, OnUtil.ON_Round(Material.IndexOfRefraction * 100.0f)));
      SetTransparencyGroupValue(numericUpDownTransparency, trackBarTransparency, Material.Transparency);
      SetTransparencyGroupValue(numericUpDownTranslucency, trackBarTranslucency, Material.Translucency);
      SetTransparencyGroupValue(numericUpDownScattering, trackBarScattering, Material.Scattering);
      SetTransparencyGroupValue(numericUpDownAttenuation, trackBarAttenuation, Material.Attenuation);
      SetTransparencyGroupValue(numericUpDownDispersion, trackBarDispersion, Material.Dispersion);
      SetTransparencyGroupValue(numericUpDownSaturation, trackBarSaturation, Material.DispSaturation);
      SetTransparencyGroupValue(numericUpDownGlow, trackBarGlow, Material.Glow);

      // Label displaying luminence in candelas of light emitted from material.
      SetSelfLumLabel();
    }
    protected void SetSelfLumLabel()
    {
      // Glow to the fourth power times 200000. For example, Glow 0.5 gives 0.0625 * 200000 = 12500
      // cd/m^2, and Glow 1 gives 200000.
      float cd = Material.Glow;
      cd = cd * cd * cd * cd * 200000.0f;
      labelSelfLuminenceDontLocalize.Text = String.Format("{0} cd/m^2", cd);
    }

    /// <summary>
    /// Both controls are clamped. The track bar gets rounded hundredths, so 0.456 becomes 46.
    /// </summary>
    protected void SetTransparencyGroupValue(NumericUpDown updown, TrackBar trackbar, float value)
    {
      updown.Value = Util.ClampDecimal(Math.Max(0.0, Math.Min(1.0, value)));
      trackbar.Value = Math.Max(0, Math.Min(100, OnUtil.ON_Round(value * 100.0f)));
    }

    /// <summary>
    /// Puts both controls at zero; the real values come later from SetTransparencyGroupValue.
    /// </summary>
    protected void InitTransparencyGroups(NumericUpDown updown, TrackBar trackbar)
    {
      trackbar.Minimum = 0;
      trackbar.Maximum = 100;
      trackbar.TickFrequency = 10;
      trackbar.SmallChange = 1;
      trackbar.LargeChange = 10;
      updown.Minimum = Util.ClampDecimal(0.0f);
      updown.Maximum = (decimal)1.0f;
      updown.DecimalPlaces = 3;
      updown.Value = (decimal)0.0f;
      trackbar.Value = 0;
    }

    /// <summary>
    /// The refraction through dispersion controls are enabled only when Transparency &gt; 0. The
    /// AND on the flag means saturation also needs Dispersion &gt; 0.
    /// </summary>
    private void EnableTransparencyControls()
    {
      int trnsFlag = Material.Transparency > 0.0f ? 1 : 0;
      labelRefraction.Enabled = !(trnsFlag == 0);
      numericUpDownRefraction.Enabled = !(trnsFlag == 0);
      trackBarRefraction.Enabled = !(trnsFlag == 0);
      labelTranslucency.Enabled = !(trnsFlag == 0);
      numericUpDownTranslucency.Enabled = !(trnsFlag == 0);
      trackBarTranslucency.Enabled = !(trnsFlag == 0);
      labelScattering.Enabled = !(trnsFlag == 0);
      numericUpDownScattering.Enabled = !(trnsFlag == 0);
      trackBarScattering.Enabled = !(trnsFlag == 0);
      labelAttenuation.Enabled = !(trnsFlag == 0);
      numericUpDownAttenuation.Enabled = !(trnsFlag == 0);
      trackBarAttenuation.Enabled = !(trnsFlag == 0);
      labelDispersion.Enabled = !(trnsFlag == 0);
      numericUpDownDispersion.Enabled = !(trnsFlag == 0);
      trackBarDispersion.Enabled = !(trnsFlag == 0);
      trnsFlag &= Material.Dispersion > 0.0f ? 1 : 0;
      labelSaturation.Enabled = !(trnsFlag == 0);
      numericUpDownSaturation.Enabled = !(trnsFlag == 0);
      trackBarSaturation.Enabled = !(trnsFlag == 0);
    }

    /// <summary>
    /// Pushes the spinner's value to its track bar and returns it. If either sync flag is already
    /// set, it returns -1; because valid values are at least 0, callers read -1 as nothing to
    /// apply.
    /// </summary>
    private float NumericUpDown0to1Pair_ValueChanged(NumericUpDown updown, TrackBar trackbar)
    {
      float newValue = -1.0f;
      if (!bTrackBarValueChanged && !bNumericUpDownValueChanged)
      {
        bNumericUpDownValueChanged = true;
        newValue = Decimal.ToSingle(updown.Value);
        trackbar.Value = Math.Max(0, Math.Min(100, OnUtil.ON_Round(newValue * 100.0f)));
        bNumericUpDownValueChanged = false;
      }
      return newValue;
    }
    /// <summary>
    /// Converts hundredths, so 46 becomes 0.46. Setting updown.Value fires its ValueChanged, which
    /// gets -1 from NumericUpDown0to1Pair_ValueChanged because bTrackBarValueChanged is still set.
    /// </summary>
    private float TrackBar0to1Pair_ValueChanged(TrackBar trackbar, NumericUpDown updown)
    {
      float newValue = -1.0f;
      if (!bNumericUpDownValueChanged && !bTrackBarValueChanged)
      {
        bTrackBarValueChanged = true;
        newValue = trackbar.Value * 0.01f;
        updown.Value = Util.ClampDecimal(newValue);
        bTrackBarValueChanged = false;
      }
      return newValue;
    }

    /// <summary>
    /// Transparency decides which other controls are usable, so their enabled state is re-evaluated
    /// after each change.
    /// </summary>
    private void numericUpDownTransparency_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = NumericUpDown0to1Pair_ValueChanged(numericUpDownTransparency, trackBarTransparency);
        if (newValue >= 0.0f)
        {
          Material.Transparency = newValue;
          EnableTransparencyControls();
          UpdatePreviewImage();
        }
      }
    }
    private void trackBarTransparency_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = TrackBar0to1Pair_ValueChanged(trackBarTransparency, numericUpDownTransparency);
        if (newValue >= 0.0f)
        {
          Material.Transparency = newValue;
          EnableTransparencyControls();
          UpdatePreviewImage();
        }
      }
    }
    private void numericUpDownRefraction_ValueChanged(object sender, EventArgs e)
    {
      // Refraction does its syncing inline, because its 1..3 range maps to 100..300 and not to the
      // 0..1 pair helpers.
      if (m_bFormInitialized && !bTrackBarValueChanged && !bNumericUpDownValueChanged)
      {
        bNumericUpDownValueChanged = true;
        Material.IndexOfRefraction = Decimal.ToSingle(numericUpDownRefraction.Value);
        trackBarRefraction.Value = Math.Max(100, Math.Min(300, OnUtil.ON_Round(Material.IndexOfRefraction * 100.0f)));
        bNumericUpDownValueChanged = false;

        UpdatePreviewImage();
      }
    }
    private void trackBarRefraction_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized && !bNumericUpDownValueChanged && !bTrackBarValueChanged)
      {
        bTrackBarValueChanged = true;
        // Track bar 152 gives an index of 1.52.
        Material.IndexOfRefraction = trackBarRefraction.Value * 0.01f;
        numericUpDownRefraction.Value = Util.ClampDecimal(Material.IndexOfRefraction);
        bTrackBarValueChanged = false;

        UpdatePreviewImage();
      }
    }
    private void numericUpDownTranslucency_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = NumericUpDown0to1Pair_ValueChanged(numericUpDownTranslucency, trackBarTranslucency);
        if (newValue >= 0.0f)
        {
          Material.Translucency = newValue;
          UpdatePreviewImage();
        }
      }
    }
    private void trackBarTranslucency_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = TrackBar0to1Pair_ValueChanged(trackBarTranslucency, numericUpDownTranslucency);
        if (newValue >= 0.0f)
        {
          Material.Translucency = newValue;
          UpdatePreviewImage();
        }
      }
    }
    private void numericUpDownScattering_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = NumericUpDown0to1Pair_ValueChanged(numericUpDownScattering, trackBarScattering);
        if (newValue >= 0.0f)
        {
          Material.Scattering = newValue;
          UpdatePreviewImage();
        }
      }
    }
    private void trackBarScattering_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = TrackBar0to1Pair_ValueChanged(trackBarScattering, numericUpDownScattering);
        if (newValue >= 0.0f)
        {
          Material.Scattering = newValue;
          UpdatePreviewImage();
        }
      }
    }
    private void numericUpDownAttenuation_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = NumericUpDown0to1Pair_ValueChanged(numericUpDownAttenuation, trackBarAttenuation);
        if (newValue >= 0.0f)
        {
          Material.Attenuation = newValue;
          UpdatePreviewImage();
        }
      }
    }
    private void trackBarAttenuation_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = TrackBar0to1Pair_ValueChanged(trackBarAttenuation, numericUpDownAttenuation);
        if (newValue >= 0.0f)
        {
          Material.Attenuation = newValue;
          UpdatePreviewImage();
        }
      }
    }
    /// <summary>
    /// Dispersion gates the saturation controls, so their enabled state is re-evaluated as well.
    /// </summary>
    private void numericUpDownDispersion_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = NumericUpDown0to1Pair_ValueChanged(numericUpDownDispersion, trackBarDispersion);
        if (newValue >= 0.0f)
        {
          Material.Dispersion = newValue;
          EnableTransparencyControls();
          UpdatePreviewImage();
        }
      }
    }
    private void trackBarDispersion_Scroll(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = TrackBar0to1Pair_ValueChanged(trackBarDispersion, numericUpDownDispersion);
        if (newValue >= 0.0f)
        {
          Material.Dispersion = newValue;
          EnableTransparencyControls();
          UpdatePreviewImage();
        }
      }
    }
    /// <summary>
    /// The saturation value is stored as DispSaturation. Its controls are enabled only while both
    /// Transparency and Dispersion are above zero.
    /// </summary>
    private void numericUpDownSaturation_ValueChanged(object sender, EventArgs e)
    {
      if (m_bFormInitialized)
      {
        float newValue = NumericUpDown0to1Pair_ValueChanged(numericUpDownSaturation, trackBarSaturation);
        if (newValue >= 0.0f)
        {
          Material.DispSaturation = newValue;
          UpdatePreviewImage();
        }
      }
    }
  }
}
