/*
 * Declares an empty Windows Forms user control for the render display, with no behavior of its
 * own.
 */
using System.Windows.Forms;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using System.Management;

using FlamingoNXtNet;

namespace FlamingoNXtNet
{
  //////////////////////////////////////////////////////////////////////////
  //
  //  FlamingoNXtRenderDisplay
  //
  public class FlamingoNXtRenderDisplay : UserControl
  {
    public FlamingoNXtRenderDisplay()
    {
    }
  }
}
