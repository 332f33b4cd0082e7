using MIROZO.Rhino;

namespace FlamingoNXtNet
{
    internal sealed class FlamingoNXtLicense
    {
        /// <summary>
        /// Always true, so any check against this property always passes.
        /// </summary>
        public static bool LicenseManagerInitialized
        {
            get
            {
                return true;
            }
        }
	}
}
