/*
 * Backs the editor for an image or HDR background. It copies the environment's model fields
 * (projection, image and HDR file names, scale, offset, rotation, altitude and width angles, sun
 * and sky channels) into bindable properties, and it loads the chosen image into a preview Bitmap.
 * When the base raises EndDisplayData, OnEndDisplayData pulls every field into its backing field
 * and text companion, then recomputes the projection-dependent visibility strings. Property
 * setters write values back through SetFieldValue. Activating a perspective Rhino view, or calling
 * ImageAnglesFromViewButtonClicked, derives cone angles from the active viewport and stores them
 * in the angle properties.
 */
namespace Flamingo.ViewModel.Environment
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq.Expressions;


    using Rhino;
    using Rhino.DocObjects;
    using Rhino.Display;
    using Rhino.Render;
    using Rhino.UI;

    using Bitmap = System.Drawing.Bitmap;
    using File = System.IO.File;

    /// <summary>
    /// Represents an image background view model.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506")]
    class ImageBackgroud : ColorGradient
    {
        /// <summary>
        /// Holds a FlamingoBackgroundProjection value as an int. It is -1 when the model field is
        /// missing, varies, or holds any other value. UpdateVisisbilityProperties switches on this
        /// value.
        /// </summary>
        int m_projection = -1;
        float m_image_xscale = 1.0f;
        float m_image_yscale = 1.0f;
        /// <summary>
        /// Preview bitmap owned by this object. ImageSource disposes it when it is replaced, so no
        /// other code should keep using an instance after a new one is assigned.
        /// </summary>
        Bitmap m_image_source = null;
        float m_image_xoffset = 0.0f;
        float m_image_yoffset = 0.0f;
        float m_image_rotation_angle = 0.0f;
        float m_hdr_rotation_angle = 0.0f;
        /// <summary>
        /// Set true only when the ImageAnglesFromView field varies, which is the case where
        /// m_image_angles_from_view is null.
        /// </summary>
        bool m_image_angles_from_view_three_state = false;
        bool m_include_angle_cone_image = false;
        /// <summary>
        /// Channels start at -1, the same default that OnEndDisplayData passes to
        /// InitializeFieldValue for them.
        /// </summary>
        int m_sun_channel = -1;
        int m_sky_channel = -1;

        /// <summary>
        /// Text companions of the numeric fields, filled by InitializeFieldValue together with the
        /// numbers. Assigning them through their properties only raises a change notification and
        /// writes no model field.
        /// </summary>
        string m_image_xscale_text = string.Empty;
        string m_image_yscale_text = string.Empty;
        string m_image_xoffset_text = string.Empty;
        string m_image_yoffset_text = string.Empty;
        string m_hdr_rotation_angle_text = string.Empty;
        string m_image_rotation_angle_text = string.Empty;
        string m_width_angle_text = string.Empty;
        string m_image_top_angle_text = string.Empty;
        string m_image_bottom_angle_text = string.Empty;

        /// <summary>
        /// The two "varies" strings hold display text shown in place of a file name. This is either
        /// the prompt passed to InitializeFieldValue or the empty-assignment prompt, which is used
        /// when both the name and this text come back blank.
        /// </summary>
        string m_image_file_name = string.Empty;
        string m_image_file_name_varies = string.Empty;
        string m_hdr_file_name_varies = string.Empty;

        /// <summary>
        /// All angles are in radians. The image altitude defaults are top +45° and bottom -45°. The
        /// view-cone defaults below are top -15° and bottom +15°, which matches the convention in
        /// OnSetActiveView, where top is the centre angle minus half the width.
        /// </summary>
        float m_image_top_angle = (float)(RhinoMath.ToRadians(45.0));
        float m_image_bottom_angle = (float)(RhinoMath.ToRadians(-45.0));
        bool? m_image_angles_from_view = true;
        bool m_include_view_cone_image = true;
        float m_top_view_angle = (float)(RhinoMath.ToRadians(-15.0));
        float m_bottom_view_angle = (float)(RhinoMath.ToRadians(15.0));
        float m_width_angle = (float)(RhinoMath.ToRadians(90.0));
        /// <summary>
        /// The visibility strings hold "Visible" or "Collapsed". They start in the cylindrical
        /// layout until UpdateVisisbilityProperties runs for the projection read from the model.
        /// </summary>
        string m_planar_controls_visibility = "Collapsed";
        string m_cylidrical_controls_visibility = "Visible";
        string m_spherical_controls_visibility = "Collapsed";
        string m_cylindrical_or_spherical = "Visible";
        string m_hdr_file_name = string.Empty;

        /// <summary>
        /// Subscribes to the static RhinoView.SetActive event only when InDesignMode is false, so
        /// in design mode view activation never changes the cone angles. The static event keeps a
        /// reference to this instance while the handler is attached.
        /// </summary>
        public ImageBackgroud(bool isHdr)
        {
            IsHdr = isHdr;
            if (!InDesignMode)
                RhinoView.SetActive += RhinoViewSetActiveImage;
            // OnEndDisplayData is the only place that refreshes every backing field from the
            // model, so any new field needs a line there as well as a key here.
            EndDisplayData += OnEndDisplayData;
        }

        /// <summary>Returns true if this is an HDR image background.</summary>
        public bool IsHdr { get; private set; }

        /// <summary>
        /// Add field keys to this view model.
        /// </summary>
        protected override void AddFieldKeys()
        {
          // Registers the base class keys first. Each key here gets the data type that its
          // property uses: Integer for the projection and channels, String for file names, Float
          // for scales, offsets and angles, and Bool for flags.
          base.AddFieldKeys();
          AddFieldKey(FlamingoRenderEnvironment.Keys.Projection, ModelField.FieldDataType.Integer);
          AddFieldKey(FlamingoRenderEnvironment.Keys.Projection, ModelField.FieldDataType.Integer);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageFileName, ModelField.FieldDataType.String);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageXScale, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageYScale, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageXOffset, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageYOffset, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageRotationAngle, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.WidthAngle, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageTopAngle, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageBottomAngle, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.ImageAnglesFromView, ModelField.FieldDataType.Bool);
          AddFieldKey(FlamingoRenderEnvironment.Keys.SunChannel, ModelField.FieldDataType.Integer);
          AddFieldKey(FlamingoRenderEnvironment.Keys.SkyChannel, ModelField.FieldDataType.Integer);
          AddFieldKey(FlamingoRenderEnvironment.Keys.HdrFileName, ModelField.FieldDataType.String);
          AddFieldKey(FlamingoRenderEnvironment.Keys.HdrRotationAngle, ModelField.FieldDataType.Float);
          AddFieldKey(FlamingoRenderEnvironment.Keys.HdrMirrored, ModelField.FieldDataType.Bool);
        }

        /// <summary>
        /// Refreshes the view model after the base has loaded display data. The projection is read
        /// first and visibility is recomputed, then each numeric, flag, channel and file-name field
        /// is read. EnableImageAngleControls is raised last because it depends on
        /// ImageAnglesFromView, which this method reassigns.
        /// </summary>
        void OnEndDisplayData(List<RenderEnvironment> contentList)
        {
            var field = GetModelField(FlamingoRenderEnvironment.Keys.Projection);
            // Resetting to -1 first means a missing field, a varying field or an unknown integer
            // all end as -1. For example, field.Int = 7 matches no case, leaves -1, and makes
            // UpdateVisisbilityProperties collapse every projection-specific group.
            m_projection = -1;
            if ((field != null) && !field.Varies)
            {
                switch (field.Int)
                {
                    case (int)FlamingoBackgroundProjection.Planar:
                        m_projection = (int)FlamingoBackgroundProjection.Planar;
                        break;
                    case (int)FlamingoBackgroundProjection.Cylindrical:
                        m_projection = (int)FlamingoBackgroundProjection.Cylindrical;
                        break;
                    case (int)FlamingoBackgroundProjection.Spherical:
                        m_projection = (int)FlamingoBackgroundProjection.Spherical;
                        break;
                }
            }
            UpdateVisisbilityProperties();
            // Raised by hand because m_projection was written directly instead of through the
            // SelectedProjectionIndex setter.
            RaisePropertyChanged(() => this.SelectedProjectionIndex);

            InitializeFieldValue(FlamingoRenderEnvironment.Keys.ImageXScale, () => this.ImageXScale, ref m_image_xscale, 1.0f, () => this.ImageXScaleText, ref m_image_xscale_text);
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.ImageYScale, () => this.ImageYScale, ref m_image_yscale, 1.0f, () => this.ImageYScaleText, ref m_image_yscale_text);
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.ImageXOffset, () => this.ImageXOffset, ref m_image_xoffset, 0.0f, () => this.ImageXOffsetText, ref m_image_xoffset_text);
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.ImageYOffset, () => this.ImageYOffset, ref m_image_yoffset, 0.0f, () => this.ImageYOffsetText, ref m_image_yoffset_text);

            // There are three outcomes. An absent field gives true, meaning angles are taken from
            // the view. A varying field gives null and turns three-state on. Otherwise the stored
            // bool is used. The value goes through the ImageAnglesFromView setter, that is,
            // through SetFieldValue.
            field = GetModelField(FlamingoRenderEnvironment.Keys.ImageAnglesFromView);
            ImageAnglesFromViewThreeState = ((field != null) && field.Varies);
            ImageAnglesFromView = (field == null)
                ? true
                : field.Varies
                    ? (bool?)null
                    : field.Bool;

            InitializeFieldValue(FlamingoRenderEnvironment.Keys.ImageRotationAngle, () => this.ImageRotationAngle, ref m_image_rotation_angle, 0.0f, () => this.ImageRotationAngleText, ref m_image_rotation_angle_text);
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.HdrRotationAngle, () => this.HdrRotationAngle, ref m_hdr_rotation_angle, 0.0f, () => this.HdrRotationAngleText, ref m_hdr_rotation_angle_text);
            RaisePropertyChanged(() => this.HdrRotationAngle);
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.WidthAngle, () => this.WidthAngle, ref m_width_angle, 0.0f, () => this.WidthAngleText, ref m_width_angle_text);
            // The top and bottom altitudes are the only values here initialised with explicit
            // MinimumImageAngle and MaximumImageAngle bounds.
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.ImageTopAngle, () => this.ImageTopAngle, ref m_image_top_angle, 0.0f, FlamingoRenderEnvironment.MinimumImageAngle, FlamingoRenderEnvironment.MaximumImageAngle, () => this.ImageTopAngleText, ref m_image_top_angle_text);
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.ImageBottomAngle, () => this.ImageBottomAngle, ref m_image_bottom_angle, 0.0f, FlamingoRenderEnvironment.MinimumImageAngle, FlamingoRenderEnvironment.MaximumImageAngle, () => this.ImageBottomAngleText, ref m_image_bottom_angle_text);
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.SunChannel, () => this.SunChannel, ref m_sun_channel, -1);
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.SkyChannel, () => this.SkyChannel, ref m_sky_channel, -1);
            // If both the HDR name and its display text come back blank or whitespace, the display
            // text becomes the empty-assignment prompt so the control still shows something
            // clickable.
            InitializeFieldValue(FlamingoRenderEnvironment.Keys.HdrFileName, () => this.HdrFileName, ref m_hdr_file_name, string.Empty, () => this.HdrFileNameVaries, ref m_hdr_file_name_varies, Localization.LocalizeString("Select HDR file", this, 267));
            if (string.IsNullOrWhiteSpace(m_hdr_file_name) && string.IsNullOrWhiteSpace(m_hdr_file_name_varies))
                HdrFileNameVaries = Localization.LocalizeString("(empty - click to assign)", 459);

            InitializeFieldValue(FlamingoRenderEnvironment.Keys.ImageFileName, () => this.ImageFileName, ref m_image_file_name, string.Empty, () => this.ImageFileNameVaries, ref m_image_file_name_varies, Localization.LocalizeString("Select image file", this, 47));
            // Same fallback as for the HDR file, using the image file's own display text.
            if (string.IsNullOrWhiteSpace(m_image_file_name) && string.IsNullOrWhiteSpace(m_image_file_name_varies))
                ImageFileNameVaries = Localization.LocalizeString("(empty - click to assign)", 460);

            RaisePropertyChanged(() => this.EnableImageAngleControls);
        }

        /// <summary>
        /// Maps m_projection to the four visibility strings. For each known projection, exactly one
        /// of planar, cylindrical or spherical is Visible. The shared cylindrical-or-spherical
        /// group is Visible for both non-planar cases, and -1 collapses all groups. Cylindrical
        /// also sets IncludeAngleConeImage true and spherical sets it false; planar and unknown
        /// leave it unchanged.
        /// </summary>
        void UpdateVisisbilityProperties()
        {
            switch (m_projection)
            {
                case (int)FlamingoBackgroundProjection.Planar:
                    PlanarControlsVisibility = "Visible";
                    CylidricalControlsVisibility = "Collapsed";
                    SphericalControlsVisibility = "Collapsed";
                    CylindricalOrSphericalControlsVisibility = "Collapsed";
                    break;

                case (int)FlamingoBackgroundProjection.Cylindrical:
                    PlanarControlsVisibility = "Collapsed";
                    CylidricalControlsVisibility = "Visible";
                    SphericalControlsVisibility = "Collapsed";
                    CylindricalOrSphericalControlsVisibility = "Visible";
                    IncludeAngleConeImage = true;
                    break;

                case (int)FlamingoBackgroundProjection.Spherical:
                    PlanarControlsVisibility = "Collapsed";
                    CylidricalControlsVisibility = "Collapsed";
                    SphericalControlsVisibility = "Visible";
                    CylindricalOrSphericalControlsVisibility = "Visible";
                    IncludeAngleConeImage = false;
                    break;

                default:
                    PlanarControlsVisibility = "Collapsed";
                    CylidricalControlsVisibility = "Collapsed";
                    SphericalControlsVisibility = "Collapsed";
                    CylindricalOrSphericalControlsVisibility = "Collapsed";
                    break;
            }
        }

        void RhinoViewSetActiveImage(object sender, ViewEventArgs e)
        {
            // Handler for the static activation event; it only forwards the newly active view.
            OnSetActiveView(e.View);
        }

        /// <summary>
        /// Sets IncludeViewConeImage to false for a null view or viewport, for a parallel
        /// projection, or when WidthAnglesFromView fails. Only a perspective viewport with
        /// successful angles writes ImageViewTopAngle and ImageViewBottomAngle.
        /// </summary>
        void OnSetActiveView(RhinoView view)
        {
            if ((null == view) || (null == view.ActiveViewport))
            {
                IncludeViewConeImage = false;
            }
            else
            {
                IncludeViewConeImage = !view.ActiveViewport.IsParallelProjection;
                // Returns before creating a ViewportInfo, so parallel views never reach the angle
                // calculation.
                if (!IncludeViewConeImage)
                    return;

                using (var info = new ViewportInfo(view.ActiveViewport))
                {
                    float angle_radians;
                    float width_radians;
                    if (FlamingoView.WidthAnglesFromView(info, out angle_radians, out width_radians))
                    {
                        // Example: an angle of 0.3 rad and a width of 0.8 rad give a half width of
                        // 0.4, so the top is -0.1 and the bottom is 0.7.
                        var half_width_radians = width_radians / 2.0f;
                        ImageViewTopAngle = angle_radians - half_width_radians;
                        ImageViewBottomAngle = angle_radians + half_width_radians;
                    }
                    else
                        IncludeViewConeImage = false;
                }
            }
        }

        // Public functions

        public void ImageAnglesFromViewButtonClicked()
        {
          // Checks, in order, the document, view, viewport and perspective projection. Each
          // failure reports a localised message through CalculateViewportError and returns before
          // any angle is touched.
          var doc = RhinoDoc.ActiveDoc;
          if (null == doc) {
            CalculateViewportError(Localization.LocalizeString("No active Rhino document found", 48));
            return;
          }

          var view = doc.Views.ActiveView;
          if (null == view) {
            CalculateViewportError(Localization.LocalizeString("No active Rhino view found", 49));
            return;
          }
          
          var vp = view.ActiveViewport;
          if (null == vp) {
            CalculateViewportError(Localization.LocalizeString("No active Rhino viewport found", 50));
            return;
          }

          if (vp.IsParallelProjection) {
            CalculateViewportError(Localization.LocalizeString("Viewport is not a perspective projection", 51));
            return;
          }

          using (var info = new ViewportInfo(vp)) {
            float angle_radians;
            float width_radians;
            // On success this writes the view-cone edges, sets ImageRotationAngle to the returned
            // angle and WidthAngle to the full width. Example: an angle of 1.0 and a width of 1.2
            // give a top of 0.4, a bottom of 1.6, a rotation of 1.0 and a width of 1.2. On failure
            // it only clears IncludeViewCone and keeps the previous angles.
            if (FlamingoView.WidthAnglesFromView(info, out angle_radians, out width_radians)) {
              var half_width_radians = width_radians / 2.0f;
              ImageViewTopAngle = angle_radians - half_width_radians;
              ImageViewBottomAngle = angle_radians + half_width_radians;
              ImageRotationAngle = angle_radians;
              WidthAngle = width_radians;
              IncludeViewCone = true;
            }
            else
              IncludeViewCone = false;

            float t_angle_radians, top_radians, b_angle_radians;
            // Runs whether or not the width calculation succeeded. Because ImageViewTopAngle and
            // ImageViewBottomAngle pass the same model keys as ImageTopAngle and ImageBottomAngle,
            // the altitudes assigned below are the later values passed for those keys.
            if (FlamingoView.AltitudeAnglesFromView(info, false, out t_angle_radians, out top_radians, out b_angle_radians)) {
              ViewTopAngle = t_angle_radians;
              ViewBottomAngle = b_angle_radians;

              ImageTopAngle = t_angle_radians;
              ImageBottomAngle = b_angle_radians;
              IncludeAltitudeViewCone = true;
            } else {
              IncludeAltitudeViewCone = false;
            }
          }
        }
        /// <summary>
        /// Channel for the sun.
        /// </summary>
        public int SunChannel {
            get { return m_sun_channel; }
            // The full int range is passed, so any channel value, including the -1 default,
            // reaches SetFieldValue.
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.SunChannel, () => this.SunChannel, ref m_sun_channel, value, int.MinValue, int.MaxValue); }
        }

        /// <summary>
        /// Channel for the sky.
        /// </summary>
        public int SkyChannel {
            get { return m_sky_channel; }
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.SkyChannel, () => this.SkyChannel, ref m_sky_channel, value, int.MinValue, int.MaxValue); }
        }

        /// <summary>
        /// Only the three projection values are passed to SetFieldValue. Any other negative value
        /// that differs from the current one resets to -1 locally and raises a change notification
        /// without writing the model. Non-negative unknown values are ignored. For example, -5
        /// while m_projection is 1 gives -1, and 9 leaves the value unchanged.
        /// </summary>
        public int SelectedProjectionIndex
        {
            get { return m_projection; }
            set
            {
                // Captured so that visibility is recomputed only when the stored projection
                // actually changed.
                int previous_projection = m_projection;
                switch (value)
                {
                    case (int)FlamingoBackgroundProjection.Planar:
                        SetFieldValue(FlamingoRenderEnvironment.Keys.Projection, () => this.SelectedProjectionIndex, ref m_projection, (int)FlamingoBackgroundProjection.Planar, int.MinValue, int.MaxValue);
                        break;
                    case (int)FlamingoBackgroundProjection.Cylindrical:
                        SetFieldValue(FlamingoRenderEnvironment.Keys.Projection, () => this.SelectedProjectionIndex, ref m_projection, (int)FlamingoBackgroundProjection.Cylindrical, int.MinValue, int.MaxValue);
                        break;
                    case (int)FlamingoBackgroundProjection.Spherical:
                        SetFieldValue(FlamingoRenderEnvironment.Keys.Projection, () => this.SelectedProjectionIndex, ref m_projection, (int)FlamingoBackgroundProjection.Spherical, int.MinValue, int.MaxValue);
                        break;
                    default:
                        if ((value < 0) && (value != m_projection))
                        {
                            m_projection = -1;
                            RaisePropertyChanged(() => this.SelectedProjectionIndex);
                        }
                        break;
                }
                if (previous_projection != m_projection)
                    UpdateVisisbilityProperties();
            }
        }

        public string HdrFileName
        {
            get { return m_hdr_file_name; }
            set 
            {
                // Unlike ImageFileName, this setter loads no preview.
                SetFieldValue(FlamingoRenderEnvironment.Keys.HdrFileName, () => this.HdrFileName, ref m_hdr_file_name, value); 
            }
        }

        public string ImageFileName
        {
            get { return m_image_file_name; }
            set 
            {
                // The previous name is kept so the preview reloads only when the stored name
                // really changed after SetFieldValue, using an ordinal comparison.
                var previous = m_image_file_name;

                SetFieldValue(FlamingoRenderEnvironment.Keys.ImageFileName, () => this.ImageFileName, ref m_image_file_name, value);

                if (string.Equals(previous, m_image_file_name, StringComparison.Ordinal))
                    return;

                // The name is resolved through Toolkit.FindFile. An empty result sets ImageSource
                // to null, which disposes the old bitmap. Any load exception is caught and leaves
                // ImageSource as it was, and an image that is not a Bitmap becomes null through
                // the as cast.
                var filename = Toolkit.FindFile(ImageFileName);
                try
                {
                    ImageSource = (string.IsNullOrEmpty(filename)) ? null : System.Drawing.Image.FromFile(filename) as Bitmap;
                }
                catch (Exception)
                { }
            }
        }

        public Bitmap ImageSource
        {
            get { return m_image_source; }
            set
            {
                // Assigning the same instance returns early; otherwise the bitmap would be
                // disposed and then stored again.
                if (m_image_source == value)
                    return;

                // The old bitmap is disposed before the new one is stored, so this object owns
                // every bitmap it holds.
                if (null != m_image_source)
                    m_image_source.Dispose();

                m_image_source = value;
                RaisePropertyChanged(() => this.ImageSource);
            }
        }

        public string ImageFileNameVaries
        {
            get { return m_image_file_name_varies; }
            // Changing the display text only notifies; the model field is written through
            // ImageFileName.
            set { SetProperty(() => this.ImageFileNameVaries, value, ref m_image_file_name_varies); }
        }

        public string HdrFileNameVaries
        {
            get { return m_hdr_file_name_varies; }
            set { SetProperty(() => this.HdrFileNameVaries, value, ref m_hdr_file_name_varies); }
        }

        public float ImageXScale
        {
            get { return m_image_xscale; }
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageXScale, () => this.ImageXScale, ref m_image_xscale, value, float.MinValue, float.MaxValue); }
        }

        public float ImageYScale
        {
            get { return m_image_yscale; }
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageYScale, () => this.ImageYScale, ref m_image_yscale, value, float.MinValue, float.MaxValue); }
        }

        /// <summary>
        /// The sign is flipped in both directions, so the model and m_image_xoffset hold the
        /// negation of the shown value. Example: setting 0.25 passes -0.25 to SetFieldValue, and
        /// the getter returns 0.25 again.
        /// </summary>
        public float ImageXOffset
        {
            get { return -m_image_xoffset; }
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageXOffset, () => this.ImageXOffset, ref m_image_xoffset, -value, float.MinValue, float.MaxValue); }
        }

        public float ImageYOffset
        {
            // Same negation as ImageXOffset, applied to the vertical offset.
            get { return -m_image_yoffset; }
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageYOffset, () => this.ImageYOffset, ref m_image_yoffset, -value, float.MinValue, float.MaxValue); }
        }

        public float ImageRotationAngle
        {
            get { return m_image_rotation_angle; }
            // Passes the MinimumRotationAngle and MaximumRotationAngle bounds to SetFieldValue,
            // the same bounds HdrRotationAngle uses.
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageRotationAngle, () => this.ImageRotationAngle, ref m_image_rotation_angle, value, FlamingoRenderEnvironment.MinimumRotationAngle, FlamingoRenderEnvironment.MaximumRotationAngle); }
        }
        public float HdrRotationAngle
        {
            get { return m_hdr_rotation_angle; }
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.HdrRotationAngle, () => this.HdrRotationAngle, ref m_hdr_rotation_angle, value, FlamingoRenderEnvironment.MinimumRotationAngle, FlamingoRenderEnvironment.MaximumRotationAngle); }
        }

        public float ImageTopAngle
        {
            get { return m_image_top_angle; }
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageTopAngle, () => this.ImageTopAngle, ref m_image_top_angle, value, FlamingoRenderEnvironment.MinimumImageAngle, FlamingoRenderEnvironment.MaximumImageAngle); }
        }

        public float ImageBottomAngle
        {
            get { return m_image_bottom_angle; }
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageBottomAngle, () => this.ImageBottomAngle, ref m_image_bottom_angle, value, FlamingoRenderEnvironment.MinimumImageAngle, FlamingoRenderEnvironment.MaximumImageAngle); }
        }

        public bool EnableImageAngleControls
        {
            // True for HDR backgrounds; otherwise true unless ImageAnglesFromView is exactly true,
            // so both false and null (varying) enable the controls. The empty setter discards
            // writes, and the change notification comes from OnEndDisplayData.
            get { return IsHdr || (true != ImageAnglesFromView); }
            set { }
        }

        public bool? ImageAnglesFromView
        {
            get { return m_image_angles_from_view; }
            // Null is the varying state; it pairs with ImageAnglesFromViewThreeState being true.
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageAnglesFromView, () => this.ImageAnglesFromView, ref m_image_angles_from_view, value); }
        }

        public bool ImageAnglesFromViewThreeState
        {
            get { return m_image_angles_from_view_three_state; }
            set { SetProperty(() => this.ImageAnglesFromViewThreeState, value, ref m_image_angles_from_view_three_state); }
        }

        public string ImageXScaleText
        {
            get { return m_image_xscale_text; }
            set { SetProperty(() => this.ImageXScaleText, value, ref m_image_xscale_text); }
        }

        public string ImageYScaleText
        {
            get { return m_image_yscale_text; }
            set { SetProperty(() => this.ImageYScaleText, value, ref m_image_yscale_text); }
        }
        public string ImageXOffsetText
        {
            get { return m_image_xoffset_text; }
            set { SetProperty(() => this.ImageXOffsetText, value, ref m_image_xoffset_text); }
        }
        public string ImageYOffsetText
        {
            get { return m_image_yoffset_text; }
            set { SetProperty(() => this.ImageYOffsetText, value, ref m_image_yoffset_text); }
        }

        public string ImageRotationAngleText
        {
            get { return m_image_rotation_angle_text; }
            set { SetProperty(() => this.ImageRotationAngleText, value, ref m_image_rotation_angle_text); }
        }
        public string HdrRotationAngleText
        {
            get { return m_hdr_rotation_angle_text; }
            set { SetProperty(() => this.HdrRotationAngleText, value, ref m_hdr_rotation_angle_text); }
        }

        public string WidthAngleText
        {
            get { return m_width_angle_text; }
            set { SetProperty(() => this.WidthAngleText, value, ref m_width_angle_text); }
        }

        public string ImageTopAngleText
        {
            get { return m_image_top_angle_text; }
            set { SetProperty(() => this.ImageTopAngleText, value, ref m_image_top_angle_text); }
        }

        public string ImageBottomAngleText
        {
            get { return m_image_bottom_angle_text; }
            set { SetProperty(() => this.ImageBottomAngleText, value, ref m_image_bottom_angle_text); }
        }
        public string PlanarControlsVisibility
        {
            get { return m_planar_controls_visibility; }
            // Like the other visibility strings, this is set only by UpdateVisisbilityProperties
            // in this class and writes no model field.
            set { SetProperty(() => this.PlanarControlsVisibility, value, ref m_planar_controls_visibility); }
        }

        public string CylidricalControlsVisibility
        {
            get { return m_cylidrical_controls_visibility; }
            set { SetProperty(() => this.CylidricalControlsVisibility, value, ref m_cylidrical_controls_visibility); }
        }

        public string SphericalControlsVisibility
        {
            get { return m_spherical_controls_visibility; }
            set { SetProperty(() => this.SphericalControlsVisibility, value, ref m_spherical_controls_visibility); }
        }

        public string CylindricalOrSphericalControlsVisibility
        {
            get { return m_cylindrical_or_spherical; }
            set { SetProperty(() => this.CylindricalOrSphericalControlsVisibility, value, ref m_cylindrical_or_spherical); }
        }

        public bool IncludeViewConeImage
        {
            get { return m_include_view_cone_image; }
            // Defaults to true and is reassigned by OnSetActiveView on each view activation.
            set { SetProperty(() => this.IncludeViewConeImage, value, ref m_include_view_cone_image); }
        }

        public bool IncludeAngleConeImage
        {
            get { return m_include_angle_cone_image; }
            // Changed in this class only by UpdateVisisbilityProperties, for the cylindrical and
            // spherical cases.
            set { SetProperty(() => this.IncludeAngleConeImage, value, ref m_include_angle_cone_image); }
        }

        public float ImageViewTopAngle
        {
            get { return m_top_view_angle; }
            // Passes the same model key as ImageTopAngle but stores into m_top_view_angle, so the
            // two properties can read different values. OnEndDisplayData refreshes only
            // m_image_top_angle.
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageTopAngle, () => this.ImageViewTopAngle, ref m_top_view_angle, value, FlamingoRenderEnvironment.MinimumImageAngle, FlamingoRenderEnvironment.MaximumImageAngle); }
        }

        public float ImageViewBottomAngle
        {
            get { return m_bottom_view_angle; }
            // Shares the ImageBottomAngle key in the same way, storing into m_bottom_view_angle.
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.ImageBottomAngle, () => this.ImageViewBottomAngle, ref m_bottom_view_angle, value, FlamingoRenderEnvironment.MinimumImageAngle, FlamingoRenderEnvironment.MaximumImageAngle); }
        }

        public float WidthAngle
        {
            get { return m_width_angle; }
            // The bounds passed are 0 to 2π, one full turn in radians.
            set { SetFieldValue(FlamingoRenderEnvironment.Keys.WidthAngle, () => this.WidthAngle, ref m_width_angle, value, 0.0f, (float)(2.0 * Math.PI)); }
        }
    }
}
