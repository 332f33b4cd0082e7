/*
 * Hosts a test raytrace render in a modal Windows Forms dialog. The constructor binds the active
 * Rhino document's MArDoc to an ExampleArView, which routes raytracer notifications back to
 * RaytraceNotify. On Load, StartRenderTest builds a cube, configures lighting and camera, and
 * starts raytracing. Notifications update the title bar, and on completion they invalidate the
 * form. The Paint handler defers drawing to MyDoPaint, which copies the raytraced image into a
 * cached DIB sized to the client area. Closing the form stops raytracing.
 */
namespace FlamingoNXtNet
{
    using TallaVel;
    using MIROZO.Rhino;
    using MIROZO.UI;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using FlamingoNXtNet.UI;

    public class ExampleRenderForm : Form
    {
        public MArDoc m_ArDoc;
        public ExampleArView m_ArView;
        private IContainer components = null;
        /// <summary>
        /// Kept across paints and recreated only when the client size changes.
        /// </summary>
        private MRhinoDib m_PaintRhinoDib = new MRhinoDib();
        /// <summary>
        /// Holds the most recent notification passed to RaytraceNotify.
        /// </summary>
        private MArRaytraceNotify m_RaytraceNotify = new MArRaytraceNotify();

        public ExampleRenderForm()
        {
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            // The view is created before InitializeComponent, so it already exists when Load later
            // triggers StartRenderTest.
            this.m_ArDoc = Util.ActiveDoc(ref doc);
            this.m_ArView = new ExampleArView(this, this.m_ArDoc);
            this.InitializeComponent();
        }

        public static void DisplayExampleRenderForm()
        {
            // Shown modally with Rhino's main window as owner, so this call returns only after the
            // dialog closes.
            new ExampleRenderForm().ShowDialog(RhUtil.RhinoApp().MainWnd());
        }

        /// <summary>
        /// Runs on the UI thread. Returns 0 only for an abnormal-termination notification; null or
        /// any other action returns 1.
        /// </summary>
        private int MyRaytraceNotify(MArRaytraceNotify pNotify)
        {
            if (pNotify != null)
            {
                switch (pNotify.Action)
                {
                    case (int)MArRaytraceNotify.NotificationCode.kStart:
                        this.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Start rendering", 0xa1);
                        break;

                    case (int)MArRaytraceNotify.NotificationCode.kDone:
                        // Completion forces a repaint, and the repaint pulls the finished image
                        // through MyDoPaint.
                        this.Invalidate();
                        break;

                    case (int)MArRaytraceNotify.NotificationCode.kUpdate:
                        this.Text = string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Processing: pass={0} elapsed={1}", 0xa2), pNotify.Pass, pNotify.Elapsed);
                        break;

                    case (int)MArRaytraceNotify.NotificationCode.kAbnormalTerm:
                        return 0;
                }
            }
            return 1;
        }

        public int RaytraceNotify(MArRaytraceNotify pNotify)
        {
            int rc = 1;
            this.m_RaytraceNotify = pNotify;
            // From a non-UI thread, the handler is queued with BeginInvoke and not awaited, so its
            // result is discarded and 1 is returned. On the UI thread it runs directly and its own
            // result is returned.
            if (this.InvokeRequired)
            {
                DoRaytraceNotify method = new DoRaytraceNotify(MyRaytraceNotify);
                this.BeginInvoke(method, new object[] { this.m_RaytraceNotify });
            }
            else
            {
                rc = this.MyRaytraceNotify(pNotify);
            }
            return rc;
        }

        private void ExampleRenderForm_Paint(object sender, PaintEventArgs e)
        {
            // Drawing is posted to run after this handler returns, and MyDoPaint draws with its
            // own Graphics from CreateGraphics rather than with the event's.
            DoPaintDelegate method = new DoPaintDelegate(MyDoPaint);
            base.BeginInvoke(method);
        }

        private void MyDoPaint()
        {
            Graphics g = base.CreateGraphics();
            if (g != null)
            {
                Rectangle rect = this.ClientRectangle;
                bool bShowGray = true;
                if (this.m_ArView != null)
                {
                    // A DIB whose size no longer matches the client rectangle is destroyed, so the
                    // next check recreates it at the new size, for example after a resize from
                    // 540x375.
                    if (m_PaintRhinoDib.SizeBits() > 0)
                    {
                        if ((rect.Width != this.m_PaintRhinoDib.Width()) || (rect.Height != this.m_PaintRhinoDib.Height()))
                        {
                            this.m_PaintRhinoDib.DestroyDib();
                        }
                    }
                    if (this.m_PaintRhinoDib.SizeBits() < 1)
                    {
                        this.m_PaintRhinoDib.CreateDib(rect.Width, rect.Height, 0x18, false);
                    }
                    if (this.m_PaintRhinoDib.SizeBits() > 0)
                    {
                        // The image is drawn only when the view reports success. A false return, a
                        // failed DIB creation or a null view leaves the area cleared to gray.
                        bShowGray = !this.m_ArView.DisplayRaytracingInDibSection(this.m_PaintRhinoDib.Bitmap(), this.m_PaintRhinoDib.FindDIBBits(), m_PaintRhinoDib.Width(), m_PaintRhinoDib.Height(), m_PaintRhinoDib.ScanWidth(), 0x18);
                        if (!bShowGray)
                        {
                            this.m_PaintRhinoDib.Draw(g, rect);
                        }
                    }
                }
                if (bShowGray)
                {
                    g.Clear(Color.Gray);
                }
                // Disposed here because this Graphics came from CreateGraphics, not from the Paint
                // event.
                g.Dispose();
            }
        }

        private void LoadTestGeometry()
        {
            this.m_ArDoc.RemoveAllGeometry();
            MArMaterial pMaterial = new MArMaterial();
            pMaterial.HighlightIntensity = 0.1f;
            int materialIndex = this.m_ArDoc.NewMaterial(pMaterial);
            // Eight corners of a cube with edge 1.5 centered on the origin; its 24 floats give
            // vertices.Length / 3 = 8 vertices.
            float[,] vertices = new float[,] { 
                { -0.75f, -0.75f, -0.75f }, { 0.75f, -0.75f, -0.75f }, { 0.75f, 0.75f, -0.75f }, { -0.75f, 0.75f, -0.75f }, { -0.75f, -0.75f, 0.75f }, { 0.75f, -0.75f, 0.75f }, { 0.75f, 0.75f, 0.75f }, { -0.75f, 0.75f, 0.75f }
             };
            // Twelve triangles, two per side, each wound so its right-hand normal points outward.
            // For example, {0,1,5} runs (-0.75,-0.75,-0.75), (0.75,-0.75,-0.75),
            // (0.75,-0.75,0.75), which gives a normal along -y on the y = -0.75 side.
            int[,] faces = new int[,] { 
                { 0, 1, 5 }, { 0, 5, 4 }, { 1, 2, 6 }, { 1, 6, 5 }, { 2, 3, 7 }, { 2, 7, 6 }, { 3, 0, 4 }, { 3, 4, 7 }, { 2, 1, 0 }, { 3, 2, 0 }, 
                { 4, 5, 6 }, { 4, 6, 7 }
             };
            MArMesh newMesh = this.m_ArDoc.NewMesh();
            // Begin gets the vertex count up front. Vertices are then added by index 0 to 7, faces
            // refer to those indices, and End closes the mesh.
            newMesh.Begin(vertices.Length / 3, false, false, 0);
            newMesh.SetMaterial(materialIndex, null);
            for (int i = 0; i < (vertices.Length / 3); i++)
            {
                ArNxt3fPoint pVertex = new ArNxt3fPoint(vertices[i, 0], vertices[i, 1], vertices[i, 2]);
                newMesh.AddVertex(i, ref pVertex, null, null, null, null);
            }
            // 36 ints over 3 per face give 12 faces.
            for (int j = 0; j < (faces.Length / 3); j++)
            {
                ArNxt3i pFace = new ArNxt3i(faces[j, 0], faces[j, 1], faces[j, 2]);
                newMesh.AddFace(ref pFace);
            }
            newMesh.End();
        }

        public void StartRenderTest()
        {
            if (this.m_ArView != null)
            {
                this.LoadTestGeometry();
                this.m_ArDoc.Prep();
                this.m_ArDoc.SunOn = true;
                this.m_ArDoc.SkyOn = true;
                this.m_ArDoc.SkyVisibilityOn = true;
                this.m_ArDoc.SkyReflectedOn = true;
                this.m_ArDoc.LuminairesOn = false;
                this.m_ArDoc.IndirectLightingOn = 1;
                this.m_ArDoc.AmbientType = 1;
                // 256 by 256 is passed by reference, so Resolution can write back different
                // values.
                int width = 0x100;
                int height = 0x100;
                this.m_ArView.Resolution(ref width, ref height);
                ArNxt3fPoint pCameraLocation = new ArNxt3fPoint(4.107f, -2.8223f, 1.7979f);
                ArNxt3fVector pCameraDirection = new ArNxt3fVector(0f, 0f, 0f);
                float distance = 0f;
                // The direction is the unit vector from the camera toward the origin, where the
                // cube sits. The distance is about 5.298, giving roughly (-0.775, 0.533, -0.339).
                distance = (float) Math.Sqrt((double) (((pCameraLocation.m_x * pCameraLocation.m_x) + (pCameraLocation.m_y * pCameraLocation.m_y)) + (pCameraLocation.m_z * pCameraLocation.m_z)));
                pCameraDirection.m_x = -pCameraLocation.m_x / distance;
                pCameraDirection.m_y = -pCameraLocation.m_y / distance;
                pCameraDirection.m_z = -pCameraLocation.m_z / distance;
                ArNxt3fVector pCameraUp = new ArNxt3fVector(0f, 0f, 1f);
                // Up is +z, and the last argument is 2·atan(0.2618), about 0.512.
                this.m_ArView.SetPerspectiveCamera(pCameraLocation, pCameraDirection, pCameraUp, (float) (2.0 * Math.Atan(0.26179917653401688)));
                this.m_ArDoc.LoadAllMaterials();
                this.m_ArDoc.Sun.Init();
                this.m_ArView.StartRaytracing(false);
            }
        }

        private void ExampleRenderForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the raytrace that Load started once the dialog is closing.
            this.m_ArView.StopRaytracing();
        }

        private void ExampleRenderForm_Load(object sender, EventArgs e)
        {
            this.StartRenderTest();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, then the base form is
            // disposed.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires Load to start the render, Paint to the deferred drawing, and FormClosing to stop
        /// raytracing.
        /// </summary>
        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(540, 375);
            base.Margin = new Padding(2);
            base.Name = "ExampleRenderForm";
            this.Text = "ExampleRenderForm";
            base.Load += new EventHandler(this.ExampleRenderForm_Load);
            base.Paint += new PaintEventHandler(this.ExampleRenderForm_Paint);
            base.FormClosing += new FormClosingEventHandler(this.ExampleRenderForm_FormClosing);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Signature used with BeginInvoke to post MyDoPaint.
        /// </summary>
        private delegate void DoPaintDelegate();

        /// <summary>
        /// Signature used with BeginInvoke to post MyRaytraceNotify with the stored notification.
        /// </summary>
        private delegate int DoRaytraceNotify(MArRaytraceNotify pNotify);
    }
}
