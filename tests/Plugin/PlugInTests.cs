using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Flamingo;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.Render;
using Rhino.UI;
using Xunit;

namespace Flamingo.Tests.Plugin
{
  /// <summary>
  /// The plug-in (Flamingo.dll) loaded once through the host stand-in, as the host example loads it.
  /// </summary>
  public static class LoadedPlugIn
  {
    static readonly Lazy<LoadPlugInResult> g_load = new Lazy<LoadPlugInResult>(() =>
    {
      if (RhinoDoc.ActiveDoc == null)
        RhinoDoc.Create(null);
      Guid id;
      return PlugIn.LoadPlugIn(Path.Combine(Path.GetDirectoryName(typeof(LoadedPlugIn).Assembly.Location), "Flamingo.dll"), out id);
    });

    public static LoadPlugInResult Load()
    {
      return g_load.Value;
    }

    public static FlamingonXtPlugIn Instance
    {
      get { Load(); return PlugIn.Find(FlamingoIds.PlugIn) as FlamingonXtPlugIn; }
    }

    // The host stand-in makes a renderer current but has no call to go back to its own: a test that made
    // Flamingo current puts the host's renderer back, as the other tests start with it.
    public static void MakeHostRendererCurrent()
    {
      typeof(Utilities).GetField("g_default_render_plugin", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Guid.Empty);
      Instance.SetCurrent(false);
    }
  }

  public class PlugInTests
  {
    [Fact]
    public void LoadRegistersCommandsContentAndPanels()
    {
      Assert.Contains(LoadedPlugIn.Load(), new[] { LoadPlugInResult.Success, LoadPlugInResult.SuccessAlreadyLoaded });
      FlamingonXtPlugIn plugin = LoadedPlugIn.Instance;
      Assert.NotNull(plugin);

      // Every command class of the plug-in is registered under its English name.
      Type[] types;
      try
      {
        types = typeof(FlamingonXtPlugIn).Assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException e)
      {
        // Under Mono the classes that hold WPF types do not load; no command is among them.
        types = e.Types;
      }
      var commandTypes = types.Where(t => t != null && !t.IsAbstract && typeof(Command).IsAssignableFrom(t)).ToArray();
      Assert.Equal(37, commandTypes.Length);
      foreach (var type in commandTypes)
      {
        Command registered = plugin.GetCommands().FirstOrDefault(c => c.GetType() == type);
        Assert.NotNull(registered);
        Assert.Same(registered, Command.Find(registered.EnglishName));
      }

      // The render content of Flamingo.nXt.Common is registered: each type can be made by its id.
      foreach (var type in new[] { typeof(FlamingoAdvancedRenderMaterial), typeof(FlamingoGlassRenderMaterial), typeof(FlamingoRenderEnvironment), typeof(FlamingoRenderTexture) })
        Assert.IsAssignableFrom(type, RenderContent.Create(type.GUID, null, null, ShowContentChooserFlags.None, RhinoDoc.ActiveDoc));

      // The lighting dock panel and the realtime panel.
      Assert.Contains(typeof(Flamingo.Windows.Legacy.FlamingoNXtDockBarUserControlLighting).GUID, Panels.RegisteredPanelIds);
      Assert.Contains(typeof(Flamingo.Windows.UserControls.Render.RealTimePanel).GUID, Panels.RegisteredPanelIds);
    }

    [Fact]
    public void LegacyPlugInIsLoadedAtIdle()
    {
      LoadedPlugIn.Load();
      RhinoApp.RaiseIdle();
      Assert.Contains(PlugIn.LoadedPlugIns, p => p.Assembly.GetName().Name == "Flamingo.Legacy");
    }

    static string Run(string line, Result expected)
    {
      return Run(() => RhinoApp.RunCommandLine(line), expected);
    }

    // What the run printed on the host's command line.
    static string Run(Func<Result> run, Result expected)
    {
      var output = new StringWriter();
      var old = RhinoApp.CommandOutput;
      RhinoApp.CommandOutput = output;
      try
      {
        Assert.Equal(expected, run());
      }
      finally
      {
        RhinoApp.CommandOutput = old;
      }
      return output.ToString();
    }

    [Fact]
    public void CommandPassesTheRendererGateThenTheLicenceGateRefuses()
    {
      LoadedPlugIn.Load();
      // Not the current renderer: the command asks to make it current; No stops it there.
      string declined = Run("FlamingoClearBitmapCache No", Result.Failure);
      Assert.Contains("Make Flamingo the current render plug-in?", declined);
      Assert.DoesNotContain("license", declined, StringComparison.OrdinalIgnoreCase);
      Assert.False(FlamingonXtPlugIn.IsCurrentRenderPlugIn);

      // Yes makes it current; then the licence is asked for, and the host stand-in refuses it.
      string refused = Run("FlamingoClearBitmapCache Yes", Result.Failure);
      Assert.True(FlamingonXtPlugIn.IsCurrentRenderPlugIn);
      Assert.Contains("license", refused, StringComparison.OrdinalIgnoreCase);

      // Rendering goes through the same gate.
      string render = Run(() => LoadedPlugIn.Instance.RenderDocument(RhinoDoc.ActiveDoc, RunMode.Scripted, false), Result.Failure);
      Assert.Contains("license", render, StringComparison.OrdinalIgnoreCase);
    }
  }
}
