/*
 * A view model for a material editor panel that edits color, shininess, index of refraction,
 * highlight intensity and a simple/advanced editor switch across one or more selected render
 * materials. When display begins it records the selected material ids. When display ends it reads
 * each registered field, shows the varies string for fields that differ across the selection, and
 * seeds the backing values. Setters push edits through SetFieldValue, and OnFieldValueSet copies a
 * new color into the highlight color when the highlight type is 1. Choosing an editor shows or
 * hides sibling collapsible sections according to the advanced section table.
 */
using Flamingo.InteropWrappers.Rhino6SDK;
using Rhino.UI.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Flamingo.ViewModel.MaterialEditor
{
  internal class SimpleViewModel : BaseContentViewModel<Rhino.Render.RenderMaterial, FlamingoRenderMaterial>
  {
    /// <summary>
    /// Bounds used to clamp Ior in both its getter and its setter.
    /// </summary>
    public static float MinIor { get { return 1.0f; } }
    public static float MaxIor { get { return 3.0f; } }

    public SimpleViewModel()
    {
      BeginDisplayData += OnBeginDisplayData;
      EndDisplayData += OnEndDisplayData;
      FieldValueSet += OnFieldValueSet;
    }

    /// <summary>
    /// Copies each material Id in list order; an empty list yields an empty array, which clears the
    /// selection.
    /// </summary>
    private void OnBeginDisplayData(List<Rhino.Render.RenderMaterial> contentList)
    {
      var topContent = new Guid[contentList.Count];
      for (var i = 0; i < contentList.Count; i++)
      {
        topContent[i] = contentList[i].Id;
      }

      SelectedMaterialIdList = topContent;
    }

    private void OnEndDisplayData(List<Rhino.Render.RenderMaterial> contentList)
    {
      {
        var field = GetModelField(FlamingoRenderMaterial.Keys.Color);
        ColorText = field != null && field.Varies ? VariesString() : string.Empty;
        // Alpha is forced to 255; the Color.Empty fallback makes the Color getter report
        // SystemColors.ButtonFace.
        this.SetInitialPropertyValue(() => Color, ref m_color, IsValidModelField(field) ? Color.FromArgb(255, field.Color) : Color.Empty);
      }
      {
        var field = GetModelField(FlamingoRenderMaterial.Keys.Shine);
        ShininessText = field != null && field.Varies ? VariesString() : string.Empty;
        // The fallback of 0 is then clamped by the Shininess getter to the
        // Min0To1Value..Max0To1Value range.
        this.SetInitialPropertyValue(() => Shininess, ref m_shininess, IsValidModelField(field) ? field.Float : 0);
      }

      {
        var field = GetModelField(FlamingoRenderMaterial.Keys.IOR);
        IorText = field != null && field.Varies ? VariesString() : string.Empty;
        // The fallback of 0 lies below MinIor, so the Ior getter reports 1.0 until a valid value
        // is read.
        this.SetInitialPropertyValue(() => Ior, ref m_ior, IsValidModelField(field) ? field.Float : 0);
      }

      {
        var field = GetModelField(FlamingoRenderMaterial.Keys.HighlightIntensity);
        HighlightIntensityText = field != null && field.Varies ? VariesString() : string.Empty;
        this.SetInitialPropertyValue(() => HighlightIntensity, ref m_highlight_intensity, IsValidModelField(field) ? field.Float : 0);
      }

      // Shininess is editable only while highlight intensity is above zero; the HighlightIntensity
      // setter keeps the same rule.
      ShininessIsEnabled = m_highlight_intensity > 0;

      {
        var field = GetModelField(FlamingoRenderMaterial.Keys.UseAdvancedEditor);
        // Only the first material's top-level parent decides the editor mode; an empty list gives
        // null and takes the else branch.
        var topContent = contentList.Count < 1 ? null : contentList[0].TopLevelParent;

        // Advanced and procedural materials hide the simple-editor toggle, and on Rhino versions
        // above 5 the advanced sections are forced on before returning; on version 5 or lower
        // nothing further happens.
        if (topContent is FlamingoAdvancedRenderMaterial || topContent is FlamingoProceduralRenderMaterial)
        {
          UseSimpleEditorVisibitlity = Enum.GetName(typeof(global::System.Windows.Visibility), global::System.Windows.Visibility.Collapsed);

          if (Rhino.RhinoApp.Version.Major > 5)
          {
            UpdateUseAdvancedEditor(true);
            return;
          }
        }
        else
        {
          // A field that varies across the selection counts as advanced; a missing field means the
          // simple editor.
          UpdateUseAdvancedEditor(field != null && (field.Varies || field.Bool));
          UseSimpleEditorVisibitlity = Enum.GetName(typeof(global::System.Windows.Visibility), global::System.Windows.Visibility.Visible);
        }

      }
    }

    /// <summary>
    /// Mirrors a Color edit into HighlightColor only when the material's HighlightType reads 1; any
    /// other field, type or a failed lookup leaves the material unchanged.
    /// </summary>
    private void OnFieldValueSet(FlamingoRenderMaterial material, Rhino.Render.Fields.Field field)
    {
      int highlightType;
      if (FlamingoRenderMaterial.Keys.Color.Equals(field.Name, StringComparison.Ordinal) &&
        material.Fields.TryGetValue(FlamingoRenderMaterial.Keys.HighlightType, out highlightType) &&
        highlightType == 1)
      {
        material.Fields.Set(FlamingoRenderMaterial.Keys.HighlightColor, (Rhino.Display.Color4f)field.ValueAsObject());
      }
    }

    public Guid[] SelectedMaterialIdList
    {
      get
      {
        // Returns a new array, so callers cannot change the stored list through it.
        return m_selected_material_id_list.ToArray();
      }
      set
      {
        // Assignment replaces the whole list; null just clears it, and a change notification is
        // raised either way.
        m_selected_material_id_list.Clear();

        if (value != null)
          m_selected_material_id_list.AddRange(value);

        RaisePropertyChanged(() => SelectedMaterialIdList);
      }
    }

    public void UseAdvancedEditorClick()
    {
      SetUseAdvancedEditor(true);
    }

    public void UseSimpleEditorClick()
    {
      SetUseAdvancedEditor(false);
    }

    private void SetUseAdvancedEditor(bool useAdvanced)
    {
      // Preloading the opposite value makes the stored value differ from the new one before
      // SetFieldValue runs, even when it was still null.
      m_use_advanced_editor = !useAdvanced;
      this.SetFieldValue(FlamingoRenderMaterial.Keys.UseAdvancedEditor, () => UseAdvancedEditor, ref m_use_advanced_editor, useAdvanced);
      UpdateUseAdvancedEditor(useAdvanced);
    }

    protected Type[] ProceduralSections
    {
      get { return g_procedural_section_types; }
    }

    /// <summary>
    /// True when any procedural section type has a sibling of CollapsibleSection that exists and is
    /// not hidden; a missing sibling yields null, which does not equal false.
    /// </summary>
    protected bool ProceduralSectionIsVisible
    {
      get
      {
        if (CollapsibleSection == null)
          return false;

        return ProceduralSections.Any(type => Interop.GetSibling(CollapsibleSection, type.GUID)?.Hidden == false);
      }
    }

    /// <summary>
    /// While true, UpdateUseAdvancedEditor returns without touching any section.
    /// </summary>
    internal bool UpdateUseAdvancedEditorSuspended { get; set; }

    /// <summary>
    /// Does nothing while suspended, while a procedural section is showing, or without a section;
    /// otherwise it applies the mode to every sibling and then to CollapsibleSection itself.
    /// </summary>
    private void UpdateUseAdvancedEditor(bool useAdvanced)
    {
      if (UpdateUseAdvancedEditorSuspended || ProceduralSectionIsVisible || CollapsibleSection == null)
        return;

      var advancedSections = FlamingoRenderMaterial.AdvancedUserInterfaceSections;
      foreach (var section in Interop.GetSiblings(CollapsibleSection))
      {
        ShowUiSectionHelper(advancedSections, section, useAdvanced);
      }
      ShowUiSectionHelper(advancedSections, CollapsibleSection, useAdvanced);
    }

    private void ShowUiSectionHelper(Dictionary<string, FlamingoRenderMaterial.AdvancedMaterialSection> advancedSections, ICollapsibleSection collapsibleSection, bool useAdvanced)
    {
      var type = collapsibleSection?.GetType();
      if (type == null)
        return;

      // Matches on the section's runtime type against each entry's PageType; sections absent from
      // the table are treated as simple-editor sections.
      var advanced = advancedSections.Where(item => item.Value.PageType == type).Select(item => item.Value).FirstOrDefault();
      // In advanced mode only non-procedural advanced pages show; in simple mode only pages not in
      // the table show, so a procedural page is hidden in both modes.
      bool showSection = (useAdvanced && advanced != null && !advanced.IsProcedural) || (!useAdvanced && advanced == null);

      Interop.Show(collapsibleSection, showSection);
    }

    /// <summary>
    /// Both null and false read as false.
    /// </summary>
    private bool UseAdvancedEditor { get { return m_use_advanced_editor == true; } }
    private bool? m_use_advanced_editor;

    /// <summary>
    /// Holds the name of a System.Windows.Visibility value, "Visible" or "Collapsed", as a string.
    /// </summary>
    public string UseSimpleEditorVisibitlity { get { return m_use_simple_editor_visibitlity; } set { this.SetProperty(() => UseSimpleEditorVisibitlity, value, ref m_use_simple_editor_visibitlity); } }
    private string m_use_simple_editor_visibitlity = "Visible";

    public string DifuseChildSlotName { get { return FlamingoRenderMaterial.Keys.TextureSlot0; } }

    /// <summary>
    /// An empty color is displayed as the button face system color.
    /// </summary>
    public Color Color { get { return (m_color == Color.Empty ? SystemColors.ButtonFace : m_color); } set { this.SetFieldValue(FlamingoRenderMaterial.Keys.Color, () => Color, ref m_color, value); } }
    public string ColorText { get { return m_color_text; } set { this.SetFieldValue(() => ColorText, ref m_color_text, value); } }
    private Color m_color = Color.White;
    private string m_color_text = string.Empty;
    private readonly List<Guid> m_selected_material_id_list = new List<Guid>();

    public float Shininess
    {
      get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_shininess)); }
      set { this.SetFieldValue(FlamingoRenderMaterial.Keys.Shine, () => Shininess, ref m_shininess, value, Min0To1Value, Max0To1Value); }
    }

    public string ShininessText { get { return m_shininess_text; } set { this.SetFieldValue(() => ShininessText, ref m_shininess_text, value); } }
    private float m_shininess = Min0To1Value;
    private string m_shininess_text = string.Empty;

    public bool ShininessIsEnabled
    {
      get { return m_shininess_is_enabled; }
      private set
      {
        // Skips the notification when the value is unchanged.
        if (value == m_shininess_is_enabled)
          return;

        m_shininess_is_enabled = value;

        RaisePropertyChanged(() => ShininessIsEnabled);
      }
    }
    private bool m_shininess_is_enabled;

    public float HighlightIntensity
    {
      get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_highlight_intensity)); }
      set
      {
        this.SetFieldValue(FlamingoRenderMaterial.Keys.HighlightIntensity, () => HighlightIntensity, ref m_highlight_intensity, value, Min0To1Value, Max0To1Value);
        // Recomputed after every set so the shininess control follows the clamped intensity.
        ShininessIsEnabled = m_highlight_intensity > 0;
      }
    }

    public string HighlightIntensityText { get { return m_highlight_intensity_text; } set { this.SetFieldValue(() => HighlightIntensityText, ref m_highlight_intensity_text, value); } }
    private float m_highlight_intensity = Min0To1Value;
    private string m_highlight_intensity_text = string.Empty;

    /// <summary>
    /// Clamped on read, e.g. 0 reads as 1.0 and 4 reads as 3.0.
    /// </summary>
    public float Ior { get { return Math.Max(MinIor, Math.Min(MaxIor, m_ior)); } set { this.SetFieldValue(FlamingoRenderMaterial.Keys.IOR, () => Ior, ref m_ior, value, MinIor, MaxIor); } }
    public string IorText { get { return m_ior_text; } set { this.SetFieldValue(() => IorText, ref m_ior_text, value); } }
    private float m_ior = MinIor;
    private string m_ior_text = string.Empty;

    /// <summary>
    /// Runtime types of the procedural section hosts that ProceduralSectionIsVisible looks for
    /// among the siblings.
    /// </summary>
    private static readonly Type[] g_procedural_section_types =
    {
      typeof (MaterialBlendWpfHost),
      typeof (MaterialMarbleWpfHost),
      typeof (MaterialGraniteWpfHost),
      typeof (MaterialWoodWpfHost),
      typeof (MaterialAngularBlendWpfHost),
      typeof (MaterialTileWpfHost),
    };

    /// <summary>
    /// Registers the five field keys and their data types that GetModelField reads in
    /// OnEndDisplayData.
    /// </summary>
    protected override void AddFieldKeys()
    {
      AddFieldKey(FlamingoRenderMaterial.Keys.Color, ModelField.FieldDataType.Color, string.Empty);
      AddFieldKey(FlamingoRenderMaterial.Keys.Shine, ModelField.FieldDataType.Float, string.Empty);
      AddFieldKey(FlamingoRenderMaterial.Keys.IOR, ModelField.FieldDataType.Float, string.Empty);
      AddFieldKey(FlamingoRenderMaterial.Keys.HighlightIntensity, ModelField.FieldDataType.Float, string.Empty);
      AddFieldKey(FlamingoRenderMaterial.Keys.UseAdvancedEditor, ModelField.FieldDataType.Bool, string.Empty);
    }
  }
}
