// Stand-in for the host's older .NET SDK: MRhinoEventWatcher, the host's events as virtual methods of a
// registered, enabled watcher and as static events; raised from the host stand-in's events (HostEvents).
using System;
using System.Collections.Generic;
using MIROZO.OpenNURBS;

namespace MIROZO.Rhino
{
  public class IRhinoEventWatcher
  {
    public enum layer_event
    {
      add,
      delete,
      undelete,
      modify
    }

    /// <summary>
    /// This and the other empty enums below have no members, unlike the SDK's, so these table and
    /// undo events can name no kind of change here.
    /// </summary>
    public enum linetype_event
    {
    }

    public enum idef_event
    {
    }

    public enum light_event
    {
      add,
      delete,
      undelete,
      modify,
      light_deleted = delete
    }

    public enum material_event
    {
      add,
      delete,
      undelete,
      modify
    }

    public enum texture_mapping_event
    {
      modify
    }

    public enum group_event
    {
    }

    public enum font_event
    {
    }

    public enum dimstyle_event
    {
    }

    public enum hatchpattern_event
    {
    }

    public enum undo_event
    {
    }
  }

  public class MRhinoEventWatcher : IRhinoEventWatcher
  {
    public delegate void DocStateEventHandler(MRhinoDoc doc);

    public delegate void OpenDocEventHandler(MRhinoDoc doc, string filename, bool bMerge, bool bReference);

    public delegate void ObjectEventHandler(MRhinoDoc doc, IRhinoObject rhobject);

    public delegate void ReplaceObjectEventHandler(MRhinoDoc doc, MRhinoObject old_object, MRhinoObject new_object);

    public delegate void ModifyObjectAttributesEventHandler(MRhinoDoc doc, MRhinoObject rhobject, IRhinoObjectAttributes old_attributes);

    public delegate void LightTableEventHandler(IRhinoEventWatcher.light_event event_type, IRhinoLightTable light_table, int light_index, IOnLight old_settings);

    public delegate void ViewEventHandler(MRhinoView view);

    public static event DocStateEventHandler NewDocument;
    public static event DocStateEventHandler CloseDocument;
    public static event OpenDocEventHandler BeginOpenDocument;
    public static event OpenDocEventHandler EndOpenDocument;
    public static event ObjectEventHandler AddObject;
    public static event ObjectEventHandler DeleteObject;
    public static event ObjectEventHandler UnDeleteObject;
    public static event ReplaceObjectEventHandler ReplaceObject;
    public static event ModifyObjectAttributesEventHandler ModifyObjectAttributes;
    public static event LightTableEventHandler LightTableChange;
    public static event ViewEventHandler CreateView;
    public static event ViewEventHandler DestroyView;
    public static event ViewEventHandler RenameView;
    public static event ViewEventHandler SetActiveView;

    private static readonly List<MRhinoEventWatcher> m_registered = new List<MRhinoEventWatcher>();
    private bool m_enabled;

    static MRhinoEventWatcher()
    {
      HostEvents.Hook();
    }

    /// <summary>Registers the watcher with the host; it is called once it is also enabled.</summary>
    public void Register()
    {
      if (!m_registered.Contains(this))
        m_registered.Add(this);
      HostEvents.Hook();
    }

    public void Enable(bool bEnable = true)
    {
      m_enabled = bEnable;
    }

    public virtual void OnCloseRhino(ref MRhinoApp app)
    {
    }

    public virtual void OnNewDocument(ref MRhinoDoc doc)
    {
    }

    public virtual void OnCloseDocument(ref MRhinoDoc doc)
    {
    }

    public virtual void OnBeginOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference)
    {
    }

    public virtual void OnEndOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference)
    {
    }

    public virtual void OnBeginSaveDocument(ref MRhinoDoc doc, string filename, bool bExportSelected)
    {
    }

    public virtual void OnEndSaveDocument(ref MRhinoDoc doc, string filename, bool bExportSelected)
    {
    }

    public virtual void OnDocumentPropertiesChanged(ref MRhinoDoc doc)
    {
    }

    public virtual void OnAppSettingsChanged(IRhinoAppSettings new_app_settings)
    {
    }

    public virtual void OnCreateView(MRhinoView rhino_view)
    {
    }

    public virtual void OnDestroyView(MRhinoView rhino_view)
    {
    }

    public virtual void OnSetActiveView(MRhinoView rhino_view)
    {
    }

    public virtual void OnRenameView(MRhinoView rhino_view)
    {
    }

    public virtual void OnBeginCommand(IRhinoCommand command, IRhinoCommandContext context)
    {
    }

    public virtual void OnEndCommand(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result rc)
    {
    }

    public virtual void OnAddObject(ref MRhinoDoc doc, ref MRhinoObject rhobject)
    {
    }

    public virtual void OnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhobject)
    {
    }

    public virtual void OnReplaceObject(ref MRhinoDoc doc, ref MRhinoObject old_object, ref MRhinoObject new_object)
    {
    }

    public virtual void OnUnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhobject)
    {
    }

    public virtual void OnPurgeObject(ref MRhinoDoc doc, ref MRhinoObject rhobject)
    {
    }

    public virtual void OnSelectObject(ref MRhinoDoc doc, IRhinoObject rhobject)
    {
    }

    public virtual void OnSelectObjects(ref MRhinoDoc doc, IRhinoObject[] objects)
    {
    }

    public virtual void OnDeselectObject(ref MRhinoDoc doc, IRhinoObject rhobject)
    {
    }

    public virtual void OnDeselectObjects(ref MRhinoDoc doc, IRhinoObject[] objects)
    {
    }

    public virtual void OnDeselectAllObjects(ref MRhinoDoc doc, int count)
    {
    }

    public virtual void OnModifyObjectAttributes(ref MRhinoDoc doc, ref MRhinoObject rhobject, IRhinoObjectAttributes old_attributes)
    {
    }

    public virtual void OnUpdateObjectMesh(ref MRhinoDoc doc, ref MRhinoObject rhobject, IOn.mesh_type mesh_type)
    {
    }

    public virtual void LayerTableEvent(IRhinoEventWatcher.layer_event l_event, IRhinoLayerTable layer_table, int layer_index, IOnLayer old_settings)
    {
    }

    public virtual void LinetypeTableEvent(IRhinoEventWatcher.linetype_event l_event, IRhinoLinetypeTable linetype_table, int linetype_index, IOnLinetype old_settings)
    {
    }

    public virtual void InstanceDefinitionTableEvent(IRhinoEventWatcher.idef_event l_event, IRhinoInstanceDefinitionTable idef_table, int idef_index, IOnInstanceDefinition old_settings)
    {
    }

    public virtual void LightTableEvent(IRhinoEventWatcher.light_event l_event, IRhinoLightTable light_table, int light_index, IOnLight old_settings)
    {
    }

    public virtual void MaterialTableEvent(IRhinoEventWatcher.material_event m_event, IRhinoMaterialTable material_table, int material_index, IOnMaterial old_settings)
    {
    }

    public virtual void TextureMappingTableEvent(IRhinoEventWatcher.texture_mapping_event t_event, IRhinoTextureMappingTable texture_mapping_table, int texture_mapping_index, IOnTextureMapping old_settings)
    {
    }

    public virtual void GroupTableEvent(IRhinoEventWatcher.group_event g_event, IRhinoGroupTable group_table, int group_index, IOnGroup old_settings)
    {
    }

    public virtual void FontTableEvent(IRhinoEventWatcher.font_event f_event, IRhinoFontTable font_table, int font_index, IOnFont old_settings)
    {
    }

    public virtual void DimStyleTableEvent(IRhinoEventWatcher.dimstyle_event d_event, IRhinoDimStyleTable dimstyle_table, int dimstyle_index, IOnDimStyle old_settings)
    {
    }

    public virtual void HatchPatternTableEvent(IRhinoEventWatcher.hatchpattern_event h_event, IRhinoHatchPatternTable hatchpattern_table, int hatchpattern_index, IOnHatchPattern old_settings)
    {
    }

    public virtual void UndoEvent(IRhinoEventWatcher.undo_event undo_event, uint undo_record_serialnumber, IRhinoCommand cmd)
    {
    }

    /// <summary>Calls each registered, enabled watcher.</summary>
    internal static void ForEach(Action<MRhinoEventWatcher> call)
    {
      foreach (MRhinoEventWatcher w in m_registered.ToArray())
        if (w.m_enabled)
          call(w);
    }

    internal static void RaiseNewDocument(MRhinoDoc doc)
    {
      NewDocument?.Invoke(doc);
    }

    internal static void RaiseCloseDocument(MRhinoDoc doc)
    {
      CloseDocument?.Invoke(doc);
    }

    internal static void RaiseBeginOpenDocument(MRhinoDoc doc, string filename, bool bMerge, bool bReference)
    {
      BeginOpenDocument?.Invoke(doc, filename, bMerge, bReference);
    }

    internal static void RaiseEndOpenDocument(MRhinoDoc doc, string filename, bool bMerge, bool bReference)
    {
      EndOpenDocument?.Invoke(doc, filename, bMerge, bReference);
    }

    internal static void RaiseAddObject(MRhinoDoc doc, IRhinoObject rhobject)
    {
      AddObject?.Invoke(doc, rhobject);
    }

    internal static void RaiseDeleteObject(MRhinoDoc doc, IRhinoObject rhobject)
    {
      DeleteObject?.Invoke(doc, rhobject);
    }

    internal static void RaiseUnDeleteObject(MRhinoDoc doc, IRhinoObject rhobject)
    {
      UnDeleteObject?.Invoke(doc, rhobject);
    }

    internal static void RaiseReplaceObject(MRhinoDoc doc, MRhinoObject old_object, MRhinoObject new_object)
    {
      ReplaceObject?.Invoke(doc, old_object, new_object);
    }

    internal static void RaiseModifyObjectAttributes(MRhinoDoc doc, MRhinoObject rhobject, IRhinoObjectAttributes old_attributes)
    {
      ModifyObjectAttributes?.Invoke(doc, rhobject, old_attributes);
    }

    internal static void RaiseLightTableChange(IRhinoEventWatcher.light_event event_type, IRhinoLightTable light_table, int light_index, IOnLight old_settings)
    {
      LightTableChange?.Invoke(event_type, light_table, light_index, old_settings);
    }

    internal static void RaiseView(int which, MRhinoView view)
    {
      ViewEventHandler handler = 0 == which ? CreateView : 1 == which ? DestroyView : 2 == which ? RenameView : SetActiveView;
      handler?.Invoke(view);
    }
  }
}
