/*
 * Declares a Windows Forms form whose constructor leaves every base default unchanged.
 */
namespace FlamingoNXtNet
{
    public class PostProcessGlowProperties : System.Windows.Forms.Form
    {
        public PostProcessGlowProperties()
        {
        }
    }
}
