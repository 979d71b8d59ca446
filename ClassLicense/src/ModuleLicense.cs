/*
 * Shows the startup screen for unregistered software and provides shared helpers for the licensing
 * module. FormStartup offers Register, Try DEMO and Close. The demo button unlocks after a
 * countdown driven by a one-second timer, or at once when Common.NoWaitCheckLicenseTimeout is set,
 * and SelectedMode reports which button was chosen. Common holds static settings and the scale
 * descriptor types. ModuleCheckScales turns scale lists into a semicolon-separated string and
 * back, loads configured scales from XML files, and finds the ones that also appear in
 * ModuleLicense.OtherInstancesScales. DataManager reads and writes a single value in a SQL Server
 * table named by its static fields, which must be set before either call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using ClassLicense.My;
using LanguageInterface;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClassLicense{
    [DesignerGenerated]
    public class FormStartup : System.Windows.Forms.Form{
        private IContainer components;
        private Panel _Panel1;
        internal virtual Panel Panel1{
            get{
                return this._Panel1;
            }

            // MethodImplOptions.Synchronized makes this setter lock on the form instance; the
            // other control properties below use the same pattern.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set{
                this._Panel1 = value;
            }
        }
        
        private  Button _btnRegister;
        
        internal virtual Button btnRegister{
            get{
                return this._btnRegister;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set{
                this._btnRegister = value;
            }
        }
        
        private Button _btnTry;
        
        internal virtual Button btnTry{
            get{
                return this._btnTry;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set{
                this._btnTry = value;
            }
        }
        
        private  Button _btnClose;
        
        internal virtual Button btnClose{
            get{
                return this._btnClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set{
                this._btnClose = value;
            }
        }
        
        private  PictureBox _PictureBox1;
        
        internal virtual PictureBox PictureBox1{
            get{
                return this._PictureBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set{
                this._PictureBox1 = value;
            }
        }
        
        private  Label _lblPrd;
        
        internal virtual Label lblPrd{
            get{
                return this._lblPrd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set{
                this._lblPrd = value;
            }
        }
        
        private  Label _Label1;
        
        internal virtual Label Label1{
            get{
                return this._Label1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set{
                this._Label1 = value;
            }
        }
        
        private  Label _lblVer;
        
        internal virtual Label lblVer{
            get{
                return this._lblVer;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set{
                this._lblVer = value;
            }
        }
        
        /// <summary>
        /// Created in the constructor with a 1000 ms interval; it starts only from FormStartup_Load
        /// and stops itself once the countdown reaches zero.
        /// </summary>
        private Timer m_tmr;
        /// <summary>
        /// Countdown value shown on btnTry. It starts at 9 while the designer text reads "(10)", so
        /// the first visible tick shows 9 and the demo button unlocks on the tenth tick, about ten
        /// seconds after load.
        /// </summary>
        private int WAIT_SECS;
        /// <summary>
        /// Stays REGISTER unless the Close or Try button changes it, so closing the window from its
        /// title bar also leaves REGISTER here.
        /// </summary>
        private ModuleLicense.eStartModes m_SelectedMode;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing){
            try{
                if (disposing && this.components != null) this.components.Dispose();
            } finally{
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent(){
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStartup));
            this.Panel1 = new System.Windows.Forms.Panel();
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnTry = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblPrd = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.lblVer = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize) (this.PictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // Panel1
            // 
            Panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            Panel1.Location = new System.Drawing.Point(14, 185);
            Panel1.Name = "Panel1";
            Panel1.Size = new System.Drawing.Size(485, 4);
            Panel1.TabIndex = 0;
            // 
            // btnRegister
            // 
            btnRegister.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btnRegister.Font = new System.Drawing.Font("Calibri", 11F);
            btnRegister.Location = new System.Drawing.Point(13, 197);
            btnRegister.Name = "btnRegister";
            btnRegister.Size = new System.Drawing.Size(156, 39);
            btnRegister.TabIndex = 1;
            btnRegister.Tag = "LIC003";
            btnRegister.Text = "Register Now";
            btnRegister.UseVisualStyleBackColor = true;
            // 
            // btnTry
            // 
            btnTry.Enabled = false;
            btnTry.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btnTry.Font = new System.Drawing.Font("Calibri", 11F);
            btnTry.Location = new System.Drawing.Point(176, 197);
            btnTry.Name = "btnTry";
            btnTry.Size = new System.Drawing.Size(156, 39);
            btnTry.TabIndex = 2;
            btnTry.Tag = "LIC004";
            btnTry.Text = "Wait... (10)";
            btnTry.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btnClose.Font = new System.Drawing.Font("Calibri", 11F);
            btnClose.Location = new System.Drawing.Point(341, 197);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(156, 39);
            btnClose.TabIndex = 3;
            btnClose.Tag = "LIC005";
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // PictureBox1
            // 
            PictureBox1.Image = global::ClassLicense.My.Resources.Resources.logo_little;
            PictureBox1.Location = new System.Drawing.Point(14, 5);
            PictureBox1.Name = "PictureBox1";
            PictureBox1.Size = new System.Drawing.Size(82, 82);
            PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            PictureBox1.TabIndex = 4;
            PictureBox1.TabStop = false;
            // 
            // lblPrd
            // 
            lblPrd.AutoSize = true;
            lblPrd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lblPrd.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 0);
            lblPrd.Location = new System.Drawing.Point(101, 26);
            lblPrd.Name = "lblPrd";
            lblPrd.Size = new System.Drawing.Size(286, 37);
            lblPrd.TabIndex = 5;
            lblPrd.Text = "ScaleMonitor .NET";
            // 
            // Label1
            // 
            Label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            Label1.Font = new System.Drawing.Font("Calibri", 11F);
            Label1.Location = new System.Drawing.Point(14, 92);
            Label1.Name = "Label1";
            Label1.Size = new System.Drawing.Size(483, 90);
            Label1.TabIndex = 6;
            Label1.Tag = "LIC002";
            Label1.Text = resources.GetString("Label1.Text");
            // 
            // lblVer
            // 
            lblVer.AutoSize = true;
            lblVer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lblVer.Font = new System.Drawing.Font("Calibri", 11F);
            lblVer.Location = new System.Drawing.Point(102, 63);
            lblVer.Name = "lblVer";
            lblVer.Size = new System.Drawing.Size(75, 18);
            lblVer.TabIndex = 7;
            lblVer.Text = "Ver 1.00.00";
            // 
            // FormStartup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 250);
            this.Controls.Add(lblVer);
            this.Controls.Add(Label1);
            this.Controls.Add(lblPrd);
            this.Controls.Add(PictureBox1);
            this.Controls.Add(btnClose);
            this.Controls.Add(btnTry);
            this.Controls.Add(btnRegister);
            this.Controls.Add(Panel1);
            this.Font = new System.Drawing.Font("Calibri", 10F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormStartup";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "LIC001";
            this.Text = "Unregistered Software";
            ((System.ComponentModel.ISupportInitialize) (this.PictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Read-only result of the form; meaningful once the form has closed.
        /// </summary>
        public ModuleLicense.eStartModes SelectedMode{
            get { return this.m_SelectedMode; }
        }

        /// <summary>
        /// InitializeComponent must run before lblPrd and lblVer are touched, because it creates
        /// those controls; the designer texts are then replaced by the product title and version.
        /// </summary>
        public FormStartup(){
            this.Load += new EventHandler(this.FormStartup_Load);
            this.m_tmr = (Timer) null;
            this.WAIT_SECS = 9;
            this.m_SelectedMode = ModuleLicense.eStartModes.REGISTER;
            this.InitializeComponent();
            this.lblPrd.Text = Common.GetProductTitle();
            this.lblVer.Text = ModuleLicense.Application_ProductVersion;
            this.m_tmr = new Timer();
            this.m_tmr.Interval = 1000;
            // Each tick either updates the countdown text or, at zero, unlocks the demo button;
            // see m_tmr_tick.
            this.m_tmr.Tick += new EventHandler(this.m_tmr_tick);
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.btnRegister.Click += new EventHandler(this.btnRegister_Click);
        }

        private void FormStartup_Load(object sender, EventArgs e){
            // A logo set on Common.Logo before the form loads replaces the embedded default image.
            if (Common.Logo != null) this.PictureBox1.Image = Common.Logo;
            LanguageInterface.ModuleLanguage.CercaControlli((Control) this);
            // When the wait is disabled the timer is never started, so the demo button is usable
            // right away.
            if (Common.NoWaitCheckLicenseTimeout)
                this.EnableTryDemo();
            else{
                this.m_tmr.Start();
            }
        }

        /// <summary>
        /// The Click handler is attached here and not in the constructor, so btnTry does nothing
        /// until this runs once, either from FormStartup_Load or from the final timer tick.
        /// </summary>
        private void EnableTryDemo(){
            this.btnTry.Enabled = true;
            this.btnTry.Text = LanguageInterface.ModuleLanguage.GetValue("LIC007", "Try DEMO");
            this.btnTry.Click += new EventHandler(this.btnTry_Click);
        }

        private void btnRegister_Click(object sender, EventArgs e){
            // Registration proceeds only when ModuleLicense.CheckLicenseWriteRights returns true;
            // otherwise a localized warning is shown and this form stays open with the countdown
            // still running.
            if (ModuleLicense.CheckLicenseWriteRights()){
                // This form is hidden while FormRegistra runs modally and is closed after it
                // returns, with SelectedMode left as REGISTER.
                this.Visible = false;
                this.m_SelectedMode = ModuleLicense.eStartModes.REGISTER;
                FormRegistra form = new FormRegistra();
                form.ShowDialog();
                form.Dispose();
                form = null;
                this.Close();
            }
            else{
                string msg = LanguageInterface.ModuleLanguage.GetValue("LIC053",
                    "L'utente corrente non dispone di diritti amministrativi su questo sistema. Per eseguire la registrazione è necessario avviare il software con privilegi amministrativi.");
                Interaction.MsgBox((object) msg, MsgBoxStyle.Exclamation);
            }
        }

        private void btnClose_Click(object sender, EventArgs e){
            this.m_SelectedMode = ModuleLicense.eStartModes.CLOSE;
            this.Close();
        }

        private void btnTry_Click(object sender, EventArgs e){
            this.m_SelectedMode = ModuleLicense.eStartModes.DEMO;
            this.Close();
        }

        private void m_tmr_tick(object sender, EventArgs e){
            // Trace: ticks one to nine show 9 down to 1 and decrement WAIT_SECS; the tenth tick
            // finds 0, stops the timer and enables the demo.
            if (this.WAIT_SECS == 0)
            {
                this.m_tmr.Stop();
                this.EnableTryDemo();
            }
            else
            {
                this.btnTry.Text = string.Format("{0}({1})",
                    LanguageInterface.ModuleLanguage.GetValue("LIC006", "Wait..."), this.WAIT_SECS);
                // checked arithmetic would throw on underflow, but the zero branch stops the timer
                // before WAIT_SECS can go negative.
                this.WAIT_SECS = checked (this.WAIT_SECS - 1);
            }
        }
    }
    
    public sealed class Common
    {
        public const int ACTUAL_LIC_VER = 1;
        /// <summary>
        /// Folder of the running executable with a trailing backslash, so callers can append
        /// relative paths such as the Configuration folder directly.
        /// </summary>
        public static string AppPath = Conversions.ToString(Path.GetDirectoryName(Application.ExecutablePath)) + "\\";

        private static Image _Logo = null;

        public static Image Logo{
            get { return _Logo; }

            set { _Logo = value; }
        }

        private static string _ApplicationTitle = string.Empty;

        public static string ApplicationTitle{
            get { return _ApplicationTitle; }

            set { _ApplicationTitle = value; }
        }

        public static string GetProductTitle(){
            // IIf evaluates both arguments and then returns ApplicationTitle, or
            // ModuleLicense.Application_ProductName when the title is empty; Strings.Len counts a
            // null title as 0.
            return Conversions.ToString(Interaction.IIf(Strings.Len(ApplicationTitle) == 0, (object) ModuleLicense.Application_ProductName, (object) ApplicationTitle));
        }

        /// <summary>
        /// Returns the trimmed ASCII text of the file, or an empty string when the file does not
        /// exist.
        /// </summary>
        public static string ReadFile(string filepath){
            string str = string.Empty;
            if (File.Exists(filepath)){
                using (FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read)){
                    byte[] buffer = new byte[1024 + 1];
                    int num = 1024;
                    StringBuilder sb = new StringBuilder();
                    // The loop keeps reading while each read fills all 1024 bytes and stops after
                    // the first shorter read. For example, a 2500-byte file is read as 1024, 1024
                    // and 452 bytes; a 1024-byte file ends with a zero-byte read. The extra byte
                    // in the buffer is never filled.
                    while (num == buffer.Length - 1)
                    {
                        num = fileStream.Read(buffer, 0, 1024);
                        // Encoding.ASCII turns any byte above 127 into '?', so non-ASCII content
                        // does not survive.
                        sb.Append(Encoding.ASCII.GetString(buffer, 0, num));
                    }

                    str = sb.ToString().Trim();
                    fileStream.Close();
                }
            }

            return str;
        }

        private static string _PhoneNumber = "+39 000 0000000";

        public static string PhoneNumber{
            get { return _PhoneNumber; }

            set { _PhoneNumber = value; }
        }

        private static string _EMailAddress = "info@vendor.example";

        public static string EMailAddress{
            get { return _EMailAddress; }

            set { _EMailAddress = value; }
        }

        private static bool _AskDemo = true;

        public static bool AskDemo{
            get { return _AskDemo; }

            set { _AskDemo = value; }
        }

        private static int _ExpireWarningDays = 30;

        public static int ExpireWarningDays{
            get { return _ExpireWarningDays; }

            set { _ExpireWarningDays = value; }
        }

        private static bool _noSoftwareTimeout = false;

        public static bool NoSoftwareTimeout{
            get { return _noSoftwareTimeout; }

            set { _noSoftwareTimeout = value; }
        }

        private static bool _noWaitCheckLicenseTimeout = false;

        /// <summary>
        /// Read by FormStartup_Load to skip the countdown before the demo button is enabled.
        /// </summary>
        public static bool NoWaitCheckLicenseTimeout{
            get { return _noWaitCheckLicenseTimeout; }

            set { _noWaitCheckLicenseTimeout = value; }
        }

        public enum eScaleType
        {
            None,
            Serial,
            TCP,
        }

        /// <summary>
        /// A serial scale uses only SerialPortName, and a TCP scale uses TCPAddress and TCPPort; a
        /// default value has ScaleType None and null or zero fields.
        /// </summary>
        public struct stFoundScale
        {
            public Common.eScaleType ScaleType;
            public string SerialPortName;
            public string TCPAddress;
            public int TCPPort;
        }
    }
    
    

    internal sealed class ModuleCheckScales
    {
        /// <summary>
        /// Parses entries such as "COM:COM3;TCP:host:502;" into one Serial and one TCP descriptor.
        /// Blank entries, including the one after a trailing ';', are skipped.
        /// </summary>
        public static List<Common.stFoundScale> ScaleListFromString(string sScales){
            List<Common.stFoundScale> list = new List<Common.stFoundScale>();
            foreach (string str1 in sScales.Split(new char[1]{';'})){
                string str2 = str1;
                // The blank test trims the entry, but the prefix checks below do not, so "
                // COM:COM3" is added with ScaleType None.
                if (Operators.CompareString(str2.Trim(), "", false) != 0){
                    Common.stFoundScale stFoundScale;
                    stFoundScale = default(Common.stFoundScale);
                    if (str2.StartsWith("COM:")){
                        stFoundScale.ScaleType = Common.eScaleType.Serial;
                        stFoundScale.SerialPortName = str2.Substring(4);
                    }
                    else if (str2.StartsWith("TCP:")){
                        stFoundScale.ScaleType = Common.eScaleType.TCP;
                        string[] strArray = str2.Substring(4).Split(':');
                        // Only a host:port pair is accepted. With any other number of ':' parts,
                        // the entry keeps ScaleType TCP with a null address and port 0. A
                        // non-numeric port makes Conversions.ToInteger throw out of this method.
                        if (strArray.Length == 2){
                            stFoundScale.TCPAddress = strArray[0];
                            stFoundScale.TCPPort = Conversions.ToInteger(strArray[1]);
                        }
                    }

                    // Entries with an unknown prefix are still added, as ScaleType None.
                    list.Add(stFoundScale);
                }
            }

            return list;
        }

        /// <summary>
        /// Produces the format read by ScaleListFromString, with a ';' after every entry. Entries
        /// of type None are left out, so they do not survive a round trip.
        /// </summary>
        public static string ScaleListToString(List<Common.stFoundScale> _list){
            string str = string.Empty;
            foreach (Common.stFoundScale stFoundScale in _list){
                switch (stFoundScale.ScaleType){
                    case Common.eScaleType.Serial:
                        str = str + "COM:" + stFoundScale.SerialPortName + ";";
                        break;
                    case Common.eScaleType.TCP:
                        str = str + "TCP:" + stFoundScale.TCPAddress + ":" + Conversions.ToString(stFoundScale.TCPPort) +
                              ";";
                        break;
                }
            }

            return str;
        }

        public static List<Common.stFoundScale> GetConfiguredScales(){
            List<Common.stFoundScale> list = new List<Common.stFoundScale>();
            // Each *.xml file in Configuration\ComConfig\Scales under the application folder
            // describes one scale.
            DirectoryInfo directoryInfo = new DirectoryInfo(Common.AppPath + "Configuration\\ComConfig\\Scales");
            if (directoryInfo.Exists){
                FileInfo[] files = directoryInfo.GetFiles("*.xml");
                for (int index = 0; index < files.Length; ++index){
                    FileInfo fileInfo = files[index];
                    try{
                        Common.stFoundScale stFoundScale;
                        stFoundScale = default(Common.stFoundScale);
                        System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                        // A null XmlResolver stops the loader from fetching external DTDs or
                        // entities while parsing these files.
                        xmlDocument.XmlResolver = null;
                        xmlDocument.Load(fileInfo.FullName);
                        System.Xml.XmlNode documentElement = xmlDocument.DocumentElement;
                        System.Xml.XmlNode xmlNode = documentElement.SelectSingleNode("CommunicationMode");
                        // The mode is matched case-insensitively because it is upper-cased; USECOM
                        // reads Port, and USETCP reads IPAddress and IPPort.
                        string mode = xmlNode.InnerText.ToUpper().Trim();
                        if (Operators.CompareString(mode, "USECOM", false) == 0){
                            stFoundScale.ScaleType = Common.eScaleType.Serial;
                            System.Xml.XmlNode portNode = documentElement.SelectSingleNode("Port");
                            stFoundScale.SerialPortName = portNode.InnerText;
                        }
                        else if (Operators.CompareString(mode, "USETCP", false) == 0){
                            stFoundScale.ScaleType = Common.eScaleType.TCP;
                            System.Xml.XmlNode addressNode = documentElement.SelectSingleNode("IPAddress");
                            System.Xml.XmlNode ipPortNode = documentElement.SelectSingleNode("IPPort");
                            stFoundScale.TCPAddress = addressNode.InnerText;
                            stFoundScale.TCPPort = Conversions.ToInteger(ipPortNode.InnerText);
                        }

                        // A file with any other mode is still added, as ScaleType None.
                        list.Add(stFoundScale);
                    }
                    catch (Exception ex){
                        ProjectData.SetProjectError(ex);
                        ProjectData.ClearProjectError();
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the configured scales whose connection also appears in
        /// ModuleLicense.OtherInstancesScales. Serial entries match on port name, and TCP entries
        /// match on both address and port.
        /// </summary>
        public static List<Common.stFoundScale> CheckMultipleInstancesScales(){
            List<Common.stFoundScale> list = new List<Common.stFoundScale>();
            List<Common.stFoundScale> configuredScales = ModuleCheckScales.GetConfiguredScales();
            // A configured scale is added once for each matching entry in the other list, so the
            // result can contain duplicates; None entries never match because no case handles
            // them.
            foreach (Common.stFoundScale otherInstancesScale in ModuleLicense.OtherInstancesScales){
                foreach (Common.stFoundScale stFoundScale1 in configuredScales){
                    Common.stFoundScale stFoundScale2 = stFoundScale1;
                    if (otherInstancesScale.ScaleType == stFoundScale2.ScaleType){
                        switch (otherInstancesScale.ScaleType){
                            case Common.eScaleType.Serial:
                                // CompareString with false is a binary, case-sensitive comparison,
                                // so "COM3" and "com3" count as different.
                                if (Operators.CompareString(otherInstancesScale.SerialPortName,
                                    stFoundScale2.SerialPortName, false) == 0) list.Add(stFoundScale2);
                                break;
                            case Common.eScaleType.TCP:
                                if (Operators.CompareString(otherInstancesScale.TCPAddress, stFoundScale2.TCPAddress,
                                    false) == 0 && otherInstancesScale.TCPPort == stFoundScale2.TCPPort)
                                    list.Add(stFoundScale2);
                                break;
                        }
                    }
                }
            }

            return list;
        }
    }

    public sealed class DataManager{
        /// <summary>
        /// strCnn, DBtarget, TableTarget and columnTarget are process-wide settings shared by
        /// Retrieve and InsUpd.
        /// </summary>
        public static string strCnn;
        public static string DBtarget = string.Empty;
        public static string TableTarget = string.Empty;
        public static string columnTarget = string.Empty;

        /// <summary>
        /// Returns the first column of the first row as a string, or an empty string for no row, a
        /// DB null, or any query error.
        /// </summary>
        public static string Retrieve(){
            // The non-short-circuit | evaluates all three checks; if any target name is empty, a
            // plain Exception is thrown before a connection is created.
            if (Operators.CompareString(DataManager.columnTarget, string.Empty, false) == 0 |
                Operators.CompareString(DataManager.DBtarget, string.Empty, false) == 0 |
                Operators.CompareString(DataManager.TableTarget, string.Empty, false) == 0) throw new Exception();
            SqlConnection sqlConnection = new SqlConnection(DataManager.strCnn);
            string cmdText = string.Format("Select {0} from {1}.dbo.{2}", (object) DataManager.columnTarget,
                (object) DataManager.DBtarget, (object) DataManager.TableTarget);
            SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConnection);
            object obj = (object) null;
            try{
                sqlConnection.Open();
                obj = RuntimeHelpers.GetObjectValue(sqlCommand.ExecuteScalar());
                sqlConnection.Close();
            }
            catch (Exception ex1){
                ProjectData.SetProjectError(ex1);
                Exception ex2 = ex1;
                // Errors whose message begins with "ERROR 50001" are swallowed without a message
                // box; any other error is shown. In both cases obj stays null and the method
                // returns "".
                if (!ex2.Message.ToUpper().StartsWith("ERROR 50001")){
                    Interaction.MsgBox((object) ("QUERY ERROR " + ex2.Message));
                }

                ProjectData.ClearProjectError();
            }
            finally{
                // This runs after the Close in the try block as well; closing an already closed
                // SqlConnection is allowed.
                if (sqlConnection != null) sqlConnection.Close();
                ((Component) sqlConnection).Dispose();
            }

            if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(obj)) | obj == null)
                return "";
            else
            {
                return obj.ToString();
            }
        }

        /// <summary>
        /// Writes _code through Retrieve's result: a non-empty current value leads to an UPDATE
        /// with no WHERE clause, which sets the column in every row, and an empty result leads to
        /// an INSERT of one row. A failed Retrieve also returns "", so that case takes the INSERT
        /// path.
        /// </summary>
        public static void InsUpd(string _code){
            string str;
            if (Operators.CompareString(DataManager.Retrieve(), string.Empty, false) != 0)
                str = string.Format("UPDATE {0}.dbo.{1} SET {2}= @code",
                    new object[3]{
                        (object) DataManager.DBtarget, (object) DataManager.TableTarget,
                        (object) DataManager.columnTarget
                    });
            else{
                str = string.Format("INSERT INTO {0}.dbo.{1} ({2}) VALUES(@code)", (object) DataManager.DBtarget,
                    (object) DataManager.TableTarget, (object) DataManager.columnTarget);
            }

            SqlCommand sqlCommand = new SqlCommand();
            SqlConnection sqlConnection = new SqlConnection(DataManager.strCnn);
            try{
                sqlConnection.Open();
                sqlCommand = new SqlCommand(str, sqlConnection);
                // The value goes through the @code parameter rather than being formatted into the
                // SQL, and a null code is stored as an empty string.
                sqlCommand.Parameters.AddWithValue("@code", _code ?? string.Empty);
                sqlCommand.ExecuteNonQuery();
                sqlConnection.Close();
            }
            catch (Exception ex1){
                ProjectData.SetProjectError(ex1);
                Exception ex2 = ex1;
                // The same "ERROR 50001" filter as Retrieve applies; other failures show the SQL
                // text with the message, and no error is passed to the caller.
                if (!ex2.Message.ToUpper().StartsWith("ERROR 50001")){
                    Interaction.MsgBox((object) ("QUERY ERROR " + str + " " + ex2.Message));
                }

                ProjectData.ClearProjectError();
            }
            finally{
                if (sqlConnection != null) sqlConnection.Close();
                ((Component) sqlCommand).Dispose();
                // The empty SqlCommand built at the start of the method is replaced inside the try
                // block and is never disposed; only the last command assigned is disposed here.
                sqlCommand = (SqlCommand) null;
                ((Component) sqlConnection).Dispose();
            }
        }
    }
}
