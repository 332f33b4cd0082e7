// Stand-in for the host CAD program itself (the start of the plug-in): it loads the plug-in
// assemblies named on its command line into the host API stand-in (stubs/Rhino), prints what
// loaded, raises the idle event, then runs the commands read from standard input, one a line, from
// within its message loop: windows are answered while it waits for a line.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;

namespace Host
{
  static class Program
  {
    [STAThread]
    static int Main(string[] args)
    {
      string[] plugins = args.Length > 0 ? args : new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Flamingo.dll") };
      g_ui.CreateControl();
      g_input = new LineInput(Console.In, () => g_ui.BeginInvoke((MethodInvoker)RunLines));
      RhinoApp.Start(g_input);
      HostCommands.Register();
      RhinoDoc.Create(null);
      foreach (string path in plugins)
        Load(path);
      Idle();

      RhinoApp.Write("Command: ");
      g_busy = false;
      g_ui.BeginInvoke((MethodInvoker)RunLines);
      Application.Run(g_loop);
      RhinoApp.Exit();
      return 0;
    }

    static readonly Control g_ui = new Control(); // lines are announced to the UI thread through it
    static readonly ApplicationContext g_loop = new ApplicationContext();
    static LineInput g_input;
    static bool g_busy = true; // the start or a command runs: lines wait

    // Runs the lines that have come, one at a time, on the UI thread (not while a command runs); the
    // end of input or Exit ends the message loop.
    static void RunLines()
    {
      string line;
      while (!g_busy && g_input.TryReadLine(out line))
      {
        g_busy = true;
        if (line == null)
        {
          g_loop.ExitThread();
          return;
        }
        RhinoApp.WriteLine(line);
        try
        {
          RhinoApp.RunCommandLine(line);
        }
        catch (Exception e)
        {
          RhinoApp.WriteLine("Command failed: {0}", e);
        }
        Idle();
        if (HostCommands.ExitRequested)
        {
          g_loop.ExitThread();
          return;
        }
        RhinoApp.Write("Command: ");
        g_busy = false;
      }
    }

    static void Load(string path)
    {
      Guid id;
      LoadPlugInResult rc;
      try
      {
        rc = PlugIn.LoadPlugIn(path, out id);
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine("Plug-in {0} failed to load: {1}", path, e);
        return;
      }
      PlugIn plugin = PlugIn.Find(id);
      if (plugin == null)
      {
        RhinoApp.WriteLine("Plug-in {0} not loaded ({1}).", path, rc);
        return;
      }
      string[] commands = plugin.GetCommands().Select(c => c.EnglishName).ToArray();
      RhinoApp.WriteLine("Loaded plug-in {0} {1} ({2}) from {3}", plugin.Name, plugin.Version, plugin.Id, path);
      RhinoApp.WriteLine("  {0} commands: {1}", commands.Length, string.Join(" ", commands));
    }

    // The host is idle between commands: window messages run, then the idle event.
    static void Idle()
    {
      Application.DoEvents();
      RhinoApp.RaiseIdle();
    }
  }
}
