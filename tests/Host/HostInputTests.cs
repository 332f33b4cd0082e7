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
        LoadedPlugIn.MakeHostRendererCurrent();
      }
    }
  }
}
