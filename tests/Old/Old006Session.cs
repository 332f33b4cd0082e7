using System;
using System.IO;
using System.Linq;
using FlamingoNXtNet;
using FlamingoNXtSDK;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using Rhino;
using Rhino.Geometry;
using Rhino.PlugIns;
using System.Windows.Forms;
using MIROZO.UI;

namespace Flamingo.Tests.Old
{
  /// <summary>
  /// The older plug-in (006, FlamingoNXtNet) started in the host stand-in inside an application
  /// domain of its own: 005 has the same plug-in id and both keep their state in statics, so 006
  /// never shares a domain with the other tests. Each method runs there and hands back plain
  /// values.
  /// </summary>
  public sealed partial class Old006Session : MarshalByRefObject
  {
    readonly StringWriter m_output = new StringWriter();
    Guid m_object_id;

    public static Old006Session Start()
    {
      // CodeBase: where the test assembly was built, also when a runner shadow-copies it.
      string bin = Path.GetDirectoryName(new Uri(typeof(Old006Session).Assembly.CodeBase).LocalPath);
      AppDomain domain = AppDomain.CreateDomain("FlamingoNXtNet " + Guid.NewGuid(), null, new AppDomainSetup { ApplicationBase = bin });
      var session = (Old006Session)domain.CreateInstanceAndUnwrap(typeof(Old006Session).Assembly.FullName, typeof(Old006Session).FullName);
      session.Load(Path.Combine(bin, "FlamingoNXtNet.dll"));
      return session;
    }

    public static void Stop(Old006Session session)
    {
      AppDomain.Unload(session.Domain);
    }

    AppDomain Domain
    {
      get { return AppDomain.CurrentDomain; }
    }

    public override object InitializeLifetimeService()
    {
      return null;
    }

    // The host prints to the console it found when it started, so the console is caught first.
    void Load(string path)
    {
      Console.SetOut(m_output);
      RhinoDoc doc = RhinoDoc.Create(null);
      Guid id;
      LoadResult = PlugIn.LoadPlugIn(path, out id).ToString();
      m_object_id = doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(new Point3d(0, 0, 0), new Point3d(2, 3, 4)), 1, 1, 1));
    }

    public string LoadResult { get; private set; }

    public string Output
    {
      get { return m_output.ToString(); }
    }

    /// <summary>The type the SDK's caller reaches.</summary>
    public string SdkTypeName
    {
      get { return FlamingoNXtSDK.SDK.FlamingoSDK.GetType().FullName; }
    }

    /// <summary>A box mesh in the document.</summary>
    public Guid ObjectId
    {
      get { return m_object_id; }
    }

    /// <summary>A new material of the plug-in's document.</summary>
    public Guid AddMaterial(string name)
    {
      return Util.ActiveDoc().Materials.AddMaterial(name).ID;
    }

    public bool SetMaterialId(Guid objectId, Guid materialId)
    {
      return FlamingoNXtSDK.SDK.FlamingoSDK.SetMaterialId(objectId, materialId);
    }

    public bool GetMaterialId(Guid objectId, out Guid materialId)
    {
      return FlamingoNXtSDK.SDK.FlamingoSDK.GetMaterialId(objectId, out materialId);
    }

    /// <summary>The object takes its material from its layer.</summary>
    public void UseLayerMaterial(Guid objectId)
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      var attributes = doc.Objects.Find(objectId).Attributes.Duplicate();
      attributes.MaterialSource = Rhino.DocObjects.ObjectMaterialSource.MaterialFromLayer;
      doc.Objects.ModifyAttributes(objectId, attributes, true);
    }

    /// <summary>
    /// Sets the sun through the SDK and reads it back: azimuth, altitude, latitude, longitude,
    /// north, time zone, intensity, highlight, cloudiness, channel, month, day, hour, minute.
    /// </summary>
    public double[] SetAndGetSun(float azimuth, float altitude, float latitude, float longitude, float north, DateTime time,
      float timeZone, float intensity, float highlight, float cloudiness, int channel)
    {
      var sun = new Sun(true, azimuth, altitude, latitude, longitude, north, time, timeZone, false, intensity, highlight, cloudiness, channel);
      if (!FlamingoNXtSDK.SDK.FlamingoSDK.SetSun(sun))
        return null;
      Sun back = FlamingoNXtSDK.SDK.FlamingoSDK.GetSun();
      return new double[] { back.Azimuth, back.Altitude, back.Latitude, back.Longitude, back.North, back.TimeZone,
        back.Intensity, back.Highlight, back.Cloudiness, back.Channel, back.DateTime.Month, back.DateTime.Day,
        back.DateTime.Hour, back.DateTime.Minute };
    }

    public bool ExportLightingScheme(string file)
    {
      return FlamingoNXtSDK.SDK.FlamingoSDK.ExportLightingScheme(file);
    }

    public bool ImportLightingScheme(string file)
    {
      return FlamingoNXtSDK.SDK.FlamingoSDK.ImportLightingScheme(file);
    }

    /// <summary>The sun's azimuth and latitude as the SDK reads them.</summary>
    public double[] SunAzimuthAndLatitude()
    {
      FlamingoNXtSDK.Sun sun = FlamingoNXtSDK.SDK.FlamingoSDK.GetSun();
      return new double[] { sun.Azimuth, sun.Latitude };
    }

    public bool SetMappingType(Guid objectId, MaterialMappingType type)
    {
      return FlamingoNXtSDK.SDK.FlamingoSDK.SetMappingType(objectId, type);
    }

    /// <summary>The mapping type set through the SDK with the plug-in document's flags cleared: whether it was set and the render meshes flagged.</summary>
    public bool RenderMeshesFlaggedBySetMappingType(Guid objectId, MaterialMappingType type)
    {
      Util.ActiveDoc().ModifiedFlags.ClearModifiedFlags();
      return SetMappingType(objectId, type) && Util.ActiveDoc().ModifiedFlags.m_bRenderMeshModified;
    }

    public MaterialMappingType GetMappingType(Guid objectId)
    {
      MaterialMappingType type;
      FlamingoNXtSDK.SDK.FlamingoSDK.GetMappingType(objectId, out type);
      return type;
    }

    /// <summary>
    /// Settings of the plug-in's document that its data chunk carries, and a current post-process
    /// list set as the post-process page sets it (a document's first list is unnamed until then).
    /// </summary>
    public void SetDocumentSettings()
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      doc.PostProcessListTable.Current = new PostProcess.PostProcessList();
      doc.ViewBrightness = 1.5f;
      doc.DepthOfFieldEnabled = true;
      doc.FocalDistance = 12.5f;
      doc.RenderResolutionSettings.LockAspectRatio = true;
    }

    /// <summary>What the plug-in writes into a document (its WriteDocument), as bytes.</summary>
    public byte[] WriteDocumentData()
    {
      var plugin = (FlamingoNXtNetPlugIn)MRhinoPlugIn.Find(Util.FlamingoNXt().FlamingoNXtID);
      using (var stream = new MemoryStream())
      {
        if (!plugin.WriteDocument(RhUtil.RhinoApp().ActiveDoc(), new OnBinaryArchive(stream, true), new IRhinoFileWriteOptions()))
          return null;
        return stream.ToArray();
      }
    }

    /// <summary>Saves the document to a file, starts a new one, and opens the file.</summary>
    public void SaveNewAndOpen(string file)
    {
      RhinoDoc.ActiveDoc.Write3dmFile(file, null);
      RhinoDoc.Create(null);
      bool wasOpen;
      RhinoDoc.Open(file, out wasOpen);
    }

    /// <summary>
    /// The plug-in's dock bar as the host stand-in keeps it: its type, its control's type,
    /// whether it shows once asked to (each page shown in turn), then what its pages threw while showing (an
    /// exception in a window message ends the message loop under WinForms).
    /// </summary>
    public string[] DockBar()
    {
      MRhinoUiDockBar bar = MRhinoDockBarManager.FindDockBar(FlamingoNXtDockBar.ID());
      if (null == bar)
        return null;
      Control control = CFlamingoNXtNetApp.ControlPanel;
      var result = new System.Collections.Generic.List<string> { bar.GetType().FullName, control.GetType().FullName };
      var thrown = new System.Collections.Generic.List<string>();
      System.Threading.ThreadExceptionEventHandler handler = (o, e) => thrown.Add(e.Exception.ToString());
      Application.ThreadException += handler;
      try
      {
        bar.Show(true);
        Application.DoEvents();
        // Each page in turn, as a click on its tab shows it.
        foreach (TabControl tabs in control.Controls.OfType<TabControl>())
          for (int i = 0; i < tabs.TabCount; i++)
          {
            tabs.SelectedIndex = i;
            Application.DoEvents();
          }
        result.Add(control.Visible.ToString());
        bar.Show(false);
      }
      finally
      {
        Application.ThreadException -= handler;
      }
      result.AddRange(thrown);
      return result.ToArray();
    }

    /// <summary>The names in the dock bar's material browser.</summary>
    public string[] DockBarMaterialNames()
    {
      var browser = (ListView)CFlamingoNXtNetApp.ControlPanel.MaterialBrowser;
      return browser.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
    }

    /// <summary>
    /// The plug-in document's flags after a box is added and after it is deleted (the event
    /// watcher sets them): added, deleted.
    /// </summary>
    public bool[] RenderMeshFlagsOfAnAddAndADelete()
    {
      CFlamingoNXtSceneModified flags = Util.ActiveDoc().ModifiedFlags;
      flags.ClearModifiedFlags();
      Guid id = RhinoDoc.ActiveDoc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(new Point3d(5, 5, 5), new Point3d(6, 6, 6)), 1, 1, 1));
      bool added = flags.m_bRenderMeshAdded && !flags.m_bRenderMeshDeleted;
      flags.ClearModifiedFlags();
      RhinoDoc.ActiveDoc.Objects.Delete(RhinoDoc.ActiveDoc.Objects.Find(id), true);
      bool deleted = flags.m_bRenderMeshDeleted && !flags.m_bRenderMeshAdded;
      return new[] { added, deleted };
    }

    /// <summary>The plug-in document's light flag, set as a light's change sets it, after the box is renamed.</summary>
    public bool LightFlagAfterTheBoxIsRenamed()
    {
      CFlamingoNXtSceneModified flags = Util.ActiveDoc().ModifiedFlags;
      flags.ClearModifiedFlags();
      flags.m_bLightModified = true;
      var attributes = RhinoDoc.ActiveDoc.Objects.Find(m_object_id).Attributes.Duplicate();
      attributes.Name = "Renamed";
      RhinoDoc.ActiveDoc.Objects.ModifyAttributes(m_object_id, attributes, true);
      return flags.m_bLightModified;
    }

    /// <summary>The titles of the pages the plug-in adds to the host's Options dialog.</summary>
    public string[] OptionsPages()
    {
      return AddOptionsPages().Select(p => p.EnglishPageTitle()).ToArray();
    }

    System.Collections.Generic.List<MRhinoOptionsDialogPage> AddOptionsPages()
    {
      var pages = new System.Collections.Generic.List<MRhinoOptionsDialogPage>();
      ((FlamingoNXtNetPlugIn)MRhinoPlugIn.Find(Util.FlamingoNXt().FlamingoNXtID)).AddPagesToOptionsDialog(null, pages);
      return pages;
    }

    /// <summary>
    /// On the plug-in's options page (made as AddPagesToOptionsDialog makes it while Flamingo is
    /// the current renderer), "Insert plants as meshes" is flipped and OK pressed, then Defaults,
    /// then Cancel, then the setting is put back: OK's result; the setting before and after OK;
    /// the box after Defaults and after Cancel (1 checked, 0 not).
    /// </summary>
    public int[] OptionsPageFlipApplyDefaultsCancel()
    {
      MRhinoOptionsDialogPage page = new CFlamingoNXtOptionsPage(null);
      CheckBox box = AllControls(page.GetPageControl()).OfType<CheckBox>().Single(b => b.Text == "Insert plants as meshes");
      bool before = Util.AppSettings.InsertPlantsAsMeshes;
      box.Checked = !before;
      int applied = page.Apply();
      bool after = Util.AppSettings.InsertPlantsAsMeshes;
      page.Defaults();
      bool shownDefault = box.Checked;
      page.Cancel();
      bool shownAfterCancel = box.Checked;
      box.Checked = before;
      page.Apply();
      return new[] { applied, before ? 1 : 0, after ? 1 : 0, shownDefault ? 1 : 0, shownAfterCancel ? 1 : 0 };
    }

    static System.Collections.Generic.IEnumerable<Control> AllControls(Control control)
    {
      foreach (Control child in control.Controls)
      {
        yield return child;
        foreach (Control grandchild in AllControls(child))
          yield return grandchild;
      }
    }

    /// <summary>Whether material images are linked and embedded (link, embed).</summary>
    public bool[] LinkEmbed()
    {
      return new[] { Util.AppSettings.LinkMaterialImage, Util.AppSettings.EmbedMaterialImage };
    }

    /// <summary>Sets whether material images are linked and embedded, and saves the settings files.</summary>
    public void SaveLinkEmbed(bool link, bool embed)
    {
      Util.AppSettings.SetLinkEmbedMaterialImage(link, embed);
      Util.AppSettings.SaveSettings();
    }

    /// <summary>
    /// A material of the document dragged as the material browser drags it and dropped on an
    /// object: whether the plug-in's drop target takes the data, and whether it handled the drop.
    /// </summary>
    public bool[] DropMaterialOnObject(Guid materialId, Guid objectId)
    {
      var data = new DataObject();
      data.SetData(new CFlamingoNXtPlugInDropTragetData(Util.ActiveDoc().Materials.Material(materialId)));
      var target = new CFlamingoNXtPlugInDropTarget();
      bool supported = target.SupportDataObject(data);
      bool dropped = target.OnDropOnObject(new MRhinoObjRef(objectId), null, data, DragDropEffects.Copy, new System.Drawing.Point());
      return new[] { supported, dropped };
    }

    /// <summary>
    /// Edits a material of the document in the simple or the advanced editor (as its Edit opens
    /// them): once the editor shows, its name box gets newName, its sharpness field sharpness, and
    /// OK is pressed at once. The dialog's result, the editor's type, the material's name and
    /// sharpness after, then what the editor threw.
    /// </summary>
    public string[] EditMaterial(Guid materialId, bool advanced, string newName, decimal sharpness)
    {
      var material = (CFlamingoNXtArMaterials.CArMaterial)Util.ActiveDoc().Materials.Material(materialId);
      material.UseAdvancedEditor = advanced;
      var thrown = new System.Collections.Generic.List<string>();
      string editor = null;
      var clock = System.Diagnostics.Stopwatch.StartNew();
      EventHandler idle = (o, e) =>
      {
        Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name.StartsWith("FlamingoNXtMaterialEditor"));
        if (null == form)
          return;
        if (null == editor)
        {
          editor = form.GetType().Name;
          ((TextBox)form.Controls.Find("textBoxName", true).Single()).Text = newName;
          ((NumericUpDown)form.Controls.Find("numericUpDownSharpness", true).Single()).Value = sharpness;
          ((Button)form.Controls.Find("buttonOK", true).Single()).PerformClick();
        }
        else if (clock.Elapsed > TimeSpan.FromSeconds(30))
          form.Close(); // OK did not close it: the result is Cancel
      };
      System.Threading.ThreadExceptionEventHandler handler = (o, e) => thrown.Add(e.Exception.ToString());
      Application.Idle += idle;
      Application.ThreadException += handler;
      try
      {
        DialogResult result = material.Edit(null);
        var r = new System.Collections.Generic.List<string> { result.ToString(), editor, material.Name, material.Shininess.ToString() };
        r.AddRange(thrown);
        return r.ToArray();
      }
      finally
      {
        Application.Idle -= idle;
        Application.ThreadException -= handler;
      }
    }

    /// <summary>
    /// A material's thumbnail (its size and middle pixel) before and after that many milliseconds
    /// of window messages (timers tick in them), then what those messages threw.
    /// </summary>
    public string[] ThumbnailAcrossMessagesOf(Guid materialId, int milliseconds)
    {
      var material = Util.ActiveDoc().Materials.Material(materialId);
      Func<string> thumbnail = () =>
      {
        using (System.Drawing.Bitmap b = material.ThumbnailImage)
          return b.Size + " " + b.GetPixel(b.Width / 2, b.Height / 2);
      };
      var result = new System.Collections.Generic.List<string> { thumbnail() };
      var thrown = new System.Collections.Generic.List<string>();
      for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.ElapsedMilliseconds < milliseconds; System.Threading.Thread.Sleep(50))
      {
        try
        {
          Application.DoEvents();
        }
        catch (Exception e)
        {
          thrown.Add(e.ToString());
        }
      }
      result.Add(thumbnail());
      result.AddRange(thrown);
      return result.ToArray();
    }

    /// <summary>
    /// The sun put at that place and turned on, the document saved, a new one started and the file
    /// opened: the Lighting page's Sun tab's latitude and longitude, and its Advanced tab's sun.
    /// </summary>
    public string[] LightingPageAfterOpeningASunAt(float latitude, float longitude, string file)
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
      doc.Sun.Latitude = latitude;
      doc.Sun.Longitude = longitude;
      doc.SunOn = true;
      SaveNewAndOpen(file);
      return new[] { Find<NumericUpDown>("Latitude").Value.ToString("0.##"), Find<NumericUpDown>("Longitude").Value.ToString("0.##"),
        Find<ComboBox>("SunLight").Text };
    }

    public string[] MaterialNames()
    {
      return FlamingoNXtSDK.SDK.FlamingoSDK.GetMaterials().Select(m => m.Name).ToArray();
    }

    /// <summary>
    /// The shininess of the material "Old" that a material of Flamingo 2 of that name converts to, when its
    /// library holds it with the shininess given.
    /// </summary>
    public float LegacyMaterialShininess(string library, float shininess)
    {
      File.WriteAllText(library, new global::TallaVel.MArMaterial { Name = "Old", Shininess = shininess }.ToXMLString(false));
      try
      {
        var material = new OnMaterial { m_material_name = "Old", m_flamingo_library = library, m_plugin_id = Util.FlamingoNXt().Flamingo2RaytracePlugInID };
        return Util.ActiveDoc().Materials.AddLegacyMaterialCheck(material).Shininess;
      }
      finally
      {
        File.Delete(library);
      }
    }
  }
}
