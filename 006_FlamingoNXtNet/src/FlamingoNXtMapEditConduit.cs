using System;
using System.Linq;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using TallaVel;


namespace FlamingoNXtNet
{
    /// <summary>
    /// Overlay preview of a mapping: surface, axis sprite, control points and the hot point.
    /// Subclasses supply the surface shapes and extra hot point geometry.
    /// </summary>
    public abstract class FlamingoNXtMapEditConduit : MRhinoDisplayConduit
    {
        protected FlamingoNXtMapEditData m_Data;

        // when true draw transparent shaded composite of planar axes and center cp
        public bool m_bDrawSurface = true;
        public bool m_bDrawAxisSprite = true;
        public bool m_bDrawAxisSpriteShaded = true;
        public bool m_bDrawHotGeometry = true;
        public bool m_bDrawCPs = true;

        protected int m_iDrawCP = -1;

        protected FlamingoNXtAxisSprite m_AxisSprite = new FlamingoNXtAxisSprite();

        // constructor for conduit
        public FlamingoNXtMapEditConduit(ref FlamingoNXtMapEditData data) : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY), false)
        {
            // Holds the reference it is given, so Transform changes that data object itself.
            m_Data = data;

            if (m_Data == null || !m_Data.IsValid())
            {
                throw new Exception(UI.Localization.LocalizeString("Can not draw map without edit points", 363));
            }

            // The sprite is initialised from the point positions at construction and afterwards
            // only follows Transform. It does not reread the point array.
            if (m_AxisSprite != null)
            {
                m_AxisSprite.Initialize(m_Data.m_PointArray[m_Data.OriginPointArrayIndex],
                                         m_Data.m_PointArray[m_Data.XAxisPointArrayIndex],
                                         m_Data.m_PointArray[m_Data.YAxisPointArrayIndex],
                                         m_Data.m_PointArray[m_Data.ZAxisPointArrayIndex]);
            }
        }

        public void Transform(OnXform X)
        {
            if (X != null && X.IsValid())
            {
                // The sprite, the data and the subclass hook all receive the same transform, so
                // the drawn pieces stay in step.
                if (m_AxisSprite != null) { m_AxisSprite.Transform(X); }
                m_Data.Transform(X);
                OnTransform(X);
            }
        }


        // MRhinoDisplayConduit calls ExecConduit a virtual function to do its work
        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
        {
            if (MSupportChannels.SC_DRAWOVERLAY == channel)
            {
                DoDrawOverlay(ref pipeline);
            }
            // Always returns true, so drawing on other channels carries on.
            return true;
        }

        protected virtual void OnTransform(OnXform X) { }

        // call to draw
        protected void DoDrawOverlay(ref MRhinoDisplayPipeline pipeline)
        {
            // draw surface
            if (m_bDrawSurface)
            {
                DrawSurface(ref pipeline, RhUtil.RhinoApp().AppSettings().ActiveLayerColor());
            }

            // draw render sprite
            if (m_bDrawAxisSprite && m_AxisSprite != null)
            {
                m_AxisSprite.Draw(ref pipeline, m_bDrawAxisSpriteShaded);
            }

            // draw fixed control point on main map
            if (m_bDrawCPs)
            {
                DrawCPs(ref pipeline);
            }

            // draw hot control point move location
            // and draw the draggable cp
            if (m_iDrawCP >= 0)
            {
                DrawHotCP(ref pipeline, DrawCP);
            }
        }

        public int DrawCP
        {
            get { return m_iDrawCP; }
            set { m_iDrawCP = value; }
        }
        protected void DrawCPs(ref MRhinoDisplayPipeline pipeline)
        {
            if (m_Data != null && m_Data.m_PointArray.Count() > 0)
            {
                foreach (On3dPoint pt in m_Data.m_PointArray)
                {
                    pipeline.DrawPoint(pt);
                }
            }
        }

        protected void DrawHotCP(ref MRhinoDisplayPipeline pipeline, int iCP)
        {
            // Only the upper bound is checked here, so callers must pass a non-negative index.
            if (m_Data != null && m_Data.IsValid() && iCP < m_Data.m_PointArray.Count())
            {
                On3dPoint point = new On3dPoint((On3dPoint)m_Data.m_PointArray[iCP]);

                // draw the active point
                MRhinoViewport rhinoViewport = pipeline.GetRhinoVP();
                if (rhinoViewport != null) { rhinoViewport.DrawActivePoint(point); }

                if (m_bDrawHotGeometry)
                {
                    On3dVector vP = point - (On3dPoint)m_Data.m_PointArray[m_Data.CenterPointArrayIndex];
                    vP.Unitize();

                    OnColor cColor = RhUtil.RhinoApp().AppSettings().TrackingColor();
                    pipeline.PushObjectColor((uint)cColor);

                    // The axis circles are chosen by DrawCP, while the point is drawn from iCP.
                    // DoDrawOverlay passes the same value for both.
                    if (DrawCP == m_Data.XAxisPointArrayIndex)
                    {
                        pipeline.GetRhinoVP().DrawCircle(m_Data.XCircle);
                    }
                    else if (DrawCP == m_Data.YAxisPointArrayIndex)
                    {
                        pipeline.GetRhinoVP().DrawCircle(m_Data.YCircle);
                    }
                    else if (DrawCP == m_Data.ZAxisPointArrayIndex)
                    {
                        pipeline.GetRhinoVP().DrawCircle(m_Data.ZCircle);
                    }
                    else
                    {
                        OnDrawHotCP(ref pipeline, iCP, point, cColor);
                    }

                    pipeline.PopObjectColor();
                }
            }
        }

        // Draw Rectangle
        protected void DrawSurface(ref MRhinoDisplayPipeline pl, OnColor color)
        {
            if (m_Data != null && m_Data.IsValid())
            {
                // The color push is paired with the pop below so it does not leak into later
                // drawing.
                pl.PushObjectColor((uint)color);

                if (m_Data.m_bDrawAlternate)
                {
                    DrawAlternateSurface(ref pl);
                }
                else
                {
                    DrawMainSurface(ref pl);
                }

                pl.PopObjectColor();
            }
        }

        // this is not a virtual function but it is the same on all edit types so they can all use this function
        // Draw Outside 3D Arrows Down to All 6 Wire Points
        // (m_dWidth, 0, m_dHeight),(0,0,m_dHeight),(0,m_dHeight,m_dHeight),(-m_dWidth, 0, m_dHeight),(0,-m_dHeight,m_dHeight),(0,0,0)
        public void DrawMoveArrows(ref MRhinoDisplayPipeline pipeline, On3dPoint point, OnColor color)
        {
            // Arrows go along both directions of each map axis from the given point, six in all.
            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, m_Data.m_X, color);  // right
            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, -m_Data.m_Y, color); // left
            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, m_Data.m_Y, color);  // up
            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, -m_Data.m_X, color); // down
            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, m_Data.m_Z, color);  // front
            FlamingoNXtDraw.DrawStretchArrow(ref pipeline, point, -m_Data.m_Z, color); // back
        }

        // If you have special dynamic drawing to do then override this
        // For One and Two area maps we do not have dynamic arrows (under HotControlPoint)
        // For Three, Four and Eight area map we have special dynamic arrows to match map frames
        protected abstract void OnDrawHotCP(ref MRhinoDisplayPipeline pipeline, int iCP, On3dPoint point, OnColor color);

        // overriding pipeline should set frame information before calling DrawMainSurface
        protected abstract void DrawMainSurface(ref MRhinoDisplayPipeline pl);

        // overriding pipeline should set frame information before calling DrawAlternateSurface
        protected abstract void DrawAlternateSurface(ref MRhinoDisplayPipeline pl);
    }
}
