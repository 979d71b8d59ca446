namespace XSpeedTool
{
    partial class UCalPoint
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
            this.lblCalADC = new System.Windows.Forms.Label();
            this.lblCalmVV = new System.Windows.Forms.Label();
            this.btnCapture = new System.Windows.Forms.Button();
            this.lblIndex = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.utxtCalWt = new TallaLin.BaseUserControls.UTextBox();
            this.SuspendLayout();
            // 
            // lblCalADC
            // 
            this.lblCalADC.AutoSize = true;
            this.lblCalADC.Font = new System.Drawing.Font("Noto Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCalADC.ForeColor = System.Drawing.Color.DimGray;
            this.lblCalADC.Location = new System.Drawing.Point(182, 19);
            this.lblCalADC.Name = "lblCalADC";
            this.lblCalADC.Size = new System.Drawing.Size(38, 15);
            this.lblCalADC.TabIndex = 54;
            this.lblCalADC.Text = "0 ADC";
            // 
            // lblCalmVV
            // 
            this.lblCalmVV.AutoSize = true;
            this.lblCalmVV.Font = new System.Drawing.Font("Noto Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCalmVV.ForeColor = System.Drawing.Color.DimGray;
            this.lblCalmVV.Location = new System.Drawing.Point(182, 2);
            this.lblCalmVV.Name = "lblCalmVV";
            this.lblCalmVV.Size = new System.Drawing.Size(77, 15);
            this.lblCalmVV.TabIndex = 53;
            this.lblCalmVV.Text = "0.00000 mV/V";
            // 
            // btnCapture
            // 
            this.btnCapture.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnCapture.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCapture.FlatAppearance.BorderSize = 0;
            this.btnCapture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCapture.Font = new System.Drawing.Font("Conthrax Sb", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCapture.ForeColor = System.Drawing.Color.White;
            this.btnCapture.Location = new System.Drawing.Point(90, 3);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new System.Drawing.Size(87, 31);
            this.btnCapture.TabIndex = 52;
            this.btnCapture.Text = "Capture";
            this.btnCapture.UseVisualStyleBackColor = false;
            this.btnCapture.Click += new System.EventHandler(this.btnCapture_Click);
            // 
            // lblIndex
            // 
            this.lblIndex.AutoSize = true;
            this.lblIndex.Font = new System.Drawing.Font("Noto Sans", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIndex.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.lblIndex.Location = new System.Drawing.Point(4, 9);
            this.lblIndex.Name = "lblIndex";
            this.lblIndex.Size = new System.Drawing.Size(15, 18);
            this.lblIndex.TabIndex = 50;
            this.lblIndex.Text = "1";
            // 
            // btnDelete
            // 
            this.btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Image = global::XSpeedTool.Properties.Resources.X;
            this.btnDelete.Location = new System.Drawing.Point(264, 12);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(14, 14);
            this.btnDelete.TabIndex = 55;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // utxtCalWt
            // 
            this.utxtCalWt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.utxtCalWt.Id = null;
            this.utxtCalWt.Location = new System.Drawing.Point(25, 5);
            this.utxtCalWt.Name = "utxtCalWt";
            this.utxtCalWt.Size = new System.Drawing.Size(61, 26);
            this.utxtCalWt.TabIndex = 51;
            this.utxtCalWt.TextValue = "";
            // 
            // UCalPoint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.lblCalADC);
            this.Controls.Add(this.lblCalmVV);
            this.Controls.Add(this.btnCapture);
            this.Controls.Add(this.utxtCalWt);
            this.Controls.Add(this.lblIndex);
            this.Name = "UCalPoint";
            this.Size = new System.Drawing.Size(284, 38);
            this.Load += new System.EventHandler(this.UCalPoint_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblCalADC;
        private System.Windows.Forms.Label lblCalmVV;
        private System.Windows.Forms.Button btnCapture;
        private TallaLin.BaseUserControls.UTextBox utxtCalWt;
        private System.Windows.Forms.Label lblIndex;
        private System.Windows.Forms.Button btnDelete;
    }
}
