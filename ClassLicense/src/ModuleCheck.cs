using System;
using System.Windows.Forms;

namespace ClassLicense
{
    /// <summary>
    /// Licence check at start-up: the stored licence goes to the licence server; when it is not
    /// accepted, FormStartup offers registration, the demo or closing.
    /// </summary>
    public sealed class ModuleCheck
    {
        // Length of a demo session.
        private const int DEMO_TIME_MINUTES = 30;

        private static bool m_IsDemoMode = false;
        private static Timer m_DemoTimer = null;

        public delegate void DemoTimerExpiredEventHandler(object sender, EventArgs e);

        public static event DemoTimerExpiredEventHandler DemoTimerExpired;

        public static bool IsDemoMode{
            get { return m_IsDemoMode; }
        }

        /// <summary>
        /// True with a licence the server accepts, or in demo mode (IsDemoMode). False when the user
        /// closes, or, not interactive, when there is no accepted licence. Registration (or closing
        /// the window) leads to a new check.
        /// </summary>
        public static bool CheckLicense(string _productName, string _productVersion, ushort _productCode, bool _interactive){
            ModuleLicense.Application_ProductName = _productName;
            ModuleLicense.Application_ProductVersion = _productVersion;
            ModuleLicense.LastErrorCode = 0;
            m_IsDemoMode = false;
            while (true){
                if (LicenseServer.VerifyLicense(Common.ReadFile(Common.AppPath + ModuleLicense.LICENSE_FILE), ModuleLicense.GetMask(null, false), _productCode))
                    return true;
                if (!_interactive) return false;
                ModuleLicense.eStartModes mode;
                using (FormStartup f = new FormStartup()){
                    f.ShowDialog();
                    mode = f.SelectedMode;
                }

                switch (mode){
                    case ModuleLicense.eStartModes.DEMO:
                        m_IsDemoMode = true;
                        StartDemoTimer();
                        return true;
                    case ModuleLicense.eStartModes.CLOSE:
                        return false;
                }
            }
        }

        private static void StartDemoTimer(){
            if (m_DemoTimer == null){
                m_DemoTimer = new Timer();
                m_DemoTimer.Tick += new EventHandler(m_DemoTimer_Tick);
            }

            m_DemoTimer.Stop();
            m_DemoTimer.Interval = DEMO_TIME_MINUTES * 60 * 1000;
            m_DemoTimer.Start();
        }

        private static void m_DemoTimer_Tick(object sender, EventArgs e){
            m_DemoTimer.Stop();
            DemoTimerExpired?.Invoke(null, EventArgs.Empty);
        }

        public static string GetHTTPResponse(string _url, int _timeout){
            return LicenseServer.GetHTTPResponse(_url, _timeout);
        }
    }
}
