/*
 * A dialog that edits a selection of lights in one pass. The constructor resolves each id to a
 * document object and files it either as a Rhino light or as an object tagged with light user
 * data. It counts each light by type and folds every light into one compare object that notes
 * which fields differ across the selection. The controls then show either the shared value or an
 * indeterminate or "varies" state. Change handlers record which fields the user touched, and the
 * OK handler writes only those fields back to every collected light before flagging the scene's
 * lighting as modified.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MIROZO.WinForms;
using Flamingo.Geometry;
using Flamingo.UI;

namespace Flamingo.Windows.Legacy
{
  /// <summary>
  /// Shown as a dialog: DialogResult becomes OK only through ButtonOkClick, and the designer makes
  /// buttonCancel the form's CancelButton.
  /// </summary>
  class FlamingoNXtLightEditForm : Form
  {
    #region members
    /// <summary>
    /// Created as the constructor's last step, after every control has its starting value, and
    /// handed the components container that Dispose releases.
    /// </summary>
    private readonly FlamingoNXtSetupFormOrUserControlComponent m_set_up_component;
    /// <summary>
    /// Gate for every change handler: it stays false while the constructor fills the controls, so
    /// events raised by that setup mark no field as changed. ButtonBrowsePatternClick clears it
    /// briefly.
    /// </summary>
    protected bool DoChangeNotifiy;
    /// <summary>
    /// Null until the first qualifying light is found. It then holds that light's values plus
    /// per-field "varies" and "changed" flags. If it stays null, every handler returns early and OK
    /// just closes.
    /// </summary>
    readonly CFlamingoNXtArLightCompare m_light_compare;
    /// <summary>
    /// Selected objects that are not Rhino lights; ButtonOkClick edits them through duplicated user
    /// data.
    /// </summary>
    protected readonly List<Rhino.DocObjects.RhinoObject> TaggedObjectList = new List<Rhino.DocObjects.RhinoObject>();
    /// <summary>
    /// Selected Rhino light objects; ButtonOkClick edits their geometry and user data.
    /// </summary>
    protected readonly List<Rhino.DocObjects.LightObject> LightObjectList = new List<Rhino.DocObjects.LightObject>();
    /// <summary>
    /// Localized placeholder shown in the name box when names differ. OK compares the box text to
    /// it to decide whether a real name was typed.
    /// </summary>
    protected string NameVaries;
    /// <summary>
    /// Localized placeholder compared in ButtonOkClick when setting HasIesFile.
    /// </summary>
    protected string FileNameVaries;
    #endregion
    
    #region ctors
    /// <summary>
    /// Designer-only constructor: no lights are loaded and m_light_compare stays null, so every
    /// handler does nothing.
    /// </summary>
    FlamingoNXtLightEditForm()
    {
      SpotTaggedCount = PointTaggedCount = DirectionalTaggedCount = RectangularTaggedCount = LinearTaggedCount = 0;
      SpotCount = PointCount = DirectionalCount = RectangularCount = LinearCount = 0;
      InitializeComponent();
    }

    /// <summary>
    /// Fails with an exception on a null document, a null list or an empty list. Ids that do not
    /// resolve to a usable light are skipped silently, so the form can still end with no lights.
    /// </summary>
    public FlamingoNXtLightEditForm( Rhino.RhinoDoc doc, ICollection<Guid> editItems )
    {
      SpotTaggedCount = PointTaggedCount = DirectionalTaggedCount = RectangularTaggedCount = LinearTaggedCount = 0;
      SpotCount = PointCount = DirectionalCount = RectangularCount = LinearCount = 0;
      InitializeComponent();

      // Read before SetInitialControlValuesAndStates runs, because that method writes these
      // strings into the name and IES boxes.
      NameVaries = Rhino.UI.Localization.LocalizeString("Name (varies)", this, 83);
      FileNameVaries = Rhino.UI.Localization.LocalizeString("IES file (varies)", this, 84);

      // Item order here does not matter to the rest of the form: selection always goes through
      // SelectPatternFromDistribution, which matches the enum value, not the index.
      comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(FlamingoLightDistribution.Isotropic));
      comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(FlamingoLightDistribution.Directional));
      comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(FlamingoLightDistribution.Spot));

      // Checked only after InitializeComponent and the pattern items, so the controls exist even
      // when this throws.
      if (null == doc || null == editItems || editItems.Count < 1)
        throw new Exception(Rhino.UI.Localization.LocalizeString("Flamingo light edit form error, you must provide a valid document and item list", this, 85));

      // One scratch object is reloaded for every id. The first light is copied into
      // m_light_compare instead of being kept, so later reloads do not change it.
      var work_copy = new CFlamingoNXtArLightCompare();
      foreach (var id in editItems)
      {
        // An id with no matching object adds nothing to any count, list or comparison.
        var rhino_object = FlamingoLight.FromLightId(doc, id);
        if (null == rhino_object)
          continue;

        // Objects the compare type cannot read are skipped the same way.
        if (!work_copy.FromRhinoObject(rhino_object))
          continue;

        // The Flamingo light is fetched only to be counted and is disposed right after. A null
        // from missing user data is allowed and passes null to CountLightType.
        using (var al = ((null == work_copy.LightUserData) ? null : work_copy.LightUserData.GetFlamingoLight()))
        {
          // A Rhino light geometry takes precedence; the Flamingo distribution is used only when
          // there is no geometry.
          CountLightType(work_copy.Light, al);
        }

        // Save the object for editing later
        if (work_copy.IsRhinoLight)
        {
          // An object flagged as a Rhino light but not of LightObject type joins neither list,
          // though it is still counted and compared.
          if (rhino_object is Rhino.DocObjects.LightObject light_object)
            LightObjectList.Add(light_object);
        }
        else
        {
          // Every non-Rhino light goes here whether or not it carries user data; ButtonOkClick
          // skips those without it.
          TaggedObjectList.Add(rhino_object);
        }

        // Save the compare light or compare the value we just got to the
        //  selection's value list to see if we need to set any of the
        //  'don't care' states.

        if (null == m_light_compare)
        {
          // The first qualifying light seeds the comparison with its own values.
          m_light_compare = new CFlamingoNXtArLightCompare();
          m_light_compare.CopyFrom(work_copy);
        }
        else
        {
          // Each later light is passed to SetFirstOccurance and then CompareTo, in that order, so
          // that fields whose values differ get flagged. For example, watts of 100, 100 and 60
          // leave Watts flagged after the third light.
          m_light_compare.SetFirstOccurance(work_copy);
          m_light_compare.CompareTo(work_copy);
        }
      }

      // Validate control states

      SetInitialControlValuesAndStates(m_light_compare);

      // Turn on notification but ignore all events during setup of the display
      //  we control
      DoChangeNotifiy = true;

      // Setup the setup component to handled persistance of our window state (if desired)
      if (null == components)
        components = new System.ComponentModel.Container();
      // Done after DoChangeNotifiy is set; creating the container first covers designer code that
      // leaves it null.
      m_set_up_component = new FlamingoNXtSetupFormOrUserControlComponent(components) { AttachedToForm = this };
    }
    #endregion

    #region private members

    /// <summary>
    /// Maps every compared field onto its control. A field that varies gets a three-state
    /// indeterminate check box, a "varies" text, index -1 or zero. A shared field shows its value.
    /// On null input it reports an error and leaves the designer defaults.
    /// </summary>
    void SetInitialControlValuesAndStates( CFlamingoNXtArLightCompare lights )
    {
      // Validate control states
      if (null == lights)
      {
        // Shown when no id qualified. The constructor still enables notification afterwards, and
        // OK then only closes the form.
        UI.MessageBox.Show(Rhino.UI.Localization.LocalizeString("No qualified lights to modify", this, 86),
          Rhino.UI.Localization.LocalizeString("Modify Lights Error", this, 87),
          MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return;
      }

      // The same pattern is used for every flag below: a varying field allows the third state and
      // shows Indeterminate. Otherwise the box is two-state and checked when the stored value is
      // positive, so On = 1 gives Checked and On = 0 gives Unchecked.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.On))
      {
        checkBoxOn.ThreeState = true;
        checkBoxOn.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxOn.ThreeState = false;
        checkBoxOn.Checked = (0 < lights.On);
      }

      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.Visible))
      {
        checkBoxVisible.ThreeState = true;
        checkBoxVisible.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxVisible.ThreeState = false;
        checkBoxVisible.Checked = (0 < lights.Visible);
      }

      // Because setup events are ignored, the placeholder does not count as an edit. It stays
      // until the user types, and OK treats text equal to it as "no name given".
      textBoxName.Text = (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.Name) ? NameVaries : lights.Name);

      // Index -1 leaves no distribution selected. EnableControls and OK both read that as
      // distribution -1.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.Distribution))
        comboBoxPattern.SelectedIndex = -1;
      else
        SelectPatternFromDistribution(lights.Pattern);

      // Beam angle is filled only when the selection has a spot light of either kind. When the
      // angle varies the control shows 0; when it is unset the designer value stays.
      if ((0 < TotalSpotCount) && lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.BeamAngle))
        SetBeamAngleControlValue(0);
      else if ((0 < TotalSpotCount) && !CFlamingoNXtArLightCompare.UnsetValue(lights.BeamAngle))
        SetBeamAngleControlValue(lights.BeamAngle);

      // Radius uses SpotCount only, so tagged spot lights alone leave the control at its designer
      // value.
      if ((0 < SpotCount) && lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.Radius))
        SetRadiusControlValue(0);
      else if ((0 < SpotCount) && !CFlamingoNXtArLightCompare.UnsetValue(lights.Radius))
        SetRadiusControlValue(lights.Radius);

      // A non-positive wattage falls back to the default before display; when the wattage varies
      // the control shows 0 instead.
      double watts = lights.Watts;
      if (watts <= 0)
        watts = FlamingoLight.DefalultValueInWatts;
      // The value is rounded to whole watts by SetWattsControlValue, so 59.6 shows as 60.
      SetWattsControlValue(lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.Watts) ? 0.0f : (float)watts);

      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.BrightnessFromFile))
      {
        checkBoxFromFile.ThreeState = true;
        checkBoxFromFile.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxFromFile.ThreeState = false;
        checkBoxFromFile.Checked = (0 < lights.WattsFromFile);
      }

      // When the color varies, the button shows text on the system face color. Otherwise it shows
      // the shared color, or the face color if the color is unset.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.Color))
      {
        buttonColor.Text = Rhino.UI.Localization.LocalizeString("Color (varies)", this, 88);
        buttonColor.BackColor = SystemColors.ButtonFace;
      }
      else
      {
        buttonColor.Text = "";
        // Clearing the text lets the back color alone show the shared color.
        buttonColor.BackColor = (CFlamingoNXtArLightCompare.UnsetColor(lights.Color) ? SystemColors.ButtonFace : lights.Color.AsSystemColor());
      }

      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.UseObjectColor))
      {
        checkBoxColor.ThreeState = true;
        checkBoxColor.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxColor.ThreeState = false;
        checkBoxColor.Checked = (0 < lights.UseObjectColor);
      }

      // The stored channel is used directly as the index into the eight channel items.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.Channel))
        comboBoxChannel.SelectedIndex = -1;
      else
        comboBoxChannel.SelectedIndex = lights.Channel;

      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.UseIesFile))
      {
        checkBoxUseIESFile.ThreeState = true;
        checkBoxUseIESFile.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxUseIESFile.ThreeState = false;
        checkBoxUseIESFile.Checked = (0 < lights.UseIesFile);
      }

      // The IES box is read-only in the designer, so only this line and the browse handler change
      // its text.
      textBoxIESFile.Text = (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.IesFile) ? FileNameVaries : lights.IesFile);

      // A varying rotation shows 0; the control range is 0 to 360.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.ModifyField.IesRotate))
        SetRotateControlValue(0);
      else
        SetRotateControlValue(lights.IesRotate);

      // enable/disable controls based on user side effects
      EnableControls();
    }

    ///<remarks>
    ///  Enable or disable the controls based on the selection of opther states
    ///</remarks>
    protected void EnableControls()
    {
      // Tagged lights only: a selection of Rhino lights alone leaves the distribution read-only.
      comboBoxPattern.Enabled = 0 < TaggedObjectList.Count; // can't set the distribution for Rhino lights

      // For tagged lights that allow to user to set the distribution directly
      labelDistribution.Enabled = comboBoxPattern.Enabled;
      var item = comboBoxPattern.SelectedItem as CFlamingoNXtLightDistributionComboItem;
      // -1 stands for no selection, which matches no distribution in the tests below.
      int distribution = -1;
      if (null != item)
        distribution = (int)item.Distribution;

      // CheckBox.Checked is also true in the Indeterminate state, so a mixed IES selection counts
      // as using a file here.
      bool bSetFromFile = checkBoxUseIESFile.Checked;
      checkBoxFromFile.Enabled = checkBoxUseIESFile.Checked;

      // Beam angle is enabled when any spot light is counted or Spot is chosen, unless both the
      // IES box and the brightness-from-file box are ticked. For example, no spots counted, Spot
      // chosen and IES unticked gives enabled.
      numericUpDownBeamAngle.Enabled = ((0 < TotalSpotCount) || (int)FlamingoLightDistribution.Spot == distribution)
        && (!bSetFromFile || !checkBoxFromFile.Checked);
      labelBeamAngle.Enabled = numericUpDownBeamAngle.Enabled;

      // Radius adds one condition: a control value of 0, including the 0 shown for a varying
      // radius, keeps it disabled.
      numericUpDownRadius.Enabled = ((0 < SpotCount) || (int)FlamingoLightDistribution.Spot == distribution)
        && (!bSetFromFile || !checkBoxFromFile.Checked) && (0.0f != decimal.ToSingle(numericUpDownRadius.Value));
      labelRadius.Enabled = numericUpDownRadius.Enabled;

      // The browse button, IES path box, rotate label and rotate control all follow the IES check
      // box.
      buttonBrowsePattern.Enabled = (checkBoxUseIESFile.Checked ? true : false);
      textBoxIESFile.Enabled = buttonBrowsePattern.Enabled;

      labelRotate.Enabled = buttonBrowsePattern.Enabled;
      numericUpDownRotate.Enabled = buttonBrowsePattern.Enabled;
    }
    ///<remarks>
    /// Find the combobox item associated with the distribution
    ///</remarks>
    protected void SelectPatternFromDistribution(int iDist)
    {
      // Searches by enum value because the combo holds only some distributions and their index
      // order is not the enum order.
      for (int i = 0; i < comboBoxPattern.Items.Count; i++)
      {
        var cbitem = comboBoxPattern.Items[i] as CFlamingoNXtLightDistributionComboItem;
        if (null != cbitem)
        {
          if ((int)cbitem.Distribution == iDist)
          {
            comboBoxPattern.SelectedIndex = i;
            return;
          }
        }
      }
      // A distribution with no matching item leaves nothing selected.
      comboBoxPattern.SelectedIndex = -1; // unkonown shape, none selected
    }

    /// <summary>
    /// The compare object stores the angle in radians; the control shows degrees from 0 to 180.
    /// </summary>
    void SetBeamAngleControlValue(float f)
    {
      Util.InitNumericUpDownControl(numericUpDownBeamAngle, 0.0f, 180.0f, Util.RadianToDegree(f));
    }
    void SetRadiusControlValue(float f)
    {
      // Radius has no upper bound beyond float.MaxValue.
      Util.InitNumericUpDownControl(numericUpDownRadius, 0.0f, float.MaxValue, f);
    }
    private void SetWattsControlValue(float f)
    {
      // Watts are rounded to an integer and limited to Util.MaxInt.
      Util.InitNumericUpDownControl((numericUpDownWatts), 0, Util.MaxInt, (int)Math.Round(f, 0));
    }
    void SetRotateControlValue(double value)
    {
      // Rotation is shown in the 0 to 360 range.
      Util.InitNumericUpDownControl(numericUpDownRotate, 0.0, 360.0, value);
    }
    
    /// <summary>
    /// Adds one to exactly one counter per call. Rhino geometry is tested first, in the order spot,
    /// directional, linear, point, rectangular, and the first match wins. Without geometry, only
    /// the spot, isotropic and directional distributions are counted; any other distribution, or
    /// two nulls, adds nothing.
    /// </summary>
    protected void CountLightType(Rhino.Geometry.Light ionlight, FlamingoLight arlight)
    {
      // count Rhino-based lights
      if (null != ionlight)
      {
        if (ionlight.IsSpotLight)
          SpotCount += 1;
        else if (ionlight.IsDirectionalLight)
          DirectionalCount += 1;
        else if (ionlight.IsLinearLight)
          LinearCount += 1;
        else if (ionlight.IsPointLight)
          PointCount += 1;
        else if (ionlight.IsRectangularLight)
          RectangularCount += 1;
      }
      // count Raytraced (md lights)
      else if (null != arlight)
      {
        switch (arlight.Distribution)
        {
          // Isotropic tagged lights are counted as points.
          case FlamingoLightDistribution.Spot:       SpotTaggedCount += 1; break;
          case FlamingoLightDistribution.Isotropic:  PointTaggedCount += 1; break;
          case FlamingoLightDistribution.Directional: DirectionalTaggedCount += 1; break;
        }
      }  

    }
    #endregion
    
    #region properties
    #region counts

    ///<summary>
    /// Count the lights that could not be massaged to valid Rhino lights, and 
    /// the ones that could.
    ///</summary>

    public int TotalSpotCount   { get { return SpotCount + SpotTaggedCount; } }
    /// <summary>
    /// Each total adds the Rhino-light count to the tagged count for the same type.
    /// </summary>
    public int TotalPointCount  { get { return PointCount + PointTaggedCount; } }
    public int TotalDirectionalCount { get { return DirectionalCount + DirectionalTaggedCount; } }
    public int TotalRectangularCount { get { return RectangularCount + RectangularTaggedCount; } }
    public int TotalLinearCount  { get { return LinearCount + LinearTaggedCount; } }

    /// <summary>
    /// Counts of Rhino lights by geometry type, filled only by CountLightType during construction.
    /// </summary>
    public int SpotCount { get; private set; }
    public int PointCount { get; private set; }
    public int DirectionalCount { get; private set; }
    public int RectangularCount { get; private set; }
    public int LinearCount { get; private set; }

    /// <summary>
    /// Counts of tagged lights by distribution, filled only by CountLightType.
    /// </summary>
    public int SpotTaggedCount { get; private set; }
    public int PointTaggedCount { get; private set; }
    public int DirectionalTaggedCount { get; private set; }
    public int RectangularTaggedCount { get; private set; }
    public int LinearTaggedCount { get; private set; }
    
    #endregion
    #endregion

    #region event handling
    /// <summary>
    /// Does nothing but close with OK unless some field was marked changed. Otherwise it reads all
    /// control values once, applies the changed fields to every Rhino light and then every tagged
    /// object, and finally flags lighting as modified in the first document it met.
    /// </summary>
    void ButtonOkClick(object sender, EventArgs e)
    {
      #region setup

      // AnyFieldsChanged is true only after a handler passed the DoChangeNotifiy gate, so opening
      // and closing the form edits nothing.
      if (null != m_light_compare && m_light_compare.Fields.AnyFieldsChanged())
      {
        // The name is written only when the box text differs from the placeholder, ignoring case.
        m_light_compare.HasName = (0 != 
          string.Compare(NameVaries, textBoxName.Text, StringComparison.OrdinalIgnoreCase));

        // The control holds degrees and is converted to radians. Rhino spots then get half of this
        // angle and tagged lights the full angle: 60° becomes about 1.047 rad, so a Rhino spot
        // angle of about 0.524 rad.
        var beam_angle = Util.DegreeToRadian(decimal.ToDouble(numericUpDownBeamAngle.Value));
        var radius = decimal.ToSingle(numericUpDownRadius.Value);
        var watts = decimal.ToSingle(numericUpDownWatts.Value);

        m_light_compare.HasIesFile = (0 != string.Compare(FileNameVaries, m_light_compare.IesFile, StringComparison.OrdinalIgnoreCase));

        // Clamped to -1..7; -1 means nothing is selected, and the channel is then left alone.
        int channel = Math.Max(-1, Math.Min(7, comboBoxChannel.SelectedIndex));
        double rot =  decimal.ToDouble(numericUpDownRotate.Value);
        #endregion

        // The first document met, used once at the end to raise the lighting-modified flag.
        Rhino.RhinoDoc curdoc = null;

        #region simple rhino lights
        // NOTE the simple rhino light routine will never change the light's distribution.
        foreach (var rl in LightObjectList)
        {
          var id    = rl.Id;
          var l     = rl.LightGeometry;
          var doc   = (null == rl) ? null : rl.Document;
          if (null != l && null != doc)
          {
            curdoc = doc;

            // The duplicate is edited and then handed to Lights.Modify, so the light's own
            // geometry is untouched until the document accepts it.
            var rogeometry = l.Duplicate() as Rhino.Geometry.Light;
            if (null != rogeometry)
            {
              // A light without user data gets new user data built from its geometry. Existing
              // user data is duplicated, so edits stay off the attached copy until it is replaced.
              FlamingoLightUserData ud = FlamingoLightUserData.GetFlamingoUserData(rl);
              if (null == ud)
              {
                ud = new FlamingoLightUserData();
                ud.SetFlamingoLight(FlamingoLight.CreateFlamingoLight(l));
              }
              else
              {
                ud = ud.Duplicate<FlamingoLightUserData>();
              }

              if (null != ud)
              {
                using (var al = ud.GetFlamingoLight())
                {
                  if (null == al)
                    continue;

                  // Becomes true when any user-data value is written. Geometry-only edits (On,
                  // name, beam angle, watts, color) leave it false, and the user data is then not
                  // reattached.
                  bool bChannelChanged = false;
                  if ((0 <= channel) && m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Channel))
                  {
                    al.Channel = channel;
                    bChannelChanged = true;
                  }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.On))
                  {
                    rogeometry.IsEnabled = checkBoxOn.Checked;
                  }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Visible))
                  {
                    al.Visible = checkBoxVisible.Checked;
                    bChannelChanged = true;
                   }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Name) && m_light_compare.HasName)
                  {
                    rogeometry.Name = textBoxName.Text;
                  }
                  // Beam angle applies only to lights whose geometry is a spot.
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.BeamAngle) && rogeometry.IsSpotLight && 0.0 < beam_angle && 180.0 > beam_angle)
                  {
                    rogeometry.SpotAngleRadians = (beam_angle * 0.5);
                  }
                  // A radius of zero or less is ignored; otherwise it is written to both the
                  // Flamingo light and the user data.
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Radius) && 0.0f < radius)
                  {
                    al.Radius = radius;
                    ud.Radius = radius;
                    bChannelChanged = true;
                  }
                  // Wattage of zero or less is ignored.
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Watts) && 0.0f < watts)
                  {
                    rogeometry.PowerWatts = watts;
                  }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.BrightnessFromFile))
                  {
                    al.BrightnessFromFile = checkBoxFromFile.Checked;
                    bChannelChanged = true;
                  }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Color))
                  {
                    // The color comes from the compare object, where ButtonColorClick stored the
                    // picked value, and not from the button.
                    rogeometry.Diffuse = m_light_compare.Color.AsSystemColor();
                  }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.UseObjectColor))
                  {
                    al.UseObjectColor = checkBoxColor.Checked;
                    bChannelChanged = true;
                  }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.UseIesFile))
                  {
                    ud.UseIesFile = checkBoxUseIESFile.Checked;
                    bChannelChanged = true;
                  }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.IesRotate))
                  {
                    ud.RotateXAxis = rot;
                     bChannelChanged = true;                   
                  }
                  if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.IesFile) && m_light_compare.HasIesFile)
                  {
                    al.FileName = m_light_compare.IesFile;
                    bChannelChanged = true;
                  }

                  // User data is reattached only when the geometry change was accepted and some
                  // user-data field changed. The light is then found again by id, and the lookup
                  // can fail, which skips the attach.
                  if (doc.Lights.Modify(id, rogeometry) && bChannelChanged)
                  {
                    var index = doc.Lights.Find(id, true);
                    if (index >= 0)
                    {
                      // Writes the edited light values into the user data before attaching it.
                      ud.SetFlamingoLight(al); // current za values
                      ud.AttachTo(doc.Lights[index]);
                    }
                  }
                }
              }
            }
          }
        }
        #endregion
        // Now the tagged lights
        int iDistribution = -1;
        // With no distribution selected this stays -1, and the tagged lights keep their own
        // distribution.
        var combosel = comboBoxPattern.SelectedItem as CFlamingoNXtLightDistributionComboItem;
        if (null != combosel) 
          iDistribution = (int) combosel.Distribution;
        
        // Objects without Flamingo user data are skipped. For the others, a duplicate is edited
        // and always reattached, even when no changed field applied.
        foreach (var rl in TaggedObjectList)
        {
          // modify any tagged lights
          FlamingoLightUserData ud = FlamingoLightUserData.GetFlamingoUserData(rl);
          if (null != ud)
          {
            FlamingoLightUserData ud2 = ud.Duplicate<FlamingoLightUserData>();
            if (null != ud2)
            {
              using (var al = ud2.GetFlamingoLight())
              {
                if (null == al)
                  continue;

                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.On))
                {
                  al.On = checkBoxOn.Checked;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Visible))
                {
                  al.Visible = checkBoxVisible.Checked;
                }
                if ((0 <= channel ) && m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Channel))
                {
                  al.Channel = channel;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Name) && m_light_compare.HasName)
                {
                  al.Name = textBoxName.Text;
                }
                // Distribution is set before the beam-angle check, so choosing Spot in this same
                // edit lets the beam angle apply.
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Distribution) && 0 <= iDistribution)
                {
                  al.Distribution = (FlamingoLightDistribution)iDistribution;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.BeamAngle) && (FlamingoLightDistribution.Spot == al.Distribution) && 0.0 < beam_angle && 180.0 > beam_angle)
                {
                  // Tagged spots store the full beam angle in radians as a float.
                  al.Beam = (float)beam_angle;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Watts) && 0.0f < watts)
                {
                  al.Watts = watts;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.BrightnessFromFile))
                {
                  al.BrightnessFromFile = checkBoxFromFile.Checked;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Color))
                {
                  al.Color = m_light_compare.Color.AsSystemColor();
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.UseObjectColor))
                {
                  al.UseObjectColor = checkBoxColor.Checked;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.UseIesFile))
                {
                  ud2.UseIesFile = checkBoxUseIESFile.Checked;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.IesRotate))
                {
                  ud2.RotateXAxis = rot;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.Radius) && 0.0f < radius)
                {
                  al.Radius = radius;
                  ud2.Radius = radius;
                }
                if (m_light_compare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.ModifyField.IesFile) && m_light_compare.HasIesFile)
                {
                  al.FileName = m_light_compare.IesFile;
                }

                // Stores the edited light in the duplicate before it replaces the object's user
                // data.
                ud2.SetFlamingoLight(al);
                ud2.AttachTo(rl);
                // A tagged object supplies the document only when no Rhino light did.
                if (null == curdoc)
                  curdoc = rl.Document;
              }
            }
          }
        }
        // Set the rendering change
        if (null != curdoc)
        {
          // Set once per OK, even when lights were edited in more than one pass.
          var flamingo_doc = FlamingoDoc.FromRhinoDoc(curdoc);
          flamingo_doc.SceneModified.LightingModified = true;
        }
      }

      // Reached on both paths, so the result is OK even when nothing was changed.
      DialogResult = DialogResult.OK;
      Close();
    }

    void ButtonHelpClick(object sender, EventArgs e)
    {
      // Help is looked up by this form's full type name.
      UI.Help.DisplayHelpForKey(this.GetType().FullName, "Light properties displayed by the light browser", this);
    }

    /// <summary>
    /// Marks one field as changed and returns true only when the setup gate is open and a compare
    /// object exists. Callers that re-run EnableControls rely on that return, so no enabling
    /// happens during setup.
    /// </summary>
    private bool OnValueChanged(CFlamingoNXtArLightCompare.ModifyField field)
    {
      if (DoChangeNotifiy)
      {
        // Notification variables become active only after we
        //  are done initializing all controls, so by doing it
        //  that way we don't need to call SuspendLayout()/ResumeLayout()

        if (null != m_light_compare)
        {
          m_light_compare.Fields.SetFieldChanged((int)field);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Each plain handler below only records its field; the value itself is read from the control
    /// when OK is clicked.
    /// </summary>
    void TextBoxNameTextChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.Name);
    }

    void CheckBoxOnCheckedChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.On);
    }

    void CheckBoxVisibleCheckedChanged(object sender, EventArgs e)
    {
      OnValueChanged( CFlamingoNXtArLightCompare.ModifyField.Visible);
    }

    /// <summary>
    /// A new distribution can enable or disable the beam angle and radius, so the enabled states
    /// are recomputed.
    /// </summary>
    void ComboBoxPatternSelectedIndexChanged(object sender, EventArgs e)
    {
      if (OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.Distribution))
        EnableControls();
    }

    void NumericUpDownWattsValueChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.Watts);
    }

    void NumericUpDownBeamAngleValueChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.BeamAngle);
    }

    void NumericUpDownRadiusValueChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.Radius);
    }

    /// <summary>
    /// Ignored during setup or with no lights. The picker starts from the compare color; on cancel
    /// nothing changes. Otherwise the new color is shown on the button and stored in the compare
    /// object, where OK reads it.
    /// </summary>
    void ButtonColorClick(object sender, EventArgs e)
    {
      if (!DoChangeNotifiy || null == m_light_compare)
        return;
      var modified_color = m_light_compare.Color;
      if (!Util.ColorPicker(this, ref modified_color, false))
        return;
      buttonColor.BackColor = modified_color.AsSystemColor();
      buttonColor.Text = "";
      m_light_compare.Color = modified_color;
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.Color);
    }

    void CheckBoxColorCheckedChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.UseObjectColor);
    }

    /// <summary>
    /// Toggling the IES file affects the browse, path, rotate, brightness-from-file, beam and
    /// radius controls.
    /// </summary>
    void CheckBoxUseIesFileCheckedChanged(object sender, EventArgs e)
    {
      if (OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.UseIesFile))
        EnableControls();      
    }

    /// <summary>
    /// Brightness from file affects the beam angle and radius enabled states.
    /// </summary>
    void CheckBoxFromFileCheckedChanged(object sender, EventArgs e)
    {
      if (OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.BrightnessFromFile))
        EnableControls();
    }

    void NumericUpDownRotationValueChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.IesRotate);
    }

    /// <summary>
    /// The selected index becomes the channel number in ButtonOkClick.
    /// </summary>
    void ComboBoxChannelSelectedIndexChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.Channel);
    }

    /// <summary>
    /// Starts the file dialog from the stored file, resolved through Toolkit.FindFile when
    /// possible, or from the raw stored name.
    /// </summary>
    void ButtonBrowsePatternClick(object sender, EventArgs e)
    {
      if (!DoChangeNotifiy || null == m_light_compare)
        return;

      string default_path = null;
      if (!string.IsNullOrEmpty(m_light_compare.IesFile))
      {
        default_path = Toolkit.FindFile(m_light_compare.IesFile);
        if (string.IsNullOrEmpty(default_path))
          default_path = m_light_compare.IesFile;
      }

      UI.FileDialog.GetIesFileNameDialog(this, true, true, default_path, out string iesFile);
      // An empty result or the same path as the start path counts as no change; for example,
      // re-picking the resolved current file marks nothing.
      if (!string.IsNullOrEmpty(iesFile) && (0 != string.Compare(default_path, iesFile, StringComparison.Ordinal)))
      {
        m_light_compare.IesFile = iesFile;

        DoChangeNotifiy = false; // Prevent the text box notification for this event
        textBoxIESFile.Text = iesFile;
        DoChangeNotifiy = true; // Reset notification for that stuff we CARE about
        // The file field is marked changed explicitly, after notification is turned back on.
        OnValueChanged(CFlamingoNXtArLightCompare.ModifyField.IesFile);
      }
    }

    #endregion

    #region windows form designer generated code

    /// <summary>
    /// Releases the components container, which the constructor creates when the designer code left
    /// it null.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
                components.Dispose();

      base.Dispose( disposing );
    }

    /// <summary>
    /// Designer layout: most text, sizes and positions come from the resource file, and every
    /// change handler is wired here. Those handlers therefore fire while the constructor fills the
    /// controls, which is why they all check DoChangeNotifiy. The ThreeState values set here are
    /// overwritten by SetInitialControlValuesAndStates.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtLightEditForm));
      this.labelColor = new System.Windows.Forms.Label();
      this.numericUpDownRadius = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelRadius = new System.Windows.Forms.Label();
      this.labelDistribution = new System.Windows.Forms.Label();
      this.textBoxIESFile = new System.Windows.Forms.TextBox();
      this.checkBoxUseIESFile = new System.Windows.Forms.CheckBox();
      this.seplIESFile = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.checkBoxColor = new System.Windows.Forms.CheckBox();
      this.buttonColor = new System.Windows.Forms.Button();
      this.checkBoxFromFile = new System.Windows.Forms.CheckBox();
      this.labelWatts = new System.Windows.Forms.Label();
      this.numericUpDownWatts = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDownBeamAngle = new MIROZO.WinForms.RMAUINumericUpDown();
      this.buttonBrowsePattern = new System.Windows.Forms.Button();
      this.labelBeamAngle = new System.Windows.Forms.Label();
      this.comboBoxPattern = new System.Windows.Forms.ComboBox();
      this.textBoxName = new System.Windows.Forms.TextBox();
      this.labelName = new System.Windows.Forms.Label();
      this.checkBoxVisible = new System.Windows.Forms.CheckBox();
      this.checkBoxOn = new System.Windows.Forms.CheckBox();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonHelp = new System.Windows.Forms.Button();
      this.labelChannel = new System.Windows.Forms.Label();
      this.comboBoxChannel = new System.Windows.Forms.ComboBox();
      this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.numericUpDownRotate = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelRotate = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRadius)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWatts)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBeamAngle)).BeginInit();
      this.tableLayoutPanelMain.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotate)).BeginInit();
      this.SuspendLayout();
      // 
      // labelColor
      // 
      resources.ApplyResources(this.labelColor, "labelColor");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelColor, 3);
      this.labelColor.Name = "labelColor";
      // 
      // numericUpDownRadius
      // 
      resources.ApplyResources(this.numericUpDownRadius, "numericUpDownRadius");
      this.tableLayoutPanelMain.SetColumnSpan(this.numericUpDownRadius, 2);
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
      this.numericUpDownRadius.ValueChanged += new System.EventHandler(this.NumericUpDownRadiusValueChanged);
      // 
      // labelRadius
      // 
      resources.ApplyResources(this.labelRadius, "labelRadius");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelRadius, 3);
      this.labelRadius.Name = "labelRadius";
      // 
      // labelDistribution
      // 
      resources.ApplyResources(this.labelDistribution, "labelDistribution");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelDistribution, 3);
      this.labelDistribution.Name = "labelDistribution";
      // 
      // textBoxIESFile
      // 
      resources.ApplyResources(this.textBoxIESFile, "textBoxIESFile");
      this.tableLayoutPanelMain.SetColumnSpan(this.textBoxIESFile, 3);
      this.textBoxIESFile.Name = "textBoxIESFile";
      this.textBoxIESFile.ReadOnly = true;
      // 
      // checkBoxUseIESFile
      // 
      resources.ApplyResources(this.checkBoxUseIESFile, "checkBoxUseIESFile");
      this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxUseIESFile, 3);
      this.checkBoxUseIESFile.Name = "checkBoxUseIESFile";
      this.checkBoxUseIESFile.ThreeState = true;
      this.checkBoxUseIESFile.UseVisualStyleBackColor = true;
      this.checkBoxUseIESFile.CheckedChanged += new System.EventHandler(this.CheckBoxUseIesFileCheckedChanged);
      // 
      // seplIESFile
      // 
      resources.ApplyResources(this.seplIESFile, "seplIESFile");
      this.seplIESFile.AutoSizeMinimumWidth = true;
      this.tableLayoutPanelMain.SetColumnSpan(this.seplIESFile, 5);
      this.seplIESFile.Name = "seplIESFile";
      this.seplIESFile.RMAUI_UseSpecialColor = false;
      // 
      // checkBoxColor
      // 
      resources.ApplyResources(this.checkBoxColor, "checkBoxColor");
      this.checkBoxColor.Name = "checkBoxColor";
      this.checkBoxColor.ThreeState = true;
      this.checkBoxColor.UseVisualStyleBackColor = true;
      this.checkBoxColor.CheckedChanged += new System.EventHandler(this.CheckBoxColorCheckedChanged);
      // 
      // buttonColor
      // 
      resources.ApplyResources(this.buttonColor, "buttonColor");
      this.tableLayoutPanelMain.SetColumnSpan(this.buttonColor, 2);
      this.buttonColor.Name = "buttonColor";
      this.buttonColor.UseVisualStyleBackColor = true;
      this.buttonColor.Click += new System.EventHandler(this.ButtonColorClick);
      // 
      // checkBoxFromFile
      // 
      resources.ApplyResources(this.checkBoxFromFile, "checkBoxFromFile");
      this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxFromFile, 4);
      this.checkBoxFromFile.Name = "checkBoxFromFile";
      this.checkBoxFromFile.ThreeState = true;
      this.checkBoxFromFile.UseVisualStyleBackColor = true;
      this.checkBoxFromFile.CheckedChanged += new System.EventHandler(this.CheckBoxFromFileCheckedChanged);
      // 
      // labelWatts
      // 
      resources.ApplyResources(this.labelWatts, "labelWatts");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelWatts, 3);
      this.labelWatts.Name = "labelWatts";
      // 
      // numericUpDownWatts
      // 
      resources.ApplyResources(this.numericUpDownWatts, "numericUpDownWatts");
      this.tableLayoutPanelMain.SetColumnSpan(this.numericUpDownWatts, 2);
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
      this.numericUpDownWatts.ValueChanged += new System.EventHandler(this.NumericUpDownWattsValueChanged);
      // 
      // numericUpDownBeamAngle
      // 
      resources.ApplyResources(this.numericUpDownBeamAngle, "numericUpDownBeamAngle");
      this.tableLayoutPanelMain.SetColumnSpan(this.numericUpDownBeamAngle, 2);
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
      this.numericUpDownBeamAngle.ValueChanged += new System.EventHandler(this.NumericUpDownBeamAngleValueChanged);
      // 
      // buttonBrowsePattern
      // 
      resources.ApplyResources(this.buttonBrowsePattern, "buttonBrowsePattern");
      this.buttonBrowsePattern.Name = "buttonBrowsePattern";
      this.buttonBrowsePattern.UseVisualStyleBackColor = true;
      this.buttonBrowsePattern.Click += new System.EventHandler(this.ButtonBrowsePatternClick);
      // 
      // labelBeamAngle
      // 
      resources.ApplyResources(this.labelBeamAngle, "labelBeamAngle");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelBeamAngle, 3);
      this.labelBeamAngle.Name = "labelBeamAngle";
      // 
      // comboBoxPattern
      // 
      resources.ApplyResources(this.comboBoxPattern, "comboBoxPattern");
      this.tableLayoutPanelMain.SetColumnSpan(this.comboBoxPattern, 2);
      this.comboBoxPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxPattern.FormattingEnabled = true;
      this.comboBoxPattern.Name = "comboBoxPattern";
      this.comboBoxPattern.SelectedIndexChanged += new System.EventHandler(this.ComboBoxPatternSelectedIndexChanged);
      // 
      // textBoxName
      // 
      resources.ApplyResources(this.textBoxName, "textBoxName");
      this.tableLayoutPanelMain.SetColumnSpan(this.textBoxName, 3);
      this.textBoxName.Name = "textBoxName";
      this.textBoxName.TextChanged += new System.EventHandler(this.TextBoxNameTextChanged);
      // 
      // labelName
      // 
      resources.ApplyResources(this.labelName, "labelName");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelName, 2);
      this.labelName.Name = "labelName";
      // 
      // checkBoxVisible
      // 
      resources.ApplyResources(this.checkBoxVisible, "checkBoxVisible");
      this.checkBoxVisible.Name = "checkBoxVisible";
      this.checkBoxVisible.ThreeState = true;
      this.checkBoxVisible.UseVisualStyleBackColor = true;
      this.checkBoxVisible.CheckedChanged += new System.EventHandler(this.CheckBoxVisibleCheckedChanged);
      // 
      // checkBoxOn
      // 
      resources.ApplyResources(this.checkBoxOn, "checkBoxOn");
      this.checkBoxOn.Name = "checkBoxOn";
      this.checkBoxOn.ThreeState = true;
      this.checkBoxOn.UseVisualStyleBackColor = true;
      this.checkBoxOn.CheckedChanged += new System.EventHandler(this.CheckBoxOnCheckedChanged);
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // buttonHelp
      // 
      resources.ApplyResources(this.buttonHelp, "buttonHelp");
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.UseVisualStyleBackColor = true;
      this.buttonHelp.Click += new System.EventHandler(this.ButtonHelpClick);
      // 
      // labelChannel
      // 
      resources.ApplyResources(this.labelChannel, "labelChannel");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelChannel, 3);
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
      this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.ComboBoxChannelSelectedIndexChanged);
      // 
      // tableLayoutPanelMain
      // 
      resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanel1, 0, 16);
      this.tableLayoutPanelMain.Controls.Add(this.textBoxName, 2, 0);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxOn, 2, 1);
      this.tableLayoutPanelMain.Controls.Add(this.comboBoxChannel, 3, 8);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxFromFile, 1, 13);
      this.tableLayoutPanelMain.Controls.Add(this.textBoxIESFile, 1, 11);
      this.tableLayoutPanelMain.Controls.Add(this.buttonBrowsePattern, 4, 11);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxVisible, 3, 1);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxUseIESFile, 1, 10);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownRadius, 3, 5);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxColor, 3, 7);
      this.tableLayoutPanelMain.Controls.Add(this.buttonColor, 3, 6);
      this.tableLayoutPanelMain.Controls.Add(this.comboBoxPattern, 3, 2);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownWatts, 3, 3);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownBeamAngle, 3, 4);
      this.tableLayoutPanelMain.Controls.Add(this.labelName, 0, 0);
      this.tableLayoutPanelMain.Controls.Add(this.labelDistribution, 0, 2);
      this.tableLayoutPanelMain.Controls.Add(this.labelWatts, 0, 3);
      this.tableLayoutPanelMain.Controls.Add(this.labelBeamAngle, 0, 4);
      this.tableLayoutPanelMain.Controls.Add(this.labelRadius, 0, 5);
      this.tableLayoutPanelMain.Controls.Add(this.labelColor, 0, 6);
      this.tableLayoutPanelMain.Controls.Add(this.labelChannel, 0, 8);
      this.tableLayoutPanelMain.Controls.Add(this.seplIESFile, 0, 9);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownRotate, 3, 12);
      this.tableLayoutPanelMain.Controls.Add(this.labelRotate, 1, 12);
      this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanel1, 5);
      this.tableLayoutPanel1.Controls.Add(this.buttonHelp, 2, 0);
      this.tableLayoutPanel1.Controls.Add(this.buttonCancel, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.buttonOK, 0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // numericUpDownRotate
      // 
      resources.ApplyResources(this.numericUpDownRotate, "numericUpDownRotate");
      this.tableLayoutPanelMain.SetColumnSpan(this.numericUpDownRotate, 2);
      this.numericUpDownRotate.DecimalPlaces = 3;
      this.numericUpDownRotate.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownRotate.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
      this.numericUpDownRotate.Name = "numericUpDownRotate";
      this.numericUpDownRotate.ValueChanged += new System.EventHandler(this.NumericUpDownRotationValueChanged);
      // 
      // labelRotate
      // 
      resources.ApplyResources(this.labelRotate, "labelRotate");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelRotate, 2);
      this.labelRotate.Name = "labelRotate";
      // 
      // FlamingoNXtLightEditForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.tableLayoutPanelMain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FlamingoNXtLightEditForm";
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRadius)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWatts)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBeamAngle)).EndInit();
      this.tableLayoutPanelMain.ResumeLayout(false);
      this.tableLayoutPanelMain.PerformLayout();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotate)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Not assigned in InitializeComponent, so it stays null until the constructor creates it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelColor;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownRadius;
    private System.Windows.Forms.Label labelRadius;
    private System.Windows.Forms.Label labelDistribution;
    private System.Windows.Forms.TextBox textBoxIESFile;
    private System.Windows.Forms.CheckBox checkBoxUseIESFile;
    private MIROZO.WinForms.RMAUISeparatorLabel seplIESFile;
    private System.Windows.Forms.CheckBox checkBoxColor;
    private System.Windows.Forms.Button buttonColor;
    private System.Windows.Forms.CheckBox checkBoxFromFile;
    private System.Windows.Forms.Label labelWatts;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownWatts;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBeamAngle;
    private System.Windows.Forms.Button buttonBrowsePattern;
    private System.Windows.Forms.Label labelBeamAngle;
    private System.Windows.Forms.ComboBox comboBoxPattern;
    private System.Windows.Forms.TextBox textBoxName;
    private System.Windows.Forms.Label labelName;
    private System.Windows.Forms.CheckBox checkBoxVisible;
    private System.Windows.Forms.CheckBox checkBoxOn;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonHelp;
    private System.Windows.Forms.Label labelChannel;
    private System.Windows.Forms.ComboBox comboBoxChannel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownRotate;
    private System.Windows.Forms.Label labelRotate;
    #endregion
  }
}
