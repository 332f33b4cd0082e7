/*
 * Fills and drives the main tab of the image material editor. Two small combo-box item types
 * supply the display text for map type and link style. InitializeComponentMainTab copies the
 * main-tab values of MaterialImage into the controls while m_bMainTabValueChangedEnabled is false,
 * and sets the flag back to true only at its end. The enable helpers grey out controls that do not
 * apply to the current map type or mask type. The designer's preview button is swapped for an
 * image-map button, whose per-pixel callback blends the image with the mask color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using TallaVel;

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtMaterialEditorImageForm : Form
  {
    #region class CMapTypeComboItem
    /// <summary>
    /// Combo-box item that carries one map type. The combo box shows its ToString text, and the
    /// selection handler reads MapType back to store on the image.
    /// </summary>
    internal class CMapTypeComboItem
    {
      public CMapTypeComboItem(MArMaterialImage.kMapType mt)
      {
        m_MapType = mt;
      }

      public override string ToString()
      {
        // Any value outside the three listed map types falls to the default text rather than
        // failing.
        switch (m_MapType)
        {
          case MArMaterialImage.kMapType.kStandard:
            return UI.Localization.LocalizeString("Standard",467);

          case MArMaterialImage.kMapType.kNormal:
            return UI.Localization.LocalizeString("Normal",468);

          case MArMaterialImage.kMapType.kDisplacement:
            return UI.Localization.LocalizeString("Displacement",469);

          default:
            return UI.Localization.LocalizeString("Unknown map type",470);
        }
      }

      public MArMaterialImage.kMapType MapType
      {
        get { return m_MapType; }
      }

      private MArMaterialImage.kMapType m_MapType;
    }
    #endregion class CMapTypeComboItem

    #region class LinkStyleComboBoxItem
    /// <summary>
    /// Combo-box item that pairs the linked and embedded flags. Three instances are added in
    /// InitializeComponentMainTab, and UpdateMArMaterialImageLinkStyle copies the selected pair
    /// onto the image.
    /// </summary>
    internal class LinkStyleComboBoxItem
    {
      public LinkStyleComboBoxItem(bool bLinked, bool bEmbeded)
      {
        m_bLinked = bLinked;
        m_bEmbeded = bEmbeded;
      }

      public override string ToString()
      {
        // The combined case is tested first so that it wins over the single-flag texts; with
        // neither flag set the last text is returned.
        if (m_bLinked && m_bEmbeded)
          return UI.Localization.LocalizeString("Linked and embedded",471);
        else if (m_bEmbeded)
          return UI.Localization.LocalizeString("Embedded",472);
        else if (m_bLinked)
          return UI.Localization.LocalizeString("Linked",473);

        return UI.Localization.LocalizeString("Not linked or embedded",474);
      }

      public bool Linked
      {
        get { return m_bLinked; }
      }

      public bool Embeded
      {
        get { return m_bEmbeded; }
      }

      /// <summary>
      /// These initial values are always replaced by the constructor arguments.
      /// </summary>
      private bool m_bEmbeded = false;
      private bool m_bLinked = true;
    }
    #endregion class LinkStyleComboBoxItem

    /// <summary>
    /// Strength is enabled for standard and normal maps, and bump only for standard maps. The
    /// displacement group is enabled only for displacement maps.
    /// </summary>
    private void EnableMainTabControls()
    {
      // MapType is stored as an int, so each enum member is cast before comparing. With no image,
      // the controls keep whatever enabled state they already had.
      if (null != MaterialImage)
      {
        bool bIsStandard = (int)TallaVel.MArMaterialImage.kMapType.kStandard == MaterialImage.MapType;
        bool bIsNormal = (int)TallaVel.MArMaterialImage.kMapType.kNormal == MaterialImage.MapType;
        numericUpDownStrength.Enabled = bIsStandard || bIsNormal;
        labelStrength.Enabled = bIsStandard || bIsNormal;
        numericUpDownBump.Enabled = bIsStandard;
        labelBump.Enabled = bIsStandard;

        bool bIsDisplacement = (int)TallaVel.MArMaterialImage.kMapType.kDisplacement == MaterialImage.MapType;
        rmauiSeparatorLabelDisplacement.Enabled = bIsDisplacement;
        numericUpDownHeightMM.Enabled = bIsDisplacement;
        labelHeightMM.Enabled = bIsDisplacement;
        numericUpDownZOffset.Enabled = bIsDisplacement;
        labelZOffset.Enabled = bIsDisplacement;
        numericUpDownFacetSize.Enabled = bIsDisplacement;
        labelFacetSize.Enabled = bIsDisplacement;
      }
    }

    /// <summary>
    /// Shared handler for the image-map button's file-name and mask-color change events. It marks
    /// the form modified only after initialization has finished, so loading the image during setup
    /// does not count as an edit.
    /// </summary>
    private void buttonImageMap_SomethingChanged(object sender, System.EventArgs e)
    {
      if (m_bMainTabValueChangedEnabled)
      {
        Modified = true;
      }
    }

    /// <summary>
    /// Per-pixel callback for the image-map button. The alpha from MaterialImage.ApplyMask blends
    /// the source pixel with the mask color for the first three bytes only, so any further byte of
    /// destPixel is left as it is. Multiplying by 0.003921 (about 1/255) scales bytes to 0..1, and
    /// multiplying by 255 scales back. Example: source 200, mask 0, alpha 0.5 gives 0.7842*0.5*255
    /// = 99.99, which rounds to 100. Alpha 1 keeps the source; alpha 0 gives the mask color.
    /// </summary>
    private void buttonImageMap_PixelMask(int x, int y, ref int[] colorMask, ref byte[] srcPixel, ref byte[] destPixel)
    {
      float alpha = MaterialImage.ApplyMask(x, y);
      for (int i = 0; i < 3; i++)
      {
        destPixel[i] = (byte)OnUtil.ON_Round((srcPixel[i] * 0.003921f * alpha + colorMask[i] * 0.003921f * (1.0f - alpha)) * 255.0f);
      } 
    }

    /// <summary>
    /// Indices 0, 1 and 2 match the None, Color and Alpha Channel items added in
    /// InitializeComponentMainTab, so iMaskType must lie in that range once the items exist. Any
    /// mask enables the reverse, transparent and preview controls; only the color mask (index 1)
    /// enables sensitivity, blur and the color-picking controls.
    /// </summary>
    private void SetMaskControls(int iMaskType)
    {
      {
        comboBoxMaskType.SelectedIndex = iMaskType;

        bool bMask = comboBoxMaskType.SelectedIndex > 0;
        bool bColorMask = comboBoxMaskType.SelectedIndex == 1;
        labelSensitivity.Enabled = bColorMask;
        numericUpDownSensitivity.Enabled = bColorMask;
        labelBlur.Enabled = bColorMask;
        numericUpDownBlur.Enabled = bColorMask;
        checkBoxReverse.Enabled = bMask;
        checkBoxTransparent.Enabled = bMask;
        buttonPickColor.Enabled = bColorMask;
        // The picker button draws its own bitmap, so its disabled look comes from swapping in the
        // disabled image and repainting.
        if (buttonPickColor.Enabled)
          buttonPickColor.Helper.ButtonBitmap = Properties.Resources.Dropper;
        else
          buttonPickColor.Helper.ButtonBitmap = Properties.Resources.DropperDisabled;
        buttonPickColor.Invalidate();
        buttonMaskColor.Enabled = bColorMask;
        labelMaskColor.Enabled = bColorMask;
        checkBoxShowMaskedColors.Enabled = bMask;
        buttonPreviewColor.Enabled = bMask;
        labelPreviewColor.Enabled = bMask;
      }
    }

    /// <summary>
    /// Loads the main-tab controls from MaterialImage. The change flag stays false throughout, so
    /// setting control values here neither writes back into the image nor raises Modified.
    /// </summary>
    public void InitializeComponentMainTab()
    {
      m_bMainTabValueChangedEnabled = false;

      // Tile sizes are shown divided by this scale, and the width and height handlers multiply it
      // back. Example: TileX 2 with a scale of 4 shows 0.5.
      m_Scale = (float)Util.ActiveDoc().GetRhinoDocScale(true);

      labelDisplayImageSizeDontLocalize.Text = "";

      if (null != MaterialImage)
      {
        comboBoxMaskType.Items.Add(UI.Localization.LocalizeString("None",476));
        comboBoxMaskType.Items.Add(UI.Localization.LocalizeString("Color", 477));
        comboBoxMaskType.Items.Add(UI.Localization.LocalizeString("Alpha Channel", 478));
        // The items must exist before SetMaskControls sets SelectedIndex.
        SetMaskControls(MaterialImage.MaskType);

        buttonMaskColor.BackColor = Util.ArNxtColorToDrawColor(MaterialImage.MaskColor);
        buttonMaskColor.Text = "";
        labelMaskColor.Text = Util.ColorToString(buttonMaskColor.BackColor, true);

        buttonPickColor.Checked = false;
        buttonPickColor.Size = new Size(buttonPickColor.Height, buttonPickColor.Height);

        Util.InitNumericUpDownControl(this.numericUpDownSensitivity, 0, 1.0f, MaterialImage.MaskSensitivity);
        Util.InitNumericUpDownControl(this.numericUpDownBlur, 0, 1.0f, MaterialImage.MaskBlur);
        checkBoxReverse.Checked = MaterialImage.ReverseMaskOn;
        checkBoxTransparent.Checked = MaterialImage.TransparentMaskOn;
        checkBoxShowMaskedColors.Checked = Util.AppSettings.TextureDialog.MainTabShowMaskedColors;
        Util.InitNumericUpDownControl(this.numericUpDownWidth, Util.NonZeroFloat, Util.MaxFloat, MaterialImage.TileX/m_Scale);
        Util.InitNumericUpDownControl(this.numericUpDownHeight, Util.NonZeroFloat, Util.MaxFloat, MaterialImage.TileY / m_Scale);
        buttonLockTiles.Size = new Size(buttonLockTiles.Height, buttonLockTiles.Height);

        // MaterialImage is already known to be non-null here, so the lock state comes from
        // LockAspectRatio.
        buttonLockTiles.Checked = null == MaterialImage || MaterialImage.LockAspectRatio;
        checkBoxMirrorTiles.Checked = MaterialImage.MirrorTilesOn;

        // One spinner serves both strengths: normal maps edit NormalMapStrength and all other
        // types edit Strength, matching numericUpDownStrength_ValueChanged.
        if ((int)TallaVel.MArMaterialImage.kMapType.kNormal == MaterialImage.MapType)
        {
          Util.InitNumericUpDownControl(this.numericUpDownStrength, 0, 1.0f, MaterialImage.NormalMapStrength);
        }
        else
        {
          Util.InitNumericUpDownControl(this.numericUpDownStrength, 0, 1.0f, MaterialImage.Strength);
        }

        Util.InitNumericUpDownControl(this.numericUpDownBump, -5, 5, MaterialImage.Bump);

        buttonPreviewColor.BackColor = Util.AppSettings.TextureDialog.MainTabMakedColor;
        labelPreviewColor.Text = Util.ColorToString(Util.AppSettings.TextureDialog.MainTabMakedColor, true);

        // Displacement and EdgeLength are shown multiplied by 1000, so a stored 0.002 displays as
        // 2. Their handlers multiply by 0.001 again when storing.
        Util.InitNumericUpDownControl(this.numericUpDownHeightMM, 0, Util.MaxFloat * 0.001f, MaterialImage.Displacement * 1000.0f);
        Util.InitNumericUpDownControl(this.numericUpDownZOffset, -1, 0, MaterialImage.DispZ);
        Util.InitNumericUpDownControl(this.numericUpDownFacetSize, 0.01f, Util.MaxFloat * 0.001f, MaterialImage.EdgeLength * 1000.0f);

        comboBoxMapType.Items.Add(new CMapTypeComboItem(MArMaterialImage.kMapType.kStandard));
        comboBoxMapType.Items.Add(new CMapTypeComboItem(MArMaterialImage.kMapType.kNormal));
        // The displacement entry is added only when OnLoad left m_bIncludeDisplacementMap true.
        // Otherwise a displacement image finds no entry, and the combo box is left without a
        // selection.
        if (m_bIncludeDisplacementMap)
        {
          comboBoxMapType.Items.Add(new CMapTypeComboItem(MArMaterialImage.kMapType.kDisplacement));
        }
        comboBoxMapType.SelectedIndex = comboBoxMapTypeIndexFromMapType(MaterialImage.MapType);

        // The order of these items sets the indices used below: 0 linked, 1 embedded, 2 both. An
        // image that is neither gets index -1 (no selection), and OK then leaves its link style
        // unchanged.
        comboBoxLinkStyle.Items.Add(new LinkStyleComboBoxItem(true, false));
        comboBoxLinkStyle.Items.Add(new LinkStyleComboBoxItem(false, true));
        comboBoxLinkStyle.Items.Add(new LinkStyleComboBoxItem(true, true));
        if(MaterialImage.Linked && MaterialImage.Embedded)
        {
          comboBoxLinkStyle.SelectedIndex = 2;
        }
        else if(MaterialImage.Linked)
        {
          comboBoxLinkStyle.SelectedIndex = 0;
        }
        else if(MaterialImage.Embedded)
        {
          comboBoxLinkStyle.SelectedIndex = 1;
        }
        else
        {
          comboBoxLinkStyle.SelectedIndex = -1;
        }

        // The image-map button takes the preview button's place in the layout. The mask-color,
        // picker, file-name, browse, tooltip and size-label controls are handed to it.
        buttonImageMap = FlamingoNXtImageMapButton.ReplaceControl(this.tableLayoutPanel1.Controls, buttonPreview, "buttonImageMap");
        buttonImageMap.InitImageMapButton(Util.AppSettings.TextureDialog.MainTabShowMaskedColors, false, buttonMaskColor, labelMaskColor, buttonPickColor, this.textBoxFileName, this.buttonBrowse, this.toolTip1, this.labelDisplayImageSizeDontLocalize);
        buttonImageMap.PixelMask = new FlamingoNXtImageMapButton.PixelMaskEventHandler(this.buttonImageMap_PixelMask);
        // A ref argument needs a variable, so the property value is placed in a local first.
        MArImageMap im = MaterialImage;
        buttonImageMap.SetImageMap(ref im);
        buttonImageMap.BrowseFileNameChanged += new EventHandler(this.buttonImageMap_SomethingChanged);
        buttonImageMap.MaskColorChanged += new EventHandler(this.buttonImageMap_SomethingChanged);

        this.EnableMainTabControls();
      }
      m_bMainTabValueChangedEnabled = true;
    }

    /// <summary>
    /// Linear search for the combo entry whose map type equals mt. It returns -1 when there is no
    /// such entry, for example a displacement image when the displacement entry was not added.
    /// </summary>
    private int comboBoxMapTypeIndexFromMapType(int mt)
    {
      for (int i = 0; i < comboBoxMapType.Items.Count; i++)
      {
        CMapTypeComboItem mapTypeComboItem = comboBoxMapType.Items[i] as CMapTypeComboItem;
        if ((null != mapTypeComboItem) && (int)mapTypeComboItem.MapType == mt)
          return i;
      }

      return -1;
    }
  }
}
