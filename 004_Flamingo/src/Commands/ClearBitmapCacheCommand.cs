/*
 * Rebuilds the Flamingo bitmap cache and reports it. The localized message always goes to the
 * command line. A message box titled with the command's local name is added only for interactive
 * runs, so scripted runs show no dialog.
 */
using Rhino;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.Commands
{
    [System.Runtime.InteropServices.Guid("e030703f-0c0e-4941-8cd6-0525f11d1aa5")]
    public class ClearBitmapCacheCommand : FlamingoCommand
    {
        public ClearBitmapCacheCommand()
            : base(true, true)
        {
            Instance = this;
        }

        public static ClearBitmapCacheCommand Instance { get; private set; }

        public override string EnglishName
        {
            get { return LOC.COMMANDNAME("FlamingoClearBitmapCache"); }
        }

        protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
        {
            Toolkit.RebuildBitmapCache();
            string text = Localization.LocalizeString("The Flamingo bitmap cached has been cleared.", this, 161);
            RhinoApp.WriteLine(text);
            if (mode == RunMode.Interactive)
            {
                UI.MessageBox.Show(text, LocalName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }

            return Result.Success;
        }
    }
}
