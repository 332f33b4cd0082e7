/*
 * Declares a Rhino 6 license helper whose one method ignores its plug-in, mask, build type and
 * validator and always returns false.
 */
using System.Security;
using Rhino.PlugIns;
using Rhino;
using Microsoft.Win32;
using System.Windows.Forms;


namespace Flamingo.InteropWrappers.Rhino6SDK
{
	static class LicenseHelpers
	{

		public static bool Rhino6GetLicense(PlugIn plugin, string mask, LicenseBuildType buildType, ValidateProductKeyDelegate validator)
		{
			return false;
		}
	}
}
