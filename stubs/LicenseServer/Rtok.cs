// STAND-IN for the maker's licence server, which can't be had. It always refuses: no token is
// activated, no stored licence is accepted, no revocation is answered, and no connection is opened.
using System;

namespace ClassLicense
{
    /// <summary>
    /// Online activation with the token from the CD-ROM (used by FormInputToken). The stand-in
    /// reports the server as unreachable and never hands a licence value to SetLicenseValueDelegate.
    /// </summary>
    public static class Rtok
    {
        /// <summary>Error bit "licence server not reachable"; ModuleLicense.eActivationErrorCodes.ServerUnreachable.</summary>
        public const long ERR_SERVER_UNREACHABLE = 1;

        public delegate void ProgressChangeEventHandler(int _val);
        public static event ProgressChangeEventHandler ProgressChange;

        public delegate void SetLicenseValueDelegateEventHandler(string _value);
        public static event SetLicenseValueDelegateEventHandler SetLicenseValueDelegate;

        /// <summary>Receives the error bits and the server detail of the last activation (ModuleLicense.LastErrorCode/LastErrorData).</summary>
        public static Action<long, string> SetLastErrorDelegate;

        public static void ThreadSafeProc(string _token, Action<bool> _endCheck)
        {
            if (SetLastErrorDelegate != null) SetLastErrorDelegate(ERR_SERVER_UNREACHABLE, string.Empty);
            _endCheck(false);
        }
    }

    /// <summary>
    /// Licence verification and the server's HTTP answers. The stand-in accepts no stored value and
    /// answers nothing.
    /// </summary>
    public static class LicenseServer
    {
        public static bool VerifyLicense(string _value, string _mask, ushort _productCode)
        {
            return false;
        }

        public static string GetHTTPResponse(string _url, int _timeout)
        {
            return string.Empty;
        }
    }
}
