using System;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using Command = Rhino.Commands.Command;
using ObjectType = Rhino.DocObjects.ObjectType;
using Material=Rhino.DocObjects.Material;

namespace FlamingoNXtNet
{
    ///<summary>
    /// Indicates what has happened in a Rhino scene since the last
    /// render. 
    /// This was originally used to check a bool every sample for changes in progressive rendering.
    /// </summary>
    public class CFlamingoNXtSceneModified
    {
        /// <summary>
        /// Each group has one flag for edits plus flags for adds and deletes. The combined
        /// properties below OR them together.
        /// </summary>
        public bool MaterialModifiedFlag;
        public bool MaterialAdded;
        public bool MaterialDeleted;

        public bool RenderMeshModifiedFlag;
        public bool RenderMeshAdded;
        public bool RenderMeshDeleted;
        public bool RenderMeshVisibilityChanged;

        public bool LightModifiedFlag;
        public bool LightAdded;
        public bool LightDeleted;

        public bool CPlaneAdded;
        public bool CPlaneDeleted;

        public CFlamingoNXtSceneModified()
        {
            Defaults();
        }
        /// <summary>
        /// All flags start false. Event handlers set them, and the consumer clears them after a
        /// render picks up the changes.
        /// </summary>
        public void Defaults()
        {
            // Start off with all flags FALSE and then set them according to
            // what is happening in Rhino's event handlers

            MaterialModifiedFlag = false;
            MaterialAdded = false;
            MaterialDeleted = false;

            RenderMeshModifiedFlag = false;
            RenderMeshAdded = false;
            RenderMeshDeleted = false;
            RenderMeshVisibilityChanged = false;

            LightModifiedFlag = false;
            LightAdded = false;
            LightDeleted = false;

            CPlaneAdded = false;
            CPlaneDeleted = false;
        }

        public void ClearModifiedFlags()
        {
            // After we've figured out what changed we can clear the flags
            // and go back to idle state.
            Defaults();
        }

        /// <summary>
        /// True if any material flag is set. Add and delete count the same as an edit.
        /// </summary>
        public bool MaterialModified
        {
            get { return MaterialModifiedFlag || MaterialAdded || MaterialDeleted; }
        }

        /// <summary>
        /// Visibility changes count as mesh changes, so hiding or showing objects triggers a mesh
        /// refresh.
        /// </summary>
        public bool RenderMeshModified
        {
            get { return RenderMeshModifiedFlag || RenderMeshAdded || RenderMeshDeleted || RenderMeshVisibilityChanged; }
        }

        public bool MaterialOrRenderMeshModified
        {
            get { return MaterialModified || RenderMeshModified; }
        }

        public bool LightModified
        {
            get { return LightModifiedFlag || LightAdded || LightDeleted; }
        }

        public bool CPlaneModified
        {
            get { return CPlaneAdded || CPlaneDeleted; }
        }

        /// <summary>
        /// Sets all four mesh flags at once. Used when every mesh must be rebuilt, for example
        /// after a unit or texture-mapping change.
        /// </summary>
        public void SetRenderMeshFlags(bool b)
        {
            RenderMeshModifiedFlag = b;
            RenderMeshAdded = b;
            RenderMeshDeleted = b;
            RenderMeshVisibilityChanged = b;
        }
        public void SetMaterialFlags(bool b)
        {
            MaterialModifiedFlag = b;
            MaterialAdded = b;
            MaterialDeleted = b;
        }
        public void SetLightFlags(bool b)
        {
            LightModifiedFlag = b;
            LightAdded = b;
            LightDeleted = b;
        }
        public void SetCPlaneFlags(bool b)
        {
            CPlaneAdded = b;
            CPlaneDeleted = b;
        }
    }

    ///<summary>
    /// Watch for Rhino's events that we need to track to drive and feed back to the user.
    /// The material and render mesh classes are interested is these events because they flag
    /// turning render meshes on and off as the visible set changes. This is important to avoid
    /// wasting CPU time for meshing and feeding photons that can't contribute to the render.
    /// </summary>
    public  class CFlamingoNXtRhinoEventWatcher 
    {
        ///<summary>Default constructor.</summary>
        public CFlamingoNXtRhinoEventWatcher()
        {
            // NewDocument and OpenDocument do different things with the
            // Rh document they open, but we'd like to attach to both.
            RhinoDoc.CloseDocument += OnCloseDocument;
            // The handlers are static and are attached in the instance constructor. Each new
            // watcher attaches them again, so every event would run once per watcher.
            RhinoDoc.NewDocument += OnNewDocument;
            RhinoDoc.BeginOpenDocument += OnBeginOpenDocument;
            RhinoDoc.EndOpenDocument += OnEndOpenDocument;
            RhinoDoc.BeginSaveDocument += OnBeginSaveDocument;
            RhinoDoc.EndSaveDocument += OnEndSaveDocument;

            // We really need these to track changes in units settings
            // because we should report our settings and size values
            // correctly to Flamingo in the model units for the document
            // it is passed in with.
            RhinoDoc.DocumentPropertiesChanged += OnDocumentPropertiesChanged;

            // We need these events to test for changes in visible objects.
            RhinoDoc.ReplaceRhinoObject += OnReplaceObject;
            RhinoDoc.UndeleteRhinoObject += OnUnDeleteObject;
            RhinoDoc.ModifyObjectAttributes += OnModifyObjectAttributes;

            RhinoDoc.LayerTableEvent += LayerTableEvent;
            RhinoDoc.LightTableEvent += LightTableEvent;
            RhinoDoc.MaterialTableEvent += MaterialTableEvent;
            RhinoDoc.TextureMappingEvent += TextureMappingTableEvent;
        }

        public void Register()
        {
            // Currently, nothing needed to be done.
        }

        public void Enable()
        {
        }



        /// <summary>
        /// Only used at Construction. Create Flamingo NXt object on new Rhino document.
        /// </summary>
        /// <param name="doc">rhino doc</param>
        protected static bool CreateNewFlamingonXtArDoc(RhinoDoc doc)
        {
            var flamDoc = Util.ActiveDoc(doc);
            if (flamDoc != null)
            {
                SyncRenderSettings(doc);
            }
            // The result is always false whether or not a Flamingo document exists.
            return false;
        }

        /// <summary>
        ///  Caches the document's hidden lights setting and model units.
        /// </summary>
        protected static void SyncRenderSettings(RhinoDoc doc)
        {
            // With no document, the hidden-lights setting caches as false and the model units keep
            // their previous cached value.
            g_use_hidden_lights = doc != null && doc.RenderSettings.UseHiddenLights;
            if (doc != null)
                g_model_units = doc.ModelUnitSystem;
        }

        static UnitSystem g_model_units = UnitSystem.None;
        static bool g_use_hidden_lights;
        static bool g_in_modify_material;


        /// <summary>
        /// At this point, we should clean up anything we don't need.
        /// </summary>
        static void OnCloseDocument(object sender, DocumentEventArgs e)
        {
            Util.FlamingoNXt().OnCloseRhinoDoc(e.Document);
            // Resetting the units to None makes the next properties event for any document see a
            // units change and set every flag.
            g_model_units = UnitSystem.None;
        }

        static void OnNewDocument(object sender, DocumentEventArgs e)
        {
            CreateNewFlamingonXtArDoc(e.Document);
        }

        static void OnBeginOpenDocument(object sender, DocumentOpenEventArgs documentOpenEventArgs)
        {
            // Merged and referenced files belong to another document's session, so they must not
            // create or resync Flamingo state.
            if (documentOpenEventArgs.Merge || documentOpenEventArgs.Reference)
                return;
            CreateNewFlamingonXtArDoc(documentOpenEventArgs.Document);
        }

        static void OnEndOpenDocument(object sender, DocumentOpenEventArgs documentOpenEventArgs)
        {
            if (!documentOpenEventArgs.Merge && !documentOpenEventArgs.Reference)
            {
                // The settings are resynced first so later unit checks compare against the opened
                // file's units, not those of the previous document.
                SyncRenderSettings(documentOpenEventArgs.Document);
                CFlamingoNXtArDoc FlamingoDoc = Util.ActiveDoc(documentOpenEventArgs.Document);
                if (FlamingoDoc != null)
                {
                    // We aren't interested in the stuff we did during the opening process
                    // because it is inaccurate Like "current material" If the Rhino doc we
                    // get from OnEndOpenDocument is the doc we got in OnBeginOpenDocument
                    // than we have a problem. Call ClearModifiedFlags so we effectively
                    // "throw away" the info gathered during the opening process.

                    FlamingoDoc.ModifiedFlags.ClearModifiedFlags();
                }
            }

            // This runs for every open, including merges and references, which the Flamingo side
            // receives through the two flags.
            string fn = documentOpenEventArgs.FileName;
            Util.FlamingoNXt().OnEndOpenDocument(documentOpenEventArgs.Document, ref fn, documentOpenEventArgs.Merge, documentOpenEventArgs.Reference);
        }

        static void OnBeginSaveDocument(object sender, DocumentSaveEventArgs e)
        {
            string fn = e.FileName;

            Util.FlamingoNXt().OnBeginSaveDocument(e.Document, ref fn, e.ExportSelected);
        }

        static void OnEndSaveDocument(object sender, DocumentSaveEventArgs e)
        {
            string fn = e.FileName;

            Util.FlamingoNXt().OnEndSaveDocument(e.Document, ref fn, e.ExportSelected);
        }

        /// <summary>
        /// This routine checks for Rhino changes in modelunits and sets flags
        /// at the proper times to correct scaling errors as well as pick up 
        /// render changes that happen during the time the document has no window.
        /// </summary>
        static void OnDocumentPropertiesChanged(object sender, DocumentEventArgs e)
        {
            CFlamingoNXtArDoc FlamingoDoc = Util.ActiveDoc(e.Document);
            // A units change scales every object. Meshes, materials and lights are all flagged so
            // the next render rebuilds them all.
            if (FlamingoDoc != null && g_model_units != e.Document.ModelUnitSystem)
            {
                // Model units setting have changed. The actual geometry must be modified
                // via a scale transformation to account for the change. Set the flag so that
                // those objects are found when a render happens.

                // turn on all flags
                FlamingoDoc.ModifiedFlags.SetRenderMeshFlags(true);
                FlamingoDoc.ModifiedFlags.SetMaterialFlags(true);
                FlamingoDoc.ModifiedFlags.SetLightFlags(true);

                // The new units are cached so the same change sets the flags only once.
                g_model_units = e.Document.ModelUnitSystem;
            }

            // Some render documents may get some of their settings when a document
            // has no view. This is because the Perspective scroll allows a lot more
            // control than traditional cameras and it is not tracked in Rh with 
            // ParallelProjection. Also, allow the IDD to see use hidden lights and
            // apply it.
            if (e.Document.RenderSettings.UseHiddenLights != g_use_hidden_lights)
            {
                // Changing whether hidden lights are used alters the light set, so it is reported
                // as a light addition.
                g_use_hidden_lights = e.Document.RenderSettings.UseHiddenLights;
                if (FlamingoDoc != null)
                {
                    FlamingoDoc.ModifiedFlags.LightAdded = true;
                }
            }
        }


        static void OnReplaceObject(object sender, RhinoReplaceObjectEventArgs e)
        {
            CFlamingoNXtArDoc nXtDoc = Util.ActiveDoc(e.Document);
            if (nXtDoc == null)
                return;
            // A replaced clipping plane is removed by its old id and added by its new id, in that
            // order, so the plane list never holds the old entry.
            if (e.OldRhinoObject.ObjectType == ObjectType.ClipPlane)
            {
                nXtDoc.RemoveClippingPlane(e.OldRhinoObject.Id);
            }
            if (e.NewRhinoObject.ObjectType == ObjectType.ClipPlane)
            {
                nXtDoc.AddClippingPlane(e.NewRhinoObject.Id);
            }
            // A light is flagged if either the old or the new object is a light fixture.
            if (Util.ObjectIsLightFixture(e.OldRhinoObject) || Util.ObjectIsLightFixture(e.NewRhinoObject))
            {
                nXtDoc.ModifiedFlags.LightDeleted = true;
            }
        }


        static void OnUnDeleteObject(object sender, RhinoObjectEventArgs e)
        {
            // This handler takes the active document, not the event's document.
            CFlamingoNXtArDoc nXtDoc = Util.ActiveDoc();
            if (nXtDoc == null)
                return;
            if (Util.ObjectIsRenderable(e.TheObject))
            {
                nXtDoc.ModifiedFlags.RenderMeshAdded = true;
            }
            if (Util.ObjectIsLightFixture(e.TheObject))
            {
                nXtDoc.ModifiedFlags.LightAdded = true;
            }
            if (e.TheObject.ObjectType == ObjectType.ClipPlane)
            {
                nXtDoc.AddClippingPlane(e.ObjectId);
            }
        }



        static void OnModifyObjectAttributes(object sender, RhinoModifyObjectAttributesEventArgs e)
        {
            CFlamingoNXtArDoc nXtDoc = Util.ActiveDoc(e.Document);
            if (nXtDoc == null)
                return;
            
            // Figure out if m or l
            bool bIsObjectRenderType = (e.RhinoObject.ObjectType == ObjectType.Light);
            bool bAlreadyMod = bIsObjectRenderType
                ? nXtDoc.ModifiedFlags.RenderMeshModifiedFlag
                : nXtDoc.ModifiedFlags.LightModifiedFlag;

            bool bModified = bAlreadyMod;
            
            // Reset
            bModified = false;

            // Objects that are neither lights nor renderable produce no flags.
            if (!bIsObjectRenderType && !Util.ObjectIsRenderable(e.RhinoObject))
                return;

            if (nXtDoc.UseObjectColors)
            {
                // Color changes count only when object colors are used for rendering.
                if (e.NewAttributes.ColorSource != e.OldAttributes.ColorSource)
                {
                    bModified = true;
                }
                else if (e.NewAttributes.ColorSource == ObjectColorSource.ColorFromObject)
                {
                    if (e.NewAttributes.ObjectColor != e.OldAttributes.ObjectColor)
                    {
                        bModified = true;
                    }
                }
            }

            // A material-source change always counts. Index and layer changes are checked only
            // when the source is unchanged.
            if (e.OldAttributes.MaterialSource != e.NewAttributes.MaterialSource)
            {
                bModified = true; // need to replicate
            }
            else
            {
                if (e.NewAttributes.MaterialSource == ObjectMaterialSource.MaterialFromObject)
                {
                    if (e.OldAttributes.MaterialIndex != e.NewAttributes.MaterialIndex)
                    {
                        bModified = true;
                    }
                }
                else if (e.NewAttributes.MaterialSource == ObjectMaterialSource.MaterialFromLayer)
                {
                    if (e.OldAttributes.LayerIndex != e.NewAttributes.LayerIndex)
                    {
                        bModified = true;
                    }
                }

                // ObjectAttributes components: Name, IndexNums, Space, Colors,DecorationNums,WireDensity,
                // VisibleNums,ClipParticipationNum,ObjectDecoration,PlotWeightMm,PlotColor,Linetype,Mode

                if (e.OldAttributes.Mode == ObjectMode.Normal && e.NewAttributes.Mode == ObjectMode.Hidden)
                {
                    bModified = true;
                }
                else if (e.NewAttributes.Mode == ObjectMode.Normal && e.OldAttributes.Mode == ObjectMode.Hidden)
                {
                    bModified = true;
                }
            }

            if (Util.ObjectIsLightFixture(e.RhinoObject) && bModified)
            {
                nXtDoc.ModifiedFlags.SetLightFlags(true);
            }

            if (bIsObjectRenderType)
            {
                string old_name = e.OldAttributes.Name;
                string new_name = e.NewAttributes.Name;
                int compare_result = string.Compare(old_name, new_name, StringComparison.OrdinalIgnoreCase);
            }

            if (bIsObjectRenderType && bModified)
            {
                nXtDoc.ModifiedFlags.SetLightFlags(true);
            }
            else if (bModified)
            {
                nXtDoc.ModifiedFlags.RenderMeshModifiedFlag = true;
            }

            // When the result is set and the flag read on entry was not, that flag is set as well;
            // it is never cleared here.
            if (bModified && !bAlreadyMod)
            {
                if (bIsObjectRenderType)
                {
                    nXtDoc.ModifiedFlags.RenderMeshModifiedFlag = bModified;
                }
                else
                {
                    nXtDoc.ModifiedFlags.LightModifiedFlag = bModified;
                }
            }
        }



        static void LayerTableEvent(object sender, LayerTableEventArgs e)
        {
            // Only layer modifications matter. Added and deleted layers are seen through their
            // objects' own events.
            if (e.EventType != LayerTableEventType.Modified)
                return;
            CFlamingoNXtArDoc nXtDoc = Util.ActiveDoc(e.Document);
            if (nXtDoc == null)
                return;
            if (nXtDoc.UseObjectColors && e.OldState.Color != e.NewState.Color)
            {
                nXtDoc.ModifiedFlags.RenderMeshModifiedFlag = true;
            }
            else if (e.NewState.RenderMaterialIndex != e.OldState.RenderMaterialIndex)
            {
                nXtDoc.ModifiedFlags.RenderMeshModifiedFlag = true;
            }
            // A visibility toggle in either direction can hide or reveal both lights and meshes,
            // so both are flagged.
            if ((!e.NewState.IsVisible && e.OldState.IsVisible) ||
                (e.NewState.IsVisible && !e.OldState.IsVisible))
            {
                nXtDoc.ModifiedFlags.LightModifiedFlag = true;
                nXtDoc.ModifiedFlags.RenderMeshModifiedFlag = true;
            }
        }



        static void LightTableEvent(object sender, LightTableEventArgs e)
        {
            CFlamingoNXtArDoc nXtDoc = Util.ActiveDoc(e.Document);
            if (nXtDoc == null)
                return;
            switch (e.EventType)
            {
                case LightTableEventType.Added:
                case LightTableEventType.Undeleted:
                    nXtDoc.ModifiedFlags.LightAdded = true;
                    break;

                case LightTableEventType.Deleted:
                    nXtDoc.ModifiedFlags.LightDeleted = true;
                    break;

                case LightTableEventType.Modified:
                    nXtDoc.ModifiedFlags.LightModifiedFlag = true;
                    break;
            }
        }


        static void MaterialTableEvent(object sender, MaterialTableEventArgs e)
        {
            CFlamingoNXtArDoc nXtDoc = Util.ActiveDoc(e.Document);
            if (nXtDoc == null)
                return;
            switch (e.EventType)
            {
                case MaterialTableEventType.Added:
                    // Materials from another Flamingo id that have a non-empty name set a flag so
                    // a library material is added later.
                    Material mat = e.Document.Materials[e.Index];
                    if (Util.FlamingoNXt().IsFlamingoUuid(mat.RenderPlugInId) && Util.FlamingoNXt().FlamingoNxtId != mat.RenderPlugInId)
                    {
                        if (mat.Name != "")
                            nXtDoc.MaterialWithNameAddLibWasAdded = true; // Need to add a lib mat.
                    }
                    nXtDoc.ModifiedFlags.MaterialAdded = true;
                    break;

                case MaterialTableEventType.Undeleted:
                    nXtDoc.ModifiedFlags.MaterialAdded = true;
                    break;

                case MaterialTableEventType.Deleted:
                    nXtDoc.ModifiedFlags.MaterialDeleted = true;
                    // The deleted material's texture bitmaps are removed from the bitmap table
                    // along with the material.
                    Util.DeleteTextureBitmapsFromBitmapTable(e.Document, e.Document.Materials[e.Index]);
                    break;

                case MaterialTableEventType.Modified:
                    string old = e.OldSettings.GetUserString(Util.TextureBitmapUserStringKey);
                    string cur = e.Document.Materials[e.Index].GetUserString(Util.TextureBitmapUserStringKey);
                    // Note  Rhino uses something called a MR.Bitmapquery(BitmapQuery.FilenameCheck()this event.
                    // When a material is changed in Rh via UI, the query makes the 'cur' string empty in the material and this
                    // code responds in the switch below.
                    if (old != cur)
                    {
                        // When the texture bitmap user string changes, bitmaps listed under the
                        // old settings are removed.
                        Util.DeleteTextureBitmapsFromBitmapTable(e.Document, e.OldSettings);
                    }

                    // When a material moves away from this plug-in, its cached data string is
                    // cleared so it is rebuilt lazily.
                    if (Util.FlamingoNXt().FlamingoNxtId == e.OldSettings.RenderPlugInId)
                    {
                        // ensure cache string is empty to allow lazy update.
                        Material modified_mat = e.Document.Materials[e.Index];
                        if (!g_in_modify_material && Util.FlamingoNXt().FlamingoNxtId != modified_mat.RenderPlugInId)
                        {
                            // CommitChanges raises this Modified event again. The static guard
                            // stops the nested call from repeating the clear.
                            g_in_modify_material = true;
                            modified_mat.SetUserString(CFlamingoNXtArMaterials.MaterialDataUserStringId, "");
                            modified_mat.CommitChanges();
                            g_in_modify_material = false;
                        }
                    }

                    nXtDoc.ModifiedFlags.MaterialModifiedFlag = true;
                    break;
            }
        }


        static void TextureMappingTableEvent(object sender, RhinoDoc.TextureMappingEventArgs e)
        {
            CFlamingoNXtArDoc nXtDoc = Util.ActiveDoc(e.Document);
            if (nXtDoc != null)
            {
                // Texture mapping changes alter mesh texture coordinates, so every mesh flag is
                // set.
                nXtDoc.ModifiedFlags.SetRenderMeshFlags(true);
            }
        }
    }




}
