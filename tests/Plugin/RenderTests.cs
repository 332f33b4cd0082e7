using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Flamingo.Render;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Xunit;

namespace Flamingo.Tests.Plugin
{
  /// <summary>
  /// Rendering just behind the licence gate (which the host stand-in keeps refusing): a box with a
  /// red plastic, a sphere with a blue metal and a point light, Flamingo current.
  /// </summary>
  public class RenderTests : IDisposable
  {
    // Where the test's images are written.
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "RenderTests", Guid.NewGuid().ToString("N"));

    public RenderTests()
    {
      Directory.CreateDirectory(m_folder);
      LoadedPlugIn.Load();
      RhinoDoc.Create(null);
      Utilities.SetDefaultRenderPlugIn(FlamingoIds.PlugIn);
    }

    // The test's document closes, the host's renderer is current again and the images go.
    public void Dispose()
    {
      Directory.Delete(m_folder, true);
      RhinoDoc.Create(null);
      LoadedPlugIn.MakeHostRendererCurrent();
    }

    static RhinoDoc Scene()
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      Guid box = doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(new Point3d(0, 0, 0), new Point3d(10, 10, 10)), 1, 1, 1));
      Guid sphere = doc.Objects.AddMesh(Mesh.CreateFromSphere(new Sphere(new Point3d(20, 0, 5), 5), 32, 16));
      doc.Objects.ModifyRenderMaterial(box, Material(new FlamingoPlasticRenderMaterial(), Color.Red));
      doc.Objects.ModifyRenderMaterial(sphere, Material(new FlamingoMetalRenderMaterial(), Color.Blue));
      doc.Lights.Add(new Light { LightStyle = LightStyle.WorldPoint, Location = new Point3d(0, 0, 20) });
      return doc;
    }

    static RenderMaterial Material(FlamingoRenderMaterial material, Color color)
    {
      material.Fields.Set(FlamingoRenderMaterial.Keys.Color, new Color4f(color));
      return material;
    }

    // The plug-in's render entry point past PreRunCommand.
    static Result RenderBehindTheGate(string method, params object[] arguments)
    {
      MethodInfo entry = typeof(FlamingonXtPlugIn).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
      return (Result)entry.Invoke(LoadedPlugIn.Instance, arguments);
    }

    static bool Shows(Bitmap image, Func<Color, bool> colour)
    {
      for (int y = 0; y < image.Height; y++)
        for (int x = 0; x < image.Width; x++)
          if (colour(image.GetPixel(x, y)))
            return true;
      return false;
    }

    // The pixel of an image of the view where the view shows a point.
    static Color At(Bitmap image, ViewportInfo view, Point3d point)
    {
      Point3d c = view.GetXform(CoordinateSystem.World, CoordinateSystem.Camera) * point;
      double left, right, bottom, top, near, far;
      view.GetFrustum(out left, out right, out bottom, out top, out near, out far);
      double depth = -c.Z / near;
      return image.GetPixel((int)((c.X / depth - left) / (right - left) * image.Width), (int)((top - c.Y / depth) / (top - bottom) * image.Height));
    }

    static bool Red(Color c) => c.R > 128 && c.G < 64 && c.B < 64;

    static bool Blue(Color c) => c.B > 128 && c.R < 64 && c.G < 64;

    [Fact]
    public void RenderOfTheViewFillsTheWindowAndARegionGivesItsPart()
    {
      RhinoDoc doc = Scene();
      string file = Path.Combine(m_folder, "render.png");
      Assert.Equal(Result.Success, RenderBehindTheGate("FlamingoRenderLicensed", doc, RunMode.Scripted, false, false));
      Assert.True(RenderWindow.Last.SaveRenderImageAs(file, true));

      var region = new Rectangle(350, 200, 200, 150);
      Assert.Equal(Result.Success, RenderBehindTheGate("RenderWindowLicensed", doc, RunMode.Scripted, false, doc.Views.ActiveView, region, false));
      using (var image = new Bitmap(file))
      using (Bitmap part = RenderWindow.Last.GetBitmap(false))
      {
        Assert.Equal(new Size(640, 480), image.Size);
        Assert.True(Shows(image, Red) && Shows(image, Blue));
        // The box's top, lit from above, is where the view shows it, opaque; the background is transparent.
        Color box = At(image, new ViewportInfo(doc.Views.ActiveView.ActiveViewport), new Point3d(5, 5, 10));
        Assert.True(Red(box) && box.A == 255, "the box's top: " + box);
        Assert.Equal(0, image.GetPixel(0, image.Height - 1).A);

        // The region is that part of the whole render.
        Assert.Equal(region.Size, part.Size);
        double difference = 0;
        for (int y = 0; y < part.Height; y++)
          for (int x = 0; x < part.Width; x++)
          {
            Color a = part.GetPixel(x, y), b = image.GetPixel(region.X + x, region.Y + y);
            difference += Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B);
          }
        Assert.True(difference / (part.Width * part.Height) < 6, "the region differs from its part by " + difference / (part.Width * part.Height));
        Assert.True(Shows(part, c => c.R > 0));
      }
    }

    [Fact]
    public void BatchViewWritesTheSizeAskedAndTheBatchLoopAFileATask()
    {
      RhinoDoc doc = Scene();
      string file = Path.Combine(m_folder, "view.png");
      var view = new ViewportInfo(doc.Views.ActiveView.ActiveViewport);
      using (var model = new RenderModel(FlamingoDoc.FromRhinoDoc(doc)))
        Assert.Equal(Result.Success, LoadedPlugIn.Instance.BatchRenderView(model, view, 2, file, false, new Size(320, 240)));
      using (var image = new Bitmap(file))
      {
        Assert.Equal(new Size(320, 240), image.Size);
        Assert.True(Shows(image, Red) && Shows(image, Blue));
      }

      BatchRenderTasks tasks = FlamingoDoc.FromRhinoDoc(doc).BatchRenderTaskList;
      string[] files = { Path.Combine(m_folder, "task1.png"), Path.Combine(m_folder, "task2.png") };
      foreach (string task_file in files)
        tasks.Add(new BatchRenderTask { ViewToRender = doc.Views.ActiveView.ActiveViewportID, RenderPassess = 2, RenderBitmapFile = task_file });
      DateTime start, end;
      tasks.Render(tasks.CopyToArray(), false, null, out start, out end);
      foreach (string task_file in files)
        using (var image = new Bitmap(task_file))
          Assert.True(Shows(image, Red) && Shows(image, Blue));
    }

    [Fact]
    public void PreviewsShowTheMaterialsColourTheTextureAndTheEnvironment()
    {
      var size = new Size(64, 64);
      // A texture of red and blue stripes, and a green environment.
      string image = Path.Combine(m_folder, "stripes.bmp");
      using (var stripes = new Bitmap(8, 8))
      {
        for (int x = 0; x < 8; x++)
          for (int y = 0; y < 8; y++)
            stripes.SetPixel(x, y, x % 2 == 0 ? Color.Red : Color.Blue);
        stripes.Save(image, System.Drawing.Imaging.ImageFormat.Bmp);
      }
      var texture = new BitmapTexture();
      texture.Fields.Set("filename", image);
      var green = new FlamingoRenderEnvironment { BottomColor = new Color4f(Color.Lime) };
      using (Bitmap red = LoadedPlugIn.Instance.CreateContentPreview(Material(new FlamingoPlasticRenderMaterial(), Color.Red), size, PreviewSceneQuality.Full))
      using (Bitmap blue = LoadedPlugIn.Instance.CreateContentPreview(Material(new FlamingoMetalRenderMaterial(), Color.Blue), size, PreviewSceneQuality.Full))
      using (Bitmap textured = LoadedPlugIn.Instance.CreateContentPreview(texture, size, PreviewSceneQuality.Full))
      using (Bitmap environment = LoadedPlugIn.Instance.CreateContentPreview(green, size, PreviewSceneQuality.Full))
      {
        Assert.True(Red(red.GetPixel(32, 32)), "red preview: " + red.GetPixel(32, 32));
        Assert.True(Blue(blue.GetPixel(32, 32)), "blue preview: " + blue.GetPixel(32, 32));
        Assert.True(Shows(textured, Red) && Shows(textured, Blue));
        Assert.Equal(Color.Lime.ToArgb(), environment.GetPixel(0, 0).ToArgb());
      }
    }
  }
}
