using System;
using System.Diagnostics;
using System.IO;
using Flamingo.Geometry;
using Flamingo.Tests.Plugin;
using Rhino;
using Rhino.Geometry;
using Xunit;

namespace Flamingo.Tests.Host
{
  // The start as a person runs it: the host example loads the plug-in, then runs typed commands.
  public class HostTests
  {
    /// <summary>
    /// Host.exe runs under mono with its commands on standard input. Closing that input ends the
    /// commands.
    /// </summary>
    static string RunHost(string commands)
    {
      string bin = Path.GetDirectoryName(typeof(HostTests).Assembly.Location);
      var info = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Host.exe") + "\"")
      {
        UseShellExecute = false,
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true
      };
      // The host's settings go to a temporary folder and not to the user's own.
      info.EnvironmentVariables["HOST_SETTINGS_DIR"] = Path.Combine(Path.GetTempPath(), "HostTestsSettings");
      using (Process host = Process.Start(info))
      {
        host.StandardInput.Write(commands);
        host.StandardInput.Close();
        // Output and errors are joined so that a failed assertion shows both.
        string output = host.StandardOutput.ReadToEnd() + host.StandardError.ReadToEnd();
        // The host gets 60 seconds to exit, and its output is shown if it does not.
        Assert.True(host.WaitForExit(60000), output);
        return output;
      }
    }

    [Fact]
    public void LoadsThePlugInSavesAndReopensADocumentWithAnObjectAndNamesAnUnknownCommand()
    {
      string file = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N") + ".3dm");
      try
      {
        // New comes between Save and Open, so the counts below come from the file.
        string output = RunHost("Box 0,0,0 2,3,4\nSave " + file + "\nNew\nOpen " + file + "\nFrobnicate\nExit\n");
        Assert.Contains("Loaded plug-in Flamingo nXt", output);
        Assert.Contains("Opened " + file + ": 1 objects, 0 lights.", output);
        Assert.Contains("Unknown command: Frobnicate", output);
      }
      finally
      {
        File.Delete(file);
      }
    }

    // Each class of the plug-in's object data comes back on its own object with its values after
    // Save, New and Open, as the host's commands do them.
    [Fact]
    public void ObjectDataOfEachClassSurvivesSaveAndOpen()
    {
      LoadedPlugIn.Load();
      RhinoDoc doc = RhinoDoc.Create(null);
      Guid box = doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1)), 1, 1, 1));
      Guid sphere = doc.Objects.AddMesh(Mesh.CreateFromSphere(new Sphere(new Point3d(5, 0, 0), 1), 8, 4));
      Assert.True(new FlamingoObjectUserData { Caustics = true, Thin = true }.AttachTo(doc.Objects.Find(box)));
      Assert.True(new FlamingoLightUserData { UseIesFile = true, Radius = 2.5f }.AttachTo(doc.Objects.Find(sphere)));
      // The box carries two classes of data and the sphere carries one. The checks below show each
      // stays on its own object.
      Assert.True(new PlantUserData { FileName = "tree.plant" }.AttachTo(doc.Objects.Find(box)));
      string file = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N") + ".3dm");
      try
      {
        Assert.True(doc.SaveAs(file));
        // A new document replaces this one, as New does, so what is read comes from the file.
        RhinoDoc.Create(null);
        bool wasOpen;
        RhinoDoc read = RhinoDoc.Open(file, out wasOpen);

        var boxData = FlamingoObjectUserData.GetFlamingoUserData(read.Objects.Find(box));
        // Glow was never set, so it reads back false.
        Assert.True(boxData.Caustics && boxData.Thin && !boxData.Glow);
        Assert.Equal("tree.plant", FlamingoUserData.FromObject<PlantUserData>(read.Objects.Find(box)).FileName);
        Assert.Null(FlamingoLightUserData.GetFlamingoUserData(read.Objects.Find(box)));
        var sphereData = FlamingoLightUserData.GetFlamingoUserData(read.Objects.Find(sphere));
        Assert.True(sphereData.UseIesFile);
        Assert.Equal(2.5f, sphereData.Radius);
        Assert.Null(FlamingoObjectUserData.GetFlamingoUserData(read.Objects.Find(sphere)));
      }
      finally
      {
        File.Delete(file);
      }
    }
  }
}
