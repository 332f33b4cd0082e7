using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Flamingo.Commands;
using Flamingo.Geometry;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.PlugIns;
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
      Utilities.SetDefaultRenderPlugIn(FlamingoIds.PlugIn);
    }

    // The host's own renderer is current again, as before the test.
    public void Dispose()
    {
      typeof(Utilities).GetField("g_default_render_plugin", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Guid.Empty);
      LoadedPlugIn.Instance.SetCurrent(false);
    }

    static Result Run(string command, params string[] answers)
    {
      string output;
      return Run(command, out output, answers);
    }

    static Result Run(string command, out string output, params string[] answers)
    {
      Command found = Command.Find(command);
      MethodInfo run = found.GetType().GetMethod("FlamingoRunCommand", BindingFlags.NonPublic | BindingFlags.Instance);
      TextReader input = RhinoApp.CommandInput;
      TextWriter printed = RhinoApp.CommandOutput;
      var writer = new StringWriter();
      RhinoApp.CommandInput = new StringReader(string.Join("\n", answers));
      RhinoApp.CommandOutput = writer;
      try
      {
        return (Result)run.Invoke(found, new object[] { RhinoDoc.ActiveDoc, RunMode.Scripted });
      }
      finally
      {
        RhinoApp.CommandInput = input;
        RhinoApp.CommandOutput = printed;
        output = writer.ToString();
      }
    }

    Guid AddBox(double x, string name)
    {
      Guid id = m_doc.Objects.AddMesh(Mesh.CreateFromBox(new BoundingBox(new Point3d(x, 0, 0), new Point3d(x + 2, 3, 4)), 1, 1, 1));
      var obj = m_doc.Objects.Find(id);
      obj.Attributes.Name = name;
      obj.CommitChanges();
      return id;
    }

    [Fact]
    public void RenderConstraintsAnswersSetPassesAndTimeAndAWrongAnswerLeavesThem()
    {
      RenderConstraints constraints = FlamingoDoc.FromRhinoDoc(m_doc).RenderConstraints;
      Run("FlamingoRenderConstraints", "Passes", "Enabled=Yes", "Passes=12");
      Run("FlamingoRenderConstraints", "Time", "Enabled=Yes", "Hours=1", "Minutes=5");
      Assert.True(constraints.IsValidPassConstraintSet);
      Assert.Equal(12, constraints.Passes);
      Assert.True(constraints.IsValidTimeConstraintSet);
      Assert.Equal(3900000u, constraints.Time);

      Assert.Equal(Result.Cancel, Run("FlamingoRenderConstraints", "Passes", "Passes=many"));
      Assert.Equal(12, constraints.Passes);
    }
  }
}
