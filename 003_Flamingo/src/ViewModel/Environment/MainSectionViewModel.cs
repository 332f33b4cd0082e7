/*
 * Edits the main section of render environment settings for one or more selected environments at
 * once. Display runs in two phases. Before data is shown, the IDs of the listed environments are
 * captured. After it, the intensity, channel, background type, visible-sky flag and reflected and
 * refracted sky modes are read from model fields into backing fields, and stored values are turned
 * into combo-box indices. The three Selected*Mode setters turn indices back into stored values and
 * write them with SetFieldValue, while a field that varies across the selection or is missing
 * shows as index -1 and is not written. Visibility properties hold "Visible" or "Collapsed" and
 * follow the custom modes.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Rhino.Render;
using Rhino.UI;
using Rhino.UI.Controls;
using Flamingo.Geometry;

namespace Flamingo.ViewModel.Environment
{
  class MainSectionViewModel : BaseContentViewModel<RenderEnvironment, FlamingoRenderEnvironment>
  {
    #region properties

    /// <summary>
    /// The reflection node and label visibilities are always set as opposites: the node shows only
    /// while the reflected mode is Custom. These initial values are replaced in OnEndDisplayData.
    /// </summary>
    private string m_reflection_node_control_visibility = "Visible";

    private string m_reflection_label_control_visibility = "Collapsed";

    /// <summary>
    /// Same pairing as the reflection visibilities, for refraction.
    /// </summary>
    private string m_refraction_node_control_visibility = "Visible";

    private string m_refraction_label_control_visibility = "Collapsed";

    /// <summary>
    /// Set from the Channel field after each display.
    /// </summary>
    private string m_root_type_visibility = "Visible";

    /// <summary>
    /// IDs of the environments currently displayed, refilled by OnBeginDisplayData.
    /// </summary>
    private readonly List<System.Guid> m_selected_material_id_list = new List<System.Guid>();

    /// <summary>
    /// Combo index into ReflectedModeIndex; -1 means the mode is unknown or varies.
    /// </summary>
    private int m_selected_reflected_mode = -1;

    /// <summary>
    /// Last stored reflected mode value, passed by reference to SetFieldValue; -1 when the field
    /// varies.
    /// </summary>
    private int m_reflected_type = -1;

    /// <summary>
    /// True only while the reflected mode is Custom.
    /// </summary>
    private bool? m_custom_reflected;

    /// <summary>
    /// Combo index into BackgroundModeIndex; -1 when the background type or visible-sky flag varies
    /// or is missing.
    /// </summary>
    private int m_selected_background_mode = -1;

    /// <summary>
    /// Last stored BackgroundType value; kept unchanged when Sky is selected.
    /// </summary>
    private int m_background_type = -1;

    /// <summary>
    /// Visible-sky flag as last read or written; null when the field varies or is missing.
    /// </summary>
    private bool? m_custom_background;

    /// <summary>
    /// Combo index into RefractedModeIndex; -1 for unknown.
    /// </summary>
    private int m_selected_refracted_mode = -1;

    /// <summary>
    /// Last stored refracted mode value; -1 when the field varies.
    /// </summary>
    private int m_refracted_type = -1;

    private bool? m_custom_refracted;

    /// <summary>
    /// Intensity multiplier, 1.0 until a valid field is read.
    /// </summary>
    private float m_intensity = 1.0f;

    /// <summary>
    /// Null reads as empty text through IntensityText.
    /// </summary>
    private string m_intensity_text;

    #endregion properties

    /// <summary>
    /// BeginDisplayData runs before fields are read and EndDisplayData after, so OnEndDisplayData
    /// can rely on loaded model fields.
    /// </summary>
    public MainSectionViewModel()
    {
      BeginDisplayData += OnBeginDisplayData;
      EndDisplayData   += OnEndDisplayData;
    }

    /// <summary>
    /// Captures the IDs in list order; an empty list yields an empty array.
    /// </summary>
    private void OnBeginDisplayData(List<RenderEnvironment> contentList)
    {
      System.Guid[] guids = new System.Guid[contentList.Count];
      for(int i=0;i<contentList.Count;i++)
      {
        RenderEnvironment input = contentList[i];
        guids[i] = input.Id;
      }
      SelectedMaterialIdList = guids;
    }

    /// <summary>
    /// Declares each key with its data type; OnEndDisplayData and the setters read and write these
    /// same keys.
    /// </summary>
    protected override void AddFieldKeys()
    {
      AddFieldKey(FlamingoRenderEnvironment.Keys.Multiplier,                   ModelField.FieldDataType.Float,   string.Empty);
      AddFieldKey(FlamingoRenderEnvironment.Keys.BackgroundType,               ModelField.FieldDataType.Integer, string.Empty);
      AddFieldKey(FlamingoRenderEnvironment.Keys.CustomVisibleSky,             ModelField.FieldDataType.Bool,    string.Empty);
      AddFieldKey(FlamingoRenderEnvironment.Keys.ColorMode,                    ModelField.FieldDataType.Integer, string.Empty);
      AddFieldKey(FlamingoRenderEnvironment.Keys.CustomReflectedSkyMode,       ModelField.FieldDataType.Integer, string.Empty);
      AddFieldKey(FlamingoRenderEnvironment.Keys.CustomRefractedSkyMode,       ModelField.FieldDataType.Integer, string.Empty);
      AddFieldKey(FlamingoRenderEnvironment.Keys.Channel,                      ModelField.FieldDataType.Integer, string.Empty);
    }

    /// <summary>
    /// Get the reflected slot name
    /// </summary>
    public string ReflectedSlot
    {
      get { return FlamingoRenderEnvironment.Keys.Reflected; }
    }

    /// <summary>
    /// Get the refracted slot name
    /// </summary>
    public string RefractedSlot
    {
      get { return FlamingoRenderEnvironment.Keys.Refracted; }
    }

    /// <summary>
    /// Get/set reflection node control visibility
    /// </summary>
    public string ReflectionNodeControlVisibility
    {
      get { return m_reflection_node_control_visibility; }
      set { SetProperty(() => ReflectionNodeControlVisibility, value, ref m_reflection_node_control_visibility); }
    }

    /// <summary>
    /// Get/set reflection label control visibility
    /// </summary>
    public string ReflectionLabelControlVisibility
    {
      get { return m_reflection_label_control_visibility; }
      set { SetProperty(() => ReflectionLabelControlVisibility, value, ref m_reflection_label_control_visibility); }
    }

    /// <summary>
    /// Get/set refraction node control visibility
    /// </summary>
    public string RefractionNodeControlVisibility
    {
      get { return m_refraction_node_control_visibility; }
      set { SetProperty(() => RefractionNodeControlVisibility, value, ref m_refraction_node_control_visibility); }
    }

    /// <summary>
    /// Get/set refraction label control visibility
    /// </summary>
    public string RefractionLabelControlVisibility
    {
      get { return m_refraction_label_control_visibility; }
      set { SetProperty(() => RefractionLabelControlVisibility, value, ref m_refraction_label_control_visibility); }
    }

    /// <summary>
    /// Get/set selected material ID list
    /// </summary>
    public System.Guid[] SelectedMaterialIdList
    {
      // Returns a fresh array on every read, so changes to it do not reach the list.
      get { return m_selected_material_id_list.ToArray(); }
      set
      {
        // Null just clears the list; the notification is raised even when the content is
        // unchanged.
        m_selected_material_id_list.Clear();
        if(null != value)
          m_selected_material_id_list.AddRange(value);
        RaisePropertyChanged(() => SelectedMaterialIdList);
      }
    }

    /// <summary>
    /// When true, OnEndDisplayData also hides the whole section unless the channel is 0.
    /// </summary>
    public bool AdvancedBackground { get; set; }

    /// <summary>
    /// Runs after display data is loaded. The background index is computed before ShowSelectedPage
    /// uses it at the end, and each mode is set before its custom flag and visibilities are derived
    /// from it.
    /// </summary>
    private void OnEndDisplayData(List<RenderEnvironment> contentList)
    {
      var intensityModelField = GetModelField(FlamingoRenderEnvironment.Keys.Multiplier);
      // A missing or invalid multiplier field falls back to 1.0.
      SetInitialPropertyValue(() => Intensity, ref m_intensity, IsValidModelField(intensityModelField) ? intensityModelField?.Float??1.0f : 1.0f);
      // A missing or varying multiplier shows the localized "varies" text; otherwise the text is
      // empty.
      IntensityText = null == intensityModelField || intensityModelField.Varies ? Localization.LocalizeString("varies", 57) : string.Empty;

      var channelModelField = GetModelField(FlamingoRenderEnvironment.Keys.Channel);
      // Root type holds only when the Channel field exists, does not vary and equals 0; a missing
      // or varying channel counts as not root.
      var rootType = (null != channelModelField && !channelModelField.Varies && 0 == channelModelField.Int);
      if(AdvancedBackground)
      {
        Hidden = !rootType;
      }
      RootTypeVisibility = rootType ? "Visible" : "Collapsed";

      var backgroundTypeModelField = GetModelField(FlamingoRenderEnvironment.Keys.BackgroundType);
      // Backing fields are written directly rather than through the Selected*Mode setters, so
      // loading writes nothing back through SetFieldValue.
      m_background_type = (null == backgroundTypeModelField || backgroundTypeModelField.Varies) ? -1 : backgroundTypeModelField.Int;
      var customVisibleModelfield = GetModelField(FlamingoRenderEnvironment.Keys.CustomVisibleSky);
      m_custom_background = (null != customVisibleModelfield && !customVisibleModelfield.Varies) ? (bool?)customVisibleModelfield.Bool : null;
      // Either field missing or varying leaves the background index unknown.
      if (null == backgroundTypeModelField || backgroundTypeModelField.Varies || null == customVisibleModelfield || customVisibleModelfield.Varies)
        m_selected_background_mode = -1;
      else
      {
        // Sky is chosen only on the root channel with the custom visible-sky flag off. Otherwise
        // the stored type maps to index type plus one, so stored 2 becomes Hdr (3).
        if (rootType && !customVisibleModelfield.Bool)
          m_selected_background_mode = (int)BackgroundModeIndex.Sky;
        else
        {
          switch (backgroundTypeModelField.Int)
          {
            case 0:
              m_selected_background_mode = (int)BackgroundModeIndex.Color;
              break;
            case 1:
              m_selected_background_mode = (int)BackgroundModeIndex.Image;
              break;
            case 2:
              m_selected_background_mode = (int)BackgroundModeIndex.Hdr;
              break;
            case 3:
              m_selected_background_mode = (int)BackgroundModeIndex.PlanarHdr;
              break;
            default:
              // A stored type outside 0 to 3 throws rather than showing a wrong mode.
              throw new System.Exception("Unknown FlamingoBackgroundType");
          }
        }
      }
      RaisePropertyChanged(() => SelectedBackgroundMode);

      var reflectedModelField = GetModelField(FlamingoRenderEnvironment.Keys.CustomReflectedSkyMode);
      // When the field varies, both m_reflected_type and m_selected_reflected_mode are reset. The
      // refraction block below does the same.
      if (null == reflectedModelField || reflectedModelField.Varies)
      {
        m_reflected_type = -1;
        m_selected_reflected_mode = -1;
      }
      else
      {
        // Stored values map one to one onto ReflectedModeIndex: 0 is Sky, 1 is Custom and 2 is
        // Visible.
        switch (reflectedModelField.Int)
        {
          case 0:
            m_selected_reflected_mode = (int)ReflectedModeIndex.Sky;
            break;
          case 1:
            m_selected_reflected_mode = (int)ReflectedModeIndex.Custom;
            break;
          case 2:
            m_selected_reflected_mode = (int)ReflectedModeIndex.Visible;
            break;
          default:
            throw new System.Exception("Unknown FlamingoReflectedSkyMode");
        }
      }
      RaisePropertyChanged(() => SelectedReflectedMode);

      // An unknown index (-1) is not Custom, so the node is hidden and the label shown.
      CustomReflectedMode = m_selected_reflected_mode == (int)ReflectedModeIndex.Custom;
      ReflectionNodeControlVisibility = CustomReflectedMode == true ? "Visible" : "Collapsed";
      ReflectionLabelControlVisibility = CustomReflectedMode == true ? "Collapsed" : "Visible";

      var refractedModelField = GetModelField(FlamingoRenderEnvironment.Keys.CustomRefractedSkyMode);
      if (null == refractedModelField || refractedModelField.Varies)
      {
        m_refracted_type = -1;
        m_selected_refracted_mode = -1;
      }
      else
      {
        // Unlike reflection, the order is reversed here: stored 0 gives Visible (index 2), 1 gives
        // Custom, and 2 gives Sky (index 0).
        switch (refractedModelField.Int)
        {
          case 0:
            m_selected_refracted_mode = (int)RefractedModeIndex.Visible;
            break;
          case 1:
            m_selected_refracted_mode = (int)RefractedModeIndex.Custom;
            break;
          case 2:
            m_selected_refracted_mode = (int)RefractedModeIndex.Sky;
            break;
          default:
            throw new System.Exception("Unknown FlamingoRefractedSkyMode");
        }
      }
      RaisePropertyChanged(() => SelectedRefractedMode);

      // Same derivation as for reflection.
      CustomRefractedMode = m_selected_refracted_mode == (int)RefractedModeIndex.Custom;
      RefractionNodeControlVisibility = CustomRefractedMode == true ? "Visible" : "Collapsed";
      RefractionLabelControlVisibility = CustomRefractedMode == true ? "Collapsed" : "Visible";

      // Shows the background sub-page that matches the index just computed.
      ShowSelectedPage();
    }

    public string RootTypeVisibility
    {
      get { return m_root_type_visibility; }
      set { SetProperty(() => RootTypeVisibility, value, ref m_root_type_visibility); }
    }

    /// <summary>
    /// Member order must match the combo box, because indices are cast straight to this enum.
    /// </summary>
    private enum ReflectedModeIndex
    {
      Sky,
      Custom,
      Visible
    }

    /// <summary>
    /// Get/set SelectedReflectedMode
    /// </summary>
    public int SelectedReflectedMode
    {
      get { return m_selected_reflected_mode; }
      set
      {
        // Setting the current index again does nothing and raises no notification.
        if (value == m_selected_reflected_mode)
          return;

        m_selected_reflected_mode = value;
        // do not process default invalid value
        if (m_selected_reflected_mode < 0)
        {
          // A negative index is stored and announced, but nothing is written to the environment.
          RaisePropertyChanged(() => SelectedReflectedMode);
          return;
        }

        // Every valid case overwrites this start value; an index of 3 or above reaches the default
        // and throws.
        var customType = m_reflected_type;
        switch ((ReflectedModeIndex)m_selected_reflected_mode)
        {
          case ReflectedModeIndex.Sky:
            customType = (int)FlamingoReflectedSkyMode.Sky;
            break;
          case ReflectedModeIndex.Custom:
            customType = (int)FlamingoReflectedSkyMode.Custom;
            break;
          case ReflectedModeIndex.Visible:
            customType = (int)FlamingoReflectedSkyMode.Visible;
            break;
          default:
            throw new System.Exception("Unknown reflected mode");
        }

        // The custom flag and visibilities are updated before the field is written.
        CustomReflectedMode = customType == (int)FlamingoReflectedSkyMode.Custom;
        ReflectionNodeControlVisibility = CustomReflectedMode == true ? "Visible" : "Collapsed";
        ReflectionLabelControlVisibility = CustomReflectedMode == true ? "Collapsed" : "Visible";

        SetFieldValue(FlamingoRenderEnvironment.Keys.CustomReflectedSkyMode, () => SelectedBackgroundMode, ref m_reflected_type, customType, int.MinValue, int.MaxValue);
        RaisePropertyChanged(() => SelectedReflectedMode);
      }
    }

    /// <summary>
    /// Get/set CustomReflectedMode
    /// </summary>
    public bool? CustomReflectedMode
    {
      get { return m_custom_reflected; }
      set { SetProperty(() => CustomReflectedMode, value, ref m_custom_reflected); }
    }

    /// <summary>
    /// Same member order as ReflectedModeIndex, though OnEndDisplayData fills it from stored values
    /// in reverse.
    /// </summary>
    private enum RefractedModeIndex
    {
      Sky,
      Custom,
      Visible
    }

    /// <summary>
    /// Get/set SelectedRefractedMode
    /// </summary>
    public int SelectedRefractedMode
    {
      get { return m_selected_refracted_mode; }
      set
      {
        // Same handling as SelectedReflectedMode: an equal value is ignored, and a negative one is
        // stored and announced only.
        if (value == m_selected_refracted_mode)
          return;

        m_selected_refracted_mode = value;
        // do not process default invalid value
        if (m_selected_refracted_mode < 0)
        {
          RaisePropertyChanged(() => SelectedRefractedMode);
          return;
        }

        // Indices above 2 reach the default and throw.
        var customType = m_refracted_type;
        switch ((RefractedModeIndex) m_selected_refracted_mode)
        {
          case RefractedModeIndex.Sky:
            customType = (int) FlamingoRefractedSkyMode.Sky;
            break;
          case RefractedModeIndex.Custom:
            customType = (int) FlamingoRefractedSkyMode.Custom;
            break;
          case RefractedModeIndex.Visible:
            customType = (int) FlamingoRefractedSkyMode.Visible;
            break;
          default:
            throw new System.Exception("Unknown Refracted mode");
        }

        CustomRefractedMode = customType == (int) FlamingoRefractedSkyMode.Custom;
        RefractionNodeControlVisibility = CustomRefractedMode == true ? "Visible" : "Collapsed";
        RefractionLabelControlVisibility = CustomRefractedMode == true ? "Collapsed" : "Visible";

        SetFieldValue(FlamingoRenderEnvironment.Keys.CustomRefractedSkyMode, () => SelectedBackgroundMode, ref m_refracted_type, customType, int.MinValue, int.MaxValue);
        RaisePropertyChanged(() => SelectedRefractedMode);
      }
    }

    /// <summary>
    /// Get/set CustomRefractedMode
    /// </summary>
    public bool? CustomRefractedMode
    {
      get { return m_custom_refracted; }
      set { SetProperty(() => CustomRefractedMode, value, ref m_custom_refracted); }
    }

    /// <summary>
    /// Sky comes first, followed by the four custom background kinds, which OnEndDisplayData
    /// reaches as stored type plus one.
    /// </summary>
    private enum BackgroundModeIndex
    {
      Sky,
      Color,
      Image,
      Hdr,
      PlanarHdr
    }

    /// <summary>
    /// Get/set selected background mode
    /// </summary>
    public int SelectedBackgroundMode
    {
      get { return m_selected_background_mode; }
      set
      {
        // An equal value is ignored without notification.
        if (value == m_selected_background_mode)
          return;

        m_selected_background_mode = value;
        // do not process default invalid value
        if (m_selected_background_mode < 0)
        {
          RaisePropertyChanged(() => SelectedBackgroundMode);
          return;
        }

        var backgroundType = m_background_type;
        // Any index above Sky turns the custom visible-sky flag on, and Sky turns it off; for Hdr
        // (3) the flag is true and the type becomes Hemispherical.
        var customBackground = (bool?) (m_selected_background_mode > (int) BackgroundModeIndex.Sky);
        switch ((BackgroundModeIndex) m_selected_background_mode)
        {
          // Sky keeps the last stored type, which may still be -1 when it varied.
          case BackgroundModeIndex.Sky:
            break;
          case BackgroundModeIndex.Color:
            backgroundType = (int)FlamingoBackgroundType.Color;
            break;
          case BackgroundModeIndex.Image:
            backgroundType = (int)FlamingoBackgroundType.Image;
            break;
          case BackgroundModeIndex.Hdr:
            backgroundType = (int) FlamingoBackgroundType.Hemispherical;
            break;
          case BackgroundModeIndex.PlanarHdr:
            backgroundType = (int) FlamingoBackgroundType.Planar;
            break;
          default:
            throw new System.Exception("Unknown background mode");
        }
        // The visible-sky flag is written before the background type.
        SetFieldValue(FlamingoRenderEnvironment.Keys.CustomVisibleSky, () => SelectedBackgroundMode, ref m_custom_background, customBackground);
        SetFieldValue(FlamingoRenderEnvironment.Keys.BackgroundType, () => SelectedBackgroundMode, ref m_background_type, backgroundType, int.MinValue, int.MaxValue);
        
        RaisePropertyChanged(() => SelectedBackgroundMode);
      }
    }

    /// <summary>
    /// Hides all three background sub-pages for Sky and Color and shows just the one that fits the
    /// other modes. A negative mode hides all three pages.
    /// </summary>
    private void ShowSelectedPage()
    {
      // Each of these types is looked up in ShowPages as a sibling section by its type GUID.
      System.Type[] pages = { typeof(FlamingoRenderEnvironmentBackgroundImageWpfHost),
                              typeof(FlamingoRenderEnvironmentPlanarHdrBackgroundWpfHost),
                              typeof(FlamingoRenderEnvironmentHdrBackgroundWpfHost)
                            };

      switch ((BackgroundModeIndex)m_selected_background_mode)
      {
        // -1 is listed explicitly because the enum has no member for it; any other value outside
        // -1 to 4 throws.
        case (BackgroundModeIndex)(-1):
        case BackgroundModeIndex.Sky:
        case BackgroundModeIndex.Color:
          ShowPages(pages, null);
          break;
        case BackgroundModeIndex.Image:
          ShowPages(pages, typeof(FlamingoRenderEnvironmentBackgroundImageWpfHost));
          break;
        case BackgroundModeIndex.Hdr:
          ShowPages(pages, typeof(FlamingoRenderEnvironmentHdrBackgroundWpfHost));
          break;
        case BackgroundModeIndex.PlanarHdr:
          ShowPages(pages, typeof(FlamingoRenderEnvironmentPlanarHdrBackgroundWpfHost));
          break;
        default:
          throw new System.Exception("Unknown background mode");
      }
    }

    /// <summary>
    /// When show is true every page is made visible; by default only showPage is shown and the rest
    /// hidden, and a null showPage hides them all.
    /// </summary>
    private void ShowPages(IEnumerable<System.Type> pages, System.Type showPage, bool show = false)
    {
      // Material modification is suspended while pages are toggled. The previous flag is restored
      // rather than cleared, so an outer suspension stays in force.
      bool suspended = SuspendSetFieldModifyMaterial;
      SuspendSetFieldModifyMaterial = true;
      foreach (var page in pages)
      {
        ICollapsibleSection section = CollapsibleSection;
        // With no section, or no sibling matching the page type's GUID, that page is skipped.
        ICollapsibleSection sibling = null == section ? null : Flamingo.InteropWrappers.Rhino6SDK.Interop.GetSibling(section, page.GUID);
        if (null != sibling)
          Flamingo.InteropWrappers.Rhino6SDK.Interop.Show(sibling, show || page == showPage);
      }
      SuspendSetFieldModifyMaterial = suspended;
    }

    /// <summary>
    /// Get/set Intensity
    /// </summary>
    public float Intensity
    {
      get { return m_intensity; }
      set { SetFieldValue(FlamingoRenderEnvironment.Keys.Multiplier, () => Intensity, ref m_intensity, value, 0.0f, float.NaN); }
    }

    /// <summary>
    /// Get/set IntensityText
    /// </summary>
    public string IntensityText
    {
      // A null backing value reads as empty.
      get { return m_intensity_text?? string.Empty; }
      set { SetProperty(() => IntensityText, value, ref m_intensity_text); }
    }
  }
}
