using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Flamingo.Commands;
using Flamingo.Geometry;
using Microsoft.Win32;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI;
using Xunit;

namespace Flamingo.Tests.Plugin
{
  /// <summary>
  /// The plug-in's command jobs, tried just behind the licence gate (which the host's stand-in refuses): Flamingo is
  /// made current as the host makes it, then the command's own FlamingoRunCommand runs on a new document, its prompts
  /// answered from the host's command input.
  /// </summary>
  public class CommandTests : IDisposable
  {
    readonly RhinoDoc m_doc;

    public CommandTests()
    {
      LoadedPlugIn.Load();
      m_doc = RhinoDoc.Create(null);
      // Flamingo is made current so its commands run as they do for the current renderer.
      Utilities.SetDefaultRenderPlugIn(FlamingoIds.PlugIn);
    }

    // The test's document closes (which ends the realtime preview's worker) and the host's renderer is current again.
    public void Dispose()
    {
      // A new document closes the test's one.
      RhinoDoc.Create(null);
      LoadedPlugIn.MakeHostRendererCurrent();
    }

    static Result Run(string command, params string[] answers)
    {
      string output;
      return Run(command, out output, answers);
    }

    static Result Run(string command, out string output, params string[] answers)
    {
      Command found = Command.Find(command);
      // FlamingoRunCommand is a non-public instance method, so reflection calls it past the
      // command's public entry.
      MethodInfo run = found.GetType().GetMethod("FlamingoRunCommand", BindingFlags.NonPublic | BindingFlags.Instance);
      TextReader input = RhinoApp.CommandInput;
      TextWriter printed = RhinoApp.CommandOutput;
      var writer = new StringWriter();
      // Each answer is one line. Once the reader runs out, the command cancels.
      RhinoApp.CommandInput = new StringReader(string.Concat(answers.Select(answer => answer + "\n")));
      RhinoApp.CommandOutput = writer;
      try
      {
        // Scripted mode makes the prompts read from the command input.
        return (Result)run.Invoke(found, new object[] { RhinoDoc.ActiveDoc, RunMode.Scripted });
      }
      finally
      {
        // Input and output are restored even on failure, and output is filled in either way.
        RhinoApp.CommandInput = input;
        RhinoApp.CommandOutput = printed;
        output = writer.ToString();
      }
    }

    Guid AddBox(double x, string name)
    {
      // Each box is 2 by 3 by 4 starting at x, so boxes placed 10 apart never touch.
      Guid id = m_doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(new Point3d(x, 0, 0), new Point3d(x + 2, 3, 4)), 1, 1, 1));
      var obj = m_doc.Objects.Find(id);
      obj.Attributes.Name = name;
      // CommitChanges stores the name on the document's object.
      obj.CommitChanges();
      return id;
    }

    [Fact]
    public void RenderConstraintsAnswersSetPassesAndTimeAndAWrongAnswerLeavesThem()
    {
      RenderConstraints constraints = FlamingoDoc.FromRhinoDoc(m_doc).RenderConstraints;
      // Each option's answer is kept as it is given; Enter in an option's prompt returns to the command's
      // prompt, and Enter there ends the command; the end of the answers cancels.
      Assert.Equal(Result.Success, Run("FlamingoRenderConstraints", "Passes", "Enabled=Yes", "Passes=12", "", "Time", "Enabled=Yes", "Hours=1", "Minutes=5", "", ""));
      Assert.True(constraints.IsValidPassConstraintSet);
      Assert.Equal(12, constraints.Passes);
      Assert.True(constraints.IsValidTimeConstraintSet);
      // 1 hour 5 minutes is 3,900 s, which is 3,900,000 ms.
      Assert.Equal(3900000u, constraints.Time);

      // "many" is no number, so the command cancels and passes stays at 12.
      Assert.Equal(Result.Cancel, Run("FlamingoRenderConstraints", "Passes", "Passes=many"));
      Assert.Equal(12, constraints.Passes);
    }

    [Fact]
    public void TagObjectsAsLightsThenPointASpotAtAPoint()
    {
      Guid first = AddBox(0, "lamp"), second = AddBox(10, "lamp");
      string output;
      // The answer "lamp" picks both boxes by their shared name.
      Assert.Equal(Result.Success, Run("FlamingoTagObjectsAsLights", out output, "lamp"));
      Assert.Contains("2 Objects tagged", output);
      foreach (Guid id in new[] { first, second })
        using (FlamingoLight light = FlamingoLightUserData.GetFlamingoUserData(m_doc.Objects.Find(id)).GetFlamingoLight())
          Assert.Equal(FlamingoLightType.Point, light.LightType);
      // Tagging the first box again, by its id, is refused.
      Run("FlamingoTagObjectsAsLights", out output, first.ToString());
      Assert.Contains("Object already tagged as light", output);

      // The light browser makes the second a spot and hands it to the aim command.
      var obj = m_doc.Objects.Find(second);
      var userData = FlamingoLightUserData.GetFlamingoUserData(obj);
      using (FlamingoLight light = userData.GetFlamingoLight())
      {
        light.Distribution = FlamingoLightDistribution.Spot;
        light.Beam = (float)(Math.PI / 4);
        userData.SetFlamingoLight(light);
      }
      // The aim command takes its object from a private static serial number, which is set here as
      // the light browser sets it.
      typeof(FlamingonXtPointTaggedLight).GetField("ObjectSerialNumber", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, obj.RuntimeSerialNumber);
      // The target is level with the middle of the second box in y and z, so the aim lies along
      // +X. The answer 60 sets the beam to 60 degrees, which is pi/3.
      Assert.Equal(Result.Success, Run("FlamingoPointTaggedLights", "31,1.5,2", "60"));
      userData = FlamingoLightUserData.GetFlamingoUserData(m_doc.Objects.Find(second));
      Vector3d direction = userData.Direction;
      direction.Unitize();
      Assert.Equal(1, direction.X, 6);
      using (FlamingoLight light = userData.GetFlamingoLight())
        Assert.Equal(Math.PI / 3, light.Beam, 5);
    }

    [Fact]
    public void RealtimeWindowShowsTheSceneWhileTheWorkerRuns()
    {
      AddBox(0, "box");
      string output;
      Assert.Equal(Result.Success, Run("FlamingoRT", ""));
      var panel = (Control)Panels.GetPanel(typeof(Flamingo.Windows.UserControls.Render.RealTimePanel).GUID, m_doc.RuntimeSerialNumber);
      var display = panel.Controls.Find("m_display", true).OfType<Flamingo.Windows.Render.Realtime.Display>().Single();
      var watch = Stopwatch.StartNew();
      int colours = 0;
      // A blank display is one colour, so two colours mean a render has shown.
      while (colours < 2 && watch.Elapsed.TotalSeconds < 30)
      {
        // Pumping messages and idle lets the panel and worker draw.
        Application.DoEvents();
        RhinoApp.RaiseIdle();
        using (var image = new System.Drawing.Bitmap(display.Width, display.Height))
        {
          display.DrawToBitmap(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height));
          colours = Enumerable.Range(0, image.Width * image.Height).Select(i => image.GetPixel(i % image.Width, i / image.Width)).Distinct().Count();
        }
      }
      Assert.True(colours > 1, "the realtime display shows no render");
      Run("FlamingonIsRtRunning", out output);
      Assert.Contains("worker thread is alive", output);
      Panels.ClosePanel(typeof(Flamingo.Windows.UserControls.Render.RealTimePanel).GUID);
      // A new document ends the realtime worker.
      RhinoDoc.Create(null);
      Run("FlamingonIsRtRunning", out output);
      Assert.Contains("worker thread is not currently alive", output);
    }

    static bool LightingPanelOpen()
    {
      return Panels.GetOpenPanelIds().Contains(typeof(Flamingo.Windows.Legacy.FlamingoNXtDockBarUserControlLighting).GUID);
    }

    [Fact]
    public void ControlPanelShownHiddenAndToggled()
    {
      Assert.Equal(Result.Success, Run("FlamingoShowControlPanel"));
      Assert.True(LightingPanelOpen());
      Assert.Equal(Result.Success, Run("FlamingoHideControlPanel"));
      Assert.False(LightingPanelOpen());
      // The panel is hidden, so the first toggle opens it and the second closes it.
      Run("FlamingoToggleControlPanel");
      Assert.True(LightingPanelOpen());
      Run("FlamingoToggleControlPanel");
      Assert.False(LightingPanelOpen());
    }

    [Fact]
    public void RenderFarmJobWritesTheModelAndTasksWithThePassesAskedAndRefusesAnEmptyName()
    {
      AddBox(0, "box");
      string farmFolder = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(farmFolder);
      // The farm's folder, as the farm client configures it.
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\McNeel\nXtRenderFarm"))
        key.SetValue("Farm", farmFolder);
      try
      {
        // What the farm window's model does once the window closes (the window and its model are WPF).
        using (var farm = new Flamingo.Render.Farm())
        {
          Assert.True(farm.Initialize(false, false));
          farm.StartMode = Flamingo.Render.Farm.StartModeFlag.Now;
          farm.Passes = 7;
          // An empty job name fails and leaves the farm folder empty.
          Assert.Equal(Result.Failure, farm.SliceAndSendJob(m_doc, RunMode.Scripted, string.Empty));
          Assert.Empty(Directory.GetDirectories(farmFolder));
          Assert.Equal(Result.Success, farm.SliceAndSendJob(m_doc, RunMode.Scripted, "night"));
        }
        string job = Path.Combine(farmFolder, "night");
        Assert.True(File.Exists(Path.Combine(job, "0.nXtModel")));
        string tasks = File.ReadAllText(Path.Combine(job, "job.txt"));
        // "Render 7 0" carries the 7 passes set above.
        Assert.Contains("Render 7 0", tasks);
        Assert.Contains("StartJob", tasks);
      }
      finally
      {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\McNeel\nXtRenderFarm", true))
          key.DeleteValue("Farm");
        Directory.Delete(farmFolder, true);
      }
    }

    // What Host.exe prints for the commands, its settings kept in the given folder.
    static string RunHost(string settings, string commands)
    {
      string host = Path.Combine(Path.GetDirectoryName(typeof(CommandTests).Assembly.Location), "Host.exe");
      // Only standard output is read here, so errors do not reach the returned text.
      var info = new ProcessStartInfo("mono", "\"" + host + "\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
      info.EnvironmentVariables["HOST_SETTINGS_DIR"] = settings;
      using (Process process = Process.Start(info))
      {
        process.StandardInput.Write(commands);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
      }
    }

    [Fact]
    public void PreviewOptionToggledIsKeptForTheNextRun()
    {
      // A fresh folder per run keeps settings from other runs out.
      string settings = Path.Combine(Path.GetTempPath(), "preview-options-" + Guid.NewGuid().ToString("N"));
      try
      {
        Assert.Contains("Sleep=Enabled", RunHost(settings, "FlamingonTestPreviewOptions Sleep\n\nExit\n"));
        string next = RunHost(settings, "FlamingonTestPreviewOptions\n\nExit\n");
        Assert.Contains("Sleep=Disabled", next);
        Assert.DoesNotContain("Sleep=Enabled", next);
      }
      finally
      {
        Directory.Delete(settings, true);
      }
    }

    [Fact]
    public void CreateHelpWritesThePagesOfTheCommandsAndOfTheWindowsThatLoad()
    {
      // The help pages go into desktop folders, and the finally block removes them.
      string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
      string[] folders = { "Flamingo nXt Commands Help", "Flamingo nXt Interface Help for Flamingo", "Flamingo nXt Interface Help for Flamingo.nXt.Common" };
      try
      {
        Assert.Equal(Result.Success, Run("FlamingoCreateHelp"));
        Assert.True(File.Exists(Path.Combine(desktop, folders[0], "flamingocreatehelp.html")));
        // Under Mono the WPF windows do not load; the others have their pages.
        Assert.True(File.Exists(Path.Combine(desktop, folders[1], "flamingo.windows.legacy.flamingonxtdockbarusercontrollighting.html")));
        Assert.True(File.Exists(Path.Combine(desktop, folders[2], "flamingo.windows.progressform.html")));
      }
      finally
      {
        foreach (string folder in folders)
          if (Directory.Exists(Path.Combine(desktop, folder)))
            Directory.Delete(Path.Combine(desktop, folder), true);
      }
    }

    [Fact]
    public void MakeCurrentMakesFlamingoTheRendererOnce()
    {
      // The host renderer is made current first, so the first run has something to change and the
      // second returns Nothing.
      LoadedPlugIn.MakeHostRendererCurrent();
      string output;
      Assert.Equal(Result.Success, Run("FlamingoMakeCurrent", out output));
      Assert.Contains("Flamingo is now the current render plug-in", output);
      Assert.Equal(FlamingoIds.PlugIn, Utilities.DefaultRenderPlugInId);
      Assert.Equal(Result.Nothing, Run("FlamingoMakeCurrent", out output));
      Assert.Contains("already", output);
    }
  }
}
