/*
 * Material-editor view model that adds Fresnel, highlight type, highlight color and reflective
 * shader on top of SimpleViewModel. AddFieldKeys registers each key with its data type. When
 * display data ends loading, OnEndDisplayData reads each field, sets a "varies" caption when the
 * field is marked as varying, and seeds the backing values. Setters route edits through
 * SetFieldValue with the matching key, and clamped getters keep reads inside fixed ranges. A
 * PropertyChanged handler keeps HighlightColorIsEnabled in step with the highlight settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Render.ChangeQueue;

namespace Flamingo.ViewModel.MaterialEditor
{
  internal class AdvancedViewModel : SimpleViewModel
  {
    public AdvancedViewModel()
    {
      EndDisplayData += OnEndDisplayData;
      PropertyChanged += OnPropertyChanged;
    }

    /// <summary>
    /// Compares the changed name ordinally against the names taken from the HighlightIntensity and
    /// HighlightType expressions. Any other property leaves HighlightColorIsEnabled untouched.
    /// </summary>
    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (ExtractPropertyName(() => HighlightIntensity).Equals(e.PropertyName, StringComparison.Ordinal) ||
        ExtractPropertyName(() => HighlightType).Equals(e.PropertyName, StringComparison.Ordinal))
      {
        SetHighlightColorIsEnabled();
      }
    }

    /// <summary>
    /// Calls the base first so the simple fields stay registered, then adds the four advanced keys.
    /// Each data type matches the accessor OnEndDisplayData reads for that key: Float, Int or
    /// Color.
    /// </summary>
    protected override void AddFieldKeys()
    {
      base.AddFieldKeys();

      AddFieldKey(FlamingoRenderMaterial.Keys.Fresnel, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderMaterial.Keys.HighlightType, ModelField.FieldDataType.Integer);
      AddFieldKey(FlamingoRenderMaterial.Keys.HighlightColor, ModelField.FieldDataType.Color);
      AddFieldKey(FlamingoRenderMaterial.Keys.ReflectiveShader, ModelField.FieldDataType.Integer);
    }

    private void OnEndDisplayData(List<RenderMaterial> contentList)
    {
      var model_field = GetModelField(FlamingoRenderMaterial.Keys.Fresnel);
      // Unlike the three fields below, Fresnel takes the field's float even when the field varies.
      // When IsValidModelField rejects the field, 0 is used.
      FresnelText = model_field != null && model_field.Varies ? VariesString() : string.Empty;
      SetInitialPropertyValue(() => Fresnel, ref m_fresnel, IsValidModelField(model_field) ? model_field.Float : 0.0f);

      model_field = GetModelField(FlamingoRenderMaterial.Keys.HighlightType);
      HighlightTypeText = model_field != null && model_field.Varies ? VariesString() : string.Empty;
      // -1, the lower bound of the HighlightType range, is used when the field is invalid or
      // varies, so a mixed selection shows no concrete type.
      SetInitialPropertyValue(() => HighlightType, ref m_highlight_type, IsValidModelField(model_field) && !model_field.Varies ? model_field.Int : -1);

      model_field = GetModelField(FlamingoRenderMaterial.Keys.HighlightColor);
      HighlightColorText = model_field != null && model_field.Varies ? VariesString() : string.Empty;
      // Color.Empty plays the same role for the color when the field is invalid or varies.
      SetInitialPropertyValue(() => HighlightColor, ref m_highlight_color, IsValidModelField(model_field) && !model_field.Varies ? model_field.Color : Color.Empty);

      model_field = GetModelField(FlamingoRenderMaterial.Keys.ReflectiveShader);
      ReflectiveShaderText = model_field != null && model_field.Varies ? VariesString() : string.Empty;
      SetInitialPropertyValue(() => ReflectiveShader, ref m_reflective_shader, IsValidModelField(model_field) && !model_field.Varies ? model_field.Int : -1);

      RaisePropertyChanged(() => HighlightColor);
    }
    private float m_fresnel = 0.0f;
    public float Fresnel 
    {
      // The getter clamps to the 0-to-1 bounds supplied by the base class, so an out-of-range
      // stored value never reaches the view.
      get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_fresnel)); }
      set { SetFieldValue(FlamingoRenderMaterial.Keys.Fresnel, () => Fresnel, ref m_fresnel, value, Min0To1Value, Max0To1Value); }
    }

    private string m_fresnel_text = string.Empty;
    public string FresnelText
    {
      get { return m_fresnel_text; }
      set { SetFieldValue(() => FresnelText, ref m_fresnel_text, value); }
    }

    private int m_highlight_type = 0;
    private const int HILIGHT_TYPE_MIN = -1;
    private const int HILIGHT_TYPE_MAX = 2;
    public int HighlightType
    {
      // A stored 5 reads as 2, and a stored -3 reads as -1.
      get { return Math.Max(HILIGHT_TYPE_MIN, Math.Min(HILIGHT_TYPE_MAX, m_highlight_type)); }
      set { SetFieldValue(FlamingoRenderMaterial.Keys.HighlightType, () => HighlightType, ref m_highlight_type, value, HILIGHT_TYPE_MIN, HILIGHT_TYPE_MAX); }
    }

    private string m_highlight_type_text = string.Empty;
    public string HighlightTypeText
    {
      get { return m_highlight_type_text; }
      set { SetFieldValue(() => HighlightTypeText, ref m_highlight_type_text, value); }
    }

    private Color m_highlight_color; 
    public Color HighlightColor 
    {
      get { return m_highlight_color; }
      // The alpha is forced to 255, so a picked color with alpha 128 is stored opaque with the
      // same RGB.
      set { SetFieldValue(FlamingoRenderMaterial.Keys.HighlightColor, () => HighlightColor, ref m_highlight_color, Color.FromArgb(255, value)); }
    } 

    private string m_highlight_color_text = string.Empty;
    public string HighlightColorText
    {
      get { return m_highlight_color_text; }
      set { SetFieldValue(() => HighlightColorText, ref m_highlight_color_text, value); }
    }

    private bool m_highlight_color_enabled = false;
    public bool HighlightColorIsEnabled
    {
      get { return m_highlight_color_enabled; }
      set { SetProperty(() => HighlightColorIsEnabled, value, ref m_highlight_color_enabled); }
    }

    private void SetHighlightColorIsEnabled()
    {
      // Enabled only when Shininess is above zero and HighlightType is exactly 2. A varying type
      // (-1) or a shininess of 0 disables it.
      HighlightColorIsEnabled = Shininess > 0f && HighlightType == 2;
    }

    private int m_reflective_shader;
    private const int REFLECTIVE_SHADER_MIN = -1;
    private const int REFLECTIVE_SHADER_MAX = 5;
    public int ReflectiveShader 
    {
      get { return Math.Max(REFLECTIVE_SHADER_MIN, Math.Min(REFLECTIVE_SHADER_MAX, m_reflective_shader)); }
      set 
      { 
        // The raw value is mapped through ConvertEnum and floored at -1; for example, a conversion
        // result of -5 is stored as -1. The int.MinValue and int.MaxValue bounds mean the setter
        // imposes no range of its own, and only the getter clamps to -1..5.
        value = Math.Max(-1, (int)ConvertEnum.ToMaterialReflectiveShaderType(value));
        SetFieldValue(FlamingoRenderMaterial.Keys.ReflectiveShader, () => ReflectiveShader, ref m_reflective_shader, value, int.MinValue, int.MaxValue); 
      }
    }

    private string m_reflective_shader_text = string.Empty;
    public string ReflectiveShaderText
    {
      get { return m_reflective_shader_text; }
      set { SetFieldValue(() => ReflectiveShaderText, ref m_reflective_shader_text, value); }
    }
  }
}
