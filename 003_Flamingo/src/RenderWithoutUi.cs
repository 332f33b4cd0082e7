using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Flamingo.Imaging;
using Flamingo.Internal;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Runtime;

namespace Flamingo
{
	namespace Render
	{
		// This class is used on headless rendering, scripting and renderMe button.
		// It is using it's own private RenderModel which is disposed when this is 
		// disposed. It's RenderModel will not be created until requested.
		internal class RenderWithoutUi : IDisposable
		{
			// private members
			readonly uint m_rhino_doc_id;
			RenderModel m_render_model; // initialized on asked by the Properties.Model
										// end private members

			public RenderWithoutUi(RhinoDoc doc)
			{
				// Only the runtime serial number is kept, and FlamingoDoc is looked up again on
				// each access, so no document reference is held.
				m_rhino_doc_id = FlamingoDoc.RhinoDocRuntimeSerialNumber(doc);
			}

			// Convenient access to FlamingoDoc
			private FlamingoDoc FlamingoDoc => FlamingoDoc.FromRhinoDocId(m_rhino_doc_id);

			public void Dispose()
			{
				if (null != m_render_model)
					m_render_model.Dispose();
				m_render_model = null;
			}

			// Creates a new RenderView by disposing one if exists
			public bool RenderView(ViewportInfo viewportInfo, UInt32 passess, object parent, bool scripting)
			{
				RenderingStopped = false;
				using (var fpu_sloppy_call = new FpuSloppyCall())
				{
					// Google "fpu_sloppy_call" for details
					fpu_sloppy_call.Start();

					// Initializes RenderModel with "UseSpecifiedView" flag which says create
					// Flamingo View with specified intial views 
					// so with "UseSpecifiedView"flag the FlamingoView will be created initially
					// with specified and drawn at the end 
					if (false == Model.Initialize(RenderModelFlags.UseSpecifiedView, viewportInfo, Rectangle.Empty, FlamingoIds.PlugIn))
						return false;

					// A stop requested while the model was initializing ends the call here, before
					// raytracing starts.
					if (true == RenderingStopped)
						return false;

					var flamingo_view = Model.FlamingoView;
					flamingo_view.MaxPasses = (Int32) passess;
					flamingo_view.MaxTime = 0;
					flamingo_view.OnNotify += ViewOnNotify;
					if (!StartRendering(scripting))
						return false;

					// Wating the end of each pass to prevent Rhino from crashing.
					while (flamingo_view.IsRaytracing)
					{
						// DoEvents pumps the message loop so notifications and a StopRendering
						// call from the UI can run while this loop waits; without it the thread
						// would block until raytracing ends.
						Application.DoEvents();
					}

					// if we are here, it has been compleated
					flamingo_view.OnNotify -= ViewOnNotify;

					if (RenderingStopped)
						return false; // user stoped

					return true;
				}
			}

			public bool RenderToViewQuietly(ViewportInfo viewportInfo, UInt32 passess, string saveAs, bool saveWithAlpha, out bool supported)
			{
				return Result.Success == PluginAccess.BatchRenderView(Model, viewportInfo, passess, saveAs, saveWithAlpha, Size.Empty, out supported);
			}

			public bool StartRendering(bool scripting)
			{
				RenderingStopped = false;
				// This reads the field rather than Model, so it never creates a model; it returns
				// false until RenderView or Model has created one.
				var view = null == m_render_model ? null : m_render_model.FlamingoView;
				if (null == view)
					return false;

				// We need to load all materials, as we have notes that Render was called with no UI on the 
				// document i.e. there is not even an FlamingoView for it.
				var flamingo_doc = m_render_model.FlamingoDoc;
				if (null == flamingo_doc)
					return false;

				flamingo_doc.LoadAllMaterials();

				// Initialize the document default lights if any.
				flamingo_doc.Sun.Initialize();

				return view.StartRaytracing() > 0;
			}

			public void StopRendering()
			{
				// The flag is set before stopping the view, so RenderView returns false even if
				// raytracing has already finished.
				RenderingStopped = true;
				if (null != m_render_model && null != m_render_model.FlamingoView)
				if (m_render_model.FlamingoView.IsRaytracing)
					m_render_model.FlamingoView.StopRaytracing();
			}

			public bool SaveRenderImageAs(string filename, bool saveAlpha)
			{
				if (null == m_render_model)
					return false;

				var flamingo_view = m_render_model.FlamingoView;
				if (null == flamingo_view)
					return false;
				try
				{
					// Errors from converting or saving the bitmap are reported to the host and
					// returned as false instead of being thrown.
					var bitmap = flamingo_view.ToBitmap(saveAlpha);
					return null != bitmap && FlamingoBitmap.Save(bitmap, filename);
				}
				catch (Exception exception)
				{
					HostUtils.ExceptionReport(exception);
					return false;
				}
			}

			public event FlamingoView.RaytracingNotifyEvent RaytraceOnNotify;

			internal void ViewOnNotify(FlamingoViewNotifyEventArgs flamingoViewNotifyEventArgs)
			{
				// With no subscribers, notifications are dropped.
				if (null != RaytraceOnNotify)
					RaytraceOnNotify(flamingoViewNotifyEventArgs);
			}

			public RenderModel Model
			{
				get
				{
					// The model is created on first access and owned by this instance. Dispose
					// releases it, and a later access creates a fresh one.
					if (null != m_render_model) return m_render_model; // already have

					m_render_model = new RenderModel(FlamingoDoc);
					// Bind events for set this guy for the nofitication
					// The reason for binding event handlers here is:
					// - It is a good way to observe the life cycle of the FlamingoView
					// - Thanks to the events this class doesn't have to have a dependency to RenderModel/Service/Xxx.
					m_render_model.FlamingoViewDisposing += delegate (object sender, EventArgs args)
					{
						var view = sender as FlamingoView;
						if (null != view)	view.OnNotify -= ViewOnNotify;
					};

					m_render_model.FlamingoViewCreted += delegate (object sender, EventArgs args)
					{
						var view = sender as FlamingoView;
						if (null != view) view.OnNotify += ViewOnNotify;
					};

					return m_render_model;
				}
			}

			public bool RenderingStopped { get; private set; }
		}
	}
}
