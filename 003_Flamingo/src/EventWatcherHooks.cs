/*
 * Subscribes once to Rhino document events and flags the matching Flamingo document's scene with
 * materials and meshes modified when relevant objects or layers change. Because the handlers are
 * static, they serve every open document and find its Flamingo document through
 * FlamingoDoc.FromRhinoDoc. Initialize is called from the SceneModified constructor. The guard
 * flag stops repeated calls from subscribing twice, which would run each handler twice per event.
 */
using Flamingo.Geometry;
using Rhino;
using Rhino.UI;

namespace Flamingo
{
  internal static class EventWatcherHooks
  {
    /// <summary>
    /// Set at the end of Initialize; later calls return at once.
    /// </summary>
    static bool g_initialized = false;
    public static void Initialize()
    {
      if (g_initialized)
      {
        return;
      }

      RhinoDoc.LayerTableEvent += RhinoDocLayerTableEvent;
      RhinoDoc.ModifyObjectAttributes += RhinoDocModifyObjectAttributes;

      RhinoDoc.AddRhinoObject += RhinoDocAddDeleteUndeleteObject;
      RhinoDoc.DeleteRhinoObject += RhinoDocAddDeleteUndeleteObject;
      RhinoDoc.ReplaceRhinoObject += RhinoDocReplaceObject;
      RhinoDoc.UndeleteRhinoObject += RhinoDocAddDeleteUndeleteObject;
      g_initialized = true;
    }

    static void RhinoDocReplaceObject(object sender, Rhino.DocObjects.RhinoReplaceObjectEventArgs e)
    {
      // Either side is enough, so an object that gains or loses render geometry in the replacement
      // still marks the scene.
      if (IncludeObject(e.OldRhinoObject) || IncludeObject(e.NewRhinoObject))
      {
        FlamingoDoc.FromRhinoDoc(e.Document).SceneModified.SetModified(true, true, false, false);
      }
    }

    /// <summary>
    /// Null gives false; an object that can produce a render mesh gives true; otherwise only
    /// objects carrying plant user data count.
    /// </summary>
    static bool IncludeObject(Rhino.DocObjects.RhinoObject rhinoObject)
    {
      if (rhinoObject == null)
        return false;
      if (rhinoObject.IsMeshable(Rhino.Geometry.MeshType.Render))
        return true;
      return FlamingoUserData.FromObject<PlantUserData>(rhinoObject) != null;
    }

    static void RhinoDocAddDeleteUndeleteObject(object sender, Rhino.DocObjects.RhinoObjectEventArgs e)
    {
      if (IncludeObject(e.TheObject))
      {
        FlamingoDoc.FromRhinoDoc(e.TheObject.Document).SceneModified.SetModified(true, true, false, false);
      }
    }

    static void RhinoDocModifyObjectAttributes(object sender, Rhino.DocObjects.RhinoModifyObjectAttributesEventArgs e)
    {
      // Only visibility changes count; other attribute edits leave the flags alone.
      if (IncludeObject(e.RhinoObject) && e.NewAttributes.Visible != e.OldAttributes.Visible)
      {
        FlamingoDoc.FromRhinoDoc(e.Document).SceneModified.SetModified(true, true, false, false);
      }
    }
    static void RhinoDocLayerTableEvent(object sender, Rhino.DocObjects.Tables.LayerTableEventArgs e)
    {
      FlamingoDoc doc = FlamingoDoc.FromRhinoDoc(e.Document);
      // Layer additions and deletions always mark the scene, whatever objects the layer holds.
      if (e.EventType == Rhino.DocObjects.Tables.LayerTableEventType.Added || e.EventType == Rhino.DocObjects.Tables.LayerTableEventType.Deleted)
      {
        doc.SceneModified.SetModified(true, true, false, false);
        return;
      }
      // A modified layer counts only when its visibility flips; all other layer event types are
      // ignored.
      if (e.EventType == Rhino.DocObjects.Tables.LayerTableEventType.Modified && e.OldState.IsVisible != e.NewState.IsVisible)
      {
        doc.SceneModified.SetModified(true, true, false, false);
        return;
      }
     }
  }
}
