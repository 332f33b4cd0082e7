/*
 * Reads and writes Flamingo material files for Rhino's render content system. Read loads a file as
 * a FlamingoRenderMaterial and stamps it with its source path and file name. Write saves a
 * material back to file, but only a FlamingoRenderMaterial that converts successfully.
 */
using System;
using System.IO;
using System.Linq;
using Flamingo.DocObjects;
using Flamingo.InteropWrappers.Rhino6SDK;
using Rhino;
using Rhino.Render;

namespace Flamingo
{
  public class FlamingoMaterialRenderContentSerializer : RenderContentSerializer
  {
    public FlamingoMaterialRenderContentSerializer() : base("ArMaterial", RenderContentKind.Material, true, true)
    {
    }

    public override string EnglishDescription
    {
      get { return "Flamingo Material"; }
    }

    public override string LocalDescription
    {
      get { return Rhino.UI.Localization.LocalizeString("Flamingo Material", 71); }
    }

    public override RenderContent Read(string pathToFile)
    {
      FlamingoMaterial file_fmf = FlamingoMaterial.FromFile(pathToFile, true);
      if (file_fmf == null)
        return null;

      var rc = (RenderContent)FlamingoRenderMaterial.CreateFromFlamingoMaterial(file_fmf);

      // The source path is stored between a begin and end change pair using ChangeContexts.Ignore,
      // so it is recorded as a field without going through a normal edit context.
      Interop.InteropBeginChange(rc, RenderContent.ChangeContexts.Ignore);
      Interop.SetField(rc, FlamingoRenderMaterial.Keys.ImportedFileName, pathToFile, RenderContent.ChangeContexts.Ignore);
      Interop.InteropEndChange(rc);

      // Example: for a path ending in folder/Oak.ext, the content is named Oak.
      string name = Path.GetFileNameWithoutExtension(pathToFile);
      rc.Name = name;

      return rc;
    }

    /// <summary>
    /// Compares names case-insensitively against the active document's render materials, so "Oak"
    /// matches "OAK"; returns false when no document is active.
    /// </summary>
    private bool FindMaterial(string materialName)
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      if (doc == null)
        return false;

      return doc.RenderMaterials.Any(material => material.Name.Equals(materialName, StringComparison.OrdinalIgnoreCase));
    }

    public override bool Write(string pathToFile, RenderContent rc, CreatePreviewEventArgs ss)
    {
      // Returns false for non-materials, for materials of other types and for a null conversion;
      // the converted material is disposed once the write finishes.
      if (!(rc is RenderMaterial rm))
        return false;

      if (rm is FlamingoRenderMaterial mat)
      {
        using (var fm = mat.ToFlamingoMaterial())
        {
          if (fm != null)
          {
            return fm.ToFile(pathToFile, true);
          }
        }
      }

      return false;
    }
  }
}
