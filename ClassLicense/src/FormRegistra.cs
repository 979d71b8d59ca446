/*
 * Drives a software registration dialog that shows more of itself at each step by changing the
 * form height. The automatic path opens a token dialog. The phone path shows a machine code
 * read-only in pnlCod1 and then lets the user type or import the reply into editable cells in
 * pnlCod2. The email path either writes a request file or loads a .lic file. Every path that
 * stores a license uses ModuleLicense.SetLicenseValue, and also stores the system date when
 * IsRealmachine is false.
 */
using LanguageInterface;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ClassLicense
{
    public partial class FormRegistra : Form
    {
        public FormRegistra()
        {
            // Load is subscribed before InitializeComponent, so FormRegistra_Load runs once the
            // designer controls exist.
            Load += new EventHandler(FormRegistra_Load);
            InitializeComponent();
        }

        private void btnTel_Click(object sender, EventArgs e)
        {
            // Disables all three mode buttons, so a second mode cannot be started while this one
            // is in progress.
            DisabilitaPulsanti(false, false, false);
            if (Interaction.MsgBox(string.Format(ModuleLanguage.GetValue("LIC018", ""), "\r\n", Common.PhoneNumber), MsgBoxStyle.OkCancel | MsgBoxStyle.Information) == MsgBoxResult.Ok)
            {
                // The machine code is the Base64 of the volume serial of the system folder's drive
                // letter plus the PC name, then passed through FormatString with 5.
                string m_str = ModuleCrypto.FormatString(ModuleCrypto.Base64Encode(ModuleLicense.GetVolumeSerial(Strings.Left(Environment.GetFolderPath(Environment.SpecialFolder.System), 1)) + ModuleLicense.GetPCName(true)), 5);
                // Properties cannot be passed by ref, so the panel goes through a local and is
                // written back afterwards.
                FlowLayoutPanel argpnl = pnlCod1;
                AddCode(m_str, ref argpnl, true);
                pnlCod1 = argpnl;
                Debug.Print(m_str);
                // Grows the form enough to show GroupBox1 and btnAvanti; pnlInputReg starts at y
                // 249 and is shown by btnAvanti_Click.
                Height = 287;
            }
        }

        /// <summary>
        /// Adds one Ucasella cell per '-'-separated part, numbered from 1, after clearing the
        /// panel. It then centres the row with left padding: for a panel 526 wide whose rightmost
        /// cell ends at 300, the padding is round(226 / 2) = 113.
        /// </summary>
        private void AddCode(string m_str, ref FlowLayoutPanel pnl, bool _readonly = false)
        {
            string[] tmp = m_str.Split('-');
            m_str = string.Empty;
            pnl.Controls.Clear();
            pnl.Padding = new Padding(0);
            int left = 0;
            int idx = 1;
            foreach (var currentM_str in tmp)
            {
                m_str = currentM_str;
                var x = new Ucasella();
                x.CellLenght = 5;
                x.OnlyRead = _readonly;
                x.Number = idx;
                x.Text = m_str;
                x.Margin = new Padding(0);
                pnl.Controls.Add(x);
                if (x.Right > left)
                    left = x.Right;
                x = null;
                idx += 1;
            }

            pnl.Padding = new Padding(Conversions.ToInteger(Math.Round((pnl.Width - left) / 2.0)), pnl.Padding.Top, pnl.Padding.Right, pnl.Padding.Bottom);
        }

        /// <summary>
        /// Joins the text of the Ucasella children in control order and skips any other control; a
        /// panel with no cells gives an empty string.
        /// </summary>
        private string ReadCode(ref FlowLayoutPanel pnl)
        {
            var s = new System.Text.StringBuilder();
            foreach (Control c in pnl.Controls)
            {
                if (c is Ucasella)
                    s.Append(c.Text);
            }

            return s.ToString();
        }

        private void FormRegistra_Load(object sender, EventArgs e)
        {
            Control argc = this;
            ModuleLanguage.SelectedLanguage.CercaControlli(ref argc);
            if (!ModuleLicense.IsRealmachine())
                btnTel.Enabled = false;
            // Height 120 leaves only Label1 and the three mode buttons (which end at y 77) in
            // view.
            Height = 120;
        }

        private void btnAvanti_Click(object sender, EventArgs e)
        {
            // Eight dashes split into nine empty parts, giving nine blank editable cells.
            string code = new string('-', 8);
            FlowLayoutPanel argpnl = pnlCod2;
            AddCode(code, ref argpnl, false);
            pnlCod2 = argpnl;
            Height = 414;
        }

        private void btnRegistra_Click(object sender, EventArgs e)
        {
            try
            {
                string code;
                FlowLayoutPanel argpnl = pnlCod2;
                code = ReadCode(ref argpnl);
                pnlCod2 = argpnl;
                // An empty reading stops here without any message and leaves the form open.
                if (string.IsNullOrEmpty(code))
                    return;
                // Dashes are removed and '*' becomes '/' before the Base32 encoding.
                ModuleLicense.SetLicenseValue(ModuleCrypto.Base32Encode(code.Replace("-", "").Replace("*", "/")));
                if (!ModuleLicense.IsRealmachine())
                    ModuleLicense.SetLastRunValue(ModuleLicense.GetSystemDate());
            }
            catch (Exception)
            {
            }

            // Any exception above is discarded, so this message and Close follow whether or not
            // storing succeeded.
            Interaction.MsgBox(ModuleLanguage.GetValue("LIC019", ""), MsgBoxStyle.Information);
            Close();
        }

        private void btnEmailAltro_Click(object sender, EventArgs e)
        {
            // Only the email button stays enabled.
            DisabilitaPulsanti(false, true, false);
            // A No answer shows the address and writes a request file; Yes loads an existing
            // license file.
            if (Interaction.MsgBox(ModuleLanguage.GetValue("LIC020", ""), MsgBoxStyle.YesNo | MsgBoxStyle.Information, ModuleLanguage.GetValue("LIC021", "")) == MsgBoxResult.No)
            {
                Interaction.MsgBox(string.Format(ModuleLanguage.GetValue("LIC022", ""), "\r\n", Common.EMailAddress), MsgBoxStyle.Information);
                GeneraAllegatoEmail();
            }
            else
            {
                var fd = new OpenFileDialog();
                fd.Filter = "License File (*.lic)|*.lic";
                if (fd.ShowDialog() == DialogResult.OK)
                {
                    string t = fd.FileName;
                    if (File.Exists(t))
                    {
                        t = File.ReadAllText(t);
                        if (string.IsNullOrEmpty(t))
                            return;
                        // Removes one trailing CRLF, so a file saved with a final newline stores
                        // the same value as one without.
                        if (t.EndsWith("\r\n"))
                            t = t.Substring(0, t.Length - 2);
                        ModuleLicense.SetLicenseValue(t);
                        if (!ModuleLicense.IsRealmachine())
                            ModuleLicense.SetLastRunValue(ModuleLicense.GetSystemDate());
                        Interaction.MsgBox(ModuleLanguage.GetValue("LIC019", ""), MsgBoxStyle.Information);
                        Close();
                    }
                }

                fd.Dispose();
                fd = null;
            }
        }

        /// <summary>
        /// The arguments are in the order auto, email, tel; true enables the button.
        /// </summary>
        private void DisabilitaPulsanti(bool _auto, bool _Email, bool _Tel)

        {
            btnAuto.Enabled = _auto;
            btnTel.Enabled = _Tel;
            btnEmail.Enabled = _Email;
        }

        private void GeneraAllegatoEmail()
        {
            var sd = new SaveFileDialog();
            sd.FileName = "LicenseRequest.lic";
            sd.Filter = "License File (*.lic)|*.lic";
            if (sd.ShowDialog() == DialogResult.OK)
            {
                string t = sd.FileName;
                if (File.Exists(t))
                    File.Delete(t);
                // The file holds a "[VER=1]" header line followed by the Base32 of GetMask(null,
                // false).
                File.WriteAllText(t, "[VER=" + 1.ToString() + "]\r\n" + ModuleCrypto.Base32Encode(ModuleLicense.GetMask(null, false)));
            }

            sd.Dispose();
            sd = null;
        }

        private void btnAuto_Click(object sender, EventArgs e)
        {
            DisabilitaPulsanti(false, false, false);
            DialogResult result;
            using (var x = new FormInputToken())
            {
                result = x.ShowDialog();
            }

            // OK from the token dialog re-enables all three buttons; any other result closes this
            // form.
            if (result == DialogResult.OK)
                DisabilitaPulsanti(true, true, true);
            else
            {
                Close();
            }
        }

        private void btnImportaCodice_Click(object sender, EventArgs e)
        {
            var fdlg = new OpenFileDialog();
            fdlg.Filter = "License File (*.lic)|*.lic";
            if (fdlg.ShowDialog() == DialogResult.OK)
            {
                string t = fdlg.FileName;
                if (File.Exists(t))
                {
                    t = File.ReadAllText(t);
                    // Imported text is grouped with FormatString using 4, while AddCode still
                    // gives every cell a CellLenght of 5.
                    string code = ModuleCrypto.FormatString(t, 4);
                    FlowLayoutPanel argpnl = pnlCod2;
                    AddCode(code, ref argpnl, false);
                    pnlCod2 = argpnl;
                }
            }

            fdlg.Dispose();
            fdlg = null;
        }
    }
}
