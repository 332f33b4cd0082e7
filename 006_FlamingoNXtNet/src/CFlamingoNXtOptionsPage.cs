using System.Windows.Forms;

using MIROZO.Rhino;
using MIROZO.UI;

namespace FlamingoNXtNet
{
    /// <summary>
    /// An options dialog page that only wraps FlamingoNXtOptionsUserControl. All behaviour is
    /// delegated to it.
    /// </summary>
    public class CFlamingoNXtOptionsPage : MRhinoOptionsDialogPage
    {
        FlamingoNXtOptionsUserControl m_UserControl;

        public IWin32Window RhinoHWndParent { get { return m_UserControl.RhinoHWndParent;} }
        
        public CFlamingoNXtOptionsPage(IWin32Window hwndParent)
        {
            // The page passes itself in so the control can call back into its host.
            m_UserControl = new FlamingoNXtOptionsUserControl(this, hwndParent);
        }
        
        public override string EnglishPageTitle()
        {
            return "Flamingo nXt";
        }

        public override string LocalPageTitle()
        {
            return FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo nXt", this, 628);
        }

        ///<summary>
        ///Called by the property sheet when the user chooses OK.
        ///</summary>
        ///<returns>Sheet result value. Must be one of the 
        ///IRhinoOptionDialogPage.PAGE_... literals such as IRhinoOptionDialogPage.PAGE_UPDATE_VIEW.
        ///IRhinoOptionDialogPage.PAGE_OK will close and dismiss the options dialog.
        /// If you need to indicate that your data was corrupt and you want the dialog not to exit,
        /// you should return IRhinoOptionsDialogPage.PAGE_UPDATE_VIEW
        ///</returns>
        protected override int OnApply()
        {
            // Whatever the control returns decides whether the options dialog closes.
            return OptionsUserControl.OnApply();
        }

        ///<summary>
        ///Called by the property sheet when the user chooses cancel.
        ///</summary>
        protected override void OnCancel()
        {
            OptionsUserControl.OnCancel();
        }

        ///<summary>
        ///Invoked by the control's host to restore the default settings.
        ///</summary>
        protected override void OnDefaults()
        {
            OptionsUserControl.OnDefaults();
        }

        /// <summary>
        /// Script mode has no options to set here and always reports success.
        /// </summary>
        public override IRhinoCommand.result RunScript(MRhinoDoc rhino_doc)
        {
            return IRhinoCommand.result.success;
        }

        public FlamingoNXtOptionsUserControl OptionsUserControl
        {
            get
            {
                return m_UserControl;
            }
        }

        ///<summary>
        ///A Control is a child window of Rhino drawn within a tab in the StandardDialog framework.
        ///If you provide a valid Windows/.NET control here, it wil be automatically sized and given the Win32 message processors of Rhino.
        /// For .NET controls, you can handle the new InitDialog event and gain access to the RhUtil.RhinoOleMessagePreFilter to do things such as call the script editor.
        /// Note that you should not provide a dialog with buttons for OK and Cancel just call the DialogControl.OnApply and DialogControl.OnCancel callbacks from your dialog manually.
        ///</summary>
        ///<returns></returns>
        public override Control GetPageControl()
        {
            // Returns the instance built in the constructor and does not create a new one.
            return OptionsUserControl;
        }

        
    }
}
