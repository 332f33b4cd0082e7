/*
 * Builds a plant from either a plant file or a legacy library entry, turns it into preview
 * geometry with FlamingoNXtPlantGen, and can add that geometry to the active Rhino document with
 * user data that describes how to rebuild it. Each CreatePlant or CreateLegacyPlant call first
 * disposes the plant and generator kept from the previous call, so an instance holds at most one
 * plant and its properties describe the latest attempt. CreateRhinoPlantObject reads that kept
 * state, so it is only useful after a successful create. It adds a mesh or a point cloud, or
 * replaces ReplaceObject when that is set. ThumbNail reads the current plant definition through a
 * temporary image file.
 */
using System;
using System.Windows.Forms;
using TallaVel;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Owns m_ArPlant and m_PlantGen and disposes them when the next create call starts, so a
    /// caller must not keep using a returned plant across calls; a non-null ReplaceObject is never
    /// cleared here and affects every later CreateRhinoPlantObject call.
    /// </summary>
    class FlamingoNXtCreatePlant
    {
        // Support replace

        public MRhinoObjRef ReplaceObject;

        /// <summary>
        /// The full overload turns the null and -1 arguments into the origin, the world x-axis, a
        /// world z-axis normal and a random seed.
        /// </summary>
        public TallaVel.MArPlant CreatePlant(string sFileName, bool bCreateRhinoObject)
        {
            return CreatePlant(sFileName, null, null, null, -1, bCreateRhinoObject);
        }

        /// <summary>
        /// The full overload turns the null and -1 arguments into the origin, the world x-axis, a
        /// world z-axis normal and a random seed.
        /// </summary>
        public TallaVel.MArPlant CreateLegacyPlant(string sLib, string sPath, string sName, bool bCreateRhinoObject)
        {
            return CreateLegacyPlant(sLib, sPath, sName, null, null, null, -1, bCreateRhinoObject);
        }

        /// <summary>
        /// Returns the new plant, or null when sLib or sName is empty, when generation yields
        /// neither a mesh nor a point cloud, or when an exception is caught; the previous plant is
        /// disposed in every case.
        /// </summary>
        public TallaVel.MArPlant CreateLegacyPlant(string sLib, string sPath, string sName, IOn3dPoint ptLocation, IOn3dVector vXaxis, IOn3dVector vNormal, int iSeed, bool bCreateRhinoObject)
        {
            // The legacy fields are recorded before anything can fail, so LegacyPlantCreated and
            // the legacy name properties reflect this request even when it returns null.
            m_bLegacyPlantCreated = true;
            m_sPlantName = null;
            m_sPlantLegacyLib = sLib;
            m_sPlantLegacyPath = sPath;
            m_sPlantLegacyName = sName;
            if (null != m_ArPlant)
            {
                m_ArPlant.Dispose();
            }
            m_ArPlant = null;
            if (null != m_PlantGen)
            {
                m_PlantGen.Dispose();
            }
            m_PlantGen = null;

            if (null == ptLocation)
            {
                ptLocation = OnUtil.On_origin;
            }
            if (null == vXaxis)
            {
                vXaxis = OnUtil.On_xaxis;
            }
            if (null == vNormal)
            {
                vNormal = OnUtil.On_zaxis;
            }

            // A zero or negative seed means pick one. The seed is not given to the plant here; it
            // only travels to CreateRhinoPlantObject, which stores it in the user data.
            if (iSeed <= 0)
            {
                Random r = new Random();
                iSeed = r.Next();
            }

            try
            {
                if ((false == string.IsNullOrEmpty(sLib)) && (false == string.IsNullOrEmpty(sName)))
                {
                    MArPlant pPlant = new MArPlant();
                    if (null != pPlant)
                    {
                        string retLib = string.Empty;
                        string retName = string.Empty;
                        // Only sLib and sName are checked above, so sPath may be null or empty
                        // when the three are combined into the plant's Lib and Name.
                        Util.ComputeLegacyLibAndName(sLib, sPath, sName, out retLib, out retName);
                        pPlant.Lib = retLib;
                        pPlant.Name = retName;

                        // location
                        On3dPoint ptLocal = new On3dPoint(ptLocation);
                        // Adjust plant with the transformation from flamingo model scale to rhino model scale
                        CFlamingoNXtArDoc doc = Util.ActiveDoc();
                        // Only the plant's own location is moved by the Flamingo model transform;
                        // ptLocation stays in Rhino coordinates and is what CreateRhinoPlantObject
                        // later stores.
                        if (null != doc)
                        {
                            OnXform xform = new OnXform();
                            if (doc.GetFlamingoModelTransform(ref xform))
                            {
                                ptLocal.Transform(xform);
                            }
                        }
                        pPlant.Location = Util.ArNxt3fPointFromOn3dPoint(ptLocal);

                        // xaxis, abort normal
                        pPlant.SetAxes(Util.ArNxt3fVectorFromOn3dVector(vNormal), Util.ArNxt3fVectorFromOn3dVector(vXaxis));

                        // Generate plant
                        FlamingoNXtPlantGen pPlantGen = new FlamingoNXtPlantGen();

                        // The prompt and wait cursor are set only around wireframe generation and
                        // are restored right after EndLegacyPlant.
                        RhUtil.RhinoApp().SetCommandPrompt(Localization.LocalizeString("Generating plant mesh", 1254));
                        RhUtil.RhinoApp().Wait(0);
                        Cursor cursor = Cursor.Current;
                        Cursor.Current = Cursors.WaitCursor;

                        // Order matters: BeginLegacyPlant picks mesh or point-cloud output and the
                        // scale, GenLegacyWireframe hands each segment to GenerateLegacyWireframe
                        // with pPlantGen as data, and EndLegacyPlant drops an empty result.
                        pPlantGen.BeginLegacyPlant();
                        pPlant.GenLegacyWireframe(GenerateLegacyWireframe, pPlantGen);
                        pPlantGen.EndLegacyPlant();

                        Cursor.Current = cursor;
                        RhUtil.RhinoApp().SetCommandPrompt(null);

                        // if no mesh created then plant not created
                        if ((null != pPlantGen.PlantOnMesh) || (null != pPlantGen.PointCloud))
                        {
                            // Plant and generator are kept only when EndLegacyPlant left a mesh or
                            // a point cloud; otherwise both fields stay null and null is returned.
                            m_ArPlant = pPlant;
                            m_PlantGen = pPlantGen;

                            if (bCreateRhinoObject)
                            {
                                CreateRhinoPlantObject(ptLocation, vXaxis, vNormal, iSeed);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo create plant general exception", 1102));
            }

            return m_ArPlant;
        }

        /// <summary>
        /// Callback for GenLegacyWireframe that forwards one segment to the generator passed as
        /// data, returning 1 whether or not data was a FlamingoNXtPlantGen.
        /// </summary>
        private int GenerateLegacyWireframe(object data, ArNxt3fPoint ptStart, ArNxt3fPoint ptEnd)
        {
            FlamingoNXtPlantGen pPlantGen = data as FlamingoNXtPlantGen;
            if (null != pPlantGen)
            {
                pPlantGen.MeshLegacyLine(ptStart, ptEnd);
            }

            return 1;
        }

        /// <summary>
        /// Returns the loaded plant, or null when sFileName is empty, when Init does not return a
        /// positive value, when generation yields nothing, or when an exception is caught.
        /// </summary>
        public TallaVel.MArPlant CreatePlant(string sFileName, IOn3dPoint ptLocation, IOn3dVector vXaxis, IOn3dVector vNormal, int iSeed, bool bCreateRhinoObject)
        {
            // Clearing the legacy fields makes user data written later record this as a file-based
            // plant.
            m_bLegacyPlantCreated = false;
            m_sPlantName = null;
            m_sPlantLegacyLib = null;
            m_sPlantLegacyPath = null;
            m_sPlantLegacyName = null;
            if (null != m_ArPlant)
            {
                m_ArPlant.Dispose();
            }
            m_ArPlant = null;
            if (null != m_PlantGen)
            {
                m_PlantGen.Dispose();
            }
            m_PlantGen = null;

            if (null == ptLocation)
            {
                ptLocation = OnUtil.On_origin;
            }
            if (null == vXaxis)
            {
                vXaxis = OnUtil.On_xaxis;
            }
            if (null == vNormal)
            {
                vNormal = OnUtil.On_zaxis;
            }

            if (iSeed <= 0)
            {
                Random r = new Random();
                iSeed = r.Next();
            }

            try
            {
                // Create plant
                if (false == string.IsNullOrEmpty(sFileName))
                {
                    MArPlant pPlant = new MArPlant();
                    if (null != pPlant)
                    {
                        // location
                        On3dPoint ptLocal = new On3dPoint(ptLocation);
                        // Adjust plant with the transformation from flamingo model scale to rhino model scale
                        CFlamingoNXtArDoc doc = Util.ActiveDoc();
                        if (null != doc)
                        {
                            OnXform xform = new OnXform();
                            if (doc.GetFlamingoModelTransform(ref xform))
                            {
                                ptLocal.Transform(xform);
                            }
                        }
                        pPlant.Location = Util.ArNxt3fPointFromOn3dPoint(ptLocal);

                        // xaxis, abort normal
                        pPlant.SetAxes(Util.ArNxt3fVectorFromOn3dVector(vNormal), Util.ArNxt3fVectorFromOn3dVector(vXaxis));

                        // PlantName is set only when Init returns a positive value, so a failed
                        // load leaves it null.
                        if (pPlant.Init(sFileName) > 0) // load it
                        {
                            m_sPlantName = sFileName;

                            // Generate plant
                            FlamingoNXtPlantGen pPlantGen = new FlamingoNXtPlantGen();

                            RhUtil.RhinoApp().SetCommandPrompt(Localization.LocalizeString("Generating plant mesh", 710));
                            RhUtil.RhinoApp().Wait(0);
                            Cursor cursor = Cursor.Current;
                            Cursor.Current = Cursors.WaitCursor;

                            // Success is judged afterwards only by whether PlantOnMesh or
                            // PointCloud is non-null.
                            pPlantGen.Generate(pPlant, pPlant.PlantDef);

                            Cursor.Current = cursor;
                            RhUtil.RhinoApp().SetCommandPrompt(null);

                            // if no mesh created then plant not created
                            if ((null != pPlantGen.PlantOnMesh) || (null != pPlantGen.PointCloud))
                            {
                                m_ArPlant = pPlant;
                                m_PlantGen = pPlantGen;

                                if (bCreateRhinoObject)
                                {
                                    CreateRhinoPlantObject(ptLocation, vXaxis, vNormal, iSeed);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo create plant general exception", 711));
            }

            return m_ArPlant;
        }

        /// <summary>
        /// Uses default axes and a random seed, and relies on a plant already created by this
        /// instance.
        /// </summary>
        public IRhinoObject CreateRhinoPlantObject(IOn3dPoint ptLocation)
        {
            return CreateRhinoPlantObject(ptLocation, null, null, -1);
        }

        /// <summary>
        /// Returns the added or replacing Rhino object, or null when there is no valid mesh and no
        /// point cloud, no active document, or the add or replace fails; a valid mesh wins, and the
        /// point cloud is used only without one.
        /// </summary>
        public IRhinoObject CreateRhinoPlantObject(IOn3dPoint ptLocation, IOn3dVector vXaxis, IOn3dVector vNormal, int iSeed)
        {
            if (null == ptLocation)
            {
                ptLocation = OnUtil.On_origin;
            }
            if (null == vXaxis)
            {
                vXaxis = OnUtil.On_xaxis;
            }
            if (null == vNormal)
            {
                vNormal = OnUtil.On_zaxis;
            }
            if (iSeed <= 0)
            {
                Random r = new Random();
                iSeed = r.Next();
            }

            IRhinoObject rhinoObject = null;

            bool bMesh = ((null != PlantGen) && (null != PlantGen.PlantOnMesh) && (PlantGen.PlantOnMesh.IsValid()));
            // Should we generate a PointCloud instead of a real preview mesh?
            On3dPointArray points = ((false == bMesh) && (null != PlantGen)) ? PlantGen.PrunedPointCloud : null;
            // PrunedPointCloud builds a new thinned array on each read, so this method owns points
            // and disposes it below.
            bool bPointCloud = (null != points);
            if (bMesh || bPointCloud)
            {
                MRhinoDoc pDoc = RhUtil.RhinoApp().ActiveDoc();
                if (null != pDoc)
                {
                    // With ReplaceObject unset the geometry becomes a new object; otherwise the
                    // referenced object is replaced.
                    if (null == ReplaceObject)
                    {
                        // Add in a normal fasion
                        if (bMesh)
                        {
                            rhinoObject = pDoc.AddMeshObject(PlantGen.PlantOnMesh);
                        }
                        else
                        {
                            rhinoObject = pDoc.AddPointCloudObject(points);
                        }
                    }
                    else
                    {
                        if (bMesh)
                        {
                            // Replace plant
                            rhinoObject = pDoc.ReplaceObject(ReplaceObject, PlantGen.PlantOnMesh);
                        }
                        else
                        {
                            // Replace plant with a PointCloud object and look up the result by the id of the replaced object
                            MRhinoPointCloudObject newObject = new MRhinoPointCloudObject(points);
                            // The id is read before the replace because the lookup afterwards uses
                            // it; rhinoObject stays null if the replace returns false.
                            Guid objId = ReplaceObject.ObjectUuid();
                            if (pDoc.ReplaceObject(ReplaceObject, newObject))
                            {
                                rhinoObject = pDoc.LookupObject(objId);
                            }
                            newObject.Dispose();
                        }
                    }

                    // Points are no longer needed
                    if (null != points)
                    {
                        points.Dispose();
                        points = null;
                    }

                    if (null != rhinoObject)
                    {
                        // The user data records what is needed to rebuild the plant: file name or
                        // legacy entry, checksum, location, axes and seed.
                        CFlamingoNXtPlantOnUserData onUserData = new CFlamingoNXtPlantOnUserData();

                        onUserData.m_PlantFileName = PlantName;
                        onUserData.m_sPlantLegacyLib = PlantLegacyLib;
                        onUserData.m_sPlantLegacyPath = PlantLegacyPath;
                        onUserData.m_sPlantLegacyName = PlantLegacyName;
                        onUserData.m_OnCheckSum = new OnCheckSum();

                        // Legacy plants have a null PlantName, so they get no file checksum and no
                        // definition snapshot.
                        if (false == string.IsNullOrEmpty(onUserData.m_PlantFileName))
                        {
                            onUserData.m_OnCheckSum.SetFileCheckSum(onUserData.m_PlantFileName);
                            // To know if .pla has been updated since plant was inserted, store a snapshot of plant definition
                            MArXmlWriter pWriter = new MArXmlWriter();
                            // The snapshot is kept only when the writer's Init and the
                            // definition's Write both return positive values.
                            if ((null != pWriter) && (0 < pWriter.Init("")) && (0 < Plant.PlantDef.Write(pWriter)))
                            {
                                onUserData.m_PlantDefinition = pWriter.CloseToByteArray();
                            }
                        }

                        // Attributes necessary to re-create plant so we can write them out to 3dm
                        onUserData.m_Location.Set(ptLocation);
                        onUserData.m_Xaxis.Set(vXaxis.x, vXaxis.y, vXaxis.z);
                        onUserData.m_Normal.Set(vNormal.x, vNormal.y, vNormal.z);
                        // The seed chosen for this call, given or random, is kept only through
                        // this field.
                        onUserData.m_Seed = iSeed;

                        // Attach user data.. this way user data can persist when saved as .3dm and re-loaded again at
                        // another point in time and the plant object can still be re-created
                        FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.AttachAttributeUserData(rhinoObject, onUserData);
                        // Only the latest object's id is kept, so each call overwrites the id from
                        // the one before.
                        m_GuidMRhinoMeshObject = rhinoObject.ModelObjectId();

                        // There is a new mesh
                        CFlamingoNXtArDoc pDoc2 = Util.ActiveDoc();
                        if (null != pDoc2)
                        {
                            // The render-mesh flag is set only when a Flamingo document is active.
                            pDoc2.ModifiedFlags.m_bRenderMeshAdded = true;
                        }

                        pDoc.Redraw();
                    }
                }
            }

            return rhinoObject;
        }

        /// <summary>
        /// Returns a copy of the definition's thumbnail, or null when there is no plant, no
        /// definition, no thumbnail, or an error is reported.
        /// </summary>
        public System.Drawing.Bitmap ThumbNail
        {
            get
            {
                System.Drawing.Bitmap pBitmap = null;

                try
                {
                    if (null != Plant)
                    {
                        MArPlantDef pPlantDef = Plant.PlantDef;
                        if (null != pPlantDef)
                        {
                            string sFile = ThumbnailIamgeToTempFile(pPlantDef);
                            if ((null != sFile) && (0 < sFile.Length))
                            {
                                // May only do this for Bitmap so far...
                                System.Drawing.Bitmap pImage = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromFile(sFile);
                                if (null != pImage)
                                {
                                    // Bitmap.FromFile keeps the file open until the image is
                                    // disposed, so a copy is taken and the original disposed
                                    // before the temporary file is deleted.
                                    pBitmap = new System.Drawing.Bitmap(pImage);
                                    pImage.Dispose();
                                }

                                System.IO.File.Delete(sFile);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo plant generate thumbnail general exception", 712));
                }

                return pBitmap;
            }
        }

        /// <summary>
        /// Writes the definition's thumbnail to a new temporary .jpg and returns its path, or null
        /// when there is no thumbnail or writing fails; the caller deletes the returned file.
        /// </summary>
        protected string ThumbnailIamgeToTempFile(MArPlantDef def)
        {
            string sRet = null;

            if (null != def)
            {
                // Check if image exists
                int iLen = 0;
                // Called only to learn the image length; a length of 0 means there is no
                // thumbnail.
                def.Thumbnail(ref iLen);
                if (iLen > 0)
                {
                    // GetTempFileName creates an empty file with a unique name; appending .jpg
                    // gives a distinct path for the image, and the empty base file is deleted
                    // below either way.
                    string sBase = System.IO.Path.GetTempFileName();
                    if ((null != sBase) && (0 < sBase.Length))
                    {
                        string sFile = sBase + ".jpg";

                        try
                        {
                            if (def.ThumbnailToFile(sFile))
                            {
                                sRet = sFile;
                            }
                            else
                            {
                                // A failed write may leave a partial file, so it is removed and
                                // null is returned.
                                if (System.IO.File.Exists(sFile))
                                {
                                    System.IO.File.Delete(sFile);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo plant thumbnail image to temp file general exception", 713));
                        }

                        // Delete temp file used to create temp file
                        try
                        {
                            if (System.IO.File.Exists(sBase))
                            {
                                System.IO.File.Delete(sBase);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Util.PrintExceptionMessage(ex, string.Format(Localization.LocalizeString("Flamingo plant thumbnail error deleting temp file \"{0}\" general exception", 714), sBase));
                        }
                    }
                }
            }

            return sRet;
        }

        /// <summary>
        /// True after any CreateLegacyPlant call, even one that failed, and false after
        /// CreatePlant.
        /// </summary>
        public bool LegacyPlantCreated
        {
            get
            {
                return m_bLegacyPlantCreated;
            }
        }

        /// <summary>
        /// Set only after a successful file load; null for legacy plants and failed loads.
        /// </summary>
        public string PlantName
        {
            get
            {
                return m_sPlantName;
            }
        }

        public string PlantLegacyLib
        {
            get
            {
                return m_sPlantLegacyLib;
            }
        }

        public string PlantLegacyPath
        {
            get
            {
                return m_sPlantLegacyPath;
            }
        }

        public string PlantLegacyName
        {
            get
            {
                return m_sPlantLegacyName;
            }
        }

        /// <summary>
        /// Null until a create call succeeds, and null again after any create call that fails.
        /// </summary>
        public MArPlant Plant
        {
            get
            {
                return m_ArPlant;
            }
        }

        public FlamingoNXtPlantGen PlantGen
        {
            get
            {
                return m_PlantGen;
            }
        }

        /// <summary>
        /// Guid.Empty until CreateRhinoPlantObject attaches user data to an object; create calls do
        /// not reset it.
        /// </summary>
        public Guid RhinoMeshObject
        {
            get
            {
                return m_GuidMRhinoMeshObject;
            }
        }

        protected string m_sPlantName;   //< Name of .PLA file

        /// <summary>
        /// Legacy entry from the last CreateLegacyPlant call, even if it failed; all three are null
        /// after CreatePlant.
        /// </summary>
        protected string m_sPlantLegacyLib = null;
        protected string m_sPlantLegacyPath = null;
        protected string m_sPlantLegacyName = null;

        /// <summary>
        /// Owned by this instance and disposed when the next create call starts.
        /// </summary>
        protected MArPlant m_ArPlant;
        protected FlamingoNXtPlantGen m_PlantGen;

        protected Guid m_GuidMRhinoMeshObject = Guid.Empty;

        protected bool m_bLegacyPlantCreated = false;
    }
}
