/*
 * Copies legacy plug-in data, such as plants and clouds, into the document's current data through
 * one call on the document wrapper. The command fails only when no wrapper exists for the Rhino
 * document, and otherwise reports success whatever the synchronization did.
 */
using System;
using System.Security.Cryptography;

using Rhino;
using Rhino.UI;
using Rhino.Commands;
using Rhino.Geometry;

using Flamingo;
using Flamingo.UI;

namespace Flamingo.Commands
{
  /// <summary>
  /// Imports legacy Flamingo user data (plants, clouds, etc.) into the Flamingo document
  /// </summary>
  [System.Runtime.InteropServices.Guid("A511C849-542E-49B2-83D0-86240461750C")]
  [Rhino.Commands.CommandStyle(Rhino.Commands.Style.ScriptRunner)]
  internal class FlamingnXtImportLegacyData : FlamingoCommand
  {
    public FlamingnXtImportLegacyData()
      : base(true, true)
    {
      Instance = this;
    }

    ///<summary>The only instance of the ImportLegacyData command.</summary>
    public static FlamingnXtImportLegacyData Instance { get; private set; }

    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoImportLegacyData"); }
    }

    protected override Rhino.Commands.Result FlamingoRunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      FlamingoDoc flamingo_doc = FlamingoDoc.FromRhinoDoc(doc);
      if (null == flamingo_doc)
      {
        return Rhino.Commands.Result.Failure;
      }
      // No result is checked here; all import work and error handling happen inside
      // `SynchronizeWithLegacyDoc`.
      flamingo_doc.SynchronizeWithLegacyDoc();
      return Rhino.Commands.Result.Success;
    }
  }
}
