using System;
using System.IO;
using MIROZO.Rhino;

namespace FlamingoNXtSDK
{
  /// <summary>
  /// Class for the Flamingo nXt SDK.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.GuidAttribute("76383023-512D-47D0-9640-EFAEECAADFD7")]
  public abstract class SDK
  {
    #region Fields

    /// <summary>Protected static SDK field</summary>
    protected static SDK m_sdk = null;
    
    #endregion

    #region Properties

    /// <summary>
    ///	Gets Flamingo nXt SDK object.
    /// </summary>
    /// <returns>The SDK object if the plug-in is loaded, or null if the plug-in is not loaded.</returns>
    public static SDK FlamingoSDK
    {
      // The property getter never returns null: it either yields the registered instance or
      // throws, so callers need no null check despite what the returns tag says.
      get
      {
        // Loading is attempted only while no instance has been registered, so repeated reads after
        // success cost nothing beyond the null test.
        if (m_sdk == null)
          LoadPlugIn();

        // A second check is needed because LoadPlugIn returns nothing; the only sign of success is
        // that m_sdk became non-null during the load.
        if (m_sdk == null)
          throw new System.Exception("Flamingo nXt Plug-in not loaded");

        return m_sdk;
      }
    }

    #endregion

    /// <summary>
    /// Asks Rhino for the plug-in object by class id. Nothing here assigns m_sdk, so the instance
    /// must be set as a side effect of the plug-in loading, through the protected static field.
    /// </summary>
    static void LoadPlugIn()
    {
      // This class id must match the id the rendering plug-in registers with Rhino, or the lookup
      // finds nothing and FlamingoSDK throws.
      Guid classId = new Guid("{8008880f-8d13-4b2d-92b0-727e12878a4c}");
      // An empty interface id is passed, so the call is used to force the load rather than to
      // fetch a specific interface.
      Guid iid = Guid.Empty;
      RhUtil.RhinoApp().GetPlugInObjectInterface(ref classId, ref iid);
    }

    /// <summary>
    /// Gets the material id of an object.
    /// </summary>
    /// <param name="objectId">Id of the object</param>
    /// <param name="materialId">Out, material id</param>
    /// <returns>True on success.</returns>
    public abstract bool GetMaterialId(Guid objectId, out Guid materialId);

    /// <summary>
    /// Sets the material of an object or a list of objects.
    /// </summary>
    /// <param name="objectId">Id of the object</param>
    /// <param name="materialId">Id of the material</param>
    /// <returns>True on success.</returns>
    public abstract bool SetMaterialId(Guid objectId, Guid materialId);

    /// <summary>
    /// Gets a list of the materials currently in the material library.
    /// </summary>
    /// <returns>An array of Material records, or null if the list could not be obtained.</returns>
    public abstract Material[] GetMaterials();

    /// <summary>
    /// Imports a material from the disk into the library.
    /// </summary>
    /// <param name="materialFileName">The path to the .flm material file.</param>
    /// <param name="overwriteExisting">True to overwrite if a material with the same UUID already exists in the library.</param>
    /// <param name="materialId">Out, the material id of the imported material, or Guid.Empty if not imported.</param>
    /// <returns>True on success.</returns>
    public abstract bool ImportMaterial(String materialFileName, bool overwriteExisting, out Guid materialId);

    /// <summary>
    /// Opens the modal material browser.
    /// </summary>
    /// <param name="parent">The parent dialog window or Rhino main window.</param>
    /// <param name="materialName">Out: The name of the selected material, if a material was selected.</param>
    /// <param name="materialId">Out: The material id of the selected material id, if a material was selected.</param>
    /// <returns>True if a material was selected and the dialog OK'ed.</returns>
    public abstract bool ModalMaterialBrowser(System.Windows.Forms.IWin32Window parent, out String materialName, out Guid materialId);

    /// <summary>
    /// Gets the mapping type of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, object and pick points are supported)</param>
    /// <param name="mappingType">Out, mapping type of the object.</param>
    /// <returns>True on success</returns>
    public abstract bool GetMappingType(Guid objectId, out MaterialMappingType mappingType);

    /// <summary>
    /// Sets the mapping type of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="mappingType">The new mapping type</param>
    /// <returns>True on success</returns>
    public abstract bool SetMappingType(Guid objectId, MaterialMappingType mappingType);

    /// <summary>
    /// Gets the mapping x-axis unit of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="axis">Out, mapping axis of the object.</param>
    /// <returns>True on success</returns>
    public abstract bool GetMappingXAxis(Guid objectId, out Point3D axis);

    /// <summary>
    /// Sets the mapping x-axis unit of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="axis">The new axis point</param>
    /// <returns>True on success</returns>
    public bool SetMappingXAxis(Guid objectId, Point3D axis)
    {
      // Convenience overload; it only unpacks the point, so implementers supply the behaviour
      // through the three-double overload.
      return SetMappingXAxis(objectId, axis.X, axis.Y, axis.Z);
    }
    
    /// <summary>
    /// Sets the mapping x-axis unit of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="x">The new axis point x coordinate</param>
    /// <param name="y">The new axis point y coordinate</param>
    /// <param name="z">The new axis point z coordinate</param>
    /// <returns>True on success</returns>
    public abstract bool SetMappingXAxis(Guid objectId, double x, double y, double z);

    /// <summary>
    /// Gets the mapping z-axis unit of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="axis">Out, Mapping axis of the object.</param>
    /// <returns>True on success</returns>
    public abstract bool GetMappingZAxis(Guid objectId, out Point3D axis);

    /// <summary>
    /// Sets the mapping z-axis unit of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="axis">The new axis point</param>
    /// <returns>True on success</returns>
    public bool SetMappingZAxis(Guid objectId, Point3D axis)
    {
      // Unpacks the point into the abstract three-double overload, which holds the real behaviour.
      return SetMappingZAxis(objectId, axis.X, axis.Y, axis.Z);
    }

    /// <summary>
    /// Sets the mapping z-axis unit of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="x">The new axis point x coordinate</param>
    /// <param name="y">The new axis point y coordinate</param>
    /// <param name="z">The new axis point z coordinate</param>
    /// <returns>True on success</returns>
    public abstract bool SetMappingZAxis(Guid objectId, double x, double y, double z);

    /// <summary>
    /// Gets the origin point of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="origin">Out, Mapping origin of the object.</param>
    /// <returns>True on success</returns>
    public abstract bool GetMappingOrigin(Guid objectId, out Point3D origin);

    /// <summary>
    /// Sets the origin point of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="origin">The new origin point</param>
    /// <returns>True on success</returns>
    public bool SetMappingOrigin(Guid objectId, Point3D origin)
    {
      // Unpacks the point into the abstract three-double overload, which holds the real behaviour.
      return SetMappingOrigin(objectId, origin.X, origin.Y, origin.Z);
    }

    /// <summary>
    /// Sets the origin point of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="x">The new origin point x coordinate</param>
    /// <param name="y">The new origin point y coordinate</param>
    /// <param name="z">The new origin point z coordinate</param>
    /// <returns>True on success</returns>
    public abstract bool SetMappingOrigin(Guid objectId, double x, double y, double z);

    /// <summary>
    /// Gets the uv mapping scale of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="scaleX">Out, Mapping scale x coordinate of the object.</param>
    /// <param name="scaleY">Out, Mapping scale y coordinate of the object.</param>
    /// <param name="scaleZ">Out, Mapping scale z coordinate of the object.</param>
    /// <returns>True on success</returns>
    public abstract bool GetMappingScale(Guid objectId, out float scaleX, out float scaleY, out float scaleZ);

    /// <summary>
    /// Sets the uv mapping scale of an object.
    /// </summary>
    /// <param name="objectId">The id of the object (currently, only object and pick points are supported)</param>
    /// <param name="xScale">UV mapping x-axis scale</param>
    /// <param name="yScale">UV mapping y-axis scale</param>
    /// <param name="zScale">UV mapping z-axis scale</param>
    /// <returns>True on success</returns>
    public abstract bool SetMappingScale(Guid objectId, float xScale, float yScale, float zScale);

    #region Flamingo 2 Plants

    /// <summary>
    /// Opens the modal Flamingo2™ plant browser dialog.
    /// </summary>
    /// <param name="parent">The parent window</param>
    /// <param name="library">In, ref;  Initial library; Out, ref name of the library browsed to</param>
    /// <param name="folder">In, ref; Initial folder, Out, ref name of the folder browsed to</param>
    /// <param name="plant">In, ref; Initial plant; Out, ref name of the plant that was selected or double-clicked</param>
    /// <returns>True if a plant other than groundcover was selected and the dialog OK'ed.</returns>
    public abstract bool ModalFlamingo2PlantBrowser(System.Windows.Forms.IWin32Window parent, ref string library, ref string folder, ref string plant);

    /// <summary>
    /// (Deprecated)
    /// Gets the bounding box wireframe for a Flamingo 2 legacy plant.
    /// </summary>
    /// <param name="library">The name of the plant library</param>
    /// <param name="folder">The name of the sub folder within the plant library</param>
    /// <param name="plant">The name of the plant</param>
    /// <returns>An array of lines, or null on error</returns>
    public abstract Line3D[] GetFlamingo2PlantWireframe(string library, string folder, string plant);
    #endregion

    #region Flamingo nXt Plants

    /// <summary>
    /// Modally opens a dialog for choosing a plant file.
    /// </summary>
    /// <param name="parent">The parent window.</param>
    /// <param name="plantFile">In, ref; the initial path and filename; Out, the selected filename</param>
    /// <returns>True if a file was chosen.</returns>
    public abstract bool GetPlantFileName(System.Windows.Forms.IWin32Window parent, ref string plantFile);

    /// <summary>
    /// Returns a lightweight point cloud representing the plant selected.
    /// </summary>
    /// <param name="plantFile">Th name of a plant file</param>
    /// <returns>An array of Point3D points, or null if the file is not valid</returns>
    public abstract Point3D[] GetPlantPointCloud(string plantFile);

    /// <summary>
    /// Tags a Rhino object as a plant.
    /// </summary>
    /// <param name="objectId">id of the object</param>
    /// <param name="plant">Plant data</param>
    /// <returns>True on success.</returns>
    public abstract bool TagObjectAsPlant(Guid objectId, Plant plant);

    /// <summary>
    /// Removes plant tagging from an object.
    /// </summary>
    /// <param name="objectId">id of the object</param>
    /// <returns>True on success.</returns>
    public abstract bool UnTagObjectAsPlant(Guid objectId);

    /// <summary>
    /// Returns plant data from an object.
    /// </summary>
    /// <param name="objectId">id of the object</param>
    /// <returns>Plant data or null on error.</returns>
    public abstract Plant PlantFromObject(Guid objectId);

    /// <summary>
    /// Replaces the plant definition of an object with the given XML text; the return value reports
    /// success.
    /// </summary>
    public abstract bool ModifyPlantObject(Guid objectId, string plantDefinitionXml);

    /// <summary>
    /// Sets the growth season of the plant.
    /// </summary>
    /// <param name="objectId">id of the object.</param>
    /// <param name="season">season</param>
    /// <returns>True on success.</returns>
    public abstract bool SetPlantSeason(Guid objectId, PlantSeason season);
    /// <summary>
    /// Plant.IsGroundcover routes through this, so it may be called with a null file name when a
    /// Plant has none set.
    /// </summary>
    public abstract bool PlantFileNameIsGroundcover(String fileName);
    #endregion

    #region Sun
    /// <summary>
    /// Returns the current sun settings as a Sun record.
    /// </summary>
    public abstract Sun GetSun();
    /// <summary>
    /// Applies a Sun record; its values have already been clamped by the Sun property setters.
    /// </summary>
    public abstract bool SetSun(Sun sun);
    /// <summary>
    /// Determines if the sun is on.
    /// </summary>
    /// <returns>True if the sun is on.</returns>
    public abstract bool IsSunOn();
    /// <summary>
    /// Sets the sun on if value is true, and off if false.
    /// </summary>
    /// <param name="on">True to turn the sun on.</param>
    public abstract void SetIsSunOn(bool on);

    /// <summary>
    /// Imports an .lfs lighting scheme file.
    /// </summary>
    /// <param name="fileName">Path to the lighting scheme file</param>
    /// <returns>True on success</returns>
    public abstract bool ImportLightingScheme(string fileName);
    /// <summary>
    /// Exports the current lighting scheme to an .lfs lighting scheme file.
    /// </summary>
    /// <param name="fileName">Path at which to place the new file.</param>
    /// <returns>True on success</returns>
    public abstract bool ExportLightingScheme(string fileName);
    #endregion

    /// <summary>
    /// Resolves a file name to a path; returns a string rather than a success flag.
    /// </summary>
    public abstract string FindFile(string fileName);

    /// <summary>
    /// Shows disabled and enabled conduits in Rhino.
    /// </summary>
    public abstract bool DisplayConduitEnabled { get; set; }

    #region Render Resolution

    /// <summary>
    /// Gets the render resolution type (pixels, image size or viewport resolution).
    /// </summary>
    public abstract RenderResolutionMode RenderResolutionType { get; set; }

    /// <summary>
    /// Gets the render resolution units (pixel, inches, or millimeters)
    /// </summary>
    public abstract RenderResolutionUnitMode RenderResolutionUnits { get; set; }

    /// <summary>
    /// Gets the render resolution dpi option (custom, normal, high or draft).
    /// </summary>
    public abstract RenderResolutionDpiMode RenderResolutionDpiMode { get; set; }

    /// <summary>
    /// Gets the render resolution dpi.
    /// </summary>
    public abstract double RenderResolutionDpi { get; }

    /// <summary>
    /// Gets or sets the render resolution custom dpi.
    /// </summary>
    public abstract double RenderResolutionCusomtDpi { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to lock the aspect ratio of the render resolution.
    /// </summary>
    public abstract bool RenderResolutionLockAspectRatio { get; set; }

    /// <summary>
    /// Gets or sets the render resolution's total number of pixels.
    /// </summary>
    public abstract int RenderResolutionTotalPixels { get; set; }

    /// <summary>
    /// Gets the render resolution size.
    /// </summary>
    public abstract System.Drawing.Size RenderResolution { get; }

    #endregion
  }
}
