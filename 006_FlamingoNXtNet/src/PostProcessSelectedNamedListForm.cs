/*
 * Declares a Windows Forms form whose constructor does no setup beyond the base.
 */
namespace FlamingoNXtNet
{
    public class PostProcessSelectedNamedListForm : System.Windows.Forms.Form
    {
        public PostProcessSelectedNamedListForm()
        {
        }
    }
}
