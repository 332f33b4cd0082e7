/*
 * Declares a Windows Forms form; its constructor sets nothing, so base defaults apply.
 */
namespace FlamingoNXtNet
{
    public class PostProcessFogProperties : System.Windows.Forms.Form
    {
        public PostProcessFogProperties()
        {
        }
    }
}
