/*
 * Edits the Flamingo render settings of a document for a document properties page. The constructor
 * that takes a document loads values from the FlamingoDoc's Properties and RenderConstraints and
 * from the Rhino document's render settings. It loads them through the public setters, so clamping
 * and change notifications apply. OnApply writes every value back in the same grouping, and
 * OnDefaults reloads from a temporary document with the render constraints switched off and
 * zeroed. The time constraint is held as one millisecond count, Time, and is shown to the UI as
 * three integers through GetTime and SetTime.
 */
using System;
using Flamingo.ViewModel;
using Flamingo.UI;
using Rhino;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.ViewModels.DocumentProperties
{
    internal class RenderProperties : BaseViewModel
    {
        public RenderProperties()
        {
        }

        /// <summary>
        /// With a null doc, FlamingoDoc stays null and InitializeProperties returns at once.
        /// OnApply then writes nothing and returns true.
        /// </summary>
        public RenderProperties(RhinoDoc doc)
        {
            RhinoDoc = doc;
            FlamingoDoc = doc == null ? null : FlamingoDoc.FromRhinoDoc(doc);

            InitializeProperties(FlamingoDoc, useDefaults: false);
        }

        public RhinoDoc RhinoDoc { get; private set; }
        public FlamingoDoc FlamingoDoc { get; private set; }

        internal OptionsDialogPage OptionsDialogPage { get; set; }

        private bool m_use_materials = true;
        private bool m_use_object_color;

        private int m_glow_channel;

        private int m_reflective_bounces;
        private int m_refractive_bounces;

        private int m_indirect_bounces = 1;
        private bool m_use_hidden_lights;

        private float m_color_bleed;

        private bool m_monte_carlo_reflections;

        private bool m_use_time_constraint;
        private uint m_time;

        private bool m_use_pass_constraint;
        private int m_passes;

        /// <summary>
        /// Hidden lights are always read from this instance's RhinoDoc, and the constraint values
        /// from the FlamingoDoc property, not from doc. With useDefaults, the constraint values are
        /// replaced by false and zero instead of being read.
        /// </summary>
        private void InitializeProperties(FlamingoDoc doc, bool useDefaults)
        {
            if (doc == null)
                return;

            UseMaterials = doc.Properties.RenderMaterial;
            UseObjectColor = doc.Properties.RenderObjectColor;

            GlowChannel = doc.Properties.GlowChannel;

            ReflectiveBounces = doc.Properties.ReflectiveBounces;
            RefractiveBounces = doc.Properties.RefractiveBounces;
            IndirectBounces = doc.Properties.NumberOfIndirectBounces;

            UseHiddenLights = RhinoDoc.RenderSettings.UseHiddenLights;

            ColorBleed = doc.Properties.ColorBleed;

            MonteCarloReflections = doc.Properties.MonteCarloReflections;

            UseTimeConstraint = !useDefaults && FlamingoDoc.RenderConstraints.UseTimeConstraint;
            Time = useDefaults ? 0 : FlamingoDoc.RenderConstraints.Time;

            UsePassConstraint = !useDefaults && FlamingoDoc.RenderConstraints.UsePassConstraint;
            Passes = useDefaults ? 0 : FlamingoDoc.RenderConstraints.Passes;
        }

        /// <summary>
        /// Always returns true and validates nothing here; values were already clamped by the
        /// setters when they were entered.
        /// </summary>
        public bool OnApply()
        {
            if (FlamingoDoc == null)
                return true;

            FlamingoDoc.Properties.RenderMaterial = UseMaterials;
            FlamingoDoc.Properties.RenderObjectColor = UseObjectColor;

            FlamingoDoc.Properties.GlowChannel = GlowChannel;

            FlamingoDoc.Properties.ReflectiveBounces = ReflectiveBounces;
            FlamingoDoc.Properties.RefractiveBounces = RefractiveBounces;
            FlamingoDoc.Properties.NumberOfIndirectBounces = IndirectBounces;

            // Hidden lights are a Rhino render setting rather than a Flamingo property, so they
            // are written to RhinoDoc.
            RhinoDoc.RenderSettings.UseHiddenLights = UseHiddenLights;

            FlamingoDoc.Properties.ColorBleed = ColorBleed;

            FlamingoDoc.Properties.MonteCarloReflections = MonteCarloReflections;

            FlamingoDoc.RenderConstraints.UseTimeConstraint = UseTimeConstraint;
            FlamingoDoc.RenderConstraints.Time = Time;
            FlamingoDoc.RenderConstraints.UsePassConstraint = UsePassConstraint;
            FlamingoDoc.RenderConstraints.Passes = Passes;
            return true;
        }

        public void OnCancel()
        {
        }

        /// <summary>
        /// The temporary document only supplies values and is disposed right after. Nothing reaches
        /// the real document until OnApply runs.
        /// </summary>
        public void OnDefaults()
        {
            using (var doc = FlamingoDoc.CreateTemporaryDoc())
                InitializeProperties(doc, useDefaults: true);
        }

        public void OnHelp()
        {
            Flamingo.UI.Help.DisplayHelpForKey("Flamingo.Windows.UserControls.DocumentProperties.RenderPropertiesUserControl", "DocumentProperties/Render(Flamingo) page", this);
        }

        public Result RunScript(RhinoDoc doc, RunMode mode)
        {
            return Result.Success;
        }

        public bool UseMaterials
        {
            get { return m_use_materials; }
            set { SetProperty(() => UseMaterials, value, ref m_use_materials); }
        }

        public bool UseObjectColor
        {
            get { return m_use_object_color; }
            set { SetProperty(() => UseObjectColor, value, ref m_use_object_color); }
        }

        public int GlowChannel
        {
            get { return m_glow_channel; }
            set { SetProperty(() => GlowChannel, value, ref m_glow_channel); }
        }

        public int ReflectiveBounces
        {
            // Negative bounce counts are clamped to 0 on both read and write.
            get { return Math.Max(0, m_reflective_bounces); }
            set { SetProperty(() => ReflectiveBounces, Math.Max(0, value), ref m_reflective_bounces); }
        }

        public int RefractiveBounces
        {
            get { return Math.Max(0, m_refractive_bounces); }
            set { SetProperty(() => RefractiveBounces, Math.Max(0, value), ref m_refractive_bounces); }
        }

        public int IndirectBounces
        {
            // The setter stores a value from 1 to 4, so setting 7 stores 4 and setting 0 stores 1.
            // The getter clamps to the range 0 to 4.
            get { return Math.Max(0, Math.Min(4, m_indirect_bounces)); }
            set { SetProperty(() => IndirectBounces, Math.Max(1, Math.Min(4, value)), ref m_indirect_bounces); }
        }

        public bool UseHiddenLights
        {
            get { return m_use_hidden_lights; }
            set { SetProperty(() => UseHiddenLights, value, ref m_use_hidden_lights); }
        }

        public float ColorBleed
        {
            // Kept within MinColorBleed..MaxColorBleed, so setting 1.5 stores 1.0 and setting -0.2
            // stores 0.0.
            get { return Math.Max(MinColorBleed, Math.Min(MaxColorBleed, m_color_bleed)); }
            set { SetProperty(() => ColorBleed, Math.Max(MinColorBleed, Math.Min(MaxColorBleed, value)), ref m_color_bleed); }
        }

        public float MinColorBleed
        {
            get { return 0.0f; }
        }

        public float MaxColorBleed
        {
            get { return 1.0f; }
        }

        public bool MonteCarloReflections
        {
            get { return m_monte_carlo_reflections; }
            set { SetProperty(() => MonteCarloReflections, value, ref m_monte_carlo_reflections); }
        }

        public bool UseTimeConstraint
        {
            get { return m_use_time_constraint; }
            set { SetProperty(() => UseTimeConstraint, value, ref m_use_time_constraint); }
        }

        private enum TimeComponent
        {
            Hours,
            Minutes,
            Seconds
        }

        /// <summary>
        /// Held in milliseconds and private. Its setter raises change notifications for Hours,
        /// Minutes and Seconds, since all three are derived from it.
        /// </summary>
        private uint Time
        {
            get { return m_time; }
            set
            {
                if (m_time == value)
                    return;
                m_time = value;
                RaisePropertyChanged(() => Hours);
                RaisePropertyChanged(() => Minutes);
                RaisePropertyChanged(() => Seconds);
            }
        }

        /// <summary>
        /// Splits Time into parts with Convert.MillisecondsToTime and returns one of those parts,
        /// chosen by component; the Seconds case falls to default.
        /// </summary>
        private int GetTime(TimeComponent component)
        {
            int hours, minutes, seconds, ms;
            Convert.MillisecondsToTime(Time, out hours, out minutes, out seconds, out ms);
            switch (component)
            {
                case TimeComponent.Hours:
                    return minutes;
                case TimeComponent.Minutes:
                    return seconds;
                default:
                    return ms;
            }
        }

        /// <summary>
        /// Negative input becomes 0. The method reads the current parts of Time, folds hours into
        /// minutes as hours*24, replaces the part selected by component, and recombines everything
        /// into a millisecond count.
        /// </summary>
        private void SetTime(TimeComponent component, int value)
        {
            var val = Math.Max(0, value);

            int hours, minutes, seconds, ms;
            Convert.MillisecondsToTime(Time, out hours, out minutes, out seconds, out ms);

            minutes += hours*24;
            switch (component)
            {
                case TimeComponent.Hours:
                    minutes = val;
                    break;
                case TimeComponent.Minutes:
                    seconds = val;
                    break;
                case TimeComponent.Seconds:
                    ms = val;
                    break;
            }

            Time = (uint) (((minutes*3600) + (seconds*60) + ms)*1000);
        }

        /// <summary>
        /// The component properties raise no notification themselves. The Time setter raises all
        /// three whenever the stored millisecond count actually changes.
        /// </summary>
        public int Hours
        {
            get { return GetTime(TimeComponent.Hours); }
            set { SetTime(TimeComponent.Hours, value); }
        }

        public int Minutes
        {
            get { return GetTime(TimeComponent.Minutes); }
            set { SetTime(TimeComponent.Minutes, value); }
        }

        public int Seconds
        {
            get { return GetTime(TimeComponent.Seconds); }
            set { SetTime(TimeComponent.Seconds, value); }
        }

        public bool UsePassConstraint
        {
            get { return m_use_pass_constraint; }
            set { SetProperty(() => UsePassConstraint, value, ref m_use_pass_constraint); }
        }

        /// <summary>
        /// Stored as given, with no clamping, unlike the bounce and color bleed values.
        /// </summary>
        public int Passes
        {
            get { return m_passes; }
            set { SetProperty(() => Passes, value, ref m_passes); }
        }
    }
}
