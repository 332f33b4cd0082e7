/*
 * Texture-editor view model for the advanced section: a two-axis offset, a rotation, and eight
 * per-channel enable flags, each paired with a three-state switch. AddFieldKeys registers the
 * model keys. When display data ends, OnEndDisplayDataAdvanced loads offset and rotation, then
 * runs one helper call per channel, filling two parallel arrays indexed by AdvancedField. Offsets
 * are held in Flamingo units and converted to Rhino units on read, while SetOffset converts back
 * and writes both axes as one Point2f under a single key. Channel setters write the nullable flag
 * through SetFieldValue with a key, while three-state setters use SetProperty with none.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Render.ChangeQueue;

namespace Flamingo.ViewModel.TextureEditor
{
  /// <summary>
  /// An internal render texture specific class to deal with the advanced texture prop
  /// </summary>
  internal class RenderTextureAdvanced : BaseContentViewModel<Rhino.Render.RenderTexture, FlamingoRenderTexture>
  {
    public RenderTextureAdvanced()
    {
      EndDisplayData += OnEndDisplayDataAdvanced;
    }

    /// <summary>
    /// Each channel key registered here is also passed to its helper call and its property setter.
    /// Adding a channel therefore touches this list, OnEndDisplayDataAdvanced, the properties and
    /// AdvancedField.
    /// </summary>
    protected override void AddFieldKeys()
    {
      AddFieldKey(FlamingoRenderTexture.Keys.Offset, ModelField.FieldDataType.Float);
      AddFieldKey(FlamingoRenderTexture.Keys.Rotation, ModelField.FieldDataType.Float);

      AddFieldKey(FlamingoRenderTexture.Keys.BaseColorChannelEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.HighlightColorChannelEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.HighlightIntensityChannelEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.HighlightShininessChannelEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.HighlightShininessYChannelEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.TransparencyChannelEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.TranslucencyChannelEnabled, ModelField.FieldDataType.Bool);
      AddFieldKey(FlamingoRenderTexture.Keys.AttenuationChannelEnabled, ModelField.FieldDataType.Bool);
    }

    /// <summary>
    /// Offset and rotation load first, then the eight channels in AdvancedField order. Each helper
    /// call pairs an enum slot with a key and the two properties to re-announce, so a mismatched
    /// slot and key would show one channel's data under another.
    /// </summary>
    private void OnEndDisplayDataAdvanced(List<Rhino.Render.RenderTexture> contentList)
    {
      InitializeOffsetAndRotation();
      OnEndDisplayDataAdvancedBoolHelper<bool?, bool>(AdvancedField.BaseColorChannelEnabled, FlamingoRenderTexture.Keys.BaseColorChannelEnabled, () => BaseColorChannel, () => BaseColorChannelIsThreeState);
      OnEndDisplayDataAdvancedBoolHelper<bool?, bool>(AdvancedField.HighlightColorChannelEnabled, FlamingoRenderTexture.Keys.HighlightColorChannelEnabled, () => HighlightColorChannel, () => HighlightColorChannelIsThreeState);
      OnEndDisplayDataAdvancedBoolHelper<bool?, bool>(AdvancedField.HighlightIntensityChannelEnabled, FlamingoRenderTexture.Keys.HighlightIntensityChannelEnabled, () => HighlightIntensityChannel, () => HighlightIntensityChannelIsThreeState);
      OnEndDisplayDataAdvancedBoolHelper<bool?, bool>(AdvancedField.HighlightShininessChannelEnabled, FlamingoRenderTexture.Keys.HighlightShininessChannelEnabled, () => HighlightShininessChannel, () => HighlightShininessChannelIsThreeState);
      OnEndDisplayDataAdvancedBoolHelper<bool?, bool>(AdvancedField.HighlightShininessYChannelEnabled, FlamingoRenderTexture.Keys.HighlightShininessYChannelEnabled, () => HighlightShininessYChannel, () => HighlightShininessYChannelIsThreeState);
      OnEndDisplayDataAdvancedBoolHelper<bool?, bool>(AdvancedField.TransparencyChannelEnabled, FlamingoRenderTexture.Keys.TransparencyChannelEnabled, () => TransparencyChannel, () => TransparencyChannelIsThreeState);
      OnEndDisplayDataAdvancedBoolHelper<bool?, bool>(AdvancedField.TranslucencyChannelEnabled, FlamingoRenderTexture.Keys.TranslucencyChannelEnabled, () => TranslucencyChannel, () => TranslucencyChannelIsThreeState);
      OnEndDisplayDataAdvancedBoolHelper<bool?, bool>(AdvancedField.AttenuationChannelEnabled, FlamingoRenderTexture.Keys.AttenuationChannelEnabled, () => AttenuationChannel, () => AttenuationChannelIsThreeState);
    }

    private void InitializeOffsetAndRotation()
    {
      // The offset is read as a Point2f from the field's Size. When the field is missing or
      // invalid, both axes start at 0.
      var model_field = GetModelField(FlamingoRenderTexture.Keys.Offset);
      var formatted_offset = model_field == null || !IsValidModelField(model_field) ? new Point2f(0, 0) : model_field.Size;
      // The backing fields are assigned directly rather than through OffsetX and OffsetY, so the
      // model's values skip ToFlamingoUnits and SetFieldValue. That is why the change
      // notifications are raised by hand here.
      m_offset_x = formatted_offset.X;
      RaisePropertyChanged(() => OffsetX);
      // Both axes come from one field, so both varies captions follow the same Varies flag.
      OffsetXVariesText = model_field != null && model_field.Varies ? VariesString() : string.Empty;
      m_offset_y = formatted_offset.Y;
      RaisePropertyChanged(() => OffsetY);
      OffsetYVariesText = model_field != null && model_field.Varies ? VariesString() : string.Empty;

      model_field = GetModelField(FlamingoRenderTexture.Keys.Rotation);
      // Rotation, unlike the offset, goes through its property setter. An invalid field gives 0.
      Rotation = IsValidModelField(model_field) ? model_field.Float : 0;
      RotationVariesText = model_field != null && model_field.Varies ? VariesString() : string.Empty;
    }

    /// <summary>
    /// T1 and T2 only type the two property expressions. The three-state flag is true when the
    /// field varies. The value is null when the field varies, the field's bool when it is valid and
    /// uniform, and false when it is missing or invalid. The array slots are written directly, so
    /// neither setter runs, and both properties are announced afterwards.
    /// </summary>
    private void OnEndDisplayDataAdvancedBoolHelper<T1, T2>(AdvancedField field, string fieldName, Expression<Func<T1>> valueField, Expression<Func<T2>> threeStateField)
    {
      var model_field = GetModelField(fieldName);
      m_is_three_state[(int)field] = model_field != null && model_field.Varies;
      m_advanced_bool_values[(int)field] = model_field != null && IsValidModelField(model_field) ? model_field.Varies ? null : (bool?)model_field.Bool : false;

      RaisePropertyChanged(valueField);
      RaisePropertyChanged(threeStateField);
    }

    /// <summary>
    /// Held in Flamingo units. The getter converts with ToRhinoUnits on every read, and SetOffset
    /// converts edits back.
    /// </summary>
    private float m_offset_x = 0;
    public float OffsetX
    {
      get { return ToRhinoUnits(m_offset_x); }
      set { SetOffset(() => OffsetX, value, false); }
    }

    private string m_offset_x_varies_text = string.Empty;
    public string OffsetXVariesText
    {
      get { return m_offset_x_varies_text; }
      set { SetFieldValue(() => OffsetXVariesText, ref m_offset_x_varies_text, value); }
    }

    private float m_offset_y = 0;
    public float OffsetY
    {
      get { return ToRhinoUnits(m_offset_y); }
      set { SetOffset(() => OffsetY, value, true); }
    }

    private string m_offset_y_varies_text = string.Empty;
    public string OffsetYVariesText
    {
      get { return m_offset_y_varies_text; }
      set { SetFieldValue(() => OffsetYVariesText, ref m_offset_y_varies_text, value); }
    }

    /// <summary>
    /// Converts the edited axis to Flamingo units and keeps the other axis; for example, setting
    /// OffsetY to v yields (m_offset_x, ToFlamingoUnits(v)). The backing fields are updated first.
    /// SetFieldValue then receives a local copy of the old pair by ref, so anything it assigns
    /// lands in that local rather than in m_offset_x or m_offset_y, and the Offset key gets the
    /// whole Point2f.
    /// </summary>
    private void SetOffset<T>(Expression<Func<T>> property, float value, bool yDirection)
    {
      var flamingo_value = ToFlamingoUnits(value);
      var old_offset = new Point2f(m_offset_x, m_offset_y);
      var new_offset = new Point2f(yDirection ? m_offset_x : flamingo_value, yDirection ? flamingo_value : m_offset_y);
      m_offset_x = new_offset.X;
      m_offset_y = new_offset.Y;
      SetFieldValue(FlamingoRenderTexture.Keys.Offset, property, ref old_offset, new_offset);
      // Both axes are announced because one Point2f carries them, and the fields changed before
      // SetFieldValue ran.
      RaisePropertyChanged(() => OffsetX);
      RaisePropertyChanged(() => OffsetY);
    }

    private float m_rotation = 0f;
    public float Rotation
    {
      get { return m_rotation; }
      // float.MinValue and float.MaxValue as bounds leave rotation with no practical range limit
      // in the setter.
      set { SetFieldValue(FlamingoRenderTexture.Keys.Rotation, () => Rotation, ref m_rotation, value, float.MinValue, float.MaxValue); }
    }

    private string m_rotation_varies_text = string.Empty;
    public string RotationVariesText
    {
      get { return m_rotation_varies_text; }
      set { SetFieldValue(() => RotationVariesText, ref m_rotation_varies_text, value); }
    }
     
    /// <summary>
    /// Each member indexes both m_advanced_bool_values and m_is_three_state. Count must stay last
    /// because it sizes those arrays (eight entries), so a new channel goes before it.
    /// </summary>
    private enum AdvancedField
    {
      BaseColorChannelEnabled,
      HighlightColorChannelEnabled,
      HighlightIntensityChannelEnabled,
      HighlightShininessChannelEnabled,
      HighlightShininessYChannelEnabled,
      TransparencyChannelEnabled,
      TranslucencyChannelEnabled,
      AttenuationChannelEnabled,

      Count
    }

    /// <summary>
    /// A null entry means the field varies. False is also used when the field is missing or
    /// invalid.
    /// </summary>
    private readonly bool?[] m_advanced_bool_values = new bool?[(int)AdvancedField.Count];
    /// <summary>
    /// Parallel to m_advanced_bool_values. The helper sets an entry true exactly when its value
    /// entry is set to null.
    /// </summary>
    private readonly bool[] m_is_three_state = new bool[(int)AdvancedField.Count];
    private bool? GetBoolValue(AdvancedField field)
    {
      return m_advanced_bool_values[(int)field];
    }

    /// <summary>
    /// Passes the array element itself by ref, so SetFieldValue works on the slot together with the
    /// channel's key.
    /// </summary>
    private void SetBoolValue<T>(AdvancedField field, string fieldName, Expression<Func<T>> propertyExpression, bool? value)
    {
      SetFieldValue(fieldName, propertyExpression, ref m_advanced_bool_values[(int)field], value);
    }

    private bool GetIsThreeState(AdvancedField field)
    {
      return m_is_three_state[(int)field];
    }

    /// <summary>
    /// Unlike SetBoolValue, no model key is passed. The flag goes through SetProperty on its array
    /// slot.
    /// </summary>
    private void SetIsThreeState<T>(AdvancedField field, Expression<Func<T>> propertyExpression, bool value)
    {
      SetProperty(propertyExpression, value, ref m_is_three_state[(int)field]);
    }

    /// <summary>
    /// Every channel exposes this pair: a nullable flag and a three-state flag, both read from the
    /// same AdvancedField slot. A pair whose members used different enum entries would read one
    /// channel and write another.
    /// </summary>
    public bool? BaseColorChannel
    {
      get { return GetBoolValue(AdvancedField.BaseColorChannelEnabled); }
      set { SetBoolValue(AdvancedField.BaseColorChannelEnabled, FlamingoRenderTexture.Keys.BaseColorChannelEnabled, () => BaseColorChannel, value); }
    }

    public bool BaseColorChannelIsThreeState
    {
      get { return GetIsThreeState(AdvancedField.BaseColorChannelEnabled); }
      set { SetIsThreeState(AdvancedField.BaseColorChannelEnabled, () => BaseColorChannelIsThreeState, value); }
    }
    public bool? HighlightColorChannel
    {
      get { return GetBoolValue(AdvancedField.HighlightColorChannelEnabled); }
      set { SetBoolValue(AdvancedField.HighlightColorChannelEnabled, FlamingoRenderTexture.Keys.HighlightColorChannelEnabled, () => HighlightColorChannel, value); }
    }

    public bool HighlightColorChannelIsThreeState
    {
      get { return GetIsThreeState(AdvancedField.HighlightColorChannelEnabled); }
      set { SetIsThreeState(AdvancedField.HighlightColorChannelEnabled, () => HighlightColorChannelIsThreeState, value); }
    }

    public bool? HighlightIntensityChannel
    {
      get { return GetBoolValue(AdvancedField.HighlightIntensityChannelEnabled); }
      set { SetBoolValue(AdvancedField.HighlightIntensityChannelEnabled, FlamingoRenderTexture.Keys.HighlightIntensityChannelEnabled, () => HighlightIntensityChannel, value); }
    }

    public bool HighlightIntensityChannelIsThreeState
    {
      get { return GetIsThreeState(AdvancedField.HighlightIntensityChannelEnabled); }
      set { SetIsThreeState(AdvancedField.HighlightIntensityChannelEnabled, () => HighlightIntensityChannelIsThreeState, value); }
    }

    public bool? HighlightShininessChannel
    {
      get { return GetBoolValue(AdvancedField.HighlightShininessChannelEnabled); }
      set { SetBoolValue(AdvancedField.HighlightShininessChannelEnabled, FlamingoRenderTexture.Keys.HighlightShininessChannelEnabled, () => HighlightShininessChannel, value); }
    }

    public bool HighlightShininessChannelIsThreeState
    {
      get { return GetIsThreeState(AdvancedField.HighlightShininessChannelEnabled); }
      set { SetIsThreeState(AdvancedField.HighlightShininessChannelEnabled, () => HighlightShininessChannelIsThreeState, value); }
    }

    public bool? HighlightShininessYChannel
    {
      get { return GetBoolValue(AdvancedField.HighlightShininessYChannelEnabled); }
      set { SetBoolValue(AdvancedField.HighlightShininessYChannelEnabled, FlamingoRenderTexture.Keys.HighlightShininessYChannelEnabled, () => HighlightShininessYChannel, value); }
    }

    public bool HighlightShininessYChannelIsThreeState
    {
      get { return GetIsThreeState(AdvancedField.HighlightShininessYChannelEnabled); }
      set { SetIsThreeState(AdvancedField.HighlightShininessYChannelEnabled, () => HighlightShininessYChannelIsThreeState, value); }
    }

    public bool? TransparencyChannel
    {
      get { return GetBoolValue(AdvancedField.TransparencyChannelEnabled); }
      set { SetBoolValue(AdvancedField.TransparencyChannelEnabled, FlamingoRenderTexture.Keys.TransparencyChannelEnabled, () => TransparencyChannel, value); }
    }

    public bool TransparencyChannelIsThreeState
    {
      get { return GetIsThreeState(AdvancedField.TransparencyChannelEnabled); }
      set { SetIsThreeState(AdvancedField.TransparencyChannelEnabled, () => TransparencyChannelIsThreeState, value); }
    }

    public bool? TranslucencyChannel
    {
      get { return GetBoolValue(AdvancedField.TranslucencyChannelEnabled); }
      set { SetBoolValue(AdvancedField.TranslucencyChannelEnabled, FlamingoRenderTexture.Keys.TranslucencyChannelEnabled, () => TranslucencyChannel, value); }
    }

    public bool TranslucencyChannelIsThreeState
    {
      get { return GetIsThreeState(AdvancedField.TranslucencyChannelEnabled); }
      set { SetIsThreeState(AdvancedField.TranslucencyChannelEnabled, () => TranslucencyChannelIsThreeState, value); }
    }

    /// <summary>
    /// Last channel pair. Its enum member sits directly before Count in AdvancedField.
    /// </summary>
    public bool? AttenuationChannel
    {
      get { return GetBoolValue(AdvancedField.AttenuationChannelEnabled); }
      set { SetBoolValue(AdvancedField.AttenuationChannelEnabled, FlamingoRenderTexture.Keys.AttenuationChannelEnabled, () => AttenuationChannel, value); }
    }

    public bool AttenuationChannelIsThreeState
    {
      get { return GetIsThreeState(AdvancedField.AttenuationChannelEnabled); }
      set { SetIsThreeState(AdvancedField.AttenuationChannelEnabled, () => AttenuationChannelIsThreeState, value); }
    }
    
  }
}
