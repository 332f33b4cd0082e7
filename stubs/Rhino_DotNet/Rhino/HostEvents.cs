// Stand-in for the host's older .NET SDK: joins the host stand-in's events (stubs/Rhino) to the older SDK's
// event watchers (their virtual methods, when registered and enabled) and static events.
using System;
using MIROZO.OpenNURBS;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using HostDoc = Rhino.RhinoDoc;

namespace MIROZO.Rhino
{
  internal static class HostEvents
  {
    private static bool m_hooked;

    /// <summary>Subscribes once to the host's document, object, table, view and application events.</summary>
    internal static void Hook()
    {
      if (m_hooked)
        return;
      m_hooked = true;
      HostDoc.NewDocument += (s, e) => OnDoc(e.Document, (w, d) => w.OnNewDocument(ref d), MRhinoEventWatcher.RaiseNewDocument);
      HostDoc.CloseDocument += (s, e) => OnDoc(e.Document, (w, d) => w.OnCloseDocument(ref d), MRhinoEventWatcher.RaiseCloseDocument);
      HostDoc.DocumentPropertiesChanged += (s, e) => OnDoc(e.Document, (w, d) => w.OnDocumentPropertiesChanged(ref d), null);
      HostDoc.BeginOpenDocument += (s, e) =>
      {
        MRhinoDoc doc = MRhinoDoc.Wrap(e.Document);
        MRhinoEventWatcher.ForEach(w => w.OnBeginOpenDocument(ref doc, e.FileName, e.Merge, e.Reference));
        MRhinoEventWatcher.RaiseBeginOpenDocument(doc, e.FileName, e.Merge, e.Reference);
      };
      HostDoc.EndOpenDocument += (s, e) =>
      {
        MRhinoDoc doc = MRhinoDoc.Wrap(e.Document);
        MRhinoEventWatcher.ForEach(w => w.OnEndOpenDocument(ref doc, e.FileName, e.Merge, e.Reference));
        MRhinoEventWatcher.RaiseEndOpenDocument(doc, e.FileName, e.Merge, e.Reference);
      };
      HostDoc.BeginSaveDocument += (s, e) =>
      {
        MRhinoDoc doc = MRhinoDoc.Wrap(e.Document);
        MRhinoEventWatcher.ForEach(w => w.OnBeginSaveDocument(ref doc, e.FileName, e.ExportSelected));
      };
      HostDoc.EndSaveDocument += (s, e) =>
      {
        MRhinoDoc doc = MRhinoDoc.Wrap(e.Document);
        MRhinoEventWatcher.ForEach(w => w.OnEndSaveDocument(ref doc, e.FileName, e.ExportSelected));
      };
      HostDoc.AddRhinoObject += (s, e) => OnObject(e.TheObject, (w, d, o) => w.OnAddObject(ref d, ref o), MRhinoEventWatcher.RaiseAddObject);
      HostDoc.DeleteRhinoObject += (s, e) => OnObject(e.TheObject, (w, d, o) => w.OnDeleteObject(ref d, ref o), MRhinoEventWatcher.RaiseDeleteObject);
      HostDoc.UndeleteRhinoObject += (s, e) => OnObject(e.TheObject, (w, d, o) => w.OnUnDeleteObject(ref d, ref o), MRhinoEventWatcher.RaiseUnDeleteObject);
      HostDoc.ReplaceRhinoObject += (s, e) =>
      {
        MRhinoDoc doc = MRhinoDoc.Wrap(e.Document);
        MRhinoObject oldObject = IRhinoObject.Wrap(e.OldRhinoObject), newObject = IRhinoObject.Wrap(e.NewRhinoObject);
        MRhinoEventWatcher.ForEach(w => w.OnReplaceObject(ref doc, ref oldObject, ref newObject));
        MRhinoEventWatcher.RaiseReplaceObject(doc, oldObject, newObject);
      };
      HostDoc.ModifyObjectAttributes += (s, e) =>
      {
        MRhinoDoc doc = MRhinoDoc.Wrap(e.Document);
        MRhinoObject obj = IRhinoObject.Wrap(e.RhinoObject);
        IRhinoObjectAttributes old = new IRhinoObjectAttributes(e.OldAttributes);
        MRhinoEventWatcher.ForEach(w => w.OnModifyObjectAttributes(ref doc, ref obj, old));
        MRhinoEventWatcher.RaiseModifyObjectAttributes(doc, obj, old);
      };
      HostDoc.LayerTableEvent += (s, e) =>
      {
        IRhinoLayerTable table = new IRhinoLayerTable(e.Document);
        IOnLayer old = null;
        if (null != e.OldState)
        {
          old = new OnLayer();
          HostLink.CopyFromHost(e.OldState, old);
        }
        IRhinoEventWatcher.layer_event type = (IRhinoEventWatcher.layer_event)TableEvent((int)e.EventType);
        MRhinoEventWatcher.ForEach(w => w.LayerTableEvent(type, table, e.LayerIndex, old));
      };
      HostDoc.MaterialTableEvent += (s, e) =>
      {
        IRhinoMaterialTable table = new IRhinoMaterialTable(e.Document);
        IOnMaterial old = null;
        if (null != e.OldSettings)
        {
          old = new OnMaterial();
          HostLink.CopyFromHost(e.OldSettings, old);
        }
        IRhinoEventWatcher.material_event type = (IRhinoEventWatcher.material_event)TableEvent((int)e.EventType);
        MRhinoEventWatcher.ForEach(w => w.MaterialTableEvent(type, table, e.Index, old));
      };
      HostDoc.LightTableEvent += (s, e) =>
      {
        IRhinoLightTable table = new IRhinoLightTable(e.Document);
        IOnLight old = null == e.OldState ? null : HostLink.FromHost(e.OldState, e.LightIndex);
        IRhinoEventWatcher.light_event type = (IRhinoEventWatcher.light_event)TableEvent((int)e.EventType);
        MRhinoEventWatcher.ForEach(w => w.LightTableEvent(type, table, e.LightIndex, old));
        MRhinoEventWatcher.RaiseLightTableChange(type, table, e.LightIndex, old);
      };
      HostDoc.TextureMappingEvent += (s, e) =>
      {
        IRhinoTextureMappingTable table = new MRhinoTextureMappingTable(e.Document);
        IOnTextureMapping mapping = null == e.NewMapping ? null : HostLink.FromHost(e.NewMapping);
        // Watchers here always get modify and index -1, whatever the host event was, unlike the
        // SDK, which reports the table event's own type and mapping index.
        MRhinoEventWatcher.ForEach(w => w.TextureMappingTableEvent(IRhinoEventWatcher.texture_mapping_event.modify, table, -1, mapping));
      };
      RhinoView.Create += (s, e) => OnView(0, e.View);
      RhinoView.Destroy += (s, e) => OnView(1, e.View);
      RhinoView.Modified += (s, e) => OnView(2, e.View);
      RhinoView.SetActive += (s, e) => OnView(3, e.View);
      RhinoApp.Closing += (s, e) =>
      {
        MRhinoApp app = RhUtil.RhinoApp();
        MRhinoEventWatcher.ForEach(w => w.OnCloseRhino(ref app));
      };
    }

    /// <summary>The older SDK's table event for a host one: add, delete, undelete, modify (others as modify).</summary>
    private static int TableEvent(int hostType)
    {
      return hostType <= 3 ? hostType : 3;
    }

    private static void OnDoc(HostDoc hostDoc, Action<MRhinoEventWatcher, MRhinoDoc> call, Action<MRhinoDoc> raise)
    {
      MRhinoDoc doc = MRhinoDoc.Wrap(hostDoc);
      MRhinoEventWatcher.ForEach(w => call(w, doc));
      raise?.Invoke(doc);
    }

    private static void OnObject(RhinoObject hostObject, Action<MRhinoEventWatcher, MRhinoDoc, MRhinoObject> call, Action<MRhinoDoc, IRhinoObject> raise)
    {
      MRhinoDoc doc = MRhinoDoc.Wrap(hostObject.Document);
      MRhinoObject obj = IRhinoObject.Wrap(hostObject);
      MRhinoEventWatcher.ForEach(w => call(w, doc, obj));
      raise(doc, obj);
    }

    private static void OnView(int which, RhinoView hostView)
    {
      MRhinoView view = MRhinoView.Wrap(hostView);
      switch (which)
      {
        case 0: MRhinoEventWatcher.ForEach(w => w.OnCreateView(view)); break;
        case 1: MRhinoEventWatcher.ForEach(w => w.OnDestroyView(view)); break;
        case 2: MRhinoEventWatcher.ForEach(w => w.OnRenameView(view)); break;
        default: MRhinoEventWatcher.ForEach(w => w.OnSetActiveView(view)); break;
      }
      MRhinoEventWatcher.RaiseView(which, view);
    }
  }
}
