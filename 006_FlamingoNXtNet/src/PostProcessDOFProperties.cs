/*
 * Declares a Windows Forms form whose empty constructor adds no controls or settings.
 */
namespace FlamingoNXtNet
{
    public class PostProcessDOFProperties : System.Windows.Forms.Form
    {
        public PostProcessDOFProperties()
        {
        }
    }
}
