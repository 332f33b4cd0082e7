/*
 * Builds preview geometry for a plant, and keeps the plant's placement and settings as object user
 * data that can be turned into native plant objects for rendering. PlantPreview fills a Rhino mesh
 * and a point list in one of two ways. Legacy plants use a wireframe generator that calls back
 * once per line segment. Other plants use a PlantGeneration, whose native callbacks reach its
 * events through a static dictionary keyed by runtime id. Every point is scaled from meters to
 * model units when a scale is needed. PlantUserData reads and writes all its values in its
 * FlamingoDictionary; NewPlantFromUserData and then ToPlant build a Plant placed in meters.
 * PlantDefinition, PlantMesh and PlantGeneration wrap native objects through pointer calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Flamingo.Geometry
{
    /// <summary>
    /// Used to give the plug-in, 'Plant RhObject Class', the ability to preview a plant.
    /// </summary>
    public sealed class PlantPreview : IDisposable
    {
        /// <summary>
        /// Private, so instances come only from CreateFrom. PointList starts empty and Mesh starts
        /// null until a generation callback creates it.
        /// </summary>
        PlantPreview(bool useTransform, Transform metersToModelTransform, bool generateMesh)
        {
            GenerateMesh = generateMesh;
            UseTransform = useTransform;
            MetersToModelTransform = metersToModelTransform;
            PointList = new List<Point3d>();
        }

        /// <summary>
        /// The finalizer runs the same cleanup as Dispose. A second call finds Mesh already null
        /// and only clears an already empty list.
        /// </summary>
        ~PlantPreview()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the Rhino mesh and empties PointList. The object can still be read afterwards
        /// but holds no geometry.
        /// </summary>
        public void Dispose()
        {
            if (Mesh != null)
            {
                Mesh.Dispose();
                Mesh = null;
            }
            PointList.Clear();
        }

        public static PlantPreview CreateFrom(Plant plant, Rhino.RhinoDoc doc, bool generateMesh)
        {
            return CreateFrom(plant, FlamingoDoc.FromRhinoDoc(doc), generateMesh);
        }

        public static PlantPreview CreateFrom(Plant plant, FlamingoDoc doc, bool generateMesh)
        {
            // Takes the factor from meters to model units. Only an exact 1.0 skips the transform;
            // any other value, such as 1000, would map a point at (1,2,3) to (1000,2000,3000).
            var scale = doc.GetRhinoDocScale(false);
            var useTransform = !scale.Equals(1.0);
            var xform = Transform.Identity;
            if (useTransform)
            {
                // A uniform scale about the world origin, so directions are kept and only lengths
                // change.
                xform = Transform.Scale(Plane.WorldXY, scale, scale, scale);
            }
            return CreateFrom(plant, useTransform, xform, generateMesh);
        }

        /// <summary>
        /// Returns null instead of an empty preview when Generate produced nothing. The half-built
        /// instance is disposed first, so callers must check for null.
        /// </summary>
        public static PlantPreview CreateFrom(Plant plant, bool useTransform, Transform metersToModelTransform, bool generateMesh)
        {
            var preview = new PlantPreview(useTransform, metersToModelTransform, generateMesh);
            if (preview.Generate(plant))
            {
                return preview;
            }
            preview.Dispose();
            return null;
        }

        /// <summary>
        /// The legacy branch clears old geometry itself because the wireframe generator raises no
        /// begin-plant event. In the other branch, plantGen_OnBeginPlant does that reset.
        /// </summary>
        bool Generate(Plant plant)
        {
            bool success;
            if (plant.IsLegacyPlant)
            {
                if (Mesh != null)
                {
                    Mesh.Dispose();
                    Mesh = null;
                }
                PointList.Clear();

                // GenerateLegacyWireframeCallback is called for each segment. It reads this
                // instance's fields directly, so no user data pointer is passed.
                success = plant.GenerateLegacyWireframe(GenerateLegacyWireframeCallback, IntPtr.Zero);
            }
            else
            {
                // The generator is disposed as soon as this one Generate call returns, so its
                // events fire only during that call.
                using (var gen = new PlantGeneration())
                {
                    gen.OnBeginPlant += plantGen_OnBeginPlant;
                    gen.OnBeginBlock += plantGen_OnBeginBlock;
                    gen.OnEndBlock += plantGen_OnEndBlock;
                    gen.OnMesh += plantGen_OnMesh;
                    success = gen.Generate(plant);
                }
            }

            // Success is a successful generation that built a mesh, or any collected point
            // whatever the generator returned. For example, a legacy run that returns false after
            // adding 5 points still counts as success. When GenerateMesh is false, Mesh stays null
            // and only PointList decides the result.
            return (success && Mesh != null) || PointList.Count > 0;
        }

        /// <summary>
        /// Turns each wireframe segment into a thin triangle so lines can be shown as a mesh. It
        /// also adds the segment's points to PointList.
        /// </summary>
        int GenerateLegacyWireframeCallback(IntPtr userData, ref Point3f startPoint, ref Point3f endPoint)
        {
            // The mesh is created on the first segment, and only when GenerateMesh is set.
            if (Mesh == null && GenerateMesh)
            {
                Mesh = new Mesh();
            }

            // Point3f is a struct, so these are copies; transforming them leaves the generator's
            // ref arguments unchanged.
            var p0 = startPoint;
            var p1 = endPoint;

            if (UseTransform)
            {
                p0.Transform(MetersToModelTransform);
                p1.Transform(MetersToModelTransform);
            }

            if (Mesh != null)
            {
                // normal is the segment's direction and sideLen its length, measured after any
                // transform.
                var normal = p1 - p0;
                var sideLen = normal.Length;
                normal.Unitize();
                var vert = Vector3f.XAxis;
                // PerpendicularTo replaces vert with a vector perpendicular to normal and reports
                // whether it succeeded. On failure the next world axis is tried.
                if (!vert.PerpendicularTo(normal))
                {
                    vert = Vector3f.YAxis;
                    if (!vert.PerpendicularTo(normal))
                    {
                        vert = Vector3f.ZAxis;
                        vert.PerpendicularTo(normal);
                    }
                }
                vert.Unitize();
                // The third corner sits at the segment midpoint, pushed sideways by 1% of the
                // length. A segment of length 2 puts p2 1 unit along it and 0.02 off it.
                var p2 = p0 + normal * (sideLen / 2.0f) + vert * (sideLen * 0.01f);
                var faceNormal = Vector3f.CrossProduct(vert, normal);
                // Each segment adds exactly three vertices, so the new face uses indices index,
                // index+1 and index+2.
                var index = Mesh.Vertices.Count;

                Mesh.Vertices.Add(p0);
                Mesh.Vertices.Add(p1);
                Mesh.Vertices.Add(p2);
                Mesh.Faces.AddFace(new MeshFace(index, index + 1, index + 2));
                // The cross product of the sideways offset and the segment direction is
                // perpendicular to the triangle's plane.
                Mesh.FaceNormals.AddFaceNormal(faceNormal);
            }

            // Only the first segment adds its start point; later segments add only their end
            // point. Segments A-B then B-C give [A,B,C], while disjoint A-B then C-D give [A,B,D].
            if (PointList.Count < 1)
            {
                PointList.Add(p0);
            }
            PointList.Add(p1);

            // Returns 1 for every segment.
            return 1;
        }

        /// <summary>
        /// Resets the flag, mesh and points when a plant starts, so each generated plant begins
        /// with empty geometry.
        /// </summary>
        void plantGen_OnBeginPlant(object sender, PlantGenerationNotifyEventArgs e)
        {
            BeginBlock = false;
            if (Mesh != null)
            {
                Mesh.Dispose();
                Mesh = null;
            }
            PointList.Clear();
        }

        /// <summary>
        /// Set between begin-block and end-block events. plantGen_OnMesh drops every mesh that
        /// arrives while it is true.
        /// </summary>
        void plantGen_OnBeginBlock(object sender, PlantGenerationNotifyEventArgs e)
        {
            BeginBlock = true;
        }

        void plantGen_OnEndBlock(object sender, PlantGenerationNotifyEventArgs e)
        {
            BeginBlock = false;
        }

        /// <summary>
        /// Appends one emitted native mesh to Mesh and its vertices to PointList. Positions get the
        /// meters-to-model transform, but normals are copied as they are; with the uniform scale
        /// from CreateFrom their directions are unchanged.
        /// </summary>
        void plantGen_OnMesh(object sender, PlantGenerationNotifyEventArgs e)
        {
            if (BeginBlock)
                return;

            if (Mesh == null && GenerateMesh)
            {
                Mesh = new Mesh();
            }
            Point3f point3F = Point3f.Origin;
            Vector3f vector3FNormal = new Vector3f( 0,0,1 );
            float u = 0;
            float v = 0;
            // The vertex count before this mesh, used to shift its face indices. If Mesh already
            // holds 10 vertices, an incoming face (0,1,2) is stored as (10,11,12).
            var vertCount = Mesh == null ? 0 : Mesh.Vertices.Count;
            for (int index = 0, count = e.Mesh.NumVerts; index < count; ++index)
            {
                e.Mesh.Vert(index, ref point3F, ref vector3FNormal, ref u, ref v);
                if (UseTransform)
                {
                    point3F.Transform(MetersToModelTransform);
                }
                // Unlike the legacy path, every vertex of every mesh goes into PointList, not just
                // segment endpoints.
                if (PointList != null)
                {
                    PointList.Add(point3F);
                }
                if (Mesh != null)
                {
                    Mesh.Vertices.Add(point3F);
                    Mesh.Normals.Add(vector3FNormal);
                }
            }
            if (Mesh != null)
            {
                var u8 = new MeshFace();
                for (int index = 0, count = e.Mesh.NumFaces; index < count; ++index)
                {
                    e.Mesh.Face(index, ref u8);
                    // Offsets are added only when earlier vertices exist; for the first mesh the
                    // native indices are used directly.
                    if (vertCount > 0)
                    { 
                        u8.Set(u8.A + vertCount, u8.B + vertCount, u8.C + vertCount);
                    }
                    Mesh.Faces.AddFace(u8);
                }
            }
        }

        /// <summary>
        /// Thins PointList only when it has more than 100 points and 1 &lt; interval &lt;= Count/2.
        /// It keeps the first and last points and every index that is a multiple of interval. For
        /// 201 points and interval 10 that keeps indices 0,10,...,200, which is 21 points.
        /// Otherwise it returns a full copy.
        /// </summary>
        public Point3d[] PrundedPointList(int interval)
        {
            if (PointList.Count > 100 && interval > 1 && interval <= (PointList.Count / 2))
            { 
                return PointList.Where((t, i) => i == 0 || i == PointList.Count - 1 || i % interval == 0).ToArray();
            }
            return PointList.ToArray();
        }


        /// <summary>
        /// Read only when the first callback decides whether to create Mesh. Changing it after
        /// generation has no effect on the existing preview.
        /// </summary>
        public bool GenerateMesh;
        public readonly bool UseTransform;
        public readonly Transform MetersToModelTransform;
        /// <summary>
        /// Null when GenerateMesh is false or no callback produced geometry.
        /// </summary>
        public Mesh Mesh { get; private set; }
        public List<Point3d> PointList { get; private set; }
        bool BeginBlock { get; set; }
    }

    /// <summary>
    /// Stores every setting in FlamingoDictionary under fixed string keys. Those keys are the
    /// stored form, so renaming a key stops older data from being read.
    /// </summary>
    [FlamingoUserDataName("Flamingo nXt Plant Data")]
    public class PlantUserData : FlamingoUserData
    {
        /// <summary>
        /// Records the file name, location and tag flag, then loads the plant file to cache its
        /// definition as XML. ToPlant falls back to that XML. If the file cannot be loaded,
        /// PlantDefinitionXml keeps its previous value.
        /// </summary>
        public void Initialize(string fileName, Point3d location, bool taggingObject)
        {
            FileName = fileName;
            SetLocation(location);
            IsTaggedObject = taggingObject;

            using (var plant = new Plant())
            {
                if (plant.Initialize(Toolkit.FindFile(fileName)))
                {
                    PlantDefinitionXml = plant.PlantDefinition.ToXmlString(true);
                }

            }
        }

        /// <summary>
        /// Asks the document for the model-to-meters transform and scale, and whether they apply,
        /// then delegates.
        /// </summary>
        public bool AddToRenderDocument(Rhino.DocObjects.RhinoObject rhinoObject, FlamingoDoc doc)
        {
            Transform xform;
            double scale;
            return AddToRenderDocument(rhinoObject, doc, doc.GetFlamingoModelTransform(out xform, out scale), xform, scale);
        }
        /// <summary>
        /// Builds a Plant with ToPlant and generates it. Legacy plants call Generate; others are
        /// scaled and handed to doc.MakePlant. A null from ToPlant gives false, and the using
        /// statement accepts null without disposing anything.
        /// </summary>
        public bool AddToRenderDocument(Rhino.DocObjects.RhinoObject rhinoObject, FlamingoDoc doc, bool useToMetersTransform, Transform toMetersTransform, double toMetersScale)
        {
            using (var plant = ToPlant(rhinoObject, doc, useToMetersTransform, toMetersTransform, toMetersScale))
            {
                if (plant == null)
                {
                    return false;
                }
                bool success;
                if (IsLegacyPlant)
                {
                    success = plant.Generate();
                }
                else
                {
                    // Multiplies the definition's own Scale by the stored and object-transform
                    // scale. A definition scale of 1.0, a stored scale of 1.5 and an object scaled
                    // by 2 give 3.0. A scale of zero or less leaves the definition unchanged.
                    var scale = GetPlantDefinitionScale(rhinoObject);
                    if (scale > 0 && plant.PlantDefinition != null)
                    { 
                        plant.PlantDefinition.Scale = plant.PlantDefinition.Scale * scale;
                    }
                    success = doc.MakePlant(plant, null);
                }
                return success;
            }            
        }


        public Plant AttachGroundCoverToArMesh(Rhino.DocObjects.RhinoObject rhinoObject, FlamingoMesh mesh, FlamingoDoc doc)
        {
            Transform xform;
            double scale;
            return AttachGroundCoverToArMesh(rhinoObject, mesh, doc, doc.GetFlamingoModelTransform(out xform, out scale), xform, scale);
        }
        /// <summary>
        /// Returns null without building anything unless this is a non-legacy ground cover. A
        /// returned Plant has been given to mesh.SetGroundCover and is not disposed here.
        /// </summary>
        public Plant AttachGroundCoverToArMesh(Rhino.DocObjects.RhinoObject rhinoObject, FlamingoMesh mesh, FlamingoDoc doc, bool useToMetersTransform, Transform toMetersTransform, double toMetersScale)
        {
            if (!IsGroundCover)
            {
                return null;
            }
            var plant = ToPlant(rhinoObject, doc, useToMetersTransform, toMetersTransform, toMetersScale);
            if (plant != null)
            {
                mesh.SetGroundCover(plant);
            }
            return plant;
        }

        /// <summary>
        /// Returns null for a null document, because the transform must come from it.
        /// </summary>
        public Plant ToPlant(Rhino.DocObjects.RhinoObject rhinoObject, FlamingoDoc doc)
        {
            if (doc == null)
            {
                return null;
            }
            Transform xform;
            double scale;
            return ToPlant(rhinoObject, doc, doc.GetFlamingoModelTransform(out xform, out scale), xform, scale);
        }

        /// <summary>
        /// Converts this PlantUserData object to an AR Plant object
        /// </summary>
        /// <param name="rhinoObject">This object or one of its parents must hold this user-data parameter</param>
        /// <param name="doc">Plant document</param>
        /// <param name="useToMetersTransform">true if toMetersTransform is to be applied</param>
        /// <param name="toMetersTransform">Transform from model units to meters</param>
        public Plant ToPlant(Rhino.DocObjects.RhinoObject rhinoObject, FlamingoDoc doc, bool useToMetersTransform, Transform toMetersTransform, double toMetersScale)
        {
            // Steps: create the plant and set its placement; return legacy plants as they are;
            // load from FileName unless the definition was edited; if that fails, load the cached
            // XML; if both fail, dispose and return null.
            var plant = NewPlantFromUserData(rhinoObject, doc, useToMetersTransform, toMetersTransform, toMetersScale);
            if (plant == null)
            {
                return null;
            }
            if (plant.IsLegacyPlant)
            {
                return plant;
            }
            var success = false;
            // When the definition was edited, the file is skipped so the edited XML is used
            // instead of the file's original definition.
            if (!PlantDefinitionIsModified)
            {
                success = plant.Initialize(FileName);
            }
            if (!success)
            {
                var plantDef = PlantDefinitionXml;
                if (!string.IsNullOrWhiteSpace(plantDef))
                {
                    success = plant.FromPlantDefinitinXmlString(plantDef);
                }
            }
            if (success)
            {
                return plant;
            }
            plant.Dispose();
            return null;
        }

        public Plant NewPlantFromUserData(Rhino.DocObjects.RhinoObject rhinoObject, FlamingoDoc doc)
        {
            if (doc == null)
            {
                return null;
            }
            Transform xform;
            double scale;
            return NewPlantFromUserData(rhinoObject, doc, doc.GetFlamingoModelTransform(out xform, out scale), xform, scale);
        }
        /// <summary>
        /// Creates the bare Plant and copies placement, seed and axes; only legacy plants also get
        /// library, name, season and legacy tuning. A legacy plant whose LegacyFileName cannot be
        /// found gives null.
        /// </summary>
        public Plant NewPlantFromUserData(Rhino.DocObjects.RhinoObject rhinoObject, FlamingoDoc doc, bool useToMetersTransform, Transform toMetersTransform, double toMetersScale)
        {
            Plant plant = null;
            var isLegacy = IsLegacyPlant;
            if (isLegacy)
            {
                if (!string.IsNullOrWhiteSpace(Toolkit.FindFile(LegacyFileName)))
                {
                    plant = new Plant(doc);
                }
            }
            else
            {
                plant = new Plant(doc);
            }
            if (plant == null)
            {
                return null;
            }
            if (isLegacy)
            {
                string library, name;
                Plant.ComputeLegacyLibAndName(LegacyFileName, LegacyFolder, LegacyName, out library, out name);
                plant.Library = library;
                plant.Name = name;
            }

            // GetLocation already applies the object's transform. The meters transform is applied
            // after it, so the plant is placed in meters.
            var loc = GetLocation(rhinoObject);
            if (useToMetersTransform)
            {
                loc.Transform(toMetersTransform);
            }
            plant.Location = Convert.ToPoint3F(loc);

            // A seed of 0 means none is stored yet. A random seed is drawn and saved, so later
            // calls build the same plant. If Random.Next itself returns 0, the next call draws
            // again.
            if (Seed == 0)
            {
                var rnd = new System.Random(Environment.TickCount);
                Seed = rnd.Next();
            }
            plant.Seed = Seed;
            // Topiary is passed on only for ground-cover plants.
            if (IsGroundCover)
            {
                plant.Topiary = Topiary;
            }
            // The normal and X axis both come with the object's transform applied, so rotating the
            // object rotates the plant.
            plant.SetAxes(Convert.ToVector3F(GetLegacyNormal(rhinoObject)), Convert.ToVector3F(GetLegacyXAxis(rhinoObject)));

            // Non-legacy plants stop here; the settings below are legacy-only.
            if (!isLegacy)
            {
                return plant;
            }
            plant.LegacySeason = UseDocSeason
                ? doc.Properties.Season
                : Season;
            // UnsetFloat marks a diameter that was never set, and such a value is not passed on.
            // The getter already applies the object's scale, and the meters scale is applied here:
            // 0.3 stored, an object scaled by 2 and a toMetersScale of 0.001 give 0.0006.
            if (FlamingoGeometry.UnsetFloat != GetLegacyTrunkDiameter(rhinoObject))
            {
                plant.LegacyTrunkDiameter = (float)(GetLegacyTrunkDiameter(rhinoObject) * (useToMetersTransform ? toMetersScale : 1.0));
            }
            if (FlamingoGeometry.UnsetFloat != LegacyBranchDensity)
            {
                plant.LegacyBranchDensity = LegacyBranchDensity;
            }
            if (FlamingoGeometry.UnsetFloat != LegacyPrune)
            {
                plant.LegacyPrune = LegacyPrune;
            }
            return plant;
        }

        public bool IsLegacyPlant
        {
            // Legacy means FileName is blank while both LegacyFolder and LegacyName are filled.
            // Any FileName makes the plant non-legacy.
            get { return string.IsNullOrWhiteSpace(FileName) && !string.IsNullOrWhiteSpace(LegacyFolder) && !string.IsNullOrWhiteSpace(LegacyName); }
        }
        public bool IsGroundCover
        {
            // Only non-legacy plants can be ground cover, and the file name decides it.
            get { return !IsLegacyPlant && Plant.FileNameIsGroundcover(FileName); }
        }

        public bool PlantDefinitionIsModified
        {
            get { return FlamingoDictionary.GetBool(@"PlantDefinitionIsModified", false); }
            set { FlamingoDictionary.Set(@"PlantDefinitionIsModified", value); }
        }

        public string PlantDefinitionXml
        {
            get { return FlamingoDictionary.GetString(@"PlantDefinitionXML", string.Empty); }
            set { FlamingoDictionary.Set(@"PlantDefinitionXML", value); }
        }

        /// <summary>
        /// Returns the stored scale (default 1) times the length of the world X axis after the
        /// object's transform. An object scaled by 2 doubles it. A transform whose determinant is
        /// not above the small threshold, including any mirror with a negative determinant, leaves
        /// the stored value unchanged.
        /// </summary>
        public float GetPlantDefinitionScale(Rhino.DocObjects.RhinoObject rhinoObject)
        {
            var scale = FlamingoDictionary.GetFloat(@"PlantDefinitionScale", 1.0f);
            Transform xform;
            if (GetUserDataTransform(rhinoObject, out xform) && xform.Determinant > 1.490116119385e-08)
            {
                var pt = Vector3d.XAxis;
                pt.Transform(xform);
                scale = (float)(scale * pt.Length);
            }
            return scale;
        }
        /// <summary>
        /// Stores the raw value; GetPlantDefinitionScale applies the object's transform when it
        /// reads it.
        /// </summary>
        public void SetPlantDefinitionScale(Rhino.DocObjects.RhinoObject rhinoObject, float value)
        {
            FlamingoDictionary.Set(@"PlantDefinitionScale", value);
        }

        public string FileName
        {
            get { return FlamingoDictionary.GetString(@"FileName", string.Empty); }
            set { FlamingoDictionary.Set(@"FileName", value); }
        }
        /// <summary>
        /// An unset location is returned as it is; any other location is moved by the object's user
        /// data transform.
        /// </summary>
        public Point3d GetLocation(Rhino.DocObjects.RhinoObject rhinoObject)
        {
            var pt = FlamingoDictionary.GetPoint3d(@"Location", Point3d.Unset);
            if (pt == Point3d.Unset)
            {
                return pt;
            }
            Transform xform;
            if (GetUserDataTransform(rhinoObject, out xform))
            { 
                pt.Transform(xform);
            }
            return pt;
        }
        public void SetLocation(Point3d value)
        {
            FlamingoDictionary.Set(@"Location", value);
        }
        public bool IsTaggedObject
        {
            get { return FlamingoDictionary.GetBool(@"IsTaggedObject", false); }
            set { FlamingoDictionary.Set(@"IsTaggedObject", value); }
        }
        public int Seed
        {
            // Until a seed is stored, each read returns 0.
            get { return FlamingoDictionary.GetInteger(@"Seed", 0); }
            set { FlamingoDictionary.Set(@"Seed", value); }
        }
        public bool Topiary
        {
            get { return FlamingoDictionary.GetBool(@"Topiary", false); }
            set { FlamingoDictionary.Set(@"Topiary", value); }
        }

        /// <summary>
        /// Defaults to the world X axis. As a vector, only the transform's linear part affects it,
        /// not its translation.
        /// </summary>
        public Vector3d GetLegacyXAxis(Rhino.DocObjects.RhinoObject rhinoObject)
        {
            var vector = FlamingoDictionary.GetVector3d(@"XAxis", Vector3d.XAxis);
            if (vector == Vector3d.Unset)
            {
                return vector;
            }
            Transform xform;
            if (GetUserDataTransform(rhinoObject, out xform))
            {
                vector.Transform(xform);
            }
            return vector;
        }
        public void SetLegacyXAxis(Vector3d value)
        {
            FlamingoDictionary.Set(@"XAxis", value);
        }
        /// <summary>
        /// Defaults to the world Z axis and is transformed the same way as the X axis.
        /// </summary>
        public Vector3d GetLegacyNormal(Rhino.DocObjects.RhinoObject rhinoObject)
        {
            var vector = FlamingoDictionary.GetVector3d(@"Normal", Vector3d.ZAxis);
            if (vector == Vector3d.Unset)
            {
                return vector;
            }
            Transform xform;
            if (GetUserDataTransform(rhinoObject, out xform))
            {
                vector.Transform(xform);
            }
            return vector;
        }
        public void GetLegacyNormal(Vector3d value)
        {
            FlamingoDictionary.Set(@"Normal", value);
        }

        public string LegacyName
        {
            get { return FlamingoDictionary.GetString(@"LegacyName", string.Empty); }
            set { FlamingoDictionary.Set(@"LegacyName", value); }
        }
        /// <summary>
        /// Stored under the key "LegacyLibrary", not "LegacyFolder", so data already saved under
        /// that key is still read.
        /// </summary>
        public string LegacyFolder
        {
            get { return FlamingoDictionary.GetString(@"LegacyLibrary", string.Empty); }
            set { FlamingoDictionary.Set(@"LegacyLibrary", value); }
        }
        public string LegacyFileName
        {
            get { return FlamingoDictionary.GetString(@"LegacyFileName", string.Empty); }
            set { FlamingoDictionary.Set(@"LegacyFileName", value); }
        }
        /// <summary>
        /// Scaled by the object's transform in the same way as GetPlantDefinitionScale, so trunk
        /// size follows object scaling.
        /// </summary>
        public float GetLegacyTrunkDiameter(Rhino.DocObjects.RhinoObject rhinoObject)
        {
            var value = FlamingoDictionary.GetFloat(@"LegacyTrunkDiameter", FlamingoGeometry.UnsetFloat);
            if (value == FlamingoGeometry.UnsetFloat)
            {
                return value;
            }
            Transform xform;
            if (GetUserDataTransform(rhinoObject, out xform) && xform.Determinant > 1.490116119385e-08)
            {
                var pt = Vector3d.XAxis;
                pt.Transform(xform);
                value = (float)(value * pt.Length);
            }
            return value;
        }
        public void SetLegacyTrunkDiameter(float value)
        {
            FlamingoDictionary.Set(@"LegacyTrunkDiameter", value);
        }
        /// <summary>
        /// UnsetFloat, the default, means NewPlantFromUserData leaves the plant's own value in
        /// place.
        /// </summary>
        public float LegacyBranchDensity
        {
            get { return FlamingoDictionary.GetFloat(@"LegacyBranchDensity", FlamingoGeometry.UnsetFloat); }
            set { FlamingoDictionary.Set(@"LegacyBranchDensity", value); }
        }
        public float LegacyPrune
        {
            get { return FlamingoDictionary.GetFloat(@"LegacyPrune", FlamingoGeometry.UnsetFloat); }
            set { FlamingoDictionary.Set(@"LegacyPrune", value); }
        }
        public bool UseDocSeason
        {
            // Defaults to true, so the document's season is used unless the object turns this off.
            get { return FlamingoDictionary.GetBool(@"UseDocSeason", true); }
            set { FlamingoDictionary.Set(@"UseDocSeason", value); }
        }
        public FlamingoPlantSeason Season
        {
            // Stored as an int, with 0 as the default, and converted back through
            // Plant.SeasonFromInt.
            get { return Plant.SeasonFromInt(FlamingoDictionary.Getint(@"Season", 0)); }
            set { FlamingoDictionary.Set(@"Season", (int)value); }
        }
    }

    /// <summary>
    /// Wraps a native plant definition. Reads go through ConstPointer and writes through
    /// NonConstPointer.
    /// </summary>
    public sealed class PlantDefinition : FlamingoObject
    {
        PlantDefinition(IntPtr attachTo)
            : base(true, IntPtr.Zero, attachTo, IntPtr.Zero)
        {
        }

        public PlantDefinition()
            : base(true, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
        {
        }

        /// <summary>
        /// Copies by passing the source's pointer as the base class's source argument.
        /// </summary>
        public PlantDefinition(PlantDefinition source)
            : base(true, source.ConstPointer, IntPtr.Zero, IntPtr.Zero)
        {
        }

        /// <summary>
        /// Returns null for a zero pointer, so callers must check the result.
        /// </summary>
        internal static PlantDefinition AttachTo(IntPtr pointer)
        {
            return pointer != IntPtr.Zero ? new PlantDefinition(pointer) : null;
        }


        ~PlantDefinition()
        {
            Dispose();
        }


        public void Create()
        {
            UnsafeNativeMethods.CArPlantDef_Create(NonConstPointer);
        }

        /// <summary>
        /// Used by AddToRenderDocument to apply object and stored scaling before the plant is made.
        /// </summary>
        public float Scale
        {
            get { return UnsafeNativeMethods.CArPlantDef_Scale(ConstPointer); }
            set { UnsafeNativeMethods.CArPlantDef_SetScale(NonConstPointer, value); }
        }

        internal override IntPtr NativeNew(IntPtr source)
        {
            return UnsafeNativeMethods.CArPlantDef_New(source);
        }

        /// <summary>
        /// A definition cannot be created from a document; this always throws.
        /// </summary>
        internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
        {
            throw new NotImplementedException();
        }

        internal override void NativeDelete(IntPtr pointer)
        {
            UnsafeNativeMethods.CArPlantDef_Delete(pointer);
        }

        /// <summary>
        /// Loads the bytes into this object's own native pointer rather than the pointer passed in.
        /// </summary>
        internal override bool NativeFromBytes(IntPtr p, byte[] bytes, int lenght)
        {
            return UnsafeNativeMethods.CArPlantDef_FromBytes(NonConstPointer, bytes, lenght);
        }

        internal override bool NativeFromXmlString(IntPtr pointer, string _string)
        {
            return UnsafeNativeMethods.CArPlantDef_FromXmlString(NonConstPointer, _string);
        }

        internal override void NativeToXmlString(IntPtr constPointer, bool includeHeader, IntPtr outputString)
        {
            UnsafeNativeMethods.CArPlantDef_ToXmlString(NonConstPointer, includeHeader, outputString);
        }

        internal override IntPtr NativeToXmlWriter(IntPtr doc, bool compress)
        {
            return UnsafeNativeMethods.CArPlantDef_ToXmlWriter(doc, compress);
        }

        public override bool WriteToFile(string fileName, bool compressed)
        {
            return UnsafeNativeMethods.CArPlantDef_ToFile(ConstPointer, fileName, compressed);
        }
    }




    /// <summary>
    /// Only attaches to a mesh that native code already owns, which PlantGeneration.MeshCallback
    /// does. Creating or deleting one from managed code always throws.
    /// </summary>
    public sealed class PlantMesh : FlamingoCommonObject
    {
        internal PlantMesh(IntPtr attachTo)
            : base(IntPtr.Zero, attachTo, IntPtr.Zero)
        {
        }

        internal override IntPtr NativeNew(IntPtr source)
        {
            throw new NotImplementedException();
        }

        internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Fills position, normal and texture coordinates for one vertex; index runs from 0 to
        /// NumVerts-1.
        /// </summary>
        public void Vert(int index, ref Point3f point3F, ref Vector3f vector3FNormal, ref float u, ref float v)
        {
            UnsafeNativeMethods.CArPlantMesh_Vert(ConstPointer, index, ref point3F, ref vector3FNormal, ref u, ref v);
        }


        /// <summary>
        /// Fills one face's vertex indices; these are local to this mesh, so callers add their own
        /// offset.
        /// </summary>
        public void Face(int index, ref MeshFace face)
        {
            UnsafeNativeMethods.CArPlantMesh_Face(ConstPointer, index, ref face);
        }

        public int NumVerts
        {
            get { return UnsafeNativeMethods.CArPlantMesh_NumVerts(ConstPointer); }
        }
        public int NumFaces
        {
            get { return UnsafeNativeMethods.CArPlantMesh_NumFaces(ConstPointer); }
        }

        internal override void NativeDelete(IntPtr pointer)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Index is -1 except for begin-block events, and Mesh is null except for mesh events. A
    /// handler that sets Cancel makes the callback return 0 instead of 1.
    /// </summary>
    public sealed class PlantGenerationNotifyEventArgs
    {
        public PlantGenerationNotifyEventArgs(int index, PlantMesh mesh)
        {
            Index = index;
            Mesh = mesh;
            Cancel = false;
        }

        public int Index { get; private set; }
        public PlantMesh Mesh { get; private set; }
        public bool Cancel { get; set; }
    }

    public sealed class PlantGeneration : FlamingoCommonObject
    {

        public delegate void PlantGenCallback(object sender, PlantGenerationNotifyEventArgs e);

        internal delegate int PlantGenIntCallback(uint id);
        internal delegate int PlantGenIntIntCallback(uint id, int index);
        internal delegate int PlantGenMeshIntCallback(uint id, IntPtr pointerToCArPlantMesh);

        /// <summary>
        /// Static delegate fields keep the callbacks given to native code reachable for the life of
        /// the process.
        /// </summary>
        static readonly PlantGenIntCallback g_begin_plant_callback = BeginPlantProcCallback;
        static readonly PlantGenIntCallback g_end_plant_callback = EndPlantProcCallback;
        static readonly PlantGenIntIntCallback g_begin_block_callback = BeginBlockProcCallback;
        static readonly PlantGenIntCallback g_end_block_callback = EndBlockProcCallback;
        static readonly PlantGenMeshIntCallback g_mesh_callback = MeshCallback;
        /// <summary>
        /// Maps each native runtime id to its managed instance, so the static callbacks can find
        /// the instance whose events to raise.
        /// </summary>
        static readonly Dictionary<uint, PlantGeneration> g_id_list = new Dictionary<uint, PlantGeneration>();


        public PlantGeneration()
            : base(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
        {
            // Registration comes before the callbacks are set. Dictionary.Add throws if an
            // instance with the same id is already registered.
            g_id_list.Add(UnsafeNativeMethods.CArPlantGen_Id(ConstPointer), this);

            // The procs take no instance, so every instance sets the same static functions.
            // Routing to the right instance relies only on the id passed back.
            UnsafeNativeMethods.CArPlantGen_SetBeginPlantProc(g_begin_plant_callback);
            UnsafeNativeMethods.CArPlantGen_SetEndPlantProc(g_end_plant_callback);
            UnsafeNativeMethods.CArPlantGen_SetBeginBlockProc(g_begin_block_callback);
            UnsafeNativeMethods.CArPlantGen_SetEndBlockProc(g_end_block_callback);
            UnsafeNativeMethods.CArPlantGen_SetMeshProc(g_mesh_callback);
        }

        ~PlantGeneration()
        {
            Dispose();
        }

        /// <summary>
        /// Removes this instance's id, so later callbacks with that id find no target and just
        /// return 1.
        /// </summary>
        protected override void OnDispose()
        {
            if (g_id_list.ContainsKey(RuntimeId))
            {
                g_id_list.Remove(RuntimeId);
            }
        }

        public event PlantGenCallback OnBeginPlant;
        public event PlantGenCallback OnEndPlant;
        public event PlantGenCallback OnBeginBlock;
        public event PlantGenCallback OnEndBlock;
        public event PlantGenCallback OnMesh;

        /// <summary>
        /// Returns 1 when no instance or handler exists, and 0 when a handler sets Cancel; the
        /// other callbacks follow the same rule.
        /// </summary>
        static int BeginPlantProcCallback(uint id)
        {
            var plantGen = GetPlantGen(id);
            if (null == plantGen || null == plantGen.OnBeginPlant)
                return 1;

            var e = new PlantGenerationNotifyEventArgs(-1, null);
            plantGen.OnBeginPlant.Invoke(plantGen, e);
            return e.Cancel ? 0 : 1;
        }

        static int EndPlantProcCallback(uint id)
        {
            var plantGen = GetPlantGen(id);
            if (null == plantGen || null == plantGen.OnEndPlant)
                return 1;

            var e = new PlantGenerationNotifyEventArgs(-1, null);
            plantGen.OnEndPlant.Invoke(plantGen, e);
            return e.Cancel ? 0 : 1;
        }

        static int BeginBlockProcCallback(uint id, int index)
        {
            var plantGen = GetPlantGen(id);
            if (null == plantGen || null == plantGen.OnBeginBlock)
                return 1;

            var e = new PlantGenerationNotifyEventArgs(index, null);
            plantGen.OnBeginBlock.Invoke(plantGen, e);
            return e.Cancel ? 0 : 1;
        }

        static int EndBlockProcCallback(uint id)
        {
            var plantGen = GetPlantGen(id);
            if (null == plantGen || null == plantGen.OnEndBlock)
                return 1;


            var e = new PlantGenerationNotifyEventArgs(-1, null);
            plantGen.OnEndBlock.Invoke(plantGen, e);
            return e.Cancel ? 0 : 1;
        }

        static int MeshCallback(uint id, IntPtr meshPointer)
        {
            var plantGen = GetPlantGen(id);
            if (null == plantGen || null == plantGen.OnMesh)
                return 1;


            // Wraps the native mesh pointer for the handler; PlantPreview reads its vertices and
            // faces through this wrapper.
            var e = new PlantGenerationNotifyEventArgs(-1, new PlantMesh(meshPointer));
            plantGen.OnMesh.Invoke(plantGen, e);
            return e.Cancel ? 0 : 1;
        }

        internal override IntPtr NativeNew(IntPtr source)
        {
            return UnsafeNativeMethods.CArPlantGen_New(source);
        }

        internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
        {
            throw new NotImplementedException();
        }

        internal override void NativeDelete(IntPtr pointer)
        {
            UnsafeNativeMethods.CArPlantGen_Delete(pointer);
        }

        /// <summary>
        /// Read from native code each time; it is the same key used in the static dictionary.
        /// </summary>
        public uint RuntimeId
        {
            get { return UnsafeNativeMethods.CArPlantGen_Id(ConstPointer); }
        }

        /// <summary>
        /// Gives null for an unknown id, and every callback checks for that.
        /// </summary>
        static PlantGeneration GetPlantGen(uint id)
        {
            PlantGeneration plantGen;
            g_id_list.TryGetValue(id, out plantGen);
            return plantGen;
        }

        /// <summary>
        /// Needs plant.PlantDefinition to be non-null, since its pointer is read directly.
        /// Callbacks fire during this call, and any native result above 0 counts as success.
        /// </summary>
        public bool Generate(Plant plant)
        {
            return UnsafeNativeMethods.CArPlantGen_Generate(NonConstPointer, plant.NonConstPointer, plant.PlantDefinition.NonConstPointer) > 0;
        }
        public int BeginBlock(int index)
        {
            return UnsafeNativeMethods.CArPlantGen_BeginBlock(NonConstPointer, index);
        }
        public int EndBlock()
        {
            return UnsafeNativeMethods.CArPlantGen_EndBlock(NonConstPointer);
        }
        public int BeginPlant()
        {
            return UnsafeNativeMethods.CArPlantGen_BeginPlant(NonConstPointer);
        }
        public int EndPlant()
        {
            return UnsafeNativeMethods.CArPlantGen_EndPlant(NonConstPointer);
        }
        /// <summary>
        /// Both outputs start at 0, and the result is true only when the native call makes both
        /// height and width positive.
        /// </summary>
        public bool Dimensions(out float height, out float width)
        {
            height = width = 0;
            UnsafeNativeMethods.CArPlantGen_Dim(NonConstPointer, ref height, ref width);
            return height > 0 && width > 0;
        }
    }

    /// <summary>
    /// Class attribute to supply an "friendly" user data name when reading 
    /// and writing to Rhino 3dM files.
    /// This is displayed by Rhino's Model Content utility - Custom user data type
    /// </summary>
    public class FlamingoUserDataName : System.Attribute
    {
        public FlamingoUserDataName(string name)
        {
            Name = name;
        }
        public string Name { get; private set; }
    }
}
