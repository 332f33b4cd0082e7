using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Render.Fields;
using RhinoUI = Rhino.UI;
using RhinoRenderTexture = Rhino.Render.RenderTexture;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo.ViewModel.TextureEditor
{
  /// <summary>
  /// Wraps the FlamingoRenderTexture render content so we can data bind to it.
  /// </summary>
  internal class RenderTexture : BaseContentViewModel<RhinoRenderTexture, FlamingoRenderTexture>
  {
    #region Members

    private UInt32 m_document_id;

    private Guid m_render_texture_id = Guid.Empty;
    private float m_tile_width = DEFAULT_TILE_SIZE;
    private string m_tile_width_varies_text = string.Empty;
    private float m_tile_height = DEFAULT_TILE_SIZE;
    private string m_tile_height_varies_text = string.Empty;
    private string m_bitmap_resolution_text = string.Empty;
    private int m_bitmap_width = 10;
    private int m_bitmap_height = 10;
    private string m_file_name = string.Empty;
    private string m_bitmap_varies_text = string.Empty;
    private string m_bitmap_tool_tip_text = string.Empty;
    private bool? m_lock_aspect_ratio = null;
    private bool m_lock_aspect_ratio_three_state = false;
    private int m_selected_masking_type_index = -1;
    private string m_eyedropper_image = "/Flamingo.nXt.Common;component/Resources/dropper.png";
    private readonly bool[] m_enable_masking_controls = new bool[2];
    private Color m_mask_color = Color.Black;
    private Color m_cached_mask_color = Color.Black;
    private bool m_dropper_is_checked = false;
    private string m_mask_color_string = string.Empty;
    private string m_mask_display_color_string;
    private int m_selected_mapping_type_index = -1;
    private readonly bool[] m_enable_mapping_controls = new bool[2];
    private readonly float[] m_float_values = new float[7];
    private readonly string[] m_float_varies_strings = new string[7];
    private readonly bool?[] m_bool_values = new bool?[2];
    private readonly bool[] m_bool_three_state = new bool[2];
    /// <summary>
    /// This is the smallest positive float (denormal), so tile sizes stay above zero without any
    /// practical lower limit.
    /// </summary>
    private const float DEFAULT_TILE_SIZE = float.Epsilon;

    #endregion

    #region private enums

    /// <summary>
    /// This enum defines our field array indices.
    /// Must be updated if fields are added/removed
    /// </summary>
    private enum FloatFields
    {
      MaskSensitivity,
      MaskBlur,
      Strength,
      Bump,
      Displacement,
      DisplacementZ,
      EdgeLength,
      Count
    }

    /// <summary>
    /// This enum defines our field array indices.
    /// Must be updated if fields are added/removed
    /// </summary>
    private enum BoolFields
    {
      ReverseMaskEnabled,
      TransparencyMaskEnabled,
      Count
    }

    #endregion

    #region Construction

    public RenderTexture()
    {
      // Some default tweaks from initialized states
      m_float_values[(int)FloatFields.EdgeLength] = 0.001f;

      // initialize bitmap text to show user how to select a bitmap
      BitmapResolutionText = RhinoUI.Localization.LocalizeString("Select bitmap", this, 91);

      // These handlers are attached in the constructor so that the very first display pass fills
      // the properties.
      EndDisplayData += OnEndDisplayData;
      FieldValueSet += OnFieldValueSet;
    }

    #endregion

    #region Initialize

    /// <summary>
    /// Called from base class when it is time to register the field keys.
    /// </summary>
    protected override void AddFieldKeys()
    {
      AddFieldKey(FlamingoRenderTexture.Keys.FileName, ModelField.FieldDataType.String);
      AddFieldKey(FlamingoRenderTexture.Keys.LockAspectRatio, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.Width, ModelField.FieldDataType.Integer);
      AddFieldKey(FlamingoRenderTexture.Keys.Height, ModelField.FieldDataType.Integer);
      AddFieldKey(FlamingoRenderTexture.Keys.TileSize, ModelField.FieldDataType.Point2F);
      AddFieldKey(FlamingoRenderTexture.Keys.LockAspectRatio, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.TransparencyMask, ModelField.FieldDataType.Integer);
      AddFieldKey(FlamingoRenderTexture.Keys.TransparencyMaskColor, ModelField.FieldDataType.Color);
      AddFieldKey(FlamingoRenderTexture.Keys.TransparencyMaskSensitivity, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderTexture.Keys.TransparencyMaskBlur, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderTexture.Keys.ReverseMaskEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.TransparentMaskEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.MappingType, ModelField.FieldDataType.Integer);
      AddFieldKey(FlamingoRenderTexture.Keys.Strength, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderTexture.Keys.Bump, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderTexture.Keys.NormalMapStrength, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderTexture.Keys.DisplacementInMeters, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderTexture.Keys.DisplacementInZDirection, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderTexture.Keys.EdgeLengthInMeters, ModelField.FieldDataType.Float);
    }

    private void OnEndDisplayData(List<RhinoRenderTexture> contentList)
    {
      // Bitmap width and height
      ModelField field = GetModelField(FlamingoRenderTexture.Keys.Width);
      // Unknown sizes are stored as -10, not 0, so any consumer checking for a positive size
      // treats them as unavailable.
      m_bitmap_width = IsValidModelField(field) ? field.Int : -10;
      bool bitmapSizeVaries = field != null && field.Varies;

      field = GetModelField(FlamingoRenderTexture.Keys.Height);
      m_bitmap_height = IsValidModelField(field) ? field.Int : -10;
      bitmapSizeVaries |= field != null && field.Varies;

      // Get bitmap filename
      field = GetModelField(FlamingoRenderTexture.Keys.FileName);
      string fileName = IsValidModelField(field) ? field.Str : string.Empty;
      bool fileNameVaries = field != null && field.Varies;

      BitmapVariesText = fileNameVaries ? VariesString() : string.Empty;

      // Bitmap Resolution
      if (bitmapSizeVaries)
      {
        // Bitmap size varies
        BitmapResolutionText = RhinoUI.Localization.LocalizeString("Bitmap size varies", this, 299);
      }
      else if (BitmapWidth <= 0 || BitmapHeight <= 0)
      {
        BitmapResolutionText = string.IsNullOrWhiteSpace(fileName)
          // Select bitmap
          ? RhinoUI.Localization.LocalizeString("Select bitmap", this, 300)
          // Unable to find or load bitmap
          : RhinoUI.Localization.LocalizeString("Unable to find or load bitmap", this, 301);
      }
      else
      {
        BitmapResolutionText = BitmapWidth + " X " + BitmapHeight;
      }

      // LockAspectRatio
      field = GetModelField(FlamingoRenderTexture.Keys.LockAspectRatio);
      LockAspectRatioThreeState = (field != null && field.Varies);
      // When the field cannot be read, the aspect ratio lock defaults to on. When the textures
      // disagree, it is null so the three-state checkbox shows indeterminate.
      LockAspectRatio = IsValidModelField(field) ? (field.Varies ? null : (bool?)field.Bool) : true;

      // TextureSize (TileSize)
      field = GetModelField(FlamingoRenderTexture.Keys.TileSize);
      // When the field cannot be read, a 0.3 x 0.3 tile is shown.
      Point2f tileSize = (field != null && IsValidModelField(field))
        ? field.Size
        : new Point2f(0.3f, 0.3f);

      // The member is written directly and then notified, rather than going through the TileWidth
      // setter, because that setter would write the field back to the textures.
      m_tile_width = tileSize.X;
      RaisePropertyChanged(() => TileWidth);
      TileWidthVariesText = field != null && field.Varies ? VariesString() : string.Empty;

      m_tile_height = tileSize.Y;
      RaisePropertyChanged(() => TileHeight);
      TileHeightVariesText = field != null && field.Varies ? VariesString() : string.Empty;

      // BitTextureFileName & BitmapVariesText
      if (fileNameVaries)
      {
        VariesString();
        BitmapVariesText = VariesString();
        m_file_name = string.Empty;
      }
      else if (string.IsNullOrWhiteSpace(fileName))
      {
        // Displays "Browser for bitmap image" text when user hovers over "Select bitmap file"
        BitmapToolTipText = RhinoUI.Localization.LocalizeString("Browser for bitmap image file", this, 302);
        // "Select bitmap file"
        BitmapVariesText = RhinoUI.Localization.LocalizeString("Select bitmap file", this, 303);
        m_file_name = string.Empty;
      }
      else
      {
        string fullpath = Toolkit.FindFile(fileName);
        if (string.IsNullOrWhiteSpace(fullpath))
        {
          BitmapToolTipText = string.Format(RhinoUI.Localization.LocalizeString("Unable to find bitmap file \"{0}\"", this, 304), fileName);
          // Select bitmap file
          BitmapVariesText = RhinoUI.Localization.LocalizeString("Select bitmap file", this, 305);
        }
        else
        {
          BitmapToolTipText = fullpath;
          BitmapVariesText = string.Empty;
        }
        // When the file cannot be found, fullpath is empty, so the bound file name is cleared
        // while the tooltip still names the missing file.
        m_file_name = fullpath;
      }
      RaisePropertyChanged(() => TextureFileName);

      // Masking Controls
      OnEndDisplayDataMaskingControls();

      // Mapping Controls
      OnEndDisplayDataMappingControls();

      FlamingoRenderTexture texture = null;
      // When the file names differ, no single texture is chosen and the document serial number and
      // texture id are reset to 0 and Guid.Empty.
      if (!fileNameVaries)
      {
        // Try to find a valid texture to grab our doc serial number.
        // There may be some textures set to invalid an un-initialized values at this point.
        // So we need to keep looking until we find a good one.
        foreach (RhinoRenderTexture rc in contentList)
        {
          FlamingoRenderTexture flamingoTexture = rc as FlamingoRenderTexture;
          // Textures with zero size are skipped because they may not be initialised yet. The first
          // one at least 1x1 supplies the document and id.
          if (flamingoTexture != null && flamingoTexture.Width >= 1 && flamingoTexture.Height >= 1)
          {
            texture = flamingoTexture;
            break; // Found one!
          }
        }
      }
      // If the texture is not attached to a document, the active document is used instead.
      RhinoDoc doc = texture != null
        ? (texture.Document ?? RhinoDoc.ActiveDoc)
        : null;
      // A serial number of 0 means no document was resolved.
      DocRuntimeSerailNumber = null == doc ? (UInt32)0 : FlamingoDoc.RhinoDocRuntimeSerialNumber(doc);
      RenderTextureId = Guid.Empty;
      if (texture != null) RenderTextureId = texture.Id;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The onwing RhinoDoc's runtime idnetifier.
    /// </summary>
    public UInt32 DocRuntimeSerailNumber
    {
      get { return m_document_id; }
      set
      {
        SetProperty(() => DocRuntimeSerailNumber, value, ref m_document_id);
      }
    }

    public Guid RenderTextureId
    {
      get
      {
        return m_render_texture_id;
      }
      set
      {
        SetProperty(() => RenderTextureId, value, ref m_render_texture_id);
      }
    }


    #endregion


    #region Masking Controls

    private void OnEndDisplayDataMaskingControls()
    {
      // TransparencyMask
      ModelField field = GetModelField(FlamingoRenderTexture.Keys.TransparencyMask);
      // -1 clears the combo box selection when the textures disagree or the field is absent. The
      // member is set directly so the value is not written back.
      m_selected_masking_type_index = (field == null || field.Varies) ? -1 : field.Int;
      RaisePropertyChanged(() => SeletedMaskingTypeIndex);

      // MaskColor
      MaskColorString = GetModelFieldColorString(() => MaskColor, FlamingoRenderTexture.Keys.TransparencyMaskColor, out m_mask_color);
      // The cache is reset to the freshly loaded colour so that tracking reverts to the model's
      // value.
      m_cached_mask_color = m_mask_color;

      // MaskDisplayColor
      MaskDisplayColorString = ToColorString(MaskDisplayColor);

      // MaskSensitivity
      MaskSensitivityVariesString = GetModelFieldFloatString(() => MaskSensitivity, FlamingoRenderTexture.Keys.TransparencyMaskSensitivity, ref m_float_values[(int)FloatFields.MaskSensitivity]);

      // MaskBlur
      MaskBlurVariesString = GetModelFieldFloatString(() => MaskBlur, FlamingoRenderTexture.Keys.TransparencyMaskBlur, ref m_float_values[(int)FloatFields.MaskBlur]);

      // ReverseMaskEnabled
      ReverseMaskEnabledIsThreeState = GetModelFieldBool(() => ReverseMaskEnabled, FlamingoRenderTexture.Keys.ReverseMaskEnabled, ref m_bool_values[(int)BoolFields.ReverseMaskEnabled]);

      // TransparencyMaskEnabled
      TransparencyMaskEnabledIsThreeState = GetModelFieldBool(() => TransparencyMaskEnabled, FlamingoRenderTexture.Keys.TransparentMaskEnabled, ref m_bool_values[(int)BoolFields.TransparencyMaskEnabled]);

      // Control Enabled flags
      EnableMaskingControls0 = (m_selected_masking_type_index > 0);
      EnableMaskingControls1 = (m_selected_masking_type_index == 1);

      // Eyedropper image
      EyedropperImage = "/Flamingo.nXt.Common;component/Resources/dropper" + (EnableMaskingControls1 ? ".png" : "_disabled.png");
    }

    #endregion

    #region Mapping Controls

    private void OnEndDisplayDataMappingControls()
    {
      // MappingType
      ModelField field = GetModelField(FlamingoRenderTexture.Keys.MappingType);
      // -1 clears the selection when the mapping type varies or is absent.
      m_selected_mapping_type_index = (field == null || field.Varies) ? -1 : field.Int;
      RaisePropertyChanged(() => SelectedMappingTypeIndex);

      // Strength
      StrengthVariesText = GetModelFieldFloatString(() => Strength, (m_selected_mapping_type_index == 1) ? FlamingoRenderTexture.Keys.NormalMapStrength : FlamingoRenderTexture.Keys.Strength, ref m_float_values[(int)FloatFields.Strength]);

      // Bump
      BumpVariesText = GetModelFieldFloatString(() => Bump, FlamingoRenderTexture.Keys.Bump, ref m_float_values[(int)FloatFields.Bump]);

      // Displacement (in Meters)
      DisplacementVariesText = GetModelFieldFloatString(() => Displacement, FlamingoRenderTexture.Keys.DisplacementInMeters, ref m_float_values[(int)FloatFields.Displacement]);

      // DisplacementZ
      DisplacementZVariesText = GetModelFieldFloatString(() => DisplacementZ, FlamingoRenderTexture.Keys.DisplacementInZDirection, ref m_float_values[(int)FloatFields.DisplacementZ]);

      // EdgeLength (in Meters)
      EdgeLengthVariesText = GetModelFieldFloatString(() => EdgeLength, FlamingoRenderTexture.Keys.EdgeLengthInMeters, ref m_float_values[(int)FloatFields.EdgeLength]);

      // Control Enabled flags
      EnableMappingControls0 = (m_selected_mapping_type_index == 0);
      EnableMappingControls1 = (m_selected_mapping_type_index == 2);
    }

    #endregion

    #region OnFieldValueSet

    /// <summary>
    /// Catches the field value changes that we need to react to.
    /// When the tile size changes, the texture mapping of the owning material is updated.
    /// </summary>
    private void OnFieldValueSet(FlamingoRenderTexture content, Field field)
    {
      if (null == content) return;

      // When TextureSize.TileSize field changes, we need to update our doc's textures.
      if (field.Name != FlamingoRenderTexture.Keys.TileSize) return;

      FlamingoRenderMaterial material = content.TopLevelParent as FlamingoRenderMaterial;
      if (null != material)
      {
        // The update uses the active document, not the texture's document.
        FlamingoDoc.FromRhinoDoc(RhinoDoc.ActiveDoc).UpdateTextureMapping(RhinoDoc.ActiveDoc, material);
      }
    }

    #endregion


    /// <summary>
    /// Returns a string for the color-valued property specified by the passed <paramref name="key"/>
    /// </summary>
    private string GetModelFieldColorString<T>(System.Linq.Expressions.Expression<Func<T>> property, string key, out Color color)
    {
      ModelField field = GetModelField(key);
      // A varying or missing field shows the SystemColors.Control colour instead of any one
      // texture's colour. The alpha is forced opaque so the swatch renders.
      color = (field != null && false == field.Varies) ? Color.FromArgb(255, field.Color) : SystemColors.Control;
      RaisePropertyChanged(property);
      // With no field there is no text at all, while a varying field shows the varies string.
      if (null == field)
      {
        return string.Empty;
      }
      return true == field.Varies
        ? VariesString()
        : ToColorString(color)
        ;
    }

    private static string ToColorString(Color color)
    {
      return string.Format(RhinoUI.Localization.LocalizeString("R:{0} G:{1} B:{2}", 306), color.R, color.G, color.B);
    }

    private string GetModelFieldFloatString<T>(System.Linq.Expressions.Expression<Func<T>> property, string key, ref float value)
    {
      ModelField field = GetModelField(key);
      // An uninitialised field leaves the caller's backing value untouched, so defaults set in the
      // constructor, such as EdgeLength 0.001, survive.
      if (field != null && field.Initialized)
      {
        value = field.Float;
      }
      RaisePropertyChanged(property);
      // An empty string means a single shared value is shown. Otherwise the varies text replaces
      // it.
      return (field != null && field.Varies) ? VariesString() : string.Empty;
    }

    private bool GetModelFieldBool<T>(System.Linq.Expressions.Expression<Func<T>> property, string key, ref bool? value)
    {
      ModelField field = GetModelField(key);
      if (field != null && field.Initialized)
      {
        value = field.Bool;
      }
      RaisePropertyChanged(property);
      // The return value tells the caller to put the checkbox into three-state mode when the
      // selected textures disagree.
      return (field != null && field.Varies);
    }

    #region Texture Wrap Controls

    /// <summary>
    /// Called when texture image button is clicked.
    /// </summary>
    public void OnImageButtonClick()
    {
      // Show users default bitmap file select dialog
      OnImageButtonClick(true, string.Empty);
    }

    /// <summary>
    /// Sets a new bitmap file name on the textures without showing
    /// the file dialog.
    /// </summary>
    public string OnTextureButtonClicked
    {
      set
      {
        // Apply the passed file name to the textures.
        OnImageButtonClick(false, value);
      }
    }

    /// <summary>
    /// Sets the bitmap file name of all edited textures, optionally asking
    /// the user for the file first.
    /// </summary>
    private void OnImageButtonClick(bool showFileDailog, string newFileName)
    {
      var renderContents = GetTContentList();
      // An empty selection does nothing. The first non-empty file name found seeds the file
      // dialog.
      if (0 == renderContents.Count) return;

      var textures = new List<FlamingoRenderTexture>();
      string texture_file_name = string.Empty;
      foreach (var content in renderContents.OfType<FlamingoRenderTexture>())
      {
        textures.Add(content);
        if (string.IsNullOrEmpty(texture_file_name))
        {
          texture_file_name = content.FileName;
        }
      }
      if (textures.Count < 1)
      {
        return;
      }

      string fileName = newFileName;
      if (showFileDailog)
      {
        // Get the new texture image.
        fileName = Rhino.Input
          .RhinoGet.GetFileName(Rhino.Input.Custom.GetFileNameMode.OpenImage
          , texture_file_name,
            RhinoUI.Localization.LocalizeString("Bitmap Id", this, 322)
          , Flamingo.UI.Windows.MainRhinoWindow());
      }

      // A cancelled dialog or an empty name leaves every texture unchanged.
      if (string.IsNullOrEmpty(fileName))
      {
        return; // No selection made.
      }
      // A single texture whose name already matches, compared ordinally, is left alone to avoid a
      // needless change.
      if (textures.Count == 1 && fileName.Equals(texture_file_name, StringComparison.Ordinal))
      {
        return; // nothing to do, return
      }
      try
      {
        foreach (var texture in textures)
        {
          // Each texture's change is bracketed by begin and end so that the field set is committed
          // per texture.
          Interop.InteropBeginChange(texture, RenderContent.ChangeContexts.Program);
          Interop.SetField(texture, FlamingoRenderTexture.Keys.FileName, fileName, RenderContent.ChangeContexts.Program);
          Interop.InteropEndChange(texture);
        }
      }
      catch (Exception ex)
      {
        // The first exception stops the loop, so textures after the failing one keep their old
        // file name.
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
    }
    #endregion

    #region BitmapResolutionText

    /// <summary>
    /// Gets the material preview render textrure bitmap tool tip text.
    /// </summary>
    public string BitmapToolTipText
    {
      get { return m_bitmap_tool_tip_text; }
      set { SetProperty(() => BitmapToolTipText, value, ref m_bitmap_tool_tip_text); }
    }
    /// <summary>
    /// returns the texture file name string.
    /// </summary>
    public string TextureFileName
    {
      get { return m_file_name; }
      set { SetProperty(() => TextureFileName, value, ref m_file_name); }
    }
    /// <summary>
    /// The RenderTexture render varies text.
    /// </summary>
    public string BitmapVariesText
    {
      get { return m_bitmap_varies_text; }
      set { SetProperty(() => BitmapVariesText, value, ref m_bitmap_varies_text);}
    }

    /// <summary>
    /// Text describing the bitmap resolution or its state.
    /// </summary>
    public string BitmapResolutionText
    {
      get
      {
        // A single space is returned instead of an empty string, which keeps the bound text
        // element from collapsing.
        return string.IsNullOrEmpty(m_bitmap_resolution_text)
           ? " "
           : m_bitmap_resolution_text;
      }
      set { SetFieldValue(() => BitmapResolutionText, ref m_bitmap_resolution_text, value); }
    }

    /// <summary>
    /// Returns the width of our RenderTexture.
    /// </summary>
    public int BitmapWidth
    {
      get { return m_bitmap_width; }
      set { SetProperty(() => BitmapWidth, value, ref m_bitmap_width); }
    }

    /// <summary>
    /// Returns the height of our RenderTexture.
    /// </summary>
    public int BitmapHeight
    {
      get { return m_bitmap_height; }
      set { SetProperty(() => BitmapHeight, value, ref m_bitmap_height); }
    }

    #endregion


    #region Tiling Controls

    /// <summary>
    /// The minimum tile size we allow.
    /// </summary>
    public float MinTileSize
    {
      get { return DEFAULT_TILE_SIZE; }
    }

    /// <summary>
    /// The maximum tile size we allow.
    /// </summary>
    public float MaxTileSize
    {
      get { return System.Convert.ToSingle((decimal.MaxValue)); }
    }

    /// <summary>
    /// Gets or sets the lock aspect ratio setting.
    /// </summary>
    public bool? LockAspectRatio
    {
      get { return m_lock_aspect_ratio; }
      set
      {
        SetFieldValue(FlamingoRenderTexture.Keys.LockAspectRatio, () => LockAspectRatio, ref m_lock_aspect_ratio, value);
      }
    }

    /// <summary>
    /// Gets or sets LockAspectRatio IsThreeState control mode.
    /// </summary>
    public bool LockAspectRatioThreeState
    {
      get { return m_lock_aspect_ratio_three_state; }
      set { SetProperty(() => LockAspectRatioThreeState, value, ref m_lock_aspect_ratio_three_state); }
    }

    /// <summary>
    /// Value of tile w.
    /// </summary>
    public float TileWidth
    {
      get
      {
        // The stored width is clamped to [MinTileSize, MaxTileSize] before conversion, so an
        // uninitialised or out-of-range model value never reaches the control. MaxTileSize is
        // decimal.MaxValue as a float, about 7.9e28.
        return ToRhinoUnits(Math.Max(MinTileSize, Math.Min(MaxTileSize, m_tile_width)));
      }
      set
      {
        SetTileSize(() => TileWidth, value, false);
      }
    }


    /// <summary>
    /// String to display instead of TileWidth value when TextureSize.TileWidth Varies value.
    /// </summary>
    public string TileWidthVariesText
    {
      get { return m_tile_width_varies_text; }
      set { SetFieldValue(() => TileWidthVariesText, ref m_tile_width_varies_text, value); }
    }

    /// <summary>
    /// Value of tile height.
    /// </summary>
    public float TileHeight
    {
      get
      {
        return ToRhinoUnits(Math.Max(MinTileSize, Math.Min(MaxTileSize, m_tile_height)));
      }
      set
      {
        SetTileSize(() => TileHeight, value, true);
      }
    }

    /// <summary>
    /// String to display instead of TileHeight value when TextureSize.TileHeight Varies value.
    /// </summary>
    public string TileHeightVariesText
    {
      get { return m_tile_height_varies_text; }
      set { SetFieldValue(() => TileHeightVariesText, ref m_tile_height_varies_text, value); }
    }

    /// <summary>
    /// Called when either TileHeight or TileWidth is set.
    /// Clamps the new size and, if the aspect ratio is locked and the bitmap
    /// size is known, adjusts the other dimension to keep the bitmap's aspect ratio.
    /// </summary>
    /// <param name="property">The the property we are editing.</param>
    /// <param name="value">The value the user has chosen.</param>
    /// <param name="height">If true, we are editing the height, otherwise we are editing the width</param>
    private void SetTileSize<T>(System.Linq.Expressions.Expression<Func<T>> property, float value, bool height)
    {
      // The value arrives in Rhino units and is converted to Flamingo units before clamping, so
      // the limits apply to the stored value and not to what is displayed.
      float size = Math.Max(MinTileSize, Math.Min(MaxTileSize, ToFlamingoUnits(value)));
      // The old size is captured before the members are overwritten, because SetFieldValue
      // compares it with the new size and writes the field through the old_size reference.
      Point2f old_size = new Point2f(m_tile_width, m_tile_height);
      Point2f new_size = new Point2f(height ? m_tile_width : size, height ? size : m_tile_height);

      // Aspect locking only applies when LockAspectRatio is exactly true (a varies/null state does
      // not lock) and both bitmap dimensions are positive. OnEndDisplayData stores -10 for unknown
      // sizes, which makes this check fail.
      if (LockAspectRatio == true && BitmapWidth > 0 && BitmapHeight > 0)
      {
        if (height)
        {
          // Example: a 200x100 bitmap with the height set to 0.5 gives a width of 0.5 * 200 / 100
          // = 1.0. The result is held at or above MinTileSize so that a tiny edit cannot reach
          // zero.
          new_size.X = Math.Max(MinTileSize, new_size.Y * ((float)BitmapWidth / BitmapHeight));
        }
        else
        {
          // Example: a 200x100 bitmap with the width set to 1.0 gives a height of 1.0 * 100 / 200
          // = 0.5.
          new_size.Y = Math.Max(MinTileSize, new_size.X * ((float)BitmapHeight / BitmapWidth));
        }
      }
      // The members are updated before SetFieldValue runs so that the property change
      // notifications below read the new values through the clamped getters.
      m_tile_width = new_size.X;
      m_tile_height = new_size.Y;

      SetFieldValue(FlamingoRenderTexture.Keys.TileSize, property, ref old_size, new_size);

      // Both dimensions are raised because either one may have changed through the aspect lock,
      // whichever property the user edited.
      RaisePropertyChanged(() => TileWidth);
      RaisePropertyChanged(() => TileHeight);
    }

    #endregion

    #region MaskingControl Properties

    /// <summary>
    /// Index of selected item in the view combo box.
    /// </summary>
    public int SeletedMaskingTypeIndex
    {
      get { return m_selected_masking_type_index; }
      set
      {
        SetFieldValue(FlamingoRenderTexture.Keys.TransparencyMask, () => SeletedMaskingTypeIndex,
          ref m_selected_masking_type_index, value);
      }
    }

    /// <summary>
    /// Gets or sets dropper image.
    /// </summary>
    public string EyedropperImage
    {
      get { return m_eyedropper_image; }
      set
      {
        SetProperty(() => EyedropperImage, value, ref m_eyedropper_image);
      }
    }

    /// <summary>
    /// Gets or sets the enable flag of masking controls.
    /// </summary>
    public bool EnableMaskingControls0
    {
      get { return m_enable_masking_controls[0]; }
      set
      {
        SetProperty(() => EnableMaskingControls0, value, ref m_enable_masking_controls[0]);
      }
    }

    /// <summary>
    /// Gets or sets the enable flag of masking controls.
    /// </summary>
    public bool EnableMaskingControls1
    {
      get { return m_enable_masking_controls[1]; }
      set
      {
        SetProperty(() => EnableMaskingControls1, value, ref m_enable_masking_controls[1]);
      }
    }

    /// <summary>
    /// Gets or sets mask sensitivity.
    /// </summary>
    public float MaskSensitivity
    {
      get
      {
        return GetFloatValue(FloatFields.MaskSensitivity, 0, 1);
      }
      set
      {
        SetFloatdValue(FloatFields.MaskSensitivity, FlamingoRenderTexture.Keys.TransparencyMaskSensitivity, () => MaskSensitivity, value, 0, 1);
      }
    }

    /// <summary>
    /// Gets or Sets string for mask sensitivity varies.
    /// </summary>
    public string MaskSensitivityVariesString
    {
      get
      {
        return GetFloatVariesString(FloatFields.MaskSensitivity);
      }
      set
      {
        SetFloatVariesString(FloatFields.MaskSensitivity, () => MaskSensitivityVariesString, value);
      }
    }

    /// <summary>
    /// Gets or sets mask blur.
    /// </summary>
    public float MaskBlur
    {
      get
      {
        return GetFloatValue(FloatFields.MaskBlur, 0, 1);
      }
      set
      {
        SetFloatdValue(FloatFields.MaskBlur, FlamingoRenderTexture.Keys.TransparencyMaskBlur, () => MaskBlur, value, 0, 1);
      }
    }

    /// <summary>
    /// Gets or Sets string for mask blur varies.
    /// </summary>
    public string MaskBlurVariesString
    {
      get
      {
        return GetFloatVariesString(FloatFields.MaskBlur);
      }
      set
      {
        SetFloatVariesString(FloatFields.MaskBlur, () => MaskBlurVariesString, value);
      }
    }

    /// <summary>
    /// Gets or sets the reverse mask enabled state.
    /// </summary>
    public bool? ReverseMaskEnabled
    {
      get
      {
        return GetBoolValue(BoolFields.ReverseMaskEnabled);
      }
      set
      {
        SetBooldValue(BoolFields.ReverseMaskEnabled, FlamingoRenderTexture.Keys.ReverseMaskEnabled, () => ReverseMaskEnabled, value);
      }
    }

    /// <summary>
    /// Gets or sets the reverse mask three state control state.
    /// </summary>
    public bool ReverseMaskEnabledIsThreeState
    {
      get
      {
        return GetIsThreeState(BoolFields.ReverseMaskEnabled);
      }
      set
      {
        SetIsThreeState(BoolFields.ReverseMaskEnabled, () => ReverseMaskEnabled, value);
      }
    }

    /// <summary>
    /// Gets or sets the transparency mask enabled state.
    /// </summary>
    public bool? TransparencyMaskEnabled
    {
      get
      {
        return GetBoolValue(BoolFields.TransparencyMaskEnabled);
      }
      set
      {
        SetBooldValue(BoolFields.TransparencyMaskEnabled, FlamingoRenderTexture.Keys.TransparentMaskEnabled, () => TransparencyMaskEnabled, value);
      }
    }

    /// <summary>
    /// Gets or sets the transparency mask three state control state.
    /// </summary>
    public bool TransparencyMaskEnabledIsThreeState
    {
      get
      {
        return GetIsThreeState(BoolFields.TransparencyMaskEnabled);
      }
      set
      {
        SetIsThreeState(BoolFields.TransparencyMaskEnabled, () => TransparencyMaskEnabled, value);
      }
    }

    /// <summary>
    /// Gets or sets dropper button.
    /// </summary>
    public bool DropperIsChecked
    {
      get { return m_dropper_is_checked; }
      set {
        // IsColorPicker depends on this flag, so its change is raised only when the flag actually
        // changed.
        if(SetProperty(() => DropperIsChecked, value, ref m_dropper_is_checked))
        {
          RaisePropertyChanged(() => IsColorPicker);
        }
      }
    }

    /// <summary>
    /// Read-only item to query if we are using the mask picker.
    /// </summary>
    public bool IsColorPicker { get { return (SeletedMaskingTypeIndex == 1 && DropperIsChecked); } }

    /// <summary>
    /// Gets or sets the showing mask color enabled or not.
    /// </summary>
    public bool ShowMaskedColors
    {
      get
      {
        return Settings.RenderTextureTransparecyMaskOn;
      }
      set
      {
        // This is an application setting and not a texture field, so it is written straight to
        // Settings and notified only on a change.
        if (Settings.RenderTextureTransparecyMaskOn == value)
        {
          return;
        }
        Settings.RenderTextureTransparecyMaskOn = value;
        RaisePropertyChanged(() => ShowMaskedColors);
      }
    }

    /// <summary>
    /// Gets or sets mask color.
    /// </summary>
    public Color MaskColor
    {
      get { return m_mask_color; }
      set
      {
        // The cache holds the last colour the user committed, so TrackingColor can revert to it
        // after a hover preview.
        m_cached_mask_color = value;
        // Alpha is forced to 255 so that the stored mask colour is always opaque, whatever the
        // picker supplies.
        SetFieldValue(FlamingoRenderTexture.Keys.TransparencyMaskColor, () => MaskColor, ref m_mask_color, Color.FromArgb(255, value));
      }
    }

    /// <summary>
    /// Sets tracking color.
    /// </summary>
    public Color TrackingColor
    {
      set
      {
        // Color.FromArgb(0, 1, 2, 3) is treated as a sentinel that restores the cached mask
        // colour. Any other value is shown fully opaque, but only in the view model, because no
        // field is written here.
        m_mask_color = (Color.FromArgb(0, 1, 2, 3) == value) ? m_cached_mask_color : Color.FromArgb(255, value);
        RaisePropertyChanged(() => MaskColor);
        // The string is built from the incoming value, so while the sentinel is being tracked the
        // text shows that value and not the restored colour.
        MaskColorString = ToColorString(value);
      }
    }

    /// <summary>
    /// Called by our mapping preview when our users mask color has changed.
    /// </summary>
    public void OnMaskColorPicked(Geometry.MaterialImage materialImage, System.Drawing.Point point, System.Drawing.Color color)
    {
      // Picking only applies in masking mode 1, the mode that enables the eyedropper. A pick that
      // matches the colour already cached is ignored.
      if (SeletedMaskingTypeIndex != 1 || m_cached_mask_color == color)
      {
        return;
      }
      // The tracking preview is rolled back to the cached colour first. Without this, the
      // MaskColor setter's SetFieldValue may see no change and skip writing the picked colour.
      m_mask_color = m_cached_mask_color;

      MaskColor = color;
    }

    /// <summary>
    /// Gets or sets mask color string.
    /// </summary>
    public string MaskColorString
    {
      get { return m_mask_color_string ?? string.Empty; }
      set
      {
        SetProperty(() => MaskColorString, value, ref m_mask_color_string);
      }
    }

    /// <summary>
    /// Gets or sets display color.
    /// </summary>
    public Color MaskDisplayColor
    {
      get
      {
        return Settings.RenderTextureTransparecyMaskDisplayColor;
      }
      set
      {
        if (Settings.RenderTextureTransparecyMaskDisplayColor == value)
        {
          return;
        }
        Settings.RenderTextureTransparecyMaskDisplayColor = value;
        // This value is not a data field, so set it directly
        MaskDisplayColorString = ToColorString(MaskDisplayColor);
        RaisePropertyChanged(() => MaskDisplayColor);
      }
    }

    /// <summary>
    /// Gets or sets mask display color string.
    /// </summary>
    public string MaskDisplayColorString
    {
      get { return m_mask_display_color_string; }
      set
      {
        SetProperty(() => MaskDisplayColorString, value, ref m_mask_display_color_string);
      }
    }
    #endregion


    #region Mapping Controls Properties

    /// <summary>
    /// Index of selected item in the view combo box.
    /// </summary>
    public int SelectedMappingTypeIndex
    {
      get { return m_selected_mapping_type_index; }
      set
      {
        SetFieldValue(FlamingoRenderTexture.Keys.MappingType, () => SelectedMappingTypeIndex,
          ref m_selected_mapping_type_index, value);
      }
    }

    /// <summary>
    /// Gets or sets the master enable flag of mapping controls.
    /// </summary>
    public bool EnableMappingControls0
    {
      get { return m_enable_mapping_controls[0]; }
      set
      {
        SetProperty(() => EnableMappingControls0, value, ref m_enable_mapping_controls[0]);
      }
    }

    /// <summary>
    /// Gets or sets the alternative enable flag of mapping controls.
    /// </summary>
    public bool EnableMappingControls1
    {
      get { return m_enable_mapping_controls[1]; }
      set
      {
        SetProperty(() => EnableMappingControls1, value, ref m_enable_mapping_controls[1]);
      }
    }

    /// <summary>
    /// Gets or sets strength.
    /// </summary>
    public float Strength
    {
      get
      {
        return GetFloatValue(FloatFields.Strength, 0, 1);
      }
      set
      {
        // In mapping type 1 the shared strength slider writes the normal-map strength key.
        // Otherwise it writes Strength. Both read back from the same array slot.
        string key = (SelectedMappingTypeIndex == 1) ? FlamingoRenderTexture.Keys.NormalMapStrength : FlamingoRenderTexture.Keys.Strength;
        SetFloatdValue(FloatFields.Strength, key, () => Strength, value, 0, 1);
      }
    }

    /// <summary>
    /// Gets or Sets string for strength varies.
    /// </summary>
    public string StrengthVariesText
    {
      get
      {
        return GetFloatVariesString(FloatFields.Strength);
      }
      set
      {
        SetFloatVariesString(FloatFields.Strength, () => StrengthVariesText, value);
      }
    }

    /// <summary>
    /// Gets or sets bump.
    /// </summary>
    public float Bump
    {
      get
      {
        // Bump is limited to [-5, 5] on both read and write.
        return GetFloatValue(FloatFields.Bump, -5, 5);
      }
      set
      {
        SetFloatdValue(FloatFields.Bump, FlamingoRenderTexture.Keys.Bump, () => Bump, value, -5, 5);
      }
    }

    /// <summary>
    /// Gets or Sets string for bump varies.
    /// </summary>
    public string BumpVariesText
    {
      get
      {
        return GetFloatVariesString(FloatFields.Bump);
      }
      set
      {
        SetFloatVariesString(FloatFields.Bump, () => BumpVariesText, value);
      }
    }

    /// <summary>
    /// Gets or sets displacent.
    /// </summary>
    public float Displacement
    {
      get
      {
        // Displacement is stored in metres and shown in millimetres: a stored 0.002 displays as 2.
        // The setter scales back by 0.001 and clamps at 0 or above.
        return GetFloatValue(FloatFields.Displacement, 0) * 1000;
      }
      set
      {
        SetFloatdValue(FloatFields.Displacement, FlamingoRenderTexture.Keys.DisplacementInMeters, () => Displacement, value * 0.001f, 0, float.MaxValue);
      }
    }

    /// <summary>
    /// Gets or Sets string for displacent varies.
    /// </summary>
    public string DisplacementVariesText
    {
      get
      {
        return GetFloatVariesString(FloatFields.Displacement);
      }
      set
      {
        SetFloatVariesString(FloatFields.Displacement, () => DisplacementVariesText, value);
      }
    }

    /// <summary>
    /// Gets or sets Z displacent.
    /// </summary>
    public float DisplacementZ
    {
      get
      {
        // Z displacement is kept within [-1, 0].
        return GetFloatValue(FloatFields.DisplacementZ, -1, 0);
      }
      set
      {
        SetFloatdValue(FloatFields.DisplacementZ, FlamingoRenderTexture.Keys.DisplacementInZDirection, () => DisplacementZ, value, -1, 0);
      }
    }

    /// <summary>
    /// Gets or Sets string for Z displacent varies.
    /// </summary>
    public string DisplacementZVariesText
    {
      get
      {
        return GetFloatVariesString(FloatFields.DisplacementZ);
      }
      set
      {
        SetFloatVariesString(FloatFields.DisplacementZ, () => DisplacementZVariesText, value);
      }
    }

    /// <summary>
    /// Gets or sets edge length.
    /// </summary>
    public float EdgeLength
    {
      get
      {
        // Edge length is stored in metres with a floor of 0.00001 m, so the displayed value is
        // never below 0.01 mm. The constructor default of 0.001 m shows as 1.
        return GetFloatValue(FloatFields.EdgeLength, 0.00001F) * 1000;
      }
      set
      {
        SetFloatdValue(FloatFields.EdgeLength, FlamingoRenderTexture.Keys.EdgeLengthInMeters, () => EdgeLength, value * 0.001f, 0.00001F, float.MaxValue);
      }
    }

    /// <summary>
    /// Gets or Sets string for edge length varies.
    /// </summary>
    public string EdgeLengthVariesText
    {
      get
      {
        return GetFloatVariesString(FloatFields.EdgeLength);
      }
      set
      {
        SetFloatVariesString(FloatFields.EdgeLength, () => EdgeLengthVariesText, value);
      }
    }

    #endregion

    #region helpers for renduntant member functions

    private float GetFloatValue(FloatFields field, float min = float.MinValue, float max = float.MaxValue)
    {
      // The value is clamped on every read, so a value loaded from a field outside the range still
      // displays within it.
      return Math.Max(min, Math.Min(max, m_float_values[(int)field]));
    }

    private void SetFloatdValue<T>(FloatFields field, string fieldKey, System.Linq.Expressions.Expression<Func<T>> propertyExpression, float value, float minValue = float.MinValue, float maxValue = float.MaxValue)
    {
      // The array element is passed by ref so SetFieldValue updates the stored slot directly.
      SetFieldValue(fieldKey, propertyExpression, ref m_float_values[(int)field], value, minValue, maxValue);
    }

    private string GetFloatVariesString(FloatFields field)
    {
      return m_float_varies_strings[(int)field];
    }

    private void SetFloatVariesString<T>(FloatFields field, System.Linq.Expressions.Expression<Func<T>> propertyExpression, string value)
    {
      // Null is normalised to an empty string, which means the value does not vary.
      SetProperty(propertyExpression, value ?? string.Empty, ref m_float_varies_strings[(int)field]);
    }

    private bool? GetBoolValue(BoolFields field)
    {
      return m_bool_values[(int)field];
    }

    private void SetBooldValue<T>(BoolFields field, string fieldKey, System.Linq.Expressions.Expression<Func<T>> propertyExpression, bool? value)
    {
      SetFieldValue(fieldKey, propertyExpression, ref m_bool_values[(int)field], value);
    }

    private bool GetIsThreeState(BoolFields field)
    {
      return m_bool_three_state[(int)field];
    }

    private void SetIsThreeState<T>(BoolFields field, System.Linq.Expressions.Expression<Func<T>> propertyExpression, bool value)
    {
      SetProperty(propertyExpression, value, ref m_bool_three_state[(int)field]);
    }

    #endregion

  }
}
