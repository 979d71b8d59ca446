namespace XSpeedTool
{
    partial class UToolItem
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
            this.lblToolTitle = new System.Windows.Forms.Label();
            this.picTool = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).BeginInit();
            this.SuspendLayout();
            // 
            // lblToolTitle
            // 
            this.lblToolTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblToolTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblToolTitle.ForeColor = System.Drawing.Color.White;
            this.lblToolTitle.Location = new System.Drawing.Point(47, 6);
            this.lblToolTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblToolTitle.Name = "lblToolTitle";
            this.lblToolTitle.Size = new System.Drawing.Size(132, 43);
            this.lblToolTitle.TabIndex = 1;
            this.lblToolTitle.Text = "Text";
            this.lblToolTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblToolTitle.Click += new System.EventHandler(this.lblToolTitle_Click);
            // 
            // picTool
            // 
            this.picTool.Location = new System.Drawing.Point(8, 16);
            this.picTool.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.picTool.Name = "picTool";
            this.picTool.Size = new System.Drawing.Size(24, 22);
            this.picTool.TabIndex = 0;
            this.picTool.TabStop = false;
            this.picTool.Click += new System.EventHandler(this.picTool_Click);
            // 
            // UToolItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(64)))), ((int)(((byte)(66)))));
            this.Controls.Add(this.lblToolTitle);
            this.Controls.Add(this.picTool);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "UToolItem";
            this.Size = new System.Drawing.Size(187, 55);
            this.Load += new System.EventHandler(this.UToolItem_Load);
            this.Click += new System.EventHandler(this.UToolItem_Click);
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox picTool;
        private System.Windows.Forms.Label lblToolTitle;
    }
}
