/*
 * Edits one or many lights at once. The constructor looks up each id in the document and splits
 * the objects into Rhino light objects and other objects that carry light user data. It counts
 * them by light type and folds their settings into one shared comparison object. The controls are
 * then filled from that comparison, showing an indeterminate or placeholder value where the
 * selected lights disagree, and are enabled according to the type counts and the IES options.
 * Control events mark fields as changed only after construction turns change notification on. On
 * OK, only changed fields are written back to every collected object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using MIROZO.WinForms;
using FlamingoNXtNet.UI;
using kDistribution = TallaVel.MArLight.kDistribution;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Modal property dialog that reads its initial state once in the constructor and writes changes
  /// only from the OK handler. Cancel just closes, because buttonCancel is the form's CancelButton.
  /// </summary>
  public class FlamingoNXtLightEditForm : Form
  {
    #region Constructors
    /// <summary>
    /// Parameterless constructor for the designer only. It collects no lights, so m_LightCompare
    /// stays null and every change handler does nothing.
    /// </summary>
    private FlamingoNXtLightEditForm()
    {
     
      InitializeComponent();
    }
    /// <summary>
    /// Creates the dialog for the lights identified by edit_items in doc.
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="edit_items"></param>
    public FlamingoNXtLightEditForm(MRhinoDoc doc, List<Guid> edit_items)
    {
      // The controls must exist before the placeholder strings and combo items below can be
      // applied to them.
      InitializeComponent();

      // These placeholders are shown when the lights disagree. The OK handler compares against
      // them, case-insensitively, to tell whether the user replaced the placeholder with a real
      // value.
      m_sNameVaries = Localization.LocalizeString("Name (varies)", 345);
      m_sFileNameVaries = Localization.LocalizeString("IES file (varies)", 346);

      // The items are added in a fixed order, so SelectPatternFromDistribution finds a
      // distribution by scanning for the matching item rather than by using its numeric value as
      // an index.
      comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(kDistribution.kIsotropic));
      comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(kDistribution.kDirectional));
      comboBoxPattern.Items.Add(new CFlamingoNXtLightDistributionComboItem(kDistribution.kSpot));

      // The caller should have weeded out any bogus item lists.
      if (null == doc || null == edit_items || edit_items.Count < 1)
        throw new Exception(Localization.LocalizeString("Flamingo light edit form error, you must provide a valid document and item list", 347));
      
      #region Collect selected lights
      // One scratch object is refilled for each id. The first successful fill is copied rather
      // than kept, so later refills cannot overwrite the accumulated comparison.
      CFlamingoNXtArLightCompare work_copy = new CFlamingoNXtArLightCompare();

      foreach (Guid id in edit_items)
      {
        // Ids that resolve to no object, or whose object yields no light data, are skipped
        // silently. If every id is skipped, m_LightCompare stays null and the dialog shows an
        // error instead of values.
        MRhinoObject mro = doc.LookupObject(id);
        if (null != mro && work_copy.FromRhinoObject(mro))
        {
          #region Count the types of lights
          // Rhino lights are counted by their geometric type. Other objects are counted by the
          // distribution stored in their user data.
          CountLightType(work_copy.Light,
              (null == work_copy.LightUserData) ? null : work_copy.LightUserData.FlamingoNXtArLight);
          #endregion Count the types of lights

          #region Place the items in the correct list
          // The two lists decide which write path OK uses for each object: the document's light
          // table for Rhino lights, or user data re-attachment for tagged objects.
          if (work_copy.IsRhinoLight)
          {
            // An object flagged as a Rhino light that does not cast to MRhinoLight is still
            // counted and compared, but it is never written to.
            MRhinoLight ptr = MRhinoLight.Cast(mro);
            if (null != ptr)
              m_LightObjectList.Add(ptr);
          }
          else
            m_TaggedObjectList.Add(mro);
          #endregion Place the items in the correct list

          #region Combine the lights to the first occurance
          // The first qualifying light becomes the baseline. Each later light is compared against
          // it, and the resulting per-field "varies" state is read through Fields in
          // SetInitialControlValuesAndStates.
          if (null == m_LightCompare)
          {
            m_LightCompare = new CFlamingoNXtArLightCompare();
            m_LightCompare.CopyFrom(work_copy);
          }
          else
          {
            m_LightCompare.SetFirstOccurance(work_copy);
            m_LightCompare.CompareTo(work_copy);
          }
          #endregion Combine the lights to the first occurance

        }
      }
      #endregion Collect selected lights
      #region Initialize the dialog's controls
      // This runs while m_bDoChangeNotifiy is still false, so setting control values here fires
      // change events that are ignored. Enabling notification first would mark every field changed
      // and write all of them back on OK.
      SetInitialControlValuesAndStates(m_LightCompare);
      #endregion Initialize the dialog's controls

      // From this point, any edit to a control marks its field as changed on m_LightCompare.
      m_bDoChangeNotifiy = true; // enable change notification
      // The designer leaves components null when the form has no components of its own. A
      // container is created so that the setup and help components can be registered and later
      // disposed with the form.
      if (null == components)
        components = new System.ComponentModel.Container();
      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToForm = this;

      // Uses the same help topic id that buttonHelp_Click opens.
      m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_LIGHT_PROPERTIES", true, components);

    }
    #endregion Constructors

    #region Member functions
    /// <summary>
    /// Fills each control from the combined comparison. Where a field differs between the lights,
    /// it shows an indeterminate check state, a placeholder text, no combo selection or a zero
    /// numeric value instead.
    /// </summary>
    private void SetInitialControlValuesAndStates(CFlamingoNXtArLightCompare lights)
    {
      // Reached when no id produced a usable light. The controls keep their designer defaults, and
      // EnableControls is not called.
      if(null == lights)
      {
        MessageBox.Show(Localization.LocalizeString("No qualified lights to modify", 348),
          Localization.LocalizeString("Modify Lights Error", 349),
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      #region Initialize the controls
      // Agreeing check boxes are switched back to two states so that the user cannot pick
      // indeterminate. Disagreeing ones keep the third state until the user clicks them.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.on_field))
      {
        checkBoxOn.ThreeState = true;
        checkBoxOn.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxOn.ThreeState = false;
        // The stored flag is an integer, and any positive value counts as on.
        checkBoxOn.Checked = lights.On > 0;
      }

      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.visible_field))
      {
        checkBoxVisible.ThreeState = true;
        checkBoxVisible.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxVisible.ThreeState = false;
        checkBoxVisible.Checked = lights.Visible > 0;
      }

      // If the lights disagree, the placeholder text stays in the box. OK then sees HasName as
      // false and leaves every light's name unchanged.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.name_field))
        textBoxName.Text = m_sNameVaries;
      else
        textBoxName.Text = lights.Name;

      // An index of -1 leaves the pattern combo empty, so OK writes no distribution unless the
      // user picks one.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.distribution_field))
        comboBoxPattern.SelectedIndex = -1;
      else
        SelectPatternFromDistribution(lights.Pattern);

      // Only spot lights have beam angle
      if (TotalSpotCount > 0 && lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.beam_angle_field))
        SetBeamAngleControlValue(0.0f);
      else if(TotalSpotCount > 0 && false == CFlamingoNXtArLightCompare.UnsetValue(lights.BeamAngle))
        SetBeamAngleControlValue(lights.BeamAngle);

      // Off some light types, don't have a radius.
      if (SpotCount > 0 && lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.radius_field))
        SetRadiusControlValue(0.0f);
      else if (SpotCount > 0 && false == CFlamingoNXtArLightCompare.UnsetValue(lights.Radius))
        SetRadiusControlValue(lights.Radius);


      // Read before the "varies" test, but used only when all lights agree. For example, a stored
      // value of 0 is shown as the default watts value.
      float watts = lights.Watts;
      // During light creation, RhinoCommon is setting the watts to 0.
      // Don't know if that is version dependent, so test for it here
      if(0.0 >= watts)
        watts = CFlamingoNXtArLight.DefalultWattsValue;
      // Varying watts are shown as 0. OK skips writing any watts value that is not positive.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.watts_field))
        SetWattsControlValue(0.0f);
      else
        SetWattsControlValue(watts);
  
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.brightness_from_file_field))
      {
        checkBoxFromFile.ThreeState = true;
        checkBoxFromFile.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxFromFile.ThreeState = false;
        checkBoxFromFile.Checked = lights.WattsFromFile > 0;
      }

      // Where the colors differ, the button shows text on the neutral face color in place of a
      // swatch.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.color_field))
      {
        buttonColor.Text = Localization.LocalizeString("Color (varies)", 350);
        buttonColor.BackColor = SystemColors.ButtonFace;
      }
      else
      {
        buttonColor.Text = "";
        // An unset color falls back to the neutral face color instead of being converted.
        if(CFlamingoNXtArLightCompare.UnsetColor(lights.Color))
          buttonColor.BackColor = SystemColors.ButtonFace;
        else
          buttonColor.BackColor = Util.IOnColorToColor(lights.Color);
      }

      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.use_object_color_filed))
      {
        checkBoxColor.ThreeState = true;
        checkBoxColor.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxColor.ThreeState = false;
        checkBoxColor.Checked = lights.UseObjectColor > 0;
      }
      // The channel combo holds eight entries, so the stored channel is used directly as the index
      // 0 to 7.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.channel_field))
        comboBoxChannel.SelectedIndex = -1;
      else
        comboBoxChannel.SelectedIndex = lights.Channel;

      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.use_ies_file_field))
      {
        checkBoxUseIESFile.ThreeState = true;
        checkBoxUseIESFile.CheckState = CheckState.Indeterminate;
      }
      else
      {
        checkBoxUseIESFile.ThreeState = false;
        checkBoxUseIESFile.Checked = lights.UseIESFile > 0;
      }

      // The IES text box is read-only and is otherwise changed only by the browse button.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.ies_file_field))
        textBoxIESFile.Text = m_sFileNameVaries;
      else
        textBoxIESFile.Text = lights.IESFile;
      // Rotation is passed in degrees and is limited to 0 to 360 by SetRotateControlValue.
      if (lights.Fields.FieldVaries((int)CFlamingoNXtArLightCompare.modify_field.ies_rotate))
        SetRotateControlValue(0);
      // The rotation is shown for every light type.
      else
        SetRotateControlValue((double)lights.IESRotate);

      #endregion Initialize the controls
      #region Initialize the enabled states
      // Runs after all values are set, because the enabled states depend on the IES check boxes,
      // the selected pattern and the current radius value.
      EnableControls();
      #endregion Initialize the enabled states

    }
    /// <summary>
    /// Recomputes which controls the user may edit. It is called after setup and again whenever the
    /// pattern, IES-file or from-file settings change.
    /// </summary>
    protected void EnableControls()
    {
      // Set states of all controls after they have been sized
      this.comboBoxPattern.Enabled = m_TaggedObjectList.Count > 0;
      // Distribution is written only to tagged objects in the OK handler, so the pattern combo is
      // usable only when at least one was collected.
      this.labelDistribution.Enabled = this.comboBoxPattern.Enabled;

      // With no pattern selected, Distribution stays -1, which matches no kDistribution value.
      CFlamingoNXtLightDistributionComboItem item = comboBoxPattern.SelectedItem as CFlamingoNXtLightDistributionComboItem;
      int Distribution = -1;
      if(null != item)
        Distribution = (int)item.Distribution;

      // CheckBox.Checked is also true in the indeterminate state, so lights with mixed IES
      // settings are treated as being in IES mode here.
      bool iesfilemode = checkBoxUseIESFile.Checked;
      // Brightness from file only makes sense with an IES file, so that box is available only when
      // the IES option is on or mixed.
      this.checkBoxFromFile.Enabled = checkBoxUseIESFile.Checked;

      // Beam angle is editable when any selected light is a spot, or the chosen pattern is spot.
      // It is locked when IES mode and from-file brightness are both on, because the file then
      // supplies the values.
      this.numericUpDownBeamAngle.Enabled = (TotalSpotCount > 0 || (int)kDistribution.kSpot == Distribution) && 
        (false == iesfilemode || false == checkBoxFromFile.Checked);
      this.labelBeamAngle.Enabled = this.numericUpDownBeamAngle.Enabled;

      // Radius also requires the control's current value to be non-zero. A radius that varies, and
      // is therefore shown as 0, leaves the control disabled.
      this.numericUpDownRadius.Enabled = (SpotCount > 0 ||
        ((int)kDistribution.kSpot == Distribution)) && (false == iesfilemode || false == checkBoxFromFile.Checked)
        && 0 != this.numericUpDownRadius.Value;
      this.labelRadius.Enabled = this.numericUpDownRadius.Enabled;

      // The browse button, file text and rotation all follow the IES-file check box.
      this.buttonBrowsePattern.Enabled = checkBoxUseIESFile.Checked;
      this.textBoxIESFile.Enabled = buttonBrowsePattern.Enabled;

      this.labelRotate.Enabled = buttonBrowsePattern.Enabled;
      this.numericUpDownRotate.Enabled = buttonBrowsePattern.Enabled;

    }
    /// <summary>
    /// Selects the combo item whose distribution equals iDist. If no item matches, the selection is
    /// cleared to -1.
    /// </summary>
    protected void SelectPatternFromDistribution(int iDist)
    {
      for(int i = 0; i < comboBoxPattern.Items.Count;  i++)
      {
        CFlamingoNXtLightDistributionComboItem item = comboBoxPattern.Items[i] as CFlamingoNXtLightDistributionComboItem;
        if (null != item && (int)item.Distribution == iDist)
        {
          comboBoxPattern.SelectedIndex = i;
          return;
        }
      }
      // Clearing the selection also raises SelectedIndexChanged, which is ignored during
      // construction.
      comboBoxPattern.SelectedIndex = -1;
    }
    /// <summary>
    /// The stored angle is in radians. The control shows degrees clamped to 0 to 180, so a value of
    /// 0.5236 displays as about 30.
    /// </summary>
    private void SetBeamAngleControlValue(float f)
    {
      Util.InitNumericUpDownControl(numericUpDownBeamAngle, 0.0f, 180.0f, Util.RadianToDegree(f));
    }
    private void SetRadiusControlValue(float f)
    {
      // The radius has no practical upper bound, only a lower bound of 0.
      Util.InitNumericUpDownControl(numericUpDownRadius, 0.0f, float.MaxValue, f);
    }
    private void SetWattsControlValue(float f)
    {
      // Watts are rounded to a whole number before display, so 59.6 shows as 60.
      Util.InitNumericUpDownControl(numericUpDownWatts, 0, Util.MaxInt, OnUtil.ON_Round(f));
    }
    private void SetRotateControlValue(double value)
    {
      // Takes degrees directly, with no unit conversion, unlike the beam angle.
      Util.InitNumericUpDownControl(numericUpDownRotate, 0, 360.0, value);
    }
    /// <summary>
    /// Adds one to exactly one counter per call. For Rhino lights the counter is chosen by the
    /// first matching geometric type test, in the order spot, directional, linear, point,
    /// rectangular. Otherwise it is chosen by the stored distribution.
    /// </summary>
    protected void CountLightType(IOnLight ionlight, CFlamingoNXtArLight arlight)
    {
      if (null != ionlight)
      {
        // The else-if chain means a light matching several tests is counted only under the first
        // one.
        if (ionlight.IsSpotLight())
          m_iSpotCount++;
        else if (ionlight.IsDirectionalLight())
          m_iDirectionalCount++;
        else if (ionlight.IsLinearLight())
          m_iLinearCount++;
        else if (ionlight.IsPointLight())
          m_iPointCount++;
        else if (ionlight.IsRectangularLight())
          m_iRectangularCount++;
      }
      else if (null != arlight)
      {
        // Only spot, isotropic and directional distributions are tallied, so the rectangular and
        // linear tagged counts are never raised here. Other distributions add nothing.
        switch (arlight.Distribution)
        {
          case (int)kDistribution.kSpot:
            m_iSpotTaggedCount++;
            break;
          case (int)kDistribution.kIsotropic:
            m_iPointTaggedCount++;
            break;
          case (int)kDistribution.kDirectional:
            m_iDirectionalTaggedCount++;
            break;
          default:
            break;
        }
      }
    }
    #endregion Member functions

    #region Properties
    /// <summary>
    /// Each Total property adds the Rhino-light count to the tagged-object count. For example, two
    /// spot lights plus one tagged spot object gives TotalSpotCount 3.
    /// </summary>
    public int TotalSpotCount
    {
      get { return SpotCount + SpotTaggedCount; }
    }
    public int TotalPointCount
    {
      get { return PointCount + PointTaggedCount; }
    }
    public int TotalDirectionalCount
    {
      get { return DirectionalCount + DirectionalTaggedCount; }
    }
    public int TotalRectangularCount
    {
      get { return RectangularCount + RectangularTaggedCount; }
    }
    public int TotalLinearCount
    {
      get { return LinearCount + LinearTaggedCount; }
    }
    /// <summary>
    /// Counts of Rhino light objects only, as filled by CountLightType.
    /// </summary>
    public int SpotCount
    {
      get { return m_iSpotCount; }
    }
    public int PointCount
    {
      get { return m_iPointCount; }
    }
    public int DirectionalCount
    {
      get { return m_iDirectionalCount; }
    }
    public int RectangularCount
    {
      get { return m_iRectangularCount; }
    }
    public int LinearCount
    {
      get { return m_iLinearCount; }
    }
    /// <summary>
    /// Counts of tagged, non-Rhino objects only, keyed by their stored distribution.
    /// </summary>
    public int SpotTaggedCount
    {
      get { return m_iSpotTaggedCount; }
    }
    public int PointTaggedCount
    {
      get { return m_iPointTaggedCount; }
    }
    public int DirectionalTaggedCount
    {
      get { return m_iDirectionalTaggedCount; }
    }
    public int RectangularTaggedCount
    {
      get { return m_iRectangularTaggedCount; }
    }
    public int LinearTaggedCount
    {
      get { return m_iLinearTaggedCount; }
    }
    #endregion Properties
    #region Event Handlers
    /// <summary>
    /// Writes only the fields marked changed, first to every Rhino light and then to every tagged
    /// object. The dialog then closes with OK whether or not anything was written.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
      // If nothing changed, or no light was collected, no object is touched.
      if (null != m_LightCompare && m_LightCompare.Fields.AnyFieldsChanged())
      {
        // HasName is false while the text still equals the "varies" placeholder, so that
        // placeholder is never stored as a name.
        m_LightCompare.HasName =
          0 != string.Compare(m_sNameVaries, this.textBoxName.Text, true);
        // The control shows degrees and is converted to radians here. For example, 60 becomes
        // about 1.047. Spot lights receive half of it, about 0.524, through SetSpotAngleRadians.
        double beam_angle = Util.DegreeToRadian(decimal.ToDouble(numericUpDownBeamAngle.Value));
        float radius = decimal.ToSingle(numericUpDownRadius.Value);
        float watts = decimal.ToSingle(numericUpDownWatts.Value);
        // This compares the comparison object's file, not the text box. The browse button replaces
        // that file, so HasIESFile becomes true once a real file has been chosen.
        m_LightCompare.HasIESFile =
          0 != string.Compare(m_sFileNameVaries, m_LightCompare.IESFile, true);
        // Clamps the channel to -1 through 7. An empty combo gives -1, and the writes below skip a
        // channel of -1.
        int channel = Math.Max(-1,Math.Min(7,comboBoxChannel.SelectedIndex));
        double rotateXAxis = decimal.ToDouble(numericUpDownRotate.Value);

        // For each Rhino light, a working OnLight and a working user data object are built. They
        // are edited and written back through the document's light table.
        foreach (MRhinoLight mrLight in m_LightObjectList)
        {
          IOnLight ioLight = mrLight.Light();
          MRhinoDoc mrDoc = mrLight.Document();
          if (null != ioLight && null != mrDoc)
          {
            // Changes are made on this copy and take effect only through ModifyLight below.
            OnLight onLight = new OnLight(ioLight);
            if (null != onLight)
            {
              // A light with no user data gets a fresh set built from its current light. Existing
              // data is duplicated, so the attached original is left unchanged if the table update
              // fails.
              CFlamingoNXtLightUserData ludata = Util.GetLightUserData(mrLight);
              CFlamingoNXtLightUserData lightUserData = null;
              if (null == ludata)
              {
                lightUserData = new CFlamingoNXtLightUserData();

                lightUserData.FlamingoNXtArLight = CFlamingoNXtArLight.NewFlamingoLight(ioLight);
              }
              else
                lightUserData = ludata.Duplicate();
              if (null != lightUserData)
              {
                // The existing attribute data is copied into a new instance, which is attached
                // only when a field stored there, such as channel or radius, changes.
                FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData> onLightUserData =
                  FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.GetAttributeUserData(mrLight);
                CFlamingoNXtLightOnUserData newOnLightUserData = new CFlamingoNXtLightOnUserData();
                if (null != onLightUserData)
                {
                  newOnLightUserData.CopyFrom(onLightUserData);
                }
                CFlamingoNXtArLight arLight = lightUserData.FlamingoNXtArLight;
                if (null != arLight)
                {
                  // These flags decide which of the two kinds of user data is re-attached after
                  // the light table update.
                  bool bModLightUserData = false;
                  bool bModifyOnUserData = false;
                  // Channel is stored in both kinds of user data, so both are flagged for
                  // re-attachment.
                  if (-1 < channel && m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.channel_field))
                  {
                    arLight.Channel = channel;
                    bModLightUserData = bModifyOnUserData = true;
                  }
                  // On/off and the name live on the Rhino light itself and need no user data
                  // update.
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.on_field))
                    onLight.m_bOn = checkBoxOn.Checked;
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.visible_field))
                  {
                    arLight.Visible = checkBoxVisible.Checked;
                    bModLightUserData = true;
                  }
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.name_field)
                    && m_LightCompare.HasName)
                    onLight.SetLightName(textBoxName.Text);
                  // Few IOnLights have beam angle
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.beam_angle_field)
                    && onLight.IsSpotLight() && 0 < beam_angle && beam_angle < 180.0)
                    onLight.SetSpotAngleRadians(beam_angle * 0.5); // NOTE: SetSpotAngleRadians twice the size of the control value
                  // Most IOnLights have radius
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.radius_field)
                    && 0 < radius)
                  {
                    // Radius is kept in three places: the light record, the attribute data and the
                    // light user data. All three are updated together so that they stay in
                    // agreement.
                    arLight.Radius = radius;
                    newOnLightUserData.m_radius = radius;
                    lightUserData.Radius = radius;

                    bModLightUserData = bModifyOnUserData = true;
                  }
                  // Zero or negative watts are skipped. A "varies" value shown as 0 therefore
                  // leaves each light's own watts in place.
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.watts_field)
                    && 0 < watts)
                    onLight.SetPowerWatts(watts);
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.brightness_from_file_field))
                  {
                    // Sets or clears only the from-file bit and keeps all other bits. For example,
                    // flags 1 become 1|4 = 5, and 5 becomes 5 & ~4 = 1.
                    int dwFlags = arLight.Flags;
                    if (checkBoxFromFile.Checked)
                      dwFlags |= kUseWattsFromIESFile;
                    else
                      dwFlags &= ~kUseWattsFromIESFile;
                    arLight.Flags = dwFlags;
                    bModLightUserData = true;
                  }
                  // Uses the color stored on the comparison object by buttonColor_Click, not the
                  // button's face color.
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.color_field))
                  {
                    onLight.SetDiffuse(m_LightCompare.Color);
                  }
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.use_object_color_filed))
                  {
                    arLight.UseObjectColor = checkBoxColor.Checked;
                    bModLightUserData = true;
                  }
                  // The IES use flag and the rotation are kept on the user data object, not on the
                  // light record.
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.use_ies_file_field))
                  {
                    lightUserData.UseIESFile = checkBoxUseIESFile.Checked;
                    bModLightUserData = true;
                  }
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.ies_rotate))
                  {
                    lightUserData.RotateXAxis = rotateXAxis;
                    bModLightUserData = true;
                  }
                  if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.ies_file_field)
                    && m_LightCompare.HasIESFile)
                  {
                    arLight.FileName = m_LightCompare.IESFile;
                    bModLightUserData = true;
                  }

                  // User data is attached only after the light table accepts the change. The table
                  // entry is looked up again by index so the data goes onto the updated light
                  // object.
                  if (mrDoc.m_light_table.ModifyLight(onLight, onLight.LightIndex()))
                  {
                    if (bModLightUserData)
                    {
                      Util.AttachUserData(new MRhinoObjRef(mrDoc.m_light_table[ioLight.LightIndex()]), lightUserData);
                    }

                    if (bModifyOnUserData)
                      FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.AttachAttributeUserData(
                        mrDoc.m_light_table[ioLight.LightIndex()], newOnLightUserData);
                  }
                }
  
              }
            }
          }
        }
        // The distribution is read once from the combo and applied only to tagged objects.
        int Distribution = -1;
        CFlamingoNXtLightDistributionComboItem item = comboBoxPattern.SelectedItem as CFlamingoNXtLightDistributionComboItem;
        if (null != item)
          Distribution = (int)item.Distribution;
        // Tagged objects have no light table entry, so every change is made on duplicated user
        // data, which then replaces the attached copy.
        foreach (MRhinoObject rhObject in m_TaggedObjectList)
        {
          // Objects that no longer carry light user data are skipped.
          CFlamingoNXtLightUserData ludata = Util.GetLightUserData(rhObject);
          if(null != ludata)
          {
            CFlamingoNXtLightUserData lightUserData = ludata.Duplicate();
            if (null != lightUserData)
            {
              CFlamingoNXtArLight arLight = lightUserData.FlamingoNXtArLight;
              if (null != arLight)
              {
                FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData> onLightUserData =
                  FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.GetAttributeUserData(rhObject);
                CFlamingoNXtLightOnUserData newOnLightUserData = null;
                // Unlike Rhino lights, on/off, name, watts and color are all stored in the user
                // data here.
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.on_field))
                  arLight.On = checkBoxOn.Checked;
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.visible_field))
                  arLight.Visible = checkBoxVisible.Checked;
                if (-1 < channel && m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.channel_field))
                  arLight.Channel = channel;
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.name_field)
                  && m_LightCompare.HasName)
                  arLight.Name = textBoxName.Text;
                // A distribution of -1, meaning no pattern selected, is never written.
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.distribution_field)
                  && -1 < Distribution)
                  arLight.Distribution = Distribution;
                // Few IOnLights have beam angle
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.beam_angle_field)
                  && kDistribution.kSpot == (kDistribution)arLight.Distribution && 0 < beam_angle && beam_angle < 180.0f)
                  arLight.Beam = (float)beam_angle;
                // As with Rhino lights, a watts value that is not positive is ignored.
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.watts_field)
                  && 0 < watts)
                  arLight.Watts = watts;
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.brightness_from_file_field))
                {
                  int dwFlags = arLight.Flags;
                  if (checkBoxFromFile.Checked)
                    dwFlags |= kUseWattsFromIESFile;
                  else
                    dwFlags &= ~kUseWattsFromIESFile;
                  arLight.Flags = dwFlags;
                }
                // The comparison object's color is converted into the user data's own color type.
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.color_field))
                  arLight.Color = Util.OnColorToArNxtColor(m_LightCompare.Color);
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.use_object_color_filed))
                  arLight.UseObjectColor = checkBoxColor.Checked;
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.use_ies_file_field))
                  lightUserData.UseIESFile = checkBoxUseIESFile.Checked;
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.ies_rotate))
                  lightUserData.RotateXAxis = rotateXAxis;
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.radius_field)
                  && 0 < radius)
                {
                  arLight.Radius = radius;
                  lightUserData.Radius = radius;
                }
                if (m_LightCompare.Fields.FieldChanged((int)CFlamingoNXtArLightCompare.modify_field.ies_file_field)
                  && m_LightCompare.HasIESFile)
                {
                  arLight.FileName = m_LightCompare.IESFile;
                }

                // The duplicate is re-attached even when no field applied to this object.
                Util.AttachUserData(new MRhinoObjRef(rhObject), lightUserData);
                if (null != newOnLightUserData)
                  FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.AttachAttributeUserData(rhObject, newOnLightUserData);

              }

            }
          }
        }
        // The active document's light modified flag is set whenever some field changed, even if no
        // object accepted the change.
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        if (null != doc)
          doc.ModifiedFlags.SetLightFlags(true);
      }
      // Closing with OK lets the caller that shows this dialog tell a confirmed edit apart from a
      // cancel.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }
    private void buttonHelp_Click(object sender, EventArgs e)
    {
      Rhino.UI.Help.HelpDictionary.Dictionary.DoHelp("IDH_LIGHT_PROPERTIES");
    }
    /// <summary>
    /// Marks one field as changed and returns true, but only after construction has enabled
    /// notification and a comparison exists. Callers use the result to decide whether to refresh
    /// enabled states.
    /// </summary>
    private bool OnValueChanged(CFlamingoNXtArLightCompare.modify_field field)
    {
      // Returning false during construction stops the initial control setup from recording edits
      // or from re-running EnableControls early.
      if (m_bDoChangeNotifiy && (null != m_LightCompare))
      {
        m_LightCompare.Fields.SetFieldChanged((int)field);
        return true;
      }
      return false;
    }
    private void textBoxName_TextChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.name_field);
    }
    private void checkBoxOn_CheckedChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.on_field);
    }
    private void checkBoxVisible_CheckedChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.visible_field);
    }
    /// <summary>
    /// A new pattern can change whether the beam angle and radius are editable.
    /// </summary>
    private void comboBoxPattern_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (OnValueChanged(CFlamingoNXtArLightCompare.modify_field.distribution_field))
        EnableControls();
    }
    private void numericUpDownWatts_ValueChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.watts_field);
    }
    private void numericUpDownBeamAngle_ValueChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.beam_angle_field);
    }
    private void numericUpDownRadius_ValueChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.radius_field);
    }
    /// <summary>
    /// Opens the color picker seeded with the current comparison color. It records a new color only
    /// if the picker reports success.
    /// </summary>
    private void buttonColor_Click(object sender, EventArgs e)
    {
      if (m_bDoChangeNotifiy && null != m_LightCompare)
      {
        // Only red, green and blue are passed in, so the seed color is fully opaque.
        System.Drawing.Color color = System.Drawing.Color.FromArgb(m_LightCompare.Color.Red(),
          m_LightCompare.Color.Green(), m_LightCompare.Color.Blue());
        if (Util.ColorPicker(this, ref color))
        {
          buttonColor.BackColor = color;
          buttonColor.Text = "";
          // The picked color is stored on the comparison object, which the OK handler reads for
          // both Rhino lights and tagged objects.
          m_LightCompare.Color.SetRGBA(color.R, color.G, color.B, color.A);
          OnValueChanged(CFlamingoNXtArLightCompare.modify_field.color_field);
        }
      }
    }
    private void checkBoxColor_CheckedChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.use_object_color_filed);
    }
    /// <summary>
    /// The from-file and IES-file boxes both affect the beam angle and radius locks, so each change
    /// re-runs EnableControls.
    /// </summary>
    private void checkBoxFromFile_CheckedChanged(object sender, EventArgs e)
    {
      if (OnValueChanged(CFlamingoNXtArLightCompare.modify_field.brightness_from_file_field))
        EnableControls();
    }
    private void checkBoxUseIESFile_CheckedChanged(object sender, EventArgs e)
    {
      if(OnValueChanged(CFlamingoNXtArLightCompare.modify_field.use_ies_file_field))
        EnableControls();
    }
    private void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.ies_rotate);
    }
    private void comboBoxChannel_SelectedIndexChanged(object sender, EventArgs e)
    {
      OnValueChanged(CFlamingoNXtArLightCompare.modify_field.channel_field);
    }
    /// <summary>
    /// Lets the user pick an IES file. It starts from the resolved path of the current file when
    /// that path can be found, and otherwise from the stored name.
    /// </summary>
    private void buttonBrowsePattern_Click(object sender, EventArgs e)
    {
      if (m_bDoChangeNotifiy && null != m_LightCompare)
      {
        string currentFile = null;
        // With no current file, currentFile stays null and the dialog opens without a starting
        // file.
        if (false == String.IsNullOrEmpty(m_LightCompare.IESFile))
        {
          currentFile = Util.FindFile(m_LightCompare.IESFile);
          if (String.IsNullOrEmpty(currentFile))
            currentFile = m_LightCompare.IESFile;
        }

        string outFile = null;
        // If the dialog is cancelled or returns the same path, nothing is recorded.
        Util.GetIesFileNameDialog(this, true, true, currentFile, out outFile);
        // The comparison is case-sensitive, so choosing the same file with different letter case
        // still counts as a change.
        if (false == String.IsNullOrEmpty(outFile) && 0 != String.Compare(currentFile, outFile, false))
        {
          m_LightCompare.IESFile = outFile;
          // Notification is turned off while the text is set, so any change event this raises is
          // ignored. The field is then marked explicitly.
          m_bDoChangeNotifiy = false;
          textBoxIESFile.Text = outFile;
          m_bDoChangeNotifiy = true;

          OnValueChanged(CFlamingoNXtArLightCompare.modify_field.ies_file_field);
        }
      }
    }
    #endregion Event Handlers

    #region Private data members
    /// <summary>
    /// Bit in the light's Flags value that the from-file check box sets or clears.
    /// </summary>
    private const int kUseWattsFromIESFile = 4;

    /// <summary>
    /// Selected objects that are not Rhino lights but carry light user data. They are written
    /// through user data in the OK handler.
    /// </summary>
    protected List<MRhinoObject> m_TaggedObjectList = new List<MRhinoObject>();
    /// <summary>
    /// Selected Rhino light objects. They are written through the document's light table in the OK
    /// handler.
    /// </summary>
    protected List<MRhinoLight> m_LightObjectList = new List<MRhinoLight>();

    /// <summary>
    /// Form controls' values do not reflect pre-existing conditions when this is true.
    /// </summary>
    protected bool m_bDoChangeNotifiy = false;
    /// <summary>
    /// Both components are created in the constructor and registered in components, so they are
    /// disposed with the form.
    /// </summary>
    private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    private Rhino.UI.Help.HelpComponent m_HelpComponent;

    /// <summary>
    /// Holds the combined values of all selected lights and the per-field varies and changed state.
    /// It is null when no light qualified.
    /// </summary>
    private CFlamingoNXtArLightCompare m_LightCompare;
    /// <summary>
    /// Per-type counts of Rhino lights, raised only by CountLightType during construction.
    /// </summary>
    private int m_iSpotCount = 0;
    private int m_iPointCount = 0;
    private int m_iDirectionalCount = 0;
    private int m_iRectangularCount = 0;
    private int m_iLinearCount = 0;

    /// <summary>
    /// Per-distribution counts of tagged objects, raised only by CountLightType during
    /// construction.
    /// </summary>
    private int m_iSpotTaggedCount = 0;
    private int m_iPointTaggedCount = 0;
    private int m_iDirectionalTaggedCount = 0;
    private int m_iRectangularTaggedCount = 0;
    private int m_iLinearTaggedCount = 0;

    /// <summary>
    /// Localized placeholder texts, set once in the constructor and compared against in the OK
    /// handler.
    /// </summary>
    protected string m_sNameVaries;
    protected string m_sFileNameVaries;

    #endregion Private data members

    #region Windows Form Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Disposes the container, which also releases the setup and help components registered in
      // it.
      if( disposing && ( components != null ) )
          components.Dispose();
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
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
        this.numericUpDownRadius.ValueChanged += new System.EventHandler(this.numericUpDownRadius_ValueChanged);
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
        this.checkBoxUseIESFile.CheckedChanged += new System.EventHandler(this.checkBoxUseIESFile_CheckedChanged);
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
        this.checkBoxColor.CheckedChanged += new System.EventHandler(this.checkBoxColor_CheckedChanged);
        // 
        // buttonColor
        // 
        resources.ApplyResources(this.buttonColor, "buttonColor");
        this.tableLayoutPanelMain.SetColumnSpan(this.buttonColor, 2);
        this.buttonColor.Name = "buttonColor";
        this.buttonColor.UseVisualStyleBackColor = true;
        this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
        // 
        // checkBoxFromFile
        // 
        resources.ApplyResources(this.checkBoxFromFile, "checkBoxFromFile");
        this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxFromFile, 4);
        this.checkBoxFromFile.Name = "checkBoxFromFile";
        this.checkBoxFromFile.ThreeState = true;
        this.checkBoxFromFile.UseVisualStyleBackColor = true;
        this.checkBoxFromFile.CheckedChanged += new System.EventHandler(this.checkBoxFromFile_CheckedChanged);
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
        this.numericUpDownWatts.ValueChanged += new System.EventHandler(this.numericUpDownWatts_ValueChanged);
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
        this.numericUpDownBeamAngle.ValueChanged += new System.EventHandler(this.numericUpDownBeamAngle_ValueChanged);
        // 
        // buttonBrowsePattern
        // 
        resources.ApplyResources(this.buttonBrowsePattern, "buttonBrowsePattern");
        this.buttonBrowsePattern.Name = "buttonBrowsePattern";
        this.buttonBrowsePattern.UseVisualStyleBackColor = true;
        this.buttonBrowsePattern.Click += new System.EventHandler(this.buttonBrowsePattern_Click);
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
        this.comboBoxPattern.SelectedIndexChanged += new System.EventHandler(this.comboBoxPattern_SelectedIndexChanged);
        // 
        // textBoxName
        // 
        resources.ApplyResources(this.textBoxName, "textBoxName");
        this.tableLayoutPanelMain.SetColumnSpan(this.textBoxName, 3);
        this.textBoxName.Name = "textBoxName";
        this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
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
        this.checkBoxVisible.CheckedChanged += new System.EventHandler(this.checkBoxVisible_CheckedChanged);
        // 
        // checkBoxOn
        // 
        resources.ApplyResources(this.checkBoxOn, "checkBoxOn");
        this.checkBoxOn.Name = "checkBoxOn";
        this.checkBoxOn.ThreeState = true;
        this.checkBoxOn.UseVisualStyleBackColor = true;
        this.checkBoxOn.CheckedChanged += new System.EventHandler(this.checkBoxOn_CheckedChanged);
        // 
        // buttonOK
        // 
        resources.ApplyResources(this.buttonOK, "buttonOK");
        this.buttonOK.Name = "buttonOK";
        this.buttonOK.UseVisualStyleBackColor = true;
        this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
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
        this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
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
        this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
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
        this.numericUpDownRotate.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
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
    /// Designer-created controls. Their layout, ranges and event wiring are set in
    /// InitializeComponent.
    /// </summary>
    private Label labelColor;
    private RMAUINumericUpDown numericUpDownRadius;
    private Label labelRadius;
    private Label labelDistribution;
    private TextBox textBoxIESFile;
    private CheckBox checkBoxUseIESFile;
    private RMAUISeparatorLabel seplIESFile;
    private CheckBox checkBoxColor;
    private Button buttonColor;
    private CheckBox checkBoxFromFile;
    private Label labelWatts;
    private RMAUINumericUpDown numericUpDownWatts;
    private RMAUINumericUpDown numericUpDownBeamAngle;
    private Button buttonBrowsePattern;
    private Label labelBeamAngle;
    private ComboBox comboBoxPattern;
    private TextBox textBoxName;
    private Label labelName;
    private CheckBox checkBoxVisible;
    private CheckBox checkBoxOn;
    private Button buttonOK;
    private Button buttonCancel;
    private Button buttonHelp;
    private Label labelChannel;
    private ComboBox comboBoxChannel;
    private TableLayoutPanel tableLayoutPanelMain;
    private TableLayoutPanel tableLayoutPanel1;
    private RMAUINumericUpDown numericUpDownRotate;
    private Label labelRotate;
    #endregion
  }
}
