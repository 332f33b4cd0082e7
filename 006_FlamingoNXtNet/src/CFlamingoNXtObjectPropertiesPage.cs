/*
 * Wraps the general object-properties user control as a Rhino object-properties page. The
 * constructor creates the control once and passes this page to it. Visibility, control setup and
 * scripting calls go to that control. If the control is missing, visibility answers false and
 * scripting answers cancel.
 */
using System.Windows.Forms;

using MIROZO.Rhino;
using MIROZO.UI;

namespace FlamingoNXtNet
{
    public class CFlamingoNXtObjectPropertiesPage : MRhinoObjectPropertiesDialogPage
    {
        FlamingoNXtObjectPropertiesUserControl m_UserControl;

        public CFlamingoNXtObjectPropertiesPage()
        {
            m_UserControl = new FlamingoNXtObjectPropertiesUserControl(this);
        }

        public override string EnglishPageTitle()
        {
            return "Flamingo nXt";
        }

        public override string LocalPageTitle()
        {
            // The English title, this page and the number 629 go to the localizer;
            // EnglishPageTitle returns the same English text.
            return FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo nXt", this, 629);
        }

        public FlamingoNXtObjectPropertiesUserControl FlamingoUserControl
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

            return FlamingoUserControl.RunScript(objects);
        }
        
        
        public override Control GetPageControl()
        {
            // Gives back the single control made in the constructor, so the host sees the same
            // instance on every call.
            return FlamingoUserControl;
        }

        
    }
}
