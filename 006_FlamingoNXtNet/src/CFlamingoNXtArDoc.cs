/*
 * Builds render scenes from the active Rhino document on top of the MArDoc renderer document, and
 * saves and loads the related render settings inside 3dm files. AddRhinoObjectMesh is the entry
 * point for each object. It validates the meshes and attaches light, daylight, decal and plant
 * data. It then goes through NewArMesh and InitializeMesh, which copy vertices, normals and
 * texture coordinates, split quads into triangles and resolve the material through
 * LoadMeshMaterial. Coordinates always pass through the object transform first and then the
 * model-units-to-meters scale from GetFlamingoModelTransform. RemoveAllGeometry resets the
 * per-scene state (face count, cached default material, the one-shot Prep flag), so it must run
 * before a new batch of meshes is added and Prep is called. WriteDocumentNXt and ReadDocumentNXt
 * share a versioned chunk layout whose field order must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using TallaVel;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using FlamingoNXtNet;
using FlamingoNXtNet.EventWatchers;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
	/// <summary>
	/// Adds Rhino-aware scene building, light bookkeeping and persisted settings to the renderer
	/// document. The Rhino document is never cached: RhinoDoc asks the application for the active
	/// document on each access, so every Rhino-dependent call works on whatever document is active
	/// at that moment.
	/// </summary>
	public class CFlamingoNXtArDoc : MArDoc
	{
	    /// <summary>
	    /// The order of steps matters here. m_SceneModifiedFlags is created before
	    /// SetLightingPreset runs at the end, because that call writes light flags through
	    /// ModifiedFlags. The render constraint values are static on CFlamingoNXtArView, so
	    /// constructing any document resets them for every view.
	    /// </summary>
	    internal CFlamingoNXtArDoc()
		{
			// OnEngineChangedHook is one static delegate shared by all documents. The handler
			// finds the right document by casting the sender.
			EngineChanged += OnEngineChangedHook;
			// Sun can be null, so its channel is only moved and initialised when the base document
			// provides one.
			if (Sun != null)
			{
				Sun.Channel = 0;   // move light to channel 0
				Sun.Init();
			}
			SkyChannel = 0;        // move sky lighting to channel 0
			GlowChannel = 1;       // move glow to channel 1

		    // The batch render, resolution settings and materials helpers all receive this
		    // document. Dispose releases the resolution settings and materials; WriteDocumentNXt
		    // and ReadDocumentNXt persist the batch render and materials in their own subchunks.
		    m_BatchRender = new FlamingoNXtBatchRender(this);

            m_RenderResolutionSettings = new FlamingoNXtRenderResolutionSettings(this, true, false);

			CFlamingoNXtArView.RenderConstraint = 0;           // 0=none  1=time  2=passes  3=file size
			CFlamingoNXtArView.RenderConstraintTime = 0;       // in seconds 0=no limit
			CFlamingoNXtArView.RenderConstraintPasses = 0;     // 0=no limit
			CFlamingoNXtArView.RenderWindowConstraint = 0;     // 0=none  1=time  2=passes  3=file size
			CFlamingoNXtArView.RenderWindowConstraintTime = 0; // in seconds 0=no limit
			CFlamingoNXtArView.RenderWindowConstraintPasses = 0; // 0=no limit

			m_materials = new CFlamingoNXtArMaterials(this);

			SetBgHdrSaturation(0, 3); // turn off Hdr image in background

			// This must exist before SetLightingPreset and before any setter that calls
			// ModifiedFlags, otherwise those calls would hit a null reference.
			m_SceneModifiedFlags = new CFlamingoNXtSceneModified();

			m_pViewToRender = null;
			m_bDocumentDataWasReadFrom3dmFile = false;
			m_bMaterialWithNameAddLibWasAdded = false;
			// -1 marks the default material as not registered yet. DefaultMaterialID registers it
			// lazily on first use.
			m_iDefaultMaterialID = -1;
			m_bUseMaterials = true;
			m_bUseObjectColors = false;
			m_perspective_projection = perspective_projection.use_default_projection;
			m_face_count = 0;

			NoTransparentAlpha = false;

			// LightingInfoString shows this file name when SkyType is 2.
			HdrFilename = "rnl_probe.hdr";
			HdrIntensity = 1.0f;

			// SetLightingPreset also overwrites HdrIntensity. With the studio preset it stays at
			// 1.0; only the exterior daylight preset raises it to 20.
			SetLightingPreset(kPresets.kPresetStudio);
		}

	    /// <summary>
	    /// Internal images are reloaded before the try block, so an exception there is not caught
	    /// here. Everything inside the try, including base.Dispose, swallows any exception.
	    /// Watchers are told about the disposal before any helper is released, so they can still
	    /// read document state.
	    /// </summary>
	    protected override void Dispose(bool doDispose)
		{
			Util.Toolkit().ReloadAllInternalImages();

			try
			{
				EventWatchers.Document.SendDisposing(this);

				// Managed helpers and the GUID lists are only released on an explicit dispose, not
				// on the finaliser path.
				if(doDispose)
				{
                    m_PostProcessListTable.Dispose();

					m_RenderResolutionSettings.Dispose();
					m_materials.Dispose();
					m_LightList.Clear();
					m_InstanceObjRefList.Clear();
					m_ClippingPlanes.Clear();
				}

				base.Dispose (doDispose);
			}
			catch
			{}
		}

		/// <summary>
		/// A null-guarded wrapper around the active Rhino document. Without an active document the
		/// call does nothing.
		/// </summary>
		public void SetRhinoDocModifiedFlag(bool bModified)
		{
			if (RhinoDoc != null)
				RhinoDoc.SetModifiedFlag(bModified);
		}

		/// <summary>
		/// Without an active Rhino document this reports false instead of throwing.
		/// </summary>
		public bool RhinoDocIsModified()
		{
			return ((RhinoDoc != null) && RhinoDoc.IsModified());
		}

		/// <summary>
		/// Empty GUIDs are ignored and return -1. For a known GUID the existing index comes back. A
		/// new GUID is appended, but -1 is still returned, because the index was looked up before
		/// the add. Example: with [A], adding B gives -1 and [A,B]; adding A again gives 0 and no
		/// duplicate.
		/// </summary>
		public int AddLightGuid(Guid guid)
		{
			int index = -1;
			if (guid != Guid.Empty)
			{
				index = LightGuidIndex(guid);
				if (index < 0)
					m_LightList.Add(guid);
			}
			return index;
		}

		public int LightGuidCount
		{
			get
			{
				return m_LightList.Count;
			}
		}

		/// <summary>
		/// A bounds-checked read that returns Guid.Empty for an out-of-range index instead of
		/// throwing.
		/// </summary>
		public Guid LightGuid(int i)
		{
			if ((i >= 0) && (i < m_LightList.Count))
				return m_LightList[i];
			return Guid.Empty;
		}

		/// <summary>
		/// Finds the highest lighting channel in use and returns that number plus one, kept within
		/// 1..8. The sky counts only when SkyType is 1 or 2, the sun only when it is on, and each
		/// light only when it is still in the document. Every channel is clamped to 0..7 first.
		/// Because counting starts from 1, the smallest possible result is 2. Example: sun on
		/// channel 0 and one light on channel 3 gives 3+1 = 4; a light on channel 12 clamps to 7
		/// and gives 8.
		/// </summary>
		public int LightGuidNumLightingChannels
		{
			get
			{
				int channels = 1; // light 0

				// Sky
				if (SkyOn)
				{
					if ((1 == SkyType) || (2 == SkyType))
						channels = Math.Max(channels, Math.Max(0, Math.Min(7, SkyChannel)));
				}

				// Sun
				if (Sun!=null && Sun.On)
					channels = Math.Max(channels, Math.Max(0, Math.Min(7, Sun.Channel)));

				MRhinoDoc doc = RhinoDoc;
				if (doc != null)
				{
					// When the render settings allow hidden lights, every tracked light counts;
					// otherwise a light counts only if its object is visible and the light is on.
					bool bUseHiddenLights = doc.Properties().RenderSettings().m_bUseHiddenLights;
					for (int i = 0; i < m_LightList.Count; i++)
					{
						// Deleted objects and objects without light user data are skipped, so
						// stale GUIDs in m_LightList do not add channels.
						MRhinoObject obj = doc.LookupObject(InternalFastLightGuid(i));
						if (null != obj && !obj.IsDeleted())
						{
							CFlamingoNXtLightUserData pUD = Util.GetLightUserData(obj);
							if (pUD != null)
							{
								CFlamingoNXtArLight pArLight = pUD.FlamingoNXtArLight;
								if (pArLight != null)
								{
									if (bUseHiddenLights || (obj.IsVisible() && pArLight.On))
										channels = Math.Max(channels, Math.Max(0, Math.Min(7, pArLight.Channel)));
								}
							}
						}
					}
				}
				return Math.Max(1, Math.Min(8, (channels + 1)));
			}
		}

		/// <summary>
		/// Any light that uses the object color has its color replaced with white before the base
		/// registers it. This changes the passed light object itself.
		/// </summary>
		public override int AddLight(MArLight light)
		{
			if (light.UseObjectColor)
				light.Color = new ArNxtColor(1.0f, 1.0f, 1.0f);
            return base.AddLight(light);
		}


		/// <summary>
		/// Unlike LightGuid there is no range check, so a bad index throws from the List indexer.
		/// Callers keep i below LightGuidCount.
		/// </summary>
		public Guid InternalFastLightGuid(int i)
		{
			return m_LightList[i];
		}

		/// <summary>
		/// Removes the first match only. AddLightGuid never stores duplicates, so at most one entry
		/// exists.
		/// </summary>
		public void RemoveLightGuid(Guid guid)
		{
			// remove light guid from list of lights
			int index = LightGuidIndex(guid);
			if (index >= 0)
				m_LightList.RemoveAt(index);
		}

		public int LightGuidIndex(Guid guid)
		{
			return m_LightList.IndexOf(guid);
		}

		/// <summary>
		/// Returns the live list. RemoveAllGeometry and Dispose clear it in place.
		/// </summary>
		public FlamingoNXtInstObjRecList InstanceObjRefList
		{
			get
			{
				return m_InstanceObjRefList;
			}
		}




        /// <summary>
        /// Resets the per-scene state before a new batch of meshes is added. The face count and
        /// mesh-added flag start over, Prep is re-armed so the next Prep call runs the base again,
        /// and the cached default material ID is forgotten so DefaultMaterialID registers it anew.
        /// New material indices are cleared too.
        /// </summary>
        public override void RemoveAllGeometry()
		{
		    m_bAddRhinoObjectMeshCalled = false;
			FaceCount = 0; // reset for geometry with mesh

			m_bCallPrep = true;

			m_iDefaultMaterialID = -1;

			ModifiedFlags.Defaults();
			Materials.ClearNewMaterialIndex();

			// GroundPlaneEnabled is saved and restored around the base call, so the user's ground
			// plane choice survives whatever the base clearing does to it.
			bool bDoGround = GroundPlaneEnabled;
			base.RemoveAllGeometry();
			GroundPlaneEnabled = bDoGround;

			m_InstanceObjRefList.Clear();
		}


		/// <summary>
		/// Adds one Rhino object, given as one or more render meshes, to the scene. It returns
		/// false for null or empty meshes, for lights that are neither on nor visible, when
		/// building the mesh fails, or when End reports failure. Light and daylight data are
		/// attached before the mesh is built, decals and plant ground cover after it. Plants are
		/// generated only after End.
		/// </summary>
		public bool AddRhinoObjectMesh(
		    IRhinoObject obj,
		    IRhinoObject topobj,
		    IRhinoObject parentobj,
            IOnMesh[] render_mesh,
            IOnXform xform,
            IRhinoMaterial material,
		    int iBlockGroupID)
		{
			if (render_mesh==null)
				return false;

			int vertex_count = 0;
			int face_count = 0;

		    int mesh_count;
		    IOnMesh mesh;

            // count vertices and faces, empty meshes are not committed to the renderer
			for (mesh_count = 0; mesh_count < render_mesh.Length; mesh_count++)
            {
                mesh = render_mesh[mesh_count];
                if(null != mesh)
                {
                    vertex_count += mesh.m_V.Count();
                    face_count += mesh.m_F.Count();
                    mesh = null;
                }
            }

			// Example: an array holding one null mesh and one mesh with 0 faces gives face_count
			// 0, so the object is reported on the Rhino command line and skipped.
			if ((1 > vertex_count) || (1 > face_count))
			{
				RhUtil.RhinoApp().Print(string.Format(Localization.LocalizeString("*rhino mesh error* Flamingo encountered a mesh with {0} faces and {1} vertices\n", 166),
                    face_count, vertex_count));
				return false;
			}

			CFlamingoNXtArLight light = null;
			if (obj != null)
			{
				CFlamingoNXtLightUserData ud = Util.GetLightUserData(obj);
				if (ud != null)
				{
					light = ud.FlamingoNXtArLight;
					if (light != null)
						light = light.Duplicate();
				}
                if (light != null)
                {
                    CFlamingoNXtLightOnUserData pOnud = FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.GetAttributeUserData(obj);
                    if (pOnud != null)
                    {
                        // Distributions 2 and 3 both take their location and direction from the
                        // object. Only distribution 2 also gets an orientation axis and a default
                        // beam.
                        switch (light.Distribution)
                        {
                            case 2:// rc_rectangular
                            case 3:
                                if (obj != null)
                                {
                                    OnBoundingBox pBBox = new OnBoundingBox();
                                    if (pBBox != null)
                                    {
                                        // The light is placed at the centre of the object's tight
                                        // bounding box. If no box can be computed, the light keeps
                                        // its stored location and direction.
                                        if (obj.GetTightBoundingBox(ref pBBox))
                                        {
                                            double sc = 1.0;
                                            OnXform xfmScale = new OnXform();
                                            // sc receives the document scale, and useScale is
                                            // false for meter documents. Example: in a millimeter
                                            // model the centre (1000,0,0) becomes (1,0,0) after
                                            // the 0.001 scale.
                                            bool useScale = GetFlamingoModelTransform(ref xfmScale, ref sc);
                                            On3dPoint center = pBBox.Center();
                                            if (useScale)
                                                center.Transform(xfmScale);
                                            light.Location = Util.ArNxt3fPointFromOn3dPoint(center);
                                            // The direction comes from the attribute user data,
                                            // not from the object geometry. It is made unit length
                                            // before being handed to the renderer.
                                            On3dVector dir = new On3dVector(pOnud.m_direction);
                                            dir.Unitize();
                                            light.Direction = (Util.ArNxt3fVectorFromOn3dVector(dir));
                                            int flags = light.Flags;    // 0 : Emits from one side, 1 : Emits against the Direction, 2 : Emits bi-directionally
                                            if (light.Distribution == 2)// rc_rectangular
                                            {
                                                // A plane built from the centre and the light
                                                // direction as its normal provides an x axis that is
                                                // perpendicular to the direction, and that axis
                                                // orients the rectangle.
                                                OnPlane dirPln = new OnPlane(center, dir);

                                                // plane XAxis gives the orientation of the rectangular light
                                                On3dVector x = new On3dVector(dirPln.xaxis);
                                                x.Unitize();
                                                light.XAxis = (Util.ArNxt3fVectorFromOn3dVector(x));
                                                // A beam of zero or less is replaced by π·0.125
                                                // (about 0.39).
                                                if (light.Beam <= 0.0)
                                                    light.Beam = (float)(OnUtil.On_PI * 0.125);
                                                dirPln.Dispose();
                                                dirPln = null;
                                                x.Dispose();
                                                x = null;
                                            }
                                            xfmScale.Dispose();
                                            xfmScale = null;
                                            dir.Dispose();
                                            dir = null;
                                            center.Dispose();
                                            center = null;
                                        }
                                        if (pBBox != null)
                                            pBBox.Dispose();
                                        pBBox = null;
                                    }
                                }
                                break;
                        }
                        pOnud = null;
                    }
                    // ud is non-null here, because light can only be non-null when it was read
                    // from ud above.
                    if (ud.UseIESFile)
                        ud.ConvertLightToIES(light);
                }
				ud = null;
			}


			CFlamingonXtArDocMeshParams mp = new CFlamingonXtArDocMeshParams();

			if (light!=null)
			{
				// Light meshes start from the default light parameters and take their visibility
				// from the light. A light that is both off and invisible would add nothing, so the
				// object is dropped with false.
				mp.SetDefaultLightParams();
                mp.m_bVisible = light.Visible;
                if (!light.On && !mp.m_bVisible)
                    return false;
                // Only lights that are on are registered. The returned index reaches
                // InitializeMesh through mp and becomes the mesh's LightSource.
                if (light.On)
                    mp.m_iLightIndex = AddLight(light);
			}

			// set light, shadow, visibility, data attach flags for created ArMesh
			CFlamingoNXtObjectUserData pObjectUD = Util.GetObjectUserData(new MRhinoObjRef(obj));
			int n = -1;
			// Daylight applies only to objects that are not lights. Its index n is stored on the
			// mesh after the mesh is built.
			if (pObjectUD != null && pObjectUD.Daylight && light == null)
			{
				MArLight pDaylight = new MArLight();
				pDaylight.Distribution = (int)MArLight.kDistribution.kDaylight;// dl_lalpar
				pDaylight.Geometry = 5;// g_disk
				n = AddDaylight(pDaylight);
				pDaylight.Dispose();
				pDaylight = null;
			}

			// Returns null when the mesh has no faces or vertices, when Begin fails, or when any
			// vertex, face or exception aborts InitializeMesh.
			MArMesh ar_mesh = NewArMesh(obj, topobj, parentobj, render_mesh, xform, material, iBlockGroupID, ref mp);
			if (ar_mesh==null)
				return false;

			// Alpha channel, caustics and thin flags come from the object user data. Without that
			// data the mesh keeps its defaults.
			if (null != pObjectUD)
			{
				// just object alpha channel off and on for now
				ar_mesh.AlphaChannelOn = pObjectUD.AlphaChannel;
				ar_mesh.Caustics = pObjectUD.Caustics;
				ar_mesh.Thin = pObjectUD.Thin;

				if (n>=0)
					ar_mesh.Daylight = n;
			}

			// check for texture mapping.
			LoadDecals(obj, topobj, parentobj, render_mesh, ar_mesh, xform);

            
			bool bStatus = true;

			// Grass object plugins
			CFlamingoNXtPlantOnUserData pPlantUD = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.GetAttributeUserData(obj);
			MArPlant pNewGrass = null;
			if (pPlantUD != null)
				pNewGrass = pPlantUD.AttachGroundCoverToArMesh(this, ref ar_mesh);

			pPlantUD = null;

			// finished setting the ar_mesh and it's transformation matrix
			if (ar_mesh.End() <= -10000)
				return false;

			if (pNewGrass != null)
				pNewGrass.Generate();  // this may re-allocate the mesh block

			if (bStatus)
			{
				// FaceCount is read after End. It counts triangles, so a quad in the source mesh
				// adds 2 to the document total.
				IncrementFaceCount(ar_mesh.FaceCount);
				bStatus = true;
			}

			if (bStatus)
				m_bAddRhinoObjectMeshCalled = true;

			if (pNewGrass != null)
				pNewGrass = null;
		    pObjectUD = null;
		    light = null;
		    mp = null;
			ar_mesh.Dispose();
			ar_mesh = null;
			return bStatus;
		}

		/// <summary>
		/// Copies the object's decals onto the render mesh. Decals with projection 3 are skipped
		/// unless every mesh carries texture coordinates. Each kept decal is copied, moved by the
		/// object transform, then scaled to meters, then has its frame re-synchronised. This order
		/// matches the order InitializeMesh uses for vertex positions.
		/// </summary>
		public void LoadDecals(IRhinoObject obj, IRhinoObject topobj, IRhinoObject parentobj, IOnMesh[] meshes, MArMesh ar_mesh, IOnXform xform)
		{
			// A null object or an object without decal user data adds no decals.
			CFlamingoNXtDecalOnUserData onud = obj==null? null : FlamingoNXtOnUserData<CFlamingoNXtDecalOnUserData>.GetAttributeUserData(obj);
			if (null != onud)
			{
				foreach (FlamingoNXtArDecal decal in onud.Decals)
				{
					if(null != decal)
					{
						if (3 != decal.Projection || Util.MeshesHaveTCs(meshes))
						{
							FlamingoNXtArDecal xvalDecal = new FlamingoNXtArDecal(decal); // transform decal and create new Ar texture

							// check for any distortion to the mesh or texture
							if (!xform.IsIdentity())
								xvalDecal.Transform(xform);

							// check for any transformation from Rhino to FL.Ar
							OnXform xfmScale = new OnXform();
							if (GetFlamingoModelTransform(ref xfmScale))
								xvalDecal.Transform(xfmScale);

							// must do after applying xforms to decal
							xvalDecal.SynchDecalFrame();
							ar_mesh.AddDecal(xvalDecal);  // makes separate copy of xvalDecal

							xfmScale.Dispose();
							xfmScale = null;
							xvalDecal.Dispose();
							xvalDecal = null;
						}
					}
				}
			}
			onud = null;
		}

	    /// <summary>
	    /// Resets m_bMeshMappingSet, so each new mesh decides its own mapping. InitializeMesh and
	    /// LoadRhinoMaterialTextures may set it again. Returns null when NewMesh fails or
	    /// initialisation fails.
	    /// </summary>
	    private MArMesh NewArMesh(
            IRhinoObject obj, 
            IRhinoObject topobj,
            IRhinoObject parentobj,
		    IOnMesh[] render_mesh, 
            IOnXform xform, 
            IRhinoMaterial material, 
            int iBlockGroupID,
		    ref CFlamingonXtArDocMeshParams mp)
		{
            m_bMeshMappingSet = false;

			MArMesh pNewArMesh = NewMesh();
			if (pNewArMesh != null)
			{
				if (InitializeMesh(obj, topobj, parentobj, render_mesh, xform, material, iBlockGroupID, ref pNewArMesh, ref mp))
					return pNewArMesh;
				pNewArMesh = null;
			}
			return pNewArMesh;
		}

	    /// <summary>
	    /// Zero or negative additions are ignored. The running total is returned.
	    /// </summary>
	    private int IncrementFaceCount(int add)
		{
			if (add > 0)
				m_face_count = m_face_count + add;
			return m_face_count;
		}

	    /// <summary>
	    /// Checks a mesh face stored as four vertex indices, where a triangle repeats v2 in v3. All
	    /// four indices must lie in [0, vertex_count), the first three must differ, and v3 must
	    /// either equal v2 or differ from v0 and v1. Examples with 3 vertices: (0,1,2,2) is a valid
	    /// triangle; (0,1,2,0) fails because v3 repeats v0; (0,1,2,3) fails because 3 is out of
	    /// range.
	    /// </summary>
	    private bool ONMeshFace_IsValid(int v0, int v1, int v2, int v3, int vertex_count)
		{
			return (v0 >= 0 && v0 < vertex_count &&
				v1 >= 0 && v1 < vertex_count &&
				v2 >= 0 && v2 < vertex_count &&
				v3 >= 0 && v3 < vertex_count &&
				v0 != v1 && 
				v1 != v2 &&
				v2 != v0 &&
                (v2 == v3 || (v0 != v3 && v1 != v3)));
		}

		/// <summary>
		/// A null mapping is replaced by a surface-parameter mapping, and a null transform by
		/// OnXform(1).
		/// </summary>
		private void SetTextureCoordinatesToMesh(IOnMesh mesh, OnTextureMapping pMapping, OnXform pXformLocal)
		{
			if (null == pMapping)
			{
				pMapping = new OnTextureMapping();
				pMapping.SetSurfaceParameterMapping();
			}

			if (null == pXformLocal)
				pXformLocal = new OnXform(1);

			if ((int)IOnTextureMapping.TYPE.srfp_mapping == (int)pMapping.m_type)
			{
				mesh.m_S.Count();
			}
		}

        /// <summary>
        /// Chooses which of the object's texture mappings to use. The first choice is the one
        /// registered for the current default render application, the second is the one for Rhino's
        /// own renderer, and the last is the first non-null entry in the object's list. Returns
        /// null for a null object or an object with no mappings.
        /// </summary>
        private IOnMappingRef GetValidMappingRef(IRhinoObject pObject)
        {
            if (pObject == null)
                return null;

            IOnObjectRenderingAttributes attribs = pObject.Attributes().m_rendering_attributes;

            if (attribs.m_mappings.Count() == 0)
                return null;

            Guid rappGuid = RhUtil.RhinoApp().GetDefaultRenderApp();
            IOnMappingRef mappingRef = attribs.MappingRef(ref rappGuid); // get render app mapping

            Guid rappGuid2;
            if(null == mappingRef) // use Rhino default render mapping
            {
                rappGuid2 = RhUtil.RhinoApp().RhinoRenderPlugInUUID();
                mappingRef = attribs.MappingRef(ref rappGuid2);
            }

            int ndx = 0;
            while(null == mappingRef && ndx < attribs.m_mappings.Count())
                mappingRef = attribs.m_mappings[ndx++];

            attribs = null;

            return mappingRef;
        }

	    /// <summary>
	    /// Looks up mapping channel iChannelId in the object's chosen mapping reference. On a
	    /// match, the channel's object transform is copied into xformLocalOut, and the result is
	    /// whether the document mapping table holds the mapping with that id. It returns false
	    /// without a document, without a mapping reference, or when no channel has that id.
	    /// </summary>
	    private bool Mapping(IRhinoObject pRhinoObject, int iChannelId, ref OnTextureMapping mappingOut, ref OnXform xformLocalOut)
        {
            MRhinoDoc pRhinoDoc = pRhinoObject == null ? null : pRhinoObject.Document();
            if (pRhinoDoc == null)
                return false;

            IOnMappingRef pMappingRef = GetValidMappingRef(pRhinoObject);
            if(null != pMappingRef)
            {
                // find mapping channel with correct id
                MRhinoTextureMappingTable pMappingTable = pRhinoDoc.m_texture_mapping_table;

                for (int iChannel = 0; iChannel < pMappingRef.m_mapping_channels.Count(); iChannel++)
                {
                    IOnMappingChannel pChannel = pMappingRef.m_mapping_channels[iChannel];
                    if (pChannel.m_mapping_channel_id == iChannelId)
                    {
                        xformLocalOut = new OnXform(pChannel.m_object_xform);
                        Guid id = pChannel.m_mapping_id;
                        return pMappingTable.GetTextureMapping(ref id, ref mappingOut);
                    }
                    pChannel = null;
                }
            }

            pRhinoDoc = null;
            pMappingRef = null;
            return false;
        }

		/// <summary>
		/// The setter asks for render meshes to be rebuilt on every assignment, even when the value
		/// does not change. It does not mark the Rhino document modified. The value is saved in the
		/// document data chunk from minor version 1.
		/// </summary>
		public bool UseTCsForMaterialMapping
		{
			get
			{
				return m_bUseTCsForMaterialMapping;
			}
			set
			{
				ModifiedFlags.SetRenderMeshFlags(true);
				m_bUseTCsForMaterialMapping = value;
			}
		}

    	/// <summary>
    	/// Fills tcs with texture coordinates for one mesh. With bUseDefaultTCs set,
    	/// surface-parameter coordinates are used. Otherwise the object's mapping channel 1 is
    	/// used, and every point is moved by that channel's object transform when the transform is
    	/// not the identity. If no such channel exists, the mesh's own m_T coordinates are copied
    	/// point by point.
    	/// </summary>
    	private void PrepareForMapping(
            IRhinoObject obj,
            IRhinoObject topobj,
            IRhinoObject parentobj,
            IOnMesh mesh, 
            IOnXform xform, 
            ref MArMesh ar_mesh, 
            ref ArrayOn2fPoint tcs, 
            bool bHasArMapping, 
            bool bUseDefaultTCs)
		{
            if (bUseDefaultTCs)
            {
                OnTextureMapping map = new OnTextureMapping();
                if (map != null)
                {
                    map.SetSurfaceParameterMapping();
                    map.GetTextureCoordinates(mesh, ref tcs);
                    map.Dispose();
                }
                map = null;
            }
            else
            {
                OnXform xformLocal = new OnXform();
                OnTextureMapping pMapping = new OnTextureMapping();
                if ((null != pMapping) && Mapping(obj, 1, ref pMapping, ref xformLocal))
                {
                    if ((int)IOnTextureMapping.TYPE.srfp_mapping != (int)pMapping.m_type)
                        SetTextureCoordinatesToMesh(mesh, pMapping, xformLocal);

                    pMapping.GetTextureCoordinates(mesh, ref tcs);

                    // mapping channel from object might include object transformations like anti symetrical transforms etc
                    // so we call Mapping( pObject, 1,&mapping, xfm) which returns an xform that include these
                    if (!xformLocal.IsIdentity())
                    {
                        for (int ndx = 0; ndx < tcs.Count(); ndx++)
                        {
                            tcs[ndx].Transform(xformLocal);
                        }
                    }
                    
                    if(null != pMapping)
                        pMapping.Dispose();
                    pMapping = null;

                    xformLocal.Dispose();
                    xformLocal = null;
                }
                else // if object mapping isn't found, use existing UVW's from mesh
                {
                    if (0 < mesh.m_T.Count())
                    {
                        // Reserve followed by SetCount sizes tcs to exactly the mesh's coordinate
                        // count before the element-wise copy.
                        tcs.Reserve(mesh.m_T.Count());
                        tcs.SetCount(mesh.m_T.Count());

                        for (int ndx = 0; ndx < tcs.Count(); ndx++)
                        {
                            tcs[ndx].x = mesh.m_T[ndx].x;
                            tcs[ndx].y = mesh.m_T[ndx].y;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Holds the uvw transform of the first texture reported for the current mesh.
        /// InitializeMesh clears it before loading the mesh material.
        /// </summary>
        private IOnXform m_TextureXForm;
        /// <summary>
        /// The delegate behind the OnLoadMaterialTexture event. LoadRhinoMaterialTextures invokes
        /// it for each image it places into a material.
        /// </summary>
        private OnLoadMaterialTextureDelegate cm;

		/// <summary>
		/// Only the first texture seen after the reset in InitializeMesh is kept; later ones are
		/// ignored.
		/// </summary>
		private void CFlamingoNXtArDoc_OnLoadMaterialTexture(MArMaterial ar_mat, int image_index, IOnTexture texture)
		{
			if (m_TextureXForm == null)
				m_TextureXForm = texture.m_uvw;  // make a copy on the first one we see
		}

		/// <summary>
		/// Fills a newly created render mesh from all submeshes in one shared vertex buffer.
		/// Submeshes are written in order, and each one's face indices are offset by the vertices
		/// written before it. The mapping is decided first, then the light and visibility flags
		/// from mp, then the material, then vertices and faces. Any exception is caught, so the
		/// caller just sees false.
		/// </summary>
		private bool InitializeMesh(
            IRhinoObject obj, 
            IRhinoObject topobj,
            IRhinoObject parentobj,
            IOnMesh[] meshes, 
            IOnXform xform, 
            IRhinoMaterial material, 
            int iBlockGroup, 
            ref MArMesh ar_mesh, 
            ref CFlamingonXtArDocMeshParams mp)
		{
			try
			{
				// allocate arrays based dependent on polygon type and existence of texture coordinates

				int vertex_count=0;
				int face_count=0;
				int mesh_w_tcs_count=0;
			    int mesh_index;
			    IOnMesh rhMesh;
				// count vertices and faces, empty meshes are not committed to the renderer
				for (mesh_index = 0; mesh_index < meshes.Length; mesh_index++)
                {
                    rhMesh = meshes[mesh_index];
                    if(null != rhMesh)
                    {
                        vertex_count += rhMesh.m_V.Count();
                        face_count += rhMesh.m_F.Count();
                        if (rhMesh.HasTextureCoordinates() && 0 < rhMesh.m_T.Count())
                        {
                            mesh_w_tcs_count++;
                        }
                        rhMesh = null;
                    }
                }

				// This matches the empty check in AddRhinoObjectMesh, so NewArMesh never begins an
				// empty mesh.
				if (1 > face_count || 1 > vertex_count)
				{
					return false;
				}

				// Texture coordinates are written only if every array entry has them, and a null
				// entry counts against that. Example: three entries, one null and two with
				// coordinates, gives 2 != 3, so no coordinates are written for any of them.
				bool bPolyTypeHasTCs = (mesh_w_tcs_count == meshes.Length);

				// Begin sizes the buffer for the total vertex count of all submeshes. A result
				// below 1 aborts.
				if (1 > ar_mesh.Begin(vertex_count, bPolyTypeHasTCs, false, iBlockGroup))
				    return false;


				if (!m_bMeshMappingSet)
				{
					CFlamingoNXtMappingOnUserData pMappingUD = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(obj);
					// A non-zero m_iType means the object carries an explicit mapping. When the
					// object transform is not the identity, a duplicate of the user data is
					// transformed and disposed in finally, so the stored mapping never changes.
					if (pMappingUD != null && 0 != pMappingUD.m_iType) // explicit mapping
					{
						MArMapping pMapping = null;
						if (xform != null && xform.IsValid() && !xform.IsIdentity())
						{
                            CFlamingoNXtMappingOnUserData pTempMappingUD = pMappingUD.Duplicate();
                            try
                            {
                                pTempMappingUD.Transform(new MIROZO.OpenNURBS.ValueTypes.Xform(xform));
                                pMapping = pTempMappingUD.ArMapping;
                            }
                            finally
                            {
                                if (pTempMappingUD != null)
                                    pTempMappingUD.Dispose();
                            }
						}
						else
						{
							pMapping = pMappingUD.ArMapping;
						}

						if (pMapping != null)
						{
							m_bMeshMappingSet = true;
							ar_mesh.Mapping = pMapping;
						}
						pMappingUD = null;
					}
					else // try to set default channel
					{
						// Without an explicit mapping, a default mapping channel on the object
						// installs a mapping initialised with 7. This path leaves
						// m_bMeshMappingSet false, so LoadRhinoMaterialTextures may still replace
						// that mapping.
						IOnMappingChannel map = Util.GetDefaultMappingChannelFromObject(obj);
						if (map != null)
						{
							MArMapping mapping = new MArMapping();
							if (mapping != null)
							{
								mapping.Init(7);
								ar_mesh.Mapping = mapping;
							}
						}
					}

				}

				// Negative indices in mp mean "not set", and those attributes keep the mesh
				// defaults.
				if (mp.m_iLightIndex >= 0)
					ar_mesh.LightSource = mp.m_iLightIndex;

				if (mp.m_iLuminaire >= 0)
					ar_mesh.Luminaire = mp.m_iLuminaire;

				// The glow value is stored as a number but applied as a flag, so any positive
				// value turns glow on.
				if (mp.m_iLuminaireGlow >= 0)
					ar_mesh.LuminaireGlow = mp.m_iLuminaireGlow > 0;

				ar_mesh.Visible = mp.m_bVisible;
				ar_mesh.CastsShadows = mp.m_bCastsShadows;
				ar_mesh.CastsIndirectSunShadows = mp.m_bCastsIndirectSunShadows;
				ar_mesh.DontReflectSunOrSky = mp.m_bDontReflectSunOrSky;

				// The handler is subscribed only once, while cm is still null. The transform is
				// cleared before LoadMeshMaterial, so the handler records the first texture of
				// this mesh rather than of an earlier one.
				m_TextureXForm = null;
                if(null == cm)
				    OnLoadMaterialTexture += CFlamingoNXtArDoc_OnLoadMaterialTexture;

				// The material is loaded after the mapping step, so LoadRhinoMaterialTextures sees
				// whether a mapping was already installed.
				LoadMeshMaterial(obj, topobj, parentobj, meshes, ar_mesh, null, material, iBlockGroup);

                OnXform surfaceScale = new OnXform();
                // bTransform is false for meter documents, which skips the per-vertex scale.
                bool bTransform = GetFlamingoModelTransform(ref surfaceScale);
				bool bApplyXforms = ((null != xform) && xform.IsValid() && !xform.IsIdentity());
				int basevertexindex = 0;

                bool bSwapXFlipX = false, bSwapYFlipY = false, bSwapZFlipZ = false;

                // On hosts older than version 5, a negative diagonal entry in the object transform
                // negates that normal component before the transform is applied. Example: a mirror
                // in X has m[0][0] = -1, so every normal's x is flipped.
                if(!Util.FlamingoNXt().IsRhinoVersion5OrNewer)
                {
                    // on geometry clones in the 3dm we need to transform mesh normal vectors
                    // when the xform is mirroring so that light direction is correct
                    // this problem doenst exist in Rhino because all direction vectors are calculated on the fly.
                    if (xform.get_m_xform(0, 0) < 0.0)
                        bSwapXFlipX = true;

                    if (xform.get_m_xform(1, 1) < 0.0)
                        bSwapYFlipY = true;

                    if (xform.get_m_xform(2, 2) < 0.0)
                        bSwapZFlipZ = true;
                }

				// for every sub mesh in the mesh group
				int meshesCount = meshes.Length;
			    int meshIndex;
			    IOnMesh mesh;
			    for (meshIndex = 0; meshIndex < meshesCount; meshIndex++)
				{
					mesh = meshes[meshIndex];
					if(null == mesh)
						continue;

					// vertices start

					if (mesh.m_V.Count() <= 0 || mesh.m_V.Count() <= 0)
						continue;

					// Normals are read with the same index as the vertex, so they must match m_V
					// one to one.
					bool bMeshHasNormals = (mesh.m_N.Count() > 0);
                    ArrayOn2fPoint pTheMeshTCs = null;
                    int addFaceResult = 0;

					On3fPoint In = new On3fPoint();
					ArNxt3fPoint In2 = new ArNxt3fPoint();
					ArNxt3fVector In3 = new ArNxt3fVector();
					ArNxt2f In4 = new ArNxt2f();

                    On3fVector xformedVector = new On3fVector(0.0f, 0.0f, 0.0f);

					// Example of the position order: in a millimeter model, vertex (500,0,0) under
					// a translation of (500,0,0) becomes (1000,0,0), and the 0.001 scale then
					// gives (1,0,0) in meters. Normals only get the flips and the object
					// transform, never the unit scale.
					for(int vertextIndex = 0; vertextIndex < mesh.m_V.Count(); vertextIndex++)
					{
                        float x, y, z;
                    
                        x = y = z = 0.0f;

                        mesh.m_V.TryFastGet(vertextIndex, out x, out y, out z);
                        In.x = x;
                        In.y = y;
                        In.z = z;

						if (bMeshHasNormals)
						{
                            x = y = z = 0;
                            mesh.m_N.TryFastGet(vertextIndex, out x, out y, out z);
                            In3.m_x = bSwapXFlipX ? -x : x;
							In3.m_y = bSwapYFlipY ? -y : y;
							In3.m_z = bSwapZFlipZ ? -z : z;

							if (bApplyXforms)
							{
                                xformedVector.Set(In3.m_x, In3.m_y, In3.m_z);
                                xformedVector.Transform(xform);
								In3.m_x = xformedVector.x;
								In3.m_y = xformedVector.y;
								In3.m_z = xformedVector.z;
							}
						}

						if (bPolyTypeHasTCs)
						{
							if (pTheMeshTCs==null)
							{
                                x = y = z = 0;
                                mesh.m_T.TryFastGet(vertextIndex, out x, out y);
                                In4.m_a = x;
                                In4.m_b = y;
							}
							else
							{
                                x = pTheMeshTCs[vertextIndex].x;
                                y = pTheMeshTCs[vertextIndex].y;
								In4.m_a = x;
								In4.m_b = y;
							}
						}

						if (bApplyXforms)
							In.Transform(xform);

						if (bTransform)
							In.Transform(surfaceScale);

						In2.m_x = (float)In.x;
						In2.m_y = (float)In.y;
						In2.m_z = (float)In.z;

						// set vertex
						int ndx = 0;
						// All four variants write to the same slot, the local index plus
						// basevertexindex, and leave out the attributes this mesh lacks. A
						// negative result aborts the whole mesh.
						if (bMeshHasNormals && bPolyTypeHasTCs)
                        {                            
							ndx = ar_mesh.AddVertex(vertextIndex + basevertexindex, ref In2, In3, In4, null, null);
						}
						else if (bMeshHasNormals)
						{
                            ndx = ar_mesh.AddVertex(vertextIndex + basevertexindex, ref In2, In3, null, null, null);
						}
						else if (bPolyTypeHasTCs)
						{
                            ndx = ar_mesh.AddVertex(vertextIndex + basevertexindex, ref In2, null, In4, null, null);
						}
						else
						{
                            ndx = ar_mesh.AddVertex(vertextIndex + basevertexindex, ref In2, null, null, null, null);
						}

						if (ndx < 0)
						    return false;
					}
					// vertices end

					// faces start
                    int vertexCount = mesh.VertexCount();
                    ArNxt3i face3 = new ArNxt3i();
                    ArNxt3i face33 = new ArNxt3i();
                    {
                        int v0, v1, v2, v3;
                        for (int faceIndex = 0; faceIndex < mesh.m_F.Count(); faceIndex++)
					    {
                            
                            v0 = 0;
                            v1 = 0;
                            v2 = 0;
                            v3 = 0;

                            mesh.m_F.TryFastGet(faceIndex, out v0, out v1, out v2, out v3);

                            // v2 != v3 marks a quad.
                            bool bFace4 = (v2 != v3);
                        
                            // check for invalid polygon
						    face3.Set(v0, v1, v2);
                            // Invalid faces are skipped without failing the mesh, so they add no
                            // triangles.
                            if(ONMeshFace_IsValid(v0, v1, v2, v3, vertexCount))
						    {
							    // The quad is split along its shorter diagonal. If d(v0,v2) <=
							    // d(v1,v3) the triangles are (v0,v1,v2) and (v0,v2,v3); otherwise
							    // they are (v0,v1,v3) and (v1,v2,v3). A square has equal diagonals
							    // and takes the first split.
							    if(bFace4)
							    {
								    // quad face: split it into two triangles along the shorter diagonal

								    double dist0 = mesh.m_V[v0].DistanceTo(mesh.m_V[v2]);
								    double dist1 = mesh.m_V[v1].DistanceTo(mesh.m_V[v3]);

								    if(dist0 <= dist1)
								    {
									    face33.Set(v0,v2,v3);
								    }
								    else
								    {
									    face33.Set(v1,v2,v3);
                                        face3.m_c = v3;
								    }
							    
							        if(basevertexindex>0)
                                    {
                                        // Shifts local indices to buffer positions. Example: with
                                        // basevertexindex 10, (0,2,3) becomes (10,12,13).
                                        face33.Set(face33.m_a += basevertexindex, face33.m_b += basevertexindex, face33.m_c += basevertexindex);
                                    }

								    // face 2
                                    addFaceResult = ar_mesh.AddFace(ref face33);
							        if(-10000 >= addFaceResult)
							        {
								        return false;
							        }
							    }

						        if(basevertexindex>0)
                                {
                                    face3.Set(face3.m_a += basevertexindex, face3.m_b += basevertexindex, face3.m_c += basevertexindex);
                                }

						        // face 1
                                addFaceResult = ar_mesh.AddFace(ref face3);
						        // AddFace results of -10000 or lower abort the mesh. Faces already
						        // added stay in the buffer.
						        if(-10000 >= addFaceResult)
						        {
							        return false;
						        }
						    }
					    }
                    }
					// faces end

                    In.Dispose();
                    In = null;
                    if (pTheMeshTCs != null)
                        pTheMeshTCs.Dispose();
                    pTheMeshTCs = null;

				    // The offset advances only for submeshes that got here, so it agrees with the
				    // total passed to Begin, which also left out null and empty meshes.
				    basevertexindex += mesh.m_V.Count();
				    mesh = null;
				}

			    surfaceScale.Dispose();
			    surfaceScale = null;
				return true;
			}
			catch
			{}
			return false;
		}

		/// <summary>
		/// The base index is stored on the material, so later lookups in LoadMeshMaterial and
		/// LoadGroundPlane can see that it is already registered.
		/// </summary>
		public int NewMaterial(CFlamingoNXtArMaterials.CArMaterial mat)
		{
            mat.NewMaterialIndex = base.NewMaterial(mat);
			return mat.NewMaterialIndex;
		}

		/// <summary>
		/// The interface is cast to the concrete class. An implementation of another type throws
		/// InvalidCastException.
		/// </summary>
		public int NewMaterial(CFlamingoNXtArMaterials.ICArMaterial mat)
		{
            return NewMaterial((CFlamingoNXtArMaterials.CArMaterial)mat);
		}

		/// <summary>
		/// Does nothing when the ground plane is off. A material chosen by GUID is registered and
		/// used; if there is no GUID, or the table has no such material, the ground falls back to
		/// the default material.
		/// </summary>
		public void LoadGroundPlane()
		{
			if (!GroundPlaneEnabled)
				return;

			int iGroundMatNdx = -1;

			if (Guid.Empty != GroundPlaneMaterialGuid)
			{
				CFlamingoNXtArMaterials.ICArMaterial MatAt = Materials.Material(GroundPlaneMaterialGuid);
				if (MatAt != null)
				{
					if (0 > MatAt.NewMaterialIndex)
						iGroundMatNdx = NewMaterial(MatAt);
					else
						iGroundMatNdx = NewMaterial(MatAt);
				}
				MatAt = null;
			}

			// default ground material
			if (0 > iGroundMatNdx)
				GroundPlaneMaterial = DefaultMaterialID();
			else
				GroundPlaneMaterial = iGroundMatNdx;
		}

		/// <summary>
		/// Gives a mesh or instance the object's display color, or white when there is no object. A
		/// mesh inside a block group whose material comes from the parent gets -2; every other mesh
		/// gets -1 with the color.
		/// </summary>
		private void DoUseObjectColor(int iMatID, IRhinoObject obj, MArMesh mesh, MArInstance instance, IRhinoMaterial material, int iBlockGroupID)
		{
			ArNxtColor matColor = new ArNxtColor(1.0f, 1.0f, 1.0f);

			if (null != obj)
				matColor.SetRGB((uint)obj.ObjectDrawColor(true));

			if (null != mesh)
			{
				if (iBlockGroupID > 0
					&& null != obj
					&& (IOn.object_material_source.material_from_parent == obj.Attributes().MaterialSource()))
				{
					mesh.SetMaterial(-2, matColor); // use parent block instance material
				}
				else
				{
					mesh.SetMaterial(-1, matColor); // use object color material
				}
			}

			if (null != instance)
			{
				instance.set_Material(iMatID, false); // set color from init - this will be set on the instanced mesh
				instance.Color = matColor;
			}
		}

		/// <summary>
		/// Resolves the material for a mesh or instance in a fixed order. With materials off, it
		/// uses object colors or the default material. Otherwise it tries the legacy conversion,
		/// then the material table (reusing a registered index), then builds a new material from
		/// the Rhino material and its textures. Returns false only when no material ID was found
		/// and object colors were not used.
		/// </summary>
		public bool LoadMeshMaterial(IRhinoObject obj, IRhinoObject topobj, IRhinoObject parentobj, IOnMesh[] render_mesh, MArMesh mesh, MArInstance instance, IRhinoMaterial material, int iBlockGroupID)
		{
			int iMatID = -1;

			// use rhinoMaterial if can't retreive material from FL.Ar table
			// get material and initialize mesh and/or instance attributes
			if (!UseMaterials)
			{
				iMatID = DefaultMaterialID();
				if (UseObjectColors)
					DoUseObjectColor(iMatID, obj, mesh, instance, material, iBlockGroupID);
				else
				{
					if (iMatID >= 0)
					{
						if (null != mesh)
							mesh.SetMaterial(iMatID, null);
						if (null != instance)
							instance.set_Material(iMatID, false);
					}
				}
				// With object colors, this returns true whenever the default material exists, even
				// though the color material is what gets applied.
				return iMatID >= 0;
			}

		    bool bUseDefaultMat = false;
		    ArNxtColor defaultMatColor = new ArNxtColor();

            // convert old Ar material to new material
            MArMaterial pNewMat;
            // The conversion runs only when the legacy setting is on and the material has a valid
            // index, a name and a library. Its plugin id must also pass IsFlamingoUUID while
            // differing from FlamingoNXtID.
            if (null != material && CFlamingoNXtNetApp.App.AppSettings.RenderLegacyMaterials && 0 <= material.m_material_index
                    && Util.FlamingoNXt().IsFlamingoUUID(material.m_plugin_id) && Util.FlamingoNXt().FlamingoNXtID != material.m_plugin_id
                    && material.m_material_name.Length > 0 && material.m_flamingo_library.Length > 0)
            {
                bool delMat = false;
                pNewMat = Util.ConvertOldMaterial(material, Materials, out delMat);
                if (null != pNewMat)
                {
                    iMatID = NewMaterial(pNewMat);
                    // delMat tells whether this caller owns the converted material and must
                    // dispose it once it is registered.
                    if (delMat)
                        pNewMat.Dispose();

                }
                pNewMat = null;
            }

		    CFlamingoNXtArMaterials.ICArMaterial pMaterial;
            MArMaterial pArMat;
            if (iMatID < 0)
			{
				// make new material from rhino material
				if (null == material || material.m_material_index < 0)
				{
					// A missing Rhino material under object colors leaves iMatID at -1 and marks
					// the color path. DoUseObjectColor then passes -1 to any instance.
					if (UseObjectColors && null != obj)
					{
						iMatID = -1;
						defaultMatColor.SetRGB((uint)obj.ObjectDrawColor(true));
						bUseDefaultMat = true;
					}
					else
					    iMatID = DefaultMaterialID();
				}
				else
				{
				    pMaterial = Materials.MaterialFromOnMaterial(material);
						if (pMaterial != null)
						{
							// A material already registered by this document keeps its index, so
							// meshes sharing a Rhino material reuse one render material.
							iMatID = pMaterial.NewMaterialIndex;
							if (iMatID < 0)
							{
							    iMatID = NewMaterial(pMaterial);
							}
							pMaterial = null;
						}
					if (iMatID < 0) // no material found
					{
						pArMat = new MArMaterial();
						Util.ArMaterialFromIOnMaterial(ref pArMat, material, this);

						LoadRhinoMaterialTextures(render_mesh, mesh, pArMat, material);
						iMatID = NewMaterial(pArMat);// Flamingo will use this material, NOT the one sent by ArDocSetRMesh so delete it
						pArMat.Dispose();
						pArMat = null;
					}
				}
			}

			bool bSetMaterialOk = true;

			// set material / color as either use default color or use default material !!
			if (bUseDefaultMat)
			{
				DoUseObjectColor(iMatID, obj, mesh, instance, material, iBlockGroupID);
			}
			else if (iMatID < 0) // nothing set, bail
			{
				bSetMaterialOk = false;
			}
			else
			{
				if (null != mesh)
				{
						// Meshes in a block group whose material source is the parent get -2, as
						// in DoUseObjectColor, so the parent block instance supplies the material.
						if (iBlockGroupID > 0
							&& null != obj
							&& IOn.object_material_source.material_from_parent == obj.Attributes().MaterialSource())
						{
							mesh.SetMaterial(-2, null); // use parent block instance material
						}
						else
						{
							mesh.SetMaterial(iMatID, null);
						}
				}
				if (null != instance)
					instance.set_Material(iMatID, false);
			}
			return bSetMaterialOk;
		}

		/// <summary>
		/// Read by LoadRhinoMaterialTextures. The setter asks for render meshes to be rebuilt on
		/// every assignment.
		/// </summary>
		public bool UseRhinoMaterialTextures
		{
		    get
            {
                return m_bUseRhinoMaterialTextures;
            }
			set
			{
				m_bUseRhinoMaterialTextures = value;
				ModifiedFlags.SetRenderMeshFlags(true);
			}
		}
		/// <summary>
		/// Adds and removes handlers without locks. Each attempt combines or removes against a
		/// snapshot, and CompareExchange stores the result only if cm still equals that snapshot;
		/// otherwise the loop retries with the value another thread wrote.
		/// </summary>
		private event OnLoadMaterialTextureDelegate OnLoadMaterialTexture
		{
			add
			{
                var snapshot = cm;
                OnLoadMaterialTextureDelegate comparand, value2;
                do
                {
                    comparand = snapshot;
                    value2 = (OnLoadMaterialTextureDelegate)Delegate.Combine(comparand, value);
                    snapshot = System.Threading.Interlocked.CompareExchange(ref cm, value2, comparand);
                } while (snapshot != comparand);
			}
			remove
			{
                var snapshot = cm;
                OnLoadMaterialTextureDelegate comparand, value2;
                do
                {
                    comparand = snapshot;
                    value2 = (OnLoadMaterialTextureDelegate)Delegate.Remove(comparand, value);
                    snapshot = System.Threading.Interlocked.CompareExchange(ref cm, value2, comparand);
                } while (snapshot != comparand);
            }
		}

		/// <summary>
		/// Copies the Rhino material's bitmap and bump textures into the new render material, but
		/// only if every mesh has texture coordinates, the setting is on and no mapping is
		/// installed yet. Images fill slots from 0 upward. If at least one image was placed, a
		/// mapping initialised with 7 is set on the mesh and m_bMeshMappingSet is raised.
		/// </summary>
		private void LoadRhinoMaterialTextures(IOnMesh[] meshes, MArMesh mesh, MArMaterial ar_mat, IRhinoMaterial material)
		{
			// to be more compatible with Rhino, load mesh material textures even if they
			// are not found in the current library / material

			if (Util.MeshesHaveTCs(meshes))
			{
				// map index 0-2
				if(UseRhinoMaterialTextures)
				{
					// textures
					if (!m_bMeshMappingSet)
					{
						bool bMappingSet = false; // switch to mapped materials

						int mapndx=0;

						IOnTexture.TYPE[] tex_types = {IOnTexture.TYPE.bitmap_texture, IOnTexture.TYPE.bump_texture};
                        IOnTexture texture;
						foreach ( IOnTexture.TYPE type in tex_types )
						{
							// The bitmap type is handled before the bump type, so when both load,
							// the bitmap gets slot 0 and the bump slot 1.
							texture = Util.GetTexture(material, type, true);
							if (texture != null)
							{
								// ** also look for texture with path equal to ON_Texture file_name ?? */
								string fname = Util.FindFile(texture.m_filename);

                                // A texture file that cannot be found is exported from the Rhino
                                // bitmap table to a temp file, if the table holds a bitmap under
                                // that name.
                                if (String.IsNullOrEmpty(fname))
                                {
                                    // try export to temp file from Rhino Bitmap Table 

                                    IRhinoBitmap bmp = RhinoDoc.m_bitmap_table.Bitmap(texture.m_filename);
                                    if (bmp != null)
                                    {
                                        // build a temp file name
                                        string tempfn = Util.TempFileNameFromBitmapFileName(texture.m_filename);

                                        if (File.Exists(fname))
                                        {
                                            fname = tempfn;
                                        }
                                        else
                                        {
                                            if (bmp.ExportToFile(tempfn))
                                            {
                                                if (File.Exists(tempfn))
                                                    fname = tempfn;
                                            }
                                        }
                                    }
                                }


								if (!String.IsNullOrEmpty(fname))
								{
									{
                                        MArMaterialImage ar_matimg = new MArMaterialImage();
										if (ar_matimg != null)
										{
											ar_matimg.Linked = true; // Rhino compatible
											ar_matimg.Embedded = false; // Rhino compatible

											ar_matimg.MaskType = 2; // Rhino compatible white mask
											// Init returns false for an image that cannot be
											// loaded, and that texture is skipped without using a
											// slot.
											if (ar_matimg.Init(fname))
											{
												switch (type)
												{
                                                    case IOnTexture.TYPE.bitmap_texture:
													    // The blend constant is clamped to 0..1. Example:
													    // 1.3 becomes 1.0 and -0.2 becomes 0.
													    ar_matimg.Strength = (float)Math.Max(0.0, Math.Min(1.0, texture.m_blend_constant_A));
													    ar_matimg.TransparentMaskOn = true;// issue : Rhino doesnt check for alpha in RGBa bitmaps
													    ar_matimg.MaskType = 2;
													    break;
                                                    case IOnTexture.TYPE.transparency_texture:
													    ar_matimg.TransparencyChannelOn = true;
													    ar_matimg.Strength = (float)Math.Max(0.0, Math.Min(1.0, texture.m_blend_constant_A));
													    break;
                                                    case IOnTexture.TYPE.bump_texture:
													    // A bump image adds no color (strength 0). Its
													    // clamped blend constant becomes the bump amount
													    // instead.
													    ar_matimg.Strength = 0.0f;
													    ar_matimg.Bump = (float)Math.Max(0.0, Math.Min(1.0, texture.m_blend_constant_A));
													    break;
												}
												// mapndx advances only after a successful SetImage,
												// so slots stay contiguous: if the bitmap fails, the
												// bump lands in slot 0.
												if (ar_mat.SetImage(mapndx, ar_matimg) > 0)
												{
													if (cm!=null)
														cm(ar_mat, 0, texture);

													mapndx++;
													bMappingSet = true;
												}
											}
											ar_matimg.Dispose();
											ar_matimg = null;
										}
									}
								}
							}
							texture = null;
						}

                        if(bMappingSet && !m_bMeshMappingSet)
                        {
                            MArMapping mapping = new MArMapping();
                            if(mapping != null && mapping.Init(7)>0)
                            {
                                m_bMeshMappingSet = true;
                                mesh.Mapping = mapping;
                            }
                            if (mapping != null)
                                mapping.Dispose();
                            mapping = null;
                        }
					}
				}
			}
		}

	    /// <summary>
	    /// Converts a Rhino light into a render light. A copy is moved by the view to render (or
	    /// the active view when none is set) and then scaled to meters. After that, Channel and
	    /// UseObjectColor are copied from the light's user data. A null input gives null.
	    /// Exceptions are swallowed and whatever ar_light holds at that moment is returned.
	    /// </summary>
	    public CFlamingoNXtArLight ArLightFromON_Light(ref IOnLight on_light)
		{
		    
            CFlamingoNXtArLight ar_light = null;
			if (on_light == null)
				return ar_light; // NULL

			try
			{
				OnLight onLight = new OnLight(on_light);
                IOn3dmView view = ViewToRender(true);
                if (null != view)
				    Util.TransformCameraLight(onLight, view);


                OnXform xfmFromRhinoToAr = new OnXform();
				if (GetFlamingoModelTransform(ref xfmFromRhinoToAr))
					onLight.Transform(xfmFromRhinoToAr);
                xfmFromRhinoToAr.Dispose();
                xfmFromRhinoToAr = null;

				ar_light = CFlamingoNXtArLight.NewFlamingoLight(onLight);
				if (null != ar_light)
				{
					CFlamingoNXtLightUserData pULD = Util.GetLightUserData(ref on_light); // must be called with IOnLight pointer
					if (pULD != null)
					{
					    CFlamingoNXtArLight lightAt = pULD.FlamingoNXtArLight;
					    if (lightAt != null)
					    {
					        ar_light.Channel = lightAt.Channel;
					        ar_light.UseObjectColor = lightAt.UseObjectColor;
                        }
					}
				}
				onLight.Dispose();
				onLight = null;
			}
			catch
			{}

			return ar_light;
		}

	    /// <summary>
	    /// Returns false when luminaires are off or there is no light. Otherwise the light is
	    /// converted, given a mesh built from its shape and passed to the overload below.
	    /// </summary>
	    public bool AddLightToScene(IRhinoLight rhinoLight)
	    {
	        if (!LuminairesOn || null==rhinoLight)
                return false; 
            
            IOnLight on_light = rhinoLight.Light();
			if (null == on_light)
				return false;

            bool bStatus = false;
            CFlamingoNXtArLight ar_light = ArLightFromON_Light(ref on_light);
			if (ar_light != null)
			{

				// plane or sphere from points
                if (ar_light.UseObjectColor)
                    ar_light.Color = Util.OnColorToArNxtColor(rhinoLight.ObjectDrawColor(true));
				OnMesh onMesh = Util.MeshFromOnLight(on_light);
				if (onMesh != null)
					bStatus = AddLightToScene(onMesh, ar_light);

                ar_light.Dispose();
                ar_light = null;
			}
			return bStatus;
		}

		/// <summary>
		/// Builds a light's render mesh with no Rhino objects, an identity transform and no
		/// material, so the object-based mapping and material lookups get nulls. A light that is
		/// off but visible still gets a mesh, but the call returns true only when the light was
		/// registered.
		/// </summary>
		public bool AddLightToScene(OnMesh onMesh, CFlamingoNXtArLight nxtArLight)
		{
			if (onMesh == null || nxtArLight == null)
				return false;

			CFlamingonXtArDocMeshParams mp = new CFlamingonXtArDocMeshParams();
			mp.SetDefaultLightParams();

			mp.m_bVisible = nxtArLight.Visible;
			mp.m_iLightIndex = nxtArLight.On ? AddLight(nxtArLight) : -1;

			if (mp.m_iLightIndex >= 0 || nxtArLight.Visible)
			{
				IOnMesh [] render_mesh = new IOnMesh [] { onMesh };
				MArMesh ar_mesh = NewArMesh(null, null, null, // ignore rhino objects and materials
					render_mesh,
					new OnXform(MIROZO.OpenNURBS.ValueTypes.Xform.Identity) ,
					null, 0, ref mp);
				if (null != ar_mesh)
				{
					ar_mesh.End();
				    ar_mesh.Dispose();
					ar_mesh = null;
				}
				render_mesh = null;
			}
			return (mp.m_iLightIndex >= 0);
		}

		/// <summary>
		/// Empty GUIDs and GUIDs already in the list are ignored, so each plane is stored once.
		/// </summary>
		public void AddClippingPlane(Guid uuid)
		{
			if (uuid != Guid.Empty)
			{
				for (int i = 0; i < m_ClippingPlanes.Count; i++)
				{
					if (uuid == m_ClippingPlanes[i])
						return;
				}
				m_ClippingPlanes.Add(uuid);
			}
		}

		public void RemoveClippingPlane(Guid uuid)
		{
			if (Guid.Empty != uuid)
			{
				for (int i = 0; i < m_ClippingPlanes.Count; i++)
				{
					if (uuid == m_ClippingPlanes[i])
					{
						m_ClippingPlanes.RemoveAt(i);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Returns the live list, so changes made by callers affect the document directly.
		/// </summary>
		public List<Guid> ClippingPlanes
		{
			get
			{
				return m_ClippingPlanes;
			}
		}

	    /// <summary>
	    /// Registers the shared default material the first time it is needed and caches the index
	    /// until RemoveAllGeometry clears it.
	    /// </summary>
	    private int DefaultMaterialID()
		{
			if (m_iDefaultMaterialID < 0)
				m_iDefaultMaterialID = base.NewMaterial(Util.FlamingoNXt().DefaultArMaterial);
			return m_iDefaultMaterialID;
		}

		public perspective_projection PerspectiveProjection
		{
			get
			{
				return m_perspective_projection;
			}
		}

	    /// <summary>
	    /// Copies a Rhino viewport into a render camera and fits the frustum to scene_size without
	    /// distorting the view. Perspective frustum extents are divided by the near distance,
	    /// giving extents at distance 1, which matches the 1.0 passed to the camera. The longer
	    /// side is then trimmed equally on both ends.
	    /// </summary>
	    private void ArViewSetup(ref CFlamingoNXtArView ar_view, IOn3dmView on_view, Size scene_size, perspective_projection project)
		{
			// initialize ar_view using values set in Rhino's view.
			// ar_view has saved pointer to on_view in OnViewUsedByArViewSetup
			ar_view.OnViewUsedByArViewSetup = new On3dmView(on_view);

			// position
			On3dPoint position = new On3dPoint(on_view.m_vp.CameraLocation());

			// directions
			On3dVector direction = new On3dVector(-on_view.m_vp.CameraZ());
			On3dVector upDirection = new On3dVector(on_view.m_vp.CameraY());

			// dimensions
			double frustum_left = 0.0, frustum_right = 0.0, frustum_bottom = 0.0, frustum_top = 0.0;
			on_view.m_vp.GetFrustum(ref frustum_left, ref frustum_right, ref frustum_bottom, ref frustum_top);

			bool bPerspective = (on_view.m_vp.Projection() == IOn.view_projection.perspective_view);
			double near_dist;
			if (bPerspective)
			{
				// we need to unscale the frustum to get the aspect ratio right
				near_dist = on_view.m_vp.FrustumNear();
				if (near_dist > 0.0)
				{
					frustum_left /= near_dist;
					frustum_right /= near_dist;
					frustum_top /= near_dist;
					frustum_bottom /= near_dist;
				}
			}

			// adjust camera frustum aspect ratio to match scene_size
			double frust_width = Math.Abs(frustum_right - frustum_left);
			double frust_height = Math.Abs(frustum_top - frustum_bottom);
		    double scene_width = scene_size.Width;
		    double scene_height = scene_size.Height;
            // Example: frustum 2 wide by 1 high with a 1000x1000 scene gives 2000 > 1000, so delta
            // = 0.5·(2 − 1·1) = 0.5. Left −1 becomes −0.5 and right 1 becomes 0.5, leaving a
            // square frustum. The sign flip keeps this correct when the extents are reversed.
            if (frust_width * scene_height > frust_height * scene_width)
            {
                // make height = width * scene_height/scene_width
                if (scene_height > 0.0)
                {
                    double delta = 0.5 * (frust_width - frust_height * scene_width / scene_height);
                    if (delta > 0.0)
                    {
                        if (frustum_right < frustum_left)
                            delta = -delta;
                        frustum_right -= delta;
                        frustum_left += delta;
                        frust_width = frust_width = Math.Abs(frustum_right - frustum_left);
                    }
                }
            }
            else if (frust_width * scene_height < frust_height * scene_width)
            {
                // make width = height * scene_width/scene_height
                if (scene_width > 0.0)
                {
                    double delta = 0.5 * (frust_height - frust_width * scene_height / scene_width);
                    if (delta > 0.0)
                    {
                        if (frustum_top < frustum_bottom)
                            delta = -delta;
                        frustum_top -= delta;
                        frustum_bottom += delta;
                        frust_height = Math.Abs(frustum_top - frustum_bottom);
                    }
                }
            }

			// set resolution for camera from Rhino viewport dialog
			ar_view.SetResolution(scene_size.Width, scene_size.Height);

			double model_scale = 1.0;
		    OnXform xfm = new OnXform();
			// The camera position is scaled to meters. model_scale is kept for the orthographic
			// offsets and width below.
			if (GetFlamingoModelTransform(ref xfm, ref model_scale))
				position.Transform(xfm);

			if (bPerspective)
			{
				// set perspective camera for ar_view
			    ar_view.SetGeneralPurposePerspectiveCamera(
			        Util.ArNxt3fPointFromOn3dPoint(position), 
			        Util.ArNxt3fVectorFromOn3dVector(direction), 
			        Util.ArNxt3fVectorFromOn3dVector(upDirection), 
			        1.0f,
			        (float)frustum_left, 
			        (float)frustum_right, 
			        (float)frustum_bottom, 
			        (float)frustum_top);
			}
			else // ortho camera for camery
			{
			    // The orthographic camera is centred on the render side, so the frustum's centre
			    // offset is scaled to meters and moved into the camera position.
			    On3dVector x = on_view.m_vp.CameraX();
			    On3dVector y = on_view.m_vp.CameraY();
			    double cx = (0.5 * (frustum_left + frustum_right)) * model_scale;
			    double cy = (0.5* (frustum_bottom + frustum_top)) * model_scale;
			    On3dPoint camera_position = position + (On3dVector)(x * cx) + (On3dVector)(y * cy);
				// orthographic is centered for ArView
				ar_view.SetOrthographicCamera(
				    Util.ArNxt3fPointFromOn3dPoint(camera_position), 
				    Util.ArNxt3fVectorFromOn3dVector(direction), 
				    Util.ArNxt3fVectorFromOn3dVector(upDirection), 
				    (float)(frust_width*model_scale));
			}
			xfm.Dispose();
			xfm = null;
		}

		/// <summary>
		/// Same as the overload below, for callers that only need the transform.
		/// </summary>
		public bool GetFlamingoModelTransform(ref OnXform xform)
		{
			double scale = 1.0;
			return GetFlamingoModelTransform(ref xform, ref scale);
		}

	    /// <summary>
	    /// Resets xform to the identity and returns false when the document is already in meters.
	    /// Otherwise it becomes a uniform scale into meters. Example: millimeters give dScale 0.001
	    /// and true; inches give 0.0254.
	    /// </summary>
	    public bool GetFlamingoModelTransform(ref OnXform xform, ref double dScale)
	    {
	        // take into account the Rhino document scale factor

	        // check for scale factor between Rhino model space and FL.Ar model space which defines
	        // everything in meters
	        xform.Identity();
            double dDocScale = GetRhinoDocScale(true);
            dScale = dDocScale;
	        if (dDocScale == 1.0)
	            return false;

	        xform.Scale(dDocScale, dDocScale, dDocScale);
	        return true;
	    }

	    /// <summary>
	    /// Returns the factor between the document's unit system and meters, in the direction
	    /// chosen by bRhinoToArDoc. Without a document it returns 1.0. A document with no unit
	    /// system is switched to millimeters as a side effect, and that change is written back to
	    /// the document's properties.
	    /// </summary>
	    public double GetRhinoDocScale(bool bRhinoToArDoc)
	    {
	        double dScale = 1.0;
	        if (null != RhinoDoc)
	        {
	            IOn3dmUnitsAndTolerances units = RhinoDoc.Properties().ModelUnitsAndTolerances();
	            IOn.unit_system fromUnits = units.m_unit_system.m_unit_system;
	            if (IOn.unit_system.none == fromUnits)
	            {
                    // sanity check
	                fromUnits = IOn.unit_system.millimeters;

                    // set units to millimeters in case they are set to none
	                On3dmUnitsAndTolerances pNewUnitDesription = new On3dmUnitsAndTolerances(units);
	                pNewUnitDesription.m_unit_system = IOn.unit_system.millimeters;
	                RhinoDoc.Properties().SetModelUnitsAndTolerances(pNewUnitDesription, false);
	            }
	            if (bRhinoToArDoc)
	                dScale = OnUtil.UnitScale(fromUnits, IOn.unit_system.meters);
	            else
	                dScale = OnUtil.UnitScale(IOn.unit_system.meters, fromUnits);

	            units = null;
	        }
	        return dScale;
	    }

		/// <summary>
		/// Asks the application on each access, so the result can be null or a different document
		/// than at construction.
		/// </summary>
		public MRhinoDoc RhinoDoc
		{
			get
			{
				return RhUtil.RhinoApp().ActiveDoc();
			}
		}

		public CFlamingoNXtSceneModified ModifiedFlags
		{
			get
			{
				return m_SceneModifiedFlags;
			}
		}

		public bool DocumentDataWasReadFrom3dmFile
		{
			get
			{
				return m_bDocumentDataWasReadFrom3dmFile;
			}
		}

		public bool MaterialWithNameAddLibWasAdded
		{
			get
			{
				return m_bMaterialWithNameAddLibWasAdded;
			}
			set
			{
				m_bMaterialWithNameAddLibWasAdded = value;
			}
		}

		/// <summary>
		/// The document is marked modified only when the value actually changes. The value is
		/// persisted in the document data chunk.
		/// </summary>
		public Guid RenderView
		{
			get
			{
				return m_render_view;
			}
			set
			{
				if (value != m_render_view)
				{
					m_render_view = value;
					SetRhinoDocModFlag();
				}
			}
		}

		public MRhinoView CalculateViewToRender()
		{
			// Do Nothing
			return null;
		}

		protected void SetRhinoDocModFlag(bool bModified)
		{
			if (RhinoDoc != null)
				RhinoDoc.SetModifiedFlag(true);
		}

		/// <summary>
		/// Shorthand the setters use to mark the active Rhino document as modified.
		/// </summary>
		protected void SetRhinoDocModFlag()
		{
			SetRhinoDocModFlag(true);
		}

		public FlamingoNXtRenderResolutionSettings RenderResolutionSettings
		{
			get
			{
				return m_RenderResolutionSettings;
			}
		}

		/// <summary>
		/// A view stored by SetViewToRender always wins. Without one, and when bDefaultToActiveView
		/// is set, the active viewport's view is returned. If both are unavailable, or an exception
		/// occurs, the stored value (possibly null) is returned.
		/// </summary>
		public IOn3dmView ViewToRender(bool bDefaultToActiveView)
		{
			try
			{
				if (null == m_pViewToRender)
				{
					if (bDefaultToActiveView)
					{
						MRhinoView RhinoActiveView = RhUtil.RhinoApp().ActiveView();
						if (null != RhinoActiveView)
						{
							MRhinoViewport RhinoActiveViewport = RhinoActiveView.ActiveViewport();
							if (null != RhinoActiveViewport)
								return RhinoActiveView.ActiveViewport().m_v;
						}
					}
				}
			}
			catch
			{}
			return m_pViewToRender;
		}

		/// <summary>
		/// A new On3dmView is built from pV, and the document is marked modified.
		/// </summary>
		public void SetViewToRender(IOn3dmView pV)
		{
			m_pViewToRender = new On3dmView(pV);
			SetRhinoDocModFlag();
		}


	    private float m_ViewBrightness;
		/// <summary>
		/// This and the following tone settings mark the Rhino document modified only on a real
		/// change. ReadDocumentNXt writes the backing fields directly, so loading a file does not
		/// mark the document modified.
		/// </summary>
		public float ViewBrightness
		{
			get
			{
				return m_ViewBrightness;
			}
			set
			{
				if  (value != m_ViewBrightness)
				{
					m_ViewBrightness = value;
                    SetRhinoDocModifiedFlag(true);
				}
			}
		}

	    private float m_ViewBurn;
		public float ViewBurn
		{
			get
			{
				return m_ViewBurn;
			}
			set
			{
				if  (value != m_ViewBurn)
				{
					m_ViewBurn = value;
                    SetRhinoDocModifiedFlag(true);
				}
			}
		}

        private float m_ViewSaturation = 1.0f;
		public float ViewSaturation
		{
			get
			{
				return m_ViewSaturation;
			}
			set
			{
				if  (value != m_ViewSaturation)
				{
					m_ViewSaturation = value;
                    SetRhinoDocModifiedFlag(true);
				}
			}
		}




        private bool m_LockToneOp;
		public bool LockToneOp
		{
			get
			{
				return m_LockToneOp;
			}
			set
			{
				if  (value != m_LockToneOp)
				{
					m_LockToneOp = value;
                    SetRhinoDocModifiedFlag(true);
				}
			}
		}

	    private float m_WorldAvgLum;
		public float WorldAvgLum
		{
			get
			{
				return m_WorldAvgLum;
			}
			set
			{
				if  (value != m_WorldAvgLum)
				{
					m_WorldAvgLum = value;
					SetRhinoDocModifiedFlag(true);
				}
			}
		}

	    private float m_WorldAvgMaxLum;
		public float WorldAvgMaxLum
		{
			get
			{
				return m_WorldAvgMaxLum;
			}
			set
			{
				if  (value != m_WorldAvgMaxLum)
				{
					m_WorldAvgMaxLum = value;
					SetRhinoDocModifiedFlag(true);
				}
			}
		}

		/// <summary>
		/// Unlike the neighbouring settings, changing this does not mark the document modified. It
		/// is saved from document data minor version 6.
		/// </summary>
		public bool SyncManualSunSettings
		{
			get
			{
				return m_bSyncManualSunSettings;
			}
			set
			{
				m_bSyncManualSunSettings = value;
			}
		}

		public bool AddRhinoObjectMeshCalled
		{
			get
			{
				return m_bAddRhinoObjectMeshCalled;
			}
			set
			{
				m_bAddRhinoObjectMeshCalled = value;
			}
		}

		public int FaceCount
		{
			get
			{
				return m_face_count;
			}
			set
			{
				m_face_count = value;
			}
		}

	    /// <summary>
	    /// Starts true so the first Prep after construction or RemoveAllGeometry reaches the base.
	    /// </summary>
	    private bool m_bCallPrep = true;

		public bool CallPrep
		{
			get
			{
				return m_bCallPrep;
			}
		}

		/// <summary>
		/// Runs the base preparation once per scene. Later calls return 1 without doing any work
		/// until RemoveAllGeometry re-arms m_bCallPrep.
		/// </summary>
		public override int Prep()
		{
            int status = 1; // !status(-1) for failure
			if (m_bCallPrep)
			{
				m_bCallPrep = false;
                status = base.Prep();
			}
            return status;
		}

	    /// <summary>
	    /// Switching material use marks the document modified and asks for materials and render
	    /// meshes to be rebuilt, since LoadMeshMaterial picks a different path.
	    /// </summary>
	    public bool UseMaterials
		{
			get
			{
				return m_bUseMaterials;
			}
			set
			{
				if (m_bUseMaterials != value)
				{
					m_bUseMaterials = value;
					SetRhinoDocModFlag();
					ModifiedFlags.SetMaterialFlags(true);
					ModifiedFlags.SetRenderMeshFlags(true);
				}
			}
		}

		public bool UseObjectColors
		{
			get
			{
				return m_bUseObjectColors;
			}
			set
			{
				if (value != m_bUseObjectColors)
				{
					m_bUseObjectColors = value;
					SetRhinoDocModFlag();
					ModifiedFlags.SetMaterialFlags(true);
					ModifiedFlags.SetRenderMeshFlags(true);
				}
			}
		}

		public Guid GroundPlaneMaterialGuid
		{
			get
			{
				return m_GroundPlaneMaterialGuid;
			}
			set
			{
				if (value != m_GroundPlaneMaterialGuid)
				{
					m_GroundPlaneMaterialGuid = value;
					SetRhinoDocModFlag();
				}
			}
		}

        private float m_fDepthOfField = 0.25f;

	    /// <summary>
	    /// Values outside 0..10 are silently ignored. Example: setting 12 leaves the old value in
	    /// place.
	    /// </summary>
	    public float DepthOfField
		{
			get
			{
				return m_fDepthOfField;
			}
			set
			{
				if (value != m_fDepthOfField && 0 <= value && 10 >= value)
				{
					m_fDepthOfField = value;
					SetRhinoDocModFlag();
				}
			}
		}

		public bool DepthOfFieldEnabled
		{
			get
			{
				return m_bDepthOfFiled;
			}
			set
			{
				if (value != m_bDepthOfFiled)
				{
					m_bDepthOfFiled = value;
					SetRhinoDocModFlag();
				}
			}
		}

		public float FocalDistance
		{
			get
			{
				return m_fFocalDistance;
			}
			set
			{
				if (value != m_fFocalDistance)
				{
					m_fFocalDistance = value;
					SetRhinoDocModFlag();
				}
			}
		}

        /// <summary>
        /// Persisted in the last subchunk of the document chunk, read when the outer minor version
        /// is 5 or higher.
        /// </summary>
        public readonly FlamingoNXtAutomateRender AutomateRender = new FlamingoNXtAutomateRender();

        public PostProcess.PostProcessNamedListTable PostProcessListTable
        {
            get
            {
                return m_PostProcessListTable;
            }
		}
		private PostProcess.PostProcessNamedListTable m_PostProcessListTable = new PostProcess.PostProcessNamedListTable();

        /// <summary>
        /// Maps the base Engine integer onto the enum. Any unknown value, such as 2, reads as
        /// Default. The setter stores the raw integer.
        /// </summary>
        internal RenderEngine EngineAsRenderEngine
        {
            get
            {
                switch (Engine)
                {
                    case (int)RenderEngine.Hybrid:
                        return RenderEngine.Hybrid;
                    case (int)RenderEngine.Path:
                        return RenderEngine.Path;
                    case (int)RenderEngine.Default:
                        return RenderEngine.Default;
                    default:
                        return RenderEngine.Default;
                }
            }
            set
            {
                Engine = (int)value;
            }
        }

		/// <summary>
		/// These numeric values are what gets stored in Engine and written to the document data
		/// chunk, so they must not change.
		/// </summary>
		public enum RenderEngine
		{
			Default = 0,
			Path = 1,
			Hybrid = 4
		}

	    static protected MArDoc.EngineChangedEvent OnEngineChangedHook =
            new MArDoc.EngineChangedEvent(OnEngineChanged);
		/// <summary>
		/// A real engine change marks lights, materials and render meshes for rebuilding. Watchers
		/// are notified even when old and new values are equal.
		/// </summary>
		static protected void OnEngineChanged(object sender, int oldValue, int newValue)
		{
			CFlamingoNXtArDoc arDoc = sender as CFlamingoNXtArDoc;
			if (null == arDoc)
				return;
			if (oldValue != newValue)
			{
				arDoc.ModifiedFlags.SetLightFlags(true);
				arDoc.ModifiedFlags.SetMaterialFlags(true);
				arDoc.ModifiedFlags.SetRenderMeshFlags(true);
			}
			EventWatchers.Document.FireEngineChangedEvent(arDoc, oldValue, newValue);
		}

		/// <summary>
		/// Builds a tab-aligned, multi-line summary of the lighting setup for display. The sky line
		/// collects the letters L, V and R for lighting, visibility and reflection, plus H when
		/// SkyType is 4. The HDR file name is added only when SkyType is 2.
		/// </summary>
		public string LightingInfoString()
		{
            string pLightingPresetInfo = Localization.LocalizeString("unknown", 168);
			switch (Presets)
			{
				case (int)kPresets.kPresetExteriorDaylight:
					pLightingPresetInfo = Localization.LocalizeString("Exterior", 169);
					break;
				case (int)kPresets.kPresetInteriorDaylight:
					pLightingPresetInfo = Localization.LocalizeString("Interior Daylight", 170);
					break;
				case (int)kPresets.kPresetArtificial:
					pLightingPresetInfo = Localization.LocalizeString("Interior Lighting", 171);
					break;
				case (int)kPresets.kPresetStudio:
					pLightingPresetInfo = Localization.LocalizeString("Studio", 172);
					break;
				// This preset text is not passed through localisation, unlike the other cases.
				case (int)kPresets.kIdLighting:
					pLightingPresetInfo = "Studio Lighting";
					break;
				case (int)kPresets.kCustom:
					pLightingPresetInfo = Localization.LocalizeString("Custom", 173);
					break;
				case (int)kPresets.kIdQuick:

					break;
                case (int)kPresets.kArchSkyOnly:
                    break;
			}

			string LightingInfoString = String.Format(Localization.LocalizeString("Presets:\t{0}\r\n\r\nSun:\t", 174), pLightingPresetInfo);
			if (SunOn)
				LightingInfoString += Localization.LocalizeString("On\r\nSky:\t", 175);
			else
				LightingInfoString += Localization.LocalizeString("Off\r\nSky:\t", 176);

			if (SkyOn)
				LightingInfoString += Localization.LocalizeString("L,", 177);

			if (SkyVisibilityOn)
				LightingInfoString += Localization.LocalizeString("V,", 178);

			if (SkyReflectedOn)
				LightingInfoString += Localization.LocalizeString("R,", 179);

			if (4 == SkyType)
				LightingInfoString += Localization.LocalizeString("H", 180);

			LightingInfoString += Localization.LocalizeString("\r\nLights:\t", 181);
			if (LuminairesOn)
				LightingInfoString += String.Format(Localization.LocalizeString("On ({0})\r\nIndirect:\t", 182), NumLights());
			else
				LightingInfoString += Localization.LocalizeString("Off\r\nIndirect:\t", 183);

			if (IndirectLightingOn > 0)
				LightingInfoString += Localization.LocalizeString("On\r\nAmbient:\t", 184);
			else
				LightingInfoString += Localization.LocalizeString("Off\r\nAmbient:\t", 185);

			if (IndirectLightingOn < 1)
				LightingInfoString += Localization.LocalizeString("Off\r\nAmbient:\t", 186);
			else if (2 == IndirectLightingOn)
				LightingInfoString += Localization.LocalizeString("Gather\r\nAmbient:\t", 187);
			else
				LightingInfoString += Localization.LocalizeString("On\r\nAmbient:\t", 188);

			// Any AmbientType outside 0..3 is reported as an unknown value instead of failing.
			if (3 == AmbientType)
				LightingInfoString += Localization.LocalizeString("Low", 266);
			else if (2 == AmbientType)
				LightingInfoString += Localization.LocalizeString("Medium", 189);
			else if (1 == AmbientType)
				LightingInfoString += Localization.LocalizeString("High", 190);
			else if (0 == AmbientType)
				LightingInfoString += Localization.LocalizeString("None", 191);
			else
				LightingInfoString += Localization.LocalizeString("Unknown value", 192);


			if (null != LightingInfoString && 2 == SkyType)
			{
				string fileName = HdrFilename;
				LightingInfoString += String.Format(Localization.LocalizeString("\r\nFile:\t{0}", 193), (fileName == null ? "" : fileName));
			}

			if (null == LightingInfoString)
				return "";

			return LightingInfoString;
		}

		// need this hook to call custom delegate
		public override bool SunOn
		{
			// SunOnChanged fires only when the base value really changed after the assignment;
			// setting the same value is silent.
			set
			{
				bool bWasOn = base.SunOn;
				base.SunOn = value;
				if (bWasOn != base.SunOn && null != SunOnChanged)
					SunOnChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A static handler shared by all documents. The sender identifies which document changed.
		/// </summary>
		public static EventHandler SunOnChanged;

		/// <summary>
		/// Listeners are notified only after a successful read, meaning a positive status.
		/// </summary>
		public override int ReadLightingScheme(MArXmlReader pReader)
		{
			int status = base.ReadLightingScheme(pReader);
		    if (status > 0 && null != OnReadLightingScheme)
			    OnReadLightingScheme(this, EventArgs.Empty);
			return status;
		}
		public static EventHandler OnReadLightingScheme;

		/// <summary>
		/// The preset number is stored before SetLightingFromPreset reads it. HdrIntensity is then
		/// overridden: 20 for the exterior daylight preset and 1.0 for all others. Lights are
		/// flagged for rebuilding.
		/// </summary>
		public void SetLightingPreset(kPresets preset)
		{
			Presets = (int)preset;
			SetLightingFromPreset();
			HdrIntensity = (int)kPresets.kPresetExteriorDaylight == Presets ? 20f : 1.0f;
			ModifiedFlags.SetLightFlags(true);
		}

	    protected CFlamingoNXtArMaterials m_materials;
		public CFlamingoNXtArMaterials Materials
		{
			get
			{
				return m_materials;
			}
		}

		/// <summary>
		/// Writes an outer chunk, version 1.5, holding six subchunks in a fixed order: XML
		/// settings, materials, document data (1.13), batch render, post process and automate
		/// render. The reader requires outer minor 2, 3, 4 and 5 for the last four, so the order
		/// must not change. A failure skips the remaining subchunks, but the outer chunk is still
		/// closed.
		/// </summary>
		public bool WriteDocumentNXt(OnBinaryArchive archive, IRhinoFileWriteOptions options)
		{
            // 3dm  chunk contents: a uuid and parameters, and (maybe) a string value.
            //   value - [any] chunk value - (an optional value - typically a string)
            //   subchunk - [1,0] more subchunks

			// write document chunk parts, the write interface subclasses implementing what they need to save
            bool rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 5);
			if (!rc)
				return rc;

			{
                // write document string chunk
                rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
			    if (rc)
			    {
			        try
			        {
			            rc = archive.WriteString(ToXMLString());
			        }
			        catch
			        {
			            RhUtil.RhinoApp().Print(Localization.LocalizeString("Error writing Flamingo nXt document data\n", 194));
			        }

			        // Debug logging also writes the XML to the desktop as UTF-32.
			        if (Util.AppSettings.DebugDocuentXMLLogging)
			        {
			            File.WriteAllText(
			                String.Format(@"{0}\FlamingoNXtDocDataWrite.xml", Environment.GetFolderPath(Environment.SpecialFolder.Desktop)),
			                ToXMLString(),
			                System.Text.Encoding.UTF32);
			        }

                    if (!archive.EndWrite3dmChunk())
                        rc = false;
			    }
			}


            // document materials
			if (rc)
			{
                rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
				if (rc)
				{
					rc = m_materials.WriteDocumentNXt(this, archive, options);
                    if (!archive.EndWrite3dmChunk())
                        rc = false;
				}
			}

            // document data
			if (rc)
			{
                // Minor version 13 here must match the highest document_minor_version branch in
                // ReadDocumentNXt.
                rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 13);
				if (rc)
				{
					// The field order must match the reads: fields 1–8 are always present, then
					// UseTCs (minor 1), ground GUID (2), depth of field (3), render constraints
					// (4), window constraints (5), sun sync (6), tone values (7), path flag (8),
					// aspect lock (9), tone lock (10), WorldAvgLum (11), WorldAvgMaxLum (12) and
					// Engine (13). Because of &&, the first failed write stops the rest.
					rc = archive.WriteBool(m_bUseMaterials)
						&& archive.WriteBool(m_bUseObjectColors)
						&& archive.WriteUuid(ref m_render_view)
						&& archive.WriteInt((int)RenderResolutionSettings.RenderResolutionMode)
						&& archive.WriteInt((int)RenderResolutionSettings.ImageSizeMode)
						&& archive.WriteInt((int)RenderResolutionSettings.ResolutionDPIMode)
						&& archive.WriteDouble(RenderResolutionSettings.CustomResolutionDPI)
						&& archive.WriteInt(RenderResolutionSettings.RenderResolutionTotalPixels)
						&& archive.WriteBool(UseTCsForMaterialMapping) // now part of document settings
						&& archive.WriteUuid(ref m_GroundPlaneMaterialGuid)
						&& archive.WriteBool(DepthOfFieldEnabled)
						&& archive.WriteFloat(DepthOfField)
						&& archive.WriteFloat(FocalDistance)
						&& archive.WriteInt(CFlamingoNXtArView.RenderConstraint)
						&& archive.WriteInt(CFlamingoNXtArView.RenderConstraintTime)
						&& archive.WriteInt(CFlamingoNXtArView.RenderConstraintPasses)
                        && archive.WriteInt(CFlamingoNXtArView.RenderWindowConstraint)
                        && archive.WriteInt(CFlamingoNXtArView.RenderWindowConstraintTime)
                        && archive.WriteInt(CFlamingoNXtArView.RenderWindowConstraintPasses)
						&& archive.WriteBool(SyncManualSunSettings)
						&& archive.WriteFloat(ViewBrightness)
						&& archive.WriteFloat(ViewBurn)
						&& archive.WriteFloat(ViewSaturation)
						&& archive.WriteBool((RenderEngine.Path == EngineAsRenderEngine))
						&& archive.WriteBool(RenderResolutionSettings.LockAspectRatio)
						&& archive.WriteBool(LockToneOp)
						&& archive.WriteFloat(WorldAvgLum)
						&& archive.WriteFloat(WorldAvgMaxLum)
						&& archive.WriteInt(Engine);
                    if (!archive.EndWrite3dmChunk())
                        rc = false;
				}
			}

            // document batch render settings
			if (rc)
			{
                rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
				if (rc)
				{
					rc = m_BatchRender.WriteDocumentNXt(this, archive, options);
                    if (!archive.EndWrite3dmChunk())
                        rc = false;
				}
			}

			if (rc)
			{
                {
                    rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
                    if (rc)
                    {
                        rc = m_PostProcessListTable.WriteDocumentNXt(this, archive, options);
                        if (!archive.EndWrite3dmChunk())
                            rc = false;

                        if (rc)
                        {
                            rc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
                            if (rc)
                            {
                                rc = AutomateRender.WriteDocumentNXt(this, archive, options);
                                if (!archive.EndWrite3dmChunk())
                                    rc = false;
                            }
                        }
                    }
                }
			} // finished document

		    if (!archive.EndWrite3dmChunk())
                rc = false;

			return rc;
		}

	    /// <summary>
	    /// Reads what WriteDocumentNXt wrote. Subchunks are read in the same order and gated by the
	    /// outer minor version. Settings are applied only in open or import-reference mode;
	    /// otherwise the subchunks are still read through but their values are dropped. Any break
	    /// in the do/while(false) skips the remaining subchunks, and the outer chunk is still
	    /// closed at the end.
	    /// </summary>
	    public bool ReadDocumentNXt(OnBinaryArchive archive, string fileName, IRhinoFileReadOptions options)
	    {
            // read document chunk parts, the read interface modules should implements what they need to read
            var ud_major_version = 0;
            var ud_minor_version = 0;
            bool rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref ud_major_version, ref ud_minor_version);
            if (!rc)
                return rc;
            // version checking
            if(ud_major_version != 1)
            {
                archive.EndRead3dmChunk();
                return false;
            }

		    try
		    {
		        // The static constraints are reset first, so a file without constraint fields does
		        // not inherit values from an earlier document.
		        CFlamingoNXtArView.RenderConstraint = 0;			// 0=none  1=time  2=passes  3=file size
		        CFlamingoNXtArView.RenderConstraintTime = 0;		// in seconds 0=no limit
		        CFlamingoNXtArView.RenderConstraintPasses = 0;		// 0=no limit
		        CFlamingoNXtArView.RenderWindowConstraint = 0;		// 0=none  1=time  2=passes  3=file size
		        CFlamingoNXtArView.RenderWindowConstraintTime = 0;    // in seconds 0=no limit
		        CFlamingoNXtArView.RenderWindowConstraintPasses = 0;  // 0=no limit

		        m_bDocumentDataWasReadFrom3dmFile = true;

		        // Only open and import-reference reads apply settings. Other read modes just move
		        // through the data.
		        bool bDoRead3dm = options.Mode(IRhinoFileReadOptions.ModeFlag.open_mode) ||
		                          options.Mode(IRhinoFileReadOptions.ModeFlag.import_reference_mode);

			    int document_major_version = 0;
			    int document_minor_version = 0;

			    // read document string chunk
			    rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref document_major_version, ref document_minor_version);
			    if (rc)
			    {
			        try
			        {
			            if (1 == document_major_version)
			            {
			                try
			                {

			                    // read document xml string
			                    string xmlString = "";
			                    rc = archive.ReadString(ref xmlString);
			                    if (rc)
			                    {
                                    // sometimes a bit of garbage is tacked on to the end of the
                                    // xml string, it is removed if it is there.
			                        if (!String.IsNullOrEmpty(xmlString))
			                        {
			                            // The search for the closing tag ignores case, and the
			                            // kept length adds 8, the length of "</ArDoc>". Example: a
			                            // tag found at index 100 keeps characters 0..107 and drops
			                            // anything after it.
			                            int endaridoc = xmlString.IndexOf("</ArDoc>", StringComparison.OrdinalIgnoreCase);
			                            if (endaridoc > 0)
			                            {
			                                // lop it off if it is beyond the end </ArDoc> text.
			                                xmlString = xmlString.Substring(0, endaridoc + 8);
			                            }
			                        }

			                        if (Util.AppSettings.DebugDocuentXMLLogging)
			                        {
			                            File.WriteAllText(
			                                String.Format(@"{0}\FlamingoNXtDocDataRead.xml", Environment.GetFolderPath(Environment.SpecialFolder.Desktop)),
			                                xmlString,
			                                System.Text.Encoding.UTF32);
			                        }

			                        if (bDoRead3dm)
			                            FromXMLString(xmlString);
			                    }
			                }
			                catch
			                {
			                    RhUtil.RhinoApp().Print(Localization.LocalizeString("Error reading Flamingo nXt document data\n", 195));

			                    // bring up default error message box
			                    MessageBox.Show(Localization.LocalizeString("Flamingo nXT had trouble reading the data saved in this file.\n\tPlease email this file to support@vendor.example\n\tWith the subject \"nXt read error\"\nThe file will help us understand how to make nXt a better product.\n\nThank you.", 196),
			                                    Localization.LocalizeString("Flamingo nXt Document Read Error", 197),
			                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
			                }
			            }
			        }
			        catch
			        {}
			    
			        if (!archive.EndRead3dmChunk())
					    rc = false;

				    // read document materials
				    document_major_version = 0;
				    document_minor_version = 0;
				    rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref document_major_version, ref document_minor_version);
				    if (rc)
				    {
                        do
                        {
					        try
					        {
						        if (1 == document_major_version)
						        {
							        rc = m_materials.ReadDocumentNXt(this, archive, fileName, options, bDoRead3dm);
						        }
						        if (!archive.EndRead3dmChunk())
							        rc = false;
						        if (!rc)
							        break;
					        }
					        catch
					        {}

                            // Every setting is read into a local that starts from the current
                            // value. A field missing from an older file therefore keeps the
                            // document's current value. Example: a minor-6 file leaves the tone
                            // values, aspect lock and engine as they are.
                            if (ud_minor_version >= 2)
                            {
                                // read document data
                                document_major_version = 0;
                                document_minor_version = 0;
                                rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref document_major_version, ref document_minor_version);
                                if (!rc)
                                    break;

                                // Stops the resolution settings from marking the Rhino document
                                // modified while they are loaded. The catch sits before the
                                // restore below, so the flag is switched back on even when reading
                                // throws.
                                m_RenderResolutionSettings.DoSetRhinoDocModFlag = false;
                                try
                                {
                                    if (1 == document_major_version)
                                    {
                                        int resMode = -1;
                                        int imgSizeMode = -1;
                                        int resDpiMode = -1;
                                        bool bUseMaterials = m_bUseMaterials;
                                        bool bUSO = m_bUseObjectColors;
                                        Guid guidRenderView = m_render_view;
                                        double resDPI = m_RenderResolutionSettings.CustomResolutionDPI;
                                        int resTotalPixels = m_RenderResolutionSettings.RenderResolutionTotalPixels;
                                        bool bTCsMapping = m_bUseTCsForMaterialMapping;
                                        Guid groundMatGuid = GroundPlaneMaterialGuid;

                                        rc = archive.ReadBool(ref bUseMaterials)
                                            && archive.ReadBool(ref bUSO)
                                            && archive.ReadUuid(ref guidRenderView)
                                            && archive.ReadInt(ref resMode)
                                            && archive.ReadInt(ref imgSizeMode)
                                            && archive.ReadInt(ref resDpiMode)
                                            && archive.ReadDouble(ref resDPI)
                                            && archive.ReadInt(ref resTotalPixels);

                                        if (rc && document_minor_version >= 1)
                                            rc = archive.ReadBool(ref bTCsMapping);

                                        if (rc && document_minor_version >= 2)
                                            rc = archive.ReadUuid(ref groundMatGuid);

                                        if (rc && document_minor_version >= 3)
                                            rc = archive.ReadBool(ref m_bDepthOfFiled)
                                                && archive.ReadFloat(ref m_fDepthOfField)
                                                && archive.ReadFloat(ref m_fFocalDistance);

                                        int renderconstraint = CFlamingoNXtArView.RenderConstraint;
                                        uint renderconstrainttime = CFlamingoNXtArView.RenderConstraintTime;
                                        uint renderconstraintpasses = CFlamingoNXtArView.RenderConstraintPasses;

                                        int renderwindowconstraint = CFlamingoNXtArView.RenderWindowConstraint;
                                        uint renderwindowconstrainttime = CFlamingoNXtArView.RenderWindowConstraintTime;
                                        uint renderwindowconstraintpasses = CFlamingoNXtArView.RenderWindowConstraintPasses;

                                        if (rc && document_minor_version >= 4)
                                            rc = archive.ReadInt(ref renderconstraint)
                                                && archive.ReadInt(ref renderconstrainttime)
                                                && archive.ReadInt(ref renderconstraintpasses);

                                        if (rc && document_minor_version >= 5)
                                            rc = archive.ReadInt(ref renderwindowconstraint)
                                                && archive.ReadInt(ref renderwindowconstrainttime)
                                                && archive.ReadInt(ref renderwindowconstraintpasses);

                                        bool syncManualSunSettings = SyncManualSunSettings;
                                        if (rc && document_minor_version >= 6)
                                            rc = archive.ReadBool(ref syncManualSunSettings);

                                        float viewBrightness = ViewBrightness;
                                        float viewContrast = ViewBurn;
                                        float viewSaturation = ViewSaturation;
                                        if (rc && document_minor_version >= 7)
                                            rc = archive.ReadFloat(ref viewBrightness)
                                                && archive.ReadFloat(ref viewContrast)
                                                && archive.ReadFloat(ref viewSaturation);

                                        bool wasPath = Engine == (int)RenderEngine.Path;
                                        if (rc && document_minor_version >= 8)
                                            rc = archive.ReadBool(ref wasPath);

                                        bool bLockAspectRatio = m_RenderResolutionSettings.LockAspectRatio;
                                        if (rc && document_minor_version >= 9)
                                            rc = archive.ReadBool(ref bLockAspectRatio);

                                        bool bLockToneOp = LockToneOp;
                                        if (rc && document_minor_version >= 10)
                                            rc = archive.ReadBool(ref bLockToneOp);

                                        float worldAvgLum = WorldAvgLum;
                                        if (rc && document_minor_version >= 11)
                                            rc = archive.ReadFloat(ref worldAvgLum);

                                        float worldAvgMaxLum = WorldAvgMaxLum;
                                        if (rc && document_minor_version >= 12)
                                            rc = archive.ReadFloat(ref worldAvgMaxLum);

                                        int engine = Engine;
                                        if (rc && document_minor_version >= 13)
                                            rc = archive.ReadInt(ref engine);

                                        if (bDoRead3dm)
                                        {
                                            CFlamingoNXtArView.RenderConstraint = renderconstraint;
                                            CFlamingoNXtArView.RenderConstraintTime = renderconstrainttime;
                                            CFlamingoNXtArView.RenderConstraintPasses = renderconstraintpasses;

                                            CFlamingoNXtArView.RenderWindowConstraint = renderwindowconstraint;
                                            CFlamingoNXtArView.RenderWindowConstraintTime = renderwindowconstrainttime;
                                            CFlamingoNXtArView.RenderWindowConstraintPasses = renderwindowconstraintpasses;

                                            m_bUseMaterials = bUseMaterials;
                                            m_bUseObjectColors = bUSO;
                                            m_render_view = guidRenderView;

                                            m_RenderResolutionSettings.CustomResolutionDPI = resDPI;
                                            m_RenderResolutionSettings.RenderResolutionTotalPixels = resTotalPixels;

                                            m_bUseTCsForMaterialMapping = bTCsMapping; // now part of document settings

                                            GroundPlaneMaterialGuid = groundMatGuid;

                                            SyncManualSunSettings = syncManualSunSettings;

                                            m_ViewBrightness = viewBrightness;
                                            m_ViewBurn = viewContrast;
                                            m_ViewSaturation = viewSaturation;

                                            // Only use wasPath for older versions
                                            // Anything newer should use the engine value.
                                            if (document_minor_version < 13 && wasPath)
                                                Engine = wasPath ? (int)RenderEngine.Path : (int)RenderEngine.Default;
                                            else
                                                Engine = engine;

                                            m_RenderResolutionSettings.LockAspectRatio = bLockAspectRatio;

                                            LockToneOp = bLockToneOp;

                                            WorldAvgLum = worldAvgLum;
                                            WorldAvgMaxLum = worldAvgMaxLum;

                                            // Unknown mode numbers leave the current setting
                                            // untouched. The stored numbers are 0 pixels, 1 image
                                            // size and 2 viewport.
                                            switch (resMode)
                                            {
                                                case 2:
                                                    m_RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kViewportResolution;
                                                    break;
                                                case 0:
                                                    m_RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kPixels;
                                                    break;
                                                case 1:
                                                    m_RenderResolutionSettings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kImageSize;
                                                    break;
                                            }

                                            switch (imgSizeMode)
                                            {
                                                case 0:
                                                    m_RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kPixels;
                                                    break;
                                                case 1:
                                                    m_RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches;
                                                    break;
                                                case 2:
                                                    m_RenderResolutionSettings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters;
                                                    break;
                                            }

                                            switch (resDpiMode)
                                            {
                                                case 0:
                                                    m_RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kCustom;
                                                    break;
                                                case 1:
                                                    m_RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDisplay;
                                                    break;
                                                case 2:
                                                    m_RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDraft;
                                                    break;
                                                case 3:
                                                    m_RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kNormal;
                                                    break;
                                                case 4:
                                                    m_RenderResolutionSettings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kHigh;
                                                    break;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                m_RenderResolutionSettings.DoSetRhinoDocModFlag = true; // made sure to switch back on !

                                if (!archive.EndRead3dmChunk())
                                    rc = false;

                                if (!rc)
                                    break;
                            }

                            if (ud_minor_version >= 3)
                            {
                                // read document batch render settings
                                document_major_version = 0;
                                document_minor_version = 0;
                                rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref document_major_version, ref document_minor_version);
                                if (!rc)
                                    break;

                                try
                                {
                                    if (1 == document_major_version)
                                    {
                                        rc = m_BatchRender.ReadDocumentNXt(this, archive, options, bDoRead3dm);
                                    }
                                    if (!archive.EndRead3dmChunk())
                                        rc = false;

                                    if (!rc)
                                        break;
                                }
                                catch
                                {}
                            }

                            if (ud_minor_version >= 4)
                            {
                                // read document post process table
                                document_major_version = 0;
                                document_minor_version = 0;
                                rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref document_major_version, ref document_minor_version);
                                if (!rc)
                                    break;

                                try
                                {
                                    if (1 == document_major_version)
                                    {
                                        rc = m_PostProcessListTable.ReadDocumentNXt(this, archive, options, bDoRead3dm);
                                    }
                                    if (!archive.EndRead3dmChunk())
                                        rc = false;

                                    if (!rc)
                                        break;
                                }
                                catch
                                {}
                            }

                            // As the last subchunk, a failed begin here needs no break, since
                            // nothing follows.
                            if (ud_minor_version >= 5)
                            {
                                // read document automate render settings
                                document_major_version = 0;
                                document_minor_version = 0;
                                rc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref document_major_version, ref document_minor_version);
                                if (rc)
                                {
                                    try
                                    {
                                        if (1 == document_major_version)
                                        {
                                            rc = AutomateRender.ReadDocumentNXt(this, archive, options, bDoRead3dm);
                                        }
                                        if (!archive.EndRead3dmChunk())
                                            rc = false;

                                        if (!rc)
                                            break;
                                    }
                                    catch
                                    {}
                                }
                            }
                        } while (false);
					}
				}
			}
			catch (Exception ex)
			{
				// Unexpected exceptions are printed to the Rhino command line, and then the outer
				// chunk is still closed.
				Util.PrintExceptionMessage(ex);
			}

            // finished document
			if (!archive.EndRead3dmChunk())
				rc = false;
			return rc;
		}

		public FlamingoNXtBatchRender BatchRender
		{
			get
			{
				return m_BatchRender;
			}
		}
		// ivars
        protected List<Guid> m_LightList = new List<Guid>();
	    protected FlamingoNXtInstObjRecList m_InstanceObjRefList = new FlamingoNXtInstObjRecList();

	    private bool m_bUseRhinoMaterialTextures = true;

		private List<Guid> m_ClippingPlanes = new List<Guid>();
		private perspective_projection m_perspective_projection = perspective_projection.use_default_projection;

		private Guid m_render_view = new Guid();

	    private bool m_bSyncManualSunSettings = true;

		/// <summary>
		/// True once a mapping is installed on the mesh being built. NewArMesh resets it for each
		/// mesh, and it stops LoadRhinoMaterialTextures from replacing an explicit mapping.
		/// </summary>
		private bool m_bMeshMappingSet;
		private bool m_bUseTCsForMaterialMapping;

		private CFlamingoNXtSceneModified m_SceneModifiedFlags;
		private bool m_bDocumentDataWasReadFrom3dmFile;
		private bool m_bMaterialWithNameAddLibWasAdded;
		protected FlamingoNXtRenderResolutionSettings m_RenderResolutionSettings;
		/// <summary>
		/// Stays null until SetViewToRender is called. While null, ViewToRender can fall back to
		/// the active view.
		/// </summary>
		internal IOn3dmView m_pViewToRender;
		private int m_iDefaultMaterialID = -1;

	    private bool m_bAddRhinoObjectMeshCalled;
	    /// <summary>
	    /// The running triangle total of the current scene. AddRhinoObjectMesh adds to it and
	    /// RemoveAllGeometry sets it back to zero.
	    /// </summary>
	    private int m_face_count;
		private bool m_bUseMaterials = true;
		private bool m_bUseObjectColors;

		private Guid m_GroundPlaneMaterialGuid = Guid.Empty;

		private bool m_bDepthOfFiled;
		private float m_fFocalDistance;

	    private FlamingoNXtBatchRender m_BatchRender;

		/// <summary>
		/// The signature of the texture callback raised by LoadRhinoMaterialTextures for each image
		/// it places.
		/// </summary>
		private delegate void OnLoadMaterialTextureDelegate(MArMaterial ar_mat, int image_index, IOnTexture texture);

		public enum perspective_projection
		{
			use_default_projection = 1,
			two_point_projection = 2,
			equi_rectangular_projection = 5
		}
	}
}
