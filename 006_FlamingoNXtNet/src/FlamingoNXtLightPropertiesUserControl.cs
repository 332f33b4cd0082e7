/*
 * Shows and edits render-light settings for the current selection, which can mix Rhino light
 * objects with ordinary objects that carry light user data. AddPageToControlBar scans the
 * selection into two lists of id and serial-number records and counts each kind of light.
 * InitControls merges every listed object's settings into a compare object, so a field that
 * differs across the selection shows as indeterminate or "varies". Each control handler calls
 * ModifyObjects for one field, which writes the value to every listed object inside one undo
 * record. Document event watchers rebuild the lists and controls when a listed object changes
 * outside an edit, and two flags stop values set by code from re-entering ModifyObjects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using FlamingoNXtNet.UI;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using MIROZO.WinForms;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Hosted by a properties page that supplies the selection. Only the public constructor wires
    /// document events and control events, so the private one yields a bare layout with no page.
    /// </summary>
    public class FlamingoNXtLightPropertiesUserControl : UserControl
    {
        /// <summary>
        /// Pairs an object's attribute id with its runtime serial number. RhinoObject looks the
        /// object up by serial number and then drops the hit if its id differs, so both values are
        /// needed to notice a stale entry.
        /// </summary>
        internal class CEditObject
        {
            private uint m_serial_number = 0;
            private Guid m_guid = Guid.Empty;

            public CEditObject(Guid guid, uint sn)
            {
                m_guid = guid;
                m_serial_number = sn;
            }
            public Guid ID { get { return m_guid; } }
            public uint SerialNumber { get { return m_serial_number; } }
        }

        /// <summary>
        /// ModifyObjects takes one of these members, and after a successful write it passes the
        /// member's integer value to m_CompareLightProps.Fields.SetFieldSame. That integer is
        /// therefore what identifies the field in the compare object's field set.
        /// </summary>
        private enum modify_field
        {
            on_field = 0,
            visible_field = 1,
            name_field = 2,
            distribution_field,
            beam_angle_field,
            radius_field,
            watts_field,
            brightness_from_file_field,
            color_field,
            use_object_color_filed,
            channel_field,
            use_ies_file_field,
            ies_file_field,
 
            /// <summary>
            /// Kept last so its value equals the number of members before it.
            /// </summary>
            field_count
        }
        /// <summary>
        /// Non-light objects whose light user data holds a non-null ArLight. RhinoObject indexes
        /// these first, before any entry of m_light_list.
        /// </summary>
        private List<CEditObject> m_object_list = new List<CEditObject>();
        /// <summary>
        /// Rhino light objects, minus directional lights, which AddPageToControlBar leaves out.
        /// </summary>
        private List<CEditObject> m_light_list = new List<CEditObject>();
        /// <summary>
        /// Merged settings of the selection, rebuilt by InitControls. The browse and color handlers
        /// also write the chosen file name or color into it before calling ModifyObjects, which
        /// reads those values back from here.
        /// </summary>
        private CFlamingoNXtArLightCompare m_CompareLightProps = new CFlamingoNXtArLightCompare();

        /// <summary>
        /// Both components are created in the public constructor and owned by the components
        /// container, and the attributes keep the designer from showing or serializing them.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        private Rhino.UI.Help.HelpComponent m_HelpComponent;

        CFlamingoNXtLightPropertiesPage m_LightPropertiesPage;
        /// <summary>
        /// Rhino spot lights only. Tagged objects with a spot distribution go to
        /// m_iSpotTaggedCount, and SpotTotal adds the two counts.
        /// </summary>
        int m_iSpotlightCount;
        /// <summary>
        /// Tagged objects whose distribution is spot. Together with m_iDirectionalCount, this
        /// decides whether the aim button is enabled.
        /// </summary>
        int m_iSpotTaggedCount;
        /// <summary>
        /// Counts both Rhino point lights and tagged objects with an isotropic distribution.
        /// </summary>
        int m_iPointCount;
        /// <summary>
        /// Only tagged objects reach this counter, because directional Rhino lights are dropped
        /// during the scan.
        /// </summary>
        int m_iDirectionalCount;
        /// <summary>
        /// Rectangular and linear counts come only from Rhino light objects.
        /// </summary>
        int m_iRectangularCount;
        int m_iLinearCount;

        /// <summary>
        /// Stays true for the whole of ModifyObjects. It blocks a nested ModifyObjects call, makes
        /// OnEventWatcher ignore the document events raised by the edit, and makes InitControls
        /// return early unless it is told to ignore the flag.
        /// </summary>
        protected bool m_bInEditMode;
        /// <summary>
        /// Set to false while code assigns control values, so the CheckedChanged,
        /// SelectedIndexChanged and similar handlers those assignments raise do not write back to
        /// the objects.
        /// </summary>
        protected bool m_bChangeEventOK;
        /// <summary>
        /// Localized placeholders shown when names or IES files differ across the selection.
        /// ModifyObjects compares against them so that a placeholder is never stored as a real name
        /// or file.
        /// </summary>
        protected string m_sNameVaries;
        protected string m_sFileNameVaries;
        /// <summary>
        /// Records whether the last scan found anything editable. OnEventWatcher reacts only while
        /// it is true.
        /// </summary>
        protected bool m_bPageAdded;

        /// <summary>
        /// Builds the designer layout only. No page is set, and no events or combo items are set
        /// up.
        /// </summary>
        private FlamingoNXtLightPropertiesUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The page supplies the selection that every later scan reads through SelectedObjectCount
        /// and GetSelectedObject.
        /// </summary>
        public FlamingoNXtLightPropertiesUserControl( CFlamingoNXtLightPropertiesPage page )
        {
            // Double-buffered painting that also redraws the whole control on resize, which avoids
            // flicker in the table layout.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            m_LightPropertiesPage = page;

            m_sNameVaries = FlamingoNXtNet.UI.Localization.LocalizeString("Name (varies)", 352);
            m_sFileNameVaries = FlamingoNXtNet.UI.Localization.LocalizeString("IES file (varies)", 353);

            InitializeComponent();
            // The InitializeComponent shown here never assigns components, so the container is
            // created after it. The setup and help components then have an owner, and Dispose can
            // release them.
            if (null == components)
                components = new System.ComponentModel.Container();

            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent( components );
            m_SetUpComponent.AttachedToUserControl = this;

            // Ties the control to a help topic key. The component is added to the same container.
            m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_OBJECT_PROPERTIES_LIGHT", true, components);

            // Beam angle is given in radians and shown in degrees. These calls also set each
            // numeric control's range before any selection exists.
            SetBeamAngleControlValue(0);
            SetRadiusControlValue(0);
            // Items hold distribution values and SelectPatternFromDistribution searches them by
            // value, so their order here only sets what the list shows.
            comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(TallaVel.MArLight.kDistribution.kIsotropic));
            comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(TallaVel.MArLight.kDistribution.kDirectional));
            comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(TallaVel.MArLight.kDistribution.kSpot));

            // Static document events. All three handlers funnel into OnEventWatcher, which
            // rebuilds the control when one of the listed objects is touched.
            MRhinoEventWatcher.LightTableChange += new MRhinoEventWatcher.LightTableEventHandler(MRhinoEventWatcher_LightTableChange);
            MRhinoEventWatcher.ModifyObjectAttributes += new MRhinoEventWatcher.ModifyObjectAttributesEventHandler(MRhinoEventWatcher_ModifyObjectAttributes);
            MRhinoEventWatcher.ReplaceObject += new MRhinoEventWatcher.ReplaceObjectEventHandler(MRhinoEventWatcher_ReplaceObject);

            // The RMAUI key and leave events commit a typed value on Enter or on loss of focus, in
            // addition to the KeyDown handlers wired in InitializeComponent.
            numericUpDownBeamAngle.RMAUI_SpecialKeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDownBeamAngle_KeyDown);
            numericUpDownBeamAngle.RMAUI_Leave += new System.EventHandler(this.numericUpDownBeamAngle_EN_KILLFOCUS);

            numericUpDownRadius.RMAUI_SpecialKeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDownRadius_KeyDown);
            numericUpDownRadius.RMAUI_Leave += new System.EventHandler(this.numericUpDownRadius_EN_KILLFOCUS);

            numericUpDownWatts.RMAUI_SpecialKeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDownWatts_KeyDown);
            numericUpDownWatts.RMAUI_Leave += new System.EventHandler(this.numericUpDownWatts_EN_KILLFOCUS);

            // The name is committed when the box loses focus. The designer also hooks Leave and
            // KeyDown, so Enter commits too.
            textBoxName.RMAUI_Leave += new System.EventHandler(this.textBoxName_Leave);
        }
        /// <summary>
        /// Resolves the changed light through the table and index, then checks it against
        /// m_light_list.
        /// </summary>
        void MRhinoEventWatcher_LightTableChange(IRhinoEventWatcher.light_event event_type, IRhinoLightTable light_table,
            int light_index, MIROZO.OpenNURBS.IOnLight old_settings)
        {
            OnEventWatcher(light_table.Document(), light_table[light_index], true);
        }

        /// <summary>
        /// Attribute changes are checked against m_object_list only, because the final argument to
        /// OnEventWatcher is false.
        /// </summary>
        void MRhinoEventWatcher_ModifyObjectAttributes( // Sent after an object attributes have been modified
            MRhinoDoc doc,
            MRhinoObject rhObject,
            IRhinoObjectAttributes old_attributes
            )
        {
            OnEventWatcher(doc, rhObject, false);
        }

        void MRhinoEventWatcher_ReplaceObject( // Sent after an object has been replaced
            MRhinoDoc doc,
            MRhinoObject rhObject,
            MRhinoObject new_object)
        {
            // Replacements of light objects are ignored here. Only other objects are matched,
            // against m_object_list.
            if (IOn.object_type.light_object == rhObject.ObjectType())
                return;
            OnEventWatcher(doc, rhObject, false);
        }
        /// <summary>
        /// Rebuilds the page when the changed object's attribute id is in the chosen list.
        /// bLightList selects m_light_list or m_object_list. It does nothing when the page holds no
        /// items, while an edit is running, or when the object is null.
        /// </summary>
        void OnEventWatcher(MRhinoDoc doc, IRhinoObject rhObj, bool bLightList)
        {
            if (m_bPageAdded)
            {
                // ModifyObjects raises these events itself for every object it writes. The
                // edit-mode flag makes them no-ops here, since ModifyObjects refreshes the
                // controls on its own when needed.
                if (!m_bInEditMode)
                    if (null != rhObj)
                    {
                        Guid u = rhObj.Attributes().m_uuid;

                        List<CEditObject> list = bLightList ? m_light_list : m_object_list;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (u == list[i].ID)
                            {
                                // A full rescan replaces both lists and all counts, and the result
                                // updates m_bPageAdded. Controls are refilled only while the
                                // control is visible, so a hidden page only has its lists updated.
                                m_bPageAdded = AddPageToControlBar(null);
                                if (Visible)
                                    InitControls(null);
                                break;
                            }
                        }
                    }
            }
        }
        /// <summary>
        /// Rebuilds both lists and every counter from the page's current selection and reports
        /// whether anything is editable. The obj argument is overwritten inside the loop, so
        /// callers pass null.
        /// </summary>
        public bool AddPageToControlBar(MIROZO.Rhino.IRhinoObject obj)
        {
            // Everything is reset first, so an early false return leaves the lists and counts
            // empty.
            m_bPageAdded = false;

            m_object_list.Clear();
            m_light_list.Clear();
            m_iSpotlightCount = m_iSpotTaggedCount = m_iPointCount = m_iDirectionalCount = m_iRectangularCount = m_iLinearCount = 0;

            // When Flamingo nXt is not the current renderer, the page reports nothing to edit.
            if (!Util.FlamingoNXt().IsCurrentRenderPlugIn())
                return false; 

            // A missing page is treated as an empty selection.
            int sel_count = (null == m_LightPropertiesPage) ? 0 : m_LightPropertiesPage.SelectedObjectCount();
            if (sel_count > 0)
            {
                if (null != m_LightPropertiesPage)
                {
                    for (int i = 0; i < sel_count; i++)
                    {
                        obj = m_LightPropertiesPage.GetSelectedObject(i);
                        IRhinoLight rhLight = null;

                        // Light objects are classified by their OnLight. A light whose OnLight is
                        // null, or that matches none of the tested kinds, is still listed but
                        // counted nowhere. A directional light has rhLight cleared, so it is
                        // neither listed nor counted.
                        if (obj.ObjectType() == IOn.object_type.light_object)
                        {
                            rhLight = MRhinoLight.ConstCast(obj);
                            if (null != rhLight)
                            {
                                IOnLight on_light = rhLight.Light();
                                if (null != on_light)
                                {
                                    // Spot is tested first, so an OnLight that answers true to
                                    // several tests is counted only as the first kind that
                                    // matches.
                                    if (on_light.IsSpotLight())
                                        m_iSpotlightCount += 1;
                                    else if (on_light.IsPointLight())
                                        m_iPointCount += 1;
                                    else if (on_light.IsRectangularLight())
                                        m_iRectangularCount += 1;
                                    else if (on_light.IsLinearLight())
                                        m_iLinearCount += 1;
                                    else if (on_light.IsDirectionalLight())
                                        rhLight = null;
                                }
                            }

                            if (null != rhLight)
                                m_light_list.Add(new CEditObject(obj.Attributes().m_uuid, obj.m_runtime_object_serial_number));
                        }
                        else
                        {
                            // A non-light object qualifies only with light user data that holds an
                            // ArLight. Objects without it are skipped, and so are those whose
                            // ArLight is null.
                            CFlamingoNXtLightUserData ud = Util.GetLightUserData(obj);
                            if (null != ud)
                            {
                                CFlamingoNXtArLight arLight = ud.FlamingoNXtArLight;
                                if (null == arLight)
                                    continue;

                                m_object_list.Add(new CEditObject(obj.Attributes().m_uuid, obj.m_runtime_object_serial_number));

                                // The object is listed before this switch, so a distribution
                                // outside the three cases is still listed but counted nowhere.
                                switch( arLight.Distribution)
                                {
                                    case (int)TallaVel.MArLight.kDistribution.kSpot:
                                        m_iSpotTaggedCount += 1;
                                        break;
                                    case (int)TallaVel.MArLight.kDistribution.kIsotropic:
                                        m_iPointCount += 1;
                                        break;
                                    case (int)TallaVel.MArLight.kDistribution.kDirectional:
                                        m_iDirectionalCount += 1;
                                        break;
                                    default:
                                        break;
                                }
                             }
                        }
                    }
                }
            }

            // For example, one tagged box plus two directional lights gives one object entry and
            // no light entries, so the result is true.
            m_bPageAdded = (m_object_list.Count > 0 || m_light_list.Count > 0);
            return m_bPageAdded;
        }

        /// <summary>
        /// Respects edit mode, so calls made during ModifyObjects return without touching the
        /// controls.
        /// </summary>
        public void InitControls(MIROZO.Rhino.IRhinoObject new_obj)
        {
            InitControls(new_obj, false);
        }
        /// <summary>
        /// Refills every control from the merged settings of the listed objects. ModifyObjects
        /// passes true for bIgnoreInEditMode, because it refreshes the controls before it clears
        /// m_bInEditMode.
        /// </summary>
        public void InitControls(MIROZO.Rhino.IRhinoObject new_obj, bool bIgnoreInEditMode)
        {
            // Runs even when the early return below is taken.
            Util.RefreshControlAndItsParents(this);

            if ((m_bInEditMode) && (false == bIgnoreInEditMode))
                return;

            // Every control assignment below fires its change event, and this flag turns those
            // events into no-ops. Both exits restore the flag.
            m_bChangeEventOK = false;

            // Cleared so that a failed read leaves no settings from the previous selection.
            m_CompareLightProps.ZeroOut();

            // The list total is used only when the page reports a selection. For example, if the
            // page reports 3 selected objects but only 2 qualified in the last scan, the loop
            // visits 2 entries. If the page reports none, the controls are cleared.
            int obj_count = (null == m_LightPropertiesPage) ? 0 : m_LightPropertiesPage.SelectedObjectCount();
            if( obj_count > 0 )
                obj_count = LightAndObjectCount;
            // Clears the controls to neutral values when nothing is editable. Channel index 2 is
            // the default used elsewhere in this file too.
            if (obj_count < 1)
            {
                checkBoxOn.Checked = false;
                checkBoxVisible.Checked = false;
                textBoxName.Text = "";
                comboBoxPattern.SelectedIndex = -1;
                SetBeamAngleControlValue(0);
                SetRadiusControlValue(0);
                SetWattsControlValue(0);
                SetChannel(2);
                checkBoxFromFile.Checked = false;
                textBoxIESFile.Text = "";

                m_bChangeEventOK = true;
                return;
            }

            // The first readable object is copied into m_CompareLightProps, and each later one is
            // compared against it, which marks differing fields. For example, watts of 100, 100
            // and 60 mark watts_field as varying, and the watts box then shows 0.
            CFlamingoNXtArLightCompare light_props = new CFlamingoNXtArLightCompare();
            bool bFirstLight = true;
            for (int i = 0; i < obj_count; i++)
            {
                // Entries that are deleted, replaced or unreadable are skipped. bFirstLight stays
                // true until one readable object has been copied.
                MRhinoObject ro = RhinoObject(i);
                if (null != ro)
                {

                    if ((false == ro.IsDeleted()) && light_props.FromRhinoObject(ro))
                    {
                        if (bFirstLight)
                        {
                            bFirstLight = false;
                            m_CompareLightProps.CopyFrom(light_props);
                        }
                        else
                        {
                            m_CompareLightProps.SetFirstOccurance(light_props);
                            m_CompareLightProps.CompareTo(light_props);
                        }
                    }
                }
            }

            if (obj_count > 0)
            {
                // If no object could be read, both the Light and LightUserData of the merge result
                // are null. The controls then keep their previous values, and EnableControls is
                // not called.
                if (!((null == m_CompareLightProps.Light) && (null == m_CompareLightProps.LightUserData)))
                {
                    // ON
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.on_field))
                    {
                        // Three-state mode is turned on only to show a mixed value. In the other
                        // branch it is turned off, so user clicks just toggle between checked and
                        // unchecked.
                        checkBoxOn.ThreeState = true;
                        checkBoxOn.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        checkBoxOn.ThreeState = false;
                        // On is stored as a number, and any positive value means on.
                        checkBoxOn.Checked = (0 < m_CompareLightProps.On);
                    }

                    // Visible
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.visible_field))
                    {
                        checkBoxVisible.ThreeState = true;
                        checkBoxVisible.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        checkBoxVisible.ThreeState = false;
                        checkBoxVisible.Checked = (0 < m_CompareLightProps.Visible);
                    }

                    // Name
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.name_field))
                        textBoxName.Text = m_sNameVaries;
                    else
                        textBoxName.Text = m_CompareLightProps.Name;

                    // Pattern
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.distribution_field))
                    {
                        // Clearing the selection fires SelectedIndexChanged, but m_bChangeEventOK
                        // is false at this point.
                        comboBoxPattern.SelectedIndex = -1;
                    }
                    else
                        SelectPatternFromDistribution(m_CompareLightProps.Pattern);

                    // Beam Angle
                    if (0 < SpotTotal) // Spot only
                    {
                        if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.beam_angle_field))
                        {
                            SetBeamAngleControlValue(0);
                        }
                        else if (0 < SpotTotal && false == CFlamingoNXtArLightCompare.UnsetValue(m_CompareLightProps.BeamAngle))
                            SetBeamAngleControlValue(m_CompareLightProps.BeamAngle);
                    }

                    // Radius
                    if (0 < SpotlightCount) // no spotlight taged lights
                    {
                        if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.radius_field))
                        {
                            SetRadiusControlValue(0);
                        }
                        else if (0 < SpotlightCount && false == CFlamingoNXtArLightCompare.UnsetValue(m_CompareLightProps.Radius))
                            SetRadiusControlValue(m_CompareLightProps.Radius);
                    }

                    // Watts
                    float watts = m_CompareLightProps.Watts;
                    // A zero or negative stored wattage is shown as the plugin default instead. A
                    // varying value shows 0.
                    if (watts <= 0)
                        watts = CFlamingoNXtArLight.DefalultWattsValue;

                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.watts_field))
                    {
                        SetWattsControlValue(0);
                    }
                    else
                        SetWattsControlValue(watts);

                    // Channel
                    int channel = m_CompareLightProps.Channel;
                    // A negative channel, or one that varies across the selection, is shown as
                    // index 2.
                    if( channel < 0 )
                        channel = 2;

                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.channel_field))
                        SetChannel(2);
                    else
                        SetChannel(channel);

                    // Brightness from file ( watts from file )
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.brightness_from_file_field))
                    {
                        checkBoxFromFile.ThreeState = true;
                        checkBoxFromFile.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        checkBoxFromFile.ThreeState = false;
                        // WattsFromFile follows the same convention as On: any positive value
                        // means checked.
                        checkBoxFromFile.Checked = (0 < m_CompareLightProps.WattsFromFile);
                    }

                    // Color
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.color_field))
                    {
                        // A mixed color shows a label on a neutral face. A single unset color
                        // shows the neutral face with no label.
                        buttonColor.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Color (varies)", 354);
                        buttonColor.BackColor = System.Drawing.SystemColors.ButtonFace;
                    }
                    else
                    {
                        buttonColor.Text = "";
                        if (CFlamingoNXtArLightCompare.UnsetColor(m_CompareLightProps.Color))
                            buttonColor.BackColor = System.Drawing.SystemColors.ButtonFace;
                        else
                            buttonColor.BackColor = Util.IOnColorToColor(m_CompareLightProps.Color);
                    }

                    // Use object color ( color from object )
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.use_object_color_filed))
                    {
                        checkBoxColor.ThreeState = true;
                        checkBoxColor.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        checkBoxColor.ThreeState = false;
                        // UseObjectColor follows the same convention: a positive value means the
                        // object's color is used.
                        checkBoxColor.Checked = (0 < m_CompareLightProps.UseObjectColor);
                    }

                    // Use IES file
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.use_ies_file_field))
                    {
                        checkBoxUseIESFile.ThreeState = true;
                        checkBoxUseIESFile.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        checkBoxUseIESFile.ThreeState = false;
                        // UseIESFile follows the same convention: a positive value means an IES
                        // file is used.
                        checkBoxUseIESFile.Checked = (0 < m_CompareLightProps.UseIESFile);
                    }

                    // File name
                    if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.ies_file_field))
                        textBoxIESFile.Text = m_sFileNameVaries;
                    else
                        textBoxIESFile.Text = m_CompareLightProps.IESFile;

                    // Enabling depends on the counts and on the values just set, so it runs last.
                    EnableControls( );
                }
            }

            m_bChangeEventOK = true;
       }
       /// <summary>
       /// Rescans the selection and refreshes the controls when something is editable. This path
       /// returns success.
       /// </summary>
       public IRhinoCommand.result RunScript(MIROZO.Rhino.IRhinoObject[] objects)
        {
            bool rc = true;
            if (AddPageToControlBar(null))
                InitControls(null);
            if (rc)
                return IRhinoCommand.result.success;
            return IRhinoCommand.result.nothing;
        }
        /// <summary>
        /// Maps a combined index to a live document object. Indexes below m_object_list.Count read
        /// that list, and the rest read m_light_list. For example, with 2 objects and 3 lights, i =
        /// 3 reads m_light_list[1]. It returns null when the index is out of range, there is no
        /// active document, the serial number finds nothing, or a live object's id differs. A
        /// deleted object is returned as is, so callers check IsDeleted themselves.
        /// </summary>
        protected MIROZO.Rhino.MRhinoObject RhinoObject(int i)
        {
            MIROZO.Rhino.MRhinoObject rhObject = null;
            if( 0 <= i && i < LightAndObjectCount )
            {
                CEditObject edit_object = null;

                MIROZO.Rhino.MRhinoDoc doc = MIROZO.Rhino.RhUtil.RhinoApp().ActiveDoc();
                if( null != doc )
                {
                    if( i < m_object_list.Count )
                    {
                        edit_object = m_object_list[i];
                    }
                    else
                    {
                        edit_object = m_light_list[ i - m_object_list.Count];
                    }
                    if (null != edit_object)
                        rhObject = doc.LookupObjectByRuntimeSerialNumber(edit_object.SerialNumber);
                }

                if( null != rhObject )
                {
                    if( false == rhObject.IsDeleted() )
                    {
                        if (null != edit_object)
                        {
                            // A serial number can point to a different object after a replacement,
                            // so the stored id is checked as well.
                            if (edit_object.ID != rhObject.Attributes().m_uuid)
                                rhObject = null;
                        }
                    }
                }
            }

            return rhObject;
        }
        /// <summary>
        /// Takes radians and shows degrees in a 0 to 180 range. For example, 0.5236 is shown as
        /// about 30.
        /// </summary>
        private void SetBeamAngleControlValue(float f)
        {
            Util.InitNumericUpDownControl(numericUpDownBeamAngle, 0, 180, Util.RadianToDegree(f));
        }

        /// <summary>
        /// The lower bound is On_SQRT_EPSILON rather than zero, so the range excludes zero.
        /// </summary>
        private void SetRadiusControlValue(float f)
        {
            Util.InitNumericUpDownControl(numericUpDownRadius, MIROZO.OpenNURBS.OnUtil.On_SQRT_EPSILON, Util.MaxFloat, f);
        }

        /// <summary>
        /// The wattage is rounded with ON_Round before it is shown, so fractional watts appear as
        /// whole numbers.
        /// </summary>
        private void SetWattsControlValue(float f)
        {
            Util.InitNumericUpDownControl(numericUpDownWatts, 0, Util.MaxInt, MIROZO.OpenNURBS.OnUtil.ON_Round(f));
        }

        /// <summary>
        /// Clamps the channel into the list's range. For example, with 8 items, 9 selects index 7.
        /// A negative channel clears the selection.
        /// </summary>
        private void SetChannel(int channel)
        {
            if (0 > channel)
                comboBoxChannel.SelectedIndex = -1;
            else
                comboBoxChannel.SelectedIndex = Math.Max(0, Math.Min(comboBoxChannel.Items.Count - 1, channel));
        }

        /// <summary>
        /// Enables controls from the counts and current values. The pattern list is enabled only
        /// when tagged objects are present. The beam angle needs at least one spot of either kind,
        /// and radius needs a Rhino spot light with a set radius. Both are disabled while the light
        /// uses an IES file that also supplies brightness.
        /// </summary>
        protected void EnableControls( )
        {
            comboBoxPattern.Enabled = (0 < m_object_list.Count);
            labelDistribution.Enabled = comboBoxPattern.Enabled;

            CFlamingoNXtLightDistributionComboItem item = (comboBoxPattern.SelectedItem as CFlamingoNXtLightDistributionComboItem);
            TallaVel.MArLight.kDistribution value = TallaVel.MArLight.kDistribution.kIsotropic;
            if( null != item )
                value = item.Distribution;

            // CheckBox.Checked is also true when the box is indeterminate, so a mixed selection
            // counts as using IES files for these rules.
            bool bIsIESFile = checkBoxUseIESFile.Checked;

            checkBoxFromFile.Enabled = (checkBoxUseIESFile.Checked);
            numericUpDownBeamAngle.Enabled = ((0 < SpotTotal) &&
                ((false == bIsIESFile) || (false == checkBoxFromFile.Checked)));
            labelBeamAngle.Enabled = numericUpDownBeamAngle.Enabled;
            numericUpDownRadius.Enabled = ((0 < SpotlightCount) &&
                ((false == bIsIESFile) || (false == checkBoxFromFile.Checked)) && 
                (false == CFlamingoNXtArLightCompare.UnsetValue(m_CompareLightProps.Radius)));
            labelRadius.Enabled = numericUpDownRadius.Enabled;

            buttonBrowsePattern.Enabled = checkBoxUseIESFile.Checked;
            textBoxIESFile.Enabled = buttonBrowsePattern.Enabled;

            // The aim button needs exactly one tagged object in the selection, together with
            // exactly one spot-tagged or one directional tagged object.
            buttonAimLight.Enabled = ( ( 1 == ObjectCount ) && ( ( 1 == SpotTaggedCount ) || ( 1 == DirectionalCount ) ) );

            // While the object color is used, the explicit color button is disabled.
            buttonColor.Enabled = (false == checkBoxColor.Checked);

            EnableControlsSyncColorButtonBackground();
        }
        /// <summary>
        /// A disabled color button shows the neutral face. An enabled button that still shows the
        /// neutral face gets the merged color back, unless the On box is showing a mixed state.
        /// </summary>
        protected void EnableControlsSyncColorButtonBackground()
        {
            if (false == buttonColor.Enabled)
                buttonColor.BackColor = System.Drawing.SystemColors.ButtonFace;
            else
            {
                if (buttonColor.BackColor == System.Drawing.SystemColors.ButtonFace)
                {
                    if (!(checkBoxOn.ThreeState && (CheckState.Indeterminate == checkBoxOn.CheckState)))
                        buttonColor.BackColor = Util.IOnColorToColor(m_CompareLightProps.Color);
                }
            }
        }
        /// <summary>
        /// A negative result from the helper falls back to isotropic. Any other value is cast
        /// straight to the distribution enum.
        /// </summary>
        protected TallaVel.MArLight.kDistribution DistributionFromOnLight(MIROZO.OpenNURBS.IOnLight light)
        {
            int iDist = Util.DistributionFromOnLight(light);
            if (iDist < 0)
                return TallaVel.MArLight.kDistribution.kIsotropic;
            return (TallaVel.MArLight.kDistribution)iDist;
        }
        /// <summary>
        /// Linear lights map to point and rectangular lights to spot.
        /// </summary>
        protected void SelectPatternFromOnLight(MIROZO.OpenNURBS.IOnLight light)
        {
            if (null != light)
            {
                if (light.IsSpotLight())
                    SelectPatternFromDistribution((int)TallaVel.MArLight.kDistribution.kSpot);
                else if (light.IsPointLight())
                    SelectPatternFromDistribution((int)TallaVel.MArLight.kDistribution.kIsotropic);
                else if (light.IsLinearLight())
                    SelectPatternFromDistribution((int)TallaVel.MArLight.kDistribution.kIsotropic);
                else if (light.IsDirectionalLight())
                    SelectPatternFromDistribution((int)TallaVel.MArLight.kDistribution.kDirectional);
                else if (light.IsRectangularLight())
                    SelectPatternFromDistribution((int)TallaVel.MArLight.kDistribution.kSpot);
                else
                    comboBoxPattern.SelectedIndex = -1;
            }
            else
                comboBoxPattern.SelectedIndex = -1;
        }
        /// <summary>
        /// A null light, or an exception raised while reading its distribution, leaves the pattern
        /// list with nothing selected.
        /// </summary>
        protected void SelectPatternFromLight(CFlamingoNXtArLight light)
        {
            try
            {
                if (null != light)
                {
                    SelectPatternFromDistribution(light.Distribution);
                }
                else
                    comboBoxPattern.SelectedIndex = -1;
            }
            catch
            {
                comboBoxPattern.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Selects the first item whose distribution value equals iDist. The three items added in
        /// the constructor hold isotropic, directional and spot, so any other value clears the
        /// selection.
        /// </summary>
        protected void SelectPatternFromDistribution(int iDist)
        {
            for (int i = 0; i < comboBoxPattern.Items.Count; i++)
            {
                CFlamingoNXtLightDistributionComboItem item = (comboBoxPattern.Items[i] as CFlamingoNXtLightDistributionComboItem);
                if (null != item)
                {
                    if ((int)item.Distribution == iDist)
                    {
                        comboBoxPattern.SelectedIndex = i;
                        return;
                    }
                }
            }
            // shouldn't get to here
            comboBoxPattern.SelectedIndex = -1;
        }
        /// <summary>
        /// Writes the current value of one control to every listed object and returns whether a
        /// light-table change was accepted. For each object, the chosen case builds an OnLight
        /// copy, a duplicated user data, attribute user data, or a mix of these. The code after the
        /// switch applies them inside one lazily started undo record. After the loop it redraws,
        /// rescans and refreshes as the case requested.
        /// </summary>
        private bool ModifyObjects(modify_field field)
        {
            if (m_bInEditMode) // If we are in edit mode, get out as fast as you can
                return false;
            // Holding the flag until the end makes the document events raised by these writes
            // no-ops in OnEventWatcher.
            m_bInEditMode = true;

            bool bModified = false;
            MIROZO.Rhino.MRhinoDoc doc = null;
            bool bStartedUndoRecord = false;
            bool bResetDefaults = false;
            bool bRedraw = false;
            bool bReinitControls = false;
            int _distributionForTest = -1;

            // usage of -1 here means not to over ride what is in file
            int iChannel = comboBoxChannel.SelectedIndex;

            // The count is taken once. The lists are only rebuilt after the loop, so the count
            // stays valid for the whole loop.
            int loopto = LightAndObjectCount;
            for (int i = 0; i < loopto; i++)
            {
                MIROZO.Rhino.MRhinoObject rhObject = RhinoObject(i);
                if (null != rhObject)
                {
                    if (false == rhObject.IsDeleted())
                    {
                        // Light objects that cannot be cast, or that have no OnLight, are skipped.
                        // For a non-light object, rhLight and light are both null.
                        bool bObjectIsLight = (IOn.object_type.light_object == rhObject.ObjectType());
                        MIROZO.Rhino.MRhinoLight rhLight = MIROZO.Rhino.MRhinoLight.Cast(rhObject);
                        if (bObjectIsLight && (null == rhLight))
                            continue;

                        MIROZO.OpenNURBS.IOnLight light = (null == rhLight) ? null : rhLight.Light();
                        if ((null != rhLight) && (null == light))
                            continue;

                        // The first usable object supplies the document for the undo record, the
                        // redraw and the light table.
                        if (null == doc)
                            doc = rhObject.Document();

                        // Light user data can live on the object or on its attributes. Each copy
                        // is read separately, and only the former carries the ArLight.
                        CFlamingoNXtLightUserData ud = Util.GetLightUserData(rhObject);
                        // Userdata already on the attributes
                        CFlamingoNXtLightOnUserData ud_attributes_old = FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.GetAttributeUserData(rhObject);
                        CFlamingoNXtArLight arLight = (null == ud) ? null : ud.FlamingoNXtArLight;

                        // attributes
                        MIROZO.OpenNURBS.OnLight light_mod = null;
                        // user data attributes
                        CFlamingoNXtLightUserData ud_mod = null;
                        // Userdata from attributes
                        CFlamingoNXtLightOnUserData ud_attributes = null;

                        // True only for a non-light object that carries an ArLight. These objects
                        // are edited through duplicated user data, while real lights are edited
                        // through OnLight copies.
                        bool bObjectTaggedAsLight = ((null == light) && (null != ud) && (null != arLight));

                        switch (field)
                        {
                            case modify_field.channel_field:

                                 // For a Rhino light, ModChannel always yields user data: a
                                 // duplicate of the existing one, or a new one that comes with an
                                 // OnLight copy. For a tagged object it yields user data only when
                                 // the channel differs. The selected channel is then written into
                                 // whatever was produced.
                                 ModChannel(iChannel, (null == arLight ) ? 2 : arLight.Channel,
                                                light, ud, arLight,
                                                bObjectTaggedAsLight,
                                                out light_mod,
                                                out ud_mod);
                                 if (null != ud_mod)
                                     ud_mod.FlamingoNXtArLight.Channel = iChannel;
                                 break;
                            case modify_field.on_field:
                                    // A Rhino light gets an OnLight copy with the new on state. A
                                    // tagged object gets duplicated user data. Either is produced
                                    // only when the value actually differs.
                                    if ((null != light) && (light.m_bOn != checkBoxOn.Checked))
                                    {
                                        light_mod = new MIROZO.OpenNURBS.OnLight(light);
                                        if (null != light_mod)
                                            light_mod.m_bOn = checkBoxOn.Checked;
                                    }
                                    else if (bObjectTaggedAsLight && (arLight.On != checkBoxOn.Checked))
                                    {
                                        ud_mod = ud.Duplicate();
                                        if (null != ud_mod)
                                            ud_mod.FlamingoNXtArLight.On = checkBoxOn.Checked;
                                    }
                                    break;
                            case modify_field.visible_field:
                                // The current value passed in counts as visible when there is no
                                // ArLight.
                                ModCheckBoxItem(checkBoxVisible, ((null != arLight) ? arLight.Visible : true),
                                                light, ud, arLight,
                                                bObjectTaggedAsLight,
                                                out light_mod,
                                                out ud_mod);
                                if (null != ud_mod)
                                    ud_mod.FlamingoNXtArLight.Visible = checkBoxVisible.Checked;
                                break;
                            case modify_field.name_field:
                                   // Text that still equals the placeholder, ignoring case, is
                                   // never stored, so a mixed selection keeps its individual
                                   // names.
                                   if (string.Compare(m_sNameVaries, textBoxName.Text, true) != 0)
                                   {
                                       if ((null != light) &&
                                            (string.Compare(light.LightName(), textBoxName.Text) != 0))
                                       {
                                           light_mod = new MIROZO.OpenNURBS.OnLight(light);
                                           if (null != light_mod)
                                               light_mod.SetLightName(textBoxName.Text);
                                       }
                                       else if (bObjectTaggedAsLight && (string.Compare(arLight.Name, textBoxName.Text) != 0))
                                       {
                                           ud_mod = ud.Duplicate();
                                           if (null != ud_mod)
                                               ud_mod.FlamingoNXtArLight.Name = textBoxName.Text;
                                       }
                                   }
                                   break;
                            case modify_field.distribution_field:
                                    // Only tagged objects have an editable distribution. Rhino
                                    // lights keep the type they were created with.
                                    if (bObjectTaggedAsLight)
                                    {
                                        CFlamingoNXtLightDistributionComboItem item = (comboBoxPattern.SelectedItem as CFlamingoNXtLightDistributionComboItem);
                                        if( null != item )
                                            if ((int)item.Distribution != arLight.Distribution)
                                            {
                                                ud_mod = ud.Duplicate();
                                                if (null != ud_mod)
                                                {
                                                    ud_mod.FlamingoNXtArLight.Distribution = (int)item.Distribution;
                                                    _distributionForTest = ud_mod.FlamingoNXtArLight.Distribution;
                                                    // For a new distribution value of 2 with no positive
                                                    // beam, a beam is filled in. It is 1 when the angles
                                                    // vary across the selection, the merged angle when
                                                    // that is strictly between 0 and 180, and 1
                                                    // otherwise.
                                                    if (2 == ud_mod.FlamingoNXtArLight.Distribution)
                                                    {
                                                        if (ud_mod.FlamingoNXtArLight.Beam <= 0)
                                                        {
                                                            if (m_CompareLightProps.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.beam_angle_field))
                                                                ud_mod.FlamingoNXtArLight.Beam = (float)1;
                                                            else if ((0 < m_CompareLightProps.BeamAngle) && (180 > m_CompareLightProps.BeamAngle))
                                                                ud_mod.FlamingoNXtArLight.Beam = (float)m_CompareLightProps.BeamAngle;
                                                            else
                                                                ud_mod.FlamingoNXtArLight.Beam = (float)1;
                                                        }
                                                    }
                                                }
                                                // Choosing spot or directional for an object without
                                                // attribute user data creates a fresh one, which is
                                                // attached after the switch.
                                                if ((TallaVel.MArLight.kDistribution.kSpot == item.Distribution) ||
                                                        (TallaVel.MArLight.kDistribution.kDirectional == item.Distribution))
                                                    if ((null == ud_attributes_old) && (null == ud_attributes))
                                                        ud_attributes = new CFlamingoNXtLightOnUserData();
                                                // A new distribution changes the counts and which
                                                // controls apply, so the lists are rescanned and the
                                                // controls refilled after the loop.
                                                bResetDefaults = bRedraw = bReinitControls = true;
                                            }
                                    }
                                    break;
                            case modify_field.beam_angle_field:
                                    // Read from the OnLight when present, otherwise from the
                                    // ArLight, and -1 when neither exists. Only spots are changed.
                                    int iDistribution = (null == light) ? ((null == arLight) ? -1 : arLight.Distribution) :
                                        (int)DistributionFromOnLight(light);
                                    if ((int)TallaVel.MArLight.kDistribution.kSpot == iDistribution)
                                    {
                                        // Rhino spot lights store a half angle, so it is doubled
                                        // here for the comparison and halved again when written.
                                        // The box value is converted from degrees to radians
                                        // first.
                                        float fBeam = (null != light) ? (float)light.SpotAngleRadians() * 2.0f :
                                            ((null == arLight) ? -1 : arLight.Beam);
                                        float f = Util.DegreeToRadian(Decimal.ToSingle(numericUpDownBeamAngle.Value));
                                        if ((fBeam != f) && (0 < f) && (180 > f))
                                        {
                                            if (null != light)
                                            {
                                                light_mod = new MIROZO.OpenNURBS.OnLight(light);
                                                if (null != light_mod)
                                                {
                                                    light_mod.SetSpotAngleRadians(f * 0.5f);
                                                    bRedraw = true;
                                                }
                                            }
                                            else if (bObjectTaggedAsLight)
                                            {
                                                ud_mod = ud.Duplicate();
                                               
                                                if (null != ud_mod)
                                                {
                                                    ud_mod.FlamingoNXtArLight.Beam = f;
                                                }
                                            }
                                            // Any accepted beam change requests a viewport redraw
                                            // after the loop.
                                            bRedraw = true;
                                        }
                                    }
                                    break;
                            case modify_field.radius_field:
                                iDistribution = (null == light) ? ((null == arLight) ? -1 : arLight.Distribution) :
                                    (int)DistributionFromOnLight(light);
                                if ((int)TallaVel.MArLight.kDistribution.kSpot == iDistribution)
                                {
                                    // The current radius of a Rhino light is a tenth of its
                                    // direction length. For example, a length of 50 gives 5.
                                    // Tagged objects read the ArLight radius, and -1 is used when
                                    // neither source exists.
                                    float fRadius = (null != light) ? (float)(light.Direction().Length() * 0.1f) :
                                        ((null == arLight) ? -1 : arLight.Radius);
                                    float f = Decimal.ToSingle(numericUpDownRadius.Value);
                                    if (fRadius != f)
                                    {
                                        // Attribute user data is copied from the existing one when
                                        // present. Otherwise it is given a direction down the z
                                        // axis, scaled by the tight bounding box diagonal. For
                                        // example, a diagonal of 10 gives the direction (0, 0,
                                        // -10).
                                        ud_attributes = new CFlamingoNXtLightOnUserData();
                                        if (null != ud_attributes)
                                        {
                                            if (null != ud_attributes_old)
                                                ud_attributes.CopyFrom(ud_attributes_old);
                                            else
                                            {
                                                MIROZO.OpenNURBS.OnBoundingBox bb = new MIROZO.OpenNURBS.OnBoundingBox();
                                                if (null != bb)
                                                {
                                                    rhObject.GetTightBoundingBox(ref bb);
                                                    if (bb.IsValid())
                                                    {
                                                        MIROZO.OpenNURBS.On3dVector v = new MIROZO.OpenNURBS.On3dVector(MIROZO.OpenNURBS.OnUtil.On_zaxis);
                                                        ud_attributes.m_direction = -(v * bb.Diagonal().Length());
                                                    }
                                                }
                                            }
                                            ud_attributes.m_radius = f;
                                        }

                                        // Without object user data, a new one is made. A non-light
                                        // object gets an ArLight bound to the Rhino object, and a
                                        // light gets one converted from its OnLight. The radius is
                                        // then stored on this user data as well as on the
                                        // attributes.
                                        if (null == ud)
                                        {
                                            ud_mod = new CFlamingoNXtLightUserData();
                                            if (null == light)
                                                ud_mod.FlamingoNXtArLight = new CFlamingoNXtArLightOnRhinoObject();
                                            else
                                                ud_mod.FlamingoNXtArLight = CFlamingoNXtArLight.NewFlamingoLight(light);
                                        }
                                        else
                                            ud_mod = ud.Duplicate();
                                        if (null != ud_mod)
                                            ud_mod.Radius = f;
                                     }
                                }
                                break;
                            case modify_field.watts_field:
                                    // A Rhino light's power is changed through an OnLight copy. A
                                    // tagged object's wattage is changed through user data, which
                                    // also refreshes the controls.
                                    float iWatts = Decimal.ToSingle(numericUpDownWatts.Value);
                                    if ((null != light) && (light.PowerWatts() != iWatts))
                                    {
                                        light_mod = new MIROZO.OpenNURBS.OnLight(light);
                                        if (null != light_mod)
                                            light_mod.SetPowerWatts(iWatts);
                                    }
                                    else if (bObjectTaggedAsLight && (arLight.Watts != iWatts))
                                    {
                                        ud_mod = ud.Duplicate();
                                        if (null != ud_mod)
                                        {
                                            ud_mod.FlamingoNXtArLight.Watts = iWatts;
                                            bReinitControls = true;
                                        }
                                    }
                                    break;
                            case modify_field.brightness_from_file_field:
                                // The current brightness-from-file value is the bit with value 4
                                // in the ArLight flags. The checkbox sets or clears that bit in
                                // the duplicated user data.
                                ModCheckBoxItem(checkBoxFromFile, ((null != arLight) && (0 != (4 & arLight.Flags))),
                                                light, ud, arLight,
                                                bObjectTaggedAsLight,
                                                out light_mod,
                                                out ud_mod);
                                if (null != ud_mod)
                                {
                                    int iFlags = ud_mod.FlamingoNXtArLight.Flags;
                                    if (checkBoxFromFile.Checked )
                                        iFlags |= 4;
                                    else
                                        iFlags &= ~4;
                                    ud_mod.FlamingoNXtArLight.Flags = iFlags;
                                    bReinitControls = true;
                                }
                                break;
                            case modify_field.color_field:
                                    // The new color is read from the button's background, which
                                    // buttonColor_Click sets before calling this.
                                    Color c = buttonColor.BackColor;
                                    MIROZO.OpenNURBS.OnColor col = new MIROZO.OpenNURBS.OnColor(c.R, buttonColor.BackColor.G, buttonColor.BackColor.B);
                                    if ((null != light) && (0 != col.Compare(light.Diffuse())))
                                    {
                                        light_mod = new MIROZO.OpenNURBS.OnLight(light);
                                        if (null != light_mod)
                                            light_mod.SetDiffuse(col);
                                    }
                                    else if (bObjectTaggedAsLight && (false == Util.CompareArColorToOnColor(arLight.Color, col)))
                                    {
                                        ud_mod = ud.Duplicate();
                                        if (null != ud_mod)
                                            ud_mod.FlamingoNXtArLight.Color = Util.OnColorToArNxtColor(col);
                                    }
                                break;
                            case modify_field.use_object_color_filed:
                                ModCheckBoxItem(checkBoxColor, ((null != arLight) ? arLight.UseObjectColor : false),
                                                light, ud, arLight,
                                                bObjectTaggedAsLight,
                                                out light_mod,
                                                out ud_mod);
                                if (null != ud_mod)
                                    ud_mod.FlamingoNXtArLight.UseObjectColor = checkBoxColor.Checked;
                                break;
                            case modify_field.use_ies_file_field:
                                // The current IES value is read from the user data itself, not
                                // from the ArLight.
                                ModCheckBoxItem(checkBoxUseIESFile, ((null != ud) && (ud.UseIESFile)),
                                                light, ud, arLight,
                                                bObjectTaggedAsLight,
                                                out light_mod,
                                                out ud_mod);
                                if (null != ud_mod)
                                {
                                    bReinitControls = true;
                                    ud_mod.UseIESFile = checkBoxUseIESFile.Checked;
                                }
                                break;
                            case modify_field.ies_file_field:
                                // A Rhino light always ends up with user data, either duplicated
                                // or newly created from the light with an OnLight copy. A tagged
                                // object gets it only when the merged file name differs from its
                                // own.
                                if (null != light)
                                {
                                    if (null == ud)
                                    {
                                        ud_mod = new CFlamingoNXtLightUserData();
                                        if (null != ud_mod)
                                        {
                                            ud_mod.FlamingoNXtArLight = CFlamingoNXtArLight.NewFlamingoLight(light);
                                            if (null == ud_mod.FlamingoNXtArLight)
                                                ud_mod = null;
                                            else
                                            {
                                                light_mod = new MIROZO.OpenNURBS.OnLight(light);
                                            }
                                        }
                                    }
                                    else
                                        ud_mod = ud.Duplicate();
                                }
                                else if( bObjectTaggedAsLight && (string.Compare(m_CompareLightProps.IESFile, arLight.FileName) != 0 ) )
                                {
                                    ud_mod = ud.Duplicate();
                                }

                                if (null != ud_mod)
                                {
                                    bReinitControls = true;
                                    // The placeholder text is never stored as a file name, so a
                                    // duplicate made for a mixed selection keeps its own file.
                                    if (string.Compare(m_sFileNameVaries, m_CompareLightProps.IESFile, false) != 0)
                                        ud_mod.FlamingoNXtArLight.FileName = m_CompareLightProps.IESFile;
                                }
                                break;
                        }
                        // User data is attached straight to the object only when no OnLight change
                        // is pending. Otherwise it rides along with the light-table change below.
                        // The undo record is started at most once per call.
                        if ((null != ud_mod) && (null == light_mod))
                        {
                            if (!bStartedUndoRecord)
                                bStartedUndoRecord = doc.BeginUndoRecord(UI.Localization.LocalizeString("Modify Flamingo nXt light", 355));
                            Util.AttachUserData(new MRhinoObjRef(rhObject), ud_mod);
                        }
                        // Attribute user data is attached to the object found again by its id, and
                        // again only when there is no OnLight change.
                        if ((null != ud_attributes) && (null == light_mod))
                        {
                            if (!bStartedUndoRecord)
                                bStartedUndoRecord = doc.BeginUndoRecord(UI.Localization.LocalizeString("Modify Flamingo nXt light", 356));
                            FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.AttachAttributeUserData(doc.LookupObject(rhObject.Attributes().m_uuid), ud_attributes);
                        }

                        // The light-table route: on success, any user data is attached to the
                        // table's updated light. AtttachedToLight is set to true for real lights.
                        // bModified is set only here, so edits made through user data alone leave
                        // the result false.
                        if (null != light_mod)
                        {
                            if (!bStartedUndoRecord)
                                bStartedUndoRecord = doc.BeginUndoRecord(UI.Localization.LocalizeString("Modify Flamingo nXt light", 357));

                            if (doc.m_light_table.ModifyLight(light_mod, light_mod.LightIndex()))
                            {
                                bModified = true;
                                if (null != ud_mod)
                                {
                                    ud_mod.AtttachedToLight = !bObjectTaggedAsLight;
                                    Util.AttachUserData(doc.m_light_table[light_mod.LightIndex()].Light(), ud_mod);
                                }
                            }

                        }
                    }

                }
            }
            // Closing the record after the loop makes the whole multi-object edit a single undo
            // step.
            if (bStartedUndoRecord)
                doc.EndUndoRecord();

            if (bRedraw && (null != doc))
                doc.Redraw();

            if (modify_field.distribution_field == field)
            {
                if ((1 == m_object_list.Count) && (null != doc))
                {
                    if ((2 == _distributionForTest) || (3 == _distributionForTest) )
                    {
                        IRhinoObject obj = doc.LookupObject(m_object_list[0].ID);
                    }
                }
            }
            // After a write, the field no longer varies across the selection.
            if (bModified)
                m_CompareLightProps.Fields.SetFieldSame((int)field);
            // The rescan must come before the refresh, which reads the new lists. Passing true
            // bypasses the edit-mode check, because m_bInEditMode is still set at this point.
            if (bResetDefaults)
                AddPageToControlBar(null);
            if (bReinitControls || bResetDefaults)
                InitControls(null, true);
            m_bInEditMode = false;
            // Flags the active Flamingo document's lights as modified.
            if (bModified)
            {
                CFlamingoNXtArDoc _doc = Util.ActiveDoc();
                if (_doc != null)
                    _doc.ModifiedFlags.SetLightFlags(true);
            }
            return bModified;
        }

        /// <summary>
        /// Decides which objects to produce for a channel edit. _iChannel is the object's current
        /// channel and iChannel the selected one. A Rhino light always gets user data, duplicated
        /// or newly converted. A newly converted one also comes with an OnLight copy, so it is
        /// attached through the light table. A tagged object gets a duplicate only when the
        /// channels differ.
        /// </summary>
        private void ModChannel(int iChannel, int _iChannel, MIROZO.OpenNURBS.IOnLight ionlight, CFlamingoNXtLightUserData ud, CFlamingoNXtArLight arlight, bool bObjectTaggedAsLight, out MIROZO.OpenNURBS.OnLight mod_light, out CFlamingoNXtLightUserData mod_ud)
        {
            mod_light = null;
            mod_ud = null;
            if (null != ionlight)
            {
                if (null == ud)
                {
                    mod_ud = new CFlamingoNXtLightUserData();
                    if (null != mod_ud)
                    {
                        mod_ud.FlamingoNXtArLight = CFlamingoNXtArLight.NewFlamingoLight(ionlight);
                        // If the conversion yields no ArLight, nothing is produced, so the caller
                        // writes nothing for this light.
                        if (null == mod_ud.FlamingoNXtArLight)
                            mod_ud = null;
                        else
                            mod_light = new MIROZO.OpenNURBS.OnLight(ionlight);
                    }
                }
                else
                    mod_ud = ud.Duplicate();
            }
            else if (bObjectTaggedAsLight && (_iChannel != iChannel) )
                mod_ud = ud.Duplicate();
        }

        /// <summary>
        /// Same decision as ModChannel, for a checkbox field. b is the object's current value, and
        /// a tagged object gets duplicated user data only when b differs from the box.
        /// </summary>
        private void ModCheckBoxItem(System.Windows.Forms.CheckBox cb, bool b, MIROZO.OpenNURBS.IOnLight ionlight, CFlamingoNXtLightUserData ud, CFlamingoNXtArLight arlight, bool bObjectTaggedAsLight, out MIROZO.OpenNURBS.OnLight mod_light, out CFlamingoNXtLightUserData mod_ud)
        {
            mod_light = null;
            mod_ud = null;
            if (null != ionlight)
            {
                if (null == ud)
                {
                    mod_ud = new CFlamingoNXtLightUserData();
                    if (null != mod_ud)
                    {
                        mod_ud.FlamingoNXtArLight = CFlamingoNXtArLight.NewFlamingoLight(ionlight);
                        if (null == mod_ud.FlamingoNXtArLight)
                            mod_ud = null;
                        else
                            mod_light = new MIROZO.OpenNURBS.OnLight(ionlight);
                    }
                }
                else
                    mod_ud = ud.Duplicate();
            }
            else if (bObjectTaggedAsLight && ( b != cb.Checked ) )
                mod_ud = ud.Duplicate();
        }

        /// <summary>
        /// Returns duplicated user data when a positive iCompare differs from the box read as 1 or
        /// 0. For example, iCompare 1 with the box cleared yields a duplicate. Zero or negative
        /// iCompare always yields null.
        /// </summary>
        protected CFlamingoNXtLightUserData ModUserDataCheckBox(System.Windows.Forms.CheckBox cb, CFlamingoNXtLightUserData ud, int iCompare)
        {
            CFlamingoNXtLightUserData mod_ud = null;
            if (0 < iCompare)
            {
                if (iCompare != ((true == cb.Checked) ? 1 : 0))
                    return ud.Duplicate();
            }
            return mod_ud;
        }

        #region Properties
        public CFlamingoNXtLightPropertiesPage LightPropertiesPage { get { return m_LightPropertiesPage; } }
        public int SpotlightCount { get { return m_iSpotlightCount; } }
        public int SpotTaggedCount { get { return m_iSpotTaggedCount; } }
        /// <summary>
        /// Spots of both kinds. It gates the beam-angle control in InitControls and EnableControls.
        /// </summary>
        public int SpotTotal { get { return SpotlightCount + SpotTaggedCount; } }
        public int PointCount { get { return m_iPointCount; } }
        public int DirectionalCount { get { return m_iDirectionalCount; } }
        public int RectangularCount { get { return m_iRectangularCount; } }
        public int LinearCount { get { return m_iLinearCount; } }
        private int LightCount { get { return m_light_list.Count; } }
        private int ObjectCount { get { return m_object_list.Count; } }
        /// <summary>
        /// Total used as the index range of RhinoObject: object entries first, then light entries.
        /// </summary>
        private int LightAndObjectCount { get { return m_object_list.Count + m_light_list.Count; } }
        #endregion

        #region Method handlers
        /// <summary>
        /// Every handler below is guarded by m_bChangeEventOK, so values set by InitControls or by
        /// the handlers themselves do not start an edit.
        /// </summary>
        private void checkBoxOn_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.on_field);
        }

        private void checkBoxVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.visible_field);
        }

        private void textBoxName_Leave(object sender, System.EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.name_field);
        }

        private void comboBoxPattern_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.distribution_field);
        }
        private void comboBoxChannel_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.channel_field);
        }

        /// <summary>
        /// Opens the IES file dialog at the resolved path of the merged file name, falling back to
        /// the stored name when it cannot be found.
        /// </summary>
        private void buttonBrowsePattern_Click(object sender, EventArgs e)
        {
            if( m_bChangeEventOK )
            {
                string sPath = null;
                if(!string.IsNullOrEmpty( m_CompareLightProps.IESFile ) )
                {
                    sPath = Util.FindFile(m_CompareLightProps.IESFile);
                    if (string.IsNullOrEmpty(sPath))
                        sPath = m_CompareLightProps.IESFile;
                }

                string new_file_name = null;
                Util.GetIesFileNameDialog(this, true, true, sPath, out new_file_name);
                if( !string.IsNullOrEmpty( new_file_name))
                {
                    // With no previous file, sPath is null, which compares unequal to any chosen
                    // name. The chosen name is stored in m_CompareLightProps first, because
                    // ModifyObjects reads the file from there.
                    if (0 != string.Compare(sPath, new_file_name, false))
                    {
                        m_CompareLightProps.IESFile = new_file_name;
                        // The text box is updated with events suppressed, before the edit runs.
                        m_bChangeEventOK = false;
                        textBoxIESFile.Text = new_file_name;
                        m_bChangeEventOK = true;
                        ModifyObjects(modify_field.ies_file_field);
                    }
                }
            }
        }

        private void checkBoxFromFile_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.brightness_from_file_field);
        }

        /// <summary>
        /// Seeds the picker with the merged color. The chosen color goes to both the button
        /// background, which ModifyObjects reads, and the compare object.
        /// </summary>
        private void buttonColor_Click(object sender, System.EventArgs e)
        {
            if( m_bChangeEventOK )
            {
                Color c = Color.FromArgb(m_CompareLightProps.Color.Red(),
                     m_CompareLightProps.Color.Green(), m_CompareLightProps.Color.Blue());
                if (Util.ColorPicker(this, ref c))
                {
                    buttonColor.BackColor = c;
                    buttonColor.Text = "";

                    m_CompareLightProps.Color.SetRGBA(c.R, c.G, c.B, c.A);
                    ModifyObjects(modify_field.color_field);

                    MIROZO.Rhino.MRhinoDoc doc = MIROZO.Rhino.RhUtil.RhinoApp().ActiveDoc();
                    // Redraws the active document so the viewport shows the new color.
                    if (null != doc)
                        doc.Redraw();
                }
            }
        }
        /// <summary>
        /// After the write, only the color button's state and background are refreshed, not the
        /// rest of the controls.
        /// </summary>
        private void checkBoxColor_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bChangeEventOK)
            {
                ModifyObjects(modify_field.use_object_color_filed);
                buttonColor.Enabled = ( false == checkBoxColor.Checked);
                EnableControlsSyncColorButtonBackground();
            }
        }
        /// <summary>
        /// Beam angle, watts and radius are committed on loss of focus, and on Enter through the
        /// KeyDown handlers.
        /// </summary>
        private void numericUpDownBeamAngle_EN_KILLFOCUS(object sender, EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.beam_angle_field);
        }

        private void numericUpDownWatts_EN_KILLFOCUS(object sender, EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.watts_field);
        }
        private void textBoxName_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_bChangeEventOK && Keys.Enter == e.KeyCode)
                ModifyObjects(modify_field.name_field);
        }

        private void numericUpDownBeamAngle_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_bChangeEventOK && Keys.Enter == e.KeyCode)
                ModifyObjects(modify_field.beam_angle_field);
        }

        private void numericUpDownWatts_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_bChangeEventOK && Keys.Enter == e.KeyCode)
                ModifyObjects(modify_field.watts_field);
        }
        private void checkBoxUseIESFile_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.use_ies_file_field);
        }
        private void numericUpDownRadius_EN_KILLFOCUS(object sender, EventArgs e)
        {
            if (m_bChangeEventOK)
                ModifyObjects(modify_field.radius_field);
        }
        private void numericUpDownRadius_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_bChangeEventOK && Keys.Enter == e.KeyCode)
                ModifyObjects(modify_field.radius_field);
        }

        private void buttonAimLight_Click(object sender, System.EventArgs e)
        {
            if (m_bChangeEventOK)
            {
                // Same condition that EnableControls uses to enable this button.
                if ((1 == ObjectCount) && ((1 == SpotTaggedCount) || (1 == DirectionalCount)))
                {
                    MIROZO.Rhino.MRhinoDoc doc = MIROZO.Rhino.RhUtil.RhinoApp().ActiveDoc();
                }
            }
        }
        #endregion
        #region Dispose

        /// <summary>
        /// Purpose: Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container releases the setup and help components created in the public
            // constructor.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Windows Forms Designer generated code

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        private CheckBox checkBoxOn;
        private CheckBox checkBoxVisible;
        private Label labelName;
        /// <summary>
        /// RMAUI controls expose RMAUI_Leave and RMAUI_SpecialKeyDown, which the public constructor
        /// hooks.
        /// </summary>
        private RMAUITextBox textBoxName;
        private ComboBox comboBoxPattern;
        private Label labelBeamAngle;
        private Button buttonBrowsePattern;
        private RMAUINumericUpDown numericUpDownBeamAngle;
        private RMAUINumericUpDown numericUpDownWatts;
        private Label labelWatts;
        private CheckBox checkBoxFromFile;
        private Button buttonColor;
        private CheckBox checkBoxColor;
        private RMAUISeparatorLabel labelGeneral;
        private RMAUISeparatorLabel seplIESFile;
        private CheckBox checkBoxUseIESFile;
        /// <summary>
        /// Read-only: the file name changes only through the browse button.
        /// </summary>
        private TextBox textBoxIESFile;
        private Label labelDistribution;
        private Label labelRadius;
        private RMAUINumericUpDown numericUpDownRadius;
        private Label labelColor;
        private Button buttonAimLight;
        private Label labelChannel;
        /// <summary>
        /// Holds eight resource strings. The selected index is stored directly as the channel
        /// number.
        /// </summary>
        private ComboBox comboBoxChannel;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// Purpose: let the visual editor in the IDE deal with this.
        ///          Required method for Designer support.
        ///          Do not modify.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtLightPropertiesUserControl));
            this.checkBoxOn = new System.Windows.Forms.CheckBox();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new MIROZO.WinForms.RMAUITextBox();
            this.comboBoxPattern = new System.Windows.Forms.ComboBox();
            this.labelBeamAngle = new System.Windows.Forms.Label();
            this.buttonBrowsePattern = new System.Windows.Forms.Button();
            this.numericUpDownBeamAngle = new MIROZO.WinForms.RMAUINumericUpDown();
            this.numericUpDownWatts = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelWatts = new System.Windows.Forms.Label();
            this.checkBoxFromFile = new System.Windows.Forms.CheckBox();
            this.buttonColor = new System.Windows.Forms.Button();
            this.checkBoxColor = new System.Windows.Forms.CheckBox();
            this.checkBoxUseIESFile = new System.Windows.Forms.CheckBox();
            this.seplIESFile = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.labelGeneral = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.textBoxIESFile = new System.Windows.Forms.TextBox();
            this.labelDistribution = new System.Windows.Forms.Label();
            this.labelRadius = new System.Windows.Forms.Label();
            this.numericUpDownRadius = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelColor = new System.Windows.Forms.Label();
            this.buttonAimLight = new System.Windows.Forms.Button();
            this.labelChannel = new System.Windows.Forms.Label();
            this.comboBoxChannel = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBeamAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWatts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRadius)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxOn
            // 
            resources.ApplyResources(this.checkBoxOn, "checkBoxOn");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxOn, 2);
            this.checkBoxOn.Name = "checkBoxOn";
            this.checkBoxOn.ThreeState = true;
            this.checkBoxOn.UseVisualStyleBackColor = true;
            this.checkBoxOn.CheckedChanged += new System.EventHandler(this.checkBoxOn_CheckedChanged);
            // 
            // checkBoxVisible
            // 
            resources.ApplyResources(this.checkBoxVisible, "checkBoxVisible");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxVisible, 2);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.ThreeState = true;
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            this.checkBoxVisible.CheckedChanged += new System.EventHandler(this.checkBoxVisible_CheckedChanged);
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxName_KeyDown);
            this.textBoxName.Leave += new System.EventHandler(this.textBoxName_Leave);
            // 
            // comboBoxPattern
            // 
            resources.ApplyResources(this.comboBoxPattern, "comboBoxPattern");
            this.tableLayoutPanel1.SetColumnSpan(this.comboBoxPattern, 2);
            this.comboBoxPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPattern.FormattingEnabled = true;
            this.comboBoxPattern.Name = "comboBoxPattern";
            this.comboBoxPattern.SelectedIndexChanged += new System.EventHandler(this.comboBoxPattern_SelectedIndexChanged);
            // 
            // labelBeamAngle
            // 
            resources.ApplyResources(this.labelBeamAngle, "labelBeamAngle");
            this.labelBeamAngle.Name = "labelBeamAngle";
            // 
            // buttonBrowsePattern
            // 
            resources.ApplyResources(this.buttonBrowsePattern, "buttonBrowsePattern");
            this.buttonBrowsePattern.Name = "buttonBrowsePattern";
            this.buttonBrowsePattern.UseVisualStyleBackColor = true;
            this.buttonBrowsePattern.Click += new System.EventHandler(this.buttonBrowsePattern_Click);
            // 
            // numericUpDownBeamAngle
            // 
            resources.ApplyResources(this.numericUpDownBeamAngle, "numericUpDownBeamAngle");
            this.numericUpDownBeamAngle.DecimalPlaces = 3;
            this.numericUpDownBeamAngle.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownBeamAngle.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownBeamAngle.Name = "numericUpDownBeamAngle";
            this.numericUpDownBeamAngle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDownBeamAngle_KeyDown);
            // 
            // numericUpDownWatts
            // 
            resources.ApplyResources(this.numericUpDownWatts, "numericUpDownWatts");
            this.numericUpDownWatts.DecimalPlaces = 3;
            this.numericUpDownWatts.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownWatts.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownWatts.Name = "numericUpDownWatts";
            this.numericUpDownWatts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDownWatts_KeyDown);
            // 
            // labelWatts
            // 
            resources.ApplyResources(this.labelWatts, "labelWatts");
            this.labelWatts.Name = "labelWatts";
            // 
            // checkBoxFromFile
            // 
            resources.ApplyResources(this.checkBoxFromFile, "checkBoxFromFile");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxFromFile, 2);
            this.checkBoxFromFile.Name = "checkBoxFromFile";
            this.checkBoxFromFile.ThreeState = true;
            this.checkBoxFromFile.UseVisualStyleBackColor = true;
            this.checkBoxFromFile.CheckedChanged += new System.EventHandler(this.checkBoxFromFile_CheckedChanged);
            // 
            // buttonColor
            // 
            resources.ApplyResources(this.buttonColor, "buttonColor");
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.UseVisualStyleBackColor = true;
            this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // checkBoxColor
            // 
            resources.ApplyResources(this.checkBoxColor, "checkBoxColor");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxColor, 2);
            this.checkBoxColor.Name = "checkBoxColor";
            this.checkBoxColor.ThreeState = true;
            this.checkBoxColor.UseVisualStyleBackColor = true;
            this.checkBoxColor.CheckedChanged += new System.EventHandler(this.checkBoxColor_CheckedChanged);
            // 
            // checkBoxUseIESFile
            // 
            resources.ApplyResources(this.checkBoxUseIESFile, "checkBoxUseIESFile");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxUseIESFile, 2);
            this.checkBoxUseIESFile.Name = "checkBoxUseIESFile";
            this.checkBoxUseIESFile.ThreeState = true;
            this.checkBoxUseIESFile.UseVisualStyleBackColor = true;
            this.checkBoxUseIESFile.CheckedChanged += new System.EventHandler(this.checkBoxUseIESFile_CheckedChanged);
            // 
            // seplIESFile
            // 
            resources.ApplyResources(this.seplIESFile, "seplIESFile");
            this.seplIESFile.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel1.SetColumnSpan(this.seplIESFile, 2);
            this.seplIESFile.Name = "seplIESFile";
            this.seplIESFile.RMAUI_UseSpecialColor = false;
            // 
            // labelGeneral
            // 
            resources.ApplyResources(this.labelGeneral, "labelGeneral");
            this.labelGeneral.AutoSizeMinimumWidth = true;
            this.tableLayoutPanel1.SetColumnSpan(this.labelGeneral, 2);
            this.labelGeneral.Name = "labelGeneral";
            this.labelGeneral.RMAUI_UseSpecialColor = false;
            // 
            // textBoxIESFile
            // 
            resources.ApplyResources(this.textBoxIESFile, "textBoxIESFile");
            this.textBoxIESFile.Name = "textBoxIESFile";
            this.textBoxIESFile.ReadOnly = true;
            // 
            // labelDistribution
            // 
            resources.ApplyResources(this.labelDistribution, "labelDistribution");
            this.tableLayoutPanel1.SetColumnSpan(this.labelDistribution, 2);
            this.labelDistribution.Name = "labelDistribution";
            // 
            // labelRadius
            // 
            resources.ApplyResources(this.labelRadius, "labelRadius");
            this.labelRadius.Name = "labelRadius";
            // 
            // numericUpDownRadius
            // 
            resources.ApplyResources(this.numericUpDownRadius, "numericUpDownRadius");
            this.numericUpDownRadius.DecimalPlaces = 3;
            this.numericUpDownRadius.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownRadius.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownRadius.Name = "numericUpDownRadius";
            this.numericUpDownRadius.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDownRadius_KeyDown);
            // 
            // labelColor
            // 
            resources.ApplyResources(this.labelColor, "labelColor");
            this.labelColor.Name = "labelColor";
            // 
            // buttonAimLight
            // 
            resources.ApplyResources(this.buttonAimLight, "buttonAimLight");
            this.tableLayoutPanel1.SetColumnSpan(this.buttonAimLight, 2);
            this.buttonAimLight.Name = "buttonAimLight";
            this.buttonAimLight.UseVisualStyleBackColor = true;
            this.buttonAimLight.Click += new System.EventHandler(this.buttonAimLight_Click);
            // 
            // labelChannel
            // 
            resources.ApplyResources(this.labelChannel, "labelChannel");
            this.labelChannel.Name = "labelChannel";
            // 
            // comboBoxChannel
            // 
            resources.ApplyResources(this.comboBoxChannel, "comboBoxChannel");
            this.comboBoxChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxChannel.FormattingEnabled = true;
            this.comboBoxChannel.Items.AddRange(new object[] {
            resources.GetString("comboBoxChannel.Items"),
            resources.GetString("comboBoxChannel.Items1"),
            resources.GetString("comboBoxChannel.Items2"),
            resources.GetString("comboBoxChannel.Items3"),
            resources.GetString("comboBoxChannel.Items4"),
            resources.GetString("comboBoxChannel.Items5"),
            resources.GetString("comboBoxChannel.Items6"),
            resources.GetString("comboBoxChannel.Items7")});
            this.comboBoxChannel.Name = "comboBoxChannel";
            this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 16);
            this.tableLayoutPanel1.Controls.Add(this.labelGeneral, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxChannel, 1, 12);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxFromFile, 0, 15);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxUseIESFile, 0, 14);
            this.tableLayoutPanel1.Controls.Add(this.labelColor, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.seplIESFile, 0, 13);
            this.tableLayoutPanel1.Controls.Add(this.labelChannel, 0, 12);
            this.tableLayoutPanel1.Controls.Add(this.buttonAimLight, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.labelName, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownRadius, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.textBoxName, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxColor, 0, 11);
            this.tableLayoutPanel1.Controls.Add(this.labelRadius, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.buttonColor, 1, 10);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxOn, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxVisible, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelDistribution, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxPattern, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelWatts, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.labelBeamAngle, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownBeamAngle, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownWatts, 1, 7);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.Controls.Add(this.textBoxIESFile, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonBrowsePattern, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // FlamingoNXtLightPropertiesUserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FlamingoNXtLightPropertiesUserControl";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBeamAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWatts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRadius)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
