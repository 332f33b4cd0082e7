extern alias Legacy;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Legacy::FlamingoNXtNet;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using TallaVel;
using Xunit;

namespace Flamingo.Tests.Legacy
{
  /// <summary>
  /// The legacy-data plug-in (005, Flamingo.Legacy) in the host stand-in: its document chunks,
  /// materials, light and object user data through the host's document file.
  /// </summary>
  public class LegacyDocumentTests
  {
    static readonly string g_plugin_path = Path.Combine(Path.GetDirectoryName(typeof(LegacyDocumentTests).Assembly.Location), "Legacy", "Flamingo.Legacy.dll");

    // A new host document with the plug-in loaded; the plug-in makes its document for it.
    static RhinoDoc NewDocument()
    {
      RhinoDoc doc = RhinoDoc.Create(null);
      Guid id;
      LoadPlugInResult rc = PlugIn.LoadPlugIn(g_plugin_path, out id);
      Assert.True(rc == LoadPlugInResult.Success || rc == LoadPlugInResult.SuccessAlreadyLoaded, rc.ToString());
      Assert.Equal(new Guid("8008880f-8d13-4b2d-92b0-727e12878a4c"), id);
      return doc;
    }

    static string TempFile()
    {
      return Path.Combine(Path.GetTempPath(), "legacy-" + Guid.NewGuid().ToString("N") + ".3dm");
    }

    [Fact]
    public void DocumentWithMaterialLightAndObjectUserDataReadsBackEqual()
    {
      RhinoDoc doc = NewDocument();
      var material = new CFlamingoNXtArMaterials.CArMaterial { Name = "Legacy red", Shininess = 0.25f, Color = new ArNxtColor(1f, 0f, 0f, 1f) };
      Util.ActiveDoc().Materials.AddMaterial(material);
      // The plug-in's document disposes its materials when the host document closes.
      Guid material_id = material.ID;
      string material_xml = material.ToXMLString(false);
      Util.ActiveDoc().ViewBrightness = 1.5f;

      var light_data = new CFlamingoNXtLightUserData { UseIESFile = true, RotateXAxis = 15.0 };
      light_data.FlamingoNXtArLight = new CFlamingoNXtArSpotLight { Name = "Key", Zone = "Hall", Watts = 60f, Radius = 0.5f };
      var light = new Light { LightStyle = LightStyle.WorldSpot, Location = new Point3d(1, 2, 3), Direction = new Vector3d(0, 0, -1), Name = "Key" };
      light.SetUserString(light_data.UserStringKey(), light_data.XMLString());
      doc.Lights.Add(light);

      var object_data = new CFlamingoNXtObjectUserData { Glow = true, Thin = true, DontShadow = true };
      var attributes = new ObjectAttributes();
      attributes.SetUserString(object_data.UserStringKey(), object_data.XMLString());
      Guid point_id = doc.Objects.Add(new Point(new Point3d(4, 5, 6)), attributes);
      var mapping = new CFlamingoNXtMappingOnUserData { MappingType = 2, Origin = new Point3d(1, 0, 0), Scale = new ArNxt3fVector(2, 3, 4) };
      Assert.True(FlamingoNXtCommonUserData<CFlamingoNXtMappingOnUserData>.AttachAttributeUserData(doc.Objects.Find(point_id), mapping));
      // The fields written after the plant data's checksum flag.
      var plant = new CFlamingoNXtPlantOnUserData { PlantFileName = "tree.plant", Topiary = true, PlantLegacyName = "Oak", PlantDefScale = 2.5f };
      Assert.True(FlamingoNXtCommonUserData<CFlamingoNXtPlantOnUserData>.AttachAttributeUserData(doc.Objects.Find(point_id), plant));

      string file = TempFile();
      try
      {
        Assert.True(doc.SaveAs(file));
        RhinoDoc.Create(null);
        bool was_open;
        RhinoDoc read = RhinoDoc.Open(file, out was_open);

        CFlamingoNXtArDoc fdoc = Util.ActiveDoc();
        Assert.True(fdoc.DocumentDataWasReadFrom3DmFile);
        Assert.Equal(1.5f, fdoc.ViewBrightness);
        Assert.Equal(1, fdoc.Materials.Count);
        var read_material = (CFlamingoNXtArMaterials.CArMaterial)fdoc.Materials.Material(0);
        Assert.Equal(material_id, read_material.ID);
        Assert.Equal(material_xml, read_material.ToXMLString(false));

        CFlamingoNXtLightUserData read_light = Util.GetLightUserData(read.Lights[0]);
        Assert.True(read_light.UseIESFile);
        Assert.Equal(15.0, read_light.RotateXAxis);
        Assert.Equal(CFlamingoNXtArLight.LightType.Spot, read_light.FlamingoNXtArLight.FlamingoLightType);
        Assert.Equal("Hall", read_light.FlamingoNXtArLight.Zone);
        Assert.Equal(light_data.FlamingoNXtArLight.ToXMLString(false), read_light.FlamingoNXtArLight.ToXMLString(false));

        RhinoObject point = read.Objects.Find(point_id);
        Assert.Equal(object_data.XMLString(), Util.GetObjectUserData(new ObjRef(point)).XMLString());
        Assert.True(mapping.PropertiesAreEqual(FlamingoNXtCommonUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(point)));
        CFlamingoNXtPlantOnUserData read_plant = FlamingoNXtCommonUserData<CFlamingoNXtPlantOnUserData>.GetAttributeUserData(point);
        Assert.True(read_plant.Topiary);
        Assert.Equal("Oak", read_plant.PlantLegacyName);
        Assert.Equal(2.5f, read_plant.PlantDefScale);
      }
      finally
      {
        File.Delete(file);
      }

      // A light named with an apostrophe, its numbers written and read under a comma-decimal culture.
      CultureInfo culture = CultureInfo.CurrentCulture;
      CultureInfo.CurrentCulture = new CultureInfo("de-DE");
      try
      {
        var quoted_data = new CFlamingoNXtLightUserData { RotateXAxis = 15.5 };
        quoted_data.FlamingoNXtArLight = new CFlamingoNXtArSpotLight { Name = "Anne's lamp", Multiplier = 1.5f, Radius = 0.5f };
        var quoted_light = new Light();
        quoted_light.SetUserString(quoted_data.UserStringKey(), quoted_data.XMLString());
        CFlamingoNXtLightUserData read_quoted = Util.GetLightUserData(ref quoted_light);
        Assert.Equal("Anne's lamp", read_quoted.FlamingoNXtArLight.Name);
        Assert.Equal(1.5f, read_quoted.FlamingoNXtArLight.Multiplier);
        Assert.Equal(0.5, read_quoted.Radius);
        Assert.Equal(15.5, read_quoted.RotateXAxis);
      }
      finally
      {
        CultureInfo.CurrentCulture = culture;
      }
    }

    [Fact]
    public void SavingSelectedObjectsKeepsOnlyTheirFlamingoMaterials()
    {
      RhinoDoc doc = NewDocument();
      CFlamingoNXtArMaterials materials = Util.ActiveDoc().Materials;
      Guid used = materials.AddMaterial(new CFlamingoNXtArMaterials.CArMaterial { Name = "Used" }).ID;
      materials.AddMaterial(new CFlamingoNXtArMaterials.CArMaterial { Name = "Unused" });
      // The host material is linked to the Flamingo one by the ID in its user string, not by name.
      var host_material = new Material { Name = "Host name", RenderPlugInId = Util.FlamingoNXt().FlamingoNxtId };
      host_material.SetUserString(CFlamingoNXtArMaterials.MaterialDataUserStringId, used.ToString());
      var attributes = new ObjectAttributes { MaterialSource = ObjectMaterialSource.MaterialFromObject, MaterialIndex = doc.Materials.Add(host_material) };
      doc.Objects.Find(doc.Objects.Add(new Point(new Point3d(0, 0, 0)), attributes)).Select(true);
      doc.Objects.AddPoint(new Point3d(1, 0, 0));

      string file = TempFile();
      try
      {
        Assert.True(doc.Write3dmFile(file, new FileWriteOptions { WriteSelectedObjectsOnly = true }));
        RhinoDoc.Create(null);
        bool was_open;
        RhinoDoc.Open(file, out was_open);

        materials = Util.ActiveDoc().Materials;
        Assert.Equal(1, materials.Count);
        Assert.Equal(used, materials.Material(0).ID);
      }
      finally
      {
        File.Delete(file);
      }
    }

    [Fact]
    public void MaterialOfAnOlderFlamingoIsConvertedFromItsLibrary()
    {
      NewDocument();
      string library = Path.Combine(Path.GetTempPath(), "legacy-library-" + Guid.NewGuid().ToString("N"));
      File.WriteAllText(library, new CFlamingoNXtArMaterials.CArMaterial { Name = "Gold", Shininess = 0.75f }.ToXMLString(false));
      try
      {
        var old = new Material { Name = "Gold", FlamingoLibrary = library + ".lib", RenderPlugInId = Util.FlamingoNXt().Flamingo2RaytracePlugInId };
        CFlamingoNXtArMaterials.ICArMaterial converted = Util.ActiveDoc().Materials.AddLegacyMaterialCheck(old);
        Assert.Equal(Path.GetFileName(library) + Path.DirectorySeparatorChar + "Gold", converted.Name);
        Assert.Equal(0.75f, converted.Shininess);
      }
      finally
      {
        File.Delete(library);
      }
    }

    [Fact]
    public void SettingsChunkIsFoundWithTheVersionItWasWrittenAt()
    {
      var writer = new SettingsXmlStreamWriter();
      writer.BeginWriteChunk("PostProcessListHeader", 2, 3);
      writer.WriteValue("Enabled", true);
      writer.EndWriteChunk();
      int major, minor;
      Assert.NotNull(new SettingsXmlStreamReader(writer.ToArray()).FindChunk("PostProcessListHeader", out major, out minor));
      Assert.Equal(new[] { 2, 3 }, new[] { major, minor });
    }

    [Fact]
    public void LightUserStringWithTextAfterItsLightIsRepairedWhenRead()
    {
      RhinoDoc doc = NewDocument();
      var light_data = new CFlamingoNXtLightUserData();
      light_data.FlamingoNXtArLight = new CFlamingoNXtArPointLight { Name = "Lamp", Watts = 40f };
      // A light fixture made of an object keeps its light in the attributes; a broken tail between
      // </ArLight> and </flArLight> is cut out before the string is read again.
      var attributes = new ObjectAttributes();
      attributes.SetUserString(light_data.UserStringKey(), light_data.XMLString().Replace("</ArLight></flArLight>", "</ArLight><Mesh </flArLight>"));
      RhinoObject fixture = doc.Objects.Find(doc.Objects.Add(new Point(new Point3d(0, 0, 0)), attributes));

      CFlamingoNXtLightUserData read = Util.GetLightUserData(fixture);
      Assert.Equal("Lamp", read.FlamingoNXtArLight.Name);
      Assert.Equal(light_data.FlamingoNXtArLight.ToXMLString(false), read.FlamingoNXtArLight.ToXMLString(false));
    }
  }
}
