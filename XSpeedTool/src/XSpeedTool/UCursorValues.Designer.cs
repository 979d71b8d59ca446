namespace XSpeedTool
{
    partial class UCursorValues {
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
            this.lblCursorValue = new System.Windows.Forms.Label();
            this.lblCursorPos = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblCursorValue
            // 
            this.lblCursorValue.BackColor = System.Drawing.Color.Black;
            this.lblCursorValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCursorValue.ForeColor = System.Drawing.Color.White;
            this.lblCursorValue.Location = new System.Drawing.Point(0, 0);
            this.lblCursorValue.Name = "lblCursorValue";
            this.lblCursorValue.Size = new System.Drawing.Size(106, 18);
            this.lblCursorValue.TabIndex = 75;
            this.lblCursorValue.Text = "W 1.000 kg";
            // 
            // lblCursorPos
            // 
            this.lblCursorPos.BackColor = System.Drawing.Color.Black;
            this.lblCursorPos.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCursorPos.ForeColor = System.Drawing.Color.White;
            this.lblCursorPos.Location = new System.Drawing.Point(0, 18);
            this.lblCursorPos.Name = "lblCursorPos";
            this.lblCursorPos.Size = new System.Drawing.Size(106, 18);
            this.lblCursorPos.TabIndex = 76;
            this.lblCursorPos.Text = "T 0.01 s";
            // 
            // UCursorValues
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCursorPos);
            this.Controls.Add(this.lblCursorValue);
            this.Name = "UCursorValues";
            this.Size = new System.Drawing.Size(106, 36);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label lblCursorValue;
        private System.Windows.Forms.Label lblCursorPos;
    }
}
