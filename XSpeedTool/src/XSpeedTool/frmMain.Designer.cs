using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace XSpeedTool
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.spcMain = new System.Windows.Forms.SplitContainer();
            this.btnIconize = new System.Windows.Forms.Button();
            this.btnResize = new System.Windows.Forms.Button();
            this.lblSwRelease = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.spcSidebar = new System.Windows.Forms.SplitContainer();
            this.lblOnline = new System.Windows.Forms.Label();
            this.lblConnectionState = new System.Windows.Forms.Label();
            this.lblReleaseValue = new System.Windows.Forms.Label();
            this.lblSNValue = new System.Windows.Forms.Label();
            this.lblDeviceValue = new System.Windows.Forms.Label();
            this.lblRelease = new System.Windows.Forms.Label();
            this.lblSN = new System.Windows.Forms.Label();
            this.lblDevice = new System.Windows.Forms.Label();
            this.tmrTest = new System.Windows.Forms.Timer(this.components);
            this.tmrCom = new System.Windows.Forms.Timer(this.components);
            this.tmrCapture = new System.Windows.Forms.Timer(this.components);
            this.tmrSave = new System.Windows.Forms.Timer(this.components);
            this.usldOffline = new XSpeedTool.BaseUserControls.USlide();
            this.pgbProgress = new TallaLin.BaseUserControls.UProgressBar();
            this.uctWeight = new XSpeedTool.UWeight();
            ((System.ComponentModel.ISupportInitialize)(this.spcMain)).BeginInit();
            this.spcMain.Panel1.SuspendLayout();
            this.spcMain.Panel2.SuspendLayout();
            this.spcMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spcSidebar)).BeginInit();
            this.spcSidebar.Panel1.SuspendLayout();
            this.spcSidebar.Panel2.SuspendLayout();
            this.spcSidebar.SuspendLayout();
            this.SuspendLayout();
            // 
            // spcMain
            // 
            this.spcMain.BackColor = System.Drawing.Color.FromArgb(92, 151, 193);
            this.spcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spcMain.IsSplitterFixed = true;
            this.spcMain.Location = new System.Drawing.Point(0, 0);
            this.spcMain.Margin = new System.Windows.Forms.Padding(0);
            this.spcMain.Name = "spcMain";
            this.spcMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spcMain.Panel1
            // 
            this.spcMain.Panel1.BackColor = System.Drawing.Color.Black;
            this.spcMain.Panel1.Controls.Add(this.btnIconize);
            this.spcMain.Panel1.Controls.Add(this.btnResize);
            this.spcMain.Panel1.Controls.Add(this.lblSwRelease);
            this.spcMain.Panel1.Controls.Add(this.btnClose);
            this.spcMain.Panel1.Controls.Add(this.pictureBox1);
            this.spcMain.Panel1.Controls.Add(this.picLogo);
            this.spcMain.Panel1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.spcMain_Panel1_MouseDoubleClick);
            this.spcMain.Panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.spcMain_Panel1_MouseDown);
            this.spcMain.Panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.spcMain_Panel1_MouseMove);
            this.spcMain.Panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.spcMain_Panel1_MouseUp);
            this.spcMain.Panel1MinSize = 35;
            // 
            // spcMain.Panel2
            // 
            this.spcMain.Panel2.Controls.Add(this.spcSidebar);
            this.spcMain.Size = new System.Drawing.Size(1024, 720);
            this.spcMain.SplitterDistance = 35;
            this.spcMain.SplitterWidth = 2;
            this.spcMain.TabIndex = 0;
            // 
            // btnIconize
            // 
            this.btnIconize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIconize.BackgroundImage = global::XSpeedTool.Properties.Resources.Minimize;
            this.btnIconize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnIconize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnIconize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnIconize.Location = new System.Drawing.Point(922, 7);
            this.btnIconize.Name = "btnIconize";
            this.btnIconize.Size = new System.Drawing.Size(27, 27);
            this.btnIconize.TabIndex = 5;
            this.btnIconize.UseVisualStyleBackColor = true;
            this.btnIconize.Click += new System.EventHandler(this.btnIconize_Click);
            // 
            // btnResize
            // 
            this.btnResize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResize.BackgroundImage = global::XSpeedTool.Properties.Resources.Maximize;
            this.btnResize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnResize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnResize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnResize.Location = new System.Drawing.Point(957, 7);
            this.btnResize.Name = "btnResize";
            this.btnResize.Size = new System.Drawing.Size(27, 27);
            this.btnResize.TabIndex = 4;
            this.btnResize.UseVisualStyleBackColor = true;
            this.btnResize.Click += new System.EventHandler(this.btnResize_Click);
            // 
            // lblSwRelease
            // 
            this.lblSwRelease.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSwRelease.AutoSize = true;
            this.lblSwRelease.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSwRelease.ForeColor = System.Drawing.Color.White;
            this.lblSwRelease.Location = new System.Drawing.Point(111, 10);
            this.lblSwRelease.Name = "lblSwRelease";
            this.lblSwRelease.Size = new System.Drawing.Size(49, 16);
            this.lblSwRelease.TabIndex = 3;
            this.lblSwRelease.Text = "xx.xx.xx";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackgroundImage = global::XSpeedTool.Properties.Resources.Close3;
            this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Location = new System.Drawing.Point(991, 7);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(27, 27);
            this.btnClose.TabIndex = 2;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::XSpeedTool.Properties.Resources.Logo_x_speed;
            this.pictureBox1.Location = new System.Drawing.Point(784, 11);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(118, 14);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // picLogo
            // 
            this.picLogo.Image = global::XSpeedTool.Properties.Resources.logo;
            this.picLogo.Location = new System.Drawing.Point(10, 11);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(74, 13);
            this.picLogo.TabIndex = 0;
            this.picLogo.TabStop = false;
            // 
            // spcSidebar
            // 
            this.spcSidebar.BackColor = System.Drawing.Color.White;
            this.spcSidebar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcSidebar.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spcSidebar.IsSplitterFixed = true;
            this.spcSidebar.Location = new System.Drawing.Point(0, 0);
            this.spcSidebar.Margin = new System.Windows.Forms.Padding(0);
            this.spcSidebar.Name = "spcSidebar";
            // 
            // spcSidebar.Panel1
            // 
            this.spcSidebar.Panel1.BackColor = System.Drawing.Color.Black;
            this.spcSidebar.Panel1.Controls.Add(this.lblOnline);
            this.spcSidebar.Panel1.Controls.Add(this.usldOffline);
            this.spcSidebar.Panel1.Controls.Add(this.lblConnectionState);
            this.spcSidebar.Panel1.Controls.Add(this.pgbProgress);
            this.spcSidebar.Panel1.Controls.Add(this.lblReleaseValue);
            this.spcSidebar.Panel1.Controls.Add(this.lblSNValue);
            this.spcSidebar.Panel1.Controls.Add(this.lblDeviceValue);
            this.spcSidebar.Panel1.Controls.Add(this.lblRelease);
            this.spcSidebar.Panel1.Controls.Add(this.lblSN);
            this.spcSidebar.Panel1.Controls.Add(this.lblDevice);
            this.spcSidebar.Panel1MinSize = 140;
            // 
            // spcSidebar.Panel2
            // 
            this.spcSidebar.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.spcSidebar.Panel2.Controls.Add(this.uctWeight);
            this.spcSidebar.Panel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.spcSidebar_Panel2_MouseDown);
            this.spcSidebar.Panel2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.spcSidebar_Panel2_MouseMove);
            this.spcSidebar.Panel2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.spcSidebar_Panel2_MouseUp);
            this.spcSidebar.Size = new System.Drawing.Size(1024, 683);
            this.spcSidebar.SplitterDistance = 140;
            this.spcSidebar.SplitterWidth = 2;
            this.spcSidebar.TabIndex = 0;
            // 
            // lblOnline
            // 
            this.lblOnline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblOnline.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOnline.ForeColor = System.Drawing.Color.White;
            this.lblOnline.Location = new System.Drawing.Point(66, 628);
            this.lblOnline.Name = "lblOnline";
            this.lblOnline.Size = new System.Drawing.Size(62, 18);
            this.lblOnline.TabIndex = 10;
            this.lblOnline.Text = "On-line";
            this.lblOnline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblConnectionState
            // 
            this.lblConnectionState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblConnectionState.BackColor = System.Drawing.Color.DarkGray;
            this.lblConnectionState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblConnectionState.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblConnectionState.Location = new System.Drawing.Point(15, 660);
            this.lblConnectionState.Name = "lblConnectionState";
            this.lblConnectionState.Size = new System.Drawing.Size(10, 6);
            this.lblConnectionState.TabIndex = 8;
            // 
            // lblReleaseValue
            // 
            this.lblReleaseValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblReleaseValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReleaseValue.ForeColor = System.Drawing.Color.White;
            this.lblReleaseValue.Location = new System.Drawing.Point(10, 590);
            this.lblReleaseValue.Name = "lblReleaseValue";
            this.lblReleaseValue.Size = new System.Drawing.Size(120, 18);
            this.lblReleaseValue.TabIndex = 5;
            this.lblReleaseValue.Text = "00.00.00.0000";
            this.lblReleaseValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSNValue
            // 
            this.lblSNValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSNValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSNValue.ForeColor = System.Drawing.Color.White;
            this.lblSNValue.Location = new System.Drawing.Point(10, 540);
            this.lblSNValue.Name = "lblSNValue";
            this.lblSNValue.Size = new System.Drawing.Size(120, 18);
            this.lblSNValue.TabIndex = 4;
            this.lblSNValue.Text = "0000000000";
            this.lblSNValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDeviceValue
            // 
            this.lblDeviceValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDeviceValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceValue.ForeColor = System.Drawing.Color.White;
            this.lblDeviceValue.Location = new System.Drawing.Point(10, 490);
            this.lblDeviceValue.Name = "lblDeviceValue";
            this.lblDeviceValue.Size = new System.Drawing.Size(120, 18);
            this.lblDeviceValue.TabIndex = 3;
            this.lblDeviceValue.Text = "00000000";
            this.lblDeviceValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRelease
            // 
            this.lblRelease.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRelease.AutoSize = true;
            this.lblRelease.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRelease.ForeColor = System.Drawing.Color.White;
            this.lblRelease.Location = new System.Drawing.Point(6, 570);
            this.lblRelease.Name = "lblRelease";
            this.lblRelease.Size = new System.Drawing.Size(66, 16);
            this.lblRelease.TabIndex = 2;
            this.lblRelease.Text = "Release";
            // 
            // lblSN
            // 
            this.lblSN.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSN.AutoSize = true;
            this.lblSN.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSN.ForeColor = System.Drawing.Color.White;
            this.lblSN.Location = new System.Drawing.Point(6, 520);
            this.lblSN.Name = "lblSN";
            this.lblSN.Size = new System.Drawing.Size(36, 16);
            this.lblSN.TabIndex = 1;
            this.lblSN.Text = "S.N.";
            // 
            // lblDevice
            // 
            this.lblDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDevice.AutoSize = true;
            this.lblDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDevice.ForeColor = System.Drawing.Color.White;
            this.lblDevice.Location = new System.Drawing.Point(6, 470);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(56, 16);
            this.lblDevice.TabIndex = 0;
            this.lblDevice.Text = "Device";
            // 
            // tmrTest
            // 
            this.tmrTest.Tick += new System.EventHandler(this.tmrTest_Tick);
            // 
            // tmrCom
            // 
            this.tmrCom.Interval = 500;
            this.tmrCom.Tick += new System.EventHandler(this.tmrCom_Tick);
            // 
            // tmrCapture
            // 
            this.tmrCapture.Interval = 500;
            this.tmrCapture.Tick += new System.EventHandler(this.tmrCapture_Tick);
            // 
            // tmrSave
            // 
            this.tmrSave.Interval = 500;
            this.tmrSave.Tick += new System.EventHandler(this.tmrSave_Tick);
            // 
            // usldOffline
            // 
            this.usldOffline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.usldOffline.Cursor = System.Windows.Forms.Cursors.Hand;
            this.usldOffline.Location = new System.Drawing.Point(13, 625);
            this.usldOffline.Name = "usldOffline";
            this.usldOffline.Size = new System.Drawing.Size(44, 22);
            this.usldOffline.Status = XSpeedTool.BaseUserControls.USlide.eStats.Off;
            this.usldOffline.TabIndex = 9;
            // 
            // pgbProgress
            // 
            this.pgbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pgbProgress.BackColor = System.Drawing.Color.Black;
            this.pgbProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pgbProgress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(74)))));
            this.pgbProgress.Location = new System.Drawing.Point(30, 660);
            this.pgbProgress.Name = "pgbProgress";
            this.pgbProgress.Percentage = 0D;
            this.pgbProgress.Size = new System.Drawing.Size(95, 5);
            this.pgbProgress.TabIndex = 7;
            // 
            // uctWeight
            // 
            this.uctWeight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uctWeight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.uctWeight.DictionaryObj = null;
            this.uctWeight.Gross = "-";
            this.uctWeight.Id = null;
            this.uctWeight.Location = new System.Drawing.Point(13, 12);
            this.uctWeight.MaxValue = "Max";
            this.uctWeight.Name = "uctWeight";
            this.uctWeight.Resolution = "e";
            this.uctWeight.Size = new System.Drawing.Size(894, 105);
            this.uctWeight.StableWeight = true;
            this.uctWeight.TabIndex = 0;
            this.uctWeight.Tare = "-";
            this.uctWeight.Unit = "";
            this.uctWeight.Weight = "-";
            this.uctWeight.WeightStatus = XSpeedTool.UWeight.eStatus.Ok;
            this.uctWeight.ZeroEvent += new XSpeedTool.UWeight.ClickFunctionDelegate(this.uctWeight_ZeroEvent);
            this.uctWeight.TareEvent += new XSpeedTool.UWeight.ClickFunctionDelegate(this.uctWeight_TareEvent);
            this.uctWeight.ScaleSwitchEvent += new XSpeedTool.UWeight.ClickFunctionDelegate(this.uctWeight_ScaleSwitchEvent);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 720);
            this.Controls.Add(this.spcMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1024, 720);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.spcMain.Panel1.ResumeLayout(false);
            this.spcMain.Panel1.PerformLayout();
            this.spcMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spcMain)).EndInit();
            this.spcMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.spcSidebar.Panel1.ResumeLayout(false);
            this.spcSidebar.Panel1.PerformLayout();
            this.spcSidebar.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spcSidebar)).EndInit();
            this.spcSidebar.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Window: Globals

        public class ApplicationStyle
        {
            public string top_bar_color = "";
            public string side_bar_color = "";
            public string side_bar_font = "";
            public int side_bar_font_size = -1;
            public string progress_bar_backcolor = "";
            public string progress_bar_forecolor = "";
        }

        private delegate void CommunicationCloseDelegate(object sender);
        private delegate void ProgressValueDelegate(double value);
        private delegate void SetConnectionStateDelegate(BaseCommunicationManager.eConnectionState state, bool as_idsconnected = false);
        private delegate void ShowReleaseDelegate(TallaLin.Scale.FwRelease release);
        private delegate void ShowSerialNoDelegate(string sn);

        public static ushort PRODUCT_CODE = 0x1f4f;
        public static string CLASS_ITEM = "application";
        private static string CONFIGURATION_FILE = "Config.xml";
        private static string LANGUAGE_FOLDER = "Language";
        private static int TIMEOUT = 1000;
        private static int WRJE_TIMEOUT = 1500;
        private static int MAX_RETRY = 3;
        private static int CHEK_REQUEST_INTERVAL = 5;
        private static string SEQUENCE_GET_CHECKSETTINGS = "GetCheckSettings";
        private static string SEQUENCE_SEND_CHECKSETTINGS = "SendCheckSettings";
        private static string SEQUENCE_GET_STARTING_CHECKSETTINGS = "GetStartingCheckSettings";
        private static Color WRONG_COLOR = Color.FromArgb(255, 180, 30, 30);
        private static Color WAITING_COLOR = Color.FromArgb(255, 30, 180, 180);
        private static Color RIGHT_COLOR = Color.FromArgb(255, 30, 180, 30);

        #endregion

        #region Class: SequenceItem
        //*************************************************
        //  Class            : SequenceItem               *
        //  Description      : Nice sequence class        *
        //                                                *
        //*************************************************
        private class SequenceItem
        {
            private int _CurrentState;
            private int _NextState;

            public SequenceItem(int current_state, int next_state)
            {
                _CurrentState = current_state;
                _NextState = next_state;
            }

            public int GetNextState(int current_state, out bool wait)
            {
                wait = false;
                if (_CurrentState == current_state)
                {
                    return _NextState;
                }
                wait = true;
                return current_state;
            }
        }
        #endregion

        #region Class: CommandSequence

        //*************************************************
        //  Class            : CommandSequence            *
        //  Description      : Nice sequence class        *
        //                                                *
        //*************************************************
        private class CommandSequence
        {
            private string _Id;
            private List<SequenceItem> _Items;
            private int _Index;

            public CommandSequence(string id)
            {
                _Id = id;
                _Items = new List<SequenceItem>();
                _Index = 0;
            }

            public string Id
            {
                get { return _Id; }
            }

            public void Add(SequenceItem item)
            {
                _Items.Add(item);
            }

            public bool Finished()
            {
                return (_Items == null);
            }

            public int GetNextState(int current_state)
            {
                int next_state;

                if (_Items == null) return current_state;

                bool wait;
                next_state = _Items[_Index].GetNextState(current_state, out wait);
                if (!wait)
                {
                    _Index++;
                }
                if( _Index >= _Items.Count)
                {
                    _Items = null;
                }
                return next_state;
            }

        }

        #endregion

        #region Class: SendAdcData

        public class SendAdcData
        {
            public enum eSendAdcState { Idle = 0, StartSendBuffer = 1, SendingBuffer = 2, RequestWeight = 3 }

            public const int MAX_BUFFER_ADC_POINTS = 2000;
            public const int MAX_CHUNK_ADCDATA_POINTS = 15;

            private int _BufferSamples;
            private int _Adc0;
            private int[] _AdcData;
            private int _SendIndex;
            private bool _SentAdc0;
            private int _BufferSamplesCounter;
            private int _RequestedBuffer;

            private eSendAdcState _State;
            private bool _Finished;
            private bool _EmptyBuffers;

            public SendAdcData(int buffer_samples, int adc0, double[,] adcdata)
            {
                _BufferSamples = buffer_samples;
                _Adc0 = adc0;
                _AdcData = new int[adcdata.GetLength(0)];
                for (int i = 0; i < _AdcData.Length; i++)
                {
                    _AdcData[i] = (int)adcdata[i, 1];
                }
                _SendIndex = 0;
                _SentAdc0 = false; 
                _BufferSamplesCounter = 0;
                _RequestedBuffer = -1;

                _State = eSendAdcState.Idle;
            }

            public int BufferSamples
            {
                get { return _BufferSamples; }
            }

            public int Adc0
            {
                get { return _Adc0; }
            }

            public int Sendindex
            {
                get { return _SendIndex; }
            }

            public bool SentAdc0
            {
                get { return _SentAdc0; }
                set { _SentAdc0 = value; }
            }

            public int BufferSamplesCounter
            {
                get { return _BufferSamplesCounter; }
                set { _BufferSamplesCounter = value; }
            }

            public int RequestedBuffer
            {
                get { return _RequestedBuffer; }
                set { _RequestedBuffer = value; }
            }

            public eSendAdcState State
            {
                get { return _State; }
                set { _State = value; }
            }

            public bool Finished
            {
                get { return _Finished; }
            }

            public int DataLength
            {
                get { return _AdcData.Length; }
            }

            public bool EmptyBuffers
            {
                get { return _EmptyBuffers; }
                set { _EmptyBuffers = value; }
            }

            public int[] NextChunk()
            {
                int[] chunk;

                if (_SendIndex < _AdcData.Length)
                {
                    chunk = new int[MAX_CHUNK_ADCDATA_POINTS];

                    for (int i = 0; i < MAX_CHUNK_ADCDATA_POINTS; i++)
                    {
                        int adc;
                        if (_SendIndex < _AdcData.Length)
                        {
                            adc = _AdcData[_SendIndex++];
                        }
                        else
                        {
                            _Finished = true;
                            adc = 0;
                        }
                        chunk[i] = adc;
                        _BufferSamplesCounter++;
                    }
                    if (_SendIndex >= _AdcData.Length)
                    {
                        _Finished = true;
                    }
                }
                else
                {
                    _Finished = true;
                    chunk = null;
                }
                return chunk;
            }
        }
        #endregion

        private enum eTool
        {
            First = 0, // Only internal to loop tools
            Analysis = 0,
            Scale = 1,
            Loadcells = 2,
            Test = 3,
            Settings = 4,
            Last = 5 // Only internal to loop tools
        }

        private enum eAskReset
        {
            No = 0,
            Ask = 1,
            Reset = 2,
            Skip = 3
        }

        private enum eSplitPhase
        {
            StartWait = 0,
            ShowCover = 1,
            Split = 2
        }

        private enum esearchdata
        {
            search_start = 0,
            store_data = 1
        }
    }
}
