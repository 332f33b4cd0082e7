/*
 * Declares a Windows Forms form; its constructor leaves all base defaults in place.
 */
namespace FlamingoNXtNet
{
    public class PostProcessWiresAndTextProperties : System.Windows.Forms.Form
    {
        public PostProcessWiresAndTextProperties()
        {
        }
    }
}
