using System;
using System.Drawing;
using System.Windows.Forms;
using MIROZO.WinForms;
using MIROZO.WinForms.RDK;
using Xunit;

namespace Flamingo.Tests.WinForms
{
  public class WinFormsTests
  {
    const double Tol = 1e-4;

    static double Deg(double radians)
    {
      return radians * 180.0 / Math.PI;
    }

    [Fact]
    public void AzimuthTypedInBuddyMovesTheDial()
    {
      var dial = new AzDisplayButton();
      var buddy = new RMAUINumericUpDown();
      int changes = 0;
      dial.SetBuddy(buddy);
      dial.AzimuthChanged += (s, e) => changes++;

      buddy.Value = 90;
      Assert.Equal(90.0, Deg(dial.Azimuth), 3);
      Assert.Equal(1, changes);

      dial.Azimuth = (float)(-Math.PI / 4);
      Assert.Equal(-45m, Math.Round(buddy.Value, 3));
      Assert.Equal(1, changes);
    }

    [Fact]
    public void ConeAngleTypedInOneBuddyPullsTheOtherBuddyAlong()
    {
      var cone = new RMAUIConeOfVision();
      var top = new NumericUpDown { Minimum = -45, Maximum = 45 };
      var bottom = new NumericUpDown { Minimum = -45, Maximum = 45 };
      cone.TopBuddy = top;
      cone.BottomBuddy = bottom;

      bottom.Value = 30;
      top.Value = 10;
      Assert.Equal(10m, Math.Round(bottom.Value, 3));
      bottom.Value = 20;
      Assert.Equal(20m, Math.Round(top.Value, 3));
    }

    [Fact]
    public void ColourSetByRgbReadsBackAsHsvAndBack()
    {
      var control = new RMAUIColorControl();
      RMAUIColorControl.ColorControlEventArgs args = null;
      control.ColorControlColorChanged += (s, e) => args = e;
      // red, green and blue largest in turn, and a grey (no hue): hue in degrees, saturation, value
      var cases = new[]
      {
        new[] { 1.0, 0.5, 0.0, 30.0, 1.0, 1.0 },
        new[] { 0.2, 0.8, 0.4, 140.0, 0.75, 0.8 },
        new[] { 0.5, 0.25, 1.0, 260.0, 0.75, 1.0 },
        new[] { 0.4, 0.4, 0.4, 0.0, 0.0, 0.4 },
      };
      foreach (var c in cases)
      {
        control.SetRGB(c[0], c[1], c[2]);
        Assert.Equal(c[3], Deg(args.Hue), 3);
        Assert.Equal(c[4], args.Sat, 4);
        Assert.Equal(c[5], args.Val, 4);
        double r, g, b;
        control.GetRGB(out r, out g, out b);
        Assert.Equal(c[0], r, 4);
        Assert.Equal(c[1], g, 4);
        Assert.Equal(c[2], b, 4);
      }
    }

    class ClickableList : RMAUIGridListView
    {
      public void ClickAt(Point p)
      {
        OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
      }
    }

    static ClickableList LightList(Form form)
    {
      var list = new ClickableList { Size = new Size(300, 120) };
      list.Columns.Add("Light", 100);
      list.Columns.Add("Strength", 100);
      list.Items.Add(new ListViewItem(new[] { "Sun", "1" }));
      list.Items.Add(new ListViewItem(new[] { "Spot", "250" }));
      form.Controls.Add(list);
      form.Show();
      return list;
    }

    [Fact]
    public void GridListSubItemIsEditedInPlace()
    {
      using (var form = new Form())
      {
        var list = LightList(form);
        list.GridList_SubItemClicked += (s, e) => list.GridList_StartEditing(list.GridList_EditTextBox, e.Item, e.SubItem);
        string stored = null;
        list.GridList_SubItemEndEditing += (s, e) => stored = e.DisplayText;

        Rectangle cell = list.GridList_GetSubItemBounds(list.Items[1], 1);
        list.ClickAt(new Point(cell.Left + 5, cell.Top + cell.Height / 2));
        Assert.True(list.GridList_EditTextBox.Visible);
        Assert.Equal("250", list.GridList_EditTextBox.Text);

        list.GridList_EditTextBox.Text = "300";
        list.GridList_EndEditing(true);
        Assert.Equal("300", stored);
        Assert.Equal("300", list.Items[1].SubItems[1].Text);
        Assert.False(list.GridList_EditTextBox.Visible);
      }
    }

    [Fact]
    public void GridListEditIsVetoedOrDiscarded()
    {
      using (var form = new Form())
      {
        var list = LightList(form);
        // A Begin handler that cancels keeps the editor hidden.
        bool veto = true;
        list.GridList_SubItemBeginEditing += (s, e) => e.Cancel = veto;
        list.GridList_StartEditing(list.GridList_EditTextBox, list.Items[0], 1);
        Assert.False(list.GridList_EditTextBox.Visible);

        // Escape discards the typed text.
        veto = false;
        list.GridList_StartEditing(list.GridList_EditTextBox, list.Items[0], 1);
        list.GridList_EditTextBox.Text = "7";
        list.GridList_EndEditing(false);
        Assert.Equal("1", list.Items[0].SubItems[1].Text);
      }
    }

    [Fact]
    public void NearestCityIsFoundForLatitudeLongitude()
    {
      var map = new CRhRdkMapCtrl();
      var cities = new RhRdkCityComboBox { LinkedMapControl = map };
      bool moved = false;
      map.PlaceChanged += (s, e) => moved = true;

      cities.SelectedCity = CRhRdkCity.FindNearest(48.85, 2.35);
      map.SetLocation(48.85, 2.35, true);
      Assert.Equal("Paris, France", cities.SelectedCity.Name);
      Assert.Equal(1.0, map.TimeZone);
      Assert.False(moved);
    }

    class PickingCityBox : RhRdkCityComboBox
    {
      public void Pick(string name)
      {
        SelectedIndex = FindStringExact(name);
        OnSelectionChangeCommitted(EventArgs.Empty);
      }
    }

    class ClickableMap : CRhRdkMapCtrl
    {
      public void Click(int x, int y)
      {
        OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
      }
    }

    [Fact]
    public void UserPlaceOnMapOrCityBoxIsReported()
    {
      var map = new ClickableMap { Size = new Size(360, 180) };
      var cities = new PickingCityBox { LinkedMapControl = map };
      int reports = 0;
      map.PlaceChanged += (s, e) => reports++;

      cities.Pick("Sydney, Australia");
      Assert.Equal(1, reports);
      Assert.Equal(-33.8898, map.Latitude, 4);
      Assert.Equal(151.0282, map.Longitude, 4);
      Assert.Equal(10.0, map.TimeZone);

      // x runs over longitude -180..180, y over latitude 90..-90: (90, 45) is 45 N, 90 W.
      map.Click(90, 45);
      Assert.Equal(2, reports);
      Assert.Equal(45.0, map.Latitude, 6);
      Assert.Equal(-90.0, map.Longitude, 6);
      Assert.Equal(CRhRdkCity.FindNearest(45.0, -90.0).TimeZone, map.TimeZone);
    }

    class DraggableWidth : ImageWidthButton
    {
      public void Drag(Point from, Point to)
      {
        OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
        OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
        OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
      }
    }

    [Fact]
    public void DraggingAWidthFlagWidensTheAngleAndTurnsTheAzimuth()
    {
      // 100 x 100 with flag size 5: the circle has radius 40 around (50, 50). Azimuth 0 points up
      // and a 90 degree width puts the flags 45 degrees either side of it.
      Func<DraggableWidth> make = () =>
      {
        var w = new DraggableWidth { Size = new Size(100, 100), FlagSize = 5 };
        w.Azimuth = 0f;
        w.WidthAngle = (float)(Math.PI / 2);
        return w;
      };
      // The start flag (upper right) dragged to the right of the centre: the wedge now spans
      // 135 degrees, halved by an azimuth 22.5 degrees to the right (negative with the Y axis as base).
      var right = make();
      right.Drag(new Point(82, 20), new Point(90, 50));
      Assert.Equal(135.0, Deg(right.WidthAngle), 2);
      Assert.Equal(-22.5, Deg(right.Azimuth), 2);

      var left = make();
      left.Drag(new Point(18, 20), new Point(10, 50));
      Assert.Equal(135.0, Deg(left.WidthAngle), 2);
      Assert.Equal(22.5, Deg(left.Azimuth), 2);
    }

    class DraggableImage : RMAUIBackgroundImageUserControl
    {
      public void Drag(Point from, Point to)
      {
        OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
        OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
        OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
      }
    }

    [Fact]
    public void DraggingTheImagesBottomOrTopEdgeMovesOnlyThatEdge()
    {
      // 301 x 151: the scene, and the image at its default place and scale, span x 100-200, y 50-100.
      var bottom = new DraggableImage { Size = new Size(301, 151) };
      bottom.Drag(new Point(150, 100), new Point(150, 120));
      Assert.Equal(50.0, bottom.ImageRectangle.Top, 3);
      Assert.Equal(120.0, bottom.ImageRectangle.Bottom, 3);

      var top = new DraggableImage { Size = new Size(301, 151) };
      top.Drag(new Point(150, 50), new Point(150, 40));
      Assert.Equal(40.0, top.ImageRectangle.Top, 3);
      Assert.Equal(100.0, top.ImageRectangle.Bottom, 3);
    }

    class DraggableCone : RMAUIConeOfVision
    {
      public Rectangle Triangle { get { return m_rectTriangle; } }
      public int Middle { get { return m_Middle; } }
      public int TopFlag { get { return m_TopEdge; } }
      public void Drag(Point from, Point to)
      {
        OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
        OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
        OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
      }
    }

    [Fact]
    public void DraggingTheConesTopFlagLeavesItUnderTheCursor()
    {
      // Half way up the triangle's left side, seen from the apex at atan(1/2), 26.57 degrees.
      var cone = new DraggableCone { Size = new Size(100, 180) };
      Rectangle t = cone.Triangle;
      var to = new Point(t.Left, cone.Middle - t.Width / 2);
      cone.Drag(new Point(t.Left - 2, cone.TopFlag - 1), to);
      Assert.Equal(Deg(Math.Atan2(cone.Middle - to.Y, t.Width)), Deg(cone.TopAngle), 3);
      Assert.InRange(cone.TopFlag, to.Y - 1, to.Y + 1);
    }

    [Fact]
    public void SunPositionForPlaceAndTime()
    {
      // Paris, 21 June 2018 at noon local time (UTC+1 zone, no daylight saving).
      var sun = new CRhRdkSunEngine();
      sun.SetLatitude(48.85);
      sun.SetLongitude(2.35);
      sun.SetTimeZoneHours(1.0);
      sun.SetLocalDateTime(2018, 6, 21, 12.0);
      Assert.Equal(62.6, sun.Altitude, 1);
      Assert.Equal(153.2, sun.Azimuth, 1);
      // The fast path leaves out the equation of centre: close, not equal.
      Assert.InRange(sun.FastAltitude - sun.Altitude, -0.5, 0.5);

      // Daylight saving moves the same clock time one hour earlier in universal time.
      sun.SetDaylightSaving(true, 60);
      Assert.True(sun.Altitude < 62.6 - 5.0);
    }

    class RelayingDropDown : DropDownControlComponent
    {
      public RelayingDropDown(Control control) : base(control) { }
      public void HostUnsubscribes(Control control) { DropDownControlComponentHost_UsubscribeToControlEvents(control); }
    }

    [Fact]
    public void DropDownRelaysTheHostsUnsubscribeAndDisposesTheHostedControl()
    {
      var box = new TextBox();
      var drop = new RelayingDropDown(box);
      string told = null;
      drop.SubscribeToControlEvents += c => told = "subscribe";
      drop.UsubscribeToControlEvents += c => told = "unsubscribe";
      // Mono's host never unsubscribes by itself, so the relay is called as the host's override calls it.
      drop.HostUnsubscribes(box);
      Assert.Equal("unsubscribe", told);

      // A control that has made its window, as one shown in the dropdown has.
      box.CreateControl();
      drop.Dispose();
      Assert.True(box.IsDisposed);
    }

    class DraggableTrackBar : TrackBar
    {
      public void Press(bool down)
      {
        var e = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
        if (down)
          OnMouseDown(e);
        else
          OnMouseUp(e);
      }
    }

    [Fact]
    public void TrackBarReportsOnceWhenADragEnds()
    {
      var track = new DraggableTrackBar { Maximum = 100 };
      var update = new RAMUITrackBarOnUpdateComponent(new System.ComponentModel.Container()) { TrackBar = track };
      int reports = 0;
      update.TrackBarValueChanged += (s, e) => reports++;

      track.Press(true);
      track.Value = 10;
      track.Value = 20;
      Assert.Equal(0, reports);
      track.Press(false);
      Assert.Equal(1, reports);

      track.Value = 30;
      Assert.Equal(2, reports);
    }
  }
}
