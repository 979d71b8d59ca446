namespace XSpeedTool
{
    partial class UTest
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblPackageWeightUnit = new System.Windows.Forms.Label();
            this.utxtPackageweight = new TallaLin.BaseUserControls.UTextBox();
            this.lblPackageWeight = new System.Windows.Forms.Label();
            this.lblToleranceUnit = new System.Windows.Forms.Label();
            this.uTxtTolerance = new TallaLin.BaseUserControls.UTextBox();
            this.lblTolerance = new System.Windows.Forms.Label();
            this.uchkReadWeighs = new TallaLin.BaseUserControls.UCheckBox();
            this.lblWeighs = new System.Windows.Forms.Label();
            this.btnClearWeighs = new System.Windows.Forms.Button();
            this.lblWeighsNr = new System.Windows.Forms.Label();
            this.lblWeighsNrValue = new System.Windows.Forms.Label();
            this.lblWeighsMaxValue = new System.Windows.Forms.Label();
            this.lblWeighsMax = new System.Windows.Forms.Label();
            this.lblWeighsMinValue = new System.Windows.Forms.Label();
            this.lblWeighsMin = new System.Windows.Forms.Label();
            this.lblWeighsAvgValue = new System.Windows.Forms.Label();
            this.lblWeighsAvg = new System.Windows.Forms.Label();
            this.lblWeighsDevValue = new System.Windows.Forms.Label();
            this.lblWeighsDev = new System.Windows.Forms.Label();
            this.lblHeadNr = new System.Windows.Forms.Label();
            this.lblHeadWeight = new System.Windows.Forms.Label();
            this.lblHeadDelta = new System.Windows.Forms.Label();
            this.pnlWeighs = new System.Windows.Forms.Panel();
            this.picTool = new System.Windows.Forms.PictureBox();
            this.btnExport = new System.Windows.Forms.Button();
            this.grpBufferedWeighs = new System.Windows.Forms.GroupBox();
            this.btnClearBufferedWeighs = new System.Windows.Forms.Button();
            this.btnReadBufferedWeighs = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).BeginInit();
            this.grpBufferedWeighs.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(34, 7);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(59, 20);
            this.lblTitle.TabIndex = 7;
            this.lblTitle.Text = "Check";
            // 
            // lblPackageWeightUnit
            // 
            this.lblPackageWeightUnit.AutoSize = true;
            this.lblPackageWeightUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPackageWeightUnit.Location = new System.Drawing.Point(233, 49);
            this.lblPackageWeightUnit.Name = "lblPackageWeightUnit";
            this.lblPackageWeightUnit.Size = new System.Drawing.Size(12, 16);
            this.lblPackageWeightUnit.TabIndex = 99;
            this.lblPackageWeightUnit.Text = "-";
            // 
            // utxtPackageweight
            // 
            this.utxtPackageweight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtPackageweight.Id = null;
            this.utxtPackageweight.Location = new System.Drawing.Point(138, 45);
            this.utxtPackageweight.Name = "utxtPackageweight";
            this.utxtPackageweight.Size = new System.Drawing.Size(89, 26);
            this.utxtPackageweight.TabIndex = 98;
            this.utxtPackageweight.TextValue = "";
            // 
            // lblPackageWeight
            // 
            this.lblPackageWeight.AutoSize = true;
            this.lblPackageWeight.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPackageWeight.Location = new System.Drawing.Point(14, 49);
            this.lblPackageWeight.Name = "lblPackageWeight";
            this.lblPackageWeight.Size = new System.Drawing.Size(104, 16);
            this.lblPackageWeight.TabIndex = 97;
            this.lblPackageWeight.Text = "Package weight";
            // 
            // lblToleranceUnit
            // 
            this.lblToleranceUnit.AutoSize = true;
            this.lblToleranceUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblToleranceUnit.Location = new System.Drawing.Point(514, 49);
            this.lblToleranceUnit.Name = "lblToleranceUnit";
            this.lblToleranceUnit.Size = new System.Drawing.Size(12, 16);
            this.lblToleranceUnit.TabIndex = 102;
            this.lblToleranceUnit.Text = "-";
            // 
            // uTxtTolerance
            // 
            this.uTxtTolerance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.uTxtTolerance.Id = null;
            this.uTxtTolerance.Location = new System.Drawing.Point(419, 45);
            this.uTxtTolerance.Name = "uTxtTolerance";
            this.uTxtTolerance.Size = new System.Drawing.Size(89, 26);
            this.uTxtTolerance.TabIndex = 101;
            this.uTxtTolerance.TextValue = "";
            // 
            // lblTolerance
            // 
            this.lblTolerance.AutoSize = true;
            this.lblTolerance.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTolerance.Location = new System.Drawing.Point(295, 49);
            this.lblTolerance.Name = "lblTolerance";
            this.lblTolerance.Size = new System.Drawing.Size(70, 16);
            this.lblTolerance.TabIndex = 100;
            this.lblTolerance.Text = "Tolerance";
            // 
            // uchkReadWeighs
            // 
            this.uchkReadWeighs.Checked = false;
            this.uchkReadWeighs.Id = null;
            this.uchkReadWeighs.Location = new System.Drawing.Point(592, 45);
            this.uchkReadWeighs.Name = "uchkReadWeighs";
            this.uchkReadWeighs.Size = new System.Drawing.Size(161, 26);
            this.uchkReadWeighs.TabIndex = 103;
            this.uchkReadWeighs.TextValue = "Read weighs";
            this.uchkReadWeighs.Selected += new TallaLin.BaseUserControls.UCheckBox.SelectedDelegate(this.uchkReadWeighs_Selected);
            // 
            // lblWeighs
            // 
            this.lblWeighs.BackColor = System.Drawing.Color.Gray;
            this.lblWeighs.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighs.ForeColor = System.Drawing.Color.White;
            this.lblWeighs.Location = new System.Drawing.Point(14, 149);
            this.lblWeighs.Name = "lblWeighs";
            this.lblWeighs.Size = new System.Drawing.Size(818, 25);
            this.lblWeighs.TabIndex = 104;
            this.lblWeighs.Text = "Weighs";
            this.lblWeighs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnClearWeighs
            // 
            this.btnClearWeighs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnClearWeighs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClearWeighs.FlatAppearance.BorderSize = 0;
            this.btnClearWeighs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearWeighs.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClearWeighs.ForeColor = System.Drawing.Color.White;
            this.btnClearWeighs.Location = new System.Drawing.Point(745, 46);
            this.btnClearWeighs.Name = "btnClearWeighs";
            this.btnClearWeighs.Size = new System.Drawing.Size(87, 25);
            this.btnClearWeighs.TabIndex = 126;
            this.btnClearWeighs.Text = "Clear";
            this.btnClearWeighs.UseVisualStyleBackColor = false;
            this.btnClearWeighs.Click += new System.EventHandler(this.btnClearWeighs_Click);
            // 
            // lblWeighsNr
            // 
            this.lblWeighsNr.AutoSize = true;
            this.lblWeighsNr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsNr.Location = new System.Drawing.Point(14, 196);
            this.lblWeighsNr.Name = "lblWeighsNr";
            this.lblWeighsNr.Size = new System.Drawing.Size(25, 16);
            this.lblWeighsNr.TabIndex = 127;
            this.lblWeighsNr.Text = "Nr.";
            // 
            // lblWeighsNrValue
            // 
            this.lblWeighsNrValue.AutoSize = true;
            this.lblWeighsNrValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsNrValue.Location = new System.Drawing.Point(93, 196);
            this.lblWeighsNrValue.Name = "lblWeighsNrValue";
            this.lblWeighsNrValue.Size = new System.Drawing.Size(12, 16);
            this.lblWeighsNrValue.TabIndex = 128;
            this.lblWeighsNrValue.Text = "-";
            // 
            // lblWeighsMaxValue
            // 
            this.lblWeighsMaxValue.AutoSize = true;
            this.lblWeighsMaxValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsMaxValue.Location = new System.Drawing.Point(241, 196);
            this.lblWeighsMaxValue.Name = "lblWeighsMaxValue";
            this.lblWeighsMaxValue.Size = new System.Drawing.Size(12, 16);
            this.lblWeighsMaxValue.TabIndex = 130;
            this.lblWeighsMaxValue.Text = "-";
            // 
            // lblWeighsMax
            // 
            this.lblWeighsMax.AutoSize = true;
            this.lblWeighsMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsMax.Location = new System.Drawing.Point(162, 196);
            this.lblWeighsMax.Name = "lblWeighsMax";
            this.lblWeighsMax.Size = new System.Drawing.Size(33, 16);
            this.lblWeighsMax.TabIndex = 129;
            this.lblWeighsMax.Text = "Max";
            // 
            // lblWeighsMinValue
            // 
            this.lblWeighsMinValue.AutoSize = true;
            this.lblWeighsMinValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsMinValue.Location = new System.Drawing.Point(383, 196);
            this.lblWeighsMinValue.Name = "lblWeighsMinValue";
            this.lblWeighsMinValue.Size = new System.Drawing.Size(12, 16);
            this.lblWeighsMinValue.TabIndex = 132;
            this.lblWeighsMinValue.Text = "-";
            // 
            // lblWeighsMin
            // 
            this.lblWeighsMin.AutoSize = true;
            this.lblWeighsMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsMin.Location = new System.Drawing.Point(304, 196);
            this.lblWeighsMin.Name = "lblWeighsMin";
            this.lblWeighsMin.Size = new System.Drawing.Size(29, 16);
            this.lblWeighsMin.TabIndex = 131;
            this.lblWeighsMin.Text = "Min";
            // 
            // lblWeighsAvgValue
            // 
            this.lblWeighsAvgValue.AutoSize = true;
            this.lblWeighsAvgValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsAvgValue.Location = new System.Drawing.Point(532, 196);
            this.lblWeighsAvgValue.Name = "lblWeighsAvgValue";
            this.lblWeighsAvgValue.Size = new System.Drawing.Size(12, 16);
            this.lblWeighsAvgValue.TabIndex = 134;
            this.lblWeighsAvgValue.Text = "-";
            // 
            // lblWeighsAvg
            // 
            this.lblWeighsAvg.AutoSize = true;
            this.lblWeighsAvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsAvg.Location = new System.Drawing.Point(453, 196);
            this.lblWeighsAvg.Name = "lblWeighsAvg";
            this.lblWeighsAvg.Size = new System.Drawing.Size(32, 16);
            this.lblWeighsAvg.TabIndex = 133;
            this.lblWeighsAvg.Text = "Avg";
            // 
            // lblWeighsDevValue
            // 
            this.lblWeighsDevValue.AutoSize = true;
            this.lblWeighsDevValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsDevValue.Location = new System.Drawing.Point(688, 196);
            this.lblWeighsDevValue.Name = "lblWeighsDevValue";
            this.lblWeighsDevValue.Size = new System.Drawing.Size(12, 16);
            this.lblWeighsDevValue.TabIndex = 136;
            this.lblWeighsDevValue.Text = "-";
            // 
            // lblWeighsDev
            // 
            this.lblWeighsDev.AutoSize = true;
            this.lblWeighsDev.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighsDev.Location = new System.Drawing.Point(609, 196);
            this.lblWeighsDev.Name = "lblWeighsDev";
            this.lblWeighsDev.Size = new System.Drawing.Size(16, 16);
            this.lblWeighsDev.TabIndex = 135;
            this.lblWeighsDev.Text = "σ";
            // 
            // lblHeadNr
            // 
            this.lblHeadNr.BackColor = System.Drawing.Color.Gray;
            this.lblHeadNr.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeadNr.ForeColor = System.Drawing.Color.White;
            this.lblHeadNr.Location = new System.Drawing.Point(14, 233);
            this.lblHeadNr.Name = "lblHeadNr";
            this.lblHeadNr.Size = new System.Drawing.Size(141, 25);
            this.lblHeadNr.TabIndex = 137;
            this.lblHeadNr.Text = "Nr.";
            this.lblHeadNr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHeadWeight
            // 
            this.lblHeadWeight.BackColor = System.Drawing.Color.Gray;
            this.lblHeadWeight.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeadWeight.ForeColor = System.Drawing.Color.White;
            this.lblHeadWeight.Location = new System.Drawing.Point(158, 233);
            this.lblHeadWeight.Name = "lblHeadWeight";
            this.lblHeadWeight.Size = new System.Drawing.Size(437, 25);
            this.lblHeadWeight.TabIndex = 138;
            this.lblHeadWeight.Text = "Weight";
            this.lblHeadWeight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHeadDelta
            // 
            this.lblHeadDelta.BackColor = System.Drawing.Color.Gray;
            this.lblHeadDelta.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeadDelta.ForeColor = System.Drawing.Color.White;
            this.lblHeadDelta.Location = new System.Drawing.Point(598, 233);
            this.lblHeadDelta.Name = "lblHeadDelta";
            this.lblHeadDelta.Size = new System.Drawing.Size(205, 25);
            this.lblHeadDelta.TabIndex = 139;
            this.lblHeadDelta.Text = "Δ";
            this.lblHeadDelta.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlWeighs
            // 
            this.pnlWeighs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlWeighs.AutoScroll = true;
            this.pnlWeighs.Location = new System.Drawing.Point(10, 265);
            this.pnlWeighs.Name = "pnlWeighs";
            this.pnlWeighs.Size = new System.Drawing.Size(822, 248);
            this.pnlWeighs.TabIndex = 140;
            // 
            // picTool
            // 
            this.picTool.Image = global::XSpeedTool.Properties.Resources.check_black;
            this.picTool.Location = new System.Drawing.Point(10, 11);
            this.picTool.Name = "picTool";
            this.picTool.Size = new System.Drawing.Size(20, 17);
            this.picTool.TabIndex = 6;
            this.picTool.TabStop = false;
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnExport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExport.FlatAppearance.BorderSize = 0;
            this.btnExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExport.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExport.ForeColor = System.Drawing.Color.White;
            this.btnExport.Location = new System.Drawing.Point(745, 522);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(87, 25);
            this.btnExport.TabIndex = 142;
            this.btnExport.Text = "Export";
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // grpBufferedWeighs
            // 
            this.grpBufferedWeighs.Controls.Add(this.btnClearBufferedWeighs);
            this.grpBufferedWeighs.Controls.Add(this.btnReadBufferedWeighs);
            this.grpBufferedWeighs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpBufferedWeighs.Location = new System.Drawing.Point(593, 80);
            this.grpBufferedWeighs.Name = "grpBufferedWeighs";
            this.grpBufferedWeighs.Size = new System.Drawing.Size(239, 56);
            this.grpBufferedWeighs.TabIndex = 144;
            this.grpBufferedWeighs.TabStop = false;
            this.grpBufferedWeighs.Text = "Buffered weighs";
            // 
            // btnClearBufferedWeighs
            // 
            this.btnClearBufferedWeighs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnClearBufferedWeighs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClearBufferedWeighs.FlatAppearance.BorderSize = 0;
            this.btnClearBufferedWeighs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearBufferedWeighs.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClearBufferedWeighs.ForeColor = System.Drawing.Color.White;
            this.btnClearBufferedWeighs.Location = new System.Drawing.Point(131, 21);
            this.btnClearBufferedWeighs.Name = "btnClearBufferedWeighs";
            this.btnClearBufferedWeighs.Size = new System.Drawing.Size(87, 25);
            this.btnClearBufferedWeighs.TabIndex = 145;
            this.btnClearBufferedWeighs.Text = "Clear";
            this.btnClearBufferedWeighs.UseVisualStyleBackColor = false;
            this.btnClearBufferedWeighs.Click += new System.EventHandler(this.btnClearBufferedWeighs_Click);
            // 
            // btnReadBufferedWeighs
            // 
            this.btnReadBufferedWeighs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnReadBufferedWeighs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReadBufferedWeighs.FlatAppearance.BorderSize = 0;
            this.btnReadBufferedWeighs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReadBufferedWeighs.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReadBufferedWeighs.ForeColor = System.Drawing.Color.White;
            this.btnReadBufferedWeighs.Location = new System.Drawing.Point(19, 21);
            this.btnReadBufferedWeighs.Name = "btnReadBufferedWeighs";
            this.btnReadBufferedWeighs.Size = new System.Drawing.Size(87, 25);
            this.btnReadBufferedWeighs.TabIndex = 144;
            this.btnReadBufferedWeighs.Text = "Read";
            this.btnReadBufferedWeighs.UseVisualStyleBackColor = false;
            this.btnReadBufferedWeighs.Click += new System.EventHandler(this.btnReadBufferedWeighs_Click);
            // 
            // UTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.grpBufferedWeighs);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.pnlWeighs);
            this.Controls.Add(this.lblHeadDelta);
            this.Controls.Add(this.lblHeadWeight);
            this.Controls.Add(this.lblHeadNr);
            this.Controls.Add(this.lblWeighsDevValue);
            this.Controls.Add(this.lblWeighsDev);
            this.Controls.Add(this.lblWeighsAvgValue);
            this.Controls.Add(this.lblWeighsAvg);
            this.Controls.Add(this.lblWeighsMinValue);
            this.Controls.Add(this.lblWeighsMin);
            this.Controls.Add(this.lblWeighsMaxValue);
            this.Controls.Add(this.lblWeighsMax);
            this.Controls.Add(this.lblWeighsNrValue);
            this.Controls.Add(this.lblWeighsNr);
            this.Controls.Add(this.btnClearWeighs);
            this.Controls.Add(this.lblWeighs);
            this.Controls.Add(this.uchkReadWeighs);
            this.Controls.Add(this.lblToleranceUnit);
            this.Controls.Add(this.uTxtTolerance);
            this.Controls.Add(this.lblTolerance);
            this.Controls.Add(this.lblPackageWeightUnit);
            this.Controls.Add(this.utxtPackageweight);
            this.Controls.Add(this.lblPackageWeight);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTool);
            this.Name = "UTest";
            this.Load += new System.EventHandler(this.UTest_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).EndInit();
            this.grpBufferedWeighs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox picTool;
        private System.Windows.Forms.Label lblPackageWeightUnit;
        private TallaLin.BaseUserControls.UTextBox utxtPackageweight;
        private System.Windows.Forms.Label lblPackageWeight;
        private System.Windows.Forms.Label lblToleranceUnit;
        private TallaLin.BaseUserControls.UTextBox uTxtTolerance;
        private System.Windows.Forms.Label lblTolerance;
        private TallaLin.BaseUserControls.UCheckBox uchkReadWeighs;
        private System.Windows.Forms.Label lblWeighs;
        private System.Windows.Forms.Button btnClearWeighs;
        private System.Windows.Forms.Label lblWeighsNr;
        private System.Windows.Forms.Label lblWeighsNrValue;
        private System.Windows.Forms.Label lblWeighsMaxValue;
        private System.Windows.Forms.Label lblWeighsMax;
        private System.Windows.Forms.Label lblWeighsMinValue;
        private System.Windows.Forms.Label lblWeighsMin;
        private System.Windows.Forms.Label lblWeighsAvgValue;
        private System.Windows.Forms.Label lblWeighsAvg;
        private System.Windows.Forms.Label lblWeighsDevValue;
        private System.Windows.Forms.Label lblWeighsDev;
        private System.Windows.Forms.Label lblHeadNr;
        private System.Windows.Forms.Label lblHeadWeight;
        private System.Windows.Forms.Label lblHeadDelta;
        private System.Windows.Forms.Panel pnlWeighs;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.GroupBox grpBufferedWeighs;
        private System.Windows.Forms.Button btnClearBufferedWeighs;
        private System.Windows.Forms.Button btnReadBufferedWeighs;
    }
}
