/*
 * Draws simple guide geometry for objects that carry light user data not attached to a light, and
 * draws shaded meshes for the document's lights. Object and light-table event handlers keep two
 * caches up to date: a drawing per tagged object, keyed by its model object id, and a mesh per
 * light, keyed by the light's id. The same handlers also grow one shared bounding box. On each
 * redraw the pipeline channels only read that state: the bounding-box channel adds the shared box
 * to the view extents, pre-draw strokes the cached lines and circles, and post-draw shades the
 * light meshes. New, open and close document events clear all of it.
 */
using System;
using System.Collections.Generic;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using FlamingoNXtNet.Properties;

// This conduit's job is to draw a simplified light query for the objects with light user data that are not attached to a light.
// The query is just enough to aid in the positioning. Meshes for the document's lights are drawn shaded after the objects.

namespace FlamingoNXtNet
{
	public class FlamingoNXtLightTaggedObjectDisplayConduit : MRhinoDisplayConduit
	{
		public FlamingoNXtLightTaggedObjectDisplayConduit()
			: base(new MSupportChannels(MSupportChannels.SC_PREDRAWOBJECTS
										| MSupportChannels.SC_POSTDRAWOBJECTS
										| MSupportChannels.SC_CALCBOUNDINGBOX), true)
		{
			// Captured once, from the base class state at construction time.
			DefaultEnabledState = IsEnabled();

			// The handlers below are the only writers of the caches and the bounding box that the
			// draw channels read.
			MRhinoEventWatcher.CloseDocument += MRhinoEventWatcher_CloseDocument;
			MRhinoEventWatcher.NewDocument += MRhinoEventWatcher_NewDocument;
			MRhinoEventWatcher.BeginOpenDocument += MRhinoEventWatcher_BeginOpenDocument;
			MRhinoEventWatcher.AddObject += MRhinoEventWatcher_AddOrUnDeleteObject;
			MRhinoEventWatcher.UnDeleteObject += MRhinoEventWatcher_AddOrUnDeleteObject;
			MRhinoEventWatcher.ReplaceObject += MRhinoEventWatcher_ReplaceObject;
			MRhinoEventWatcher.DeleteObject += MRhinoEventWatcher_DeleteObject;
			MRhinoEventWatcher.ModifyObjectAttributes += MRhinoEventWatcher_ModifyObjectAttributes;
			MRhinoEventWatcher.LightTableChange += MRhinoEventWatcher_LightTableChange;
		}

		public readonly bool DefaultEnabledState;

		/// <summary>
		/// The handled channels are dispatched by value, and the result is true for every channel,
		/// including unhandled ones.
		/// </summary>
		public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
		{
			if (channel == MSupportChannels.SC_CALCBOUNDINGBOX)
			{
				DoCalcBoundingBox(ref pipeline);
			}
			else if (channel == MSupportChannels.SC_PREDRAWOBJECTS)
			{
				// The wire color is re-read on every pre-draw, so a changed settings color shows
				// up in the lines and circles.
				m_WireColor = RhUtil.RhinoApp().AppSettings().LockedObjectColor();

				DrawLightObjects(pipeline);
			}
			else if (channel == MSupportChannels.SC_POSTDRAWOBJECTS)
			{
				PostDrawLightObjects(pipeline);
			}
			return true;
		}

		protected void DoCalcBoundingBox(ref MRhinoDisplayPipeline pl)
		{
			// m_BoundingBox is null after a document reset until a tagged object or a cached light
			// mesh supplies a box, so nothing is added to the view extents until then.
			if (null != BoundingBox && BoundingBox.IsValid() && null != m_pChannelAttrs && null != m_pChannelAttrs.m_BoundingBox)
			{
				m_pChannelAttrs.m_BoundingBox.Union(BoundingBox);
			}
		}

		protected void DrawLightObjects(MRhinoDisplayPipeline pl)
		{
			foreach (KeyValuePair<Guid, FlamingoNXTaggedLightObjectDrawing> kvp in m_TaggedLightDictionary)
			{
				if (null != kvp.Value)
				{
					kvp.Value.Draw(pl, m_WireColor);
				}
			}
		}

		/// <summary>
		/// Builds the drawing from the object on the fly instead of reading
		/// m_TaggedLightDictionary, then strokes it the same way
		/// FlamingoNXTaggedLightObjectDrawing.Draw does.
		/// </summary>
		protected void DrawLightObject(MRhinoDisplayPipeline pl, IRhinoObject obj)
		{
			CFlamingoNXtArLight light;
			CFlamingoNXtLightOnUserData lonud;
			FlamingoNXTaggedLightObjectDrawing tlo;

			if (IsTaggedLightObject(obj, out light, out lonud, out tlo))
			{
				pl.PushObjectColor(m_WireColor);

				if (null != tlo.Circle && null != pl.GetRhinoVP())
				{
					pl.GetRhinoVP().DrawCircle(tlo.Circle);
				}

				for (int i = 1; i < tlo.Points.Count(); i++)
				{
					pl.DrawLine(tlo.Points[0], tlo.Points[i]);
				}

				pl.PopObjectColor();
			}
		}

		protected void PostDrawLightObjects(MRhinoDisplayPipeline pl)
		{
			foreach (var kvp in m_RhinoLightMeshes)
			{
				if (null != kvp.Value)
				{
					pl.DrawShadedMesh(kvp.Value, RenderMaterial);
				}
			}
		}

		/// <summary>
		/// Built lazily on first access and then cached, so its diffuse color is whatever
		/// m_WireColor held at that moment; later color changes are not applied to it.
		/// </summary>
		private MDisplayPipelineMaterial RenderMaterial
		{
			get
			{
				if (null == m_Material)
				{
					using (OnMaterial onmaterial = new OnMaterial(RhUtil.RhinoApp().AppSettings().DefaultMaterial()))
					{
						onmaterial.m_transparency = 0.8;
						onmaterial.m_diffuse = m_WireColor;
						m_Material = new MDisplayPipelineMaterial(onmaterial);
						if (null != m_Material.m_FrontMaterial)
						{
							m_Material.m_FrontMaterial.m_bEnableLighting = true;
						}
					}
				}
				return m_Material;
			}
		}

		/// <summary>
		/// Returns true only for a non-light object whose light user data is not attached, whose
		/// light Distribution is 2 or 3, and for which GetLightPoints succeeds. If the object has
		/// no attribute user data, a new CFlamingoNXtLightOnUserData is created, so GetLightPoints
		/// takes its direction from that instance's m_direction rather than from light.Direction.
		/// </summary>
		private bool IsTaggedLightObject(IRhinoObject obj, out CFlamingoNXtArLight light, out CFlamingoNXtLightOnUserData lonud, out FlamingoNXTaggedLightObjectDrawing taggedLightObject)
		{
			bool retVal = false;

			lonud = null;
			light = null;
			taggedLightObject = null;

			if (null != obj && 256 != (int)obj.ObjectType())// not a light
			{
				CFlamingoNXtLightUserData lud = Util.GetLightUserData(obj);

				if (null != lud && !lud.AtttachedToLight)
				{
					light = lud.FlamingoNXtArLight;
					if (null != light)
					{
						lonud = FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.GetAttributeUserData(obj);
						if (null == lonud)
						{
							if (2 == light.Distribution || 3 == light.Distribution)
							{
								lonud = new CFlamingoNXtLightOnUserData();
							}
						}
					}
					if (null != lonud)
					{
						light = lud.FlamingoNXtArLight;
						if (null != light)
						{
							if (2 == light.Distribution || 3 == light.Distribution)
							{
								retVal = GetLightPoints(obj, light, lonud, out taggedLightObject);
							}
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns a plane whose normal is the unitized direction, at distance nLen·cos(45°) from
		/// pt along it. Rotating by 45° about the y axis and then by 180° about the normal flips
		/// only the sideways part, so the midpoint of pt1 and pt2 keeps just the axial part. For
		/// example, nLen = 10 puts the plane about 7.07 along the direction. The result is null
		/// when nLen &lt;= 0.
		/// </summary>
		public static OnPlane ConeBaseFromDirection(IOn3dPoint pt, IOn3dVector vDirection, double nLen)
		{
			if (nLen > 0.0)
			{
				On3dVector variator = new On3dVector(vDirection);
				variator.Unitize();
				OnPlane plane = new OnPlane(pt, variator); // normal of the plane will be same as the direction of the light;

				variator *= nLen;
				variator.Rotate(OnUtil.On_PI * 0.25, plane.yaxis);

				On3dPoint pt0 = new On3dPoint(pt);
				On3dPoint pt1 = pt0 + variator;

				variator.Rotate(OnUtil.On_PI, plane.Normal());
				On3dPoint pt2 = pt0 + variator;

				variator = pt2 - pt1;
				variator *= 0.5;

				return new OnPlane(pt1 + variator, plane.Normal());
			}
			return null;
		}

		/// <summary>
		/// Only handles Distribution 2 and returns null otherwise. The plane normal is tilted by
		/// half of light.Beam and a line from ptOrigin along it is intersected with the plane. With
		/// the plane at distance h, the edge point lies h·tan(Beam/2) from the plane's center.
		/// </summary>
		public static On3dPoint ConeBaseEdgePoint(CFlamingoNXtArLight light, IOn3dPoint ptOrigin, IOnPlane plane)
		{
			if (null != light && 2 == light.Distribution)
			{
				On3dVector variatorX = new On3dVector(plane.Normal());
				variatorX.Rotate(light.Beam * 0.5, plane.yaxis);
				double parameter = 0.0;
				On3dPoint pt = new On3dPoint(ptOrigin);
				OnLine line = new OnLine(pt, pt + variatorX);
				if (OnUtil.ON_Intersect(line, plane, ref parameter))
				{
					return plane.ClosestPointTo(line.PointAt(parameter));
				}
			}
			return null;
		}

		/// <summary>
		/// The guide starts at the center of the object's tight bounding box and reaches as far as
		/// the box diagonal. For Distribution 3 the result is two points, one line. Otherwise it is
		/// an apex plus four cone-rim points at 90° steps, plus a circle through the rim. The
		/// result is true only when at least one line can be drawn.
		/// </summary>
		public static bool GetLightPoints(IRhinoObject obj, CFlamingoNXtArLight light, CFlamingoNXtLightOnUserData lonud, out FlamingoNXTaggedLightObjectDrawing taggedLightObject)
		{
			taggedLightObject = null;

			if (null != obj && null != light)
			{
				OnBoundingBox bbox = new OnBoundingBox();
				if (null != bbox && obj.GetTightBoundingBox(ref bbox))
				{
					On3dPoint pt = bbox.Center();
					// A non-null lonud overrides the light's own direction.
					On3dVector vDirection = null == lonud ? Util.On3dVectorFromArNxt3fVector(light.Direction) : new On3dVector(lonud.m_direction);
					vDirection.Unitize();
					// Scaling by the diagonal sizes the guide to the object; for example, a 3×4×0
					// box gives a line of length 5.
					vDirection *= bbox.Diagonal().Length();

					taggedLightObject = new FlamingoNXTaggedLightObjectDrawing();
					if (null != taggedLightObject)
					{
						taggedLightObject.Points = new On3dPointArray();
						taggedLightObject.Points.Append(pt);
						if (3 == light.Distribution)
						{
							taggedLightObject.Points.Append(pt + vDirection);
						}
						else
						{
							OnPlane coneBase = ConeBaseFromDirection(pt, vDirection, bbox.Diagonal().Length());
							if (null != coneBase)
							{
								taggedLightObject.Points.Append(ConeBaseEdgePoint(light, pt, coneBase));
							}
							else
							{
								taggedLightObject = null;
								return false;
							}

							// Apex-to-rim vector; rotating it about the axis keeps it on the cone,
							// giving rim points at 90°, 180° and 270° as Points[2..4].
							On3dVector variatorY = new On3dVector(taggedLightObject.Points[1] - taggedLightObject.Points[0]);
							// Sweep 3 points around
							int cntr;
							for (cntr = 0; cntr < 3; cntr++)
							{
								variatorY.Rotate(OnUtil.On_PI * 0.5, vDirection);
								taggedLightObject.Points.Append(pt + variatorY);
							}

							// Now set up a tight bbox circle
							variatorY = taggedLightObject.Points[3] - taggedLightObject.Points[1];
							// Points[1] and Points[3] are 180° apart on the rim, so half their
							// distance is the circle radius.
							double variatorXLen = variatorY.Length() * 0.5;
							variatorY.Unitize();
							// Points[1] plus one radius toward Points[3] is their midpoint, which
							// lies on the cone axis, so the circle is centered on the axis.
							taggedLightObject.Circle = new OnCircle(new OnPlane(taggedLightObject.Points[1] + variatorY * variatorXLen, vDirection), variatorXLen);
						}
					}
				}
			}
			return null != taggedLightObject && null != taggedLightObject.Points && taggedLightObject.Points.Count() > 1;
		}

		/// <summary>
		/// The dictionary owns its meshes, so each one is disposed before the entries are dropped.
		/// </summary>
		protected void ClearRhinoLightMeshes()
		{
			foreach (var kvp in m_RhinoLightMeshes)
			{
				if (null != kvp.Value)
				{
					kvp.Value.Dispose();
				}
			}
			m_RhinoLightMeshes.Clear();
		}

		protected void MRhinoEventWatcher_NewDocument(MRhinoDoc doc)
		{
			// Rebuild bounding box The bounding box could be empty
			m_BoundingBox = null;
			m_TaggedLightDictionary.Clear();
			ClearRhinoLightMeshes();
		}

		protected void MRhinoEventWatcher_BeginOpenDocument(MRhinoDoc doc, string filename, bool bMerge, bool bReference)
		{
			// Merges and reference imports keep the current caches and bounding box; only a plain
			// open resets them.
			if (!bMerge && !bReference)
			{
				// Rebuild bounding box The bounding box could be empty
				m_BoundingBox = null;
				m_TaggedLightDictionary.Clear();
				ClearRhinoLightMeshes();
			}
		}

		protected void MRhinoEventWatcher_CloseDocument(MRhinoDoc doc)
		{
			// Rebuild bounding box The bounding box could be empty
			m_BoundingBox = null;
			m_TaggedLightDictionary.Clear();
			ClearRhinoLightMeshes();
		}

		protected void MRhinoEventWatcher_AddOrUnDeleteObject(MRhinoDoc doc, IRhinoObject rhObject)
		{
			CalcTaggedLightObjectBoundingBox(rhObject);
		}

		protected void MRhinoEventWatcher_ReplaceObject(MRhinoDoc doc, MRhinoObject old_Object, MRhinoObject new_object)
		{
			CalcTaggedLightObjectBoundingBox(new_object);
		}

		void MRhinoEventWatcher_ModifyObjectAttributes(MRhinoDoc doc, MRhinoObject rhObject, IRhinoObjectAttributes old_attributes)
		{
			CalcTaggedLightObjectBoundingBox(rhObject);
		}

		void MRhinoEventWatcher_DeleteObject(MRhinoDoc doc, IRhinoObject rhObject)
		{
			// Only the cached drawing is dropped; the accumulated bounding box keeps its extent
			// until the next document reset.
			if (null != rhObject && m_TaggedLightDictionary.ContainsKey(rhObject.ModelObjectId()))
			{
				m_TaggedLightDictionary.Remove(rhObject.ModelObjectId());
			}
		}

		void MRhinoEventWatcher_LightTableChange(IRhinoEventWatcher.light_event event_type, IRhinoLightTable light_table, int light_index, IOnLight old_settings)
		{
			Guid modelObjectId = light_table[light_index].ModelObjectId();
			switch (event_type)
			{
				case IRhinoEventWatcher.light_event.light_deleted:
					{
						// The mesh is removed from the dictionary before it is disposed, so the
						// draw channel never sees a disposed mesh.
						if (Guid.Empty != modelObjectId && m_RhinoLightMeshes.ContainsKey(modelObjectId))
						{
							OnMesh dMesh = m_RhinoLightMeshes[modelObjectId];
							m_RhinoLightMeshes.Remove(modelObjectId);
							dMesh.Dispose();
						}
					}
					break;
				default:
					{
						// Any other light event rebuilds the mesh: the old one is disposed, and a
						// new one is stored only if it could be built.
						if (Guid.Empty != modelObjectId)
						{
							OnMesh newMesh = null;
							if (m_RhinoLightMeshes.ContainsKey(modelObjectId))
							{
								newMesh = m_RhinoLightMeshes[modelObjectId];
								m_RhinoLightMeshes.Remove(modelObjectId);
								newMesh.Dispose();
							}
							newMesh = LightMeshFromIRhinoObject(light_table[light_index]);
							if (null != newMesh)
							{
								m_RhinoLightMeshes[modelObjectId] = newMesh;
							}
						}
					}
					break;
			};
		}

		/// <summary>
		/// For a tagged object, the box is the union of the boxes of each apex-to-point line and
		/// the circle, and the drawing is cached. For any other object, the box of its cached light
		/// mesh is used. Either box is then unioned into m_BoundingBox, which only grows.
		/// </summary>
		private void CalcTaggedLightObjectBoundingBox(IRhinoObject obj)
		{
			if (null != obj)
			{
				CFlamingoNXtArLight light;
				CFlamingoNXtLightOnUserData lonud;
				FlamingoNXTaggedLightObjectDrawing taggedLightObject;
				if (IsTaggedLightObject(obj, out light, out lonud, out taggedLightObject))
				{
					OnBoundingBox retBox = null;
					OnBoundingBox bbox = new OnBoundingBox();
					for (int i = 1; i < taggedLightObject.Points.Count(); i++)
					{
						OnLine line = new OnLine(taggedLightObject.Points[0], taggedLightObject.Points[i]);
						if (line.GetTightBoundingBox(ref bbox))
						{
							if (null == retBox)
							{
								retBox = new OnBoundingBox(bbox);
							}
							else
							{
								retBox.Union(bbox);
							}
							// Resets bbox so each line's box is computed on its own before being
							// unioned.
							bbox.Destroy();
						}
					}
					// Overwrites any earlier drawing for the same id, so replace and
					// attribute-change events refresh it.
					m_TaggedLightDictionary[obj.ModelObjectId()] = taggedLightObject;
					if (null != taggedLightObject.Circle && taggedLightObject.Circle.GetTightBoundingBox(ref bbox))
					{
						retBox.Union(bbox);
					}
					if (null == m_BoundingBox)
					{
						m_BoundingBox = new OnBoundingBox(retBox);
					}
					else
					{
						m_BoundingBox.Union(retBox);
					}
				}
				else
				{
					// Relies on the mesh already being cached by a light-table event; a light not
					// seen there adds nothing.
					OnMesh lightMesh = LightMeshFromDictionary(obj);
					if (null != lightMesh)
					{
						OnBoundingBox bbox = new OnBoundingBox();
						if (lightMesh.GetTightBoundingBox(ref bbox))
						{
							if (null == m_BoundingBox)
							{
								m_BoundingBox = new OnBoundingBox(bbox);
							}
							else
							{
								m_BoundingBox.Union(bbox);
							}
						}
					}
				}
			}
		}

		private OnMesh LightMeshFromDictionary(IRhinoObject obj)
		{
			// A null object maps to Guid.Empty, which is never stored as a key because the
			// light-table handler skips empty ids.
			Guid modelObjectId = (null == obj) ? Guid.Empty : obj.ModelObjectId();
			return (m_RhinoLightMeshes.ContainsKey(modelObjectId)) ? m_RhinoLightMeshes[modelObjectId] : null;
		}

		private OnMesh LightMeshFromIRhinoObject(IRhinoObject obj)
		{
			OnMesh retLightMesh = null;
			// Only objects whose type is the light value tested in IsTaggedLightObject get a mesh.
			if (null != obj && 256 == (int)obj.ObjectType())
			{
				IRhinoLight rhLight = MRhinoLight.ConstCast(obj);
				if (null != rhLight)
				{
					retLightMesh = Util.MeshFromOnLight(rhLight.Light());
				}
			}
			return retLightMesh;
		}

		private MDisplayPipelineMaterial m_Material;
		/// <summary>
		/// Keyed by model object id; the values are the drawings read each pre-draw.
		/// </summary>
		protected Dictionary<Guid, FlamingoNXTaggedLightObjectDrawing> m_TaggedLightDictionary = new Dictionary<Guid, FlamingoNXTaggedLightObjectDrawing>();
		/// <summary>
		/// Keyed by light model object id; the meshes are owned here and disposed on removal or
		/// reset.
		/// </summary>
		protected Dictionary<Guid, OnMesh> m_RhinoLightMeshes = new Dictionary<Guid, OnMesh>();

		protected OnColor m_WireColor = RhUtil.RhinoApp().AppSettings().LockedObjectColor();
		protected OnBoundingBox m_BoundingBox = new OnBoundingBox();

		public OnBoundingBox BoundingBox { get { return m_BoundingBox; } }
	}

	/// <summary>
	/// Points[0] is the apex and each later point is the end of a line from it; Circle is null for
	/// two-point guides.
	/// </summary>
	public class FlamingoNXTaggedLightObjectDrawing
	{
		public On3dPointArray Points;
		public OnCircle Circle;

		public void Draw(MRhinoDisplayPipeline pl, OnColor wireColor)
		{
			if (null != pl && null != Points)
			{
				pl.PushObjectColor(wireColor);
				if (null != Circle && null != pl.GetRhinoVP())
				{
					pl.GetRhinoVP().DrawCircle(Circle);
				}
				for (int i = 1; i < Points.Count(); i++)
				{
					pl.DrawLine(Points[0], Points[i]);
				}

				pl.PopObjectColor();
			}
		}
	}
}
