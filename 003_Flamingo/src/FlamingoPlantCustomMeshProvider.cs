using Flamingo.Geometry;
using Flamingo.nXt.Common.Annotations;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Render;

using System;

namespace Flamingo
{
  /// <summary>
  /// Class FlamingoPlantCustomMeshProvider.
  /// Implements the <see cref="Rhino.Render.CustomRenderMeshProvider2" />
  /// </summary>
  /// <seealso cref="Rhino.Render.CustomRenderMeshProvider2" />
  public class FlamingoPlantCustomMeshProvider : CustomRenderMeshProvider2
  {
    /// <summary>
    /// Each instance adds another handler to a static event, so creating several instances causes
    /// repeated rebuild requests.
    /// </summary>
    public FlamingoPlantCustomMeshProvider() : base()
    {
      RhinoDoc.ReplaceRhinoObject += RhinoDocReplaceRhinoObject;
    }

    /// <summary>
    /// Forces a mesh rebuild when a plant object is replaced, because the plant mesh depends on
    /// more than the object geometry.
    /// </summary>
    private static void RhinoDocReplaceRhinoObject(object sender, RhinoReplaceObjectEventArgs e)
    {
      if (GetPlantUserData(e.NewRhinoObject) == null)
        return;

      // Plant custom render mesh doesn't depend on geometry only,
      // we need to trigger custom meshes rebuild "manually"
      Rhino.Render.CustomRenderMeshProvider.ObjectChanged(e.Document, e.NewRhinoObject);
    }

    /// <summary>
    /// Returns null when the provider is switched off in settings, which turns off both mesh
    /// building and rebuild requests.
    /// </summary>
    [CanBeNull]
    private static PlantUserData GetPlantUserData(RhinoObject obj)
    {
      if (!Settings.PlantCustomMeshProviderEnabled)
        return null;

      return FlamingoUserData.FromObject<PlantUserData>(obj);
    }

    /// <summary>
    /// Gets a user-understandable name that describes the custom meshes this plug-in specializes in.
    /// </summary>
    /// <value>The name.</value>
    public override string Name
    {
      get { return Rhino.UI.Localization.LocalizeString("Flamingo plant mesh", 72); }
    }

    /// <summary>
    /// Called to answer whether this plug-in expects to be given custom meshes for the given object.
    /// </summary>
    /// <param name="vp">ViewportInfo holding view information.</param>
    /// <param name="obj">RhinoObject we're wondering about.</param>
    /// <param name="doc">RhinoDoc object belongs to.</param>
    /// <param name="requestingPlugIn">PlugIn requesting information.</param>
    /// <param name="attrs"> draw attributes including wireframe</param>
    /// <returns>true if the meshes should be passed along, false if not.</returns>
    public override bool WillBuildCustomMeshes(ViewportInfo vp, RhinoObject obj, RhinoDoc doc, Guid requestingPlugIn, DisplayPipelineAttributes attrs)
    {
      PlantUserData userData = GetPlantUserData(obj);

      return userData != null;
    }

    /// <summary>
    /// RenderPrimitiveList with an associated RhinoObject are passed in; the CurstomMeshProvider is expected to group the associated meshes with this RhinoObject by using the Add function provided in the RenderPrimitiveList class.
    /// </summary>
    /// <param name="vp">ViewportInfo holding view information.</param>
    /// <param name="rhinoDoc">The Rhino document.</param>
    /// <param name="objMeshes">RenderPrimitiveList object to contain the created meshes.  This object may also have geometry of type Mesh in it corresponsing to other meshes with the same settings that can be used for drawing.</param>
    /// <param name="requestingPlugIn">PlugIn requesting information.</param>
    /// <param name="attrs"> draw attributes including wireframe</param>
    /// <returns>true on success, false on failure.</returns>
    public override bool BuildCustomMeshes(ViewportInfo vp, RhinoDoc rhinoDoc, RenderPrimitiveList objMeshes, Guid requestingPlugIn, DisplayPipelineAttributes attrs)
    {
      // Returns false at each step where the object, plant data, document, plant, preview or mesh
      // is missing.
      RhinoObject ro = objMeshes.RhinoObject;
      if (ro == null)
        return false;

      PlantUserData userData = GetPlantUserData(ro);
      if (userData == null)
        return false;

      FlamingoDoc doc = FlamingoDoc.FromRhinoDoc(ro.Document);
      if (doc == null)
        return false;

      // The plant and its preview are disposed after use; the mesh is taken from the preview
      // before disposal.
      using (var plant = userData.ToPlant(objMeshes.RhinoObject, doc))
      {
        if (plant == null)
          return false;

        using (var preview = plant.CreatePreview(doc, true))
        {
          if (preview == null)
            return false;

          var mesh = preview.Mesh;

          if (mesh == null)
            return false;

          // The mesh takes the object's render material.
          objMeshes.Add(mesh, ro.GetRenderMaterial(true));

          return true;
        }
      }
    }
  }
}
