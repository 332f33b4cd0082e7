/*
 * Declares a Windows Forms form; the empty constructor creates no child controls.
 */
namespace FlamingoNXtNet
{
    public class PostProcessListNameForm : System.Windows.Forms.Form
    {
        public PostProcessListNameForm()
        {
        }
    }
}
