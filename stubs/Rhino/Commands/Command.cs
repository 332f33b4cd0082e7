// Stand-in for the host CAD program's API (Rhino.Commands): commands registered by plug-ins (and the
// host) and run by name from the command line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rhino.PlugIns;

namespace Rhino.Commands
{
  public enum Result
  {
    Success = 0,
    Cancel = 1,
    Nothing = 2,
    Failure = 3,
    UnknownCommand = 4
  }

  public enum RunMode
  {
    Interactive = 0,
    Scripted = 1
  }

  [Flags]
  public enum Style
  {
    Hidden = 1,
    ScriptRunner = 2,
    DoNotRepeat = 8
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CommandStyleAttribute : Attribute
  {
    // The host example runs every command alike, whatever its style.
    public CommandStyleAttribute(Style styles)
    {
    }
  }

  public abstract class Command
  {
    static readonly List<Command> g_commands = new List<Command>();
    static readonly Stack<Command> g_running = new Stack<Command>();

    protected Command()
    {
    }

    public abstract string EnglishName { get; }

    public virtual string LocalName => EnglishName;

    public Guid Id => GetType().GUID;

    public PlugIn PlugIn { get; internal set; }

    protected virtual string CommandContextHelpUrl => string.Empty;

    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

    protected virtual void OnHelp()
    {
    }

    public static bool InCommand()
    {
      return g_running.Count > 0;
    }

    public static Guid[] GetCommandStack()
    {
      return g_running.Select(c => c.Id).ToArray();
    }

    // Registers one command; a second command with the same English name is refused.
    internal static bool Register(Command command, PlugIn plugIn)
    {
      if (command == null || Find(command.EnglishName) != null)
        return false;
      command.PlugIn = plugIn;
      g_commands.Add(command);
      return true;
    }

    // The command classes of an assembly, as the host registers them when it loads a plug-in.
    internal static List<Command> RegisterAll(Assembly assembly, PlugIn plugIn)
    {
      var added = new List<Command>();
      foreach (Type type in Runtime.HostUtils.ClassesOf(assembly, typeof(Command), false))
      {
        ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
        Command command;
        try
        {
          command = (Command)ctor.Invoke(null);
        }
        catch (Exception e)
        {
          RhinoApp.WriteLine("Unable to create command {0}: {1}", type.FullName, (e.InnerException ?? e).Message);
          continue;
        }
        if (Register(command, plugIn))
          added.Add(command);
      }
      return added;
    }

    public static string LookupCommandName(Guid commandId, bool englishName)
    {
      Command command = g_commands.FirstOrDefault(c => c.Id == commandId);
      return command == null ? null : englishName ? command.EnglishName : command.LocalName;
    }

    internal static void Unregister(PlugIn plugIn)
    {
      g_commands.RemoveAll(c => c.PlugIn == plugIn);
    }

    internal static Command Find(string name)
    {
      return g_commands.FirstOrDefault(c => string.Equals(c.EnglishName, name, StringComparison.OrdinalIgnoreCase))
        ?? g_commands.FirstOrDefault(c => string.Equals(c.LocalName, name, StringComparison.OrdinalIgnoreCase));
    }

    // Runs a command by name, as typed on the command line: "_" and "-" prefixes are dropped, "-"
    // asks for the scripted form.
    internal static Result Run(string name, RhinoDoc doc)
    {
      RunMode mode = RunMode.Interactive;
      string bare = name;
      while (bare.Length > 0 && (bare[0] == '_' || bare[0] == '-' || bare[0] == '.'))
      {
        if (bare[0] == '-')
          mode = RunMode.Scripted;
        bare = bare.Substring(1);
      }
      Command command = Find(bare);
      if (command == null)
        return Result.UnknownCommand;
      g_running.Push(command);
      try
      {
        return command.RunCommand(doc, mode);
      }
      finally
      {
        g_running.Pop();
      }
    }
  }
}
