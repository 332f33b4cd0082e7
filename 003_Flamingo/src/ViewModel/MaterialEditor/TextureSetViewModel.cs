/*
 * Drives a material editor panel for a texture-set material. It lists the material's image-map
 * child textures, shows up to three numeric rows whose labels, ranges and meaning depend on the
 * selected map's type, and edits the tile size and aspect lock that the maps share.
 * OnEndDisplayData rebuilds all of this each time the displayed content changes, but only when
 * exactly one texture-set material is shown; otherwise it clears and disables the panel. Setters
 * write edits back in one of two ways: into each child texture's fields, wrapped in
 * InteropBeginChange and InteropEndChange, or into material-level model fields through
 * SetFieldValue. The selection index is the hub, since changing it reruns UpdatePropertyControls
 * to reload labels, bounds and values for the newly selected map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Flamingo.Geometry;
using Flamingo.InteropWrappers.Rhino6SDK;
using Rhino;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI;
using Rhino.UI.Controls;

namespace Flamingo.ViewModel.MaterialEditor
{
  /// <summary>
  /// Keeps no reference to the material between refreshes. It stores the document serial number and
  /// material id instead, and looks the material up again when maps are added.
  /// </summary>
  class TextureSetViewModel : BaseContentViewModel<RenderMaterial, FlamingoRenderMaterial>
  {
    /// <summary>
    /// Runtime serial number of the material's document, or 0 when the panel is disabled.
    /// OnAddMapsClick resolves the document from it.
    /// </summary>
    uint m_doc_id = 0;
    /// <summary>
    /// Id of the single displayed texture-set material, or Guid.Empty when the panel is disabled.
    /// </summary>
    Guid m_material_id = Guid.Empty;

    /// <summary>
    /// Backing field for the material's UseAdvancedEditor model field; UseAdvancedEditor reads null
    /// as false.
    /// </summary>
    bool? m_use_advanced_editor = null;
    bool UseAdvancedEditor
    {
      get
      {
        var flag = m_use_advanced_editor;
        return flag != null && flag.Value;
      }
    }

    string m_use_simple_editor_visibitlity = "Visible";
    public string UseSimpleEditorVisibitlity
    {
      get { return m_use_simple_editor_visibitlity;  }
      set { SetProperty(() => UseSimpleEditorVisibitlity, value, ref m_use_simple_editor_visibitlity); }
    }

    /// <summary>
    /// Index into ItemsCollection of the selected map, or -1 for none. Code that must force a
    /// refresh sets it to -1 before assigning SelectedItemIndex, because that setter ignores an
    /// unchanged value.
    /// </summary>
    int m_selected_item_index = -1;
    readonly ObservableCollection<TextureSetItem> m_items = new ObservableCollection<TextureSetItem>();
    /// <summary>
    /// Document scale factor. Width and Height show m_size divided by it, and SetSize multiplies
    /// user input by it. It is 1 when no texture is found.
    /// </summary>
    float m_scale = 1;
    /// <summary>
    /// Tile size shared by the maps, with [0] as width and [1] as height, in the textures' own
    /// units. It comes from the first texture with a nonzero width.
    /// </summary>
    readonly float[] m_size = new float[2];
    bool m_lock_aspect_ratio = true;
    readonly string[] m_propety_label_strings = new string[(int)PropertyIndex.Count];
    /// <summary>
    /// Holds the selected item index while SetPropertyFloat writes a material field, and -1
    /// otherwise. OnEndDisplayData returns early while it is set, so the list and selection are not
    /// rebuilt in the middle of the write.
    /// </summary>
    int m_set_property_float = -1;
    /// <summary>
    /// Current value of each property row as stored on the texture or material. Displacement
    /// lengths stay in meters here, and GetPropertyFloat converts them for display.
    /// </summary>
    readonly float[] m_propety_floats = new float[(int)PropertyIndex.Count];
    readonly float[] m_propety_min_floats = new float[(int)PropertyIndex.Count];
    readonly float[] m_propety_max_floats = new float[(int)PropertyIndex.Count];
    readonly bool[] m_property_enabled = new bool[(int)PropertyIndex.Count];
    int m_selected_type_index = -1;

    bool m_enable_list_view = false;
    bool m_enable_size_controls;
    bool m_enable_type = false;

    public TextureSetViewModel()
    {
      EndDisplayData += OnEndDisplayData;

      // Start each row with the full float range so that no bound applies until
      // UpdatePropertyControls sets one for a map type.
      for (int i = 0; i < m_propety_max_floats.Length; i++)
      {
        m_propety_min_floats[i] = float.MinValue;
        m_propety_max_floats[i] = float.MaxValue;
      }
    }

    /// <summary>
    /// Registers the material-level fields that GetModelField reads and SetFieldValue writes. The
    /// declared data type decides whether Float, Int or Bool is read back.
    /// </summary>
    protected override void AddFieldKeys()
    {
      AddFieldKey(FlamingoRenderMaterial.Keys.Shine, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderMaterial.Keys.Fresnel, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderMaterial.Keys.ReflectiveShader, ModelField.FieldDataType.Integer);
      AddFieldKey(FlamingoRenderMaterial.Keys.UseAdvancedEditor, ModelField.FieldDataType.Bool);
    }

    /// <summary>
    /// Rebuilds the panel after new content is displayed. It needs exactly one texture-set material
    /// in contentList; with none or with several, the view is cleared and every control is
    /// disabled.
    /// </summary>
    void OnEndDisplayData(List<RenderMaterial> contentList)
    {
      var rmList = contentList.OfType<FlamingoTextureSetRenderMaterial>().ToList();
      if (rmList.Count != 1)
      {
        // Disable the view
        m_material_id = Guid.Empty;
        m_doc_id = 0;
        ItemsCollection.Clear();
        DisableAllControls();
        return;
      }

      // A material field write from SetPropertyFloat is in progress, so keep the current list and
      // selection.
      if (m_set_property_float >= 0)
        return;

      var rm = rmList[0];
      m_material_id = rm.Id;
      m_doc_id = FlamingoDoc.RhinoDocRuntimeSerialNumber(rm.Document);
      ItemsCollection.Clear();
      EnableListView = EnableSizeControls = true;

      RhinoDoc doc = null;
      // Reset so that the first texture found supplies the tile size and the aspect lock.
      m_size[0] = m_size[1] = 0;
      // Walk the slots in slot order, so ItemsCollection ends up sorted by slot and empty slots
      // are skipped.
      for (var i = 0; i < (int)FlamingoMaterialImageIndex.Count; i++)
      {
        var texture = rm.FindChild(FlamingoRenderMaterial.TextureSlotNameFromIndex(i)) as FlamingoRenderTexture;
        if (texture == null)
          continue;

        // The scale is taken from the document of the first texture found.
        doc = doc ?? texture.Document;
        // Later textures do not override the size. If the first texture's width is 0, the next
        // texture is tried.
        if (m_size[0] == 0)
        {
          var size = texture.TileSize;
          m_size[0] = (float)size.X;
          m_size[1] = (float)size.Y;
          m_lock_aspect_ratio = texture.LockAspectRatio;
        }

        ItemsCollection.Add(new TextureSetItem(texture, (FlamingoMaterialImageIndex)i));
      }

      // For example, with a scale of 1000 and a stored tile width of 2000, Width shows 2.
      m_scale = (float)(doc == null ? 1.0 : FlamingoDoc.FromRhinoDoc(doc).GetRhinoDocScale(true));
      RaisePropertyChanged(() => Width);
      RaisePropertyChanged(() => Height);
      RaisePropertyChanged(() => LockAspectRatio);

      // Reset so the SelectedItemIndex setter sees a change and reruns UpdatePropertyControls,
      // even when 0 was already selected. With no items, the rows are refreshed directly.
      m_selected_item_index = -1;
      if (ItemsCollection.Count > 0)
        SelectedItemIndex = 0;
      else
        UpdatePropertyControls();

      var modelField = GetModelField(FlamingoRenderMaterial.Keys.ReflectiveShader);
      // -1 when the field is missing or differs across the shown content, so no type entry is
      // selected.
      m_selected_type_index = (modelField == null || modelField.Varies) ? -1 : modelField.Int;
      RaisePropertyChanged(() => SelectedTypeIndex);

      modelField = GetModelField(FlamingoRenderMaterial.Keys.UseAdvancedEditor);
      // A varying value is treated as advanced.
      UpdateUseAdvancedEditor((modelField != null) && (modelField.Varies || modelField.Bool));
    }

    /// <summary>
    /// Sets the enabled and checked states of the context menu items for the current selection.
    /// Adding maps stays enabled while a slot is free. The per-map items need a selected texture,
    /// and only the item matching its map type is checked.
    /// </summary>
    public void ContextMenuOpening()
    {
      var modelItem = SelectedItem;
      var renderTexture = (modelItem == null) ? null : modelItem.RenderTexture;

      var enableMenu = renderTexture != null;

      EnableAddMaps = ItemsCollection.Count < (int)FlamingoMaterialImageIndex.Count;
      EnableRemoveMap = enableMenu;
      EnableColor = enableMenu;
      EnableBump = enableMenu;
      EnableNormal = enableMenu;
      EnableSpecular = enableMenu;
      EnableOpacity = enableMenu;
      EnableDisplacement = enableMenu;

      var checkedType = enableMenu ? modelItem.GetMapType(renderTexture) : TextureSetItem.ImageMapType.Unknown;

      CheckedColor = checkedType == TextureSetItem.ImageMapType.Color;
      CheckedBump = checkedType == TextureSetItem.ImageMapType.Bump;
      CheckedNormal = checkedType == TextureSetItem.ImageMapType.Normal;
      CheckedSpecular = checkedType == TextureSetItem.ImageMapType.Specular;
      CheckedOpacity = checkedType == TextureSetItem.ImageMapType.Opacity;
      CheckedDisplacement = checkedType == TextureSetItem.ImageMapType.Displacement;
    }

    public void UseAdvancedEditorClick()
    {
      SetUseAdvancedEditor(true);
    }

    public void UseSimpleEditorClick()
    {
      SetUseAdvancedEditor(false);
    }

    /// <summary>
    /// Stores the opposite value first, so the stored value always differs from useAdvanced when
    /// SetFieldValue runs. It then writes the field and shows or hides the sections.
    /// </summary>
    void SetUseAdvancedEditor(bool useAdvanced)
    {
      m_use_advanced_editor = !useAdvanced;
      SetFieldValue(FlamingoRenderMaterial.Keys.UseAdvancedEditor, () => UseAdvancedEditor, ref m_use_advanced_editor, useAdvanced);
      UpdateUseAdvancedEditor(useAdvanced);
    }

    /// <summary>
    /// Shows or hides the panel's own collapsible section and each of its siblings. It does nothing
    /// until CollapsibleSection is available.
    /// </summary>
    void UpdateUseAdvancedEditor(bool useAdvanced)
    {
      var collapsibleSection = CollapsibleSection;
      if (collapsibleSection == null)
        return;

      var sd = FlamingoRenderMaterial.AdvancedUserInterfaceSections;
      foreach (var item in Interop.GetSiblings(CollapsibleSection))
        ShowUiSectionHelper(sd, item, useAdvanced);
      ShowUiSectionHelper(sd, collapsibleSection, useAdvanced);
    }

    /// <summary>
    /// Looks up the section's runtime type among the advanced sections. Advanced mode shows
    /// sections that are listed and not procedural, while simple mode shows only sections that are
    /// not listed. For example, a listed procedural section is hidden in both modes.
    /// </summary>
    void ShowUiSectionHelper(Dictionary<string, FlamingoRenderMaterial.AdvancedMaterialSection> advancedSections, ICollapsibleSection collapsibleSection, bool useAdvanced)
    {
      var pageType = collapsibleSection?.GetType();
      if (pageType == null)
        return;

      var item = advancedSections.Where(s => s.Value.PageType == pageType).Select(s => s.Value).FirstOrDefault();
      var showSection = (useAdvanced && (null != item && !item.IsProcedural)) || (!useAdvanced && null == item);

      Interop.Show(collapsibleSection, showSection);
    }

    /// <summary>
    /// Turns off every editable control; menu item states are left to ContextMenuOpening.
    /// </summary>
    void DisableAllControls()
    {
      EnableSizeControls = false;
      EnableProperty0 = EnableProperty1 = EnableProperty2 = false;

      EnableType = EnableListView = false;
    }

    /// <summary>
    /// Reloads the three property rows for the selected map. For each map type it sets the labels,
    /// bounds and clamped current value of the rows it uses, then DisablePropertyControls clears
    /// the rest and raises change notifications. With no selected texture, every row and the type
    /// control are disabled.
    /// </summary>
    void UpdatePropertyControls()
    {
      var modelItem = SelectedItem;
      var renderTexture = (modelItem == null) ? null : modelItem.RenderTexture;
      if (renderTexture == null)
      {
        EnableType =
          EnableProperty2 =
          EnableProperty1 =
          EnableProperty0 = false;
        return;
      }

      var type = modelItem.GetMapType(renderTexture);
      switch (type)
      {
        case TextureSetItem.ImageMapType.Color:
        {
          // Color maps have no adjustable rows.
          DisablePropertyControls(0, false);
          break;
        }

        case TextureSetItem.ImageMapType.Normal:
        {
          LabelProperty0 = Localization.LocalizeString("Strength:", this, 310);
          FloatMinProperty0 = -5;
          FloatMaxProperty0 = 5;
          // Clamp to the row range, so a stored strength of 7 shows as 5.
          m_propety_floats[0] = Math.Max(FloatMinProperty0, Math.Min(FloatMaxProperty0, renderTexture.NormalMapStrength));
          DisablePropertyControls(1, false);
          break;
        }

        case TextureSetItem.ImageMapType.Specular:
        {
          LabelProperty0 = Localization.LocalizeString("Intensity:", this, 311);
          FloatMinProperty0 = 0f;
          FloatMaxProperty0 = 1f;
          m_propety_floats[0] = Math.Max(FloatMinProperty0, Math.Min(FloatMaxProperty0, renderTexture.Strength));

          LabelProperty1 = Localization.LocalizeString("Sharpness:", this, 312);
          FloatMinProperty1 = 0f;
          FloatMaxProperty1 = 1f;
          // Sharpness and Fresnel come from material-level fields, not from the texture. A missing
          // or invalid field shows as 0.
          m_propety_floats[1] = GetFloatFieldValue(FlamingoRenderMaterial.Keys.Shine, FloatMinProperty1, FloatMaxProperty1, 0);

          LabelProperty2 = Localization.LocalizeString("Fresnel:", this, 313);
          FloatMinProperty2 = 0f;
          FloatMaxProperty2 = 2f;
          m_propety_floats[2] = GetFloatFieldValue(FlamingoRenderMaterial.Keys.Fresnel, FloatMinProperty2, FloatMaxProperty2, 0);

          // Specular is the only map type that enables the type control.
          DisablePropertyControls(3, true);
          break;
        }

        case TextureSetItem.ImageMapType.Displacement:
        {
          // Bounds here are in millimeters, the display unit, while the stored values below stay
          // in meters.
          LabelProperty0 = Localization.LocalizeString("Height(mm):", this, 314);
          FloatMinProperty0 = 0.01f;
          FloatMaxProperty0 = (float)decimal.MaxValue;
          // The lower clamp of 1e-05 m displays as 0.01 mm once GetPropertyFloat multiplies by
          // 1000, matching FloatMinProperty0.
          m_propety_floats[0] = Math.Max(1e-05f, Math.Min(FloatMaxProperty0, renderTexture.DisplacementInMeters));

          LabelProperty1 = Localization.LocalizeString("Normal offset:", this, 315);
          FloatMinProperty1 = -1f;
          FloatMaxProperty1 = 1f;
          m_propety_floats[1] = Math.Max(FloatMinProperty1, Math.Min(FloatMaxProperty1, renderTexture.DisplacementInZDirection));
          RaisePropertyChanged(() => FloatProperty1);

          LabelProperty2 = Localization.LocalizeString("Facet Size(mm):", this, 316);
          FloatMinProperty2 = 0.01f;
          FloatMaxProperty2 = (float)decimal.MaxValue;
          m_propety_floats[2] = Math.Max(1e-05f, Math.Min(FloatMaxProperty0, renderTexture.EdgeLengthInMeters));

          DisablePropertyControls(3, false);
          break;
        }

        case TextureSetItem.ImageMapType.Opacity:
        {
          LabelProperty0 = Localization.LocalizeString("Transparency:", this, 317);
          FloatMinProperty0 = 0f;
          FloatMaxProperty0 = 1f;
          m_propety_floats[0] = Math.Max(FloatMinProperty0, Math.Min(FloatMaxProperty0, renderTexture.Strength));
          DisablePropertyControls(1, false);
          break;
        }

        case TextureSetItem.ImageMapType.Bump:
        {
          LabelProperty0 = Localization.LocalizeString("Strength:", this, 318);
          FloatMinProperty0 = -5f;
          FloatMaxProperty0 = 5f;
          m_propety_floats[0] = Math.Max(FloatMinProperty0, Math.Min(FloatMaxProperty0, renderTexture.Bump));
          DisablePropertyControls(1, false);
          break;
        }

        // Any other map type, including Unknown, throws.
        default:
          throw new Exception("Need to add support for this TextureSetItem.ImageMapType");
      }
    }

    /// <summary>
    /// Enables the rows below first and disables the rest, blanking their labels and zeroing their
    /// values. For example, first = 1 keeps row 0 and clears rows 1 and 2; then all three
    /// FloatProperty values are notified and EnableType is set.
    /// </summary>
    void DisablePropertyControls(int first, bool enableType)
    {
      EnableProperty0 = (first > 0);
      EnableProperty1 = (first > 1);
      EnableProperty2 = (first > 2);
      if (first < 1) LabelProperty0 = string.Empty;
      if (first < 2) LabelProperty1 = string.Empty;
      if (first < 3) LabelProperty2 = string.Empty;

      for (var i = first; i < m_propety_floats.Length; i++)
        m_propety_floats[i] = 0;

      RaisePropertyChanged(() => FloatProperty0);
      RaisePropertyChanged(() => FloatProperty1);
      RaisePropertyChanged(() => FloatProperty2);

      EnableType = enableType;
    }

    /// <summary>
    /// Reads a material field and clamps it to [min, max]. A missing or invalid field yields
    /// defaultValue, which is clamped too. For example, a Fresnel of 3 with max 2 returns 2.
    /// </summary>
    float GetFloatFieldValue(string key, float min, float max, float defaultValue)
    {
      var modelField = GetModelField(key);
      return Math.Max(min, Math.Min(max, (modelField == null) || !IsValidModelField(modelField) ? defaultValue : modelField.Float));
    }

    /// <summary>
    /// Null when nothing is selected; a non-negative index must be within ItemsCollection.
    /// </summary>
    TextureSetItem SelectedItem
    {
      get { return (SelectedItemIndex < 0) ? null : ItemsCollection[SelectedItemIndex]; }
    }

    public int SelectedItemIndex
    {
      get { return m_selected_item_index; }
      set
      {
        if (value == m_selected_item_index)
          return;

        m_selected_item_index = value;
        RaisePropertyChanged(() => SelectedItemIndex);
        UpdatePropertyControls();
      }
    }

    /// <summary>
    /// One TextureSetItem per filled slot, in slot order. OnEndDisplayData clears and refills it,
    /// and the add and remove handlers keep it in step with the material.
    /// </summary>
    public ObservableCollection<TextureSetItem> ItemsCollection
    {
      get { return m_items; }
    }

    public bool EnableListView
    {
      get { return m_enable_list_view; }
      set { SetProperty(() => EnableListView, value, ref m_enable_list_view); }
    }

    public bool EnableSizeControls
    {
      get { return m_enable_size_controls; }
      set { SetProperty(() => EnableSizeControls, value, ref m_enable_size_controls); }
    }

    /// <summary>
    /// Applies a new width or height to every map. The value is multiplied by m_scale into texture
    /// units, and with the aspect lock on the other side keeps the current ratio. For example, with
    /// size [2, 1], scale 1 and the lock on, setting Width to 4 gives [4, 2]. Textures whose
    /// TileSize field already equals the new size, or that have no such field, are left alone.
    /// </summary>
    void SetSize(float value, bool isHeight)
    {
      var modelItem = SelectedItem;
      var renderTexture = (modelItem == null) ? null : modelItem.RenderTexture;
      // A selected texture is needed only to reach the parent material; the size still goes to
      // every slot.
      if (renderTexture == null)
        return;

      var renderMaterial = renderTexture.Parent as RenderMaterial;
      if (renderMaterial == null)
        return;

      var rhScale = value * m_scale;
      var w = isHeight ? m_size[0] : rhScale;
      var h = isHeight ? rhScale : m_size[1];

      if (LockAspectRatio)
      {
        if (isHeight)
          w = h * (m_size[0] / m_size[1]);
        else
          h = w * (m_size[1] / m_size[0]);
      }

      // Nothing changed, so no notifications or texture writes happen.
      var same = (w == m_size[0] && h == m_size[1]);
      if (same)
        return;

      if (m_size[0] != w)
      {
        m_size[0] = w;
        RaisePropertyChanged(() => Width);
      }
      if (m_size[1] != h)
      {
        m_size[1] = h;
        RaisePropertyChanged(() => Height);
      }

      var size = new Point2d(w, h);
      for (var i = 0; i < (int)FlamingoMaterialImageIndex.Count; i++)
      {
        var child = renderMaterial.FindChild(FlamingoRenderMaterial.TextureSlotNameFromIndex(i)) as FlamingoRenderTexture;
        if (child == null)
          continue;

        Point2d currentSize;
        if (!child.Fields.TryGetValue(FlamingoRenderTexture.Keys.TileSize, out currentSize))
          continue;

        if (!(currentSize != size))
          continue;

        // Each texture's write is wrapped in its own InteropBeginChange and InteropEndChange pair.
        child.InteropBeginChange();
        child.SetField(FlamingoRenderTexture.Keys.TileSize, size);
        child.InteropEndChange();
      }
    }

    public float Width
    {
      get { return m_size[0] / m_scale; }
      set { SetSize(value, false); }
    }

    public float Height
    {
      get { return m_size[1] / m_scale; }
      set { SetSize(value, true); }
    }

    /// <summary>
    /// The getter reports the value read in OnEndDisplayData. The setter writes the flag only to
    /// child textures whose flag differs, and leaves m_lock_aspect_ratio unchanged until the next
    /// OnEndDisplayData reloads it.
    /// </summary>
    public bool LockAspectRatio
    {
      get { return m_lock_aspect_ratio; }
      set
      {
        var modelItem = SelectedItem;
        var renderTexture = (modelItem == null) ? null : modelItem.RenderTexture;
        if (renderTexture == null)
        {
          return;
        }

        var renderMaterial = renderTexture.Parent as RenderMaterial;
        if (renderMaterial == null)
        {
          return;
        }

        for (var i = 0; i < (int)FlamingoMaterialImageIndex.Count; i++)
        {
          var child = renderMaterial.FindChild(FlamingoRenderMaterial.TextureSlotNameFromIndex(i)) as FlamingoRenderTexture;
          bool flag;
          if (child == null || !child.Fields.TryGetValue(FlamingoRenderTexture.Keys.LockAspectRatio, out flag) || flag == value)
            continue;

          child.InteropBeginChange(RenderContent.ChangeContexts.Program);
          child.SetField(FlamingoRenderTexture.Keys.LockAspectRatio, value, RenderContent.ChangeContexts.Program);
          child.InteropEndChange();
        }
      }
    }

    string GetPropertyLabelString(PropertyIndex index)
    {
      return m_propety_label_strings[(int)index];
    }

    void SetPropertyLabelString<T>(Expression<Func<T>> property, PropertyIndex index, string value)
    {
      SetProperty(property, value, ref m_propety_label_strings[(int)index]);
    }

    public string LabelProperty0
    {
      get { return GetPropertyLabelString(PropertyIndex.Property0); }
      set { SetPropertyLabelString(() => LabelProperty0, PropertyIndex.Property0, value); }
    }

    public string LabelProperty1
    {
      get { return GetPropertyLabelString(PropertyIndex.Property1); }
      set { SetPropertyLabelString(() => LabelProperty1, PropertyIndex.Property1, value); }
    }

    public string LabelProperty2
    {
      get { return GetPropertyLabelString(PropertyIndex.Property2); }
      set { SetPropertyLabelString(() => LabelProperty2, PropertyIndex.Property2, value); }
    }

    /// <summary>
    /// Returns the row value for display. Displacement rows 0 and 2 are stored in meters and shown
    /// in millimeters, so a stored 0.005 shows as 5. Row 1, and every row of other map types, is
    /// returned as stored.
    /// </summary>
    float GetPropertyFloat(PropertyIndex index)
    {
      if (index == PropertyIndex.Property1)
        return m_propety_floats[(int)index];
      var modelItem = SelectedItem;
      var renderTexture = (modelItem == null) ? null : modelItem.RenderTexture;
      if (renderTexture == null || modelItem.GetMapType(renderTexture) != TextureSetItem.ImageMapType.Displacement)
        return m_propety_floats[(int)index];
      return m_propety_floats[(int)index] * 1000;
    }

    /// <summary>
    /// Maps a row edit to a field name for the selected map's type and writes it; rows the type
    /// does not use are ignored. Specular sharpness and Fresnel are material fields written through
    /// SetFieldValue. All other values go to the texture, and only when it already has the field
    /// and the value differs.
    /// </summary>
    void SetPropertyFloat<T>(Expression<Func<T>> property, PropertyIndex index, float value)
    {
      var modelItem = SelectedItem;
      var renderTexture = (modelItem == null) ? null : modelItem.RenderTexture;
      if (renderTexture == null)
        return;

      var rhValue = value;
      string fieldName;
      switch (modelItem.GetMapType(renderTexture))
      {
        case TextureSetItem.ImageMapType.Normal:
          if (index != PropertyIndex.Property0)
            return;

          fieldName = FlamingoRenderTexture.Keys.NormalMapStrength;
          break;

        case TextureSetItem.ImageMapType.Specular:
          switch (index)
          {
            case PropertyIndex.Property0:
              {
                fieldName = FlamingoRenderTexture.Keys.Strength;
                break;
              }

            case PropertyIndex.Property1:
              {
                fieldName = FlamingoRenderMaterial.Keys.Shine;
                // Mark the write so OnEndDisplayData leaves the panel alone until the field is
                // set.
                m_set_property_float = m_selected_item_index;
                SetFieldValue(fieldName, property, ref m_propety_floats[(int)index], rhValue);
                m_set_property_float = -1;
                return;
              }

            default:
              {
                fieldName = FlamingoRenderMaterial.Keys.Fresnel;
                m_set_property_float = m_selected_item_index;
                SetFieldValue(fieldName, property, ref m_propety_floats[(int)index], rhValue);
                m_set_property_float = -1;
                return;
              }
          }
          break;

        case TextureSetItem.ImageMapType.Displacement:
          // Displacement height and facet size are entered in millimeters and stored in meters, so
          // 5 becomes 0.005. The normal offset row has no unit and passes through unchanged.
          if (index != PropertyIndex.Property1)
            rhValue = value / 1000f;
          switch (index)
          {
            case PropertyIndex.Property1:
              fieldName = FlamingoRenderTexture.Keys.DisplacementInZDirection;
              break;

            case PropertyIndex.Property0:
              fieldName = FlamingoRenderTexture.Keys.DisplacementInMeters;
              break;

            default:
              fieldName = FlamingoRenderTexture.Keys.EdgeLengthInMeters;
              break;
          }
          break;

        case TextureSetItem.ImageMapType.Opacity:
          if (index != PropertyIndex.Property0)
            return;

          fieldName = FlamingoRenderTexture.Keys.Strength;
          break;

        case TextureSetItem.ImageMapType.Bump:
          if (index != PropertyIndex.Property0)
            return;

          fieldName = FlamingoRenderTexture.Keys.Bump;
          break;

        default:
          return;
      }

      float currentValue;
      // A texture without this field is not changed.
      if (!renderTexture.Fields.TryGetValue(fieldName, out currentValue))
        return;

      if (currentValue == rhValue)
        return;

      // Cache the stored value before writing, so the getter already reflects it when the change
      // notification fires.
      m_propety_floats[(int)index] = rhValue;

      renderTexture.InteropBeginChange(RenderContent.ChangeContexts.Program);
      renderTexture.SetField(fieldName, rhValue, RenderContent.ChangeContexts.Program);
      renderTexture.InteropEndChange();

      RaisePropertyChanged(property);
    }

    public float FloatProperty0
    {
      get { return GetPropertyFloat(PropertyIndex.Property0); }
      set { SetPropertyFloat(() => FloatProperty0, PropertyIndex.Property0, value); }
    }

    public float FloatProperty1
    {
      get { return GetPropertyFloat(PropertyIndex.Property1); }
      set { SetPropertyFloat(() => FloatProperty1, PropertyIndex.Property1, value); }
    }

    public float FloatProperty2
    {
      get { return GetPropertyFloat(PropertyIndex.Property2); }
      set { SetPropertyFloat(() => FloatProperty2, PropertyIndex.Property2, value); }
    }

    float GetPropertyFloatMin(PropertyIndex index)
    {
      return m_propety_min_floats[(int)index];
    }

    /// <summary>
    /// Bounds are plain storage with no change notifications; UpdatePropertyControls sets them
    /// before it raises value changes.
    /// </summary>
    void SetPropertyFloatMin(PropertyIndex index, float value)
    {
      m_propety_min_floats[(int)index] = value;
    }

    public float FloatMinProperty0
    {
      get { return GetPropertyFloatMin(PropertyIndex.Property0); }
      set { SetPropertyFloatMin(PropertyIndex.Property0, value); }
    }

    public float FloatMinProperty1
    {
      get { return GetPropertyFloatMin(PropertyIndex.Property1); }
      set { SetPropertyFloatMin(PropertyIndex.Property1, value); }
    }

    public float FloatMinProperty2
    {
      get { return GetPropertyFloatMin(PropertyIndex.Property2); }
      set { SetPropertyFloatMin(PropertyIndex.Property2, value); }
    }

    float GetPropertyFloatMax(PropertyIndex index)
    {
      return m_propety_max_floats[(int)index];
    }

    void SetPropertyFloatMax(PropertyIndex index, float value)
    {
      m_propety_max_floats[(int)index] = value;
    }

    public float FloatMaxProperty0
    {
      get { return GetPropertyFloatMax(PropertyIndex.Property0); }
      set { SetPropertyFloatMax(PropertyIndex.Property0, value); }
    }

    public float FloatMaxProperty1
    {
      get { return GetPropertyFloatMax(PropertyIndex.Property1); }
      set { SetPropertyFloatMax(PropertyIndex.Property1, value); }
    }

    public float FloatMaxProperty2
    {
      get { return GetPropertyFloatMax(PropertyIndex.Property2); }
      set { SetPropertyFloatMax(PropertyIndex.Property2, value); }
    }

    public bool EnableProperty0
    {
      get { return m_property_enabled[0]; }
      set { SetProperty(() => EnableProperty0, value, ref m_property_enabled[0]); }
    }

    public bool EnableProperty1
    {
      get { return m_property_enabled[1]; }
      set { SetProperty(() => EnableProperty1, value, ref m_property_enabled[1]); }
    }

    public bool EnableProperty2
    {
      get { return m_property_enabled[2]; }
      set { SetProperty(() => EnableProperty2, value, ref m_property_enabled[2]); }
    }

    public bool EnableType
    {
      get { return m_enable_type; }
      set { SetProperty(() => EnableType, value, ref m_enable_type); }
    }

    /// <summary>
    /// Writes the material's ReflectiveShader field; -1 means there is no single value.
    /// </summary>
    public int SelectedTypeIndex
    {
      get { return m_selected_type_index; }
      set { SetFieldValue(FlamingoRenderMaterial.Keys.ReflectiveShader, () => SelectedTypeIndex, ref m_selected_type_index, value); }
    }

    /// <summary>
    /// Opens a file dialog and adds each chosen image to the first free slot of the material, which
    /// is found again from m_doc_id and m_material_id. The loop stops when the slots run out. A
    /// file that AddMaterialItem rejects is skipped after its new texture is disposed. Finally, the
    /// first item added is selected.
    /// </summary>
    public void OnAddMapsClick()
    {
      var rhDoc = FlamingoDoc.RhinoDocFromRuntimeSerialNumber(m_doc_id);
      var renderMaterial = (rhDoc == null) ? null : RenderContent.FromId(rhDoc, m_material_id) as FlamingoTextureSetRenderMaterial;
      if (renderMaterial == null)
        return;

      if (ItemsCollection.Count >= (int)FlamingoMaterialImageIndex.Count)
        return;

      string[] paths;
      if (!FlamingoRenderTexture.GetTextureSetFileNamesDialog(IntPtr.Zero, out paths))
        return;

      // Slot index of the first map added, or -1 if none was added.
      var ndx = -1;
      foreach (var path in paths)
      {
        int index;
        for (index = 0; index < (int)FlamingoMaterialImageIndex.Count; index++)
        {
          var name = FlamingoRenderMaterial.TextureSlotNameFromIndex(index);
          if (renderMaterial.FindChild(name) == null)
            break;
        }

        // We should not be able to add more material slots than what is shown in the context menu item.
        if (index >= (int)FlamingoMaterialImageIndex.Count)
          break;

        var rt = new FlamingoRenderTexture();
        var index2 = index;
        // AddMaterialItem receives the tile size by reference and may update it, so Width and
        // Height are notified afterwards.
        if (!renderMaterial.AddMaterialItem(rt, path, ref index2, ref m_size[0], ref m_size[1]))
        {
          rt.Dispose();
          continue;
        }
        RaisePropertyChanged(() => Width);
        RaisePropertyChanged(() => Height);

        // Every slot below index is filled and the list is in slot order, so inserting at index
        // keeps that order.
        ItemsCollection.Insert(index, new TextureSetItem(rt, (FlamingoMaterialImageIndex)index));
        if (ndx < 0)
          ndx = index;

        // The last slot was just filled, so no slot is left for further paths.
        if (index+1 == (int)FlamingoMaterialImageIndex.Count)
          break;
      }

      if (ndx < 0)
        return;

      // Forces the setter to refresh the property rows even if ndx equals the current index.
      m_selected_item_index = -1;
      SelectedItemIndex = ndx;
    }

    /// <summary>
    /// Removes the selected map. The slot name is taken before the item leaves the list, the
    /// selection is clamped to the new end, and the child texture is deleted from the material
    /// last. For example, removing the third of three items selects index 1, and removing the only
    /// item leaves -1.
    /// </summary>
    public void OnRemoveMapClick()
    {
      var modelItem = SelectedItem;
      var renderTexture = (modelItem == null) ? null : modelItem.RenderTexture;
      if (renderTexture == null)
        return;

      var renderMaterial = renderTexture.Parent as FlamingoRenderMaterial;
      if (renderMaterial == null)
        return;

      var name = FlamingoRenderMaterial.TextureSlotNameFromIndex((int)(modelItem.ImageIndex));

      var selectedItemIndex = SelectedItemIndex;
      var itemsCollection = ItemsCollection;

      itemsCollection.Remove(modelItem);

      if (selectedItemIndex >= itemsCollection.Count)
        selectedItemIndex = itemsCollection.Count - 1;

      SelectedItemIndex = selectedItemIndex;

      renderMaterial.DeleteChild(name, RenderContent.ChangeContexts.UI);
    }

    public void OnColorMapClick()
    {
      OnMappingTypeClick(MenuItems.Color);
    }

    public void OnBumpClick()
    {
      OnMappingTypeClick(MenuItems.Bump);
    }

    public void OnNormalClick()
    {
      OnMappingTypeClick(MenuItems.Normal);
    }

    public void OnSpecularClick()
    {
      OnMappingTypeClick(MenuItems.Specular);
    }

    public void OnOpacityClick()
    {
      OnMappingTypeClick(MenuItems.Opacity);
    }

    public void OnDisplacementClick()
    {
      OnMappingTypeClick(MenuItems.Displacement);
    }

    /// <summary>
    /// Switches the selected texture's map role by setting its mapping type and channel fields
    /// inside one InteropBeginChange and InteropEndChange pair, then refreshes the item's type text
    /// and tooltip. Normal and Displacement change only the mapping type and leave the channel
    /// flags as they were.
    /// </summary>
    void OnMappingTypeClick(MenuItems menuItem)
    {
      var modelItem = SelectedItem;
      var renderTexture = (modelItem == null) ? null : modelItem.RenderTexture;
      if (renderTexture == null)
        return;

      renderTexture.InteropBeginChange();

      switch (menuItem)
      {
        case MenuItems.Color:
          renderTexture.SetField(FlamingoRenderTexture.Keys.MappingType, 0);                    // Color
          renderTexture.SetField(FlamingoRenderTexture.Keys.BaseColorChannelEnabled, true);
          renderTexture.SetField(FlamingoRenderTexture.Keys.TransparencyChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.TransparencyColorChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.HighlightIntensityChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.Bump, 0f);
          renderTexture.SetField(FlamingoRenderTexture.Keys.Strength, 1f);
          break;

        case MenuItems.Bump:
          renderTexture.SetField(FlamingoRenderTexture.Keys.MappingType, 0);                    // Color
          renderTexture.SetField(FlamingoRenderTexture.Keys.BaseColorChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.TransparencyColorChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.TransparencyChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.HighlightIntensityChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.Bump, 1f);
          renderTexture.SetField(FlamingoRenderTexture.Keys.Strength, 0f);
          break;

        case MenuItems.Normal:
          renderTexture.SetField(FlamingoRenderTexture.Keys.MappingType, 1);                    // Normal
          break;

        case MenuItems.Specular:
          renderTexture.SetField(FlamingoRenderTexture.Keys.MappingType, 0);                    // Color
          renderTexture.SetField(FlamingoRenderTexture.Keys.BaseColorChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.TransparencyColorChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.TransparencyChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.HighlightIntensityChannelEnabled, true);
          renderTexture.SetField(FlamingoRenderTexture.Keys.Bump, 0f);
          renderTexture.SetField(FlamingoRenderTexture.Keys.Strength, 1f);
          break;

        case MenuItems.Opacity:
          renderTexture.SetField(FlamingoRenderTexture.Keys.MappingType, 0);                    // Color
          renderTexture.SetField(FlamingoRenderTexture.Keys.BaseColorChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.TransparencyColorChannelEnabled, true);
          renderTexture.SetField(FlamingoRenderTexture.Keys.TransparencyChannelEnabled, true);
          renderTexture.SetField(FlamingoRenderTexture.Keys.HighlightIntensityChannelEnabled, false);
          renderTexture.SetField(FlamingoRenderTexture.Keys.Bump, 0f);
          renderTexture.SetField(FlamingoRenderTexture.Keys.Strength, 1f);
          break;

        case MenuItems.Displacement:
          renderTexture.SetField(FlamingoRenderTexture.Keys.MappingType, 2);                    // Displacement
          break;

        default:
          break;
      }

      renderTexture.InteropEndChange();

      modelItem.SetMapTypeString(renderTexture);
      modelItem.BuildToolTipString();
    }


    #region Enabling and checking menu items


    /// <summary>
    /// Each member indexes both m_enable_menu_items and m_checked_menu_items. Count sizes those
    /// arrays, so it must stay last.
    /// </summary>
    public enum MenuItems
    {
      AddMaps,
      RemoveMap,
      LinkedAndEmbedded,
      Linked,
      Embedded,
      Color,
      Bump,
      Normal,
      Specular,
      Opacity,
      Displacement,
      Count
    }

    /// <summary>
    /// Enabled state per menu item, set through SetProperty so that bound menu items are notified.
    /// </summary>
    readonly bool[] m_enable_menu_items = new bool[(int)MenuItems.Count];
    void SetEnableMenuItem<T>(Expression<Func<T>> property, MenuItems item, bool value)
    {
      SetProperty(property, value, ref m_enable_menu_items[(int)item]);
    }

    bool GetEnableMenuItem(MenuItems item)
    {
      return m_enable_menu_items[(int)item];
    }

    public bool EnableAddMaps
    {
      get { return GetEnableMenuItem(MenuItems.AddMaps); }
      set { SetEnableMenuItem(() => EnableAddMaps, MenuItems.AddMaps, value); }
    }

    public bool EnableRemoveMap
    {
      get { return GetEnableMenuItem(MenuItems.RemoveMap); }
      set { SetEnableMenuItem(() => EnableRemoveMap, MenuItems.RemoveMap, value); }
    }

    public bool EnableColor
    {
      get { return GetEnableMenuItem(MenuItems.Color); }
      set { SetEnableMenuItem(() => EnableColor, MenuItems.Color, value); }
    }

    public bool EnableBump
    {
      get { return GetEnableMenuItem(MenuItems.Bump); }
      set { SetEnableMenuItem(() => EnableBump, MenuItems.Bump, value); }
    }

    public bool EnableNormal
    {
      get { return GetEnableMenuItem(MenuItems.Normal); }
      set { SetEnableMenuItem(() => EnableNormal, MenuItems.Normal, value); }
    }

    public bool EnableSpecular
    {
      get { return GetEnableMenuItem(MenuItems.Specular); }
      set { SetEnableMenuItem(() => EnableSpecular, MenuItems.Specular, value); }
    }

    public bool EnableOpacity
    {
      get { return GetEnableMenuItem(MenuItems.Opacity); }
      set { SetEnableMenuItem(() => EnableOpacity, MenuItems.Opacity, value); }
    }

    public bool EnableDisplacement
    {
      get { return GetEnableMenuItem(MenuItems.Displacement); }
      set { SetEnableMenuItem(() => EnableDisplacement, MenuItems.Displacement, value); }
    }

    /// <summary>
    /// Checked state per menu item; ContextMenuOpening checks only the entry that matches the
    /// selected map type.
    /// </summary>
    readonly bool[] m_checked_menu_items = new bool[(int)MenuItems.Count];
    void SetCheckedMenuItem<T>(Expression<Func<T>> property, MenuItems item, bool value)
    {
      SetProperty(property, value, ref m_checked_menu_items[(int)item]);
    }

    bool GetCheckedMenuItem(MenuItems item)
    {
      return m_checked_menu_items[(int)item];
    }

    public bool CheckedAddMaps
    {
      get { return GetCheckedMenuItem(MenuItems.AddMaps); }
      set { SetCheckedMenuItem(() => CheckedAddMaps, MenuItems.AddMaps, value); }
    }

    public bool CheckedRemoveMap
    {
      get { return GetCheckedMenuItem(MenuItems.RemoveMap); }
      set { SetCheckedMenuItem(() => CheckedRemoveMap, MenuItems.RemoveMap, value); }
    }

    public bool CheckedColor
    {
      get { return GetCheckedMenuItem(MenuItems.Color); }
      set { SetCheckedMenuItem(() => CheckedColor, MenuItems.Color, value); }
    }

    public bool CheckedBump
    {
      get { return GetCheckedMenuItem(MenuItems.Bump); }
      set { SetCheckedMenuItem(() => CheckedBump, MenuItems.Bump, value); }
    }

    public bool CheckedNormal
    {
      get { return GetCheckedMenuItem(MenuItems.Normal); }
      set { SetCheckedMenuItem(() => CheckedNormal, MenuItems.Normal, value); }
    }

    public bool CheckedSpecular
    {
      get { return GetCheckedMenuItem(MenuItems.Specular); }
      set { SetCheckedMenuItem(() => CheckedSpecular, MenuItems.Specular, value); }
    }

    public bool CheckedOpacity
    {
      get { return GetCheckedMenuItem(MenuItems.Opacity); }
      set { SetCheckedMenuItem(() => CheckedOpacity, MenuItems.Opacity, value); }
    }

    public bool CheckedDisplacement
    {
      get { return GetCheckedMenuItem(MenuItems.Displacement); }
      set { SetCheckedMenuItem(() => CheckedDisplacement, MenuItems.Displacement, value); }
    }
    #endregion

    /// <summary>
    /// Indexes the per-row label, value, bound and enabled arrays. Count sizes them, so it must
    /// stay last.
    /// </summary>
    enum PropertyIndex
    {
      Property0,
      Property1,
      Property2,
      Count
    }
  }
}
