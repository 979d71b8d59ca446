/*
 * Dialog that shows the last activation error code held by ModuleLicense, with the names of its
 * set flag bits. On Load it first replaces the texts of controls keyed by their Tag from the
 * selected language, then fills the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanguageInterface;
using Microsoft.VisualBasic;

namespace ClassLicense
{
    /// <summary>
    /// Shown after a failed activation: the error bits of the last activation and what they mean.
    /// It opens no connection.
    /// </summary>
    public class FormDiagnostics : Form
    {
        private Label lblInfo;
        private Button btnClose;

        public FormDiagnostics(){
            this.Load += new EventHandler(this.FormDiagnostics_Load);
            this.InitializeComponent();
        }

        private void InitializeComponent(){
            this.lblInfo = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            lblInfo.Font = new Font("Calibri", 11F);
            lblInfo.Location = new Point(12, 12);
            lblInfo.Name = "lblInfo";
            lblInfo.Size = new Size(416, 110);
            // 
            // btnClose
            // 
            btnClose.FlatStyle = FlatStyle.System;
            btnClose.Font = new Font("Calibri", 11F);
            btnClose.Location = new Point(289, 128);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(139, 40);
            btnClose.Tag = "LIC033";
            btnClose.Text = "Close";
            btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // FormDiagnostics
            // 
            this.ClientSize = new Size(440, 180);
            this.Controls.Add(lblInfo);
            this.Controls.Add(btnClose);
            this.Font = new Font("Calibri", 10F);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDiagnostics";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Tag = "LIC041";
            this.Text = "Diagnostics";
            this.ResumeLayout(false);
        }

        private void FormDiagnostics_Load(object sender, EventArgs e){
            ModuleLanguage.CercaControlli(this);
            // Index {0} is a line break for translated texts; the default text uses only {1} and
            // {2}. The checked cast throws when the code exceeds int. Example: code 1073741825
            // shows "ServerUnreachable, CodeAlreadyActivated".
            this.lblInfo.Text = string.Format(ModuleLanguage.GetValue("LIC042", "Error code {1}: {2}"), Constants.vbCrLf, ModuleLicense.LastErrorCode,
                ModuleLicense.GetErrorDescription(checked((int) ModuleLicense.LastErrorCode), typeof(ModuleLicense.eActivationErrorCodes)));
        }

        private void btnClose_Click(object sender, EventArgs e){
            this.Close();
        }
    }
}
