/*
 * Turns Rhino document, object and table events into dirty flags on the active Flamingo document,
 * so a later render can tell which of materials, render meshes and lights need rebuilding, and
 * keeps its clipping plane list current. CFlamingoNXtRhinoEventWatcher receives the callbacks,
 * finds the Flamingo document through Util.ActiveDoc and raises flags on its
 * CFlamingoNXtSceneModified, which groups the flags and reports them per category. On a new or
 * fully opened document the watcher snapshots render mesh settings, model units and the
 * hidden-lights option, and OnDocumentPropertiesChanged compares later values against those
 * snapshots. When Flamingo is the current renderer, that sync also repairs Rhino materials with a
 * stale Flamingo ID and copies Flamingo colors and names into Rhino's material table.
 */
using System;

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using System.Xml.Serialization;
using System.Security.Permissions;

using System.Windows.Forms;
using System.DirectoryServices;



using FlamingoNXtSDK;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using System.Drawing.Design;
using System.Management;




//////////////////////////////////////////////////////////////////////////////////////
namespace FlamingoNXtNet
{
	public class CFlamingoNXtRhinoEventWatcher : MRhinoEventWatcher
	{
		/// <summary>
		/// Unit system from the last sync; when it differs, OnDocumentPropertiesChanged marks
		/// meshes, materials and lights dirty. OnCloseDocument resets it to no_unit_system.
		/// </summary>
		MIROZO.OpenNURBS.IOn.unit_system m_model_units;
		/// <summary>
		/// Copy of the render mesh settings from the last sync or detected change, the baseline for
		/// spotting later edits.
		/// </summary>
		OnMeshParameters m_original_mesh_params;
		/// <summary>
		/// Hidden-lights option from the last sync; a toggle away from it is reported as an added
		/// light.
		/// </summary>
		bool m_bUseHiddenLights;
		/// <summary>
		/// True only while MaterialTableEvent writes a material back. If that write raises a nested
		/// modify event here, the flag stops the rewrite from running again.
		/// </summary>
		bool m_bInModifyMaterial;

		/// <summary>
		/// Syncs settings only when a Flamingo document is active for the Rhino document. The
		/// result is always false and the callers ignore it.
		/// </summary>
		protected bool CreateNewFlamingonXtArDoc(ref MRhinoDoc doc)
		{
			if(null != Util.ActiveDoc(ref doc)) SyncRenderSettings(ref doc);
			return false;
		}

		/// <summary>
		/// Refreshes the baselines that OnDocumentPropertiesChanged compares against. Only when
		/// Flamingo is the current render plug-in does it also bring the Rhino material table in
		/// line with Flamingo, without a redraw.
		/// </summary>
		protected void SyncRenderSettings(ref MRhinoDoc doc)
		{
			if(Util.FlamingoNXt().IsCurrentRenderPlugIn())
			{
				doc.Properties().RenderSettings();
				SyncRhinoMaterialPreviewWithFlamingo(doc, false);
			}

			m_original_mesh_params = new OnMeshParameters(doc.Properties().RenderMeshSettings());
			m_bUseHiddenLights = doc.Properties().RenderSettings().m_bUseHiddenLights;

			if(doc!=null)
				m_model_units = doc.Properties().ModelUnits().m_unit_system;
		}

		/// <summary>
		/// Repairs one Rhino material whose Flamingo ID no longer resolves by matching on name
		/// instead. It returns true only when ModifyMaterial accepts the rewritten copy. Both
		/// dictionaries are shared across the whole loop in SyncRhinoMaterialPreviewWithFlamingo,
		/// so each name is looked up in the Flamingo library at most once.
		/// </summary>
		private bool FixMaterialID(CFlamingoNXtArDoc flamingoDoc, ref Dictionary<string, Guid> notFound, ref Dictionary<string, CFlamingoNXtArMaterials.ICArMaterial> foundMaterials, MRhinoDoc rhinoDoc, int i)
		{
			IRhinoMaterial rhinoMat = rhinoDoc.m_material_table[i];

			// Deleted and reference materials are left alone, and so are empty slots.
			if (rhinoMat==null || rhinoMat.IsDeleted() || rhinoMat.IsReference()) return(false);

			bool addedOrDeleted = false;
			// Materials without a Flamingo ID, or without a name to search by, cannot be repaired
			// and fall through with false.
			Guid matId = flamingoDoc.Materials.MaterialGuidFromOnMaterial(rhinoMat);
			if(Guid.Empty != matId && !String.IsNullOrEmpty(rhinoMat.m_material_name))
			{
				// A Flamingo material still exists under this ID, so nothing needs fixing.
				if(flamingoDoc.Materials.Material(matId) == null)
				{
					// otherwise, search for it by name from the lib...
					bool found = foundMaterials.ContainsKey(rhinoMat.m_material_name);

					// Example: two Rhino materials named "Brick" with stale IDs. The first does
					// the index lookup and caches the result, and the second takes it from
					// foundMaterials.
					CFlamingoNXtArMaterials.ICArMaterial flamingoMat = found ?  foundMaterials[rhinoMat.m_material_name] : 
						flamingoDoc.Materials.Material(flamingoDoc.Materials.MaterialIndex(rhinoMat.m_material_name));

					if(flamingoMat==null)
					{
						// if we haven't already tried to add this, include it in the list of things to try
						if(!notFound.ContainsKey(rhinoMat.m_material_name))
							notFound.Add(rhinoMat.m_material_name, matId); 
						
					} 
					else
					{
						// The notFound entry keeps the first ID seen for a name; later materials
						// with the same name do not overwrite it.
						if(!found)
							foundMaterials.Add(rhinoMat.m_material_name, flamingoMat);

						// The table entry is changed through a modified copy. Only the Flamingo ID
						// user string is replaced; every other property comes from the original.
						OnMaterial clone = new OnMaterial(rhinoMat);
						clone.SetUserString(CFlamingoNXtArMaterials.MaterialDataUserStringID, flamingoMat.ID.ToString());

						addedOrDeleted = rhinoDoc.m_material_table.ModifyMaterial(clone, i);
					}
				}
			}
			return(addedOrDeleted);
		}

		/// <summary>
		/// Walks every slot of the Rhino material table. It first repairs the ID, then, where a
		/// Flamingo material is found, rewrites the Rhino entry if its diffuse color or name has
		/// drifted. The document is regenerated only when something changed and doRedraw is set.
		/// </summary>
		private void SyncRhinoMaterialPreviewWithFlamingo(MRhinoDoc rhinoDoc, bool doRedraw)
		{
			if(rhinoDoc == null) return;
			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref rhinoDoc);
			if(flamingoDoc == null) return;
			if(flamingoDoc.Materials == null) return;

			bool addedOrDeleted = false;

			int matCount = rhinoDoc.m_material_table.MaterialCount();

			Dictionary<string, Guid> notFoundCache = new Dictionary<string, Guid>();
			Dictionary<string, CFlamingoNXtArMaterials.ICArMaterial> foundCache = new Dictionary<string, CFlamingoNXtArMaterials.ICArMaterial>();

			for(int i=0;i<matCount;i++)
			{
				// Runs before the material is read below, so a material that was just re-linked is
				// compared against its new Flamingo material.
				if (FixMaterialID(flamingoDoc, ref notFoundCache, ref foundCache, rhinoDoc, i)) addedOrDeleted = true;
				// Read again after FixMaterialID, because ModifyMaterial may have replaced the
				// entry at this index.
				IRhinoMaterial rhinoMat = rhinoDoc.m_material_table[i];
				if (rhinoMat==null || rhinoMat.IsDeleted() || rhinoMat.IsReference()) continue;
				
				CFlamingoNXtArMaterials.CArMaterial flamingoMat = flamingoDoc.Materials.MaterialFromOnMaterial(rhinoMat) as CFlamingoNXtArMaterials.CArMaterial;

				if(flamingoMat!=null)
				{
					OnColor aCol = Util.ArNxtColorToOnColor(flamingoMat.Color);

					// The name comparison is culture-invariant but case-sensitive, so "Brick" and
					// "brick" count as a change and trigger a rewrite.
					if(aCol.Compare(rhinoMat.m_diffuse) != 0 || String.Compare(flamingoMat.Name, rhinoMat.m_material_name, StringComparison.InvariantCulture) != 0)
					{
						OnMaterial clone = new OnMaterial(rhinoMat);

						Int32 mi;
						// Fills the copy from the Flamingo material. The returned index is not
						// used here.
						Util.OnMaterialFromArMaterial(ref clone, out mi, flamingoMat, true);

						if (rhinoDoc.m_material_table.ModifyMaterial(clone, i)) addedOrDeleted = true;
					}
				}
			}


			// Regen happens once for the whole table, not once per material.
			if(addedOrDeleted) { if (doRedraw) rhinoDoc.Regen();  };


		}

		public override void OnCloseRhino(ref MRhinoApp app)
		{
		}

		public override void OnCloseDocument(ref MRhinoDoc doc)
		{
			Util.FlamingoNXt().OnCloseRhinoDoc(ref doc);
			// Resetting the units means the next comparison starts from a neutral baseline until a
			// new document is synced.
			m_model_units = IOn.unit_system.no_unit_system;
		}

		public override void OnNewDocument(ref MRhinoDoc doc)
		{
			CreateNewFlamingonXtArDoc(ref doc);
		}

		public override void OnBeginOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference)
		{
			// Merges and reference imports keep the current document's baselines. Only a plain
			// open re-syncs.
			if(!bMerge && !bReference)
				CreateNewFlamingonXtArDoc(ref doc);
		}

		public override void OnEndOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference)
		{

			if(!bMerge && !bReference)
			{
				SyncRenderSettings(ref doc);
				// Clearing here drops any flags raised by object and table events before this
				// point, so a freshly opened scene starts with nothing marked dirty.
				CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);
				if(flamingoDoc != null)
					flamingoDoc.ModifiedFlags.ClearModifiedFlags();

			}
			// Forwarded for every kind of open, including merges and references.
			Util.FlamingoNXt().OnEndOpenDocument(ref doc, ref filename, bMerge, bReference);
		}


		public override void OnBeginSaveDocument(ref MRhinoDoc doc, string filename, bool bExportSelected)
		{
			Util.FlamingoNXt().OnBeginSaveDocument(ref doc, ref filename, bExportSelected);
		}


		public override void OnEndSaveDocument(ref MRhinoDoc doc, string filename, bool bExportSelected)
		{
			Util.FlamingoNXt().OnEndSaveDocument(ref doc, ref filename, bExportSelected);
		}

		public override void OnDocumentPropertiesChanged(ref MRhinoDoc doc)
		{
			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);

			// A change marks every render mesh flag, because mesh settings affect all render
			// meshes.
			if(m_original_mesh_params != doc.Properties().RenderMeshSettings())
			{
				m_original_mesh_params = new OnMeshParameters(doc.Properties().RenderMeshSettings());
				if(flamingoDoc != null)
					flamingoDoc.ModifiedFlags.SetRenderMeshFlags(true);
			}

			// The unit baseline is updated only while a Flamingo document exists. With none, the
			// old value stays and the change is reported later when one does exist.
			if(flamingoDoc != null && m_model_units != doc.Properties().ModelUnits().m_unit_system)
			{
				flamingoDoc.ModifiedFlags.SetRenderMeshFlags(true);
				flamingoDoc.ModifiedFlags.SetMaterialFlags(true);
				flamingoDoc.ModifiedFlags.SetLightFlags(true);
				m_model_units = doc.Properties().ModelUnits().m_unit_system;
			}			

			// A hidden-lights toggle is recorded through m_bLightAdded, so the light set is
			// rebuilt rather than adjusted.
			if(doc.Properties().RenderSettings().m_bUseHiddenLights != m_bUseHiddenLights)
			{
				m_bUseHiddenLights = doc.Properties().RenderSettings().m_bUseHiddenLights;
				if(flamingoDoc != null)
					flamingoDoc.ModifiedFlags.m_bLightAdded = true;
			}


		}

		public override void OnAppSettingsChanged(IRhinoAppSettings new_app_settings)
		{
		}



		public override void  OnCreateView(MRhinoView rhino_view)
		{
		}

		public override void  OnDestroyView(MRhinoView rhino_view)
		{
		}

		public override void  OnSetActiveView(MRhinoView rhino_view)
		{
		}

		public override void  OnRenameView(MRhinoView rhino_view) 
		{
		}

		public override void  OnBeginCommand(IRhinoCommand command, IRhinoCommandContext context) 
		{
		}

		public override void  OnEndCommand(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result rc) 
		{
		}

		public override void OnAddObject(ref MRhinoDoc doc, ref MRhinoObject rhobject)
		{

			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);

			if(flamingoDoc!=null)
			{
				// The clipping plane registration and the renderable check are independent, so one
				// object can trigger both.
				if(IOn.object_type.clipplane_object == rhobject.ObjectType())
				{
					flamingoDoc.AddClippingPlane(rhobject.Attributes().m_uuid);
				}
				else if(Util.ObjectIsLightFixture(rhobject))
				{
					flamingoDoc.ModifiedFlags.m_bLightDeleted = true;			// treat like a deletion to make sure
				}

				// Set in addition to any light or clipping plane handling above.
				if(Util.ObjectIsRenderable(rhobject))
					flamingoDoc.ModifiedFlags.m_bRenderMeshAdded = true;
			}
		}

		public override void OnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhobject)
		{
			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);

			if(flamingoDoc!=null)
			{
				// Because this is an else-if, a renderable object never reaches the clipping plane
				// removal.
				if(Util.ObjectIsRenderable(rhobject))
					flamingoDoc.ModifiedFlags.m_bRenderMeshDeleted = true;

				else if(IOn.object_type.clipplane_object == rhobject.ObjectType())
				{
					flamingoDoc.RemoveClippingPlane(rhobject.Attributes().m_uuid);
				}

				if(Util.ObjectIsLightFixture(rhobject))
					flamingoDoc.ModifiedFlags.m_bLightDeleted = true;
			}
		}

		public override void OnReplaceObject(ref MRhinoDoc doc, ref MRhinoObject old_object, ref MRhinoObject new_object)
		{
			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);

			if(flamingoDoc != null)
			{
				// The old plane is removed before the new one is added, so when both share a UUID
				// it ends up registered.
				if(IOn.object_type.clipplane_object == old_object.ObjectType())
				{
					flamingoDoc.RemoveClippingPlane(old_object.Attributes().m_uuid);
				}

				if(IOn.object_type.clipplane_object == new_object.ObjectType())
				{
					flamingoDoc.AddClippingPlane(new_object.Attributes().m_uuid);
				}

				// Either side being a light fixture counts, which covers objects changing into or
				// out of a fixture.
				if(Util.ObjectIsLightFixture(old_object) || Util.ObjectIsLightFixture(new_object))
					flamingoDoc.ModifiedFlags.m_bLightDeleted = true;			// treat like a deletion to make sure

				// GetObjectRenderMeshes must hand back an array, even an empty one, since
				// GetLength is called on both results.
				IOnMesh[] meshes = null, newMeshes = null;
				Util.GetObjectRenderMeshes(old_object, out meshes);
				Util.GetObjectRenderMeshes(new_object, out newMeshes);
				// These record whether a side has render meshes built, which is a separate
				// question from ObjectIsRenderable.
				bool oldRenerable = meshes.GetLength(0) > 0;
				bool newRenerable = newMeshes.GetLength(0) > 0;
				// Decision table: old had meshes and new is renderable with meshes gives Modified;
				// old had meshes and new lacks meshes or is not renderable gives Deleted; old had
				// none and new has meshes, or new is renderable without built meshes, gives Added;
				// otherwise no flag.
				if(oldRenerable)
				{

					if(Util.ObjectIsRenderable(new_object))
					{
						// actual replacement of a renderable mesh with another renderable mesh - so we don't need to rebuild materials, camera, lights, whatever
						if(newRenerable)
							flamingoDoc.ModifiedFlags.m_bRenderMeshModified = true;
						else
							flamingoDoc.ModifiedFlags.m_bRenderMeshDeleted = true;
					}
					else
						flamingoDoc.ModifiedFlags.m_bRenderMeshDeleted = true;
				}
				else				// wasn't renderable before
				{
					// A new object with meshes counts as added without checking
					// ObjectIsRenderable.
					if(newRenerable)
						flamingoDoc.ModifiedFlags.m_bRenderMeshAdded = true;
					else 
					{	// wasn't renerable, is now
						// Covers a renderable object whose render meshes are not built yet.
						if(Util.ObjectIsRenderable(new_object))
							flamingoDoc.ModifiedFlags.m_bRenderMeshAdded = true;
					}
				}

			}
		}

		/// <summary>
		/// Mirrors OnAddObject, since an undeleted object re-enters the scene.
		/// </summary>
		public override void OnUnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhobject)
		{
			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);

			if(flamingoDoc != null)
			{
				if(Util.ObjectIsRenderable(rhobject))
					flamingoDoc.ModifiedFlags.m_bRenderMeshAdded = true;
				if(Util.ObjectIsLightFixture(rhobject))
					flamingoDoc.ModifiedFlags.m_bLightDeleted = true;

				if(IOn.object_type.clipplane_object == rhobject.ObjectType())
				{
					flamingoDoc.AddClippingPlane(rhobject.Attributes().m_uuid);
				}
			}
		}

		public override void OnPurgeObject(ref MRhinoDoc doc, ref MRhinoObject rhobject)
		{
		}

		public override void OnSelectObject(ref MRhinoDoc doc, IRhinoObject @object) 
		{
		}

		public override void OnSelectObjects(ref MRhinoDoc doc, IRhinoObject[] objects) 
		{
		}

		public override void OnDeselectObject(ref MRhinoDoc doc, IRhinoObject @object) 
		{
		}

		public override void OnDeselectObjects(ref MRhinoDoc doc, IRhinoObject[] objects) 
		{
		}

		public override void OnDeselectAllObjects(ref MRhinoDoc doc, int count) 
		{
		}

		public override void OnModifyObjectAttributes(ref MRhinoDoc doc, ref MRhinoObject rhobject, IRhinoObjectAttributes old_attributes) 
		{
			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);
			if(flamingoDoc!=null)
			{
				bool bLightObject = IOn.object_type.light_object == rhobject.ObjectType();

				// This samples the opposite category's flag, mesh for a light and light for a
				// mesh. The sample is kept in bOrigModified and the working result starts false.
				bool bSomethingRelevantModified = bLightObject ? flamingoDoc.ModifiedFlags.m_bRenderMeshModified : flamingoDoc.ModifiedFlags.m_bLightModified;
				bool bOrigModified = bSomethingRelevantModified;
				bSomethingRelevantModified = false;

				// Only light objects and renderable objects go on; everything else returns without
				// touching flags.
				if(!bLightObject)
				{
					if(!Util.ObjectIsRenderable(rhobject)) // not a mesh and not a light - don't care
						return;
				}

				IRhinoObjectAttributes attributes = rhobject.Attributes();

				if(flamingoDoc.UseObjectColors)
				{
					// A color edit matters only when the Flamingo document renders with object
					// colors. A color value change counts only when the color comes from the
					// object, not from its layer.
					if((attributes.ColorSource() != old_attributes.ColorSource()) ||
						(attributes.ColorSource()==IOn.object_color_source.color_from_object && attributes.m_color != old_attributes.m_color))
					{
						bSomethingRelevantModified = true;				// object colors have changed, so we only have to do a re-query now...
					}
				} 

				// Example: a renderable mesh whose material source stays material_from_object and
				// whose material index moves from 2 to 5. The result is set, so
				// m_bRenderMeshModified is raised, and m_bLightModified is raised too if it was
				// false.
				if(old_attributes.MaterialSource() == attributes.MaterialSource())
				{
					if(attributes.MaterialSource()==IOn.object_material_source.material_from_object && old_attributes.m_material_index != attributes.m_material_index)
						bSomethingRelevantModified = true;

					else if(attributes.MaterialSource()==IOn.object_material_source.material_from_layer && old_attributes.m_layer_index != attributes.m_layer_index)
						bSomethingRelevantModified = true;

					// Only transitions between normal and hidden count. Other mode changes, such
					// as to locked, are ignored, and the mode is checked only when the material
					// source did not change.
					if(old_attributes.Mode() == IOn.object_mode.normal_object && attributes.Mode() == IOn.object_mode.hidden_object)
						bSomethingRelevantModified = true;
					else if(attributes.Mode() == IOn.object_mode.normal_object  && old_attributes.Mode() == IOn.object_mode.hidden_object)
						bSomethingRelevantModified = true;
				}
				else
				{
					bSomethingRelevantModified = true;			// fully changed - proably going to a layer thing
				}

				// Light fixtures are renderable objects, so they can get light flags here and the
				// mesh flag below.
				if(Util.ObjectIsLightFixture(rhobject))
				{
					if(bSomethingRelevantModified)
						flamingoDoc.ModifiedFlags.SetLightFlags(true);
				}

				// A light object gets the whole light group set. Any other object gets only
				// m_bRenderMeshModified.
				if(bLightObject)
				{
					if(bSomethingRelevantModified != false)
						flamingoDoc.ModifiedFlags.SetLightFlags(true);
				}  else
				{
					if(bSomethingRelevantModified)
						flamingoDoc.ModifiedFlags.m_bRenderMeshModified = bSomethingRelevantModified;
				}

				// When the result is set and the sampled flag is not, the other category's flag
				// is raised as well. A flag that an earlier event had set is never cleared here.
				if(bSomethingRelevantModified && !bOrigModified)
				{
					if(bLightObject)
						flamingoDoc.ModifiedFlags.m_bRenderMeshModified = bSomethingRelevantModified;
					else
						flamingoDoc.ModifiedFlags.m_bLightModified = bSomethingRelevantModified;
				}
			}
		}

		public override void OnUpdateObjectMesh(ref MRhinoDoc doc, ref MRhinoObject @object, IOn.mesh_type mesh_type)
		{
			// Other mesh types are ignored; only render mesh rebuilds make the renderer's meshes
			// stale.
			if (mesh_type==IOn.mesh_type.render_mesh)
			{
				CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);
				if(flamingoDoc!=null)
					flamingoDoc.ModifiedFlags.m_bRenderMeshModified = true;
			}
		}

		//------------------------------------------------------------------------------
		// Layers
		//------------------------------------------------------------------------------

		public override void LayerTableEvent(IRhinoEventWatcher.layer_event l_event, IRhinoLayerTable layer_table, int layer_index, IOnLayer old_settings)
		{
			// Only layer modifications are handled; adding or deleting layers raises no flag here.
			if(IRhinoEventWatcher.layer_event.modify==l_event)
			{
				MRhinoDoc doc = layer_table.Document();
				CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);

				if(flamingoDoc!=null)
				{
					IRhinoLayer layer = layer_table[layer_index];

					// A color change counts only with object colors in use. Otherwise a change of
					// the layer's render material index raises the same mesh flag.
					if(flamingoDoc.UseObjectColors && old_settings.Color() != layer.Color())
					{
						flamingoDoc.ModifiedFlags.m_bRenderMeshModified = true;				// color is used in CreateMesh, so we have to rebuild everything
					}
					else if (layer.RenderMaterialIndex() != old_settings.RenderMaterialIndex()) 
					{
						flamingoDoc.ModifiedFlags.m_bRenderMeshModified = true;
					}

					// This is an exclusive-or: the flags are raised only when visibility actually
					// flipped in either direction.
					if(!layer.IsVisible() && old_settings.IsVisible() || layer.IsVisible() && !old_settings.IsVisible())
					{
						flamingoDoc.ModifiedFlags.m_bLightModified = true;						// visible flag is used to set light ON/OFF also
						flamingoDoc.ModifiedFlags.m_bRenderMeshModified = true;					// visible flag is used to set render mesh vis false/true

					}
				}
			}
		}


		public override void LinetypeTableEvent(IRhinoEventWatcher.linetype_event l_event, IRhinoLinetypeTable linetype_table, int linetype_index, IOnLinetype old_settings) 
		{
		}

		public override void InstanceDefinitionTableEvent(IRhinoEventWatcher.idef_event l_event, IRhinoInstanceDefinitionTable idef_table, int idef_index, IOnInstanceDefinition old_settings) 
		{
		}

		public override void LightTableEvent(IRhinoEventWatcher.light_event l_event, IRhinoLightTable light_table, int light_index, IOnLight old_settings) 
		{
			MRhinoDoc doc = light_table.Document();
			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);
			if(flamingoDoc!=null)
			{
				// Each light table event maps to exactly one flag; unlisted events do nothing.
				switch (l_event)
				{
					case IRhinoEventWatcher.light_event.add:
					case IRhinoEventWatcher.light_event.undelete:
						flamingoDoc.ModifiedFlags.m_bLightAdded = true;
						break;

					case IRhinoEventWatcher.light_event.delete:
						flamingoDoc.ModifiedFlags.m_bLightDeleted = true;
						break;

					case IRhinoEventWatcher.light_event.modify:
						flamingoDoc.ModifiedFlags.m_bLightModified = true;
						break;

					default:
						break;
				}
			}
		}

		public override void MaterialTableEvent(IRhinoEventWatcher.material_event m_event, IRhinoMaterialTable material_table, int material_index, IOnMaterial old_settings) 
		{
			MRhinoDoc doc = material_table.Document();
			CFlamingoNXtArDoc flamingoDoc = Util.ActiveDoc(ref doc);
			if(flamingoDoc!=null)
			{
				switch (m_event)
				{
					case IRhinoEventWatcher.material_event.add:
						IRhinoMaterial newOne = doc.m_material_table[material_index];
						// Flags a named material that carries a Flamingo family plug-in ID other
						// than this plug-in's own. Every add also sets m_bMaterialAdded.
						if(Util.FlamingoNXt().IsFlamingoUUID(newOne.m_plugin_id) && Util.FlamingoNXt().FlamingoNXtID != newOne.m_plugin_id && "" != newOne.m_material_name)
						{
							flamingoDoc.MaterialWithNameAddLibWasAdded = true;
						}
						flamingoDoc.ModifiedFlags.m_bMaterialAdded = true;
						break;
					case IRhinoEventWatcher.material_event.undelete:
						flamingoDoc.ModifiedFlags.m_bMaterialAdded = true;
						break;
					case IRhinoEventWatcher.material_event.delete:
						// The bitmaps removed are those of the material at this index as read
						// through the table.
						flamingoDoc.ModifiedFlags.m_bMaterialDeleted = true;
						// delete also the bitmaps in texture table
						Util.DeleteTextureBitmapsFromBitmapTable(material_table.Document(), material_table[material_index]);
						break;
					case IRhinoEventWatcher.material_event.modify:
						flamingoDoc.ModifiedFlags.m_bMaterialModified = true;
						// delete also the bitmaps in texture table
						string oldTexturesStr = string.Empty, curTexturesStr = string.Empty;
						// Both strings start empty, so a material without the texture bitmaps user
						// string compares equal to another without it, and nothing is deleted.
						old_settings.GetUserString("Flamingo nXt texture bitmaps", ref oldTexturesStr);
						material_table.Document().m_material_table[material_index].GetUserString("Flamingo nXt texture bitmaps", ref curTexturesStr);
						if(oldTexturesStr != curTexturesStr)
						{
							Util.DeleteTextureBitmapsFromBitmapTable(material_table.Document(), old_settings);  // delete the old
						}

						// if the old material is a flamingo one and new one isn't, this one has been overwritten wo/using the flamingoNXt commands, need to clear the material data and the name
						if(Util.FlamingoNXt().FlamingoNXtID == old_settings.m_plugin_id)
						{
							// Reached only when the old settings belonged to this plug-in. If the
							// current entry has another plug-in ID, its Flamingo data user string
							// and name are blanked so it no longer matches a Flamingo material.
							IOnMaterial tableMat =material_table[material_index];
							if(!m_bInModifyMaterial && Util.FlamingoNXt().FlamingoNXtID != tableMat.m_plugin_id)
							{
								m_bInModifyMaterial = true;
								OnMaterial aMat = new OnMaterial(tableMat);
								aMat.SetUserString(CFlamingoNXtArMaterials.MaterialDataUserStringID, "");
								aMat.m_material_name = "";
								doc.m_material_table.ModifyMaterial(aMat, material_index);
								m_bInModifyMaterial = false;
							}
						}


						break;
					default:
						break;

				}
			}
		}

		public override void TextureMappingTableEvent(IRhinoEventWatcher.texture_mapping_event t_event, IRhinoTextureMappingTable texture_mapping_table, int texture_mapping_index, IOnTextureMapping old_settings) 
		{
			// Every texture mapping event marks all render mesh flags, whatever its kind or index.
			CFlamingoNXtArDoc doc = Util.ActiveDoc();
			if(doc!=null)
				doc.ModifiedFlags.SetRenderMeshFlags(true);
		}


		public override void GroupTableEvent(IRhinoEventWatcher.group_event g_event, IRhinoGroupTable group_table, int group_index, IOnGroup old_settings) 
		{
		}
		public override void FontTableEvent(IRhinoEventWatcher.font_event f_event, IRhinoFontTable font_table, int font_index, IOnFont old_settings) 
		{
		}
		public override void DimStyleTableEvent(IRhinoEventWatcher.dimstyle_event d_event, IRhinoDimStyleTable dimstyle_table, int dimstyle_index, IOnDimStyle old_settings) 
		{
		}
		public override void HatchPatternTableEvent(IRhinoEventWatcher.hatchpattern_event h_event, IRhinoHatchPatternTable hatchpattern_table, int hatchpattern_index, IOnHatchPattern old_settings) 
		{
		}

		public override void UndoEvent(IRhinoEventWatcher.undo_event undo_event, uint undo_record_serialnumber, IRhinoCommand cmd)
		{
		}
	}
}

namespace FlamingoNXtNet
{
	#region SceneModified
	/// <summary>
	/// Dirty flags for one Flamingo document in four groups: material, render mesh, light and
	/// clipping plane. The watcher sets them as Rhino events arrive, and the read-only properties
	/// report each group as the OR of its flags. Set*Flags write a whole group at once, and
	/// ClearModifiedFlags resets everything to false.
	/// </summary>
	public class CFlamingoNXtSceneModified
	{
		/// <summary>
		/// Each flag only records that a kind of change happened since the last clear; none of them
		/// counts changes or names the objects involved.
		/// </summary>
		public bool		m_bMaterialModified;
		public bool		m_bMaterialAdded;
		public bool		m_bMaterialDeleted;
		public bool		m_bRenderMeshModified;
		public bool		m_bRenderMeshAdded;
		public bool		m_bRenderMeshDeleted;
		public bool		m_bRenderMeshVisibilityChanged;
		public bool		m_bLightModified;
		public bool		m_bLightAdded;
		public bool		m_bLightDeleted;
		public bool		m_bCPlaneAdded;
		public bool		m_bCPlaneDeleted;

		public CFlamingoNXtSceneModified()
		{
			Defaults();
		}

		/// <summary>
		/// Every flag starts false, so a new instance reports nothing modified.
		/// </summary>
		public void Defaults()
		{
			m_bMaterialModified = false;
			m_bMaterialAdded = false;
			m_bMaterialDeleted = false;
			m_bRenderMeshModified = false;
			m_bRenderMeshAdded = false;
			m_bRenderMeshDeleted = false;
			m_bRenderMeshVisibilityChanged = false;
			m_bLightModified = false;
			m_bLightAdded = false;
			m_bLightDeleted = false;
			m_bCPlaneAdded = false;
			m_bCPlaneDeleted = false;
		}

		/// <summary>
		/// Same as Defaults: every group, including the clipping plane flags, is reset.
		/// </summary>
		public void ClearModifiedFlags()
		{
			Defaults();
		}

		/// <summary>
		/// True if any one material flag is set; for example, a lone m_bMaterialDeleted makes this
		/// true.
		/// </summary>
		public bool MaterialModified
		{
			get {return m_bMaterialModified || m_bMaterialAdded || m_bMaterialDeleted;}
		}

		public bool RenderMeshModified
		{
			get {return m_bRenderMeshModified || m_bRenderMeshAdded || m_bRenderMeshDeleted || m_bRenderMeshVisibilityChanged;}
		}

		/// <summary>
		/// Combines the two groups above; light and clipping plane flags do not affect it.
		/// </summary>
		public bool MaterialOrRenderMeshModified
		{
			get {return MaterialModified || RenderMeshModified;}
		}

		public bool LightModified
		{
			get {return m_bLightModified || m_bLightAdded || m_bLightDeleted;}
		}

		public bool CPlaneModified
		{
			get {return m_bCPlaneAdded || m_bCPlaneDeleted;}
		}

		/// <summary>
		/// Sets the visibility flag along with the three mesh flags, so passing false clears the
		/// whole group, and RenderMeshModified then reads false.
		/// </summary>
		public void SetRenderMeshFlags(bool b)
		{
			m_bRenderMeshModified = b;
			m_bRenderMeshAdded = b;
			m_bRenderMeshDeleted = b;
			m_bRenderMeshVisibilityChanged = b;
		}

		public void SetMaterialFlags(bool b)
		{
			m_bMaterialModified = b;
			m_bMaterialAdded = b;
			m_bMaterialDeleted = b;
		}

		public void SetLightFlags(bool b)
		{
			m_bLightModified = b;
			m_bLightAdded = b;
			m_bLightDeleted = b;
		}

		public void SetCPlaneFlags(bool b)
		{
			m_bCPlaneAdded = b;
			m_bCPlaneDeleted = b;
		}
	}
	#endregion
}
