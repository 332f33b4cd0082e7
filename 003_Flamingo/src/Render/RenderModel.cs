/*
 * Converts a Rhino document into a Flamingo render scene: it settles the view and output image
 * size, then meshes visible objects, converts lights, materials, decals and plants, and pushes the
 * results into the FlamingoDoc. Initialize runs the setup once per model. It picks the viewport,
 * which creates a FlamingoView, then clears the scene, loads the ground plane material and, unless
 * meshes are added manually, calls BuildScene. BuildScene runs fixed passes, each checked for
 * cancel from a progress window: meshing into MeshedObjectList, lights, grouping block references
 * by definition, building instance groups, placing those references, then adding the meshed
 * objects. Material conversions are cached per build, and geometry is moved to meters through
 * ToMetersTransform when the model uses a scale transform.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Flamingo.Geometry;
using Flamingo.InteropWrappers.Rhino6SDK;
using Flamingo.Windows;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Application = System.Windows.Forms.Application;
using Decals = Rhino.Render.Decals;
using DecalMapping = Rhino.Render.DecalMapping;
using DecalProjection = Rhino.Render.DecalProjection;
using MeshType = Rhino.Geometry.MeshType;
using Material = Flamingo.DocObjects.FlamingoMaterial;

namespace Flamingo.Render
{
  /// <summary>
  /// Holds the render state for one FlamingoDoc: output size, viewport, FlamingoView and the
  /// per-build lists of meshed objects, block instances and material indices.
  /// </summary>
  public class RenderModel : IDisposable
  {
    /// <summary>
    /// Maps meshes taken from an object's render primitive list to the material that list gave
    /// them; filled by GetObjectRenderMeshes, where Dictionary.Add throws if the same mesh instance
    /// is added twice.
    /// </summary>
    private readonly Dictionary<Mesh, Rhino.Render.RenderMaterial> m_custom_mesh_material_dictionary = new Dictionary<Mesh, Rhino.Render.RenderMaterial>();
    /// <summary>
    /// An empty rectangle means the whole image; a non-empty one makes GetRenderImageSize use the
    /// viewport's screen size instead of the custom size.
    /// </summary>
    private Rectangle m_render_rectangle = Rectangle.Empty;
    /// <summary>
    /// Output size used when the viewport size is not used; filled from constructor arguments,
    /// document settings or a batch task.
    /// </summary>
    private Size m_custom_render_image_size = Size.Empty;
    private readonly FlamingoPerspectiveProjection m_perspective_projecion = FlamingoPerspectiveProjection.Default;
    /// <summary>
    /// Exists only while BuildScene runs; when null, SetProgressMessage does nothing and
    /// IsMeshingCanceled reports false.
    /// </summary>
    private ProgressForm m_progress_window;
    /// <summary>
    /// Set once Initialize succeeds, so later Initialize calls skip the rebuild and only raise the
    /// events again; Wipe does not reset it.
    /// </summary>
    private bool m_initialized;
    /// <summary>
    /// Flags passed to Initialize; the Is...FlagSet properties and IsRenderPreview read them.
    /// </summary>
    private RenderModelFlags m_render_model_flags;
    private bool m_use_viewport_size;
    /// <summary>
    /// Owned copy of the viewport to render; the ViewportToRender setter disposes the old copy
    /// before storing a new one.
    /// </summary>
    private ViewportInfo m_viewport_to_render;
    /// <summary>
    /// Created and replaced by CreateViewToRender; Initialize reports failure when this is still
    /// null after the view is chosen.
    /// </summary>
    private FlamingoView m_flamingo_view;

    /// <summary>
    /// Meshing settings read from the Rhino document at construction and used for every render mesh
    /// count and creation.
    /// </summary>
    public readonly MeshingParameters   MeshingParameters;
    public readonly FlamingoDoc         FlamingoDoc;
    /// <summary>
    /// True when the document supplies a model transform; vertices, lights and instance transforms
    /// are then mapped into meters with ToMetersTransform.
    /// </summary>
    public readonly bool                UseScaleTransform;
    /// <summary>
    /// True when ToMetersTransform could be inverted into FromMetersTransform.
    /// </summary>
    public readonly bool                UseScaleTransformInverse;

    /// <summary>
    /// Getters found by reflection on RhinoObject, cached statically and shared by every
    /// RenderModel after the first successful lookup.
    /// </summary>
    private static MethodInfo g_object_has_sub_object_materials;
    private static MethodInfo g_sub_object_material_components;

    /// <summary>
    /// Builds a model whose size mode, output size and projection come from the caller instead of
    /// the document settings. Both constructors subscribe to this model's own view events so
    /// DoneRendering can be raised when any FlamingoView it creates finishes.
    /// </summary>
    public RenderModel(FlamingoDoc doc, bool useViewportSize, Size renderImageSize, FlamingoPerspectiveProjection perspectiveProjection)
    {
      FlamingoDoc = doc;
      FlamingoViewCreted += OnFlamingoViewCreted;
      FlamingoViewDisposing += OnFlamingoViewDisposing;
      MeshingParameters = MeshingParameters.DocumentCurrentSetting(RhinoDoc);
      // The out arguments fill the readonly transform and scale fields; the return value says
      // whether a scale transform applies.
      UseScaleTransform = FlamingoDoc.GetFlamingoModelTransform(out ToMetersTransform, out ToMetersScale);
      UseScaleTransformInverse = ToMetersTransform.TryGetInverse(out FromMetersTransform);
      ToDocScale = FlamingoDoc.GetRhinoDocScale(false);

      m_use_viewport_size = useViewportSize;
      m_custom_render_image_size = renderImageSize;
      m_perspective_projecion = perspectiveProjection;
      m_progress_window = null;
    }

    /// <summary>
    /// Builds a model from the document's current settings: the viewport-size choice from Rhino's
    /// render settings, the custom size computed from the FlamingoDoc size properties, and the
    /// document projection.
    /// </summary>
    public RenderModel(FlamingoDoc doc)
    {
      FlamingoDoc = doc;
      FlamingoViewCreted += OnFlamingoViewCreted;
      FlamingoViewDisposing += OnFlamingoViewDisposing;
      MeshingParameters = MeshingParameters.DocumentCurrentSetting(RhinoDoc);
      UseScaleTransform = FlamingoDoc.GetFlamingoModelTransform(out ToMetersTransform, out ToMetersScale);
      UseScaleTransformInverse = ToMetersTransform.TryGetInverse(out FromMetersTransform);
      ToDocScale = FlamingoDoc.GetRhinoDocScale(false);

      m_use_viewport_size = RhinoDoc.RenderSettings.UseViewportSize;
      // Must come after m_use_viewport_size is set, because CalculateCustomRenderSize stops early
      // when the viewport size is used.
      CalculateCustomRenderSize(FlamingoDoc.RenderSizeSizeProperties, FlamingoDoc.GetViewToRender());
      m_perspective_projecion = FlamingoDoc.PerspectiveProjection;
      m_progress_window = null;
    }

    /// <summary>
    /// Starts from Rhino's render image size, so that size stays in place when the viewport size is
    /// used or when a total-pixels request fails.
    /// </summary>
    private void CalculateCustomRenderSize(FlamingoDocumentRenderSizeProperties properties, ViewportInfo viewport)
    {
      m_custom_render_image_size = RhinoDoc.RenderSettings.ImageSize;
      if (m_use_viewport_size)
      {
        return;
      }

      // Total-pixels mode derives both sides from a pixel budget and the viewport's shape;
      // otherwise the width and height are read directly, possibly in physical units.
      if (properties.RenderUsingTotalPixels)
      {
        CalculateCustomSizeUsingTotalPixels(properties, viewport);
        return;
      }

      CalculateCustomSizeUsingDpi(properties);
    }

    /// <summary>
    /// Without properties the size is Rhino's image size in pixels. With properties, for example 4
    /// by 3 inches at 300 dpi gives 1200 by 900 pixels, and 100 millimetres at 254 dpi gives 100 *
    /// 254 / 25.4 = 1000 pixels.
    /// </summary>
    private void CalculateCustomSizeUsingDpi(FlamingoDocumentRenderSizeProperties properties)
    {
      double width = RhinoDoc.RenderSettings.ImageSize.Width;
      double height = RhinoDoc.RenderSettings.ImageSize.Height;

      if (properties != null)
      {
        width = properties.CustomRenderWidth;
        height = properties.CustomRenderHeight;
      }

      var units = properties != null ? properties.ImageSizeUnits : FlamingoRenderImageSizeUnits.Pixels;
      // Inches and millimetres become pixels at the custom dpi.
      if (units == FlamingoRenderImageSizeUnits.Inches || units == FlamingoRenderImageSizeUnits.Millimeters)
      {
        // Millimetre values are divided by 25.4 to become inches before the dpi is applied; for
        // inches the divisor is 1.
        var pixelsPerUnit = properties.CustomImageDpi / (units == FlamingoRenderImageSizeUnits.Millimeters ? 25.4 : 1.0);
        width *= pixelsPerUnit;
        height *= pixelsPerUnit;
      }

      // Rounds to the nearest pixel, so 1199.6 becomes 1200.
      m_custom_render_image_size.Width = (int)Math.Round(width);
      m_custom_render_image_size.Height = (int)Math.Round(height);
    }

    /// <summary>
    /// On failure of TryGetSizeFromTotalPixels the size set by the caller is kept; on success each
    /// side is rounded to the nearest pixel.
    /// </summary>
    private void CalculateCustomSizeUsingTotalPixels(FlamingoDocumentRenderSizeProperties properties, ViewportInfo viewport)
    {
      var view = viewport ?? FlamingoDoc.GetViewToRender();
      System.Windows.Size size;
      // The size comes from the properties and viewport passed in. Without a viewport, the
      // document's view is used.
      if (properties.TryGetSizeFromTotalPixels(view, out size))
      {
        m_custom_render_image_size = new System.Drawing.Size((int)Math.Round(size.Width) , (int)Math.Round(size.Height));
      }
    }

    /// <summary>
    /// Hooks the notify event of each view this model creates so a Done action can raise
    /// DoneRendering.
    /// </summary>
    private void OnFlamingoViewCreted(object sender, EventArgs e)
    {
      var view = sender as FlamingoView;
      if (view != null)
      {
        view.OnNotify += FlamingoViewOnNotify;
      }
    }

    /// <summary>
    /// Unhooks the notify handler before a view is disposed, so a discarded view no longer raises
    /// DoneRendering for this model.
    /// </summary>
    private void OnFlamingoViewDisposing(object sender, EventArgs e)
    {
      var view = sender as FlamingoView;
      if (view != null)
      {
        view.OnNotify -= FlamingoViewOnNotify;
      }
    }

    /// <summary>
    /// Applies a batch task's size settings. A null task, or one that asks for the document size,
    /// falls back to the Rhino and FlamingoDoc settings; the task's viewport, when there is a task,
    /// also becomes the viewport to render.
    /// </summary>
    public void RenderSizeFromTask(BatchRenderTask task)
    {
      var viewport = task != null ? task.GetViewToRender(RhinoDoc) : null;

      if (task == null || task.UseDocumentRenderSize)
      {
        m_use_viewport_size = RhinoDoc.RenderSettings.UseViewportSize;
        CalculateCustomRenderSize(FlamingoDoc.RenderSizeSizeProperties, viewport);
      }
      else
      {
        m_use_viewport_size = task.UseViewportSize;
        CalculateCustomRenderSize(task.RenderSizeSizeProperties, viewport);
      }

      if (task != null)
      {
        // Going through the setter copies the viewport and recreates the FlamingoView with the
        // size just computed.
        ViewportToRender = viewport;
      }
    }

    /// <summary>
    /// Event data carrying the model that raised the event.
    /// </summary>
    public class RenderModelEventArgs : EventArgs
    {
      internal RenderModelEventArgs(RenderModel model)
      {
        Model = model;
      }

      public RenderModel Model
      {
        get; private set;
      }
    }

    /// <summary>
    /// Adds whether initialization succeeded; Initializing always passes true, Initialized passes
    /// the real result.
    /// </summary>
    public class InitializationEventArgs : RenderModelEventArgs
    {
      internal InitializationEventArgs(RenderModel model, bool success) : base(model)
      {
        Success = success;
      }
      
      public bool Success
      {
        get; private set;
      }
    }

    /// <summary>
    /// Static events shared by all models; they are not raised for temporary documents.
    /// </summary>
    public static event EventHandler<InitializationEventArgs> Initializing;
    public static event EventHandler<InitializationEventArgs> Initialized;

    public static event EventHandler<RenderModelEventArgs> DoneRendering;

    /// <summary>
    /// Raises Initialized and returns the same value passed in, so callers can write return
    /// InvokeInitializedEvent(false).
    /// </summary>
    private bool InvokeInitializedEvent(bool success)
    {
      if (!FlamingoDoc.IsTempDoc && Initialized != null)
      {
        Initialized(this, new InitializationEventArgs(this, success));
      }
      return success;
    }

    /// <summary>
    /// Prepares the scene once: choose the viewport, clear old geometry, import RDK settings, load
    /// the ground plane material, build or skip the mesh scene, add extra lights, then size the
    /// lighting channels. Any exception is reported and returns false without raising Initialized.
    /// </summary>
    public bool Initialize(RenderModelFlags flags, ViewportInfo viewToRender, Rectangle renderRectangle, Guid plugInId, IEnumerable<Light> lights = null)
    {
      try
      {
        if (!FlamingoDoc.IsTempDoc && Initializing != null)
        {
          Initializing(this, new InitializationEventArgs(this, true));
        }

        if (!m_initialized)
        {
          MaxLightingChannel = 0;
          m_render_model_flags = flags;
          m_render_rectangle = renderRectangle;

          // The setter keeps its own copy, so the temporary ViewportInfo can be disposed at the
          // end of the using block.
          if (viewToRender != null)
          {
            using (var viewportInfo = new ViewportInfo(viewToRender))
            {
              ViewportToRender = viewportInfo;
            }
          }
          
          // A given view is copied in any case. Without the specified-view flag, the view and size
          // are recomputed from the document or the active view.
          if (viewToRender != null && RenderModelFlags.UseSpecifiedView == (flags & RenderModelFlags.UseSpecifiedView))
          {
            ViewportToRender = viewToRender;
          }
          else
          {
            // Without the specified-view flag the viewport comes from the active view or the
            // document, and failure to create a FlamingoView ends initialization.
            if (!ComputeViewAndOutputSize())
            {
              return InvokeInitializedEvent(false);
            }
          }

          // Clears any geometry from an earlier run so meshes are not added twice.
          FlamingoDoc.RemoveAllGeometry();
          FaceCount = 0;

          if (!FlamingoDoc.IsTempDoc)
          {
            FlamingoDoc.RdkImportSettings(ViewportToRender, FlamingoDoc.IsTempDoc);
          }

          // Loaded before BuildScene so the ground plane material takes its index before object
          // materials fill the caches.
          LoadGroundPlaneMaterial();

          // With ManuallyAddMeshes set the scene is left empty for the caller to fill through the
          // public Add methods.
          if ((flags & RenderModelFlags.ManuallyAddMeshes) == 0 &&
             !BuildScene())
          {
            return InvokeInitializedEvent(false);
          }

          if (lights != null)
          {
            // Extra lights have no LightObject, so they skip the object-color step and the user
            // data lookup on an object.
            foreach (var l in lights)
            {
              AddLightToScene(null, l);
            }
          }

          // Raises the highest channel to cover the sun, the sky and glow. For example light
          // channels up to 2, sun 4 and glow 3 give a maximum of 4, so 4 clamped plus one channels
          // are allocated.
          if (!FlamingoDoc.IsTempDoc)
          {
            if (FlamingoDoc.Sun.Enabled)
            {
              MaxLightingChannel = FlamingoDoc.Sun.Channel > MaxLightingChannel ? FlamingoDoc.Sun.Channel : MaxLightingChannel;
            }
            if (FlamingoDoc.Properties.Sky.On)
            {
              MaxLightingChannel = FlamingoDoc.Properties.Sky.Channel > MaxLightingChannel ? FlamingoDoc.Properties.Sky.Channel : MaxLightingChannel;
            }
            MaxLightingChannel = FlamingoDoc.Properties.GlowChannel > MaxLightingChannel ? FlamingoDoc.Properties.GlowChannel : MaxLightingChannel;
            FlamingoDoc.NumberOfLightingChannels = Settings.ClampLightChannel(MaxLightingChannel) + 1;
          }

          // Clears modified flags so the changes made while building are not seen as later edits.
          FlamingoDoc.SceneModified.ClearModifiedFlags();
          m_initialized = true;
        }

        return InvokeInitializedEvent(m_initialized);
      }
      catch (Exception ex)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
        return false;
      }
    }

    /// <summary>
    /// Drops all scene geometry and per-build lists and caches; m_initialized stays set, so
    /// Initialize will not rebuild afterwards.
    /// </summary>
    public void Wipe()
    {
      FlamingoDoc.RemoveAllGeometry();
      MeshedObjectList.Clear();
      m_ref_list.Clear();
      m_top_level_inst_objects.Items.Clear();
      m_instance_obj_ref_list.Items.Clear();
      MaterialIdDictionary.Clear();
      BaseMaterialIdDictionary.Clear();
      MaxLightingChannel = 0;
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Success means the FlamingoView exists, since assigning ViewportToRender is what creates it.
    /// </summary>
    private bool ComputeViewAndOutputSize()
    {
      // compute the view port first
      using (var viewPort = GetViewToRender())
      {
        if (viewPort != null)
        {
          ViewportToRender = viewPort;
        }
      }
      return FlamingoView != null;
    }

    /// <summary>
    /// Uses the active Rhino viewport when the use-active-view flag is set and one exists;
    /// otherwise asks the FlamingoDoc for its view.
    /// </summary>
    private ViewportInfo GetViewToRender()
    {
      if (IsUseActiveViewFlagSet &&
          RhinoDoc.Views.ActiveView != null &&
          RhinoDoc.Views.ActiveView.ActiveViewport != null)
      {
        return new ViewportInfo(RhinoDoc.Views.ActiveView.ActiveViewport);
      }
      return FlamingoDoc.GetViewToRender();
    }

    /// <summary>
    /// Replaces the FlamingoView for the current viewport and image size. A view that is ray
    /// tracing is kept as it is; an idle one is disposed and recreated. The disposing event goes
    /// out before disposal so the notify handler is removed first.
    /// </summary>
    internal void CreateViewToRender()
    {
      if (m_flamingo_view != null && !m_flamingo_view.IsRaytracing)
      {
        if (FlamingoViewDisposing != null)
        {
          FlamingoViewDisposing(m_flamingo_view, EventArgs.Empty);
        }
        m_flamingo_view.Dispose();
        m_flamingo_view = null;
      }

      if (m_flamingo_view != null)
      {
        return;
      }

      // The viewport is passed by reference, so FlamingoView.Create may update the stored
      // viewport.
      m_flamingo_view = FlamingoView.Create(FlamingoDoc, ref m_viewport_to_render, GetRenderImageSize(), PerspectiveProjection);
      if (FlamingoViewCreted != null)
      {
        FlamingoViewCreted(m_flamingo_view, EventArgs.Empty);
      }
    }

    internal event EventHandler FlamingoViewDisposing;
    internal event EventHandler FlamingoViewCreted;

    /// <summary>
    /// Forwards a finished render as DoneRendering, except for temporary documents.
    /// </summary>
    private void FlamingoViewOnNotify(FlamingoViewNotifyEventArgs e)
    {
      if (e.Action == FlamingoViewNotifyAction.Done && !FlamingoDoc.IsTempDoc && DoneRendering != null)
      {
        DoneRendering(this, new RenderModelEventArgs(this));
      }
    }

    /// <summary>
    /// Raises each side to at least Settings.MinimumRenderSize.Width and rounds it up to an even
    /// number: 801 becomes ceil(400.5) * 2 = 802, while 800 stays 800.
    /// </summary>
    private Size RoundRenderImageSize(Size size)
    {
      return new Size((int)Math.Ceiling(Math.Max(Settings.MinimumRenderSize.Width, size.Width) / 2.0f) * 2,
        (int)Math.Ceiling(Math.Max(Settings.MinimumRenderSize.Width, size.Height) / 2.0f) * 2);
    }

    /// <summary>
    /// Wraps BuildSceneI: auto-save is turned off, a progress window is shown and the Rhino main
    /// window is disabled, and all three are restored afterwards. While the window exists, Cancel
    /// is read by IsMeshingCanceled.
    /// </summary>
    public bool BuildScene()
    {
      var autoSaveEnabled = Rhino.ApplicationSettings.FileSettings.AutoSaveEnabled;
      if (autoSaveEnabled)
      {
        Rhino.ApplicationSettings.FileSettings.AutoSaveEnabled = false;
      }
      m_progress_window = new ProgressForm();
      m_progress_window.Show();
      m_progress_window.Activate();
      Runtime.HostUtils.EnableWindow(RhinoApp.MainWindowHandle(), false);

      var result = BuildSceneI();

      Runtime.HostUtils.EnableWindow(RhinoApp.MainWindowHandle(), true);
      m_progress_window.Close();
      m_progress_window = null;
      if (autoSaveEnabled)
      {
        Rhino.ApplicationSettings.FileSettings.AutoSaveEnabled = true;
      }
      return result;
    }

    /// <summary>
    /// Runs the build passes in order. Each pass needs the lists filled by the one before: meshing
    /// fills MeshedObjectList and the top-level instance list, the block table pass turns those
    /// into instance groups and m_ref_list, and the last pass skips references already listed in
    /// m_ref_list. A cancel between passes returns false.
    /// </summary>
    public bool BuildSceneI()
    {
      // The FpuSloppyCall object is started for the whole build and ended by its Dispose.
      using (var fpuSloppyCall = new FpuSloppyCall())
      {
        fpuSloppyCall.Start();
        try
        {
          // Clears the per-build lists and material caches so repeated builds start from an empty
          // state.
          MeshedObjectList.Clear();
          m_ref_list.Clear();
          m_top_level_inst_objects.Items.Clear();
          m_instance_obj_ref_list.Items.Clear();
          MaterialIdDictionary.Clear();
          BaseMaterialIdDictionary.Clear();
          List<object> objects = BuildPotentialObjectList();

          // Lets the progress window repaint and handle a Cancel click before meshing starts.
          Application.DoEvents();
          if (IsMeshingCanceled())
          {
            return false;
          }

          GenerateRenderMeshes(objects);

          if (IsMeshingCanceled())
          {
            return false;
          }

          AddLightsToScene();

          if (IsMeshingCanceled())
          {
            return false;
          }

          ProcessBlockTable();

          if (IsMeshingCanceled())
          {
            return false;
          }

          AddInstanceReferences();

          if (IsMeshingCanceled())
          {
            return false;
          }

          AddedObjectsToScene();

          if (IsMeshingCanceled())
          {
            return false;
          }
        }
        catch (Exception ex)
        {
          Rhino.Runtime.HostUtils.ExceptionReport(ex);
        }
      }
      return true;
    }

    /// <summary>
    /// Uses the viewport's screen size when a render rectangle is set or the viewport size is
    /// chosen and a viewport exists; otherwise the custom size. Either way the result is rounded to
    /// a minimum, even size.
    /// </summary>
    public Size GetRenderImageSize()
    {
      if (!RenderRectangle.IsEmpty || UseViewportSize)
      {
        if (ViewportToRender != null)
        {
          return RoundRenderImageSize(ViewportToRender.GetScreenPort().Size);
        }
      }
      return RoundRenderImageSize(CustomRenderImageSize);
    }

    /// <summary>
    /// True only when the preview flag is set; previews change how FlamingoRenderMaterials convert
    /// and let meshes without an object still receive a material.
    /// </summary>
    private bool IsRenderPreview
    {
      get
      {
        return RenderModelFlags.PreviewRender == (RenderModelFlags.PreviewRender & m_render_model_flags);
      }
    }

    /// <summary>
    /// Rejects objects whose bounding box is invalid or has any coordinate below -1e300; a box from
    /// (-1e301, 0, 0) to (1, 1, 1) fails on the X minimum.
    /// </summary>
    public bool IsGoodObject(RhinoObject obj)
    {
      var boundingbox = obj.Geometry.GetBoundingBox(true);
      if (!boundingbox.IsValid)
        return false;
      var min_point = boundingbox.Min;
      var max_point = boundingbox.Max;
      if (min_point.X < -1e300 ||
          min_point.Y < -1e300 ||
          min_point.Z < -1e300 ||
          max_point.X < -1e300 ||
          max_point.Y < -1e300 ||
          max_point.Z < -1e300)
      {
        return false;
      }
      return true;
    }

    // Builds a list of the visible objects that have a usable bounding box.
    protected List<Object> BuildPotentialObjectList()
    {
      SetProgressMessage(Rhino.UI.Localization.LocalizeString("Building mesh object list", 31), -1);

      // Locked and reference objects are included, hidden objects are excluded, and lights are
      // listed along with geometry.
      var ros = new ObjectEnumeratorSettings
      {
        NormalObjects = true,
        LockedObjects = true,
        HiddenObjects = false,
        VisibleFilter = true,
        ReferenceObjects = true,
        IncludeLights = true
      };

      IEnumerable<object> meshableList = RhinoDoc.Objects.GetObjectList(ros).Where((obj) =>
      {
        return obj.Visible && IsGoodObject(obj);
      }).Cast<object>(); // build a list that contains whatever we encounter, the code that handles the full list will filter it by it's type

      return meshableList.ToList();
    }

    /// <summary>
    /// Walks the candidate list, making sure each meshable object has render meshes; objects with
    /// meshes, and renderable ones without, go into MeshedObjectList by runtime serial number.
    /// Progress is the share done so far: the 50th of 200 objects shows 25 percent.
    /// </summary>
    protected void GenerateRenderMeshes(List<Object> objectList)
    {
      SetProgressMessage(Rhino.UI.Localization.LocalizeString("Generating render meshes", 32), -1);

      int counter = 0;
      // The foreach casts each entry to RhinoObject, so the list is expected to hold only Rhino
      // objects.
      foreach (RhinoObject obj in objectList)
      {
        Application.DoEvents();
        if (IsMeshingCanceled())
          return;

        SetProgressMessage(null, (int)((double)(counter++) / (double)objectList.Count * 100.0));

        if (obj.IsMeshable(MeshType.Render))
        {
          // Counts existing render meshes first and creates them only when there are none.
          int meshable = obj.MeshCount(MeshType.Render, MeshingParameters);
          if (meshable < 1)
            meshable = obj.CreateMeshes(MeshType.Render, MeshingParameters, false);

          Application.DoEvents();
          if (IsMeshingCanceled())
            return;

          if (meshable > 0)
          {
            // Block references are also recorded by definition so ProcessBlockTable can decide
            // which ones to instance.
            ProcessRhinoInstanceObject(obj, meshable);
            MeshedObjectList.Add(obj.RuntimeSerialNumber);
          }
        }
        else if (ObjectIsRenderable(obj, ViewportToRender))
        {
          MeshedObjectList.Add(obj.RuntimeSerialNumber);
        }
      }
    }

    public RhinoDoc RhinoDoc
    {
      get { return FlamingoDoc.RhinoDoc; }
    }

    /// <summary>
    /// Counts successful AddObjectMeshToScene calls; nothing in this class resets it.
    /// </summary>
    public int MeshesAdded
    {
      get; private set;
    }

    /// <summary>
    /// Reset by Initialize and increased by each mesh added successfully.
    /// </summary>
    public int FaceCount
    {
      get; set; 
    }

    /// <summary>
    /// Highest lighting channel seen; Initialize turns it into the channel count on the
    /// FlamingoDoc.
    /// </summary>
    public int MaxLightingChannel
    {
      get; set;
    }

    /// <summary>
    /// Adds every Rhino light that is not deleted and is visible, or any light when hidden lights
    /// are allowed by the render settings.
    /// </summary>
    protected void AddLightsToScene()
    {
      SetProgressMessage(Rhino.UI.Localization.LocalizeString("Processing light table", 33), -1);
      bool usehiddenlights = RhinoDoc.RenderSettings.UseHiddenLights;

      int counter = 0;
      foreach (LightObject lo in RhinoDoc.Lights)
      {
        Application.DoEvents();
        if (IsMeshingCanceled())
          return;

        SetProgressMessage(null, (int)((double)(counter++) / (double)RhinoDoc.Lights.Count * 100.0));

        if (!lo.IsDeleted && (lo.Visible | usehiddenlights))
        {
          AddLightToScene(lo);
        }
      }
    }

    /// <summary>
    /// Returns false without adding when luminaires are turned off in the document properties or
    /// there is no light object.
    /// </summary>
    public bool AddLightToScene(LightObject lightObject)
    {
      if (!FlamingoDoc.Properties.Luminaires || (lightObject == null))
      {
        return false;
      }

      var rhinoLight = lightObject.LightGeometry;
      return AddLightToScene(lightObject, rhinoLight);
    }

    /// <summary>
    /// Converts the light, applies the object's display color when the light asks for it, and adds
    /// the light's mesh as a light source. The converted light is disposed after use, so
    /// FlamingoDoc.AddLight must not rely on it afterwards.
    /// </summary>
    public bool AddLightToScene(LightObject lightObject, Light rhinoLight)
    {
        using (var flamingoLight = FlamingoLightFromRhinoLight(lightObject, rhinoLight))
        {
          if (flamingoLight == null)
          {
            return false;
          }

          if (lightObject != null && flamingoLight.UseObjectColor)
          {
            flamingoLight.Color = lightObject.Attributes.DrawColor(RhinoDoc, ViewportToRender.Id);
          }

          var lightMesh = FlamingoLight.MeshFromRhinoLight(rhinoLight);
          return lightMesh != null && AddLightToScene(lightMesh, flamingoLight);
        }
    }

    /// <summary>
    /// Adds the light to the document when it is on (index -1 when off) and adds its mesh when the
    /// light is on or visible. The return value tells whether a light source was created; the
    /// channel maximum is raised either way.
    /// </summary>
    public bool AddLightToScene(Mesh mesh, FlamingoLight flamingoLight)
    {
      if (mesh == null || flamingoLight == null)
        return false;

      var mp = new FlamingoMeshParameters();
      mp.SetDefaultLightParams();
      mp.Visible = flamingoLight.Visible;
      mp.LightIndex = flamingoLight.On ? FlamingoDoc.AddLight(flamingoLight) : -1;
      if (mp.LightIndex >= 0 || flamingoLight.Visible)
      {
        var meshes = new [] {mesh};
        var flamingoMesh = NewArMesh(null, null, null, meshes, Transform.Identity, null, null, 0, ref mp);
        if (flamingoMesh != null)
        {
          // End completes the mesh in the document before the wrapper is disposed.
          flamingoMesh.End();
          flamingoMesh.Dispose();
        }
      }
      MaxLightingChannel = flamingoLight.Channel > MaxLightingChannel ? flamingoLight.Channel : MaxLightingChannel;
      return mp.LightIndex >= 0;
    }

    /// <summary>
    /// Works on a duplicate so camera placement and the meters transform never change the caller's
    /// light. Flamingo user data is looked for on the light geometry first, then on the object, and
    /// only its channel and object-color setting are copied onto the new light.
    /// </summary>
    public FlamingoLight FlamingoLightFromRhinoLight(LightObject lightObject, Light rhinoLight)
    {
      if (rhinoLight == null)
      {
        return null;
      }

      FlamingoLight lightToBeAdded;
      using (var rhinoLight1 = rhinoLight.Duplicate() as Light)
      {
        // A camera-attached light is placed from the render viewport before the scale transform is
        // applied.
        FlamingoLight.TransformCameraLight(rhinoLight1, ViewportToRender);

        if (UseScaleTransform && rhinoLight1 != null)
        {
          rhinoLight1.Transform(ToMetersTransform);
        }

        lightToBeAdded = FlamingoLight.CreateFlamingoLight(rhinoLight1);
        if (lightToBeAdded == null)
        {
          return null;
        }

        var userData = FlamingoLightUserData.GetFlamingoUserData(rhinoLight) ??
                       FlamingoLightUserData.GetFlamingoUserData(lightObject);

        if (userData == null)
        {
          return lightToBeAdded;
        }

        using (var flamingoLight = userData.GetFlamingoLight())
        {
          if (flamingoLight != null)
          {
            lightToBeAdded.Channel = flamingoLight.Channel;
            lightToBeAdded.UseObjectColor = flamingoLight.UseObjectColor;
          }
        }
      }

      return lightToBeAdded;
    }

    // returns meshes that are to be rendered in the proper locations
    public Mesh[] GetObjectRenderMeshes(RhinoObject obj)
    {
      // Prefers the render primitive list, which can supply meshes with their own materials; when
      // it gives no meshes, the object's render meshes are returned.
      var viewport = ViewportToRender;
      if (obj.SupportsRenderPrimitiveList(viewport, null))
      {
        using (var rpl = obj.GetRenderPrimitiveList(viewport, null))
        {
          var meshes = new List<Mesh>(rpl.Count);
          for (int i = 0; i < rpl.Count; i++)
          {
            var mesh = rpl.Mesh(i);
            if (mesh != null)
            {
              meshes.Add(mesh);
              var mesh_material = rpl.Material(i);
              if (mesh_material != null)
              {
                m_custom_mesh_material_dictionary.Add(mesh, mesh_material);
              }
            }
          }

          if (meshes.Count > 0)
            return meshes.ToArray();
        }
      }
      return obj.GetMeshes(MeshType.Render);
    }

    /// <summary>
    /// Colors a mesh or instance with the object's display color, or white when no object is given.
    /// Inside a block group with the material taken from the parent, the color goes to the parent
    /// material slot so the parent's color can apply.
    /// </summary>
    private void LoadObjectColorMaterial(int materialId, RhinoObject obj, FlamingoMesh mesh, FlamingoInstance instance, int blockGroupId)
    {
      var color = Color4f.White;
      if (obj != null)
      {
        color = Convert.ToColor4F(obj.Attributes.DrawColor(RhinoDoc, ViewportToRender.Id));
      }

      if (mesh != null)
      {
        if ((blockGroupId > 0) 
          && (obj != null)
          && (obj.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromParent))
        {
          mesh.SetMaterialColor(FlamingoMaterialIndex.Parent, color);
        }
        else
        {
          mesh.SetMaterialColor(color);
        }
        
      }

      if (instance != null)
      {
        instance.SetMaterial(materialId, false);
        instance.Color = color;
      }
    }

    /// <summary>
    /// Converts the ground plane material and stores its index on the ground plane; nothing is
    /// stored when conversion returns a negative index.
    /// </summary>
    public void LoadGroundPlaneMaterial()
    {
      var groundPlane = FlamingoDoc.GroundPlane;
      if (!groundPlane.Enabled)
      {
        return;
      }

      var renderMaterial = groundPlane.RenderMaterial;
      var render_material_index = LoadRenderMaterial(null, renderMaterial, RhinoDoc.GroundPlane);
      if (render_material_index >= 0)
      {
        groundPlane.RenderTimeMaterialIndex = render_material_index;
      }
    }

    /// <summary>
    /// Rescales image tile sizes relative to the first image found. If the first image has
    /// TileWidth 2 and TileHeight 4, width becomes 4 and height 2, so that image ends with both
    /// sides equal to ToRhinoScale; later images are divided by the same two values.
    /// </summary>
    private void WipeImageTileSize(Flamingo.DocObjects.FlamingoMaterial m)
    {
      var first = true;
      var width = 1.0f;
      var height = 1.0f;
      for (int image_index = 0; image_index < (int)FlamingoMaterialImageIndex.Count; image_index++)
      {
        FlamingoMaterialImageIndex mi = (FlamingoMaterialImageIndex) image_index;
        if (m.ImageExists(mi))
        {
          var image = m.Image(mi);
          if (first)
          {
            width = (image.TileHeight == 0.0f) ? image.TileWidth : image.TileHeight;
            height = (image.TileWidth == 0.0f) ? image.TileHeight : image.TileWidth;
            first = false;
          }
          // A zero tile height takes the tile width, and a zero tile width takes the new height,
          // before each side is scaled.
          image.TileHeight = (image.TileHeight == 0.0f) ? image.TileWidth : image.TileHeight;
          image.TileHeight = image.TileHeight / width * (float)FlamingoDoc.ToRhinoScale;
          image.TileWidth = (image.TileWidth == 0.0f) ? image.TileHeight : image.TileWidth;
          image.TileWidth = image.TileWidth / height * (float)FlamingoDoc.ToRhinoScale;
          m.SetImage(mi, image);
        }
      }
    }

    /// <summary>
    /// Cached result of converting one material: its index in the FlamingoDoc and a UV flag, which
    /// is set to true when records are created here.
    /// </summary>
    public struct MaterialRecord
    {
      public int Index;
      public bool UvMappedTexture;
    }

    /// <summary>
    /// Caches keyed by render material id and by basic material id, so each material is converted
    /// once per build; BuildSceneI and Wipe clear them.
    /// </summary>
    public readonly Dictionary<Guid, MaterialRecord> MaterialIdDictionary = new Dictionary<Guid, MaterialRecord>();
    public readonly Dictionary<Guid, MaterialRecord> BaseMaterialIdDictionary = new Dictionary<Guid, MaterialRecord>();
    
    /// <summary>
    /// Returns a FlamingoDoc material index. With no render material and no usable basic material
    /// the default index is used. Otherwise a cached index is returned when present; ground plane
    /// materials skip the cache entirely, get their tiles rescaled and are never stored.
    /// </summary>
    private int LoadRenderMaterial(Rhino.DocObjects.Material basicMaterial, Rhino.Render.RenderMaterial renderMaterial, Rhino.Render.GroundPlane groundPlane)
    {
      if (renderMaterial == null)
      {
        if (basicMaterial == null || basicMaterial.MaterialIndex < 0)
        {
          return FlamingoDoc.DefaultMaterialIndex;
        }
      }

      MaterialRecord id_rec;
      if ((groundPlane == null) &&
          ((renderMaterial != null) ? MaterialIdDictionary.TryGetValue(renderMaterial.Id, out id_rec) : BaseMaterialIdDictionary.TryGetValue(basicMaterial.Id, out id_rec)))
      {
        return id_rec.Index;
      }

      using (var flamingoMaterial = FromMeshMaterials(basicMaterial, renderMaterial))
      {
        if (groundPlane != null)
        {
          WipeImageTileSize(flamingoMaterial);
        }
        // A negative index means the document refused the material, and it is not cached.
        var new_material_index = FlamingoDoc.AddRenderTimeMaterial(flamingoMaterial);

        if ((new_material_index < 0) || (null != groundPlane))
          return new_material_index;
        
        var render_material_record = new MaterialRecord
        {
          Index = new_material_index,
          UvMappedTexture = true
        };

        // Stored under the render material id when one exists, otherwise under the basic material
        // id, matching the lookup above.
        if (renderMaterial == null)
        {
          BaseMaterialIdDictionary.Add(basicMaterial.Id, render_material_record);
        }
        else
        {
          MaterialIdDictionary.Add(renderMaterial.Id, render_material_record);
        }
        return new_material_index;
      }

    }

    /// <summary>
    /// A FlamingoRenderMaterial converts itself, taking preview mode into account; other render
    /// materials are wrapped as they are, and the basic material is used only when there is no
    /// render material.
    /// </summary>
    private Material FromMeshMaterials(Rhino.DocObjects.Material basicMaterial, Rhino.Render.RenderMaterial renderMaterial)
    {
      var renderMat = renderMaterial as FlamingoRenderMaterial;
      if (renderMat != null)
      {
        return renderMat.ToFlamingoMaterial(IsRenderPreview);
      }

      if (renderMaterial != null)
      {
        return new Material(renderMaterial);
      }
      return new Material(basicMaterial);

    }

    /// <summary>
    /// Sets the material for a mesh or an instance. With render materials off, either the object
    /// color or the default material is used. With them on, the material is loaded, a UV mapping
    /// frame is built from the object's mapping channel 1, and the material index is set on the
    /// mesh or instance.
    /// </summary>
    private void LoadMeshMaterial(RhinoObject obj, FlamingoMesh flamingoMesh, FlamingoInstance instance, Rhino.DocObjects.Material basicMaterial, Rhino.Render.RenderMaterial renderMaterial, int blockGroupId)
    {
      int materialId;
      if (!FlamingoDoc.Properties.RenderMaterial)
      {
        materialId = FlamingoDoc.DefaultMaterialIndex;
        if (FlamingoDoc.Properties.RenderObjectColor)
        {
          LoadObjectColorMaterial(materialId, obj, flamingoMesh, instance, blockGroupId);
        }
        else
        {
          flamingoMesh?.SetMaterial(materialId);
          instance?.SetMaterial(materialId, false);
        }
        return;
      }

      // This runs only when render materials are on.
      materialId = LoadRenderMaterial(basicMaterial, renderMaterial, null);
      // Falls back to the default material, and gives up when that index is also negative.
      if (materialId < 0)
      {
        materialId = FlamingoDoc.DefaultMaterialIndex;
      }

      if (materialId < 0)
      {
        return;
      }

      // The mapping defaults to a frame at the world origin with X and Z as its axes and unit
      // factors, which applies when the object has no mapping on channel 1.
      using (var mm = new MaterialMapping())
      {
        var origin = Point3f.Origin;
        var ux = new Vector3f(1.0f, 0.0f, 0.0f);
        var uz = new Vector3f(0.0f, 0.0f, 1.0f);
        var factors = new Point3f(1.0f, 1.0f, 1.0f);

        if (obj != null)
        {
          // RH-30801 apply texture mapping settings..
          Transform texture_transform;
          var texMapping = obj.GetTextureMapping(1, out texture_transform);
          if (texMapping != null)
          {
              var xf = texMapping.PrimativeTransform;
              // Each row length is the scale along one axis. Dividing the rows by them leaves a
              // pure rotation; a row of (2, 0, 0) has length 2 and becomes (1, 0, 0).
              double len0 = Math.Sqrt( xf.M00 * xf.M00 + xf.M01 * xf.M01 + xf.M02 * xf.M02 );
              double len1 = Math.Sqrt( xf.M10 * xf.M10 + xf.M11 * xf.M11 + xf.M12 * xf.M12 );
              double len2 = Math.Sqrt( xf.M20 * xf.M20 + xf.M21 * xf.M21 + xf.M22 * xf.M22 );
              var t = Transform.Scale(Rhino.Geometry.Plane.WorldXY, 1.0 / len0, 1.0 / len1, 1.0 / len2) * xf;            
              var co_transform = Point3d.Origin;
              Transform inv;
              if (xf.TryGetInverse(out inv))
              {
                // Box and planar mappings take their origin from the corner at (-1, -1, -1) of the
                // mapping space; the inverse transform brings that point into world space. When
                // the transform has no inverse the origin stays at the world origin.
                if (texMapping.MappingType == Rhino.Render.TextureMappingType.BoxMapping || 
                    texMapping.MappingType == Rhino.Render.TextureMappingType.PlaneMapping)
                {
                    co_transform.X = co_transform.Y = co_transform.Z = -1.0;
                }
                co_transform.Transform(inv);
              }
              origin.X = (float) co_transform.X;
              origin.Y = (float) co_transform.Y;
              origin.Z = (float) co_transform.Z;
              // The third and first rows of the normalized transform become the mapping's Z and X
              // directions.
              uz.X = (float) t.M20;
              uz.Y = (float) t.M21;
              uz.Z = (float) t.M22;
              ux.X = (float) t.M00;
              ux.Y = (float) t.M01;
              ux.Z = (float) t.M02;
          }
        }

        if (mm.Initialize(FlamingoMappingType.UV, origin, uz, ux, factors))
        {
          if (flamingoMesh != null)
          {
            flamingoMesh.MaterialMapping = mm;
          }
        }

      }

      // Inside a block group, a mesh whose object takes its material from the parent gets an unset
      // color in the parent slot so the parent's material applies.
      if (flamingoMesh != null && obj != null)
      {
        if ((blockGroupId > 0) && (obj.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromParent))
        {
          flamingoMesh.SetMaterialColor(FlamingoMaterialIndex.Parent, FlamingoGeometry.UnsetColor);
        }
        else
        {
          flamingoMesh.SetMaterial(materialId);
        }
      }
      else if (flamingoMesh != null && IsRenderPreview)
      {
        flamingoMesh.SetMaterial(materialId);
      }

      if (instance != null)
      {
        instance.SetMaterial(materialId, false);
      }
    }

    // Updates the progress window.
    // A null message leaves the caption unchanged.
    // The progress value is clamped to the progress bar's range.
    public void SetProgressMessage(string message, int progressBarValue)
    {
      if (m_progress_window != null)
      {
        // Clamps the value to the bar's range, so the -1 passed with a new caption sets the bar to
        // its minimum.
        m_progress_window.progressBar1.Value = Math.Max(m_progress_window.progressBar1.Minimum,
          Math.Min(m_progress_window.progressBar1.Maximum, progressBarValue));
      }
      if (message != null && m_progress_window != null)
      {
        m_progress_window.Text = message;
      }
    }

    // Checks to see if the user has canceled from the progress window.
    public bool IsMeshingCanceled()
    {
      if (m_progress_window == null)
        return false;
      return m_progress_window.bCanceled;
    }

    /// <summary>
    /// An object renders if it can be meshed, carries plant data, or, given a viewport, supplies a
    /// render primitive list.
    /// </summary>
    public static bool ObjectIsRenderable(RhinoObject rhinoObject, ViewportInfo viewportToRender)
    {
      if (rhinoObject == null)
        return false;
      return rhinoObject.IsMeshable(MeshType.Render) ||
             FlamingoUserData.FromObject<PlantUserData>(rhinoObject) != null ||
             (viewportToRender != null && rhinoObject.SupportsRenderPrimitiveList(viewportToRender, null));
    }

    /// <summary>
    /// Each flag property is true only when all bits of that flag are set in the stored flags.
    /// </summary>
    public bool IsUseActiveViewFlagSet
    {
      get { return RenderModelFlags.UseActiveView == (RenderModelFlags.UseActiveView & m_render_model_flags); }
    }

    public bool IsScriptingFlagSet
    {
      get { return RenderModelFlags.Scripting == (RenderModelFlags.Scripting & m_render_model_flags); }
    }

    public bool IsQuickFlagSet
    {
      get { return RenderModelFlags.QuickRender == (RenderModelFlags.QuickRender & m_render_model_flags); }
    }

    public bool IsQuietFlagSet
    {
      get { return RenderModelFlags.Quiet == (RenderModelFlags.Quiet & m_render_model_flags); }
    }

    public bool IsInWindowFlagSet
    {
      get { return RenderModelFlags.InWindow == (RenderModelFlags.InWindow & m_render_model_flags); }
    }

    public bool IsAutomateRenderFlagSet
    {
      get { return RenderModelFlags.AutomateRender == (RenderModelFlags.AutomateRender & m_render_model_flags); }
    }

    /// <summary>
    /// Set only by Initialize; empty until then.
    /// </summary>
    public Rectangle RenderRectangle
    {
      get { return m_render_rectangle; }
    }

    /// <summary>
    /// Changing the size recreates the FlamingoView only when the full image is rendered at a
    /// custom, non-empty size and a viewport already exists.
    /// </summary>
    public Size CustomRenderImageSize
    {
      get { return m_custom_render_image_size; }
      set
      {
        m_custom_render_image_size = value;
        if (RenderRectangle.IsEmpty && !m_custom_render_image_size.IsEmpty && m_viewport_to_render != null && !m_use_viewport_size)
        {
          CreateViewToRender();
        }
      }
    }

    /// <summary>
    /// A change recreates the view when the full image is rendered and a viewport exists; setting
    /// the same value does nothing.
    /// </summary>
    public bool UseViewportSize
    {
      get { return m_use_viewport_size; }
      set
      {
        if (value != m_use_viewport_size)
        {
          m_use_viewport_size = value;

          if (RenderRectangle.IsEmpty && m_viewport_to_render != null)
          {
            CreateViewToRender();
          }
        }
      }
    }

    /// <summary>
    /// When none is set, the getter copies the active Rhino viewport, if any. The setter disposes
    /// the stored copy, stores a copy of the value, so the caller keeps its own object, and
    /// recreates the FlamingoView; null just clears it.
    /// </summary>
    public ViewportInfo ViewportToRender
    {
      get
      {
        if (m_viewport_to_render == null)
        {
          var v = RhinoDoc.Views.ActiveView;
          if (v != null)
          {
            var vp = v.ActiveViewport;
            if (vp != null)
            {
              m_viewport_to_render = new ViewportInfo(vp);
            }
          }
        }
        return m_viewport_to_render;
      }
      set
      {
        if (m_viewport_to_render != null)
        {
          m_viewport_to_render.Dispose();
        }
        if (value == null)
        {
          m_viewport_to_render = null;
        }
        else
        {
          m_viewport_to_render = new ViewportInfo(value);
          CreateViewToRender();
        }
      }
    }

    /// <summary>
    /// Created once per model, so each model has a distinct id.
    /// </summary>
    public readonly Guid Id = Guid.NewGuid();

    public FlamingoView FlamingoView
    {
      get { return m_flamingo_view; }
    }

    public FlamingoPerspectiveProjection PerspectiveProjection
    {
      get
      {
        return m_perspective_projecion;
      }
    }

    /// <summary>
    /// Runtime serial numbers of objects to add, filled during meshing and read by
    /// AddedObjectsToScene.
    /// </summary>
    public readonly List<UInt32> MeshedObjectList = new List<UInt32>();
    /// <summary>
    /// Object ids of block references drawn as Flamingo instances; AddInstanceReferenceToScene
    /// skips these ids so they are not also expanded into meshes.
    /// </summary>
    internal readonly List<Guid> m_ref_list = new List<Guid>(10);
    /// <summary>
    /// Definitions chosen for instancing, with their group index and references.
    /// </summary>
    internal readonly FlamingoNXtInstObjRecList m_instance_obj_ref_list = new FlamingoNXtInstObjRecList();
    /// <summary>
    /// Every top-level block reference found while meshing, grouped by definition id, with a count
    /// of references that carry decals.
    /// </summary>
    internal readonly FlamingoNXtInstObjRecList m_top_level_inst_objects = new FlamingoNXtInstObjRecList();

    /// <summary>
    /// Assigned by the constructors from the FlamingoDoc model transform; left as identity when no
    /// transform applies.
    /// </summary>
    public readonly Transform ToMetersTransform = Transform.Identity;
    public readonly Transform FromMetersTransform = Transform.Identity;

    public readonly double ToMetersScale = 1.0;
    public readonly double ToDocScale = 1.0;

    /// <summary>
    /// Adds each object recorded during meshing as its own top-level and parent object with an
    /// identity transform; objects that can no longer be found by serial number are skipped.
    /// </summary>
    private void AddedObjectsToScene()
    {
      SetProgressMessage(Rhino.UI.Localization.LocalizeString("Creating Flamingo nXt meshes", 34), -1);

      Transform t = Transform.Identity;
      int counter = 0;
      foreach (UInt32 serialNumber in MeshedObjectList)
      {
        Application.DoEvents();
        if (IsMeshingCanceled())
          return;

        SetProgressMessage(null, (int)((double)(counter++) / (double)MeshedObjectList.Count * 100.0));

        var obj = RhinoDoc.Objects.Find(serialNumber);
        if (obj != null)
        {
          AddObjectToScene(obj, obj, obj, t);
        }
      }
    }

    private static bool IsPlantObject(RhinoObject rhinoObject)
    {
      if (rhinoObject == null)
        return false;
      var plantUserData = FlamingoUserData.FromObject<PlantUserData>(rhinoObject);
      if (plantUserData != null)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Plants are added through their user data; only ground-cover plants continue to the mesh
    /// path, where their cover is attached. Block references are expanded, everything else is
    /// meshed.
    /// </summary>
    public void AddObjectToScene(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj, Transform xform)
    {
      if (IsPlantObject(obj))
      {
        var plantUserData = AddPlantToScene(obj);
        if (plantUserData == null || plantUserData.IsGroundCover == false)
        {
          return;
        }
      }

      if (obj.ObjectType == ObjectType.InstanceReference)
      {
        AddInstanceReferenceToScene(obj, topobj, parentobj, xform);
      }
      else
      {
        AddObjectMeshToScene(obj, topobj, parentobj, xform);
      }
    }

    /// <summary>
    /// Returns the plant data only when it is ground cover. Other plants are added to the render
    /// document and null is returned, which tells the caller to stop.
    /// </summary>
    internal PlantUserData AddPlantToScene(RhinoObject obj)
    {
      var userData = FlamingoUserData.FromObject<PlantUserData>(obj);
      if (userData == null || userData.IsGroundCover)
      {
        return userData;
      }
      userData.AddToRenderDocument(obj, FlamingoDoc, UseScaleTransform, ToMetersTransform, ToMetersScale);
      return null;
    }

    /// <summary>
    /// Expands a block reference that is not instanced into its definition's visible objects,
    /// recursing through nested blocks. Transforms chain as outer times insertion, so a nested
    /// object ends up with parent transform times child transform. The reference becomes the new
    /// parent unless it takes its own material from its parent.
    /// </summary>
    internal void AddInstanceReferenceToScene(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj, Transform transform)
    {
      var rhinoInstanceObject = obj as InstanceObject;
      if (rhinoInstanceObject != null && !InAddIRefList(rhinoInstanceObject.Attributes.ObjectId))
      {
        var instanceDefinition = rhinoInstanceObject.InstanceDefinition;
        if (instanceDefinition != null)
        {
          var iobjlist = instanceDefinition.GetObjects();
          if (iobjlist != null)
          {
            var newXform = !transform.IsValid ? Transform.Identity : transform;
            newXform *= rhinoInstanceObject.InstanceXform;
            if (obj.Attributes.MaterialSource != ObjectMaterialSource.MaterialFromParent)
            {
              parentobj = obj;
            }
            foreach (var iobj in iobjlist)
            {
              if (iobj.Visible)
              {
                AddObjectToScene(iobj, topobj, parentobj, newXform);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Linear search over m_ref_list.
    /// </summary>
    protected bool InAddIRefList(Guid guid)
    {
      return m_ref_list.Any(g => g == guid);
    }

    /// <summary>
    /// Meshes one object with its material. A from-parent source uses the parent's materials; if
    /// that gives no basic material, the object's own are used, and per-face (subobject) materials
    /// are spread over lists parallel to the meshes, each component index picking a mesh slot.
    /// </summary>
    private void AddObjectMeshToScene(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj, Transform xform)
    {
      if ((obj == null) || (obj.MeshCount(MeshType.Render, MeshingParameters) < 0))
      {
        return;
      }

      var meshes = GetObjectRenderMeshes(obj);
      if ((meshes == null) || (meshes.Length < 1))
      {
        return;
      }


      Rhino.DocObjects.Material material = null;
      Rhino.Render.RenderMaterial renderMaterial = null;
      var materials = new List<Rhino.DocObjects.Material>();
      var renderMaterials = new List<Rhino.Render.RenderMaterial>();
      
      if ((obj.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromParent) && (parentobj != null))
      {
        material = parentobj.GetMaterial(true);
        renderMaterial = parentobj.GetRenderMaterial(true);
      }

      if (material == null)
      {
        renderMaterial = obj.GetRenderMaterial(true);
        material = obj.GetMaterial(true);

        if (ObjectHasSubobjectMaterials(obj))
        {
          // Every slot starts with the object's material, so meshes without an override keep it.
          for (int i = 0; i < meshes.Length; i++)
          {
            materials.Add(material);
            renderMaterials.Add(renderMaterial);
          }

          foreach (var component in ObjectSubobjectMaterialComponents(obj))
          {
            // Component indices outside the mesh array are ignored.
            if (component.Index >= 0 && component.Index < meshes.Length)
            {
              renderMaterials[component.Index] = GetObjectRenderMaterial(obj, component);
              materials[component.Index] = GetObjectMaterial(obj, component);
            }
          }
        }
      }

      if (AddObjectMeshToScene(obj, topobj, parentobj, meshes, xform, material, renderMaterial, materials, renderMaterials, 0))
      {
        MeshesAdded++;
      }
    }

    public static Rhino.DocObjects.Material GetObjectMaterial(RhinoObject obj, Rhino.Geometry.ComponentIndex index)
    {
      return obj.GetMaterial(index);
    }

    public static Rhino.Render.RenderMaterial GetObjectRenderMaterial(RhinoObject obj, Rhino.Geometry.ComponentIndex index)
    {
      return obj.GetRenderMaterial(index);
    }

    /// <summary>
    /// Looks up HasSubobjectMaterials by reflection so the code still runs when the loaded
    /// RhinoCommon lacks that property, in which case the answer is false.
    /// </summary>
    public static bool ObjectHasSubobjectMaterials(RhinoObject obj)
    {
      if (obj == null)
      {
        return false;
      }

      if (g_object_has_sub_object_materials == null)
      {
        var p = typeof (RhinoObject).GetProperty("HasSubobjectMaterials");
        if (p == null)
        {
          return false;
        }
        g_object_has_sub_object_materials = p.GetGetMethod();
        if (g_object_has_sub_object_materials == null)
        {
          return false;
        }
      }

      return (bool)g_object_has_sub_object_materials.Invoke(obj, new object[0]);
    }

    /// <summary>
    /// Reflection lookup like the one above; an empty array is returned when there is no object or
    /// the property is missing.
    /// </summary>
    public static IEnumerable<Rhino.Geometry.ComponentIndex> ObjectSubobjectMaterialComponents(RhinoObject obj)
    {
      if (obj == null)
      {
        return new Rhino.Geometry.ComponentIndex[0];
      }

      if (g_sub_object_material_components == null)
      {
        var p = typeof(RhinoObject).GetProperty("SubobjectMaterialComponents");
        if (p == null)
        {
          return new Rhino.Geometry.ComponentIndex[0];
        }
        g_sub_object_material_components = p.GetGetMethod();
        if (g_sub_object_material_components == null)
        {
          return new Rhino.Geometry.ComponentIndex[0];
        }
      }

      return (Rhino.Geometry.ComponentIndex[]) g_sub_object_material_components.Invoke(obj, new object[0]);
    }

    /// <summary>
    /// Builds a Flamingo light from light user data on an ordinary object, or returns null. The
    /// caller owns and disposes the returned light.
    /// </summary>
    private FlamingoLight AddObjectTaggedAsLightToScene(RhinoObject obj)
    {
      if (obj == null)
      {
        return null;
      }

      var lightObjectData = FlamingoLightUserData.GetFlamingoUserData(obj);
      // Make sure there is a FlamingoLight.
      if (lightObjectData == null)
      {
        return null;
      }

      var flamingoObjectLight = lightObjectData.GetFlamingoLight();
      if (flamingoObjectLight == null)
      {
        return null;
      }

      var distribution = flamingoObjectLight.Distribution;
      // Move the location and direction to the object
      if (distribution == FlamingoLightDistribution.Spot ||
          distribution == FlamingoLightDistribution.Directional)
      {
        // Spot and directional lights are placed at the object's bounding box center, moved to
        // meters when a scale transform applies, and aimed along the stored direction.
        var boundingBox = obj.Geometry.GetBoundingBox(true);
        if (boundingBox.IsValid)
        {
          var center = boundingBox.Center;

          if (UseScaleTransform)
          {
            center.Transform(ToMetersTransform);
          }

          flamingoObjectLight.Location = Convert.ToPoint3F(center);

          var direction = lightObjectData.Direction;
          direction.Unitize();

          flamingoObjectLight.Direction = Convert.ToVector3F(direction);

          // A spot light takes the x-axis of the plane normal to its direction.
          if (flamingoObjectLight.Distribution == FlamingoLightDistribution.Spot)
          {
            // The X axis comes from a plane built on the direction; a spot with no beam angle gets
            // 22.5 degrees, which is about 0.393 radians.
            var plane = new Plane(center, direction);
            var x_axis = plane.XAxis;
            x_axis.Unitize();
            flamingoObjectLight.XAxis = Convert.ToVector3F(x_axis);
            if (flamingoObjectLight.Beam <= 0)
            {
              flamingoObjectLight.Beam = 22.5f/180.0f*(float)Math.PI;
            }
          }

        }
      }

      if (lightObjectData.UseIesFile)
      {
        lightObjectData.ConvertLightToIes(flamingoObjectLight);
      }

      return flamingoObjectLight;

    }

    /// <summary>
    /// Groups meshes by material. Meshes whose materials match the object's own, by reference, go
    /// into one Flamingo mesh and every other mesh gets its own. For 4 meshes where only 1 and 3
    /// differ, that gives one mesh from 0 and 2 plus two single meshes. Missing or wrongly sized
    /// lists send all meshes into one.
    /// </summary>
    public bool AddObjectMeshToScene(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj, Mesh[] meshes, Transform xform, Rhino.DocObjects.Material material, Rhino.Render.RenderMaterial renderMaterial, List<Rhino.DocObjects.Material> materials, List<Rhino.Render.RenderMaterial> renderMaterials, int blockGroupId)
    {
      if ((renderMaterials == null) ||
        (materials == null) ||
        (renderMaterials.Count != meshes.Length))
      {
        return AddObjectMeshToSceneHelper(obj, topobj, parentobj, meshes, xform, material, renderMaterial, blockGroupId);
      }

      var sameMeshes = new List<Mesh>();
      var diffMeshes = new List<SubObjectMesh>();
      for (int i = 0; i < meshes.Length; i++)
      {
        var mat_tmp = materials[i];
        var rmat_tmp = renderMaterials[i];
        if ((mat_tmp == material) && (rmat_tmp == renderMaterial))
        {
          sameMeshes.Add(meshes[i]);
        }
        else
        {
          diffMeshes.Add(new SubObjectMesh(meshes[i], materials[i], renderMaterials[i]));
        }
      }

      if (sameMeshes.Count > 0)
      {
        if (!AddObjectMeshToSceneHelper(obj, topobj, parentobj, sameMeshes.ToArray(), xform, material, renderMaterial, blockGroupId))
        {
          return false;
        }
      }

      foreach (var mesh in diffMeshes)
      {
        if (!AddObjectMeshToSceneHelper(obj, topobj, parentobj, new[] { mesh.Mesh }, xform, mesh.Material, mesh.RenderMaterial, blockGroupId))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Pairs a mesh with the materials it was given.
    /// </summary>
    private class SubObjectMesh
    {
      public SubObjectMesh(Mesh mesh, Rhino.DocObjects.Material material, Rhino.Render.RenderMaterial renderMaterial)
      {
        Mesh = mesh;
        Material = material;
        RenderMaterial = renderMaterial;
      }

      public Mesh Mesh
      {
        get; private set;
      }
      public Rhino.DocObjects.Material Material
      {
        get; private set;
      }
      public Rhino.Render.RenderMaterial RenderMaterial
      {
        get; private set;
      }
    }

    /// <summary>
    /// Builds and finishes one Flamingo mesh from several Rhino meshes. Along the way it adds a
    /// light when the object is tagged as one, a daylight entry when its user data asks and it is
    /// no light, the alpha, caustics and thin flags, decals, and any ground-cover plant, whose
    /// Generate result becomes the return value.
    /// </summary>
    public bool AddObjectMeshToSceneHelper(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj, Mesh[] meshes, Transform xform, Rhino.DocObjects.Material material, Rhino.Render.RenderMaterial renderMaterial, int blockGroupId)
    {
      if (meshes == null)
        return false;

      int vertexCount = 0, faceCount = 0;
      foreach (var mesh1 in meshes)
      {
        if (mesh1 != null)
        {
          vertexCount += mesh1.Vertices.Count;
          faceCount += mesh1.Faces.Count;
        }
      }

      // A set with no vertices or no faces is reported on the command line and rejected.
      if (vertexCount < 1 || faceCount < 1)
      {
        RhinoApp.WriteLine(string.Format(Rhino.UI.Localization.LocalizeString("*rhino mesh error* Flamingo encountered a mesh with {0} faces and {1} vertices", this, 35), faceCount, vertexCount));
        return false;
      }

      var arrayMeshParams = new FlamingoMeshParameters();

      using (var lightToBeAdded = AddObjectTaggedAsLightToScene(obj))
      {
        if (lightToBeAdded != null)
        {
          arrayMeshParams.SetDefaultLightParams();
          arrayMeshParams.Visible = lightToBeAdded.Visible;
          // A light that is off and invisible adds nothing at all.
          if (!lightToBeAdded.On && !arrayMeshParams.Visible)
            return false;
          if (lightToBeAdded.On)
          {
            arrayMeshParams.LightIndex = FlamingoDoc.AddLight(lightToBeAdded);
          }
        }

        var flamingoObjectData = FlamingoObjectUserData.GetFlamingoUserData(obj);

        var daylightGeometry = -1;
        if (flamingoObjectData != null && flamingoObjectData.Daylight && lightToBeAdded == null)
        {
          using (var flamingoLight = FlamingoLight.CreateFlamingoLight(FlamingoLightType.Daylight))
          {
            flamingoLight.Distribution = FlamingoLightDistribution.Daylight;
            flamingoLight.Geometry = FlamingoLightGeometry.Unknown;
            daylightGeometry = FlamingoDoc.AddDaylight(flamingoLight);
          }
        }

        var flamingoMesh = NewArMesh(obj, topobj, parentobj, meshes, xform, material, renderMaterial, blockGroupId, ref arrayMeshParams);
        if (flamingoMesh == null)
          return false;

        if (flamingoObjectData != null)
        {
          flamingoMesh.AlphaChannelOn = flamingoObjectData.AlphaChannel;
          flamingoMesh.Caustics = flamingoObjectData.Caustics;
          flamingoMesh.Thin = flamingoObjectData.Thin;

          if (daylightGeometry >= 0)
          {
            flamingoMesh.Daylight = daylightGeometry;
          }
        }

        LoadDecals(obj, topobj, parentobj, meshes, flamingoMesh, xform);

        var returnValue = true;
        var plantUserData = FlamingoUserData.FromObject<PlantUserData>(obj);
        Plant plant = null;
        if (plantUserData != null)
        {
          plant = plantUserData.AttachGroundCoverToArMesh(obj, flamingoMesh, FlamingoDoc, UseScaleTransform,
            ToMetersTransform, ToMetersScale);
        }
        
        // A result at or below -10000 counts as failure; the mesh and any plant are disposed and
        // false is returned.
        if (flamingoMesh.End() <= -10000)
        {
          flamingoMesh.Dispose();
          if (plant != null)
          {
            plant.Dispose();
          }
          return false;
        }

        if (plant != null)
        {
          returnValue = plant.Generate();
          plant.Dispose();
        }

        // Faces are counted only when the plant step, if any, also succeeded.
        if (returnValue)
        {
          FaceCount += flamingoMesh.FaceCount;
        }
        flamingoMesh.Dispose();
        return returnValue;
      }
    }

    /// <summary>
    /// Gathers the non-empty decal sets from the object, its parent and, when it differs from the
    /// parent, the top object.
    /// </summary>
    private IEnumerable<Decals> GetDecals(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj)
    {
      var decalsList = new List<Decals>();

      if (obj != null && obj.Attributes.Decals.Any())
      {
        decalsList.Add(obj.Attributes.Decals);
      }

      if (parentobj != null && parentobj.Attributes.Decals.Any())
      {
        decalsList.Add(parentobj.Attributes.Decals);
      }

      if (topobj != parentobj && topobj != null && topobj.Attributes.Decals.Any())
      {
        decalsList.Add(topobj.Attributes.Decals);
      }
      
      return decalsList;
    }

    /// <summary>
    /// Turns decals from the object, its parent and its top object into Flamingo decals on the
    /// mesh. Only decals on the object itself go through the block transform; parent and top decals
    /// are used as stored. Decal lengths are scaled by the transformed X axis length, so a uniform
    /// block scale of 2 doubles height and radius.
    /// </summary>
    private void LoadDecals(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj, Mesh[] meshes, FlamingoMesh flamingoMesh, Transform xform)
    {
      if (obj == null)
      {
        return;
      }

      var doc = FlamingoDoc;
      if (doc != null)
      {
        // The document option to skip decals only applies before Rhino 6.
        if (RhinoApp.Version.Major < 6)
        {
          if (doc.Properties.DisableDecalCheckWhenRendering)
          {
            return;
          }
        }
      }
      try
      {
        for (var ii = 0; ii < 3; ii++)
        {
          var bTransform = (ii == 0) && xform.IsValid && !xform.IsIdentity;

          Decals decals = null;
          switch (ii)
          {
            case 0:
              decals = obj.Attributes.Decals;
              break;
            // Parent decals are read only when the parent is a different object, and top decals
            // only when the top differs from both, so no set is added twice.
            case 1:
              if (obj != parentobj)
              {
                decals = parentobj?.Attributes?.Decals;
              }
              break;
            case 2:
              if (topobj != parentobj && topobj != obj)
              {
                decals = topobj?.Attributes?.Decals;
              }
              break;
          }

          if (null != decals)
          {
            foreach (var rhinoDecal in decals)
            {
              var flamingoDecal = new FlamingoDecal();
              switch (rhinoDecal.DecalMapping)
              {
                case DecalMapping.UV:
                  flamingoDecal.Projection = FlamingoDecalProjection.UV;
                  break;
                case DecalMapping.Cylindrical:
                  flamingoDecal.Projection = FlamingoDecalProjection.Cylindrical;
                  break;
                case DecalMapping.Planar:
                  flamingoDecal.Projection = FlamingoDecalProjection.Planar;
                  break;
                case DecalMapping.Spherical:
                  RhinoApp.WriteLine(Rhino.UI.Localization.LocalizeString("Decal ignored, Flamingo can't render spherically mapped decals", this, 471));
                  continue;
                default:
                  RhinoApp.WriteLine(Rhino.UI.Localization.LocalizeString("Decal ignored, Flamingo does not recognize the mapping mode", this, 472));
                  continue;
              }

              // The decal texture is simulated to an image file; decals without a texture or whose
              // file cannot be loaded are skipped.
              var renderTexture = Rhino.Render.RenderContent.FromId(obj.Document, rhinoDecal.TextureInstanceId) as Rhino.Render.RenderTexture;
              Rhino.Render.SimulatedTexture sim = null;
              if (renderTexture != null)
              {
                sim = new Rhino.Render.SimulatedTexture();
                Interop.InteropSimulateTexture(renderTexture, ref sim, true);
              }

              if (sim != null && flamingoDecal.Initialize(sim.Filename))
              {
                // Transparency 0.25 gives strength 0.75.
                flamingoDecal.Strength = 1.0f - (float)rhinoDecal.Transparency;
                flamingoDecal.ProjectForward = rhinoDecal.DecalProjection == DecalProjection.Forward ||
                                               rhinoDecal.DecalProjection == DecalProjection.Both;
                flamingoDecal.ProjectBackward = rhinoDecal.DecalProjection == DecalProjection.Backward ||
                                                rhinoDecal.DecalProjection == DecalProjection.Both;

                var v = new Vector3d(rhinoDecal.VectorUp);
                if (bTransform)
                {
                  v.Transform(xform);
                }

                var ax = new Vector3d(rhinoDecal.VectorAcross);
                if (bTransform)
                {
                  ax.Transform(xform);
                }

                var o = new Point3d(rhinoDecal.Origin);
                if (bTransform)
                {
                  o.Transform(xform);
                }

                var height = rhinoDecal.Height;
                var radius = rhinoDecal.Radius;

                var scale = 1.0;
                if (bTransform)
                {
                  var x = new Vector3d(Vector3d.XAxis);
                  x.Transform(xform);
                  scale = x.Length;
                }
                height = height * scale;
                radius = radius * scale;

                // switch the axis to y in place of x
                var ux = new Vector3d(ax);
                ux.Unitize();
                var yaxis = new Vector3f((float)ux.X, (float)ux.Y, (float)ux.Z);

                const double k_surface_tolerance = 0.0001;

                // Starts from the untransformed up vector, so the block transform is applied once.
                var uz = new Vector3d(rhinoDecal.VectorUp);
                if (bTransform)
                {
                  uz.Transform(xform);
                }
                uz.Unitize();
                var zaxis = new Vector3f((float)uz.X, (float)uz.Y, (float)uz.Z);

                flamingoDecal.XAxis = yaxis;

                switch (flamingoDecal.Projection)
                {
                  case FlamingoDecalProjection.Spherical:
                  case FlamingoDecalProjection.Cylindrical:
                    // The cylinder's base center lies half the height below the decal origin along
                    // the up vector. The radius is nudged by 0.0001 meters, outward when
                    // projecting backward and inward otherwise, so 0.5 becomes 0.5001 or 0.4999.
                    var xform_end_latitude = Transform.Rotation(rhinoDecal.EndLatitude, v, o);
                    uz = ux;
                    uz.Transform(xform_end_latitude);
                    var ocyl = o - (v * height * 0.5);
                    flamingoDecal.Radius = (float)(radius * ToMetersScale) +
                                           (flamingoDecal.ProjectBackward ? (float)k_surface_tolerance : (float)-k_surface_tolerance);


                    flamingoDecal.SetCylidrical(new Point3f((float)(ocyl.X * ToMetersScale),
                      (float)(ocyl.Y * ToMetersScale), (float)(ocyl.Z * ToMetersScale)),
                      yaxis, new Vector3f((float)uz.X, (float)uz.Y, (float)uz.Z), zaxis);

                    flamingoDecal.CylinderHeight = (float)(height * ToMetersScale);
                    break;
                  case FlamingoDecalProjection.UV:
                    // The default bounds cover the whole 0 to 1 UV square until UVBounds
                    // overwrites them.
                    double umin = 0.0, umax = 1.0, vmin = 0.0, vmax = 1.0;
                    rhinoDecal.UVBounds(ref umin, ref vmin, ref umax, ref vmax);
                    flamingoDecal.SetUvConstraints((float)umin, (float)umax, (float)vmin, (float)vmax);
                    break;
                  default:
                    // Planar decals are moved 0.0001 meters along the normal given by the cross
                    // product of the axes, whose order flips with backward projection.
                    var vb = flamingoDecal.ProjectBackward ? Vector3f.CrossProduct(yaxis, zaxis) : Vector3f.CrossProduct(zaxis, yaxis);
                    var origin = new Point3f((float)(o.X * ToMetersScale), (float)(o.Y * ToMetersScale), (float)(o.Z * ToMetersScale)) +
                                 (float)k_surface_tolerance * vb;
                    flamingoDecal.Location = origin;
                    flamingoDecal.YAxis = zaxis;
                    flamingoDecal.PlaneHeight = (float)(v.Length * ToMetersScale);
                    flamingoDecal.PlaneWidth = (float)(ax.Length * ToMetersScale);
                    break;
                }

                flamingoMesh.AddDecal(flamingoDecal);
              }
            }
          }
        }
      }
      catch (Exception)
      {
        RhinoApp.WriteLine(Rhino.UI.Localization.LocalizeString("*error* There was a problem while checking an object for decals", 470));
      }
    }

    /// <summary>
    /// Creates a document mesh and fills it; on failure the mesh is disposed and null returned. A
    /// returned mesh still needs End and Dispose from the caller.
    /// </summary>
    private FlamingoMesh NewArMesh(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj, Mesh[] meshes, Transform xform,  Rhino.DocObjects.Material material, Rhino.Render.RenderMaterial renderMaterial, int blockGroupId, ref FlamingoMeshParameters mp)
    {
      var mesh1 = FlamingoDoc.NewMesh();
      if (InitializeMesh(obj, topobj, parentobj, meshes, xform, material, renderMaterial, blockGroupId, ref mesh1, ref mp))
      {
        return mesh1;
      }
      mesh1.Dispose();
      return null;
    }

    /// <summary>
    /// Fills a Flamingo mesh from Rhino meshes that share one material, placing them one after
    /// another in a single vertex range. The object's mapping channels 1 to 8 become texture
    /// channels, each vertex is transformed and scaled to meters, and quads are split into
    /// triangles. Any exception is reported and returns false.
    /// </summary>
    private bool InitializeMesh(RhinoObject obj, RhinoObject topobj, RhinoObject parentobj, Mesh[] meshes, Transform xform, Rhino.DocObjects.Material material, Rhino.Render.RenderMaterial renderMaterial, int blockGroupId, ref FlamingoMesh flamingoMesh, ref FlamingoMeshParameters mp)
    {
      try
      {
        int totalVertexCount = 0, totalFaceCount = 0;
        var listMappingChannels = new List<Rhino.Render.TextureMapping>();
        var listTransformChannels = new List<Rhino.Geometry.Transform>();
        var listChannels = new List<int>();
        if (obj != null)
        {
          for (int i = 1; i <= 8; i++)
          {
            Transform texture_transform;
            var texMapping = obj.GetTextureMapping(i, out texture_transform);
            if (texMapping != null)
            {
              listMappingChannels.Add(texMapping);
              listTransformChannels.Add(texture_transform);
              listChannels.Add(i);
            }
          }
        }

        int meshIndex = -1;
        foreach (var mesh in meshes)
        {
          meshIndex++;
          if (mesh != null)
          {
            // With no mapping channels on the object, a mesh with its own texture coordinates adds
            // channel 0 so those coordinates are used.
            if (listChannels.Count == 0 && mesh.TextureCoordinates.Count > 0)
            {
              listChannels.Add(0);
            }

            for (int c = 0; c < listMappingChannels.Count; c++)
            {
              var txrToMeshXForm = listTransformChannels[c];
              // Caches the coordinates each mapping produces on the mesh so the vertex loop can
              // read them by mapping id.
              mesh.SetCachedTextureCoordinates(
                listMappingChannels[c],
                ref txrToMeshXForm);
            }

            totalVertexCount += mesh.Vertices.Count;
            totalFaceCount += mesh.Faces.Count;
          }
        }

        if ((totalVertexCount < 1) || (totalFaceCount < 1))
        {
          return false;
        }

        var textureChannelCount = listChannels.Count;
        // Begin reserves the vertex count and texture channels and ties the mesh to the block
        // group; a result below 1 is failure.
        if (flamingoMesh.Begin(totalVertexCount,
          textureChannelCount,
          false,
          blockGroupId) < 1)
        {
          return false;
        }

        if (mp.LightIndex >= 0)
        {
          flamingoMesh.LightSource = mp.LightIndex;
        }

        // Negative luminaire settings mean unset and leave the mesh's own values in place.
        if (mp.Luminaire >= 0)
        {
          flamingoMesh.Luminaire = mp.Luminaire;
        }

        if (mp.LuminaireGlow >= 0)
        {
          flamingoMesh.LuminaireGlow = mp.LuminaireGlow > 0;
        }
        flamingoMesh.Visible = mp.Visible;
        flamingoMesh.CastsShadows = mp.CastsShadows;
        flamingoMesh.CastsIndirectSunShadows = mp.CastsIndirectSunShadows;
        flamingoMesh.DontReflectSunOrSky = mp.DontReflectSunOrSky;
        LoadMeshMaterial(obj, flamingoMesh, null, material, renderMaterial, blockGroupId);

        var useXform = xform.IsValid && (Transform.Identity != xform);

        var initialVertexIndex = 0;
        var flipAnyAxis = false;
        var flipX = false;
        var flipY = false;
        var flipZ = false;

        // A negative diagonal entry marks a mirrored axis; the matching normal component is
        // negated before the normal goes through the transform.
        if (xform.M00 < 0)
        {
          flipAnyAxis = true;
          flipX = true;
        }
        if (xform.M11 < 0)
        {
          flipAnyAxis = true;
          flipY = true;
        }
        if (xform.M22 < 0)
        {
          flipAnyAxis = true;
          flipZ = true;
        }

        foreach (var mesh in meshes)
        {
          if ((mesh != null) && (mesh.Vertices.Count >= 1) && (mesh.Faces.Count >= 1))
          {
            // Mesh has normals?
            var bHasNormals = (mesh.Normals.Count > 0);

            var normal = new Vector3f(0, 0, 1);
            var noTc = FlamingoGeometry.UnsetPoint2F;
            var noPoint3F = FlamingoGeometry.UnsetPoint3F;
            var noVector3F = FlamingoGeometry.UnsetVector3F;

            var rhino_tcoords = new List<Rhino.Render.CachedTextureCoordinates>();
            for (var iMappingChannel = 0; iMappingChannel < listMappingChannels.Count; iMappingChannel++)
            {
              var rhino_tcoord = mesh.GetCachedTextureCoordinates(listMappingChannels[iMappingChannel].Id);
              rhino_tcoords.Add(rhino_tcoord);
              flamingoMesh.SetMappingChannelId(iMappingChannel, listChannels[iMappingChannel]);
            }

            for (int meshVertex = 0; meshVertex < mesh.Vertices.Count; meshVertex++)
            {
              var location = mesh.Vertices[meshVertex];

              if (bHasNormals)
              {
                normal = mesh.Normals[meshVertex];

                // WHERE CONVERSIONS FROM RHINO->FLAMINGO COORDINATES HAPPEN
                if (flipAnyAxis)
                {
                  if (flipX)

                  {
                    normal.X = -normal.X;
                  }
                  if (flipY)
                  {
                    normal.Y = -normal.Y;
                  }
                  if (flipZ)
                  {
                    normal.Z = -normal.Z;
                  }
                }

                if (useXform)
                {
                  normal.Transform(xform);
                }
              }

              var uvwFactors = noPoint3F;

              var mapping = noTc;

              if (useXform)
              {
                location.Transform(xform);
              }

              if (UseScaleTransform)
              {
                location.Transform(ToMetersTransform);
              }

              // Vertices are numbered after those of earlier meshes. Without normals an unset
              // normal and no texture coordinate are passed; a negative result stops the whole
              // mesh.
              var addMeshVertexResult = bHasNormals ? flamingoMesh.AddVertex(meshVertex + initialVertexIndex, ref location, ref normal, ref mapping, ref noTc, ref uvwFactors) : flamingoMesh.AddVertex(meshVertex + initialVertexIndex, ref location, ref noVector3F, ref noTc, ref noTc, ref uvwFactors);
              if (addMeshVertexResult < 0 )
              {
                return false;
              }

              // Adds each mapping channel's cached coordinate for this vertex under its Rhino
              // channel number.
              for (int iRhinoMappingChannels = 0; iRhinoMappingChannels < rhino_tcoords.Count; iRhinoMappingChannels++)
              {
                double u, v, w;
                rhino_tcoords[iRhinoMappingChannels].TryGetAt(meshVertex, out u, out v, out w);
                flamingoMesh.AddVertexTc(meshVertex + initialVertexIndex, listChannels[iRhinoMappingChannels], (float)u, (float)v);
              }
              // IF WE'VE GOT NO MAPPING CHANNELS
              if (rhino_tcoords.Count == 0 && listChannels.Count == 1 && meshVertex < mesh.TextureCoordinates.Count)
              {
                flamingoMesh.AddVertexTc(meshVertex + initialVertexIndex, 0, mesh.TextureCoordinates[meshVertex].X, mesh.TextureCoordinates[meshVertex].Y);
              }
            }

            // Faces are checked against this mesh's vertex count before any offset is added.
            var faceHelperVertexCount = mesh.Vertices.Count;

            foreach(var meshFace in mesh.Faces)
            {
              var face = meshFace;
              if (!MeshFaceIsValid(ref face, faceHelperVertexCount))
              {
                continue;
              }

              // Splits a quad along its shorter diagonal. If AC is no longer than BD the triangles
              // are ACD and ABC; otherwise BCD and ABD. For a unit square both diagonals are
              // equal, so AC is used. The second triangle ends up in face and is added below.
              if (face.IsQuad)
              {
                var newFace = face;
                var results = mesh.Vertices[face.A].DistanceTo(mesh.Vertices[face.C]);
                var b = mesh.Vertices[face.B].DistanceTo(mesh.Vertices[face.D]);

                if (results <= b)
                {
                  newFace.Set(face.A + initialVertexIndex, face.C + initialVertexIndex, face.D + initialVertexIndex);
                }
                else
                {
                  newFace.Set(face.B + initialVertexIndex, face.C + initialVertexIndex, face.D + initialVertexIndex);
                  face.Set(face.A, face.B, face.D);
                }

                if (flamingoMesh.AddFace(ref newFace) <= -10000)
                {
                  return false;
                }

                face.Set(face.A, face.B, face.C);
              }

              // Shifts the remaining triangle into this mesh's range; the quad's first triangle
              // was already shifted.
              if (initialVertexIndex > 0)
              {
                face.Set(face.A + initialVertexIndex, face.B + initialVertexIndex, face.C + initialVertexIndex);
              }

              if (flamingoMesh.AddFace(ref face) <= -10000)
              {
                return false;
              }
            }


            // The next mesh's vertices follow this mesh's vertices.
            initialVertexIndex += mesh.Vertices.Count;

          }
        }

        return true;
      }
      catch (Exception exception)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(exception);
      }
      return false;
    }

    /// <summary>
    /// A face is valid when all four indices are in range, A, B and C differ, and D either repeats
    /// C (a triangle) or differs from A and B (a quad). So (0,1,2,2) passes and (0,1,1,2) fails.
    /// </summary>
    private bool MeshFaceIsValid(ref MeshFace face, int vertexCount)
    {
      return (face.A >= 0) &&
              (face.A < vertexCount) &&
              (face.B >= 0) &&
              (face.B < vertexCount) &&
              (face.C >= 0) &&
              (face.C < vertexCount) &&
              (face.D >= 0) &&
              (face.D < vertexCount) &&
              (face.A != face.B) &&
              (face.B != face.C) &&
              (face.C != face.A) &&
              ((face.C == face.D) || ((face.A != face.D) && (face.B != face.D)));
    }

    
    /// <summary>
    /// Records a top-level block reference under its definition id, creating the entry on first
    /// sight, and counts references that carry decals.
    /// </summary>
    public void ProcessRhinoInstanceObject(RhinoObject obj, int meshCount)
    {
      if (obj.ObjectType != ObjectType.InstanceReference)
      {
        return;
      }

      var rhinoInstanceObject = obj as InstanceObject;
      if (rhinoInstanceObject != null && rhinoInstanceObject.InstanceDefinition != null)
      {
        var definitionId = rhinoInstanceObject.InstanceDefinition.Id;
        var nindex = m_top_level_inst_objects.Find(definitionId);
        var flamingoInstanceObjectItem = nindex < 0 ? new FlamingoInstanceObjectItem(definitionId) : m_top_level_inst_objects.Items[nindex];
        if (nindex < 0)
        {
          flamingoInstanceObjectItem.RhinoInstanceReferenceList.Add(rhinoInstanceObject.Attributes.ObjectId);
          m_top_level_inst_objects.Items.Add(flamingoInstanceObjectItem);
        }
        else
        {
          flamingoInstanceObjectItem.RhinoInstanceReferenceList.Add(rhinoInstanceObject.Attributes.ObjectId);
        }

        var decals = obj.Attributes.Decals;
        if (decals != null && decals.Any())
        {
          flamingoInstanceObjectItem.InstanceRefDecalCount += 1;
        }
      }
    }

    /// <summary>
    /// Chooses the definitions to draw as instances: those with no decal references and at least
    /// Settings.MinInstanceReferenceCount references. Their references go into m_ref_list; other
    /// references stay out and are expanded as plain meshes later. Each chosen definition is then
    /// converted into a Flamingo group.
    /// </summary>
    protected void ProcessBlockTable()
    {
      SetProgressMessage(Rhino.UI.Localization.LocalizeString("Processing block table", 36), -1);

      if ((m_instance_obj_ref_list != null) && (RhinoDoc != null) && (m_top_level_inst_objects != null))
      {
        int counter = 0;
        foreach (var insItem in m_top_level_inst_objects.Items)
        {
          Application.DoEvents();
          if (IsMeshingCanceled())
            return;

          SetProgressMessage(null, (int)((double)(counter++) / (double)m_top_level_inst_objects.Items.Count * 100.0));

          // only load instances that don't have decals applied
          // and actually have enough instance references to warrant adding this instance
          if (insItem.InstanceRefDecalCount < 1 && insItem.RhinoInstanceReferenceList.Count >= Settings.MinInstanceReferenceCount)
          {
            // The returned index is checked before the chosen item takes over the list of
            // reference ids.
            var defIndex = m_instance_obj_ref_list.AddBlockDefinition(FlamingoDoc, insItem.InstanceDefinitionId);
            if (defIndex >= 0 && defIndex < m_instance_obj_ref_list.Items.Count)
            {
              m_instance_obj_ref_list.Items[defIndex].RhinoInstanceReferenceList = insItem.RhinoInstanceReferenceList;
              m_ref_list.AddRange(insItem.RhinoInstanceReferenceList);
            }
          }
        }

        // Converts instance definitions - defs are used for loading materials.
        foreach (var insItem in m_instance_obj_ref_list.Items)
        {
          // a foreach variable can't be passed by ref, so copy it to a local
          var loc_def = insItem;
          AddInstanceDef(ref loc_def, UseScaleTransform, ToMetersTransform);
        }

      }
    }
    
    /// <summary>
    /// Converts one definition into a Flamingo group once, marked by a non-negative group index.
    /// Nested references to definitions in the list are converted first, then placed as instances
    /// inside this group. Meshable objects are added as meshes tied to this group. Nothing is added
    /// unless one visible, meshable object exists.
    /// </summary>
    internal void AddInstanceDef(ref FlamingoInstanceObjectItem rec, bool bScale, Transform xscale)
    {
      if (rec.FlamingoInstaceGroupIndex < 0)
      {
        var pDef = RhinoDoc.InstanceDefinitions.Find(rec.InstanceDefinitionId, true);
        if (null != pDef)
        {
          if (rec.FlamingoInstaceGroupIndex < 0)
          {
            rec.FlamingoInstaceGroupIndex = FlamingoDoc.NewGroup();
          }

          var objectlist = pDef.GetObjects();
          var objectCount = objectlist.Length;

          var objectsAreMeshble = false;
          for (int i = 0; !objectsAreMeshble && (i < objectlist.Length); i++)
          {
            objectsAreMeshble = objectlist[i] != null && objectlist[i].Visible && objectlist[i].IsMeshable(MeshType.Render);
          }

          if ((objectCount > 0) && objectsAreMeshble)
          {
            var flamingoInstance = new FlamingoInstance();

            foreach (var iobj in objectlist)
            {
              if (iobj.Visible)
              {
                var i = iobj as InstanceObject;
                if (i != null)
                {
                  if (i.InstanceDefinition != null)
                  {
                    // Nested references to definitions not chosen for instancing are left out of
                    // the group.
                    int nindex = m_instance_obj_ref_list.Find(i.InstanceDefinition.Id);
                    if (nindex >= 0)
                    {
                      FlamingoInstanceObjectItem rec2 = m_instance_obj_ref_list.Items[nindex];
                      if (rec2.FlamingoInstaceGroupIndex < 0)
                      {
                        AddInstanceDef(ref rec2, bScale, xscale);
                      }

                      var xf = InstanceRefInsertionPointXform(ref i, bScale, xscale);
                      Transform invxf;
                      if (xf.TryGetInverse(out invxf))
                      {
                        if (flamingoInstance.Initialize(FlamingoDoc, rec.FlamingoInstaceGroupIndex, rec2.FlamingoInstaceGroupIndex, xf, invxf))
                        {
                          LoadMeshMaterial(i, null, flamingoInstance, i.GetMaterial(true), i.GetRenderMaterial(true), rec.FlamingoInstaceGroupIndex);                         
                        }
                      }
                    }
                  }
                }
                else if (iobj.IsMeshable(MeshType.Render))
                {
                  // if this iobj is a mesh..
                  var render_meshes = GetObjectRenderMeshes(iobj);
                  if (render_meshes != null)
                  {
                    Transform o = Transform.Identity;
                    var m = iobj.GetMaterial(true);
                    var rm = iobj.GetRenderMaterial(true);
                    AddObjectMeshToScene(iobj, iobj, iobj, render_meshes, o, m, rm, null, null, rec.FlamingoInstaceGroupIndex);
                  }

                }
              }
            }

          }

        }
      }
    }

    /// <summary>
    /// Wraps the insertion transform in the meters transform as S * X * S^-1. With S scaling
    /// millimetres to meters by 0.001 and X moving 1000 mm, a point p goes to 1000p mm, then 1000p
    /// + 1000, then p + 1 meters.
    /// </summary>
    protected Transform InstanceRefInsertionPointXform(ref InstanceObject iobj, bool bScale, Transform xscale)
    {
      if (bScale && xscale.IsValid)
      {
        Transform inv;
        if(xscale.TryGetInverse(out inv))
          return xscale * iobj.InstanceXform * inv;
      }

      return iobj.InstanceXform;
    }

    /// <summary>
    /// Places each reference chosen for instancing; progress is the share of m_ref_list done.
    /// </summary>
    protected void AddInstanceReferences()
    {
      SetProgressMessage(Rhino.UI.Localization.LocalizeString("Creating Flamingo nXt block instances", 37), -1);

      int counter = 0;
      foreach (Guid guid in m_ref_list)
      {
        Application.DoEvents();
        if (IsMeshingCanceled())
          return;

        SetProgressMessage(null, (int)((double)(counter++) / (double)m_ref_list.Count * 100.0));

        AddInstanceReference(guid);
      }
    }

    /// <summary>
    /// Places one top-level instance of its definition's group, with group 0 as the parent and the
    /// reference's own material. Fails when the reference is gone, its definition was not chosen,
    /// the transform has no inverse or the instance cannot be initialized.
    /// </summary>
    internal bool AddInstanceReference(Guid guid)
    {
      var iobj = RhinoDoc.Objects.Find(guid) as InstanceObject;
      if (iobj == null)
        return false;

      var nindex = m_instance_obj_ref_list.Find(iobj.InstanceDefinition.Id);
      if (nindex < 0)
        return false;

      var rec = m_instance_obj_ref_list.Items[nindex];

      using (var flamingoInstance = new FlamingoInstance())
      {
        var xf = InstanceRefInsertionPointXform(ref iobj, UseScaleTransform, ToMetersTransform);
        Transform invxf;
        bool results = xf.TryGetInverse(out invxf) && flamingoInstance.Initialize(FlamingoDoc, 0, rec.FlamingoInstaceGroupIndex, xf, invxf);
        if (results)
        {
          Rhino.DocObjects.Material m = iobj.GetMaterial(true);
          Rhino.Render.RenderMaterial rm = iobj.GetRenderMaterial(true);
          LoadMeshMaterial(iobj, null, flamingoInstance, m, rm, 0);
        }
        flamingoInstance.Dispose();
        return results;
      }
    }

    /// <summary>
    /// Same conjugation as the other overload, taking the transform by reference.
    /// </summary>
    protected Transform InstanceRefInsertionPointXform(InstanceObject iobj, bool bScale, ref Transform xscale)
    {
      if (bScale && xscale.IsValid)
      {
        Transform inv;
        if (xscale.TryGetInverse(out inv))
          return xscale * iobj.InstanceXform * inv;
      }

      return iobj.InstanceXform;
    }

    /// <summary>
    /// Reports progress to a BackgroundWorker in 5 percent steps. The interval is count / 20, so
    /// with 200 items a report goes out every 10 calls and the 50th call shows 25 percent. Fewer
    /// than 20 items give an interval of 0, so only the message sent at construction is reported.
    /// </summary>
    private class ReportFeedbackHelper
    {
      private readonly BackgroundWorker m_worker;
      private readonly string m_message;
      private readonly int m_count;
      private readonly int m_interval;
      private int m_index;

      public ReportFeedbackHelper(BackgroundWorker worker, string message, int count)
      {
        m_worker = worker;
        m_message = message;
        m_count = count;
        m_interval = count / 20;
        if (m_worker.IsBusy)
        {
          m_worker.ReportProgress(-1, message);
        }
      }

      public void ReportProgress()
      {
        if (m_worker.IsBusy && (m_interval > 0) && (m_index % m_interval) == 0)
        {
          m_worker.ReportProgress(
            (int)(((float)m_index / (float)m_count) * 100.0f), m_message);
        }
        m_index++;
      }
    }
  }
}
