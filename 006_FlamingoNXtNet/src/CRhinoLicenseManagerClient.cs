/*
 * Runs a request-and-reply exchange with the Rhino license manager, a COM object created from its
 * ProgID on first use. EstablishCommunications must succeed first: it builds a hidden message
 * window, gives its handle to the manager and sets m_is_enabled, which the request methods check.
 * Each request (license, check-out, check-in) is sent through LicenseInterface. GetMessageFromZoo
 * then pumps messages until OnLicenseManagerWindowMessage records a final success or failure
 * reply, or until 15 seconds pass. A granted license arrives as a transport string that is parsed
 * into the shared MirozoLicense object. Subclasses supply the product name, version, beta flag and
 * the reaction to a duplicate license.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MIROZO.Rhino;
using Rhino.License;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Subclasses must override the four abstract members; the rest of the class keeps the
    /// connection state and one license object for the life of the instance.
    /// </summary>
    public abstract class CRhinoLicenseManagerClient
    {
        #region licensing functions
        /// <summary>
        /// Outcome of a request. not_initialized covers both a missing connection and any exception
        /// caught in RequestLicenseFromZoo.
        /// </summary>
        public enum request_result
        {
            request_ok,
            request_denied,
            request_timed_out,
            request_product_name_error,
            request_product_version_error,
            request_invalid_key,
            not_initialized
        };
        public abstract string ProductName { get; }
        public abstract string ProductVersion { get; }
        public abstract bool RequestBetaKey { get; }

        /// <summary>
        /// Called from the message handler with the serial number, computer name and user name read
        /// by GetDieMessage, which leaves them empty if the manager is not initialized.
        /// </summary>
        public abstract void OnDuplicateLicenseFound(string sLicense,
          string sComputer, string sUser);
        #endregion

        #region general operation
        /// <summary>
        /// Once enabled it returns true at once without touching the window or the manager again.
        /// bQuietly only suppresses the dialog for a failed window creation; exceptions are always
        /// printed and give false.
        /// </summary>
        public virtual bool EstablishCommunications(bool bQuietly)
        {
            try
            {
                if (m_is_enabled)
                    return true;

                if (!CreateMsgWnd())
                {
                    if (!bQuietly)
                    {
                        DisplayErrorMessage(
                          ErrorMessage(error_msg_code.em_unable_to_create_lm_wnd));
                    }
                    return false;
                }

                // The manager is initialized and given the window handle, as a 64-bit value passed
                // by reference, before IsInitialized is read.
                LicenseInterface.InitializeManager();
                long lHandle = m_message_window.Handle.ToInt64();
                LicenseInterface.SetMainWindow(ref lHandle);
                // An exception anywhere above leaves m_is_enabled false, so a later call retries
                // the whole setup.
                m_is_enabled = (0 != LicenseInterface.IsInitialized) ? true : false;
            }
            catch (Exception e)
            {
                Util.PrintExceptionMessage(e);
                return false;
            }

            return m_is_enabled;
        }

        /// <summary>
        /// Does nothing when communications are not established. The string is stored in the
        /// manager and also parsed into MirozoLicense. The parse result is not checked, so the
        /// return value only reports whether the client was enabled.
        /// </summary>
        public virtual bool SetLicenseTransport(string sTransport)
        {
            if (m_is_enabled)
            {
                LicenseInterface.Transport = sTransport;

                MirozoLicense.ParseTransportFormat(sTransport);
            }
            return m_is_enabled;
        }

        /// <summary>
        /// Leaves sTransport unchanged when communications are not established.
        /// </summary>
        public virtual bool GetLicenseTransport(ref string sTransport)
        {
            if (m_is_enabled)
            {
                sTransport = LicenseInterface.Transport;
            }
            return m_is_enabled;
        }

        /// <summary>
        /// Sends a license request built from ProductName, ProductVersion and the beta or release
        /// type, and waits for the reply. Returns request_ok only if the transport string received
        /// afterwards parses into MirozoLicense. Any exception is reported as not_initialized.
        /// </summary>
        public virtual request_result RequestLicenseFromZoo()
        {
            if (!m_is_enabled)
                return request_result.not_initialized;

            request_result eResult = request_result.not_initialized;
            try
            {
                string sProductName = ProductName;
                string sProductVersion = ProductVersion;
                string sLicenseType = RequestBetaKey ? "beta" : "release";

                if (0 == LicenseInterface.IsInitialized)
                    return request_result.not_initialized;

                if (String.IsNullOrEmpty(sProductName))
                    return request_result.request_product_name_error;

                if (String.IsNullOrEmpty(sProductVersion))
                    return request_result.request_product_version_error;

                // Cleared before sending so that a reply flag left over from an earlier request
                // cannot end the wait early.
                m_message_recieved = m_request_success = false;

                string sLicenseRequest = string.Empty;
                // A temporary license object is used only to format the request string, so the
                // stored license in MirozoLicense is left untouched until a reply parses.
                using (MMirozoLicense temp = new MMirozoLicense())
                {
                    temp.m_ProductName = sProductName;
                    temp.m_ProductVersion = sProductVersion;
                    temp.m_LicenseType = sLicenseType;
                    temp.GetTransportFormat(ref sLicenseRequest);
                }
                LicenseInterface.RequestLicenseFromZoo(sLicenseRequest);
                // Blocks for up to MAX_WAIT_TIME_MS. Only request_ok goes on to read the
                // transport; every other result is returned as it is.
                eResult = GetMessageFromZoo();
                if (request_result.request_ok == eResult)
                {
                    string sTransport = LicenseInterface.Transport;
                    if (this.MirozoLicense.ParseTransportFormat(sTransport))
                    {
                        sTransport = string.Empty;
                        this.Key.GetCDKey(ref sTransport);
                        return request_result.request_ok;
                    }
                    else
                        return request_result.request_invalid_key;
                }
            }
            catch (Exception)
            {
                eResult = request_result.not_initialized;
            }
            return eResult;
        }

        /// <summary>
        /// Uses the stricter IsLicenseManagerInitialized, so it also fails if the COM object no
        /// longer reports itself initialized.
        /// </summary>
        public virtual request_result RequestLicenseCheckOut()
        {
            if (!IsLicenseManagerInitialized)
                return request_result.not_initialized;

            LicenseInterface.RequestLicenseCheckOut();
            return GetMessageFromZoo();
        }

        public virtual request_result RequestLicenseCheckIn()
        {
            if (!IsLicenseManagerInitialized)
                return request_result.not_initialized;

            LicenseInterface.RequestLicenseCheckIn();
            return GetMessageFromZoo();
        }

        /// <summary>
        /// True only when EstablishCommunications succeeded and the manager still reports that it
        /// is initialized.
        /// </summary>
        public Boolean IsLicenseManagerInitialized
        {
            get { return m_is_enabled && 0 != LicenseInterface.IsInitialized; }
        }

        /// <summary>
        /// Created lazily from the ProgID. If the ProgID is not registered, GetTypeFromProgID
        /// returns null and CreateInstance throws. The exception is printed and null is returned,
        /// and the next access tries again.
        /// </summary>
        public RhinoLicenseManager.IRhinoLicense LicenseInterface
        {
            get
            {
                if (null == m_RhinoLicenseClass)
                {
                    try
                    {
                        Type t = Type.GetTypeFromProgID("RhinoLicenseManager.RhinoLicense.1");
                        object obj = Activator.CreateInstance(t);
                        m_RhinoLicenseClass = (RhinoLicenseManager.IRhinoLicense)(obj);
                    }
                    catch (Exception e)
                    {
                        Util.PrintExceptionMessage(e);
                    }
                }
                return m_RhinoLicenseClass;
            }
        }

        public MMirozoLicense MirozoLicense { get { return m_license; } }
        public MMirozoCdKey3 Key { get { return MirozoLicense.m_key; } }

        /// <summary>
        /// Returns -1 when communications are not established.
        /// </summary>
        public int GetIRhinoLicenseID()
        {
            return (m_is_enabled ? LicenseInterface.LicenseId : -1);
        }
        #endregion

        #region protected members
        /// <summary>
        /// Hidden form whose handle is given to the manager; CreateMsgWnd creates it once and it is
        /// kept for the life of the client.
        /// </summary>
        protected LicenseInvisibleForm m_message_window = null;
        protected Boolean m_is_enabled = false;
        /// <summary>
        /// Set by OnLicenseManagerWindowMessage when a final reply arrives; GetMessageFromZoo loops
        /// until it is true.
        /// </summary>
        protected Boolean m_message_recieved = false;
        /// <summary>
        /// Meaningful only once m_message_recieved is true; it chooses request_ok over
        /// request_denied.
        /// </summary>
        protected Boolean m_request_success = false;
        protected Boolean m_request_timed_out = false;
        /// <summary>
        /// Every in-range message code seen since the last GetMessageFromZoo call, including codes
        /// that are ignored after being logged.
        /// </summary>
        protected List<int> m_messages = new List<int>();
        private RhinoLicenseManager.IRhinoLicense m_RhinoLicenseClass = null;
        private MMirozoLicense m_license = new MMirozoLicense();
        /// <summary>
        /// Reply timeout, measured in Environment.TickCount milliseconds.
        /// </summary>
        protected const int MAX_WAIT_TIME_MS = 15000;
        #endregion

        #region error message strings
        /// <summary>
        /// Overridable so that subclasses can show their own caption on error boxes.
        /// </summary>
        protected virtual string ErrorMessageAppTitle
        {
            get { return UI.Localization.LocalizeString("Rhino License Manager", 1024); }
        }

        /// <summary>
        /// The box has no owner window; a null or empty message is shown as a single space.
        /// </summary>
        protected DialogResult DisplayErrorMessage(string sMsg)
        {
            return MessageBox.Show(
                      null,
                      String.IsNullOrEmpty(sMsg) ? " " : sMsg,
                      ErrorMessageAppTitle,
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Warning);
        }

        protected enum error_msg_code
        {
            em_unable_to_create_lm_wnd,
            em_unable_to_create_lm_obj
        };
        /// <summary>
        /// Codes outside the enum fall through to the generic unspecified-error text.
        /// </summary>
        protected string ErrorMessage(error_msg_code em)
        {
            switch (em)
            {
                case error_msg_code.em_unable_to_create_lm_wnd:
                    return UI.Localization.LocalizeString("Unable to create Rhino license manager message window.", 1025);
                case error_msg_code.em_unable_to_create_lm_obj:
                    return UI.Localization.LocalizeString("Unable to create Rhino license manager object.", 1026);
                default:
                    break;
            }
            return UI.Localization.LocalizeString("Unspecified error", 1027);
        }
        #endregion

        #region private functions
        /// <summary>
        /// Creates the form only once. Show creates the native window so that a handle exists, Hide
        /// keeps it off screen, and zero size keeps it tiny. On any exception the partly built form
        /// is disposed, so the return value tells whether a usable window exists.
        /// </summary>
        protected bool CreateMsgWnd()
        {
            try
            {
                if (null == m_message_window)
                {
                    m_message_window = new LicenseInvisibleForm(this);
                    m_message_window.Width = 0;
                    m_message_window.Height = 0;
                    m_message_window.Show();
                    m_message_window.Hide();
                }
            }
            catch (Exception)
            {
                if (null != m_message_window)
                    m_message_window.Dispose();
                m_message_window = null;
            }
            return null != m_message_window;
        }

        /// <summary>
        /// Filters manager messages by code and license id and turns final replies into the flags
        /// GetMessageFromZoo waits on. msg.Result is 1 for a handled message and 0 otherwise.
        /// Example: WParam 0x0003000A with LParam equal to LicenseId gives code 10, which sets both
        /// received and success.
        /// </summary>
        internal void OnLicenseManagerWindowMessage(ref Message msg)
        {
            int nMessage = LOWORD(msg.WParam.ToInt64());
            // LOWORD returns a ushort, so the code is never negative; codes from 15 up are
            // rejected before they are logged.
            if (nMessage < 0 || nMessage >= 15)
            {
                msg.Result = IntPtr.Zero;
                return;
            }

            m_messages.Add(nMessage);
            // After the first final reply, later messages are logged and acknowledged but change
            // nothing until the next wait resets the flag.
            if (m_message_recieved)
            {
                msg.Result = new IntPtr(1);
                return;
            }

            int nLicenseId = msg.LParam.ToInt32();
            // Replies for another license id are refused, so only this client's request can end
            // the wait.
            if (nLicenseId != LicenseInterface.LicenseId)
            {
                msg.Result = IntPtr.Zero;
                return;
            }

            switch (nMessage)
            {
                // Code 0 is acknowledged without effect.
                case 0:
                    msg.Result = new IntPtr(1);
                    break;
                // Codes 6, 10 and 13 end the wait as success; 7, 11 and 14 end it as a denial.
                case 6:
                case 10:
                case 13:
                    m_message_recieved = true;
                    m_request_success = true;
                    msg.Result = new IntPtr(1);
                    break;
                case 7:
                case 11:
                case 14:
                    m_message_recieved = true;
                    m_request_success = false;
                    msg.Result = new IntPtr(1);
                    break;
                // Code 2 does not end the wait. It reads the holder details and passes them to the
                // subclass, serial number first.
                case 2:
                    string sComputer = string.Empty;
                    string sUser = string.Empty;
                    string sSerialNumber = string.Empty;
                    GetDieMessage(ref sComputer, ref sUser, ref sSerialNumber);
                    OnDuplicateLicenseFound(sSerialNumber, sComputer, sUser);
                    msg.Result = new IntPtr(1);
                    break;
                default:
                    msg.Result = IntPtr.Zero;
                    break;
            }
        }

        /// <summary>
        /// Leaves all three strings unchanged when the manager is not initialized.
        /// </summary>
        protected virtual void GetDieMessage(ref string sComputer,
          ref string sUser, ref string sSerialNumber)
        {
            if (this.IsLicenseManagerInitialized)
            {
                sComputer = LicenseInterface.DieMsgComputerName;
                sUser = LicenseInterface.DieMsgUserName;
                sSerialNumber = LicenseInterface.DieMsgSerialNumber;
            }
        }

        /// <summary>
        /// Polls rather than blocks: each pass lets Rhino process pending messages and flushes the
        /// manager queue, which is when a reply can be handled. Example: a wait started at tick
        /// 1000 sees 15001 &gt; 15000 at tick 16001 and returns request_timed_out.
        /// </summary>
        protected request_result GetMessageFromZoo()
        {
            m_request_timed_out = m_message_recieved = m_request_success = false;
            m_messages.Clear();
            int nStart = Environment.TickCount;
            while (!m_message_recieved)
            {
                RhUtil.RhinoApp().Wait(0);
                LicenseInterface.FlushMessageQueue();

                int nEnd = Environment.TickCount;
                // In C#'s default unchecked context, int subtraction still gives the elapsed time
                // when TickCount wraps past int.MaxValue.
                if (MAX_WAIT_TIME_MS < (nEnd - nStart))
                {
                    m_request_timed_out = true;
                    return request_result.request_timed_out;
                }
            }
            return m_request_success ? request_result.request_ok : request_result.request_denied;
        }

        /// <summary>
        /// Keeps the low 16 bits: 0x1234ABCD gives 0xABCD.
        /// </summary>
        protected ushort LOWORD(long l)
        {
            return (ushort)(l & 0x0ffff);
        }

        /// <summary>
        /// Drops the low 16 bits and keeps the next 16: 0x1234ABCD gives 0x1234.
        /// </summary>
        protected ushort HIWORD(long l)
        {
            return (ushort)(l >> 16);
        }
        #endregion
    }

}
