namespace TallaLin.Filters
{
    partial class UFilter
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
            this.lblType = new System.Windows.Forms.Label();
            this.numValue = new System.Windows.Forms.NumericUpDown();
            this.lblHelp = new System.Windows.Forms.Label();
            this.lblUnit = new System.Windows.Forms.Label();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.uchkEnabled = new TallaLin.BaseUserControls.UCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).BeginInit();
            this.SuspendLayout();
            // 
            // lblType
            // 
            this.lblType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblType.Location = new System.Drawing.Point(3, 3);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(65, 19);
            this.lblType.TabIndex = 0;
            this.lblType.Text = "Type";
            this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numValue
            // 
            this.numValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numValue.Location = new System.Drawing.Point(6, 24);
            this.numValue.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.numValue.Name = "numValue";
            this.numValue.Size = new System.Drawing.Size(53, 22);
            this.numValue.TabIndex = 2;
            // 
            // lblHelp
            // 
            this.lblHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHelp.Location = new System.Drawing.Point(2, 52);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new System.Drawing.Size(83, 32);
            this.lblHelp.TabIndex = 3;
            this.lblHelp.Text = "Help";
            // 
            // lblUnit
            // 
            this.lblUnit.AutoSize = true;
            this.lblUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnit.Location = new System.Drawing.Point(65, 27);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(20, 16);
            this.lblUnit.TabIndex = 4;
            this.lblUnit.Text = "%";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtValue
            // 
            this.txtValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.txtValue.Location = new System.Drawing.Point(6, 24);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(53, 22);
            this.txtValue.TabIndex = 5;
            this.txtValue.Visible = false;
            // 
            // uchkEnabled
            // 
            this.uchkEnabled.Checked = false;
            this.uchkEnabled.Id = null;
            this.uchkEnabled.Location = new System.Drawing.Point(68, -6);
            this.uchkEnabled.Name = "uchkEnabled";
            this.uchkEnabled.Size = new System.Drawing.Size(43, 26);
            this.uchkEnabled.TabIndex = 1;
            this.uchkEnabled.TextValue = "";
            // 
            // UFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblHelp);
            this.Controls.Add(this.numValue);
            this.Controls.Add(this.uchkEnabled);
            this.Controls.Add(this.lblType);
            this.Name = "UFilter";
            this.Size = new System.Drawing.Size(90, 88);
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblType;
        private TallaLin.BaseUserControls.UCheckBox uchkEnabled;
        private System.Windows.Forms.NumericUpDown numValue;
        private System.Windows.Forms.Label lblHelp;
        private System.Windows.Forms.Label lblUnit;
        private System.Windows.Forms.TextBox txtValue;
    }
}
