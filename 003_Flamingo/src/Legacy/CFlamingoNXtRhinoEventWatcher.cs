/*
 * Wraps the legacy Rhino event watcher handed out by CFlamingoNXtNetApp.EventWatcher and forwards
 * one call to it by reflection. SyncRhinoMaterialPreviewWithFlamingo does nothing when the legacy
 * method cannot be found or no document is active. Otherwise it passes the active document's
 * RhinoDoc and the redraw flag.
 */
#pragma warning disable 1591


using System.Reflection;
using System.Security.Cryptography;

namespace Flamingo.Legacy
{
  class CFlamingoNXtRhinoEventWatcher : FlamingoNXtLegacyBase
  {
    internal CFlamingoNXtRhinoEventWatcher(object legacyObject)
      : base(legacyObject, false)
    { }

    public override string LegacyTypeName
    {
      get { return CFlamingoNXtRhinoEventWatcher.LegacyTypeString; }
    }

    public void SyncRhinoMaterialPreviewWithFlamingo(bool redraw)
    {
      if (null == g_sync_rhino_mat_preview)
      {
        // Looked up on the runtime type of the wrapped object, public or not, and cached
        // statically after the first success.
        g_sync_rhino_mat_preview = LegacyObject.GetType().GetMethod(@"SyncRhinoMaterialPreviewWithFlamingo", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        if (null == g_sync_rhino_mat_preview)
          return;
      }

      FlamingoNXtDoc doc = FlamingoNXtDoc.ActiveDoc();
      if (null == doc)
        return;

      g_sync_rhino_mat_preview.Invoke(LegacyObject, new object[] { doc.RhinoDoc, redraw });
    }

    public static readonly string LegacyTypeString = @"FlamingoNXtNet.CFlamingoNXtRhinoEventWatcher";

    static MethodInfo g_sync_rhino_mat_preview = null;
  }
}
