/*
 * Bridges a set of texture contents being edited together to the fields of a texture-editing
 * dialog: the tile size, offset, rotation, aspect-ratio lock and bitmap file. The base class's
 * end-of-display event runs OnEndDisplayData, which reads each model field into the backing fields
 * and builds the shown texts; a field that differs across the selection shows a varies string.
 * Setters push edited values back through SetFieldValue with the matching key. Any tile size
 * change also refreshes the texture mapping of the owning material, and the image button writes
 * one file name to every selected texture.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Flamingo.ViewModel.MaterialEditor
{
    using Rhino;
    using Rhino.Geometry;
    using Rhino.Render;
    using Rhino.Render.Fields;
    using Rhino.UI;

    /// <summary>
    /// View model for a bitmap-based texture, exposing tile size and offset in Rhino units while
    /// storing them in Flamingo units.
    /// </summary>
    class SimpleTexturedViewModelEx : BaseContentViewModel<RenderTexture, FlamingoRenderTexture>
    {
        /// <summary>
        /// Smallest allowed tile size; it is both the default and the lower clamp, so a tile
        /// dimension never reaches zero.
        /// </summary>
        private const float DEFAULT_TILE_SIZE = float.Epsilon;

        #region Attributes

        /// <summary>
        /// Null means the lock state differs across the selected textures, shown as the
        /// indeterminate check state.
        /// </summary>
        private Nullable<bool> m_lock_aspect_ratio;
        private bool m_lock_aspect_ratio_three_state;

        /// <summary>
        /// Tile size in Flamingo units, before clamping and unit conversion.
        /// </summary>
        private float m_tile_width = DEFAULT_TILE_SIZE;
        private string m_tile_width_varies_text = string.Empty;

        private float m_tile_height = DEFAULT_TILE_SIZE;
        private string m_tile_height_varies_text = string.Empty;

        private float m_offset_x;
        private string m_offset_x_varies_text = string.Empty;

        private float m_offset_y;
        private string m_offset_y_varies_text = string.Empty;

        private float m_rotation;
        private string m_rotation_varies_text = string.Empty;

        private string m_bitmap_resolution_text = string.Empty;
        /// <summary>
        /// Bitmap pixel size; OnEndDisplayData sets it to -10 when the field is not valid, and any
        /// value of zero or less disables aspect-ratio locking and shows a prompt instead of a
        /// size.
        /// </summary>
        private int m_bitmap_width = 10;
        private int m_bitmap_height = 10;

        private string m_file_name = string.Empty;
        private string m_bitmap_varies_text = string.Empty;
        private string m_bitmap_tool_tip_text = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Hooks the base class events so that display refresh and field writes reach this view
        /// model.
        /// </summary>
        public SimpleTexturedViewModelEx()
        {
            BitmapResolutionText = Localization.LocalizeString("Select bitmap", 58);
            this.EndDisplayData += OnEndDisplayData;
            this.FieldValueSet += OnFieldValueSet;
        }

        #endregion

        /// <summary>
        /// Add support for the fields to be bound to the controls in the viewmodel (i.e.: this)
        /// We want the viewmodel/dialog combo to work with Field data and rather jump to Rhino's
        /// more raw RenderContent data. The more abstracted Field class achieves this for us.
        /// </summary>
        protected override void AddFieldKeys()
        {
            // Tile size and offset are registered as single Point2F fields, so one X or Y edit
            // must write both components back together (see SetTileSize and SetOffset).
            AddFieldKey(FlamingoRenderTexture.Keys.TileSize, ModelField.FieldDataType.Point2F);
            AddFieldKey(FlamingoRenderTexture.Keys.Offset, ModelField.FieldDataType.Point2F);

            AddFieldKey(FlamingoRenderTexture.Keys.FileName, ModelField.FieldDataType.String);
            AddFieldKey(FlamingoRenderTexture.Keys.LockAspectRatio, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderTexture.Keys.Width, ModelField.FieldDataType.Integer);
            AddFieldKey(FlamingoRenderTexture.Keys.Height, ModelField.FieldDataType.Integer);
            AddFieldKey(FlamingoRenderTexture.Keys.LockAspectRatio, ModelField.FieldDataType.Bool);
            AddFieldKey(FlamingoRenderTexture.Keys.Rotation, ModelField.FieldDataType.Float);
        }

        #region BaseContentViewModel overrides

        /// <summary>
        /// Runs after the base class has gathered the model fields for the listed textures; it only
        /// reads fields and updates display state, and never writes back to the content.
        /// </summary>
        private void OnEndDisplayData(List<RenderTexture> contentList)
        {
            var modelField = GetModelField(FlamingoRenderTexture.Keys.Width);
            // Width and height are read into backing fields, not through the setters, so the
            // change raises no notification and writes nothing back to the content.
            m_bitmap_width = IsValidModelField(modelField) ? modelField.Int : -10;
            // Resolution counts as varying if either width or height varies across the selection.
            bool bitmap_resolution_varies = (modelField != null && modelField.Varies);

            modelField = GetModelField(FlamingoRenderTexture.Keys.Height);
            m_bitmap_height = IsValidModelField(modelField) ? modelField.Int : -10;
            bitmap_resolution_varies |= (modelField != null && modelField.Varies);

            modelField = GetModelField(FlamingoRenderTexture.Keys.FileName);
            string file_name_str = IsValidModelField(modelField) ? modelField.Str : string.Empty;
            var file_name_varies = (modelField != null && modelField.Varies);

            // These tooltip and varies texts are overwritten by the file-name block at the end of
            // this method, which decides the values that remain.
            BitmapVariesText = file_name_varies ? VariesString() : string.Empty;

            if (bitmap_resolution_varies || file_name_varies) {
                BitmapToolTipText = Localization.LocalizeString("Bitmap file name varies", 59);
            }
            else {
                BitmapToolTipText = string.IsNullOrWhiteSpace(file_name_str)
                                        ? Localization.LocalizeString("Bitmap file not specified", 60)
                                        : string.Format(Localization.LocalizeString("Bitmap file:\n \"{0}\"", 61), file_name_str);
            }

            // With a single resolution, a zero or negative size means no usable bitmap: an empty
            // file name asks the user to select one, and a non-empty name reports a load failure.
            // A 512 by 256 bitmap shows "512 X 256".
            if (bitmap_resolution_varies)
                BitmapResolutionText = Localization.LocalizeString("Bitmap size varies", 62);
            else {
                if (m_bitmap_width <= 0 || m_bitmap_height <= 0)
                    BitmapResolutionText = string.IsNullOrWhiteSpace(file_name_str) ?
                                                                       Localization.LocalizeString("Select bitmap", 63) :
                                                                        Localization.LocalizeString("Unable to find or load bitmap", 64);
                else
                    BitmapResolutionText = m_bitmap_width + " X " + m_bitmap_height;
            }

            modelField = GetModelField(FlamingoRenderTexture.Keys.LockAspectRatio);
            // Turns on the three-state check box only when the lock varies, so the null value
            // below can be shown.
            LockAspectRatioThreeState = modelField != null && modelField.Varies;
            // An invalid field defaults to locked (true), a varying field gives null, and
            // otherwise the stored bool is used.
            LockAspectRatio = !IsValidModelField(modelField) ? (bool?)true : !modelField.Varies ? (bool?)modelField.Bool : null;

            modelField = GetModelField(FlamingoRenderTexture.Keys.TileSize);
            // An invalid or missing tile size falls back to 0.3 by 0.3 in Flamingo units.
            Point2f tile_size = modelField == null || !IsValidModelField(modelField) ? new Point2f(0.3f, 0.3f) : modelField.Size;

            // Writes the backing field and raises the notification by hand so the UI refreshes
            // without going through SetTileSize, which would write the value back and apply the
            // aspect ratio lock.
            m_tile_width = tile_size.X;
            RaisePropertyChanged(() => TileWidth);
            TileWidthVariesText = (modelField != null && modelField.Varies) ? VariesString() : string.Empty;

            m_tile_height = tile_size.Y;
            RaisePropertyChanged(() => TileHeight);
            TileHeightVariesText = (modelField != null && modelField.Varies) ? VariesString() : string.Empty;

            modelField = GetModelField(FlamingoRenderTexture.Keys.Offset);
            Point2f offset = modelField == null || !IsValidModelField(modelField) ? new Point2f(0.0f, 0.0f) : modelField.Size;

            m_offset_x = offset.X;
            RaisePropertyChanged(() => OffsetX);
            OffsetXVariesText = (modelField != null && modelField.Varies) ? VariesString() : string.Empty;

            m_offset_y = offset.Y;
            RaisePropertyChanged(() => OffsetY);
            OffsetYVariesText = (modelField != null && modelField.Varies) ? VariesString() : string.Empty;

            modelField = GetModelField(FlamingoRenderTexture.Keys.Rotation);
            // Rotation goes through its setter, unlike tile size and offset; it has no unit
            // conversion and falls back to 0 when the field is invalid.
            Rotation = IsValidModelField(modelField) ? (float)modelField.Float : 0;
            RotationVariesText = (modelField != null && modelField.Varies) ? VariesString() : string.Empty;

            // A varying file name clears the shown path; otherwise the stored name is resolved to
            // a full path when one can be found.
            if (file_name_varies) {
                BitmapToolTipText = VariesString();
                BitmapVariesText = VariesString();
                TextureFileName = string.Empty;
            }
            else {
                if (string.IsNullOrWhiteSpace(file_name_str)) {
                    BitmapToolTipText = Localization.LocalizeString("Browse for bitmap image file", this, 65);
                    BitmapVariesText = Localization.LocalizeString("Select bitmap file", 66);
                    TextureFileName = string.Empty;
                }
                else {
                    // TextureFileName gets the resolved path, which may be empty or whitespace
                    // when the file was not found; the tooltip then still names the stored file.
                    var full_path = Toolkit.FindFile(file_name_str);

                    if (string.IsNullOrWhiteSpace(full_path)) {
                        BitmapToolTipText = string.Format(Localization.LocalizeString("Unable to find bitmap file \"{0}\"", 67), file_name_str);
                        BitmapVariesText = Localization.LocalizeString("Select bitmap file", 68);
                    }
                    else {
                        BitmapToolTipText = full_path;
                        BitmapVariesText = string.Empty;
                    }

                    TextureFileName = full_path;
                }
            }
        }

        /// <summary>
        /// Called once a field has been written to a content; only tile size changes trigger work
        /// here.
        /// </summary>
        private void OnFieldValueSet(FlamingoRenderTexture content, Field field)
        {
            if (content == null)
                return;

            if (field.Name != FlamingoRenderTexture.Keys.TileSize) {
                return;
            }

            // The texture mapping lives on the top-level material, so it is updated only when the
            // texture sits under a Flamingo material; the active Rhino document is used.
            var m = content.TopLevelParent as FlamingoRenderMaterial;
            if (m != null) {
                FlamingoDoc.FromRhinoDoc(RhinoDoc.ActiveDoc).UpdateTextureMapping(RhinoDoc.ActiveDoc, m);
            }
        }

        #endregion

        #region Commands

        public void OnImageButtonClick()
        {
            OnImageButtonClick(true, string.Empty);
        }

        /// <summary>
        /// Write-only property used as a command: assigning a path sets it on the selected textures
        /// without showing the file dialog.
        /// </summary>
        public string OnTextureButtonClicked
        {
            set
            {
                OnImageButtonClick(false, value);
            }
        }

        /// <summary>
        /// Applies one file name to every selected Flamingo texture, either chosen in a dialog or
        /// passed in by the caller.
        /// </summary>
        private void OnImageButtonClick(bool showFileDailog, string newFileName)
        {
            var contentList = GetTContentList();
            if (contentList.Count < 1)
                return;

            var bitmaprendercontents = new List<FlamingoRenderTexture>();

            string file_name = string.Empty;
            // Contents of other types are skipped; the first non-empty file name among the
            // textures seeds the dialog's starting file.
            foreach (var rc in contentList.OfType<FlamingoRenderTexture>()) {
                bitmaprendercontents.Add(rc);
                if (string.IsNullOrEmpty(file_name))
                    file_name = rc.FileName;
            }

            if (bitmaprendercontents.Count < 1)
                return;

            string new_file_name = newFileName;
            if(showFileDailog)
                new_file_name = Rhino.Input.RhinoGet.GetFileName(Rhino.Input.Custom.GetFileNameMode.OpenImage, file_name, Localization.LocalizeString("Bitmap Id", 69), Flamingo.UI.Windows.MainRhinoWindow());

            if (string.IsNullOrEmpty(new_file_name))
                return;

            // With one texture, an unchanged name (compared ordinally) is not written again; with
            // several, the name is always written so that all of them match.
            if (bitmaprendercontents.Count == 1 && new_file_name.Equals(file_name, StringComparison.Ordinal))
                return;

            // Each setter call writes to the content directly, not through the base class's field
            // system.
            foreach (var renderContent in bitmaprendercontents) {
                renderContent.FileName = new_file_name;
            }
        }

        #endregion

        #region Nonfield Properties

        public float MinTileSize
        {
            get { return DEFAULT_TILE_SIZE; }
        }

        /// <summary>
        /// Upper clamp for tile size, the largest decimal value cast to float (about 7.9e28).
        /// </summary>
        public float MaxTileSize
        {
            get { return (float)decimal.MaxValue; }
        }

        public string BitmapToolTipText
        {
            get { return m_bitmap_tool_tip_text; }
            set { SetProperty(() => BitmapToolTipText, value, ref m_bitmap_tool_tip_text); }
        }

        public string TextureFileName
        {
            get { return m_file_name; }
            set { SetProperty(() => TextureFileName, value, ref m_file_name); }
        }

        public string BitmapVariesText
        {
            get { return m_bitmap_varies_text; }
            set { SetProperty(() => BitmapVariesText, value, ref m_bitmap_varies_text); }
        }

        public string BitmapResolutionText
        {
            // Never returns an empty string; a single space stands in when no text has been set.
            get { return !string.IsNullOrEmpty(m_bitmap_resolution_text) ? m_bitmap_resolution_text : " "; }
            set { SetFieldValue(() => BitmapResolutionText, ref m_bitmap_resolution_text, value); }
        }

        public int BitmapWidth
        {
            get { return m_bitmap_width; }
            set { SetProperty(() => BitmapWidth, value, ref m_bitmap_width); }
        }

        public int BitmapHeight
        {
            get { return m_bitmap_height; }
            set { SetProperty(() => BitmapHeight, value, ref m_bitmap_height); }
        }

        public Nullable<bool> LockAspectRatio
        {
            get
            {
                return m_lock_aspect_ratio;
            }
            set
            {
                SetFieldValue(FlamingoRenderTexture.Keys.LockAspectRatio, () => LockAspectRatio, ref m_lock_aspect_ratio, value);
            }
        }

        public bool LockAspectRatioThreeState
        {
            get { return m_lock_aspect_ratio_three_state; }
            set { SetProperty(() => LockAspectRatioThreeState, value, ref m_lock_aspect_ratio_three_state); }
        }

        #endregion

        #region Tab UI

        /// <summary>
        /// Clamps the stored value to the allowed range, then converts it to Rhino units for
        /// display.
        /// </summary>
        public float TileWidth
        {
            get
            {
                return ToRhinoUnits(Math.Max(MinTileSize,
                                         Math.Min(MaxTileSize, m_tile_width)));
            }
            set
            {
                SetTileSize(() => TileWidth, value, false);
            }
        }

        public string TileWidthVariesText
        {
            get { return m_tile_width_varies_text; }
            set { SetFieldValue(() => TileWidthVariesText, ref m_tile_width_varies_text, value); }
        }

        public float TileHeight
        {
            get
            {
                return ToRhinoUnits(Math.Max(MinTileSize,
                                         Math.Min(MaxTileSize, m_tile_height)));
            }
            set
            {
                SetTileSize(() => TileHeight, value, true);
            }
        }

        public string TileHeightVariesText
        {
            get { return m_tile_height_varies_text; }
            set { SetFieldValue(() => TileHeightVariesText, ref m_tile_height_varies_text, value); }
        }

        /// <summary>
        /// Builds the new tile size from the edited dimension and the unchanged one, applies the
        /// aspect ratio lock, and writes both components as one Point2F field.
        /// </summary>
        private void SetTileSize<T>(System.Linq.Expressions.Expression<Func<T>> property, float value, bool height)
        {
            // The input is converted to Flamingo units before clamping, so the limits apply in
            // Flamingo units.
            var corrected_value = Math.Max(MinTileSize, Math.Min(MaxTileSize, ToFlamingoUnits(value)));

            Point2f oldSize = new Point2f(m_tile_width, m_tile_height);
            Point2f newSize = new Point2f(height ? m_tile_width : corrected_value, height ? corrected_value : m_tile_height);
            // Only an explicitly true lock with a known bitmap size adjusts the other dimension.
            // For a 200 by 100 bitmap and a width set to 2 Flamingo units, the height becomes 2 *
            // (100 / 200) = 1, held at no less than MinTileSize.
            if (LockAspectRatio == true && BitmapWidth > 0 && BitmapHeight > 0) {
                if (height) {
                    newSize.X = Math.Max(MinTileSize, newSize.Y * ((float)BitmapWidth / (float)BitmapHeight));
                }
                else {
                    newSize.Y = Math.Max(MinTileSize, newSize.X * ((float)BitmapHeight / (float)BitmapWidth));
                }
            }

            m_tile_width = newSize.X;
            m_tile_height = newSize.Y;

            // oldSize is a local copy, so only the content field and the backing fields written
            // above carry the new size.
            SetFieldValue(FlamingoRenderTexture.Keys.TileSize, property, ref oldSize, newSize);

            // Both dimensions are notified, because the aspect ratio lock can change the one that
            // was not edited.
            RaisePropertyChanged(() => TileWidth);
            RaisePropertyChanged(() => TileHeight);
        }

        public float OffsetX
        {
            get
            {
                return ToRhinoUnits(m_offset_x);
            }
            set
            {
                SetOffset(() => OffsetX, value, false);
            }
        }

        public string OffsetXVariesText
        {
            get { return m_offset_x_varies_text; }
            set { SetFieldValue(() => OffsetXVariesText, ref m_offset_x_varies_text, value); }
        }

        public float OffsetY
        {
            get
            {
                return ToRhinoUnits(m_offset_y);
            }
            set
            {
                SetOffset(() => OffsetY, value, true);
            }
        }

        public string OffsetYVariesText
        {
            get { return m_offset_y_varies_text; }
            set { SetFieldValue(() => OffsetYVariesText, ref m_offset_y_varies_text, value); }
        }

        /// <summary>
        /// Same pattern as SetTileSize without clamping or aspect ratio: converts to Flamingo
        /// units, replaces one component, writes both as one Point2F field, and notifies both axes.
        /// </summary>
        private void SetOffset<T>(System.Linq.Expressions.Expression<Func<T>> property, float value, bool yDirection)
        {
            var corrected_value = ToFlamingoUnits(value);

            Point2f oldSize = new Point2f(m_offset_x, m_offset_y);
            Point2f newSize = new Point2f(yDirection ? m_offset_x : corrected_value, yDirection ? corrected_value : m_offset_y);

            m_offset_x = newSize.X;
            m_offset_y = newSize.Y;

            SetFieldValue(FlamingoRenderTexture.Keys.Offset, property, ref oldSize, newSize);

            RaisePropertyChanged(() => OffsetX);
            RaisePropertyChanged(() => OffsetY);
        }

        public float Rotation
        {
            get { return m_rotation; }
            // The limits span the full float range, so rotation is not clamped in practice.
            set { SetFieldValue(FlamingoRenderTexture.Keys.Rotation, () => Rotation, ref m_rotation, value, float.MinValue, float.MaxValue); }
        }

        public string RotationVariesText
        {
            get { return m_rotation_varies_text; }
            set { SetFieldValue(() => RotationVariesText, ref m_rotation_varies_text, value); }
        }

        #endregion
    }
}
