/*
 * Renders small preview bitmaps with Flamingo, either of the scene objects in RDK preview
 * arguments or of an environment seen from the active Rhino view. Each run calls CleanUp, builds a
 * temporary FlamingoDoc and a RenderModel on it through one of the InitializeScene overloads, then
 * StartRenderingHelper starts raytracing and polls m_rendering until it leaves Raytracing.
 * FlamingoViewOnNotify, hooked to the view's OnNotify, moves that state to Finished or Stopped
 * after RenderPasses passes or an abnormal termination, and cancels after MAX_RENDER_TIME
 * milliseconds. A static flag set when Rhino closes stops running and later previews from any
 * instance.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Flamingo.Geometry;
using Flamingo.UI;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Runtime;
using Rhino.UI;

namespace Flamingo.Render
{
    public class ContentPreview : System.IDisposable
    {
        public void Dispose()
        {
            CleanUp();
        }

        /// <summary>
        /// Shared by all instances: the handler is added to RhinoApp.Closing once, on the first
        /// successful start, and the flag then stays true for the rest of the session.
        /// </summary>
        private static EventHandler g_rhino_app_closing_hook;
        private static bool g_rhino_app_closing;
        /// <summary>
        /// Zero until StartRendering succeeds; FlamingoViewOnNotify skips its time check while it
        /// is zero.
        /// </summary>
        private int m_start_raytracing_tick_count;
        /// <summary>
        /// Milliseconds, used both by the polling loop's timeout and by the notify handler's cancel
        /// check.
        /// </summary>
        private const int MAX_RENDER_TIME = 10000;

        /// <summary>
        /// Returns null when the scene cannot be built, otherwise whatever the parameterless
        /// overload produces.
        /// </summary>
        public Bitmap GeneratePreviewBitmap(CreatePreviewEventArgs args, RhinoDoc doc)
        {
            return InitializeScene(args, doc) ? GeneratePreviewBitmap() : null;
        }

        public string SimulateEnvironment(FlamingoRenderEnvironment e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (!InitializeScene(e, e.Document))
            {
                return null;
            }

            // Output goes to a McNeel, RDK, FlamingoSimulatedEnvironment folder chain under the
            // temp path, created on demand; a creation error is shown in a message box and returns
            // null.
            string cache_folder = Path.Combine(Path.Combine(Path.Combine(Path.GetTempPath(), "McNeel"), "RDK"),
                "FlamingoSimulatedEnvironment");
            if (!Directory.Exists(cache_folder))
            {
                try
                {
                    Directory.CreateDirectory(cache_folder);
                }
                catch (Exception ex1)
                {
                    MessageBox.Show(
                        Localization.LocalizeString("Error creating cache folder.", 85) + Environment.NewLine +
                        cache_folder + Environment.NewLine + Environment.NewLine + ex1.Message,
                        Localization.LocalizeString("Flamingo SimulateEnvironment Exception", 86));

                    return null;
                }
            }

            // The tick count in the name gives repeated simulations of the same environment
            // distinct files, such as the Id followed by _123456.png.
            string file_name = Path.Combine(cache_folder, e.Id + "_" + Environment.TickCount + ".png");

            using (Bitmap bitmap = GeneratePreviewBitmap())
            {
                if (bitmap != null)
                {
                    bitmap.Save(file_name, ImageFormat.Png);
                }
            }

            return file_name;
        }

        public Bitmap GeneratePreviewBitmap()
        {
            // With PreviewAsync the render runs on a thread-pool task but the caller still blocks
            // on Result, so both paths return only when rendering ends; ConfigureAwait(false)
            // keeps the task's completion from needing the blocked caller's context.
            return Settings.PreviewAsync ? GeneratePreviewBitmapAsync().Result : StartRenderingHelper();
        }

        private async Task<Bitmap> GeneratePreviewBitmapAsync()
        {
            return await Task.Run(() =>
            {
                return StartRenderingHelper();
            }).ConfigureAwait(false);
        }

        private Bitmap StartRenderingHelper()
        {
            if (g_rhino_app_closing)
            {
                return null;
            }

            // m_render_passes starts at 0, so this lifts an unset pass count to one pass, matching
            // the setter's clamp.
            if (RenderPasses < 1)
            {
                RenderPasses = 1;
            }

            if (!StartRendering())
            {
                return null;
            }

            if (g_rhino_app_closing_hook == null)
            {
                g_rhino_app_closing_hook = OnRhinoAppClosing;
                RhinoApp.Closing += g_rhino_app_closing_hook;
            }

            try
            {
                int start_tick = Environment.TickCount;
                bool sleep = Settings.PreviewTaskSleep;

                // Polls the state written by FlamingoViewOnNotify; with PreviewTaskSleep off the
                // loop spins without pausing.
                while (m_rendering == Rendering.Raytracing)
                {
                    // Stops 10000 ms after this loop began or once Rhino is closing; the bitmap
                    // below is fetched on every exit, finished, stopped or timed out.
                    if (g_rhino_app_closing || Environment.TickCount - start_tick > MAX_RENDER_TIME)
                    {
                        StopRendering();
                        break;
                    }

                    if (sleep)
                    {
                        Thread.Sleep(100);
                    }
                }

                return m_render_model.FlamingoView.GetFinalRaytracingBitmap(false);
            }
            catch (Exception ex1)
            {
                RhinoApp.WriteLine("StartRenderingHelper exception");
                // Writes the message and stack trace of each exception along the InnerException
                // chain before reporting the outer one.
                for (Exception ex = ex1; ex != null; ex = ex.InnerException)
                {
                    RhinoApp.WriteLine(ex.Message);
                    RhinoApp.WriteLine(ex.StackTrace);
                }

                HostUtils.ExceptionReport(ex1);
            }
            return null;
        }

        private static void OnRhinoAppClosing(object sender, EventArgs e)
        {
            g_rhino_app_closing = true;
        }

        /// <summary>
        /// Finds the properties by name through reflection: if PreviewContent exists it tests
        /// whether the content is a FlamingoRenderEnvironment, otherwise it compares ContentTypeId
        /// with that type's GUID, returning false when the property or its getter is absent.
        /// </summary>
        private bool IsFlamingoEnvironment(CreatePreviewEventArgs args)
        {
            Type args_type = args.GetType();
            PropertyInfo preview_content_property = args_type.GetProperty("PreviewContent");
            if (preview_content_property != null)
            {
                return preview_content_property.GetGetMethod().Invoke(args, null) is FlamingoRenderEnvironment;
            }

            PropertyInfo content_type_id_property = args_type.GetProperty("ContentTypeId");
            if (content_type_id_property == null)
            {
                return false;
            }

            MethodInfo getter = content_type_id_property.GetGetMethod();
            if (getter == null)
            {
                return false;
            }

            Guid guid = (Guid)getter.Invoke(args, null);
            Type type = typeof(FlamingoRenderEnvironment);

            return guid == type.GUID;
        }

        private bool InitializeScene(CreatePreviewEventArgs args, RhinoDoc doc)
        {
            try
            {
                CleanUp();

                // Document lookup order is the argument, then the environment's document, then the
                // active document; with none of them, no scene is built.
                if (doc == null && args.Environment != null)
                {
                    doc = args.Environment.Document;
                }
                if (doc == null)
                {
                    doc = RhinoDoc.ActiveDoc;
                }
                if (doc == null)
                {
                    return false;
                }

                m_doc = FlamingoDoc.CreateTemporaryDoc(doc);

                FlamingoRenderEnvironment env = args.Environment as FlamingoRenderEnvironment;
                bool is_flamingo_env = IsFlamingoEnvironment(args);

                // Both checks must pass, the content recognised as a Flamingo environment and
                // args.Environment castable to one; HDR file and sky settings then come from the
                // active document's Flamingo data, not from doc, before the environment is
                // applied.
                if (is_flamingo_env && env != null)
                {
                    FlamingoDoc rhino_doc = FlamingoDoc.FromRhinoDoc(RhinoDoc.ActiveDoc);
                    m_doc.Properties.HdrFileName = rhino_doc.Properties.HdrFileName;
                    m_doc.Properties.Sky.On = rhino_doc.Properties.Sky.On;
                    m_doc.Properties.Sky.SkyType = rhino_doc.Properties.Sky.SkyType;
                    m_doc.Properties.Sky.Intensity = rhino_doc.Properties.Sky.Intensity;

                    env.ApplyToDoc(m_doc, args.Viewport, true, true);
                }
                else
                {
                    // Neutral preview lighting: sun off, HDR sky used in reflections but hidden,
                    // and PreviewBackground.png as the background when found, otherwise plain
                    // white.
                    m_doc.Sun.Enabled = false;
                    m_doc.Sun.Time = 600;
                    m_doc.Sun.Cloudiness = 0;
                    m_doc.Sun.Initialize();

                    m_doc.Properties.Sky.On = true;
                    m_doc.Properties.Sky.Visible = false;
                    m_doc.Properties.Sky.Reflected = true;
                    m_doc.Properties.Sky.Studio = false;
                    m_doc.Properties.Sky.SkyType = FlamingoSkyType.Hdr;
                    m_doc.Properties.HdrFileName = FlamingoDocumentProperties.DefaultHdrFileName;

                    string preview_background_file = Toolkit.FindFile("PreviewBackground.png");
                    if (string.IsNullOrEmpty(preview_background_file))
                    {
                        m_doc.Properties.VisibleBackground.ColorType = FlamingoBackgroundColorType.SolidColor;
                        m_doc.Properties.VisibleBackground.SolidColor = Color4f.White;
                        m_doc.Properties.VisibleBackground.BackgroundType = FlamingoBackgroundType.Color;
                    }
                    else
                    {
                        m_doc.Properties.VisibleBackground.ImageFile = preview_background_file;
                        m_doc.Properties.VisibleBackground.BackgroundType = FlamingoBackgroundType.Image;
                    }

                    m_doc.Properties.WorldAverageLuminance = 175;
                }

                // These settings apply to every preview, environment or not.
                m_doc.Properties.Luminaires = false;
                m_doc.Properties.IndirectLightingMode = FlamingoIndirectLightingMode.Off;
                m_doc.Properties.AmbientLightType = FlamingoAmbientLightType.Exterior;
                m_doc.Properties.Shadows = false;
                m_doc.Properties.BlurryReflections = true;

                ViewportInfo v = args.Viewport;
                double left, top, bottom, right, near, far;
                v.GetFrustum(out left, out bottom, out right, out top, out near, out far);

                // Width pairs left with bottom and height pairs top with right, following the
                // order in which GetFrustum fills these variables.
                double width = Math.Abs(bottom - left);
                double height = Math.Abs(top - right);
                double viewport_aspect_ratio = width / height;

                Size size = args.PreviewImageSize;
                double preview_aspect_ratio = (double)size.Width / size.Height;

                // Widens the frustum symmetrically so its aspect ratio matches the bitmap.
                // Example: a 2 by 2 frustum with a 2:1 preview gives delta (4-2)/2 = 1, so the span grows
                // from 2 to 4.
                if (viewport_aspect_ratio != preview_aspect_ratio)
                {
                    if (preview_aspect_ratio > viewport_aspect_ratio)
                    {
                        double delta_width = (height * preview_aspect_ratio - width) / 2.0;
                        if (left > bottom)
                        {
                            // The sign flips when the first value is larger, so the span still
                            // widens outward on both sides.
                            delta_width = -delta_width;
                        }
                        left -= delta_width;
                        bottom += delta_width;
                    }
                    else
                    {
                        // Here the preview is taller than the frustum, so the height span is
                        // widened by the same rule.
                        double delta_height = (width / preview_aspect_ratio - height) / 2.0;
                        if (right > top)
                        {
                            delta_height = -delta_height;
                        }
                        top += delta_height;
                        right -= delta_height;
                    }

                    v.SetFrustum(left, bottom, right, top, near, far);
                }

                m_render_model = new RenderModel(m_doc, false, size, FlamingoPerspectiveProjection.Default);

                // Uses the adjusted view, with scene meshes added by hand below rather than taken
                // from the document; a failed Initialize returns false and the model stays until
                // the next CleanUp.
                if (!m_render_model.Initialize(RenderModelFlags.UseSpecifiedView | RenderModelFlags.ManuallyAddMeshes |
                                               RenderModelFlags.RenderPreview, v,
                    Rectangle.Empty, Guid.Empty, null))
                {
                    return false;
                }

                if (!is_flamingo_env)
                {
                    // Non-environment previews also set the luminance on the view, matching the
                    // document value of 175 set above.
                    m_render_model.FlamingoView.WorldAverageLuminance = 175;
                }

                m_render_model.FlamingoView.OnNotify += FlamingoViewOnNotify;

                // Each preview object adds one mesh with its own render material and an identity
                // transform.
                foreach (CreatePreviewEventArgs.SceneObject obj in args.Objects)
                {
                    RenderMaterial render_material = obj.Material;

                    m_render_model.AddObjectMeshToScene(null, null,
                        null,
                        new[] { obj.Mesh }, Transform.Identity, null, render_material, null, null, 0);
                }
            }
            catch (Exception ex)
            {
                // An exception tears down the partly built scene before it is reported.
                CleanUp();
                HostUtils.ExceptionReport(ex);

                return false;
            }

            return true;
        }

        private bool InitializeScene(FlamingoRenderEnvironment e, RhinoDoc doc)
        {
            try
            {
                CleanUp();

                if (doc == null)
                {
                    doc = RhinoDoc.ActiveDoc;
                }

                if (doc == null)
                {
                    return false;
                }

                // Needs an active view with an active viewport, whose settings are imported into
                // the model through RdkImportSettings.
                RhinoView view = doc.Views.ActiveView;
                if (view == null)
                {
                    return false;
                }

                RhinoViewport vp = view.ActiveViewport;
                if (vp == null)
                {
                    return false;
                }

                m_doc = FlamingoDoc.CreateTemporaryDoc(doc);

                m_render_model = new RenderModel(m_doc);

                ViewportInfo v = new ViewportInfo(vp);
                m_render_model.FlamingoDoc.RdkImportSettings(v, true);

                FlamingoDoc rhino_doc = FlamingoDoc.FromRhinoDoc(RhinoDoc.ActiveDoc);
                m_doc.Properties.Sky.On = rhino_doc.Properties.Sky.On;
                m_doc.Properties.Sky.SkyType = rhino_doc.Properties.Sky.SkyType;
                m_doc.Properties.Sky.Intensity = rhino_doc.Properties.Sky.Intensity;

                // Turns the HDR rotation by a quarter turn and wraps values past pi down by a full
                // turn, so 3.0 becomes 4.571 and then -1.712.
                m_doc.Properties.HdrRotation += (float)(Math.PI / 2);
                if (m_doc.Properties.HdrRotation > (float)Math.PI)
                {
                    m_doc.Properties.HdrRotation -= (float)(Math.PI * 2);
                }

                // The same quarter-turn shift and wrap is applied to the visible, reflected and
                // refracted backgrounds in turn.
                for (int i = 0; i < 3; i++)
                {
                    FlamingoDocumentProperties.Background background;
                    switch (i)
                    {
                        case 0:
                            background = m_doc.Properties.VisibleBackground;
                            break;
                        case 1:
                            background = m_doc.Properties.ReflectedBackground;
                            break;
                        default:
                            background = m_doc.Properties.RefractedBackground;
                            break;
                    }

                    background.HdrRotation += (float)(Math.PI / 2);
                    if (background.HdrRotation > (float)Math.PI)
                    {
                        background.HdrRotation -= (float)(Math.PI * 2);
                    }
                }

                m_render_model.ViewportToRender = v;
                m_render_model.FlamingoView.OnNotify += FlamingoViewOnNotify;

                // Panorama simulation uses an equirectangular camera at the origin with the vector
                // (0,1,0) and a 1000 by 500 image, a 2:1 ratio; other environments render at 640
                // by 480.
                if (e.SimulationRequiresPanorama())
                {
                    m_render_model.FlamingoView.SetEquirectangularCamera(new Point3f(), new Vector3f(0, 1, 0));
                    m_render_model.FlamingoView.Resolution = new Size(1000, 500);
                }
                else
                {
                    m_render_model.FlamingoView.Resolution = new Size(640, 480);
                }
            }
            catch (Exception ex)
            {
                CleanUp();
                HostUtils.ExceptionReport(ex);

                return false;
            }

            return true;
        }

        /// <summary>
        /// StartRendering sets NotStarted and Raytracing, the pass count sets Finished, and
        /// StopRendering or an abnormal termination sets Stopped.
        /// </summary>
        private enum Rendering
        {
            NotStarted = 1,
            Raytracing,
            Finished,
            Stopped
        }

        private Rendering m_rendering = Rendering.NotStarted;

        private bool StartRendering()
        {
            if (m_render_model == null || m_render_model.FlamingoView == null)
            {
                return false;
            }

            // An already running raytrace counts as success and is not restarted.
            if (m_rendering == Rendering.Raytracing || m_render_model.FlamingoView.IsRaytracing)
            {
                return true;
            }

            m_start_raytracing_tick_count = 0;
            m_rendering = Rendering.NotStarted;

            // A result below 1 fails the start, leaving the state NotStarted and the start tick at
            // 0.
            if (m_render_model.FlamingoView.StartRaytracing() < 1)
            {
                return false;
            }

            m_rendering = Rendering.Raytracing;
            m_start_raytracing_tick_count = Environment.TickCount;

            return true;
        }

        /// <summary>
        /// Without a model the state resets to NotStarted; otherwise any active raytrace is stopped
        /// and the state becomes Stopped.
        /// </summary>
        private void StopRendering()
        {
            if (m_render_model == null || m_render_model.FlamingoView == null)
            {
                m_rendering = Rendering.NotStarted;
                return;
            }

            if (m_render_model.FlamingoView.IsRaytracing)
            {
                m_render_model.FlamingoView.StopRaytracing();
            }
            m_rendering = Rendering.Stopped;
        }

        public int RenderPasses
        {
            get { return m_render_passes; }
            // Clamps to at least 1, so setting 0 or -3 stores 1.
            set { m_render_passes = Math.Max(1, value); }
        }

        private int m_render_passes;

        /// <summary>
        /// Sets e.Cancel to end raytracing; with RenderPasses 1, the first PassComplete reporting
        /// Pass 1 marks the preview Finished.
        /// </summary>
        private void FlamingoViewOnNotify(FlamingoViewNotifyEventArgs e)
        {
            // The limit counts from StartRendering; this branch leaves the state unchanged, so the
            // polling loop's own timeout is what ends its wait.
            if (RenderPasses > 0 && m_start_raytracing_tick_count > 0 &&
                Environment.TickCount - m_start_raytracing_tick_count > MAX_RENDER_TIME)
            {
                e.Cancel = true;
                return;
            }

            switch (e.Action)
            {
                case FlamingoViewNotifyAction.Abnormaltermination:
                    m_rendering = Rendering.Stopped;
                    e.Cancel = true;
                    break;
                case FlamingoViewNotifyAction.PassComplete:
                    if (RenderPasses > 0 && e.Pass >= RenderPasses)
                    {
                        m_rendering = Rendering.Finished;
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops any raytrace, then disposes the render model before the temporary document it was
        /// built on; both fields end null, so repeated calls are harmless.
        /// </summary>
        private void CleanUp()
        {
            StopRendering();

            if (m_render_model != null)
            {
                m_render_model.Dispose();
            }
            m_render_model = null;

            if (m_doc != null)
            {
                m_doc.Dispose();
            }
            m_doc = null;
        }

        private FlamingoDoc m_doc;
        private RenderModel m_render_model;
    }
}
