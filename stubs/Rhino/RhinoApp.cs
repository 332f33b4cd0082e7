// Stand-in for the host CAD program's API (Rhino.RhinoApp): the host's command line. Output goes to
// standard output; input comes from the words of a running script first, then from the command input
// (standard input in the host example), one line at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Rhino.Commands;

namespace Rhino
{
  public static class RhinoApp
  {
    static readonly Queue<string> g_script = new Queue<string>();

    public static event EventHandler Idle;
    public static event EventHandler Closing;

    public static Version Version => new Version(6, 0);

    public static int ExeVersion => Version.Major;

    public static int SdkVersion => 201705;

    public static int SdkServiceRelease => 0;

    public static bool IsRunningAutomated { get; set; }

    // Where answers that no script gave are read from; null means there are none.
    internal static TextReader CommandInput { get; set; }

    internal static TextWriter CommandOutput { get; set; } = Console.Out;

    public static string CommandPrompt { get; set; } = string.Empty;

    public static IntPtr MainWindowHandle()
    {
      return IntPtr.Zero;
    }

    public static void Write(string message)
    {
      CommandOutput.Write(message);
      CommandOutput.Flush();
    }

    public static void WriteLine(string message)
    {
      CommandOutput.WriteLine(message);
      CommandOutput.Flush();
    }

    public static void WriteLine(string format, params object[] args)
    {
      WriteLine(string.Format(format, args));
    }

    public static void SetCommandPrompt(string prompt)
    {
      CommandPrompt = prompt ?? string.Empty;
    }

    // Lets pending window messages run, as the host's Wait does.
    public static void Wait()
    {
      System.Windows.Forms.Application.DoEvents();
    }

    // The host program starts: answers come from `input` from now on.
    internal static void Start(TextReader input)
    {
      CommandInput = input;
      Runtime.HostUtils.RunningInRhino = true;
    }

    // The host program closes: Closing is raised, the document closed and every plug-in shut down.
    internal static void Exit()
    {
      RaiseClosing();
      RhinoDoc.ActiveDoc?.Close();
      PlugIns.PlugIn.ShutdownAll();
    }

    // Each handler runs on its own: one that throws is reported and the others still run.
    static void Raise(EventHandler handlers)
    {
      if (handlers == null)
        return;
      foreach (EventHandler handler in handlers.GetInvocationList())
      {
        try
        {
          handler(null, EventArgs.Empty);
        }
        catch (Exception e)
        {
          Runtime.HostUtils.ExceptionReport(e);
        }
      }
    }

    internal static void RaiseIdle()
    {
      Raise(Idle);
    }

    internal static void RaiseClosing()
    {
      Raise(Closing);
    }

    // Splits command-line text into words; quotes keep spaces inside one word.
    internal static List<string> SplitWords(string text)
    {
      var words = new List<string>();
      var word = new StringBuilder();
      bool quoted = false, any = false;
      foreach (char c in text ?? string.Empty)
      {
        if (c == '"')
        {
          quoted = !quoted;
          any = true;
        }
        else if (char.IsWhiteSpace(c) && !quoted)
        {
          if (any)
            words.Add(word.ToString());
          word.Clear();
          any = false;
        }
        else
        {
          word.Append(c);
          any = true;
        }
      }
      if (any)
        words.Add(word.ToString());
      return words;
    }

    // The next answer to a prompt: a word of the running script, else a line of the command input
    // (an empty line answers with the default, if any). Null at the end of input.
    internal static string ReadInput(string prompt, string promptDefault)
    {
      string shown = string.IsNullOrEmpty(promptDefault) ? prompt : prompt + " <" + promptDefault + ">";
      if (g_script.Count > 0)
      {
        string word = g_script.Dequeue();
        WriteLine("{0}: {1}", shown, word);
        return word == "_Enter" || word == "Enter" ? string.Empty : word;
      }
      if (CommandInput == null)
        return null;
      Write(shown + ": ");
      string line = CommandInput.ReadLine();
      if (line == null)
      {
        WriteLine(string.Empty);
        return null;
      }
      line = line.Trim();
      if (line.Length > 1 && line[0] == '"' && line[line.Length - 1] == '"')
        line = line.Substring(1, line.Length - 2);
      WriteLine(line);
      return line;
    }

    internal static string ReadInput(string prompt)
    {
      return ReadInput(prompt, null);
    }

    // Runs a script: its words are commands and the answers to their prompts. "!" cancels, "_NoEcho"
    // is a flag. Stops at the first unknown command.
    public static bool RunScript(string script, bool echo)
    {
      foreach (string word in SplitWords(script))
        g_script.Enqueue(word);
      bool ok = true;
      while (g_script.Count > 0)
      {
        string name = g_script.Dequeue();
        if (name == "!" || name == "_NoEcho" || name == "NoEcho" || name == "_Echo")
          continue;
        if (echo)
          WriteLine("Command: " + name);
        Result rc = Command.Run(name, RhinoDoc.ActiveDoc);
        if (rc == Result.UnknownCommand)
        {
          WriteLine("Unknown command: " + name);
          g_script.Clear();
          return false;
        }
        ok = rc == Result.Success;
      }
      return ok;
    }

    // Runs one typed line: its first word is the command, the rest answer the command's prompts
    // before the command input is read.
    internal static Result RunCommandLine(string line)
    {
      List<string> words = SplitWords(line);
      if (words.Count == 0)
        return Result.Nothing;
      g_script.Clear();
      for (int i = 1; i < words.Count; i++)
        g_script.Enqueue(words[i]);
      try
      {
        Result rc = Command.Run(words[0], RhinoDoc.ActiveDoc);
        if (rc == Result.UnknownCommand)
          WriteLine("Unknown command: " + words[0]);
        return rc;
      }
      finally
      {
        g_script.Clear();
      }
    }
  }
}
