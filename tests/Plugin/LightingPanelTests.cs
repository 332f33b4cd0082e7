using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Flamingo.Windows.Legacy;
using MIROZO.WinForms.RDK;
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
    public void PresetMenuAppliesTheLightingItNames()
    {
      WithPanel(panel =>
      {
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
      });
    }
  }
}
