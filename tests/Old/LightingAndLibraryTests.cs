using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FlamingoNXtNet;
using MIROZO.WinForms.RDK;
using Rhino;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.UI;
using Xunit;

namespace Flamingo.Tests.Old
{
  // 006's dock bar opened as the host opens a panel, its Lighting page's Sun and Lights tabs, and its
  // material library list.
  public class LightingAndLibraryTests : IDisposable
  {
    readonly Old006Session m_session = Old006Session.Start();

    public void Dispose()
    {
      Old006Session.Stop(m_session);
    }

    [Fact]
    public void ShowPanelOpensTheDockBarWithItsPagesAndTheLightingPageShowsTheStartDocument()
    {
      Assert.Equal(new[] { "True", "Rendering", "Lighting", "Environment", "Materials", "Sun", "Sky", "Lights", "Advanced",
        "FlamingoNXtUserControlLightingHdr", "Seattle, WA, USA" }, m_session.ShowPanel("Flamingo nXt"));
    }

    [Fact]
    public void SunTabSetsThePlaceByCityAndItsAnglesFollowTheTimeAsTheSdkReadsThem()
    {
      double[] sun = m_session.SunByCity("Paris, France", 9, 15);
      Assert.Equal(48.88, sun[0], 2); // latitude and longitude fields
      Assert.Equal(2.43, sun[1], 2);
      Assert.InRange(sun[2], 0.0, 180.0); // in the morning the sun is east of south
      Assert.InRange(sun[4], -180.0, 0.0); // in the afternoon, west
      Assert.True(sun[3] > 0 && sun[5] > 0); // and above the horizon in June
      Assert.Equal(new[] { 48.88, 2.43, sun[4], sun[5] }, new[] { sun[6], sun[7], sun[8], sun[9] }, new Within(0.01));
      Assert.Equal(1.0, sun[10]); // Paris's time zone
    }

    [Fact]
    public void AfterOpenTheSunAndAdvancedTabsShowTheFilesSun()
    {
      string file = Path.Combine(Path.GetTempPath(), "sun-" + Guid.NewGuid().ToString("N") + ".3dm");
      try
      {
        Assert.Equal(new[] { "47.5", "19", "On" }, m_session.LightingPageAfterOpeningASunAt(47.5f, 19f, file));
      }
      finally
      {
        File.Delete(file);
      }
    }

    [Fact]
    public void LightsTabListsTheLightsAndTheEditFormChangesTheirWatts()
    {
      Assert.Equal(new[] { "2 lights: 100 100", "2 lights: 250 250", "250 250", "0 lights: " }, m_session.EditWattsOfAllLights(250));
    }

    [Fact]
    public void LeavingTheTotalPixelsFieldWarnsOfAnImageTooLarge()
    {
      Assert.Equal("Large Output Image Size Warning", m_session.LeaveTotalPixelsWith(20000000));
    }

    [Fact]
    public void RenderingPageInMillimetresShowsThePickedResolutionsSizeAndStoresPixelsPerMillimetreAsDpi()
    {
      // 640 px wide: at the High preset (300 dpi) 54.19 mm; Custom (72 dpi) then 12 px/mm is
      // 304.8 dpi, and the image keeps its 225.78 mm at 2709 px.
      Assert.Equal(new[] { 54.19, 304.8, 2709 }, m_session.ImageSizeInMillimetres(4, 12), new Within(0.01));
    }

    [Fact]
    public void LibraryListShowsEverySubfolderAndFileOfAFolder()
    {
      string folder = Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"));
      try
      {
        Directory.CreateDirectory(Path.Combine(folder, "Metals"));
        Directory.CreateDirectory(Path.Combine(folder, "Woods"));
        File.WriteAllText(Path.Combine(folder, "Red.ArMaterial"), "");
        File.WriteAllText(Path.Combine(folder, "Tree.ArPlant"), "");
        Assert.Equal(new[] { "Metals", "Red", "Tree", "Woods" }, m_session.LibraryList(folder).OrderBy(s => s));
        // Nothing selected, the folder menu's Add to library adds the folder shown.
        Assert.True(m_session.AddShownFolderToLibraryFolders(folder));
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    [Fact]
    public void LibraryMaterialEditorStaysOpenOnARefusedNameAndSavesUnderItsOwnNameOrRenames()
    {
      string folder = Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"));
      try
      {
        // Its own name: saved in its own file without a question (the advanced editor, template 0).
        Assert.Equal(new[] { "", "Blue Red", "Blue Red", "0.6" }, m_session.EditLibraryMaterial(Path.Combine(folder, "own"), 0, 0.6m, "Red"));
        // An empty name, then another file's name answered No, leave the editor open with its change;
        // a free name then closes it, and the file is renamed (the advanced editor, and the simple one).
        foreach (int template in new[] { 0, 6 })
          Assert.Equal(new[] { "Edit Material Name Error, Edit Material", "Blue Crimson", "Blue Crimson", "0.7" },
            m_session.EditLibraryMaterial(Path.Combine(folder, template.ToString()), template, 0.7m, "", "Blue", "Crimson"));
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    class Within : IEqualityComparer<double>
    {
      readonly double m_tolerance;

      public Within(double tolerance)
      {
        m_tolerance = tolerance;
      }

      public bool Equals(double x, double y)
      {
        return Math.Abs(x - y) <= m_tolerance;
      }

      public int GetHashCode(double value)
      {
        return 0;
      }
    }
  }

  // 006 driven through its dock bar as a person drives it.
  public sealed partial class Old006Session
  {
    static T Find<T>(string name) where T : Control
    {
      return AllControls(CFlamingoNXtNetApp.ControlPanel).OfType<T>().First(c => name == null || c.Name == name);
    }

    /// <summary>
    /// The panel of that caption opened as the host's ShowPanel opens it: whether the dock bar's
    /// control shows, the titles of its pages and of the Lighting page's, then, on the Lighting
    /// page's Sky tab, the sky panel shown, and the Sun tab's city.
    /// </summary>
    public string[] ShowPanel(string caption)
    {
      Panels.OpenPanel(Guid.Empty, Panels.RegisteredPanelIds.Single(p => Panels.PanelCaption(p) == caption));
      Application.DoEvents();
      var result = new List<string> { CFlamingoNXtNetApp.ControlPanel.Visible.ToString() };
      foreach (TabControl tabs in AllControls(CFlamingoNXtNetApp.ControlPanel).OfType<TabControl>().Take(2))
        result.AddRange(tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
      TabPage sky = ShowLightingTab("tabPageSky");
      result.AddRange(sky.Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.GetType().Name));
      result.Add(Find<RhRdkCityComboBox>("cityComboBox").Text);
      return result.ToArray();
    }

    /// <summary>A tab of the Lighting page shown as clicks on the dock bar's tabs show it.</summary>
    static TabPage ShowLightingTab(string name)
    {
      TabControl pages = AllControls(CFlamingoNXtNetApp.ControlPanel).OfType<TabControl>().First();
      pages.SelectedTab = pages.TabPages.Cast<TabPage>().Single(p => p.Text == "Lighting");
      TabPage tab = Find<TabPage>(name);
      ((TabControl)tab.Parent).SelectedTab = tab;
      Application.DoEvents();
      return tab;
    }

    /// <summary>
    /// The city picked in the Sun tab's box as a person picks it, then the time set to each hour:
    /// the latitude and longitude fields, the azimuth and altitude fields at each hour, then the
    /// SDK's sun: latitude, longitude, azimuth, altitude, time zone.
    /// </summary>
    public double[] SunByCity(string city, int hour1, int hour2)
    {
      var cities = Find<RhRdkCityComboBox>("cityComboBox");
      cities.SelectedItem = cities.Items.Cast<CRhRdkCity>().Single(c => c.Name == city);
      typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cities, new object[] { EventArgs.Empty });
      var result = new List<double> { (double)Find<NumericUpDown>("Latitude").Value, (double)Find<NumericUpDown>("Longitude").Value };
      foreach (int hour in new[] { hour1, hour2 })
      {
        Find<DateTimePicker>("Time").Value = new DateTime(2000, 1, 1, hour, 0, 0);
        result.Add((double)Find<NumericUpDown>("Azimuth").Value);
        result.Add((double)Find<NumericUpDown>("Altitude").Value);
      }
      FlamingoNXtSDK.Sun sun = FlamingoNXtSDK.SDK.FlamingoSDK.GetSun();
      result.AddRange(new double[] { sun.Latitude, sun.Longitude, sun.Azimuth, sun.Altitude, sun.TimeZone });
      return result.ToArray();
    }

    /// <summary>
    /// Two lights added to the document; the Lights tab's rows, then every row selected and its
    /// lights' watts set in the light edit form (Properties, then OK): the rows, and the watts of
    /// the document's lights, then the rows once a new document is started from the Rendering page.
    /// </summary>
    public string[] EditWattsOfAllLights(int watts)
    {
      RhinoDoc.ActiveDoc.Lights.Add(new Light { Location = new Point3d(0, 0, 10) });
      RhinoDoc.ActiveDoc.Lights.Add(new Light { LightStyle = LightStyle.WorldSpot, Location = new Point3d(5, 0, 10) });
      ShowPanel("Flamingo nXt");
      ShowLightingTab("tabPageLights");
      var list = Find<ListView>("LightList");
      Func<string> rows = () => list.Items.Count + " lights: " + string.Join(" ", list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
      var result = new List<string> { rows() };
      foreach (ListViewItem item in list.Items)
        item.Selected = true;
      EventHandler idle = (o, e) =>
      {
        Form form = Application.OpenForms.OfType<FlamingoNXtLightEditForm>().FirstOrDefault(f => f.Visible);
        if (null == form)
          return;
        ((NumericUpDown)form.Controls.Find("numericUpDownWatts", true).Single()).Value = watts;
        ((Button)form.Controls.Find("buttonOK", true).Single()).PerformClick();
      };
      Application.Idle += idle;
      try
      {
        Find<Button>("buttonProperties").PerformClick();
      }
      finally
      {
        Application.Idle -= idle;
      }
      result.Add(rows());
      result.Add(string.Join(" ", RhinoDoc.ActiveDoc.Lights.Select(l => l.LightGeometry.PowerWatts)));
      AllControls(CFlamingoNXtNetApp.ControlPanel).OfType<TabControl>().First().SelectedIndex = 0;
      RhinoDoc.Create(null);
      ShowLightingTab("tabPageLights");
      result.Add(rows());
      return result.ToArray();
    }

    /// <summary>
    /// In the dock bar, the Rendering page's total-pixels field given a number and left as a user
    /// leaves it (the focus moving on, as Tab moves it): the title of the window that shows then,
    /// closed at once.
    /// </summary>
    public string LeaveTotalPixelsWith(int pixels)
    {
      Panels.OpenPanel(Guid.Empty, Panels.RegisteredPanelIds.Single(p => Panels.PanelCaption(p) == "Flamingo nXt"));
      var field = Find<MIROZO.WinForms.RMAUINumericUpDown>("numericUpDownTotalPixels");
      field.Focus();
      Application.DoEvents();
      field.Value = pixels;
      string shown = null;
      EventHandler idle = (o, e) =>
      {
        Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal);
        if (null == form)
          return;
        shown = form.Text;
        form.Close();
      };
      Application.Idle += idle;
      try
      {
        field.Parent.SelectNextControl(field, true, true, true, true);
        Application.DoEvents();
      }
      finally
      {
        Application.Idle -= idle;
      }
      return shown;
    }

    /// <summary>
    /// The Rendering page set to image size in millimetres, then the resolution item picked: the
    /// width field; then Custom picked and the pixels per mm typed: the document's dpi and the
    /// image's width in pixels.
    /// </summary>
    public double[] ImageSizeInMillimetres(int resolution, int pixelsPerMillimetre)
    {
      ShowPanel("Flamingo nXt");
      AllControls(CFlamingoNXtNetApp.ControlPanel).OfType<TabControl>().First().SelectedIndex = 0;
      Application.DoEvents();
      Find<RadioButton>("radioButtonImageSize").Checked = true;
      Find<RadioButton>("radioButtonMillimeters").Checked = true;
      Find<ComboBox>("comboBoxResolution").SelectedIndex = resolution;
      var result = new List<double> { (double)Find<NumericUpDown>("numericUpDownWidth").Value };
      Find<ComboBox>("comboBoxResolution").SelectedIndex = 0;
      Find<NumericUpDown>("numericUpDownPixelsPerInch").Value = pixelsPerMillimetre;
      result.Add(Util.ActiveDoc().RenderResolutionSettings.ResolutionDPI);
      result.Add(Util.ActiveDoc().RhinoDoc.Properties().RenderSettings().m_image_width);
      return result.ToArray();
    }

    /// <summary>The names the dock bar's library list shows for a folder.</summary>
    public string[] LibraryList(string folder)
    {
      var list = Find<FlamingoNXtMaterialFileListView>(null);
      list.Path = folder;
      return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
    }

    /// <summary>
    /// The dock bar's library list at that folder with nothing selected, its folder menu opened and Add to
    /// library clicked: whether the library folders then hold the folder (it is taken out again).
    /// </summary>
    public bool AddShownFolderToLibraryFolders(string folder)
    {
      var list = Find<FlamingoNXtMaterialFileListView>(null);
      list.Path = folder;
      list.SelectedItems.Clear();
      var menu = (ContextMenuStrip)typeof(FlamingoNXtMaterialFileListView).GetField("contextMenuStripOnClient", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
      menu.Show(list, new System.Drawing.Point(1, 1));
      menu.Items.Find("toolStripMenuItemOnClientAddToLib", true).Single().PerformClick();
      menu.Close();
      List<string> folders = Util.AppSettings.nXtPaths.SearchLibFolders;
      return folders.Remove(folder);
    }

    /// <summary>
    /// The material file Red (of that template; a file Blue beside it) in the dock bar's library
    /// list double-clicked, its sharpness set in the editor that opens, then each name in turn
    /// typed in the editor's name box and OK pressed: what was asked (a message is answered OK, a
    /// question No), the folder's files and the names the list shows after, and the sharpness of
    /// the file of the last name.
    /// </summary>
    public string[] EditLibraryMaterial(string folder, int template, decimal sharpness, params string[] names)
    {
      Directory.CreateDirectory(folder);
      new CFlamingoNXtArMaterials.CArMaterial { Template = template }.Export(Path.Combine(folder, "Red.ArMaterial"));
      new CFlamingoNXtArMaterials.CArMaterial().Export(Path.Combine(folder, "Blue.ArMaterial"));
      ShowPanel("Flamingo nXt");
      AllControls(CFlamingoNXtNetApp.ControlPanel).OfType<TabControl>().First().SelectedIndex = 3;
      var list = Find<FlamingoNXtMaterialFileListView>(null);
      list.Path = folder;
      list.Items.Cast<ListViewItem>().Single(i => i.Text == "Red").Selected = true;
      var asked = new List<string>();
      int next = 0;
      var clock = System.Diagnostics.Stopwatch.StartNew();
      EventHandler idle = (o, e) =>
      {
        Form[] shown = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToArray();
        Form editor = shown.FirstOrDefault(f => f.GetType().Name.StartsWith("FlamingoNXtMaterialEditor"));
        Form question = shown.FirstOrDefault(f => f != editor);
        if (null != question)
        {
          asked.Add(question.Text);
          question.Controls.OfType<Button>().Single(b => b.Text == "OK" || b.Text == "No").PerformClick();
        }
        else if (null != editor && next < names.Length && editor.Enabled)
        {
          if (0 == next)
            ((NumericUpDown)editor.Controls.Find("numericUpDownSharpness", true).Single()).Value = sharpness;
          ((TextBox)editor.Controls.Find("textBoxName", true).Single()).Text = names[next++];
          ((Button)editor.Controls.Find("buttonOK", true).Single()).PerformClick();
        }
        else if (null != editor && clock.Elapsed > TimeSpan.FromSeconds(30))
          editor.Close(); // OK with the last name did not close it
      };
      Application.Idle += idle;
      try
      {
        typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
      }
      finally
      {
        Application.Idle -= idle;
      }
      string[] files = Directory.GetFiles(folder).Select(Path.GetFileNameWithoutExtension).OrderBy(s => s).ToArray();
      // The list follows the folder through its file system watcher's events.
      Func<string[]> listed = () => list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(s => s).ToArray();
      for (var wait = System.Diagnostics.Stopwatch.StartNew(); wait.ElapsedMilliseconds < 5000 && !listed().SequenceEqual(files); System.Threading.Thread.Sleep(50))
        Application.DoEvents();
      var material = new CFlamingoNXtArMaterials.CArMaterial();
      material.Read(Path.Combine(folder, names.Last() + ".ArMaterial"));
      return new[] { string.Join(", ", asked), string.Join(" ", files), string.Join(" ", listed()), material.Shininess.ToString() };
    }
  }
}
