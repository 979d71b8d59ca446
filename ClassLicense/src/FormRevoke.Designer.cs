using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
namespace ClassLicense
{
	[DesignerGenerated()]
	public partial class FormRevoke : System.Windows.Forms.Form
	{
		
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRevoke));
			this.btnAnnulla = new System.Windows.Forms.Button();
			this.pnlEnd = new System.Windows.Forms.Panel();
			this.lblFine = new System.Windows.Forms.Label();
			this.pnlProgress = new System.Windows.Forms.Panel();
			this.pbProgress = new System.Windows.Forms.ProgressBar();
			this.Label2 = new System.Windows.Forms.Label();
			this.btnNext = new System.Windows.Forms.Button();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.pnlStart = new System.Windows.Forms.Panel();
			this.Label1 = new System.Windows.Forms.Label();
			this.pnlEnd.SuspendLayout();
			this.pnlProgress.SuspendLayout();
			this.pnlStart.SuspendLayout();
			this.SuspendLayout();
			//
			//btnAnnulla
			//
			this.btnAnnulla.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAnnulla.Font = new System.Drawing.Font("Calibri", 11.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.btnAnnulla.Location = new System.Drawing.Point(211, 126);
			this.btnAnnulla.Name = "btnAnnulla";
			this.btnAnnulla.Size = new System.Drawing.Size(87, 27);
			this.btnAnnulla.TabIndex = 8;
			this.btnAnnulla.Tag = "LIC024";
			this.btnAnnulla.Text = "Annulla";
			this.btnAnnulla.UseVisualStyleBackColor = true;
			//
			//pnlEnd
			//
			this.pnlEnd.Controls.Add(this.lblFine);
			this.pnlEnd.Location = new System.Drawing.Point(8, 9);
			this.pnlEnd.Name = "pnlEnd";
			this.pnlEnd.Size = new System.Drawing.Size(400, 90);
			this.pnlEnd.TabIndex = 11;
			this.pnlEnd.Visible = false;
			//
			//lblFine
			//
			this.lblFine.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblFine.Font = new System.Drawing.Font("Calibri", 11.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.lblFine.Location = new System.Drawing.Point(2, 14);
			this.lblFine.Name = "lblFine";
			this.lblFine.Size = new System.Drawing.Size(395, 68);
			this.lblFine.TabIndex = 0;
			this.lblFine.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//pnlProgress
			//
			this.pnlProgress.Controls.Add(this.pbProgress);
			this.pnlProgress.Controls.Add(this.Label2);
			this.pnlProgress.Location = new System.Drawing.Point(8, 9);
			this.pnlProgress.Name = "pnlProgress";
			this.pnlProgress.Size = new System.Drawing.Size(400, 90);
			this.pnlProgress.TabIndex = 10;
			this.pnlProgress.Visible = false;
			//
			//pbProgress
			//
			this.pbProgress.Location = new System.Drawing.Point(63, 52);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(275, 17);
			this.pbProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.pbProgress.TabIndex = 1;
			//
			//Label2
			//
			this.Label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Label2.Font = new System.Drawing.Font("Calibri", 11.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.Label2.Location = new System.Drawing.Point(10, 5);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(380, 36);
			this.Label2.TabIndex = 0;
			this.Label2.Tag = "LIC036";
			this.Label2.Text = "Procedura di revoca in corso\r\nAttendere prego...";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//btnNext
			//
			this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNext.Font = new System.Drawing.Font("Calibri", 11.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.btnNext.Location = new System.Drawing.Point(321, 126);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(87, 27);
			this.btnNext.TabIndex = 7;
			this.btnNext.Tag = "LIC025";
			this.btnNext.Text = "Continua";
			this.btnNext.UseVisualStyleBackColor = true;
			//
			//Panel1
			//
			this.Panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.Panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Panel1.Location = new System.Drawing.Point(8, 112);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(397, 4);
			this.Panel1.TabIndex = 6;
			//
			//pnlStart
			//
			this.pnlStart.Controls.Add(this.Label1);
			this.pnlStart.Location = new System.Drawing.Point(8, 9);
			this.pnlStart.Name = "pnlStart";
			this.pnlStart.Size = new System.Drawing.Size(400, 101);
			this.pnlStart.TabIndex = 9;
			//
			//Label1
			//
			this.Label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Label1.Font = new System.Drawing.Font("Calibri", 11.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.Label1.Location = new System.Drawing.Point(2, 2);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(395, 94);
			this.Label1.TabIndex = 0;
			this.Label1.Tag = "LIC035";
			this.Label1.Text = resources.GetString("Label1.Text");
			//
			//FormRevoke
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(7.0f, 15.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(416, 159);
			this.Controls.Add(this.btnAnnulla);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.Panel1);
			this.Controls.Add(this.pnlStart);
			this.Controls.Add(this.pnlEnd);
			this.Controls.Add(this.pnlProgress);
			this.Font = new System.Drawing.Font("Calibri", 10.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
			this.Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormRevoke";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Tag = "LIC034";
			this.Text = "Rimozione Licenza Software";
			this.pnlEnd.ResumeLayout(false);
			this.pnlProgress.ResumeLayout(false);
			this.pnlStart.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		internal virtual Button btnAnnulla
		{
			get
			{
				return _btnAnnulla;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = btnAnnulla_Click;
				if (_btnAnnulla != null)
				{
					_btnAnnulla.Click -= handler;
				}
				_btnAnnulla = value;
				if (_btnAnnulla != null)
				{
					_btnAnnulla.Click += handler;
				}
			}
		}
		private Button _btnAnnulla;
		internal virtual Panel pnlEnd
		{
			get
			{
				return _pnlEnd;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_pnlEnd = value;
			}
		}
		private Panel _pnlEnd;
		internal virtual Label lblFine
		{
			get
			{
				return _lblFine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblFine = value;
			}
		}
		private Label _lblFine;
		internal virtual Panel pnlProgress
		{
			get
			{
				return _pnlProgress;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_pnlProgress = value;
			}
		}
		private Panel _pnlProgress;
		internal virtual ProgressBar pbProgress
		{
			get
			{
				return _pbProgress;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_pbProgress = value;
			}
		}
		private ProgressBar _pbProgress;
		internal virtual Label Label2
		{
			get
			{
				return _Label2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label2 = value;
			}
		}
		private Label _Label2;
		internal virtual Button btnNext
		{
			get
			{
				return _btnNext;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = btnNext_Click;
				if (_btnNext != null)
				{
					_btnNext.Click -= handler;
				}
				_btnNext = value;
				if (_btnNext != null)
				{
					_btnNext.Click += handler;
				}
			}
		}
		private Button _btnNext;
		internal virtual Panel Panel1
		{
			get
			{
				return _Panel1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Panel1 = value;
			}
		}
		private Panel _Panel1;
		internal virtual Panel pnlStart
		{
			get
			{
				return _pnlStart;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_pnlStart = value;
			}
		}
		private Panel _pnlStart;
		internal virtual Label Label1
		{
			get
			{
				return _Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}
		private Label _Label1;
	}
}
