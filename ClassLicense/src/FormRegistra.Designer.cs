using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ClassLicense
{
    [DesignerGenerated()]
    public partial class FormRegistra : Form
    {
        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private IContainer components;

        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("btnAuto")]
        private Button _btnAuto;
        [AccessedThroughProperty("btnEmail")]
        private Button _btnEmail;
        [AccessedThroughProperty("btnTel")]
        private Button _btnTel;
        [AccessedThroughProperty("GroupBox1")]
        private GroupBox _GroupBox1;
        [AccessedThroughProperty("GroupBox2")]
        private GroupBox _GroupBox2;
        [AccessedThroughProperty("btnRegistra")]
        private Button _btnRegistra;
        [AccessedThroughProperty("pnlCod1")]
        private FlowLayoutPanel _pnlCod1;
        [AccessedThroughProperty("btnAvanti")]
        private Button _btnAvanti;
        [AccessedThroughProperty("pnlCod2")]
        private FlowLayoutPanel _pnlCod2;
        [AccessedThroughProperty("pnlInputReg")]
        private Panel _pnlInputReg;
        [AccessedThroughProperty("btnImportaCodice")]
        private Button _btnImportaCodice;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FormRegistra));
            Label1 = new Label();
            btnAuto = new Button();
            btnEmail = new Button();
            btnTel = new Button();
            GroupBox1 = new GroupBox();
            pnlCod1 = new FlowLayoutPanel();
            GroupBox2 = new GroupBox();
            pnlCod2 = new FlowLayoutPanel();
            btnRegistra = new Button();
            btnAvanti = new Button();
            pnlInputReg = new Panel();
            btnImportaCodice = new Button();
            GroupBox1.SuspendLayout();
            GroupBox2.SuspendLayout();
            pnlInputReg.SuspendLayout();
            SuspendLayout();
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.FlatStyle = FlatStyle.System;
            Label1.Font = new System.Drawing.Font("Calibri", 11.0f);
            Label1.Location = new System.Drawing.Point(15, 8);
            Label1.Name = "Label1";
            Label1.Size = new System.Drawing.Size(310, 18);
            Label1.TabIndex = 0;
            Label1.Tag = "LIC009";
            Label1.Text = "Selezionare la modalità di registrazione preferita";
            // 
            // btnAuto
            // 
            btnAuto.FlatStyle = FlatStyle.System;
            btnAuto.Font = new System.Drawing.Font("Calibri", 11.0f);
            btnAuto.Location = new System.Drawing.Point(72, 37);
            btnAuto.Name = "btnAuto";
            btnAuto.Size = new System.Drawing.Size(135, 40);
            btnAuto.TabIndex = 1;
            btnAuto.Tag = "LIC010";
            btnAuto.Text = "Automatica";
            btnAuto.UseVisualStyleBackColor = true;
            // 
            // btnEmail
            // 
            btnEmail.FlatStyle = FlatStyle.System;
            btnEmail.Font = new System.Drawing.Font("Calibri", 11.0f);
            btnEmail.Location = new System.Drawing.Point(215, 37);
            btnEmail.Name = "btnEmail";
            btnEmail.Size = new System.Drawing.Size(135, 40);
            btnEmail.TabIndex = 3;
            btnEmail.Tag = "LIC011";
            btnEmail.Text = "Email";
            btnEmail.UseVisualStyleBackColor = true;
            // 
            // btnTel
            // 
            btnTel.FlatStyle = FlatStyle.System;
            btnTel.Font = new System.Drawing.Font("Calibri", 11.0f);
            btnTel.Location = new System.Drawing.Point(357, 37);
            btnTel.Name = "btnTel";
            btnTel.Size = new System.Drawing.Size(135, 40);
            btnTel.TabIndex = 4;
            btnTel.Tag = "LIC012";
            btnTel.Text = "Telefonica";
            btnTel.UseVisualStyleBackColor = true;
            // 
            // GroupBox1
            // 
            GroupBox1.Controls.Add(pnlCod1);
            GroupBox1.Location = new System.Drawing.Point(10, 90);
            GroupBox1.Name = "GroupBox1";
            GroupBox1.Size = new System.Drawing.Size(532, 110);
            GroupBox1.TabIndex = 5;
            GroupBox1.TabStop = false;
            GroupBox1.Tag = "LIC013";
            GroupBox1.Text = "Codice da Fornire a Jalnotro";
            // 
            // pnlCod1
            // 
            pnlCod1.AutoScroll = true;
            pnlCod1.Dock = DockStyle.Fill;
            pnlCod1.Location = new System.Drawing.Point(3, 20);
            pnlCod1.Name = "pnlCod1";
            pnlCod1.Size = new System.Drawing.Size(526, 87);
            pnlCod1.TabIndex = 0;
            // 
            // GroupBox2
            // 
            GroupBox2.Controls.Add(pnlCod2);
            GroupBox2.Location = new System.Drawing.Point(3, 4);
            GroupBox2.Name = "GroupBox2";
            GroupBox2.Size = new System.Drawing.Size(532, 71);
            GroupBox2.TabIndex = 6;
            GroupBox2.TabStop = false;
            GroupBox2.Tag = "LIC015";
            GroupBox2.Text = "Codice Fornito da jalnotro";
            // 
            // pnlCod2
            // 
            pnlCod2.AutoScroll = true;
            pnlCod2.Dock = DockStyle.Fill;
            pnlCod2.Location = new System.Drawing.Point(3, 20);
            pnlCod2.Name = "pnlCod2";
            pnlCod2.Size = new System.Drawing.Size(526, 48);
            pnlCod2.TabIndex = 1;
            // 
            // btnRegistra
            // 
            btnRegistra.FlatStyle = FlatStyle.System;
            btnRegistra.Font = new System.Drawing.Font("Calibri", 11.0f);
            btnRegistra.Location = new System.Drawing.Point(400, 81);
            btnRegistra.Name = "btnRegistra";
            btnRegistra.Size = new System.Drawing.Size(139, 40);
            btnRegistra.TabIndex = 7;
            btnRegistra.Tag = "LIC017";
            btnRegistra.Text = "Registra";
            btnRegistra.UseVisualStyleBackColor = true;
            // 
            // btnAvanti
            // 
            btnAvanti.FlatStyle = FlatStyle.System;
            btnAvanti.Font = new System.Drawing.Font("Calibri", 11.0f);
            btnAvanti.Location = new System.Drawing.Point(407, 205);
            btnAvanti.Name = "btnAvanti";
            btnAvanti.Size = new System.Drawing.Size(139, 40);
            btnAvanti.TabIndex = 9;
            btnAvanti.Tag = "LIC014";
            btnAvanti.Text = "Avanti";
            btnAvanti.UseVisualStyleBackColor = true;
            // 
            // pnlInputReg
            // 
            pnlInputReg.Controls.Add(btnImportaCodice);
            pnlInputReg.Controls.Add(GroupBox2);
            pnlInputReg.Controls.Add(btnRegistra);
            pnlInputReg.Location = new System.Drawing.Point(7, 249);
            pnlInputReg.Name = "pnlInputReg";
            pnlInputReg.Size = new System.Drawing.Size(540, 125);
            pnlInputReg.TabIndex = 10;
            // 
            // btnImportaCodice
            // 
            btnImportaCodice.FlatStyle = FlatStyle.System;
            btnImportaCodice.Font = new System.Drawing.Font("Calibri", 11.0f);
            btnImportaCodice.Location = new System.Drawing.Point(239, 81);
            btnImportaCodice.Name = "btnImportaCodice";
            btnImportaCodice.Size = new System.Drawing.Size(139, 40);
            btnImportaCodice.TabIndex = 8;
            btnImportaCodice.Tag = "LIC016";
            btnImportaCodice.Text = "Importa";
            btnImportaCodice.UseVisualStyleBackColor = true;
            // 
            // FormRegistra
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7.0f, 15.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(551, 375);
            Controls.Add(pnlInputReg);
            Controls.Add(btnAuto);
            Controls.Add(btnEmail);
            Controls.Add(btnAvanti);
            Controls.Add(GroupBox1);
            Controls.Add(btnTel);
            Controls.Add(Label1);
            Font = new System.Drawing.Font("Calibri", 10.0f);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormRegistra";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Tag = "LIC008";
            Text = "Registrazione Software";
            GroupBox1.ResumeLayout(false);
            GroupBox2.ResumeLayout(false);
            pnlInputReg.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual Label Label1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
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

        internal virtual Button btnAuto
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnAuto;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = btnAuto_Click;
                Button temp = _btnAuto;
                if (temp is object)
                {
                    temp.Click -= value_Click;
                }

                _btnAuto = value;
                temp = _btnAuto;
                if (temp is object)
                {
                    temp.Click += value_Click;
                }
            }
        }

        internal virtual Button btnEmail
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnEmail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = btnEmailAltro_Click;
                Button temp = _btnEmail;
                if (temp is object)
                {
                    temp.Click -= value_Click;
                }

                _btnEmail = value;
                temp = _btnEmail;
                if (temp is object)
                {
                    temp.Click += value_Click;
                }
            }
        }

        internal virtual Button btnTel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnTel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = btnTel_Click;
                Button temp = _btnTel;
                if (temp is object)
                {
                    temp.Click -= value_Click;
                }

                _btnTel = value;
                temp = _btnTel;
                if (temp is object)
                {
                    temp.Click += value_Click;
                }
            }
        }

        internal virtual GroupBox GroupBox1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _GroupBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _GroupBox1 = value;
            }
        }

        internal virtual GroupBox GroupBox2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _GroupBox2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _GroupBox2 = value;
            }
        }

        internal virtual Button btnRegistra
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnRegistra;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = btnRegistra_Click;
                Button temp = _btnRegistra;
                if (temp is object)
                {
                    temp.Click -= value_Click;
                }

                _btnRegistra = value;
                temp = _btnRegistra;
                if (temp is object)
                {
                    temp.Click += value_Click;
                }
            }
        }

        internal virtual FlowLayoutPanel pnlCod1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _pnlCod1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pnlCod1 = value;
            }
        }

        internal virtual Button btnAvanti
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnAvanti;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = btnAvanti_Click;
                Button temp = _btnAvanti;
                if (temp is object)
                {
                    temp.Click -= value_Click;
                }

                _btnAvanti = value;
                temp = _btnAvanti;
                if (temp is object)
                {
                    temp.Click += value_Click;
                }
            }
        }

        internal virtual FlowLayoutPanel pnlCod2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _pnlCod2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pnlCod2 = value;
            }
        }

        internal virtual Panel pnlInputReg
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _pnlInputReg;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pnlInputReg = value;
            }
        }

        internal virtual Button btnImportaCodice
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnImportaCodice;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = btnImportaCodice_Click;
                Button temp = _btnImportaCodice;
                if (temp is object)
                {
                    temp.Click -= value_Click;
                }

                _btnImportaCodice = value;
                temp = _btnImportaCodice;
                if (temp is object)
                {
                    temp.Click += value_Click;
                }
            }
        }
    }
}
