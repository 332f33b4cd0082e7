/*
 * Shows and edits per-object render settings (alpha channel, caustics, thin, daylight portal) and
 * the texture-mapping type and placement for the objects selected in the properties page.
 * AddPageToControlBar records each selected renderable object as an ID and runtime serial number,
 * and InitControls then reads every object's user data, marking a field as varying when the
 * objects disagree. The checkbox, combo and button handlers call ModifyObjects, which copies each
 * object's user data, changes one field and attaches the copy inside a single undo record. The
 * Place and Edit Placement buttons run interactive point picking or a map gizmo through
 * OrientateMap, PlaceMap and ModifyMappingOrientation, which share m_modify_mapping_user_data,
 * m_Sphere and m_BoundingBox. m_bChangeEventOK and m_bInEditMode stop the handlers and
 * InitControls from acting while the controls are being set from code or a placement is running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using FlamingoNXtNet.UI;

using TallaVel;

namespace FlamingoNXtNet
{
    /// <summary>
    /// The FlamingoNXtObject Control Bar class.
    /// </summary>
    public class FlamingoNXtObjectPropertiesUserControl : UserControl
    {
        /// <summary>
        /// Helper component that attaches itself to this control; it is added to the components
        /// container so Dispose releases it along with the others.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

        /// <summary>
        /// Help hook for this panel, also registered in the components container.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        private Rhino.UI.Help.HelpComponent m_HelpComponent;

        /// <summary>
        ///  Private default constructors so no default can be created.
        /// </summary>
        private FlamingoNXtObjectPropertiesUserControl()
        {
            // Builds only the designer controls; the page stays null and the mapping combo stays
            // empty, so AddPageToControlBar finds no objects on a control made this way.
            InitializeComponent();
        }

        /// <summary>
        /// Private member
        /// </summary>
        private CFlamingoNXtObjectPropertiesPage m_ObjectPropertiesPage = null;

        /// <summary>
        /// Match constructor to CFlammingoNXtObjectPropertiesPage.
        /// </summary>
        /// <param name="page">The control bar page.</param>
        public FlamingoNXtObjectPropertiesUserControl(CFlamingoNXtObjectPropertiesPage page)
        {
            // flickering problems solution
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true); // values are cumulative!
            // Adds OptimizedDoubleBuffer to the style flags set by the previous call.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);

            // The page supplies the current selection that AddPageToControlBar reads.
            m_ObjectPropertiesPage = page;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // InitializeComponent here never assigns components, so this creates the container
            // that owns the setup and help components.
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }

            // Registered in the container, so it is disposed together with the control.
            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
            m_SetUpComponent.AttachedToUserControl = this;


            // Opens the help topic for this panel; the container owns it.
            m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_OBJECT_PROPERTIES", true, components);

            // Add map types to combo box.
            comboBoxMapping.Items.Add(new CMappingComboItem(MArMapping.kType.kDefault));
            // Only these six types are offered. kUnknown, kTiledSpherical and kEquirectangular
            // have labels in ToString but no entry here, so SetMappingModeCombo leaves the combo
            // blank for the last two.
            comboBoxMapping.Items.Add(new CMappingComboItem(MArMapping.kType.kPlanar));
            comboBoxMapping.Items.Add(new CMappingComboItem(MArMapping.kType.kBox));
            comboBoxMapping.Items.Add(new CMappingComboItem(MArMapping.kType.kCylindrical));
            comboBoxMapping.Items.Add(new CMappingComboItem(MArMapping.kType.kAzimuthal));
            comboBoxMapping.Items.Add(new CMappingComboItem(MArMapping.kType.kUV));
        }


        /// <summary>
        /// Set to false by InitControls and by the placement handler while they work, so that
        /// changes made from code are not written back to the objects.
        /// </summary>
        private bool m_bChangeEventOK = false; // When setting the control states turn off event callbacks.


        /// <summary>
        /// The current selected list of objects
        /// </summary>
        internal class CEditObject
        {
            /// <summary>
            /// Both values are kept because RhinoObject looks objects up by serial number and then
            /// checks the ID, since a serial number alone can match a different object after undo
            /// or redo.
            /// </summary>
            public CEditObject(Guid guid, uint sn)
            {
                m_guid = guid;
                m_serial_number = sn;
            }

            /// <summary>
            /// The object's ID
            /// </summary>
            /// <returns>Returns the object's ID, a Guid value.</returns>
            public Guid ID { get { return m_guid; } }

            /// <summary>
            /// The object serial number
            /// </summary>
            /// <returns>Returns the object's serial number.</returns>
            public uint SerialNumber { get { return m_serial_number; } }

            private uint m_serial_number;
            private Guid m_guid = Guid.Empty;
        }

        /// <summary>
        /// The current combo mode.
        /// </summary>
        internal class CMappingComboItem
        {
            private MArMapping.kType m_iMapMode;

            public CMappingComboItem(MArMapping.kType kMapMode)
            {
                m_iMapMode = kMapMode;
            }

            public MArMapping.kType MapMode { get { return m_iMapMode; } }

            /// <summary>
            /// The combo displays this text. kAzimuthal and kTiledSpherical share the "Spherical"
            /// label, kBox shows as "Cube", and any value not listed falls through to "Unknown".
            /// </summary>
            public override string ToString()
            {
                switch (m_iMapMode)
                {
                  default:
                  case MArMapping.kType.kUnknown:
                    return Localization.LocalizeString("Unknown", 659);
                  case MArMapping.kType.kDefault:
                    return Localization.LocalizeString("Default", 652);
                  case MArMapping.kType.kCylindrical:
                    return Localization.LocalizeString("Cylindrical", 655);
                  case MArMapping.kType.kBox:
                    return Localization.LocalizeString("Cube", 654);
                  case MArMapping.kType.kPlanar:
                    return Localization.LocalizeString("Planar", 653);
                  case MArMapping.kType.kAzimuthal:
                  case MArMapping.kType.kTiledSpherical:
                    return Localization.LocalizeString("Spherical", 656);
                  case MArMapping.kType.kUV:
                    return Localization.LocalizeString("Surface", 657);
                  case MArMapping.kType.kEquirectangular:
                    return Localization.LocalizeString("Equirectangular", 658);
                }
            }
        }


        /// <summary>
        /// Returns the Flamingo object properties page.
        /// </summary>
        /// <returns>Returns the Flamingo object properties page.</returns>
        public CFlamingoNXtObjectPropertiesPage ObjectPropertiesPage { get {  return m_ObjectPropertiesPage; } }


        /// <summary>
        /// Holds all the data this edit control bar pay needs to modify at one time.
        /// </summary>
        protected CFlamingoNXtObjectUserData m_user_data = null;
        /// <summary>
        /// The first live object's mapping data, or a default instance when it has none. It is the
        /// reference that the other objects are compared with, and it is kept in step when the
        /// mapping type or placement is changed.
        /// </summary>
        protected CFlamingoNXtMappingOnUserData m_mapping_user_data = null;
        /// <summary>
        /// Built from the first object's mapping origin and axes with radius 1. A radius of 0 means
        /// the objects' placements differ, and OrientateMap then asks for points instead of opening
        /// the gizmo.
        /// </summary>
        protected OnSphere m_Sphere = null;                               // The map's editing sphere or null if none.
        /// <summary>
        /// Depth counter that allows OrientateMap to call PlaceMap only once; PlaceMap calls
        /// OrientateMap again, and this counter keeps that call from picking points a second time.
        /// </summary>
        protected int m_iPlaceMap = 0;
        /// <summary>
        /// Working copy of the mapping edited by the placement tools; ModifyObjects(origin_field)
        /// copies it onto every object.
        /// </summary>
        private CFlamingoNXtMappingOnUserData m_modify_mapping_user_data = null;
        /// <summary>
        /// True while a Place or Edit Placement action runs, so InitControls triggered by document
        /// events at that time returns without rebuilding the controls.
        /// </summary>
        private bool m_bInEditMode = false;


        /// <summary>
        /// Holds a list of the objects being edited.
        /// </summary>
        List<CEditObject> m_object_list = new List<CEditObject>();


        /// <summary>
        /// Holds the appropriate field modified flags.
        /// </summary>
        private FlamingoNXtControlFieldStates m_Fields = new FlamingoNXtControlFieldStates((int)modify_field.field_count);


        /// <summary>
        /// The maximum bounding box containing all the objects.
        /// </summary>
        protected OnBoundingBox m_BoundingBox = new OnBoundingBox();


        /// <summary>
        /// Adds all renderable objects to the control bar edit list.
        /// </summary>
        /// <returns></returns>
        public bool AddPageToControlBar(IRhinoObject obj)
        {
            // Cleared first so every early return leaves an empty list, and InitControls and
            // ModifyObjects then act on no objects.
            m_object_list.Clear();

            // If the current render plug in isn't the FlamingoNXt plug in,
            // don't add any objects to the control bar
            if (!Util.FlamingoNXt().IsCurrentRenderPlugIn())
            {
                // With another renderer current, the page edits nothing.
                return false;
            }

            // A null page counts as no selection.
            int iCount = ObjectPropertiesPage == null ? 0 : ObjectPropertiesPage.SelectedObjectCount();
            if (iCount > 0)
            {
                if (ObjectPropertiesPage != null)
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        // The obj argument is replaced here; only the page's selection is used.
                        obj = ObjectPropertiesPage.GetSelectedObject(i);
                        // Objects that are not renderable or are deleted are skipped, so the list
                        // can be shorter than the selection.
                        if (Util.ObjectIsRenderable(obj) && !obj.IsDeleted())
                        {
                            // Stores identifiers rather than the object, so each later access goes
                            // back through RhinoObject and sees the document's current object.
                            m_object_list.Add(new CEditObject(obj.Attributes().m_uuid, obj.m_runtime_object_serial_number));
                        }
                    }
                }
            }
            // True only when at least one object can be edited; RunScript refreshes the controls
            // only in that case.
            return m_object_list.Count > 0;
        }

        /// <summary>
        /// Returns the document object for list entry i, or null when i is out of range, there is
        /// no active document, or the object found by serial number has a different ID.
        /// </summary>
        private MRhinoObject RhinoObject(int i)
        {
            MRhinoObject obj = null;
            if (i >= 0 && i < m_object_list.Count)
            {
                MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
                if (doc != null)
                {
                    obj = doc.LookupObjectByRuntimeSerialNumber(m_object_list[i].SerialNumber);
                }

                // because after an undo redo operation, the serial numbers may stay the same for 2 different objects,
                // check the ID too.
                if (obj != null && !obj.IsDeleted() && m_object_list[i].ID != obj.Attributes().m_uuid)
                {
                    obj = null;
                }
            }
            return obj;
        }

        /// <summary>
        /// Calls base version.
        /// </summary>
        /// <param name="e">The event data..</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }


        /// <summary>
        /// Calls base version.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }


        /// <summary>
        /// Sets up the control box with the definition paramters and materials of the 
        /// given object and none of its children.
        /// </summary>
        /// <param name="new_obj"></param>
        public void InitControls(IRhinoObject new_obj)
        {
            // Passes false, so the call does nothing while a placement is running.
            InitControls(new_obj, false);
        }

        /// <summary>
        /// Sets up the control box with the definition paramters and materials of the 
        /// given object and none of its children.
        /// </summary>
        /// <param name="new_obj"></param>
        public void InitControls(IRhinoObject new_obj, bool bIgnoreInEditMode)
        {
          // Runs before the edit-mode check, so the panel is repainted even when its values are
          // not rebuilt.
          Util.RefreshControlAndItsParents(this);

          // Keeps a running Place or Edit Placement action from having its shared mapping state
          // reset part way through.
          if (m_bInEditMode && !bIgnoreInEditMode)
          {
            return;
          }

          m_bChangeEventOK = false; // When setting the control states turn off event callbacks.

          // Cleared so the first live object in the loop becomes the reference that the others are
          // compared with.
          m_user_data = null;
          m_mapping_user_data = null;

          // Every field starts as "same"; the loop marks a field as varying when any object
          // differs from the reference.
          m_Fields.SetAllFieldSame();
          if (m_BoundingBox != null)
          {
              m_BoundingBox.Destroy();
          }

          // The sphere is rebuilt from the objects on each call.
          if (m_Sphere != null)
          {
              m_Sphere.Dispose();
              m_Sphere = null;
          }

          // Objects without user data are compared through these default instances, so an object
          // with no data differs from one whose data is not the default.
          CFlamingoNXtObjectUserData blank_ud = new CFlamingoNXtObjectUserData();
          CFlamingoNXtMappingOnUserData blank_map_ud = new CFlamingoNXtMappingOnUserData();

          On3dVector Xaxis = new On3dVector(OnUtil.On_xaxis);
          On3dVector Zaxis = new On3dVector(OnUtil.On_zaxis);
          double fRadius = 1.0;
          // Every object gets a unit-radius sphere, so only centre and axes decide whether the
          // objects' placements match.
          int iCount = 0;

          for (int i = 0; i < m_object_list.Count; i++)
          {
            MRhinoObject obj = RhinoObject(i);
            // iCount counts only the objects still present; if none are, the controls keep their
            // old values.
            if (obj != null && !obj.IsDeleted())
            {
                iCount++;
                // The first box must succeed in GetTightBoundingBox to be kept; on failure it is
                // disposed and the next object tries again.
                if (m_BoundingBox == null)
                {
                    m_BoundingBox = new OnBoundingBox();
                    if (!obj.GetTightBoundingBox(ref m_BoundingBox))
                    {
                        m_BoundingBox.Dispose();
                        m_BoundingBox = null;
                    }
                }
                else
                {
                    OnBoundingBox bbox = new OnBoundingBox();
                    if (obj.GetTightBoundingBox(ref bbox))
                    {
                        // Later boxes enlarge the running box; a box that fails is ignored.
                        m_BoundingBox.Union(bbox);
                    }
                }

                MRhinoObjRef objref = new MRhinoObjRef(obj);

                CFlamingoNXtObjectUserData ud = Util.GetObjectUserData(ref objref);
                if (m_user_data == null)
                {
                    // First object: its data, or the blank instance when it has none, becomes the
                    // reference.
                    m_user_data = ud == null ? blank_ud : ud;
                }
                // Reference comparison, so the first object, whose data is the reference, is
                // skipped; two objects both without data compare the blank instance with itself
                // and find no difference.
                if (m_user_data != null &&  m_user_data != ud)
                {
                    if (ud == null)
                        ud = blank_ud;

                    // Each differing property marks only its own field, so a property can show as
                    // varying while the others show a shared value.
                    if (m_user_data.AlphaChannel != ud.AlphaChannel)
                    {
                        m_Fields.SetFieldVaries((int) modify_field.alpha_field);
                    }
                    if (m_user_data.Caustics != ud.Caustics)
                    {
                        m_Fields.SetFieldVaries((int) modify_field.caustics_field);
                    }
                    if (m_user_data.Thin != ud.Thin)
                    {
                        m_Fields.SetFieldVaries((int) modify_field.thin_field);
                    }
                    if (m_user_data.Daylight != ud.Daylight)
                    {
                        m_Fields.SetFieldVaries((int) modify_field.daylight_field);
                    }
                    if (m_user_data.Glow != ud.Glow)
                    {
                        m_Fields.SetFieldVaries((int) modify_field.glow_field);
                    }
                    if (m_user_data.DontShadow != ud.DontShadow)
                    {
                        m_Fields.SetFieldVaries((int) modify_field.dont_shadow_field);
                    }
                    if (m_user_data.DontReceive != ud.DontReceive)
                    {
                        m_Fields.SetFieldVaries((int) modify_field.dont_receive_field);
                    }
                }

                CFlamingoNXtMappingOnUserData map_ud = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(objref);
                if (m_mapping_user_data == null)
                {
                    m_mapping_user_data = map_ud == null ? blank_map_ud : map_ud;
                }
                if (m_mapping_user_data != null && m_mapping_user_data != map_ud)
                {
                    if (map_ud == null)
                        map_ud = blank_map_ud;

                    // A type difference puts the combo into the blank state below.
                    if (m_mapping_user_data.m_iType != map_ud.m_iType)
                    {
                        m_Fields.SetFieldVaries((int) modify_field.mapping_field);
                    }

                    // Any difference in placement shows "(varies)" on both buttons and leaves the
                    // mapping field as it is.
                    if (!m_mapping_user_data.UIPropertiesAreEqual(map_ud))
                    {
                        m_Fields.SetFieldVaries((int) modify_field.origin_field);
                    }
                }
                // After the comparison, objects without mapping data take the default origin and
                // axes for the sphere test.
                if (map_ud == null)
                    map_ud = blank_map_ud;

                if (map_ud != null)
                {
                    Xaxis.Set(map_ud.m_XAxis.x, map_ud.m_XAxis.y, map_ud.m_XAxis.z);
                    Zaxis.Set(map_ud.m_ZAxis.x, map_ud.m_ZAxis.y, map_ud.m_ZAxis.z);
                    // Unitized so sphere comparisons do not depend on how long the stored axes
                    // are.
                    Xaxis.Unitize();
                    Zaxis.Unitize();

                    // Z × X gives the Y axis of a right-handed frame; for X=(1,0,0) and Z=(0,0,1)
                    // it gives Y=(0,1,0).
                    On3dVector Yaxis = OnUtil.ON_CrossProduct(Zaxis, Xaxis);

                    OnSphere s = new OnSphere(map_ud.m_ptOrigin, fRadius);
                    if (s != null)
                    {
                        s.plane = new OnPlane(map_ud.m_ptOrigin, Xaxis, Yaxis);
                    }

                    if (m_Sphere == null)
                    {
                        // The first object's sphere is kept as the reference.
                        m_Sphere = s;
                    }
                    else if (s != null && !AreSpheresTheSame(ref s, ref m_Sphere))
                    {
                        // Once set to 0, the radius stays 0 for the rest of the loop, because
                        // later spheres with radius 1 never match it.
                        m_Sphere.radius = 0.0; // Varying settings makes the map gizmo disapper.
                    }
                }
            }
          }

        // With no live object the controls are left as they were, but event handling is still
        // turned back on below.
        if (iCount > 0)
        { 
          // Defensive fallback so the checkbox code below can always read a value.
          if (m_user_data == null)
              m_user_data = blank_ud;

          // Indeterminate shows that the objects disagree; checkBox_CheckStateChanged turns a
          // click into a definite value.
          if (m_Fields.FieldVaries((int) modify_field.alpha_field))
          {
            checkBoxAlphaChannel.CheckState = CheckState.Indeterminate;
          }
          else
          {
            checkBoxAlphaChannel.CheckState = m_user_data.AlphaChannel ? CheckState.Checked : CheckState.Unchecked;
          }
          if (m_Fields.FieldVaries((int) modify_field.caustics_field))
          {
            checkBoxCaustics.CheckState =  CheckState.Indeterminate;
          }
          else
          {
            checkBoxCaustics.CheckState = m_user_data.Caustics ? CheckState.Checked : CheckState.Unchecked;
          }
          if (m_Fields.FieldVaries((int) modify_field.thin_field))
          {
            checkBoxThin.CheckState = CheckState.Indeterminate;
          }
          else
          {
            checkBoxThin.CheckState = m_user_data.Thin ? CheckState.Checked : CheckState.Unchecked;
          }
          if (m_Fields.FieldVaries((int) modify_field.daylight_field))
          {
            checkBoxDaylightPortal.CheckState = CheckState.Indeterminate;
          }
          else
          {
            checkBoxDaylightPortal.CheckState = m_user_data.Daylight ? CheckState.Checked : CheckState.Unchecked;
          }

          // Stays 0 when the type varies, and that value is what EnableButtonOrientation receives.
          int iTypeMapping = 0;

          if (m_Fields.FieldVaries((int) modify_field.mapping_field))
          {
              // -1 clears the selection, so no type appears chosen.
              SetMappingModeCombo(-1);
          }
          else
          {
            // Falls back to Default when no mapping data was read.
            iTypeMapping = m_mapping_user_data == null ? (int) MArMapping.kType.kDefault : m_mapping_user_data.m_iType;
            // An unknown type is shown as Surface if any listed object has a default mapping
            // channel; the search stops at the first one found.
            if (iTypeMapping == (int) MArMapping.kType.kUnknown)
            {
                Guid id = Util.FlamingoNXt().FlamingoNXtID;

                IOnMappingChannel mapping_channel = null;
                for (int i = 0, count = m_object_list.Count; i < count && mapping_channel == null; i++)
                {
                  MRhinoObject obj = RhinoObject(i);
                  if (obj != null)
                  {
                      mapping_channel = Util.GetDefaultMappingChannelFromObject(obj);
                  }
                }

                if (mapping_channel != null)
                {
                    iTypeMapping = (int) MArMapping.kType.kUV;
                }
            }

            // Changing SelectedIndex raises SelectedIndexChanged, but m_bChangeEventOK is false
            // here, so nothing is written back.
            SetMappingModeCombo(iTypeMapping);
          }

          // Enables Place and Edit Placement to match the type shown.
          EnableButtonOrientation(iTypeMapping);

          // Set after EnableButtonOrientation, which changes only whether the buttons are enabled,
          // not their text.
          if (m_Fields.FieldVaries((int) modify_field.origin_field))
          {
            buttonPlace.Text = Localization.LocalizeString("Place (varies)...", 660);
            buttonOrientation.Text = Localization.LocalizeString("Edit Placement (varies)...", 661);
          }
          else
          {
            buttonPlace.Text = Localization.LocalizeString("Place...", 662);
            buttonOrientation.Text = Localization.LocalizeString("Edit Placement...", 663);
          }
        }

          // Handlers act on user changes again only after every control holds its final value.
          m_bChangeEventOK = true;
        }

        /// <summary>
        /// Selects the combo entry whose type equals iMode. A negative value clears the selection,
        /// kUnknown is shown as Default, and a type with no entry, such as kEquirectangular, gives
        /// index -1 and a blank combo.
        /// </summary>
        protected void SetMappingModeCombo(int iMode)
        {
            // Select the correct mapping mode in the combo box.
            if (iMode < 0)
            {
                comboBoxMapping.SelectedIndex = -1;
                return;
            }

            if (iMode == (int) MArMapping.kType.kUnknown)
                iMode = (int) MArMapping.kType.kDefault;

            int iIndex = -1;
            // Stops at the first match; items that are not CMappingComboItem are skipped.
            for (int i = 0; iIndex < 0 && i < comboBoxMapping.Items.Count; i++)
            {
                CMappingComboItem item = comboBoxMapping.Items[i] as CMappingComboItem;
                if (item != null && (int)item.MapMode == iMode)
                    iIndex = i;
            }
            comboBoxMapping.SelectedIndex = iIndex;
        }

        /// <summary>
        /// Two null spheres count as equal, and one null sphere does not. Otherwise radius, centre
        /// and each plane axis must compare exactly equal, so any numeric difference makes the
        /// spheres differ.
        /// </summary>
        protected bool AreSpheresTheSame(ref OnSphere s1, ref OnSphere s2)
        {
            if (s1 == null && s2 == null)
                return true;

            return s1 != null && s2 != null &&
                s1.radius == s2.radius &&
                0 == s1.Center().CompareTo(s2.Center()) &&
                0 == s1.plane.xaxis.CompareTo(s2.plane.xaxis) &&
                0 == s1.plane.yaxis.CompareTo(s2.plane.yaxis) &&
                0 == s1.plane.zaxis.CompareTo(s2.plane.zaxis);
        }

        /// <summary>
        /// Called from Rhino command when the properties panel is shown.
        /// </summary>
        /// <param name="objects">The objects to update the control form.</param>
        /// <returns>Returns the success of the scripting command.</returns>
        public IRhinoCommand.result RunScript(IRhinoObject[] objects)
        {
            // Reloads the controls from the page's current selection; the success result does not
            // depend on whether any object was found.
            bool bOk = true;

            if (AddPageToControlBar(null))
            {
                InitControls(null);
            }

            return bOk ? IRhinoCommand.result.success : IRhinoCommand.result.nothing;
        }


        /// <summary>
        /// This code is called when shute settings are changed.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private bool ModifyObjects(modify_field field)
        {
            // Writes the one given field from the controls onto every listed object. Fields up to
            // dont_receive_field go into the object user data, and mapping and origin go into the
            // mapping user data. An object whose value already matches is left alone, and all
            // changes are grouped in one undo record. Returns true if at least one attach
            // succeeded.
            bool bOk = false;
            if (m_user_data != null) // Null if varying settings are typed in and now it's OK to change everything.
            {
                if (m_object_list.Count > 0) // Don't do anything for null objects list.
                {
                    MRhinoDoc doc = null;

                    bool bIsRecordingUndo = false;

                    bool bNeedsRedraw = false;

                    for (int i = 0; i < m_object_list.Count; i++)
                    {
                      // Objects that have gone from the document are skipped without stopping the
                      // loop.
                      MRhinoObject rhino_obj = RhinoObject(i);

                      if (rhino_obj != null)
                      {
                        MRhinoObjRef objref = new MRhinoObjRef(rhino_obj);
                        CFlamingoNXtObjectUserData ud = Util.GetObjectUserData(ref objref);
                        CFlamingoNXtObjectUserData modify_ud = null;
                        CFlamingoNXtMappingOnUserData map_ud = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(objref);
                        CFlamingoNXtMappingOnUserData modify_map_ud = null;

                        // Relies on the enum order: values 0 to 6 are object settings, so the enum
                        // must keep them before mapping_field.
                        if ((int) field <= (int) modify_field.dont_receive_field)
                        {
                          if (ud == null)
                              modify_ud = new CFlamingoNXtObjectUserData();
                          else
                            modify_ud = new CFlamingoNXtObjectUserData(ud);

                          if (modify_ud == null)
                              return false;
                        }
                        else // Modify mapping or mapping origin
                        {
                            // Built new and then filled from the object's existing mapping, so the
                            // fields not being changed keep their values.
                            modify_map_ud = new CFlamingoNXtMappingOnUserData();
                            if (modify_map_ud == null)
                                return false;

                            if (map_ud != null) // Set all equal to existing properties. Remember that all properties are in the dialog box!
                                 modify_map_ud.CopyFrom(map_ud);
                        }

                        // Set only when this object's value actually changes, so objects that
                        // already match do not get new data or an undo entry.
                        bool bAttachUserData = false;

                        switch (field)
                        {
                          case modify_field.alpha_field:
                            // Checked is true for Indeterminate as well as Checked, so only a
                            // definite unchecked state writes false.
                            if (modify_ud.AlphaChannel != checkBoxAlphaChannel.Checked)
                            {
                              bAttachUserData = true;
                              modify_ud.AlphaChannel = checkBoxAlphaChannel.Checked;
                            }
                            break;

                          case modify_field.caustics_field:
                            if (modify_ud.Caustics != checkBoxCaustics.Checked)
                            {
                              bAttachUserData = true;
                              modify_ud.Caustics = checkBoxCaustics.Checked;
                            }
                            break;

                          case modify_field.thin_field:
                            if (modify_ud.Thin != checkBoxThin.Checked)
                            {
                              bAttachUserData = true;
                              modify_ud.Thin = checkBoxThin.Checked;
                            }
                            break;

                          case modify_field.daylight_field:
                            if (modify_ud.Daylight != checkBoxDaylightPortal.Checked)
                            {
                              bAttachUserData = true;
                              modify_ud.Daylight = checkBoxDaylightPortal.Checked;
                            }
                            break;

                          case modify_field.mapping_field:
                            // Without a selected item nothing changes, as when the combo has been
                            // cleared.
                            CMappingComboItem mci = comboBoxMapping.SelectedItem as CMappingComboItem;
                            if (mci != null && modify_map_ud.m_iType != (int) mci.MapMode)
                            {
                                bNeedsRedraw = true;
                                bAttachUserData = true;
                                modify_map_ud.m_iType = (int) mci.MapMode;
                                // Keeps the reference mapping in step so that OrientateMap and
                                // CheckFormModifyMappingUserData see the new type.
                                if (m_mapping_user_data != null)
                                {
                                    m_mapping_user_data.m_iType = (int) mci.MapMode;
                                }
                             }
                            break;

                          case modify_field.origin_field:
                             // Copies the edited placement only onto objects whose placement
                             // differs from it, and does nothing before a placement action has
                             // created the working copy.
                             if (m_modify_mapping_user_data != null && !m_modify_mapping_user_data.UIPropertiesAreEqual(modify_map_ud))
                             {
                                 if (m_mapping_user_data != null)
                                 {
                                     m_mapping_user_data.CopyFrom(m_modify_mapping_user_data);
                                 }

                                 bAttachUserData = true;
                                 modify_map_ud.CopyFrom(m_modify_mapping_user_data);
                                 // Drops "(varies)" from the button text once the placements have
                                 // been made equal.
                                 buttonOrientation.Text = Localization.LocalizeString("Edit Placement...", 665);
                             }
                             break;
                        }

                        if (bAttachUserData)
                        {
                          // The undo record is opened on the first object that changes, so a click
                          // that changes nothing leaves no empty undo step.
                          if (!bIsRecordingUndo)
                          {
                            doc = rhino_obj.Document();
                            if (doc != null)
                            {
                                bIsRecordingUndo = doc.BeginUndoRecord(Localization.LocalizeString("FlamingoNXtObjectProperties", 666));
                            }
                          }

                          // Uses the same enum split as the copy step above to choose which kind
                          // of user data to attach.
                          if ((int) field <= (int) modify_field.dont_receive_field)
                          {
                            if (Util.AttachUserData(objref, modify_ud))
                            {
                              bOk = true;
                            }
                          }
                          else if ((int) field >= (int) modify_field.mapping_field)
                          {
                            if (FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.AttachAttributeUserData(objref, modify_map_ud))
                            {
                              bOk = true;
                            }
                          }
                        } 
                      }
                    }

                    // Ends the record opened above; doc holds the document of the first changed
                    // object.
                    if (bIsRecordingUndo && doc != null)
                    {
                        doc.EndUndoRecord();
                    }

                    // Marked as same even when no object needed a change, because every object now
                    // matches the control.
                    m_Fields.SetFieldSame((int) field); // This field is no longer varying. It's been changed.

                    // Only a change of mapping type asks for a redraw here; placement changes are
                    // redrawn by OrientateMap.
                    if (bNeedsRedraw && doc != null)
                    {
                        doc.Redraw();
                    }

                    if (bOk)
                    {
                        CFlamingoNXtArDoc ar_doc = Util.ActiveDoc();
                        if (ar_doc != null)
                        {
                            // Any successful change flags the render meshes and the document as
                            // modified.
                            ar_doc.ModifiedFlags.SetRenderMeshFlags(true);
                        }

                        if (doc != null)
                        {
                            doc.SetModifiedFlag(true);
                        }
                    }
                }
            }

            return bOk;
        } // ModifyObject

        /// <summary>
        /// Called when a check box's check state changes.
        /// </summary>
        /// <param name="sender">The check box.</param>
        /// <param name="e">The event data.</param>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
          // Ignores changes made from code by InitControls or during a placement action.
          if (m_bChangeEventOK)
          {
            if (checkBoxAlphaChannel == sender)
            {
              ModifyObjects(modify_field.alpha_field);
            }
            else if (checkBoxCaustics == sender)
            {
              ModifyObjects(modify_field.caustics_field);
            }
            else if (checkBoxThin == sender)
            {
              ModifyObjects(modify_field.thin_field);
            }
            else if (checkBoxDaylightPortal == sender)
            {
              ModifyObjects(modify_field.daylight_field);
            }
          } // Event happened while nodal isn't initializing controls.
        } // checkBox_CheckedChanged

        /// <summary>
        /// Called when a check mark is placed on a control.
        /// Return the control's indeterminate state back to none,
        /// because it's now bing changed to a none varying state.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <param name="e">The event data.</param>
        private void checkBox_CheckStateChanged(object sender, EventArgs e)
        {
            // For a three-state checkbox a click goes Unchecked → Checked → Indeterminate. Turning
            // Indeterminate into Unchecked here changes Checked from true to false, which raises
            // CheckedChanged, so the user always ends on a definite value that is written to the
            // objects.
            if (m_bChangeEventOK)
            {
              CheckBox cb = sender as CheckBox;
              if (cb != null && CheckState.Indeterminate == cb.CheckState)
              {
                cb.CheckState = CheckState.Unchecked;
              }
            }
        }

        /// <summary>
        /// Checks to see if at least one object has a map that can be moved in world space.
        /// If not, return null.
        /// </summary>
        /// <returns>Returns an object with a map that can be edited or null if none.</returns>
        private CFlamingoNXtMappingOnUserData CheckFormModifyMappingUserData()
        {
            // Returns the reference mapping whenever it exists, without checking its type. The
            // loop runs only when there is none, and then returns the first object mapping of a
            // world-space type (box, planar, cylindrical, azimuthal, tiled spherical), or null.
            CFlamingoNXtMappingOnUserData map_ud = m_mapping_user_data;
            for (int i = 0; map_ud == null && i < m_object_list.Count; i++)
            {
                // RhinoObject can return null here; the object is passed to the lookup unchanged.
                map_ud = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(RhinoObject(i));
                if (map_ud != null)
                {
                    switch (map_ud.m_iType)
                    {
                      case (int) MArMapping.kType.kBox:
                      case (int) MArMapping.kType.kPlanar:
                      case (int) MArMapping.kType.kCylindrical:
                      case (int) MArMapping.kType.kAzimuthal:
                      case (int) MArMapping.kType.kTiledSpherical:
                        break;
                      default:
                        map_ud = null;
                        break;
                    }
                }
            }
            return map_ud;
        }

        /// <summary>
        /// Called when the user has changed the mapping mode.
        /// </summary>
        /// <param name="iMapMode">The target mapping mode.</param>
        private void EnableButtonOrientation(int iMapMode)
        {
            // Place is enabled for the five world-space mapping types, and Edit Placement only
            // when editable mapping data exists and reports PlacementChanged. Every other type,
            // including Surface, disables both buttons.
            bool bEnablePlaceButton = false;

            bool bEnableEditPlacementButton = false;

            switch (iMapMode)
            {
                case (int) MArMapping.kType.kBox:
                case (int) MArMapping.kType.kPlanar:
                case (int) MArMapping.kType.kCylindrical:
                case (int) MArMapping.kType.kAzimuthal:
                case (int) MArMapping.kType.kTiledSpherical:
                    CFlamingoNXtMappingOnUserData map_ud = CheckFormModifyMappingUserData();
                    bEnableEditPlacementButton = map_ud != null && map_ud.PlacementChanged();

                    bEnablePlaceButton = true;
                    break;
            }


            buttonOrientation.Enabled = bEnableEditPlacementButton;
            buttonPlace.Enabled = bEnablePlaceButton;
        }

        /// <summary>
        /// Called for all mapping selection chockes.
        /// </summary>
        /// <param name="sender">The combo ctrl</param>
        /// <param name="e">The Event data.</param>
        private void comboBoxMapping_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs only for user selections; selections made by SetMappingModeCombo during
            // InitControls are ignored.
            if (m_bChangeEventOK)
            {
                CMappingComboItem mci = comboBoxMapping.SelectedItem as CMappingComboItem;
                if (mci != null)
                {
                    ModifyObjects(modify_field.mapping_field);
                }

                // No selection counts as kUnknown, which disables both buttons.
                EnableButtonOrientation(mci == null ? (int) MArMapping.kType.kUnknown : (int) mci.MapMode);
            }
        }

        /// <summary>
        /// Places (bPlace) or edits the map for kType. It starts from a fresh copy of the reference
        /// mapping, and when the sphere has a nonzero radius it opens a gizmo sized to the objects.
        /// A successful Place is followed at once by an Edit. A zero or missing sphere sends the
        /// user to PlaceMap instead. The view is redrawn in every case.
        /// </summary>
        private void OrientateMap(MArMapping.kType kType, bool bPlace)
        {
            m_modify_mapping_user_data = new CFlamingoNXtMappingOnUserData();

            if (m_modify_mapping_user_data != null)
            {
                if (m_mapping_user_data != null)
                    m_modify_mapping_user_data.CopyFrom(m_mapping_user_data);

                // A radius of 0 means the placements varied; there is then no single placement to
                // open the gizmo on.
                if (m_Sphere != null && m_Sphere.radius > 0.0)
                {
                    On3dVector vWidth = new On3dVector(m_Sphere.plane.xaxis);
                    On3dVector vHeight = new On3dVector(m_Sphere.plane.yaxis);
                    vWidth.Unitize();
                    vHeight.Unitize();
                    // The axes take the longest side of the selection's bounding box as their
                    // length, so a 5-unit-long selection gets 5-unit axes. A size of zero or less
                    // falls back to 20.
                    double fLocalSize = Util.LongestSideOfBoundingBox(m_BoundingBox);
                    if (fLocalSize <= 0.0)
                        fLocalSize = 20;

                    FlamingoNXtMapEdit edit_map = new FlamingoNXtMapEdit();

                    On3dPoint ptOrigin = new On3dPoint(m_Sphere.Center());
                    vWidth *= fLocalSize;
                    vHeight *= fLocalSize;

                    FlamingoNXtMapEditData edit_map_data = null;

                    switch (kType)
                    {
                        case MArMapping.kType.kBox:
                        case MArMapping.kType.kPlanar:
                            // Box and Planar share the planar editor; the flag tells it whether
                            // the map is a box.
                            edit_map_data = new FlamingoNXtMapEditPlanarData(ptOrigin, vWidth, vHeight, (kType == MArMapping.kType.kBox), bPlace);
                            break;
                        case MArMapping.kType.kCylindrical:
                        case MArMapping.kType.kAzimuthal:
                        case MArMapping.kType.kTiledSpherical:
                            // The spherical editor covers cylinders and spheres; the flag marks
                            // the cylindrical case.
                            edit_map_data = new FlamingoNXtMapEditSphereData(ptOrigin, vWidth, vHeight, (kType == MArMapping.kType.kCylindrical), bPlace);
                            break;
                    }

                    IRhinoCommand.result rc = IRhinoCommand.result.failure;

                    // A type outside these cases leaves edit_map_data null, so neither Place nor
                    // Edit runs and rc stays failure.
                    if (edit_map_data != null && bPlace != false)
                    {
                        rc = edit_map.Place(kType, ref edit_map_data);
                    }
                    else if (edit_map_data != null)
                    {
                        rc = edit_map.Edit(ref edit_map_data);
                    }

                    // Cancel or failure leaves the objects unchanged.
                    if (rc == IRhinoCommand.result.success)
                    {
                        ptOrigin.Set(edit_map_data.Origin);
                        vWidth = edit_map_data.m_vWidth;
                        vHeight = edit_map_data.m_vHeight;

                        // The depth is rebuilt perpendicular to the edited width and height and
                        // given the same length as the original axes.
                        On3dVector vDepth = OnUtil.ON_CrossProduct(vWidth, vHeight);
                        vDepth.Unitize();
                        vDepth *= fLocalSize;

                        ModifyMappingOrientation(ptOrigin, vWidth, vHeight, vDepth, kType); // Update map data to UIPlacement array.
                        // After placing, the gizmo opens again in edit mode so the new placement
                        // can be adjusted.
                        if (bPlace)
                        {
                            OrientateMap(kType, false);
                        }
                    }
                }
                else
                {
                    // m_iPlaceMap allows only one PlaceMap at a time. If m_Sphere is null,
                    // PlaceMap calls back into this method and reaches this branch again with the
                    // counter at 1, so the user is not asked for points twice.
                    if (m_iPlaceMap < 1)
                    {
                        m_iPlaceMap++;
                        PlaceMap(kType);
                        m_iPlaceMap--;
                    }
                }
            }

            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            if (doc != null)
                doc.Redraw();
        }

        /// <summary>
        /// Asks for three points: the map origin, then points giving the X and Y directions from
        /// it. Any cancel ends without changes. On success the placement is written to the objects
        /// and the editor opens.
        /// </summary>
        private void PlaceMap(MArMapping.kType kType)
        {
            // User can pick point
            if (m_modify_mapping_user_data != null)
            {
                MRhinoGetPoint gp = new MRhinoGetPoint();
                gp.SetCommandPrompt(Localization.LocalizeString("Material map origin", 667));
                gp.GetPoint();

                if (gp.CommandResult() == IRhinoCommand.result.success)
                {
                    MRhinoGetPoint gpX = new MRhinoGetPoint();
                    gpX.SetCommandPrompt(Localization.LocalizeString("Material map X-direction", 668));
                    // The X and Y picks both draw a rubber-band line from the picked origin.
                    gpX.SetBasePoint(gp.Point());
                    gpX.DrawLineFromPoint(gp.Point(), false);
                    gpX.GetPoint();

                    if (gpX.CommandResult() == IRhinoCommand.result.success)
                    {
                        MRhinoGetPoint gpY = new MRhinoGetPoint();
                        gpY.SetCommandPrompt(Localization.LocalizeString("Material map Y-direction", 669));
                        gpY.SetBasePoint(gp.Point());
                        gpY.DrawLineFromPoint(gp.Point(), false);
                        gpY.GetPoint();

                        if (gpY.CommandResult() == IRhinoCommand.result.success)
                        {
                            // Axes are the offsets of the X and Y picks from the origin.
                            On3dVector Xaxis = gpX.Point() - gp.Point();
                            On3dVector Yaxis = gpY.Point() - gp.Point();

                            // Rejects only the case where the two offsets compare equal; the other
                            // checks run after this point.
                            if (null != Xaxis && null != Yaxis && 0 != Xaxis.CompareTo(Yaxis))
                            {
                                Xaxis.Unitize();
                                Yaxis.Unitize();

                                // Rebuilds Y perpendicular to X in the picked plane. For X=(1,0,0)
                                // and Y=(1,1,0)/√2, Z = X × Y = (0,0,1) and Y = Z × X = (0,1,0).
                                On3dVector Zaxis = OnUtil.ON_CrossProduct(Xaxis, Yaxis);
                                Zaxis.Unitize();
                                Yaxis = OnUtil.ON_CrossProduct(Zaxis, Xaxis);
                                Yaxis.Unitize();

                                // Same scaling as in OrientateMap: the longest side of the
                                // selection's box, or 20 when that side is zero or less.
                                double fMaxSize = Util.LongestSideOfBoundingBox(m_BoundingBox);
                                if (fMaxSize <= 0.0)
                                    fMaxSize = 20;

                                On3dPoint ptOrigin = new On3dPoint(gp.Point());
                                Xaxis *= fMaxSize;
                                Yaxis *= fMaxSize;
                                Zaxis *= fMaxSize;

                                // Sets the sphere radius to fMaxSize when a sphere exists, so the
                                // OrientateMap call below opens the gizmo on the new placement.
                                ModifyMappingOrientation(ptOrigin, Xaxis, Yaxis, Zaxis, kType); // Update map data to UIPlacement array.
                                OrientateMap(kType, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the origin, X axis, Z axis and type into the working mapping and copies it onto
        /// every object. The Y argument is used only for the sphere plane, because the stored frame
        /// keeps X and Z and InitControls rebuilds Y as Z × X.
        /// </summary>
        private void ModifyMappingOrientation(On3dPoint ptOrigin, On3dVector X, On3dVector Y, On3dVector Z, MArMapping.kType kType)
        {
            if (m_modify_mapping_user_data != null)
            {
                m_modify_mapping_user_data.m_ptOrigin.Set(ptOrigin);
                m_modify_mapping_user_data.m_XAxis.Set(X.x, X.y, X.z);
                m_modify_mapping_user_data.m_ZAxis.Set(Z.x, Z.y, Z.z);
                m_modify_mapping_user_data.m_iType = (int) kType;

                // Must come before the copy below, because ModifyObjects compares the working
                // mapping with each object's own mapping to decide whether to attach it.
                ModifyObjects(modify_field.origin_field);

                if (m_mapping_user_data != null)
                {
                    m_mapping_user_data.CopyFrom(m_modify_mapping_user_data);
                }

                if (m_Sphere != null)
                {
                    m_Sphere.plane = new OnPlane(ptOrigin, X, Y);
                    // The radius becomes the X axis length, which is positive after scaling, so
                    // the next OrientateMap goes to the gizmo instead of point picking.
                    m_Sphere.radius = X.Length();
                }
            }
        }

        /// <summary>
        /// Shared by both buttons, and the sender decides whether to place or edit. Clearing
        /// m_bChangeEventOK blocks repeat clicks and control handlers, disabling the control blocks
        /// input, and m_bInEditMode makes InitControls calls from document events return early
        /// while the user picks points or uses the gizmo.
        /// </summary>
        private void buttonPlaceOrientation_Click(object sender, EventArgs e)
        {
            if (m_bChangeEventOK)
            {
                m_bChangeEventOK = false;

                this.Enabled = false;
                m_bInEditMode = true;

                CMappingComboItem mci = comboBoxMapping.SelectedItem as CMappingComboItem;
                if (mci != null)
                {
                    switch (mci.MapMode)
                    {
                        case MArMapping.kType.kBox:
                        case MArMapping.kType.kCylindrical:
                        case MArMapping.kType.kPlanar:
                        case MArMapping.kType.kAzimuthal:
                        case MArMapping.kType.kTiledSpherical:
                            // Only the world-space types reach OrientateMap; any other type leaves
                            // the objects unchanged.
                            OrientateMap(mci.MapMode, sender == buttonPlace);
                            break;
                    }
                }

                // Restored in the reverse order they were set, and before the buttons are
                // re-enabled, so the panel accepts input again.
                this.Enabled = true;
                m_bInEditMode = false;

                m_bChangeEventOK = true;

                // Placement may have changed PlacementChanged, so the Edit Placement button is
                // re-evaluated.
                EnableButtonOrientation(mci == null ? (int) MArMapping.kType.kUnknown : (int) mci.MapMode);
            }
        }

        private void buttonOrientation_Click(object sender, EventArgs e)
        {
            buttonPlaceOrientation_Click(sender, e);
        }

        private void buttonPlace_Click(object sender, EventArgs e)
        {
            buttonPlaceOrientation_Click(sender, e);
        }

        /// <summary>
        /// Safley Dispose of components and call base class Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The container holds the setup and help components created in the constructor, so
            // disposing it releases them too.
            if (disposing && (components != null))
            {
                components.Dispose();
            };
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtObjectPropertiesUserControl));
            this.checkBoxAlphaChannel = new System.Windows.Forms.CheckBox();
            this.checkBoxCaustics = new System.Windows.Forms.CheckBox();
            this.checkBoxThin = new System.Windows.Forms.CheckBox();
            this.checkBoxDaylightPortal = new System.Windows.Forms.CheckBox();
            this.labelMapping = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.comboBoxMapping = new System.Windows.Forms.ComboBox();
            this.buttonOrientation = new System.Windows.Forms.Button();
            this.buttonPlace = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
    // 
    // checkBoxAlphaChannel
    // 
            resources.ApplyResources(this.checkBoxAlphaChannel, "checkBoxAlphaChannel");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxAlphaChannel, 2);
            this.checkBoxAlphaChannel.Name = "checkBoxAlphaChannel";
            this.checkBoxAlphaChannel.ThreeState = true;
            this.checkBoxAlphaChannel.UseVisualStyleBackColor = true;
            this.checkBoxAlphaChannel.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            this.checkBoxAlphaChannel.CheckStateChanged += new System.EventHandler(this.checkBox_CheckStateChanged);
    // 
    // checkBoxCaustics
    // 
            resources.ApplyResources(this.checkBoxCaustics, "checkBoxCaustics");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxCaustics, 2);
            this.checkBoxCaustics.Name = "checkBoxCaustics";
            this.checkBoxCaustics.ThreeState = true;
            this.checkBoxCaustics.UseVisualStyleBackColor = true;
            this.checkBoxCaustics.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            this.checkBoxCaustics.CheckStateChanged += new System.EventHandler(this.checkBox_CheckStateChanged);
    // 
    // checkBoxThin
    // 
            resources.ApplyResources(this.checkBoxThin, "checkBoxThin");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxThin, 2);
            this.checkBoxThin.Name = "checkBoxThin";
            this.checkBoxThin.ThreeState = true;
            this.checkBoxThin.UseVisualStyleBackColor = true;
            this.checkBoxThin.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            this.checkBoxThin.CheckStateChanged += new System.EventHandler(this.checkBox_CheckStateChanged);
    // 
    // checkBoxDaylightPortal
    // 
            resources.ApplyResources(this.checkBoxDaylightPortal, "checkBoxDaylightPortal");
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxDaylightPortal, 2);
            this.checkBoxDaylightPortal.Name = "checkBoxDaylightPortal";
            this.checkBoxDaylightPortal.ThreeState = true;
            this.checkBoxDaylightPortal.UseVisualStyleBackColor = true;
            this.checkBoxDaylightPortal.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            this.checkBoxDaylightPortal.CheckStateChanged += new System.EventHandler(this.checkBox_CheckStateChanged);
    // 
    // labelMapping
    // 
            resources.ApplyResources(this.labelMapping, "labelMapping");
            this.tableLayoutPanel1.SetColumnSpan(this.labelMapping, 2);
            this.labelMapping.Name = "labelMapping";
            this.labelMapping.RMAUI_UseSpecialColor = false;
    // 
    // comboBoxMapping
    // 
            resources.ApplyResources(this.comboBoxMapping, "comboBoxMapping");
            this.comboBoxMapping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMapping.FormattingEnabled = true;
            this.comboBoxMapping.Name = "comboBoxMapping";
            this.comboBoxMapping.SelectedIndexChanged += new System.EventHandler(this.comboBoxMapping_SelectedIndexChanged);
    // 
    // buttonOrientation
    // 
            resources.ApplyResources(this.buttonOrientation, "buttonOrientation");
            this.buttonOrientation.Name = "buttonOrientation";
            this.buttonOrientation.UseVisualStyleBackColor = true;
            this.buttonOrientation.Click += new System.EventHandler(this.buttonOrientation_Click);
    // 
    // buttonPlace
    // 
            resources.ApplyResources(this.buttonPlace, "buttonPlace");
            this.buttonPlace.Name = "buttonPlace";
            this.buttonPlace.UseVisualStyleBackColor = true;
            this.buttonPlace.Click += new System.EventHandler(this.buttonPlace_Click);
    // 
    // tableLayoutPanel1
    // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.buttonOrientation, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxMapping, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxDaylightPortal, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.buttonPlace, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxThin, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxAlphaChannel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxCaustics, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelMapping, 0, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
    // 
    // FlamingoNXtObjectPropertiesUserControl
    // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FlamingoNXtObjectPropertiesUserControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Created by the constructor and owned by this control; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The four settings checkboxes are three-state so that InitControls can show Indeterminate
        /// for values that differ between objects.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxAlphaChannel;
        private System.Windows.Forms.CheckBox checkBoxCaustics;
        private System.Windows.Forms.CheckBox checkBoxThin;
        private System.Windows.Forms.CheckBox checkBoxDaylightPortal;
        private MIROZO.WinForms.RMAUISeparatorLabel labelMapping;
        /// <summary>
        /// Drop-down list of CMappingComboItem entries; the text comes from each item's ToString.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxMapping;
        /// <summary>
        /// Edit Placement; enabled by EnableButtonOrientation and handled by the shared placement
        /// click handler.
        /// </summary>
        private System.Windows.Forms.Button buttonOrientation;
        /// <summary>
        /// Place; the shared handler treats a click from this button as a new placement.
        /// </summary>
        private System.Windows.Forms.Button buttonPlace;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Index into m_Fields. Values up to dont_receive_field are object user data and the values
        /// after it are mapping user data; ModifyObjects depends on this order.
        /// </summary>
        private enum modify_field
        {
          alpha_field = 0,
          caustics_field = 1,
          thin_field = 2,
          daylight_field = 3,
          /// <summary>
          /// Glow, dont-shadow and dont-receive are compared in InitControls, but this panel has no
          /// control for them.
          /// </summary>
          glow_field = 4,
          dont_shadow_field = 5,
          dont_receive_field = 6,

          mapping_field = 7,
          origin_field = 8,

          /// <summary>
          /// Size of m_Fields; keep it one more than the last field.
          /// </summary>
          field_count = 9
        }
    }
}
