/*
 * Runs a hidden command that toggles a per-document flag for skipping the decal check during
 * rendering, and it acts only under Rhino 5. On any later major version it prints a localized
 * notice and returns Failure before touching the document. Otherwise it reads the flag from the
 * Flamingo document's properties and shows the current value in a Yes/No prompt. Only an answer
 * that differs is written back, and then the Rhino document is marked modified.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.UI;

namespace Flamingo.Commands
{
  [CommandStyle(Rhino.Commands.Style.Hidden)]
  [System.Runtime.InteropServices.Guid("5465bc33-eaf2-4280-a452-cdb08eb9e681")]
  public class DisableDecalCheckWhenRendering : FlamingoCommand
  {
    public DisableDecalCheckWhenRendering() : base(false, true)
    {
      // Each construction overwrites the static Instance, so it points at the most recently
      // created command object.
      Instance = this;
    }

    public static DisableDecalCheckWhenRendering Instance { get; private set; }

    public override string EnglishName => "FlamingoDisableDecalCheckWhenRendering";

    protected override Rhino.Commands.Result FlamingoRunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      if (RhinoApp.Version.Major > 5)
      {
        RhinoApp.WriteLine(
          Localization.LocalizeString(
            "This command is only necessary in Rhino 5 and is unavailable in newer versions.",
            this,
            298));
        return Rhino.Commands.Result.Failure;
      }

      FlamingoDoc flamingoDoc = FlamingoDoc.FromRhinoDoc(doc);
      // Without a Flamingo document there are no properties to read, so the command tells the user
      // and fails.
      if (null == flamingoDoc)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No current Flamingo document found", 299));
        return Rhino.Commands.Result.Failure;
      }

      bool disableDecalCheckWhenRendering = flamingoDoc.Properties.DisableDecalCheckWhenRendering;
      string curValue = disableDecalCheckWhenRendering
        ? Localization.LocalizeString("Yes", this, 300)
        : Localization.LocalizeString("No", this, 301);
      // The current value seeds the ref argument and is echoed in angle brackets, and
      // acceptNothing is true, so pressing Enter keeps the value unchanged.
      Rhino.Commands.Result res = RhinoGet.GetBool(
        string.Format(
          Localization.LocalizeString("Disable decal check while rendering this document <{0}>?", this, 302),
          curValue),
        true,
        Localization.LocalizeString("No", this, 303),
        Localization.LocalizeString("Yes", this, 304),
        ref disableDecalCheckWhenRendering);
      // A cancelled or failed prompt still reports Success, since nothing was changed.
      if (Rhino.Commands.Result.Success != res) return Rhino.Commands.Result.Success;
      // Skipping an unchanged answer keeps the document from being flagged as modified for no
      // reason.
      if (disableDecalCheckWhenRendering == flamingoDoc.Properties.DisableDecalCheckWhenRendering) return Rhino.Commands.Result.Success;

      flamingoDoc.Properties.DisableDecalCheckWhenRendering = disableDecalCheckWhenRendering;
      doc.Modified = true;
      return Rhino.Commands.Result.Success;
    }
  }
}
