/*
 * A bindable view model for a render environment's gradient background: three colors, a color
 * mode, an angles-from-view flag and three gradient angles. Property setters write through
 * SetFieldValue under FlamingoRenderEnvironment keys. OnEndDisplayData reads every field back,
 * falling back to Color.Empty or 0 for invalid fields, shows a varies string where the selected
 * contents disagree, and re-raises the derived enable flags. The angles button and the active-view
 * handler both take altitude angles from the active perspective viewport, but only the button
 * writes them into the gradient angles. Swapping colors happens only when both colors are present
 * and uniform.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using Flamingo.UI;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI;
using Rhino.UI.Controls;
using Command=Rhino.Commands.Command;
using SystemColors = System.Drawing.SystemColors;
using Localization = Rhino.UI.Localization;
using MessageBox = System.Windows.MessageBox;

namespace Flamingo.ViewModel.Environment
{
    /// <summary>
    /// Edits RenderEnvironment contents through the FlamingoRenderEnvironment field keys registered
    /// in AddFieldKeys; backing fields hold the displayed state between refreshes.
    /// </summary>
    class ColorGradient : BaseContentViewModel<RenderEnvironment, FlamingoRenderEnvironment>
    {
        public ColorGradient()
        {
            // The static RhinoView.SetActive event is hooked only outside design mode, so a
            // designer-hosted instance never touches Rhino's view events.
            if (!InDesignMode)
            {
                RhinoView.SetActive += RhinoViewSetActive;
            }

            // EndDisplayData is hooked unconditionally, so the refresh from the model runs in
            // design mode as well.
            EndDisplayData += OnEndDisplayData;
        }

        /// <summary>
        /// Registers the eight keys this view model reads and writes, each with its storage type:
        /// colors as Color, the mode as Integer, the flag as Bool and the three angles as Float.
        /// </summary>
        protected override void AddFieldKeys()
        {
            AddFieldKey(FlamingoRenderEnvironment.Keys.TopColor, ModelField.FieldDataType.Color);
            AddFieldKey(FlamingoRenderEnvironment.Keys.MiddleColor, ModelField.FieldDataType.Color);
            AddFieldKey(FlamingoRenderEnvironment.Keys.Color, ModelField.FieldDataType.Color);
            AddFieldKey(FlamingoRenderEnvironment.Keys.ColorMode, ModelField.FieldDataType.Integer);
            AddFieldKey(FlamingoRenderEnvironment.Keys.ColorAnglesFromView, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderEnvironment.Keys.TopGradientAngle, ModelField.FieldDataType.Float);
            AddFieldKey(FlamingoRenderEnvironment.Keys.MiddleGradientAngle, ModelField.FieldDataType.Float);
            AddFieldKey(FlamingoRenderEnvironment.Keys.BottomGradientAngle, ModelField.FieldDataType.Float);
        }

        /// <summary>
        /// Pulls each field from the model into its backing field and varies text. It uses
        /// SetInitialPropertyValue rather than the public setters, so refreshing the display writes
        /// nothing back to the environment.
        /// </summary>
        void OnEndDisplayData(List<RenderEnvironment> content_list)
        {
            var top_color = GetModelField(FlamingoRenderEnvironment.Keys.TopColor);

            // FromArgb(255, …) forces full opacity, so a stored color with alpha 0 shows as
            // opaque. An invalid field yields Color.Empty, which the TopColor getter turns into
            // ButtonFace.
            SetInitialPropertyValue(() => TopColor, ref m_top_color, IsValidModelField(top_color)
                ? Color.FromArgb(255, top_color.Color)
                : Color.Empty);

            // A missing field gives an empty string rather than the varies text; the text appears
            // only when the field exists and its values differ across the selection.
            TopColorText = null != top_color && top_color.Varies ? VariesString() : string.Empty;

            var middle_color = GetModelField(FlamingoRenderEnvironment.Keys.MiddleColor);

            SetInitialPropertyValue(() => MiddleColor, ref m_middle_color, IsValidModelField(middle_color)
                ? Color.FromArgb(255, middle_color.Color)
                : Color.Empty);

            MiddleColorText = null != middle_color && middle_color.Varies ? VariesString() : string.Empty;

            var color = GetModelField(FlamingoRenderEnvironment.Keys.Color);

            SetInitialPropertyValue(() => Color, ref m_color, IsValidModelField(color)
                ? Color.FromArgb(255, color.Color)
                : Color.Empty);

            ColorText = null != color && color.Varies ? VariesString() : string.Empty;

            var angles_from_view = GetModelField(FlamingoRenderEnvironment.Keys.ColorAnglesFromView);
            // The checkbox becomes three-state only while the selection disagrees, so a user
            // cannot pick the indeterminate state otherwise.
            ColorAnglesFromViewThreeState = null != angles_from_view && angles_from_view.Varies;

            // A missing field falls back to true, matching the backing field's default. Varying
            // values map to null, the indeterminate state, which also leaves EnableAngleControls
            // true when the mode allows angles.
            if (null == angles_from_view)
            {
                ColorAnglesFromView = true;
            }
            else if (angles_from_view.Varies)
            {
                ColorAnglesFromView = null; // varies
            }
            else
            {
                ColorAnglesFromView = angles_from_view.Bool;
            }

            var top_angle = GetModelField(FlamingoRenderEnvironment.Keys.TopGradientAngle);

            // An invalid angle field shows as 0 rather than the default top angle used by the
            // field initializer.
            SetInitialPropertyValue(() => TopGradientAngle, ref m_top_gradient_angle, IsValidModelField(top_angle)
                ? top_angle?.Float ?? 0.0f // top_angle not null because of IsValidModelField test
                : 0.0f);

            TopGradientAngleVariesText = null != top_angle && top_angle.Varies ? VariesString() : string.Empty;

            var middle_angle = GetModelField(FlamingoRenderEnvironment.Keys.MiddleGradientAngle);

            SetInitialPropertyValue(() => MiddleGradientAngle, ref m_middle_gradient_angle,
                IsValidModelField(middle_angle)
                ? middle_angle?.Float ?? 0.0f // middle_angle not null because of IsValidModelField test
                : 0.0f);

            MiddleGradientAngleVariesText = null != middle_angle && middle_angle.Varies ? VariesString() : string.Empty;

            var bottom_angle = GetModelField(FlamingoRenderEnvironment.Keys.BottomGradientAngle);

            SetInitialPropertyValue(() => BottomGradientAngle, ref m_bottom_gradient_angle,
                IsValidModelField(bottom_angle)
                ? bottom_angle?.Float ?? 0.0f // bottom angle not null because of IsValidModelField test
                : 0.0f);

            BottomGradientAngleVariesText = null != bottom_angle && bottom_angle.Varies ? VariesString() : string.Empty;

            var color_mode = GetModelField(FlamingoRenderEnvironment.Keys.ColorMode);

            // A missing or varying mode is stored as -1 directly, bypassing the ColorType setter,
            // so nothing is written to the model. The dependent properties are then notified by
            // hand. For example, Int 2 enables both extra colors and labels the last swatch
            // "Bottom:".
            m_color_type = null != color_mode && !color_mode.Varies ? color_mode.Int : -1;
            RaisePropertyChanged(() => ColorType);
            RaisePropertyChanged(() => EnableAngleControls);
            RaisePropertyChanged(() => EnableAnglesFromView);
            RaisePropertyChanged(() => EnableSecondColor);
            RaisePropertyChanged(() => EnableThirdColor);
            RaisePropertyChanged(() => BottomLabelText);
        }

        /// <summary>
        /// Shows a modal message box with an OK button and an exclamation icon, titled with the
        /// localized error caption.
        /// </summary>
        protected void CalculateViewportError(string message)
        {
            MessageBox.Show(message,
                Localization.LocalizeString("Calculate View Angles Error", 52),
                MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Walks document, view, viewport and projection in turn; the first failure reports an
        /// error and returns with nothing changed. Parallel viewports are rejected because the
        /// angles are computed only for perspective views.
        /// </summary>
        public void AnglesFromViewButtonClicked()
        {
            var doc = RhinoDoc.ActiveDoc;

            if (null == doc)
            {
                CalculateViewportError(Localization.LocalizeString("No active Rhino document found", 53));
                return;
            }

            var view = doc.Views.ActiveView;

            if (null == view)
            {
                CalculateViewportError(Localization.LocalizeString("No active Rhino view found", 54));
                return;
            }

            var view_port = view.ActiveViewport;

            if (null == view_port)
            {
                CalculateViewportError(Localization.LocalizeString("No active Rhino viewport found", 55));
                return;
            }

            if (view_port.IsParallelProjection)
            {
                CalculateViewportError(Localization.LocalizeString("Viewport is not a perspective projection", 56));
                return;
            }

            // ViewportInfo is disposed when the block ends; only its data passed to
            // AltitudeAnglesFromView is needed.
            using (var viewport_info = new ViewportInfo(view_port))
            {
                float top_angle, middle_angle, bottom_angle;

                if (FlamingoView.AltitudeAnglesFromView(viewport_info, false, out top_angle, out middle_angle, out bottom_angle))
                {
                    // On success the view cone is shown and given the computed limits before the
                    // three gradient angles are assigned. Those go through their setters, so they
                    // are bounded by the color angle range and stored in the model.
                    IncludeViewCone = true;
                    ViewTopAngle = top_angle;
                    ViewBottomAngle = bottom_angle;

                    TopGradientAngle = top_angle;
                    BottomGradientAngle = bottom_angle;
                    MiddleGradientAngle = middle_angle;
                }
                else
                {
                    // If the angles cannot be computed, only the cone is hidden; the existing
                    // gradient angles stay as they were.
                    IncludeViewCone = false;
                }
            }
        }

        /// <summary>
        /// Reads both colors from the model fields, not the backing fields, so ButtonFace fallbacks
        /// are never swapped in. If either field is missing or varies, the method returns without
        /// changing anything.
        /// </summary>
        public void SwapTopAndBottomColorsButtonClicked()
        {
            var top_color_field = GetModelField(FlamingoRenderEnvironment.Keys.TopColor);
            if (null == top_color_field || top_color_field.Varies)
            {
                return;
            }

            var top_color = top_color_field.Color;

            var color_field = GetModelField(FlamingoRenderEnvironment.Keys.Color);
            if (null == color_field || color_field.Varies)
            {
                return;
            }

            var color = color_field.Color;

            // Both originals are captured in locals before either setter runs, so the second
            // assignment still uses the old top color. Alpha is forced to 255 on both.
            TopColor = Color.FromArgb(255, color);
            Color = Color.FromArgb(255, top_color);
        }

        /// <summary>
        /// Runs when the active view changes and updates only the view cone display properties; the
        /// gradient angles and the model are left untouched. A missing view, a missing viewport, a
        /// parallel projection or a failed calculation all hide the cone.
        /// </summary>
        void RhinoViewSetActive(object sender, ViewEventArgs e)
        {
            if (null == e.View || null == e.View.ActiveViewport)
            {
                IncludeViewCone = false;
                return;
            }

            IncludeViewCone = !e.View.ActiveViewport.IsParallelProjection;

            if (!IncludeViewCone)
            {
                return;
            }

            using (var viewport_info = new ViewportInfo(e.View.ActiveViewport))
            {
                float top_angle, middle_angle, bottom_angle;

                if (FlamingoView.AltitudeAnglesFromView(viewport_info, true, out top_angle, out middle_angle, out bottom_angle))
                {
                    ViewTopAngle = top_angle;
                    ViewBottomAngle = bottom_angle;
                }
                else
                {
                    IncludeViewCone = false;
                }
            }
        }

        /// <summary>
        /// A negative value means "unknown or varies": it is kept locally as -1 and never written.
        /// Any other value goes to the model with the full int range as bounds. While ColorType is
        /// -1, both extra colors are disabled and the label reads "Bottom:".
        /// </summary>
        public int ColorType
        {
            get
            {
                return m_color_type;
            }
            set
            {
                if (value < 0)
                {
                    m_color_type = -1;
                    return;
                }

                SetFieldValue(FlamingoRenderEnvironment.Keys.ColorMode, () => ColorType, ref m_color_type, value,
                    int.MinValue, int.MaxValue);
            }
        }

        /// <summary>
        /// Mode 0 uses a single color, so the last swatch is labelled "Color:"; every other mode,
        /// including -1, labels it "Bottom:". The empty setter discards assignments; the label is
        /// refreshed by the notification in OnEndDisplayData.
        /// </summary>
        public string BottomLabelText
        {
            get
            {
                return ColorType == 0
                    ? Localization.LocalizeString("Color:", this, 254)
                    : Localization.LocalizeString("Bottom:", this, 266);
            }
            set { }
        }

        /// <summary>
        /// Color.Empty, meaning no valid value, is shown as ButtonFace so the swatch still has a
        /// visible color. The same rule holds for MiddleColor and Color.
        /// </summary>
        public Color TopColor
        {
            get
            {
                return m_top_color == Color.Empty ? SystemColors.ButtonFace : m_top_color;
            }
            set
            {
                SetFieldValue(FlamingoRenderEnvironment.Keys.TopColor, () => TopColor, ref m_top_color, value);
            }
        }

        public Color MiddleColor
        {
            get
            {
                return m_middle_color == Color.Empty ? SystemColors.ButtonFace : m_middle_color;
            }
            set
            {
                SetFieldValue(FlamingoRenderEnvironment.Keys.MiddleColor, () => MiddleColor, ref m_middle_color, value);
            }
        }

        public Color Color
        {
            get
            {
                return m_color == Color.Empty ? SystemColors.ButtonFace : m_color;
            }
            set
            {
                SetFieldValue(FlamingoRenderEnvironment.Keys.Color, () => Color, ref m_color, value);
            }
        }

        public string TopColorText
        {
            get
            {
                return m_top_color_text;
            }
            set
            {
                SetFieldValue(() => TopColorText, ref m_top_color_text, value);
            }
        }

        public string MiddleColorText
        {
            get
            {
                return m_middle_color_text;
            }
            set
            {
                SetFieldValue(() => MiddleColorText, ref m_middle_color_text, value);
            }
        }

        public string ColorText
        {
            get
            {
                return m_color_text;
            }
            set
            {
                SetFieldValue(() => ColorText, ref m_color_text, value);
            }
        }

        /// <summary>
        /// Mode 1 enables the second color; mode 2 or higher also enables the third; modes 0 and -1
        /// enable neither.
        /// </summary>
        public bool EnableSecondColor
        {
            get
            {
                return ColorType > 0;
            }
            set { }
        }

        public bool EnableThirdColor
        {
            get
            {
                return ColorType > 1;
            }
            set { }
        }

        public bool EnableAnglesFromView
        {
            get
            {
                return EnableSecondColor || EnableThirdColor;
            }
            set { }
        }

        /// <summary>
        /// The condition is "!= true", so both false and null (varies) enable manual angle entry.
        /// For example, a null flag with mode 2 gives true, while a true flag always gives false.
        /// </summary>
        public bool EnableAngleControls
        {
            get
            {
                return ColorAnglesFromView != true &&
                       (EnableSecondColor || EnableThirdColor);
            }
            set { }
        }

        /// <summary>
        /// Null represents differing values across the selection; it reaches this setter only when
        /// the three-state checkbox allows it.
        /// </summary>
        public bool? ColorAnglesFromView
        {
            get
            {
                return m_color_angles_from_view;
            }
            set
            {
                SetFieldValue(FlamingoRenderEnvironment.Keys.ColorAnglesFromView, () => ColorAnglesFromView,
                    ref m_color_angles_from_view, value);
            }
        }

        /// <summary>
        /// Kept only in the view model through SetProperty, with no field key, and set from whether
        /// the flag varies.
        /// </summary>
        public bool ColorAnglesFromViewThreeState
        {
            get
            {
                return m_color_angles_from_view_three_state;
            }
            set
            {
                SetProperty(() => ColorAnglesFromViewThreeState, value, ref m_color_angles_from_view_three_state);
            }
        }

        /// <summary>
        /// Each angle setter passes the environment's minimum and maximum color angles as bounds to
        /// SetFieldValue.
        /// </summary>
        public float TopGradientAngle
        {
            get
            {
                return m_top_gradient_angle;
            }
            set
            {
                SetFieldValue(FlamingoRenderEnvironment.Keys.TopGradientAngle, () => TopGradientAngle, ref m_top_gradient_angle, value,
                    FlamingoRenderEnvironment.MinimumColorAngle, FlamingoRenderEnvironment.MaximumColorAngle);
            }
        }

        public float MiddleGradientAngle
        {
            get
            {
                return m_middle_gradient_angle;
            }
            set
            {
                SetFieldValue(FlamingoRenderEnvironment.Keys.MiddleGradientAngle, () => MiddleGradientAngle, ref m_middle_gradient_angle, value,
                    FlamingoRenderEnvironment.MinimumColorAngle, FlamingoRenderEnvironment.MaximumColorAngle);
            }
        }

        public float BottomGradientAngle
        {
            get
            {
                return m_bottom_gradient_angle;
            }
            set
            {
                SetFieldValue(FlamingoRenderEnvironment.Keys.BottomGradientAngle, () => BottomGradientAngle, ref m_bottom_gradient_angle, value,
                    FlamingoRenderEnvironment.MinimumColorAngle, FlamingoRenderEnvironment.MaximumColorAngle);
            }
        }

        public string TopGradientAngleVariesText
        {
            get
            {
                return m_top_gradient_angle_varies_text;
            }
            set
            {
                SetProperty(() => TopGradientAngleVariesText, value, ref m_top_gradient_angle_varies_text);
            }
        }

        public string MiddleGradientAngleVariesText
        {
            get
            {
                return m_middle_gradient_angle_varies_text;
            }
            set
            {
                SetProperty(() => MiddleGradientAngleVariesText, value, ref m_middle_gradient_angle_varies_text);
            }
        }

        public string BottomGradientAngleVariesText
        {
            get
            {
                return m_bottom_gradient_angle_varies_text;
            }
            set
            {
                SetProperty(() => BottomGradientAngleVariesText, value, ref m_bottom_gradient_angle_varies_text);
            }
        }

        /// <summary>
        /// The view cone values are set with SetProperty and no field key, so they stay in the view
        /// model and are never saved to the environment.
        /// </summary>
        public double ViewTopAngle
        {
            get
            {
                return m_top_view_angle;
            }
            set
            {
                SetProperty(() => ViewTopAngle, value, ref m_top_view_angle);
            }
        }

        public double ViewBottomAngle
        {
            get
            {
                return m_bottom_view_angle;
            }
            set
            {
                SetProperty(() => ViewBottomAngle, value, ref m_bottom_view_angle);
            }
        }

        public bool IncludeViewCone
        {
            get
            {
                return m_include_view_cone;
            }
            set
            {
                SetProperty(() => IncludeViewCone, value, ref m_include_view_cone);
            }
        }

        public bool IncludeAltitudeViewCone
        {
            get
            {
                return m_include_altitude_view_cone;
            }
            set
            {
                SetProperty(() => IncludeAltitudeViewCone, value, ref m_include_altitude_view_cone);
            }
        }

        /// <summary>
        /// These defaults apply until the first OnEndDisplayData refresh: white top, dark gray
        /// middle, black bottom, and mode 0.
        /// </summary>
        Color m_top_color = Color.White;
        Color m_middle_color = Color.DarkGray;
        Color m_color = Color.Black;
        string m_top_color_text = string.Empty;
        string m_middle_color_text = string.Empty;
        string m_color_text = string.Empty;
        bool? m_color_angles_from_view = true;
        float m_top_gradient_angle = FlamingoRenderEnvironment.DefaultTopColorAngle;
        float m_bottom_gradient_angle = FlamingoRenderEnvironment.DefaultBottomColorAngle;
        bool m_color_angles_from_view_three_state;
        string m_top_gradient_angle_varies_text = string.Empty;
        string m_middle_gradient_angle_varies_text = string.Empty;
        string m_bottom_gradient_angle_varies_text = string.Empty;
        /// <summary>
        /// The middle angle has no initializer, so it starts at 0, unlike the top and bottom
        /// angles, which use the environment defaults.
        /// </summary>
        float m_middle_gradient_angle;
        int m_color_type = 0;
        /// <summary>
        /// The starting view cone limits are equal and opposite, and the cone starts visible until
        /// a view change or the button recomputes it.
        /// </summary>
        double m_top_view_angle = 0.2617993877991494;
        double m_bottom_view_angle = -0.2617993877991494;
        bool m_include_view_cone = true;
        bool m_include_altitude_view_cone = true;
    }
}
