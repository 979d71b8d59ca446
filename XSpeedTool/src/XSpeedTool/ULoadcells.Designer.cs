namespace XSpeedTool
{
    partial class ULoadcells
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.picTool = new System.Windows.Forms.PictureBox();
            this.pnlCells = new System.Windows.Forms.Panel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.uchkEnableUnbalance = new TallaLin.BaseUserControls.UCheckBox();
            this.utxtMaxUnbalance = new TallaLin.BaseUserControls.UTextBox();
            this.lblMaxUnbalance = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.utxtMaxUnbalanceZero = new TallaLin.BaseUserControls.UTextBox();
            this.lblMaxUnbalanceZero = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.utxtUnbalanceAlarmTime = new TallaLin.BaseUserControls.UTextBox();
            this.lblUnbalanceAlarmTime = new System.Windows.Forms.Label();
            this.btnStoreImbalance = new System.Windows.Forms.Button();
            this.btnSendUnbalance = new System.Windows.Forms.Button();
            this.btnEqualization = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).BeginInit();
            this.pnlCells.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(34, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(85, 20);
            this.lblTitle.TabIndex = 10;
            this.lblTitle.Text = "Loadcells";
            // 
            // picTool
            // 
            this.picTool.Image = global::XSpeedTool.Properties.Resources.icona_celle_black;
            this.picTool.Location = new System.Drawing.Point(10, 11);
            this.picTool.Name = "picTool";
            this.picTool.Size = new System.Drawing.Size(20, 18);
            this.picTool.TabIndex = 9;
            this.picTool.TabStop = false;
            // 
            // pnlCells
            // 
            this.pnlCells.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCells.AutoScroll = true;
            this.pnlCells.Controls.Add(this.lblStatus);
            this.pnlCells.Location = new System.Drawing.Point(10, 108);
            this.pnlCells.Name = "pnlCells";
            this.pnlCells.Size = new System.Drawing.Size(830, 390);
            this.pnlCells.TabIndex = 11;
            // 
            // lblStatus
            // 
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(0, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(830, 390);
            this.lblStatus.TabIndex = 11;
            this.lblStatus.Text = "Status";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblStatus.Visible = false;
            // 
            // uchkEnableUnbalance
            // 
            this.uchkEnableUnbalance.Checked = false;
            this.uchkEnableUnbalance.Id = null;
            this.uchkEnableUnbalance.Location = new System.Drawing.Point(10, 76);
            this.uchkEnableUnbalance.Name = "uchkEnableUnbalance";
            this.uchkEnableUnbalance.Size = new System.Drawing.Size(282, 26);
            this.uchkEnableUnbalance.TabIndex = 104;
            this.uchkEnableUnbalance.TextValue = "Enable";
            this.uchkEnableUnbalance.Visible = false;
            this.uchkEnableUnbalance.Selected += new TallaLin.BaseUserControls.UCheckBox.SelectedDelegate(this.uchkEnableUnbalance_Selected);
            // 
            // utxtMaxUnbalance
            // 
            this.utxtMaxUnbalance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtMaxUnbalance.Enabled = false;
            this.utxtMaxUnbalance.Id = null;
            this.utxtMaxUnbalance.Location = new System.Drawing.Point(149, 35);
            this.utxtMaxUnbalance.Name = "utxtMaxUnbalance";
            this.utxtMaxUnbalance.Size = new System.Drawing.Size(86, 26);
            this.utxtMaxUnbalance.TabIndex = 106;
            this.utxtMaxUnbalance.TextValue = "";
            // 
            // lblMaxUnbalance
            // 
            this.lblMaxUnbalance.AutoSize = true;
            this.lblMaxUnbalance.Font = new System.Drawing.Font("Noto Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMaxUnbalance.Location = new System.Drawing.Point(10, 39);
            this.lblMaxUnbalance.Name = "lblMaxUnbalance";
            this.lblMaxUnbalance.Size = new System.Drawing.Size(99, 18);
            this.lblMaxUnbalance.TabIndex = 105;
            this.lblMaxUnbalance.Text = "Max unbalance";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Noto Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(241, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(19, 18);
            this.label1.TabIndex = 107;
            this.label1.Text = "%";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Noto Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(530, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(19, 18);
            this.label2.TabIndex = 110;
            this.label2.Text = "%";
            // 
            // utxtMaxUnbalanceZero
            // 
            this.utxtMaxUnbalanceZero.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtMaxUnbalanceZero.Enabled = false;
            this.utxtMaxUnbalanceZero.Id = null;
            this.utxtMaxUnbalanceZero.Location = new System.Drawing.Point(438, 35);
            this.utxtMaxUnbalanceZero.Name = "utxtMaxUnbalanceZero";
            this.utxtMaxUnbalanceZero.Size = new System.Drawing.Size(86, 26);
            this.utxtMaxUnbalanceZero.TabIndex = 109;
            this.utxtMaxUnbalanceZero.TextValue = "";
            // 
            // lblMaxUnbalanceZero
            // 
            this.lblMaxUnbalanceZero.AutoSize = true;
            this.lblMaxUnbalanceZero.Font = new System.Drawing.Font("Noto Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMaxUnbalanceZero.Location = new System.Drawing.Point(299, 39);
            this.lblMaxUnbalanceZero.Name = "lblMaxUnbalanceZero";
            this.lblMaxUnbalanceZero.Size = new System.Drawing.Size(128, 18);
            this.lblMaxUnbalanceZero.TabIndex = 108;
            this.lblMaxUnbalanceZero.Text = "Max unbalance zero";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Noto Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(817, 39);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(14, 18);
            this.label3.TabIndex = 113;
            this.label3.Text = "s";
            // 
            // utxtUnbalanceAlarmTime
            // 
            this.utxtUnbalanceAlarmTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtUnbalanceAlarmTime.Enabled = false;
            this.utxtUnbalanceAlarmTime.Id = null;
            this.utxtUnbalanceAlarmTime.Location = new System.Drawing.Point(725, 35);
            this.utxtUnbalanceAlarmTime.Name = "utxtUnbalanceAlarmTime";
            this.utxtUnbalanceAlarmTime.Size = new System.Drawing.Size(86, 26);
            this.utxtUnbalanceAlarmTime.TabIndex = 112;
            this.utxtUnbalanceAlarmTime.TextValue = "";
            // 
            // lblUnbalanceAlarmTime
            // 
            this.lblUnbalanceAlarmTime.AutoSize = true;
            this.lblUnbalanceAlarmTime.Font = new System.Drawing.Font("Noto Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnbalanceAlarmTime.Location = new System.Drawing.Point(583, 39);
            this.lblUnbalanceAlarmTime.Name = "lblUnbalanceAlarmTime";
            this.lblUnbalanceAlarmTime.Size = new System.Drawing.Size(139, 18);
            this.lblUnbalanceAlarmTime.TabIndex = 111;
            this.lblUnbalanceAlarmTime.Text = "Unbalance alarm time";
            // 
            // btnStoreImbalance
            // 
            this.btnStoreImbalance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStoreImbalance.BackColor = System.Drawing.Color.Black;
            this.btnStoreImbalance.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnStoreImbalance.FlatAppearance.BorderSize = 0;
            this.btnStoreImbalance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStoreImbalance.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStoreImbalance.ForeColor = System.Drawing.Color.White;
            this.btnStoreImbalance.Location = new System.Drawing.Point(427, 523);
            this.btnStoreImbalance.Name = "btnStoreImbalance";
            this.btnStoreImbalance.Size = new System.Drawing.Size(203, 25);
            this.btnStoreImbalance.TabIndex = 114;
            this.btnStoreImbalance.Text = "Store load";
            this.btnStoreImbalance.UseVisualStyleBackColor = false;
            this.btnStoreImbalance.Click += new System.EventHandler(this.btnStoreImbalance_Click);
            // 
            // btnSendUnbalance
            // 
            this.btnSendUnbalance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSendUnbalance.BackColor = System.Drawing.Color.Black;
            this.btnSendUnbalance.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSendUnbalance.FlatAppearance.BorderSize = 0;
            this.btnSendUnbalance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSendUnbalance.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSendUnbalance.ForeColor = System.Drawing.Color.White;
            this.btnSendUnbalance.Location = new System.Drawing.Point(637, 523);
            this.btnSendUnbalance.Name = "btnSendUnbalance";
            this.btnSendUnbalance.Size = new System.Drawing.Size(203, 25);
            this.btnSendUnbalance.TabIndex = 115;
            this.btnSendUnbalance.Text = "Send unbalance";
            this.btnSendUnbalance.UseVisualStyleBackColor = false;
            this.btnSendUnbalance.Click += new System.EventHandler(this.btnSendUnbalance_Click);
            // 
            // btnEqualization
            // 
            this.btnEqualization.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEqualization.BackColor = System.Drawing.Color.Black;
            this.btnEqualization.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEqualization.FlatAppearance.BorderSize = 0;
            this.btnEqualization.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEqualization.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEqualization.ForeColor = System.Drawing.Color.White;
            this.btnEqualization.Location = new System.Drawing.Point(9, 523);
            this.btnEqualization.Name = "btnEqualization";
            this.btnEqualization.Size = new System.Drawing.Size(203, 25);
            this.btnEqualization.TabIndex = 116;
            this.btnEqualization.Text = "Start equalization";
            this.btnEqualization.UseVisualStyleBackColor = false;
            this.btnEqualization.Click += new System.EventHandler(this.btnEqualization_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.BackColor = System.Drawing.Color.Black;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(218, 523);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(203, 25);
            this.btnCancel.TabIndex = 117;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ULoadcells
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnEqualization);
            this.Controls.Add(this.btnSendUnbalance);
            this.Controls.Add(this.btnStoreImbalance);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.utxtUnbalanceAlarmTime);
            this.Controls.Add(this.lblUnbalanceAlarmTime);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.utxtMaxUnbalanceZero);
            this.Controls.Add(this.lblMaxUnbalanceZero);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.utxtMaxUnbalance);
            this.Controls.Add(this.lblMaxUnbalance);
            this.Controls.Add(this.uchkEnableUnbalance);
            this.Controls.Add(this.pnlCells);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTool);
            this.Name = "ULoadcells";
            this.Load += new System.EventHandler(this.ULoadcells_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).EndInit();
            this.pnlCells.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTool;
        private System.Windows.Forms.Panel pnlCells;
        private TallaLin.BaseUserControls.UCheckBox uchkEnableUnbalance;
        private TallaLin.BaseUserControls.UTextBox utxtMaxUnbalance;
        private System.Windows.Forms.Label lblMaxUnbalance;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private TallaLin.BaseUserControls.UTextBox utxtMaxUnbalanceZero;
        private System.Windows.Forms.Label lblMaxUnbalanceZero;
        private System.Windows.Forms.Label label3;
        private TallaLin.BaseUserControls.UTextBox utxtUnbalanceAlarmTime;
        private System.Windows.Forms.Label lblUnbalanceAlarmTime;
        private System.Windows.Forms.Button btnStoreImbalance;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnSendUnbalance;
        private System.Windows.Forms.Button btnEqualization;
        private System.Windows.Forms.Button btnCancel;
    }
}
