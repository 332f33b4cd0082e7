/*
 * Declares a Windows Forms form with an empty constructor, adding no controls.
 */
namespace FlamingoNXtNet
{
    public class PostProcessGlareProperties : System.Windows.Forms.Form
    {
        public PostProcessGlareProperties()
        {
        }
    }
}
