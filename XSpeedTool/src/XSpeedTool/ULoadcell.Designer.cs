namespace XSpeedTool
{
    partial class ULoadcell {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.pnlWeight = new System.Windows.Forms.Panel();
            this.lblWeight = new System.Windows.Forms.Label();
            this.pnlCursor = new System.Windows.Forms.Panel();
            this.lblPercCursor = new System.Windows.Forms.Label();
            this.picPercCursor = new System.Windows.Forms.PictureBox();
            this.lblPerc = new System.Windows.Forms.Label();
            this.lblPercBack = new System.Windows.Forms.Label();
            this.lblUnit = new System.Windows.Forms.Label();
            this.lblId = new System.Windows.Forms.Label();
            this.lblStoredload = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblEqualCoeff = new System.Windows.Forms.Label();
            this.pnlWeight.SuspendLayout();
            this.pnlCursor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPercCursor)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlWeight
            // 
            this.pnlWeight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.pnlWeight.Controls.Add(this.lblWeight);
            this.pnlWeight.Location = new System.Drawing.Point(17, 278);
            this.pnlWeight.Name = "pnlWeight";
            this.pnlWeight.Size = new System.Drawing.Size(120, 30);
            this.pnlWeight.TabIndex = 0;
            // 
            // lblWeight
            // 
            this.lblWeight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWeight.BackColor = System.Drawing.Color.Black;
            this.lblWeight.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeight.ForeColor = System.Drawing.Color.White;
            this.lblWeight.Location = new System.Drawing.Point(2, 2);
            this.lblWeight.Name = "lblWeight";
            this.lblWeight.Size = new System.Drawing.Size(115, 25);
            this.lblWeight.TabIndex = 0;
            this.lblWeight.Text = "800.000";
            this.lblWeight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlCursor
            // 
            this.pnlCursor.Controls.Add(this.lblPercCursor);
            this.pnlCursor.Controls.Add(this.picPercCursor);
            this.pnlCursor.Controls.Add(this.lblPerc);
            this.pnlCursor.Controls.Add(this.lblPercBack);
            this.pnlCursor.Location = new System.Drawing.Point(10, 10);
            this.pnlCursor.Name = "pnlCursor";
            this.pnlCursor.Size = new System.Drawing.Size(159, 217);
            this.pnlCursor.TabIndex = 1;
            this.pnlCursor.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCursor_Paint);
            // 
            // lblPercCursor
            // 
            this.lblPercCursor.AutoSize = true;
            this.lblPercCursor.BackColor = System.Drawing.Color.Black;
            this.lblPercCursor.ForeColor = System.Drawing.Color.White;
            this.lblPercCursor.Location = new System.Drawing.Point(119, 114);
            this.lblPercCursor.Name = "lblPercCursor";
            this.lblPercCursor.Size = new System.Drawing.Size(33, 13);
            this.lblPercCursor.TabIndex = 3;
            this.lblPercCursor.Text = "100%";
            // 
            // picPercCursor
            // 
            this.picPercCursor.Image = ((System.Drawing.Image)(Properties.Resources.freccia_indicazione_peso));
            this.picPercCursor.Location = new System.Drawing.Point(97, 110);
            this.picPercCursor.Name = "picPercCursor";
            this.picPercCursor.Size = new System.Drawing.Size(18, 20);
            this.picPercCursor.TabIndex = 2;
            this.picPercCursor.TabStop = false;
            // 
            // lblPerc
            // 
            this.lblPerc.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblPerc.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblPerc.Location = new System.Drawing.Point(80, 91);
            this.lblPerc.Name = "lblPerc";
            this.lblPerc.Size = new System.Drawing.Size(12, 83);
            this.lblPerc.TabIndex = 1;
            // 
            // lblPercBack
            // 
            this.lblPercBack.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblPercBack.BackColor = System.Drawing.Color.Black;
            this.lblPercBack.Location = new System.Drawing.Point(80, 11);
            this.lblPercBack.Name = "lblPercBack";
            this.lblPercBack.Size = new System.Drawing.Size(12, 194);
            this.lblPercBack.TabIndex = 0;
            // 
            // lblUnit
            // 
            this.lblUnit.AutoSize = true;
            this.lblUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblUnit.Location = new System.Drawing.Point(143, 286);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(23, 16);
            this.lblUnit.TabIndex = 2;
            this.lblUnit.Text = "kg";
            // 
            // lblId
            // 
            this.lblId.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblId.ForeColor = System.Drawing.Color.Black;
            this.lblId.Location = new System.Drawing.Point(10, 232);
            this.lblId.Name = "lblId";
            this.lblId.Size = new System.Drawing.Size(159, 18);
            this.lblId.TabIndex = 3;
            this.lblId.Text = "Loadcell 1";
            this.lblId.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStoredload
            // 
            this.lblStoredload.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStoredload.ForeColor = System.Drawing.Color.DimGray;
            this.lblStoredload.Location = new System.Drawing.Point(17, 333);
            this.lblStoredload.Name = "lblStoredload";
            this.lblStoredload.Size = new System.Drawing.Size(145, 17);
            this.lblStoredload.TabIndex = 44;
            this.lblStoredload.Text = "Stored load 50%";
            this.lblStoredload.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblStoredload.Visible = false;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Red;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Location = new System.Drawing.Point(10, 256);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(159, 18);
            this.lblStatus.TabIndex = 45;
            this.lblStatus.Text = "Over max imbalance";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblStatus.Visible = false;
            // 
            // lblEqualCoeff
            // 
            this.lblEqualCoeff.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEqualCoeff.ForeColor = System.Drawing.Color.DimGray;
            this.lblEqualCoeff.Location = new System.Drawing.Point(17, 311);
            this.lblEqualCoeff.Name = "lblEqualCoeff";
            this.lblEqualCoeff.Size = new System.Drawing.Size(145, 17);
            this.lblEqualCoeff.TabIndex = 46;
            this.lblEqualCoeff.Text = "Eq. coeff. 1.000000";
            this.lblEqualCoeff.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ULoadcell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblEqualCoeff);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblStoredload);
            this.Controls.Add(this.lblId);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.pnlCursor);
            this.Controls.Add(this.pnlWeight);
            this.Name = "ULoadcell";
            this.Size = new System.Drawing.Size(180, 358);
            this.pnlWeight.ResumeLayout(false);
            this.pnlCursor.ResumeLayout(false);
            this.pnlCursor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPercCursor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Panel pnlWeight;
        private System.Windows.Forms.Label lblWeight;
        private System.Windows.Forms.Panel pnlCursor;
        private System.Windows.Forms.PictureBox picPercCursor;
        private System.Windows.Forms.Label lblPerc;
        private System.Windows.Forms.Label lblPercBack;
        private System.Windows.Forms.Label lblPercCursor;
        private System.Windows.Forms.Label lblUnit;
        private System.Windows.Forms.Label lblId;
        private System.Windows.Forms.Label lblStoredload;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblEqualCoeff;
    }
}
