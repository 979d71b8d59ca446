using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClassLicense
{
	[DesignerGenerated()]
	public partial class FormInputToken : Form
	{
		
		//Form override dispose used to clean up the component list.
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

		private Button _btnNext;
		private Button _btnAnnulla;
		private Panel _pnlInput;
		private Label _Label1;
		private TextBox _txtToken;
		private Panel _pnlProgress;
		private Label _Label2;
		private ProgressBar _pbProgress;
		private Panel _pnlEnd;
		private Label _lblFine;
		private Label _Label3;
		private Button _btnDiagnostica;
		
		//NOTA: la procedura seguente è richiesta da Windows Form Designer
		//Può essere modificata usando Windows Form Designer.  
		//Non modificarla nell'editor del codice.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormInputToken));
			btnNext = new Button();
			btnAnnulla = new Button();
			pnlInput = new Panel();
			txtToken = new TextBox();
			Label1 = new Label();
			pnlProgress = new Panel();
			pbProgress = new ProgressBar();
			Label2 = new Label();
			pnlEnd = new Panel();
			lblFine = new Label();
			Label3 = new Label();
			btnDiagnostica = new Button();
			pnlInput.SuspendLayout();
			pnlProgress.SuspendLayout();
			pnlEnd.SuspendLayout();
			this.SuspendLayout();
			//
			//btnNext
			//
			btnNext.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Right);
			btnNext.Font = new System.Drawing.Font("Calibri", 11.0f);
			btnNext.Location = new System.Drawing.Point(336, 336);
			btnNext.Name = "btnNext";
			btnNext.Size = new System.Drawing.Size(90, 32);
			btnNext.TabIndex = 1;
			btnNext.Tag = "LIC025";
			btnNext.Text = "Continua";
			btnNext.UseVisualStyleBackColor = true;
			//
			//btnAnnulla
			//
			btnAnnulla.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Right);
			btnAnnulla.Font = new System.Drawing.Font("Calibri", 11.0f);
			btnAnnulla.Location = new System.Drawing.Point(238, 336);
			btnAnnulla.Name = "btnAnnulla";
			btnAnnulla.Size = new System.Drawing.Size(90, 32);
			btnAnnulla.TabIndex = 2;
			btnAnnulla.Tag = "LIC024";
			btnAnnulla.Text = "Annulla";
			btnAnnulla.UseVisualStyleBackColor = true;
			//
			//pnlInput
			//
			pnlInput.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
			pnlInput.Controls.Add(txtToken);
			pnlInput.Controls.Add(Label1);
			pnlInput.Location = new System.Drawing.Point(0, 91);
			pnlInput.Name = "pnlInput";
			pnlInput.Padding = new Padding(0, 10, 0, 0);
			pnlInput.Size = new System.Drawing.Size(434, 90);
			pnlInput.TabIndex = 3;
			//
			//txtToken
			//
			txtToken.Font = new System.Drawing.Font("Calibri", 11.0f);
			txtToken.Location = new System.Drawing.Point(96, 42);
			txtToken.MaxLength = 8;
			txtToken.Name = "txtToken";
			txtToken.Size = new System.Drawing.Size(241, 25);
			txtToken.TabIndex = 1;
			//
			//Label1
			//
			Label1.Dock = DockStyle.Top;
			Label1.FlatStyle = FlatStyle.System;
			Label1.Font = new System.Drawing.Font("Calibri", 11.0f, System.Drawing.FontStyle.Underline);
			Label1.Location = new System.Drawing.Point(0, 10);
			Label1.Name = "Label1";
			Label1.Size = new System.Drawing.Size(434, 27);
			Label1.TabIndex = 0;
			Label1.Tag = "LIC027";
			Label1.Text = "Inserire il codice fornito insieme al CD-ROM";
			Label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//pnlProgress
			//
			pnlProgress.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
			pnlProgress.Controls.Add(pbProgress);
			pnlProgress.Controls.Add(Label2);
			pnlProgress.Location = new System.Drawing.Point(0, 0);
			pnlProgress.Name = "pnlProgress";
			pnlProgress.Padding = new Padding(0, 10, 0, 0);
			pnlProgress.Size = new System.Drawing.Size(434, 90);
			pnlProgress.TabIndex = 4;
			pnlProgress.Visible = false;
			//
			//pbProgress
			//
			pbProgress.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
			pbProgress.Location = new System.Drawing.Point(46, 63);
			pbProgress.Name = "pbProgress";
			pbProgress.Size = new System.Drawing.Size(336, 17);
			pbProgress.Style = ProgressBarStyle.Continuous;
			pbProgress.TabIndex = 1;
			//
			//Label2
			//
			Label2.Dock = DockStyle.Top;
			Label2.FlatStyle = FlatStyle.System;
			Label2.Font = new System.Drawing.Font("Calibri", 11.0f);
			Label2.Location = new System.Drawing.Point(0, 10);
			Label2.Name = "Label2";
			Label2.Size = new System.Drawing.Size(434, 50);
			Label2.TabIndex = 0;
			Label2.Tag = "LIC026";
			Label2.Text = "Verifica codice inserito in corso" + '\r' + '\n' + "Attendere prego...";
			Label2.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			//
			//pnlEnd
			//
			pnlEnd.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
			pnlEnd.Controls.Add(lblFine);
			pnlEnd.Location = new System.Drawing.Point(0, 182);
			pnlEnd.Name = "pnlEnd";
			pnlEnd.Padding = new Padding(0, 10, 0, 0);
			pnlEnd.Size = new System.Drawing.Size(434, 90);
			pnlEnd.TabIndex = 5;
			pnlEnd.Visible = false;
			//
			//lblFine
			//
			lblFine.Dock = DockStyle.Fill;
			lblFine.FlatStyle = FlatStyle.System;
			lblFine.Font = new System.Drawing.Font("Calibri", 11.0f);
			lblFine.Location = new System.Drawing.Point(0, 10);
			lblFine.Name = "lblFine";
			lblFine.Size = new System.Drawing.Size(434, 80);
			lblFine.TabIndex = 0;
			lblFine.Text = "FINE";
			lblFine.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//Label3
			//
			Label3.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
			Label3.BackColor = System.Drawing.Color.Silver;
			Label3.Location = new System.Drawing.Point(8, 325);
			Label3.Name = "Label3";
			Label3.Size = new System.Drawing.Size(418, 1);
			Label3.TabIndex = 6;
			//
			//btnDiagnostica
			//
			btnDiagnostica.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Right);
			btnDiagnostica.Font = new System.Drawing.Font("Calibri", 11.0f);
			btnDiagnostica.Image = (System.Drawing.Image)resources.GetObject("btnDiagnostica.Image");
			btnDiagnostica.Location = new System.Drawing.Point(11, 336);
			btnDiagnostica.Name = "btnDiagnostica";
			btnDiagnostica.Size = new System.Drawing.Size(32, 32);
			btnDiagnostica.TabIndex = 7;
			btnDiagnostica.Tag = "";
			btnDiagnostica.UseVisualStyleBackColor = true;
			btnDiagnostica.Visible = false;
			//
			//FormInputToken
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(7.0f, 15.0f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(434, 376);
			this.Controls.Add(btnDiagnostica);
			this.Controls.Add(pnlInput);
			this.Controls.Add(Label3);
			this.Controls.Add(pnlEnd);
			this.Controls.Add(btnAnnulla);
			this.Controls.Add(btnNext);
			this.Controls.Add(pnlProgress);
			this.Font = new System.Drawing.Font("Calibri", 10.0f);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormInputToken";
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Tag = "LIC023";
			this.Text = "Attivazione Automatica Software Jalnotro";
			pnlInput.ResumeLayout(false);
			pnlInput.PerformLayout();
			pnlProgress.ResumeLayout(false);
			pnlEnd.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		internal virtual Button btnNext
		{
			get
			{
				return _btnNext;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnNext != null)
				{
					_btnNext.Click -= btnNext_Click;
				}
				_btnNext = value;
				if (_btnNext != null)
				{
					_btnNext.Click += btnNext_Click;
				}
			}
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
				if (_btnAnnulla != null)
				{
					_btnAnnulla.Click -= btnAnnulla_Click;
				}
				_btnAnnulla = value;
				if (_btnAnnulla != null)
				{
					_btnAnnulla.Click += btnAnnulla_Click;
				}
			}
		}
		internal virtual Panel pnlInput
		{
			get
			{
				return _pnlInput;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_pnlInput = value;
			}
		}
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
		internal virtual TextBox txtToken
		{
			get
			{
				return _txtToken;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_txtToken != null)
				{
					_txtToken.KeyPress -= txtToken_KeyPress;
				}
				_txtToken = value;
				if (_txtToken != null)
				{
					_txtToken.KeyPress += txtToken_KeyPress;
				}
			}
		}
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
		internal virtual Label Label3
		{
			get
			{
				return _Label3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label3 = value;
			}
		}
		internal virtual Button btnDiagnostica
		{
			get
			{
				return _btnDiagnostica;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_btnDiagnostica != null)
				{
					_btnDiagnostica.Click -= btnDiagnostica_Click;
				}
				_btnDiagnostica = value;
				if (_btnDiagnostica != null)
				{
					_btnDiagnostica.Click += btnDiagnostica_Click;
				}
			}
		}
	}
}
