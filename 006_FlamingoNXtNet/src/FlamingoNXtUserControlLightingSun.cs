using System;
using System.ComponentModel;
using System.Windows.Forms;
using MIROZO.WinForms;
using MIROZO.WinForms.RDK;
using TallaVel;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The Sun page of the lighting panel: the document's sun from a date, a time and a place (a city,
  /// a point on the map, or its latitude and longitude), with the direction of north. Its azimuth
  /// and altitude are computed from them, or typed when the angles are given manually. The sun
  /// keeps its angles in radians and its day of the year from 0; the fields show degrees and dates.
  /// </summary>
  public class FlamingoNXtUserControlLightingSun : UserControl
  {
    /// <summary>
    /// True while ResetControls fills the fields. Their change events then find no document and
    /// write nothing back to the sun.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected bool m_bSuspendControlNotify;

    public FlamingoNXtUserControlLightingSun()
    {
      InitializeComponent();
      // A sun set through the SDK is shown.
      InternalSDK.OnSunChanged += (sender, e) =>
      {
        // A sender that is not a document gives null, and ResetControls then leaves the fields as
        // they are.
        CFlamingoNXtArDoc doc = sender as CFlamingoNXtArDoc;
        ResetControls(ref doc);
      };
    }

    /// <summary>Sets the fields to the document's sun; the place fields are off while the angles are manual.</summary>
    public void ResetControls(ref CFlamingoNXtArDoc doc)
    {
      // With no document or no sun, every field keeps its current value.
      MArSun sun = (doc == null) ? null : doc.Sun;
      if (sun == null)
        return;
      m_bSuspendControlNotify = true;
      bool manual = 0 != (sun.Flags & (int)MArSun.kFlags.kSpecifyAnglesDirectly);
      radioButtonManual.Checked = manual;
      radioButtonAuto.Checked = !manual;
      int month, day;
      // sun.Date counts from 0 and the conversion counts from 1: sun.Date 0 is day 1, January 1.
      FlamingoNXtDockBarUserControlLighting.DayOfYear_To_MMDD(sun.Date + 1, out month, out day);
      // The picker keeps its own year: the sun has none.
      Date.Value = new DateTime(Date.Value.Year, month, day);
      // sun.Time is in minutes since midnight: 750 shows as 12:30. Only the time of day is used,
      // so the date part is fixed.
      Time.Value = new DateTime(2000, 1, 1, sun.Time / 60, sun.Time % 60, 0);
      DaylightTime.Checked = sun.DaylightTime;
      Util.InitNumericUpDownControl(Latitude, -90f, 90f, sun.Latitude);
      Util.InitNumericUpDownControl(Longitude, -180f, 180f, sun.Longitude);
      cityComboBox.SelectedCity = CRhRdkCity.FindNearest(sun.Latitude, sun.Longitude);
      mapCtrl.SetLocation(sun.Latitude, sun.Longitude, false);
      // One decimal place: a time zone of 5.5 shows as 5.5.
      labelTimeZoneValue.Text = sun.TimeZone.ToString("n1");
      // North runs 0 to 360 degrees, while azimuth runs -180 to 180.
      Util.InitNumericUpDownControl(North, 0f, 360f, Util.RadianToDegree(sun.North));
      Util.InitNumericUpDownControl(Azimuth, -180f, 180f, Util.RadianToDegree(sun.Azimuth));
      Util.InitNumericUpDownControl(Altitude, -90f, 90f, Util.RadianToDegree(sun.Altitude));
      // Manual angles enable azimuth and altitude and disable every place, date and time field.
      // Automatic does the reverse.
      foreach (Control control in new Control[] { labelAzimuth, Azimuth, labelAltitude, Altitude })
        control.Enabled = manual;
      foreach (Control control in new Control[] { labelCity, cityComboBox, mapCtrl, labelLatitude, Latitude, labelLongitude, Longitude,
        labelTimeZone, labelTimeZoneValue, DaylightTime, labelDate, Date, labelTime, Time })
        control.Enabled = !manual;
      m_bSuspendControlNotify = false;
    }

    /// <summary>Null while the fields are being set, so that their events write nothing back.</summary>
    private CFlamingoNXtArDoc OkayToDoSunValueChanged()
    {
      return m_bSuspendControlNotify ? null : Util.ActiveDoc();
    }

    /// <summary>
    /// A field changed: the sun takes every field (a typed place takes the time zone of the city
    /// nearest to it), then its angles are computed anew and shown.
    /// </summary>
    private void Sun_ValueChanged(object sender, EventArgs e)
    {
      // Returns null while the fields are being set, so nothing below runs then.
      CFlamingoNXtArDoc doc = OkayToDoSunValueChanged();
      MArSun sun = (doc == null) ? null : doc.Sun;
      if (sun == null)
        return;
      // A typed place moves the map and takes the map's time zone there. Picks on the map or in
      // the city box arrive through mapCtrl_PlaceChanged instead.
      if (sender == Latitude || sender == Longitude)
      {
        mapCtrl.SetLocation(decimal.ToDouble(Latitude.Value), decimal.ToDouble(Longitude.Value), true);
        sun.TimeZone = (float)mapCtrl.TimeZone;
      }
      // Only the manual-angles bit is cleared and then set again from radioButtonManual; the other
      // flag bits are kept. Both radio buttons raise this handler when the choice switches.
      int flags = sun.Flags & ~(int)MArSun.kFlags.kSpecifyAnglesDirectly;
      sun.Flags = radioButtonManual.Checked ? flags | (int)MArSun.kFlags.kSpecifyAnglesDirectly : flags;
      // Day 366 of a leap year is kept as the last day of a year of 365 days.
      sun.Date = Math.Min(365, Date.Value.DayOfYear) - 1;
      // Seconds are dropped: 12:30:45 is stored as 750.
      sun.Time = (int)Time.Value.TimeOfDay.TotalMinutes;
      sun.DaylightTime = DaylightTime.Checked;
      sun.Latitude = decimal.ToSingle(Latitude.Value);
      sun.Longitude = decimal.ToSingle(Longitude.Value);
      sun.North = Util.DegreeToRadian(decimal.ToSingle(North.Value));
      sun.Azimuth = Util.DegreeToRadian(decimal.ToSingle(Azimuth.Value));
      sun.Altitude = Util.DegreeToRadian(decimal.ToSingle(Altitude.Value));
      SunChanged(doc);
    }

    /// <summary>A city picked in the box (which moves the map) or a point picked on the map: the sun takes its place and time zone.</summary>
    private void mapCtrl_PlaceChanged(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OkayToDoSunValueChanged();
      MArSun sun = (doc == null) ? null : doc.Sun;
      if (sun == null)
        return;
      // The map gives doubles; the sun keeps floats.
      sun.Latitude = (float)mapCtrl.Latitude;
      sun.Longitude = (float)mapCtrl.Longitude;
      sun.TimeZone = (float)mapCtrl.TimeZone;
      SunChanged(doc);
    }

    private void SunChanged(CFlamingoNXtArDoc doc)
    {
      // This runs after all the sun's fields are written. The fields are refreshed last, so the
      // shown angles are the ones Init leaves.
      doc.Sun.Init();
      doc.SetRhinoDocModifiedFlag(true);
      doc.ModifiedFlags.SetLightFlags(true);
      // ResetControls sets the suspend flag, so the fields it changes do not call Sun_ValueChanged
      // again.
      ResetControls(ref doc);
    }

    #region Designer

    private RadioButton radioButtonAuto;
    private RadioButton radioButtonManual;
    private Label labelCity;
    private RhRdkCityComboBox cityComboBox;
    private CRhRdkMapCtrl mapCtrl;
    private Label labelLatitude;
    private RMAUINumericUpDown Latitude;
    private Label labelLongitude;
    private RMAUINumericUpDown Longitude;
    private Label labelTimeZone;
    private Label labelTimeZoneValue;
    private CheckBox DaylightTime;
    private Label labelDate;
    private DateTimePicker Date;
    private Label labelTime;
    private DateTimePicker Time;
    private Label labelNorth;
    private RMAUINumericUpDown North;
    private Label labelAzimuth;
    private RMAUINumericUpDown Azimuth;
    private Label labelAltitude;
    private RMAUINumericUpDown Altitude;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingSun));
      this.radioButtonAuto = new System.Windows.Forms.RadioButton();
      this.radioButtonManual = new System.Windows.Forms.RadioButton();
      this.labelCity = new System.Windows.Forms.Label();
      this.cityComboBox = new MIROZO.WinForms.RDK.RhRdkCityComboBox();
      this.mapCtrl = new MIROZO.WinForms.RDK.CRhRdkMapCtrl();
      this.labelLatitude = new System.Windows.Forms.Label();
      this.Latitude = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelLongitude = new System.Windows.Forms.Label();
      this.Longitude = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelTimeZone = new System.Windows.Forms.Label();
      this.labelTimeZoneValue = new System.Windows.Forms.Label();
      this.DaylightTime = new System.Windows.Forms.CheckBox();
      this.labelDate = new System.Windows.Forms.Label();
      this.Date = new System.Windows.Forms.DateTimePicker();
      this.labelTime = new System.Windows.Forms.Label();
      this.Time = new System.Windows.Forms.DateTimePicker();
      this.labelNorth = new System.Windows.Forms.Label();
      this.North = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelAzimuth = new System.Windows.Forms.Label();
      this.Azimuth = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelAltitude = new System.Windows.Forms.Label();
      this.Altitude = new MIROZO.WinForms.RMAUINumericUpDown();
      ((System.ComponentModel.ISupportInitialize)(this.Latitude)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.Longitude)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.North)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.Azimuth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.Altitude)).BeginInit();
      this.SuspendLayout();
      // 
      // radioButtonAuto
      // 
      resources.ApplyResources(this.radioButtonAuto, "radioButtonAuto");
      this.radioButtonAuto.Name = "radioButtonAuto";
      this.radioButtonAuto.CheckedChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // radioButtonManual
      // 
      resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
      this.radioButtonManual.Name = "radioButtonManual";
      this.radioButtonManual.CheckedChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // labelCity
      // 
      resources.ApplyResources(this.labelCity, "labelCity");
      this.labelCity.Name = "labelCity";
      // 
      // cityComboBox
      // 
      resources.ApplyResources(this.cityComboBox, "cityComboBox");
      this.cityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cityComboBox.LinkedMapControl = this.mapCtrl;
      this.cityComboBox.Name = "cityComboBox";
      // 
      // mapCtrl
      // 
      resources.ApplyResources(this.mapCtrl, "mapCtrl");
      this.mapCtrl.DayNightDisplay = true;
      this.mapCtrl.Name = "mapCtrl";
      this.mapCtrl.PlaceChanged += new System.EventHandler(this.mapCtrl_PlaceChanged);
      // 
      // labelLatitude
      // 
      resources.ApplyResources(this.labelLatitude, "labelLatitude");
      this.labelLatitude.Name = "labelLatitude";
      // 
      // Latitude
      // 
      resources.ApplyResources(this.Latitude, "Latitude");
      this.Latitude.DecimalPlaces = 2;
      this.Latitude.Name = "Latitude";
      this.Latitude.ValueChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // labelLongitude
      // 
      resources.ApplyResources(this.labelLongitude, "labelLongitude");
      this.labelLongitude.Name = "labelLongitude";
      // 
      // Longitude
      // 
      resources.ApplyResources(this.Longitude, "Longitude");
      this.Longitude.DecimalPlaces = 2;
      this.Longitude.Name = "Longitude";
      this.Longitude.ValueChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // labelTimeZone
      // 
      resources.ApplyResources(this.labelTimeZone, "labelTimeZone");
      this.labelTimeZone.Name = "labelTimeZone";
      // 
      // labelTimeZoneValue
      // 
      resources.ApplyResources(this.labelTimeZoneValue, "labelTimeZoneValue");
      this.labelTimeZoneValue.Name = "labelTimeZoneValue";
      // 
      // DaylightTime
      // 
      resources.ApplyResources(this.DaylightTime, "DaylightTime");
      this.DaylightTime.Name = "DaylightTime";
      this.DaylightTime.CheckedChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // labelDate
      // 
      resources.ApplyResources(this.labelDate, "labelDate");
      this.labelDate.Name = "labelDate";
      // 
      // Date
      // 
      resources.ApplyResources(this.Date, "Date");
      this.Date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.Date.Name = "Date";
      this.Date.ValueChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // labelTime
      // 
      resources.ApplyResources(this.labelTime, "labelTime");
      this.labelTime.Name = "labelTime";
      // 
      // Time
      // 
      resources.ApplyResources(this.Time, "Time");
      this.Time.Format = System.Windows.Forms.DateTimePickerFormat.Time;
      this.Time.Name = "Time";
      this.Time.ShowUpDown = true;
      this.Time.ValueChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // labelNorth
      // 
      resources.ApplyResources(this.labelNorth, "labelNorth");
      this.labelNorth.Name = "labelNorth";
      // 
      // North
      // 
      resources.ApplyResources(this.North, "North");
      this.North.DecimalPlaces = 1;
      this.North.Name = "North";
      this.North.ValueChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // labelAzimuth
      // 
      resources.ApplyResources(this.labelAzimuth, "labelAzimuth");
      this.labelAzimuth.Name = "labelAzimuth";
      // 
      // Azimuth
      // 
      resources.ApplyResources(this.Azimuth, "Azimuth");
      this.Azimuth.DecimalPlaces = 2;
      this.Azimuth.Name = "Azimuth";
      this.Azimuth.ValueChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // labelAltitude
      // 
      resources.ApplyResources(this.labelAltitude, "labelAltitude");
      this.labelAltitude.Name = "labelAltitude";
      // 
      // Altitude
      // 
      resources.ApplyResources(this.Altitude, "Altitude");
      this.Altitude.DecimalPlaces = 2;
      this.Altitude.Name = "Altitude";
      this.Altitude.ValueChanged += new System.EventHandler(this.Sun_ValueChanged);
      // 
      // FlamingoNXtUserControlLightingSun
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.radioButtonAuto);
      this.Controls.Add(this.radioButtonManual);
      this.Controls.Add(this.labelCity);
      this.Controls.Add(this.cityComboBox);
      this.Controls.Add(this.mapCtrl);
      this.Controls.Add(this.labelLatitude);
      this.Controls.Add(this.Latitude);
      this.Controls.Add(this.labelLongitude);
      this.Controls.Add(this.Longitude);
      this.Controls.Add(this.labelTimeZone);
      this.Controls.Add(this.labelTimeZoneValue);
      this.Controls.Add(this.DaylightTime);
      this.Controls.Add(this.labelDate);
      this.Controls.Add(this.Date);
      this.Controls.Add(this.labelTime);
      this.Controls.Add(this.Time);
      this.Controls.Add(this.labelNorth);
      this.Controls.Add(this.North);
      this.Controls.Add(this.labelAzimuth);
      this.Controls.Add(this.Azimuth);
      this.Controls.Add(this.labelAltitude);
      this.Controls.Add(this.Altitude);
      this.Name = "FlamingoNXtUserControlLightingSun";
      ((System.ComponentModel.ISupportInitialize)(this.Latitude)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.Longitude)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.North)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.Azimuth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.Altitude)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion Designer
  }
}
