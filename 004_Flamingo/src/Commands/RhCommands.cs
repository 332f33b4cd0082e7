using System;
using System.IO;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Render;
using Rhino.Input.Custom;
using Flamingo.Geometry;
using Flamingo.Input;
using Flamingo.Render;
using Flamingo.Render.Realtime;
using Rhino.UI;

namespace Flamingo.Commands
{
  #region FlamingonXtIsRtRunningCommand Class

  /// <summary>
  /// Diagnostic command that reports whether the realtime preview worker thread is alive and rendering.
  /// </summary>
  [System.Runtime.InteropServices.Guid("84875e53-c13b-4d58-9a6d-d6fb80e033e5")]
  [CommandStyle(Style.Hidden)]
  public class FlamingonXtIsRtRunningCommand : FlamingoCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public FlamingonXtIsRtRunningCommand()
      : base(false, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static FlamingonXtIsRtRunningCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return "FlamingonIsRtRunning"; }
    }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      // Reports the worker thread state and the rendering state separately, because the thread can
      // be alive while nothing is rendering.
      RhinoApp.WriteLine(Previewer.IsWorkerThreadAlive 
        ? Localization.LocalizeString("The Flamingo RT background worker thread is alive.", 266) 
        : Localization.LocalizeString("The Flamingo RT background worker thread is not currently alive.", 267));

      RhinoApp.WriteLine(Previewer.IsRendering 
        ? Localization.LocalizeString("The Flamingo RT panel is rendering.", 268) 
        : Localization.LocalizeString("The Flamingo RT panel is not currently rendering.", 269));

      return Result.Success;
    }
  }

  #endregion

  #region FlamingonXtCommand Class

  /// <summary>
  /// Diagnostic command that fills, updates and prints the document's batch render task list.
  /// </summary>
  [System.Runtime.InteropServices.Guid("0d514e3b-73ae-4ece-bfa0-5f6e5108187c")]
  [CommandStyle(Style.Hidden)]
  public class FlamingonXtCommand : FlamingoCommand
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public FlamingonXtCommand()
      : base(false, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static FlamingonXtCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return "FlamingoCommand"; }
    }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      return TestBatchRender(doc, mode);
    }

    private static Result TestBatchRender(RhinoDoc doc, RunMode mode)
    {
      // Without a Flamingo document there is no task list to work on.
      FlamingoDoc flamingoDoc = FlamingoDoc.FromRhinoDoc(doc);
      if (null == flamingoDoc)
      {
        return Result.Failure;
      }

      // Only an empty task list is seeded, so running the command again changes the existing tasks
      // instead of adding more.
      if (flamingoDoc.BatchRenderTaskList.Count < 1)
      {
        string desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        // Assumes there is an active view; with no views open this dereference would fail.
        var activeViewportId = doc.Views.ActiveView.ActiveViewportID;
        bool hasNamedViews = doc.NamedViews.Count > 0;
        string viewName = (hasNamedViews ? doc.NamedViews[0].Name : string.Empty);

        // Seeds five tasks with only the first one enabled. Task i gets 10+i passes and 100000+i
        // pixels, for example task 2 gets 12 passes and 100002 pixels.
        for (int i = 0; i < 5; i++)
        {
          var task = new BatchRenderTask
            {
              Enabled = (i < 1),
              IsNamedView = hasNamedViews,
              NamedView = viewName,
              ViewToRender = activeViewportId,
              RenderPassess = 10 + i,
              RenderBitmapFile = Path.Combine(desktopDirectory, string.Format("file{0}", i))
            };

          task.RenderSizeSizeProperties.TotalPixelsToRender = 100000 + i; 
          flamingoDoc.BatchRenderTaskList.Add(task);
        }
      }

      // Copies the tasks, clears the list and adds them back, which exercises Clear and Add on
      // existing task objects.
      var tasks = flamingoDoc.BatchRenderTaskList.CopyToArray();
      flamingoDoc.BatchRenderTaskList.Clear();
      foreach (var task in tasks)
      {
        // Each run adds 10 passes and 100 pixels to every task, so task 0 goes from 10/100000 to
        // 20/100100 on the first run.
        task.RenderPassess += 10;
        task.RenderSizeSizeProperties.TotalPixelsToRender += 100;
        flamingoDoc.BatchRenderTaskList.Add(task);
      }

      foreach (var task in flamingoDoc.BatchRenderTaskList)
      {
        RhinoApp.WriteLine("Task Id: " + task.Id + 
          "  RenderPassess: " + task.RenderPassess + 
          "  Total pixels: " + task.RenderSizeSizeProperties.TotalPixelsToRender);
      }

      return Result.Success;
    }
  }

  #endregion

  #region FlamingoPlantCommand Class

  /// <summary>
  /// Plant command.
  /// </summary>
  [System.Runtime.InteropServices.Guid("35434422-B467-4C43-90E3-6CBD1822E9B1")]
  public class FlamingoNXtPlantCommand : FlamingoCommand
  {
    /// <summary>
    /// Last topiary choice made for ground cover.
    /// </summary>
    private static bool g_topiary;

    /// <summary>
    /// Public constructor.
    /// </summary>
    public FlamingoNXtPlantCommand()
      : base(true, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static FlamingoNXtPlantCommand Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoPlant"); }
    }

    /// <summary>
    /// Keep track of the user's preferred or last selected plant file.
    /// </summary>
    private string DefaultPlantFileName { get; set; }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      // Interactive runs show the plant file dialog, while scripted runs read a file name from the
      // command line.
      string fileName = (mode == RunMode.Interactive) ? Plant.OpenFileDialog(null, DefaultPlantFileName) : RhinoGet.GetFileNameScripted(GetFileNameMode.Attach, string.Empty);
      if (string.IsNullOrWhiteSpace(fileName))
      {
        return Result.Cancel;
      }

      // Remembered only after a name has actually been chosen, so a cancelled dialog keeps the
      // previous default.
      DefaultPlantFileName = fileName;
      // The chosen file decides the path: ground cover tags an existing object, and other plants
      // are placed at a point.
      return Plant.FileNameIsGroundcover(fileName) ? InsertGroundCover(doc, mode, fileName) : InsertStandardPlant(doc, mode, fileName);
    }

    /// <summary>
    /// Tags an existing object as a plant object.
    /// </summary>
    protected Result TagObjectAsPlant(RhinoDoc doc, RunMode mode, string fileName)
    {
      ObjRef objRef;
      // Any object type can be tagged here, unlike ground cover, which must be render meshable.
      var rc = RhinoGet.GetOneObject("Object to tag as plant", false, ObjectType.AnyObject, out objRef);
      if (rc != Result.Success)
      {
        return rc;
      }

      Point3d point;
      rc = RhinoGet.GetPoint(Localization.LocalizeString("Plant location", this, 1), false, out point);
      if (rc != Result.Success)
      {
        return rc;
      }

      // Create a plant tag.
      PlantUserData userData = new PlantUserData();
      // The third argument is true here and also for ground cover, but false for a new point-cloud
      // plant.
      userData.Initialize(fileName, point, true);

      // Attach the user data object to the plant geometry.
      if (userData.AttachTo(objRef))
      {
        doc.Views.Redraw();
        return Result.Success;
      }

      RhinoApp.WriteLine(Localization.LocalizeString("Unable to tag specified object as a plant", 2));
      return Result.Failure;
    }

    /// <summary>
    /// Grow a plant generates a Plant object.
    /// </summary>
    private PlantPreview GrowPlant(RhinoDoc doc, RunMode mode, string fileName, bool generateMeshPreview)
    {
      // The plant is disposed once the preview exists, so the preview must not depend on the plant
      // staying alive.
      using (Plant plant = new Plant())
      {
        // Load the PLANT file
        if (!plant.Initialize(fileName))
        {
          string error = string.Format(Localization.LocalizeString("Error loading plant file \"{0}\"", 3), fileName);
          RhinoApp.WriteLine(error);

          // The error is always written to the command line, but a message box is only shown in
          // interactive runs.
          if (mode == RunMode.Interactive)
          {
            Flamingo.UI.MessageBox.Show(error, Localization.LocalizeString("Plant Error", 4), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
          }

          // A null return means the file failed to load; callers have to check for it.
          return null;
        }

        return plant.CreatePreview(doc, generateMeshPreview);
      }
    }


    /// <summary>
    /// Inserts a plant that is not a groundcover.
    /// </summary>
    /// <remarks>
    /// This is the standard way plant objects behave in previous version of Flamingo (and Plantoscope).
    /// </remarks>
    protected Result InsertStandardPlant(RhinoDoc doc, RunMode mode, string fileName)
    {
      var getPointInsert = new GetPoint();
      getPointInsert.AddOption(Localization.LocalizeCommandOptionName("TagObject", 6));
      getPointInsert.SetCommandPrompt(Localization.LocalizeString("Plant location", 5));
      getPointInsert.Get();

      // Cancel or any other failed command result returns before a file load is attempted.
      if (getPointInsert.CommandResult() != Result.Success)
      {
        // If the result is cancel or some other error, return.
        return getPointInsert.CommandResult();
      }

      // Option to tag an existing object as a plant.
      if (getPointInsert.Result() == GetResult.Option)
      {
        // Choosing the TagObject option switches to tagging an existing object instead of placing
        // a new plant.
        return TagObjectAsPlant(doc, mode, fileName);
      }

      // GrowPlant may return null, and the using statement and the ?. operator both allow for
      // that.
      using (var plantPreview = GrowPlant(doc, mode, fileName, false))
      {
        // A preview with no usable points adds nothing, but the command still reports success.
        var pointCloud = plantPreview?.PrundedPointList(5);

        if ((pointCloud != null) && (pointCloud.Length > 0))
        {
          // The preview is built around the origin, so it is moved by the vector from the origin
          // to the picked point.
          Transform xf = Transform.Translation(getPointInsert.Point() - Point3d.Origin);

          for (int i = 0; i < pointCloud.Length; ++i)
          {
            pointCloud[i].Transform(xf);
          }

          var guid = doc.Objects.AddPointCloud(pointCloud);

          // The plant tag is attached only when the point cloud was actually added to the
          // document.
          if (guid != Guid.Empty)
          {
            PlantUserData userData = new PlantUserData();
            userData.Initialize(fileName, getPointInsert.Point(), false);
            userData.AttachTo(doc.Objects.Find(guid));
            doc.Views.Redraw();
          }
        }
      }

      return Result.Success;
    }

    /// <summary>
    /// Inserting ground cover tags an existing object as a plant.
    /// </summary>
    protected Result InsertGroundCover(RhinoDoc doc, RunMode mode, string fileName)
    {
      var getMeshableObject = new GetGroundCoverObject();
      getMeshableObject.SetCommandPrompt(Localization.LocalizeString("Select meshable object to tag as ground cover", this, 315));
      // Exactly one object is picked; the filter below accepts only render-meshable objects.
      getMeshableObject.GetMultiple(1, 1);

      if (getMeshableObject.CommandResult() != Result.Success)
      {
        // If the result is cancel or some other error, return.
        return getMeshableObject.CommandResult();
      }

      // Get the current selected ObjRef.
      ObjRef objRef = getMeshableObject.Object(0);
      // Guards against a missing reference or an object that is no longer in the document.
      if (null == objRef?.Object())
      {
        return Result.Failure;
      }

      // Ask the user if the ground cover should be topiary.
      Result rc = RhinoGet.GetBool(Localization.LocalizeString("Topiary", this, 316), true, Localization.LocalizeString("Off", this, 317), Localization.LocalizeString("On", this, 318), ref g_topiary);
      if (rc != Result.Success)
      {
        return rc;
      }

      // Create a plant tag.
      PlantUserData userData = new PlantUserData();
      // Ground cover covers the tagged object itself, so the origin is stored as the location.
      userData.Initialize(fileName, Point3d.Origin, true);
      userData.Topiary = g_topiary;

      // Attach the user data object to the plant geometry.
      if (userData.AttachTo(objRef))
      {
        doc.Views.Redraw();
        return Result.Success;
      }

      RhinoApp.WriteLine(Localization.LocalizeString("Unable to tag specified object as a plant", 2));
      return Result.Failure;
    }

    /// <summary>
    /// Used to select meshable objects to tag as ground cover.
    /// </summary>
    private class GetGroundCoverObject : GetObject
    {
      public override bool CustomGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex)
      {
        if (!base.CustomGeometryFilter(rhObject, geometry, componentIndex))
        {
          return false;
        }

        // Objects that cannot make a render mesh are rejected, with a message, while the user is
        // still picking.
        if (rhObject.IsMeshable(MeshType.Render))
        {
          return true;
        }

        RhinoApp.WriteLine(Localization.LocalizeString("Object is not render meshable.", this, 314));
        return false;
      }
    }
  }

  #endregion

  #region nXt Tag Objects As Lights Command

  /// <summary>
  /// Tag existing objects as lights.
  /// </summary>
  [CommandStyle(Style.Hidden)]
  [System.Runtime.InteropServices.Guid("280C1BDD-0577-4770-B068-E12F53AB8A3F")]
  public class FlamingoNXtTagObjectsAsLights : FlamingoCommand
  {
    public FlamingoNXtTagObjectsAsLights()
      : base(true, true)
    {
      // Rhino only creates one instance of each command class defined in a
      // plug-in, so it is safe to store a reference in a static prpperty.
      Instance = this;
    }

    /// <summary>
    /// The only instance of this command.
    /// </summary>
    public static FlamingoNXtTagObjectsAsLights Instance { get; private set; }

    /// <summary>
    /// The command name as it appears on the Rhino command line.
    /// </summary>
    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoTagObjectsAsLights"); }
    }

    /// <summary>
    /// Tag user selected renderable objects as lights.
    /// </summary>
    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      RhinoObject[] rhinoObjects;
      // Asks for at least one object, with no upper limit.
      Result rc = FlamingoGet.GetMultipleRenderableObjects(Localization.LocalizeString("Select renderable object to tag as light", this, 18), 1, 0, out rhinoObjects);
      if (rc != Result.Success)
      {
        return rc;
      }
      var taggedCount = 0;
      foreach (var rhinoObject in rhinoObjects)
      {
        FlamingoLightUserData userData = FlamingoLightUserData.GetFlamingoUserData(rhinoObject);
        // Objects that are already tagged are skipped, so running the command twice never replaces
        // an existing light.
        if (null != userData)
        {
          // Do nothing, it's already a Flamingo (Plantoscope) object.
          RhinoApp.WriteLine(Localization.LocalizeString("Object already tagged as light", this, 19));
          continue;
        }

        userData = new FlamingoLightUserData();
        // Every new tag starts as a point light with the default name.
        FlamingoLight flamingoLight = FlamingoLight.CreateFlamingoLight(FlamingoLightType.Point);
        flamingoLight.Name = flamingoLight.DefaultName();
        userData.SetFlamingoLight(flamingoLight);

        if (userData.AttachTo(rhinoObject))
        {
          taggedCount++;
        }
      }

      // Reports the count even when it is zero, in which case the plural message is used.
      RhinoApp.WriteLine(1 == taggedCount ?
        Localization.LocalizeString("One object tagged as a Flamingo nXt light\n", this, 20)
        :
        string.Format(Localization.LocalizeString("{0} Objects tagged as a Flamingo nXt lights\n", this, 21), taggedCount));

      // Scene and document flags are set only when something was tagged, so the preview refreshes
      // just when it has to.
      if (taggedCount > 0)
      {
        FlamingoDoc flamingoDoc = FlamingoDoc.FromRhinoDoc(doc);
        flamingoDoc.SceneModified.LightingModified = true;
        flamingoDoc.SceneModified.MeshesModified = true;
        doc.Modified = true; //Make sure we mark the document as modified so we always get a new preview.
      }

      return Result.Success;
    }
  }

  #endregion
}
