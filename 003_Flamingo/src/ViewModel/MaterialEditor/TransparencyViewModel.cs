/*
 * Exposes a render material's transparency, translucency, scattering, attenuation, dispersion,
 * saturation, glow and blurry-transparency settings as bindable properties. AddFieldKeys registers
 * each material key with its data type. When EndDisplayData fires for the edited materials,
 * OnEndDisplayData reads each model field back, shows a "varies" text where the materials
 * disagree, and seeds the backing fields. Float setters send values through SetFieldValue with
 * their key and the Min0To1Value/Max0To1Value bounds, and the getters clamp to the same bounds.
 * Derived state follows from the edits: Transparency toggles EnableTransparencyControls,
 * BlurryTransparency toggles EnableBlurryControls, and assigning GlowText recomputes
 * SelfLuminanceText.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Rhino.Render;

namespace Flamingo.ViewModel.MaterialEditor
{

    internal class TransparencyViewModel : SimpleViewModel
    {
        private string m_transparency_text = string.Empty;
        private string m_translucency_text = string.Empty;
        private string m_scattering_text = string.Empty;
        private string m_attenuation_text = string.Empty;
        private string m_dispersion_text = string.Empty;
        private string m_disp_saturation_text = string.Empty;
        private string m_glow_text = string.Empty;
        /// <summary>
        /// Holds the unformatted pattern until the GlowText setter replaces it with a formatted
        /// luminance.
        /// </summary>
        private string m_self_luminance_text = "{0} cd/m^2";

        private float m_transparency = 0.0f;
        private float m_translucency = 0.0f;
        private float m_scattering = 0.0f;
        private float m_attenuation = 0.0f;
        private float m_dispersion = 0.0f;
        private float m_disp_saturation = 0.0f;
        private float m_glow = 0.0f;
        /// <summary>
        /// Nullable so that null can stand for a mixed value when the selected materials disagree
        /// on blurry transparency.
        /// </summary>
        private bool? m_blurry_transparency = false;
        /// <summary>
        /// True only while the loaded materials differ on blurry transparency, which lets the bound
        /// checkbox show the null state.
        /// </summary>
        private bool m_blurry_transparency_is_three_state = false;
        private bool m_enable_transparency_controls = false;
        private bool m_enable_blurry_controls = false;

        public TransparencyViewModel()
        {
            // The EndDisplayData subscription reloads every property after each display pass. The
            // PropertyChanged subscription keeps the enable flag in step with Transparency.
            EndDisplayData += OnEndDisplayData;
            PropertyChanged += OnPropertyChanged;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is taken from the lambda so that a rename stays in sync. The handler sees
            // every property change and acts only on Transparency.
            var p = NotificationObject.ExtractPropertyName(() => this.Transparency);
            if (p.Equals(e.PropertyName, StringComparison.Ordinal))
            {
                SetEnableTransparencyControls();
            }
        }
        protected override void AddFieldKeys()
        {
            // The base keys are registered first, and this class's keys are added after them.
            base.AddFieldKeys();

            // The Float and Bool types given here must match the Float and Bool accessors that
            // OnEndDisplayData reads back.
            AddFieldKey(FlamingoRenderMaterial.Keys.Transparency, ModelField.FieldDataType.Float, string.Empty);
            AddFieldKey(FlamingoRenderMaterial.Keys.Translucency, ModelField.FieldDataType.Float, string.Empty);
            AddFieldKey(FlamingoRenderMaterial.Keys.Scattering, ModelField.FieldDataType.Float, string.Empty);
            AddFieldKey(FlamingoRenderMaterial.Keys.Attenuation, ModelField.FieldDataType.Float, string.Empty);
            AddFieldKey(FlamingoRenderMaterial.Keys.Dispersion, ModelField.FieldDataType.Float, string.Empty);
            AddFieldKey(FlamingoRenderMaterial.Keys.DispSaturation, ModelField.FieldDataType.Float, string.Empty);

            AddFieldKey(FlamingoRenderMaterial.Keys.Glow, ModelField.FieldDataType.Float, string.Empty);

            AddFieldKey(FlamingoRenderMaterial.Keys.BlurryTransparency, ModelField.FieldDataType.Bool, string.Empty);
        }

        /// <summary>
        /// Each block follows the same pattern: fetch the field, set the text to VariesString()
        /// when the field exists and varies, then seed the value. A field that fails
        /// IsValidModelField falls back to 0 (or null for the bool).
        /// </summary>
        private void OnEndDisplayData(List<RenderMaterial> contentList)
        {
            #region Transparency
            var modelField = GetModelField(FlamingoRenderMaterial.Keys.Transparency);
            // The null check guards the Varies access. A missing field yields an empty text rather
            // than an exception.
            TransparencyText = modelField != null && modelField.Varies ? VariesString() : string.Empty;
            SetInitialPropertyValue(() => Transparency, ref m_transparency, IsValidModelField(modelField) ? modelField.Float : 0.0f);
            #endregion
            #region Translucency
            modelField = GetModelField(FlamingoRenderMaterial.Keys.Translucency);
            TranslucencyText = modelField != null && modelField.Varies ? VariesString() : string.Empty;
            SetInitialPropertyValue(() => Translucency, ref m_translucency, IsValidModelField(modelField) ? modelField.Float : 0.0f);
            #endregion
            #region Scattering
            modelField = GetModelField(FlamingoRenderMaterial.Keys.Scattering);
            ScatteringText = modelField != null && modelField.Varies ? VariesString() : string.Empty;
            SetInitialPropertyValue(() => Scattering, ref m_scattering, IsValidModelField(modelField) ? modelField.Float : 0.0f);
            #endregion
            #region Attenuation
            modelField = GetModelField(FlamingoRenderMaterial.Keys.Attenuation);
            AttenuationText = modelField != null && modelField.Varies ? VariesString() : string.Empty;
            SetInitialPropertyValue(() => Attenuation, ref m_attenuation, IsValidModelField(modelField) ? modelField.Float : 0.0f);
            #endregion
            #region Dispersion
            modelField = GetModelField(FlamingoRenderMaterial.Keys.Dispersion);
            DispersionText = modelField != null && modelField.Varies ? VariesString() : string.Empty;
            SetInitialPropertyValue(() => Dispersion, ref m_dispersion, IsValidModelField(modelField) ? modelField.Float : 0.0f);
            #endregion
            #region Saturation
            modelField = GetModelField(FlamingoRenderMaterial.Keys.DispSaturation);
            DispSaturationText = modelField != null && modelField.Varies ? VariesString() : string.Empty;
            SetInitialPropertyValue(() => DispSaturation, ref m_disp_saturation, IsValidModelField(modelField) ? modelField.Float : 0.0f);
            #endregion
            #region Blurry Transparency
            modelField = GetModelField(FlamingoRenderMaterial.Keys.BlurryTransparency);
            // Only a field that exists and varies turns on three-state display. A missing field
            // leaves a plain two-state checkbox.
            BlurryTransparencyIsThreeState = modelField != null && modelField.Varies;
            // && binds tighter than ?:, so the value is Bool only when the field is valid and
            // uniform. For example, one blurry and one sharp material give Varies true, which
            // seeds null.
            SetInitialPropertyValue(() => BlurryTransparency, ref m_blurry_transparency, IsValidModelField(modelField)
                && !modelField.Varies ? modelField.Bool : (bool?)null);
            #endregion
            #region Glow
            modelField = GetModelField(FlamingoRenderMaterial.Keys.Glow);
            // Glow is seeded before GlowText on purpose. The GlowText setter reads Glow to compute
            // the luminance, so reversing these two lines would format the previous glow.
            SetInitialPropertyValue(() => Glow, ref m_glow, IsValidModelField(modelField) ? modelField.Float : 0.0f);
            GlowText = modelField != null && modelField.Varies ? VariesString() : string.Empty;
            #endregion
        }

        public float Transparency
        {
            // Reads are clamped into [Min0To1Value, Max0To1Value], so a stored value above the
            // maximum reads back as the maximum. The same pattern applies to every float property
            // below.
            get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_transparency)); }
            set { SetFieldValue(FlamingoRenderMaterial.Keys.Transparency, () => Transparency, ref m_transparency, value, Min0To1Value, Max0To1Value); }
        }

        public string TransparencyText
        {
            get { return m_transparency_text; }
            set { SetFieldValue(() => TransparencyText, ref m_transparency_text, value); }
        }

        public bool EnableTransparencyControls
        {
            get { return m_enable_transparency_controls; }
            set { SetProperty(() => EnableTransparencyControls, value, ref m_enable_transparency_controls); }
        }
        private void SetEnableTransparencyControls()
        {
            // Reads through the clamped getter. A transparency of exactly the minimum, or anything
            // at or below 0, disables the dependent controls.
            EnableTransparencyControls = Transparency > 0;
        }

        public float Translucency
        {
            get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_translucency)); }
            set { SetFieldValue(FlamingoRenderMaterial.Keys.Translucency, () => Translucency, ref m_translucency, value, Min0To1Value, Max0To1Value); }
        }

        public string TranslucencyText
        {
            get { return m_translucency_text; }
            set { SetFieldValue(() => TranslucencyText, ref m_translucency_text, value); }
        }

        public float Scattering
        {
            get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_scattering)); }
            set { SetFieldValue(FlamingoRenderMaterial.Keys.Scattering, () => Scattering, ref m_scattering, value, Min0To1Value, Max0To1Value); }
        }

        public string ScatteringText
        {
            get { return m_scattering_text; }
            set { SetFieldValue(() => ScatteringText, ref m_scattering_text, value); }
        }

        public float Attenuation
        {
            get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_attenuation)); }
            set { SetFieldValue(FlamingoRenderMaterial.Keys.Attenuation, () => Attenuation, ref m_attenuation, value, Min0To1Value, Max0To1Value); }
        }

        public string AttenuationText
        {
            get { return m_attenuation_text; }
            set { SetFieldValue(() => AttenuationText, ref m_attenuation_text, value); }
        }

        public float Dispersion
        {
            get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_dispersion)); }
            set { SetFieldValue(FlamingoRenderMaterial.Keys.Dispersion, () => Dispersion, ref m_dispersion, value, Min0To1Value, Max0To1Value); }
        }

        public string DispersionText
        {
            get { return m_dispersion_text; }
            set { SetFieldValue(() => DispersionText, ref m_dispersion_text, value); }
        }


        public float DispSaturation
        {
            get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_disp_saturation)); }
            set { SetFieldValue(FlamingoRenderMaterial.Keys.DispSaturation, () => DispSaturation, ref m_disp_saturation, value, Min0To1Value, Max0To1Value); }
        }

        public string DispSaturationText
        {
            get { return m_disp_saturation_text; }
            set { SetFieldValue(() => DispSaturationText, ref m_disp_saturation_text, value); }
        }

        public float Glow
        {
            get { return Math.Max(Min0To1Value, Math.Min(Max0To1Value, m_glow)); }
            set { SetFieldValue(FlamingoRenderMaterial.Keys.Glow, () => Glow, ref m_glow, value, Min0To1Value, Max0To1Value); }
        }

        public string GlowText
        {
            get { return m_glow_text; }
            set
            {
                // The text is stored first. The luminance then comes from the current clamped
                // Glow, not from the text value.
                SetFieldValue(() => GlowText, ref m_glow_text, value);
                var luminance = Glow;
                // Luminance is glow to the fourth power times 200000. For example, Glow 0.5 gives
                // 0.0625 × 200000 = 12500, shown as "12500 cd/m^2", and Glow 1 gives 200000.
                luminance = luminance * luminance * luminance * luminance * 200000;
                // This runs only when GlowText is assigned. Setting Glow alone leaves
                // SelfLuminanceText as it was.
                SelfLuminanceText = string.Format("{0} cd/m^2", luminance);
            }
        }

        public string SelfLuminanceText
        {
            get { return m_self_luminance_text; }
            set { SetProperty(() => SelfLuminanceText, value, ref m_self_luminance_text); }
        }

        public bool? BlurryTransparency
        {
            get { return m_blurry_transparency; }
            set
            {
                SetFieldValue(FlamingoRenderMaterial.Keys.BlurryTransparency, () => BlurryTransparency, ref m_blurry_transparency, value);
                // Only an explicit true enables the blurry controls. Both false and null (mixed
                // materials) leave them disabled.
                EnableBlurryControls = BlurryTransparency == true && BlurryTransparency.HasValue;
            }
        }

        /// <summary>
        /// Set by OnEndDisplayData from the Varies flag of the blurry transparency field.
        /// </summary>
        public bool BlurryTransparencyIsThreeState
        {
            get { return m_blurry_transparency_is_three_state; }
            set { SetProperty(() => BlurryTransparencyIsThreeState, value, ref m_blurry_transparency_is_three_state); }
        }

        public bool EnableBlurryControls
        {
            get { return m_enable_blurry_controls; }
            set { SetProperty(() => EnableBlurryControls, value, ref m_enable_blurry_controls); }
        }

    }
}
