/*
 * Accepts drops of files with three extensions onto Rhino objects, layers and views. A drop first
 * tries the material files: each one is matched to a document material by its recorded import
 * path, or else loaded and added, and the first resulting id is assigned to the target object or
 * layer. If no material id results, the first plant or ground-cover file is handed to a Rhino
 * command instead. Initialize creates the single instance, and its base constructor registers that
 * instance with native code.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Render;

using Flamingo.Windows;


namespace Flamingo
{
  class FileDropTarget : DropTarget
  {
    /// <summary>
    /// These are compared with the result of Path.GetExtension, which includes the leading dot, and
    /// case is ignored, so a file ending in .armaterial also matches.
    /// </summary>
    const string MATERIAL_EXTENSION = ".ArMaterial";
    const string PLANT_EXTENSION = ".ArPlant";
    const string GROUND_COVER_EXTENSION = ".ArGroundCover";

    /// <summary>
    /// Keeps the single instance reachable; without this reference the object could be collected,
    /// and its finalizer would then delete the native drop target.
    /// </summary>
    private static FileDropTarget g_the_one_and_only;

    /// <summary>
    /// This body runs after the base constructor has created the native target, so each setter
    /// below already has a valid Id to pass to native code.
    /// </summary>
    private FileDropTarget()
    {
      Enable = true;
      AllowDropOnObject = true;
      AllowDropOnRhinoView = true;
      AllowDropOnLayer = true;
      DeselectAllOnDrag = true;
    }

    /// <summary>
    /// Later calls keep the first instance and create nothing.
    /// </summary>
    internal static void Initialize()
    {
      if (null != g_the_one_and_only)
        return;
      g_the_one_and_only = new FileDropTarget();
    }

    /// <summary>
    /// Returns true as soon as at least one dropped file has any of the three extensions, even if
    /// other files do not; a null DataObject, which WrapDataObject can produce, is refused.
    /// </summary>
    protected override bool SupportDataObject(DataObject data)
    {
      if (null == data)
        return false;

      var extensions = new[] { MATERIAL_EXTENSION, PLANT_EXTENSION, GROUND_COVER_EXTENSION };

      var fileDropList = data.GetFileDropList();
      var rc = extensions.Any(extension => fileDropList.Cast<string>().Any(file => extension.Equals(Path.GetExtension(file), StringComparison.OrdinalIgnoreCase)));
      return rc;
    }

    /// <summary>
    /// Returns the first plant or ground-cover file in drop order, because the loop body returns on
    /// the first match; gives an empty string when there is none.
    /// </summary>
    string OnPlantDropFilesHelper(DataObject dataObject)
    {
      string[] extensions = { PLANT_EXTENSION, GROUND_COVER_EXTENSION };

      foreach (var file in dataObject.GetFileDropList().Cast<string>().Where(file => extensions.Any(extension => extension.Equals(Path.GetExtension(file), StringComparison.OrdinalIgnoreCase))))
        return file;

      return string.Empty;
    }

    /// <summary>
    /// Every material file in the drop is processed, but only the first id is kept. Example:
    /// dropping A.ArMaterial (already imported) and then B.ArMaterial (new) reuses A, loads and
    /// adds B, and returns A's id. Guid.Empty means no material file was found or none matched or
    /// loaded.
    /// </summary>
    Guid OnMaterialDropFilesHelper(RhinoDoc doc, DataObject dataObject)
    {
      var id = Guid.Empty;
      foreach (var file in dataObject.GetFileDropList())
      {
        if (MATERIAL_EXTENSION.Equals(Path.GetExtension(file), StringComparison.OrdinalIgnoreCase))
        {
          var rvalue = MaterialFromFileName(doc, file);
          if (rvalue != Guid.Empty)
          {
            if (id == Guid.Empty)
              id = rvalue;
          }
          else
          {
            // A file that does not load as a RenderMaterial is skipped and leaves id unchanged.
            var material = RenderContent.LoadFromFile(file) as RenderMaterial;
            if (null != material)
            {
              RenderContent.AddPersistentRenderContent(material);
              if (id == Guid.Empty)
                id = material.Id;
            }
          }
        }
      }

      return id;
    }

    /// <summary>
    /// Matches a document material whose ImportedFileName field equals the full path exactly, case
    /// included. A null doc falls back to the active document; a blank path or no document gives
    /// Guid.Empty.
    /// </summary>
    Guid MaterialFromFileName(RhinoDoc doc, string fileName)
    {
      // Documents need to be wired up differently than they are now. Right now there is the
      // single document, which spans all the Rhino documents out there + all the Flamingo documents
      // in Rhino. In a brave new world, every Rhino document would be covered by it's own Flamingo document
      // which would allow loading document-specific data without cross-talk.
      doc = doc ?? RhinoDoc.ActiveDoc;

      if (null == doc || string.IsNullOrWhiteSpace(fileName))
        return Guid.Empty;

      foreach (var material in doc.RenderMaterials)
      {
        string imported_file_name;
        if (material.Fields.TryGetValue(FlamingoRenderMaterial.Keys.ImportedFileName, out imported_file_name)
            && !string.IsNullOrWhiteSpace(imported_file_name)
            && imported_file_name.Equals(fileName, StringComparison.Ordinal))
          return material.Id;
      }

      return Guid.Empty;
    }

    /// <summary>
    /// Quoting the path keeps a name with spaces together as one command argument; passing true
    /// echoes the script.
    /// </summary>
    protected bool OnDropPlant(DataObject dataObject)
    {
      var rvalue = OnPlantDropFilesHelper(dataObject);
      if (string.IsNullOrWhiteSpace(rvalue))
        return false;

      RhinoApp.RunScript("!_-FlamingoPlant \"" + rvalue + "\"", true);
      return true;
    }

    /// <summary>
    /// Materials take priority over plants: the plant path runs only when there is no layer or
    /// document, no material id, or an id that does not resolve to a RenderMaterial.
    /// </summary>
    protected override bool OnDropOnLayer(RhinoDoc doc, Layer layer, DataObject dataObject, DragDropEffects dropEffect, Point point)
    {
      if (null == layer || null == doc)
      {
        return OnDropPlant(dataObject);
      }

      var material_id = OnMaterialDropFilesHelper(doc, dataObject);

      if (material_id == Guid.Empty)
        return OnDropPlant(dataObject);

      var material = RenderContent.FromId(doc, material_id) as RenderMaterial;
      if (null == material)
        return OnDropPlant(dataObject);

      layer.RenderMaterial = material;

      // Only Rhino major versions below 6 get an explicit CommitChanges after the assignment.
      if (RhinoApp.Version.Major < 6)
        layer.CommitChanges();

      return true;
    }

    protected override bool OnDropOnObject(Rhino.DocObjects.ObjRef objRef, Rhino.Display.RhinoView rhinoView, DataObject dataObject, DragDropEffects dropEffect, Point point)
    {
      var rhino_object = objRef.Object();
      RhinoDoc doc = (null == rhino_object) ? null : rhino_object.Document;

      if (null == rhino_object || null == doc)
      {
        return OnDropPlant(dataObject);
      }

      var material_id = OnMaterialDropFilesHelper(doc, dataObject);
      if (material_id == Guid.Empty)
        return OnDropPlant(dataObject);

      var material = RenderContent.FromId(doc, material_id) as RenderMaterial;
      // Returns false without trying plants when the id does not resolve or the assignment fails;
      // views are redrawn only after a successful assignment.
      var rc = (null != material && doc.Objects.ModifyRenderMaterial(objRef.ObjectId, material));
      if (rc)
        doc.Views.Redraw();

      return rc;
    }

    /// <summary>
    /// The base hook always passes a null view, so MaterialFromFileName falls back to the active
    /// document. A view drop only loads or reuses materials and assigns nothing; it returns true if
    /// an id resulted and otherwise tries a plant.
    /// </summary>
    protected override bool OnDropOnRhinoView(Rhino.Display.RhinoView rhinoView, DataObject dataObject, DragDropEffects dropEffect, Point point)
    {
      var material_id = OnMaterialDropFilesHelper((null == rhinoView) ? null : rhinoView.Document, dataObject);
      return (material_id != Guid.Empty) || OnDropPlant(dataObject);
    }
  }
}
