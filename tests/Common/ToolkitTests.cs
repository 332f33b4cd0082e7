using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using Flamingo.DocObjects;
using Flamingo.Geometry;
using Flamingo.Render;
using Rhino;
using Rhino.Collections;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;

namespace Flamingo.Tests.Common
{
  /// <summary>
  /// The library's document and view, through the native toolkit stand-in.
  /// </summary>
  public class ToolkitTests
  {
    [Fact]
    public void DocumentWithMaterialAndLightReadsBackEqual()
    {
      var doc = FlamingoDoc.CreateTemporaryDoc();
      using (var material = new FlamingoMaterial())
      {
        material.Name = "Red";
        material.Color = new Color4f(1f, 0f, 0f, 1f);
        Assert.Equal(0, doc.AddRenderTimeMaterial(material));
      }
      using (var light = new FlamingoPointLight())
      {
        light.Location = new Point3f(1f, 2f, 3f);
        Assert.Equal(0, doc.AddLight(light));
      }
      var dictionary = new ArchivableDictionary();
      doc.Write(dictionary);

      var read = FlamingoDoc.CreateTemporaryDoc();
      read.Read(dictionary);

      Assert.True(read.DocumentRead);
      Assert.Equal(1, read.NumberOfMaterials);
      Assert.Equal(1, read.NumberOfLights);
      Assert.Equal(doc.ToByteArray(), read.ToByteArray());
    }

    [Fact]
    public void ViewRendersTheSceneUntilItsPassLimit()
    {
      var doc = FlamingoDoc.CreateTemporaryDoc();
      var mesh = doc.NewMesh();
      mesh.Begin(4);
      var normal = new Vector3f(0f, 0f, 1f);
      var uv = new Point2f(0f, 0f);
      var tangent = new Point3f(0f, 0f, 0f);
      var corners = new[] { new Point3f(-1f, -1f, 0f), new Point3f(1f, -1f, 0f), new Point3f(1f, 1f, 0f), new Point3f(-1f, 1f, 0f) };
      for (var i = 0; i < corners.Length; i++)
        mesh.AddVertex(i, ref corners[i], ref normal, ref uv, ref uv, ref tangent);
      var face = new MeshFace(0, 1, 2, 3);
      mesh.AddFace(ref face);
      mesh.End();
      mesh.SetMaterialColor(new Color4f(0f, 1f, 0f, 1f));

      var view = new FlamingoView(doc) { Resolution = new Size(64, 48), MaxPasses = 2 };
      view.SetGeneralPurposePerspectiveCamera(new Point3f(0f, 0f, 5f), new Vector3f(0f, 0f, -1f), new Vector3f(0f, 1f, 0f), 1f, -0.4f, 0.4f, -0.3f, 0.3f);
      var done = new ManualResetEvent(false);
      view.OnNotify += e => { if (e.Action == FlamingoViewNotifyAction.Done) done.Set(); };

      Assert.True(view.StartRaytracing() > 0);
      Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
      while (view.IsRaytracing)
        Thread.Sleep(10);

      Assert.Equal(2, view.Pass);
      using (var bitmap = view.ToBitmap(false))
      {
        var middle = bitmap.GetPixel(32, 24);
        Assert.True(middle.G > 0 && middle.R == 0);
        Assert.Equal(Color.FromArgb(255, 0, 0, 0), bitmap.GetPixel(0, 0));
      }
    }

    [Fact]
    public void RenderModelRendersTheHostDocument()
    {
      var doc = RhinoDoc.Create(null);
      doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(new Point3d(100, 100, 0), new Point3d(110, 110, 10)), 1, 1, 1));
      doc.Lights.Add(new Light { LightStyle = LightStyle.WorldPoint, Location = new Point3d(100, 100, 20) });
      var model = new RenderModel(FlamingoDoc.FromRhinoDoc(doc));
      // A custom size of 254 x 127 mm at 100 dpi is rendered 1000 x 500 pixels.
      doc.RenderSettings.UseViewportSize = false;
      FlamingoDocumentRenderSizeProperties size = FlamingoDoc.FromRhinoDoc(doc).RenderSizeSizeProperties;
      size.RenderUsingTotalPixels = false;
      size.ImageSizeUnits = FlamingoRenderImageSizeUnits.Millimeters;
      size.CustomImageDpi = 100;
      size.CustomRenderWidth = 254;
      size.CustomRenderHeight = 127;
      Assert.Equal(new Size(1000, 500), new RenderModel(FlamingoDoc.FromRhinoDoc(doc)).CustomRenderImageSize);

      // A view of its own that frames the box to about three quarters of the height; the active
      // view looks at the origin, far from the box.
      using (var bitmap = Rendered(model, new Point3d(105, 85, 25), new Point3d(105, 105, 5)))
      {
        Assert.Equal(1, model.FlamingoDoc.NumberOfLights);
        int lit = 0, covered = 0;
        for (var y = 0; y < bitmap.Height; y++)
          for (var x = 0; x < bitmap.Width; x++)
          {
            lit += bitmap.GetPixel(x, y).GetBrightness() > 0.5f ? 1 : 0;
            covered += bitmap.GetPixel(x, y).GetBrightness() > 0f ? 1 : 0;
          }
        Assert.True(lit > 0);
        Assert.True(covered > bitmap.Width * bitmap.Height / 4, covered + " pixels show the box");
      }

      // Render materials off and object colour on: the box shows its own colour, not its material's.
      var coloured = RhinoDoc.Create(null);
      var attributes = new ObjectAttributes
      {
        MaterialSource = ObjectMaterialSource.MaterialFromObject,
        MaterialIndex = coloured.Materials.Add(new Material { DiffuseColor = Color.Red }),
        ColorSource = ObjectColorSource.ColorFromObject,
        ObjectColor = Color.Lime
      };
      coloured.Objects.Add(Mesh.CreateFromBox(new BoundingBox(new Point3d(100, 100, 0), new Point3d(110, 110, 10)), 1, 1, 1), attributes);
      coloured.Lights.Add(new Light { LightStyle = LightStyle.WorldPoint, Location = new Point3d(100, 100, 20) });
      var properties = FlamingoDoc.FromRhinoDoc(coloured).Properties;
      properties.RenderMaterial = false;
      properties.RenderObjectColor = true;
      using (var bitmap = Rendered(new RenderModel(FlamingoDoc.FromRhinoDoc(coloured)), new Point3d(105, 85, 25), new Point3d(105, 105, 5)))
      {
        var middle = bitmap.GetPixel(32, 24);
        Assert.True(middle.G > middle.R, middle.ToString());
      }

      // An object of two meshes, texture coordinates on the first only, goes into the scene whole.
      var parts = new RenderModel(FlamingoDoc.CreateTemporaryDoc(coloured));
      Assert.True(parts.Initialize(RenderModelFlags.UseSpecifiedView | RenderModelFlags.ManuallyAddMeshes, new ViewportInfo(), Rectangle.Empty, Guid.Empty));
      var box = new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1));
      var plain = Mesh.CreateFromBox(box, 1, 1, 1);
      plain.TextureCoordinates.Clear();
      Assert.True(parts.AddObjectMeshToScene(null, null, null, new[] { Mesh.CreateFromBox(box, 1, 1, 1), plain }, Transform.Identity, null, null, null, null, 0));
      Assert.Equal(1, parts.FlamingoDoc.NumberOfMeshes);
    }

    // The model made for a view from camera to target (not the active view), rendered 64x48 in one pass.
    internal static Bitmap Rendered(RenderModel model, Point3d camera, Point3d target)
    {
      var viewport = new ViewportInfo { CameraLocation = camera };
      viewport.SetCameraTarget(target);
      Assert.True(model.Initialize(RenderModelFlags.UseSpecifiedView, viewport, Rectangle.Empty, FlamingoIds.PlugIn));
      var view = model.FlamingoView;
      view.Resolution = new Size(64, 48);
      view.MaxPasses = 1;
      Assert.True(view.StartRaytracing() > 0);
      for (var i = 0; i < 3000 && view.IsRaytracing; i++)
        Thread.Sleep(10);
      return view.ToBitmap(false);
    }

    [Fact]
    public void SelectedMaterialsOfOneValueDoNotVary()
    {
      // Two materials of one point or one vector, of parts that a float cannot hold exactly.
      Assert.False(Varies("Point3F", material => material.Fields.Set("value", new Point3d(0.1, 0.2, 0.3))));
      Assert.False(Varies("Vector3F", material => material.Fields.Set("value", new Vector3d(0.1, 0.2, 0.3))));
    }

    // Whether the material panels' field of the given type finds two materials, each set by set, to vary.
    static bool Varies(string dataType, Action<FlamingoRenderMaterial> set)
    {
      var panel = typeof(FlamingoRenderMaterial).Assembly.GetType("Flamingo.ViewModel.MaterialEditor.SimpleViewModel").BaseType;
      var modelField = panel.GetNestedType("ModelField", BindingFlags.NonPublic).MakeGenericType(panel.GetGenericArguments());
      var type = modelField.GetNestedType("FieldDataType").MakeGenericType(panel.GetGenericArguments());
      var field = Activator.CreateInstance(modelField, Enum.Parse(type, dataType), null);
      var varies = false;
      for (var i = 0; i < 2; i++)
      {
        var material = new FlamingoPlasticRenderMaterial();
        set(material);
        varies = (bool)modelField.GetMethod("ProcessDisplayDataItem").Invoke(field, new object[] { "value", material });
      }
      return varies;
    }

    [Fact]
    public void PlantWrittenToAFileReadsBackItsDefinition()
    {
      var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "written plant.plant");
      using (var plant = new Plant())
      {
        plant.PlantDefinition.Scale = 2f;
        Assert.True(plant.WriteToFile(path, false));
      }
      try
      {
        using (var read = new Plant())
        {
          Assert.True(read.Initialize(path));
          Assert.Equal(2f, read.PlantDefinition.Scale);
        }
      }
      finally
      {
        System.IO.File.Delete(path);
      }
    }

    [Fact]
    public void MaterialKeepsItsHighlightType()
    {
      using (var material = new FlamingoMaterial())
      {
        material.HighlightType = FlamingoMaterialHighlightType.Metallic;
        Assert.Equal(FlamingoMaterialHighlightType.Metallic, material.HighlightType);
        material.HighlightType = FlamingoMaterialHighlightType.Custom;
        Assert.Equal(FlamingoMaterialHighlightType.Custom, material.HighlightType);
      }
    }

    [Fact]
    public void ToolkitAsksTheFindFileHandlerForNamesItCannotOpen()
    {
      var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "found by the handler.bmp");
      Toolkit.FindFileEvent handler = (string name, ref string found) =>
      {
        if (name == "wood.bmp")
          found = path;
        return true;
      };
      Toolkit.OnFindFile += handler;
      try
      {
        Assert.Equal(path, Toolkit.FindFile("wood.bmp"));
      }
      finally
      {
        Toolkit.OnFindFile -= handler;
      }
    }

    [Fact]
    public void EnvironmentTakesTheDocumentsGradientForTheView()
    {
      var doc = FlamingoDoc.CreateTemporaryDoc();
      doc.Properties.VisibleBackground.ColorType = FlamingoBackgroundColorType.TwoColor;
      var viewport = new ViewportInfo { CameraLocation = new Point3d(0, -10, 10) };
      viewport.SetCameraTarget(Point3d.Origin);
      var environment = new FlamingoRenderEnvironment();

      Assert.True(environment.FromDoc(doc, viewport, Rhino.Render.RenderContent.ChangeContexts.Ignore));
      Assert.Equal(FlamingoBackgroundColorType.TwoColor, environment.ColorMode);
      Assert.Equal(FlamingoBackgroundColorType.TwoColor, doc.Properties.VisibleBackground.ColorType);
      // The view looks down at 45 degrees.
      Assert.Equal(-Math.PI / 4, environment.MiddleGradientAngle, 4);
    }

    [Fact]
    public void LightFromAHostLightStandsWhereItDoes()
    {
      var rhinoLight = new Light { LightStyle = LightStyle.WorldPoint, Location = new Point3d(1, 2, 3) };
      using (var light = FlamingoLight.CreateFlamingoLight(rhinoLight))
        Assert.Equal(new Point3f(1f, 2f, 3f), light.Location);
    }

    [Fact]
    public void HdrImageBrighterThanWhiteGivesAPreview()
    {
      var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bright.hdr");
      var header = System.Text.Encoding.ASCII.GetBytes("#?RADIANCE\nFORMAT=32-bit_rle_rgbe\n\n-Y 1 +X 2\n");
      // Two pixels: 4.0 in every channel, and black.
      var pixels = new byte[] { 128, 128, 128, 131, 0, 0, 0, 0 };
      System.IO.File.WriteAllBytes(path, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(header, pixels)));
      using (var image = new HdrImage())
      {
        Assert.True(image.Initialize(path));
        using (var bitmap = image.ToBitmap(new Size(2, 1)))
          Assert.Equal(Color.FromArgb(255, 255, 255, 255), bitmap.GetPixel(0, 0));
      }
    }

    [Fact]
    public void ObjectTaggedAsALightIsHeldOnceAndRemoved()
    {
      var tagged = FlamingoDoc.CreateTemporaryDoc().LightObjects;
      var first = new Guid("20000000-0000-0000-0000-000000000000");
      var second = new Guid("10000000-0000-0000-0000-000000000000");
      tagged.Add(first);
      tagged.Add(second);

      Assert.Equal(1, tagged.Add(second));
      Assert.True(tagged.Remove(second));
      Assert.Equal(new[] { first }, tagged);
    }
  }
}
