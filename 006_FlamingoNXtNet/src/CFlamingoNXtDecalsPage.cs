/*
 * Wraps a decals user control as a Rhino object-properties page. The constructor creates the
 * control once and passes this page to it. Control-bar visibility, control setup and scripting are
 * all handed to that control. If the control is missing, visibility answers false and scripting
 * answers cancel.
 */
using System.Windows.Forms;

using MIROZO.Rhino;
using MIROZO.UI;

namespace FlamingoNXtNet
{
    public class CFlamingoNXtDecalsPage : MRhinoObjectPropertiesDialogPage
    {
        FlamingoNXtDecalsUserControl m_UserControl;

        public CFlamingoNXtDecalsPage()
        {
            m_UserControl = new FlamingoNXtDecalsUserControl(this);
        }

        public FlamingoNXtDecalsUserControl DecalsUserControl
        {
            get
            {
                return m_UserControl;
            }
        }

        public override string EnglishPageTitle()
        {
            return "Flamingo nXt Decals";
        }

        public override string LocalPageTitle()
        {
            // The English title, this page and the number 631 go to the localizer;
            // EnglishPageTitle returns the same English text.
            return FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo nXt Decals", this, 631);
        }

        public override bool AddPageToControlBar(IRhinoObject obj)
        {
            if (null == DecalsUserControl)
            {
                return false;
            }

            // The control alone decides whether this page is shown for the given object.
            return DecalsUserControl.AddPageToControlBar(obj);
        }

        public override void InitControls(IRhinoObject new_obj)
        {
            if (null != DecalsUserControl)
            {
                DecalsUserControl.InitControls(new_obj);
            }
        }

        public override IRhinoCommand.result RunScript(IRhinoObject[] objects)
        {
            if (null == DecalsUserControl)
            {
                return IRhinoCommand.result.cancel;
            }

            return DecalsUserControl.RunScript(objects);
        }

        /// <summary>
        /// Gives back the single control made in the constructor, so the host sees the same
        /// instance on every call.
        /// </summary>
        public override Control GetPageControl()
        {
            return DecalsUserControl;
        }
    }
}
