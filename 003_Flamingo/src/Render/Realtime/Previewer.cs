/*
 * Runs a live raytraced preview of one view of one Rhino document. Start and SetView subscribe to
 * document, view, render-content and Flamingo property events. Those handlers either clear the
 * loaded object list, which forces a reload, or ask for a render restart. On each Rhino idle tick
 * the scene is rebuilt into a RenderModel in slices of about 50 ms, resuming from stored indices,
 * and a render request is queued once loading finishes. A single background thread drains a
 * synchronized message queue of render, stop, material and kill messages and drives the model's
 * FlamingoView. All state is static, so there is one preview at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Drawing;
using System.Media;
using Flamingo.Geometry;
using Flamingo.DocObjects;
using Flamingo.UI;

using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.DocObjects.Custom;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Display;
using Rhino.DocObjects.Tables;
using Rhino.Input.Custom;
using Rhino.Input;
using Rhino.Render;
using Rhino.Render.ChangeQueue;
using Rhino.Render.DataSources;
using Rhino.UI;
using Rhino.ApplicationSettings;

using static Flamingo.Settings;

namespace Flamingo.Render.Realtime
{
  public static class Previewer
  {
    /// <summary>
    /// Raised by Stop with a null sender, after the hooks are removed and before the worker is
    /// asked to stop.
    /// </summary>
    public static EventHandler Stopping;

    /// <summary>
    /// Raised by Stop after StopRendering has returned and RenderStopped is true.
    /// </summary>
    public static EventHandler Stopped;
    /// <summary>
    /// Starts true, so StartRendering drops every request until Start sets it to false.
    /// </summary>
    public static bool RenderStopped { get; private set; } = true;
    /// <summary>
    /// True only while the idle reload wipes the model, so FlamingoDocRemovingAllGeometry returns
    /// early then instead of stopping the preview.
    /// </summary>
    static bool g_ignore;
    static Size g_old_size;

    /// <summary>
    /// Must run before DisplaySizeChanged: it records the smallest display size that the later call
    /// compares against.
    /// </summary>
    internal static void DisplaySizeChanging(Flamingo.Windows.Render.Realtime.Display sender)
    {
      g_old_size = Flamingo.Windows.Render.Realtime.Display.SmallestSize;
    }

    /// <summary>
    /// Queues a render only when the smallest display size really changed. A 400x300 size that
    /// stays 400x300 queues nothing, and StartRendering can still drop the request through its own
    /// guards.
    /// </summary>
    internal static void DisplaySizeChanged(Flamingo.Windows.Render.Realtime.Display sender)
    {
      var new_size = Flamingo.Windows.Render.Realtime.Display.SmallestSize;
      if (g_old_size != new_size)
      {
        StartRendering();
      }
    }

    /// <summary>
    /// Fed by RenderPreview_OnNotify with every notification from the model's FlamingoView.
    /// </summary>
    public static event FlamingoView.RaytracingNotifyEvent OnNotify;

    /// <summary>
    /// If the user cancels the view prompt, that result is returned and no preview state is
    /// touched. Otherwise the document's runtime serial number and the chosen view are bound, and
    /// the preview is started.
    /// </summary>
    public static Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      RhinoView vw;
      var res = RhinoGet.GetView(Rhino.UI.Localization.LocalizeString("Select View: ", MsgType.kRender, 441), out vw);
      if (res != Result.Success)
        return res;

      SetView(FlamingoDoc.RhinoDocRuntimeSerialNumber(doc), vw);
      Start();

      return Result.Success;
    }

    /// <summary>
    /// Raised by Start after the worker thread exists and before the first render request is
    /// queued.
    /// </summary>
    public static EventHandler Starting;

    public static EventHandler Started;

    /// <summary>
    /// Raised by SetView before the bound document changes. ViewSet follows once the aspect ratios
    /// are recorded.
    /// </summary>
    public static EventHandler SettingView;

    public static EventHandler ViewSet;

    /// <summary>
    /// Raised from the idle handler when the camera direction, location, target or angle differs
    /// from the last check.
    /// </summary>
    public static EventHandler ViewportChanged;

    /// <summary>
    /// Keeps SetHooks from subscribing twice. Stop also treats it as the flag for a running
    /// preview.
    /// </summary>
    public static bool HooksSet { get; private set; }

    

    /// <summary>
    /// Idempotent. On first use it also wraps the backing queue in a synchronized Queue, because
    /// the idle handler and the worker thread both use it.
    /// </summary>
    static void SetHooks()
    {
      if (HooksSet)
        return;

      if(g_messag_queue == null)
         g_messag_queue = Queue.Synchronized(g_message_queue_i);

      // All scene loading and change detection happens in this idle handler, so nothing loads
      // without it.
      RhinoApp.Idle += OnRhinoAppIdle;

      // Add, delete and undelete share one handler, and that handler only clears the object list
      // so the next idle tick reloads.
      RhinoDoc.AddRhinoObject += RhinoDocAddObject;
      RhinoDoc.DeleteRhinoObject += RhinoDocAddObject;
      RhinoDoc.UndeleteRhinoObject += RhinoDocAddObject;
      RhinoDoc.ModifyObjectAttributes += RhinoDoc_ModifyObjectAttributes;
      RhinoDoc.CloseDocument += RhinoDocCloseDocument;
      RhinoDoc.MaterialTableEvent += RhinoDocMaterialTableEvent;
      RhinoDoc.LayerTableEvent += RhinoDocLayerTableEvent;
      RhinoDoc.TextureMappingEvent += RhinoDocTextureMappingEvent;
      RhinoView.Destroy += OnRhinoViewDestroy;
      RenderContent.ContentChanged += RenderContentContentChanged;
      RenderContent.ContentAdded += RenderContentContentAdded;
      Flamingo.FlamingoDoc.RemovingAllGeometry += FlamingoDocRemovingAllGeometry;
      Flamingo.FlamingoDoc.DocumentDisposing += OnFlamingoDocDisposing;
      Flamingo.FlamingoDoc.RenderEngineChanging += FlamingoDocRenderEngineChanging;
      Flamingo.FlamingoDoc.PropertyChanged += FlamingoDocPropertyChanged;
      FlamingoDocumentProperties.PropertyChanged += FlamingoDocumentPropertiesPropertyChanged;
      FlamingoDocumentProperties.Background.PropertyChanged += FlamingoDocumentPropertiesBackgroundChanged;
      FlamingoDocumentProperties.SkyProperties.PropertyChanged += FlamingoSkyPropertyChanged;
      Flamingo.DocObjects.Sun.PropertyChanged += FlamingoSunPropertyChanged;
      Rhino.Render.Sun.Changed += RhinoSunPropertiesChanged;
      Rhino.Render.GroundPlane.Changed += RhinoGroundPlanePropertiesChanged;
      RenderModel.Initializing += RenderModelInitializing;
      RenderModel.DoneRendering += RenderModelDoneRendering;
      FlamingoUserData.AttachedTo += FlamingoUserDataAttachedTo;

      HooksSet = true;
    }

    /// <summary>
    /// Mirrors SetHooks. The message queue, the worker thread and the model are left in place.
    /// </summary>
    static void ClearHooks()
    {
      if (!HooksSet)
        return;

      RhinoApp.Idle -= OnRhinoAppIdle;

      RhinoDoc.AddRhinoObject -= RhinoDocAddObject;
      RhinoDoc.DeleteRhinoObject -= RhinoDocAddObject;
      RhinoDoc.UndeleteRhinoObject -= RhinoDocAddObject;
      RhinoDoc.ModifyObjectAttributes -= RhinoDoc_ModifyObjectAttributes;
      RhinoDoc.CloseDocument -= RhinoDocCloseDocument;
      RhinoDoc.MaterialTableEvent -= RhinoDocMaterialTableEvent;
      RhinoDoc.LayerTableEvent -= RhinoDocLayerTableEvent;
      RhinoDoc.TextureMappingEvent -= RhinoDocTextureMappingEvent;
      RhinoView.Destroy -= OnRhinoViewDestroy;
      RenderContent.ContentChanged -= RenderContentContentChanged;
      RenderContent.ContentAdded -= RenderContentContentAdded;
      Flamingo.FlamingoDoc.RemovingAllGeometry -= FlamingoDocRemovingAllGeometry;
      Flamingo.FlamingoDoc.DocumentDisposing -= OnFlamingoDocDisposing;
      Flamingo.FlamingoDoc.RenderEngineChanging -= FlamingoDocRenderEngineChanging;
      Flamingo.FlamingoDoc.PropertyChanged -= FlamingoDocPropertyChanged;
      FlamingoDocumentProperties.PropertyChanged -= FlamingoDocumentPropertiesPropertyChanged;
      FlamingoDocumentProperties.Background.PropertyChanged -= FlamingoDocumentPropertiesBackgroundChanged;
      FlamingoDocumentProperties.SkyProperties.PropertyChanged -= FlamingoSkyPropertyChanged;
      Flamingo.DocObjects.Sun.PropertyChanged -= FlamingoSunPropertyChanged;
      Rhino.Render.Sun.Changed -= RhinoSunPropertiesChanged;
      Rhino.Render.GroundPlane.Changed -= RhinoGroundPlanePropertiesChanged;
      RenderModel.Initializing -= RenderModelInitializing;
      RenderModel.DoneRendering -= RenderModelDoneRendering;
      FlamingoUserData.AttachedTo -= FlamingoUserDataAttachedTo;

      HooksSet = false;
    }

    /// <summary>
    /// Does nothing when not started. The hooks are removed first so that events raised while
    /// stopping queue no new work. StopRendering then blocks until the worker acknowledges. The
    /// worker thread and the model survive, so a later Start reuses them.
    /// </summary>
    public static void Stop()
    {
      if (!HooksSet)
        return;

      ClearHooks();

      if (Stopping != null)
        Stopping(null, EventArgs.Empty);

      StopRendering();

      RenderStopped = true;

      if (Stopped != null)
        Stopped(null, EventArgs.Empty);
    }

    /// <summary>
    /// Set by every reload, so the idle pass that finishes loading queues a render even when the
    /// camera has not moved.
    /// </summary>
    static bool g_auto_start;

    /// <summary>
    /// Can be called repeatedly, and the worker thread is created only when none exists. A render
    /// is requested here only if a model already exists. Otherwise the idle loop builds the model
    /// and starts the render itself after loading.
    /// </summary>
    public static void Start()
    {
      SetHooks();
      RenderStopped = false;

      if (g_render_req_thread == null)
      {
        g_render_req_thread =
              new System.Threading.Thread(new System.Threading.ThreadStart(RenderReqThreadFunc));
        g_render_req_thread.Start();
      }

      if (Starting != null)
        Starting(null, EventArgs.Empty);

      if(g_model != null)
      StartRendering();

      if (Started != null)
        Started(null, EventArgs.Empty);
    }

    /// <summary>
    /// Runtime serial number of the bound document. 0 means no document and is restored when that
    /// document closes.
    /// </summary>
    static uint g_rhino_doc = 0;

    public static RhinoDoc RhinoDocument
    {
      get
      {
        return FlamingoDoc.RhinoDocFromRuntimeSerialNumber(g_rhino_doc);
      }
    }

    /// <summary>
    /// Throws if the serial number does not resolve to a document. A null view means the document's
    /// active view. Both aspect ratios are kept for ViewportAspectRatioChanged: an 800x600 port
    /// gives HeightRatio 0.75 and WidthRatio 1.333.
    /// </summary>
    public static void SetView(uint documentId, RhinoView v)
    {
      SetHooks();

      if (SettingView != null)
        SettingView(null, EventArgs.Empty);

      g_rhino_doc = documentId;

      if (RhinoDocument == null)
        throw new Exception("documentId does not reference a valid Rhino Document");

      g_rhino_view = (v != null) ? v : RhinoDocument.Views.ActiveView;
      g_rhino_viewport = g_rhino_view.ActiveViewport;
      // This snapshot is the baseline for the camera comparison in ViewChangedHelper and for the
      // renderability checks.
      g_viewport_info = new ViewportInfo(g_rhino_viewport);

      Size size = g_viewport_info.GetScreenPort().Size;
      HeightRatio = size.Height / (double)size.Width;
      WidthRatio = size.Width / (double)size.Height;

      if (ViewSet != null)
        ViewSet(null, EventArgs.Empty);
    }


    static RhinoView g_rhino_view;
    static RhinoViewport g_rhino_viewport;
    static ViewportInfo g_viewport_info;
    /// <summary>
    /// Scene model built on idle. Null means the next idle tick creates a new one.
    /// </summary>
    static RenderModel g_model;
    /// <summary>
    /// Filtered objects to add to the scene. Null is the signal for a full reload, and all handlers
    /// that reload just set it to null.
    /// </summary>
    static List<object> g_object_list;
    /// <summary>
    /// Snapshot of the document's non-null objects, filtered one at a time across idle ticks.
    /// </summary>
    static List<RhinoObject> g_all_object_list;
    /// <summary>
    /// The six indices below are resume points, so each loading phase continues where the last 50
    /// ms slice stopped.
    /// </summary>
    static int g_object_list_index;
    static int g_all_object_list_index;
    static int g_light_index;
    static int g_top_level_instance_index;
    static int g_block_def_index;
    static int g_instance_ref_index;

    /// <summary>
    /// Synchronized wrapper around g_message_queue_i. All enqueues and dequeues go through it.
    /// </summary>
    static Queue g_messag_queue;
    static readonly Queue g_message_queue_i = new Queue();
    static Thread g_render_req_thread;

    /// <summary>
    /// Completion flag of a stop that the idle handler sent. While it is false, the idle handler
    /// returns at once.
    /// </summary>
    static RenderMsgComplete g_idle_active;
    /// <summary>
    /// True from the start of a reload until every loading phase has finished. StartRendering
    /// ignores requests during that time.
    /// </summary>
    static bool g_loading;

    static Size DisplaySize { get { return Flamingo.Windows.Render.Realtime.Display.SmallestSize; } }

    public static double HeightRatio = 1;

    public static double WidthRatio = 1;

    /// <summary>
    /// Returns false while no viewport snapshot exists. Objects that supply a render primitive list
    /// pass at once. Other objects need render meshes, which are created when none are cached. The
    /// count is also passed to ProcessRhinoInstanceObject, even when it is zero, and the object
    /// passes only with at least one mesh.
    /// </summary>
    static bool IsRenderable(RhinoObject obj)
    {
      if (g_viewport_info == null)
        return false;

      var r = obj.SupportsRenderPrimitiveList(g_viewport_info, null);

      if (r)
        return true;

      if (!obj.IsMeshable(MeshType.Render))
        return false;

      var cnt = obj.MeshCount(MeshType.Render, g_model.MeshingParameters);
      if (cnt < 1)
        cnt = obj.CreateMeshes(MeshType.Render, g_model.MeshingParameters, false);

      g_model.ProcessRhinoInstanceObject(obj, cnt);

      return cnt > 0;
    }

    /// <summary>
    /// Does its work in slices: each phase checks the milliseconds elapsed since entry and returns
    /// after more than 50, resuming at its stored index on a later tick. It does nothing during a
    /// command, without a bound document or view, or with no visible display.
    /// </summary>
    public static void OnRhinoAppIdle(Object sender, EventArgs e)
    {
      var now = System.Environment.TickCount;

      if (Rhino.Commands.Command.InCommand())
        return;

      RhinoDoc doc = RhinoDocument;
      if (doc == null)
        return;

      if (g_rhino_view == null)
        return;

      if (Flamingo.Windows.Render.Realtime.Display.VisibleCount < 1)
        return;

      // The first call creates an already completed flag. Later calls wait here while a stop sent
      // below is still unacknowledged.
      if (g_idle_active == null)
        g_idle_active = new RenderMsgComplete { Complete = true };
      else if (g_idle_active.Complete == false)
        return;

      // Created lazily. If creating it took more than 50 ms, loading continues on a later tick.
      if (g_model == null)
      {
        g_model = new RenderModel(FlamingoDoc.FromRhinoDoc(doc));
        Flamingo.Windows.Render.Realtime.Display.SetModel(g_model);

        if ((System.Environment.TickCount - now) > 50)
          return;
      }

      if (g_object_list == null) // Entering this mean a model reload is needed
      {
        // Every phase restarts from zero, including the three that ReloadModelAndRestart does not
        // reset.
        g_object_list_index = 0;
        g_all_object_list_index = 0;
        g_light_index = 0;
        g_top_level_instance_index = 0;
        g_block_def_index = 0;
        g_instance_ref_index = 0;

        g_auto_start = true;

        // A running raytrace is stopped without blocking. g_object_list stays null, so once the
        // worker sets Complete a later tick enters this branch again with the raytrace stopped.
        if (g_model.FlamingoView != null && g_model.FlamingoView.IsRaytracing)
        {
          g_idle_active.Complete = false;

          var msg = new RenderMsg { Msg = MsgType.kStop, Complete = g_idle_active };
          g_messag_queue.Enqueue(msg);

          return;
        }

        // Set before StopRendering, so StartRendering drops any request made during the reload.
        g_loading = true;

        StopRendering();

        g_ignore = true;
        g_model.Wipe();
        g_ignore = false;

        g_model.FlamingoDoc.RdkImportSettings(g_viewport_info, false);

        g_object_list = new List<object>();

        // Snapshot taken once per reload. Objects added afterwards trigger another reload through
        // the document events.
        g_all_object_list = doc.Objects.Where((RhinoObject obj) => { return obj != null; }).ToList();

        if ((System.Environment.TickCount - now) > 50)
          return;
      }

      while (g_all_object_list_index < g_all_object_list.Count)
      {
        if ((System.Environment.TickCount - now) > 50)
          return;

        var o = g_all_object_list[g_all_object_list_index];
        if (o.Visible && g_model.IsGoodObject(o) && IsRenderable(o))
        {
          g_object_list.Add(o);
        }

        g_all_object_list_index++;
      }

      // A top-level block is turned into a definition only when its reference count reaches
      // Settings.MinInstanceReferenceCount. With a minimum of 3, a block placed twice is skipped.
      while (g_top_level_instance_index < g_model.m_top_level_inst_objects.Items.Count)
      {
        if ((System.Environment.TickCount - now) > 50)
          return;

        var be = g_model.m_top_level_inst_objects.Items[g_top_level_instance_index];
        if (be.RhinoInstanceReferenceList.Count >= Flamingo.Settings.MinInstanceReferenceCount)
        {
          var index = g_model.m_instance_obj_ref_list.AddBlockDefinition(g_model.FlamingoDoc, be.InstanceDefinitionId);

          // Only an index inside the list is used, and then the references are attached to the
          // definition and queued for the reference phase below.
          if (index >= 0 && index < g_model.m_instance_obj_ref_list.Items.Count)
          {
            g_model.m_instance_obj_ref_list.Items[index].RhinoInstanceReferenceList = be.RhinoInstanceReferenceList;
            g_model.m_ref_list.AddRange(be.RhinoInstanceReferenceList);
          }
        }

        g_top_level_instance_index++;
      }

      // All block definitions are added before any instance reference in the next loop.
      while (g_block_def_index < g_model.m_instance_obj_ref_list.Items.Count)
      {
        if ((System.Environment.TickCount - now) > 50)
          return;

        var inst_obj = g_model.m_instance_obj_ref_list.Items[g_block_def_index];

        g_model.AddInstanceDef(ref inst_obj, g_model.UseScaleTransform, g_model.ToMetersTransform);

        g_block_def_index++;
      }
      while (g_instance_ref_index < g_model.m_ref_list.Count)
      {
        if ((System.Environment.TickCount - now) > 50)
          return;

        var id = g_model.m_ref_list.ElementAt(g_instance_ref_index);

        g_model.AddInstanceReference(id);

        g_instance_ref_index++;
      }

      while (g_object_list_index < g_object_list.Count)
      {
        if ((System.Environment.TickCount - now) > 50)
          return;

        var o = (RhinoObject)g_object_list[g_object_list_index];

        // Each filtered object is added with the identity transform, and the same object is passed
        // for all three object arguments.
        g_model.AddObjectToScene(o, o, o, Transform.Identity);

        g_object_list_index++;
      }

      // Deleted lights are skipped. Hidden lights are included only when the document's render
      // settings use hidden lights.
      while (g_light_index < g_model.RhinoDoc.Lights.Count)
      {
        if ((System.Environment.TickCount - now) > 50)
          return;

        var light = g_model.RhinoDoc.Lights[g_light_index];
        if (!light.IsDeleted)
          if (light.Visible || g_model.RhinoDoc.RenderSettings.UseHiddenLights)
            g_model.AddLightToScene(light);

        g_light_index++;
      }

      g_loading = false;

      // Reached only after every phase has finished, so these checks run on each idle tick once
      // loading is done. A reload always restarts the render. Otherwise a camera change restarts
      // it, and an aspect change only re-records the ratios through SetView without queuing a
      // render.
      if (g_auto_start)
      {
        StartRendering();
        g_auto_start = false;
      }
      else if (ViewChanged())
      {
        StartRendering();
      }
      else if (ViewportAspectRatioChanged())
      {
        if (g_rhino_view != null) SetView(g_rhino_doc, g_rhino_view);
      }
    }

    /// <summary>
    /// Only the bound view counts. After Stop the view is forgotten, so the idle handler returns
    /// early until SetView binds a new one.
    /// </summary>
    public static void OnRhinoViewDestroy(Object send, ViewEventArgs e)
    {
      if (e.View != g_rhino_view)
        return;

      Stop();

      g_rhino_view = null;
    }

    /// <summary>
    /// Only the bound document counts. The kill message ends the worker, and Join blocks until it
    /// exits. The thread, model, object list and document serial are then cleared, so the next
    /// preview needs SetView and a new Start.
    /// </summary>
    public static void RhinoDocCloseDocument(Object sender, DocumentEventArgs e)
    {
      if (FlamingoDoc.RhinoDocRuntimeSerialNumber(e.Document) != g_rhino_doc)
        return;

      if (g_rhino_view != null)
        Stop();

      if (g_render_req_thread != null && g_render_req_thread.IsAlive)
      {
        KillRenderingReqThread();
        g_render_req_thread.Join();
      }

      g_render_req_thread = null;

      g_model = null;
      g_object_list = null;
      g_object_list_index = 0;
      g_all_object_list_index = 0;
      g_rhino_doc = 0;
    }
    public static void RhinoDocAddObject(Object sender, RhinoObjectEventArgs e)
    {
      ReloadModelAndRestart();
    }
    /// <summary>
    /// Changed texture mappings need the meshes re-read, so this goes through the same full reload
    /// on the next idle tick.
    /// </summary>
    public static void RhinoDocTextureMappingEvent(Object sender, RhinoDoc.TextureMappingEventArgs e)
    {
      ReloadModelAndRestart();
    }

    public static void RhinoDoc_ModifyObjectAttributes(Object sender, RhinoModifyObjectAttributesEventArgs e)
    {
      ReloadModelAndRestart();
    }

    /// <summary>
    /// A changed environment forces a reload. A material the model already uses is sent to the
    /// worker as a material change, without reloading. Any other material reloads only when it
    /// belongs to a document.
    /// </summary>
    public static void RenderContentContentChanged(Object sender, RenderContentEventArgs e)
    {
      if (g_model == null)
        return;

      if (e.Content is RenderEnvironment)
        ReloadModelAndRestart();

      RenderMaterial rhino_material = e.Content as RenderMaterial;
      if (rhino_material == null)
        return;

      RenderModel.MaterialRecord mr;
      if (g_model.MaterialIdDictionary.TryGetValue(rhino_material.Id, out mr))
      {
        var c = (rhino_material as FlamingoRenderMaterial);
        // FlamingoRenderMaterial converts itself, and any other render material is wrapped in a
        // new FlamingoMaterial.
        var material = (c == null) ? new FlamingoMaterial(rhino_material) : c.ToFlamingoMaterial();

        MaterialChange(mr.Index, material);
      }
      else
      {
        // material isn't used :)
        if (e.Content.Document != null)
          ReloadModelAndRestart();
      }
    }

    public static void RhinoSunPropertiesChanged(Object sender, RenderPropertyChangedEvent e) { }

    /// <summary>
    /// The ground plane restarts the render without reloading geometry.
    /// </summary>
    public static void RhinoGroundPlanePropertiesChanged(Object sender, RenderPropertyChangedEvent e)
    {
      RestartRendering();
    }

    public static void RenderContentContentAdded(Object sender, RenderContentEventArgs e)
    {
      if (g_model == null)
        return;

      if (e.Content is RenderEnvironment)
        ReloadModelAndRestart();
    }

    public static void RhinoDocMaterialTableEvent(Object sender, MaterialTableEventArgs e)
    {
    }

    /// <summary>
    /// Added, modified, deleted and undeleted layers reload the scene. Other layer table events are
    /// ignored.
    /// </summary>
    static void RhinoDocLayerTableEvent(Object sender, LayerTableEventArgs e)
    {
      if (e.EventType == LayerTableEventType.Added ||
          e.EventType == LayerTableEventType.Modified ||
          e.EventType == LayerTableEventType.Deleted ||
          e.EventType == LayerTableEventType.Undeleted)
      {
        ReloadModelAndRestart();
      }
    }

    /// <summary>
    /// When a different RenderModel finishes rendering, the preview model is dropped, and the next
    /// idle tick builds and loads a new one.
    /// </summary>
    static void RenderModelDoneRendering(Object sender, RenderModel.RenderModelEventArgs e)
    {
      if (g_model != null)
        if (e.Model.Id != g_model.Id)
        {
          g_model = null;
          g_object_list = null;
        }
    }

    /// <summary>
    /// Stops the preview when geometry is removed from the FlamingoDoc behind the preview model,
    /// except during the preview's own wipe.
    /// </summary>
    static void FlamingoDocRemovingAllGeometry(Object sender, EventArgs e)
    {
      if (g_ignore)
        return;

      var doc = sender as FlamingoDoc;
      if (g_model != null)
        if (doc != null)
          if (doc.Id == g_model.FlamingoDoc.Id)
            Stop();
    }

    /// <summary>
    /// Any RenderModel initializing for the same FlamingoDoc, compared by Id, stops the preview.
    /// </summary>
    static void RenderModelInitializing(Object sender, RenderModel.InitializationEventArgs e)
    {
      if (g_model != null)
      {
        if (e.Model.FlamingoDoc.Id == g_model.FlamingoDoc.Id)
        {
          Stop();
        }
      }
    }

    static void OnFlamingoDocDisposing(Object sender, FlamingoDoc.FlamingoDocDisposingEventArgs e)
    {
      if (g_model != null)
      {
        if (g_model.FlamingoDoc.Id == e.Doc.Id)
        {
          Stop();
        }
      }
    }

    /// <summary>
    /// Blocks until the worker stops the raytrace, then marks the scene for a full reload on the
    /// next idle tick.
    /// </summary>
    static void FlamingoDocRenderEngineChanging(Object sender, FlamingoDoc.RenderEngineChangingEventArgs e)
    {
      if (g_model != null)
      {
        if (g_model.FlamingoDoc.Id == e.Doc.Id)
        {
          StopRendering();
          ReloadModelAndRestart();
        }
      }
    }

    /// <summary>
    /// This handler and the four below restart the render for the bound FlamingoDoc only, without
    /// reloading geometry.
    /// </summary>
    static void FlamingoDocPropertyChanged(Object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (g_model != null)
      {
        if (g_model.FlamingoDoc.Id == e.Doc.Id)
        {
          RestartRendering();
        }
      }
    }

    static void FlamingoSunPropertyChanged(Object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (g_model != null)
      {
        if (g_model.FlamingoDoc.Id == e.Doc.Id)
        {
          RestartRendering();
        }
      }
    }

    static void FlamingoSkyPropertyChanged(Object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (g_model != null)
      {
        if (g_model.FlamingoDoc.Id == e.Doc.Id)
        {
          RestartRendering();
        }
      }
    }

    static void FlamingoDocumentPropertiesPropertyChanged(Object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (g_model != null)
      {
        if (g_model.FlamingoDoc.Id == e.Doc.Id)
        {
          RestartRendering();
        }
      }
    }

    static void FlamingoDocumentPropertiesBackgroundChanged(Object sender, FlamingoDocumentPropertyChangedEventArgs e)
    {
      if (g_model != null)
      {
        if (g_model.FlamingoDoc.Id == e.Doc.Id)
        {
          RestartRendering();
        }
      }
    }

    /// <summary>
    /// Attaching light user data reloads the scene, so the light is read again.
    /// </summary>
    static void FlamingoUserDataAttachedTo(Object sender, FlamingoUserData.UserDataEventArgs e)
    {
      if (e.UserData is FlamingoLightUserData)
        ReloadModelAndRestart();
    }

    /// <summary>
    /// Compares the ratios exactly. Going from 800x600 to 800x500 changes HeightRatio from 0.75 to
    /// 0.625 and returns true.
    /// </summary>
    static bool ViewportAspectRatioChanged()
    {
      Size size = g_viewport_info.GetScreenPort().Size;
      double height_ratio = size.Height / (double)size.Width;
      double width_ratio = size.Width / (double)size.Height;

      return !(height_ratio == HeightRatio) || !(width_ratio == WidthRatio);
    }

    static bool ViewChanged()
    {
      var changed = ViewChangedHelper();
      if (changed && ViewportChanged != null)
        ViewportChanged(null, EventArgs.Empty);

      return changed;
    }

    /// <summary>
    /// The snapshot is replaced on every call, even when nothing changed, so each check compares
    /// against the previous tick. Only direction, location, target and lens angle are compared, so
    /// changes to other viewport properties are not seen here.
    /// </summary>
    static bool ViewChangedHelper()
    {
      if (g_rhino_viewport == null)
        return false;

      var old_vi = g_viewport_info;
      g_viewport_info = new ViewportInfo(g_rhino_viewport);

      if (old_vi.CameraDirection != g_viewport_info.CameraDirection)
        return true;

      if (old_vi.CameraLocation != g_viewport_info.CameraLocation)
        return true;

      if (old_vi.TargetPoint != g_viewport_info.TargetPoint)
        return true;

      if (old_vi.CameraAngle != g_viewport_info.CameraAngle)
        return true;

      return false;
    }

    /// <summary>
    /// Drops the request silently when the preview is stopped, the view is gone, no display is
    /// visible, or the scene is missing or loading. Otherwise it queues a snapshot of the active
    /// viewport taken now and returns without waiting.
    /// </summary>
    static void StartRendering()
    {
      if (RenderStopped) return;
      if (g_rhino_view == null) return;
      if (Flamingo.Windows.Render.Realtime.Display.VisibleCount < 1) return;
      if (g_model == null || g_object_list == null) return;
      if (g_loading) return;

      var msg = new RenderMsg { Msg = MsgType.kRender, DataObject = new ViewportInfo(g_rhino_view.ActiveViewport) };
      g_messag_queue.Enqueue(msg);
    }

    /// <summary>
    /// Blocks: the stop message carries a fresh flag, and the caller polls every 100 ms until the
    /// worker sets it or the thread dies. Calling this on the worker thread would wait forever,
    /// because only that thread sets the flag. Without a worker it returns at once.
    /// </summary>
    static void StopRendering()
    {
      if (g_render_req_thread == null)
        return;

      var msg = new RenderMsg();
      var complete = new RenderMsgComplete();
      msg.Msg = MsgType.kStop;
      msg.Complete = complete;

      g_messag_queue.Enqueue(msg);

      while (!complete.Complete && g_render_req_thread.IsAlive)
      {
        System.Threading.Thread.Sleep(100);
      }
    }

    public static bool IsWorkerThreadAlive { get { return g_render_req_thread != null && g_render_req_thread.IsAlive; } }

    public static bool IsRendering
    {
      get
      {
        return g_model != null && g_model.FlamingoView != null && g_model.FlamingoView.IsRaytracing;
      }
    }

    /// <summary>
    /// Stops rendering and drops the model, so the next idle tick builds a new model and reloads.
    /// No render is queued here.
    /// </summary>
    public static void DeleteModelAndRestart()
    {
      StopRendering();
      g_model = null;
      g_object_list = null;
      g_object_list_index = 0;
      g_all_object_list_index = 0;
    }

    /// <summary>
    /// Blocks in StopRendering, then queues a new render if StartRendering's guards allow it.
    /// </summary>
    public static void RestartRendering()
    {
      if (Flamingo.Windows.Render.Realtime.Display.VisibleCount < 0)
        return;

      StopRendering();
      StartRendering();
    }

    /// <summary>
    /// Only marks the scene for reload. The idle handler resets the other indices and stops any
    /// running raytrace before loading.
    /// </summary>
    public static void ReloadModelAndRestart()
    {
      g_object_list = null;
      g_object_list_index = 0;
      g_all_object_list_index = 0;
    }

    /// <summary>
    /// The material index and data travel in the message, and the worker applies them while
    /// raytracing is stopped. Without a visible display the change is dropped.
    /// </summary>
    public static void MaterialChange(int id, FlamingoMaterial m)
    {
      if (Flamingo.Windows.Render.Realtime.Display.VisibleCount < 1)
        return;

      var msg = new RenderMsg { Msg = MsgType.kChangeMaterial, DataObject = m, DataId = id };
      g_messag_queue.Enqueue(msg);
    }

    /// <summary>
    /// The worker clears any pending messages when it reads this, then exits.
    /// </summary>
    private static void KillRenderingReqThread()
    {
      var msg = new RenderMsg { Msg = MsgType.kKill };
      g_messag_queue.Enqueue(msg);
    }

    /// <summary>
    /// Runs on the worker thread. The handler is removed before it is added, so repeated starts
    /// never attach it twice. The render resolution and image size both follow the smallest
    /// display.
    /// </summary>
    static void RenderReqThread_StartRendering(ViewportInfo vi)
    {
      Flamingo.Windows.Render.Realtime.Display.SetNoPaint(false);

      g_model.LoadGroundPlaneMaterial();
      g_model.ViewportToRender = vi;
      g_model.CustomRenderImageSize = DisplaySize;
      g_model.FlamingoView.OnNotify -= RenderPreview_OnNotify;
      g_model.FlamingoView.OnNotify += RenderPreview_OnNotify;
      g_model.FlamingoView.Resolution = DisplaySize;

      g_model.FlamingoView.StartRaytracing();
    }

    /// <summary>
    /// Raytracing is stopped only when a model and view exist. Painting is always turned off and
    /// the displays invalidated.
    /// </summary>
    static void RenderReqThread_StopRendering()
    {
      if (g_model != null && g_model.FlamingoView != null)
      {
        g_model.FlamingoView.StopRaytracing();
      }

      Flamingo.Windows.Render.Realtime.Display.SetNoPaint(true);
      Flamingo.Windows.Render.Realtime.Display.InvalidateDisplays();
    }

    /// <summary>
    /// Wakes every 200 ms. A requested start is deferred until the queue is empty, so three render
    /// requests queued in one interval give one StartRaytracing with the last viewport. Pause and
    /// resume are only acknowledged, and kill clears the queue, stops and ends the thread.
    /// </summary>
    private static void RenderReqThreadFunc()
    {
      var do_start_raytracing = false;
      ViewportInfo vi = null;

      while (true)
      {
        System.Threading.Thread.Sleep(200);
        if (g_messag_queue.Count == 0 && do_start_raytracing)
        {
          RenderReqThread_StartRendering(vi);
          do_start_raytracing = false;
        }
        while (g_messag_queue.Count > 0)
        {
          var msg = (RenderMsg)g_messag_queue.Dequeue();
          if (msg.Msg == MsgType.kKill)
          {
            g_messag_queue.Clear();
            RenderReqThread_StopRendering();
            if (msg.Complete != null) msg.Complete.Complete = true;
            return;
          }
          else if (msg.Msg == MsgType.kChangeMaterial)
          {
            RenderReqThread_StopRendering();
            // The material is applied while raytracing is stopped, and the deferred start renders
            // with it.
            g_model.FlamingoDoc.SetMaterial(msg.DataId, (FlamingoMaterial)msg.DataObject);
            do_start_raytracing = true;
            if (msg.Complete != null) msg.Complete.Complete = true;
          }
          else if (msg.Msg == MsgType.kRender)
          {
            // Kept across loop iterations, because the start happens only after the queue drains.
            vi = ((ViewportInfo)msg.DataObject);
            RenderReqThread_StopRendering();
            do_start_raytracing = true;
            if (msg.Complete != null) msg.Complete.Complete = true;
          }
          else if (msg.Msg == MsgType.kPause)
          {
            if (msg.Complete != null) msg.Complete.Complete = true;
          }
          else if (msg.Msg == MsgType.kResume)
          {
            if (msg.Complete != null) msg.Complete.Complete = true;
          }
          else if (msg.Msg == MsgType.kStop)
          {
            // Cancels any deferred start, so a stop queued after a render request wins.
            do_start_raytracing = false;
            RenderReqThread_StopRendering();
            if (msg.Complete != null) msg.Complete.Complete = true;
          }
        }
      }
    }

    /// <summary>
    /// Displays are repainted after each completed pass. Every notification, including a pass
    /// completion, is also forwarded to OnNotify subscribers.
    /// </summary>
    static void RenderPreview_OnNotify(FlamingoViewNotifyEventArgs e)
    {
      if (e.Action == FlamingoViewNotifyAction.PassComplete)
      {
        Flamingo.Windows.Render.Realtime.Display.InvalidateDisplays();
      }

      if (OnNotify != null)
      {
        OnNotify(e);
      }
    }
  }
}
