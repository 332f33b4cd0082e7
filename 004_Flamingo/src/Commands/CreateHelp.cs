// CreateHelp
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;

using Rhino.Input;
using Rhino.Input.Custom;
using Flamingo.UI;

namespace Flamingo.Commands
{
  [CommandStyle(Style.ScriptRunner)]
  [System.Runtime.InteropServices.Guid("2bdf2b81-cae4-41cd-9c81-7d7d8967bc18")]
  public class CreateHelp : FlamingoCommand
  {
    /// <summary>
    /// Desktop folder that receives command help pages; `DumpCommandLinks` and
    /// `WriteCommandHtmlFile` each resolve it on their own, so both must use this same name for the
    /// dictionary links to match the files.
    /// </summary>
    private const string COMMANDS_FOLDER = "Flamingo nXt Commands Help";
    /// <summary>
    /// Prefix only: `DumpClasses` appends the assembly's file name without extension, so each
    /// scanned assembly gets its own folder, e.g. an assembly at "...\Foo.dll" writes to this
    /// prefix plus "Foo".
    /// </summary>
    private const string INTERFACE_FOLDER = "Flamingo nXt Interface Help for ";
    public CreateHelp()
      : base(false, true)
    {
      // Stores the object Rhino constructs, so the static `Instance` property returns the
      // registered command.
      Instance = this;
    }

    ///<summary>The only instance of the CreateHelp command.</summary>
    public static CreateHelp Instance { get; private set; }

    public override string EnglishName
    {
      // Returned as a plain literal, not passed through `LOC.COMMANDNAME` as the other commands
      // here do.
      get { return "FlamingoCreateHelp"; }
    }

    protected override Rhino.Commands.Result FlamingoRunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      // The bool results of the three dump calls are ignored, so the command reports `Success`
      // even when a folder or file could not be written.
      DumpCommandLinks();
      DumpClasses(GetType().Assembly); // Flamingo.nXt.rhp's interfaces
      // The two calls scan the assembly holding this command and the one holding `FlamingoHelp`;
      // each writes to its own interface folder.
      DumpClasses(typeof(FlamingoHelp).Assembly); // Flamingo.nXt.Common.dll's interfaces
      RhinoApp.WriteLine("Check your desktop for Flamingo... folders containing new help files.");
      return Rhino.Commands.Result.Success;
    }

    protected bool DumpClasses(System.Reflection.Assembly assembly)
    {
      try
      {
        // When no localizable user controls are found, this returns true without creating any
        // folder.
        string[] names = FlamingoHelp.GetLocalizableUserControlsFromAssembly(assembly, true);
        if (names == null || names.Length < 1)
          return true;
        string interface_folder = MakeOutputFolder(INTERFACE_FOLDER + Path.GetFileNameWithoutExtension(assembly.Location));
        // Build _help_dictionary.txt building up as we go...
        using (StreamWriter sw = new StreamWriter(Path.Combine(interface_folder, "_help_dictionary.txt")))
        {
          for (int i = 0; i < names.Length; i++)
          {
            WriteInterfaceHtmlFile(interface_folder, names[i]);
            // The key is the raw class name, but the URL uses `Help.EncodeString`, the same
            // encoding `WriteInterfaceHtmlFile` uses for the file name, so the link points at that
            // file. The entry is written even if that page failed, since its bool is ignored.
            sw.WriteLine(@"<HELP type=""interface"" key=""" + names[i] + @""" help_url=""redirects/interface/" + Help.EncodeString(names[i]) + @".html"" />");
          }
        }
        return true;
      }
      catch (System.Exception)
      {
      }
      // Any exception, from folder creation, the dictionary writer or name lookup, lands here; a
      // dictionary file may be left partly written.
      return false;
    }
    protected bool WriteInterfaceHtmlFile(string folder, string className)
    {
      // The encoded name is used only for the file name; the raw class name still appears in the
      // HTML comment and title.
      string name = Help.EncodeString(className);
      try
      {
        using (StreamWriter sw = new StreamWriter(Path.Combine(folder, name + ".html")))
        {
          sw.WriteLine(@"<html>");
          sw.WriteLine(@"  <!-- TODO: Document this interface " + className + @" -->");
          sw.WriteLine(@"  <head>");
          sw.WriteLine(@"    <title>" + className + @"</title>");
          // A zero-second refresh sends the browser straight to underconstruction.html one folder
          // up; the link in the body covers browsers that ignore refresh.
          sw.WriteLine(@"    <meta http-equiv=""refresh"" content=""0; url=../underconstruction.html"" />");
          sw.WriteLine(@"  </head>");
          sw.WriteLine(@"  <body>");
          sw.WriteLine(@"    <a href=""../underconstruction.html"">");
          sw.WriteLine(@"      Under construction...");
          sw.WriteLine(@"    </a>");
          sw.WriteLine(@"  </body>");
          sw.WriteLine(@"</html>");
        }
        return true;
      }
      catch (System.Exception)
      {
      }
      return false;
    }

    protected string MakeOutputFolder(string folderName)
    {
      // Existing folders are reused, and `StreamWriter` truncates existing files, so running the
      // command again replaces earlier output.
      string folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), folderName);
      if (!System.IO.Directory.Exists(folder))
      {
        System.IO.Directory.CreateDirectory(folder);
      }
      return folder;
    }

    protected bool DumpCommandLinks()
    {
      try
      {
        string commands_folder = MakeOutputFolder(COMMANDS_FOLDER);
        // Build _help_dictionary.txt building up as we go...
        using (StreamWriter sw = new StreamWriter(Path.Combine(commands_folder, "_help_dictionary.txt")))
        {
          // The dictionary is opened before the loop and gets one line per command that still
          // lacks help.
          foreach (Rhino.Commands.Command cmd in PlugIn.GetCommands())
          {
            // Only commands for which `Help.CommandHelpUrl` returns null or empty get a page and a
            // dictionary entry; commands that already resolve to a URL are skipped.
            if (string.IsNullOrEmpty(Help.CommandHelpUrl(cmd.EnglishName, this)))
            {
              WriteCommandHtmlFile(cmd.EnglishName);
              // {0} takes the raw English name as the key and {1} the encoded name, matching the
              // file name `WriteCommandHtmlFile` produces.
              sw.WriteLine(@"<COMMANDURL english_command_name=""{0}"" help_url=""redirects/commands/{1}.html"" />", cmd.EnglishName, Help.EncodeString(cmd.EnglishName));
            }
          }
        }
        return true;
      }
      catch (System.Exception)
      {
      }
      return false;
    }
    protected bool WriteCommandHtmlFile(string commandName)
    {
      try
      {
        // Resolved again for each command; once the first call has created the folder, the
        // existence check just returns it.
        string commands_folder = MakeOutputFolder(COMMANDS_FOLDER);
        using (StreamWriter sw = new StreamWriter(Path.Combine(commands_folder, Help.EncodeString(commandName) + ".html")))
        {
          sw.WriteLine(@"<html>");
          sw.WriteLine(@"  <!-- TODO: Document this command " + commandName + @" -->");
          sw.WriteLine(@"  <head>");
          sw.WriteLine(@"    <title>" + commandName + @"</title>");
          sw.WriteLine(@"    <meta http-equiv=""refresh"" content=""0; url=../underconstruction.html"" />");
          sw.WriteLine(@"  </head>");
          sw.WriteLine(@"  <body>");
          sw.WriteLine(@"    <a href=""../underconstruction.html"">");
          sw.WriteLine(@"      Under construction...");
          sw.WriteLine(@"    </a>");
          sw.WriteLine(@"  </body>");
          sw.WriteLine(@"</html>");
        }
        return true;
      }
      catch (System.Exception)
      {
      }
      return false;
    }
    /// <summary>
    /// Same folder and encoded file name as the HTML page but with a .md extension, so both can
    /// exist side by side for one command.
    /// </summary>
    protected bool WriteCommandMdFile(string commandName)
    {
      try
      {
        string commands_folder = MakeOutputFolder(COMMANDS_FOLDER);
        using (StreamWriter sw = new StreamWriter(Path.Combine(commands_folder, Help.EncodeString(commandName) + ".md")))
        {
          // The lines between the two "---" markers form a YAML front-matter block that gives
          // layout, title, categories and keywords.
          sw.WriteLine(@"---");
          sw.WriteLine(@"layout: toc-page");
          sw.WriteLine(@"title: " + commandName);
          sw.WriteLine(@"author: helpwriter@docs.example");
          sw.WriteLine(@"categories: ['Commands']");
          sw.WriteLine(@"keywords: ['commands', 'command', '" + commandName + @"']");
          sw.WriteLine(@"TODO: 1");
          sw.WriteLine(@"COMMAND: 1");
          sw.WriteLine(@"---");
          sw.WriteLine(@"");
          sw.WriteLine(@"");
          sw.WriteLine(@"# " + commandName);
          // An attribute-list line that assigns the toc-title class to the heading above it in
          // Markdown processors that support this syntax.
          sw.WriteLine(@"{: .toc-title }");
          sw.WriteLine(@"");
          sw.WriteLine(@"Under construction");
        }
        return true;
      }
      catch (System.Exception)
      {
      }
      return false;
    }
  }
}
