extern alias Legacy;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Flamingo.Geometry;
using Flamingo.Render;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace Flamingo.Tests.Plugin
{
  /// <summary>
  /// Plants placed with FlamingoPlant, and a document of the older plug-in (006) opened with the
  /// Flamingo plug-in: read by the legacy plug-in (005) and imported by FlamingoImportLegacyData.
  /// Commands run just behind the licence gate.
  /// </summary>
  public class PlantAndLegacyImportTests : IDisposable
  {
    // The test's document closes and the host's renderer is current again.
    public void Dispose()
    {
      RhinoDoc.Create(null);
      LoadedPlugIn.MakeHostRendererCurrent();
    }

    // The command's run once the gate has let it through (FlamingoRunCommand), its prompts answered by input.
    static Result RunBehindTheGate(string command, string input)
    {
      Rhino.Render.Utilities.SetDefaultRenderPlugIn(FlamingoIds.PlugIn);
      var old = RhinoApp.CommandInput;
      RhinoApp.CommandInput = new StringReader(input);
      try
      {
        Command found = Command.Find(command);
        MethodInfo run = found.GetType().GetMethod("FlamingoRunCommand", BindingFlags.Instance | BindingFlags.NonPublic);
        return (Result)run.Invoke(found, new object[] { RhinoDoc.ActiveDoc, RunMode.Scripted });
      }
      finally
      {
        RhinoApp.CommandInput = old;
      }
    }

    [Fact]
    public void PlantsPlacedAtTwoPointsAreObjectsThatRender()
    {
      LoadedPlugIn.Load();
      RhinoDoc doc = RhinoDoc.Create(null);
      doc.ModelUnitSystem = UnitSystem.Meters;
      string folder = Path.Combine(Path.GetTempPath(), "plants-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      string[] files = { Path.Combine(folder, "shrub.plant"), Path.Combine(folder, "tree.plant") };
      using (var definition = new PlantDefinition())
      {
        definition.Create();
        definition.Scale = 1f;
        Assert.True(definition.WriteToFile(files[0], false));
        definition.Scale = 2f;
        Assert.True(definition.WriteToFile(files[1], false));
      }

      Assert.Equal(Result.Success, RunBehindTheGate("FlamingoPlant", files[0] + "\n0,0,0\n"));
      Assert.Equal(Result.Success, RunBehindTheGate("FlamingoPlant", files[1] + "\n20,0,0\n"));
      var plants = doc.Objects.Where(o => FlamingoUserData.FromObject<PlantUserData>(o) != null).OrderBy(o => o.Geometry.GetBoundingBox(true).Center.X).ToList();
      Assert.Equal(2, plants.Count);
      Assert.Equal(0.0, plants[0].Geometry.GetBoundingBox(true).Center.X, 1);
      Assert.Equal(20.0, plants[1].Geometry.GetBoundingBox(true).Center.X, 1);

      var model = new RenderModel(FlamingoDoc.FromRhinoDoc(doc));
      bool provider = Flamingo.Settings.PlantCustomMeshProviderEnabled;
      Flamingo.Settings.PlantCustomMeshProviderEnabled = true;
      try
      {
        // The plants' custom meshes stand where they were placed.
        foreach (var plant in plants)
        {
          Mesh mesh = model.GetObjectRenderMeshes(plant).Single();
          Assert.True(mesh.Faces.Count > 0);
          Assert.Equal(plant.Geometry.GetBoundingBox(true).Center.X, mesh.GetBoundingBox(true).Center.X, 1);
        }
      }
      finally
      {
        Flamingo.Settings.PlantCustomMeshProviderEnabled = provider;
      }

      // The render model grows them into the render document, and the render shows both before
      // the host's white background.
      using (var bitmap = Flamingo.Tests.Common.ToolkitTests.Rendered(model, new Point3d(10, -40, 5), new Point3d(10, 0, 4)))
      {
        Assert.True(model.FlamingoDoc.NumberOfMeshes >= 2);
        int left = 0, right = 0;
        for (var y = 0; y < bitmap.Height; y++)
          for (var x = 0; x < bitmap.Width; x++)
            if (bitmap.GetPixel(x, y).GetBrightness() < 1f)
            {
              left += x < bitmap.Width / 3 ? 1 : 0;
              right += x >= bitmap.Width * 2 / 3 ? 1 : 0;
            }
        Assert.True(left > 0 && right > 0, left + " pixels show the shrub, " + right + " the tree");
      }

      // The plant generators, disposed by the runs, are finalized without a crash.
      GC.Collect();
      GC.WaitForPendingFinalizers();
      Directory.Delete(folder, true);
    }

    [Fact]
    public void DocumentOf006IsReadBy005AndImported()
    {
      string file = Path.Combine(Path.GetTempPath(), "old006-" + Guid.NewGuid().ToString("N") + ".3dm");
      // 006 runs in an application domain of its own: it shares its plug-in id and statics with 005.
      var old006 = Flamingo.Tests.Old.Old006Session.Start();
      try
      {
        old006.WriteDocumentFor005(file);
      }
      finally
      {
        Flamingo.Tests.Old.Old006Session.Stop(old006);
      }
      LoadedPlugIn.Load();
      RhinoApp.RaiseIdle();
      // The host runs: the library's document events are hooked when its next document is made.
      Rhino.Runtime.HostUtils.RunningInRhino = true;
      try
      {
        FlamingoDoc.FromRhinoDoc(RhinoDoc.Create(null));
        bool wasOpen;
        RhinoDoc doc = RhinoDoc.Open(file, out wasOpen);
        ReadBy005(doc);

        // Opening it imported the materials (the objects render in them) and the sun.
        var box = doc.Objects.Single(o => o.Geometry.GetBoundingBox(true).Max.Z > 3);
        var ball = doc.Objects.Single(o => o != box);
        Assert.Equal(new Color4f(1f, 0f, 0f, 1f), ((FlamingoRenderMaterial)box.GetRenderMaterial(true)).ToFlamingoMaterial().Color);
        Assert.Equal(new Color4f(0f, 0f, 1f, 1f), ((FlamingoRenderMaterial)ball.GetRenderMaterial(true)).ToFlamingoMaterial().Color);
        Assert.NotNull(FlamingoUserData.FromObject<PlantUserData>(ball));
        // The box's light keeps the watts set in 006 (75 W: 1275 lm), before and after the import.
        Func<float> lumens = () => { using (var light = FlamingoLightUserData.GetFlamingoUserData(box).GetFlamingoLight()) return light.Lumens; };
        Assert.Equal(1275f, lumens());

        // The import brings the legacy sun and sky back over what was changed since.
        FlamingoDoc flamingo = FlamingoDoc.FromRhinoDoc(doc);
        flamingo.Sun.Enabled = false;
        flamingo.Sun.Latitude = 0f;
        flamingo.Properties.Sky.On = false;
        Assert.Equal(Result.Success, RunBehindTheGate("FlamingoImportLegacyData", ""));
        Assert.True(flamingo.Sun.Enabled);
        Assert.Equal(40.7f, flamingo.Sun.Latitude, 3);
        Assert.Equal(-120.0, flamingo.Sun.Azimuth * 180 / Math.PI, 3);
        Assert.True(flamingo.Properties.Sky.On);
        Assert.Equal(0.7f, flamingo.Properties.Sky.Intensity, 3);
        Assert.Equal(1275f, lumens());
      }
      finally
      {
        Rhino.Runtime.HostUtils.RunningInRhino = false;
        File.Delete(file);
      }
    }

    // What 005 read: the document's sun and materials, the objects' mapping and plant data.
    static void ReadBy005(RhinoDoc doc)
    {
      var legacy = Legacy::FlamingoNXtNet.Util.ActiveDoc();
      Assert.True(legacy.SunOn);
      Assert.Equal(40.7f, legacy.Sun.Latitude, 3);
      Assert.Equal(new[] { "Red", "Blue" }, Enumerable.Range(0, legacy.Materials.Count).Select(i => legacy.Materials.Material(i).Name));
      var mapping = doc.Objects.Select(o => o.Attributes.UserData.Find(typeof(Legacy::FlamingoNXtNet.CFlamingoNXtMappingOnUserData))).Single(u => u != null);
      Assert.Equal((int)global::TallaVel.MArMapping.kType.kBox, ((Legacy::FlamingoNXtNet.CFlamingoNXtMappingOnUserData)mapping).MappingType);
      var plant = doc.Objects.Select(o => o.Attributes.UserData.Find(typeof(Legacy::FlamingoNXtNet.CFlamingoNXtPlantOnUserData))).Single(u => u != null);
      Assert.Equal("tree.plant", ((Legacy::FlamingoNXtNet.CFlamingoNXtPlantOnUserData)plant).PlantFileName);
    }
  }
}

namespace Flamingo.Tests.Old
{
  public sealed partial class Old006Session
  {
    // A document of 006: its box red with a box mapping and tagged as a spot light of 75 W, a blue
    // ball tagged as a plant, the sun on at latitude 40.7, the sky on.
    public void WriteDocumentFor005(string file)
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      Guid box = m_object_id;
      Guid ball = doc.Objects.AddMesh(Mesh.CreateFromSphere(new Sphere(new Point3d(5, 0, 1), 1), 8, 4));
      var legacy = FlamingoNXtNet.Util.ActiveDoc();
      var red = (FlamingoNXtNet.CFlamingoNXtArMaterials.CArMaterial)legacy.Materials.AddMaterial("Red");
      red.Color = new global::TallaVel.ArNxtColor(1f, 0f, 0f, 1f);
      var blue = (FlamingoNXtNet.CFlamingoNXtArMaterials.CArMaterial)legacy.Materials.AddMaterial("Blue");
      blue.Color = new global::TallaVel.ArNxtColor(0f, 0f, 1f, 1f);
      legacy.SkyOn = true;
      legacy.SkyIntensity = 0.7f;
      var sdk = FlamingoNXtSDK.SDK.FlamingoSDK;
      sdk.SetMaterialId(box, red.ID);
      sdk.SetMaterialId(ball, blue.ID);
      sdk.SetMappingType(box, FlamingoNXtSDK.MaterialMappingType.Box);
      // As the light edit form sets a tagged object's watts.
      var light = new FlamingoNXtNet.CFlamingoNXtLightUserData { FlamingoNXtArLight = new FlamingoNXtNet.CFlamingoNXtArSpotLight() };
      light.FlamingoNXtArLight.Watts = 75f;
      FlamingoNXtNet.Util.AttachUserData(new MIROZO.Rhino.MRhinoObjRef(box), light);
      sdk.SetIsSunOn(true);
      sdk.SetSun(new FlamingoNXtSDK.Sun(true, -120f, 35f, 40.7f, -74f, 0f, new DateTime(2018, 6, 21, 12, 0, 0), -5f, false, 0.9f, 0.4f, 0.1f, 1));
      var plant = new FlamingoNXtNet.CFlamingoNXtPlantOnUserData { m_PlantFileName = "tree.plant", m_bObjectTaggedAsPlant = true };
      FlamingoNXtNet.FlamingoNXtOnUserData<FlamingoNXtNet.CFlamingoNXtPlantOnUserData>.AttachAttributeUserData(new MIROZO.Rhino.MRhinoObjRef(ball).Object(), plant);
      doc.Write3dmFile(file, null);
    }
  }
}
