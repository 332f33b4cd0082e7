/*
 * Dock bar whose two constructors set the same 300 by 800 initial floating size; the second also
 * passes an id, a name and a hosted control to the base.
 */
namespace FlamingoNXtNet
{
    using MIROZO.Rhino;
    using MIROZO.UI;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class FlamingoNXtDockBar : MRhinoUiDockBar
    {
        public FlamingoNXtDockBar()
        {
            base.SetInitialSizeFloating(new Size(300, 800));
        }

        public FlamingoNXtDockBar(Guid id, string name, Control control) : base(id, name, control)
        {
            base.SetInitialSizeFloating(new Size(300, 800));
        }

        public static Guid ID()
        {
            // Returns the same fixed identifier on every call.
            return new Guid("{CE44D763-111F-48fd-901B-0CEB3E7B5A7D}");
        }
    }
}
