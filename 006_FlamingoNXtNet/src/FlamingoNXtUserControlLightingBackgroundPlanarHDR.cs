/*
 * Edits the background image settings of one background slot of the active document: the image
 * file, its projection, planar scale and offset values or sphere angles and rotation, and the sun
 * and sky channels. InitializeLightingBackground copies document values into the controls while
 * change handling is switched off. After that, each control's event handler writes its value back
 * through OnChangeEnabled, which returns the active document only while the m_bEnableOnChange gate
 * is open. SetImageProjectionControls rebuilds the table rows for the chosen projection and swaps
 * the image preview and the azimuth circle in one shared cell, while the view cone on the circle
 * follows the active view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.WinForms;
using Rhino.UI.Help;

namespace FlamingoNXtNet
{
    /// <summary>
    /// This is an attempt to make a 'drop-in' Windows User Control replacement for the 'LIGHTING_BACKGROUND_PLANAR_HDR'.
    /// This will allow modeless toolbar access to this dialog. In fact, this UserControl will be used for both the
    /// modeless and modal dialogs.
    /// </summary>
    public partial class FlamingoNXtUserControlLightingBackgroundPlanarHDR : UserControl
    {
        /// <summary>
        /// True when the view cone on the azimuth circle may be stale; it is recomputed the next
        /// time the control becomes visible, and cleared by either UpdateViewCone overload.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private bool m_bViewDirty = true;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent = null;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private HelpComponent m_HelpComponent = null;

        /// <summary>
        /// The owning background page; exposed through LightingBackground.
        /// </summary>
        protected FlamingoNXtUserControlLightingBackground m_LightingBackground = null;
        /// <summary>
        /// Background slot index passed to every document getter and setter; it stays -1 until
        /// InitializeLightingBackground supplies one.
        /// </summary>
        protected int m_iWhich = -1;
        /// <summary>
        /// Gate read by OnChangeEnabled. Code that sets control values itself turns it off so that
        /// the resulting change events do not write back into the document.
        /// </summary>
        protected bool m_bEnableOnChange;
        /// <summary>
        /// File name as stored in the document; used as the browse dialog's start path when the
        /// located name is empty.
        /// </summary>
        protected string m_sFileName;
        /// <summary>
        /// Result of Util.FindFile on m_sFileName; drives the browse button image and the browse
        /// dialog.
        /// </summary>
        protected string m_sFindFileName;
        /// <summary>
        /// Cell that the azimuth circle holds in the designer layout, captured in the constructor
        /// so that SwapControls can put either the circle or the image preview there.
        /// </summary>
        protected TableLayoutPanelCellPosition m_AzimuthCellPos;
        /// <summary>
        /// The defaults match the designer's span of 2 columns and 5 rows; the constructor
        /// overwrites both from the actual layout.
        /// </summary>
        protected int m_AzimuthColSpan = 2;
        protected int m_AzimuthRowSpan = 5;

        private Label labelWidth;
        private Label labelBottom;
        private Label labelTop;
        private MIROZO.WinForms.RMAUINumericUpDown numberWidth;
        private MIROZO.WinForms.RMAUIBackgroundImageUserControl m_BackgroundImageUserControl;
        private Label labelRotation;
        private MIROZO.WinForms.RMAUINumericUpDown YOffset;
        public Button BrowseHdr;
        private MIROZO.WinForms.RMAUINumericUpDown YScale;
        private MIROZO.WinForms.RMAUINumericUpDown numberBottom;
        private MIROZO.WinForms.RMAUINumericUpDown XOffset;
        private Label XScaleLbl;
        private MIROZO.WinForms.RMAUINumericUpDown XScale;
        private Label XOffsetLbl;
        private MIROZO.WinForms.RMAUINumericUpDown numberTop;
        private Label YScaleLbl;
        private MIROZO.WinForms.RMAUINumericUpDown HdrAz;
        private ComboBox Projection;
        private MIROZO.WinForms.ImageWidthButton AzimuthControl;
        private Label YOffsetLbl;

        private ComboBox comboBoxSkyChannel;
        private ComboBox comboBoxChannel;
        private Label labelSkyChannel;
        private Label labelChannel;
        private TableLayoutPanel tableLayoutPanelMain;
        private Button buttonAnglesFromView;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Private constructor just used by Visual Studio to create this control
        /// </summary>
        private FlamingoNXtUserControlLightingBackgroundPlanarHDR()
        {
            // Builds only the designer layout, with no document wiring, help component or view
            // event subscription.
            InitializeComponent();
        }

        public FlamingoNXtUserControlLightingBackgroundPlanarHDR(FlamingoNXtUserControlLightingBackground main_page)
        {
            // Stored before InitializeComponent so the owning page is available to anything that
            // runs during construction.
            m_LightingBackground = main_page;

            // Must run before the layout queries below, because the table and the azimuth circle
            // do not exist until it returns.
            InitializeComponent();

            Localize.LocalizeForm(this);

            // Cell and spans are read here, while the azimuth circle is still in its designer
            // cell; later swaps may remove it from the table.
            m_AzimuthCellPos = tableLayoutPanelMain.GetPositionFromControl(AzimuthControl);
            m_AzimuthColSpan = tableLayoutPanelMain.GetColumnSpan(AzimuthControl);
            m_AzimuthRowSpan = tableLayoutPanelMain.GetRowSpan(AzimuthControl);

            // The circle's azimuth and width-angle edits are routed to the document through these
            // two handlers.
            AzimuthControl.AzimuthChanged += new ImageWidthButton.AzimuthChangedEventHandler(HdrAzHolder_AzmuthChanged);
            AzimuthControl.WidthAngleChanged += new ImageWidthButton.AzimuthChangedEventHandler(HdrAzHolder_WidthAngleChanged);

            // Since AzimuthControl and m_BackgroundImageUserControl will be swapped...
            m_BackgroundImageUserControl.Size = AzimuthControl.Size;
            // The preview starts hidden and outside the table; SwapControls brings it in for
            // planar projection.
            m_BackgroundImageUserControl.Visible = false;
            m_BackgroundImageUserControl.ImageDragging += BackgroundImageUserControl_ImageDragging;

            // Setup the FlamingoNXtSetupFormOrUserControlComponent
            if (components == null)
            {
                // The designer code creates no container, so one is made here to own the set-up
                // and help components, which Dispose releases.
                components = new System.ComponentModel.Container();
            }

            // NOTE: The FlamingoNXtSetupFormOrUserControlComponent MUST be created PRIOR to creating
            // HelpComponent because it provides the IDC_STATIC_DESCRIPTION!
            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
            // Links the set-up component to this control.
            m_SetUpComponent.AttachedToUserControl = this;

            //Setup the HelpComponent
            m_HelpComponent = HelpComponent.New(this, "IDH_LIGHTING_BACKGROUND_PLANAR_HDRI", true, components);

            // Monitor for view changes. If changed, the view can be dirty.
            MRhinoEventWatcher.SetActiveView += MRhinoEventWatcher_ViewEventHandler;
        }

        /// <summary>
        /// Runs on every active-view change. A visible control updates its cone at once, and a
        /// hidden one defers the update to OnVisibleChanged.
        /// </summary>
        private void MRhinoEventWatcher_ViewEventHandler(MRhinoView view)
        {
            if (Visible)
            {
                UpdateViewCone();
            }
            else
            {
                m_bViewDirty = true;
            }
        }

        public FlamingoNXtUserControlLightingBackground LightingBackground { get { return m_LightingBackground; } }
        public int Which { get { return m_iWhich; } }

        /// <summary>
        /// Loads slot iWhich from doc into every control. The gate is closed for the whole load, so
        /// the SelectedIndexChanged and ValueChanged handlers ignore these assignments. A null doc
        /// only sets the slot and reopens the gate.
        /// </summary>
        public void InitializeLightingBackground(CFlamingoNXtArDoc doc, int iWhich)
        {
            m_iWhich = iWhich;

            m_bEnableOnChange = false;

            if (doc != null)
            {
                // Setting the index fires Projection_SelectedIndexChanged, but with the gate
                // closed it does not rebuild the layout; SetImageProjectionControls is called
                // explicitly further down.
                Projection.SelectedIndex = doc.GetBackgroundProjection(Which);

                m_sFileName = doc.GetBgHdrFilename(Which);
                // The located path is kept separately from the stored one; BrowseHdr_Click
                // compares against it.
                m_sFindFileName = Util.FindFile(m_sFileName);

                UpdateHdrImageButton(m_sFindFileName);

                // Width and rotation go to the circle first; SetImageProjectionControls later
                // replaces WidthAngle, restoring the document value only for sphere projection.
                AzimuthControl.WidthAngle = doc.GetBgWidthAngle(Which);
                AzimuthControl.Azimuth = doc.GetBgHdrRotation(Which);

                // Top uses angle index 1 and bottom index 0; the document holds radians and the
                // spin boxes show degrees.
                Util.InitNumericUpDownControl(numberTop, -90, 90, Util.RadianToDegree(doc.GetBgImageAngle(1, Which)));
                Util.InitNumericUpDownControl(numberBottom, -90, 90, Util.RadianToDegree(doc.GetBgImageAngle(0, Which)));
                Util.InitNumericUpDownControl(numberWidth, 0, 360, Util.RadianToDegree(doc.GetBgWidthAngle(Which)));

                // Couples the two spin boxes so that top can never go below bottom; for example
                // bottom 10 and top 40 give top a minimum of 10 and bottom a maximum of 40.
                numberTop.Minimum = numberBottom.Value;
                numberBottom.Maximum = numberTop.Value;

                XScale.Increment = 0.1M;
                // Scale values go to both the spin box and the image preview so the preview
                // matches before any drag.
                SetNumericUpDownValue(XScale, doc.GetBgImageXScale(Which));
                m_BackgroundImageUserControl.XScale = doc.GetBgImageXScale(Which);

                YScale.Increment = 0.1M;
                SetNumericUpDownValue(YScale, doc.GetBgImageYScale(Which));
                m_BackgroundImageUserControl.YScale = doc.GetBgImageYScale(Which);

                XOffset.Increment = 0.01M;
                // Offsets are shown with the opposite sign to the document: a stored X offset of
                // 0.25 appears as -0.25, and the same sign flip is undone in FloatValueChanged and
                // the drag handler.
                SetNumericUpDownValue(XOffset, -doc.GetBgImageXOffset(Which));
                m_BackgroundImageUserControl.XOffset = -doc.GetBgImageXOffset(Which);

                YOffset.Increment = 0.01M;
                SetNumericUpDownValue(YOffset, -doc.GetBgImageYOffset(Which));
                m_BackgroundImageUserControl.YOffset = -doc.GetBgImageYOffset(Which);

                // Runs after all values are set, so the rows shown for the projection already hold
                // their loaded values.
                SetImageProjectionControls(doc);

                // A document without a sun shows no selected channel.
                comboBoxChannel.SelectedIndex = (doc.Sun == null ? -1 : doc.Sun.Channel);
                comboBoxSkyChannel.SelectedIndex = doc.SkyChannel;
            }

            m_bEnableOnChange = true;
        }

        /// <summary>
        /// Hides removeControl and shows addControl in the given cell. Spans are set before Add so
        /// the added control takes them at once. Each step checks membership, so repeating the call
        /// with the same pair changes nothing.
        /// </summary>
        protected void SwapControls( // args...
            Control removeControl, Control addControl,
            int col, int row, int colSpan, int rowSpan
            )
        {
            removeControl.Visible = false;
            addControl.Visible = true;

            if (tableLayoutPanelMain.Controls.Contains(removeControl))
            {
                tableLayoutPanelMain.Controls.Remove(removeControl);
            }

            if (!tableLayoutPanelMain.Controls.Contains(addControl))
            {
                tableLayoutPanelMain.SetColumnSpan(addControl, colSpan);
                tableLayoutPanelMain.SetRowSpan(addControl, rowSpan);
                tableLayoutPanelMain.Controls.Add(addControl, col, row);
            }
        }

        /// <summary>
        /// Puts the label at column col and its control at col + 1 in the same row, adding each
        /// only if the table does not already hold it, and makes both visible.
        /// </summary>
        protected void InsertLabelAndControl( // args...
            Label label, Control control, int col, int row
            )
        {
            label.Visible = control.Visible = true;

            if (!tableLayoutPanelMain.Controls.Contains(label))
            {
                tableLayoutPanelMain.Controls.Add(label, col, row);
            }

            if (!tableLayoutPanelMain.Controls.Contains(control))
            {
                tableLayoutPanelMain.Controls.Add(control, col + 1, row);
            }
        }

        /// <summary>
        /// Pairs labels[i] with controls[i] in consecutive rows starting at row; for example four
        /// pairs from row 1 fill rows 1 to 4. controls must be at least as long as labels.
        /// </summary>
        protected void InsertLabelAndControl( // args...
            Label[] labels, Control[] controls, int col, int row
            )
        {
            for (int i = 0; i < labels.Length; ++i)
            {
                InsertLabelAndControl(labels[i], controls[i], col, row + i);
            }
        }

        /// <summary>
        /// Takes both members of a label/control pair out of the table through the shared utility.
        /// </summary>
        protected void RemoveLabelAndControl(Label label, Control control)
        {
            Util.RemoveControl(this, tableLayoutPanelMain, label);
            Util.RemoveControl(this, tableLayoutPanelMain, control);
        }

        /// <summary>
        /// Removes each label with the control at the same index; the arrays are paired by
        /// position.
        /// </summary>
        protected void RemoveLabelAndControl(Label[] labels, Control[] controls)
        {
            for (int i = 0; i < labels.Length; ++i)
            {
                RemoveLabelAndControl(labels[i], controls[i]);
            }
        }

        /// <summary>
        /// Rebuilds the layout for Projection.SelectedIndex. Every optional row is removed first.
        /// Index 0 (plane) shows the image preview with scale and offset rows. Index 1 (sphere)
        /// shows the azimuth circle with top, bottom and width rows. Index 2 (cube) shows the
        /// circle alone. Rotation and the angles-from-view button come back whenever the circle is
        /// in the table. Afterwards the control's height is fitted to its last row.
        /// </summary>
        protected void SetImageProjectionControls(CFlamingoNXtArDoc doc)
        {
            try
            {
                bool planarProjection = false;
                bool spherical = false;

                // Planar rows in display order, paired by index with their controls.
                Label[] labelsPlanar = new Label[] { XScaleLbl, YScaleLbl, XOffsetLbl, YOffsetLbl };
                Control[] controlsPlanar = new Control[] { XScale, YScale, XOffset, YOffset };

                Label[] labelsSpherical = new Label[] { labelTop, labelBottom, labelWidth };
                Control[] controlsSpherical = new Control[] { numberTop, numberBottom, numberWidth };

                // Suppress layout until the final removal/insertion of controls...
                tableLayoutPanelMain.SuspendLayout();

                // Common
                RemoveLabelAndControl(labelsPlanar, controlsPlanar);
                // All three groups are removed unconditionally, so switching between any two
                // projections starts from the same empty set of rows.
                RemoveLabelAndControl(labelsSpherical, controlsSpherical);
                // Rotation lives beside the circle at column 2, row 5; it is reinserted below only
                // when the circle is present.
                RemoveLabelAndControl(labelRotation, HdrAz);
                Util.RemoveControl(this, tableLayoutPanelMain, buttonAnglesFromView);

                // float.MinValue stays in place for plane and cube; only the sphere case replaces
                // it with the document's width angle.
                AzimuthControl.WidthAngle = float.MinValue; // turn off, "sky disk" draws "undesired sky" behind sky image

                switch (Projection.SelectedIndex)
                {
                    case 0: // Plane Projection
                        // Plane: the image preview takes the circle's captured cell and spans.
                        SwapControls(AzimuthControl, m_BackgroundImageUserControl, m_AzimuthCellPos.Column, m_AzimuthCellPos.Row, m_AzimuthColSpan, m_AzimuthRowSpan);
                        planarProjection = true;
                        break;

                    case 1: // Sphere Projection
                        AzimuthControl.WidthAngle = doc.GetBgWidthAngle(Which); // restore ability to see true sky
                        // Sphere and cube both move the circle back into its captured cell and
                        // hide the preview.
                        SwapControls(m_BackgroundImageUserControl, AzimuthControl, m_AzimuthCellPos.Column, m_AzimuthCellPos.Row, m_AzimuthColSpan, m_AzimuthRowSpan);
                        spherical = true;
                        break;

                    case 2: // Cube Projection
                        SwapControls(m_BackgroundImageUserControl, AzimuthControl, m_AzimuthCellPos.Column, m_AzimuthCellPos.Row, m_AzimuthColSpan, m_AzimuthRowSpan);
                        break;
                }

                // Common
                if (planarProjection)
                {
                    // Planar rows start at row 1, under the projection list that fills row 0.
                    InsertLabelAndControl(labelsPlanar, controlsPlanar, 0, 1);
                }

                if (spherical)
                {
                    InsertLabelAndControl(labelsSpherical, controlsSpherical, 0, 1);
                }

                // True for sphere and cube after the swap above, false for plane.
                if (tableLayoutPanelMain.Controls.Contains(AzimuthControl))
                {
                    InsertLabelAndControl(labelRotation, HdrAz, 2, 5);
                    Util.InsertControlInLayoutPanel(tableLayoutPanelMain, buttonAnglesFromView, 2, 6);
                }

                // Update the angles...
                if (Visible && AzimuthControl.Visible && tableLayoutPanelMain.Controls.Contains(AzimuthControl))
                {
                    // The cone is only recomputed when it can be seen; in every other case it is
                    // marked dirty for OnVisibleChanged.
                    UpdateViewCone();
                }
                else
                {
                    m_bViewDirty = true;
                }

                // Resume layout and perform...
                tableLayoutPanelMain.ResumeLayout();

                // The final width may have changed...
                // Mono puts a window made before its parent's outside it: the panel's is made first.
                if (Type.GetType("Mono.Runtime") != null && !IsHandleCreated)
                    CreateHandle();
                // Converts the sky channel list's bounds from the panel's coordinates into this
                // control's coordinates. Its bottom plus its bottom margin becomes the new height;
                // a bottom of 200 with a margin of 3 gives a height of 203.
                var rect = tableLayoutPanelMain.RectangleToScreen(comboBoxSkyChannel.Bounds);
                var rectClient = RectangleToClient(rect);
                var bottom = rectClient.Bottom + comboBoxSkyChannel.Margin.Bottom;
                // Lowers the minimum height first, because a minimum above the target would keep
                // Height from shrinking to it.
                if (MinimumSize.Height > bottom)
                {
                    MinimumSize = new Size(MinimumSize.Width, bottom);
                }
                Height = bottom;

                // Lets the owning background page react to the new size of this control.
                FlamingoNXtUserControlLightingBackground parent = Parent as FlamingoNXtUserControlLightingBackground;
                if (parent != null)
                {
                    parent.OnCurrentControlLayoutChanged();
                }
            }
            catch (Exception)
            {
                // no-op, just prevent crash
            }
        }

        /// <summary>
        /// This gets called any time the Visible property changes.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // The base call comes first so that the Visible value read below is current.
            base.OnVisibleChanged(e);
            if (Visible && m_bViewDirty)
            {
                UpdateViewCone();
            }
        }

        /// <summary>
        /// The shared utility updates both the browse button and the azimuth circle from the image
        /// file.
        /// </summary>
        private void UpdateHdrImageButton(string sFileName)
        {
            Util.UpdateHdrImageButton(sFileName, BrowseHdr, AzimuthControl);
        }

        /// <summary>
        /// Recomputes the cone from the active view while keeping the circle's current azimuth. The
        /// dirty flag is cleared before the attempt, so when the angles cannot be computed the cone
        /// stays as it was until the next view or projection change.
        /// </summary>
        private void UpdateViewCone()
        {
            m_bViewDirty = false;

            // Only the view center and width are used here; top and bottom are computed but
            // dropped.
            float viewCenter = 0, viewWidth = 0;
            {
                float top, bot;
                // Passes true so that a failure to read view angles does not interrupt the
                // automatic update.
                if (AnglesFromView(out top, out bot, out viewCenter, out viewWidth, true))
                {
                    UpdateViewCone(AzimuthControl.Azimuth, viewCenter, viewWidth);
                }
            }
        }

        /// <summary>
        /// Sets the circle's azimuth and a cone centered on viewCenter; a center of 1.0 with a
        /// width of 0.8 gives a start of 0.6 and an end of 1.4.
        /// </summary>
        private void UpdateViewCone(float rotation, float viewCenter, float viewWidth)
        {
            m_bViewDirty = false;

            AzimuthControl.Azimuth = rotation;

            AzimuthControl.ViewStart = viewCenter - viewWidth / 2;
            AzimuthControl.ViewEnd = viewCenter + viewWidth / 2;
        }

        /// <summary>
        /// Turns the utility's view angles into background angles. top is vert + diag and bot is
        /// vert - diag, both clamped; for vert 0.2 and diag 0.5 they are 0.7 and -0.3 before
        /// clamping. width is twice the horizontal angle and rotation is the view angle. On failure
        /// all four outputs are zero and the result is false.
        /// </summary>
        private bool AnglesFromView(out float top, out float bot, out float rotation, out float width, bool bFailQuietly)
        {
            double rad_angle = 0;
            double rad_vert = 0;
            double rad_horz = 0;
            double rad_diag = 0;
            {
                // bFailQuietly is passed through unchanged, so the caller decides how a failure is
                // handled.
                bool bRet = Util.CalculateViewAngles(bFailQuietly
                    , out rad_angle, out rad_vert, out rad_horz, out rad_diag);

                if (bRet)
                {
                    top = RMAUIConeOfVision.ClampAngle((float)(rad_vert + rad_diag));
                    bot = RMAUIConeOfVision.ClampAngle((float)(rad_vert - rad_diag));
                    width = (float)(rad_horz * 2d);
                    rotation = (float)rad_angle;
                    return true;
                }
            }
            // The out parameters must be assigned on every path, including failure.
            top = bot = rotation = width = 0.0f;
            return false;
        }

        /// <summary>
        /// Opens the image file dialog starting from the located file name, or from the stored name
        /// when that is empty.
        /// </summary>
        private void BrowseHdr_Click(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                string sFindFileName = m_sFindFileName;

                // Issue 1188: m_sFindFileName is empty, then fallback to m_sFileName.
                if (sFindFileName == null || sFindFileName.Length < 1)
                {
                    sFindFileName = m_sFileName;
                }

                string sNewEnvFileName = null;
                Util.GetHdrFileNameDialog(this, true, true, sFindFileName, out sNewEnvFileName);
                // Only a non-null name that differs from the start name, ignoring case, is
                // applied, so cancelling or picking the same file leaves everything unchanged.
                if(sNewEnvFileName != null && string.Compare(sNewEnvFileName, sFindFileName, true) != 0)
                {
                    // Both names are set to the chosen path, since it came from the dialog rather
                    // than from a search.
                    m_sFileName = sNewEnvFileName;
                    m_sFindFileName = sNewEnvFileName;

                    UpdateHdrImageButton(sNewEnvFileName);

                    // The document receives the new path before the modified flag is set in
                    // DoPostChange.
                    doc.SetBgHdrFilename(m_sFindFileName, Which);

                    // 1168: Doesn't change UI layout
                    DoPostChange(doc, false);
                }
            }
        }

        /// <summary>
        /// Fills a spin box with a full float range so that any document value fits, without the
        /// box rejecting out-of-range values.
        /// </summary>
        protected void SetNumericUpDownValue(NumericUpDown control, float f)
        {
            Util.InitNumericUpDownControl(control, Single.MinValue, Single.MaxValue, f);
        }

        /// <summary>
        /// Called while the preview image is dragged. The new values go to the document with
        /// offsets negated, and the document values are then read back into the spin boxes with the
        /// gate closed, so FloatValueChanged does not write them a second time.
        /// </summary>
        public void BackgroundImageUserControl_ImageDragging(RMAUIBackgroundImageUserControl sender,
            bool done_dragging, RMAUIBackgroundImageUserControl.Data new_value, RMAUIBackgroundImageUserControl.Data old_value)
        {
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                m_bEnableOnChange = false;

                // The scales are stored as dragged, and only the offsets change sign between the
                // preview and the document.
                doc.SetBgImageXScale(new_value.XScale, Which);
                doc.SetBgImageYScale(new_value.YScale, Which);
                doc.SetBgImageXOffset(-new_value.XOffset, Which);
                doc.SetBgImageYOffset(-new_value.YOffset, Which);

                SetNumericUpDownValue(XScale, doc.GetBgImageXScale(Which));
                SetNumericUpDownValue(YScale, doc.GetBgImageYScale(Which));
                SetNumericUpDownValue(XOffset, -doc.GetBgImageXOffset(Which));
                SetNumericUpDownValue(YOffset, -doc.GetBgImageYOffset(Which));

                m_bEnableOnChange = true;
            }
        }

        // user drags available circle -> new angle available
        private void HdrAzHolder_AzmuthChanged(object sender, MouseEventArgs e)
        {
            // The circle already holds the new azimuth when this event fires, so it is read from
            // the control rather than from the event arguments.
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                // Stores the circle's angle directly as the slot's rotation.
                doc.SetBgHdrRotation(AzimuthControl.Azimuth, Which);

                // 1168: Doesn't change UI layout
                DoPostChange(doc, false);
            }
        }

        // new angle already available
        private void HdrAzHolder_WidthAngleChanged(object sender, MouseEventArgs e)
        {
            // Stores the circle's width angle for this slot; unlike the azimuth handler, this one
            // does not call DoPostChange.
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                doc.SetBgWidthAngle(AzimuthControl.WidthAngle, Which);

                // Reapplies the top/bottom coupling so top cannot fall below the current bottom.
                numberTop.Minimum = numberBottom.Value;
            }
        }

        /// <summary>
        /// Writes the new projection first, because SetImageProjectionControls reads the width
        /// angle from the document for sphere projection.
        /// </summary>
        private void Projection_SelectedIndexChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                doc.SetBackgroundProjection(Projection.SelectedIndex, Which);

                SetImageProjectionControls(doc);

                // 1168: done dragging
                DoPostChange(doc, true);
            }
        }

        /// <summary>
        /// Shared by the four scale and offset spin boxes. The sender is matched by reference to
        /// choose the setting. Offsets go to the document negated and to the preview as shown, so
        /// an X offset of 0.3 stores -0.3. Any other sender updates nothing but still sets the
        /// modified flag.
        /// </summary>
        private void FloatValueChanged(object sender, EventArgs e)
        {
            var numberUpDown = sender as NumericUpDown;

            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null && numberUpDown != null)
            {
                // NumericUpDown holds a decimal; the document and the preview take a float.
                var newValue = decimal.ToSingle(numberUpDown.Value);

                if (numberUpDown == XScale)
                {
                    doc.SetBgImageXScale(newValue, Which);
                    m_BackgroundImageUserControl.XScale = newValue;
                }
                else if (numberUpDown == YScale)
                {
                    doc.SetBgImageYScale(newValue, Which);
                    m_BackgroundImageUserControl.YScale = newValue;
                }
                else if (numberUpDown == XOffset)
                {
                    doc.SetBgImageXOffset(-newValue, Which);
                    m_BackgroundImageUserControl.XOffset = newValue;
                }
                else if (numberUpDown == YOffset)
                {
                    doc.SetBgImageYOffset(-newValue, Which);
                    m_BackgroundImageUserControl.YOffset = newValue;
                }

                // 1168: done dragging
                DoPostChange(doc, true);
            }
        }

        /// <summary>
        /// Every handler calls this first and skips its work on null, which happens while the gate
        /// is closed or when no active document is available.
        /// </summary>
        private CFlamingoNXtArDoc OnChangeEnabled()
        {
            if (m_bEnableOnChange)
            {
                return Util.ActiveDoc();
            }
            return null;
        }

        /// <summary>
        /// Sets the host's active-document modified flag. With bDisableOnChange set, the gate is
        /// closed during that call, so handlers triggered by it return early; the previous gate
        /// state is then restored either way.
        /// </summary>
        private void DoPostChange(CFlamingoNXtArDoc doc, bool bDisableOnChange)
        {
            bool bEnableOnChangeOriginal = m_bEnableOnChange;

            if (bDisableOnChange)
            {
                m_bEnableOnChange = false;
            }

            // The modified flag is set on the host document, not on the background document passed
            // in.
            MRhinoDoc activeDoc = RhUtil.RhinoApp().ActiveDoc();
            if (activeDoc != null)
            {
                activeDoc.SetModifiedFlag(true);
            }

            m_bEnableOnChange = bEnableOnChangeOriginal;
        }

        /// <summary>
        /// Converts the top angle from degrees to radians for angle index 1, where 45 degrees
        /// becomes about 0.785, then caps the bottom angle at the new top.
        /// </summary>
        private void numberTop_ValueChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                doc.SetBgImageAngle(1, (Decimal.ToSingle(numberTop.Value) * (float)System.Math.PI / 180.0f), Which);
                numberBottom.Maximum = numberTop.Value;
            }
        }

        /// <summary>
        /// Stores the bottom angle as angle index 0 in radians, then raises the top minimum so it
        /// stays at or above the bottom.
        /// </summary>
        private void numberBottom_ValueChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                doc.SetBgImageAngle(0, Util.DegreeToRadian(Decimal.ToSingle(numberBottom.Value)), Which);
                numberTop.Minimum = numberBottom.Value;
            }
        }

        /// <summary>
        /// Needs a sun. The index is clamped to 0 through 7, so a cleared selection of -1 becomes
        /// channel 0. Only a real change reinitializes the sun and marks both the document and its
        /// lights as modified.
        /// </summary>
        private void comboBoxChannel_SelectedIndexChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if ((doc != null) && (doc.Sun != null))
            {
                int nextChannel = Math.Max(0, Math.Min(7, comboBoxChannel.SelectedIndex));
                if (doc.Sun.Channel != nextChannel)
                {
                    doc.Sun.Channel = nextChannel;
                    doc.Sun.Init();
                    doc.SetRhinoDocModifiedFlag(true);
                    doc.ModifiedFlags.SetLightFlags(true);
                }
            }
        }

        /// <summary>
        /// Same clamping and change check as the sun channel, without any sun to reinitialize.
        /// </summary>
        private void comboBoxSkyChannel_SelectedIndexChanged(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                int nextChannel = Math.Max(0, Math.Min(7, comboBoxSkyChannel.SelectedIndex));
                if (doc.SkyChannel != nextChannel)
                {
                    doc.SkyChannel = nextChannel;
                    doc.SetRhinoDocModifiedFlag(true);
                    doc.ModifiedFlags.SetLightFlags(true);
                }
            }
        }

        /// <summary>
        /// Copies the active view's angles into the document and controls. Passing false for
        /// bFailQuietly differs from the automatic update. The view angle becomes both the rotation
        /// and the cone center.
        /// </summary>
        private void buttonAnglesFromView_Click(object sender, EventArgs e)
        {
            CFlamingoNXtArDoc doc = OnChangeEnabled();
            if (doc != null)
            {
                float viewCenter = 0, viewWidth = 0;
                {
                    float top, bot;
                    if (AnglesFromView(out top, out bot, out viewCenter, out viewWidth, false))
                    {
                        // Closes the gate so that the spin box and circle assignments below do not
                        // write back to the document.
                        m_bEnableOnChange = false;

                        // Moved to here, because we are doing it by button click.
                        UpdateViewCone(viewCenter, viewCenter, viewWidth);

                        // Cube projection (index 2) stores float.MinValue as its width, the same
                        // off value that SetImageProjectionControls gives the circle for cube.
                        if (Projection.SelectedIndex > 1)
                        {
                            viewWidth = float.MinValue;
                        }

                        // The document receives the same width as the circle, including the off
                        // value for cube.
                        AzimuthControl.WidthAngle = viewWidth;

                        // Ensure the control is "clean"...
                        AzimuthControl.Refresh();

                        // The angles go to the document before the spin boxes are refilled from
                        // it, so the boxes show the stored values.
                        doc.SetBgImageAngle(0, bot, Which);
                        doc.SetBgImageAngle(1, top, Which);
                        doc.SetBgHdrRotation(viewCenter, Which);
                        doc.SetBgWidthAngle(viewWidth, Which);

                        // Copy document values into windows controls...
                        numberTop.Minimum = -90;
                        // Both limits are widened before the new values are assigned, because
                        // NumericUpDown throws when Value is outside its range. For example, with
                        // an old bottom of 30 and top of 40, a new bottom of 50 would exceed
                        // bottom's maximum of 40.
                        numberBottom.Maximum = 90;
                        numberBottom.Value = (decimal)Util.RadianToDegree(doc.GetBgImageAngle(0, Which));
                        numberTop.Value = (decimal)Util.RadianToDegree(doc.GetBgImageAngle(1, Which));
                        // The coupling is restored once both new values are in place.
                        numberTop.Minimum = numberBottom.Value;
                        numberBottom.Maximum = numberTop.Value;

                        // Update...
                        m_bEnableOnChange = true;
                    }
                }

            }
        }

        protected override void Dispose(bool disposing)
        {
            // The view event is static, so it is unsubscribed here to stop its handler from
            // keeping this control alive and updating it after disposal.
            if (disposing)
                MRhinoEventWatcher.SetActiveView -= MRhinoEventWatcher_ViewEventHandler;
            if (disposing && (components != null))
            {
                // Releases the container created in the constructor, which owns the set-up and
                // help components.
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
