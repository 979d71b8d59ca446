/*
 * Wraps an external licensing library for a WinForms application. The constructor chooses the
 * language for the library's dialogs. CheckLicense sets the library's shared Common settings, runs
 * the check and copies the outcome into read-only properties. A licensed run stores the key code
 * and the activation and expiry dates. A demo run instead subscribes to the library's demo-timer
 * event, whose handler shows a message over the parent form and exits the application. The
 * properties hold only their defaults until CheckLicense has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ClassLicense;
using LanguageInterface;

namespace TallaLin.Util
{
    class LicenseManager
    {
        private Form _Parent;
        private string _Productname;
        private string _ProductVersion;
        private ushort _ProductCode;
        private Bitmap _ProductLogo;
        private string _DemoExpiredMessage;

        private bool _ValidLicense = false;
        private bool _IsDemo = false;
        private int _LicenseVersion = 1;

        private ushort _LicenseKeyCode;
        private DateTime _LicenseActivationDate;
        private DateTime _LicenseExpiryDate;
        public LicenseManager(Form parent, string product_name, string product_version, ushort product_code, Bitmap product_logo, string demo_expired_message, string language)
        {
            _Parent = parent;
            _Productname = product_name;
            _ProductVersion = product_version;
            _ProductCode = product_code;
            _ProductLogo = product_logo;
            _DemoExpiredMessage = demo_expired_message;

            // This first call with index 0 fills ModuleLanguage.Languages so the loop below has
            // descriptions to search; if no match is found later, index 0 stays in effect.
            ModuleLanguage.InitializeLanguages(Application.StartupPath+"\\LicLanguage.ini", 0);
            // English_iLanguage actually receives the index whose description equals the requested
            // language exactly (case-sensitive), while iLanguage receives the English entry
            // (case-insensitive); with duplicates, the last matching index wins.
            int English_iLanguage = -1;
            int iLanguage = -1;
            int i = 0;
            foreach (CLanguage sLanguage in ModuleLanguage.Languages)
            {
                if (sLanguage.Description == language)
                    English_iLanguage = i;

                if (sLanguage.Description.ToLower() == "english")
                    iLanguage = i;

                i++;
            }

            // The requested language takes priority over English.
            if (English_iLanguage >= 0)
            {
                ModuleLanguage.InitializeLanguages(Application.StartupPath + "\\LicLanguage.ini", English_iLanguage);
            }
            else if (iLanguage >= 0)
                ModuleLanguage.InitializeLanguages(Application.StartupPath + "\\LicLanguage.ini", iLanguage);
        }

        public bool ValidLicense
        {
            get { return _ValidLicense; }
        }

        public bool IsDemo
        {
            get { return _IsDemo; }
        }

        public int LicenseVersion
        {
            get { return _LicenseVersion; }
        }

        public ushort LicenseKeyCode
        {
            get { return _LicenseKeyCode; }
        }

        public DateTime LicenseActivationDate
        {
            get { return _LicenseActivationDate; }
        }

        public DateTime LicenseExpiryDate
        {
            get { return _LicenseExpiryDate; }
        }

        public void CheckLicense(bool show_error = false)
        {
            Common.Logo = _ProductLogo;
            // The second argument of GetValue is the text used when the language file has no value
            // for that key.
            Common.PhoneNumber = ModuleLanguage.GetValue("DALLAZA03", "+00 0000 000000");
            Common.EMailAddress = ModuleLanguage.GetValue("DALLAZA02", "support@vendor.example");
            Common.ApplicationTitle = this._Productname;
            Common.NoSoftwareTimeout = false;
            Common.NoWaitCheckLicenseTimeout = true;
            // These resets mean a failed or throwing check reports no license; the key code and
            // dates are not reset here.
            _ValidLicense = false;
            _IsDemo = false;
            _LicenseVersion = 1;

            try
            {
                // A false result leaves _ValidLicense and _IsDemo both false.
                if (ModuleCheck.CheckLicense(this._Productname, this._ProductVersion, this._ProductCode, true))
                {
                    if (!ModuleCheck.IsDemoMode)
                    {
                        _ValidLicense = true;
                        _LicenseKeyCode = ModuleLicense.LicenseInfo.ID;

                        string act_date = ModuleLicense.LicenseInfo.ActivationDate.ToString();
                        string exp_date = ModuleLicense.LicenseInfo.ExpireDate.ToString();
                        // Both values must be eight digits in year-month-day order: characters 0–3
                        // are the year, 4–5 the month and 6–7 the day. Any other length leaves
                        // both dates unchanged.
                        if ((act_date.Length == 8) && (exp_date.Length == 8))
                        {
                            int year, month, day;
                            if (int.TryParse(act_date.Substring(0, 4), out year) && int.TryParse(act_date.Substring(4, 2), out month) && int.TryParse(act_date.Substring(6, 2), out day))
                            {
                                _LicenseActivationDate = new DateTime(year, month, day);
                            }

                            if (int.TryParse(exp_date.Substring(0, 4), out year) && int.TryParse(exp_date.Substring(4, 2), out month) && int.TryParse(exp_date.Substring(6, 2), out day))
                            {
                                _LicenseExpiryDate = new DateTime(year, month, day);
                            }
                        }
                    }
                    else
                    {
                        // Only demo mode subscribes, so the handler can end the application when
                        // the library reports that the demo time is over.
                        ModuleCheck.DemoTimerExpired += new ModuleCheck.DemoTimerExpiredEventHandler(ModuleCheck_DemoTimerExpired);
                        _IsDemo = true;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Without show_error the exception is swallowed silently, and the caller sees only
                // the flags set before the throw.
                if (show_error)
                    MessageBox.Show(Ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// The message box is modal over _Parent, so Application.Exit runs only after the user
        /// dismisses it.
        /// </summary>
        private void ModuleCheck_DemoTimerExpired(object sender, EventArgs e)
        {
            MessageBox.Show(_Parent, _DemoExpiredMessage, _Productname, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            Application.Exit();
        }
    }
}
