/*
 * Keeps one native render document alongside each open Rhino document, plus unregistered temporary
 * documents, and keeps the two in step. A static constructor subscribes once to Rhino's document,
 * sun, ground-plane and material-assignment events. Those handlers look up or lazily create the
 * matching FlamingoDoc through FromRhinoDoc and push changes into it, or back into Rhino. Two
 * static dictionaries hold the documents: one keyed by Rhino runtime serial number, one for
 * temporary documents keyed by Guid. A static g_ignore flag and a per-document
 * m_ignore_sun_changes flag suppress handler work while this code is itself writing to Rhino.
 * Opening a document that has not already been converted also imports legacy nXt materials,
 * mappings, lights, plants and decals once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Flamingo.DocObjects;
using Flamingo.Geometry;
using Flamingo.Legacy;
using Flamingo.Render;
using Rhino;
using Rhino.Collections;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI;
using Convert = Flamingo.Convert;

namespace Flamingo
{
	#region class FlamingoDoc
	/// <summary>
	/// Every instance is created through a private constructor, from FromRhinoDocId for a Rhino
	/// document or from CreateTemporaryDoc and ReadDocModel for temporary ones, so each instance is
	/// always in exactly one of the two static registries until it is disposed.
	/// </summary>
	public sealed class FlamingoDoc : FlamingoObject
	{
		/// <summary>
		/// Key under which Write stores the native document's serialized bytes and under which Read
		/// looks for them.
		/// </summary>
		const string BYTEARRAY = "FlamingoDocByteArray";

		/// <summary>
		/// Managed key/value store saved with the document by Write and restored by Read;
		/// LegacyDocumentSynchronized lives here, so the legacy import flag persists with the file.
		/// </summary>
		public readonly ArchivableDictionary Dictionary;

		/// <summary>
		/// The three constraint sets differ only by the RenderConstraintsType passed in; each, like
		/// the other helpers, receives this document as its owner.
		/// </summary>
		public readonly Geometry.RenderConstraints RenderConstraints;
		public readonly Geometry.RenderConstraints RenderWindowConstraints;
		public readonly Geometry.RenderConstraints RenderScriptConstraints;
		public readonly FlamingoDocumentProperties Properties;
		public readonly AutomateRender AutomateRender;
		public readonly FlamingoDocumentRenderSizeProperties RenderSizeSizeProperties;
		public readonly Render.BatchRenderTasks BatchRenderTaskList;

		/// <summary>
		/// The base call passes zero pointers; the helpers are built first, then the document is
		/// registered, so that IsTempDoc, which tests registry membership, is correct when
		/// InitialSetup runs.
		/// </summary>
		private FlamingoDoc(uint rhinoDocId, bool isTempDoc)
			: base(true, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
		{
			// While this is true, RdkImportEnvironment returns false without touching the
			// background or ground plane, so the InitialSetup call into RdkImportSettings imports
			// only the sun.
			InConstructor = true;

			// Repeated here because the static constructor returns early when not running inside
			// Rhino; the guard inside SetHooks stops a second subscription.
			SetHooks();

			Dictionary = new ArchivableDictionary();

			Properties = new FlamingoDocumentProperties(this);
			AutomateRender = new AutomateRender(this);
			RenderConstraints = new Geometry.RenderConstraints(this, RenderConstraintsType.Render);
			RenderWindowConstraints = new Geometry.RenderConstraints(this, RenderConstraintsType.Window);
			RenderScriptConstraints = new Geometry.RenderConstraints(this, RenderConstraintsType.Script);
			RenderSizeSizeProperties = new FlamingoDocumentRenderSizeProperties(this);
			BatchRenderTaskList = new Render.BatchRenderTasks(this); 

			// Stored serial number is what the RhinoDoc property resolves each time; 0 means no
			// Rhino document.
			m_rhino_doc_id = rhinoDocId;
			// Temporary documents are keyed by this instance's Guid Id, which field initializers
			// have already set; regular ones by Rhino serial number. Adding a serial number twice
			// throws, so FromRhinoDocId checks the registry first.
			if (isTempDoc)
			{
				g_temp_doc_dictionary.Add(Id, this);
			}
			else
			{
				g_doc_list.Add(rhinoDocId, this);
			}
			// Must run after registration, since InitialSetup branches on IsTempDoc.
			InitialSetup();
			// DocumentCreated is raised only for documents bound to Rhino, never for temporary
			// ones.
			if (false == isTempDoc)
			{
				if (DocumentCreated != null)
				{
					DocumentCreated(this, EventArgs.Empty);
				}
			}
			InConstructor = false;
		}

		/// <summary>
		/// Subscribes the static Rhino event handlers the first time the type is touched.
		/// </summary>
		static FlamingoDoc()
		{
			SetHooks();
		}

		/// <summary>
		/// Read by RdkImportEnvironment to skip background and ground-plane import during
		/// construction.
		/// </summary>
		public bool InConstructor { get; private set; }

		#region Events

		#region Fields

		/// <summary>
		/// Days in each month of a non-leap year; DayOfYearToMmdd walks it to split a zero-based
		/// day index into month and day.
		/// </summary>
		private static readonly int[] g_month_table = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
		#endregion

		////////////////////////////////////////
		//	Properties and event handlers
		////////////////////////////////////////
		private static void SetHooks()
		{
			// Outside Rhino nothing is subscribed and the guard field stays null, so a later call
			// can still subscribe. Once g_rhino_doc_begin_open_doc is set, further calls return at
			// once, which makes the subscription happen only once per process.
			if (false == Rhino.Runtime.HostUtils.RunningInRhino) return;  // 6451
			if (g_rhino_doc_begin_open_doc != null) return;

			g_rhino_doc_begin_open_doc = RhinoDocBeginOpenDocument;
			g_rhino_doc_end_open_doc = RhinoDocEndOpenDocument;
			g_rhino_doc_close_doc = RhinoDocCloseDocument;
			g_rhino_doc_new_doc = RhinoDocNewDocument;
			g_rhino_doc_props_changed = RhinoDocumentPropertiesChanged;
			g_rhino_sun_props_changed = RhinoSunPropertiesChanged;
			g_rhino_groundplane_props_changed = RhinoGroundPlanePropertiesChanged;
			g_rhino_doc_render_materials_table_event = RhinoDocRenderMaterialsTableEvent;

			RhinoDoc.BeginOpenDocument += g_rhino_doc_begin_open_doc;
			RhinoDoc.EndOpenDocument += g_rhino_doc_end_open_doc;
			RhinoDoc.CloseDocument += g_rhino_doc_close_doc;
			RhinoDoc.DocumentPropertiesChanged += g_rhino_doc_props_changed;
			RhinoDoc.RenderMaterialsTableEvent += g_rhino_doc_render_materials_table_event;
			RhinoDoc.NewDocument += g_rhino_doc_new_doc;
			Rhino.Render.Sun.Changed += g_rhino_sun_props_changed;
			Rhino.Render.GroundPlane.Changed += g_rhino_groundplane_props_changed;
		}
		#endregion

		/// <summary>
		/// True once Read found either the byte payload or the nested dictionary; it stops legacy
		/// synchronization and default environment creation for documents that already carried
		/// Flamingo data.
		/// </summary>
		public bool DocumentRead { get; private set; }

		/// <summary>
		/// Saves two entries: the native document as bytes under BYTEARRAY and the managed
		/// Dictionary under DOC. Read expects both keys.
		/// </summary>
		public void Write(ArchivableDictionary dictionary)
		{
			byte[] rawData = ToByteArray();
			dictionary.Set(BYTEARRAY, rawData);
			dictionary.Set(DOC, Dictionary);
		}

		/// <summary>
		/// Each half is optional. Bytes, when present and non-empty, restore the native document;
		/// the nested dictionary, when present, replaces Dictionary contents. Either one marks
		/// DocumentRead.
		/// </summary>
		public void Read(ArchivableDictionary dictionary)
		{
			byte[] rawData = dictionary.GetBytes(BYTEARRAY, new byte[0]);
			if (rawData != null && rawData.Length > 0)
			{
				DocumentRead = true;
				FromByteArray(rawData);
			}
			// A missing DOC entry leaves dic null and returns early, so DoneReadingDocument is
			// raised only when the managed dictionary was found, even if the bytes were loaded.
			ArchivableDictionary dic;
			dictionary.TryGetDictionary(DOC, out dic);
			if (dic == null) return;
			DocumentRead = true;
			Dictionary.ReplaceContentsWith(dic);
			if (DoneReadingDocument == null) return;
			DoneReadingDocument(this, EventArgs.Empty);
		}


		////////////////////////////////////////
		//	Public Members
		////////////////////////////////////////
		public static FlamingoDoc CreateTemporaryDoc(RhinoDoc doc)
		{
			return CreateTemporaryDoc(RhinoDocRuntimeSerialNumber(doc));
		}
		/// <summary>
		/// The default serial number 0 gives a document with no Rhino document; RhinoDoc then
		/// resolves to no document and most Rhino-facing methods return false or do nothing.
		/// </summary>
		public static FlamingoDoc CreateTemporaryDoc(uint rhinoDocId = 0)
		{
			return new FlamingoDoc(rhinoDocId, true);
		}

		/// <summary>
		/// Applies the default channels, HDR settings and lighting preset, then marks lighting,
		/// materials, meshes and construction planes as modified so the first render rebuilds
		/// everything.
		/// </summary>
		private void InitialSetup()
		{
			if (Sun != null)
			{
				Sun.Channel = 0;
				Sun.Initialize();
			}
			Properties.Sky.Channel = 0;
			Properties.GlowChannel = 1;
			Properties.NoTransparentAlpha = false;
			Properties.HdrIntensity = 1f;
			Properties.SetBackgroundHdrSaturation(0f, FlamingoBackgroundChannel.Lighting);
			Properties.HdrFileName = FlamingoDocumentProperties.DefaultHdrFileName;
			Properties.LightingPresets = FlamingoLightingPresets.Studio;
			// -1 makes DefaultMaterialIndex add a fresh default material the next time it is read.
			m_default_material_id = -1;
			SceneModified.SetModified(true, true, true, true);
			// Temporary documents do not pull sun or environment data from Rhino; InConstructor
			// keeps this call limited to the sun.
			if (false == IsTempDoc)
			{
				RdkImportSettings(null, false);
			}
		}

		/// <summary>
		/// Converts a zero-based day of the year using non-leap month lengths. Example: 40 passes
		/// January (d0 becomes 31) and stops in February because 40 &lt; 59, giving month 2, day 40
		/// - 31 + 1 = 10. Input 0 gives January 1.
		/// </summary>
		internal static void DayOfYearToMmdd(int dayOfYear, out int month, out int day)
		{
			int d0 = 0;
			int m0 = 0;
			for (; m0 < 12; m0++)
			{
				if (dayOfYear < d0 + g_month_table[m0]) break;
				d0 += g_month_table[m0];
			}
			// Clamping keeps the result valid for DateTime: a negative input stops at m0 = 0 and
			// its day clamps up to 1.
			month = Math.Max(1, Math.Min(12, m0 + 1));
			day = dayOfYear - d0 + 1;
			day = Math.Max(1, Math.Min(31, day));
		}


		/// <summary>
		/// 0 stands for "no document" throughout this class; FromRhinoDocId rejects it.
		/// </summary>
		public static uint RhinoDocRuntimeSerialNumber(RhinoDoc doc)
		{
			return doc != null ? doc.RuntimeSerialNumber : 0;
		}

		public static RhinoDoc RhinoDocFromRuntimeSerialNumber(uint serialNumber)
		{
			return RhinoDoc.FromRuntimeSerialNumber(serialNumber);
		}

		/// <summary>
		/// Looks up, or creates and registers, the FlamingoDoc for a Rhino document; a null
		/// document maps to 0 and returns null.
		/// </summary>
		public static FlamingoDoc FromRhinoDoc(RhinoDoc rhinoDoc)
		{
			return FromRhinoDocId(RhinoDocRuntimeSerialNumber(rhinoDoc));
		}

		/// <summary>
		/// Lazily creates the FlamingoDoc the first time a serial number is seen, so event handlers
		/// always get an instance for any real document. Since docId is unsigned, the first test
		/// returns null only for 0.
		/// </summary>
		public static FlamingoDoc FromRhinoDocId(uint docId)
		{
			if (docId <= 0) return null;	// 6451
			FlamingoDoc doc;
			if (false == g_doc_list.TryGetValue(docId, out doc))
			{
				return new FlamingoDoc(docId, false);
			}
			return doc;
		}
		/// <summary>
		/// Negative values are cast to large unsigned serial numbers rather than rejected.
		/// </summary>
		public static FlamingoDoc FromRhinoDocId(int docId)
		{
			return FromRhinoDocId((uint)docId);
		}

		/// <summary>
		/// Searches the Rhino-bound registry linearly by Guid, then the temporary registry by key;
		/// returns null when neither holds the id.
		/// </summary>
		public static FlamingoDoc FromFlamingoDocId(Guid id)
		{
			foreach (var doc in g_doc_list.Where(doc => doc.Value.Id == id))
			{
				return doc.Value;
			}
			FlamingoDoc tempDoc;
			g_temp_doc_dictionary.TryGetValue(id, out tempDoc);
			return tempDoc;
		}

		/// <summary>
		/// Maps a native document pointer back to its managed wrapper by scanning temporary
		/// documents first, then Rhino-bound ones.
		/// </summary>
		internal static FlamingoDoc FromFlamingoDocPointer(IntPtr pointerToCArDoc)
		{
			if (IntPtr.Zero == pointerToCArDoc) return null;
			FlamingoDoc flamingoDoc = g_temp_doc_dictionary.Where(doc => doc.Value.ConstPointer == pointerToCArDoc).Select(doc => doc.Value).FirstOrDefault();
			if (flamingoDoc == null)
			{
				flamingoDoc = g_doc_list.Where(doc => doc.Value.ConstPointer == pointerToCArDoc).Select(doc => doc.Value).FirstOrDefault();
			}
			return flamingoDoc;
		}

		public bool GetFlamingoModelTransform(out Transform transform)
		{
			double scale;
			return GetFlamingoModelTransform(out transform, out scale);
		}

		/// <summary>
		/// Builds a uniform scale from Rhino model units to meters. For millimeters the factor is
		/// 0.001, so the transform scales by 0.001 and the method returns true; for meters it keeps
		/// the identity and returns false.
		/// </summary>
		public bool GetFlamingoModelTransform(out Transform transform, out double dScale)
		{
			transform = Transform.Identity;
			//get the scale conversion from the Rhino doc unit settings to meters
			double dScaleFactor = GetRhinoDocScale(true);
			// The factor is returned in dScale even when the transform stays the identity.
			dScale = dScaleFactor;
			//    if metres leave this alone
			if (dScaleFactor != 1.0)
			{
				transform = Transform.Scale(Plane.WorldXY, dScaleFactor, dScaleFactor, dScaleFactor);
				return true;
			}
			return false;
		}

		/// <summary>
		/// true gives the factor from model units to meters, false the factor from meters to model
		/// units. With no Rhino document both are 1.
		/// </summary>
		public double GetRhinoDocScale(bool bRhinoToArDoc)
		{
			var doc = RhinoDoc;
			if (doc == null) return 1;

			var us = doc.ModelUnitSystem;

			// A document without units is switched to millimeters, which changes the Rhino
			// document itself as a side effect of asking for a scale.
			if (us == UnitSystem.None)
			{
				us = UnitSystem.Millimeters;
				doc.ModelUnitSystem = us;
			}

			if (bRhinoToArDoc)
				return RhinoMath.UnitScale(us, UnitSystem.Meters);

			return RhinoMath.UnitScale(UnitSystem.Meters, us);
		}

		/// <summary>
		/// Despite its name, this is the meters-to-model-units factor (1000 in a millimeter
		/// document), and ToRhinoScale is the model-units-to-meters factor (0.001).
		/// </summary>
		public double ToMetersScale { get { return GetRhinoDocScale(false); } }
		public double ToRhinoScale { get { return GetRhinoDocScale(true); } }

		/// <summary>
		/// Divides by the model-to-meters factor: in a millimeter document 2 becomes 2 / 0.001 =
		/// 2000.
		/// </summary>
		public float ToRhinoValue(float value)
		{
			return (float)(value / ToRhinoScale);
		}

		/// <summary>
		/// Divides by the meters-to-model factor: in a millimeter document 2000 becomes 2000 / 1000
		/// = 2.
		/// </summary>
		public float ToMetersValue(float value)
		{
			return (float)(value / ToMetersScale);
		}

		///<summary>
		/// Write the FlamingoDoc and optionally a FlamingoView to a file.
		///</summary>
		///<param name="fileName"></param>
		///<param name="flamingoView"></param>
		///<returns></returns>
		public bool WriteModel(string fileName, FlamingoView flamingoView)
		{
			// With no view, a zero pointer is passed so only the document is written; the native
			// call signals success with a positive result.
			IntPtr pArView = IntPtr.Zero;
			if (flamingoView != null)
			{
				pArView = flamingoView.NonConstPointer;
			}
			return UnsafeNativeMethods.CArDoc_WriteModel(ConstPointer, fileName, pArView) > 0;
		}


		///<summary>
		/// Read a FlamingoDoc and optionally a FlamingoView from a file. The current 'Doc' is emptied.
		///</summary>
		///<param name="fileName"></param>
		///<param name="flamingoView"></param>
		///<returns></returns>
		public bool ReadModel(string fileName, FlamingoView flamingoView)
		{
			// The supplied view, when given, is filled from the file as well; success is a
			// positive native result.
			IntPtr pArView = IntPtr.Zero;
			if (flamingoView != null)
			{
				pArView = flamingoView.NonConstPointer;
			}
			return UnsafeNativeMethods.CArDoc_ReadModel(ConstPointer, fileName, pArView) > 0;
		}


		/// <summary>
		/// Reads into a new temporary document and view; both outputs stay null unless ReadModel
		/// succeeds, and the return value says which.
		/// </summary>
		public static bool ReadDocModel(string fileName, out FlamingoDoc newDocument, out FlamingoView newView)
		{
			newDocument = null;
			newView = null;
			FlamingoDoc doc = new FlamingoDoc(0, true);
			FlamingoView view = new FlamingoView(doc);
			if (doc.ReadModel(fileName, view))
			{
				newDocument = doc;
				newView = view;
			}
			return newDocument != null;
		}

		/// <summary>
		/// Native preparation before ray tracing; a positive native result means success.
		/// </summary>
		internal bool PrepareForRaytracing()
		{
			return UnsafeNativeMethods.CArDoc_Prep(ConstPointer) > 0;
		}

		internal void LoadAllMaterials()
		{
			UnsafeNativeMethods.CArDoc_LoadAllMaterials(NonConstPointer);
		}

		#region Geometry
		/// <summary>
		/// Wraps the native mesh handle returned for this document.
		/// </summary>
		public FlamingoMesh NewMesh()
		{
			return FlamingoMesh.NewMesh(UnsafeNativeMethods.CArDoc_NewMesh(NonConstPointer));
		}

		public static event EventHandler RemovingAllGeometry;
		public static event EventHandler RemovedAllGeometry;

		/// <summary>
		/// RemovingAllGeometry fires before the native removal and RemovedAllGeometry after it;
		/// both are static, so handlers receive the document as sender.
		/// </summary>
		public void RemoveAllGeometry()
		{
			if (RemovingAllGeometry != null)
			{
				RemovingAllGeometry(this, EventArgs.Empty);
			}
			// Cleared so the next DefaultMaterialIndex read adds the default material again
			// instead of reusing the old index.
			m_default_material_id = -1;
			UnsafeNativeMethods.CArDoc_RemoveAllGeometry(NonConstPointer);
			if (RemovedAllGeometry != null)
			{
				RemovedAllGeometry(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Rhino SDK interaction

		///<summary>
		/// Import settings from a Rhino RenderWindow's ViewInfo.
		///</summary>
		///<param name="viewportInfo"></param>
		public bool RdkImportSettings(ViewportInfo viewportInfo, bool forceAnglesFromView)
		{
			// Uses the non-short-circuit &, so the sun is imported even when environment import
			// returns false, as it does during construction.
			return RdkImportEnvironment(viewportInfo, forceAnglesFromView) & RdkImportSun();
		}
		#endregion

		private static void RhinoDocBeginOpenDocument(Object sender, DocumentOpenEventArgs e)
		{
		}

		/// <summary>
		/// Runs after a full open, not a merge or reference import; the FlamingoDoc is created here
		/// if needed, then legacy data is converted, and only documents without stored Flamingo
		/// data get the default environment.
		/// </summary>
		private static void RhinoDocEndOpenDocument(Object sender, DocumentOpenEventArgs e)
		{
			if (e.Merge || e.Reference) return;
			if (RhinoDocRuntimeSerialNumber(e.Document) <= 0) return;	//6451

			var doc = FromRhinoDoc(e.Document);
			if (doc == null) return;

			// Runs before AddDefaultContent, whose DocumentRead test it shares.
			doc.SynchronizeLegacySettingsAndMaterials();

			if (false == doc.IsTempDoc && false == doc.DocumentRead)
			{
				doc.AddDefaultContent();
			}
		}

		/// <summary>
		/// New documents get a default environment directly; AddDefaultEnvironment itself creates
		/// the FlamingoDoc through NewDefaultEnvironmentFromFlamingoDoc.
		/// </summary>
		private static void RhinoDocNewDocument(Object sender, DocumentEventArgs e)
		{
			AddDefaultEnvironment(e.Document);
		}

		private void AddDefaultContent()
		{
			AddDefaultEnvironment(RhinoDoc);
		}

		/// <summary>
		/// Adds one FlamingoRenderEnvironment and makes it the background only when Flamingo is the
		/// default renderer and the document has no FlamingoRenderEnvironment yet, so repeated
		/// opens never add duplicates.
		/// </summary>
		private static void AddDefaultEnvironment(RhinoDoc rhinoDoc)
		{
			if (Utilities.DefaultRenderPlugInId != FlamingoIds.PlugIn) return;
			if (rhinoDoc == null) return;

			FlamingoRenderEnvironment newEnv = null;
			foreach (var renv in rhinoDoc.RenderEnvironments)
			{
				newEnv = renv as FlamingoRenderEnvironment;
				if (newEnv != null) break;
			}
			if (newEnv != null) return;

			// The new environment's settings, and those of its reflected and refracted children,
			// are filled from the document's FlamingoDoc.
			var environment = NewDefaultEnvironmentFromFlamingoDoc(rhinoDoc);
			if (false == rhinoDoc.RenderEnvironments.Add(environment)) return;

			// Background uses the environment itself and reflection uses its ReflectedEnvironment
			// child; the background style is switched to Environment only after Add succeeds.
			if (rhinoDoc.CurrentEnvironment != null)
			{
				rhinoDoc.CurrentEnvironment.ForBackground = environment;
				rhinoDoc.CurrentEnvironment.ForReflectionAndRefraction = environment.ReflectedEnvironment;
			}
			rhinoDoc.RenderSettings.BackgroundStyle = BackgroundStyle.Environment;
		}

		///<summary>
		/// Synchronize the current FlamingoRenderEnvironment with the active FlamingoDoc.
		/// This method does nothing if the active Rhino render environment is not the
		/// default FlamingoRenderEnvironment.
		///</summary>
		internal void SynchronizeCurrentFlamingoEnvironment()
		{
			// Temporary documents never push settings into Rhino environments.
			if (IsTempDoc) return;

			// Nothing happens unless the current background environment is a
			// FlamingoRenderEnvironment.
			var fre = RhinoDoc?.CurrentEnvironment?.ForBackground as FlamingoRenderEnvironment;
			if (fre != null)
			{
				SynchronizeEnvironment(fre);
			}
		}

		private void SynchronizeEnvironment(FlamingoRenderEnvironment environment)
		{
			if (environment == null) return;

			// ChangeContexts.Ignore is passed to all three environments so that writing from the
			// document is marked with the Ignore context.
			environment.FromDoc(this, null, RenderContent.ChangeContexts.Ignore);
			environment.ReflectedEnvironment.FromDoc(this, null, RenderContent.ChangeContexts.Ignore);
			environment.RefractedEnvironment.FromDoc(this, null, RenderContent.ChangeContexts.Ignore);
		}

		private static FlamingoRenderEnvironment NewDefaultEnvironmentFromFlamingoDoc(RhinoDoc rhinoDoc)
		{
			FlamingoRenderEnvironment environment = new FlamingoRenderEnvironment();

			FromRhinoDoc(rhinoDoc).SynchronizeEnvironment(environment);

			return environment;
		}

		/// <summary>
		/// Disposes the FlamingoDoc of a closing Rhino document; registry removal is done in
		/// OnDispose, and a null registry entry is simply removed.
		/// </summary>
		private static void RhinoDocCloseDocument(Object sender, DocumentEventArgs e)
		{
			FlamingoDoc flamingoDoc;
			uint docSerialNumber = RhinoDocRuntimeSerialNumber(e.Document);
			if (false == g_doc_list.TryGetValue(docSerialNumber, out flamingoDoc)) return;

			if (flamingoDoc == null)
			{
				g_doc_list.Remove(docSerialNumber);
				return;
			}
			flamingoDoc.Dispose();
		}

		private static void RhinoDocumentPropertiesChanged(Object sender, DocumentEventArgs e)
		{
		}

		/// <summary>
		/// m_ignore_sun_changes is set while this class writes the Rhino sun, so the Changed event
		/// that write raises is not copied back into the Flamingo sun.
		/// </summary>
		private static void RhinoSunPropertiesChanged(object sender, RenderPropertyChangedEvent e)
		{
			if (e.Document == null) return;
			var doc = FromRhinoDoc(e.Document);
			if (false == doc.m_ignore_sun_changes)
			{
				doc.RdkSunToFlamingoSun();
			}
		}

		/// <summary>
		/// When the ground plane's material has changed since the last import and it is a Flamingo
		/// material that needs a texture mapping, the ground plane tile size is updated first; the
		/// ground plane is then imported, which records the new material id.
		/// </summary>
		private static void RhinoGroundPlanePropertiesChanged(object sender, RenderPropertyChangedEvent e)
		{
			if (e.Document == null) return;
			var doc = FromRhinoDoc(e.Document);
			if (false == g_ignore && doc.m_gp_material != e.Document.GroundPlane.MaterialInstanceId)
			{
				var rm = RenderContent.FromId(e.Document, e.Document.GroundPlane.MaterialInstanceId) as FlamingoRenderMaterial;
				if (rm != null)
				{
					using (FlamingoMaterial m = rm.ToFlamingoMaterial())
					{
						if (doc.IsTextureMappingRequired(m))
						{
							doc.UpdateGroundPlaneTextureMapping(m);
						}
					}
				}
			}
			doc.RdkImportGroundPlane();
		}


		/// <summary>
		/// Reacts only to material assignment changes made outside this class; g_ignore is set
		/// while this class assigns materials or mappings itself.
		/// </summary>
		private static void RhinoDocRenderMaterialsTableEvent(object sender, RhinoDoc.RenderContentTableEventArgs e)
		{
			if (g_ignore) return;
			var ev = e as RhinoDoc.RenderMaterialAssignmentChangedEventArgs;
			if (ev == null) return;
			var rm = RenderContent.FromId(ev.Document, ev.NewRenderMaterial) as FlamingoRenderMaterial;
			if (rm == null) return;
			using (var m = rm.ToFlamingoMaterial())
			{
				// Materials with no tile node or images give no default mapping, and nothing is
				// changed.
				var tm = FromRhinoDoc(e.Document).GetDefaultTextureMapping(m);
				if (tm == null) return;

				if (ev.IsObject)
				{
					var obj = ev.Document.Objects.Find(ev.ObjectId);
					if (obj != null)
					{
						FromRhinoDoc(e.Document).SetDefaultTextureMapping(e.Document, obj, tm);
					}
				}
				else if (ev.IsLayer)
				{
					// Objects on that layer change only if they take their material from the
					// layer; objects with their own material keep their mapping.
					var layerIndex = ev.Document.Layers.Find(ev.LayerId, true);
					foreach (var obj in e.Document.Objects)
					{
						if (obj.Attributes.LayerIndex == layerIndex && obj.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromLayer)
						{
							FromRhinoDoc(e.Document).SetDefaultTextureMapping(e.Document, obj, tm);
						}
					}
				}
			}
		}

		/// <summary>
		/// DocumentDisposing is raised before the document leaves its registry, so handlers can
		/// still look it up. A temporary document is removed by Guid, a Rhino-bound one by serial
		/// number.
		/// </summary>
		protected override void OnDispose()
		{
			if (DocumentDisposing != null)
			{
				FlamingoDocDisposingEventArgs args = new FlamingoDocDisposingEventArgs(this, IsTempDoc);
				DocumentDisposing(this, args);
			}

			if (g_temp_doc_dictionary.ContainsKey(Id))
			{
				g_temp_doc_dictionary.Remove(Id);
				return;
			}
			if (g_doc_list.ContainsKey(m_rhino_doc_id))
			{
				g_doc_list.Remove(m_rhino_doc_id);
			}
		}

		#region Native overrides

		/// <summary>
		/// The native overrides below forward the base class's create, delete, XML and byte
		/// operations to the CArDoc native functions.
		/// </summary>
		internal override IntPtr NativeNew(IntPtr source)
		{
			return UnsafeNativeMethods.CArDoc_New(source);
		}

		internal override void NativeDelete(IntPtr pointer)
		{
			UnsafeNativeMethods.CArDoc_Delete(pointer);
		}

		internal override void NativeToXmlString(IntPtr constPointer, [MarshalAs(UnmanagedType.U1)] bool includeHeader, IntPtr outputString)
		{
			UnsafeNativeMethods.CArDoc_ToXmlString(constPointer, includeHeader, outputString);
		}

		internal override bool NativeFromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)] string _string)
		{
			return UnsafeNativeMethods.CArDoc_FromXmlString(pointer, _string);
		}

		internal override IntPtr NativeToXmlWriter(IntPtr doc, [MarshalAs(UnmanagedType.U1)] bool compress)
		{
			return UnsafeNativeMethods.CArDoc_ToXmlWriter(doc, compress);
		}

		internal override bool NativeFromBytes(IntPtr p, [In][Out] byte[] bytes, int lenght)
		{
			return UnsafeNativeMethods.CArDoc_FromBytes(p, bytes, lenght);
		}

		/// <summary>
		/// Writes the native document to a file, compressed or not, through the native call.
		/// </summary>
		public override bool WriteToFile(string fileName, bool compressed)
		{
			return UnsafeNativeMethods.CArDoc_ToFile(ConstPointer, fileName, compressed);
		}

		///<summary>
		/// Read a FlamingoDoc from a file. The current 'Doc' is emptied.
		///</summary>
		///<param name="fileName"></param>
		///<returns></returns>
		public bool ReadFromFile(string fileName)
		{
			// Loads the native document from a file through the native call.
			return UnsafeNativeMethods.CArDoc_ReadFile(NonConstPointer, fileName);
		}
		#endregion

		/// <summary>
		/// Both light methods pass the light's native pointer and return the native result.
		/// </summary>
		public int AddLight(FlamingoLight light)
		{
			return UnsafeNativeMethods.CArDoc_AddLight(NonConstPointer, light.ConstPointer);
		}

		public int AddDaylight(FlamingoLight light)
		{
			return UnsafeNativeMethods.CArDoc_AddDaylight(NonConstPointer, light.ConstPointer);
		}

		/// <summary>
		/// A null source passes a zero pointer to the native material creation; the returned
		/// integer is the material index that DefaultMaterialIndex caches.
		/// </summary>
		public int AddRenderTimeMaterial(FlamingoMaterial sourceMaterial)
		{
			IntPtr pSourceMat = IntPtr.Zero;
			if (sourceMaterial != null)
			{
				pSourceMat = sourceMaterial.ConstPointer;
			}
			return UnsafeNativeMethods.CArDoc_NewMaterial(NonConstPointer, pSourceMat);
		}

		/// <summary>
		/// Replaces the material at index id; a null source passes a zero pointer.
		/// </summary>
		public void SetMaterial(int id, FlamingoMaterial sourceMaterial)
		{
			IntPtr pSourceMat = IntPtr.Zero;
			if (sourceMaterial != null)
			{
				pSourceMat = sourceMaterial.ConstPointer;
			}
			UnsafeNativeMethods.CArDoc_SetMaterial(NonConstPointer, id, pSourceMat);
		}

		public int NewGroup()
		{
			return UnsafeNativeMethods.CArDoc_NewGroup(NonConstPointer);
		}

		public bool MakePlant(Plant plant)
		{
			return MakePlant(plant, null);
		}

		/// <summary>
		/// Returns false without a native call when the plant or its definition is null; a null
		/// generator passes a zero pointer.
		/// </summary>
		public bool MakePlant(Plant plant, PlantGeneration generate)
		{
			if (plant == null || plant.PlantDefinition == null) return false;
			IntPtr pPlantGen = IntPtr.Zero;
			if (generate != null)
			{
				pPlantGen = generate.NonConstPointer;
			}
			return (UnsafeNativeMethods.CArDoc_MakePlant(NonConstPointer, plant.NonConstPointer, pPlantGen) > 0);
		}

		public bool ExportLightingScheme(string fileName)
		{
			return UnsafeNativeMethods.CArDoc_WriteLightingScheme(ConstPointer, fileName) > 0;
		}

		public bool ImportLightingScheme(string fileName)
		{
			// A missing file or a native result below 1 returns false, and LightingSchemeImported
			// is raised only on success, named as a LightingPresets change.
			if (string.IsNullOrEmpty(fileName) || false == File.Exists(fileName)) return false;
			if (UnsafeNativeMethods.CArDoc_ReadLightingScheme(NonConstPointer, fileName) < 1) return false;
			if (LightingSchemeImported != null)
			{
				LightingSchemeImported(this, new FlamingoDocumentPropertyChangedEventArgs(this, "LightingPresets"));
			}
			return true;
		}

		/// <summary>
		/// Picks the view to render: the viewport saved in RenderSizeSizeProperties, else the
		/// active view, then, if that is not a World viewport, the first World view. Returns a
		/// ViewportInfo copy or null.
		/// </summary>
		public ViewportInfo GetViewToRender()
		{
			var doc = RhinoDoc;
			if (doc == null) return null;

			Guid id = RenderSizeSizeProperties.RenderViewport;
			RhinoView view = null;

			// An empty Guid means no saved viewport.
			if (id != Guid.Empty) view = doc.Views.Find(id);
			if (view == null) view = doc.Views.ActiveView;
			if (view == null) return null;

			if (view.MainViewport.ViewportType != ViewportType.World)
			{
				view = doc.Views.FirstOrDefault(v => { return v.MainViewport.ViewportType == ViewportType.World; });
			}

			var vp = (view == null) ? null : view.ActiveViewport;

			return (vp != null) ? new ViewportInfo(vp) : null;
		}



		#region Implementation
		/// <summary>
		/// Derived from registry membership, so it becomes false once OnDispose removes the
		/// document.
		/// </summary>
		public bool IsTempDoc
		{
			get
			{
				return g_temp_doc_dictionary.ContainsKey(Id);
			}
		}

		/// <summary>
		/// Resolved again on each access from the stored serial number; it is null for serial 0 or
		/// a closed document.
		/// </summary>
		public RhinoDoc RhinoDoc
		{
			get
			{
				return RhinoDocFromRuntimeSerialNumber(m_rhino_doc_id);
			}
		}

		public int NumberOfMaterials
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_NumMaterials(ConstPointer);
			}
		}

		public int NumberOfLights
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_NumLights(ConstPointer);
			}
		}

		/// <summary>
		/// Both accessors call native functions directly; the setter passes ConstPointer.
		/// </summary>
		public int NumberOfLightingChannels
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_NumLightingChannels(ConstPointer);
			}

			set
			{
				UnsafeNativeMethods.CArDoc_SetNumLightingChannels(ConstPointer, value);
			}
		}

		/// <summary>
		/// A managed-only field; nothing in this class sends it to the native document.
		/// </summary>
		private FlamingoPerspectiveProjection m_perspective_projection = FlamingoPerspectiveProjection.Default;

		public FlamingoPerspectiveProjection PerspectiveProjection
		{
			get
			{
				return m_perspective_projection;
			}
			set
			{
				m_perspective_projection = value;
			}
		}

		/// <summary>
		/// A new wrapper is made on every read and null is returned when the native document has no
		/// sun, so callers that use it more than once keep it in a local.
		/// </summary>
		public Flamingo.DocObjects.Sun Sun
		{
			get
			{
				IntPtr ptr = UnsafeNativeMethods.CArDoc_Sun(NonConstPointer);
				if (ptr == IntPtr.Zero) return null;
				return new Flamingo.DocObjects.Sun(this, ptr);
			}
		}
		/// <summary>
		/// The setter sends PropertyChanged through OnSetProperty only if the value actually
		/// changed.
		/// </summary>
		private bool m_sync_manual_sun_settings = true;
		public bool SyncManualSunSettings
		{
			get
			{
				return m_sync_manual_sun_settings;
			}
			set
			{
				bool oldValue = m_sync_manual_sun_settings;
				m_sync_manual_sun_settings = value;
				OnSetProperty(() => SyncManualSunSettings, oldValue, SyncManualSunSettings);
			}
		}

		private Flamingo.DocObjects.GroundPlane m_ground_plane;

		public Flamingo.DocObjects.GroundPlane GroundPlane
		{
			// Created on first access and reused afterwards.
			get { return m_ground_plane ?? (m_ground_plane = new Flamingo.DocObjects.GroundPlane(this)); }
		}

		/// <summary>
		/// -1 means the default material has not been added yet; it is reset by InitialSetup and
		/// RemoveAllGeometry.
		/// </summary>
		private int m_default_material_id = -1;

		/// <summary>
		/// The first read adds FlamingoMaterial.DefaultMaterial and caches its index; later reads
		/// return the cached index.
		/// </summary>
		public int DefaultMaterialIndex
		{
			get
			{
				if (m_default_material_id < 0)
				{
					m_default_material_id = AddRenderTimeMaterial(FlamingoMaterial.DefaultMaterial);
				}
				return m_default_material_id;
			}
		}

		/// <summary>
		/// True when any of the four SceneModified flags is set.
		/// </summary>
		public bool IsSceneModified
		{
			get
			{ return (SceneModified.LightingModified || SceneModified.MaterialsModified || SceneModified.MeshesModified || SceneModified.ConstructionPlanesModified); }
		}

		/// <summary>
		/// The setter does nothing for an unchanged value. Otherwise RenderEngineChanging fires
		/// before the native change and RenderEngineChanged after it, with the same arguments
		/// object.
		/// </summary>
		public int RenderEngine
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_Engine(NonConstPointer);
			}

			set
			{
				int oldValue = RenderEngine;
				if (oldValue == value) return;

				RenderEngineChangingEventArgs args = new RenderEngineChangingEventArgs(this, oldValue, value);

				if (RenderEngineChanging != null)
				{
					RenderEngineChanging(this, args);
				}

				UnsafeNativeMethods.CArDoc_SetEngine(NonConstPointer, value);

				if (RenderEngineChanged != null)
				{
					RenderEngineChanged(this, args);
				}
			}
		}

		/// <summary>
		/// Stored in Dictionary, not a field, so it is saved and loaded with the document and
		/// legacy import is not repeated.
		/// </summary>
		public bool LegacyDocumentSynchronized
		{
			get { return Dictionary.GetBool(SYNCHRONIZED, false); }
			private set { Dictionary.Set(SYNCHRONIZED, value); }
		}

		private const string SYNCHRONIZED = "LegacyDocumentSynchronized";

		/// <summary>
		/// The counters below each read a native value when accessed.
		/// </summary>
		public long RaysCast
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_RaysCast(ConstPointer);
			}
		}

		public long NumberOfMeshes
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_NumMeshes(ConstPointer);
			}
		}

		public long NumberOfPrimatives
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_NumPrims(ConstPointer);
			}
		}

		public long NumberOfMeshFaces
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_NumFaces(ConstPointer);
			}
		}

		public long NumberOfApparentMeshFaces
		{
			get
			{
				return UnsafeNativeMethods.CArDoc_NumApparentFaces(ConstPointer);
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Carries the temp-document status captured before disposal, since IsTempDoc becomes false
		/// once the document leaves its registry.
		/// </summary>
		public class FlamingoDocDisposingEventArgs : EventArgs
		{
			internal FlamingoDocDisposingEventArgs(FlamingoDoc doc, bool tempDoc)
			{
				Doc = doc;
				IsTempDoc = tempDoc;
			}

			public FlamingoDoc Doc { get; private set; }
			public bool IsTempDoc { get; private set; }
		}
		public static event EventHandler DocumentCreated;
		public static event EventHandler<FlamingoDocDisposingEventArgs> DocumentDisposing;

		public class RenderEngineChangingEventArgs : EventArgs
		{
			public RenderEngineChangingEventArgs(FlamingoDoc doc, int oldValue, int newValue)
			{
				Doc = doc;
				OldValue = oldValue;
				NewValue = newValue;
			}

			public FlamingoDoc Doc { get; private set; }
			public int OldValue { get; private set; }
			public int NewValue { get; private set; }
		}
		public static event EventHandler<RenderEngineChangingEventArgs> RenderEngineChanged;
		public static event EventHandler<RenderEngineChangingEventArgs> RenderEngineChanging;

		/// <summary>
		/// Static event; the sender is the document whose property changed.
		/// </summary>
		public static event EventHandler<FlamingoDocumentPropertyChangedEventArgs> PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged only when there are subscribers, the values differ by Equals and
		/// the document is not temporary. The property name is taken from the lambda, for example
		/// SyncManualSunSettings.
		/// </summary>
		private void OnSetProperty<T>(System.Linq.Expressions.Expression<Func<T>> property, T oldValue, T newValue)
		{
			if (PropertyChanged != null && false == oldValue.Equals(newValue))
			{
				if (false == IsTempDoc)
				{
					PropertyChanged(this, new FlamingoDocumentPropertyChangedEventArgs<T>(this, Flamingo.ViewModel.NotificationObject.ExtractPropertyName<T>(property), oldValue, newValue));
				}
			}
		}
		#endregion
		/// <summary>
		/// LightingSchemeImported is raised by ImportLightingScheme; the two legacy synchronization
		/// handlers are plain public static delegate fields invoked around
		/// SynchronizeLegacySettingsAndMaterials.
		/// </summary>
		public static event EventHandler<FlamingoDocumentPropertyChangedEventArgs> LightingSchemeImported;
		public static EventHandler SynhronizingWithLegacyDocument;
		public static EventHandler SynhronizedWithLegacyDocument;

		/// <summary>
		/// Raised by Read only after the managed dictionary has been restored.
		/// </summary>
		public static event EventHandler DoneReadingDocument;

		#region Fields

		private const string DOC = "FlamingoDoc";
		/// <summary>
		/// Registry of Rhino-bound documents keyed by runtime serial number; filled by the
		/// constructor and emptied by OnDispose.
		/// </summary>
		private static readonly Dictionary<uint, FlamingoDoc> g_doc_list = new Dictionary<uint, FlamingoDoc>();
		/// <summary>
		/// Registry of temporary documents keyed by their Guid Id; IsTempDoc tests membership here.
		/// </summary>
		private static readonly Dictionary<Guid, FlamingoDoc> g_temp_doc_dictionary = new Dictionary<Guid, FlamingoDoc>();

		#region Events

		private static EventHandler<DocumentOpenEventArgs> g_rhino_doc_begin_open_doc;
		private static EventHandler<DocumentEventArgs> g_rhino_doc_new_doc;
		private static EventHandler<DocumentOpenEventArgs> g_rhino_doc_end_open_doc;
		private static EventHandler<DocumentEventArgs> g_rhino_doc_close_doc;
		private static EventHandler<DocumentEventArgs> g_rhino_doc_props_changed;
		private static EventHandler<RenderPropertyChangedEvent> g_rhino_sun_props_changed;
		private static EventHandler<RenderPropertyChangedEvent> g_rhino_groundplane_props_changed;
		/// <summary>
		/// Process-wide flag set around this class's own texture-mapping, material and layer
		/// commits so the ground-plane and material-table handlers skip the events those commits
		/// raise.
		/// </summary>
		private static bool g_ignore;
		private static EventHandler<RhinoDoc.RenderContentTableEventArgs> g_rhino_doc_render_materials_table_event;
		#endregion
		#endregion

		public readonly SceneModified SceneModified = new SceneModified();

		/// <summary>
		/// Assigned by the field initializer before the constructor body runs, so it can key
		/// g_temp_doc_dictionary during construction.
		/// </summary>
		public readonly Guid Id = Guid.NewGuid();
		private readonly uint m_rhino_doc_id;

		#region Materials

		#region Legacy nXt support

		/// <summary>
		/// Maps each imported legacy material id to the Rhino render material created from it;
		/// ImportLegacyMaterials fills it and the layer and object imports look materials up in it.
		/// </summary>
		private readonly Dictionary<Guid, Guid> m_legacy_to_render_material = new Dictionary<Guid, Guid>();
		/// <summary>
		/// Cached the first time LegacyDoc is read.
		/// </summary>
		private FlamingoNXtDoc m_legacy_doc;
		/// <summary>
		/// Set while the sun is being copied in either direction so the Rhino sun Changed event
		/// does not trigger a copy back.
		/// </summary>
		private bool m_ignore_sun_changes;
		/// <summary>
		/// Instance id of the ground plane material seen by the last RdkImportGroundPlane; compared
		/// to detect material changes.
		/// </summary>
		private Guid m_gp_material;

		internal FlamingoNXtDoc LegacyDoc
		{
			get
			{
				return m_legacy_doc ?? (m_legacy_doc = FlamingoNXtDoc.ActiveDoc());
			}
		}


		/// <summary>
		/// Runs the legacy import at most once per document: it is skipped if the flag is already
		/// stored or Flamingo data was read. Settings come first, then materials, because the layer
		/// and object steps look up the material map built by ImportLegacyMaterials.
		/// </summary>
		internal void SynchronizeLegacySettingsAndMaterials()
		{
			if (LegacyDocumentSynchronized || DocumentRead) return;
			if (FlamingoNXtDoc.ActiveDoc() == null) return;

			if (SynhronizingWithLegacyDocument != null)
			{
				SynhronizingWithLegacyDocument(this, EventArgs.Empty);
			}

			SynchronizeWithLegacyDoc();
			ImportLegacyMaterials();
			ImportLegacyLayerMaterials();
			ImportLegacyObjectProperties();

			LegacyDocumentSynchronized = true;
			if (SynhronizedWithLegacyDocument != null)
			{
				SynhronizedWithLegacyDocument(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Copies the legacy document's settings through its XML form. The render engine is saved
		/// and put back afterwards, so the import cannot change it; the setter raises engine events
		/// only if FromXmlString changed the value.
		/// </summary>
		public bool SynchronizeWithLegacyDoc()
		{
			var doc = LegacyDoc;
			if (doc == null) return false;
			string xml = doc.ToXmlString(true);
			if (string.IsNullOrWhiteSpace(xml)) return false;
			int engine = RenderEngine;
			var rv = FromXmlString(xml);
			RenderEngine = engine;
			return rv;
		}

		/// <summary>
		/// Converts each legacy material through XML into a Flamingo render material, gives it a
		/// unique name, adds it to the Rhino document and records the id pair. Materials that fail
		/// any step are skipped.
		/// </summary>
		private void ImportLegacyMaterials()
		{
			var doc = LegacyDoc;
			if (doc == null) return;
			int materialCount = doc.Materials.Count;
			for (int i = 0; i < materialCount; i++)
			{
				using (var nxtmat = doc.Materials.Material(i))
				{
					if (nxtmat == null) continue;
					var nxtMatString = nxtmat.ToXmlString(true);
					if (string.IsNullOrWhiteSpace(nxtMatString)) continue;
					using (var arMat = new FlamingoMaterial())
					{
						if (false == arMat.FromXmlString(nxtMatString)) continue;
						var rhmat = FlamingoRenderMaterial.CreateFromFlamingoMaterial(arMat);
						if (rhmat == null) continue;	//5477
						var name = nxtmat.Name;
						int version = 0;
						// Case-insensitive name collisions get a suffix from the localized format.
						// With the untranslated format, the first clash on Brick gives
						// Brick-Flamingo; because version is incremented before the suffix text is
						// built, a second clash gives Brick-Flamingo(2).
						while (RhinoDoc.Materials.Any(material => String.Equals(name, material.Name, StringComparison.OrdinalIgnoreCase)))
						{
							name = string.Format(Localization.LocalizeString("{0}-Flamingo{1}", this, 333),
								nxtmat.Name, version++ == 0 ? "" : "(" + version + ")");
						}
						rhmat.Name = name;

						RhinoDoc.RenderMaterials.Add(rhmat);
						m_legacy_to_render_material.Add(nxtmat.Id, rhmat.Id);
					}
				}
			}
		}

		/// <summary>
		/// Gives each live, non-reference layer the render material converted from the legacy
		/// material assigned to its Rhino material, then renames the layer's Rhino material to the
		/// render material's name.
		/// </summary>
		private void ImportLegacyLayerMaterials()
		{
			if (LegacyDoc == null) return;
			foreach (var layer in RhinoDoc.Layers)
			{
				if (layer.IsDeleted) continue;
				if (layer.IsReference) continue;
				var sdkMat = RhinoDoc.Materials[layer.RenderMaterialIndex];
				var flamingoMat = LegacyDoc.Materials.GetAssignedFlamingoMaterial(sdkMat);
				if (flamingoMat == null) continue;
				Guid renderMatId;
				if (m_legacy_to_render_material.TryGetValue(flamingoMat.Id, out renderMatId))
				{
					var rndMat = RenderContent.FromId(RhinoDoc, renderMatId) as RenderMaterial;
					if (rndMat == null) return;

					layer.RenderMaterial = rndMat;
					// Setting g_ignore around the commit keeps the material-table handler from
					// reacting to it; the explicit commit happens only on hosts whose major
					// version is below 6.
					g_ignore = true;
					if (RhinoApp.Version.Major < 6) layer.CommitChanges();
					g_ignore = false;

					var index = layer.RenderMaterialIndex;
					if (index >= 0)
					{
						var m = RhinoDoc.Materials[index];
						if (false == String.Equals(m.Name, rndMat.Name, StringComparison.Ordinal))
						{
							m.Name = rndMat.Name;
							m.CommitChanges();
						}
					}
				}
			}
		}
		/// <summary>
		/// Visits top-level objects and then the objects inside every block definition, so geometry
		/// used by instances is converted as well.
		/// </summary>
		private void ImportLegacyObjectProperties()
		{
			foreach (var obj in RhinoDoc.Objects)
			{
				ImportLegacyObjectProperties(obj);
			}

			foreach (var def in RhinoDoc.InstanceDefinitions)
			{
				if (def == null) continue;
				foreach (var obj in def.GetObjects())
				{
					ImportLegacyObjectProperties(obj);
				}
			}

		}

		/// <summary>
		/// Deleted and reference objects are skipped; the other steps each return early when the
		/// object has no matching legacy data.
		/// </summary>
		private void ImportLegacyObjectProperties(RhinoObject obj)
		{
			if (obj == null) return;
			if (obj.IsDeleted) return;
			if (obj.IsReference) return;
			ImportLegacyDecal(obj);
			ModifyLegacyByObjectMaterial(obj);
			ImportLegacyMappingData(obj);
			ImportLegacyLightData(obj);
			ImportLegacyPlantData(obj);
			ImportLegacyMiscObjectProps(obj);
		}

		/// <summary>
		/// Copies legacy object flags into new user data unless the object already has Flamingo
		/// user data, so repeated imports do not overwrite it.
		/// </summary>
		private static void ImportLegacyMiscObjectProps(RhinoObject obj)
		{
			if (FlamingoObjectUserData.GetFlamingoUserData(obj) != null) return;

			var userData = FlamingoNXtObectUserData.FromObject(obj);
			if (userData == null) return;

			new FlamingoObjectUserData
			{
				AlphaChannel = userData.AlphaChannel,
				Caustics = userData.Caustics,
				Daylight = userData.Daylight,
				DontReceive = userData.DontReceive,
				DontShadow = userData.DontShadow,
				Faceted = userData.Faceted,
				Glow = userData.Glow,
				ReverseNormals = userData.ReverseNormals,
				Thin = userData.Thin
			}.AttachTo(obj);
		}

		/// <summary>
		/// Copies the legacy plant fields; the binary plant definition is turned into XML only if
		/// it loads, and otherwise the user data is attached without it.
		/// </summary>
		private static void ImportLegacyPlantData(RhinoObject obj)
		{
			var userData = CFlamingoNXtPlantOnUserData.FromObject(obj);
			if (userData == null) return;

			var plantUserData = new PlantUserData
			{
				FileName = userData.PlantFileName,
				IsTaggedObject = userData.ObjectTaggedAsPlant,
				Seed = userData.Seed,
				Topiary = userData.Topiary,
				LegacyFileName = userData.PlantLegacyLib,
				LegacyFolder = userData.PlantLegacyPath,
				LegacyName = userData.PlantLegacyName
			};

			plantUserData.SetLocation(userData.Location);
			plantUserData.SetLegacyXAxis(userData.XAxis);

			byte[] plantDefinition = userData.PlantDefinition;
			if (plantDefinition != null && plantDefinition.Length != 0)
			{
				using (Plant plant = new Plant())
				{
					if (plant.FromByteArray(plantDefinition))
					{
						plantUserData.PlantDefinitionXml = plant.ToXmlString(true);
					}
				}
			}

			plantUserData.AttachTo(obj);
		}

		/// <summary>
		/// Converts legacy light data only if the object has no new light data yet. The light is
		/// duplicated and adjusted, then copied into a FlamingoLight of the same type through XML.
		/// </summary>
		private static void ImportLegacyLightData(RhinoObject obj)
		{
			if (FlamingoLightUserData.GetFlamingoUserData(obj) != null) return;

			var userDataAsString = FlamingoNXtLightUserDataString.FromObject(obj);
			if (userDataAsString == null) return;

			var userData = FlamingoNXtLightUserData.FromObject(obj);


			var legacyLight = userDataAsString.Light;
			if (legacyLight == null) return;

			using (var nxtLight = legacyLight.DuplicateLight())
			{
				if (nxtLight == null) return;
				if (userData != null)
				{
					switch (nxtLight.Distribution)
					{
						case FlamingoLightDistribution.Directional:
						case FlamingoLightDistribution.Spot:
							// Directional and spot lights are placed at the center of the object's
							// bounding box and aimed along the stored direction; an invalid box
							// leaves location and direction as they were.
							var boundingBox = obj.Geometry.GetBoundingBox(true);
							if (boundingBox.IsValid)
							{
								var c = boundingBox.Center;
								nxtLight.Location = Convert.ToPoint3F(c);
								var dir = userData.Direction;
								nxtLight.Direction = Convert.ToVector3F(dir);
								if (nxtLight.Distribution == FlamingoLightDistribution.Spot)
								{
									// The spot's X axis is the X axis of a plane whose normal is
									// the light direction, so it is always perpendicular to the
									// beam.
									var plane = new Plane(c, dir);
									var xaxis = plane.XAxis;
									xaxis.Unitize();
									nxtLight.XAxis = Convert.ToVector3F(xaxis);
									// A non-positive beam angle is replaced with PI/8 radians,
									// that is 22.5 degrees.
									if (nxtLight.Beam <= 0)
									{
										nxtLight.Beam = (float)(Math.PI / 8);
									}
								}
							}
							break;
					}
				}

				if (userDataAsString.UseIesFile)
				{
					userDataAsString.ConvertLightToIes(nxtLight);
				}
				// If no light can be made for the type, a null light is passed to
				// SetFlamingoLight.
				FlamingoLight light = FlamingoLight.CreateFlamingoLight(nxtLight.LightType);
				if (light != null)
				{
					var input = nxtLight.ToXmlString(true);
					light.FromXmlString(input);
				}
				var arLightUserData = new FlamingoLightUserData();
				arLightUserData.SetFlamingoLight(light);
				arLightUserData.RotateXAxis = 0;
				arLightUserData.Direction = nxtLight.Direction;
				arLightUserData.AttachTo(obj);
			}
		}

		/// <summary>
		/// Only objects with their own material change: the legacy material assigned to the
		/// object's Rhino material is looked up in the map and its render material is assigned to
		/// the object.
		/// </summary>
		private void ModifyLegacyByObjectMaterial(RhinoObject obj)
		{
			if (obj.Attributes.MaterialSource != ObjectMaterialSource.MaterialFromObject) return;

			var sdkMat = obj.GetMaterial(true);
			var flamingoMat = LegacyDoc.Materials.GetAssignedFlamingoMaterial(sdkMat);
			if (flamingoMat == null) return;

			Guid rm;
			if (!m_legacy_to_render_material.TryGetValue(flamingoMat.Id, out rm)) return;

			var rmat = RenderContent.FromId(RhinoDoc, rm) as RenderMaterial;
			if (rmat == null) return;
			// g_ignore covers both the render material change and, on Windows hosts with a major
			// version below 6, the commit that tags the Rhino material with the legacy plug-in id
			// and the legacy material id.
			g_ignore = true;
			RhinoDoc.Objects.ModifyRenderMaterial(obj.Id, rmat);

			if (RhinoApp.Version.Major < 6 && Rhino.Runtime.HostUtils.RunningOnWindows)
			{
				sdkMat.RenderPlugInId = FlamingoNXtPlugInIds.nXt;
				sdkMat.SetUserString(FlamingoNXtMaterialTable.MaterialIdUserStringKey, flamingoMat.Id.ToString());
				sdkMat.CommitChanges();
			}


			g_ignore = false;
		}

		/// <summary>
		/// Sets a mapping on channel 1 only for Flamingo materials that need one and only when the
		/// object has none. Legacy mapping data decides the type; without it a box sized from the
		/// material's tile size is used.
		/// </summary>
		private void ImportLegacyMappingData(RhinoObject obj)
		{
			var frm = obj.GetRenderMaterial(true) as FlamingoRenderMaterial;
			if (frm == null) return;
			using (FlamingoMaterial m = frm.ToFlamingoMaterial())
			{
				if (IsTextureMappingRequired(m))
				{
					TextureMapping tm = obj.GetTextureMapping(1);
					if (tm != null) return;	// Texture mapping is in obj so we're good to go.

					//Check legacy font ends.
					var legacyData =
						CFlamingoNXtMappingOnUserData.FromObject(obj);

					// With no legacy data, the box is centered on the world origin: tile 2 by 1
					// runs from (-1, -0.5, -0.5) to (1, 0.5, 0.5), the Z size reusing the height.
					if (legacyData == null)
					{
						var plane = Plane.WorldXY;
						double xLength, yLength;
						ExtractTileSize(m, out xLength, out yLength);
						plane.Origin = new Point3d(-xLength * 0.5, -yLength * 0.5, -yLength * 0.5);
						tm = TextureMapping.CreateBoxMapping(plane, new Interval(0, xLength), new Interval(0, yLength), new Interval(0, yLength), true);
						if (tm == null) return;
						g_ignore = true;
						RhinoDoc.Objects.ModifyTextureMapping(obj, 1, tm);
						g_ignore = false;
						return;
					}

					switch (legacyData.MappingType)
					{
						case FlamingoMappingType.Planar:
						case FlamingoMappingType.Box:
							{
								var plane = Plane.WorldXY;
								double xLength, yLength;
								ExtractTileSize(m, out xLength, out yLength);
								plane.Origin = new Point3d(-xLength * 0.5, -yLength * 0.5, -yLength * 0.5);
								// Planar and box mappings keep the tile-sized box and shift it by
								// the legacy origin before the legacy axes are applied.
								plane.Origin = plane.Origin + legacyData.Origin;
								Vector3d xaxis = legacyData.XAxis;
								xaxis.Unitize();
								plane.XAxis = xaxis;
								Vector3d zaxis = legacyData.ZAxis;
								zaxis.Unitize();
								plane.ZAxis = zaxis;
								// Y is Z cross X, so the frame is right-handed from the two
								// unitized legacy axes.
								plane.YAxis = Vector3d.CrossProduct(zaxis, xaxis);
								if (legacyData.MappingType == FlamingoMappingType.Box)
								{
									tm = TextureMapping.CreateBoxMapping(plane, new Interval(0, xLength), new Interval(0, yLength), new Interval(0, yLength), true);
								}
								else
								{
									tm = TextureMapping.CreatePlaneMapping(plane, new Interval(0, xLength), new Interval(0, yLength), new Interval(0, yLength));
								}
							}
							break;
						case FlamingoMappingType.Cylindrical:
							{
								var plane = Plane.WorldXY;
								plane.Origin = legacyData.Origin;
								Vector3d xaxis = legacyData.XAxis;
								xaxis.Unitize();
								plane.XAxis = xaxis;
								Vector3d zaxis = legacyData.ZAxis;
								zaxis.Unitize();
								plane.ZAxis = zaxis;
								plane.YAxis = Vector3d.CrossProduct(zaxis, xaxis);

								// The radius is the length of the legacy X axis and the cylinder
								// height the length of the legacy Z axis, both measured before
								// unitizing.
								var circle = new Circle(plane, legacyData.XAxis.Length);
								tm = TextureMapping.CreateCylinderMapping(new Cylinder(circle, legacyData.ZAxis.Length), true);
							}
							break;
						case FlamingoMappingType.Azimuthal:
						case FlamingoMappingType.Equirectangular:
						case FlamingoMappingType.TiledSpherical:
							{
								var plane = Plane.WorldXY;
								plane.Origin = legacyData.Origin;
								Vector3d xaxis = legacyData.XAxis;
								xaxis.Unitize();
								plane.XAxis = xaxis;
								Vector3d zaxis = legacyData.ZAxis;
								zaxis.Unitize();
								plane.ZAxis = zaxis;
								plane.YAxis = Vector3d.CrossProduct(zaxis, xaxis);

								// All three spherical types become a sphere mapping whose radius
								// is the length of the legacy X axis.
								tm = TextureMapping.CreateSphereMapping(new Sphere(plane, legacyData.XAxis.Length));
							}
							break;

						// Unknown types use the tile-sized box from GetDefaultTextureMapping,
						// which is null when the material has no tile size.
						default:
							tm = GetDefaultTextureMapping(m);
							break;
					}
					if (tm == null) return;

					// g_ignore keeps this class's handlers from reacting to the mapping change.
					g_ignore = true;
					RhinoDoc.Objects.ModifyTextureMapping(obj, 1, tm);
					g_ignore = false;
				}
			}
		}

		/// <summary>
		/// Converts each legacy decal on the object into a Rhino decal.
		/// </summary>
		private static void ImportLegacyDecal(RhinoObject obj)
		{
			var userData = FlamingoNXtDecalUserData.FromObject(obj);
			if (userData == null) return;
			var decals = userData.Decals;
			if (decals == null) return;
			foreach (var decal in decals)
			{
				ImportLegacyDecal(obj, decal);
			}
		}

		private static void ImportLegacyDecal(RhinoObject obj, FlamingoNXtDecal decal)
		{
			if (decal == null) return;
			// Decals whose image file cannot be found are skipped.
			string filePath = Toolkit.FindFile(decal.Name);
			if (string.IsNullOrEmpty(filePath)) return;
			using (var ldecal = decal.Duplicate() as FlamingoNXtDecal)
			{
				if (ldecal == null) return;
				// The decal frame is synchronized on a duplicate, so the legacy data on the object
				// is left unchanged.
				ldecal.SynchDecalFrame();

				var texture = new SimulatedTexture { Filename = filePath };
				using (var adecal = FlamingoDecal.AttachToLegacyPointer(ldecal.ConstPointer()))
				{
					var rhidc = adecal.ToDecalCreateParams();
					var rhtx = RenderTexture.NewBitmapTexture(texture);
					// A new bitmap texture is added to the document and its id is given to the
					// decal; if adding fails, or the decal is not added, the object is not
					// committed.
					if (false == obj.Document.RenderTextures.Add(rhtx)) return;
					rhidc.TextureInstanceId = rhtx.Id;
					using (var rhdecal = Decal.Create(rhidc))
					{
						if (obj.Attributes.Decals.Add(rhdecal) < 1) return;
					}
					obj.CommitChanges();
				}
			}
		}

		#endregion
		#endregion

		#region Default texture mapping

		/// <summary>
		/// A mapping is needed for a tile node, a blend node that uses an image, or any of the four
		/// image slots holding an image.
		/// </summary>
		private bool IsTextureMappingRequired(FlamingoMaterial m)
		{
			if (m.IsLeaf == false && m.NodeType == FlamingoMaterialNodeType.Tile) return true;
			if (m.IsLeaf == false && m.NodeType == FlamingoMaterialNodeType.Blend && m.BlendUseImage) return true;
			return m.ImageExists(FlamingoMaterialImageIndex.Index0) || m.ImageExists(FlamingoMaterialImageIndex.Index1) || m.ImageExists(FlamingoMaterialImageIndex.Index2) || m.ImageExists(FlamingoMaterialImageIndex.Index3);
		}


		/// <summary>
		/// An object may have its mapping replaced only if channel 1 has no mapping or has a box
		/// mapping, so user-made planar, cylinder or sphere mappings are kept.
		/// </summary>
		private bool IsTextureMappingRequired(RhinoObject obj)
		{
			var rv = obj.GetTextureMapping(1);
			return rv == null || rv.MappingType == TextureMappingType.BoxMapping;
		}


		/// <summary>
		/// Returns the tile size in model units. Tile and blend nodes use the material scale;
		/// otherwise the first existing image's tile size, a zero side taking the other side's
		/// value. In a millimeter document 0.5 by 0 becomes 500 by 500.
		/// </summary>
		private bool ExtractTileSize(FlamingoMaterial m, out double w, out double h)
		{
			if ((m.IsLeaf == false && m.NodeType == FlamingoMaterialNodeType.Tile) || (m.IsLeaf == false && m.NodeType == FlamingoMaterialNodeType.Blend))
			{
				w = m.Scale.X * ToMetersScale;
				h = m.Scale.Y * ToMetersScale;
				return true;
			}

			// Returns false with both sizes at 1 when no image exists.
			w = h = 1;
			for (int i = 0; i < (int)FlamingoMaterialImageIndex.Count; i++)
			{
				var index = (FlamingoMaterialImageIndex)i;
				if (m.ImageExists(index))
				{
					var im = m.Image(index);
					h = im.TileHeight == 0 ? im.TileWidth : im.TileHeight;
					w = im.TileWidth == 0 ? im.TileHeight : im.TileWidth;
					h = h * ToMetersScale;
					w = w * ToMetersScale;
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Builds a box mapping centered on the world origin from the tile size, with the Z extent
		/// equal to the height; null when the material gives no tile size.
		/// </summary>
		private TextureMapping GetDefaultTextureMapping(FlamingoMaterial m)
		{
			double w, h;
			if (ExtractTileSize(m, out w, out h))
			{
				Plane plane = Plane.WorldXY;
				plane.Origin = new Point3d(-w * 0.5, -h * 0.5, -h * 0.5);
				return TextureMapping.CreateBoxMapping(plane, new Interval(0, w), new Interval(0, h), new Interval(0, h), true);
			}
			return null;
		}


		/// <summary>
		/// Applies tm to channel 1 only if the object's current mapping may be replaced, with
		/// g_ignore set during the change.
		/// </summary>
		private void SetDefaultTextureMapping(RhinoDoc d, RhinoObject obj, TextureMapping tm)
		{
			if (!IsTextureMappingRequired(obj)) return;
			g_ignore = true;
			d.Objects.ModifyTextureMapping(obj, 1, tm);
			g_ignore = false;
		}

		/// <summary>
		/// Reapplies the default mapping of a changed Flamingo material to every object whose
		/// effective render material is it, from the object or its layer, and to the ground plane
		/// if that uses the same material.
		/// </summary>
		public void UpdateTextureMapping(RhinoDoc d, FlamingoRenderMaterial frm)
		{
			using (FlamingoMaterial m = frm.ToFlamingoMaterial())
			{
				var tm = GetDefaultTextureMapping(m);
				if (tm == null) return;
				foreach (var obj in d.Objects)
				{
					if (obj.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromObject)
					{
						var rm = obj.RenderMaterial;
						if (rm != null && rm.Id == frm.Id)
						{
							SetDefaultTextureMapping(d, obj, tm);
						}
					}
					else if (obj.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromLayer)
					{
						var rm = d.Layers[obj.Attributes.LayerIndex].RenderMaterial;
						if (rm != null && rm.Id == frm.Id)
						{
							SetDefaultTextureMapping(d, obj, tm);
						}
					}
				}
				// m_gp_material holds the ground plane material seen at the last ground plane
				// import.
				if (m_gp_material != frm.Id) return;
				g_ignore = true;
				UpdateGroundPlaneTextureMapping(m);
				g_ignore = false;
			}
		}

		private void UpdateGroundPlaneTextureMapping(FlamingoMaterial m)
		{
			// The Flamingo legacy ground plane bbTile size is based on the image tile width/height
			for (int i = 0; i < (int)FlamingoMaterialImageIndex.Count; ++i)
			{
				var index = (FlamingoMaterialImageIndex)i;
				if (m.ImageExists(index))
				{
					var img = m.Image(index);
					// Only the first existing image slot counts, with a zero side taken from the
					// other side, and the size is converted to model units before being set on
					// Rhino's ground plane.
					var iHt = img.TileHeight == 0 ? img.TileWidth : img.TileHeight;
					var iWd = img.TileWidth == 0 ? img.TileHeight : img.TileWidth;

					var gpTileHt = iHt * ToMetersScale;
					var gpTileWd = iWd * ToMetersScale;
					RhinoDoc.GroundPlane.TextureSize = new Vector2d(gpTileWd, gpTileHt);
					break;
				}
			}
		}
		#endregion




		#region Nested type: ObjectsTaggedAsLights

		/// <summary>
		/// An unsorted set of object ids kept as a list: Add ignores empty and duplicate ids, and
		/// indices shift down after Remove.
		/// </summary>
		public class ObjectsTaggedAsLights : IEnumerable<Guid>
		{
			#region Implementation of IEnumerable

			public IEnumerator<Guid> GetEnumerator()
			{
				return m_object_id_list.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#endregion


			private readonly List<Guid> m_object_id_list = new List<Guid>();

			public int Count { get { return m_object_id_list.Count; } }

			public Guid IdAt(int index)
			{
				// Out-of-range indices give Guid.Empty instead of throwing.
				if (index < 0 || index >= m_object_id_list.Count) return Guid.Empty;
				return m_object_id_list[index];
			}

			/// <summary>
			/// Returns -1 for an empty id, the existing index for a duplicate, or the new last
			/// index.
			/// </summary>
			public int Add(Guid id)
			{
				if (id == Guid.Empty) return -1;
				int index = IndexOf(id);
				if (index >= 0) return index;

				m_object_id_list.Add(id);
				return m_object_id_list.Count - 1;
			}

			public bool Remove(Guid id)
			{
				int index = IndexOf(id);
				if (index < 0) return false;
				m_object_id_list.RemoveAt(index);
				return true;
			}

			private int IndexOf(Guid id)
			{
				// Add appends, so the list is unsorted and is searched linearly.
				return m_object_id_list.IndexOf(id);
			}
		}
		#endregion

		/// <summary>
		/// One list per document, created with it and exposed read-only through LightObjects.
		/// </summary>
		private readonly ObjectsTaggedAsLights m_objects_tagged_as_lights = new ObjectsTaggedAsLights();

		public ObjectsTaggedAsLights LightObjects
		{
			get { return m_objects_tagged_as_lights; }
		}

		#region Obsolete

		#region Obsolete Sun stuff?

		internal bool RdkImportSun()
		{
			return RdkSunToFlamingoSun();
		}

		/// <summary>
		/// Copies Rhino's sun into the Flamingo sun. If the Rhino sun is all zero and disabled it
		/// is taken as unset, and the copy runs the other way instead.
		/// </summary>
		internal bool RdkSunToFlamingoSun()
		{
			if (m_ignore_sun_changes) return false;

			var doc = RhinoDoc;
			if (doc == null) return false;

			var RhinoSun = doc.Lights.Sun;
			if (RhinoSun.Azimuth == 0 && RhinoSun.Altitude == 0 && RhinoSun.Latitude == 0 && RhinoSun.Longitude == 0 && RhinoSun.Enabled == false)
			{
				return FlamingoSunToRdkSun();
			}

			// Set during the copy so RhinoSunPropertiesChanged does not react while the Flamingo
			// sun is updated.
			m_ignore_sun_changes = true;
			var arSun = Sun;

			arSun.Enabled = RhinoSun.Enabled;
			arSun.SpecifyAngles = RhinoSun.ManualControl;

			arSun.Latitude = (float)RhinoSun.Latitude;
			arSun.Longitude = (float)RhinoSun.Longitude;

			// Rhino's day of year is 1-based; the Flamingo date is zero-based, so January 1
			// becomes 0, matching DayOfYearToMmdd.
			arSun.Date = RhinoSun.GetDateTime(DateTimeKind.Local).DayOfYear - 1;

			// The time is stored as minutes since midnight: 14:30 becomes 870.
			arSun.Time = RhinoSun.GetDateTime(DateTimeKind.Local).Hour * 60 + RhinoSun.GetDateTime(DateTimeKind.Local).Minute;

			arSun.DaylightTime = RhinoSun.GetDateTime(DateTimeKind.Local).IsDaylightSavingTime();

			arSun.TimeZone = (float)RhinoSun.TimeZone;
			// Rhino angles are in degrees; the Flamingo sun stores radians.
			arSun.Altitude = (float)(RhinoSun.Altitude * Math.PI / 180.0);
			arSun.Azimuth = (float)(RhinoSun.Azimuth * Math.PI / 180.0);

			// Converts Rhino's north angle to the Flamingo convention in (-180, 180] degrees, then
			// to radians. Example: 0 becomes -90, wraps to 270, reverses to 90, about 1.571
			// radians; 90 gives 0; 180 gives -90.
			var north = RhinoSun.North;
			north -= 90.0;
			if (north < 0.0)
			{
				north += 360.0;
			}
			north = (north == 0.0) ? 0.0 : 360 - north;
			if (north > 180.0)
			{
				north -= 360.0;
			}
			arSun.North = (float)(north * Math.PI / 180.0);

			m_ignore_sun_changes = false;
			return true;
		}
		/// <summary>
		/// The inverse of RdkSunToFlamingoSun, framed by begin and end change calls on the Rhino
		/// sun and guarded by m_ignore_sun_changes; temporary documents never write to Rhino.
		/// </summary>
		internal bool FlamingoSunToRdkSun()
		{
			if (m_ignore_sun_changes || IsTempDoc) return false;

			var doc = RhinoDoc;
			if (doc == null) return false;

			var arSun = Sun;
			var RhinoSun = doc.Lights.Sun;

			Flamingo.InteropWrappers.Rhino6SDK.Interop.InteropBeginChange(RhinoSun, Rhino.Render.RenderContent.ChangeContexts.Program);
			m_ignore_sun_changes = true;

			RhinoSun.Enabled = arSun.Enabled;

			// Compass bearing is defined clockwise from north (north +0, east +90, south +180, and west +270).

			var cDeg = arSun.North * (180 / Math.PI); // == degrees
			// Reverses the conversion in RdkSunToFlamingoSun: 90 degrees becomes 270, then 360,
			// wrapped to 0; -90 becomes 270, then 90, then 180.
			if (cDeg < 0.0) cDeg += 360;
			cDeg = (cDeg == 0.0) ? cDeg : 360.0 - cDeg;
			cDeg += 90;
			while (cDeg >= 360) cDeg -= 360;

			RhinoSun.North = cDeg;

			// The zero-based Flamingo date and minute count are turned back into a date in the
			// current year: day 40 and 870 minutes give February 10 at 14:30.
			int month, day;
			DayOfYearToMmdd(arSun.Date, out month, out day);

			int mi = arSun.Time % 60;
			int hh = arSun.Time / 60;
			var dt = new DateTime(DateTime.Today.Year, month, day, hh, mi, 0);

			RhinoSun.TimeZone = arSun.TimeZone;
			RhinoSun.DaylightSaving = arSun.DaylightTime;
			RhinoSun.ManualControl = arSun.SpecifyAngles;
			// Without manual control the position follows from date, time and location; with it,
			// azimuth and altitude are converted to degrees, a negative azimuth wrapped into 0 to
			// 360.
			if (false == RhinoSun.ManualControl)
			{
				RhinoSun.SetPosition(dt, arSun.Latitude, arSun.Longitude);
			}
			else
			{
				var az = (double)(arSun.Azimuth * (180 / Math.PI)); // == degrees
				if (az < 0.0) az = 360 + az;
				RhinoSun.SetPosition(az, arSun.Altitude * (180 / Math.PI)); // == degrees
			}

			Flamingo.InteropWrappers.Rhino6SDK.Interop.InteropEndChange(RhinoSun);
			m_ignore_sun_changes = false;
			return true;
		}
		#endregion

		#region Obsolete Environment stuff?

		/// <summary>
		/// Does nothing during construction. The ground plane is imported only after the background
		/// import succeeds.
		/// </summary>
		internal bool RdkImportEnvironment(ViewportInfo viewportInfo, bool forceToAnglesFromView)
		{
			bool rv = false;
			if (false == InConstructor)
			{
				rv = RdkImportBackground(viewportInfo, forceToAnglesFromView);
				if (rv)
				{
					rv = RdkImportGroundPlane();
				}
			}
			return rv;
		}

		/// <summary>
		/// Records the ground plane material id before importing, so the ground-plane handler can
		/// tell later whether the material changed.
		/// </summary>
		public bool RdkImportGroundPlane()
		{
			var doc = RhinoDoc;
			if (doc == null) return false;

			var gp = doc.GroundPlane;
			if (gp != null) m_gp_material = gp.MaterialInstanceId;
			return (gp != null) && GroundPlane.FromRhinoGroundPlane(gp);
		}

		/// <summary>
		/// Maps Rhino's background style onto the visible background. Solid and gradient return
		/// true, environment forwards the current background environment, and wallpaper sets an
		/// image background but still falls through to return false, as does any other style.
		/// </summary>
		internal bool RdkImportBackground(ViewportInfo viewportInfo, bool forceToAnglesFromView)
		{
			var doc = RhinoDoc;
			if (doc == null) return false;

			var fdc = Properties.VisibleBackground;
			var settings = doc.RenderSettings;
			switch (settings.BackgroundStyle)
			{
				case BackgroundStyle.SolidColor:
					fdc.BackgroundType = FlamingoBackgroundType.Color;
					fdc.ColorType = FlamingoBackgroundColorType.SolidColor;
					fdc.SolidColor = Convert.ToColor4F(settings.BackgroundColorTop);
					return true;
				case BackgroundStyle.Gradient:
					fdc.BackgroundType = FlamingoBackgroundType.Color;
					fdc.ColorType = FlamingoBackgroundColorType.TwoColor;
					fdc.TopColor = Convert.ToColor4F(settings.BackgroundColorTop);
					fdc.BottomColor = Convert.ToColor4F(settings.BackgroundColorBottom);
					// Gradient angles come from the given viewport, which is null when called from
					// InitialSetup.
					fdc.AnglesFromView(viewportInfo, true);
					return true;
				case BackgroundStyle.Environment:
					return RdkImportBackgroundEnvironment(viewportInfo, doc.CurrentEnvironment?.ForBackground, forceToAnglesFromView);
				case BackgroundStyle.WallpaperImage:
					fdc.ColorType = FlamingoBackgroundColorType.SolidColor;
					fdc.SolidColor = Convert.ToColor4F(settings.BackgroundColorTop);
					fdc.BackgroundType = FlamingoBackgroundType.Image;
					break;
			}
			return false;
		}

		/// <summary>
		/// A Flamingo environment applies itself; any other environment is simulated and reduced to
		/// a solid color plus, when an image file can be found, a planar image background.
		/// </summary>
		internal bool RdkImportBackgroundEnvironment(ViewportInfo viewportInfo, RenderEnvironment renderEnvironment, bool forceToAnglesFromView)
		{
			if (renderEnvironment == null) return false;
			var env = renderEnvironment as FlamingoRenderEnvironment;
			if (env != null)
			{
				env.ApplyToDoc(this, viewportInfo, forceToAnglesFromView, true);
			}
			else
			{
				// I'm guessing that where we are trying to export the background is the most sensible place to call SimulateEnvironment.
				// But we could probably use the environment anywhere. Previously under Rhino 5, this code was only called in one place
				// in RdkSynchronizeBackground. Under Rhino 6, there are multiple environments (Background, Reflection and Refraction) so
				// it's a little more involved.

				var se = new SimulatedEnvironment();
				renderEnvironment.SimulateEnvironment(ref se, true);

				var fdc = Properties.VisibleBackground;
				fdc.ColorType = FlamingoBackgroundColorType.SolidColor;
				fdc.SolidColor = Convert.ToColor4F(se.BackgroundColor);
				var st = se.BackgroundImage;
				string filePath = String.Empty;
				if (st != null && false == string.IsNullOrEmpty(st.Filename))
				{
					// The image is looked up with Toolkit first, then in the document's bitmap
					// table; a temporary document still missing a file uses the preview background
					// image.
					filePath = Toolkit.FindFile(st.Filename);
					if (string.IsNullOrEmpty(filePath))
					{
						RhinoDoc.Bitmaps.Find(st.Filename, true, out filePath);
					}
					if (string.IsNullOrEmpty(filePath) && IsTempDoc)
					{
						filePath = Toolkit.FindFile("PreviewBackground.png");
					}
				}

				// An image background is used only when a path was found; otherwise the background
				// falls back to the simulated color.
				if (false == string.IsNullOrEmpty(filePath))
				{
					fdc.Projection = FlamingoBackgroundProjection.Planar;
					fdc.ImageFile = filePath;
					fdc.BackgroundType = FlamingoBackgroundType.Image;
				}
				else
				{
					fdc.BackgroundType = FlamingoBackgroundType.Color;
				}
			}
			return true;
		}
		#endregion

		#endregion
	}
	#endregion


}
