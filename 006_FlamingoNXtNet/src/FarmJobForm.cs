/*
 * Defines an empty form whose constructor does nothing and adds no controls.
 */
using System.Windows.Forms;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using FlamingoNXtNet.UI;
using FlamingoNXtNet.FlShell;

namespace FlamingoNXtNet
{
    public class FarmJobForm : Form
    {
        public FarmJobForm()
        {
        }
    }
}
