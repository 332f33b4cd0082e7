/*
 * Declares a Windows Forms user control whose empty constructor adds no child controls.
 */
namespace FlamingoNXtNet
{
    public class PostProcessUserControl : System.Windows.Forms.UserControl
    {
        public PostProcessUserControl()
        {
        }
    }
}
