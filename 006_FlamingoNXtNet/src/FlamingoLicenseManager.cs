/*
 * Specializes the license client for one product and its version 3.0 release keys. AuthorizeEx is
 * the start-up path. It enables communications quietly and points MirozoLicense at a key file
 * beside the executing assembly. It accepts a network-node license as it is; any other license
 * needs a valid version 3.0 key, with a CD-key dialog as the fallback, and that dialog can also
 * ask the license manager for a network license. GetNetworkLicenseEx, CheckOutLicenseEx and
 * CheckInLicenseEx act on the node type stored in MirozoLicense, and the check-in and check-out
 * paths write it back to the key file. The getter methods read key details only when OkayToGet
 * holds.
 */
using System;
using System.Windows.Forms;

using MIROZO.Rhino;
using Rhino.License;

namespace FlamingoNXtNet
{
    public class FlamingoLicenseManager : CRhinoLicenseManagerClient
    {
        protected bool m_check_reg_for_node_status = true;
        protected bool m_network_node = false;
        /// <summary>
        /// Cache for KeyFileName; it stays empty until the path is first computed.
        /// </summary>
        protected string m_key_file_name = String.Empty;
        /// <summary>
        /// Returned by GetKeyString, which treats an empty value as failure.
        /// </summary>
        protected string m_key_string = String.Empty;
        /// <summary>
        /// Remembers a granted network license, so GetNetworkLicenseEx asks the manager only while
        /// it is false.
        /// </summary>
        protected bool m_has_a_node_license = false;

        /// <summary>
        /// Used by the base RequestLicenseFromZoo to build the request string.
        /// </summary>
        public override string ProductName
        {
            get { return "flamingo"; }
        }

        public override string ProductVersion
        {
            get { return "3.0"; }
        }

        /// <summary>
        /// False makes every request ask for a release license rather than a beta license.
        /// </summary>
        public override bool RequestBetaKey
        {
            get { return false; }
        }

        /// <summary>
        /// A modal stop box naming the other user and computer, with a one-second 300 Hz beep
        /// before and after it.
        /// </summary>
        public override void OnDuplicateLicenseFound(string sLicense, string sComputer, string sUser)
        {
            Console.Beep(300, 1000);
            MessageBox.Show(RhUtil.RhinoApp().MainWnd(),
                String.Format(UI.Localization.LocalizeString("This license is in use by {0} on computer named {1}", 1009),
                sUser,
                sComputer),
                UI.Localization.LocalizeString("Flamingo nXt license conflict", 1010),
                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            Console.Beep(300, 1000);
        }

        protected override string ErrorMessageAppTitle
        {
            get { return UI.Localization.LocalizeString("Flamingo License Manager", 1011); }
        }

        /// <summary>
        /// Runs quietly, so a failed window creation shows no base dialog; AuthorizeEx shows its
        /// own message instead.
        /// </summary>
        public bool EnableLicenseChecking()
        {
            return EstablishCommunications(true);
        }

        /// <summary>
        /// Gate for the key getters: the license must be valid and its key initialized. Otherwise
        /// the getters return empty, false or -1.
        /// </summary>
        protected bool OkayToGet { get { return MirozoLicense.IsValid(true) && 
      Key.IsInitialized(); } }

        /// <summary>
        /// Needs both an initialized key and a non-empty key string; on failure key is set to
        /// empty.
        /// </summary>
        public bool GetKeyString(ref string key)
        {
            bool rc = Key.IsInitialized() && !String.IsNullOrEmpty(m_key_string);
            key = rc ? m_key_string : String.Empty;
            return rc;
        }

        /// <summary>
        /// sOut is empty whenever false is returned; on success it holds the key's serial number.
        /// </summary>
        public bool GetProductIDString(out string sOut)
        {
            sOut = String.Empty;
            if (!OkayToGet)
                return false;
            string sTemp = string.Empty;
            if (!Key.GetSerialNumber(ref sTemp))
                return false;
            sOut = sTemp;
            return true;
        }

        public bool GetProductTitleString(out string sOut)
        {
            sOut = string.Empty;
            if (!OkayToGet)
                return false;
            string sTemp = string.Empty;
            if (!Key.GetLanguageName(ref sTemp))
                return false;
            sOut = sTemp;
            return true;
        }

        /// <summary>
        /// Same pattern as the other getters, but sOut is passed by ref and is overwritten with
        /// empty even on failure.
        /// </summary>
        public bool GetLanguageString(ref string sOut)
        {
            sOut = string.Empty;
            if (!OkayToGet)
                return false;
            string sTemp = string.Empty;
            if (!Key.GetLanguageName(ref sTemp))
                return false;
            sOut = sTemp;
            return true;
        }

        /// <summary>
        /// Returns the name of the key's installation type, under the same gate.
        /// </summary>
        public bool GetInstallationTypeString(out string sOut)
        {
            sOut = string.Empty;
            if (!OkayToGet)
                return false;
            string sTemp = string.Empty;
            if (!Key.GetInstallationTypeName(ref sTemp))
                return false;
            sOut = sTemp;
            return true;
        }

        /// <summary>
        /// Returns the major or minor part as an int, or -1 when the gate fails or the key cannot
        /// supply the part. Every ushort fits in an int, so a real version is never negative.
        /// </summary>
        public int GetVersion(bool major)
        {
            if (OkayToGet)
            {
                ushort u = 0;
                if (major && Key.GetMajorVersion(ref u))
                    return u;
                if (!major && Key.GetMinorVersion(ref u))
                    return u;
            }
            return -1;
        }

        /// <summary>
        /// True only for the four listed installation types; for these, check-in and check-out both
        /// succeed without contacting the manager.
        /// </summary>
        public bool DuplicateLicenseOkay()
        {
            if (OkayToGet)
            {
                MMirozoCdKey3.InstallationType iType = new MMirozoCdKey3.InstallationType();
                if (Key.GetInstallationTypeNumber(ref iType))
                {
                    switch (iType)
                    {
                        case MMirozoCdKey3.InstallationType.NFRNet:
                        case MMirozoCdKey3.InstallationType.EducationNonCollege:
                        case MMirozoCdKey3.InstallationType.NonCommercialAcademic:
                        case MMirozoCdKey3.InstallationType.StudentLabNet:
                            return true;
                    }
                }
            }
            return false;
        }

        public bool SetWorkgroupNode(bool bValue)
        {
            return true;
        }

        /// <summary>
        /// Computed once and cached: the directory of the executing assembly, a trailing separator
        /// added if it is missing, then the fixed key file name. Example: C:\Plugins gains a
        /// backslash before the file name.
        /// </summary>
        private String KeyFileName
        {
            get
            {
                if (!String.IsNullOrEmpty(m_key_file_name))
                    return m_key_file_name;

                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                if (null != assembly)
                {
                    string sPath = System.IO.Path.GetDirectoryName(assembly.Location);
                    string sSlash = new String(System.IO.Path.DirectorySeparatorChar, 1);
                    if (!sPath.EndsWith(sSlash))
                        sPath += sSlash;
                    m_key_file_name = sPath + "Flamingo.key";
                }
                return m_key_file_name;
            }
        }

        /// <summary>
        /// Returns true when the product may run.
        /// </summary>
        public bool AuthorizeEx()
        {
            bool bContactedZoo = EnableLicenseChecking();
            // Nothing else can be checked without the manager, so the user is told and
            // authorization fails.
            if (!bContactedZoo)
            {
                ZooNoMailslotMsg();
                return false;
            }

            string sKeyFile = KeyFileName;
            if (String.IsNullOrEmpty(sKeyFile))
            {
                return false;
            }
            // Set before ReadFromFile so that the read uses the computed path.
            MirozoLicense.SetLicenseFilePath(sKeyFile);

            if (MirozoLicense.ReadFromFile())
            {
                // nt starts as stand-alone, so the test matches only if GetNodeType sets network
                // node. Such a key file is accepted without its key being validated.
                MMirozoLicense.NodeType nt = MMirozoLicense.NodeType.node_stand_alone;
                MirozoLicense.GetNodeType(ref nt);
                if (nt == MMirozoLicense.NodeType.node_network_node)
                    return true;
            }
            else
            {
                // No readable key file, but the license object already reports a network node, so
                // a network-node license is installed at the key file path and accepted.
                if (IsNetworkNodeEx)
                {
                    MirozoLicense.SetCDKey("NETWORK_NODE_CD_KEY_PLACEHOLDER");
                    MirozoLicense.InstallNewLicense(MMirozoLicense.NodeType.node_network_node, "", 5, true);
                    return true;
                }
            }

            // The stored key must be valid for MirozoLicense and must also be a Flamingo 3.0 key that
            // passes IsValidFlamingo3Key. Otherwise the user gets the key dialog, and cancelling
            // it fails authorisation.
            if (!MirozoLicense.IsValid(true) || !IsValidFlamingo3Key(this.MirozoLicense.m_key))
            {
                // CdKeyDialogEx returns false when the user cancels or all of its rounds fail.
                if (!CdKeyDialogEx())
                    return false;
            }

            // The license is handed to the manager as a transport string only when DoNetworkCheck
            // allows it. A failed format leaves the manager's transport as it was.
            if (DoNetworkCheck())
            {
                string sTransport = String.Empty;
                if (MirozoLicense.GetTransportFormat(ref sTransport))
                {
                    LicenseInterface.Transport = sTransport;
                }
            }
            return true;
        }

        /// <summary>
        /// Acts only when the manager is initialized and the license is a network node: an empty
        /// transport is written to the manager. Exceptions are printed, not thrown.
        /// </summary>
        public void ReleaseNetworkLicense()
        {
            try
            {
                if (IsLicenseManagerInitialized && IsNetworkNodeEx)
                {
                    LicenseInterface.Transport = "";
                    m_has_a_node_license = String.IsNullOrEmpty(LicenseInterface.Transport) ? true : false;
                }
            }
            catch (Exception e)
            {
                Util.PrintExceptionMessage(e);
            }
        }

        /// <summary>
        /// Returns false at once for any node type other than network node, and true at once while
        /// m_has_a_node_license is set.
        /// </summary>
        public bool GetNetworkLicenseEx()
        {
            try
            {
                MMirozoLicense.NodeType eNT = MMirozoLicense.NodeType.node_stand_alone;
                MirozoLicense.GetNodeType(ref eNT);
                if (eNT != MMirozoLicense.NodeType.node_network_node)
                    return false;

                if (m_has_a_node_license)
                    return true;

                m_has_a_node_license = false;
                Cursor.Current = Cursors.WaitCursor;
                bool bDoGetKey = false;
                // RequestLicenseFromZooEx reports any non-ok result itself; the dialog below then
                // gives the user another way to license.
                CRhinoLicenseManagerClient.request_result eResult = RequestLicenseFromZooEx();
                if (CRhinoLicenseManagerClient.request_result.request_ok != eResult)
                {
                    bDoGetKey = true;
                }

                if (!MirozoLicense.IsValid(true) || bDoGetKey)
                {
                    // Cancelling clears the manager's transport and fails. An exception anywhere
                    // in the method is printed and leaves the flag false, so false is returned.
                    if (!CdKeyDialogEx())
                    {
                        LicenseInterface.Transport = "";
                        return false;
                    }
                }
                if (DoNetworkCheck())
                {
                    string sTransport = String.Empty;
                    if (MirozoLicense.GetTransportFormat(ref sTransport))
                    {
                        LicenseInterface.Transport = sTransport;
                    }
                }
                m_has_a_node_license = true;
            }
            catch (Exception e)
            {
                Util.PrintExceptionMessage(e);
            }
            return m_has_a_node_license;
        }

        /// <summary>
        /// Allows up to three dialog rounds, and each round must end with OK; any other dialog
        /// result returns false. A round either requests a network license or validates the typed
        /// key. Example: two invalid keys followed by a valid one succeed in the third round, and
        /// no fourth round is offered.
        /// </summary>
        private bool CdKeyDialogEx()
        {
            string cd_key = String.Empty;
            bool bWantsLicense = false;
            for (int count = 0; count < 3; ++count)
            {
                if (DialogResult.OK != LicenseManager.GetCDKeyForm.GetCDKey(null, ref cd_key, ref bWantsLicense))
                    return false;

                // On request_ok a separate license object is written to the key file as a network
                // node, and its install result is returned. Any other result, already reported to
                // the user, uses up the round.
                if (bWantsLicense)
                {
                    switch (RequestLicenseFromZooEx())
                    {
                        case request_result.request_ok:
                            SetWorkgroupNode(true);
                            using (MMirozoLicense thelicense = new MMirozoLicense())
                            {
                                thelicense.m_node_type = MMirozoLicense.NodeType.node_network_node;
                                thelicense.SetLicenseFilePath(KeyFileName);
                                return thelicense.InstallNewLicense(MMirozoLicense.NodeType.node_network_node, "", 0, true);
                            }
                    }
                    continue;
                }

                // The typed key must be a version 3.0 key and must be accepted by the shared
                // license object before a stand-alone license is installed.
                if (IsValidFlamingo3Key(cd_key) && MirozoLicense.SetCDKey(cd_key))
                {
                    SetWorkgroupNode(false);
                    if (MirozoLicense.InstallNewLicense(MMirozoLicense.NodeType.node_stand_alone, cd_key, 5, true) &&
                        MirozoLicense.IsValid(true))
                    {
                        return true;
                    }
                    // A failed install or validation shows the file-write message and ends at
                    // once, without another round.
                    ZooErrorMessage(UI.Localization.LocalizeString("Unable to write Flamingo nXt license key file, Flamingo nXt " +
                      "has been disabled.\n\nYou must start Rhino with administrative " +
                      "rights to update the Flamingo key.", 1063));
                    return false;
                }

                // Shows the rejected key and moves on to the next round.
                DisplayInvalidLicenseMessage(cd_key);
            }
            return false;
        }

        /// <summary>
        /// Returns true without contacting the manager for duplicate-allowed types, and false for a
        /// network node. Otherwise a granted check-in stores node type network node, and the result
        /// is whether the key file could be written. Timeouts, denials and a missing connection
        /// give false.
        /// </summary>
        public bool CheckInLicenseEx(bool bQuietly)
        {
            if (DuplicateLicenseOkay())
                return true;

            MMirozoLicense.NodeType eNT = MMirozoLicense.NodeType.node_stand_alone;
            MirozoLicense.GetNodeType(ref eNT);
            if (MMirozoLicense.NodeType.node_network_node == eNT)
                return false;

            request_result eResult = RequestLicenseCheckIn();
            switch (eResult)
            {
                case request_result.request_timed_out:
                    return false;
                case request_result.request_denied:
                    return false;
                case request_result.request_ok:
                    SetWorkgroupNode(true);
                    MirozoLicense.SetNodeType((int)MMirozoLicense.NodeType.node_network_node);
                    return MirozoLicense.WriteToFile();
            }
            return false;
        }

        /// <summary>
        /// Wraps the base request with a modeless waiting form owned by the Rhino main window, then
        /// shows a message for any failure; the caller gets the result code.
        /// </summary>
        public CRhinoLicenseManagerClient.request_result RequestLicenseFromZooEx()
        {
            LicenseManager.WaitingForLicenseForm dlg = new LicenseManager.WaitingForLicenseForm();
            if (null != dlg)
            {
                dlg.Show(RhUtil.RhinoApp().MainWnd());
            }
            CRhinoLicenseManagerClient.request_result rc = RequestLicenseFromZoo();
            if (null != dlg)
                dlg.Dispose();
            dlg = null;


            // Netted licenses occasionally failed: the request had gotten the right messages,
            // but the license information was not yet set. Here we do that now.
            if (rc == request_result.request_ok)
            {
                string sTransport = string.Empty;
                GetLicenseTransport(ref sTransport);
                bool b = MirozoLicense.ParseTransportFormat(sTransport);
                if (!b)
                    rc = request_result.request_invalid_key;
            }

            switch (rc)
            {
                
                case request_result.request_denied:
                    ZooDenyMsg();
                    break;
                case request_result.request_timed_out:
                // Product name and version errors are shown with the same text as a timeout.
                case request_result.request_product_name_error:
                case request_result.request_product_version_error:
                    ZooTimedOutMsg();
                    break;
                case request_result.request_invalid_key:
                    InvalidKeyMsg();
                    break;
                // A connection that was never established gets the communication-failure text.
                case request_result.not_initialized:
                    ZooNoMailslotMsg();
                    break;
                case request_result.request_ok:
                default:
                    break;
            }

            return rc;
        }

        //--------------------------License stuff----------------------------
        public bool CheckOutLicenseEx(bool bQuietly)
        {
            if (DuplicateLicenseOkay())
                return true;

            MMirozoLicense.NodeType eNT = MMirozoLicense.NodeType.node_stand_alone;
            MirozoLicense.GetNodeType(ref eNT);
            if (MMirozoLicense.NodeType.node_network_node != eNT)
                return false;

            request_result eResult = RequestLicenseCheckOut();
            switch (eResult)
            {
                case request_result.request_timed_out:
                    return false;
                case request_result.request_denied:
                    return false;
                case request_result.request_ok:
                    SetWorkgroupNode(false);
                    MirozoLicense.SetNodeType((int)MMirozoLicense.NodeType.node_network_node_checked_out);
                    return MirozoLicense.WriteToFile();
            }
            return false;
        }

        /// <summary>
        /// Returns false only for stand-alone licenses of the eight listed installation types.
        /// Every other node type returns true without the installation type being read.
        /// </summary>
        public bool DoNetworkCheck()
        {
            // internet computers aren't allowed to check out
            // rhino network license, so don't bother
            MMirozoLicense.NodeType eNT = MMirozoLicense.NodeType.node_stand_alone;
            MirozoLicense.GetNodeType(ref eNT);
            if (eNT == MMirozoLicense.NodeType.node_stand_alone)
            {
                MMirozoCdKey3.InstallationType eInstallType =
                  new MMirozoCdKey3.InstallationType();
                // The return value is ignored; on failure eInstallType keeps its default value.
                MirozoLicense.m_key.GetInstallationTypeNumber(ref eInstallType);
                switch (eInstallType)
                {
                    case MMirozoCdKey3.InstallationType.installation_Beta:
                    case MMirozoCdKey3.InstallationType.NFRNet:
                    case MMirozoCdKey3.InstallationType.installation_Educational:
                    case MMirozoCdKey3.InstallationType.EducationNonCollege:
                    case MMirozoCdKey3.InstallationType.NonCommercialAcademic:
                    case MMirozoCdKey3.InstallationType.StudentLabNet:
                    case MMirozoCdKey3.InstallationType.StudentKitNet:
                    case MMirozoCdKey3.InstallationType.EducationInternetSchool:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only for node_network_node; a checked-out node does not count.
        /// </summary>
        public bool IsNetworkNodeEx
        {
            get
            {
                MMirozoLicense.NodeType eNT = MMirozoLicense.NodeType.node_stand_alone;
                MirozoLicense.GetNodeType(ref eNT);
                return (eNT == MMirozoLicense.NodeType.node_network_node);
            }
        }

        //---------------------------Private functions---------------------------------
        private bool IsValidFlamingo3Key(string key)
        {
            // Any exception while building a key from the string gives false; the key object is
            // disposed in either case.
            bool rc = false;
            try
            {
                using (MMirozoCdKey3 m = new MMirozoCdKey3(key))
                {
                    rc = IsValidFlamingo3Key(m);
                }
            }
            catch
            {
            }
            return rc;
        }

        /// <summary>
        /// The getters are evaluated left to right and the test stops at the first failure. The key
        /// must be initialized, its product must be product_Flamingo and its version exactly 3.0.
        /// Its installation type must not be installation_Educational, EducationNonCollege or
        /// NonCommercialAcademic.
        /// </summary>
        private bool IsValidFlamingo3Key(MMirozoCdKey3 key)
        {

            MMirozoCdKey3.Product product = new MMirozoCdKey3.Product();
            MMirozoCdKey3.InstallationType type = new MMirozoCdKey3.InstallationType();
            double version = 0.0;

            if (key.IsInitialized() &&
                key.GetProductNumber(ref product) &&
                key.GetVersion(ref version) &&
                key.GetInstallationTypeNumber(ref type) &&
                (MMirozoCdKey3.Product.product_Flamingo == product) &&
                (3.0 == version) &&
                (MMirozoCdKey3.InstallationType.installation_Educational != type) &&
                (MMirozoCdKey3.InstallationType.EducationNonCollege != type))
            {
                return (type != MMirozoCdKey3.InstallationType.NonCommercialAcademic);
            }
            return false;
        }

        /// <summary>
        /// A short beep, then a line printed on the Rhino command line.
        /// </summary>
        private void PrintEvalNotAllowedMsg()
        {
            Console.Beep(300, 100);
            RhUtil.RhinoApp().Print(UI.Localization.LocalizeString("This command is not allowed in evaluation version of Flamingo\n", 1012));
        }

        /// <summary>
        /// Shared by all the manager error messages: a short beep, then a modal error box owned by
        /// the Rhino main window.
        /// </summary>
        private void ZooErrorMessage(string msg)
        {
            Console.Beep(300, 100);
            MessageBox.Show(RhUtil.RhinoApp().MainWnd(), msg,
              UI.Localization.LocalizeString("Flamingo Initialization Error", 1013), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ZooTimedOutMsg()
        {
            ZooErrorMessage(UI.Localization.LocalizeString("This copy of Flamingo is installed as a workgroup node.\n\n" +
              "A workgroup license manager was not found on your\n" +
              "network, so Flamingo cannot run.\n\n" +
              "Please contact your system administrator for assistance.", 1014));
        }

        private void ZooDenyMsg()
        {
            ZooErrorMessage(UI.Localization.LocalizeString("No workgroup licenses are available from the\n" +
              "workgroup license manager.\n\n" +
              "Flamingo cannot run without a license.\n\n" +
              "Please contact your system administrator for assistance.", 1015));
        }

        private void ZooNoMailslotMsg()
        {
            ZooErrorMessage(UI.Localization.LocalizeString("Unable to communicate with the license manager.\n" +
              "Flamingo will not run.", 1016));
        }

        private void InvalidKeyMsg()
        {
            ZooErrorMessage(UI.Localization.LocalizeString("The workgroup license manager returned an invalid license.\n\n" +
              "Flamingo cannot run without a license.\n\n" +
              "Please contact your system administrator for assistance.", 1017));
        }

        /// <summary>
        /// A null key becomes empty so that Contains does not throw. The message shows the key
        /// after the fixed title string and a dash.
        /// </summary>
        private void DisplayInvalidLicenseMessage(string sCDKey)
        {
            string sTitle = "FL30";
            if (String.IsNullOrEmpty(sCDKey))
                sCDKey = String.Empty;
            // A 20-character key without dashes is split into five groups of four; for example,
            // ABCD1234EFGH5678IJKL becomes ABCD-1234-EFGH-5678-IJKL.
            if (!sCDKey.Contains("-") && 20 == sCDKey.Length)
                sCDKey = sCDKey.Substring(0, 4) + "-" + sCDKey.Substring(4, 4) +
                  "-" + sCDKey.Substring(8, 4) + "-" + sCDKey.Substring(12, 4) +
                  "-" + sCDKey.Substring(16);

            Console.Beep(300, 100);
            MessageBox.Show(RhUtil.RhinoApp().MainWnd(),
            String.Format(UI.Localization.LocalizeString("The CD-Key '{0}-{1}' is not valid. Please locate your Flamingo nXt CD-Key and try again.", 1018), sTitle, sCDKey),
            UI.Localization.LocalizeString("Invalid Flamingo nXt CD-Key", 1019),
              MessageBoxButtons.OK, MessageBoxIcon.Warning);

        }
    }
}
