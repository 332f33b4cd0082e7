/*
 * Wraps a light-properties user control as a Rhino object-properties page that reports itself as a
 * light page. The constructor creates the control once and passes this page to it. Visibility,
 * control setup and scripting calls go to that control. If the control is missing, visibility
 * answers false and scripting answers cancel.
 */
using System.Windows.Forms;

using MIROZO.Rhino;
using MIROZO.UI;

namespace FlamingoNXtNet
{
    public class CFlamingoNXtLightPropertiesPage : MRhinoObjectPropertiesDialogPage
    {
        FlamingoNXtLightPropertiesUserControl m_UserControl;

        public CFlamingoNXtLightPropertiesPage()
        {
            m_UserControl = new FlamingoNXtLightPropertiesUserControl(this);
        }

        public override string EnglishPageTitle()
        {
            return "Light";
        }

        public override string LocalPageTitle()
        {
            return FlamingoNXtNet.UI.Localization.LocalizeString("Light", this, 630);
        }

        /// <summary>
        /// Marks this as a light page type for the host; the decals and object pages in this
        /// document do not override this.
        /// </summary>
        public override page_type PageType()
        {
            return page_type.type_light;
        }

        public FlamingoNXtLightPropertiesUserControl FlamingoUserControl
        {
            get
            {
                return m_UserControl;
            }
        }

        public override bool AddPageToControlBar(IRhinoObject obj)
        {
            if (null == FlamingoUserControl)
            {
                return false;
            }

            // The control alone decides whether this page is shown for the given object.
            return FlamingoUserControl.AddPageToControlBar(obj);
        }

        public override void InitControls(IRhinoObject new_obj)
        {
            if (null != FlamingoUserControl)
            {
                FlamingoUserControl.InitControls(new_obj);
            }
        }

        public override IRhinoCommand.result RunScript(IRhinoObject[] objects)
        {
            if (null == FlamingoUserControl)
            {
                return IRhinoCommand.result.cancel;
            }

            // Returns cancel if the control is absent; otherwise the control's own result is
            // passed back unchanged.
            return FlamingoUserControl.RunScript(objects);
        }
        
        
        public override Control GetPageControl()
        {
            return FlamingoUserControl;
        }
    }
}
