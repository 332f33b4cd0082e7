/*
 * Prompts the user for objects that can be render-meshed, one or several, through Rhino's
 * GetObject. Both methods use the same geometry filter and skip the prompt text when it is null or
 * empty. When the getter does not succeed, they hand back its command result with an empty output.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

namespace Flamingo.Input
{
  public static class FlamingoGet
  {
    /// <summary>
    /// selectedObject stays null on every path except success; a successful get with no objects
    /// returns Failure.
    /// </summary>
    public static Result GetRenderableObject(string prompt, out RhinoObject selectedObject)
    {
      selectedObject = null;
      var go = new GetObject();

      // Register the custom object callback for geometry filtering and to enable mesh selection...
      go.SetCustomGeometryFilter(CustomRenderableObjectFilter);

      if (!String.IsNullOrEmpty(prompt)) go.SetCommandPrompt(prompt);
      go.Get();

      if (go.CommandResult() != Result.Success) return go.CommandResult();
      if (go.ObjectCount < 1) return Result.Failure;

      selectedObject = go.Object(0).Object();
      return Result.Success;
    }

    /// <summary>
    /// Minimum and maximum go straight to GetMultiple; on any non-success result the output is an
    /// empty array.
    /// </summary>
    public static Result GetMultipleRenderableObjects(string prompt, int minimumNumber, int maximumNumber, out RhinoObject[] selectedObjects)
    {
      var go = new GetObject();

      // Register the custom object callback for geometry filtering and to enable mesh selection...
      go.SetCustomGeometryFilter(CustomRenderableObjectFilter);

      if (!String.IsNullOrEmpty(prompt)) go.SetCommandPrompt(prompt);
      go.GetMultiple(minimumNumber, maximumNumber);
      
      if (go.CommandResult() != Result.Success)
      {
        selectedObjects = new RhinoObject[0];
        return go.CommandResult();
      }

      var list = new List<RhinoObject>(go.ObjectCount);

      for(int item=0; item < go.ObjectCount; ++item)
      {
        var objRef = go.Object(item);

        // Null references or objects are skipped, so the array can be shorter than ObjectCount.
        if (null != objRef)
        {
          var rhinoObject = objRef.Object();

          if (null != rhinoObject)
            list.Add(rhinoObject);
        }
      }

      selectedObjects = list.ToArray();
      return Result.Success;
    }

    /// <summary>
    /// Accepts an object only if it can produce a render mesh; the geometry and component index are
    /// ignored.
    /// </summary>
    private static bool CustomRenderableObjectFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex)
    {
      return null != rhObject && rhObject.IsMeshable(MeshType.Render);
    }
  }
}
