/*
 * Backs the bump-texture panel of the material editor. It handles five bump patterns (sandpaper,
 * rubble, pyramid, wrinkled, marbled), and each has an on flag, a strength, a scale-lock flag and
 * an XYZ scale; pyramid also has a rotation. AddFieldKeys registers the material fields, and when
 * display data ends the handler copies each field into per-pattern arrays, marking fields that
 * vary as three-state or with a varies string. The public Bump* properties show only the slot
 * chosen by SelectedBumpPattern, so changing the selection or an on flag recomputes the enable
 * flags and re-raises their notifications. Setters write back through SetFieldValue, converting
 * units for scale and degrees to radians for rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
//
using Rhino.Geometry;
using Rhino.Render;
//
using Flamingo.DocObjects;
//

namespace Flamingo.ViewModel.MaterialEditor
{
    /// <summary>
    /// Holds one slot per bump pattern in each parallel array below, and m_selected_bump_pattern
    /// picks the slot: 0 Sandpaper, 1 Rubble, 2 Pyramid, 3 Wrinkled and 4 Marbled, as labeled in
    /// every switch.
    /// </summary>
    class TexturesViewModel : SimpleViewModel
    {
        /// <summary>
        /// All cached pattern state is rebuilt when display data ends, so the arrays hold only
        /// their default zeros and nulls until that event fires.
        /// </summary>
        public TexturesViewModel()
        {
            this.EndDisplayData += TexturesViewModelEndDisplayData;
        }

        /// <summary>
        /// Registers every field the panel reads or writes, with its data type. Each pattern gets a
        /// bool lock, a bool on flag, a float strength and a three-component scale, and only
        /// Pyramid adds a float rotation.
        /// </summary>
        protected override void AddFieldKeys()
        {
            base.AddFieldKeys();

            AddFieldKey(FlamingoRenderMaterial.Keys.SandpaperLockScaleAspectRatio, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.SandpaperOn, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.SandpaperStrength, ModelField.FieldDataType.Float);
            AddFieldKey(FlamingoRenderMaterial.Keys.SandpaperScale, ModelField.FieldDataType.Vector3F);

            AddFieldKey(FlamingoRenderMaterial.Keys.RubbleLockScaleAspectRatio, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.RubbleOn, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.RubbleStrength, ModelField.FieldDataType.Float);
            AddFieldKey(FlamingoRenderMaterial.Keys.RubbleScale, ModelField.FieldDataType.Vector3F);

            AddFieldKey(FlamingoRenderMaterial.Keys.WrinkledLockScaleAspectRatio, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.WrinkledOn, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.WrinkledStrength, ModelField.FieldDataType.Float);
            AddFieldKey(FlamingoRenderMaterial.Keys.WrinkledScale, ModelField.FieldDataType.Vector3F);

            AddFieldKey(FlamingoRenderMaterial.Keys.MarbledLockScaleAspectRatio, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.MarbledOn, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.MarbledStrength, ModelField.FieldDataType.Float);
            AddFieldKey(FlamingoRenderMaterial.Keys.MarbledScale, ModelField.FieldDataType.Vector3F);

            AddFieldKey(FlamingoRenderMaterial.Keys.PyramidLockScaleAspectRatio, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.PyramidOn, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderMaterial.Keys.PyramidStrength, ModelField.FieldDataType.Float);
            AddFieldKey(FlamingoRenderMaterial.Keys.PyramidRotation, ModelField.FieldDataType.Float);
            AddFieldKey(FlamingoRenderMaterial.Keys.PyramidScale, ModelField.FieldDataType.Vector3F);
        }

        /// <summary>
        /// Rebuilds the per-pattern arrays from the loaded fields, then raises notifications. Slots
        /// are chosen by (int)init.Pattern rather than by row position, so the row order of
        /// g_initialize_patterns does not decide the slot. A pattern whose value falls outside
        /// 0..PATTERN_COUNT-1 is skipped instead of overrunning the arrays.
        /// </summary>
        void TexturesViewModelEndDisplayData(List<RenderMaterial> contentList)
        {
            foreach (var init in g_initialize_patterns)
            {
                var index = (int)init.Pattern;
                if ((index < 0) || (index >= PATTERN_COUNT))
                    continue;

                var field = GetModelField(init.OnField);
                // On is null when the field is invalid or varies, and otherwise it is the field's
                // bool.
                m_on[index] = IsValidModelField(field) && (false == field.Varies) ? (bool?)field.Bool : null;
                // Three-state depends only on Varies, so an invalid field that does not vary gives
                // On null with IsThreeState false.
                m_on_is_three_state[index] = null != field && field.Varies;

                index = (int)init.Pattern;
                // Strength text is the varies string or empty, and strength falls back to 0 when
                // the field is invalid.
                SetFloatFieldHelper(init.StrengthField, index, m_strength_text, m_strength, 0);

                field = GetModelField(init.LockAspectRatioField);
                m_lock_aspect_ratio_is_three_state[index] = null != field && field.Varies;
                // A missing or invalid lock field defaults to locked (true), while an invalid On
                // field becomes null.
                m_lock_aspect_ratio[index] = IsValidModelField(field) ? field.Bool : true;

                field = GetModelField(init.ScaleField);
                m_scale_text[(int)init.Pattern] = null != field && field.Varies ? VariesString() : String.Empty;
                // An invalid scale falls back to (1, 1, 1), and one text string covers all three
                // axes.
                m_scales[index] = IsValidModelField(field) ? field.Point : new Point3f(1, 1, 1);
            }

            // The On getters read m_on, which is filled directly above without SetProperty, so
            // their notifications are raised by hand.
            RaisePropertyChanged(() => SandpaperOn);
            RaisePropertyChanged(() => SandpaperOnIsThreeState);

            RaisePropertyChanged(() => RubbleOn);
            RaisePropertyChanged(() => RubbleOnIsThreeState);

            RaisePropertyChanged(() => PyramidOn);
            RaisePropertyChanged(() => PyramidOnIsThreeState);

            RaisePropertyChanged(() => WrinkledOn);
            RaisePropertyChanged(() => WrinkledOnIsThreeState);

            RaisePropertyChanged(() => MarbledOn);
            RaisePropertyChanged(() => MarbledOnIsThreeState);

            // Rotation is read outside the loop because only Pyramid has one and InitializePattern
            // carries no rotation key. An invalid field gives 0 radians.
            var pyramidRotationField = GetModelField(FlamingoRenderMaterial.Keys.PyramidRotation);
            m_pyramid_rotation_text = null != pyramidRotationField && pyramidRotationField.Varies ? VariesString() : String.Empty;
            m_pyramid_rotation = IsValidModelField(pyramidRotationField) ? pyramidRotationField.Float : 0;

            // Order matters: the enable flags must be recomputed from the fresh On values before
            // RefreshPatternControls re-raises EnablePatternControls and the Bump* values.
            UpdateEnabledControls();
            RefreshPatternControls();
        }

        /// <summary>
        /// Return the material's texture slot keys unchanged.
        /// </summary>
        public string TextureSlotName0 { get { return FlamingoRenderMaterial.Keys.TextureSlot0; } }
        public string TextureSlotName1 { get { return FlamingoRenderMaterial.Keys.TextureSlot1; } }
        public string TextureSlotName2 { get { return FlamingoRenderMaterial.Keys.TextureSlot2; } }
        public string TextureSlotName3 { get { return FlamingoRenderMaterial.Keys.TextureSlot3; } }

        /// <summary>
        /// Fills one entry of a parallel text and value pair. A null key yields empty text and
        /// defaultValue without any lookup. Otherwise the text is the varies string when the field
        /// varies, and the value falls back to defaultValue when the field is invalid.
        /// </summary>
        void SetFloatFieldHelper(string fieldName, int index, string[] strings, float[] values, float defaultValue)
        {
            if (null == fieldName)
            {
                strings[index] = String.Empty;
                values[index] = defaultValue;
                return;
            }

            var field = GetModelField(fieldName);
            strings[index] = null != field && field.Varies ? VariesString() : String.Empty;
            values[index] = IsValidModelField(field) ? field.Float : defaultValue;
        }

        /// <summary>
        /// Re-raises every property whose getter depends on m_selected_bump_pattern or the
        /// per-pattern arrays. Call it after the selection or any array slot changes, or the view
        /// keeps showing stale numbers.
        /// </summary>
        void RefreshPatternControls()
        {
            RaisePropertyChanged(() => BumpStrength);
            RaisePropertyChanged(() => BumpStrengthText);

            RaisePropertyChanged(() => BumpRotation);
            RaisePropertyChanged(() => BumpRotationText);

            RaisePropertyChanged(() => BumpScaleX);
            RaisePropertyChanged(() => BumpScaleY);
            RaisePropertyChanged(() => BumpScaleZ);
            RaisePropertyChanged(() => BumpScaleXText);
            RaisePropertyChanged(() => BumpScaleYText);
            RaisePropertyChanged(() => BumpScaleZText);

            RaisePropertyChanged(() => EnablePatternControls);
            RaisePropertyChanged(() => EnableZScaleControls);
            RaisePropertyChanged(() => EnableRotationControls);

            RaisePropertyChanged(() => LockScaleAspectRatio);
            RaisePropertyChanged(() => LockScaleAspectRatioIsThreeState);
        }

        /// <summary>
        /// Derives the three enable flags from the selected pattern's On value. A null On counts as
        /// enabled, since only false disables. A selection outside the switch leaves patternOn
        /// false and disables everything. Example: Pyramid selected and on enables the pattern and
        /// rotation controls and disables the Z scale.
        /// </summary>
        public void UpdateEnabledControls()
        {
            var patternOn = (bool?)false;
            switch (m_selected_bump_pattern)
            {
                case 0: // Sandpaper
                    patternOn = SandpaperOn;
                    break;
                case 1: // Rubble
                    patternOn = RubbleOn;
                    break;
                case 3: // Wrinkled
                    patternOn = WrinkledOn;
                    break;
                case 4: // Marbled
                    patternOn = MarbledOn;
                    break;
                case 2: // Pyramid
                    patternOn = PyramidOn;
                    break;
                default:
                    break;
            }

            EnablePatternControls = false != patternOn;
            EnableRotationControls = EnablePatternControls && (m_selected_bump_pattern == 2);
            EnableZScaleControls = EnablePatternControls && (m_selected_bump_pattern != 2);
        }

        /// <summary>
        /// Changing the pattern swaps which array slot every Bump* property reads.
        /// </summary>
        public int SelectedBumpPattern
        {
            get { return m_selected_bump_pattern; }
            set
            {
                // A false return from SetProperty means the value did not change, so the recompute
                // and refresh are skipped.
                if (false == SetProperty(() => SelectedBumpPattern, value, ref m_selected_bump_pattern))
                    return;

                UpdateEnabledControls();
                RefreshPatternControls();
            }
        }

        /// <summary>
        /// Fixed formatting and limits for the scale inputs. ScaleMinimum is also the floor applied
        /// in SetBumpXyz and SetBumpXyzHelper.
        /// </summary>
        public int ScaleDecimalPlaces { get { return 7; } }
        public double ScaleDecimalIncrement { get { return 0.01; } }
        public float ScaleMinimum { get { return 0.0F; } }

        public bool EnablePatternControls
        {
            get { return m_enable_pattern_controls; }
            set { SetProperty(() => EnablePatternControls, value, ref m_enable_pattern_controls); }
        }
        public bool EnableZScaleControls
        {
            get { return m_enable_z_scale_controls; }
            set { SetProperty(() => EnableZScaleControls, value, ref m_enable_z_scale_controls); }
        }
        public bool EnableRotationControls
        {
            get { return m_enable_rotation_controls; }
            set { SetProperty(() => EnableRotationControls, value, ref m_enable_rotation_controls); }
        }

        /// <summary>
        /// Shows the varies string or empty for the selected pattern, and empty for a negative
        /// selection.
        /// </summary>
        public string BumpStrengthText
        {
            get { return (m_selected_bump_pattern >= 0) ? m_strength_text[m_selected_bump_pattern] : String.Empty; }
        }
        public float BumpStrength
        {
            // A negative selection reads Sandpaper's slot 0 rather than indexing below the array.
            get { return m_strength[(m_selected_bump_pattern < 0) ? 0 : m_selected_bump_pattern]; }
            set
            {
                if (m_selected_bump_pattern < 0)
                    return;

                // Negative input is clamped to 0 first, and SetFieldValue then gets the
                // Min0To1Value and Max0To1Value bounds. Each case writes the same slot
                // m_strength[m_selected_bump_pattern] but under a different material key.
                value = Math.Max(0.0F, value);
                switch (m_selected_bump_pattern)
                {
                    case 0: // Sandpaper
                        SetFieldValue(FlamingoRenderMaterial.Keys.SandpaperStrength, () => BumpStrength, ref m_strength[m_selected_bump_pattern], value, Min0To1Value, Max0To1Value);
                        break;
                    case 1: // Rubble
                        SetFieldValue(FlamingoRenderMaterial.Keys.RubbleStrength, () => BumpStrength, ref m_strength[m_selected_bump_pattern], value, Min0To1Value, Max0To1Value);
                        break;
                    case 3: // Wrinkled
                        SetFieldValue(FlamingoRenderMaterial.Keys.WrinkledStrength, () => BumpStrength, ref m_strength[m_selected_bump_pattern], value, Min0To1Value, Max0To1Value);
                        break;
                    case 4: // Marbled
                        SetFieldValue(FlamingoRenderMaterial.Keys.MarbledStrength, () => BumpStrength, ref m_strength[m_selected_bump_pattern], value, Min0To1Value, Max0To1Value);
                        break;
                    case 2: // Pyramid
                        SetFieldValue(FlamingoRenderMaterial.Keys.PyramidStrength, () => BumpStrength, ref m_strength[m_selected_bump_pattern], value, Min0To1Value, Max0To1Value);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only Pyramid has rotation text, so every other selection shows empty.
        /// </summary>
        public string BumpRotationText { get { return (m_selected_bump_pattern == 2) ? m_pyramid_rotation_text : String.Empty; } }
        public float BumpRotation
        {
            // Rotation is stored in radians and shown in degrees, so 0.5236 rad reads as about 30.
            get { return (m_selected_bump_pattern < 0.0F) ? 0.0F : Convert.RadianToDegree(m_pyramid_rotation); }
            set
            {
                if (m_selected_bump_pattern < 2)
                    return;

                // tolerance and validate is set by the UI

                var rad = Convert.DegreeToRadian(value);
                // The degree value is converted to radians and passed with bounds of -π and π.
                // Example: 90 becomes about 1.5708.
                SetFieldValue(FlamingoRenderMaterial.Keys.PyramidRotation, () => BumpRotation, ref m_pyramid_rotation, rad, -(float)Math.PI, (float)Math.PI);
            }
        }
        /// <summary>
        /// Degree limits for the view, equal to the radian bounds used by the BumpRotation setter.
        /// </summary>
        public float RotationMinimum { get { return -180.0F; } }
        public float RotationMaximum { get { return 180.0F; } }

        public bool? LockScaleAspectRatio
        {
            // Returns true for a negative selection, which matches the locked default the loader
            // uses for an invalid field.
            get { return (m_selected_bump_pattern >= 0) ? m_lock_aspect_ratio[m_selected_bump_pattern] : true; }
            set
            {
                if (m_selected_bump_pattern < 0)
                    return;

                switch (m_selected_bump_pattern)
                {
                    case 0: // Sandpaper
                        SetFieldValue(FlamingoRenderMaterial.Keys.SandpaperLockScaleAspectRatio, () => LockScaleAspectRatio, ref m_lock_aspect_ratio[m_selected_bump_pattern], value);
                        break;
                    case 1: // Rubble
                        SetFieldValue(FlamingoRenderMaterial.Keys.RubbleLockScaleAspectRatio, () => LockScaleAspectRatio, ref m_lock_aspect_ratio[m_selected_bump_pattern], value);
                        break;
                    case 3: // Wrinkled
                        SetFieldValue(FlamingoRenderMaterial.Keys.WrinkledLockScaleAspectRatio, () => LockScaleAspectRatio, ref m_lock_aspect_ratio[m_selected_bump_pattern], value);
                        break;
                    case 4: // Marbled
                        SetFieldValue(FlamingoRenderMaterial.Keys.MarbledLockScaleAspectRatio, () => LockScaleAspectRatio, ref m_lock_aspect_ratio[m_selected_bump_pattern], value);
                        break;
                    case 2: // Pyramid
                        SetFieldValue(FlamingoRenderMaterial.Keys.PyramidLockScaleAspectRatio, () => LockScaleAspectRatio, ref m_lock_aspect_ratio[m_selected_bump_pattern], value);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Reports whether the selected pattern's lock field varies, and false for a negative
        /// selection.
        /// </summary>
        public bool LockScaleAspectRatioIsThreeState
        {
            get { return m_selected_bump_pattern >= 0 && m_lock_aspect_ratio_is_three_state[m_selected_bump_pattern]; }
            set
            {
                if (m_selected_bump_pattern < 0)
                    return;

                SetProperty(() => LockScaleAspectRatioIsThreeState, value, ref m_lock_aspect_ratio_is_three_state[m_selected_bump_pattern]);
            }
        }

        /// <summary>
        /// Captures the current Y/X and Z/Y ratios of one pattern's scale, or 1 and 1 for a
        /// negative index. Example: scale (2, 4, 8) gives xy 2 and yz 2. The caller must rule out
        /// zero axes first, since an X or Y of 0 would divide by zero.
        /// </summary>
        private void ComputeScaleAspectRatios(int index, out float xy, out float yz)
        {
            xy = (index >= 0) ? (m_scales[index].Y / m_scales[index].X) : 1;
            yz = (index >= 0) ? (m_scales[index].Z / m_scales[index].Y) : 1;
        }

        /// <summary>
        /// Writes one axis of a pattern's scale and, when locked, rescales the other two to keep
        /// the old proportions. The ratios are taken before the edit, because afterwards they would
        /// already reflect the new value. The vector is written twice: first with only the edited
        /// axis changed, then with the axes derived from the ratios.
        /// </summary>
        void SetBumpXyzHelper(BumpXyz xyz, string fieldKey, int index, float value)
        {
            var xy = 1.0F;
            var yz = 1.0F;

            // The lock is applied only when it is definitely true. A mixed (null) or false lock
            // changes just the edited axis. A zero axis leaves the ratios undefined, so it also
            // changes just the edited axis.
            var scale = m_scales[index];
            var lockAspect = m_lock_aspect_ratio[index] == true && scale.X != 0 && scale.Y != 0 && scale.Z != 0;
            if (lockAspect)
            {
                ComputeScaleAspectRatios(index, out xy, out yz);
            }

            // Point3f is a struct, so newScale is a copy, and editing it leaves m_scales untouched
            // until SetFieldValue writes it back.
            var newScale = m_scales[index];
            // Clamped again after SetBumpXyz's unit conversion, so the edited axis never drops
            // below ScaleMinimum.
            var valueToSet = Math.Max(ScaleMinimum, value);

            switch (xyz)
            {
                case BumpXyz.X:
                    newScale.X = valueToSet;
                    SetFieldValue(fieldKey, () => BumpScaleX, ref m_scales[index], newScale);
                    break;
                case BumpXyz.Y:
                    newScale.Y = valueToSet;
                    SetFieldValue(fieldKey, () => BumpScaleY, ref m_scales[index], newScale);
                    break;
                default:
                    newScale.Z = valueToSet;
                    SetFieldValue(fieldKey, () => BumpScaleZ, ref m_scales[index], newScale);
                    break;
            }

            // we do want to aspect the scaling for X,Y,and Z even though we only set value in
            //       [Bump]ScaleX, [Bump]ScaleY, or [Bump]ScaleZ

            if (lockAspect)
            {
                // Each case derives the other two axes from the edited one through the saved
                // ratios. Example with scale (2, 4, 8), so xy 2 and yz 2: setting X to 3 gives Y 6
                // and Z 12; setting Y to 2 gives X 1 and Z 4; setting Z to 4 gives Y 2 and X 1.
                switch (xyz)
                {
                    case BumpXyz.X:
                        newScale.Y = newScale.X * xy;
                        newScale.Z = newScale.Y * yz;
                        break;
                    case BumpXyz.Y:
                        newScale.X = newScale.Y / xy;
                        newScale.Z = newScale.Y * yz;
                        break;
                    case BumpXyz.Z:
                        newScale.Y = newScale.Z / yz;
                        newScale.X = newScale.Y / xy;
                        break;
                }
            }

            // The second write stores the rescaled vector. When the lock is off, newScale is
            // unchanged since the first write, so the same vector is passed again.
            switch (xyz)
            {
                case BumpXyz.X:
                    SetFieldValue(fieldKey, () => BumpScaleX, ref m_scales[index], newScale);
                    break;
                case BumpXyz.Y:
                    SetFieldValue(fieldKey, () => BumpScaleY, ref m_scales[index], newScale);
                    break;
                default:
                    SetFieldValue(fieldKey, () => BumpScaleZ, ref m_scales[index], newScale);
                    break;
            }
        }

        /// <summary>
        /// Shared setter for the X, Y and Z properties. It ignores a negative selection and routes
        /// the value with the selected pattern's scale key. A selection outside 0..4 matches no
        /// case and changes nothing.
        /// </summary>
        private void SetBumpXyz(BumpXyz xyz, float value)
        {
            if (m_selected_bump_pattern < 0)
                return;

            if (value < ScaleMinimum) value = ScaleMinimum; // don't scale value to Rhino or Flamingo units here

            // Stored scales are in Flamingo units, and GetBumpXyz applies the reverse conversion
            // with ToRhinoUnits.
            value = ToFlamingoUnits(value);

            switch (m_selected_bump_pattern)
            {
                case 0: // Sandpaper
                    SetBumpXyzHelper(xyz, FlamingoRenderMaterial.Keys.SandpaperScale, m_selected_bump_pattern, value);
                    break;
                case 1: // Rubble
                    SetBumpXyzHelper(xyz, FlamingoRenderMaterial.Keys.RubbleScale, m_selected_bump_pattern, value);
                    break;
                case 3: // Wrinkled
                    SetBumpXyzHelper(xyz, FlamingoRenderMaterial.Keys.WrinkledScale, m_selected_bump_pattern, value);
                    break;
                case 4: // Marbled
                    SetBumpXyzHelper(xyz, FlamingoRenderMaterial.Keys.MarbledScale, m_selected_bump_pattern, value);
                    break;
                case 2: // Pyramid
                    SetBumpXyzHelper(xyz, FlamingoRenderMaterial.Keys.PyramidScale, m_selected_bump_pattern, value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads one axis of the selected pattern's scale and converts it back to Rhino units for
        /// display. A negative selection reads slot 0, and any axis other than X or Y reads Z.
        /// </summary>
        private float GetBumpXyz(BumpXyz xyz)
        {
            var index = m_selected_bump_pattern;
            if (index < 0) index = 0;

            var value = 0f;
            switch (xyz)
            {
                case BumpXyz.X:
                    value = m_scales[index].X;
                    break;
                case BumpXyz.Y:
                    value = m_scales[index].Y;
                    break;
                default:
                    value = m_scales[index].Z;
                    break;
            }

            value = ToRhinoUnits(value);
            return value;
        }

        public float BumpScaleX
        {
            get { return GetBumpXyz(BumpXyz.X); }
            set { SetBumpXyz(BumpXyz.X, value); }
        }
        public float BumpScaleY
        {
            get { return GetBumpXyz(BumpXyz.Y); }
            set { SetBumpXyz(BumpXyz.Y, value); }
        }
        public float BumpScaleZ
        {
            get { return GetBumpXyz(BumpXyz.Z); }
            set { SetBumpXyz(BumpXyz.Z, value); }
        }

        private string GetBumpXyzText()
        {
            return (m_selected_bump_pattern >= 0) ? m_scale_text[m_selected_bump_pattern] : String.Empty;
        }

        /// <summary>
        /// All three axes share one text because the varies flag covers the whole scale vector, not
        /// each component.
        /// </summary>
        public string BumpScaleXText { get { return GetBumpXyzText(); } }
        public string BumpScaleYText { get { return GetBumpXyzText(); } }
        public string BumpScaleZText { get { return GetBumpXyzText(); } }

        /// <summary>
        /// The IsThreeState properties below use the literal slots 0 to 4 in switch-label order.
        /// They agree with the On properties only while the enum's integer values equal those
        /// slots.
        /// </summary>
        public bool? SandpaperOn
        {
            get { return GetOnProperty(FlamingoMaterialBumpPatternType.Sandpaper); }
            set { SetOnProperty(FlamingoMaterialBumpPatternType.Sandpaper, FlamingoRenderMaterial.Keys.SandpaperOn, () => SandpaperOn, value); }
        }
        public bool SandpaperOnIsThreeState
        {
            get { return m_on_is_three_state[0]; }
            set { SetProperty(() => SandpaperOnIsThreeState, value, ref m_on_is_three_state[0]); }
        }
        public bool? RubbleOn
        {
            get { return GetOnProperty(FlamingoMaterialBumpPatternType.Rubble); }
            set { SetOnProperty(FlamingoMaterialBumpPatternType.Rubble, FlamingoRenderMaterial.Keys.RubbleOn, () => RubbleOn, value); }
        }
        public bool RubbleOnIsThreeState
        {
            get { return m_on_is_three_state[1]; }
            set { SetProperty(() => RubbleOnIsThreeState, value, ref m_on_is_three_state[1]); }
        }

        public bool? PyramidOn
        {
            get { return GetOnProperty(FlamingoMaterialBumpPatternType.Pyramid); }
            set { SetOnProperty(FlamingoMaterialBumpPatternType.Pyramid, FlamingoRenderMaterial.Keys.PyramidOn, () => PyramidOn, value); }
        }
        public bool PyramidOnIsThreeState
        {
            get { return m_on_is_three_state[2]; }
            set { SetProperty(() => PyramidOnIsThreeState, value, ref m_on_is_three_state[2]); }
        }

        public bool? WrinkledOn
        {
            get { return GetOnProperty(FlamingoMaterialBumpPatternType.Wrinkled); }
            set { SetOnProperty(FlamingoMaterialBumpPatternType.Wrinkled, FlamingoRenderMaterial.Keys.WrinkledOn, () => WrinkledOn, value); }
        }
        public bool WrinkledOnIsThreeState
        {
            get { return m_on_is_three_state[3]; }
            set { SetProperty(() => WrinkledOnIsThreeState, value, ref m_on_is_three_state[3]); }
        }

        public bool? MarbledOn
        {
            get { return GetOnProperty(FlamingoMaterialBumpPatternType.Marbled); }
            set { SetOnProperty(FlamingoMaterialBumpPatternType.Marbled, FlamingoRenderMaterial.Keys.MarbledOn, () => MarbledOn, value); }
        }
        public bool MarbledOnIsThreeState
        {
            get { return m_on_is_three_state[4]; }
            set { SetProperty(() => MarbledOnIsThreeState, value, ref m_on_is_three_state[4]); }
        }

        bool? GetOnProperty(FlamingoMaterialBumpPatternType pattern)
        {
            return m_on[(int)pattern];
        }

        /// <summary>
        /// Writes the field and the cached m_on slot, then recomputes the enable flags and
        /// re-raises the Bump* properties, since turning the selected pattern on or off changes
        /// whether its controls are enabled.
        /// </summary>
        void SetOnProperty<T>(FlamingoMaterialBumpPatternType pattern, string fieldKey, Expression<Func<T>> propertyExpression, bool? value)
        {
            SetFieldValue(fieldKey, (Expression<Func<T>>)propertyExpression, ref m_on[(int)pattern], value);
            UpdateEnabledControls();
            RefreshPatternControls();
        }

        /// <summary>
        /// Selected pattern slot, starting at 0 (Sandpaper). It indexes every per-pattern array,
        /// and the accessors check it for negative values.
        /// </summary>
        int m_selected_bump_pattern = 0;

        bool m_enable_pattern_controls;
        bool m_enable_z_scale_controls;
        bool m_enable_rotation_controls;

        /// <summary>
        /// Pyramid rotation lives outside the arrays because only one pattern has it, and its value
        /// is in radians.
        /// </summary>
        string m_pyramid_rotation_text = String.Empty;
        float m_pyramid_rotation;

        /// <summary>
        /// Each array below holds one entry per pattern, indexed by the same slot number as
        /// m_selected_bump_pattern.
        /// </summary>
        const int PATTERN_COUNT = 5; // = # of cases in "switch (m_selected_bump_pattern)"
        float[] m_strength = new float[PATTERN_COUNT];
        string[] m_strength_text = new string[PATTERN_COUNT];

        /// <summary>
        /// Lock is bool? so that the LockScaleAspectRatio setter can pass a null from the view,
        /// while the loader fills it with true or false.
        /// </summary>
        readonly bool?[] m_lock_aspect_ratio = new bool?[PATTERN_COUNT];
        readonly bool[] m_lock_aspect_ratio_is_three_state = new bool[PATTERN_COUNT];
        /// <summary>
        /// Scales are held in Flamingo units, not the Rhino units the Bump* properties show.
        /// </summary>
        readonly Point3f[] m_scales = new Point3f[PATTERN_COUNT];
        readonly string[] m_scale_text = new string[PATTERN_COUNT];

        /// <summary>
        /// Null means the pattern's On field was invalid or varied when loaded.
        /// </summary>
        readonly bool?[] m_on = new bool?[PATTERN_COUNT];
        readonly bool[] m_on_is_three_state = new bool[PATTERN_COUNT];
        
        /// <summary>
        /// One row per pattern, pairing it with the material keys the loader reads for it. There is
        /// no rotation key, so Pyramid's rotation is loaded separately.
        /// </summary>
        class InitializePattern
        {
            public FlamingoMaterialBumpPatternType Pattern { get; set; }
            public string OnField { get; set; }
            public string StrengthField { get; set; }
            public string LockAspectRatioField { get; set; }
            public string ScaleField { get; set; }
        }

        /// <summary>
        /// The rows follow slot order 0 to 4, but the loader indexes by Pattern, so reordering rows
        /// would not move any slot.
        /// </summary>
        static readonly InitializePattern[] g_initialize_patterns = new InitializePattern[]
        {
            new InitializePattern { Pattern = FlamingoMaterialBumpPatternType.Sandpaper, OnField = FlamingoRenderMaterial.Keys.SandpaperOn, StrengthField = FlamingoRenderMaterial.Keys.SandpaperStrength, LockAspectRatioField = FlamingoRenderMaterial.Keys.SandpaperLockScaleAspectRatio, ScaleField = FlamingoRenderMaterial.Keys.SandpaperScale },
            new InitializePattern { Pattern = FlamingoMaterialBumpPatternType.Rubble, OnField = FlamingoRenderMaterial.Keys.RubbleOn, StrengthField = FlamingoRenderMaterial.Keys.RubbleStrength, LockAspectRatioField = FlamingoRenderMaterial.Keys.RubbleLockScaleAspectRatio, ScaleField = FlamingoRenderMaterial.Keys.RubbleScale },
            new InitializePattern { Pattern = FlamingoMaterialBumpPatternType.Pyramid, OnField = FlamingoRenderMaterial.Keys.PyramidOn, StrengthField = FlamingoRenderMaterial.Keys.PyramidStrength, LockAspectRatioField = FlamingoRenderMaterial.Keys.PyramidLockScaleAspectRatio, ScaleField = FlamingoRenderMaterial.Keys.PyramidScale },
            new InitializePattern { Pattern = FlamingoMaterialBumpPatternType.Wrinkled, OnField = FlamingoRenderMaterial.Keys.WrinkledOn, StrengthField = FlamingoRenderMaterial.Keys.WrinkledStrength, LockAspectRatioField = FlamingoRenderMaterial.Keys.WrinkledLockScaleAspectRatio, ScaleField = FlamingoRenderMaterial.Keys.WrinkledScale },
            new InitializePattern { Pattern = FlamingoMaterialBumpPatternType.Marbled, OnField = FlamingoRenderMaterial.Keys.MarbledOn, StrengthField = FlamingoRenderMaterial.Keys.MarbledStrength, LockAspectRatioField = FlamingoRenderMaterial.Keys.MarbledLockScaleAspectRatio, ScaleField = FlamingoRenderMaterial.Keys.MarbledScale }
        };

        // this enumeration is used by SetBumpXyz, GetBumpXyz, & SetBumpXyzHelper

        enum BumpXyz
        {
            X,
            Y,
            Z
        }
    }
}
