using System;
using System.Drawing;
using System.Windows.Forms;
using MIROZO.WinForms;
using MIROZO.WinForms.RDK;

namespace MIROZO.WinForms.Example
{
  /// <summary>
  /// One form with the controls the plug-in uses, each set to a value and wired the way the
  /// plug-in's panels and editors wire it; the line at the bottom shows the last change.
  /// </summary>
  static class Program
  {
    /// <summary>
    /// Shows the last change, by way of Show. It is set in BuildForm before any handler can run.
    /// </summary>
    static Label m_Status;
    /// <summary>
    /// True while the map pushes its place into the latitude and longitude fields, so synch does
    /// not move the map back.
    /// </summary>
    static bool m_bSuspend;

    /// <summary>
    /// Windows Forms needs a single-threaded apartment for clipboard, drag and drop and the common
    /// dialogs.
    /// </summary>
    [STAThread]
    static void Main()
    {
      // Must come before any control is created.
      Application.EnableVisualStyles();
      Application.Run(BuildForm());
    }

    static Form BuildForm()
    {
      Form form = new Form { Text = "MIROZO.WinForms example", ClientSize = new Size(1000, 680) };
      FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
      m_Status = new Label { Dock = DockStyle.Bottom, Height = 24, Text = "Ready" };
      form.Controls.Add(flow);
      form.Controls.Add(m_Status);

      // Sun azimuth and altitude dials with their numeric buddies (lighting panel).
      AzDisplayButton azimuth = new AzDisplayButton { Size = new Size(90, 90), DrawArrow = true };
      RMAUINumericUpDown azimuthBuddy = new RMAUINumericUpDown { DecimalPlaces = 1 };
      // Buddy and handler are wired before the value is set, so the starting 135 travels the same
      // way as an edit.
      azimuth.SetBuddy(azimuthBuddy);
      azimuth.ViewStart = -0.4f;
      azimuth.ViewEnd = 0.4f;
      // The dial keeps radians; the status line shows degrees.
      azimuth.AzimuthChanged += (s, e) => Show("Azimuth {0:0.0} deg", RMAUI_Util.RadianToDegree(azimuth.Azimuth));
      azimuthBuddy.Value = 135;
      AltitudeDisplayButton altitude = new AltitudeDisplayButton { Size = new Size(90, 90) };
      RMAUINumericUpDown altitudeBuddy = new RMAUINumericUpDown { DecimalPlaces = 1 };
      altitude.SetBuddy(altitudeBuddy);
      altitude.AltitudeChanged += (s, e) => Show("Altitude {0:0.0} deg", RMAUI_Util.RadianToDegree(altitude.Altitude));
      altitudeBuddy.Value = 30;
      flow.Controls.Add(Cell("Sun azimuth and altitude", 230, azimuth, azimuthBuddy, altitude, altitudeBuddy));

      // Background image: azimuth with a width angle, and a vertical cone of vision.
      ImageWidthButton width = new ImageWidthButton { Size = new Size(100, 100), FlagSize = 5 };
      RMAUINumericUpDown widthAzimuth = new RMAUINumericUpDown();
      RMAUINumericUpDown widthAngle = new RMAUINumericUpDown();
      width.NumericUpDownAzimuthBuddy = widthAzimuth;
      width.NumericUpDownWidthAngleBuddy = widthAngle;
      width.WidthAngleChanged += (s, e) => Show("Width angle {0:0.0} deg", RMAUI_Util.RadianToDegree(width.WidthAngle));
      widthAzimuth.Value = 20;
      widthAngle.Value = 90;
      RMAUIConeOfVision cone = new RMAUIConeOfVision { Size = new Size(100, 100) };
      RMAUINumericUpDown coneTop = new RMAUINumericUpDown();
      RMAUINumericUpDown coneBottom = new RMAUINumericUpDown();
      // The limits come first, so the values 20 and -10 assigned below fall within them.
      coneTop.Minimum = coneBottom.Minimum = -45;
      coneTop.Maximum = coneBottom.Maximum = 45;
      cone.TopBuddy = coneTop;
      cone.BottomBuddy = coneBottom;
      coneTop.Value = 20;
      coneBottom.Value = -10;
      flow.Controls.Add(Cell("Image width and cone of vision", 250, width, widthAzimuth, widthAngle, cone, coneTop, coneBottom));

      // Background gradient angles with one buddy each.
      RMAUIColorGradientAnglesButton gradient = new RMAUIColorGradientAnglesButton { Size = new Size(100, 100) };
      RMAUINumericUpDown top = new RMAUINumericUpDown(), middle = new RMAUINumericUpDown(), bottom = new RMAUINumericUpDown();
      gradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kTopAngle, top);
      gradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kMidAngle, middle);
      gradient.SetAngleBuddy(RMAUIColorGradientAnglesButton.kWhichAngle.kBottomAngle, bottom);
      // One handler serves all three angles; which tells them apart.
      gradient.AngleChanged += (s, e, which) => Show("Gradient angle {0} is {1:0.0} deg", which, RMAUI_Util.RadianToDegree(gradient.Angle(which)));
      top.Value = 60;
      middle.Value = 10;
      bottom.Value = -40;
      flow.Controls.Add(Cell("Gradient angles", 200, gradient, top, middle, bottom));

      // Material colour.
      RMAUIColorControl color = new RMAUIColorControl();
      color.SetRGB(0.9, 0.5, 0.1);
      color.ColorControlColorChanged += (s, e) => Show("Colour R {0:0.00} G {1:0.00} B {2:0.00}", e.R, e.G, e.B);
      flow.Controls.Add(Cell("Colour", 310, color));

      // Background bitmap placed in the scene rectangle.
      RMAUIBackgroundImageUserControl place = new RMAUIBackgroundImageUserControl { Size = new Size(200, 130), BackColor = Color.White };
      place.BitmapToPlace = SampleBitmap();
      place.XScale = 0.6f;
      place.YScale = 0.6f;
      // done marks the event that ends a drag, and the status line then adds "(done)".
      place.ImageDragging += (sender, done, newValue, oldValue) => Show("Image offset {0:0.00}, {1:0.00}{2}", newValue.XOffset, newValue.YOffset, done ? " (done)" : "");
      flow.Controls.Add(Cell("Background image", 220, place));

      // Light list edited in place.
      flow.Controls.Add(Cell("Lights", 330, LightList()));

      // Sun location: latitude/longitude, nearest city and the map kept in step.
      RMAUINumericUpDown latitude = new RMAUINumericUpDown { DecimalPlaces = 2, Minimum = -90, Maximum = 90 };
      RMAUINumericUpDown longitude = new RMAUINumericUpDown { DecimalPlaces = 2, Minimum = -180, Maximum = 180 };
      CRhRdkMapCtrl map = new CRhRdkMapCtrl { Size = new Size(300, 150), DayNightDisplay = true };
      RhRdkCityComboBox city = new RhRdkCityComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300, LinkedMapControl = map, Sorted = true };
      // Typed coordinates pick the nearest city and move the map.
      EventHandler synch = (s, e) =>
      {
        if (m_bSuspend)
          return;
        double lat = decimal.ToDouble(latitude.Value), lon = decimal.ToDouble(longitude.Value);
        city.SelectedCity = CRhRdkCity.FindNearest(lat, lon);
        map.SetLocation(lat, lon, true);
        Show("Location {0:0.00}, {1:0.00}, time zone {2}", lat, lon, map.TimeZone);
      };
      latitude.ValueChanged += synch;
      longitude.ValueChanged += synch;
      // Both fields are written while suspended. Otherwise the latitude write would run synch with
      // the old longitude and move the map and city to a mixed place.
      map.PlaceChanged += (s, e) =>
      {
        m_bSuspend = true;
        latitude.Value = RMAUI_Util.ClampDecimal(map.Latitude);
        longitude.Value = RMAUI_Util.ClampDecimal(map.Longitude);
        city.SelectedCity = CRhRdkCity.FindNearest(map.Latitude, map.Longitude);
        m_bSuspend = false;
        Show("Place {0:0.00}, {1:0.00}, time zone {2}", map.Latitude, map.Longitude, map.TimeZone);
      };
      // Each assignment runs synch, so the map moves twice. The second move, to 48.88, 2.43, is
      // the one that stays.
      latitude.Value = 48.88m;
      longitude.Value = 2.43m;
      flow.Controls.Add(Cell("Location", 320, latitude, longitude, city, map));

      // Small pieces: lock, expand button, a track bar that reports once a drag ends.
      LockCheckBox lockBox = new LockCheckBox { Size = new Size(32, 32), Checked = true };
      lockBox.CheckedChanged += (s, e) => Show("Lock {0}", lockBox.Checked ? "on" : "off");
      ExpandPanelButton expand = new ExpandPanelButton { Text = "File browser", Size = new Size(140, 24), Expanded = true };
      // The click handler is what flips Expanded here.
      expand.Click += (s, e) => expand.Expanded = !expand.Expanded;
      TrackBar track = new TrackBar { Maximum = 100, TickFrequency = 10, Value = 40, Width = 150 };
      RAMUITrackBarOnUpdateComponent trackUpdate = new RAMUITrackBarOnUpdateComponent(new System.ComponentModel.Container()) { TrackBar = track };
      trackUpdate.TrackBarValueChanged += (s, e) => Show("Track bar {0}", track.Value);
      flow.Controls.Add(Cell("Lock, expand, track bar", 180, lockBox, expand, track));
      return form;
    }

    /// <summary>
    /// A titled block: a separator label and the controls below it, left to right.
    /// </summary>
    static Control Cell(string title, int width, params Control[] controls)
    {
      // A maximum height of 0 leaves the height free. The fixed width makes the controls wrap into
      // rows, and AutoSize grows the cell to fit them.
      FlowLayoutPanel cell = new FlowLayoutPanel { Width = width, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, MaximumSize = new Size(width, 0), Margin = new Padding(6) };
      // 6 less than the cell, to fit inside it.
      cell.Controls.Add(new RMAUISeparatorLabel { Text = title, AutoSize = false, Width = width - 6, AutoSizeMinimumWidth = true });
      cell.Controls.AddRange(controls);
      return cell;
    }

    /// <summary>
    /// The light list of the lighting panel: a click on a cell opens the editor for its column.
    /// </summary>
    static Control LightList()
    {
      RMAUIGridListView list = new RMAUIGridListView { Size = new Size(320, 110) };
      list.Columns.Add("Light", 120);
      list.Columns.Add("Strength", 90);
      list.Columns.Add("Channel", 90);
      list.Items.Add(new ListViewItem(new[] { "Sun", "1", "Channel 1" }));
      list.Items.Add(new ListViewItem(new[] { "Spot 1", "250", "Channel 2" }));
      list.Items.Add(new ListViewItem(new[] { "Point 2", "60", "Channel 1" }));
      list.GridList_EditComboBox.Items.AddRange(new object[] { "Channel 1", "Channel 2", "Channel 3" });
      // Column 1 edits with the numeric field and column 2 with the combo box. Column 0, or any
      // other column, uses the text box.
      list.GridList_SubItemClicked += (s, e) =>
      {
        Control editor = list.GridList_EditTextBox;
        if (e.SubItem == 1)
          editor = list.GridList_EditNumericUpDown;
        else if (e.SubItem == 2)
          editor = list.GridList_EditComboBox;
        list.GridList_StartEditing(editor, e.Item, e.SubItem);
      };
      list.GridList_SubItemEndEditing += (s, e) => Show("{0}: column {1} is '{2}'", e.Item.Text, e.SubItem, e.DisplayText);
      return list;
    }

    static Bitmap SampleBitmap()
    {
      // 120×80, filled top to bottom from sky blue to sea green (a 90° gradient runs down).
      Bitmap bitmap = new Bitmap(120, 80);
      using (Graphics g = Graphics.FromImage(bitmap))
      using (Brush sky = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, 120, 80), Color.SkyBlue, Color.SeaGreen, 90f))
        g.FillRectangle(sky, 0, 0, 120, 80);
      return bitmap;
    }

    static void Show(string format, params object[] args)
    {
      m_Status.Text = string.Format(format, args);
    }
  }
}
