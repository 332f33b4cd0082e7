/*
 * Declares an empty WinForms user control that has only a default constructor.
 */
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    public class FlamingoNXtRenderDisplayAdjustImageCtrl : UserControl
    {
        public FlamingoNXtRenderDisplayAdjustImageCtrl() : base() { }
    }
}
