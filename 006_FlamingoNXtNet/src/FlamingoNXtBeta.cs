using System;
using MIROZO.Rhino;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
	///<summary>
	/// Beta expiration checks.
	///</summary>
	internal sealed class FlamingoNXtBeta
	{
		//
		// Constructor
		public FlamingoNXtBeta()
		{
		}

        ///<summary>
        /// Convenience method that tests the expiration without notifying the user. 
        ///</summary>
        ///<returns>FlamingoNXt expiration status.</returns>
        public static bool BetaExpired()
		{
            DateTime dtimeCreated;
            FlamingoNXtBuild.GetCompileDate(out dtimeCreated);
            
            // A beta runs for 98 days from its compile date; a build from 1 March expires on 7
            // June.
            DateTime dtimeExpires = dtimeCreated.Add(System.TimeSpan.FromDays(98));

            // Prints the expiry date every time it runs, although the summary says it does not
            // notify the user.
            RhUtil.RhinoApp().Print(
                string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo nXt Beta will expire on {0} {1} {2}\n", 242), dtimeExpires.Day, Util.MonthToString(dtimeExpires.Month, true), dtimeExpires.Year)
            );

            // Still valid on the expiry day itself; expired only from the next day onward.
            return ( DateTime.Compare( DateTime.Today, dtimeExpires ) > 0 );
        }

        ///<summary>
        /// The message associated with the beta expiration.
        ///</summary>
        public static void BetaExpiredMessage()
        {
            MessageBox.Show(FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo beta has expired, a web page with update\ninfomation will display in a moment\n", 243),
                            FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo Command Error", 244),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
        }
    }
}
