using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Flamingo.Geometry;
using Flamingo.Windows.Legacy;
using MIROZO.WinForms;
using MIROZO.WinForms.RDK;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using Xunit;

namespace Flamingo.Tests.Plugin
{
  /// <summary>
  /// The lighting dock panel as the plug-in makes it, opened through the host stand-in.
  /// </summary>
  public class LightingPanelTests
  {
    static void WithPanel(Action<FlamingoNXtDockBarUserControlLighting> test)
    {
      LoadedPlugIn.Load();
      Guid id = typeof(FlamingoNXtDockBarUserControlLighting).GUID;
      Panels.OpenPanel(id);
      try
      {
        Application.DoEvents();
        test((FlamingoNXtDockBarUserControlLighting)Panels.GetPanel(id, 0));
      }
      finally
      {
        Panels.ClosePanel(id);
      }
    }

    [Fact]
    public void CityPickedWithTheKeyboardSetsTheSunToItsPlace()
    {
      WithPanel(panel =>
      {
        FlamingoDoc doc = panel.ActiveDoc;
        doc.Sun.Enabled = true;
        doc.Sun.SpecifyAngles = false;
        doc.Sun.Latitude = 0;
        doc.Sun.Longitude = 0;
        doc.Sun.TimeZone = 0;
        var cities = (RhRdkCityComboBox)panel.Controls.Find("cityComboBox", true).Single();
        cities.SelectedIndex = cities.FindStringExact("Paris, France") - 1;

        // The Down key, as the box gets it from the keyboard.
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cities, new object[] { new KeyEventArgs(Keys.Down) });

        Assert.Equal("Paris, France", cities.SelectedCity.Name);
        Assert.Equal(48.88, doc.Sun.Latitude, 2);
        Assert.Equal(2.43, doc.Sun.Longitude, 2);
        Assert.Equal(1.0, doc.Sun.TimeZone);
      });
    }

    [Fact]
    public void SunOfAnotherDocumentLeavesThePanelsSunAlone()
    {
      WithPanel(panel =>
      {
        // A new document becomes the panel's; a change to the first one's sun leaves its sun as it was.
        FlamingoDoc other = panel.ActiveDoc;
        FlamingoDoc doc = FlamingoDoc.FromRhinoDoc(RhinoDoc.Create(null));
        Assert.Equal(doc.Id, panel.ActiveDoc.Id);
        float latitude = doc.Sun.Latitude;
        other.Sun.Latitude = latitude + 10;
        Assert.Equal(latitude, doc.Sun.Latitude);
      });
    }

    [Fact]
    public void DisposedPanelIsLeftByTheStaticEvents()
    {
      FlamingoNXtDockBarUserControlLighting disposed = null;
      WithPanel(panel => disposed = panel);
      disposed.FindForm().Dispose();
      foreach (Type type in new[] { typeof(Flamingo.DocObjects.Sun), typeof(FlamingoDoc), typeof(RhinoDoc), typeof(FlamingoUserData), typeof(FlamingonXtPlugIn) })
        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
          var handlers = field.GetValue(null) as Delegate;
          if (handlers != null)
            Assert.DoesNotContain(handlers.GetInvocationList(), handler => handler.Target == disposed);
        }
    }

    [Fact]
    public void PresetMenuAppliesTheLightingItNamesAndLightMenuSwitchesEverySelectedLight()
    {
      // Two tagged boxes and a light in a new document before the panel is first shown (its window made anew):
      // the Lights page lists each once.
      LoadedPlugIn.Load();
      RhinoDoc rhinoDoc = RhinoDoc.Create(null);
      foreach (int x in new[] { 0, 10 })
      {
        var data = new FlamingoLightUserData();
        using (FlamingoLight light = FlamingoLight.CreateFlamingoLight(FlamingoLightType.Point))
        {
          light.Name = "lamp" + x;
          data.SetFlamingoLight(light);
        }
        data.AttachTo(rhinoDoc.Objects.Find(rhinoDoc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(new Point3d(x, 0, 0), new Point3d(x + 1, 1, 1)), 1, 1, 1))));
      }
      rhinoDoc.Lights.Add(new Light { Location = new Point3d(0, 0, 10), Name = "before" });
      (Panels.GetPanel(typeof(FlamingoNXtDockBarUserControlLighting).GUID, 0) as Control)?.FindForm().Dispose();
      WithPanel(panel =>
      {
        var list = (ListView)panel.Controls.Find("LightList", true).Single();
        ((TabControl)list.Parent.Parent).SelectedTab = (TabPage)list.Parent;
        Assert.Equal(new[] { "before", "lamp0", "lamp10" }, list.Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text).OrderBy(name => name));

        // The two tagged lights selected in the light list: On in its menu switches both off, then on, and both stay selected.
        foreach (ListViewItem item in list.Items)
          item.Selected = item.SubItems[1].Text.StartsWith("lamp");
        foreach (int on in new[] { 0, 1 })
        {
          panel.UpdateLightListContextMenuItems();
          list.ContextMenuStrip.Items["contextMenuItemOn"].PerformClick();
          Assert.Equal(new[] { on, on }, list.SelectedItems.Cast<ListViewItem>().Select(item => item.ImageIndex));
        }

        // The light edit form on the two tagged lights shows brightness from file as they hold it (off); checked, with
        // a radius and an IES rotation, OK gives both lights all three.
        Guid[] lamps = rhinoDoc.Objects.GetObjectList(new ObjectEnumeratorSettings()).Where(o => o.ObjectType == ObjectType.Mesh).Select(o => o.Id).ToArray();
        Type formType = typeof(FlamingoNXtDockBarUserControlLighting).Assembly.GetType("Flamingo.Windows.Legacy.FlamingoNXtLightEditForm");
        using (var form = (Form)Activator.CreateInstance(formType, rhinoDoc, lamps))
        {
          var fromFile = (CheckBox)form.Controls.Find("checkBoxFromFile", true).Single();
          Assert.False(fromFile.Checked);
          fromFile.Checked = true;
          ((NumericUpDown)form.Controls.Find("numericUpDownRadius", true).Single()).Value = 0.5m;
          ((NumericUpDown)form.Controls.Find("numericUpDownRotate", true).Single()).Value = 30;
          formType.GetMethod("ButtonOkClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
        }
        foreach (Guid id in lamps)
        {
          FlamingoLightUserData data = FlamingoLightUserData.GetFlamingoUserData(rhinoDoc.Objects.Find(id));
          Assert.Equal(0.5f, data.Radius);
          Assert.Equal(30, data.RotateXAxis);
          using (FlamingoLight light = data.GetFlamingoLight())
            Assert.True(light.BrightnessFromFile);
        }

        // A light-table spot carrying Flamingo light data (as the light edit form leaves it): a double-click on its
        // On cell (the grid's cell lookup, as its double-click runs it) switches the data, the light and the icon.
        var spot = new Light { LightStyle = LightStyle.WorldSpot, Location = new Point3d(20, 0, 10), Name = "spot" };
        Guid spotId = rhinoDoc.Lights[rhinoDoc.Lights.Add(spot)].Id;
        var spotData = new FlamingoLightUserData();
        spotData.SetFlamingoLight(FlamingoLight.CreateFlamingoLight(spot));
        spotData.AttachTo(rhinoDoc.Lights[rhinoDoc.Lights.Find(spotId, true)]);
        foreach (bool on in new[] { false, true })
        {
          ListViewItem spotItem = list.Items.Cast<ListViewItem>().Single(item => item.SubItems[1].Text == "spot");
          Rectangle cell = ((RMAUIGridListView)list).GridList_GetSubItemBounds(spotItem, 0);
          typeof(RMAUIGridListView).GetMethod("GridList_EditSubitemAt", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { new System.Drawing.Point(cell.Left + 5, cell.Top + cell.Height / 2) });
          LightObject spotObject = rhinoDoc.Lights[rhinoDoc.Lights.Find(spotId, true)];
          using (FlamingoLight light = FlamingoLightUserData.GetFlamingoUserData(spotObject).GetFlamingoLight())
            Assert.Equal(on, light.On);
          Assert.Equal(on, spotObject.LightGeometry.IsEnabled);
          Assert.Equal(on ? 1 : 0, spotItem.ImageIndex);
        }

        FlamingoDoc doc = panel.ActiveDoc;
        var presets = (ToolStripDropDownButton)((ToolStrip)panel.Controls.Find("toolStrip1", true).Single()).Items["toolStripDropDownButtonPresets"];

        presets.DropDownItems["studioLightingToolStripMenuItem"].PerformClick();
        Assert.False(doc.Sun.Enabled);
        Assert.False(doc.Properties.Sky.On);
        Assert.Equal(FlamingoAmbientLightType.Studio, doc.Properties.AmbientLightType);

        presets.DropDownItems["exteriorDaylightToolStripMenuItem"].PerformClick();
        Assert.Equal(FlamingoLightingPresets.Exterior, doc.Properties.LightingPresets);
        Assert.True(doc.Sun.Enabled);
        Assert.True(doc.Properties.Sky.On);
        Assert.Equal(FlamingoSkyType.Automatic, doc.Properties.Sky.SkyType);
        Assert.Equal(FlamingoAmbientLightType.Exterior, doc.Properties.AmbientLightType);
        Assert.Equal("Exterior daylight", presets.Text);

        // A bitmap sky whose stored X offset is positive: its Sky page shows the offset negated.
        doc.Properties.Sky.SkyType = FlamingoSkyType.Bitmap;
        doc.Properties.GetBackground(panel.Which).ImageXOffset = 0.25f;
        panel.LightingPageModified(doc, FlamingoNXtDockBarUserControlLighting.LightTab.SkyTab);
        Assert.Equal(-0.25m, ((NumericUpDown)panel.Controls.Find("XOffset", true).Single()).Value);

        // An HDR sky whose image is brighter than 1 (two pixels, 2.0 and 1.0, 0.5, 0.25): its Sky page previews it.
        string hdr = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hdr");
        File.WriteAllBytes(hdr, Encoding.ASCII.GetBytes("#?RADIANCE\nFORMAT=32-bit_rle_rgbe\n\n-Y 1 +X 2\n").Concat(new byte[] { 128, 128, 128, 130, 128, 64, 32, 129 }).ToArray());
        doc.Properties.Sky.SkyType = FlamingoSkyType.Hdr;
        doc.Properties.GetBackground(panel.Which).HdrFile = hdr;
        panel.LightingPageModified(doc, FlamingoNXtDockBarUserControlLighting.LightTab.SkyTab);
        Assert.NotNull(((Button)panel.Controls.Find("BrowseHdr", true).Single()).BackgroundImage);
        File.Delete(hdr);
      });
    }
  }
}
