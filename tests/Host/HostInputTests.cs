using System;
using System.IO;
using System.Reflection;
using Flamingo.Commands;
using Flamingo.Tests.Plugin;
using Rhino;
using Rhino.Commands;
using Rhino.Render;
using Xunit;

namespace Flamingo.Tests.Host
{
  // Answers typed at the host's command line, as the plug-in's prompts read them.
  public class HostInputTests
  {
    // FlamingoRenderConstraints just behind its gates: Enter in the Passes prompt goes back to the
    // command's prompt, and Enter there ends the command with the passes kept.
    [Fact]
    public void EnterInASubPromptReturnsToTheUpperPrompt()
    {
      LoadedPlugIn.Load();
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      Guid previous = Utilities.DefaultRenderPlugInId;
      TextReader input = RhinoApp.CommandInput;
      Assert.True(Utilities.SetDefaultRenderPlugIn(FlamingoIds.PlugIn));
      try
      {
        RhinoApp.CommandInput = new StringReader("Passes\nPasses=5\n\n\n");
        MethodInfo run = typeof(FlamingoCommand).GetMethod("FlamingoRunCommand", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(Result.Success, run.Invoke(RenderConstraintsCommand.Instance, new object[] { doc, RunMode.Scripted }));
        Assert.Equal(5, FlamingoDoc.FromRhinoDoc(doc).RenderConstraints.Passes);
        Assert.Equal(-1, RhinoApp.CommandInput.Peek());
      }
      finally
      {
        RhinoApp.CommandInput = input;
        // The stand-in makes a renderer current but has no call to go back: other tests start with
        // the renderer they had.
        typeof(Utilities).GetField("g_default_render_plugin", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, previous);
      }
    }
  }
}
