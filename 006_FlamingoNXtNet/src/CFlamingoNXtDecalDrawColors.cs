/*
 * Reads three display colors from the running Rhino application's settings (active layer, tracking
 * and selected object) and exposes them read-only for drawing decal previews and control points.
 */
using MIROZO.Rhino;
using MIROZO.OpenNURBS;

namespace FlamingoNXtNet
{
    public class CFlamingoNXtDecalDrawColors 
    {
        #region private members
        // Color preview of the decal
        private OnColor m_crPreview = null;
        // Color preview of a "hot" control point
        private OnColor m_crHot = null;
        // Color seleted control point
        private OnColor m_crSelected = null;
        #endregion

        #region
        public CFlamingoNXtDecalDrawColors()
            : base()
        {
            // Colors are read once, at construction, so settings changed later are not seen by an
            // existing instance; each rotate getter builds its own instance.
            m_crPreview = RhUtil.RhinoApp().AppSettings().ActiveLayerColor();
            m_crHot = RhUtil.RhinoApp().AppSettings().TrackingColor();
            m_crSelected = RhUtil.RhinoApp().AppSettings().SelectedObjectColor();
        }
        #endregion

        #region public properties
        public OnColor crPreview
        {
            get
            {
                return m_crPreview;
            }
        }

        public OnColor crHot
        {
            get
            {
                return m_crHot;
            }
        }

        public OnColor crSelected
        {
            get
            {
                return m_crSelected;
            }
        }

        #endregion
    }
}
