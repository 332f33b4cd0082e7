using System;
using System.Collections.Generic;
using System.Security;
using TallaVel;
using Xunit;

namespace Flamingo.Tests.TallaVel
{
  /// <summary>
  /// The render toolkit's wrapper (TallaVel) over its native stand-in: a scene built, rendered and read back.
  /// </summary>
  public class SceneTests
  {
    [Fact]
    public void DocumentMaterialLightAndMeshAreHeldAndReadBack()
    {
      using (var doc = new MArDoc())
      using (var material = new MArMaterial())
      using (var light = new MArLight())
      using (var decal = new MArDecal())
      using (var decalCopy = new MArDecal())
      {
        doc.Engine = 2;
        doc.NoTransparentAlpha = true;
        doc.HdrFilename = "probe.hdr";
        doc.SkyOn = true;
        Assert.Equal(2, doc.Engine);
        Assert.True(doc.NoTransparentAlpha);
        Assert.Equal("probe.hdr", doc.HdrFilename);
        Assert.True(doc.SkyOn);

        material.Name = "Red";
        material.Color = new ArNxtColor(1f, 0f, 0f, 1f);
        material.Transparency = 0.25f;
        Assert.Equal("Red", material.Name);
        Assert.Equal(0.25f, material.Transparency);
        Assert.True(doc.NewMaterial(material) >= 0);

        light.Watts = 60f;
        light.Location = new ArNxt3fPoint(1f, 2f, 3f);
        Assert.Equal(60f, light.Watts);
        Assert.Equal(3f, light.Location.m_z);
        Assert.Equal(0, doc.AddLight(light));
        Assert.Equal(1, doc.NumLights());

        // Read-only views read what the document, its sun and the light hold.
        doc.Sun.Latitude = 40f;
        MArDoc docView = MArDoc.WrapNativePointer(doc.InternalPointer, true, false);
        MArLight lightView = MArLight.WrapNativePointer(light.InternalPointer, true, false);
        Assert.Equal("probe.hdr", docView.HdrFilename);
        Assert.Equal(40f, docView.Sun.Latitude);
        Assert.Equal(light.Flags, lightView.Flags);
        Assert.Equal(light.ToXMLString(), lightView.ToXMLString());
        decal.Projection = (int)MArDecal.kProjection.kSpherical;
        MArDecal decalView = MArDecal.WrapNativePointer(decal.InternalPointer, true, false);
        Assert.Equal((int)MArDecal.kProjection.kSpherical, decalView.Projection);
        Assert.True(decalCopy.CopyFrom(decalView));
        Assert.Equal((int)MArDecal.kProjection.kSpherical, decalCopy.Projection);
        Assert.NotNull(decalView.Material);

        MArMesh mesh = doc.NewMesh();
        Assert.Equal(1, mesh.Begin(3, false, false, 0));
        var points = new[] { new ArNxt3fPoint(0f, 0f, 0f), new ArNxt3fPoint(1f, 0f, 0f), new ArNxt3fPoint(0f, 1f, 0f) };
        for (int i = 0; i < 3; i++)
        {
          Assert.Equal(i, mesh.AddVertex(i, ref points[i], null, null, null, null));
        }
        var face = new ArNxt3i(0, 1, 2);
        Assert.Equal(0, mesh.AddFace(ref face));
        Assert.Equal(1, mesh.End());
        Assert.Equal(3, mesh.NumVerts);
        Assert.Equal(1, doc.NumMeshes);
        Assert.Equal(1, doc.NumFaces);
      }
    }

    [Fact]
    public void RenderFillsThePixelsFromTheSceneAtTheImagesAspectAndReportsProgress()
    {
      using (var doc = new MArDoc())
      using (var material = new MArMaterial())
      {
        material.Color = new ArNxtColor(0f, 0f, 1f, 1f);
        int id = doc.NewMaterial(material);
        MArMesh mesh = doc.NewMesh();
        mesh.Begin(0, false, false, 0);
        var centre = new ArNxt3fPoint(0f, 0f, 0f);
        mesh.AddSphere(ref centre, 1f);
        mesh.SetMaterial(id, null);
        mesh.End();
        var background = new ArNxtColor(0f, 1f, 0f, 1f);
        doc.SetBackgroundColor(ref background, 0, (int)MArDoc.kWhich.kBgVisible);

        using (var view = new RecordingView(doc))
        {
          view.SetResolution(32, 16);
          view.SetPerspectiveCamera(new ArNxt3fPoint(0f, -5f, 0f), new ArNxt3fVector(0f, 1f, 0f), new ArNxt3fVector(0f, 0f, 1f), 1f);
          Assert.Equal(1, view.StartRaytracing(false));

          float alpha = 0f;
          ArNxtColor raw = default(ArNxtColor), mapped = default(ArNxtColor);
          Assert.True(view.RawPixelEx(16, 8, ref alpha, ref raw, ref mapped));
          Assert.Equal(1f, alpha);
          Assert.True(raw.m_b > 0.5f && raw.m_r == 0f);
          Assert.True(view.RawPixelEx(0, 0, ref alpha, ref raw, ref mapped));
          Assert.Equal(0f, alpha);
          Assert.Equal(1f, raw.m_g);
          // The sphere is round in the 2:1 image: the camera's height follows the image's aspect.
          int wide = 0, high = 0;
          for (int i = 0; i < 32; i++)
          {
            wide += view.RawPixelEx(i, 8, ref alpha, ref raw, ref mapped) && alpha > 0f ? 1 : 0;
            high += i < 16 && view.RawPixelEx(16, i, ref alpha, ref raw, ref mapped) && alpha > 0f ? 1 : 0;
          }
          Assert.InRange(high, wide - 1, wide + 1);

          Assert.Equal((int)MArRaytraceNotify.NotificationCode.kStart, view.Actions[0]);
          Assert.Contains((int)MArRaytraceNotify.NotificationCode.kPassComplete, view.Actions);
          Assert.Equal((int)MArRaytraceNotify.NotificationCode.kDone, view.Actions[view.Actions.Count - 1]);
          Assert.Equal(1, view.Pass);
        }
      }
    }

    [Fact]
    public void ANotifierThatAnswersZeroStopsTheRender()
    {
      using (var doc = new MArDoc())
      using (var view = new RecordingView(doc) { StopAt = (int)MArRaytraceNotify.NotificationCode.kUpdate })
      {
        view.SetResolution(8, 64);
        Assert.Equal(0, view.StartRaytracing(false));
        Assert.Equal((int)MArRaytraceNotify.NotificationCode.kAbnormalTerm, view.Actions[view.Actions.Count - 1]);
        Assert.DoesNotContain((int)MArRaytraceNotify.NotificationCode.kPassComplete, view.Actions);
      }
    }

    class RecordingView : MArView
    {
      public readonly List<int> Actions = new List<int>();
      public int StopAt = -1;

      public RecordingView(MArDoc doc) : base(doc)
      {
      }

      public override int Notify(MArRaytraceNotify pNotify)
      {
        Actions.Add(pNotify.Action);
        return pNotify.Action == StopAt ? 0 : 1;
      }
    }
  }

  /// <summary>
  /// The rules the plug-ins' jobs rest on: the XML forms they store objects in, the toolkit's calls back into a
  /// managed generator, and the licence check.
  /// </summary>
  public class RuleTests
  {
    [Fact]
    public void ObjectsComeBackFromTheirXmlForms()
    {
      using (var material = new MArMaterial())
      using (var copy = new MArMaterial())
      using (var light = new MArLight())
      using (var lightCopy = new MArLight())
      using (var doc = new MArDoc())
      using (var docCopy = new MArDoc())
      {
        material.Name = "Glass <clear> & blue";
        material.IndexOfRefraction = 1.5f;
        material.CreateNode((int)MArMaterial.kNodeType.kMarble);
        Assert.True(copy.FromXMLString(material.ToXMLString()));
        Assert.Equal("Glass <clear> & blue", copy.Name);
        Assert.Equal(1.5f, copy.IndexOfRefraction);
        Assert.False(copy.IsLeaf);

        // A light stored inside other user data is found in the whole text.
        light.Watts = 42f;
        Assert.True(lightCopy.FromXMLString("<light_user_data On='true'><flArLight Name='a'>" + light.ToXMLString(false) + "</flArLight></light_user_data>"));
        Assert.Equal(42f, lightCopy.Watts);

        doc.AmbientType = (int)MArDoc.kAmbientType.kAmbientInterior;
        doc.Sun.Latitude = 12.5f;
        Assert.True(docCopy.FromXMLString(doc.ToXMLString()));
        Assert.Equal((int)MArDoc.kAmbientType.kAmbientInterior, docCopy.AmbientType);
        Assert.Equal(12.5f, docCopy.Sun.Latitude);
        Assert.False(docCopy.FromXMLString("<ArDoc><Document>"));
      }
    }

    [Fact]
    public void APlantIsGrownIntoAManagedGenerator()
    {
      using (var plant = new MArPlant())
      using (var reader = new MArXmlReader())
      using (var gen = new CountingGen())
      {
        Assert.True(reader.Init("<Plant><ArPlantDef><Scale>2</Scale><TrunkHeight>1</TrunkHeight></ArPlantDef></Plant>"));
        Assert.Equal(1, plant.Init(reader));
        Assert.Equal(2f, plant.PlantDef.Scale);
        plant.Season = (int)MArDoc.kPlantSeason.kSummer;
        Assert.Equal(1, plant.Generate(gen));
        Assert.Equal(new[] { "begin", "mesh", "mesh", "end" }, gen.Calls);
        Assert.True(gen.Faces > 0);
      }
    }

    class CountingGen : MArPlantGen
    {
      public readonly List<string> Calls = new List<string>();
      public int Faces;

      public override int BeginPlant()
      {
        Calls.Add("begin");
        return base.BeginPlant();
      }

      public override int Mesh(MArPlantMesh pMesh)
      {
        Calls.Add("mesh");
        Faces += pMesh.NumFaces;
        return base.Mesh(pMesh);
      }

      public override int EndPlant()
      {
        Calls.Add("end");
        return base.EndPlant();
      }
    }

    [Fact]
    public void TheLicenceRefusesAnUnsignedCaller()
    {
      Assert.Throws<SecurityException>(() => new Rhino.License.MMirozoLicense());
    }
  }
}
