/*
 * Wraps a lazily created FlamingoLicenseManager. Initialize first authorizes, then acquires a
 * network license only on a network node; a standalone machine succeeds after authorization alone.
 */
using System.Windows.Forms;
using System.Security.Cryptography;


namespace FlamingoNXtNet
{
    public class TestLicenseManager
    {
        private FlamingoLicenseManager m_LicenseManager;

        public bool Initialize()
        {
            if (!LicenseManager.AuthorizeEx()) return false;
            return (LicenseManager.IsNetworkNodeEx) ? LicenseManager.GetNetworkLicenseEx() : true;

        }

        /// <summary>
        /// Created on first access and reused afterward.
        /// </summary>
        public FlamingoLicenseManager LicenseManager
        {
            get
            {
                if (null == m_LicenseManager)
                {
                    m_LicenseManager = new FlamingoLicenseManager();
                }
                return m_LicenseManager;
            }
        }
    }
}
