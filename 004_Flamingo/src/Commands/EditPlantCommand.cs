// EditPlantCommand
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using Rhino;
using Rhino.UI;
using Rhino.Geometry;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.Input.Custom;

using Flamingo;
using Flamingo.UI;
using Flamingo.Internal;
using Flamingo.Geometry;

namespace Flamingo.Commands
{
  /// <summary>
  /// Edits an existing plant
  /// </summary>
  [System.Runtime.InteropServices.Guid("be0a4daa-0934-4fbb-9aec-8a312b8ebb4a")]
  public class EditPlantCommand : FlamingoCommand
  {
    public EditPlantCommand()
      : base(true, true)
    {
      Instance = this;
    }

    ///<summary>The only instance of the EditPlantCommand command.</summary>
    public static EditPlantCommand Instance { get; private set; }

    /// <summary>
    /// Helper class for selecting a plant and returning its instance data.
    /// </summary>
    class GetPlantObject : GetObject
    {
      public GetPlantObject()
      {
        SetCommandPrompt(LOC.STR("Select plants"));
      }

      /// <summary>
      /// The base filter runs first, then only objects carrying `PlantUserData` with a non-empty
      /// `FileName` and not marked legacy are accepted.
      /// </summary>
      public override bool CustomGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex)
      {
        if (!base.CustomGeometryFilter(rhObject, geometry, componentIndex))
          return false;
        Flamingo.Geometry.PlantUserData custom_data = FlamingoUserData.FromObject<Flamingo.Geometry.PlantUserData>(rhObject);
        return null != custom_data && !string.IsNullOrEmpty(custom_data.FileName) && !custom_data.IsLegacyPlant;
      }
    }

    public override string EnglishName
    {
      get { return LOC.COMMANDNAME("FlamingoEditPlant"); }
    }

    protected override Rhino.Commands.Result FlamingoRunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      GetPlantObject get_object = new GetPlantObject();
      // Replaces the prompt set in the `GetPlantObject` constructor.
      get_object.SetCommandPrompt(LOC.STR("Select plant to edit"));
      get_object.ReferenceObjectSelect = false;
      // Exactly one object, minimum and maximum both 1, so `Object(0)` below is the only pick.
      get_object.GetMultiple(1, 1);
      Rhino.Commands.Result result = get_object.CommandResult();
      if (result != Rhino.Commands.Result.Success)
        return result;

      // Starts empty so that `ReturnValue` can run on paths that end before a temp file exists;
      // `DeleteFile` swallows the resulting error.
      string tmp_filepath = string.Empty;
      try
      {
        // Get our data and extract the plant definition...
        ObjRef objref = get_object.Object(0);
        if (null == objref)
          return Rhino.Commands.Result.Failure;
        RhinoObject rh_object = objref.Object();

        Flamingo.Geometry.PlantUserData custom_data = Flamingo.Geometry.FlamingoUserData.FromObject<Flamingo.Geometry.PlantUserData>(rh_object);
        if (null == custom_data)
          return Rhino.Commands.Result.Failure;

        FlamingoDoc flamingo_doc = FlamingoDoc.FromRhinoDoc(doc);
        if (null == flamingo_doc)
          return Rhino.Commands.Result.Failure;

        // Extract the plant definition...
        using (Flamingo.Geometry.Plant plant = custom_data.ToPlant(rh_object, flamingo_doc))
        {
          if (null == plant)
          {
            RhinoApp.WriteLine(LOC.STR("Unable to extract plant definition from Rhino object"));
            return Rhino.Commands.Result.Failure;
          }

          // Build the temp file that contains the data...
          tmp_filepath = System.IO.Path.GetTempFileName();
          try
          {
            if (false == plant.PlantDefinition.WriteToFile(tmp_filepath, false))
            {
              string message = string.Format(LOC.STR("Error writing temporary plant file \"{0}\""), tmp_filepath);
              return ErrorMessage(mode, message, tmp_filepath);
            }
          }
          catch (System.Exception exception)
          {
            Rhino.Runtime.HostUtils.ExceptionReport(exception);
            var message = string.Format(LOC.STR("Error generating temporary plant file \"{0}\""), tmp_filepath);
            return ErrorMessage(mode, message, tmp_filepath);
          }
        }

        // Display the editor...
        Runtime.RunEditorSuccess run_ui = Flamingo.Geometry.Plant.PlantEditor(mode, true, tmp_filepath);
        // If the user closes the editor without changes, the result is `Nothing` and the document
        // is left as it was.
        if (run_ui == Runtime.RunEditorSuccess.SuccessFileNotModified)
        {
          return ReturnValue(Rhino.Commands.Result.Nothing, tmp_filepath);
        }
        else if (run_ui != Runtime.RunEditorSuccess.SuccessFileModified)
        {
          return ReturnValue(Rhino.Commands.Result.Failure, tmp_filepath);
        }

        // `new_data` receives the edited definition; `custom_data` is still read below to decide
        // between attaching in place and replacing the geometry.
        Flamingo.Geometry.PlantUserData new_data = custom_data.Duplicate<Flamingo.Geometry.PlantUserData>();

        // Now that we're finished editing - reload the data back into Rhino/Flamingo...
        using (Flamingo.Geometry.Plant new_plant = new_data.NewPlantFromUserData(rh_object, flamingo_doc))
        {
          // Loads the file the editor saved; on failure the original object is still untouched.
          if (false == new_plant.Initialize(tmp_filepath))
          {
            string message = string.Format(LOC.STR("Error loading plant file \"{0}\""), tmp_filepath);
            return ErrorMessage(mode, message, tmp_filepath);
          }
          Flamingo.Geometry.PlantDefinition plant_definition = new_plant.PlantDefinition;
          if (null == plant_definition)
          {
            string message = string.Format(LOC.STR("Error creating new plant definition for \"{0}\""), tmp_filepath);
            return ErrorMessage(mode, message, tmp_filepath);
          }

          // Stores the edited definition as XML and flags it modified.
          new_data.PlantDefinitionXml = plant_definition.ToXmlString(true);
          new_data.PlantDefinitionIsModified = true;
          // Tagged objects keep their geometry and only get the new data; any other plant object
          // is swapped for a freshly generated point cloud.
          if (custom_data.IsTaggedObject)
          {
            new_data.AttachTo(objref);
          }
          else
          {
            // We must replace the wrapper with a new point cloud object...
            // #2991 starts here
            // Build new plant preview mesh and display & insert as point cloud...
            using (PlantPreview preview = new_plant.CreatePreview(doc, true))
            {
              // A null point list stops the command before anything is added, so the original
              // object remains.
              Rhino.Geometry.Point3d[] points = preview.PrundedPointList(5);
              if (null == points)
              {
                string message = LOC.STR("Error generating modified plant geometry.");
                return ErrorMessage(mode, message, tmp_filepath);
              }

              // The cloud takes the original object's attributes; `Guid.Empty` means the add
              // failed, and the original has not been deleted yet.
              Guid pointcloud_guid = doc.Objects.AddPointCloud(points, rh_object.Attributes);
              if (Guid.Empty == pointcloud_guid)
              {
                string message = LOC.STR("Error replacing previous plant object.");
                return ErrorMessage(mode, message, tmp_filepath);
              }

              // Delete original object...
              doc.Objects.Delete(objref, false);

              // Attach the user data to the pointcloud...
              new_data.AttachTo(doc.Objects.Find(pointcloud_guid));
              // The original is deleted and the data attached to the new cloud before the views
              // are redrawn.
              doc.Views.Redraw();
            }
          }
          return ReturnValue(Rhino.Commands.Result.Success, tmp_filepath);
        }
      }
      catch (System.Exception exception)
      {
        // Reports the exception and still removes the temp file before returning `Failure`.
        Rhino.Runtime.HostUtils.ExceptionReport(exception);
        return ReturnValue(Rhino.Commands.Result.Failure, tmp_filepath);
      }
    }

    /// <summary>
    /// Always writes to the command line, and shows a dialog only in interactive mode so scripted
    /// runs are not blocked. It then cleans up and returns `Failure`.
    /// </summary>
    private Rhino.Commands.Result ErrorMessage(Rhino.Commands.RunMode mode, string message, string tempFileName)
    {
      RhinoApp.WriteLine(message);
      if (Rhino.Commands.RunMode.Interactive == mode)
      {
        Flamingo.UI.MessageBox.Show(message, LocalName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return ReturnValue(Rhino.Commands.Result.Failure, tempFileName);
    }

    /// <summary>
    /// A single exit helper: deletes the temp file, then passes the given result through unchanged.
    /// </summary>
    private Rhino.Commands.Result ReturnValue(Rhino.Commands.Result value, string tempFileName)
    {
      DeleteFile(tempFileName);
      return value;
    }

    /// <summary>
    /// Errors are swallowed so that an empty or already-removed path cannot turn a result into an
    /// exception.
    /// </summary>
    void DeleteFile(string fileName)
    {
      try
      {
        System.IO.File.Delete(fileName);
      }
      catch (System.Exception)
      {
      }
    }
  }
}
