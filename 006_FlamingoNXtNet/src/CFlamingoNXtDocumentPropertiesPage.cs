using System.Windows.Forms;

using MIROZO.Rhino;
using MIROZO.UI;

namespace FlamingoNXtNet
{
    // Document properties for @flamingo
    public class CFlamingoNXtDocumentPropertiesPage : MRhinoOptionsDialogPage
    {
        /// <summary>
        /// Created once in the constructor and never reassigned, so the forwarding members below
        /// never see null.
        /// </summary>
        FlamingoNXtDocumentPropertiesUserControl m_UserControl;

        /// <summary>
        /// These properties forward to the user control, which holds the document and the parent
        /// window.
        /// </summary>
        public MRhinoDoc RhinoDoc { get { return m_UserControl.RhinoDoc; } }
        
        public IWin32Window RhinoHWndParent { get { return m_UserControl.RhinoHWndParent;} }
        
        public CFlamingoNXtDocumentPropertiesPage(MRhinoDoc doc, IWin32Window hwndParent)
        {
            m_UserControl = new FlamingoNXtDocumentPropertiesUserControl(this, doc, hwndParent);
        }

        public override string EnglishPageTitle()
        {
            return "Flamingo nXt";
        }

        public override string LocalPageTitle()
        {
            return FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo nXt", this, 627);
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
            // The returned value must be one of the PAGE_ codes. All the page logic lives in the
            // user control.
            return DocumentPropertiesUserControl.OnApply();
        }

        ///<summary>
        ///Called by the property sheet when the user chooses cancel.
        ///</summary>
        protected override void OnCancel()
        {
            DocumentPropertiesUserControl.OnCancel();
        }

        ///<summary>
        ///Invoked by the control's host to restore the default settings.
        ///</summary>
        protected override void OnDefaults()
        {
            DocumentPropertiesUserControl.OnDefaults();
        }

        /// <summary>
        /// Script mode has nothing to set on this page and always reports success.
        /// </summary>
        public override IRhinoCommand.result RunScript(MRhinoDoc rhino_doc)
        {
            return IRhinoCommand.result.success;
        }

        public FlamingoNXtDocumentPropertiesUserControl DocumentPropertiesUserControl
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
            // This is the same control instance the constructor made, so settings survive between
            // tab switches.
            return DocumentPropertiesUserControl;
        }
    }
}
